/*
 * Shows a Yes / No question with a "Do not show this message again" tick box and records the
 * answer in public fields for the caller to read after the dialog closes. The constructor seeds
 * the tick box from riDontShow. Each button's click handler calls Answer, which stores the choice
 * and reads the tick box again, so closing the window any other way leaves iMessageBoxResult at 0
 * and iDontShow as seeded.
 */
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// A Yes / No question with "Do not show this message again". iMessageBoxResult: 1 Yes, 2 No (0 when closed);
    /// iDontShow: 1 when the box was ticked.
    /// </summary>
    public class frmMessageBox : Form
    {
        private readonly CheckBox chkDontShow = new CheckBox { Name = "chkDontShow", Text = "Do not show this message again", AutoSize = true };

        public string sFrom = string.Empty;
        public bool bIsFromNucleus = false;
        public int iMessageBoxResult = 0;
        public int iDontShow = 0;

        public frmMessageBox(ref Tools roTools, int iIcon, string sMessage, ref int riDontShow)
        {
            DialogLayout.Setup(this, roTools.ApplicationName, 420, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            // Any value other than 1 counts as unticked; for example, riDontShow 2 gives 0.
            iDontShow = riDontShow == 1 ? 1 : 0;
            chkDontShow.Checked = iDontShow == 1;
            DialogLayout.Message(this, sMessage, MessageBoxIcon.Question).Dock = DockStyle.Fill;
            Button btnYes = DialogLayout.Button("btnYes", "Yes", DialogResult.Yes);
            Button btnNo = DialogLayout.Button("btnNo", "No", DialogResult.No);
            btnYes.Click += (s, e) => Answer(1);
            btnNo.Click += (s, e) => Answer(2);
            DialogLayout.Buttons(this, btnNo, btnYes, chkDontShow);
        }

        /// <summary>
        /// Runs on each button click, so the tick box is read only when Yes or No closes the form.
        /// </summary>
        private void Answer(int iAnswer)
        {
            iMessageBoxResult = iAnswer;
            iDontShow = chkDontShow.Checked ? 1 : 0;
        }
    }
}

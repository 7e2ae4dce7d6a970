using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// A message box with OK, "Details >>" and a "Do not show this message again" box. DialogResult is the caption
    /// of the button clicked ("OK", "Details >>"; "" when closed); isShowMessage: the box was ticked.
    /// </summary>
    public class frmMessageBoxDetails : Form
    {
        private readonly CheckBox chkDontShow = new CheckBox { Name = "chkDontShow", Text = "Do not show this message again", AutoSize = true };

        public new string DialogResult = string.Empty;
        public bool isShowMessage = false;

        public frmMessageBoxDetails(MessageBoxIcon eIcon, ref Tools roTools)
        {
            DialogLayout.Setup(this, roTools.ApplicationName, 420, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            DialogLayout.Message(this, string.Empty, eIcon).Dock = DockStyle.Fill;
            Button btnOK = DialogLayout.Button("btnOK", "OK", System.Windows.Forms.DialogResult.OK);
            Button btnDetails = DialogLayout.Button("btnDetails", "Details >>", System.Windows.Forms.DialogResult.OK);
            btnOK.Click += (s, e) => Answer(btnOK);
            btnDetails.Click += (s, e) => Answer(btnDetails);
            DialogLayout.Buttons(this, btnDetails, btnOK, chkDontShow);
        }

        private void Answer(Button oButton)
        {
            DialogResult = oButton.Text;
            isShowMessage = chkDontShow.Checked;
        }
    }
}

using System;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// A Yes / No / Cancel question with a "Remember my answer" box (shown when the caller asks for it, or for a
    /// prompt: IsFromPrompt). miMapp: Yes 1, No 2; with the box ticked Yes 3, No 4 (for the Nucleus callers,
    /// bISFromNucleusMethod, the MessageSetting values Yes / No / Cancel instead); Cancel 0; -1 when closed.
    /// Result: 1 Yes, 2 No. Remember / miMappDisabled (1): the box was ticked. ibtnCancelClick: 1 after Cancel.
    /// </summary>
    public class frmMappMessage : Form
    {
        private readonly CheckBox chkRemember = new CheckBox { Name = "chkRemember", Text = "Remember my answer", AutoSize = true };
        private readonly Button btnCancel = DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel);
        private readonly bool bIsChkVisible;

        public bool IsFromPrompt = false;
        public bool bISFromNucleusMethod = false;
        public bool BDisableCancel = false;
        public bool bWithOutCancel = false;
        public int miMapp = -1;
        public int miMappDisabled = 0;
        public int ibtnCancelClick = 0;
        public int Result = 0;
        public bool Remember = false;

        public frmMappMessage(bool bIsChkVisible, string sMessage)
        {
            this.bIsChkVisible = bIsChkVisible;
            DialogLayout.Setup(this, Application.ProductName, 440, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Label lblMessage = DialogLayout.Message(this, sMessage, MessageBoxIcon.Question);
            lblMessage.Dock = DockStyle.Fill;
            Button btnYes = DialogLayout.Button("btnYes", "Yes", DialogResult.Yes);
            Button btnNo = DialogLayout.Button("btnNo", "No", DialogResult.No);
            btnYes.Click += (s, e) => Answer(1);
            btnNo.Click += (s, e) => Answer(2);
            btnCancel.Click += btnCancel_Click;
            DialogLayout.Buttons(this, btnCancel, btnNo, btnYes, chkRemember);
            CancelButton = btnCancel;
            Load += frmMappMessage_Load;
        }

        private void frmMappMessage_Load(object sender, EventArgs e)
        {
            chkRemember.Visible = bIsChkVisible || IsFromPrompt;
            btnCancel.Enabled = !BDisableCancel;
            btnCancel.Visible = !bWithOutCancel;
        }

        /// <summary>iAnswer: 1 Yes, 2 No.</summary>
        private void Answer(int iAnswer)
        {
            Remember = chkRemember.Visible && chkRemember.Checked;
            miMappDisabled = Remember ? 1 : 0;
            Result = iAnswer;
            if (bISFromNucleusMethod)
                miMapp = iAnswer == 1 ? (int)NucleusEnumerators.Utilities.MessageSetting.Yes : (int)NucleusEnumerators.Utilities.MessageSetting.No;
            else
                miMapp = iAnswer + (Remember ? 2 : 0);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ibtnCancelClick = 1;
            Result = 0;
            miMapp = bISFromNucleusMethod ? (int)NucleusEnumerators.Utilities.MessageSetting.Cancel : 0;
        }
    }
}

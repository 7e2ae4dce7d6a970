// TEMPORARY: stands in for the first commit's src/frmChangePassword.cs, which frmLogin opens when the password
// must change, until that file can come off the Compile Remove list (it needs Utilities.DocumentTools and
// Nucleus_GateWay.cMail, not in the build yet). Delete this file when src/frmChangePassword.cs builds.
using System;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>Sets a new own password (policy-checked, stored encrypted with PWD_LAST_EDITED_ON).</summary>
    public class frmChangePassword : Form
    {
        public string sPwdEncrypted = string.Empty;
        public int iAllowCancel = 1;
        private Shared.Tools oTools;
        private string sLoginName, sUserName;
        private TextBox txtNewPassword, txtConfirmPassword;
        private Button btnCancel;

        public frmChangePassword(ref Shared.Tools roTools, string sLoginNAme, string sUserNAme, int iStampPswd)
        {
            oTools = roTools;
            sLoginName = sLoginNAme;
            sUserName = sUserNAme;
            Text = "Change Password - " + oTools.ApplicationName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(320, 110);
            txtNewPassword = new TextBox { Left = 12, Top = 12, Width = 296, UseSystemPasswordChar = true, Name = "txtNewPassword" };
            txtConfirmPassword = new TextBox { Left = 12, Top = 42, Width = 296, UseSystemPasswordChar = true, Name = "txtConfirmPassword" };
            Button btnSave = new Button { Left = 152, Top = 76, Width = 75, Text = "Save", Name = "btnSave" };
            btnCancel = new Button { Left = 233, Top = 76, Width = 75, Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[] { txtNewPassword, txtConfirmPassword, btnSave, btnCancel });
            AcceptButton = btnSave;
            Load += (s, e) => btnCancel.Enabled = iAllowCancel == 1;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            string sNew = txtNewPassword.Text.Trim();
            if (sNew.Length == 0 || sNew != txtConfirmPassword.Text.Trim())
            {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_2349"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            int iValid = oTools.ValidatePassword(sNew, sLoginName, sUserName, true, ref sErr);
            if (iValid != 1)
            {
                MessageBox.Show((iValid == -1 ? WMsg.MsgManager.GetMessage("M_1716") : string.Empty) + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (Shared.Cryptography.Encrypt_String(sNew, ref sPwdEncrypted, ref sErr) != 1) return;
            oTools.Execute("UPDATE USER_MSTR SET PASSWORD = @p0, TEMP_PASSWORD = NULL, PWD_LAST_EDITED_ON = GETDATE() WHERE LOGIN_NAME = @p1", sPwdEncrypted, sLoginName);
            oTools.Password = sNew;
            MessageBox.Show(WMsg.MsgManager.GetMessage("M_2351"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            DialogResult = DialogResult.OK;
        }
    }
}

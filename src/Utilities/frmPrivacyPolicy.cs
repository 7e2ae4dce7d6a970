/*
 * Shows the terms text read from SYS_CONFIG and, on Accept, retries the login with the credentials
 * handed in, mapping the outcome into iRet. The constructor also hands the text back through
 * rsPolicyText. Decline or closing the window leaves iRet at -1.
 */
using System;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// The terms and conditions (SYS_CONFIG.PRIVACY_POLICY) a login was refused for. Accept logs on again:
    /// iRet 1 logged on, 3 logged on pending identity verification (not the user's default server), -1 declined or refused.
    /// </summary>
    public class frmPrivacyPolicy : Form
    {
        public int iRet = -1;
        private Shared.Tools oTools;
        private string sLoginName, sPwdEncrypted, sServerId;

        public frmPrivacyPolicy(string sLoginName, string sPwdEncrypted, string sServerId, ref Shared.Tools roTools, ref string rsPolicyText)
        {
            oTools = roTools;
            this.sLoginName = sLoginName;
            this.sPwdEncrypted = sPwdEncrypted;
            this.sServerId = sServerId;
            string sErr = string.Empty;
            // The policy text lands in the caller's rsPolicyText before it fills the text box
            // below.
            oTools.GetFieldValue("SELECT PRIVACY_POLICY FROM SYS_CONFIG", ref rsPolicyText, ref sErr);

            Text = oTools.ApplicationName;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(480, 360);
            TextBox txtPolicy = new TextBox { Left = 12, Top = 12, Width = 456, Height = 300, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Text = rsPolicyText };
            Button btnAccept = new Button { Left = 312, Top = 324, Width = 75, Text = "Accept", Name = "btnAccept" };
            Button btnDecline = new Button { Left = 393, Top = 324, Width = 75, Text = "Decline", DialogResult = DialogResult.Cancel };
            btnAccept.Click += btnAccept_Click;
            Controls.AddRange(new Control[] { txtPolicy, btnAccept, btnDecline });
            CancelButton = btnDecline;
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            int iLogin = oTools.Login(sLoginName, sPwdEncrypted, sServerId, ref sErr);
            // The DefaultServer status is tested before 1 and gives iRet 3. Any other result shows
            // sErr and keeps iRet at -1.
            if (iLogin == (int)Nucleus_GateWay.Utilities.UserStatus.DefaultServer) iRet = 3;
            else if (iLogin == 1) iRet = 1;
            else MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            // The dialog closes with OK whatever the login did, so callers must read iRet rather
            // than DialogResult.
            DialogResult = DialogResult.OK;
        }
    }
}

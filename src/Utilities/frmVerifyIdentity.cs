/*
 * A dialog that asks the user to type the password again before logging on at a given server id.
 * The constructor looks up the server's description in SERVER_MST before the form is shown and
 * returns it through rsServerIdentity, using the raw id when no row matches. On OK, the trimmed
 * typed password is encrypted and compared with the stored encrypted value. A mismatch shows a
 * message and keeps the dialog open. A match starts a session and stores its result in iRet.
 * Cancel leaves iRet at -1.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Logging on at a server that is not the user's default one: the user confirms it is them by giving the password
    /// again; the session then opens on that server. iRet: 1 logged on, -1 not; sServerIdentity: the server's name.
    /// </summary>
    public class frmVerifyIdentity : Form
    {
        /// <summary>
        /// This stays -1 on Cancel or close. Only the OK path overwrites it, with the value
        /// StartSession returns.
        /// </summary>
        public int iRet = -1;
        private Shared.Tools oTools;
        private string sLoginName, sPwdEncrypted, sServerId;
        private TextBox txtPassword;
        private Label lblServer;

        public frmVerifyIdentity(string sLoginName, string sPwdEncrypted, string sServerId, ref Shared.Tools roTools, ref string rsServerIdentity)
        {
            oTools = roTools;
            // Doubled single quotes are collapsed, so a login given as a''b is shown and passed to
            // StartSession as a'b.
            this.sLoginName = sLoginName.Replace("''", "'");
            this.sPwdEncrypted = sPwdEncrypted;
            this.sServerId = sServerId;
            DataTable oDt = oTools.Query("SELECT SERVER_DESC FROM SERVER_MST WHERE SERVER_ID = @p0", oTools.ConvertToInt(sServerId));
            rsServerIdentity = oDt.Rows.Count > 0 ? Convert.ToString(oDt.Rows[0][0]) : sServerId;

            Text = "Verify Identity - " + oTools.ApplicationName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(320, 120);
            lblServer = new Label { Left = 12, Top = 12, Width = 296, Text = this.sLoginName + " @ " + rsServerIdentity };
            txtPassword = new TextBox { Left = 12, Top = 40, Width = 296, UseSystemPasswordChar = true, Name = "txtPassword" };
            Button btnOk = new Button { Left = 152, Top = 80, Width = 75, Text = "OK", Name = "btnOk" };
            Button btnCancel = new Button { Left = 233, Top = 80, Width = 75, Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[] { lblServer, txtPassword, btnOk, btnCancel });
            // Enter triggers the OK handler and Escape closes the dialog with Cancel.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string sEncrypted = string.Empty, sErr = string.Empty;
            // Leading and trailing spaces in the typed text are ignored. The check compares
            // encrypted strings, so it succeeds only when sPwdEncrypted was produced in the same
            // form that Encrypt_String gives.
            Shared.Cryptography.Encrypt_String(txtPassword.Text.Trim(), ref sEncrypted, ref sErr);
            if (sEncrypted != sPwdEncrypted)
            {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_6262"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtPassword.Focus();
                return;
            }
            // DialogResult becomes OK whatever StartSession returns, so callers must read iRet to
            // know whether the logon succeeded.
            iRet = oTools.StartSession(sLoginName, oTools.ConvertToInt(sServerId), ref sErr);
            DialogResult = DialogResult.OK;
        }
    }
}

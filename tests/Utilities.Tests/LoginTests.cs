/*
 * Drives the login form against the database. Each test builds frmLogin through LoginForm with a
 * name and password, then runs a handler inside a MessageBoxes block that closes and records every
 * message box. It then checks the form's LoginStatus, the Tools session fields and the rows the
 * login wrote. The forgotten-password test also captures outgoing mail with Smtp and decrypts the
 * stored password to match it against that mail.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Logging in through frmLogin as the Host joins it: the form shown, name and password typed, Login clicked.</summary>
    public class LoginTests
    {
        [Fact]
        public void SeededAdministratorLogsIn()
        {
            Tools oTools = new Tools();
            // The name is typed in lower case, yet the assertions below expect LoginName to be
            // "ADMIN", so the stored session name is upper-cased.
            frmLogin oForm = LoginForm(oTools, "admin", "Admin@123");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "btnLogin_Click");
                // A successful login may show no box at all, so the recorded texts must stay
                // empty.
                Assert.Empty(oBoxes.Texts);
            }
            Assert.Equal(1, oForm.LoginStatus);
            Assert.Equal("ADMIN", oTools.LoginName);
            Assert.Equal(1, oTools.ServerID);
            Assert.True(oTools.bAdminGroupUser);
            Assert.True(oTools.DemoLicence);
            // The session token joins the LOGIN_DETAILS row to its USER_LOG row; only the login
            // name of that joined row is checked.
            DataTable oSession = oTools.Query("SELECT L.LOGIN_NAME, U.LOGOUT_ON FROM LOGIN_DETAILS L INNER JOIN USER_LOG U ON U.SRV_LOGIN_ID = L.LOGIN_ID WHERE L.TOKEN = @p0", oTools.sToken);
            Assert.Equal("ADMIN", oSession.Rows[0]["LOGIN_NAME"]);
            // Exactly one peak-usage row for the current date is expected once this login has run.
            Assert.Equal(1, oTools.Query("SELECT COUNT(*) FROM DAILY_PEAKUSAGE WHERE LOG_DATE = CURRENT_DATE").Rows[0][0]);
            oForm.Dispose();
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Tools oTools = new Tools();
            frmLogin oForm = LoginForm(oTools, "ADMIN", "not-the-password");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "btnLogin_Click");
                Assert.Equal(new[] { "M_6262" }, oBoxes.Texts);
            }
            Assert.Equal(0, oForm.LoginStatus);
            // A refused login leaves the token empty, so no session is begun.
            Assert.Equal(string.Empty, oTools.sToken);
            oForm.Dispose();
        }

        [Fact]
        public void EmptyLoginNameIsCaught()
        {
            Tools oTools = new Tools();
            frmLogin oForm = LoginForm(oTools, "", "");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "btnLogin_Click");
                Assert.Equal(new[] { "M_2504" }, oBoxes.Texts);
            }
            Assert.Equal(0, oForm.LoginStatus);
            oForm.Dispose();
        }

        [Fact]
        public void ForgottenPasswordIsMailedAsTheNewPassword()
        {
            Tools oTools = new Tools();
            // A name unique to this run keeps the inserted user apart from earlier runs: "FORGOT_"
            // plus the first eight hex digits of a new GUID, in upper case.
            string sLogin = "FORGOT_" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_ID, USER_ID, LOGIN_NAME, USER_NAME, PASSWORD, EXT_MAIL_ID, DEFAULT_SERVER_ID) VALUES (2, 2, @p0, 'Forgot', 'x', @p1, 1)",
                sLogin, sLogin + "@example.com");
            string sMail;
            frmLogin oForm;
            using (Smtp oSmtp = new Smtp(oTools))
            {
                oForm = LoginForm(oTools, sLogin, "");
                using (MessageBoxes oBoxes = new MessageBoxes())
                {
                    // The link handler is private, so it is invoked by reflection, with the form
                    // as sender and null event arguments.
                    typeof(frmLogin).GetMethod("lnkForgotPwd_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { oForm, null });
                    Assert.Equal(new[] { "M_9407" }, oBoxes.Texts);
                }
                // Mails(1) reads the captured mail text while the Smtp capture is still open.
                sMail = oSmtp.Mails(1);
            }
            string sPassword = string.Empty, sErr = string.Empty;
            // The stored password is encrypted. Decrypting it and finding it inside the mail
            // proves that the mailed password is the one now stored.
            Cryptography.Decrypt_String(Convert.ToString(oTools.Query("SELECT PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0][0]), ref sPassword, ref sErr);
            Assert.NotEmpty(sPassword);
            Assert.Contains(sPassword, sMail);
            oForm.Dispose();
        }
    }
}

using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>Logging in (job F1) through frmLogin as the Host joins it: the form shown, name and password typed, Login clicked.</summary>
    public class LoginTests
    {
        private static frmLogin Fill(Tools oTools, string sLogin, string sPassword)
        {
            frmLogin oForm = new frmLogin(ref oTools);
            oForm.Show();
            Control(oForm, "txtLogin").Text = sLogin;
            Control(oForm, "txtPWD").Text = sPassword;
            return oForm;
        }

        private static Control Control(Form oForm, string sName)
        {
            return (Control)oForm.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
        }

        private static void ClickLogin(frmLogin oForm)
        {
            typeof(frmLogin).GetMethod("btnLogin_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { oForm, System.EventArgs.Empty });
        }

        [Fact]
        public void SeededAdministratorLogsIn()
        {
            Tools oTools = new Tools();
            frmLogin oForm = Fill(oTools, "admin", "Admin@123");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                ClickLogin(oForm);
                Assert.Empty(oBoxes.Texts);
            }
            Assert.Equal(1, oForm.LoginStatus);
            Assert.Equal("ADMIN", oTools.LoginName);
            Assert.Equal(1, oTools.ServerID);
            Assert.True(oTools.bAdminGroupUser);
            Assert.True(oTools.DemoLicence);
            DataTable oSession = oTools.Query("SELECT L.LOGIN_NAME, U.LOGOUT_ON FROM LOGIN_DETAILS L INNER JOIN USER_LOG U ON U.SRV_LOGIN_ID = L.LOGIN_ID WHERE L.TOKEN = @p0", oTools.sToken);
            Assert.Equal("ADMIN", oSession.Rows[0]["LOGIN_NAME"]);
            Assert.Equal(1, oTools.Query("SELECT COUNT(*) FROM DAILY_PEAKUSAGE WHERE LOG_DATE = CURRENT_DATE").Rows[0][0]);
            oForm.Dispose();
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Tools oTools = new Tools();
            frmLogin oForm = Fill(oTools, "ADMIN", "not-the-password");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                ClickLogin(oForm);
                Assert.Equal(new[] { "M_6262" }, oBoxes.Texts);
            }
            Assert.Equal(0, oForm.LoginStatus);
            Assert.Equal(string.Empty, oTools.sToken);
            oForm.Dispose();
        }

        [Fact]
        public void EmptyLoginNameIsCaught()
        {
            Tools oTools = new Tools();
            frmLogin oForm = Fill(oTools, "", "");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                ClickLogin(oForm);
                Assert.Equal(new[] { "M_2504" }, oBoxes.Texts);
            }
            Assert.Equal(0, oForm.LoginStatus);
            oForm.Dispose();
        }
    }
}

/*
 * Exercises two message dialogs, with the Dialogs helper pressing their buttons. The overwrite
 * prompt's remembered answer is written to MESSAGE_SETTING and read back. The message-details
 * dialog, used for disabling a user, must mark a newly inserted user as disabled.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>
    /// Each test makes its own login name from DateTime.Now.Ticks, so rows from earlier runs do not
    /// meet its assertions.
    /// </summary>
    public class MessageTests
    {
        /// <summary>
        /// The overwrite prompt of DocumentTools.PromptOnOverWrite: "Remember my answer" ticked with Yes is stored by the caller's
        /// statement (as written there) in MESSAGE_SETTING, where the caller's query reads it the next time.
        /// </summary>
        [Fact]
        public void RememberedAnswerIsStoredInMessageSettingAndReadNextTime()
        {
            Tools oTools = new Tools { LoginName = "remember" + DateTime.Now.Ticks };
            frmMappMessage oFrm = new frmMappMessage(false, "M_1234") { IsFromPrompt = true };
            using (new Dialogs<frmMappMessage>(f => { Dialogs.Find<CheckBox>(f, "chkRemember").Checked = true; Dialogs.Click(f, "btnYes"); }))
                oFrm.ShowDialog();
            Assert.True(oFrm.Remember);
            Assert.Equal(1, oFrm.Result);
            // A Yes gives Result 1, which is stored as the text "1"; any other result would store
            // "0".
            int miMapp = oFrm.Result == 1 ? 1 : 0;
            string[] sSQL_Select = new string[1], sSQLInsert = null;
            string sErr = null;
            // The statement updates the login's row when one exists and inserts it otherwise, with
            // the login name passed through CompileSQL before it is put between quotes.
            sSQL_Select[0] = "IF EXISTS(SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME " + " LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "') " +
                            " BEGIN " +
                            " UPDATE MESSAGE_SETTING SET CHECK_OUT_DOC_OVERWRITE = " + " N'" + miMapp.ToString() +
                            "' WHERE LOGIN_NAME LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
                            " END " +
                            " ELSE " +
                            " BEGIN " +
                            " INSERT INTO MESSAGE_SETTING(LOGIN_NAME, CHECK_OUT_DOC_OVERWRITE) VALUES (" + " N'" + oTools.CompileSQL(oTools.LoginName) + "', " + "N'" + miMapp.ToString() + "') " +
                            " END ";
            // The statement runs twice: the first run inserts the new login's row and the second
            // updates that row, and both must report 1.
            for (int i = 0; i < 2; i++)
                Assert.Equal(1, oTools.ExecuteSQL(oTools.Native, sSQL_Select, ref sSQLInsert, ref sErr));
            DataSet oDs = new DataSet();
            string[] sRead = { "*,SELECT CHECK_OUT_DOC_OVERWRITE FROM MESSAGE_SETTING WHERE LOGIN_NAME LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "'" };
            Assert.Equal(1, oTools.GetData(oTools.Native, sRead, ref oDs, ref sErr));
            // The value comes back as text, so it is compared as the string "1".
            Assert.Equal("1", oDs.Tables[0].Rows[0]["CHECK_OUT_DOC_OVERWRITE"].ToString());
        }

        [Fact]
        public void MessageDetailsDisablesTheUserOnYes()
        {
            Tools oTools = new Tools();
            string sLogin = "dis" + DateTime.Now.Ticks;
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, 'x')", sLogin);
            // With UIFrom set to "User disable" and LoginName set to the new user, pressing Yes is
            // expected to set that user's USERDISABLED to 1.
            frmMessageDetails oFrm = new frmMessageDetails(MessageBoxIcon.Question, ref oTools) { UIFrom = "User disable", LoginName = sLogin, sShowMessage = "M_1" };
            using (new Dialogs<frmMessageDetails>(f => Dialogs.Click(f, "btnYes")))
                oFrm.ShowDialog();
            Assert.Equal("Yes", oFrm.DialogResult);
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT USERDISABLED FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0][0]));
        }
    }
}

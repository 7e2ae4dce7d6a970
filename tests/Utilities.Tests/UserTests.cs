using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>Users and groups administration (issue 6): the dialogs as the Host opens them, logged in as ADMIN.</summary>
    public class UserTests
    {
        /// <summary>A tool object logged in through frmLogin, as the Host does.</summary>
        internal static Tools LogIn(string sLogin, string sPassword)
        {
            Tools oTools = new Tools();
            frmLogin oLogin = new frmLogin(ref oTools);
            oLogin.Show();
            Field<TextBox>(oLogin, "txtLogin").Text = sLogin;
            Field<TextBox>(oLogin, "txtPWD").Text = sPassword;
            using (MessageBoxes oBoxes = new MessageBoxes())
                Invoke(oLogin, "btnLogin_Click");
            Assert.Equal(1, oLogin.LoginStatus);
            oLogin.Dispose();
            oTools.oIShowObj = new ShowObjects(ref oTools);
            return oTools;
        }

        internal static Tools Admin() { return LogIn("ADMIN", "Admin@123"); }

        internal static string Uid() { return Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper(); }

        internal static T Field<T>(object o, string sName)
        {
            return (T)o.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
        }

        internal static void Invoke(object o, string sMethod)
        {
            o.GetType().GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });
        }

        internal static object Value(Tools oTools, string sSql, params object[] oValues)
        {
            DataTable oDt = oTools.Query(sSql, oValues);
            return oDt.Rows.Count == 0 ? null : oDt.Rows[0][0];
        }

        internal static int Count(Tools oTools, string sSql, params object[] oValues)
        {
            return Convert.ToInt32(Value(oTools, sSql, oValues));
        }

        /// <summary>A user (and its groups, by code) made for a test.</summary>
        internal static string NewUser(Tools oTools, string sMail = null, params int[] iGroups)
        {
            string sLogin = "U6_" + Uid(), sPassword = string.Empty, sErr = string.Empty;
            Cryptography.Encrypt_String("Start@123", ref sPassword, ref sErr);
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_ID, LOGIN_NAME, USER_NAME, PASSWORD, EXT_MAIL_ID, DEFAULT_SERVER_ID) VALUES (2, @p0, @p1, @p2, @p3, 1)",
                sLogin, "User " + sLogin, sPassword, sMail);
            foreach (int i in iGroups) oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME, IS_PRIMARY) VALUES (@p0, @p1, 0)", i, sLogin);
            return sLogin;
        }

        internal static int NewGroup(Tools oTools, string sDesc = null)
        {
            int iCode = Convert.ToInt32(Value(oTools, "SELECT COALESCE(MAX(GROUP_CODE), 0) + 1000 FROM USER_GROUP_MSTR"));
            oTools.Execute("INSERT INTO USER_GROUP_MSTR (GROUP_CODE, GROUP_DESC) VALUES (@p0, @p1)", iCode, sDesc ?? "G" + Uid());
            return iCode;
        }

        // F16: a group's name and type flags, handed back to the caller.
        [Fact]
        public void NewGroupDialogHandsBackNameAndFlags()
        {
            Tools oTools = Admin();
            frmAddNewGroup oForm = new frmAddNewGroup(ref oTools);
            oForm.Show();
            Field<TextBox>(oForm, "txtgrp").Text = "  Design ";
            Field<CheckBox>(oForm, "chkPPE").Checked = true;
            Field<CheckBox>(oForm, "chkVendor").Checked = true;
            Invoke(oForm, "btnk_Click");
            Assert.True(oForm.bclickOk);
            Assert.Equal("Design", oForm.sGrpdesc);
            Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { oForm.iChecked, oForm.iCustomer, oForm.iVendor, oForm.iOthertunit });
        }

        [Fact]
        public void NewGroupDialogRefusesAnEmptyName()
        {
            Tools oTools = Admin();
            frmAddNewGroup oForm = new frmAddNewGroup(ref oTools);
            oForm.Show();
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Invoke(oForm, "btnk_Click");
                Assert.Equal(new[] { "M_2995" }, oBoxes.Texts);
            }
            oForm.Close();
            Assert.False(oForm.bclickOk);
        }

        // F10: another user's password, made up (the user has a mail address) and handed back encrypted.
        [Fact]
        public void ResetPasswordIsMadeUpAndHandedBackEncrypted()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, "reset@example.com");
            frmChangeUserPassword oForm = new frmChangeUserPassword(ref oTools, sLogin, "Reset") { bFromResetPassword = true };
            oForm.Show();
            Assert.True(Field<CheckBox>(oForm, "chkCreatePassword").Checked);
            Invoke(oForm, "btnOk_Click");
            Assert.True(oForm.bClick);
            string sPlain = string.Empty, sErr = string.Empty;
            Assert.Equal(1, Cryptography.Decrypt_String(oForm.sPwd, ref sPlain, ref sErr));
            Assert.Equal(8, sPlain.Length);
        }

        [Fact]
        public void TypedPasswordsThatDifferAreRefused()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools);
            frmChangeUserPassword oForm = new frmChangeUserPassword(ref oTools, sLogin, "Typed");
            oForm.Show();
            Field<TextBox>(oForm, "txtNewPwd").Text = "Secret@123";
            Field<TextBox>(oForm, "txtConfirmPwd").Text = "Secret@124";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Invoke(oForm, "btnOk_Click");
                Assert.Equal(new[] { "M_2349" }, oBoxes.Texts);
            }
            Assert.False(oForm.bClick);
            Field<TextBox>(oForm, "txtConfirmPwd").Text = "Secret@123";
            Invoke(oForm, "btnOk_Click");
            string sPlain = string.Empty, sErr = string.Empty;
            Cryptography.Decrypt_String(oForm.sPwd, ref sPlain, ref sErr);
            Assert.Equal("Secret@123", sPlain);
        }

        // F21: a calendar searched by the start of its name and picked.
        [Fact]
        public void CalendarIsSearchedAndPicked()
        {
            Tools oTools = Admin();
            string sName = "Cal " + Uid();
            int iId = Convert.ToInt32(Value(oTools, "INSERT INTO CALENDAR_MASTER (CALENDAR_NAME) VALUES (@p0) RETURNING CALENDAR_ID", sName));
            frmCalendarUserList oForm = new frmCalendarUserList(ref oTools);
            oForm.Show();
            Field<ToolStripComboBox>(oForm, "CalCmbSearch").Text = sName.Substring(0, 8);
            Invoke(oForm, "btnSearch_Click");
            Invoke(oForm, "tsSelect_Click");
            Assert.Equal(iId, oForm.CalenderId);
            Assert.Equal(sName, oForm.Calendername);
        }

        // F14: a project role (a group of the user on a project it is a resource of) ticked and saved.
        [Fact]
        public void ProjectRoleIsGivenToTheUser()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            string sLogin = NewUser(oTools, null, iGroup);
            int iOrder = Convert.ToInt32(Value(oTools, "INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, 'Roles') RETURNING ORDER_ID", "P" + Uid()));
            oTools.Execute("INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) VALUES (@p0, @p1)", iOrder, sLogin);
            frmAssignProjectRoles oForm = new frmAssignProjectRoles(ref oTools, ref sLogin);
            string sErr = string.Empty;
            Assert.Equal(1, oForm.LoadDetails(ref sErr));
            oForm.Show();
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvClasses");
            int iRow = 0;
            while (Convert.ToInt32(oView.GetRowCellValue(iRow, "ORDER_ID")) != iOrder) iRow++;
            oView.FocusedRowHandle = iRow;
            oView.SetRowCellValue(iRow, "STATUS", 1);
            Invoke(oForm, "chkSelect_CheckStateChanged");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Invoke(oForm, "btnOk_Click");
                Assert.Equal(new[] { "Roles assigned successfully." }, oBoxes.Texts);
            }
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM ORDER_RES_GROUP WHERE ORDER_ID = @p0 AND USER_GROUP_ID = @p1 AND LOGIN_NAME = @p2", iOrder, iGroup, sLogin));
        }

        [Fact]
        public void ProjectRolesOfAUserWithNoProjectSaySo()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, null, NewGroup(oTools));
            frmAssignProjectRoles oForm = new frmAssignProjectRoles(ref oTools, ref sLogin);
            string sErr = string.Empty;
            Assert.Equal(-2, oForm.LoadDetails(ref sErr));
            Assert.StartsWith("You do not have edit Project right", sErr);
        }
    
        // F11: a Windows login mapped to the user from its authentication settings.
        [Fact]
        public void WindowsLoginIsMappedToTheUser()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools), sWindows = "w" + Uid();
            frmAuthenticationSettings oSettings = new frmAuthenticationSettings(ref oTools, sLogin);
            oSettings.Show();
            using (new MessageBoxes())
            using (new Dialogs<frmAddAuthenticationDetails>(f =>
            {
                Dialogs.Find<TextBox>(f, "txtWinloginname").Text = sWindows;
                Dialogs.Find<TextBox>(f, "txtDomname").Text = "CORP";
                Dialogs.Click(f, "btnOk");
            }))
                Dialogs.Click(oSettings, "btnAdd");
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_AUTHENTICATION_DETAILS A JOIN USER_MSTR U ON U.USER_ID = A.USER_ID "
                + "WHERE A.LOGIN_NAME = @p0 AND A.WINDOWS_USER_NAME = @p1 AND A.DOMAIN_MACID = 'CORP' AND A.USER_AUTHENTICATION_ID > 0", sLogin, sWindows));
            Assert.Equal(1, Dialogs.Find<DataGridView>(oSettings, "grdLogins").Rows.Count);
            string sDomainUser = "CORP\\" + sWindows, sServer = "1", sPassword = string.Empty, sErr = string.Empty;
            Assert.Equal(1, oTools.ValidateAuthentication(ref sDomainUser, ref sServer, ref sPassword, ref sErr));
            Assert.Equal(sLogin, sDomainUser);
        }

        [Fact]
        public void WindowsLoginOfAnotherUserIsRefused()
        {
            Tools oTools = Admin();
            string sWindows = "w" + Uid();
            oTools.Execute("INSERT INTO USER_AUTHENTICATION_DETAILS (LOGIN_NAME, WINDOWS_USER_NAME, DOMAIN_MACID) VALUES ('ADMIN', @p0, 'CORP')", sWindows);
            string sLogin = NewUser(oTools);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oTools.Query("SELECT LOGIN_NAME, DOMAIN_MACID, WINDOWS_USER_NAME FROM USER_AUTHENTICATION_DETAILS WHERE 1 = 0"));
            frmAddAuthenticationDetails oForm = new frmAddAuthenticationDetails(ref oTools, oDs, frmAuthenticationSettings.WindowsUser.insert, sLogin);
            oForm.Show();
            Field<TextBox>(oForm, "txtWinloginname").Text = sWindows;
            Field<TextBox>(oForm, "txtDomname").Text = "CORP";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Invoke(oForm, "btnOk_Click");
                Assert.Equal(new[] { "M_1801" }, oBoxes.Texts);
            }
            Assert.Equal(0, Count(oTools, "SELECT COUNT(*) FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME = @p0", sLogin));
        }
    
        /// <summary>A click on a cell of a grid stand-in's rows, as the user's mouse gives it.</summary>
        internal static void ClickCell(DevExpress.XtraGrid.GridControl oGrid, int iRow, int iColumn)
        {
            DataGridView dgv = (DataGridView)oGrid.Controls[0];
            dgv.CurrentCell = dgv.Rows[iRow].Cells[iColumn];
            typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dgv,
                new object[] { new DataGridViewCellMouseEventArgs(iColumn, iRow, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
        }

        internal static int RowOf(DevExpress.XtraGrid.Views.Grid.GridView oView, string sField, object oValue)
        {
            for (int i = 0; i < oView.RowCount; i++)
                if (Convert.ToString(oView.GetRowCellValue(i, sField)) == Convert.ToString(oValue)) return i;
            return -1;
        }

        private static frmGroupList GroupsOfUser(Tools oTools, string sLogin)
        {
            string sOrigin = string.Empty;
            frmGroupList oForm = new frmGroupList(ref oTools, ref sLogin, ref sOrigin)
            {
                EditUpdate = sLogin, sCallFrom = "User Details", eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation, bFilterGrp = true, FromBasicDetails = true
            };
            oForm.Show();
            return oForm;
        }

        // F15: a user's groups ticked in the list; the first one ticked is the primary group.
        [Fact]
        public void GroupsAreTickedAndTheFirstIsPrimary()
        {
            Tools oTools = Admin();
            string sDesc = "Pick " + Uid();
            int iGroup = NewGroup(oTools, sDesc);
            frmGroupList oForm = GroupsOfUser(oTools, "U6_NEW" + Uid());
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvGroups");
            int iRow = RowOf(oView, "GROUP_CODE", iGroup);
            oView.FocusedRowHandle = iRow;
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdGroups"), iRow, 0);
            Dialogs.Click(oForm, "btnok");
            Assert.True(oForm.bOkclick);
            Assert.Equal(sDesc, oForm.sGrpsend);
            Assert.Single(oForm.oRow);
            Assert.Equal(1, Convert.ToInt32(oForm.oRow[0]["IS_PRIMARY"]));
        }

        [Fact]
        public void GroupsWithoutAPrimaryOneAreRefused()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            frmGroupList oForm = GroupsOfUser(oTools, "U6_NEW" + Uid());
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvGroups");
            oView.GetDataRow(RowOf(oView, "GROUP_CODE", iGroup))["CHK"] = 1;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "btnok");
                Assert.Equal(new[] { "M_17216" }, oBoxes.Texts);
            }
            oForm.Close();
            Assert.False(oForm.bOkclick);
        }
    }
}

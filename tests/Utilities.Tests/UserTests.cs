/*
 * Tests the user and group administration forms the way an administrator would use them, logged in
 * through Admin or LogIn, then checks the database. Static helpers create users, groups, projects
 * and calendars with Uid-suffixed names, so tests do not collide in a shared database, and open
 * forms in the state the Host would. A button's follow-up dialog is answered by a Dialogs<T>
 * handler, and message boxes are collected by MessageBoxes; both must be set up before the click
 * that raises them. Import tests feed DocumentTools.AddUsers and UpdateUsers DataSets built by
 * Import and UpdateImport, and Smtp captures the mails these flows send.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Users and groups administration: the dialogs as the Host opens them, logged in as ADMIN.</summary>
    public class UserTests
    {
        /// <summary>
        /// Eight upper-case hex characters from a new GUID; for example, a GUID starting 3f2a9c1b
        /// gives 3F2A9C1B.
        /// </summary>
        internal static string Uid() { return Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper(); }

        /// <summary>
        /// Converts the first value Value returns. It is used with COUNT(*) and also with single
        /// flags such as IS_PRIMARY and USERDISABLED.
        /// </summary>
        internal static int Count(Tools oTools, string sSql, params object[] oValues)
        {
            return Convert.ToInt32(Value(oTools, sSql, oValues));
        }

        /// <summary>A user (and its groups, by code) made for a test.</summary>
        internal static string NewUser(Tools oTools, string sMail = null, params int[] iGroups)
        {
            // Login names start with U6_.
            string sLogin = "U6_" + Uid(), sPassword = string.Empty, sErr = string.Empty;
            // The starting password is encrypted with the same call Encrypted uses, so LogIn with
            // the plain text works later.
            Cryptography.Encrypt_String("Start@123", ref sPassword, ref sErr);
            // LOGIN_ID 2 and DEFAULT_SERVER_ID 1 are fixed. sMail is passed as given, null
            // included.
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_ID, LOGIN_NAME, USER_NAME, PASSWORD, EXT_MAIL_ID, DEFAULT_SERVER_ID) VALUES (2, @p0, @p1, @p2, @p3, 1)",
                sLogin, "User " + sLogin, sPassword, sMail);
            // Every group is added with IS_PRIMARY 0; with no iGroups the user belongs to none.
            foreach (int i in iGroups) oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME, IS_PRIMARY) VALUES (@p0, @p1, 0)", i, sLogin);
            // Only the login name comes back; callers look up anything else by it.
            return sLogin;
        }

        internal static int NewGroup(Tools oTools, string sDesc = null)
        {
            // The new code is the highest code plus 1000, or 1000 in an empty table; a maximum of
            // 3005 gives 4005. A second call in the same test sees the first insert, so the codes
            // differ.
            int iCode = Convert.ToInt32(Value(oTools, "SELECT COALESCE(MAX(GROUP_CODE), 0) + 1000 FROM USER_GROUP_MSTR"));
            // Without a description, a unique "G" plus Uid name is used.
            oTools.Execute("INSERT INTO USER_GROUP_MSTR (GROUP_CODE, GROUP_DESC) VALUES (@p0, @p1)", iCode, sDesc ?? "G" + Uid());
            return iCode;
        }

        // A group's name and type flags, handed back to the caller.
        [Fact]
        public void NewGroupDialogHandsBackNameAndFlags()
        {
            Tools oTools = Admin();
            frmAddNewGroup oForm = new frmAddNewGroup(ref oTools);
            oForm.Show();
            // Padded with spaces, so the handler is seen to trim it.
            Field<TextBox>(oForm, "txtgrp").Text = "  Design ";
            // chkPPE and chkVendor are ticked; they come back as iChecked and iVendor.
            Field<CheckBox>(oForm, "chkPPE").Checked = true;
            Field<CheckBox>(oForm, "chkVendor").Checked = true;
            // Call runs the handler by its name, with no real button press.
            Call(oForm, "btnk_Click");
            Assert.True(oForm.bclickOk);
            Assert.Equal("Design", oForm.sGrpdesc);
            // The order is iChecked, iCustomer, iVendor, iOthertunit; only the two ticked boxes
            // give 1.
            Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { oForm.iChecked, oForm.iCustomer, oForm.iVendor, oForm.iOthertunit });
        }

        /// <summary>
        /// With the name box left empty, OK shows one message and does not accept.
        /// </summary>
        [Fact]
        public void NewGroupDialogRefusesAnEmptyName()
        {
            Tools oTools = Admin();
            frmAddNewGroup oForm = new frmAddNewGroup(ref oTools);
            oForm.Show();
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "btnk_Click");
                Assert.Equal(new[] { "M_2995" }, oBoxes.Texts);
            }
            // The test closes the form itself, since the refused OK left it open; bclickOk must
            // still be false.
            oForm.Close();
            Assert.False(oForm.bclickOk);
        }

        // Another user's password, made up (the user has a mail address) and handed back encrypted.
        [Fact]
        public void ResetPasswordIsMadeUpAndHandedBackEncrypted()
        {
            Tools oTools = Admin();
            // A user with a mail address, opened in reset mode through bFromResetPassword.
            string sLogin = NewUser(oTools, "reset@example.com");
            frmChangeUserPassword oForm = new frmChangeUserPassword(ref oTools, sLogin, "Reset") { bFromResetPassword = true };
            oForm.Show();
            // Reset mode starts with chkCreatePassword ticked, so OK makes up the password itself.
            Assert.True(Field<CheckBox>(oForm, "chkCreatePassword").Checked);
            Call(oForm, "btnOk_Click");
            Assert.True(oForm.bClick);
            string sPlain = string.Empty, sErr = string.Empty;
            // Decrypt_String returns 1 and leaves the plain text in sPlain; the made-up password
            // has eight characters.
            Assert.Equal(1, Cryptography.Decrypt_String(oForm.sPwd, ref sPlain, ref sErr));
            Assert.Equal(8, sPlain.Length);
        }

        /// <summary>
        /// Without reset mode, the password is typed twice and must match.
        /// </summary>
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
                Call(oForm, "btnOk_Click");
                // The mismatch shows one message, and bClick stays false.
                Assert.Equal(new[] { "M_2349" }, oBoxes.Texts);
            }
            Assert.False(oForm.bClick);
            // Fixed on the same open form, the second OK shows nothing and stores the typed
            // password, encrypted, in sPwd.
            Field<TextBox>(oForm, "txtConfirmPwd").Text = "Secret@123";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "btnOk_Click");
                Assert.Empty(oBoxes.Texts);
            }
            string sPlain = string.Empty, sErr = string.Empty;
            Cryptography.Decrypt_String(oForm.sPwd, ref sPlain, ref sErr);
            Assert.Equal("Secret@123", sPlain);
        }

        // A calendar searched by the start of its name and picked.
        [Fact]
        public void CalendarIsSearchedAndPicked()
        {
            Tools oTools = Admin();
            // The eight characters typed are "Cal " plus four of the Uid, enough for a prefix
            // search to find only this calendar.
            string sName = "Cal " + Uid();
            int iId = Convert.ToInt32(Value(oTools, "INSERT INTO CALENDAR_MASTER (CALENDAR_NAME) VALUES (@p0) RETURNING CALENDAR_ID", sName));
            frmCalendarUserList oForm = new frmCalendarUserList(ref oTools);
            oForm.Show();
            Field<ToolStripComboBox>(oForm, "CalCmbSearch").Text = sName.Substring(0, 8);
            // The search filters the list, then Select takes the current row, which with a unique
            // prefix is the new calendar.
            Call(oForm, "btnSearch_Click");
            Call(oForm, "tsSelect_Click");
            // CalenderId and Calendername are read after Select, with the form still open.
            Assert.Equal(iId, oForm.CalenderId);
            Assert.Equal(sName, oForm.Calendername);
        }

        // A project role (a group of the user on a project it is a resource of) ticked and saved.
        [Fact]
        public void ProjectRoleIsGivenToTheUser()
        {
            Tools oTools = Admin();
            // iOrder is filled by ProjectRoles.
            int iGroup = NewGroup(oTools), iOrder;
            // The user is in the group, so the group is offered as a role on the project.
            string sLogin = NewUser(oTools, null, iGroup);
            frmAssignProjectRoles oForm = ProjectRoles(oTools, sLogin, "Roles", out iOrder);
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvClasses");
            // Walks the rows until ORDER_ID matches, as other projects may be listed too.
            int iRow = 0;
            while (Convert.ToInt32(oView.GetRowCellValue(iRow, "ORDER_ID")) != iOrder) iRow++;
            oView.FocusedRowHandle = iRow;
            // The tick is written into the grid's data, and the check-state handler is called by
            // hand so the form records it.
            oView.SetRowCellValue(iRow, "STATUS", 1);
            Call(oForm, "chkSelect_CheckStateChanged");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "btnOk_Click");
                Assert.Equal(new[] { "Roles assigned successfully." }, oBoxes.Texts);
            }
            // Saving writes one ORDER_RES_GROUP row joining project, group and user.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM ORDER_RES_GROUP WHERE ORDER_ID = @p0 AND USER_GROUP_ID = @p1 AND LOGIN_NAME = @p2", iOrder, iGroup, sLogin));
        }

        // A project's group row shows its caption across the row, not cut at the narrow first cell.
        [Fact]
        public void ProjectGroupRowShowsItsWholeCaption()
        {
            Tools oTools = Admin();
            int iOrder;
            // The long description is the caption the project's group row draws.
            frmAssignProjectRoles oForm = ProjectRoles(oTools, NewUser(oTools, null, NewGroup(oTools)), "Pump station north", out iOrder);
            // The DataGridView sits inside the grdAssignProjectRoles control; Single requires
            // exactly one there.
            DataGridView dgv = Field<Control>(oForm, "grdAssignProjectRoles").Controls.OfType<DataGridView>().Single();
            // Column 1 of row 0, the project's group row.
            System.Drawing.Rectangle oCell = dgv.GetCellDisplayRectangle(1, 0, false);
            using (System.Drawing.Bitmap oShot = new System.Drawing.Bitmap(dgv.Width, dgv.Height))
            {
                dgv.DrawToBitmap(oShot, new System.Drawing.Rectangle(0, 0, dgv.Width, dgv.Height));
                // iBack is the colour near the cell's right edge at mid-height, taken as the cell
                // background.
                int iMiddle = oCell.Y + oCell.Height / 2, iBack = oShot.GetPixel(oCell.Right - 3, iMiddle).ToArgb();
                // The scan runs 100 pixels from X + 2 and may pass beyond the narrow cell. Any
                // pixel that differs from the background counts as caption text.
                Assert.Contains(Enumerable.Range(oCell.X + 2, 100), x => oShot.GetPixel(x, iMiddle).ToArgb() != iBack);
            }
            // Disposed because the form was shown and never closed.
            oForm.Dispose();
        }

        /// <summary>frmAssignProjectRoles shown for a user given a new project (its ORDER_ID out) of the description.</summary>
        private static frmAssignProjectRoles ProjectRoles(Tools oTools, string sLogin, string sDescription, out int iOrder)
        {
            // A new project with a unique number and the given description; the user becomes its
            // resource, so LoadDetails lists it.
            iOrder = Convert.ToInt32(Value(oTools, "INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, @p1) RETURNING ORDER_ID", "P" + Uid(), sDescription));
            oTools.Execute("INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) VALUES (@p0, @p1)", iOrder, sLogin);
            frmAssignProjectRoles oForm = new frmAssignProjectRoles(ref oTools, ref sLogin);
            string sErr = string.Empty;
            // LoadDetails must return 1 before Show; a user who is no project's resource gets -2.
            Assert.Equal(1, oForm.LoadDetails(ref sErr));
            oForm.Show();
            return oForm;
        }

        /// <summary>
        /// A user who is no project's resource, so LoadDetails has nothing to list.
        /// </summary>
        [Fact]
        public void ProjectRolesOfAUserWithNoProjectSaySo()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, null, NewGroup(oTools));
            frmAssignProjectRoles oForm = new frmAssignProjectRoles(ref oTools, ref sLogin);
            string sErr = string.Empty;
            // -2 and a message about the edit-project right, checked only by its start.
            Assert.Equal(-2, oForm.LoadDetails(ref sErr));
            Assert.StartsWith("You do not have edit Project right", sErr);
        }
    
        // A Windows login mapped to the user from its authentication settings.
        [Fact]
        public void WindowsLoginIsMappedToTheUser()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools), sWindows = "w" + Uid();
            // Opened on the new user; btnAdd opens frmAddAuthenticationDetails, which the handler
            // below answers.
            frmAuthenticationSettings oSettings = new frmAuthenticationSettings(ref oTools, sLogin);
            oSettings.Show();
            // Messages the add may raise are collected but not checked.
            using (new MessageBoxes())
            using (new Dialogs<frmAddAuthenticationDetails>(f =>
            {
                Dialogs.Find<TextBox>(f, "txtWinloginname").Text = sWindows;
                Dialogs.Find<TextBox>(f, "txtDomname").Text = "CORP";
                Dialogs.Click(f, "btnOk");
            }))
                Dialogs.Click(oSettings, "btnAdd");
            // The saved row must carry the login, the Windows name, the domain as typed and a
            // positive USER_AUTHENTICATION_ID, and must join to the user through USER_ID.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_AUTHENTICATION_DETAILS A JOIN USER_MSTR U ON U.USER_ID = A.USER_ID "
                + "WHERE A.LOGIN_NAME = @p0 AND A.WINDOWS_USER_NAME = @p1 AND A.DOMAIN_MACID = 'CORP' AND A.USER_AUTHENTICATION_ID > 0", sLogin, sWindows));
            // The settings grid shows the one new login.
            Assert.Equal(1, Dialogs.Find<DataGridView>(oSettings, "grdLogins").Rows.Count);
            // The Windows login in DOMAIN\name form, server "1" and an empty password.
            string sDomainUser = "CORP\\" + sWindows, sServer = "1", sPassword = string.Empty, sErr = string.Empty;
            // ValidateAuthentication returns 1 and rewrites sDomainUser, passed by reference, to
            // the mapped login name.
            Assert.Equal(1, oTools.ValidateAuthentication(ref sDomainUser, ref sServer, ref sPassword, ref sErr));
            Assert.Equal(sLogin, sDomainUser);
        }

        /// <summary>
        /// The Windows name is already mapped to ADMIN when the new user asks for it.
        /// </summary>
        [Fact]
        public void WindowsLoginOfAnotherUserIsRefused()
        {
            Tools oTools = Admin();
            string sWindows = "w" + Uid();
            // The mapping to ADMIN is written straight into the table.
            oTools.Execute("INSERT INTO USER_AUTHENTICATION_DETAILS (LOGIN_NAME, WINDOWS_USER_NAME, DOMAIN_MACID) VALUES ('ADMIN', @p0, 'CORP')", sWindows);
            string sLogin = NewUser(oTools);
            DataSet oDs = new DataSet();
            // WHERE 1 = 0 gives the three columns the form expects and no rows.
            oDs.Tables.Add(oTools.Query("SELECT LOGIN_NAME, DOMAIN_MACID, WINDOWS_USER_NAME FROM USER_AUTHENTICATION_DETAILS WHERE 1 = 0"));
            // Opened in insert mode for the new user.
            frmAddAuthenticationDetails oForm = new frmAddAuthenticationDetails(ref oTools, oDs, frmAuthenticationSettings.WindowsUser.insert, sLogin);
            oForm.Show();
            Field<TextBox>(oForm, "txtWinloginname").Text = sWindows;
            Field<TextBox>(oForm, "txtDomname").Text = "CORP";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "btnOk_Click");
                // The refusal is one message.
                Assert.Equal(new[] { "M_1801" }, oBoxes.Texts);
            }
            // Nothing is stored for the new user.
            Assert.Equal(0, Count(oTools, "SELECT COUNT(*) FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME = @p0", sLogin));
        }
    
        /// <summary>
        /// Opens frmGroupList in the mode the user details form uses: selecting and updating the
        /// groups of sLogin, filtered, called from basic details. sOrigin is passed empty by
        /// reference.
        /// </summary>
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

        // A user's groups ticked in the list; the first one ticked is the primary group.
        [Fact]
        public void GroupsAreTickedAndTheFirstIsPrimary()
        {
            Tools oTools = Admin();
            string sDesc = "Pick " + Uid();
            int iGroup = NewGroup(oTools, sDesc);
            // A login that does not exist yet, as when a new user is being made.
            frmGroupList oForm = GroupsOfUser(oTools, "U6_NEW" + Uid());
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvGroups");
            // RowOf returns -1 when no row matches; other tests rely on that.
            int iRow = RowOf(oView, "GROUP_CODE", iGroup);
            oView.FocusedRowHandle = iRow;
            // Clicking cell 0 of the row ticks it; the first tick also makes it the primary group.
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdGroups"), iRow, 0);
            Dialogs.Click(oForm, "btnok");
            Assert.True(oForm.bOkclick);
            // sGrpsend carries the ticked group's description, and oRow holds one DataRow per
            // ticked group.
            Assert.Equal(sDesc, oForm.sGrpsend);
            Assert.Single(oForm.oRow);
            Assert.Equal(1, Convert.ToInt32(oForm.oRow[0]["IS_PRIMARY"]));
        }

        // A group added from the list stays in the list, to be ticked and confirmed there.
        [Fact]
        public void AGroupAddedFromTheListIsTickedThere()
        {
            Tools oTools = Admin();
            // sOrigin is passed by reference and stays empty.
            string sDesc = "New " + Uid(), sLogin = "U6_NEW" + Uid(), sOrigin = string.Empty;
            frmGroupList oForm = new frmGroupList(ref oTools, ref sLogin, ref sOrigin)
            {
                EditUpdate = sLogin, sCallFrom = "User Details", eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation, bFilterGrp = true, FromBasicDetails = true
            };
            // Armed inside the first handler, after the new group is added, so it handles the list
            // when it is shown again.
            Dialogs<frmGroupList> oThen = null;  // the list, once the group is added
            // The new group is given only a name, and the form's OK handler is called directly.
            using (new Dialogs<frmAddNewGroup>(f => { Dialogs.Find<TextBox>(f, "txtgrp").Text = sDesc; Call(f, "btnk_Click"); }))
            using (new Dialogs<frmGroupList>(f =>
            {
                // btnAddnwGroup opens frmAddNewGroup, which the outer handler answers; the list is
                // then shown again, and oThen handles that second showing.
                Dialogs.Click(f, "btnAddnwGroup");
                oThen = new Dialogs<frmGroupList>(g =>
                {
                    DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(g, "gvGroups");
                    // The new group is found by its description, since its code is not known here.
                    int iRow = RowOf(oView, "GROUP_DESC", sDesc);
                    oView.FocusedRowHandle = iRow;
                    ClickCell(Field<DevExpress.XtraGrid.GridControl>(g, "grdGroups"), iRow, 0);
                    Dialogs.Click(g, "btnok");
                });
            }))
                oForm.ShowDialog();
            // Disposed after ShowDialog returns, once the second showing has clicked OK.
            oThen.Dispose();
            Assert.True(oForm.bOkclick);
            Assert.Equal(sDesc, oForm.sGrpsend);
        }

        /// <summary>
        /// A ticked group that is not primary is not accepted.
        /// </summary>
        [Fact]
        public void GroupsWithoutAPrimaryOneAreRefused()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            frmGroupList oForm = GroupsOfUser(oTools, "U6_NEW" + Uid());
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvGroups");
            // CHK is set straight in the data row rather than by a cell click, so no group becomes
            // primary.
            oView.GetDataRow(RowOf(oView, "GROUP_CODE", iGroup))["CHK"] = 1;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "btnok");
                // OK is refused with one message.
                Assert.Equal(new[] { "M_17216" }, oBoxes.Texts);
            }
            oForm.Close();
            // Closed by the test, since the refused OK left it open.
            Assert.False(oForm.bOkclick);
        }
    
        /// <summary>
        /// A focused row alone is not a tick.
        /// </summary>
        [Fact]
        public void OkWithNoGroupTickedThenClosedIsNoOk()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            frmGroupList oForm = GroupsOfUser(oTools, "U6_NEW" + Uid());
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvGroups");
            // The group is focused, not ticked.
            oView.FocusedRowHandle = RowOf(oView, "GROUP_CODE", iGroup);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "btnok");
                // OK with nothing ticked shows one message.
                Assert.Equal(new[] { "M_2711" }, oBoxes.Texts);
            }
            oForm.Close();
            Assert.False(oForm.bOkclick);
        }

        /// <summary>Ticks the user in the user picker (PickList) that a job opens, and confirms.</summary>
        internal static Dialogs<Form> PickUser(string sLogin, int iTick = 1)
        {
            // Answers any Form, so forms without a grdList grid are skipped. In the picker, ICHK
            // is set to iTick on the row whose LOGIN_NAME matches, so iTick 0 unticks the user;
            // then OK is clicked.
            return new Dialogs<Form>(f =>
            {
                if (f.Controls.Find("grdList", true).Length == 0) return;
                foreach (DataGridViewRow oRow in Dialogs.Find<DataGridView>(f, "grdList").Rows)
                {
                    DataRowView oItem = (DataRowView)oRow.DataBoundItem;
                    // ICHK is written to the bound DataRowView, not to the grid cell.
                    if (Convert.ToString(oItem["LOGIN_NAME"]) == sLogin) oItem["ICHK"] = iTick;
                }
                Dialogs.Click(f, "btnOK");
            });
        }

        /// <summary>frmGroups as the Host opens it, with the group ticked in its grid.</summary>
        private static frmGroups GroupsWithTicked(Tools oTools, int iGroup)
        {
            // Shown the way the Host opens it, with no arguments besides the session.
            frmGroups oForm = new frmGroups(ref oTools);
            oForm.Show();
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvGroups");
            // iGroup 0 or less leaves every row unticked, which the New button needs.
            if (iGroup > 0) oView.GetDataRow(RowOf(oView, "GROUP_CODE", iGroup))["CHK"] = 1;
            return oForm;
        }

        /// <summary>
        /// The toolbar buttons of frmGroups are found by name in its TSUsers strip.
        /// </summary>
        private static ToolStripItem Tool(Form oForm, string sName)
        {
            return Field<ToolStrip>(oForm, "TSUsers").Items[sName];
        }

        // A group made with its flags and given the system's default smart folders.
        [Fact]
        public void GroupIsCreatedAndGetsTheDefaultSmartFolders()
        {
            Tools oTools = Admin();
            string sDesc = "DESIGN " + Uid();
            // A system-default personal folder, which the new group should be published to.
            int iFolder = Convert.ToInt32(Value(oTools, "INSERT INTO PERSONAL_FOLDER (FOLDER_NAME, OBJECT_TYPE, IS_SYSTEM_DEFAULT) VALUES ('Mine', 0, 1) RETURNING FOLDER_ID"));
            frmGroups oForm = GroupsWithTicked(oTools, 0);
            // The toolbar's New button opens frmAddNewGroup, which this handler answers with a
            // name and chkCust ticked.
            using (new Dialogs<frmAddNewGroup>(f =>
            {
                Dialogs.Find<TextBox>(f, "txtgrp").Text = sDesc;
                Dialogs.Find<CheckBox>(f, "chkCust").Checked = true;
                Dialogs.Click(f, "btnk");
            }))
                Tool(oForm, "btnNew").PerformClick();
            // Found by its unique description, since the form assigns the code.
            DataTable oGroup = oTools.Query("SELECT GROUP_CODE, IS_CUST, IS_PM, LAST_EDITED_BY FROM USER_GROUP_MSTR WHERE GROUP_DESC = @p0", sDesc);
            Assert.Equal(1, Convert.ToInt32(oGroup.Rows[0]["IS_CUST"]));
            Assert.Equal(0, Convert.ToInt32(oGroup.Rows[0]["IS_PM"]));
            // LAST_EDITED_BY is trimmed and compared with the ADMIN login.
            Assert.Equal("ADMIN", Convert.ToString(oGroup.Rows[0]["LAST_EDITED_BY"]).Trim());
            // The default folder is published to the new group.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM PERSONAL_FOLDER_PUBLISHED_GROUP WHERE FOLDER_ID = @p0 AND GROUP_CODE = @p1", iFolder, oGroup.Rows[0]["GROUP_CODE"]));
            // The open list already shows the new group, so RowOf does not give -1.
            Assert.NotEqual(-1, RowOf(Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvGroups"), "GROUP_DESC", sDesc));
        }

        // A group renamed.
        [Fact]
        public void GroupIsRenamed()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            string sNew = "Renamed " + Uid();
            // Edit works on the ticked group.
            frmGroups oForm = GroupsWithTicked(oTools, iGroup);
            // frmAddNewGroup opened by Edit gets the new name typed over the old one.
            using (new Dialogs<frmAddNewGroup>(f => { Dialogs.Find<TextBox>(f, "txtgrp").Text = sNew; Dialogs.Click(f, "btnk"); }))
                Tool(oForm, "btnEdit").PerformClick();
            Assert.Equal(sNew, Value(oTools, "SELECT GROUP_DESC FROM USER_GROUP_MSTR WHERE GROUP_CODE = @p0", iGroup));
        }

        // A group with members is kept; an empty one goes, with its administrators.
        [Fact]
        public void GroupWithMembersIsKeptAndAnEmptyOneDeleted()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            string sLogin = NewUser(oTools, null, iGroup);
            // The member is also the group's administrator, so a delete must clear
            // USER_GROUP_ACCESS too.
            oTools.Execute("INSERT INTO USER_GROUP_ACCESS (GROUP_CODE, LOGIN_NAME) VALUES (@p0, @p1)", iGroup, sLogin);
            frmGroups oForm = GroupsWithTicked(oTools, iGroup);
            // Yes answers the confirmation.
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Tool(oForm, "btnDeleteUser").PerformClick();
                // The confirmation comes first, then the refusal, because the group still has a
                // member.
                Assert.Equal(new[] { "M_295", "Data is used by other modules, cannot proceed" }, oBoxes.Texts);
            }
            // The group is kept.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_GROUP_MSTR WHERE GROUP_CODE = @p0", iGroup));
            // Removing the member in the database makes the group empty.
            oTools.Execute("DELETE FROM USERS_IN_GROUP WHERE GROUP_CODE = @p0", iGroup);
            // The form is reopened so its list reflects the direct delete.
            oForm = GroupsWithTicked(oTools, iGroup);
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
                Tool(oForm, "btnDeleteUser").PerformClick();
            Assert.Equal(0, Count(oTools, "SELECT COUNT(*) FROM USER_GROUP_MSTR WHERE GROUP_CODE = @p0", iGroup));
            // The group's administrator rows go with it.
            Assert.Equal(0, Count(oTools, "SELECT COUNT(*) FROM USER_GROUP_ACCESS WHERE GROUP_CODE = @p0", iGroup));
        }

        // A user put into a group; taking a user out of its only group is refused.
        [Fact]
        public void UserIsPutIntoTheGroupButNotTakenOutOfItsOnlyGroup()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools), iOther = NewGroup(oTools);
            // sLogin is only in iOther, and sAlone is only in iGroup.
            string sLogin = NewUser(oTools, null, iOther), sAlone = NewUser(oTools, null, iGroup);
            frmGroups oForm = GroupsWithTicked(oTools, iGroup);
            // The picker ticks sLogin, and the assignment shows one message.
            using (MessageBoxes oBoxes = new MessageBoxes())
            using (PickUser(sLogin))
            {
                Tool(oForm, "tsbAssignUsers").PerformClick();
                Assert.Equal(new[] { "M_1815" }, oBoxes.Texts);
            }
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USERS_IN_GROUP WHERE GROUP_CODE = @p0 AND LOGIN_NAME = @p1", iGroup, sLogin));
            // Unticking sAlone asks to take it out of iGroup, its only group.
            using (MessageBoxes oBoxes = new MessageBoxes())
            using (PickUser(sAlone, 0))
            {
                Tool(oForm, "tsbAssignUsers").PerformClick();
                // The refusal names the user.
                Assert.Equal(new[] { sAlone + " belongs to this group only." }, oBoxes.Texts);
            }
            // sAlone stays in the group.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USERS_IN_GROUP WHERE GROUP_CODE = @p0 AND LOGIN_NAME = @p1", iGroup, sAlone));
        }

        // A user made administrator of the group.
        [Fact]
        public void UserIsMadeGroupAdministrator()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            string sLogin = NewUser(oTools, null, iGroup);
            frmGroups oForm = GroupsWithTicked(oTools, iGroup);
            // tsbGrpAdmin opens the same picker; ticking the member makes it the group's
            // administrator.
            using (new MessageBoxes())
            using (PickUser(sLogin))
                Tool(oForm, "tsbGrpAdmin").PerformClick();
            // The access row must also match a user through USER_ID.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_GROUP_ACCESS A JOIN USER_MSTR U ON U.USER_ID = A.USER_ID WHERE A.GROUP_CODE = @p0 AND A.LOGIN_NAME = @p1", iGroup, sLogin));
        }

        // A notification calendar given to a group, and passed on to its escalation settings.
        [Fact]
        public void GroupGetsANotificationCalendar()
        {
            Tools oTools = Admin();
            int iGroup = NewGroup(oTools);
            string sCalendar = "Shift " + Uid();
            int iCalendar = Convert.ToInt32(Value(oTools, "INSERT INTO CALENDAR_MASTER (CALENDAR_NAME) VALUES (@p0) RETURNING CALENDAR_ID", sCalendar));
            // An escalation row for the group on team 1, stage 1, which should get the same
            // calendar.
            oTools.Execute("INSERT INTO WF_TEAM_ESCAL_GROUP (WF_TEAM_ID, STAGE_ID, GROUP_CODE) VALUES (1, 1, @p0)", iGroup);
            frmCalendarGroups oForm = new frmCalendarGroups(ref oTools);
            oForm.Show();
            DevExpress.XtraTreeList.TreeList oTree = Field<DevExpress.XtraTreeList.TreeList>(oForm, "xtlCGN");
            // The group's node is found by GROUP_CODE and focused, so the calendar button acts on
            // it.
            oTree.SetFocusedNode(oTree.FindNodeByFieldValue("GROUP_CODE", iGroup));
            // The picker's search box is the CalCmbSearch item of its only ToolStrip; the full
            // name matches only the new calendar. The calendar button's handler is called with a
            // null event argument.
            using (new Dialogs<frmCalendarUserList>(f =>
            {
                f.Controls.OfType<ToolStrip>().Single().Items["CalCmbSearch"].Text = sCalendar;
                Call(f, "btnSearch_Click", f, EventArgs.Empty);
                Call(f, "tsSelect_Click", f, EventArgs.Empty);
            }))
                Call(oForm, "ribCalenderList_ButtonClick", oForm, null);
            // OK writes CALENDAR_ID to the group and to its escalation rows.
            Dialogs.Click(oForm, "btnCalGpOk");
            Assert.Equal(iCalendar, Convert.ToInt32(Value(oTools, "SELECT CALENDAR_ID FROM USER_GROUP_MSTR WHERE GROUP_CODE = @p0", iGroup)));
            Assert.Equal(iCalendar, Convert.ToInt32(Value(oTools, "SELECT CALENDAR_ID FROM WF_TEAM_ESCAL_GROUP WHERE GROUP_CODE = @p0", iGroup)));
        }
    
        // A project picked for the user makes it the project's resource; taking it off again.
        [Fact]
        public void ProjectIsAssignedToTheUserAndTakenOff()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, null, NewGroup(oTools)), sNo = "P" + Uid();
            int iOrder = Convert.ToInt32(Value(oTools, "INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, 'Assign') RETURNING ORDER_ID", sNo));
            // Opened on the user's projects, with the false argument passed as given.
            frmAssignProjects oForm = new frmAssignProjects(ref oTools, false, sLogin);
            oForm.Show();
            // The project picker is answered as a plain Form: rows are ticked by ORDER_NO through
            // their bound DataRowView, then OK is clicked.
            using (new Dialogs<Form>(f =>
            {
                foreach (DataGridViewRow oRow in Dialogs.Find<DataGridView>(f, "grdList").Rows)
                    if (Convert.ToString(((DataRowView)oRow.DataBoundItem)["ORDER_NO"]) == sNo) ((DataRowView)oRow.DataBoundItem)["ICHK"] = 1;
                Dialogs.Click(f, "btnOK");
            }))
                Dialogs.Click(oForm, "btnAdd");
            // Picking the project makes the user its resource.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM ORDER_RESOURCES WHERE ORDER_ID = @p0 AND LOGIN_NAME = @p1", iOrder, sLogin));
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gridView1");
            // The project's row is focused for removal.
            oView.FocusedRowHandle = RowOf(oView, "ORDER_ID", iOrder);
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Dialogs.Click(oForm, "btnRemove");
                // The confirmation, answered Yes, then a second message after the removal.
                Assert.Equal(new[] { "M_766", "M_3088" }, oBoxes.Texts);
            }
            // The resource row is gone.
            Assert.Equal(0, Count(oTools, "SELECT COUNT(*) FROM ORDER_RESOURCES WHERE ORDER_ID = @p0 AND LOGIN_NAME = @p1", iOrder, sLogin));
        }

        /// <summary>
        /// An operator without edit right on a project cannot take a user off it.
        /// </summary>
        [Fact]
        public void ProjectsTheOperatorMayNotEditStay()
        {
            Tools oAdmin = Admin();
            // sOperator has no group, and so no right on the project.
            string sLogin = NewUser(oAdmin), sOperator = NewUser(oAdmin);
            int iOrder = Convert.ToInt32(Value(oAdmin, "INSERT INTO ORDER_MASTER (ORDER_NO) VALUES (@p0) RETURNING ORDER_ID", "P" + Uid()));
            oAdmin.Execute("INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) VALUES (@p0, @p1)", iOrder, sLogin);
            // The form runs under the operator's login, not the administrator's.
            Tools oTools = LogIn(sOperator, "Start@123");
            frmAssignProjects oForm = new frmAssignProjects(ref oTools, false, sLogin);
            oForm.Show();
            // Row 0 is the only project the user is a resource of.
            Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gridView1").FocusedRowHandle = 0;
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Dialogs.Click(oForm, "btnRemove");
                // Only the last message is checked; it comes after the confirmation.
                Assert.Equal("You do not have edit permission in selected project(s).", oBoxes.Texts.Last());
            }
            // The resource row stays.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM ORDER_RESOURCES WHERE ORDER_ID = @p0", iOrder));
        }
    
        /// <summary>frmChangePassword of the logged-in user, as the Host opens it, with the three passwords typed and Save clicked.</summary>
        private static List<string> ChangeOwnPassword(Tools oTools, string sOld, string sNew)
        {
            // Opened on the session's own login and name; the last argument is 0.
            frmChangePassword oForm = new frmChangePassword(ref oTools, oTools.LoginName, oTools.UserName, 0);
            oForm.Show();
            Field<TextBox>(oForm, "txtExistingPwd").Text = sOld;
            Field<TextBox>(oForm, "txtNewPassword").Text = sNew;
            Field<TextBox>(oForm, "txtConfirmPassword").Text = sNew;
            // Yes answers any question. Texts is returned inside the using, after the form is
            // disposed, so every message it showed is in the list.
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Call(oForm, "btnSave_Click");
                oForm.Dispose();
                return oBoxes.Texts;
            }
        }

        /// <summary>
        /// Encrypts with the same call NewUser uses; the tests compare stored PASSWORD values with
        /// it, relying on equal input giving equal output.
        /// </summary>
        private static string Encrypted(string sPassword)
        {
            string sEncrypted = string.Empty, sErr = string.Empty;
            Cryptography.Encrypt_String(sPassword, ref sEncrypted, ref sErr);
            return sEncrypted;
        }

        // The own password changed; it is kept among the recent ones, mailed about, and the next login takes it.
        [Fact]
        public void OwnPasswordIsChangedAndTheNextLoginTakesIt()
        {
            Tools oAdmin = Admin();
            string sLogin = NewUser(oAdmin, "own.password@example.com");
            // Logged in as the new user, so the change is of its own password.
            Tools oTools = LogIn(sLogin, "Start@123");
            // Smtp captures the mail the change sends.
            using (Smtp oSmtp = new Smtp(oTools))
            {
                // One success message, and the first mail names the user's address.
                Assert.Equal(new[] { "M_2351" }, ChangeOwnPassword(oTools, "Start@123", "Better@456"));
                Assert.Contains("own.password@example.com", oSmtp.Mails(1));
            }
            // The stored password is the new one, encrypted.
            Assert.Equal(Encrypted("Better@456"), Value(oTools, "SELECT PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
            // The new password is kept among the user's recent ones.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_RECENT_PASSWORD WHERE LOGIN_NAME = @p0 AND PASSWORD = @p1", sLogin, Encrypted("Better@456")));
            // One mailbox entry with OPERATION_ID 129 addressed to the user.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM MAIL_BOX M JOIN MAIL_BOX_RECIPIENTS R ON R.MAIL_ID = M.MAIL_ID WHERE R.LOGIN_NAME = @p0 AND M.OPERATION_ID = 129", sLogin));
            // The session's Password follows the change.
            Assert.Equal("Better@456", oTools.Password);
            // A fresh login with the new password must succeed.
            LogIn(sLogin, "Better@456");
        }

        /// <summary>
        /// Refused changes never touch the stored password.
        /// </summary>
        [Fact]
        public void PasswordsThePolicyOrTheHistoryRefuseAreNotStored()
        {
            Tools oAdmin = Admin();
            string sLogin = NewUser(oAdmin);
            Tools oTools = LogIn(sLogin, "Start@123");
            // A too-short password is refused with the policy's DISPLAY_POLICIES text, read from
            // the table.
            Assert.Equal(new[] { Convert.ToString(Value(oTools, "SELECT DISPLAY_POLICIES FROM PASSWORD_POLICIES")) }, ChangeOwnPassword(oTools, "Start@123", "Ab@1"));
            // A wrong existing password is refused with one message.
            Assert.Equal(new[] { "M_6262" }, ChangeOwnPassword(oTools, "Wrong@123", "Better@456"));
            // Neither refusal changed the stored password.
            Assert.Equal(Encrypted("Start@123"), Value(oTools, "SELECT PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
            // Two good changes, so the second new password is now in the history.
            ChangeOwnPassword(oTools, "Start@123", "Better@456");
            ChangeOwnPassword(oTools, "Better@456", "Third@789");
            // Going back to a recent password is refused with exactly this one message.
            Assert.Single(ChangeOwnPassword(oTools, "Third@789", "Better@456"), "The password is one of the last ones used; choose another one.");
            // The refused change leaves the last good password stored.
            Assert.Equal(Encrypted("Third@789"), Value(oTools, "SELECT PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
        }
    
        /// <summary>
        /// Opens frmUserDetails on an existing user. The stored mail address is read into sEmailId,
        /// so the form starts from it.
        /// </summary>
        private static frmUserDetails AdvancedOf(Tools oTools, string sLogin)
        {
            string sName = "User " + sLogin;
            frmUserDetails oForm = new frmUserDetails(ref oTools, ref sLogin, ref sName)
            {
                sLoginName = sLogin, sEmailId = Convert.ToString(Value(oTools, "SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin))
            };
            oForm.Show();
            return oForm;
        }

        // A user's advanced properties: initials, city, a VIP user, a notify calendar.
        [Fact]
        public void AdvancedPropertiesAreSaved()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, "advanced@example.com"), sInitial = "I" + Uid().Substring(0, 4);
            // Every advanced-properties test sets ORIGIN_CODE 'I' before opening the form.
            oTools.Execute("UPDATE USER_MSTR SET ORIGIN_CODE = 'I' WHERE LOGIN_NAME = @p0", sLogin);
            frmUserDetails oForm = AdvancedOf(oTools, sLogin);
            Field<TextBox>(oForm, "txtInitial").Text = sInitial;
            Field<TextBox>(oForm, "txtcity").Text = "Pune";
            Field<CheckBox>(oForm, "chkVIPUser").Checked = true;
            // The notify-calendar picker is answered by Select on its current row; the check below
            // expects CALENDAR_ID 1.
            using (new Dialogs<frmCalendarUserList>(f => Call(f, "tsSelect_Click", f, EventArgs.Empty)))
                Dialogs.Click(oForm, "btnNtfyCalendar");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // button5 saves; no message means the save went through.
                Dialogs.Click(oForm, "button5");
                Assert.Empty(oBoxes.Texts);
            }
            DataRow oRow = oTools.Query("SELECT INITIAL, CITY, IS_VIP_USER, CALENDAR_ID, EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0];
            // The mail address read at open is saved back unchanged.
            Assert.Equal(new object[] { sInitial, "Pune", 1, 1, "advanced@example.com" }, new[] { oRow[0], oRow[1], oRow[2], oRow[3], oRow[4] });
        }

        /// <summary>
        /// The disabled flag does not stop the save.
        /// </summary>
        [Fact]
        public void AdvancedPropertiesOfADisabledUserAreSaved()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, "off@example.com");
            // USERDISABLED 1 and ORIGIN_CODE 'I' together.
            oTools.Execute("UPDATE USER_MSTR SET ORIGIN_CODE = 'I', USERDISABLED = 1 WHERE LOGIN_NAME = @p0", sLogin);
            frmUserDetails oForm = AdvancedOf(oTools, sLogin);
            Field<TextBox>(oForm, "txtcity").Text = "Pune";
            using (new MessageBoxes()) Dialogs.Click(oForm, "button5");
            Assert.Equal("Pune", Value(oTools, "SELECT CITY FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
        }

        // A user waiting in a workflow stage: the administrator declines to disable the user anyway.
        [Fact]
        public void AUserWithPendingWorkflowStagesStaysEnabledOnNo()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, "busy@example.com");
            oTools.Execute("UPDATE USER_MSTR SET ORIGIN_CODE = 'I' WHERE LOGIN_NAME = @p0", sLogin);
            // A workflow team with one approval stage, and a run whose stage lists the user, so
            // the user has pending work.
            object oTeam = Value(oTools, "INSERT INTO WF_TEAM_MST (WF_TEAM_NAME) VALUES (@p0) RETURNING WF_TEAM_ID", "Team " + sLogin);
            oTools.Execute("INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME, APPROVAL_OF_STAGE) VALUES (@p0, 1, 'Approve', 1)", oTeam);
            object oRun = Value(oTools, "INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE, WF_TEAM_ID) VALUES (1, 'TSK', @p0) RETURNING RUN_ID", oTeam);
            oTools.Execute("INSERT INTO WF_RUN_STAGE_RES_LIST (RUN_ID, STAGE_ID, LOGIN_NAME) VALUES (@p0, 1, @p1)", oRun, sLogin);
            frmUserDetails oForm = AdvancedOf(oTools, sLogin);
            // Ticking disable on a user with pending work raises frmMessageDetails.
            Field<CheckBox>(oForm, "chkDisableUser").Checked = true;
            // frmMessageDetails is answered No, and any message box Yes.
            using (new Dialogs<frmMessageDetails>(f => Dialogs.Click(f, "btnNo")))
            using (new MessageBoxes(DialogResult.Yes))
                Dialogs.Click(oForm, "button5");
            // USERDISABLED, read through Count, stays 0.
            Assert.Equal(0, Count(oTools, "SELECT USERDISABLED FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
        }

        // A user made by frmBasicDetails has WITH_VALID_FROM: it opens with no message and is kept on OK.
        [Fact]
        public void AdvancedPropertiesOpenAndKeepAnEffectiveDate()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, "dated@example.com");
            // WITH_VALID_FROM and CREATED_ON set to the same minute.
            oTools.Execute("UPDATE USER_MSTR SET ORIGIN_CODE = 'I', WITH_VALID_FROM = '2026-03-04 05:06', CREATED_ON = '2026-03-04 05:06' WHERE LOGIN_NAME = @p0", sLogin);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                frmUserDetails oForm = AdvancedOf(oTools, sLogin);
                Assert.Empty(oBoxes.Texts);
                // CREATED_ON is shown day-first as dd/MM/yyyy, with no message at open.
                Assert.Equal("04/03/2026", Field<TextBox>(oForm, "txtCreatedOn").Text);
                // OK saves with no message either.
                Dialogs.Click(oForm, "button5");
                Assert.Empty(oBoxes.Texts);
            }
            // WITH_VALID_FROM is kept to the minute.
            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 0), Value(oTools, "SELECT WITH_VALID_FROM FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
        }

        [Fact]
        public void AdvancedPropertiesWithABadMailOrMobileAreRefused()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools, "ok@example.com");
            oTools.Execute("UPDATE USER_MSTR SET ORIGIN_CODE = 'I' WHERE LOGIN_NAME = @p0", sLogin);
            frmUserDetails oForm = AdvancedOf(oTools, sLogin);
            // The mobile number carries its own + prefix while a country code is also given.
            Field<TextBox>(oForm, "txtmobile").Text = "+4412345";
            Field<TextBox>(oForm, "txtCountryCode").Text = "44";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "button5");
                // Refused with one message.
                Assert.Equal(new[] { "Please enter country code and mobile number separately." }, oBoxes.Texts);
            }
            // With the mobile fixed, a bad mail address is refused by the next check.
            Field<TextBox>(oForm, "txtmobile").Text = "12345";
            Field<TextBox>(oForm, "txtEmailId").Text = "not a mail";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "button5");
                Assert.Equal(new[] { "M_1845" }, oBoxes.Texts);
            }
            // Neither refused save changed the stored mail.
            Assert.Equal("ok@example.com", Value(oTools, "SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
        }
    
        /// <summary>frmBasicDetails on an existing user, as the Host opens it for editing.</summary>
        internal static frmBasicDetails EditUser(Tools oTools, string sLogin)
        {
            // USER_NAME and USER_ID are read first, because the constructor takes them by
            // reference with the login.
            DataTable oUser = oTools.Query("SELECT USER_NAME, USER_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin);
            string sName = Convert.ToString(oUser.Rows[0]["USER_NAME"]), sId = Convert.ToString(oUser.Rows[0]["USER_ID"]);
            bool bFlag = false;
            // bEdit = true opens the form on the existing user.
            frmBasicDetails oForm = new frmBasicDetails(ref oTools, ref sLogin, ref sName, ref sId, ref bFlag) { bEdit = true };
            oForm.Show();
            return oForm;
        }

        /// <summary>Picks the row with the value in the column in the list picker a job opens, and confirms.</summary>
        internal static Dialogs<Form> PickRow(string sColumn, string sValue)
        {
            // Like PickUser, this skips forms without grdList. The matching row is made current
            // through its first visible cell instead of being ticked, then OK is clicked; with no
            // match the current row is left where the grid put it.
            return new Dialogs<Form>(f =>
            {
                if (f.Controls.Find("grdList", true).Length == 0) return;
                DataGridView oGrid = Dialogs.Find<DataGridView>(f, "grdList");
                foreach (DataGridViewRow oRow in oGrid.Rows)
                    if (Convert.ToString(((DataRowView)oRow.DataBoundItem)[sColumn]) == sValue) oGrid.CurrentCell = oRow.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                Dialogs.Click(f, "btnOK");
            });
        }

        /// <summary>Fills a new user in frmBasicDetails as the administrator does: name, designation, mail, discipline, the group, the plant.</summary>
        internal static void FillNewUser(frmBasicDetails oForm, string sLogin, string sName, string sMail, int iGroup, string sPlant)
        {
            // The typed fields come first; each picker after that is opened by its button, with
            // its handler set up before the click.
            Field<TextBox>(oForm, "txtlginname").Text = sLogin;
            Field<TextBox>(oForm, "txtusername").Text = sName;
            Field<TextBox>(oForm, "txtDesg").Text = "Engineer";
            Field<TextBox>(oForm, "txtEmailId").Text = sMail;
            // The discipline picker is answered by picking code GEN.
            using (PickRow("DISPLN_CODE", "GEN"))
                Dialogs.Click(oForm, "btnSearch");
            using (new Dialogs<frmGroupList>(f =>
            {
                DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(f, "gvGroups");
                int iRow = RowOf(oView, "GROUP_CODE", iGroup);
                oView.FocusedRowHandle = iRow;
                // Ticking the group makes it the user's primary group.
                ClickCell(Field<DevExpress.XtraGrid.GridControl>(f, "grdGroups"), iRow, 0);
                Dialogs.Click(f, "btnok");
            }))
                Dialogs.Click(oForm, "btnAddnwGroup");
            using (new Dialogs<frmAssignPlantToUser>(f =>
            {
                DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(f, "gvPlantlist");
                // The plant is selected from the full list into the assigned list, then marked
                // default there.
                oView.FocusedRowHandle = RowOf(oView, "PLANT_DESC", sPlant);
                Dialogs.Click(f, "btnSelect");
                DevExpress.XtraGrid.Views.Grid.GridView oAssigned = Field<DevExpress.XtraGrid.Views.Grid.GridView>(f, "gvAssignedPlants");
                oAssigned.GetDataRow(RowOf(oAssigned, "PLANT_DESC", sPlant))["IS_DEFAULT"] = 1;
                Dialogs.Click(f, "btnOk");
            }))
                Dialogs.Click(oForm, "btnAssignPlant");
        }

        // A user made with name, designation, mail, origin, discipline, a group and a plant; opened again it shows them.
        [Fact]
        public void UserIsCreatedAndShowsItsDetailsAgain()
        {
            Tools oTools = Admin();
            string sLogin = "U6_" + Uid(), sPlant = "Plant " + Uid();
            int iGroup = NewGroup(oTools);
            // A new plant, whose unique description is what the picker finds.
            oTools.Execute("INSERT INTO PLANT_MASTER (PLANT_CODE, PLANT_DESC) VALUES (@p0, @p1)", "P" + Uid(), sPlant);
            frmBasicDetails oForm = new frmBasicDetails(ref oTools);
            oForm.Show();
            FillNewUser(oForm, sLogin, "John Smith", "jsmith@example.com", iGroup, sPlant);
            using (Smtp oSmtp = new Smtp(oTools))
            {
                using (MessageBoxes oBoxes = new MessageBoxes())
                {
                    Dialogs.Click(oForm, "btnOk");
                    // One message after OK.
                    Assert.Equal(new[] { "M_85" }, oBoxes.Texts);
                }
                // The welcome mail carries the login name.
                Assert.Contains("Your login name is " + sLogin, oSmtp.Mails(1));
            }
            DataRow oUser = oTools.Query("SELECT USER_NAME, DESIGNATION, EXT_MAIL_ID, ORIGIN_CODE, DISPLN_CODE, TEMP_PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0];
            Assert.Equal(new object[] { "John Smith", "Engineer", "jsmith@example.com", "I", "GEN" }, new[] { oUser[0], oUser[1], oUser[2], oUser[3], oUser[4] });
            // A temporary password is stored.
            Assert.NotEqual(DBNull.Value, oUser["TEMP_PASSWORD"]);
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USERS_IN_GROUP WHERE LOGIN_NAME = @p0 AND GROUP_CODE = @p1 AND IS_PRIMARY = 1", sLogin, iGroup));
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_PLANTS U JOIN PLANT_MASTER P ON P.PLANT_ID = U.PLANT_ID WHERE U.LOGIN_NAME = @p0 AND P.PLANT_DESC = @p1 AND U.IS_DEFAULT = 1", sLogin, sPlant));

            frmBasicDetails oAgain = EditUser(oTools, sLogin);
            // Reopened, the form shows origin and discipline by name, Internal and General.
            Assert.Equal(new[] { sLogin, "John Smith", "Engineer", "jsmith@example.com", "Internal", "General" },
                new[] { "txtlginname", "txtusername", "txtDesg", "txtEmailId", "cboorigin", "txtdiscipline" }.Select(n => oAgain.Controls.Find(n, true)[0].Text));
        }
    
        /// <summary>
        /// The new user's temporary password in USER_MSTR is the same stored value as in
        /// USER_RECENT_PASSWORD.
        /// </summary>
        [Fact]
        public void NewUsersTemporaryPasswordIsKeptEncryptedAmongTheRecentOnes()
        {
            Tools oTools = Admin();
            string sLogin = "U7_" + Uid();
            frmBasicDetails oForm = new frmBasicDetails(ref oTools);
            oForm.Show();
            // The plant is found by the description Main Plant, which no test here inserts.
            FillNewUser(oForm, sLogin, "Jane Roe", "jroe@example.com", NewGroup(oTools), "Main Plant");
            // Smtp and MessageBoxes take the mail and messages of the save.
            using (new Smtp(oTools))
            using (new MessageBoxes())
                Dialogs.Click(oForm, "btnOk");
            // The stored password and the recent-password entry are equal.
            Assert.Equal(Value(oTools, "SELECT PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin), Value(oTools, "SELECT PASSWORD FROM USER_RECENT_PASSWORD WHERE LOGIN_NAME = @p0", sLogin));
        }

        /// <summary>Types the password in frmChangeUserPassword from the user's Password button, then saves the user.</summary>
        private static void TypePasswordAndSave(frmBasicDetails oForm, string sPassword)
        {
            using (new Dialogs<frmChangeUserPassword>(f =>
            {
                // Unticked so the typed password is used instead of a made-up one.
                Dialogs.Find<CheckBox>(f, "chkCreatePassword").Checked = false;
                // Both boxes get the same value through the chained assignment.
                Dialogs.Find<TextBox>(f, "txtNewPwd").Text = Dialogs.Find<TextBox>(f, "txtConfirmPwd").Text = sPassword;
                Dialogs.Click(f, "btnOk");
            }))
                Dialogs.Click(oForm, "btnpwd");
            // After the dialog, OK saves the user.
            using (new MessageBoxes())
                Dialogs.Click(oForm, "btnOk");
        }

        // A password typed for a new user, and one typed for it later, are mailed as given, apostrophes and all.
        [Fact]
        public void TypedPasswordsAreMailedAsGiven()
        {
            Tools oTools = Admin();
            string sLogin = "U8_" + Uid();
            frmBasicDetails oForm = new frmBasicDetails(ref oTools);
            oForm.Show();
            FillNewUser(oForm, sLogin, "Pat Neil", "pneil@example.com", NewGroup(oTools), "Main Plant");
            using (Smtp oSmtp = new Smtp(oTools))
            {
                // The apostrophe must reach the first mail unchanged.
                TypePasswordAndSave(oForm, "Pa'ss@123");
                Assert.Contains("temporary password Pa'ss@123.", oSmtp.Mails(1));
                // Saved again through the editing form, the second password is read from the
                // second mail.
                TypePasswordAndSave(EditUser(oTools, sLogin), "Pa'ss@456");
                Assert.Contains("temporary password Pa'ss@456.", oSmtp.Mails(2));
            }
        }

        /// <summary>
        /// A new user is refused first without a user name, then with a taken login.
        /// </summary>
        [Fact]
        public void EmptyUserNameAndTakenLoginNameAreRefused()
        {
            Tools oTools = Admin();
            string sTaken = NewUser(oTools);
            frmBasicDetails oForm = new frmBasicDetails(ref oTools);
            oForm.Show();
            // Only the login is filled, so OK is refused for the missing user name.
            Field<TextBox>(oForm, "txtlginname").Text = sTaken;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "btnOk");
                Assert.Equal(new[] { "M_2513" }, oBoxes.Texts);
            }
            // Every field is filled, but the login is taken.
            FillNewUser(oForm, sTaken, "Somebody Else", "else@example.com", NewGroup(oTools), "Main Plant");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // The taken login gives a different message.
                Dialogs.Click(oForm, "btnOk");
                Assert.Equal(new[] { "M_3845" }, oBoxes.Texts);
            }
            // The existing user keeps its name.
            Assert.Equal("User " + sTaken, Value(oTools, "SELECT USER_NAME FROM USER_MSTR WHERE LOGIN_NAME = @p0", sTaken));
        }
    
        /// <summary>The password in the last account mail ("... temporary password X.").</summary>
        private static string MailedPassword(string sMails)
        {
            // Takes the last match of "temporary password" followed by word characters, so
            // punctuation ends it; "...temporary password X7k2." gives X7k2.
            return System.Text.RegularExpressions.Regex.Matches(sMails, @"temporary password (\w+)").Cast<System.Text.RegularExpressions.Match>().Last().Groups[1].Value;
        }

        // The issue's "Try, as a new user would", end to end.
        [Fact]
        public void TryAsANewUserWould()
        {
            Tools oAdmin = Admin();
            // sTemp is the first mailed password and sReset the one after the reset.
            string sLogin = "JSMITH_" + Uid(), sDesign = "DESIGN " + Uid(), sTemp, sReset;
            int iGroup = NewGroup(oAdmin);
            using (Smtp oSmtp = new Smtp(oAdmin))
            {
                // The administrator makes JSMITH and opens it again.
                frmBasicDetails oNew = new frmBasicDetails(ref oAdmin);
                oNew.Show();
                // The plant is found by the description Main Plant.
                FillNewUser(oNew, sLogin, "John Smith", "john.smith@example.com", iGroup, "Main Plant");
                using (new MessageBoxes())
                    Dialogs.Click(oNew, "btnOk");
                // The first mail's password is captured.
                sTemp = MailedPassword(oSmtp.Mails(1));
                // Reopened for editing, the form shows the stored user name.
                frmBasicDetails oEdit = EditUser(oAdmin, sLogin);
                Assert.Equal("John Smith", Field<TextBox>(oEdit, "txtusername").Text);

                // ... resets its password (made up and mailed) and saves.
                using (new Dialogs<frmChangeUserPassword>(f => Dialogs.Click(f, "btnOk")))
                    Dialogs.Click(oEdit, "btnpwd");
                // Reset was answered with OK alone, so the password is made up; saving shows one
                // message.
                using (MessageBoxes oBoxes = new MessageBoxes())
                {
                    Dialogs.Click(oEdit, "btnOk");
                    Assert.Equal(new[] { "M_4393" }, oBoxes.Texts);
                }
                // The reset password is read from the second mail.
                sReset = MailedPassword(oSmtp.Mails(2));
                // It must differ from the first password.
                Assert.NotEqual(sTemp, sReset);
            }

            // JSMITH logs in with it; the policy refuses it, so the password is changed: too short first, then a good one.
            List<string> oShown = new List<string>();
            // Logging in with the reset password opens frmChangePassword. The handler first tries
            // a too-short password, then a good one, in the same form.
            using (new Dialogs<frmChangePassword>(f =>
            {
                Field<TextBox>(f, "txtExistingPwd").Text = sReset;
                Field<TextBox>(f, "txtNewPassword").Text = Field<TextBox>(f, "txtConfirmPassword").Text = "Ab@1";
                Call(f, "btnSave_Click");
                Field<TextBox>(f, "txtExistingPwd").Text = sReset;
                Field<TextBox>(f, "txtNewPassword").Text = Field<TextBox>(f, "txtConfirmPassword").Text = "Smith@2468";
                Call(f, "btnSave_Click");
            }))
                LogIn(sLogin, sReset, oShown);
            // LogIn collects the messages into oShown: the policy text from the first try, success
            // from the second.
            Assert.Equal(new[] { Convert.ToString(Value(oAdmin, "SELECT DISPLAY_POLICIES FROM PASSWORD_POLICIES")), "M_2351" }, oShown);
            // The good password now logs in.
            LogIn(sLogin, "Smith@2468");

            // The administrator makes group DESIGN, puts JSMITH in it, makes JSMITH its administrator, gives it a calendar.
            frmGroups oGroups = GroupsWithTicked(oAdmin, 0);
            // Made by the toolbar's New button, answered with the unique description.
            using (new Dialogs<frmAddNewGroup>(f => { Dialogs.Find<TextBox>(f, "txtgrp").Text = sDesign; Dialogs.Click(f, "btnk"); }))
                Tool(oGroups, "btnNew").PerformClick();
            // The code the form assigned is looked up by description.
            int iDesign = Convert.ToInt32(Value(oAdmin, "SELECT GROUP_CODE FROM USER_GROUP_MSTR WHERE GROUP_DESC = @p0", sDesign));
            // Reopened so the new group can be ticked.
            oGroups = GroupsWithTicked(oAdmin, iDesign);
            // The user is put in the group, then made its administrator, each through the same
            // picker.
            using (new MessageBoxes())
            using (PickUser(sLogin))
                Tool(oGroups, "tsbAssignUsers").PerformClick();
            using (new MessageBoxes())
            using (PickUser(sLogin))
                Tool(oGroups, "tsbGrpAdmin").PerformClick();
            frmCalendarGroups oCalendars = new frmCalendarGroups(ref oAdmin);
            oCalendars.Show();
            DevExpress.XtraTreeList.TreeList oTree = Field<DevExpress.XtraTreeList.TreeList>(oCalendars, "xtlCGN");
            oTree.SetFocusedNode(oTree.FindNodeByFieldValue("GROUP_CODE", iDesign));
            // The picker's current row is selected; the check below expects CALENDAR_ID 1.
            using (new Dialogs<frmCalendarUserList>(f => Call(f, "tsSelect_Click", f, EventArgs.Empty)))
                Call(oCalendars, "ribCalenderList_ButtonClick", oCalendars, null);
            Dialogs.Click(oCalendars, "btnCalGpOk");
            // One row holding the group's calendar, whether the user is a member, and whether the
            // user is its administrator.
            DataRow oDesign = oAdmin.Query("SELECT G.CALENDAR_ID, (SELECT COUNT(*) FROM USERS_IN_GROUP U WHERE U.GROUP_CODE = G.GROUP_CODE AND U.LOGIN_NAME = @p1) MEMBER, "
                + "(SELECT COUNT(*) FROM USER_GROUP_ACCESS A WHERE A.GROUP_CODE = G.GROUP_CODE AND A.LOGIN_NAME = @p1) ADMIN FROM USER_GROUP_MSTR G WHERE G.GROUP_CODE = @p0", iDesign, sLogin).Rows[0];
            // Calendar 1, member 1, administrator 1.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Convert.ToInt32(oDesign[0]), Convert.ToInt32(oDesign[1]), Convert.ToInt32(oDesign[2]) });

            // The group is deleted (its member taken out first, as the code refuses a group with members) and is gone from JSMITH's groups.
            using (new MessageBoxes())
            using (PickUser(sLogin, 0))
                Tool(oGroups, "tsbAssignUsers").PerformClick();
            // The user was unticked in the picker, taking it out, so the group is empty; the form
            // is reopened to reload before the delete.
            oGroups = GroupsWithTicked(oAdmin, iDesign);
            using (new MessageBoxes(DialogResult.Yes))
                Tool(oGroups, "btnDeleteUser").PerformClick();
            // The user's group list no longer holds the deleted group.
            DevExpress.XtraGrid.Views.Grid.GridView oUserGroups = Field<DevExpress.XtraGrid.Views.Grid.GridView>(GroupsOfUser(oAdmin, sLogin), "gvGroups");
            Assert.Equal(-1, RowOf(oUserGroups, "GROUP_CODE", iDesign));
            // The group the user was created with stays ticked.
            Assert.Equal(1, Convert.ToInt32(oUserGroups.GetRowCellValue(RowOf(oUserGroups, "GROUP_CODE", iGroup), "CHK")));
        }

        /// <summary>A table of users to import, one row per login name, with the columns DocumentTools reads.</summary>
        private static DataSet Import(params object[][] oRows)
        {
            // Nine text columns in a fixed order; each object[] fills them by position, so every
            // row gives nine values.
            DataTable oDt = new DataTable();
            foreach (string s in new[] { "LOGIN_NAME", "USER_NAME", "DESIGNATION", "ORIGIN_CODE", "ORIGIN_NAME", "GROUP_CODE", "EXT_MAIL_ID", "WINDOWS_USER_NAME", "DOMAIN_MACID" }) oDt.Columns.Add(s);
            foreach (object[] o in oRows) oDt.Rows.Add(o);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            return oDs;
        }

        // An import of one row for the existing user sLogin, matched by the LOGIN_ID iLoginId it is given.
        private static DataSet UpdateImport(Tools oTools, string sLogin, int iLoginId, params object[] oRow)
        {
            // The user's LOGIN_ID is set in the database and in an int LOGIN_ID column of the row,
            // so the import finds the user by it.
            oTools.Execute("UPDATE USER_MSTR SET LOGIN_ID = @p1 WHERE LOGIN_NAME = @p0", sLogin, iLoginId);
            DataSet oDs = Import(oRow);
            oDs.Tables[0].Columns.Add("LOGIN_ID", typeof(int));
            oDs.Tables[0].Rows[0]["LOGIN_ID"] = iLoginId;
            return oDs;
        }

        // Users imported from a table (group, default plant, sign-on, mailed password), then listed as active.
        [Fact]
        public void ImportedUsersGetGroupPlantSignOnAndMail()
        {
            Tools oTools = Admin();
            // The group is given to the import by its description.
            string sLogin = "IMP_" + Uid(), sGroup = "G" + Uid(), sErr = string.Empty;
            int iGroup = NewGroup(oTools, sGroup);
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            using (Smtp oSmtp = new Smtp(oTools))
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // The login is given in lower case. The check below finds the user by the
                // upper-case login, and the Windows name comes back upper-cased.
                oDocTools.AddUsers(Import(new object[] { sLogin.ToLower(), "Imported User", "Engineer", "Internal", "GEN", sGroup, "imported@example.com", "jdoe", "AA-BB" }), "", ref sErr);
                // One success message.
                Assert.Equal(new[] { "M_9446" }, oBoxes.Texts);
                // The mail names the login, compared case-insensitively.
                Assert.Contains("Login name is " + sLogin, oSmtp.Mails(1), StringComparison.OrdinalIgnoreCase);
            }
            // sErr stays empty on success.
            Assert.Equal("", sErr);
            DataRow oUser = oTools.Query("SELECT USER_NAME, DESIGNATION, ORIGIN_CODE, DISPLN_CODE, TEMP_PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0];
            // The origin name Internal is stored as code I.
            Assert.Equal(new object[] { "Imported User", "Engineer", "I", "GEN" }, oUser.ItemArray.Take(4));
            Assert.NotEqual("", oUser["TEMP_PASSWORD"]);
            // IS_PRIMARY, read through Count, is 1.
            Assert.Equal(1, Count(oTools, "SELECT IS_PRIMARY FROM USERS_IN_GROUP WHERE LOGIN_NAME = @p0 AND GROUP_CODE = @p1", sLogin, iGroup));
            // Plant 1 is the default plant.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_PLANTS WHERE LOGIN_NAME = @p0 AND PLANT_ID = 1 AND IS_DEFAULT = 1", sLogin));
            // The sign-on row holds the Windows name upper-cased and the domain as given.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME = @p0 AND WINDOWS_USER_NAME = 'JDOE' AND DOMAIN_MACID = 'AA-BB'", sLogin));
            DataSet oActive = new DataSet();
            oDocTools.LoadActiveUser(ref oActive);
            // LoadActiveUser lists the user as login(name).
            Assert.Contains(oActive.Tables[0].Rows.Cast<DataRow>(), r => r["DISPLAY_NAME"].ToString() == sLogin + "(Imported User)");
        }

        // Day-first validity dates the current culture cannot read are read with day and month swapped.
        [Fact]
        public void ImportReadsDayFirstValidityDates()
        {
            Tools oTools = Admin();
            string sLogin = "IMP_" + Uid(), sErr = string.Empty;
            // Only the login is given; the other eight columns are blank.
            DataSet oDs = Import(new object[] { sLogin, "", "", "", "", "", "", "", "" });
            oDs.Tables[0].Columns.Add("VALID_FROM");
            oDs.Tables[0].Columns.Add("VALID_TO");
            // The day values are above 12, so the strings can only be read day-first.
            oDs.Tables[0].Rows[0]["VALID_FROM"] = "25/12/2024";
            oDs.Tables[0].Rows[0]["VALID_TO"] = "31/12/2025";
            using (new MessageBoxes())
                new DocumentTools(ref oTools).AddUsers(oDs, "", ref sErr);
            Assert.Equal("", sErr);
            // Both dates are stored with day and month in their places.
            Assert.Equal(new object[] { new DateTime(2024, 12, 25), new DateTime(2025, 12, 31) },
                oTools.Query("SELECT VALID_FROM, VALID_TO FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0].ItemArray);
        }

        // An imported row with its LOGIN_ID updates that user.
        [Fact]
        public void ImportedRowWithLoginIdUpdatesTheUser()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools), sErr = string.Empty;
            // Each update test gives its user its own LOGIN_ID; the row renames the user and
            // changes the designation and the mail.
            DataSet oDs = UpdateImport(oTools, sLogin, 4711, sLogin, "Renamed User", "Manager", "", "", "", "moved@example.com", "", "");
            // The mail is also given in an EMAIL_ID column.
            oDs.Tables[0].Columns.Add("EMAIL_ID");
            oDs.Tables[0].Rows[0]["EMAIL_ID"] = "moved@example.com";
            using (new MessageBoxes())
                new DocumentTools(ref oTools).UpdateUsers(oDs, "", ref sErr);
            // No error.
            Assert.Equal("", sErr);
            Assert.Equal(new object[] { "Renamed User", "Manager", "moved@example.com" },
                oTools.Query("SELECT USER_NAME, DESIGNATION, EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0].ItemArray);
        }

        // An imported row that updates a user leaves the stored password, so it mails none.
        [Fact]
        public void ImportedUpdateMailsNoPassword()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools), sErr = string.Empty;
            // A row with LOGIN_ID passed to AddUsers still updates the user.
            DataSet oDs = UpdateImport(oTools, sLogin, 4713, sLogin, "", "", "", "", "", "moved@example.com", "", "");
            // A PASSWORD column with a value, which the update leaves unused.
            oDs.Tables[0].Columns.Add("PASSWORD");
            oDs.Tables[0].Rows[0]["PASSWORD"] = "Other@123";
            using (new MessageBoxes())
                new DocumentTools(ref oTools).AddUsers(oDs, "", ref sErr);
            Assert.Equal("moved@example.com", Value(oTools, "SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
            // No mail is addressed to the user.
            Assert.Equal(0, Count(oTools, "SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME = @p0", sLogin));
        }

        // An imported row that updates a user with a blank user name keeps the stored name.
        [Fact]
        public void ImportedUpdateWithABlankNameKeepsTheName()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools), sErr = string.Empty;
            // A blank USER_NAME with a designation given.
            using (new MessageBoxes())
                new DocumentTools(ref oTools).AddUsers(UpdateImport(oTools, sLogin, 4714, sLogin, "", "Manager", "", "", "", "", "", ""), "", ref sErr);
            // The name is kept and the designation updated.
            Assert.Equal(new object[] { "User " + sLogin, "Manager" }, oTools.Query("SELECT USER_NAME, DESIGNATION FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0].ItemArray);
        }

        // A new user's login name and supplied password are mailed to it as given, apostrophes and all.
        [Fact]
        public void ImportMailsTheLoginAndPasswordAsGiven()
        {
            Tools oTools = Admin();
            // The login holds an apostrophe too.
            string sLogin = "O'N_" + Uid(), sErr = string.Empty;
            DataSet oDs = Import(new object[] { sLogin, "", "", "", "", "", "oneil@example.com", "", "" });
            oDs.Tables[0].Columns.Add("PASSWORD");
            oDs.Tables[0].Rows[0]["PASSWORD"] = "Pa'ss@123";
            using (Smtp oSmtp = new Smtp(oTools))
            using (new MessageBoxes())
            {
                new DocumentTools(ref oTools).AddUsers(oDs, "", ref sErr);
                // Login and password appear in the mail as given.
                Assert.Contains("Your login name is " + sLogin + " and your temporary password Pa'ss@123.", oSmtp.Mails(1));
            }
        }

        // Contact details an imported row leaves out or blank keep their stored values, when updated or imported again.
        [Fact]
        public void ImportedRowKeepsTheContactDetailsItLeavesOut()
        {
            Tools oTools = Admin();
            string sLogin = NewUser(oTools), sErr = string.Empty;
            // Contact details are stored before the import.
            oTools.Execute("UPDATE USER_MSTR SET PHONE = '555-0100', EXT_MAIL_ID = 'kept@example.com' WHERE LOGIN_NAME = @p0", sLogin);
            // The row renames the user and leaves every other column blank.
            DataSet oDs = UpdateImport(oTools, sLogin, 4712, sLogin, "Renamed User", "", "", "", "", "", "", "");
            // A Phone column that is present but empty.
            oDs.Tables[0].Columns.Add("Phone");
            using (new MessageBoxes())
                new DocumentTools(ref oTools).UpdateUsers(oDs, "", ref sErr);
            // The name changes while phone and mail keep their stored values.
            Assert.Equal(new object[] { "Renamed User", "555-0100", "kept@example.com" },
                oTools.Query("SELECT USER_NAME, PHONE, EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).Rows[0].ItemArray);
            // The same DataSet through AddUsers also leaves the phone.
            using (new MessageBoxes())
                new DocumentTools(ref oTools).AddUsers(oDs, "", ref sErr);
            Assert.Equal("555-0100", Value(oTools, "SELECT PHONE FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin));
        }

        // A login name already taken is not imported again; a row with neither mail nor password gets no password.
        [Fact]
        public void ImportRefusesATakenLoginAndGivesNoPasswordUnasked()
        {
            Tools oTools = Admin();
            string sTaken = NewUser(oTools), sBare = "IMP_" + Uid(), sErr = string.Empty;
            // The first row has a PASSWORD and no mail; the second, sBare, has neither.
            DataSet oDs = Import(new object[] { "first_" + Uid(), "", "", "", "", "", "", "", "" }, new object[] { sBare, "", "", "", "", "", "", "", "" });
            oDs.Tables[0].Columns.Add("PASSWORD");
            oDs.Tables[0].Rows[0]["PASSWORD"] = "Given@123";
            using (new MessageBoxes())
                new DocumentTools(ref oTools).AddUsers(oDs, "", ref sErr);
            // sBare gets no stored password.
            Assert.Equal("", Value(oTools, "SELECT COALESCE(PASSWORD, '') FROM USER_MSTR WHERE LOGIN_NAME = @p0", sBare));
            using (new MessageBoxes())
                new DocumentTools(ref oTools).AddUsers(Import(new object[] { sTaken, "Somebody Else", "", "", "", "", "", "", "" }), "", ref sErr);
            // A taken login without LOGIN_ID sets sErr.
            Assert.NotEqual("", sErr);
            // The existing user is unchanged.
            Assert.Equal("User " + sTaken, Value(oTools, "SELECT USER_NAME FROM USER_MSTR WHERE LOGIN_NAME = @p0", sTaken));
        }

        // A row refused before a later row that is imported still fails the import: its error comes back in sErr.
        [Fact]
        public void ImportReportsAnEarlierRowsFailure()
        {
            Tools oTools = Admin();
            string sTaken = NewUser(oTools), sNew = "IMP_" + Uid(), sErr = string.Empty;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // The taken login comes first, the new one second.
                new DocumentTools(ref oTools).AddUsers(Import(new object[] { sTaken, "Somebody Else", "", "", "", "", "", "", "" }, new object[] { sNew, "", "", "", "", "", "", "", "" }), "", ref sErr);
                // The success message is not shown.
                Assert.DoesNotContain("M_9446", oBoxes.Texts);
            }
            // The first row's refusal is still in sErr.
            Assert.NotEqual("", sErr);
            // The later row is imported all the same.
            Assert.Equal(1, Count(oTools, "SELECT COUNT(*) FROM USER_MSTR WHERE LOGIN_NAME = @p0", sNew));
        }
    }
}

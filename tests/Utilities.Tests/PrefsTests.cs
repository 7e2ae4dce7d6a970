/*
 * Drives the Host's preference, view, menu, nav-bar, cache and module-settings dialogs from end to
 * end against the database, through the forms' own buttons and grid cells. Each test starts from
 * Session, whose login carries the per-run suffix sRun, so rows left by earlier runs do not
 * collide with new ones. Forms are opened with Shown and buttons are pressed with Press, so
 * pending grid edits reach the form before it saves. Results are checked on a reopened form, by
 * direct SQL, or both. Presses that raise message boxes or child dialogs run inside MessageBoxes
 * and Dialogs scopes, and the tests assert on what those scopes record.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Preferences, views, menus and module settings through their dialogs as the Host joins them.</summary>
    public class PrefsTests
    {
        /// <summary>
        /// Keeps the tick count's digits from the tenth onward, which change fastest, and appends
        /// them to logins, form names, views and files so that each run makes its own rows. For
        /// example, ticks of 123456789987654321 give "987654321".
        /// </summary>
        internal static readonly string sRun = DateTime.Now.Ticks.ToString().Substring(9);

        /// <summary>A session of a new user (in the group ADMIN where bAdmin), as the Host has it after login.</summary>
        internal static Tools Session(string sName, bool bAdmin = false)
        {
            // The login is the name plus the run suffix, in upper case. For example, "coopen" with
            // a suffix of 987654321 gives "COOPEN987654321". UserName keeps the bare name.
            Tools oTools = new Tools { LoginName = (sName + sRun).ToUpperInvariant(), UserName = sName };
            // ON CONFLICT DO NOTHING leaves an existing user row in place, so a repeated login
            // does not make the insert fail.
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", oTools.LoginName, sName);
            if (bAdmin) oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES (1, @p0)", oTools.LoginName);
            string sErr = string.Empty;
            // The error text the call fills is not checked here. A test whose session did not
            // start fails later, at the first form or query that needs it.
            oTools.StartSession(oTools.LoginName, 1, ref sErr);
            // The object-display helper and the access gateway are set up after StartSession, on
            // the same Tools instance that the forms later receive by ref.
            oTools.oIShowObj = new ShowObjects(ref oTools);
            WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.Application, ref oTools);
            return oTools;
        }

        /// <summary>Presses the button as the user's click does: the focus moves to it first (an open cell editor posts).</summary>
        internal static void Press(Form oForm, string sButton)
        {
            Button oButton = Field<Button>(oForm, sButton);
            // Moving focus to the button first makes a grid's open cell editor lose focus and
            // commit its value. DoEvents then runs those focus messages before the click. Without
            // it, a save could read the grid before the last edited cell was posted.
            oButton.Focus();
            Application.DoEvents();
            oButton.PerformClick();
        }

        /// <summary>
        /// Shows the form and pumps the message queue, so Load and the first layout have run before
        /// the test reads or sets any of the form's controls. It returns the same form, so it can
        /// wrap a constructor call.
        /// </summary>
        internal static T Shown<T>(T oForm) where T : Form
        {
            oForm.Show();
            Application.DoEvents();
            return oForm;
        }

        /// <summary>
        /// Same shape as the forms' GetQueryForExecution, so SaveSettings can take that method as a
        /// method group: it fills the statement list and the error text and returns a status.
        /// </summary>
        private delegate int GetQuery(ref ArrayList roSql, ref string rsErr);

        /// <summary>The suite's caller of a settings page: OK runs the statements GetQueryForExecution returns.</summary>
        private static void SaveSettings(Tools oTools, GetQuery fQuery)
        {
            // The list starts empty and holds the statements the form adds. Empty strings are
            // dropped before execution, so a page that adds blank entries still runs.
            ArrayList oSql = new ArrayList();
            string sErr = string.Empty;
            string[] saResults = null;
            // A return of 1 from the query builder and from ExecuteSQL is what the test requires.
            // Any other value fails the test here, before a reopened form could show stale
            // settings.
            Assert.Equal(1, fQuery(ref oSql, ref sErr));
            Assert.Equal(1, oTools.ExecuteSQL(oTools.Native, oSql.Cast<string>().Where(s => s.Length > 0).ToArray(), ref saResults, ref sErr));
        }

        /// <summary>
        /// Finds a row handle by a column's text, ignoring case, so "word" and "Word" match the
        /// same row.
        /// </summary>
        internal static int Row(DevExpress.XtraGrid.Views.Grid.GridView oView, string sColumn, string sValue)
        {
            return RowOf(oView, sColumn, sValue, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void ApplicationsTickedToOpenAfterCheckOutShowOnReopening()
        {
            // Checks that ticking applications to open after check-out is stored in USER_CACHE and
            // ticked again on reopening.
            Tools oTools = Session("coopen");
            frmCheckoutOpen oForm = Shown(new frmCheckoutOpen(ref oTools));
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvFilesToOpen");
            // The grid is expected to list 8 applications for a new user.
            Assert.Equal(8, gv.RowCount);
            // Column 0 is the tick cell. Clicking it on the Word and Excel rows ticks those two
            // and leaves Visio unticked.
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdFilesToOpen"), Row(gv, "APPLICATIONS", "Word"), 0);
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdFilesToOpen"), Row(gv, "APPLICATIONS", "Excel"), 0);
            Press(oForm, "btnSave");
            // The save closes and disposes the dialog, so a disposed form here means the save went
            // through.
            Assert.True(oForm.IsDisposed);
            DataRow oRow = oTools.Query("SELECT OPEN_WORD, OPEN_EXCEL, OPEN_VISIO FROM USER_CACHE WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0];
            // The three flags come back in the order selected (Word, Excel, Visio), so 1, 1, 0
            // matches the two ticked rows and the one left as it was.
            Assert.Equal(new[] { 1, 1, 0 }, oRow.ItemArray.Select(v => Convert.ToInt32(v)));
            // A fresh form must read the stored flags back into CHECK_STATE, which is compared as
            // text because the cell value is converted with Convert.ToString.
            oForm = Shown(new frmCheckoutOpen(ref oTools));
            gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvFilesToOpen");
            Assert.Equal("1", Convert.ToString(gv.GetRowCellValue(Row(gv, "APPLICATIONS", "Word"), "CHECK_STATE")));
            Assert.Equal("1", Convert.ToString(gv.GetRowCellValue(Row(gv, "APPLICATIONS", "Excel"), "CHECK_STATE")));
            Assert.Equal("0", Convert.ToString(gv.GetRowCellValue(Row(gv, "APPLICATIONS", "Visio"), "CHECK_STATE")));
            oForm.Dispose();
        }

        /// <summary>The default layout (login WRENCH) of a caller's menu: its items in order, all shown.</summary>
        internal static int DefaultMenu(Tools oTools, string sForm, string sMenu, string sProject, int iNavBar, params string[] saItems)
        {
            // Takes the next menu id from the NEXT_MENU_ID counter in SYS_COUNTERS, so default
            // layouts do not share ids with menus stored before them.
            int iMenuId = 0;
            string sErr = string.Empty;
            oTools.GetNextID("NEXT_MENU_ID", "SYS_COUNTERS", ref iMenuId, ref sErr);
            // The header row belongs to login WRENCH, the default layout. iNavBar marks whether
            // the layout is for a nav bar (1) or a menu (0).
            oTools.Execute("INSERT INTO FORM_MENU_MSTR (MENU_ID, FORM_NAME, MENU_NAME, PROJECT, LOGIN_NAME, OBJECT, IS_NAVBAR) VALUES (@p0, @p1, @p2, @p3, 'WRENCH', 0, @p4)",
                iMenuId, sForm, sMenu, sProject, iNavBar);
            // SL_NO counts from 0 and MENU_ORDER from 1. For example, items "Open", "Edit" give
            // Open SL_NO 0 and order 1, and Edit SL_NO 1 and order 2. With no items, only the
            // header is written, which DefaultNavBar relies on.
            for (int i = 0; i < saItems.Length; i++)
                oTools.Execute("INSERT INTO MENU_ITEM_DETAILS (MENU_ID, MENU_ITEM_NAME, VISIBLE, SL_NO, MENU_ORDER, IS_DENIED) VALUES (@p0, @p1, 1, @p2, @p3, 0)",
                    iMenuId, saItems[i], i, i + 1);
            // Callers use the id to reassign the layout to another login or to move its items
            // between nav-bar groups.
            return iMenuId;
        }

        [Fact]
        public void HiddenAndMovedItemsChangeTheCallersContextMenu()
        {
            // Checks that hiding and moving items in the configure dialog changes the caller's
            // live context menu and stores the user's own layout.
            Tools oTools = Session("ctxmenu");
            string sForm = "frmCtx" + sRun, sMenu = "cmnuDocs", sProject = "Documents";
            // The live menu carries an ampersand on Open, a real separator, and a "Configure Menu"
            // entry that the stored default layout does not list. The expected result shows how
            // the dialog matches and keeps each of them.
            ContextMenuStrip oMenu = new ContextMenuStrip();
            oMenu.Items.Add("&Open");
            oMenu.Items.Add("Edit");
            oMenu.Items.Add(new ToolStripSeparator());
            oMenu.Items.Add("Delete");
            oMenu.Items.Add("Print");
            oMenu.Items.Add("Configure Menu");
            // The caller passes a snapshot of its items along with the menu itself. Both go to the
            // dialog by ref.
            object[] oItems = oMenu.Items.Cast<object>().ToArray();
            // The stored layout names the separator "Separator 1" and Open without the ampersand,
            // while the live menu's item texts differ. The assertion further down expects the
            // items to line up anyway.
            DefaultMenu(oTools, sForm, sMenu, sProject, 0, "Open", "Edit", "Separator 1", "Delete", "Print");
            frmConfigureDetails oForm = Shown(new frmConfigureDetails(ref oMenu, ref oItems, ref oTools, ref sProject, ref sMenu, ref sForm, Shared.Enumerators.ConfigureDetail.CONTEXT_MENU));
            DevExpress.XtraGrid.GridControl oGrid = Field<DevExpress.XtraGrid.GridControl>(oForm, "grdDetails");
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvDetails");
            // Five rows, one per item of the stored default layout. "Configure Menu" is not among
            // them.
            Assert.Equal(5, gv.RowCount);
            // Column 1 on Edit and column 0 on Print, followed by Up, are expected to hide Edit
            // and move Print above Delete.
            ClickCell(oGrid, Row(gv, "MENU_ITEM_NAME", "Edit"), 1);
            ClickCell(oGrid, Row(gv, "MENU_ITEM_NAME", "Print"), 0);
            Press(oForm, "btnUp");
            Press(oForm, "btnSave");
            Assert.Equal(DialogResult.OK, oForm.DialogResult);
            // The menu after saving: Edit is gone, Print comes before Delete, the separator shows
            // as "-", and "Configure Menu" stays last.
            Assert.Equal(new[] { "&Open", "-", "Print", "Delete", "Configure Menu" }, oMenu.Items.Cast<ToolStripItem>().Select(t => t is ToolStripSeparator ? "-" : t.Text));
            // The joined row is the user's own layout (LOGIN_NAME is the session login, not
            // WRENCH), so the save wrote a per-user copy with Edit's VISIBLE set to 0.
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT MID.VISIBLE FROM MENU_ITEM_DETAILS MID INNER JOIN FORM_MENU_MSTR F ON F.MENU_ID = MID.MENU_ID "
                + "WHERE F.LOGIN_NAME = @p0 AND F.FORM_NAME = @p1 AND MID.MENU_ITEM_NAME = 'Edit'", oTools.LoginName, sForm).Rows[0][0]));
        }

        [Fact]
        public void AnItemTheAdministratorDeniesInTheFactorySettingsIsDeniedInTheUsersMenus()
        {
            // An administrator session, because denying an item is done on the factory-settings
            // tab.
            Tools oTools = Session("ctxdeny", true);
            string sForm = "frmDeny" + sRun, sMenu = "cmnuDocs", sProject = "Documents";
            ContextMenuStrip oMenu = new ContextMenuStrip();
            oMenu.Items.Add("Open");
            oMenu.Items.Add("Edit");
            object[] oItems = oMenu.Items.Cast<object>().ToArray();
            // The first default layout stays under WRENCH. The second is reassigned to the login
            // SOMEONE to stand as another user's saved menu for the same form and menu name.
            DefaultMenu(oTools, sForm, sMenu, sProject, 0, "Open", "Edit");
            int iUsers = DefaultMenu(oTools, sForm, sMenu, sProject, 0, "Open", "Edit");
            oTools.Execute("UPDATE FORM_MENU_MSTR SET LOGIN_NAME = 'SOMEONE' WHERE MENU_ID = @p0", iUsers);
            frmConfigureDetails oForm = Shown(new frmConfigureDetails(ref oMenu, ref oItems, ref oTools, ref sProject, ref sMenu, ref sForm, Shared.Enumerators.ConfigureDetail.CONTEXT_MENU));
            // The tab must be switched before clicking, because grdDefault is the factory-settings
            // grid on that page.
            Field<TabControl>(oForm, "tbRightClick").SelectedTab = Field<TabPage>(oForm, "tpFactorySetting");
            // Column 2 of the Edit row in the factory grid is the cell the test ticks to deny the
            // item.
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdDefault"), Row(Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvDefault"), "MENU_ITEM_NAME", "Edit"), 2);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnSave");
                // The save must finish without any message box.
                Assert.Empty(oBoxes.Texts);
            }
            // The other user's layout, not only the default one, must now carry IS_DENIED 1 for
            // Edit.
            Assert.Equal(1, oTools.ConvertToInt(Value(oTools, "SELECT IS_DENIED FROM MENU_ITEM_DETAILS WHERE MENU_ID = @p0 AND MENU_ITEM_NAME = 'Edit'", iUsers)));
        }

        /// <summary>frmCustomNavBar as frmConfigureOperations opens it (no nav bar: the short constructor): the user's groups of the object type, with IS_NEW.</summary>
        private static frmCustomNavBar NavBarGroups(Tools oTools, DevExpress.XtraNavBar.NavBarControl oNavBar, int iObjectType)
        {
            // Loads the user's distinct groups for the object type the way frmConfigureOperations
            // does before opening frmCustomNavBar. The login goes through CompileSQL because it is
            // concatenated into the SQL text.
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            oTools.GetData(oTools.Native, new[] { "*,SELECT DISTINCT NAVBAR_ID, NAVBAR_GROUP_NAME ,NAVBAR_GROUP_NAME as NAVBAR_GROUP_CAPTION  FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME=N'"
                + oTools.CompileSQL(oTools.LoginName) + "' AND OBJECT_TYPE=" + iObjectType }, ref oDs, ref sErr);
            // Loaded rows have no IS_NEW column, so it is added here. A group added in the dialog
            // then shows IS_NEW = 1, which NavBarGroupIsAddedRenamedAndDeleted checks.
            oDs.Tables[0].Columns.Add("IS_NEW", typeof(int));
            // A null nav bar selects the short constructor. Otherwise the form gets the bar, a
            // run-suffixed form name, the project and the object type.
            frmCustomNavBar oForm = oNavBar == null ? new frmCustomNavBar(ref oTools) : new frmCustomNavBar(ref oTools, oNavBar, "frmNav" + sRun, "Documents", iObjectType);
            // The object type and the group dataset are set before Shown, so they are in place
            // when the form loads and fills its grid.
            oForm.iObjectType = iObjectType;
            oForm.oDs_GroupDetails = oDs;
            return Shown(oForm);
        }

        [Fact]
        public void NavBarGroupIsAddedRenamedAndDeleted()
        {
            // Checks adding, renaming and deleting a group, both in the dialog session that added
            // it and in a later session that loads it from the database.
            Tools oTools = Session("navgrp");
            DevExpress.XtraNavBar.NavBarControl oNavBar = new DevExpress.XtraNavBar.NavBarControl { Name = "nbiDocs" };
            // Object type 3 is used throughout this test, both for the form and for the fGroups
            // query further down.
            frmCustomNavBar oForm = NavBarGroups(oTools, oNavBar, 3);
            Field<TextBox>(oForm, "txtGroupName").Text = "Mine";
            Press(oForm, "btnSave");
            // Selecting the new row in column 0 makes it the group that Rename acts on.
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdNavBar"), Row(Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "grvNavBar"), "NAVBAR_GROUP_NAME", "Mine"), 0);
            Field<TextBox>(oForm, "txtGroupName").Text = "My group";
            Press(oForm, "btnRename");
            // Renamed in the session that added it, it is still a new group for the caller (frmConfigureOperations).
            Assert.Equal("My group", oForm.oDs_GroupDetails.Tables[0].Select("IS_NEW = 1").Single()["NAVBAR_GROUP_NAME"]);
            // Reads the user's stored groups for object type 3, so each step can be checked
            // against the database as well as the dialog.
            Func<DataTable> fGroups = () => oTools.Query("SELECT NAVBAR_ID, NAVBAR_GROUP_NAME FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME = @p0 AND OBJECT_TYPE = 3", oTools.LoginName);
            Assert.Equal("My group", fGroups().Rows.Cast<DataRow>().Single()["NAVBAR_GROUP_NAME"]);
            oForm.Dispose();

            // A second dialog loads "My group" from the database, where it has no IS_NEW mark, and
            // renames and deletes it there.
            oForm = NavBarGroups(oTools, oNavBar, 3);
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "grvNavBar");
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdNavBar"), Row(gv, "NAVBAR_GROUP_NAME", "My group"), 0);
            Field<TextBox>(oForm, "txtGroupName").Text = "Our group";
            Press(oForm, "btnRename");
            Assert.Equal("Our group", fGroups().Rows[0]["NAVBAR_GROUP_NAME"]);
            Press(oForm, "btnDelete");
            Assert.Equal(0, fGroups().Rows.Count);
            // The deleted group's id is kept in RemovedNavbarGroupIds, so the caller can drop the
            // group from its own nav bar.
            Assert.Equal(1, oForm.RemovedNavbarGroupIds.Count);
            oForm.Dispose();
        }

        [Fact]
        public void NavBarGroupIsDeletedWithoutANavBar()
        {
            // Same delete flow, but with the short constructor and no nav bar. The delete must
            // raise no message, empty the dialog's dataset and still record one removed id.
            Tools oTools = Session("navshort");
            frmCustomNavBar oForm = NavBarGroups(oTools, null, 3);
            Field<TextBox>(oForm, "txtGroupName").Text = "Mine";
            Press(oForm, "btnSave");
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdNavBar"), Row(Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "grvNavBar"), "NAVBAR_GROUP_NAME", "Mine"), 0);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnDelete");
                Assert.Empty(oBoxes.Texts);
            }
            Assert.Equal(0, oForm.oDs_GroupDetails.Tables[0].Rows.Count);
            Assert.Single(oForm.RemovedNavbarGroupIds);
            oForm.Dispose();
        }

        // Items moved into a group of the default layout go back each to its own group when the group is deleted.
        [Fact]
        public void ItemsOfADeletedNavBarGroupGoBackToTheirOwnGroups()
        {
            Tools oTools = Session("navback");
            // Seeds a nav-bar default layout (iNavBar 1) with two items. The UPDATE then moves
            // both into the group "Mine" and records each item's original group: nbgFile for
            // nbiOpen and nbgTools for nbiPrint.
            int iMenuId = DefaultMenu(oTools, "frmNav" + sRun, "nbiDocs", "Documents", 1, "nbiOpen", "nbiPrint");
            oTools.Execute("UPDATE MENU_ITEM_DETAILS SET NAVBAR_GROUP_NAME = 'Mine', NAVBAR_GROUP_NAME_ORIGINAL = CASE MENU_ITEM_NAME WHEN 'nbiOpen' THEN 'nbgFile' ELSE 'nbgTools' END "
                + "WHERE MENU_ID = @p0", iMenuId);
            // Object type 0 here, matching the seeded layout. isDefault = 1 makes the dialog work
            // on the default layout the items sit in.
            frmCustomNavBar oForm = NavBarGroups(oTools, new DevExpress.XtraNavBar.NavBarControl { Name = "nbiDocs" }, 0);
            oForm.isDefault = 1;
            Field<TextBox>(oForm, "txtGroupName").Text = "Mine";
            Press(oForm, "btnSave");
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdNavBar"), Row(Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "grvNavBar"), "NAVBAR_GROUP_NAME", "Mine"), 0);
            Press(oForm, "btnDelete");
            // Ordered by MENU_ORDER (nbiOpen 1, nbiPrint 2), the items must have returned to
            // nbgFile and nbgTools respectively.
            Assert.Equal(new object[] { "nbgFile", "nbgTools" }, oTools.Query("SELECT NAVBAR_GROUP_NAME FROM MENU_ITEM_DETAILS WHERE MENU_ID = @p0 ORDER BY MENU_ORDER", iMenuId)
                .Rows.Cast<DataRow>().Select(r => r[0]));
            oForm.Dispose();
        }

        [Fact]
        public void EmptyNavBarGroupNameIsRefused()
        {
            Tools oTools = Session("navempty");
            frmCustomNavBar oForm = NavBarGroups(oTools, new DevExpress.XtraNavBar.NavBarControl { Name = "nbiDocs" }, 3);
            // A name of spaces only counts as empty. The save must show the one message and write
            // no group row.
            Field<TextBox>(oForm, "txtGroupName").Text = "  ";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnSave");
                Assert.Equal(new[] { "Please provide a Group name." }, oBoxes.Texts);
            }
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0][0]));
            oForm.Dispose();
        }

        [Fact]
        public void FixedAndDynamicStoragePathsShowOnReopening()
        {
            // An administrator session that adds a level for object 0 as level 2, with a
            // run-suffixed name and field name. The dynamic path later picks that level from the
            // property list.
            Tools oTools = Session("wdpath", true);
            string sLevel = "Discipline " + sRun, sField = "DISC" + sRun;
            oTools.Execute("INSERT INTO LEVEL_MASTER (OBJECT, LEVEL_NUMBER, LEVEL_NAME, LEVEL_FIELD_NAME) VALUES (0, 2, @p0, @p1)", sLevel, sField);
            oTools.Execute("DELETE FROM WRENCH_DRIVE_PATH_DYNAMIC_DET"); // the server's path is one for all: start with none (a run before left one)

            // A fixed path, levels shown by description.
            WrenchDrivePathConfiguration oForm = Shown(new WrenchDrivePathConfiguration(ref oTools));
            Field<RadioButton>(oForm, "rbFixedPath").Checked = true;
            // Choosing the fixed path disables the group box that holds the dynamic path grid.
            Assert.False(Field<GroupBox>(oForm, "gbPath").Enabled);
            // Display format index 1 is the choice the reopened form must show again.
            Field<ComboBox>(oForm, "cboDisplayFormat").SelectedIndex = 1;
            Press(oForm, "btnOk");
            Assert.Equal(DialogResult.OK, oForm.DialogResult);
            // The same reopened form then switches to a dynamic path, so that part builds on the
            // fixed-path settings just saved.
            oForm = Shown(new WrenchDrivePathConfiguration(ref oTools));
            Assert.True(Field<RadioButton>(oForm, "rbFixedPath").Checked);
            Assert.Equal(1, Field<ComboBox>(oForm, "cboDisplayFormat").SelectedIndex);

            // A dynamic path of one property, picked in the grid's property list.
            Field<RadioButton>(oForm, "rbDynamicPath").Checked = true;
            Assert.True(Field<GroupBox>(oForm, "gbPath").Enabled);
            // Add puts a row in the dynamic path grid and focuses it. Column 1 of that row is the
            // property cell.
            Press(oForm, "btnAdd");
            DevExpress.XtraGrid.GridControl oGrid = Field<DevExpress.XtraGrid.GridControl>(oForm, "gcDynamicPath");
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvDynamicPath");
            ClickCell(oGrid, gv.FocusedRowHandle, 1);
            // Reaches the property list through the grid's child controls: a DataGridView, then an
            // ImageComboBoxEdit, then its ComboBox. Each step uses Single, so the test fails if
            // the chain holds none or several.
            ComboBox cboProperty = oGrid.Controls.OfType<DataGridView>().Single().Controls.OfType<DevExpress.XtraEditors.ImageComboBoxEdit>().Single().Controls.OfType<ComboBox>().Single();
            // Selects the level by its text. If the level were missing, FindIndex would give -1
            // and the combo would be left with no selection.
            cboProperty.SelectedIndex = cboProperty.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == sLevel);
            Press(oForm, "btnOk");
            oForm = Shown(new WrenchDrivePathConfiguration(ref oTools));
            Assert.True(Field<RadioButton>(oForm, "rbDynamicPath").Checked);
            gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvDynamicPath");
            Assert.Equal(1, gv.RowCount);
            Assert.Equal(sLevel, gv.GetRowCellValue(0, "PROPERTY_NAME"));
            // The one saved property must come back as row 0, with sequence number 1.
            Assert.Equal(1, oTools.ConvertToInt(gv.GetRowCellValue(0, "SL_NO")));
            oForm.Dispose();
        }

        /// <summary>frmCustomView as a grid screen opens it: the grid's current layout written to a file first.</summary>
        private static frmCustomView Views(Tools oTools)
        {
            // Writes a one-column layout to a run-suffixed file in the temp folder, the file a
            // grid screen hands to the dialog as its current layout. Each call overwrites that
            // file.
            string sLayout = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "layout" + sRun + ".xml");
            System.IO.File.WriteAllText(sLayout, "<Layout><Column Name=\"DOC_NO\" Width=\"120\"/></Layout>");
            // The object initializer runs after the constructor and before Shown, so the layout
            // path and object type are set before the form loads.
            return Shown(new frmCustomView(ref oTools) { CurrentSearchGridViewFilePath = sLayout, ObjectType = 0 });
        }

        [Fact]
        public void LayoutIsSavedAsViewListedRenamedAndDeleted()
        {
            Tools oTools = Session("views");
            // Reads the user's views with their file ids, so the test can follow the stored layout
            // file through rename and delete.
            Func<DataTable> fViews = () => oTools.Query("SELECT VIEW_NAME, FILE_ID FROM CUSTOM_VIEWS WHERE LOGIN_NAME = @p0", oTools.LoginName);
            frmCustomView oForm = Views(oTools);
            Field<TextBox>(oForm, "txtPrivate").Text = "MINE";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnSave");
                // A successful save raises exactly one message box.
                Assert.Equal(new[] { "M_648" }, oBoxes.Texts);
            }
            Assert.Equal("MINE", fViews().Rows[0]["VIEW_NAME"]);
            int iFileId = oTools.ConvertToInt(fViews().Rows[0]["FILE_ID"]);
            // The layout is stored as a file, and FILE_INDEX must hold a row for the view's
            // FILE_ID.
            Assert.Equal(1, oTools.Query("SELECT 1 FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId).Rows.Count);
            oForm.Dispose();

            oForm = Views(oTools);
            DevExpress.XtraTreeList.TreeList xtlPrivate = Field<DevExpress.XtraTreeList.TreeList>(oForm, "xtlPrivate");
            // The reopened dialog lists the private view in its tree and puts its name in the text
            // box.
            Assert.Equal("MINE", xtlPrivate.Nodes.Single()["VIEW_NAME"]);
            Assert.Equal("MINE", Field<TextBox>(oForm, "txtPrivate").Text);
            Field<TextBox>(oForm, "txtPrivate").Text = "OURS";
            // The boxes are created with DialogResult.Yes because replace and delete each ask for
            // confirmation before they act. The test checks the last message of the replace and
            // both messages of the delete.
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Press(oForm, "btnReplace");
                Assert.Equal("M_4445", oBoxes.Texts.Last());
            }
            // Replace renames the existing view rather than adding a second one, so exactly one
            // row remains.
            Assert.Equal("OURS", fViews().Rows.Cast<DataRow>().Single()["VIEW_NAME"]);
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Press(oForm, "btnDelete");
                Assert.Equal(new[] { "M_226", "M_4441" }, oBoxes.Texts);
            }
            Assert.Empty(xtlPrivate.Nodes);
            Assert.Equal(0, fViews().Rows.Count);
            // Deleting the view also removes its layout file's FILE_INDEX row, found by the id
            // saved earlier.
            Assert.Equal(0, oTools.Query("SELECT 1 FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId).Rows.Count);
            oForm.Dispose();
        }

        [Fact]
        public void ViewNameThatExistsIsRefused()
        {
            Tools oTools = Session("viewdup");
            frmCustomView oForm = Views(oTools);
            Field<TextBox>(oForm, "txtPrivate").Text = "MINE";
            // The first save's message is swallowed. The second save with the same name must be
            // refused with its own message, leaving one stored view.
            using (new MessageBoxes()) Press(oForm, "btnSave");
            Field<TextBox>(oForm, "txtPrivate").Text = "MINE";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnSave");
                Assert.Equal(new[] { "M_9253" }, oBoxes.Texts);
            }
            Assert.Equal(1, oTools.Query("SELECT 1 FROM CUSTOM_VIEWS WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows.Count);
            oForm.Dispose();
        }

        [Fact]
        public void ChangeRequestViewIsMadeAndPickedAsDefaultAndItsNameTakenOnce()
        {
            // An administrator session and a genealogy row for object 0, so the customised-view
            // form has a genealogy to build fields from.
            Tools oTools = Session("crview", true);
            oTools.Execute("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0)", "CRV-" + sRun);
            string sView = "CR view " + sRun;
            frmCRSettings oSettings = Shown(new frmCRSettings(ref oTools));
            // Counts how many times the view dialog has opened. The list dialog presses New twice,
            // so the handler runs twice.
            int iNew = 0;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // Both Dialogs scopes stay active while btnConfigure_Click runs. The list's
                // handler opens view dialogs through tsbNew, and the outer scope handles those.
                using (new Dialogs<frmCustomisedView>(f =>
                {
                    Dialogs.Find<TextBox>(f, "txtViewName").Text = sView;
                    Dialogs.Click(f, "btnOK");
                    // The second New uses the same name. OK is refused with the duplicate message,
                    // so Cancel closes that dialog.
                    if (++iNew == 2) Dialogs.Click(f, "btnCancel");
                }))
                using (new Dialogs<frmCRCustomisedViewsList>(f =>
                {
                    Field<ToolStripButton>(f, "tsbNew").PerformClick();
                    Field<ToolStripButton>(f, "tsbNew").PerformClick();
                    // After both attempts, the list selects the one created view, and tsbSelect
                    // makes it the settings' default.
                    ClickCell(Field<DevExpress.XtraGrid.GridControl>(f, "grdViews"), Row(Field<DevExpress.XtraGrid.Views.Grid.GridView>(f, "gridView1"), "VIEW_NAME", sView), 0);
                    Field<ToolStripButton>(f, "tsbSelect").PerformClick();
                }))
                    Call(oSettings, "btnConfigure_Click");
                // The two messages, in order: the first view created, then the second name
                // refused.
                Assert.Equal(new[] { "View created successfully.", "View name already existing. Please provide a unique view name." }, oBoxes.Texts);
            }
            Assert.Equal(sView, Field<TextBox>(oSettings, "txtCR_DefView").Text);
            // Exactly one view row has the name with CUSTOMIZE_VIEW 50. The test expects 6 field
            // rows for it.
            int iViewId = oTools.ConvertToInt(oTools.Query("SELECT VIEW_ID FROM OBJECT_GENO_VIEWS WHERE VIEW_NAME = @p0 AND CUSTOMIZE_VIEW = 50", sView).Rows.Cast<DataRow>().Single()[0]);
            Assert.Equal(6, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM OBJECT_GENO_FIELDS WHERE VIEW_ID = @p0", iViewId).Rows[0][0]));
            // Saves the settings page so the default view id is stored, then reopens the page to
            // show that it is read back.
            SaveSettings(oTools, oSettings.GetQueryForExecution);
            oSettings.Dispose();
            oSettings = Shown(new frmCRSettings(ref oTools));
            Assert.Equal(sView, Field<TextBox>(oSettings, "txtCR_DefView").Text);

            // Deleted from the list, the view no longer is the default.
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            using (new Dialogs<frmCRCustomisedViewsList>(f =>
            {
                ClickCell(Field<DevExpress.XtraGrid.GridControl>(f, "grdViews"), Row(Field<DevExpress.XtraGrid.Views.Grid.GridView>(f, "gridView1"), "VIEW_NAME", sView), 0);
                Field<ToolStripButton>(f, "tsbDelete").PerformClick();
                Field<ToolStripButton>(f, "tsbClose").PerformClick();
            }))
                Call(oSettings, "btnConfigure_Click");
            // The default clears on the page as well. The query further down shows that the view's
            // fields and header are gone.
            Assert.Equal(string.Empty, Field<TextBox>(oSettings, "txtCR_DefView").Text);
            Assert.Equal(0, oTools.Query("SELECT 1 FROM OBJECT_GENO_FIELDS WHERE VIEW_ID = @p0 UNION ALL SELECT 1 FROM OBJECT_GENO_VIEWS WHERE VIEW_ID = @p0", iViewId).Rows.Count);
            // No SaveSettings follows the delete, so the zero in CONFIG_CR shows that deleting the
            // view from the list cleared the stored default by itself.
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT DEF_CR_VIEW_ID FROM CONFIG_CR").Rows[0][0]));
            oSettings.Dispose();
        }

        /// <summary>Picks the item of the cell's open combo editor (as the user's choice in its list).</summary>
        private static void PickInCell(DevExpress.XtraGrid.Views.Grid.GridView oView, string sItem)
        {
            // ActiveEditor is the cell editor that the preceding ClickCell opened. Its inner
            // ComboBox holds the list, and the item is chosen by its text. A missing item gives
            // index -1.
            ComboBox cbo = oView.ActiveEditor.Controls.OfType<ComboBox>().Single();
            cbo.SelectedIndex = cbo.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(sItem);
        }

        private static void PickGroup(GenoGroupsWindow f, string sGroup)
        {
            ListBox lst = Dialogs.Find<ListBox>(f, "lstGroups");
            // The list is bound to data rows, so items are DataRowView and are matched on
            // GROUP_DESCRIPTION.
            lst.SelectedIndex = lst.Items.Cast<DataRowView>().Select(r => r["GROUP_DESCRIPTION"].ToString()).ToList().IndexOf(sGroup);
        }

        [Fact]
        public void NewGroupOfACustomisedViewIsAddedRenamedAndUsedAndAnEmptyOrTakenNameRefused()
        {
            // An administrator session with a genealogy row for object 0. The form opens a new
            // view (id 0) of the Normal type for CUSTOMIZE_VIEW 50.
            Tools oTools = Session("genogrp", true);
            oTools.Execute("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0)", "GRP-" + sRun);
            string sGroup = "Approvals " + sRun, sView = "Grouped " + sRun;
            frmCustomisedView oForm = Shown(new frmCustomisedView(ref oTools, 0, (int)Shared.NucleusEnumerators.ViewTypes.Normal, 50));
            DevExpress.XtraGrid.GridControl oGrid = Field<DevExpress.XtraGrid.GridControl>(oForm, "grdViews");
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gridView1");
            // The rows come grouped by their group; the user drags "Group Code" out of the group panel to edit it.
            Field<DevExpress.XtraGrid.Columns.GridColumn>(oForm, "gcGroupCode").GroupIndex = -1;
            // Keeps the first row's field name, so later steps find that row by name instead of by
            // position.
            string sField = Convert.ToString(gv.GetRowCellValue(0, "FIELD_NAME"));

            // "--New Group--" in a field's group opens the main window's groups: add, refuse, delete, rename.
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                using (new Dialogs<GenoGroupsWindow>(f =>
                {
                    // The first Add has an empty name and is refused. Temp and First are then
                    // added. "temp" differs from Temp only in case and is still refused as
                    // existing.
                    Dialogs.Click(f, "btnAdd");
                    Dialogs.Find<TextBox>(f, "txtGroupName").Text = "Temp " + sRun;
                    Dialogs.Click(f, "btnAdd");
                    Dialogs.Find<TextBox>(f, "txtGroupName").Text = "First " + sRun;
                    Dialogs.Click(f, "btnAdd");
                    Dialogs.Find<TextBox>(f, "txtGroupName").Text = "temp " + sRun;
                    Dialogs.Click(f, "btnAdd");
                    // Deleting Temp asks for confirmation, which is answered Yes. First is then
                    // renamed to sGroup, and deleting the standard group "General Details" is
                    // refused.
                    PickGroup(f, "Temp " + sRun);
                    Dialogs.Click(f, "btnDelete");
                    PickGroup(f, "First " + sRun);
                    Dialogs.Find<TextBox>(f, "txtGroupName").Text = sGroup;
                    Dialogs.Click(f, "btnRename");
                    PickGroup(f, "General Details");
                    Dialogs.Click(f, "btnDelete");
                    Dialogs.Click(f, "btnClose");
                }))
                {
                    // Opens the group cell of row 0. Picking "--New Group--" there opens the
                    // groups window handled above.
                    ClickCell(oGrid, 0, 0);
                    PickInCell(gv, "--New Group--");
                }
                // The four messages, in the order the handler's steps raise them. The rename
                // raises none.
                Assert.Equal(new[] { "Enter the group name.", "The group 'temp " + sRun + "' already exists.", "Delete the group 'Temp " + sRun + "'?",
                    "The group 'General Details' is one of the standard groups; it cannot be deleted." }, oBoxes.Texts);
            }
            // Temp is deleted and First is renamed, so sGroup is the only run-suffixed group left
            // in the table.
            Assert.Equal(new[] { sGroup }, oTools.Query("SELECT GROUP_DESCRIPTION FROM OBJECT_GENO_GROUP WHERE GROUP_DESCRIPTION LIKE @p0", "%" + sRun)
                .Rows.Cast<DataRow>().Select(r => r[0].ToString()));

            // The field goes to the new group; the view keeps it there.
            ClickCell(oGrid, 1, 1);
            // Opens the group cell of the remembered field's row. The new group is now in the
            // cell's list, and picking it moves the field there.
            ClickCell(oGrid, Row(gv, "FIELD_NAME", sField), 0);
            PickInCell(gv, sGroup);
            Field<TextBox>(oForm, "txtViewName").Text = sView;
            // The view is saved with a name, and its messages are swallowed. The join then checks
            // which group the field was stored under.
            using (new MessageBoxes()) Press(oForm, "btnOK");
            Assert.Equal(sGroup, oTools.Query("SELECT G.GROUP_DESCRIPTION FROM OBJECT_GENO_FIELDS F JOIN OBJECT_GENO_VIEWS V ON V.VIEW_ID = F.VIEW_ID "
                + "JOIN OBJECT_GENO_GROUP G ON G.GROUP_ID = F.GROUP_ID WHERE V.VIEW_NAME = @p0 AND F.FIELD_NAME = @p1", sView, sField).Rows[0][0]);

            // A group a saved view uses stays.
            int iViewId = oTools.ConvertToInt(oTools.Query("SELECT VIEW_ID FROM OBJECT_GENO_VIEWS WHERE VIEW_NAME = @p0", sView).Rows[0][0]);
            // Reopens the saved view by its id and ungroups the grid again, so rows can be found
            // by field name.
            oForm = Shown(new frmCustomisedView(ref oTools, iViewId, (int)Shared.NucleusEnumerators.ViewTypes.Normal, 50));
            gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gridView1");
            Field<DevExpress.XtraGrid.Columns.GridColumn>(oForm, "gcGroupCode").GroupIndex = -1;
            Assert.Equal(sGroup, gv.GetRowCellValue(Row(gv, "FIELD_NAME", sField), "GROUP_DESCRIPTION"));
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                // Trying to delete sGroup while a saved view uses it must be refused with the one
                // message below.
                using (new Dialogs<GenoGroupsWindow>(f => { PickGroup(f, sGroup); Dialogs.Click(f, "btnDelete"); Dialogs.Click(f, "btnClose"); }))
                {
                    ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdViews"), 0, 0);
                    PickInCell(gv, "--New Group--");
                }
                Assert.Equal(new[] { "The group '" + sGroup + "' is used by saved views; move their fields to other groups first." }, oBoxes.Texts);
            }
            oForm.Dispose();
        }

        [Fact]
        public void CustomisedViewRenamedAfterAnEmptyNameIsUpdatedNotAdded()
        {
            // An administrator session with a genealogy row. A view is saved under one name, then
            // reopened by its id.
            Tools oTools = Session("genoren", true);
            oTools.Execute("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0)", "REN-" + sRun);
            string sView = "Before " + sRun, sRenamed = "After " + sRun;
            frmCustomisedView oForm = Shown(new frmCustomisedView(ref oTools, 0, (int)Shared.NucleusEnumerators.ViewTypes.Normal, 50));
            Field<TextBox>(oForm, "txtViewName").Text = sView;
            using (new MessageBoxes()) Press(oForm, "btnOK");
            int iViewId = oTools.ConvertToInt(oTools.Query("SELECT VIEW_ID FROM OBJECT_GENO_VIEWS WHERE VIEW_NAME = @p0", sView).Rows[0][0]);
            oForm = Shown(new frmCustomisedView(ref oTools, iViewId, (int)Shared.NucleusEnumerators.ViewTypes.Normal, 50));
            using (new MessageBoxes())
            {
                // The first OK with an empty name is refused, and its message is swallowed. The
                // second OK carries the new name.
                Field<TextBox>(oForm, "txtViewName").Text = "";
                Press(oForm, "btnOK");
                Field<TextBox>(oForm, "txtViewName").Text = sRenamed;
                Press(oForm, "btnOK");
            }
            // Only the original view id comes back for either name, so the rename updated that
            // view instead of adding a new one.
            Assert.Equal(new[] { iViewId }, oTools.Query("SELECT VIEW_ID FROM OBJECT_GENO_VIEWS WHERE VIEW_NAME IN (@p0, @p1)", sView, sRenamed).Rows.Cast<DataRow>().Select(r => oTools.ConvertToInt(r[0])));
        }

        [Fact]
        public void TwoClearedCacheItemsLoseTheirRows()
        {
            Tools oTools = Session("cache");
            // Two recent-list rows with GROUP_TYPE 1 (object 1) and 0 (object 2), two view-cache
            // rows for CUSTOMIZE_OBJECT 0 and 1, and one personalised field row, so the asserts
            // can see which rows each cleared item takes.
            oTools.Execute("INSERT INTO RESENT_LIST (OBJECT_ID, OBJECT_TYPE, LOGIN_NAME, GROUP_TYPE) VALUES (1, 0, @p0, 1), (2, 0, @p0, 0)", oTools.LoginName);
            oTools.Execute("INSERT INTO OBJECT_VIEWS_CACHE (LOGIN_NAME, CUSTOMIZE_OBJECT, VIEW_ID) VALUES (@p0, 0, 5), (@p0, 1, 6)", oTools.LoginName);
            oTools.Execute("INSERT INTO OBJECT_GENO_FIELDS_PERSONALIZE (LOGIN_NAME, CUSTOMIZE_OBJECT, FIELD_NAME) VALUES (@p0, 0, 'DOC_NO')", oTools.LoginName);
            frmClearCache oForm = Shown(new frmClearCache(ref oTools));
            DevExpress.XtraGrid.GridControl oGrid = Field<DevExpress.XtraGrid.GridControl>(oForm, "grdCachedItems");
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gridView1");
            // Column 0 ticks a cache item. Only "Recent items" and "Personalised add document
            // screen" are ticked.
            ClickCell(oGrid, Row(gv, "CACHE_ITEMS", "Recent items"), 0);
            ClickCell(oGrid, Row(gv, "CACHE_ITEMS", "Personalised add document screen"), 0);
            Press(oForm, "btnDelete");
            Assert.True(oForm.IsDisposed);
            // Object 2, with GROUP_TYPE 0, survives, so clearing recent items removed just the
            // GROUP_TYPE 1 row.
            Assert.Equal(new[] { 2 }, oTools.Query("SELECT OBJECT_ID FROM RESENT_LIST WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
            // The CUSTOMIZE_OBJECT 0 cache row is gone and the row for 1 is kept. The personalised
            // field row is removed as well.
            Assert.Equal(new[] { 1 }, oTools.Query("SELECT CUSTOMIZE_OBJECT FROM OBJECT_VIEWS_CACHE WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
            Assert.Equal(0, oTools.Query("SELECT 1 FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows.Count);
        }

        [Fact]
        public void ClearingNoCacheItemIsRefused()
        {
            Tools oTools = Session("cachenone");
            frmClearCache oForm = Shown(new frmClearCache(ref oTools));
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnDelete");
                // Deleting with nothing ticked raises one message and leaves the dialog open.
                Assert.Equal(new[] { "M_3295" }, oBoxes.Texts);
            }
            Assert.False(oForm.IsDisposed);
            oForm.Dispose();
        }

        [Fact]
        public void ClearingTheTaskPlanLayoutDropsTheUsersDefaultView()
        {
            Tools oTools = Session("cacheplan");
            // RETURNING VIEW_ID gives the new view's id, which is then stored as the user's
            // default view.
            int iView = oTools.ConvertToInt(Value(oTools, "INSERT INTO VIEW_HEADER (VIEW_NAME, MODULE, OBJECT_TYPE, USAGE) VALUES ('Plan', 0, 1, 1) RETURNING VIEW_ID"));
            oTools.Execute("INSERT INTO VIEW_USER_DEFAULTS (VIEW_ID, LOGIN_NAME) VALUES (@p0, @p1)", iView, oTools.LoginName);
            frmClearCache oForm = Shown(new frmClearCache(ref oTools));
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdCachedItems"), Row(Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gridView1"), "CACHE_ITEMS", "Task plan layout"), 0);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnDelete");
                Assert.Empty(oBoxes.Texts);
            }
            // Clearing "Task plan layout" raises no message and removes the user's default row for
            // that view.
            Assert.Equal(0, oTools.Query("SELECT 1 FROM VIEW_USER_DEFAULTS WHERE VIEW_ID = @p0", iView).Rows.Count);
        }

        [Fact]
        public void StartModuleAndPhotoShowOnReopeningAndThePhotoIsRemoved()
        {
            Tools oTools = Session("prefs");
            // This flag is set before the form is built, so the form sees it when it loads.
            oTools.blShowWrenchEnterprise = true;
            string sPhoto = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "photo" + sRun + ".png");
            // An 8 by 8 bitmap written to a run-suffixed temp file serves as the photo to upload.
            using (System.Drawing.Bitmap oBitmap = new System.Drawing.Bitmap(8, 8)) oBitmap.Save(sPhoto);
            frmPreferences oForm = Shown(new frmPreferences(ref oTools));
            // Start module index 2 is the value the reopened form must show.
            Field<ComboBox>(oForm, "cboStartup").SelectedIndex = 2;
            // The photo as the Upload button leaves it once the user picked the file.
            Field<PictureBox>(oForm, "picImage").Tag = null;
            Field<PictureBox>(oForm, "picImage").ImageLocation = sPhoto;
            Field<Button>(oForm, "btnUpLoad").Tag = sPhoto;
            // The preferences form's save button closes and disposes it on success. The stored
            // photo must then have a positive file id.
            Press(oForm, "btnSaveEmail");
            Assert.True(oForm.IsDisposed);
            int iFileId = oTools.ConvertToInt(oTools.Query("SELECT IMAGE_FILE_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0][0]);
            Assert.True(iFileId > 0);

            oForm = Shown(new frmPreferences(ref oTools));
            Assert.Equal(2, Field<ComboBox>(oForm, "cboStartup").SelectedIndex);
            PictureBox picImage = Field<PictureBox>(oForm, "picImage");
            // On reopening, the picture box's Tag holds the stored file id, and its ImageLocation
            // names a file with the same bytes as the uploaded photo.
            Assert.Equal(iFileId.ToString(), picImage.Tag.ToString());
            Assert.Equal(System.IO.File.ReadAllBytes(sPhoto), System.IO.File.ReadAllBytes(picImage.ImageLocation));
            Press(oForm, "btnRemovePhoto");
            // Remove, then save, sets IMAGE_FILE_ID back to 0.
            Press(oForm, "btnSaveEmail");
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT IMAGE_FILE_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0][0]));
        }

        /// <summary>How often the login details open on a Shift double-click of the form's label.</summary>
        private static int LoginDetailsShown(Tools oTools)
        {
            frmPreferences oForm = Shown(new frmPreferences(ref oTools));
            using (new MessageBoxes())
            using (Dialogs<frmLoginDetails> oShown = new Dialogs<frmLoginDetails>(f => f.Close()))
            {
                // The Shift key-down comes first, then the label's double-click. The double-click
                // handler is the one that can open the login details.
                Call(oForm, "frmPreferences_KeyDown", oForm, new KeyEventArgs(Keys.ShiftKey | Keys.Shift));
                Call(oForm, "label11_DoubleClick", oForm, EventArgs.Empty);
                oForm.Dispose();
                // The count is read inside the using block, before the Dialogs scope is disposed.
                return oShown.Count;
            }
        }

        [Fact]
        public void OnlyAnAdministratorSeesEveryonesLoginDetails()
        {
            // The session from Admin is expected to open the window once. A plain new user's
            // session must not open it.
            Assert.Equal(1, LoginDetailsShown(Admin()));
            Assert.Equal(0, LoginDetailsShown(Session("logins")));
        }

        [Fact]
        public void NetworkDriveDetailsAreWrittenAndTheMachineCannotMapIt()
        {
            Tools oTools = Session("wdrive");
            // Turns drive integration on and gives server 1 a run-suffixed share path with drive
            // letter W. With authentication type 1 and a mapping of the current Windows user and
            // domain, the form gets as far as writing the drive details.
            oTools.IntegrateWrenchDrive = 1;
            oTools.Execute("UPDATE SERVER_MST SET WRENCH_DRIVE_SHARED_PATH = @p0, WRENCH_DRIVE_LETTER = 'W' WHERE SERVER_ID = 1", @"\\vault\share" + sRun);
            oTools.Execute("UPDATE SYS_CONFIG SET AUTHENTICATION_TYPE = 1");
            oTools.Execute("INSERT INTO USER_AUTHENTICATION_DETAILS (LOGIN_NAME, WINDOWS_USER_NAME, DOMAIN_MACID) VALUES (@p0, @p1, @p2)",
                oTools.LoginName, Environment.UserName, Environment.UserDomainName);
            frmPreferences oForm = Shown(new frmPreferences(ref oTools));
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnCogigureWrenchDrive");
                // Matched with Contains against the boxes' full recorded text, because the mapping
                // message carries more than this phrase.
                Assert.Contains("cannot map network drives", oBoxes.All);
            }
            DataSet oDs = new DataSet();
            // SharedDrive.xml in the test's base directory is read back, and its first row must
            // hold the share path and the drive letter.
            oDs.ReadXml(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharedDrive.xml"));
            Assert.Equal(@"\\vault\share" + sRun, oDs.Tables[0].Rows[0]["SharedPath"]);
            Assert.Equal("W", oDs.Tables[0].Rows[0]["DriveLetter"]);
            oForm.Dispose();
        }

        /// <summary>frmCreateView as the task plan opens it: its current layout in CurrentView.xml.</summary>
        private static frmCreateView CreateView(Tools oTools)
        {
            // A folder per run and login, so two sessions of the same run do not share a
            // CurrentView.xml.
            string sFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "plan" + sRun + oTools.LoginName);
            System.IO.Directory.CreateDirectory(sFolder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(sFolder, "CurrentView.xml"), "<Layout><Column Name=\"TASK_NAME\"/></Layout>");
            // The form gets the layout file's path and the ALRARO view mode cast to int.
            return Shown(new frmCreateView(ref oTools, System.IO.Path.Combine(sFolder, "CurrentView.xml"), (int)Shared.NucleusEnumerators.Utilities.ViewObject_Mode.ALRARO));
        }

        [Fact]
        public void PlanLayoutIsSavedAsPrivateViewAndItsNameTakenOnce()
        {
            Tools oTools = Session("planview");
            frmCreateView oForm = CreateView(oTools);
            Field<TextBox>(oForm, "txtView").Text = "MINE";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnOK");
                Assert.Equal(new[] { "M_648" }, oBoxes.Texts);
            }
            // bViewSavetSucceeded reports the save to the caller. It is true here and false after
            // both refused saves below.
            Assert.True(oForm.bViewSavetSucceeded);
            DataRow oView = oTools.Query("SELECT V.IS_PUBLIC, F.ORIGINAL_F_NAME FROM ALRARO_VIEWS V INNER JOIN FILE_INDEX F ON F.FILE_ID = V.FILE_ID WHERE V.LOGIN_NAME = @p0 AND V.VIEW_NAME = 'MINE'",
                oTools.LoginName).Rows.Cast<DataRow>().Single();
            Assert.Equal(0, oTools.ConvertToInt(oView["IS_PUBLIC"]));
            Assert.Equal("MINE.xml", oView["ORIGINAL_F_NAME"]);

            oForm = CreateView(oTools);
            Field<TextBox>(oForm, "txtView").Text = "MINE";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnOK");
                Field<TextBox>(oForm, "txtView").Text = " ";
                Press(oForm, "btnOK");
                // The duplicate name and then a name of one space are each refused with their own
                // message, and no second row is written.
                Assert.Equal(new[] { "M_4444", "M_2547" }, oBoxes.Texts);
            }
            Assert.False(oForm.bViewSavetSucceeded);
            Assert.Equal(1, oTools.Query("SELECT 1 FROM ALRARO_VIEWS WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows.Count);
            oForm.Dispose();
        }

        /// <summary>A caller's nav bar: File (New, Open) and Tools (Print).</summary>
        internal static DevExpress.XtraNavBar.NavBarControl NavBar()
        {
            // Items are added to the bar first and then linked into groups. The names are what
            // layouts store, and captions are for display.
            DevExpress.XtraNavBar.NavBarControl oNavBar = new DevExpress.XtraNavBar.NavBarControl { Name = "nbiDocs" };
            DevExpress.XtraNavBar.NavBarItem[] oItems = { new DevExpress.XtraNavBar.NavBarItem { Name = "nbiNew", Caption = "New" },
                new DevExpress.XtraNavBar.NavBarItem { Name = "nbiOpen", Caption = "Open" }, new DevExpress.XtraNavBar.NavBarItem { Name = "nbiPrint", Caption = "Print" } };
            oNavBar.Items.AddRange(oItems);
            DevExpress.XtraNavBar.NavBarGroup oFile = oNavBar.Groups.Add(new DevExpress.XtraNavBar.NavBarGroup { Name = "nbgFile", Caption = "File" });
            // This local is the Tools nav-bar group, not a Tools session.
            DevExpress.XtraNavBar.NavBarGroup oTools = oNavBar.Groups.Add(new DevExpress.XtraNavBar.NavBarGroup { Name = "nbgTools", Caption = "Tools" });
            oFile.ItemLinks.Add(oItems[0]);
            oFile.ItemLinks.Add(oItems[1]);
            oTools.ItemLinks.Add(oItems[2]);
            return oNavBar;
        }

        /// <summary>The default layout (login WRENCH) of the caller's nav bar: every item shown in its group.</summary>
        internal static void DefaultNavBar(Tools oTools, string sForm, DevExpress.XtraNavBar.NavBarControl oNavBar)
        {
            // Writes only the header (no item names), with the nav-bar flag 1. The loop then adds
            // one row per item link.
            int iMenuId = DefaultMenu(oTools, sForm, oNavBar.Name, "Documents", 1);
            int i = 0;
            // i runs across all groups, so SL_NO and MENU_ORDER both count from 0 over the whole
            // bar. For NavBar() this gives nbiNew 0 and nbiOpen 1 in nbgFile, and nbiPrint 2 in
            // nbgTools. The current and original group are the same.
            foreach (DevExpress.XtraNavBar.NavBarGroup oGroup in oNavBar.Groups)
                for (int k = 0; k < oGroup.ItemLinks.Count; k++, i++)
                    oTools.Execute("INSERT INTO MENU_ITEM_DETAILS (MENU_ID, MENU_ITEM_NAME, VISIBLE, SL_NO, MENU_ORDER, IS_DENIED, NAVBAR_GROUP_NAME, NAVBAR_GROUP_NAME_ORIGINAL) "
                        + "VALUES (@p0, @p1, 1, @p2, @p2, 0, @p3, @p3)", iMenuId, oGroup.ItemLinks[k].ItemName, i, oGroup.Name);
        }

        [Fact]
        public void HiddenNavBarOperationChangesTheCallersNavBar()
        {
            Tools oTools = Session("navops");
            string sForm = "frmNavOps" + sRun, sErr = string.Empty;
            DevExpress.XtraNavBar.NavBarControl oNavBar = NavBar();
            DefaultNavBar(oTools, sForm, oNavBar);
            frmConfigureOperations oForm = Shown(new frmConfigureOperations(ref oTools, ref oNavBar, sForm, "Documents", 0));
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "grvOperations");
            // Three rows, one per stored default item.
            Assert.Equal(3, gv.RowCount);
            // Column 2 of the nbiOpen row is the cell the test clicks to hide that operation.
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdOperations"), Row(gv, "MENU_ITEM_NAME", "nbiOpen"), 2);
            Press(oForm, "btnOk");
            Assert.True(oForm.IsDisposed);
            // After OK, the caller's bar has nbiOpen hidden and nbiNew still shown.
            Assert.False(oNavBar.Items["nbiOpen"].Visible);
            Assert.True(oNavBar.Items["nbiNew"].Visible);
            // The caller's nav bar, opened again, takes the user's layout (DocumentTools.LoadCustomisedNavBar).
            DevExpress.XtraNavBar.NavBarControl oAgain = NavBar();
            // A newly built bar loaded through LoadCustomisedNavBar must return 1 and apply the
            // user's saved layout, not the default one.
            Assert.Equal(1, new DocumentTools(ref oTools).LoadCustomisedNavBar(ref oAgain, sForm, "Documents", 0, ref sErr));
            Assert.False(oAgain.Items["nbiOpen"].Visible);
            Assert.True(oAgain.Items["nbiPrint"].Visible);
        }

        [Fact]
        public void ANavBarWithAViewOptionsGroupTakesItsDefaultLayout()
        {
            Tools oTools = Session("navview");
            string sForm = "frmNavView" + sRun, sErr = string.Empty;
            DevExpress.XtraNavBar.NavBarControl oNavBar = NavBar();
            DevExpress.XtraNavBar.NavBarItem oList = new DevExpress.XtraNavBar.NavBarItem { Name = "nbiList", Caption = "List" };
            oNavBar.Items.AddRange(new[] { oList });
            // An extra View group holding nbiList goes onto the bar before the default is stored,
            // so the stored layout includes it.
            oNavBar.Groups.Add(new DevExpress.XtraNavBar.NavBarGroup { Name = "nbgViewOptions", Caption = "View" }).ItemLinks.Add(oList);
            DefaultNavBar(oTools, sForm, oNavBar);
            // Print is hidden on the live bar only. The stored default has it visible, and loading
            // must show it again.
            oNavBar.Items["nbiPrint"].Visible = false;
            Assert.Equal(1, new DocumentTools(ref oTools).LoadCustomisedNavBar(ref oNavBar, sForm, "Documents", 0, ref sErr));
            Assert.True(oNavBar.Items["nbiPrint"].Visible);
        }

        [Fact]
        public void DefaultNavBarIsStoredFromTheLiveOneWhenNoneIsStored()
        {
            // An administrator session with no stored default layout for this form. The
            // factory-settings tab is chosen before OK.
            Tools oTools = Session("navdef", true);
            string sForm = "frmNavDef" + sRun;
            DevExpress.XtraNavBar.NavBarControl oNavBar = NavBar();
            frmConfigureOperations oForm = Shown(new frmConfigureOperations(ref oTools, ref oNavBar, sForm, "Documents", 0));
            Field<TabControl>(oForm, "tbNavbar").SelectedTab = Field<TabPage>(oForm, "tpFactorySetting");
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnOk");
                Assert.Empty(oBoxes.Texts);
            }
            // The stored default matches the live bar: its three items in order, each visible.
            Assert.Equal("nbiNew:1,nbiOpen:1,nbiPrint:1", string.Join(",", oTools.Query("SELECT MID.MENU_ITEM_NAME, MID.VISIBLE FROM MENU_ITEM_DETAILS MID JOIN FORM_MENU_MSTR FMM ON FMM.MENU_ID = MID.MENU_ID "
                + "WHERE FMM.LOGIN_NAME = 'WRENCH' AND FMM.FORM_NAME = @p0 ORDER BY MID.MENU_ORDER", sForm).Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1])));
            // Storing the default leaves the live bar's items as they were.
            Assert.True(oNavBar.Items["nbiOpen"].Visible);
        }

        [Fact]
        public void ViewIsAppliedToTheSelectedGenealogy()
        {
            Tools oTools = Session("genoview");
            // Inserts a genealogy row for object 0 with a run-suffixed string and returns its
            // GENO_KEY.
            Func<string, int> fGeno = sName => oTools.ConvertToInt(oTools.Query("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", sName + sRun).Rows[0][0]);
            int iSource = fGeno("GV-A"), iTarget = fGeno("GV-B"), iViewId = 0;
            string sErr = string.Empty, sView = "Doc view " + sRun;
            // The view id comes from the NEXT_OBJ_GENO_VIEW_ID counter. The source genealogy has
            // DOC_NO shown (1) and TITLE hidden (0) in that view.
            oTools.GetNextID("NEXT_OBJ_GENO_VIEW_ID", "SYS_COUNTERS", ref iViewId, ref sErr);
            oTools.Execute("INSERT INTO OBJECT_GENO_VIEWS (VIEW_ID, VIEW_NAME, IS_BASIC, CUSTOMIZE_VIEW) VALUES (@p0, @p1, 1, 0)", iViewId, sView);
            oTools.Execute("INSERT INTO OBJECT_GENO_FIELDS (GENO_KEY, GROUP_ID, FIELD_NAME, VIEW_ID, SL_NO, DISPLAY, CUSTOMIZE_OBJECT) VALUES (@p0, 1, 'DOC_NO', @p1, 1, 1, 0), (@p0, 1, 'TITLE', @p1, 2, 0, 0)", iSource, iViewId);
            // Both genealogies get DP_LEVEL_DOC rows. The target also has an OLD_FIELD under view
            // 0, which the apply must remove.
            oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, GENO_CORRES) VALUES (@p0, 0), (@p1, 0)", iSource, iTarget);
            oTools.Execute("INSERT INTO OBJECT_GENO_FIELDS (GENO_KEY, GROUP_ID, FIELD_NAME, VIEW_ID, SL_NO, DISPLAY) VALUES (@p0, 1, 'OLD_FIELD', 0, 1, 1)", iTarget);
            // SelectedGenoKeys is the target's key as text, and ObjectType is 0, both set before
            // the form loads.
            frmApplyGenoViews oForm = Shown(new frmApplyGenoViews(ref oTools) { ObjectType = 0, SelectedGenoKeys = iTarget.ToString() });
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvViews");
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdDisplayView"), Row(gv, "VIEW_NAME", sView), 0);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnOK");
                Assert.Equal(new[] { "M_4438" }, oBoxes.Texts);
            }
            // The target now has the view's fields in SL_NO order, with the same display flags as
            // the source.
            Assert.Equal("DOC_NO:1,TITLE:0", string.Join(",", oTools.Query("SELECT FIELD_NAME, DISPLAY FROM OBJECT_GENO_FIELDS WHERE GENO_KEY = @p0 AND VIEW_ID = @p1 ORDER BY SL_NO",
                iTarget, iViewId).Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1])));
            Assert.Equal(0, oTools.Query("SELECT 1 FROM OBJECT_GENO_FIELDS WHERE GENO_KEY = @p0 AND FIELD_NAME = 'OLD_FIELD'", iTarget).Rows.Count);

            // With no genealogy selected the view is not applied.
            oForm = Shown(new frmApplyGenoViews(ref oTools) { ObjectType = 0, SelectedGenoKeys = "" });
            gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvViews");
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdDisplayView"), Row(gv, "VIEW_NAME", sView), 0);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnOK");
                Assert.Equal(new[] { "M_1155" }, oBoxes.Texts);
            }
            oForm.Dispose();
        }

        /// <summary>A workflow team: Start, Review, Approve; Start to Review, Review to Approve (or rejected back to Start).</summary>
        internal static int Team(Tools oTools)
        {
            // A random team id from 5000 to 904999, so teams made by different runs are unlikely
            // to clash.
            int iTeam = 5000 + new Random().Next(900000);
            oTools.Execute("INSERT INTO WF_TEAM_MST (WF_TEAM_ID, WF_TEAM_NAME) VALUES (@p0, @p1)", iTeam, "Team " + iTeam);
            // Stage 1 has STAGE_TYPE 1 and stages 2 and 3 have type 0. The links 1 to 2 and 2 to 3
            // have LINK_TYPE 0, and the link 2 to 1 has type 1.
            oTools.Execute("INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME, STAGE_TYPE, IS_COND) VALUES (@p0, 1, 'Start', 1, 0), (@p0, 2, 'Review', 0, 0), (@p0, 3, 'Approve', 0, 0)", iTeam);
            oTools.Execute("INSERT INTO WF_TEAM_LINK_DET (WF_TEAM_ID, SOURCE_STAGE_ID, DESTINATION_STAGE_ID, LINK_TYPE) VALUES (@p0, 1, 2, 0), (@p0, 2, 3, 0), (@p0, 2, 1, 1)", iTeam);
            return iTeam;
        }

        [Fact]
        public void StageMailIsKeptForTheCaller()
        {
            Tools oTools = Session("stagemail");
            int iTeam = Team(oTools);
            frmConfigureMail oForm = Shown(new frmConfigureMail(iTeam, ref oTools, 0, 0, 0, 0));
            // Choosing the stages by value picks the Review to Approve transition that the mail is
            // written for.
            Field<ComboBox>(oForm, "cboCurrentStage").SelectedValue = 2;
            Field<ComboBox>(oForm, "cboNextStage").SelectedValue = 3;
            Field<TextBox>(oForm, "txtSubject").Text = "Please approve <<DOC_NO>>";
            Field<WrenchEditorControl.LAMBEditor>(oForm, "lambEditor").DocumentText = "Reviewed.";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnOK");
                Assert.Empty(oBoxes.Texts);
            }
            // The mail is kept in the form's oDsMail, not in the database. It must hold one row
            // for source 2 and destination 3 with the subject and the content.
            DataRow oMail = oForm.oDsMail.Tables[0].Select("SOURCE_STAGE_ID = 2 AND DESTINATION_STAGE_ID = 3").Single();
            Assert.Equal("Please approve <<DOC_NO>>", oMail["SUBJECT"]);
            Assert.Equal("Reviewed.", oMail["CONTENT"]);

            // Given back, the mails open as they were left; a subject without a message is refused.
            frmConfigureMail oAgain = new frmConfigureMail(iTeam, ref oTools, 0, 0, 0, 0) { oDsMail = oForm.oDsMail };
            Shown(oAgain);
            Field<ComboBox>(oAgain, "cboCurrentStage").SelectedValue = 2;
            Field<ComboBox>(oAgain, "cboNextStage").SelectedValue = 3;
            Assert.Equal("Please approve <<DOC_NO>>", Field<TextBox>(oAgain, "txtSubject").Text);
            // Clearing the message while the subject stays, then pressing Apply, must be refused
            // with one message.
            Field<WrenchEditorControl.LAMBEditor>(oAgain, "lambEditor").DocumentText = "";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oAgain, "btnApply");
                Assert.Equal(new[] { "M_2453" }, oBoxes.Texts);
            }
            oAgain.Dispose();
        }

        [Fact]
        public void StartMailWithoutAMappingIsKeptForTheCaller()
        {
            Tools oTools = Session("startmail");
            // Team 1 with the last two arguments 1 and 2 and no stage chosen. OK must keep exactly
            // one mail row with the given subject.
            frmConfigureMail oForm = Shown(new frmConfigureMail(1, ref oTools, 0, 0, 1, 2));
            Field<TextBox>(oForm, "txtSubject").Text = "Started " + sRun;
            Field<WrenchEditorControl.LAMBEditor>(oForm, "lambEditor").DocumentText = "Please start.";
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Press(oForm, "btnOK");
                Assert.Empty(oBoxes.Texts);
            }
            Assert.Equal("Started " + sRun, oForm.oDsMail.Tables[0].Rows.Cast<DataRow>().Single()["SUBJECT"]);
        }

        [Fact]
        public void HelpTextIsShownAndEscapeClosesIt()
        {
            // No session is needed: the help form takes only the text.
            frmHelp oForm = Shown(new frmHelp("Line one.\r\nLine two."));
            Assert.Equal("Line one.\r\nLine two.", Field<TextBox>(oForm, "txtMessage").Text);
            // The text and background colours must differ, so the text is visible.
            Assert.NotEqual(Field<TextBox>(oForm, "txtMessage").BackColor.ToArgb(), Field<TextBox>(oForm, "txtMessage").ForeColor.ToArgb());
            // Escape in the key-down handler closes and disposes the form.
            Call(oForm, "frmHelp_KeyDown", oForm, new KeyEventArgs(Keys.Escape));
            Assert.True(oForm.IsDisposed);
        }

        [Fact]
        public void ChangeRequestSettingsShowOnReopening()
        {
            Tools oTools = Session("crset", true);
            frmCRSettings oForm = Shown(new frmCRSettings(ref oTools));
            // Each box is set to the opposite of what the form loaded, so the test shows a change
            // whatever the starting value.
            bool bApprove = !Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked, bNumber = !Field<CheckBox>(oForm, "chkAutoGenCR").Checked;
            Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked = bApprove;
            Field<CheckBox>(oForm, "chkAutoGenCR").Checked = bNumber;
            // Auto change note is ticked together with the release option optRelCnAfter, which
            // must be checked after reopening.
            Field<CheckBox>(oForm, "chkAutoCN").Checked = true;
            Field<RadioButton>(oForm, "optRelCnAfter").Checked = true;
            SaveSettings(oTools, oForm.GetQueryForExecution);
            oForm.Dispose();
            oForm = Shown(new frmCRSettings(ref oTools));
            Assert.Equal(bApprove, Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked);
            Assert.Equal(bNumber, Field<CheckBox>(oForm, "chkAutoGenCR").Checked);
            Assert.True(Field<RadioButton>(oForm, "optRelCnAfter").Checked);
            // Saving must update the one CONFIG_CR row, not add another.
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM CONFIG_CR").Rows[0][0]));
            oForm.Dispose();
        }

        [Fact]
        public void BomSettingsShowOnReopening()
        {
            Tools oTools = Session("bomset", true);
            // A revision series with a run-suffixed name. Its id is the value the reopened form
            // must hold in the text box's Tag.
            int iSeries = oTools.ConvertToInt(oTools.Query("INSERT INTO REV_SERIES_HDR_MST (DESCR, SERIES_FOR) VALUES (@p0, 0) RETURNING REV_SERIES_ID", "BOM series " + sRun).Rows[0][0]);
            frmBOMSettings oForm = Shown(new frmBOMSettings(ref oTools));
            // Both boxes are flipped from their loaded state, as in the CR settings test.
            bool bRouting = !Field<CheckBox>(oForm, "chkBOMRouting").Checked, bDuplicate = !Field<CheckBox>(oForm, "chkPartNumberDuplication").Checked;
            Field<CheckBox>(oForm, "chkBOMRouting").Checked = bRouting;
            Field<CheckBox>(oForm, "chkPartNumberDuplication").Checked = bDuplicate;
            // The series picked in the revision-series picker (btnBOMRevSeries).
            using (new Dialogs<Form>(f => { Dialogs.Find<TextBox>(f, "txtFilter").Text = "BOM series " + sRun; Dialogs.PickFirstRow(f); Dialogs.Click(f, "btnOK"); }))
                Call(oForm, "btnBOMRevSeries_Click");
            SaveSettings(oTools, oForm.GetQueryForExecution);
            oForm.Dispose();
            oForm = Shown(new frmBOMSettings(ref oTools));
            Assert.Equal(bRouting, Field<CheckBox>(oForm, "chkBOMRouting").Checked);
            Assert.Equal(bDuplicate, Field<CheckBox>(oForm, "chkPartNumberDuplication").Checked);
            // On reopening, the text box shows the series name and its Tag holds the series id.
            Assert.Equal("BOM series " + sRun, Field<TextBox>(oForm, "txtBOMRevSeries").Text);
            Assert.Equal(iSeries.ToString(), Field<TextBox>(oForm, "txtBOMRevSeries").Tag.ToString());
            oForm.Dispose();
        }
    }
}

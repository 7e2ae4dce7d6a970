using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>Preferences, views, menus and module settings (issue 7) through their dialogs as the Host joins them.</summary>
    public class PrefsTests
    {
        internal static readonly string sRun = DateTime.Now.Ticks.ToString().Substring(9);

        /// <summary>A session of a new user (in the group ADMIN where bAdmin), as the Host has it after login.</summary>
        internal static Tools Session(string sName, bool bAdmin = false)
        {
            Tools oTools = new Tools { LoginName = (sName + sRun).ToUpperInvariant(), UserName = sName };
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", oTools.LoginName, sName);
            if (bAdmin) oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES (1, @p0)", oTools.LoginName);
            oTools.oIShowObj = new ShowObjects(ref oTools);
            WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.Application, ref oTools);
            return oTools;
        }

        internal static T Field<T>(object o, string sName)
        {
            return (T)o.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
        }

        /// <summary>Calls the form's private handler (a button's click) as the control does.</summary>
        internal static void Call(object o, string sMethod, params object[] oaArgs)
        {
            MethodInfo m = o.GetType().GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            m.Invoke(o, m.GetParameters().Length == 2 && oaArgs.Length == 0 ? new object[] { o, EventArgs.Empty } : oaArgs);
        }

        /// <summary>Presses the button as the user's click does: the focus moves to it first (an open cell editor posts).</summary>
        internal static void Press(Form oForm, string sButton)
        {
            Button oButton = Field<Button>(oForm, sButton);
            oButton.Focus();
            Application.DoEvents();
            oButton.PerformClick();
        }

        internal static T Shown<T>(T oForm) where T : Form
        {
            oForm.Show();
            Application.DoEvents();
            return oForm;
        }

        private delegate int GetQuery(ref ArrayList roSql, ref string rsErr);

        /// <summary>The suite's caller of a settings page: OK runs the statements GetQueryForExecution returns.</summary>
        private static void SaveSettings(Tools oTools, GetQuery fQuery)
        {
            ArrayList oSql = new ArrayList();
            string sErr = string.Empty;
            string[] saResults = null;
            Assert.Equal(1, fQuery(ref oSql, ref sErr));
            Assert.Equal(1, oTools.ExecuteSQL(oTools.Native, oSql.Cast<string>().Where(s => s.Length > 0).ToArray(), ref saResults, ref sErr));
        }

        /// <summary>A click on a cell of the grid's rows, as the user's mouse gives it.</summary>
        internal static void ClickCell(DevExpress.XtraGrid.GridControl oGrid, int iRow, int iColumn)
        {
            DataGridView dgv = oGrid.Controls.OfType<DataGridView>().Single();
            dgv.CurrentCell = dgv.Rows[iRow].Cells[iColumn];
            typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dgv,
                new object[] { new DataGridViewCellMouseEventArgs(iColumn, iRow, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
        }

        internal static int Row(DevExpress.XtraGrid.Views.Grid.GridView oView, string sColumn, string sValue)
        {
            for (int i = 0; i < oView.RowCount; i++)
                if (string.Equals(Convert.ToString(oView.GetRowCellValue(i, sColumn)), sValue, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        [Fact]
        public void ApplicationsTickedToOpenAfterCheckOutShowOnReopening()
        {
            Tools oTools = Session("coopen");
            frmCheckoutOpen oForm = Shown(new frmCheckoutOpen(ref oTools));
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvFilesToOpen");
            Assert.Equal(8, gv.RowCount);
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdFilesToOpen"), Row(gv, "APPLICATIONS", "Word"), 0);
            ClickCell(Field<DevExpress.XtraGrid.GridControl>(oForm, "grdFilesToOpen"), Row(gv, "APPLICATIONS", "Excel"), 0);
            Press(oForm, "btnSave");
            Assert.True(oForm.IsDisposed);
            DataRow oRow = oTools.Query("SELECT OPEN_WORD, OPEN_EXCEL, OPEN_VISIO FROM USER_CACHE WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0];
            Assert.Equal(new[] { 1, 1, 0 }, oRow.ItemArray.Select(v => Convert.ToInt32(v)));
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
            int iMenuId = 0;
            string sErr = string.Empty;
            oTools.GetNextID("NEXT_MENU_ID", "SYS_COUNTERS", ref iMenuId, ref sErr);
            oTools.Execute("INSERT INTO FORM_MENU_MSTR (MENU_ID, FORM_NAME, MENU_NAME, PROJECT, LOGIN_NAME, OBJECT, IS_NAVBAR) VALUES (@p0, @p1, @p2, @p3, 'WRENCH', 0, @p4)",
                iMenuId, sForm, sMenu, sProject, iNavBar);
            for (int i = 0; i < saItems.Length; i++)
                oTools.Execute("INSERT INTO MENU_ITEM_DETAILS (MENU_ID, MENU_ITEM_NAME, VISIBLE, SL_NO, MENU_ORDER, IS_DENIED) VALUES (@p0, @p1, 1, @p2, @p3, 0)",
                    iMenuId, saItems[i], i, i + 1);
            return iMenuId;
        }

        [Fact]
        public void HiddenAndMovedItemsChangeTheCallersContextMenu()
        {
            Tools oTools = Session("ctxmenu");
            string sForm = "frmCtx" + sRun, sMenu = "cmnuDocs", sProject = "Documents";
            ContextMenuStrip oMenu = new ContextMenuStrip();
            oMenu.Items.Add("&Open");
            oMenu.Items.Add("Edit");
            oMenu.Items.Add(new ToolStripSeparator());
            oMenu.Items.Add("Delete");
            oMenu.Items.Add("Print");
            oMenu.Items.Add("Configure Menu");
            object[] oItems = oMenu.Items.Cast<object>().ToArray();
            DefaultMenu(oTools, sForm, sMenu, sProject, 0, "Open", "Edit", "Separator 1", "Delete", "Print");
            frmConfigureDetails oForm = Shown(new frmConfigureDetails(ref oMenu, ref oItems, ref oTools, ref sProject, ref sMenu, ref sForm, Shared.Enumerators.ConfigureDetail.CONTEXT_MENU));
            DevExpress.XtraGrid.GridControl oGrid = Field<DevExpress.XtraGrid.GridControl>(oForm, "grdDetails");
            DevExpress.XtraGrid.Views.Grid.GridView gv = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvDetails");
            Assert.Equal(5, gv.RowCount);
            ClickCell(oGrid, Row(gv, "MENU_ITEM_NAME", "Edit"), 1);
            ClickCell(oGrid, Row(gv, "MENU_ITEM_NAME", "Print"), 0);
            Press(oForm, "btnUp");
            Press(oForm, "btnSave");
            Assert.Equal(DialogResult.OK, oForm.DialogResult);
            Assert.Equal(new[] { "&Open", "-", "Print", "Delete", "Configure Menu" }, oMenu.Items.Cast<ToolStripItem>().Select(t => t is ToolStripSeparator ? "-" : t.Text));
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT MID.VISIBLE FROM MENU_ITEM_DETAILS MID INNER JOIN FORM_MENU_MSTR F ON F.MENU_ID = MID.MENU_ID "
                + "WHERE F.LOGIN_NAME = @p0 AND F.FORM_NAME = @p1 AND MID.MENU_ITEM_NAME = 'Edit'", oTools.LoginName, sForm).Rows[0][0]));
        }

        [Fact]
        public void ChangeRequestSettingsShowOnReopening()
        {
            Tools oTools = Session("crset", true);
            frmCRSettings oForm = Shown(new frmCRSettings(ref oTools));
            bool bApprove = !Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked, bNumber = !Field<CheckBox>(oForm, "chkAutoGenCR").Checked;
            Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked = bApprove;
            Field<CheckBox>(oForm, "chkAutoGenCR").Checked = bNumber;
            Field<CheckBox>(oForm, "chkAutoCN").Checked = true;
            Field<RadioButton>(oForm, "optRelCnAfter").Checked = true;
            SaveSettings(oTools, oForm.GetQueryForExecution);
            oForm.Dispose();
            oForm = Shown(new frmCRSettings(ref oTools));
            Assert.Equal(bApprove, Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked);
            Assert.Equal(bNumber, Field<CheckBox>(oForm, "chkAutoGenCR").Checked);
            Assert.True(Field<RadioButton>(oForm, "optRelCnAfter").Checked);
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM CONFIG_CR").Rows[0][0]));
            oForm.Dispose();
        }

        [Fact]
        public void BomSettingsShowOnReopening()
        {
            Tools oTools = Session("bomset", true);
            int iSeries = oTools.ConvertToInt(oTools.Query("INSERT INTO REV_SERIES_HDR_MST (DESCR, SERIES_FOR) VALUES (@p0, 0) RETURNING REV_SERIES_ID", "BOM series " + sRun).Rows[0][0]);
            frmBOMSettings oForm = Shown(new frmBOMSettings(ref oTools));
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
            Assert.Equal("BOM series " + sRun, Field<TextBox>(oForm, "txtBOMRevSeries").Text);
            Assert.Equal(iSeries.ToString(), Field<TextBox>(oForm, "txtBOMRevSeries").Tag.ToString());
            oForm.Dispose();
        }
    }
}

/*
 * Lets a user choose which items of a context menu are shown and in what order, and stores those
 * choices in FORM_MENU_MSTR and MENU_ITEM_DETAILS, keyed by login, form name, menu name and
 * object. On load it checks admin access and removes the factory-setting tab for non-admins, then
 * builds the customise-tab table from the user's saved rows, falling back to the rows of a fixed
 * default login, and merges in items from the passed-in item array. The grid check boxes, the
 * select-all boxes and the up/down buttons edit the in-memory tables oDsCmnuSearch and
 * oDsCmnuSearchDefault directly. Save writes the tab in view through FinalMenu or
 * FinalMenuDefault. Every close then runs ReloadingMenu, which rebuilds the caller's
 * ContextMenuStrip from the stored rows, and iFlag sets the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

namespace Utilities
{
    public partial class frmConfigureDetails : Form
    {
        #region "Global Variable Declaration"

        /// <summary>
        /// When true, ReloadingMenu fills the menu with plain text entries built from the stored
        /// item names instead of the original ToolStrip objects, and a close without saving also
        /// calls SetWSPreviewCancel on the tools object.
        /// </summary>
        public bool bWSPreview { get; set; }

        /// <summary>
        /// Helper object supplied by the caller. Every query, SQL batch, login name, message
        /// caption and error-log write goes through it.
        /// </summary>
        Shared.Tools oTools;
        /// <summary>
        /// The caller's own context menu. ReloadingMenu empties and refills its Items, so the
        /// result shows up in the caller's menu directly. CreateAllDefault reads the Visible flag
        /// of its items by index.
        /// </summary>
        ContextMenuStrip cmnuSelect;

        /// <summary>
        /// To store the context menu for search collection
        /// </summary>
        private DataSet oDsCmnuSearch = null;
        /// <summary>
        /// Factory-tab counterpart of oDsCmnuSearch: a copy of oDsFinalDefault whose first table is
        /// named "Details". It is bound to grdDefault and is what FinalMenuDefault saves.
        /// </summary>
        private DataSet oDsCmnuSearchDefault = null;

        //is to store the details data set through which final data set 
        //will be form
        DataSet oDsFinal = new DataSet();
        /// <summary>
        /// Raw result of the factory query in createDataSetDefault, plus rows added there for menu
        /// items not yet stored. CreateAllDefault overwrites it with a copy of its rebuilt table.
        /// </summary>
        DataSet oDsFinalDefault = new DataSet();

        //Utilized accoring to the objects using at the time of saving
        private DataSet oDsMain = new DataSet();//Focus Grid Dataset

        private DataSet oDsItem = new DataSet();//Items Grid Dataset
        /// <summary>
        /// Copy of the second result table of createDataSet, which holds the rows the default login
        /// marks IS_DENIED = 1. FinalMenu writes these back with IS_DENIED = 1 after deleting the
        /// user's rows, so a user's save keeps them.
        /// </summary>
        private DataSet oDsDeniedList = new DataSet();//Gets menu items which has denied
        private DataTable oDtDetails = new DataTable();
        /// <summary>
        /// Table that CreateAllDefault creates with the Details columns and fills from the item
        /// array and the live menu.
        /// </summary>
        private DataTable oDtDetailsDefault = new DataTable();

        private DataRow oRowDetails = null;
        /// <summary>
        /// Row currently being built in CreateAllDefault's loop before it is added to the Details
        /// table.
        /// </summary>
        private DataRow oRowDetailsDefault = null;
        /// <summary>
        /// Snapshot of the factory table, taken each time the factory-setting tab is selected.
        /// </summary>
        private DataSet oDsCopy = new DataSet();

        /// <summary>
        /// Set by the constructor. The menu and form names go into the WHERE clause of every
        /// lookup. The project name is written into new FORM_MENU_MSTR rows and narrows the
        /// factory-save updates.
        /// </summary>
        string sProjectName = string.Empty;
        string sMenuName = string.Empty;
        string sfrmNames = string.Empty;
        /// <summary>
        /// Set to 1 by the grid check-box handlers whenever a cell value changes.
        /// </summary>
        int iRowChange = 0;
        int iTimes = 0;
        /// <summary>
        /// Receives the id from GetNextID when FinalMenu has to create the user's FORM_MENU_MSTR
        /// row.
        /// </summary>
        int iMenuID = 0;

        /// <summary>
        /// Every item of the menu, in design order. An item's index in this array is the SL_NO
        /// stored for it, and ReloadingMenu uses that index to find the ToolStrip object again. The
        /// ToString text of an item, with "&amp;" removed, is matched against MENU_ITEM_NAME.
        /// </summary>
        public object[] objCmnuS = null;

        /// <summary>
        /// stores no of times length
        /// </summary>
        public int iNoOfTimes = 1;

        /// <summary>
        /// Index of the item whose text is "Configure Menu". The reload methods search for it and
        /// add that item last, after all the stored items.
        /// </summary>
        public int iConfureIndex = 0;

        /// <summary>
        /// 1 after a save and 0 after Cancel. FormClosing maps it to DialogResult.OK or
        /// DialogResult.Cancel. A close from the title bar leaves whatever value it already had,
        /// which starts at 0.
        /// </summary>
        public int iFlag = 0;

        /// <summary>
        /// MENU_ID of the row set being written. FinalMenu reads it for the user's login and
        /// FinalMenuDefault for the default login. If a lookup finds no row, it keeps its previous
        /// value.
        /// </summary>
        int iId;
        /// <summary>
        /// Stays -1 until Load asks GetAdminAccess. Only the value 1 keeps the factory-setting tab.
        /// </summary>
        int iAdminAccess = -1;
        /// <summary>
        /// MENU_ID of the default layout, taken from the first row createDataSetDefault reads.
        /// btnReset uses it on the factory tab.
        /// </summary>
        int iMenuIdDefault = 0;
        /// <summary>
        /// MENU_ID of the first row createDataSet reads. It is not updated when the user has no
        /// saved rows.
        /// </summary>
        int iMenuId = 0;
        /// <summary>
        /// Cast to int and written into the OBJECT column, so layouts for different objects on the
        /// same form and menu stay apart.
        /// </summary>
        Shared.Enumerators.ConfigureDetail oObject;

        /// <summary>
        /// Filled by the caller and matched on its MENU_ITEM column. A listed item gets CAN_SHOW =
        /// 0, which the grids filter out. In the merge paths and in CreateAllDefault it also gets
        /// VISIBLE = 0.
        /// </summary>
        public DataTable oDtRestrictedMenus = new DataTable();

        /// <summary>
        /// State of the check box painted in the visibility column header. A click on either grid's
        /// header toggles it, and both headers paint this one flag.
        /// </summary>
        private bool bQSelectAll = false;
        /// <summary>
        /// Check editor created fresh by DrawCheckBox on every header paint. It is used only to
        /// draw, never as a cell editor.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit edit;
        #endregion

        #region "Constructor"

        /// <summary>
        /// Designer constructor. It leaves oTools, cmnuSelect and objCmnuS unset, and Load and the
        /// data methods dereference all three.
        /// </summary>
        public frmConfigureDetails()
        {
            // Builds the designer controls and wires their event handlers.
            InitializeComponent();
        }

        /// <summary>
        /// Keeps references to the caller's menu, item array and tools object, so later edits to
        /// cmnuSelect.Items change the caller's menu itself. The string parameters are only read.
        /// </summary>
        public frmConfigureDetails(ref ContextMenuStrip cmnuSearch, ref object[] objCmnu, ref Shared.Tools roTools, ref string sProject,
                                    ref string sName, ref string sfrmName, Shared.Enumerators.ConfigureDetail roObject)
        {
            // Controls must exist before the fields are set, because nothing here touches them
            // until Load.
            InitializeComponent();
            cmnuSelect = cmnuSearch;
            objCmnuS = objCmnu;
            oTools = roTools;
            sProjectName = sProject;
            sMenuName = sName;
            sfrmNames = sfrmName;
            oObject = roObject;
        }
        #endregion


        #region "Form Events"

        /// <summary>
        /// To Display the Form
        /// </summary>
        private void frmConfigureDetails_Load(object sender, EventArgs e)
        {

            // Admin check first, so a non-admin never has a factory tab from which
            // tbRightClick_SelectedIndexChanged could load factory data. The factory tab's data is
            // not loaded here; it loads only when that tab is selected.
            WSecurity.Tools oSecurityTools = new WSecurity.Tools(ref oTools);
            string sErrMsg = string.Empty;
            try
            {
                //For checking the current user is having admin access or not to view the factory setting tab
                iAdminAccess = oSecurityTools.GetAdminAccess(oTools.CompileSQL(oTools.LoginName), ref sErrMsg);
                // Any result other than 1 removes the factory tab for the rest of this dialog's
                // life.
                if (iAdminAccess != 1) //not admin
                {
                    tbRightClick.TabPages.Remove(tpFactorySetting);
                }
                // createDataSet must run before Display, because Display binds oDsCmnuSearch,
                // which createDataSet fills.
                createDataSet();
                Display();
            }
            catch (Exception err)
            {
                // Errors are shown and logged; the form stays open with whatever data loaded.
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "frmConfigureDetails_Load", this.Name, "Utilities");
                }
                catch
                {
                }
            }
            finally
            {
                oSecurityTools = null;
                sErrMsg = string.Empty;
            }
        }
        #endregion


        #region "Private Methods"

        /// <summary>
        /// creates the data set from the form menu master
        /// </summary>

        private void createDataSet()
        {
            // Builds the customise-tab table. It reads the user's stored non-denied rows and the
            // default login's denied rows, falls back to the default login's rows when the user
            // has none, adds rows for items that are missing, applies oDtRestrictedMenus, and
            // leaves a copy in oDsCmnuSearch. The code reads Tables[0] as the result of the first
            // query and Tables[1] as the second.
            int iRetValue = -1;
            string[] sSQL = new string[2];
            string sErrMsg = string.Empty;
            int icnt = objCmnuS.Length;

            int i = 0;
            int k = 1;
            DataRow[] rows = null;

            string sNameCase = string.Empty;
            int iCanShow = 1;

            try
            {
                // First query: the current user's rows whose IS_DENIED is null or 0, with visible
                // rows first and then by MENU_ORDER. CAN_SHOW comes back as a constant 1 and is
                // lowered later for restricted items.
                sSQL[0] = "*, SELECT MID.MENU_ITEM_NAME,MID.MENU_ID, MID.VISIBLE, MID.SL_NO ,1 AS CAN_SHOW,MENU_ORDER,MID.IS_DENIED   FROM MENU_ITEM_DETAILS  MID    INNER JOIN FORM_MENU_MSTR    ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID    WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) +
                                 "' and    FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) + "' and    MENU_NAME = N'" + oTools.CompileSQL(sMenuName) +
                                 "'    AND OBJECT= " + (int)oObject + "  AND (MID.IS_DENIED is null or MID.IS_DENIED=0)  ORDER BY VISIBLE DESC, MENU_ORDER ASC ";

                // Second query: the items the fixed default login marks IS_DENIED = 1, highest
                // SL_NO first. They become the denied list, and they block those items from being
                // added as new rows.
                sSQL[1] = @"*,SELECT MID.MENU_ITEM_NAME,MID.MENU_ID, MID.VISIBLE, MID.SL_NO ,1 AS CAN_SHOW,MENU_ORDER,MID.IS_DENIED
                        from FORM_MENU_MSTR FMM INNER JOIN MENU_ITEM_DETAILS MID ON MID.MENU_ID = FMM.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(sMenuName) +
                                 "' and FORM_NAME=N'" + oTools.CompileSQL(sfrmNames) + "'  AND MID.IS_DENIED =1  AND OBJECT= " + (int)oObject + " ORDER BY  MID.SL_NO DESC";

                // The code checks the filled tables rather than iRetValue to decide what to do
                // next.
                iRetValue = oTools.GetData(oTools.Native, sSQL, ref oDsFinal, ref sErrMsg);
                if (oDsFinal != null && oDsFinal.Tables.Count > 0 && oDsFinal.Tables[0].Rows.Count > 0)
                {
                    // Set only when the user has saved rows.
                    int.TryParse(oDsFinal.Tables[0].Rows[0]["MENU_ID"].ToString(), out iMenuId);
                }
                // No saved rows for this user: only the first query is swapped for the same filter
                // under the default login, and both queries run again into oDsFinal, so Tables[1]
                // stays the denied list.
                if (!(oDsFinal != null && oDsFinal.Tables.Count >= 0 && oDsFinal.Tables[0].Rows.Count > 0))
                {
                    // Same columns, filter and order as the user query, but read from the default
                    // login's layout.
                    sSQL[0] = @"*,SELECT  MID.MENU_ITEM_NAME ,MID.MENU_ID,MID.VISIBLE, MID.SL_NO ,1 AS CAN_SHOW,MENU_ORDER,MID.IS_DENIED
                        FROM MENU_ITEM_DETAILS  MID  INNER JOIN FORM_MENU_MSTR ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID WHERE LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(sMenuName) +
                                    "' and FORM_NAME=N'" + oTools.CompileSQL(sfrmNames) + "' AND OBJECT= " + (int)oObject + "  AND (MID.IS_DENIED is null or MID.IS_DENIED=0) ORDER BY VISIBLE DESC, MENU_ORDER ASC ";
                    iRetValue = oTools.GetData(oTools.Native, sSQL, ref oDsFinal, ref sErrMsg);
                }
                if (oDsFinal != null && oDsFinal.Tables.Count > 0 && oDsFinal.Tables[0].Rows.Count > 0)
                {

                    // Missing items are merged only when the table has fewer rows than the item
                    // array minus one. Example: 6 entries in objCmnuS and 4 stored rows gives 4 <
                    // 5, so the loop runs; with 5 stored rows only the restriction pass below
                    // runs.
                    if (oDsFinal.Tables[0].Rows.Count < objCmnuS.Length - 1)
                    {
                        int iMaxSlNo = 0;
                        int iMenuOrder = 0;

                        DataRow[] rowExists = null;
                        DataRow[] rowDenied = null;
                        DataRow newRow = null;

                        // New rows continue after the current maxima. Example: if MAX(MENU_ORDER)
                        // is 7, the first added item gets 8 and the next 9.
                        iMaxSlNo = oTools.ConvertToInt(oDsFinal.Tables[0].Compute("MAX(SL_NO)", "").ToString());
                        iMaxSlNo = iMaxSlNo + 1;
                        iMenuOrder = oTools.ConvertToInt(oDsFinal.Tables[0].Compute("MAX(MENU_ORDER)", "").ToString());
                        iMenuOrder = iMenuOrder + 1;
                        // Each item of the array is checked against the stored rows by its display
                        // text.
                        for (int _iIndex = 0; _iIndex < objCmnuS.Length; _iIndex++)
                        {
                            // Reset for each item, so a restriction on one item does not carry
                            // over to the next.
                            iCanShow = 1;
                            // The "Configure Menu" entry and separators, found by their ToString
                            // text, never get rows here.
                            if (objCmnuS == null || objCmnuS[_iIndex].ToString() == "Configure Menu" || objCmnuS[_iIndex].ToString() == "System.Windows.Forms.ToolStripSeparator") continue;

                            //If the Admin denies the menu from that form, it should be before the New Menus from DB 
                            if (oDtRestrictedMenus != null && oDtRestrictedMenus.Rows.Count > 0)
                            {
                                // "&" is stripped so that a mnemonic marker in the item text does
                                // not block the match with the stored names.
                                rows = oDtRestrictedMenus.Select("MENU_ITEM = '" + oTools.CompileSQL(objCmnuS[_iIndex].ToString().Replace("&", "")) + "'");
                                if (rows.Length != 0)
                                    iCanShow = 0;
                            }

                            // At most the first match is used; an item with no stored row is a
                            // candidate for a new row.
                            rowExists = oDsFinal.Tables[0].Select("MENU_ITEM_NAME='" + oTools.CompileSQL(objCmnuS[_iIndex].ToString().Replace("&", "")) + "'");
                            if (rowExists.Length == 0)
                            {//Adding New Menus from DB
                                // New rows are added only inside this test. When the denied table
                                // is empty, or holds this item, no row is added for a missing
                                // item.
                                if (oDsFinal != null && oDsFinal.Tables.Count > 1 && oDsFinal.Tables[1].Rows.Count > 0)
                                {
                                    rowDenied = oDsFinal.Tables[1].Select("MENU_ITEM_NAME='" + oTools.CompileSQL(objCmnuS[_iIndex].ToString().Replace("&", "")) + "'");
                                    if (rowDenied.Length == 0)
                                    {
                                        // A new item starts hidden. Its SL_NO is its index in
                                        // objCmnuS, which ReloadingMenu uses to find the object,
                                        // and it goes to the end of the order.
                                        newRow = oDsFinal.Tables[0].NewRow();
                                        newRow["MENU_ITEM_NAME"] = objCmnuS[_iIndex].ToString().Replace("&", "");
                                        newRow["VISIBLE"] = 0;
                                        newRow["SL_NO"] = _iIndex;
                                        newRow["MENU_ORDER"] = iMenuOrder;
                                        newRow["CAN_SHOW"] = iCanShow;
                                        oDsFinal.Tables[0].Rows.Add(newRow);
                                        // iMaxSlNo advances but does not feed any row; SL_NO comes
                                        // from the array index.
                                        iMaxSlNo = iMaxSlNo + 1;
                                        iMenuOrder = iMenuOrder + 1;
                                    }
                                }                                   
                            }

                            else
                            {
                                // Existing rows get their CAN_SHOW refreshed. Restricted rows are
                                // also forced hidden, so they stay hidden if saved.
                                rowExists[0]["CAN_SHOW"] = iCanShow;
                                if (iCanShow == 0)
                                {
                                    rowExists[0]["VISIBLE"] = 0;
                                }
                            }
                        }
                        // Commits the merge so the rows read as unchanged before the table is
                        // copied.
                        oDsFinal.AcceptChanges();
                    }
                    else
                    {
                        // Nothing missing to merge: only CAN_SHOW is lowered for restricted names,
                        // and VISIBLE is left as stored.
                        if (oDtRestrictedMenus != null && oDtRestrictedMenus.Rows.Count > 0)
                        {
                            for (int iIdx = 0; iIdx < oDtRestrictedMenus.Rows.Count; iIdx++)
                            {
                                // Here the restricted name is used as stored, without removing
                                // "&".
                                rows = oDsFinal.Tables[0].Select("MENU_ITEM_NAME = '" + oTools.CompileSQL(oDtRestrictedMenus.Rows[iIdx]["MENU_ITEM"].ToString()) + "'");
                                if (rows.Length != 0)
                                    rows[0]["CAN_SHOW"] = 0;
                            }
                            oDsFinal.AcceptChanges();
                        }
                    }
                    // Display and the grid binding look up the table by this name.
                    oDsFinal.Tables[0].TableName = "Details";
                    oDsFinal.AcceptChanges();
                    // The grid edits this copy; oDsFinal stays as loaded.
                    oDsCmnuSearch = oDsFinal.Copy();

                }
                // Keeps a single copy of the denied table. Any earlier table with the same name is
                // removed first, so repeated loads from a tab switch or reset do not pile up
                // tables.
                if (oDsFinal != null && oDsFinal.Tables.Count > 1 && oDsFinal.Tables[1].Rows.Count > 0)
                {
                    DataTable dt = oDsFinal.Tables[1].Copy();
                    if (oDsDeniedList != null && oDsDeniedList.Tables.Count > 0 && oDsDeniedList.Tables.Contains(dt.TableName)) oDsDeniedList.Tables.Remove(dt.TableName);
                    oDsDeniedList.Tables.Add(dt);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "createDataSet", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Display the custmize and factory settings tabs to the user
        /// </summary>
        private void Display()
        {
            // Binds the customise grid to the DefaultView of the Details table, filtered to
            // CAN_SHOW = 1 and sorted by MENU_ORDER. Restricted rows therefore stay in the table
            // and are saved, but are not shown.
            try
            {
                if (oDsCmnuSearch != null && oDsCmnuSearch.Tables.Count > 0 && oDsCmnuSearch.Tables.Contains("Details"))
                {
                    // Column sorting is turned off so that MENU_ORDER, which the up/down buttons
                    // change, stays the only order the user sees.
                    grdOptions.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
                    grdVisibility.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;

                    oDsCmnuSearch.Tables["Details"].DefaultView.RowFilter = "CAN_SHOW=1";
                    oDsCmnuSearch.Tables["Details"].DefaultView.Sort = "MENU_ORDER";
                    // Binding the view instead of the table lets later changes to Sort, such as in
                    // MoveUpOrDown, reorder the grid at once.
                    grdDetails.DataSource = oDsCmnuSearch.Tables["Details"].DefaultView;
                    grdDetails.RefreshDataSource();
                    //For the check box settings to get the initial check state
                    DataRow[] dr = oDsCmnuSearch.Tables[0].Select("VISIBLE=0");
                    if (dr.Length == 0)
                    {
                        string p = string.Empty;
                        // Every row is already visible here. Setting chkAll.Checked to true raises
                        // its CheckStateChanged handler, but only if the box was not already
                        // checked.
                        ChkState(true, grdVisibility, ref p);
                        chkAll.Checked = true;
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "Display", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        #region "Factory Settings"

        /// <summary>
        /// creates the data set from the form menu master
        /// </summary>

        private void createDataSetDefault()
        {
            // Factory-tab version of createDataSet. It runs one query for all of the default
            // login's rows, with no IS_DENIED filter and no fallback, and adds every missing item
            // as a row with IS_DENIED = 0. The result goes to oDsCmnuSearchDefault.
            int iRetValue = -1;
            string[] sSQL = new string[1];
            string sErrMsg = string.Empty;
            int icnt = objCmnuS.Length;

            int i = 0;
            int k = 1;
            DataRow[] rows = null;

            string sNameCase = string.Empty;
            int iCanShow = 1;

            try
            {

                // All of the default layout's rows, denied ones included, because this tab edits
                // the denied flag itself.
                sSQL[0] = "*, SELECT MID.MENU_ITEM_NAME,MID.MENU_ID, MID.VISIBLE, MID.SL_NO ,1 AS CAN_SHOW,MENU_ORDER,IS_DENIED   FROM MENU_ITEM_DETAILS  MID    INNER JOIN FORM_MENU_MSTR    ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID    WHERE LOGIN_NAME = 'WRENCH' and    FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) +
                                    "' and    MENU_NAME = N'" + oTools.CompileSQL(sMenuName) + "'    AND OBJECT= " + (int)oObject + " ORDER BY VISIBLE DESC, MENU_ORDER ASC ";

                iRetValue = oTools.GetData(oTools.Native, sSQL, ref oDsFinalDefault, ref sErrMsg);
                if (oDsFinalDefault != null && oDsFinalDefault.Tables.Count > 0 && oDsFinalDefault.Tables[0].Rows.Count > 0)
                {
                    // Kept for btnReset, which makes every row of this MENU_ID visible again.
                    int.TryParse(oDsFinalDefault.Tables[0].Rows[0]["MENU_ID"].ToString(), out iMenuIdDefault);
                }
                if (oDsFinalDefault != null && oDsFinalDefault.Tables.Count > 0 && oDsFinalDefault.Tables[0].Rows.Count > 0)
                {

                    // Same threshold as on the customise tab: merge only when fewer rows than the
                    // item array minus one.
                    if (oDsFinalDefault.Tables[0].Rows.Count < objCmnuS.Length - 1)
                    {
                        int iMaxSlNo = 0;
                        int iMenuOrder = 0;

                        DataRow[] rowExists = null;
                        DataRow newRow = null;

                        // As in createDataSet, new rows continue after the current
                        // MAX(MENU_ORDER).
                        iMaxSlNo = oTools.ConvertToInt(oDsFinalDefault.Tables[0].Compute("MAX(SL_NO)", "").ToString());
                        iMaxSlNo = iMaxSlNo + 1;
                        iMenuOrder = oTools.ConvertToInt(oDsFinalDefault.Tables[0].Compute("MAX(MENU_ORDER)", "").ToString());
                        iMenuOrder = iMenuOrder + 1;
                        // Same matching rules as createDataSet: "&" removed, and the Configure
                        // Menu entry and separators skipped.
                        for (int _iIndex = 0; _iIndex < objCmnuS.Length; _iIndex++)
                        {
                            iCanShow = 1;
                            if (objCmnuS[_iIndex].ToString() == "Configure Menu" || objCmnuS[_iIndex].ToString() == "System.Windows.Forms.ToolStripSeparator") continue;

                            //If the Admin denies the menu from that form, it should be before the New Menus from DB 
                            if (oDtRestrictedMenus != null && oDtRestrictedMenus.Rows.Count > 0)
                            {
                                rows = oDtRestrictedMenus.Select("MENU_ITEM = '" + oTools.CompileSQL(objCmnuS[_iIndex].ToString().Replace("&", "")) + "'");
                                if (rows.Length != 0)
                                    iCanShow = 0;
                            }

                            rowExists = oDsFinalDefault.Tables[0].Select("MENU_ITEM_NAME='" + oTools.CompileSQL(objCmnuS[_iIndex].ToString().Replace("&", "")) + "'");
                            if (rowExists.Length == 0)
                            {//Adding New Menus from DB

                                // Unlike the customise tab, there is no denied-list test, so every
                                // missing item gets a hidden, non-denied row at the end of the
                                // order.
                                newRow = oDsFinalDefault.Tables[0].NewRow();
                                newRow["MENU_ITEM_NAME"] = objCmnuS[_iIndex].ToString().Replace("&", "");
                                newRow["VISIBLE"] = 0;
                                newRow["IS_DENIED"] = 0;
                                newRow["SL_NO"] = _iIndex;
                                newRow["MENU_ORDER"] = iMenuOrder;
                                newRow["CAN_SHOW"] = iCanShow;
                                oDsFinalDefault.Tables[0].Rows.Add(newRow);
                                iMaxSlNo = iMaxSlNo + 1;
                                iMenuOrder = iMenuOrder + 1;
                            }

                            else
                            {
                                // Existing rows only get CAN_SHOW refreshed, and restricted ones
                                // are forced hidden.
                                rowExists[0]["CAN_SHOW"] = iCanShow;
                                if (iCanShow == 0)
                                {
                                    rowExists[0]["VISIBLE"] = 0;
                                }
                            }

                        }
                        oDsFinalDefault.AcceptChanges();
                    }
                    else
                    {
                        // Restriction pass for a table that is already complete: CAN_SHOW only.
                        if (oDtRestrictedMenus != null && oDtRestrictedMenus.Rows.Count > 0)
                        {
                            for (int iIdx = 0; iIdx < oDtRestrictedMenus.Rows.Count; iIdx++)
                            {
                                rows = oDsFinalDefault.Tables[0].Select("MENU_ITEM_NAME = '" + oTools.CompileSQL(oDtRestrictedMenus.Rows[iIdx]["MENU_ITEM"].ToString()) + "'");
                                if (rows.Length != 0)
                                    rows[0]["CAN_SHOW"] = 0;
                            }
                            oDsFinalDefault.AcceptChanges();
                        }
                    }

                    // Renamed so that DisplayDefault finds the table by the name it checks for.
                    oDsFinalDefault.Tables[0].TableName = "Details";
                    oDsFinalDefault.AcceptChanges();
                    // grdDefault edits this copy, and FinalMenuDefault saves it.
                    oDsCmnuSearchDefault = oDsFinalDefault.Copy();

                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "createDataSet", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Binds the factory grid the same way Display binds the customise grid: filter CAN_SHOW =
        /// 1, order by MENU_ORDER, and tick the header and chkAllDefault when no row is hidden.
        /// </summary>
        private void DisplayDefault()
        {
            string sErr = string.Empty;
            try
            {
                if (oDsCmnuSearchDefault != null && oDsCmnuSearchDefault.Tables.Count > 0 && oDsCmnuSearchDefault.Tables.Contains("Details"))
                {
                    grdOptionsDef.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
                    grdVisibility.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;

                    // Restricted rows stay in the table but are not shown.
                    oDsCmnuSearchDefault.Tables["Details"].DefaultView.RowFilter = "CAN_SHOW=1";
                    oDsCmnuSearchDefault.Tables["Details"].DefaultView.Sort = "MENU_ORDER";
                    grdDefault.DataSource = oDsCmnuSearchDefault.Tables["Details"].DefaultView;
                    grdDefault.RefreshDataSource();
                    //For the check box settings to get the initial check state
                    DataRow[] dr = oDsCmnuSearchDefault.Tables[0].Select("VISIBLE=0");
                    if (dr.Length == 0)
                    {
                        ChkState(true, grdVisibilityDef, ref sErr);
                        // Raises chkAllDefault_CheckStateChanged only if the box was not already
                        // checked.
                        chkAllDefault.Checked = true;
                    }

                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "Display", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// To create a data table fetching the details from right click
        /// events and storing them in the hidden tab page
        /// </summary>
        private void CreateAllDefault()
        {
            // Rebuilds the factory table from the item array instead of the database. Each item's
            // visibility comes from the caller's menu item at the same index, separators get
            // numbered names, and oDsFinalDefault ends as a copy of the result.
            int icnt = objCmnuS.Length;

            int i = 0;
            int k = 1;
            string sValue = string.Empty;
            try
            {

                // Fresh dataset and table with the Details columns; MENU_ID is not among them.
                oDsCmnuSearchDefault = new DataSet();
                oDtDetailsDefault = new DataTable();
                oDtDetailsDefault.Columns.Add("MENU_ITEM_NAME", typeof(string));
                oDtDetailsDefault.Columns.Add("VISIBLE", typeof(int));
                oDtDetailsDefault.Columns.Add("SL_NO", typeof(int));
                oDtDetailsDefault.Columns.Add("MENU_ORDER", typeof(int));
                oDtDetailsDefault.Columns.Add("CAN_SHOW", typeof(int));
                oDtDetailsDefault.Columns.Add("IS_DENIED", typeof(int));

                oDtDetailsDefault.AcceptChanges();
                oDsCmnuSearchDefault.Tables.Add(oDtDetailsDefault);
                oDsCmnuSearchDefault.AcceptChanges();
                oDsCmnuSearchDefault.Tables[0].TableName = "Details";
                oDsCmnuSearchDefault.AcceptChanges();

                int iCanShow = 1;
                DataRow[] rows = null;

                int iMenuOrder = 1;

                // Each item is handled in its own try block, so an item that throws is skipped and
                // the loop goes on.
                for (i = 0; i < icnt; i++)
                {
                    try
                    {
                        iCanShow = 1;

                        // "Configure Menu" is compared before "&" is removed, so only that exact
                        // text is skipped.
                        sValue = objCmnuS[i].ToString();
                        int iCals = sValue.Length;
                        if (sValue == "Configure Menu")
                            continue;
                        sValue = sValue.Replace("&", "");

                        // Separators, whose text contains "Separator", get a running number
                        // counted over separators only. Example: the third separator met becomes
                        // "Separator 3".
                        if (sValue.Contains("Separator"))
                        {
                            string sSepa = k.ToString();
                            string newSepa = "Separator ";
                            sValue = newSepa + sSepa;
                            k = k + 1;
                        }
                        oRowDetailsDefault = oDsCmnuSearchDefault.Tables["Details"].NewRow();
                        oRowDetailsDefault["MENU_ITEM_NAME"] = sValue;
                        // MENU_ORDER counts only the rows actually added, starting at 1.
                        oRowDetailsDefault["MENU_ORDER"] = iMenuOrder;
                        iMenuOrder++;

                        // A name listed in oDtRestrictedMenus gets CAN_SHOW 0 and is forced hidden
                        // below.
                        if (oDtRestrictedMenus != null && oDtRestrictedMenus.Rows.Count > 0)
                        {
                            rows = oDtRestrictedMenus.Select("MENU_ITEM = '" + oTools.CompileSQL(sValue) + "'");
                            if (rows.Length != 0)
                                iCanShow = 0;
                        }


                        // Assumes item i of the array and item i of the caller's menu are the same
                        // item. An index beyond the menu's count is stored as hidden. The "1" and
                        // "0" strings are converted to the int column on assignment.
                        if (cmnuSelect.Items.Count > i)
                        {
                            if (cmnuSelect.Items[i].Visible)
                                oRowDetailsDefault["VISIBLE"] = "1";
                            else
                                oRowDetailsDefault["VISIBLE"] = "0";
                        }
                        else
                        {
                            oRowDetailsDefault["VISIBLE"] = "0";
                        }

                        // SL_NO keeps the index into objCmnuS, the same rule the other methods
                        // use.
                        oRowDetailsDefault["SL_NO"] = i;
                        oRowDetailsDefault["CAN_SHOW"] = iCanShow;
                        if (iCanShow == 0)
                        {
                            oRowDetailsDefault["VISIBLE"] = 0;
                        }

                        oDsCmnuSearchDefault.Tables["Details"].Rows.Add(oRowDetailsDefault);

                        // The copy is refreshed after every row, so after the loop oDsFinalDefault
                        // matches the whole table.
                        oDsCmnuSearchDefault.AcceptChanges();

                        oDsFinalDefault = oDsCmnuSearchDefault.Copy();
                    }

                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "CreateAll", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// To reload the menu
        /// </summary>
        private void ReloadingMenu()
        {
            // Rebuilds the caller's menu from the database after the dialog closes. It reads the
            // user's rows and the default login's rows, uses the user's if there are any and the
            // default's otherwise, and clears and refills cmnuSelect. A failed query or empty
            // results return before the menu is touched.
            string[] sSQL = new string[2];
            DataSet dsCmnuSearch = new DataSet();
            string sErrMsg = string.Empty;
            int iRetValue = 0;

            DataTable oDtMenuReload = new DataTable();
            try
            {
                oDtMenuReload = new DataTable();
                // All of the user's rows, denied ones included, ordered visible first and then by
                // MENU_ORDER; this order becomes the menu order.
                sSQL[0] = "*, SELECT MID.MENU_ITEM_NAME,MID.MENU_ID, MID.VISIBLE, MID.SL_NO ,1 AS CAN_SHOW,MENU_ORDER,MID.IS_DENIED   FROM MENU_ITEM_DETAILS  MID    INNER JOIN FORM_MENU_MSTR    ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID    WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) +
                                     "' and    FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) + "' and    MENU_NAME = N'" + oTools.CompileSQL(sMenuName) +
                                     "'    AND OBJECT= " + (int)oObject + " ORDER BY VISIBLE DESC, MENU_ORDER ASC ";

                // The default login's rows, used only when the user has none.
                sSQL[1] = "*, SELECT MID.MENU_ITEM_NAME,MID.MENU_ID, MID.VISIBLE, MID.SL_NO ,1 AS CAN_SHOW,MENU_ORDER,MID.IS_DENIED   FROM MENU_ITEM_DETAILS  MID    INNER JOIN FORM_MENU_MSTR    ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID    WHERE LOGIN_NAME = 'WRENCH' and    FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) +
                                    "' and    MENU_NAME = N'" + oTools.CompileSQL(sMenuName) + "'    AND OBJECT= " + (int)oObject + "  ORDER BY VISIBLE DESC, MENU_ORDER ASC ";

                iRetValue = oTools.GetData(oTools.Native, sSQL, ref dsCmnuSearch, ref sErrMsg);
                // Any return value other than 1 leaves the caller's menu as it was.
                if (!(iRetValue == 1))
                {
                    return;
                }
                // With fewer than two result tables, oDtMenuReload stays empty and the check below
                // leaves the menu alone.
                if (dsCmnuSearch != null && dsCmnuSearch.Tables.Count > 1)
                {
                    //if nothing for the user saved , takes the details of ADMIN
                    if (dsCmnuSearch.Tables[0].Rows.Count > 0)
                        oDtMenuReload = dsCmnuSearch.Tables[0].Copy();
                    else if (dsCmnuSearch.Tables[1].Rows.Count > 0)
                        oDtMenuReload = dsCmnuSearch.Tables[1].Copy();
                    else
                        return; //none of the cases is found
                }
                DataTable oDtMenu = new DataTable();

                // The menu is cleared only when there are rows to rebuild it from.
                if (oDtMenuReload.Rows.Count > 0)
                {
                    int iId = 0;
                    int iCountMenu = cmnuSelect.Items.Count;
                    // Items are removed from the end back to the start, so the indexes still to be
                    // used stay valid as the collection shrinks.
                    for (int i = iCountMenu - 1; i >= 0; --i)
                    {
                        cmnuSelect.Items.Remove(cmnuSelect.Items[i]);
                    }

                    // Preview mode adds each visible name as a new text item and returns, without
                    // adding the Configure Menu entry.
                    if (bWSPreview)
                    {
                        string sPreviewName = string.Empty;
                        for (int _iIndex = 0; _iIndex < oDtMenuReload.Rows.Count; _iIndex++)
                        {
                            try
                            {
                                int _iVisible = -1;
                                int.TryParse(oDtMenuReload.Rows[_iIndex]["VISIBLE"].ToString(), out _iVisible);
                                sPreviewName = oDtMenuReload.Rows[_iIndex]["MENU_ITEM_NAME"].ToString();
                                if (_iVisible == 1)
                                {
                                    cmnuSelect.Items.Add(sPreviewName);
                                }
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        return;
                    }

                    // Finds the Configure Menu entry by its text. If there is none, iConfureIndex
                    // keeps its earlier value, which starts at 0.
                    for (int i = 0; i < objCmnuS.Length; i++)
                    {
                        if (objCmnuS[i].ToString().Equals("Configure Menu"))
                        {
                            iConfureIndex = i;
                            break;
                        }
                    }
                    string sValue = string.Empty;
                    // Each row is handled in its own try block; a row whose SL_NO does not index a
                    // usable object is skipped.
                    for (int _iIndex = 0; _iIndex < oDtMenuReload.Rows.Count; _iIndex++)
                    {
                        try
                        {
                            int _iVisible = -1;
                            int.TryParse(oDtMenuReload.Rows[_iIndex]["VISIBLE"].ToString(), out _iVisible);
                            // SL_NO is used as the index into objCmnuS. Example: a row with SL_NO
                            // 4 adds objCmnuS[4].
                            int.TryParse(oDtMenuReload.Rows[_iIndex]["SL_NO"].ToString(), out iId);
                            sValue = oDtMenuReload.Rows[_iIndex]["MENU_ITEM_NAME"].ToString();
                            if (_iVisible == 1)
                            {
                                // Counts the visible items added. This method never resets it, so
                                // the count keeps growing across reloads.
                                iNoOfTimes++;
                                // Rows named like separators try the separator cast first. A
                                // failed cast falls through to the other cast, so the object is
                                // added whichever kind it really is.
                                if (oDtMenuReload.Rows[_iIndex]["MENU_ITEM_NAME"].ToString().Contains("Separator"))
                                {
                                    try
                                    {
                                        cmnuSelect.Items.Add(((ToolStripSeparator)objCmnuS[iId]));
                                    }
                                    catch(Exception)
                                    {

                                        cmnuSelect.Items.Add(((ToolStripMenuItem)objCmnuS[iId]));
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        cmnuSelect.Items.Add(((ToolStripMenuItem)objCmnuS[iId]));
                                    }
                                    catch(Exception)
                                    {
                                        cmnuSelect.Items.Add(((ToolStripSeparator)objCmnuS[iId]));
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    // The Configure Menu entry always closes the menu, so the user can open this
                    // dialog again.
                    cmnuSelect.Items.Add(((ToolStripMenuItem)objCmnuS[iConfureIndex]));
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "Display", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// TO reload it in default settings
        /// </summary>
        /// <param name="oDtMenu"></param>
        private void ReloadingMenuDefault(DataTable oDtMenu)
        {
            // Refills the caller's menu from a given table using the same SL_NO-to-object rules as
            // ReloadingMenu's non-preview path, then adds the Configure Menu entry last.
            try
            {
                // A null or empty table returns before the menu is cleared, so the caller keeps
                // its current items.
                if (oDtMenu == null || oDtMenu.Rows.Count == 0)
                {
                    return;
                }
                if (oDtMenu.Rows.Count > 0)
                {
                    int iId;
                    int iCountMenu = cmnuSelect.Items.Count;
                    // Removed from the end back to the start, as in ReloadingMenu.
                    for (int i = iCountMenu - 1; i >= 0; --i)
                    {
                        cmnuSelect.Items.Remove(cmnuSelect.Items[i]);
                    }

                    for (int i = 0; i < objCmnuS.Length; i++)
                    {
                        if (objCmnuS[i].ToString().Equals("Configure Menu"))
                        {
                            iConfureIndex = i;
                            break;
                        }
                    }
                    string sValue = string.Empty;
                    int iVisible = -1;
                    int iDefaultVisible = -1;
                    // Only rows with VISIBLE 1 add an item. A row that fails is skipped, and the
                    // loop goes on with the next.
                    for (int _iIndex = 0; _iIndex < oDtMenu.Rows.Count; _iIndex++)
                    {
                        try
                        {
                            iVisible = -1;
                            iDefaultVisible = -1;
                            int.TryParse(oDtMenu.Rows[_iIndex]["VISIBLE"].ToString(), out iVisible);
                            int.TryParse(oDtMenu.Rows[_iIndex]["IS_DENIED"].ToString(), out iDefaultVisible);

                            int.TryParse(oDtMenu.Rows[_iIndex]["SL_NO"].ToString(), out iId);
                            sValue = oDtMenu.Rows[_iIndex]["MENU_ITEM_NAME"].ToString();
                            if (iVisible == 1)
                            {
                                iNoOfTimes++;
                                if (oDtMenu.Rows[_iIndex]["MENU_ITEM_NAME"].ToString().Contains("Separator"))
                                {
                                    try
                                    {
                                        cmnuSelect.Items.Add(((ToolStripSeparator)objCmnuS[iId]));
                                    }
                                    catch (Exception)
                                    {
                                        cmnuSelect.Items.Add(((ToolStripMenuItem)objCmnuS[iId]));
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        cmnuSelect.Items.Add(((ToolStripMenuItem)objCmnuS[iId]));
                                    }
                                    catch (Exception)
                                    {
                                        cmnuSelect.Items.Add(((ToolStripSeparator)objCmnuS[iId]));
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    cmnuSelect.Items.Add(((ToolStripMenuItem)objCmnuS[iConfureIndex]));
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "ReloadingMenuDefault", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// To set the final over all menu according to the user selection
        /// </summary>

        private void FinalMenu()
        {
            // Saves the customise tab. It makes sure the user's FORM_MENU_MSTR row exists, deletes
            // all of that MENU_ID's detail rows, inserts the table's rows renumbered from 1 in
            // visible-first order, writes the denied list back, and re-reads the stored rows into
            // oDsCmnuSearch.
            int iRet = -1;
            string sErrMsg = string.Empty;
            string[] sSQL = new string[1];
            string[] sSQLParam = new string[1];
            string[] sSQLParam2 = new string[oDsCmnuSearch.Tables[0].Rows.Count];
            string[] sSQLParam1 = new string[oDsCmnuSearch.Tables[0].Rows.Count];
            List<string> sBatchSQL = new List<string>();
            DataSet dsMenu = new DataSet();

            DataTable odt = new DataTable();
            try
            {
                // Nothing to save when the table is missing or empty.
                if (oDsCmnuSearch == null || oDsCmnuSearch.Tables.Count == 0 || oDsCmnuSearch.Tables[0].Rows.Count == 0) return;
                //For rearranging the menus --order by visible having 1's first , then followed by order seen in design time
                oDsCmnuSearch.Tables[0].DefaultView.Sort = "VISIBLE DESC,MENU_ORDER";


                // Added new code to get the VISBLE ROWS to TOP
                odt = oDsCmnuSearch.Tables[0].DefaultView.ToTable();

                // dsMenu receives the user's MENU_ID lookup below.
                dsMenu = new DataSet();

                DataSet dsMenuDelete = new DataSet();

                // Looks up the user's master row for this form, menu and object.
                sSQL[0] = "*, SELECT MENU_ID FROM  FORM_MENU_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) +
                                "' and MENU_NAME = N'" + oTools.CompileSQL(sMenuName) + "' and FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) + "' and OBJECT =" + (int)oObject;
                iRet = oTools.GetData(oTools.Native, sSQL, ref dsMenu, ref sErrMsg);
                // A failure is raised only when there is also a message; the catch below shows it
                // and stops the save.
                if (iRet != 1 && sErrMsg.Length > 0) throw (new Exception(sErrMsg));

                // No master row for this user yet: any matching master row is deleted, a new id is
                // taken from SYS_COUNTERS, the row is inserted, and the id is read back from the
                // table.
                if (dsMenu == null || dsMenu.Tables.Count < 0 || dsMenu.Tables[0].Rows.Count <= 0)
                {
                    //first ,delete the form and menu
                    sSQLParam2[0] = "DELETE  FORM_MENU_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) +
                                    "' and  MENU_NAME = N'" + oTools.CompileSQL(sMenuName) + "' and  FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) + "' and  OBJECT=" + (int)oObject;

                    // The array passed here is sized to the table's row count, and only its first
                    // entry has been set.
                    iRet = oTools.ExecuteSQL(oTools.Native, sSQLParam2, ref sSQLParam1, ref sErrMsg);

                    //Get menu id from 
                    iRet = oTools.GetNextID("NEXT_MENU_ID", "SYS_COUNTERS", ref iMenuID, ref sErrMsg);

                    // OBJECT is written as a quoted value here, while the lookups compare it as a
                    // bare number.
                    sSQLParam2[0] = @"INSERT  INTO FORM_MENU_MSTR (MENU_ID, FORM_NAME, MENU_NAME, PROJECT, LOGIN_NAME, OBJECT) VALUES   ( "
                        + iMenuID.ToString() + @",N'" + oTools.CompileSQL(sfrmNames) + @"' , N'" + oTools.CompileSQL(sMenuName) + @"' , N'" + oTools.CompileSQL(sProjectName) +
                        @"' , N'" + oTools.CompileSQL(oTools.LoginName) + @"' , N'" + ((int)oObject).ToString() + "')";

                    iRet = oTools.ExecuteSQL(oTools.Native, sSQLParam2, ref sSQLParam1, ref sErrMsg);

                    dsMenu = new DataSet();
                    sSQL[0] = "*, SELECT MENU_ID FROM  FORM_MENU_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) +
                                    "' and MENU_NAME = N'" + oTools.CompileSQL(sMenuName) + "' and FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) + "' and OBJECT =" + (int)oObject;
                    iRet = oTools.GetData(oTools.Native, sSQL, ref dsMenu, ref sErrMsg);
                    if (iRet != 1 && sErrMsg.Length > 0) throw (new Exception(sErrMsg));
                }

                if (dsMenu != null && dsMenu.Tables.Count > 0 && dsMenu.Tables[0].Rows.Count > 0)
                {
                    // iId now holds the user's MENU_ID. If no row came back, it keeps its previous
                    // value.
                    int.TryParse(dsMenu.Tables[0].Rows[0]["MENU_ID"].ToString(), out iId);
                }

                ////delete the behind items
                sSQL[0] = "DELETE  FROM MENU_ITEM_DETAILS WHERE MENU_ID =  " + iId.ToString();
                // Every detail row of this MENU_ID is deleted, denied ones included, which is why
                // the denied list is written back below.
                iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSQLParam, ref sErrMsg);
                if (iRet != 1 && sErrMsg.Length > 0) throw (new Exception(sErrMsg));

                int iMenuOrder = 1;

                // Rows follow the visible-first order, and MENU_ORDER is renumbered from 1.
                // Example: A(VISIBLE 1, order 3), B(0, 1), C(1, 5) are stored as A=1, C=2, B=3,
                // all with IS_DENIED 0.
                for (int i = 0; i < odt.Rows.Count; i++)
                {
                    sBatchSQL.Add(@"INSERT INTO MENU_ITEM_DETAILS  (MENU_ID, MENU_ITEM_NAME, VISIBLE, SL_NO, MENU_ORDER,IS_DENIED) VALUES  ( N'"
                                + iId.ToString() + @"',N'" + oTools.CompileSQL(odt.Rows[i]["MENU_ITEM_NAME"]?.ToString()) + @"' , N'" + odt.Rows[i]["VISIBLE"]?.ToString() + @"' , "
                                + odt.Rows[i]["SL_NO"]?.ToString() + ", " + iMenuOrder.ToString() + ",0)");

                    iMenuOrder = iMenuOrder + 1;
                }
                // Each denied item is inserted only if this MENU_ID lacks it, numbered after the
                // user's rows, and then updated to IS_DENIED = 1 with the VISIBLE value from the
                // default layout.
                if (oDsDeniedList != null && oDsDeniedList.Tables.Count > 0 && oDsDeniedList.Tables[0].Rows.Count > 0)
                {
                    for (int iIdx = 0; iIdx < oDsDeniedList.Tables[0].Rows.Count; iIdx++)
                    {
                        sBatchSQL.Add(@"IF NOT EXISTS(SELECT * FROM MENU_ITEM_DETAILS WHERE  MENU_ITEM_NAME=N'" + oTools.CompileSQL(oDsDeniedList.Tables[0].Rows[iIdx]["MENU_ITEM_NAME"].ToString()) + @"' AND  MENU_ID=" + iId.ToString()
                            + ") INSERT INTO MENU_ITEM_DETAILS  (MENU_ID, MENU_ITEM_NAME, VISIBLE, SL_NO, MENU_ORDER,IS_DENIED) VALUES  ( N'"
                                + iId.ToString() + @"',N'" + oTools.CompileSQL(oDsDeniedList.Tables[0].Rows[iIdx]["MENU_ITEM_NAME"]?.ToString()) + @"' , N'" + oDsDeniedList.Tables[0].Rows[iIdx]["VISIBLE"]?.ToString() + @"' , "
                                + oDsDeniedList.Tables[0].Rows[iIdx]["SL_NO"]?.ToString() + ", " + iMenuOrder.ToString() + ",0)");

                        iMenuOrder = iMenuOrder + 1;
                        sBatchSQL.Add("UPDATE MENU_ITEM_DETAILS SET IS_DENIED=1,VISIBLE=N'" + oDsDeniedList.Tables[0].Rows[iIdx]["VISIBLE"]?.ToString() + @"'  WHERE MENU_ITEM_NAME=N'"
                        + oTools.CompileSQL(oDsDeniedList.Tables[0].Rows[iIdx]["MENU_ITEM_NAME"].ToString()) + @"' AND MENU_ID=" + iId.ToString());
                    }
                }
                // The whole batch is handed to ExecuteSQL in one call, in the order it was built.
                sSQLParam2 = new string[sBatchSQL.Count];
                sSQLParam1 = new string[sBatchSQL.Count];
                sBatchSQL.CopyTo(sSQLParam2);

                iRet = oTools.ExecuteSQL(oTools.Native, sSQLParam2, ref sSQLParam1, ref sErrMsg);
                if (iRet != 1 && sErrMsg.Length > 0) throw (new Exception(sErrMsg));

                // Reads back only name, visibility, SL_NO and the denied flag, in saved order.
                sSQL[0] = "*, SELECT MENU_ITEM_NAME, VISIBLE,SL_NO,IS_DENIED FROM MENU_ITEM_DETAILS WHERE MENU_ID = "
                    + iId.ToString() + @" ORDER BY VISIBLE DESC ,MENU_ORDER ASC ";

                iRet = oTools.GetData(oTools.Native, sSQL, ref oDsCmnuSearch, ref sErrMsg);
                if (iRet != 1 && sErrMsg.Length > 0) throw (new Exception(sErrMsg));
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "FinalMenu", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Final methd to save the details according to the factory settings
        /// </summary>
        private void FinalMenuDefault()
        {
            // Saves the factory tab under the default login's MENU_ID. The queued batch deletes
            // its rows, clears IS_DENIED on other layouts of this form, menu, object and project,
            // inserts the table with each row's IS_DENIED, and then sends each denied item's flag
            // and visibility to the same item in every other layout of the form. Nothing runs
            // until the final ExecuteSQL.
            int iRet = -1;
            int iOrder = 1;
            int iIsDenied = 0;
            int iVisible = -1;
            int iIndex = -1;

            string sErrMsg = string.Empty;
            string[] sSQL = new string[1];
            string[] sSQLParam = new string[1];
            List<string> sResetT = new List<string>();
            DataTable dt1 = new DataTable();
            DataTable dt = new DataTable();
            DataSet dsMenu = new DataSet();
            try
            {
                // Nothing to save when the factory table is missing or empty.
                if (oDsCmnuSearchDefault == null || oDsCmnuSearchDefault.Tables.Count == 0 || oDsCmnuSearchDefault.Tables[0].Rows.Count == 0) return;
                //For rearranging the menus --order by visible having 1's first , then followed by order seen in design time
                oDsCmnuSearchDefault.Tables[0].DefaultView.Sort = "VISIBLE DESC,MENU_ORDER";
                // Takes the rows in visible-first, then MENU_ORDER, order; insert numbering
                // follows this order.
                dt = oDsCmnuSearchDefault.Tables[0].DefaultView.ToTable();

                // Looks up the default login's master row; no row is created here if it is
                // missing.
                sSQL[0] = "*, SELECT MENU_ID FROM  FORM_MENU_MSTR WHERE LOGIN_NAME = 'WRENCH'" +
                                " and MENU_NAME = N'" + oTools.CompileSQL(sMenuName) + "' and FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) + "' and OBJECT =" + (int)oObject;

                iRet = oTools.GetData(oTools.Native, sSQL, ref dsMenu, ref sErrMsg);
                if (iRet != 1 && sErrMsg.Length > 0) throw (new Exception(sErrMsg));

                if (dsMenu != null && dsMenu.Tables.Count > 0 && dsMenu.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(dsMenu.Tables[0].Rows[0]["MENU_ID"].ToString(), out iId);
                }

                // Queued first, so the inserts below replace the whole default layout.
                sResetT.Add("DELETE  FROM MENU_ITEM_DETAILS WHERE MENU_ID =  " + iId.ToString());

                // Commits any open cell edit into the bound table.
                gvDefault.PostEditor(); //To Commit the values of the grid view
                // Clears earlier denials on other layouts of this form, menu, object and project;
                // the denied rows below set them again.
                sResetT.Add(@"UPDATE MID SET IS_DENIED=0 FROM  MENU_ITEM_DETAILS MID 
                            INNER JOIN FORM_MENU_MSTR FMM ON FMM.MENU_ID= MID.MENU_ID
                            WHERE  FMM.FORM_NAME=N'" + oTools.CompileSQL(sfrmNames) + @"' AND MENU_NAME = N'"
                                    + oTools.CompileSQL(sMenuName) + @"' AND  IS_DENIED=1 " + @"AND OBJECT =" + (int)oObject +
                        @"  AND FMM.PROJECT=N'" + oTools.CompileSQL(sProjectName) + @"' AND MID.MENU_ID<>" + iId.ToString());
                for (int _iIdx = 0; _iIdx < dt.Rows.Count; _iIdx++)
                {
                    iIsDenied = 0;
                    // A null or unparsable IS_DENIED comes out of TryParse as 0.
                    int.TryParse(dt.Rows[_iIdx]["IS_DENIED"].ToString(), out iIsDenied);
                    sResetT.Add(@"INSERT INTO MENU_ITEM_DETAILS  (MENU_ID, MENU_ITEM_NAME, VISIBLE, SL_NO, MENU_ORDER,IS_DENIED) VALUES  ( N'"
                              + iId.ToString() + @"',N'" + oTools.CompileSQL(dt.Rows[_iIdx]["MENU_ITEM_NAME"]?.ToString()) + @"' , N'" + dt.Rows[_iIdx]["VISIBLE"]?.ToString() + @"' , "
                              + dt.Rows[_iIdx]["SL_NO"]?.ToString() + ", " + iOrder.ToString() + "," + iIsDenied.ToString() + ")");
                    iOrder++;
                }
                // Every denied row spreads its state to other layouts.
                DataRow[] rowDenied = dt.Select("IS_DENIED=1");
                if (rowDenied.Length > 0)
                {
                    for (int _iIndex = 0; _iIndex < rowDenied.Length; _iIndex++)
                    {
                        // This update matches by form name and item name only, so it reaches the
                        // item in every other menu and object of the form, not just this menu.
                        sResetT.Add(@"UPDATE MID SET IS_DENIED=1,VISIBLE=N'" + rowDenied[_iIndex]["VISIBLE"]?.ToString() + "'" + " FROM  MENU_ITEM_DETAILS MID "
                                +" INNER JOIN FORM_MENU_MSTR FMM ON FMM.MENU_ID= MID.MENU_ID "
                                + "  WHERE  FMM.FORM_NAME=N'" + oTools.CompileSQL(sfrmNames) + "'  and MENU_ITEM_NAME=N'"
                                + oTools.CompileSQL(rowDenied[_iIndex]["MENU_ITEM_NAME"].ToString()) + "' and MID.MENU_ID<>" + iId.ToString());
                        // A denied item that is visible in the default layout is moved to the end
                        // of each other user's layout where it is hidden. Example: a layout whose
                        // MAX(MENU_ORDER) is 6 gives that row MENU_ORDER 7.
                        if (oTools.ConvertToInt(rowDenied[_iIndex]["VISIBLE"].ToString()) == 1)
                        {
                            sResetT.Add(@"  UPDATE MID SET MID.MENU_ORDER=(  SELECT ISNULL( MAX(MENU_ORDER),0) +1 FROM MENU_ITEM_DETAILS MID1 "
                            +"  WHERE MID1.MENU_ID=MID.MENU_ID  ) "
                            +"  FROM MENU_ITEM_DETAILS MID "
                            +"  INNER JOIN FORM_MENU_MSTR FM ON FM.MENU_ID=MID.MENU_ID "
                            +"   WHERE  FM.FORM_NAME =  N'" + oTools.CompileSQL(sfrmNames) + @"' AND      FM.MENU_NAME = N'" + oTools.CompileSQL(sMenuName)
                                        + @"'  AND FM.PROJECT=N'" + oTools.CompileSQL(sProjectName) + @"'    AND FM.OBJECT= " + (int)oObject +
                                @" and MID.MENU_ITEM_NAME=N'" + oTools.CompileSQL(rowDenied[_iIndex]["MENU_ITEM_NAME"].ToString()) + @"'" +
                                @"   AND LOGIN_NAME<>'WRENCH'   AND MID.VISIBLE=0 ");
                        }
                    }
                }
                // The queued statements become the array ExecuteSQL takes, in queue order.
                sSQL = new string[sResetT.Count];
                sSQLParam = new string[sResetT.Count];
                sResetT.CopyTo(sSQL);
                iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSQLParam, ref sErrMsg);
                if (iRet != 1 && sErrMsg.Length > 0) throw (new Exception(sErrMsg));

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "FinalMenuDefault", this.Name, "Utilities");
                }
                catch
                {
                }
            }

        }
        #endregion


        /// <summary>
        /// Cancel Event
        /// </summary>

        #endregion


        #region "Controls" 

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // iFlag 0 makes FormClosing return Cancel. Close still runs FormClosing and its
            // ReloadingMenu, which rebuilds the menu from stored rows only, so unsaved grid edits
            // are dropped.
            try
            {
                iFlag = 0;
                DialogResult = DialogResult.Cancel;
                Close();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "btnCancel_Click", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The selected tab decides which table is saved; no other tab is saved.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (tbRightClick.SelectedTab == tpCustomise)
                {
                    // The customise tab needs at least one row in the grid's view. The message
                    // text comes from the message manager.
                    if (gvDetails.RowCount <= 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_2132"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    // FinalMenu catches and shows its own exceptions, so control always reaches
                    // the lines that set iFlag and close.
                    FinalMenu();
                    iFlag = 1;
                    // Closing runs FormClosing, which rebuilds the caller's menu from what was
                    // just saved.
                    Close();
                }
                else if (tbRightClick.SelectedTab == tpFactorySetting)
                {
                    // Only admins reach this branch, because the tab is removed for everyone else.
                    FinalMenuDefault();
                    iFlag = 1;
                    Close();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "btnSave_Click", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets VISIBLE on every row of the customise table, including the rows the view filter
        /// hides. It also runs when Display sets Checked.
        /// </summary>
        private void chkAll_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                foreach (DataRow dr in oDsCmnuSearch.Tables[0].Rows)
                {
                    if (chkAll.Checked)
                    {
                        dr["VISIBLE"] = 1;
                    }
                    else
                    {
                        dr["VISIBLE"] = 0;
                    }
                    // Committing after each row keeps every row in the unchanged state.
                    oDsCmnuSearch.AcceptChanges();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "chkAll_CheckStateChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }


        #region"Customization"
        /// <summary>
        /// To Move Up Or Down
        /// </summary>
        /// <param name="sOperation"></param>
        private void MoveUpOrDown(string sOperation)
        {
            // Moves the selected row up or down on the active tab by swapping its MENU_ORDER with
            // the previous or next row in the view, then re-sorts the view by MENU_ORDER so the
            // grid shows the new place. Example: selected row 4, next row 5 → selected becomes 5,
            // neighbour becomes 4.
            int iRow = -1;
            int iPreviousRow = -2;

            DataRow drNavigation = null;
            DataRow drPrevious = null;
            DataRow drCurrent = null;

            int iIdx = -1;
            bool bChanged = false;
            bool bDefault = false;
            DevExpress.XtraGrid.Views.Grid.GridView oCurrentView = null;
            try
            {
                if (tbRightClick.SelectedTab == tpCustomise)
                {
                    bDefault = false;
                    oCurrentView = gvDetails;
                    // Nothing selected means nothing to move.
                    if (oCurrentView.GetSelectedRows().Length == 0) return;
                    // Only the first selected row moves. SelectionChanged disables the buttons
                    // when more than one row is selected.
                    drCurrent = oCurrentView.GetDataRow(oCurrentView.GetSelectedRows()[0]);
                    iIdx = oCurrentView.GetRowHandle(oCurrentView.GetSelectedRows()[0]);
                    gvDetails.SelectRow(iIdx);
                }
                else if (tbRightClick.SelectedTab == tpFactorySetting)
                {
                    bDefault = true;
                    oCurrentView = gvDefault;
                    if (oCurrentView.GetSelectedRows().Length == 0) return;
                    drCurrent = oCurrentView.GetDataRow(oCurrentView.GetSelectedRows()[0]);
                    iIdx = oCurrentView.GetRowHandle(oCurrentView.GetSelectedRows()[0]);
                    gvDefault.SelectRow(iIdx);
                }

                if (sOperation == "DOWN")
                {
                    if (!bDefault)
                    {
                        bChanged = true;
                        // The null check below skips the swap when the neighbour handle maps to no
                        // data row.
                        iRow = oCurrentView.GetNextVisibleRow(oCurrentView.GetSelectedRows()[0]);
                        drNavigation = oCurrentView.GetDataRow(iRow);
                        if (drNavigation != null)
                        {
                            int iOrder1 = 0;
                            int.TryParse(drCurrent["MENU_ORDER"].ToString(), out iOrder1);
                            // Swaps order values instead of moving rows, so each number is still
                            // used exactly once.
                            drCurrent["MENU_ORDER"] = drNavigation["MENU_ORDER"];
                            drNavigation["MENU_ORDER"] = iOrder1;
                        }
                        iIdx = iRow;
                    }
                    else if (bDefault)
                    {
                        bChanged = true;
                        iRow = oCurrentView.GetNextVisibleRow(oCurrentView.GetSelectedRows()[0]);
                        drNavigation = oCurrentView.GetDataRow(iRow);
                        if (drNavigation != null)
                        {
                            int iOrder1 = 0;
                            int.TryParse(drCurrent["MENU_ORDER"].ToString(), out iOrder1);
                            drCurrent["MENU_ORDER"] = drNavigation["MENU_ORDER"];
                            drNavigation["MENU_ORDER"] = iOrder1;
                        }
                        iIdx = iRow;
                    }
                }
                else if (sOperation == "UP")
                {
                    if (!bDefault)
                    {
                        bChanged = true;
                        iPreviousRow = oCurrentView.GetPrevVisibleRow(oCurrentView.GetSelectedRows()[0]);
                        drPrevious = oCurrentView.GetDataRow(iPreviousRow);
                        if (drPrevious != null)
                        {
                            int iOrder1 = 0;
                            int.TryParse(drCurrent["MENU_ORDER"].ToString(), out iOrder1);
                            drCurrent["MENU_ORDER"] = drPrevious["MENU_ORDER"];
                            drPrevious["MENU_ORDER"] = iOrder1;
                        }
                        iIdx = iPreviousRow;
                    }
                    else if (bDefault)
                    {
                        bChanged = true;
                        iPreviousRow = oCurrentView.GetPrevVisibleRow(oCurrentView.GetSelectedRows()[0]);
                        drPrevious = oCurrentView.GetDataRow(iPreviousRow);
                        if (drPrevious != null)
                        {
                            int iOrder1 = 0;
                            int.TryParse(drCurrent["MENU_ORDER"].ToString(), out iOrder1);
                            drCurrent["MENU_ORDER"] = drPrevious["MENU_ORDER"];
                            drPrevious["MENU_ORDER"] = iOrder1;
                        }
                        iIdx = iPreviousRow;
                    }
                }
                // Re-applying the sort after the commit makes the bound view reorder the rows at
                // once.
                if (bDefault)
                {
                    oDsCmnuSearchDefault.Tables[0].AcceptChanges();
                    oDsCmnuSearchDefault.Tables[0].DefaultView.Sort = "MENU_ORDER";
                }
                else if (!bDefault)
                {
                    oDsCmnuSearch.Tables[0].AcceptChanges();
                    oDsCmnuSearch.Tables[0].DefaultView.Sort = "MENU_ORDER";
                }
            }
            catch (Exception err)
            {
                // Errors here are only logged, with no message box.
                try
                {
                    oTools.ErrorLog(err.ToString(), err.Message, "", this.Name, "Utilities");
                }
                catch
                {
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Moves the selected row one place up.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                string sOperation = "UP";
                MoveUpOrDown(sOperation);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "btnUp_Click", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Moves the selected row one place down.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                string sOperation = "DOWN";
                MoveUpOrDown(sOperation);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "btnDown_Click", this.Name, "Utilities");
                }
                catch
                {
                }
            }

        }
        #endregion

        /// <summary>
        /// Runs when a visibility cell on the customise tab is toggled. It commits the editor value
        /// and copies the check state into VISIBLE on the table row whose name matches the focused
        /// row.
        /// </summary>
        private void repoClick1_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                iRowChange = 1;
                // PostEditor writes the pending check value into the row before the table is read.
                grdDetails.FocusedView.PostEditor();
                grdDetails.RefreshDataSource();
                DataRow dr = gvDetails.GetDataRow(gvDetails.FocusedRowHandle);
                // The sender is the in-place check editor, whose Checked property holds the new
                // state.
                CheckEdit dt = (CheckEdit)sender;
                for (int i = 0; i < oDsCmnuSearch.Tables[0].Rows.Count; i++)
                {
                    if (dr != null)
                    {
                        if (oDsCmnuSearch.Tables[0].Rows[i]["MENU_ITEM_NAME"] == dr["MENU_ITEM_NAME"])
                        {
                            if (dt.Checked)
                            {
                                oDsCmnuSearch.Tables[0].Rows[i]["VISIBLE"] = 1;
                            }
                            else
                            {
                                oDsCmnuSearch.Tables[0].Rows[i]["VISIBLE"] = 0;
                            }
                        }
                    }
                }
                // Commits, so the edited rows read as unchanged.
                oDsCmnuSearch.AcceptChanges();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "repoClick1_CheckStateChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }


        #endregion

        /// <summary>
        /// Runs on every close path: Save, Cancel and the title bar. ReloadingMenu first rebuilds
        /// the caller's menu from the database, then iFlag picks the dialog result.
        /// </summary>
        private void frmConfigureDetails_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                ReloadingMenu();
                if (iFlag == 0)
                {
                    // In preview mode, an unsaved close also tells the host through
                    // SetWSPreviewCancel.
                    if (bWSPreview)
                    {
                        oTools.oIShowObj.SetWSPreviewCancel();
                    }
                    DialogResult = DialogResult.Cancel;
                }
                else
                {
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "frmConfigureDetails_FormClosing", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Up and down act on one row only, so they are disabled while several rows are selected.
        /// </summary>
        private void gvDetails_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            try
            {
                if (gvDetails.SelectedRowsCount > 1)
                {
                    btnUp.Enabled = false;
                    btnDown.Enabled = false;
                }
                else
                {
                    btnUp.Enabled = true;
                    btnDown.Enabled = true;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "gvDetails_SelectionChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        #region "Factory Setting"

        /// <summary>
        /// Every switch reloads the tab just selected from the database, so unsaved edits on that
        /// tab are lost.
        /// </summary>
        private void tbRightClick_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (tbRightClick.SelectedTab == tpCustomise)
                {
                    createDataSet();
                    Display();
                }
                else if (tbRightClick.SelectedTab == tpFactorySetting)
                {
                    createDataSetDefault();
                    DisplayDefault();
                    // Snapshot of the factory table as it was loaded.
                    oDsCopy = oDsCmnuSearchDefault.Copy();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "tbRightClick_SelectedIndexChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Factory-tab version of the visibility toggle: it commits the editor value and copies it
        /// into VISIBLE on the row whose name matches the focused row.
        /// </summary>
        private void repDhkDefault_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                iRowChange = 1;
                // Commits the pending check value into the bound row first.
                grdDefault.FocusedView.PostEditor();
                grdDefault.RefreshDataSource();
                DataRow dr = gvDefault.GetDataRow(gvDefault.FocusedRowHandle);
                CheckEdit dt = (CheckEdit)sender;
                for (int i = 0; i < oDsCmnuSearchDefault.Tables[0].Rows.Count; i++)
                {
                    if (dr != null)
                    {
                        if (oDsCmnuSearchDefault.Tables[0].Rows[i]["MENU_ITEM_NAME"] == dr["MENU_ITEM_NAME"])
                        {
                            if (dt.Checked) oDsCmnuSearchDefault.Tables[0].Rows[i]["VISIBLE"] = 1;
                            else oDsCmnuSearchDefault.Tables[0].Rows[i]["VISIBLE"] = 0;
                        }
                    }
                }
                oDsCmnuSearchDefault.AcceptChanges();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "repDhkDefault_CheckStateChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs when a denied cell on the factory tab is toggled, and copies the state into
        /// IS_DENIED on the row whose name matches the focused row.
        /// </summary>
        private void repchkDenied_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                iRowChange = 1;
                grdDefault.FocusedView.PostEditor();
                grdDefault.RefreshDataSource();
                DataRow dr = gvDefault.GetDataRow(gvDefault.FocusedRowHandle);
                CheckEdit dt = (CheckEdit)sender;
                // Runs only when the factory table exists and has rows.
                if (oDsCmnuSearchDefault != null && oDsCmnuSearchDefault.Tables.Count > 0 && oDsCmnuSearchDefault.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsCmnuSearchDefault.Tables[0].Rows.Count; i++)
                    {
                        if (dr != null)
                        {
                            if (oDsCmnuSearchDefault.Tables[0].Rows[i]["MENU_ITEM_NAME"] == dr["MENU_ITEM_NAME"])
                            {
                                if (dt.Checked) oDsCmnuSearchDefault.Tables[0].Rows[i]["IS_DENIED"] = 1;
                                else oDsCmnuSearchDefault.Tables[0].Rows[i]["IS_DENIED"] = 0;
                            }
                        }
                    }
                    oDsCmnuSearchDefault.AcceptChanges();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "repchkDenied_CheckStateChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets VISIBLE on every row of the factory table, including rows the view hides. It also
        /// runs when DisplayDefault sets Checked.
        /// </summary>
        private void chkAllDefault_CheckStateChanged(object sender, EventArgs e)
        {

            try
            {

                if (oDsCmnuSearchDefault != null && oDsCmnuSearchDefault.Tables.Count > 0 && oDsCmnuSearchDefault.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsCmnuSearchDefault.Tables[0].Rows.Count; i++)
                    {
                        if (chkAllDefault.Checked)
                        {
                            oDsCmnuSearchDefault.Tables[0].Rows[i]["VISIBLE"] = 1;
                        }
                        else
                        {
                            oDsCmnuSearchDefault.Tables[0].Rows[i]["VISIBLE"] = 0;
                        }
                        oDsCmnuSearchDefault.AcceptChanges();
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "chkAllDefault_CheckStateChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same rule as the customise grid: up and down are enabled only for a single selection.
        /// </summary>
        private void gvDefault_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            try
            {
                if (gvDefault.SelectedRowsCount > 1)
                {
                    btnUp.Enabled = false;
                    btnDown.Enabled = false;
                }
                else
                {
                    btnUp.Enabled = true;
                    btnDown.Enabled = true;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "gvDefault_SelectionChanged", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resets the active tab after confirmation. The customise tab deletes the user's layout
        /// and reloads, falling back to the default. The factory tab makes the default layout fully
        /// visible and undenied, and clears every denial on non-navbar menus.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Choosing Cancel in the question box leaves everything unchanged.
                if (MessageBox.Show("Do you want to reset the operations menu?", oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) return;
                if (tbRightClick.SelectedTab == tpCustomise)
                {
                    int iMenuId = -1;
                    string sErrMsg = string.Empty;
                    string[] sSQL = new string[2];
                    string[] sResult1 = new string[2];
                    // Finds the user's MENU_ID for this form, menu and object.
                    sSQL[0] = "*, SELECT MENU_ID FROM  FORM_MENU_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) +
                                   "' and MENU_NAME = N'" + oTools.CompileSQL(sMenuName) + "' and FORM_NAME = N'" + oTools.CompileSQL(sfrmNames) + "' and OBJECT =" + (int)oObject;
                    if (oTools.GetData(oTools.Native, sSQL, ref oDsFinal, ref sErrMsg) <= 0) MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // With no saved row, the local iMenuId stays -1 and both deletes target
                    // MENU_ID -1.
                    if (oDsFinal != null && oDsFinal.Tables.Count > 0 && oDsFinal.Tables[0].Rows.Count > 0) int.TryParse(oDsFinal.Tables[0].Rows[0]["MENU_ID"].ToString(), out iMenuId);


                    sSQL = new string[2];
                    sResult1 = new string[2];

                    // Detail rows go before the master row of the same id.
                    sSQL[0] = "DELETE FROM MENU_ITEM_DETAILS WHERE MENU_ID=" + iMenuId.ToString();
                    sSQL[1] = "DELETE FROM FORM_MENU_MSTR WHERE MENU_ID=" + iMenuId.ToString() + " AND LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    // A failure is shown, but the tab is reloaded anyway.
                    if (oTools.ExecuteSQL(oTools.Native, sSQL, ref sResult1, ref sErrMsg) <= 0) MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // With the user's rows gone, createDataSet loads the default login's layout.
                    createDataSet();
                    Display();
                }
                else if (tbRightClick.SelectedTab == tpFactorySetting)
                {
                    string sErrMsg = string.Empty;

                    string[] sSQL = new string[2];
                    string[] sResult1 = new string[2];

                    // Clears IS_DENIED and shows the item on every denied row of every menu whose
                    // master row has IS_NAVBAR = 0, across all forms and logins.
                    sSQL[0] = @"UPDATE  MENU_ITEM_DETAILS set VISIBLE=1 ,IS_DENIED=0 
                                FROM FORM_MENU_MSTR FMM INNER JOIN  MENU_ITEM_DETAILS MID ON FMM.MENU_ID=MID.MENU_ID WHERE FMM.IS_NAVBAR=0 AND IS_DENIED=1 ";
                    // Makes every row of the default layout visible and not denied. iMenuIdDefault
                    // comes from the last createDataSetDefault call.
                    sSQL[1] = @"UPDATE  MENU_ITEM_DETAILS set VISIBLE=1 ,IS_DENIED=0 
                                WHERE MENU_ID=" + iMenuIdDefault.ToString() + " ";
                    if (oTools.ExecuteSQL(oTools.Native, sSQL, ref sResult1, ref sErrMsg) <= 0) MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Reloads the factory table so the grid shows the reset state.
                    createDataSetDefault();
                    DisplayDefault();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, "btnReset_Click", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }
        #endregion

        // Column header check box for 'Visibility'
        #region "Methods"

        private void gvDetails_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
        {
            // Paints the visibility header itself. It clears the header's inner elements, draws
            // the bare header background, then draws a check box for bQSelectAll over the same
            // bounds. Handled stops the grid from painting the header again.
            try
            {

                // Only the visibility column gets the check box; other headers paint normally.
                if (e.Column == this.grdVisibility)
                {
                    e.Info.InnerElements.Clear();
                    e.Painter.DrawObject(e.Info);
                    DrawCheckBox(e, bQSelectAll, " ", DevExpress.Utils.HorzAlignment.Far);
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A mouse-up anywhere on the visibility header toggles bQSelectAll and sets VISIBLE on
        /// every customise row to match.
        /// </summary>
        private void gvDetails_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                string sErr = string.Empty;

                try
                {
                    DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hi;
                    // The hit test uses the current cursor position, converted to grid
                    // coordinates.
                    Point pt = gvDetails.GridControl.PointToClient(Control.MousePosition);
                    hi = gvDetails.CalcHitInfo(pt);
                    if (hi.InColumn && hi.Column == this.grdVisibility)
                    {
                        bQSelectAll = !bQSelectAll;
                        ChkState(bQSelectAll, this.grdVisibility, ref sErr);
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region "Functions"


        /// <summary>
        /// check the state for all check boxes in the grid
        /// hilight or un hilight records in table
        /// </summary>    
        /// <param name="bSelect">select or unselect</param>
        /// <param name="oGrdColumn">column</param>
        /// <returns></returns>
        private int ChkState(bool bSelect, GridColumn oGrdColumn, ref string sErr)
        {
            // Sets VISIBLE to 1 or 0 on every row of the table behind the given column:
            // grdVisibility selects the customise table and grdVisibilityDef the factory table.
            // Returns 1 after an update, and -1 for any other column, an empty table or an error.
            int iRetVal = -1;


            try
            {

                int iValue = 0;
                // Example: bSelect true gives 1, false gives 0.
                if (bSelect) iValue = 1;
                // Columns are compared by reference, so only these two column objects select a
                // table.
                if (oGrdColumn == grdVisibility)
                {
                    if (oDsCmnuSearch != null && oDsCmnuSearch.Tables.Count > 0 && oDsCmnuSearch.Tables[0].Rows.Count > 0)
                    {
                        for (int j = 0; j < oDsCmnuSearch.Tables[0].Rows.Count; j++) oDsCmnuSearch.Tables[0].Rows[j]["VISIBLE"] = iValue;
                        oDsCmnuSearch.AcceptChanges();
                        // Commits any open cell edit in the customise grid.
                        gvDetails.PostEditor();
                        iRetVal = 1;
                    }
                }
                else if (oGrdColumn == grdVisibilityDef)
                {
                    // Same update for the factory table, committing the factory grid's open edit.
                    if (oDsCmnuSearchDefault != null && oDsCmnuSearchDefault.Tables.Count > 0 && oDsCmnuSearchDefault.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < oDsCmnuSearchDefault.Tables[0].Rows.Count; i++)
                        {
                            for (int j = 0; j < oDsCmnuSearchDefault.Tables[0].Rows.Count; j++) oDsCmnuSearchDefault.Tables[0].Rows[j]["VISIBLE"] = iValue;
                            oDsCmnuSearchDefault.AcceptChanges();
                            gvDefault.PostEditor();
                            iRetVal = 1;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                iRetVal = -1;
                try
                {
                    //Write into Error Log
                    oTools.ErrorLog(err.ToString(), err.Message, " ChkStateDocuments ", this.Name, " Documents");
                }
                catch
                {
                }
            }
            finally
            {
            }
            // Callers in this form do not use the result.
            return iRetVal;
        }

        /// <summary>
        /// method to draw check box in the column header
        /// draw the check box
        /// </summary>
        /// <param name="e"></param>
        /// <param name="Checked"></param>
        /// <param name="sColumnName"></param>
        /// <param name="oHA"></param>
        private void DrawCheckBox(DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e, bool
            Checked, string sColumnName, DevExpress.Utils.HorzAlignment oHA)
        {
            // Draws a check box into a column header. It builds a throwaway check editor with the
            // given caption and alignment, sizes its view info to the header bounds and
            // appearance, and paints it through the editor's painter. Drawing errors are swallowed
            // so a header paint cannot throw.
            try
            {
                //For painting the checkbox
                edit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                edit.Caption = sColumnName;
                // Far alignment puts the box at the right edge of the header.
                edit.GlyphAlignment = oHA;
                DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo viewInfo = edit.CreateViewInfo() as DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo;
                DevExpress.XtraEditors.Drawing.CheckEditPainter painter = edit.CreatePainter() as DevExpress.XtraEditors.Drawing.CheckEditPainter;
                // The bool drives the painted state: true draws it ticked.
                viewInfo.EditValue = Checked;
                viewInfo.Bounds = e.Bounds;
                viewInfo.Appearance = e.Appearance;
                // The view info must be calculated against the target Graphics before painting.
                viewInfo.CalcViewInfo(e.Graphics);
                DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs info = new DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs(viewInfo, new DevExpress.Utils.Drawing.GraphicsCache(e.Graphics), e.Bounds);
                painter.Draw(info);
                // The cache wraps the header's Graphics for this one paint and is disposed right
                // after.
                info.Cache.Dispose();
            }
            catch
            {

            }
        }


        /// <summary>
        /// Factory-grid header painting, the same as the customise grid. Both grids paint the one
        /// shared bQSelectAll flag.
        /// </summary>
        private void gvDefault_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
        {
            try
            {

                // Only the factory visibility column gets the check box.
                if (e.Column == this.grdVisibilityDef)
                {
                    e.Info.InnerElements.Clear();
                    e.Painter.DrawObject(e.Info);
                    DrawCheckBox(e, bQSelectAll, " ", DevExpress.Utils.HorzAlignment.Far);
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A mouse-up on the factory visibility header toggles the shared bQSelectAll and sets
        /// VISIBLE on every factory row to match.
        /// </summary>
        private void gvDefault_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                string sErr = string.Empty;

                try
                {
                    DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hi;
                    // Hit-tests the current cursor position in the factory grid's coordinates.
                    Point pt = gvDefault.GridControl.PointToClient(Control.MousePosition);
                    hi = gvDefault.CalcHitInfo(pt);
                    if (hi.InColumn && hi.Column == this.grdVisibilityDef)
                    {
                        bQSelectAll = !bQSelectAll;
                        ChkState(bQSelectAll, this.grdVisibilityDef, ref sErr);
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}

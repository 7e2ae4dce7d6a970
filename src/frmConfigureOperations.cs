/*
 * Lets a user choose which navigation bar items of one form and module are shown, in what order
 * and under which group, and lets an admin edit the default layout and deny items. Load removes
 * the Default Settings tab unless GetAdminAccess returns 1. GetGroupNItem then fills oDsOperations
 * and oDsOperationCate from the user's saved rows, or from the fixed default login's rows when the
 * user has none. GetGroupNItemForAdmin fills the Default tables when that tab is first shown. Grid
 * edits, group combos and the up and down buttons change only these in-memory tables. OK rewrites
 * FORM_MENU_MSTR and MENU_ITEM_DETAILS through InsertUpdateData, then BindToNavBar applies the
 * result to the live navbar.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using DevExpress.XtraGrid.Columns;
using Shared;
using WMsg;
using WSecurity;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors.Controls;


namespace Utilities
{
    public partial class frmConfigureOperations : System.Windows.Forms.Form
    {
        /// <summary>
        /// The caller's tool object, stored by the constructor. It supplies the login name and the
        /// Native connection, and every method uses its GetData, ExecuteSQL, CompileSQL, GetNextID
        /// and ErrorLog calls.
        /// </summary>
        private Shared.Tools oTools = null;
        /// <summary>
        /// The live navbar being configured. Its Name is part of every query key, and its Groups
        /// and Items turn stored names into captions. The group editor paths add groups to it, and
        /// BindToNavBar writes the saved layout back into it.
        /// </summary>
        private DevExpress.XtraNavBar.NavBarControl nbiControl;

        /// <summary>
        /// Together with the navbar name and a login, these two values pick the FORM_MENU_MSTR row
        /// through its FORM_NAME and PROJECT columns.
        /// </summary>
        string sSelectedForm = string.Empty;
        string sSelectedModule = string.Empty;

        //variavle added on 2 June 08 for configure operations
        DataSet oDsOperationCate;
        /// <summary>
        /// Holds one table bound to grdOperations, with the schema from CreateDataSet. Each row is
        /// one item of the user's layout. On save, the row position becomes MENU_ORDER, so
        /// reordering the grid rows is what reorders the navbar.
        /// </summary>
        DataSet oDsOperations;

        /// <summary>
        /// Receives a copy of the third load query, which lists the items denied in the default
        /// layout. On save from the Customise tab, each item listed here gets IS_DENIED=1 under the
        /// user's MENU_ID.
        /// </summary>
        DataSet oDsDeniedList = new DataSet();

        /// <summary>
        /// MENU_ID of the current user's FORM_MENU_MSTR row. The value 0 means no saved row is
        /// known. Load, OK and InsertUpdateData set it. Reset uses a value above 0 to decide
        /// whether item and master rows are deleted, and it is passed to the group editor.
        /// </summary>
        int iCustomId = 0;
        /// <summary>
        /// MENU_ID of the fixed default login's master row, or 0 until one is found or created.
        /// BindToNavBar applies the default layout to the live navbar only while this is above 0
        /// and iCustomId is 0.
        /// </summary>
        int iCustomIdDefault = 0;
        /// <summary>
        /// Public path set by the caller. ResetNavbarAdmin restores a temporary NavBarControl from
        /// this XML to rebuild the default item rows.
        /// </summary>
        public string sControlPath = string.Empty;

        /// <summary>
        /// Default-tab counterparts of oDsOperationCate and oDsOperations. CreateDataSetForDefault
        /// builds them, and oDsOperationsDefault is bound to grdFactory.
        /// </summary>
        DataSet oDsOperationDefaultCate;
        DataSet oDsOperationsDefault;

        /// <summary>
        /// Stored as OBJECT_TYPE when custom groups are queried or cleared, and as OBJECT on new
        /// master rows. It stays -1 when the four-argument constructor is used.
        /// </summary>
        public int iObjectConfigure = -1;

        /// <summary>
        /// Raw results of the three Customise-tab queries: table 0 holds item rows, table 1 custom
        /// groups and table 2 denied default items. Table 1 is then edited in place as groups are
        /// added, renamed or removed through the group editor.
        /// </summary>
        DataSet oDsCustomDetails = new DataSet();
        DataSet oDsCustomDetailsDefault = new DataSet();


        /// <summary>
        /// Only stores its arguments before InitializeComponent. No data is read until the Load
        /// event, so fields set by the caller after construction, such as sControlPath, are in
        /// place by then.
        /// </summary>
        public frmConfigureOperations(ref Shared.Tools roTools, ref DevExpress.XtraNavBar.NavBarControl oNBControl, string sFormName, string sModule, int iObjType)
        {
            oTools = roTools;

            nbiControl = oNBControl;
            sSelectedForm = sFormName;
            sSelectedModule = sModule;            
            iObjectConfigure = iObjType;
            InitializeComponent();
        }

        /// <summary>
        /// Same as the other constructor, but iObjectConfigure keeps its -1 initial value, so the
        /// group queries filter on OBJECT_TYPE=-1.
        /// </summary>
        public frmConfigureOperations(ref Shared.Tools roTools, ref DevExpress.XtraNavBar.NavBarControl oNBControl, string sFormName, string sModule)
        {
            oTools = roTools;

            nbiControl = oNBControl;
            sSelectedForm = sFormName;
            sSelectedModule = sModule;
            
            InitializeComponent();
        }

        /// <summary>
        /// Form load event, used to load the NavItems and NavGroups
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmConfigureOperations_Load(object sender, EventArgs e)
        {
            WSecurity.Tools oToolInternal = new WSecurity.Tools(ref oTools); string sError = string.Empty;
            try
            {
                // Any result other than 1, including a failed lookup that only fills sError,
                // removes the Default Settings tab. That user then has no way to select it, so the
                // tpFactorySetting branches stay unreachable.
                iAdminAccess = oToolInternal.GetAdminAccess(oTools.CompileSQL(oTools.LoginName), ref sError);
                if (iAdminAccess != 1)
                    tbNavbar.TabPages.Remove(tpFactorySetting);
                
                // Only the Customise tab is loaded here. The Default tab is loaded on demand by
                // tbNavbar_SelectedIndexChanged.
                GetGroupNItem();
            }
            catch (Exception ex)
            {
                // An exception from the admin check or from GetGroupNItem is shown here. The form
                // stays open with whatever rows were added before the failure.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error); 
            }
            finally
            {
                oToolInternal = null;
                sError = string.Empty;
            }
        }

        /// <summary>
        /// This function will return the Navbar Controls.
        /// </summary>
        private void GetGroupNItem()
        {            
            // CreateDataSet replaces both grid tables with new empty ones, so every call (load,
            // returning to the tab, reset) rebuilds the grid from scratch rather than appending to
            // it.
            CreateDataSet();
            DataTable oDtCustomNavBar = new DataTable();
            // All three queries go through one GetData call, and their results arrive in
            // oDsCustomDetails as Tables[0], [1] and [2] in array order.
            string[] sSQL = new string[3]; string sError = string.Empty; int i = 0;
            // The user's item rows for this navbar, form and module, with denied items left out.
            // Sorting by VISIBLE descending first puts every shown item before every hidden one.
            // For example, a visible item with MENU_ORDER 5 comes before a hidden item with
            // MENU_ORDER 1.
            sSQL[0] = "*,SELECT MID.MENU_ID , NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME,MENU_NAME AS NAVBAR_CONTROL_NAME,LOGIN_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED\r\n                        from FORM_MENU_MSTR FMM INNER JOIN MENU_ITEM_DETAILS MID ON MID.MENU_ID = FMM.MENU_ID WHERE FMM.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and FMM.IS_NAVBAR=1 AND (MID.IS_DENIED is null or MID.IS_DENIED=0) ORDER BY VISIBLE DESC, MENU_ORDER ASC ";
            // Custom groups this user created for the object type. The group name is also selected
            // as its caption.
            sSQL[1] = "*,SELECT DISTINCT NAVBAR_ID, NAVBAR_GROUP_NAME ,NAVBAR_GROUP_NAME as NAVBAR_GROUP_CAPTION  FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND OBJECT_TYPE=" + iObjectConfigure.ToString();
            // Items flagged as denied in the fixed default login's layout. This result is later
            // copied into oDsDeniedList.
            sSQL[2] = "*,SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME,MENU_NAME AS NAVBAR_CONTROL_NAME,LOGIN_NAME,VISIBLE,SL_NO,MENU_ORDER\r\n                        from FORM_MENU_MSTR FMM INNER JOIN MENU_ITEM_DETAILS MID ON MID.MENU_ID = FMM.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and FMM.IS_NAVBAR=1 AND MID.IS_DENIED =1";
            i = oTools.GetData(oTools.Native, sSQL, ref oDsCustomDetails, ref sError);

            // A failed fetch is only reported, and loading carries on. The table-count checks
            // below then decide what survives.
            if (i <= 0)
                MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            // The user's own custom groups are copied now, because the fallback below may replace
            // oDsCustomDetails with the default login's results. The group list at the end then
            // still prefers this copy.
            if (oDsCustomDetails != null && oDsCustomDetails.Tables.Count > 1 && oDsCustomDetails.Tables[1].Rows.Count > 0)
            {
                oDtCustomNavBar = oDsCustomDetails.Tables[1].Copy();
            }           

            if (oDsCustomDetails != null && oDsCustomDetails.Tables.Count>0 && oDsCustomDetails.Tables[0].Rows.Count > 0)
            {
                // The first row's MENU_ID is taken as the user's master id. OK and Reset then work
                // against that row.
                iCustomId = Convert.ToInt32(oDsCustomDetails.Tables[0].Rows[0]["MENU_ID"].ToString());
            }
            else
            {
                // The user has no saved items, so the same three queries run for the fixed default
                // login. The grid shows the default layout, and iCustomId stays 0, so OK will
                // insert a new master row for this user.
                sSQL[0] = "*,SELECT MID.MENU_ID , NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME,MENU_NAME AS NAVBAR_CONTROL_NAME,LOGIN_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED\r\n                        from FORM_MENU_MSTR FMM INNER JOIN MENU_ITEM_DETAILS MID ON MID.MENU_ID = FMM.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and FMM.IS_NAVBAR=1 AND (MID.IS_DENIED is null or MID.IS_DENIED=0) ORDER BY VISIBLE DESC, MENU_ORDER ASC ";
                sSQL[1] = "*,SELECT DISTINCT NAVBAR_ID, NAVBAR_GROUP_NAME ,NAVBAR_GROUP_NAME as NAVBAR_GROUP_CAPTION  FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME='WRENCH' AND OBJECT_TYPE=" + iObjectConfigure.ToString();
                sSQL[2] = "*,SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME,MENU_NAME AS NAVBAR_CONTROL_NAME,LOGIN_NAME,VISIBLE,SL_NO,MENU_ORDER\r\n                        from FORM_MENU_MSTR FMM INNER JOIN MENU_ITEM_DETAILS MID ON MID.MENU_ID = FMM.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and FMM.IS_NAVBAR=1 AND MID.IS_DENIED =1";
                i = oTools.GetData(oTools.Native, sSQL, ref oDsCustomDetails, ref sError);
                if (oDsCustomDetails != null && oDsCustomDetails.Tables.Count > 0 && oDsCustomDetails.Tables[0].Rows.Count > 0)
                {
                    // A default master exists. Because iCustomId is still 0, saving from the
                    // Default tab would also apply that layout to the live navbar.
                    iCustomIdDefault = Convert.ToInt32(oDsCustomDetails.Tables[0].Rows[0]["MENU_ID"].ToString());
                }
            }

            // Table 2 exists only when GetData returned all three results. A short result skips
            // the denied list.
            if (oDsCustomDetails.Tables.Count > 2)
            {
                if (oDsCustomDetails.Tables[2].Rows.Count > 0)
                {
                    // Copy gives a table that no DataSet owns; a table that still belonged to
                    // oDsCustomDetails could not be added to another set.
                    DataTable dt = oDsCustomDetails.Tables[2].Copy();

                    if (oDsDeniedList != null && oDsDeniedList.Tables.Count > 0)
                    {
                        // A table with the same name from an earlier load is removed first,
                        // because DataTableCollection.Add throws on a duplicate name when the tab
                        // is reloaded or reset.
                        if (oDsDeniedList.Tables.Contains(dt.TableName))
                            oDsDeniedList.Tables.Remove(dt.TableName);
                    }

                    oDsDeniedList.Tables.Add(dt);                    
                }
            }

            string sControlName = string.Empty;
            string sControlNameOriginal = string.Empty;
            string sMenuItemName = string.Empty;
            int iVisible = 0;
            int iMenuOrder = -1;
            
            // Reads Tables[0] without a count check, so a fetch that returned no tables throws
            // here. The exception ends in the caller's handler.
            for (int i1 = 0; i1 < oDsCustomDetails.Tables[0].Rows.Count; i1++)
            {
                iVisible = 0;
                iMenuOrder = -1;
                sControlName = oDsCustomDetails.Tables[0].Rows[i1]["NAVBAR_GROUP_NAME"].ToString();
                sControlNameOriginal = oDsCustomDetails.Tables[0].Rows[i1]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString();
                sMenuItemName = oDsCustomDetails.Tables[0].Rows[i1]["MENU_ITEM_NAME"].ToString();
                // TryParse writes 0 whenever the text is not a number; a DBNull cell gives empty
                // text. A row with no VISIBLE value therefore loads as hidden, and one with no
                // MENU_ORDER as 0.
                Int32.TryParse(oDsCustomDetails.Tables[0].Rows[i1]["VISIBLE"].ToString(), out iVisible);
                Int32.TryParse(oDsCustomDetails.Tables[0].Rows[i1]["MENU_ORDER"].ToString(), out iMenuOrder);
                
                // A saved row whose group or item no longer exists on the live navbar is skipped.
                // Because a save rewrites all rows from this table, such stale entries are dropped
                // at the next OK.
                if (nbiControl.Groups[sControlName] != null && nbiControl.Items[sMenuItemName] != null)
                {
                    #region for the operations grid
                    // The positional values must follow CreateDataSet's column order. The caption
                    // comes from the live group, MENU_ORDER goes into SL_NO, and the eighth value,
                    // IS_DENIED, is left null.
                    oDsOperations.Tables[0].Rows.Add(new object[] {  sControlName,
                                                                nbiControl.Groups[sControlName].Caption,sControlNameOriginal,
                                                                sMenuItemName,
                                                                nbiControl.Items[sMenuItemName].Caption,
                                                                iVisible,
                                                                iMenuOrder});

                    #endregion
                }
            }

            // Cleared first so a reload does not repeat entries.
            rpiCombo.Items.Clear();
            // Distinct over a LINQ query is deferred. lstDistinct is re-evaluated against
            // Tables[0] each time it is enumerated, including by the Contains checks further down.
            IEnumerable<string> lstDistinct = (from row in oDsCustomDetails.Tables[0].AsEnumerable()
                                               select row.Field<string>("NAVBAR_GROUP_NAME")).Distinct();

            // This first entry is the marker text that rpiCombo_SelectedIndexChanged compares
            // literally to open the group editor, so both strings must stay identical.
            rpiCombo.Items.Add("------New Group------");
            int iVisible1 = 0;
            foreach (var lstDistinct1 in lstDistinct)
            {
                iVisible1 = 0;
                if (nbiControl.Groups[lstDistinct1] != null)
                {
                    #region for the operation category            
                    // Groups used by the loaded items become category rows with IS_CUSTOM_NAVGROUP
                    // 0 and no id. The combo shows the caption, and a later selection maps that
                    // caption back to the group name through this table.
                    oDsOperationCate.Tables[0].Rows.Add(new object[] { lstDistinct1, nbiControl.Groups[lstDistinct1].Caption, iVisible1, 0 });
                    rpiCombo.Items.Add(nbiControl.Groups[lstDistinct1].Caption);
                    #endregion            
                }
            }

            // The user's own custom groups, copied earlier, take precedence. Without them,
            // Tables[1] is used, which after the fallback holds the default login's groups. In
            // both branches, a group already used by an item is skipped so it is not listed twice.
            if (oDtCustomNavBar != null && oDtCustomNavBar.Rows.Count > 0)
            {
                for (int iCustomCount = 0; iCustomCount < oDtCustomNavBar.Rows.Count; iCustomCount++)
                {
                    if (lstDistinct.Contains(oDtCustomNavBar.Rows[iCustomCount]["NAVBAR_GROUP_NAME"].ToString()))
                        continue;

                    // A custom group uses its name as caption too, is flagged 1, and keeps its
                    // NAVBAR_ID. Convert.ToInt32 throws if that id is empty.
                    oDsOperationCate.Tables[0].Rows.Add(
                    new object[] { 
                        oDtCustomNavBar.Rows[iCustomCount]["NAVBAR_GROUP_NAME"].ToString(),
                        oDtCustomNavBar.Rows[iCustomCount]["NAVBAR_GROUP_NAME"].ToString(),
                        1,
                        Convert.ToInt32(oDtCustomNavBar.Rows[iCustomCount]["NAVBAR_ID"].ToString())
                    });

                    rpiCombo.Items.Add(oDtCustomNavBar.Rows[iCustomCount]["NAVBAR_GROUP_NAME"].ToString());
                }                
            }
            else
            { 
                for (int iCustCount = 0; iCustCount < oDsCustomDetails.Tables[1].Rows.Count ; iCustCount++)
                {
                    if (lstDistinct.Contains(oDsCustomDetails.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString()))
                        continue;

                    oDsOperationCate.Tables[0].Rows.Add(
                        new object[] { 
                        oDsCustomDetails.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString(),
                        oDsCustomDetails.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString(),
                        1,
                        Convert.ToInt32(oDsCustomDetails.Tables[1].Rows[iCustCount]["NAVBAR_ID"].ToString())
                    });

                    rpiCombo.Items.Add(oDsCustomDetails.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString());
                }
            }

            oDsOperations.AcceptChanges();
            oDsOperationCate.AcceptChanges();

            // The select-all box is ticked only when no row is hidden, and an empty table also
            // ticks it. Setting Checked raises chkAll_CheckedChanged, which writes 1 to rows that
            // are already 1.
            DataRow[] dRowTemp = oDsOperations.Tables[0].Select("VISIBLE=0");
            if (dRowTemp.Length == 0)
                chkAll.Checked = true;

            // Binding the newly built table replaces the previous one. Grid columns find their
            // data by FieldName, so the column names from CreateDataSet must match the designer's
            // FieldName values.
            grdOperations.DataSource = oDsOperations.Tables[0];
            iTabCustomiseLoaded = 1;
        }

        /// <summary>
        /// Load-state flags. iTabDefauktLoaded set to 1 stops the tab-change handler from reloading
        /// the Default tab; ResetNavbar reloads it directly.
        /// </summary>
        int iTabCustomiseLoaded = 0;
        int iTabDefauktLoaded = 0;

        /// <summary>
        /// Holds the GetAdminAccess result from Load; 1 means admin, and -1 is the value before
        /// Load runs.
        /// </summary>
        int iAdminAccess = -1;
        /// <summary>
        /// Loads the Default tab. If the fixed default login has saved rows, they are shown with
        /// their deny flags; otherwise the layout is built from the live navbar's groups and item
        /// links.
        /// </summary>
        private void GetGroupNItemForAdmin()
        {
            CreateDataSetForDefault();
            string[] sSQL = new string[3]; string sError = string.Empty; int i = 0;
            // Unlike the user query, this one keeps denied items, so the admin can see them and
            // untick Deny.
            sSQL[0] = "*,SELECT MID.MENU_ID , NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME,MENU_NAME AS NAVBAR_CONTROL_NAME,LOGIN_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED\r\n                        from FORM_MENU_MSTR FMM INNER JOIN MENU_ITEM_DETAILS MID ON MID.MENU_ID = FMM.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and FMM.IS_NAVBAR=1 ORDER BY VISIBLE DESC, MENU_ORDER ASC ";
            sSQL[1] = "*,SELECT NAVBAR_ID, NAVBAR_GROUP_NAME ,NAVBAR_GROUP_NAME as NAVBAR_GROUP_CAPTION  FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME='WRENCH' AND OBJECT_TYPE=" + iObjectConfigure.ToString();
            sSQL[2] = "*,SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME,MENU_NAME AS NAVBAR_CONTROL_NAME,LOGIN_NAME,VISIBLE,SL_NO,MENU_ORDER\r\n                        from FORM_MENU_MSTR FMM INNER JOIN MENU_ITEM_DETAILS MID ON MID.MENU_ID = FMM.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and FMM.IS_NAVBAR=1 AND MID.IS_DENIED =1";

            i = oTools.GetData(oTools.Native, sSQL, ref oDsCustomDetailsDefault, ref sError);
            if (i <= 0)
                MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Overwrites any id found by GetGroupNItem's fallback whenever this query returns
            // rows.
            if (oDsCustomDetailsDefault != null && oDsCustomDetailsDefault.Tables.Count > 0 && oDsCustomDetailsDefault.Tables[0].Rows.Count > 0)
            {
                iCustomIdDefault = Convert.ToInt32(oDsCustomDetailsDefault.Tables[0].Rows[0]["MENU_ID"].ToString());
            }

            rpiDefaultCombo.Items.Clear();
            if (iCustomIdDefault > 0)
            {
                #region  for the default factory settings
                int iVisible = 0, iMenuOrder = -1; string sControlName = string.Empty, sControlNameOriginal = string.Empty, sMenuItemName = string.Empty;
                for (int i1 = 0; i1 < oDsCustomDetailsDefault.Tables[0].Rows.Count; i1++)
                {
                    iVisible = 0;
                    // The variable named iVisible carries the row's IS_DENIED value here. It
                    // becomes the eighth value, the IS_DENIED column, below.
                    Int32.TryParse(oDsCustomDetailsDefault.Tables[0].Rows[i1]["IS_DENIED"].ToString(), out iVisible);
                    sControlName = oDsCustomDetailsDefault.Tables[0].Rows[i1]["NAVBAR_GROUP_NAME"].ToString();
                    sControlNameOriginal = oDsCustomDetailsDefault.Tables[0].Rows[i1]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString();
                    sMenuItemName = oDsCustomDetailsDefault.Tables[0].Rows[i1]["MENU_ITEM_NAME"].ToString();

                    if (nbiControl.Groups[sControlName] != null && nbiControl.Items[sMenuItemName] != null)
                    {
                        #region for the operations grid
                        // VISIBLE and MENU_ORDER go through Convert.ToInt32 on their text, so a
                        // null in either becomes an empty string, which throws and ends the load.
                        // The tab-change handler swallows that exception.
                        oDsOperationsDefault.Tables[0].Rows.Add(new object[] { sControlName,
                                                                nbiControl.Groups[sControlName].Caption,sControlNameOriginal,
                                                                sMenuItemName,
                                                                nbiControl.Items[sMenuItemName].Caption,
                                                                Convert.ToInt32(oDsCustomDetailsDefault.Tables[0].Rows[i1]["VISIBLE"].ToString()),
                                                                Convert.ToInt32(oDsCustomDetailsDefault.Tables[0].Rows[i1]["MENU_ORDER"].ToString()),iVisible });
                        #endregion
                    }
                }
                // Deferred like the Customise version, so the Contains calls below enumerate
                // Tables[0] again.
                var lstDistinct = (from row in oDsCustomDetailsDefault.Tables[0].AsEnumerable()
                                   select row.Field<string>("NAVBAR_GROUP_NAME")).Distinct();

                rpiDefaultCombo.Items.Add("------New Group------");
                int iVisible1 = 0;
                foreach (var lstDistinct1 in lstDistinct)
                {
                    iVisible1 = 0;
                    if (nbiControl.Groups[lstDistinct1] != null)
                    {
                        #region for the operation category            
                        oDsOperationDefaultCate.Tables[0].Rows.Add(new object[] { lstDistinct1, nbiControl.Groups[lstDistinct1].Caption, iVisible1, 0 });
                        rpiDefaultCombo.Items.Add(nbiControl.Groups[lstDistinct1].Caption);
                        #endregion            
                    }
                }
                // Only the default login's custom groups are listed here. There is no separate
                // copy as in GetGroupNItem, because this query never switches login.
                for (int iCustCount = 0; iCustCount < oDsCustomDetailsDefault.Tables[1].Rows.Count; iCustCount++)
                {
                    if (lstDistinct.Contains(oDsCustomDetailsDefault.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString()))
                        continue;

                    oDsOperationDefaultCate.Tables[0].Rows.Add(
                        new object[] { 
                        oDsCustomDetailsDefault.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString(),
                        oDsCustomDetailsDefault.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString(),
                        1,
                        Convert.ToInt32(oDsCustomDetailsDefault.Tables[1].Rows[iCustCount]["NAVBAR_ID"].ToString())
                    });

                    rpiDefaultCombo.Items.Add(oDsCustomDetailsDefault.Tables[1].Rows[iCustCount]["NAVBAR_GROUP_NAME"].ToString());
                }

                oDsOperationsDefault.AcceptChanges();
                oDsOperationDefaultCate.AcceptChanges();
                #endregion
            }
            else
            {
                #region Default settings
                // iVisible is a running counter across all groups and is written as SL_NO. For
                // example, groups with 2 and 3 items give SL_NO 0, 1, then 2, 3, 4. Every item
                // starts visible.
                int iMenuId = 0, iVisible = 0;
                for (iMenuId = 0; iMenuId < nbiControl.Groups.Count; iMenuId++)
                {
                    // The group captioned Configure Operations is left out, so its items never
                    // appear in the default grid.
                    if (nbiControl.Groups[iMenuId].Caption == "Configure Operations")
                        continue;

                    // Only name and caption are given; both flag columns stay null.
                    oDsOperationDefaultCate.Tables[0].Rows.Add(new object[] { nbiControl.Groups[iMenuId].Name, nbiControl.Groups[iMenuId].Caption });
                    if (nbiControl.Groups[iMenuId].ItemLinks.Count > 0)
                    {
                        for (int i2 = 0; i2 < nbiControl.Groups[iMenuId].ItemLinks.Count; i2++)
                        {
                            // NAVBAR_GROUP_NAME_ORIGINAL is set to the group the item is in now,
                            // which later gives removed custom groups a place to return items to.
                            oDsOperationsDefault.Tables[0].Rows.Add(new object[] {  nbiControl.Groups[iMenuId].Name,
                                                                nbiControl.Groups[iMenuId].Caption,
                                                                nbiControl.Groups[iMenuId].Name,
                                                                nbiControl.Groups[iMenuId].ItemLinks[i2].ItemName,
                                                                nbiControl.Groups[iMenuId].ItemLinks[i2].Caption,1,
                                                                iVisible});
                            iVisible++;
                        }
                    }
                    rpiDefaultCombo.Items.Add(nbiControl.Groups[iMenuId].Caption);
                }
                #endregion
            }

            // Same rule as the Customise tab: ticked when no row is hidden. Setting it raises
            // chkDefaultAll_CheckedChanged.
            DataRow[] dRowTemp = oDsOperationsDefault.Tables[0].Select("VISIBLE=0");
            if (dRowTemp.Length == 0)
                chkDefaultAll.Checked = true;

            grdFactory.DataSource = oDsOperationsDefault.Tables[0];
            // From here on, switching back to the Default tab keeps the in-memory edits instead of
            // reloading.
            iTabDefauktLoaded = 1;
        }

        /// <summary>
        /// This function will generate the Dataset
        /// </summary>
        private void CreateDataSet()
        {
            // Fresh DataSets on every call. The grid keeps showing the old table until
            // GetGroupNItem rebinds it.
            oDsOperationCate = new DataSet();
            oDsOperations = new DataSet();
            oDsOperationCate.Tables.Add();
            oDsOperations.Tables.Add();
            ////oDsCategoryType & oDsOperationType
            oDsOperationCate.Tables[0].Columns.Add("NAVBAR_GROUP_NAME", typeof(string));
            oDsOperationCate.Tables[0].Columns.Add("NAVBAR_GROUP_CAPTION", typeof(string));
            // IS_CUSTOM_NAVGROUP is 1 for groups read from NAVBAR_GROUP_CUSTOMISATION and 0
            // otherwise, and IS_NAVGROUP_ID holds their NAVBAR_ID.
            oDsOperationCate.Tables[0].Columns.Add("IS_CUSTOM_NAVGROUP", typeof(int));
            oDsOperationCate.Tables[0].Columns.Add("IS_NAVGROUP_ID", typeof(int));


            //  oDsOperations
            oDsOperations.Tables[0].Columns.Add("NAVBAR_GROUP_NAME", typeof(string));
            // Rows are added with positional object arrays, so inserting or reordering columns
            // here changes what every Rows.Add call writes.
            oDsOperations.Tables[0].Columns.Add("NAVBAR_GROUP_CAPTION", typeof(string));
            oDsOperations.Tables[0].Columns.Add("NAVBAR_GROUP_NAME_ORIGINAL", typeof(string));
            oDsOperations.Tables[0].Columns.Add("MENU_ITEM_NAME", typeof(string));            
            oDsOperations.Tables[0].Columns.Add("OP_ITEM_CAPTION", typeof(string));
            oDsOperations.Tables[0].Columns.Add("VISIBLE", typeof(int));
            // SL_NO carries the MENU_ORDER read at load and is saved back as SL_NO, while the
            // saved MENU_ORDER is the row's current position.
            oDsOperations.Tables[0].Columns.Add("SL_NO", typeof(int));
            oDsOperations.Tables[0].Columns.Add("IS_DENIED", typeof(int));
            oDsOperations.AcceptChanges();
            oDsOperationCate.AcceptChanges();
        }


        private void CreateDataSetForDefault()
        {
            // Same schema as CreateDataSet, which lets the move, select-all and save code treat
            // both tabs' tables alike.
            oDsOperationDefaultCate= new DataSet();
            oDsOperationsDefault= new DataSet();
            oDsOperationDefaultCate.Tables.Add();
            oDsOperationsDefault.Tables.Add();

            //##oDsOperationDefaultCate & oDsOperationsDefaultType
            oDsOperationDefaultCate.Tables[0].Columns.Add("NAVBAR_GROUP_NAME", typeof(string));
            oDsOperationDefaultCate.Tables[0].Columns.Add("NAVBAR_GROUP_CAPTION", typeof(string));
            oDsOperationDefaultCate.Tables[0].Columns.Add("IS_CUSTOM_NAVGROUP", typeof(int));
            oDsOperationDefaultCate.Tables[0].Columns.Add("IS_NAVGROUP_ID", typeof(int));

            //  oDsOperationsDefault
            oDsOperationsDefault.Tables[0].Columns.Add("NAVBAR_GROUP_NAME", typeof(string));
            oDsOperationsDefault.Tables[0].Columns.Add("NAVBAR_GROUP_CAPTION", typeof(string));
            oDsOperationsDefault.Tables[0].Columns.Add("NAVBAR_GROUP_NAME_ORIGINAL", typeof(string));
            oDsOperationsDefault.Tables[0].Columns.Add("MENU_ITEM_NAME", typeof(string));            
            oDsOperationsDefault.Tables[0].Columns.Add("OP_ITEM_CAPTION", typeof(string));
            oDsOperationsDefault.Tables[0].Columns.Add("VISIBLE", typeof(int));
            oDsOperationsDefault.Tables[0].Columns.Add("SL_NO", typeof(int));
            oDsOperationsDefault.Tables[0].Columns.Add("IS_DENIED", typeof(int));
            

            oDsOperationsDefault.AcceptChanges();
            oDsOperationDefaultCate.AcceptChanges();          
        }

        /// <summary>
        /// chkAll check changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Loops over the table, not the grid view, so rows hidden by the auto filter row
                // change as well.
                if (chkAll.Checked)
                {
                    for (int i = 0; i < oDsOperations.Tables[0].Rows.Count; i++)
                    {
                        oDsOperations.Tables[0].Rows[i]["VISIBLE"] = 1;
                    }
                }
                else
                {
                    for (int i = 0; i < oDsOperations.Tables[0].Rows.Count; i++)
                    {
                        oDsOperations.Tables[0].Rows[i]["VISIBLE"] = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Ok button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            int i = 0; string sError = string.Empty;
            // Stays 0 unless the user has no master row yet, in which case InsertUpdateData first
            // creates one.
            int isInsert = 0;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            DataSet oDs = new DataSet(); int iMenuId = 0;

            string[] sSQL = new string[1];
            try
            {
                // The active tab decides which tables are saved, and it is matched by the page's
                // Name string.
                if (tbNavbar.SelectedTab.Name == "tpCustomise")
                {
                    // Commits a cell still being edited, such as a just-clicked checkbox, into the
                    // table before it is read.
                    grvOperations.PostEditor();
                    // The user's master row is looked up again here, because iCustomId from load
                    // is 0 whenever the grid showed the default layout.
                    sSQL[0] = "*,SELECT  MENU_ID , FORM_NAME, MENU_NAME, PROJECT, LOGIN_NAME\r\n                                FROM FORM_MENU_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "'";
                    i = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sError);

                    if (oDs == null || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0)
                    {
                        // No master row was found: InsertUpdateData creates it with iMenuId 0 and
                        // reads back the new id.
                        isInsert = 1;
                        InsertUpdateData(isInsert, iMenuId);
                    }
                    else if ((oDs != null && oDs.Tables.Count > 0) || oDs.Tables[0].Rows.Count > 0)
                    {
                        // Existing master: its item rows are deleted and re-inserted from the
                        // grid.
                        iCustomId = Convert.ToInt32(oDs.Tables[0].Rows[0]["MENU_ID"].ToString());
                        InsertUpdateData(isInsert, iCustomId);
                    }
                }
                else if (tbNavbar.SelectedTab.Name == "tpFactorySetting")
                {
                    grvFactory.PostEditor();
                    // Neither load found a default master, so it is queried once more before one
                    // is created.
                    if (iCustomIdDefault == 0)
                    {
                        sSQL[0] = "*,SELECT MENU_ID from FORM_MENU_MSTR WHERE LOGIN_NAME='WRENCH' and MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' and FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and IS_NAVBAR=1";
                        i = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sError);
                        if (i > 0)
                        {
                            if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                            {
                                Int32.TryParse(oDs.Tables[0].Rows[0]["MENU_ID"].ToString(), out iCustomIdDefault);
                            }
                        }
                        // Still no default master row, so one is created before the item rows
                        // are written under its MENU_ID.
                        if (iCustomIdDefault == 0)
                        {
                            // GetNextID writes the next counter value into iCustomIdDefault, and
                            // the new master row for the fixed login is inserted at once under
                            // that id.
                            i = oTools.GetNextID("NEXT_MENU_ID", "SYS_COUNTERS", ref iCustomIdDefault, ref sError);
                            sSQL[0] = "INSERT INTO FORM_MENU_MSTR (MENU_ID, OBJECT, MENU_NAME, FORM_NAME, PROJECT, LOGIN_NAME,IS_NAVBAR)\r\n                                VALUES (" + iCustomIdDefault.ToString() + "," + iObjectConfigure.ToString() + ",N'" + oTools.CompileSQL(nbiControl.Name) + "',N'" + oTools.CompileSQL(sSelectedForm) + "',N'" + oTools.CompileSQL(sSelectedModule) + "','WRENCH',1)";
                            string[] sTempSQL = new string[1];
                            if (oTools.ExecuteSQL(oTools.Native, sSQL, ref sTempSQL, ref sError) <= 0)
                            {
                                // Reset to 0 so a later attempt looks for or creates the master
                                // again. The thrown message is shown by the catch below.
                                iCustomIdDefault = 0;
                                throw new Exception(sError);
                            }
                        }
                    }
                    // Passing 0 for isInsert makes InsertUpdateData delete the default item rows
                    // and re-insert them from grdFactory's table.
                    InsertUpdateData(0, iCustomIdDefault);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            // The form closes after the save attempt whether or not it succeeded. A failed save is
            // reported by a message box first.
            this.Close();
        }

        /// <summary>
        /// cancel button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written to the database here. Groups the group editor handlers added to
            // the live navbar remain in it.
            this.Close();
        }

        /// <summary>
        /// Reset button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetNavbar();
        }

        /// <summary>
        /// reset the navbar
        /// </summary>
        private void ResetNavbar()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            string sError = string.Empty; string[] sSQL = new string[3]; string[] sTempSQL = new string[3];
            try
            {
                #region Clear functionality
                // Choosing Cancel leaves everything unchanged.
                if (System.Windows.Forms.MessageBox.Show("Do you want to reset the operations menu?", oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    return;

                if(tbNavbar.SelectedTab.Name=="tpCustomise")
                {
                    // With a saved user layout, one batch deletes its item rows, the master row
                    // for this login, and the user's custom groups for the object type.
                    if (iCustomId > 0)
                    {
                        sSQL[0] = "DELETE FROM MENU_ITEM_DETAILS WHERE MENU_ID=" + iCustomId.ToString();
                        sSQL[1] = "DELETE FROM FORM_MENU_MSTR WHERE MENU_ID=" + iCustomId.ToString() + " AND LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                        sSQL[2] = "DELETE FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND OBJECT_TYPE=" + iObjectConfigure.ToString();
                        if (oTools.ExecuteSQL(oTools.Native, sSQL, ref sTempSQL, ref sError) <= 0)
                            System.Windows.Forms.MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);                       
                    }
                    else
                    {
                        // With no saved layout, only the user's custom groups are cleared, and the
                        // result is not checked.
                        sError = string.Empty;
                        sSQL = new string[1];
                        sTempSQL = new string[1];
                        sSQL[0] = "DELETE FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND OBJECT_TYPE=" + iObjectConfigure.ToString();
                        oTools.ExecuteSQL(oTools.Native, sSQL, ref sTempSQL, ref sError);
                    }

                    // iCustomId is set to 0 so the next OK inserts a new master. Unticking chkAll
                    // writes 0 into the old table just before GetGroupNItem replaces it. The live
                    // navbar is not rebound here.
                    iCustomId = 0;
                    chkAll.Checked = false;
                    rpiCombo.Items.Clear();
                    GetGroupNItem();
                }
                else if (tbNavbar.SelectedTab.Name == "tpFactorySetting")
                {
                    // The default layout is reset only when a default master row is known.
                    if (iCustomIdDefault > 0)
                    {
                        sError = string.Empty;
                        sSQL = new string[1];
                        sTempSQL = new string[1];
                        // This update has no form, login or MENU_ID condition, so it makes visible
                        // and un-denies every denied item row under any navbar master.
                        sSQL[0] = "UPDATE  MENU_ITEM_DETAILS set VISIBLE=1 ,IS_DENIED=0 \r\n                                FROM FORM_MENU_MSTR FMM INNER JOIN  MENU_ITEM_DETAILS MID ON FMM.MENU_ID=MID.MENU_ID WHERE FMM.IS_NAVBAR=1 AND IS_DENIED=1 ";
                        if (oTools.ExecuteSQL(oTools.Native, sSQL, ref sTempSQL, ref sError) <= 0)
                            MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        // Ticking chkDefaultAll writes VISIBLE 1 into the current default table
                        // before it is rebuilt.
                        chkDefaultAll.Checked = true;
                        rpiDefaultCombo.Items.Clear();

                        // The rows are rewritten from the XML layout first, and
                        // GetGroupNItemForAdmin then reloads the grid from those new rows.
                        ResetNavbarAdmin();

                        GetGroupNItemForAdmin();
                    }
                }

                // Shown whenever no exception escaped, including after a failed statement reported
                // above.
                MessageBox.Show(MsgManager.GetMessage("M_7688"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void ResetNavbarAdmin()
        {
            try
            {
                // A detached NavBarControl restored from sControlPath, so the rebuilt default
                // follows the XML layout rather than the live navbar's current groups.
                NavBarControl nbTemp = new NavBarControl();

                nbTemp.RestoreFromXml(sControlPath);
                List<string> lstSQL = new List<string>();
                // Default item rows and the fixed login's custom groups are deleted. The master
                // row is kept, so iCustomIdDefault stays valid for the inserts below.
                lstSQL.Add("DELETE FROM MENU_ITEM_DETAILS WHERE MENU_ID=" + iCustomIdDefault.ToString());                
                lstSQL.Add("DELETE FROM NAVBAR_GROUP_CUSTOMISATION WHERE LOGIN_NAME='WRENCH' AND OBJECT_TYPE=" + iObjectConfigure.ToString());

                int i = 0;
                rpiDefaultCombo.Items.Clear();
                rpiDefaultCombo.Items.Add("------New Group------");
                for (int iCount = 0; iCount < nbTemp.Groups.Count; iCount++)
                {
                    if (nbTemp.Groups[iCount].Caption == "Configure Operations")
                        continue;                    

                    if (nbTemp.Groups[iCount].ItemLinks.Count > 0)
                    {
                        for (int iSubCount = 0; iSubCount < nbTemp.Groups[iCount].ItemLinks.Count; iSubCount++)
                        {
                            // Each item link becomes a visible, not denied row, and i is used for
                            // both SL_NO and MENU_ORDER across groups. For example, a first group
                            // of 3 items gets 0, 1, 2, and the next group starts at 3.
                            lstSQL.Add("INSERT INTO MENU_ITEM_DETAILS (MENU_ID, NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,SL_NO,MENU_ORDER,IS_DENIED)\r\n                                VALUES (" + iCustomIdDefault.ToString() + ",N'" + oTools.CompileSQL(nbTemp.Groups[iCount].Name) + "',N'" + oTools.CompileSQL(nbTemp.Groups[iCount].Name) + "',N'" + oTools.CompileSQL(nbTemp.Groups[iCount].ItemLinks[iSubCount].ItemName) + "'," + 1.ToString() + "," + i.ToString() + "," + i.ToString() + "," + 0.ToString() + ")");
                            i++;
                        }
                    }                     
                    rpiDefaultCombo.Items.Add(nbiControl.Groups[iCount].Caption);
                }

                string[] sSQL = new string[lstSQL.Count];
                string[] sTempSQL = new string[lstSQL.Count];
                // ToArray replaces the array allocated just above. sTempSQL keeps the matching
                // length for ExecuteSQL.
                sSQL = lstSQL.ToArray();
                int iTemp = 0;
                string sError = string.Empty;
                iTemp = oTools.ExecuteSQL(oTools.Native, sSQL, ref sTempSQL, ref sError);
                if (iTemp <= 0)
                    MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            {
                
            }
        }

        private void rpiCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                bool isNew = false;
                string sNavbarGroupName = string.Empty;
                // The sender is the grid's in-place ComboBoxEdit. A null SelectedItem throws, and
                // the outer catch shows the error.
                string sValue = ((sender as DevExpress.XtraEditors.ComboBoxEdit).SelectedItem).ToString();
                DataTable dtGroupDetails = new DataTable();
                DataSet ds = new DataSet();
                if (sValue == "------New Group------")
                {
                    // The editor works on a copy of the custom group table plus an IS_NEW column.
                    // Rows returned with IS_NEW=1 are added as new groups, rows with IS_NEW=2 are
                    // applied as renames matched by NAVBAR_ID, and RemovedNavbarGroupIds lists
                    // deleted groups.
                    dtGroupDetails = oDsCustomDetails.Tables[1].Copy();
                    ds.Tables.Add(dtGroupDetails);
                    ds.Tables[0].Columns.Add("IS_NEW", typeof(int));
                    ds.AcceptChanges();

                    frmCustomNavBar oNavBar = new frmCustomNavBar(ref oTools,nbiControl, sSelectedForm, sSelectedModule,iObjectConfigure);

                    oNavBar.iObjectType = iObjectConfigure;
                    oNavBar.oDs_GroupDetails = ds;

                    oNavBar.iMenuId = iCustomId;
                    oNavBar.ShowDialog();
                    ds = oNavBar.oDs_GroupDetails;
                    List<int> lstNavbarIds = oNavBar.RemovedNavbarGroupIds;

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataRow[] drTemp = ds.Tables[0].Select("IS_NEW=1");
                        if (drTemp.Length > 0)
                        {
                            isNew = true;
                            DataRow drRow;
                            for (int cnt = 0; cnt < drTemp.Length; cnt++)
                            {
                                // New groups are appended to the custom group table, the combo and
                                // the category table. The category flag here is 0, while load
                                // marks custom groups 1.
                                drRow = oDsCustomDetails.Tables[1].NewRow();
                                drRow["NAVBAR_GROUP_NAME"] = drTemp[cnt]["NAVBAR_GROUP_NAME"];
                                drRow["NAVBAR_GROUP_CAPTION"] = drTemp[cnt]["NAVBAR_GROUP_CAPTION"];
                                drRow["NAVBAR_ID"] = drTemp[cnt]["NAVBAR_ID"];
                                oDsCustomDetails.Tables[1].Rows.Add(drRow);

                                rpiCombo.Items.Add(drTemp[cnt]["NAVBAR_GROUP_NAME"]);
                                oDsOperationCate.Tables[0].Rows.Add(new object[] { drTemp[cnt]["NAVBAR_GROUP_NAME"], drTemp[cnt]["NAVBAR_GROUP_NAME"], 0, drTemp[cnt]["NAVBAR_ID"] });
                            }
                            oDsCustomDetails.AcceptChanges();
                        }

                        //oDs_GroupDetails
                        drTemp = ds.Tables[0].Select("IS_NEW=2");
                        if (drTemp.Length > 0)
                        {
                            isNew = true;
                            string strNavbarGroupName = string.Empty;
                            for (int cnt = 0; cnt < drTemp.Length; cnt++)
                            {
                                DataRow[] drTempArray = oDsCustomDetails.Tables[1].Select("NAVBAR_ID=" + drTemp[cnt]["NAVBAR_ID"]?.ToString());

                                if (drTempArray.Length > 0)
                                {                                    
                                    strNavbarGroupName = drTempArray[0]["NAVBAR_GROUP_NAME"].ToString();
                                    // The old name is removed from the combo before the row is
                                    // renamed. The custom group row takes the new name as both
                                    // name and caption.
                                    rpiCombo.Items.Remove(drTempArray[0]["NAVBAR_GROUP_NAME"].ToString());
                                    drTempArray[0]["NAVBAR_GROUP_NAME"] = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                    drTempArray[0]["NAVBAR_GROUP_CAPTION"] = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                    rpiCombo.Items.Add(drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString());
                                }

                                oDsCustomDetails.AcceptChanges(); //added becoz of the rpiCombo.Items.Remove(dr_Temp[0]["NAVBAR_GROUP_NAME"].ToString());
                                // Grid rows under the old name move to the new one. Their caption
                                // comes from the editor's NAVBAR_GROUP_CAPTION, and the grid is
                                // refreshed to show it.
                                drTempArray = oDsOperations.Tables[0].Select("NAVBAR_GROUP_NAME='" + oTools.CompileSQL(strNavbarGroupName) + "'");
                                if (drTempArray.Length > 0)
                                {
                                    for (int iCount = 0; iCount < drTempArray.Length; iCount++)
                                    {
                                        drTempArray[iCount]["NAVBAR_GROUP_NAME"] = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                        drTempArray[iCount]["NAVBAR_GROUP_CAPTION"] = drTemp[cnt]["NAVBAR_GROUP_CAPTION"].ToString();
                                    }
                                    oDsOperations.AcceptChanges();
                                    grdOperations.RefreshDataSource();
                                }


                                // Adds a live navbar group named after the new name. Without it,
                                // GetGroupNItem's Groups[name] check would skip these rows at the
                                // next load. The old group is not removed here.
                                NavBarGroup nbgroup = new NavBarGroup();
                                nbgroup.Name = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                nbgroup.Caption = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                nbgroup.GroupStyle = NavBarGroupStyle.SmallIconsText;
                                nbiControl.Groups.Add(nbgroup);
                            }
                        }


                        #region added on 12 May 09 to remove custom navbar group
                        try
                        {
                            
                            // For each removed group, its grid rows return to
                            // NAVBAR_GROUP_NAME_ORIGINAL with that group's live caption, and the
                            // group row leaves the combo and the custom group table.
                            if (lstNavbarIds != null && lstNavbarIds.Count > 0)
                            {
                                isNew = true;
                                DataTable dtOperations = (DataTable)grdOperations.DataSource;
                                if (dtOperations != null && dtOperations.Rows.Count > 0)
                                {
                                    int iNavbarId = -1;
                                    string strNavbarGroupName = string.Empty;
                                    DataRow[] drtemp = null;

                                    for (int iCount = 0; iCount < lstNavbarIds.Count; iCount++)
                                    {
                                        iNavbarId = Convert.ToInt32(lstNavbarIds[iCount]);
                                        DataRow[] drTempArray = oDsCustomDetails.Tables[1].Select("NAVBAR_ID=" + iNavbarId.ToString());
                                        if (drTempArray != null && drTempArray.Length > 0)
                                        {
                                            strNavbarGroupName = drTempArray[0]["NAVBAR_GROUP_NAME"].ToString();
                                            drtemp = dtOperations.Select("NAVBAR_GROUP_NAME = '" + oTools.CompileSQL(strNavbarGroupName) + "'");

                                            if (drtemp != null && drtemp.Length > 0)
                                            {
                                                for (int iCount1 = 0; iCount1 < drtemp.Length; iCount1++)
                                                {
                                                    drtemp[iCount1]["NAVBAR_GROUP_NAME"] = drtemp[iCount1]["NAVBAR_GROUP_NAME_ORIGINAL"];
                                                    // If the original group is missing from the live
                                                    // navbar, Groups[...] is null and this throws. The
                                                    // outer catch logs the error and stops processing
                                                    // the remaining ids.
                                                    drtemp[iCount1]["NAVBAR_GROUP_CAPTION"] = nbiControl.Groups[drtemp[iCount1]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString()].Caption;
                                                    drtemp[iCount1].AcceptChanges();
                                                    dtOperations.AcceptChanges();
                                                }
                                            }

                                            try
                                            {
                                                if (rpiCombo.Items.Count > 0)
                                                {
                                                    if (rpiCombo.Items.IndexOf(strNavbarGroupName) >= 0)
                                                        rpiCombo.Items.Remove(strNavbarGroupName);
                                                }

                                                // Delete followed by AcceptChanges removes the row
                                                // from the table outright rather than leaving a
                                                // deleted-state row for Select to skip.
                                                drTempArray[0].Delete();
                                                oDsCustomDetails.AcceptChanges();
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }                                    
                                }
                                // Rebinding the same table and refreshing makes the grid redraw
                                // the changed group values.
                                grdOperations.DataSource =dtOperations;
                                grdOperations.RefreshDataSource();
                            }                            
                        }
                        catch (Exception ex1)
                        {
                            try
                            {
                                // Failures while removing groups are only logged, not shown.
                                oTools.ErrorLog(ex1.ToString(), ex1.Message, "rpiCombo_SelectedIndexChanged", this.Name, "Utilities");
                            }
                            catch
                            {
                            }
                        }
                        #endregion
                        // isNew stays false when the editor added, renamed and removed nothing.
                        // The focused row's group name is then set back to its non-empty original
                        // value.
                        if (!isNew)
                        {                            
                            if (sValue == "------New Group------")
                            {
                                int iFocusedRow = grvOperations.FocusedRowHandle;
                                DataRow dRow = grvOperations.GetDataRow(iFocusedRow);
                                if (dRow == null)
                                    return;

                                string strTemp = dRow["NAVBAR_GROUP_NAME_ORIGINAL"].ToString();
                                if(strTemp.Length > 0)
                                    grvOperations.SetFocusedRowCellValue("NAVBAR_GROUP_NAME", dRow["NAVBAR_GROUP_NAME_ORIGINAL"]);

                                grvOperations.PostEditor();
                                grdOperations.RefreshDataSource();
                            }
                        }
                    }
                }
                else
                {
                    // Any other pick maps the chosen caption back to its group name through the
                    // category table. The first match wins if two groups share a caption, and
                    // nothing is set when none matches.
                    DataRow[] drTemp = oDsOperationCate.Tables[0].Select("NAVBAR_GROUP_CAPTION='" + oTools.CompileSQL(sValue) + "'");
                    if (drTemp.Length > 0)
                    {
                        grvOperations.SetFocusedRowCellValue("NAVBAR_GROUP_NAME", drTemp[0]["NAVBAR_GROUP_NAME"]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the active tab's table. isInsert 1 first creates the user's master row; isInsert 0
        /// deletes the item rows under iMenuId. The item inserts and deny updates then run as one
        /// ExecuteSQL batch, and BindToNavBar follows only if that batch succeeds.
        /// </summary>
        private void InsertUpdateData(int isInsert, int iMenuId)
        {
            int i = 0; string sError = string.Empty;
            string[] sSQL = new string[1];
            List<string> lst = new List<string>();
            string[] sTempSQL = new string[1];
            try
            {
                if (isInsert == 1)
                {
                    #region new form
                    // GetNextID writes the new id into iCustomId, and the master insert runs on
                    // its own before the item rows.
                    i = oTools.GetNextID("NEXT_MENU_ID", "SYS_COUNTERS", ref iCustomId, ref sError);
                    lst.Add("INSERT INTO FORM_MENU_MSTR (MENU_ID, OBJECT, MENU_NAME, FORM_NAME, PROJECT, LOGIN_NAME,IS_NAVBAR)\r\n                                VALUES (" + iCustomId.ToString() + "," + iObjectConfigure.ToString() + ",N'" + oTools.CompileSQL(nbiControl.Name) + "',N'" + oTools.CompileSQL(sSelectedForm) + "',N'" + oTools.CompileSQL(sSelectedModule) + "',N'" + oTools.CompileSQL(oTools.LoginName) + "',1)");

                    sSQL = new string[1];
                    sTempSQL = new string[1];
                    lst.CopyTo(sSQL);
                    i = oTools.ExecuteSQL(oTools.Native, sSQL, ref sTempSQL, ref sError);

                    if (i > 0)
                    {
                        // The id is read back by object, navbar, form and login, replacing the
                        // GetNextID value. If the insert failed, iMenuId stays 0.
                        sSQL[0] = "*,SELECT MENU_ID FROM FORM_MENU_MSTR WHERE OBJECT=" + iObjectConfigure.ToString() + " AND MENU_NAME=N'" + oTools.CompileSQL(nbiControl.Name) + "' AND FORM_NAME =N'" + oTools.CompileSQL(sSelectedForm) + "'  AND LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND IS_NAVBAR=1";
                        DataSet oDs = new DataSet();
                        i = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sError);
                        if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        {
                            if (!Int32.TryParse(oDs.Tables[0].Rows[0]["MENU_ID"].ToString(), out iMenuId))
                                throw new Exception("Failed to retrieve data.");
                        }
                    }
                    // The master insert has already run, so the list is emptied. Item rows then go
                    // under iMenuId, which iCustomId now mirrors.
                    lst.Clear();
                    iCustomId = iMenuId; 
                    #endregion
                }
                else if (isInsert == 0)
                {
                    #region Form already present            
                    // Deleting every item row before re-inserting makes the saved set match the
                    // grid table exactly, including rows dropped at load.
                    lst.Add("DELETE FROM MENU_ITEM_DETAILS WHERE MENU_ID=" + iMenuId.ToString());
                    #endregion
                }

                if(tbNavbar.SelectedTab.Name=="tpCustomise")
                {
                    #region for user navbar customisation
                    // MENU_ORDER is the row index, so after moving the third row up it is saved
                    // with MENU_ORDER 1. IS_DENIED is written as NULL, which the load query's
                    // null-or-0 filter accepts. A null VISIBLE or SL_NO makes Convert.ToInt32
                    // throw before anything is written.
                    for (int iCount = 0; iCount < oDsOperations.Tables[0].Rows.Count; iCount++)
                        {
                            lst.Add("INSERT INTO MENU_ITEM_DETAILS (MENU_ID, NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,SL_NO,MENU_ORDER,IS_DENIED)\r\n                                VALUES (" + iMenuId.ToString() + ",N'" + oTools.CompileSQL(oDsOperations.Tables[0].Rows[iCount]["NAVBAR_GROUP_NAME"].ToString()) + "',N'" + oTools.CompileSQL(oDsOperations.Tables[0].Rows[iCount]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString()) + "',N'" + oTools.CompileSQL(oDsOperations.Tables[0].Rows[iCount]["MENU_ITEM_NAME"].ToString()) + "'," + Convert.ToInt32(oDsOperations.Tables[0].Rows[iCount]["VISIBLE"].ToString()) + "," + Convert.ToInt32(oDsOperations.Tables[0].Rows[iCount]["SL_NO"].ToString()) + "," + iCount + ",NULL)");
                        }

                        #region To delete list is already available
                        // Each item denied in the default layout gets IS_DENIED=1 in this user's
                        // rows, which GetGroupNItem's query then leaves out.
                        if (oDsDeniedList != null && oDsDeniedList.Tables.Count > 0 && oDsDeniedList.Tables[0].Rows.Count > 0)
                        {
                            for (int i2 = 0; i2 < oDsDeniedList.Tables[0].Rows.Count; i2++)
                            {
                                lst.Add("UPDATE MENU_ITEM_DETAILS SET IS_DENIED=1 WHERE MENU_ITEM_NAME=N'" + oTools.CompileSQL(oDsDeniedList.Tables[0].Rows[i2]["MENU_ITEM_NAME"].ToString()) + "' AND MENU_ID=" + iMenuId.ToString());
                            }
                        }
                        #endregion
                    #endregion
                }
                else if (tbNavbar.SelectedTab.Name == "tpFactorySetting")
                {
                    #region for the updation of factory settings
                    // Commits any cell still in edit, as btnOk_Click already did.
                    grvFactory.PostEditor();
                    
                    // Deny flags are cleared on every navbar item row of this form and project
                    // before being re-applied from the grid. Un-ticking Deny here therefore lifts
                    // the deny for all layouts of this form, not only the default one.
                    lst.Add("UPDATE MID SET IS_DENIED=0 FROM  MENU_ITEM_DETAILS MID \r\n                                        INNER JOIN FORM_MENU_MSTR FMM ON FMM.MENU_ID= MID.MENU_ID\r\n                                        WHERE IS_NAVBAR=1 AND FMM.FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and MID.IS_DENIED=1 AND MID.NAVBAR_GROUP_NAME IS NOT NULL");

                    // A null or non-numeric IS_DENIED parses as 0, so that item is saved as not
                    // denied.
                    for (int i1 = 0; i1 < oDsOperationsDefault.Tables[0].Rows.Count; i1++)
                    {
                        int iIsDenyCheck = 0;
                        Int32.TryParse(oDsOperationsDefault.Tables[0].Rows[i1]["IS_DENIED"].ToString(), out iIsDenyCheck);
                        lst.Add("INSERT INTO MENU_ITEM_DETAILS (MENU_ID, NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,SL_NO,MENU_ORDER,IS_DENIED)\r\n                                VALUES (" + iMenuId.ToString() + ",N'" + oTools.CompileSQL(oDsOperationsDefault.Tables[0].Rows[i1]["NAVBAR_GROUP_NAME"].ToString()) + "',N'" + oTools.CompileSQL(oDsOperationsDefault.Tables[0].Rows[i1]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString()) + "',N'" + oTools.CompileSQL(oDsOperationsDefault.Tables[0].Rows[i1]["MENU_ITEM_NAME"].ToString()) + "'," + Convert.ToInt32(oDsOperationsDefault.Tables[0].Rows[i1]["VISIBLE"].ToString()) + "," + Convert.ToInt32(oDsOperationsDefault.Tables[0].Rows[i1]["SL_NO"].ToString()) + "," + i1 + "," + iIsDenyCheck + ")");
                    }
                    
                    #region If Deny list is present
                    // Every denied item is flagged in every other master's rows for this form and
                    // project, whatever the login. The default's own rows take their flag from the
                    // inserts above, which is why MENU_ID<> excludes them.
                    DataRow[] dRowTemp = oDsOperationsDefault.Tables[0].Select("IS_DENIED=1");
                    if (dRowTemp.Length > 0)
                    {
                        for(int iDeny=0;iDeny<dRowTemp.Length;iDeny++)
                        {
                            lst.Add("UPDATE MID SET IS_DENIED=1 FROM  MENU_ITEM_DETAILS MID \r\n                                        INNER JOIN FORM_MENU_MSTR FMM ON FMM.MENU_ID= MID.MENU_ID\r\n                                        WHERE IS_NAVBAR=1 AND FMM.FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' and PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and MENU_ITEM_NAME=N'" + oTools.CompileSQL(dRowTemp[iDeny]["MENU_ITEM_NAME"].ToString()) + "' and MID.MENU_ID<>" + iMenuId.ToString());
                        }
                    }
                    #endregion
                    #endregion
                }

                // The batch runs in list order: the delete or un-deny first, then the inserts,
                // then the deny updates.
                sSQL = new string[lst.Count];
                sTempSQL = new string[lst.Count];
                lst.CopyTo(sSQL);
                i = oTools.ExecuteSQL(oTools.Native, sSQL, ref sTempSQL, ref sError);

                // On failure the live navbar is left untouched. btnOk_Click still closes the form.
                if (i <= 0)
                {                    
                    MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }                
                BindToNavBar();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void BindToNavBar()
        {
            string sError = string.Empty;
            // DocumentTools.BindToNavBar gets the live navbar by reference along with the saved
            // table. Any return other than 1 is reported as an error.
            DocumentTools oDocTools = new DocumentTools(ref oTools);

            if(tbNavbar.SelectedTab.Name == "tpCustomise")
            {
                if (oDocTools.BindToNavBar(ref nbiControl, oDsOperations, ref sError) != 1)
                    MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (tbNavbar.SelectedTab.Name == "tpFactorySetting")
            {
                // The default layout is pushed to the live navbar only while this user has no own
                // master row. Otherwise the user's layout stays on screen.
                if (iCustomId == 0 && iCustomIdDefault > 0)
                {
                    if (oDocTools.BindToNavBar(ref nbiControl, oDsOperationsDefault, ref sError) != 1)
                        MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Row style event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grvOperations_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e)
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
                if (e.RowHandle >= 0)
                {
                    // Rows whose VISIBLE cell display text reads Checked get a grey background.
                    // rpiChkEdit_CheckStateChanged refreshes the grid so this follows a tick at
                    // once.
                    string strIsVisible = view.GetRowCellDisplayText(e.RowHandle, view.Columns["VISIBLE"]);
                    if (strIsVisible == "Checked")
                    {
                        e.Appearance.BackColor = System.Drawing.Color.LightGray;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// To move the row up or down
        /// </summary>
        /// <param name="sOperation"></param>
        private void MoveUpOrDown(string sOperation)
        {
            int iNextVisibleRow = -1;
            int iPrevVisibleRow = -2;
            string strMessage = string.Empty;
            DataRow drSelectedRow = null;
            string strTemp = string.Empty;
            int iTemp = 0;
            int iSelectedRow=-1;
            int iCurrentRowCount = 0;
            int iSelectedFocusedRow = 0;
            bool focusedRowChangedisSet = false;
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView view = grvOperations;
                // Exactly one selected row is required, and either other case only shows a
                // message.
                if (view.GetSelectedRows().Length == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2784"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (view.GetSelectedRows().Length > 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2672"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else
                {
                    drSelectedRow = view.GetDataRow(view.GetSelectedRows()[0]);
                }
                if (sOperation == "Down")
                {
                    focusedRowChangedisSet = true;
                    // The focus handler is detached while rows are rewritten and reattached in
                    // finally. The flag makes sure it is reattached only when it was detached, so
                    // it is never attached twice.
                    grvOperations.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grvOperations_FocusedRowChanged);
                    iNextVisibleRow = view.GetNextVisibleRow(view.GetSelectedRows()[0]);
                    DataRow drFoucsedRow = grvOperations.GetDataRow(grvOperations.FocusedRowHandle);
                    int iTemp1 = -1;
                    // iTemp1 ends as the table index of the last row matching the focused item, or
                    // stays -1.
                    for (int i = 0; i < oDsOperations.Tables[0].Rows.Count; i++)
                    {
                        if (oDsOperations.Tables[0].Rows[i]["MENU_ITEM_NAME"] == drFoucsedRow["MENU_ITEM_NAME"])
                        {
                            iTemp1 = i;
                        }
                    }

                    if (iTemp1 != oDsOperations.Tables[0].Rows.Count - 1)
                    {
                        int[] iArray1 = (grdOperations.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                        int iOperations, iSelectedRow1 = iArray1.Length;
                        // The selected row handle is used directly as the table row index, which
                        // assumes the view order matches the table order.
                        iOperations = iArray1[iSelectedRow1 - 1];

                        // The last row cannot move down, and the early return leaves the data as
                        // it was.
                        if (iOperations == oDsOperations.Tables[0].Rows.Count - 1)
                            return;

                        // Moving is done by swapping column values between rows j and j+1, not by
                        // moving DataRow objects. For example, with A, B, C and B selected, Down
                        // gives A, C, B. NAVBAR_GROUP_NAME_ORIGINAL and IS_DENIED are not swapped,
                        // so they stay with the position.
                        for (int i = 0; i < iSelectedRow1; i++)
                        {
                            for (int j = 0; j < oDsOperations.Tables[0].Rows.Count; j++)
                            {
                                if (j == iOperations)
                                {
                                    strTemp = oDsOperations.Tables[0].Rows[j]["MENU_ITEM_NAME"].ToString();
                                    Int32.TryParse(oDsOperations.Tables[0].Rows[j]["VISIBLE"].ToString(), out iTemp);
                                    Int32.TryParse(oDsOperations.Tables[0].Rows[j]["SL_NO"].ToString(), out iSelectedRow);
                                    oDsOperations.Tables[0].Rows[j]["MENU_ITEM_NAME"] = oDsOperations.Tables[0].Rows[j + 1]["MENU_ITEM_NAME"];
                                    oDsOperations.Tables[0].Rows[j + 1]["MENU_ITEM_NAME"] = strTemp;

                                    //added caption also on 26MAR09
                                    strTemp = oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"].ToString();
                                    oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"] = oDsOperations.Tables[0].Rows[j + 1]["NAVBAR_GROUP_CAPTION"];
                                    oDsOperations.Tables[0].Rows[j + 1]["NAVBAR_GROUP_CAPTION"] = strTemp;

                                    //added navbar id also on 26mar09, so that moving the grids still persists the navbar group delete functionality.
                                    strTemp = oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"].ToString();
                                    oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"] = oDsOperations.Tables[0].Rows[j + 1]["NAVBAR_GROUP_NAME"];
                                    oDsOperations.Tables[0].Rows[j + 1]["NAVBAR_GROUP_NAME"] = strTemp;

                                    //for the OpTypeCaption
                                    strTemp = oDsOperations.Tables[0].Rows[j]["OP_ITEM_CAPTION"].ToString();
                                    oDsOperations.Tables[0].Rows[j]["OP_ITEM_CAPTION"] = oDsOperations.Tables[0].Rows[j + 1]["OP_ITEM_CAPTION"];
                                    oDsOperations.Tables[0].Rows[j + 1]["OP_ITEM_CAPTION"] = strTemp;

                                    //for the visible property
                                    oDsOperations.Tables[0].Rows[j]["VISIBLE"] = oDsOperations.Tables[0].Rows[j + 1]["VISIBLE"];
                                    oDsOperations.Tables[0].Rows[j + 1]["VISIBLE"] = iTemp;

                                    //for slno
                                    oDsOperations.Tables[0].Rows[j]["SL_NO"] = oDsOperations.Tables[0].Rows[j + 1]["SL_NO"];
                                    oDsOperations.Tables[0].Rows[j + 1]["SL_NO"] = iSelectedRow;
                                }
                            }
                            // Steps to the previous handle for a further selected row. The
                            // single-selection check above means the loop runs once.
                            iOperations = iOperations - 1;
                        }
                    }
                }
                else if (sOperation == "Up")
                {
                    focusedRowChangedisSet = true;
                    grvOperations.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grvOperations_FocusedRowChanged);
                    iPrevVisibleRow = view.GetPrevVisibleRow(view.GetSelectedRows()[0]);
                    DataRow drFoucsedRow = grvOperations.GetDataRow(grvOperations.FocusedRowHandle);
                    int iTemp1 = -1;
                    for (int i = 0; i < oDsOperations.Tables[0].Rows.Count; i++)
                    {
                        if (oDsOperations.Tables[0].Rows[i]["MENU_ITEM_NAME"] == drFoucsedRow["MENU_ITEM_NAME"])
                        {
                            iTemp1 = i;
                        }
                    }

                    if (iTemp1 != 0)
                    {
                        int[] iArray1 = (grdOperations.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                        int iOperations, iSelectedRow1 = iArray1.Length;
                        iOperations = iArray1[0];

                        if (iOperations == 0)
                            return;

                        for (int i = 0; i < iSelectedRow1; i++)
                        {
                            for (int j = 0; j < oDsOperations.Tables[0].Rows.Count; j++)
                            {
                                if (j == iOperations)
                                {
                                    strTemp = oDsOperations.Tables[0].Rows[j]["MENU_ITEM_NAME"].ToString();
                                    Int32.TryParse(oDsOperations.Tables[0].Rows[j]["VISIBLE"].ToString(), out iTemp);
                                    Int32.TryParse(oDsOperations.Tables[0].Rows[j]["SL_NO"].ToString(), out iSelectedRow);
                                    oDsOperations.Tables[0].Rows[j]["MENU_ITEM_NAME"] = oDsOperations.Tables[0].Rows[j - 1]["MENU_ITEM_NAME"];
                                    oDsOperations.Tables[0].Rows[j - 1]["MENU_ITEM_NAME"] = strTemp;

                                    //added caption also on 26MAR09
                                    strTemp = oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"].ToString();
                                    oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"] = oDsOperations.Tables[0].Rows[j - 1]["NAVBAR_GROUP_CAPTION"];
                                    oDsOperations.Tables[0].Rows[j - 1]["NAVBAR_GROUP_CAPTION"] = strTemp;

                                    //added navbar id also on 26mar09, so that moving the grids still persists the navbar group delete functionality.
                                    strTemp = oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"].ToString();
                                    oDsOperations.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"] = oDsOperations.Tables[0].Rows[j - 1]["NAVBAR_GROUP_NAME"];
                                    oDsOperations.Tables[0].Rows[j - 1]["NAVBAR_GROUP_NAME"] = strTemp;

                                    //for the OpTypeCaption
                                    strTemp = oDsOperations.Tables[0].Rows[j]["OP_ITEM_CAPTION"].ToString();
                                    oDsOperations.Tables[0].Rows[j]["OP_ITEM_CAPTION"] = oDsOperations.Tables[0].Rows[j - 1]["OP_ITEM_CAPTION"];
                                    oDsOperations.Tables[0].Rows[j - 1]["OP_ITEM_CAPTION"] = strTemp;

                                    //for the visible property
                                    oDsOperations.Tables[0].Rows[j]["VISIBLE"] = oDsOperations.Tables[0].Rows[j - 1]["VISIBLE"];
                                    oDsOperations.Tables[0].Rows[j - 1]["VISIBLE"] = iTemp;

                                    //for slno
                                    oDsOperations.Tables[0].Rows[j]["SL_NO"] = oDsOperations.Tables[0].Rows[j - 1]["SL_NO"];
                                    oDsOperations.Tables[0].Rows[j - 1]["SL_NO"] = iSelectedRow;
                                }
                            }
                            iOperations = iOperations + 1;
                        }
                    }
                }
                // The swaps are accepted and every refresh call redraws the grid from the changed
                // values.
                oDsOperations.Tables[0].AcceptChanges();
                grdOperations.Refresh();
                grdOperations.RefreshDataSource();
                grvOperations.RefreshData();
                view.RefreshData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "MoveUpOrDown", this.Name, "Utilities"); 
                }
                catch
                {
                }
            }
            finally
            {
                if(focusedRowChangedisSet)
                    grvOperations.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grvOperations_FocusedRowChanged);
            }

            // Focus moves with the item, so repeated clicks keep moving it. For example, moving
            // handle 1 down focuses handle 2. An early return above skips this step.
            iCurrentRowCount = grvOperations.RowCount;
            iSelectedFocusedRow = grvOperations.FocusedRowHandle;
            if (sOperation == "Up")
            {
                grvOperations.MovePrev();
                if (iSelectedFocusedRow > 0)
                {
                    grvOperations.FocusedRowHandle = iSelectedFocusedRow - 1;
                }
            }
            else
            {
                grvOperations.MoveNext();
                if (iSelectedFocusedRow < iCurrentRowCount)
                {
                    grvOperations.FocusedRowHandle = iSelectedFocusedRow + 1;
                }
            }
        }

        /// <summary>
        /// Same swapping as MoveUpOrDown, but on grvFactory and oDsOperationsDefault. IS_DENIED is
        /// not swapped, so a Deny tick stays with the row position rather than the item.
        /// </summary>
        private void MoveUpOrDownDefault(string sOperation)
        {
            int iNextVisibleRow = -1;
            int iPrevVisibleRow = -2;
            string strMessage = string.Empty;
            DataRow drSelectedRow = null;
            string strTemp = string.Empty;
            int iTemp = 0;
            int iSelectedRow = -1;
            int iCurrentRowCount = 0;
            int iSelectedFocusedRow = 0;
            bool focusedRowChangedisSet = false;
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView view = grvFactory;
                if (view.GetSelectedRows().Length == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2784"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (view.GetSelectedRows().Length > 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2672"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else
                {
                    drSelectedRow = view.GetDataRow(view.GetSelectedRows()[0]);
                }
                if (sOperation == "Down")
                {
                    focusedRowChangedisSet = true;
                    // Detached during the swap and reattached in finally, as in MoveUpOrDown.
                    grvFactory.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grvFactory_FocusedRowChanged);
                    iNextVisibleRow = view.GetNextVisibleRow(view.GetSelectedRows()[0]);
                    DataRow drFoucsedRow = grvFactory.GetDataRow(grvFactory.FocusedRowHandle);
                    int iTemp1 = -1;
                    for (int i = 0; i < oDsOperationsDefault.Tables[0].Rows.Count; i++)
                    {
                        if (oDsOperationsDefault.Tables[0].Rows[i]["MENU_ITEM_NAME"] == drFoucsedRow["MENU_ITEM_NAME"])
                        {
                            iTemp1 = i;
                        }
                    }

                    if (iTemp1 != oDsOperationsDefault.Tables[0].Rows.Count - 1)
                    {
                        int[] iArray1 = (grdFactory.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                        int iOperations, iSelectedRow1 = iArray1.Length;
                        iOperations = iArray1[iSelectedRow1 - 1];
                        // The last row cannot move down.
                        if (iOperations == oDsOperationsDefault.Tables[0].Rows.Count - 1)
                            return; 


                        for (int i = 0; i < iSelectedRow1; i++)
                        {
                            for (int j = 0; j < oDsOperationsDefault.Tables[0].Rows.Count; j++)
                            {
                                if (j == iOperations)
                                {
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["MENU_ITEM_NAME"].ToString();
                                    Int32.TryParse(oDsOperationsDefault.Tables[0].Rows[j]["VISIBLE"].ToString(), out iTemp);
                                    Int32.TryParse(oDsOperationsDefault.Tables[0].Rows[j]["SL_NO"].ToString(), out iSelectedRow);
                                    oDsOperationsDefault.Tables[0].Rows[j]["MENU_ITEM_NAME"] = oDsOperationsDefault.Tables[0].Rows[j + 1]["MENU_ITEM_NAME"];
                                    oDsOperationsDefault.Tables[0].Rows[j + 1]["MENU_ITEM_NAME"] = strTemp;

                                    //added caption also on 26MAR09
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"].ToString();
                                    oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"] = oDsOperationsDefault.Tables[0].Rows[j + 1]["NAVBAR_GROUP_CAPTION"];
                                    oDsOperationsDefault.Tables[0].Rows[j + 1]["NAVBAR_GROUP_CAPTION"] = strTemp;

                                    //added navbar id also on 26mar09, so that moving the grids still persists the navbar group delete functionality.
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"].ToString();
                                    oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"] = oDsOperationsDefault.Tables[0].Rows[j + 1]["NAVBAR_GROUP_NAME"];
                                    oDsOperationsDefault.Tables[0].Rows[j + 1]["NAVBAR_GROUP_NAME"] = strTemp;

                                    //for the OpTypeCaption
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["OP_ITEM_CAPTION"].ToString();
                                    oDsOperationsDefault.Tables[0].Rows[j]["OP_ITEM_CAPTION"] = oDsOperationsDefault.Tables[0].Rows[j + 1]["OP_ITEM_CAPTION"];
                                    oDsOperationsDefault.Tables[0].Rows[j + 1]["OP_ITEM_CAPTION"] = strTemp;

                                    //for the visible property
                                    oDsOperationsDefault.Tables[0].Rows[j]["VISIBLE"] = oDsOperationsDefault.Tables[0].Rows[j + 1]["VISIBLE"];
                                    oDsOperationsDefault.Tables[0].Rows[j + 1]["VISIBLE"] = iTemp;

                                    //for slno
                                    oDsOperationsDefault.Tables[0].Rows[j]["SL_NO"] = oDsOperationsDefault.Tables[0].Rows[j + 1]["SL_NO"];
                                    oDsOperationsDefault.Tables[0].Rows[j + 1]["SL_NO"] = iSelectedRow;
                                }
                            }
                            iOperations = iOperations - 1;
                        }
                    }
                }
                else if (sOperation == "Up")
                {
                    focusedRowChangedisSet = true;
                    grvFactory.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grvFactory_FocusedRowChanged);
                    iPrevVisibleRow = view.GetPrevVisibleRow(view.GetSelectedRows()[0]);
                    DataRow drFoucsedRow = grvFactory.GetDataRow(grvFactory.FocusedRowHandle);
                    int iTemp1 = -1;
                    for (int i = 0; i < oDsOperationsDefault.Tables[0].Rows.Count; i++)
                    {
                        if (oDsOperationsDefault.Tables[0].Rows[i]["MENU_ITEM_NAME"] == drFoucsedRow["MENU_ITEM_NAME"])
                        {
                            iTemp1 = i;
                        }
                    }

                    if (iTemp1 != 0)
                    {
                        int[] iArray1 = (grdFactory.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                        int iOperations, iSelectedRow1 = iArray1.Length;
                        iOperations = iArray1[0];
                        // Row 0 cannot move up.
                        if (iOperations == 0)
                            return;
                        
                        for (int i = 0; i < iSelectedRow1; i++)
                        {
                            for (int j = 0; j < oDsOperationsDefault.Tables[0].Rows.Count; j++)
                            {
                                if (j == iOperations)
                                {
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["MENU_ITEM_NAME"].ToString();
                                    Int32.TryParse(oDsOperationsDefault.Tables[0].Rows[j]["VISIBLE"].ToString(), out iTemp);
                                    Int32.TryParse(oDsOperationsDefault.Tables[0].Rows[j]["SL_NO"].ToString(), out iSelectedRow);
                                    oDsOperationsDefault.Tables[0].Rows[j]["MENU_ITEM_NAME"] = oDsOperationsDefault.Tables[0].Rows[j - 1]["MENU_ITEM_NAME"];
                                    oDsOperationsDefault.Tables[0].Rows[j - 1]["MENU_ITEM_NAME"] = strTemp;

                                    //added caption also on 26MAR09
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"].ToString();
                                    oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_CAPTION"] = oDsOperationsDefault.Tables[0].Rows[j - 1]["NAVBAR_GROUP_CAPTION"];
                                    oDsOperationsDefault.Tables[0].Rows[j - 1]["NAVBAR_GROUP_CAPTION"] = strTemp;

                                    //added navbar id also on 26mar09, so that moving the grids still persists the navbar group delete functionality.
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"].ToString();
                                    oDsOperationsDefault.Tables[0].Rows[j]["NAVBAR_GROUP_NAME"] = oDsOperationsDefault.Tables[0].Rows[j - 1]["NAVBAR_GROUP_NAME"];
                                    oDsOperationsDefault.Tables[0].Rows[j - 1]["NAVBAR_GROUP_NAME"] = strTemp;

                                    //for the OpTypeCaption
                                    strTemp = oDsOperationsDefault.Tables[0].Rows[j]["OP_ITEM_CAPTION"].ToString();
                                    oDsOperationsDefault.Tables[0].Rows[j]["OP_ITEM_CAPTION"] = oDsOperationsDefault.Tables[0].Rows[j - 1]["OP_ITEM_CAPTION"];
                                    oDsOperationsDefault.Tables[0].Rows[j - 1]["OP_ITEM_CAPTION"] = strTemp;

                                    //for the visible property
                                    oDsOperationsDefault.Tables[0].Rows[j]["VISIBLE"] = oDsOperationsDefault.Tables[0].Rows[j - 1]["VISIBLE"];
                                    oDsOperationsDefault.Tables[0].Rows[j - 1]["VISIBLE"] = iTemp;

                                    //for slno
                                    oDsOperationsDefault.Tables[0].Rows[j]["SL_NO"] = oDsOperationsDefault.Tables[0].Rows[j - 1]["SL_NO"];
                                    oDsOperationsDefault.Tables[0].Rows[j - 1]["SL_NO"] = iSelectedRow;
                                }
                            }
                            iOperations = iOperations + 1;
                        }
                    }
                }
                oDsOperationsDefault.Tables[0].AcceptChanges();
                grdFactory.Refresh();
                grdFactory.RefreshDataSource();
                grvFactory.RefreshData();
                view.RefreshData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // The error is logged under the MoveUpOrDown name as well.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "MoveUpOrDown", this.Name, "Utilities");
                }
                catch
                {
                }
            }
            finally
            {
                if (focusedRowChangedisSet)
                    grvFactory.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grvFactory_FocusedRowChanged);
            }

            // Focus follows the moved item, as in MoveUpOrDown.
            iCurrentRowCount = grvFactory.RowCount;
            iSelectedFocusedRow = grvFactory.FocusedRowHandle;
            if (sOperation == "Up")
            {
                grvFactory.MovePrev();
                if (iSelectedFocusedRow > 0)
                {
                    grvFactory.FocusedRowHandle = iSelectedFocusedRow - 1;
                }
            }
            else
            {
                grvFactory.MoveNext();
                if (iSelectedFocusedRow < iCurrentRowCount)
                {
                    grvFactory.FocusedRowHandle = iSelectedFocusedRow + 1;
                }
            }
        }
        
        /// <summary>
        /// Reads the visible flag of the focused operation row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grvOperations_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                string strIsVisible = string.Empty;
                // GetDataRow gives null for a handle without a data row, such as the auto filter
                // row, and the method returns early then.
                DataRow dr = grvOperations.GetDataRow(grvOperations.FocusedRowHandle);
                if (dr == null)
                    return ;
                int iOperationIsDeny = 0;
                Int32.TryParse(dr["VISIBLE"].ToString(), out iOperationIsDeny);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "grvOperations_FocusedRowChanged", this.Name, "Utilities");
                }
                catch
                { }
            }
        }

        /// <summary>
        /// move up the row in the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                // The active tab decides which grid moves. Errors from the move methods are
                // already handled there, and anything else is ignored.
                if (tbNavbar.SelectedTab.Name == "tpCustomise")
                {
                    MoveUpOrDown("Up");
                }
                else if (tbNavbar.SelectedTab.Name == "tpFactorySetting")
                {
                    MoveUpOrDownDefault("Up");
                }
            }
            catch { }
        }

        /// <summary>
        /// Move Down the row in the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (tbNavbar.SelectedTab.Name == "tpCustomise")
                {
                    MoveUpOrDown("Down");
                }
                else if (tbNavbar.SelectedTab.Name == "tpFactorySetting")
                {
                    MoveUpOrDownDefault("Down");
                }
            }
            catch { }
        }

        /// <summary>
        /// Tab index change chamge event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbNavbar_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selecting the Customise tab always reloads it from the database, which discards
                // unsaved edits made there.
                if (tbNavbar.SelectedTab == tpCustomise)
                {
                    GetGroupNItem();
                }
                else if (tbNavbar.SelectedTab == tpFactorySetting)
                {
                    // The Default tab loads only the first time, so its edits survive switching
                    // tabs.
                    if (iTabDefauktLoaded != 1)
                    {
                        GetGroupNItemForAdmin();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Attached to grvFactory. MoveUpOrDownDefault detaches and reattaches it around its swaps.
        /// </summary>
        private void grvFactory_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                string strIsVisible = string.Empty;
                DataRow dr = grvFactory.GetDataRow(grvOperations.FocusedRowHandle);
                if (dr == null)
                    return;
                int iOperationIsDeny = 0;
                Int32.TryParse(dr["VISIBLE"].ToString(), out iOperationIsDeny);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "grvFactory_FocusedRowChanged", this.Name, "Utilities");
                }
                catch
                { }
            }
        }

        private void grvFactory_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e)
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
                if (e.RowHandle >= 0)
                {
                    string strIsVisible = view.GetRowCellDisplayText(e.RowHandle, view.Columns["VISIBLE"]);
                    if (strIsVisible == "Checked")
                    {
                        e.Appearance.BackColor = System.Drawing.Color.LightGray;
                    }

                    // The deny check runs last, so a row that is both visible and denied shows
                    // Lavender, not LightGray.
                    strIsVisible = view.GetRowCellDisplayText(e.RowHandle, view.Columns["IS_DENIED"]);
                    if (strIsVisible == "Checked")
                    {
                        e.Appearance.BackColor = System.Drawing.Color.Lavender;
                    }
                }
            }
            catch
            {
            }
        }

        private void chkDefaultAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Like chkAll, this writes every row of the default table, including rows hidden
                // by the filter.
                if (chkDefaultAll.Checked)
                {
                    for (int i = 0; i < oDsOperationsDefault.Tables[0].Rows.Count; i++)
                    {
                        oDsOperationsDefault.Tables[0].Rows[i]["VISIBLE"] = 1;
                    }
                }
                else
                {
                    for (int i = 0; i < oDsOperationsDefault.Tables[0].Rows.Count; i++)
                    {
                        oDsOperationsDefault.Tables[0].Rows[i]["VISIBLE"] = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Default-tab counterpart of rpiCombo_SelectedIndexChanged. It passes isDefault 1 and the
        /// user's iCustomId to the group editor, and it has no step that puts the focused row's
        /// group back.
        /// </summary>
        private void rpiDefaultCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string sNavbarGroupName = string.Empty;
                string sValue = ((sender as DevExpress.XtraEditors.ComboBoxEdit).SelectedItem).ToString();
                DataTable dtGroupDetails = new DataTable();
                DataSet ds = new DataSet();
                if (sValue == "------New Group------")
                {
                    // The editor starts from the default login's custom groups in table 1 of the
                    // admin query.
                    dtGroupDetails = oDsCustomDetailsDefault.Tables[1].Copy();
                    ds.Tables.Add(dtGroupDetails);
                    ds.Tables[0].Columns.Add("IS_NEW", typeof(int));
                    ds.AcceptChanges();

                    frmCustomNavBar oNavBar = new frmCustomNavBar(ref oTools,nbiControl, sSelectedForm, sSelectedModule,iObjectConfigure);

                    oNavBar.oDs_GroupDetails = ds;

                    oNavBar.iMenuId = iCustomId;
                    oNavBar.isDefault = 1;
                    oNavBar.ShowDialog();
                    ds = oNavBar.oDs_GroupDetails;
                    List<int> lstNavbarIds = oNavBar.RemovedNavbarGroupIds;

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataRow[] drTemp = ds.Tables[0].Select("IS_NEW=1");
                        if (drTemp.Length > 0)
                        {
                            DataRow drRow;
                            for (int cnt = 0; cnt < drTemp.Length; cnt++)
                            {
                                drRow = oDsCustomDetailsDefault.Tables[1].NewRow();
                                drRow["NAVBAR_GROUP_NAME"] = drTemp[cnt]["NAVBAR_GROUP_NAME"];
                                drRow["NAVBAR_GROUP_CAPTION"] = drTemp[cnt]["NAVBAR_GROUP_CAPTION"];
                                drRow["NAVBAR_ID"] = drTemp[cnt]["NAVBAR_ID"];
                                oDsCustomDetailsDefault.Tables[1].Rows.Add(drRow);

                                rpiDefaultCombo.Items.Add(drTemp[cnt]["NAVBAR_GROUP_NAME"]);
                                // New groups go into the default category table with flag 0, the
                                // same as on the Customise tab.
                                oDsOperationDefaultCate.Tables[0].Rows.Add(new object[] { drTemp[cnt]["NAVBAR_GROUP_NAME"], drTemp[cnt]["NAVBAR_GROUP_NAME"], 0, drTemp[cnt]["NAVBAR_ID"] });
                            }
                            oDsCustomDetailsDefault.AcceptChanges();
                        }

                        //oDs_GroupDetails
                        drTemp = ds.Tables[0].Select("IS_NEW=2");
                        if (drTemp.Length > 0)
                        {
                            string strNavbarGroupName = string.Empty;
                            for (int cnt = 0; cnt < drTemp.Length; cnt++)
                            {
                                DataRow[] drTempArray = oDsCustomDetailsDefault.Tables[1].Select("NAVBAR_ID=" + drTemp[cnt]["NAVBAR_ID"]?.ToString());

                                if (drTempArray.Length > 0)
                                {
                                    strNavbarGroupName = drTempArray[0]["NAVBAR_GROUP_NAME"].ToString();
                                    rpiDefaultCombo.Items.Remove(drTempArray[0]["NAVBAR_GROUP_NAME"].ToString());
                                    drTempArray[0]["NAVBAR_GROUP_NAME"] = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                    drTempArray[0]["NAVBAR_GROUP_CAPTION"] = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                    rpiDefaultCombo.Items.Add(drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString());
                                }

                                oDsCustomDetailsDefault.AcceptChanges(); //added becoz of the rpiCombo.Items.Remove(dr_Temp[0]["NAVBAR_GROUP_NAME"].ToString());
                                // Default grid rows under the old name take the renamed group, and
                                // grdFactory is refreshed.
                                drTempArray = oDsOperationsDefault.Tables[0].Select("NAVBAR_GROUP_NAME='" + oTools.CompileSQL(strNavbarGroupName) + "'");
                                if (drTempArray.Length > 0)
                                {
                                    for (int iCount = 0; iCount < drTempArray.Length; iCount++)
                                    {
                                        drTempArray[iCount]["NAVBAR_GROUP_NAME"] = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                        drTempArray[iCount]["NAVBAR_GROUP_CAPTION"] = drTemp[cnt]["NAVBAR_GROUP_CAPTION"].ToString();
                                    }
                                    oDsOperationsDefault.AcceptChanges();
                                    grdFactory.RefreshDataSource();
                                }


                                // A live navbar group named after the new name is added, as on the
                                // Customise tab, so Groups[name] lookups at the next load find it.
                                NavBarGroup nbgroup = new NavBarGroup();
                                nbgroup.Name = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                nbgroup.Caption = drTemp[cnt]["NAVBAR_GROUP_NAME"].ToString();
                                nbgroup.GroupStyle = NavBarGroupStyle.SmallIconsText;
                                nbiControl.Groups.Add(nbgroup);
                            }
                        }



                        #region added on 12 May 09 to remove custom navbar group
                        try
                        {

                            // Removed groups send their default grid rows back to
                            // NAVBAR_GROUP_NAME_ORIGINAL. Then the group row is dropped from the
                            // combo and the custom group table.
                            if (lstNavbarIds != null && lstNavbarIds.Count > 0)
                            {
                                DataTable dtOperations = (DataTable)grdFactory.DataSource;
                                if (dtOperations != null && dtOperations.Rows.Count > 0)
                                {
                                    int iNavbarId = -1;
                                    string strNavbarGroupName = string.Empty;
                                    DataRow[] drtemp = null;

                                    for (int iCount = 0; iCount < lstNavbarIds.Count; iCount++)
                                    {
                                        iNavbarId = Convert.ToInt32(lstNavbarIds[iCount]);
                                        DataRow[] drTempArray = oDsCustomDetailsDefault.Tables[1].Select("NAVBAR_ID=" + iNavbarId.ToString());
                                        if (drTempArray != null && drTempArray.Length > 0)
                                        {
                                            strNavbarGroupName = drTempArray[0]["NAVBAR_GROUP_NAME"].ToString();
                                            drtemp = dtOperations.Select("NAVBAR_GROUP_NAME = '" + oTools.CompileSQL(strNavbarGroupName) + "'");

                                            if (drtemp != null && drtemp.Length > 0)
                                            {
                                                for (int iCount1 = 0; iCount1 < drtemp.Length; iCount1++)
                                                {
                                                    drtemp[iCount1]["NAVBAR_GROUP_NAME"] = drtemp[iCount1]["NAVBAR_GROUP_NAME_ORIGINAL"];
                                                    drtemp[iCount1]["NAVBAR_GROUP_CAPTION"] = nbiControl.Groups[drtemp[iCount1]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString()].Caption;
                                                    drtemp[iCount1].AcceptChanges();
                                                    dtOperations.AcceptChanges();
                                                }
                                            }

                                            try
                                            {
                                                if (rpiDefaultCombo.Items.Count > 0)
                                                {
                                                    if (rpiDefaultCombo.Items.IndexOf(strNavbarGroupName) >= 0)
                                                        rpiDefaultCombo.Items.Remove(strNavbarGroupName);
                                                }

                                                drTempArray[0].Delete();
                                                oDsCustomDetailsDefault.AcceptChanges();
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                                grdFactory.DataSource = dtOperations;
                                grdFactory.RefreshDataSource();
                            }
                        }
                        catch (Exception ex1)
                        {
                            try
                            {
                                // Logged under the Customise handler's name.
                                oTools.ErrorLog(ex1.ToString(), ex1.Message, "rpiCombo_SelectedIndexChanged", this.Name, "Utilities");
                            }
                            catch
                            {
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // A normal pick sets the focused default row's group name from the caption,
                    // and the first match wins.
                    DataRow[] drTemp = oDsOperationDefaultCate.Tables[0].Select("NAVBAR_GROUP_CAPTION='" + oTools.CompileSQL(sValue) + "'");
                    if (drTemp.Length > 0)
                    {
                        grvFactory.SetFocusedRowCellValue("NAVBAR_GROUP_NAME", drTemp[0]["NAVBAR_GROUP_NAME"]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        private void rpiChkEdit_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Attached only to the Customise grid's Visible checkbox. The refresh makes
                    // grvOperations_RowStyle repaint the row's background as soon as the box
                    // changes.
                    grdOperations.RefreshDataSource();
                }
                catch(Exception ex)
                {
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "rpiChkEdit_CheckStateChanged", this.Name, "Utilities");
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {}
        }

    }


}

/*
 * Shows user groups in a DevExpress grid so the caller can tick groups and, when asked, mark one
 * of them as primary, then reads the result back from public fields such as oDsGroups, OdsDeleted,
 * sGrpsend and bOkclick. On load it checks the login's ADD and EDIT rights, sets buttons and
 * editors from those rights and from eCalledFor, then FillTreelist queries the groups and preticks
 * rows from sOrigin, oDsPubGroups and an earlier oDsGroups. Every handler reads and writes the one
 * DataSet oDs, whose first table backs the grid. OK runs GetSelectedGrps, which checks the ticks
 * and copies oDs out. The Add button inserts a group row in the database and reloads the list.
 * Callers must set properties such as FromBasicDetails, eCalledFor, IsFromManageGroups and
 * oDsPubGroups before the form loads, because Load and FillTreelist read them.
 */
namespace Utilities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Windows.Forms;
    using Shared;

    public class frmGroupList : System.Windows.Forms.Form
    {

        #region + Variables & Properties +


        /// <summary>
        /// Write-only. When true, Load shows the primary-group column, and GetSelectedGrps rejects
        /// OK if ticks exist but none of the ticked rows has IS_PRIMARY = 1.
        /// </summary>
        public bool FromBasicDetails
        {
            set
            {
                bFrmBasicDetails = value;
            }
        }

        // Variables
        private Tools oTools;

        /// <summary>
        /// Load sizes this to the table's row count with null entries. GetSelectedGrps then
        /// replaces it with the rows that matched its final CHK filter.
        /// </summary>
        public DataRow[] oRow;
        public string[] sGroups;

        private int iGrpcde = 0;
        /// <summary>
        /// Holds 1 when the login has the ADD right (with or without EDIT), 2 for EDIT alone and 0
        /// for neither. Both Load and fUserGroupInsertion derive it the same way.
        /// </summary>
        private int iSuperRight = 0;
        private int iAddRight = 0;
        private int iEditRight = 0;
        private int iIsFromUserSearch = 0;
        /// <summary>
        /// Stays int.MinValue until OK in manage-groups mode copies the first selected row's
        /// GROUP_CODE into it.
        /// </summary>
        private int iGroupCode = int.MinValue;
        /// <summary>
        /// Set by GetSelectedGrps. When it is still false as the form closes, FormClosing treats
        /// the close as a dismissal rather than a confirmed OK.
        /// </summary>
        private bool bClickOk = false;
        private bool bSelectGrps = false;
        private bool bIsFromManageRight = false;
        private bool bIsUserInfoOnly = false;
        /// <summary>
        /// When set by the char-window constructor, OK may go on with no grid row selected.
        /// </summary>
        private bool bIsFromDOCTMPLCharWindow = false;
        private bool bFrmBasicDetails = false;

        private string sNwUser = string.Empty;
        private string sIsEdit = string.Empty;
        private string sgrpselect = string.Empty;
        private string sUsesGroup = string.Empty;
        private string sGroupDesc = string.Empty;

        /// <summary>
        /// Copy of oDs, refreshed on OK and on every change of the tick editor.
        /// </summary>
        public DataSet OdsDeleted = new DataSet();

        /// <summary>
        /// Set by FormClosing when the form closes without a confirmed OK and without the
        /// empty-selection path that sets bforClear.
        /// </summary>
        public bool bFromformClose = false;
        /// <summary>
        /// Set when OK in SelectionOnly mode finds no ticked row. It stops FormClosing from also
        /// reporting the close as a plain dismissal.
        /// </summary>
        public bool bforClear = false;
        /// <summary>
        /// Shared working DataSet. Its first table is bound to the grid, and every tick, primary
        /// flag and status change is written into it.
        /// </summary>
        private DataSet oDs = new DataSet();
        private DataSet oCopy = new DataSet();
        private DataSet oDsSelection = new DataSet();
        /// <summary>
        /// When bFilterGrp applies, FillTreelist builds the grid's row filter from the GROUP_CODE
        /// values in this table.
        /// </summary>
        private DataTable oDtGrpList = new DataTable();
        /// <summary>
        /// Snapshot copy of oDs, taken after each fill of the grid.
        /// </summary>
        public DataSet oDsTemPub = new DataSet();
        private DevExpress.XtraTreeList.Nodes.TreeListNode oNode = null;

        private eCalledForOperation CalledForOperation = eCalledForOperation.SelectionOnly;

        /// <summary>
        /// Result flag that callers read after the dialog closes. FormClosing resets it to false
        /// whenever bClickOk is false.
        /// </summary>
        public bool bOkclick = false;
        /// <summary>
        /// When true and iSuperRight is 2 or 3, FillTreelist limits the grid to the groups listed
        /// in oDtGrpList.
        /// </summary>
        public bool bFilterGrp = false;

        /// <summary>
        /// Works as both input and output. During a fill, its CHK and IS_PRIMARY values are copied
        /// onto rows with the same GROUP_CODE. After OK it holds a full copy of oDs.
        /// </summary>
        public DataSet oDsGroups = new DataSet();
        /// <summary>
        /// "C", "V" or "O" makes FillTreelist pretick customer, vendor or other-unit groups. A
        /// non-empty EditUpdate forces it to "X", which matches none of these.
        /// </summary>
        public string sOrigin = string.Empty;
        /// <summary>
        /// Comma-separated descriptions of the ticked groups, for example "Sales, Audit". It is
        /// rebuilt on every OK and shown in txtselectGroup.
        /// </summary>
        public string sGrpsend = string.Empty;
        public string sDtuser = string.Empty;
        /// <summary>
        /// Only the value "User Details", together with iSuperRight 1, makes OK also return rows
        /// whose GROUP_ADMIN is 1.
        /// </summary>
        public string sCallFrom = "User Details";
        /// <summary>
        /// Each GROUP_CODE in its first table is ticked in the grid after the database fill.
        /// </summary>
        public DataSet oDsPubGroups = new DataSet();
        public int SelectedGroupCode
        {
            get { return iGroupCode; }
            set { iGroupCode = value; }
        }
        public string SelectedGroupDesc
        {
            get { return sGroupDesc; }
            set { sGroupDesc = value; }
        }

        ///<summary>
        /// To check whether is edit or edit update
        ///</summary>
        public string EditUpdate
        {
            set { sIsEdit = value; }
            get { return sIsEdit; }
        }
        /// <summary>
        /// Load hides the tick column and the check-all box in this mode. OK then returns the first
        /// selected row through SelectedGroupCode and SelectedGroupDesc.
        /// </summary>
        public bool IsFromManageGroups
        {
            get { return bIsFromManageRight; }
            set { bIsFromManageRight = value; }
        }

        /// <summary>
        /// SelectionOnly keeps ticking and OK enabled whatever the rights and disables Add.
        /// SelectionAndUpdation makes OK refuse an empty tick list.
        /// </summary>
        public eCalledForOperation eCalledFor
        {
            get { return CalledForOperation; }
            set { CalledForOperation = value; }
        }

        #endregion

        #region + Constructor and form events +

        // Constructor
        public frmGroupList(ref Tools roTools)
        {
            InitializeComponent();
            // The Tools instance is shared by reference, and every query, message, localisation
            // and error log in this form goes through it.
            oTools = roTools;
        }

        /// <summary>
        /// Used from the char window. It hides Add and lets OK continue even when no grid row is
        /// selected.
        /// </summary>
        public frmGroupList(ref Tools roTools, bool bIsFromCharWindow)
        {
            InitializeComponent();
            oTools = roTools;
            if (bIsFromCharWindow)
            {
                btnAddnwGroup.Visible = false;
                bIsFromDOCTMPLCharWindow = bIsFromCharWindow;
            }
        }


        //Overloaded Constructor
        public frmGroupList(ref Tools roTools, ref string sNwUsr, ref string sOrgn)
        {
            InitializeComponent();
            oTools = roTools;

            // An empty argument leaves the field at its default. sNwUser is the login whose
            // memberships FillTreelist reports as CHK = 1.
            if (sNwUsr != "")
            {
                sNwUser = sNwUsr;
            }
            if (sOrgn != "")
            {
                sOrigin = sOrgn;
            }
        }

        public frmGroupList(ref Tools roTools, ref string sNwUsr, ref string sOrgn, bool bIsUserInfo, int fromUserSearch)
        {
            InitializeComponent();
            oTools = roTools;
            // For user search: one selected row at a time and no tick column. GetSelectedGrps
            // therefore turns the selected row into the tick itself.
            if (fromUserSearch == 1)
            {
                this.chkSelGrp.Visible = false;
                this.gcChk.Visible = false;
                gvGroups.OptionsSelection.MultiSelect = false;
                btnAddnwGroup.Visible = false;
                iIsFromUserSearch = fromUserSearch;
            }
            if (sNwUsr != "")
            {
                sNwUser = sNwUsr;
            }
            if (sOrgn != "")
            {
                sOrigin = sOrgn;
            }
            // When true, Load locks the tick column and hides Add.
            bIsUserInfoOnly = bIsUserInfo;
        }

        private void frmGroupList_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Runs on every close, including the Close calls inside GetSelectedGrps. It only
            // changes flags when no OK was confirmed.
            try
            {
                if (bClickOk == false)
                {
                    if (bforClear == false)
                    {
                        bFromformClose = true;
                    }
                    bOkclick = false;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region + Buttons +

        private void btnok_Click(object sender, EventArgs e)
        {
            GetSelectedGrps();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            frmAddNewGroup frm = new frmAddNewGroup(ref oTools);
            frm.ShowDialog();
        }

        /// <summary>
        /// Runs the add-group dialog. If that dialog is confirmed, it inserts the group. On success
        /// it reloads the list and puts back the CHK values that rows had before the reload.
        /// </summary>
        private void btnAddnwGroup_Click(object sender, EventArgs e)
        {
            DataTable udgm = new DataTable();
            DataRow[] foundRow = null;
            DataRow[] foundRows = null;
            try
            {

                frmAddNewGroup frmADDNEW = new frmAddNewGroup(ref oTools);
                frmADDNEW.ShowDialog();

                int iReturnValue = -1;
                if (frmADDNEW.bclickOk)
                {
                    string sGroupDesc = frmADDNEW.sGrpdesc;
                    int iIsPM = frmADDNEW.iChecked;
                    int iIsCust = frmADDNEW.iCustomer;
                    int iIsVendor = frmADDNEW.iVendor;
                    int iIsOU = frmADDNEW.iOthertunit;

                    //Add new Grp to the existing Grp TreeList 
                    iReturnValue = fUserGroupInsertion(sGroupDesc, iIsPM, iIsCust, iIsVendor, iIsOU);
                }
                if (iReturnValue == 1)
                {
                    // Rows are captured before FillTreelist so that ticks made before adding can
                    // be written back onto the refreshed rows by GROUP_CODE.
                    foundRow = oDs.Tables[0].Select("CHK=1 OR GROUP_ADMIN=1");
                    FillTreelist();
                    oDsTemPub = oDs.Copy();
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        if (foundRow != null && foundRow.Length > 0)
                        {
                            for (int k = 0; k < foundRow.Length; k++)
                            {
                                // The code is quoted and passed through CompileSQL before it goes
                                // into the DataTable filter expression.
                                foundRows = oDs.Tables[0].Select("GROUP_CODE='" + oTools.CompileSQL(foundRow[k]["GROUP_CODE"].ToString()) + "'");
                                if (foundRows.Length > 0)
                                {
                                    foundRows[0]["CHK"] = foundRow[k]["CHK"];
                                }
                            }
                        }
                    }
                }
                // The dialog stays open, so the new group can be ticked and confirmed with OK.
                DialogResult = DialogResult.None;
            }
            catch
            {
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btncancel_Click(object sender, EventArgs e)
        {
            // Both flags are cleared before Close, so FormClosing also marks this as a dismissal
            // through bFromformClose.
            bClickOk = false;
            bOkclick = false;
            Close();
        }
        #endregion

        #region + Form Events +
        /// <summary>
        /// Order matters: rights are read first, then buttons and editors are set from rights and
        /// mode, then the grid is filled, because FillTreelist's filter depends on iSuperRight.
        /// </summary>
        private void frmGroupList_Load(object sender, EventArgs e)
        {
            int iRetval = -1;
            string sErrMsg = "";

            Cursor.Current = Cursors.WaitCursor;
            Shared.WidowsXP.XPVisualize(this);
            //XPVisualize been added for Widows XP Visualization display
            oTools.Localize(this, (int)Shared.Enumerators.FormID.frmGroup);
            try
            {
                if (bFrmBasicDetails)
                {
                    gcPrimaryGroup.Visible = true;
                }
                else if (!bFrmBasicDetails)
                {
                    gcPrimaryGroup.Visible = false;
                }

                // Object 88 is checked once for ADD and once for EDIT for the current login.
                // Either result only changes the right flags below.
                WSecurity.Tools oWorkGp = new WSecurity.Tools(ref oTools);
                WSecurity.CSecurity cSec = new WSecurity.CSecurity(ref oTools);

                // Check for Security rights 
                if (cSec.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.User, 88, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ADD, ref sErrMsg))
                    iAddRight = 1;
                if (cSec.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.User, 88, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.EDIT, ref sErrMsg))
                    iEditRight = 1;

                iRetval = 1;

                // Example: ADD true and EDIT false gives 1; ADD false and EDIT true gives 2; both
                // false gives 0.
                if (iAddRight == 1 && iEditRight == 1)
                    iSuperRight = 1;
                else if (iAddRight == 1 && iEditRight == 0)
                    iSuperRight = 1;
                else if (iAddRight == 0 && iEditRight == 1)
                    iSuperRight = 2;
                else
                    iSuperRight = 0;
                //End security

                if (iRetval != 1)
                {
                    MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    btnok.Enabled = false;
                    btnAddnwGroup.Enabled = false;
                }
                else
                {
                    // Starts with OK and Add disabled and the tick column read-only, then opens
                    // them up according to rights and mode.
                    btnok.Enabled = false;
                    btnAddnwGroup.Enabled = false;
                    gcChk.OptionsColumn.ReadOnly = true;

                    // With rights 1 or 2, OK and ticking are enabled. Add is enabled only for the
                    // ADMIN login (compared in upper case) or a member of the admin group.
                    if (iSuperRight == 1 || iSuperRight == 2)
                    {
                        btnok.Enabled = true;

                        if (oTools.LoginName.ToUpper() == Constants.ADMIN || oTools.bAdminGroupUser)
                        { btnAddnwGroup.Enabled = true; }
                        else
                            btnAddnwGroup.Enabled = false;

                        gcChk.OptionsColumn.ReadOnly = false;
                        rpiSelect.ReadOnly = false;
                    }
                    else
                    {
                        // Without rights everything is locked. The tick editor stays writable only
                        // outside SelectionAndUpdation.
                        btnAddnwGroup.Enabled = false;
                        chkSelGrp.Visible = false;
                        gcChk.OptionsColumn.ReadOnly = true;
                        btnok.Enabled = false;
                        if (eCalledFor == eCalledForOperation.SelectionAndUpdation)
                            rpiSelect.ReadOnly = true;
                        else
                            rpiSelect.ReadOnly = false;
                    }

                    // This runs after the rights block and overrides it. SelectionOnly always
                    // allows ticking and OK and disables Add. Otherwise Add depends only on admin
                    // status.
                    if (eCalledFor == eCalledForOperation.SelectionOnly)
                    {
                        btnok.Enabled = true;
                        gcChk.OptionsColumn.ReadOnly = false;
                        rpiSelect.ReadOnly = false;
                        btnAddnwGroup.Enabled = false;
                    }
                    else
                    {
                        if (oTools.LoginName.ToUpper() == Constants.ADMIN || oTools.bAdminGroupUser)
                        {
                            btnAddnwGroup.Enabled = true;
                        }
                        else
                            btnAddnwGroup.Enabled = false;

                    }
                }

                //Fill the Grid
                iRetval = FillTreelist();
                oDsTemPub = oDs.Copy();

                // One slot per loaded row. The entries stay null until GetSelectedGrps assigns the
                // filtered rows.
                if (oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    oRow = new DataRow[oDs.Tables[0].Rows.Count];
                }

                // Applied after the rights and mode settings, so user-info-only mode always ends
                // with a read-only tick column and no Add button.
                if (bIsUserInfoOnly)
                {
                    btnAddnwGroup.Visible = false;
                    gcChk.OptionsColumn.ReadOnly = true;
                }
                // FillTreelist returns -1 when its query or binding fails. Load then warns and
                // stops early, doing its own cursor reset and skipping the setup below.
                if (iRetval == -1)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1032"), 1100380, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    oTools.Msg();
                    Cursor.Current = Cursors.Default;
                    return;
                }

                // Without the tick column, the grid's selection stands in for ticks when OK is
                // pressed.
                if (IsFromManageGroups)
                {
                    gcChk.Visible = false;
                    chkSelGrp.Visible = false;
                }

                #region WE Interface
                CWEIManager WEI = null;
                object poAction = null;

                // The manager is initialised with this assembly's module name and this form's
                // name. Its return value does not change anything in this method.
                WEI = new CWEIManager(ref oTools);
                poAction = this;
                string sMsg = string.Empty;
                if (WEI.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref poAction, ref sMsg) == 1)
                {
                }

                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "frmGroupList_Load", this.Name, Constants.MASTERS);
                }
                catch
                {
                }
            }
            // Reached both on normal completion and after a caught exception, so the message flush
            // and cursor reset happen in either case.
            oTools.Msg();
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region + Key Handlers +

        private void frmGroupList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == (Keys.Escape))
            {
                Close();
            }
        }

        private void frmGroupList_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            frmGroupList_KeyDown(this, null);
        }
        #endregion
        /// <summary>
        /// Check All
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelGrp_CheckStateChanged(object sender, EventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView gridView = null;
            DataRow dr = null;
            try
            {
                // Data updates are batched until EndDataUpdate in finally, which runs even when
                // the loop throws or the early return is taken.
                gvGroups.BeginDataUpdate();
                gridView = this.grdGroups.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (gridView.RowCount < 1)
                {
                    return;
                }
                // When the grid shows a different number of rows than the table's view (for
                // example, narrowed by the auto-filter row), the description column is sorted
                // ascending.
                if (gridView.RowCount != oDs.Tables[0].DefaultView.ToTable().Rows.Count)
                {
                    this.gcGroupDesc.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                if (chkSelGrp.CheckState == CheckState.Checked)
                {
                    // Only rows currently visible in the grid are changed. GetDataRow returns null
                    // for handles that are not data rows, so those are skipped.
                    for (int i = 0; i < gridView.RowCount; i++)
                    {
                        dr = gridView.GetDataRow(i);
                        if (dr != null)
                        {
                            dr["CHK"] = 1;
                            dr["ROW_STATUS"] = "U";
                        }
                    }
                }
                else if (chkSelGrp.CheckState == CheckState.Unchecked)
                {
                    for (int i = 0; i < gridView.RowCount; i++)
                    {
                        dr = gridView.GetDataRow(i);
                        if (dr != null)
                        {
                            dr["CHK"] = 0;
                            dr["IS_PRIMARY"] = 0;
                            // Unticking also clears the primary flag, so no unticked row stays
                            // primary.
                            dr["ROW_STATUS"] = "D";
                        }
                    }
                }
                // AcceptChanges clears the DataRow states, so ROW_STATUS ("U" or "D" here) is the
                // only record of what this action changed.
                oDs.AcceptChanges();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "chkSelGrpAdmin_CheckStateChanged", this.Name, Constants.MASTERS);
                }
                catch
                {
                }
            }
            finally
            {
                gvGroups.EndDataUpdate();
            }
        }

        private void gvGroups_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                // Removes any sort on the tick column, so rows do not reorder by CHK while the
                // user moves around the grid.
                gcChk.SortOrder = DevExpress.Data.ColumnSortOrder.None;
                DevExpress.XtraGrid.Views.Grid.GridView gridView = this.grdGroups.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (gridView.RowCount < 1)
                {
                    return;
                }
                // Reading the first selected row throws when no row is selected. The catch below
                // shows that error and logs it.
                DataRow dr = gvGroups.GetDataRow(gvGroups.GetSelectedRows()[0]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "rpiGrpAdmin_CheckStateChanged", this.Name, Constants.MASTERS);
                }
                catch
                {
                }

            }
        }

        private void gvGroups_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView gridView = this.grdGroups.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (gridView.RowCount < 1)
                {
                    return;
                }
                DataRow dr = gvGroups.GetDataRow(gvGroups.GetSelectedRows()[0]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "rpiGrpAdmin_CheckStateChanged", this.Name, Constants.MASTERS);
                }
                catch
                {
                }

            }
        }

        private void gvGroups_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Clears the tick-column sort before a cell edit is applied, for the same reason as on
            // focus change.
            gcChk.SortOrder = DevExpress.Data.ColumnSortOrder.None;
            DataRow[] foundRows = null;
            try
            {
                DataRow dr = gvGroups.GetDataRow(gvGroups.GetSelectedRows()[0]);
                if (dr == null)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "rpiGrpAdmin_CheckStateChanged", this.Name, Constants.MASTERS);
                }
                catch
                {
                }

            }
        }
        #region + Functions +
        private void GetSelectedGrps()
        {
            DevExpress.XtraGrid.Views.Grid.GridView gridView = null;
            DataRow dr = null;
            DataRow[] foundPrimarygrp = null;
            DataRow[] foundRow = null;
            DataRow[] primaryFindRows = null;
            try
            {
                // Both flags start true. Each rejection path below resets flags before returning,
                // and a confirmed OK leaves them true.
                bClickOk = true;
                bOkclick = true;
                oDsGroups = new DataSet();
                // Clone copies only the schema, so oDsGroups is empty until a copy of oDs is
                // assigned further down.
                oDsGroups = oDs.Clone();
                sGrpsend = string.Empty;
                // PostEditor writes the value of a cell editor that is still open into its
                // DataRow, so a tick clicked just before OK is counted.
                gvGroups.PostEditor();
                oDs.Tables[0].AcceptChanges();
                if (bIsUserInfoOnly)
                    Close();

                gridView = this.grdGroups.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                // An empty grid or a grid with no selected row is rejected with a warning, except
                // when the form was opened from the char window or for managing groups.
                if (gridView.RowCount == 0 || gridView.SelectedRowsCount == 0)
                {
                    if (!bIsFromDOCTMPLCharWindow && !IsFromManageGroups)
                    {
                        bClickOk = false;
                        bClickOk = false;
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2811"), 1100379, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                int[]  irows = gridView.GetSelectedRows();
                if (irows.Length > 0)
                    dr = gridView.GetDataRow(irows[0]);

                if (IsFromManageGroups)
                {
                    // In manage-groups mode the first selected row becomes the result. With no
                    // selected row the method returns and the dialog stays open.
                    if (dr != null)
                    {
                        int.TryParse(dr["GROUP_CODE"].ToString(), out iGroupCode);
                        sGroupDesc = dr["GROUP_DESC"].ToString();
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        return;
                    }
                }

                // When the tick column is hidden (user search or manage groups), each selected row
                // is ticked and marked "A". Negative handles, which are not data rows, are
                // skipped.
                if (!gcChk.Visible)
                {
                    for (int i = 0; i < irows.Length; i++)
                    {
                        if (irows[i] < 0)
                            continue;
                        try
                        {
                            dr = gridView.GetDataRow(irows[i]);
                            dr["CHK"]= 1;
                            dr["ROW_STATUS"] = "A";
                        }
                        catch
                        {
                        }
                    }
                }
                oDs.Tables[0].AcceptChanges();

                foundRow = oDs.Tables[0].Select(" CHK=1");
                // When opened from basic details with at least one tick, one of the ticked rows
                // must have IS_PRIMARY = 1; otherwise OK is refused.
                if (foundRow != null && foundRow.Length > 0 && bFrmBasicDetails)
                {
                    foundPrimarygrp = oDs.Tables[0].Select(" CHK=1 AND IS_PRIMARY=1");
                    if (foundPrimarygrp != null && foundPrimarygrp.Length == 0)
                    {
                        bClickOk = false;
                        bClickOk = false;
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_17216"), 1100380, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                // IS_PRIMARY comes from the LEFT JOIN and is NULL for groups that sNwUser does not
                // belong to. Setting these to 0 means callers only ever see 0 or 1.
                primaryFindRows = oDs.Tables[0].Select("IS_PRIMARY IS NULL");
                if (primaryFindRows != null && primaryFindRows.Length > 0)
                {
                    for (int i = 0; i < primaryFindRows.Length; i++)
                    {
                        primaryFindRows[i]["IS_PRIMARY"] = 0;
                    }
                }
                oDs.Tables[0].AcceptChanges();

                string sGrpAdmin = string.Empty;
                // The extra clause also selects rows where the user is a group administrator. It
                // is added only for "User Details" callers with iSuperRight 1.
                if (sCallFrom.Equals("User Details") && iSuperRight == 1)
                {
                    sGrpAdmin = " OR GROUP_ADMIN = 1 ";
                }

                oRow = oDs.Tables[0].Select("CHK=1");

                // Update mode needs at least one ticked group, checked before the GROUP_ADMIN
                // clause can widen the match.
                if (oRow != null && oRow.Length == 0 && eCalledFor == eCalledForOperation.SelectionAndUpdation)
                {
                    bClickOk = false;
                    bOkclick = false;
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2711"), 1100380, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Admin-only rows are matched here, but only ticked rows are named. Example:
                // ticked Sales and Audit plus admin-only HR gives "Sales, Audit".
                oRow = oDs.Tables[0].Select("CHK=1" + sGrpAdmin);
                if (oRow != null && oRow.Length > 0)
                {
                    for (int i = 0; i < oRow.Length; i++)
                    {
                        try
                        {
                            if (oTools.ConvertToInt(oRow[i]["CHK"].ToString()) == 1)
                            {
                                if (sGrpsend.Trim() != "")
                                    sGrpsend = sGrpsend.Trim() + ", ";
                                sGrpsend = sGrpsend.Trim() + oRow[i]["GROUP_DESC"].ToString().Trim();
                            }
                        }
                        catch
                        {

                        }
                    }
                    oDsGroups = oDs.Copy();
                    OdsDeleted = oDs.Copy();
                    bClickOk = true;
                    bOkclick = true;
                    txtselectGroup.Text = sGrpsend;

                }
                else
                {
                    // Nothing matched. Update mode warns and stays open. Selection mode copies the
                    // data out, clears the flags, sets bforClear and closes.
                    if (eCalledFor == eCalledForOperation.SelectionAndUpdation)
                    {
                        oDsGroups = oDs.Copy();
                        OdsDeleted = oDs.Copy();
                        bClickOk = false;
                        bOkclick = false;
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2711"), 1100380, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    oDsGroups = oDs.Copy();
                    OdsDeleted = oDs.Copy();
                    bClickOk = false;
                    bOkclick = false;
                    bforClear = true;
                    Close();

                }

                if (oRow == null)
                {
                    bClickOk = false;
                }

                // The empty SelectionOnly path also falls through to here, so the dialog ends with
                // DialogResult.OK while bOkclick is false.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetSelectedGrps", this.Name, Constants.MASTERS);
                }
                catch
                {
                }
                // Any exception cancels the confirmation, so FormClosing treats the close as a
                // dismissal.
                bClickOk = false;
                bClickOk = false;
            }
        }

        /// <summary>
        /// Gets max value for inserting into Grid
        /// </summary>
        /// <returns></returns>
        private int GetMaxValue()
        {
            int iRetval = -1;
            string sErrMsg = "";
            string[] sSql = new string[1];

            DataSet oDsMaxT = new DataSet();
            try
            {
                // The next group code comes from the NEXT_GROUP_CODE counter in SYS_COUNTERS.
                // GetNextID writes it through iRetval, and iRetval stays -1 if the call does not
                // set it.
                oTools.GetNextID("NEXT_GROUP_CODE", "SYS_COUNTERS", ref iRetval, ref sErrMsg);
                return iRetval;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetMaxValue", this.Name, Constants.MASTERS);
                }
                catch
                {
                }
            }
            return iRetval;
        }

        /// <summary>
        /// Returns Currents Date in a String
        /// </summary>
        /// <returns></returns>
        private string fGetDate()
        {
            int iRetval = -1;
            string sErrMsg = "";
            string sRetVal = "";
            string sRetString = "Error";

            try
            {
                // Asks Tools for the current date. On failure the error is shown and whatever
                // sRetVal holds is returned. An exception returns the text "Error" instead.
                iRetval = oTools.GetDate(ref sRetVal, ref sErrMsg);
                if (iRetval != 1)
                {
                    MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return sRetVal;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "fGetDate", this.Name, Constants.MASTERS);
                }
                catch
                {
                }
                return sRetString;
            }
            return sRetVal;
        }



        /// <summary>
        /// Fills the Treelist with Groups
        /// </summary>
        /// <returns>Retuns 1 on sucessful execution else -1</returns>
        public int FillTreelist()
        {
            // A non-empty EditUpdate sets sOrigin to "X", which matches none of the origin
            // branches below, so no rows are preticked by origin.
            if (sIsEdit != "")
            {
                sOrigin = "X";
            }

            int iRetval = -1;
            string sErrMsg = string.Empty;
            string[] oSql = new string[3];
            string sLogin_name = oTools.LoginName;

            try
            {
                // For logins that are not admins: groups the login has an access row for
                // (GROUP_ADMIN from that row), plus groups with no access rows at all. CHK is 1
                // where sNwUser is a member, and rows are ordered ticked first, then by
                // description.
                if (sLogin_name.ToUpper() != Constants.ADMIN && !oTools.bAdminGroupUser)
                {
                    oSql[0] = "*,SELECT CASE ISNULL(UG.LOGIN_NAME,'') WHEN ''  THEN 0 ELSE 1 END as CHK , CASE ISNULL(UGA.LOGIN_NAME,'') WHEN ''  THEN 0 ELSE 1 END as GROUP_ADMIN, 'U' as ROW_STATUS," +
                              "UGM.GROUP_CODE, GROUP_DESC, IS_HOD, IS_PM, IS_PE,IS_TC,  " +
                              " IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU, LAST_EDITED_BY, " +
                              " LAST_EDITED_ON, SRV_ID  ,UG.IS_PRIMARY  " +
                              " FROM USER_GROUP_MSTR UGM " +
                              " LEFT join USERS_IN_GROUP UG ON UG.GROUP_CODE=UGM.GROUP_CODE AND UG.LOGIN_NAME=N'" + oTools.CompileSQL(sNwUser) + "' " +
                              " INNER join USER_GROUP_ACCESS UGA ON UGA.GROUP_CODE=UGM.GROUP_CODE AND UGA.LOGIN_NAME=N'" + oTools.CompileSQL(sLogin_name) + "' " +
                              " UNION ALL " +
                              "SELECT CASE ISNULL(UG.LOGIN_NAME,'') WHEN ''  THEN 0 ELSE 1 END as CHK , CASE null WHEN ''  THEN 0 ELSE 1 END as GROUP_ADMIN, 'U' as ROW_STATUS," +
                               "UGM.GROUP_CODE, GROUP_DESC, IS_HOD, IS_PM, IS_PE,IS_TC," +
                               " IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU, LAST_EDITED_BY," +
                               " LAST_EDITED_ON, SRV_ID  ,UG.IS_PRIMARY  " +
                               " FROM USER_GROUP_MSTR UGM" +
                               " LEFT join USERS_IN_GROUP UG ON UG.GROUP_CODE=UGM.GROUP_CODE AND UG.LOGIN_NAME=N'" + oTools.CompileSQL(sNwUser) + "'" +
                               " WHERE NOT EXISTS (SELECT 1 FROM USER_GROUP_ACCESS UGA WHERE UGA.GROUP_CODE=UGM.GROUP_CODE)" +
                               " ORDER BY CHK DESC,GROUP_DESC ASC";
                }
                else
                {
                    // Admin logins see every group. GROUP_ADMIN here reflects sNwUser's access
                    // row, not the login's.
                    oSql[0] = "*,SELECT CASE ISNULL(UG.LOGIN_NAME,'') WHEN ''  THEN 0 ELSE 1 END as CHK , CASE ISNULL(UGA.LOGIN_NAME,'') WHEN ''  THEN 0 ELSE 1 END as GROUP_ADMIN, 'U' as ROW_STATUS," +
                                "UGM.GROUP_CODE, GROUP_DESC, IS_HOD, IS_PM, IS_PE,IS_TC,  " +
                                " IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU, LAST_EDITED_BY, " +
                                " LAST_EDITED_ON, SRV_ID  ,UG.IS_PRIMARY  " +
                                " FROM USER_GROUP_MSTR UGM " +
                                " LEFT join USERS_IN_GROUP UG ON UG.GROUP_CODE=UGM.GROUP_CODE AND UG.LOGIN_NAME=N'" + oTools.CompileSQL(sNwUser) + "' " +
                                " LEFT join USER_GROUP_ACCESS UGA ON UGA.GROUP_CODE=UGM.GROUP_CODE AND UGA.LOGIN_NAME=N'" + oTools.CompileSQL(sNwUser) + "' ";
                }

                // Any result other than 1 is rethrown, and the catch turns it into a -1 return
                // after showing and logging the error.
                iRetval = oTools.GetData(oTools.Native, oSql, ref oDs, ref sErrMsg);
                if (iRetval != 1)
                {
                    throw new Exception(sErrMsg);
                }

                // With no rows the method returns 1 without adding the IMAGE column or binding the
                // grid.
                if (oDs == null || oDs.Tables.Count.Equals(0) || oDs.Tables[0].Rows.Count <= 0)
                {
                    return iRetval;
                }

                // Added after the query, with 0 as the default for every row.
                DataColumn dgGroup = new DataColumn("IMAGE", typeof(int));
                dgGroup.DefaultValue = 0;
                oDs.Tables[0].Columns.Add(dgGroup);
                DataRow[] foundVendRows;
                DataRow[] foundCustRows;
                DataRow[] foundOUnitRows;
                DataRow[] foundPubGrpRows;
                string sFilterGr = string.Empty;
                // Origin preticking marks matching rows "A" and commits them at once, so later
                // Select calls see the new CHK values.
                if (sOrigin == "C")//Cust
                {
                    foundCustRows = oDs.Tables[0].Select("IS_CUST=1");
                    if (foundCustRows != null)
                    {
                        foreach (DataRow d in foundCustRows)
                        {
                            d["CHK"] = 1;
                            d["ROW_STATUS"] = "A";
                        }
                    }
                    oDs.Tables[0].AcceptChanges();
                }
                else if (sOrigin == "V")//Vendor
                {
                    foundVendRows = oDs.Tables[0].Select("IS_VEND=1");
                    if (foundVendRows != null)
                    {
                        foreach (DataRow d in foundVendRows)
                        {
                            d["CHK"] = 1;
                            d["ROW_STATUS"] = "A";
                        }
                    }
                    oDs.Tables[0].AcceptChanges();
                }
                else if (sOrigin == "O")//Other Unit
                {
                    foundOUnitRows = oDs.Tables[0].Select("IS_OU=1");
                    if (foundOUnitRows != null)
                    {
                        foreach (DataRow d in foundOUnitRows)
                        {
                            d["CHK"] = 1;
                            d["ROW_STATUS"] = "A";
                        }
                    }
                    oDs.Tables[0].AcceptChanges();
                }
                if (oDsPubGroups != null && oDsPubGroups.Tables.Count > 0 && oDsPubGroups.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow d in oDsPubGroups.Tables[0].Rows)
                    {
                        // The GROUP_CODE value is inserted unquoted into the filter expression.
                        foundPubGrpRows = oDs.Tables[0].Select("GROUP_CODE=" + d["GROUP_CODE"].ToString());
                        if (foundPubGrpRows != null && foundPubGrpRows.Length > 0)
                        {
                            foundPubGrpRows[0]["CHK"] = 1;
                        }
                        oDs.Tables[0].AcceptChanges();
                    }
                }

                sFilterGr = string.Empty;
                if (bFilterGrp)
                {
                    if (iSuperRight == 2 || iSuperRight == 3)
                    {
                        // The groups are combined into one OR filter, for example "( GROUP_CODE=3
                        // OR GROUP_CODE=7)".
                        for (int i = 0; i < oDtGrpList.Rows.Count; i++)
                        {
                            if (sFilterGr.Length > 0)
                                sFilterGr += " OR ";
                            sFilterGr += " GROUP_CODE=" + oDtGrpList.Rows[i]["GROUP_CODE"].ToString() + "";
                        }
                        if (sFilterGr.Length > 0)
                            sFilterGr = "(" + sFilterGr + ")";
                    }
                }
                if (sFilterGr.Length > 0)
                    oDs.Tables[0].DefaultView.RowFilter = sFilterGr;

                // Applied last, so the caller's earlier selection overrides both origin and
                // published-group ticks on the same rows.
                if (oDsGroups != null && oDsGroups.Tables.Count > 0 && oDsGroups.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow d in oDsGroups.Tables[0].Rows)
                    {
                        DataRow[] foundSameGr = oDs.Tables[0].Select("GROUP_CODE=" + d["GROUP_CODE"]?.ToString());
                        if (foundSameGr != null && foundSameGr.Length > 0)
                        {
                            foundSameGr[0]["CHK"] = d["CHK"];
                            if (oDsGroups.Tables[0].Columns.Contains("IS_PRIMARY") && oDs.Tables[0].Columns.Contains("IS_PRIMARY"))
                                foundSameGr[0]["IS_PRIMARY"] = d["IS_PRIMARY"];
                        }
                        oDs.Tables[0].AcceptChanges();
                    }
                }

                // With GROUP_CODE as primary key, adding a row whose code already exists in the
                // table throws.
                oDs.Tables[0].PrimaryKey = new DataColumn[] { oDs.Tables[0].Columns["GROUP_CODE"] };
                // The grid is bound to the DefaultView, so the RowFilter above hides rows in the
                // grid, and check-all then only changes the visible rows.
                grdGroups.DataSource = oDs.Tables[0].DefaultView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iRetval = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "FillTreelist", this.Name, Constants.MASTERS);
                }
                catch
                {
                }
            }
            return iRetval;
        }


        /// <summary>
        /// Callded when user needs to be added to the list
        /// </summary>
        /// <param name="sGrp">Groupname</param>
        /// <returns>Returns 1 on Sucessful Execution else -1</returns>
        private int fUserGroupInsertion(string sGrp, int iChk, int iCust, int iVendor, int iOtherUnit)
        {

            int iRetValue = -1;
            // This local shadows the field of the same name, so the field keeps its value.
            int iGrpcde = 0;
            string sErrMsg = "";
            int iSrv_ID;
            string sLogining, sLoginDTe;
            string[] sInsSql = null;
            string[] sUpdSql = null;
            string[] sSql = null;
            WSecurity.Tools oSecTool = new WSecurity.Tools(ref oTools);

            try
            {
                iSrv_ID = oTools.ServerID;
                sLogining = oTools.LoginName;
                sLoginDTe = fGetDate();
                // The date and the new group code are fetched before any SQL runs. GetMaxValue
                // gives -1 if the counter was not read.
                iGrpcde = GetMaxValue();
                sInsSql = new string[2];
                sUpdSql = new string[2];
                sSql = new string[2];

                string[] oSql = new string[1];
                string sLogin_name = oTools.LoginName;
                DataSet oDs1 = new DataSet();

                oSql[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLogin_name) + "'";
                // A failed lookup throws. The insert statement is only built when the login has a
                // USER_MSTR row.
                if ((oTools.GetData(oTools.Native, oSql, ref oDs1, ref sErrMsg)) < 1)
                {
                    throw new Exception(sErrMsg);
                }

                if (oDs1 != null && oDs1.Tables.Count > 0 && oDs1.Tables[0].Rows.Count > 0)
                {
                    // IS_HOD, IS_PE, IS_TC, IS_VCA, IS_SEC and IS_CONS are always written as 1.
                    // IS_PM, IS_VEND, IS_CUST and IS_OU come from the add dialog.
                    sInsSql[0] = "INSERT INTO USER_GROUP_MSTR(GROUP_CODE, GROUP_DESC, IS_HOD, IS_PE ,IS_PM , IS_TC, " +
                                    "IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU," +
                                    "LAST_EDITED_BY, LAST_EDITED_ON, SRV_ID) values(" + iGrpcde.ToString() + ",N'" + oTools.CompileSQL(sGrp).Trim() +
                                    "',1, 1," + iChk.ToString() + ",1,1,1," + iVendor.ToString() + "," + iCust.ToString() + "," +
                                    "1," + iOtherUnit.ToString() + ",N' " + oTools.CompileSQL(sLogining) + " ',' " + sLoginDTe + " '," + iSrv_ID.ToString() + ")";
                }

                iRetValue = oTools.ExecuteSQL(oTools.Native, sInsSql, ref sSql, ref sErrMsg);

                if (iRetValue != 1)
                {
                    throw new Exception(sErrMsg);
                }

                // The new group is also added to the grid table, unticked and with status 'A', and
                // left uncommitted. The caller then refills the list.
                DataRow dr = oDs.Tables[0].NewRow();
                dr["GROUP_CODE"] = iGrpcde;
                dr["IMAGE"] = 0;
                dr["CHK"] = 0;
                dr["ROW_STATUS"] = 'A';
                dr["GROUP_DESC"] = sGrp.ToString().Trim();
                dr["IS_PM"] = iChk;
                dr["IS_VEND"] = iVendor;
                dr["IS_CUST"] = iCust;
                dr["IS_OU"] = iOtherUnit;
                dr["GROUP_ADMIN"] = 0;


                oDs.Tables[0].Rows.Add(dr);

                // iRetValue is already 1 from the insert. These checks only refresh the right
                // flags and iSuperRight with the same mapping as Load.
                WSecurity.CSecurity oSec = new WSecurity.CSecurity(ref oTools);
                iAddRight = 0;
                iEditRight = 0;

                // Check for Security rights
                if (oSec.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.User, 88, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ADD, ref sErrMsg))
                {
                    iAddRight = 1;
                    iRetValue = 1;
                }
                if (oSec.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.User, 88, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.EDIT, ref sErrMsg))
                {
                    iEditRight = 1;
                    iRetValue = 1;
                }

                if (iAddRight == 1 && iEditRight == 1)
                    iSuperRight = 1;
                else if (iAddRight == 1 && iEditRight == 0)
                    iSuperRight = 1;
                else if (iAddRight == 0 && iEditRight == 1)
                    iSuperRight = 2;
                else
                    iSuperRight = 0;
                //End security
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "fUserGroupInsertion", this.Name, Constants.MASTERS);
                }
                catch
                {
                }
                iRetValue = -1;
            }

            finally
            {
                // Only the local statement arrays are released. The caller decides whether to
                // reload the list.
                sInsSql = null;
                sUpdSql = null;
                sSql = null;

            }

            return iRetValue;

        }

        #endregion

        /// <summary>
        /// When the focused row is ticked and no row in the table has CHK = 1 yet, that row becomes
        /// primary. Unticking clears its primary flag and marks it "D". Each change is committed
        /// and copied to OdsDeleted.
        /// </summary>
        private void rpiSelect_CheckStateChanged(object sender, EventArgs e)
        {
            DataRow dr;
            DataRow[] foundRows = null;
            DevExpress.XtraEditors.CheckEdit chkEdit = (DevExpress.XtraEditors.CheckEdit)sender;
            dr = gvGroups.GetDataRow(gvGroups.FocusedRowHandle);
            if (dr != null)
            {
                if (chkEdit.Checked && (int)chkEdit.EditValue == 1)
                {
                    foundRows = oDs.Tables[0].Select("CHK=1");
                    if (foundRows != null && foundRows.Length == 0)
                    {
                        dr["IS_PRIMARY"] = 1;
                        dr["ROW_STATUS"] = "U";
                    }
                    dr["ROW_STATUS"] = "U";
                }
                else
                {
                    dr["IS_PRIMARY"] = 0;
                    dr["ROW_STATUS"] = "D";
                }
            }
            oDs.Tables[0].AcceptChanges();
            OdsDeleted = oDs.Copy();
        }

        /// <summary>
        /// Only a ticked row may become primary. For an unticked row (CHK of 0, or a value that
        /// does not parse) the radio editor is made read-only.
        /// </summary>
        private void rpiPrimaryGroup_Enter(object sender, EventArgs e)
        {
            DataRow dr;
            int icheck = 0;
            DataRow[] foundRows = null;
            try
            {
                dr = gvGroups.GetDataRow(gvGroups.FocusedRowHandle);
                if (dr != null)
                {
                    int.TryParse(dr["CHK"].ToString(), out icheck);
                }
                if (icheck == 1)
                {
                    this.rpiPrimaryGroup.ReadOnly = false;
                }
                else if (icheck == 0)
                {
                    this.rpiPrimaryGroup.ReadOnly = true;
                    return;
                }
                if (dr != null)
                {
                    // Clears the primary flag on every ticked row, then sets it on the focused
                    // row, so at most one ticked row is primary.
                    foundRows = oDs.Tables[0].Select("CHK=1");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        for (int i = 0; i < foundRows.Length; i++)
                        {
                            foundRows[i]["IS_PRIMARY"] = 0;
                        }
                    }
                    dr["IS_PRIMARY"] = 1;
                    oDs.Tables[0].AcceptChanges();
                }
            }
            catch (Exception)
            {
            }
        }

        private void gvGroups_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
        }

        private void rpiSelect_Leave(object sender, EventArgs e)
        {
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtselectGroup;
        private System.Windows.Forms.Label lblGroup;
        private System.Windows.Forms.Button btnok;
        private System.Windows.Forms.Button btnAddnwGroup;
        private System.Windows.Forms.Button btncancel;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraGrid.GridControl grdGroups;
        private DevExpress.XtraGrid.Views.Grid.GridView gvGroups;
        /// <summary>
        /// Set up with ValueChecked 1 and ValueUnchecked 0, so CHK holds the integers that the
        /// Select filters and the cast in rpiSelect_CheckStateChanged expect.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiSelect;
        private DevExpress.XtraGrid.Columns.GridColumn gcChk;
        private DevExpress.XtraGrid.Columns.GridColumn gcGroupCode;
        private DevExpress.XtraGrid.Columns.GridColumn gcGroupDesc;
        private System.Windows.Forms.CheckBox chkSelGrp;
        private DevExpress.XtraGrid.Columns.GridColumn gcPrimaryGroup;
        private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup rpiPrimaryGroup;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds gcChk to CHK through rpiSelect, gcGroupCode to GROUP_CODE, gcGroupDesc to
        /// GROUP_DESC (read-only) and gcPrimaryGroup to IS_PRIMARY through the radio editor. It
        /// also wires every grid, editor, button and form event handled above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGroupList));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtselectGroup = new System.Windows.Forms.TextBox();
            this.lblGroup = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnok = new System.Windows.Forms.Button();
            this.btnAddnwGroup = new System.Windows.Forms.Button();
            this.btncancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grdGroups = new DevExpress.XtraGrid.GridControl();
            this.gvGroups = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcChk = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcGroupCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcGroupDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcPrimaryGroup = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiPrimaryGroup = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
            this.chkSelGrp = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiPrimaryGroup)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtselectGroup);
            this.groupBox1.Controls.Add(this.lblGroup);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // txtselectGroup
            // 
            resources.ApplyResources(this.txtselectGroup, "txtselectGroup");
            this.txtselectGroup.Name = "txtselectGroup";
            this.txtselectGroup.ReadOnly = true;
            // 
            // lblGroup
            // 
            resources.ApplyResources(this.lblGroup, "lblGroup");
            this.lblGroup.Name = "lblGroup";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Group.ICO");
            // 
            // btnok
            // 
            resources.ApplyResources(this.btnok, "btnok");
            this.btnok.Name = "btnok";
            this.btnok.UseVisualStyleBackColor = true;
            this.btnok.Click += new System.EventHandler(this.btnok_Click);
            // 
            // btnAddnwGroup
            // 
            resources.ApplyResources(this.btnAddnwGroup, "btnAddnwGroup");
            this.btnAddnwGroup.Name = "btnAddnwGroup";
            this.btnAddnwGroup.UseVisualStyleBackColor = true;
            this.btnAddnwGroup.Click += new System.EventHandler(this.btnAddnwGroup_Click);
            // 
            // btncancel
            // 
            resources.ApplyResources(this.btncancel, "btncancel");
            this.btncancel.Name = "btncancel";
            this.btncancel.UseVisualStyleBackColor = true;
            this.btncancel.Click += new System.EventHandler(this.btncancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAddnwGroup);
            this.panel1.Controls.Add(this.btnok);
            this.panel1.Controls.Add(this.btncancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // grdGroups
            // 
            resources.ApplyResources(this.grdGroups, "grdGroups");
            this.grdGroups.MainView = this.gvGroups;
            this.grdGroups.Name = "grdGroups";
            this.grdGroups.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiSelect,
            this.rpiPrimaryGroup});
            this.grdGroups.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvGroups});
            // 
            // gvGroups
            // 
            this.gvGroups.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcChk,
            this.gcGroupCode,
            this.gcGroupDesc,
            this.gcPrimaryGroup});
            this.gvGroups.GridControl = this.grdGroups;
            this.gvGroups.Name = "gvGroups";
            this.gvGroups.OptionsView.ShowAutoFilterRow = true;
            this.gvGroups.OptionsView.ShowGroupPanel = false;
            this.gvGroups.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.gvGroups.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvGroups_FocusedRowChanged);
            this.gvGroups.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.gvGroups_FocusedColumnChanged);
            this.gvGroups.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvGroups_CellValueChanged);
            this.gvGroups.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvGroups_CellValueChanging);
            // 
            // gcChk
            // 
            resources.ApplyResources(this.gcChk, "gcChk");
            this.gcChk.ColumnEdit = this.rpiSelect;
            this.gcChk.FieldName = "CHK";
            this.gcChk.MaxWidth = 30;
            this.gcChk.Name = "gcChk";
            this.gcChk.OptionsColumn.AllowMove = false;
            this.gcChk.OptionsColumn.AllowSize = false;
            this.gcChk.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiSelect
            // 
            resources.ApplyResources(this.rpiSelect, "rpiSelect");
            this.rpiSelect.Name = "rpiSelect";
            this.rpiSelect.ValueChecked = 1;
            this.rpiSelect.ValueUnchecked = 0;
            this.rpiSelect.CheckStateChanged += new System.EventHandler(this.rpiSelect_CheckStateChanged);
            this.rpiSelect.Leave += new System.EventHandler(this.rpiSelect_Leave);
            // 
            // gcGroupCode
            // 
            resources.ApplyResources(this.gcGroupCode, "gcGroupCode");
            this.gcGroupCode.FieldName = "GROUP_CODE";
            this.gcGroupCode.Name = "gcGroupCode";
            this.gcGroupCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcGroupDesc
            // 
            resources.ApplyResources(this.gcGroupDesc, "gcGroupDesc");
            this.gcGroupDesc.FieldName = "GROUP_DESC";
            this.gcGroupDesc.Name = "gcGroupDesc";
            this.gcGroupDesc.OptionsColumn.AllowEdit = false;
            this.gcGroupDesc.OptionsColumn.AllowFocus = false;
            this.gcGroupDesc.OptionsColumn.AllowMove = false;
            this.gcGroupDesc.OptionsColumn.AllowSize = false;
            this.gcGroupDesc.OptionsColumn.ReadOnly = true;
            // 
            // gcPrimaryGroup
            // 
            resources.ApplyResources(this.gcPrimaryGroup, "gcPrimaryGroup");
            this.gcPrimaryGroup.ColumnEdit = this.rpiPrimaryGroup;
            this.gcPrimaryGroup.FieldName = "IS_PRIMARY";
            this.gcPrimaryGroup.Name = "gcPrimaryGroup";
            this.gcPrimaryGroup.OptionsColumn.AllowMove = false;
            this.gcPrimaryGroup.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            // 
            // rpiPrimaryGroup
            // 
            this.rpiPrimaryGroup.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rpiPrimaryGroup.Items"), resources.GetString("rpiPrimaryGroup.Items1"))});
            this.rpiPrimaryGroup.Name = "rpiPrimaryGroup";
            this.rpiPrimaryGroup.Enter += new System.EventHandler(this.rpiPrimaryGroup_Enter);
            // 
            // chkSelGrp
            // 
            resources.ApplyResources(this.chkSelGrp, "chkSelGrp");
            this.chkSelGrp.Name = "chkSelGrp";
            this.chkSelGrp.UseVisualStyleBackColor = true;
            this.chkSelGrp.CheckStateChanged += new System.EventHandler(this.chkSelGrp_CheckStateChanged);
            // 
            // frmGroupList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkSelGrp);
            this.Controls.Add(this.grdGroups);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGroupList";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmGroupList_FormClosing);
            this.Load += new System.EventHandler(this.frmGroupList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmGroupList_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmGroupList_KeyPress);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdGroups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGroups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiPrimaryGroup)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// SelectionOnly (1) is the default set on the form. SelectionAndUpdation (2) tightens OK
        /// and locks the tick editor for users without rights.
        /// </summary>
        public enum eCalledForOperation
        {
            SelectionOnly = 1,
            SelectionAndUpdation = 2
        }
    }
}

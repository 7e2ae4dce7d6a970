/*
 * Edits one login's plant assignments in a dialog with two grids: plants not yet assigned on the
 * left, and assigned plants with a default checkbox on the right. On load, FillPlantDetails reads
 * every plant with an IS_SELECTED flag into one table, and the left grid shows only the rows whose
 * flag is 0. The right table comes from FillAssignedPlants, or from a DataSet the caller placed in
 * oDsSelectedPlants before showing the form. Select and deselect actions flip IS_SELECTED in the
 * available table and import or remove rows in the assigned table, so both tables describe the
 * same split. OK closes only when exactly one plant is default, leaving the result in the public
 * oDsSelectedPlants and iFormOperation; this form reads from the database but writes nothing back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using WMsg;
using System.Security.Cryptography;
using System.Resources;

namespace Utilities
{
    public class frmAssignPlantToUser : System.Windows.Forms.Form
    {
        /// <summary>
        /// Supplies the connection, GetData, ErrorLog and the caption used by every message box.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// Status of the most recent data call, shared by load and both fill methods; 1 means
        /// success and -1 means failure.
        /// </summary>
        private int iRet = -1;        
        private DevExpress.XtraGrid.GridControl gcPlantslist;        
        private DevExpress.XtraGrid.Views.Grid.GridView gvPlantlist;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnSelctAll;
        private System.Windows.Forms.Button btnDeselect;
        private System.Windows.Forms.Button btnDeselctAll;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private DevExpress.XtraGrid.Columns.GridColumn gcPlantName;
        private System.Windows.Forms.GroupBox gbAvlblePlants;
        private System.Windows.Forms.GroupBox gbAssigndPlants;        
        private DevExpress.XtraGrid.GridControl gcAssignedPlants;
        private DevExpress.XtraGrid.Views.Grid.GridView gvAssignedPlants;
        private DevExpress.XtraGrid.Columns.GridColumn gcAssgndPlantName;
        private DevExpress.XtraGrid.Columns.GridColumn gcSetasDefault;
        /// <summary>
        /// Every plant for the login, with IS_SELECTED marking those on the assigned side; its
        /// DefaultView row filter decides what the left grid shows.
        /// </summary>
        private DataSet oDsAvialablePlants = new DataSet();
        /// <summary>
        /// Public so a caller can pre-fill it before the form loads, which skips the
        /// assigned-plants query, and read it after OK; rows need PLANT_ID, PLANT_DESC and
        /// IS_DEFAULT.
        /// </summary>
        public DataSet oDsSelectedPlants = new DataSet();
        private string sErr = string.Empty;
        /// <summary>
        /// Stays 0 on Cancel or a failed OK check and becomes 1 only after the default check in
        /// btnOk_Click passes.
        /// </summary>
        public int iFormOperation= 0;
        private string sLoginName = string.Empty;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiChkEdit;
        private DevExpress.XtraGrid.Columns.GridColumn gcPlantCode;
        /// <summary>
        /// When true, the dialog only shows the assignments.
        /// </summary>
        private bool bUserInfoOnly = false;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="roTools"></param>
        /// <param name="sLogin"></param>
        public frmAssignPlantToUser(ref Shared.Tools roTools,string sLogin, bool bUserInfo)
        {
            try
            {
                InitializeComponent();
                // The ref parameter is only read here; the form keeps the object reference that
                // the caller's variable held at this point.
                oTools = roTools;
                sLoginName = sLogin;
                bUserInfoOnly = bUserInfo;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Form load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmAssignPlantToUser_Load(object sender, System.EventArgs e)
        {
            DataRow[] oDrArraySelPlants = new DataRow[1];
            int iTemp = 0;
            try
            {
                // In view-only mode every editing button and the default column are locked,
                // leaving Cancel as the way out.
                if (bUserInfoOnly)
                {
                    this.btnSelect.Enabled = false;
                    this.btnSelctAll.Enabled = false;
                    this.btnDeselect.Enabled = false;
                    this.btnDeselctAll.Enabled = false;
                    this.btnOk.Enabled = false;
                    gcSetasDefault.OptionsColumn.ReadOnly = true;
                }
                else
                {
                    this.btnSelect.Enabled = true;
                    this.btnSelctAll.Enabled = true;
                    this.btnDeselect.Enabled = true;
                    this.btnDeselctAll.Enabled = true;
                    this.btnOk.Enabled = true;
                    gcSetasDefault.OptionsColumn.ReadOnly = false;
                }

                // Available plants must load first, because the pre-filled branch below walks
                // their rows.
                iRet = FillPlantDetails(sLoginName, ref sErr);
                if (iRet != 1)
                    throw new Exception(sErr);

                // The assigned plants are queried only when the caller supplied no table.
                if (oDsSelectedPlants == null || oDsSelectedPlants.Tables.Count == 0)
                    iRet = FillAssignedPlants(sLoginName, ref sErr);
                else
                {
                    gcAssignedPlants.DataSource = oDsSelectedPlants.Tables[0];
                    // Re-derives IS_SELECTED from the supplied table, because the query flagged
                    // plants by what is stored, not by the caller's pending choice; for example, a
                    // stored plant missing from the supplied rows gets 0 and appears on the left.
                    for (int i = 0; i < this.oDsAvialablePlants.Tables[0].Rows.Count; i++)
                    {
                        // A PLANT_ID that fails to parse leaves iTemp at 0, so the filter becomes
                        // PLANT_ID = 0.
                        int.TryParse(this.oDsAvialablePlants.Tables[0].Rows[i]["PLANT_ID"].ToString(), out iTemp);
                        oDrArraySelPlants = oDsSelectedPlants.Tables[0].Select("PLANT_ID = " + iTemp);
                        if (oDrArraySelPlants.Length != 0)
                        {
                            this.oDsAvialablePlants.Tables[0].Rows[i]["IS_SELECTED"] = 1;
                        }
                        else
                        {
                            this.oDsAvialablePlants.Tables[0].Rows[i]["IS_SELECTED"] = 0;
                        }
                    }

                    // Commits the flag edits so the rows carry no pending changes.
                    oDsAvialablePlants.Tables[0].AcceptChanges();
                }

                // In the pre-filled branch iRet still holds the 1 from FillPlantDetails, so this
                // check can only fail after FillAssignedPlants.
                if (iRet != 1)
                    throw new Exception(sErr);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Escapes a value for use inside a quoted SQL literal
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string sValue)
        {
            // Doubles each single quote so the value stays inside an N'...' literal, for example
            // O'Neil becomes O''Neil; null becomes an empty string.
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }
        /// <summary>
        /// Method to get available plants
        /// </summary>
        /// <param name="sLoginName"></param>
        /// <returns></returns>
        public int FillPlantDetails(string sLoginName,ref string sErr)
        {
            string[] sQueries = new string[1];

            try
            {
                // Unions the login's assigned plants, flagged IS_SELECTED 1, with all other
                // plants, flagged 0, both with IS_DEFAULT 0; the halves split PLANT_MASTER by IN
                // and NOT IN over the same subquery, sorted by description.
                sQueries[0] =  "*,SELECT PLANT_ID,PLANT_CODE,PLANT_DESC,1 AS IS_SELECTED,0 AS IS_DEFAULT FROM PLANT_MASTER WHERE PLANT_ID IN ( ";
                sQueries[0] += " SELECT PM.PLANT_ID FROM PLANT_MASTER PM INNER JOIN USER_PLANTS UP ON PM.PLANT_ID= UP.PLANT_ID WHERE UP.LOGIN_NAME =  N'" + EscapeSqlLiteral(sLoginName) + "') ";
                sQueries[0] += " UNION SELECT PLANT_ID,PLANT_CODE,PLANT_DESC,0 AS IS_SELECTED,0 AS IS_DEFAULT  FROM PLANT_MASTER WHERE PLANT_ID NOT IN ( ";
                sQueries[0] += " SELECT PM.PLANT_ID FROM PLANT_MASTER PM INNER JOIN USER_PLANTS UP ON PM.PLANT_ID= UP.PLANT_ID"; 
                sQueries[0] += " WHERE UP.LOGIN_NAME= N'" + EscapeSqlLiteral(sLoginName) +"') ORDER BY PLANT_DESC";
                    
                // GetData fills the DataSet passed by ref, and any status other than 1 is treated
                // as failure with sErr as the message.
                iRet = oTools.GetData(oTools.Native, sQueries, ref oDsAvialablePlants, ref sErr);
                if (iRet != 1)
                    throw new Exception(sErr);

                if (oDsAvialablePlants != null && oDsAvialablePlants.Tables.Count > 0)
                {
                    // Binding the filtered DefaultView lets a change to IS_SELECTED move a row out
                    // of or back into the left grid without rebinding.
                    oDsAvialablePlants.Tables[0].DefaultView.RowFilter = "IS_SELECTED =0";
                    gcPlantslist.DataSource = oDsAvialablePlants.Tables[0].DefaultView;                    
                }
                // Returns 1 even when no table came back, in which case nothing is bound.
                return 1;                
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    // Logging is wrapped separately so a logging failure cannot escape after the
                    // message was shown.
                    oTools.ErrorLog(exp.ToString(), exp.Message, "frmAssignPlantToUser", this.Name, "Utilities");
                }
                catch { }
                return -1;                
            }
            finally
            {
                sQueries = null;
                // sErr is passed by ref, so this also clears the caller's variable on every exit,
                // whether the call succeeded or failed.
                sErr = null;
            }
        }
        /// <summary>
        /// Method to get plants which already assigned to user
        /// </summary>
        /// <param name="sLoginName"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int FillAssignedPlants(string sLoginName,ref string sErr)
        {
            string[] sQueries = new string[1];

            try
            {
                // Reads the stored IS_DEFAULT, which the available-plants query fixes at 0, so
                // only this path brings existing defaults into the right grid.
                sQueries[0] = "*,select PM.PLANT_ID,PM.PLANT_CODE,PM.PLANT_DESC,UP.IS_DEFAULT from PLANT_MASTER PM";
                sQueries[0] += " INNER JOIN USER_PLANTS UP ON PM.PLANT_ID= UP.PLANT_ID WHERE UP.LOGIN_NAME =  N'" + EscapeSqlLiteral(sLoginName) + "' ORDER BY PLANT_DESC";                

                iRet = oTools.GetData(oTools.Native, sQueries, ref oDsSelectedPlants, ref sErr);
                if (iRet != 1)
                    throw new Exception(sErr);

                if (oDsSelectedPlants != null && oDsSelectedPlants.Tables.Count > 0)
                {                    
                    // Binding the table itself makes rows imported or removed later show
                    // immediately.
                    gcAssignedPlants.DataSource = oDsSelectedPlants.Tables[0];                    
                }
                return 1;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "frmAssignPlantToUser", this.Name, "Utilities");
                }
                catch { }                
                return -1;
            }
        }
        /// <summary>
        /// Method to get selected plants
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            DataRow[] oDrArrayDefauls;
            try
            {
                //if no plant is set as default in assigned plants
                oDrArrayDefauls = oDsSelectedPlants.Tables[0].Select("IS_DEFAULT = 1");
                // Zero defaults and more than one default each show their own message and keep the
                // form open; only exactly one continues.
                if (oDrArrayDefauls.Length == 0)                
                    MessageBox.Show(MsgManager.GetMessage("M_2574"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);                
                else if ( oDrArrayDefauls.Length > 1)                
                    MessageBox.Show(MsgManager.GetMessage("M_2298"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);                                
                else  
                {
                    // Set before Close so the value is already 1 when the form closes.
                    iFormOperation = 1;
                    this.Close();
                }
               
          }
          catch (Exception exp)
          {
              MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
              try
              {
                  oTools.ErrorLog(exp.ToString(), exp.Message, "frmAssignPlantToUser", this.Name, "Utilities");
              }
              catch { }              
          }        
        }
        /// <summary>
        /// Button click event of individual plant selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelect_Click(object sender, System.EventArgs e)
        {
            SelectUser(true);
        }
        //Method to select all plants
        private void btnSelctAll_Click(object sender, System.EventArgs e)
        {
            SelectUser(false);			
        }
        //method to deselect a plant
        private void btnDeselect_Click(object sender, System.EventArgs e)
        {
            DeselectUser(true);
        }
        //Method to deselect all plants
        private void btnDeselctAll_Click(object sender, System.EventArgs e)
        {
            DeselectUser(false);
        }
        /// <summary>
        /// Method to select plants
        /// </summary>
        /// <param name="bSelectedPlants"></param>
        private void SelectUser(bool bSelectedPlants)
        {
            // Reads the left grid's selection; true moves only highlighted rows, and false moves
            // every row still unassigned.
            int Counter = gvPlantlist.SelectedRowsCount;

            DataRow[] odrArray = new DataRow[Counter];

            try
            {
                if (bSelectedPlants)
                {
                    if (gvPlantlist.SelectedRowsCount > 0)
                    {
                        int[] SourceRowCollection = gvPlantlist.GetSelectedRows();
                        for (int i = 0; i < Counter; i++)
                        {
                            // Handles are turned into DataRows before any flag changes, because
                            // setting IS_SELECTED to 1 drops the row from the filtered view and
                            // would shift the remaining handles.
                            odrArray[i] = this.gcPlantslist.FocusedView.GetDataRow(SourceRowCollection[i]);
                        }
                        for (int j = 0; j < odrArray.Length; j++)
                        {
                            // ImportRow copies the row's values, including IS_DEFAULT 0 from the
                            // available query, so moved plants arrive unchecked as default.
                            odrArray[j]["IS_SELECTED"] = 1;
                            //copy into assigned plants
                            oDsSelectedPlants.Tables[0].ImportRow(odrArray[j]);
                        }
                        //accept the changes
                        oDsSelectedPlants.AcceptChanges();
                        // Both DataSets are committed so neither keeps pending row states between
                        // moves.
                        oDsAvialablePlants.AcceptChanges();
                    }
                }
                else
                {
                    //Select all plants
                    odrArray = oDsAvialablePlants.Tables[0].Select("IS_SELECTED = 0");
                    // Select runs on the table, not the grid, so rows hidden by the left grid's
                    // auto-filter row are moved as well.
                    for (int j = 0; j < odrArray.Length; j++)
                    {
                        odrArray[j]["IS_SELECTED"] = 1;
                        //copy into assigned plants datatable
                        oDsSelectedPlants.Tables[0].ImportRow(odrArray[j]);
                    }
                    //accept the changes
                    oDsSelectedPlants.AcceptChanges();
                    oDsAvialablePlants.AcceptChanges();
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "frmAssignPlantToUser", this.Name, "Utilities");
                }
                catch { }
            }
            finally
            {
                odrArray = null;
            }
        }
        /// <summary>
        /// Method to deselect plants
        /// </summary>
        /// <param name="bSelectedPlants"></param>
        private void DeselectUser(bool bSelectedPlants)
        {
            // Mirrors SelectUser for the right grid; true removes highlighted rows and false
            // clears every assignment.
            int Counter = gvAssignedPlants.SelectedRowsCount;
            DataRow[] odrArray = new DataRow[Counter];
            DataRow[] odrAr = new DataRow[Counter];
            DataRow[] odrArrayAvailablePlants;
            int iTemp = 0;

            try
            {
                if (bSelectedPlants)
                {
                    if (gvAssignedPlants.SelectedRowsCount > 0)
                    {
                        int[] SourceRowCollection = gvAssignedPlants.GetSelectedRows();
                        for (int i = 0; i < Counter; i++)
                        {
                            // Rows are collected before removal, because each Rows.Remove changes
                            // the handles of later rows.
                            odrArray[i] = this.gcAssignedPlants.FocusedView.GetDataRow(SourceRowCollection[i]);
                        }
                        for (int j = 0; j < odrArray.Length; j++)
                        {
                            // The matching available row is found by PLANT_ID and its flag cleared
                            // so it reappears on the left; when no match exists, the assigned row
                            // is still removed.
                            int.TryParse(odrArray[j]["PLANT_ID"].ToString(), out iTemp);
                            odrArrayAvailablePlants   = oDsAvialablePlants.Tables[0].Select("PLANT_ID = " + iTemp);
                            if (odrArrayAvailablePlants.Length != 0)
                                odrArrayAvailablePlants[0]["IS_SELECTED"] = 0;
                            oDsSelectedPlants.Tables[0].Rows.Remove(odrArray[j]);
                        }
                    }
                }
                else
                {
                    // Every flagged available row is reset, then the assigned table is emptied in
                    // one step.
                    odrArray = oDsAvialablePlants.Tables[0].Select("IS_SELECTED = 1");
                    for (int j = 0; j < odrArray.Length; j++)
                    {
                        odrArray[j]["IS_SELECTED"] = 0;
                    }

                    oDsSelectedPlants.Tables[0].Rows.Clear();
                }

                // Committed last so the removals and flag changes from either branch leave no
                // pending state.
                oDsAvialablePlants.AcceptChanges();
                oDsSelectedPlants.AcceptChanges();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "frmAssignPlantToUser", this.Name, "Utilities");
                }
                catch { }
            }
            finally
            {
                odrArray = null;
                odrAr = null;
            }
        }
        /// <summary>
        /// Button click event to exit from the fomr
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Method to capture check box value changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rpiChkEdit_CheckStateChanged(object sender, EventArgs e)
        {
            // Runs when a default checkbox in the right grid changes, and keeps the assigned table
            // to at most one default.
            DevExpress.XtraGrid.Views.Grid.GridView oGridView = null;
            oGridView = (DevExpress.XtraGrid.Views.Grid.GridView)gcAssignedPlants.FocusedView;
            DataRow oDr = null;
            DataRow[] oDrArray = null;
            int iIsDefault = 0;

            try
            {
                // A negative handle means no data row has focus, so nothing changes.
                if (oGridView.FocusedRowHandle < 0) return;

                DevExpress.XtraGrid.Columns.ColumnFilterInfo defInfo = gcSetasDefault.FilterInfo;
                // The view's filter is lifted during the edit and restored afterwards with the
                // column's filter info, so the grid's filter state is put back.
                string oldFilter = oGridView.ActiveFilterString;
                oGridView.ActiveFilterString = string.Empty;

                int[] iRowHandlers = oGridView.GetSelectedRows();
                // Only the first selected row is acted on.
                if (iRowHandlers.Length != 0)
                    oDr = oGridView.GetDataRow(iRowHandlers[0]);


                if (oDr != null)
                {
                    // If the row holds 1 it stays 1; otherwise every default is cleared and this
                    // row becomes the default, for example A=1, B=0 with B acted on ends as A=0,
                    // B=1, so this handler never leaves the row at 0.
                    if (int.TryParse(oDr["IS_DEFAULT"].ToString(), out iIsDefault))
                    {
                        if (iIsDefault == 1)
                        {
                            oDr["IS_DEFAULT"] = 1;
                        }
                        else
                        {
                            //8394 :  set new plant as default and also remove other plants as default
                            oDrArray = oDsSelectedPlants.Tables[0].Select("IS_DEFAULT=1");
                            for (int j = 0; j < oDrArray.Length; j++)
                            {
                                oDrArray[j]["IS_DEFAULT"] = 0;
                            }
                            oDr["IS_DEFAULT"] = 1;
                        }
                        // Committed so the flag changes leave no pending row state.
                        oDsSelectedPlants.Tables[0].AcceptChanges();
                    }
                }
                oGridView.ActiveFilterString = oldFilter;
                gcSetasDefault.FilterInfo = defInfo;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "frmAssignPlantToUser", this.Name, "Utilities");
                }
                catch { }
            }
            finally
            {
                oGridView = null;
            }
        }
        /// <summary>
        /// Mouse Double click event for available Plants grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gcPlantslist_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The hit test limits the move to double-clicks on a row cell; clicks elsewhere do
                // nothing, and errors are swallowed.
                System.Drawing.Point point = new System.Drawing.Point(e.X, e.Y);
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info;
                info = gvPlantlist.CalcHitInfo(point);
                if (info.InRowCell == true)
                {

                    SelectUser(true);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Mouse Double click event for assigned Plants grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gcAssignedPlants_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Same hit test as the left grid, but a row-cell double-click removes the row from
                // the assignments.
                System.Drawing.Point point = new System.Drawing.Point(e.X, e.Y);
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info;
                info = gvAssignedPlants.CalcHitInfo(point);
                if (info.InRowCell == true)
                {

                    DeselectUser(true);
                }
            }
            catch
            {

            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the component container when disposing, then lets the base form release its
            // controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds the columns to PLANT_DESC, PLANT_CODE and IS_DEFAULT, allows multi-select in both
        /// grids, maps the checkbox to 1 and 0 to match the IS_DEFAULT values compared above, and
        /// hooks every handler in this form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAssignPlantToUser));
            this.gcPlantslist = new DevExpress.XtraGrid.GridControl();
            this.gvPlantlist = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcPlantName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcPlantCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnSelctAll = new System.Windows.Forms.Button();
            this.btnDeselect = new System.Windows.Forms.Button();
            this.btnDeselctAll = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.gbAvlblePlants = new System.Windows.Forms.GroupBox();
            this.gbAssigndPlants = new System.Windows.Forms.GroupBox();
            this.gcAssignedPlants = new DevExpress.XtraGrid.GridControl();
            this.gvAssignedPlants = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcAssgndPlantName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSetasDefault = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiChkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gcPlantslist)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvPlantlist)).BeginInit();
            this.gbAvlblePlants.SuspendLayout();
            this.gbAssigndPlants.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcAssignedPlants)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvAssignedPlants)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiChkEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // gcPlantslist
            // 
            resources.ApplyResources(this.gcPlantslist, "gcPlantslist");
            this.gcPlantslist.MainView = this.gvPlantlist;
            this.gcPlantslist.Name = "gcPlantslist";
            this.gcPlantslist.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvPlantlist});
            this.gcPlantslist.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gcPlantslist_MouseDoubleClick);
            // 
            // gvPlantlist
            // 
            this.gvPlantlist.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcPlantName,
            this.gcPlantCode});
            this.gvPlantlist.GridControl = this.gcPlantslist;
            this.gvPlantlist.Name = "gvPlantlist";
            this.gvPlantlist.OptionsBehavior.Editable = false;
            this.gvPlantlist.OptionsCustomization.AllowColumnMoving = false;
            this.gvPlantlist.OptionsFilter.AllowFilterEditor = false;
            this.gvPlantlist.OptionsSelection.MultiSelect = true;
            this.gvPlantlist.OptionsView.ShowAutoFilterRow = true;
            this.gvPlantlist.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.gvPlantlist.OptionsView.ShowGroupPanel = false;
            // 
            // gcPlantName
            // 
            resources.ApplyResources(this.gcPlantName, "gcPlantName");
            this.gcPlantName.FieldName = "PLANT_DESC";
            this.gcPlantName.Name = "gcPlantName";
            // 
            // gcPlantCode
            // 
            resources.ApplyResources(this.gcPlantCode, "gcPlantCode");
            this.gcPlantCode.FieldName = "PLANT_CODE";
            this.gcPlantCode.Name = "gcPlantCode";
            // 
            // btnSelect
            // 
            resources.ApplyResources(this.btnSelect, "btnSelect");
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnSelctAll
            // 
            resources.ApplyResources(this.btnSelctAll, "btnSelctAll");
            this.btnSelctAll.Name = "btnSelctAll";
            this.btnSelctAll.UseVisualStyleBackColor = true;
            this.btnSelctAll.Click += new System.EventHandler(this.btnSelctAll_Click);
            // 
            // btnDeselect
            // 
            resources.ApplyResources(this.btnDeselect, "btnDeselect");
            this.btnDeselect.Name = "btnDeselect";
            this.btnDeselect.UseVisualStyleBackColor = true;
            this.btnDeselect.Click += new System.EventHandler(this.btnDeselect_Click);
            // 
            // btnDeselctAll
            // 
            resources.ApplyResources(this.btnDeselctAll, "btnDeselctAll");
            this.btnDeselctAll.Name = "btnDeselctAll";
            this.btnDeselctAll.UseVisualStyleBackColor = true;
            this.btnDeselctAll.Click += new System.EventHandler(this.btnDeselctAll_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // gbAvlblePlants
            // 
            this.gbAvlblePlants.Controls.Add(this.gcPlantslist);
            resources.ApplyResources(this.gbAvlblePlants, "gbAvlblePlants");
            this.gbAvlblePlants.Name = "gbAvlblePlants";
            this.gbAvlblePlants.TabStop = false;
            // 
            // gbAssigndPlants
            // 
            this.gbAssigndPlants.Controls.Add(this.gcAssignedPlants);
            resources.ApplyResources(this.gbAssigndPlants, "gbAssigndPlants");
            this.gbAssigndPlants.Name = "gbAssigndPlants";
            this.gbAssigndPlants.TabStop = false;
            // 
            // gcAssignedPlants
            // 
            resources.ApplyResources(this.gcAssignedPlants, "gcAssignedPlants");
            this.gcAssignedPlants.MainView = this.gvAssignedPlants;
            this.gcAssignedPlants.Name = "gcAssignedPlants";
            this.gcAssignedPlants.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiChkEdit});
            this.gcAssignedPlants.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvAssignedPlants});
            this.gcAssignedPlants.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gcAssignedPlants_MouseDoubleClick);
            // 
            // gvAssignedPlants
            // 
            this.gvAssignedPlants.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcAssgndPlantName,
            this.gcSetasDefault});
            this.gvAssignedPlants.GridControl = this.gcAssignedPlants;
            this.gvAssignedPlants.Name = "gvAssignedPlants";
            this.gvAssignedPlants.OptionsCustomization.AllowColumnMoving = false;
            this.gvAssignedPlants.OptionsFilter.AllowFilterEditor = false;
            this.gvAssignedPlants.OptionsNavigation.AutoFocusNewRow = true;
            this.gvAssignedPlants.OptionsSelection.MultiSelect = true;
            this.gvAssignedPlants.OptionsView.ShowAutoFilterRow = true;
            this.gvAssignedPlants.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.gvAssignedPlants.OptionsView.ShowGroupPanel = false;
            // 
            // gcAssgndPlantName
            // 
            resources.ApplyResources(this.gcAssgndPlantName, "gcAssgndPlantName");
            this.gcAssgndPlantName.FieldName = "PLANT_DESC";
            this.gcAssgndPlantName.Name = "gcAssgndPlantName";
            this.gcAssgndPlantName.OptionsColumn.AllowEdit = false;
            // 
            // gcSetasDefault
            // 
            resources.ApplyResources(this.gcSetasDefault, "gcSetasDefault");
            this.gcSetasDefault.ColumnEdit = this.rpiChkEdit;
            this.gcSetasDefault.FieldName = "IS_DEFAULT";
            this.gcSetasDefault.Name = "gcSetasDefault";
            this.gcSetasDefault.Tag = 0;
            // 
            // rpiChkEdit
            // 
            resources.ApplyResources(this.rpiChkEdit, "rpiChkEdit");
            this.rpiChkEdit.Name = "rpiChkEdit";
            this.rpiChkEdit.ValueChecked = 1;
            this.rpiChkEdit.ValueUnchecked = 0;
            this.rpiChkEdit.CheckStateChanged += new System.EventHandler(this.rpiChkEdit_CheckStateChanged);
            // 
            // frmAssignPlantToUser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbAssigndPlants);
            this.Controls.Add(this.gbAvlblePlants);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDeselctAll);
            this.Controls.Add(this.btnDeselect);
            this.Controls.Add(this.btnSelctAll);
            this.Controls.Add(this.btnSelect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAssignPlantToUser";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAssignPlantToUser_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gcPlantslist)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvPlantlist)).EndInit();
            this.gbAvlblePlants.ResumeLayout(false);
            this.gbAssigndPlants.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcAssignedPlants)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvAssignedPlants)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiChkEdit)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion       
    }
}

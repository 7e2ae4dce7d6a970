/*
 * Shows a dialog where a user adds, renames and deletes custom NavBar groups, backed by the
 * NAVBAR_GROUP_CUSTOMISATION table. The caller fills Tables[0] of oDs_GroupDetails with
 * NAVBAR_GROUP_CAPTION, NAVBAR_GROUP_NAME, NAVBAR_ID and IS_NEW before the form loads, and Load
 * binds it to the grid. Each button writes to the database first and then mirrors the change in
 * that table. Save adds a row with IS_NEW 1, Rename sets IS_NEW to 2 unless it was 1, and Delete
 * removes the row and records its id in RemovedNavbarGroupIds. These public fields carry the
 * result back to the caller. isDefault chooses whether groups belong to the shared 'WRENCH' login
 * or to the current user.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Shared;
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
    public class frmCustomNavBar : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared helper used for every SQL call, message lookup, login name, error log and message
        /// box title; both constructors require it.
        /// </summary>
        private Shared.Tools oTools;
        private DevExpress.XtraNavBar.NavBarControl nbiControl;
        private System.Windows.Forms.TextBox txtGroupName;
        private System.Windows.Forms.Label lblGroupName;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRename;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnSave;
        private DevExpress.XtraGrid.GridControl grdNavBar;
        private DevExpress.XtraGrid.Views.Grid.GridView grvNavBar;
        private DevExpress.XtraGrid.Columns.GridColumn gcNavCaption;
        private DevExpress.XtraGrid.Columns.GridColumn grdNavName;
        private DevExpress.XtraGrid.Columns.GridColumn grcId;

        /// <summary>
        /// Holds a new Navbar group name provided by a user
        /// </summary>
        private string sGroup_Name = string.Empty;
        /// <summary>
        /// When 1, new groups are stored under the login 'WRENCH' instead of the current user, and
        /// Remove finds menu items without filtering on login.
        /// </summary>
        public int isDefault = 0;
        /// <summary>
        /// Read only by Rename, where it limits which MENU_ITEM_DETAILS rows follow a group's new
        /// name; while left at 0 only rows with menu_id 0 match.
        /// </summary>
        public int iMenuId = 0;
        /// <summary>
        /// 0=Enquiry, 1=Job Plan, 2=Mfg. Serial Number Register, 3=Document Register, 4=Supplier Register, 5=Project
        /// </summary>
        public int iObjectType = 0;

        /// <summary>
        /// This will hold the current Form Name and will be used when creating a new row
        /// in the NAVBAR_GROUP_CUSTOMISATION against a user
        /// </summary>
        private string sSelectedForm = string.Empty;

        /// <summary>
        /// This will hold the current form module name
        /// </summary>
        private string sSelectedModule = string.Empty;

        /// <summary>
        /// This will hold all the Group details shown in the grid
        /// </summary>
        public DataSet oDs_GroupDetails = new DataSet();

        /// <summary>
        /// List of Ids of Navbar Groups which have been removed from the original list
        /// </summary>
        public List<int> RemovedNavbarGroupIds = null;
      
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Leaves the NavBar control, form name and module unset, although Remove builds its menu
        /// item query from them; Remove then finds no menu items to restore.
        /// </summary>
        public frmCustomNavBar(ref Tools roTools)
        {
            // InitializeComponent runs after the assignment here, but nothing in it reads oTools,
            // so the order does not matter.
            oTools = roTools;
            InitializeComponent();
        }

        // will save the newly created Group
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveGroup();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="roTools"></param>
        /// <param name="oNBControl">parent NavBar Control</param>
        /// <param name="sFormName">Current Form name from where this window came</param>
        /// <param name="sModule">Current Form Module name</param>
        /// <param name="iObjType">form object type. 0=Enquiry, 1=Job Plan, 2=Mfg. Serial Number Register, 3=Document Register, 4=Supplier Register</param>
        public frmCustomNavBar(ref Tools roTools, DevExpress.XtraNavBar.NavBarControl oNBControl, string sFormName, string sModule, int iObjType)
        {
            oTools = roTools;
            // Remove uses the NavBar's Name as FMM.MENU_NAME, and the form name, module and object
            // type as further filters, to find the menu items placed in a deleted group.
            nbiControl = oNBControl;
            sSelectedForm = sFormName;
            sSelectedModule = sModule;
            iObjectType = iObjType;
            InitializeComponent();
        }

        /// <summary>
        /// Create a new Navbar Group
        /// </summary>
        private void SaveGroup()
        {
            // Cleared on entry so that a failed save never leaves an earlier name behind.
            sGroup_Name = string.Empty;

            string[] s1 = new string[1];
            StringBuilder sbSql = new StringBuilder();

            DataSet ds_MaxId = new DataSet();

            string[] s2 = new string[1];
            string sReturn_Message = string.Empty;
            string sErrMsg = string.Empty;
            int iMaxGroupId = 0;
            int iReturn = -1;

            try
            {
                // Blank input is rejected before any query runs; the thrown message ends up in the
                // catch's message box, and focus returns to the textbox.
                if (oTools.CompileSQL(txtGroupName.Text.Trim()) == "")
                {
                    txtGroupName.Focus();
                    throw new Exception(oTools.GetMessage("Please provide a Group name.", 2100074, true));
                }

                sGroup_Name = txtGroupName.Text.ToString().Trim();

                // The duplicate check only covers rows already in the grid's table, and the match
                // on NAVBAR_GROUP_NAME is exact.
                DataRow[] foundRows = oDs_GroupDetails.Tables[0].Select("NAVBAR_GROUP_NAME='" + oTools.CompileSQL(sGroup_Name) + "'");
                if (foundRows.Length != 0)
                {
                    throw new Exception(oTools.GetMessage("Navbar group name already exist.", 2100076, true));
                }

                // ISNULL turns an empty table into 0, so the first group ever saved gets id 1. The
                // maximum is taken over every login and object type, so ids are unique across the
                // whole table.
                s1[0] = "*,SELECT ISNULL(MAX(NAVBAR_ID),0) AS MAX_GROUP_ID FROM NAVBAR_GROUP_CUSTOMISATION";

                iReturn = oTools.GetData(oTools.Native, s1, ref ds_MaxId, ref sErrMsg);
                if (iReturn == -1)
                {
                    throw new Exception(sErrMsg);
                }

                // If the value does not parse, iMaxGroupId stays 0 and the new id becomes 1.
                // Otherwise a max of 41, for example, gives 42.
                Int32.TryParse(ds_MaxId.Tables[0].Rows[0]["MAX_GROUP_ID"].ToString(), out iMaxGroupId);
                iMaxGroupId++;

                // The two inserts differ only in the LOGIN_NAME value: the current login, or the
                // literal 'WRENCH' when isDefault is 1.
                if (isDefault != 1)
                {
                    sbSql = sbSql.Append(" INSERT INTO NAVBAR_GROUP_CUSTOMISATION(NAVBAR_ID,NAVBAR_GROUP_NAME,LOGIN_NAME,OBJECT_TYPE) " +
                    " VALUES (" + iMaxGroupId.ToString() + ",N'" + oTools.CompileSQL(sGroup_Name) + "',N'" + oTools.CompileSQL(oTools.LoginName) + "'," +
                    iObjectType.ToString() + ")");
                }
                else
                {
                    sbSql = sbSql.Append(" INSERT INTO NAVBAR_GROUP_CUSTOMISATION(NAVBAR_ID,NAVBAR_GROUP_NAME,LOGIN_NAME,OBJECT_TYPE) " +
                     " VALUES (" + iMaxGroupId.ToString() + ",N'" + oTools.CompileSQL(sGroup_Name) + "','WRENCH'," + iObjectType.ToString() + ")");
                }
           
                s1[0] = sbSql.ToString();

                // Only -1 is treated as failure here, whereas Remove and Rename reject any result
                // of 0 or less.
                iReturn = oTools.ExecuteSQL(oTools.Native, s1, ref s2, ref sReturn_Message);
                if (iReturn == -1) 
                    throw new Exception(sReturn_Message);

                // The new row stores the typed name as both caption and name, and is flagged
                // IS_NEW 1 so that it can be told apart from rows loaded by the caller.
                DataRow oDr = oDs_GroupDetails.Tables[0].NewRow();
                oDr["NAVBAR_GROUP_CAPTION"] = sGroup_Name;
                oDr["NAVBAR_GROUP_NAME"] = sGroup_Name;
                oDr["NAVBAR_ID"] = iMaxGroupId;
                oDr["IS_NEW"] = 1;
                oDs_GroupDetails.Tables[0].Rows.Add(oDr);

                txtGroupName.Text = string.Empty;
                sGroup_Name = string.Empty;

                txtGroupName.Focus();

                // Rebinds to the table itself, while Load binds its DefaultView.
                grdNavBar.DataSource = oDs_GroupDetails.Tables[0];
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            Remove();
        }
        /// <summary>
        /// Remove from Database and the Dataset
        /// </summary>
        private void Remove()
        {
            int[] a_iSelectedRows = null;
            DataRow oDr = null;
            string sReturn_Message = string.Empty;
            try
            {
                // Only the first selected row is acted on, even when several are selected.
                a_iSelectedRows = (grdNavBar.FocusedView as GridView).GetSelectedRows();
                if (a_iSelectedRows == null || a_iSelectedRows.Length == 0 || a_iSelectedRows[0] < 0)
                    throw new Exception("Please select a group.");

                oDr = (grdNavBar.FocusedView as GridView).GetDataRow(a_iSelectedRows[0]);
                if (oDr != null)
                {
                    string[] s = new string[1];
                    string[] sMessage = new string[1];

                    // Convert.ToInt32 throws on a non-numeric id; that is caught and shown like
                    // any other error. The group row is deleted before its menu items are moved
                    // back.
                    s[0] = "DELETE FROM NAVBAR_GROUP_CUSTOMISATION where NAVBAR_ID=" + Convert.ToInt32(oDr["NAVBAR_ID"].ToString()).ToString();
                    // A result of 0 or less aborts the removal, leaving the menu items and the
                    // grid untouched.
                    if (oTools.ExecuteSQL(oTools.Native, s, ref sMessage, ref sReturn_Message) <= 0)
                        throw new Exception(sReturn_Message);


                    // The two branches build the same lookup and updates. The only difference is
                    // that the non-default branch also filters by LOGIN_NAME for the current user.
                    if (isDefault == 1)
                    {
                        int iReturn = 0;
                        DataSet ds_MenuItemDetails = new DataSet();


                        StringBuilder sb = new StringBuilder();

                        // The group name is read from the grid row, so a rename made earlier in
                        // this session is already reflected.
                        string sNavBarGrpName = oDr["NAVBAR_GROUP_NAME"].ToString();

                        sb.Append("*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,IS_DENIED,SL_NO,MENU_ORDER,MID.MENU_ID ");
                        sb.Append(" FROM MENU_ITEM_DETAILS MID inner join FORM_MENU_MSTR FMM ON FMM.MENU_ID=MID.MENU_ID ");
                        sb.Append(" WHERE FMM.FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' AND FMM.OBJECT= " + iObjectType.ToString());
                        sb.Append(" AND FMM.PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and ");
                        // With no NavBar passed in, nbiControl?.Name is null and the lookup is
                        // built with that value.
                        sb.Append(" FMM.IS_NAVBAR=1 and FMM.MENU_NAME=N'" + oTools.CompileSQL(nbiControl?.Name) + "' AND ");
                        sb.Append("NAVBAR_GROUP_NAME=N'" + oTools.CompileSQL(sNavBarGrpName) + "' ORDER BY VISIBLE DESC, MENU_ORDER ASC ");

                        s[0] = sb.ToString();
                        iReturn = oTools.GetData(oTools.Native, s, ref ds_MenuItemDetails, ref sReturn_Message);

                        // As elsewhere in Remove, a result of 0 or less is treated as failure and
                        // shown as an error.
                        if (iReturn <= 0)
                            throw new Exception(sReturn_Message);

                        if (ds_MenuItemDetails != null && ds_MenuItemDetails.Tables.Count > 0 &&
                                ds_MenuItemDetails.Tables[0].Rows.Count > 0)
                        {
                            // This local hides the iMenuId field; it holds the current item's
                            // MENU_ID, or 0 when that value does not parse.
                            int iMenuId = -1;
                            s = new string[ds_MenuItemDetails.Tables[0].Rows.Count];

                            // Each item gets its own UPDATE, run one by one. A failure partway
                            // stops the loop, and earlier items stay updated while the group row
                            // is already deleted.
                            for (int i = 0; i < ds_MenuItemDetails.Tables[0].Rows.Count; i++)
                            {
                                Int32.TryParse(ds_MenuItemDetails.Tables[0].Rows[i]["MENU_ID"].ToString(), out iMenuId);

                                string sNavBarGroupNameOriginal = ds_MenuItemDetails.Tables[0].Rows[i]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString();

                                // Keeping the current group name in the WHERE leaves alone any
                                // item already moved to another group; the item name keeps each
                                // item's own original group.
                                s[i] = "UPDATE MENU_ITEM_DETAILS SET NAVBAR_GROUP_NAME=N'" + oTools.CompileSQL(sNavBarGroupNameOriginal) + "' WHERE MENU_ID=" + iMenuId.ToString() + " AND NAVBAR_GROUP_NAME=N'"+
                                    oTools.CompileSQL(sNavBarGrpName) + "' AND MENU_ITEM_NAME=N'" + oTools.CompileSQL(ds_MenuItemDetails.Tables[0].Rows[i]["MENU_ITEM_NAME"].ToString()) + "'";

                                // Only the statement just built is executed; the array s merely
                                // keeps each statement by index.
                                iReturn = oTools.ExecuteSQL(oTools.Native, new string[] { s[i] }, ref sMessage, ref sReturn_Message);

                                if (iReturn <= 0)
                                    throw new Exception(sReturn_Message);
                            }
                        }
                       
                    }
                    else
                    {
                        // Per-user branch: the same restore as above, limited to the current
                        // login's rows.
                        int iReturn = 0;
                        DataSet ds_MenuItemDetails = new DataSet();


                        StringBuilder sb = new StringBuilder();

                        string sNavBarGrpName = oDr["NAVBAR_GROUP_NAME"].ToString();

                        sb.Append("*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,IS_DENIED,SL_NO,MENU_ORDER,MID.MENU_ID ");
                        sb.Append(" FROM MENU_ITEM_DETAILS MID inner join FORM_MENU_MSTR FMM ON FMM.MENU_ID=MID.MENU_ID ");
                        sb.Append(" WHERE FMM.FORM_NAME=N'" + oTools.CompileSQL(sSelectedForm) + "' AND FMM.OBJECT= " + iObjectType.ToString());
                        sb.Append(" AND FMM.PROJECT=N'" + oTools.CompileSQL(sSelectedModule) + "' and ");
                        // LOGIN_NAME is the extra filter that keeps one user's deletion from
                        // moving another user's items.
                        sb.Append(" FMM.IS_NAVBAR=1 and FMM.MENU_NAME=N'" + oTools.CompileSQL(nbiControl?.Name) + "' AND LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND ");
                        sb.Append("NAVBAR_GROUP_NAME=N'" + oTools.CompileSQL(sNavBarGrpName) + "' ORDER BY VISIBLE DESC, MENU_ORDER ASC ");

                        s[0] = sb.ToString();
                        iReturn = oTools.GetData(oTools.Native, s, ref ds_MenuItemDetails, ref sReturn_Message);

                        if (iReturn <= 0)
                            throw new Exception(sReturn_Message);

                        if (ds_MenuItemDetails != null && ds_MenuItemDetails.Tables.Count > 0 &&
                                ds_MenuItemDetails.Tables[0].Rows.Count > 0)
                        {
                            int iMenuId = -1;
                            s = new string[ds_MenuItemDetails.Tables[0].Rows.Count];

                            for (int i = 0; i < ds_MenuItemDetails.Tables[0].Rows.Count; i++)
                            {
                                Int32.TryParse(ds_MenuItemDetails.Tables[0].Rows[i]["MENU_ID"].ToString(), out iMenuId);

                                string sNavBarGroupNameOriginal = ds_MenuItemDetails.Tables[0].Rows[i]["NAVBAR_GROUP_NAME_ORIGINAL"].ToString();

                                s[i] = "UPDATE MENU_ITEM_DETAILS SET NAVBAR_GROUP_NAME=N'" + oTools.CompileSQL(sNavBarGroupNameOriginal) + "' WHERE MENU_ID=" + iMenuId.ToString() + " AND NAVBAR_GROUP_NAME=N'" +
                                    oTools.CompileSQL(sNavBarGrpName) + "' AND MENU_ITEM_NAME=N'" + oTools.CompileSQL(ds_MenuItemDetails.Tables[0].Rows[i]["MENU_ITEM_NAME"].ToString()) + "'";

                                // One statement per item, as in the default branch, with the same
                                // stop-on-failure behaviour.
                                iReturn = oTools.ExecuteSQL(oTools.Native, new string[] { s[i] }, ref sMessage, ref sReturn_Message);

                                if (iReturn <= 0)
                                    throw new Exception(sReturn_Message);
                            }
                        }
                    }

                    // The list is created on the first deletion, so null means no group was
                    // removed in this session.
                    if (RemovedNavbarGroupIds == null)
                        RemovedNavbarGroupIds = new List<int>();
                    RemovedNavbarGroupIds.Add(oTools.ConvertToInt(oDr["NAVBAR_ID"].ToString()));
                }

                // The row leaves the table only after the database work above has succeeded; any
                // exception skips this step.
                oDs_GroupDetails.Tables[0].Rows.Remove(oDr);
                grdNavBar.RefreshDataSource();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    // The error is logged with this form's name, and a failure in logging itself
                    // is swallowed so that it cannot raise a second error.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Remove", this.Name, "Utilities");
                }
                catch
                {
                }
            }

        }

        private void btnRename_Click(object sender, System.EventArgs e)
        {
            Rename();
        }

        private void Rename()
        {
            int[] a_iSelectedRows = null;
            DataRow oDr = null;
            string sReturn_Message = string.Empty;
            string sGrpNmOrig = string.Empty;
            int iNAVBAR_ID = -1;

            try
            {
                // As in Remove, only the first selected row is renamed.
                a_iSelectedRows = (grdNavBar.FocusedView as GridView).GetSelectedRows();
                if (a_iSelectedRows == null || a_iSelectedRows.Length == 0 || a_iSelectedRows[0] < 0)
                    throw new Exception("Please select a group.");

                // Unlike SaveGroup, the text is not trimmed here, either for this check or when it
                // is stored.
                if (txtGroupName.Text == string.Empty)
                    throw new Exception("Please specify a new group name.");
              
                oDr = (grdNavBar.FocusedView as GridView).GetDataRow(a_iSelectedRows[0]);
                
                if (oDr != null)
                {
                    sGrpNmOrig = oDr["NAVBAR_GROUP_NAME"].ToString();
                    Int32.TryParse(oDr["NAVBAR_ID"].ToString(), out iNAVBAR_ID);

                    // The selected row's own id is excluded, so keeping the same name is not
                    // reported as a duplicate.
                    DataRow[] foundRows = oDs_GroupDetails.Tables[0].Select("NAVBAR_GROUP_NAME='" + oTools.CompileSQL(txtGroupName.Text) + "' And NAVBAR_ID <> " + iNAVBAR_ID.ToString());
                    if (foundRows != null && foundRows.Length != 0)
                    {
                        throw new Exception( oTools.GetMessage("Navbar group name already exist.",2100076, true) );
                    }

                    string[] s = new string[2];
                    string[] sMessage = new string[2];

                    // An unchanged name does nothing and shows no message.
                    if (sGrpNmOrig != txtGroupName.Text)
                    {
                        // Both statements go to a single ExecuteSQL call. The second moves menu
                        // items from the old name to the new one, but only for the menu with id
                        // iMenuId.
                        s[0] = "UPDATE NAVBAR_GROUP_CUSTOMISATION SET NAVBAR_GROUP_NAME=N'" + oTools.CompileSQL(txtGroupName.Text) + "' WHERE NAVBAR_ID=" + Convert.ToInt32(oDr["NAVBAR_ID"].ToString()) + "";
                        s[1] = "UPDATE MENU_ITEM_DETAILS SET NAVBAR_GROUP_NAME=N'" + oTools.CompileSQL(txtGroupName.Text) + "' WHERE NAVBAR_GROUP_NAME=N'" + oTools.CompileSQL(sGrpNmOrig) + "' and menu_id=" + this.iMenuId.ToString();

                        // The grid row is updated before the SQL runs. IS_NEW becomes 2 for any
                        // previous value other than 1, including 0 or DBNull.
                        oDr["NAVBAR_GROUP_NAME"] = txtGroupName.Text;
                        oDr["NAVBAR_GROUP_CAPTION"] = txtGroupName.Text;
                        // A group added in this session stays new (1) for the caller, which adds it under its latest name.
                        oDr["IS_NEW"] = oDr["IS_NEW"].ToString() == "1" ? 1 : 2;

                        if (oTools.ExecuteSQL(oTools.Native, s, ref sMessage, ref sReturn_Message) <= 0)
                            throw new Exception(sReturn_Message);
                        grdNavBar.RefreshDataSource();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// oDs_GroupDetails must already hold a table at index 0, or binding throws here.
        /// </summary>
        private void frmCustomNavBar_Load(object sender, EventArgs e)
        {
            grdNavBar.DataSource = oDs_GroupDetails.Tables[0].DefaultView;  
        }

        /// <summary>
        /// Copies the focused group's name into the textbox, so Rename starts from the current
        /// name. Any error, such as an invalid row handle, is ignored.
        /// </summary>
        private void grvNavBar_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                DataRow oDr = (grvNavBar as GridView).GetDataRow(e.FocusedRowHandle);

                if (oDr != null)
                {
                    txtGroupName.Text = oDr["NAVBAR_GROUP_NAME"].ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the controls are released by
            // base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCustomNavBar));
            this.txtGroupName = new System.Windows.Forms.TextBox();
            this.lblGroupName = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnRename = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.grdNavBar = new DevExpress.XtraGrid.GridControl();
            this.grvNavBar = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcNavCaption = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdNavName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grcId = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdNavBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvNavBar)).BeginInit();
            this.SuspendLayout();
            // 
            // txtGroupName
            // 
            this.txtGroupName.Location = new System.Drawing.Point(80, 319);
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Size = new System.Drawing.Size(286, 20);
            this.txtGroupName.TabIndex = 7;
            // 
            // lblGroupName
            // 
            this.lblGroupName.AutoSize = true;
            this.lblGroupName.Location = new System.Drawing.Point(6, 322);
            this.lblGroupName.Name = "lblGroupName";
            this.lblGroupName.Size = new System.Drawing.Size(74, 13);
            this.lblGroupName.TabIndex = 12;
            this.lblGroupName.Text = "Group Name:*";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(277, 354);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(85, 23);
            this.btnClose.TabIndex = 11;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnRename
            // 
            this.btnRename.Location = new System.Drawing.Point(186, 354);
            this.btnRename.Name = "btnRename";
            this.btnRename.Size = new System.Drawing.Size(85, 23);
            this.btnRename.TabIndex = 10;
            this.btnRename.Text = "&Rename";
            this.btnRename.UseVisualStyleBackColor = true;
            this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(95, 354);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(85, 23);
            this.btnDelete.TabIndex = 9;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(4, 354);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(85, 23);
            this.btnSave.TabIndex = 8;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // grdNavBar
            // 
            this.grdNavBar.Location = new System.Drawing.Point(3, 2);
            this.grdNavBar.MainView = this.grvNavBar;
            this.grdNavBar.Name = "grdNavBar";
            this.grdNavBar.Size = new System.Drawing.Size(364, 311);
            this.grdNavBar.TabIndex = 13;
            this.grdNavBar.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grvNavBar});
            // 
            // grvNavBar
            // 
            this.grvNavBar.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcNavCaption,
            this.grdNavName,
            this.grcId});
            this.grvNavBar.GridControl = this.grdNavBar;
            this.grvNavBar.Name = "grvNavBar";
            this.grvNavBar.OptionsFilter.AllowFilterEditor = false;
            this.grvNavBar.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.grvNavBar.OptionsSelection.UseIndicatorForSelection = false;
            this.grvNavBar.OptionsView.ShowAutoFilterRow = true;
            this.grvNavBar.OptionsView.ShowGroupPanel = false;
            this.grvNavBar.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grvNavBar_FocusedRowChanged);
            // 
            // gcNavCaption
            // 
            this.gcNavCaption.Caption = "Navbar Group Caption";
            this.gcNavCaption.FieldName = "NAVBAR_GROUP_CAPTION";
            this.gcNavCaption.Name = "gcNavCaption";
            this.gcNavCaption.OptionsColumn.AllowEdit = false;
            this.gcNavCaption.OptionsColumn.AllowMove = false;
            this.gcNavCaption.OptionsColumn.AllowShowHide = false;
            this.gcNavCaption.Visible = true;
            this.gcNavCaption.VisibleIndex = 0;
            // 
            // grdNavName
            // 
            this.grdNavName.Caption = "grdNavName";
            this.grdNavName.FieldName = "NAVBAR_GROUP_NAME";
            this.grdNavName.Name = "grdNavName";
            this.grdNavName.OptionsColumn.AllowEdit = false;
            this.grdNavName.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // grcId
            // 
            this.grcId.Caption = "nav id";
            this.grcId.FieldName = "NAVBAR_ID";
            this.grcId.Name = "grcId";
            this.grcId.OptionsColumn.AllowEdit = false;
            this.grcId.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // frmCustomNavBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 387);
            this.Controls.Add(this.grdNavBar);
            this.Controls.Add(this.txtGroupName);
            this.Controls.Add(this.lblGroupName);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnRename);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmCustomNavBar";
            this.Text = "Customised Navbar";
            this.Load += new System.EventHandler(this.frmCustomNavBar_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdNavBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvNavBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

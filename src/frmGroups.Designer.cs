namespace Utilities
{
    partial class frmGroups
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGroups));
            this.TSUsers = new System.Windows.Forms.ToolStrip();
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteUser = new System.Windows.Forms.ToolStripButton();
            this.btnNotifyCalendar = new System.Windows.Forms.ToolStripButton();
            this.tsbGrpAdmin = new System.Windows.Forms.ToolStripButton();
            this.tsbAssignUsers = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.grdcUGM = new DevExpress.XtraGrid.GridControl();
            this.gvGroups = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcCHK_Select = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiChk_Select = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcGroupCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcGroupName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.chkAllGroups = new System.Windows.Forms.CheckBox();
            this.ttChkAll = new System.Windows.Forms.ToolTip();
            this.TSUsers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdcUGM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiChk_Select)).BeginInit();
            this.SuspendLayout();
            // 
            // TSUsers
            // 
            this.TSUsers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNew,
            this.btnEdit,
            this.btnDeleteUser,
            this.btnNotifyCalendar,
            this.tsbGrpAdmin,
            this.tsbAssignUsers,
            this.toolStripSeparator10,
            this.btnClose,
            this.tsbHelp});
            resources.ApplyResources(this.TSUsers, "TSUsers");
            this.TSUsers.Name = "TSUsers";
            this.TSUsers.TabStop = true;
            // 
            // btnNew
            // 
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.Name = "btnNew";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDeleteUser
            // 
            resources.ApplyResources(this.btnDeleteUser, "btnDeleteUser");
            this.btnDeleteUser.Name = "btnDeleteUser";
            this.btnDeleteUser.Click += new System.EventHandler(this.btnDeleteUser_Click);
            // 
            // btnNotifyCalendar
            // 
            resources.ApplyResources(this.btnNotifyCalendar, "btnNotifyCalendar");
            this.btnNotifyCalendar.Name = "btnNotifyCalendar";
            this.btnNotifyCalendar.Click += new System.EventHandler(this.btnNotifyCalendar_Click);
            // 
            // tsbGrpAdmin
            // 
            resources.ApplyResources(this.tsbGrpAdmin, "tsbGrpAdmin");
            this.tsbGrpAdmin.Name = "tsbGrpAdmin";
            this.tsbGrpAdmin.Click += new System.EventHandler(this.tsbGrpAdmin_Click);
            // 
            // tsbAssignUsers
            // 
            resources.ApplyResources(this.tsbAssignUsers, "tsbAssignUsers");
            this.tsbAssignUsers.Name = "tsbAssignUsers";
            this.tsbAssignUsers.Click += new System.EventHandler(this.tsbAssignUsers_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // tsbHelp
            // 
            resources.ApplyResources(this.tsbHelp, "tsbHelp");
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // grdcUGM
            // 
            resources.ApplyResources(this.grdcUGM, "grdcUGM");
            this.grdcUGM.MainView = this.gvGroups;
            this.grdcUGM.Name = "grdcUGM";
            this.grdcUGM.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiChk_Select});
            this.grdcUGM.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvGroups});
            // 
            // gvGroups
            // 
            this.gvGroups.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcCHK_Select,
            this.gcGroupCode,
            this.gcGroupName});
            this.gvGroups.GridControl = this.grdcUGM;
            this.gvGroups.Name = "gvGroups";
            this.gvGroups.OptionsView.ShowAutoFilterRow = true;
            this.gvGroups.OptionsView.ShowGroupPanel = false;
            // 
            // gcCHK_Select
            // 
            resources.ApplyResources(this.gcCHK_Select, "gcCHK_Select");
            this.gcCHK_Select.ColumnEdit = this.rpiChk_Select;
            this.gcCHK_Select.FieldName = "CHK";
            this.gcCHK_Select.MaxWidth = 35;
            this.gcCHK_Select.Name = "gcCHK_Select";
            this.gcCHK_Select.OptionsColumn.AllowMove = false;
            this.gcCHK_Select.OptionsColumn.ShowInCustomizationForm = false;
            this.gcCHK_Select.OptionsFilter.AllowFilter = false;
            // 
            // rpiChk_Select
            // 
            resources.ApplyResources(this.rpiChk_Select, "rpiChk_Select");
            this.rpiChk_Select.Name = "rpiChk_Select";
            this.rpiChk_Select.ValueChecked = 1;
            this.rpiChk_Select.ValueUnchecked = 0;
            this.rpiChk_Select.CheckStateChanged += new System.EventHandler(this.rpiChk_Select_CheckStateChanged);
            // 
            // gcGroupCode
            // 
            resources.ApplyResources(this.gcGroupCode, "gcGroupCode");
            this.gcGroupCode.FieldName = "GROUP_CODE";
            this.gcGroupCode.Name = "gcGroupCode";
            this.gcGroupCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcGroupName
            // 
            resources.ApplyResources(this.gcGroupName, "gcGroupName");
            this.gcGroupName.FieldName = "GROUP_DESC";
            this.gcGroupName.Name = "gcGroupName";
            this.gcGroupName.OptionsColumn.AllowEdit = false;
            this.gcGroupName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcGroupName.OptionsColumn.AllowMove = false;
            this.gcGroupName.OptionsFilter.AllowFilter = false;
            // 
            // chkAllGroups
            // 
            resources.ApplyResources(this.chkAllGroups, "chkAllGroups");
            this.chkAllGroups.Name = "chkAllGroups";
            this.ttChkAll.SetToolTip(this.chkAllGroups, resources.GetString("chkAllGroups.ToolTip"));
            this.chkAllGroups.UseVisualStyleBackColor = true;
            this.chkAllGroups.CheckStateChanged += new System.EventHandler(this.chkAllGroups_CheckStateChanged);
            // 
            // frmGroups
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkAllGroups);
            this.Controls.Add(this.grdcUGM);
            this.Controls.Add(this.TSUsers);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGroups";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmGroups_Load);
            this.TSUsers.ResumeLayout(false);
            this.TSUsers.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdcUGM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGroups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiChk_Select)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip TSUsers;
        private System.Windows.Forms.ToolStripButton btnNew;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnDeleteUser;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.ToolStripButton btnNotifyCalendar;
        private System.Windows.Forms.ToolStripButton tsbHelp;
        private System.Windows.Forms.ToolStripButton tsbGrpAdmin;
        private System.Windows.Forms.ToolStripButton tsbAssignUsers;
        private DevExpress.XtraGrid.GridControl grdcUGM;
        private DevExpress.XtraGrid.Views.Grid.GridView gvGroups;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiChk_Select;
        private DevExpress.XtraGrid.Columns.GridColumn gcCHK_Select;
        private DevExpress.XtraGrid.Columns.GridColumn gcGroupCode;
        private DevExpress.XtraGrid.Columns.GridColumn gcGroupName;
        private System.Windows.Forms.CheckBox chkAllGroups;
        private System.Windows.Forms.ToolTip ttChkAll;
    }
}

namespace Utilities
{
    partial class frmCalendarGroups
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCalendarGroups));
            this.xtlCGN = new DevExpress.XtraTreeList.TreeList();
            this.xclGroupCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xclGroupDesc = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcNotification = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ribCalenderList = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.tlcCalendarid = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnCalGpOk = new System.Windows.Forms.Button();
            this.btnCalGpCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.xtlCGN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribCalenderList)).BeginInit();
            this.SuspendLayout();
            // 
            // xtlCGN
            // 
            this.xtlCGN.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.xclGroupCode,
            this.xclGroupDesc,
            this.tlcNotification,
            this.tlcCalendarid});
            resources.ApplyResources(this.xtlCGN, "xtlCGN");
            this.xtlCGN.Name = "xtlCGN";
            this.xtlCGN.OptionsBehavior.PopulateServiceColumns = true;
            this.xtlCGN.OptionsMenu.EnableColumnMenu = false;
            this.xtlCGN.OptionsMenu.EnableFooterMenu = false;
            this.xtlCGN.OptionsPrint.AutoWidth = false;
            this.xtlCGN.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlCGN.OptionsSelection.MultiSelect = true;
            this.xtlCGN.OptionsView.ShowFocusedFrame = false;
            this.xtlCGN.OptionsView.ShowRoot = false;
            this.xtlCGN.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ribCalenderList});
            this.xtlCGN.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.xtlCGN_FocusedNodeChanged);
            this.xtlCGN.DoubleClick += new System.EventHandler(this.tsSelect_Click);
            // 
            // xclGroupCode
            // 
            resources.ApplyResources(this.xclGroupCode, "xclGroupCode");
            this.xclGroupCode.FieldName = "GROUP_CODE";
            this.xclGroupCode.Name = "xclGroupCode";
            this.xclGroupCode.OptionsColumn.AllowMove = false;
            this.xclGroupCode.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.xclGroupCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // xclGroupDesc
            // 
            resources.ApplyResources(this.xclGroupDesc, "xclGroupDesc");
            this.xclGroupDesc.FieldName = "GROUP_DESC";
            this.xclGroupDesc.Name = "xclGroupDesc";
            this.xclGroupDesc.OptionsColumn.AllowEdit = false;
            this.xclGroupDesc.OptionsColumn.AllowMove = false;
            this.xclGroupDesc.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.xclGroupDesc.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcNotification
            // 
            resources.ApplyResources(this.tlcNotification, "tlcNotification");
            this.tlcNotification.ColumnEdit = this.ribCalenderList;
            this.tlcNotification.FieldName = "CALENDAR_NAME";
            this.tlcNotification.Name = "tlcNotification";
            this.tlcNotification.OptionsColumn.AllowMove = false;
            this.tlcNotification.OptionsColumn.ReadOnly = true;
            this.tlcNotification.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // ribCalenderList
            // 
            resources.ApplyResources(this.ribCalenderList, "ribCalenderList");
            this.ribCalenderList.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribCalenderList.HideSelection = false;
            this.ribCalenderList.Name = "ribCalenderList";
            this.ribCalenderList.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ribCalenderList_ButtonClick);
            // 
            // tlcCalendarid
            // 
            resources.ApplyResources(this.tlcCalendarid, "tlcCalendarid");
            this.tlcCalendarid.FieldName = "CALENDAR_ID";
            this.tlcCalendarid.Name = "tlcCalendarid";
            // 
            // btnCalGpOk
            // 
            resources.ApplyResources(this.btnCalGpOk, "btnCalGpOk");
            this.btnCalGpOk.Name = "btnCalGpOk";
            this.btnCalGpOk.UseVisualStyleBackColor = true;
            this.btnCalGpOk.Click += new System.EventHandler(this.btnCalGpOk_Click);
            // 
            // btnCalGpCancel
            // 
            resources.ApplyResources(this.btnCalGpCancel, "btnCalGpCancel");
            this.btnCalGpCancel.Name = "btnCalGpCancel";
            this.btnCalGpCancel.UseVisualStyleBackColor = true;
            this.btnCalGpCancel.Click += new System.EventHandler(this.btnCalGpCancel_Click);
            // 
            // frmCalendarGroups
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCalGpCancel);
            this.Controls.Add(this.btnCalGpOk);
            this.Controls.Add(this.xtlCGN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCalendarGroups";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmGroups_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtlCGN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribCalenderList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList xtlCGN;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xclGroupCode;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xclGroupDesc;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcNotification;
        private System.Windows.Forms.Button btnCalGpOk;
        private System.Windows.Forms.Button btnCalGpCancel;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcCalendarid;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribCalenderList;
    }
}

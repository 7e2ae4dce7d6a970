namespace Utilities
{
    partial class frmConfigureDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConfigureDetails));
            this.repoClick = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gvDetails = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grdOptions = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdVisibility = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoClick1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcOrder = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdDetails = new DevExpress.XtraGrid.GridControl();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tbRightClick = new System.Windows.Forms.TabControl();
            this.tpCustomise = new System.Windows.Forms.TabPage();
            this.tpFactorySetting = new System.Windows.Forms.TabPage();
            this.chkAllDefault = new System.Windows.Forms.CheckBox();
            this.grdDefault = new DevExpress.XtraGrid.GridControl();
            this.gvDefault = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grdOptionsDef = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdVisibilityDef = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repDhkDefault = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcOrderDef = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdDenied = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repchkDenied = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.btnReset = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.repoClick)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoClick1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tbRightClick.SuspendLayout();
            this.tpCustomise.SuspendLayout();
            this.tpFactorySetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDefault)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDefault)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDhkDefault)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repchkDenied)).BeginInit();
            this.SuspendLayout();
            // 
            // repoClick
            // 
            resources.ApplyResources(this.repoClick, "repoClick");
            this.repoClick.Name = "repoClick";
            this.repoClick.ValueChecked = 1;
            this.repoClick.ValueUnchecked = 0;
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // gvDetails
            // 
            this.gvDetails.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.grdOptions,
            this.grdVisibility,
            this.gcOrder});
            this.gvDetails.GridControl = this.grdDetails;
            this.gvDetails.Name = "gvDetails";
            this.gvDetails.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvDetails.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gvDetails.OptionsView.ShowAutoFilterRow = true;
            this.gvDetails.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gvDetails.OptionsView.ShowGroupPanel = false;
            this.gvDetails.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.gvDetails_CustomDrawColumnHeader);
            this.gvDetails.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gvDetails_SelectionChanged);
            this.gvDetails.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gvDetails_MouseUp);
            // 
            // grdOptions
            // 
            resources.ApplyResources(this.grdOptions, "grdOptions");
            this.grdOptions.FieldName = "MENU_ITEM_NAME";
            this.grdOptions.Name = "grdOptions";
            this.grdOptions.OptionsColumn.AllowEdit = false;
            this.grdOptions.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.grdOptions.OptionsColumn.AllowMove = false;
            this.grdOptions.OptionsColumn.AllowShowHide = false;
            this.grdOptions.OptionsColumn.ReadOnly = true;
            // 
            // grdVisibility
            // 
            resources.ApplyResources(this.grdVisibility, "grdVisibility");
            this.grdVisibility.ColumnEdit = this.repoClick1;
            this.grdVisibility.FieldName = "VISIBLE";
            this.grdVisibility.MinWidth = 95;
            this.grdVisibility.Name = "grdVisibility";
            this.grdVisibility.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.grdVisibility.OptionsColumn.AllowMove = false;
            this.grdVisibility.OptionsColumn.AllowShowHide = false;
            this.grdVisibility.OptionsColumn.AllowSize = false;
            this.grdVisibility.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.grdVisibility.OptionsColumn.FixedWidth = true;
            // 
            // repoClick1
            // 
            resources.ApplyResources(this.repoClick1, "repoClick1");
            this.repoClick1.Name = "repoClick1";
            this.repoClick1.ValueChecked = 1;
            this.repoClick1.ValueUnchecked = 0;
            this.repoClick1.CheckStateChanged += new System.EventHandler(this.repoClick1_CheckStateChanged);
            // 
            // gcOrder
            // 
            resources.ApplyResources(this.gcOrder, "gcOrder");
            this.gcOrder.FieldName = "MENU_ORDER";
            this.gcOrder.Name = "gcOrder";
            this.gcOrder.OptionsColumn.AllowEdit = false;
            this.gcOrder.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcOrder.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.gcOrder.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // grdDetails
            // 
            resources.ApplyResources(this.grdDetails, "grdDetails");
            this.grdDetails.MainView = this.gvDetails;
            this.grdDetails.Name = "grdDetails";
            this.grdDetails.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repoClick1});
            this.grdDetails.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvDetails});
            // 
            // chkAll
            // 
            resources.ApplyResources(this.chkAll, "chkAll");
            this.chkAll.Name = "chkAll";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckStateChanged += new System.EventHandler(this.chkAll_CheckStateChanged);
            // 
            // btnUp
            // 
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tbRightClick);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnReset);
            this.splitContainer1.Panel2.Controls.Add(this.btnUp);
            this.splitContainer1.Panel2.Controls.Add(this.btnCancel);
            this.splitContainer1.Panel2.Controls.Add(this.btnDown);
            this.splitContainer1.Panel2.Controls.Add(this.btnSave);
            // 
            // tbRightClick
            // 
            this.tbRightClick.Controls.Add(this.tpCustomise);
            this.tbRightClick.Controls.Add(this.tpFactorySetting);
            resources.ApplyResources(this.tbRightClick, "tbRightClick");
            this.tbRightClick.Name = "tbRightClick";
            this.tbRightClick.SelectedIndex = 0;
            this.tbRightClick.SelectedIndexChanged += new System.EventHandler(this.tbRightClick_SelectedIndexChanged);
            // 
            // tpCustomise
            // 
            this.tpCustomise.Controls.Add(this.chkAll);
            this.tpCustomise.Controls.Add(this.grdDetails);
            resources.ApplyResources(this.tpCustomise, "tpCustomise");
            this.tpCustomise.Name = "tpCustomise";
            this.tpCustomise.UseVisualStyleBackColor = true;
            // 
            // tpFactorySetting
            // 
            this.tpFactorySetting.Controls.Add(this.chkAllDefault);
            this.tpFactorySetting.Controls.Add(this.grdDefault);
            resources.ApplyResources(this.tpFactorySetting, "tpFactorySetting");
            this.tpFactorySetting.Name = "tpFactorySetting";
            this.tpFactorySetting.UseVisualStyleBackColor = true;
            // 
            // chkAllDefault
            // 
            resources.ApplyResources(this.chkAllDefault, "chkAllDefault");
            this.chkAllDefault.Name = "chkAllDefault";
            this.chkAllDefault.UseVisualStyleBackColor = true;
            this.chkAllDefault.CheckStateChanged += new System.EventHandler(this.chkAllDefault_CheckStateChanged);
            // 
            // grdDefault
            // 
            resources.ApplyResources(this.grdDefault, "grdDefault");
            this.grdDefault.MainView = this.gvDefault;
            this.grdDefault.Name = "grdDefault";
            this.grdDefault.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repDhkDefault,
            this.repchkDenied});
            this.grdDefault.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvDefault});
            // 
            // gvDefault
            // 
            this.gvDefault.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.grdOptionsDef,
            this.grdVisibilityDef,
            this.gcOrderDef,
            this.grdDenied});
            this.gvDefault.GridControl = this.grdDefault;
            this.gvDefault.Name = "gvDefault";
            this.gvDefault.OptionsView.ShowAutoFilterRow = true;
            this.gvDefault.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gvDefault.OptionsView.ShowGroupPanel = false;
            this.gvDefault.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.gvDefault_CustomDrawColumnHeader);
            this.gvDefault.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gvDefault_SelectionChanged);
            this.gvDefault.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gvDefault_MouseUp);
            // 
            // grdOptionsDef
            // 
            resources.ApplyResources(this.grdOptionsDef, "grdOptionsDef");
            this.grdOptionsDef.FieldName = "MENU_ITEM_NAME";
            this.grdOptionsDef.Name = "grdOptionsDef";
            this.grdOptionsDef.OptionsColumn.AllowEdit = false;
            this.grdOptionsDef.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.grdOptionsDef.OptionsColumn.AllowMove = false;
            this.grdOptionsDef.OptionsColumn.AllowShowHide = false;
            this.grdOptionsDef.OptionsColumn.ReadOnly = true;
            // 
            // grdVisibilityDef
            // 
            resources.ApplyResources(this.grdVisibilityDef, "grdVisibilityDef");
            this.grdVisibilityDef.ColumnEdit = this.repDhkDefault;
            this.grdVisibilityDef.FieldName = "VISIBLE";
            this.grdVisibilityDef.MinWidth = 95;
            this.grdVisibilityDef.Name = "grdVisibilityDef";
            this.grdVisibilityDef.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.grdVisibilityDef.OptionsColumn.AllowMove = false;
            this.grdVisibilityDef.OptionsColumn.AllowShowHide = false;
            this.grdVisibilityDef.OptionsColumn.AllowSize = false;
            this.grdVisibilityDef.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.grdVisibilityDef.OptionsColumn.FixedWidth = true;
            // 
            // repDhkDefault
            // 
            resources.ApplyResources(this.repDhkDefault, "repDhkDefault");
            this.repDhkDefault.Name = "repDhkDefault";
            this.repDhkDefault.ValueChecked = 1;
            this.repDhkDefault.ValueUnchecked = 0;
            this.repDhkDefault.CheckStateChanged += new System.EventHandler(this.repDhkDefault_CheckStateChanged);
            // 
            // gcOrderDef
            // 
            resources.ApplyResources(this.gcOrderDef, "gcOrderDef");
            this.gcOrderDef.FieldName = "MENU_ORDER";
            this.gcOrderDef.Name = "gcOrderDef";
            this.gcOrderDef.OptionsColumn.AllowEdit = false;
            this.gcOrderDef.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcOrderDef.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.gcOrderDef.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // grdDenied
            // 
            resources.ApplyResources(this.grdDenied, "grdDenied");
            this.grdDenied.ColumnEdit = this.repchkDenied;
            this.grdDenied.FieldName = "IS_DENIED";
            this.grdDenied.Name = "grdDenied";
            this.grdDenied.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.grdDenied.OptionsColumn.AllowMove = false;
            this.grdDenied.OptionsColumn.AllowShowHide = false;
            this.grdDenied.OptionsColumn.AllowSize = false;
            this.grdDenied.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.grdDenied.OptionsColumn.FixedWidth = true;
            // 
            // repchkDenied
            // 
            resources.ApplyResources(this.repchkDenied, "repchkDenied");
            this.repchkDenied.Name = "repchkDenied";
            this.repchkDenied.ValueChecked = 1;
            this.repchkDenied.ValueUnchecked = 0;
            this.repchkDenied.CheckStateChanged += new System.EventHandler(this.repchkDenied_CheckStateChanged);
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // frmConfigureDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigureDetails";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmConfigureDetails_FormClosing);
            this.Load += new System.EventHandler(this.frmConfigureDetails_Load);
            ((System.ComponentModel.ISupportInitialize)(this.repoClick)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoClick1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDetails)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tbRightClick.ResumeLayout(false);
            this.tpCustomise.ResumeLayout(false);
            this.tpCustomise.PerformLayout();
            this.tpFactorySetting.ResumeLayout(false);
            this.tpFactorySetting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDefault)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDefault)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDhkDefault)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repchkDenied)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private DevExpress.XtraGrid.Views.Grid.GridView gvDetails;
        private DevExpress.XtraGrid.Columns.GridColumn grdOptions;
        private DevExpress.XtraGrid.GridControl grdDetails;
        private DevExpress.XtraGrid.Columns.GridColumn grdVisibility;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDown;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repoClick;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repoClick1;
        private DevExpress.XtraGrid.Columns.GridColumn gcOrder;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabControl tbRightClick;
        private System.Windows.Forms.TabPage tpCustomise;
        private System.Windows.Forms.TabPage tpFactorySetting;
        private System.Windows.Forms.CheckBox chkAllDefault;
        private DevExpress.XtraGrid.GridControl grdDefault;
        private DevExpress.XtraGrid.Views.Grid.GridView gvDefault;
        private DevExpress.XtraGrid.Columns.GridColumn grdOptionsDef;
        private DevExpress.XtraGrid.Columns.GridColumn grdVisibilityDef;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repDhkDefault;
        private DevExpress.XtraGrid.Columns.GridColumn gcOrderDef;
        private DevExpress.XtraGrid.Columns.GridColumn grdDenied;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repchkDenied;
        private System.Windows.Forms.Button btnReset;
    }
}

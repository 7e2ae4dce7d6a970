using System;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// designer file for frmAssignProjectRoles class
    /// </summary>
    public partial class frmAssignProjectRoles
	{
        /// <summary>
        /// Gets or sets the required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be <see cref="IDisposable.Dispose" />d; otherwise, <c>false</c>.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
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
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAssignProjectRoles));
            this.gridView3 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdAssignProjectRoles = new DevExpress.XtraGrid.GridControl();
            this.gvClasses = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grdColProjectDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdProjectId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdUserGroupId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdChk1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.chkSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.grdUserGroupDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRowStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcOldStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rdbExpandAll = new System.Windows.Forms.RadioButton();
            this.rdbCollapseAll = new System.Windows.Forms.RadioButton();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAssignProjectRoles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvClasses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelect)).BeginInit();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridView3
            // 
            this.gridView3.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2});
            this.gridView3.DetailHeight = 600;
            this.gridView3.GridControl = this.grdAssignProjectRoles;
            this.gridView3.Name = "gridView3";
            this.gridView3.OptionsBehavior.Editable = false;
            this.gridView3.OptionsCustomization.AllowFilter = false;
            this.gridView3.OptionsMenu.EnableColumnMenu = false;
            this.gridView3.OptionsMenu.EnableFooterMenu = false;
            this.gridView3.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView3.OptionsNavigation.UseTabKey = false;
            this.gridView3.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView3.OptionsSelection.MultiSelect = true;
            this.gridView3.OptionsView.ColumnAutoWidth = false;
            this.gridView3.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView3.OptionsView.ShowGroupPanel = false;
            this.gridView3.OptionsView.ShowIndicator = false;
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "Char Id";
            this.gridColumn1.FieldName = "CHAR_ID";
            this.gridColumn1.Name = "gridColumn1";
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "Character Name";
            this.gridColumn2.FieldName = "CHAR_NAME";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 0;
            this.gridColumn2.Width = 452;
            // 
            // grdAssignProjectRoles
            // 
            this.grdAssignProjectRoles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdAssignProjectRoles.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            gridLevelNode1.LevelTemplate = this.gridView3;
            gridLevelNode1.RelationName = "ClassChar";
            this.grdAssignProjectRoles.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.grdAssignProjectRoles.Location = new System.Drawing.Point(0, 3);
            this.grdAssignProjectRoles.MainView = this.gvClasses;
            this.grdAssignProjectRoles.Name = "grdAssignProjectRoles";
            this.grdAssignProjectRoles.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.chkSelect});
            this.grdAssignProjectRoles.Size = new System.Drawing.Size(429, 397);
            this.grdAssignProjectRoles.TabIndex = 6;
            this.grdAssignProjectRoles.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvClasses,
            this.gridView3});
            // 
            // gvClasses
            // 
            this.gvClasses.Appearance.GroupRow.BackColor = System.Drawing.SystemColors.Window;
            this.gvClasses.Appearance.GroupRow.Options.UseBackColor = true;
            this.gvClasses.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.gvClasses.Appearance.Row.Options.UseFont = true;
            this.gvClasses.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.grdColProjectDesc,
            this.grdProjectId,
            this.grdUserGroupId,
            this.grdChk1,
            this.grdUserGroupDesc,
            this.gcRowStatus,
            this.gcOldStatus});
            this.gvClasses.DetailHeight = 600;
            this.gvClasses.GridControl = this.grdAssignProjectRoles;
            this.gvClasses.GroupCount = 1;
            this.gvClasses.GroupFormat = "{1}";
            this.gvClasses.Name = "gvClasses";
            this.gvClasses.OptionsCustomization.AllowColumnMoving = false;
            this.gvClasses.OptionsCustomization.AllowFilter = false;
            this.gvClasses.OptionsMenu.EnableColumnMenu = false;
            this.gvClasses.OptionsMenu.EnableFooterMenu = false;
            this.gvClasses.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvClasses.OptionsNavigation.UseTabKey = false;
            this.gvClasses.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvClasses.OptionsSelection.MultiSelect = true;
            this.gvClasses.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gvClasses.OptionsView.ShowGroupPanel = false;
            this.gvClasses.OptionsView.ShowIndicator = false;
            this.gvClasses.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.grdColProjectDesc, DevExpress.Data.ColumnSortOrder.Ascending)});
            // 
            // grdColProjectDesc
            // 
            this.grdColProjectDesc.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.grdColProjectDesc.AppearanceCell.Options.UseFont = true;
            this.grdColProjectDesc.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.grdColProjectDesc.Caption = "Project No(Project Description)";
            this.grdColProjectDesc.FieldName = "PROJECTDESC";
            this.grdColProjectDesc.Name = "grdColProjectDesc";
            this.grdColProjectDesc.OptionsColumn.AllowEdit = false;
            this.grdColProjectDesc.OptionsColumn.AllowFocus = false;
            this.grdColProjectDesc.OptionsColumn.AllowMove = false;
            this.grdColProjectDesc.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.grdColProjectDesc.OptionsColumn.ShowInCustomizationForm = false;
            this.grdColProjectDesc.Width = 274;
            // 
            // grdProjectId
            // 
            this.grdProjectId.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.grdProjectId.AppearanceHeader.Options.UseFont = true;
            this.grdProjectId.Caption = "ProjectID";
            this.grdProjectId.FieldName = "ORDER_ID";
            this.grdProjectId.Name = "grdProjectId";
            this.grdProjectId.OptionsColumn.AllowEdit = false;
            this.grdProjectId.OptionsColumn.AllowFocus = false;
            this.grdProjectId.OptionsColumn.AllowMove = false;
            this.grdProjectId.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.grdProjectId.OptionsColumn.ShowInCustomizationForm = false;
            this.grdProjectId.Width = 249;
            // 
            // grdUserGroupId
            // 
            this.grdUserGroupId.Caption = "GroupCode";
            this.grdUserGroupId.FieldName = "GROUP_CODE";
            this.grdUserGroupId.Name = "grdUserGroupId";
            this.grdUserGroupId.OptionsColumn.AllowEdit = false;
            this.grdUserGroupId.OptionsColumn.AllowFocus = false;
            this.grdUserGroupId.OptionsColumn.AllowMove = false;
            this.grdUserGroupId.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.grdUserGroupId.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // grdChk1
            // 
            this.grdChk1.AppearanceCell.Options.UseTextOptions = true;
            this.grdChk1.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.grdChk1.Caption = " ";
            this.grdChk1.ColumnEdit = this.chkSelect;
            this.grdChk1.FieldName = "STATUS";
            this.grdChk1.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.grdChk1.Name = "grdChk1";
            this.grdChk1.Visible = true;
            this.grdChk1.VisibleIndex = 0;
            this.grdChk1.Width = 39;
            // 
            // chkSelect
            // 
            this.chkSelect.AutoHeight = false;
            this.chkSelect.Caption = "";
            this.chkSelect.Name = "chkSelect";
            this.chkSelect.ValueChecked = 1;
            this.chkSelect.ValueUnchecked = 0;
            this.chkSelect.CheckStateChanged += new System.EventHandler(this.chkSelect_CheckStateChanged);
            // 
            // grdUserGroupDesc
            // 
            this.grdUserGroupDesc.Caption = "Project ID (Project Description)";
            this.grdUserGroupDesc.FieldName = "GROUP_DESC";
            this.grdUserGroupDesc.Name = "grdUserGroupDesc";
            this.grdUserGroupDesc.Visible = true;
            this.grdUserGroupDesc.VisibleIndex = 1;
            this.grdUserGroupDesc.Width = 384;
            // 
            // gcRowStatus
            // 
            this.gcRowStatus.Caption = "RowStatus";
            this.gcRowStatus.FieldName = "ROW_STATUS";
            this.gcRowStatus.Name = "gcRowStatus";
            // 
            // gcOldStatus
            // 
            this.gcOldStatus.Caption = "OldStatus";
            this.gcOldStatus.FieldName = "OLD_STATUS";
            this.gcOldStatus.Name = "gcOldStatus";
            // 
            // rdbExpandAll
            // 
            this.rdbExpandAll.AutoSize = true;
            this.rdbExpandAll.BackColor = System.Drawing.Color.Transparent;
            this.rdbExpandAll.Location = new System.Drawing.Point(229, 6);
            this.rdbExpandAll.Name = "rdbExpandAll";
            this.rdbExpandAll.Size = new System.Drawing.Size(75, 17);
            this.rdbExpandAll.TabIndex = 7;
            this.rdbExpandAll.TabStop = true;
            this.rdbExpandAll.Text = "Expand All";
            this.rdbExpandAll.UseVisualStyleBackColor = false;
            this.rdbExpandAll.CheckedChanged += new System.EventHandler(this.rdbExpandAll_CheckedChanged);
            // 
            // rdbCollapseAll
            // 
            this.rdbCollapseAll.AutoSize = true;
      this.rdbCollapseAll.BackColor = System.Drawing.Color.Transparent;
      this.rdbCollapseAll.Location = new System.Drawing.Point(324, 7);
            this.rdbCollapseAll.Name = "rdbCollapseAll";
            this.rdbCollapseAll.Size = new System.Drawing.Size(79, 17);
            this.rdbCollapseAll.TabIndex = 7;
            this.rdbCollapseAll.TabStop = true;
            this.rdbCollapseAll.Text = "Collapse All";
            this.rdbCollapseAll.UseVisualStyleBackColor = false;
            this.rdbCollapseAll.CheckedChanged += new System.EventHandler(this.rdbCollapseAll_CheckedChanged);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnCancel);
            this.panel4.Controls.Add(this.btnOk);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 401);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(429, 50);
            this.panel4.TabIndex = 8;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(337, 14);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOk.Location = new System.Drawing.Point(246, 14);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(85, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // frmAssignProjectRoles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 451);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.rdbCollapseAll);
            this.Controls.Add(this.rdbExpandAll);
            this.Controls.Add(this.grdAssignProjectRoles);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAssignProjectRoles";
            this.ShowIcon = false;
            this.Text = " Project Roles";
            this.Load += new System.EventHandler(this.frmAssignProjectRoles_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAssignProjectRoles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvClasses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelect)).EndInit();
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// grdAssignProjectRoles
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdAssignProjectRoles;
        
        /// <summary>
        /// gridView3
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
      
        /// <summary>
        /// gridColumn1
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        /// <summary>
        /// gridColumn2
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        /// <summary>
        /// gvClasses
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gvClasses;
        /// <summary>
        /// grdColProjectDesc
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdColProjectDesc;
        /// <summary>
        /// grdProjectId
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdProjectId;
        /// <summary>
        /// grdUserGroupId
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdUserGroupId;
        /// <summary>
        /// chkSelect
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkSelect;
        /// <summary>
        /// grdChk1
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdChk1;
        /// <summary>
        /// grdUserGroupDesc
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdUserGroupDesc;

        /// <summary>
        /// rdb Expand All:Radio button for expanding all groups
        /// </summary>
        private RadioButton rdbExpandAll;
        /// <summary>
        /// rdb Collapse All:Radio button for collapsing all groups
        /// </summary>
        private RadioButton rdbCollapseAll;
        /// <summary>
        /// panel4
        /// </summary>
        private Panel panel4;
        /// <summary>
        /// btnCancel
        /// </summary>
        private Button btnCancel;
        /// <summary>
        /// btnOk
        /// </summary>
        private Button btnOk;
        /// <summary>
        /// gcRowStatus
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcRowStatus;
        /// <summary>
        /// gcOldStatus
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcOldStatus;
    }
}

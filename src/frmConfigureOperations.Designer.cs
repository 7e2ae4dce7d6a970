namespace Utilities
{
    partial class frmConfigureOperations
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConfigureOperations));
            this.grdOperations = new DevExpress.XtraGrid.GridControl();
            this.grvOperations = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grdCatId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grcCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.grcOperations = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grcSelect = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiChkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tbNavbar = new System.Windows.Forms.TabControl();
            this.tpCustomise = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.tpFactorySetting = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkDefaultAll = new System.Windows.Forms.CheckBox();
            this.grdFactory = new DevExpress.XtraGrid.GridControl();
            this.grvFactory = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiDefaultCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiDefaultCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.grdDeny = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repDeny = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdOperations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvOperations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiChkEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tbNavbar.SuspendLayout();
            this.tpCustomise.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpFactorySetting.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFactory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvFactory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDefaultCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDefaultCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDeny)).BeginInit();
            this.SuspendLayout();
            // 
            // grdOperations
            // 
            this.grdOperations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdOperations.Location = new System.Drawing.Point(3, 3);
            this.grdOperations.MainView = this.grvOperations;
            this.grdOperations.Name = "grdOperations";
            this.grdOperations.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiCombo,
            this.rpiChkEdit});
            this.grdOperations.Size = new System.Drawing.Size(758, 357);
            this.grdOperations.TabIndex = 0;
            this.grdOperations.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grvOperations});
            // 
            // grvOperations
            // 
            this.grvOperations.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.grdCatId,
            this.grcCategory,
            this.grcOperations,
            this.gridColumn1,
            this.grcSelect});
            this.grvOperations.GridControl = this.grdOperations;
            this.grvOperations.GroupFormat = "[#image]{1} {2}";
            this.grvOperations.Name = "grvOperations";
            this.grvOperations.OptionsView.ShowAutoFilterRow = true;
            this.grvOperations.OptionsView.ShowGroupPanel = false;
            this.grvOperations.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.grvOperations_RowStyle);
            this.grvOperations.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grvOperations_FocusedRowChanged);
            // 
            // grdCatId
            // 
            this.grdCatId.Caption = "Category Id";
            this.grdCatId.FieldName = "NAVBAR_GROUP_NAME";
            this.grdCatId.Name = "grdCatId";
            this.grdCatId.OptionsColumn.AllowEdit = false;
            this.grdCatId.OptionsColumn.ShowInCustomizationForm = false;
            this.grdCatId.Width = 101;
            // 
            // grcCategory
            // 
            this.grcCategory.Caption = "Operation Category";
            this.grcCategory.ColumnEdit = this.rpiCombo;
            this.grcCategory.FieldName = "NAVBAR_GROUP_CAPTION";
            this.grcCategory.Name = "grcCategory";
            this.grcCategory.OptionsColumn.AllowMove = false;
            this.grcCategory.OptionsColumn.ShowInCustomizationForm = false;
            this.grcCategory.OptionsFilter.AllowFilter = false;
            this.grcCategory.Visible = true;
            this.grcCategory.VisibleIndex = 1;
            this.grcCategory.Width = 280;
            // 
            // rpiCombo
            // 
            this.rpiCombo.AutoHeight = false;
            this.rpiCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rpiCombo.Name = "rpiCombo";
            this.rpiCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.rpiCombo.SelectedIndexChanged += new System.EventHandler(this.rpiCombo_SelectedIndexChanged);
            // 
            // grcOperations
            // 
            this.grcOperations.Caption = "Operations";
            this.grcOperations.FieldName = "OP_ITEM_CAPTION";
            this.grcOperations.Name = "grcOperations";
            this.grcOperations.OptionsColumn.AllowEdit = false;
            this.grcOperations.OptionsColumn.AllowMove = false;
            this.grcOperations.OptionsFilter.AllowFilter = false;
            this.grcOperations.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Like;
            this.grcOperations.Visible = true;
            this.grcOperations.VisibleIndex = 0;
            this.grcOperations.Width = 305;
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "grdOpTypeId";
            this.gridColumn1.FieldName = "MENU_ITEM_NAME";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.OptionsColumn.AllowEdit = false;
            this.gridColumn1.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // grcSelect
            // 
            this.grcSelect.Caption = "Visible";
            this.grcSelect.ColumnEdit = this.rpiChkEdit;
            this.grcSelect.FieldName = "VISIBLE";
            this.grcSelect.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Right;
            this.grcSelect.MaxWidth = 150;
            this.grcSelect.MinWidth = 150;
            this.grcSelect.Name = "grcSelect";
            this.grcSelect.OptionsColumn.AllowMove = false;
            this.grcSelect.Visible = true;
            this.grcSelect.VisibleIndex = 2;
            this.grcSelect.Width = 150;
            // 
            // rpiChkEdit
            // 
            this.rpiChkEdit.AutoHeight = false;
            this.rpiChkEdit.Name = "rpiChkEdit";
            this.rpiChkEdit.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Inactive;
            this.rpiChkEdit.ValueChecked = 1;
            this.rpiChkEdit.ValueUnchecked = 0;
            this.rpiChkEdit.CheckStateChanged += new System.EventHandler(this.rpiChkEdit_CheckStateChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnReset);
            this.splitContainer1.Panel2.Controls.Add(this.btnCancel);
            this.splitContainer1.Panel2.Controls.Add(this.btnOk);
            this.splitContainer1.Size = new System.Drawing.Size(827, 446);
            this.splitContainer1.SplitterDistance = 389;
            this.splitContainer1.TabIndex = 1;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.tbNavbar);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.btnDown);
            this.splitContainer2.Panel2.Controls.Add(this.btnUp);
            this.splitContainer2.Size = new System.Drawing.Size(827, 389);
            this.splitContainer2.SplitterDistance = 772;
            this.splitContainer2.TabIndex = 3;
            // 
            // tbNavbar
            // 
            this.tbNavbar.Controls.Add(this.tpCustomise);
            this.tbNavbar.Controls.Add(this.tpFactorySetting);
            this.tbNavbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbNavbar.Location = new System.Drawing.Point(0, 0);
            this.tbNavbar.Name = "tbNavbar";
            this.tbNavbar.SelectedIndex = 0;
            this.tbNavbar.Size = new System.Drawing.Size(772, 389);
            this.tbNavbar.TabIndex = 2;
            this.tbNavbar.SelectedIndexChanged += new System.EventHandler(this.tbNavbar_SelectedIndexChanged);
            // 
            // tpCustomise
            // 
            this.tpCustomise.Controls.Add(this.panel1);
            this.tpCustomise.Controls.Add(this.grdOperations);
            this.tpCustomise.Location = new System.Drawing.Point(4, 22);
            this.tpCustomise.Name = "tpCustomise";
            this.tpCustomise.Padding = new System.Windows.Forms.Padding(3);
            this.tpCustomise.Size = new System.Drawing.Size(764, 363);
            this.tpCustomise.TabIndex = 0;
            this.tpCustomise.Text = "Customise Operations";
            this.tpCustomise.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkAll);
            this.panel1.Location = new System.Drawing.Point(675, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(15, 14);
            this.panel1.TabIndex = 2;
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkAll.Location = new System.Drawing.Point(0, 0);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(15, 14);
            this.chkAll.TabIndex = 1;
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // tpFactorySetting
            // 
            this.tpFactorySetting.Controls.Add(this.panel2);
            this.tpFactorySetting.Controls.Add(this.grdFactory);
            this.tpFactorySetting.Location = new System.Drawing.Point(4, 22);
            this.tpFactorySetting.Name = "tpFactorySetting";
            this.tpFactorySetting.Padding = new System.Windows.Forms.Padding(3);
            this.tpFactorySetting.Size = new System.Drawing.Size(764, 363);
            this.tpFactorySetting.TabIndex = 1;
            this.tpFactorySetting.Text = "Default Settings";
            this.tpFactorySetting.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chkDefaultAll);
            this.panel2.Location = new System.Drawing.Point(603, 7);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(14, 17);
            this.panel2.TabIndex = 1;
            // 
            // chkDefaultAll
            // 
            this.chkDefaultAll.AutoSize = true;
            this.chkDefaultAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkDefaultAll.Location = new System.Drawing.Point(0, 0);
            this.chkDefaultAll.Name = "chkDefaultAll";
            this.chkDefaultAll.Size = new System.Drawing.Size(14, 17);
            this.chkDefaultAll.TabIndex = 0;
            this.chkDefaultAll.UseVisualStyleBackColor = true;
            this.chkDefaultAll.CheckedChanged += new System.EventHandler(this.chkDefaultAll_CheckedChanged);
            // 
            // grdFactory
            // 
            this.grdFactory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdFactory.Location = new System.Drawing.Point(3, 3);
            this.grdFactory.MainView = this.grvFactory;
            this.grdFactory.Name = "grdFactory";
            this.grdFactory.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiDefaultCheck,
            this.rpiDefaultCombo,
            this.repDeny});
            this.grdFactory.Size = new System.Drawing.Size(758, 357);
            this.grdFactory.TabIndex = 0;
            this.grdFactory.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grvFactory});
            // 
            // grvFactory
            // 
            this.grvFactory.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn2,
            this.gridColumn3,
            this.gridColumn4,
            this.gridColumn5,
            this.gridColumn6,
            this.grdDeny});
            this.grvFactory.CustomizationFormBounds = new System.Drawing.Rectangle(602, 376, 216, 178);
            this.grvFactory.GridControl = this.grdFactory;
            this.grvFactory.GroupFormat = "[#image]{1} {2}";
            this.grvFactory.Name = "grvFactory";
            this.grvFactory.OptionsView.ShowAutoFilterRow = true;
            this.grvFactory.OptionsView.ShowGroupPanel = false;
            this.grvFactory.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.grvFactory_RowStyle);
            this.grvFactory.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grvFactory_FocusedRowChanged);
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "Category Id";
            this.gridColumn2.FieldName = "NAVBAR_GROUP_NAME";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.OptionsColumn.AllowEdit = false;
            this.gridColumn2.OptionsColumn.ShowInCustomizationForm = false;
            this.gridColumn2.Width = 101;
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = "Operation Category";
            this.gridColumn3.ColumnEdit = this.rpiDefaultCombo;
            this.gridColumn3.FieldName = "NAVBAR_GROUP_CAPTION";
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.OptionsColumn.AllowMove = false;
            this.gridColumn3.OptionsColumn.ShowInCustomizationForm = false;
            this.gridColumn3.OptionsFilter.AllowFilter = false;
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 1;
            this.gridColumn3.Width = 271;
            // 
            // rpiDefaultCombo
            // 
            this.rpiDefaultCombo.AutoHeight = false;
            this.rpiDefaultCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rpiDefaultCombo.Name = "rpiDefaultCombo";
            this.rpiDefaultCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.rpiDefaultCombo.SelectedIndexChanged += new System.EventHandler(this.rpiDefaultCombo_SelectedIndexChanged);
            // 
            // gridColumn4
            // 
            this.gridColumn4.Caption = "Operations";
            this.gridColumn4.FieldName = "OP_ITEM_CAPTION";
            this.gridColumn4.Name = "gridColumn4";
            this.gridColumn4.OptionsColumn.AllowEdit = false;
            this.gridColumn4.OptionsColumn.AllowMove = false;
            this.gridColumn4.OptionsFilter.AllowFilter = false;
            this.gridColumn4.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Like;
            this.gridColumn4.Visible = true;
            this.gridColumn4.VisibleIndex = 0;
            this.gridColumn4.Width = 268;
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "grdOpTypeId";
            this.gridColumn5.FieldName = "MENU_ITEM_NAME";
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.OptionsColumn.AllowEdit = false;
            this.gridColumn5.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gridColumn6
            // 
            this.gridColumn6.Caption = "Visible";
            this.gridColumn6.ColumnEdit = this.rpiDefaultCheck;
            this.gridColumn6.FieldName = "VISIBLE";
            this.gridColumn6.MaxWidth = 102;
            this.gridColumn6.MinWidth = 102;
            this.gridColumn6.Name = "gridColumn6";
            this.gridColumn6.OptionsColumn.AllowMove = false;
            this.gridColumn6.Visible = true;
            this.gridColumn6.VisibleIndex = 2;
            this.gridColumn6.Width = 102;
            // 
            // rpiDefaultCheck
            // 
            this.rpiDefaultCheck.AutoHeight = false;
            this.rpiDefaultCheck.Name = "rpiDefaultCheck";
            this.rpiDefaultCheck.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Inactive;
            this.rpiDefaultCheck.ValueChecked = 1;
            this.rpiDefaultCheck.ValueUnchecked = 0;
            // 
            // grdDeny
            // 
            this.grdDeny.Caption = "Deny";
            this.grdDeny.ColumnEdit = this.repDeny;
            this.grdDeny.FieldName = "IS_DENIED";
            this.grdDeny.MaxWidth = 96;
            this.grdDeny.MinWidth = 96;
            this.grdDeny.Name = "grdDeny";
            this.grdDeny.OptionsColumn.AllowMove = false;
            this.grdDeny.Visible = true;
            this.grdDeny.VisibleIndex = 3;
            this.grdDeny.Width = 96;
            // 
            // repDeny
            // 
            this.repDeny.AutoHeight = false;
            this.repDeny.Name = "repDeny";
            this.repDeny.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Inactive;
            this.repDeny.ValueChecked = 1;
            this.repDeny.ValueUnchecked = 0;
            // 
            // btnDown
            // 
            this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
            this.btnDown.Location = new System.Drawing.Point(9, 170);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(30, 23);
            this.btnDown.TabIndex = 1;
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
            this.btnUp.Location = new System.Drawing.Point(9, 146);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(30, 23);
            this.btnUp.TabIndex = 0;
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(12, 12);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(143, 23);
            this.btnReset.TabIndex = 2;
            this.btnReset.Text = "Reset to default settings";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(734, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(643, 12);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(85, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // frmConfigureOperations
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(827, 446);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigureOperations";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure Operations";
            this.Load += new System.EventHandler(this.frmConfigureOperations_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdOperations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvOperations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiChkEdit)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.tbNavbar.ResumeLayout(false);
            this.tpCustomise.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tpFactorySetting.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFactory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvFactory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDefaultCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDefaultCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDeny)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl grdOperations;
        private DevExpress.XtraGrid.Views.Grid.GridView grvOperations;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevExpress.XtraGrid.Columns.GridColumn grcCategory;
        private DevExpress.XtraGrid.Columns.GridColumn grcOperations;
        private DevExpress.XtraGrid.Columns.GridColumn grcSelect;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.CheckBox chkAll;
        private DevExpress.XtraGrid.Columns.GridColumn grdCatId;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.TabControl tbNavbar;
        private System.Windows.Forms.TabPage tpCustomise;
        private System.Windows.Forms.TabPage tpFactorySetting;
        private DevExpress.XtraGrid.GridControl grdFactory;
        private DevExpress.XtraGrid.Views.Grid.GridView grvFactory;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiDefaultCombo;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiDefaultCheck;
        private DevExpress.XtraGrid.Columns.GridColumn grdDeny;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repDeny;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiCombo;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiChkEdit;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox chkDefaultAll;
    }
}

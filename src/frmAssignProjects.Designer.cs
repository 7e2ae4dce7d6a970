namespace Utilities
{
    partial class frmAssignProjects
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAssignProjects));
            this.grdProjects = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSelect = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcProjectID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcProjectDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcOrderID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdProjects)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).BeginInit();
            this.SuspendLayout();
            // 
            // grdProjects
            // 
            resources.ApplyResources(this.grdProjects, "grdProjects");
            this.grdProjects.MainView = this.gridView1;
            this.grdProjects.Name = "grdProjects";
            this.grdProjects.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiCheck});
            this.grdProjects.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSelect,
            this.gcProjectID,
            this.gcProjectDescription,
            this.gcOrderID});
            this.gridView1.GridControl = this.grdProjects;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // gcSelect
            // 
            resources.ApplyResources(this.gcSelect, "gcSelect");
            this.gcSelect.ColumnEdit = this.rpiCheck;
            this.gcSelect.FieldName = "ICHK";
            this.gcSelect.Name = "gcSelect";
            this.gcSelect.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcSelect.OptionsColumn.AllowMove = false;
            this.gcSelect.OptionsColumn.AllowShowHide = false;
            this.gcSelect.OptionsColumn.AllowSize = false;
            this.gcSelect.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiCheck
            // 
            resources.ApplyResources(this.rpiCheck, "rpiCheck");
            this.rpiCheck.Name = "rpiCheck";
            this.rpiCheck.ValueChecked = 1;
            this.rpiCheck.ValueUnchecked = 0;
            // 
            // gcProjectID
            // 
            resources.ApplyResources(this.gcProjectID, "gcProjectID");
            this.gcProjectID.FieldName = "ORDER_NO";
            this.gcProjectID.Name = "gcProjectID";
            this.gcProjectID.OptionsColumn.AllowEdit = false;
            this.gcProjectID.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcProjectID.OptionsColumn.AllowMove = false;
            this.gcProjectID.OptionsColumn.AllowShowHide = false;
            // 
            // gcProjectDescription
            // 
            resources.ApplyResources(this.gcProjectDescription, "gcProjectDescription");
            this.gcProjectDescription.FieldName = "ORDER_DESCRIPTION";
            this.gcProjectDescription.Name = "gcProjectDescription";
            this.gcProjectDescription.OptionsColumn.AllowEdit = false;
            this.gcProjectDescription.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcProjectDescription.OptionsColumn.AllowMove = false;
            this.gcProjectDescription.OptionsColumn.AllowShowHide = false;
            // 
            // gcOrderID
            // 
            resources.ApplyResources(this.gcOrderID, "gcOrderID");
            this.gcOrderID.FieldName = "ORDER_ID";
            this.gcOrderID.Name = "gcOrderID";
            this.gcOrderID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkSelectAll
            // 
            resources.ApplyResources(this.chkSelectAll, "chkSelectAll");
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // frmAssignProjects
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.grdProjects);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAssignProjects";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAssignProjects_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdProjects)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraGrid.GridControl grdProjects;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gcSelect;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiCheck;
        private DevExpress.XtraGrid.Columns.GridColumn gcProjectID;
        private DevExpress.XtraGrid.Columns.GridColumn gcProjectDescription;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkSelectAll;
        private DevExpress.XtraGrid.Columns.GridColumn gcOrderID;
    }
}

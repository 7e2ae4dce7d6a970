namespace Utilities
{
    partial class frmCheckoutOpen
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCheckoutOpen));
            this.gbFilesToOpen = new System.Windows.Forms.GroupBox();
            this.grdFilesToOpen = new DevExpress.XtraGrid.GridControl();
            this.gvFilesToOpen = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcCheck = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcApplications = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.gbFilesToOpen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFilesToOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvFilesToOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).BeginInit();
            this.SuspendLayout();
            // 
            // gbFilesToOpen
            // 
            this.gbFilesToOpen.Controls.Add(this.grdFilesToOpen);
            this.gbFilesToOpen.Location = new System.Drawing.Point(11, 2);
            this.gbFilesToOpen.Name = "gbFilesToOpen";
            this.gbFilesToOpen.Size = new System.Drawing.Size(383, 197);
            this.gbFilesToOpen.TabIndex = 0;
            this.gbFilesToOpen.TabStop = false;
            this.gbFilesToOpen.Text = "Files To Open";
            // 
            // grdFilesToOpen
            // 
            this.grdFilesToOpen.Location = new System.Drawing.Point(6, 17);
            this.grdFilesToOpen.MainView = this.gvFilesToOpen;
            this.grdFilesToOpen.Name = "grdFilesToOpen";
            this.grdFilesToOpen.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiCheck});
            this.grdFilesToOpen.Size = new System.Drawing.Size(371, 172);
            this.grdFilesToOpen.TabIndex = 1;
            this.grdFilesToOpen.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvFilesToOpen});
            // 
            // gvFilesToOpen
            // 
            this.gvFilesToOpen.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcCheck,
            this.gcApplications});
            this.gvFilesToOpen.GridControl = this.grdFilesToOpen;
            this.gvFilesToOpen.Name = "gvFilesToOpen";
            this.gvFilesToOpen.OptionsCustomization.AllowGroup = false;
            this.gvFilesToOpen.OptionsView.ShowColumnHeaders = false;
            this.gvFilesToOpen.OptionsView.ShowGroupPanel = false;
            this.gvFilesToOpen.OptionsView.ShowIndicator = false;
            // 
            // gcCheck
            // 
            this.gcCheck.Caption = "      ";
            this.gcCheck.ColumnEdit = this.rpiCheck;
            this.gcCheck.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gcCheck.FieldName = "CHECK_STATE";
            this.gcCheck.Name = "gcCheck";
            this.gcCheck.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcCheck.OptionsColumn.AllowMove = false;
            this.gcCheck.OptionsColumn.ShowInCustomizationForm = false;
            this.gcCheck.Visible = true;
            this.gcCheck.VisibleIndex = 0;
            this.gcCheck.Width = 47;
            // 
            // rpiCheck
            // 
            this.rpiCheck.AutoHeight = false;
            this.rpiCheck.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.rpiCheck.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.rpiCheck.Name = "rpiCheck";
            this.rpiCheck.ValueChecked = 1;
            this.rpiCheck.ValueUnchecked = 0;
            // 
            // gcApplications
            // 
            this.gcApplications.Caption = "Applications";
            this.gcApplications.FieldName = "APPLICATIONS";
            this.gcApplications.Name = "gcApplications";
            this.gcApplications.OptionsColumn.AllowEdit = false;
            this.gcApplications.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcApplications.OptionsColumn.AllowMove = false;
            this.gcApplications.OptionsColumn.ReadOnly = true;
            this.gcApplications.OptionsColumn.ShowInCustomizationForm = false;
            this.gcApplications.Visible = true;
            this.gcApplications.VisibleIndex = 1;
            this.gcApplications.Width = 332;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(323, 205);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSave.Location = new System.Drawing.Point(244, 205);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(73, 24);
            this.btnSave.TabIndex = 5;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkSelectAll.Location = new System.Drawing.Point(11, 210);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(70, 17);
            this.chkSelectAll.TabIndex = 3;
            this.chkSelectAll.Text = "Select All";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // frmCheckoutOpen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(403, 236);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.gbFilesToOpen);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCheckoutOpen";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure Files to Open";
            this.Load += new System.EventHandler(this.frmCheckoutOpen_Load);
            this.gbFilesToOpen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdFilesToOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvFilesToOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbFilesToOpen;
        private DevExpress.XtraGrid.GridControl grdFilesToOpen;
        private DevExpress.XtraGrid.Views.Grid.GridView gvFilesToOpen;
        private DevExpress.XtraGrid.Columns.GridColumn gcCheck;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiCheck;
        private DevExpress.XtraGrid.Columns.GridColumn gcApplications;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox chkSelectAll;
    }
}

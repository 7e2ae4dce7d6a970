namespace Utilities
{
    partial class frmExternalLinksOverwritePrompt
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalLinksOverwritePrompt));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.xtlOverwrite = new DevExpress.XtraTreeList.TreeList();
            this.tlcIDOCID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcRevisionNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDocNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcRevNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSheetNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcOverWrite = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rchkOverwrite = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.tlcOverwriteReason = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcTargetPath = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSelectedPath = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcAction = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnDeselectAll = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.xtlCannotOverwrite = new DevExpress.XtraTreeList.TreeList();
            this.tlcDocID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcRevNo_CanNot = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDocNo_Cannot = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcUserRevNo_CanNot = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSheetNo_CanNot = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcOverwriteReason_CanNot = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcTragetLocation_CanNot = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlOverwrite)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rchkOverwrite)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlCannotOverwrite)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnOk, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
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
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.xtlOverwrite);
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel2);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.xtlCannotOverwrite);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            // 
            // xtlOverwrite
            // 
            this.xtlOverwrite.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcIDOCID,
            this.tlcRevisionNo,
            this.tlcDocNo,
            this.tlcRevNo,
            this.tlcSheetNo,
            this.tlcOverWrite,
            this.tlcOverwriteReason,
            this.tlcTargetPath,
            this.tlcSelectedPath,
            this.tlcAction});
            resources.ApplyResources(this.xtlOverwrite, "xtlOverwrite");
            this.xtlOverwrite.KeyFieldName = "IDOC_ID";
            this.xtlOverwrite.Name = "xtlOverwrite";
            this.xtlOverwrite.OptionsView.AutoWidth = false;
            this.xtlOverwrite.OptionsView.ShowRoot = false;
            this.xtlOverwrite.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rchkOverwrite});
            this.xtlOverwrite.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.xtlOverwrite_CellValueChanged);
            // 
            // tlcIDOCID
            // 
            resources.ApplyResources(this.tlcIDOCID, "tlcIDOCID");
            this.tlcIDOCID.FieldName = "IDOC_ID";
            this.tlcIDOCID.Name = "tlcIDOCID";
            // 
            // tlcRevisionNo
            // 
            resources.ApplyResources(this.tlcRevisionNo, "tlcRevisionNo");
            this.tlcRevisionNo.FieldName = "REVISION_NO";
            this.tlcRevisionNo.Name = "tlcRevisionNo";
            // 
            // tlcDocNo
            // 
            resources.ApplyResources(this.tlcDocNo, "tlcDocNo");
            this.tlcDocNo.FieldName = "DOC_NO";
            this.tlcDocNo.Name = "tlcDocNo";
            this.tlcDocNo.OptionsColumn.AllowEdit = false;
            this.tlcDocNo.OptionsColumn.AllowFocus = false;
            this.tlcDocNo.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcDocNo.OptionsColumn.ReadOnly = true;
            this.tlcDocNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcRevNo
            // 
            resources.ApplyResources(this.tlcRevNo, "tlcRevNo");
            this.tlcRevNo.FieldName = "USER_REV_NO";
            this.tlcRevNo.Name = "tlcRevNo";
            this.tlcRevNo.OptionsColumn.AllowEdit = false;
            this.tlcRevNo.OptionsColumn.AllowFocus = false;
            this.tlcRevNo.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcRevNo.OptionsColumn.ReadOnly = true;
            this.tlcRevNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcSheetNo
            // 
            resources.ApplyResources(this.tlcSheetNo, "tlcSheetNo");
            this.tlcSheetNo.FieldName = "SHEET_NO";
            this.tlcSheetNo.Name = "tlcSheetNo";
            this.tlcSheetNo.OptionsColumn.AllowEdit = false;
            this.tlcSheetNo.OptionsColumn.AllowFocus = false;
            this.tlcSheetNo.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSheetNo.OptionsColumn.ReadOnly = true;
            this.tlcSheetNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcOverWrite
            // 
            resources.ApplyResources(this.tlcOverWrite, "tlcOverWrite");
            this.tlcOverWrite.ColumnEdit = this.rchkOverwrite;
            this.tlcOverWrite.FieldName = "CAN_OVER_WRITE";
            this.tlcOverWrite.Name = "tlcOverWrite";
            this.tlcOverWrite.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcOverWrite.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rchkOverwrite
            // 
            resources.ApplyResources(this.rchkOverwrite, "rchkOverwrite");
            this.rchkOverwrite.Name = "rchkOverwrite";
            this.rchkOverwrite.ValueChecked = 1;
            this.rchkOverwrite.ValueUnchecked = 0;
            this.rchkOverwrite.CheckedChanged += new System.EventHandler(this.rchkOverwrite_CheckedChanged);
            // 
            // tlcOverwriteReason
            // 
            resources.ApplyResources(this.tlcOverwriteReason, "tlcOverwriteReason");
            this.tlcOverwriteReason.FieldName = "OVER_WRITE_REASON";
            this.tlcOverwriteReason.Name = "tlcOverwriteReason";
            this.tlcOverwriteReason.OptionsColumn.AllowEdit = false;
            this.tlcOverwriteReason.OptionsColumn.AllowFocus = false;
            this.tlcOverwriteReason.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcOverwriteReason.OptionsColumn.ReadOnly = true;
            this.tlcOverwriteReason.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcTargetPath
            // 
            resources.ApplyResources(this.tlcTargetPath, "tlcTargetPath");
            this.tlcTargetPath.FieldName = "TARGET_LOCATION";
            this.tlcTargetPath.Name = "tlcTargetPath";
            this.tlcTargetPath.OptionsColumn.AllowEdit = false;
            this.tlcTargetPath.OptionsColumn.AllowFocus = false;
            this.tlcTargetPath.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcTargetPath.OptionsColumn.ReadOnly = true;
            this.tlcTargetPath.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcSelectedPath
            // 
            resources.ApplyResources(this.tlcSelectedPath, "tlcSelectedPath");
            this.tlcSelectedPath.FieldName = "SELECTED_LOCATION";
            this.tlcSelectedPath.Name = "tlcSelectedPath";
            this.tlcSelectedPath.OptionsColumn.AllowEdit = false;
            this.tlcSelectedPath.OptionsColumn.AllowFocus = false;
            this.tlcSelectedPath.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSelectedPath.OptionsColumn.ReadOnly = true;
            this.tlcSelectedPath.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcAction
            // 
            resources.ApplyResources(this.tlcAction, "tlcAction");
            this.tlcAction.ColumnEdit = this.rchkOverwrite;
            this.tlcAction.FieldName = "NEEDS_OVER_WRITE";
            this.tlcAction.Name = "tlcAction";
            this.tlcAction.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcAction.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btnDeselectAll, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnSelectAll, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnDeselectAll
            // 
            resources.ApplyResources(this.btnDeselectAll, "btnDeselectAll");
            this.btnDeselectAll.Name = "btnDeselectAll";
            this.btnDeselectAll.UseVisualStyleBackColor = true;
            this.btnDeselectAll.Click += new System.EventHandler(this.btnDeselectAll_Click);
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // xtlCannotOverwrite
            // 
            this.xtlCannotOverwrite.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcDocID,
            this.tlcRevNo_CanNot,
            this.tlcDocNo_Cannot,
            this.tlcUserRevNo_CanNot,
            this.tlcSheetNo_CanNot,
            this.tlcOverwriteReason_CanNot,
            this.tlcTragetLocation_CanNot});
            resources.ApplyResources(this.xtlCannotOverwrite, "xtlCannotOverwrite");
            this.xtlCannotOverwrite.KeyFieldName = "IDOC_ID";
            this.xtlCannotOverwrite.Name = "xtlCannotOverwrite";
            this.xtlCannotOverwrite.OptionsView.AutoWidth = false;
            this.xtlCannotOverwrite.OptionsView.ShowRoot = false;
            // 
            // tlcDocID
            // 
            resources.ApplyResources(this.tlcDocID, "tlcDocID");
            this.tlcDocID.FieldName = "IDOC_ID";
            this.tlcDocID.Name = "tlcDocID";
            // 
            // tlcRevNo_CanNot
            // 
            resources.ApplyResources(this.tlcRevNo_CanNot, "tlcRevNo_CanNot");
            this.tlcRevNo_CanNot.FieldName = "REVISION_NO";
            this.tlcRevNo_CanNot.Name = "tlcRevNo_CanNot";
            // 
            // tlcDocNo_Cannot
            // 
            resources.ApplyResources(this.tlcDocNo_Cannot, "tlcDocNo_Cannot");
            this.tlcDocNo_Cannot.FieldName = "DOC_NO";
            this.tlcDocNo_Cannot.Name = "tlcDocNo_Cannot";
            this.tlcDocNo_Cannot.OptionsColumn.AllowEdit = false;
            this.tlcDocNo_Cannot.OptionsColumn.AllowFocus = false;
            this.tlcDocNo_Cannot.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcDocNo_Cannot.OptionsColumn.ReadOnly = true;
            this.tlcDocNo_Cannot.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcUserRevNo_CanNot
            // 
            resources.ApplyResources(this.tlcUserRevNo_CanNot, "tlcUserRevNo_CanNot");
            this.tlcUserRevNo_CanNot.FieldName = "USER_REV_NO";
            this.tlcUserRevNo_CanNot.Name = "tlcUserRevNo_CanNot";
            this.tlcUserRevNo_CanNot.OptionsColumn.AllowEdit = false;
            this.tlcUserRevNo_CanNot.OptionsColumn.AllowFocus = false;
            this.tlcUserRevNo_CanNot.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcUserRevNo_CanNot.OptionsColumn.ReadOnly = true;
            this.tlcUserRevNo_CanNot.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcSheetNo_CanNot
            // 
            resources.ApplyResources(this.tlcSheetNo_CanNot, "tlcSheetNo_CanNot");
            this.tlcSheetNo_CanNot.FieldName = "SHEET_NO";
            this.tlcSheetNo_CanNot.Name = "tlcSheetNo_CanNot";
            this.tlcSheetNo_CanNot.OptionsColumn.AllowEdit = false;
            this.tlcSheetNo_CanNot.OptionsColumn.AllowFocus = false;
            this.tlcSheetNo_CanNot.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSheetNo_CanNot.OptionsColumn.ReadOnly = true;
            this.tlcSheetNo_CanNot.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcOverwriteReason_CanNot
            // 
            resources.ApplyResources(this.tlcOverwriteReason_CanNot, "tlcOverwriteReason_CanNot");
            this.tlcOverwriteReason_CanNot.FieldName = "OVER_WRITE_REASON";
            this.tlcOverwriteReason_CanNot.Name = "tlcOverwriteReason_CanNot";
            this.tlcOverwriteReason_CanNot.OptionsColumn.AllowEdit = false;
            this.tlcOverwriteReason_CanNot.OptionsColumn.AllowFocus = false;
            this.tlcOverwriteReason_CanNot.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcOverwriteReason_CanNot.OptionsColumn.ReadOnly = true;
            this.tlcOverwriteReason_CanNot.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcTragetLocation_CanNot
            // 
            resources.ApplyResources(this.tlcTragetLocation_CanNot, "tlcTragetLocation_CanNot");
            this.tlcTragetLocation_CanNot.FieldName = "TARGET_LOCATION";
            this.tlcTragetLocation_CanNot.Name = "tlcTragetLocation_CanNot";
            this.tlcTragetLocation_CanNot.OptionsColumn.AllowEdit = false;
            this.tlcTragetLocation_CanNot.OptionsColumn.AllowFocus = false;
            this.tlcTragetLocation_CanNot.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcTragetLocation_CanNot.OptionsColumn.ReadOnly = true;
            this.tlcTragetLocation_CanNot.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // frmExternalLinksOverwritePrompt
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExternalLinksOverwritePrompt";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmExternalLinksOverwritePrompt_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtlOverwrite)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rchkOverwrite)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtlCannotOverwrite)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private DevExpress.XtraTreeList.TreeList xtlCannotOverwrite;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocNo_Cannot;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcUserRevNo_CanNot;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSheetNo_CanNot;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcOverwriteReason_CanNot;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcTragetLocation_CanNot;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcRevNo_CanNot;
        private System.Windows.Forms.Button btnDeselectAll;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraTreeList.TreeList xtlOverwrite;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcIDOCID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcRevisionNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcRevNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSheetNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcOverWrite;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcOverwriteReason;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcTargetPath;
        private System.Windows.Forms.Label label3;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rchkOverwrite;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSelectedPath;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcAction;
    }
}

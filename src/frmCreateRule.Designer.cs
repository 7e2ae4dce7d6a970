namespace Utilities
{
    partial class frmCreateRule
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCreateRule));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.txtFromProject = new System.Windows.Forms.TextBox();
            this.txtFromUsers = new System.Windows.Forms.TextBox();
            this.txtPurposeContains = new System.Windows.Forms.TextBox();
            this.gboObjectSelectedConditions = new System.Windows.Forms.GroupBox();
            this.lblFromUsers = new System.Windows.Forms.Label();
            this.lblPurposeContains = new System.Windows.Forms.Label();
            this.lblFromProject = new System.Windows.Forms.Label();
            this.btnSearchUsers = new System.Windows.Forms.Button();
            this.btnSearchProject = new System.Windows.Forms.Button();
            this.dTPPlannedFinishedDate = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.dTPScheduledfFinishedDate = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.dTPScheduledStrtDate = new System.Windows.Forms.DateTimePicker();
            this.lblScheduledStrtDate = new System.Windows.Forms.Label();
            this.gboDofollowing = new System.Windows.Forms.GroupBox();
            this.btnSelectfolder = new System.Windows.Forms.Button();
            this.txtSelectFolder = new System.Windows.Forms.TextBox();
            this.lblSelectFolder = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.gboconditions = new System.Windows.Forms.GroupBox();
            this.gridControlDefaultProperties = new DevExpress.XtraGrid.GridControl();
            this.gridViewDefaultProperties = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnConditions = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridFieldName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridValueId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpibtnBOMUsage = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.richkDesinDriven = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.richkConfigurable = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.richkAssembly = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.richkBOMstatus = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.ribtnPartType = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ribtnGenoKey = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ribtnAssociationType = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ribtnLCSRev = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ribtnISCorrespondence = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ribtnPriority = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ribtnTaskGenoKey = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ribtnApprovalStatusCode = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.richkCustomerSchedule = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.richkMilestone = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.riComboTaskStatus = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.richkIsRead = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.ribtnDocGeno = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.lblConditions = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClearRows = new System.Windows.Forms.Button();
            this.pnlRulePriority = new System.Windows.Forms.Panel();
            this.pnlRulesPriority = new System.Windows.Forms.Panel();
            this.lblRulePriority = new System.Windows.Forms.Label();
            this.lnklblLegendRule = new System.Windows.Forms.LinkLabel();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.gboObjectSelectedConditions.SuspendLayout();
            this.gboDofollowing.SuspendLayout();
            this.gboconditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlDefaultProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDefaultProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpibtnBOMUsage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkDesinDriven)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkConfigurable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkAssembly)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkBOMstatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnPartType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnGenoKey)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnAssociationType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnLCSRev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnISCorrespondence)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnPriority)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnTaskGenoKey)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnApprovalStatusCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkCustomerSchedule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkMilestone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riComboTaskStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkIsRead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnDocGeno)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.pnlRulePriority.SuspendLayout();
            this.pnlRulesPriority.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtFromProject
            // 
            resources.ApplyResources(this.txtFromProject, "txtFromProject");
            this.txtFromProject.Name = "txtFromProject";
            this.txtFromProject.ReadOnly = true;
            // 
            // txtFromUsers
            // 
            resources.ApplyResources(this.txtFromUsers, "txtFromUsers");
            this.txtFromUsers.Name = "txtFromUsers";
            this.txtFromUsers.ReadOnly = true;
            // 
            // txtPurposeContains
            // 
            resources.ApplyResources(this.txtPurposeContains, "txtPurposeContains");
            this.txtPurposeContains.Name = "txtPurposeContains";
            this.txtPurposeContains.TextChanged += new System.EventHandler(this.txtPurposeContains_TextChanged);
            this.txtPurposeContains.MouseMove += new System.Windows.Forms.MouseEventHandler(this.txtPurposeContains_MouseMove);
            // 
            // gboObjectSelectedConditions
            // 
            this.gboObjectSelectedConditions.Controls.Add(this.lblFromUsers);
            this.gboObjectSelectedConditions.Controls.Add(this.lblPurposeContains);
            this.gboObjectSelectedConditions.Controls.Add(this.lblFromProject);
            this.gboObjectSelectedConditions.Controls.Add(this.btnSearchUsers);
            this.gboObjectSelectedConditions.Controls.Add(this.btnSearchProject);
            this.gboObjectSelectedConditions.Controls.Add(this.dTPPlannedFinishedDate);
            this.gboObjectSelectedConditions.Controls.Add(this.label2);
            this.gboObjectSelectedConditions.Controls.Add(this.dTPScheduledfFinishedDate);
            this.gboObjectSelectedConditions.Controls.Add(this.label1);
            this.gboObjectSelectedConditions.Controls.Add(this.dTPScheduledStrtDate);
            this.gboObjectSelectedConditions.Controls.Add(this.lblScheduledStrtDate);
            this.gboObjectSelectedConditions.Controls.Add(this.txtPurposeContains);
            this.gboObjectSelectedConditions.Controls.Add(this.txtFromUsers);
            this.gboObjectSelectedConditions.Controls.Add(this.txtFromProject);
            resources.ApplyResources(this.gboObjectSelectedConditions, "gboObjectSelectedConditions");
            this.gboObjectSelectedConditions.Name = "gboObjectSelectedConditions";
            this.gboObjectSelectedConditions.TabStop = false;
            // 
            // lblFromUsers
            // 
            resources.ApplyResources(this.lblFromUsers, "lblFromUsers");
            this.lblFromUsers.Name = "lblFromUsers";
            // 
            // lblPurposeContains
            // 
            resources.ApplyResources(this.lblPurposeContains, "lblPurposeContains");
            this.lblPurposeContains.Name = "lblPurposeContains";
            // 
            // lblFromProject
            // 
            resources.ApplyResources(this.lblFromProject, "lblFromProject");
            this.lblFromProject.Name = "lblFromProject";
            // 
            // btnSearchUsers
            // 
            resources.ApplyResources(this.btnSearchUsers, "btnSearchUsers");
            this.btnSearchUsers.Name = "btnSearchUsers";
            this.btnSearchUsers.Click += new System.EventHandler(this.btnSearchUsers_Click);
            // 
            // btnSearchProject
            // 
            resources.ApplyResources(this.btnSearchProject, "btnSearchProject");
            this.btnSearchProject.Name = "btnSearchProject";
            this.btnSearchProject.Click += new System.EventHandler(this.btnSearchProject_Click);
            // 
            // dTPPlannedFinishedDate
            // 
            this.dTPPlannedFinishedDate.Checked = false;
            resources.ApplyResources(this.dTPPlannedFinishedDate, "dTPPlannedFinishedDate");
            this.dTPPlannedFinishedDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dTPPlannedFinishedDate.Name = "dTPPlannedFinishedDate";
            this.dTPPlannedFinishedDate.ShowCheckBox = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // dTPScheduledfFinishedDate
            // 
            resources.ApplyResources(this.dTPScheduledfFinishedDate, "dTPScheduledfFinishedDate");
            this.dTPScheduledfFinishedDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dTPScheduledfFinishedDate.Name = "dTPScheduledfFinishedDate";
            this.dTPScheduledfFinishedDate.ShowCheckBox = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dTPScheduledStrtDate
            // 
            resources.ApplyResources(this.dTPScheduledStrtDate, "dTPScheduledStrtDate");
            this.dTPScheduledStrtDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dTPScheduledStrtDate.Name = "dTPScheduledStrtDate";
            this.dTPScheduledStrtDate.ShowCheckBox = true;
            // 
            // lblScheduledStrtDate
            // 
            resources.ApplyResources(this.lblScheduledStrtDate, "lblScheduledStrtDate");
            this.lblScheduledStrtDate.Name = "lblScheduledStrtDate";
            // 
            // gboDofollowing
            // 
            this.gboDofollowing.Controls.Add(this.btnSelectfolder);
            this.gboDofollowing.Controls.Add(this.txtSelectFolder);
            this.gboDofollowing.Controls.Add(this.lblSelectFolder);
            resources.ApplyResources(this.gboDofollowing, "gboDofollowing");
            this.gboDofollowing.Name = "gboDofollowing";
            this.gboDofollowing.TabStop = false;
            // 
            // btnSelectfolder
            // 
            resources.ApplyResources(this.btnSelectfolder, "btnSelectfolder");
            this.btnSelectfolder.Name = "btnSelectfolder";
            this.btnSelectfolder.UseVisualStyleBackColor = true;
            this.btnSelectfolder.Click += new System.EventHandler(this.btnSelectfolder_Click);
            // 
            // txtSelectFolder
            // 
            resources.ApplyResources(this.txtSelectFolder, "txtSelectFolder");
            this.txtSelectFolder.Name = "txtSelectFolder";
            this.txtSelectFolder.ReadOnly = true;
            // 
            // lblSelectFolder
            // 
            resources.ApplyResources(this.lblSelectFolder, "lblSelectFolder");
            this.lblSelectFolder.Name = "lblSelectFolder";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAdvanced
            // 
            resources.ApplyResources(this.btnAdvanced, "btnAdvanced");
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.UseVisualStyleBackColor = true;
            // 
            // gboconditions
            // 
            this.gboconditions.Controls.Add(this.gridControlDefaultProperties);
            this.gboconditions.Controls.Add(this.lblConditions);
            resources.ApplyResources(this.gboconditions, "gboconditions");
            this.gboconditions.Name = "gboconditions";
            this.gboconditions.TabStop = false;
            // 
            // gridControlDefaultProperties
            // 
            gridLevelNode1.RelationName = "Level1";
            this.gridControlDefaultProperties.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            resources.ApplyResources(this.gridControlDefaultProperties, "gridControlDefaultProperties");
            this.gridControlDefaultProperties.MainView = this.gridViewDefaultProperties;
            this.gridControlDefaultProperties.Name = "gridControlDefaultProperties";
            this.gridControlDefaultProperties.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpibtnBOMUsage,
            this.richkDesinDriven,
            this.richkConfigurable,
            this.richkAssembly,
            this.richkBOMstatus,
            this.ribtnPartType,
            this.ribtnGenoKey,
            this.ribtnAssociationType,
            this.ribtnLCSRev,
            this.ribtnISCorrespondence,
            this.ribtnPriority,
            this.ribtnTaskGenoKey,
            this.ribtnApprovalStatusCode,
            this.richkCustomerSchedule,
            this.richkMilestone,
            this.riComboTaskStatus,
            this.richkIsRead,
            this.ribtnDocGeno});
            this.gridControlDefaultProperties.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewDefaultProperties});
            // 
            // gridViewDefaultProperties
            // 
            this.gridViewDefaultProperties.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnConditions,
            this.gridFieldName,
            this.gridValue,
            this.gridValueId});
            this.gridViewDefaultProperties.GridControl = this.gridControlDefaultProperties;
            resources.ApplyResources(this.gridViewDefaultProperties, "gridViewDefaultProperties");
            this.gridViewDefaultProperties.Name = "gridViewDefaultProperties";
            this.gridViewDefaultProperties.OptionsMenu.EnableColumnMenu = false;
            this.gridViewDefaultProperties.OptionsMenu.EnableFooterMenu = false;
            this.gridViewDefaultProperties.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewDefaultProperties.OptionsView.ShowGroupPanel = false;
            this.gridViewDefaultProperties.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            // 
            // gridColumnConditions
            // 
            resources.ApplyResources(this.gridColumnConditions, "gridColumnConditions");
            this.gridColumnConditions.FieldName = "CRITERIA_DESCRIPTION";
            this.gridColumnConditions.Name = "gridColumnConditions";
            // 
            // gridFieldName
            // 
            resources.ApplyResources(this.gridFieldName, "gridFieldName");
            this.gridFieldName.FieldName = "FIELD_NAME";
            this.gridFieldName.Name = "gridFieldName";
            // 
            // gridValue
            // 
            resources.ApplyResources(this.gridValue, "gridValue");
            this.gridValue.FieldName = "VALUE";
            this.gridValue.Name = "gridValue";
            // 
            // gridValueId
            // 
            resources.ApplyResources(this.gridValueId, "gridValueId");
            this.gridValueId.FieldName = "VALUE_ID";
            this.gridValueId.Name = "gridValueId";
            // 
            // rpibtnBOMUsage
            // 
            resources.ApplyResources(this.rpibtnBOMUsage, "rpibtnBOMUsage");
            this.rpibtnBOMUsage.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpibtnBOMUsage.Name = "rpibtnBOMUsage";
            this.rpibtnBOMUsage.ReadOnly = true;
            // 
            // richkDesinDriven
            // 
            resources.ApplyResources(this.richkDesinDriven, "richkDesinDriven");
            this.richkDesinDriven.Name = "richkDesinDriven";
            this.richkDesinDriven.ValueChecked = "1";
            this.richkDesinDriven.ValueUnchecked = "0";
            // 
            // richkConfigurable
            // 
            resources.ApplyResources(this.richkConfigurable, "richkConfigurable");
            this.richkConfigurable.Name = "richkConfigurable";
            this.richkConfigurable.ValueChecked = "1";
            this.richkConfigurable.ValueUnchecked = "0";
            // 
            // richkAssembly
            // 
            resources.ApplyResources(this.richkAssembly, "richkAssembly");
            this.richkAssembly.Name = "richkAssembly";
            this.richkAssembly.ValueChecked = "1";
            this.richkAssembly.ValueUnchecked = "0";
            // 
            // richkBOMstatus
            // 
            resources.ApplyResources(this.richkBOMstatus, "richkBOMstatus");
            this.richkBOMstatus.Name = "richkBOMstatus";
            this.richkBOMstatus.ValueChecked = "1";
            this.richkBOMstatus.ValueUnchecked = 0;
            // 
            // ribtnPartType
            // 
            resources.ApplyResources(this.ribtnPartType, "ribtnPartType");
            this.ribtnPartType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnPartType.Name = "ribtnPartType";
            this.ribtnPartType.ReadOnly = true;
            // 
            // ribtnGenoKey
            // 
            resources.ApplyResources(this.ribtnGenoKey, "ribtnGenoKey");
            this.ribtnGenoKey.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnGenoKey.Name = "ribtnGenoKey";
            this.ribtnGenoKey.ReadOnly = true;
            // 
            // ribtnAssociationType
            // 
            resources.ApplyResources(this.ribtnAssociationType, "ribtnAssociationType");
            this.ribtnAssociationType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnAssociationType.Name = "ribtnAssociationType";
            // 
            // ribtnLCSRev
            // 
            resources.ApplyResources(this.ribtnLCSRev, "ribtnLCSRev");
            this.ribtnLCSRev.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnLCSRev.Name = "ribtnLCSRev";
            // 
            // ribtnISCorrespondence
            // 
            resources.ApplyResources(this.ribtnISCorrespondence, "ribtnISCorrespondence");
            this.ribtnISCorrespondence.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnISCorrespondence.Name = "ribtnISCorrespondence";
            // 
            // ribtnPriority
            // 
            resources.ApplyResources(this.ribtnPriority, "ribtnPriority");
            this.ribtnPriority.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnPriority.Name = "ribtnPriority";
            // 
            // ribtnTaskGenoKey
            // 
            resources.ApplyResources(this.ribtnTaskGenoKey, "ribtnTaskGenoKey");
            this.ribtnTaskGenoKey.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnTaskGenoKey.Name = "ribtnTaskGenoKey";
            // 
            // ribtnApprovalStatusCode
            // 
            resources.ApplyResources(this.ribtnApprovalStatusCode, "ribtnApprovalStatusCode");
            this.ribtnApprovalStatusCode.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnApprovalStatusCode.Name = "ribtnApprovalStatusCode";
            // 
            // richkCustomerSchedule
            // 
            resources.ApplyResources(this.richkCustomerSchedule, "richkCustomerSchedule");
            this.richkCustomerSchedule.Name = "richkCustomerSchedule";
            // 
            // richkMilestone
            // 
            resources.ApplyResources(this.richkMilestone, "richkMilestone");
            this.richkMilestone.Name = "richkMilestone";
            // 
            // riComboTaskStatus
            // 
            resources.ApplyResources(this.riComboTaskStatus, "riComboTaskStatus");
            this.riComboTaskStatus.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("riComboTaskStatus.Buttons"))))});
            this.riComboTaskStatus.Name = "riComboTaskStatus";
            // 
            // richkIsRead
            // 
            resources.ApplyResources(this.richkIsRead, "richkIsRead");
            this.richkIsRead.Name = "richkIsRead";
            // 
            // ribtnDocGeno
            // 
            resources.ApplyResources(this.ribtnDocGeno, "ribtnDocGeno");
            this.ribtnDocGeno.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribtnDocGeno.Name = "ribtnDocGeno";
            // 
            // lblConditions
            // 
            resources.ApplyResources(this.lblConditions, "lblConditions");
            this.lblConditions.Name = "lblConditions";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnClearRows);
            this.groupBox1.Controls.Add(this.btnAdvanced);
            this.groupBox1.Controls.Add(this.btnOK);
            this.groupBox1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnClearRows
            // 
            resources.ApplyResources(this.btnClearRows, "btnClearRows");
            this.btnClearRows.Name = "btnClearRows";
            this.btnClearRows.UseVisualStyleBackColor = true;
            this.btnClearRows.Click += new System.EventHandler(this.btnClearRows_Click);
            // 
            // pnlRulePriority
            // 
            this.pnlRulePriority.Controls.Add(this.pnlRulesPriority);
            this.pnlRulePriority.Controls.Add(this.lnklblLegendRule);
            this.pnlRulePriority.Controls.Add(this.gboDofollowing);
            this.pnlRulePriority.Controls.Add(this.gboObjectSelectedConditions);
            resources.ApplyResources(this.pnlRulePriority, "pnlRulePriority");
            this.pnlRulePriority.Name = "pnlRulePriority";
            // 
            // pnlRulesPriority
            // 
            this.pnlRulesPriority.Controls.Add(this.lblRulePriority);
            resources.ApplyResources(this.pnlRulesPriority, "pnlRulesPriority");
            this.pnlRulesPriority.Name = "pnlRulesPriority";
            // 
            // lblRulePriority
            // 
            resources.ApplyResources(this.lblRulePriority, "lblRulePriority");
            this.lblRulePriority.Name = "lblRulePriority";
            // 
            // lnklblLegendRule
            // 
            resources.ApplyResources(this.lnklblLegendRule, "lnklblLegendRule");
            this.lnklblLegendRule.ImageList = this.imageList1;
            this.lnklblLegendRule.Name = "lnklblLegendRule";
            this.lnklblLegendRule.TabStop = true;
            this.lnklblLegendRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblLegendRule_LinkClicked);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "minus.ico");
            this.imageList1.Images.SetKeyName(1, "plus.ico");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.gboconditions);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // frmCreateRule
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlRulePriority);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCreateRule";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCreateRule_FormClosing);
            this.Load += new System.EventHandler(this.frmCreateRule_Load);
            this.gboObjectSelectedConditions.ResumeLayout(false);
            this.gboObjectSelectedConditions.PerformLayout();
            this.gboDofollowing.ResumeLayout(false);
            this.gboDofollowing.PerformLayout();
            this.gboconditions.ResumeLayout(false);
            this.gboconditions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlDefaultProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDefaultProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpibtnBOMUsage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkDesinDriven)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkConfigurable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkAssembly)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkBOMstatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnPartType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnGenoKey)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnAssociationType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnLCSRev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnISCorrespondence)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnPriority)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnTaskGenoKey)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnApprovalStatusCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkCustomerSchedule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkMilestone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riComboTaskStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richkIsRead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribtnDocGeno)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.pnlRulePriority.ResumeLayout(false);
            this.pnlRulesPriority.ResumeLayout(false);
            this.pnlRulesPriority.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtFromProject;
        private System.Windows.Forms.TextBox txtFromUsers;
        private System.Windows.Forms.TextBox txtPurposeContains;
        private System.Windows.Forms.GroupBox gboObjectSelectedConditions;
        private System.Windows.Forms.Label lblScheduledStrtDate;
        private System.Windows.Forms.DateTimePicker dTPScheduledStrtDate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dTPPlannedFinishedDate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dTPScheduledfFinishedDate;
        private System.Windows.Forms.GroupBox gboDofollowing;
        private System.Windows.Forms.Label lblSelectFolder;
        private System.Windows.Forms.TextBox txtSelectFolder;
        private System.Windows.Forms.Button btnSelectfolder;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnAdvanced;
        private System.Windows.Forms.GroupBox gboconditions;
        private System.Windows.Forms.Label lblConditions;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel pnlRulePriority;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btnSearchUsers;
        private System.Windows.Forms.Button btnSearchProject;
        private DevExpress.XtraGrid.GridControl gridControlDefaultProperties;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewDefaultProperties;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnConditions;
        private DevExpress.XtraGrid.Columns.GridColumn gridFieldName;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpibtnBOMUsage;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit richkDesinDriven;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit richkConfigurable;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit richkAssembly;
        private DevExpress.XtraGrid.Columns.GridColumn gridValue;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit richkBOMstatus;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnPartType;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnGenoKey;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnAssociationType;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnLCSRev;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnISCorrespondence;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnPriority;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnTaskGenoKey;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnApprovalStatusCode;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit richkCustomerSchedule;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit richkMilestone;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riComboTaskStatus;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit richkIsRead;
        private DevExpress.XtraGrid.Columns.GridColumn gridValueId;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribtnDocGeno;
        private System.Windows.Forms.Button btnClearRows;
        private System.Windows.Forms.Label lblPurposeContains;
        private System.Windows.Forms.Label lblFromProject;
        private System.Windows.Forms.Label lblFromUsers;
        private System.Windows.Forms.Label lblRulePriority;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.LinkLabel lnklblLegendRule;
        private System.Windows.Forms.Panel pnlRulesPriority;
    }
}

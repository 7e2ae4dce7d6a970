namespace Utilities
{
    partial class frmBulkTasksAdding
    {
        private System.Windows.Forms.Panel panel1;

        private DevExpress.XtraGrid.GridControl gcMulTask;

        private DevExpress.XtraGrid.Views.Grid.GridView gvMulTask;

        private DevExpress.XtraGrid.Columns.GridColumn gcDocNo;

        private DevExpress.XtraGrid.Columns.GridColumn gcDocDesc;

        private DevExpress.XtraGrid.Columns.GridColumn gcDoRevNo;

        private DevExpress.XtraGrid.Columns.GridColumn gcClientDocNo;

        private DevExpress.XtraGrid.Columns.GridColumn gcTaskName;
        
        private DevExpress.XtraGrid.Columns.GridColumn gcTaskCode;
        
        private DevExpress.XtraGrid.Columns.GridColumn gcTaskGeno;
        
        private DevExpress.XtraGrid.Columns.GridColumn gcOriginName;
        
        private DevExpress.XtraGrid.Columns.GridColumn gcAppReqDes;
        
        private DevExpress.XtraGrid.Columns.GridColumn gcWFTeam;
       
        private DevExpress.XtraGrid.Columns.GridColumn gcVendorDocNo;
      
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repBtnTaskGeno;
       
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repBtnOrginName;

        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repBtnOrginType;
        private DevExpress.XtraGrid.Columns.GridColumn gcComments;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repBtnARC;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repBtnWF;

        private System.Windows.Forms.ToolStrip toolStrip1;
      
        private System.Windows.Forms.ToolStripButton tbnAddtoWrench;       
        private System.Windows.Forms.ToolStripButton tbnClose;        
        private System.Windows.Forms.ToolStripButton tsbCloseProject;
        private System.Windows.Forms.ToolStripButton tsbRestore;
        private System.Windows.Forms.ToolStripButton tsbMinimize;

        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraNavBar.NavBarControl navBulkUpdate;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup1;
        private DevExpress.XtraNavBar.NavBarItem nbiTskProperty;
        private DevExpress.XtraGrid.Columns.GridColumn gcTaskID;
        private DevExpress.XtraGrid.Columns.GridColumn gcTaskREvNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcTaskStat;
        private DevExpress.XtraGrid.Columns.GridColumn gcOrderID;
        private DevExpress.XtraGrid.Columns.GridColumn gcTaskGenoKey;
        private DevExpress.XtraGrid.Columns.GridColumn gcDocGneoKey;
        private DevExpress.XtraGrid.Columns.GridColumn gcDocGenoString;
        private DevExpress.XtraGrid.Columns.GridColumn gcTskDocNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcWFTeamid;
        private DevExpress.XtraGrid.Columns.GridColumn gcALRARO_ID;
        private DevExpress.XtraGrid.Columns.GridColumn gcLinkTypeString;
        private DevExpress.XtraGrid.Columns.GridColumn gcLinkType;
        private DevExpress.XtraGrid.Columns.GridColumn gcTskSheetNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcTClientDocNO;
        private DevExpress.XtraGrid.Columns.GridColumn gcTskVendorDocNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcOrginType;
        private DevExpress.XtraGrid.Columns.GridColumn gcOriginNAmeCode;
        private DevExpress.XtraGrid.Columns.GridColumn gcTAppCode;
        private DevExpress.XtraGrid.Columns.GridColumn gcTRemark;
        private DevExpress.XtraGrid.Columns.GridColumn gcOrgType;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rpiTaskName;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rpiTaskCode;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rpiDocNo;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiRemarks;
        public System.Windows.Forms.ImageList imlTasks;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpiStatus;
        private System.Windows.Forms.ContextMenuStrip cmnuMenu;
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

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Utilities.frmBulkTasksAdding));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.gcMulTask = new DevExpress.XtraGrid.GridControl();
            this.cmnuMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmSchAndStartWF = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShedule = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmStartWF = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDeleteRow = new System.Windows.Forms.ToolStripMenuItem();
            this.gvMulTask = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcLinkTypeString = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcLinkType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDocDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDocGenoString = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDoRevNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcClientDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcVendorDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcComments = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiComment = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.gcTaskID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTaskName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiTaskName = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.gcTaskREvNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTaskStat = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiStatus = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imlTasks = new System.Windows.Forms.ImageList(this.components);
            this.gcTaskCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiTaskCode = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.gcOrderID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcOrderNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTaskGenoKey = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTaskGeno = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repBtnTaskGeno = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcDocGneoKey = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTskDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTskSheetNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTClientDocNO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiDocNo = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.gcTskVendorDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcWFTeamid = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcWFTeam = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repBtnWF = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcOrgType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repBtnOrginType = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcOrginType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcOriginName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repBtnOrginName = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcOriginNAmeCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTAppCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcAppReqDes = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repBtnARC = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcTRemark = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiRemarks = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.gcALRARO_ID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panel5 = new System.Windows.Forms.Panel();
            this.chkDontShow = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.navBulkUpdate = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroup1 = new DevExpress.XtraNavBar.NavBarGroup();
            this.nbiTskProperty = new DevExpress.XtraNavBar.NavBarItem();
            this.panel2 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tbnAddtoWrench = new System.Windows.Forms.ToolStripButton();
            this.tsbUpdateTsk = new System.Windows.Forms.ToolStripButton();
            this.cmnuScheduleOpt = new System.Windows.Forms.ToolStripSplitButton();
            this.cmnuSchedule = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnuSchAndStartWF = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnuStartWF = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tbnClose = new System.Windows.Forms.ToolStripButton();
            this.tsbCloseProject = new System.Windows.Forms.ToolStripButton();
            this.tsbRestore = new System.Windows.Forms.ToolStripButton();
            this.tsbMinimize = new System.Windows.Forms.ToolStripButton();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcMulTask)).BeginInit();
            this.cmnuMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvMulTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiComment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiTaskName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiTaskCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnTaskGeno)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDocNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnWF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnOrginType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnOrginName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnARC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiRemarks)).BeginInit();
            this.panel5.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBulkUpdate)).BeginInit();
            this.panel2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.panel5);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.gcMulTask);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // gcMulTask
            // 
            this.gcMulTask.ContextMenuStrip = this.cmnuMenu;
            resources.ApplyResources(this.gcMulTask, "gcMulTask");
            this.gcMulTask.MainView = this.gvMulTask;
            this.gcMulTask.Name = "gcMulTask";
            this.gcMulTask.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repBtnTaskGeno,
            this.repBtnOrginName,
            this.repBtnOrginType,
            this.repBtnWF,
            this.repBtnARC,
            this.rpiRemarks,
            this.rpiDocNo,
            this.rpiTaskName,
            this.rpiTaskCode,
            this.rpiStatus,
            this.rpiComment});
            this.gcMulTask.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvMulTask});
            this.gcMulTask.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gcMulTask_MouseDoubleClick);
            // 
            // cmnuMenu
            // 
            this.cmnuMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSchAndStartWF,
            this.tsmShedule,
            this.tsmStartWF,
            this.tsmDeleteRow});
            this.cmnuMenu.Name = "cmnuTasks";
            resources.ApplyResources(this.cmnuMenu, "cmnuMenu");
            // 
            // tsmSchAndStartWF
            // 
            this.tsmSchAndStartWF.Image = global::Utilities.Properties.Resources.tsmApproveSel_Image;
            this.tsmSchAndStartWF.Name = "tsmSchAndStartWF";
            resources.ApplyResources(this.tsmSchAndStartWF, "tsmSchAndStartWF");
            this.tsmSchAndStartWF.Click += new System.EventHandler(this.tsmSchAndStartWF_Click);
            // 
            // tsmShedule
            // 
            this.tsmShedule.Image = global::Utilities.Properties.Resources.tsmScheduleOnly_Image;
            this.tsmShedule.Name = "tsmShedule";
            resources.ApplyResources(this.tsmShedule, "tsmShedule");
            this.tsmShedule.Click += new System.EventHandler(this.tsmShedule_Click);
            // 
            // tsmStartWF
            // 
            this.tsmStartWF.Image = global::Utilities.Properties.Resources.tsmStartWF_Image;
            this.tsmStartWF.Name = "tsmStartWF";
            resources.ApplyResources(this.tsmStartWF, "tsmStartWF");
            this.tsmStartWF.Click += new System.EventHandler(this.tsmStartWF_Click);
            // 
            // tsmDeleteRow
            // 
            this.tsmDeleteRow.Image = global::Utilities.Properties.Resources.tsmDelete_Image;
            this.tsmDeleteRow.Name = "tsmDeleteRow";
            resources.ApplyResources(this.tsmDeleteRow, "tsmDeleteRow");
            this.tsmDeleteRow.Click += new System.EventHandler(this.tsmDeleteRow_Click);
            // 
            // gvMulTask
            // 
            this.gvMulTask.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcLinkTypeString,
            this.gcLinkType,
            this.gcDocNo,
            this.gcDocDesc,
            this.gcDocGenoString,
            this.gcDoRevNo,
            this.gcClientDocNo,
            this.gcVendorDocNo,
            this.gcComments,
            this.gcTaskID,
            this.gcTaskName,
            this.gcTaskREvNo,
            this.gcTaskStat,
            this.gcTaskCode,
            this.gcOrderID,
            this.gcOrderNo,
            this.gcTaskGenoKey,
            this.gcTaskGeno,
            this.gcDocGneoKey,
            this.gcTskDocNo,
            this.gcTskSheetNo,
            this.gcTClientDocNO,
            this.gcTskVendorDocNo,
            this.gcWFTeamid,
            this.gcWFTeam,
            this.gcOrgType,
            this.gcOrginType,
            this.gcOriginName,
            this.gcOriginNAmeCode,
            this.gcTAppCode,
            this.gcAppReqDes,
            this.gcTRemark,
            this.gcALRARO_ID});
            this.gvMulTask.GridControl = this.gcMulTask;
            this.gvMulTask.Name = "gvMulTask";
            this.gvMulTask.OptionsSelection.MultiSelect = true;
            this.gvMulTask.OptionsView.ColumnAutoWidth = false;
            this.gvMulTask.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvMulTask_FocusedRowChanged);
            this.gvMulTask.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.gvMulTask_FocusedColumnChanged);
            // 
            // gcLinkTypeString
            // 
            resources.ApplyResources(this.gcLinkTypeString, "gcLinkTypeString");
            this.gcLinkTypeString.FieldName = "LINK_TYPE_STRING";
            this.gcLinkTypeString.Name = "gcLinkTypeString";
            this.gcLinkTypeString.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcLinkType
            // 
            resources.ApplyResources(this.gcLinkType, "gcLinkType");
            this.gcLinkType.FieldName = "LINK_TYPE";
            this.gcLinkType.Name = "gcLinkType";
            this.gcLinkType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcDocNo
            // 
            resources.ApplyResources(this.gcDocNo, "gcDocNo");
            this.gcDocNo.FieldName = "DOC_NO";
            this.gcDocNo.Name = "gcDocNo";
            this.gcDocNo.OptionsColumn.AllowEdit = false;
            this.gcDocNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcDocDesc
            // 
            resources.ApplyResources(this.gcDocDesc, "gcDocDesc");
            this.gcDocDesc.FieldName = "DOC_DESCRIPTION";
            this.gcDocDesc.Name = "gcDocDesc";
            this.gcDocDesc.OptionsColumn.AllowEdit = false;
            this.gcDocDesc.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcDocGenoString
            // 
            resources.ApplyResources(this.gcDocGenoString, "gcDocGenoString");
            this.gcDocGenoString.FieldName = "DOC_GENEALOGY_STRING";
            this.gcDocGenoString.Name = "gcDocGenoString";
            this.gcDocGenoString.OptionsColumn.AllowEdit = false;
            this.gcDocGenoString.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcDoRevNo
            // 
            resources.ApplyResources(this.gcDoRevNo, "gcDoRevNo");
            this.gcDoRevNo.FieldName = "USER_REV_NO";
            this.gcDoRevNo.Name = "gcDoRevNo";
            this.gcDoRevNo.OptionsColumn.AllowEdit = false;
            this.gcDoRevNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcClientDocNo
            // 
            resources.ApplyResources(this.gcClientDocNo, "gcClientDocNo");
            this.gcClientDocNo.FieldName = "CLIENT_DOC_NO";
            this.gcClientDocNo.Name = "gcClientDocNo";
            this.gcClientDocNo.OptionsColumn.AllowEdit = false;
            this.gcClientDocNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcVendorDocNo
            // 
            resources.ApplyResources(this.gcVendorDocNo, "gcVendorDocNo");
            this.gcVendorDocNo.FieldName = "VENDOR_DOC_NO";
            this.gcVendorDocNo.Name = "gcVendorDocNo";
            this.gcVendorDocNo.OptionsColumn.AllowEdit = false;
            this.gcVendorDocNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcComments
            // 
            resources.ApplyResources(this.gcComments, "gcComments");
            this.gcComments.ColumnEdit = this.rpiComment;
            this.gcComments.FieldName = "Comments";
            this.gcComments.Name = "gcComments";
            this.gcComments.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            // 
            // rpiComment
            // 
            resources.ApplyResources(this.rpiComment, "rpiComment");
            this.rpiComment.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiComment.Buttons"))))});
            this.rpiComment.Name = "rpiComment";
            this.rpiComment.ReadOnly = true;
            this.rpiComment.ShowIcon = false;
            // 
            // gcTaskID
            // 
            resources.ApplyResources(this.gcTaskID, "gcTaskID");
            this.gcTaskID.FieldName = "TASK_ID";
            this.gcTaskID.Name = "gcTaskID";
            this.gcTaskID.OptionsColumn.AllowEdit = false;
            this.gcTaskID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcTaskName
            // 
            resources.ApplyResources(this.gcTaskName, "gcTaskName");
            this.gcTaskName.ColumnEdit = this.rpiTaskName;
            this.gcTaskName.FieldName = "T_TASK_NAME";
            this.gcTaskName.Name = "gcTaskName";
            // 
            // rpiTaskName
            // 
            resources.ApplyResources(this.rpiTaskName, "rpiTaskName");
            this.rpiTaskName.MaxLength = 255;
            this.rpiTaskName.Name = "rpiTaskName";
            // 
            // gcTaskREvNo
            // 
            resources.ApplyResources(this.gcTaskREvNo, "gcTaskREvNo");
            this.gcTaskREvNo.FieldName = "TASK_REVNO";
            this.gcTaskREvNo.Name = "gcTaskREvNo";
            this.gcTaskREvNo.OptionsColumn.AllowEdit = false;
            this.gcTaskREvNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcTaskStat
            // 
            resources.ApplyResources(this.gcTaskStat, "gcTaskStat");
            this.gcTaskStat.ColumnEdit = this.rpiStatus;
            this.gcTaskStat.FieldName = "T_TASK_STATUS";
            this.gcTaskStat.Name = "gcTaskStat";
            this.gcTaskStat.OptionsColumn.AllowEdit = false;
            // 
            // rpiStatus
            // 
            resources.ApplyResources(this.rpiStatus, "rpiStatus");
            this.rpiStatus.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiStatus.Buttons"))))});
            this.rpiStatus.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiStatus.Items"), resources.GetObject("rpiStatus.Items1"), ((int)(resources.GetObject("rpiStatus.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiStatus.Items3"), resources.GetObject("rpiStatus.Items4"), ((int)(resources.GetObject("rpiStatus.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiStatus.Items6"), resources.GetObject("rpiStatus.Items7"), ((int)(resources.GetObject("rpiStatus.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiStatus.Items9"), resources.GetObject("rpiStatus.Items10"), ((int)(resources.GetObject("rpiStatus.Items11")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiStatus.Items12"), resources.GetObject("rpiStatus.Items13"), ((int)(resources.GetObject("rpiStatus.Items14")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiStatus.Items15"), resources.GetObject("rpiStatus.Items16"), ((int)(resources.GetObject("rpiStatus.Items17"))))});
            this.rpiStatus.Name = "rpiStatus";
            this.rpiStatus.SmallImages = this.imlTasks;
            // 
            // imlTasks
            // 
            this.imlTasks.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTasks.ImageStream")));
            this.imlTasks.TransparentColor = System.Drawing.Color.Transparent;
            this.imlTasks.Images.SetKeyName(0, "");
            this.imlTasks.Images.SetKeyName(1, "");
            this.imlTasks.Images.SetKeyName(2, "");
            this.imlTasks.Images.SetKeyName(3, "");
            this.imlTasks.Images.SetKeyName(4, "");
            this.imlTasks.Images.SetKeyName(5, "warning.ico");
            this.imlTasks.Images.SetKeyName(6, "");
            this.imlTasks.Images.SetKeyName(7, "bbiTaskMove.Glyph.png");
            // 
            // gcTaskCode
            // 
            resources.ApplyResources(this.gcTaskCode, "gcTaskCode");
            this.gcTaskCode.ColumnEdit = this.rpiTaskCode;
            this.gcTaskCode.FieldName = "T_TASK_CODE";
            this.gcTaskCode.Name = "gcTaskCode";
            // 
            // rpiTaskCode
            // 
            resources.ApplyResources(this.rpiTaskCode, "rpiTaskCode");
            this.rpiTaskCode.MaxLength = 25;
            this.rpiTaskCode.Name = "rpiTaskCode";
            // 
            // gcOrderID
            // 
            resources.ApplyResources(this.gcOrderID, "gcOrderID");
            this.gcOrderID.FieldName = "ORDER_ID";
            this.gcOrderID.Name = "gcOrderID";
            this.gcOrderID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcOrderNo
            // 
            resources.ApplyResources(this.gcOrderNo, "gcOrderNo");
            this.gcOrderNo.FieldName = "ORDER_NO";
            this.gcOrderNo.Name = "gcOrderNo";
            this.gcOrderNo.OptionsColumn.AllowEdit = false;
            this.gcOrderNo.OptionsColumn.ReadOnly = true;
            // 
            // gcTaskGenoKey
            // 
            resources.ApplyResources(this.gcTaskGenoKey, "gcTaskGenoKey");
            this.gcTaskGenoKey.FieldName = "T_GENO_KEY";
            this.gcTaskGenoKey.Name = "gcTaskGenoKey";
            this.gcTaskGenoKey.OptionsColumn.AllowEdit = false;
            this.gcTaskGenoKey.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcTaskGeno
            // 
            resources.ApplyResources(this.gcTaskGeno, "gcTaskGeno");
            this.gcTaskGeno.ColumnEdit = this.repBtnTaskGeno;
            this.gcTaskGeno.FieldName = "T_GENEALOGY_STRING";
            this.gcTaskGeno.Name = "gcTaskGeno";
            this.gcTaskGeno.OptionsColumn.ReadOnly = true;
            // 
            // repBtnTaskGeno
            // 
            resources.ApplyResources(this.repBtnTaskGeno, "repBtnTaskGeno");
            this.repBtnTaskGeno.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repBtnTaskGeno.Name = "repBtnTaskGeno";
            this.repBtnTaskGeno.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repBtnTaskGeno_ButtonClick);
            // 
            // gcDocGneoKey
            // 
            resources.ApplyResources(this.gcDocGneoKey, "gcDocGneoKey");
            this.gcDocGneoKey.FieldName = "T_DOC_GENO_KEY";
            this.gcDocGneoKey.Name = "gcDocGneoKey";
            this.gcDocGneoKey.OptionsColumn.AllowEdit = false;
            this.gcDocGneoKey.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcTskDocNo
            // 
            resources.ApplyResources(this.gcTskDocNo, "gcTskDocNo");
            this.gcTskDocNo.FieldName = "T_DOC_NO";
            this.gcTskDocNo.Name = "gcTskDocNo";
            this.gcTskDocNo.OptionsColumn.AllowEdit = false;
            this.gcTskDocNo.OptionsColumn.ReadOnly = true;
            // 
            // gcTskSheetNo
            // 
            resources.ApplyResources(this.gcTskSheetNo, "gcTskSheetNo");
            this.gcTskSheetNo.FieldName = "T_SHEET_NO";
            this.gcTskSheetNo.Name = "gcTskSheetNo";
            this.gcTskSheetNo.OptionsColumn.AllowEdit = false;
            this.gcTskSheetNo.OptionsColumn.ReadOnly = true;
            // 
            // gcTClientDocNO
            // 
            resources.ApplyResources(this.gcTClientDocNO, "gcTClientDocNO");
            this.gcTClientDocNO.ColumnEdit = this.rpiDocNo;
            this.gcTClientDocNO.FieldName = "T_CLIENT_DOC_NO";
            this.gcTClientDocNO.Name = "gcTClientDocNO";
            // 
            // rpiDocNo
            // 
            resources.ApplyResources(this.rpiDocNo, "rpiDocNo");
            this.rpiDocNo.MaxLength = 100;
            this.rpiDocNo.Name = "rpiDocNo";
            // 
            // gcTskVendorDocNo
            // 
            resources.ApplyResources(this.gcTskVendorDocNo, "gcTskVendorDocNo");
            this.gcTskVendorDocNo.ColumnEdit = this.rpiDocNo;
            this.gcTskVendorDocNo.FieldName = "T_VENDOR_DOC_NO";
            this.gcTskVendorDocNo.Name = "gcTskVendorDocNo";
            // 
            // gcWFTeamid
            // 
            resources.ApplyResources(this.gcWFTeamid, "gcWFTeamid");
            this.gcWFTeamid.FieldName = "T_WF_TEAM_ID";
            this.gcWFTeamid.Name = "gcWFTeamid";
            this.gcWFTeamid.OptionsColumn.AllowEdit = false;
            this.gcWFTeamid.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcWFTeam
            // 
            resources.ApplyResources(this.gcWFTeam, "gcWFTeam");
            this.gcWFTeam.ColumnEdit = this.repBtnWF;
            this.gcWFTeam.FieldName = "T_WF_TEAM_NAME";
            this.gcWFTeam.Name = "gcWFTeam";
            this.gcWFTeam.OptionsColumn.ReadOnly = true;
            // 
            // repBtnWF
            // 
            resources.ApplyResources(this.repBtnWF, "repBtnWF");
            this.repBtnWF.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repBtnWF.Name = "repBtnWF";
            this.repBtnWF.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repBtnWF_ButtonClick);
            // 
            // gcOrgType
            // 
            resources.ApplyResources(this.gcOrgType, "gcOrgType");
            this.gcOrgType.ColumnEdit = this.repBtnOrginType;
            this.gcOrgType.FieldName = "T_ORIGIN_DESC";
            this.gcOrgType.Name = "gcOrgType";
            this.gcOrgType.OptionsColumn.ReadOnly = true;
            // 
            // repBtnOrginType
            // 
            resources.ApplyResources(this.repBtnOrginType, "repBtnOrginType");
            this.repBtnOrginType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repBtnOrginType.Name = "repBtnOrginType";
            this.repBtnOrginType.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repBtnOrginType_ButtonClick);
            // 
            // gcOrginType
            // 
            resources.ApplyResources(this.gcOrginType, "gcOrginType");
            this.gcOrginType.FieldName = "T_DOC_ORGIN_CODE";
            this.gcOrginType.Name = "gcOrginType";
            this.gcOrginType.OptionsColumn.ReadOnly = true;
            this.gcOrginType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcOriginName
            // 
            resources.ApplyResources(this.gcOriginName, "gcOriginName");
            this.gcOriginName.ColumnEdit = this.repBtnOrginName;
            this.gcOriginName.FieldName = "T_ORGIN_NAME";
            this.gcOriginName.Name = "gcOriginName";
            this.gcOriginName.OptionsColumn.ReadOnly = true;
            // 
            // repBtnOrginName
            // 
            resources.ApplyResources(this.repBtnOrginName, "repBtnOrginName");
            this.repBtnOrginName.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repBtnOrginName.Name = "repBtnOrginName";
            this.repBtnOrginName.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repBtnOrginName_ButtonClick);
            // 
            // gcOriginNAmeCode
            // 
            resources.ApplyResources(this.gcOriginNAmeCode, "gcOriginNAmeCode");
            this.gcOriginNAmeCode.FieldName = "T_ORGIN_NAME_CODE";
            this.gcOriginNAmeCode.Name = "gcOriginNAmeCode";
            this.gcOriginNAmeCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcTAppCode
            // 
            resources.ApplyResources(this.gcTAppCode, "gcTAppCode");
            this.gcTAppCode.FieldName = "T_APR_REQ_CODE";
            this.gcTAppCode.Name = "gcTAppCode";
            this.gcTAppCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcAppReqDes
            // 
            resources.ApplyResources(this.gcAppReqDes, "gcAppReqDes");
            this.gcAppReqDes.ColumnEdit = this.repBtnARC;
            this.gcAppReqDes.FieldName = "T_APR_REQ_DESC";
            this.gcAppReqDes.Name = "gcAppReqDes";
            this.gcAppReqDes.OptionsColumn.ReadOnly = true;
            // 
            // repBtnARC
            // 
            resources.ApplyResources(this.repBtnARC, "repBtnARC");
            this.repBtnARC.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repBtnARC.Name = "repBtnARC";
            this.repBtnARC.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repBtnARC_ButtonClick);
            // 
            // gcTRemark
            // 
            resources.ApplyResources(this.gcTRemark, "gcTRemark");
            this.gcTRemark.ColumnEdit = this.rpiRemarks;
            this.gcTRemark.FieldName = "T_REMARKS";
            this.gcTRemark.Name = "gcTRemark";
            // 
            // rpiRemarks
            // 
            resources.ApplyResources(this.rpiRemarks, "rpiRemarks");
            this.rpiRemarks.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiRemarks.Buttons"))))});
            this.rpiRemarks.MaxLength = 2000;
            this.rpiRemarks.Name = "rpiRemarks";
            this.rpiRemarks.ShowIcon = false;
            // 
            // gcALRARO_ID
            // 
            resources.ApplyResources(this.gcALRARO_ID, "gcALRARO_ID");
            this.gcALRARO_ID.FieldName = "T_ALRARO_ID";
            this.gcALRARO_ID.Name = "gcALRARO_ID";
            this.gcALRARO_ID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.chkDontShow);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // chkDontShow
            // 
            resources.ApplyResources(this.chkDontShow, "chkDontShow");
            this.chkDontShow.Name = "chkDontShow";
            this.chkDontShow.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.navBulkUpdate);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // navBulkUpdate
            // 
            this.navBulkUpdate.ActiveGroup = this.navBarGroup1;
            this.navBulkUpdate.ContentButtonHint = null;
            resources.ApplyResources(this.navBulkUpdate, "navBulkUpdate");
            this.navBulkUpdate.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroup1});
            this.navBulkUpdate.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.nbiTskProperty});
            this.navBulkUpdate.Name = "navBulkUpdate";
            this.navBulkUpdate.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth")));
            this.navBulkUpdate.View = new DevExpress.XtraNavBar.ViewInfo.XPExplorerBarViewInfoRegistrator();
            // 
            // navBarGroup1
            // 
            resources.ApplyResources(this.navBarGroup1, "navBarGroup1");
            this.navBarGroup1.Expanded = true;
            this.navBarGroup1.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.LargeIconsText;
            this.navBarGroup1.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.nbiTskProperty)});
            this.navBarGroup1.Name = "navBarGroup1";
            // 
            // nbiTskProperty
            // 
            resources.ApplyResources(this.nbiTskProperty, "nbiTskProperty");
            this.nbiTskProperty.Name = "nbiTskProperty";
            this.nbiTskProperty.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.nbiTskProperty_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbnAddtoWrench,
            this.tsbUpdateTsk,
            this.cmnuScheduleOpt,
            this.tsbRefresh,
            this.tbnClose,
            this.tsbCloseProject,
            this.tsbRestore,
            this.tsbMinimize});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // tbnAddtoWrench
            // 
            this.tbnAddtoWrench.Image = global::Utilities.Properties.Resources.bbiAddMainTask_Glyph;
            resources.ApplyResources(this.tbnAddtoWrench, "tbnAddtoWrench");
            this.tbnAddtoWrench.Name = "tbnAddtoWrench";
            this.tbnAddtoWrench.Click += new System.EventHandler(this.tbnAddtoWrench_Click);
            // 
            // tsbUpdateTsk
            // 
            this.tsbUpdateTsk.Image = global::Utilities.Properties.Resources._16X16_template_mapping;
            resources.ApplyResources(this.tsbUpdateTsk, "tsbUpdateTsk");
            this.tsbUpdateTsk.Name = "tsbUpdateTsk";
            this.tsbUpdateTsk.Click += new System.EventHandler(this.tsbUpdateTsk_Click);
            // 
            // cmnuScheduleOpt
            // 
            this.cmnuScheduleOpt.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmnuSchedule,
            this.cmnuSchAndStartWF,
            this.cmnuStartWF});
            this.cmnuScheduleOpt.Image = global::Utilities.Properties.Resources.bbiSchBaseline_Glyph;
            resources.ApplyResources(this.cmnuScheduleOpt, "cmnuScheduleOpt");
            this.cmnuScheduleOpt.Name = "cmnuScheduleOpt";
            this.cmnuScheduleOpt.ButtonClick += new System.EventHandler(this.tbnSchAndStartWF_Click);
            // 
            // cmnuSchedule
            // 
            this.cmnuSchedule.Image = global::Utilities.Properties.Resources.tsmScheduleOnly_Image;
            this.cmnuSchedule.Name = "cmnuSchedule";
            resources.ApplyResources(this.cmnuSchedule, "cmnuSchedule");
            this.cmnuSchedule.Click += new System.EventHandler(this.cmnuSchedule_Click);
            // 
            // cmnuSchAndStartWF
            // 
            this.cmnuSchAndStartWF.Image = global::Utilities.Properties.Resources.tsmApproveSel_Image;
            this.cmnuSchAndStartWF.Name = "cmnuSchAndStartWF";
            resources.ApplyResources(this.cmnuSchAndStartWF, "cmnuSchAndStartWF");
            this.cmnuSchAndStartWF.Click += new System.EventHandler(this.cmnuSchAndStartWF_Click);
            // 
            // cmnuStartWF
            // 
            this.cmnuStartWF.Image = global::Utilities.Properties.Resources.tsmStartWF_Image;
            this.cmnuStartWF.Name = "cmnuStartWF";
            resources.ApplyResources(this.cmnuStartWF, "cmnuStartWF");
            this.cmnuStartWF.Click += new System.EventHandler(this.cmnuStartWF_Click);
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Image = global::Utilities.Properties.Resources.imagesCAC301XB_copy;
            resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // tbnClose
            // 
            resources.ApplyResources(this.tbnClose, "tbnClose");
            this.tbnClose.Name = "tbnClose";
            this.tbnClose.Click += new System.EventHandler(this.tbnClose_Click);
            // 
            // tsbCloseProject
            // 
            this.tsbCloseProject.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbCloseProject.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbCloseProject, "tsbCloseProject");
            this.tsbCloseProject.Name = "tsbCloseProject";
            // 
            // tsbRestore
            // 
            this.tsbRestore.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbRestore, "tsbRestore");
            this.tsbRestore.Name = "tsbRestore";
            // 
            // tsbMinimize
            // 
            this.tsbMinimize.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbMinimize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbMinimize, "tsbMinimize");
            this.tsbMinimize.Name = "tsbMinimize";
            // 
            // frmBulkTasksAdding
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "frmBulkTasksAdding";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmBulkTasksAdding_FormClosing);
            this.Load += new System.EventHandler(this.frmBulkTasksAdding_Load);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcMulTask)).EndInit();
            this.cmnuMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvMulTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiComment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiTaskName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiTaskCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnTaskGeno)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDocNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnWF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnOrginType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnOrginName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repBtnARC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiRemarks)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBulkUpdate)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ToolStripMenuItem tsmSchAndStartWF;
        private System.Windows.Forms.ToolStripSplitButton cmnuScheduleOpt;
        private System.Windows.Forms.ToolStripMenuItem cmnuSchAndStartWF;
        private System.Windows.Forms.ToolStripMenuItem cmnuSchedule;
        private System.Windows.Forms.ToolStripMenuItem cmnuStartWF;
        private System.Windows.Forms.ToolStripMenuItem tsmShedule;
        private System.Windows.Forms.ToolStripMenuItem tsmStartWF;
        private System.Windows.Forms.ToolStripMenuItem tsmDeleteRow;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiComment;
        private DevExpress.XtraGrid.Columns.GridColumn gcOrderNo;
        private System.Windows.Forms.ToolStripButton tsbUpdateTsk;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.CheckBox chkDontShow;
        private System.Windows.Forms.ToolStripButton tsbRefresh;
    }
}

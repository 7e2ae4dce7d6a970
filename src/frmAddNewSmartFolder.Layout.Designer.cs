namespace Utilities
{
    partial class frmAddNewSmartFolder
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddNewSmartFolder));
            this.lblName = new System.Windows.Forms.Label();
            this.txtFolderName = new System.Windows.Forms.TextBox();
            this.lblFolderType = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.chkExtendToChild = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rbSysCusRule = new System.Windows.Forms.RadioButton();
            this.rbCreatefromGenealogy = new System.Windows.Forms.RadioButton();
            this.rbManualRule = new System.Windows.Forms.RadioButton();
            this.btnFolderType = new System.Windows.Forms.Button();
            this.txtFolderType = new System.Windows.Forms.TextBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblGenoOrRule = new System.Windows.Forms.Label();
            this.txtGenoOrRule = new System.Windows.Forms.TextBox();
            this.gbDisplayPattern = new System.Windows.Forms.GroupBox();
            this.rbHideAll = new System.Windows.Forms.RadioButton();
            this.rbManuallyAdded = new System.Windows.Forms.RadioButton();
            this.rbBasedOnRule = new System.Windows.Forms.RadioButton();
            this.rbShowall = new System.Windows.Forms.RadioButton();
            this.grdRuleDetails = new DevExpress.XtraGrid.GridControl();
            this.gvRuleDetails = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSlNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcAppend = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpAppend = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gcOpenBracket = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiOpenBracket = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gcProperty = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpProperties = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gcPropertyID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcPropertyType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcOperator = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpOperatorString = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCloseBracket = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiCloseBracket = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gcIsModify = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.rpiButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiSpinEdit = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.rpiSelectDate = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiButtonLov = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiLov = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.rpOperatorLov = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.rpOperatorNumber = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.rpOperatorStringCustom = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.rpWBSlevel = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.rpiButtonWrenchLov = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnAddCriteria = new System.Windows.Forms.Button();
            this.btnCopyRuleFrom = new System.Windows.Forms.Button();
            this.btnInsertCriteria = new System.Windows.Forms.Button();
            this.btnDeleteCriteria = new System.Windows.Forms.Button();
            this.btnMovUp = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rpiMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbDisplayPattern.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdRuleDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvRuleDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpAppend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiOpenBracket)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorString)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCloseBracket)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSpinEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelectDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButtonLov)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiLov)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorLov)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorStringCustom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpWBSlevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButtonWrenchLov)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemoEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // txtFolderName
            // 
            resources.ApplyResources(this.txtFolderName, "txtFolderName");
            this.txtFolderName.Name = "txtFolderName";
            // 
            // lblFolderType
            // 
            resources.ApplyResources(this.lblFolderType, "lblFolderType");
            this.lblFolderType.Name = "lblFolderType";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.btnOK);
            this.groupBox1.Controls.Add(this.chkExtendToChild);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // chkExtendToChild
            // 
            resources.ApplyResources(this.chkExtendToChild, "chkExtendToChild");
            this.chkExtendToChild.Name = "chkExtendToChild";
            this.chkExtendToChild.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.rbSysCusRule);
            this.groupBox2.Controls.Add(this.rbCreatefromGenealogy);
            this.groupBox2.Controls.Add(this.rbManualRule);
            this.groupBox2.Controls.Add(this.btnFolderType);
            this.groupBox2.Controls.Add(this.txtFolderType);
            this.groupBox2.Controls.Add(this.btnClear);
            this.groupBox2.Controls.Add(this.btnBrowse);
            this.groupBox2.Controls.Add(this.lblGenoOrRule);
            this.groupBox2.Controls.Add(this.txtGenoOrRule);
            this.groupBox2.Controls.Add(this.gbDisplayPattern);
            this.groupBox2.Controls.Add(this.lblName);
            this.groupBox2.Controls.Add(this.txtFolderName);
            this.groupBox2.Controls.Add(this.lblFolderType);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbSysCusRule
            // 
            resources.ApplyResources(this.rbSysCusRule, "rbSysCusRule");
            this.rbSysCusRule.Name = "rbSysCusRule";
            this.rbSysCusRule.TabStop = true;
            this.rbSysCusRule.UseVisualStyleBackColor = true;
            this.rbSysCusRule.CheckedChanged += new System.EventHandler(this.rbSysCusRule_CheckedChanged);
            // 
            // rbCreatefromGenealogy
            // 
            resources.ApplyResources(this.rbCreatefromGenealogy, "rbCreatefromGenealogy");
            this.rbCreatefromGenealogy.Name = "rbCreatefromGenealogy";
            this.rbCreatefromGenealogy.TabStop = true;
            this.rbCreatefromGenealogy.UseVisualStyleBackColor = true;
            this.rbCreatefromGenealogy.CheckedChanged += new System.EventHandler(this.rbCreatefromGenealogy_CheckedChanged);
            // 
            // rbManualRule
            // 
            resources.ApplyResources(this.rbManualRule, "rbManualRule");
            this.rbManualRule.Name = "rbManualRule";
            this.rbManualRule.TabStop = true;
            this.rbManualRule.UseVisualStyleBackColor = true;
            this.rbManualRule.CheckedChanged += new System.EventHandler(this.rbManualRule_CheckedChanged);
            // 
            // btnFolderType
            // 
            resources.ApplyResources(this.btnFolderType, "btnFolderType");
            this.btnFolderType.Name = "btnFolderType";
            this.btnFolderType.UseVisualStyleBackColor = true;
            this.btnFolderType.Click += new System.EventHandler(this.btnFolderType_Click);
            // 
            // txtFolderType
            // 
            resources.ApplyResources(this.txtFolderType, "txtFolderType");
            this.txtFolderType.Name = "txtFolderType";
            this.txtFolderType.ReadOnly = true;
            // 
            // btnClear
            // 
            resources.ApplyResources(this.btnClear, "btnClear");
            this.btnClear.Name = "btnClear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblGenoOrRule
            // 
            resources.ApplyResources(this.lblGenoOrRule, "lblGenoOrRule");
            this.lblGenoOrRule.Name = "lblGenoOrRule";
            // 
            // txtGenoOrRule
            // 
            resources.ApplyResources(this.txtGenoOrRule, "txtGenoOrRule");
            this.txtGenoOrRule.Name = "txtGenoOrRule";
            this.txtGenoOrRule.ReadOnly = true;
            // 
            // gbDisplayPattern
            // 
            this.gbDisplayPattern.Controls.Add(this.rbHideAll);
            this.gbDisplayPattern.Controls.Add(this.rbManuallyAdded);
            this.gbDisplayPattern.Controls.Add(this.rbBasedOnRule);
            this.gbDisplayPattern.Controls.Add(this.rbShowall);
            resources.ApplyResources(this.gbDisplayPattern, "gbDisplayPattern");
            this.gbDisplayPattern.Name = "gbDisplayPattern";
            this.gbDisplayPattern.TabStop = false;
            // 
            // rbHideAll
            // 
            resources.ApplyResources(this.rbHideAll, "rbHideAll");
            this.rbHideAll.Name = "rbHideAll";
            this.rbHideAll.TabStop = true;
            this.rbHideAll.UseVisualStyleBackColor = true;
            this.rbHideAll.Click += new System.EventHandler(this.rbHideAll_Click);
            // 
            // rbManuallyAdded
            // 
            resources.ApplyResources(this.rbManuallyAdded, "rbManuallyAdded");
            this.rbManuallyAdded.Name = "rbManuallyAdded";
            this.rbManuallyAdded.TabStop = true;
            this.rbManuallyAdded.UseVisualStyleBackColor = true;
            this.rbManuallyAdded.Click += new System.EventHandler(this.rbManuallyAdded_Click);
            // 
            // rbBasedOnRule
            // 
            resources.ApplyResources(this.rbBasedOnRule, "rbBasedOnRule");
            this.rbBasedOnRule.Name = "rbBasedOnRule";
            this.rbBasedOnRule.TabStop = true;
            this.rbBasedOnRule.UseVisualStyleBackColor = true;
            this.rbBasedOnRule.Click += new System.EventHandler(this.rbBasedOnRule_Click);
            // 
            // rbShowall
            // 
            resources.ApplyResources(this.rbShowall, "rbShowall");
            this.rbShowall.Name = "rbShowall";
            this.rbShowall.TabStop = true;
            this.rbShowall.UseVisualStyleBackColor = true;
            this.rbShowall.Click += new System.EventHandler(this.rbShowall_Click);
            // 
            // grdRuleDetails
            // 
            this.grdRuleDetails.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.grdRuleDetails, "grdRuleDetails");
            this.grdRuleDetails.MainView = this.gvRuleDetails;
            this.grdRuleDetails.Name = "grdRuleDetails";
            this.grdRuleDetails.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpAppend,
            this.rpOperatorString,
            this.rpiTextEdit,
            this.rpiButtonEdit,
            this.rpiSpinEdit,
            this.rpiSelectDate,
            this.rpiButtonLov,
            this.rpiLov,
            this.rpiOpenBracket,
            this.rpiCloseBracket,
            this.rpProperties,
            this.rpOperatorLov,
            this.rpOperatorNumber,
            this.rpOperatorStringCustom,
            this.rpWBSlevel,
            this.rpiButtonWrenchLov,
            this.rpiMemoEdit});
            this.grdRuleDetails.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvRuleDetails});
            // 
            // gvRuleDetails
            // 
            this.gvRuleDetails.Appearance.HeaderPanel.Options.UseFont = true;
            this.gvRuleDetails.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSlNo,
            this.gcAppend,
            this.gcOpenBracket,
            this.gcProperty,
            this.gcPropertyID,
            this.gcPropertyType,
            this.gcOperator,
            this.gcValue,
            this.gcCloseBracket,
            this.gcIsModify});
            this.gvRuleDetails.GridControl = this.grdRuleDetails;
            this.gvRuleDetails.Name = "gvRuleDetails";
            this.gvRuleDetails.OptionsCustomization.AllowGroup = false;
            this.gvRuleDetails.OptionsMenu.EnableColumnMenu = false;
            this.gvRuleDetails.OptionsView.ColumnAutoWidth = false;
            this.gvRuleDetails.OptionsView.ShowGroupPanel = false;
            this.gvRuleDetails.OptionsView.ShowIndicator = false;
            this.gvRuleDetails.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gcSlNo, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gvRuleDetails.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gvRuleDetails_CustomRowCellEdit);
            this.gvRuleDetails.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvRuleDetails_FocusedRowChanged);
            this.gvRuleDetails.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.gvRuleDetails_FocusedColumnChanged);
            this.gvRuleDetails.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvRuleDetails_CellValueChanged);
            this.gvRuleDetails.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvRuleDetails_CellValueChanging);
            // 
            // gcSlNo
            // 
            resources.ApplyResources(this.gcSlNo, "gcSlNo");
            this.gcSlNo.FieldName = "SL_NO";
            this.gcSlNo.Name = "gcSlNo";
            this.gcSlNo.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcSlNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcAppend
            // 
            this.gcAppend.AppearanceCell.Options.UseFont = true;
            resources.ApplyResources(this.gcAppend, "gcAppend");
            this.gcAppend.ColumnEdit = this.rpAppend;
            this.gcAppend.FieldName = "CONDITION1";
            this.gcAppend.Name = "gcAppend";
            this.gcAppend.OptionsColumn.AllowMove = false;
            this.gcAppend.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcAppend.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpAppend
            // 
            resources.ApplyResources(this.rpAppend, "rpAppend");
            this.rpAppend.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpAppend.Buttons"))))});
            this.rpAppend.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpAppend.Items"), resources.GetString("rpAppend.Items1"), ((int)(resources.GetObject("rpAppend.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpAppend.Items3"), resources.GetString("rpAppend.Items4"), ((int)(resources.GetObject("rpAppend.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpAppend.Items6"), resources.GetString("rpAppend.Items7"), ((int)(resources.GetObject("rpAppend.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpAppend.Items9"), resources.GetString("rpAppend.Items10"), ((int)(resources.GetObject("rpAppend.Items11")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpAppend.Items12"), resources.GetString("rpAppend.Items13"), ((int)(resources.GetObject("rpAppend.Items14")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpAppend.Items15"), resources.GetString("rpAppend.Items16"), ((int)(resources.GetObject("rpAppend.Items17"))))});
            this.rpAppend.Name = "rpAppend";
            // 
            // gcOpenBracket
            // 
            this.gcOpenBracket.AppearanceCell.Options.UseFont = true;
            resources.ApplyResources(this.gcOpenBracket, "gcOpenBracket");
            this.gcOpenBracket.ColumnEdit = this.rpiOpenBracket;
            this.gcOpenBracket.FieldName = "CONDITION2";
            this.gcOpenBracket.Name = "gcOpenBracket";
            this.gcOpenBracket.OptionsColumn.AllowMove = false;
            this.gcOpenBracket.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcOpenBracket.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiOpenBracket
            // 
            resources.ApplyResources(this.rpiOpenBracket, "rpiOpenBracket");
            this.rpiOpenBracket.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiOpenBracket.Buttons"))))});
            this.rpiOpenBracket.Name = "rpiOpenBracket";
            // 
            // gcProperty
            // 
            this.gcProperty.AppearanceCell.Options.UseFont = true;
            resources.ApplyResources(this.gcProperty, "gcProperty");
            this.gcProperty.ColumnEdit = this.rpProperties;
            this.gcProperty.FieldName = "PF_PROPERTY_ID";
            this.gcProperty.Name = "gcProperty";
            this.gcProperty.OptionsColumn.AllowMove = false;
            this.gcProperty.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcProperty.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpProperties
            // 
            resources.ApplyResources(this.rpProperties, "rpProperties");
            this.rpProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpProperties.Buttons"))))});
            this.rpProperties.Name = "rpProperties";
            this.rpProperties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpProperties_ButtonClick);
            // 
            // gcPropertyID
            // 
            resources.ApplyResources(this.gcPropertyID, "gcPropertyID");
            this.gcPropertyID.FieldName = "PROPERTY_ID";
            this.gcPropertyID.Name = "gcPropertyID";
            this.gcPropertyID.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcPropertyID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcPropertyType
            // 
            resources.ApplyResources(this.gcPropertyType, "gcPropertyType");
            this.gcPropertyType.FieldName = "PROPERTY_TYPE";
            this.gcPropertyType.Name = "gcPropertyType";
            this.gcPropertyType.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcPropertyType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcOperator
            // 
            this.gcOperator.AppearanceCell.Options.UseFont = true;
            resources.ApplyResources(this.gcOperator, "gcOperator");
            this.gcOperator.ColumnEdit = this.rpOperatorString;
            this.gcOperator.FieldName = "OPERATOR";
            this.gcOperator.Name = "gcOperator";
            this.gcOperator.OptionsColumn.AllowMove = false;
            this.gcOperator.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcOperator.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpOperatorString
            // 
            resources.ApplyResources(this.rpOperatorString, "rpOperatorString");
            this.rpOperatorString.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpOperatorString.Buttons"))))});
            this.rpOperatorString.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items"), resources.GetObject("rpOperatorString.Items1"), ((int)(resources.GetObject("rpOperatorString.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items3"), resources.GetObject("rpOperatorString.Items4"), ((int)(resources.GetObject("rpOperatorString.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items6"), resources.GetObject("rpOperatorString.Items7"), ((int)(resources.GetObject("rpOperatorString.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items9"), resources.GetObject("rpOperatorString.Items10"), ((int)(resources.GetObject("rpOperatorString.Items11")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items12"), resources.GetObject("rpOperatorString.Items13"), ((int)(resources.GetObject("rpOperatorString.Items14")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items15"), resources.GetObject("rpOperatorString.Items16"), ((int)(resources.GetObject("rpOperatorString.Items17")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items18"), resources.GetObject("rpOperatorString.Items19"), ((int)(resources.GetObject("rpOperatorString.Items20")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items21"), resources.GetObject("rpOperatorString.Items22"), ((int)(resources.GetObject("rpOperatorString.Items23")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items24"), resources.GetObject("rpOperatorString.Items25"), ((int)(resources.GetObject("rpOperatorString.Items26")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorString.Items27"), resources.GetObject("rpOperatorString.Items28"), ((int)(resources.GetObject("rpOperatorString.Items29"))))});
            this.rpOperatorString.Name = "rpOperatorString";
            // 
            // gcValue
            // 
            this.gcValue.AppearanceCell.Options.UseFont = true;
            resources.ApplyResources(this.gcValue, "gcValue");
            this.gcValue.FieldName = "PROPERTY_VALUE";
            this.gcValue.Name = "gcValue";
            this.gcValue.OptionsColumn.AllowMove = false;
            this.gcValue.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcValue.OptionsColumn.ReadOnly = true;
            this.gcValue.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcCloseBracket
            // 
            this.gcCloseBracket.AppearanceCell.Options.UseFont = true;
            resources.ApplyResources(this.gcCloseBracket, "gcCloseBracket");
            this.gcCloseBracket.ColumnEdit = this.rpiCloseBracket;
            this.gcCloseBracket.FieldName = "CONDITION3";
            this.gcCloseBracket.Name = "gcCloseBracket";
            this.gcCloseBracket.OptionsColumn.AllowMove = false;
            this.gcCloseBracket.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcCloseBracket.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiCloseBracket
            // 
            resources.ApplyResources(this.rpiCloseBracket, "rpiCloseBracket");
            this.rpiCloseBracket.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiCloseBracket.Buttons"))))});
            this.rpiCloseBracket.Name = "rpiCloseBracket";
            // 
            // gcIsModify
            // 
            resources.ApplyResources(this.gcIsModify, "gcIsModify");
            this.gcIsModify.FieldName = "IS_MODIFY";
            this.gcIsModify.Name = "gcIsModify";
            this.gcIsModify.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcIsModify.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiTextEdit
            // 
            resources.ApplyResources(this.rpiTextEdit, "rpiTextEdit");
            this.rpiTextEdit.Name = "rpiTextEdit";
            // 
            // rpiButtonEdit
            // 
            this.rpiButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiButtonEdit.Buttons"))))});
            this.rpiButtonEdit.Name = "rpiButtonEdit";
            this.rpiButtonEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiButtonEdit_ButtonClick);
            // 
            // rpiSpinEdit
            // 
            this.rpiSpinEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiSpinEdit.Name = "rpiSpinEdit";
            // 
            // rpiSelectDate
            // 
            this.rpiSelectDate.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiSelectDate.Buttons"))))});
            this.rpiSelectDate.Name = "rpiSelectDate";
            this.rpiSelectDate.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiSelectDate_ButtonClick);
            // 
            // rpiButtonLov
            // 
            resources.ApplyResources(this.rpiButtonLov, "rpiButtonLov");
            this.rpiButtonLov.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiButtonLov.Buttons"))))});
            this.rpiButtonLov.Name = "rpiButtonLov";
            this.rpiButtonLov.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiButtonLov_ButtonClick);
            // 
            // rpiLov
            // 
            resources.ApplyResources(this.rpiLov, "rpiLov");
            this.rpiLov.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiLov.Buttons"))))});
            this.rpiLov.Name = "rpiLov";
            // 
            // rpOperatorLov
            // 
            resources.ApplyResources(this.rpOperatorLov, "rpOperatorLov");
            this.rpOperatorLov.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpOperatorLov.Buttons"))))});
            this.rpOperatorLov.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorLov.Items"), resources.GetObject("rpOperatorLov.Items1"), ((int)(resources.GetObject("rpOperatorLov.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorLov.Items3"), resources.GetObject("rpOperatorLov.Items4"), ((int)(resources.GetObject("rpOperatorLov.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorLov.Items6"), resources.GetObject("rpOperatorLov.Items7"), ((int)(resources.GetObject("rpOperatorLov.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorLov.Items9"), resources.GetObject("rpOperatorLov.Items10"), ((int)(resources.GetObject("rpOperatorLov.Items11"))))});
            this.rpOperatorLov.Name = "rpOperatorLov";
            // 
            // rpOperatorNumber
            // 
            resources.ApplyResources(this.rpOperatorNumber, "rpOperatorNumber");
            this.rpOperatorNumber.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpOperatorNumber.Buttons"))))});
            this.rpOperatorNumber.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items"), resources.GetObject("rpOperatorNumber.Items1"), ((int)(resources.GetObject("rpOperatorNumber.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items3"), resources.GetObject("rpOperatorNumber.Items4"), ((int)(resources.GetObject("rpOperatorNumber.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items6"), resources.GetObject("rpOperatorNumber.Items7"), ((int)(resources.GetObject("rpOperatorNumber.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items9"), resources.GetObject("rpOperatorNumber.Items10"), ((int)(resources.GetObject("rpOperatorNumber.Items11")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items12"), resources.GetObject("rpOperatorNumber.Items13"), ((int)(resources.GetObject("rpOperatorNumber.Items14")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items15"), resources.GetObject("rpOperatorNumber.Items16"), ((int)(resources.GetObject("rpOperatorNumber.Items17")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items18"), resources.GetObject("rpOperatorNumber.Items19"), ((int)(resources.GetObject("rpOperatorNumber.Items20")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorNumber.Items21"), resources.GetObject("rpOperatorNumber.Items22"), ((int)(resources.GetObject("rpOperatorNumber.Items23"))))});
            this.rpOperatorNumber.Name = "rpOperatorNumber";
            // 
            // rpOperatorStringCustom
            // 
            resources.ApplyResources(this.rpOperatorStringCustom, "rpOperatorStringCustom");
            this.rpOperatorStringCustom.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpOperatorStringCustom.Buttons"))))});
            this.rpOperatorStringCustom.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items"), resources.GetObject("rpOperatorStringCustom.Items1"), ((int)(resources.GetObject("rpOperatorStringCustom.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items3"), resources.GetObject("rpOperatorStringCustom.Items4"), ((int)(resources.GetObject("rpOperatorStringCustom.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items6"), resources.GetObject("rpOperatorStringCustom.Items7"), ((int)(resources.GetObject("rpOperatorStringCustom.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items9"), resources.GetObject("rpOperatorStringCustom.Items10"), ((int)(resources.GetObject("rpOperatorStringCustom.Items11")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items12"), resources.GetObject("rpOperatorStringCustom.Items13"), ((int)(resources.GetObject("rpOperatorStringCustom.Items14")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items15"), resources.GetObject("rpOperatorStringCustom.Items16"), ((int)(resources.GetObject("rpOperatorStringCustom.Items17")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items18"), resources.GetObject("rpOperatorStringCustom.Items19"), ((int)(resources.GetObject("rpOperatorStringCustom.Items20")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpOperatorStringCustom.Items21"), resources.GetObject("rpOperatorStringCustom.Items22"), ((int)(resources.GetObject("rpOperatorStringCustom.Items23"))))});
            this.rpOperatorStringCustom.Name = "rpOperatorStringCustom";
            // 
            // rpWBSlevel
            // 
            resources.ApplyResources(this.rpWBSlevel, "rpWBSlevel");
            this.rpWBSlevel.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpWBSlevel.Buttons"))))});
            this.rpWBSlevel.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpWBSlevel.Items"), resources.GetObject("rpWBSlevel.Items1"), ((int)(resources.GetObject("rpWBSlevel.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpWBSlevel.Items3"), resources.GetObject("rpWBSlevel.Items4"), ((int)(resources.GetObject("rpWBSlevel.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpWBSlevel.Items6"), resources.GetObject("rpWBSlevel.Items7"), ((int)(resources.GetObject("rpWBSlevel.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpWBSlevel.Items9"), resources.GetObject("rpWBSlevel.Items10"), ((int)(resources.GetObject("rpWBSlevel.Items11"))))});
            this.rpWBSlevel.Name = "rpWBSlevel";
            // 
            // rpiButtonWrenchLov
            // 
            resources.ApplyResources(this.rpiButtonWrenchLov, "rpiButtonWrenchLov");
            this.rpiButtonWrenchLov.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiButtonWrenchLov.Name = "rpiButtonWrenchLov";
            this.rpiButtonWrenchLov.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiButtonWrenchLov_ButtonClick);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnAddCriteria);
            this.groupBox4.Controls.Add(this.btnCopyRuleFrom);
            this.groupBox4.Controls.Add(this.btnInsertCriteria);
            this.groupBox4.Controls.Add(this.btnDeleteCriteria);
            this.groupBox4.Controls.Add(this.btnMovUp);
            this.groupBox4.Controls.Add(this.btnMoveDown);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // btnAddCriteria
            // 
            resources.ApplyResources(this.btnAddCriteria, "btnAddCriteria");
            this.btnAddCriteria.Name = "btnAddCriteria";
            this.btnAddCriteria.UseVisualStyleBackColor = true;
            this.btnAddCriteria.Click += new System.EventHandler(this.btnAddCriteria_Click);
            // 
            // btnCopyRuleFrom
            // 
            resources.ApplyResources(this.btnCopyRuleFrom, "btnCopyRuleFrom");
            this.btnCopyRuleFrom.Name = "btnCopyRuleFrom";
            this.btnCopyRuleFrom.UseVisualStyleBackColor = true;
            this.btnCopyRuleFrom.Click += new System.EventHandler(this.btnCopyRuleFrom_Click);
            // 
            // btnInsertCriteria
            // 
            resources.ApplyResources(this.btnInsertCriteria, "btnInsertCriteria");
            this.btnInsertCriteria.Name = "btnInsertCriteria";
            this.btnInsertCriteria.UseVisualStyleBackColor = true;
            this.btnInsertCriteria.Click += new System.EventHandler(this.btnInsertCriteria_Click);
            // 
            // btnDeleteCriteria
            // 
            resources.ApplyResources(this.btnDeleteCriteria, "btnDeleteCriteria");
            this.btnDeleteCriteria.Name = "btnDeleteCriteria";
            this.btnDeleteCriteria.UseVisualStyleBackColor = true;
            this.btnDeleteCriteria.Click += new System.EventHandler(this.btnDeleteCriteria_Click);
            // 
            // btnMovUp
            // 
            resources.ApplyResources(this.btnMovUp, "btnMovUp");
            this.btnMovUp.Name = "btnMovUp";
            this.btnMovUp.UseVisualStyleBackColor = true;
            this.btnMovUp.Click += new System.EventHandler(this.btnMovUp_Click);
            // 
            // btnMoveDown
            // 
            resources.ApplyResources(this.btnMoveDown, "btnMoveDown");
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.grdRuleDetails);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // rpiMemoEdit
            // 
            resources.ApplyResources(this.rpiMemoEdit, "rpiMemoEdit");
            this.rpiMemoEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiMemoEdit.Buttons"))))});
            this.rpiMemoEdit.Name = "rpiMemoEdit";
            this.rpiMemoEdit.ShowIcon = false;
            // 
            // frmAddNewSmartFolder
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddNewSmartFolder";
            this.Load += new System.EventHandler(this.frmAddNewSmartFolder_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbDisplayPattern.ResumeLayout(false);
            this.gbDisplayPattern.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdRuleDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvRuleDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpAppend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiOpenBracket)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorString)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCloseBracket)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSpinEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelectDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButtonLov)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiLov)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorLov)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpOperatorStringCustom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpWBSlevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButtonWrenchLov)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemoEdit)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

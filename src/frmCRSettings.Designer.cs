namespace Utilities
{
    public partial class frmCRSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCRSettings));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkEnableBomRedline = new System.Windows.Forms.CheckBox();
            this.chkPrmtHdrSheetRev = new System.Windows.Forms.CheckBox();
            this.chkRevHhrSheet = new System.Windows.Forms.CheckBox();
            this.cboIsObjRevCrApp = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.chkApproveCRwithoutSubmit = new System.Windows.Forms.CheckBox();
            this.grpRoutingType = new System.Windows.Forms.GroupBox();
            this.rdbWFRoute = new System.Windows.Forms.RadioButton();
            this.rdbManualRoute = new System.Windows.Forms.RadioButton();
            this.chkPresetRouting = new System.Windows.Forms.CheckBox();
            this.rdbBoardRoute = new System.Windows.Forms.RadioButton();
            this.chkCRReqPart = new System.Windows.Forms.CheckBox();
            this.chkAutoGenCR = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkGenCNFromCR = new System.Windows.Forms.CheckBox();
            this.chkAutoGenCN = new System.Windows.Forms.CheckBox();
            this.btnCancelTemp = new System.Windows.Forms.Button();
            this.btnCNTemp = new System.Windows.Forms.Button();
            this.txtCNTemp = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.optCn4_EachObj = new System.Windows.Forms.RadioButton();
            this.optSingCn4Cr = new System.Windows.Forms.RadioButton();
            this.chkAutoCN = new System.Windows.Forms.CheckBox();
            this.chkCNAttachment = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.optRelCnBefore = new System.Windows.Forms.RadioButton();
            this.optRelCnAfter = new System.Windows.Forms.RadioButton();
            this.optRelCnWith = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtCR_DefView = new System.Windows.Forms.TextBox();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grpRoutingType.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel1.Controls.Add(this.groupBox3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox4);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkEnableBomRedline);
            this.groupBox1.Controls.Add(this.chkPrmtHdrSheetRev);
            this.groupBox1.Controls.Add(this.chkRevHhrSheet);
            this.groupBox1.Controls.Add(this.cboIsObjRevCrApp);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.chkApproveCRwithoutSubmit);
            this.groupBox1.Controls.Add(this.grpRoutingType);
            this.groupBox1.Controls.Add(this.chkCRReqPart);
            this.groupBox1.Controls.Add(this.chkAutoGenCR);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkEnableBomRedline
            // 
            resources.ApplyResources(this.chkEnableBomRedline, "chkEnableBomRedline");
            this.chkEnableBomRedline.Name = "chkEnableBomRedline";
            this.chkEnableBomRedline.UseVisualStyleBackColor = true;
            // 
            // chkPrmtHdrSheetRev
            // 
            resources.ApplyResources(this.chkPrmtHdrSheetRev, "chkPrmtHdrSheetRev");
            this.chkPrmtHdrSheetRev.Name = "chkPrmtHdrSheetRev";
            this.chkPrmtHdrSheetRev.UseVisualStyleBackColor = true;
            // 
            // chkRevHhrSheet
            // 
            resources.ApplyResources(this.chkRevHhrSheet, "chkRevHhrSheet");
            this.chkRevHhrSheet.Name = "chkRevHhrSheet";
            this.chkRevHhrSheet.UseVisualStyleBackColor = true;
            this.chkRevHhrSheet.CheckStateChanged += new System.EventHandler(this.chkRevHhrSheet_CheckStateChanged);
            // 
            // cboIsObjRevCrApp
            // 
            this.cboIsObjRevCrApp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboIsObjRevCrApp.FormattingEnabled = true;
            this.cboIsObjRevCrApp.Items.AddRange(new object[] {
            resources.GetString("cboIsObjRevCrApp.Items"),
            resources.GetString("cboIsObjRevCrApp.Items1")});
            resources.ApplyResources(this.cboIsObjRevCrApp, "cboIsObjRevCrApp");
            this.cboIsObjRevCrApp.Name = "cboIsObjRevCrApp";
            this.cboIsObjRevCrApp.SelectedIndexChanged += new System.EventHandler(this.cboIsObjRevCrApp_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // chkApproveCRwithoutSubmit
            // 
            resources.ApplyResources(this.chkApproveCRwithoutSubmit, "chkApproveCRwithoutSubmit");
            this.chkApproveCRwithoutSubmit.Name = "chkApproveCRwithoutSubmit";
            this.chkApproveCRwithoutSubmit.UseVisualStyleBackColor = true;
            // 
            // grpRoutingType
            // 
            this.grpRoutingType.Controls.Add(this.rdbWFRoute);
            this.grpRoutingType.Controls.Add(this.rdbManualRoute);
            this.grpRoutingType.Controls.Add(this.chkPresetRouting);
            this.grpRoutingType.Controls.Add(this.rdbBoardRoute);
            resources.ApplyResources(this.grpRoutingType, "grpRoutingType");
            this.grpRoutingType.Name = "grpRoutingType";
            this.grpRoutingType.TabStop = false;
            // 
            // rdbWFRoute
            // 
            resources.ApplyResources(this.rdbWFRoute, "rdbWFRoute");
            this.rdbWFRoute.Name = "rdbWFRoute";
            this.rdbWFRoute.TabStop = true;
            this.rdbWFRoute.UseVisualStyleBackColor = true;
            // 
            // rdbManualRoute
            // 
            resources.ApplyResources(this.rdbManualRoute, "rdbManualRoute");
            this.rdbManualRoute.Name = "rdbManualRoute";
            this.rdbManualRoute.TabStop = true;
            this.rdbManualRoute.UseVisualStyleBackColor = true;
            // 
            // chkPresetRouting
            // 
            resources.ApplyResources(this.chkPresetRouting, "chkPresetRouting");
            this.chkPresetRouting.Name = "chkPresetRouting";
            this.chkPresetRouting.UseVisualStyleBackColor = true;
            this.chkPresetRouting.CheckedChanged += new System.EventHandler(this.chkPresetRouting_CheckedChanged);
            // 
            // rdbBoardRoute
            // 
            resources.ApplyResources(this.rdbBoardRoute, "rdbBoardRoute");
            this.rdbBoardRoute.Name = "rdbBoardRoute";
            this.rdbBoardRoute.TabStop = true;
            this.rdbBoardRoute.UseVisualStyleBackColor = true;
            // 
            // chkCRReqPart
            // 
            resources.ApplyResources(this.chkCRReqPart, "chkCRReqPart");
            this.chkCRReqPart.Name = "chkCRReqPart";
            this.chkCRReqPart.UseVisualStyleBackColor = true;
            // 
            // chkAutoGenCR
            // 
            resources.ApplyResources(this.chkAutoGenCR, "chkAutoGenCR");
            this.chkAutoGenCR.Name = "chkAutoGenCR";
            this.chkAutoGenCR.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.chkGenCNFromCR);
            this.groupBox3.Controls.Add(this.chkAutoGenCN);
            this.groupBox3.Controls.Add(this.btnCancelTemp);
            this.groupBox3.Controls.Add(this.btnCNTemp);
            this.groupBox3.Controls.Add(this.txtCNTemp);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.optCn4_EachObj);
            this.groupBox3.Controls.Add(this.optSingCn4Cr);
            this.groupBox3.Controls.Add(this.chkAutoCN);
            this.groupBox3.Controls.Add(this.chkCNAttachment);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // chkGenCNFromCR
            // 
            resources.ApplyResources(this.chkGenCNFromCR, "chkGenCNFromCR");
            this.chkGenCNFromCR.Name = "chkGenCNFromCR";
            this.chkGenCNFromCR.UseVisualStyleBackColor = true;
            // 
            // chkAutoGenCN
            // 
            resources.ApplyResources(this.chkAutoGenCN, "chkAutoGenCN");
            this.chkAutoGenCN.Name = "chkAutoGenCN";
            this.chkAutoGenCN.UseVisualStyleBackColor = true;
            this.chkAutoGenCN.CheckStateChanged += new System.EventHandler(this.chkAutoGenCN_CheckStateChanged);
            // 
            // btnCancelTemp
            // 
            resources.ApplyResources(this.btnCancelTemp, "btnCancelTemp");
            this.btnCancelTemp.Name = "btnCancelTemp";
            this.btnCancelTemp.UseVisualStyleBackColor = true;
            this.btnCancelTemp.Click += new System.EventHandler(this.btnCancelTemp_Click);
            // 
            // btnCNTemp
            // 
            resources.ApplyResources(this.btnCNTemp, "btnCNTemp");
            this.btnCNTemp.Name = "btnCNTemp";
            this.btnCNTemp.UseVisualStyleBackColor = true;
            this.btnCNTemp.Click += new System.EventHandler(this.btnCNTemp_Click);
            // 
            // txtCNTemp
            // 
            resources.ApplyResources(this.txtCNTemp, "txtCNTemp");
            this.txtCNTemp.Name = "txtCNTemp";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // optCn4_EachObj
            // 
            resources.ApplyResources(this.optCn4_EachObj, "optCn4_EachObj");
            this.optCn4_EachObj.Name = "optCn4_EachObj";
            this.optCn4_EachObj.TabStop = true;
            this.optCn4_EachObj.UseVisualStyleBackColor = true;
            // 
            // optSingCn4Cr
            // 
            resources.ApplyResources(this.optSingCn4Cr, "optSingCn4Cr");
            this.optSingCn4Cr.Name = "optSingCn4Cr";
            this.optSingCn4Cr.TabStop = true;
            this.optSingCn4Cr.UseVisualStyleBackColor = true;
            // 
            // chkAutoCN
            // 
            resources.ApplyResources(this.chkAutoCN, "chkAutoCN");
            this.chkAutoCN.Name = "chkAutoCN";
            this.chkAutoCN.UseVisualStyleBackColor = true;
            this.chkAutoCN.CheckStateChanged += new System.EventHandler(this.chkAutoCN_CheckStateChanged);
            // 
            // chkCNAttachment
            // 
            resources.ApplyResources(this.chkCNAttachment, "chkCNAttachment");
            this.chkCNAttachment.Name = "chkCNAttachment";
            this.chkCNAttachment.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.optRelCnBefore);
            this.groupBox2.Controls.Add(this.optRelCnAfter);
            this.groupBox2.Controls.Add(this.optRelCnWith);
            this.groupBox2.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // optRelCnBefore
            // 
            resources.ApplyResources(this.optRelCnBefore, "optRelCnBefore");
            this.optRelCnBefore.Checked = true;
            this.optRelCnBefore.Name = "optRelCnBefore";
            this.optRelCnBefore.TabStop = true;
            this.optRelCnBefore.UseVisualStyleBackColor = true;
            // 
            // optRelCnAfter
            // 
            resources.ApplyResources(this.optRelCnAfter, "optRelCnAfter");
            this.optRelCnAfter.Name = "optRelCnAfter";
            this.optRelCnAfter.UseVisualStyleBackColor = true;
            // 
            // optRelCnWith
            // 
            resources.ApplyResources(this.optRelCnWith, "optRelCnWith");
            this.optRelCnWith.Name = "optRelCnWith";
            this.optRelCnWith.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.txtCR_DefView);
            this.groupBox4.Controls.Add(this.btnConfigure);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtCR_DefView
            // 
            resources.ApplyResources(this.txtCR_DefView, "txtCR_DefView");
            this.txtCR_DefView.Name = "txtCR_DefView";
            this.txtCR_DefView.ReadOnly = true;
            // 
            // btnConfigure
            // 
            resources.ApplyResources(this.btnConfigure, "btnConfigure");
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.UseVisualStyleBackColor = true;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // frmCRSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "frmCRSettings";
            this.Load += new System.EventHandler(this.frmCRSettings_Load);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.grpRoutingType.ResumeLayout(false);
            this.grpRoutingType.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

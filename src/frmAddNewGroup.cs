/*
 * Dialog that collects a group name and four yes/no flags, either blank for a new group or
 * pre-filled from values passed to the second constructor. On load, if a preset group name was
 * given, it and the preset flags are copied into the text box and check boxes. On OK the text is
 * passed to oTools.CompileSQL, and only when that returns a non-empty string are the trimmed name
 * and the flags (1 checked, 0 not) written to public fields and the form closed. bclickOk reports
 * whether OK completed, and the private bClick flag lets the closing handler clear it after a
 * cancel or a rejected entry.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Shared;
using WMsg;

namespace Utilities
{
	public class frmAddNewGroup : System.Windows.Forms.Form
	{
		#region "Native Variables"
		private Shared.Tools oTools;
		/// <summary>
		/// Trimmed group name, set only by an OK that passes the CompileSQL check; otherwise it
		/// keeps its last value.
		/// </summary>
		public string sGrpdesc="";
		/// <summary>
		/// True once OK is pressed; cleared by Cancel, and by the closing handler whenever bClick
		/// is set.
		/// </summary>
		public bool bclickOk=false;
		/// <summary>
		/// Set by Cancel or a rejected OK so that a later close clears bclickOk; a successful OK
		/// resets it to false.
		/// </summary>
		private bool bClick=false;
		/// <summary>
		/// Result flags, 1 when the box was ticked at a successful OK, else 0: iChecked mirrors
		/// chkPPE, iCustomer chkCust, iVendor chkVendor, iOthertunit chkOtherUnit.
		/// </summary>
		public int iChecked=0;
		public int iCustomer=0;
  public int iVendor=0;
  public int iOthertunit = 0;
  
		/// <summary>
		/// Preset group name; when it is empty, Load clears the text box and all four check boxes.
		/// </summary>
		private string sGroupSel=string.Empty;
		/// <summary>
		/// Preset flags; Load ticks a box only when its value is exactly 1, so 2 or -1 leave it
		/// clear just like 0.
		/// </summary>
		private int iCheckPPe=0;
  private int iCheckCust = 0;
  private int iCheckVendor = 0;
  private int iCheckOtherUnit = 0;
   
		
		#endregion
		#region "Controls"
		private DevExpress.XtraTreeList.TreeList xtlUGM;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclGroupCode;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclGroupDesc;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclHod;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclPM;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclPE;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclTC;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclVCA;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclSEC;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclVEND;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclCUST;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclCONS;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xclOU;
		private GroupBox groupBox1;
		private TextBox textBox1;
		private Label label1;
		private Button btnAdd;
		private Button btnRemove;
		private Button btnOk;
		private Button btnCancel;
		private System.ComponentModel.IContainer components = null;
  private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox txtgrp;
		private System.Windows.Forms.Label lblGroupName;
		private System.Windows.Forms.Button btnk;
		private System.Windows.Forms.Button btncncl;
		private System.Windows.Forms.CheckBox chkPPE;
		private ImageList imageList1;
		#endregion
		private System.Windows.Forms.CheckBox chkOtherUnit;
  private System.Windows.Forms.CheckBox chkVendor;
  private System.Windows.Forms.CheckBox chkCust;

		#region "Constructors"
		public frmAddNewGroup(ref Shared.Tools roTools)
		{
			InitializeComponent();
			oTools=roTools;
			
		}
		/// <summary>
		/// Stores the presets for Load to apply. The ref parameters are only read and never written
		/// back, so results return through the public fields instead.
		/// </summary>
		public frmAddNewGroup(ref Shared.Tools roTools,ref string sGroup,ref int iCheckPe, ref int iChkCust, ref int iChkVendor, ref int iChkOtherUnit)
		{
			InitializeComponent();
			oTools=roTools;
			sGroupSel = sGroup;
			iCheckPPe=iCheckPe;
   iCheckCust = iChkCust;
   iCheckVendor = iChkVendor;
   iCheckOtherUnit = iChkOtherUnit;
		}
		#endregion
		#region "Events"

		private void btnk_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Set before the check; if the entry is rejected, the bClick assignment below
				// makes the closing handler undo it.
				bclickOk=true;
				// An empty string from CompileSQL rejects the entry: a message is shown, focus
				// returns to the text box and the dialog stays open.
				if (oTools.CompileSQL(txtgrp.Text)=="")
				{
					MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2995"), 1100024, false),oTools.ApplicationName ,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					txtgrp.Focus();
					bClick=true;
					return;
				}
				else
				{
					sGrpdesc = txtgrp.Text.ToString().Trim();
					if (chkPPE.Checked==true)
					{
						iChecked=1;
					}
					else
					{
						iChecked=0;
					}
					if (chkCust.Checked==true)
					{
						iCustomer=1;
					}
					else
					{
						iCustomer=0;
					}
     if (chkVendor.Checked == true)
     {
        iVendor = 1;
     }
     else
     {
        iVendor = 0;
     }
     if (chkOtherUnit.Checked == true)
     {
        iOthertunit = 1;
     }
     else
     {
        iOthertunit = 0;
     }
					// Clearing bClick keeps bclickOk true through the FormClosing handler that
					// Close raises.
					bClick =false;
					this.Close();
				}
			}
			catch (Exception tException)
			{
				// The error is shown and then logged; any failure while logging is swallowed so
				// the handler does not throw.
				MessageBox.Show(oTools.GetMessage(tException.Message, 1100025, true),oTools.ApplicationName ,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(tException.ToString() ,tException.Message ,"btnk_Click", this.Name, "Masters");
				}
				catch
				{
				}
			}
		}

		private void btncncl_Click(object sender, System.EventArgs e)
		{
			// Setting bClick makes the closing handler also leave bclickOk false.
			bclickOk=false;
			bClick=true;
			try
			{
				this.Close();
			}
			catch (Exception tException)
			{
				MessageBox.Show(oTools.GetMessage(tException.Message, 1100026, true),oTools.ApplicationName ,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(tException.ToString() ,tException.Message ,"btncncl_Click", this.Name, "Masters");
				}
				catch
				{
				}
			}
		}
		#endregion
		#region "Form Events"
		private void frmAddNewGroup_Load(object sender, System.EventArgs e)
		{
			try
			{
				oTools.Localize(this,Enumerators.FormID.frmAddNewGroup);//Localization 
				// Example: group "Site A" with iCheckPe 1 and the other flags 0 gives text "Site
				// A" with only chkPPE ticked.
				if(sGroupSel!="")
				{
				
					txtgrp.Text=sGroupSel.ToString().Trim() ;
					if(iCheckPPe==1)
					{
						chkPPE.Checked=true ;
					}
					else
					{
						chkPPE.Checked=false ;
					}
     if (iCheckCust == 1)
     {
        chkCust.Checked = true;
     }
     else
     {
        chkCust.Checked = false;
     }
     if (iCheckVendor == 1)
     {
        chkVendor.Checked = true;
     }
     else
     {
        chkVendor.Checked = false;
     }
     if (iCheckOtherUnit == 1)
     {
        chkOtherUnit.Checked = true;
     }
     else
     {
        chkOtherUnit.Checked = false;
     }
				}
				else
				{
					txtgrp.Text="";
					chkPPE.Checked=false ;
     chkCust.Checked = false;
     chkVendor.Checked = false;
     chkOtherUnit.Checked = false;
				}
				Shared.CWEIManager oWEI=null;
				object oManager=null;
				oWEI=new Shared.CWEIManager(ref oTools);
				oManager=this;
				string nInitState=string.Empty;
				// Initialise receives the executing module's file name, this form's name and the
				// form itself as the manager object.
				if (oWEI.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name,this.Name,ref oManager, ref nInitState)==1)
				{
				}
			}
			catch (Exception tException)
			{
				MessageBox.Show(oTools.GetMessage(tException.Message, 1100027, true),oTools.ApplicationName ,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(tException.ToString() ,tException.Message ,"frmAddNewGroup_Load", this.Name, "Masters");
				}
				catch
				{
				}
			}
			// Runs after the try block whether or not loading failed, then restores the default
			// cursor.
			oTools.Msg();
			Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
		#endregion
		private void frmAddNewGroup_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(bClick==true)
			{
				bclickOk=false;
			}
		}

		/// <summary>
		/// Wired to FormClosing, so it runs on every close, including the title-bar button. If a
		/// Cancel or a rejected OK left bClick set, bclickOk is cleared, so only a successful OK
		/// reports true.
		/// </summary>
		private void frmAddNewGroup_FormClosing_1(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(bClick==true)
			{
				bclickOk=false;
			}
		}

  		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on explicit disposal, before the base form
			// disposes itself.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddNewGroup));
   this.xtlUGM = new DevExpress.XtraTreeList.TreeList();
   this.xclGroupCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclGroupDesc = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclHod = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclPM = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclPE = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclTC = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclVCA = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclSEC = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclVEND = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclCUST = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclCONS = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.xclOU = new DevExpress.XtraTreeList.Columns.TreeListColumn();
   this.groupBox1 = new System.Windows.Forms.GroupBox();
   this.textBox1 = new System.Windows.Forms.TextBox();
   this.label1 = new System.Windows.Forms.Label();
   this.btnAdd = new System.Windows.Forms.Button();
   this.btnRemove = new System.Windows.Forms.Button();
   this.btnOk = new System.Windows.Forms.Button();
   this.btnCancel = new System.Windows.Forms.Button();
   this.groupBox2 = new System.Windows.Forms.GroupBox();
   this.chkOtherUnit = new System.Windows.Forms.CheckBox();
   this.chkVendor = new System.Windows.Forms.CheckBox();
   this.chkCust = new System.Windows.Forms.CheckBox();
   this.chkPPE = new System.Windows.Forms.CheckBox();
   this.txtgrp = new System.Windows.Forms.TextBox();
   this.lblGroupName = new System.Windows.Forms.Label();
   this.btnk = new System.Windows.Forms.Button();
   this.btncncl = new System.Windows.Forms.Button();
   this.imageList1 = new System.Windows.Forms.ImageList();
   ((System.ComponentModel.ISupportInitialize)(this.xtlUGM)).BeginInit();
   this.groupBox1.SuspendLayout();
   this.groupBox2.SuspendLayout();
   this.SuspendLayout();
   // 
   // xtlUGM
   // 
   resources.ApplyResources(this.xtlUGM, "xtlUGM");
   this.xtlUGM.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.xclGroupCode,
            this.xclGroupDesc,
            this.xclHod,
            this.xclPM,
            this.xclPE,
            this.xclTC,
            this.xclVCA,
            this.xclSEC,
            this.xclVEND,
            this.xclCUST,
            this.xclCONS,
            this.xclOU});
   this.xtlUGM.Name = "xtlUGM";
   this.xtlUGM.OptionsBehavior.Editable = false;
   this.xtlUGM.OptionsMenu.EnableColumnMenu = false;
   this.xtlUGM.OptionsMenu.EnableFooterMenu = false;
   this.xtlUGM.OptionsSelection.EnableAppearanceFocusedCell = false;
   this.xtlUGM.OptionsSelection.MultiSelect = true;
   this.xtlUGM.OptionsView.ShowFocusedFrame = false;
   this.xtlUGM.OptionsView.ShowRoot = false;
   // 
   // xclGroupCode
   // 
   resources.ApplyResources(this.xclGroupCode, "xclGroupCode");
   this.xclGroupCode.FieldName = "GROUP_CODE";
   this.xclGroupCode.Name = "xclGroupCode";
   this.xclGroupCode.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclGroupCode.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclGroupDesc
   // 
   resources.ApplyResources(this.xclGroupDesc, "xclGroupDesc");
   this.xclGroupDesc.FieldName = "GROUP_DESC";
   this.xclGroupDesc.Name = "xclGroupDesc";
   this.xclGroupDesc.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclGroupDesc.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclHod
   // 
   resources.ApplyResources(this.xclHod, "xclHod");
   this.xclHod.FieldName = "IS_HOD";
   this.xclHod.Name = "xclHod";
   this.xclHod.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclHod.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclPM
   // 
   resources.ApplyResources(this.xclPM, "xclPM");
   this.xclPM.FieldName = "IS_PM";
   this.xclPM.Name = "xclPM";
   this.xclPM.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclPM.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclPE
   // 
   resources.ApplyResources(this.xclPE, "xclPE");
   this.xclPE.FieldName = "IS_PE";
   this.xclPE.Name = "xclPE";
   this.xclPE.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclPE.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclTC
   // 
   resources.ApplyResources(this.xclTC, "xclTC");
   this.xclTC.FieldName = "IS_TC";
   this.xclTC.Name = "xclTC";
   this.xclTC.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclTC.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclVCA
   // 
   resources.ApplyResources(this.xclVCA, "xclVCA");
   this.xclVCA.FieldName = "IS_VCA";
   this.xclVCA.Name = "xclVCA";
   this.xclVCA.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclVCA.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclSEC
   // 
   resources.ApplyResources(this.xclSEC, "xclSEC");
   this.xclSEC.FieldName = "IS_SEC";
   this.xclSEC.Name = "xclSEC";
   this.xclSEC.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclSEC.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclVEND
   // 
   resources.ApplyResources(this.xclVEND, "xclVEND");
   this.xclVEND.FieldName = "IS_VEND";
   this.xclVEND.Name = "xclVEND";
   this.xclVEND.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclVEND.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclCUST
   // 
   resources.ApplyResources(this.xclCUST, "xclCUST");
   this.xclCUST.FieldName = "IS_CUST";
   this.xclCUST.Name = "xclCUST";
   this.xclCUST.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclCUST.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclCONS
   // 
   resources.ApplyResources(this.xclCONS, "xclCONS");
   this.xclCONS.FieldName = "IS_CONS";
   this.xclCONS.Name = "xclCONS";
   this.xclCONS.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclCONS.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // xclOU
   // 
   resources.ApplyResources(this.xclOU, "xclOU");
   this.xclOU.FieldName = "IS_OU";
   this.xclOU.Name = "xclOU";
   this.xclOU.OptionsColumn.AllowMoveToCustomizationForm = false;
   this.xclOU.OptionsColumn.ShowInCustomizationForm = false;
   // 
   // groupBox1
   // 
   this.groupBox1.Controls.Add(this.textBox1);
   this.groupBox1.Controls.Add(this.label1);
   resources.ApplyResources(this.groupBox1, "groupBox1");
   this.groupBox1.Name = "groupBox1";
   this.groupBox1.TabStop = false;
   // 
   // textBox1
   // 
   resources.ApplyResources(this.textBox1, "textBox1");
   this.textBox1.Name = "textBox1";
   // 
   // label1
   // 
   resources.ApplyResources(this.label1, "label1");
   this.label1.Name = "label1";
   // 
   // btnAdd
   // 
   resources.ApplyResources(this.btnAdd, "btnAdd");
   this.btnAdd.Name = "btnAdd";
   this.btnAdd.UseVisualStyleBackColor = true;
   // 
   // btnRemove
   // 
   resources.ApplyResources(this.btnRemove, "btnRemove");
   this.btnRemove.Name = "btnRemove";
   this.btnRemove.UseVisualStyleBackColor = true;
   // 
   // btnOk
   // 
   resources.ApplyResources(this.btnOk, "btnOk");
   this.btnOk.Name = "btnOk";
   this.btnOk.UseVisualStyleBackColor = true;
   // 
   // btnCancel
   // 
   resources.ApplyResources(this.btnCancel, "btnCancel");
   this.btnCancel.Name = "btnCancel";
   this.btnCancel.UseVisualStyleBackColor = true;
   // 
   // groupBox2
   // 
   this.groupBox2.Controls.Add(this.chkOtherUnit);
   this.groupBox2.Controls.Add(this.chkVendor);
   this.groupBox2.Controls.Add(this.chkCust);
   this.groupBox2.Controls.Add(this.chkPPE);
   this.groupBox2.Controls.Add(this.txtgrp);
   this.groupBox2.Controls.Add(this.lblGroupName);
   resources.ApplyResources(this.groupBox2, "groupBox2");
   this.groupBox2.Name = "groupBox2";
   this.groupBox2.TabStop = false;
   // 
   // chkOtherUnit
   // 
   resources.ApplyResources(this.chkOtherUnit, "chkOtherUnit");
   this.chkOtherUnit.Name = "chkOtherUnit";
   this.chkOtherUnit.UseVisualStyleBackColor = true;
   // 
   // chkVendor
   // 
   resources.ApplyResources(this.chkVendor, "chkVendor");
   this.chkVendor.Name = "chkVendor";
   this.chkVendor.UseVisualStyleBackColor = true;
   // 
   // chkCust
   // 
   resources.ApplyResources(this.chkCust, "chkCust");
   this.chkCust.Name = "chkCust";
   this.chkCust.UseVisualStyleBackColor = true;
   // 
   // chkPPE
   // 
   resources.ApplyResources(this.chkPPE, "chkPPE");
   this.chkPPE.Name = "chkPPE";
   // 
   // txtgrp
   // 
   resources.ApplyResources(this.txtgrp, "txtgrp");
   this.txtgrp.Name = "txtgrp";
   // 
   // lblGroupName
   // 
   resources.ApplyResources(this.lblGroupName, "lblGroupName");
   this.lblGroupName.Name = "lblGroupName";
   // 
   // btnk
   // 
   resources.ApplyResources(this.btnk, "btnk");
   this.btnk.Name = "btnk";
   this.btnk.UseVisualStyleBackColor = true;
   this.btnk.Click += new System.EventHandler(this.btnk_Click);
   // 
   // btncncl
   // 
   resources.ApplyResources(this.btncncl, "btncncl");
   this.btncncl.Name = "btncncl";
   this.btncncl.UseVisualStyleBackColor = true;
   this.btncncl.Click += new System.EventHandler(this.btncncl_Click);
   // 
   // imageList1
   // 
   this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
   this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
   this.imageList1.Images.SetKeyName(0, "Group.ICO");
   // 
   // frmAddNewGroup
   // 
   resources.ApplyResources(this, "$this");
   this.Controls.Add(this.btncncl);
   this.Controls.Add(this.btnk);
   this.Controls.Add(this.groupBox2);
   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
   this.MaximizeBox = false;
   this.MinimizeBox = false;
   this.Name = "frmAddNewGroup";
   this.ShowInTaskbar = false;
   this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAddNewGroup_FormClosing_1);
   this.Load += new System.EventHandler(this.frmAddNewGroup_Load);
   ((System.ComponentModel.ISupportInitialize)(this.xtlUGM)).EndInit();
   this.groupBox1.ResumeLayout(false);
   this.groupBox1.PerformLayout();
   this.groupBox2.ResumeLayout(false);
   this.groupBox2.PerformLayout();
   this.ResumeLayout(false);

		}
		#endregion
	}
}

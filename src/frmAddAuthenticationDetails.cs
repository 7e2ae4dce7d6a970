/*
 * Dialog that adds or edits the Windows account (user name plus domain) linked to one application
 * login. It writes the account to USER_AUTHENTICATION_DETAILS and mirrors the change in the first
 * table of the DataSet the caller passes in. The caller supplies the login, the mode and that
 * DataSet through the constructor. For an edit, the caller also sets sWinLoginName and
 * sWinDomainName before the form loads, because Load copies them into the text boxes and the
 * update uses them to find the row to replace. On OK the handler checks the input, rejects a
 * Windows account that is already mapped, runs an insert or an update, then patches the in-memory
 * table.
 */
namespace Utilities
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using Shared;
	using WMsg;

	/// <summary>
	/// Summary description for frmAddAuthenticationDetails.
	/// </summary>
	public class frmAddAuthenticationDetails : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared helper received from the caller and used for every query, message, counter and
		/// error log in this form.
		/// </summary>
		private Tools oTools = null;
		/// <summary>
		/// The constructor replaces this empty instance with the caller's DataSet reference, so
		/// rows added or edited here are seen by the caller.
		/// </summary>
		private DataSet oDsDetails = new DataSet();
		/// <summary>
		/// Receives the result of the duplicate-account check in btnOk_Click.
		/// </summary>
		private	DataSet oDs = new DataSet();
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtWinloginname;
		private System.Windows.Forms.TextBox txtDomname;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Insert or update; chooses which statement btnOk_Click builds and how the local table is
		/// patched afterwards.
		/// </summary>
		private frmAuthenticationSettings.WindowsUser mode;
		/// <summary>
		/// Windows user name the form was opened with, empty for a new mapping; it prefills the box
		/// and is the old key in the UPDATE's WHERE clause and in the local row lookup.
		/// </summary>
		private string sWindowsLoginName = string.Empty;
		private string sWindowsDomainName = string.Empty;
		/// <summary>
		/// Application login whose mapping is edited; written to LOGIN_NAME and used to look up
		/// USER_ID in USER_MSTR.
		/// </summary>
		private string sUser = string.Empty;
		/// <summary>
		/// Must be set before the form is shown, since Load reads the backing field.
		/// </summary>
		public string sWinLoginName
		{
			get{return sWindowsLoginName;}
			set{sWindowsLoginName = value;}
		}

		public string sWinDomainName
		{
			get{return sWindowsDomainName;}
			set{sWindowsDomainName = value;}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="roTools"></param>
		/// <param name="roDs"></param>
		/// <param name="eWindowsUser"></param>
		public frmAddAuthenticationDetails(ref Tools roTools, DataSet roDs,frmAuthenticationSettings.WindowsUser eWindowsUser,string sName)
		{
			InitializeComponent();
			oTools = roTools;
			oDsDetails = roDs;
			mode = eWindowsUser;
			sUser = sName;
		}
		/// <summary>
		/// Get Identity for User_Authentication_ID Table
		/// </summary>
		/// <param name="riNextUserAuthenticationID"></param>
		/// <param name="rsErr"></param>
		/// <returns></returns>
		public int Get_NextUserAuthenticationID(ref int riNextUserAuthenticationID, ref string rsErr)
		{
			// Reserves the next value of the NEXT_USER_AUTHENTICATION_ID counter in
			// COUNTERS_MASTER; returns 1 with the ID in riNextUserAuthenticationID, or -1 with
			// rsErr set, and a GetNextID result below 1 is turned into an exception so both
			// failure paths share the logging catch.
			try
			{
				if(oTools.GetNextID("NEXT_USER_AUTHENTICATION_ID", "COUNTERS_MASTER", ref riNextUserAuthenticationID, ref rsErr)<1)
					throw(new Exception(rsErr));
				return 1;

			}
			catch(Exception oEx)
			{
				rsErr = oEx.Message;
				// A failure while logging is swallowed so the caller still gets -1 and the
				// message.
				try
				{
					oTools.ErrorLog(oEx.ToString(), oEx.Message,"","DocumentTools","Utilities");
				}
				catch
				{}
				return -1;
			}
		}

		/// <summary>
		/// To add Windows login name and Domin to the Database
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			int iResult = -1;
			string sErr = string.Empty;
			string[] sSQL = null;
			string[] sNativeSQL = null;
			try
			{
				// Both boxes must hold non-blank text after trimming; otherwise M_1905 is shown
				// and the form stays open.
				if((txtWinloginname.Text.Trim() != string.Empty)&&(txtDomname.Text.Trim() != string.Empty))
				{
					sSQL= new string[1];
					sNativeSQL = new string[1];
					if(((txtWinloginname.Text.Trim().Length)>0)&&((txtDomname.Text.Trim().Length)>0))
					{
						// Compares the untrimmed text with the values the form opened with;
						// unchanged input closes the form with M_3671 and writes nothing.
						if((txtWinloginname.Text == sWindowsLoginName)&&(txtDomname.Text == sWindowsDomainName))
						{
							System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_3671"),oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
							this.Close();
							return;
						}
						// Looks for any existing mapping with this Windows user and domain,
						// whatever its login; a hit shows M_1801 and returns without closing, so
						// the user can correct the entry.
						sSQL[0] = "*,SELECT * FROM USER_AUTHENTICATION_DETAILS WHERE WINDOWS_USER_NAME =N'" + oTools.CompileSQL(txtWinloginname.Text) + "' AND DOMAIN_MACID = N'" + oTools.CompileSQL(txtDomname.Text) + "'";
						iResult = oTools.GetData(oTools.Native,sSQL,ref oDs,ref sErr);
						if(oDs != null && oDs.Tables.Count>0 && oDs.Tables[0].Rows.Count>0)
						{
							System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_1801"),oTools.ApplicationName, MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
							return;
						}
					}


					sSQL = new string[1];
					sNativeSQL = new string[1];

					// A new row needs a reserved ID and the login's USER_ID; if either lookup
					// fails it throws into the catch, which reports the error and closes the form.
					if(mode == frmAuthenticationSettings.WindowsUser.insert)
					{
						int iNextIDAuth = -1;
						iResult = Get_NextUserAuthenticationID(ref iNextIDAuth , ref  sErr);
						if(iResult != 1)
						{
							throw(new Exception(sErr));
						}

						string[] sNativeSQLSelUserId = new string[1];
						DataSet oNativeDSUserId = new DataSet();
						sNativeSQLSelUserId[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sUser) + "'";
						if(oTools.GetData(oTools.Native,sNativeSQLSelUserId,ref oNativeDSUserId,ref sErr)<1)
						{
							throw(new Exception(sErr));
						}
						// The INSERT is built only when USER_MSTR has a row for the login, and it
						// takes the first row's USER_ID.
						if(oNativeDSUserId != null && oNativeDSUserId.Tables.Count >0 && oNativeDSUserId.Tables[0].Rows.Count>0)
						{
							sSQL[0] = "INSERT INTO USER_AUTHENTICATION_DETAILS (LOGIN_NAME,WINDOWS_USER_NAME,USER_ID,DOMAIN_MACID,USER_AUTHENTICATION_ID) VALUES (N'" + oTools.CompileSQL(sUser) + "',N'" + oTools.CompileSQL(txtWinloginname.Text) + "'," + oNativeDSUserId.Tables[0].Rows[0]["USER_ID"] + ",N'" + oTools.CompileSQL(txtDomname.Text) + "'," + iNextIDAuth + ")";
						}
					}
					else if(mode == frmAuthenticationSettings.WindowsUser.update)
					{
						// Matches on the login plus the old Windows name and domain, so only the
						// row the form was opened for is rewritten, e.g. jdoe/CORP becomes
						// jsmith/CORP.
						sSQL[0] = "UPDATE USER_AUTHENTICATION_DETAILS SET LOGIN_NAME = N'" + oTools.CompileSQL(sUser) + "',WINDOWS_USER_NAME =N'" + oTools.CompileSQL(txtWinloginname.Text) + "',DOMAIN_MACID = N'" + oTools.CompileSQL(txtDomname.Text) + "' WHERE LOGIN_NAME =N'"  + oTools.CompileSQL(sUser) + "' AND WINDOWS_USER_NAME =N'" + oTools.CompileSQL(sWindowsLoginName) + "' AND DOMAIN_MACID = N'" + oTools.CompileSQL(sWindowsDomainName) + "'";
					}
					// A result of -1 shows the error text, and the form still closes below.
					iResult = oTools.ExecuteSQL(oTools.Native,sSQL,ref sNativeSQL,ref sErr);
					if(iResult == -1)
					{
						System.Windows.Forms.MessageBox.Show(sErr,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
					if(iResult == 1)
					{
						if(mode == frmAuthenticationSettings.WindowsUser.insert)
						{
							// Mirrors the insert in the caller's table; AcceptChanges then marks
							// the table's rows unchanged, so the new row is not held as a pending
							// addition.
							DataRow oDrDetails = oDsDetails.Tables[0].NewRow();
							oDrDetails["LOGIN_NAME"] = sUser;
							oDrDetails["DOMAIN_MACID"] = txtDomname.Text;
							oDrDetails["WINDOWS_USER_NAME"] = txtWinloginname.Text;
							oDsDetails.Tables[0].Rows.Add(oDrDetails);
							oDsDetails.Tables[0].AcceptChanges();
							System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_2018"),oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}

						else if(mode == frmAuthenticationSettings.WindowsUser.update)
						{
							// Finds the local row by the same old key as the UPDATE; only the
							// first match is changed, and if none matches the table is left as it
							// was.
							DataRow[] oDrUpdateRow = oDsDetails.Tables[0].Select("LOGIN_NAME='" + oTools.CompileSQL(sUser) + "'" + "AND WINDOWS_USER_NAME='" + oTools.CompileSQL(sWindowsLoginName) + "'" + " AND DOMAIN_MACID='" + oTools.CompileSQL(sWindowsDomainName) + "'");
							if(oDrUpdateRow.Length !=0)
							{
								oDrUpdateRow[0]["LOGIN_NAME"] = sUser;
								oDrUpdateRow[0]["DOMAIN_MACID"] = txtDomname.Text;
								oDrUpdateRow[0]["WINDOWS_USER_NAME"] = txtWinloginname.Text;
							}
							oDsDetails.Tables[0].AcceptChanges();
							System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_3671"),oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_1905"),oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					return;
				}
			}
			catch(Exception oEx)
			{
				// Any exception above is shown and logged under this form's name, and the form
				// then closes; only the validation and duplicate paths keep it open.
				System.Windows.Forms.MessageBox.Show(oEx.Message,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(oEx.ToString(), oEx.Message,"",this.Name,"Utilities");
				}
				catch
				{}
			}
			//Close the Form.
			this.Close();
		}

		private void frmAddAuthenticationDetails_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Prefills from the properties the caller set; for a new mapping they are empty
				// and the boxes keep their designed text.
				if(sWindowsLoginName.Length>0)
					txtWinloginname.Text = sWindowsLoginName;
				if(sWindowsDomainName.Length>0)
					txtDomname.Text = sWindowsDomainName;
				
				CWEIManager oCW= null;
				object oObjects = null;
				// Passes the form, its module name and its form name to CWEIManager.Initialise;
				// the result is not read, and any exception in Load is swallowed so the dialog
				// still opens.
				oCW = new CWEIManager(ref this.oTools);
				oObjects = this;
				string sErr = string.Empty;
				int iRes = oCW.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name,this.Name,ref oObjects,ref sErr);
			}
			catch{}
		}

		/// <summary>
		/// Cancel the addition of the Authentication information
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddAuthenticationDetails));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtWinloginname = new System.Windows.Forms.TextBox();
			this.txtDomname = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// txtWinloginname
			// 
			resources.ApplyResources(this.txtWinloginname, "txtWinloginname");
			this.txtWinloginname.Name = "txtWinloginname";
			// 
			// txtDomname
			// 
			resources.ApplyResources(this.txtDomname, "txtDomname");
			this.txtDomname.Name = "txtDomname";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmAddAuthenticationDetails
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtDomname);
			this.Controls.Add(this.txtWinloginname);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAddAuthenticationDetails";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.frmAddAuthenticationDetails_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}

/*
 * Collects or generates a new password for the given login, encrypts it and leaves the encrypted
 * text in sPwd with bClick true for the caller to read after the form closes. Load reads
 * IS_STRONG_PWD from SYS_CONFIG unless bStampPassword is set, and that flag drives both the
 * empty-field check on OK and the rule check when the confirm box is entered. When
 * bFromResetPassword is set before showing, an auto-generate checkbox appears, enabled and checked
 * only if the user has an external mail address. Cancel leaves bClick false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using WMsg;

namespace Utilities
{
	/// <summary>
	/// Sets or resets the password of a user.
	/// </summary>
	public class frmChangeUserPassword : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtConfirmPwd;
		private System.Windows.Forms.TextBox txtNewPwd;
		private System.Windows.Forms.Label lblConfirm;
		private System.Windows.Forms.Label lblNew;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.LinkLabel lnbPasswordRule;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox2;
		Shared.Tools oTools;
		/// <summary>
		/// True only after encryption succeeds; cleared by Cancel or a failed encryption.
		/// </summary>
		public bool bClick=false;
		/// <summary>
		/// Briefly holds the plain password, then the encrypted text on success, or empty on
		/// failure.
		/// </summary>
		public string sPwd=string.Empty;
		string sPwdEncrypted=string.Empty;
		/// <summary>
		/// Must be set before the form loads, because Load reads it.
		/// </summary>
		public bool bFromResetPassword = false;
		private System.Windows.Forms.CheckBox chkCreatePassword;
		private string sErr=string.Empty;
		private int iRet = -1;
		private string sLoginName = string.Empty;
		private string sUserName = string.Empty;
		/// <summary>
		/// Only the value 1 turns on the empty-field check and the ValidatePassword call.
		/// </summary>
		private int iIsStrgPwd = 0;
		private string sEmail = string.Empty;
		/// <summary>
		/// When true, Load skips the SYS_CONFIG read and sRes stays empty.
		/// </summary>
		public bool bStampPassword = false;

		private System.ComponentModel.IContainer components = null;
 

		public frmChangeUserPassword(ref Shared.Tools roTools,string sLogin,string sUser)
		{
			InitializeComponent();
			oTools = roTools;
			sLoginName = sLogin;
			sUserName = sUser;
		}

		private void frmChangePassword_Load(object sender, System.EventArgs e)
		{
			string sRes = string.Empty;
			try
			{
				oTools.Localize(this,Shared.Enumerators.FormID.ChangePassword);
				if (!bStampPassword)
					oTools.GetFieldValue("SELECT IS_STRONG_PWD FROM SYS_CONFIG",ref sRes,ref sErr);
				iIsStrgPwd = oTools.ConvertToInt(sRes);

				this.lnbPasswordRule.Visible = false;
				label1.Visible = false;
				// 163 is the collapsed height that hides the rule text in label1; 400 shows it.
				this.Height = 163;
				label1.Visible = false;

				if (bFromResetPassword)
				{
					this.chkCreatePassword.Visible = true;
					DisableEnableTextBoxes();
				}
				
			}//End of try
			catch(Exception err)
			{
				MessageBox.Show(oTools.GetMessage(err.Message, 1100165, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				try
				{
					oTools.ErrorLog(err.ToString(),err.Message,"frmChangePassword_Load",this.Name,"Masters");
				}
				catch{}
			}

		}//End of function frmChangePassword_Load

		/// <summary>
		/// Reads the login's EXT_MAIL_ID. Checking the box fires CheckedChanged, which clears and
		/// disables both text boxes. Any error leaves the checkbox as the designer set it.
		/// </summary>
		private void DisableEnableTextBoxes()
		{
			try
			{
				string[] sSQL = new string[1];
				DataSet oDs = new DataSet();
				string sErrr = string.Empty;
				int iRetVal = -1;

				sSQL[0]=string.Format("*, SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = '" + oTools.CompileSQL(sLoginName) + "'");
				iRetVal = oTools.GetData(oTools.Native,sSQL, ref oDs, ref sErrr);
				if(oDs != null && oDs.Tables.Count>0 && oDs.Tables[0].Rows.Count > 0)
				{
					// Convert.ToString turns a DBNull mail address into an empty string, which
					// counts as no address below.
					sEmail = Convert.ToString(oDs.Tables[0].Rows[0]["EXT_MAIL_ID"]);
				}

				if(sEmail.ToString().Length > 0)
				{
					chkCreatePassword.Enabled = true;
					chkCreatePassword.Checked = true;
				}
				else
				{
					chkCreatePassword.Enabled = false;
				}

			}
			catch(Exception)
			{
			}
		
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				iRet = 0;
				sErr = string.Empty;

				// Both fields must be filled only in strong mode when auto-generation is off.
				if((iIsStrgPwd == 1) && (this.chkCreatePassword.Checked != true))
				{
					if(txtNewPwd.Text.ToString().Length == 0 || txtConfirmPwd.Text.ToString().Length == 0)
					{
						MessageBox.Show("Specify the password or set the ‘Create Password Automatically’ option ON",oTools.ApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Information);
						this.Show();
						return;
					}

				}

				if(this.bFromResetPassword == true && this.chkCreatePassword.Checked == true)
				{
					bClick = true;
					// GetRandomFileName returns an 8.3 name such as "k3j2x9qa.b1c". The first 8
					// characters are kept, and any dot is replaced with "a".
					sPwd = System.IO.Path.GetRandomFileName();
					sPwd=sPwd.Substring(0,8);
					if(sPwd.Contains("."))
					{
						sPwd=sPwd.Replace(".","a");
					}
				}
				else
				{
					// Trimmed text is written back, so spaces around the password are never
					// stored.
					txtNewPwd.Text = txtNewPwd.Text.Trim();
					txtConfirmPwd.Text = txtConfirmPwd.Text.Trim();

					if(txtNewPwd.Text.ToString().Trim() != txtConfirmPwd.Text.ToString().Trim())
					{
						MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2349"),1100164,false),oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						txtConfirmPwd.Text = "";
						txtConfirmPwd.Focus();
						return;
					}
					bClick = true;
					sPwd = txtNewPwd.Text.ToString().Trim();
				}

				// On success the plain text in sPwd is overwritten with the encrypted form before
				// the form closes.
				iRet = Shared.Cryptography.Encrypt_String(sPwd,ref sPwdEncrypted,ref sErr);
				if(iRet == 1)
				{
					sPwd = sPwdEncrypted;
				}
				else
				{
					bClick = false;
					sPwd = string.Empty;
					MessageBox.Show(oTools.GetMessage(sErr, 1100165, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				this.Close();
			}
			catch(Exception err)
			{
				MessageBox.Show(oTools.GetMessage(err.Message, 1100165, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				try
				{
					oTools.ErrorLog(err.ToString(),err.Message,"btnOk_Click",this.Name,"Masters");
				}
				catch{}
			}

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			bClick = false;
			this.Close();
		}

		/// <summary>
		/// Toggles between the collapsed height of 163 and the expanded height of 400 showing the
		/// rules.
		/// </summary>
		private void lnbPasswordRule_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (label1.Visible==true)
			{
				this.Height = 163;
				label1.Visible=false;
			}
			else
			{
				this.Height = 400;
				label1.Visible=true;
			}
		}

		private void txtConfirmPwd_Enter(object sender, System.EventArgs e)
		{
			try
			{
				if (iIsStrgPwd == 1)
				{
					int iVal=0;
					string sErrMsg = string.Empty;
					// A result of -1 prefixes the reason with message M_1716, 0 also expands the
					// rule text, and focus goes back to the new-password box; other values let
					// entry continue.
					iVal = oTools.ValidatePassword(txtNewPwd.Text.ToString(),sLoginName,sUserName,true, ref sErrMsg);
					if(iVal == -1)
					{
						MessageBox.Show(WMsg.MsgManager.GetMessage("M_1716") + sErrMsg,oTools.ApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Information);
						this.txtNewPwd.Focus();
						
					}
					else if(iVal == 0)
					{
						MessageBox.Show(sErrMsg,oTools.ApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Information);
						this.Height = 400;
						label1.Visible=true;
						this.txtNewPwd.Focus();
						return;
					}
				}

				
			}
			catch
			{
				//Leave it
			}
		}

		private void chkCreatePassword_CheckedChanged(object sender, System.EventArgs e)
		{
			// Auto-generation empties and locks both boxes so typed text cannot be used.
			if(chkCreatePassword.Checked == true)
			{
				this.txtNewPwd.Text = "";
				this.txtConfirmPwd.Text = "";
				this.txtNewPwd.Enabled = false;
				this.txtConfirmPwd.Enabled = false;
			}
			else
			{
				this.txtNewPwd.Enabled = true;
				this.txtConfirmPwd.Enabled = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChangeUserPassword));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtConfirmPwd = new System.Windows.Forms.TextBox();
			this.txtNewPwd = new System.Windows.Forms.TextBox();
			this.lblConfirm = new System.Windows.Forms.Label();
			this.lblNew = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.chkCreatePassword = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lnbPasswordRule = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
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
			// txtConfirmPwd
			// 
			resources.ApplyResources(this.txtConfirmPwd, "txtConfirmPwd");
			this.txtConfirmPwd.Name = "txtConfirmPwd";
			this.txtConfirmPwd.Enter += new System.EventHandler(this.txtConfirmPwd_Enter);
			// 
			// txtNewPwd
			// 
			resources.ApplyResources(this.txtNewPwd, "txtNewPwd");
			this.txtNewPwd.Name = "txtNewPwd";
			// 
			// lblConfirm
			// 
			resources.ApplyResources(this.lblConfirm, "lblConfirm");
			this.lblConfirm.Name = "lblConfirm";
			// 
			// lblNew
			// 
			resources.ApplyResources(this.lblNew, "lblNew");
			this.lblNew.Name = "lblNew";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.chkCreatePassword);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOk);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// chkCreatePassword
			// 
			resources.ApplyResources(this.chkCreatePassword, "chkCreatePassword");
			this.chkCreatePassword.Name = "chkCreatePassword";
			this.chkCreatePassword.UseVisualStyleBackColor = true;
			this.chkCreatePassword.CheckedChanged += new System.EventHandler(this.chkCreatePassword_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lnbPasswordRule);
			this.groupBox1.Controls.Add(this.lblNew);
			this.groupBox1.Controls.Add(this.lblConfirm);
			this.groupBox1.Controls.Add(this.txtConfirmPwd);
			this.groupBox1.Controls.Add(this.txtNewPwd);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// lnbPasswordRule
			// 
			resources.ApplyResources(this.lnbPasswordRule, "lnbPasswordRule");
			this.lnbPasswordRule.Name = "lnbPasswordRule";
			this.lnbPasswordRule.TabStop = true;
			this.lnbPasswordRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnbPasswordRule_LinkClicked);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.SystemColors.Control;
			this.label1.Name = "label1";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// frmChangeUserPassword
			// 
			this.AcceptButton = this.btnCancel;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmChangeUserPassword";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.frmChangePassword_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}

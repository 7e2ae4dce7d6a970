namespace Utilities
{
    partial class frmLogin
    {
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            this.txtLogin = new System.Windows.Forms.TextBox();
            this.txtPWD = new System.Windows.Forms.TextBox();
            this.chkRemember = new System.Windows.Forms.CheckBox();
            this.ttLogin = new System.Windows.Forms.ToolTip(this.components);
            this.btnExit = new System.Windows.Forms.Button();
            this.btnLogin = new System.Windows.Forms.Button();
            this.pbWrench = new System.Windows.Forms.PictureBox();
            this.cboServers = new System.Windows.Forms.ComboBox();
            this.rbtInternalNW = new System.Windows.Forms.RadioButton();
            this.rbtPublicNW = new System.Windows.Forms.RadioButton();
            this.lnkForgotPwd = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbWrench)).BeginInit();
            this.SuspendLayout();
            // 
            // txtLogin
            // 
            this.txtLogin.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.txtLogin, "txtLogin");
            this.txtLogin.Name = "txtLogin";
            this.ttLogin.SetToolTip(this.txtLogin, resources.GetString("txtLogin.ToolTip"));
            this.txtLogin.TextChanged += new System.EventHandler(this.txtLogin_TextChanged);
            this.txtLogin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtLogin_KeyDown);
            this.txtLogin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLogin_KeyPress);
            this.txtLogin.Leave += new System.EventHandler(this.txtLogin_Leave);
            // 
            // txtPWD
            // 
            resources.ApplyResources(this.txtPWD, "txtPWD");
            this.txtPWD.Name = "txtPWD";
            this.txtPWD.ShortcutsEnabled = false;
            this.txtPWD.UseSystemPasswordChar = true;
            this.txtPWD.TextChanged += new System.EventHandler(this.txtPWD_TextChanged);
            this.txtPWD.Enter += new System.EventHandler(this.txtPWD_Enter);
            this.txtPWD.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPWD_KeyDown);
            this.txtPWD.Leave += new System.EventHandler(this.txtPWD_Leave);
            // 
            // chkRemember
            // 
            resources.ApplyResources(this.chkRemember, "chkRemember");
            this.chkRemember.BackColor = System.Drawing.Color.Transparent;
            this.chkRemember.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.chkRemember.Name = "chkRemember";
            this.chkRemember.UseVisualStyleBackColor = false;
            this.chkRemember.Leave += new System.EventHandler(this.chkRemember_Leave);
            // 
            // ttLogin
            // 
            this.ttLogin.AutoPopDelay = 5000;
            this.ttLogin.InitialDelay = 500;
            this.ttLogin.ReshowDelay = 100;
            this.ttLogin.ShowAlways = true;
            // 
            // btnExit
            // 
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.ttLogin.SetToolTip(this.btnExit, resources.GetString("btnExit.ToolTip"));
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnLogin, "btnLogin");
            this.btnLogin.Name = "btnLogin";
            this.ttLogin.SetToolTip(this.btnLogin, resources.GetString("btnLogin.ToolTip"));
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // pbWrench
            // 
            resources.ApplyResources(this.pbWrench, "pbWrench");
            this.pbWrench.Name = "pbWrench";
            this.pbWrench.TabStop = false;
            this.pbWrench.Click += new System.EventHandler(this.pbWrench_Click);
            // 
            // cboServers
            // 
            this.cboServers.FormattingEnabled = true;
            resources.ApplyResources(this.cboServers, "cboServers");
            this.cboServers.Name = "cboServers";
            this.cboServers.SelectedIndexChanged += new System.EventHandler(this.cboServers_SelectedIndexChanged);
            this.cboServers.Enter += new System.EventHandler(this.cboServers_Enter);
            this.cboServers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboServers_KeyDown);
            this.cboServers.Leave += new System.EventHandler(this.cboServers_Leave);
            // 
            // rbtInternalNW
            // 
            resources.ApplyResources(this.rbtInternalNW, "rbtInternalNW");
            this.rbtInternalNW.BackColor = System.Drawing.Color.Transparent;
            this.rbtInternalNW.Checked = true;
            this.rbtInternalNW.Name = "rbtInternalNW";
            this.rbtInternalNW.TabStop = true;
            this.rbtInternalNW.UseVisualStyleBackColor = false;
            // 
            // rbtPublicNW
            // 
            resources.ApplyResources(this.rbtPublicNW, "rbtPublicNW");
            this.rbtPublicNW.BackColor = System.Drawing.Color.Transparent;
            this.rbtPublicNW.ForeColor = System.Drawing.SystemColors.ControlText;
            this.rbtPublicNW.Name = "rbtPublicNW";
            this.rbtPublicNW.UseVisualStyleBackColor = false;
            this.rbtPublicNW.CheckedChanged += new System.EventHandler(this.rbtPublicNW_CheckedChanged);
            // 
            // lnkForgotPwd
            // 
            resources.ApplyResources(this.lnkForgotPwd, "lnkForgotPwd");
            this.lnkForgotPwd.BackColor = System.Drawing.Color.Transparent;
            this.lnkForgotPwd.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lnkForgotPwd.LinkColor = System.Drawing.Color.White;
            this.lnkForgotPwd.Name = "lnkForgotPwd";
            this.lnkForgotPwd.TabStop = true;
            this.lnkForgotPwd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkForgotPwd_LinkClicked);
            // 
            // frmLogin
            // 
            this.AcceptButton = this.btnLogin;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnExit;
            this.Controls.Add(this.lnkForgotPwd);
            this.Controls.Add(this.rbtPublicNW);
            this.Controls.Add(this.rbtInternalNW);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.cboServers);
            this.Controls.Add(this.txtLogin);
            this.Controls.Add(this.txtPWD);
            this.Controls.Add(this.chkRemember);
            this.Controls.Add(this.pbWrench);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "frmLogin";
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.frmLogin_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLogin_FormClosing);
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLogin_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pbWrench)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtLogin;
        private System.Windows.Forms.TextBox txtPWD;
        private System.Windows.Forms.CheckBox chkRemember;
        private System.Windows.Forms.ToolTip ttLogin;
        private System.Windows.Forms.PictureBox pbWrench;
        private System.Windows.Forms.ComboBox cboServers;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.RadioButton rbtInternalNW;
        private System.Windows.Forms.RadioButton rbtPublicNW;
        private System.Windows.Forms.LinkLabel lnkForgotPwd;
    }
}

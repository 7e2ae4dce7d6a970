namespace Utilities
{
    partial class frmPreferences
    {
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtProxyPassword;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtProxyURL;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtProxyUserName;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtServerURL;
        private System.Windows.Forms.GroupBox gbPassword;
        private System.Windows.Forms.GroupBox gbGeneral;
        private System.Windows.Forms.GroupBox gbCache;
        private System.Windows.Forms.Button btnClearCache;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSaveEmail;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboStartup;
        private System.Windows.Forms.Button btnConfigure;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.PictureBox picImage;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnRemovePhoto;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private System.Windows.Forms.Button btnUpLoad;
        private System.Windows.Forms.GroupBox grpNotifications;
        private System.Windows.Forms.Button btnConfigNotifications;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.Button btnViewConfigure;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button btnStampPassword;
        private System.Windows.Forms.GroupBox grpWrenchDrive;
        private System.Windows.Forms.Button btnCogigureWrenchDrive;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.Label lblWrenchDrive;
        private System.Windows.Forms.GroupBox grpbxProjectCorrConfig;
        private System.Windows.Forms.Label lblProjectCorrConfig;
        private System.Windows.Forms.PictureBox ptrbxProjectCorrConfig;
        private System.Windows.Forms.Button btnProjectCorrConfigure;
        private System.Windows.Forms.Panel panel1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPreferences));
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtProxyPassword = new System.Windows.Forms.TextBox();
            this.txtProxyURL = new System.Windows.Forms.TextBox();
            this.txtProxyUserName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtServerURL = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.gbPassword = new System.Windows.Forms.GroupBox();
            this.btnStampPassword = new System.Windows.Forms.Button();
            this.lblPassword = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.gbGeneral = new System.Windows.Forms.GroupBox();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnSaveEmail = new System.Windows.Forms.Button();
            this.gbCache = new System.Windows.Forms.GroupBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.btnClearCache = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboStartup = new System.Windows.Forms.ComboBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnRemovePhoto = new System.Windows.Forms.Button();
            this.btnUpLoad = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.picImage = new System.Windows.Forms.PictureBox();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.grpNotifications = new System.Windows.Forms.GroupBox();
            this.btnConfigNotifications = new System.Windows.Forms.Button();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.btnViewConfigure = new System.Windows.Forms.Button();
            this.grpWrenchDrive = new System.Windows.Forms.GroupBox();
            this.btnCogigureWrenchDrive = new System.Windows.Forms.Button();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.lblWrenchDrive = new System.Windows.Forms.Label();
            this.grpbxProjectCorrConfig = new System.Windows.Forms.GroupBox();
            this.lblProjectCorrConfig = new System.Windows.Forms.Label();
            this.ptrbxProjectCorrConfig = new System.Windows.Forms.PictureBox();
            this.btnProjectCorrConfigure = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.gbGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.gbCache.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picImage)).BeginInit();
            this.grpNotifications.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.grpWrenchDrive.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.grpbxProjectCorrConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ptrbxProjectCorrConfig)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtProxyPassword);
            this.groupBox2.Controls.Add(this.txtProxyURL);
            this.groupBox2.Controls.Add(this.txtProxyUserName);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label6);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // txtProxyPassword
            // 
            resources.ApplyResources(this.txtProxyPassword, "txtProxyPassword");
            this.txtProxyPassword.Name = "txtProxyPassword";
            // 
            // txtProxyURL
            // 
            resources.ApplyResources(this.txtProxyURL, "txtProxyURL");
            this.txtProxyURL.Name = "txtProxyURL";
            // 
            // txtProxyUserName
            // 
            resources.ApplyResources(this.txtProxyUserName, "txtProxyUserName");
            this.txtProxyUserName.Name = "txtProxyUserName";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtServerURL);
            this.groupBox1.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // txtServerURL
            // 
            resources.ApplyResources(this.txtServerURL, "txtServerURL");
            this.txtServerURL.Name = "txtServerURL";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // gbPassword
            // 
            this.gbPassword.Controls.Add(this.btnStampPassword);
            this.gbPassword.Controls.Add(this.lblPassword);
            this.gbPassword.Controls.Add(this.pictureBox2);
            this.gbPassword.Controls.Add(this.btnSave);
            resources.ApplyResources(this.gbPassword, "gbPassword");
            this.gbPassword.Name = "gbPassword";
            this.gbPassword.TabStop = false;
            // 
            // btnStampPassword
            // 
            resources.ApplyResources(this.btnStampPassword, "btnStampPassword");
            this.btnStampPassword.Name = "btnStampPassword";
            this.btnStampPassword.Click += new System.EventHandler(this.btnStampPassword_Click);
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // gbGeneral
            // 
            this.gbGeneral.Controls.Add(this.btnConfigure);
            this.gbGeneral.Controls.Add(this.pictureBox1);
            this.gbGeneral.Controls.Add(this.label3);
            resources.ApplyResources(this.gbGeneral, "gbGeneral");
            this.gbGeneral.Name = "gbGeneral";
            this.gbGeneral.TabStop = false;
            // 
            // btnConfigure
            // 
            resources.ApplyResources(this.btnConfigure, "btnConfigure");
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // btnSaveEmail
            // 
            resources.ApplyResources(this.btnSaveEmail, "btnSaveEmail");
            this.btnSaveEmail.Name = "btnSaveEmail";
            this.btnSaveEmail.Click += new System.EventHandler(this.btnSaveEmail_Click);
            // 
            // gbCache
            // 
            this.gbCache.Controls.Add(this.pictureBox3);
            this.gbCache.Controls.Add(this.btnClearCache);
            this.gbCache.Controls.Add(this.label2);
            resources.ApplyResources(this.gbCache, "gbCache");
            this.gbCache.Name = "gbCache";
            this.gbCache.TabStop = false;
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // btnClearCache
            // 
            resources.ApplyResources(this.btnClearCache, "btnClearCache");
            this.btnClearCache.Name = "btnClearCache";
            this.btnClearCache.UseVisualStyleBackColor = true;
            this.btnClearCache.Click += new System.EventHandler(this.btnClearCache_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.cboStartup);
            this.groupBox3.Controls.Add(this.pictureBox4);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cboStartup
            // 
            this.cboStartup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStartup.FormattingEnabled = true;
            this.cboStartup.Items.AddRange(new object[] {
            resources.GetString("cboStartup.Items"),
            resources.GetString("cboStartup.Items1"),
            resources.GetString("cboStartup.Items2"),
            resources.GetString("cboStartup.Items3"),
            resources.GetString("cboStartup.Items4"),
            resources.GetString("cboStartup.Items5"),
            resources.GetString("cboStartup.Items6")});
            resources.ApplyResources(this.cboStartup, "cboStartup");
            this.cboStartup.Name = "cboStartup";
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.label11.DoubleClick += new System.EventHandler(this.label11_DoubleClick);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnRemovePhoto);
            this.groupBox4.Controls.Add(this.btnUpLoad);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.picImage);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // btnRemovePhoto
            // 
            resources.ApplyResources(this.btnRemovePhoto, "btnRemovePhoto");
            this.btnRemovePhoto.Name = "btnRemovePhoto";
            this.toolTipController1.SetTitle(this.btnRemovePhoto, resources.GetString("btnRemovePhoto.Title"));
            this.btnRemovePhoto.UseVisualStyleBackColor = true;
            this.btnRemovePhoto.Click += new System.EventHandler(this.btnRemovePhoto_Click);
            // 
            // btnUpLoad
            // 
            resources.ApplyResources(this.btnUpLoad, "btnUpLoad");
            this.btnUpLoad.Name = "btnUpLoad";
            this.toolTipController1.SetTitle(this.btnUpLoad, resources.GetString("btnUpLoad.Title"));
            this.btnUpLoad.UseVisualStyleBackColor = true;
            this.btnUpLoad.Click += new System.EventHandler(this.btnUpLoad_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // picImage
            // 
            resources.ApplyResources(this.picImage, "picImage");
            this.picImage.Name = "picImage";
            this.picImage.TabStop = false;
            // 
            // grpNotifications
            // 
            this.grpNotifications.Controls.Add(this.btnConfigNotifications);
            this.grpNotifications.Controls.Add(this.pictureBox5);
            this.grpNotifications.Controls.Add(this.label9);
            resources.ApplyResources(this.grpNotifications, "grpNotifications");
            this.grpNotifications.Name = "grpNotifications";
            this.grpNotifications.TabStop = false;
            // 
            // btnConfigNotifications
            // 
            resources.ApplyResources(this.btnConfigNotifications, "btnConfigNotifications");
            this.btnConfigNotifications.Name = "btnConfigNotifications";
            this.btnConfigNotifications.Click += new System.EventHandler(this.btnConfigNotifications_Click);
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::Utilities.Properties.Resources.Acknowledge32x32;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Controls.Add(this.pictureBox6);
            this.groupBox6.Controls.Add(this.btnViewConfigure);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // pictureBox6
            // 
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // btnViewConfigure
            // 
            resources.ApplyResources(this.btnViewConfigure, "btnViewConfigure");
            this.btnViewConfigure.Name = "btnViewConfigure";
            this.btnViewConfigure.UseVisualStyleBackColor = true;
            this.btnViewConfigure.Click += new System.EventHandler(this.btnViewConfigure_Click);
            // 
            // grpWrenchDrive
            // 
            this.grpWrenchDrive.Controls.Add(this.btnCogigureWrenchDrive);
            this.grpWrenchDrive.Controls.Add(this.pictureBox7);
            this.grpWrenchDrive.Controls.Add(this.lblWrenchDrive);
            resources.ApplyResources(this.grpWrenchDrive, "grpWrenchDrive");
            this.grpWrenchDrive.Name = "grpWrenchDrive";
            this.grpWrenchDrive.TabStop = false;
            // 
            // btnCogigureWrenchDrive
            // 
            resources.ApplyResources(this.btnCogigureWrenchDrive, "btnCogigureWrenchDrive");
            this.btnCogigureWrenchDrive.Name = "btnCogigureWrenchDrive";
            this.btnCogigureWrenchDrive.Click += new System.EventHandler(this.btnCogigureWrenchDrive_Click);
            // 
            // pictureBox7
            // 
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            // 
            // lblWrenchDrive
            // 
            resources.ApplyResources(this.lblWrenchDrive, "lblWrenchDrive");
            this.lblWrenchDrive.Name = "lblWrenchDrive";
            // 
            // grpbxProjectCorrConfig
            // 
            this.grpbxProjectCorrConfig.Controls.Add(this.lblProjectCorrConfig);
            this.grpbxProjectCorrConfig.Controls.Add(this.ptrbxProjectCorrConfig);
            this.grpbxProjectCorrConfig.Controls.Add(this.btnProjectCorrConfigure);
            resources.ApplyResources(this.grpbxProjectCorrConfig, "grpbxProjectCorrConfig");
            this.grpbxProjectCorrConfig.Name = "grpbxProjectCorrConfig";
            this.grpbxProjectCorrConfig.TabStop = false;
            // 
            // lblProjectCorrConfig
            // 
            resources.ApplyResources(this.lblProjectCorrConfig, "lblProjectCorrConfig");
            this.lblProjectCorrConfig.Name = "lblProjectCorrConfig";
            // 
            // ptrbxProjectCorrConfig
            // 
            resources.ApplyResources(this.ptrbxProjectCorrConfig, "ptrbxProjectCorrConfig");
            this.ptrbxProjectCorrConfig.Name = "ptrbxProjectCorrConfig";
            this.ptrbxProjectCorrConfig.TabStop = false;
            // 
            // btnProjectCorrConfigure
            // 
            resources.ApplyResources(this.btnProjectCorrConfigure, "btnProjectCorrConfigure");
            this.btnProjectCorrConfigure.Name = "btnProjectCorrConfigure";
            this.btnProjectCorrConfigure.UseVisualStyleBackColor = true;
            this.btnProjectCorrConfigure.Click += new System.EventHandler(this.btnProjectCorrConfigure_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnSaveEmail);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // frmPreferences
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.grpbxProjectCorrConfig);
            this.Controls.Add(this.grpWrenchDrive);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.grpNotifications);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.gbCache);
            this.Controls.Add(this.gbGeneral);
            this.Controls.Add(this.gbPassword);
            this.Controls.Add(this.groupBox1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "frmPreferences";
            this.Activated += new System.EventHandler(this.frmPreferences_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmPreferences_FormClosing);
            this.Load += new System.EventHandler(this.frmPreferences_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPreferences_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmPreferences_KeyUp);
            this.Resize += new System.EventHandler(this.frmPreferences_Resize);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbPassword.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.gbGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.gbCache.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picImage)).EndInit();
            this.grpNotifications.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.groupBox6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.grpWrenchDrive.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.grpbxProjectCorrConfig.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ptrbxProjectCorrConfig)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

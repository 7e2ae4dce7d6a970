/*
 * Presents the sign-in dialog and, once the credentials pass, fills the shared Tools object with
 * the user's identity, server URLs, feature flags and menu visibility. On load it reads which
 * identifiers SYS_CONFIG accepts (login name, email, mobile) and fills the server list with
 * enabled servers. It then prefills the fields from the encrypted AUTHENTICATION entries of the
 * local XML config when remember-me was saved. The login button resolves the user's default
 * server, closes other forms and calls Login, which runs a fourteen-query batch and authenticates
 * through Tools.Login or the domain web API in WindowsLogin. Login then enforces password expiry
 * and writes the remember-me values back. The text boxes' Tag holds the value actually typed while
 * Text may show a gray placeholder, so the TextChanged handlers are detached whenever a
 * placeholder is written, and closing the form only hides it so one instance is reused.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Utilities
{
    //#################################################################################################
    public partial class frmLogin : Form
    {
        // Form level declarations 
        private string sErr;
        /// <summary>
        /// Result of the fourteen-statement batch in Login. Table N answers statement N, so the
        /// reads of tables 0, 2, 3, 5 to 13 throughout Login must stay aligned with the positions
        /// in p_asData.
        /// </summary>
        private System.Data.DataSet oDs;
        /// <summary>
        /// Shared Tools instance handed in by reference through the constructor. Every query,
        /// message, error log and the session state written after a successful login go through it.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// Reset to 0 at the start of each login batch and set to 1 only after the user row, the
        /// server and the configuration tables have been read and copied; exposed through
        /// LoginStatus.
        /// </summary>
        private int iLoginStatus = 0;
        /// <summary>
        /// Reset to 0 at the start of each login batch; in this form only the OutboxPending
        /// property otherwise writes it.
        /// </summary>
        private int iOutboxPending = 0;
        /// <summary>
        /// When 1, the config file folder comes from the registry through GetRegistryPath instead
        /// of the startup folder. GetRememberMe, Login and the network radio handler all resolve
        /// the path this way.
        /// </summary>
        private int isCalledFromPlugIn = 0;
        /// <summary>
        /// Consulted only when isCalledFromPlugIn is also 1; then sPlugInConfigpath replaces the
        /// computed config path entirely.
        /// </summary>
        private int isCalledFromPlugInOutlook = 0;
        /// <summary>
        /// Full config file path used instead of the computed one when both plug-in flags are 1. No
        /// separator or file name is appended to it.
        /// </summary>
        private string sPlugInConfigpath = string.Empty;
        /// <summary>
        /// Set from SYS_CONFIG.ALLOW_SEL_CONNECTION by GetControlSettingData; it becomes 0 when the
        /// value does not parse or the query throws.
        /// </summary>
        private int iPublicIpStatus = 0;
        /// <summary>
        /// Decrypted remembered password copied by GetRememberMe. txtLogin_TextChanged clears it
        /// together with bPwdSaved, so editing the name forgets it.
        /// </summary>
        private string sPwdSaved = "";
        private bool bPwdSaved = false;
        /// <summary>
        /// Encrypted form of the typed password (txtPWD.Tag) produced in Login. Spwd copies it only
        /// when encryption returns 1, while the Tools login and the identity and policy dialogs
        /// receive sPwdEncrypted.
        /// </summary>
        private string Spwd = string.Empty;
        private string sPwdEncrypted = string.Empty;
        /// <summary>
        /// Windows account name given to the second constructor. When non-empty, btnLogin_Click
        /// refuses any other login name, comparing upper-cased text, so "abc" and "ABC" both pass
        /// for "Abc".
        /// </summary>
        private string sWindLoginedUser = string.Empty;
        /// <summary>
        /// Server URL in effect before the last network radio switch; after a failed login, Login
        /// writes it back to oTools.ServerURL and reinitialises Tools. Each switch overwrites it,
        /// so after two switches it holds the URL set by the first.
        /// </summary>
        private string sOriginal_Server_URL = "";
        /// <summary>
        /// When 1, Login copies name, password and server from its arguments into the controls and
        /// marks the session as LDAP. btnLogin_Click sets it back to 0 so button logins read the
        /// controls.
        /// </summary>
        private int iAutoLogin = 0;
        private DataSet oDsView = new DataSet();
        /// <summary>
        /// Server list from Tools.GetServerList with disabled rows removed by SearchServer. The
        /// combo binds to the first table's DefaultView, whose RowFilter narrows it to a single
        /// server for users allowed only their default server.
        /// </summary>
        private DataSet oDsServers = new DataSet();
        private bool  bPwdBlank = false;

        /// <summary>
        /// 1 when SYS_CONFIG allows signing in with the external mail address. Together with
        /// iAllowLoginWithMobile it picks the WHERE clause of every user lookup and the placeholder
        /// wording; both stay 0 if GetLoginDisplay cannot read them.
        /// </summary>
        private int iAllowLoginWithEmailId = 0;
        private int iAllowLoginWithMobile = 0;
        /// <summary>
        /// Receives the SYS_CONFIG row that GetLoginDisplay reads the two sign-in flags from.
        /// </summary>
        private DataSet oDsUserDetails = new DataSet();

        /// <summary>
        /// Raised by frmLogin_Load once the remembered values are in place, before localisation and
        /// the add-in call; skipped when nothing is subscribed.
        /// </summary>
        public event CloseSplashScreen evtCloseSplash;
        public delegate void CloseSplashScreen();
        /// <summary>
        /// Exposes iAutoLogin so a caller can set it to 1 before calling Login with explicit
        /// credentials.
        /// </summary>
        public int AutoLogin
        {
            get
            {
                return iAutoLogin;
            }
            set
            {
                iAutoLogin = value;
            }
        }

        //################################################################
        public Shared.Tools ToolsClass //Need this to access the ToolClass from the Forms isntance
        {
            get
            {
                return oTools;
            }
            set
            {
                oTools = value;
            }
        }

        //################################################################
        public int LoginStatus //Need this to access the Login status from the Forms isntance
        {
            get
            {
                return iLoginStatus;
            }
            set
            {
                iLoginStatus = value;
            }
        }
        //################################################################
        public int OutboxPending //This property will be used to determine the count of outbox pending messages.
        {
            get
            {
                return iOutboxPending;
            }
            set
            {
                iOutboxPending = value;
            }
        }

        public int IsCalledFromPlugInOutlook //This property will be used to check from where this from is called.
        {
            get
            {
                return isCalledFromPlugInOutlook;
            }
            set
            {
                isCalledFromPlugInOutlook = value;
            }
        }
        public string PlugInConfigpath
        {
            get
            {
                return sPlugInConfigpath;
            }
            set
            {
                sPlugInConfigpath = value;
            }
        }

        //################################################################
        public int IsCalledFromPlugIn
        {
            get
            {
                return isCalledFromPlugIn;
            }
            set
            {
                isCalledFromPlugIn = value;
            }
        }

        //################################################################
        public frmLogin(ref Shared.Tools roTools)
        {
            InitializeComponent();
            // Tools must be assigned before LoadLoginImage, which builds the image path from
            // oTools.ApplicationPath. Setting TransparencyKey to the back color makes pixels of
            // that color see-through on this borderless form.
            oTools = roTools;
             LoadLoginImage();
            TransparencyKey = this.BackColor; 
        }

        //###############################################################
        public frmLogin(ref Shared.Tools roTools, string sWindLoginName)
        {
            InitializeComponent();
            oTools = roTools;
            // Recorded before the image is loaded; btnLogin_Click later insists the typed name
            // equals this account.
            sWindLoginedUser = sWindLoginName;
            LoadLoginImage();
            TransparencyKey = this.BackColor;
        }

        //#################################################################
        private void frmLogin_Load(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            int iRet = -1;
            string sLk = "";
            DataSet oDsTemp = new DataSet();
            string[] p_aQuery = new string[1];
            DataRow[] dr = null;
            // Order matters: GetLoginDisplay must set the email and mobile flags before
            // GetRememberMe paints the placeholders, and SearchServer must fill oDsServers before
            // GetRememberMe binds the combo to its first table. Exceptions in the try block below
            // are swallowed, so a failed localisation or add-in call still leaves the form usable.
            GetLoginDisplay();
            SearchServer();
            GetControlSettingData();

            GetRememberMe();
            if (evtCloseSplash != null)
                evtCloseSplash();

            try
            {
                // A non-empty Tag means GetRememberMe put a real name in the box, so the whole
                // name is selected for overtyping; otherwise the caret is put at the start of the
                // placeholder.
                if (txtLogin.Tag != null && txtLogin.Tag.ToString().Length > 0)
                {
                    txtLogin.Focus();
                    txtLogin.SelectAll();
                }
                this.Text = "Login - " + oTools.ApplicationName;

                if (txtLogin.Tag == null || txtLogin.Tag.ToString().Length == 0)
                {
                    txtLogin.Focus();
                    txtLogin.SelectionStart = 0;
                    txtLogin.SelectionLength = 0;
                }
                // With no remembered name, a single enabled server is preselected; with two or
                // more, nothing is selected and the user must choose. SearchServer already deleted
                // disabled rows, so the DISABLED = 0 filter only confirms what remains.
                if (txtLogin.Tag == null || txtLogin.Tag.ToString().Trim().Length == 0)
                {
                    if (oDsServers != null && oDsServers.Tables.Count > 0 && oDsServers.Tables[0].Rows.Count > 0)
                    {
                        dr = oDsServers.Tables[0].Select("DISABLED = 0");
                        if (dr != null && dr.Length == 1)
                        {
                            cboServers.ForeColor = Color.Black;
                            cboServers.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                            // SelectedValue and Tag are set together because Login, GetServer and
                            // WindowsLogin read the server id from Tag, not from the selection.
                            cboServers.SelectedValue = dr[0]["SERVER_ID"].ToString().Trim();
                            cboServers.Tag = dr[0]["SERVER_ID"].ToString().Trim();
                        }
                    }
                }


                // Database labels are applied first and CustomiseUI afterwards, so its changes
                // override the localised text.
                oTools.Localize(this, Shared.Enumerators.FormID.frmLogin);//Loading the lables from DB for localization
                Localise();

                #region "csAddin"
                //CSADD-IN CALL
                Shared.CWEIManager oWEIManager;
                Object oParam;
                string sFilterAndParams;

                // Hands the add-in manager this form, the running module's name and the form's
                // name; the return code is stored but not checked.
                oWEIManager = new Shared.CWEIManager(ref oTools);
                oParam = this;
                sFilterAndParams = "";
                iRet = oWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oParam, ref sFilterAndParams);

                #endregion "WEI FOR ADD-IN"
            }
            catch
            {
            }

            // Clears the status text and writes the idle message once loading ends, whatever
            // happened in the try block.
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            oTools.Msg("Login...");
        }
        //#################################################################
        private void GetControlSettingData()
        {
            int iRet = -1;
            string sLk = "";
            DataSet oDsTemp = new DataSet();
            string[] p_aQuery = new string[1];

            try
            {
                // An empty result leaves iPublicIpStatus unchanged; an unparsable value sets it to
                // 0 because TryParse writes its out argument even on failure.
                p_aQuery[0] = "*, SELECT ALLOW_SEL_CONNECTION FROM SYS_CONFIG";
                iRet = oTools.GetData(oTools.Native, p_aQuery, ref oDsTemp, ref sLk);
                if (oDsTemp != null && oDsTemp.Tables.Count > 0 && oDsTemp.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsTemp.Tables[0].Rows[0]["ALLOW_SEL_CONNECTION"].ToString(), out iPublicIpStatus);
                }
            }
            catch (Exception)
            {
                iPublicIpStatus = 0;
            }
        }
        //#################################################################
        private void Localise()
        {
            Shared.CGuiApi oGuiApi = new Shared.CGuiApi();
            Form oForm = null;
            string sErr = string.Empty;
            try
            {
                oForm = this;
                // Runs CustomiseUI with this assembly's simple name and the form; the result and
                // any exception are ignored, so loading continues either way.
                if (oGuiApi.CustomiseUI(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ref oForm, ref sErr) != 1)
                    return;

            }
            catch
            {
            }
        }
        //#################################################################
        private void btnLogin_Click(System.Object sender, System.EventArgs e)
        {
            int iRet = -1;
            string sRetString = string.Empty;
            string sLoginName = string.Empty;
            string sMail = string.Empty;
            // GetServer(true) runs first so cboServers.Tag holds the user's server before Login
            // reads it. The empty strings passed to Login are not used as credentials, because
            // iAutoLogin is forced to 0 and Login then reads the controls.
            GetServer(true);
            iAutoLogin = 0;

            // Only applies when the form was built with a Windows account name; the warning
            // appends that name to message M_2536 and the attempt stops.
            if (sWindLoginedUser.Length > 0)
            {
                if (txtLogin.Text.ToUpper() != sWindLoginedUser.ToUpper())
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2536") + sWindLoginedUser + "' to view the alerts.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            oTools.DiagStart();
            oTools.Msg("Initilizing...");
            Cursor.Current = Cursors.WaitCursor;
            // Other forms are disposed before authentication begins, whatever the outcome of the
            // login.
            CloseAllForms();

            iRet = Login(sLoginName, sMail, sRetString, ref sErr);

            //Keep outside the login -  Error in account
            try
            {
                // GetMappingMaster runs only after a successful login and in its own try, so its
                // failure cannot change the result Login already returned.
                if (iRet == 1)
                {
                     oTools.GetMappingMaster(oTools);
                }
            }
            catch
            {

            }
            oTools.Msg();
            // Reset after every attempt, successful or not.
            oTools.LoginSessionExpired = 0;
            Cursor.Current = Cursors.Default;
        }

        //#################################################################
        private void CloseAllForms()
        {
            try
            {
                // Disposes every open form except the five named ones. Disposing removes the form
                // from Application.OpenForms, so i-- keeps the index on the next form: with
                // frmMain, A and B open, disposing A at index 1 leaves frmMain and B, and the loop
                // tests index 1 again, reaching B.
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    if (Application.OpenForms[i].Name != "frmMain" && Application.OpenForms[i].Name != "frmSplash" && Application.OpenForms[i].Name != "frmLogin" && Application.OpenForms[i].Name != "frmWrenchExplorer" && Application.OpenForms[i].Name != "DownloadUploadFile")
                    {
                        try
                        {
                            Application.OpenForms[i].Dispose();
                            i--;
                        }
                        catch (Exception oX) { }
                    }
                }
            }
            catch (Exception oE)
            {
                oTools.ErrorLog(oE.ToString(), oE.Message,"CloseAllForms - Main Error", this.Name, "Utilities");
            }
        }


        /// <summary>
        /// Hides rather than closes, so the same instance can be shown again with its fields
        /// intact.
        /// </summary>
        private void btnClose_Click(System.Object sender, System.EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Every close request is cancelled and turned into Hide, so the this.Close() calls inside
        /// Login also only hide the form.
        /// </summary>
        private void frmLogin_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                e.Cancel = true;
                this.Hide();
            }
            catch (Exception oE)
            {
                try
                {
                    oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Enter in the name box starts a login and Escape hides the form, the same as pressing the
        /// two buttons.
        /// </summary>
        private void txtLogin_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    btnLogin_Click(sender, e);
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    btnClose_Click(sender, e);
                }
            }
            catch (Exception oE)
            {
                try
                {
                    oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        private void txtPWD_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    btnLogin_Click(sender, e);
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    btnClose_Click(sender, e);
                }
            }
            catch (Exception oE)
            {
                try
                {
                    oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Opens the server search dialog through SelectServer.
        /// </summary>
        private void llblSelectServer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectServer();
        }

        private void frmLogin_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Escape)
                {
                    btnClose_Click(sender, e);
                }
            }
            catch (Exception oE)
            {
                try
                {
                    oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        private void frmLogin_Activated(object sender, EventArgs e)
        {
        }

        private void btnLogin_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Escape)
            {
                btnClose_Click(sender, e);
            }
        }

        //#################################################################
        private void GetRememberMe()
        {
            int p_iRet = -1;
            string p_sError = "";
            string p_sPath = "";
            string p_sKey = "";
            string p_sEncName = "";
            string p_sEncPassword = "";
            string sEncServName = "";
            string p_sEncServerId = "";
            string p_sEncsEnabled = "";
            string sDecName = "";
            string sDecPwd = "";
            string sDecServName = "";
            string sDecServId = "";
            string sEncPublicIp = "";
            string sDecPublicIp = "";
            string[] p_aQuery = new string[1];

            try
            {
                // Prefills name, password and server from the encrypted AUTHENTICATION entries of
                // the config file. A missing file returns before anything is changed; otherwise
                // the three placeholders are painted first, then the method stops unless
                // REMEMBER_ME decrypts to YES. Every failure, including a missing server table, is
                // swallowed and leaves whatever state was reached.
                p_sPath = Application.StartupPath;

                if (isCalledFromPlugIn == 1)
                {
                    p_iRet = GetRegistryPath(ref p_sPath, ref p_sError);
                    if (p_iRet != 1)
                        throw new Exception(p_sError);
                }

                // An empty path throws on this index, and the outer catch ends the method
                // silently.
                if (!p_sPath[p_sPath.Length - 1].ToString().Equals("\\"))
                {
                    p_sPath += "\\";
                }

                p_sPath += "WrenchConfig.xml";

                // With both plug-in flags set, the externally supplied full path wins over the
                // computed one.
                if (isCalledFromPlugIn == 1)
                {
                    //For support Integration with Outlook Startup AddIn 
                    if (isCalledFromPlugInOutlook == 1)
                    {
                        p_sPath = sPlugInConfigpath;
                    }
                }

                // No config file means nothing is prefilled and the designer's initial state
                // stays.
                if (!System.IO.File.Exists(p_sPath))
                {
                    return;
                }

                try
                {
                    try
                    {
                        // Detached so writing the placeholder does not copy it into Tag, where it
                        // would look like a typed value. The finally block re-attaches both
                        // handlers even if painting fails.
                        txtLogin.TextChanged -= new EventHandler(txtLogin_TextChanged);

                        txtLogin.Font = new Font("Tahoma", 8F, FontStyle.Italic);
                        txtLogin.ForeColor = Color.Gray;
                        // The placeholder names only the identifiers SYS_CONFIG allows; with both
                        // flags 1 it lists all three.
                        if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                            txtLogin.Text = "Login Name/ Email Address/ Mobile Number";
                        else if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 0)
                            txtLogin.Text = "Login Name/ Email Address";
                        else if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 1)
                            txtLogin.Text = "Login Name/ Mobile Number";
                        else if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 0)
                            txtLogin.Text = "Login Name";

                        // Code for Password Text 
                        txtPWD.TextChanged -= new EventHandler(txtPWD_TextChanged);

                        txtPWD.Font = new Font("Tahoma", 8F, FontStyle.Italic);
                        // Clearing PasswordChar and UseSystemPasswordChar lets the placeholder
                        // word show instead of mask characters.
                        txtPWD.PasswordChar = '\0';
                        txtPWD.UseSystemPasswordChar = false;
                        txtPWD.ForeColor = Color.Gray;
                        txtPWD.Text = "Password";

                        cboServers.Font = new Font("Tahoma", 8F, FontStyle.Italic);
                        cboServers.ForeColor = Color.Gray;
                        cboServers.Text = "Server";
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    txtPWD.TextChanged += new EventHandler(txtPWD_TextChanged);
                    txtLogin.TextChanged += new EventHandler(txtLogin_TextChanged);
                }

                // REMEMBER_ME is decrypted, trimmed, upper-cased and stripped of NUL characters
                // before the comparison. Trim does not remove NULs, so a value that decrypts to
                // "yes" followed by NULs matches YES only after the Replace.
                p_iRet = Shared.Manager.ReadData("AUTHENTICATION", "REMEMBER_ME", ref p_sKey, p_sPath, ref p_sError);
                p_iRet = Shared.Cryptography.Decrypt_String(p_sKey, ref p_sEncsEnabled, ref p_sError);
                p_sEncsEnabled = p_sEncsEnabled.Trim().ToUpper();
                p_sEncsEnabled = p_sEncsEnabled.Replace("\0", "");
                if (!p_sEncsEnabled.Equals("YES"))
                {
                    chkRemember.Checked = false;
                    return;
                }

                // The five entries are read and decrypted without checking return codes; the
                // Length tests below decide which fields are filled.
                p_iRet = Shared.Manager.ReadData("AUTHENTICATION", "LOGIN_NAME", ref p_sEncName, p_sPath, ref p_sError);
                p_iRet = Shared.Manager.ReadData("AUTHENTICATION", "PASSWORD", ref p_sEncPassword, p_sPath, ref p_sError);
                p_iRet = Shared.Manager.ReadData("AUTHENTICATION", "SERVER_ID", ref p_sEncServerId, p_sPath, ref p_sError);
                p_iRet = Shared.Manager.ReadData("AUTHENTICATION", "SERVER_NAME", ref sEncServName, p_sPath, ref p_sError);
                p_iRet = Shared.Manager.ReadData("AUTHENTICATION", "PUBLIC_NW", ref sEncPublicIp, p_sPath, ref p_sError);

                p_iRet = Shared.Cryptography.Decrypt_String(p_sEncName, ref sDecName, ref p_sError);
                p_iRet = Shared.Cryptography.Decrypt_String(p_sEncPassword, ref sDecPwd, ref p_sError);
                p_iRet = Shared.Cryptography.Decrypt_String(p_sEncServerId, ref sDecServId, ref p_sError);
                p_iRet = Shared.Cryptography.Decrypt_String(sEncServName, ref sDecServName, ref p_sError);
                p_iRet = Shared.Cryptography.Decrypt_String(sEncPublicIp, ref sDecPublicIp, ref p_sError);

                // NUL characters are removed from each decrypted value so the Length tests and the
                // server id see only the real text.
                sDecName = sDecName.Replace("\0", "");
                sDecPwd = sDecPwd.Replace("\0", "");
                sDecServId = sDecServId.Replace("\0", "");
                sDecServName = sDecServName.Replace("\0", "");
                sDecPublicIp = sDecPublicIp.Replace("\0", "");

                string sServerId = string.Empty;
                // With a remembered name, the user's default server and LOG_ON_DEF_SVR_ONLY are
                // looked up. When that flag is 1, the combo view is filtered to the remembered
                // server id so it is the only choice offered.
                if (sDecName.Length > 0)
                {
                    p_aQuery = new string[1];
                    p_aQuery[0] = "*,SELECT DEFAULT_SERVER_ID,SERVER_DESC,LOG_ON_DEF_SVR_ONLY FROM USER_MSTR UM INNER JOIN SERVER_MST SM ON SM.SERVER_ID=UM.DEFAULT_SERVER_ID WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sDecName) + "' ";
                    DataSet ds = new DataSet();
                    p_iRet = oTools.GetData(oTools.Native, p_aQuery, ref ds, ref p_sError);
                    if (p_iRet ==1)
                    {
                        if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
                        {
                            cboServers.ForeColor = Color.Black;
                            cboServers.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                            if (oTools.ConvertToInt(ds.Tables[0].Rows[0]["LOG_ON_DEF_SVR_ONLY"].ToString()) == 1)
                            {
                                oDsServers.Tables[0].DefaultView.RowFilter = "SERVER_ID = " + sDecServId;
                                sServerId = sDecServId;
                            }
                            else if (!p_sEncsEnabled.Equals("YES"))
                            {
                                sDecServId = ds.Tables[0].Rows[0]["DEFAULT_SERVER_ID"].ToString();
                                sDecServName = ds.Tables[0].Rows[0]["SERVER_DESC"].ToString();
                            }                           
                        }
                    }

                    // Tag is blanked before Text is set. Setting Text fires txtLogin_TextChanged,
                    // which copies the name into Tag and resets the password box, so the password
                    // has to be filled after the name.
                    txtLogin.Text = "";
                    txtLogin.Tag = "";
                    txtLogin.ForeColor = Color.Black;
                    txtLogin.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                    txtLogin.Text = sDecName;
                }
                if (sDecPwd.Length > 0)
                {
                    // Setting Text fires txtPWD_TextChanged, which copies the remembered password
                    // into Tag, where Login reads it.
                    txtPWD.Text = "";
                    txtPWD.Tag = "";
                    txtPWD.PasswordChar = '*';
                    txtPWD.UseSystemPasswordChar = true;
                    txtPWD.ForeColor = Color.Black;
                    txtPWD.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                    txtPWD.Text = sDecPwd;
                }
                // Recorded even when the remembered password is empty.
                sPwdSaved = sDecPwd;
                bPwdSaved = true;
                // The combo is rebound to the possibly filtered view. sServerId is only set for a
                // user restricted to the default server; otherwise the remembered id is selected.
                if (sDecServId.Length > 0)
                {
                    cboServers.ForeColor = Color.Black;
                    cboServers.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                    cboServers.DisplayMember = "SERVER_DESC";
                    cboServers.ValueMember = "SERVER_ID";
                    cboServers.DataSource = oDsServers.Tables[0].DefaultView;
                    if (sServerId.Trim().Length > 0)
                    {
                        cboServers.SelectedValue = sServerId;
                        cboServers.Tag = sServerId;
                    }
                    else
                    {
                        cboServers.SelectedValue = sDecServId;
                        cboServers.Tag = sDecServId;
                    }
                }
                else
                {
                    // Without a remembered server, the selection and the Tag are cleared, so Login
                    // will ask for a server.
                    cboServers.SelectedValue = -1;
                    cboServers.Tag = null;
                }

                chkRemember.Checked = true;
            }
            catch
            {
            }
        }

        //################################################################
        public Int32 Login(string sloginName, string sPassword, string sServerId, ref string sErr)
        {
            // Authenticates and, on success, copies the user's session into oTools. It returns 1
            // on success; early exits show a message, focus the name box and return the failing
            // step's code. In manual mode the name, password and server come from txtLogin.Text,
            // txtPWD.Tag and cboServers.Tag rather than the arguments. Exceptions inside the main
            // batch are shown and logged instead of thrown.
            int iRet = -1;
            long ilogID = 0;
            string sWindNT = "";
            string sPath = "";

            string[] p_aQuery = new string[1];
            string[] p_asData = new string[13];

            string sSPwd = string.Empty;

            string sWindUser = string.Empty;
            string sWindPwd = string.Empty;
            string sServerName = string.Empty;
            string sDt = string.Empty;

            int iIsVipUSer = 0;
            string sEncLoginName = string.Empty;
            string sEncPassword = string.Empty;
            string sEncServerName = string.Empty;
            string sEncServerId = string.Empty;
            string sWindowsDomain = string.Empty;
            oTools.bAdminGroupUser = false;
            oTools.bExplorerLoded = false;
            bool bPwdExpWarnAccepted = false;

            //Password saved with \0. case ,when password is saved and used again
            sPassword = sPassword.Replace("\0", "");

            //Title of the window should be available even if the alert messages pop up
            oTools.ApplicationName = "Wrench Enterprise";

            // Without the server date nothing else runs: a message is shown and GetDate's code is
            // returned.
            iRet = oTools.GetDate(ref sDt, ref sErr);
            if (iRet != 1)
            {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_6009"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtLogin.Focus();
            }
            else
            {
                // The server date is rewritten as a fixed en-US yyyy/MM/dd HH:mm string, which the
                // password-expiry check later parses back.
                try
                {
                    //This will fetch the date using current date time format in the system
                    sDt = System.Convert.ToDateTime(sDt).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch (Exception ex)
                {
                    sErr = "Date format which configured in the system is invalid";
                    // This throw is outside the try that starts further down, so it leaves Login
                    // and reaches the caller.
                    throw new Exception(sErr);
                }

                // Arguments are copied into the controls in this order because setting
                // txtLogin.Text clears the password box through txtLogin_TextChanged, and setting
                // txtPWD.Text afterwards fills txtPWD.Tag. The session is then marked LDAP with
                // the current Windows user name.
                if (iAutoLogin == 1)
                {
                    txtLogin.Text = sloginName;
                    txtPWD.Text = sPassword;
                    cboServers.Tag = sServerId;
                    oTools.LDAPAuthentication = true;
                    oTools.LDAPDomainUser = Environment.UserName;
                }
                else if (iAutoLogin == 0)
                {
                    #region"For Authentication with Login_Name /password"
                    // Pipe characters are removed from the name before any check or query uses it.
                    txtLogin.Text = txtLogin.Text.ToString().Replace("|", "");
                    if (txtLogin.Text.ToString().Trim().Equals(""))
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_2504"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtLogin.Focus();
                        return iRet;
                    }

                    // AuthenticationType 0 accepts plain login names only, so a name containing @
                    // or a backslash is rejected.
                    if (oTools.AuthenticationType == 0)
                    {
                        if (txtLogin.Text.ToString().Trim().Contains("@") || txtLogin.Text.ToString().Trim().Contains("\\"))
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_1907"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            txtLogin.Focus();
                            return iRet;
                        }
                    }
                    #endregion
                    else if (oTools.AuthenticationType == 1)
                    {
                        if (!txtLogin.Text.ToString().Trim().Contains("@") && !txtLogin.Text.ToString().Trim().Contains("\\"))
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_1904"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            txtLogin.Focus();
                            return iRet;
                        }
                        else
                        {
                            if (txtPWD.Text.ToString().Trim().Equals(""))
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_2524"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                txtPWD.Focus();
                                txtLogin.Focus();
                                return iRet;
                            }

                            sWindNT = txtLogin.Text;
                            sWindowsDomain = txtLogin.Text;
                            // The real typed password lives in Tag; Text may still hold the
                            // placeholder.
                            sWindPwd = txtPWD.Tag.ToString();
                            iRet = WindowsLogin();
                            // Only -1 stops the login here. A code that is neither -1 nor 1 skips
                            // validation and continues to the server checks.
                            if (iRet == -1)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_3979"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                txtLogin.Focus();
                                return iRet;
                            }
                            else if (iRet == 1)
                            {
                                //To get the username and domain Name
                                sWindUser = sWindowsDomain;

                                oTools.LDAPAuthentication = true;
                                iRet = oTools.ValidateAuthentication(ref sWindowsDomain, ref sServerId, ref sPassword, ref sErr);
                                if (iRet == -1 || iRet == 0)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_1906"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    txtLogin.Focus();
                                    return iRet;
                                }
                                else if (iRet == 1)
                                {
                                    // The validated account and password replace what was typed;
                                    // the returned server id is used only when no server was
                                    // chosen.
                                    oTools.LDAPDomainUser = sWindUser;
                                    txtLogin.Text = sWindowsDomain;
                                    txtPWD.Text = sPassword;
                                    txtPWD.Tag = sPassword;
                                    if (cboServers.Tag == null)
                                        cboServers.Tag = sServerId;
                                }
                            }
                        }
                    }
                    else if (oTools.AuthenticationType == 2)
                    {
                        //Allow to login with EMail-Id or Login_Name/Mobile No./Login_Name

                        if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                        {
                            // With both email and mobile sign-in allowed, a value matching none of
                            // the found user's LOGIN_NAME, MOBILE or EXT_MAIL_ID, yet containing @
                            // or a backslash, is handled as a domain account like type 1. Known
                            // users fall through to the database check with the LDAP flag left as
                            // it was.
                            string sLName = string.Empty;
                            string sMobNo = string.Empty;
                            string sEml = string.Empty;
                            GetLoginName(ref sLName, ref sMobNo, ref sEml);

                            if (sLName != txtLogin.Text.ToString().Trim() && sMobNo != txtLogin.Text.ToString().Trim() && sEml != txtLogin.Text.ToString().Trim())
                            {
                                if (txtLogin.Text.ToString().Trim().Contains("@") || txtLogin.Text.ToString().Trim().Contains("\\"))
                                {
                                    if (txtPWD.Text.ToString().Trim().Equals(""))
                                    {
                                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_2524"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        txtPWD.Focus();
                                        txtLogin.Focus();
                                        return iRet;
                                    }

                                    sWindNT = txtLogin.Text;
                                    sWindowsDomain = txtLogin.Text;
                                    sWindPwd = txtPWD.Tag.ToString();
                                    iRet = WindowsLogin();
                                    // Unlike type 1, a failed WindowsLogin here shows no message
                                    // of its own and the flow continues to the server checks.
                                    if (iRet == 1)
                                    {
                                        //To get the username and domain Name
                                        sWindUser = sWindowsDomain;

                                        oTools.LDAPAuthentication = true;
                                        iRet = oTools.ValidateAuthentication(ref sWindowsDomain, ref sServerId, ref sPassword, ref sErr);
                                        if (iRet == -1 || iRet == 0)
                                        {
                                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_1906"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                            txtLogin.Focus();
                                            return iRet;
                                        }
                                        else if (iRet == 1)
                                        {
                                            oTools.LDAPDomainUser = sWindUser;
                                            txtLogin.Text = sWindowsDomain;
                                            txtPWD.Text = sPassword;
                                            txtPWD.Tag = sPassword;
                                            if (cboServers.Tag == null)
                                                cboServers.Tag = sServerId;
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            // Any other mix of the two sign-in flags turns LDAP off for type 2.
                            oTools.LDAPAuthentication = false;
                        }
                    }

                    // A missing server stops the login. Tag is set to an empty string first so
                    // later ToString calls on it cannot meet null.
                    if (cboServers.Tag == null)
                    {
                        cboServers.Tag = string.Empty;
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_2636"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtLogin.Focus();
                        return iRet; 
                    }
                    if (cboServers.Tag.ToString().Trim().Equals(""))
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_2636"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtLogin.Focus();
                        return iRet;
                    }
                }
                try
                {
                    // Reset before the batch so a failure below leaves the form reporting no login
                    // and no pending outbox.
                    iRet = -1;
                    iLoginStatus = 0;
                    iOutboxPending = 0;
                    sErr = "";
                    // Fourteen statements go to one GetData call, each prefixed with "*,". The
                    // code reads table N for statement N, and statement 4 returns no rows but
                    // keeps tables 5 to 13 at their positions.
                    p_asData = new string[14];
                    
                    p_asData[0] = "*, SELECT LOGIN_ID,USER_ID,LOGIN_NAME, PASSWORD,TEMP_PASSWORD, USER_NAME, VALID_FROM, VALID_TO, USERDISABLED,ENABLE_PROJ_SECURITY,SHOW_PROJ_INDEPENDENT_DOCS,MAIL_INTERVEL,IS_VIP_USER,ORIGIN_CODE,PWD_LAST_EDITED_ON ,SHOW_PERSONAL_FOLDER_ONLY,SHOW_WRENCH_ENTERPRISE,SHOW_PERSONAL_FOLDER,SHOW_WS\t,SHOW_TRANSMITTAL,SHOW_DOC_SEARCH ,SHOW_PART_SEARCH,SHOW_BOM_SEARCH,SHOW_DASH_BOARD\t,SHOW_CUSTOM_REPORT , SHOW_CONTROL_PANEL , SHOW_GENEALOGY , SHOW_UTILITIES  FROM USER_MSTR WHERE ";

                    // The same four-way WHERE clause is built for tables 0, 8 and 9. With neither
                    // flag only LOGIN_NAME matches; with one flag, that column or LOGIN_NAME; with
                    // both, any of the three. Only the first returned row is used later.
                    if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 0)
                        p_asData[0] = p_asData[0] + " LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 0)
                        p_asData[0] = p_asData[0] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 1)
                        p_asData[0] = p_asData[0] + " MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                        p_asData[0] = p_asData[0] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";

                    p_asData[1] = "*, SELECT MAX(LOG_ID) AS MAX_LOG_ID FROM USER_LOG";
                    p_asData[2] = "*, SELECT TASK_SECURITY,ENABLE_ERR_LOG,DISABLE_PRINT_SCREEN,LIC_MODE,IS_STRONG_PWD  FROM SYS_CONFIG";
                    // Table 3 counts the chosen server among the enabled ones; a result of "0"
                    // later stops the login.
                    p_asData[3] = "*, SELECT COUNT(SERVER_ID) FROM SERVER_MST WHERE SERVER_ID=" + cboServers.Tag?.ToString() + " AND DISABLED=0";
                    p_asData[4] = "*,SELECT 1  WHERE 1=2"; // Set dummy query
                    p_asData[5] = "*,SELECT SERVER_DESC,SERVER_URL,EXT_SERVER_URL,WEB_API_SERVER_URL,WEB_API_SERVER_EXTERNAL_URL,INTERNAL_ATOM_URL,EXTERNAL_ATOM_URL FROM SERVER_MST WHERE SERVER_ID = " + cboServers.Tag?.ToString();
                    p_asData[6] = "*,SELECT ENABLE_PUBLISHING,SHOW_UPLOAD_MANAGER FROM CONFIG_DOC";
                    p_asData[7] = "*, SELECT ORG_KEY FROM ORG_STRUCTURE";
                    p_asData[8] = "*, SELECT SHOW_PERSONAL_FOLDER_ONLY FROM USER_MSTR WHERE ";
                    if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 0)
                        p_asData[8] = p_asData[8] + " LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 0)
                        p_asData[8] = p_asData[8] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 1)
                        p_asData[8] = p_asData[8] + " MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                        p_asData[8] = p_asData[8] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";

                    p_asData[9] = "*, SELECT PLANT_ID FROM USER_PLANTS INNER JOIN USER_MSTR ON USER_MSTR.LOGIN_NAME=USER_PLANTS.LOGIN_NAME WHERE ";
                    if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 0)
                        p_asData[9] = p_asData[9] + " USER_MSTR.LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 0)
                        p_asData[9] = p_asData[9] + " USER_MSTR.EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR USER_MSTR.LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 1)
                        p_asData[9] = p_asData[9] + " USER_MSTR.MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR USER_MSTR.LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                        p_asData[9] = p_asData[9] + " USER_MSTR.EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR USER_MSTR.MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR USER_MSTR.LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                    // The admin-access procedure gets the upper-cased name, both flags and sErr,
                    // which was reset to empty just above. A first cell of 1 in table 10 later
                    // marks the user as an admin-group member.
                    p_asData[10] = "*,Security_Tools_GetAdminAccess  N'" + oTools.CompileSQL(txtLogin.Text.ToString().ToUpper()) + "'," + iAllowLoginWithEmailId.ToString() + "," + iAllowLoginWithMobile.ToString() + ",N'" + sErr + "'";
                    p_asData[11] = "*,SELECT IS_DURATION_MANDATORY  FROM TIMESHEET_CONFIG";
                    p_asData[12] = "*,SELECT INTEGRATE_PART,INTEGRATE_BOM,INTEGRATE_CBS,INTEGRATE_BLOG,INTEGRATE_DASHBOARD,  INTEGRATE_FACTORYORDER, INTEGRATE_PDFVIEWER,CONTENT_SEARCH,INTEGRATE_WRENCH_DRIVE  FROM CONFIG_INTEGRATION";
                    p_asData[13] = "*,SELECT PWD_EXPIRY_DAYS FROM PASSWORD_POLICIES";

                    iRet = oTools.GetData(oTools.Native, p_asData, ref oDs, ref sErr);
                    // A -1 from GetData shows its own error text; no tables or no user row show
                    // fixed messages instead.
                    if (iRet == -1)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtLogin.Focus();
                        return iRet;
                    }
                    if (oDs == null || !(oDs.Tables.Count > 0))
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_4282"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        txtLogin.Focus();
                        return iRet;
                    }

                    if (oDs.Tables[0].Rows.Count == 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1870") + Environment.NewLine + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        txtLogin.Focus();
                        return iRet;
                    }
                    // A USERDISABLED value that is not a number throws and lands in the catch at
                    // the end of this try.
                    if (Convert.ToInt32(oDs.Tables[0].Rows[0]["USERDISABLED"].ToString()) == 1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_3609"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtLogin.Focus();
                        return iRet;
                    }

                    // The encrypted password goes to sPwdEncrypted for the Tools login and the
                    // dialogs; Spwd gets it only when encryption returned 1.
                    iRet = Shared.Cryptography.Encrypt_String(txtPWD.Tag.ToString(), ref sPwdEncrypted, ref sErr);
                    if (iRet == 1)
                        Spwd = sPwdEncrypted;
                    //Checking for online system Maintenance
                    if (oDs.Tables.Count > 3 && oDs.Tables[3] != null)
                    {
                        // The count query yields one row, so "0" there means the chosen server is
                        // unknown or disabled.
                        if (oDs.Tables[3].Rows[0][0].ToString().Trim().Equals("0"))
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_3955"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            txtLogin.Focus();
                            return iRet;
                        }
                    }

                    // Each integration flag on oTools is overwritten only when its column is
                    // non-empty; an empty column keeps the value oTools already had.
                    if (oDs.Tables.Count > 12)
                    {
                        if (oDs.Tables[12].Rows[0]["INTEGRATE_PART"].ToString() != String.Empty)
                            oTools.IntegratePart = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_PART"].ToString());
                        if (oDs.Tables[12].Rows[0]["INTEGRATE_BOM"].ToString() != String.Empty)
                            oTools.IntegrateBOM = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_BOM"].ToString());
                        if (Convert.ToString(oDs.Tables[12].Rows[0]["INTEGRATE_PDFVIEWER"]) != String.Empty)
                            oTools.IntegratePDFViewer = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_PDFVIEWER"].ToString());
                        if (oDs.Tables[12].Rows[0]["INTEGRATE_CBS"].ToString() != String.Empty)
                            oTools.IntegrateCertification = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_CBS"].ToString());
                        if (oDs.Tables[12].Rows[0]["INTEGRATE_BLOG"].ToString() != String.Empty)
                            oTools.IntegrateBlog = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_BLOG"].ToString());
                        if (oDs.Tables[12].Rows[0]["INTEGRATE_DASHBOARD"].ToString() != String.Empty)
                            oTools.IntegrateDashboard = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_DASHBOARD"].ToString());
                        if (oDs.Tables[12].Rows[0]["INTEGRATE_FACTORYORDER"].ToString() != String.Empty)
                            oTools.IntegrateFactoryOrder = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_FACTORYORDER"].ToString());
                        if (oDs.Tables[12].Rows[0]["CONTENT_SEARCH"].ToString() != String.Empty)
                            oTools.IntegrateContentSearch = Convert.ToInt32(oDs.Tables[12].Rows[0]["CONTENT_SEARCH"].ToString());
                        if (oDs.Tables[12].Rows[0]["INTEGRATE_WRENCH_DRIVE"].ToString() != String.Empty)
                            oTools.IntegrateWrenchDrive = Convert.ToInt32(oDs.Tables[12].Rows[0]["INTEGRATE_WRENCH_DRIVE"].ToString());
                    }

                    int.TryParse(oDs.Tables[0].Rows[0]["IS_VIP_USER"].ToString(), out iIsVipUSer);
                    oTools.iIsVipuser = iIsVipUSer;

                    // Single Sign-on Auhentication for Load Balancing
                    if (oTools.LDAPAuthentication == true && oTools.LoggingOff == false)
                    {
                        // For LDAP sessions, the web API URL from table 5 is set before
                        // WindowsLogin runs and set again after it, with the external URL winning
                        // when Public_Server_URL is 1. Other sessions authenticate through
                        // oTools.Login with the encrypted password.
                        if (oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString();
                        }
                        if (oTools.Public_Server_URL == 1 && oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString();
                        }                         
                        iRet = WindowsLogin();

                        //Checked from NG it can modify the WebAPIURL if it has the URL in USER_LOG table
                        if (oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString();
                        }
                        if (oTools.Public_Server_URL == 1 && oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString();
                        }
                    }
                    else
                        iRet = oTools.Login(oTools.CompileSQL(txtLogin.Text.ToString()), sPwdEncrypted, cboServers.Tag.ToString(), ref sErr);
                    // TryParse writes its out argument even on failure, so the initial -1 is
                    // replaced by the parsed SloginID or by 0.
                    int iDefServerID = -1;
                    int.TryParse(oTools.SloginID.ToString(), out iDefServerID);
                    string sLoginName = string.Empty;
                    sLoginName = txtLogin.Text.Trim();

                    DataSet dsGetLoggedinLoginName = new DataSet();

                    // The DefaultServer status sends the user through frmVerifyIdentity, unless
                    // the session is LDAP and a USER_AUTHENTICATION_DETAILS row exists for the
                    // name, in which case WindowsLogin is called instead. After a confirmed
                    // dialog, iRet still holds the GetData code, which the checks below act on.
                    if (iRet == (int)Nucleus_GateWay.Utilities.UserStatus.DefaultServer)
                    {
                        if (oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString();
                        }
                        if (oTools.Public_Server_URL == 1 && oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString();
                        }

                        string[] psQuery = new string[1];

                        psQuery[0] = "*,SELECT DOMAIN_MACID FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME=N'" + oTools.CompileSQL(txtLogin.Text) + "'" ;
                        iRet = oTools.GetData(oTools.Native, psQuery, ref dsGetLoggedinLoginName, ref sErr);

                        string sServerIdentity = string.Empty;
                        if (!oTools.LDAPAuthentication || dsGetLoggedinLoginName.Tables[0].Rows.Count == 0)
                        {
                            frmVerifyIdentity frmVerifyIdentity = new frmVerifyIdentity(oTools.CompileSQL(txtLogin.Text.ToString()), sPwdEncrypted, cboServers.Tag.ToString(), ref oTools, ref sServerIdentity);
                            frmVerifyIdentity.ShowDialog();

                            // A confirmed identity closes the dialog and then this form;
                            // FormClosing turns the close into Hide, and the login continues
                            // below.
                            if (frmVerifyIdentity.iRet == 1)
                            {
                                frmVerifyIdentity.Close();
                                this.Close();
                            }
                            else
                            {
                                this.Focus();
                                frmVerifyIdentity.Close();
                                txtLogin.Focus();
                                return iRet;
                            }
                        }
                        else
                        {
                            iRet = WindowsLogin();
                        }
                    }

                    // Any code other than 1 and DefaultServer is a failure. When sErr equals
                    // message M_6787, Tools.Login is retried once with the plain password from Tag
                    // instead of the encrypted one.
                    if (iRet != 1 && iRet != (int)Nucleus_GateWay.Utilities.UserStatus.DefaultServer) //Default Sever
                    {
                        if (sErr == WMsg.MsgManager.GetMessage("M_6787")) //Password changed by admin at this moment
                        {
                            sErr = string.Empty;
                            iRet = oTools.Login(oTools.CompileSQL(txtLogin.Text.ToString()), txtPWD.Tag.ToString(), cboServers.Tag.ToString(), ref sErr);
                            if (iRet != 1)
                            {
                                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                txtPWD.Focus();
                                txtLogin.Focus();
                                return iRet;
                            }
                        }
                        else
                        {

                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                            // An error mentioning terms and conditions opens frmPrivacyPolicy.
                            // Result 3 repeats the DefaultServer identity steps, -1 returns, and 1
                            // sets iRet to 1 so the login goes on; any other error returns after
                            // the URL restore below.
                            if (sErr.ToString().ToUpper().Contains("TERMS AND CONDITIONS"))
                            {
                                string sPolicyText = string.Empty;
                                frmPrivacyPolicy form = new frmPrivacyPolicy(oTools.CompileSQL(txtLogin.Text.ToString()), sPwdEncrypted, cboServers.Tag.ToString(), ref oTools, ref sPolicyText);
                                form.ShowDialog(); // Logged checked in frmVerfy Identity user, what frmVirfy Identity is the main window from this will  open
                                
                                if (form.iRet == 3)
                                {
                                    //Code repeted here to getd URL values
                                    if (oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString().Length > 0)
                                    {
                                        oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString();
                                    }
                                    if (oTools.Public_Server_URL == 1 && oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString().Length > 0)
                                    {
                                        oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString();
                                    }

                                    string[] psQuery = new string[1];
                                    psQuery[0] = "*,SELECT DOMAIN_MACID FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME=N'" + oTools.CompileSQL(txtLogin.Text) + "'";
                                    iRet = oTools.GetData(oTools.Native, psQuery, ref dsGetLoggedinLoginName, ref sErr);

                                    if (!oTools.LDAPAuthentication || dsGetLoggedinLoginName.Tables[0].Rows.Count == 0)
                                    {
                                        string sServerIdentity = string.Empty;
                                        frmVerifyIdentity frmVerifyIdentity = new frmVerifyIdentity(oTools.CompileSQL(txtLogin.Text.ToString()), sPwdEncrypted, cboServers.Tag.ToString(), ref oTools, ref sServerIdentity);
                                        frmVerifyIdentity.ShowDialog();

                                        if (frmVerifyIdentity.iRet == 1)
                                        {
                                            frmVerifyIdentity.Close();
                                            this.Close();
                                        }
                                        else
                                        {
                                            this.Focus();
                                            frmVerifyIdentity.Close();
                                            txtLogin.Focus();
                                            return iRet;
                                        }
                                    }
                                    else
                                    {
                                        iRet = WindowsLogin();
                                    }
                                }

                                if (form.iRet == -1)
                                {
                                    txtLogin.Focus();
                                    return iRet;
                                }
                                // Result 1 means the policy dialog completed the login, so iRet
                                // becomes 1 and SloginID is parsed again into iDefServerID.
                                if (form.iRet == 1)
                                {
                                    iRet = 1;
                                    int.TryParse(oTools.SloginID.ToString(), out iDefServerID);// saves the loged status
                                }
                            }

                            // Puts back the server URL saved by the network radio handler and
                            // reinitialises Tools; this runs for every failure reaching this
                            // branch, including the terms case.
                            if (sOriginal_Server_URL != "")
                            {//was added to improve the public server error correction
                                oTools.ServerURL = sOriginal_Server_URL;
                                oTools.Initilise();
                            }

                            if (!sErr.ToString().ToUpper().Contains("TERMS AND CONDITIONS"))
                            { 
                                txtPWD.Focus();
                                txtLogin.Focus();
                                return iRet; 
                            }
                        }
                    }

                    if (iRet == 1)
                    {
                        sErr = string.Empty;
                         
                        DataSet dsGetLoggedinUserDetails = new DataSet();

                        // When email or mobile sign-in is allowed, the real login name comes from
                        // the logged-in user's details, skipping rows with a null or empty
                        // LOGIN_NAME. If none remain, the trimmed typed text set above is kept.
                        if (iAllowLoginWithEmailId == 1 || iAllowLoginWithMobile == 1)
                        {
                            Nucleus_GateWay.cAccessControl m_oAccessControl = new Nucleus_GateWay.cAccessControl(ref oTools);
                            m_oAccessControl.GetLoggedinUserDetails(ref dsGetLoggedinUserDetails, ref sErr, iDefServerID);
                            if (dsGetLoggedinUserDetails != null && dsGetLoggedinUserDetails.Tables.Count > 0 && dsGetLoggedinUserDetails.Tables[0].Rows.Count > 0)
                            {
                                dsGetLoggedinUserDetails.Tables[0].DefaultView.RowFilter = "LOGIN_NAME IS NOT NULL AND  LOGIN_NAME<>''";
                                if (dsGetLoggedinUserDetails.Tables[0].DefaultView.ToTable().Rows.Count > 0)
                                    sLoginName = dsGetLoggedinUserDetails.Tables[0].DefaultView.ToTable().Rows[0]["LOGIN_NAME"].ToString();
                            }
                        }
                        else
                            sLoginName = txtLogin.Text.Trim();

                        // Every name except ADMIN, compared upper-cased, is checked against
                        // running maintenance. A block shows the message, disposes the form and
                        // asks the application to exit.
                        if (sLoginName.Trim().ToUpper() != "ADMIN")//ADMIN USER ABLE TO LOGIN ALLWAYS
                        {
                            if (oTools.CheckMaintenanceProgress(ref sErr, true, sLoginName.Trim().ToUpper()) != 1)
                            {
                                if (sErr.Trim().Length == 0)
                                {
                                    sErr = WMsg.MsgManager.GetMessage("M_7001");
                                }
                                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                try
                                { 
                                    base.Dispose();
                                    Application.Exit();
                                    txtLogin.Focus();
                                    return iRet;
                                }
                                catch
                                {
                                }
                            }
                        }

                        // The password policy applies only to manual logins, and the strength and
                        // expiry checks only when IS_STRONG_PWD is 1.
                        if (iAutoLogin == 0)
                        {
                            //Password Validation Policy
                            int iStrongPwdSts = 0;
                            int iDiffDays = 0;
                            string sWarnMsg=String.Empty;
                            string sPwdLstChgedDt = string.Empty;
                            int iPwdExpDays = 0;
                            
                            if (oDs.Tables.Count > 2 && oDs.Tables[0].Rows.Count> 0)
                            {
                                iStrongPwdSts = oTools.ConvertToInt(oDs.Tables[2].Rows[0]["IS_STRONG_PWD"].ToString());

                                if (iStrongPwdSts == 1) // 1:Yes
                                {
                                    iRet = oTools.ValidatePassword(txtPWD.Text.ToString(), sLoginName.ToString().Trim(), oDs.Tables[0].Rows[0]["USER_NAME"].ToString(), false, ref sErr);

                                    if (iRet == 1) //Password OK
                                    {
                                        iPwdExpDays = oTools.ConvertToInt(oDs.Tables[13].Rows[0]["PWD_EXPIRY_DAYS"].ToString());

                                        sPwdLstChgedDt = oDs.Tables[0].Rows[0]["PWD_LAST_EDITED_ON"].ToString();

                                        // With an expiry policy but no recorded last change, iRet
                                        // -1 forces the change-password dialog.
                                        if (sPwdLstChgedDt.Trim().Length == 0 && iPwdExpDays > 0) // 0: no password change policy
                                        {
                                            iRet = -1;
                                        }
                                        else if (iPwdExpDays > 0) // 0: no password change policy
                                        {                                            
                                            // Expiry keeps the time of the last change while today
                                            // is cut to midnight, and TimeSpan.Days truncates. A
                                            // change 85 days ago at 10:00 under a 90-day policy
                                            // expires five days ahead at 10:00, giving iDiffDays
                                            // 5; a negative value means already expired.
                                            DateTime dtPwdExpDate = System.Convert.ToDateTime(sPwdLstChgedDt);
                                            dtPwdExpDate = dtPwdExpDate.AddDays(iPwdExpDays);

                                            DateTime dtCurrDate = System.Convert.ToDateTime(sDt);
                                            dtCurrDate = System.Convert.ToDateTime(dtCurrDate.ToShortDateString());

                                            iDiffDays = (dtPwdExpDate - dtCurrDate).Days;

                                            if (iDiffDays < 0)
                                            {
                                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9383"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                iRet = -1;
                                            }
                                            else
                                            {
                                                // One to seven days left gives the day-count warning
                                                // and zero gives message M_9385; more days show
                                                // nothing.
                                                if (iDiffDays <= 7 && iDiffDays >= 1)
                                                {
                                                    sWarnMsg = WMsg.MsgManager.GetMessage("M_9384").Replace("<<NO_OF_DAYS>>", iDiffDays.ToString());
                                                }
                                                else if (iDiffDays == 0)
                                                {
                                                    sWarnMsg = WMsg.MsgManager.GetMessage("M_9385");
                                                }
                                                else if (iDiffDays == 0)
                                                {
                                                    sWarnMsg = WMsg.MsgManager.GetMessage("M_9386");                                                    
                                                }

                                                if (sWarnMsg.Length > 0)
                                                {
                                                    // Yes sets iRet to -1 so the change-password dialog
                                                    // opens; No records the warning as accepted and
                                                    // skips the dialog.
                                                    if (MessageBox.Show(sWarnMsg, oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                                    {
                                                        iRet = -1;
                                                    }
                                                    else
                                                    {
                                                        bPwdExpWarnAccepted = true;
                                                    }
                                                }
                                            } 
                                        }
                                    }
                                }

                                // The dialog opens when validation or expiry failed, no change was
                                // made in this session, and the user did not keep the password at
                                // the warning. Cancel is allowed unless the password has expired;
                                // iDiffDays stays 0 when never computed, so cancel is then
                                // allowed.
                                if (iRet < 1 && !oTools.bPasswordChanged && !bPwdExpWarnAccepted)
                                {
                                    frmChangePassword frmPwd = new frmChangePassword(ref oTools, sLoginName, oDs.Tables[0].Rows[0]["USER_NAME"].ToString(), 0);
                                    
                                    if (iDiffDays >= 0)
                                        frmPwd.iAllowCancel = 1;
                                    else
                                        frmPwd.iAllowCancel = 0;

                                    frmPwd.ShowDialog();
                                    // Cancelling ends the login only when no warning was shown;
                                    // after a warning, cancelling continues the login with the old
                                    // password.
                                    if (frmPwd.DialogResult == DialogResult.Cancel)
                                    {
                                        if (sWarnMsg.Length == 0)
                                        {
                                            this.Hide();
                                            txtLogin.Focus();
                                            return iRet;
                                        }
                                    }
                                }
                                // Cleared so the next login is checked afresh.
                                oTools.bPasswordChanged = false;
                            }
                        }
                    }

                    // DISABLE_PRINT_SCREEN 1 creates the keyboard handler and adds the Print
                    // Screen key to the static HookedKeys list once; an empty or any other value
                    // removes it.
                    if (oDs != null && oDs.Tables != null && oDs.Tables.Count > 1 && oDs.Tables[2].Rows.Count > 0)
                    {
                        if (oDs.Tables[2].Rows[0]["DISABLE_PRINT_SCREEN"].ToString().Equals(""))
                        {
                            Shared.KeyboardEventHandler.HookedKeys.Remove(Keys.Snapshot);
                        }
                        else
                        {
                            if (Convert.ToInt32(oDs.Tables[2].Rows[0]["DISABLE_PRINT_SCREEN"].ToString()) == 1)
                            {
                                oTools.oKeyboardEventHandler = new Shared.KeyboardEventHandler();
                                if (!Shared.KeyboardEventHandler.HookedKeys.Contains(Keys.Snapshot))
                                    Shared.KeyboardEventHandler.HookedKeys.Add(Keys.Snapshot);
                            }
                            else
                            {
                                Shared.KeyboardEventHandler.HookedKeys.Remove(Keys.Snapshot);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_4244"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop); 
                    }

                    int iScanID = -1;
                    // ENABLE_PUBLISHING parses into DocumentPublishing; a non-numeric value gives
                    // 0 because TryParse resets iScanID.
                    if (oDs != null && oDs.Tables != null && oDs.Tables.Count > 5 && oDs.Tables[5].Rows.Count > 0 && oDs.Tables[6].Rows[0]["ENABLE_PUBLISHING"].ToString().Length > 0)
                    {

                        int.TryParse(oDs.Tables[6].Rows[0]["ENABLE_PUBLISHING"].ToString(), out iScanID);
                        oTools.DocumentPublishing = iScanID;
                    }
                    else
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_5797"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    if (oDs != null && oDs.Tables != null && oDs.Tables.Count > 5 && oDs.Tables[6].Rows.Count > 0 && oDs.Tables[6].Rows[0]["SHOW_UPLOAD_MANAGER"].ToString().Trim() != String.Empty)
                    {

                        oTools.ShowUploadManager = Convert.ToInt32(oDs.Tables[6].Rows[0]["SHOW_UPLOAD_MANAGER"].ToString());
                    }
                    else
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_5797"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    //Time log settings
                    if (oDs != null && oDs.Tables != null && oDs.Tables.Count >  10 && oDs.Tables[11].Rows.Count > 0)
                    {
                        // IS_DURATION_MANDATORY parses into GetTimeLogSetting; a non-numeric value
                        // gives 0.
                        int.TryParse(oDs.Tables[11].Rows[0]["IS_DURATION_MANDATORY"].ToString(), out iScanID);
                        oTools.GetTimeLogSetting = iScanID;
                    }
                    else
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1393"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    // The organisation key defaults to 1 and is replaced by ORG_KEY when table 7
                    // has a row; a non-numeric ORG_KEY gives 0.
                    oTools.OrganisationKey = 1;
                    if (oDs != null && oDs.Tables != null && oDs.Tables.Count > 6 && oDs.Tables[7].Rows.Count > 0)
                    {
                        int.TryParse(oDs.Tables[7].Rows[0]["ORG_KEY"].ToString(), out iScanID);
                        oTools.OrganisationKey = iScanID;
                    }
                    // From here the session counts as established; the login name is stored
                    // upper-cased.
                    iLoginStatus = 1;

                    oTools.LoginName = sLoginName.Trim().ToUpper();
                    // A non-numeric server Tag throws here into the catch below.
                    oTools.ServerID = Convert.ToInt32(cboServers.Tag.ToString());
                    oTools.UserId = oDs.Tables[0].Rows[0]["USER_ID"].ToString();
                    oTools.UserName = oDs.Tables[0].Rows[0]["USER_NAME"].ToString();
                    oTools.LogID = ilogID;
                    // A null or blank MAIL_INTERVEL gives 0; the interval is assigned before
                    // InvokeTimer is called.
                    if (oDs.Tables[0].Rows[0]["MAIL_INTERVEL"] != System.DBNull.Value && oDs.Tables[0].Rows[0]["MAIL_INTERVEL"].ToString().Trim().Length > 0)
                        oTools.iMailIntervel = Convert.ToInt32(oDs.Tables[0].Rows[0]["MAIL_INTERVEL"].ToString());
                    else
                        oTools.iMailIntervel = 0;
                    oTools.InvokeTimer();
                    oTools.iMailIntervel = (oDs.Tables[0].Rows[0]["MAIL_INTERVEL"] != System.DBNull.Value && oDs.Tables[0].Rows[0]["MAIL_INTERVEL"].ToString().Trim().Length > 0) ? Convert.ToInt32(oDs.Tables[0].Rows[0]["MAIL_INTERVEL"].ToString()) : 0;
                    if (oDs.Tables[0].Rows[0]["ENABLE_PROJ_SECURITY"].ToString() != String.Empty || oDs.Tables[0].Rows[0]["ENABLE_PROJ_SECURITY"] != System.DBNull.Value)
                    {
                        oTools.ProjectSecurity = Convert.ToInt32(oDs.Tables[0].Rows[0]["ENABLE_PROJ_SECURITY"].ToString());
                    }
                    if (oDs.Tables[0].Rows[0]["ORIGIN_CODE"].ToString() != String.Empty || oDs.Tables[0].Rows[0]["ORIGIN_CODE"] != System.DBNull.Value)
                    {
                        oTools.UserOriginCode = oDs.Tables[0].Rows[0]["ORIGIN_CODE"].ToString();
                    }
                    if (oDs.Tables[0].Rows[0]["SHOW_PROJ_INDEPENDENT_DOCS"].ToString() != String.Empty || oDs.Tables[0].Rows[0]["SHOW_PROJ_INDEPENDENT_DOCS"] != System.DBNull.Value)
                    {
                        oTools.ShowProjIndependentDocs = Convert.ToInt32(oDs.Tables[0].Rows[0]["SHOW_PROJ_INDEPENDENT_DOCS"].ToString());
                    }
                    if (oDs.Tables[2].Rows[0]["TASK_SECURITY"].ToString() != String.Empty || oDs.Tables[2].Rows[0]["TASK_SECURITY"] != System.DBNull.Value)
                    {
                        oTools.TaskSecurity = Convert.ToInt32(oDs.Tables[2].Rows[0]["TASK_SECURITY"].ToString());
                    }
                    if (oDs.Tables[2].Rows[0]["ENABLE_ERR_LOG"].ToString().Trim() != String.Empty && oDs.Tables[2].Rows[0]["ENABLE_ERR_LOG"] != System.DBNull.Value)
                    {
                        oTools.IsLoggERROR = Convert.ToInt32(oDs.Tables[2].Rows[0]["ENABLE_ERR_LOG"].ToString().Trim()) == 1 ? true : false;
                    }

                    //Plant
                    if (oDs.Tables.Count > 9 && oDs.Tables[9] != null && oDs.Tables[9].Rows.Count > 0 )
                    {
                        // PLANT_ID comes from the first plant row; an empty value leaves PlantID
                        // unchanged, and no rows set it to 1.
                        if (oDs.Tables[9].Rows[0]["PLANT_ID"].ToString().Trim() != String.Empty && oDs.Tables[9].Rows[0]["PLANT_ID"] != System.DBNull.Value)
                        {
                            oTools.PlantID = Convert.ToInt32(oDs.Tables[9].Rows[0]["PLANT_ID"].ToString().Trim());
                        }
                    }
                    else
                    {
                        oTools.PlantID = 1;
                    }

                    //Admin
                    if (oDs.Tables.Count > 10 && oDs.Tables[10] != null)
                    {
                        // Only a first cell equal to 1 sets bAdminGroupUser; it was reset to false
                        // at the top of Login.
                        if (oDs.Tables[10].Rows[0][0].ToString().Trim() != String.Empty && oDs.Tables[10].Rows[0][0] != System.DBNull.Value)
                        {
                            if (Convert.ToInt32(oDs.Tables[10].Rows[0][0].ToString().Trim()) == 1)
                                oTools.bAdminGroupUser = true;
                        }
                    }
                    oTools.MainServerID = 1;
                    oTools.LogOnServerID = Convert.ToInt32(cboServers.Tag.ToString());
                    // The server name shown in the combo is preferred; empty combo text falls back
                    // to SERVER_DESC from table 5.
                    if (cboServers.Text.Length == 0)
                        oTools.LogOnServerName = oDs.Tables[5].Rows[0]["SERVER_DESC"].ToString().Trim();
                    else
                        oTools.LogOnServerName = cboServers.Text.ToString().Trim();
                    // oTools.Password receives the trimmed plain password from Tag, not the
                    // encrypted form.
                    oTools.Password = txtPWD.Tag.ToString().Trim();

                    // Each URL on oTools is overwritten only when its column is non-empty; the web
                    // API URL prefers the external one when Public_Server_URL is 1.
                    if (oDs != null && oDs.Tables.Count > 4 && oDs.Tables[5].Rows.Count > 0)
                    {
                        if (oDs.Tables[5].Rows[0]["SERVER_URL"].ToString().Length > 0)
                        {
                            oTools.sLogOnServerURL = oDs.Tables[5].Rows[0]["SERVER_URL"].ToString();
                        }
                        if (oDs.Tables[5].Rows[0]["EXT_SERVER_URL"].ToString().Length > 0)
                        {
                            oTools.sLogOnServerExternalURL = oDs.Tables[5].Rows[0]["EXT_SERVER_URL"].ToString();
                        }
                        if (oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_URL"].ToString();
                        }
                        if (oTools.Public_Server_URL == 1 && oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString().Length > 0)
                        {
                            oTools.WebAPIURL = oDs.Tables[5].Rows[0]["WEB_API_SERVER_EXTERNAL_URL"].ToString();
                        }
                        if (oDs.Tables[5].Rows[0]["INTERNAL_ATOM_URL"].ToString().Length > 0)
                        {
                            oTools.InternalAtomURL = oDs.Tables[5].Rows[0]["INTERNAL_ATOM_URL"].ToString();
                        }
                        if (oDs.Tables[5].Rows[0]["EXTERNAL_ATOM_URL"].ToString().Length > 0)
                        {
                            oTools.ExternalAtomURL = oDs.Tables[5].Rows[0]["EXTERNAL_ATOM_URL"].ToString();
                        }
                    }
                    if (oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        // Personal-folder-only hides every other area. Otherwise each area follows
                        // its SHOW_ column, and part search, BOM search and dashboard also need
                        // their integration flag: SHOW_PART_SEARCH 1 with IntegratePart 0 still
                        // hides part search.
                        if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_PERSONAL_FOLDER_ONLY"].ToString()) == 1)
                        {
                            oTools.blShowPersonalFolder = true;
                            oTools.blShowWrenchEnterprise = false;
                            oTools.blShowWorkspace = false;
                            oTools.blShowTransmittal = false;
                            oTools.blShowGenealogy = false;
                            oTools.blShowDocSearch = false;
                            oTools.blShowDashboard = false;
                            oTools.blShowCustomReport = false;
                            oTools.blShowContolPanel = false;
                            oTools.blShowBOMSearch = false;
                            oTools.blShowPartSearch = false;
                            oTools.blShowUtilities = false;
                        }
                        else
                        {
                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_WRENCH_ENTERPRISE"].ToString()) == 1)
                                oTools.blShowWrenchEnterprise = true;
                            else
                                oTools.blShowWrenchEnterprise = false;


                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_PERSONAL_FOLDER"].ToString()) == 1)
                                oTools.blShowPersonalFolder = true;
                            else
                                oTools.blShowPersonalFolder = false;


                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_WS"].ToString()) == 1)
                                oTools.blShowWorkspace = true;
                            else
                                oTools.blShowWorkspace = false;


                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_TRANSMITTAL"].ToString()) == 1)
                                oTools.blShowTransmittal = true;
                            else
                                oTools.blShowTransmittal = false;
                                                        

                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_DOC_SEARCH"].ToString()) == 1)
                                oTools.blShowDocSearch = true;
                            else
                                oTools.blShowDocSearch = false;


                            if (oTools.IntegratePart == 1 && oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_PART_SEARCH"].ToString()) == 1)
                                oTools.blShowPartSearch = true;
                            else
                                oTools.blShowPartSearch = false;


                            if (oTools.IntegrateBOM == 1 && oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_BOM_SEARCH"].ToString()) == 1)
                                oTools.blShowBOMSearch = true;
                            else
                                oTools.blShowBOMSearch = false;


                            if (oTools.IntegrateDashboard == 1 && oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_DASH_BOARD"].ToString()) == 1)
                                oTools.blShowDashboard = true;
                            else
                                oTools.blShowDashboard = false;


                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_CUSTOM_REPORT"].ToString()) == 1)
                                oTools.blShowCustomReport = true;
                            else
                                oTools.blShowCustomReport = false;


                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_CONTROL_PANEL"].ToString()) == 1)
                                oTools.blShowContolPanel = true;
                            else
                                oTools.blShowContolPanel = false;


                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_GENEALOGY"].ToString()) == 1)
                                oTools.blShowGenealogy = true;
                            else
                                oTools.blShowGenealogy = false;


                            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SHOW_UTILITIES"].ToString()) == 1)
                                oTools.blShowUtilities = true;
                            else
                                oTools.blShowUtilities = false;

                        }
                    }
                    // Table 8 repeats SHOW_PERSONAL_FOLDER_ONLY into blShowPersonalFolderOnly; a
                    // non-numeric value counts as 0.
                    if (oDs.Tables.Count > 8)
                    {
                        int iPersonalFolder = 0;
                        int.TryParse(oDs.Tables[8].Rows[0]["SHOW_PERSONAL_FOLDER_ONLY"].ToString(), out iPersonalFolder);
                        if (iPersonalFolder == 1)
                            oTools.blShowPersonalFolderOnly = true;
                        else
                            oTools.blShowPersonalFolderOnly = false;
                    }

                    //'encrypting password
                    iRet = Shared.Cryptography.Encrypt_String(txtPWD.Tag.ToString().Trim(), ref sPwdEncrypted, ref sErr);

                    // Same config-path resolution as GetRememberMe; a registry failure throws into
                    // the catch below.
                    sPath = Application.StartupPath;
                    if (isCalledFromPlugIn == 1)
                    {
                        iRet = GetRegistryPath(ref sPath, ref sErr);
                        if (iRet != 1)
                            throw new Exception(sErr);
                    }

                    if (!sPath[sPath.Length - 1].ToString().Equals("\\"))
                    {
                        sPath += "\\";
                    }
                    sPath += "WrenchConfig.xml";
                    if (isCalledFromPlugIn == 1)
                    {
                        //For support Integration with Outlook Startup AddIn 
                        if (isCalledFromPlugInOutlook == 1)
                        {
                            sPath = sPlugInConfigpath;
                        }
                    }

                    //Server Time Diference
                    //######################
                    //Date/Time does not display properly
                    WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.Application, ref oTools);
                    // The hour and minute offset is the server time-zone string minus the local
                    // UTC offset at the server date: server 05:30:00 and local 01:00:00 give Hours
                    // 4 and Minutes 30; server 00:00:00 and local 02:00:00 give -2 and 0. An
                    // unparsable string counts as zero, and an exception leaves both values as
                    // they were.
                    try
                    {
                        sErr = string.Empty;
                        oTools.GetDate(ref sDt, ref sErr);

                        TimeZone tz = System.TimeZone.CurrentTimeZone;
                        string sTmz = TimeZone.CurrentTimeZone.GetUtcOffset(System.Convert.ToDateTime(sDt)).ToString();
                        TimeSpan tmzlocal = new TimeSpan();
                        TimeSpan.TryParse(sTmz, out tmzlocal);

                        string strOutputTimeZone = string.Empty;
                        string strOutputIsDst = string.Empty;
                        iRet = oTools.GetServerTimeZone(ref strOutputTimeZone, ref strOutputIsDst, ref sErr);
                        TimeSpan TmzSvr = new TimeSpan();
                        TimeSpan.TryParse(strOutputTimeZone, out TmzSvr);

                        TimeSpan tdifference = TmzSvr - tmzlocal;
                        Shared.Tools.HourDifference = Convert.ToInt32(tdifference.Hours);
                        Shared.Tools.MinuteDifference = Convert.ToInt32(tdifference.Minutes);
                    }
                    catch (Exception ex)
                    { }

                    //######################
                    string sSvBt = "";
                    string sSvEt = "";

                    // With remember-me checked, the name, password, server id and server name are
                    // encrypted and written. LDAP sessions store the domain name and password
                    // captured in the domain branches, which are empty when none of them ran, as
                    // with auto-login. Unchecked writes only REMEMBER_ME as NO, so the old entries
                    // stay but GetRememberMe ignores them.
                    if (chkRemember.Checked)
                    {
                        sSvBt = "YES";
                        sloginName = txtLogin.Text.ToString().Trim();
                        sPassword = txtPWD.Tag.ToString().Trim();
                        sServerName = cboServers.Text.ToString().Trim();
                        sServerId = cboServers.Tag.ToString().Trim();

                        //Save User Name and Password under xml Tags

                        iRet = Shared.Cryptography.Encrypt_String(sSvBt, ref sSvEt, ref sErr);
                        if (oTools.LDAPAuthentication == true)
                        {
                            iRet = Shared.Cryptography.Encrypt_String(sWindNT, ref sEncLoginName, ref sErr);
                            iRet = Shared.Cryptography.Encrypt_String(sWindPwd, ref sEncPassword, ref sErr);
                        }
                        else
                        {
                            iRet = Shared.Cryptography.Encrypt_String(sloginName, ref sEncLoginName, ref sErr);
                            iRet = Shared.Cryptography.Encrypt_String(sPassword, ref sEncPassword, ref sErr);
                        }
                        iRet = Shared.Cryptography.Encrypt_String(sServerId, ref sEncServerId, ref sErr);
                        iRet = Shared.Cryptography.Encrypt_String(sServerName, ref sEncServerName, ref sErr);
                        iRet = Shared.Manager.WriteData("AUTHENTICATION", "REMEMBER_ME", sSvEt, sPath, ref sErr);

                        iRet = Shared.Manager.WriteData("AUTHENTICATION", "LOGIN_NAME", sEncLoginName, sPath, ref sErr);
                        iRet = Shared.Manager.WriteData("AUTHENTICATION", "PASSWORD", sEncPassword, sPath, ref sErr);
                        iRet = Shared.Manager.WriteData("AUTHENTICATION", "SERVER_ID", sEncServerId, sPath, ref sErr);
                        iRet = Shared.Manager.WriteData("AUTHENTICATION", "SERVER_NAME", sEncServerName, sPath, ref sErr);
                    }
                    else
                    {
                        sSvBt = "NO";
                        iRet = Shared.Cryptography.Encrypt_String(sSvBt, ref sSvEt, ref sErr);
                        iRet = Shared.Manager.WriteData("AUTHENTICATION", "REMEMBER_ME", sSvEt, sPath, ref sErr);
                    }
                    bool bLicensed = false;

                    bLicensed = true;
                    if (oDs != null || oDs.Tables != null || oDs.Tables.Count > 1 || oDs.Tables[2].Rows.Count > 0)
                    {
                        // LIC_MODE is decrypted with the LICENCE_MODE_KEY key name, and only
                        // LICENCED asks IsDemoLicence. If that reports false and IsLicenseExpired
                        // reports true, SYS_CONFIG.LIC_MODE is rewritten as encrypted DEMO and
                        // bLicensed goes back to true. bLicensed ends up in oTools.DemoLicence,
                        // where true adds the demo suffix to the title.
                        string sActCd = oDs.Tables[2].Rows[0]["LIC_MODE"].ToString();
                        string sDn = string.Empty;

                        if (sActCd != String.Empty)
                        {
                            string sCd = "LICENCE_MODE_KEY";
                            iRet = Shared.Cryptography.Decrypt_String(sActCd, sCd, ref sDn, ref sErr);
                            if (iRet == 1)
                            {
                                sDn = sDn.Replace("\0", "");
                                if (sDn == "LICENCED")
                                {
                                    iRet = oTools.IsDemoLicence(ref bLicensed, ref sErr);

                                    //Saving a Licence Key When Expired
                                    if (!bLicensed)
                                    {
                                        bool blLicenseExpired = false;
                                        iRet = oTools.IsLicenseExpired(ref blLicenseExpired, ref sErr);
                                        if (blLicenseExpired)
                                        {
                                            bLicensed = true;
                                            sCd = "LICENCE_MODE_KEY";
                                            string sEncryptCode = string.Empty;
                                            string[] psQuery = new string[1];
                                            string[] psData = new string[1];
                                            iRet = Shared.Cryptography.Encrypt_String("DEMO", sCd, ref sEncryptCode, ref sErr);
                                            psQuery[0] = "UPDATE SYS_CONFIG SET LIC_MODE = N'" + oTools.CompileSQL(sEncryptCode) + "'";
                                            oTools.ExecuteSQL(oTools.Native, psQuery, ref psData, ref sErr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    oTools.DemoLicence = bLicensed;
                    if (oTools.DemoLicence == true)
                    {
                        oTools.ApplicationName = oTools.ApplicationName + " (Demo Version)";
                        Shared.UIOperations.RenameApplication("(Demo Version)", this);
                    }

                    Shared.UIOperations.ExplorerViewOperations(Shared.UIOperations.ExpViewOprTypes.LoadByDefault);

                    // The form is hidden before the peak-usage bookkeeping, so a failure there
                    // shows its message after the dialog is gone.
                    this.Hide();            

                    // A negative result throws into the catch below, so Login returns that code
                    // even though iLoginStatus and the oTools session fields are already set.
                    iRet = UpdatePeakUsage(sErr);
                    if (iRet < 0)
                    {
                        throw new Exception(sErr);
                    }
                    oTools.GetCustomLovDisplayStyle(ref sErr);
                    if (oTools.UserOriginCode != "I")
                        oTools.GetMaximumFileSizeAllowed(ref sErr);

                    iRet = 1;
                }
                catch (Exception oE)
                {
                    // Shows and logs any exception from the batch; iRet then holds the last code
                    // set before the failure.
                    MessageBox.Show(oE.Message + Environment.NewLine + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    try
                    {
                        oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Utilities");
                    }
                    catch
                    {
                    }
                }
            }

            txtLogin.Focus();

            return iRet;
        }

        //##################################################################################
        private int WindowsLogin()
        {
            // Maps a domain account to an application login through the AccessControl/WindowsLogin
            // web API call and stores the returned token and login id on oTools. It returns 1 once
            // a token is stored; otherwise the last code set, which is -1 for a reported API error
            // and the GetData result in other cases, such as when no USER_AUTHENTICATION_DETAILS
            // row exists. Errors are shown here, not passed back.
            string sPwd = string.Empty;
            int iRet = -1;
            string sDomain;
            string sUserName;
            string MachineIP;
            string HostName;
            string sDomainUser;
            string[] psQuery;
            DataSet dsGetLoggedinLoginName;
            DateTime dtCurrentDate;
            string sHandShakeCode;
            int iSlashPos;

            Nucleus_GateWay.cAccessControl m_oAccessControl;
            Nucleus_GateWay.cWebAPI m_oWebAPI;
            Nucleus_GateWay.cUtilities m_oUtilities;
            Nucleus_GateWay.Utilities.WindowsLoginRequest p_oWindLoginReq;
            Nucleus_GateWay.Utilities.DataResponse oResp;
            Shared.Cryptography oCryptography;
            List<Nucleus_GateWay.Utilities.ProcessDetail> ProcessDetailData;
            string sPolicyText;
            frmPrivacyPolicy form;
            DataSet dsUserDetails;

            try
            {

                sDomain = string.Empty;
                sUserName = string.Empty;
                MachineIP = string.Empty;
                HostName = string.Empty;
                sDomainUser = txtLogin.Text;
                psQuery = new string[1];
                dsGetLoggedinLoginName = new DataSet();
                dtCurrentDate = DateTime.UtcNow;
                sHandShakeCode = string.Empty;
                iSlashPos = -1;

                //Domain Handshake Code

                if (sDomainUser == string.Empty )
                {
                    sDomainUser = System.Environment.UserDomainName +  "\\" + System.Environment.UserName;
                }
                else if (sDomainUser.Trim().Contains("@"))
                {
                    //Domain User
                    iSlashPos = sDomainUser.IndexOf('@');
                    sUserName = sDomainUser.Substring(0, iSlashPos);
                    sDomain = sDomainUser.Substring(iSlashPos + 1);
                    sDomainUser = sDomain + "\\" + sDomainUser.Substring(0, iSlashPos);
                }
                else if (sDomainUser.Trim().Contains("\\"))
                {
                    //Domain User
                    iSlashPos = sDomainUser.IndexOf('\\');
                    sUserName = sDomainUser.Substring(iSlashPos + 1);
                    sDomain = sDomainUser.Substring(0, iSlashPos);
                }
                
                //// Client & Machine Login - Start ////

                if (oTools.GetMachineNameAndIp(ref HostName, ref MachineIP, ref sErr) != 1)
                {
                    // A failed lookup sends empty host name and address rather than partial
                    // values.
                    MachineIP = string.Empty;
                    HostName = string.Empty; 
                }
                psQuery[0] = "*,SELECT DOMAIN_MACID,WINDOWS_USER_NAME FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sDomainUser) + "'";
                iRet = oTools.GetData(oTools.Native, psQuery, ref dsGetLoggedinLoginName, ref sErr);
                if (dsGetLoggedinLoginName != null && dsGetLoggedinLoginName.Tables.Count > 0 && dsGetLoggedinLoginName.Tables[0].Rows.Count > 0)
                {
                    sDomain = dsGetLoggedinLoginName.Tables[0].Rows[0]["DOMAIN_MACID"].ToString();
                    sUserName = dsGetLoggedinLoginName.Tables[0].Rows[0]["WINDOWS_USER_NAME"].ToString();
                   
                    m_oAccessControl = new Nucleus_GateWay.cAccessControl(ref oTools);

                    m_oWebAPI = new Nucleus_GateWay.cWebAPI(ref oTools);
                    
                    m_oUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
                   
                    p_oWindLoginReq = new Nucleus_GateWay.Utilities.WindowsLoginRequest();
                   
                    oResp = new Nucleus_GateWay.Utilities.DataResponse();
                    
                    oCryptography = new Shared.Cryptography();
                    
                    // The handshake code encrypts "domain,user,time" with the current UTC time
                    // formatted as yyyy/MM/dd HH:mm.
                    sHandShakeCode = oCryptography.EncryptString(sDomain + "," + sUserName + "," + dtCurrentDate.ToString("yyyy/MM/dd HH:mm"));
                    
                    p_oWindLoginReq.HAND_SHAKE_CODE = sHandShakeCode;
                    
                    p_oWindLoginReq.DOMAIN = sDomain;
                    
                    p_oWindLoginReq.DOMAIN_USER = sUserName;

                    // The host name goes into WORKSTATION_ID and the address into
                    // WORKSTATION_NAME.
                    p_oWindLoginReq.WORKSTATION_ID = HostName;
                    
                    p_oWindLoginReq.WORKSTATION_NAME = MachineIP;

                    // Convert.ToInt32 on the Tag object gives 0 for null and throws for an empty
                    // or non-numeric string, which the catch reports.
                    p_oWindLoginReq.SERVER_ID = Convert.ToInt32 (cboServers.Tag);

                    oResp = m_oWebAPI.Post<Nucleus_GateWay.Utilities.WindowsLoginRequest, Nucleus_GateWay.Utilities.DataResponse>("AccessControl/WindowsLogin", p_oWindLoginReq);

                    if ((oResp != null) && (oResp.ProcessDetails != null) && (oResp.ProcessDetails.Count > 0))
                    {

                        ProcessDetailData = oResp.ProcessDetails.Where(x => x.ProcessStatus != (int)Shared.Enumerators.ProcessStatus.Success).ToList();
                        // Only the first process detail's first error is examined. A
                        // terms-and-conditions error opens frmPrivacyPolicy and calls WindowsLogin
                        // again, whose result is not used, so this call returns the iRet it
                        // already had; any other error throws into the catch with iRet -1.
                        if ((oResp.ProcessDetails[0].ErrorDetails != null) && (oResp.ProcessDetails[0].ErrorDetails.Count > 0) && !(string.IsNullOrWhiteSpace(oResp.ProcessDetails[0].ErrorDetails[0].ErrorMsg)))
                        {
                            sErr = oResp.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                            if (sErr.ToString().ToUpper().Contains("TERMS AND CONDITIONS"))
                            {
                                sPolicyText = string.Empty;
                                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                form = new frmPrivacyPolicy(oTools.CompileSQL(txtLogin.Text.ToString()), sPwdEncrypted, cboServers.Tag.ToString(), ref oTools, ref sPolicyText);
                                form.ShowDialog();
                                WindowsLogin();
                            }
                            else
                            {
                                iRet = -1;
                                throw new Exception(oResp.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                            }
                        }
                        else
                        {
                            dsUserDetails = new DataSet();
                           
                            dsUserDetails = m_oWebAPI.ConvertDataListToDataSet(oResp.DataList);
                            
                            // Success reads TOKEN and LOGIN_ID from the first row of the returned
                            // data list. LOGIN_ID is stored in both msLogin_ID and SloginID, and
                            // Login later parses SloginID into iDefServerID.
                            oTools.sToken = dsUserDetails.Tables[0].Rows[0]["TOKEN"].ToString();
                            
                            oTools.msLogin_ID = dsUserDetails.Tables[0].Rows[0]["LOGIN_ID"].ToString();
                            
                            oTools.SloginID = dsUserDetails.Tables[0].Rows[0]["LOGIN_ID"].ToString();
                            iRet = 1;

                        }
                    }
                }
            }
            catch (Exception oE)
            {
                MessageBox.Show(oE.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return iRet;
        }
        //##################################################################################
        private int GetRegistryPath(ref string sPath, ref string sErr)
        {
            // Reads the Path value of the PlugInPath subkey under the software key in
            // HKEY_LOCAL_MACHINE and returns 1; a missing key returns -1 with a message. A missing
            // Path value makes GetValue return null, so sPath becomes null while the result is
            // still 1.
            int iRet = -1;
            string sValue = "Path";
            string sSoftWare = "PlugInPath";
            string sLKey = @"Software\ElviNor";

            RegistryKey oPathKey;
            RegistryKey oPlugInPathKey;

            try
            {
                oPathKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sLKey);

                if (oPathKey == null)
                {
                    sErr = "Failed to start Plug In.\nThere is no path available in registry like N'" + sLKey + "'";
                    return -1;
                }

                oPlugInPathKey = oPathKey.OpenSubKey(sSoftWare);

                if (oPlugInPathKey == null)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_5526");
                    return -1;
                }

                sPath = (string)oPlugInPathKey.GetValue(sValue);
                iRet = 1;


            }
            catch (Exception oE)
            {
                sErr = oE.Message;
                iRet = -1;
            }

            return iRet;
        }
         
        /// <summary>
        /// Keeps a per-day peak of open sessions by counting today's USER_LOG rows with no
        /// LOGOUT_ON and comparing the count with today's DAILY_PEAKUSAGE row. A higher count
        /// updates the row, so 12 open against a stored 9 writes 12 while 7 changes nothing. A day
        /// with no row gets one inserted with 1, and errors are logged and shown here while the
        /// last status code is returned.
        /// </summary>
        private int UpdatePeakUsage(string rsErr)
        {
            string[] sqlQuery = new string[1];
            int iCnt = 0;
            int iPeakUsage = 0;

            int iRet = 1;
            DataSet ds = new DataSet();
            string[] sData = new string[1];
            string sCurrDt = string.Empty;

            try
            {
                iRet = oTools.GetDate(ref sCurrDt, ref sErr);
                // The first ten characters of the server date serve as the day key in all three
                // statements; a shorter date string throws into the catch.
                sqlQuery[0] = "*,SELECT COUNT(LOGIN_ON) CNT FROM USER_LOG WHERE convert (datetime,substring( convert( varchar, LOGIN_ON,102),1,10)) >=N'" + sCurrDt.Substring(0, 10) + "' AND LOGOUT_ON IS NULL; SELECT PEAK_USAGE  FROM DAILY_PEAKUSAGE WHERE convert (datetime,substring( convert( varchar, LOG_DATE,102),1,10)) =N'" + sCurrDt.Substring(0, 10) + "'";
                iRet = oTools.GetData(oTools.Native, sqlQuery, ref ds, ref rsErr);
                if (iRet < 0)
                {
                    throw new Exception(rsErr);
                }
                if (iRet == 1)
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows[0]["CNT"].ToString() != String.Empty)
                        iCnt = Convert.ToInt32(ds.Tables[0].Rows[0]["CNT"].ToString());

                }
                // The update or insert depends only on whether today's peak row exists with a
                // value, not on whether the count query succeeded.
                if (ds != null && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 && ds.Tables[1].Rows[0]["PEAK_USAGE"].ToString() != String.Empty)
                {
                    iPeakUsage = Convert.ToInt32(ds.Tables[1].Rows[0]["PEAK_USAGE"].ToString());
                    if (iCnt > iPeakUsage)
                    {
                        sqlQuery[0] = " UPDATE DAILY_PEAKUSAGE SET PEAK_USAGE  = " + iCnt.ToString() + "  WHERE convert (datetime,substring( convert( varchar, LOG_DATE,102),1,10)) =N'" + sCurrDt.Substring(0, 10) + "'";
                        iRet = oTools.ExecuteSQL(oTools.Native, sqlQuery, ref sData, ref rsErr);
                        if (iRet < 0)
                        {
                            throw new Exception(rsErr);
                        }
                    }
                }
                else
                {
                    sqlQuery[0] = " INSERT INTO DAILY_PEAKUSAGE(LOG_DATE, PEAK_USAGE) VALUES(N'" + sCurrDt.Substring(0, 10) + "',1)";
                    iRet = oTools.ExecuteSQL(oTools.Native, sqlQuery, ref sData, ref rsErr);
                    if (iRet < 0)
                    {
                        throw new Exception(rsErr);
                    }
                }
            }
            catch (Exception oE)
            {
                try
                {
                    oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Utilities");
                }
                catch
                {
                }
                MessageBox.Show(oE.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            }
            finally
            {
                ds = null;
                sData = null;
                sCurrDt = null;
            }
            return iRet;
        }

         //##################################################################################
         private void SelectServer()
         {
             // Opens the common server search, passing the current server id from Tag when it is
             // numeric. A non-numeric Tag throws inside the inner try and leaves -1, which picks
             // the overload without a current server; errors are shown and logged.
             int iRet = -1;
             int iLocX = 0;
             int iLocY = 0;

             int iIndexSS =-1;
             string sIntServerIp = "";
             DataSet oDsTemp = new DataSet();
             try
             {
                 iLocX = (this.Top - 200);
                 iLocY = (this.Left - 200);
                 Search.CommomSearch oSearchServer = new Search.CommomSearch(ref oTools);
                 try
                 {
                     if (cboServers.Tag != null)
                         iIndexSS = Convert.ToInt32(cboServers.Tag.ToString());
                 }
                 catch
                 {
                 }
                 if(iIndexSS == -1)
                     iRet = oSearchServer.Get_Servers(ref oDsTemp, this, ref sIntServerIp);
                 else
                     iRet = oSearchServer.Get_Servers(ref oDsTemp, this,iIndexSS, ref sIntServerIp);

                 if (iRet != 1)
                 {
                     return;
                 }
                 if (oDsTemp == null){
                     return;
                 }
                 if (oDsTemp.Tables.Count == 0){
                     return;
                 }
                 if (oDsTemp.Tables[0].Rows.Count == 0){
                     return;
                 }
             }
             catch (Exception oE)
             {
                 MessageBox.Show(oE.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                 try
                 {
                     oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Utilities");
                 }
                 catch
                 {
                 }
             }
         }
         //##################################################################################
         private void SearchServer()
         {
             // Loads the server list into oDsServers and binds the combo to its view with nothing
             // selected. Disabled rows are deleted from the last index down so deletions do not
             // shift rows still to be checked. AcceptChanges then removes the deleted rows from
             // the table, so later Select and RowFilter calls see only enabled servers.
             int iRet = -1;
             string sErr = "";
             string[] str = new string[1];
             Cursor.Current = Cursors.WaitCursor;
             try
             {
                 iRet = oTools.GetServerList(ref oDsServers, ref sErr);
                 if (iRet != 1)
                 {
                     MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                     return;
                 }
                 if (oDsServers == null || oDsServers.Tables.Count <= 0 || oDsServers.Tables[0] == null)
                 {
                     return;
                 }
                 if (oDsServers.Tables[0].Rows.Count > 0)
                 {
                     for (int i = oDsServers.Tables[0].Rows.Count-1; i >= 0; i--)
                     {
                         if (oDsServers.Tables[0].Rows[i]["DISABLED"].ToString().Equals("1"))
                         {
                             oDsServers.Tables[0].Rows[i].Delete();
                         }
                     }
                     oDsServers.AcceptChanges();
                     cboServers.DisplayMember = "SERVER_DESC";
                     cboServers.ValueMember = "SERVER_ID";
                     cboServers.DataSource = oDsServers.Tables[0].DefaultView;
                     cboServers.SelectedIndex = -1;
                }
             }
             catch (Exception oE)
             {
                 MessageBox.Show(oE.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                 try
                 {
                     oTools.ErrorLog(oE.ToString(), oE.Message, "", this.Name, "Search");
                 }
                 catch
                 {
                 }
             }
             finally
             {
                 str = null;
             }
         }

        //#################################################################
        private void LoadLoginImage()
        {
            // Shows the login image from the Images folder under the application path when it
            // exists; otherwise, or on any error, DisplayLoginLabels styles the controls instead.
            // Parenting the checkbox and the link to the picture box lets their transparent
            // backgrounds show the image.
            try
            {
                string sSplashImage = oTools.ApplicationPath + "\\" + "Images" + "\\" + "WrenchLoginImage.jpg";

                if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(sSplashImage)) == true)
                {
                    if (System.IO.File.Exists(sSplashImage) == true)
                    {
                        pbWrench.ImageLocation = sSplashImage;
                        chkRemember.Parent = pbWrench;
                        chkRemember.BackColor = Color.Transparent;
                        lnkForgotPwd.Parent = pbWrench;
                        lnkForgotPwd.BackColor = Color.Transparent;
                        lnkForgotPwd.ForeColor = Color.White;
                    }
                    else
                    {
                        DisplayLoginLabels();

                    }
                }
                else
                {
                    DisplayLoginLabels();

                }
            }
            catch (Exception oE)
            {
                DisplayLoginLabels();
            }
        }

        //#################################################################
        private void DisplayLoginLabels()
        {
            // Moves the checkbox, the link and both network radio buttons onto the picture box
            // with transparent backgrounds and white text; errors are rethrown to the caller.
            try
            {
                chkRemember.Parent = pbWrench;
                chkRemember.BackColor = Color.Transparent;
                chkRemember.ForeColor = Color.White;
                lnkForgotPwd.Parent = pbWrench;
                lnkForgotPwd.BackColor = Color.Transparent;
                lnkForgotPwd.ForeColor = Color.White;
                rbtInternalNW.Parent = pbWrench;
                rbtInternalNW.BackColor = Color.Transparent;
                rbtInternalNW.ForeColor = Color.White;
                rbtPublicNW.Parent = pbWrench;
                rbtPublicNW.BackColor = Color.Transparent;
                rbtPublicNW.ForeColor = Color.White;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// //#################################################################
        ///<summary>
        /// Remove Password Watermark
        /// </summary>
        /// <remarks></remarks>
        private void txtPWD_Enter(object sender, System.EventArgs e)
        {
            // An empty Tag means the box shows the placeholder, which is cleared and masked on
            // entry. TextChanged is detached meanwhile so clearing does not run
            // txtPWD_TextChanged, and the finally block re-attaches it.
            try
            {
                try
                {
                    txtPWD.TextChanged -= new EventHandler(txtPWD_TextChanged);
                    if (this.txtPWD.Tag == null || this.txtPWD.Tag.ToString().Length == 0)
                    {
                        this.txtPWD.Text = "";
                        this.txtPWD.Tag = "";
                        this.txtPWD.PasswordChar = '*';
                        this.txtPWD.UseSystemPasswordChar = true;
                        this.txtPWD.Font = new System.Drawing.Font("Tahoma", 8F, FontStyle.Regular);
                    }
                }
                catch
                {
                }
            }
            finally
            {
                txtPWD.TextChanged += new System.EventHandler(this.txtPWD_TextChanged);
            }
        }

        //#################################################################
        private void txtPWD_Leave(object sender, EventArgs e)
        {
            // Restores the gray placeholder when nothing was typed. The finally block re-attaches
            // TextChanged but detaches Enter again, so txtPWD_Enter stays off until
            // txtLogin_Leave, cboServers_Leave or chkRemember_Leave adds it back. Those remove
            // before adding, which keeps one subscription because removing an absent handler does
            // nothing.
            try
            {
                try
                {
                    txtPWD.TextChanged -= new System.EventHandler(this.txtPWD_TextChanged);
                    txtPWD.Enter -= new System.EventHandler(this.txtPWD_Enter);
                    if (this.txtPWD.Tag == null || this.txtPWD.Tag.ToString().Length == 0)
                    {
                        //Code for Password Text 
                        this.txtPWD.Font = new System.Drawing.Font("Tahoma", 8F, FontStyle.Italic);
                        this.txtPWD.PasswordChar = '\0';
                        this.txtPWD.UseSystemPasswordChar = false;
                        this.txtPWD.ForeColor = Color.Gray;
                        txtPWD.Text = "Password";
                        txtPWD.Tag = "";
                    }
                }
                catch
                {
                }
            }
            finally
            {
                txtPWD.TextChanged += new System.EventHandler(this.txtPWD_TextChanged);
                txtPWD.Enter -= new System.EventHandler(this.txtPWD_Enter);
            }
            
        }

        //#################################################################
        private void txtPWD_TextChanged(object sender, EventArgs e)
        {
            // Any text change reaching this handler counts as typed input: the box is masked and
            // black, and Tag takes the text, which is where Login reads the password. Placeholder
            // writes detach this handler so they do not reach Tag.
            try
            {
                txtPWD.PasswordChar = '*';
                txtPWD.UseSystemPasswordChar = true;
                txtPWD.ForeColor = Color.Black;
                txtPWD.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                txtPWD.Tag = txtPWD.Text;
            }
            catch
            {
            }
        }

        //#################################################################
        //Removed the Password Watermark
        private void txtLogin_TextChanged(object sender, EventArgs e)
        {
            // Changing the name copies it into Tag and discards the password: the saved-password
            // state is cleared and the password box returns to its gray placeholder with an empty
            // Tag. The masking lines at the start are undone by the placeholder block, since Tag
            // is empty at that point.
            try
            {
                try
                {
                    txtLogin.Tag = txtLogin.Text;
                    txtPWD.TextChanged -= new System.EventHandler(this.txtPWD_TextChanged);
                    this.txtPWD.PasswordChar = '*';
                    this.txtPWD.UseSystemPasswordChar = true;
                    this.txtPWD.Font = new System.Drawing.Font("Tahoma", 8F, FontStyle.Regular);
                    bPwdSaved = false;
                    sPwdSaved = "";
                    txtPWD.Tag = "";
                    txtPWD.Text = "";
                    try
                    {
                        if (this.txtPWD.Tag == null || this.txtPWD.Tag.ToString().Length == 0)
                        {
                            this.txtPWD.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Italic);
                            this.txtPWD.PasswordChar = '\0';
                            this.txtPWD.UseSystemPasswordChar = false;
                            this.txtPWD.ForeColor = Color.Gray;
                            txtPWD.Text = "Password";
                            txtPWD.Tag = sPwdSaved;
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }
            finally
            {
                txtPWD.TextChanged += new System.EventHandler(this.txtPWD_TextChanged);
            }
        }

        //#################################################################
        private void txtLogin_Leave(object sender, EventArgs e)
        {
            // Leaving the name box first resolves the server through GetServer(false); an empty
            // Tag then brings back the placeholder for the current sign-in flags. The finally
            // block re-attaches TextChanged and resets the password box's Enter handler to a
            // single subscription.
            try
            {
                try
                {
                    GetServer(false);

                    txtLogin.TextChanged -= new System.EventHandler(this.txtLogin_TextChanged);
                    if (this.txtLogin.Tag == null || this.txtLogin.Tag.ToString().Length == 0)
                    {
                        this.txtLogin.ForeColor = Color.Gray;

                        this.txtLogin.Font = new System.Drawing.Font("Tahoma", 8F, FontStyle.Italic);
                        if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                            txtLogin.Text = "Login Name/ Email Address/ Mobile Number";
                        else if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 0)
                            txtLogin.Text = "Login Name/ Email Address";
                        else if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 1)
                            txtLogin.Text = "Login Name/ Mobile Number";
                        else if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 0)
                            txtLogin.Text = "Login Name";
                    }
                }
                catch
                {
                }
            }
            finally
            {
               txtLogin.TextChanged += new System.EventHandler(this.txtLogin_TextChanged);
               txtPWD.Enter -= new EventHandler(txtPWD_Enter);
               txtPWD.Enter += new System.EventHandler(txtPWD_Enter);
	        }
        }

        /// <summary>
        /// Chooses the server for the typed name. A user tied to the default server
        /// (LOG_ON_DEF_SVR_ONLY 1) gets the view filtered to that server and selected. Otherwise,
        /// when called from Leave or with nothing selected, and the selection is not past the first
        /// item, the view is reset and a found user with the flag 0 gets the default server. A
        /// login-button call keeps a choice from the second item onward.
        /// </summary>
        private void GetServer(bool bCallFromLogin)
        {
            int iRet = -1;
            string[] p_aQuery = null;
            string sErr = string.Empty;
            DataSet dsLoginInfo = new DataSet();
            int iIndexLS = 0;
            DataSet oDsTemp = new DataSet();
            try
            {
                //servers to login is changed to have login name check
                if (txtLogin.Text.Trim() != string.Empty)
                {
                p_aQuery = new string[1];
                p_aQuery[0] = "*,SELECT DEFAULT_SERVER_ID,SM.SERVER_DESC,LOG_ON_DEF_SVR_ONLY FROM USER_MSTR UM INNER JOIN SERVER_MST SM ON UM.DEFAULT_SERVER_ID =SM.SERVER_ID WHERE ";
                if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 0)
                    p_aQuery[0] = p_aQuery[0] + " LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 0)
                    p_aQuery[0] = p_aQuery[0] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 1)
                    p_aQuery[0] = p_aQuery[0] + " MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                    p_aQuery[0] = p_aQuery[0] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";

                p_aQuery[0] = p_aQuery[0] + " AND DISABLED = 0  ";
                
                    iRet = oTools.GetData(oTools.Native, p_aQuery, ref dsLoginInfo, ref sErr);
                    if (iRet == -1)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    if (dsLoginInfo != null && dsLoginInfo.Tables.Count > 0 && dsLoginInfo.Tables[0].Rows.Count > 0 && oTools.ConvertToInt(dsLoginInfo.Tables[0].Rows[0]["LOG_ON_DEF_SVR_ONLY"].ToString()) == 1)
                    {
                        cboServers.ForeColor = Color.Black;
                        cboServers.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                        oDsServers.Tables[0].DefaultView.RowFilter = null;
                        oDsServers.Tables[0].DefaultView.RowFilter = "SERVER_ID = " + dsLoginInfo.Tables[0].Rows[0]["DEFAULT_SERVER_ID"].ToString();
                        cboServers.DisplayMember = "SERVER_DESC";
                        cboServers.ValueMember = "SERVER_ID";
                        cboServers.DataSource = oDsServers.Tables[0].DefaultView;
                        cboServers.SelectedValue = dsLoginInfo.Tables[0].Rows[0]["DEFAULT_SERVER_ID"].ToString().Trim();
                        cboServers.Tag = dsLoginInfo.Tables[0].Rows[0]["DEFAULT_SERVER_ID"].ToString().Trim();
                    }
                    else
                    {
                        if (!bCallFromLogin || cboServers.SelectedIndex==-1)
                        {
                            if (!(cboServers.SelectedIndex > 0))
                            {
                                if (oDsServers != null && oDsServers.Tables.Count > 0)
                                {
                                    oDsServers.Tables[0].DefaultView.RowFilter = null;
                                    // DataSource switches to the table itself, dropping the
                                    // earlier filter; SelectedValue 1 picks the server whose id is
                                    // 1 if there is one, and Tag takes the first row's id.
                                    cboServers.DataSource = oDsServers.Tables[0];
                                    if (oDsServers.Tables[0].Rows.Count > 0)
                                    {
                                        cboServers.SelectedValue = 1;
                                        int.TryParse(oDsServers.Tables[0].Rows[0]["SERVER_ID"].ToString().Trim(), out iIndexLS);
                                        cboServers.Tag = iIndexLS;
                                    }
                                }
                                if (dsLoginInfo != null && dsLoginInfo.Tables.Count > 0 && dsLoginInfo.Tables[0].Rows.Count > 0 && oTools.ConvertToInt(dsLoginInfo.Tables[0].Rows[0]["LOG_ON_DEF_SVR_ONLY"].ToString()) == 0)
                                {
                                    cboServers.SelectedValue = dsLoginInfo.Tables[0].Rows[0]["DEFAULT_SERVER_ID"].ToString().Trim();
                                    cboServers.Tag = dsLoginInfo.Tables[0].Rows[0]["DEFAULT_SERVER_ID"].ToString().Trim();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oE)
            {
                MessageBox.Show(oE.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        //#################################################################
        private void txtLogin_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The first key pressed on the placeholder clears it. KeyPress fires before the
            // character is inserted, so the typed character lands in an empty black box and
            // TextChanged records it in Tag.
            try
            {
                if (this.txtLogin.Tag == null || txtLogin.Tag.ToString().Length == 0)
                {
                    txtLogin.Text = "";
                    txtLogin.Tag = "";
                    txtLogin.ForeColor = Color.Black;
                    txtLogin.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                }
            }
            catch
            {
            }
        }
     
        //#################################################################
        private void cboServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tag mirrors the selected value, which Login and WindowsLogin read as the server id;
            // with no selection it becomes null.
            try
            {
                cboServers.Tag = cboServers.SelectedValue;
            }
            catch
            {
            }
        }

        //#################################################################
        private void cboServers_Leave(object sender, System.EventArgs e)
        {
            // Leaving with no server chosen shows the gray Server placeholder; the finally block
            // restores a single Enter subscription on the password box.
            try
            {
                try
                {
                    if (this.cboServers.Tag == null || this.cboServers.Tag.ToString().Length == 0 || cboServers.SelectedIndex == -1)
                    {
                        cboServers.Font = new Font("Tahoma", 8F, FontStyle.Italic);
                        this.cboServers.ForeColor = Color.Gray;
                        this.cboServers.Text = "Server";
                    }
                }
                catch
                {
                }
            }
            finally
            {
                txtPWD.Enter -= new EventHandler(txtPWD_Enter);
                txtPWD.Enter += new System.EventHandler(txtPWD_Enter);
            }
        }

        //#################################################################
        private void cboServers_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Up, Down and F4 reach the combo, switching it to the black style; every other
            // key is suppressed so the text cannot be typed over.
            try
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.F4)
                {
                    cboServers.ForeColor = Color.Black;
                    cboServers.Font = new Font("Tahoma", 8F, FontStyle.Regular);
                    return;
                }
                e.SuppressKeyPress = true;
            }
            catch
            {
            }
        }

        //#################################################################
        private void cboServers_Enter(object sender, EventArgs e)
        {
            // Entering clears the placeholder only when no server is chosen, and in every case
            // switches to the black regular style.
            try
            {
                if (this.cboServers.Tag == null || this.cboServers.Tag.ToString().Length == 0 || cboServers.SelectedIndex == -1)
                    this.cboServers.Text = "";
                this.cboServers.ForeColor = Color.Black;
                this.cboServers.Font = new System.Drawing.Font("Tahoma", 8F, FontStyle.Regular);
                return;
            }
            catch
            {
            }
        }

        private void chkRemember_Leave(object sender, EventArgs e)
        {
            // Restores a single Enter subscription on the password box, which txtPWD_Leave
            // detaches.
            try
            {
                txtPWD.Enter -= new EventHandler(txtPWD_Enter);
                txtPWD.Enter += new System.EventHandler(txtPWD_Enter);
            }
            catch
            {
            }
        }

        private void pbWrench_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Wired only to the public radio button, but it runs whenever that button changes state,
        /// so checking the internal button triggers it through the uncheck. It reads SERVER_URL or
        /// PUBLIC_SERVER_URL from the SERVER section of the config, saves the current URL for
        /// Login's failure path, and reinitialises Tools with Public_Server_URL -1 for internal and
        /// 1 for public. A missing config file changes nothing.
        /// </summary>
        private void rbtPublicNW_CheckedChanged(object sender, EventArgs e)
        {
            string sEncPName = "";
            string sDecPName = "";
            string p_sErr = "";
            string sPath = "";
            int iRet = -1;


            try
            {
                sPath = Application.StartupPath;

                if (isCalledFromPlugIn == 1)
                {
                    iRet = GetRegistryPath(ref sPath, ref p_sErr);
                    if (iRet != 1)
                        throw new Exception(p_sErr);
                }

                if (!sPath[sPath.Length - 1].ToString().Equals("\\"))
                {
                    sPath += "\\";
                }

                sPath += "WrenchConfig.xml";

                if (isCalledFromPlugIn == 1)
                {
                    //For support Integration with Outlook Startup AddIn 
                    if (isCalledFromPlugInOutlook == 1)
                    {
                        sPath = sPlugInConfigpath;
                    }
                }

                if (!System.IO.File.Exists(sPath))
                {
                    return;
                }

                if (rbtInternalNW.Checked == true)
                {
                    iRet = Shared.Manager.ReadData("SERVER", "SERVER_URL", ref sEncPName, sPath, ref p_sErr);
                    iRet = Shared.Cryptography.Decrypt_String(sEncPName, ref sDecPName, ref p_sErr);
                    sDecPName = sDecPName.Replace("\0", "");
                    // An empty decrypted URL leaves the current server unchanged and only shows a
                    // message.
                    if (sDecPName.Length > 0)
                    {
                       sOriginal_Server_URL =  oTools.ServerURL; //was added to improve the public server error correction
                       oTools.ServerURL = sDecPName;
                        oTools.Public_Server_URL = -1;
                        oTools.Initilise();
                    }
                    else
                    {
                        MessageBox.Show("Internal Server not available, Please select another server", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else if (rbtPublicNW.Checked == true)
                {
                    iRet = Shared.Manager.ReadData("SERVER", "PUBLIC_SERVER_URL", ref sEncPName, sPath, ref p_sErr);
                    iRet = Shared.Cryptography.Decrypt_String(sEncPName, ref sDecPName, ref p_sErr);
                    sDecPName = sDecPName.Replace("\0", "");
                    if (sDecPName.Length > 0)
                    {
                        sOriginal_Server_URL = oTools.ServerURL; //was added to improve the public server error correction
                        oTools.ServerURL = sDecPName;
                        oTools.Public_Server_URL = 1;
                        oTools.Initilise();
                    }
                    else
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_7736"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception oE)
            {
                MessageBox.Show(oE.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Requests a temporary password for the typed name. Empty text and each placeholder
        /// wording are rejected first; the user must then exist and not be disabled. The name is
        /// sent upper-cased, and a failure shows only a non-empty output message.
        /// </summary>
        private void lnkForgotPwd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Nucleus_GateWay.cAccessControl m_oAccessControl = new Nucleus_GateWay.cAccessControl(ref oTools);
                string sOutput = string.Empty;
                Shared.NucleusEnumerators.ReturnCode_Nucleus iRetNo = 0;

                if (txtLogin.Text.Trim().Length == 0 || txtLogin.Text == "Login Name" || txtLogin.Text == "Login Name/ Mobile Number" || txtLogin.Text == "Login Name/ Email Address" || txtLogin.Text == "Login Name/ Email Address/ Mobile Number")
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2504"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtLogin.Focus();
                    return;
                }

                string[] p_asQuery = new string[1];
                DataSet p_odDataSet = new DataSet();
                p_asQuery[0] = "*, SELECT LOGIN_ID,LOGIN_NAME, PASSWORD, USER_NAME, VALID_FROM, VALID_TO, USERDISABLED,ENABLE_PROJ_SECURITY,SHOW_PROJ_INDEPENDENT_DOCS,MAIL_INTERVEL,IS_VIP_USER,ORIGIN_CODE,PWD_LAST_EDITED_ON  ,EXT_MAIL_ID FROM USER_MSTR WHERE ";
                if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 0)
                    p_asQuery[0] = p_asQuery[0] + " LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 0)
                    p_asQuery[0] = p_asQuery[0] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                if (iAllowLoginWithEmailId == 0 && iAllowLoginWithMobile == 1)
                    p_asQuery[0] = p_asQuery[0] + " MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                if (iAllowLoginWithEmailId == 1 && iAllowLoginWithMobile == 1)
                    p_asQuery[0] = p_asQuery[0] + " EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR MOBILE = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "' OR LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text.ToString()) + "'";
                int iRt = oTools.GetData(oTools.Native, p_asQuery, ref p_odDataSet, ref sErr);

                if (p_odDataSet == null || !(p_odDataSet.Tables.Count > 0))
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_4282"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (p_odDataSet.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_1870") + Environment.NewLine + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (Convert.ToInt32(p_odDataSet.Tables[0].Rows[0]["USERDISABLED"].ToString()) == 1)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_3609"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                iRetNo = m_oAccessControl.GetTemporaryPassword(txtLogin.Text.ToUpper(), ref sOutput);
                if (iRetNo == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9407"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    if (sOutput.Length > 0)
                    {
                        MessageBox.Show(sOutput, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                } 
            }
            catch (Exception oE)
            {
                MessageBox.Show(oE.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        /// <summary>
        /// Reads the email and mobile sign-in flags from SYS_CONFIG. A failed query with an empty
        /// error stays silent and leaves both flags 0; non-numeric values also give 0 because
        /// TryParse resets the field.
        /// </summary>
        private void GetLoginDisplay()
        {
            string[] p_sQrry = new string[1];
            int iRet = -1;
            string sLK = string.Empty;

            try
            {
                p_sQrry[0] = "*, SELECT ALLOW_LOGIN_WITH_EMAIL,ALLOW_LOGIN_WITH_MOBILE_NO FROM SYS_CONFIG";
                iRet = oTools.GetData(oTools.Native, p_sQrry, ref oDsUserDetails, ref sLK);
                if (iRet != 1)
                {
                    if (sLK!=string.Empty && sLK.Length>0)
                        throw new Exception(sLK);
                }
                else
                {
                    if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 0 && oDsUserDetails.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDsUserDetails.Tables[0].Rows[0]["ALLOW_LOGIN_WITH_EMAIL"].ToString(), out iAllowLoginWithEmailId);
                        int.TryParse(oDsUserDetails.Tables[0].Rows[0]["ALLOW_LOGIN_WITH_MOBILE_NO"].ToString(), out iAllowLoginWithMobile);
                    }
                }
            }
            catch (Exception oW)
            {
                try
                {
                    oTools.ErrorLog(oW.ToString(), oW.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (oW.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(oW.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Fills the three ref values from the first USER_MSTR row whose login name, mobile or
        /// external mail equals the typed text. With no row they keep the caller's values, which
        /// Login passes in empty; errors are logged and shown, not thrown.
        /// </summary>
        private void GetLoginName(ref string sLoginName, ref string sMobileNo, ref string sEmailId)
        {
            string[] p_sQrry = new string[1];
            int iRet = -1;
            string sLK = string.Empty;
            DataSet dsData = new DataSet();

            try
            {
                p_sQrry[0] = "*, SELECT LOGIN_NAME, MOBILE, EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(txtLogin.Text) + "' OR MOBILE = N'" + oTools.CompileSQL(txtLogin.Text)  + "' OR EXT_MAIL_ID = N'" + oTools.CompileSQL(txtLogin.Text)  + "'";
                iRet = oTools.GetData(oTools.Native, p_sQrry, ref dsData, ref sLK);
                if (iRet != 1)
                {
                    if (sLK != string.Empty && sLK.Length > 0)
                        throw new Exception(sLK);
                }
                else
                {
                    if (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                    {
                        sLoginName = dsData.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                        sMobileNo = dsData.Tables[0].Rows[0]["MOBILE"].ToString();
                        sEmailId = dsData.Tables[0].Rows[0]["EXT_MAIL_ID"].ToString();
                    }
                }
            }
            catch (Exception oW)
            {
                try
                {
                    oTools.ErrorLog(oW.ToString(), oW.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (oW.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(oW.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
    
}

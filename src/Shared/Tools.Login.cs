using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Login part of the tool object: who is logged in on which server, the session (token) the gateway checks,
    /// and the system settings read at login. A session is a LOGIN_DETAILS row (its LOGIN_ID and TOKEN) with
    /// its USER_LOG row (LOGIN_ON, LOGOUT_ON).
    /// </summary>
    public partial class Tools
    {
        // Login state ------------------------------------------------------------------------------
        public string UserId = string.Empty;
        public string SloginID = string.Empty;
        public string msLogin_ID = string.Empty;
        public string sToken = string.Empty;
        public string Password = string.Empty;
        public long LogID;
        public bool LDAPAuthentication;
        public string LDAPDomainUser = string.Empty;
        public bool LoggingOff;
        public int LoginSessionExpired;
        public bool bAdminGroupUser;
        public bool bExplorerLoded;
        public bool bPasswordChanged;
        public bool DemoLicence;
        public bool IsLoggERROR;
        public string UserOriginCode = string.Empty;
        public int iIsVipuser;
        public int iMailIntervel;
        public int ProjectSecurity;
        public int ShowProjIndependentDocs;
        public int TaskSecurity;
        public int PlantID = 1;
        public int OrganisationKey = 1;
        public KeyboardEventHandler oKeyboardEventHandler;

        // Servers ----------------------------------------------------------------------------------
        public string ApplicationPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        public string ServerURL = string.Empty;
        public int Public_Server_URL = -1;
        public string WebAPIURL = string.Empty;
        public string sLogOnServerURL = string.Empty;
        public string sLogOnServerExternalURL = string.Empty;
        public string InternalAtomURL = string.Empty;
        public string ExternalAtomURL = string.Empty;
        public string LogOnServerName = string.Empty;
        public int LogOnServerID;
        public int MainServerID = 1;
        public static int HourDifference;
        public static int MinuteDifference;

        // System settings read at login ------------------------------------------------------------
        public int IntegratePart, IntegrateBOM, IntegratePDFViewer, IntegrateCertification, IntegrateBlog, IntegrateDashboard,
            IntegrateFactoryOrder, IntegrateContentSearch, IntegrateWrenchDrive;
        public int DocumentPublishing;
        public int ShowUploadManager;
        public int GetTimeLogSetting;
        public int iCustomLOVDisplayStyle = -1;
        public long lMaxFileSizeAllowed;
        public DataSet dsMappingMaster = new DataSet();

        // Modules the user sees in the explorer ----------------------------------------------------
        public bool blShowPersonalFolderOnly, blShowWrenchEnterprise, blShowPersonalFolder, blShowWorkspace, blShowTransmittal,
            blShowDocSearch, blShowPartSearch, blShowBOMSearch, blShowDashboard, blShowCustomReport, blShowContolPanel,
            blShowGenealogy, blShowUtilities;

        /// <summary>0: login name and password, 1: Windows (domain) login, 2: either. Settings file AUTHENTICATION/TYPE.</summary>
        public int AuthenticationType
        {
            get { return ConvertToInt(Setting("AUTHENTICATION", "TYPE", "0")); }
        }

        /// <summary>
        /// Logs the user on at the server: sLoginName as escaped by CompileSQL (a login name, or the e-mail id or
        /// mobile number SYS_CONFIG allows), sPassword encrypted. Returns 1 with the session open (sToken, SloginID),
        /// (int)UserStatus.DefaultServer where the server is not the user's default one (identity to be verified
        /// first, no session), or -1 with rsErr set.
        /// </summary>
        public int Login(string sLoginName, string sPassword, string sServerId, ref string rsErr)
        {
            try
            {
                DataRow oUser;
                int iServerId;
                if (CheckLogin(sLoginName, sPassword, sServerId, out oUser, out iServerId, ref rsErr) != 1) return -1;
                int iDefault = ConvertToInt(oUser["DEFAULT_SERVER_ID"]);
                if (iDefault > 0 && iDefault != iServerId)
                    return (int)Nucleus_GateWay.Utilities.UserStatus.DefaultServer;
                return StartSession(Convert.ToString(oUser["LOGIN_NAME"]), iServerId, ref rsErr);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "Login", "Tools", "Shared");
                return -1;
            }
        }

        /// <summary>Opens a new session for the logged-in user (after the gateway found the token expired). Returns 1 or -1.</summary>
        public int Relogin(ref string rsErr)
        {
            try
            {
                string sEncrypted = string.Empty;
                if (Cryptography.Encrypt_String(Password, ref sEncrypted, ref rsErr) != 1) return -1;
                DataRow oUser;
                int iServerId;
                if (CheckLogin(CompileSQL(LoginName), sEncrypted, LogOnServerID.ToString(), out oUser, out iServerId, ref rsErr) != 1) return -1;
                return StartSession(LoginName, iServerId, ref rsErr);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Opens the session of a user whose login was checked: sets sToken, SloginID. Returns 1.</summary>
        public int StartSession(string sLoginName, int iServerId, ref string rsErr)
        {
            string sHost = string.Empty, sIp = string.Empty;
            GetMachineNameAndIp(ref sHost, ref sIp, ref rsErr);
            int iLoginId;
            sToken = OpenSession(sLoginName, iServerId, sHost, sIp, out iLoginId);
            SloginID = msLogin_ID = iLoginId.ToString(CultureInfo.InvariantCulture);
            return 1;
        }

        /// <summary>Writes the session rows (LOGIN_DETAILS, USER_LOG) and gives back its token and LOGIN_ID.</summary>
        public string OpenSession(string sLoginName, int iServerId, string sMachine, string sIp, out int riLoginId)
        {
            string sNewToken = Guid.NewGuid().ToString("N");
            riLoginId = ConvertToInt(Query("INSERT INTO LOGIN_DETAILS (LOGIN_NAME, SERVER_ID, LOGIN_DATE, LAST_ACCESS_TIME, TOKEN) "
                + "VALUES (@p0, @p1, GETDATE(), GETDATE(), @p2) RETURNING LOGIN_ID", sLoginName, iServerId, sNewToken).Rows[0][0]);
            Execute("INSERT INTO USER_LOG (LOGIN_NAME, SERVER_ID, SRV_LOGIN_ID, MACHINE_NAME, IP_ADDRESS, LOGIN_ON) VALUES (@p0, @p1, @p2, @p3, @p4, GETDATE())",
                sLoginName, iServerId, riLoginId, sMachine, sIp);
            return sNewToken;
        }

        /// <summary>Finds the user and checks password and server. Returns 1, or -1 with rsErr set to the message.</summary>
        private int CheckLogin(string sLoginName, string sPassword, string sServerId, out DataRow roUser, out int riServerId, ref string rsErr)
        {
            roUser = null;
            riServerId = ConvertToInt(sServerId);
            string sName = (sLoginName ?? string.Empty).Replace("''", "'").Trim();
            DataTable oDt = Query("SELECT U.LOGIN_NAME, U.PASSWORD, U.USERDISABLED, U.DEFAULT_SERVER_ID FROM USER_MSTR U CROSS JOIN (SELECT "
                + "COALESCE(MAX(ALLOW_LOGIN_WITH_EMAIL), 0) E, COALESCE(MAX(ALLOW_LOGIN_WITH_MOBILE_NO), 0) M FROM SYS_CONFIG) C "
                + "WHERE U.LOGIN_NAME = @p0 OR (C.E = 1 AND U.EXT_MAIL_ID = @p0) OR (C.M = 1 AND U.MOBILE = @p0) "
                + "ORDER BY CASE WHEN U.LOGIN_NAME = @p0 THEN 0 ELSE 1 END", sName);
            if (oDt.Rows.Count == 0) { rsErr = WMsg.MsgManager.GetMessage("M_1870"); return -1; }
            roUser = oDt.Rows[0];
            if (ConvertToInt(roUser["USERDISABLED"]) == 1) { rsErr = WMsg.MsgManager.GetMessage("M_3609"); return -1; }
            if (!string.Equals(Convert.ToString(roUser["PASSWORD"]).Trim(), sPassword, StringComparison.Ordinal))
            {
                rsErr = WMsg.MsgManager.GetMessage("M_6262");
                return -1;
            }
            if (Query("SELECT 1 FROM SERVER_MST WHERE SERVER_ID = @p0 AND DISABLED = 0", riServerId).Rows.Count == 0)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_2636");
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// After a Windows login: the suite login mapped to the domain user (rsDomainUser "DOMAIN\user" or
        /// "user@domain") in USER_AUTHENTICATION_DETAILS, its server (where none was chosen) and its password.
        /// Returns 1, 0 where the domain user is mapped to no login, -1 on error.
        /// </summary>
        public int ValidateAuthentication(ref string rsDomainUser, ref string rsServerId, ref string rsPassword, ref string rsErr)
        {
            try
            {
                string sDomain = string.Empty, sUser = rsDomainUser ?? string.Empty;
                int i = sUser.IndexOf('\\');
                if (i >= 0) { sDomain = sUser.Substring(0, i); sUser = sUser.Substring(i + 1); }
                else if ((i = sUser.IndexOf('@')) >= 0) { sDomain = sUser.Substring(i + 1); sUser = sUser.Substring(0, i); }
                DataTable oDt = Query("SELECT U.LOGIN_NAME, U.PASSWORD, U.DEFAULT_SERVER_ID FROM USER_AUTHENTICATION_DETAILS A "
                    + "INNER JOIN USER_MSTR U ON U.LOGIN_NAME = A.LOGIN_NAME WHERE A.DOMAIN_MACID = @p0 AND A.WINDOWS_USER_NAME = @p1", sDomain, sUser);
                if (oDt.Rows.Count == 0) return 0;
                string sPassword = string.Empty;
                if (Cryptography.Decrypt_String(Convert.ToString(oDt.Rows[0]["PASSWORD"]), ref sPassword, ref rsErr) != 1) return -1;
                rsDomainUser = Convert.ToString(oDt.Rows[0]["LOGIN_NAME"]);
                rsPassword = sPassword;
                if (string.IsNullOrWhiteSpace(rsServerId)) rsServerId = Convert.ToString(oDt.Rows[0]["DEFAULT_SERVER_ID"]);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Checks a password against PASSWORD_POLICIES: length, upper/lower case letters, digits, special characters
        /// and, for a new password, that it holds neither the login name nor the user name. Returns 1 when it
        /// complies, 0 when not (rsErr: the policy as DISPLAY_POLICIES states it), -1 on error.
        /// </summary>
        public int ValidatePassword(string sPassword, string sLoginName, string sUserName, bool bNewPassword, ref string rsErr)
        {
            try
            {
                DataTable oDt = Query("SELECT MIN_PWD_LENGTH, MIN_UPPER_CASE, MIN_LOWER_CASE, MIN_NUMERIC, MIN_SPECIAL_CHAR, DISPLAY_POLICIES FROM PASSWORD_POLICIES");
                if (oDt.Rows.Count == 0) return 1;
                DataRow r = oDt.Rows[0];
                string s = sPassword ?? string.Empty;
                bool bOk = s.Length >= ConvertToInt(r["MIN_PWD_LENGTH"])
                    && s.Count(char.IsUpper) >= ConvertToInt(r["MIN_UPPER_CASE"])
                    && s.Count(char.IsLower) >= ConvertToInt(r["MIN_LOWER_CASE"])
                    && s.Count(char.IsDigit) >= ConvertToInt(r["MIN_NUMERIC"])
                    && s.Count(c => !char.IsLetterOrDigit(c)) >= ConvertToInt(r["MIN_SPECIAL_CHAR"]);
                if (bOk && bNewPassword)
                    foreach (string sName in new[] { sLoginName, sUserName })
                        if (!string.IsNullOrWhiteSpace(sName) && s.IndexOf(sName.Trim(), StringComparison.OrdinalIgnoreCase) >= 0) bOk = false;
                if (bOk && bNewPassword && IsRecentPassword(s, sLoginName))
                {
                    rsErr = "The password is one of the last ones used; choose another one.";
                    return 0;
                }
                if (bOk) return 1;
                rsErr = Convert.ToString(r["DISPLAY_POLICIES"]);
                return 0;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Returns 1 where no maintenance runs (SYS_CONFIG.MAINTENANCE_MODE), -1 while it does.</summary>
        public int CheckMaintenanceProgress(ref string rsErr, bool bAtLogin, string sLoginName)
        {
            string sMode = string.Empty;
            if (GetFieldValue("SELECT MAINTENANCE_MODE FROM SYS_CONFIG", ref sMode, ref rsErr) != 1) return -1;
            return ConvertToInt(sMode) == 1 ? -1 : 1;
        }

        /// <summary>The servers the user may log on to (SERVER_MST).</summary>
        public int GetServerList(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            return GetData(Native, new[] { "SERVERS, SELECT SERVER_ID, SERVER_DESC, SERVER_URL, DISABLED FROM SERVER_MST ORDER BY SERVER_ID" }, ref roDs, ref rsErr);
        }

        /// <summary>This machine's name and IPv4 address. Returns 1 or -1.</summary>
        public int GetMachineNameAndIp(ref string rsHostName, ref string rsIp, ref string rsErr)
        {
            try
            {
                rsHostName = Dns.GetHostName();
                IPAddress oIp = Dns.GetHostAddresses(rsHostName).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                rsIp = oIp == null ? "127.0.0.1" : oIp.ToString();
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>The database server's UTC offset ("hh:mm:ss", "-hh:mm:ss") and whether daylight saving is on ("1"/"0").</summary>
        public int GetServerTimeZone(ref string rsTimeZone, ref string rsIsDst, ref string rsErr)
        {
            try
            {
                DataRow r = Query("SELECT CAST(LOCALTIMESTAMP - (now() AT TIME ZONE 'UTC') AS TEXT) AS TZ, CASE WHEN extract(timezone FROM now()) > "
                    + "LEAST(extract(timezone FROM date_trunc('year', now())), extract(timezone FROM date_trunc('year', now()) + interval '6 months')) THEN '1' ELSE '0' END AS DST").Rows[0];
                rsTimeZone = Convert.ToString(r["TZ"]);
                rsIsDst = Convert.ToString(r["DST"]);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Whether the install runs as a demo. A licence is verified by the suite's licensing service, which is not part
        /// of this library: without it no licence counts as valid, so the install stays a demo.
        /// </summary>
        public int IsDemoLicence(ref bool rbDemo, ref string rsErr)
        {
            rbDemo = true;
            return 1;
        }

        /// <summary>Whether the licence has expired: with no licence that can be verified here (see IsDemoLicence), it has.</summary>
        public int IsLicenseExpired(ref bool rbExpired, ref string rsErr)
        {
            rbExpired = true;
            return 1;
        }

        /// <summary>How custom LOVs are shown (SYS_CONFIG.CUSTOM_LOV_DISPLAY_STYLE) into iCustomLOVDisplayStyle.</summary>
        public int GetCustomLovDisplayStyle(ref string rsErr)
        {
            string sValue = string.Empty;
            if (GetFieldValue("SELECT CUSTOM_LOV_DISPLAY_STYLE FROM SYS_CONFIG", ref sValue, ref rsErr) != 1) return -1;
            iCustomLOVDisplayStyle = ConvertToInt(sValue);
            return 1;
        }

        /// <summary>The largest file (bytes) an external user may add (SYS_CONFIG.MAX_FILE_SIZE_ALLOWED) into lMaxFileSizeAllowed.</summary>
        public int GetMaximumFileSizeAllowed(ref string rsErr)
        {
            string sValue = string.Empty;
            if (GetFieldValue("SELECT MAX_FILE_SIZE_ALLOWED FROM SYS_CONFIG", ref sValue, ref rsErr) != 1) return -1;
            long.TryParse(sValue, out lMaxFileSizeAllowed);
            return 1;
        }

        /// <summary>Loads the field mapping master (MAPPING_MASTER) into roTools.dsMappingMaster.</summary>
        public int GetMappingMaster(Tools roTools)
        {
            string sErr = string.Empty;
            DataSet oDs = new DataSet();
            if (roTools.GetData(roTools.Native, new[] { "MAPPING_MASTER, SELECT * FROM MAPPING_MASTER" }, ref oDs, ref sErr) != 1) return -1;
            roTools.dsMappingMaster = oDs;
            return 1;
        }

        /// <summary>Starts the diagnostics of a user action: a line in the error log where ENABLE_ERR_LOG is on.</summary>
        public void DiagStart()
        {
            if (IsLoggERROR) ErrorLog(string.Empty, "Diagnostics start", "DiagStart", "Tools", "Shared");
        }

        /// <summary>Sets the labels of the form from FORM_LABELS (FORM_ID, CONTROL_NAME, CAPTION); a control with no row keeps the designer's text.</summary>
        public int Localize(Form oForm, Enumerators.FormID eFormId)
        {
            try
            {
                foreach (DataRow r in Query("SELECT CONTROL_NAME, CAPTION FROM FORM_LABELS WHERE FORM_ID = @p0", (int)eFormId).Rows)
                    foreach (Control c in oForm.Controls.Find(Convert.ToString(r["CONTROL_NAME"]), true))
                        c.Text = Convert.ToString(r["CAPTION"]);
                return 1;
            }
            catch (Exception ex)
            {
                ErrorLog(ex.ToString(), ex.Message, "Localize", "Tools", "Shared");
                return -1;
            }
        }

        /// <summary>(Re)connects the tool object to the server: the gateway works on the database, so this checks it answers.</summary>
        public int Initilise()
        {
            string sDate = string.Empty, sErr = string.Empty;
            return GetDate(ref sDate, ref sErr);
        }

        private System.Windows.Forms.Timer oMailTimer;

        /// <summary>Raised every iMailIntervel minutes after login: the main window checks for new mail then.</summary>
        public event EventHandler MailIntervalElapsed;

        /// <summary>Starts (or stops, where iMailIntervel is 0) the timer of the mail check.</summary>
        public void InvokeTimer()
        {
            if (oMailTimer != null) { oMailTimer.Stop(); oMailTimer.Dispose(); oMailTimer = null; }
            if (iMailIntervel <= 0) return;
            oMailTimer = new System.Windows.Forms.Timer { Interval = iMailIntervel * 60000 };
            oMailTimer.Tick += (s, e) => MailIntervalElapsed?.Invoke(this, EventArgs.Empty);
            oMailTimer.Start();
        }
    }
}

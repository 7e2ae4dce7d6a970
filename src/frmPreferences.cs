/*
 * A preferences dialog. On Load it enables sections from flags on the shared Tools object, selects
 * the saved startup module, sizes itself for the optional network-drive group and shows the user's
 * stored picture. Most buttons open child dialogs that receive the same Tools object by ref. Save
 * writes the startup index and picture file id into the user's USER_MSTR row and closes the form.
 * The drive button reads server settings, writes two XML files and maps a persistent drive.
 * picImage.Tag and btnUpLoad.Tag carry the picture state from the photo buttons to Save, and sSQL,
 * sStatus, iRet and sErr are scratch fields that each method resets before use.
 */
namespace Utilities
{

    #region NameSpaces

    #region SystemNameSpaces
    using System;
    using System.Data;
    using System.Windows.Forms;
    #endregion
    #endregion

    public partial class frmPreferences : System.Windows.Forms.Form
    {

        #region "VariableDeclaration"

        /// <summary>
        /// Set only by the ref constructor. Load and nearly every handler dereference it, so a form
        /// built with the parameterless constructor has no data source.
        /// </summary>
        Shared.Tools oTools = null;
        /// <summary>
        /// Filled by GetUserDetails with the e-mail and password row of the current login; no other
        /// method here reads it.
        /// </summary>
        DataSet oDs = null;
        /// <summary>
        /// One-element statement buffer shared by several methods. Every method that uses it
        /// allocates a new array first, and isWindInegratedInENT and UserDetails set it to null in
        /// finally, so no method may rely on a value left by another.
        /// </summary>
        string[] sSQL = null;
        /// <summary>
        /// Status buffer handed to ExecuteSQL. Each method that uses it reallocates it, and
        /// isWindInegratedInENT clears it in finally.
        /// </summary>
        string[] sStatus = null;
        /// <summary>
        /// Result code shared by several methods, each resetting it to -1 on entry. SaveXML,
        /// WriteOverLayInfoToXML and the drive button declare a local of the same name that hides
        /// this field.
        /// </summary>
        int iRet = -1;
        /// <summary>
        /// Error text written by GetData and ExecuteSQL calls; Load's catch shows it after the
        /// exception message.
        /// </summary>
        string sErr = "";

        /// <summary>
        /// Caption of SaveXML's message boxes; the other methods caption with
        /// oTools.ApplicationName instead.
        /// </summary>
        string sProductName = "Wrench EPC .Net";
        /// <summary>
        /// True while Shift is down: KeyDown sets it and any KeyUp clears it. Because the form has
        /// KeyPreview on, it sees keys before its controls do. label11_DoubleClick reads it as the
        /// gate for the login-details view.
        /// </summary>
        bool bShiftMasked = false;
        /// <summary>
        /// Copied from frmClearCache's own field after that dialog closes, where 1 means a clear
        /// happened. It is public, so code holding this form can read it.
        /// </summary>
        public int iCacheCleared = 0;

        /// <summary>
        /// Selects the single USER_MSTR column that UpdateUserMaster writes: Password maps to
        /// PASSWORD and Email_ID maps to EXT_MAIL_ID.
        /// </summary>
        enum UserMasterField
        {
            Password,
            Email_ID
        }

        #endregion

        #region "FormEvents"
        /// <summary>
        /// default constructor for Preferences
        /// </summary>
        public frmPreferences()
        {
            // Builds the controls only and leaves oTools null.
            InitializeComponent();
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="roTools">Tools Object Passed as Pointer</param>
        public frmPreferences(ref Shared.Tools roTools)
        {
            InitializeComponent();
            // Keeps the caller's Tools reference; every child dialog opened from this form
            // receives it by ref in turn.
            oTools = roTools;

        }

        /*::::::::::::::::::::::::::PASSWORD SECTION:::::::::::::::::::::::::::::::::::*/
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Opens the password dialog for the current login and user name with mode argument 0.
            // Any exception is swallowed, including the one a null oTools would raise, so a
            // failure shows nothing.
            try
            {
                frmChangePassword aChangePwd = new frmChangePassword(ref oTools,oTools.LoginName,oTools.UserName,0);
                aChangePwd.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// updating into user master
        /// </summary>
        /// <param name="Password"></param>
        /// <param name="EmailId"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int UpdateToUserMaster(string Password, string EmailId, ref string sErr)
        {
            // A negative ExecuteSQL code is passed back unchanged, an exception gives -1 with the
            // message in the sErr parameter plus a log entry, and success gives 1.
            iRet = -1;
            try
            {
                sSQL = new string[1];
                // One UPDATE writes both the password and the external mail id of the row whose
                // LOGIN_NAME is the current login. Each value goes through CompileSQL before it is
                // placed inside an N'...' literal.
                sSQL[0] = "UPDATE  USER_MSTR SET PASSWORD = N'" + oTools.CompileSQL(Password) + "' ,EXT_MAIL_ID = N'" + oTools.CompileSQL(EmailId) + "'" +
                "WHERE (LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "')";

                sStatus = new string[1];

                iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sStatus, ref sErr);
                if (iRet < 0)
                {
                    return iRet;
                }
            }

            catch (Exception Ex)
            {
                iRet = -1;
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                return iRet;
            }
            iRet = 1;
            return iRet;
        }

        private int UpdateUserMaster(UserMasterField eUserMasterField, string vsUserMasterData, ref string rsErr)
        {
            // Unlike UpdateToUserMaster, the result is only -1 or 1: a negative ExecuteSQL code is
            // not passed through but replaced by iRetVal's -1.
            iRet = -1;
            int iRetVal = -1;
            string lsUserMasterField = "";
            sSQL = new string[1];
            sStatus = new string[1];
            try
            {
                switch (eUserMasterField)
                {
                    case UserMasterField.Password:
                        lsUserMasterField = "PASSWORD";
                        break;
                    case UserMasterField.Email_ID:
                        lsUserMasterField = "EXT_MAIL_ID";
                        break;
                }
                //SQL String
                sSQL[0] = "UPDATE  USER_MSTR SET " + lsUserMasterField + " =  N'" + oTools.CompileSQL(vsUserMasterData) + "' WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sStatus, ref sErr);
                if (iRet < 0)
                {
                    return iRetVal;
                }
            }
            catch (Exception Ex)
            {
                iRet = -1;
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                return iRetVal;
            }
            iRetVal = 1;
            return iRetVal;
        }

        private void SaveXML()
        {
            int iRet = -1;
            string sErr = "";
            string sAppPath = "";
            string sServer = "";
            string sProxyURL = "";
            string sProxyUserName = "";
            string sProxyPassword = "";
            string sEncServerURL = "";
            string sEncProxyURL = "";
            string sEncProxyUserName = "";
            string sEncProxyPassword = "";
            // A blank server URL stops the save: a warning is shown, focus moves to the box and
            // nothing is written.
            if (txtServerURL.Text.ToString().Trim().Equals(""))
            {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_2531"), sProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtServerURL.Focus();
            }

            else
            {
                try
                {
                    // All four values are trimmed, so surrounding spaces never reach the file.
                    sServer = txtServerURL.Text.ToString().Trim();
                    sProxyURL = txtProxyURL.Text.ToString().Trim();
                    sProxyUserName = txtProxyUserName.Text.ToString().Trim();
                    sProxyPassword = txtProxyPassword.Text.ToString().Trim();

                    // Each value is encrypted before it is written, and all four calls share one
                    // error buffer.
                    iRet = Shared.Cryptography.Encrypt_String(sServer, ref sEncServerURL, ref sErr);
                    iRet = Shared.Cryptography.Encrypt_String(sProxyURL, ref sEncProxyURL, ref sErr);
                    iRet = Shared.Cryptography.Encrypt_String(sProxyUserName, ref sEncProxyUserName, ref sErr);
                    iRet = Shared.Cryptography.Encrypt_String(sProxyPassword, ref sEncProxyPassword, ref sErr);

                    sAppPath = Application.StartupPath;
                    // Adds a backslash only when StartupPath lacks one. For example, "C:\App"
                    // becomes "C:\App\" and then gets the file name, while a path already ending
                    // in "\" is not doubled.
                    if (!sAppPath[sAppPath.Length - 1].ToString().Equals(@"\"))
                    {
                        sAppPath += @"\";
                    }
                    sAppPath += "WrenchConfig.xml";

                    // Four SERVER keys receive the encrypted values. Then seven AUTHENTICATION
                    // keys are set to empty strings, so saving the server settings also blanks any
                    // stored login and debug entries.
                    iRet = ConfigGen.ConfigManager.WriteData("SERVER", "SERVER_URL", sEncServerURL, sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("SERVER", "PROXY_URL", sEncProxyURL, sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("SERVER", "PROXY_USER_NAME", sEncProxyUserName, sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("SERVER", "PROXY_PASSWORD", sEncProxyPassword, sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("AUTHENTICATION", "REMEMBER_ME", "", sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("AUTHENTICATION", "LOGIN_NAME", "", sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("AUTHENTICATION", "PASSWORD", "", sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("AUTHENTICATION", "SERVER_ID", "", sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("AUTHENTICATION", "SERVER_NAME", "", sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("AUTHENTICATION", "DEBUG_MODE", "", sAppPath, ref sErr);
                    iRet = ConfigGen.ConfigManager.WriteData("AUTHENTICATION", "DEBUG_STATUS", "", sAppPath, ref sErr);
                    // The success message text is followed by the full file path.
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_601") + sAppPath, sProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    // The error is shown with the product caption and then logged; a failing
                    // logger is ignored.
                    MessageBox.Show(ex.Message, sProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                    }
                    catch { }
                }
            }
        }
        /*::::::::::::::::::::::::::EMAIL SECTION:::::::::::::::::::::::::::::::::::*/

        /// <summary>
        /// Load preferences
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmPreferences_Load(object sender, EventArgs e)
        {
            // Resets the shared result and error fields so that Load's error box shows only text
            // produced during this load.
            iRet = -1;
            sErr = "";

            try
            {
                // In personal-folder-only mode, or when enterprise features are hidden, groupBox6
                // (view configuration) and groupBox3 (startup combo) are disabled; otherwise both
                // are enabled.
                if (oTools.blShowPersonalFolderOnly || !oTools.blShowWrenchEnterprise)
                {
                    this.groupBox6.Enabled = false;
                    this.groupBox3.Enabled = false;
                }
                else
                {
                    this.groupBox6.Enabled = true;
                    this.groupBox3.Enabled = true;
                }

                Shared.CWEIManager oCwi = null;
                object oForm = null;
               
                try
                {

                    // StartupModule is either the text "DashBoard", which is chosen by item, or a
                    // numeric index into the combo's seven items. For example, 2 selects the third
                    // item, while 9 or a value that does not convert throws, and the catch falls
                    // back to index 0.
                    if (oTools.StartupModule.ToString() == "DashBoard")
                    {
                        cboStartup.SelectedItem = "DashBoard";
                    }
                    else
                    {
                        cboStartup.SelectedIndex = Convert.ToInt32(oTools.StartupModule);
                    }
                }
                catch
                {
                    cboStartup.SelectedIndex = 0;
                }

                #region "WIND Sharing Drive"
                // Only the value 1 shows the drive group and sets the form height to 607 pixels;
                // any other value hides the group at 550.
                if (oTools.IntegrateWrenchDrive == 1)
                {
                    grpWrenchDrive.Visible = true;
                    this.Height = 607;
                }
                else
                {
                    grpWrenchDrive.Visible = false;
                    this.Height = 550;
                }
                #endregion

                // Both the group caption and the hint text carry the user's display name.
                gbPassword.Text = "Password for " + oTools.UserName;
                lblPassword.Text = "To change the password for " + oTools.UserName + ", click Reset Password";

                // Fills picImage and sets picImage.Tag, which Save reads later; it relies on
                // oTools already being set.
                LoadImage();
                #region
                // The extension manager receives this form as an object reference. A result other
                // than 1 is ignored and loading carries on.
                oCwi = new Shared.CWEIManager(ref oTools);
                oForm = this;
                if (oCwi.Initialise("Utilities.dll", "frmPreferences", ref oForm, ref sErr) != 1)
                {
                    //Nothing, as Preference cannot be extended
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Shows the exception text plus whatever sErr holds from earlier steps, then logs
                // the error.
                System.Windows.Forms.MessageBox.Show(ex.Message+Environment.NewLine+sErr, oTools.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch { }
            }
        }

        /// <summary>
        /// Chekc wheteher the WIND ENT is integrated
        /// </summary>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int isWindInegratedInENT(ref string sErr)
        {
            DataSet dsWIND = null;
            int iRetVal;
            int iRetValue = -1;

            try
            {
                sSQL = new string[1];
                sStatus = new string[1];


                // Result: 1 when INTEGRATE_WIND in the first row is 1, 0 for any other number, -1
                // when no row returns, and GetData's own code when that code is not 1. For
                // example, "1" gives 1 and "0" gives 0, while an empty value makes Convert.ToInt16
                // throw and the catch returns -1.
                sSQL[0] = "*, SELECT INTEGRATE_WIND FROM CONFIG_INTEGRATION";
                dsWIND = new DataSet();

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsWIND, ref sErr);
                if (iRetVal == 1)
                {
                    if (dsWIND != null && dsWIND.Tables.Count > 0 && dsWIND.Tables[0].Rows.Count > 0)
                    {
                        if (Convert.ToInt16(dsWIND.Tables[0].Rows[0]["INTEGRATE_WIND"].ToString()) == 1)
                            iRetValue = 1;
                        else
                            iRetValue = 0;
                    }
                    else
                        iRetValue = -1;
                }
                else
                {
                    iRetValue = iRetVal;
                }
                return iRetValue;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Masters");
                }
                catch { }
                return iRetValue;
            }
            finally
            {
                // The finally block clears the shared sSQL and sStatus fields as well as the
                // locals, so later callers must reallocate them.
                dsWIND = null;
                sStatus = null;
                iRetVal = -1;
                sSQL = null;
            }
        }

        /// <summary>
        /// Load user image
        /// </summary>
        private void LoadImage()
        {
            try
            {
                // Tag starts at "0", meaning no picture. It changes only when the query yields a
                // non-null, non-empty IMAGE_FILE_ID.
                picImage.Tag = "0";
                string lsErrMsg = string.Empty;
                int flagVal = -1;
                string[] oSql = new string[1];
                DataSet oDSet = new DataSet();
                oSql[0] = "*, select IMAGE_FILE_ID  from USER_MSTR where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                flagVal = oTools.GetData(oTools.Native, oSql, ref oDSet, ref lsErrMsg);
                // Any GetData result other than 1 leaves the tag at "0" and the box empty.
                if (flagVal != 1)
                {
                    return;
                }
                if (oDSet != null && oDSet.Tables.Count > 0 && oDSet.Tables[0].Rows.Count > 0 &&
                                        oDSet.Tables[0].Rows[0][0] != DBNull.Value &&
                                         oDSet.Tables[0].Rows[0][0].ToString() != "")
                {
                    // For example, IMAGE_FILE_ID 57 first sets Tag to the int 57. ShowImage then
                    // replaces it with "57" on a good download or "-1" on a failed one. A
                    // non-numeric value throws and is swallowed by the empty catch.
                    picImage.Tag = Convert.ToInt32(oDSet.Tables[0].Rows[0][0].ToString());
                    ShowImage(oDSet.Tables[0].Rows[0][0].ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Display user image
        /// </summary>
        /// <param name="sFileID"></param>
        /// <returns></returns>
        private int ShowImage(string sFileID)
        {
            try
            {
                int iFileID = -1;
                string sFilePath = string.Empty;
                string oErrMsg = string.Empty;
                string[] oSql = new string[1];
                DataSet oDSet = new DataSet();
                oTools.Msg("Displaying image...");
                Cursor.Current = Cursors.WaitCursor;
                // "" and "0" mean no image: iFileID stays -1, nothing is downloaded, and the
                // method still returns 1.
                if (sFileID != "" && sFileID != "0")
                    iFileID = Convert.ToInt32(sFileID);
                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);

                if (iFileID != -1)
                {
                    oTools.Msg("Downloading image file...");
                    // The picture is copied to a fresh temp file and the box loads from that path.
                    // ImageLocation is set even when Copy fails, and Tag "-1" marks the failure.
                    sFilePath = System.IO.Path.GetTempFileName();
                    if (oFileManager.Copy(iFileID, sFilePath, ref oErrMsg, 0) != 1)
                        picImage.Tag = "-1";
                    else
                        picImage.Tag = iFileID.ToString();
                    picImage.ImageLocation = sFilePath;
                }

                return 1;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Masters");
                }
                catch { }
                return -1;
            }
            finally
            {
                // The finally block clears the status text and restores the cursor on every path,
                // including the no-image case and exceptions.
                oTools.Msg();
                Cursor.Current = Cursors.Default;
            }
        }

        #region "WIND Sharing Drive"

        /*::::::::::::::::::::::::::SERVER SECTION:::::::::::::::::::::::::::::::::::*/

        /// <summary>
        /// Fetching details from XML
        /// </summary>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int GetDetailsFromXML(ref string sErr)
        {
            // Reads SERVER_URL, PROXY_USER_NAME, PROXY_PASSWORD and PROXY_URL, in that order, from
            // the XML config file beside the executable, decrypting each one and filling its text
            // box. The first read or decrypt that returns -1 stops the method with -1, leaving
            // boxes already filled in place. Other return values are not treated as failure.
            iRet = -1;

            string ServerURL = "";
            string decServerURL = "";
            string ProxyUserName = "";
            string decProxyUserName = "";
            string ProxyPassword = "";
            string decProxyPassword = "";
            string ProxyURL = "";
            string decProxyURL = "";
            try
            {
                iRet = ConfigGen.ConfigManager.ReadData("SERVER", "SERVER_URL", ref ServerURL, Application.StartupPath + @"\WrenchConfig.xml",
                    ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                iRet = Shared.Cryptography.Decrypt_String(ServerURL, ref decServerURL, ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                // Embedded NUL characters in the decrypted text are removed before display; the
                // same step follows each of the four decrypts.
                decServerURL = decServerURL.Replace("\0", "");
                this.txtServerURL.Text = decServerURL;

                iRet = ConfigGen.ConfigManager.ReadData("SERVER", "PROXY_USER_NAME", ref ProxyUserName, Application.StartupPath + @"\WrenchConfig.xml",
                    ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                iRet = Shared.Cryptography.Decrypt_String(ProxyUserName, ref decProxyUserName, ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                decProxyUserName = decProxyUserName.Replace("\0", "");
                this.txtProxyUserName.Text = decProxyUserName;

                iRet = ConfigGen.ConfigManager.ReadData("SERVER", "PROXY_PASSWORD", ref ProxyPassword, Application.StartupPath + @"\WrenchConfig.xml",
                    ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                iRet = Shared.Cryptography.Decrypt_String(ProxyPassword, ref decProxyPassword, ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                decProxyPassword = decProxyPassword.Replace("\0", "");
                this.txtProxyPassword.Text = decProxyPassword;

                iRet = ConfigGen.ConfigManager.ReadData("SERVER", "PROXY_URL", ref ProxyURL, Application.StartupPath + @"\WrenchConfig.xml",
                    ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                iRet = Shared.Cryptography.Decrypt_String(ProxyURL, ref decProxyURL, ref sErr);
                if (iRet == -1)
                {
                    return iRet;
                }
                decProxyURL = decProxyURL.Replace("\0", "");
                this.txtProxyURL.Text = decProxyURL;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                iRet = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                return iRet;
            }
            iRet = 1;
            return iRet;
        }
        #endregion

        /// <summary>
        /// Fetch details from table
        /// </summary>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int GetDetails(ref string sErr)
        {
            // Clears sErr and returns GetUserDetails' code; an exception gives -1 and a log entry.
            iRet = -1;
            sErr = "";
            try
            {
                iRet = GetUserDetails(ref sErr);
                if (iRet < 0)
                {
                    return iRet;
                }
            }
            catch (Exception ex)
            {
                iRet = -1;
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch { }
            }
            return iRet;
        }

        /// <summary>
        /// Fetch details for the user
        /// </summary>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int GetUserDetails(ref string sErr)
        {
            try
            {
                iRet = -1;
                sErr = "";

                // The row lands in the oDs field. The result is 1 when at least one row exists for
                // the current login and -1 when none does; a negative GetData code is returned as
                // is.
                oDs = new DataSet();

                sSQL = new string[1];
                sSQL[0] = "*,SELECT EXT_MAIL_ID, PASSWORD FROM USER_MSTR WHERE (LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "')";
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sErr);
                if (iRet < 0)
                {
                    return iRet;
                }

                // Only the row count matters here; the row's values are not read.
                if (oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                }
                else
                {
                    iRet = -1;
                    return iRet;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                iRet = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                return iRet;
            }
            iRet = 1;
            return iRet;
        }

        private void label9_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// save startup module and image for current user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveEmail_Click(object sender, System.EventArgs e)
        {
            try
            {
                int iReti = -1;
                string ssErr = "";
                string[] sSQL = new string[1];
                string[] Status = new string[1];
                DataSet structDs = new DataSet();
                int iFileID = 0;
                // A non-empty picImage.Tag means no new upload is pending, and the id is kept only
                // if FILE_INDEX still has a row with that FILE_ID. For example, Tag "57" with
                // count 1 keeps 57. Tag 0 from Remove Photo and "-1" from a failed download both
                // end at 0, and a GetData result below 1 also leaves 0.
                if (picImage.Tag != null && picImage.Tag.ToString().Trim() != "")
                {
                    sSQL[0] = "*,SELECT COUNT(*) AS CNT FROM FILE_INDEX WHERE FILE_ID=" + picImage.Tag?.ToString();
                    iReti = oTools.GetData(oTools.Native, sSQL, ref structDs, ref ssErr);
                    if (iReti >= 1)
                    {
                        if (structDs != null && structDs.Tables.Count > 0 && structDs.Tables[0].Rows.Count > 0)
                        {
                            if (Convert.ToInt32(structDs.Tables[0].Rows[0]["CNT"].ToString()) > 0)
                                iFileID = Convert.ToInt32(picImage.Tag.ToString().Trim());
                            else
                                iFileID = 0;
                        }
                    }
                }
                else
                {
                    // The upload buttons leave an empty Tag, so SaveImage stores the chosen file
                    // and returns its new id. A -1 result shows a warning and leaves the form open
                    // with nothing saved.
                    if (SaveImage(ref iFileID) == -1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_4311"), oTools.ApplicationName,
                          MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                // Negative ids are clamped to 0, the same value LoadImage treats as no picture.
                if (iFileID < 1)
                    iFileID = 0;
                    string sStartupModule = string.Empty;
                    // The combo index is stored as a number: the third item gives "
                    // STARTUP_MODULE= 2", and no selection gives NULL. Load converts the number
                    // back into SelectedIndex.
                    if (cboStartup.SelectedIndex >= 0)
                    {
                        sStartupModule = " STARTUP_MODULE= " + cboStartup.SelectedIndex.ToString();
                    }
                    else 
                    {
                        sStartupModule = " STARTUP_MODULE= NULL ";
                    }

                    sSQL[0] = "UPDATE USER_MSTR SET " + sStartupModule + " , IMAGE_FILE_ID = " + iFileID.ToString() +
                        " WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                // The form closes right after the UPDATE, whatever code ExecuteSQL returns.
                iReti = oTools.ExecuteSQL(oTools.Native, sSQL, ref Status, ref ssErr);

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch { }
            }
        }
        /*::::::::::::::::::::::::::CACHE SECTION:::::::::::::::::::::::::::::::::::*/


        /// <summary>
        /// clear cache click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearCache_Click(object sender, System.EventArgs e)
        {
            try
            {
                
                   // The clear-cache dialog shares oTools. After it closes, its result is copied
                   // here, and 1 disables the button. frmPreferences_Activated recomputes the
                   // button state whenever this form is activated again.
                   frmClearCache frmCC=new frmClearCache(ref oTools);
                   frmCC.ShowDialog();
                   this.iCacheCleared = frmCC.iCacheCleared;
                   if (iCacheCleared == 1)
                        this.btnClearCache.Enabled = false;
                
               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch { }
            }
        }

        private void frmPreferences_Activated(object sender, System.EventArgs e)
        {
            try
            {
                // The button is disabled by default. It is enabled only when the Cache folder
                // under LocalUserAppDataPath exists and holds at least one file or subfolder. This
                // runs on every activation, and an exception leaves the button disabled.
                this.btnClearCache.Enabled = false;
                string sCacheFolder = oTools.LocalUserAppDataPath + @"\Cache";
                if (System.IO.Directory.Exists(sCacheFolder))
                {
                    if (System.IO.Directory.GetFiles(sCacheFolder).Length != 0 ||
                        System.IO.Directory.GetDirectories(sCacheFolder).Length != 0)
                    {
                        this.btnClearCache.Enabled = true;
                    }
                }
            }
            catch { }
        }

        /*::::::::::::::::::::::::::CANCEL SECTION:::::::::::::::::::::::::::::::::::*/

        /// <summary>
        /// close preference
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Close raises FormClosing here just as Save and the title bar do.
            this.Close();
        }

        /*::::::::::::::::::::::::::GENERAL SECTION:::::::::::::::::::::::::::::::::::*/
        private void btnConfigure_Click(object sender, EventArgs e)
        {
            try
            {
                // The status text and wait cursor are set before the dialog is built and reset
                // after it returns. The child's Top and Left are set to this form's position plus
                // 150 and 75.
                oTools.Msg("Initilising...");
                Cursor.Current = Cursors.WaitCursor;
                frmUserMasterOptions frmUsrMstOpts = new frmUserMasterOptions(ref oTools);
                frmUsrMstOpts.Top = this.Top + 150;
                frmUsrMstOpts.Left = this.Left + 75;
                frmUsrMstOpts.ShowDialog();
                oTools.Msg();
                Cursor.Current = Cursors.Default;
            }
            catch
            {
            }
        }

        private void frmPreferences_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs for every close path, passing this form's caption and the form itself to the
            // shared helper.
            Shared.UIOperations.Close(this.Text, this);
        }

        private void lnklImage_Click(object sender, EventArgs e)
        {
            try
            {
                // The same file pick as btnUpLoad_Click but with no type filter. A chosen file
                // becomes the preview, Tag is cleared to null so Save takes the upload branch, and
                // btnUpLoad.Tag keeps the path for SaveImage. Cancelling changes nothing.
                OpenFileDialog opnFile = new OpenFileDialog();
                opnFile.RestoreDirectory = true;
                opnFile.CheckFileExists = true;
                opnFile.CheckPathExists = true;
                opnFile.Multiselect = false;
                if (opnFile.ShowDialog() != DialogResult.OK)
                    return;
                string sFilePath = opnFile.FileName;
                opnFile.Dispose();
                picImage.Tag = null;
                picImage.ImageLocation = sFilePath;
                btnUpLoad.Tag = sFilePath;

            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Masters");
                }
                catch { }
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Image upload
        /// </summary>
        /// <param name="iImageFileID"></param>
        /// <returns></returns>
        private int SaveImage(ref int iImageFileID)
        {

            string sErrMsg = string.Empty;
            try
            {
                // Returns 1 with the id left at 0 when btnUpLoad.Tag holds no existing file path.
                // With a file, a positive picImage.Tag overwrites that stored file in place and
                // leaves the id at 0. Otherwise Add_File stores the file as a user image, fills
                // the id, and the tag takes the new id.
                iImageFileID = 0;
                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                oTools.Msg("Saving your Image File...");
                Cursor.Current = Cursors.WaitCursor;
                // The File.Exists check makes a picked file that has since moved or been deleted
                // skip the upload and still return 1.
                if (btnUpLoad.Tag != null && !btnUpLoad.Tag.ToString().Trim().Equals(string.Empty)
                    && System.IO.File.Exists(btnUpLoad.Tag.ToString().Trim()))
                {
                    if (picImage.Tag != null && picImage.Tag.ToString() != "" &&
                        Convert.ToInt32(picImage.Tag) > 0)
                    {
                        // A non-numeric tag makes Convert.ToInt32 throw, and the catch then
                        // reports -1.
                        if (oFileManager.Overwrite(Convert.ToInt32(picImage.Tag),
                            btnUpLoad.Tag.ToString(), ref sErrMsg) < 1)
                            throw new Exception(sErrMsg);
                    }
                    else
                    {
                        if (oTools.oIShowObj.Add_File(ref iImageFileID,
                            btnUpLoad.Tag.ToString(), ref sErrMsg, Shared.NucleusEnumerators.Document.DocumentType.UserImage) < 1)
                            throw new Exception(sErrMsg);
                        picImage.Tag = iImageFileID.ToString();
                    }
                }
                // A failing overwrite or add throws with its own message, which the catch shows
                // and logs before returning -1.
                return 1;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "SaveImage", this.Name, "Masters");
                }
                catch { }
                return -1;
            }
        }

        private void btnUpLoad_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog opnFile = new OpenFileDialog();
                opnFile.RestoreDirectory = true;
                opnFile.CheckFileExists = true;
                opnFile.CheckPathExists = true;
                opnFile.Multiselect = false;
                // Offers four separate single-extension choices: JPG, GIF, BMP and PNG.
                opnFile.Filter = "(*.JPG)|*.JPG| (*.GIF)|*.GIF| (*.BMP) |*.BMP| (*.PNG)|*.PNG";
                if (opnFile.ShowDialog() != DialogResult.OK)
                    return;
                string sFilePath = opnFile.FileName;
                opnFile.Dispose();
                // A null Tag is the signal btnSaveEmail_Click reads to call SaveImage, and
                // btnUpLoad.Tag holds the source path for it.
                picImage.Tag = null;
                picImage.ImageLocation = sFilePath;
                btnUpLoad.Tag = sFilePath;

            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Masters");
                }
                catch { }
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void frmPreferences_Resize(object sender, EventArgs e)
        {
            try
            {
                // Any maximized state is turned back to Normal, keeping the fixed layout size.
                if (this.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                    this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            }
            catch { }
        }

        private void btnRemovePhoto_Click(object sender, EventArgs e)
        {
            // Tag 0 is not empty, so Save skips SaveImage, ends with id 0 and writes IMAGE_FILE_ID
            // 0. A path left in btnUpLoad.Tag by an earlier pick is then ignored.
            picImage.Tag = 0;
            picImage.ImageLocation = string.Empty;
        }

        /// <summary>
        /// Notification Popup form ,frmNotificationSetting
        /// </summary>
        private void btnConfigNotifications_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors here are only logged, with no message box, and under a literal file name
                // instead of the form name.
                oTools.Msg("configuring notifications...");
                Cursor.Current = Cursors.WaitCursor;
                frmNotificationSetting frmNotificationSettng = new frmNotificationSetting(ref oTools);
                frmNotificationSettng.Top = this.Top + 150;
                frmNotificationSettng.Left = this.Left + 75;
                frmNotificationSettng.ShowDialog();
                oTools.Msg();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "frmPreference.cs", "Utilities");
                }
                catch { }
            }
        }

        /// <summary>
        /// sys admin can configure the browser report for each client view
        /// frmUserViewSetting
        /// </summary>
        private void btnViewConfigure_Click(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as the notification button, except that the view dialog is centered
                // on screen instead of offset from this form.
                oTools.Msg("configuring Views...");
                Cursor.Current = Cursors.WaitCursor;
                frmUserViewSetting frmUsrViewSetting = new frmUserViewSetting(ref oTools);
                frmUsrViewSetting.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                frmUsrViewSetting.ShowDialog();
                oTools.Msg();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "frmPreference.cs", "Utilities");
                }
                catch { }
            }
        }

        private void label11_DoubleClick(object sender, EventArgs e)
        {
            // The login name is upper-cased before it is compared with Constants.ADMIN.
            try
            {
                // The login details of every user open only for an administrator, and only while
                // Shift is held during the double-click.
                if (bShiftMasked && (oTools.LoginName.ToUpper() == Constants.ADMIN || oTools.bAdminGroupUser))
                {
                    // The details dialog opens only when UserDetails returns at least one table.
                    DataSet dsUserDetails = new DataSet();
                    dsUserDetails = UserDetails();
                    if (dsUserDetails != null && dsUserDetails.Tables.Count > 0)
                    {
                        frmLoginDetails frmUserDetails = new frmLoginDetails(ref dsUserDetails, ref oTools);
                        frmUserDetails.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown but not logged.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private DataSet UserDetails()
        {
            DataSet DsLoginDetails = new DataSet();
            try
            {
                sSQL = new string[1];
                // Joins login sessions to USER_LOG by login id as an inner join, so sessions with
                // no log row drop out. The VIP flag comes from USER_MSTR by login name as a left
                // join, so unknown names keep a null flag.
                sSQL[0] = "*,SELECT LD.LOGIN_ID,LD.LOGIN_NAME,LD.SERVER_ID,LD.LOGIN_DATE,LD.LAST_ACCESS_TIME,UL.MACHINE_NAME,UL.IP_ADDRESS,UM.IS_VIP_USER \r\n                            FROM LOGIN_DETAILS LD \r\n                            INNER JOIN USER_LOG UL ON LD.LOGIN_ID=UL.SRV_LOGIN_ID\r\n                            LEFT JOIN USER_MSTR UM ON LD.LOGIN_NAME=UM.LOGIN_NAME";
                oTools.GetData(oTools.Native, sSQL, ref DsLoginDetails, ref sErr);
                // An empty result shows a warning, but the DataSet is still returned; the GetData
                // return code is not used.
                if (DsLoginDetails == null || DsLoginDetails.Tables.Count < 1 || DsLoginDetails.Tables[0].Rows.Count == 0)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_9039");
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // The finally block nulls the shared sSQL field.
                sSQL = null;
            }
            return DsLoginDetails;
        }

        private void frmPreferences_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Shift sets the flag; other keys leave it as it is.
            if (e.Shift)
                bShiftMasked = true;
        }

        private void frmPreferences_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key release clears the flag, so letting go of another key while Shift is still
            // held also clears it.
            bShiftMasked = false;
        }

        private void btnStampPassword_Click(object sender, EventArgs e)
        {
            try
            {
                
                // Opens the same dialog as Reset Password but with mode argument 1; exceptions are
                // swallowed.
                frmChangePassword obj = new frmChangePassword(ref oTools,oTools.LoginName,oTools.UserName,1);
                obj.ShowDialog();
            }
            catch
            {
            }
        }

        #region "WIND Sharing Drive"
        private void btnCogigureWrenchDrive_Click(object sender, EventArgs e)
        {
            try
            {
                System.Security.AccessControl.DirectorySecurity directorySecurity = null;
                System.IO.DirectoryInfo directoryInfo = null;

                string sSharedPath = string.Empty;
                string sDriveLetter = string.Empty;
                string sAuthenticationType = string.Empty;
                DataSet dsWIND = new DataSet();

                //Get the Windows User Name and Domain/Machine Name
                string sComputerName = System.Environment.UserDomainName.ToString();
                string sUserName = System.Environment.UserName.ToString();

                bool bIsAuthenticationValid = false;

                bool bIsSuccess = true;
                // Called before the SERVER_MST queries below, which read
                // oTools.iServerIDOfLoginURL.
                int iRet = oTools.GetLoginServerIDUsingURL(ref sErr);//Used to Get Login Server ID 

                //Get the Windows Authentication user name and domain saved for the login
                sSQL = new string[1];
                // Loads the Windows identities stored for the current login; they are checked only
                // after both XML files have been written.
                sSQL[0] = "*,SELECT LOGIN_NAME, WINDOWS_USER_NAME, DOMAIN_MACID" +
                            "\r\n FROM USER_AUTHENTICATION_DETAILS  WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                oTools.GetData(oTools.Native, sSQL, ref dsWIND, ref sErr);

                // ISNULL turns a missing path or letter into '', which the checks below treat as
                // not configured.
                sSQL[0] = "SELECT ISNULL(WRENCH_DRIVE_SHARED_PATH,'') AS WRENCH_DRIVE_SHARED_PATH FROM SERVER_MST WHERE SERVER_ID=" + oTools.iServerIDOfLoginURL.ToString();
                oTools.GetFieldValue(sSQL[0], ref sSharedPath, ref sErr);

                sSQL[0] = "SELECT ISNULL(WRENCH_DRIVE_LETTER,'') AS WRENCH_DRIVE_LETTER FROM SERVER_MST WHERE SERVER_ID=" + oTools.iServerIDOfLoginURL.ToString();
                oTools.GetFieldValue(sSQL[0], ref sDriveLetter, ref sErr);

                // A missing AUTHENTICATION_TYPE reads as "0", which stops the mapping before
                // anything is written.
                sSQL[0] = "SELECT ISNULL(AUTHENTICATION_TYPE,0) AS AUTHENTICATION_TYPE FROM SYS_CONFIG";
                oTools.GetFieldValue(sSQL[0], ref sAuthenticationType, ref sErr);

                string sDriveName = "Wrench";

                string sWrenchShareFolder = string.Empty;
                string sWrenchDriveLetter = string.Empty;
                
                sWrenchShareFolder = sSharedPath;
                
                sWrenchDriveLetter = sDriveLetter;

                if (sWrenchShareFolder == string.Empty)
                {
                    MessageBox.Show("Shared Path is not configured for the logged in server.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (sWrenchDriveLetter == string.Empty)
                {
                    MessageBox.Show("Wrench Drive Letter is not configured.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (sAuthenticationType == "0")
                {
                    MessageBox.Show("You do not have Windows Authentication details saved in Wrench. Kindly contact the Administrator.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                //Write details to XML
                int iReturnVal = -1;
                string sError =  string.Empty;
                // SharedDrive.xml is written before the identity check and the existing-drive
                // check, so it is rewritten even when the mapping stops later.
                iReturnVal = WriteSharedDriveDetailsToXML(sWrenchShareFolder, sWrenchDriveLetter, sDriveName, ref sError);
                if (iReturnVal == -1)
                {
                    MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                int iRetValue = -1;
                sError="";

                // Failing to write the overlay file does not stop the mapping. Its error text is
                // replaced by a fixed explanation that is appended to the final success message.
                iRetValue = WriteOverLayInfoToXML(ref sError);
                if (iRetValue == -1)
                {
                    sError = "Failed to copy OverlayInfo.xml. You may not have administrator privilege to perform the operation";
                    bIsSuccess = false; 
                }
                
                

                if (dsWIND != null && dsWIND.Tables.Count > 0 && dsWIND.Tables[0].Rows.Count > 0)
                {
                    //Checking whether the saved User Name and the windows current User Name whether they are same or not 
                    foreach (DataRow dr in dsWIND.Tables[0].Rows)
                    {
                        // The comparison ignores case against Environment.UserName and
                        // UserDomainName, and one matching row is enough. For example, a stored
                        // USER1 on DOMAIN1 matches a current user1 on domain1.
                        if ((dr["WINDOWS_USER_NAME"].ToString().ToUpper() == sUserName.ToString().ToUpper()) && (dr["DOMAIN_MACID"].ToString().ToUpper() == sComputerName.ToString().ToUpper()))
                        {
                            bIsAuthenticationValid = true;
                        }
                    }
                    if (!bIsAuthenticationValid)
                    {
                        MessageBox.Show("Failed to map the Wrench Drive. The Windows Authentication details saved in Wrench and Windows User Name does not match.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("You do not have Windows Authentication details saved in Wrench. Kindly contact the Administrator.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // For example, letter "W" tests "W:", so any drive already present under that
                // letter stops the mapping here.
                if (System.IO.Directory.Exists(sDriveLetter + ":"))
                {
                    MessageBox.Show("Wrench Drive is already configured.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                //Map the drive
                WrenchDrive.CNetworkDrive oDoCDrive = new WrenchDrive.CNetworkDrive();
                // Maps a persistent drive to the share, then sets its shell display name to
                // sDriveName.
                oDoCDrive.LocalDrive = sDriveLetter;
                oDoCDrive.ShareName = sWrenchShareFolder;
                oDoCDrive.Persistent = true;
                oDoCDrive.MapDrive();
                SetDriveName(sDriveLetter, sDriveName);
                if (bIsSuccess == false)
                {
                    MessageBox.Show("Wrench Drive mapped successfully. " + sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Wrench Drive mapped successfully", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from MapDrive, ends in an error box; nothing is
                // logged.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void SetDriveName(string sDriveLetter, string sDriveName)
        {
            try
            {
                // Uses the Windows Shell COM object late-bound through dynamic, and the ProgID
                // lookup throws if it cannot resolve. A letter without a colon gets one, so "W"
                // becomes "W:". If NameSpace returns null, nothing is renamed, and errors show a
                // plain message box.
                Type oShellApplication = Type.GetTypeFromProgID("Shell.Application", true);
                dynamic oShell = Activator.CreateInstance(oShellApplication);
                if (!sDriveLetter.Contains(":"))
                    sDriveLetter = string.Format("{0}:", sDriveLetter);

                dynamic oDrive = oShell.NameSpace(sDriveLetter);
                if (oDrive != null)
                {
                    oDrive.Self.Name = sDriveName;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        public static int WriteSharedDriveDetailsToXML(string sharedPath, string driveLetter, string driveName)
        {
            // Builds a DataSet with one table and one row and writes it to SharedDrive.xml in the
            // application base directory, replacing any existing file. Exceptions propagate to the
            // caller, and WriteXml encodes the space in the table name within the element name.
            DataSet dsLoginDetails = new DataSet();
            dsLoginDetails.Tables.Add(new DataTable());
            dsLoginDetails.Tables[0].TableName = "Shared Drive"; // Name the table 
            dsLoginDetails.Tables[0].Columns.Add("SharedPath", typeof(string)); // Add columns to the table 
            dsLoginDetails.Tables[0].Columns.Add("DriveLetter", typeof(string));

            dsLoginDetails.Tables[0].Columns.Add("DriveName", typeof(string));
            DataRow dr = dsLoginDetails.Tables[0].NewRow();
            dr["SharedPath"] = sharedPath;
            dr["DriveLetter"] = driveLetter;
            dr["DriveName"] = driveName;
            dsLoginDetails.Tables[0].Rows.Add(dr);

            string filepath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharedDrive.xml");

            dsLoginDetails.WriteXml(filepath);
            return 1;
        }
        
        /// <summary>
        /// Writes the shared drive path and drive letter to XML.
        /// </summary>
        /// <param name="sharedPath">The shared path.</param>
        /// <param name="driveLetter">The drive letter.</param>
        /// <param name="driveName">Name of the drive.</param>
        /// <param name="sErr">The s err.</param>
        /// <returns></returns>
        public static int WriteSharedDriveDetailsToXML(string sharedPath, string driveLetter, string driveName, ref string sErr)
        {
            // Writes the same file as the overload without sErr. Any exception gives -1 with a
            // fixed permissions message in sErr, whatever the real cause.
            DataSet dsLoginDetails = new DataSet();
            DataTable dataTable = new DataTable();
            try
            {
                dataTable.TableName = "Shared Drive"; // Name the table 
                dsLoginDetails.Tables.Add(dataTable);
                dsLoginDetails.Tables[0].Columns.Add("SharedPath", typeof(string)); // Add columns to the table 
                dsLoginDetails.Tables[0].Columns.Add("DriveLetter", typeof(string));
                dsLoginDetails.Tables[0].Columns.Add("DriveName", typeof(string));
                DataRow dr = dsLoginDetails.Tables[0].NewRow();
                dr["SharedPath"] = sharedPath;
                dr["DriveLetter"] = driveLetter;
                dr["DriveName"] = driveName;
                dsLoginDetails.Tables[0].Rows.Add(dr);

                string filepath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharedDrive.xml");

                dsLoginDetails.WriteXml(filepath);
                return 1;
            }
            catch (Exception)
            {
                sErr = "User does not have sufficient privilege in the folder. Kindly provide the permissions and try again.";
                return -1;
            }
        }

        /// <summary>
        /// Writes the over lay information to XML.
        /// </summary>
        /// <param name="sErr">The s err.</param>
        /// <returns></returns>
        public int WriteOverLayInfoToXML(ref string sErr)
        {
            string sDrivePath = string.Empty;
            string sWrenchSharePath = string.Empty;
            string[] oSql = new string[1];
            string sSharedFolder = string.Empty;
            int flag = -1;
            int iRet = -1;
            int iServer;
            DataSet ds = new DataSet();
            DataSet dsWrenchDrive = new DataSet();
            DataTable dtOne = new DataTable();
            DataRow dr = null;

            try
            {
                // sSharedFolder serves only as the error argument for both calls; the share path
                // comes from the first row of the SERVER_MST query.
                iRet = oTools.GetLoginServerIDUsingURL(ref sSharedFolder);//Used to Get Login Server ID 
                iServer = oTools.iServerIDOfLoginURL; //Assigning Login Server ID to this variable
                
                sSharedFolder = "";
                oSql[0] = "*, SELECT  WRENCH_DRIVE_SHARED_PATH FROM SERVER_MST WHERE SERVER_ID = " + iServer.ToString();
                flag = oTools.GetData(oTools.Native, oSql, ref dsWrenchDrive, ref sSharedFolder);
                if (dsWrenchDrive != null && dsWrenchDrive.Tables.Count > 0 && dsWrenchDrive.Tables[0].Rows.Count > 0)
                {
                    sWrenchSharePath = dsWrenchDrive.Tables[0].Rows[0]["WRENCH_DRIVE_SHARED_PATH"].ToString();
                }
                // An empty share path returns -1 without setting sErr.
                if (sWrenchSharePath.Length < 1)
                {
                    return -1;
                }

                // Writing under the Windows folder can fail for users without the needed rights,
                // and the caller then reports a privilege message.
                sDrivePath = @"C:\Windows\OverlayInfo.xml";

                // For example, share "S:\Share" gives CHECKOUTINFOPATH
                // "S:\Share\TEMP\Checkout.xml"; the @ before the variable name does not change the
                // value.
                string filepath = @sWrenchSharePath + @"\TEMP\Checkout.xml";
                // Create the only column 
                dtOne.Columns.Add("CHECKOUTINFOPATH", typeof(string));

                ds.Tables.Add(dtOne);
                ds.AcceptChanges();

                ds.Tables[0].TableName = "INFOPATH";
                dr = ds.Tables["INFOPATH"].NewRow();
                dr["CHECKOUTINFOPATH"] = filepath;


                ds.Tables["INFOPATH"].Rows.Add(dr);
                // AcceptChanges only marks the rows unchanged; WriteXml writes the current row
                // either way.
                ds.AcceptChanges();
                ds.WriteXml(sDrivePath);
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message.ToString();
                return -1;
            }
        }
        #endregion

        private void btnProjectCorrConfigure_Click(object sender, EventArgs e)
        {
            try
            {
                // The project settings dialog receives oTools. Errors are shown and then logged
                // with this method's name.
                frmProjectCorrSettings fProjectCorrSettings = new frmProjectCorrSettings(ref oTools);
                fProjectCorrSettings.ShowDialog();
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(e1.ToString(), e1.Message, "btnProjectCorrConfigure_Click", this.Name, "Utilities");
                }
                catch { }
            }
        }

        /// <summary>
        /// Wired to panel1.Paint in the designer; it draws nothing extra.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            
        }

        #endregion
    }
}

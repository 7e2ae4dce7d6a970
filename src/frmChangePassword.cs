/*
 * A Windows Forms dialog lets a user replace either their login password or a separate stamp
 * password, depending on the stamp flag passed to the constructor. On load it reads the password
 * policy text and the strong-password setting. Save runs ChangePassoword, which validates the
 * typed text, checks the existing password through CheckExistingPwd and writes the new one through
 * UpdateUserMaster. For the login password, UpdateUserMaster also keeps a per-user recent-password
 * history, sends a notification mail and writes a log entry; ChangePassoword then refreshes any
 * remembered password in the local config file. The cancel button and FormClosing share
 * iAllowCancel, bFromCancel and iPasswordSaved, so an unsaved forced change asks for confirmation
 * before the dialog can close.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using Shared;
using Shared.Enumerators;
namespace Utilities
{
    public class frmChangePassword : System.Windows.Forms.Form
    {
        #region Controls
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtExistingPwd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtConfirmPassword;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtNewPassword;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.LinkLabel lnbPasswordRule;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblDisplayPolicy;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Variables and constants
        /// <summary>
        /// Holds the status of CheckExistingPwd's GetData and encryption calls; the load handler
        /// declares its own local of the same name instead.
        /// </summary>
        private int iRet = -1;
        /// <summary>
        /// Collects errors from the policy lookup, user-name lookup and existing-password
        /// encryption; its text is appended to the cancel confirmation prompt.
        /// </summary>
        private string sErr = string.Empty;
        /// <summary>
        /// Public, and reused: CheckExistingPwd leaves the encrypted existing password here, then
        /// ChangePassoword overwrites it with the encrypted new password before saving.
        /// </summary>
        public string sPwdEncrypted = string.Empty;
        /// <summary>
        /// Each member maps to one USER_MSTR column in UpdateUserMaster's switch; only Password and
        /// StampPassword are passed in this form.
        /// </summary>
        private enum UserMasterField { Password, Email_ID, StampPassword }
        /// <summary>
        /// Set to 1 only by the load handler, and only in login-password mode; it turns on the
        /// strong-password checks and the policy link.
        /// </summary>
        private int iIsStrgPwd = 0;
        /// <summary>
        /// The code treats 0 as the login password and 1 as the stamp password; other values build
        /// no query and save nothing.
        /// </summary>
        private int iStampPassword = -1;
        /// <summary>
        /// Public switch: 1 lets the dialog close freely; 0 makes both the cancel button and
        /// FormClosing ask for confirmation first.
        /// </summary>
        public int iAllowCancel = 1;
        /// <summary>
        /// Set to 1 by UpdateUserMaster once the update batch succeeds, after which FormClosing
        /// stops asking for confirmation.
        /// </summary>
        private int iPasswordSaved = 0;
        private string sLoginName = string.Empty;
        private string sUserName = string.Empty;
        /// <summary>
        /// Public; when true, the existing password is checked against TEMP_PASSWORD and the update
        /// clears that column.
        /// </summary>
        public bool bCallForChangeTempPwd = false;
        DataSet oDsPwdPolicy = new DataSet();

        Shared.Tools oTools;

        /// <summary>
        /// Set when the user answers No in btnCancel_Click, so that the Close() call that follows
        /// is cancelled without a second prompt.
        /// </summary>
        private bool bFromCancel = false;
        /// <summary>
        /// Filled by the load handler; only the DISPLAY_POLICIES value of its first row is used.
        /// </summary>
        DataSet oDsPswdPolicy = new DataSet();
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the shared tools object and the identity and mode values; nothing is queried
        /// here, and an empty user name is looked up later in the load handler.
        /// </summary>
        public frmChangePassword(ref Tools roTools, string sLoginNAme, string sUserNAme, int iStampPswd)
        {
            InitializeComponent();

            oTools = roTools;
            sLoginName = sLoginNAme;
            sUserName = sUserNAme;
            iStampPassword = iStampPswd;
        }
        #endregion

        #region Events
        /// <summary>
        /// Prepares the dialog: shows the policy text, fills in a missing user name, reads the
        /// strong-password flag and sets the compact layout. Any exception is swallowed, so a
        /// failing lookup leaves the form usable with defaults.
        /// </summary>
        private void frmChangePassword_Load(object sender, System.EventArgs e)
        {
            try
            {
                #region setting password policy display
                oTools.GetPasswordPolicies(ref oDsPswdPolicy, ref sErr);
                if (oDsPswdPolicy != null && oDsPswdPolicy.Tables.Count > 0 && oDsPswdPolicy.Tables[0].Rows.Count > 0)
                {
                    // The policy text is read only from the first row of the first table; with no
                    // rows the label keeps its designer text.
                    lblDisplayPolicy.Text = oDsPswdPolicy.Tables[0].Rows[0]["DISPLAY_POLICIES"].ToString();
                }
                #endregion

                #region If login is loaded, user name not captured
                // The user name is needed later by ValidatePassword and by the mail template, so
                // it is resolved from the login name when only the login is known.
                if (sLoginName.Trim().Length > 0 && sUserName.Trim().Length == 0)
                {
                    oTools.GetFieldValue("SELECT USER_NAME FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "'", ref sUserName, ref sErr);
                }
                #endregion

                if (iStampPassword == 1)
                {
                    lnbPasswordRule.Visible = false;
                }


                panel2.Visible = false;

                // The strong-password flag applies only to the login password; in stamp mode
                // iIsStrgPwd stays 0.
                if (iStampPassword == 0)
                {
                    string[] sSQL1 = new string[1];
                    DataSet oDs = new DataSet();
                    sSQL1[0] = "*,SELECT IS_STRONG_PWD FROM SYS_CONFIG";
                    int iRet = oTools.GetData(oTools.Native, sSQL1, ref oDs, ref sErr);
                    // A failed read returns early, which skips the height and visibility setup
                    // below and the manager initialisation at the end of this handler.
                    if (iRet == -1)
                    {
                        return;
                    }
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        iIsStrgPwd = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["IS_STRONG_PWD"].ToString());
                    }
                }

                // The rules link is shown only for strong passwords in login mode; panel2 always
                // starts hidden, so the policy text appears only through the link or after a
                // failed policy check.
                if (iIsStrgPwd == 0 || iStampPassword == 1)
                {
                    lnbPasswordRule.Visible = false;
                    panel2.Visible = false;
                }
                else
                {
                    lnbPasswordRule.Visible = true;
                }



                // 205 is the compact height used together with groupBox2; the expanded 450 height
                // is used with panel2 elsewhere in this form.
                this.Height = 205;
                groupBox2.Visible = true;

                CWEIManager oWEIManager = null;
                object o = null;
                string sError = string.Empty;
                oWEIManager = new CWEIManager(ref oTools);
                o = (object)this;
                // Passes the form itself, boxed as object by reference, along with the module and
                // form names to the manager's initialisation; any error text goes to sError and is
                // not shown.
                oWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref o, ref sError);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Example with iAllowCancel 0: answering No sets bFromCancel, and the Close() at the end
        /// raises FormClosing, which sees the flag, clears it and cancels the close. Answering Yes
        /// sets iAllowCancel to 1 first, so FormClosing lets the close pass without asking again.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            if (iAllowCancel == 1)
                Close();
            else
            {
                if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_4193") + sErr, oTools.ApplicationName,
                     MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    iAllowCancel = 1;
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
                else
                    bFromCancel = true;
            }
            this.Close();
        }

        /// <summary>
        /// Returns 1 when the text in the existing-password box, after trimming and encrypting,
        /// equals the stored value for the current mode; otherwise it returns -1 with the reason in
        /// rsErr. The comparison works only because Encrypt_String gives the same output for the
        /// same input. iValidPwd is not read or written here.
        /// </summary>
        private int CheckExistingPwd(ref int iValidPwd, ref string rsErr)
        {
            int iRetVal = -1;
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                if (iStampPassword == 0)
                {
                    if (!bCallForChangeTempPwd)
                    {
                        sSQL[0] = "*, SELECT PASSWORD FROM USER_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName) + "'";
                    }
                    else
                    {
                        // TEMP_PASSWORD is aliased as PASSWORD so the comparison below reads the
                        // same column name in both login-password cases.
                        sSQL[0] = "*, SELECT TEMP_PASSWORD PASSWORD FROM USER_MSTR " +
                                         " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName) + "'";
                    }
                }
                else if (iStampPassword == 1)
                {
                    sSQL[0] = "*, SELECT STAMP_PASSWORD from USER_MSTR " +
                               " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName) + "'";
                }

                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);
                if (iRet == -1)
                    goto L0;
                // No matching row means the login name is not in USER_MSTR; a message is returned
                // instead of reading a row that isn't there.
                if ((oDs == null) || (oDs.Tables.Count == 0) || (oDs.Tables[0].Rows.Count == 0))
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_5699");
                    goto L0;
                }

                // The encryption status goes to the form field sErr, not rsErr, so an encryption
                // failure reports only the M_5651 message to the caller.
                iRet = Shared.Cryptography.Encrypt_String(txtExistingPwd.Text.ToString().Trim(), ref sPwdEncrypted, ref sErr);
                if (iRet == 1)
                {
                    if (iStampPassword == 0)
                    {
                        // The stored value is trimmed before comparing, so trailing padding in the
                        // column does not cause a mismatch.
                        if (!oDs.Tables[0].Rows[0]["PASSWORD"].ToString().Trim().Equals(sPwdEncrypted))
                        {
                            rsErr = WMsg.MsgManager.GetMessage("M_6262");
                            goto L0;
                        }
                    }
                    else if (iStampPassword == 1)
                    {
                        if (!oDs.Tables[0].Rows[0]["STAMP_PASSWORD"].ToString().Trim().Equals(sPwdEncrypted))
                        {
                            rsErr = WMsg.MsgManager.GetMessage("M_6262");
                            goto L0;
                        }
                    }
                }
                else
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_5651");
                    goto L0;
                }
            }
            catch (Exception oEx)
            {
                // The exception message becomes the caller's error text; logging is wrapped
                // separately so a logging failure cannot replace it.
                rsErr = oEx.Message;
                try
                {
                    oTools.ErrorLog(oEx.ToString(), oEx.Message, "", this.Name, "Utilities");
                }
                catch { }
                goto L0;
            }
            iRetVal = 1;
        L0:
            return iRetVal;
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            ChangePassoword();
        }

        /// <summary>
        /// Runs the save: text checks first, then the strong-password check, existing-password
        /// verification, the database update and the remember-me refresh. Failures jump to L0,
        /// which shows sError if it is set. Success goes through L1, which shows the confirmation
        /// and closes. Some failures show their own message and leave sError empty, so L0 shows
        /// nothing more.
        /// </summary>
        private void ChangePassoword()
        {
            string sEncryptedSAPPwd = "";
            int iRetVal = -1;
            string sError = "";
            int iValidPwd = 0;

            try
            {
                // Leading or trailing spaces are rejected rather than trimmed silently. For
                // example, "abc " differs from its trimmed form "abc", so M_9450 is shown and
                // nothing is saved.
                if (txtNewPassword.Text.ToString() != txtNewPassword.Text.ToString().Trim())
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9450"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtNewPassword.Focus();
                    goto L0;
                }
                if (txtConfirmPassword.Text.ToString() != txtConfirmPassword.Text.ToString().Trim())
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9450"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtNewPassword.Focus();
                    goto L0;
                }

                // The comparison ignores case, so an existing "Secret1" and a new "SECRET1" count
                // as the same and both new-password boxes are cleared.
                if (txtExistingPwd.Text.ToString().Trim().ToUpper() == txtNewPassword.Text.ToString().Trim().ToUpper())
                {
                    MessageBox.Show("Existing password and new password cannot be the same.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtNewPassword.Focus();
                    txtNewPassword.Text = string.Empty;
                    txtConfirmPassword.Text = string.Empty;
                    goto L0;
                }

                // The new and confirm boxes already passed the trim checks, so only the
                // existing-password box can change here; CheckExistingPwd reads it later.
                txtNewPassword.Text = txtNewPassword.Text.Trim();
                txtConfirmPassword.Text = txtConfirmPassword.Text.Trim();
                txtExistingPwd.Text = txtExistingPwd.Text.Trim();
                // ValidatePassword returns -1 for a failure to check and 0 for a password that
                // breaks the policy. Only the 0 case expands the form to show the policy panel.
                if (iIsStrgPwd == 1 && iStampPassword == 0)
                {
                    iRetVal = oTools.ValidatePassword(txtNewPassword.Text.ToString(), sLoginName, sUserName, true, ref sError);

                    if (iRetVal == -1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1716") + sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtNewPassword.Focus();
                        return;
                    }
                    if (iRetVal == 0)
                    {

                        MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Height = 450;
                        panel2.Visible = true;
                        groupBox2.Visible = false;
                        txtNewPassword.Focus();
                        return;
                    }
                }
                // Matching is checked after the policy check, so a weak password is reported
                // before a mismatch between the two boxes.
                if (txtNewPassword.Text.ToString().Trim() != txtConfirmPassword.Text.ToString().Trim())
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2349") + System.Environment.NewLine, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtNewPassword.Focus();
                    goto L0;
                }
                if (txtNewPassword.Text.ToString().Length > 0 && txtNewPassword.Text.ToString().Trim().Length == 0)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2031"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtNewPassword.Focus();
                    goto L0;
                }
                if (txtConfirmPassword.Text.ToString().Length > 0 && txtConfirmPassword.Text.ToString().Trim().Length == 0)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_606"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtConfirmPassword.Focus();
                    goto L0;
                }
                // The pipe character is refused in either box before any database access.
                if (txtNewPassword.Text.ToString().Contains("|"))
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2030"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtNewPassword.Focus();
                    goto L0;
                }
                if (txtConfirmPassword.Text.ToString().Contains("|"))
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_605"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtConfirmPassword.Focus();
                    goto L0;
                }

                iValidPwd = 1;
                // A wrong existing password clears that box only; the new and confirm boxes keep
                // their text for another try.
                iRetVal = CheckExistingPwd(ref iValidPwd, ref sError);
                if (iRetVal == -1)
                {
                    txtExistingPwd.Text = "";
                    txtExistingPwd.Focus();
                    goto L0;
                }
                if (iValidPwd == 1)
                {
                    if (txtNewPassword.Text.Trim() == txtConfirmPassword.Text.Trim())
                    {
                        iRetVal = Shared.Cryptography.Encrypt_String(txtConfirmPassword.Text.ToString().Trim(), ref sPwdEncrypted, ref sError);
                        // The else below belongs to the stamp test, so an unknown mode jumps to
                        // L0. If encryption fails, the iRetVal < 0 test catches the -1 instead.
                        if (iRetVal == 1)
                            if (iStampPassword == 0)
                            {
                                iRetVal = UpdateUserMaster(UserMasterField.Password, sPwdEncrypted, ref sError);
                            }
                            else if (iStampPassword == 1)
                            {
                                iRetVal = UpdateUserMaster(UserMasterField.StampPassword, sPwdEncrypted, ref sError);
                            }
                            else
                                goto L0;
                        // UpdateUserMaster returns -1 on failure and has already copied its error
                        // into sError for L0 to show.
                        if (iRetVal < 0)
                        {
                            goto L0;
                        }
                    }
                }

                // The remember-me refresh runs only after a login-password save; stamp mode goes
                // straight to the success message.
                if (iStampPassword == 0)
                {
                    string sRemember_me = "";
                    string sRemember_meInFile = "";

                    iRetVal = ConfigGen.ConfigManager.ReadData("AUTHENTICATION", "REMEMBER_ME", ref sRemember_me, System.Windows.Forms.Application.StartupPath + "\\WrenchConfig.xml", ref sError);
                    // If the setting cannot be read, the database change is still reported as
                    // successful: the error is cleared and control skips to L1.
                    if (iRetVal == -1)
                    {
                        sError = "";
                        goto L1;
                    }

                    iRetVal = Shared.Cryptography.Decrypt_String(sRemember_me, ref sRemember_meInFile, ref sError);
                    if (iRetVal == -1)
                    {
                        goto L0;
                    }
                    // Null characters are stripped from the decrypted text before it is compared
                    // with "YES".
                    sRemember_meInFile = sRemember_meInFile.Replace("\0", "");
                    if (sRemember_meInFile == "YES")
                    {
                        // The new password is encrypted again, without trimming, into a separate
                        // variable and stored under AUTHENTICATION/PASSWORD in the same config
                        // file.
                        iRetVal = Shared.Cryptography.Encrypt_String(txtConfirmPassword.Text.ToString(), ref sEncryptedSAPPwd, ref sError);
                        iRetVal = Shared.Manager.WriteData("AUTHENTICATION", "PASSWORD", sEncryptedSAPPwd, System.Windows.Forms.Application.StartupPath + "\\WrenchConfig.xml", ref sError);
                        if (iRetVal == -1)
                        {
                            goto L0;
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;

                try
                {
                    oTools.ErrorLog(oEx.ToString(), oEx.Message, "", this.Name, "Utilities");
                }
                catch { }

                goto L0;
            }

        // Success path: shows M_2351 and closes the form. Execution then still falls through to
        // L0, where sError is normally empty.
        L1:
            MessageBox.Show(WMsg.MsgManager.GetMessage("M_2351"),
                oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            // Only the login password is copied, in plain text, into the shared tools object; a
            // stamp password change leaves msPassword as it was.
            if (iStampPassword == 0)
                oTools.msPassword = txtNewPassword.Text.ToString();
            Close();
        L0:
            if (sError != "")
            {
                MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            }
        }

        /// <summary>
        /// Builds one batch of SQL: the column update plus, for the login password, any history
        /// changes. It runs the batch through ExecuteSQL, then for the login password sends the
        /// notification mail and writes the log. It returns 1 on success and -1 on failure, with
        /// sError copied to rsErr at L0. The early returns pass back other values without setting
        /// rsErr.
        /// </summary>
        private int UpdateUserMaster(UserMasterField eUserMasterField, string vsUserMasterData, ref string rsErr)
        {
            int iRetVal = -1;
            int iValue = -1;
            string sSQL = "";
            string sField = "";
            string sError = "";
            string[] arrSQL = new string[1];
            string[] arrSQLError = new string[1];
            ArrayList alSQL = new ArrayList();

            string sPwdLastEditedOn = string.Empty;
            string sPwdLastEditedOnDt = string.Empty;
            try
            {
                switch (eUserMasterField)
                {
                    case UserMasterField.Password: sField = "PASSWORD"; break;
                    case UserMasterField.Email_ID: sField = "EXT_MAIL_ID"; break;
                    case UserMasterField.StampPassword: sField = "STAMP_PASSWORD"; break;
                }

                if (eUserMasterField == UserMasterField.Password)
                {
                    // The current time is formatted with a fixed en-US pattern, parsed back with
                    // Convert.ToDateTime and reformatted with a three-letter month for
                    // PWD_LAST_EDITED_ON. The same string later gives the reset date in the mail.
                    sPwdLastEditedOn = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                    sPwdLastEditedOnDt = " ,PWD_LAST_EDITED_ON= N'" + Convert.ToDateTime(sPwdLastEditedOn).ToString("yyyy/MMM/dd", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "'";
                }

                if (bCallForChangeTempPwd)
                {
                    // In temp-password mode TEMP_PASSWORD is cleared in the same UPDATE, so the
                    // temporary value cannot be used again.
                    sPwdLastEditedOnDt += ",TEMP_PASSWORD=NULL ";
                }

                sSQL = "UPDATE USER_MSTR SET " + sField + " = N'" + oTools.CompileSQL(vsUserMasterData) + "' " + sPwdLastEditedOnDt + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName) + "'";
                alSQL.Add(sSQL);

                if (iStampPassword == 0 && sField.Equals("PASSWORD"))
                {
                    // The three queries come back as three tables in order: table 0 counts history
                    // rows holding this encrypted password, table 1 counts all of the user's
                    // history rows, and table 2 holds the policy's history length.
                    arrSQL = new string[3];
                    DataSet oDs = new DataSet();
                    arrSQL[0] = "*,Select COUNT(SL_NO) CNT FROM USER_RECENT_PASSWORD WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName.Trim()) + "' AND PASSWORD=N'" + oTools.CompileSQL(vsUserMasterData) + "'";
                    arrSQL[1] = "*,Select COUNT(SL_NO) SL_NO FROM USER_RECENT_PASSWORD WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName.Trim()) + "'";
                    arrSQL[2] = "*,SELECT DIFF_PREV_PASS_COUNT FROM PASSWORD_POLICIES";
                    iRetVal = oTools.GetData(oTools.Native, arrSQL, ref oDs, ref sError);
                    if (iRetVal != 1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1587"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return iRetVal;
                    }
                    // History is changed only when the new password is not already recorded; a
                    // repeated value still gets the USER_MSTR update but no new history row.
                    if (oTools.ConvertToInt(oDs.Tables[0].Rows[0]["CNT"].ToString()) == 0)//line does not exists in recent pass table
                    {
                        int iCnt = oTools.ConvertToInt(oDs.Tables[1].Rows[0]["SL_NO"].ToString());//USER LOGIN RECORD COUNT
                        int iPolicyCount = oTools.ConvertToInt(oDs.Tables[2].Rows[0]["DIFF_PREV_PASS_COUNT"].ToString());//POLICIES COUNT
                        arrSQL = new string[1];
                        DataSet oDsuId = new DataSet();
                        arrSQL[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName.Trim()) + "'";
                        if (oTools.GetData(oTools.Native, arrSQL, ref oDsuId, ref sError) < 1)
                        {
                            throw new Exception(sError);
                        }
                        if (oDsuId != null && oDsuId.Tables.Count > 0 && oDsuId.Tables[0].Rows.Count > 0)
                        {
                            // Below the policy length, a row is simply appended at the user's
                            // highest SL_NO plus 1, or 1 if the user has none.
                            if (iCnt < iPolicyCount)
                            {
                                iCnt = iCnt + 1;
                                arrSQL[0] = @" INSERT INTO USER_RECENT_PASSWORD(SL_NO,LOGIN_NAME,USER_ID,PASSWORD) VALUES ((select ISNULL(Max(ISNULL(SL_NO,0)) + 1,1) from USER_RECENT_PASSWORD WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName.Trim()) + "'),N'" + oTools.CompileSQL(sLoginName.Trim()) + "'," + oDsuId.Tables[0].Rows[0]["USER_ID"].ToString() + ",N'" + oTools.CompileSQL(vsUserMasterData) + "')";
                                alSQL.Add(arrSQL[0]);
                            }
                            else
                            {
                                // At the limit the oldest row is dropped and the rest shift down
                                // before the insert. With a policy of 3 and rows 1, 2 and 3: row 1
                                // is deleted, 2 and 3 become 1 and 2, and the new password is
                                // inserted as 3. These three statements must run in this order.
                                arrSQL[0] = @" DELETE FROM USER_RECENT_PASSWORD WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName.Trim()) + "' AND SL_NO=1";
                                alSQL.Add(arrSQL[0]);

                                arrSQL[0] = @" UPDATE USER_RECENT_PASSWORD SET SL_NO=SL_NO-1  WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName.Trim()) + "' ";
                                alSQL.Add(arrSQL[0]);
                                arrSQL[0] = @" INSERT INTO USER_RECENT_PASSWORD(SL_NO,LOGIN_NAME,PASSWORD,USER_ID) VALUES ( (select ISNULL(Max(ISNULL(SL_NO,0)) + 1,1) from USER_RECENT_PASSWORD WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName.Trim()) + "'),N'" + oTools.CompileSQL(sLoginName.Trim()) + "',N'" + oTools.CompileSQL(vsUserMasterData) + "'," + oDsuId.Tables[0].Rows[0]["USER_ID"].ToString() + ")";
                                alSQL.Add(arrSQL[0]);
                            }
                        }
                    }
                }
                arrSQL = null;
                if (alSQL.Count > 0)
                {
                    arrSQL = new string[alSQL.Count];
                    arrSQLError = new string[alSQL.Count];
                    // Every statement in the batch goes to ExecuteSQL in a single call, with the
                    // USER_MSTR update first.
                    alSQL.CopyTo(arrSQL);
                    iRetVal = oTools.ExecuteSQL(oTools.Native, arrSQL, ref arrSQLError, ref sError);
                    if (iRetVal < 0)
                        goto L0;
                    // Set before the mail steps, so the save counts as done even if sending the
                    // notification fails later.
                    iPasswordSaved = 1;

                    if (iStampPassword == 0 && sField.Equals("PASSWORD"))
                    {
                        string sUserId;
                        DataSet oDsMsg = new DataSet();
                        string[] sTables = null;
                        string sMessage = string.Empty;
                        string sTimeZoneStandardName = string.Empty;
                        string sResetDate;
                        string sPwdForMail = string.Empty;
                        // Gives the mail's reset date as day/month/year, a 12-hour hour, minutes
                        // and the AM/PM designator, followed by the machine's standard time-zone
                        // name.
                        sResetDate = Convert.ToDateTime(sPwdLastEditedOn).ToString("dd/MM/yyyy hh:mm:tt");
                        TimeZone oTimeZone = TimeZone.CurrentTimeZone;
                        sTimeZoneStandardName = oTimeZone.StandardName;
                        if (iRetVal != 1)
                        {
                            throw new Exception(sError);
                        }

                        Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref oTools);

                        // If the send schema can't be loaded, the password stays saved and the
                        // method returns the batch status without sending the mail or writing the
                        // log.
                        if (oMail.GetSchema(NucleusEnumerators.Mail.Operations.SendMails, ref oDsMsg, ref sTables) != NucleusEnumerators.ReturnCode_Nucleus.Successfull)
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_1006"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return iRetVal;
                        }
                        // The message template's placeholders are filled from the login name, user
                        // name, reset date and time zone; both login placeholders get sLoginName
                        // and both user-name placeholders get sUserName.
                        sMessage = WMsg.MsgManager.GetMessage("M_9453");

                        sMessage = sMessage.Replace("<<Login Name>>", sLoginName);
                        sMessage = sMessage.Replace("<<User Name>>", sUserName);
                        sMessage = sMessage.Replace("<<Login User>>", sLoginName);
                        sMessage = sMessage.Replace("<<Login User Name>>", sUserName);
                        sMessage = sMessage.Replace("<<Reset Date>>", sResetDate);
                        sMessage = sMessage.Replace("<<TimeZone>>", sTimeZoneStandardName);
                        // The main row and the recipient row share PROCESS_ID 1, which links the
                        // recipient to this message within the dataset.
                        DataRow odr = oDsMsg.Tables["INPUT_MAIN"].NewRow();
                        odr["PROCESS_ID"] = 1;
                        odr["SUBJECT"] = WMsg.MsgManager.GetMessage("M_9454");
                        odr["MESSAGE"] = sMessage;
                        odr["OBJECT_ID"] = 0;
                        odr["OBJECT_TYPE"] = (int)NucleusEnumerators.Mail.ObjectTypes.Security;
                        odr["PRIORITY"] = 1;
                        odr["OPERATION_ID"] = (int)OperationCodes.OperationCode.Security_User;
                        oDsMsg.Tables["INPUT_MAIN"].Rows.Add(odr);

                        odr = oDsMsg.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();
                        odr["PROCESS_ID"] = 1;
                        odr["LOGIN_NAME"] = sLoginName.Trim();
                        odr["MAIL_MODE"] = 0;
                        oDsMsg.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(odr);
                        NucleusEnumerators.ReturnCode_Nucleus iRetErr = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                        iRetErr =  oMail.MailOperations(NucleusEnumerators.Mail.Operations.SendMails, ref oDsMsg, ref sTables);

                        // On a -1 result with returned text, that text is shown and the method
                        // returns 1, because the password is already saved; the external mail and
                        // the log entry are skipped.
                        if ((int) iRetErr == -1)
                        {
                            if (sTables != null && sTables.Length != 0)
                            {
                                MessageBox.Show(sTables[0].ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                DialogResult = DialogResult.OK;
                                return 1;
                            }
                        }


                        // A MAIL_ID column in the main table after sending is the only trigger for
                        // the external-mail step; its value links the external request to the
                        // internal mail.
                        if (oDsMsg.Tables["INPUT_MAIN"].Columns.Contains("MAIL_ID"))
                        {
                            // Validate if the external mail is to be sent or not
                            Utilities.DocumentTools odocs = new Utilities.DocumentTools(ref oTools);

                            if (odocs.ValidateSendingExternalMail(oTools.LoginName, sLoginName.ToString(), (int)OperationCodes.OperationCode.Security_User, true, ref sError) == 1)
                            {
                                DataSet oDsInet = new DataSet();
                                int iMailId = 0;
                                oMail.GetSchema(NucleusEnumerators.Mail.Operations.SendExternalMails, ref oDsInet, ref sTables);

                                if (oDsInet != null && oDsInet.Tables.Count > 0)
                                {
                                    // An empty MAIL_ID adds no row, but the external send below is
                                    // still started with the schema dataset as loaded.
                                    if (oDsMsg.Tables["INPUT_MAIN"].Rows[0]["MAIL_ID"].ToString().Trim().Length > 0)
                                    {
                                        int.TryParse(oDsMsg.Tables["INPUT_MAIN"].Rows[0]["MAIL_ID"].ToString(), out iMailId);
                                        DataRow odr1 = oDsInet.Tables["INPUT_MAIN"].NewRow();
                                        odr1["PROCESS_ID"] = 1;
                                        odr1["MAIL_ID"] = iMailId;
                                        odr1["EXT_MAIL_TYPE"] = 1;
                                        odr1["SEND_RECEIVE"] = 0;
                                        oDsInet.Tables["INPUT_MAIN"].Rows.Add(odr1);
                                    }
                                    oMail.MailOperationsAsync(NucleusEnumerators.Mail.Operations.SendExternalMails, ref oDsInet, ref sTables);

                                }

                            }
                        }

                        // sUserId is reset to empty just above, so the lookup always runs when a
                        // login name is present; a failed lookup leaves it empty and ConvertToInt
                        // gets an empty string.
                        sUserId = string.Empty;
                        if (sLoginName.Trim().Length > 0 && sUserId.Trim().Length == 0)
                        {
                            oTools.GetFieldValue("SELECT LOGIN_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "'", ref sUserId, ref sError);
                        }
                        oTools.WriteLog(Enumerators.LogOperations.RESETPASSWORD, Enumerators.Objects.LogIn, oTools.ConvertToInt(sUserId.ToString()), 0, 0, Convert.ToInt32(Enumerators.MastersDetails.NONE), "Password Reset", ref sError);
                    }

                    // Reached for every successful batch in either mode, after the mail and log
                    // steps for the login password.
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception oEx)
            {
                iRetVal = -1;
                sError = oEx.Message;

                try
                {
                    oTools.ErrorLog(oEx.ToString(), oEx.Message, "", this.Name, "Utilities");
                }
                catch { }
                goto L0;
            }

            iValue = 1;
        // iValue becomes 1 only when the try block finishes normally; every jump to this label
        // leaves it at -1 and hands sError to the caller.
        L0:
            if (iValue != 1)
                rsErr = sError;
            return iValue;
        }

        /// <summary>
        /// Switches between the compact layout at height 205, which shows groupBox2, and the
        /// expanded layout at height 450, which shows the policy panel in its place.
        /// </summary>
        private void lnbPasswordRule_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (panel2.Visible)
            {
                Height = 205;
                panel2.Visible = false;
                groupBox2.Visible = true;
            }
            else
            {
                Height = 450;
                panel2.Visible = true;
                groupBox2.Visible = false;
            }
        }

        /// <summary>
        /// Runs the strong-password check as soon as focus moves to the confirm box, so a weak
        /// password is flagged before the user confirms it. It skips an empty new password, uses
        /// the same -1 and 0 handling as the save, and swallows exceptions.
        /// </summary>
        private void txtConfirmPassword_Enter(object sender, System.EventArgs e)
        {
            int iRetVal = 0;
            string sErrMsg = string.Empty;

            try
            {
                if (iIsStrgPwd == 1 && iStampPassword == 0)
                {
                    if (txtNewPassword.Text.ToString().Trim().Length == 0)
                    {
                        return;
                    }
                    iRetVal = oTools.ValidatePassword(txtNewPassword.Text.ToString(), sLoginName, sUserName, true, ref sErrMsg);

                    if (iRetVal == -1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1716") + sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtNewPassword.Focus();
                    }
                    else if (iRetVal == 0)
                    {
                        MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Height = 450;
                        panel2.Visible = true;
                        groupBox2.Visible = false;
                        txtNewPassword.Focus();
                        return;

                    }
                }

            }
            catch
            {

            }
        }
        #endregion

        /// <summary>
        /// Guards every close path, including the title-bar button, while a forced change is
        /// unsaved. A Yes answer sets iAllowCancel to 1 before calling Close(), so the close raised
        /// again inside this handler passes without a prompt. A No answer, or a flag left by the
        /// cancel button, cancels the close.
        /// </summary>
        private void frmChangePassword_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (iAllowCancel == 0 && iPasswordSaved == 0)
            {
                if (bFromCancel)
                {
                    bFromCancel = false;
                    e.Cancel = true;
                }
                else
                {
                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_4193") + sErr, oTools.ApplicationName,
                         MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        iAllowCancel = 1;
                        DialogResult = DialogResult.Cancel;
                        Close();
                    }
                    else
                        e.Cancel = true;
                }
            }
        }

        #region Designer
        /// <summary>
        /// Disposes the designer component container, if one was created, before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and wires the event handlers; sizes and positions come from the
        /// form's resources. AcceptButton makes Enter run the save, and CancelButton makes Escape
        /// run btnCancel_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChangePassword));
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtExistingPwd = new System.Windows.Forms.TextBox();
            this.lnbPasswordRule = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtConfirmPassword = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtNewPassword = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblDisplayPolicy = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            this.groupBox3.Controls.Add(this.groupBox2);
            this.groupBox3.Controls.Add(this.txtExistingPwd);
            this.groupBox3.Controls.Add(this.lnbPasswordRule);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.txtConfirmPassword);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.txtNewPassword);
            this.groupBox3.Controls.Add(this.label8);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;

            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;

            resources.ApplyResources(this.txtExistingPwd, "txtExistingPwd");
            this.txtExistingPwd.Name = "txtExistingPwd";

            resources.ApplyResources(this.lnbPasswordRule, "lnbPasswordRule");
            this.lnbPasswordRule.Name = "lnbPasswordRule";
            this.lnbPasswordRule.TabStop = true;
            this.lnbPasswordRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnbPasswordRule_LinkClicked);

            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.Enter += new System.EventHandler(this.txtConfirmPassword_Enter);

            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";

            resources.ApplyResources(this.txtNewPassword, "txtNewPassword");
            this.txtNewPassword.Name = "txtNewPassword";

            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";

            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);

            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnSave);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";

            this.panel2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";

            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lblDisplayPolicy);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;

            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";

            resources.ApplyResources(this.lblDisplayPolicy, "lblDisplayPolicy");
            this.lblDisplayPolicy.BackColor = System.Drawing.SystemColors.Control;
            this.lblDisplayPolicy.Name = "lblDisplayPolicy";

            this.AcceptButton = this.btnSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox3);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmChangePassword";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmChangePassword_FormClosing);
            this.Load += new System.EventHandler(this.frmChangePassword_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}

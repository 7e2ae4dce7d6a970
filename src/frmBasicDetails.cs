/*
 * Windows Forms dialog for creating, editing or viewing one user account. The account covers
 * login, name, designation, origin with its customer/discipline/other unit/vendor, email, picture,
 * password, groups and plants. The constructors pick the mode: an empty sDt means create, a
 * non-empty sDt means edit, and bIsUserInfoOnly means view-only. Load may force view-only after a
 * rights check, then fills the origin combo and, when editing, the saved record. Sub-dialogs for
 * password, groups and plants only store their results in fields. Nothing reaches the database
 * until OK, which validates in a fixed order and calls fUserDetailsInsertion or
 * fUserDetailsUpdation, then bumps the USER_MASTER cache version.
 */
using Shared;
using HtmlAgilityPack;
using Microsoft.Win32;
using Nucleus_GateWay;
using Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WMsg;

namespace Utilities
{
    /// <summary>
    /// Working state lives in instance fields rather than being passed between methods. Button
    /// handlers and sub-dialogs write fields such as sPwd, bPwdChange, OrowGrp, bClickGroups and
    /// oDsPlantsList, and the save methods read them later. A field set by one button therefore
    /// matters only when OK is pressed. sDt and bIsUserInfoOnly decide whether the form creates,
    /// edits or only shows a user.
    /// </summary>
    public class frmBasicDetails : System.Windows.Forms.Form
    {
        #region Variable declarations

        /// <summary>
        /// Shared tools object handed in by reference. Every database read and write, message
        /// lookup, localisation and error log in this form goes through it. Each constructor sets
        /// it right after InitializeComponent, before Load can run.
        /// </summary>
        private Shared.Tools oTools;
        private Shared.CacheManager oCacheManager;
        /// <summary>
        /// Group rows picked in the group list dialog. Null means no pick yet, and the create path
        /// then prompts for groups before inserting. Rows whose CHK column is 1 become
        /// USERS_IN_GROUP entries with their GROUP_CODE and IS_PRIMARY. On an edit these rows are
        /// written only when bClickGroups is also true.
        /// </summary>
        private DataRow[] OrowGrp;
        /// <summary>
        /// Database id of the origin record behind the chosen customer, discipline, other unit or
        /// vendor. It stays -1 until FillDiscipline or FillDetails parses ORIGIN_ID from a row. It
        /// is saved as USER_MSTR.ORIGIN_ID, and Validatelicence uses it for the per-origin count
        /// and the allocation lookup.
        /// </summary>
        private int iOriginID = -1;
        /// <summary>
        /// Takes the login given to the view-only constructor. Both save methods overwrite it with
        /// the cleaned text of the login box, and the plant inserts use that cleaned value.
        /// </summary>
        private string sLoginName = "";
        public string[] sGroups;
        public string[] sGrprcvget;
        /// <summary>
        /// Lets the caller read or preset sLoginName.
        /// </summary>
        public string sGLoginName { get { return sLoginName; } set { sLoginName = value; } }
        public string sLoginMName;
        /// <summary>
        /// Strong-password setting read from SYS_CONFIG by GetStrongPasswordDetails at the end of
        /// Load. The values 1 and 0 select the two temporary-password rules in btnOk_Click. If the
        /// setting could not be read it stays -1, and then no temporary password is generated.
        /// </summary>
        private int iStrongPwd = -1;
        /// <summary>
        /// View-only flag, set by the login-only constructor or forced on in Load when the
        /// signed-in user lacks the edit or add right. While true, OK just closes the form, and the
        /// group, plant and project dialogs open without editing.
        /// </summary>
        public bool bIsUserInfoOnly = false;
        public bool bEdit = false;
        /// <summary>
        /// When true, an email is required and must not belong to another active, not deleted user.
        /// Load also adds the asterisk to the email label. Callers set it before showing the form.
        /// </summary>
        public bool bEmailMandatory = false;
        /// <summary>
        /// Rights level set in Load: 0 without the user-masters edit/add privilege, 1 with it.
        /// AdvanceSetting, btnAddnwGroup_Click and ShowCustomPropertiesForUsers open their dialogs
        /// editable only when this is non-zero.
        /// </summary>
        private int iSuperRight = 0;
        private DataTable oDtGrpList = new DataTable();

        /// <summary>
        /// Warning text from ValidateDuplicateUser for the case where duplicate user names are
        /// allowed but reported. After a successful save it is shown instead of the usual success
        /// message. The Acceptance label at the end of btnOk_Click clears it for the next attempt.
        /// </summary>
        private string sValidateDuplicateUser = string.Empty;
        /// <summary>
        /// Preset origin from the origin-preset constructor. That constructor only ever stores "C",
        /// "V" or "O". When set, Load locks the origin combo and discipline. The create path then
        /// skips its own group prompt and leaves the group check to fUserDetailsInsertion.
        /// </summary>
        private string sOrgin = "";
        private string sDiscipline = "";
        private string sDesignation = "";
        private string sDisciplineDesc = "";
        /// <summary>
        /// Login of the user being edited; empty means a new user. This one test chooses the insert
        /// or update path in btnOk_Click, and it drives many of the enable/disable choices in Load.
        /// </summary>
        public string sDt = "";
        /// <summary>
        /// Password from a password dialog, or the plain generated temporary password. Dialog
        /// values are later passed to Decrypt_String, so they are held encrypted. A generated
        /// temporary password is plain here, and its encrypted form goes to sPwdEncrypted.
        /// </summary>
        private string sPwd = string.Empty;
        private string sStampPwd = string.Empty;
        /// <summary>
        /// Set when a password dialog returned a new password. fUserDetailsUpdation then writes
        /// PASSWORD, TEMP_PASSWORD and PWD_LAST_EDITED_ON and mails the new password. The flag is
        /// cleared after the mail is sent.
        /// </summary>
        private bool bPwdChange = false;
        /// <summary>
        /// User name supplied by the list-based constructors. While it is empty,
        /// ValidateDuplicateUser runs its duplicate checks.
        /// </summary>
        public string suser = "";
        /// <summary>
        /// USER_ID of the edited user. When non-empty, ValidateDuplicateUser leaves that id out of
        /// its search, so a user is not reported as a duplicate of itself.
        /// </summary>
        public string suserId = "";
        /// <summary>
        /// User name as loaded by FillDetails. ValidateDuplicateUser compares it, upper-cased, with
        /// the text box to tell whether an edit renamed the user.
        /// </summary>
        private string sUserName = string.Empty;
        /// <summary>
        /// Login handed to the group and plant dialogs: the edited login, or empty for a new user.
        /// </summary>
        private string Snewuser = string.Empty;
        /// <summary>
        /// Toggled by btnSearch_Click and FillDetails; btnSearch_Click sets it to true right before
        /// the only test that reads it.
        /// </summary>
        private bool bflagcheck = false;
        private bool btmp = false;
        /// <summary>
        /// Tells the caller whether OK or the advanced settings were used. Cancel resets it to
        /// false.
        /// </summary>
        public bool bOkclick = false;
        /// <summary>
        /// True only after the group dialog closed with OK. fUserDetailsUpdation replaces group
        /// membership only when it is set, so an edit that never opens the group dialog leaves
        /// USERS_IN_GROUP as it is.
        /// </summary>
        private bool bClickGroups = false;
        /// <summary>
        /// True once the plant dialog was accepted. fUserDetailsUpdation then deletes and rewrites
        /// the user's USER_PLANTS rows.
        /// </summary>
        private bool bClickAssignPlants = false;
        /// <summary>
        /// "Yes" only while btnCustom_Click runs. This is how ShowCustomPropertiesForUsers knows to
        /// report an empty property list, which it does only for that button.
        /// </summary>
        public string sEditCustom;

        /// <summary>
        /// Guard for cboorigin_SelectedIndexChanged. It stays false until FillCombo has bound the
        /// combo, so the index changes raised during binding neither relabel nor clear the
        /// discipline field.
        /// </summary>
        private bool bflag = false;
        /// <summary>
        /// Marks a generated temporary password. For a new user, the encrypted value in
        /// sPwdEncrypted is then written to both PASSWORD and TEMP_PASSWORD, stored as the first
        /// recent password, and mailed.
        /// </summary>
        private bool bTempPassword = false;
        /// <summary>
        /// Encrypted form of the generated temporary password, produced by Encrypt_String in
        /// btnOk_Click.
        /// </summary>
        private string sPwdEncrypted = string.Empty;
        private DataSet oDsGroup = new DataSet();
        public string sCustomerCode = string.Empty;
        /// <summary>
        /// Group selection dataset shared with the group list dialog, so reopening the dialog shows
        /// the earlier choices. It is replaced with the dialog's dataset after OK.
        /// </summary>
        private DataSet oDsSelectedGroups = new DataSet();
        /// <summary>
        /// Plants accepted in the plant dialog; rows of table 0 carry PLANT_ID and IS_DEFAULT. When
        /// it holds no table at insert time, the new user gets plant 1 as the default.
        /// </summary>
        private DataSet oDsPlantsList = new DataSet();
        /// <summary>
        /// Filled once by GetUserDetails during Load. Table 0 holds SYS_CONFIG's mobile-login
        /// switch, and table 1 holds every user's login, name, mobile, disabled flag and USER_ID.
        /// ValidateLoginWithMobileNumber and the USER_ID lookup in fUserDetailsUpdation read this
        /// snapshot instead of querying again.
        /// </summary>
        private DataSet oDsUserDetails = new DataSet();
        /// <summary>
        /// Set by the caller. When above zero and the signed-in login is not ADMIN, FillCombo
        /// requests the origin-administration filtered origin list. The same value is passed to
        /// every search in FillDiscipline.
        /// </summary>
        public int iEnableOriginAdministration = -1;
        /// <summary>
        /// Licence values filled by Validatelicence. iLicenseType stays -1 until that method reads
        /// the licence row.
        /// </summary>
        private int iTotalLicenceCnt = -1;
        private int iLicenseType = -1;
        private int iTotalUserCount = -1;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtDesg;
        private System.Windows.Forms.Label lblDiscipline;
        private System.Windows.Forms.TextBox txtusername;
        private System.Windows.Forms.TextBox txtdiscipline;
        private System.Windows.Forms.Label lblDesg;
        private System.Windows.Forms.Label lblOrigin;
        private System.Windows.Forms.Label lblLoginName;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.ComboBox cboorigin;
        private System.Windows.Forms.TextBox txtlginname;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnAddnwGroup;
        private System.Windows.Forms.Button btnAdvanced;
        private System.Windows.Forms.ToolTip ttBasicDetails;
        private System.Windows.Forms.Button btnpwd;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.LinkLabel lblLoadPicture;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.OpenFileDialog ofdSP;
        private System.Windows.Forms.PictureBox pcbUserImage;
        private System.Windows.Forms.Button btnAssignPlant;
        private System.Windows.Forms.Button btnAssignProject;
        private System.Windows.Forms.Button btnCustom;
        private System.Windows.Forms.LinkLabel lnlAdvanceSetting;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.LinkLabel lblRemPicture;
        private System.Windows.Forms.Label lblImagePath;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.Button btnRemove;
        private DevExpress.XtraTab.XtraTabControl tcUser;
        private DevExpress.XtraTab.XtraTabPage tpBasic;
        private DevExpress.XtraTab.XtraTabPage tpProfilePicture;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnAssignRoles;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmailId;

        #endregion Variable declarations

        #region Constructors

        /// <summary>
        /// Create-mode constructor: sDt stays empty, so Load and OK treat the form as a new user.
        /// </summary>
        public frmBasicDetails(ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
        }

        /// <summary>
        /// Opens the search for the customer, discipline, other unit or vendor that matches the
        /// chosen origin. With no origin text, the discipline text is cleared and a message asks
        /// for an origin first.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                bflagcheck = true;

                if (bflagcheck)
                {
                    if (cboorigin.Text == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_7720"), 1100071, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        cboorigin.Focus();
                        txtdiscipline.Text = "";
                        return;
                    }
                    FillDiscipline();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(ex.Message, 1100072, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnSearch_Click", this.Name, "Masters"); }
                catch { }
            }
        }

        /// <summary>
        /// Create-mode constructor that also stores the caller's flag in btmp.
        /// </summary>
        public frmBasicDetails(ref Shared.Tools roTools, ref bool bflagtmp)
        {
            InitializeComponent();
            oTools = roTools;
            btmp = bflagtmp;
        }

        /// <summary>
        /// View-only constructor. The login goes into sLoginName and sDt, so Load reads the saved
        /// record. bIsUserInfoOnly makes OK close the form without saving.
        /// </summary>
        public frmBasicDetails(ref Shared.Tools roTools, string sLogin)
        {
            InitializeComponent();
            oTools = roTools;
            sLoginName = sLogin;
            sDt = sLoginName;
            bIsUserInfoOnly = true;
        }

        /// <summary>
        /// Reads login and password of every USER_MSTR row that has a password. For each row whose
        /// Encrypt_String call returns 1, it writes the result back through updateExisitngPwd. A
        /// failed read returns with nothing changed, and exceptions are only logged.
        /// </summary>
        private void EncryptExisitingPWD()
        {
            int iRes = -1;
            string[] sSQL = new string[1];
            DataSet ODs = new DataSet();
            string sError = string.Empty;
            string sPwd = string.Empty;
            string sEncPwd = string.Empty;
            string sTmpLoginName = string.Empty;
            sSQL[0] = "*,SELECT PASSWORD,LOGIN_NAME FROM USER_MSTR WHERE PASSWORD<>'' OR PASSWORD<> NULL";
            try
            {
                iRes = oTools.GetData(oTools.Native, sSQL, ref ODs, ref sError);
                if (iRes != 1)
                {
                    return;
                }
                if (ODs != null && ODs.Tables.Count > 0 && ODs.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ODs.Tables[0].Rows.Count; i++)
                    {
                        sPwd = ODs.Tables[0].Rows[i][0].ToString().Trim();
                        sTmpLoginName = ODs.Tables[0].Rows[i][1].ToString().Trim();
                        iRes = Cryptography.Encrypt_String("abcdefghijklmnop", ref sEncPwd, ref sError);
                        if (iRes == 1)
                        {
                            updateExisitngPwd(sTmpLoginName, sEncPwd);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "EncryptExisitingPWD", this.Name, "Masters"); }
                catch { }
            }
        }

        /// <summary>
        /// Writes a password for one login with a single UPDATE. Empty or whitespace values are
        /// skipped, and execution failures and exceptions are ignored, so the caller gets no result
        /// back.
        /// </summary>
        private void updateExisitngPwd(string sLoginName, string sNewPwd)
        {
            string[] sSQL = new string[1];
            string[] sMsg = new string[1];
            int iRes = -1;
            string sError = string.Empty;
            if (sNewPwd != null && sNewPwd.Trim() != "")
            {
                sSQL[0] = "UPDATE USER_MSTR SET PASSWORD=N'" + oTools.CompileSQL(sNewPwd) + "' WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "'";
                try
                {
                    iRes = oTools.ExecuteSQL(oTools.Native, sSQL, ref sMsg, ref sError);
                }
                catch { }
            }
        }

        /// <summary>
        /// Picks the password dialog by whose account is open. The signed-in user's own login gets
        /// the change-password dialog; any other login gets the admin dialog, flagged as a reset
        /// when bEdit is set. A returned password only lands in sPwd with bPwdChange; nothing is
        /// written until OK.
        /// </summary>
        private void btnpwd_Click(object sender, EventArgs e)
        {
            try
            {
                if (oTools.LoginName == txtlginname.Text.ToString().Trim())
                {
                    frmChangePassword ofrmChangePassword = new frmChangePassword(ref oTools, txtlginname.Text.ToString(), txtusername.Text.ToString(), 0);
                    ofrmChangePassword.ShowDialog();
                    // A non-empty encrypted value means the change was completed in the dialog.
                    if (ofrmChangePassword.sPwdEncrypted.Length > 0)
                    {
                        bPwdChange = true;
                        sPwd = ofrmChangePassword.sPwdEncrypted;
                    }
                }

                else
                {
                    frmChangeUserPassword ofrmChangePassword = new frmChangeUserPassword(ref oTools, txtlginname.Text.ToString(), txtusername.Text.ToString());
                    if (bEdit) ofrmChangePassword.bFromResetPassword = true;
                    ofrmChangePassword.ShowDialog();
                    if (ofrmChangePassword.bClick)
                    {
                        bPwdChange = ofrmChangePassword.bClick;
                        sPwd = ofrmChangePassword.sPwd;
                    }
                }
            }
            catch (Exception Err)
            {
                MessageBox.Show(oTools.GetMessage(Err.Message, 1100073, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(Err.ToString(), Err.Message, "btnpwd_Click", this.Name, "Masters"); }
                catch { }
            }
        }

        /// <summary>
        /// Constructor for a caller that fixes origin and discipline. Values are kept only for
        /// origins "V", "O" and "C" with a non-empty discipline code. For any other origin the
        /// fields keep their defaults, and Load leaves the combo editable. A non-empty login here
        /// puts the form in edit mode.
        /// </summary>
        public frmBasicDetails(ref Shared.Tools roTools, ref string sDisplineCode, ref string sOrigin, string sDisplineDesc, string sUserName, string sLoginName, string sDesignation)
        {
            InitializeComponent();
            oTools = roTools;

            if (sOrigin == "V")
            {
                if (sDisplineCode.ToString().Trim() != "" && sOrigin.ToString().Trim() != "")
                {
                    this.sOrgin = sOrigin;
                    this.sDiscipline = sDisplineCode;
                    this.sDisciplineDesc = sDisplineDesc;
                    this.sUserName = sUserName;
                    this.sDt = sLoginName;
                    this.sDesignation = sDesignation;
                }
            }
            else if (sOrigin == "O")
            {
                if (sDisplineCode.ToString().Trim() != "" && sOrigin.ToString().Trim() != "")
                {
                    this.sOrgin = sOrigin;
                    this.sDiscipline = sDisplineCode;
                    this.sDisciplineDesc = sDisplineDesc;
                    this.sUserName = sUserName;
                    this.sDt = sLoginName;
                    this.sDesignation = sDesignation;
                }
            }
            else if (sOrigin == "C")
            {
                if (sDisplineCode.ToString().Trim() != "" && sOrigin.ToString().Trim() != "")
                {
                    this.sOrgin = sOrigin;
                    this.sDiscipline = sDisplineCode;
                    this.sDisciplineDesc = sDisplineDesc;
                    this.sUserName = sUserName;
                    this.sDt = sLoginName;
                    this.sDesignation = sDesignation;
                }
            }
        }

        private void txtlginname_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Constructor used from a user list. A non-empty login is passed through CompileSQL into
        /// sDt, which means edit mode. An empty one leaves create mode and writes the login box
        /// text back into the caller's variable through the ref parameter. A non-empty user name is
        /// kept in suser.
        /// </summary>
        public frmBasicDetails(ref Shared.Tools roTools, ref string sDet, ref string sUsr, ref bool bflagtmp)
        {
            InitializeComponent();
            oTools = roTools;

            if (sDet != "")
            {
                sDt = oTools.CompileSQL(sDet);
            }
            else
            {
                sDet = oTools.CompileSQL(txtlginname.Text.ToString().Trim());
            }

            if (sUsr != "")
            {
                suser = sUsr;
            }
            btmp = bflagtmp;
        }

        /// <summary>
        /// Same as the previous constructor, and it also records the USER_ID so
        /// ValidateDuplicateUser can leave the edited user out of its search.
        /// </summary>
        public frmBasicDetails(ref Shared.Tools roTools, ref string sDet, ref string sUsr, ref string sUser_Id, ref bool bflagtmp)
        {
            InitializeComponent();
            oTools = roTools;

            if (sDet != "")
            {
                sDt = oTools.CompileSQL(sDet);
            }
            else
            {
                sDet = oTools.CompileSQL(txtlginname.Text.ToString().Trim());
            }

            if (sUsr != "")
            {
                suser = sUsr;
            }
            if (sUser_Id != "")
            {
                suserId = sUser_Id;
            }
            btmp = bflagtmp;
        }

        #endregion Constructors

        #region Control events

        /// <summary>
        /// Opens the advanced user details dialog with the current email and the mandatory-email
        /// flag. It opens editable only when the form is not view-only and the user has rights. The
        /// email entered there is copied back only if that dialog closed with OK. bOkclick is set
        /// even if it is cancelled.
        /// </summary>
        private void AdvanceSetting()
        {
            try
            {
                bOkclick = true;
                if (!bIsUserInfoOnly && iSuperRight != 0)
                {
                    frmUserDetails frmdetails = new frmUserDetails(ref oTools, ref sDt, ref sUserName);
                    frmdetails.sEmailId = txtEmailId.Text;
                    frmdetails.sLoginName = sDt;
                    frmdetails.bEmailMandatory = bEmailMandatory;
                    frmdetails.ShowDialog();
                    if (frmdetails.bOkClicked) txtEmailId.Text = frmdetails.sEmailId;
                }
                else
                {
                    frmUserDetails frmdetails = new frmUserDetails(ref oTools, ref sDt, ref sUserName, bIsUserInfoOnly);
                    frmdetails.sEmailId = txtEmailId.Text;
                    frmdetails.sLoginName = sDt;
                    frmdetails.bEmailMandatory = bEmailMandatory;
                    frmdetails.ShowDialog();
                    if (frmdetails.bOkClicked) txtEmailId.Text = frmdetails.sEmailId;
                }
            }
            catch (Exception rErr)
            {
                MessageBox.Show(oTools.GetMessage(rErr.Message, 1100074, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try { oTools.ErrorLog(rErr.ToString(), rErr.Message, "button1_Click", this.Name, "Utilities"); }
                catch { }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            AdvanceSetting();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            bOkclick = false;
            Close();
        }

        /// <summary>
        /// Save handler. View-only mode just closes. Otherwise every failed check shows a message,
        /// focuses the field and jumps to Acceptance, which keeps the form open; only a full save
        /// reaches Close. Edit mode validates and updates. Create mode adds login character checks,
        /// may generate a temporary password, asks for groups when none were picked, and inserts.
        /// Both paths finish by bumping the USER_MASTER cache version.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            int iRes = -1;
            string sErr = "";
            string sEnc = string.Empty;

            try
            {
                if (bIsUserInfoOnly)
                {
                    Close();
                    return; // invoke only in user info mode
                }
                // The status message, wait cursor and bOkclick are set before any check, so the
                // caller sees OK pressed even when validation stops the save.
                oTools.Msg(oTools.GetMessage("Saving user details...", 1100075, false));
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                bOkclick = true;
                if (sDt != "")
                {
                    #region Modification
                    // Edit-mode checks run in this order: login present, reserved name, user name,
                    // duplicates, licence, designation, origin, discipline, email. The login box
                    // becomes read-only once the login has passed its first two checks.
                    if (oTools.CompileSQL(txtlginname.Text.ToString().Trim()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2504"), 1100077, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtlginname.Focus();
                        goto Acceptance;
                    }

                    if (oTools.CompileSQL(txtlginname.Text.ToString().Trim().ToUpper()) == "WRENCH")
                    {
                        MessageBox.Show("A user cannot be created with login name WRENCH.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtlginname.Focus();
                        goto Acceptance;
                    }
                    txtlginname.ReadOnly = true;
                    if (oTools.CompileSQL(txtusername.Text.ToString().Trim()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2513"), 1100076, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtusername.Focus();
                        goto Acceptance;
                    }

                    // -1 means duplicates are forbidden and one exists. An allowed duplicate
                    // leaves its warning in sValidateDuplicateUser, which is shown after the save.
                    iRes = ValidateDuplicateUser(ref sValidateDuplicateUser);
                    if (iRes == -1)
                    {
                        MessageBox.Show(sValidateDuplicateUser, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        goto Acceptance;
                    }

                    // A licence refusal is thrown, so the catch at the end shows its message and
                    // control still reaches Acceptance.
                    iRes = Validatelicence(ref iLicenseType, ref sErr);//Check license limit
                    if (iRes == -1) throw new System.Exception(sErr);

                    if (oTools.CompileSQL(txtDesg.Text.ToString().Trim()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2499"), 1100078, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtDesg.Focus();
                        goto Acceptance;
                    }

                    if (oTools.CompileSQL(cboorigin.Text.ToString()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2905"), 1100080, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        cboorigin.Focus();
                        goto Acceptance;
                    }
                    // A null Tag is replaced with an empty string so the later ToString calls on
                    // it do not fail.
                    if (txtdiscipline.Tag == null)
                    {
                        txtdiscipline.Tag = "";
                    }
                    // The message names the field that belongs to the selected origin code. An
                    // origin code outside the four constants passes this check with empty text.
                    if (oTools.CompileSQL(txtdiscipline.Text.ToString().Trim()) == "")
                    {
                        if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Customer))
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2888"), 1100081, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtdiscipline.Focus();
                            goto Acceptance;
                        }
                        else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Internal))
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2894"), 1100082, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtdiscipline.Focus();
                            goto Acceptance;
                        }
                        else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.OtherUnit))
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2907"), 1100083, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtdiscipline.Focus();
                            goto Acceptance;
                        }
                        else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Vendor))
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2917"), 1100084, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtdiscipline.Focus();
                            goto Acceptance;
                        }
                    }

                    // An empty email is refused only when email is mandatory. The uniqueness query
                    // also runs only then.
                    if (bEmailMandatory)
                    {
                        if (txtEmailId.Text.ToString().Trim() == "")
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M6_3725"), 1100084, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtEmailId.Focus();
                            goto Acceptance;
                        }
                        string[] sEmailSql = new string[1];
                        string sEmailErr = string.Empty;
                        DataSet oDsEmail = new DataSet();
                        // Looks for another active, not deleted user with the same email. The
                        // edited login is excluded, so saving without changing the email does not
                        // match the user's own row.
                        sEmailSql[0] = String.Format("*, SELECT 1 FROM USER_MSTR WHERE (EXT_MAIL_ID ='" + oTools.CompileSQL(txtEmailId.Text.ToString().Trim()) + "' AND USERDISABLED =0) AND (EXT_MAIL_ID = '" + oTools.CompileSQL(txtEmailId.Text.ToString().Trim()) + "' AND IS_DELETED =0 AND LOGIN_NAME <>'" + oTools.CompileSQL(sDt) + "')");
                        iRes = oTools.GetData(oTools.Native, sEmailSql, ref oDsEmail, ref sEmailErr);
                        if (oDsEmail != null && oDsEmail.Tables.Count > 0 && oDsEmail.Tables[0].Rows.Count > 0)
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M6_3725"), 1100084, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtEmailId.Focus();
                            goto Acceptance;
                        }
                    }
                    // A password set for someone other than the signed-in user counts as
                    // temporary.
                    if (sPwd != "" && sDt != oTools.LoginName)
                    {
                        bTempPassword = true;
                    }
                    // The cleaned login is exposed to the caller before the update runs.
                    sLoginMName = oTools.CompileSQL(txtlginname.Text);
                    // Only 1 counts as success; any other value skips the success message, the
                    // custom properties and the cache bump, and leaves the form open.
                    iRes = fUserDetailsUpdation();
                    if (iRes == 1)
                    {
                        if (sValidateDuplicateUser == "")
                            MessageBox.Show(MsgManager.GetMessage("M_4393"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            MessageBox.Show(sValidateDuplicateUser, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    if (iRes != 1) goto Acceptance;
                    // Runs after a successful update and opens the custom properties dialog when
                    // mandatory user properties are missing or none exist.
                    SaveUserCustomProperties();//Custom properties of user.
                    // The cache version is bumped last, after the USER_MSTR changes are written. A
                    // failure shows M_1021 and keeps the form open even though the data is already
                    // saved.
                    oCacheManager = new Shared.CacheManager(ref oTools);
                    iRes = oCacheManager.UpdateCacheVersion("USER_MASTER", ref sErr);
                    if (iRes == -1)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_1021"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        goto Acceptance;
                    } ///  Update the cache version
                    #endregion

                }
                else if (sDt == "")
                {
                    // Create mode. Besides the edit-mode checks, it refuses '@' or backslash in
                    // the login and ';' in the user name or login, and it refuses any login that
                    // CompileSQL would alter.
                    if (oTools.CompileSQL(txtlginname.Text.ToString().Trim()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2504"), 1100086, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtlginname.Focus();
                        goto Acceptance;
                    }

                    if (oTools.CompileSQL(txtlginname.Text.ToString().Trim().ToUpper()) == "WRENCH")
                    {
                        MessageBox.Show("A user cannot be created with login name WRENCH.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtlginname.Focus();
                        goto Acceptance;
                    }

                    if ((txtlginname.Text.ToString().Trim().Contains("@")) || (txtlginname.Text.ToString().Trim().Contains(@"\")))
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1871"), 1100077, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtlginname.Focus();
                        goto Acceptance;
                    }

                    if (oTools.CompileSQL(txtusername.Text.ToString().Trim()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2513"), 1100085, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtusername.Focus();
                        goto Acceptance;
                    }
                    if (txtusername.Text.ToString().Contains(";"))
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1901"), 1100085, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtusername.Focus();
                        goto Acceptance;
                    }
                    iRes = ValidateDuplicateUser(ref sValidateDuplicateUser);
                    if (iRes == -1)
                    {
                        MessageBox.Show(sValidateDuplicateUser, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        goto Acceptance;
                    }

                    iRes = Validatelicence(ref iLicenseType, ref sErr);//Check license limit
                    if (iRes == -1) throw new System.Exception(sErr);

                    // Compares the upper-cased login with its CompileSQL form. If cleaning changes
                    // the text, the login is refused, so the stored login is exactly what was
                    // typed.
                    if (txtlginname.Text.ToString().ToUpper().Trim() != oTools.CompileSQL(txtlginname.Text.ToString().ToUpper().Trim()))
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1871"), 1100087, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtlginname.Focus();
                        txtlginname.SelectAll();
                        goto Acceptance;
                    }

                    if (txtlginname.Text.ToString().Trim().Contains(";"))
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1871"), 1100088, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtlginname.Focus();
                        txtlginname.SelectAll();
                        goto Acceptance;
                    }
                    
                    if (oTools.CompileSQL(txtDesg.Text.ToString().Trim()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2499"), 1100089, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtDesg.Focus();
                        goto Acceptance;
                    }

                    if (oTools.CompileSQL(cboorigin.Text.ToString()) == "")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2905"), 1100091, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        cboorigin.Focus();
                        goto Acceptance;
                    }
                    if (txtdiscipline.Tag == null)
                    {
                        txtdiscipline.Tag = "";
                    }
                    // Unlike the edit path, the discipline counts as missing only when the Tag is
                    // empty too. A code preset by the origin constructor therefore passes without
                    // any display text.
                    if (oTools.CompileSQL(txtdiscipline.Text.ToString().Trim()) == "")
                    {
                        if (txtdiscipline.Tag.ToString() == "")
                        {
                            if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Customer))
                            {
                                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2888"), 1100092, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                txtdiscipline.Focus();
                                goto Acceptance;
                            }
                            else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Internal))
                            {
                                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2894"), 1100093, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                txtdiscipline.Focus();
                                goto Acceptance;
                            }
                            else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.OtherUnit))
                            {
                                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2907"), 1100094, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                txtdiscipline.Focus();
                                goto Acceptance;
                            }
                            else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Vendor))
                            {
                                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2917"), 1100095, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                txtdiscipline.Focus();
                                goto Acceptance;
                            }
                        }
                    }
                    if (bEmailMandatory)
                    {
                        if (txtEmailId.Text.ToString().Trim() == "")
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M6_3719"), 1100084, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtEmailId.Focus();
                            goto Acceptance;
                        }
                        string[] sEmailSql = new string[1];
                        string sEmailErr = string.Empty;
                        DataSet oDsEmail = new DataSet();
                        // No login is excluded here, so any active, not deleted user with the same
                        // email blocks the new account.
                        sEmailSql[0] = String.Format("*, SELECT 1 FROM USER_MSTR WHERE (EXT_MAIL_ID ='" + oTools.CompileSQL(txtEmailId.Text.ToString().Trim()) + "' AND USERDISABLED =0) AND (EXT_MAIL_ID = '" + oTools.CompileSQL(txtEmailId.Text.ToString().Trim()) + "' AND IS_DELETED =0)");
                        iRes = oTools.GetData(oTools.Native, sEmailSql, ref oDsEmail, ref sEmailErr);
                        if (oDsEmail != null && oDsEmail.Tables.Count > 0 && oDsEmail.Tables[0].Rows.Count > 0)
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M6_3720"), 1100084, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtEmailId.Focus();
                            goto Acceptance;
                        }
                    }

                    // Strong-password mode needs either an email, to mail a generated password, or
                    // a password set with the password button. An email with no password gets a
                    // temporary password.
                    if (iStrongPwd == 1)//strong pwd
                    {
                        string sTmpPwd = string.Empty;
                        if (txtEmailId.Text == "" && sPwd == "")
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M6_37191"), 1100085, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            txtEmailId.Focus();
                            goto Acceptance;
                        }
                        if (txtEmailId.Text.ToString().Length > 0 && sPwd == "")
                        {
                            // To Generate Temproary Password
                            bTempPassword = true;
                            // The temporary password is the first eight characters of a random
                            // file name, with any '.' replaced by 'a'; for example "k3j2lq0z.abc"
                            // gives "k3j2lq0z". The plain value stays in sPwd, which also makes
                            // the insert add its recent-password statement. The encrypted value
                            // goes to sPwdEncrypted.
                            sPwd = Path.GetRandomFileName();
                            sPwd = sPwd.Substring(0, 8);
                            if (sPwd.Contains("."))
                            {
                                sPwd = sPwd.Replace(".", "a");
                            }
                            iRes = Cryptography.Encrypt_String(sPwd.ToString().Trim(), ref sPwdEncrypted, ref sTmpPwd);
                        }
                    }
                    else if (iStrongPwd == 0 && txtEmailId.Text.ToString().Length > 0 && sPwd == "")
                    {
                        string sTmpPwd = string.Empty;
                        bTempPassword = true;
                        sPwd = Path.GetRandomFileName();
                        sPwd = sPwd.Substring(0, 8);
                        if (sPwd.Contains("."))
                        {
                            sPwd = sPwd.Replace(".", "a");
                        }

                        iRes = Cryptography.Encrypt_String(sPwd.ToString().Trim(), ref sPwdEncrypted, ref sTmpPwd);
                    }

                    sEnc = "";
                    // A preset origin goes straight to insertion, because fUserDetailsInsertion
                    // runs its own origin group checks and prompts when needed.
                    if ((sOrgin == "C") || (sOrgin == "V") || sOrgin == "O")
                    {
                        // A login equal to another active user's mobile number stops here with a
                        // direct return. The form stays open and the Acceptance reset below is
                        // skipped.
                        if (ValidateLoginWithMobileNumber() != 1) return;
                        iRes = fUserDetailsInsertion();
                        if (iRes == -1)
                        {
                            goto Acceptance;
                        }
                        sLoginMName = "";
                        sLoginMName = oTools.CompileSQL(txtlginname.Text.ToString());
                        // HideModuleDefault runs only after a successful insert, because its rows
                        // are keyed by the new login.
                        HideModuleDefault(txtlginname.Text);

                    }
                    else
                    {
                        // Without a preset origin, groups must be picked. The group list opens if
                        // nothing was picked, and cancelling it keeps the form open with nothing
                        // saved.
                        if (OrowGrp == null)
                        {//If there are no Rows, update the groups by showing the GroupList form
                            frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref sEnc, ref sOrgin);
                            _frmGroupList.EditUpdate = sDt;
                            _frmGroupList.oDsGroups = oDsSelectedGroups;
                            _frmGroupList.bFilterGrp = true;
                            _frmGroupList.FromBasicDetails = true;

                            _frmGroupList.sCallFrom = "User Details";
                            _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;// For Selection
                            _frmGroupList.ShowDialog();
                            if (!_frmGroupList.bOkclick)
                            {
                                goto Acceptance;
                            }
                            if (_frmGroupList.bOkclick)
                            {
                                OrowGrp = _frmGroupList.oRow;// else, get the checked Rows
                            }
                        }//If there are no Rows, update the groups by showing the GroupList form
                        if (ValidateLoginWithMobileNumber() != 1) return;
                        iRes = fUserDetailsInsertion();
                        if (iRes == -1) goto Acceptance;
                        HideModuleDefault(txtlginname.Text);
                        sLoginMName = "";
                        sLoginMName = oTools.CompileSQL(txtlginname.Text.ToString());
                    }
                    // The new LOGIN_ID is read back by login name so the custom properties of the
                    // new user can be filled in at once.
                    int iLoginId = fGetLoginId();
                    int iProp = ShowCustomPropertiesForUsers(iLoginId);
                    oCacheManager = new Shared.CacheManager(ref oTools);
                    iRes = oCacheManager.UpdateCacheVersion("USER_MASTER", ref sErr);
                    if (iRes == -1)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_1021"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        goto Acceptance;
                    }    ///  Update the cache version after updating the USER_MSTR, USER_GROUP_MSTR and USERS_IN_GROUP
                }
                this.Close();
            }
            catch (Exception rErr)
            {
                MessageBox.Show(oTools.GetMessage(rErr.Message, 1100096, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try { oTools.ErrorLog(rErr.ToString(), rErr.Message, "btnOk_Click", this.Name, "Masters"); }
                catch { }
            }            
        // Validation failures and the catch end here. The form stays open and the duplicate
        // warning is cleared so the next try starts clean.
        Acceptance:;
            sValidateDuplicateUser = string.Empty;
        }


        /// <summary>
        /// Check license allowed limit
        /// </summary>
        /// <param name="iLicenseType"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int Validatelicence(ref int iLicenseType, ref string sErr)
        {
            // Only licence type 2 is counted. For that type, active users must stay below
            // TOTAL_NO_OF_LICENSE. Active users of the chosen origin must also stay below that
            // origin's NO_OF_LICENSE when it is above zero. Any other type sets iLicenseType to 1
            // and passes. Returns 1 to allow, or -1 with the message in sErr. Example: 50 licences
            // with 50 active users refuse; 49 pass.
            DataSet oDsLicense = new DataSet();
            DataSet oDsTotalUserCount = new DataSet();
            string sMsgValue = string.Empty;
            Nucleus_GateWay.cAccessControl oAssessmentAccessControl = new Nucleus_GateWay.cAccessControl(ref oTools);
            string[] sSQL = new string[2];
            int iActiveUserCount = -1;
            int iOriginLMS = -1;
            int iLicenseAllocatedOrigin = -1;
            int iResult = -1;
            try
            {
                if (oAssessmentAccessControl.GetLicenseDetails(ref oDsLicense, ref sMsgValue) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    if (oDsLicense != null && oDsLicense.Tables.Count > 0 && oDsLicense.Tables[0].Rows.Count > 0)
                    {
                        if (oDsLicense.Tables[0].Rows[0]["LICENSE_TYPE"].ToString() == 2.ToString())
                        {
                            int.TryParse(oDsLicense.Tables[0].Rows[0]["TOTAL_NO_OF_LICENSE"].ToString(), out iTotalLicenceCnt);
                            // Get total user count
                            sSQL[0] = "*,SELECT COUNT(1) Total_Active_Users FROM USER_MSTR WHERE USERDISABLED=0";
                            // The second result set counts active users of the chosen origin.
                            // iOriginID comes from the last discipline search or record load.
                            sSQL[1] = "*,SELECT COUNT(1) Total_Active_OriginwiseUsers FROM USER_MSTR WHERE USERDISABLED=0 and ORIGIN_ID=" + iOriginID.ToString();
                            iResult = oTools.GetData(oTools.Native, sSQL, ref oDsTotalUserCount, ref sMsgValue);
                            if (iResult == -1) throw new System.Exception(sMsgValue);
                            if (oDsTotalUserCount != null && oDsTotalUserCount.Tables.Count > 0 && oDsTotalUserCount.Tables[0].Rows.Count > 0)
                                int.TryParse(oDsTotalUserCount.Tables[0].Rows[0]["Total_Active_Users"].ToString(), out iActiveUserCount);

                            if (oDsTotalUserCount != null && oDsTotalUserCount.Tables.Count > 1 && oDsTotalUserCount.Tables[0].Rows.Count > 0)
                                int.TryParse(oDsTotalUserCount.Tables[1].Rows[0]["Total_Active_OriginwiseUsers"].ToString(), out iOriginLMS);

                            // Get License Type
                            int.TryParse(oDsLicense.Tables[0].Rows[0]["LICENSE_TYPE"].ToString(), out iLicenseType);

                            // Adding one user when the active count already equals the licence
                            // count would go over it, hence >=.
                            if (iActiveUserCount >= iTotalLicenceCnt)
                            {
                                throw new System.Exception(oTools.GetMessage(MsgManager.GetMessage("M_17694"), 1100078, false));
                            }
                            try
                            {
                                //Getting Access licensed limit
                                cWebAPI WebApi = new cWebAPI(ref oTools);
                                Nucleus_GateWay.Utilities.LicenseAllocatedOriginDetails oLicenseChangeOriginDetails = new Nucleus_GateWay.Utilities.LicenseAllocatedOriginDetails();
                                Nucleus_GateWay.Utilities.DataRequest orequest = new Nucleus_GateWay.Utilities.DataRequest();
                                Nucleus_GateWay.Utilities.DataResponse oresult = new Nucleus_GateWay.Utilities.DataResponse();
                                DataSet oAccessLicenseset = new DataSet();
                                int iLicenseChangeOriginType = -1;
                                switch (cboorigin.SelectedValue.ToString().Trim())
                                {
                                    case Origin.Customer: iLicenseChangeOriginType = 0; break;
                                    case Origin.Vendor: iLicenseChangeOriginType = 1; break;
                                    case Origin.OtherUnit: iLicenseChangeOriginType = 2; break;
                                    case Origin.Internal: iLicenseChangeOriginType = 3; break;
                                }
                                orequest.Token = oTools.sToken;
                                orequest.objectProperties = new System.Collections.Generic.List<Nucleus_GateWay.Utilities.ObjectProperty>();
                                orequest.filterCriteria = new List<Nucleus_GateWay.Utilities.FilterCriteria>();
                                orequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty() { PROPERTY = "ORIGIN_TYPE", PROPERTY_VALUE = iLicenseChangeOriginType });
                                orequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty() { PROPERTY = "ORIGIN_PROPERTIES", PROPERTY_VALUE = 7 });
                                orequest.filterCriteria.Add(new Nucleus_GateWay.Utilities.FilterCriteria() { SL_NO = 1, PROPERTY = "ORIGIN", OPERATOR = 13, PROPERTY_VALUE = iOriginID.ToString(), DATA_TYPE = 0 });
                                oresult = WebApi.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("Master/GetOriginList", orequest);
                                // A response with an empty token is treated as no data, so the
                                // per-origin check is skipped.
                                if (oresult != null && !string.IsNullOrWhiteSpace(oresult.Token))
                                {
                                    if (oresult.DataList != null && oresult.DataList.Count > 0 && oresult.DataList.ContainsKey("OriginList"))
                                    {
                                        oAccessLicenseset = WebApi.ConvertDataListToDataSet(oresult.DataList);
                                    }
                                }
                                if (oAccessLicenseset != null && oAccessLicenseset.Tables.Count > 0 && oAccessLicenseset.Tables[0].Rows.Count > 0)
                                {                                    
                                    // The allocation row is picked by the same ORIGIN_ID used in
                                    // the origin count, so both numbers refer to one origin.
                                    DataRow[] ODr = oAccessLicenseset.Tables[0].Select("ORIGIN_ID=" + iOriginID.ToString());
                                    if (ODr.Length > 0)
                                        int.TryParse(ODr[0]["NO_OF_LICENSE"].ToString(), out iLicenseAllocatedOrigin);

                                    // An allocation of 0, or no matching row, means no per-origin
                                    // cap. Example: allocation 10 with 10 active users in that
                                    // origin refuses; with 9 it passes.
                                    if (iOriginLMS >= iLicenseAllocatedOrigin && iLicenseAllocatedOrigin > 0)  //Validate the license is set for the origin.
                                    {
                                        throw new System.Exception(oTools.GetMessage(MsgManager.GetMessage("M_17696"), 1100078, false));                                        
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Rethrown with only its message; the outer catch turns it into
                                // the -1 return with sErr.
                                throw new System.Exception(ex.Message);
                            }
                        }
                        else
                            iLicenseType = 1;
                    }
                }
                return 1;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                return -1;
            }
        }

        /// <summary>
        /// Reads the USER_NAME_DUPLICATION setting and any not-deleted users whose name equals the
        /// upper-cased text. Setting 0 refuses a duplicate, with separate messages for disabled and
        /// active matches, and returns -1. Setting 2 allows it but leaves a warning in
        /// sValidationMessage. Other values allow it silently. A failed query skips the checks and
        /// returns 1.
        /// </summary>
        private int ValidateDuplicateUser(ref string sValidationMessage)
        {
            string[] sSql = new string[2];
            string sError = string.Empty;
            int iRes = -1;
            DataSet ODs = new DataSet();
            int iUserNameDuplication = -1;
            int iIsDisabled = -1;
            int iIsActive = -1;
            string sWhereClause = string.Empty;
            try
            {
                if (suserId != "") sWhereClause = " AND USER_ID<>" + suserId;

                sSql[0] = "*,select USER_NAME_DUPLICATION from CONFIG_MASTER";
                // Ordered by USERDISABLED so 0 sorts before 1. Row 0 therefore shows a disabled
                // user only when every match is disabled.
                sSql[1] = String.Format("*,SELECT USER_ID,LOGIN_NAME,USERDISABLED FROM USER_MSTR WHERE IS_DELETED = 0 AND USER_NAME = '{0}'{1} ORDER BY USERDISABLED",
                    oTools.CompileSQL(txtusername.Text.Trim().ToUpper()),
                    sWhereClause);
                iRes = oTools.GetData(oTools.Native, sSql, ref ODs, ref sError);
                if (iRes != -1)
                {
                    if (ODs != null && ODs.Tables.Count > 0 && ODs.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(ODs.Tables[0].Rows[0]["USER_NAME_DUPLICATION"].ToString(), out iUserNameDuplication);
                    }
                    if (ODs != null && ODs.Tables.Count > 1 && ODs.Tables[1].Rows.Count > 0)
                    {
                        if (ODs.Tables[1].Rows[0]["USERDISABLED"].ToString() == "1")
                            iIsDisabled = 1;
                        else
                            iIsActive = 1;
                    }
                }

                // && binds tighter than ||. The checks run when an edited user's name has changed,
                // or whenever suser is empty, as with the constructors that take no user name. An
                // edit that keeps the name passes.
                if (suserId != "" && sUserName.ToUpper() != txtusername.Text.Trim().ToUpper() || suser == string.Empty)
                {
                    if (iUserNameDuplication == 0 && iIsDisabled == 1)
                    {
                        throw new System.Exception(oTools.GetMessage(MsgManager.GetMessage("M_17680"), 1100085, false));
                    }
                    else if (iUserNameDuplication == 0 && iIsActive == 1)
                    {
                        throw new System.Exception(oTools.GetMessage(MsgManager.GetMessage("M_17679"), 1100085, false));
                    }
                    else if (iUserNameDuplication == 2 && iIsDisabled == 1)
                    {
                        sValidationMessage = oTools.GetMessage(MsgManager.GetMessage("M_17678"), 1100085, false);
                    }
                    else if (iUserNameDuplication == 2 && iIsActive == 1)
                    {
                        sValidationMessage = oTools.GetMessage(MsgManager.GetMessage("M_17677"), 1100085, false);
                    }
                }
                return 1;
            }
            catch (Exception rErr)
            {
                sValidationMessage = rErr.Message.ToString();
                return -1;
            }
        }

        #endregion Control events

        /// <summary>
        /// Load order: localise, set the email label, preload the user snapshot, apply rights, fill
        /// the origin combo, load the saved record for an edit, then read the strong-password
        /// setting. Exceptions are swallowed, so a failure leaves the controls as far as they got.
        /// </summary>
        private void frmBasicDetails_Load(object sender, EventArgs e)
        {
            try
            {
                int iRes = -1;
                string sErr = string.Empty;
                string sDet = string.Empty;
                oTools.Localize(this, Shared.Enumerators.FormID.Masters_User_Group_Create);
                WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
                bool bIsOriginAdmin = false;
                lblLoadPicture.Visible = false;
                lblRemPicture.Visible = false;
                btnLoad.Enabled = false;
                btnRemove.Enabled = false;
                if (bEmailMandatory)
                    lblEmail.Text = "Email Id:*";
                else
                    lblEmail.Text = "Email Id:";

                // A new user has no record yet, so the advanced settings link starts disabled.
                if (sDt == "")
                {
                    lnlAdvanceSetting.Enabled = false;
                }

                // Must come before any save. The mobile-number check and the USER_ID lookup on
                // update both read the snapshot loaded here.
                GetUserDetails();

                // View-only: data-changing buttons are off, while advanced details and project
                // assignment stay available in read-only form.
                if (bIsUserInfoOnly)
                {
                    btnAdvanced.Enabled = true;
                    btnpwd.Visible = false; //hide this button from the View Property
                    btnpwd.Enabled = false;
                    btnOk.Enabled = false;
                    btnSearch.Enabled = false;
                    btnLoad.Enabled = false;
                    btnRemove.Enabled = false;
                    btnAssignProject.Enabled = true;
                }
                else
                {
                    //Checking for Administrator Group/ Super Right and Project Administrator
                    int iSecurity = 0;
                    WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools); //For accessing other objects arguments
                    // Editing needs Read access on the user-masters edit privilege; creating needs
                    // Add access. Without the matching right the form turns view-only and saving
                    // is disabled.
                    if (sDt.Trim().Length > 0)
                    {
                        if (oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.User_Masters, (int)Shared.Enumerators.PrivilegeNoMasters.User_Group_MasterEdit, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Read, ref sDet)) iSecurity = 1;
                    }
                    else if (oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.User_Masters, (int)Shared.Enumerators.PrivilegeNoMasters.User_Group_MasterEdit, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Add, ref sDet)) iSecurity = 1;

                    if (iSecurity == 0)
                    {
                        btnAddnwGroup.Enabled = false;
                        btnpwd.Enabled = false;
                        btnOk.Enabled = false;
                        btnpwd.Enabled = false;
                        btnOk.Enabled = false;
                        btnSearch.Enabled = false;
                        btnLoad.Enabled = true;
                        btnRemove.Enabled = true;
                        iSuperRight = 0;
                        bIsUserInfoOnly = true;
                        btnLoad.Enabled = false;
                        btnRemove.Enabled = false;

                    }
                    else
                    {
                        // With the privilege the rights level becomes 1, and the branch below
                        // enables the editing buttons.
                        iSuperRight = 1;
                        btnAddnwGroup.Enabled = true;
                        btnpwd.Enabled = false;
                        btnOk.Enabled = false;
                        btnpwd.Enabled = false;
                        btnOk.Enabled = false;
                        btnSearch.Enabled = false;

                        btnLoad.Enabled = false;
                        btnRemove.Enabled = false;
                        if (iSuperRight == 1)
                        {
                            btnAddnwGroup.Enabled = true;
                            btnpwd.Enabled = true;
                            btnOk.Enabled = true;
                            btnSearch.Enabled = true;
                            btnLoad.Enabled = true;
                            btnRemove.Enabled = true;
                            btnAssignProject.Enabled = true;
                        }
                        else if (iSuperRight == 2)
                        {
                            string[] sSql = null;
                            DataSet oDsTemp = null;
                            int iRetVal = -1;
                            DataRow[] ORow = null;

                            sSql = new string[1];
                            sSql[0] = "*,select  UA.GROUP_CODE,UA.LOGIN_NAME from USER_GROUP_ACCESS UA WHERE UA.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                            oDsTemp = new DataSet();
                            iRes = oTools.GetData(oTools.Native, sSql, ref oDsTemp, ref sDet);
                            if (oDsTemp != null && oDsTemp.Tables.Count > 0 && oDsTemp.Tables[0].Rows.Count > 0)
                            {
                                int.TryParse(oDsTemp.Tables[0].Rows[0]["GROUP_CODE"].ToString(), out iRetVal);
                                sSql[0] = "*,SELECT GROUP_CODE, LOGIN_NAME from USERS_IN_GROUP UA WHERE LOGIN_NAME=N'" + oTools.CompileSQL(sDt) + "'";
                                oDsTemp = null;
                                oDsTemp = new DataSet();
                                iRes = oTools.GetData(oTools.Native, sSql, ref oDsTemp, ref sDet);
                                if (oDsTemp != null && oDsTemp.Tables.Count > 0 && oDsTemp.Tables[0].Rows.Count > 0)
                                {
                                    ORow = oDsTemp.Tables[0].Select("GROUP_CODE = " + iRetVal);

                                    if (ORow.Length != 0)
                                    {
                                        bIsOriginAdmin = true;
                                    }
                                }
                            }


                            if (bIsOriginAdmin)
                            {
                                btnAddnwGroup.Enabled = true;
                                btnpwd.Enabled = false;
                                btnOk.Enabled = true;
                                if (sLoginName.Trim() == string.Empty)
                                {
                                    btnpwd.Enabled = true;
                                    btnOk.Enabled = true;
                                    btnSearch.Enabled = true;
                                }
                                else
                                {
                                    btnpwd.Enabled = false;
                                    btnOk.Enabled = false;
                                    btnSearch.Enabled = false;
                                }

                                btnLoad.Enabled = false;
                                btnRemove.Enabled = false;
                                btnAssignProject.Enabled = false;
                                
                            }
                            else
                            {
                                bIsUserInfoOnly = true;
                                btnCustom.Enabled = false;
                                btnAdvanced.Enabled = false;
                            }
                        }
                        else if (iSuperRight == 0)
                        {
                            bIsUserInfoOnly = true;
                            btnCustom.Enabled = false;
                            btnAdvanced.Enabled = false;
                        }
                    }

                }

                // bflag is set only after FillCombo has bound the combo, so binding does not run
                // the change handler. The handler is then called once by hand to label the
                // discipline field for the first selected origin.
                iRes = FillCombo(ref sErr);
                if (iRes != 1)
                {
                }
                else
                {
                    bflag = true;
                    cboorigin_SelectedIndexChanged(null, null);
                    if (sDt != "")
                    {

                        // FillDetails selects the origin first and fills the discipline fields
                        // afterwards, because selecting the origin runs the change handler, which
                        // clears them.
                        iRes = FillDetails(ref sErr);
                        if (iRes != 1)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            goto Result;
                        }
                        else
                        {
                            btnCustom.Enabled = true;
                           
                        }
                    }
                    // Advanced details, projects and custom properties all need a saved record, so
                    // they stay off for a new user.
                    if (sDt == "")
                    {//To be disabled when Addnwman is selected from More User Menu

                        btnAdvanced.Enabled = false;
                        btnAssignProject.Enabled = false;
                        btnCustom.Enabled = false;
                    }
                    if (sDt != "")
                    {
                        if (iSuperRight != 0)
                        {
                            if (iSuperRight == 2 && bIsOriginAdmin == true)
                            {
                                btnAdvanced.Enabled = true;
                                btnAssignProject.Enabled = true;
                            }
                        }
                    }

                    // A preset origin fixes origin and discipline and turns off the search. For an
                    // edit it also copies in the preset designation, login and name over what
                    // FillDetails loaded.
                    if (sOrgin != "")
                    {
                        cboorigin.SelectedValue = sOrgin;
                        cboorigin.Enabled = false;
                        txtdiscipline.Text = sDisciplineDesc;
                        txtdiscipline.Tag = sDiscipline;
                        btnSearch.Enabled = false;

                        if (sDt != "")
                        {
                            txtDesg.Text = sDesignation;
                            txtlginname.Text = sDt;
                            txtlginname.ReadOnly = true;
                            txtusername.Text = sUserName;
                        }
                    }
                    // Plant assignment is offered only when the IntegratePart setting is 1.
                    if (oTools.IntegratePart != 1)
                    {
                        btnAssignPlant.Enabled = false;
                    }
                    GetStrongPasswordDetails();
                }

            // Also reached when FillDetails fails, so the extension manager still initialises for
            // this form; its result is not used.
            Result: ;
                CWEIManager oWEIManager = null;
                object cSDK = null;
                string sModuleCode = string.Empty;
                oWEIManager = new CWEIManager(ref oTools);
                cSDK = this;
                sModuleCode = string.Empty;
                if (oWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref cSDK, ref sModuleCode) == 1)
                {
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Makes email mandatory when an access-control row has SINGLE_SIGN_ON_TYPE 2 and
        /// SAML_AUTHENTICATION_TYPE 2, and updates the label to match. Failures are ignored and
        /// leave flag and label unchanged.
        /// </summary>
        private void GetAuthenticationDetails()
        {
            try
            {
                DataSet oDS = new DataSet();
                string[] sSQL = new string[1];
                int iRes = -1;
                string sErr = string.Empty;
                sSQL[0] = String.Format(@"*,SELECT 1 FROM CONFIG_ACCESS_CONTROL C 
                                        WHERE C.SINGLE_SIGN_ON_TYPE = 2 AND C.SAML_AUTHENTICATION_TYPE = 2");
                iRes = oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);
                if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                {
                    lblEmail.Text = "Email Id:*";
                    bEmailMandatory = true;
                }
                else
                {
                    lblEmail.Text = "Email Id:";
                    bEmailMandatory = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads IS_STRONG_PWD, with null read as 0, into iStrongPwd. On a failed query or
        /// exception the field keeps its earlier value.
        /// </summary>
        private void GetStrongPasswordDetails()
        {
            try
            {
                DataSet oDS = new DataSet();
                string[] sSQL = new string[1];
                string sErr = string.Empty;
                int iRes = -1;
                sSQL[0] = string.Format(@"*, SELECT ISNULL(IS_STRONG_PWD,0)IS_STRONG_PWD FROM SYS_CONFIG");
                iRes = oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);
                if (iRes == 1 && oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                {
                    iStrongPwd = Convert.ToInt32(oDS.Tables[0].Rows[0]["IS_STRONG_PWD"]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the group list for the edited login, or empty for a new user. With rights it opens
        /// editable: OK stores the picked rows, their dataset and bClickGroups, while Cancel clears
        /// bClickGroups so an update leaves membership untouched even if older rows remain. Without
        /// rights it opens read-only and nothing is kept.
        /// </summary>
        private void btnAddnwGroup_Click(object sender, EventArgs e)
        {
            try
            {
                if (sDt != "")
                {
                    Snewuser = sDt.ToString().Trim();
                }
                else
                {
                    Snewuser = "";
                }

                if (!bIsUserInfoOnly && iSuperRight != 0)
                {
                    frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin);
                    _frmGroupList.EditUpdate = sDt;
                    _frmGroupList.oDsGroups = oDsSelectedGroups;
                    _frmGroupList.sCallFrom = "User Details";
                    _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;
                    _frmGroupList.bFilterGrp = true;
                    _frmGroupList.FromBasicDetails = true;
                    _frmGroupList.ShowDialog();
                    if (!_frmGroupList.bOkclick)
                    {
                        bClickGroups = false;
                        return;
                    }
                    if (_frmGroupList.bOkclick)
                    {
                        bClickGroups = true;
                        OrowGrp = _frmGroupList.oRow;
                        oDsSelectedGroups = _frmGroupList.oDsGroups; //Create a backup for Edit Purpose
                    }
                }
                else
                {
                    frmGroupList frmGroup = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin, bIsUserInfoOnly, 0);
                    frmGroup.EditUpdate = sDt;
                    frmGroup.oDsGroups = oDsSelectedGroups;
                    frmGroup.bFilterGrp = false;
                    frmGroup.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;
                    frmGroup.sCallFrom = "User Details";
                    frmGroup.ShowDialog();
                }
            }
            catch (Exception rErr)
            {
                MessageBox.Show(oTools.GetMessage(rErr.Message, 1100102, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(rErr.ToString(), rErr.Message, "btnAddnwGroup_Click", this.Name, "Masters"); }
                catch { }
            }
        }

        /// <summary>
        /// Sets the discipline label for the chosen origin and clears the discipline text and Tag,
        /// so a pick made for one origin is not carried to another. Does nothing until Load sets
        /// bflag.
        /// </summary>
        private void cboorigin_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bflag)
            {
                txtdiscipline.Text = "";

                if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Customer))
                {
                    lblDiscipline.Text = "Customer:*";
                }
                else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Internal))
                {
                    lblDiscipline.Text = "Discipline:*";
                }
                else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.OtherUnit))
                {
                    lblDiscipline.Text = "Other Unit:*";
                }
                else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Vendor))
                {
                    lblDiscipline.Text = "Vendor:*";
                }

                txtdiscipline.Tag = null;
                txtdiscipline.Text = string.Empty;
            }
        }

        /// <summary>
        /// Runs the search that matches the origin and takes the first row it returns. The code
        /// goes to the discipline Tag, which is saved as DISPLN_CODE; the name goes to the text and
        /// ORIGIN_ID to iOriginID. A failed search shows its error, and an empty result leaves the
        /// fields as they were. Both the Result label and the catch set 1, so every search returns
        /// 1.
        /// </summary>
        public int FillDiscipline()
        {
            int iRes = -1;
            string sErr = "";
            DataSet ODs = new DataSet();
            try
            {

                if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Customer)) //CMB
                {
                    CommomSearch ObjSearch1 = new CommomSearch(ref oTools);
                    if (txtdiscipline.Text.ToString().Trim().Equals(""))
                    {
                        ObjSearch1.iEnableOriginAdministration = iEnableOriginAdministration;
                        iRes = ObjSearch1.Get_Customer(ref ODs, ref sErr);
                    }
                    else
                    {
                        ObjSearch1.iEnableOriginAdministration = iEnableOriginAdministration;
                        iRes = ObjSearch1.Get_Customer(ref ODs, ref sErr);
                    }
                    if (iRes != 1)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Result;
                    }
                    if (ODs == null)
                    {
                        goto Result;
                    }
                    if (ODs.Tables.Count == 0)
                    {
                        goto Result;
                    }
                    if (ODs.Tables[0].Rows.Count == 0)
                    {
                        goto Result;
                    }

                    // The text box is read-only, so this search and the record load are the only
                    // places that set the code the save reads from Tag.
                    txtdiscipline.Tag = ODs.Tables[0].Rows[0]["CUSTOMER_CODE"].ToString();
                    txtdiscipline.Text = ODs.Tables[0].Rows[0]["NAME"].ToString();
                    int.TryParse(ODs.Tables[0].Rows[0]["ORIGIN_ID"].ToString(),out iOriginID);
                }
                else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Internal)) //DMB
                {
                    int iTbl = 1;
                    CommomSearch ObjSearch1 = new CommomSearch(ref oTools);
                    if (txtdiscipline.Text.ToString().Trim().Equals(""))
                    {
                        ObjSearch1.iEnableOriginAdministration = iEnableOriginAdministration;
                        iRes = ObjSearch1.Get_Discipline(ref ODs, iTbl, ref sErr);
                    }
                    else
                    {
                        ObjSearch1.iEnableOriginAdministration = iEnableOriginAdministration;
                        iRes = ObjSearch1.Get_Discipline(ref ODs, iTbl, ref sErr);
                    }
                    if (iRes != 1)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Result;
                    }
                    if (ODs == null)
                    {
                        goto Result;
                    }
                    if (ODs.Tables.Count == 0)
                    {
                        goto Result;
                    }
                    if (ODs.Tables[0].Rows.Count == 0)
                    {
                        goto Result;
                    }

                    txtdiscipline.Tag = ODs.Tables[0].Rows[0]["DISPLN_CODE"].ToString();
                    txtdiscipline.Text = ODs.Tables[0].Rows[0]["DISPLN_NAME"].ToString();
                    int.TryParse(ODs.Tables[0].Rows[0]["ORIGIN_ID"].ToString(), out iOriginID);
                }
                else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.OtherUnit)) // OMB
                {

                    CommomSearch ObjSearch1 = new CommomSearch(ref oTools);
                    ObjSearch1.iEnableOriginAdministration = iEnableOriginAdministration;
                    if (txtdiscipline.Text.ToString().Trim().Equals(""))
                    {
                        iRes = ObjSearch1.Get_OtherUnit(ref ODs, ref sErr);
                    }
                    else
                    {
                        iRes = ObjSearch1.Get_OtherUnit(ref ODs, ref sErr);
                    }
                    if (iRes != 1)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Result;
                    }
                    if (ODs == null)
                    {
                        goto Result;
                    }
                    if (ODs.Tables.Count == 0)
                    {
                        goto Result;
                    }
                    if (ODs.Tables[0].Rows.Count == 0)
                    {
                        goto Result;
                    }
                    txtdiscipline.Tag = ODs.Tables[0].Rows[0]["OTHER_UNIT_CODE"].ToString();
                    txtdiscipline.Text = ODs.Tables[0].Rows[0]["OTHER_UNIT_NAME"].ToString();
                    int.TryParse(ODs.Tables[0].Rows[0]["ORIGIN_ID"].ToString(), out iOriginID);
                }
                else if (cboorigin.SelectedValue.ToString().Trim().Equals(Origin.Vendor))  //VMB
                {
                    CommomSearch ObjSearch1 = new CommomSearch(ref oTools);
                    ObjSearch1.iEnableOriginAdministration = iEnableOriginAdministration;
                    if (txtdiscipline.Text.ToString().Trim().Equals(""))
                    {
                        iRes = ObjSearch1.Get_Vendor(ref ODs, ref sErr);
                    }
                    else
                    {
                        iRes = ObjSearch1.Get_Vendor(ref ODs, ref sErr);
                    }
                    if (iRes != 1)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Result;
                    }
                    if (ODs == null)
                    {
                        goto Result;
                    }
                    if (ODs.Tables.Count == 0)
                    {
                        goto Result;
                    }
                    if (ODs.Tables[0].Rows.Count == 0)
                    {
                        goto Result;
                    }
                    txtdiscipline.Tag = ODs.Tables[0].Rows[0]["VENDOR_CODE"].ToString();
                    txtdiscipline.Text = ODs.Tables[0].Rows[0]["VENDOR_NAME"].ToString();
                    int.TryParse(ODs.Tables[0].Rows[0]["ORIGIN_ID"].ToString(), out iOriginID);
                }

            Result: iRes = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(ex.Message, 1100102, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "FillDiscipline", this.Name, "Masters"); }
                catch { }
                iRes = 1;
            }
            return iRes;
        }

        /// <summary>
        /// Local time as "yyyy/MM/dd HH:mm:ss" with en-US formatting, so digits and separators do
        /// not follow the user's regional settings. The save methods put it into SQL text and parse
        /// it back with Convert.ToDateTime. If formatting throws, a message is shown and "Error" is
        /// returned.
        /// </summary>
        public string fGetDate()
        {
            int iRes = -1;
            string sErr = "";
            string sDate = "";
            string sRetVal = "Error";
            try
            {

                sDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                return sDate;
            }
            catch (Exception rErr)
            {
                MessageBox.Show(oTools.GetMessage(rErr.Message, 1100104, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(rErr.ToString(), rErr.Message, "fGetDate", this.Name, "Masters"); }
                catch { }
                return sRetVal;
            }
        }


        /// <summary>
        /// Saves an edited user. It resolves the picture id and builds the USER_MSTR update, with
        /// password columns when bPwdChange is set. It rewrites plants if they were accepted,
        /// queues the group replacement if groups were accepted, and runs the queue in one
        /// ExecuteSQL call. On success it may flag drive security, mails a changed password, then
        /// refreshes project groups and name resolution. Returns the last status, 1 on success.
        /// </summary>
        private int fUserDetailsUpdation()
        {
            int iRetVal = -1;
            int iSlNo = 0;
            int iImageFileID = 0;
            string sDate, sDesigDate;
            string sErr = string.Empty;
            string[] sSQL = new string[1];
            string[] sSQL1 = new string[1];
            string[] sRetVal = new string[1];
            string[] sRetVal1 = new string[1];
            string[] sSqlServerToken = new string[2];
            string[] sValue = new string[1];
            string sTmpName = string.Empty;
            ArrayList alSQL = new ArrayList();
            DataTable tableGrp = new DataTable();
            DataSet OTempDs1 = new DataSet();
            DataSet ODsTemp = new DataSet();
            DataSet ODs = null;
            string sUserName = string.Empty;
            string sResolveErr = string.Empty;

            try
            {
                sDate = fGetDate();

                sLoginName = oTools.CompileSQL(txtlginname.Text.ToString().Trim());

                // A Tag means the shown picture already has a stored id, or "0"/"-1" after a
                // removal or failed download, so nothing is uploaded. A null or empty Tag means a
                // newly chosen picture, which SaveImage uploads.
                if (pcbUserImage.Tag != null && pcbUserImage.Tag.ToString().Trim() != "")
                {
                    iImageFileID = Convert.ToInt32(pcbUserImage.Tag.ToString().Trim());
                }
                else
                {
                    if (SaveImage(ref iImageFileID) == -1)
                    {//If the image could not be saved, stop here.
                        MessageBox.Show(MsgManager.GetMessage("M_4313"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Acceptance;
                    }
                }                
                #region Retrieving Values from the Cached table
                sSQL1 = new string[1];
                sSQL1[0] = "*,SELECT USER_NAME FROM USER_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";

                ODs = new DataSet();
                iRetVal = oTools.GetData(oTools.Native, sSQL1, ref ODs, ref sErr);
                if (iRetVal != 1) throw new System.Exception(sErr);

                if (ODs != null && ODs.Tables.Count > 0 && ODs.Tables[0].Rows.Count > 0)
                {
                    sUserName = ODs.Tables[0].Rows[0]["USER_NAME"].ToString();
                }
                #endregion

                // Negative ids, such as -1 left by a failed download, are stored as 0.
                if (iImageFileID < 1)
                    iImageFileID = 0;
                #region Checking
                DataRow[] DRow = null;
                // USER_ID comes from the snapshot taken at Load. If the login is missing from it,
                // no plant or group rows are inserted.
                DRow = oDsUserDetails.Tables[1].Select("LOGIN_NAME= '" + sLoginName + "'");
                #endregion
                // With a new password, PASSWORD and TEMP_PASSWORD both get sPwd and both edit
                // dates get sDate. Without one, the password columns are left untouched.
                if (bPwdChange)
                {
                    int iCheckPwd = 0;
                    sSQL[0] = "UPDATE USER_MSTR SET USER_NAME =N'" + oTools.CompileSQL(txtusername.Text.ToString().Trim()) + "',  DISPLN_CODE =N'" + oTools.CompileSQL(txtdiscipline.Tag.ToString()).Trim() + "',  ORIGIN_ID =" + iOriginID.ToString() + ", DESIGNATION =N'" + oTools.CompileSQL(txtDesg.Text.ToString()).Trim() + "', PASSWORD =N'" + oTools.CompileSQL(sPwd) + "', TEMP_PASSWORD =N'" + oTools.CompileSQL(sPwd) + "', ORIGIN_CODE =N'" + oTools.CompileSQL(cboorigin.SelectedValue.ToString()).Trim() + "', LAST_EDITED_BY =N'" + oTools.LoginName + "', LAST_EDITED_ON ='" + sDate + "', PWD_LAST_EDITED_ON ='" + sDate + "',IMAGE_FILE_ID =" + iImageFileID.ToString() + ",EXT_MAIL_ID =N'" + oTools.CompileSQL(txtEmailId.Text.ToString()) + "' WHERE LOGIN_NAME = N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";
                    alSQL.Add(sSQL[0]);
                }
                else
                {
                    sSQL[0] = "UPDATE USER_MSTR SET USER_NAME =N'" + oTools.CompileSQL(txtusername.Text.ToString().Trim()) + "',  DISPLN_CODE =N'" + oTools.CompileSQL(txtdiscipline.Tag.ToString()).Trim() + "',  ORIGIN_ID =" + iOriginID.ToString() + ", DESIGNATION =N'" + oTools.CompileSQL(txtDesg.Text.ToString()).Trim() + "', ORIGIN_CODE =N'" + oTools.CompileSQL(cboorigin.SelectedValue.ToString()).Trim() + "', LAST_EDITED_BY =N'" + oTools.LoginName + "', EXT_MAIL_ID =N'" + oTools.CompileSQL(txtEmailId.Text.ToString()) + "',LAST_EDITED_ON = N'" + sDate + "',IMAGE_FILE_ID =" + iImageFileID.ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";
                    alSQL.Add(sSQL[0]);
                }

                // Plants are not queued. The delete and each insert run at once, before the queued
                // user update, and a failed insert throws.
                if (bClickAssignPlants)
                {
                    //Delete the existing User_plant ofthe Selected User.
                    sSQL[0] = "DELETE FROM USER_PLANTS WHERE LOGIN_NAME= N'" + oTools.CompileSQL(txtlginname.Text.ToString()).Trim() + "' ";
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sRetVal, ref sErr);
                    if (oDsPlantsList != null && oDsPlantsList.Tables.Count > 0)
                    {  //Plants should be added to the USER_PLANTS Table.
                        DataRow oDrPlantGroup = oDsPlantsList.Tables[0].NewRow();
                        int iDefPlant = 0;
                        int iPlantID = 0;
                        string sLoginNam = oTools.CompileSQL(txtlginname.Text.ToString()).Trim();
                        for (int i = 0; i < oDsPlantsList.Tables[0].Rows.Count; i++)
                        {
                            oDrPlantGroup = oDsPlantsList.Tables[0].Rows[i];
                            int.TryParse(oDrPlantGroup["PLANT_ID"].ToString(), out iPlantID);
                            int.TryParse(oDrPlantGroup["IS_DEFAULT"].ToString(), out iDefPlant);
                            if (DRow != null && DRow.Length > 0)
                            {
                                sSQL1[0] = "INSERT INTO USER_PLANTS(LOGIN_NAME,PLANT_ID,USER_ID,IS_DEFAULT) VALUES(N'" + sLoginName + "'," + iPlantID.ToString() + "," + DRow[0]["USER_ID"].ToString() + "," + iDefPlant.ToString() + ")";
                                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL1, ref sValue, ref sErr);
                            }
                            if (iRetVal != 1)
                            { throw new System.Exception(sErr); }

                        }
                    }


                }

                // The delete and the inserts go into the queue behind the USER_MSTR update, so
                // they all run in the same ExecuteSQL call. Only rows with CHK = 1 become
                // memberships, each with its IS_PRIMARY value.
                if (bClickGroups)
                {
                    if (OrowGrp != null && OrowGrp.Length > 0)
                    {
                        sSQL[0] = "DELETE FROM USERS_IN_GROUP WHERE LOGIN_NAME= N'" + oTools.CompileSQL(txtlginname.Text.ToString()).Trim() + "' ";
                        alSQL.Add(sSQL[0]);
                    }
                    if (OrowGrp != null && OrowGrp.Length > 0)
                        tableGrp = OrowGrp.CopyToDataTable();
                    foreach (DataRow oDrupdategroup in OrowGrp)
                    {
                        if (oTools.ConvertToInt(oDrupdategroup["CHK"].ToString()) == 1)
                        {
                            if (DRow != null && DRow.Length > 0)
                            {
                                sSQL[0] = "INSERT INTO USERS_IN_GROUP (GROUP_CODE,USER_ID,LOGIN_NAME,IS_PRIMARY) VALUES (" + Convert.ToInt32(oDrupdategroup["GROUP_CODE"].ToString()).ToString() + "," + DRow[0]["USER_ID"].ToString() + ",N'" + oTools.CompileSQL(txtlginname.Text.ToString()).Trim() + "'," + Convert.ToInt32(oDrupdategroup["IS_PRIMARY"].ToString()).ToString() + " )";
                                alSQL.Add(sSQL[0]);
                            }
                        }
                    }
                }
                // Both update variants add a statement, so this block runs on every save that got
                // this far.
                if (alSQL.Count > 0)
                {
                    sSQL = new string[alSQL.Count];
                    sRetVal = new string[alSQL.Count];
                    alSQL.CopyTo(sSQL);
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sRetVal, ref sErr);
                    // A failure with error text shows it and returns the failed status, skipping
                    // mail and name resolution.
                    if (iRetVal != 1 && sErr.Length > 0)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1711") + sErr, 1100105, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Acceptance;
                    }
                    if (iRetVal == 1)
                    {
                        if (oTools.IntegrateWrenchDrive == 1)
                        {
                            // CreateWrenchDriveSecurity returns 0 for access denied and -1 for
                            // other failures. The two throws keep that difference, and the catch
                            // shows either message.
                            iRetVal = CreateWrenchDriveSecurity(ref sErr);
                            if (iRetVal == 0) throw new ApplicationException(sErr);
                            if (iRetVal < 0) throw new System.Exception(sErr);
                        }
                        // For a changed password, the value is decrypted and stripped of NUL
                        // padding. It is placed, with the login and the external and internal
                        // access links, into the default mail template and sent as a notification
                        // to the user's login. The flag is then cleared and a Password_Reset log
                        // entry is written under the user's LOGIN_ID.
                        if (bPwdChange && sPwd != "")//If the Password is being changed -- then send the Mail along with the Changed Password
                        {
                            DataSet OEmailSchema = new DataSet();
                            DataSet oDsSerTokenComp = new DataSet();
                            sSqlServerToken[0] = string.Format("*, SELECT EXTERNAL_ATOM_URL, INTERNAL_ATOM_URL FROM SERVER_MST");
                            sSqlServerToken[1] = string.Format("*, SELECT SUBJECT,MESSAGE from MAIL_TEMPLATE_DEFAULT where TEMPLATE_DEFAULT_ID=11290021");
                            string[] sMailRetVal = null;
                            string sMailBody = string.Empty;
                            string sMailSubject = string.Empty;
                            string sExtramilURL = string.Empty;
                            string sInternalURL = string.Empty;
                            Nucleus_GateWay.cMail oEmail = new cMail(ref oTools);
                            string sTimeZone = string.Empty;
                            string sDateString = Convert.ToDateTime(sDate).ToString("dd/MM/yyyy hh:mm:tt");
                            TimeZone currentTimeZone = System.TimeZone.CurrentTimeZone;
                            sTimeZone = currentTimeZone.StandardName;
                            if (iRetVal != 1)
                            {
                                throw new System.Exception(sErr);
                            }
                            string sDecryptPwd = string.Empty;
                            if (sPwd.Trim().Length > 0) iRetVal = Shared.Cryptography.Decrypt_String(sPwd, ref sDecryptPwd, ref sErr);
                            // Decrypt_String output can carry '\0' padding, which would otherwise
                            // end up in the mailed password.
                            sDecryptPwd = sDecryptPwd.Replace("\0", "");
                            if (oEmail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref OEmailSchema, ref sMailRetVal) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                            {
                                MessageBox.Show(MsgManager.GetMessage("M_1006"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return iRetVal;
                            }
                            if (sDecryptPwd.Trim().Length > 0)
                            {
                                iRetVal = oTools.GetData(oTools.Native, sSqlServerToken, ref oDsSerTokenComp, ref sErr);
                                if (iRetVal == 1 && oDsSerTokenComp != null && oDsSerTokenComp.Tables.Count > 0 && oDsSerTokenComp.Tables[0].Rows.Count > 0)
                                {
                                    sExtramilURL = Convert.ToString(oDsSerTokenComp.Tables[0].Rows[0]["EXTERNAL_ATOM_URL"]);
                                    sInternalURL = Convert.ToString(oDsSerTokenComp.Tables[0].Rows[0]["INTERNAL_ATOM_URL"]);
                                }
                                if (iRetVal == 1 && oDsSerTokenComp != null && oDsSerTokenComp.Tables.Count > 1 && oDsSerTokenComp.Tables[1].Rows.Count > 0)
                                {
                                    sMailBody = Convert.ToString(oDsSerTokenComp.Tables[1].Rows[0]["MESSAGE"]);
                                    sMailSubject = Convert.ToString(oDsSerTokenComp.Tables[1].Rows[0]["SUBJECT"]);
                                }
                                sMailBody = sMailBody.Replace("<<External Web Access Link>>", "<a href='" + sExtramilURL + "' target='_blank'>" + "External URL to access SmartProject" + " </a>");
                                sMailBody = sMailBody.Replace("<<Internal Web Access Link>>", "<a href='" + sInternalURL + "' target='_blank'>" + "Internal URL to access SmartProject" + " </a>");
                                sMailBody = sMailBody.Replace("<<Login Name>>", oTools.CompileSQL(txtlginname.Text.ToString().Trim()));
                                sMailBody = sMailBody.Replace("<<Temporary Password>>", sDecryptPwd.ToString().Trim());
                            }
                            // The mail is queued through the mail schema: one INPUT_MAIN row with
                            // subject and body, and one internal recipient row keyed by login,
                            // both under PROCESS_ID 1.
                            DataRow ODrEmailMain = OEmailSchema.Tables["INPUT_MAIN"].NewRow();
                            ODrEmailMain["PROCESS_ID"] = 1;
                            ODrEmailMain["SUBJECT"] = sMailSubject;
                            ODrEmailMain["MESSAGE"] = sMailBody;
                            ODrEmailMain["OBJECT_ID"] = 0;
                            ODrEmailMain["OBJECT_TYPE"] = 24;
                            ODrEmailMain["PRIORITY"] = 1;
                            ODrEmailMain["OPERATION_ID"] = 129;
                            ODrEmailMain["EXT_MAIL_TYPE"] = 1; //notification
                            OEmailSchema.Tables["INPUT_MAIN"].Rows.Add(ODrEmailMain);
                            DataRow ODrEmailRecepient = OEmailSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();
                            ODrEmailRecepient["PROCESS_ID"] = 1;
                            ODrEmailRecepient["LOGIN_NAME"] = oTools.CompileSQL(txtlginname.Text.ToString().Trim());
                            ODrEmailRecepient["MAIL_MODE"] = 0;
                            OEmailSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(ODrEmailRecepient);
                            Shared.NucleusEnumerators.ReturnCode_Nucleus intMailStatus = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
                            intMailStatus = oEmail.MailOperations(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref OEmailSchema, ref sMailRetVal);
                            // A send failure that carries a message is shown and returns -1. The
                            // database changes have already been committed by then.
                            if ((int)intMailStatus == -1)
                            {
                                if (sMailRetVal != null && sMailRetVal.Length > 0)
                                {
                                    MessageBox.Show(sMailRetVal[0].ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return -1;
                                }
                            }
                            bPwdChange = false;
                            sTmpName = string.Empty;
                            if (txtlginname.Text.ToString().Trim().Length > 0 && sTmpName.Trim().Length == 0)
                            {
                                // LOGIN_ID is looked up by login so the log entry refers to the
                                // numeric id.
                                oTools.GetFieldValue("SELECT LOGIN_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(txtlginname.Text.ToString()) + "'",ref sTmpName, ref sErr);
                            }
                            oTools.WriteLog(Shared.Enumerators.LogOperations.Password_Reset, Shared.Enumerators.Objects.User_Masters, oTools.ConvertToInt(sTmpName.ToString()), 0, 0, Convert.ToInt32(Shared.Enumerators.MastersDetails.Log_Event), "Password Reset", ref sErr);
                        }
                    }
                    Nucleus_GateWay.cProject oEmailproject = new Nucleus_GateWay.cProject(ref oTools);
                    oEmailproject.ManageProjectUserGroup(txtlginname.Text.ToString(), ref sResolveErr);
                }
                // Runs on every update that did not stop earlier; a Failure result becomes an
                // exception shown by the catch.
                Nucleus_GateWay.cUtilities oUserMapping = new Nucleus_GateWay.cUtilities(ref oTools);
                if (oUserMapping.ResolveUserNamesAsync(txtlginname.Text, ref sResolveErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
                {
                    throw new Exception(sResolveErr);
                }                
            }
            catch (Exception rErr)
            {
                MessageBox.Show(oTools.GetMessage(rErr.Message, 1100106, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(rErr.ToString(), rErr.Message, "fUserDetailsUpdation", this.Name, "Masters"); }
                catch { }
            }
        Acceptance: return iRetVal;
        }

        /// <summary>
        /// Flags drive security for the user's group membership. Returns 1 on success, 0 when
        /// access is denied (carried as ApplicationException), and -1 on any other failure or when
        /// the integration is off.
        /// </summary>
        private int CreateWrenchDriveSecurity(ref string sErr)
        {
            int iRes = -1;
            try
            {
                if (oTools.IntegrateWrenchDrive == 1)
                {
                    WrenchDrive.WrenchDrive oWrench = new WrenchDrive.WrenchDrive(ref oTools);
                    Shared.FunctionReturn oFunReturn = oWrench.CreateWrenchDriveSecurityFlag(-1, Shared.NucleusEnumerators.Nucleus_Objects.Masters_Utility, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.UserGroupMMbrAdd, txtlginname.Text.ToString(), "User added to group.");
                    if (oFunReturn.FunctionResult == Shared.FunctionReturn.Result.Failed) throw new System.Exception(oFunReturn.Message);
                    if (oFunReturn.FunctionResult == Shared.FunctionReturn.Result.AccessDenied) throw new ApplicationException(oFunReturn.Message);
                    iRes = 1;
                }
            }
            catch (ApplicationException rErr)
            {
                iRes = 0;
                sErr = rErr.Message;
            }
            catch (Exception rErr)
            {
                iRes = -1;
                sErr = rErr.Message;
            }
            return iRes;
        }

        /// <summary>
        /// Downloads a stored picture to the temp folder and shows it. Empty or "0" ids download
        /// nothing and still return 1. The local name is the id, an underscore and the original
        /// name; for example id 42 with "me.png" gives "42_me.png" in the temp folder. The Tag gets
        /// the id on success or "-1" on failure. The finally block restores the status bar and
        /// cursor.
        /// </summary>
        private int ShowSavedImage(string sFileID)
        {
            try
            {
                int iFileId = -1;

                string sOriginalFileName = string.Empty;
                string sErr = string.Empty;
                string sLocalFileName = string.Empty;
                string[] sSQL = new string[1];
                DataSet ODs = new DataSet();
                oTools.Msg("Displaying image...");
                Cursor.Current = Cursors.WaitCursor;

                if (sFileID != "" && sFileID != "0")
                    iFileId = Convert.ToInt32(sFileID);

                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                if (iFileId != -1)
                {
                    oTools.Msg("Downloading image file...");
                    oTools.GetFieldValue("SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID=" + iFileId.ToString(), ref sOriginalFileName, ref sErr);
                    sLocalFileName = System.IO.Path.GetTempPath() + iFileId.ToString() + "_" + sOriginalFileName;

                    // A copy left by an earlier view is deleted so Copy writes a fresh file;
                    // delete errors are ignored.
                    try
                    {
                        if (System.IO.File.Exists(sLocalFileName))
                            System.IO.File.Delete(sLocalFileName);
                    }
                    catch { }


                    // The preview path is set even when the copy failed; the "-1" Tag then tells a
                    // later save that no stored id is known.
                    if (oFM.Copy(iFileId, sLocalFileName, ref sErr, 0) != 1)
                        pcbUserImage.Tag = "-1";
                    else
                        pcbUserImage.Tag = iFileId.ToString();
                    pcbUserImage.ImageLocation = sLocalFileName;
                }
                return 1;
            }
            catch (Exception rErr)
            {
                try { oTools.ErrorLog(rErr.ToString(), rErr.Message, "", this.Name, "Masters"); }
                catch { }
                return -1;
            }
            finally
            {
                oTools.Msg();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// For a preset origin, reads the groups flagged for it (IS_CUST, IS_VEND or IS_OU). If
        /// there are none, the group list is shown when nothing was picked yet, and cancelling
        /// returns -1. If there are some, a USERS_IN_GROUP row is written for each. Exceptions are
        /// swallowed and the current status is returned.
        /// </summary>
        private int CheckingGroup()
        {
            int iRes = -1;
            string sErr = "";
            string[] sSql = new string[1];
            string sErr1 = "";
            DataSet ODs = new DataSet();
            string[] sSql1 = new string[1];
            string[] sRetVal1 = new string[1];
            try
            {
                if (sOrgin == "C") //CMB
                {
                    sSql[0] = "*,select GROUP_CODE from USER_GROUP_MSTR WHERE IS_CUST =1";
                    iRes = oTools.GetData(oTools.Native, sSql, ref ODs, ref sErr1);
                    if (iRes != 1)
                    {
                        goto Result;
                    }
                    if (ODs.Tables[0].Rows.Count == 0)
                    {
                        if (OrowGrp == null)
                        {//If there are no Rows, update the groups by showing the GroupList form
                            frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin);
                            _frmGroupList.EditUpdate = sDt;
                            _frmGroupList.oDsGroups = oDsSelectedGroups;
                            _frmGroupList.bFilterGrp = true;
                            _frmGroupList.sCallFrom = string.Empty;
                            _frmGroupList.FromBasicDetails = true;
                            _frmGroupList.sCallFrom = "User Details";
                            _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;// For Selection
                            _frmGroupList.ShowDialog();
                            if (!_frmGroupList.bOkclick)
                            {//If the groups are not updated, or the empty rows are not checked - return -1
                                iRes = -1;
                                goto Result;
                            }
                            if (_frmGroupList.bOkclick)
                            {
                                OrowGrp = _frmGroupList.oRow;// else, get the checked Rows
                            }
                        }
                    }
                    if (ODs.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow DR in ODs.Tables[0].Rows)
                        {
                            sSql[0] = "INSERT INTO USERS_IN_GROUP (GROUP_CODE,LOGIN_NAME,IS_PRIMARY) VALUES (" + Convert.ToInt32(DR["GROUP_CODE"].ToString()).ToString() + ",N'" + oTools.CompileSQL(txtlginname.Text.ToString()).Trim() + "'," + Convert.ToInt32(DR["IS_PRIMARY"].ToString()).ToString() + " )";
                            iRes = oTools.ExecuteSQL(oTools.Native, sSql, ref sRetVal1, ref sErr1);
                        }

                        if (iRes != 1)
                        {
                            iRes = -1;
                            goto Result;
                        }
                        if (oTools.IntegrateWrenchDrive == 1)
                            oTools.oIShowObj.CreateWrenchDriveSecurityFlag(-1, Shared.NucleusEnumerators.Nucleus_Objects.Masters_Utility, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.UserGroupMMbrAdd, txtlginname.Text.ToString(), "User added to group.");
                    }
                }
                else if (sOrgin == "V") //VMB
                {
                    sSql[0] = "*,select GROUP_CODE from USER_GROUP_MSTR WHERE IS_VEND =1";
                    iRes = oTools.GetData(oTools.Native, sSql, ref ODs, ref sErr1);
                    if (iRes != 1)
                    {
                        goto Result;
                    }
                    if (ODs.Tables[0].Rows.Count == 0)
                    {
                        if (OrowGrp == null)
                        {
                            frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin);
                            _frmGroupList.EditUpdate = sDt;
                            _frmGroupList.oDsGroups = oDsSelectedGroups;
                            _frmGroupList.bFilterGrp = true;
                            _frmGroupList.sCallFrom = string.Empty;
                            _frmGroupList.FromBasicDetails = true;
                            _frmGroupList.sCallFrom = "User Details";
                            _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;// For Selection
                            _frmGroupList.ShowDialog();
                            if (!_frmGroupList.bOkclick)
                            {
                                iRes = -1;
                                goto Result;
                            }
                            if (_frmGroupList.bOkclick)
                            {
                                OrowGrp = _frmGroupList.oRow;
                            }
                        }
                    }
                    if (ODs.Tables[0].Rows.Count > 0)
                    {
                        //Add the default group
                        foreach (DataRow DR in ODs.Tables[0].Rows)
                        {
                            sSql[0] = "INSERT INTO USERS_IN_GROUP (GROUP_CODE,LOGIN_NAME,IS_PRIMARY) VALUES (" + Convert.ToInt32(DR["GROUP_CODE"].ToString()).ToString() + ",N'" + oTools.CompileSQL(txtlginname.Text.ToString()).Trim() + "'," + Convert.ToInt32(DR["IS_PRIMARY"].ToString()).ToString() + " )";
                            iRes = oTools.ExecuteSQL(oTools.Native, sSql, ref sRetVal1, ref sErr1);

                        }

                        if (iRes != 1)
                        {
                            iRes = -1;
                            goto Result;
                        }
                        if (oTools.IntegrateWrenchDrive == 1)
                            oTools.oIShowObj.CreateWrenchDriveSecurityFlag(-1, Shared.NucleusEnumerators.Nucleus_Objects.Masters_Utility, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.UserGroupMMbrAdd, txtlginname.Text.ToString(), "User added to group.");
                    }

                }
                else if (sOrgin == "O") // OMB
                {
                    sSql[0] = "*,select GROUP_CODE from USER_GROUP_MSTR WHERE IS_OU =1";
                    iRes = oTools.GetData(oTools.Native, sSql, ref ODs, ref sErr1);
                    if (iRes != 1)
                    {
                        goto Result;
                    }
                    if (ODs.Tables[0].Rows.Count == 0)
                    {
                        if (OrowGrp == null)
                        {
                            frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin);
                            _frmGroupList.EditUpdate = sDt;
                            _frmGroupList.oDsGroups = oDsSelectedGroups;
                            _frmGroupList.bFilterGrp = true;
                            _frmGroupList.sCallFrom = string.Empty;
                            _frmGroupList.FromBasicDetails = true;
                            _frmGroupList.sCallFrom = "User Details";
                            _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;// For Selection
                            _frmGroupList.ShowDialog();
                            if (!_frmGroupList.bOkclick)
                            {
                                iRes = -1;
                                goto Result;
                            }
                            if (_frmGroupList.bOkclick)
                            {
                                OrowGrp = _frmGroupList.oRow;
                            }
                        }
                    }
                    if (ODs.Tables[0].Rows.Count > 0)
                    {
                        //Add the default group
                        foreach (DataRow DR in ODs.Tables[0].Rows)
                        {
                            sSql[0] = "INSERT INTO USERS_IN_GROUP (GROUP_CODE,LOGIN_NAME,IS_PRIMARY) VALUES (" + Convert.ToInt32(DR["GROUP_CODE"].ToString()).ToString() + ",N'" + oTools.CompileSQL(txtlginname.Text.ToString()).Trim() + "'," + Convert.ToInt32(DR["IS_PRIMARY"].ToString()).ToString() + " )";
                            iRes = oTools.ExecuteSQL(oTools.Native, sSql, ref sRetVal1, ref sErr1);
                        }
                        if (iRes != 1)
                        {
                            iRes = -1;
                            goto Result;
                        }
                        if (oTools.IntegrateWrenchDrive == 1)
                            oTools.oIShowObj.CreateWrenchDriveSecurityFlag(-1, Shared.NucleusEnumerators.Nucleus_Objects.Masters_Utility, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.UserGroupMMbrAdd, txtlginname.Text.ToString(), "User added to group.");
                    }
                }
                iRes = 1;
            }
            catch (Exception)
            {
            }
        Result: return iRes;
        }

        /// <summary>
        /// Creates a user. Preset origins first pass a group check. Then the picture is saved, the
        /// next LOGIN_ID is taken from SYS_COUNTERS, and the user row, search settings, mail
        /// settings and optionally a recent password are written in one batch. Plants, the creation
        /// log, group memberships, the welcome mail, default views and link defaults follow.
        /// Returns 1 on success, otherwise -1 or a failed status.
        /// </summary>
        private int fUserDetailsInsertion()
        {
            #region Variable Declarations
            string sErr = string.Empty;
            string sDate;
            int iId = 0;
            int iUserId = 0;
            int iRetVal = -1;
            int iSlNo = 0;
            int iCountUser = 0;
            string sMsg = string.Empty;
            string sGroupCode = "NULL";
            string sDesigDate = "NULL";
            string[] sSQL = new string[1];
            string[] sSQL1 = new string[3];
            string[] sSQL2 = new string[1];
            string[] sRetVal = new string[1];
            string[] sRetVal1 = new string[3];
            ArrayList alSQL = new ArrayList();
            DataSet ODs1 = new DataSet();
            DataSet ODsConfig = new DataSet();
            string sPrjBehavior = "-1"; string sUsrVwBehavior = "-1";
            int iProjSecBehavior = -1;
            #endregion Variable Declarations

            try
            {

                sDate = fGetDate();
                // For preset origins, CheckingGroupCount counts the groups flagged for that
                // origin. With none, or with no groups picked, CheckUserGroup shows the group
                // list, and the insert stops unless at least one row was picked.
                if ((sOrgin == "C") || (sOrgin == "V") || sOrgin == "O")
                {
                    iRetVal = CheckingGroupCount(ref iCountUser, ref ODs1);
                    if (iRetVal == -1)
                    {
                        goto Acceptance;
                    }
                    if (iCountUser == 0 || OrowGrp == null)
                    {
                        iRetVal = -1;
                        iRetVal = CheckUserGroup();
                        if (!(iRetVal == 1 && OrowGrp != null))
                            goto Acceptance;
                        else if (OrowGrp.Length < 1)
                            goto Acceptance;
                    }
                }
                sLoginName = oTools.CompileSQL(txtlginname.Text.ToString().Trim());
                if (SaveImage(ref iId) == -1)
                {//If the image could not be saved, stop here.
                    MessageBox.Show(MsgManager.GetMessage("M_4313"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Acceptance;
                }
                // Reserves the new LOGIN_ID. It is also used as USER_ID in plant, group and
                // recent-password rows and in the creation log.
                oTools.GetNextID("NEXT_LOGIN_ID", "SYS_COUNTERS", ref iUserId, ref sErr);

                if (iId < 1)
                    iId = 0;
                #region Retrieving Project Default Behaviour
                sSQL[0] = "*, SELECT PROJECT_SEC_BEHAVIOR FROM SYS_CONFIG ";

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref ODsConfig, ref sErr);
                if (iRetVal != 1 && sErr.Length > 0) throw new System.Exception(sErr);
                if (ODsConfig != null && ODsConfig.Tables.Count > 0 && ODsConfig.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(ODsConfig.Tables[0].Rows[0]["PROJECT_SEC_BEHAVIOR"].ToString(), out iProjSecBehavior);
                    // PROJECT_SEC_BEHAVIOR sets ENABLE_PROJ_SECURITY and
                    // SHOW_PROJ_INDEPENDENT_DOCS. The value 0 gives 1 and 1, 1 gives 1 and 0, and
                    // 2 gives 0 and 0. Any other value, or no config row, leaves both at -1.
                    if (iProjSecBehavior == 0)
                    {
                        sPrjBehavior = "1";
                        sUsrVwBehavior = "1";
                    }
                    else if (iProjSecBehavior == 1)
                    {
                        sPrjBehavior = "1";
                        sUsrVwBehavior = "0";
                    }
                    else if (iProjSecBehavior == 2)
                    {
                        sPrjBehavior = "0";
                        sUsrVwBehavior = "0";
                    }

                }
                #endregion

                // The batch gets a fourth statement only when a password is present.
                if (sPwd.Trim().Length > 0)
                {
                    sSQL = new string[4];
                }
                else
                    sSQL = new string[3];

                // The server date fills CREATED_ON, while the edit dates use the local time from
                // fGetDate.
                if (oTools.GetDate(ref sMsg, ref sErr) < 1)
                    throw new System.Exception(sErr);

                // With a temporary password, the encrypted value goes into both TEMP_PASSWORD and
                // PASSWORD. Otherwise PASSWORD gets sPwd and TEMP_PASSWORD is left out. VALID_FROM
                // and VALID_TO get NULL through sDesigDate and sGroupCode.
                if (bTempPassword)

                    sSQL[0] = "INSERT INTO USER_MSTR(LOGIN_ID,LOGIN_NAME,USER_NAME,AD_USER_NAME,TEMP_PASSWORD, PASSWORD,SRV_ID,VALID_FROM,VALID_TO,DISPLN_CODE,ORIGIN_ID,DESIGNATION,ORIGIN_CODE,LAST_EDITED_BY,LAST_EDITED_ON,IMAGE_FILE_ID,ENABLE_PROJ_SECURITY, SHOW_PROJ_INDEPENDENT_DOCS,WITH_VALID_FROM,PWD_LAST_EDITED_ON,CREATED_BY,CREATED_ON,USE_COMMA_SEPERATD_FOR_NUMERIC_VALUES,EXT_MAIL_ID) VALUES (" + iUserId.ToString() + ",N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',N'" + oTools.CompileSQL(txtusername.Text.ToString().Trim()) + "',N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',N'" + oTools.CompileSQL(sPwdEncrypted) + "',N'" + oTools.CompileSQL(sPwdEncrypted) + "'," + oTools.ServerID.ToString() + "," + sDesigDate + "," + sGroupCode + ",N'" + oTools.CompileSQL(txtdiscipline.Tag.ToString()).Trim() + "'," + iOriginID.ToString() + ",N'" + oTools.CompileSQL(txtDesg.Text.ToString()).Trim() + "',N'" + oTools.CompileSQL(cboorigin.SelectedValue.ToString()).Trim() + "',N'" + oTools.LoginName + "', N'" + sDate + "'," + iId.ToString() + "," + sPrjBehavior + "," + sUsrVwBehavior + ", N'" + sDate + "','" + Convert.ToDateTime(sDate).ToString("yyyy/MMM/dd", CultureInfo.CreateSpecificCulture("en-US")) + "',N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sMsg + "'," + oTools.UseCommaNumericValuesGlobal.ToString() + ", N'" + oTools.CompileSQL(txtEmailId.Text.ToString()) + "')";
                else
                    sSQL[0] = "INSERT INTO USER_MSTR(LOGIN_ID,LOGIN_NAME,USER_NAME,AD_USER_NAME,PASSWORD,SRV_ID,VALID_FROM,VALID_TO,DISPLN_CODE,ORIGIN_ID,DESIGNATION,ORIGIN_CODE,LAST_EDITED_BY,LAST_EDITED_ON,IMAGE_FILE_ID,ENABLE_PROJ_SECURITY, SHOW_PROJ_INDEPENDENT_DOCS,WITH_VALID_FROM,PWD_LAST_EDITED_ON,CREATED_BY,CREATED_ON,USE_COMMA_SEPERATD_FOR_NUMERIC_VALUES,EXT_MAIL_ID) VALUES (" + iUserId.ToString() + ",N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',N'" + oTools.CompileSQL(txtusername.Text.ToString().Trim()) + "',N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',N'" + oTools.CompileSQL(sPwd) + "'," + oTools.ServerID.ToString() + "," + sDesigDate + "," + sGroupCode + ",N'" + oTools.CompileSQL(txtdiscipline.Tag.ToString()).Trim() + "'," + iOriginID.ToString() + ",N'" + oTools.CompileSQL(txtDesg.Text.ToString()).Trim() + "',N'" + oTools.CompileSQL(cboorigin.SelectedValue.ToString()).Trim() + "',N'" + oTools.LoginName + "', N'" + sDate + "'," + iId.ToString() + "," + sPrjBehavior + "," + sUsrVwBehavior + ", N'" + sDate + "','" + Convert.ToDateTime(sDate).ToString("yyyy/MMM/dd", CultureInfo.CreateSpecificCulture("en-US")) + "',N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sMsg + "'," + oTools.UseCommaNumericValuesGlobal.ToString() + ", N'" + oTools.CompileSQL(txtEmailId.Text.ToString()) + "')";

                sSQL[1] = "INSERT INTO SEARCH_SETTINGS(LOGIN_NAME)VALUES (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "')";
                // Copies every system mail operation to the new login, turning null switches into
                // 2.
                sSQL[2] = "INSERT INTO MAIL_SETTINGS_USR (LOGIN_NAME  ,OPERATION_ID ,ENABLE_INT_MAIL  ,ENABLE_EXT_MAIL  ,ENABLE_SMS)  SELECT DISTINCT "
                                                + "   N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "' ,OPERATION_ID  ,ISNULL(ENABLE_INT_MAIL,2)  ,ISNULL(ENABLE_EXT_MAIL,2)  ,ISNULL(ENABLE_SMS,2)  FROM MAIL_SETTINGS_SYS ";
                if (sPwd.Trim().Length > 0)
                {
                    // The IF EXISTS is evaluated by the database, so the first recent-password row
                    // is stored only if strong passwords are on when the batch runs.
                    sSQL[3] = "IF EXISTS (SELECT IS_STRONG_PWD FROM SYS_CONFIG WHERE IS_STRONG_PWD=1)  INSERT INTO USER_RECENT_PASSWORD(SL_NO,LOGIN_NAME,USER_ID,PASSWORD) VALUES(1,N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "' ," + iUserId.ToString() + ",N'" + oTools.CompileSQL(bTempPassword ? sPwdEncrypted : sPwd) + "')";
                }
                // ShowAlertBasedOnUserStatus checks whether the login already exists as a deleted,
                // disabled or active user and explains the failed insert accordingly.
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sRetVal, ref sErr);
                if (iRetVal != 1)
                {
                    ShowAlertBasedOnUserStatus();
                    txtlginname.Focus();
                    txtlginname.Select();
                    goto Acceptance;
                }
                // Accepted plants are inserted one by one, and a failure throws. Without an
                // accepted plant list, plant 1 is added as the default.
                if (oDsPlantsList != null && oDsPlantsList.Tables.Count > 0)
                {//Plants should be added to the USER_PLANTS Table.
                    DataRow oDrPlantGroup = oDsPlantsList.Tables[0].NewRow();
                    int iDefPlant = 0;
                    int iPlantID = 0;
                    string sLoginNam = oTools.CompileSQL(txtlginname.Text.ToString()).Trim();
                    for (int i = 0; i < oDsPlantsList.Tables[0].Rows.Count; i++)
                    {
                        oDrPlantGroup = oDsPlantsList.Tables[0].Rows[i];
                        int.TryParse(oDrPlantGroup["PLANT_ID"].ToString(), out iPlantID);
                        int.TryParse(oDrPlantGroup["IS_DEFAULT"].ToString(), out iDefPlant);
                        sSQL2[0] = "INSERT INTO USER_PLANTS(LOGIN_NAME,PLANT_ID,USER_ID,IS_DEFAULT) VALUES(N'" + sLoginName + "'," + iPlantID.ToString() + "," + iUserId.ToString() + "," + iDefPlant.ToString() + ")";
                        iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL2, ref sRetVal, ref sErr);
                        if (iRetVal != 1) throw new System.Exception(sErr);

                    }

                }
                else
                {//if no plant chosen  -- Plant should be added to the USER_PLANTS Table Automatically.
                    sSQL2[0] = "INSERT INTO USER_PLANTS(LOGIN_NAME,PLANT_ID,USER_ID,IS_DEFAULT) VALUES(N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',1," + iUserId.ToString() + ",1)";
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL2, ref sRetVal, ref sErr);
                    if (iRetVal != 1) throw new System.Exception(sErr);
                }

                #region Write Log
                oTools.WriteLog(Shared.Enumerators.LogOperations.Create, Shared.Enumerators.Objects.User_Masters, iUserId, 0, 0, Convert.ToInt32(Shared.Enumerators.MastersDetails.Log_Event), "User Creation", ref sErr);
                #endregion
                // Checked group rows are only queued here. The queue runs as one batch below, and
                // its status is checked by the mail step and the final iRetVal test.
                if (OrowGrp != null)
                {
                    foreach (DataRow oDrupdategroup in OrowGrp)
                    {
                        if (oDrupdategroup != null)
                        {
                            if (oTools.ConvertToInt(oDrupdategroup["CHK"].ToString()) == 1)
                            {
                                sSQL2[0] = "INSERT INTO USERS_IN_GROUP (GROUP_CODE,LOGIN_NAME,IS_PRIMARY,USER_ID) VALUES (" + Convert.ToInt32(oDrupdategroup["GROUP_CODE"].ToString()).ToString() + ",N'" + oTools.CompileSQL(txtlginname.Text.ToString()).Trim() + "'," + Convert.ToInt32(oDrupdategroup["IS_PRIMARY"].ToString()).ToString() + "," + iUserId.ToString() + " )";
                                alSQL.Add(sSQL2[0]);

                            }
                            if (iSuperRight == 1 && oTools.ConvertToInt(oDrupdategroup["GROUP_ADMIN"].ToString()) == 1)
                            {
                            }
                        }
                    }
                }

                if (alSQL.Count > 0)
                {
                    sSQL1 = new string[alSQL.Count];
                    sRetVal1 = new string[alSQL.Count];
                    alSQL.CopyTo(sSQL1);
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL1, ref sRetVal1, ref sErr);

                }
                // With an email, the initial password is decrypted from sPwdEncrypted for a
                // temporary password or from sPwd otherwise, and mailed through the default
                // template. A failed group batch throws here, before any mail is sent.
                if (txtEmailId.Text.ToString().Length > 0)
                {
                    DataSet ODSEmailTemp = new DataSet();
                    string[] sEmailMsg = new string[2];
                    DataSet OEmailSchema = new DataSet();
                    string[] sMailRetVal = null;
                    string sEmailSubject = string.Empty;
                    string sEmailBody = string.Empty;
                    string sUrl = string.Empty;
                    Nucleus_GateWay.cMail oEmail = new cMail(ref oTools);
                    string sDateString = Convert.ToDateTime(sDate).ToString("dd/MM/yyyy hh:mm:tt");
                    string sExtramilURL = string.Empty;
                    string sInternalURL = string.Empty;
                    TimeZone currentTimeZone = System.TimeZone.CurrentTimeZone;
                    sUrl = currentTimeZone.StandardName;
                    if (iRetVal != 1)
                    {
                        throw new System.Exception(sErr);
                    }
                    string sDecryptPwd = string.Empty;
                    if (bTempPassword)
                    {
                        if (sPwdEncrypted.Trim().Length > 0) iRetVal = Shared.Cryptography.Decrypt_String(sPwdEncrypted, ref sDecryptPwd, ref sErr);
                    }
                    else
                    {
                        if (sPwd.Trim().Length > 0) iRetVal = Shared.Cryptography.Decrypt_String(sPwd, ref sDecryptPwd, ref sErr);
                    }
                    sDecryptPwd = sDecryptPwd.Replace("\0", "");
                    if (oEmail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref OEmailSchema, ref sMailRetVal) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_1006"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return iRetVal;
                    }
                    // The template is read and filled only when a password exists.
                    if (sPwd.Trim().Length > 0)
                    {
                        sEmailMsg[0] = string.Format("*, SELECT EXTERNAL_ATOM_URL, INTERNAL_ATOM_URL FROM SERVER_MST");
                        sEmailMsg[1] = string.Format("*, SELECT SUBJECT,MESSAGE from MAIL_TEMPLATE_DEFAULT where TEMPLATE_DEFAULT_ID=11290021");
                        iRetVal = oTools.GetData(oTools.Native, sEmailMsg, ref ODSEmailTemp, ref sErr);
                        if (iRetVal == 1 && ODSEmailTemp != null && ODSEmailTemp.Tables.Count > 0 && ODSEmailTemp.Tables[0].Rows.Count > 0)
                        {
                            sExtramilURL = Convert.ToString(ODSEmailTemp.Tables[0].Rows[0]["EXTERNAL_ATOM_URL"]);
                            sInternalURL = Convert.ToString(ODSEmailTemp.Tables[0].Rows[0]["INTERNAL_ATOM_URL"]);
                        }
                        if (iRetVal == 1 && ODSEmailTemp != null && ODSEmailTemp.Tables.Count > 1 && ODSEmailTemp.Tables[1].Rows.Count > 0)
                        {
                            sEmailBody = Convert.ToString(ODSEmailTemp.Tables[1].Rows[0]["MESSAGE"]);
                            sEmailSubject = Convert.ToString(ODSEmailTemp.Tables[1].Rows[0]["SUBJECT"]);
                        }
                        sEmailBody = sEmailBody.Replace("<<Internal Web Access Link>>", "<a href='" + sInternalURL + "' target='_blank'>" + "Internal URL to access SmartProject" + " </a>");
                        sEmailBody = sEmailBody.Replace("<<External Web Access Link>>", "<a href='" + sExtramilURL + "' target='_blank'>" + "External URL to access SmartProject" + " </a>");
                        sEmailBody = sEmailBody.Replace("<<Login Name>>", oTools.CompileSQL(txtlginname.Text.ToString().Trim()));
                        sEmailBody = sEmailBody.Replace("<<Temporary Password>>", sDecryptPwd.ToString().Trim());
                    }
                    DataRow ODrEmailMain = OEmailSchema.Tables["INPUT_MAIN"].NewRow();
                    ODrEmailMain["PROCESS_ID"] = 1;
                    ODrEmailMain["SUBJECT"] = sEmailSubject;
                    ODrEmailMain["MESSAGE"] = sEmailBody;
                    ODrEmailMain["OBJECT_ID"] = 0;
                    ODrEmailMain["OBJECT_TYPE"] = 24;
                    ODrEmailMain["PRIORITY"] = 1;
                    ODrEmailMain["OPERATION_ID"] = 129;
                    ODrEmailMain["EXT_MAIL_TYPE"] = 1; //notification
                    OEmailSchema.Tables["INPUT_MAIN"].Rows.Add(ODrEmailMain);
                    DataRow ODrEmailRecepient = OEmailSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();
                    ODrEmailRecepient["PROCESS_ID"] = 1;
                    ODrEmailRecepient["LOGIN_NAME"] = oTools.CompileSQL(txtlginname.Text.ToString().Trim());
                    ODrEmailRecepient["MAIL_MODE"] = 0;
                    OEmailSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(ODrEmailRecepient);
                    Shared.NucleusEnumerators.ReturnCode_Nucleus intMailStatus = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
                    intMailStatus = oEmail.MailOperations(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref OEmailSchema, ref sMailRetVal);
                    if ((int)intMailStatus == -1)
                    {
                        if (sMailRetVal != null && sMailRetVal.Length > 0)
                        {
                            MessageBox.Show(sMailRetVal[0].ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return -1;
                        }
                    }
                    bPwdChange = false;
                }

                // After a successful insert the drive security flag, default views and link
                // defaults are set, then the success message or the duplicate warning is shown.
                // The result of SetUserViews becomes the return value.
                if (iRetVal == 1)
                {
                    if (oTools.IntegrateWrenchDrive == 1)
                        oTools.oIShowObj.CreateWrenchDriveSecurityFlag(-1, Shared.NucleusEnumerators.Nucleus_Objects.Masters_Utility, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.UserGroupMMbrAdd, txtlginname.Text.ToString(), "User added to group.");
                    iRetVal = SetUserViews();
                    SetXrefDefaultGenoKey();

                    if (iLicenseType == 2)//User count will raise only in the License count is equal or lessthat license count validation
                    {
                        if (sValidateDuplicateUser == "")
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_85"), 1100108, false) + System.Environment.NewLine + ". Remaining licenses:" + (iTotalLicenceCnt - iTotalUserCount + 1).ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            MessageBox.Show(sValidateDuplicateUser, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        if (sValidateDuplicateUser == "")
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_85"), 1100108, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            MessageBox.Show(sValidateDuplicateUser, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    goto Acceptance;
                }
                else
                {
                    MessageBox.Show(MsgManager.GetMessage("M_1230") + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                }
            }
            catch (Exception rErr)
            {
                MessageBox.Show(oTools.GetMessage(rErr.Message, 1100109, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(rErr.ToString(), rErr.Message, "fUserDetailsInsertion", this.Name, "Masters"); }
                catch { }
            }

        Acceptance: return iRetVal;
        }

        /// <summary>
        /// Explains a failed insert by reading the existing row for the login. Deleted takes
        /// precedence over disabled, and otherwise a general message is shown. With no row, nothing
        /// is shown.
        /// </summary>
        private void ShowAlertBasedOnUserStatus()
        {
            StringBuilder oSBquery = new StringBuilder();
            ArrayList OalSql = new ArrayList();
            string sErr = string.Empty;
            string sTmpErr = string.Empty;
            string[] sSQL = new string[1];
            string[] sRetVal1 = new string[1];
            DataSet oOdsCheck = new DataSet();
            try
            {
                sSQL[0] = string.Format(@"*, SELECT USERDISABLED,IS_DELETED FROM USER_MSTR WHERE LOGIN_NAME=N'{0}'", oTools.CompileSQL(txtlginname.Text));
                oTools.GetData(oTools.Native, sSQL, ref oOdsCheck, ref sErr);
                if (oOdsCheck != null && oOdsCheck.Tables.Count > 0 && oOdsCheck.Tables[0].Rows.Count > 0)
                {
                    int iIsActive = 0;
                    int iIsDeleted = 0;
                    int.TryParse(oOdsCheck.Tables[0].Rows[0]["USERDISABLED"].ToString(),out iIsActive);
                    int.TryParse(oOdsCheck.Tables[0].Rows[0]["IS_DELETED"].ToString(),out iIsDeleted);
                    if (iIsDeleted == 1)
                    { MessageBox.Show(MsgManager.GetMessage("M_17665"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
                    else if (iIsActive == 1)
                    { MessageBox.Show(MsgManager.GetMessage("M_17666"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
                    else { MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_3845"), 1100107, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
                }
                
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "ShowAlertBasedOnUserStatus()", this.Name, "Utilities"); }
                catch { }
            }
        }

        /// <summary>
        /// Adds hidden-explorer rows for module types 5, 6, 3 and 4 for the login, each behind IF
        /// NOT EXISTS so a rerun adds nothing. The four statements go as one SQL text, and failures
        /// are not shown to the user.
        /// </summary>
        private void HideModuleDefault(string sLoginName)
        {
            StringBuilder sbQuery = new StringBuilder();
            ArrayList alSql = new ArrayList();
            string sErr = string.Empty;
            string sTmpErr = string.Empty;
            string[] sSQL = new string[1];
            string[] sRetVal1 = new string[1];
            int iRetVal = -1;
            try
            {
                sbQuery.Append("IF NOT EXISTS(SELECT LOGIN_NAME FROM HIDDEN_EXPLORER_MODULES WHERE MODULE_OBJ_TYPE=5 AND LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "') INSERT INTO HIDDEN_EXPLORER_MODULES(LOGIN_NAME,MODULE_OBJ_TYPE)VALUES(N'"+ oTools.CompileSQL(sLoginName)+"',5);");
                sbQuery.Append("IF NOT EXISTS(SELECT LOGIN_NAME FROM HIDDEN_EXPLORER_MODULES WHERE MODULE_OBJ_TYPE=6 AND LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "') INSERT INTO HIDDEN_EXPLORER_MODULES(LOGIN_NAME,MODULE_OBJ_TYPE)VALUES(N'" + oTools.CompileSQL(sLoginName) + "',6);");
                sbQuery.Append("IF NOT EXISTS(SELECT LOGIN_NAME FROM HIDDEN_EXPLORER_MODULES WHERE MODULE_OBJ_TYPE=3 AND LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "') INSERT INTO HIDDEN_EXPLORER_MODULES(LOGIN_NAME,MODULE_OBJ_TYPE)VALUES(N'" + oTools.CompileSQL(sLoginName) + "',3);");
                sbQuery.Append("IF NOT EXISTS(SELECT LOGIN_NAME FROM HIDDEN_EXPLORER_MODULES WHERE MODULE_OBJ_TYPE=4 AND LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "') INSERT INTO HIDDEN_EXPLORER_MODULES(LOGIN_NAME,MODULE_OBJ_TYPE)VALUES(N'" + oTools.CompileSQL(sLoginName) + "',4);");

                sSQL[0] = sbQuery.ToString();
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sRetVal1, ref sTmpErr);

            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "HideModuleDefault()", this.Name, "Masters"); }
                catch { }
            }
        }

        /// <summary>
        /// Set the Default Views of TD,CN and CR
        /// </summary>
        /// <returns></returns>
        private int SetUserViews()
        {
            // Reads configured defaults from CONFIG_WS and the view lists from WS_VIEWS and
            // MOM_VIEWS. It builds one statement per view type and runs them all as one batch.
            // Returns 1 when the batch ran or there is no config row, and -1 on any exception.
            string[] sSQL = new string[3];
            string[] sMsg = new string[3];
            string sSQLQuery = string.Empty;
            ArrayList alSql = new ArrayList();
            DataSet ODs = new DataSet();
            string sMsg1 = string.Empty;
            int iRetVal = -1;
            try
            {
                #region Select Default Views
                sSQL[0] = "*,SELECT DISTINCT VW_DOC,VW_TASK,VW_CN,VW_CR,VW_MOM,VW_MYDOC,VW_ALRARO,VW_DOC_SEARCH,EVW_PROJECT,EVW_ALRARO,EVW_CR,EVW_CN,EVW_DOC,VW_MOM_MODULE,EVW_CORRES  FROM  CONFIG_WS ";
                sSQL[1] = "*, SELECT *   FROM  WS_VIEWS ";
                sSQL[2] = "*, SELECT *   FROM  MOM_VIEWS ";
                oTools.GetData(oTools.Native, sSQL, ref ODs, ref sMsg1);
                if (ODs != null && ODs.Tables.Count > 0 && ODs.Tables[0].Rows.Count > 0)
                {
                    #region Output window Custom Views
                    #region Document
                    // A configured value of -1, 0 or empty stores -1, meaning no default view. Any
                    // other value is a VIEW_ID looked up in WS_VIEWS, and that row's FILE_ID is
                    // stored. Example: VW_DOC "7" with a WS_VIEWS row VIEW_ID 7, FILE_ID 120
                    // inserts 120 with the Documents type. An unknown VIEW_ID inserts nothing.
                    if (((ODs.Tables[0].Rows[0]["VW_DOC"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_DOC"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_DOC"].ToString()) == string.Empty)

                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',-1," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.Documents + ") ";
                        alSql.Add(sMsg1);

                    }
                    else
                    {
                        DataRow[] ORowVDoc = ODs.Tables[1].Select("VIEW_ID = " + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_DOC"].ToString()).ToString());
                        if (ORowVDoc.Length != 0)
                        {
                            sMsg1 = string.Empty;
                            sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ORowVDoc[0]["FILE_ID"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.Documents + ") ";
                            alSql.Add(sMsg1);

                        }
                    }
                    #endregion Document

                    #region MOM module
                    if (((ODs.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString()) == string.Empty)

                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO MOM_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "', -1) ";
                        alSql.Add(sMsg1);

                    }
                    else
                    {
                        // The MOM module view is looked up in MOM_VIEWS (table 2), not WS_VIEWS.
                        DataRow[] ORowVDoc = ODs.Tables[2].Select("VIEW_ID = " + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString()).ToString());
                        if (ORowVDoc.Length != 0)
                        {
                            sMsg1 = string.Empty;
                            sMsg1 = "INSERT INTO MOM_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ORowVDoc[0]["FILE_ID"].ToString()).ToString() + ") ";
                            alSql.Add(sMsg1);

                        }
                    }
                    #endregion MOM module

                    #region Task
                    if (((ODs.Tables[0].Rows[0]["VW_TASK"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_TASK"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_TASK"].ToString()) == string.Empty)

                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',-1 ," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.Tasks + ") ";
                        alSql.Add(sMsg1);

                    }
                    else
                    {
                        DataRow[] ORowVTask = ODs.Tables[1].Select("VIEW_ID = " + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_TASK"].ToString()).ToString());
                        if (ORowVTask.Length != 0)
                        {
                            sMsg1 = string.Empty;
                            sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ORowVTask[0]["FILE_ID"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.Tasks + ") ";
                            alSql.Add(sMsg1);

                        }
                    }
                    #endregion Task

                    #region Correspondence
                    if (((ODs.Tables[0].Rows[0]["VW_CN"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_CN"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_CN"].ToString()) == string.Empty)

                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE) VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',-1," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.Correspondence + ") ";
                        alSql.Add(sMsg1);
                    }
                    else
                    {
                        DataRow[] ORowVCnn = ODs.Tables[1].Select("VIEW_ID = " + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_CN"].ToString()).ToString());
                        if (ORowVCnn.Length != 0)
                        {
                            sMsg1 = string.Empty;
                            sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE) VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ORowVCnn[0]["FILE_ID"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.Correspondence + ") ";
                            alSql.Add(sMsg1);
                        }
                    }
                    #endregion Correspondence

                    #region DCR
                    if (((ODs.Tables[0].Rows[0]["VW_CR"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_CR"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_CR"].ToString()) == string.Empty)

                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',-1," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.DCR + ") ";
                        alSql.Add(sMsg1);

                    }
                    else
                    {
                        DataRow[] ORowVDoc = ODs.Tables[1].Select("VIEW_ID = " + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_CR"].ToString()).ToString());
                        if (ORowVDoc.Length != 0)
                        {
                            sMsg1 = string.Empty;
                            sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ORowVDoc[0]["FILE_ID"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.DCR + ") ";
                            alSql.Add(sMsg1);

                        }
                    }
                    #endregion DCR

                    #region MOM
                    if (((ODs.Tables[0].Rows[0]["VW_MOM"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_MOM"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_MOM"].ToString()) == string.Empty)

                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "',-1," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.MOM + ") ";
                        alSql.Add(sMsg1);

                    }
                    else
                    {
                        DataRow[] ORowVDoc = ODs.Tables[1].Select("VIEW_ID = " + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_MOM"].ToString()).ToString());
                        if (ORowVDoc.Length != 0)
                        {
                            sMsg1 = string.Empty;
                            sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ORowVDoc[0]["FILE_ID"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.MOM + ") ";
                            alSql.Add(sMsg1);

                        }
                    }
                    #endregion MOM

                    #region MyDocuments
                    if (((ODs.Tables[0].Rows[0]["VW_MYDOC"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_MYDOC"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_MYDOC"].ToString()) == string.Empty)

                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "', -1 ," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.MyDocuments + ") ";
                        alSql.Add(sMsg1);

                    }
                    else
                    {
                        DataRow[] ORowVDoc = ODs.Tables[1].Select("VIEW_ID = " + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_MYDOC"].ToString()).ToString());
                        if (ORowVDoc.Length != 0)
                        {
                            sMsg1 = string.Empty;
                            sMsg1 = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ORowVDoc[0]["FILE_ID"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Workspace.OutputWindowViewClass.MyDocuments + ") ";
                            alSql.Add(sMsg1);

                        }
                    }
                    #endregion MyDocuments
                    #region ALRARO
                    // This view goes into a USER_MSTR column and uses the configured value itself,
                    // with no FILE_ID lookup.
                    if (((ODs.Tables[0].Rows[0]["VW_ALRARO"].ToString() == "-1") || (ODs.Tables[0].Rows[0]["VW_ALRARO"].ToString() == "0")) || (ODs.Tables[0].Rows[0]["VW_ALRARO"].ToString()) == string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "  UPDATE USER_MSTR SET ALRARO_VIEW_FILE_ID= -1 WHERE LOGIN_NAME =N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";
                        alSql.Add(sMsg1);
                    }
                    else
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "  UPDATE USER_MSTR SET ALRARO_VIEW_FILE_ID=" + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_ALRARO"].ToString()).ToString() + " WHERE LOGIN_NAME =N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";
                        alSql.Add(sMsg1);
                    }
                    #endregion ALRARO

                    #region DocumentSearch
                    if (ODs.Tables[0].Rows[0]["VW_DOC_SEARCH"].ToString() != string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "  UPDATE USER_MSTR SET DOC_SEARCH_VIEW_FILE_ID=" + Convert.ToInt32(ODs.Tables[0].Rows[0]["VW_DOC_SEARCH"].ToString()).ToString() + " WHERE LOGIN_NAME =N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";
                        alSql.Add(sMsg1);
                    }
                    #endregion DocumentSearch
                    #endregion Output window Custom Views

                    #region Explorer Custom Views
                    #region Project Explorer

                    // Explorer defaults store the configured value directly as FILE_ID, and only
                    // when it is non-empty. DOC_TYPE is 0, except 2 for the document explorer and
                    // 1 for the correspondence report explorer.
                    if (ODs.Tables[0].Rows[0]["EVW_PROJECT"].ToString() != string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ODs.Tables[0].Rows[0]["EVW_PROJECT"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.Projects + ",0) ";
                        alSql.Add(sMsg1);
                    }

                    #endregion Project Explorer

                    #region ALRARO Explorer
                    if (ODs.Tables[0].Rows[0]["EVW_ALRARO"].ToString() != string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE) VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ODs.Tables[0].Rows[0]["EVW_ALRARO"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.WorkBreakdownStructure + ",0) ";
                        alSql.Add(sMsg1);
                    }

                    #endregion ALRARO Explorer
                    #region DCR Explorer
                    if (ODs.Tables[0].Rows[0]["EVW_CR"].ToString() != string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE) VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ODs.Tables[0].Rows[0]["EVW_CR"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.DCR + ",0) ";
                        alSql.Add(sMsg1);
                    }
                    #endregion DCR Explorer

                    #region CN Explorer
                    if (ODs.Tables[0].Rows[0]["EVW_CN"].ToString() != string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ODs.Tables[0].Rows[0]["EVW_CN"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.Correspondence + ",0) ";
                        alSql.Add(sMsg1);
                    }
                    #endregion CN Explorer

                    #region Document Explorer
                    if (ODs.Tables[0].Rows[0]["EVW_DOC"].ToString() != string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ODs.Tables[0].Rows[0]["EVW_DOC"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.Document + ",2) ";
                        alSql.Add(sMsg1);

                    }
                    #endregion Document Explorer

                    #region Correspondence report Explorer
                    if (ODs.Tables[0].Rows[0]["EVW_CORRES"].ToString() != string.Empty)
                    {
                        sMsg1 = string.Empty;
                        sMsg1 = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE)VALUES  (N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'," + Convert.ToInt32(ODs.Tables[0].Rows[0]["EVW_CORRES"].ToString()).ToString() + "," + (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.ProjCorrespondenceReport  + ",1) ";
                        alSql.Add(sMsg1);

                    }
                    #endregion Correspondence report Explorer

                    #endregion Explorer Custom Views

                    #region Save all Queries
                    // A failed batch throws, and the catch then returns -1.
                    if (alSql.Count > 0)
                    {
                        sSQL = new string[alSql.Count];
                        sMsg = new string[alSql.Count];
                        alSql.CopyTo(sSQL);
                        iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sMsg, ref sMsg1);
                        if (iRetVal != 1)
                        {
                            throw new System.Exception(sMsg1);
                        }
                    }
                    #endregion Save all Queries
                }
                iRetVal = 1;



                #endregion Select Default Views
            }
            catch (Exception)
            {

            }
            finally { }
            return iRetVal;
        }

        /// <summary>
        /// Counts the groups flagged for the preset origin into icount and hands back the query
        /// result through oDsGroup. For other origins, icount stays 0 and 1 is returned; a failed
        /// query returns -1.
        /// </summary>
        private int CheckingGroupCount(ref int icount, ref DataSet oDsGroup)
        {
            int iRes = -1;
            string sErr = "";
            string[] sSql = new string[1];
            string sErr1 = "";
            icount = 0;
            DataSet ODs = new DataSet();
            string[] sSql1 = new string[1];
            string[] sRetVal1 = new string[1];
            try
            {
                if (sOrgin == "C") //CMB
                {
                    sSql[0] = "*,select COUNT(*) from USER_GROUP_MSTR WHERE IS_CUST =1";
                    iRes = oTools.GetData(oTools.Native, sSql, ref oDsGroup, ref sErr1);
                    if (iRes != 1)
                    {
                        iRes = -1;
                        goto Result;
                    }
                    if (oDsGroup.Tables[0].Rows.Count > 0)
                    {
                        icount = Convert.ToInt32(oDsGroup.Tables[0].Rows[0][0].ToString());
                    }
                }
                else if (sOrgin == "V") //VMB
                {
                    sSql[0] = "*,select COUNT(*) from USER_GROUP_MSTR WHERE IS_VEND =1";
                    iRes = oTools.GetData(oTools.Native, sSql, ref oDsGroup, ref sErr1);
                    if (iRes != 1)
                    {
                        iRes = -1;
                        goto Result;
                    }
                    if (oDsGroup.Tables[0].Rows.Count > 0)
                    {
                        icount = Convert.ToInt32(oDsGroup.Tables[0].Rows[0][0].ToString());
                    }
                }
                else if (sOrgin == "O") // OMB
                {
                    sSql[0] = "*,select COUNT(*) from USER_GROUP_MSTR WHERE IS_OU =1";
                    iRes = oTools.GetData(oTools.Native, sSql, ref oDsGroup, ref sErr1);
                    if (iRes != 1)
                    {
                        iRes = -1;
                        goto Result;
                    }
                    if (oDsGroup.Tables[0].Rows.Count > 0)
                    {
                        icount = Convert.ToInt32(oDsGroup.Tables[0].Rows[0][0].ToString());
                    }
                }
                iRes = 1;
            }
            catch
            { }
        Result: return iRes;
        }

        /// <summary>
        /// Shows the group list for a preset origin when no groups were picked; cancelling returns
        /// -1. Returns 1 only if OrowGrp ends up non-null. For origins other than C, V and O it
        /// only reports whether a pick already exists.
        /// </summary>
        private int CheckUserGroup()
        {
            int iRetVal = -1;
            string[] sSql = new string[1];
            DataSet ODs = new DataSet();
            string[] sSql1 = new string[1];
            string[] sRetVal1 = new string[1];
            try
            {
                if (sOrgin == "C") //CMB
                {
                    if (OrowGrp == null)
                    {//If there are no Rows, update the groups by showing the GroupList form
                        frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin);
                        _frmGroupList.EditUpdate = sDt;
                        _frmGroupList.oDsGroups = oDsSelectedGroups;
                        _frmGroupList.bFilterGrp = true;
                        _frmGroupList.sCallFrom = string.Empty;
                        _frmGroupList.FromBasicDetails = true;
                        _frmGroupList.sCallFrom = "User Details";
                        _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;// For Selection
                        _frmGroupList.ShowDialog();
                        if (!_frmGroupList.bOkclick)
                        {//If the groups are not updated, or the empty rows are not checked - return -1
                            iRetVal = -1;
                            goto Acceptance;
                        }
                        if (_frmGroupList.bOkclick)
                        {
                            OrowGrp = _frmGroupList.oRow;// else, get the checked Rows
                        }
                    }
                }
                else if (sOrgin == "V") //VMB
                {
                    if (OrowGrp == null)
                    {//If there are no Rows, update the groups by showing the GroupList form
                        frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin);
                        _frmGroupList.EditUpdate = sDt;
                        _frmGroupList.oDsGroups = oDsSelectedGroups;
                        _frmGroupList.bFilterGrp = true;
                        _frmGroupList.sCallFrom = string.Empty;
                        _frmGroupList.FromBasicDetails = true;
                        _frmGroupList.sCallFrom = "User Details";
                        _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;// For Selection
                        _frmGroupList.ShowDialog();
                        if (!_frmGroupList.bOkclick)
                        {//If the groups are not updated, or the empty rows are not checked - return -1
                            iRetVal = -1;
                            goto Acceptance;
                        }
                        if (_frmGroupList.bOkclick)
                        {
                            OrowGrp = _frmGroupList.oRow;// else, get the checked Rows
                        }
                    }
                }
                else if (sOrgin == "O") // OMB
                {
                    if (OrowGrp == null)
                    {//If there are no Rows, update the groups by showing the GroupList form
                        frmGroupList _frmGroupList = new frmGroupList(ref oTools, ref Snewuser, ref sOrgin);
                        _frmGroupList.EditUpdate = sDt;
                        _frmGroupList.oDsGroups = oDsSelectedGroups;
                        _frmGroupList.bFilterGrp = true;
                        _frmGroupList.sCallFrom = string.Empty;
                        _frmGroupList.FromBasicDetails = true;
                        _frmGroupList.sCallFrom = "User Details";
                        _frmGroupList.eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation;// For Selection
                        _frmGroupList.ShowDialog();
                        if (!_frmGroupList.bOkclick)
                        {//If the groups are not updated, or the empty rows are not checked - return -1
                            iRetVal = -1;
                            goto Acceptance;
                        }
                        if (_frmGroupList.bOkclick)
                        {
                            OrowGrp = _frmGroupList.oRow;// else, get the checked Rows
                        }
                    }
                }
                if (OrowGrp != null)
                {
                    iRetVal = 1;
                }
                else
                {
                    iRetVal = -1;
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "CheckUserGroup", this.Name, "Utilities"); }
                catch { }
            }
        Acceptance: return iRetVal;
        }

        #region Control Setter Code

        /// <summary>
        /// Binds the origin combo. With origin administration on and a login other than ADMIN
        /// (compared upper-case), it requests a filtered origin list and binds its second table;
        /// otherwise it binds the first table of the origin type list. ORIGIN_CODE becomes the
        /// value compared with the Origin constants, and the default origin is then selected.
        /// Returns 1, or -1 on exception.
        /// </summary>
        public int FillCombo(ref string sError)
        {
            int iRetVal = -1;
            string strError = "";
            string[] sSQL = new string[1];
            DataSet OTempDataset = new DataSet();
            try
            {
                Nucleus_GateWay.cWebAPI oWebAPI = new Nucleus_GateWay.cWebAPI(ref oTools);
                Nucleus_GateWay.cUtilities oCutilities = new cUtilities(ref oTools);
                Nucleus_GateWay.Utilities.DataRequest orequest = new Nucleus_GateWay.Utilities.DataRequest();
                Nucleus_GateWay.Utilities.DataResponse oresult = new Nucleus_GateWay.Utilities.DataResponse();
                if (iEnableOriginAdministration > 0 && oTools.LoginName.ToUpper() != "ADMIN")
                {
                    orequest.Token = oTools.sToken;
                    orequest.objectProperties = new System.Collections.Generic.List<Nucleus_GateWay.Utilities.ObjectProperty>();
                    orequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty() { PROPERTY = "ORGIN_WISE_FILTER_REQUIRED", PROPERTY_VALUE = iEnableOriginAdministration });
                    orequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty() { PROPERTY = "ORIGIN_PROPERTIES", PROPERTY_VALUE = (int)Nucleus_GateWay.cWebAPI.OriginProperty.OriginAdmin });
                    oresult = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("Master/GetOriginList", orequest);
                }
                else
                {
                    orequest.Token = oTools.sToken;
                    oresult = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("Master/GetOriginTypeList", orequest);
                }

                // An empty token in the response triggers one Relogin; if that succeeds, a request
                // is sent again with the new token.
                if (oresult != null && oresult.Token.ToString().Length == 0)
                {
                    string sErr = string.Empty;
                    int iResult = oTools.Relogin(ref sErr);
                    if (iResult == 1)
                    {
                        orequest.Token = oTools.sToken;
                        oresult = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("Master/GetOriginList", orequest);
                    }
                }
                // ProcessStatus 1 marks success. An empty dataset shows a message but still
                // returns 1, leaving the combo unbound.
                if (oresult.ProcessDetails[0].ProcessStatus == 1)
                {
                    OTempDataset = oWebAPI.ConvertDataListToDataSet(oresult.DataList);
                    if (OTempDataset == null || OTempDataset.Tables.Count.Equals(0) || OTempDataset.Tables[0].Rows.Count.Equals(0))
                    {
                        iRetVal = 1;
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4089") + strError, 1100111, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Result;
                    }
                    // The filtered origin list returns its origins in the second table, so that
                    // table is bound in this mode.
                    if (iEnableOriginAdministration > 0 && oTools.LoginName.ToUpper() != "ADMIN")
                        cboorigin.DataSource = OTempDataset.Tables[1]; 
                    else
                        cboorigin.DataSource = OTempDataset.Tables[0];
                    cboorigin.ValueMember = "ORIGIN_CODE";
                    cboorigin.DisplayMember = "ORIGIN_DESCRIPTION";
                    if (cboorigin.Items.Count > 0)
                    {
                        // Selecting index 0 gives the combo a valid SelectedValue even if the
                        // default origin is not found.
                        cboorigin.SelectedIndex = 0;
                    }
                }
                FindAndSetDefaultOrigin();
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(ex.Message, 1100112, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "FillCombo", this.Name, "Masters"); }
                catch { }
                iRetVal = -1; goto Result;
            }
            iRetVal = 1;
        Result: return iRetVal;
        }

        /// <summary>
        /// Selects the origin marked IS_DEFAULT in DOC_ORG_MSTR by its description; in DropDownList
        /// style, setting Text picks the item with that display text. Any failure is ignored and
        /// the first item stays selected.
        /// </summary>
        private void FindAndSetDefaultOrigin()
        {
            try
            {
                string sErr = string.Empty;
                string[] sSQL = new string[1];
                DataSet ODs = new DataSet();
                sSQL[0] = string.Format("*, SELECT DESCR FROM DOC_ORG_MSTR WHERE IS_DEFAULT = 1");
                if (oTools.GetData(oTools.Native, sSQL, ref ODs, ref sErr) < 0) throw new System.Exception(sErr);
                // An empty description is treated like a missing row, so a blank Text never
                // replaces the current selection.
                if (ODs == null || ODs.Tables.Count == 0 || ODs.Tables[0].Rows.Count == 0 || ODs.Tables[0].Rows[0]["DESCR"].ToString().Trim().Equals(string.Empty)) throw new System.Exception("Failed to read default origin");
                cboorigin.Text = ODs.Tables[0].Rows[0]["DESCR"].ToString().Trim();
            }
            catch { }
        }

        #endregion Control Setter Code

        #region Load Code

        /// <summary>
        /// Loads the edited user's record into the controls. Returns -1 for an empty login or on
        /// error, otherwise the status of the last query. In view-only mode a login with no match
        /// is tried again as a USER_NAME.
        /// </summary>
        public int FillDetails(ref string sError)
        {
            int iRetVal = -1;
            string strError = "";
            string[] sSQL = new string[1];
            DataSet OTempDataset = new DataSet();
            OTempDataset = null;
            try
            {
                if (sDt.ToString() == "")
                {
                    goto Result;
                }
                sSQL[0] = "*,SELECT     USER_MSTR.DISPLN_CODE, USER_MSTR.ORIGIN_CODE,USER_MSTR.ORIGIN_ID,USER_MSTR.EXT_MAIL_ID, USER_MSTR.LOGIN_NAME, USER_MSTR.USER_NAME, USER_MSTR.SRV_ID,  USER_MSTR.DESIGNATION, DOC_ORG_MSTR.DESCR, USER_MSTR.ADD4, USER_MSTR.CITY, USER_MSTR.PIN, USER_MSTR.PHONE,  USER_MSTR.MOBILE, USER_MSTR.FAX, USER_MSTR.IS_VIP_USER, USER_MSTR.SEC_ALRARO_APPROVE, VENDOR_HDR_MST.VENDOR_NAME,  CUSTOMER_MSTR.NAME, OTHUNIT_HDR_MSTR.OTHER_UNIT_NAME, DISCIPLINE_MSTR.DISPLN_NAME,USER_MSTR.IMAGE_FILE_ID  FROM USER_MSTR LEFT OUTER JOIN DOC_ORG_MSTR ON USER_MSTR.ORIGIN_CODE = DOC_ORG_MSTR.CODE LEFT OUTER JOIN DISCIPLINE_MSTR ON USER_MSTR.DISPLN_CODE = DISCIPLINE_MSTR.DISPLN_CODE LEFT OUTER JOIN VENDOR_HDR_MST ON USER_MSTR.DISPLN_CODE = VENDOR_HDR_MST.VENDOR_CODE LEFT OUTER JOIN CUSTOMER_MSTR ON USER_MSTR.DISPLN_CODE = CUSTOMER_MSTR.CUSTOMER_CODE LEFT OUTER JOIN OTHUNIT_HDR_MSTR ON USER_MSTR.DISPLN_CODE = OTHUNIT_HDR_MSTR.OTHER_UNIT_CODE WHERE USER_MSTR.LOGIN_NAME =N'" + oTools.CompileSQL(sDt.Trim().ToString()) + "'";
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref OTempDataset, ref strError);
                // The retry appends an OR on USER_NAME, so a view opened with a display name still
                // finds the record.
                if (iRetVal == 1 && bIsUserInfoOnly && OTempDataset != null && OTempDataset.Tables.Count > 0 && OTempDataset.Tables[0].Rows.Count == 0)
                {
                    sSQL[0] = sSQL[0] + " or USER_MSTR.USER_NAME=N'" + oTools.CompileSQL(sDt.Trim().ToString()) + "'";
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref OTempDataset, ref strError);
                }
                if (iRetVal != 1)
                {
                    sError = sError + strError;
                    MessageBox.Show(strError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Result;
                }
                if (OTempDataset == null || OTempDataset.Tables.Count.Equals(0))
                {
                    goto Result;
                }
                if ((OTempDataset.Tables.Count > 0) && (OTempDataset.Tables[0].Rows.Count > 0))
                {
                    txtlginname.Text = OTempDataset.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                    txtlginname.ReadOnly = true;
                    txtusername.Text = OTempDataset.Tables[0].Rows[0]["USER_NAME"].ToString();
                    sUserName = OTempDataset.Tables[0].Rows[0]["USER_NAME"].ToString();

                    txtDesg.Text = OTempDataset.Tables[0].Rows[0]["DESIGNATION"].ToString();

                    txtEmailId.Text = OTempDataset.Tables[0].Rows[0]["EXT_MAIL_ID"].ToString();
                    bflagcheck = false;
                    // Selecting the origin runs the change handler, which clears the discipline
                    // fields; they are filled again below.
                    cboorigin.Text = OTempDataset.Tables[0].Rows[0]["DESCR"].ToString();

                    // The stored image id goes into the picture Tag so a later save keeps it
                    // without uploading again.
                    if (OTempDataset.Tables[0].Rows[0]["IMAGE_FILE_ID"] != DBNull.Value && OTempDataset.Tables[0].Rows[0]["IMAGE_FILE_ID"].ToString().Trim() != "")
                        pcbUserImage.Tag = OTempDataset.Tables[0].Rows[0]["IMAGE_FILE_ID"].ToString().Trim();
                    DataSet ODSTmp = new DataSet(); string[] sSQLTmp = new string[1];
                    // The discipline name is looked up in the master table by code. When that
                    // table is empty, the joined name column is used instead. The code goes into
                    // the Tag, and ORIGIN_ID into iOriginID for licence checks and saves.
                    if (cboorigin.SelectedValue.ToString() == Origin.Customer)
                    {
                        lblDiscipline.Text = "Customer:*";
                        sSQLTmp[0] = "*,SELECT  CUSTOMER_CODE, NAME,ORIGIN_ID FROM CUSTOMER_MSTR ORDER BY CUSTOMER_CODE ";
                        iRetVal = oTools.GetData(oTools.Native, sSQLTmp, ref ODSTmp, ref strError);
                        if (ODSTmp != null && ODSTmp.Tables.Count > 0 && ODSTmp.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] ODr = ODSTmp.Tables[0].Select("CUSTOMER_CODE='" + oTools.CompileSQL(OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString()) + "'");
                            if (ODr != null && ODr.Length > 0)
                                txtdiscipline.Text = ODr[0]["NAME"].ToString();
                        }
                        else
                            txtdiscipline.Text = OTempDataset.Tables[0].Rows[0]["NAME"].ToString();
                        txtdiscipline.Tag = OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString();
                        int.TryParse(OTempDataset.Tables[0].Rows[0]["ORIGIN_ID"].ToString(), out iOriginID);
                    }
                    else if (cboorigin.SelectedValue.ToString() == Origin.Internal)
                    {
                        lblDiscipline.Text = "Discipline:*";
                        sSQLTmp[0] = "*,SELECT DISPLN_CODE,DISPLN_NAME,ORIGIN_ID FROM DISCIPLINE_MSTR ORDER BY DISPLN_CODE";
                        iRetVal = oTools.GetData(oTools.Native, sSQLTmp, ref ODSTmp, ref strError);
                        if (ODSTmp != null && ODSTmp.Tables.Count > 0 && ODSTmp.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] ODR = ODSTmp.Tables[0].Select("DISPLN_CODE='" + oTools.CompileSQL(OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString()) + "'");
                            if (ODR != null && ODR.Length > 0)
                                txtdiscipline.Text = ODR[0]["DISPLN_NAME"].ToString();
                        }
                        else
                            txtdiscipline.Text = OTempDataset.Tables[0].Rows[0]["DISPLN_NAME"].ToString();
                        txtdiscipline.Tag = OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString();
                        int.TryParse(OTempDataset.Tables[0].Rows[0]["ORIGIN_ID"].ToString(), out iOriginID);
                    }
                    else if (cboorigin.SelectedValue.ToString() == Origin.OtherUnit)
                    {
                        lblDiscipline.Text = "Other Unit:*";
                        sSQLTmp[0] = "*,SELECT OTHER_UNIT_CODE,OTHER_UNIT_NAME,ORIGIN_ID FROM OTHUNIT_HDR_MSTR";
                        iRetVal = oTools.GetData(oTools.Native, sSQLTmp, ref ODSTmp, ref strError);
                        if (ODSTmp != null && ODSTmp.Tables.Count > 0 && ODSTmp.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] ODD = ODSTmp.Tables[0].Select("OTHER_UNIT_CODE='" + oTools.CompileSQL(OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString()) + "'");
                            if (ODD != null && ODD.Length > 0)
                                txtdiscipline.Text = ODD[0]["OTHER_UNIT_NAME"].ToString();
                        }
                        else
                            txtdiscipline.Text = OTempDataset.Tables[0].Rows[0]["OTHER_UNIT_NAME"].ToString();
                        txtdiscipline.Tag = OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString();
                        int.TryParse(OTempDataset.Tables[0].Rows[0]["ORIGIN_ID"].ToString(), out iOriginID);
                    }
                    else if (cboorigin.SelectedValue.ToString() == Origin.Vendor)
                    {
                        lblDiscipline.Text = "Vendor:*";
                        sSQLTmp[0] = "*,SELECT VENDOR_HDR_MST.VENDOR_CODE,VENDOR_HDR_MST.VENDOR_NAME,ORIGIN_ID FROM VENDOR_HDR_MST";
                        iRetVal = oTools.GetData(oTools.Native, sSQLTmp, ref ODSTmp, ref strError);
                        if (ODSTmp != null && ODSTmp.Tables.Count > 0 && ODSTmp.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] ODV = ODSTmp.Tables[0].Select("VENDOR_CODE='" + oTools.CompileSQL(OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString()) + "'");
                            if (ODV != null && ODV.Length > 0)
                                txtdiscipline.Text = ODV[0]["VENDOR_NAME"].ToString();
                        }
                        else
                            txtdiscipline.Text = OTempDataset.Tables[0].Rows[0]["VENDOR_NAME"].ToString();
                        txtdiscipline.Tag = OTempDataset.Tables[0].Rows[0]["DISPLN_CODE"].ToString();
                        int.TryParse(OTempDataset.Tables[0].Rows[0]["ORIGIN_ID"].ToString(), out iOriginID);
                    }

                    // An id of "0" means no picture, so nothing is downloaded.
                    if (OTempDataset.Tables[0].Rows[0]["IMAGE_FILE_ID"] != DBNull.Value && OTempDataset.Tables[0].Rows[0]["IMAGE_FILE_ID"].ToString() != "" && OTempDataset.Tables[0].Rows[0]["IMAGE_FILE_ID"].ToString() != "0")
                    {
                        ShowSavedImage(OTempDataset.Tables[0].Rows[0]["IMAGE_FILE_ID"].ToString());
                    }
                    bflagcheck = true;
                    OTempDataset.Tables[0].PrimaryKey = new DataColumn[] { OTempDataset.Tables[0].Columns["LOGIN_NAME"] };
                }
                else
                {
                    goto Result;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(oTools.GetMessage(err.Message, 1100114, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(err.ToString(), err.Message, "FillDetails", this.Name, "Masters"); }
                catch { }
                iRetVal = -1;
            }
        Result: return iRetVal;
        }

        #endregion Load Code

        /// <summary>
        /// Uploads a newly chosen picture. If lblImagePath.Tag holds no existing file path, nothing
        /// is uploaded and 1 is returned with id 0. With a positive id in the picture Tag the
        /// stored file is overwritten; otherwise a new UserImage file is saved, and its id is
        /// returned and kept in the Tag. Failures show a message and return -1.
        /// </summary>
        private int SaveImage(ref int iImageFileID)
        {
            string sErr = string.Empty;
            try
            {
                iImageFileID = 0;
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);

                oTools.Msg("Saving your Image Files...");
                Cursor.Current = Cursors.WaitCursor;
                // lblImagePath.Tag is set only by LoadPicture, so a path here means a picture was
                // picked in this session.
                if (lblImagePath.Tag != null && !lblImagePath.Tag.ToString().Trim().Equals(string.Empty) && File.Exists(lblImagePath.Tag.ToString().Trim()))
                {
                    if (pcbUserImage.Tag != null && pcbUserImage.Tag.ToString() != "" && Convert.ToInt32(pcbUserImage.Tag) > 0)
                    {
                        if (oFM.Overwrite(Convert.ToInt32(pcbUserImage.Tag), lblImagePath.Tag.ToString(), ref sErr) < 1) throw new Exception(sErr);                        
                    }
                    else
                    {
                        if (oFM.Save(ref iImageFileID, lblImagePath.Tag.ToString(), ref sErr, false, Shared.NucleusEnumerators.Document.DocumentType.UserImage) < 1) throw new Exception(sErr);
                        pcbUserImage.Tag = iImageFileID.ToString();
                    }
                    
                }
                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "SaveImage", this.Name, "Masters"); }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Lets the user pick one picture, checks its extension against the restricted types and
        /// its size against the allowed size, then previews it. Clearing the picture Tag and
        /// keeping the path in lblImagePath.Tag is what makes the next save upload it.
        /// </summary>
        private void LoadPicture()
        {
            try
            {
                OpenFileDialog openFileSP = new OpenFileDialog();
                openFileSP.RestoreDirectory = true;
                openFileSP.CheckFileExists = true;
                openFileSP.CheckPathExists = true;
                openFileSP.Multiselect = false;
                openFileSP.Filter = "(*.JPG)|*.JPG| (*.JIF)|*.JIF| (*.BMP) |*.JIF| (*.PNG)|*.PNG";
                
                if (openFileSP.ShowDialog() != DialogResult.OK) return;

                int iRetVal = -1;
                DataRow row = null;
                DataRow[] Results = null;
                string sError = string.Empty;
                DataSet oDsExtensions = new DataSet();
                oDsExtensions.Tables.Add("FILE_TYPES");
                oDsExtensions.Tables[0].Columns.Add(new DataColumn("PATH", typeof(string)));
                oDsExtensions.Tables[0].Columns.Add(new DataColumn("FILE_TYPE", typeof(string)));
                oDsExtensions.Tables[0].Columns.Add(new DataColumn("ERROR", typeof(string)));
                oDsExtensions.Tables[0].Columns.Add(new DataColumn("ERROR_INDEX", typeof(int)));
                oDsExtensions.AcceptChanges();
                for (int i = 0; i < openFileSP.FileNames.Length; i++)
                {
                    row = null;
                    row = oDsExtensions.Tables["FILE_TYPES"].NewRow();
                    row["PATH"] = openFileSP.FileNames[i];
                    // The extension is taken from the last '.' and upper-cased; "me.png" gives
                    // ".PNG".
                    row["FILE_TYPE"] = openFileSP.FileNames[i].Substring(openFileSP.FileNames[i].LastIndexOf('.')).ToUpper();
                    oDsExtensions.Tables["FILE_TYPES"].Rows.Add(row);
                    oDsExtensions.Tables["FILE_TYPES"].AcceptChanges();
                }

                // -1 means the type is refused, and the picture is not used.
                iRetVal = oTools.GetRestrictedFileTypes(oDsExtensions, ref sError, false);

                if (iRetVal == 1 && oDsExtensions != null && oDsExtensions.Tables.Count > 0 && oDsExtensions.Tables["FILE_TYPES"].Rows.Count > 0)
                {
                }

                if (iRetVal == -1)
                    return;

                string sMsg = string.Empty;
                long lngFileSize = -1;
                
                #region Check files
                for (int i = 0; i < openFileSP.FileNames.Length; i++)
                {
                    sMsg = string.Empty;
                    lngFileSize = new System.IO.FileInfo(openFileSP.FileNames[i]).Length;

                    if (oTools.CheckFileSizeExceedsAllowedSize(lngFileSize, false, ref sMsg) != 1)
                    {
                        MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                #endregion Check files

                string sPath = openFileSP.FileName;
                openFileSP.Dispose();
                // A null Tag marks the preview as not yet stored, so the next save goes through
                // SaveImage.
                pcbUserImage.Tag = null;
                pcbUserImage.ImageLocation = sPath;
                lblImagePath.Tag = sPath;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Masters"); }
                catch { }
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void lblLoadPicture_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                LoadPicture();
            }
            catch (Exception Err)
            {
                try { oTools.ErrorLog(Err.ToString(), Err.Message, "", this.Name, "Masters"); }
                catch { }
                MessageBox.Show(Err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Deletes a stored picture (positive id in the Tag), clears the preview and saves the user
        /// at once. The Tag is set to 0, which fUserDetailsUpdation reads as an existing id of 0,
        /// so IMAGE_FILE_ID becomes 0. An unsaved preview (null Tag) is only cleared.
        /// </summary>
        private void RemovePicture()
        {
            int iRetVal = 0;
            string sErr = string.Empty;
            try
            {
                // Convert.ToInt32 turns a null Tag into 0, so a picture that has not been saved
                // skips the delete.
                if (Convert.ToInt32(pcbUserImage.Tag) > 0)
                {
                    FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                    
                    iRetVal = oFM.Delete(Convert.ToInt32(pcbUserImage.Tag), ref sErr);
                    if (iRetVal != 1)
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    pcbUserImage.Tag = 0;
                    pcbUserImage.ImageLocation = string.Empty;
                    fUserDetailsUpdation();
                }
                else if (pcbUserImage.Tag == null)
                {
                    pcbUserImage.ImageLocation = string.Empty;
                }
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void lblRemPicture_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
                RemovePicture();
        }

        /// <summary>
        /// Copies GENO_KEY and SHT_SIZE from DOC_LINK_DEFAULTS into the new user's XREF columns.
        /// Failures are only logged.
        /// </summary>
        private void SetXrefDefaultGenoKey()
        {
            int iRes = -1;
            string[] sSQL = new string[1];
            string[] sRetVal = new string[1];
            string sErr = string.Empty;
            try
            {
                sSQL[0] = "UPDATE USER_MSTR SET XREF_GENO_KEY = (SELECT GENO_KEY FROM DOC_LINK_DEFAULTS),XREF_SHT_SIZE = (SELECT SHT_SIZE FROM DOC_LINK_DEFAULTS) WHERE LOGIN_NAME = N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";

                iRes = oTools.ExecuteSQL(oTools.Native, sSQL, ref sRetVal, ref sErr);
                if (iRes != 1)
                {
                    throw new System.Exception(sErr);
                }

            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "SetXrefDefaultGenoKey", this.Name, "Masters"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens plant assignment with a copy of the held selection, so cancelling leaves it
        /// unchanged. iFormOperation 1 means accepted: the selection is kept, bClickAssignPlants is
        /// set, and the plants are written at the next save.
        /// </summary>
        private void btnAssignPlant_Click(object sender, EventArgs e)
        {
            try
            {
                if (sDt != "")
                {
                    Snewuser = sDt.ToString().Trim();
                }
                else
                {
                    Snewuser = "";
                }

                frmAssignPlantToUser frmAssignPlant = new frmAssignPlantToUser(ref oTools, Snewuser, bIsUserInfoOnly);
                if (oDsPlantsList.Tables.Count > 0 && oDsPlantsList.Tables[0].Rows.Count > 0)
                    frmAssignPlant.oDsSelectedPlants = oDsPlantsList.Copy();
                frmAssignPlant.ShowDialog();
                if (frmAssignPlant.iFormOperation == 1)
                {
                    oDsPlantsList = frmAssignPlant.oDsSelectedPlants;
                    bClickAssignPlants = true;
                }

            }
            catch
            { }
        }

        /// <summary>
        /// Project assignment runs in its own form, read-only in view-only mode, and saves there
        /// rather than here.
        /// </summary>
        private void btnAssignProject_Click(object sender, EventArgs e)
        {
            try
            {
                frmAssignProjects frmPrj = new frmAssignProjects(ref oTools, bIsUserInfoOnly, sDt);
                frmPrj.ShowDialog();
            }
            catch { }
        }

        /// <summary>
        /// sEditCustom is "Yes" during the call so an empty property list is reported to the user;
        /// finally resets it.
        /// </summary>
        private void btnCustom_Click(object sender, EventArgs e)
        {
            try
            {
                int iRes;
                sEditCustom = "Yes";
                int iLoginId = fGetLoginId();
                iRes = ShowCustomPropertiesForUsers(iLoginId);
            }
            catch { }
            finally
            {
                sEditCustom = "No";
            }
        }

        /// <summary>
        /// Opens the user's custom properties. Mode 1 (editable) applies when the user has rights
        /// and OK is enabled, or when the login is the signed-in one; otherwise mode 0 (read-only).
        /// Returns -1 when no properties exist, 0 when mandatory values are still empty, and
        /// otherwise the dialog's result.
        /// </summary>
        private int ShowCustomPropertiesForUsers(int iLoginId)
        {
            try
            {
                DataSet ODs = new DataSet();
                int iRetVal = -1;
                int iMode = 1;
                string sErr = string.Empty;
                string[] sSQL = new string[1];
                DataSet ODs1 = new DataSet();
                DataSet OTempDataset = new DataSet();
                CustomProperties.Custom oCustom = new CustomProperties.Custom(ref oTools);

                #region Check for EditMode

                if (!((iSuperRight == 1 || iSuperRight == 2) && btnOk.Enabled))
                {
                    if (oTools.LoginName != txtlginname.Text)
                    {
                        iMode = 0;
                    }
                    else
                    {
                        iMode = 1; //when the login name is same as the user, then make it editable.
                    }
                }

                #endregion Check for EditMode
                iRetVal = oCustom.ShowCustomCharValues((int)CustomPropertyTypes.User, iLoginId, (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.User_Property, (int)Shared.Enumerators.MastersDetails.PropertyNo, ref OTempDataset, iMode, 0, false, ref sErr, true, false);
                if (iRetVal == 0 || OTempDataset == null || OTempDataset.Tables.Count == 0 || OTempDataset.Tables[0].Rows.Count == 0)
                {
                    if(sEditCustom == "Yes")
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_9035"), 2300172, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return -1;
                }

                if ((OTempDataset != null) && (OTempDataset.Tables.Count > 0) && (OTempDataset.Tables[0].Rows.Count > 0))
                {
                    if (iMode == 1)
                    {
                        if (oCustom.CheckMandatoryEntered(OTempDataset, ref sErr) == 0)
                        {
                            MessageBox.Show(MsgManager.GetMessage("M_6390"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return 0;
                        }
                    }
                    // Even in read-only mode, an empty mandatory value makes the result 0.
                    DataRow[] OSelect = OTempDataset.Tables[0].Select("IS_MANDATORY = 1 AND (CHAR_VALUE IS NULL OR CHAR_VALUE = '')");
                    if (OSelect.Length > 0)
                    {//Mandatory fields with empty values - return 0
                        return 0;
                    }
                }

                return iRetVal;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, " ", this.Name, "ChangeManagement"); }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Returns the LOGIN_ID for the login box, -1 when no row matches, or the failed GetData
        /// status after showing its error.
        /// </summary>
        private int fGetLoginId()
        {
            int iRetVal = -1;
            int iLoginId = -1;
            string sError = string.Empty;
            string[] sSQL = new string[1];
            DataSet ODs = new DataSet();
            sSQL[0] = "*,SELECT LOGIN_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "'";
            iRetVal = oTools.GetData(oTools.Native, sSQL, ref ODs, ref sError);
            if (iRetVal != 1)
            {
                MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return iRetVal;
            }
            else
            {
                if (ODs != null && ODs.Tables.Count > 0 && ODs.Tables[0].Rows.Count > 0)
                {
                    iLoginId = oTools.ConvertToInt(ODs.Tables[0].Rows[0]["LOGIN_ID"].ToString());
                }
                return iLoginId;
            }
        }

        /// <summary>
        /// Checks mandatory user properties without showing a dialog, and opens the properties
        /// dialog only when a value is missing or no properties exist.
        /// </summary>
        private void SaveUserCustomProperties()
        {
            try
            {
                int iLoginId = fGetLoginId();
                if (!CheckMandatoryCustomPropsEntered(iLoginId))
                {
                    ShowCustomPropertiesForUsers(iLoginId);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "SaveTransCustomProperties", this.Name, "Transmittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Runs the property check with OpenShowDialogue false so no dialog appears. Returns false
        /// when there are no properties, when mandatory values are missing, or on error.
        /// </summary>
        private bool CheckMandatoryCustomPropsEntered(int iLoginId)
        {
            bool bRetVal = true;
            try
            {
                int iRetVal = -1;
                int iMode = 1;
                string sErr = string.Empty;
                string[] sSQL = new string[1];
                DataSet ODs1 = new DataSet();
                DataSet OTempDataset = new DataSet();
                CustomProperties.Custom oCustom = new CustomProperties.Custom(ref oTools);
                oCustom.OpenShowDialogue = false; //To Open the Not Generic Custom Properties form.
                iRetVal = oCustom.ShowCustomCharValues((int)CustomPropertyTypes.User, iLoginId, (int)Shared.NucleusEnumerators.Explorer.ExplorerTab.User_Property, (int)Shared.Enumerators.MastersDetails.PropertyNo, ref ODs1, iMode, 0, false, ref sErr, true, false);
                if (iRetVal == 0 || ODs1 == null || ODs1.Tables.Count == 0 || ODs1.Tables[0].Rows.Count == 0)
                {
                    return false;
                }

                if ((ODs1 != null) && (ODs1.Tables.Count > 0) && (ODs1.Tables[0].Rows.Count > 0))
                {
                    if (iMode == 1)
                    {
                        if (oCustom.CheckMandatoryEntered(ODs1, ref sErr) == 0)
                        {
                            bRetVal = false;
                        }
                    }
                }

                return bRetVal;
            }
            catch (Exception Ex)
            {
                bRetVal = false;
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "CheckMandatoryCustomPropsEntered", this.Name, "Transmittal"); }
                catch { }
                return bRetVal;
            }
        }

        /// <summary>
        /// Gets a stamp password through the admin password dialog; it goes into sStampPwd and
        /// bPwdChange is set.
        /// </summary>
        private void btnStampPwd_Click(object sender, EventArgs e)
        {
            try
            {
                frmChangeUserPassword ofrmChangePassword = new frmChangeUserPassword(ref oTools, txtlginname.Text.ToString(), txtusername.Text.ToString());
                ofrmChangePassword.ShowDialog();
                if (ofrmChangePassword.bClick)
                {
                    bPwdChange = ofrmChangePassword.bClick;
                    sStampPwd = ofrmChangePassword.sPwd;
                }
            }
            catch (Exception Err)
            {
                MessageBox.Show(oTools.GetMessage(Err.Message, 1100073, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(Err.ToString(), Err.Message, "btnpwd_Click", this.Name, "Masters"); }
                catch { }
            }
        }

        private void lnlAdvanceSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AdvanceSetting();
        }

        private void txtDesg_TextChanged(object sender, EventArgs e)
        {

        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            LoadPicture();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            RemovePicture();
        }
        /// <summary>
        /// Loads the snapshot later checks rely on: the mobile-login switch from SYS_CONFIG in
        /// table 0 and all users in table 1. Errors are logged, and shown only when they carry
        /// text.
        /// </summary>
        private void GetUserDetails()
        {
            string[] sSQL = new string[2];
            int iRes = -1;
            string sErr = string.Empty;
            try
            {
                sSQL[0] = "*, SELECT ALLOW_LOGIN_WITH_MOBILE_NO FROM SYS_CONFIG";
                sSQL[1] = "*, SELECT LOGIN_NAME,USER_NAME,MOBILE,USERDISABLED,USER_ID FROM USER_MSTR";
                    iRes = oTools.GetData(oTools.Native, sSQL, ref oDsUserDetails, ref sErr);
                if (iRes != 1)
                {
                    if (sErr != string.Empty && sErr.Length > 0) throw new System.Exception(sErr);
                }
            }
            catch (Exception Err)
            {
                try { oTools.ErrorLog(Err.ToString(), Err.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace); }
                catch { }
                if (Err.Message.ToString().Trim().Length > 0) MessageBox.Show(Err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// When ALLOW_LOGIN_WITH_MOBILE_NO is 1, refuses a login equal to the MOBILE of another
        /// active user. Example: login "12345" while an active user with a different login has
        /// mobile "12345" returns -1 with a message. It reads the snapshot from Load, so users
        /// added since then are not seen.
        /// </summary>
        private int ValidateLoginWithMobileNumber()
        {
            int iRes = -1;
            int iEnableMobile = 0;
            try
            {
                if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 0 && oDsUserDetails.Tables[0].Rows.Count > 0)
                    int.TryParse(oDsUserDetails.Tables[0].Rows[0]["ALLOW_LOGIN_WITH_MOBILE_NO"].ToString(), out iEnableMobile);
                if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 1 && oDsUserDetails.Tables[1].Rows.Count > 0)
                {
                    if (iEnableMobile == 1)//Enable if Mobile settings are Yes
                    {
                        if (txtlginname.Text.ToString().Trim() != "")
                        {
                            // The snapshot is filtered in memory; the user's own login is excluded
                            // so keeping one's own mobile as login passes.
                            DataRow[] oDrUser = oDsUserDetails.Tables[1].Select("MOBILE = '" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(txtlginname.Text.ToString().Trim()) + "' AND USERDISABLED=0");
                            if (oDrUser != null && oDrUser.Length > 0) throw new System.Exception(MsgManager.GetMessage("M_9579") + ".");
                        }
                    }
                }
                iRes = 1;
            }
            catch (Exception Err)
            {
                iRes = -1;
                try { oTools.ErrorLog(Err.ToString(), Err.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace); }
                catch { }
                if (Err.Message.ToString().Trim().Length > 0) MessageBox.Show(Err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return iRes;
        }

        /// <summary>
        /// Role assignment opens only when LoadDetails returns 1. Otherwise its error is shown if
        /// it has text.
        /// </summary>
        private void btnAssignRoles_Click(object sender, EventArgs e)
        {
            try
            {
                string sErr = string.Empty;
                frmAssignProjectRoles ofrmAssignRoles = new frmAssignProjectRoles(ref oTools, ref sDt);
                if (ofrmAssignRoles.LoadDetails(ref sErr) == 1)
                {
                    ofrmAssignRoles.ShowDialog();
                }
                else if (sErr.Length > 0)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Disposes the container of components created in InitializeComponent, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The login box forces upper case, and the origin combo
        /// is a drop-down list. The discipline box is read-only so only the search or a load can
        /// fill it. Enter triggers OK and Esc triggers Cancel, and btnAdvanced is wired to
        /// button1_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBasicDetails));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pcbUserImage = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnLoad = new System.Windows.Forms.Button();
            this.lblRemPicture = new System.Windows.Forms.LinkLabel();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lblLoadPicture = new System.Windows.Forms.LinkLabel();
            this.lblImagePath = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lnlAdvanceSetting = new System.Windows.Forms.LinkLabel();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtusername = new System.Windows.Forms.TextBox();
            this.lblDiscipline = new System.Windows.Forms.Label();
            this.lblLoginName = new System.Windows.Forms.Label();
            this.lblOrigin = new System.Windows.Forms.Label();
            this.txtlginname = new System.Windows.Forms.TextBox();
            this.cboorigin = new System.Windows.Forms.ComboBox();
            this.lblDesg = new System.Windows.Forms.Label();
            this.txtdiscipline = new System.Windows.Forms.TextBox();
            this.txtDesg = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnAssignRoles = new System.Windows.Forms.Button();
            this.btnAddnwGroup = new System.Windows.Forms.Button();
            this.btnAssignProject = new System.Windows.Forms.Button();
            this.btnpwd = new System.Windows.Forms.Button();
            this.btnAssignPlant = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnCustom = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.ttBasicDetails = new System.Windows.Forms.ToolTip(this.components);
            this.ofdSP = new System.Windows.Forms.OpenFileDialog();
            this.tcUser = new DevExpress.XtraTab.XtraTabControl();
            this.tpBasic = new DevExpress.XtraTab.XtraTabPage();
            this.tpProfilePicture = new DevExpress.XtraTab.XtraTabPage();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmailId = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbUserImage)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tcUser)).BeginInit();
            this.tcUser.SuspendLayout();
            this.tpBasic.SuspendLayout();
            this.tpProfilePicture.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer3);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            // 
            // splitContainer3
            // 
            resources.ApplyResources(this.splitContainer3, "splitContainer3");
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            resources.ApplyResources(this.splitContainer3.Panel1, "splitContainer3.Panel1");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pcbUserImage);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // pcbUserImage
            // 
            resources.ApplyResources(this.pcbUserImage, "pcbUserImage");
            this.pcbUserImage.Name = "pcbUserImage";
            this.pcbUserImage.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.lblImagePath);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnLoad);
            this.groupBox4.Controls.Add(this.lblRemPicture);
            this.groupBox4.Controls.Add(this.btnRemove);
            this.groupBox4.Controls.Add(this.lblLoadPicture);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // btnLoad
            // 
            resources.ApplyResources(this.btnLoad, "btnLoad");
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // lblRemPicture
            // 
            resources.ApplyResources(this.lblRemPicture, "lblRemPicture");
            this.lblRemPicture.Name = "lblRemPicture";
            this.lblRemPicture.TabStop = true;
            this.lblRemPicture.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblRemPicture_LinkClicked);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.UseWaitCursor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lblLoadPicture
            // 
            resources.ApplyResources(this.lblLoadPicture, "lblLoadPicture");
            this.lblLoadPicture.Name = "lblLoadPicture";
            this.lblLoadPicture.TabStop = true;
            this.lblLoadPicture.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLoadPicture_LinkClicked);
            // 
            // lblImagePath
            // 
            resources.ApplyResources(this.lblImagePath, "lblImagePath");
            this.lblImagePath.Name = "lblImagePath";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblEmail);
            this.groupBox3.Controls.Add(this.txtEmailId);
            this.groupBox3.Controls.Add(this.lblUsername);
            this.groupBox3.Controls.Add(this.lnlAdvanceSetting);
            this.groupBox3.Controls.Add(this.btnSearch);
            this.groupBox3.Controls.Add(this.txtusername);
            this.groupBox3.Controls.Add(this.lblDiscipline);
            this.groupBox3.Controls.Add(this.lblLoginName);
            this.groupBox3.Controls.Add(this.lblOrigin);
            this.groupBox3.Controls.Add(this.txtlginname);
            this.groupBox3.Controls.Add(this.cboorigin);
            this.groupBox3.Controls.Add(this.lblDesg);
            this.groupBox3.Controls.Add(this.txtdiscipline);
            this.groupBox3.Controls.Add(this.txtDesg);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // lblUsername
            // 
            resources.ApplyResources(this.lblUsername, "lblUsername");
            this.lblUsername.Name = "lblUsername";
            // 
            // lnlAdvanceSetting
            // 
            resources.ApplyResources(this.lnlAdvanceSetting, "lnlAdvanceSetting");
            this.lnlAdvanceSetting.Name = "lnlAdvanceSetting";
            this.lnlAdvanceSetting.TabStop = true;
            this.lnlAdvanceSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlAdvanceSetting_LinkClicked);
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtusername
            // 
            resources.ApplyResources(this.txtusername, "txtusername");
            this.txtusername.Name = "txtusername";
            // 
            // lblDiscipline
            // 
            resources.ApplyResources(this.lblDiscipline, "lblDiscipline");
            this.lblDiscipline.Name = "lblDiscipline";
            // 
            // lblLoginName
            // 
            resources.ApplyResources(this.lblLoginName, "lblLoginName");
            this.lblLoginName.Name = "lblLoginName";
            // 
            // lblOrigin
            // 
            resources.ApplyResources(this.lblOrigin, "lblOrigin");
            this.lblOrigin.Name = "lblOrigin";
            // 
            // txtlginname
            // 
            this.txtlginname.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.txtlginname, "txtlginname");
            this.txtlginname.Name = "txtlginname";
            this.txtlginname.TextChanged += new System.EventHandler(this.txtlginname_TextChanged);
            // 
            // cboorigin
            // 
            this.cboorigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboorigin.FormattingEnabled = true;
            resources.ApplyResources(this.cboorigin, "cboorigin");
            this.cboorigin.Name = "cboorigin";
            this.cboorigin.SelectedIndexChanged += new System.EventHandler(this.cboorigin_SelectedIndexChanged);
            // 
            // lblDesg
            // 
            resources.ApplyResources(this.lblDesg, "lblDesg");
            this.lblDesg.Name = "lblDesg";
            // 
            // txtdiscipline
            // 
            resources.ApplyResources(this.txtdiscipline, "txtdiscipline");
            this.txtdiscipline.Name = "txtdiscipline";
            this.txtdiscipline.ReadOnly = true;
            // 
            // txtDesg
            // 
            resources.ApplyResources(this.txtDesg, "txtDesg");
            this.txtDesg.Name = "txtDesg";
            this.txtDesg.TextChanged += new System.EventHandler(this.txtDesg_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnAssignRoles);
            this.groupBox2.Controls.Add(this.btnAddnwGroup);
            this.groupBox2.Controls.Add(this.btnAssignProject);
            this.groupBox2.Controls.Add(this.btnpwd);
            this.groupBox2.Controls.Add(this.btnAssignPlant);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnAssignRoles
            // 
            resources.ApplyResources(this.btnAssignRoles, "btnAssignRoles");
            this.btnAssignRoles.Name = "btnAssignRoles";
            this.ttBasicDetails.SetToolTip(this.btnAssignRoles, resources.GetString("btnAssignRoles.ToolTip"));
            this.btnAssignRoles.UseVisualStyleBackColor = true;
            this.btnAssignRoles.Click += new System.EventHandler(this.btnAssignRoles_Click);
            // 
            // btnAddnwGroup
            // 
            resources.ApplyResources(this.btnAddnwGroup, "btnAddnwGroup");
            this.btnAddnwGroup.Name = "btnAddnwGroup";
            this.ttBasicDetails.SetToolTip(this.btnAddnwGroup, resources.GetString("btnAddnwGroup.ToolTip"));
            this.btnAddnwGroup.UseVisualStyleBackColor = true;
            this.btnAddnwGroup.Click += new System.EventHandler(this.btnAddnwGroup_Click);
            // 
            // btnAssignProject
            // 
            resources.ApplyResources(this.btnAssignProject, "btnAssignProject");
            this.btnAssignProject.Name = "btnAssignProject";
            this.ttBasicDetails.SetToolTip(this.btnAssignProject, resources.GetString("btnAssignProject.ToolTip"));
            this.btnAssignProject.UseVisualStyleBackColor = true;
            this.btnAssignProject.Click += new System.EventHandler(this.btnAssignProject_Click);
            // 
            // btnpwd
            // 
            resources.ApplyResources(this.btnpwd, "btnpwd");
            this.btnpwd.Name = "btnpwd";
            this.ttBasicDetails.SetToolTip(this.btnpwd, resources.GetString("btnpwd.ToolTip"));
            this.btnpwd.UseVisualStyleBackColor = true;
            this.btnpwd.Click += new System.EventHandler(this.btnpwd_Click);
            // 
            // btnAssignPlant
            // 
            resources.ApplyResources(this.btnAssignPlant, "btnAssignPlant");
            this.btnAssignPlant.Name = "btnAssignPlant";
            this.ttBasicDetails.SetToolTip(this.btnAssignPlant, resources.GetString("btnAssignPlant.ToolTip"));
            this.btnAssignPlant.UseVisualStyleBackColor = true;
            this.btnAssignPlant.Click += new System.EventHandler(this.btnAssignPlant_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnCustom);
            this.panel4.Controls.Add(this.splitContainer1);
            this.panel4.Controls.Add(this.btnCancel);
            this.panel4.Controls.Add(this.btnOk);
            this.panel4.Controls.Add(this.btnAdvanced);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // btnCustom
            // 
            resources.ApplyResources(this.btnCustom, "btnCustom");
            this.btnCustom.Name = "btnCustom";
            this.btnCustom.UseVisualStyleBackColor = true;
            this.btnCustom.Click += new System.EventHandler(this.btnCustom_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnAdvanced
            // 
            resources.ApplyResources(this.btnAdvanced, "btnAdvanced");
            this.btnAdvanced.Name = "btnAdvanced";
            this.ttBasicDetails.SetToolTip(this.btnAdvanced, resources.GetString("btnAdvanced.ToolTip"));
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += new System.EventHandler(this.button1_Click);
            // 
            // tcUser
            // 
            resources.ApplyResources(this.tcUser, "tcUser");
            this.tcUser.Name = "tcUser";
            this.tcUser.SelectedTabPage = this.tpBasic;
            this.tcUser.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpBasic,
            this.tpProfilePicture});
            // 
            // tpBasic
            // 
            this.tpBasic.Controls.Add(this.groupBox3);
            this.tpBasic.Controls.Add(this.groupBox2);
            this.tpBasic.Name = "tpBasic";
            resources.ApplyResources(this.tpBasic, "tpBasic");
            // 
            // tpProfilePicture
            // 
            this.tpProfilePicture.Controls.Add(this.groupBox1);
            this.tpProfilePicture.Controls.Add(this.panel1);
            this.tpProfilePicture.Name = "tpProfilePicture";
            resources.ApplyResources(this.tpProfilePicture, "tpProfilePicture");
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // txtEmailId
            // 
            resources.ApplyResources(this.txtEmailId, "txtEmailId");
            this.txtEmailId.Name = "txtEmailId";
            // 
            // frmBasicDetails
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tcUser);
            this.Controls.Add(this.panel4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBasicDetails";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmBasicDetails_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbUserImage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tcUser)).EndInit();
            this.tcUser.ResumeLayout(false);
            this.tpBasic.ResumeLayout(false);
            this.tpProfilePicture.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Origin codes as stored in ORIGIN_CODE and bound as the combo's value: customer,
        /// internal, other unit and vendor.
        /// </summary>
        private static class Origin
        {
            public const string Customer = "C";
            public const string Internal = "I";
            public const string OtherUnit = "O";
            public const string Vendor = "V";
        }
    }
}

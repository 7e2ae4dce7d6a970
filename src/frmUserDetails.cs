/*
 * Edits the stored profile and access settings of one user login in a Windows Forms dialog. A
 * constructor takes the shared Tools object and, for an existing user, the login name. The Load
 * handler reads the system switches and a snapshot of all users (GetUserDetails), the currency
 * symbol and the user's USER_MSTR row (FillDetailsofUsers) into the controls, then decides whether
 * saving is allowed. Saving (button5_Click) validates mobile, country code, email and signature on
 * screen; fUserUpdation then runs the disable workflow check, the date and initial checks and one
 * UPDATE of USER_MSTR built from the controls and from the 0/1 fields that CheckBoxInsertion sets.
 * CheckDefaultServer runs on every close and refuses it when the stored default is NULL or none is
 * shown, the user has authentication details and iDefaultServerExists is -1; control Tag
 * properties carry database ids (signature file, server, calendar) while Text carries what the
 * user sees.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using WSecurity;
using Shared;
using Services;
using System.Text.RegularExpressions;
using Nucleus_GateWay;
using System.Management;
using DataTable = System.Data.DataTable;

namespace Utilities
{
  /// <summary>
  /// This Form is used to Assign User Properties.
  /// </summary>

  public class frmUserDetails : System.Windows.Forms.Form
  {
    /// <summary>
    /// Shared context passed by reference into each constructor; every query, message lookup, error
    /// log and session value in this form goes through it.
    /// </summary>
    private Shared.Tools oTools;
    /// <summary>
    /// Created only at the end of a save, to bump the USER_MASTER cache version.
    /// </summary>
    private CacheManager oCacheManager;

    private System.Windows.Forms.GroupBox groupBox12;
    private System.Windows.Forms.Button btnChkoutpath;
    private System.Windows.Forms.Button btnSF;
    private System.Windows.Forms.LinkLabel llblShowSignature;
    /// <summary>
    /// Read-only cost display, filled at load from the latest USER_COST_DETAILS row and refreshed
    /// through GetCostDetails after the cost dialog closes.
    /// </summary>
    private NumericUpDown nudCost;
    private System.Windows.Forms.Label lblSSF;
    /// <summary>
    /// Signature box: Text holds either a newly chosen file path or the placeholder '&lt;Signature
    /// file attached&gt;', while Tag holds the stored signature file id, with empty or 0 meaning no
    /// stored signature.
    /// </summary>
    private System.Windows.Forms.TextBox txtSP;
    private System.Windows.Forms.Label lblEmail;
    private System.Windows.Forms.Label lblDCP;
    private System.Windows.Forms.TextBox txtEmailId;
    private System.Windows.Forms.TextBox txtmobile;
    private System.Windows.Forms.Label lblCostperHr;
    private System.Windows.Forms.TextBox txtCheckoutpath;
    private System.Windows.Forms.TextBox txtphone;
    private System.Windows.Forms.Label lblFax;
    private System.Windows.Forms.Label lblcity;
    private System.Windows.Forms.Label lblphone;
    private System.Windows.Forms.TextBox txtcity;
    private System.Windows.Forms.TextBox txtfax;
    private Label lblmobile;
    private TextBox txtpin;
    private Label lblpin;
    private GroupBox groupBox11;
    private GroupBox groupBox14;
    private TextBox txtMessagetoPopup;
    private Label lblMtoP;
    private TextBox txtAdd1;
    private TextBox txtAdd4;
    private TextBox txtStaffCode;
    private CheckBox chkShowmessage;
    private Label lblStaffcode;
    private CheckBox chkDenyExternal;
    private DateTimePicker dtpvalidTo;
    private Label lblValidFrom;
    /// <summary>
    /// Its CheckStateChanged handler is detached during loading and attached again only after the
    /// user row loads, so restoring the saved state does not run the mobile conflict checks.
    /// </summary>
    private CheckBox chkDisableUser;
    private Label lblValidto;
    private CheckBox chkVIPUser;
    private DateTimePicker dtpValidFrom;
    private TextBox txtAdd2;
    private TextBox txtAdd3;
    private Label lblAddress;
    private Button btncncl;
    /// <summary>
    /// Save button, enabled at load only through the super right or a positive CSecurity check, and
    /// never in info-only mode.
    /// </summary>
    private Button button5;
    private GroupBox groupBox2;
    private GroupBox groupBox1;
    private OpenFileDialog ofdSP;
    private FolderBrowserDialog fbdDefaultCP;
    /// <summary>
    /// Public login name set by the caller; the disable checks in fUserUpdation read and update
    /// USER_MSTR by this value, while every other statement in the form uses suser.
    /// </summary>
    public String sLoginName = String.Empty;
    /// <summary>
    /// When true, the email label gets an asterisk, and a save needs a non-empty email that no
    /// other enabled, non-deleted login uses.
    /// </summary>
    public bool bEmailMandatory = false;
    /// <summary>
    /// Works both ways: FillDetailsofUsers shows this value in the email box instead of the
    /// EXT_MAIL_ID column, and a save writes the box text back here for the caller.
    /// </summary>
    public string sEmailId = String.Empty;
    /// <summary>
    /// Set true at the start of any save attempt and false on cancel, for the caller to read after
    /// the dialog closes.
    /// </summary>
    public bool bOkClicked = false;
    /// <summary>
    /// True once the stamp password dialog was confirmed; only then does the save add
    /// STAMP_PASSWORD, taken from sStampPwd, to the update.
    /// </summary>
    private bool bPwdChange = false;
    private string sStampPwd = String.Empty;
    /// <summary>
    /// Set by the four-argument constructor; Load then disables both setting groups and skips the
    /// save-right check, so the save button stays off.
    /// </summary>
    private bool bIsUserInfoOnly = false;
    /// <summary>
    /// True when the loaded email was empty; together with bMailto it makes the save clear
    /// EXT_MAIL_PENDING on this user's mail recipient rows.
    /// </summary>
    private bool bMail = false;
    /// <summary>
    /// Set during a save when a non-empty email passes the pattern check.
    /// </summary>
    private bool bMailto = false;
    /// <summary>
    /// Login name of the user being edited. It is empty when the form was opened to create a user;
    /// then FillDetailsofUsers loads nothing and the save builds no USER_MSTR update.
    /// </summary>
    private String suser = String.Empty;
    /// <summary>
    /// Shows the display name passed to the constructor.
    /// </summary>
    private Label label1;
    /// <summary>
    /// USER_NAME from the loaded row, passed on to the stamp password dialog.
    /// </summary>
    private String sUserName = String.Empty;

    private Button btnPathClear;
    private CheckBox chkProjectSecurity;
    private Label lblInitial;
    private TextBox txtInitial;
    private CheckBox chkProjectIndependentDocs;
    private LinkLabel llblWindowsAuthenticationSettings;
    private Button btnDfltserver;
    private TextBox txtServer;

    private Button btnServerclear;
    /// <summary>
    /// Mirror of the personal-folder-only box set by CheckBoxInsertion; the update reads the box
    /// itself.
    /// </summary>
    private int iShowPersonalFolderOnly = 0;
    /// <summary>
    /// 0 or 1 copy of chkDefSrvrOnly written to LOG_ON_DEF_SVR_ONLY; CheckBoxInsertion overwrites
    /// any value set during loading.
    /// </summary>
    private int iDefaultServerOnly = 0;
    /// <summary>
    /// When 1, Load enables the save button without asking CSecurity.
    /// </summary>
    private int iSuperRight = 0;
    private Label NtfyCalendar;
    private Button btnNtfyCalendar;
    private TextBox txtNotifyCalendar;
    private TextBox txtNationality;
    private Label lblNationality;
    private CheckBox chkShowPersonalFolderOnly;
    private CheckBox chkDefSrvrOnly;
    private bool bIsUserDisabled = false;
    /// <summary>
    /// Set to 1 once a default server is known (loaded, or written by SetDefaultServer) and to -1
    /// after clearing. CheckDefaultServer blocks closing while it is -1 and the user has
    /// authentication details.
    /// </summary>
    private int iDefaultServerExists = -1;
    private DateTimePicker dtpWithvalidFrom;
    private Label lblWithAffectFrom;
    private LinkLabel lnkEmailSign;
    private Button btnStampPwd;
    private Button btnRemoveCalender;
    /// <summary>
    /// Filled once by GetUserDetails. Table 0 holds the login-by-email and login-by-mobile
    /// switches, table 1 every user's login, name, email, combined mobile and disabled flag, and
    /// table 2 the SMS switch. Later duplicate checks search this load-time snapshot instead of
    /// querying again.
    /// </summary>
    private DataSet oDsUserDetails = new DataSet();
    /// <summary>
    /// Meeting search schema and criteria, filled while checking whether the user can be disabled.
    /// </summary>
    private DataSet oDsInput = new DataSet();
    /// <summary>
    /// Workflow stage assignments of the user, fetched before disabling.
    /// </summary>
    private DataSet oDsUserWiseStageDtls = new DataSet();
    /// <summary>
    /// System switches read by GetUserDetails. A value of 1 turns on the matching duplicate checks
    /// for email, mobile and SMS; they stay 0 when the configuration row is missing.
    /// </summary>
    private int iAllowLoginWithEmailId = 0;
    private int iAllowLoginWithMobile = 0;
    private int iAllowSMS = 0;
    private CheckBox chkShowWS;
    private CheckBox chkShowEnterprise;
    private System.Windows.Forms.GroupBox groupBox5;
    private System.Windows.Forms.GroupBox groupBox4;
    private CheckBox chkShowBOMSearch;
    private CheckBox chkShowTransmittal;
    private CheckBox chkShowPartSearch;
    private CheckBox chkShowDocSearch;
    private CheckBox chkShowCustReport;
    private CheckBox chkShowDashboard;
    private Label lblDS;
    private System.Windows.Forms.GroupBox groupBox3;
    private CheckBox chkShowGenealogy;
    private CheckBox chkShowUtilities;
    private CheckBox chkShowControlPannel;
    private CheckBox chkShowPF;
    private Label lblCreatedOn;
    private Label lblCreatedBy;
    private TextBox txtCreatedBy;
    private TextBox txtCreatedOn;
    /// <summary>
    /// 0 or 1 copies of the checkboxes, filled by CheckBoxInsertion at the start of fUserUpdation
    /// and written straight into the USER_MSTR update.
    /// </summary>
    public int iuserdisable = 0;
    public int idenyExtMail = 0;
    public int idenySMS = 0;
    public int iDenyExtURL = 0;
    public int iPOPMess = 0;
    public int ivipUser = 0;
    public int iEnableProjSec = 0;
    public int iProjIndepDoc = 0;
    private Label label2;
    private CheckBox chkDenyExtUrl;
    private CheckBox chkDenySMS;
    private TextBox txtCountryCode;
    private LinkLabel lnkDetails;
    private IContainer components = null;
    #region To Create User
    /// <summary>
    /// Create mode: suser stays empty, so loading shows blank fields and the save builds no
    /// USER_MSTR update.
    /// </summary>
    public frmUserDetails(ref Shared.Tools roTools)
    {
      InitializeComponent();
      oTools = roTools;
    }
    #endregion

    #region To View/Update User Details
    /// <summary>
    /// Opens an existing user. The login and label are taken only when both strings are non-empty;
    /// otherwise the form behaves as in create mode.
    /// </summary>
    public frmUserDetails(ref Shared.Tools roTools, ref String sUsr, ref String sUsrName)
    {
      InitializeComponent();
      oTools = roTools;
      if (sUsr != "" && sUsrName != "")
      {
        suser = sUsr;
        label1.Text = (sUsrName.ToString());
      }
    }
    #endregion

    #region To Check whether user F1 Security / enabled the support settings
    /// <summary>
    /// Like the view constructor, but it takes the values without checking them and sets
    /// bIsUserInfoOnly, which leaves both setting groups and the save button disabled.
    /// </summary>
    public frmUserDetails(ref Shared.Tools roTools, ref String sUsr, ref String sUsrName, bool bIsUserInfo)
    {
      InitializeComponent();
      oTools = roTools;
      suser = sUsr;
      label1.Text = (sUsrName.ToString());
      bIsUserInfoOnly = bIsUserInfo;
    }
    #endregion

    #region Button Click Events
    /// <summary>
    /// Cancelling clears bOkClicked and runs the default-server guard first; when the guard returns
    /// -1 its warning has been shown and the form stays open. Close then raises FormClosing, which
    /// runs the same guard a second time.
    /// </summary>
    private void btncncl_Click(object sender, System.EventArgs e)
    {
      int iRet = -1;
      try
      {
        bOkClicked = false;
        iRet = CheckDefaultServer();
        if (iRet == -1)
        {
          return;
        }
        this.Close();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.ToString(), "", this.Name, "Masters");
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Accepts a signature image only if it is at most 30 KB and at most 230 by 50 pixels. The size
    /// is counted in whole kilobytes by integer division, so a 30,900 byte file counts as 30 and
    /// passes, while a 31,744 byte file counts as 31 and is rejected. Only the path is stored here;
    /// the upload happens on save.
    /// </summary>
    private void btnSF_Click(object sender, System.EventArgs e)
    {
      System.Drawing.Image image = null;
      try
      {
        int iWidth = 0, iHeight = 0;
        ofdSP.CheckFileExists = true;
        ofdSP.CheckPathExists = true;
        ofdSP.Multiselect = false;

        if (ofdSP.ShowDialog() != DialogResult.Cancel)
        {
          // Opened only to read the length, and closed at once.
          FileStream Filestream = new FileStream(ofdSP.FileName, FileMode.Open);
          long l_Size = Filestream.Length;
          Filestream.Close();

          // A file that cannot be loaded as an image gets the same size message and ends the
          // handler.
          try { image = System.Drawing.Image.FromFile(ofdSP.FileName); }
          catch (Exception) { MessageBox.Show(WMsg.MsgManager.GetMessage("M_2759"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
          iWidth = image.Width;
          iHeight = image.Height;
          // Disposed right after the dimensions are read, because an image loaded with FromFile
          // keeps its file locked until disposed.
          image.Dispose();

          if ((l_Size / 1024) <= 30 && iWidth <= 230 && iHeight <= 50)
          {
            // Enables the view link even though the new file has no stored id yet; the link
            // handler opens a file only when Tag holds a non-zero id.
            txtSP.Text = ofdSP.FileName;
            llblShowSignature.Enabled = true;
          }
          else
            MessageBox.Show(WMsg.MsgManager.GetMessage("M_2759"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "btnSF_Click", this.Name, "Masters");
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// To Find/add default server
    /// </summary>
    ///   
    private void btnDfltserver_Click(object sender, System.EventArgs e)
    {

      int iRet = -1;

      DataSet dsServers = new DataSet();


      string sError = string.Empty;
      try
      {
        Search.CommomSearch oCommomSearch = new Search.CommomSearch(ref oTools);

        // With no server chosen (empty text, or a missing or blank Tag) the search lists all
        // servers. Otherwise the current id from Tag is passed, and a Tag that is not a number
        // makes Int32.Parse throw into the catch.
        if (txtServer.Text.Trim() == string.Empty || txtServer.Tag == null || txtServer.Tag.ToString().Trim() == string.Empty)
        {
          iRet = oCommomSearch.Get_Servers(ref dsServers, this, ref sError);

          if (iRet == -1)
          {
            MessageBox.Show(WMsg.MsgManager.GetMessage("M_4294"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          else if (iRet == 1)
          {
            if (dsServers != null && dsServers.Tables.Count > 0 && dsServers.Tables[0].Rows.Count > 0)
            {
              // Tag keeps SERVER_ID for the update and Text keeps SERVER_DESC for display; only
              // the first returned row is used.
              txtServer.Tag = dsServers.Tables[0].Rows[0]["SERVER_ID"].ToString().Trim();
              txtServer.Text = dsServers.Tables[0].Rows[0]["SERVER_DESC"].ToString().Trim();
              // Picking a server enables the server-only option; txtServer_TextChanged also does
              // this whenever the text becomes non-empty.
              chkDefSrvrOnly.Enabled = true;
            }
          }
        }
        else
        {
          Int32 iServerId = Int32.Parse(txtServer.Tag.ToString());
          iRet = oCommomSearch.Get_Servers(ref dsServers, this, iServerId, ref sError);

          if (iRet == -1)
          {
            MessageBox.Show(WMsg.MsgManager.GetMessage("M_4294"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          else if (iRet == 1)
          {
            if (dsServers != null && dsServers.Tables.Count > 0 && dsServers.Tables[0].Rows.Count > 0)
            {
              txtServer.Tag = dsServers.Tables[0].Rows[0]["SERVER_ID"].ToString().Trim();
              txtServer.Text = dsServers.Tables[0].Rows[0]["SERVER_DESC"].ToString().Trim();
            }
          }
        }
        iRet = 1;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
        }
        catch
        {
        }
      }
    }


    /// <summary>
    /// To clear the default server
    /// </summary>
    ///   
    private void btnServerclear_Click(object sender, System.EventArgs e)
    {
      // Clearing resets iDefaultServerExists to -1, so for a user with authentication details the
      // close guard will warn until a server is chosen again. Unticking the server-only box stops
      // LOG_ON_DEF_SVR_ONLY from being saved as 1 without a server.
      txtServer.Text = string.Empty;
      txtServer.Tag = null;
      iDefaultServerExists = -1;
      chkDefSrvrOnly.Checked = false;
    }
    #endregion
    #region Function For Loading The Form
    /// <summary>
    /// Runs once when the form is shown, in this order: email label, user snapshot, styling and
    /// localisation, currency label, then the user row. Only after the row loads does it decide the
    /// save right, apply the one-server default, translate the UI and reattach the disable handler.
    /// Any exception is shown and logged, and the cursor is reset at the end either way.
    /// </summary>
    private void frmUserDetails_Load(object sender, System.EventArgs e)
    {
      DataTable oDtToCompare = new DataTable();
      int iRetValue = -1;
      try
      {
        if (bEmailMandatory)
          lblEmail.Text = "Email Id:*";
        else
          lblEmail.Text = "Email Id:";

        // Detached so that restoring chkDisableUser from the stored row cannot run the mobile
        // conflict checks and tick the box again.
        chkDisableUser.CheckStateChanged -= new EventHandler(this.chkDisableUser_CheckStateChanged);

        // Must run before FillDetailsofUsers and before any save, because the duplicate checks and
        // the disable handler read oDsUserDetails and the allow flags it fills.
        GetUserDetails();
        CWEIManager cweiManager = null;
        object oMdiForm = null;
        string sError = string.Empty;
        Cursor.Current = Cursors.WaitCursor;
        WidowsXP.XPVisualize(this);
        oTools.Localize(this, Enumerators.FormID.FRM_USER_DETAILS);
        int iRet = -1;
        string sAuthInfo = String.Empty;
        // Unticked here so that FillDetailsofUsers ticks only the pickers whose column holds a
        // date.
        dtpValidFrom.Checked = false;
        dtpvalidTo.Checked = false;
        dtpWithvalidFrom.Checked = false;

        //To get currency Symbol 

        iRet = fCurrencySymbol();
        // The user row is not loaded yet, so the text is still empty and the option is disabled on
        // every opening; filling txtServer later raises TextChanged, which enables it again when a
        // server name arrives.
        if (txtServer.Text.Equals(string.Empty))
        {
          chkDefSrvrOnly.Enabled = false;
        }
        if (bIsUserInfoOnly)
        {
          groupBox11.Enabled = false;
          groupBox12.Enabled = false;
        }
        // A failed currency lookup stops the load here: the user row is not read, the save button
        // is left as it is and the disable handler stays detached.
        if (iRet == -1)
        {
          MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1032"), Enumerators.MessageID.MSG_1100351, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else
        {
          iRet = FillDetailsofUsers(ref sAuthInfo);
          if (iRet == 1)
          {
            // Save starts disabled, and info-only mode leaves it that way.
            button5.Enabled = false;
            if (!bIsUserInfoOnly)
            {
              WSecurity.Tools wtoolsvar = new WSecurity.Tools(ref oTools);
              if (iSuperRight == 1)
              {
                button5.Enabled = true;
              }
              else
              {
                int iRet1 = 0;
                WSecurity.CSecurity cs = new CSecurity(ref oTools);
                // The save button is enabled only when this security check returns true; the
                // arguments are passed as they stand.
                if (cs.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.MAINTAIN_USER, 88, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.SECURITY_ADMINISTRATOR, ref sError))
                  iRet1 = 1;
                if (iRet1 == 1)
                {
                  button5.Enabled = true;
                }
                else
                {
                  button5.Enabled = false;
                }
              }
            }

            // When authentication details exist for this user, SetDefaultServer may store the only
            // server as the default before the close guard is ever consulted.
            iRetValue = CheckUserAuthentication();
            if (iRetValue != -1)
            {
              SetDefaultServer();
            }
            #region To Localize Form
            //To Localize header
            Localise();
            #endregion
            cweiManager = new CWEIManager(ref oTools);
            oMdiForm = this;
            // The initialisation result is ignored.
            if (cweiManager.Initialise("Utilities.dll", (this.GetType().Name), ref oMdiForm, ref sError) == 1) { }
            // Reattached only on this successful path, so after a failed load, ticking or
            // unticking the disable box runs no checks.
            chkDisableUser.CheckStateChanged += new EventHandler(this.chkDisableUser_CheckStateChanged);
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "frmUserDetails_Load", this.Name, "Masters");
        }
        catch
        {
        }
      }
      Cursor.Current = Cursors.Default;
    }
    #endregion

    #region To Show The Signature ofthe User
    /// <summary>
    /// Opens the stored signature through DocumentTools by the id in txtSP.Tag. Nothing happens for
    /// an empty or 0 Tag, which includes a newly chosen file that has not been saved yet.
    /// </summary>
    private void llblShowSignature_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      int iRet = -1;
      string sMessage = "";
      int iSignFileID = 0;
      DocumentTools DT = new DocumentTools(ref oTools);
      try
      {
        if (txtSP.Tag != null && txtSP.Tag.ToString().Trim() != "" && Convert.ToInt32(txtSP.Tag.ToString()) != 0)
        {
          iSignFileID = Convert.ToInt32(txtSP.Tag);
          iRet = DT.View_File(iSignFileID, ref sMessage);
          if (iRet != 1)
            MessageBox.Show(oTools.GetMessage(sMessage.ToString(), Enumerators.MessageID.MSG_1100352, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "llblShowSignature_LinkClicked", this.Name, "Masters");
        }
        catch
        {
        }
      }
      oTools.Msg();
      Cursor.Current = Cursors.Default;
    }
    #endregion

    /// <summary>
    /// Authentication settings can be opened only once a server is shown. After the dialog closes
    /// the details are read again, so a newly added authentication record can trigger
    /// SetDefaultServer.
    /// </summary>
    private void llblWindowsAuthenticationSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      String[] sQry = new String[1];
      String[] sQry1 = new String[1];
      String sErr = String.Empty;
      int iRet = -1;
      int iRetVal2 = -1;
      int iRetValue = -1;
      DataSet ds = new DataSet();
      try
      {
        if (!txtServer.Text.ToString().Equals(string.Empty))
        {
          frmAuthenticationSettings frmAuthenticationSettings = new frmAuthenticationSettings(ref oTools, suser);
          frmAuthenticationSettings.ShowDialog();
          iRetVal2 = CheckUserAuthentication();
          if (iRetVal2 != -1)
          {
            SetDefaultServer();
          }
        }
        else if (txtServer.Text.ToString().Equals(string.Empty))
        {
          MessageBox.Show(WMsg.MsgManager.GetMessage("M_17199"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "llblWindowsAuthenticationSettings_LinkClicked", this.Name, "Masters");
        }
        catch
        {
        }
      }
    }


    /// <summary>
    /// Acts only while no server is shown. If exactly one server exists, it writes that SERVER_ID
    /// as the user's DEFAULT_SERVER_ID straight to USER_MSTR and sets iDefaultServerExists to 1,
    /// without filling txtServer. With several servers it sets the flag to -1, so the close guard
    /// insists on a choice; with none it changes nothing.
    /// </summary>
    private void SetDefaultServer()
    {
      String[] sQry = new String[1];
      String[] sQry1 = new String[1];
      String sErr = String.Empty;
      int iRet = -1;
      int iRetValue = -1;
      int iServerID = 0;
      DataSet ds = new DataSet();

      try
      {

        if (txtServer.Text.ToString().Equals(string.Empty))
        {
          oTools.GetServerList(ref ds, ref sErr);

          if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
          {
            if (ds.Tables[0].Rows.Count == 1)
            {
              // A SERVER_ID that does not parse leaves iServerID at 0, and 0 is then written.
              Int32.TryParse(ds.Tables[0].Rows[0]["SERVER_ID"].ToString(), out iServerID);
              sQry[0] = " UPDATE USER_MSTR SET DEFAULT_SERVER_ID = " + iServerID.ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(suser) + "'";
              iRet = oTools.ExecuteSQL(oTools.Native, sQry, ref sQry, ref sErr);
              if (iRet != -1)
              {
                iDefaultServerExists = 1;
              }
            }
            else
            {
              iDefaultServerExists = -1;
            }
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.ToString(), "", this.Name, "Masters");
        }
        catch
        {
        }
      }
    }


    /// <summary>
    /// Returns 1 when USER_AUTHENTICATION_DETAILS has at least one row for the user. It returns -1
    /// when there is none, when the query fails or on an exception, after showing and logging it.
    /// </summary>
    private int CheckUserAuthentication()
    {
      string[] sQry = new string[1];
      string sErr = string.Empty;
      DataSet ds = new DataSet();
      int iRetVal = -1;
      try
      {
        sQry[0] = "*, SELECT *FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME = N'" + oTools.CompileSQL(suser) + "'";
        iRetVal = oTools.GetData(oTools.Native, sQry, ref ds, ref sErr);
        if (iRetVal != -1)
        {
          if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
          {
            return 1;
          }
        }
        return -1;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.ToString(), "", this.Name, "Masters");
        }
        catch
        {
        }
        return -1;
      }
    }


    /// <summary>
    /// To check whether default server for user exist even after removed all the existing servers
    /// </summary>
    /// <returns></returns>
    private int CheckDefaultServer()
    {
      string[] sQry = new string[1];
      string sErr = string.Empty;
      DataSet ds = new DataSet();
      int iRetVal = -1;
      int iVal = -1;
      try
      {

        // Reads the stored DEFAULT_SERVER_ID. Authentication details are checked only when it is
        // NULL, or when it is set but nothing is shown in txtServer.
        sQry[0] = "*, SELECT DEFAULT_SERVER_ID FROM USER_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(suser) + "'";
        iRetVal = oTools.GetData(oTools.Native, sQry, ref ds, ref sErr);
        if (iRetVal != -1)
        {
          if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
          {
            if (ds.Tables[0].Rows[0]["DEFAULT_SERVER_ID"] == DBNull.Value)
            {
              iVal = CheckUserAuthentication();
            }
            else
            {
              if (txtServer.Text.ToString().Equals(string.Empty))
              {
                iVal = CheckUserAuthentication();
              }
            }
            // Blocks with a warning only if authentication details exist and the form knows no
            // default server. For example, a user with an authentication record, a NULL stored
            // server and a cleared server box yields -1, and the close is refused.
            if (iVal != -1)
            {
              if (iDefaultServerExists == -1)    //if the default server was exist once and if removed all the servers in list then it will pop warning.
              {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9026"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return -1;
              }
            }
          }
        }
        // Any other outcome returns 1, including a missing user row or a failed query.
        return 1;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.ToString(), "", this.Name, "Masters");
        }
        catch
        {
        }
        // An exception also returns 1, so an error here never keeps the form open.
        return 1;
      }
    }



    /// <summary>
    /// Function for checking whether the mobile number entered is digit
    /// </summary>
    /// <param name="sValue"></param>
    /// <returns></returns>
    private bool IsDigit(string sValue)
    {
      // Empty input counts as valid. After trimming, each character is tested on its own: blanks
      // and '0' are skipped first, because a ConvertToInt result of 0 is treated as a non-digit,
      // and any other character that converts to 0 makes the result false. So '98 76' passes,
      // inner blank included.
      string sData = string.Empty;
      try
      {
        if (sValue.Length == 0)
          return true;
        sValue = sValue.Trim();
        for (int iCount = 0; iCount < sValue.Length; iCount++)
        {
          sData = sValue.Substring(iCount, 1);
          if (sData.Trim().Length == 0 || sData.Trim().Equals("0"))
          {
            continue;
          }
          else if (oTools.ConvertToInt(sData) == 0)
            return false;
        }

      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.ToString(), "", this.Name, "Masters");
        }
        catch
        {
        }
        // An exception is reported and counts as invalid.
        return false;
      }
      return true;
    }

    #region To Save User Details
    /// <summary>
    /// Save handler: it validates what is on screen, uploads or removes the signature file, then
    /// lets fUserUpdation write USER_MSTR and closes through the default-server guard. Each failed
    /// check shows a message, focuses the field and returns before anything is written.
    /// </summary>
    private void button5_Click(object sender, System.EventArgs e)
    {
      int iRet = -1;
      int iRetValue = -1;
      int iNewSignatureFileID = 0;
      oTools.Msg("Saving class details...");
      Cursor.Current = Cursors.WaitCursor;
      int iSignatureFileID;
      string sErr = "";
     
      try
      {
        // Set before any check, so the caller sees true even when the save is abandoned, unless
        // the user cancels afterwards.
        bOkClicked = true;
        sEmailId = txtEmailId.Text;
        if (bIsUserInfoOnly)
          this.Close();
        // With no login (create mode) the screen checks and the signature handling are skipped.
        if (suser != "")
        {

          // A country code on its own is refused; a mobile number on its own is allowed.
          if (txtmobile.Text.Trim() == "" && txtCountryCode.Text.Trim() != "")
          {
            MessageBox.Show("Please enter a mobile number along with country code.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtmobile.Focus();
            return;
          }
          if (txtmobile.Text.Trim() != "")
          {
            // Commas or semicolons mean a list of numbers, which is refused. A leading '+' or '00'
            // means the country code was typed into the number, so '+4412345' or '004412345' are
            // refused and must be split into '+44' and '12345'.
            if (txtmobile.Text.Trim().Contains(",") || txtmobile.Text.Trim().Contains(";"))
            {
              MessageBox.Show("Please enter a valid single mobile number.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              txtmobile.Focus();
              return;
            }
            else if (txtmobile.Text.Trim().Substring(0, 1).Equals("+") || txtmobile.Text.Trim().StartsWith("00", StringComparison.Ordinal))
            {
              MessageBox.Show("Please enter country code and mobile number separately.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              txtmobile.Focus();
              return;
            }
            if (txtmobile.Text.Trim().Length > 0 && !IsDigit(txtmobile.Text.Trim()))
            {
              MessageBox.Show("Please enter a valid mobile number.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              txtmobile.Focus();
              return;
            }
          }
          string sCountryCode = string.Empty;
          // One leading '+' is dropped before the digit test, so '+44' and '44' are both accepted;
          // the box text itself is stored unchanged.
          if (txtCountryCode.Text.Trim().Length > 0 && txtCountryCode.Text.Trim().Substring(0, 1).Equals("+"))
          {
            sCountryCode = txtCountryCode.Text.Trim().Substring(1);
          }
          else
          {
            sCountryCode = txtCountryCode.Text.Trim();
          }
          if (sCountryCode.Length > 0 && !IsDigit(sCountryCode))
          {
            MessageBox.Show("Please enter a valid country code.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtmobile.Focus();
            return;
          }

          #region Email validation
          // The pattern may match anywhere in the text; the message appears only when no match is
          // found at all.
          if (!oTools.CompileSQL(txtEmailId.Text.Trim()).Equals(""))
          {
            Regex regex = new Regex("\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");  //Compare entered email id with the email address pattern
            Match match = regex.Match(txtEmailId.Text);

            if (!match.Success && !match.Value.Equals(txtEmailId.Text.Trim()))
            {
              MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1845"), Enumerators.MessageID.MSG_1100353, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              txtEmailId.Focus();
              txtEmailId.SelectAll();
              return;
            }
            // txtEmailId is a form control and not null here, so any email that reaches this point
            // sets bMailto.
            if (txtEmailId != null)
            {
              bMailto = true;
            }
          }
          #endregion

          // The uniqueness query ignores disabled rows, deleted rows and this user's own row, and
          // a duplicate gets the same message as a missing email.
          if (bEmailMandatory)
          {
            if (txtEmailId.Text.ToString().Trim() == "")
            {
              MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M6_3725"), Enumerators.MessageID.MSG_1100084, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              txtEmailId.Focus(); return;
            }
            string[] sQuery = new string[1];
            string sError = string.Empty;
            DataSet ods = new DataSet();
            sQuery[0] = string.Format("*, SELECT 1 FROM USER_MSTR WHERE (EXT_MAIL_ID ='" + oTools.CompileSQL(txtEmailId.Text.ToString().Trim()) + "' AND USERDISABLED =0) AND (EXT_MAIL_ID = '" + oTools.CompileSQL(txtEmailId.Text.ToString().Trim()) + "' AND IS_DELETED =0 AND LOGIN_NAME <>'" + oTools.CompileSQL(this.suser) + "')");
            iRetValue = oTools.GetData(oTools.Native, sQuery, ref ods, ref sError);
            if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
            {
              MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M6_3725"), Enumerators.MessageID.MSG_1100084, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              txtEmailId.Focus(); return;
            }

          }

          // An empty box with a stored id means the user cleared the signature (see btnPathClear):
          // the stored file is removed, and Tag is set to 0, which the update writes as
          // SIGN_FILE_ID.
          if (oTools.CompileSQL(txtSP.Text.ToString().Trim()) == "" && txtSP.Tag != null && txtSP.Tag.ToString() != "" && Convert.ToInt32(txtSP.Tag.ToString()) != 0)  //For clearing existing signature
          {
            if (txtSP.Tag.ToString() != "" && Convert.ToInt32(txtSP.Tag.ToString()) != 0)
            {
              DocumentTools DT = new DocumentTools(ref oTools);

              iSignatureFileID = Convert.ToInt32(txtSP.Tag.ToString());
              iRetValue = DT.Remove_File(iSignatureFileID, ref sErr);
              if (iRetValue == -1)
              {
                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
              }
              txtSP.Tag = 0;
            }

          }
          // A real path (not the placeholder) is uploaded first and only then is the old file
          // removed, so a failed upload leaves the stored signature untouched; Tag then holds the
          // new id.
          if (oTools.CompileSQL(txtSP.Text.ToString().Trim()) != "" && !txtSP.Text.ToString().Equals("<Signature file attached>"))
          {
            DocumentTools DT = new DocumentTools(ref oTools);
            string ssourceFilename = txtSP.Text.ToString().Trim();
            iRetValue = DT.Add_File(ref iNewSignatureFileID, ssourceFilename, ref sErr, NucleusEnumerators.Document.DocumentType.DOCUMENT_TYPE_USER_SIGN);
            if (iRetValue == -1)
            {
              MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              return;
            }
            if (txtSP.Tag.ToString() != "" && Convert.ToInt32(txtSP.Tag.ToString()) != 0)
            {
              iSignatureFileID = Convert.ToInt32(txtSP.Tag.ToString());
              iRetValue = DT.Remove_File(iSignatureFileID, ref sErr);
              if (iRetValue == -1)
              {
                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
              }
            }
            txtSP.Tag = iNewSignatureFileID;
          }
        }
        // The close guard runs only after a successful update; if it refuses, the form stays open
        // with the data already saved.
        if (fUserUpdation() == 1)
        {
          iRetValue = CheckDefaultServer();
          if (iRetValue == -1)
          {
            return;
          }
          this.Close();
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "button5_Click", this.Name, "Masters");
        }
        catch
        {
        }
        return;
      }
      // Reached whenever the try block finishes without returning, which covers a successful save
      // and also any fUserUpdation result other than 1. A failure to bump the cache version only
      // shows a message.
      oCacheManager = new CacheManager(ref oTools);
      iRetValue = oCacheManager.UpdateCacheVersion("USER_MASTER", ref sErr);

      if (iRetValue == -1)
      {
        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1020"), Enumerators.MessageID.MSG_1100354, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }
    #endregion

    #region Enable/ Disable Textbox For Showing Message
    /// <summary>
    /// Unticking clears the popup text, so the update stores an empty MESSAGE_TO_POP together with
    /// POP_MSG 0.
    /// </summary>
    private void chkShowmessage_CheckedChanged(object sender, System.EventArgs e)
    {
      if (chkShowmessage.Checked)
      {
        txtMessagetoPopup.ReadOnly = false;
      }
      else
      {
        txtMessagetoPopup.Text = "";
        txtMessagetoPopup.ReadOnly = true;
      }
    }
    #endregion

    #region To Show Default Checkout Checkout path Dialog
    /// <summary>
    /// Wired to btnChkoutpath; copies the chosen folder into the checkout path box, which is saved
    /// as DEFAULT_CHECK_OUT_PATH.
    /// </summary>
    private void button12_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (fbdDefaultCP.ShowDialog() != DialogResult.Cancel)
        {
          txtCheckoutpath.Text = fbdDefaultCP.SelectedPath;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "button12_Click", this.Name, "Masters");
        }
        catch
        {
        }
      }
    }
    #endregion

    #region To Find Duplication of Windows Login Name
    /// <summary>
    /// Counts USER_MSTR rows with the given domain and AD user name. It returns 1 when there are
    /// none and -1 when there are some; a failed query or an empty result raises an exception,
    /// which is logged without a message and returns -1.
    /// </summary>
    private int FindDuplicationOfWindowsLoginName(string sLoginName, string sDominName, ref string sErr)
    {
      System.Data.DataSet ods = null;
      int iRet = -1;
      int iRetValue = -1;
      string[] sQuery = null;
      try
      {
        sQuery = new string[1];
        sQuery[0] = "*," + "SELECT COUNT(*) FROM USER_MSTR WHERE AD_DOMAIN_NAME =N'" + oTools.CompileSQL(sDominName) + "' AND AD_USER_NAME =N'" + oTools.CompileSQL(sLoginName) + "'";
        ods = new System.Data.DataSet();
        iRetValue = oTools.GetData(oTools.Native, sQuery, ref ods, ref sErr);
        //To get Ad User Exist in NUCLEUS Dtabse
        if (iRetValue != 1)
          throw new Exception(sErr);
        if (iRetValue == 1)
        {
          if (ods == null || (ods != null && ods.Tables.Count == 0) || (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count == 0))
            throw new Exception("\u00A0Operation failed to fetch the windows login name and domain name.");
          int iCount = Int32.MinValue;
          Int32.TryParse(ods.Tables[0].Rows[0][0].ToString(), out iCount);
          if (iCount == 0)
            iRet = 1;
          else if (iCount > 0)
            iRet = -1;
        }
        return iRet;
      }
      catch (Exception ex)
      {
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "fUserUpdation", this.Name, "Masters");
        }
        catch
        {
        }
        return iRet;
      }
      finally
      {
        ods = null;
        iRetValue = -1;
        sQuery = null;
      }
    }
    #endregion

    #region To Update the details
    /// <summary>
    /// Writes the edited user to USER_MSTR and returns 1 on success, or -1 when a step fails or is
    /// declined. Failure paths jump to Exit, which drops local references and returns iRetValue.
    /// The steps run in this order: flags from the checkboxes, the disable workflow check, validity
    /// dates, initial uniqueness, login and mobile duplicates, the main UPDATE, then calendar
    /// propagation.
    /// </summary>
    private int fUserUpdation()
    {
      int iRetValue = -1;
      string sDate;
      string sErr = "";
      string Qry = "";
      string Qry2 = "";
      string Qry3 = "";
      string Qry4 = String.Empty;
      string[] sQry = new string[2];
      string[] sQry1 = new string[1];
      string[] sQry2 = new string[1];
      string[] sQry6 = new string[2];
      DataSet ods = new DataSet();
      DataSet ods1 = new DataSet();
      DataSet odsProcessList = new DataSet();
      DataSet odsCostPerHR = new DataSet();
      int iCostPerHR = -1;
      int iCostVal = -1;
      Object o = null;
      int iIsRVPEnable = -1;
      //Get userstage
      Nucleus_GateWay.cUtilities objGateway = null; //Added for getting the workflow obejct details
      Nucleus_GateWay.cWorkBreakdownStructure objGatewayProd = null; //Added for getting the workflow obejct details
      DataSet dsDetails = null;

      string sEMailReason = string.Empty;//For F1 smart assistant
      DataRow drEMailReason;//ForF1 assistant

      try
      {
        // Server date, used for LAST_EDITED_ON.
        sDate = fGetDate();
        // Must run first, because the disable check and the update read the 0/1 fields it sets.
        CheckBoxInsertion();


        #region User Disable-Checking whether user disabled
        // Only a user marked for disabling goes through this block; an already disabled user skips
        // straight to the date checks without the confirmation.
        if (iuserdisable == 1)
        {
          // Reads the status by sLoginName, the caller-set field, not by suser.
          sQry1[0] = "*,SELECT USERDISABLED FROM USER_MSTR WHERE LOGIN_NAME =N'" + oTools.CompileSQL(sLoginName.ToString()).Trim() + "'";
          iRetValue = oTools.GetData(oTools.Native, sQry1, ref ods1, ref sErr);
          if (iRetValue != 1)
          {
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            goto Exit;
          }
          //User disabled Already no need to disable again
          if (Convert.ToInt32(ods1.Tables[0].Rows[0]["USERDISABLED"]) == 1)
            goto SkipDisable;
          else if (MessageBox.Show("Do you want to disable the selected user ? ", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
          {
            // Declining the confirmation aborts the whole save.
            iRetValue = -1;
            goto Exit;
          }

          Nucleus_GateWay.cWorkFlow oGetUserWiseStageInfo = new Nucleus_GateWay.cWorkFlow(ref oTools);
          Nucleus_GateWay.cSearch cSearch = new Nucleus_GateWay.cSearch(ref oTools); //Task921
          // A schema failure is reported, but the criteria rows are still added below.
          if ((int)cSearch.GetSchemaSearch(ref oDsInput, NucleusEnumerators.Search.SearchableObject.MEETING_SEARCH, ref sErr) == -1)
          {
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          //SET INPUT PARAMETERS FOR SEARCH
          DataRow rowMeetingMain = oDsInput.Tables["INPUT_MAIN"].NewRow();
          // Search input: one main row with a page size and page number, and criteria rows tied to
          // it by PROCESS_ID 1 for the login, a user type and two minutes status values; the
          // numbers are passed as they stand.
          rowMeetingMain["ROW_COUNT"] = 1000;
          rowMeetingMain["PROCESS_ID"] = 1;
          rowMeetingMain["PAGE_NUMBER"] = 1;
          oDsInput.Tables["INPUT_MAIN"].Rows.Add(rowMeetingMain);
          //LOGIN NAME
          DataRow rowCriteria1 = oDsInput.Tables["INPUT_CRITERIA_DETAILS"].NewRow();
          rowCriteria1["PROCESS_ID"] = 1;
          rowCriteria1["FIELD_NAME"] = "LOGIN_NAME";
          rowCriteria1["FIELD_VALUE"] = suser;
          oDsInput.Tables["INPUT_CRITERIA_DETAILS"].Rows.Add(rowCriteria1);

          //USER TYPE
          DataRow rowCriteria7 = oDsInput.Tables["INPUT_CRITERIA_DETAILS"].NewRow();
          rowCriteria7["PROCESS_ID"] = 1;
          rowCriteria7["FIELD_NAME"] = "USER_TYPE";
          rowCriteria7["FIELD_VALUE"] = 4;
          oDsInput.Tables["INPUT_CRITERIA_DETAILS"].Rows.Add(rowCriteria7);

          //Minutes status
          DataRow rowCriteria1b = oDsInput.Tables["INPUT_CRITERIA_DETAILS"].NewRow();
          rowCriteria1b["PROCESS_ID"] = 1;
          rowCriteria1b["FIELD_NAME"] = "MINUTES_STATUS";
          rowCriteria1b["FIELD_VALUE"] = 5;
          oDsInput.Tables["INPUT_CRITERIA_DETAILS"].Rows.Add(rowCriteria1b);

          //Minutes status
          DataRow rowCriteria1c = oDsInput.Tables["INPUT_CRITERIA_DETAILS"].NewRow();
          rowCriteria1c["PROCESS_ID"] = 1;
          rowCriteria1c["FIELD_NAME"] = "MINUTES_STATUS";
          rowCriteria1c["FIELD_VALUE"] = 8;
          
          oDsInput.Tables["INPUT_CRITERIA_DETAILS"].Rows.Add(rowCriteria1c);
          oDsInput.AcceptChanges();
          DataRow[] oRowDocuments;
          DataSet dstabResultNoTransfer = new DataSet();
          DataSet ds3 = new DataSet();
          //MEETING SEARCH
          cSearch.ObjectSearch(ref oDsInput, NucleusEnumerators.Search.SearchableObject.MEETING_SEARCH, NucleusEnumerators.Search.SearchResultMode.FORM_LEVEL_SEARCH, "", ref dstabResultNoTransfer, ref sErr);
          if (sErr.Length > 0)
          {
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          // Stage assignments of the user; errors are shown but do not stop the check.
          oGetUserWiseStageInfo.GetUserWiseStageInfo(suser, ref oDsUserWiseStageDtls, ref sErr);
          //To get userstageinformation
          if (sErr.Length > 0)
          {
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          // When either the stage list or the meeting search has rows, the user has workflow ties,
          // which are inspected below; otherwise the else branch disables the user at once.
          if (oDsUserWiseStageDtls != null && oDsUserWiseStageDtls.Tables[0].Rows.Count > 0 || dstabResultNoTransfer.Tables[0].Rows.Count > 0)
          {
            // Active, unprocessed stages where the user is the only approver, or where the
            // approval kind is 1 or 2, block disabling outright with a message.
            oRowDocuments = oDsUserWiseStageDtls.Tables[0].Select("IS_ACTIVE =1 AND RESOURCE_STATUS =0 AND((APPROVAL_OF_STAGE=0 AND USER_COUNT =1) OR APPROVAL_OF_STAGE=1 OR APPROVAL_OF_STAGE=2)");
            if (oRowDocuments != null && oRowDocuments.Length > 0)
            {
              MessageBox.Show(WMsg.MsgManager.GetMessage("M_17477"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              iRetValue = -1;
              goto Exit;
            }
            if (oRowDocuments == null || (oRowDocuments != null && oRowDocuments.Length == 0))
            {
              // With no blocking rows, pending inactive stages are gathered by object type (DOC,
              // TSK, DCR, DCN, PRT, BOM) into one table each, for the warning dialog.
              oRowDocuments = oDsUserWiseStageDtls.Tables[0].Select("IS_ACTIVE =0 AND IS_PROCESSED=0 AND (APPROVAL_OF_STAGE=1 OR APPROVAL_OF_STAGE=2) AND OBJECT_TYPE='DOC'");
            }
            if (oRowDocuments != null && oRowDocuments.Length > 0)
            {
              // Each table gets name, description and workflow team columns. Rows are appended and
              // then filled by index i, which matches the Rows.Add order because each table is
              // new.
              ds3.Tables.Add("DOCUMENT");
              ds3.Tables[0].Columns.Add("Document", typeof(string));
              ds3.Tables[0].Columns.Add("Description", typeof(string));
              ds3.Tables[0].Columns.Add("Workflow Team", typeof(string));
              ds3.AcceptChanges();
              for (int i = 0; i < oRowDocuments.Length; i++)
              {
                ds3.Tables["DOCUMENT"].Rows.Add();
                ds3.Tables["DOCUMENT"].Rows[i]["Document"] = oRowDocuments[i]["OBJECT_NAME"].ToString();
                ds3.Tables["DOCUMENT"].Rows[i]["Description"] = oRowDocuments[i]["OBJECT_DESCRIPTION"].ToString();
                ds3.Tables["DOCUMENT"].Rows[i]["Workflow Team"] = oRowDocuments[i]["WF_TEAM_NAME"].ToString();
              }
            }
            // Same gathering for TSK objects, into table TASK.
            oRowDocuments = oDsUserWiseStageDtls.Tables[0].Select("IS_ACTIVE =0 AND IS_PROCESSED=0 AND (APPROVAL_OF_STAGE=1 OR APPROVAL_OF_STAGE=2) AND OBJECT_TYPE='TSK'");
            if (oRowDocuments != null && oRowDocuments.Length > 0)
            {
              ds3.Tables.Add("TASK");
              ds3.Tables["TASK"].Columns.Add("Task", typeof(string));
              ds3.Tables["TASK"].Columns.Add("Description", typeof(string));
              ds3.Tables["TASK"].Columns.Add("Workflow Team", typeof(string));
              ds3.AcceptChanges();
              for (int i = 0; i < oRowDocuments.Length; i++)
              {
                ds3.Tables["TASK"].Rows.Add();
                ds3.Tables["TASK"].Rows[i]["Task"] = oRowDocuments[i]["OBJECT_NAME"].ToString();
                ds3.Tables["TASK"].Rows[i]["Description"] = oRowDocuments[i]["OBJECT_DESCRIPTION"].ToString();
                ds3.Tables["TASK"].Rows[i]["Workflow Team"] = oRowDocuments[i]["WF_TEAM_NAME"].ToString();
              }
            }
            // Same for DCR objects, into table CR.
            oRowDocuments = oDsUserWiseStageDtls.Tables[0].Select("IS_ACTIVE =0 AND IS_PROCESSED=0 AND (APPROVAL_OF_STAGE=1 OR APPROVAL_OF_STAGE=2) AND OBJECT_TYPE='DCR'");
            if (oRowDocuments != null && oRowDocuments.Length > 0)
            {
              ds3.Tables.Add("CR");
              ds3.Tables["CR"].Columns.Add("CR", typeof(string));
              ds3.Tables["CR"].Columns.Add("Description", typeof(string));
              ds3.Tables["CR"].Columns.Add("Workflow Team", typeof(string));
              ds3.AcceptChanges();
              for (int i = 0; i < oRowDocuments.Length; i++)
              {
                ds3.Tables["CR"].Rows.Add();
                ds3.Tables["CR"].Rows[i]["CR"] = oRowDocuments[i]["OBJECT_NAME"].ToString();
                ds3.Tables["CR"].Rows[i]["Description"] = oRowDocuments[i]["OBJECT_DESCRIPTION"].ToString();
                ds3.Tables["CR"].Rows[i]["Workflow Team"] = oRowDocuments[i]["WF_TEAM_NAME"].ToString();
              }
            }
            // Same for DCN objects, into table CN.
            oRowDocuments = oDsUserWiseStageDtls.Tables[0].Select("IS_ACTIVE =0 AND IS_PROCESSED=0 AND (APPROVAL_OF_STAGE=1 OR APPROVAL_OF_STAGE=2) AND OBJECT_TYPE='DCN'");
            if (oRowDocuments != null && oRowDocuments.Length > 0)
            {
              ds3.Tables.Add("CN");
              ds3.Tables["CN"].Columns.Add("CN", typeof(string));
              ds3.Tables["CN"].Columns.Add("Description", typeof(string));
              ds3.Tables["CN"].Columns.Add("Workflow Team", typeof(string));
              ds3.AcceptChanges();
              for (int i = 0; i < oRowDocuments.Length; i++)
              {
                ds3.Tables["CN"].Rows.Add();
                ds3.Tables["CN"].Rows[i]["CN"] = oRowDocuments[i]["OBJECT_NAME"].ToString();
                ds3.Tables["CN"].Rows[i]["Description"] = oRowDocuments[i]["OBJECT_DESCRIPTION"].ToString();
                ds3.Tables["CN"].Rows[i]["Workflow Team"] = oRowDocuments[i]["WF_TEAM_NAME"].ToString();
              }
            }
            // Same for PRT objects, into table PART.
            oRowDocuments = oDsUserWiseStageDtls.Tables[0].Select("IS_ACTIVE =0 AND IS_PROCESSED=0 AND (APPROVAL_OF_STAGE=1 OR APPROVAL_OF_STAGE=2) AND OBJECT_TYPE='PRT'");
            if (oRowDocuments != null && oRowDocuments.Length > 0)
            {
              ds3.Tables.Add("PART");
              ds3.Tables["PART"].Columns.Add("PART", typeof(string));
              ds3.Tables["PART"].Columns.Add("Description", typeof(string));
              ds3.Tables["PART"].Columns.Add("Workflow Team", typeof(string));
              ds3.AcceptChanges();
              for (int i = 0; i < oRowDocuments.Length; i++)
              {
                ds3.Tables["PART"].Rows.Add();
                ds3.Tables["PART"].Rows[i]["PART"] = oRowDocuments[i]["OBJECT_NAME"].ToString();
                ds3.Tables["PART"].Rows[i]["Description"] = oRowDocuments[i]["OBJECT_DESCRIPTION"].ToString();
                ds3.Tables["PART"].Rows[i]["Workflow Team"] = oRowDocuments[i]["WF_TEAM_NAME"].ToString();
              }
            }
            // Same for BOM objects, into table BOM.
            oRowDocuments = oDsUserWiseStageDtls.Tables[0].Select("IS_ACTIVE =0 AND IS_PROCESSED=0 AND (APPROVAL_OF_STAGE=1 OR APPROVAL_OF_STAGE=2) AND OBJECT_TYPE='BOM'");
            if (oRowDocuments != null && oRowDocuments.Length > 0)
            {
              ds3.Tables.Add("BOM");
              ds3.Tables["BOM"].Columns.Add("BOM", typeof(string));
              ds3.Tables["BOM"].Columns.Add("Description", typeof(string));
              ds3.Tables["BOM"].Columns.Add("Workflow Team", typeof(string));
              ds3.AcceptChanges();
              for (int i = 0; i < oRowDocuments.Length; i++)
              {
                ds3.Tables["BOM"].Rows.Add();
                ds3.Tables["BOM"].Rows[i]["BOM"] = oRowDocuments[i]["OBJECT_NAME"].ToString();
                ds3.Tables["BOM"].Rows[i]["Description"] = oRowDocuments[i]["OBJECT_DESCRIPTION"].ToString();
                ds3.Tables["BOM"].Rows[i]["Workflow Team"] = oRowDocuments[i]["WF_TEAM_NAME"].ToString();
              }
            }
            // Meetings returned by the search go into a MEETING table, with reference number and
            // description only.
            if (dstabResultNoTransfer.Tables["SEARCH_RESULT"].Rows.Count > 0)
            {
              ds3.Tables.Add("MEETING");
              ds3.Tables["MEETING"].Columns.Add("Meetings", typeof(string));
              ds3.Tables["MEETING"].Columns.Add("Description", typeof(string));
              ds3.AcceptChanges();
              for (int i = 0; i < dstabResultNoTransfer.Tables["SEARCH_RESULT"].Rows.Count; i++)
              {
                ds3.Tables["MEETING"].Rows.Add();
                ds3.Tables["MEETING"].Rows[i]["Meetings"] = dstabResultNoTransfer.Tables["SEARCH_RESULT"].Rows[i]["MEETING_REF_NO"].ToString();
                ds3.Tables["MEETING"].Rows[i]["Description"] = dstabResultNoTransfer.Tables["SEARCH_RESULT"].Rows[i]["DESCRIPTION"].ToString();
              }
            }
            // If anything was gathered, the user must confirm in frmMessageDetails. A Yes
            // continues without a separate UPDATE here, because the main update later writes
            // USERDISABLED from iuserdisable, which is 1.
            if (ds3.Tables.Count > 0)
            {
              ds3.AcceptChanges();
              frmMessageDetails oMsgDialog = new frmMessageDetails(MessageBoxIcon.Question, ref oTools);
              oMsgDialog.sShowMessage = "This user is assigned to some workflow stages. You may want to\r\n consider reassigining with some other user\r\n Do you want to ignore this and disable the user?";
              oMsgDialog.UIFrom = "User disable";
              oMsgDialog.LoginName = suser;
              oMsgDialog.oDsDetails = ds3;
              oMsgDialog.ShowDialog();
              if (oMsgDialog.DialogResult != "Yes")
              {
                iRetValue = -1;
                goto Exit;
              }
            }
            else if (ds3.Tables.Count == 0)
            {
              // Nothing pending was gathered, so the flag is set at once and the outcome shown; a
              // failure is reported, but the save still goes on to the main update.
              sQry[0] = "UPDATE USER_MSTR SET USERDISABLED = 1 WHERE LOGIN_NAME =N'" + oTools.CompileSQL(sLoginName.ToString()).Trim() + "'";
              iRetValue = oTools.ExecuteSQL(oTools.Native, sQry, ref sQry6, ref sErr);
              if (iRetValue != 1)
              {
                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }
              else if (iRetValue == 1)
              {
                MessageBox.Show("User disabled successfully.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              }
            }
          }
          else
          {
            // No workflow or meeting ties: the user is disabled at once, and a failed update
            // aborts the save.
            if (oDsUserWiseStageDtls.Tables[0].Rows.Count == 0 && dstabResultNoTransfer.Tables[0].Rows.Count == 0)
            {
              sQry[0] = "UPDATE USER_MSTR SET USERDISABLED = 1 WHERE LOGIN_NAME =N'" + oTools.CompileSQL(sLoginName.ToString()).Trim() + "'";
              iRetValue = oTools.ExecuteSQL(oTools.Native, sQry, ref sQry6, ref sErr);
              if (iRetValue != 1)
              {
                goto Exit;
              }
            }
          }
        }
        #endregion

        #region Validity dates
      // Jump target for users who were already disabled.
      SkipDisable:
        if (dtpValidFrom.Checked && dtpvalidTo.Checked)
        {
          // Dates are stored only when both pickers are ticked and the end is not before the
          // start; ticking just one stores NULL for both.
          if (dtpvalidTo.Value >= dtpValidFrom.Value)
          {
            // Each value is printed as 'dd-MMM-yyyy HH:mm', parsed back and printed again as a
            // quoted 'yyyy/MM/dd HH:mm' literal with en-US formatting. This drops seconds and
            // gives the statement a fixed layout whatever the user's culture.
            Qry = System.Convert.ToDateTime(dtpValidFrom.Value).ToString("dd-MMM-yyyy HH:mm");
            Qry = "'" + System.Convert.ToDateTime(Qry.ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "'";

            Qry2 = System.Convert.ToDateTime(dtpvalidTo.Value).ToString("dd-MMM-yyyy HH:mm");
            Qry2 = "'" + System.Convert.ToDateTime(Qry2.ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "'";
          }
          else
          {
            // An end before the start shows a message and aborts the save.
            MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4421"), Enumerators.MessageID.MSG_1100355, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            goto Exit;
          }
        }
        else
        {
          Qry = "NULL";
          Qry2 = "NULL";
        }

        // The effective-from date stands alone and is NULL when unticked.
        if (dtpWithvalidFrom.Checked)
        {
          Qry3 = System.Convert.ToDateTime(dtpWithvalidFrom.Value).ToString("dd-MMM-yyyy HH:mm");
          Qry3 = "'" + System.Convert.ToDateTime(Qry3.ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "'";

        }
        else
          Qry3 = "NULL";
        #endregion
        // A null Tag would make the update's ToString call throw, so it becomes an empty string,
        // stored as an empty SIGN_FILE_ID.
        if (txtSP.Tag == null)
          txtSP.Tag = "";

        // Initials must be unique. Every distinct initial of other users is fetched and compared
        // exactly with the escaped box text; the box is upper-cased as it is typed.
        if (oTools.CompileSQL(txtInitial.Text.ToString().Trim()) != "")
        {
          sQry[0] = "*,SELECT DISTINCT INITIAL FROM USER_MSTR WHERE LOGIN_NAME !=N'" + oTools.CompileSQL(suser.ToString()).Trim() + "'";
          iRetValue = oTools.GetData(oTools.Native, sQry, ref ods, ref sErr);
          if (iRetValue != 1)
          {
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            goto Exit;
          }
          if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
          {
            foreach (DataRow oR in ods.Tables[0].Rows)
            {
              if (oTools.CompileSQL(txtInitial.Text) == oR["INITIAL"].ToString())
              {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_4404"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iRetValue = -1;
                goto Exit;
              }
            }
          }
        }

        // Returns -1 directly, without going through Exit or the message below; the called method
        // has already shown its own message.
        if (ValidateLoginWithMobileandEmail() != 1)
          return -1;

        if (suser != "")
        {
          string sCalendarId = string.Empty;
          DataSet oDs = new DataSet();
          // A calendar is stored only when it has both a name and a Tag id; otherwise CALENDAR_ID
          // is written as NULL. Either value goes into the statement unquoted.
          if (txtNotifyCalendar.Text.Trim().Length > 0 && txtNotifyCalendar.Tag != null && txtNotifyCalendar.Tag.ToString() != string.Empty)
          {
            sCalendarId = txtNotifyCalendar.Tag.ToString();
          }
          else
          {
            sCalendarId = "NULL";
          }
          // One UPDATE sets every editable column, with text passed through CompileSQL and
          // trimmed. MOBILE is the country code followed by the number ('+44' and '12345' give
          // '+4412345'), MOBILE_NO the bare number, and the SHOW_ columns come from the boxes
          // directly. The text ends in a comma, which DEFAULT_SERVER_ID below completes.
          sQry[0] = "UPDATE USER_MSTR SET INITIAL =N'" + oTools.CompileSQL(txtInitial.Text.ToString()).Trim() + "',EXT_MAIL_ID =N'" + oTools.CompileSQL(txtEmailId.Text.ToString()).Trim() + "',SIGN_FILE_ID =N'" + oTools.CompileSQL(txtSP.Tag.ToString()).Trim() + "',VALID_FROM =" + Qry + ",VALID_TO =" + Qry2 + ",WITH_VALID_FROM =" + Qry3 + ",USERDISABLED =" + iuserdisable.ToString() + ",DENY_EXT_MAIL =" + idenyExtMail.ToString() + ",DENY_SMS =" + idenySMS.ToString() + ",DENY_EXT_URL_ACCESS =" + iDenyExtURL.ToString() + ",POP_MSG =" + iPOPMess.ToString() + ",MESSAGE_TO_POP =N'" + oTools.CompileSQL(txtMessagetoPopup.Text.ToString()).Trim() + "',SRV_ID =" + oTools.ServerID.ToString() + ",STAFF_CODE =N'" + oTools.CompileSQL(txtStaffCode.Text.ToString()).Trim() + "',NATIONALITY =N'" + oTools.CompileSQL(txtNationality.Text.ToString()).Trim() + "',ADD1 =N'" + oTools.CompileSQL(txtAdd1.Text.ToString()).Trim() + "',ADD2 =N'" + oTools.CompileSQL(txtAdd2.Text.ToString()).Trim() + "',ADD3 =N'" + oTools.CompileSQL(txtAdd3.Text.ToString()).Trim() + "',ADD4 =N'" + oTools.CompileSQL(txtAdd4.Text.ToString()).Trim() + "',CITY =N'" + oTools.CompileSQL(txtcity.Text.ToString()).Trim() + "',PIN =N'" + oTools.CompileSQL(txtpin.Text.ToString()).Trim() + "',PHONE =N'" + oTools.CompileSQL(txtphone.Text.ToString()).Trim() + "',MOBILE =N'" + oTools.CompileSQL(txtCountryCode.Text.ToString()).Trim() + oTools.CompileSQL(txtmobile.Text.ToString()).Trim() + "',MOBILE_NO =N'" + oTools.CompileSQL(txtmobile.Text.ToString()).Trim() + "',COUNTRY_CODE =N'" + oTools.CompileSQL(txtCountryCode.Text.ToString()).Trim() + "',FAX =N'" + oTools.CompileSQL(txtfax.Text.ToString()).Trim() + "',DEFAULT_CHECK_OUT_PATH =N'" + oTools.CompileSQL(txtCheckoutpath.Text.ToString()).Trim() + "',LAST_EDITED_BY =N'" + oTools.LoginName + "',LAST_EDITED_ON =N'" + sDate + "',IS_VIP_USER = " + ivipUser.ToString() + ",ENABLE_PROJ_SECURITY = " + iEnableProjSec.ToString() + ",SHOW_PROJ_INDEPENDENT_DOCS = " + iProjIndepDoc.ToString() + ",CALENDAR_ID=" + sCalendarId.ToString() + ",LOG_ON_DEF_SVR_ONLY=" + iDefaultServerOnly.ToString() + ",SHOW_PERSONAL_FOLDER_ONLY = " + (chkShowPersonalFolderOnly.Checked ? 1 : 0).ToString() + ",SHOW_WRENCH_ENTERPRISE=" + (chkShowEnterprise.Checked ? 1 : 0).ToString() + ",SHOW_PERSONAL_FOLDER = " + (chkShowPF.Checked ? 1 : 0).ToString() + ",SHOW_WS=" + (chkShowWS.Checked ? 1 : 0).ToString() + ",SHOW_TRANSMITTAL=" + (chkShowTransmittal.Checked ? 1 : 0).ToString() + ",SHOW_DOC_SEARCH=" + (chkShowDocSearch.Checked ? 1 : 0).ToString() + ",SHOW_PART_SEARCH=" + (chkShowPartSearch.Checked ? 1 : 0).ToString() + ",SHOW_BOM_SEARCH=" + (chkShowBOMSearch.Checked ? 1 : 0).ToString() + ",SHOW_DASH_BOARD=" + (chkShowDashboard.Checked ? 1 : 0).ToString() + ",SHOW_CUSTOM_REPORT=" + (chkShowCustReport.Checked ? 1 : 0).ToString() + ",SHOW_CONTROL_PANEL=" + (chkShowControlPannel.Checked ? 1 : 0).ToString() + ",SHOW_GENEALOGY=" + (chkShowGenealogy.Checked ? 1 : 0).ToString() + ",SHOW_UTILITIES=" + (chkShowUtilities.Checked ? 1 : 0).ToString() + ",";
          // With no shown server, or no Tag, DEFAULT_SERVER_ID is stored as NULL; otherwise the
          // Tag id is stored.
          if (txtServer.Tag == null || txtServer.Text.ToString() == string.Empty || txtServer.Tag.ToString().Trim().Length == 0)
            sQry[0] += " DEFAULT_SERVER_ID= NULL ";
          else
            sQry[0] += " DEFAULT_SERVER_ID= N'" + oTools.CompileSQL(txtServer.Tag.ToString()).Trim() + "' ";

          // The stamp password is added only after it was confirmed in its dialog.
          if (bPwdChange)
          {
            sQry[0] += " ,STAMP_PASSWORD =N'" + oTools.CompileSQL(sStampPwd) + "' ";
          }
          sQry[0] += "WHERE LOGIN_NAME =N'" + oTools.CompileSQL(suser.ToString()).Trim() + "'";

          // Second statement, only when the loaded email was empty and a valid one was entered
          // now: it clears EXT_MAIL_PENDING on this user's MAIL_RECIPIENTS rows.
          if (bMail && bMailto)
          {
            if (suser != " ")
            {
              sQry[1] = "update MAIL_RECIPIENTS  set EXT_MAIL_PENDING  =0 WHERE MAIL_TO=N'" + oTools.CompileSQL(suser.ToString()).Trim() + "'";
            }
          }
          // Both entries of sQry go to ExecuteSQL in one call.
          iRetValue = oTools.ExecuteSQL(oTools.Native, sQry, ref sQry6, ref sErr);
          if (iRetValue != 1)
          {
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            goto Exit;
          }
          // Editing one's own login, compared without regard to case, also updates the running
          // session's ProjectSecurity flag.
          if (oTools.LoginName.ToUpper() == oTools.CompileSQL(suser.ToString()).Trim().ToUpper())
          {
            oTools.ProjectSecurity = iEnableProjSec;
          }
          // With a calendar shown, this user's escalation and notification pool rows that have no
          // calendar inherit the new one, and rows that already have one keep it; the first array
          // entry is left unset.
          if (txtNotifyCalendar.Text.Length > 0)
          {
            string[] sQry10 = new string[3];
            sQry10[1] = "update wf_team_escal_user set calendar_id = " + sCalendarId + " where CALENDAR_ID is null  and login_name =N'" + oTools.CompileSQL(suser.ToString()).Trim() + "'";
            sQry10[2] = "update DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL set calendar_id = " + sCalendarId + " where CALENDAR_ID is null  and login_name =N'" + oTools.CompileSQL(suser.ToString()).Trim() + "'";
            iRetValue = oTools.ExecuteSQL(oTools.Native, sQry10, ref sQry6, ref sErr);
            if (iRetValue != 1)
            {
              MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              goto Exit;
            }
          }
        }
        // Last guard on the main path. A failed statement has already jumped to Exit, so this
        // matters mostly when no update was built.
        if (iRetValue != 1)
        {
          MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          goto Exit;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "fUserUpdation", this.Name, "Masters");
        }
        catch { }
        // Exceptions are shown and logged, then leave through Exit.
        goto Exit;
      }
    // Single exit for every path except the duplicate-login return; the resets here only drop
    // local references.
    Exit:
      ods = null;
      ods1 = null;
      odsProcessList = null;
      odsCostPerHR = null;
      iCostPerHR = -1;
      iCostVal = -1;
      o = null;
      iIsRVPEnable = -1;
      //Get userstage
      objGateway = null; //Added for getting the workflow obejct details
      objGatewayProd = null; //Added for getting the workflow obejct details
      dsDetails = null;
      return iRetValue;
    }
    #endregion
    #region To change the checkbox to integer
    /// <summary>
    /// To change the value of checkbox to integer
    /// </summary>
    public void CheckBoxInsertion()
    {
      //chkDisableUser
      if (chkDisableUser.Checked)
        iuserdisable = 1;
      else if (!chkDisableUser.Checked)
        iuserdisable = 0;

      //chkDenyExternal
      if (chkDenyExternal.Checked)
        idenyExtMail = 1;
      else if (!chkDenyExternal.Checked)
        idenyExtMail = 0;

      //chkDenySMS
      if (chkDenySMS.Checked)
        idenySMS = 1;
      else if (!chkDenySMS.Checked)
        idenySMS = 0;

      //chkDenyURL
      if (chkDenyExtUrl.Checked)
        iDenyExtURL = 1;
      else if (!chkDenyExtUrl.Checked)
        iDenyExtURL = 0;

      //chkShowmessage
      if (chkShowmessage.Checked)
        iPOPMess = 1;
      else if (!chkShowmessage.Checked)
        iPOPMess = 0;

      //chkVIPUser
      if (chkVIPUser.Checked)
        ivipUser = 1;
      else if (!chkVIPUser.Checked)
        ivipUser = 0;
      //chkProjectSecurity
      if (chkProjectSecurity.Checked)
        iEnableProjSec = 1;
      else if (!chkProjectSecurity.Checked)
        iEnableProjSec = 0;

      //chkProjectIndependentDocs
      if (chkProjectIndependentDocs.Checked)
        iProjIndepDoc = 1;
      else if (!chkProjectIndependentDocs.Checked)
        iProjIndepDoc = 0;

      // Kept in a field, while the update reads the personal-folder-only box directly.
      if (chkShowPersonalFolderOnly.Checked)
        iShowPersonalFolderOnly = 1;
      else if (!chkShowPersonalFolderOnly.Checked)
        iShowPersonalFolderOnly = 0;

      // Saved as LOG_ON_DEF_SVR_ONLY; this replaces the 1 that FillDetailsofUsers sets for a user
      // with a server.
      if (chkDefSrvrOnly.Checked)
        iDefaultServerOnly = 1;
      else if (!chkDefSrvrOnly.Checked)
        iDefaultServerOnly = 0;
    }
    #endregion
    #region To get the Date
    /// <summary>
    /// Returns the date text from oTools.GetDate, which becomes LAST_EDITED_ON. When GetDate fails,
    /// its message is shown and whatever it left in oTempDate is returned; on an exception the
    /// literal text 'Error' is returned.
    /// </summary>
    public string fGetDate()
    {
      int iRetValue = -1;
      string oTempDate = "";
      string sErr = "";
      string sDate = "Error";
      try
      {
        iRetValue = oTools.GetDate(ref oTempDate, ref sErr);
        if (iRetValue != 1)
        {
          MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          goto Exit;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "fGetDate", this.Name, "Masters");
        }
        catch { }
        return sDate;
      }
    Exit: return oTempDate;
    }
    #endregion

    #region To get the Currency Symbol

    /// <summary>
    /// Shows the configured currency symbol in parentheses next to the cost, so '$' becomes '($)',
    /// and lnkDetails strips the parentheses again for the cost dialog. It returns -1 only when the
    /// query fails or throws, which stops the load; no row or an empty symbol still returns 1.
    /// </summary>
    private int fCurrencySymbol()
    {
      int iRetValue = -1;
      string sErr = "";
      string sCurr = "";

      DataSet ods = new DataSet();
      String[] sQry = new string[1];
      try
      {
        sQry[0] = "*,SELECT CURRENCY_SYMBOL FROM SYS_CONFIG";
        iRetValue = oTools.GetData(oTools.Native, sQry, ref ods, ref sErr);

        if (iRetValue != 1)
        {
          MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          goto Exit;
        }
        if (ods.Tables[0].Rows.Count == 0)
        {
          goto Exit;
        }
        if (ods == null || ods.Tables.Count.Equals(0))
        {
          goto Exit;
        }
        if (ods.Tables[0].Rows[0][0] != DBNull.Value && ods.Tables[0].Rows[0][0].ToString() != "" && ods.Tables[0].Rows.Count != 0)
        {
          sCurr = ods.Tables[0].Rows[0][0].ToString();
          lblCostperHr.Text = "(" + sCurr + ")";
        }
        else
        {
          lblCostperHr.Text = "";
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "fCurrencySymbol", this.Name, "Masters");
        }
        catch { }
        goto Exit;
      }
      iRetValue = 1;
    Exit: return iRetValue;
    }
    #endregion

    #region To Fill The User Details
    /// <summary>
    /// To Fill The User Details
    /// </summary>
    /// <returns></returns>
    public int FillDetailsofUsers(ref string sError)
    {
      // Returns 1 after the user's row is shown, and -1 when there is no login, the query fails,
      // no table comes back or an exception occurs. A query with no row still returns 1 and leaves
      // the fields blank. sError collects the query error text for the caller.
      int iRetValue = -1;
      int iDefaultSever = 0;
      string sError1 = "";
      String[] sQry = new String[4];
      String[] sQry1 = new string[1];

      DataSet ods = new DataSet();
      DataSet odsProcessList = new DataSet();
      DataSet odsCostPerHR = new DataSet();
      int iCostPerHR = -1;
      int iCostVal = -1;
      Object o = null;
      ods = null; odsProcessList = null; odsCostPerHR = null; iCostPerHR = -1; iCostVal = -1; o = null;
      int iIsRVPEnable = -1;

      try
      {
        // Search options of modules that are not integrated are hidden; their saved values are
        // still loaded and written back.
        if (oTools.IntegratePart == 0)
          chkShowPartSearch.Visible = false;
        if (oTools.IntegrateBOM == 0)
          chkShowBOMSearch.Visible = false;
        if (oTools.IntegrateDashboard == 0)
          chkShowDashboard.Visible = false;
        if (suser.ToString() == "")
        {
          goto Exit;
        }
        // Gives one row per login. The organisation join is an inner join, so a user whose
        // ORIGIN_CODE has no DOC_ORG_MSTR entry yields no row. The OUTER APPLY picks the cost from
        // the USER_COST_DETAILS row with the latest WITH_EFFECT_FROM, and ISNULL shows 0 when
        // there is none.
        sQry[0] = @"*,SELECT
                                USER_MSTR.DISPLN_CODE,
                                USER_MSTR.ORIGIN_CODE,
                                DOC_ORG_MSTR.DESCR,
                                USER_MSTR.LOGIN_NAME,
                                USER_MSTR.PASSWORD,
                                USER_MSTR.USER_NAME,
                                USER_MSTR.INITIAL,
                                USER_MSTR.EXT_MAIL_ID,
                                USER_MSTR.VALID_FROM,
                                USER_MSTR.SIGN_FILE_ID,
                                USER_MSTR.VALID_TO,
                                USER_MSTR.USERDISABLED,
                                USER_MSTR.DENY_EXT_MAIL,
                                DENY_SMS,
                                USER_MSTR.DENY_EXT_URL_ACCESS,
                                USER_MSTR.POP_MSG,
                                USER_MSTR.MESSAGE_TO_POP,
                                ISNULL(CPH.COST_PER_HR,0) AS COST_PER_HR,
                                USER_MSTR.STAFF_CODE,
                                USER_MSTR.SRV_ID,
                                USER_MSTR.ADD1,
                                USER_MSTR.ADD3,
                                USER_MSTR.ADD2,
                                USER_MSTR.ADD4,
                                USER_MSTR.CITY,
                                USER_MSTR.PIN,
                                USER_MSTR.PHONE,
                                USER_MSTR.MOBILE,
                                USER_MSTR.MOBILE_NO,
                                USER_MSTR.COUNTRY_CODE,
                                USER_MSTR.FAX,
                                USER_MSTR.IS_VIP_USER,
                                USER_MSTR.DESIGNATION,
                                USER_MSTR.NATIONALITY,
                                USER_MSTR.ENABLE_PROJ_SECURITY,
                                USER_MSTR.DEFAULT_CHECK_OUT_PATH,
                                USER_MSTR.SEC_ORDER_MANAGE,
                                USER_MSTR.SEC_ALRARO_MANAGE,
                                CM.CALENDAR_NAME,
                                USER_MSTR.CALENDAR_ID,
                                USER_MSTR.SEC_ALRARO_APPROVE,
                                VENDOR_HDR_MST.VENDOR_NAME,
                                CUSTOMER_MSTR.NAME,
                                OTHUNIT_HDR_MSTR.OTHER_UNIT_NAME,
                                DISCIPLINE_MSTR.DISPLN_NAME,
                                USER_MSTR.SHOW_PROJ_INDEPENDENT_DOCS,
                                SM.SERVER_DESC,
                                USER_MSTR.DEFAULT_SERVER_ID,
                                USER_MSTR.LOG_ON_DEF_SVR_ONLY,
                                USER_MSTR.WITH_VALID_FROM,
                                USER_MSTR.SHOW_WRENCH_ENTERPRISE,
                                USER_MSTR.SHOW_PERSONAL_FOLDER_ONLY,
                                USER_MSTR.SHOW_PERSONAL_FOLDER,
                                USER_MSTR.SHOW_WS,
                                USER_MSTR.SHOW_TRANSMITTAL,
                                USER_MSTR.SHOW_DOC_SEARCH,
                                USER_MSTR.SHOW_PART_SEARCH,
                                USER_MSTR.SHOW_BOM_SEARCH,
                                USER_MSTR.SHOW_DASH_BOARD,
                                USER_MSTR.SHOW_CUSTOM_REPORT,
                                SHOW_CONTROL_PANEL,
                                SHOW_GENEALOGY,
                                SHOW_UTILITIES,
                                CREATED_ON,
                                CREATED_BY
                            FROM
                                USER_MSTR
                                INNER JOIN DOC_ORG_MSTR ON USER_MSTR.ORIGIN_CODE = DOC_ORG_MSTR.CODE
                                LEFT OUTER JOIN DISCIPLINE_MSTR ON USER_MSTR.DISPLN_CODE = DISCIPLINE_MSTR.DISPLN_CODE
                                LEFT OUTER JOIN VENDOR_HDR_MST ON USER_MSTR.DISPLN_CODE = VENDOR_HDR_MST.VENDOR_CODE
                                LEFT OUTER JOIN SERVER_MST SM ON SM.SERVER_ID = USER_MSTR.DEFAULT_SERVER_ID
                                LEFT OUTER JOIN CUSTOMER_MSTR ON USER_MSTR.DISPLN_CODE = CUSTOMER_MSTR.CUSTOMER_CODE
                                LEFT OUTER JOIN OTHUNIT_HDR_MSTR ON USER_MSTR.DISPLN_CODE = OTHUNIT_HDR_MSTR.OTHER_UNIT_CODE
                                LEFT OUTER JOIN CALENDAR_MASTER CM ON USER_MSTR.CALENDAR_ID = CM.CALENDAR_ID 
                                OUTER APPLY
                                    (SELECT TOP 1 COST_PER_HR FROM USER_COST_DETAILS UCD 
                                        WHERE USER_MSTR.USER_ID = UCD.USER_ID 
                                        ORDER BY WITH_EFFECT_FROM DESC
                                     )CPH                                
                            WHERE
                                USER_MSTR.LOGIN_NAME = N'" + oTools.CompileSQL(suser.ToString().Trim()) + "'";

        iRetValue = oTools.GetData(oTools.Native, sQry, ref ods, ref sError1);

        if (iRetValue != 1)
        {
          sError = sError + sError1;
          MessageBox.Show(sError1, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          goto Exit;
        }
        if (ods == null || ods.Tables.Count.Equals(0))
        {
          MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4083"), Enumerators.MessageID.MSG_1100356, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          goto Exit;
        }
        if (ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
        {
          sUserName = ods.Tables[0].Rows[0]["USER_NAME"].ToString();
          txtInitial.Text = ods.Tables[0].Rows[0]["INITIAL"].ToString();
          // The email box is filled from the caller-set sEmailId, not from the EXT_MAIL_ID column
          // in this row.
          txtEmailId.Text = sEmailId;
          if (!ods.Tables[0].Rows[0]["COST_PER_HR"].ToString().Equals(String.Empty))
            nudCost.Value = Convert.ToDecimal(ods.Tables[0].Rows[0]["COST_PER_HR"].ToString());
          txtcity.Text = ods.Tables[0].Rows[0]["CITY"].ToString();
          txtpin.Text = ods.Tables[0].Rows[0]["PIN"].ToString();


          // Through Value (checked, as a date set shows): Mono's DateTimePicker takes Text only in its custom format.
          foreach (DateTimePicker oDtp in new[] { dtpValidFrom, dtpvalidTo, dtpWithvalidFrom })
            if (ods.Tables[0].Rows[0][oDtp == dtpValidFrom ? "VALID_FROM" : oDtp == dtpvalidTo ? "VALID_TO" : "WITH_VALID_FROM"] is DateTime dtDate) { oDtp.Value = dtDate; oDtp.Checked = true; }
          txtphone.Text = ods.Tables[0].Rows[0]["PHONE"].ToString();
          txtCountryCode.Text = ods.Tables[0].Rows[0]["COUNTRY_CODE"].ToString();
          txtmobile.Text = ods.Tables[0].Rows[0]["MOBILE_NO"].ToString();
          txtfax.Text = ods.Tables[0].Rows[0]["FAX"].ToString();
          // Tag keeps the signature file id as text, and the checks below use it to decide what
          // txtSP shows.
          txtSP.Tag = ods.Tables[0].Rows[0]["SIGN_FILE_ID"].ToString();
          txtServer.Text = ods.Tables[0].Rows[0]["SERVER_DESC"].ToString().Trim();
          // A NULL server id parses to 0, so Tag becomes "0"; the update treats that as a server
          // only while txtServer shows a name.
          Int32.TryParse(ods.Tables[0].Rows[0]["DEFAULT_SERVER_ID"].ToString().Trim(), out iDefaultSever);
          txtServer.Tag = iDefaultSever.ToString();
          txtNotifyCalendar.Text = ods.Tables[0].Rows[0]["CALENDAR_NAME"].ToString();
          // The calendar id goes into Tag; it is an empty string when there is none, which the
          // save treats as no calendar.
          txtNotifyCalendar.Tag = ods.Tables[0].Rows[0]["CALENDAR_ID"].ToString();
          txtNationality.Text = ods.Tables[0].Rows[0]["NATIONALITY"].ToString();
          // Each SHOW_ column equal to 1 ticks its box; any other value leaves the box in its
          // designer state.
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_WRENCH_ENTERPRISE"].ToString()) == 1)
            chkShowEnterprise.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_PERSONAL_FOLDER"].ToString()) == 1)
            chkShowPF.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_WS"].ToString()) == 1)
            chkShowWS.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_TRANSMITTAL"].ToString()) == 1)
            chkShowTransmittal.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_DOC_SEARCH"].ToString()) == 1)
            chkShowDocSearch.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_PART_SEARCH"].ToString()) == 1)
            chkShowPartSearch.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_BOM_SEARCH"].ToString()) == 1)
            chkShowBOMSearch.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_DASH_BOARD"].ToString()) == 1)
            chkShowDashboard.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_CUSTOM_REPORT"].ToString()) == 1)
            chkShowCustReport.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_CONTROL_PANEL"].ToString()) == 1)
            chkShowControlPannel.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_GENEALOGY"].ToString()) == 1)
            chkShowGenealogy.CheckState = CheckState.Checked;
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_UTILITIES"].ToString()) == 1)
            chkShowUtilities.CheckState = CheckState.Checked;
          // Set after the individual options. Its CheckStateChanged handler ticks the personal
          // folder box, unticks every other option and disables their group, so it overrides what
          // was loaded above.
          if (oTools.ConvertToInt(ods.Tables[0].Rows[0]["SHOW_PERSONAL_FOLDER_ONLY"].ToString()) == 1)
            chkShowPersonalFolderOnly.CheckState = CheckState.Checked;
          txtCreatedBy.Text = ods.Tables[0].Rows[0]["CREATED_BY"].ToString();
          // An empty CREATED_ON is shown as it is; otherwise it is parsed and shown in the
          // session's local date format.
          if (ods.Tables[0].Rows[0]["CREATED_ON"].ToString() == null || ods.Tables[0].Rows[0]["CREATED_ON"].ToString() == "")
          {
            txtCreatedOn.Text = ods.Tables[0].Rows[0]["CREATED_ON"].ToString();
          }
          else
            txtCreatedOn.Text = System.Convert.ToDateTime(ods.Tables[0].Rows[0]["CREATED_ON"].ToString()).ToString(oTools.sLocalDateFormat);

          // Remembers that the user had no email, for the MAIL_RECIPIENTS update on save.
          if (txtEmailId.Text == string.Empty)
          {
            bMail = true;
          }
          // An empty Tag or id 0 means no signature. A non-zero id shows the placeholder text,
          // which the save recognises and does not upload again.
          if (txtSP.Tag.ToString().Equals(""))
          {
            txtSP.Text = "";
            llblShowSignature.Enabled = false;
          }
          else
          {
            if (txtSP.Tag != null && Convert.ToInt32(txtSP.Tag.ToString()) != 0)
            {
              txtSP.Text = "<Signature file attached>";
              llblShowSignature.Enabled = true;
            }
            else
            {
              txtSP.Text = "";
              llblShowSignature.Enabled = false;
            }
          }
          txtMessagetoPopup.Text = ods.Tables[0].Rows[0]["MESSAGE_TO_POP"].ToString();
          txtStaffCode.Text = ods.Tables[0].Rows[0]["STAFF_CODE"].ToString();
          txtCheckoutpath.Text = ods.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString();
          txtAdd1.Text = ods.Tables[0].Rows[0]["ADD1"].ToString();
          txtAdd2.Text = ods.Tables[0].Rows[0]["ADD2"].ToString();
          txtAdd3.Text = ods.Tables[0].Rows[0]["ADD3"].ToString();
          txtAdd4.Text = ods.Tables[0].Rows[0]["ADD4"].ToString();

          // A disabled user gets the validity pickers locked. The box is set while its handler is
          // detached, so no checks run.
          if (ods.Tables[0].Rows[0]["USERDISABLED"] != null && ods.Tables[0].Rows[0]["USERDISABLED"].ToString() != "")
          {
            if (Convert.ToInt32(ods.Tables[0].Rows[0]["USERDISABLED"].ToString()).Equals(1))
            {
              chkDisableUser.Checked = true;
              bIsUserDisabled = true;
              dtpValidFrom.Enabled = false;
              dtpvalidTo.Enabled = false;
            }
            else
            {
              chkDisableUser.Checked = false;
              bIsUserDisabled = false;
              dtpValidFrom.Enabled = true;
              dtpvalidTo.Enabled = true;
            }
          }
          else
          {
            chkDisableUser.Checked = false;
            bIsUserDisabled = false;
          }

          if (ods.Tables[0].Rows[0]["DENY_EXT_MAIL"] != DBNull.Value && Convert.ToInt32(ods.Tables[0].Rows[0]["DENY_EXT_MAIL"].ToString()).Equals(1))
            chkDenyExternal.Checked = true;
          else
            chkDenyExternal.Checked = false;

          if (ods.Tables[0].Rows[0]["DENY_SMS"] != DBNull.Value && Convert.ToInt32(ods.Tables[0].Rows[0]["DENY_SMS"].ToString()).Equals(1))
            chkDenySMS.Checked = true;
          else
            chkDenySMS.Checked = false;

          if((ods.Tables[0].Rows[0]["DENY_EXT_URL_ACCESS"].ToString()!="")||(!(ods.Tables[0].Rows[0]["DENY_EXT_URL_ACCESS"]== DBNull.Value)))
          if (Convert.ToInt32(ods.Tables[0].Rows[0]["DENY_EXT_URL_ACCESS"].ToString()).Equals(1))
            chkDenyExtUrl.Checked = true;
          else
            chkDenyExtUrl.Checked = false;

          // Project-independent documents can be edited only while project security is on.
          if (Convert.ToInt32(ods.Tables[0].Rows[0]["ENABLE_PROJ_SECURITY"].ToString()).Equals(1))
          {
            chkProjectSecurity.Checked = true;
            chkProjectIndependentDocs.Enabled = true;
          }
          else
          {
            chkProjectSecurity.Checked = false;
            chkProjectIndependentDocs.Enabled = false;
          }

          if (Convert.ToInt32(ods.Tables[0].Rows[0]["SHOW_PROJ_INDEPENDENT_DOCS"].ToString()).Equals(1))
            chkProjectIndependentDocs.Checked = true;
          else
            chkProjectIndependentDocs.Checked = false;

          // The popup text box becomes editable only when the popup flag is set.
          if (Convert.ToInt32(ods.Tables[0].Rows[0]["POP_MSG"].ToString()).Equals(1))
          {
            chkShowmessage.Checked = true;
            txtMessagetoPopup.ReadOnly = false;
          }
          else
            chkShowmessage.Checked = false;

          if ((Convert.ToInt32(ods.Tables[0].Rows[0]["IS_VIP_USER"].ToString()).Equals(1)))
            chkVIPUser.Checked = true;
          else if ((Convert.ToInt32(ods.Tables[0].Rows[0]["IS_VIP_USER"].ToString()).Equals("")))
            chkVIPUser.Checked = false;
          else
            chkVIPUser.Checked = false;


          ods.Tables[0].PrimaryKey = new DataColumn[] { ods.Tables[0].Columns["LOGIN_NAME"] };

          // LOG_ON_DEF_SVR_ONLY is compared as text, so only the value 1 ticks the box.
          if (ods.Tables[0].Rows[0]["LOG_ON_DEF_SVR_ONLY"].ToString().Equals("1"))
            chkDefSrvrOnly.Checked = true;
          else
            chkDefSrvrOnly.Checked = false;

          // A shown server marks the default as known for the close guard.
          if (!txtServer.Text.Equals(string.Empty))
          {
            iDefaultServerExists = 1;
            iDefaultServerOnly = 1;
          }
        }
        else
        {
          goto Exit;
        }

      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        iRetValue = -1;
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "FillDetailsofUsers", this.Name, "Masters");
        }
        catch { }
      }
    Exit: return iRetValue;
    }
    #endregion

    /// <summary>
    /// Only the text is emptied. Tag keeps the stored id, so the next save removes that file and
    /// stores 0.
    /// </summary>
    private void btnPathClear_Click(object sender, EventArgs e)
    {
      try
      {
        if (txtSP.Text != "")
        {
          txtSP.Text = "";
          llblShowSignature.Enabled = false;
        }
      }
      catch
      {
      }
    }

    private void textBox1_TextChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Forces upper case as the user types. Assigning Text puts the caret at the start, so an END
    /// key press is sent to move it back to the end.
    /// </summary>
    private void txtInitial_TextChanged(object sender, EventArgs e)
    {
      txtInitial.Text = txtInitial.Text.ToUpper();
      SendKeys.Send("{END}");
    }

    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {

    }
    #region To Enable and Disable the Project Security
    /// <summary>
    /// To Enable and Disable the Project Security 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkProjectSecurity_CheckedChanged(object sender, EventArgs e)
    {
      // Turning project security off also clears the dependent option, so
      // SHOW_PROJ_INDEPENDENT_DOCS is saved as 0.
      if (chkProjectSecurity.Checked)
      {
        chkProjectIndependentDocs.Enabled = true;
      }
      else
      {
        chkProjectIndependentDocs.Checked = false;
        chkProjectIndependentDocs.Enabled = false;
      }
    }
    #endregion

    private void txtMessagetoPopup_TextChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Takes the calendar only when the list dialog returns a name and an id other than -1; the id
    /// goes into Tag and is saved as CALENDAR_ID.
    /// </summary>
    private void btnNtfyCalendar_Click(object sender, System.EventArgs e)
    {
      try
      {
        frmCalendarUserList frm = new frmCalendarUserList(ref oTools);
        frm.StartPosition = FormStartPosition.CenterScreen;
        frm.ShowDialog();
        if (frm.Calendername != String.Empty && frm.CalenderId != -1)
        {
          txtNotifyCalendar.Text = frm.Calendername;
          txtNotifyCalendar.Tag = frm.CalenderId;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Applies UI customisation keyed by this assembly's name; a result other than 1, or an
    /// exception, is ignored and the form keeps its current texts.
    /// </summary>
    private void Localise()
    {
      CGuiApi localise = new CGuiApi();
      Form oFormtoTranslate = null;
      string sErr1 = string.Empty;
      try
      {
        oFormtoTranslate = this;
        if (localise.CustomiseUI(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ref oFormtoTranslate, ref sErr1) != 1)
          return;
      }
      catch
      {
      }
    }
    /// <summary>
    /// Update SIGN_FILE_ID in PDF_SIGNATURE table
    /// </summary>
    /// <param name="iSignatureFileID">SignatureFileId</param>
    private void UpdateSignatureDetailsWithNewSignature(int iSignatureFileID)
    {
      string[] sQry = new string[1];
      string[] sQry1 = new string[1];
      string sError = string.Empty;
      int iRetValue = -1;
      try
      {
        // Points the user's PDF_SIGNATURE rows at the given file id; the result and any exception
        // are ignored.
        sQry[0] = "UPDATE PDF_SIGNATURE SET SIGNATURE_FILE_ID=" + iSignatureFileID.ToString() + " WHERE LOGIN_NAME=N'" + oTools.CompileSQL(suser) + "'";
        iRetValue = oTools.ExecuteSQL(oTools.Native, sQry, ref sQry1, ref sError);
      }
      catch (Exception exe)
      {
      }
    }
    private void UpdateSignatureDetailsWithRemovedSignature()
    {
      string[] sQry = new string[1];
      string[] sQry1 = new string[1];
      string sError = string.Empty;
      int iRetValue = -1;
      try
      {
        // Same update with -1 as the file id; failures are likewise ignored.
        sQry[0] = "UPDATE PDF_SIGNATURE SET SIGNATURE_FILE_ID=" + (-1).ToString() + " WHERE LOGIN_NAME=N'" + oTools.CompileSQL(suser) + "'";
        iRetValue = oTools.ExecuteSQL(oTools.Native, sQry, ref sQry1, ref sError);
      }
      catch (Exception exe)
      {
      }
    }
    /// <summary>
    /// Every close path, including the window's close button and the Close calls after cancel or
    /// save, runs the default-server guard and is cancelled when it returns -1.
    /// </summary>
    private void frmUserDetails_FormClosing(object sender, FormClosingEventArgs e)
    {
      int iRet = -1;
      try
      {
        iRet = CheckDefaultServer();
        if (iRet == -1)
          e.Cancel = true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.ToString(), "", this.Name, "Masters");
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Keeps the server-only option usable only while a server name is shown.
    /// </summary>
    private void txtServer_TextChanged(object sender, EventArgs e)
    {
      if (txtServer.Text.Equals(string.Empty))
      {
        chkDefSrvrOnly.Enabled = false;
      }
      else
      {
        chkDefSrvrOnly.Enabled = true;
      }
    }

    private void lnkEmailSign_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {


        // Shows the email signature of the edited login through oTools.oICorrObj; any exception is
        // ignored.
        oTools.oICorrObj.ShowEmailSignature(suser, true);

      }
      catch (Exception exe)
      {

      }
    }

    /// <summary>
    /// Nothing is written here. A confirmed password is kept in sStampPwd and added to the next
    /// save's update; cancelling the dialog keeps any earlier value.
    /// </summary>
    private void btnStampPwd_Click(object sender, EventArgs e)
    {
      try
      {
        frmChangeUserPassword frmChangeUserPassword = new frmChangeUserPassword(ref oTools, suser, sUserName);
        frmChangeUserPassword.bStampPassword = true;
        frmChangeUserPassword.ShowDialog();
        if (frmChangeUserPassword.bClick)
        {
          bPwdChange = frmChangeUserPassword.bClick;
          sStampPwd = frmChangeUserPassword.sPwd;
        }



      }
      catch (Exception ex)
      {
        MessageBox.Show(oTools.GetMessage(ex.Message, Enumerators.MessageID.MSG_1100073, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, "btnpwd_Click", this.Name, "Masters");
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Clearing Tag as well makes the save write CALENDAR_ID as NULL.
    /// </summary>
    private void btnRemoveCalender_Click(object sender, EventArgs e)
    {

      txtNotifyCalendar.Text = "";
      txtNotifyCalendar.Tag = null;
    }

    /// <summary>
    /// Personal-folder-only forces the personal folder option on, unticks the other module options
    /// and locks their group. Unticking it unlocks the group and ticks every other option, whatever
    /// they were before.
    /// </summary>
    private void chkShowPersonalFolderOnly_CheckStateChanged(object sender, EventArgs e)
    {
      if (chkShowPersonalFolderOnly.CheckState == CheckState.Checked)
      {
        chkShowPF.CheckState = CheckState.Checked;
        groupBox4.Enabled = false;
        chkShowBOMSearch.CheckState = CheckState.Unchecked;
        chkShowCustReport.CheckState = CheckState.Unchecked;
        chkShowDashboard.CheckState = CheckState.Unchecked;
        chkShowDocSearch.CheckState = CheckState.Unchecked;
        chkShowEnterprise.CheckState = CheckState.Unchecked;
        chkShowPartSearch.CheckState = CheckState.Unchecked;
        chkShowTransmittal.CheckState = CheckState.Unchecked;
        chkShowWS.CheckState = CheckState.Unchecked;
        chkShowUtilities.CheckState = CheckState.Unchecked;
        chkShowControlPannel.CheckState = CheckState.Unchecked;
        chkShowGenealogy.CheckState = CheckState.Unchecked;
      }

      else
      {
        groupBox4.Enabled = true;
        chkShowBOMSearch.CheckState = CheckState.Checked;
        chkShowCustReport.CheckState = CheckState.Checked;
        chkShowDashboard.CheckState = CheckState.Checked;
        chkShowDocSearch.CheckState = CheckState.Checked;
        chkShowEnterprise.CheckState = CheckState.Checked;
        chkShowPartSearch.CheckState = CheckState.Checked;
        chkShowTransmittal.CheckState = CheckState.Checked;
        chkShowWS.CheckState = CheckState.Checked;
        chkShowUtilities.CheckState = CheckState.Checked;
        chkShowControlPannel.CheckState = CheckState.Checked;
        chkShowGenealogy.CheckState = CheckState.Checked;
      }

    }

    /// <summary>
    /// Paired with chkShowPF_CheckStateChanged: unticking the enterprise option ticks the personal
    /// folder option, so at least one of the two stays on.
    /// </summary>
    private void chkShowEnterprise_CheckStateChanged(object sender, EventArgs e)
    {
      if (chkShowEnterprise.CheckState == CheckState.Unchecked)
        chkShowPF.CheckState = CheckState.Checked;
    }

    /// <summary>
    /// The other half of the pair: unticking the personal folder option ticks the enterprise
    /// option.
    /// </summary>
    private void chkShowPF_CheckStateChanged(object sender, EventArgs e)
    {
      if (chkShowPF.CheckState == CheckState.Unchecked)
        chkShowEnterprise.CheckState = CheckState.Checked;
    }

    /// <summary>
    /// Fills oDsUserDetails with three queries in one call. A failed call with error text is shown
    /// and logged; the allow flags then keep 0, which turns the related duplicate checks off.
    /// </summary>
    private void GetUserDetails()
    {
      string[] sQry = new string[3];
      int iRet = -1;
      string sErr = string.Empty;
      try
      {
        // Table 1 has no filter, so it lists every user row, each MOBILE being the stored country
        // code plus number.
        sQry[0] = "*, SELECT ALLOW_LOGIN_WITH_EMAIL,ALLOW_LOGIN_WITH_MOBILE_NO FROM SYS_CONFIG";
        sQry[1] = "*, SELECT LOGIN_NAME,USER_NAME,EXT_MAIL_ID,MOBILE,USERDISABLED FROM USER_MSTR";
        sQry[2] = "*, SELECT ALLOW_SMS FROM CONFIG_MAIL";
        iRet = oTools.GetData(oTools.Native, sQry, ref oDsUserDetails, ref sErr);
        if (iRet != 1)
        {
          if (sErr != string.Empty && sErr.Length > 0)
            throw new Exception(sErr);
        }
        else if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 0 && oDsUserDetails.Tables[0].Rows.Count > 0)
        {
          int.TryParse(oDsUserDetails.Tables[0].Rows[0]["ALLOW_LOGIN_WITH_EMAIL"].ToString(), out iAllowLoginWithEmailId);
          int.TryParse(oDsUserDetails.Tables[0].Rows[0]["ALLOW_LOGIN_WITH_MOBILE_NO"].ToString(), out iAllowLoginWithMobile);
        }
        // The SMS switch is read on its own, even when table 0 had no row.
        if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 2 && oDsUserDetails.Tables[2].Rows.Count > 0)
        {
          int.TryParse(oDsUserDetails.Tables[2].Rows[0]["ALLOW_SMS"].ToString(), out iAllowSMS);
        }
      }
      catch (Exception ex)
      {
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
        }
        catch { }
        if (ex.Message.ToString().Trim().Length > 0)
          MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    /// <summary>
    /// To validate whether logging with same emailid and mobile no already exist
    /// </summary>
    private int ValidateLoginWithMobileandEmail()
    {
      // Returns 1 when the entered email and mobile do not clash with other logins in the
      // load-time snapshot, and -1 after showing the clash message. Each clash is raised as an
      // exception carrying that message, and with an empty snapshot every check is skipped.
      int iRetVal = -1;
      try
      {
        if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 1 && oDsUserDetails.Tables[1].Rows.Count > 0)
        {
          if (iAllowLoginWithEmailId == 1)
          {
            if (txtEmailId.Text.ToString().Trim() != "")
            {
              // Email clash: any other login with the same EXT_MAIL_ID, disabled or not.
              DataRow[] foundRows = oDsUserDetails.Tables[1].Select("EXT_MAIL_ID = '" + oTools.CompileSQL(txtEmailId.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(suser.ToString()) + "'");
              if (foundRows != null && foundRows.Length > 0)
                throw new Exception(WMsg.MsgManager.GetMessage("M_9576") + ".");
            }
          }
          if (iAllowLoginWithMobile == 1)
          {
            if (txtmobile.Text.ToString().Trim() != "")
            {
              // Mobile clash: any other enabled login whose MOBILE equals country code plus
              // number, so '+44' and '12345' are looked up as '+4412345'.
              DataRow[] foundRows = oDsUserDetails.Tables[1].Select("MOBILE = '" + oTools.CompileSQL(txtCountryCode.Text.ToString().Trim()) + oTools.CompileSQL(txtmobile.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(suser.ToString()) + "' AND USERDISABLED=0");
              if (foundRows != null && foundRows.Length > 0)
                throw new Exception(WMsg.MsgManager.GetMessage("M_9577") + ".");

              foundRows = null;
              // Also refused when that combined number is itself the login name of another enabled
              // user.
              foundRows= oDsUserDetails.Tables[1].Select("LOGIN_NAME = '" + oTools.CompileSQL(txtCountryCode.Text.ToString().Trim()) + oTools.CompileSQL(txtmobile.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(suser.ToString()) + "' AND USERDISABLED=0");
              if (foundRows != null && foundRows.Length > 0)
                throw new Exception(WMsg.MsgManager.GetMessage("M_9578") + ".");
            }
          }
          // With SMS on, the same MOBILE clash is checked even when login by mobile is off.
          if (iAllowSMS == 1)
          {
            if (txtmobile.Text.ToString().Trim() != "")
            {
              DataRow[] foundRows = oDsUserDetails.Tables[1].Select("MOBILE = '" + oTools.CompileSQL(txtCountryCode.Text.ToString().Trim()) + oTools.CompileSQL(txtmobile.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(suser.ToString()) + "' AND USERDISABLED=0");
              if (foundRows != null && foundRows.Length > 0)
              {
                throw new Exception(WMsg.MsgManager.GetMessage("M_9577") + ".");
              }
            }
          }
        }
        iRetVal = 1;
      }
      catch (Exception ex)
      {
        iRetVal = -1;
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
        }
        catch { }
        if (ex.Message.ToString().Trim().Length > 0)
          MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      return iRetVal;
    }
    /// <summary>
    /// Only unticking is checked. Re-enabling a user whose combined mobile is used by another
    /// enabled login, or is another enabled login's name, ticks the box again and shows why; the
    /// re-tick raises this handler with Checked, which does nothing.
    /// </summary>
    private void chkDisableUser_CheckStateChanged(object sender, EventArgs e)
    {
      try
      {
        if (chkDisableUser.CheckState == CheckState.Unchecked)//If Disable Checkbox Unchecked then chk for whether any other login user has this mobileno. 
        {
          if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 1 && oDsUserDetails.Tables[1].Rows.Count > 0)
          {
            if (iAllowLoginWithMobile == 1)
            {
              if (txtmobile.Text.ToString().Trim() != "")
              {
                DataRow[] foundRows = oDsUserDetails.Tables[1].Select("MOBILE = '" + oTools.CompileSQL(txtCountryCode.Text.ToString().Trim()) + oTools.CompileSQL(txtmobile.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(suser.ToString()) + "' AND USERDISABLED=0");
                if (foundRows != null && foundRows.Length > 0)
                {
                  chkDisableUser.Checked = true;
                  throw new Exception(WMsg.MsgManager.GetMessage("M_9577") + ".");
                }

                foundRows = null;
                foundRows= oDsUserDetails.Tables[1].Select("LOGIN_NAME = '" + oTools.CompileSQL(txtCountryCode.Text.ToString().Trim()) + oTools.CompileSQL(txtmobile.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(suser.ToString()) + "' AND USERDISABLED=0");
                if (foundRows != null && foundRows.Length > 0)
                {
                  chkDisableUser.Checked = true;
                  throw new Exception(WMsg.MsgManager.GetMessage("M_9580"));
                }
              }
            }
            if (iAllowSMS == 1)
            {
              if (txtmobile.Text.ToString().Trim() != "")
              {
                DataRow[] foundRows = oDsUserDetails.Tables[1].Select("MOBILE = '" + oTools.CompileSQL(txtCountryCode.Text.ToString().Trim()) + oTools.CompileSQL(txtmobile.Text.ToString().Trim()) + "' AND LOGIN_NAME <> '" + oTools.CompileSQL(suser.ToString()) + "' AND USERDISABLED=0");
                if (foundRows != null && foundRows.Length > 0)
                {
                  chkDisableUser.Checked = true;
                  throw new Exception(WMsg.MsgManager.GetMessage("M_9577") + ".");
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
        }
        catch { }
        if (ex.Message.ToString().Trim().Length > 0)
          MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }


    private void chkDenyExternal_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Opens the cost dialog with the user's numeric id and display string, passing the currency
    /// symbol without its parentheses, then reloads the shown cost through GetCostDetails.
    /// </summary>
    private void lnkDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      int iRet = -1;
      try
      {
        int iId = 0;
        string sUserVal = string.Empty;
        iRet = GetUserIdByLoginName(ref iId, ref sUserVal);
        if (iRet > 0)
        {
          frmUserCostDetails frm = new frmUserCostDetails(ref oTools);
          frm.sUserId = iId;
          frm.sUserNameString = sUserVal;
          if (!string.IsNullOrWhiteSpace(lblCostperHr.Text))
          {
            frm.sCurrencySymbol = lblCostperHr.Text.Replace("(", "").Replace(")", "");
          }
          frm.ShowDialog();
          GetCostDetails();
        }
      }
      catch (Exception ex)
      {
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
        }
        catch { }
        if (ex.Message.ToString().Trim().Length > 0)
          MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    /// <summary>
    /// Looks up USER_ID and a 'LOGIN (NAME)' display string for suser; returns 1 with both set when
    /// a row exists.
    /// </summary>
    private int GetUserIdByLoginName(ref int uId, ref string uString)
    {
      string[] sQry = new string[1];
      string sErr = string.Empty;
      DataSet ds = new DataSet();
      int iRetVal = -1;
      try
      {
        sQry[0] = "*, SELECT USER_ID,LOGIN_NAME+' ('+ USER_NAME +')' as USER_STRING FROM USER_MSTR WHERE LOGIN_NAME = N'" + oTools.CompileSQL(suser) + "'";
        iRetVal = oTools.GetData(oTools.Native, sQry, ref ds, ref sErr);
        if (iRetVal != -1)
        {
          if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
          {
            uId = Convert.ToInt32(ds.Tables[0].Rows[0]["USER_ID"].ToString());
            uString = ds.Tables[0].Rows[0]["USER_STRING"].ToString();
            iRetVal = 1;
          }
        }
        return iRetVal;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.ToString(), "", this.Name, "Masters");
        }
        catch
        {
        }
        return -1;
      }
    }

    /// <summary>
    /// Asks the web API for the user's details, passing the USER_PROPERTIES value as it stands. It
    /// shows COST_INTERNAL from the entry with the newest WITH_EFFECT_FROM, matching the load
    /// query's latest COST_PER_HR; an empty list shows 0.
    /// </summary>
    private void GetCostDetails()
    {
      int iRet = -1;
      cWebAPI objWebapi = new cWebAPI(ref oTools);
      Nucleus_GateWay.Utilities.DataRequest dataRequest = new Nucleus_GateWay.Utilities.DataRequest();
      DataSet dsUserCostDetails = new DataSet();
      try
      {
        int iId = 0;
        string sUserVal = string.Empty;
        iRet = GetUserIdByLoginName(ref iId, ref sUserVal);
        if (iRet > 0)
        {
          dataRequest.objectProperties = new List<Nucleus_GateWay.Utilities.ObjectProperty>();
          Nucleus_GateWay.Utilities.ObjectProperty objectProperty1 = new Nucleus_GateWay.Utilities.ObjectProperty();
          {
            objectProperty1.PROPERTY = "USER_ID";
            objectProperty1.PROPERTY_VALUE = iId;
          };
          dataRequest.objectProperties.Add(objectProperty1);

          Nucleus_GateWay.Utilities.ObjectProperty objectProperty2 = new Nucleus_GateWay.Utilities.ObjectProperty();
          {
            objectProperty2.PROPERTY = "USER_PROPERTIES";
            objectProperty2.PROPERTY_VALUE = 12;
          };
          dataRequest.objectProperties.Add(objectProperty2);

          dataRequest.Token = oTools.sToken;
          Nucleus_GateWay.Utilities.DataResponse oDataResponse = new Nucleus_GateWay.Utilities.DataResponse();
          oDataResponse = objWebapi.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("Master/GetUserDetails", dataRequest);
          // An empty Token in the response triggers oTools.Relogin; if that returns 1, the request
          // is sent once more with the refreshed sToken.
          if (oDataResponse != null && oDataResponse.Token.ToString().Length == 0)
          {
            string CallerMethodName = string.Empty;
            iRet = oTools.Relogin( ref CallerMethodName);
            if (iRet == 1)
            {
              dataRequest.Token = oTools.sToken;
              oDataResponse = objWebapi.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("Master/GetUserDetails", dataRequest);
            }
          }

          if (oDataResponse != null && oDataResponse.ProcessDetails[0].ProcessStatus == 1)
          {
            dsUserCostDetails = objWebapi.ConvertDataListToDataSet(oDataResponse.DataList);
            if (dsUserCostDetails != null && dsUserCostDetails.Tables.Count > 0 && dsUserCostDetails.Tables[0].Rows.Count > 0)
            {
              DataView dv = dsUserCostDetails.Tables[0].DefaultView;
              // Sorted newest first, so row 0 holds the current cost.
              dv.Sort = "WITH_EFFECT_FROM desc";
              DataTable sortedDT = dv.ToTable();
              if (sortedDT != null && sortedDT.Rows.Count > 0)
                nudCost.Value = Convert.ToDecimal(sortedDT.Rows[0]["COST_INTERNAL"].ToString());
            }
            else
            {
              nudCost.Value = 0;
            }

          }
          else if (oDataResponse != null && oDataResponse.ProcessDetails != null && oDataResponse.ProcessDetails.Count > 0)
          {
            List<Nucleus_GateWay.Utilities.ProcessDetail> processDetail = oDataResponse.ProcessDetails.Where(x => x.ProcessStatus != 1).ToList();
            // A failure with a message in the first error of the first process detail is raised
            // and shown; a failure without one passes silently.
            if (oDataResponse.ProcessDetails[0].ErrorDetails != null && oDataResponse.ProcessDetails[0].ErrorDetails.Count > 0 && !string.IsNullOrWhiteSpace(oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
            {
              throw new Exception(oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
            }
          }

        }
      }
      catch (Exception ex)
      {
        try
        {
          oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
        }
        catch { }
        if (ex.Message.ToString().Trim().Length > 0)
          MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    #region Dispose
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Designer components are released only on an explicit dispose.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region InitializeComponent
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUserDetails));
      this.groupBox12 = new System.Windows.Forms.GroupBox();
      this.lnkDetails = new System.Windows.Forms.LinkLabel();
      this.txtCountryCode = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.txtCreatedOn = new System.Windows.Forms.TextBox();
      this.lblCreatedBy = new System.Windows.Forms.Label();
      this.txtCreatedBy = new System.Windows.Forms.TextBox();
      this.lblCreatedOn = new System.Windows.Forms.Label();
      this.txtNationality = new System.Windows.Forms.TextBox();
      this.lblNationality = new System.Windows.Forms.Label();
      this.txtInitial = new System.Windows.Forms.TextBox();
      this.lblInitial = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.dtpWithvalidFrom = new System.Windows.Forms.DateTimePicker();
      this.nudCost = new System.Windows.Forms.NumericUpDown();
      this.lblWithAffectFrom = new System.Windows.Forms.Label();
      this.txtStaffCode = new System.Windows.Forms.TextBox();
      this.lblStaffcode = new System.Windows.Forms.Label();
      this.lblEmail = new System.Windows.Forms.Label();
      this.txtEmailId = new System.Windows.Forms.TextBox();
      this.txtmobile = new System.Windows.Forms.TextBox();
      this.txtAdd1 = new System.Windows.Forms.TextBox();
      this.lblCostperHr = new System.Windows.Forms.Label();
      this.txtphone = new System.Windows.Forms.TextBox();
      this.txtAdd4 = new System.Windows.Forms.TextBox();
      this.lblFax = new System.Windows.Forms.Label();
      this.lblcity = new System.Windows.Forms.Label();
      this.lblphone = new System.Windows.Forms.Label();
      this.dtpvalidTo = new System.Windows.Forms.DateTimePicker();
      this.txtcity = new System.Windows.Forms.TextBox();
      this.txtfax = new System.Windows.Forms.TextBox();
      this.lblmobile = new System.Windows.Forms.Label();
      this.txtpin = new System.Windows.Forms.TextBox();
      this.lblValidFrom = new System.Windows.Forms.Label();
      this.lblValidto = new System.Windows.Forms.Label();
      this.lblpin = new System.Windows.Forms.Label();
      this.dtpValidFrom = new System.Windows.Forms.DateTimePicker();
      this.txtAdd2 = new System.Windows.Forms.TextBox();
      this.txtAdd3 = new System.Windows.Forms.TextBox();
      this.lblAddress = new System.Windows.Forms.Label();
      this.lnkEmailSign = new System.Windows.Forms.LinkLabel();
      this.llblWindowsAuthenticationSettings = new System.Windows.Forms.LinkLabel();
      this.llblShowSignature = new System.Windows.Forms.LinkLabel();
      this.btnChkoutpath = new System.Windows.Forms.Button();
      this.btnSF = new System.Windows.Forms.Button();
      this.lblSSF = new System.Windows.Forms.Label();
      this.txtSP = new System.Windows.Forms.TextBox();
      this.lblDCP = new System.Windows.Forms.Label();
      this.txtCheckoutpath = new System.Windows.Forms.TextBox();
      this.groupBox11 = new System.Windows.Forms.GroupBox();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.groupBox5 = new System.Windows.Forms.GroupBox();
      this.chkVIPUser = new System.Windows.Forms.CheckBox();
      this.chkDisableUser = new System.Windows.Forms.CheckBox();
      this.chkDenyExtUrl = new System.Windows.Forms.CheckBox();
      this.chkDenySMS = new System.Windows.Forms.CheckBox();
      this.chkDenyExternal = new System.Windows.Forms.CheckBox();
      this.chkProjectSecurity = new System.Windows.Forms.CheckBox();
      this.chkShowPersonalFolderOnly = new System.Windows.Forms.CheckBox();
      this.btnStampPwd = new System.Windows.Forms.Button();
      this.chkProjectIndependentDocs = new System.Windows.Forms.CheckBox();
      this.chkDefSrvrOnly = new System.Windows.Forms.CheckBox();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.chkShowPF = new System.Windows.Forms.CheckBox();
      this.chkShowGenealogy = new System.Windows.Forms.CheckBox();
      this.chkShowUtilities = new System.Windows.Forms.CheckBox();
      this.chkShowControlPannel = new System.Windows.Forms.CheckBox();
      this.chkShowEnterprise = new System.Windows.Forms.CheckBox();
      this.chkShowWS = new System.Windows.Forms.CheckBox();
      this.chkShowBOMSearch = new System.Windows.Forms.CheckBox();
      this.chkShowTransmittal = new System.Windows.Forms.CheckBox();
      this.chkShowPartSearch = new System.Windows.Forms.CheckBox();
      this.chkShowDocSearch = new System.Windows.Forms.CheckBox();
      this.chkShowCustReport = new System.Windows.Forms.CheckBox();
      this.chkShowDashboard = new System.Windows.Forms.CheckBox();
      this.btnRemoveCalender = new System.Windows.Forms.Button();
      this.NtfyCalendar = new System.Windows.Forms.Label();
      this.btnNtfyCalendar = new System.Windows.Forms.Button();
      this.txtNotifyCalendar = new System.Windows.Forms.TextBox();
      this.btnServerclear = new System.Windows.Forms.Button();
      this.lblDS = new System.Windows.Forms.Label();
      this.btnDfltserver = new System.Windows.Forms.Button();
      this.txtServer = new System.Windows.Forms.TextBox();
      this.btnPathClear = new System.Windows.Forms.Button();
      this.groupBox14 = new System.Windows.Forms.GroupBox();
      this.chkShowmessage = new System.Windows.Forms.CheckBox();
      this.lblMtoP = new System.Windows.Forms.Label();
      this.txtMessagetoPopup = new System.Windows.Forms.TextBox();
      this.btncncl = new System.Windows.Forms.Button();
      this.button5 = new System.Windows.Forms.Button();
      this.ofdSP = new System.Windows.Forms.OpenFileDialog();
      this.fbdDefaultCP = new System.Windows.Forms.FolderBrowserDialog();
      this.groupBox12.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudCost)).BeginInit();
      this.groupBox11.SuspendLayout();
      this.groupBox5.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox12
      // 
      this.groupBox12.Controls.Add(this.lnkDetails);
      this.groupBox12.Controls.Add(this.txtCountryCode);
      this.groupBox12.Controls.Add(this.label2);
      this.groupBox12.Controls.Add(this.txtCreatedOn);
      this.groupBox12.Controls.Add(this.lblCreatedBy);
      this.groupBox12.Controls.Add(this.txtCreatedBy);
      this.groupBox12.Controls.Add(this.lblCreatedOn);
      this.groupBox12.Controls.Add(this.txtNationality);
      this.groupBox12.Controls.Add(this.lblNationality);
      this.groupBox12.Controls.Add(this.txtInitial);
      this.groupBox12.Controls.Add(this.lblInitial);
      this.groupBox12.Controls.Add(this.label1);
      this.groupBox12.Controls.Add(this.groupBox2);
      this.groupBox12.Controls.Add(this.groupBox1);
      this.groupBox12.Controls.Add(this.dtpWithvalidFrom);
      this.groupBox12.Controls.Add(this.nudCost);
      this.groupBox12.Controls.Add(this.lblWithAffectFrom);
      this.groupBox12.Controls.Add(this.txtStaffCode);
      this.groupBox12.Controls.Add(this.lblStaffcode);
      this.groupBox12.Controls.Add(this.lblEmail);
      this.groupBox12.Controls.Add(this.txtEmailId);
      this.groupBox12.Controls.Add(this.txtmobile);
      this.groupBox12.Controls.Add(this.txtAdd1);
      this.groupBox12.Controls.Add(this.lblCostperHr);
      this.groupBox12.Controls.Add(this.txtphone);
      this.groupBox12.Controls.Add(this.txtAdd4);
      this.groupBox12.Controls.Add(this.lblFax);
      this.groupBox12.Controls.Add(this.lblcity);
      this.groupBox12.Controls.Add(this.lblphone);
      this.groupBox12.Controls.Add(this.dtpvalidTo);
      this.groupBox12.Controls.Add(this.txtcity);
      this.groupBox12.Controls.Add(this.txtfax);
      this.groupBox12.Controls.Add(this.lblmobile);
      this.groupBox12.Controls.Add(this.txtpin);
      this.groupBox12.Controls.Add(this.lblValidFrom);
      this.groupBox12.Controls.Add(this.lblValidto);
      this.groupBox12.Controls.Add(this.lblpin);
      this.groupBox12.Controls.Add(this.dtpValidFrom);
      this.groupBox12.Controls.Add(this.txtAdd2);
      this.groupBox12.Controls.Add(this.txtAdd3);
      this.groupBox12.Controls.Add(this.lblAddress);
      resources.ApplyResources(this.groupBox12, "groupBox12");
      this.groupBox12.Name = "groupBox12";
      this.groupBox12.TabStop = false;
      // 
      // lnkDetails
      // 
      resources.ApplyResources(this.lnkDetails, "lnkDetails");
      this.lnkDetails.Name = "lnkDetails";
      this.lnkDetails.TabStop = true;
      this.lnkDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDetails_LinkClicked);
      // 
      // txtCountryCode
      // 
      resources.ApplyResources(this.txtCountryCode, "txtCountryCode");
      this.txtCountryCode.Name = "txtCountryCode";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // txtCreatedOn
      // 
      resources.ApplyResources(this.txtCreatedOn, "txtCreatedOn");
      this.txtCreatedOn.Name = "txtCreatedOn";
      // 
      // lblCreatedBy
      // 
      resources.ApplyResources(this.lblCreatedBy, "lblCreatedBy");
      this.lblCreatedBy.Name = "lblCreatedBy";
      // 
      // txtCreatedBy
      // 
      resources.ApplyResources(this.txtCreatedBy, "txtCreatedBy");
      this.txtCreatedBy.Name = "txtCreatedBy";
      // 
      // lblCreatedOn
      // 
      resources.ApplyResources(this.lblCreatedOn, "lblCreatedOn");
      this.lblCreatedOn.Name = "lblCreatedOn";
      // 
      // txtNationality
      // 
      resources.ApplyResources(this.txtNationality, "txtNationality");
      this.txtNationality.Name = "txtNationality";
      // 
      // lblNationality
      // 
      resources.ApplyResources(this.lblNationality, "lblNationality");
      this.lblNationality.Name = "lblNationality";
      // 
      // txtInitial
      // 
      resources.ApplyResources(this.txtInitial, "txtInitial");
      this.txtInitial.Name = "txtInitial";
      this.txtInitial.TextChanged += new System.EventHandler(this.txtInitial_TextChanged);
      // 
      // lblInitial
      // 
      resources.ApplyResources(this.lblInitial, "lblInitial");
      this.lblInitial.Name = "lblInitial";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // dtpWithvalidFrom
      // 
      resources.ApplyResources(this.dtpWithvalidFrom, "dtpWithvalidFrom");
      this.dtpWithvalidFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtpWithvalidFrom.Name = "dtpWithvalidFrom";
      this.dtpWithvalidFrom.ShowCheckBox = true;
      // 
      // nudCost
      // 
      this.nudCost.DecimalPlaces = 2;
      resources.ApplyResources(this.nudCost, "nudCost");
      this.nudCost.Maximum = new decimal(new int[] {
            -1530494977,
            232830,
            0,
            131072});
      this.nudCost.Name = "nudCost";
      this.nudCost.ReadOnly = true;
      // 
      // lblWithAffectFrom
      // 
      resources.ApplyResources(this.lblWithAffectFrom, "lblWithAffectFrom");
      this.lblWithAffectFrom.Name = "lblWithAffectFrom";
      // 
      // txtStaffCode
      // 
      resources.ApplyResources(this.txtStaffCode, "txtStaffCode");
      this.txtStaffCode.Name = "txtStaffCode";
      // 
      // lblStaffcode
      // 
      resources.ApplyResources(this.lblStaffcode, "lblStaffcode");
      this.lblStaffcode.Name = "lblStaffcode";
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
      // txtmobile
      // 
      resources.ApplyResources(this.txtmobile, "txtmobile");
      this.txtmobile.Name = "txtmobile";
      // 
      // txtAdd1
      // 
      resources.ApplyResources(this.txtAdd1, "txtAdd1");
      this.txtAdd1.Name = "txtAdd1";
      // 
      // lblCostperHr
      // 
      resources.ApplyResources(this.lblCostperHr, "lblCostperHr");
      this.lblCostperHr.Name = "lblCostperHr";
      // 
      // txtphone
      // 
      resources.ApplyResources(this.txtphone, "txtphone");
      this.txtphone.Name = "txtphone";
      // 
      // txtAdd4
      // 
      resources.ApplyResources(this.txtAdd4, "txtAdd4");
      this.txtAdd4.Name = "txtAdd4";
      // 
      // lblFax
      // 
      resources.ApplyResources(this.lblFax, "lblFax");
      this.lblFax.Name = "lblFax";
      // 
      // lblcity
      // 
      resources.ApplyResources(this.lblcity, "lblcity");
      this.lblcity.Name = "lblcity";
      // 
      // lblphone
      // 
      resources.ApplyResources(this.lblphone, "lblphone");
      this.lblphone.Name = "lblphone";
      // 
      // dtpvalidTo
      // 
      resources.ApplyResources(this.dtpvalidTo, "dtpvalidTo");
      this.dtpvalidTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtpvalidTo.Name = "dtpvalidTo";
      this.dtpvalidTo.ShowCheckBox = true;
      // 
      // txtcity
      // 
      resources.ApplyResources(this.txtcity, "txtcity");
      this.txtcity.Name = "txtcity";
      // 
      // txtfax
      // 
      resources.ApplyResources(this.txtfax, "txtfax");
      this.txtfax.Name = "txtfax";
      // 
      // lblmobile
      // 
      resources.ApplyResources(this.lblmobile, "lblmobile");
      this.lblmobile.Name = "lblmobile";
      // 
      // txtpin
      // 
      resources.ApplyResources(this.txtpin, "txtpin");
      this.txtpin.Name = "txtpin";
      // 
      // lblValidFrom
      // 
      resources.ApplyResources(this.lblValidFrom, "lblValidFrom");
      this.lblValidFrom.Name = "lblValidFrom";
      // 
      // lblValidto
      // 
      resources.ApplyResources(this.lblValidto, "lblValidto");
      this.lblValidto.Name = "lblValidto";
      // 
      // lblpin
      // 
      resources.ApplyResources(this.lblpin, "lblpin");
      this.lblpin.Name = "lblpin";
      // 
      // dtpValidFrom
      // 
      resources.ApplyResources(this.dtpValidFrom, "dtpValidFrom");
      this.dtpValidFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtpValidFrom.Name = "dtpValidFrom";
      this.dtpValidFrom.ShowCheckBox = true;
      // 
      // txtAdd2
      // 
      resources.ApplyResources(this.txtAdd2, "txtAdd2");
      this.txtAdd2.Name = "txtAdd2";
      // 
      // txtAdd3
      // 
      resources.ApplyResources(this.txtAdd3, "txtAdd3");
      this.txtAdd3.Name = "txtAdd3";
      // 
      // lblAddress
      // 
      resources.ApplyResources(this.lblAddress, "lblAddress");
      this.lblAddress.Name = "lblAddress";
      // 
      // lnkEmailSign
      // 
      resources.ApplyResources(this.lnkEmailSign, "lnkEmailSign");
      this.lnkEmailSign.Name = "lnkEmailSign";
      this.lnkEmailSign.TabStop = true;
      this.lnkEmailSign.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEmailSign_LinkClicked);
      // 
      // llblWindowsAuthenticationSettings
      // 
      resources.ApplyResources(this.llblWindowsAuthenticationSettings, "llblWindowsAuthenticationSettings");
      this.llblWindowsAuthenticationSettings.Name = "llblWindowsAuthenticationSettings";
      this.llblWindowsAuthenticationSettings.TabStop = true;
      this.llblWindowsAuthenticationSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblWindowsAuthenticationSettings_LinkClicked);
      // 
      // llblShowSignature
      // 
      resources.ApplyResources(this.llblShowSignature, "llblShowSignature");
      this.llblShowSignature.Name = "llblShowSignature";
      this.llblShowSignature.TabStop = true;
      this.llblShowSignature.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblShowSignature_LinkClicked);
      // 
      // btnChkoutpath
      // 
      resources.ApplyResources(this.btnChkoutpath, "btnChkoutpath");
      this.btnChkoutpath.Name = "btnChkoutpath";
      this.btnChkoutpath.UseVisualStyleBackColor = true;
      this.btnChkoutpath.Click += new System.EventHandler(this.button12_Click);
      // 
      // btnSF
      // 
      resources.ApplyResources(this.btnSF, "btnSF");
      this.btnSF.Name = "btnSF";
      this.btnSF.UseVisualStyleBackColor = true;
      this.btnSF.Click += new System.EventHandler(this.btnSF_Click);
      // 
      // lblSSF
      // 
      resources.ApplyResources(this.lblSSF, "lblSSF");
      this.lblSSF.Name = "lblSSF";
      // 
      // txtSP
      // 
      resources.ApplyResources(this.txtSP, "txtSP");
      this.txtSP.Name = "txtSP";
      this.txtSP.ReadOnly = true;
      // 
      // lblDCP
      // 
      resources.ApplyResources(this.lblDCP, "lblDCP");
      this.lblDCP.Name = "lblDCP";
      // 
      // txtCheckoutpath
      // 
      resources.ApplyResources(this.txtCheckoutpath, "txtCheckoutpath");
      this.txtCheckoutpath.Name = "txtCheckoutpath";
      // 
      // groupBox11
      // 
      this.groupBox11.Controls.Add(this.groupBox3);
      this.groupBox11.Controls.Add(this.groupBox5);
      this.groupBox11.Controls.Add(this.groupBox4);
      this.groupBox11.Controls.Add(this.llblWindowsAuthenticationSettings);
      this.groupBox11.Controls.Add(this.llblShowSignature);
      this.groupBox11.Controls.Add(this.lnkEmailSign);
      this.groupBox11.Controls.Add(this.btnRemoveCalender);
      this.groupBox11.Controls.Add(this.NtfyCalendar);
      this.groupBox11.Controls.Add(this.btnNtfyCalendar);
      this.groupBox11.Controls.Add(this.txtNotifyCalendar);
      this.groupBox11.Controls.Add(this.btnServerclear);
      this.groupBox11.Controls.Add(this.lblDS);
      this.groupBox11.Controls.Add(this.btnDfltserver);
      this.groupBox11.Controls.Add(this.txtServer);
      this.groupBox11.Controls.Add(this.btnPathClear);
      this.groupBox11.Controls.Add(this.btnChkoutpath);
      this.groupBox11.Controls.Add(this.btnSF);
      this.groupBox11.Controls.Add(this.groupBox14);
      this.groupBox11.Controls.Add(this.lblSSF);
      this.groupBox11.Controls.Add(this.txtSP);
      this.groupBox11.Controls.Add(this.lblDCP);
      this.groupBox11.Controls.Add(this.txtCheckoutpath);
      this.groupBox11.Controls.Add(this.chkShowmessage);
      this.groupBox11.Controls.Add(this.lblMtoP);
      this.groupBox11.Controls.Add(this.txtMessagetoPopup);
      resources.ApplyResources(this.groupBox11, "groupBox11");
      this.groupBox11.Name = "groupBox11";
      this.groupBox11.TabStop = false;
      // 
      // groupBox3
      // 
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // groupBox5
      // 
      this.groupBox5.Controls.Add(this.chkVIPUser);
      this.groupBox5.Controls.Add(this.chkDisableUser);
      this.groupBox5.Controls.Add(this.chkDenyExtUrl);
      this.groupBox5.Controls.Add(this.chkDenySMS);
      this.groupBox5.Controls.Add(this.chkDenyExternal);
      this.groupBox5.Controls.Add(this.chkProjectSecurity);
      this.groupBox5.Controls.Add(this.chkShowPersonalFolderOnly);
      this.groupBox5.Controls.Add(this.btnStampPwd);
      this.groupBox5.Controls.Add(this.chkProjectIndependentDocs);
      this.groupBox5.Controls.Add(this.chkDefSrvrOnly);
      resources.ApplyResources(this.groupBox5, "groupBox5");
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.TabStop = false;
      // 
      // chkVIPUser
      // 
      resources.ApplyResources(this.chkVIPUser, "chkVIPUser");
      this.chkVIPUser.Name = "chkVIPUser";
      this.chkVIPUser.UseVisualStyleBackColor = true;
      // 
      // chkDisableUser
      // 
      resources.ApplyResources(this.chkDisableUser, "chkDisableUser");
      this.chkDisableUser.Name = "chkDisableUser";
      this.chkDisableUser.UseVisualStyleBackColor = true;
      this.chkDisableUser.CheckStateChanged += new System.EventHandler(this.chkDisableUser_CheckStateChanged);
      // 
      // chkDenyExtUrl
      // 
      resources.ApplyResources(this.chkDenyExtUrl, "chkDenyExtUrl");
      this.chkDenyExtUrl.Name = "chkDenyExtUrl";
      this.chkDenyExtUrl.UseVisualStyleBackColor = true;
      // 
      // chkDenySMS
      // 
      resources.ApplyResources(this.chkDenySMS, "chkDenySMS");
      this.chkDenySMS.Name = "chkDenySMS";
      this.chkDenySMS.UseVisualStyleBackColor = true;
      this.chkDenySMS.CheckedChanged += new System.EventHandler(this.chkDenyExternal_CheckedChanged);
      // 
      // chkDenyExternal
      // 
      resources.ApplyResources(this.chkDenyExternal, "chkDenyExternal");
      this.chkDenyExternal.Name = "chkDenyExternal";
      this.chkDenyExternal.UseVisualStyleBackColor = true;
      this.chkDenyExternal.CheckedChanged += new System.EventHandler(this.chkDenyExternal_CheckedChanged);
      // 
      // chkProjectSecurity
      // 
      resources.ApplyResources(this.chkProjectSecurity, "chkProjectSecurity");
      this.chkProjectSecurity.Name = "chkProjectSecurity";
      this.chkProjectSecurity.UseVisualStyleBackColor = true;
      this.chkProjectSecurity.CheckedChanged += new System.EventHandler(this.chkProjectSecurity_CheckedChanged);
      // 
      // chkShowPersonalFolderOnly
      // 
      resources.ApplyResources(this.chkShowPersonalFolderOnly, "chkShowPersonalFolderOnly");
      this.chkShowPersonalFolderOnly.Name = "chkShowPersonalFolderOnly";
      this.chkShowPersonalFolderOnly.UseVisualStyleBackColor = true;
      this.chkShowPersonalFolderOnly.CheckStateChanged += new System.EventHandler(this.chkShowPersonalFolderOnly_CheckStateChanged);
      // 
      // btnStampPwd
      // 
      resources.ApplyResources(this.btnStampPwd, "btnStampPwd");
      this.btnStampPwd.Name = "btnStampPwd";
      this.btnStampPwd.UseVisualStyleBackColor = true;
      this.btnStampPwd.Click += new System.EventHandler(this.btnStampPwd_Click);
      // 
      // chkProjectIndependentDocs
      // 
      resources.ApplyResources(this.chkProjectIndependentDocs, "chkProjectIndependentDocs");
      this.chkProjectIndependentDocs.Name = "chkProjectIndependentDocs";
      this.chkProjectIndependentDocs.UseVisualStyleBackColor = true;
      this.chkProjectIndependentDocs.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
      // 
      // chkDefSrvrOnly
      // 
      resources.ApplyResources(this.chkDefSrvrOnly, "chkDefSrvrOnly");
      this.chkDefSrvrOnly.Name = "chkDefSrvrOnly";
      this.chkDefSrvrOnly.UseVisualStyleBackColor = true;
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.chkShowPF);
      this.groupBox4.Controls.Add(this.chkShowGenealogy);
      this.groupBox4.Controls.Add(this.chkShowUtilities);
      this.groupBox4.Controls.Add(this.chkShowControlPannel);
      this.groupBox4.Controls.Add(this.chkShowEnterprise);
      this.groupBox4.Controls.Add(this.chkShowWS);
      this.groupBox4.Controls.Add(this.chkShowBOMSearch);
      this.groupBox4.Controls.Add(this.chkShowTransmittal);
      this.groupBox4.Controls.Add(this.chkShowPartSearch);
      this.groupBox4.Controls.Add(this.chkShowDocSearch);
      this.groupBox4.Controls.Add(this.chkShowCustReport);
      this.groupBox4.Controls.Add(this.chkShowDashboard);
      resources.ApplyResources(this.groupBox4, "groupBox4");
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.TabStop = false;
      // 
      // chkShowPF
      // 
      resources.ApplyResources(this.chkShowPF, "chkShowPF");
      this.chkShowPF.Name = "chkShowPF";
      this.chkShowPF.UseVisualStyleBackColor = true;
      this.chkShowPF.CheckStateChanged += new System.EventHandler(this.chkShowPF_CheckStateChanged);
      // 
      // chkShowGenealogy
      // 
      resources.ApplyResources(this.chkShowGenealogy, "chkShowGenealogy");
      this.chkShowGenealogy.Name = "chkShowGenealogy";
      this.chkShowGenealogy.UseVisualStyleBackColor = true;
      // 
      // chkShowUtilities
      // 
      resources.ApplyResources(this.chkShowUtilities, "chkShowUtilities");
      this.chkShowUtilities.Name = "chkShowUtilities";
      this.chkShowUtilities.UseVisualStyleBackColor = true;
      // 
      // chkShowControlPannel
      // 
      resources.ApplyResources(this.chkShowControlPannel, "chkShowControlPannel");
      this.chkShowControlPannel.Name = "chkShowControlPannel";
      this.chkShowControlPannel.UseVisualStyleBackColor = true;
      // 
      // chkShowEnterprise
      // 
      resources.ApplyResources(this.chkShowEnterprise, "chkShowEnterprise");
      this.chkShowEnterprise.Name = "chkShowEnterprise";
      this.chkShowEnterprise.UseVisualStyleBackColor = true;
      this.chkShowEnterprise.CheckStateChanged += new System.EventHandler(this.chkShowEnterprise_CheckStateChanged);
      // 
      // chkShowWS
      // 
      resources.ApplyResources(this.chkShowWS, "chkShowWS");
      this.chkShowWS.Name = "chkShowWS";
      this.chkShowWS.UseVisualStyleBackColor = true;
      // 
      // chkShowBOMSearch
      // 
      resources.ApplyResources(this.chkShowBOMSearch, "chkShowBOMSearch");
      this.chkShowBOMSearch.Name = "chkShowBOMSearch";
      this.chkShowBOMSearch.UseVisualStyleBackColor = true;
      // 
      // chkShowTransmittal
      // 
      resources.ApplyResources(this.chkShowTransmittal, "chkShowTransmittal");
      this.chkShowTransmittal.Name = "chkShowTransmittal";
      this.chkShowTransmittal.UseVisualStyleBackColor = true;
      // 
      // chkShowPartSearch
      // 
      resources.ApplyResources(this.chkShowPartSearch, "chkShowPartSearch");
      this.chkShowPartSearch.Name = "chkShowPartSearch";
      this.chkShowPartSearch.UseVisualStyleBackColor = true;
      // 
      // chkShowDocSearch
      // 
      resources.ApplyResources(this.chkShowDocSearch, "chkShowDocSearch");
      this.chkShowDocSearch.Name = "chkShowDocSearch";
      this.chkShowDocSearch.UseVisualStyleBackColor = true;
      // 
      // chkShowCustReport
      // 
      resources.ApplyResources(this.chkShowCustReport, "chkShowCustReport");
      this.chkShowCustReport.Name = "chkShowCustReport";
      this.chkShowCustReport.UseVisualStyleBackColor = true;
      // 
      // chkShowDashboard
      // 
      resources.ApplyResources(this.chkShowDashboard, "chkShowDashboard");
      this.chkShowDashboard.Name = "chkShowDashboard";
      this.chkShowDashboard.UseVisualStyleBackColor = true;
      // 
      // btnRemoveCalender
      // 
      resources.ApplyResources(this.btnRemoveCalender, "btnRemoveCalender");
      this.btnRemoveCalender.Name = "btnRemoveCalender";
      this.btnRemoveCalender.UseVisualStyleBackColor = true;
      this.btnRemoveCalender.Click += new System.EventHandler(this.btnRemoveCalender_Click);
      // 
      // NtfyCalendar
      // 
      resources.ApplyResources(this.NtfyCalendar, "NtfyCalendar");
      this.NtfyCalendar.Name = "NtfyCalendar";
      // 
      // btnNtfyCalendar
      // 
      resources.ApplyResources(this.btnNtfyCalendar, "btnNtfyCalendar");
      this.btnNtfyCalendar.Name = "btnNtfyCalendar";
      this.btnNtfyCalendar.UseVisualStyleBackColor = true;
      this.btnNtfyCalendar.Click += new System.EventHandler(this.btnNtfyCalendar_Click);
      // 
      // txtNotifyCalendar
      // 
      resources.ApplyResources(this.txtNotifyCalendar, "txtNotifyCalendar");
      this.txtNotifyCalendar.Name = "txtNotifyCalendar";
      this.txtNotifyCalendar.ReadOnly = true;
      // 
      // btnServerclear
      // 
      resources.ApplyResources(this.btnServerclear, "btnServerclear");
      this.btnServerclear.Name = "btnServerclear";
      this.btnServerclear.UseVisualStyleBackColor = true;
      this.btnServerclear.Click += new System.EventHandler(this.btnServerclear_Click);
      // 
      // lblDS
      // 
      resources.ApplyResources(this.lblDS, "lblDS");
      this.lblDS.Name = "lblDS";
      // 
      // btnDfltserver
      // 
      resources.ApplyResources(this.btnDfltserver, "btnDfltserver");
      this.btnDfltserver.Name = "btnDfltserver";
      this.btnDfltserver.UseVisualStyleBackColor = true;
      this.btnDfltserver.Click += new System.EventHandler(this.btnDfltserver_Click);
      // 
      // txtServer
      // 
      resources.ApplyResources(this.txtServer, "txtServer");
      this.txtServer.Name = "txtServer";
      this.txtServer.ReadOnly = true;
      this.txtServer.TextChanged += new System.EventHandler(this.txtServer_TextChanged);
      // 
      // btnPathClear
      // 
      resources.ApplyResources(this.btnPathClear, "btnPathClear");
      this.btnPathClear.Name = "btnPathClear";
      this.btnPathClear.UseVisualStyleBackColor = true;
      this.btnPathClear.Click += new System.EventHandler(this.btnPathClear_Click);
      // 
      // groupBox14
      // 
      resources.ApplyResources(this.groupBox14, "groupBox14");
      this.groupBox14.Name = "groupBox14";
      this.groupBox14.TabStop = false;
      // 
      // chkShowmessage
      // 
      resources.ApplyResources(this.chkShowmessage, "chkShowmessage");
      this.chkShowmessage.Name = "chkShowmessage";
      this.chkShowmessage.UseVisualStyleBackColor = true;
      this.chkShowmessage.CheckedChanged += new System.EventHandler(this.chkShowmessage_CheckedChanged);
      // 
      // lblMtoP
      // 
      resources.ApplyResources(this.lblMtoP, "lblMtoP");
      this.lblMtoP.Name = "lblMtoP";
      // 
      // txtMessagetoPopup
      // 
      resources.ApplyResources(this.txtMessagetoPopup, "txtMessagetoPopup");
      this.txtMessagetoPopup.Name = "txtMessagetoPopup";
      this.txtMessagetoPopup.ReadOnly = true;
      this.txtMessagetoPopup.TextChanged += new System.EventHandler(this.txtMessagetoPopup_TextChanged);
      // 
      // btncncl
      // 
      resources.ApplyResources(this.btncncl, "btncncl");
      this.btncncl.Name = "btncncl";
      this.btncncl.UseVisualStyleBackColor = true;
      this.btncncl.Click += new System.EventHandler(this.btncncl_Click);
      // 
      // button5
      // 
      resources.ApplyResources(this.button5, "button5");
      this.button5.Name = "button5";
      this.button5.UseVisualStyleBackColor = true;
      this.button5.Click += new System.EventHandler(this.button5_Click);
      // 
      // frmUserDetails
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btncncl);
      this.Controls.Add(this.button5);
      this.Controls.Add(this.groupBox11);
      this.Controls.Add(this.groupBox12);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.Name = "frmUserDetails";
      this.ShowInTaskbar = false;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmUserDetails_FormClosing);
      this.Load += new System.EventHandler(this.frmUserDetails_Load);
      this.groupBox12.ResumeLayout(false);
      this.groupBox12.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudCost)).EndInit();
      this.groupBox11.ResumeLayout(false);
      this.groupBox11.PerformLayout();
      this.groupBox5.ResumeLayout(false);
      this.groupBox5.PerformLayout();
      this.groupBox4.ResumeLayout(false);
      this.groupBox4.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}

/*
 * Edits a rule that files objects of one type into a target folder when they match all of its
 * conditions: project, users or purpose text. Conditions are held as rows in oDsDefaultProperties,
 * a one-table DataSet bound to the grid. Load fills those rows and the text boxes from the stored
 * rule for the incoming folder, and the search buttons add rows. OK creates the WS_RULE_MASTER row
 * for the folder and object type if none exists, then replaces its WS_RULE_DETAIL rows with the
 * table's rows. The caller sets ObjectType and SelectedFolderId before showing the form and reads
 * SelectedFolderId back after it closes. Several handlers recompute whether OK is enabled from
 * whether any of the three condition text boxes holds text.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.Data.SqlClient;
using Search;
using System.Reflection;

namespace Utilities
{
    public partial class frmCreateRule : Form
    {
        /// <summary>
        /// Tools instance passed to the constructor. It runs every query and statement, writes the
        /// error log and supplies the message box caption.
        /// </summary>
        Shared.Tools oTools;
        /// <summary>
        /// Flipped on each legend link click, together with the priority panel's state.
        /// </summary>
        private bool iFlag = false;
        /// <summary>
        /// Folder whose rule is being edited. Load sets it from SelectedFolderId and the folder
        /// picker replaces it. It is the FOLDER_ID in every rule query, and OK and Cancel copy it
        /// to iNewFolderId.
        /// </summary>
        private int iTargetFolderId = -1;
        /// <summary>
        /// Set from the picker dialog's NewFolderId before that dialog is shown.
        /// </summary>
        private int iCreateFolderId = -1;
        /// <summary>
        /// RULE_ID that OK reads back after making sure the master row exists. It keys both the
        /// delete and the inserts of the detail rows.
        /// </summary>
        private int iCurrentRuleId = -1;
        private string sObject_Type = string.Empty;
        /// <summary>
        /// Backing field for SelectedFolderId. The caller writes it before the form loads, and
        /// FormClosing overwrites it with iNewFolderId.
        /// </summary>
        private int iSelectedFolderId = -1;
        /// <summary>
        /// Stays -1 unless OK succeeds, Cancel runs or the caller sets NewFolderId.
        /// </summary>
        private int iNewFolderId = -1;
        /// <summary>
        /// Backing field for ObjectType. Load's captions, the picker and OK accept only TSK, DOC,
        /// DCR, DCN, MOM, MYD, PRT and BOM. OK writes it into OBJECT_TYPE.
        /// </summary>
        private string oObjectType = string.Empty;
        public bool IsAdminUser;
        public Shared.Enumerators.Objects eObject;
        private Tools.FolderPurpose oPurpose;
        /// <summary>
        /// Condition rows shown in the grid, with columns CRITERIA_DESCRIPTION, FIELD_NAME, VALUE,
        /// VALUE_ID and TYPE. Clear sets it to null, so every handler that adds rows calls
        /// CreateBaseTable first when it is null.
        /// </summary>
        private DataSet oDsDefaultProperties;

        /// <summary>
        /// Display name of the target folder. Load fills it from WS_FOLDER and the picker replaces
        /// it. OK refuses to save while it is empty.
        /// </summary>
        private string sFolderName = string.Empty;
        /// <summary>
        /// Input and output of the form. Before showing, it is the folder whose rule is loaded.
        /// After closing, it holds the folder id set by OK or Cancel.
        /// </summary>
        public int SelectedFolderId
        {
            get
            {
                return iSelectedFolderId;
            }
            set
            {
                iSelectedFolderId = value;
            }
        }
        /// <summary>
        /// Result folder id. OK and Cancel set it to the target folder, and FormClosing copies it
        /// into SelectedFolderId.
        /// </summary>
        public int NewFolderId
        {
            get
            {
                return iNewFolderId;
            }
            set
            {
                iNewFolderId = value;
            }
        }
        public Tools.FolderPurpose Purpose
        {
            get
            {
                return oPurpose;
            }
            set
            {
                oPurpose = value;
            }
        }
        /// <summary>
        /// Object type code, such as TSK or DOC. It must be set before the form loads because Load
        /// picks the captions from it.
        /// </summary>
        public string ObjectType
        {
            get
            {
                return oObjectType;
            }
            set
            {
                oObjectType = value;
            }
        }
        /// <summary>
        /// The tools reference is only stored. InitializeComponent runs first so the designer
        /// controls exist before any handler can fire.
        /// </summary>
        public frmCreateRule(ref Tools roTools)
        {
            InitializeComponent();
            this.oTools = roTools;
        }
        /// <summary>
        /// Prepares the form in its compact layout. If the incoming folder id is positive, Load
        /// rebuilds the condition rows, the three text boxes and the folder name from the stored
        /// rule, then starts localization. Any exception is shown and logged, and the form stays
        /// open.
        /// </summary>
        private void frmCreateRule_Load(object sender, EventArgs e)
        {

            DataSet oDsResults = new DataSet();
            string summary = ObjectType;
            int iReturn = -1;
            string sMessage = string.Empty;
            string sSQL = string.Empty;
            string sMessageSession = string.Empty;
            string[] sa = new string[1];

            // The date pickers, the Advanced button and the priority panel start disabled or
            // hidden. OK stays disabled until a condition exists.
            this.dTPPlannedFinishedDate.Enabled = false;
            this.dTPScheduledfFinishedDate.Enabled = false;
            this.dTPScheduledStrtDate.Enabled = false;
            this.btnAdvanced.Visible = false;
            this.btnOK.Enabled = false;
            this.pnlRulesPriority.Enabled = false;
            this.pnlRulesPriority.Visible = false;
            // Runs before the try so the table exists and the grid is bound before any loaded rows
            // are added. It catches its own errors.
            CreateBaseTable();
            try
            {
                // Fixed compact size with the conditions group hidden, so the grid is not visible
                // to the user.
                this.Height = 299;
                this.Width = 496;
                this.gboconditions.Visible = false;
                DataRow oDataRow;

                // The frmAddFolder instance is never shown here. iTargetFolderId is read back from
                // its SelectedFolderId property right after being assigned through it.
                frmAddFolder CreateFolderForm = new frmAddFolder(ref oTools);
                CreateFolderForm.Purpose = Tools.FolderPurpose.AddFolderFromUtilities;
                CreateFolderForm.SelectedFolderId = this.SelectedFolderId;
                iTargetFolderId = CreateFolderForm.SelectedFolderId;
                string sPurpose = txtPurposeContains.Text.ToString();
                // Sets the group and label captions for the object type. Unknown codes keep the
                // captions from the resources.
                switch (oObjectType)
                {
                    case "TSK":
                        gboObjectSelectedConditions.Text = "When I get Tasks with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected Tasks to the folder";
                        break;
                    case "DOC":
                        gboObjectSelectedConditions.Text = "When I get Documents with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected Documents to the folder";
                        break;
                    case "DCR":
                        gboObjectSelectedConditions.Text = "When I get Change Request with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected Change Request to the folder";
                        break;
                    case "DCN":
                        gboObjectSelectedConditions.Text = "When I get Change Note with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected Change Note to the folder";
                        break;
                    case "MOM":
                        gboObjectSelectedConditions.Text = "When I get Action Items with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected Action Items to the folder";
                        break;
                    case "MYD":
                        gboObjectSelectedConditions.Text = "When I get My Documents with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected My Documents to the folder";
                        break;
                    case "PRT":
                        gboObjectSelectedConditions.Text = "When I get Part with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected Part to the folder";
                        break;
                    case "BOM":
                        gboObjectSelectedConditions.Text = "When I get BOM with all of the selected conditions";
                        lblSelectFolder.Text = "&Move the selected BOM to the folder";
                        break;
                    default:
                        break;
                }
                // The default of -1, or any id of zero or below, skips loading, so the boxes stay
                // empty and OK stays disabled.
                if (iTargetFolderId > 0)
                {
                    // Joins detail rows to their master for this folder. Object type is not
                    // filtered, so detail rows of every rule on the folder are returned.
                    sa[0] = "*, SELECT * FROM WS_RULE_DETAIL WRD INNER JOIN WS_RULE_MASTER WRM ON WRM.RULE_ID=WRD.RULE_ID WHERE WRM.FOLDER_ID =" + iTargetFolderId.ToString();
                    iReturn = oTools.GetData(oTools.Native, sa, ref oDsResults, ref sMessageSession);

                    string sProjectNo = string.Empty;
                    string sUserName = string.Empty;
                    string sPurposes = string.Empty;

                    // A GetData result of 1 is treated as success, and an empty result leaves the
                    // boxes unchanged.
                    if (iReturn == 1 && oDsResults != null && oDsResults.Tables.Count > 0 && oDsResults.Tables[0].Rows.Count > 0)
                    {
                        // Every detail row adds one grid row. ORDER_ID and LOGIN_NAME rows get
                        // their values; a row with any other field name, PURPOSE included, is
                        // added with its columns left null.
                        foreach (DataRow dr in oDsResults.Tables[0].Rows)
                        {
                            oDataRow = oDsDefaultProperties.Tables[0].NewRow();

                            // For a project, the loaded row keeps the project number in VALUE with
                            // VALUE_ID set to 0. The project search instead stores the real order
                            // id.
                            if (dr["FIELD_NAME"].ToString() == "ORDER_ID")
                            {
                                oDataRow["CRITERIA_DESCRIPTION"] = "PROJECT_NO";
                                oDataRow["FIELD_NAME"] = "ORDER_ID";
                                oDataRow["VALUE"] = dr["VALUE"].ToString();
                                oDataRow["VALUE_ID"] = 0;
                                oDataRow["TYPE"] = 0;
                                this.gridControlDefaultProperties.RefreshDataSource();
                                // Values are joined with a trailing comma. For example, P1 and P2
                                // build "P1,P2,", which is trimmed below to "P1,P2".
                                sProjectNo = sProjectNo + dr["VALUE"].ToString() + ",";
                            }
                            else if (dr["FIELD_NAME"].ToString() == "LOGIN_NAME")
                            {
                                oDataRow["CRITERIA_DESCRIPTION"] = "USER_NAME";
                                oDataRow["FIELD_NAME"] = "LOGIN_NAME";
                                oDataRow["VALUE"] = dr["VALUE"].ToString().Trim();
                                oDataRow["VALUE_ID"] = 0;
                                oDataRow["TYPE"] = 0;
                                this.gridControlDefaultProperties.RefreshDataSource();
                                sUserName = sUserName + dr["VALUE"].ToString() + ",";
                            }
                            else if (dr["FIELD_NAME"].ToString() == "PURPOSE")
                            {
                                sPurposes = sPurposes + dr["VALUE"].ToString() + ",";
                            }
                            oDsDefaultProperties.Tables[0].Rows.Add(oDataRow);
                        }
                        // Marks the loaded rows as unchanged, so they count as the form's starting
                        // state.
                        oDsDefaultProperties.AcceptChanges();

                        // The length check needs more than a lone comma. A single value "A" gives
                        // "A," of length 2, which becomes "A"; an empty value gives "," and leaves
                        // the box untouched.
                        if (sProjectNo.ToString().Length > 1)
                        {
                            sProjectNo = sProjectNo.Substring(0, sProjectNo.Length - 1);
                            this.txtFromProject.Text = sProjectNo;
                        }
                        if (sUserName.ToString().Length > 1)
                        {
                            sUserName = sUserName.Substring(0, sUserName.Length - 1);
                            this.txtFromUsers.Text = sUserName.ToString();
                        }
                        if (sPurposes.ToString().Length > 1)
                        {
                            sPurposes = sPurposes.Substring(0, sPurposes.Length - 1);
                            this.txtPurposeContains.Text = sPurposes.ToString();
                        }
                    }

                    // Tag remembers the purpose text as loaded. OK uses it to find and remove the
                    // stored PURPOSE row when the user has emptied the box.
                    if (txtPurposeContains.Text != string.Empty)
                    {
                        txtPurposeContains.Tag = txtPurposeContains.Text;
                    }
                    //Retrieve Target Folder Name to Display in Textbox
                    iReturn = -1;
                    sMessageSession = string.Empty;
                    // Reuses oDsResults and reads its first row directly. If no folder row comes
                    // back, the indexer throws and the catch shows the error before localization
                    // runs.
                    sa[0] = "*, SELECT WS_FOLDER_NAME FROM WS_FOLDER WHERE WS_FOLDER_ID =" + iTargetFolderId.ToString();
                    iReturn = oTools.GetData(oTools.Native, sa, ref oDsResults, ref sMessageSession);
                    txtSelectFolder.Text = oDsResults.Tables[0].Rows[0]["WS_FOLDER_NAME"].ToString();
                    sFolderName = oDsResults.Tables[0].Rows[0]["WS_FOLDER_NAME"].ToString();

                    // OK is enabled when any of the three boxes was filled from the stored rule.
                    if ((((this.txtFromProject.Text != string.Empty) || (this.txtFromUsers.Text != string.Empty)) || txtPurposeContains.Text != string.Empty))
                    {
                        this.btnOK.Enabled = true;
                    }
                }

                #region Localization Code

                // Localization is set up by passing the module name, the form name and the form
                // itself to CWEIManager. A failed return code is not acted on.
                CWEIManager oCWEIManager = null; object oProductSettings = null;
                oCWEIManager = new CWEIManager(ref oTools);
                oProductSettings = this;
                String sErrorProductSettings = String.Empty;
                if (oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oProductSettings, ref sErrorProductSettings) != (int)Shared.Enumerators.ReturnValues.SuccessReturn)
                {

                }
                #endregion

            }
            catch (Exception Ex)
            {
                // Shows the error, then logs it; an exception raised by the logger itself is
                // swallowed.
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Runs the order search and uses only its first returned row. It adds a PROJECT_NO row
        /// with ORDER_NO as VALUE and ORDER_ID as VALUE_ID, then rebuilds the project box from
        /// every ORDER_ID row. Every exception is swallowed without a message.
        /// </summary>
        private void btnSearchProject_Click(object sender, EventArgs e)
        {
            DataSet oDsResults = new DataSet();
            string sMessageSession = string.Empty;
            string sProjectNo = string.Empty;

            try
            {
                Search.CommomSearch clsCommomSearch = new Search.CommomSearch(ref oTools);
                DataRow dr;
                int iReturn;
                iReturn = clsCommomSearch.Get_Order(ref oDsResults, false, ref sMessageSession, "", false);
                if (iReturn == 1 && oDsResults != null && oDsResults.Tables.Count > 0 && oDsResults.Tables[0].Rows.Count > 0)
                {
                    // Clear may have dropped the table, so it is rebuilt before a row is added.
                    if (oDsDefaultProperties == null)
                    {
                        CreateBaseTable();
                    }
                    dr = oDsDefaultProperties.Tables[0].NewRow();
                    dr["CRITERIA_DESCRIPTION"] = "PROJECT_NO";
                    dr["FIELD_NAME"] = "ORDER_ID";
                    // Overwritten below by the joined list of all project rows.
                    this.txtFromProject.Text = oDsResults.Tables[0].Rows[0]["ORDER_NO"].ToString();
                    if (oDsResults != null && oDsResults.Tables.Count > 0 && oDsResults.Tables[0].Rows.Count > 0)
                    {
                        dr["VALUE"] = oDsResults.Tables[0].Rows[0]["ORDER_NO"].ToString().Trim();
                        // VALUE_ID is an Int32 column, so the ORDER_ID text is converted on
                        // assignment. A non-numeric id throws into the silent catch.
                        dr["VALUE_ID"] = oDsResults.Tables[0].Rows[0]["ORDER_ID"].ToString();
                        this.gridControlDefaultProperties.RefreshDataSource();
                        // TYPE is a string column, so 0 is stored as "0".
                        dr["TYPE"] = 0;
                    }
                    oDsDefaultProperties.Tables[0].Rows.Add(dr);
                    if (oDsDefaultProperties != null && oDsDefaultProperties.Tables.Count > 0 && oDsDefaultProperties.Tables[0].Rows.Count > 0)
                    {
                        // Duplicates are not checked. Picking project P1 twice adds two rows, and
                        // the box shows "P1,P1".
                        foreach (DataRow mDataRow in oDsDefaultProperties.Tables[0].Rows)
                        {
                            if (mDataRow["FIELD_NAME"].ToString() == "ORDER_ID")
                            {
                                sProjectNo = sProjectNo + mDataRow["VALUE"].ToString() + ",";
                            }
                        }
                    }
                }

                if (sProjectNo.ToString().Length > 1)
                {
                    sProjectNo = sProjectNo.Substring(0, sProjectNo.Length - 1);
                    this.txtFromProject.Text = sProjectNo;
                }
                else { }

                // Recomputes OK from the three boxes, the same test that other handlers use.
                if ((((this.txtFromProject.Text != string.Empty) || (this.txtPurposeContains.Text != string.Empty)) || this.txtFromUsers.Text != string.Empty))
                {
                    this.btnOK.Enabled = true;
                }
                else
                {
                    this.btnOK.Enabled = false;
                }
            }
            catch { }
        }
        /// <summary>
        /// Discards the condition rows without writing anything to the database. It sets
        /// iNewFolderId to the target folder, so the caller gets that id back through
        /// SelectedFolderId after closing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (oDsDefaultProperties == null)
                {
                    iNewFolderId = iTargetFolderId;
                    Close();
                }
                else
                {
                    oDsDefaultProperties.Tables[0].Rows.Clear();
                    iNewFolderId = iTargetFolderId;
                    Close();
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Opens the user search, preloading the login names already in the box. Users returned
        /// with ROW_STATUS A or O are written back to the box, A rows become LOGIN_NAME grid rows,
        /// and the login names of D rows are removed from the grid. OK is enabled at the end from
        /// the three boxes.
        /// </summary>
        private void btnSearchUsers_Click(object sender, EventArgs e)
        {
            DataSet oDsResults = new DataSet();
            string sMessageSession = string.Empty;
            DataRow dr;
            string sLoginName = string.Empty;
            int iReturn = -1;
            btnOK.Enabled = false;

            try
            {
                MailTools oMailTools = new MailTools(ref  oTools);
                Search.CommomSearch clsCommomSearch = new Search.CommomSearch(ref oTools);
                if (oDsDefaultProperties == null)
                {
                    CreateBaseTable();
                }
                dr = oDsDefaultProperties.Tables[0].NewRow();
                string sCondition = string.Empty;
                if (txtFromUsers.Text.ToString() != string.Empty)
                {
                    char[] delimiterChars = { ',' };
                    // Builds a quoted IN list with embedded quotes doubled. For example, "u1,u2"
                    // becomes 'u1','u2'.
                    string[] arrLoginName = txtFromUsers.Text.ToString().Split(delimiterChars);

                    if (arrLoginName != null && arrLoginName.Length != 0)
                    {
                        foreach (string sLName in arrLoginName)
                        {
                            sCondition = sCondition + "'" + sLName.Replace("'", "''") + "',";
                        }
                        // Drops the trailing comma. Split always yields at least one element, so
                        // the list is never empty here.
                        sCondition = sCondition.Substring(0, sCondition.Length - 1);
                    }
                    string[] sa = new string[1];

                    sa[0] = "*, SELECT LOGIN_NAME,USER_NAME FROM USER_MSTR WHERE LOGIN_NAME IN (" + sCondition + ")";

                    // A failed lookup shows a message but does not stop the handler; the user
                    // search still runs.
                    if (oTools.GetData(oTools.Native, sa, ref oDsResults, ref sMessageSession) != (int)Enumerators.ReturnValues.SuccessReturn)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_3650"));
                    }
                }
                else
                {
                    txtFromUsers.Text = string.Empty;
                    if ((((this.txtFromProject.Text != string.Empty) || (this.txtPurposeContains.Text != string.Empty)) || this.txtFromUsers.Text != string.Empty))
                    {
                        this.btnOK.Enabled = true;
                    }
                    else
                    {
                        this.btnOK.Enabled = false;
                    }
                }
                // Receives the same oDsResults that may hold the USER_MSTR rows, and returns its
                // results through it. The code below expects LOGIN_NAME and ROW_STATUS columns in
                // the first table.
                iReturn = clsCommomSearch.Get_SelectUsers(ref oDsResults, ref sMessageSession,  false, null);

                if (iReturn == 1 && oDsResults != null && oDsResults.Tables.Count > 0 && oDsResults.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in oDsResults.Tables[0].Rows)
                    {
                        dr = oDsDefaultProperties.Tables[0].NewRow();
                        // Status A and O users go into the box. For example, (u1,A), (u2,O) and
                        // (u3,D) give "u1,u2".
                        if (dataRow["ROW_STATUS"].ToString() == "A" || dataRow["ROW_STATUS"].ToString() == "O")
                        {
                            if (sLoginName == string.Empty)
                                sLoginName = dataRow["LOGIN_NAME"].ToString();
                            else
                                sLoginName = sLoginName + "," + dataRow["LOGIN_NAME"].ToString();
                        }
                    }
                    btnOK.Enabled = true;
                }
                // Assigned even when the search returned nothing or a code other than 1. In that
                // case sLoginName is empty and the box is cleared.
                txtFromUsers.Text = sLoginName;
                this.gridControlDefaultProperties.RefreshDataSource();

                if (iReturn == 1 && oDsResults != null && oDsResults.Tables.Count > 0 && oDsResults.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in oDsResults.Tables[0].Rows)
                    {
                        dr = oDsDefaultProperties.Tables[0].NewRow();
                        // Only status A adds a grid row. In the example above, u1 gets a row,
                        // while u2 appears in the box but not in the grid.
                        if (dataRow["ROW_STATUS"].ToString() == "A")
                        {
                            if (sLoginName.Trim().Length >= 0)
                            {
                                dr["CRITERIA_DESCRIPTION"] = "USER_NAME";
                                dr["FIELD_NAME"] = "LOGIN_NAME";
                                dr["VALUE"] = dataRow["LOGIN_NAME"].ToString().Trim();
                                dr["VALUE_ID"] = 0;
                                dr["TYPE"] = 0;
                                this.oDsDefaultProperties.Tables[0].Rows.Add(dr);
                            }
                        }
                    }
                    oDsDefaultProperties.AcceptChanges();
                }
                // Tables[0] must exist here. If the search returned no table, this throws into the
                // catch.
                DataRow[] oDRremove = oDsResults.Tables[0].Select("ROW_STATUS= 'D'");
                int ii = 0;

                string multipleuserFrmUser = string.Empty;
                foreach (DataRow dataRow in oDRremove)
                {
                    if (multipleuserFrmUser == string.Empty)
                        multipleuserFrmUser = dataRow["LOGIN_NAME"].ToString().Replace("'", "''");
                    else
                        multipleuserFrmUser = multipleuserFrmUser + "','" + dataRow["LOGIN_NAME"].ToString().Replace("'", "''");
                }
                // D users u3 and u4 give the filter VALUE IN('u3','u4'). With no D rows the list
                // is IN(''), which matches only LOGIN_NAME rows whose value is empty.
                DataRow[] oDrUser = oDsDefaultProperties.Tables[0].Select("VALUE IN('" + multipleuserFrmUser + "') AND FIELD_NAME='LOGIN_NAME'");
                foreach (DataRow row in oDrUser)
                {
                    oDsDefaultProperties.Tables[0].Rows.Remove(row);
                }
                oDsDefaultProperties.AcceptChanges();

                // This state is overridden by the text box test just below, so OK ends up
                // depending only on the three boxes.
                if (oDsDefaultProperties != null && oDsDefaultProperties.Tables.Count == 1 && oDsDefaultProperties.Tables[0].Rows.Count < 1)
                    btnOK.Enabled = false;
                else
                    btnOK.Enabled = true;
                if ((((this.txtFromProject.Text != string.Empty) || (this.txtPurposeContains.Text != string.Empty)) || this.txtFromUsers.Text != string.Empty))
                {
                    this.btnOK.Enabled = true;
                }
                else
                {
                    this.btnOK.Enabled = false;

                }
            }

            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Shows the folder dialog for the current object type and takes the chosen folder's id and
        /// name as the new target. If the dialog returns an empty name, the previous name is put
        /// back.
        /// </summary>
        private void btnSelectfolder_Click(object sender, EventArgs e)
        {
            int iFolderId = -1;
            DataSet oDsResults = new DataSet();
            string sFolderLocation = sFolderName;
            string sDisplayFolderLocation = string.Empty;
            string sMessageSession = string.Empty;
            string sob = string.Empty;
            string[] sa = new string[1];
            // Saves the current name before the try so it can be restored if the dialog returns no
            // name.
            txtSelectFolder.Tag = txtSelectFolder.Text;
            try
            {
                frmAddFolder CreateFolderForm = new frmAddFolder(ref oTools);
                CreateFolderForm.Purpose = Tools.FolderPurpose.AddFolderFromUtilities;
                CreateFolderForm.SelectedFolderId = this.SelectedFolderId;
                iCreateFolderId = CreateFolderForm.NewFolderId;
                // Unsupported object types get message M_2416 and return before any dialog opens.
                if (oObjectType != "TSK" && oObjectType != "DOC" && oObjectType != "DCR" && oObjectType != "DCN" && oObjectType != "MYD" && oObjectType != "MOM" && oObjectType != "PRT" && oObjectType != "BOM")
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2416"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if ((((this.txtFromProject.Text != string.Empty) || (this.txtFromUsers.Text != string.Empty)) || txtPurposeContains.Text != string.Empty))
                {
                    this.btnOK.Enabled = true;
                }
                // Every case runs the same steps with its own code. Unknown codes cannot reach
                // here because of the check above.
                switch (oObjectType)
                {
                    case "TSK":
                        CreateFolderForm.ObjectType = "TSK";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    case "DOC":
                        CreateFolderForm.ObjectType = "DOC";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    case "DCR":
                        CreateFolderForm.ObjectType = "DCR";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    case "DCN":
                        CreateFolderForm.ObjectType = "DCN";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    case "MOM":
                        CreateFolderForm.ObjectType = "MOM";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    case "MYD":
                        CreateFolderForm.ObjectType = "MYD";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    case "PRT":
                        CreateFolderForm.ObjectType = "PRT";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    case "BOM":
                        CreateFolderForm.ObjectType = "BOM";
                        CreateFolderForm.ShowDialog();
                        iTargetFolderId = CreateFolderForm.SelectedFolderId;
                        sFolderName = CreateFolderForm.FolderName;
                        txtSelectFolder.Text = sFolderName;
                        break;
                    default:
                        break;
                }
                // Only the name is restored. iTargetFolderId keeps whatever SelectedFolderId the
                // dialog returned.
                if (txtSelectFolder.Text == string.Empty)
                {
                    txtSelectFolder.Text = txtSelectFolder.Tag.ToString();
                    sFolderName = txtSelectFolder.Text.ToString();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(err.ToString(), err.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Appends one condition row with the given values and accepts it at once. It needs
        /// oDsDefaultProperties to be non-null; otherwise the NullReferenceException is shown and
        /// logged.
        /// </summary>
        private void AddProperties(string CriteriaDiscription, string FieldName, string Value, int Value_ID, int Type)
        {
            try
            {
                DataRow dr = oDsDefaultProperties.Tables[0].NewRow();
                dr["CRITERIA_DESCRIPTION"] = CriteriaDiscription;
                dr["FIELD_NAME"] = FieldName;
                dr["VALUE"] = Value;
                dr["VALUE_ID"] = Value_ID;
                dr["TYPE"] = Type;
                oDsDefaultProperties.Tables[0].Rows.Add(dr);
                oDsDefaultProperties.AcceptChanges();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Empties the three boxes and drops the condition table. Setting the purpose text fires
        /// TextChanged before OK is disabled here. The grid's DataSource is not changed, so it
        /// stays on the discarded table's view until CreateBaseTable rebinds it.
        /// </summary>
        private void btnClearRows_Click(object sender, EventArgs e)
        {
            try
            {
                this.txtFromProject.Text = string.Empty;
                this.txtFromUsers.Text = string.Empty;
                this.txtPurposeContains.Text = string.Empty;
                oDsDefaultProperties = null;
                btnOK.Enabled = false;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Column names that CreateBaseTable uses. Other methods write the same names as literals,
        /// so changing a value here means changing those literals too.
        /// </summary>
        public static class DefaultRuleCriteria
        {
            public const string CriteriaDiscription = "CRITERIA_DESCRIPTION";
            public const string FieldName = "FIELD_NAME";
            public const string Value = "VALUE";
            public const string Value_ID = "VALUE_ID";
            public const string Type = "TYPE";
        }
        /// <summary>
        /// Replaces oDsDefaultProperties with an empty table of five columns and binds the grid to
        /// its default view. Only VALUE_ID is Int32; the others, TYPE included, are strings. The
        /// grid columns bind by FieldName to four of these columns. Any earlier rows are lost.
        /// </summary>
        private void CreateBaseTable()
        {
            try
            {
                oDsDefaultProperties = new DataSet();
                DataTable dtResult = oDsDefaultProperties.Tables.Add();
                dtResult.Columns.Add(DefaultRuleCriteria.CriteriaDiscription, System.Type.GetType("System.String"));
                dtResult.Columns.Add(DefaultRuleCriteria.FieldName, System.Type.GetType("System.String"));
                dtResult.Columns.Add(DefaultRuleCriteria.Value, System.Type.GetType("System.String"));
                dtResult.Columns.Add(DefaultRuleCriteria.Value_ID, System.Type.GetType("System.Int32"));
                dtResult.Columns.Add(DefaultRuleCriteria.Type, System.Type.GetType("System.String"));
                oDsDefaultProperties.AcceptChanges();
                this.gridControlDefaultProperties.DataSource = oDsDefaultProperties.Tables[0].DefaultView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Validates the object type and folder, then makes the purpose box's text a row or removes
        /// the stored purpose row. Next it ensures the master row exists and rewrites the detail
        /// rows. On success it sets iNewFolderId and closes; any failure shows the message and
        /// leaves the form open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            DataRow dr;
            DataSet oChkAddRule = new DataSet();
            // Captured once from sFolderName, which Load or the picker fills in.
            string sFolderLocation = sFolderName;
            string sShortName = ObjectType;
            int iReturn = -1;
            string sMessageSession = string.Empty, sRuleDetailValue = string.Empty, sPriority = string.Empty;
            string[] sa = null;
            string sMessage = string.Empty;
            string[] sql = new string[1];


            try
            {
                if (oDsDefaultProperties == null)
                {
                    CreateBaseTable();
                }
                // Same accepted codes as the captions and the picker; anything else is refused
                // before any SQL runs.
                if (oObjectType != "TSK" && oObjectType != "DOC" && oObjectType != "DCR" && oObjectType != "DCN" && oObjectType != "MYD" && oObjectType != "MOM" && oObjectType != "PRT" && oObjectType != "BOM")
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2416"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (sFolderLocation == string.Empty)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2591"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The typed purpose becomes a new grid row at save time, after the checks (a refused
                // OK adds none); it is not added while typing.
                if (txtPurposeContains.Text != string.Empty)
                {
                    dr = oDsDefaultProperties.Tables[0].NewRow();
                    dr["CRITERIA_DESCRIPTION"] = "PURPOSE_CONTAINS";
                    dr["FIELD_NAME"] = "PURPOSE";
                    // Trims the text and removes every '[' character. For example, " [spec] "
                    // becomes "spec]".
                    sRuleDetailValue = txtPurposeContains.Text.ToString().Trim();
                    sRuleDetailValue = sRuleDetailValue.Replace("[", "");
                    dr["VALUE"] = sRuleDetailValue.ToString();
                    dr["VALUE_ID"] = 0;
                    dr["TYPE"] = 0;
                    oDsDefaultProperties.Tables[0].Rows.Add(dr);
                }
                else
                {
                    // With the box empty, this removes the first PURPOSE row whose VALUE equals
                    // the text loaded into Tag. Quotes are doubled for the filter.
                    if (oDsDefaultProperties != null && oDsDefaultProperties.Tables.Count > 0 && oDsDefaultProperties.Tables[0].Rows.Count > 0)
                    {
                        if (txtPurposeContains.Tag != null && txtPurposeContains.Tag.ToString().Length > 0)
                        {
                            DataRow[] DRpurpose = oDsDefaultProperties.Tables[0].Select("VALUE IN('" + txtPurposeContains.Tag.ToString().Trim().Replace("'", "''") + "') AND FIELD_NAME='PURPOSE'");
                            if (DRpurpose.Length > 0)
                            {
                                oDsDefaultProperties.Tables[0].Rows.Remove(DRpurpose[0]);
                            }
                        }
                    }
                }

                // Inserts a master row only when none exists for this folder and type. RULE_ID is
                // the table-wide maximum plus one: a maximum of 7 gives 8, and an empty table
                // gives 0 + 1 = 1. Quotes in the login name are doubled.
                sql[0] = "IF NOT EXISTS (SELECT RULE_ID FROM WS_RULE_MASTER WHERE FOLDER_ID = " + iTargetFolderId.ToString() + " AND OBJECT_TYPE = N'" + sShortName + "') INSERT INTO WS_RULE_MASTER (RULE_ID, LOGIN_NAME, CREATED_ON, FOLDER_ID, OBJECT_TYPE)  SELECT ISNULL(MAX(RULE_ID),0) + 1, N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "',GETDATE(), " + iTargetFolderId.ToString() + ",N'" + sShortName + "' FROM WS_RULE_MASTER";
                iReturn = oTools.ExecuteSQL(oTools.Native, sql, ref sa, ref sMessage);
                // A failed statement becomes an exception, so the catch below shows the message
                // and OK does not close the form.
                if (iReturn != (int)Enumerators.ReturnValues.SuccessReturn) throw new Exception(sMessage);

                // With no condition rows, only the master row is ensured, and existing detail rows
                // stay unchanged.
                if (oDsDefaultProperties != null && oDsDefaultProperties.Tables.Count > 0 && oDsDefaultProperties.Tables[0].Rows.Count > 0)
                {
                    iReturn = -1;
                    sMessage = string.Empty;
                    sql[0] = "*,SELECT RULE_ID FROM WS_RULE_MASTER WHERE FOLDER_ID = " + iTargetFolderId.ToString() + " AND OBJECT_TYPE = N'" + sShortName + "'";
                    iReturn = oTools.GetData(oTools.Native, sql, ref oChkAddRule, ref sMessage);
                    // Reads the first RULE_ID row. If it does not parse, TryParse leaves
                    // iCurrentRuleId at 0.
                    int.TryParse(oChkAddRule.Tables[0].Rows[0]["RULE_ID"].ToString(), out iCurrentRuleId);

                    iReturn = -1;
                    sMessage = string.Empty;
                    // Deleting first makes the inserts below a full replacement. Each statement is
                    // a separate ExecuteSQL call, so a failure partway leaves only the rows
                    // inserted before it.
                    sql[0] = "IF EXISTS (SELECT RULE_ID FROM WS_RULE_DETAIL WHERE RULE_ID = " + iCurrentRuleId.ToString() + ") DELETE FROM WS_RULE_DETAIL WHERE RULE_ID = " + iCurrentRuleId.ToString();
                    iReturn = oTools.ExecuteSQL(oTools.Native, sql, ref sa, ref sMessage);
                    if (iReturn != (int)Enumerators.ReturnValues.SuccessReturn) throw new Exception(sMessage);
                    foreach (DataRow dataRow in oDsDefaultProperties.Tables[0].Rows)
                    {
                        iReturn = -1;
                        sMessage = string.Empty;
                        sRuleDetailValue = dataRow["FIELD_NAME"].ToString();
                        sPriority = dataRow["VALUE"].ToString();
                        // Rows with an empty or null VALUE are skipped. This includes rows that
                        // Load added for PURPOSE details, since DBNull converts to an empty
                        // string.
                        if (sPriority != string.Empty)
                        {
                            // The value goes through oTools.CompileSQL before it is placed in the
                            // N'' literal. The field name is embedded as it stands, and DATE takes
                            // the server time.
                            sql[0] = " INSERT INTO WS_RULE_DETAIL ( RULE_ID, FIELD_NAME, VALUE, DATE) VALUES  (" + iCurrentRuleId.ToString() + ",N'" + sRuleDetailValue + "',N'" + oTools.CompileSQL(sPriority) + "' ,GETDATE())";
                            iReturn = oTools.ExecuteSQL(oTools.Native, sql, ref sa, ref sMessage);
                            if (iReturn != (int)Enumerators.ReturnValues.SuccessReturn) throw new Exception(sMessage);
                        }
                    }
                }
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_3182"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // FormClosing copies this into SelectedFolderId for the caller.
                iNewFolderId = iTargetFolderId;
            }
            catch (Exception Ex)
            {
                // Unlike the other handlers, this catch does not log. It returns before Close, so
                // the user can correct the input and retry.
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Close();
        }
        /// <summary>
        /// Both branches run the same test, so OK is enabled exactly when any of the three boxes
        /// holds text.
        /// </summary>
        private void txtPurposeContains_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.txtPurposeContains.Text.Length > 0)
                {
                    if ((((this.txtFromProject.Text != string.Empty) || (this.txtPurposeContains.Text != string.Empty)) || this.txtFromUsers.Text != string.Empty))
                    {
                        this.btnOK.Enabled = true;
                    }
                    else
                    {
                        this.btnOK.Enabled = false;
                    }
                }
                else
                {
                    if ((((this.txtFromProject.Text != string.Empty) || (this.txtPurposeContains.Text != string.Empty)) || this.txtFromUsers.Text != string.Empty))
                    {
                        this.btnOK.Enabled = true;
                    }
                    else
                    {
                        this.btnOK.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Can only enable OK, never disable it. A button disabled elsewhere comes back on when the
        /// pointer moves over the purpose box while any box has text.
        /// </summary>
        private void txtPurposeContains_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if ((((this.txtFromProject.Text != string.Empty) || (this.txtFromUsers.Text != string.Empty)) || txtPurposeContains.Text != string.Empty))
                {
                    this.btnOK.Enabled = true;
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(error.ToString(), error.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
        /// <summary>
        /// Hands the result back through SelectedFolderId. Closing from the title bar, without OK
        /// or Cancel, copies whatever iNewFolderId holds, which is -1 unless set earlier.
        /// </summary>
        private void frmCreateRule_FormClosing(object sender, FormClosingEventArgs e)
        {
            iSelectedFolderId = iNewFolderId;
        }
        /// <summary>
        /// Toggles the priority panel's enabled and visible states together. Load starts it
        /// disabled and hidden, so the first click shows it.
        /// </summary>
        private void lnklblLegendRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                iFlag = !iFlag;
                this.pnlRulesPriority.Enabled = !this.pnlRulesPriority.Enabled;
                this.pnlRulesPriority.Visible = !this.pnlRulesPriority.Visible;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "CreateRule"); }
                catch { }
            }
        }
    }
}

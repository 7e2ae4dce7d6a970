/*
 * Runs a dialog that creates a smart folder or edits an existing one. The constructor only stores
 * its arguments, and the Load handler does the work. It first labels the folder type, then takes
 * one of two paths. In create mode (iEdit 0) it seeds the rule grid with criteria rows fetched
 * from the parent folder through the web API. In edit mode (iEdit 1) it fills the name, criteria
 * choice, view mode and rule rows from the caller's properties DataSet. Recycle-bin folders (type
 * 0, subtype 8) get no rules and have every rule option locked, and each step logs errors through
 * the shared Tools and shows them in a warning box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;


namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
        /// <summary>
        /// Shared Tools instance handed in by reference through the constructor; it supplies the
        /// session token, re-login, the local date format, the application name for message boxes
        /// and error logging.
        /// </summary>
        Tools oTools = null;
        /// <summary>
        /// Holds the criteria rows bound to the rule grid. Load merges fetched or stored rows into
        /// Tables[0] and binds the grid to its default view; when it is null or has no tables, both
        /// the merge and the binding are skipped.
        /// </summary>
        private DataSet _oDsCriteria;
        public DataSet oDsCriteria
        {
            get { return _oDsCriteria; }
            set { _oDsCriteria = value; }
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtFolderName;
        private System.Windows.Forms.Label lblFolderType;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl grdRuleDetails;
        private DevExpress.XtraGrid.Views.Grid.GridView gvRuleDetails;
        private System.Windows.Forms.GroupBox gbDisplayPattern;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblGenoOrRule;
        private System.Windows.Forms.TextBox txtGenoOrRule;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox chkExtendToChild;
        private DevExpress.XtraGrid.Columns.GridColumn gcAppend;
        private DevExpress.XtraGrid.Columns.GridColumn gcOpenBracket;
        private DevExpress.XtraGrid.Columns.GridColumn gcProperty;
        private DevExpress.XtraGrid.Columns.GridColumn gcOperator;
        private DevExpress.XtraGrid.Columns.GridColumn gcValue;
        private DevExpress.XtraGrid.Columns.GridColumn gcCloseBracket;
        private System.Windows.Forms.Button btnInsertCriteria;
        private System.Windows.Forms.Button btnDeleteCriteria;
        private System.Windows.Forms.Button btnMovUp;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.Button btnFolderType;
        private System.Windows.Forms.TextBox txtFolderType;
        private System.Windows.Forms.RadioButton rbSysCusRule;
        private System.Windows.Forms.RadioButton rbCreatefromGenealogy;
        private System.Windows.Forms.RadioButton rbManualRule;
        private System.Windows.Forms.RadioButton rbHideAll;
        private System.Windows.Forms.RadioButton rbManuallyAdded;
        private System.Windows.Forms.RadioButton rbBasedOnRule;
        private System.Windows.Forms.RadioButton rbShowall;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCopyRuleFrom;
        private DevExpress.XtraGrid.Columns.GridColumn gcSlNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcPropertyID;
        private DevExpress.XtraGrid.Columns.GridColumn gcPropertyType;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpAppend;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpOperatorString;
        private DevExpress.XtraGrid.Columns.GridColumn gcIsModify;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rpiTextEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiButtonEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit rpiSpinEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiSelectDate;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiButtonLov;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiLov;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiOpenBracket;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiCloseBracket;
        private System.Windows.Forms.Button btnAddCriteria;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpProperties;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpOperatorLov;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpOperatorNumber;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpOperatorStringCustom;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpWBSlevel;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiButtonWrenchLov;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiMemoEdit;

        public int iSavedFolderID = -1;
        /// <summary>
        /// Id of the folder being edited, read from FOLDER_ID in edit mode; stays -1 in create
        /// mode.
        /// </summary>
        public int iFolderIdEdit = -1;

        /// <summary>
        /// When true, a new folder's type can be changed through btnFolderType even if the type is
        /// not 27.
        /// </summary>
        public bool bFromHeader = false;
        /// <summary>
        /// When false, Load makes the grid read-only and disables OK, the name box and the browse
        /// and clear buttons in every mode it handles.
        /// </summary>
        public bool bCreateRight = true;
        DataSet oDsCustomProp = new DataSet();
        /// <summary>
        /// iEdit selects the mode (0 create, 1 edit), and iItmPattern mirrors the view-mode radio
        /// buttons (0 show all, 1 manually added, 2 based on rule, 3 hide all). iFolderType and
        /// iFolderSubType choose the label text and which rule options apply.
        /// </summary>
        int iNewFolderId = -1, iParentFolderId = 0, iParentFolderType = 0, iParentFolderSubType = 0, iItmPattern = -1, iEdit = -1, iFolderType = -1, iFolderSubType = 0, iSysCriteriaID = 0,
                iPropertyID = -1; string sObjectString = string.Empty; DataTable oDtGenealogy = new DataTable(); int iGenoKey = -1;
        string sGenealogyString = string.Empty; string sPropertyFieldName = string.Empty;
        DataSet oDsProperties = new DataSet(); int iField_Type = -1, iData_Type = -1, iLov_Type = -1;
        DataSet oDsGenealogyFolder = new DataSet();
        DataSet oDsSF_Properties = new DataSet();
        /// <summary>
        /// iChild_Exits of -1 keeps the extend-to-child checkbox hidden in edit mode. iSystemId and
        /// iCustomId come from the SYS_CRITERIA_ID and CUST_CRITERIA_ID of the folder being edited.
        /// </summary>
        int iChild_Exits = -1, iSystemId = -1, iCustomId = -1;
        /// <summary>
        /// VIEW_MODE of the edited folder; Load maps 0 to 3 onto the view-mode radio buttons and
        /// onto iItmPattern.
        /// </summary>
        int iViewMode = -1; bool bIsCancel = false;
        /// <summary>
        /// Set in edit mode to 0 when the folder uses a system criteria and to 1 when it uses a
        /// custom one; stays -1 otherwise.
        /// </summary>
        int iRuleType = -1;

        //Create from Smart Folder CTor
        public frmAddNewSmartFolder(int iedit, int iParentId, int iSelParentFolderType, int iSelParentFolderSubType, int iSelFolderType, int iSelFolderSubType, ref Tools roTools, int iChildExits,
                                   DataSet oDsSFproperties = null)
        {
            // The designer controls must exist before anything else touches them; the rest of the
            // constructor only copies arguments into fields for Load to use.
            InitializeComponent();

            oTools = roTools;
            iParentFolderId = iParentId;
            iFolderType = iSelFolderType;
            iFolderSubType = iSelFolderSubType;
            iParentFolderType = iSelParentFolderType;
            iParentFolderSubType = iSelParentFolderSubType;
            iEdit = iedit;
            // May be null, since the parameter defaults to null; every read in Load checks for
            // null and for table and row counts first.
            oDsSF_Properties = oDsSFproperties;
            iChild_Exits = iChildExits;
        }

        /// <summary>
        /// Load handler that does all setup in a fixed order: normalize the parent type, prepare
        /// the criteria DataSet, fetch grid properties, set the type label and default options,
        /// then branch on iEdit. Any exception from any step ends setup at the catch block, which
        /// leaves the form in whatever state it had reached.
        /// </summary>
        private void frmAddNewSmartFolder_Load(object sender, EventArgs e)
        {
            // Web API client built on the shared Tools, so requests use the current session.
            Nucleus_GateWay.cWebAPI oWebAPI = new Nucleus_GateWay.cWebAPI(ref oTools);
            DataSet ds = new DataSet();
            string sExceptionMsg = string.Empty;

            try
            {
                // A parent folder type of 30 is stored as -1; every other value passes through
                // unchanged.
                if (iParentFolderType == 30)
                    iParentFolderType = -1;

                //Loading the Dataset to store the criteria details.
                LoadCriteriaDataset();

                // Grid properties are fetched for every folder type except 27.
                if (iFolderType != 27)
                {
                    //Adding properties to grid
                    GettingPFProperties(iFolderType, iFolderSubType);
                }
                //Enablinng the Disabling controls
                EnablingDisabling(iEdit);
             
                //Edit=0 --> CreateNew
                if (iEdit == 0)
                {
                    // EnablingDisabling labels type 0 with subtype 8 as "Document --->File Recycle
                    // Bin". For that folder the method locks the rule options and returns, so no
                    // parent criteria are requested.
                    if (iFolderType == 0 && iFolderSubType == 8)
                    {
                        if (!bCreateRight)
                        {
                            gvRuleDetails.OptionsBehavior.ReadOnly = true;
                            gbDisplayPattern.Enabled = false;
                            btnOK.Enabled = false;
                            txtFolderName.ReadOnly = true;
                            btnBrowse.Enabled = false;
                            btnClear.Enabled = false;
                        }
                        // Returning here also skips the web request and the grid binding below, so
                        // the recycle-bin folder starts with an empty rule grid.
                        DisableAllOptionsForRecycleBin();
                        return;
                    }
                    else
                    {
                        //Enabling the controls based on folder type
                        FolderTypeSelected();

                        // Builds the request for the parent folder's details; the rows it returns
                        // in Tables[1] become the starting criteria of the new folder.
                        Nucleus_GateWay.Utilities.DataRequest oDataRequest = new Nucleus_GateWay.Utilities.DataRequest();
                        Nucleus_GateWay.Utilities.DataResponse oDataResponse = new Nucleus_GateWay.Utilities.DataResponse();
                        string aExceptMsg = string.Empty;
                        oDataRequest.Token = oTools.sToken;
                        oDataRequest.objectProperties = new List<Nucleus_GateWay.Utilities.ObjectProperty>();
                        oDataRequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty() { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = iParentFolderId });
                        oDataRequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty() { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new List<int>() { 3, 2 } });
                        oDataRequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty() { PROPERTY = "FETCH_MODE", PROPERTY_VALUE = 0 });


                        oDataResponse = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", oDataRequest);
                        // A response whose token is empty is treated as an expired session.
                        // Re-login is tried once and, only when it returns 1, the same request is
                        // resent with the new token. If re-login fails, the empty-token response
                        // is used as it stands.
                        if (oDataResponse != null && oDataResponse.Token.ToString().Length == 0)
                        {
                            string sErrmsg = string.Empty;
                            if (oTools.Relogin(ref sErrmsg) == 1)
                            {
                                oDataRequest.Token = oTools.sToken;
                                oDataResponse = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", oDataRequest);
                            }
                        }
                        // A ProcessStatus of 1 on the first process detail marks success. Any
                        // other status falls to the else branch, which raises the service's first
                        // error message, if there is one.
                        if (oDataResponse.ProcessDetails[0].ProcessStatus == 1)
                        {
                            ds = oWebAPI.ConvertDataListToDataSet(oDataResponse.DataList);

                            // Only Tables[1] is used from the converted DataSet; with fewer than
                            // two tables or no rows the grid stays unbound.
                            if (ds != null && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                            {
                                if (ds != null && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                                {
                                    //Handle Date type column to include logged user locale date format.
                                    DataRow[] aDr = null;
                                    // Rows with DATA_TYPE 3 are the date criteria, whose displayed
                                    // value is reformatted to the logged user's locale.
                                    aDr = ds.Tables[1].Select("DATA_TYPE = 3");

                                    if (aDr != null && aDr.Length > 0)
                                    {
                                        for (int idr = 0; idr < aDr.Length; idr++)
                                        {
                                            // Blank descriptions and the "<<Current Date>>"
                                            // placeholder are left as they are, because they are
                                            // not literal dates. A description that
                                            // Convert.ToDateTime cannot parse throws, and the
                                            // throw ends Load in the catch block.
                                            if (aDr[idr]["PROPERTY_VALUE_DESC"].ToString().Length > 0 && !aDr[idr]["PROPERTY_VALUE_DESC"].ToString().Contains("<<Current Date>>"))
                                            {
                                                // The raw value is copied to PROPERTY_KEY_VALUE only
                                                // when that column is empty, so a key value that is
                                                // already stored is never overwritten by the display
                                                // text.
                                                if (aDr[idr]["PROPERTY_KEY_VALUE"].ToString().Length == 0)
                                                {
                                                    aDr[idr]["PROPERTY_KEY_VALUE"] = aDr[idr]["PROPERTY_VALUE_DESC"]; // //in PROPERTY_VALUE will be store original value for sql parameter
                                                }
                                                aDr[idr]["PROPERTY_VALUE_DESC"] = Convert.ToDateTime(aDr[idr]["PROPERTY_VALUE_DESC"].ToString()).ToString(oTools.sLocalDateFormat);
                                            }
                                        }
                                        // Commits the date edits so the rows no longer carry a
                                        // modified state before they are copied.
                                        ds.AcceptChanges();
                                    }
                                }


                                // These renames run in this order on purpose. FIELD_NAME is
                                // renamed first to free its name for PROPERTY_NAME, and
                                // PROPERTY_VALUE moves to PROPERTY_VALUE_INT before
                                // PROPERTY_VALUE_DESC takes its name. Swapping either pair would
                                // try to create a duplicate column name, which
                                // DataColumnCollection rejects with an exception.
                                if (ds.Tables[1].Columns.Contains("FIELD_NAME")) { ds.Tables[1].Columns["FIELD_NAME"].ColumnName = "FIELD_NAME_STRING"; }
                                if (ds.Tables[1].Columns.Contains("PROPERTY_NAME")) { ds.Tables[1].Columns["PROPERTY_NAME"].ColumnName = "FIELD_NAME"; }
                                if (ds.Tables[1].Columns.Contains("PROPERTY_DESCRIPTION")) { ds.Tables[1].Columns["PROPERTY_DESCRIPTION"].ColumnName = "DISPLAY_FIELD_NAME"; }
                                if (ds.Tables[1].Columns.Contains("PROPERTY_VALUE")) { ds.Tables[1].Columns["PROPERTY_VALUE"].ColumnName = "PROPERTY_VALUE_INT"; }
                                if (ds.Tables[1].Columns.Contains("PROPERTY_VALUE_DESC")) { ds.Tables[1].Columns["PROPERTY_VALUE_DESC"].ColumnName = "PROPERTY_VALUE"; }

                                if (oDsCriteria != null && oDsCriteria.Tables.Count > 0)
                                {
                                    // ToTable(true, ...) keeps only distinct rows over these
                                    // fourteen columns, so identical rows collapse into one before
                                    // the merge. ToTable throws if any listed column is missing
                                    // from the response table.
                                    oDsCriteria.Tables[0].Merge(new DataView(ds.Tables[1]).ToTable(true, new string[] { "SL_NO", "CONDITION1", "CONDITION2", "PROPERTY_ID", "OPERATOR", "PROPERTY_VALUE", "PROPERTY_TYPE", "CONDITION3", "FIELD_NAME", "PF_PROPERTY_ID"
                                        ,"LOV_TYPE","FIELD_TYPE","DATA_TYPE","PROPERTY_KEY_VALUE"}));

                                    //Creation time it should put A. Copy rule from time it insert only Added Row so Need to update all modified again.
                                    if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && oDsCriteria.Tables[0].Rows.Count > 0)
                                    {
                                        // Renumbers every row in the criteria table from 1 and
                                        // marks each one "A", so all of them count as new rows of
                                        // the new folder. For example, three merged rows end up
                                        // with SL_NO 1, 2 and 3, each with ROW_STATUS "A".
                                        for (int iTbl = 0; iTbl < oDsCriteria.Tables[0].Rows.Count; iTbl++)
                                        {
                                            oDsCriteria.Tables[0].Rows[iTbl]["SL_NO"] = iTbl + 1;
                                            oDsCriteria.Tables[0].Rows[iTbl]["ROW_STATUS"] = "A";
                                        }
                                    }

                                    // The grid binds to the default view, so sorting or filtering
                                    // in the view never reorders the underlying table.
                                    grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                                }
                            }
                        }
                        else if (oDataResponse != null && oDataResponse.ProcessDetails != null && oDataResponse.ProcessDetails.Count > 0)
                        {
                            List<Nucleus_GateWay.Utilities.ProcessDetail> lstExceptionHandling = oDataResponse.ProcessDetails.Where(x => x.ProcessStatus != 1).ToList();
                            // Only the first error of the first process detail is raised, and only
                            // when its text is not blank. A failure without a message leaves the
                            // grid empty and shows nothing.
                            if (oDataResponse.ProcessDetails[0].ErrorDetails != null && oDataResponse.ProcessDetails[0].ErrorDetails.Count > 0 && !string.IsNullOrWhiteSpace(oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                            {
                                sExceptionMsg = oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                                // Throwing sends the message through the shared catch block, which
                                // logs it and shows it in a warning box.
                                throw new Exception(oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                            }
                        }
                    }
                }
                else if (iEdit == 1)
                {
                    // Editing a recycle-bin folder reads only its name and ids, then locks the
                    // rule options and returns, so no criteria rows are loaded.
                    if (iFolderType == 0 && iFolderSubType == 8)
                    {
                        if (oDsSF_Properties != null && oDsSF_Properties.Tables.Count > 0 && oDsSF_Properties.Tables[0].Rows.Count > 0)
                        {
                            txtFolderName.Text = oDsSF_Properties.Tables[0].Rows[0]["FOLDER_NAME"].ToString();
                            // int.TryParse sets its out value to 0 when parsing fails, so a
                            // missing or non-numeric field replaces the -1 default with 0.
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["OBJECT_TYPE"].ToString(), out iFolderType);//actual iFolderType = 0 
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["VIEW_MODE"].ToString(), out iViewMode);
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["FOLDER_ID"].ToString(), out iFolderIdEdit);
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["SYS_CRITERIA_ID"].ToString(), out iSystemId);
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["CUST_CRITERIA_ID"].ToString(), out iCustomId);
                            // The view mode is forced to show all here, whatever VIEW_MODE holds,
                            // which matches the radio button that DisableAllOptionsForRecycleBin
                            // checks.
                            iItmPattern = 0;
                        }
                        if (!bCreateRight)
                        {
                            gvRuleDetails.OptionsBehavior.ReadOnly = true;
                            gbDisplayPattern.Enabled = false;
                            btnOK.Enabled = false;
                            txtFolderName.ReadOnly = true;
                            btnBrowse.Enabled = false;
                            btnClear.Enabled = false;
                        }
                        DisableAllOptionsForRecycleBin();
                        return;
                    }
                    else
                    {
                        //Edit Property
                        if (oDsSF_Properties != null && oDsSF_Properties.Tables.Count > 0 && oDsSF_Properties.Tables[0].Rows.Count > 0)
                        {
                            txtFolderName.Text = oDsSF_Properties.Tables[0].Rows[0]["FOLDER_NAME"].ToString();
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["OBJECT_TYPE"].ToString(), out iFolderType);
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["VIEW_MODE"].ToString(), out iViewMode);
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["FOLDER_ID"].ToString(), out iFolderIdEdit);
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["SYS_CRITERIA_ID"].ToString(), out iSystemId);
                            int.TryParse(oDsSF_Properties.Tables[0].Rows[0]["CUST_CRITERIA_ID"].ToString(), out iCustomId);

                            // Folders on system criteria 6 (type 0) or 10 (type 1) keep the
                            // system/custom option and lose the manual one. Every other folder
                            // loses the system/custom option instead.
                            if ((iFolderType == 0 && iSystemId == 6) || (iFolderType == 1 && iSystemId == 10))
                            {
                                rbManualRule.Enabled = false;
                            }
                            else
                            { rbSysCusRule.Enabled = false; }
                           

                            // When both ids are positive the system criteria wins, because it is
                            // tested first. With neither positive the folder falls back to a
                            // manual rule.
                            if (iSystemId > 0 || iCustomId > 0)
                            {
                                rbSysCusRule.Checked = true;

                                if (iSystemId > 0)
                                {
                                    txtGenoOrRule.Text = oDsSF_Properties.Tables[0].Rows[0]["SYS_CRITERIA_NAME"].ToString();
                                    txtGenoOrRule.Tag = iSystemId;
                                    iRuleType = 0;
                                    // Only these two system criteria make the rule grid editable;
                                    // they also store the criteria id and reload the grid
                                    // properties for the folder type just read. Any other system
                                    // criteria shows its rules read-only.
                                    if ((iFolderType == 0 && iSystemId == 6) || (iFolderType == 1 && iSystemId == 10))
                                    {
                                        gvRuleDetails.OptionsBehavior.Editable = true;
                                        btnAddCriteria.Enabled = true;
                                        btnDeleteCriteria.Enabled = true;

                                        iSysCriteriaID = iSystemId;

                                        GettingPFProperties(iFolderType, iFolderSubType);
                                    }
                                    else
                                    {
                                        gvRuleDetails.OptionsBehavior.Editable = false;
                                        btnAddCriteria.Enabled = false;
                                        btnDeleteCriteria.Enabled = false;
                                    }
                                }
                                else if (iCustomId > 0)
                                {
                                    txtGenoOrRule.Text = oDsSF_Properties.Tables[0].Rows[0]["CUST_CRITERIA_NAME"].ToString();
                                    txtGenoOrRule.Tag = iCustomId;
                                    iRuleType = 1;
                                }

                            }
                            else
                            { rbManualRule.Checked = true; }

                            // View modes 0 to 3 each check one radio button and set iItmPattern to
                            // the same number. Any other value leaves iItmPattern at -1, because
                            // EnablingDisabling sets a default only in create mode.
                            if (iViewMode == 3)
                            {
                                rbHideAll.Checked = true;
                                iItmPattern = 3;
                            }
                            else if (iViewMode == 1)
                            {
                                rbManuallyAdded.Checked = true;
                                iItmPattern = 1;
                            }
                            else if (iViewMode == 2)
                            {
                                rbBasedOnRule.Checked = true;
                                iItmPattern = 2;
                            }
                            else if (iViewMode == 0)
                            {
                                rbShowall.Checked = true;
                                iItmPattern = 0;
                            }
                        }
                        // Stored criteria rows of the edited folder get the same column renames as
                        // the create path. This merge also keeps PF_CRITERIA_ID, and unlike the
                        // create path it keeps each row's stored SL_NO and adds no ROW_STATUS.
                        if (oDsSF_Properties != null && oDsSF_Properties.Tables.Count > 1 && oDsSF_Properties.Tables[1].Rows.Count > 0)
                        {
                            if (oDsSF_Properties.Tables[1].Columns.Contains("FIELD_NAME")) { oDsSF_Properties.Tables[1].Columns["FIELD_NAME"].ColumnName = "FIELD_NAME_STRING"; }
                            if (oDsSF_Properties.Tables[1].Columns.Contains("PROPERTY_NAME")) { oDsSF_Properties.Tables[1].Columns["PROPERTY_NAME"].ColumnName = "FIELD_NAME"; }
                            if (oDsSF_Properties.Tables[1].Columns.Contains("PROPERTY_DESCRIPTION")) { oDsSF_Properties.Tables[1].Columns["PROPERTY_DESCRIPTION"].ColumnName = "DISPLAY_FIELD_NAME"; }
                            if (oDsSF_Properties.Tables[1].Columns.Contains("PROPERTY_VALUE")) { oDsSF_Properties.Tables[1].Columns["PROPERTY_VALUE"].ColumnName = "PROPERTY_VALUE_INT"; }
                            if (oDsSF_Properties.Tables[1].Columns.Contains("PROPERTY_VALUE_DESC")) { oDsSF_Properties.Tables[1].Columns["PROPERTY_VALUE_DESC"].ColumnName = "PROPERTY_VALUE"; }

                            if (oDsCriteria != null && oDsCriteria.Tables.Count > 0)
                            {
                                oDsCriteria.Tables[0].Merge(new DataView(oDsSF_Properties.Tables[1]).ToTable(true, new string[] { "SL_NO", "CONDITION1", "CONDITION2", "PROPERTY_ID", "OPERATOR", "PROPERTY_VALUE", "PROPERTY_TYPE", "CONDITION3", "FIELD_NAME", "PF_PROPERTY_ID", "PF_CRITERIA_ID"
                                    ,"LOV_TYPE","FIELD_TYPE","DATA_TYPE","PROPERTY_KEY_VALUE"}));

                                grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                            }

                            // Once a folder has stored criteria rows, neither rule source can be
                            // changed.
                            rbManualRule.Enabled = false;
                            rbSysCusRule.Enabled = false;
                        }

                        //Enabled not right 
                        if (!bCreateRight)
                        {
                            gvRuleDetails.OptionsBehavior.ReadOnly = true;
                            gbDisplayPattern.Enabled = false;
                            btnOK.Enabled = false;
                            txtFolderName.ReadOnly = true;
                            btnBrowse.Enabled = false;
                            btnClear.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Logging runs in its own try so that a logging failure cannot stop the warning
                // box from being shown.
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                // Exceptions with blank messages are logged but not shown.
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Builds the folder-type label from the folder type and subtype, enables the rule buttons,
        /// and applies the mode defaults. The label text comes from sObjectString, so any type not
        /// matched below keeps whatever text that field already holds, which is empty on first use.
        /// </summary>
        void EnablingDisabling(int iEdit)
        {
            try
            {
                // Type -1 has no case in the switch, so it gets its "General" label here.
                if (iFolderType == -1 || iFolderType == 30)
                    sObjectString = "General";
                if (iFolderType >= 0)
                {
                    switch (iFolderType)
                    {
                        case 0:
                            sObjectString = "Document";
                            break;
                        case 1:
                            sObjectString = "Task";
                            break;
                        case 8:
                            sObjectString = "Product Structure";
                            break;
                        case 6:
                            sObjectString = "ALRARO";
                            break;
                        case 13:
                            sObjectString = "Transmittal";
                            break;
                        case 39:
                            sObjectString = "Submittal";
                            break;
                        case 5:
                            sObjectString = "Project";
                            break;
                        case 4:
                            sObjectString = "ChangeNote";
                            break;
                        case 3:
                            sObjectString = "ChangeRequest";
                            break;
                        case 16:
                            sObjectString = "Reports";
                            break;
                        case 2:
                            sObjectString = "Part";
                            break;
                        case 30:
                            sObjectString = "General";
                            break;
                    }

                    // Subtypes are prefixed with their parent type. For example, type 0 with
                    // subtype 2 gives "Document --->Related Files", while an unmapped subtype such
                    // as 9 keeps the first switch's result and gives "Document --->Document".
                    if (iFolderSubType > 0 && iFolderType == 0)
                    {
                        switch (iFolderSubType)
                        {
                            case 1:
                                sObjectString = "Specter";
                                break;
                            case 2:
                                sObjectString = "Related Files";
                                break;
                            case 3:
                                sObjectString = "Comments";
                                break;
                            case 4:
                                sObjectString = "Markups";
                                break;
                            case 5:
                                sObjectString = "Client comments";
                                break;
                            case 6:
                                sObjectString = "Squad check comments";
                                break;
                            case 7:
                                sObjectString = "Referenced documents";
                                break;
                            case 8:
                                sObjectString = "File Recycle Bin";
                                break;
                        }
                        sObjectString = "Document --->" + sObjectString;
                    }
                    else if (iFolderSubType > 0 && iFolderType == 1)
                    {
                        switch (iFolderSubType)
                        {
                            case 1:
                                sObjectString = "Task Resources";
                                break;
                        }
                        sObjectString = "Task --->" + sObjectString;
                    }
                }

                // Both modes start with these buttons enabled; Load disables them again later for
                // recycle-bin folders and fixed system criteria.
                btnCopyRuleFrom.Enabled = true;
                btnAddCriteria.Enabled = true;
                btnInsertCriteria.Enabled = true;
                btnDeleteCriteria.Enabled = true;

                // A new folder defaults to a manual rule with every item shown, and iItmPattern is
                // set to match that choice.
                if (iEdit == 0)
                {
                    rbManualRule.Checked = true;
                    rbShowall.Checked = true;
                    iItmPattern = 0;

                    // The folder type can be changed only when the dialog was opened from the
                    // header or the type is 27. Otherwise the type from the constructor is fixed.
                    if (bFromHeader == true)
                    {
                        btnFolderType.Enabled = true;
                    }
                    else
                    {
                        if (iFolderType == 27)
                        { btnFolderType.Enabled = true; }
                        else { btnFolderType.Enabled = false; }
                    }
                }
                else if (iEdit == 1)
                {
                    // In edit mode the extend-to-child checkbox appears only when iChild_Exits is
                    // not -1, and creating from a genealogy is hidden because that option applies
                    // only to new folders.
                    if (iChild_Exits != -1)
                        chkExtendToChild.Visible = true;
                    btnFolderType.Enabled = false;
                    rbCreatefromGenealogy.Visible = false;
                }
                txtFolderType.Text = sObjectString;
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Leaves "Show all" as the only checked and usable view option and unchecks every
        /// rule-source radio button, so no rule source is selected. It also hides the genealogy and
        /// rule picker and disables every grid-editing button.
        /// </summary>
        void DisableAllOptionsForRecycleBin()
        {
            rbManualRule.Enabled = false;
            rbManualRule.Checked = false;
            rbSysCusRule.Enabled = false;
            rbSysCusRule.Checked = false;
            rbCreatefromGenealogy.Enabled = false;
            rbCreatefromGenealogy.Checked = false;
            lblGenoOrRule.Visible = false;
            txtGenoOrRule.Visible = false;
            btnBrowse.Visible = false;
            btnClear.Visible = false;
            rbShowall.Checked = true;
            rbBasedOnRule.Enabled = false;
            rbManuallyAdded.Enabled = false;
            rbHideAll.Enabled = false;
            btnAddCriteria.Enabled = false;
            btnInsertCriteria.Enabled = false;
            btnCopyRuleFrom.Enabled = false;
            btnDeleteCriteria.Enabled = false;
            btnMoveDown.Enabled = false;
            btnMovUp.Enabled = false;
            chkExtendToChild.Enabled = false;
        }

        /// <summary>
        /// Finds the PROPERTY_ID of the GENEALOGY_STRING property for folder types 0, 1, 5 and 2,
        /// each matched by its own TABLE_ALIAS (G, G2, G1 and GENEALOGY). The first matching row is
        /// used and its value is stored in iPropertyID. Any other type, an empty property table or
        /// no matching row leaves iPropertyID unchanged, while a non-numeric PROPERTY_ID sets it to
        /// 0.
        /// </summary>
        void GettingPropertyID(int iFolderTYPE, ref int iPropertID)
        {
            DataRow[] aDR = null;
            try
            {
                if (oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0)
                {
                    if (iFolderTYPE == 0)
                    {
                        aDR = null;
                        aDR = oDsProperties.Tables[0].Select("FIELD_NAME='GENEALOGY_STRING' AND TABLE_ALIAS= 'G'");
                        if (aDR != null && aDR.Length > 0)
                        { int.TryParse(aDR[0]["PROPERTY_ID"].ToString(), out iPropertyID); }
                    }
                    else if (iFolderTYPE == 1)
                    {
                        aDR = null;
                        aDR = oDsProperties.Tables[0].Select("FIELD_NAME='GENEALOGY_STRING' AND TABLE_ALIAS= 'G2'");
                        if (aDR != null && aDR.Length > 0)
                        { int.TryParse(aDR[0]["PROPERTY_ID"].ToString(), out iPropertyID); }
                    }
                    else if (iFolderTYPE == 5)
                    {
                        aDR = null;
                        aDR = oDsProperties.Tables[0].Select("FIELD_NAME='GENEALOGY_STRING' AND TABLE_ALIAS= 'G1'");
                        if (aDR != null && aDR.Length > 0)
                        { int.TryParse(aDR[0]["PROPERTY_ID"].ToString(), out iPropertyID); }
                    }
                    else if (iFolderTYPE == 2)
                    {
                        aDR = null;
                        aDR = oDsProperties.Tables[0].Select("FIELD_NAME='GENEALOGY_STRING' AND TABLE_ALIAS= 'GENEALOGY'");
                        if (aDR != null && aDR.Length > 0)
                        { int.TryParse(aDR[0]["PROPERTY_ID"].ToString(), out iPropertyID); }
                    }
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs on both checking and unchecking, but acts only when the button becomes checked and
        /// the folder type is not negative. It then turns the picker into a genealogy picker,
        /// clears and disables the folder name, and looks up the genealogy property id.
        /// </summary>
        private void rbCreatefromGenealogy_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbCreatefromGenealogy.Checked == true && iFolderType >= 0)
                {
                    gvRuleDetails.OptionsBehavior.Editable = true;
                    btnAddCriteria.Enabled = true;
                    btnInsertCriteria.Enabled = true;
                    btnDeleteCriteria.Enabled = true;
                    btnCopyRuleFrom.Enabled = true;

                    txtFolderName.Enabled = false;
                    txtFolderName.Text = string.Empty;
                    lblGenoOrRule.Visible = true;
                    txtGenoOrRule.Visible = true;
                    btnBrowse.Visible = true;
                    btnClear.Visible = true;
                    // The same label and text box are shared with the rule picker, so the label is
                    // reset to the genealogy caption and any earlier text is cleared.
                    lblGenoOrRule.Text = "Genealogy :";
                    txtGenoOrRule.Clear();
                    btnCopyRuleFrom.Enabled = false;
                    GettingPropertyID(iFolderType, ref iPropertyID);

                    // The genealogy picker is usable only for types 0, 1, 2 and 5, the same types
                    // for which GettingPropertyID can find a genealogy property. For any other
                    // type the picker is visible but disabled.
                    if ((iFolderType == 0) || (iFolderType == 1) || (iFolderType == 2) || (iFolderType == 5))
                    {
                        if (rbCreatefromGenealogy.Checked == true)
                        {
                            txtGenoOrRule.Enabled = true;
                            btnBrowse.Enabled = true;
                            btnClear.Enabled = true;
                        }
                    }
                    else
                    {
                        if (rbCreatefromGenealogy.Checked == true)
                        {
                            txtGenoOrRule.Enabled = false;
                            btnBrowse.Enabled = false;
                            btnClear.Enabled = false;
                        }
                    }

                }
            }
            catch (Exception Ex)
            {
                try
                {
                    // Errors are logged and, when their message is not blank, shown; the radio
                    // button stays checked even if setup stopped partway.
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}

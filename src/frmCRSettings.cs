/*
 * Loads the single change request configuration from the CONFIG_CR table into this form, keeps
 * dependent controls enabled or cleared as the user edits, and turns the edited state back into
 * SQL text. On Load the controls are reset, the part and BOM options are hidden according to the
 * integration flags on the shared Tools object, and ShowControlSettings copies the first stored
 * row into the controls. Check-state handlers then keep dependent options consistent.
 * GetQueryForExecution builds an INSERT or UPDATE plus an optional view-cache DELETE and hands
 * them back to the caller, which runs them. The chosen CN template id is kept in txtCNTemp.Tag and
 * the default view id in txtCR_DefView.Tag, and both are read again when the SQL is built.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using Shared;

namespace Utilities
{
    public partial class frmCRSettings : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rdbBoardRoute;
        private System.Windows.Forms.RadioButton rdbManualRoute;
        private System.Windows.Forms.RadioButton rdbWFRoute;
        private System.Windows.Forms.CheckBox chkPresetRouting;
        private System.Windows.Forms.CheckBox chkAutoGenCR;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton optCn4_EachObj;
        private System.Windows.Forms.RadioButton optSingCn4Cr;
        private System.Windows.Forms.CheckBox chkAutoCN;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton optRelCnBefore;
        private System.Windows.Forms.RadioButton optRelCnAfter;
        private System.Windows.Forms.RadioButton optRelCnWith;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkCNAttachment;
        private System.Windows.Forms.CheckBox chkCRReqPart;
        private System.Windows.Forms.CheckBox chkAutoGenCN;
        private System.Windows.Forms.Button btnCancelTemp;
        private System.Windows.Forms.Button btnCNTemp;
        private System.Windows.Forms.TextBox txtCNTemp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox grpRoutingType;
        private System.Windows.Forms.CheckBox chkApproveCRwithoutSubmit;
        private System.Windows.Forms.ComboBox cboIsObjRevCrApp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkGenCNFromCR;
        private System.Windows.Forms.CheckBox chkPrmtHdrSheetRev;
        private System.Windows.Forms.CheckBox chkRevHhrSheet;
        private System.Windows.Forms.CheckBox chkEnableBomRedline;
        private Panel panel3;
        private GroupBox groupBox4;
        private Label label4;
        private TextBox txtCR_DefView;
        private Button btnConfigure;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Shared application services passed in through the constructor; used for data access,
        /// status messages, error logging and integer conversion.
        /// </summary>
        private Tools oTools = null;
        /// <summary>
        /// Default view id as loaded from CONFIG_CR. It stays 0 when no view is stored or the load
        /// fails. GetQueryForExecution compares it with the current txtCR_DefView.Tag to decide
        /// whether the Change Request view cache must be cleared.
        /// </summary>
        private int iCRViewID = 0;

        /// <summary>
        /// The Tools reference is stored only after InitializeComponent. The controls exist at that
        /// point but no data is read until the Load event runs.
        /// </summary>
        public frmCRSettings(ref Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
        }

        /// <summary>
        /// Reads CONFIG_CR joined with the template description and the view name, and sets every
        /// setting control from row 0 only. The order matters: setting a check box here can raise
        /// its CheckStateChanged or CheckedChanged handler, which may enable, default or clear
        /// other controls, so the stored values for those dependents are applied after their parent
        /// box. The status message and wait cursor are set first and are restored after the try
        /// block, so they are undone even when an exception is swallowed.
        /// </summary>
        private void ShowControlSettings()
        {
            int iRetVal = -1;
            string sErr = "";
            string[] sarrQuery = new string[1];
            System.Data.DataSet odDS = new DataSet();
            oTools.Msg("Initilising...");
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            this.txtCNTemp.Tag = null;
            this.txtCNTemp.Text = string.Empty;

            try
            {
                // The query goes in as the only element of a string array. TMPL_DESC and VIEW_NAME
                // come from left joins, so they are empty when no template or view is linked.
                sarrQuery[0] = "*, Select CONFIG_CR.*,TEMPLATE_DESC AS TMPL_DESC ,OBJECT_GENO_VIEWS.VIEW_NAME From CONFIG_CR Left OUTER JOIN NGEN_TEMPLATE_MASTER on CN_TEMP_ID=TEMPLATE_ID  LEFT JOIN OBJECT_GENO_VIEWS on CONFIG_CR.DEF_CR_VIEW_ID = OBJECT_GENO_VIEWS.VIEW_ID";
                // GetData fills odDS by reference. Any return value other than 1 is treated as
                // failure, and sErr is shown in a warning box.
                iRetVal = oTools.GetData(oTools.Native, sarrQuery, ref odDS, ref sErr);
                if (iRetVal != 1)
                {
                    System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else
                {
                    // When CONFIG_CR has no rows, nothing below runs and the controls keep the
                    // defaults set in frmCRSettings_Load.
                    if (odDS != null && odDS.Tables.Count > 0 && odDS.Tables[0].Rows.Count > 0)
                    {
                        // The stored value is 1-based and the combo index is 0-based. A stored 1
                        // selects index 0 and a stored 2 selects index 1, which is the reverse of
                        // the "+ 1" in GetQueryForExecution. Any value outside the two items
                        // throws. That exception ends the outer try, so the controls after this
                        // line are not filled.
                        this.cboIsObjRevCrApp.SelectedIndex = Convert.ToInt32(odDS.Tables[0].Rows[0]["IS_OBJ_REV_CR_APP"].ToString()) - 1;

                        // Convert.ToInt32 is called here without a DBNull or empty check. A NULL
                        // in CR_REFNO_AUTO_GEN, PRESET_ROUTING, ROUTING_TYPE or
                        // APPROVE_CR_WITHOUT_SUBMIT throws and skips the rest of the row.
                        if (Convert.ToInt32(odDS.Tables[0].Rows[0]["CR_REFNO_AUTO_GEN"].ToString()) == 0)
                        { chkAutoGenCR.Checked = false; }
                        else { chkAutoGenCR.Checked = true; }

                        // Only a positive id counts as a stored default view. The id is kept
                        // twice: in the Tag, which the user can change through btnConfigure, and
                        // in iCRViewID, which stays as loaded so a later change can be detected.
                        if (oTools.ConvertToInt(odDS.Tables[0].Rows[0]["DEF_CR_VIEW_ID"].ToString()) > 0)
                        {
                            txtCR_DefView.Text = odDS.Tables[0].Rows[0]["VIEW_NAME"].ToString();
                            txtCR_DefView.Tag = odDS.Tables[0].Rows[0]["DEF_CR_VIEW_ID"].ToString();
                            iCRViewID = oTools.ConvertToInt(odDS.Tables[0].Rows[0]["DEF_CR_VIEW_ID"].ToString());
                        }
                        else 
                        {
                            txtCR_DefView.Text = string.Empty;
                            // The Tag is set to the integer 0 rather than null, so
                            // GetQueryForExecution writes DEF_CR_VIEW_ID as 0 when no view is
                            // chosen.
                            txtCR_DefView.Tag = 0;
                        }

                        // When the column is NULL or empty, chkEnableBomRedline keeps whatever
                        // state the designer gave it.
                        if (odDS.Tables[0].Rows[0]["IS_BOM_REDLINE_ENABLED"].ToString() != ""
                            && !(odDS.Tables[0].Rows[0]["IS_BOM_REDLINE_ENABLED"] == DBNull.Value))
                        {
                            if (Convert.ToInt32(odDS.Tables[0].Rows[0]["IS_BOM_REDLINE_ENABLED"].ToString()) == 0)
                                chkEnableBomRedline.Checked = false;
                            else chkEnableBomRedline.Checked = true;
                        }

                        // Setting true before the stored value means a stored 0 always changes the
                        // check state and raises chkPresetRouting_CheckedChanged, which clears and
                        // disables all three routing radios. For a stored 1, the handler runs only
                        // if the box was unchecked before this line.
                        chkPresetRouting.Checked = true;
                        if (Convert.ToInt32(odDS.Tables[0].Rows[0]["PRESET_ROUTING"].ToString()) == 0)
                        {
                            chkPresetRouting.Checked = false;
                        }
                        else { chkPresetRouting.Checked = true; }

                        // The mapping is 1 = workflow, 2 = manual and 3 = board, which matches
                        // intRouteType in GetQueryForExecution. Any other value leaves the radios
                        // as the preset-routing handler left them.
                        if (Convert.ToInt32(odDS.Tables[0].Rows[0]["ROUTING_TYPE"].ToString()) == 1)
                        {
                            rdbWFRoute.Checked = true;

                        }
                        else if (Convert.ToInt32(odDS.Tables[0].Rows[0]["ROUTING_TYPE"].ToString()) == 3)
                        {
                            rdbBoardRoute.Checked = true;

                        }
                        else if (Convert.ToInt32(odDS.Tables[0].Rows[0]["ROUTING_TYPE"].ToString()) == 2)
                        {
                            rdbManualRoute.Checked = true;

                        }

                        // The null and empty checks come before Convert.ToInt32, so a missing
                        // IS_CR_REQ_PART reads as unchecked instead of throwing.
                        if (odDS.Tables[0].Rows[0]["IS_CR_REQ_PART"] != DBNull.Value && odDS.Tables[0].Rows[0]["IS_CR_REQ_PART"].ToString() != string.Empty &&
                            Convert.ToInt32(odDS.Tables[0].Rows[0]["IS_CR_REQ_PART"].ToString()) == 1)
                        {
                            chkCRReqPart.CheckState = CheckState.Checked;
                        }
                        else
                        {
                            chkCRReqPart.CheckState = CheckState.Unchecked;
                        }

                        int iTemplateID = 0;
                        // TryParse leaves iTemplateID at 0 for NULL or non-numeric text, so those
                        // cases take the "no template" branch.
                        int.TryParse(odDS.Tables[0].Rows[0]["CN_TEMP_ID"].ToString(), out iTemplateID);

                        // With a template held, only Cancel is enabled, so the user must clear the
                        // template before picking another one.
                        if (iTemplateID > 0)
                        {
                            this.txtCNTemp.Tag = iTemplateID;
                            this.txtCNTemp.Text = odDS.Tables[0].Rows[0]["TMPL_DESC"].ToString();
                            this.btnCNTemp.Enabled = false;
                            this.btnCancelTemp.Enabled = true;
                        }
                        else
                        {
                            this.txtCNTemp.Text = string.Empty;
                            this.txtCNTemp.Tag = null;
                            this.btnCNTemp.Enabled = true;
                            this.btnCancelTemp.Enabled = false;
                        }
                        // CN_REFNO_AUTO_GEN overrides the template block above. When it is NULL,
                        // empty or 0, the template is cleared and both template buttons are
                        // disabled, even if CN_TEMP_ID held a template. These steps are set
                        // explicitly because chkAutoGenCN_CheckStateChanged runs only when the
                        // check state actually changes.
                        if ((odDS.Tables[0].Rows[0]["CN_REFNO_AUTO_GEN"] == DBNull.Value ||
                                                         odDS.Tables[0].Rows[0]["CN_REFNO_AUTO_GEN"].ToString() == string.Empty) ||
                                                Convert.ToInt32(odDS.Tables[0].Rows[0]["CN_REFNO_AUTO_GEN"].ToString()) == 0)
                        {
                            chkAutoGenCN.CheckState = CheckState.Unchecked;
                            txtCNTemp.Text = string.Empty;
                            txtCNTemp.Tag = null;
                            btnCNTemp.Enabled = false;
                            this.btnCancelTemp.Enabled = false;
                        }
                        else
                        {
                            chkAutoGenCN.CheckState = CheckState.Checked;

                        }

                        // Any conversion error in the header-sheet columns is swallowed here, so
                        // the AUTO_CN and later settings are still applied.
                        try
                        {
                            if (odDS.Tables[0].Rows[0]["REV_HDR_SHT_WITH_DOCS"] != DBNull.Value &&
                            odDS.Tables[0].Rows[0]["REV_HDR_SHT_WITH_DOCS"].ToString() != string.Empty)
                            {
                                // A 1 checks chkRevHhrSheet, and its handler enables the prompt
                                // box before PMT_HDR_SHT_REV is applied. Any other number unchecks
                                // and disables the prompt. A NULL or empty REV_HDR_SHT_WITH_DOCS
                                // runs neither branch.
                                if (Convert.ToInt32(odDS.Tables[0].Rows[0]["REV_HDR_SHT_WITH_DOCS"].ToString()) == 1)
                                {
                                    this.chkRevHhrSheet.CheckState = CheckState.Checked;
                                    if (odDS.Tables[0].Rows[0]["PMT_HDR_SHT_REV"] != DBNull.Value &&
                                    odDS.Tables[0].Rows[0]["PMT_HDR_SHT_REV"].ToString() != string.Empty)
                                    {
                                        if (Convert.ToInt32(odDS.Tables[0].Rows[0]["PMT_HDR_SHT_REV"].ToString()) == 1)
                                        {
                                            this.chkPrmtHdrSheetRev.CheckState = CheckState.Checked;
                                        }
                                        else
                                        {
                                            this.chkPrmtHdrSheetRev.CheckState = CheckState.Unchecked;
                                        }
                                    }
                                }
                                else
                                {
                                    this.chkRevHhrSheet.CheckState = CheckState.Unchecked;
                                    this.chkPrmtHdrSheetRev.CheckState = CheckState.Unchecked;
                                    // This is set explicitly because the CheckStateChanged handler
                                    // does not fire when chkRevHhrSheet was already unchecked.
                                    this.chkPrmtHdrSheetRev.Enabled = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        // A NULL, empty or below-1 AUTO_CN disables and clears every CN option
                        // that depends on it. A value of exactly 1 takes the branch below. Values
                        // above 1 take neither branch and keep the defaults set in
                        // frmCRSettings_Load.
                        if (odDS.Tables[0].Rows[0]["AUTO_CN"] == DBNull.Value ||
                            odDS.Tables[0].Rows[0]["AUTO_CN"].ToString() == string.Empty ||
                            Convert.ToInt32(odDS.Tables[0].Rows[0]["AUTO_CN"].ToString()) < 1)
                        {
                            chkAutoCN.CheckState = CheckState.Unchecked;
                            optSingCn4Cr.Enabled = false;
                            optSingCn4Cr.Checked = false;
                            optCn4_EachObj.Enabled = false;
                            optCn4_EachObj.Checked = false;
                            this.chkGenCNFromCR.Enabled = false;
                            this.chkGenCNFromCR.Checked = false;
                            optRelCnBefore.Enabled = false;
                            optRelCnBefore.Checked = false;
                            optRelCnAfter.Enabled = false;
                            optRelCnAfter.Checked = false;
                            optRelCnWith.Enabled = false;
                            optRelCnWith.Checked = false;

                        }
                        else if (Convert.ToInt32(odDS.Tables[0].Rows[0]["AUTO_CN"].ToString()) == 1)
                        {
                            // Load has already unchecked chkAutoCN, so this state change raises
                            // chkAutoCN_CheckStateChanged. That handler enables the options and
                            // defaults to one CN per CR released before, and the stored columns
                            // below then override those defaults.
                            chkAutoCN.CheckState = CheckState.Checked;

                            if (odDS.Tables[0].Rows[0]["CN_CREATION_TYPE"] != DBNull.Value &&
                            odDS.Tables[0].Rows[0]["CN_CREATION_TYPE"].ToString() != string.Empty)
                            {
                                // 1 = single CN for the CR and 2 = one CN for each object. Any
                                // other number clears both radios, so GetQueryForExecution saves
                                // CN_CREATION_TYPE 0 unless the user picks one.
                                if (Convert.ToInt32(odDS.Tables[0].Rows[0]["CN_CREATION_TYPE"].ToString()) == 1)
                                {
                                    optSingCn4Cr.Checked = true;
                                }
                                else if (Convert.ToInt32(odDS.Tables[0].Rows[0]["CN_CREATION_TYPE"].ToString()) == 2)
                                {
                                    optCn4_EachObj.Checked = true;
                                }
                                else
                                {
                                    optSingCn4Cr.Checked = false;
                                    optCn4_EachObj.Checked = false;
                                }
                            }
                            else
                            {
                                optSingCn4Cr.Checked = false;
                                optCn4_EachObj.Checked = false;
                            }

                            // A NULL or empty ALLOW_CN_GEN_FRM_CR leaves chkGenCNFromCR as the
                            // chkAutoCN handler set it, which is enabled and unchanged.
                            if (odDS.Tables[0].Rows[0]["ALLOW_CN_GEN_FRM_CR"] != DBNull.Value &&
                                odDS.Tables[0].Rows[0]["ALLOW_CN_GEN_FRM_CR"].ToString() != string.Empty)
                            {
                                if (Convert.ToInt32(odDS.Tables[0].Rows[0]["ALLOW_CN_GEN_FRM_CR"].ToString()) == 1)
                                {
                                    this.chkGenCNFromCR.CheckState = CheckState.Checked;
                                }
                                else
                                {
                                    this.chkGenCNFromCR.CheckState = CheckState.Unchecked;
                                }
                            }

                            // 1 = release before, 2 = with and 3 = after. This order differs from
                            // the order of the radio fields, but it matches the iCNRelType values
                            // written back by GetQueryForExecution.
                            if (odDS.Tables[0].Rows[0]["CN_REL_TYPE"] != DBNull.Value &&
                            odDS.Tables[0].Rows[0]["CN_REL_TYPE"].ToString() != string.Empty)
                            {
                                if (Convert.ToInt32(odDS.Tables[0].Rows[0]["CN_REL_TYPE"].ToString()) == 1)
                                {
                                    optRelCnBefore.Checked = true;

                                }
                                else if (Convert.ToInt32(odDS.Tables[0].Rows[0]["CN_REL_TYPE"].ToString()) == 2)
                                {
                                    optRelCnWith.Checked = true;

                                }
                                else if (Convert.ToInt32(odDS.Tables[0].Rows[0]["CN_REL_TYPE"].ToString()) == 3)
                                {
                                    optRelCnAfter.Checked = true;

                                }
                                else
                                {
                                    optRelCnBefore.Checked = false;
                                    optRelCnWith.Checked = false;
                                    optRelCnAfter.Checked = false;

                                }
                            }
                            else
                            {
                                optRelCnBefore.Checked = false;
                                optRelCnWith.Checked = false;
                                optRelCnAfter.Checked = false;

                            }
                        }
                        // CN_ATTACH_IS_MANDATORY is read whatever AUTO_CN holds, because
                        // chkCNAttachment does not depend on chkAutoCN.
                        if (odDS.Tables[0].Rows[0]["CN_ATTACH_IS_MANDATORY"] != DBNull.Value && odDS.Tables[0].Rows[0]["CN_ATTACH_IS_MANDATORY"].ToString() != string.Empty &&
                            Convert.ToInt32(odDS.Tables[0].Rows[0]["CN_ATTACH_IS_MANDATORY"].ToString()) == 1)
                        {
                            chkCNAttachment.CheckState = CheckState.Checked;

                        }
                        else
                        {
                            chkCNAttachment.CheckState = CheckState.Unchecked;
                        }

                        // This is the last column read, so any earlier exception in the outer try
                        // leaves this box at its previous state.
                        if (Convert.ToInt32(odDS.Tables[0].Rows[0]["APPROVE_CR_WITHOUT_SUBMIT"].ToString()) == 0)
                        {
                            chkApproveCRwithoutSubmit.Checked = false;
                        }
                        else { chkApproveCRwithoutSubmit.Checked = true; }
                    }
                }
            }
            catch
            {
            }
            // Calling Msg with no arguments clears the status message set at the start of the
            // method.
            oTools.Msg();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Keeps the routing-type radios tied to the preset-routing box. Turning the box on enables
        /// all three radios and selects workflow routing as the default. Turning it off unchecks
        /// and disables them, so GetQueryForExecution then saves ROUTING_TYPE 0.
        /// </summary>
        private void chkPresetRouting_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.chkPresetRouting.Checked == false)
            { rdbWFRoute.Checked = false; rdbManualRoute.Checked = false; rdbBoardRoute.Checked = false; rdbWFRoute.Enabled = false; rdbManualRoute.Enabled = false; rdbBoardRoute.Enabled = false; }
            else { rdbWFRoute.Checked = true; rdbWFRoute.Enabled = true; rdbManualRoute.Enabled = true; rdbBoardRoute.Enabled = true; }

        }

        /// <summary>
        /// Sets a known baseline before loading: auto-CN off with its dependents disabled, no
        /// template, and the first combo item selected. This baseline lets the state changes in
        /// ShowControlSettings raise their handlers. Any exception in this method is swallowed, so
        /// the form still opens with whatever state was reached.
        /// </summary>
        private void frmCRSettings_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Unchecking first means that a stored AUTO_CN of 1 later produces a real state
                // change and raises chkAutoCN_CheckStateChanged.
                chkAutoCN.CheckState = CheckState.Unchecked;
                optSingCn4Cr.Enabled = false;
                optSingCn4Cr.Checked = false;
                optCn4_EachObj.Enabled = false;
                optCn4_EachObj.Checked = false;
                this.chkCNAttachment.Enabled = true;
                this.chkCNAttachment.CheckState = CheckState.Unchecked;
                optRelCnBefore.Enabled = false;
                optRelCnBefore.Checked = false;
                optRelCnAfter.Enabled = false;
                optRelCnAfter.Checked = false;
                optRelCnWith.Enabled = false;
                optRelCnWith.Checked = false;
                txtCNTemp.Text = "";
                txtCNTemp.Tag = null;
                this.cboIsObjRevCrApp.SelectedIndex = 0;

                // A value of 0 in these flags hides the matching option. A hidden check box still
                // keeps its Checked state and is still written by GetQueryForExecution.
                if (oTools.IntegratePart == 0)
                {
                    chkCRReqPart.Visible = false;
                }

                if (oTools.IntegrateBOM == 0)
                {
                    chkEnableBomRedline.Visible = false;
                }

                // Stored values are applied only after the baseline above, so they override those
                // defaults.
                ShowControlSettings();

                CWEIManager oCW = null;
                object oParentForm = null;
                oCW = new CWEIManager(ref oTools);
                oParentForm = this;
                string sErrorMessage =string.Empty;

                // The module file name and the form name are passed with the form as a
                // by-reference object. The return code and the error message are not checked here.
                int iReturn = oCW.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oParentForm, ref sErrorMessage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The input required is a option buton selected, which will 
        /// eventually be in a array list and will be converted into an sql statment
		/// </summary>
		/// <param name="roArLstSQL">The ArrayList that will be executed in Modules</param>
		/// <param name="rsErr">A string Passed By Ref tat will return the Error Message if a problem occurs</param> 
		/// <returns>
        /// -1 Is returned if an error has occured
        ///  1 Is returned if there is a list of SQl statements that need to be executed, this means 
        ///    that the Modules have to check for this return code and execute the SQL statements
        /// </returns> 
        public int GetQueryForExecution(ref ArrayList roArLstSQL, ref string rsErr)
        {
            // Stays -1 unless the count query succeeds and both statements are added to the list.
            int iReturn = -1;
            int iRowCount = 0;
            string sSql = string.Empty;
            string sSQLTempID = string.Empty;
            int iApp = 1;//default
            try
            {
                //check for config rows, if there are rows then use an update statement
                // only if not then use the insert statement.
                if (WBizLogics.CAccessGateway.GetCount("CONFIG_CR", "", ref iRowCount, ref rsErr) == WBizLogics.CEnum.ReturnCodes.OK)
                {
                    // Each setting is turned into an integer flag first, so the INSERT and UPDATE
                    // branches below write identical values.
                    int intRouteType = 0;
                    int iAutoCN = 0;
                    int iCNCreType = 0;
                    int iCNRelType = 0;
                    int iCNAttach = 0;
                    int iIsCrReqPat = 0;
                    // No checked radio leaves intRouteType at 0. This happens when preset routing
                    // is off, because its handler clears all three radios.
                    if (this.rdbWFRoute.Checked == true)
                        intRouteType = 1;
                    else if (this.rdbManualRoute.Checked == true)
                        intRouteType = 2;
                    else if (this.rdbBoardRoute.Checked == true)
                        intRouteType = 3;


                    // Creation type and release type are written only when auto-CN is checked.
                    // Otherwise both stay 0, whatever the radios show.
                    if (chkAutoCN.CheckState == CheckState.Checked)
                    {
                        iAutoCN = 1;
                        if (optSingCn4Cr.Checked)
                            iCNCreType = 1;//for Cr
                        else if (optCn4_EachObj.Checked)
                            iCNCreType = 2;//For each obj

                        if (optRelCnBefore.Checked)
                            iCNRelType = 1;
                        else if (optRelCnWith.Checked)
                            iCNRelType = 2;
                        else if (optRelCnAfter.Checked)
                            iCNRelType = 3;

                    }

                    // "NULL" is a literal SQL keyword inserted into the statement text, so
                    // CN_TEMP_ID is stored as NULL rather than as a number.
                    if (this.txtCNTemp.Tag == null)
                        sSQLTempID = "NULL";
                    else
                        sSQLTempID = this.txtCNTemp.Tag.ToString();

                    // When CN auto-generation is off, any template still held in the Tag is
                    // ignored and NULL is written.
                    if (chkAutoGenCN.CheckState != CheckState.Checked)
                    {
                        sSQLTempID = "NULL";
                    }


                    if (chkCNAttachment.CheckState == CheckState.Checked)
                    {
                        iCNAttach = 1;
                    }

                    if (chkCRReqPart.CheckState == CheckState.Checked)
                    {
                        iIsCrReqPat = 1;
                    }

                    // An empty combo is forced to index 0, which also changes what the form
                    // displays.
                    if (cboIsObjRevCrApp.SelectedIndex == -1)
                        cboIsObjRevCrApp.SelectedIndex = 0;

                    // Reverses the load mapping: index 0 saves 1 and index 1 saves 2.
                    iApp = cboIsObjRevCrApp.SelectedIndex + 1;
                    // The INSERT is used only when GetCount reports zero rows, so the first save
                    // creates the configuration row and later saves update it.
                    if (iRowCount == 0)
                    { 

                        sSql = "insert into CONFIG_CR(" +
                        "CR_REFNO_AUTO_GEN," +
                        "PRESET_ROUTING," +
                        "ROUTING_TYPE," +
                        "AUTO_CN," +
                        "CN_CREATION_TYPE, " +
                        "CN_ATTACH_IS_MANDATORY," +//CN_ATTACH_IS_MANDATORY
                        "CN_REL_TYPE," +//CN_REL_TYPE
                        "IS_CR_REQ_PART," +//IS_CR_REQ_PART
                        "CN_TEMP_ID," +//CN_TEMP_ID
                        "CN_REFNO_AUTO_GEN," +//CN_REFNO_AUTO_GEN
                        "APPROVE_CR_WITHOUT_SUBMIT," +
                        "IS_OBJ_REV_CR_APP ," +
                        "REV_HDR_SHT_WITH_DOCS," + //REV_HDR_SHT_WITH_DOCS
                        "PMT_HDR_SHT_REV," +//PMT_HDR_SHT_REV
                        "ALLOW_CN_GEN_FRM_CR," + //ALLOW_CN_GEN_FRM_CR
                        "IS_BOM_REDLINE_ENABLED ," + //IS_BOM_REDLINE_ENABLED
                        "DEF_CR_VIEW_ID  " +
                        ") " +
                        "Values( " +
                        (this.chkAutoGenCR.Checked ? 1 : 0) + " , " +
                        (this.chkPresetRouting.Checked ? 1 : 0) + " ," + intRouteType + "," + iAutoCN + "," + iCNCreType + "," + iCNAttach + "," +
                        iCNRelType + "," + iIsCrReqPat + "," + sSQLTempID + "," + (this.chkAutoGenCN.Checked ? 1 : 0) + "," + (this.chkApproveCRwithoutSubmit.Checked ? 1 : 0) + "," + iApp + "," +
                        //For Header Sheet
                        (this.chkRevHhrSheet.Checked ? 1 : 0) + "," + (this.chkPrmtHdrSheetRev.Checked ? 1 : 0) + "," + (this.chkGenCNFromCR.Checked ? 1 : 0) + "," + (this.chkEnableBomRedline.Checked ? 1 : 0) + ", " +
                        (txtCR_DefView.Tag == null ? 0 : txtCR_DefView.Tag) + " )";

                    }
                    else
                    {

                        // The UPDATE has no WHERE clause, so it writes these values to every
                        // CONFIG_CR row. The Tag may hold a string id from the load or an integer
                        // from btnConfigure, and string concatenation formats both the same way.
                        sSql = "Update CONFIG_CR " +
                        " Set " +
                        "  CR_REFNO_AUTO_GEN = " + (this.chkAutoGenCR.Checked ? 1 : 0) +
                        " , PRESET_ROUTING = " + (this.chkPresetRouting.Checked ? 1 : 0) +
                        " , ROUTING_TYPE = " + intRouteType +
                        " , AUTO_CN =" + iAutoCN +
                        " , CN_CREATION_TYPE =" + iCNCreType +
                        " , CN_ATTACH_IS_MANDATORY =" + iCNAttach +
                        " , CN_REL_TYPE =" + iCNRelType +
                        " , IS_CR_REQ_PART =" + iIsCrReqPat +
                        " , CN_TEMP_ID = " + sSQLTempID +
                        " , APPROVE_CR_WITHOUT_SUBMIT = " + (this.chkApproveCRwithoutSubmit.Checked ? 1 : 0) +
                        " , CN_REFNO_AUTO_GEN = " + (this.chkAutoGenCN.Checked ? 1 : 0) + ",IS_OBJ_REV_CR_APP= " + iApp +
                        " , REV_HDR_SHT_WITH_DOCS = " + (this.chkRevHhrSheet.Checked ? 1 : 0) +
                        " , PMT_HDR_SHT_REV = " + (this.chkPrmtHdrSheetRev.Checked ? 1 : 0) +
                        " , IS_BOM_REDLINE_ENABLED = " + (this.chkEnableBomRedline.Checked ? 1 : 0) +
                        " , ALLOW_CN_GEN_FRM_CR = " + (this.chkGenCNFromCR.Checked ? 1 : 0) +
                        " ,DEF_CR_VIEW_ID =" + (txtCR_DefView.Tag == null ? 0 : txtCR_DefView.Tag);
                    }
                    // The caller runs the list. This method only builds the statements and does
                    // not touch the database with them.
                    roArLstSQL.Add(sSql);
                    sSql = string.Empty;
                    // The cache is cleared only when the chosen view differs from the one loaded.
                    // For example, a loaded view 5 changed to 7 adds the DELETE, while 5 kept as 5
                    // adds an empty string.
                    if (txtCR_DefView.Tag != null && iCRViewID != oTools.ConvertToInt(txtCR_DefView.Tag.ToString()))
                    {
                        sSql = "DELETE FROM OBJECT_VIEWS_CACHE WHERE CUSTOMIZE_OBJECT=" + (int)NucleusEnumerators.Nucleus_Objects.ChangeRequest;
                    }
                    // A string is added even when no DELETE is needed, so a successful call always
                    // adds two entries, and the second one may be empty.
                    roArLstSQL.Add(sSql);
                    iReturn = 1;
                }
                else
                    iReturn = -1;
            }
            catch (System.Exception ex)
            {
                // The exception message goes back through rsErr. Logging is wrapped in its own
                // try, so a logging failure cannot replace the -1 result.
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch(Exception oe)
                { }
                iReturn = -1;
            }
            return iReturn;
        }

        /// <summary>
        /// Enables or disables every option that only applies to automatic CN creation, so the form
        /// never shows a CN choice that GetQueryForExecution would ignore.
        /// </summary>
        private void chkAutoCN_CheckStateChanged(object sender, System.EventArgs e)
        {
            try
            {
                // On enable, single CN for the CR and release before are selected as defaults.
                // chkGenCNFromCR is enabled but keeps its previous check state.
                if (chkAutoCN.CheckState == System.Windows.Forms.CheckState.Checked)
                {
                    optSingCn4Cr.Enabled = true;
                    optSingCn4Cr.Checked = true;
                    optCn4_EachObj.Enabled = true;
                    this.chkGenCNFromCR.Enabled = true;
                    optRelCnBefore.Enabled = true;
                    optRelCnWith.Enabled = true;
                    optRelCnAfter.Enabled = true;
                    optRelCnBefore.Checked = true;

                }
                else
                {
                    // On disable, the dependent options are unchecked as well as disabled, and
                    // chkGenCNFromCR is cleared as well.
                    optSingCn4Cr.Enabled = false;
                    optCn4_EachObj.Enabled = false;
                    optSingCn4Cr.Checked = false;
                    optCn4_EachObj.Checked = false;
                    this.chkGenCNFromCR.Enabled = false;
                    this.chkGenCNFromCR.Checked = false;
                    optRelCnBefore.Enabled = false;
                    optRelCnWith.Enabled = false;
                    optRelCnAfter.Enabled = false;
                    optRelCnBefore.Checked = false;
                    optRelCnWith.Checked = false;
                    optRelCnAfter.Checked = false;
                }
            }
            catch (System.Exception ex)
            {
                // The text of message M_14 from the message manager is shown with the exception
                // text appended, and the full exception is logged afterwards.
                System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_14") + ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch(Exception Ex)
                { }
            }
        }

        /// <summary>
        /// Opens template selection. Any exception is shown to the user and logged.
        /// </summary>
        private void btnCNTemp_Click(object sender, System.EventArgs e)
        {
            try
            {
                GetTemplate();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_14") + ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch(Exception Ex)
                {
                }
            }
        }

        /// <summary>
        /// Asks the number generator for a template for the Change Notification object type. The
        /// chosen id and description go into txtCNTemp, and the Pick button is swapped for Cancel.
        /// </summary>
        private void GetTemplate()
        {
            int iRetVal = -1;
            int iTempID = 0;
            string sTempVal = string.Empty;
            string sTempNo = string.Empty;
            int iObject = -1;

            try
            {
                NumberGenerator.NumberGen oNumGen = new NumberGenerator.NumberGen(ref oTools);
                iObject = System.Convert.ToInt32(NucleusEnumerators.Nucleus_Objects.ChangeNotification);
                // The template id, description and number come back through the by-reference
                // arguments.
                iRetVal = oNumGen.Get_Template(iObject, ref iTempID, ref sTempVal, ref sTempNo);

                // Only a negative id together with empty text counts as no selection. Any other
                // result, including id 0 with a description, is stored in the Tag.
                if (iTempID < 0 && sTempVal == "")
                {
                    return;
                }
                else
                {
                    this.txtCNTemp.Tag = iTempID;
                    this.txtCNTemp.Text = sTempVal.ToString().Trim();
                    this.btnCNTemp.Enabled = false;
                    this.btnCancelTemp.Enabled = true;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Drops the chosen template. A null Tag makes GetQueryForExecution write CN_TEMP_ID as
        /// NULL.
        /// </summary>
        private void btnCancelTemp_Click(object sender, System.EventArgs e)
        {
            txtCNTemp.Tag = null;
            txtCNTemp.Text = string.Empty;
            btnCNTemp.Enabled = true;
            btnCancelTemp.Enabled = false;
        }

        /// <summary>
        /// Keeps the template controls in step with CN auto-generation. Turning it off discards any
        /// template and disables both buttons. Turning it on enables either Pick or Cancel,
        /// depending on whether a template id is held.
        /// </summary>
        private void chkAutoGenCN_CheckStateChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (chkAutoGenCN.CheckState == System.Windows.Forms.CheckState.Unchecked)
                {
                    this.txtCNTemp.Text = string.Empty;
                    txtCNTemp.Tag = null;
                    this.btnCancelTemp.Enabled = false;
                    this.btnCNTemp.Enabled = false;
                }
                else
                {
                    // A null Tag means no template is held, so only Pick is available.
                    if (this.txtCNTemp.Tag == null)
                    {
                        this.btnCancelTemp.Enabled = false;
                        this.btnCNTemp.Enabled = true;
                    }
                    else
                    {
                        this.btnCancelTemp.Enabled = true;
                        this.btnCNTemp.Enabled = false;
                    }
                }
            }
            catch
            {
            }
        }

        private void cboIsObjRevCrApp_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The prompt option only makes sense when the header sheet is revised with documents, so
        /// it is enabled only while that box is checked.
        /// </summary>
        private void chkRevHhrSheet_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.chkRevHhrSheet.CheckState == CheckState.Checked)
                {
                    this.chkPrmtHdrSheetRev.Enabled = true;
                }
                else
                {
                    // The prompt box is unchecked as well as disabled, so a hidden true value is
                    // never saved as PMT_HDR_SHT_REV.
                    this.chkPrmtHdrSheetRev.Enabled = false;
                    this.chkPrmtHdrSheetRev.CheckState = CheckState.Unchecked;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Lets the user choose the default Change Request view in a modal list, then copies the
        /// result back into the read-only text box and its Tag. Exceptions are swallowed.
        /// </summary>
        private void btnConfigure_Click(object sender, EventArgs e)
        {
            try
            {
                frmCRCustomisedViewsList frmCustViews = new frmCRCustomisedViewsList(ref oTools, (int)NucleusEnumerators.ViewTypes.Normal, (int)NucleusEnumerators.Nucleus_Objects.ChangeRequest);
                frmCustViews.sViewName = this.txtCR_DefView.Text;
                // A null Tag is treated as view id 0. A string Tag from the load and an integer
                // Tag from an earlier pick both convert through ToString.
                frmCustViews.iSelViewID = oTools.ConvertToInt((txtCR_DefView.Tag == null ? (object)0 : txtCR_DefView.Tag).ToString());
                // The name and id are read back after the dialog closes, however it was closed, so
                // the list form decides whether they change.
                frmCustViews.ShowDialog();
                //To Pass the Value Back.
                this.txtCR_DefView.Text = frmCustViews.sViewName ;
                // The Tag now holds an integer. GetQueryForExecution compares it with iCRViewID to
                // decide whether to clear the view cache.
                txtCR_DefView.Tag = frmCustViews.iSelViewID;
            }
            catch (Exception ex)
            { }
        }
    }
}

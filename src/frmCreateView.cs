/*
 * Implements a modal dialog that saves the current view file under a name the user types, as
 * either a private view or one shared with everyone. Clicking OK runs validation in order: the
 * name must be non-blank, then CheckViewAvailable must find no clash in the stored view list, then
 * SaveView copies the file, registers it as a document and asks the Nucleus gateway to create the
 * view record. iLoadedFor, set by the constructor, selects ALRARO or PIVOT mode, which changes the
 * table queried, the file-name placeholder replaced and the VIEW_TYPE written. The list of
 * existing views is read once and cached in oDsViews. The public flag bViewSavetSucceeded lets the
 * caller tell a saved view from a cancelled dialog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Shared;



namespace Utilities
{
    public class frmCreateView : Form
    {
        /// <summary>
        /// Shared tools instance passed in by reference; supplies data access, login name,
        /// application name and error logging to every method here.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// Mode value compared against ViewObject_Mode.ALRARO and ViewObject_Mode.PIVOT; any other
        /// value skips the mode-specific query, file rename and VIEW_TYPE steps.
        /// </summary>
        private int iLoadedFor;
        private System.Windows.Forms.TextBox txtView;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblViewName;
        private System.Windows.Forms.GroupBox grpViewType;
        private System.Windows.Forms.RadioButton ribme;
        private System.Windows.Forms.RadioButton ribeveryone;

        #region UserDefined
        /// <summary>
        /// Chooses VIEW_TYPE when saving in ALRARO mode. Defaults to 1.
        /// </summary>
        public int ViewCategory
        {
            set { iActiveViewType = value; }
            get { return iActiveViewType; }
        }
        #endregion
        int iActiveView = 0;
        /// <summary>
        /// Path of the existing view file; SaveView copies it and builds the destination path from
        /// it.
        /// </summary>
        string sFilePath = "";
        /// <summary>
        /// Cache of existing views, filled by CheckViewAvailable only while it is empty, so a
        /// second OK click reuses the rows read by the first.
        /// </summary>
        DataSet oDsViews = new DataSet();
        int iAdvancedView = 0;
        DataSet oDsCustomization = new DataSet();
        DataSet oDsCustomization2 = new DataSet();
        /// <summary>
        /// Receives the new document id from Add_File; the view record is only created when it ends
        /// up greater than zero.
        /// </summary>
        int iFileID = -1;
        int iActiveViewType = 1;
        /// <summary>
        /// Set to true only after the view record is created and the success message is shown, just
        /// before the form closes.
        /// </summary>
        public bool bViewSavetSucceeded = false;
        private System.ComponentModel.IContainer components = null;


        public frmCreateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Full constructor used when the caller also knows the active view and advanced view type;
        /// the tools, file path and mode are the values the save path actually relies on.
        /// </summary>
        public frmCreateView(ref Shared.Tools roTools, int viActiveView, string vsFilePath, int viLoadedFor, int viAdvViewType)
        {
            InitializeComponent();

            iActiveView = viActiveView;
            oTools = roTools;
            iLoadedFor = viLoadedFor;
            sFilePath = vsFilePath;
            iAdvancedView = viAdvViewType;
        }
        /// <summary>
        /// Shorter constructor; iActiveView and iAdvancedView keep their field defaults of 0.
        /// </summary>
        public frmCreateView(ref Shared.Tools roTools, string vsFilePath, int viLoadedFor)
        {
            InitializeComponent();

            oTools = roTools;
            sFilePath = vsFilePath;
            iLoadedFor = viLoadedFor;
        }
        private void frmCreateView_Load(object sender, EventArgs e)
        {
            try
            {
                // "Only me" is preselected so the check and the save always have one accessibility
                // option chosen.
                ribme.Checked = true;

                Shared.CWEIManager CWEIManager = null;
                object moObject = null;

                CWEIManager = new Shared.CWEIManager(ref oTools);

                moObject = (object)this;
                String sMsg = string.Empty;
                // The return value is not acted on; the manager is handed the module name, form
                // name and the form itself.
                if (CWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref moObject, ref sMsg) == 1) { }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " frmCreateView_Load");
                }
                catch { }
            }
            finally { }
        }

        /// <summary>
        /// Returns 1 when the name may be used and -1 with a message in rsErr when it clashes; an
        /// exception is logged and also returns -1, but with rsErr left empty, so the caller shows
        /// nothing.
        /// </summary>
        private int CheckViewAvailable(ref String rsErr)//For form validation
        {
            int iRetVal = -1;

            String[] sSqlArr = new String[1];
            string sSql = string.Empty;
            DataRow[] roFilteredRows = null;
            string sViewName = string.Empty;
            int iViewType = 0;

            try
            {
                // The query runs only when the cache is missing or empty, which means an empty
                // result is queried again on the next call.
                if (oDsViews == null || oDsViews.Tables.Count == 0 || oDsViews.Tables[0].Rows.Count == 0)
                {
                    if (iLoadedFor == (int)NucleusEnumerators.Utilities.ViewObject_Mode.ALRARO)
                    {
                        // Only one of the two queries is added, by mode; in any other mode the
                        // array element stays null when passed to GetData.
                        sSqlArr[0] += "*,SELECT VIEW_NAME, IS_PUBLIC,  FILE_ID, LOGIN_NAME  FROM ALRARO_VIEWS  ORDER BY VIEW_NAME ";
                    }
                    if (iLoadedFor == (int)NucleusEnumerators.Utilities.ViewObject_Mode.PIVOT)
                    {
                        sSqlArr[0] += "*,SELECT VIEW_NAME,IS_PUBLIC,FILE_ID,LOGIN_NAME  FROM ALRARO_PIVOT_VIEWS  ORDER BY VIEW_NAME ";
                    }
                    iRetVal = oTools.GetData(oTools.Native, sSqlArr, ref oDsViews, ref sSql);
                }

                // With no stored views at all, the method falls through and returns 1, so any name
                // is accepted.
                if (oDsViews != null && oDsViews.Tables.Count > 0 && oDsViews.Tables[0].Rows.Count > 0)
                {
                    if (ribeveryone.Checked)
                        iViewType = 1;
                    else if (ribme.Checked)
                        iViewType = 0;
                    
                    // The typed name is passed through CompileSQL before being placed inside the
                    // quoted filter text below; a result of zero length skips the clash check and
                    // returns 1.
                    sViewName = oTools.CompileSQL(txtView.Text);
                    if (sViewName.Length > 0)
                    {
                        // Shared views clash on name alone whatever their owner, while private
                        // views clash only with the same name and the current login. For example,
                        // with a public view "Q1" stored, choosing "Only me" and typing "Q1"
                        // filters on IS_PUBLIC=0, finds no row and is accepted.
                        if (ribeveryone.Checked)
                            roFilteredRows = oDsViews.Tables[0].Select("IS_PUBLIC=" + iViewType.ToString()+ " AND VIEW_NAME ='" + sViewName + "'");
                        else if (ribme.Checked)
                            roFilteredRows = oDsViews.Tables[0].Select("IS_PUBLIC=" + iViewType.ToString() + " AND VIEW_NAME ='" + sViewName + "' AND LOGIN_NAME ='" + oTools.CompileSQL(oTools.LoginName) + "'");

                        if (roFilteredRows != null && roFilteredRows.Length != 0) // view name is already in use
                        {
                            rsErr = WMsg.MsgManager.GetMessage(WMsg.WMessageCodes.M_4444.ToString());
                            return -1;
                        }
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " CheckViewAvailable");
                }
                catch { }
                return -1;
            }
            finally
            {
                sSqlArr = null;
                roFilteredRows = null;
            }
        }

        /// <summary>
        /// Performs the save after validation: copy file, register document, build one INPUT_MAIN
        /// row, call CreateView, then report. Every failure path shows a message, or nothing when
        /// no text is available, and returns without closing the form.
        /// </summary>
        private void SaveView()
        {
            int iRetVal = -1;
            // This local deliberately hides the field: the field keeps the source path while the
            // local becomes the destination path.
            string sFilePath = string.Empty;
            string sErr = string.Empty;
            DocumentTools o2SDocTools = new DocumentTools(ref oTools);
            String[] sArrSql = new String[2];
            String[] sArrField = new String[2];
            int iRet = 0;

            try
            {
                sFilePath = this.sFilePath;
                // The source file must already exist; otherwise message M_1216 is shown and
                // nothing is copied or registered.
                if (!System.IO.File.Exists(sFilePath))
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage(
                        WMsg.WMessageCodes.M_1216.ToString()), oTools.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (iLoadedFor == (int)NucleusEnumerators.Utilities.ViewObject_Mode.ALRARO)
                {
                    // Builds the destination by replacing the placeholder text in the source path
                    // with the typed name, e.g. a path ending in CurrentView.xml and the name Q1
                    // give Q1.xml. If the placeholder is absent, the destination equals the
                    // source.
                    sFilePath = sFilePath.Replace("CurrentView", txtView.Text);
                }
                if (iLoadedFor == (int)NucleusEnumerators.Utilities.ViewObject_Mode.PIVOT)
                {
                    sFilePath = sFilePath.Replace("WBSpiovtview", txtView.Text);
                }

                // A result below 1 stops the save; a message appears only if the check filled
                // sErr.
                if (oTools.FindIllegalCharacters(txtView.Text, ref sErr) < 1)
                {
                    if (sErr.Length > 0)
                        MessageBox.Show(sErr, oTools.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Copies from the field's original path to the renamed local path, overwriting any
                // file already there.
                System.IO.File.Copy(this.sFilePath, sFilePath, true);
                // Add_File fills iFileID by reference; a result other than 1 ends the save with
                // its error text, if any.
                iRetVal = o2SDocTools.Add_File(ref iFileID, sFilePath, ref sErr, NucleusEnumerators.Document.DocumentType.VIEW);
                if (iRetVal != 1)
                {
                    if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // If registration succeeds but leaves iFileID at 0 or below, no view is created,
                // no message appears and the form stays open.
                if (iFileID > 0)
                {
                    int iErrorDS_Key = -1;
                    string sNucleusErr = string.Empty;
                    string sErrorHeader = string.Empty;
                    string sErrMessage = string.Empty;
                    DataSet oDs = new DataSet();
                    DataSet oErrorDS = new System.Data.DataSet();
                    DataRow oRow = null;
                    Nucleus_GateWay.cUtilities oUtilities = new Nucleus_GateWay.cUtilities(ref this.oTools);
                    NucleusEnumerators.ReturnCode_Nucleus oNucleusReturnCode = NucleusEnumerators.ReturnCode_Nucleus.FAIL_WITH_ERROR;

                    // The schema call supplies the dataset with its INPUT_MAIN table; a failure is
                    // thrown so the outer catch shows M_1579 and logs it.
                    if (oUtilities.GetSchemaCreateView(ref oDs, ref sNucleusErr) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        throw new Exception(sNucleusErr);

                    oRow = oDs.Tables["INPUT_MAIN"].NewRow();
                    oRow["PROCESS_ID"] = (int)NucleusEnumerators.Utilities.ProcessFlags.REGULAR;
                    oRow["FILE_ID"] = iFileID;
                    // VIEW_NAME stores the trimmed text, while the file name and the clash check
                    // use the text as typed.
                    oRow["VIEW_NAME"] = txtView.Text.Trim();
                    oRow["MODULE"] = (int)NucleusEnumerators.Utilities.ViewModule.TARIFF;
                    // OBJECT_TYPE is ALRARO in both modes. Pivot views are told apart only through
                    // VIEW_TYPE.
                    oRow["OBJECT_TYPE"] = (int)NucleusEnumerators.Utilities.ViewObject_Mode.ALRARO;
                    // Exactly one of the two radio buttons is checked, since both sit in one group
                    // box and the load handler selects one.
                    if (ribeveryone.Checked)
                        oRow["ACCESSIBILITY"] = (int)NucleusEnumerators.Utilities.ViewAccessibility.PUBLIC;
                    else if (ribme.Checked)
                        oRow["ACCESSIBILITY"] = (int)NucleusEnumerators.Utilities.ViewAccessibility.PRIVATE;

                    // In ALRARO mode, an iActiveViewType that matches none of these values leaves
                    // VIEW_TYPE unset.
                    if (iLoadedFor == (int)NucleusEnumerators.Utilities.ViewObject_Mode.ALRARO)
                    {
                        if (iActiveViewType == (int)NucleusEnumerators.Utilities.ViewType.COLUMNS_OUTPUT)
                            oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.COLUMNS_OUTPUT;
                        else if (iActiveViewType == (int)NucleusEnumerators.Utilities.ViewType.COLUMNS_STYLE)
                            oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.COLUMNS_STYLE;
                        else if (iActiveViewType == (int)NucleusEnumerators.Utilities.ViewType.COLUMNS)
                            oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.COLUMNS;
                        else if (iActiveViewType == (int)NucleusEnumerators.Utilities.ViewType.COST_ESTIMATE)
                            oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.COST_ESTIMATE;
                        else if (iActiveViewType == (int)NucleusEnumerators.Utilities.ViewType.F_PARAMS)
                            oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.F_PARAMS;
                        else if (iActiveViewType == (int)NucleusEnumerators.Utilities.ViewType.F_PARAMS_OUT)
                            oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.F_PARAMS_OUT;
                        else if (iActiveViewType == (int)NucleusEnumerators.Utilities.ViewType.OLD_MSI)
                            oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.OLD_MSI;
                    }
                    else if (iLoadedFor == (int)NucleusEnumerators.Utilities.ViewObject_Mode.PIVOT)
                        oRow["VIEW_TYPE"] = (int)NucleusEnumerators.Utilities.ViewType.PIVOT_VIEW;

                    // New views are never saved as the module default and carry no usage flag.
                    oRow["IS_MODULE_DEFAULT"] = (int)NucleusEnumerators.Utilities.Yes_No.No;
                    oRow["USAGE"] = (int)NucleusEnumerators.Utilities.UsageFlag.NONE;
                    
                    oDs.Tables["INPUT_MAIN"].Rows.Add(oRow);
                    oDs.AcceptChanges();

                    // On failure the gateway may return per-item errors in the dataset's second
                    // table, which the branches below turn into an error window.
                    oNucleusReturnCode = oUtilities.CreateView(ref oDs, ref sNucleusErr);

                    if (oNucleusReturnCode == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                    {
                        sErrMessage = WMsg.MsgManager.GetMessage("M_5541");
                        iRetVal = 1;
                    }
                    else
                    {
                        Nucleus_GateWay.cUtilities oNucleus = new Nucleus_GateWay.cUtilities(ref this.oTools);
                        iRetVal = -1;
                        sErr = sNucleusErr;

                        // Full failure with more than one error row: the error rows are copied
                        // into their own dataset, formatted by CreateErrorTable and shown in a
                        // help window; if formatting fails with text, that text is shown instead.
                        if (oNucleusReturnCode == NucleusEnumerators.ReturnCode_Nucleus.FAIL_WITH_ERROR && oDs != null && oDs.Tables.Count > 1 && oDs.Tables[1].Rows.Count > 1)
                        {
                            oErrorDS = new DataSet();
                            oErrorDS.Merge(oDs.Tables[1]);
                            sErrorHeader = "View creation failed for the following ALRARO";

                            iRetVal = oNucleus.CreateErrorTable(ref oErrorDS, ref sErr);
                            if (iRetVal == -1 && sErr.Length > 0)
                            {
                                MessageBox.Show(sErr, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                                return;
                            }
                            else if (oErrorDS != null && oErrorDS.Tables.Count > 0 && oErrorDS.Tables[0].Rows.Count > 0)
                            {
                                oNucleus.ShowHelpWindow(oErrorDS, sErrorHeader, 0, ref iErrorDS_Key);
                            }
                            return;
                        }
                        else if (oNucleusReturnCode == NucleusEnumerators.ReturnCode_Nucleus.FAIL_WITH_PARTIAL_FAILURE && oDs != null && oDs.Tables.Count > 1 && oDs.Tables[1].Rows.Count > 0)
                        {
                            oErrorDS = new DataSet();
                            oErrorDS.Merge(oDs.Tables[1]);
                            sErrorHeader = "View creation failed for the following ALRARO";

                            iRetVal = oNucleus.CreateErrorTable(ref oErrorDS, ref sErr);
                            if (iRetVal == -1 && sErr.Length > 0)
                            {
                                MessageBox.Show(sErr, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                                return;
                            }
                            else if (oErrorDS != null && oErrorDS.Tables.Count > 0 && oErrorDS.Tables[0].Rows.Count > 0)
                            {
                                oNucleus.ShowHelpWindow(oErrorDS, sErrorHeader, 0, ref iErrorDS_Key);
                            }
                            return;
                        }
                        else if (oNucleusReturnCode == NucleusEnumerators.ReturnCode_Nucleus.FAIL_WITH_ERROR && sNucleusErr.Length > 0)
                        {
                            MessageBox.Show(sNucleusErr, this.oTools.ApplicationName,
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            return;
                        }
                    }

                    // Reached on success, or on a failure no branch above handled; in the latter
                    // case sErr holds the gateway message and iRetVal is -1.
                    if (iRetVal != 1)
                    {
                        if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    // Only a created view reaches here: success message, flag set, dialog closed.
                    MessageBox.Show(WMsg.MsgManager.GetMessage(
                        WMsg.WMessageCodes.M_648.ToString()), oTools.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    bViewSavetSucceeded = true;
                    Close();
                }

            }
            catch (Exception ex)
            {
                // Any exception in the save shows the generic message M_1579 before logging; the
                // logging call is itself wrapped so a logging failure cannot escape.
                MessageBox.Show(WMsg.MsgManager.GetMessage(
                    WMsg.WMessageCodes.M_1579.ToString()), oTools.ApplicationName,
                     MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " FileSaveOperation");
                }
                catch { }
            }
            finally
            {
                o2SDocTools = null;
                sArrSql = null;
                sArrField = null;
            }
        }
        /// <summary>
        /// Runs the checks in order and stops at the first failure: blank name, then name clash,
        /// then the save itself.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;

            try
            {
                int iRetVal;

                // A name of only spaces counts as blank; focus returns to the text box before
                // message M_2547 is shown.
                if (txtView.Text.Trim().Length == 0)
                {
                    txtView.Focus();

                    MessageBox.Show(WMsg.MsgManager.GetMessage(WMsg.WMessageCodes.M_2547.ToString()), oTools.ApplicationName,
                          MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                iRetVal = CheckViewAvailable(ref sErr);

                // A clash shows its message; an exception inside the check returns -1 with empty
                // text, so the dialog just stays open.
                if (iRetVal != 1)
                {
                    if (sErr.Length > 0)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }

                SaveView();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " WorkBreakdown");
                }
                catch { }
            }
            finally { }
        }

        /// <summary>
        /// Closes without saving, leaving bViewSavetSucceeded false.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " btnClose_Click");
                }
                catch { }
            }
            finally { }
        }

        /// <summary>
        /// Standard form disposal: releases the designer components container when disposing
        /// managed resources, then lets the base form dispose its controls.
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
        /// Designer-built layout: text, positions and sizes come from the form's resource file, the
        /// two radio buttons share the group box so only one can be checked, and the OK, Close and
        /// Load handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCreateView));
            this.txtView = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblViewName = new System.Windows.Forms.Label();
            this.grpViewType = new System.Windows.Forms.GroupBox();
            this.ribme = new System.Windows.Forms.RadioButton();
            this.ribeveryone = new System.Windows.Forms.RadioButton();
            this.grpViewType.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtView
            // 
            resources.ApplyResources(this.txtView, "txtView");
            this.txtView.Name = "txtView";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblViewName
            // 
            resources.ApplyResources(this.lblViewName, "lblViewName");
            this.lblViewName.Name = "lblViewName";
            // 
            // grpViewType
            // 
            this.grpViewType.Controls.Add(this.ribme);
            this.grpViewType.Controls.Add(this.ribeveryone);
            resources.ApplyResources(this.grpViewType, "grpViewType");
            this.grpViewType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpViewType.Name = "grpViewType";
            this.grpViewType.TabStop = false;
            // 
            // ribme
            // 
            resources.ApplyResources(this.ribme, "ribme");
            this.ribme.Name = "ribme";
            this.ribme.TabStop = true;
            this.ribme.UseVisualStyleBackColor = true;
            // 
            // ribeveryone
            // 
            resources.ApplyResources(this.ribeveryone, "ribeveryone");
            this.ribeveryone.Name = "ribeveryone";
            this.ribeveryone.TabStop = true;
            this.ribeveryone.UseVisualStyleBackColor = true;
            // 
            // frmCreateView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpViewType);
            this.Controls.Add(this.txtView);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblViewName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCreateView";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmCreateView_Load);
            this.grpViewType.ResumeLayout(false);
            this.grpViewType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

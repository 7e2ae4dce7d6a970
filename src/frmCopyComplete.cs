/*
 * Completion dialog shown after documents are copied out or a template is generated, in single
 * mode (0) or bulk mode (1), as chosen by the constructor along with the target path and, for
 * bulk, a DataSet of documents. On Load the mode and the public flags decide the message text and
 * which buttons show. Each of the three buttons first saves the user's choice (1 open, 2 open
 * folder, 3 close) through UpdateUserPreference when the check box is ticked, then acts through
 * DocumentTools. UpdateUserPreference writes either a cache row or a USER_MSTR update, chosen by
 * the flags, and on success creates a CopyOut.xml file in the local cache folder.
 */
namespace Utilities
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Shared;
    using Nucleus_GateWay;
    

  #endregion

    public partial class frmCopyComplete : System.Windows.Forms.Form
    {
        #region Variables
        /// <summary>
        /// When true, or when bCalledForGenerateTemplate is true, the saved preference goes to the
        /// export-options cache instead of USER_MSTR.
        /// </summary>
        public bool IsExportCopyOpt = false;

        /// <summary>
        /// Settable only through ShowOpenFolder and read only by Load in bulk mode, so it must be
        /// set before the form is shown.
        /// </summary>
        private bool bShowOpenFolder = true;
        /// <summary>
        /// Only changes the heading to "Copy operation completed." in bulk mode while the folder
        /// button is shown.
        /// </summary>
        public bool bPartialSuccess = false;
        /// <summary>
        /// Picks the template message text in Load and sends the saved preference to the
        /// export-options cache.
        /// </summary>
        public bool bCalledForGenerateTemplate = false;
        /// <summary>
        /// Sends the saved preference to the TSH_ExportOptions cache, but only when IsExportCopyOpt
        /// and bCalledForGenerateTemplate are both false.
        /// </summary>
        public bool bTshtImportExport = false;
        /// <summary>
        /// 0 means single copy and 1 bulk; the parameterless constructor leaves -1, for which Load
        /// sets no text and the Open button does nothing beyond saving a preference.
        /// </summary>
        private int iSingleorBulkCopy = -1;
        private string sTargetFilePath = string.Empty;
        private Shared.Tools oTools;
        /// <summary>
        /// Starts as an empty DataSet, so Load finds no tables and hides the Details button; the
        /// bulk constructor may replace it with null, which that check also accepts.
        /// </summary>
        private System.Data.DataSet oDsBulkCopy = new DataSet();
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkStatus;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnOpenFolder;
        private System.Windows.Forms.Button btnclose;
        private System.Windows.Forms.Label lblData;
        private System.Windows.Forms.Label lblOpenFolder;
        private PictureBox pictureBox1;
        /// <summary>
        /// Set to 1 after a single-mode Open so the next Activated event hides the form.
        /// </summary>
        private int iClose = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public frmCopyComplete()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for the DMS copy dialog form
        /// </summary>
        /// <param name="roTools"></param>
        /// <param name="iCopyOut">0 - Single copyOut, 1 - Bulk CopyOut </param>
        /// <param name="sTargetPath">Target folder path</param>
        public frmCopyComplete(ref Shared.Tools roTools, int iCopyOut, string sTargetPath)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            oTools = roTools;
            iSingleorBulkCopy = iCopyOut;
            sTargetFilePath = sTargetPath;

        }

        /// <summary>
        /// Constructor for the Bulk DMS copy dialog form
        /// </summary>
        /// <param name="roTools"></param>
        /// <param name="iCopyOut">0 - Single copyOut, 1 - Bulk CopyOut </param>
        /// <param name="oDsBulkCopyOut">Bulk copyout data set</param>
        /// <param name="sTargetPath">Target folder path</param>
        public frmCopyComplete(ref Shared.Tools roTools, int iCopyOut, System.Data.DataSet oDsBulkCopyOut, string sTargetPath)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            oTools = roTools;
            iSingleorBulkCopy = iCopyOut;
            sTargetFilePath = sTargetPath;
            oDsBulkCopy = oDsBulkCopyOut;
        }
        #endregion



        /// <summary>
        /// Write-only; it has an effect only if set before Load runs.
        /// </summary>
        public bool ShowOpenFolder
        {
            set
            {
                this.bShowOpenFolder = value;
            }
        }

        #region Form Events
        private void frmCopyComplete_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Single mode: the Open button opens the copied file, and the folder hint label is
                // hidden.
                if (iSingleorBulkCopy == 0)
                {
                    btnOpen.Text = "&Open";
                    lblOpenFolder.Visible = false;
                    if (bCalledForGenerateTemplate) lblData.Text = " Template generated and saved successfully to the specified location.";
                    else lblData.Text = " Document(s) are copied successfully to the specified location.";
                }

                // Bulk mode: the same button becomes Details and shows CopyDetails output instead
                // of opening a file.
                if (iSingleorBulkCopy == 1)
                {
                    btnOpen.Text = "&Details >>";
                    lblOpenFolder.Visible = true;
                    btnOpen.Location = new System.Drawing.Point(132, 140);
                    if (bCalledForGenerateTemplate) lblData.Text = " Template generated and saved successfully to the specified location.";
                    else lblData.Text = "Some of the selected documents cannot be copied.Click on the Details button, to see details of the documents, which are not copied.";
                    // The failure text and the Details button stay only when the DataSet has a
                    // first table with at least one row; a null DataSet, one with no tables or an
                    // empty first table falls back to the success text and hides the button.
                    if ((oDsBulkCopy != null && oDsBulkCopy.Tables.Count > 0) && (oDsBulkCopy.Tables[0].Rows.Count > 0))
                    {
                        
                    }
                    else
                    {
                        btnOpen.Visible = false;
                        if (bCalledForGenerateTemplate) lblData.Text = " Template generated and saved successfully to the specified location.";
                        else lblData.Text = " Document(s) are copied successfully to the specified location.";
                    }

                    // With the folder option off, the heading reads as a failure and the Open
                    // button takes the folder button's width and moves to x=206, filling the space
                    // the folder button leaves.
                    if (!bShowOpenFolder)
                    {
                        btnOpenFolder.Visible = false;
                        lblOpenFolder.Visible = false;
                        label1.Text = "Copy operation Failed.";
                        btnOpen.Width = btnOpenFolder.Width;
                        btnOpen.Location = new System.Drawing.Point(206, 140);
                    }
                    else
                    {
                        if (bPartialSuccess)
                        {
                            label1.Text = "Copy operation completed.";
                        }
                    }
                }
                // CWEIManager is given the module name, the form name and the form itself, passed
                // by ref as an object.
                Shared.CWEIManager oCWEIManager = new Shared.CWEIManager(ref oTools);
                var controInstance = new object();
                controInstance = this;
                var resultData = string.Empty;
                oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name,
                                                    this.Name, ref controInstance, ref resultData);
            }
            catch (System.Exception exc)
            {
                // The nested try keeps a failure in error logging from escaping the Load handler.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, " ", "DocumentTools", " Document");
                }
                catch
                {
                }
            }
            finally
            {
            }
        }
        #endregion

        #region UpdateUserPreference

        /// <summary>
        /// Saves the chosen option (1, 2 or 3). The cache branches yield 1 or -1, and the SQL
        /// branch yields ExecuteSQL's return code. Any result other than Normal is returned before
        /// the marker file is created.
        /// </summary>
        private int UpdateUserPreference(int iStatus)
        {
            string[] sSQLArray = new string[1];
            string[] sRetDataArray = new string[1];
            string sMessage = string.Empty;
            string rsCacheValue = string.Empty;
            DataSet dsCacheConfigure = new DataSet();
            int iReturnValue = -1;
            cUtilities pCUtilities = new cUtilities(ref oTools);
            DataSet oDataSet = null;
            DataRow oDataRow = null;
            Shared.NucleusEnumerators.ReturnCode_Nucleus eRetStatus = NucleusEnumerators.ReturnCode_Nucleus.Error;

            try
            {
                // Flags are tested in priority order: export or template first, then timesheet,
                // then the per-mode USER_MSTR column.
                if (IsExportCopyOpt || bCalledForGenerateTemplate)
                {
                    oDataSet = new DataSet();

                    // The schema call fills oDataSet with the INPUT_MAIN table used below; if it
                    // fails, the message is shown and Error is returned at once.
                    if ((int)pCUtilities.GetSchemaCreateCache(ref oDataSet, ref sMessage) == (int)NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        System.Windows.Forms.MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return (int)NucleusEnumerators.ReturnCode_Nucleus.Error;
                    }
                    // The cache stores the enum member's name for the option number, not the
                    // number itself.
                    rsCacheValue = System.Enum.GetName(typeof(NucleusEnumerators.Utilities.ALRARO_ExportCopyOption), iStatus);

                    // One row goes into INPUT_MAIN, tagged as user configuration for the utilities
                    // export-options key.
                    oDataRow = oDataSet.Tables["INPUT_MAIN"].NewRow();
                    oDataRow["PROCESS_ID"] = 1;
                    oDataRow["CACHE_TYPE"] = (int)NucleusEnumerators.Utilities.CacheKeys.UTI_ExportOptions;
                    oDataRow["CACHE_ITEM_TYPE"] = (int)NucleusEnumerators.Utilities.CacheType.USER_CONFIGURATION;
                    oDataRow["CACHE_VALUE"] = rsCacheValue;
                    oDataSet.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
                    oDataSet.AcceptChanges();

                    eRetStatus = pCUtilities.CreateCache(ref oDataSet, ref sMessage);
                    if (eRetStatus == NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        iReturnValue = -1;
                    }
                    else
                    {
                        iReturnValue = 1;
                    }
                }
                else if (bTshtImportExport)
                {
                    oDataSet = new DataSet();

                    if ((int)pCUtilities.GetSchemaCreateCache(ref oDataSet, ref sMessage) == (int)NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        System.Windows.Forms.MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return (int)NucleusEnumerators.ReturnCode_Nucleus.Error;
                    }
                    // Same steps as the export branch, but the option number is named through the
                    // timesheet TemplateGenerate enum and stored under the TSH key.
                    rsCacheValue = System.Enum.GetName(typeof(NucleusEnumerators.TimeSheet.TemplateGenerate), iStatus);

                    oDataRow = oDataSet.Tables["INPUT_MAIN"].NewRow();
                    oDataRow["PROCESS_ID"] = 1;
                    oDataRow["CACHE_TYPE"] = (int)NucleusEnumerators.Utilities.CacheKeys.TSH_ExportOptions;
                    oDataRow["CACHE_ITEM_TYPE"] = (int)NucleusEnumerators.Utilities.CacheType.USER_CONFIGURATION;
                    oDataRow["CACHE_VALUE"] = rsCacheValue;
                    oDataSet.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
                    oDataSet.AcceptChanges();

                    eRetStatus = pCUtilities.CreateCache(ref oDataSet, ref sMessage);
                    if (eRetStatus == NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        iReturnValue = -1;
                    }
                    else
                    {
                        iReturnValue = 1;
                    }
                }
                else
                {
                    // Doubling single quotes keeps the login name inside the N'…' literal; a null
                    // login name becomes an empty string.
                    string sLoginName = (oTools.LoginName ?? string.Empty).Replace("'", "''");
                    // Mode 0 writes S_COPY_OPT; any other value, -1 included, writes M__COPY_OPT.
                    // For example, bulk mode with Close and the box ticked gives "Update USER_MSTR
                    // set M__COPY_OPT = 3 where LOGIN_NAME = N'…'".
                    if (iSingleorBulkCopy == 0)
                    {
                        sSQLArray[0] = "Update USER_MSTR set S_COPY_OPT = " + iStatus.ToString() + "  where LOGIN_NAME = N'" + sLoginName + "'";
                    }
                    else
                    {
                        sSQLArray[0] = "Update USER_MSTR set M__COPY_OPT = " + iStatus.ToString() + "  where LOGIN_NAME = N'" + sLoginName + "'";
                    }
                }

                // Only the SQL branch fills sSQLArray[0], so the cache branches skip ExecuteSQL
                // and keep their 1 or -1.
                if (sSQLArray != null && sSQLArray.Length != 0 && sSQLArray[0] != null)
                {
                    iReturnValue = oTools.ExecuteSQL(oTools.Native, sSQLArray, ref sRetDataArray, ref sMessage);
                }

                if (iReturnValue != (int)NucleusEnumerators.ReturnCode_Nucleus.Normal)
                {
                    return iReturnValue;
                }
                // File.Create makes an empty file, or truncates one that exists, and Dispose
                // releases its handle at once; an exception here is caught below.
                string rsFilePath = oTools.LocalUserAppDataPath + "\\Cache\\CopyOut.xml";
                System.IO.File.Create(rsFilePath).Dispose();
                return iReturnValue;
            }
            catch (System.Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "frmCopyComplete", this.Name, "Document");
                }
                catch
                {
                }
                // Returns whatever value was reached before the exception, so -1 if it came before
                // any result was set.
                return iReturnValue;
            }
            finally
            {
            }
        }
        #endregion

        /// <summary>
        /// Option 1 is saved only while the button reads "&amp;Open", which is single mode; in bulk
        /// mode the same button shows details and saves nothing.
        /// </summary>
        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            string sSQL = string.Empty;
            int iOptNo = 1;
            int lReturn = -1;
            try
            {
                if (this.chkStatus.Checked && this.btnOpen.Text == "&Open")
                    lReturn = UpdateUserPreference(iOptNo);
                if (iSingleorBulkCopy == 0)
                {
                    DocumentTools oDocumentTools = new DocumentTools(ref oTools);
                    oDocumentTools.OpenFile(sTargetFilePath, ref sSQL);
                    // OpenFile fills sSQL through the ref argument; a non-empty value closes the
                    // dialog at once.
                    if (sSQL != "")
                    {
                        this.Close();
                    }
                    // Set whether or not the form closed, so that if it is still open the next
                    // activation hides it.
                    iClose = 1;
                }

                if (iSingleorBulkCopy == 1)
                {
                    DocumentTools oDocumentTools = new DocumentTools(ref oTools);
                    oDocumentTools.CopyDetails(sTargetFilePath, oDsBulkCopy);
                }
            }
            catch (System.Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "frmCopyComplete", this.Name, "Document");
                }
                catch
                {
                }
            }
            finally
            {
                sSQL = null;
            }
        }

        /// <summary>
        /// Saves option 2 when ticked, opens the target folder, and the finally block closes the
        /// dialog even if opening fails.
        /// </summary>
        private void btnOpenFolder_Click(object sender, System.EventArgs e)
        {
            string sSQL = string.Empty;
            int iOptNo = 2;
            int lReturn = -1;
            try
            {
                if (this.chkStatus.Checked)
                    lReturn = UpdateUserPreference(iOptNo);
                DocumentTools oDocumentTools = new DocumentTools(ref oTools);
                oDocumentTools.OpenFolder(sTargetFilePath);
            }
            catch (System.Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "frmCopyComplete", this.Name, "Document");
                }
                catch
                {
                }
            }
            finally
            {
                // Closing in finally means the dialog goes away after an error as well, once the
                // error is logged.
                this.Close();
            }
        }

        /// <summary>
        /// Saves option 3 when ticked; Close is inside the try, so errors from saving or closing
        /// are logged rather than thrown.
        /// </summary>
        private void btnclose_Click(object sender, System.EventArgs e)
        {
            string sSQL = string.Empty;
            int iOptNo = 3;
            int lReturn = -1;
            try
            {
                if (this.chkStatus.Checked)
                    lReturn = UpdateUserPreference(iOptNo);
                Close();
            }
            catch (System.Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "frmCopyComplete", this.Name, "Document");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resetting iClose before hiding means one Open click causes only one hide.
        /// </summary>
        private void frmCopyComplete_Activated(object sender, EventArgs e)
        {
            if (iClose == 1)
            {
                iClose = 0;
                this.Hide();
            }
        }

        /// <summary>
        /// Hides the form while it is closing.
        /// </summary>
        private void frmCopyComplete_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hiding first takes the window off screen while the rest of the closing sequence
            // runs.
            this.Hide();
        }




    }
}

/*
 * Shows the user's cache items and resets whichever ones they tick. displayDetails loads
 * CACHE_LIST into odsCache, which backs the grid, and both the grid's check column and the
 * select-all box write 1 or 0 into CHECK_STATE. btnDelete_Click walks the ticked rows by CODE and,
 * for each one, deletes local files at once, appends SQL to a single batch, adds rows to an
 * INPUT_MAIN table obtained from GetSchemaCreateCache, or does several of these. After the loop
 * the batch runs through ExecuteSQL and the table goes to CreateCache. iCacheCleared is set to 1
 * only when every listed row was ticked and the run reached its end.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using Shared;
using Nucleus_GateWay;


namespace Utilities
{
    /// <summary>
    /// A fixed dialog with no minimize or maximize box and no taskbar button, all set in
    /// InitializeComponent. It holds the Tools object, the listed items in odsCache, and the
    /// iCacheCleared result, which stays readable after the form closes.
    /// </summary>
    public class frmClearCache : Form
    {
        #region Declarations

        #region Variables

        /// <summary>
        /// Set only by the constructor that takes a Tools argument. Database access, the cache
        /// paths, the login name, message captions and error logging all go through it.
        /// </summary>
        Tools oTools = null;
        /// <summary>
        /// Starts at 0. btnDelete_Click sets it to 1 only when the ticked rows equal all rows in
        /// odsCache and the run gets past CreateCache. btnCancel_Click puts it back to 0. It is
        /// public, so it can be read after Close.
        /// </summary>
        public int iCacheCleared = 0;
        /// <summary>
        /// InitializeComponent as written never assigns this container, so it stays null and the
        /// null check in Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region DataSet
        /// <summary>
        /// Replaced on every displayDetails call. The grid binds to its first table, and
        /// chkSelectAll_Click and btnDelete_Click read that same table, so ticks made in the grid
        /// are exactly what the delete step filters on.
        /// </summary>
        System.Data.DataSet odsCache = null;

        #endregion

        #region Controls

        #region DevExpress Controls

        /// <summary>
        /// Its DataSource is set only when the query returns at least one row. Otherwise the grid
        /// stays unbound and shows nothing.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdCachedItems;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        /// <summary>
        /// Bound to CHECK_STATE and edited through rpiCheck, so each tick in the grid writes
        /// straight into the odsCache row.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcCheck;
        /// <summary>
        /// ValueChecked is 1 and ValueUnchecked is 0, so a tick stores the integer 1 that the
        /// "CHECK_STATE=1" filter in btnDelete_Click looks for. Changing either value would stop
        /// ticked rows from being found.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiCheck;
        /// <summary>
        /// Bound to CACHE_ITEMS and read-only, so the user can change only the check column.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcCache;

        #endregion

        #region WinForms Controls

        /// <summary>
        /// The designer starts this box checked. That alone does not change the CHECK_STATE values
        /// loaded from the database; only a click on the box writes every row.
        /// </summary>
        private CheckBox chkSelectAll;
        /// <summary>
        /// Wired to btnDelete_Click, which performs the whole reset and closes the form when it
        /// succeeds.
        /// </summary>
        private Button btnDelete;
        /// <summary>
        /// Wired to btnCancel_Click, which reports nothing cleared and closes the form.
        /// </summary>
        private Button btnCancel;
        /// <summary>
        /// Bound to the ID column of CACHE_LIST.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcID;
        private Panel panel1;
        private Panel panel2;

        #endregion

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// With this overload oTools stays null. The loading, deleting, messages and logging below
        /// all go through oTools, so they need the other constructor.
        /// </summary>
        public frmClearCache()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        
        /// <summary>
        /// Keeps the Tools object passed in for use by every handler below.
        /// </summary>
        public frmClearCache(ref Tools roTools)
        {
            // Must be assigned before InitializeComponent runs. InitializeComponent wires the Load
            // event, and the Load handler reaches oTools through displayDetails.
            this.oTools = roTools;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion

        #region Methods

        #region frmClearCache_Load

        /// <summary>
        /// Runs on the form's Load event, which InitializeComponent wires, so the list is filled
        /// before the user sees the dialog.
        /// </summary>
        private void frmClearCache_Load(object sender, System.EventArgs e)
        {
            // displayDetails catches its own exceptions, so this catch only receives what escapes
            // from inside displayDetails' own catch block.
            try
            {
                //Display the details
                this.displayDetails();
            }
            catch (Exception ex)
            {
                // Reports the error with the application name as caption. The form still opens,
                // possibly with an empty grid.
                MessageBox.Show(ex.Message.ToString(), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                

                // The nested empty catch keeps a failure while writing the log from turning into a
                // second unhandled exception in the event handler.
                try
                {
                    //Log to file
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "frmClearCache_Load", this.Name, "Utilities");
                }
                catch { }
            }
        }

        #endregion

        #region displayDetails

        ///<summary>
        ///This routine will display the details in the Form
        ///</summary>

        private void displayDetails()
        {
            //Initilisation
            string[] sSQL = new string[1];
            // Receives GetData's error text. It is thrown as the exception message when GetData
            // returns -1.
            string sErrDescription = string.Empty;
            // Starts at -1, the value this method treats as failure, until GetData overwrites it.
            int iReturn = -1;
            // A fresh DataSet on each call drops any earlier CHECK_STATE values, so the ticks
            // shown always come from the database.
            odsCache = new System.Data.DataSet();

            try
            {
                // The first SELECT lists the non-hidden items other than 'Others'. The second adds
                // every CACHE_ITEMS='Others' row whatever its IS_HIDDEN value. UNION ALL with no
                // ORDER BY leaves row order to the database. Both parts use SELECT *, and
                // btnDelete_Click later needs the CHECK_STATE, IS_HIDDEN, ID and CODE columns from
                // this result.
                sSQL[0] = "*,SELECT * FROM CACHE_LIST WHERE IS_HIDDEN=0  and CACHE_ITEMS<>'Others' UNION ALL " +
                            " SELECT * FROM CACHE_LIST where CACHE_ITEMS='Others' ";
                
                // GetData fills odsCache through the ref parameter and writes any error text into
                // sErrDescription.
                iReturn = this.oTools.GetData(this.oTools.Native, sSQL, ref odsCache, ref sErrDescription);

                // Only -1 counts as failure here. Any other return value goes on to bind the
                // result.
                if (iReturn == -1)
                    throw (new Exception(sErrDescription));

                // When no table or no row comes back, the grid is left unbound. btnDelete_Click
                // then finds odsCache empty and just closes the form.
                if (odsCache != null && odsCache.Tables.Count > 0 && odsCache.Tables[0].Rows.Count > 0)
                    this.grdCachedItems.DataSource = odsCache.Tables[0];
            }
            catch (Exception ex)
            {
                // Shows the error text, including the sErrDescription thrown above, then logs it.
                // odsCache keeps whatever GetData placed in it.
                MessageBox.Show(ex.Message.ToString(), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                

                try
                {
                    //Log to file
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "displayDetails", this.Name, "Utilities");
                }
                catch { }
            }
        }
        #endregion

        #region chkSelectAll_Click

        /// <summary>
        /// Wired to the Click event. By the time this handler runs, a WinForms CheckBox has already
        /// toggled Checked, so the branch taken matches the box's new state. Every row is set the
        /// same way, which overrides any ticks made one by one in the grid.
        /// </summary>
        private void chkSelectAll_Click(object sender, System.EventArgs e)
        {
            // Exceptions, such as a missing CHECK_STATE column, are reported and logged. Rows
            // already written before the error keep their new value.
            try
            {
                //Turning on check boxes
                if (this.chkSelectAll.Checked)
                {
                    // Guards against the empty or unloaded case, where there are no rows to tick.
                    if (this.odsCache != null && this.odsCache.Tables.Count > 0 && this.odsCache.Tables[0].Rows.Count > 0)
                    {
                        for (int iRow = 0; iRow < this.odsCache.Tables[0].Rows.Count; iRow++)
                        {
                            // Writes the integer 1, the same value rpiCheck uses for a ticked
                            // cell, so btnDelete_Click's filter picks up every row.
                            this.odsCache.Tables[0].Rows[iRow]["CHECK_STATE"] = 1;
                        }

                        // Marks the rows unchanged. Nothing here writes odsCache back to the
                        // database, so ticks live only in memory for this form.
                        this.odsCache.AcceptChanges();
                    }
                }
                else //Turning off check boxes
                {
                    // Same guard as the checking branch. With no rows, unchecking does nothing.
                    if (this.odsCache != null && this.odsCache.Tables.Count > 0 && this.odsCache.Tables[0].Rows.Count > 0)
                    {
                        for (int iRow = 0; iRow < this.odsCache.Tables[0].Rows.Count; iRow++)
                        {
                            // Writes 0, rpiCheck's unchecked value, so no row passes the
                            // CHECK_STATE=1 filter afterwards.
                            this.odsCache.Tables[0].Rows[iRow]["CHECK_STATE"] = 0;
                        }

                        // Clears the row states in the same way as the checking branch.
                        this.odsCache.AcceptChanges();
                    }
                }


            }
            catch (Exception ex)
            {
                // Shows the error text with the application name as caption before logging it.
                MessageBox.Show(ex.Message.ToString(), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                

                // A failure while logging is swallowed so the handler still returns normally.
                try
                {
                    //Log to file
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "chkSelectAll_Click", this.Name, "Utilities");
                }
                catch { }
            }
        }

        #endregion

        #region btnDelete_Click

        /// <summary>
        /// All selected work happens in one pass. File deletions run at once inside the loop, SQL
        /// is only queued into sbCacheIDNum and run once after the loop, and INPUT_MAIN rows are
        /// collected and handed to CreateCache last. Files may therefore already be gone when a
        /// later SQL or CreateCache step fails. The form closes only when the whole pass ends
        /// without error or early return.
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            DataRow[] drChkValue = null;
            int iCacheIDNum = 0;
            int iReturn = -1;
            // Every queued statement ends up in this one builder. Each branch appends its own
            // text, some ending in "; ", and the whole text becomes the single element of
            // sSQLCache.
            StringBuilder sbCacheIDNum = new StringBuilder();
            string[] sSQLCache = new string[1];
            string[] sErrDescCache = new string[1];
            string sErrDesc = string.Empty;
            string sCode = string.Empty;
            int iIndex = -1;
            string sFile = string.Empty;
            // Built from the same Tools object. It supplies both the INPUT_MAIN schema and the
            // CreateCache call that consumes it.
            Nucleus_GateWay.cUtilities oUtilities = new Nucleus_GateWay.cUtilities(ref this.oTools);
            // Filled by GetSchemaCreateCache only after at least one row is ticked. Every branch
            // that adds a cache row writes into its INPUT_MAIN table.
            DataSet dsCacheList = null;
            DataRow drCacheList = null;
            // Starts as Failed and is overwritten only if CreateCache is called.
            NucleusEnumerators.ReturnCode_Nucleus iCacheRet = NucleusEnumerators.ReturnCode_Nucleus.Failed;
            // Numbers the INPUT_MAIN rows in the order they are added, starting at 1. For example,
            // ticking only CHECK_OUT_IN_WINDOW gives PROCESS_ID 1, 2 and 3, and ticking DOC_VIEW
            // before it shifts those to 2, 3 and 4.
            int iProcessID = 1;

            // Any exception inside skips Close, so the form stays open. Work already done before
            // the exception is not undone.
            try
            {
                //Checking if the list is empty
                if (this.odsCache != null && this.odsCache.Tables.Count > 0 && this.odsCache.Tables[0].Rows.Count > 0)
                {
                    // Needs both a tick and IS_HIDDEN=0. A row shown only through the second half
                    // of the displayDetails query, with IS_HIDDEN not 0, is never selected even
                    // when ticked.
                    drChkValue = this.odsCache.Tables[0].Select("CHECK_STATE=1 AND IS_HIDDEN=0");

                    // With rows present but none ticked, control goes to the else branch, which
                    // shows message M_3295 and leaves the form open.
                    if (drChkValue != null && drChkValue.Length > 0)
                    {
                        dsCacheList = new DataSet();

                        // Runs before any branch, so a schema failure reports sErrDesc and returns
                        // with no file deleted, no SQL queued and iCacheCleared unchanged.
                        if ((int)oUtilities.GetSchemaCreateCache(ref dsCacheList, ref sErrDesc) == (int)NucleusEnumerators.ReturnCode_Nucleus.Failed)
                        {
                            MessageBox.Show(sErrDesc, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        // Rows are handled in the order Select returns them. That order sets the
                        // PROCESS_ID sequence and the order of statements in the batch.
                        for (int iRow = 0; iRow < drChkValue.Length; iRow++)
                        {
                            int.TryParse(drChkValue[iRow]["ID"].ToString(), out iCacheIDNum);

                            // Trimmed, then compared with Equals, which is case-sensitive and
                            // ordinal. A CODE of "others" or "Doc_View" matches no branch, and
                            // that row is silently skipped.
                            sCode = drChkValue[iRow]["CODE"].ToString().Trim();

                            // Adds one INPUT_MAIN row. The cache value is the None member of
                            // DocumentDoubleClickSettings.
                            if (sCode.Equals("DOC_VIEW"))
                            {
                                // Each cache row follows the same pattern: create it from the
                                // INPUT_MAIN schema, stamp the next PROCESS_ID, set CACHE_TYPE,
                                // CACHE_ITEM_TYPE and CACHE_VALUE and sometimes CACHE_ITEM_ID,
                                // then add it to the table.
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_DOCUMENT_VIEW_ON_DOUBLE_CLICK;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.DocumentDoubleClickSettings.None;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            // This starts a new if chain rather than continuing the one above. A
                            // DOC_VIEW row therefore also runs through this chain, but since its
                            // code equals none of these values, nothing more happens for it.
                            if (sCode.Equals("INHERIT_DOC_PROP"))
                            {
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_INHERIT_DOC_PROPERTIES;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Inherit Document properties";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("EXPLORER_LAYOUT"))
                            {
                                // Deletes a fixed set of layout files under
                                // LocalUserAppDataPath\Cache at once, each only if it exists. A
                                // missing file is simply skipped.
                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\Explorer.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\Explorer.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridPersonalFolder.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridPersonalFolder.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridProject.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridProject.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridCR.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridCR.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridCN.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridCN.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridDocument.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridDocument.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridPart.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridPart.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridBOM.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridBOM.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridFO.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridFO.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridGeneral.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewNormalExplorerGridGeneral.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridProject.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridProject.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridALRARO.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridALRARO.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridCR.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridCR.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridCN.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridCN.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridDocument.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridDocument.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridPart.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridPart.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridBOM.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridBOM.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridFO.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridFO.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridGeneral.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ViewDefaultExplorerGridGeneral.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ExplorerOptions.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ExplorerOptions.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\GenealogyCache.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\GenealogyCache.xml");

                                // Unlike the OTHERS branch, this listing is not guarded by
                                // Directory.Exists. If the Cache folder is missing, GetFiles
                                // throws, the outer catch reports it, and the batch and
                                // CreateCache never run.
                                DirectoryInfo oDirectoryInfo = new DirectoryInfo(this.oTools.LocalUserAppDataPath + "\\Cache");
                                FileInfo[] fileArray = oDirectoryInfo.GetFiles();

                                sFile = string.Empty;

                                foreach (FileInfo file in fileArray)
                                {
                                    sFile = file.Name;
                                    iIndex = -1;
                                    // The three suffix checks run in turn, each only while no
                                    // match has been found. For example, "Grid_PivotView.xml"
                                    // fails the first check, matches the second at index 4, and is
                                    // deleted.
                                    iIndex = sFile.LastIndexOf("_PivotViewCtrl.xml");

                                    if (iIndex == -1)
                                        iIndex = sFile.LastIndexOf("_PivotView.xml");

                                    // For login "user1" the suffix is "_user1.xml", so a name like
                                    // ScheduleTab_user1.xml matches and is removed here. The
                                    // OTHERS branch deliberately skips these same three suffixes,
                                    // so these files are removed only through this branch.
                                    if (iIndex == -1)
                                        iIndex = sFile.LastIndexOf("_" + this.oTools.LoginName + ".xml");

                                    if (iIndex != -1)
                                    {
                                        // The Exists check guards against a file removed between
                                        // the GetFiles snapshot and this point, for example by the
                                        // fixed deletes above.
                                        if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\" + sFile))
                                            File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\" + sFile);
                                    }
                                }
                            }
                            else if (sCode.Equals("ALRARO_LAYOUT"))
                            {
                                // Queued, not run yet. It removes this login's rows from
                                // CONFIG_VIEW_ALRARO when the batch executes after the loop.
                                sbCacheIDNum.Append(" DELETE FROM CONFIG_VIEW_ALRARO WHERE LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' ;");
                                // Adds a DontShow row with item type Default for the item ID
                                // "frmALRAROMain/frmMappMessage".
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_NOT_SHOW_MAPP_MESSAGE;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "frmALRAROMain/frmMappMessage";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                // Only the user's own default ALRARO views are removed: module ALRARO,
                                // object ALRARO, usage Default and IS_MODULE_DEFAULT_PERSONAL = 0.
                                // Other users' rows and personal module defaults stay.
                                sbCacheIDNum.Append(" DELETE VD FROM VIEW_USER_DEFAULTS VD INNER JOIN VIEW_HEADER VH ON VD.VIEW_ID = VH.VIEW_ID WHERE VH.MODULE= " + ((int)NucleusEnumerators.ModuleSet.ALRARO) +
                                     " AND VH.OBJECT_TYPE = " + ((int)NucleusEnumerators.ObjectItem.ALRARO) +
                                     " AND VD.LOGIN_NAME=N'" + this.oTools.CompileSQL(this.oTools.LoginName.ToString()) +
                                     "' AND   VH.USAGE = " + ((int)ViewDefinition.Default) +
                                     " AND IS_MODULE_DEFAULT_PERSONAL = 0 ;");
                                // These deletes happen at once, even though the SQL queued in this
                                // branch runs only after the loop. A later batch failure leaves
                                // the files already removed.
                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\CurrentView.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\CurrentView.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\GridView_Default.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\GridView_Default.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\TreeList_Default.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\TreeList_Default.xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ALRARO_RecentList.xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ALRARO_RecentList.xml");

                                // Built from the raw LoginName. For login "user1" the file is
                                // user1_wbsmainformsize.xml, the same name the OTHERS branch
                                // excludes.
                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\" + this.oTools.LoginName + "_wbsmainformsize.xml"))
                                     File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\" + this.oTools.LoginName + "_wbsmainformsize.xml");

                                // Both ScheduleTab names are built from CompileSQL's result rather
                                // than the raw LoginName, so the path checked here depends on what
                                // CompileSQL returns.
                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ScheduleTab_" + this.oTools.CompileSQL(this.oTools.LoginName) + ".xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ScheduleTab_" + this.oTools.CompileSQL(this.oTools.LoginName) + ".xml");

                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\ScheduleTabChild_" + this.oTools.CompileSQL(this.oTools.LoginName) + ".xml"))
                                    File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\ScheduleTabChild_" + this.oTools.CompileSQL(this.oTools.LoginName) + ".xml");

                            }
                            else if (sCode.Equals("PERSONALIZED_ADD_DOC"))
                            {
                                // CUSTOMIZE_OBJECT separates the personalized screens: 0 here, 1
                                // for document details, and the ALRARO and ALRAROTask values for task
                                // details. Each item clears only its own rows in both tables.
                                sbCacheIDNum.Append("DELETE FROM OBJECT_VIEWS_CACHE WHERE CUSTOMIZE_OBJECT=0  AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                // The view cache and the field personalization rows are cleared
                                // together, so a screen does not keep one set without the other.
                                sbCacheIDNum.Append("DELETE FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE CUSTOMIZE_OBJECT=0 AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                            }
                            else if (sCode.Equals("PERSONALIZED_DOC_DET"))
                            {
                                // Same pair of deletes with CUSTOMIZE_OBJECT=1, leaving the rows
                                // of other screens and other users untouched.
                                sbCacheIDNum.Append("DELETE FROM OBJECT_VIEWS_CACHE WHERE CUSTOMIZE_OBJECT=1 AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                sbCacheIDNum.Append("DELETE FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE CUSTOMIZE_OBJECT=1 AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                            }
                            else if (sCode.Equals("PERSONALIZED_TSK_DET"))
                            {
                                // Four statements: both tables are cleared once for the
                                // ObjectItem.ALRARO value and once for the ObjectItem.ALRAROTask
                                // value.
                                sbCacheIDNum.Append("DELETE FROM OBJECT_VIEWS_CACHE WHERE CUSTOMIZE_OBJECT=" + ((int)ObjectItem.ALRARO) + "  AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                sbCacheIDNum.Append("DELETE FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE CUSTOMIZE_OBJECT= " + ((int)ObjectItem.ALRARO) + " AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                sbCacheIDNum.Append("DELETE FROM OBJECT_VIEWS_CACHE WHERE CUSTOMIZE_OBJECT=" + ((int)ObjectItem.ALRAROTask) + "  AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                sbCacheIDNum.Append("DELETE FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE CUSTOMIZE_OBJECT= " + ((int)ObjectItem.ALRAROTask) + " AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                            }
                            else if (sCode.Equals("RECENT_ITEM"))
                            {
                                // Removes only this login's RESENT_LIST rows whose GROUP_TYPE is
                                // not 0. Rows with GROUP_TYPE 0 stay.
                                sbCacheIDNum.Append("DELETE FROM RESENT_LIST WHERE LOGIN_NAME = N'" + this.oTools.CompileSQL(oTools.LoginName) + "' AND GROUP_TYPE<>0 ; ");
                            }
                            else if (sCode.Equals("WINDOW_ON_AUTO_TASK_LINK"))
                            {
                                // Adds a row that resets OPEN_TASK_WINDOW to Yes_No.No with item
                                // type 0.
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.OPEN_TASK_WINDOW;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("ASSI_RES_DYN"))
                            {
                                // Adds a DontShow row with item type Default and the item ID
                                // "Assign Resource Dynamically".
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_WORKFLOW_ASSIGN_RESOUREC_DYNAMICALLY;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Assign Resource Dynamically";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("FETCH_FROM_RMT_SVR"))
                            {
                                // Uses item type NotApplicable rather than Default, with the item
                                // ID "Fetch from remote server".
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.REPORT_COMPARE_FETCH_OLD_VERSION;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.NotApplicable;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Fetch from remote server";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("CHECK_OUT_IN_WINDOW"))
                            {
                                // Resets process-wide state as well as stored cache.
                                DocumentTools oDocumentTools = new DocumentTools();

                                // iChkOutWindowHide and iChkinWindowHide are static, so setting
                                // them to -1 takes effect for all DocumentTools code in this
                                // process at once, without waiting for CreateCache.
                                DocumentTools.iChkOutWindowHide = -1;
                                DocumentTools.iChkinWindowHide = -1;

                                // Three rows, for the check-in, edit check-in and check-out
                                // windows, each set to Yes_No.No. They take three consecutive
                                // PROCESS_ID values.
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.SHOW_CHECKIN_WINDOW;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.SHOW_EDIT_CHECKIN_WINDOW;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.SHOW_CHECKOUT_WINDOW;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("PERSONALIZED_CR_DET"))
                            {
                                // Only here is the view-cache delete narrowed by IS_PERSONALIZE=1.
                                // The field personalization delete for the same CUSTOMIZE_OBJECT
                                // has no such filter.
                                sbCacheIDNum.Append("DELETE FROM OBJECT_VIEWS_CACHE WHERE CUSTOMIZE_OBJECT=" + ((int)ObjectItem.CR) + "  AND IS_PERSONALIZE=1 AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                sbCacheIDNum.Append("DELETE FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE CUSTOMIZE_OBJECT= " + ((int)ObjectItem.CR) + " AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                            }
                            else if (sCode.Equals("DOUBLE_CLICK_OPERATION_TASK"))
                            {
                                // Resets the task double-click choice to
                                // TaskDoubleClickSettings.None with item type NotApplicable.
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_TASK_OPEN_FOR_COMMENTING_OR_PICK_MAPPED_FILE_ON_DOUBLE_CLICK;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.NotApplicable;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.TaskDoubleClickSettings.None;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("OPEN_COMMENT_OPERATION"))
                            {
                                // Adds two rows: the comment-mode option set to Global, then the
                                // wildcard-search entry.
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.OPEN_TASK_ON_COMMENT_MODE;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.NotApplicable;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.OpenForCommentingOptions.Global;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.SEARCH_IN_WILD_CARD;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                // The value is text, not the enum: "No" joined with "1" gives
                                // "No1". The OTHERS branch writes another SEARCH_IN_WILD_CARD row
                                // with a different value and item ID, so ticking both adds two
                                // rows of that type.
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No.ToString() + "1";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("TSK_SCHEDULESTARTWF_COMBINED_OPERATION"))
                            {
                                // Adds a DontShow row with item type Default and the item ID
                                // "Schedule and Start WF".
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.WF_SCHEDULE_START_COMBINED_OPERATION_OPTION;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Schedule and Start WF";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                            }
                            else if (sCode.Equals("OTHERS"))
                            {
                                // These locals are set again before the config writes further down
                                // in this branch.
                                int iReturnVal = -1;
                                int iCacheVal = -1;
                                string sVal = string.Empty;
                                string sPath = string.Empty;

                                //To delete the cached files other than the layout and view files
                                if (Directory.Exists(this.oTools.LocalUserAppDataPath + "\\Cache"))
                                {
                                    // GetFiles takes a snapshot of the Cache folder before the
                                    // loop. The deletes just below are in other folders, so they
                                    // do not change that snapshot.
                                    DirectoryInfo oDirectoryInfo = new DirectoryInfo(this.oTools.LocalUserAppDataPath + "\\Cache");
                                    FileInfo[] fileArray = oDirectoryInfo.GetFiles();

                                    sFile = string.Empty;

                                    // This one file is looked for under Application.StartupPath.
                                    // The files after it are looked for directly under
                                    // LocalUserAppDataPath, not in its Cache subfolder.
                                    if (File.Exists(Application.StartupPath + "\\CurrentScheduledTabGridView.XML"))
                                        File.Delete(Application.StartupPath + "\\CurrentScheduledTabGridView.XML");
                                    if (File.Exists(this.oTools.LocalUserAppDataPath + "\\CurrentQuantityGridView.XML"))
                                        File.Delete(this.oTools.LocalUserAppDataPath + "\\CurrentQuantityGridView.XML");

                                    if (File.Exists(this.oTools.LocalUserAppDataPath + "\\CurrentParallelGridView.XML"))
                                        File.Delete(this.oTools.LocalUserAppDataPath + "\\CurrentParallelGridView.XML");

                                    if (File.Exists(this.oTools.LocalUserAppDataPath + "\\CurrentSeqGridView.XML"))
                                        File.Delete(this.oTools.LocalUserAppDataPath + "\\CurrentSeqGridView.XML");

                                    if (File.Exists(this.oTools.LocalUserAppDataPath + "\\SubmittalGridView.XML"))
                                        File.Delete(this.oTools.LocalUserAppDataPath + "\\SubmittalGridView.XML");

                                    if (File.Exists(this.oTools.LocalUserAppDataPath + "\\SubmittalSearchGridView.XML"))
                                        File.Delete(this.oTools.LocalUserAppDataPath + "\\SubmittalSearchGridView.XML");

                                    if (File.Exists(this.oTools.LocalUserAppDataPath + "\\SubmittalWSGridView.XML"))
                                        File.Delete(this.oTools.LocalUserAppDataPath + "\\SubmittalWSGridView.XML");



                                    // Each file not excluded by name and not matched by one of the
                                    // three suffixes below is deleted.
                                    foreach (FileInfo file in fileArray)
                                    {
                                        sFile = file.Name;

                                        // The names listed here are the ones EXPLORER_LAYOUT and
                                        // ALRARO_LAYOUT delete, plus a few, such as
                                        // ALRARO_QuickAccessToolbar.xml and the ScheduleTab defaults,
                                        // that no branch here removes, so OTHERS never touches any
                                        // of them. The comparison is case-sensitive, which is why
                                        // Explorer.XML and ExplorerOptions.XML appear beside their
                                        // lower-case forms. A file added to either layout branch
                                        // must also be added here, or ticking OTHERS will delete
                                        // it too.
                                        if (sFile != "ViewNormalExplorerGridPersonalFolder.xml" && sFile != "CurrentView.xml"
                                            && sFile != "GridView_Default.xml" && sFile != "TreeList_Default.xml"
                                                && sFile != "ALRARO_RecentList.xml" &&
                                                sFile != this.oTools.LoginName + "_wbsmainformsize.xml" &&
                                                sFile != "ALRARO_QuickAccessToolbar.xml" && sFile != "Explorer.xml"
                                                    && sFile != "ViewNormalExplorerGridPersonalFolder.xml"
                                                        && sFile != "ViewNormalExplorerGridProject.xml" &&
                                                        sFile != "ViewNormalExplorerGridCR.xml"
                                                            && sFile != "ViewNormalExplorerGridCN.xml" &&
                                                            sFile != "ViewNormalExplorerGridDocument.xml"
                                                                && sFile != "ViewNormalExplorerGridPart.xml" &&
                                                                sFile != "ViewNormalExplorerGridBOM.xml"
                                                                    && sFile != "ViewNormalExplorerGridFO.xml" &&
                                                                    sFile != "ViewNormalExplorerGridGeneral.xml"
                                                                        && sFile != "ViewDefaultExplorerGridProject.xml"
                                                                            && sFile != "ViewDefaultExplorerGridALRARO.xml"
                                                                                && sFile != "ViewDefaultExplorerGridCR.xml"
                                                                                    && sFile != "ViewDefaultExplorerGridCN.xml"
                                                                                        && sFile != "ViewDefaultExplorerGridDocument.xml"
                                                                                            && sFile != "ViewDefaultExplorerGridPart.xml"
                                                                                                && sFile != "ViewDefaultExplorerGridBOM.xml"
                                                                                                    && sFile != "ViewDefaultExplorerGridFO.xml"
                                                                                                        && sFile != "ViewDefaultExplorerGridGeneral.xml"
                                                                                                            && sFile != "ExplorerOptions.xml"
                                                                                                                && sFile != "GenealogyCache.xml"
                                                                                                                    && sFile != "Explorer.XML"
                                                                                                                        && sFile != "ExplorerOptions.XML"
                                                                                                                            && !sFile.Equals("ScheduleTab_Default.xml")
                                                                                                                                && !sFile.Equals(
                                                                                                                                    "ScheduleTabChild_Default.xml"))
                                        {
                                            // Names containing "_PivotViewCtrl.xml",
                                            // "_PivotView.xml" or "_<login>.xml" are skipped here.
                                            // They are removed only by the EXPLORER_LAYOUT branch.
                                            // Contains is used here, while EXPLORER_LAYOUT uses
                                            // LastIndexOf; both accept the suffix anywhere in the
                                            // name.
                                            if (sFile.Contains("_PivotViewCtrl.xml"))
                                            {
                                                //Do nothing
                                            }
                                            else if (sFile.Contains("_PivotView.xml"))
                                            {
                                                //Do nothing
                                            }
                                            else if (sFile.Contains("_" + this.oTools.LoginName + ".xml"))
                                            {
                                                //Do nothing
                                            }
                                            else
                                            {
                                                // The existence check covers a file removed after
                                                // the snapshot was taken.
                                                if (File.Exists(this.oTools.LocalUserAppDataPath + "\\Cache\\" + sFile))
                                                {
                                                    // Clearing the attributes first lets read-only files
                                                    // be deleted. File.Delete throws
                                                    // UnauthorizedAccessException on a read-only file,
                                                    // and that would end the whole pass in the outer
                                                    // catch.
                                                    File.SetAttributes(this.oTools.LocalUserAppDataPath + "\\Cache\\" + sFile, FileAttributes.Normal); File.Delete(this.oTools.LocalUserAppDataPath + "\\Cache\\" + sFile);
                                                }
                                            }
                                        }
                                    }

                                }

                                //Clear current explorer view object
                                UIOperations.ExplorerViewOperations(UIOperations.ExpViewOprTypes.ClearCurrentView);

                                //Clear all the cached values for Search Tab
                                sbCacheIDNum.Append("UPDATE  SEARCH_SETTINGS SET DOC_SELECTED_TAB=0  WHERE LOGIN_NAME=N'" +
                                    this.oTools.CompileSQL(oTools.LoginName) + "'");

                                // Queued like the other OTHERS statements. Together they reset
                                // many per-login columns across several tables in the single batch
                                // run after the loop.
                                sbCacheIDNum.Append("UPDATE USER_MSTR SET S_COPY_OPT = 0 , M__COPY_OPT = 0  where LOGIN_NAME =N'" + this.oTools.CompileSQL(oTools.LoginName) + " ' ; ");

                                // Sets three USER_MSTR columns for this login to 0.
                                sbCacheIDNum.Append("UPDATE USER_MSTR SET MAPP_TEMPLATE = 0,PURGE_XREF =0,AUDIT_XREF=0 WHERE LOGIN_NAME =  N'" + this.oTools.CompileSQL(this.oTools.LoginName.ToString()) + "'; ");

                                // Most MESSAGE_SETTING columns go to 0. ALERT_ON_FWD_ROUTE,
                                // TSHT_MY and TSHT_APPR go to -1, and several go to NULL. Anyone
                                // adding a column should follow the value the reading code
                                // expects, not assume 0.
                                sbCacheIDNum.Append("UPDATE MESSAGE_SETTING SET ALRARO_DATE_VALIDATE = 0,PROJ_PLAN_TEPLATE=0,PROJECT_PLAN_TEMPLATE=0,ALERT_ON_FWD_ROUTE=-1, SAVE_TRAN_BY_RPT_ATTACH = 0, RESET_AUTO_SCH_DET_TASK = 0," +
                                    "RESET_AUTO_SCH_DET_ALRARO = 0,EDIT_ALRARO=0,LOCK_ALRARO=0,BLK_PRINT_MESS=0, " +
                                    "ALERT_PRED_INFO_FRM_TASK_DET = 0,ALERT_PRED_INFO_FRM_ALRARO = 0," +
                                    "DOC_REVOKE = 0,DOC_OBSOLETE =0,DOC_RELEASE_MAIL=0,DOC_UPDATION_MAIL=0 ," +
                                    "ADD_DOC_MAIL=0,CLIENTCOMMENT_ADD_OR_CHECKIN_MAIL=0 ,REMOVE_TSK_RES_ON_FLUSH=0, " +
                                    "RESET_AUTO_SCH_DET_ON_DCR = 0, TSHT_MY = -1, TSHT_APPR = -1, " +
                                    "SEND_MAIL_ON_CR_CREATION=0,FASTTRACK_ASSIGN_WF=0  ,PART_RELEASE_MAIL = 0, " +
                                    "PART_CREATE_MAIL=0, PART_APPROVE_MAIL=0, BOM_COMPLETE_MAIL = 0, " +
                                    "BOM_RELEASE_MAIL = 0, CAN_USE_NEW_REV_SER = 0, PART_RELEASE = 0," +
                                    "REVISE_TASK_ON_DOC_REVISE = 0,ADD_LINE_ITEM=NULL,EXTEND_PART=NULL,"+
                                    "BOM_ACTION=NULL,WARN_DOC_PREVIEW=NULL,PERF_ADDITIONAL_OPERATION=NULL,TRN_DOC_LCS_OVERRIDEN=0 " +
                                    "WHERE LOGIN_NAME =  N'" + this.oTools.CompileSQL(this.oTools.LoginName.ToString()) + "';");

                                // NGEN_MESSAGE_SETTING has its own table, so it needs its own
                                // statement.
                                sbCacheIDNum.Append("UPDATE NGEN_MESSAGE_SETTING SET DONT_SHOW_DEL_NUMBER_MESS = 0 WHERE LOGIN_NAME =  N'" +
                                        this.oTools.CompileSQL(this.oTools.LoginName.ToString()) + "'; ");

                                // Every paste flag goes to 0 except NO_OF_COPIES, which resets to
                                // 1.
                                sbCacheIDNum.Append("UPDATE ALRARO_PASTE_OPTIONS SET STATUS = 0,SCHEDULES = 0,RESOURCES = 0,WORKFLOW = 0, SYSTEM = 0,AREA = 0,NOTES = 0,LINK_ITEM = 0,REFER_ITEM = 0,CORRESPONDANCE = 0,CUSTOM_PROP = 0,RULE_OF_CREDIT = 0 ,NO_OF_COPIES=1  WHERE LOGIN_NAME =N'" + oTools.CompileSQL(oTools.LoginName) + "'; ");

                                // Both check-out columns in USER_CACHE go to 0.
                                sbCacheIDNum.Append("UPDATE USER_CACHE SET DEFAULT_CHECKOUT_STATE = 0, " +
                                    "SHOW_CHECKOUT_DIALOG = 0 WHERE LOGIN_NAME = N'" + 
                                        this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");

                                // PRT_GENO_KEY goes to 0 and NO_TIME_LOGS to 25. The 25 is a plain
                                // value here rather than a flag.
                                sbCacheIDNum.Append("UPDATE USER_MSTR SET PRT_GENO_KEY = 0, NO_TIME_LOGS = 25 " +
                                    "WHERE LOGIN_NAME = N'" + this.oTools.CompileSQL(this.oTools.LoginName) +
                                        "'; ");

                                // Deletes this login's EXPLORER_ADVANCE_SEARCH rows outright
                                // instead of resetting their columns.
                                sbCacheIDNum.Append("DELETE FROM EXPLORER_ADVANCE_SEARCH WHERE LOGIN_NAME = N'" +
                                    this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                // PROJECT_ARCHIVE_CACHE rows for this login are deleted in the
                                // same way.
                                sbCacheIDNum.Append("DELETE FROM PROJECT_ARCHIVE_CACHE WHERE LOGIN_NAME = N'" +
                                    this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                // Unlike the resets above, this sets ALERT_ADDDOC_TO_RELEASE_TRANS
                                // to 1. It runs after the large MESSAGE_SETTING update above, so
                                // this value is the one that remains.
                                sbCacheIDNum.Append("UPDATE MESSAGE_SETTING SET ALERT_ADDDOC_TO_RELEASE_TRANS=1 " +
                                    "WHERE LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");

                                // Two statements in one append: delete the fetch-mode rows, then
                                // set PIVOT_FILE_ID to 0 in ALRARO_USER_CACHE.
                                sbCacheIDNum.Append("DELETE FROM USER_FETCH_MODE_SETTINGS WHERE LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; UPDATE ALRARO_USER_CACHE SET PIVOT_FILE_ID=0 WHERE LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");

                                // Sets the mail-through flag to 0 and clears four comment columns
                                // to NULL.
                                sbCacheIDNum.Append(" UPDATE USER_CACHE SET SEND_MAIL_THROUGH_OUTLOOK=0,CLOSE_COMMENT=NULL , HOLD_COMMENT=NULL, COMPLETION_COMMENT=NULL, RESUME_COMMENT=NULL WHERE LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                // Four MESSAGE_SETTING columns go to NULL and the four ASSIGN_UI
                                // flags go to 0.
                                sbCacheIDNum.Append(" UPDATE MESSAGE_SETTING SET CHECK_OUT_DOC_OVERWRITE=NULL,TRANS_CHECK_IN_DELETE_FILES = NULL, TRANS_CHECK_IN_OTHER_FILES = NULL, PROMPT_SENT_OBJECT = NULL,ASSIGN_UI_CN =0,ASSIGN_UI_CR =0,ASSIGN_UI_TSK =0,ASSIGN_UI_DOC =0 WHERE LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                // Only rows with FORM_NAME 'frmAdvancedSearch', VIEW_ID 0 and the
                                // Document search type are removed. The next statement does the
                                // same for the CR type.
                                sbCacheIDNum.Append(" DELETE FROM SEARCH_PROPERTIES WHERE FORM_NAME='frmAdvancedSearch' AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' AND SEARCH_TYPE=" + ((int)DocumentType.Document) + " AND VIEW_ID =0 ; ");
                                sbCacheIDNum.Append(" DELETE FROM SEARCH_PROPERTIES WHERE FORM_NAME='frmAdvancedSearch' AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' AND SEARCH_TYPE=" + ((int)DocumentType.CR) + " AND VIEW_ID =0 ; ");
                                // Clears every SEND_MAIL_ column listed here to NULL for this
                                // login.
                                sbCacheIDNum.Append("UPDATE USER_CACHE SET SEND_MAIL_OPTION=NULL,SEND_MAIL_DOCUMENT=NULL,SEND_MAIL_SPECTER=NULL,SEND_MAIL_ATTACHMENTS=NULL,SEND_MAIL_COMMENTS=NULL,SEND_MAIL_CLIENT_COMMENTS=NULL,SEND_MAIL_SQUADCHECK_COMMENTS=NULL WHERE LOGIN_NAME = N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' ; ");
                                // Resets WF_GRID_STYLE to 0. The statement ends with " ; " like
                                // the others, so the batch stays well formed when more text
                                // follows.
                                sbCacheIDNum.Append("UPDATE USER_CACHE SET WF_GRID_STYLE = 0 WHERE LOGIN_NAME LIKE N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' ; ");

                                //To reset the cache
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                // From here the OTHERS branch adds a long run of INPUT_MAIN rows,
                                // one consecutive PROCESS_ID each, so how many rows it adds is
                                // fixed by the statements below.
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.PASTE_OPTION_PAGE_CACHE;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                drCacheList["CACHE_ITEM_ID"] = "frmPasteOptions";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.NEW_DOCUMENT_VIEW_POSITION;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.NEW_DOC_VIEW_POSITION;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.NEW_DOC_VIEW_POSITION_DEFAULT;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_DETAILS_VIEW_POSITION;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "frmTaskDetails/frmMappMessage";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_RELATE_START_MODE;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "frmTaskDetails/frmRelateObject/frmMappMessage";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                // Uses PromptME rather than DontShow, so this cache row goes back
                                // to a prompting value.
                                drCacheList["CACHE_TYPE"] = (int)CacheType.REVISE_TASK_ON_DOCUMENT_REVISIOIN;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] =
                                    NucleusEnumerators.Utilities.MessageSetting.PromptME;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);


                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                // Resets the flush-timesheet setting to Yes_No.No with item type
                                // 0.
                                drCacheList["CACHE_TYPE"] = (int)CacheType.FLUSH_TIMESHEET;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] =
                                    NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.ALRARO_EXPORT_COPY_OPTION;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.ALRARO_ExportCopyOption.None;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.BYPASS_ON_SCHEDULE_START_WF;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Bypass On Schedule and Start WF";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.DOCUMENT_CLIENT_NOTIFICATION;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Document Client Notification";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_CLIENT_NOTIFICATION;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Task Client Notification";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.USER_NOTIFICATION_WHEN_TASK_STATUS_COMPLETED;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "frmRelateObject/frmMappMessage";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);


                                // Stored as text: -1 becomes "-1". The same string is reused for
                                // the hold, resumed and closed notification rows further down.
                                int iReqWait = -1;
                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_MAIL_REIVISED_CACHE;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = iReqWait.ToString();
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);


                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.ASSIGN_USER_DEFAULT_AS_REVIEWER_FOR_TASK;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                // Stored as the enum's name text, "No", not as the enum value
                                // itself.
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No.ToString();
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);


                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.EXPANDED_TASK_DETAILS_TAB_CACHE;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                // Stores a fixed tab name as text rather than an enum.
                                drCacheList["CACHE_VALUE"] = "xtpTaskDetails";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);


                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.PROMPT_AND_SEND_TASK;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = 
                                    NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Prompt and send the task";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.COMPLETION_OF_TASK_AFTER_CLIENT_COMMENT;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.NotApplicable;
                                drCacheList["CACHE_VALUE"] =
                                    NucleusEnumerators.Utilities.OpenForCommenting.Yes;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.MAIL_MULTIPLE_FLUSH_WORKFLOW;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] =
                                    NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "frmMultipleFlushWorkflow/frmMessageBox";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_WF_DETAILS_ALERT_ON_FORWARD_ROUTE;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] =
                                    NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Alert on Foreward Route";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_DETAILS_SELECTED_TAB;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                // A second SEARCH_IN_WILD_CARD row with DontShow and the item ID
                                // "Stamp workflow details.", unlike the text value the
                                // OPEN_COMMENT_OPERATION branch writes for the same type.
                                drCacheList["CACHE_TYPE"] = (int)CacheType.SEARCH_IN_WILD_CARD;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Stamp workflow details.";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.USER_NOTIFICATION_WHEN_TASK_STATUS_HOLD;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = iReqWait.ToString();
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.USER_NOTIFICATION_WHEN_TASK_STATUS_RESUMED;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = iReqWait.ToString();
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.USER_NOTIFICATION_WHEN_TASK_STATUS_CLOSED;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = iReqWait.ToString();
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.TASK_DETAILS_WF_SELECTED_TAB;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                // AcceptChanges marks every INPUT_MAIN row added so far as
                                // Unchanged. Rows added after it stay Added until the next call,
                                // so rows end up in different states depending on where they were
                                // added.
                                dsCacheList.AcceptChanges();


                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.MAIL_DRAG_AND_DROP_OPTIONS;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MailDragAndDropOptions.AddAsReference;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_WORKFLOW_ADD_ON_SELECTED_TAB;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_LOAD_ADD_ON_DETAILS;
                                drCacheList["CACHE_ITEM_TYPE"] = 0;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();


                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_VENDOR_NUMBER_DUPLICATION;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Task Client Vendor Number Duplication";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_FILE_SOURCE_LOCATION;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                drCacheList["CACHE_ITEM_ID"] = "Document View";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.ADD_REFERENCE_DOCUMENTS_RELATION_CHECK;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                drCacheList["CACHE_ITEM_ID"] = "Document Workspace Add Reference";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                // Same CACHE_TYPE as the row above but a different CACHE_ITEM_ID.
                                // Two separate entries are reset under one type.
                                drCacheList["CACHE_TYPE"] = (int)CacheType.ADD_REFERENCE_DOCUMENTS_RELATION_CHECK;
                                drCacheList["CACHE_ITEM_TYPE"] = (int)MessageBoxItem.Default;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.No;
                                drCacheList["CACHE_ITEM_ID"] = "Document Details Add Reference";
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();

                                
                                // These locals are reset before the config writes. sVal stays an
                                // empty string and is passed as the value below.
                                iReturnVal = -1;
                                iCacheVal = -1;
                                sVal = string.Empty;
                                sPath = string.Empty;
                                sPath = Application.StartupPath;
                                // Adds a trailing backslash only when it is missing, so the file
                                // name is joined with exactly one separator.
                                if (!sPath[sPath.Length - 1].ToString().Equals("\\"))
                                {
                                    sPath = sPath + "\\";
                                }
                                // The config writes below all target this one file in the startup
                                // folder.
                                sPath = sPath + "WrenchConfig.xml";
                                // Writes an empty value to the LAST_CACHED_PATH key of
                                // ALRARO_TEMPLATE. The return code and sErrDesc are not checked,
                                // so a failed write does not stop the pass.
                                iReturnVal = Manager.WriteData("ALRARO_TEMPLATE", "LAST_CACHED_PATH", sVal, sPath, ref sErrDesc);

                                #region Document Submittal Type
                                // The same empty value goes to FILE_ID, ACTIVE_VIEW and
                                // WS_PREVIEW, first under DOC_WS_VIEW and then under TSK_WS_VIEW.
                                iReturnVal = Manager.WriteData("DOC_WS_VIEW", "FILE_ID", "", sPath, ref sErrDesc);
                                iReturnVal = Manager.WriteData("DOC_WS_VIEW", "ACTIVE_VIEW", "", sPath, ref sErrDesc);
                                iReturnVal = Manager.WriteData("DOC_WS_VIEW", "WS_PREVIEW", "", sPath, ref sErrDesc);
                                iReturnVal = Manager.WriteData("TSK_WS_VIEW", "FILE_ID", "", sPath, ref sErrDesc);
                                iReturnVal = Manager.WriteData("TSK_WS_VIEW", "ACTIVE_VIEW", "", sPath, ref sErrDesc);
                                iReturnVal = Manager.WriteData("TSK_WS_VIEW", "WS_PREVIEW", "", sPath, ref sErrDesc);

                                drCacheList = dsCacheList.Tables["INPUT_MAIN"].NewRow();
                                drCacheList["PROCESS_ID"] = iProcessID;
                                iProcessID++;
                                drCacheList["CACHE_TYPE"] = (int)CacheType.CACHE_SUBMITTAL_DOC_SELECTED_TAB;
                                // CACHE_ITEM_TYPE is set to the literal 4 rather than a
                                // MessageBoxItem member.
                                drCacheList["CACHE_ITEM_TYPE"] = 4;
                                drCacheList["CACHE_VALUE"] = NucleusEnumerators.Utilities.MessageSetting.DontShow;
                                dsCacheList.Tables["INPUT_MAIN"].Rows.Add(drCacheList);
                                dsCacheList.AcceptChanges();
                                // Writes the empty sVal to SUBMITTALDOCTYPE. As with the writes
                                // above, the result is stored but not acted on.
                                iCacheVal = Manager.WriteData("DOC_SUBMITTAL", "SUBMITTALDOCTYPE", sVal, sPath, ref sErrDesc);

                                #endregion Document Submittal Type
                            }
                            else if (sCode.Equals("PERSONALIZED_ADD_TIMESHEET"))
                            {
                                // Only the field personalization table is cleared for timesheets.
                                // OBJECT_VIEWS_CACHE gets no delete here.
                                sbCacheIDNum.Append("DELETE FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE CUSTOMIZE_OBJECT= " + ((int)ObjectItem.TimeSheets) + " AND LOGIN_NAME =N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'; ");
                                
                            }
                        }


                        // The batch runs only if some branch queued SQL. Items that only delete
                        // files or add cache rows skip this step.
                        if (sbCacheIDNum.Length > 0)
                        {
                            // The whole batch goes as the single element of the array, so
                            // ExecuteSQL receives every statement in one call.
                            sSQLCache[0] = sbCacheIDNum.ToString();

                            // Runs against oTools.Native. Any return value other than 1 is treated
                            // as a failure.
                            iReturn = oTools.ExecuteSQL(oTools.Native, sSQLCache, ref sErrDescCache, ref sErrDesc);

                            // A failure shows sErrDesc but does not return. The cache rows still
                            // go to CreateCache, and the form still closes.
                            if (iReturn != 1)
                            {
                                MessageBox.Show(sErrDesc, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }

                        // CreateCache is called only when the first table of the schema set has
                        // rows, so an item that adds no cache rows, such as RECENT_ITEM alone,
                        // skips it.
                        if(dsCacheList != null && dsCacheList.Tables.Count >0 &&dsCacheList.Tables[0].Rows.Count >0)
                        {
                    // Takes the whole INPUT_MAIN set by ref and reports errors through sErrDesc.
                    iCacheRet = oUtilities.CreateCache(ref dsCacheList, ref sErrDesc);
                if( iCacheRet == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                {
                            MessageBox.Show(sErrDesc, this.oTools.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                    // Returning here leaves the form open and iCacheCleared unchanged, even though
                    // files and SQL may already have been applied.
                    return;
                }
                        }

                        // Counts the selected rows against every row in odsCache. For example,
                        // with 12 listed and 12 ticked the flag becomes 1; with 11 ticked it stays
                        // 0.
                        if (drChkValue.Length == this.odsCache.Tables[0].Rows.Count)
                        {
                            //All the cache items are selected
                            this.iCacheCleared = 1;
                        }
                    }
                    else
                    {
                        // Shown when the list has rows but none pass the filter. The return keeps
                        // the dialog open so the user can tick something.
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_3295"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }

                // Also reached when odsCache has no rows, so an empty list just closes the form
                // without touching iCacheCleared.
                this.Close();
            }
            catch (Exception ex)
            {
                // Reports the error and leaves the form open. Deletions and SQL already done stay
                // done.
                MessageBox.Show(ex.Message.ToString(), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                

                // Logging failures are swallowed so that reporting the first error cannot raise
                // another one.
                try
                {
                    //Log to file
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "btnDelete_Click", this.Name, "Utilities");
                }
                catch { }
            }
        }

        #endregion

        #region btnCancel_Click

        /// <summary>
        /// Cancel reports that nothing was cleared and closes the form without touching files, SQL
        /// or the cache.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Explicitly set to 0 so the value read after Close is 0 even if it held 1 before.
            this.iCacheCleared = 0;
            // Close is reached without any confirmation, and the ticks in odsCache are discarded
            // with the form.
            this.Close();
        }

        #endregion

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                // components is never assigned by InitializeComponent here, so this check normally
                // finds null.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Always calls the base, so the Form's own controls are released in both paths.
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager(typeof(frmClearCache));
            this.grdCachedItems = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcCheck = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcCache = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.grdCachedItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdCachedItems
            // 
            resources.ApplyResources(this.grdCachedItems, "grdCachedItems");
            this.grdCachedItems.MainView = this.gridView1;
            this.grdCachedItems.Name = "grdCachedItems";
            this.grdCachedItems.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiCheck});
            this.grdCachedItems.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcCheck,
            this.gcCache,
            this.gcID});
            this.gridView1.GridControl = this.grdCachedItems;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsCustomization.AllowGroup = false;
            this.gridView1.OptionsView.ShowColumnHeaders = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            // 
            // gcCheck
            // 
            resources.ApplyResources(this.gcCheck, "gcCheck");
            this.gcCheck.ColumnEdit = this.rpiCheck;
            this.gcCheck.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gcCheck.FieldName = "CHECK_STATE";
            this.gcCheck.Name = "gcCheck";
            this.gcCheck.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcCheck.OptionsColumn.AllowMove = false;
            this.gcCheck.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiCheck
            // 
            resources.ApplyResources(this.rpiCheck, "rpiCheck");
            this.rpiCheck.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.rpiCheck.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.rpiCheck.Name = "rpiCheck";
            this.rpiCheck.ValueChecked = 1;
            this.rpiCheck.ValueUnchecked = 0;
            // 
            // gcCache
            // 
            resources.ApplyResources(this.gcCache, "gcCache");
            this.gcCache.FieldName = "CACHE_ITEMS";
            this.gcCache.Name = "gcCache";
            this.gcCache.OptionsColumn.AllowEdit = false;
            this.gcCache.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcCache.OptionsColumn.AllowMove = false;
            this.gcCache.OptionsColumn.ReadOnly = true;
            this.gcCache.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcID
            // 
            resources.ApplyResources(this.gcID, "gcID");
            this.gcID.FieldName = "ID";
            this.gcID.Name = "gcID";
            this.gcID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // chkSelectAll
            // 
            resources.ApplyResources(this.chkSelectAll, "chkSelectAll");
            this.chkSelectAll.Checked = true;
            this.chkSelectAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.Click += new System.EventHandler(this.chkSelectAll_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnDelete);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.chkSelectAll);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.grdCachedItems);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // frmClearCache
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmClearCache";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmClearCache_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdCachedItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

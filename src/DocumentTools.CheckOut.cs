/*
 * Checks out a batch of selected documents to local paths and reports each document's outcome in a
 * REASON column added to the caller's DataSet. Both methods first load each document's details
 * into one working table and copy onto it the caller's target path, checkout flag and overwrite
 * choices. They then check each row in turn, marking CAN_CHECKOUT and REASON on a rejected row
 * rather than stopping the batch. CheckOut sends the passing rows to the Nucleus checkout in one
 * call, downloads the files it accepted, and undoes the checkout of any file whose download fails.
 * CheckOut_Download runs more checks and queues download requests in a caller-supplied table
 * instead of downloading. Both copy reasons back by IDOC_ID and return 1, or show and log an
 * escaping error and return -1.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;

using Shared;
using WMsg;
using Nucleus_GateWay;
using WSecurity;

namespace Utilities
{
    /*Tools for Document Checkin,Checkout,UndoCheckout,UpdateProperties,UpdateFile */
    public partial class DocumentTools
    {
        /// <summary>
        /// Checks out each document listed in DSDocs.Tables[0] and downloads the accepted files to
        /// their target paths. Each row needs IDOC_ID, FILE_CHECKED_OUT, TARGET_LOCATION and
        /// NEEDS_OVER_WRITE. Problems with one document do not stop the batch; they end up in a
        /// REASON column added to DSDocs. The method returns 1 once the batch has run, even if
        /// every row was refused. It returns -1 when an exception escapes the per-row handling, and
        /// in that case DSDocs receives no reasons. sErr serves as a scratch buffer for the calls
        /// made here.
        /// </summary>
        public int CheckOut(ref DataSet DSDocs, ref string sErr)
        {
            string sSQl = string.Empty;
            string sClaimBy = "";
            string sPath = "";
            string sHostname = "";
            string sCheckoutDir = "";
            string sSecFileName = "";
            string[] sSQL = new string[1];
            string sDate = string.Empty;
            string[] sFiles = new string[1];

            bool bLinkOversion = false;
            bool bVariationAvail = false;
            bool bIndicesToUpdate = false;
            bool bOfflineWF = false;
            int iSuccess = -1, iCheckCheckout = -1, iNeedsOverWrite = -1, iCanOverWrite = -1, iBoolOutputResult = -1;

            DataSet oDsDocuemnts = new DataSet();
            // Working table with one row per document, built from Get_DocumentDetails results and
            // extended with CAN_CHECKOUT, REASON, ICHK and NEEDS_OVER_WRITE. All later checks read
            // and write this table, not DSDocs. Its REASON values are copied back to the caller
            // only at the end.
            DataSet oDsFilesCOutdoc = new DataSet();
            DataSet oDsVariationView = new DataSet();

            WSecurity.Tools otools1 = new WSecurity.Tools(ref oTools);
            FileManager.FileManager oInsertFile = new FileManager.FileManager(ref oTools);
            // A second DocumentTools on the same oTools; after each download it changes the
            // extension of the file already at the target and clears cross-reference paths.
            DocumentTools oDocumentTools = new DocumentTools(ref oTools);
            cDocument oDocument;
            cFileManager oFileManager;
            DataSet InputDataSet = new DataSet();
            DataSet InputDataSet_Roolback = new DataSet();
            DataSet OutputDataSet = new DataSet();

            DataRow xmlRow = null;
            DataRow[] drRuleAttributes = null;
            DataRow[] drSearchdata = null;

            // Numbers the rows sent to the checkout call. It increments for every working row,
            // including rows that are later skipped, so the rows sent may carry gaps such as 1, 3,
            // 4.
            int iProcessId = 0;
            // Set to 2 for a downloaded file whose DOC_INFO_LINKS row has RESET_XREF_PATH equal to
            // "1", and reset to -1 before each file.
            int iF_Variation_Count = -1;

            try
            {
                //This is to load all the data in to dataset
                foreach (DataRow DR in DSDocs.Tables[0].Rows)
                {
                    // A negative result from Get_DocumentDetails throws to the outer catch, so one
                    // document whose details cannot be read stops the whole batch before any row
                    // is checked.
                    if (Get_DocumentDetails(Convert.ToInt32(DR["IDOC_ID"].ToString()), ref oDsDocuemnts, ref sErr, false) < 0)
                        throw new Exception(sErr);
                    if (oDsDocuemnts.Tables.Count > 0)
                    {
                        // The first result table is copied to set the working schema; later
                        // results are added to it with DataSet.Merge.
                        if (oDsFilesCOutdoc.Tables.Count == 0)
                        {
                            oDsFilesCOutdoc.Tables.Add(oDsDocuemnts.Tables[0].Copy());
                            oDsFilesCOutdoc.AcceptChanges();
                        }
                        else oDsFilesCOutdoc.Merge(oDsDocuemnts);
                    }
                }
                if (oDsFilesCOutdoc != null && oDsFilesCOutdoc.Tables.Count > 0)
                {
                    // Each extra column is added only when it is missing, so details tables that
                    // already carry one of them still work.
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("CAN_CHECKOUT")) oDsFilesCOutdoc.Tables[0].Columns.Add("CAN_CHECKOUT", typeof(Int32));
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("REASON")) oDsFilesCOutdoc.Tables[0].Columns.Add("REASON", typeof(string));
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("ICHK")) oDsFilesCOutdoc.Tables[0].Columns.Add("ICHK", typeof(Int32));
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("NEEDS_OVER_WRITE")) oDsFilesCOutdoc.Tables[0].Columns.Add("NEEDS_OVER_WRITE", typeof(Int32));
                    
                }

                foreach (DataRow DRow in DSDocs.Tables[0].Rows)
                {
                    // Each caller row is matched to its working row by IDOC_ID, and only the first
                    // match receives the caller's values. ICHK takes FILE_CHECKED_OUT. COUT_PATH
                    // is replaced by TARGET_LOCATION, so the file goes where the caller asked and
                    // not to the path stored with the document.
                    DataRow[] DRCheckin = oDsFilesCOutdoc.Tables[0].Select("IDOC_ID = " + Convert.ToInt32(DRow["IDOC_ID"].ToString()).ToString());
                    if (DRCheckin.Length > 0)
                    {
                        DRCheckin[0]["ICHK"] = Convert.ToInt32(DRow["FILE_CHECKED_OUT"].ToString());
                        DRCheckin[0]["COUT_PATH"] = DRow["TARGET_LOCATION"].ToString();
                        DRCheckin[0]["NEEDS_OVER_WRITE"] = DRow["NEEDS_OVER_WRITE"].ToString();
                        // COUT_MCID records the name of the machine running this code.
                        DRCheckin[0]["COUT_MCID"] = SystemInformation.ComputerName;
                    }
                }
                // AcceptChanges leaves the working rows in the Unchanged state; it is repeated
                // after most edits below.
                oDsFilesCOutdoc.AcceptChanges();
                oDocument = new cDocument(ref oTools);
                // The schema call fills InputDataSet with an INPUT_MAIN table whose PROCESS_ID,
                // FILE_ID, MAC_ID, COUT_PATH and COUT_COMMENT columns are set below. On failure
                // sSQl holds the message, and the batch stops through the outer catch.
                if (oDocument.GetSchema_Document(NucleusEnumerators.Document.Operations.CheckOutFiles, ref InputDataSet, ref sSQl) != NucleusEnumerators.ReturnCode_Nucleus.FunctionComplete)
                {
                    throw new Exception(sSQl);
                }
                // Each working row is checked on its own. A refusal sets CAN_CHECKOUT to 0,
                // records a REASON and moves to the next row. Any exception inside the row becomes
                // that row's REASON through the inner catch.
                foreach (DataRow DRRow in oDsFilesCOutdoc.Tables[0].Rows)
                {
                    string sPath_dir = "";
                    int iStatusCheckOut = 1;
                    iProcessId++;
                    try
                    {
                        // An input row is prepared for every working row, but it is added to
                        // INPUT_MAIN only after every check has passed.
                        xmlRow = InputDataSet.Tables["INPUT_MAIN"].NewRow();
                        xmlRow["PROCESS_ID"] = iProcessId;
                        // An ICHK of 0 means the caller did not ask for a checkout. The file is
                        // only copied to COUT_PATH, the row keeps CAN_CHECKOUT 0, and a reason is
                        // recorded only when the copy returns less than 1. An empty ICHK skips
                        // this branch and continues toward checkout.
                        if (DRRow["ICHK"].ToString().Length > 0 && Convert.ToInt16(DRRow["ICHK"].ToString().Trim()) == 0)
                        {
                            DRRow["CAN_CHECKOUT"] = 0;
                            if (oInsertFile.Copy(Convert.ToInt32(DRRow["FILE_ID"].ToString()), DRRow["COUT_PATH"].ToString(), ref sErr, 0) < 1)
                                DRRow["REASON"] = sErr.ToString();
                            oDsFilesCOutdoc.AcceptChanges();
                            continue;
                        }

                        int iFileId = Convert.ToInt32(DRRow["FILE_ID"].ToString());
                        sHostname = DRRow["ORIGINAL_F_NAME"].ToString();
                        sCheckoutDir = SystemInformation.ComputerName;
                        // The directory part of the target decides whether a path was given. For
                        // "C:\Work\plan.dwg" it is "C:\Work", which passes, while a bare
                        // "plan.dwg" yields an empty string and the row is refused.
                        sPath_dir = Path.GetDirectoryName(DRRow["COUT_PATH"].ToString());
                        if (sPath_dir.Equals(string.Empty))
                        {
                            DRRow["CAN_CHECKOUT"] = 0;
                            DRRow["REASON"] = "Please specify a check out path";
                            oDsFilesCOutdoc.AcceptChanges();
                            continue;
                        }
                        // CAN_CHECKOUT is set to 1 as a check passes and set back to 0 by the next
                        // check that fails, so its final value comes from the last check the row
                        // reached.
                        DRRow["CAN_CHECKOUT"] = 1;
                        oDsFilesCOutdoc.AcceptChanges();
                        // The target directory must already exist; nothing here creates it.
                        if (!Directory.Exists(sPath_dir))
                        {
                            DRRow["CAN_CHECKOUT"] = 0;
                            DRRow["REASON"] = "The path specified is not found.";
                            oDsFilesCOutdoc.AcceptChanges();
                            continue;
                        }
                        // An existing target file is replaced only when it can be written. With
                        // NEEDS_OVER_WRITE at 0 or below, the user is asked, and any answer other
                        // than 1 refuses the row. With 1 or more, the file is overwritten without
                        // asking. A target that cannot be written refuses the row with the editor
                        // message.
                        if (File.Exists(DRRow["COUT_PATH"].ToString()))
                        {
                            if (oTools.CanWriteForReadOnly(DRRow["COUT_PATH"].ToString(), ref sErr))
                            {

                                if (Convert.ToInt32(DRRow["NEEDS_OVER_WRITE"].ToString()) < 1)
                                {
                                    DocumentTools oDT = new DocumentTools(ref oTools);
                                    if (oDT.PromptOnOverWrite() != 1)
                                    {
                                        DRRow["CAN_CHECKOUT"] = 0; DRRow["REASON"] = "A file with same name exists in the specified";
                                        oDsFilesCOutdoc.AcceptChanges();
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                DRRow["CAN_CHECKOUT"] = 0;
                                DRRow["REASON"] = "A file with same name exists in the specified path and is opened in your editor.  Please close the file and try again";
                                oDsFilesCOutdoc.AcceptChanges();
                                continue;
                            }
                        }
                        // Only rows that passed every check reach INPUT_MAIN, carrying the file
                        // id, this machine's name, the target path and the user's comment.
                        xmlRow["FILE_ID"] = Convert.ToInt32(DRRow["FILE_ID"].ToString());
                        xmlRow["MAC_ID"] = sCheckoutDir;
                        xmlRow["COUT_PATH"] = DRRow["COUT_PATH"].ToString();
                        xmlRow["COUT_COMMENT"] = DRRow["COUT_COMMENT"].ToString();
                        InputDataSet.Tables["INPUT_MAIN"].Rows.Add(xmlRow);
                        InputDataSet.AcceptChanges();
                    }
                    catch (Exception exRow)
                    {
                        // An exception marks only the current row, and the loop goes on with the
                        // next one.
                        DRRow["CAN_CHECKOUT"] = 0;
                        DRRow["REASON"] = exRow.Message;
                        oDsFilesCOutdoc.AcceptChanges();
                    }
                    finally { }
                }
                // The checkout call is made only when at least one row passed; otherwise the
                // method goes straight to copying reasons back.
                if (InputDataSet.Tables["INPUT_MAIN"].Rows.Count > 0)
                {
                    // The Nucleus checkout handles the whole INPUT_MAIN table in one call. When it
                    // does not report FunctionComplete, each input row whose PROCESS_ID is not 1
                    // passes its _NUCLEUS_ERROR_MESSAGE_ to the matching working row's REASON,
                    // found by FILE_ID.
                    if (oDocument.CheckOut(ref InputDataSet, ref OutputDataSet, ref sSQl) != NucleusEnumerators.ReturnCode_Nucleus.FunctionComplete)
                    {
                        DataRow[] drError = InputDataSet.Tables["INPUT_MAIN"].Select("PROCESS_ID <> 1");
                        if (drError != null && drError.Length > 0)
                        {
                            for (int Ctr = 0; Ctr < drError.Length; Ctr++)
                            {
                                drSearchdata = oDsFilesCOutdoc.Tables[0].Select("FILE_ID = " + drError[Ctr]["FILE_ID"]);
                                drSearchdata[0]["REASON"] = drError[Ctr]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                            }
                        }
                    }
                    // After the call, input rows whose PROCESS_ID equals 1 are treated as checked
                    // out, and only those files are downloaded. This step runs whether or not the
                    // call reported FunctionComplete.
                    drRuleAttributes = InputDataSet.Tables["INPUT_MAIN"].Select("PROCESS_ID = 1");
                    if (drRuleAttributes != null && drRuleAttributes.Length > 0)
                    {
                        oFileManager = new cFileManager(ref oTools);
                        // The undo schema is fetched once, and its INPUT_MAIN table is reused for
                        // every rollback in the loop below.
                        if (oDocument.GetSchema_Document(NucleusEnumerators.Document.Operations.UndoCheckOut, ref InputDataSet_Roolback, ref sSQl) != NucleusEnumerators.ReturnCode_Nucleus.FunctionComplete)
                        {
                            throw new Exception(sSQl);
                        }
                        // For each accepted file, FILE_URL is the download source and COUT_PATH is
                        // the local target. iSuccess is reused to hold the parsed FILE_ID, which
                        // is 0 when the value does not parse.
                        for (int iloopcount = 0; iloopcount < drRuleAttributes.Length; iloopcount++)
                        {
                            // Per-file values are reset here so that nothing from the previous
                            // file carries into this one.
                            sPath = string.Empty;
                            sSQl = string.Empty;
                            sSecFileName = string.Empty;
                            iSuccess = -1;
                            iF_Variation_Count = -1;
                            sSecFileName = drRuleAttributes[iloopcount]["FILE_URL"].ToString();
                            sPath = drRuleAttributes[iloopcount]["COUT_PATH"].ToString();

                            Int32.TryParse(drRuleAttributes[iloopcount]["FILE_ID"].ToString(), out  iSuccess);
                            // The working row is looked up by the parsed FILE_ID, and any REASON
                            // written below lands on the first match.
                            drSearchdata = oDsFilesCOutdoc.Tables[0].Select("FILE_ID = " + iSuccess);
                            // The local file already at the path is kept as its ".WBR" backup before the download replaces it.
                            // The outcome of this step is judged only by whether sErr holds
                            // any text afterwards, not by a return value.
                            oDocumentTools.ChangeExtension_ExistingFile(sPath, ref sErr);
                            // When the download fails, the file is queued for undo, with
                            // PROCESS_ID set to its position in the accepted list plus 1, and the
                            // download's message becomes the row's reason.
                            if (oFileManager.DownloadFile(sSecFileName, sPath, ref sSQl, iSuccess, null) != ((int)NucleusEnumerators.ReturnCode_Nucleus.FunctionComplete))
                            {
                                xmlRow = InputDataSet_Roolback.Tables["INPUT_MAIN"].NewRow();
                                xmlRow["PROCESS_ID"] = iloopcount + 1;
                                xmlRow["FILE_ID"] = iSuccess;
                                InputDataSet_Roolback.Tables["INPUT_MAIN"].Rows.Add(xmlRow);
                                drSearchdata[0]["REASON"] = sSQl;
                            }
                            else
                            {
                                
                                // After a successful download, DOC_INFO_LINKS is read for this
                                // document. RESET_XREF_PATH equal to "1" marks a file whose
                                // cross-reference paths must be cleared. A missing row, a null or
                                // any other value leaves the file as downloaded.
                                DataSet ODSLinks = new DataSet();
                                sSQL[0] = "*,SELECT  IDOC_ID,RESET_XREF_PATH  FROM         DOC_INFO_LINKS   WHERE     IDOC_ID = " + Convert.ToInt32(drSearchdata[0]["IDOC_ID"]).ToString() + "";
                                if (oTools.GetData(oTools.Native, sSQL, ref ODSLinks, ref sErr) > 0)
                                {
                                    if (ODSLinks != null && ODSLinks.Tables.Count > 0 && ODSLinks.Tables[0].Rows.Count > 0)
                                    {
                                        if (ODSLinks.Tables[0].Rows[0]["RESET_XREF_PATH"] != DBNull.Value && ODSLinks.Tables[0].Rows[0]["RESET_XREF_PATH"].ToString().Equals("1"))
                                        {
                                            iF_Variation_Count = 2;
                                        }
                                    }
                                }
                                // sErr is shared by the extension change and the link query, so
                                // text left by either one refuses this file with that text as its
                                // reason. This path adds no undo entry.
                                if (sErr.Length > 0)
                                {
                                    drSearchdata[0]["CAN_CHECKOUT"] = 0;
                                    drSearchdata[0]["REASON"] = sErr.ToString();
                                    oDsFilesCOutdoc.AcceptChanges();
                                    continue;
                                }
                                if (iF_Variation_Count == 2)
                                {
                                    int iDocId = 0;
                                    Int32.TryParse(drRuleAttributes[iloopcount]["IDOC_ID"].ToString(), out iDocId);
                                    // ClearXrefPath must return 1; any other result records
                                    // message M_6083 as the reason.
                                    if (oDocumentTools.ClearXrefPath(sPath, iDocId) != 1)
                                    {
                                        drSearchdata[0]["CAN_CHECKOUT"] = 0;
                                        drSearchdata[0]["REASON"] = WMsg.MsgManager.GetMessage("M_6083");
                                        oDsFilesCOutdoc.AcceptChanges();
                                        continue;
                                    }
                                }
                            }
                            // A file whose download failed is undone on the same pass, and the
                            // rollback input is then emptied.
                            if (InputDataSet_Roolback.Tables["INPUT_MAIN"].Rows.Count > 0)
                            {
                                // A failed undo throws to the outer catch, which ends the batch,
                                // so later files in the list are neither downloaded nor reported
                                // back.
                                if (oDocument.UndoCheckOut(ref InputDataSet_Roolback, ref sSQl) != NucleusEnumerators.ReturnCode_Nucleus.FunctionComplete)
                                {
                                    throw new Exception(sSQl);
                                }
                                // The table is cleared after each undo, so each undo call carries
                                // exactly one file.
                                InputDataSet_Roolback.Tables["INPUT_MAIN"].Rows.Clear();
                            }
                        }
                    }
                }
                // LEN(REASON)>0 is a DataColumn filter expression that selects working rows with
                // any reason; its result is used only to skip the copy-back when there are none.
                DataRow[] drDocErrorResult = oDsFilesCOutdoc.Tables[0].Select("LEN(REASON)>0");
                // REASON is added to DSDocs even when no row failed, so a caller can always read
                // it after a return of 1.
                if (!DSDocs.Tables[0].Columns.Contains("REASON")) DSDocs.Tables[0].Columns.Add("REASON", typeof(string));
                if (drDocErrorResult.Length > 0)
                {
                    foreach (DataRow oRowSearchResults in oDsFilesCOutdoc.Tables[0].Rows)
                    {
                        if (oRowSearchResults["REASON"].ToString().Length > 0)
                        {
                            // Each reason goes back to the first caller row with the same IDOC_ID.
                            // Caller rows without a new reason keep any REASON value they already
                            // held.
                            int iCheckOutDocId = Convert.ToInt32(oRowSearchResults["IDOC_ID"].ToString());
                            DataRow[] drowdata = DSDocs.Tables[0].Select("IDOC_ID = " + iCheckOutDocId.ToString());
                            if (drowdata.Length > 0)
                            {
                                drowdata[0]["REASON"] = oRowSearchResults["REASON"].ToString();
                            }
                        }

                    }
                }
                // Leaves the caller's rows Unchanged after the REASON writes.
                DSDocs.AcceptChanges();
                return 1;
            }
            catch (Exception Ex)
            {
                // An unexpected error is shown in a message box titled with the application name
                // and then logged.
                if (!Ex.ToString().Equals(string.Empty))
                {
                    MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, " ", "DocumentTools", " Document"); }
                catch { }
                // A failure in logging is swallowed, so -1 is still returned.
                return -1;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Prepares a checkout for each document in DSDocs without calling the Nucleus checkout or
        /// downloading anything. Each document that passes the checks gets a request row in
        /// oDsDownload.Tables[0], which the caller must supply with the columns written below.
        /// DSDocs rows need IDOC_ID, FILE_CHECKED_OUT, TARGET_LOCATION, NEEDS_OVER_WRITE and
        /// CAN_OVER_WRITE. Refusals go to a REASON column in DSDocs. The method returns 1 unless an
        /// exception escapes the per-row handling, in which case it shows a message and returns -1.
        /// </summary>
        public int CheckOut_Download(ref DataSet DSDocs, ref DataSet oDsDownload, ref string sErr)
        {
            string sMsg = string.Empty;
            // sErr is cleared on entry because a later step treats any text left in it as a
            // failure.
            sErr = string.Empty;
            string sClaimBy = "";
            string sPath = "";
            string sHostname = "";
            string sCheckoutDir = "";
            string sSecFileName = "";
            string[] sSQL = new string[1];
            string sDate = string.Empty;
            string[] sFiles = new string[1];

            bool bIsEmptyFile = false;
            bool bfileexists = false;
            bool bLinkOversion = false;
            bool bIndicesToUpdate = false;
            bool bVariationAvail = false;
            int iWillCheckOut = 0;
            int iDocStatus = 0;
            int iSuccess = -1, iCheckCheckout = -1, iNeedsOverWrite = -1, iCanOverWrite = -1, iBoolOutputResult = -1;

            DataSet DSClaim = new DataSet();
            DataSet oDsFilesCOutdoc = new DataSet();
            DataSet oDsDocuemnts = new DataSet();

            WSecurity.Tools otools1 = new WSecurity.Tools(ref oTools);
            FileManager.FileManager oInsertFile = new FileManager.FileManager(ref oTools);
            DocumentTools oDocumentTools = new DocumentTools(ref oTools);
            try
            {
                // Document details are loaded into one working table as in CheckOut; a negative
                // result from Get_DocumentDetails stops the whole batch.
                foreach (DataRow DR in DSDocs.Tables[0].Rows)
                {
                    if (Get_DocumentDetails(Convert.ToInt32(DR["IDOC_ID"].ToString()), ref oDsDocuemnts, ref sErr, false) < 0)
                        throw new Exception(sErr);
                    if (oDsDocuemnts.Tables.Count > 0)
                    {
                        if (oDsFilesCOutdoc.Tables.Count == 0)
                        {
                            oDsFilesCOutdoc.Tables.Add(oDsDocuemnts.Tables[0].Copy());
                            oDsFilesCOutdoc.AcceptChanges();
                        }
                        else oDsFilesCOutdoc.Merge(oDsDocuemnts);
                    }
                }

                //Add required columns in the filesdataset
                if (oDsFilesCOutdoc != null && oDsFilesCOutdoc.Tables.Count > 0)
                {
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("CAN_CHECKOUT")) oDsFilesCOutdoc.Tables[0].Columns.Add("CAN_CHECKOUT", typeof(Int32));
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("REASON")) oDsFilesCOutdoc.Tables[0].Columns.Add("REASON", typeof(string));
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("ICHK")) oDsFilesCOutdoc.Tables[0].Columns.Add("ICHK", typeof(Int32));
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("NEEDS_OVER_WRITE")) oDsFilesCOutdoc.Tables[0].Columns.Add("NEEDS_OVER_WRITE", typeof(Int32));
                    // CAN_OVER_WRITE is the extra column this method needs; it is filled from the
                    // caller's column of the same name below.
                    if (!oDsFilesCOutdoc.Tables[0].Columns.Contains("CAN_OVER_WRITE")) oDsFilesCOutdoc.Tables[0].Columns.Add("CAN_OVER_WRITE", typeof(Int32));                    
                }
                foreach (DataRow DRow in DSDocs.Tables[0].Rows)
                {
                    DataRow[] DRCheckin = oDsFilesCOutdoc.Tables[0].Select("IDOC_ID = " + Convert.ToInt32(DRow["IDOC_ID"].ToString()).ToString());
                    if (DRCheckin.Length > 0)
                    {
                        DRCheckin[0]["ICHK"] = Convert.ToInt32(DRow["FILE_CHECKED_OUT"].ToString());
                        DRCheckin[0]["COUT_PATH"] = DRow["TARGET_LOCATION"].ToString();
                        DRCheckin[0]["NEEDS_OVER_WRITE"] = DRow["NEEDS_OVER_WRITE"].ToString();
                        // The caller's checkout flag, target path and two overwrite choices drive
                        // every decision in the loop below.
                        DRCheckin[0]["CAN_OVER_WRITE"] = DRow["CAN_OVER_WRITE"].ToString();
                    }
                }
                oDsFilesCOutdoc.AcceptChanges();
                // With no working rows, nothing is checked, and the method returns 1 without
                // adding REASON to DSDocs.
                if (oDsFilesCOutdoc != null && oDsFilesCOutdoc.Tables.Count > 0 && oDsFilesCOutdoc.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow DRRow in oDsFilesCOutdoc.Tables[0].Rows)
                    {
                        string sPath_dir = "";
                        int iStatusCheckOut = 1;
                        // bVariationAvail is reset to true for each row and decides whether a
                        // copy-only row gets a request.
                        iWillCheckOut = 0;
                        bVariationAvail = true;
                        try
                        {
                            // IsDocumentExists reports through bfileexists, and a result below 1
                            // refuses the row with its message. A false bfileexists is handled
                            // only after the copy-only branch, so copy-only rows are not refused
                            // for it.
                            if (IsDocumentExists(Convert.ToInt32(DRRow["IDOC_ID"]), ref bfileexists, ref sMsg) < 1)
                            {
                                DRRow["CAN_CHECKOUT"] = 0; DRRow["REASON"] = sMsg.ToString();
                                oDsFilesCOutdoc.AcceptChanges();
                                continue;
                            }
                            bool sTargetFileExists = File.Exists(DRRow["COUT_PATH"].ToString());
                            // A value that does not parse becomes 0.
                            int.TryParse(DRRow["CAN_OVER_WRITE"].ToString(), out iCanOverWrite);
                            int.TryParse(DRRow["NEEDS_OVER_WRITE"].ToString(), out iNeedsOverWrite);
                            // A copy-only request is dropped when the target file exists and
                            // overwriting is either not allowed (CAN_OVER_WRITE 0) or allowed but
                            // not wanted (CAN_OVER_WRITE 1, NEEDS_OVER_WRITE 0). For example, an
                            // existing target with values 1 and 1 keeps the request, while 1 and
                            // 0, or 0 with anything, drops it. A target that does not exist always
                            // keeps it.
                            if ((sTargetFileExists && iCanOverWrite == 1 && iNeedsOverWrite == 0) || (sTargetFileExists && iCanOverWrite == 0 )) bVariationAvail = false;
                            // An ICHK of 0 means copy only. The row is never marked for checkout
                            // and, if still wanted, gets a request with FILE_OPERATION_TYPE 5.
                            // This branch writes no REASON, so nothing about it is reported back.
                            if (DRRow["ICHK"].ToString().Length > 0 && Convert.ToInt16(DRRow["ICHK"].ToString().Trim()) == 0)
                            {
                                DRRow["CAN_CHECKOUT"] = 0;
                                if (bVariationAvail)
                                {
                                    // The request row names the document, file, revision and
                                    // version, puts the local target in CLIENT_FILE_PATH, and
                                    // records whether the stored file is secure. FILE_COMPOSITION
                                    // and OPEN_AFTER_COPY are set to 0.
                                    DataRow drOutput = oDsDownload.Tables[0].NewRow();
                                    drOutput["IDOC_ID"] = DRRow["IDOC_ID"];
                                    drOutput["FILE_ID"] = DRRow["FILE_ID"];
                                    drOutput["INT_REV_NO"] = DRRow["INT_REV_NO"];
                                    drOutput["VERSION_NO"] = DRRow["VERSION_NO"];
                                    drOutput["FILE_COMPOSITION"] = 0;
                                    drOutput["FILE_OPERATION_TYPE"] = 5;
                                    drOutput["ORIGINAL_F_NAME"] = DRRow["ORIGINAL_F_NAME"];
                                    drOutput["CLIENT_FILE_PATH"] = DRRow["COUT_PATH"].ToString();
                                    drOutput["COUT_MCID"] = sCheckoutDir;
                                    drOutput["COUT_COMMENT"] = DRRow["COUT_COMMENT"].ToString();
                                    drOutput["ENCRYPTED"] = oInsertFile.IsFileSecure(Convert.ToInt32(DRRow["FILE_ID"].ToString()));
                                    drOutput["OPEN_AFTER_COPY"] = 0;
                                    oDsDownload.Tables[0].Rows.Add(drOutput);
                                }
                               
                                continue;
                            }
                            // A document whose file IsDocumentExists reported missing is refused
                            // with message M_9099.
                            if (!bfileexists)
                            {
                                DRRow["REASON"] = WMsg.MsgManager.GetMessage("M_9099");
                                DRRow["CAN_CHECKOUT"] = 0;
                                oDsFilesCOutdoc.AcceptChanges();
                                continue;
                            }
                            else
                            {
                                DRRow["CAN_CHECKOUT"] = 1; oDsFilesCOutdoc.AcceptChanges();
                                // A non-empty COUT_BY in the details read at the start means the
                                // document is already checked out by someone, the current user
                                // included, and the row is refused.
                                if (!DRRow["COUT_BY"].ToString().Equals(string.Empty))
                                {
                                    DRRow["CAN_CHECKOUT"] = 0;
                                    DRRow["REASON"] = "Document is already checked out";
                                    oDsFilesCOutdoc.AcceptChanges(); continue;
                                }
                                else
                                {
                                    DRRow["CAN_CHECKOUT"] = 1;
                                    oDsFilesCOutdoc.AcceptChanges();
                                    // IsEmptyFile reports through bIsEmptyFile. A result below 1
                                    // refuses the row with its message, and a document reported as
                                    // empty is refused with a fixed explanation.
                                    if (IsEmptyFile(Convert.ToInt32(DRRow["IDOC_ID"]), ref bIsEmptyFile, ref sMsg) < 1)
                                    {
                                        DRRow["CAN_CHECKOUT"] = 0; DRRow["REASON"] = sMsg.ToString();
                                        oDsFilesCOutdoc.AcceptChanges();
                                        continue;
                                    }
                                    if (bIsEmptyFile)
                                    {
                                        DRRow["CAN_CHECKOUT"] = 0;
                                        DRRow["REASON"] = "Selected file is not yet attached (Manual File which you can find in your store) and cannot be checked out.  To edit or make the file 'Electronic' you need to raise a scan request";

                                        oDsFilesCOutdoc.AcceptChanges();
                                        continue;
                                    }
                                    else
                                    {
                                        DRRow["CAN_CHECKOUT"] = 1;
                                        oDsFilesCOutdoc.AcceptChanges();
                                        // The class-level security object is created on first use
                                        // and then reused for later rows and calls.
                                        if ((object)oCsecurity == null) oCsecurity = new CSecurity(ref oTools);

                                        bSecurity = false;
                                        // Without the download right, the row is refused with the
                                        // security message. If the user still has the add/update
                                        // right, a copy request with FILE_OPERATION_TYPE 5 is
                                        // queued anyway, and the REASON stays set, so the caller
                                        // sees the message alongside the request.
                                        bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, Convert.ToInt32(DRRow["IDOC_ID"]), oTools.LoginName, CSecurity.SecurityAccess.DownloadPopulatedDatz, ref sMsg);
                                        if (!bSecurity)
                                        {
                                            DRRow["CAN_CHECKOUT"] = 0;
                                            DRRow["REASON"] = sMsg;
                                            oDsFilesCOutdoc.AcceptChanges();
                                            bSecurity = false;
                                            bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, Convert.ToInt32(DRRow["IDOC_ID"]), oTools.LoginName, CSecurity.SecurityAccess.AddUpdate, ref sMsg);
                                            if (!bSecurity)
                                            {
                                                continue;
                                            }
                                            // This request has the same shape as the copy-only
                                            // one, with no RESET_XREF value set.
                                            DataRow drOutput = oDsDownload.Tables[0].NewRow();
                                            drOutput["IDOC_ID"] = DRRow["IDOC_ID"];
                                            drOutput["FILE_ID"] = DRRow["FILE_ID"];
                                            drOutput["INT_REV_NO"] = DRRow["INT_REV_NO"];
                                            drOutput["VERSION_NO"] = DRRow["VERSION_NO"];
                                            drOutput["FILE_COMPOSITION"] = 0;
                                            drOutput["FILE_OPERATION_TYPE"] = 5;
                                            drOutput["ORIGINAL_F_NAME"] = DRRow["ORIGINAL_F_NAME"];
                                            drOutput["CLIENT_FILE_PATH"] = DRRow["COUT_PATH"].ToString();
                                            drOutput["COUT_MCID"] = sCheckoutDir;
                                            drOutput["COUT_COMMENT"] = DRRow["COUT_COMMENT"].ToString();
                                            drOutput["ENCRYPTED"] = oInsertFile.IsFileSecure(Convert.ToInt32(DRRow["FILE_ID"].ToString()));
                                            drOutput["OPEN_AFTER_COPY"] = 0;
                                            oDsDownload.Tables[0].Rows.Add(drOutput);
                                            continue;
                                        }
                                        else
                                        {
                                            DRRow["CAN_CHECKOUT"] = 1;
                                            oDsFilesCOutdoc.AcceptChanges();
                                            // DOC_STATUS must be 0, 1 or 3, and status 3 also
                                            // needs DocumentLinkType to return 1. For example,
                                            // status 1 goes straight on, status 3 goes on only if
                                            // the link check succeeds, and status 2 is refused
                                            // with the completed-workflow message.
                                            iDocStatus = Convert.ToInt32(DRRow["DOC_STATUS"].ToString());
                                            if (iDocStatus == 3)
                                            {
                                                iBoolOutputResult = -1;

                                                // DocumentLinkType fills iBoolOutputResult, but only
                                                // its return value is checked here.
                                                iSuccess = DocumentLinkType(Convert.ToInt32(DRRow["IDOC_ID"].ToString()), ref iBoolOutputResult, ref sMsg);
                                                if (iSuccess != 1)
                                                {
                                                    DRRow["CAN_CHECKOUT"] = 0; DRRow["REASON"] = sMsg; oDsFilesCOutdoc.AcceptChanges();
                                                    continue;
                                                }
                                            }
                                            if (iDocStatus != 0 &&
                                                iDocStatus != 1 &&
                                                iDocStatus != 3)
                                            {
                                                DRRow["CAN_CHECKOUT"] = 0;
                                                DRRow["REASON"] = "You cannot check out as document has completed its workflow";
                                                oDsFilesCOutdoc.AcceptChanges();
                                                continue;
                                            }
                                            else
                                            {
                                                DRRow["CAN_CHECKOUT"] = 1;
                                                oDsFilesCOutdoc.AcceptChanges();
                                                // A DOC_TYPE of 2 is refused, and a null DOC_TYPE
                                                // skips this test.
                                                if (!(DRRow["DOC_TYPE"] == System.DBNull.Value))
                                                {
                                                    if(Convert.ToInt32(DRRow["DOC_TYPE"].ToString())==2)//correspondence doc
                                                    {
                                                        DRRow["CAN_CHECKOUT"] = 0;
                                                        DRRow["REASON"] = "You cannot check out a correspondence document";
                                                        oDsFilesCOutdoc.AcceptChanges();
                                                        continue;
                                                    }
                                                    else DRRow["CAN_CHECKOUT"] = 1;
                                                }

                                                int ifileid = Convert.ToInt32(DRRow["FILE_ID"].ToString());
                                                sHostname = DRRow["ORIGINAL_F_NAME"].ToString();
                                                sCheckoutDir = SystemInformation.ComputerName;
                                                // These are the same path checks as in CheckOut. The
                                                // target's directory must be non-empty and must
                                                // exist, and an existing file there must be writable
                                                // and, when NEEDS_OVER_WRITE is below 1, confirmed
                                                // by the user.
                                                sPath_dir = Path.GetDirectoryName(DRRow["COUT_PATH"].ToString());
                                                if (sPath_dir.Equals(string.Empty))
                                                {
                                                    DRRow["CAN_CHECKOUT"] = 0;
                                                    DRRow["REASON"] = "Please specify a check out path";
                                                    oDsFilesCOutdoc.AcceptChanges();
                                                    continue;
                                                }
                                                DRRow["CAN_CHECKOUT"] = 1;
                                                oDsFilesCOutdoc.AcceptChanges();
                                                if (!Directory.Exists(sPath_dir))
                                                {
                                                    DRRow["CAN_CHECKOUT"] = 0;
                                                    DRRow["REASON"] = "The path specified is not found.";
                                                    oDsFilesCOutdoc.AcceptChanges();
                                                    continue;
                                                }
                                                if (File.Exists(DRRow["COUT_PATH"].ToString()))
                                                {
                                                    if (oTools.CanWriteForReadOnly(DRRow["COUT_PATH"].ToString(), ref sErr))
                                                    {

                                                        if (Convert.ToInt32(DRRow["NEEDS_OVER_WRITE"].ToString()) < 1)
                                                        {
                                                            DocumentTools oDT = new DocumentTools(ref oTools);
                                                            if (oDT.PromptOnOverWrite() != 1)
                                                            {
                                                                DRRow["CAN_CHECKOUT"] = 0; DRRow["REASON"] = "A file with same name exists in the specified";
                                                                oDsFilesCOutdoc.AcceptChanges();
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        DRRow["CAN_CHECKOUT"] = 0;
                                                        DRRow["REASON"] = "A file with same name exists in the specified path and is opened in your editor.  Please close the file and try again";
                                                        oDsFilesCOutdoc.AcceptChanges();
                                                        continue;
                                                    }
                                                }

                                                // Reads the date through oTools.GetDate; a failure
                                                // refuses the row with message M_6009.
                                                iSuccess = oTools.GetDate(ref sDate, ref sErr);
                                                if (iSuccess != 1)
                                                {
                                                    sErr = WMsg.MsgManager.GetMessage("M_6009");
                                                    DRRow["REASON"] = sErr.ToString();
                                                    DRRow["CAN_CHECKOUT"] = 0;
                                                    oDsFilesCOutdoc.AcceptChanges();
                                                    continue;
                                                }
                                                // The date text is parsed and rewritten as
                                                // "yyyy/MM/dd HH:mm" under the en-US culture.
                                                sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                                                // A second read of the details checks who currently
                                                // holds the document. A COUT_BY naming another user,
                                                // compared without regard to case, refuses the row
                                                // with that name in the reason. A blank value or the
                                                // current login lets the row through. Only whether
                                                // the read returned rows is checked, not its result
                                                // code.
                                                iSuccess = Get_DocumentDetails(Convert.ToInt32(DRRow["IDOC_ID"]), ref DSClaim, ref sErr, false);
                                                if (DSClaim != null && DSClaim.Tables.Count > 0 && DSClaim.Tables[0].Rows.Count > 0)
                                                {
                                                    sClaimBy = DSClaim.Tables[0].Rows[0]["COUT_BY"].ToString();

                                                    if (!(DSClaim.Tables[0].Rows[0]["COUT_BY"].ToString().Trim().Equals("")))
                                                    {
                                                        if (!(oTools.LoginName.ToString().ToUpper().Equals(DSClaim.Tables[0].Rows[0]["COUT_BY"].ToString().ToUpper())))
                                                        {
                                                            sErr = sClaimBy + " has checked out this file.Cannot proceed";
                                                            DRRow["REASON"] = sErr.ToString();
                                                            DRRow["CAN_CHECKOUT"] = 0;
                                                            oDsFilesCOutdoc.AcceptChanges();
                                                            continue;
                                                        }
                                                    }
                                                }
                                                int bResetXref = -1;
                                                sPath = DRRow["COUT_PATH"].ToString();

                                                DataSet ODSLinks = new DataSet();
                                                // DOC_INFO_LINKS is read as in CheckOut.
                                                // RESET_XREF_PATH equal to "1" sets iSuccess to 2;
                                                // otherwise iSuccess keeps the result of the details
                                                // read above.
                                                sSQL[0] = "*,SELECT  IDOC_ID,RESET_XREF_PATH  FROM DOC_INFO_LINKS   WHERE IDOC_ID = " + Convert.ToInt32(DRRow["IDOC_ID"]).ToString() + "";
                                                if (oTools.GetData(oTools.Native, sSQL, ref ODSLinks, ref sErr) > 0)
                                                {
                                                    if (ODSLinks != null && ODSLinks.Tables.Count > 0 && ODSLinks.Tables[0].Rows.Count > 0)
                                                    {
                                                        if (ODSLinks.Tables[0].Rows[0]["RESET_XREF_PATH"] != DBNull.Value && ODSLinks.Tables[0].Rows[0]["RESET_XREF_PATH"].ToString().Equals("1"))
                                                        {
                                                            iSuccess = 2;
                                                        }
                                                    }
                                                }
                                                // The file already at the target is given its backup
                                                // extension before the request is queued. sErr is
                                                // shared with the link query, so text from either
                                                // one refuses the row.
                                                oDocumentTools.ChangeExtension_ExistingFile(sPath, ref sErr);
                                                if (sErr.Length > 0)
                                                {
                                                    DRRow["CAN_CHECKOUT"] = 0;
                                                    DRRow["REASON"] = sErr.ToString();
                                                    oDsFilesCOutdoc.AcceptChanges();
                                                    continue;
                                                }
                                                else
                                                {
                                                    DRRow["CAN_CHECKOUT"] = 1;
                                                    oDsFilesCOutdoc.AcceptChanges();
                                                }
                                                // A checkout request uses FILE_OPERATION_TYPE 1,
                                                // where the copy-only and add/update requests use 5.
                                                DataRow drOutput = oDsDownload.Tables[0].NewRow();

                                                drOutput["IDOC_ID"] = DRRow["IDOC_ID"];
                                                drOutput["FILE_ID"] = DRRow["FILE_ID"];
                                                drOutput["INT_REV_NO"] = DRRow["INT_REV_NO"];
                                                drOutput["VERSION_NO"] = DRRow["VERSION_NO"];
                                                drOutput["FILE_COMPOSITION"] = 0;
                                                drOutput["FILE_OPERATION_TYPE"] = 1;
                                                drOutput["ORIGINAL_F_NAME"] = DRRow["ORIGINAL_F_NAME"];
                                                drOutput["CLIENT_FILE_PATH"] = DRRow["COUT_PATH"].ToString();
                                                drOutput["COUT_MCID"] = sCheckoutDir;
                                                drOutput["COUT_COMMENT"] = DRRow["COUT_COMMENT"].ToString();
                                                drOutput["ENCRYPTED"] = oInsertFile.IsFileSecure(Convert.ToInt32(DRRow["FILE_ID"].ToString()));
                                                drOutput["OPEN_AFTER_COPY"] = 0;

                                                // RESET_XREF tells the consumer of oDsDownload
                                                // whether cross-reference paths must be cleared
                                                // after the download.
                                                if (iSuccess == 2) drOutput["RESET_XREF"] = 1;
                                                else drOutput["RESET_XREF"] = 0;
                                                oDsDownload.Tables[0].Rows.Add(drOutput);

                                                
                                                // The date is read again for the checkout stamp. A
                                                // failure throws into the per-row catch, which
                                                // records M_6009 as the row's reason.
                                                iSuccess = oTools.GetDate(ref sDate, ref sErr);
                                                if (iSuccess != 1)
                                                {
                                                    throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));

                                                }
                                                else
                                                {
                                                    sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                                                    string sFNameSQL = oTools.CompileSQL(DRRow["COUT_COMMENT"].ToString());
                                                    if (sFNameSQL.Length > 255)
                                                    {
                                                        sFNameSQL = sFNameSQL.Substring(0, 255);
                                                    }
                                                    DRRow["CAN_CHECKOUT"] = 1;
                                                    oDsFilesCOutdoc.AcceptChanges();
                                                    // The working row is stamped with the current login,
                                                    // date, machine and path as the checkout holder.
                                                    // These values stay in the local working table,
                                                    // since only REASON is copied back to DSDocs.
                                                    DRRow["COUT_BY"] = oTools.LoginName;
                                                    DRRow["COUT_ON"] = sDate;
                                                    DRRow["COUT_MCID"] = sCheckoutDir;
                                                    DRRow["COUT_PATH"] = DRRow["COUT_PATH"].ToString();
                                                    DRRow["COUT_COMMENT"] = DRRow["COUT_COMMENT"].ToString();
                                                    oDsFilesCOutdoc.AcceptChanges();
                                                    iWillCheckOut = 1;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exRow)
                        {
                            // An exception marks only the current row, and the loop continues with
                            // the next one.
                            DRRow["CAN_CHECKOUT"] = 0;
                            DRRow["REASON"] = exRow.Message;
                            oDsFilesCOutdoc.AcceptChanges();
                        }
                        finally { }
                    }
                    // Reasons are copied back to DSDocs by IDOC_ID as in CheckOut; this happens
                    // only when the working table had rows.
                    DataRow[] drDocErrorResult = oDsFilesCOutdoc.Tables[0].Select("LEN(REASON)>0");
                    if (!DSDocs.Tables[0].Columns.Contains("REASON")) DSDocs.Tables[0].Columns.Add("REASON", typeof(string));
                    if (drDocErrorResult.Length > 0)
                    {
                        foreach (DataRow oRowSearchResults in oDsFilesCOutdoc.Tables[0].Rows)
                        {
                            if (oRowSearchResults["REASON"].ToString().Length > 0)
                            {
                                int iCheckOutDocId = Convert.ToInt32(oRowSearchResults["IDOC_ID"].ToString());
                                DataRow[] drowdata = DSDocs.Tables[0].Select("IDOC_ID = " + iCheckOutDocId.ToString());
                                if (drowdata.Length > 0)
                                {
                                    drowdata[0]["REASON"] = oRowSearchResults["REASON"].ToString();
                                }
                            }

                        }
                    }
                    DSDocs.AcceptChanges();
                }
                // A return of 1 means the batch was processed. The queued documents appear in
                // oDsDownload, and the refused or flagged ones carry a REASON in DSDocs.
                return 1;
            }
            catch (Exception Ex)
            {
                // An unexpected error is shown in a message box and logged, a failure in logging
                // is ignored, and -1 is returned. oDsDownload may already hold requests added
                // before the error.
                if (!Ex.ToString().Equals(string.Empty))
                {
                    MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, " ", "DocumentTools", " Document"); }
                catch { }
                return -1;
            }
            finally
            {
                
            }
        }

    }
}

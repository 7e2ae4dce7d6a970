/*
 * Finds the routing step of an object's open guided workflow run, and queues PDF conversion
 * requests by writing rows to PDF_CONVERSION_REQUEST through the shared oTools data layer.
 * RaisePDFRequest first calls ValidatQueTableFields so the caller's queue table has every column
 * it reads. It then checks existing requests for each document row, assigns queue ids from the PDF
 * counters, and picks a publishing server through GetUserPublishingURL, falling back to the
 * FileManager's default server. Any DELETE and UPDATE statements it gathered go out as one batch,
 * and all INSERT statements as a second batch. Per-row outcomes travel back in the ERROR_FLAG,
 * ERROR_DESC and QUEUE_ID columns of the caller's DataSet. ConvertReportToPDF asks a second
 * DocumentTools instance whether a conversion instance is available before asking a cDocument to
 * create a report request.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Shared;

using WMsg;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region NEW CODE RELATED TO BROADCASTING

        /// <summary>
        /// Looks up the routing step that document iDocId is on. The document's own guided workflow
        /// run comes first, and the task it is linked to through ALRARO_OBJECTS comes second.
        /// iRoutingId and iRoutingSubId are written only when a row comes back, so the caller's
        /// values stay as they were if nothing matches. The return value is the GetData code, or -1
        /// when iDocId is zero or negative.
        /// </summary>
        public int Get_RoutingId_RoutingSubId(int iDocId, ref int iRoutingId, ref int iRoutingSubId, ref string rsErr)
        {
            string[] arrSQlQueries = new string[1];
            System.Text.StringBuilder query = null;
            DataSet DsRouting = null;
            int iReturnValue = -1;

            try
            {
                if (iDocId > 0)
                {
                    // The batch runs at most one SELECT. The IF picks the document's own run and
                    // the ELSE IF picks the linked task's run. When neither EXISTS test passes, no
                    // result set comes back at all, which is why the table count is checked after
                    // GetData.
                    query = new System.Text.StringBuilder();
                    query.Append(" *,IF EXISTS (SELECT 1 FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR ");
                    // iDocId is an int, so it is concatenated as plain digits and needs no
                    // quoting.
                    query.Append(" ON WR.RUN_ID=WFRH.RUN_ID WHERE WR.OBJECT_ID =" + iDocId.ToString());
                    query.Append(" AND WR.OBJECT_TYPE='DOC' AND WR.GUIDED_UNGUIDED=1 AND WFRH.STATUS=0)");
                    query.Append(" SELECT TOP 1 WFRH.ROUTING_ID,WFRH.ROUTING_SUB_ID ");
                    query.Append(" FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR");
                    query.Append(" ON WR.RUN_ID=WFRH.RUN_ID WHERE WR.OBJECT_ID =" + iDocId.ToString());
                    query.Append(" AND WR.OBJECT_TYPE='DOC' AND WR.GUIDED_UNGUIDED=1 AND WFRH.STATUS=0");
                    // This is the fallback for a document with no open run of its own. It uses the
                    // workflow of the task the document is attached to through ALRARO_OBJECTS,
                    // filtered on LINK_TYPE=0 and OBJECT_TYPE=0.
                    query.Append(" ELSE IF EXISTS (SELECT 1 FROM ALRARO_OBJECTS WHERE OBJECT_ID =" + iDocId.ToString() + " AND LINK_TYPE=0 AND OBJECT_TYPE=0)");
                    query.Append(" BEGIN");
                    query.Append(" SELECT TOP 1 WFRH.ROUTING_ID,WFRH.ROUTING_SUB_ID FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR");
                    // This branch filters WR.OBJECT_TYPE only with the 'TSK' check below.
                    query.Append(" ON WR.RUN_ID=WFRH.RUN_ID WHERE WR.OBJECT_ID IN");
                    query.Append(" (SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_ID =" + iDocId.ToString());
                    query.Append(" AND LINK_TYPE=0 AND OBJECT_TYPE=0)");
                    query.Append(" AND WR.OBJECT_TYPE='TSK' AND WR.GUIDED_UNGUIDED=1 AND WFRH.STATUS=0");
                    query.Append(" END");

                    arrSQlQueries[0] = query.ToString();
                    // Whatever code GetData returns is handed back unchanged, and rsErr carries
                    // its message.
                    iReturnValue = oTools.GetData(oTools.Native, arrSQlQueries, ref DsRouting, ref rsErr);

                    if (iReturnValue == (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                    {
                        if (DsRouting != null && DsRouting.Tables.Count > 0 && DsRouting.Tables[0].Rows.Count > 0)
                        {
                            // TryParse writes 0 when parsing fails, so a row whose ROUTING_ID is
                            // NULL (ToString gives "") sets iRoutingId to 0 rather than keeping
                            // the caller's value; the next line does the same for ROUTING_SUB_ID.
                            Int32.TryParse(DsRouting.Tables[0].Rows[0]["ROUTING_ID"].ToString(), out iRoutingId);
                            Int32.TryParse(DsRouting.Tables[0].Rows[0]["ROUTING_SUB_ID"].ToString(), out iRoutingSubId);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // throw; rethrows with the original stack trace, so callers see the GetData or
                // parsing exception itself.
                throw;
            }

            return iReturnValue;
        }

        /// <summary>
        /// This is the same lookup as the document-only overload, but the first branch matches runs
        /// of any object type given in sObjectType. The task fallback still goes through
        /// ALRARO_OBJECTS with the same id. A null sObjectType is sent as an empty string, which only
        /// matches runs whose OBJECT_TYPE is empty.
        /// </summary>
        public int Get_RoutingId_RoutingSubId(int iObjectId, string sObjectType, ref int iRoutingId, ref int iRoutingSubId, ref string rsErr)
        {
            string[] arrSQlQueries = new string[1];
            System.Text.StringBuilder query = null;
            DataSet DsRouting = null;
            int iReturnValue = -1;

            try
            {
                if (iObjectId > 0)
                {
                    query = new System.Text.StringBuilder();
                    query.Append(" *,IF EXISTS (SELECT 1 FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR ");
                    query.Append(" ON WR.RUN_ID=WFRH.RUN_ID WHERE WR.OBJECT_ID =" + iObjectId.ToString());
                    // sObjectType goes through CompileSQL and into an N'...' literal, and the
                    // SELECT below repeats the same filter as this EXISTS test.
                    query.Append(" AND WR.OBJECT_TYPE= N'" + oTools.CompileSQL(sObjectType ?? string.Empty) + "' AND WR.GUIDED_UNGUIDED=1 AND WFRH.STATUS=0)");
                    query.Append(" SELECT TOP 1 WFRH.ROUTING_ID,WFRH.ROUTING_SUB_ID ");
                    query.Append(" FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR");
                    query.Append(" ON WR.RUN_ID=WFRH.RUN_ID WHERE WR.OBJECT_ID =" + iObjectId.ToString());
                    query.Append(" AND WR.OBJECT_TYPE= N'" + oTools.CompileSQL(sObjectType ?? string.Empty) + "' AND WR.GUIDED_UNGUIDED=1 AND WFRH.STATUS=0");
                    query.Append(" ELSE IF EXISTS (SELECT 1 FROM ALRARO_OBJECTS WHERE OBJECT_ID =" + iObjectId.ToString() + " AND LINK_TYPE=0 AND OBJECT_TYPE=0)");
                    query.Append(" BEGIN");
                    query.Append(" SELECT TOP 1 WFRH.ROUTING_ID,WFRH.ROUTING_SUB_ID FROM WF_RUN_ROUTING_HISTORY WFRH INNER JOIN WF_RUN WR");
                    // Like the document overload, this branch has no OBJECT_TYPE=1 filter and
                    // keeps only the 'TSK' check.
                    query.Append(" ON WR.RUN_ID=WFRH.RUN_ID WHERE WR.OBJECT_ID IN");
                    query.Append(" (SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_ID =" + iObjectId.ToString());
                    query.Append(" AND LINK_TYPE=0 AND OBJECT_TYPE=0)");
                    query.Append(" AND WR.OBJECT_TYPE='TSK' AND WR.GUIDED_UNGUIDED=1 AND WFRH.STATUS=0");
                    query.Append(" END");

                    arrSQlQueries[0] = query.ToString();
                    // As in the document overload, the GetData code is returned as is, and the ref
                    // outputs change only when the chosen branch returned a row.
                    iReturnValue = oTools.GetData(oTools.Native, arrSQlQueries, ref DsRouting, ref rsErr);

                    if (iReturnValue == (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                    {
                        if (DsRouting != null && DsRouting.Tables.Count > 0 && DsRouting.Tables[0].Rows.Count > 0)
                        {
                            // A NULL ROUTING_ID or ROUTING_SUB_ID parses as 0 and overwrites the
                            // caller's value.
                            Int32.TryParse(DsRouting.Tables[0].Rows[0]["ROUTING_ID"].ToString(), out iRoutingId);
                            Int32.TryParse(DsRouting.Tables[0].Rows[0]["ROUTING_SUB_ID"].ToString(), out iRoutingSubId);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return iReturnValue;
        }

        #endregion NEW CODE RELATED TO BROADCASTING

        #region NEW PDF CONVERSION CODE FOR DOC VIEWER

        /// <summary>
        /// Queues one PDF conversion request per usable row of odsDocmtQueue.Tables[0] and returns
        /// a ReturnCode_Nucleus value. iQueType picks the path: GenerationRequest rows are checked
        /// against existing requests and may prompt the user, and Reports rows add their report
        /// view name and type. Every type writes iObjectID as QUE_OBJECT_ID. Rows left out are
        /// marked in ERROR_FLAG (1 cancelled, 4 already completed), and errors reach the caller
        /// through rsErr.
        /// </summary>
        public int RaisePDFRequest(ref System.Data.DataSet odsDocmtQueue, ref System.Data.DataSet oDsErr, int iQueType, int iObjectID, ref string rsErr)
        {
            int iRetVal = -1;
            // The FileManager is only used when the user's publishing server lookup returns
            // NOT_FOUND.
            FileManager.FileManager oFileMgr = new FileManager.FileManager(ref oTools);
            string sErrDescription = string.Empty;
            int iFileId = -1;
            int iDocRevNo = -1;
            int iVersionNo = -1;
            int iDocumentID = -1;
            Boolean bIsDocExists = false;
            Boolean bIsDocQueued = false;
            string sDocumentPath = string.Empty;
            int iQueueId = -1;

            DataSet dsPDFPublishScrvers = new DataSet();
            DataSet DsDocPathDetails = new DataSet();
            DataSet dsDocOutputPath = new DataSet();
            DataSet dsWatermarkProperties = new DataSet();
            DataSet DsActivePublishServers = new DataSet();

            AutoVue.frmJview jviewer = new AutoVue.frmJview("sUrl", ref oTools);
            Nucleus_GateWay.cDocument oDocument = null;
            Boolean bExist = false;
            string[] arrsSQLQueries = null;
            DataSet dsTempRequests = null;
            DataRow[] arrDrTempRequests = null;
            int i = 0;
            int iTest = -1;
            // Proceed starts empty and is set to "YES" only on the GenerationRequest path. Once
            // the user answers No it stays "NO", and every later row that has a New or Requeue
            // request is cancelled without another prompt.
            string Proceed = string.Empty;
            // iindex counts rows that reached the existing-request checks, so the prompt can only
            // appear for the first such row. Example: row A has no pending request and row B has a
            // New one. B is reached with iindex 2, no prompt shows, Proceed stays "YES" and B's
            // New request is set to DiscardProcess.
            int iindex = 1;
            // sbRemovequeues gathers DELETEs and sbRequestDlt gathers UPDATEs. Both run in one
            // batch just before the INSERTs, and only when there is at least one INSERT.
            StringBuilder sbRemovequeues = null;
            StringBuilder sbRequest = null;
            StringBuilder sbRequestDlt = null;

            try
            {

                // Adds any missing columns so the row reads below find every column they name; its
                // return code is not checked. A null or table-less DataSet comes back as an empty
                // DataSet, the check below fails, and indexing Tables[0] at the end throws into
                // the outer catch, which returns FAILURE.
                ValidatQueTableFields(ref odsDocmtQueue, ref sErrDescription);

                if (odsDocmtQueue != null && odsDocmtQueue.Tables.Count > 0 && odsDocmtQueue.Tables[0].Rows.Count > 0)
                {
                    WSecurity.Tools oWSecTools = new WSecurity.Tools(ref oTools);
                    arrsSQLQueries = new string[1];
                    dsTempRequests = new DataSet();

                    // The OBJECT_ID guard makes the query return no table when
                    // PDF_CONVERSION_REQUEST is absent, and then bExist stays false.
                    arrsSQLQueries[0] = "IF OBJECT_ID('PDF_CONVERSION_REQUEST') IS NOT NULL  SELECT * FROM PDF_CONVERSION_REQUEST ";

                    // A failed read only leaves bExist false, and its message stays in
                    // sErrDescription without being reported. With bExist false the
                    // existing-request checks are skipped and every unflagged row is queued.
                    if (oTools.GetData(oTools.Native, arrsSQLQueries, ref dsTempRequests, ref sErrDescription) == (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                    {
                        if (dsTempRequests != null && dsTempRequests.Tables.Count > 0 && dsTempRequests.Tables[0].Rows.Count > 0)
                            bExist = true;
                    }

                    // Only GenerationRequest rows get conflict checks and queue ids in this loop;
                    // other types get their ids in the loop further down.
                    if (iQueType == (int)Enumerators.PDFGenerationInstances.GenerationRequest)
                    {
                        Proceed = "YES";

                        foreach (DataRow dr in odsDocmtQueue.Tables[0].Rows)
                        {
                            // Rows the caller already flagged with 1 get no queue id here, and the
                            // insert loop skips them too.
                            if (dr["ERROR_FLAG"].ToString() == "1")
                            {
                                continue;
                            }

                            try
                            {
                                // oCsecurity is kept on the instance and built only on first use.
                                if (oCsecurity == null)
                                    oCsecurity = new WSecurity.CSecurity(ref oTools);

                                bSecurity = false;

                                if (bExist)
                                {
                                    iQueueId = -1;
                                    // IDOC_ID and DOC_REV_NO are pasted into the filter as
                                    // numbers. An empty value leaves the expression malformed,
                                    // Select throws, and the per-row catch below moves on to the
                                    // next row.
                                    DataRow[] drtemvalues = dsTempRequests.Tables[0].Select("(STATUS=" + (int)Enumerators.ConversionRequestStatus.InProcess + " OR STATUS=" + (int)Enumerators.ConversionRequestStatus.Failed + ") AND DOC_ID=" + dr["IDOC_ID"] + " AND DOC_REV_NO=" + dr["DOC_REV_NO"] + "");
                                    if (drtemvalues.Length > 0)
                                    {
                                        if (sbRemovequeues == null)
                                            sbRemovequeues = new StringBuilder();

                                        // Only the first match's QUEUE_ID is used, so one DELETE
                                        // is queued per document row even if several InProcess or
                                        // Failed requests exist for it.
                                        int.TryParse(drtemvalues[0]["QUEUE_ID"].ToString(), out iQueueId);

                                        // The DELETE repeats the status test, so a request whose
                                        // status has moved on by the time the batch runs is not
                                        // removed.
                                        sbRemovequeues.Append("DELETE FROM PDF_CONVERSION_REQUEST WHERE (STATUS=" + (int)Enumerators.ConversionRequestStatus.InProcess +
                                            " or STATUS=" + (int)Enumerators.ConversionRequestStatus.Failed+" ) AND QUEUE_ID=" + iQueueId + ";");
                                    }
                                    drtemvalues = null;

                                    drtemvalues = dsTempRequests.Tables[0].Select("(STATUS=" + (int)Enumerators.ConversionRequestStatus.completed +
                                        " ) AND DOC_ID=" + dr["IDOC_ID"] + " AND DOC_REV_NO=" + dr["DOC_REV_NO"] + "");
                                    if (drtemvalues.Length > 0)
                                    {
                                        // Flag 4 means a completed conversion already exists. The
                                        // row still gets a queue id below, but the insert loop
                                        // skips it, and the all-cancelled check only counts flag
                                        // 1.
                                        dr["ERROR_FLAG"] = 4;
                                    }

                                    drtemvalues = null;

                                    drtemvalues = dsTempRequests.Tables[0].Select("(STATUS=" + (int)Enumerators.ConversionRequestStatus.New + " OR STATUS=" + (int)Enumerators.ConversionRequestStatus.Requeue + " ) AND DOC_ID=" + dr["IDOC_ID"] + " AND DOC_REV_NO=" + dr["DOC_REV_NO"] + "");
                                    if (drtemvalues.Length > 0)
                                    {

                                        if (sbRequestDlt == null)
                                            sbRequestDlt = new StringBuilder();

                                        // The prompt text comes from message M_87. A Yes answer
                                        // leaves Proceed at "YES" and falls through to the discard
                                        // UPDATE.
                                        if (Proceed == "YES" && iindex == 1)
                                        {

                                            DialogResult result = MessageBox.Show(MsgManager.GetMessage("M_87"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

                                            if (result == DialogResult.No)
                                            {
                                                Proceed = "NO";

                                                // Flag 1 makes the insert loop skip this row, and
                                                // AcceptChanges commits the row edits before moving
                                                // on.
                                                dr["ERROR_FLAG"] = 1;
                                                dr["ERROR_DESC"] = "Request for this document is not raised(cancelled the new request)";
                                                odsDocmtQueue.Tables[0].AcceptChanges();
                                                continue;
                                            }
                                        }
                                        else if (Proceed == "NO")
                                        {
                                            // After one No, this branch cancels every later row
                                            // with a pending New or Requeue request the same way,
                                            // without prompting.
                                            Proceed = "NO";

                                            dr["ERROR_FLAG"] = 1;
                                            dr["ERROR_DESC"] = "Request for this document is not raised(cancelled the new request)";
                                            odsDocmtQueue.Tables[0].AcceptChanges();
                                            continue;
                                        }

                                        // The UPDATE sets only requests still at New status to
                                        // DiscardProcess for this document revision.
                                        sbRequestDlt.Append("UPDATE PDF_CONVERSION_REQUEST SET STATUS=" + (int)Enumerators.ConversionRequestStatus.DiscardProcess +
                                            " WHERE DOC_ID=" + dr["IDOC_ID"] + " AND DOC_REV_NO=" + dr["DOC_REV_NO"] +
                                            " and status=" + (int)Enumerators.ConversionRequestStatus.New + ";");
                                    }

                                    // Counts every row reaching the existing-request checks,
                                    // including rows without a pending request.
                                    iindex++;
                                }

                                dr["IS_MAIN"] = (int)NucleusEnumerators.BooleanValues.TRUE;

                                // On failure the row's QUEUE_ID keeps whatever the caller
                                // supplied. If that is empty, the insert loop cannot parse it and
                                // no request is written for the row.
                                if (oTools.GetNextID("NEXT_PDF_QUEUE_ID", NucleusEnumerators.TableCounter_PDF.PDF_COUNTERS.ToString(), ref iQueueId, ref sErrDescription) != (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                                {
                                    continue;
                                }

                                // The new id from the PDF counters replaces any QUEUE_ID the
                                // caller put in the row.
                                dr["QUEUE_ID"] = iQueueId;
                                dr["PARENT_ID"] = 0;  // this is the main queue so set parent id to zero
                                int iprocessQueID = iQueueId;
                                dr["QUE_OBJECT_TYPE"] = (int)Enumerators.ObjectType.DOC;  //set the que object to doc type

                                // These conversions throw on empty or non-numeric values. The
                                // per-row catch then moves on, with QUEUE_ID already set on the
                                // row.
                                iFileId = System.Convert.ToInt32(dr["FILE_ID"].ToString());
                                iDocRevNo = System.Convert.ToInt32(dr["DOC_REV_NO"].ToString());
                                iVersionNo = System.Convert.ToInt32(dr["VERSION_NO"].ToString());
                                iDocumentID = System.Convert.ToInt32(dr["IDOC_ID"].ToString());

                                bIsDocQueued = true;

                                DataSet dsTemp = new DataSet();

                                // A FAILURE here ends the whole call. No SQL has run yet, so
                                // nothing is deleted, updated or inserted for any row.
                                iRetVal = IsDocumentExists(iDocumentID, ref bIsDocExists, ref rsErr);
                                if (iRetVal == (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
                                {
                                    return iRetVal;
                                }
                                else
                                {
                                    // One missing document aborts the entire batch with message
                                    // M_9099, not just this row.
                                    if (!bIsDocExists)
                                    {
                                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_9099"), Convert.ToInt32(Enumerators.ErrorType.DOCMGT), true);
                                        iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                                        return iRetVal;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                    try
                    {

                        odsDocmtQueue.Tables[0].AcceptChanges();

                        // If every row is flagged 1, the call returns SUCCESS without touching the
                        // database, and any gathered DELETEs and UPDATEs are dropped. Rows flagged
                        // 4 are not counted here.
                        DataRow[] drTemp = odsDocmtQueue.Tables[0].Select("ERROR_FLAG = 1");

                        if (drTemp.Length == odsDocmtQueue.Tables[0].Rows.Count)
                        {
                            return (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                        }

                        // For other types every row, including flagged ones, gets IS_MAIN, a new
                        // queue id and PARENT_ID 0. QUE_OBJECT_TYPE is not set here, so the caller
                        // must supply a numeric value for the insert below.
                        if (iQueType != (int)Enumerators.PDFGenerationInstances.GenerationRequest)
                        {
                            foreach (DataRow dr in odsDocmtQueue.Tables[0].Rows)
                            {

                                dr["IS_MAIN"] = (int)NucleusEnumerators.BooleanValues.TRUE;

                                if (oTools.GetNextID("NEXT_PDF_QUEUE_ID", NucleusEnumerators.TableCounter_PDF.PDF_COUNTERS.ToString(), ref iQueueId, ref sErrDescription) != (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                                {
                                    continue;
                                }

                                dr["QUEUE_ID"] = iQueueId;
                                dr["PARENT_ID"] = 0;  // this is the main queue so set parent id to zero
                            }
                        }
                        int liActivePublishServers = -1;
                        int iServerID = -1;
                        string sServerURL = string.Empty;

                        // Asks for the logged-in user's publishing server, or else the least
                        // loaded one on the logon server. The lookup returns SUCCESS, NOT_FOUND,
                        // or -1 after an exception.
                        iRetVal = GetUserPublishingURL(oTools.LogOnServerID, ref sServerURL, ref liActivePublishServers, ref iServerID, ref sErrDescription);

                        if (iRetVal == (int)NucleusEnumerators.ReturnCode_Nucleus.NOT_FOUND)
                        {
                            int defaultPubServer = -1;
                            // Reached only on NOT_FOUND. FileManager lists publishing servers for
                            // the queued files and fills defaultPubServer, which the retry below
                            // passes as the server id to search.
                            iRetVal = oFileMgr.GetFileAvilablePDFServers(odsDocmtQueue, ref dsPDFPublishScrvers, ref defaultPubServer, ref rsErr);

                            // Negative codes from FileManager are returned as they are.
                            if (iRetVal < (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                            {
                                return iRetVal;
                            }

                            // An empty server list ends the call with NOT_FOUND and message
                            // M_5980.
                            if (dsPDFPublishScrvers == null || !(dsPDFPublishScrvers.Tables.Count > 0) || !(dsPDFPublishScrvers.Tables[0].Rows.Count > 0))
                            {
                                rsErr = MsgManager.GetMessage("M_5980");
                                iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.NOT_FOUND;
                                return iRetVal;
                            }

                            // A retry that fails (-1) ends the call like the first lookup. A
                            // NOT_FOUND retry still leaves sServerURL and liActivePublishServers at
                            // their empty or -1 values.
                            if (GetUserPublishingURL(defaultPubServer, ref sServerURL, ref liActivePublishServers, ref iServerID, ref sErrDescription) == (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
                            {
                                rsErr = sErrDescription;
                                iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                                return iRetVal;
                            }
                        }
                        else if (iRetVal != (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            // Any other code, such as -1 after an exception in the lookup, ends
                            // the call as FAILURE with the lookup's message.
                            rsErr = sErrDescription;
                            iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                            return iRetVal;
                        }

                        odsDocmtQueue.Tables[0].AcceptChanges();

                        arrsSQLQueries = new string[1];
                        arrsSQLQueries[0] = string.Empty;

                        string[] arrsSQLServerQueries = new string[1];
                        StringBuilder sbSQLserverQuery = new StringBuilder();

                        string[] arrSparams = null;

                        int iProcessQueId = -1;

                            if (oTools.ServerURL == sServerURL)
                            sServerURL = "WRENCH_SERVICE";
                        else
                            sServerURL = string.Empty;

                        
                        // One process-queue id is drawn for the whole call, so every request
                        // inserted by it shares the same PROCESS_QUEUE value.
                        if (oTools.GetNextID("NEXT_PROCESS_QUEUE", NucleusEnumerators.TableCounter_PDF.PDF_COUNTERS.ToString(), ref iProcessQueId, ref sErrDescription) != (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {

                        }

                        // These four values go to ExecuteSQL with both batches. For Reports rows,
                        // entries 2 and 3 are overwritten per row, so ExecuteSQL receives the last
                        // report row's view name and type.
                        arrSparams = new string[4];
                        arrSparams[0] = iProcessQueId.ToString();
                        arrSparams[1] = liActivePublishServers.ToString();
                        arrSparams[2] = "A";
                        arrSparams[3] = "0";

                        int iReportType = -1;
                        int iParentID = -1;
                        int iErr = 0;
                        // iVersionNo is not reset here. For types other than GenerationRequest it
                        // is still -1 from its declaration, and that value goes into DOC_VER_NO.
                        iQueueId = -1;
                        iFileId = -1;
                        iDocRevNo = -1;
                        string sbResourceName = string.Empty;
                        string SerVerDtTm = string.Empty;

                        // Every row gets the same CREATED_ON, read once from the server. An empty
                        // result throws M_6009 into the catch below, which logs it and returns
                        // FAILURE.
                        SerVerDtTm = GetServerDate();

                        if (SerVerDtTm == string.Empty)
                        {
                            sErrDescription = MsgManager.GetMessage("M_6009");
                            throw new Exception(sErrDescription);
                        }

                        // Builds the INSERT batch in memory; nothing is executed until every row
                        // has been visited.
                        foreach (DataRow dr in odsDocmtQueue.Tables[0].Rows)
                        {
                            try
                            {
                                iErr = 0;

                                // A value that does not parse leaves iErr at 0, so the row is
                                // queued. Rows flagged 1 (cancelled or caller-flagged) and 4
                                // (already completed) are skipped.
                                int.TryParse(dr["ERROR_FLAG"].ToString(), out iErr);
                                if (iErr == 1 || iErr == 4)
                                {
                                    continue;
                                }
                            }
                            catch { }
                            // A row with no numeric QUEUE_ID, for example after a failed
                            // GetNextID, is skipped without any flag or message.
                            if (!int.TryParse(dr["QUEUE_ID"].ToString(), out iQueueId))
                            {
                                continue;
                            }

                            // TryParse writes 0 when PARENT_ID is empty, so the value never
                            // carries over from the previous row.
                            int.TryParse(dr["PARENT_ID"].ToString(), out iParentID);

                            // Only Reports rows fill iReportType and sbResourceName. Other types
                            // insert REPORT_TYPE -1 and an empty REPORT_VIEW_NAME.
                            if (iQueType == (int)Enumerators.PDFGenerationInstances.Reports)
                            {
                                // An empty REPORT_TYPE parses as 0.
                                int.TryParse(dr["REPORT_TYPE"].ToString(), out iReportType);
                                arrSparams[2] = dr["REPORT_VIEW_NAME"].ToString();
                                arrSparams[3] = iReportType.ToString();
                                sbResourceName = dr["REPORT_VIEW_NAME"].ToString();
                            }

                            if (iQueType == (int)Enumerators.PDFGenerationInstances.GenerationRequest)
                            {
                                int.TryParse(dr["VERSION_NO"].ToString(), out iVersionNo);
                            }
                            int.TryParse(dr["DOC_REV_NO"].ToString(), out iDocRevNo);

                            // Each row adds one INSERT ending in ';', and all of them are sent
                            // together as one statement string.
                            sbSQLserverQuery.Append("INSERT INTO PDF_CONVERSION_REQUEST(QUEUE_ID,PROCESS_QUEUE,FILE_ID,IS_MAIN,LOGIN_NAME,");
                            sbSQLserverQuery.Append("STATUS,CREATED_BY,CREATED_ON,ORIGINAL_FILENAME,PUBLISH_SERV_ID,DOC_ID,DOC_REV_NO,DOC_VER_NO,");
                            sbSQLserverQuery.Append("QUE_OBJECT_TYPE,QUE_OBJECT_ID,PARENT_ID,REPORT_TYPE,REPORT_VIEW_NAME) ");

                            sbSQLserverQuery.Append("VALUES(");
                            sbSQLserverQuery.Append(iQueueId + ",");
                            sbSQLserverQuery.Append(iProcessQueId + ",");
                            // FILE_ID and IS_MAIN go in unquoted after CompileSQL, so they must
                            // hold numeric text.
                            sbSQLserverQuery.Append(oTools.CompileSQL(dr["FILE_ID"].ToString().Trim()) + ",");
                            sbSQLserverQuery.Append(oTools.CompileSQL(dr["IS_MAIN"].ToString().Trim()) + ", N'");
                            sbSQLserverQuery.Append(oTools.CompileSQL(oTools.LoginName.ToString().Trim()) + "',");
                            // New requests start at New status, which is one of the statuses the
                            // GenerationRequest checks above look for when deciding to prompt.
                            sbSQLserverQuery.Append((int)Enumerators.ConversionRequestStatus.New + ", N'");
                            sbSQLserverQuery.Append(oTools.CompileSQL(oTools.LoginName.ToString().Trim()) + "', N'");
                            sbSQLserverQuery.Append(oTools.CompileSQL(SerVerDtTm.ToString().Trim()) + "', N'");
                            sbSQLserverQuery.Append(oTools.CompileSQL(dr["ORIGINAL_F_NAME"].ToString().Trim()) + "',");
                            sbSQLserverQuery.Append(liActivePublishServers + ",");
                            // A non-numeric IDOC_ID throws here, before any batch runs, and the
                            // catch below fails the whole call.
                            sbSQLserverQuery.Append(System.Convert.ToInt32(dr["IDOC_ID"].ToString()) + ",");

                            sbSQLserverQuery.Append(iDocRevNo + ",");
                            sbSQLserverQuery.Append(iVersionNo + ",");
                            sbSQLserverQuery.Append(System.Convert.ToInt32(dr["QUE_OBJECT_TYPE"].ToString()) + ",");
                            // iObjectID is the same for every row of the call.
                            sbSQLserverQuery.Append(iObjectID);
                            sbSQLserverQuery.Append(",");
                            sbSQLserverQuery.Append(iParentID);
                            sbSQLserverQuery.Append(",");
                            
                            sbSQLserverQuery.Append(iReportType);
                            sbSQLserverQuery.Append(", N'");

                            sbSQLserverQuery.Append(oTools.CompileSQL(sbResourceName));

                            sbSQLserverQuery.Append("'");
                            sbSQLserverQuery.Append(");");
                        }
                        // The cleanup batch runs only when at least one INSERT was built, so a
                        // call whose rows were all skipped leaves earlier requests untouched.
                        if (sbSQLserverQuery.Length > 0)
                        {
                            try
                            {
                                arrsSQLQueries[0] = string.Empty;

                                if (sbRemovequeues != null && sbRemovequeues.Length > 0)
                                {
                                    arrsSQLQueries[0] = sbRemovequeues.ToString();
                                }

                                if (sbRequestDlt != null && sbRequestDlt.Length > 0)
                                {
                                    // DELETEs come first and the discard UPDATEs follow in the
                                    // same statement string.
                                    arrsSQLQueries[0] = arrsSQLQueries[0] + sbRequestDlt.ToString();
                                }
                                if (arrsSQLQueries[0].Length > 0)
                                {

                                    // The cleanup result is kept in iTest but not checked, and any
                                    // exception is swallowed. The INSERT batch below runs whatever
                                    // happened here.
                                    iTest = oTools.ExecuteSQL(oTools.Native, arrsSQLQueries, ref arrSparams, ref sErrDescription);
                                }
                            }
                            catch { }
                            arrsSQLQueries[0] = string.Empty;

                            // Replaces the cleanup text so the inserts run as a separate
                            // ExecuteSQL call with the same parameters.
                            arrsSQLQueries[0] = sbSQLserverQuery.ToString();

                            if (oTools.ExecuteSQL(oTools.Native, arrsSQLQueries, ref arrSparams, ref sErrDescription) != (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                            {
                                // rsErr receives the ExecuteSQL message only when one was given.
                                if (sErrDescription.Length <= 0)
                                    sErrDescription = MsgManager.GetMessage("M_5919");
                                else
                                    rsErr = sErrDescription;

                                iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                            }
                            else
                            {
                                iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from anywhere after the first loop land here, including the
                        // server-date check and number conversions. They are logged under
                        // ViewDocuments and return FAILURE.
                        iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                        rsErr = ex.Message;
                        try
                        {
                            oTools.ErrorLog(ex.ToString(), ex.Message, "ViewDocuments", "DocumentTools", "" + (Shared.CommonUtilities.GetDescription(Enumerators.ObjectType.DOCUMENTS)) + "");
                        }
                        catch
                        { }
                        return iRetVal;
                    }
                    finally
                    {
                        DsActivePublishServers = null;
                        DsDocPathDetails = null;
                        dsDocOutputPath = null;
                        dsWatermarkProperties = null;
                        dsPDFPublishScrvers = null;
                        jviewer = null;
                        sbRemovequeues = null;
                        oDocument = null;
                        oWSecTools = null;
                    }
                    // Returns SUCCESS when the INSERT batch succeeded. When no INSERT was built,
                    // it returns the code left by the publishing-server lookups.
                    return iRetVal;
                }

                // Reached only when the queue check above failed. For a table with no rows,
                // iRetVal is still -1 here.
                odsDocmtQueue.Tables[0].AcceptChanges();
            }
            catch (Exception ex)
            {
                // Exceptions outside the inner try, such as from the initial read of
                // PDF_CONVERSION_REQUEST, end here without being logged.
                rsErr = ex.Message;
                iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                return iRetVal;
            }

            return iRetVal;
        }

        /// <summary>
        /// Gets the publishing server of the logged-in user, or else the least busy publishing server of the given server
        /// </summary>
        private int GetUserPublishingURL(int iLoginServerID, ref string sPubURL, ref int iPubServerID, ref int iServerID, ref string sErr)
        {
            string[] arrsSQLQueries = null;
            DataSet dsResult = null;

            int iRetVal = -1;

            try
            {
                #region "SQL Query - To get User personal Publishing URL"

                arrsSQLQueries = new string[1];
                dsResult = new DataSet();
                // The batch returns four result sets: the user's own publishing server, a load
                // figure per publishing server of iLoginServerID, that server's publishing
                // servers, and all non-deleted publishing servers.
                arrsSQLQueries[0] = "*,SELECT PUBLISH_SERVER_URL,SERVER_ID,PM.PUBLISH_SERV_ID FROM PUBLISH_MST PM INNER JOIN USER_PERSONAL_SETTINGS UPS ";
                arrsSQLQueries[0] += " ON  PM.PUBLISH_SERV_ID= UPS.PUBLISH_SERV_ID WHERE UPS.LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName ?? string.Empty) + "' AND PM.IS_DELETED=0";

                // COUNT is 1 for a server with no STATUS 0 requests, because the LEFT JOIN gives
                // one null row (0 + 1). It is 1 + n for n such requests, so 3 pending gives 4, and
                // the smallest value marks the least loaded server.
                arrsSQLQueries[0] += "; SELECT CASE WHEN PCR.PUBLISH_SERV_ID IS NULL THEN 0 ELSE 1 END + COUNT(ISNULL(PM.PUBLISH_SERV_ID,0))COUNT,PM.PUBLISH_SERV_ID FROM PUBLISH_MST PM ";
                arrsSQLQueries[0] += " LEFT JOIN PDF_CONVERSION_REQUEST PCR ON PCR.PUBLISH_SERV_ID=PM.PUBLISH_SERV_ID AND STATUS=0";
                arrsSQLQueries[0] += " WHERE PM.PUBLISH_SERV_ID IN(SELECT PUBLISH_SERV_ID FROM PUBLISH_MST WHERE IS_DELETED=0 AND SERVER_ID=" + iLoginServerID + ")";
                arrsSQLQueries[0] += " GROUP BY PM.PUBLISH_SERV_ID,PCR.PUBLISH_SERV_ID ";

                arrsSQLQueries[0] += "; SELECT * FROM PUBLISH_MST WHERE IS_DELETED=0 AND SERVER_ID=" + iLoginServerID;

                arrsSQLQueries[0] += "; SELECT * FROM PUBLISH_MST WHERE IS_DELETED=0 ";

                // The GetData code is not checked; the branches below rely only on what dsResult
                // holds.
                oTools.GetData(oTools.Native, arrsSQLQueries, ref dsResult, ref sErr);
               
                #endregion

                // A personal server with a non-null URL wins over everything else.
                if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0
                        && dsResult.Tables[0].Rows[0]["PUBLISH_SERVER_URL"] != System.DBNull.Value)
                {
                    sPubURL = dsResult.Tables[0].Rows[0]["PUBLISH_SERVER_URL"].ToString();
                    int.TryParse(dsResult.Tables[0].Rows[0]["SERVER_ID"].ToString(), out iServerID);
                    int.TryParse(dsResult.Tables[0].Rows[0]["PUBLISH_SERV_ID"].ToString(), out iPubServerID);
                    iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                }
                else if (dsResult != null && dsResult.Tables.Count > 3 && dsResult.Tables[2].Rows.Count > 0)
                {
                    if (dsResult.Tables[1].Rows.Count > 0)
                    {
                        // MIN(COUNT) in a Select filter is computed over the whole table, so this
                        // keeps the least loaded servers and the first of any tie is used. For
                        // example, counts 4, 1, 1 give two matches, and the first in table order
                        // is taken.
                        DataRow[] dr = dsResult.Tables[1].Select("COUNT = MIN(COUNT)");
                        if (dr.Length > 0)
                        {
                            // The URL and ids come from the all-servers table. When no row
                            // matches, the method returns -1 with the outputs unchanged.
                            DataRow[] drTemp = dsResult.Tables[3].Select("PUBLISH_SERV_ID=" + dr[0]["PUBLISH_SERV_ID"] + "");
                            if (drTemp.Length > 0)
                            {
                                sPubURL = drTemp[0]["PUBLISH_SERVER_URL"].ToString();
                                int.TryParse(drTemp[0]["SERVER_ID"].ToString(), out iServerID);
                                int.TryParse(drTemp[0]["PUBLISH_SERV_ID"].ToString(), out iPubServerID);
                                iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                            }
                        }
                    }
                    else
                    {
                        // With no load figures, the first publishing server of iLoginServerID is
                        // used, then the first server overall, then the second server overall,
                        // each only when its URL is not null.
                        if (dsResult.Tables[2].Rows.Count > 0 && dsResult.Tables[2].Rows[0]["PUBLISH_SERVER_URL"] != System.DBNull.Value)
                        {
                            sPubURL = dsResult.Tables[2].Rows[0]["PUBLISH_SERVER_URL"].ToString();
                            int.TryParse(dsResult.Tables[2].Rows[0]["SERVER_ID"].ToString(), out iServerID);
                            int.TryParse(dsResult.Tables[2].Rows[0]["PUBLISH_SERV_ID"].ToString(), out iPubServerID);
                            iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                        }
                        else if (dsResult.Tables[3].Rows.Count > 0 && dsResult.Tables[3].Rows[0]["PUBLISH_SERVER_URL"] != System.DBNull.Value)
                        {
                            sPubURL = dsResult.Tables[3].Rows[0]["PUBLISH_SERVER_URL"].ToString();
                            int.TryParse(dsResult.Tables[3].Rows[0]["SERVER_ID"].ToString(), out iServerID);
                            int.TryParse(dsResult.Tables[3].Rows[0]["PUBLISH_SERV_ID"].ToString(), out iPubServerID);
                            iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                        }
                        else if (dsResult.Tables[3].Rows.Count > 1 && dsResult.Tables[3].Rows[1]["PUBLISH_SERVER_URL"] != System.DBNull.Value)
                        {
                            sPubURL = dsResult.Tables[3].Rows[1]["PUBLISH_SERVER_URL"].ToString();
                            int.TryParse(dsResult.Tables[3].Rows[1]["SERVER_ID"].ToString(), out iServerID);
                            int.TryParse(dsResult.Tables[3].Rows[1]["PUBLISH_SERV_ID"].ToString(), out iPubServerID);
                            iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                        }
                    }
                }
                else
                {
                    // Also reached when the batch returned fewer than four tables and there is no
                    // personal server.
                    iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.NOT_FOUND;
                }
            }
            catch (Exception ex)
            {
                // An exception leaves the return at -1, which RaisePDFRequest treats as FAILURE.
                sErr = ex.Message;
            }
            finally
            {
                arrsSQLQueries = null;
                dsResult = null;
            }
            return iRetVal;
        }

        /// <summary>
        /// Makes sure the first table of oDsQue has every column RaisePDFRequest reads or writes,
        /// adding missing ones with the types shown. Existing columns are left as they are,
        /// whatever their type. Returns SUCCESS, or -1 with sErr set after an exception.
        /// </summary>
        private int ValidatQueTableFields(ref System.Data.DataSet oDsQue, ref string sErr)
        {
            int iRetVal = -1;
            try
            {
                // A null or table-less DataSet is replaced by a new empty one through the ref
                // parameter. It still has no table, so no columns are added.
                if (oDsQue == null || !(oDsQue.Tables.Count > 0))
                {
                    oDsQue = new System.Data.DataSet();
                }

                if (oDsQue != null && oDsQue.Tables.Count > 0)
                {
                    if (!oDsQue.Tables[0].Columns.Contains("QUEUE_ID")) oDsQue.Tables[0].Columns.Add("QUEUE_ID", typeof(int));      //Declring queue_id now alone for creating unique id by own
                    if (!oDsQue.Tables[0].Columns.Contains("FILE_ID")) oDsQue.Tables[0].Columns.Add("FILE_ID", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("DOC_FILE_PATH")) oDsQue.Tables[0].Columns.Add("DOC_FILE_PATH", typeof(string));
                    if (!oDsQue.Tables[0].Columns.Contains("IS_MAIN")) oDsQue.Tables[0].Columns.Add("IS_MAIN", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("OUTPUT_PDF_PATH")) oDsQue.Tables[0].Columns.Add("OUTPUT_PDF_PATH", typeof(string));
                    if (!oDsQue.Tables[0].Columns.Contains("PUBLISH_SERV_ID")) oDsQue.Tables[0].Columns.Add("PUBLISH_SERV_ID", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("PUBLISH_SERVER_URL")) oDsQue.Tables[0].Columns.Add("PUBLISH_SERVER_URL", typeof(string));
                    if (!oDsQue.Tables[0].Columns.Contains("LOGIN_NAME")) oDsQue.Tables[0].Columns.Add("LOGIN_NAME", typeof(string));
                    if (!oDsQue.Tables[0].Columns.Contains("STATUS")) oDsQue.Tables[0].Columns.Add("STATUS", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("ORIGINAL_F_NAME")) oDsQue.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                    if (!oDsQue.Tables[0].Columns.Contains("IDOC_ID")) oDsQue.Tables[0].Columns.Add("IDOC_ID", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("DOC_REV_NO")) oDsQue.Tables[0].Columns.Add("DOC_REV_NO", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("ERROR_FLAG")) oDsQue.Tables[0].Columns.Add("ERROR_FLAG", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("QUE_OBJECT_TYPE")) oDsQue.Tables[0].Columns.Add("QUE_OBJECT_TYPE", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("ERROR_DESC")) oDsQue.Tables[0].Columns.Add("ERROR_DESC", typeof(string));
                    if (!oDsQue.Tables[0].Columns.Contains("REPORT_VIEW_NAME")) oDsQue.Tables[0].Columns.Add("REPORT_VIEW_NAME", typeof(string));
                    if (!oDsQue.Tables[0].Columns.Contains("REPORT_TYPE")) oDsQue.Tables[0].Columns.Add("REPORT_TYPE", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("PARENT_ID")) oDsQue.Tables[0].Columns.Add("PARENT_ID", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("PROCESS_QUEUE")) oDsQue.Tables[0].Columns.Add("PROCESS_QUEUE", typeof(int));
                    if (!oDsQue.Tables[0].Columns.Contains("DOC_VER_NO")) oDsQue.Tables[0].Columns.Add("DOC_VER_NO", typeof(int));

                    // Added columns start as DBNull in rows that already existed.
                    oDsQue.Tables[0].AcceptChanges();
                }

                iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }
            return iRetVal;
        }

        #endregion NEW PDF CONVERSION CODE FOR DOC VIEWER



        public int ConvertReportToPDF(int iFileID, int iReportId, ref string sErr)
        {
            int iRetVal = -1;
            int function = -1;
            // A separate DocumentTools built on the same oTools runs the instance check.
            DocumentTools GenerationValidaiton = null;

            Nucleus_GateWay.cDocument oDocument = new Nucleus_GateWay.cDocument(ref oTools);

            try
            {
                if (GenerationValidaiton == null)
                    GenerationValidaiton = new DocumentTools(ref oTools);

                // The request is made only when CheckPDFConversionInstance returns a positive
                // value; its messages go into sErr.
                if (GenerationValidaiton.CheckPDFConversionInstance((Enumerators.PDFGenerationInstances)(-4), ref sErr) > 0)
                {
                    // iRetVal is still -1 when passed as the first argument, and the result is
                    // SUCCESS only when CreatePDFRequest reports SUCCESS.
                    if (oDocument.CreatePDFRequest(iRetVal, iReportId, 13, 0, 1, ref sErr) == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                    {
                        function = (int)NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller sees -1.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }

            return function;
        }

    }
}

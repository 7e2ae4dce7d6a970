/*
 * Collects documents that the logged-in user may put on a release, final release, add or create
 * transmittal, including documents reached through workflow tasks. It rejects those that break the
 * rules and opens the transmittal form with the rest. AddWSDocsToTransmittal is the entry point:
 * it checks create permission, gives each rejected row an ERROR text, copies those rows into the
 * shared oDsHelp DataSet for the details dialog, and removes them from the caller's table.
 * GetDocQueueDetails and GetTaskQueueDetails read the user's pending TRANS_QUEUE entries for
 * documents and for tasks. RemoveNonFinalStageDocs and RemoveNonFinalStageTasks drop rows that
 * have no final-release queue entry. Every query built here runs through oTools.GetData, and most
 * id lists are first normalized by ToIdList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Holds one Shared.Tools instance plus state shared between calls: the security helper, the
    /// last permission result, the dialog outcome flag and the DataSets of rejected rows and task
    /// details. oDsHelp lives on the instance and is not cleared when AddWSDocsToTransmittal
    /// starts, so rows merged in one call stay in it until the per-document workflow loop replaces
    /// it.
    /// </summary>
    public class TransmittalTools
    {
        /// <summary>
        /// Shared tools object that supplies the connection handle (Native), the login name,
        /// messages, number conversion, the show-form helper oIShowObj and error logging; every
        /// method here depends on it.
        /// </summary>
        Shared.Tools oTools;
        /// <summary>
        /// Created on the first AddWSDocsToTransmittal call and reused by later calls on the same
        /// instance.
        /// </summary>
        WSecurity.CSecurity oCsecurity = null;
        /// <summary>
        /// Result of the most recent CREATE check on WS_LISTING; it is set to false just before
        /// each check.
        /// </summary>
        bool bSecurity = false;
        /// <summary>
        /// Outcome of the details dialogs: true lets the transmittal form open, false means the
        /// user declined. Every AddWSDocsToTransmittal call sets it back to true at the start.
        /// </summary>
        bool blnChange = true;
        /// <summary>
        /// Rows rejected by the filters, each carrying its ERROR text; it is handed to
        /// frmMessageDetails as oDsValues so the user can see why a document was left out.
        /// </summary>
        DataSet oDsHelp = new DataSet();
        /// <summary>
        /// Tasks found for the documents' workflow group ids in AddWSDocsToTransmittal;
        /// GetTaskQueueDetails reads their TASK_ID and ORDER_ID columns.
        /// </summary>
        DataSet oDsTaskDocDetails = new DataSet();
        System.Data.DataTable oDtTaskDetails = new System.Data.DataTable();

        /// <summary>
        /// Keeps the caller's Shared.Tools reference, and every helper object built inside the
        /// methods receives that same instance.
        /// </summary>
        public TransmittalTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Rewrites a comma-separated id string so that each element is a plain invariant-culture
        /// integer: " 12, 007,-3" becomes "12,7,-3". A null or empty input comes back unchanged. An
        /// element that is not an integer, such as the empty middle of "12,,5" or "abc", makes
        /// long.Parse throw FormatException, and a value outside the long range throws
        /// OverflowException. Each caller makes this call inside its try block, so these exceptions
        /// reach that method's catch.
        /// </summary>
        private static string ToIdList(string sIds)
        {
            if (string.IsNullOrEmpty(sIds))
                return sIds;
            return string.Join(",", sIds.Split(',').Select(s => long.Parse(s.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Fills oDsDocQueueDetails with two result sets for the documents listed in oDsDocDetails.
        /// The first holds the user's open queue entries of type iQueueType. The second holds the
        /// released transmittals of queued documents of the same order. Only the first input row's
        /// ORDER_ID is read, so the input is expected to hold documents of one order. Failures are
        /// not returned: they are shown in a message box and logged, and the caller gets whatever
        /// the DataSet holds at that point.
        /// </summary>
        public void GetDocQueueDetails(DataSet oDsDocDetails, int iQueueType, ref DataSet oDsDocQueueDetails)
        {
            string[] strQueDetails = new string[2];
            string strSQL = string.Empty;
            int iRetVal = -1;
            int iOrderID = -1;
            // The ref argument is replaced before anything else, so the caller always receives a
            // fresh DataSet; with no input rows it stays empty with no tables.
            oDsDocQueueDetails = new DataSet();
            string lsLinkField = string.Empty;
            string strDocIds = string.Empty;

            // DocumentTools helper used after the query to add revision values to the result.
            Utilities.DocumentTools oTransmittalTools = new Utilities.DocumentTools(ref oTools);
            try
            {
                // Null, table-less or empty input skips every query.
                if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                {
                    // Builds the IN list from IDOC_ID; rows 15 and 22 give "15,22".
                    foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                    {
                        if (strDocIds == string.Empty)
                            strDocIds = dr["IDOC_ID"].ToString();
                        else
                            strDocIds = strDocIds + "," + dr["IDOC_ID"].ToString();
                    }
                    // Normalised before it goes into both the IN clause and the error path; a
                    // non-numeric IDOC_ID throws here and ends in the catch below.
                    strDocIds = ToIdList(strDocIds);
                    // A null ORDER_ID prints as an empty string, so TryParse fails and leaves 0;
                    // an ORDER_ID of 0 gives the same result, and both become -2 in the next step.
                    Int32.TryParse(oDsDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString(),out iOrderID);
                    if(iOrderID==0)
                    {
                        // -2 is the same value that the second query's ISNULL(WS.ORDER_ID,-2)
                        // default tests for; the queries then filter on DOC_INFO.ORDER_ID = -2.
                        iOrderID = -2;
                    }
                    //To fetch along with the rev no value

                    strQueDetails[0] = "*, SELECT DOC_INFO.DOC_NO AS DOC_NO,DOC_INFO.INT_APPR_STATUS_CODE AS INTERNAL_STATUS_CODE,DOC_INFO.EXPECTED_RCPT_DATE  AS EXPECTED_RCPT_DATE,DOC_INFO.INT_REV_NO AS REVISION_NO,isnull(DOC_INFO.USER_REV_NO_STATUS,0)as IS_LCS_USER_REV_NO_OVERRIDEN ,DOC_INFO.OVERRIDEN_BY, DOC_INFO.DOC_DESCRIPTION AS DOC_DESCRIPTION,DOC_INFO.SHEET_NO AS SHEET_NO,DOC_INFO.SHEET_SIZE AS SHEET_SIZE,DOC_INFO.NO_OF_SHEETS AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC,DOC_INFO.APR_REQ_CODE,DOC_INFO.VERSION_NO,DOC_INFO.REV_NO_VALUE, isnull(DOC_INFO.USER_REV_NO_VALUE,DOC_INFO.REV_NO_VALUE) as USER_REV_NO_VALUE, " +
                    "TRANS_QUEUE.QUEUE_ID AS QUEUE_ID, DOC_INFO.EXT_AGENCY_TRN_NO AS EXT_AGENCY_TRN_NO,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE AS EXT_AGENCY_TRN_RCPT_DATE,DOC_INFO.IDOC_ID as IDOC_ID, 0 AS SELECTED,DOC_INFO.VENDOR_DOC_NO AS VENDOR_DOC_NO,DOC_INFO.USER_REV_NO_INDEX,DOC_INFO.USER_REV_SERIES_ID ,DOC_INFO.CLIENT_DOC_NO AS CLIENT_DOC_NO, FI.ORIGINAL_F_NAME, GENEALOGY.GENEALOGY_STRING, DOC_INFO.FILE_ID, " +
                    "UPPER(CASE ISNULL(FI.COUT_BY,'') WHEN '' THEN (CASE ISNULL(FI.FILE_TYPE,'') WHEN '' THEN '.UNKNOWN' ELSE FI.FILE_TYPE END) ELSE '.CHECKOUTICON' END) AS FILE_ICONS, " +
                    "'' AS P_TRANS_REF_NO,'' AS P_RELEASED_ON " +
                    " FROM DOC_INFO INNER JOIN FILE_INDEX FI " +
                    " ON FI.FILE_ID = DOC_INFO.FILE_ID INNER JOIN " +
                    "(SELECT " +
                    "  T3.* FROM (SELECT T1.*, T2.ROUTING_SUB_ID ROUTING_SUB_IDS, " +
                    "SENT_TO " +
                    " FROM TRANS_QUEUE T1 INNER JOIN (SELECT RUN_ID,ROUTING_ID,ROUTING_SUB_ID, " +
                    "SENT_TO " +
                    " " +
                    "  FROM   WF_RUN_ROUTING_HISTORY R1 WHERE  STATUS = 0  AND SENT_TO = " + " N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                    " AND EXISTS (SELECT QUEUE_ID FROM TRANS_QUEUE R2 WHERE " +
                    " R1.RUN_ID = R2.RUN_ID " +
                    " AND R1.ROUTING_ID = R2.NEXT_ROUTING_ID AND R1.ROUTING_SUB_ID >= R2.NEXT_ROUTING_SUB_ID " +
                    " AND R1.ROUTING_SUB_ID < R2.NEXT_ROUTING_SUB_ID + R2.NEXT_STAGE_USER_COUNT AND STATUS = 0 " +
                    " AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + " )) T2 " +
                    " ON T1.RUN_ID = T2.RUN_ID AND T1.NEXT_ROUTING_ID = T2.ROUTING_ID) T3 " +
                    " WHERE    ROUTING_SUB_IDS >= NEXT_ROUTING_SUB_ID AND ROUTING_SUB_IDS < " +
                    "NEXT_ROUTING_SUB_ID " + " + NEXT_STAGE_USER_COUNT AND STATUS = 0 AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + " ) " +
                    " TRANS_QUEUE ON DOC_INFO.IDOC_ID = TRANS_QUEUE.OBJECT_ID AND TRANS_QUEUE.OBJECT_ID IN(" + strDocIds + ") " +
                    " INNER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY " +
                    " LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE " +
                    " WHERE (TRANS_QUEUE.SENT_TO = " + " N'" + oTools.CompileSQL(oTools.LoginName) + "')  " +
                    " AND (TRANS_QUEUE.OBJECT_TYPE = 'DOC') AND (DOC_INFO.ORDER_ID = " + iOrderID.ToString().Trim() + ") " +
                    " AND (TRANS_QUEUE.QUEUE_TYPE = " + iQueueType.ToString().Trim() + ") AND (TRANS_QUEUE.STATUS = " + (0).ToString().Trim() + ")" + lsLinkField;

                    //Query to get TransId,InternalRevNo and ReleasedOn to be shown in Queue Details
                    strQueDetails[1] = "*,SELECT TD.IDOC_ID,TD.INT_REV_NO,TD.TRANS_ID,TM.TRANS_REF_NO,TM.TRANS_CATEGORY,TM.RELEASED_ON, CONVERT(VARCHAR,TM.RELEASED_ON) AS RELEASED_ON_STR, CASE WHEN ISNULL(WS.ORDER_ID,-2)=-2 THEN DM.CLIENT_CODE ELSE OAM.CLIENT_CODE END AS CLIENT_CODE, TD.REV_NO_VALUE,TD.APP_STAT_CODE FROM TRANS_DOC_DET TD " +
                    " INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID=TD.TRANS_ID " +
                    " AND (TM.TRANS_STATUS=1 OR TM.TRANS_STATUS=2) " +
                    "INNER JOIN (SELECT DOC_INFO.IDOC_ID,DOC_INFO.ORDER_ID,DOC_INFO.GENO_KEY FROM DOC_INFO INNER JOIN(SELECT " +
                    "  T3.* FROM (SELECT T1.*, T2.ROUTING_SUB_ID ROUTING_SUB_IDS, SENT_TO " +
                        " FROM TRANS_QUEUE T1 INNER JOIN (SELECT RUN_ID,ROUTING_ID,ROUTING_SUB_ID, SENT_TO " +
                    " " +
                    "  FROM   WF_RUN_ROUTING_HISTORY R1 WHERE  STATUS = 0 AND SENT_TO = " + " N'" + oTools.CompileSQL(oTools.LoginName) +
                    "'  AND EXISTS (SELECT QUEUE_ID FROM TRANS_QUEUE R2 WHERE  R1.RUN_ID = R2.RUN_ID " +
                    " AND R1.ROUTING_ID = R2.NEXT_ROUTING_ID AND R1.ROUTING_SUB_ID >= R2.NEXT_ROUTING_SUB_ID " +
                    " AND R1.ROUTING_SUB_ID < R2.NEXT_ROUTING_SUB_ID + R2.NEXT_STAGE_USER_COUNT AND STATUS = 0 " +
                    " AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + " )) T2 " +
                    " ON T1.RUN_ID = T2.RUN_ID AND T1.NEXT_ROUTING_ID = T2.ROUTING_ID) T3 " +
                    " WHERE    ROUTING_SUB_IDS >= NEXT_ROUTING_SUB_ID AND ROUTING_SUB_IDS < " + "NEXT_ROUTING_SUB_ID " +
                    " + NEXT_STAGE_USER_COUNT AND STATUS = 0 AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + ") " +
                    " TRANS_QUEUE ON DOC_INFO.IDOC_ID = TRANS_QUEUE.OBJECT_ID  INNER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY " +
                    " LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE WHERE " +
                    " (TRANS_QUEUE.SENT_TO = " + " N'" + oTools.CompileSQL(oTools.LoginName) +
                    "')  AND (TRANS_QUEUE.OBJECT_TYPE = 'DOC') AND (DOC_INFO.ORDER_ID = " + iOrderID.ToString().Trim() +
                    ") AND (TRANS_QUEUE.QUEUE_TYPE = " + iQueueType.ToString().Trim() +
                    ") AND (TRANS_QUEUE.STATUS = " + (0).ToString().Trim() + ")" +
                    lsLinkField + " ) WS ON WS.IDOC_ID = TD.IDOC_ID " +
                    "LEFT JOIN ORDER_APP_STATUS_CODES OAM ON TD.APP_STAT_CODE = OAM.APP_STAT_CODE AND WS.ORDER_ID = OAM.ORDER_ID " +
                    "LEFT JOIN DP_LEVEL_DOC_APPR_MAP DM ON WS.GENO_KEY = DM.GENO_KEY AND DM.APP_STAT_CODE = TD.APP_STAT_CODE " +
                    "ORDER BY TD.TRANS_ID DESC,RELEASED_ON DESC";

                    // Both queries keep only TRANS_QUEUE rows with STATUS 0 whose routing-history
                    // row is open (STATUS 0), is sent to the login name, and has a ROUTING_SUB_ID
                    // inside the stage window: NEXT_ROUTING_SUB_ID 3 with NEXT_STAGE_USER_COUNT 2
                    // accepts sub ids 3 and 4 but not 5. The second query is not limited to the
                    // listed ids; it covers every document queued to the user for this order and
                    // queue type, newest TRANS_ID first. Its CLIENT_CODE comes from the genealogy
                    // map when the document's ORDER_ID is null or -2, and from the order's status
                    // codes otherwise.
                    iRetVal = oTools.GetData(oTools.Native, strQueDetails, ref oDsDocQueueDetails, ref strSQL);
                    // Only a return of 1 counts as success; any other value skips the revision
                    // step without raising an error.
                    if (iRetVal == 1)
                    {//To add revision values for document
                        // AddTransmttalDetails matches rows on IDOC_ID; a result of -1 turns
                        // strSQL into the message of the exception handled below.
                        if (oTransmittalTools.AddTransmttalDetails(ref oDsDocQueueDetails, "IDOC_ID", ref strSQL) == -1)
                            throw new System.Exception(strSQL);
                    }
                }
            }
            catch (Exception Ex)
            {
                // The exception text follows message M_1482, which is fetched through WMsg and
                // formatted by oTools.GetMessage; nothing is rethrown to the caller.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1482"), 1903001, true) + Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    // Logging has its own try so that a failing log call cannot escape the catch
                    // block.
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "TransmittalTools", "Transmittal");
                }
                catch { }
            }
            finally
            {
                strQueDetails = null;
                oTransmittalTools = null;
            }
        }

        /// <summary>
        /// Loads DOC_INFO details for a comma-separated id list into oDsDocsDetails, together with
        /// file name, genealogy, sheet description and origin name, and prepares the rows for the
        /// transmittal grid. Returns 1 once the query step has run, even when no rows came back.
        /// Returns -1 with the exception message in rsErr when something throws, and -1 without a
        /// query when sIdocId is empty.
        /// </summary>
        public int GetDocDetailsForTransmittal(string sIdocId, ref DataSet oDsDocsDetails, ref string rsErr)
        {
            // Replaced first, so an empty id list hands back an empty DataSet together with -1.
            oDsDocsDetails = new DataSet();
            string[] strQuery = new string[1];
            int retValue = -1;
            try
            {
                if (sIdocId != string.Empty)
                {
                    // Normalised here; a malformed id throws into the catch, which yields -1 with
                    // the parse message in rsErr.
                    sIdocId = ToIdList(sIdocId);
                    strQuery[0] = "*,SELECT DI.IDOC_ID,DI.DOC_NO,DI.INT_REV_NO,DI.FILE_ID,FI.ORIGINAL_F_NAME,GENEALOGY.GENEALOGY_STRING," +
                        "DI.DOC_NO,DI.DOC_DESCRIPTION,DI.VERSION_NO,DI.USER_REV_NO_INDEX,DI.SHEET_NO AS SHEET_NO,DI.USER_REV_SERIES_ID, " +
                        "DI.NO_OF_SHEETS AS NO_OF_SHEETS,DSM.SHT_DESC AS SHEET_DESC,DI.CLIENT_DOC_NO,DI.SHEET_SIZE AS SHEET_SIZE," +
                        "DI.VENDOR_DOC_NO,DI.EXT_AGENCY_TRN_NO,DI.EXT_AGENCY_TRN_RCPT_DATE,DI.EXPECTED_RCPT_DATE," +
                        "DI.INT_APPR_STATUS_CODE AS INTERNAL_STATUS_CODE,ISNULL(DI.USER_REV_NO_STATUS,0) AS USER_REV_NO_STATUS," +
                        "DI.OVERRIDEN_BY,DI.APR_REQ_CODE,DI.REV_NO_VALUE,DI.USER_REV_NO_VALUE,DI.REV_SERIES_ID " +
                        ",ORIGIN_NAME" +
                        " FROM DOC_INFO DI INNER JOIN GENEALOGY ON DI.GENO_KEY=GENEALOGY.GENO_KEY LEFT JOIN DOC_SIZE_MSTR DSM ON DI.SHEET_SIZE = DSM.SHT_SIZE" +
                        " LEFT JOIN ORIGIN ON DI.DOC_ORIGIN = ORIGIN.ORIGIN_CODE" +
                        " LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID " +
                        "WHERE DI.IDOC_ID IN (" + sIdocId + ")";
                    // GetData's return value is overwritten further down, but any error text it
                    // reports is left in rsErr.
                    retValue = oTools.GetData(oTools.Native, strQuery, ref oDsDocsDetails, ref rsErr);
                    if (oDsDocsDetails != null && oDsDocsDetails.Tables.Count > 0 && oDsDocsDetails.Tables[0].Rows.Count > 0)
                    {
                        // SELECTED and QUEUE_ID are not in the SELECT list, so they are added as
                        // Int32 columns; adding them when the result already had them would throw
                        // DuplicateNameException. ORIGINAL_F_NAME is selected, and the column is
                        // added only when the result lacks it.
                        oDsDocsDetails.Tables[0].Columns.Add("SELECTED", System.Type.GetType("System.Int32"));
                        oDsDocsDetails.Tables[0].Columns.Add("QUEUE_ID", System.Type.GetType("System.Int32"));
                        if (!oDsDocsDetails.Tables[0].Columns.Contains("ORIGINAL_F_NAME"))
                        {
                            oDsDocsDetails.Tables[0].Columns.Add("ORIGINAL_F_NAME", System.Type.GetType("System.String"));
                        }
                        foreach (System.Data.DataRow dr in oDsDocsDetails.Tables[0].Rows)
                        {
                            // Every loaded document starts as selected, with a queue id of 0
                            // instead of one from TRANS_QUEUE.
                            dr["SELECTED"] = 1;
                            dr["QUEUE_ID"] = 0;
                            //display revision no as rev value if original rev overriden is equal to 1
                            if (dr["USER_REV_NO_STATUS"] != DBNull.Value && dr["USER_REV_NO_STATUS"].ToString().Length > 0 && Convert.ToInt16(dr["USER_REV_NO_STATUS"].ToString()) == 1)
                            {
                                // With USER_REV_NO_STATUS 1 the user revision value is cleared to
                                // DBNull. A status of 0 or an empty value leaves the value as
                                // queried. Non-numeric status text makes Convert.ToInt16 throw
                                // into the catch.
                                dr["USER_REV_NO_VALUE"] = DBNull.Value;
                            }

                        }
                        // AcceptChanges marks the added values as original, so the rows reach the
                        // caller in the Unchanged state.
                        oDsDocsDetails.AcceptChanges();
                    }
                    retValue = 1;
                }
            }
            catch (Exception Ex)
            {
                // Only the message goes back through rsErr; the full exception text goes to the
                // error log.
                rsErr = Ex.Message;
                retValue = -1;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "GetTaskRelatedDocsDetails", "TransmittalTools", "WorkBreakdown");
                }
                catch
                { }
            }
            return retValue;
        }


        //To Remove documents that are not in final release stage
        public int RemoveNonFinalStageDocs(ref DataSet roDsDocDetails, ref bool bHavingNonQueuedDocs, ref string rsErr)
        {
            // Separates plain document rows (TASK_ID null) from task rows and keeps only those
            // with a TRANS_QUEUE entry of QUEUE_TYPE 0 and STATUS 0 or 1, the queue type
            // AddWSDocsToTransmittal uses for final release. Survivors stay in roDsDocDetails.
            // Rejected rows get an ERROR text, are merged into oDsHelp and are removed. The table
            // must carry IDOC_ID, TASK_ID, ERROR and STAGE_TYPE columns. Returns 1, or -1 after
            // logging an exception. bHavingNonQueuedDocs is only ever set to true here, never
            // reset.
            string sDocIds = string.Empty;
            string sTaskIds = string.Empty;
            string[] strQry = new string[2];
            string strTaskIds = string.Empty;
            string strDocIds = string.Empty;
            DataSet oTemp = new DataSet();
            DataSet oallTasks = new DataSet();
            // oallTasks has the input's schema; the task rows are copied into it before they leave
            // the input table.
            oallTasks = roDsDocDetails.Clone();
            bool bHavingNonQueuedTask = false;
            int iRetVal = -1;
            try
            {
                // Rows with a TASK_ID are checked against task queue entries and rows without one
                // against document queue entries.
                DataRow[] drDoc = roDsDocDetails.Tables[0].Select("TASK_ID IS NULL");
                DataRow[] drTasks = roDsDocDetails.Tables[0].Select("TASK_ID IS NOT NULL");
                oallTasks.Merge(drTasks);
                oallTasks.AcceptChanges();
                if (drDoc != null && drDoc.Length > 0)
                {
                    foreach (DataRow dr in drDoc)
                    {
                        if (sDocIds == string.Empty)
                            sDocIds = dr["IDOC_ID"].ToString();
                        else
                            sDocIds = sDocIds + "," + dr["IDOC_ID"].ToString();
                    }
                }

                if (drTasks != null && drTasks.Length > 0)
                {
                    foreach (DataRow dr in drTasks)
                    {
                        if (sTaskIds == string.Empty)
                            sTaskIds = dr["TASK_ID"].ToString();
                        else
                            sTaskIds = sTaskIds + "," + dr["TASK_ID"].ToString();
                    }
                }
                // Task rows leave the input before the document filters run, so the NOT IN and IN
                // selections below see only document rows; the tasks that pass their own check are
                // merged back at the end.
                foreach (DataRow dr in drTasks)
                {
                    roDsDocDetails.Tables[0].Rows.Remove(dr);
                    roDsDocDetails.AcceptChanges();
                }
                if (sDocIds != string.Empty)
                {
                    sDocIds = ToIdList(sDocIds);
                    // Returns each listed document id that has a queue type 0 entry with STATUS 0
                    // or 1, once each because of DISTINCT.
                    strQry[0] = "*,SELECT DISTINCT (OBJECT_ID) AS IDOC_ID FROM TRANS_QUEUE WHERE OBJECT_ID IN (" + sDocIds + ") AND OBJECT_TYPE = 'DOC' AND QUEUE_TYPE = 0 AND (STATUS =0 OR STATUS =1)";
                    iRetVal = oTools.GetData(oTools.Native, strQry, ref oTemp, ref rsErr);
                    // A negative GetData result becomes an exception; the method then returns -1
                    // after the task rows have already been removed from the input.
                    if (iRetVal < 0)
                        throw new Exception(rsErr);
                    if (oTemp != null && oTemp.Tables.Count > 0 && oTemp.Tables[0].Rows.Count > 0)
                    {
                        // The list is rebuilt from the queue result: for input documents 4, 5 and
                        // 6 with queue rows for 4 and 6 it becomes "4,6", and the NOT IN filter
                        // then rejects 5.
                        sDocIds = string.Empty;
                        foreach (DataRow dr in oTemp.Tables[0].Rows)
                        {
                            if (sDocIds == string.Empty)
                                sDocIds = dr["IDOC_ID"].ToString();
                            else
                                sDocIds = sDocIds + "," + dr["IDOC_ID"].ToString();
                        }
                        // The ids come straight from the query result and are not passed through
                        // ToIdList before going into the Select expression.
                        DataRow[] drNotQueued = roDsDocDetails.Tables[0].Select("IDOC_ID NOT IN (" + sDocIds + ")");
                        if (drNotQueued != null && drNotQueued.Length > 0)
                        {
                            bHavingNonQueuedDocs = true;
                            foreach (DataRow dr in drNotQueued)
                            {
                                dr["ERROR"] = "You cannot add this document to Final Release transmittal as the selected document is not in Final Release stage.";
                            }
                            // oDsHelp.Merge copies the flagged rows, ERROR included, before they
                            // are removed from the input.
                            oDsHelp.Merge(drNotQueued);
                            oDsHelp.AcceptChanges();
                            foreach (DataRow dr in drNotQueued)
                            {
                                // Removing rows here is fine because the loop walks the array
                                // returned by Select, not the Rows collection it changes.
                                roDsDocDetails.Tables[0].Rows.Remove(dr);
                                roDsDocDetails.AcceptChanges();
                            }
                        }
                    }
                    else if (oTemp != null && oTemp.Tables.Count > 0 && oTemp.Tables[0].Rows.Count == 0)
                    {
                        // When none of the listed documents has a queue entry, every document row
                        // is rejected; the message then depends on STAGE_TYPE.
                        DataRow[] drNotQueued = roDsDocDetails.Tables[0].Select("IDOC_ID IN (" + sDocIds + ")");
                        if (drNotQueued != null && drNotQueued.Length > 0)
                        {
                            bHavingNonQueuedDocs = true;
                            foreach (DataRow dr in drNotQueued)
                            {
                                int iStage = 0;
                                // STAGE_TYPE comes from the stage-4 workflow query that
                                // AddWSDocsToTransmittal merges in before calling here. Value 4
                                // gets the "transmittal not needed for approval" text; any other
                                // or empty value gets the generic final-release text.
                                Int32.TryParse(dr["STAGE_TYPE"].ToString(), out iStage);
                                if (iStage == 4)
                                {
                                    dr["ERROR"] = "This document cannot be final released. As per genealogy/workflow setting of this stage, Transmittal is not needed for Approval.";
                                }
                                else
                                {
                                 dr["ERROR"] = "You cannot add this document to Final Release transmittal as the selected document is not in final release stage.";
                                }
                            }
                            oDsHelp.Merge(drNotQueued);
                            oDsHelp.AcceptChanges();
                            foreach (DataRow dr in drNotQueued)
                            {
                                roDsDocDetails.Tables[0].Rows.Remove(dr);
                                roDsDocDetails.AcceptChanges();
                            }
                        }
                    }
                }
                // Task rows are checked only when there were some; whatever
                // RemoveNonFinalStageTasks leaves in oallTasks is merged back into the caller's
                // table.
                if (sTaskIds != string.Empty)
                {
                    // strTaskIds is passed as the error-text argument of RemoveNonFinalStageTasks.
                    RemoveNonFinalStageTasks(ref oallTasks, ref bHavingNonQueuedTask, ref strTaskIds);
                    if (oallTasks != null && oallTasks.Tables.Count > 0 && oallTasks.Tables[0].Rows.Count > 0)
                    {
                        // The task rows were removed from this table earlier, so Merge adds them
                        // back as new rows; when the table has IDOC_ID as its primary key, a row
                        // with a matching key is updated instead.
                        roDsDocDetails.Merge(oallTasks.Tables[0]);
                        roDsDocDetails.AcceptChanges();
                    }
                }
                iRetVal = 1;
            }
            catch (Exception Ex)
            {
                iRetVal = -1;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "CheckInFinalStage", "TransmittalTools", "Transmittal");
                }
                catch { }
            }
            return iRetVal;
        }

        /// <summary>
        /// Does for task rows what RemoveNonFinalStageDocs does for document rows. Each row is
        /// checked by TASK_ID for a TRANS_QUEUE entry with OBJECT_TYPE 'TSK', queue type 0 and
        /// STATUS 0 or 1. Rows without one get an ERROR text, are merged into oDsHelp and are
        /// removed from roDsTaskDetails in place. Returns 1, including for an empty table, which
        /// runs no query; returns -1 after logging an exception.
        /// </summary>
        private int RemoveNonFinalStageTasks (ref DataSet roDsTaskDetails,ref bool bHavingNonQueuedTask, ref string rsErr)
        {
            string sTaskIds = string.Empty;
            string[] strQry = new string[1];
            DataSet oTemp = new DataSet();
            int iRetVal = -1;
            try
            {
                // Several rows can carry the same TASK_ID, one per linked document, so the list
                // may repeat an id; an IN clause accepts repeats.
                foreach (DataRow dr in roDsTaskDetails.Tables[0].Rows)
                {
                    if (sTaskIds == string.Empty)
                        sTaskIds = dr["TASK_ID"].ToString();
                    else
                        sTaskIds = sTaskIds + "," + dr["TASK_ID"].ToString();
                }
                if (sTaskIds != string.Empty)
                {
                    // A non-numeric TASK_ID throws here, so the method returns -1 without changing
                    // any rows.
                    sTaskIds = ToIdList(sTaskIds);
                    strQry[0] = "*,SELECT DISTINCT (OBJECT_ID) AS TASK_ID FROM TRANS_QUEUE WHERE OBJECT_ID IN (" + sTaskIds + ") AND OBJECT_TYPE = 'TSK' AND QUEUE_TYPE = 0 AND (STATUS = 0 OR STATUS = 1)";
                    iRetVal = oTools.GetData(oTools.Native, strQry, ref oTemp, ref rsErr);
                    if (iRetVal < 0)
                        throw new Exception(rsErr);
                    if (oTemp != null && oTemp.Tables.Count > 0 && oTemp.Tables[0].Rows.Count > 0)
                    {
                        sTaskIds = string.Empty;
                        foreach (DataRow dr in oTemp.Tables[0].Rows)
                        {
                            if (sTaskIds == string.Empty)
                                sTaskIds = dr["TASK_ID"].ToString();
                            else
                                sTaskIds = sTaskIds + "," + dr["TASK_ID"].ToString();
                        }
                        // The rebuilt list holds only the queued task ids: with tasks 8 and 9
                        // where only 9 is queued, every row of task 8 is rejected.
                        DataRow[] drNotQueued = roDsTaskDetails.Tables[0].Select("TASK_ID NOT IN (" + sTaskIds + ")");
                        if (drNotQueued != null && drNotQueued.Length > 0)
                        {
                            bHavingNonQueuedTask = true;
                            foreach (DataRow dr in drNotQueued)
                            {
                                dr["ERROR"] = "You cannot add this document to Final Release transmittal as the selected document is not in final release stage.";
                            }
                            oDsHelp.Merge(drNotQueued);
                            oDsHelp.AcceptChanges();
                            foreach (DataRow dr in drNotQueued)
                            {
                                roDsTaskDetails.Tables[0].Rows.Remove(dr);
                                roDsTaskDetails.AcceptChanges();
                            }
                        }
                    }
                    else if (oTemp != null && oTemp.Tables.Count > 0 && oTemp.Tables[0].Rows.Count == 0)
                    {
                        // No listed task is queued: every row is rejected, and rows with
                        // STAGE_TYPE 4 get the stage-specific message.
                        DataRow[] drNotQueued = roDsTaskDetails.Tables[0].Select("TASK_ID IN (" + sTaskIds + ")");
                        if (drNotQueued != null && drNotQueued.Length > 0)
                        {
                            bHavingNonQueuedTask = true;
                            foreach (DataRow dr in drNotQueued)
                            {
                                int iStage = 0;
                                Int32.TryParse(dr["STAGE_TYPE"].ToString(), out iStage);
                                if (iStage == 4)
                                {
                                    dr["ERROR"] = "This document cannot be final released. As per genealogy/workflow setting of this stage, Transmittal is not needed for Approval.";
                                }
                                else
                                {
                                    dr["ERROR"] = "You cannot add this document to Final Release transmittal as the selected document is not in final release stage";
                                }
                            }
                            oDsHelp.Merge(drNotQueued);
                            oDsHelp.AcceptChanges();
                            foreach (DataRow dr in drNotQueued)
                            {
                                roDsTaskDetails.Tables[0].Rows.Remove(dr);
                                roDsTaskDetails.AcceptChanges();
                            }
                        }
                    }
                }
                iRetVal = 1;
            }
            catch (Exception Ex)
            {
                iRetVal = -1;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "CheckInFinalStage", "", "Transmittal");
                }
                catch { }              
            }
            return iRetVal;
        }
        //Add Transmittal for W/S
        public void AddWSDocsToTransmittal(Shared.Enumerators.Transmittal.TransmittalCategory eTransCategory, DataSet oDsDocDetails, ref bool bRfrshWSByTransRelease, Shared.Enumerators.Transmittal.UICalledFrom eCallFrom)
        {
            // Entry point for building a transmittal from selected documents. After the
            // create-permission check it branches on eTransCategory. Release and final release run
            // the validation chain below, while ADD_TRANSMITTAL and CREATE only reload document
            // details and open the form. The caller's DataSet is changed in place: columns are
            // added, and rejected rows are flagged, copied to oDsHelp and removed, so the caller
            // sees the reduced table afterwards. Errors, including the mixed-workflow check, end
            // in a message box rather than a return value. bRfrshWSByTransRelease is passed by ref
            // to ShowTransmittalFrmWS.
            DataSet oDsCheckInRelated = null;
            DataSet oDsCheckInNotRelated = null;
            DataSet oDsDocsDetails = null;
            DataTable oDtDocsDetails = new DataTable("DocDetails");
            DataSet oDsResult = null;
            DataSet oDsWorkFlowStages = null;
            DataSet oTemp = null;
            DataSet oDsTaskQueueDetails = null;
            string sOrderId = string.Empty;
            string sOrderNo = string.Empty;
            string sErr = string.Empty;
            int iRetVal = -1;
            string transType=string.Empty;
            string transTypeId=string.Empty;
            int iqueuetype = -1;
            int iEffGrpId = 0;
            bool blnCurrentUser = false;
            bool blnWorkFlowExist = false;
            int iWFTeamId = 0;
            bool bCheckForOtherqueue = false;
            string[] strWQuery = new string[1];
            DataRow[] drError = null;
            string sMessage = string.Empty;
            WSecurity.Tools oTransmittalMaster = new WSecurity.Tools(ref oTools);
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            int iDocBrand = 0;
            string sdocIds = string.Empty;
            DataRow[] drWS = null;
            try
            {
                // Starting each call at true means that only a dialog answer given during this
                // call can stop the form from opening.
                blnChange = true;
                // The security helper is created once per instance and reused by later calls.
                if (oCsecurity == null)
                    oCsecurity = new WSecurity.CSecurity(ref oTools);

                bSecurity = false;
                // Checks CREATE access on WS_LISTING for the login name; without it the method
                // shows sErr, if there is any, and returns before touching the input.
                bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.WS_LISTING, -1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.CREATE, ref sErr);

                if (!bSecurity)
                {
                    if (sErr.Length > 0)
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // ERROR, WF_TEAM_NAME and TASK_ID are added only when missing, because adding an
                // existing column throws. The filters below and RemoveNonFinalStageDocs read these
                // three columns.
                if (!oDsDocDetails.Tables[0].Columns.Contains("ERROR"))
                {
                    oDsDocDetails.Tables[0].Columns.Add("ERROR", typeof(string));
                }
                if (!oDsDocDetails.Tables[0].Columns.Contains("WF_TEAM_NAME"))
                {
                    oDsDocDetails.Tables[0].Columns.Add("WF_TEAM_NAME", typeof(string));
                }
                if (!oDsDocDetails.Tables[0].Columns.Contains("TASK_ID"))
                {
                    oDsDocDetails.Tables[0].Columns.Add("TASK_ID", typeof(Int32));
                }
                // Release maps to queue type 1 and final release to 0, the QUEUE_TYPE values the
                // queue queries filter on; ADD_TRANSMITTAL and CREATE leave iqueuetype at -1.
                if (eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.TRANSMITTAL_RELEASE)
                {
                    iqueuetype = 1;
                }
                else if (eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.FINAL_RELEASE)
                {
                    iqueuetype = 0;
                }

                //to check if all docs selected belong to single job(mandatory for transmittals other than create)
                bool bAllDocsFromOneJob = false;
                // With several rows the first row's ORDER_ID decides. A positive id must appear on
                // every row: 5,5,5 passes and 5,5,6 does not. A zero or null id requires every row
                // to have a null or non-positive ORDER_ID. Only a passing positive case sets
                // sOrderId and, when the column exists, sOrderNo.
                if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                {
                    if (oDsDocDetails.Tables[0].Rows.Count > 1)
                    {
                        Int32 lOrderId = -2;
                        lOrderId = oTools.ConvertToInt(oDsDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString());
                        if (lOrderId > 0)
                        {
                            if (oDsDocDetails.Tables[0].Select("ORDER_ID=" + lOrderId.ToString()).Length == oDsDocDetails.Tables[0].Rows.Count)
                            {
                                sOrderId = oDsDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                if (oDsDocDetails.Tables[0].Columns.Contains("ORDER_NO"))
                                    sOrderNo = oDsDocDetails.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                bAllDocsFromOneJob = true;
                            }
                        }
                        else
                        {
                            if (oDsDocDetails.Tables[0].Select("ORDER_ID IS NULL OR ORDER_ID<=0").Length == oDsDocDetails.Tables[0].Rows.Count)
                            {
                                bAllDocsFromOneJob = true;
                            }
                        }

                    }
                    else
                    {
                        // A single row always counts as one job; its order id and number are kept
                        // only when the id is positive.
                        if (oTools.ConvertToInt(oDsDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString()) > 0)
                        {
                            sOrderId = oDsDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString();
                            if (oDsDocDetails.Tables[0].Columns.Contains("ORDER_NO"))
                                sOrderNo = oDsDocDetails.Tables[0].Rows[0]["ORDER_NO"].ToString();
                        }
                        bAllDocsFromOneJob = true;
                    }
                    // The transmittal type is looked up only for a positive order id and is used
                    // only when the order has exactly one type row; no row or several rows leave
                    // transType and transTypeId empty.
                    if (oTools.ConvertToInt(sOrderId) > 0)
                    {
                        oTemp = new DataSet();
                        strWQuery[0] = "*, SELECT DISTINCT TRANS_TYPE_CODE,TTM.TRANS_TYPE_ID FROM ORDER_TRANSMITTAL_TYPES OTT " +
                                                 "INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON OTT.TRANS_TYPE_CODE = TTM.TRANS_CODE WHERE ORDER_ID = " + ToIdList(sOrderId);
                        iRetVal = oTools.GetData(oTools.Native, strWQuery, ref oTemp, ref sErr);
                        if (iRetVal == 1 && oTemp != null && oTemp.Tables.Count > 0 && oTemp.Tables[0].Rows.Count == 1)
                        {
                            transType = oTemp.Tables[0].Rows[0]["TRANS_TYPE_CODE"].ToString();
                            transTypeId = oTemp.Tables[0].Rows[0]["TRANS_TYPE_ID"].ToString();
                        }
                    }
                    // Release and final release share this path; ADD_TRANSMITTAL and CREATE take
                    // the branches further down.
                    if (eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.TRANSMITTAL_RELEASE || eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.FINAL_RELEASE)
                    {
                        // ValidateReleaseTransDocs works on a copy, so anything it changes stays
                        // out of the caller's table; the copy is then read for HAS_WF. Any result
                        // other than 1 goes to the else branch at the end, which throws sErr or
                        // returns quietly.
                        System.Data.DataTable oDtDocDetails = oDsDocDetails.Tables[0].Copy();
                        if (oTools.oIShowObj.ValidateReleaseTransDocs(ref oDtDocDetails, ref sErr) == 1)
                        {
                            // drHasWF holds the rows whose HAS_WF equals the first row's value.
                            // Only when all rows agree can the unlinked shortcut below run. The
                            // test against the text "False" matches a Boolean column, whose
                            // ToString prints False.
                            DataRow[] drHasWF = oDtDocDetails.Select("HAS_WF=" + oDtDocDetails.Rows[0]["HAS_WF"].ToString());
                            if (drHasWF.Length == oDtDocDetails.Rows.Count)
                            {
                                //if selected docs do not have linked workflows,they need to be validated
                                if (oDtDocDetails.Rows[0]["HAS_WF"].ToString().Equals("False"))
                                {
                                    // Each unlinked document is checked in turn: linked to other
                                    // objects, document status 3, or a link to another transmittal
                                    // (any result other than 1). The first failing check writes
                                    // ERROR, and the later checks are skipped for that row.
                                    int iDocId;
                                    string sDocStatus = string.Empty;
                                    foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                                    {
                                        Int32.TryParse(dr["IDOC_ID"].ToString(), out iDocId);
                                        if (oTools.oIShowObj.IsDocLinkedToOtherObjects(iDocId, ref sErr))
                                        {
                                            if (!(sErr.Length > 0)) sErr = "'Documents with Linked Workflow or Linked object cannot be added.";
                                            dr["ERROR"] = sErr;
                                        }
                                        else if (oTools.oIShowObj.GetDocStatus(iDocId, ref sErr) == 3)
                                        {
                                            dr["ERROR"] = "Release or Final Release Transmittal will not allow Final Released Documents. Kindly revise the document for another Transmittal Release.";                                            
                                         }
                                        else if (oTools.oIShowObj.IsDocLinkedToOtherTransmittal(iDocId, ref sErr) != 1)
                                        {
                                            dr["ERROR"] = sErr;
                                        }
                                    }
                                    // Rows with ERROR set are copied into oDsHelp for the details
                                    // dialog before any of them are removed.
                                    drError = oDsDocDetails.Tables[0].Select("ERROR IS NOT NULL");
                                    if (drError != null && drError.Length > 0)
                                    {
                                        oDsHelp.Merge(drError);
                                        oDsHelp.AcceptChanges();
                                    }
                                    // Every row was rejected: the dialog shows why, and the method
                                    // returns whatever the answer, without opening the form.
                                    if (drError != null && drError.Length == oDsDocDetails.Tables[0].Rows.Count)
                                    {
                                        sDocStatus = "None of the selected document(s) can be added to the transmittal. Please click show details for \nmore information";
                                        frmMessageDetails oMsgDetails = new frmMessageDetails(MessageBoxIcon.Information,ref oTools );
                                        oMsgDetails.sShowMessage = sDocStatus;
                                        oMsgDetails.UIFrom = "Transmittal Tools";
                                        oMsgDetails.oDsValues = oDsHelp;
                                        oMsgDetails.ShowDialog();
                                        if (oMsgDetails.DialogResult == "OK")
                                        {
                                            blnChange = false;
                                            return;
                                        }
                                        else if (oMsgDetails.DialogResult.ToUpper() == "CANCEL")
                                        {
                                            blnChange = false;
                                            return;
                                        }
                                        return;
                                    }
                                    if (oDsHelp != null && oDsHelp.Tables.Count > 0 && oDsHelp.Tables[0].Rows.Count > 0)
                                    {
                                        sDocStatus = " Some of the selected documents cannot be added to transmittal. Only rest of the documents \n will be added to the transmittal grid. Do you wish to continue?\n Please click on Show details for more information.";
                                        frmMessageDetails oMsgDetails = new frmMessageDetails(System.Windows.Forms.MessageBoxIcon.Information,ref oTools );
                                        oMsgDetails.sShowMessage = sDocStatus;
                                        oMsgDetails.UIFrom = "Transmittal Queue";
                                        oMsgDetails.oDsValues = oDsHelp;
                                        oMsgDetails.ShowDialog();
                                        // Only YES continues. A result other than YES, NO or
                                        // CANCEL also falls through with blnChange unchanged,
                                        // which is true at this point.
                                        if (oMsgDetails.DialogResult.ToUpper() == "YES")
                                        {
                                            blnChange = true;
                                        }
                                        else if (oMsgDetails.DialogResult.ToUpper() == "NO")
                                        {
                                            blnChange = false;
                                            return;
                                        }
                                        else if (oMsgDetails.DialogResult.ToUpper() == "CANCEL")
                                        {
                                            blnChange = false;
                                            return;
                                        }
                                    }
                                    if (blnChange)
                                    {
                                        // Walks the rows by index and steps back after each
                                        // removal, so the row that slides into the freed slot is
                                        // not skipped. With A (error) and B, removing A at index 0
                                        // moves B to index 0, and irows-- followed by ++ checks
                                        // index 0 again.
                                        for (int irows = 0; irows < oDsDocDetails.Tables[0].Rows.Count; irows++)
                                        {
                                            if (oDsDocDetails.Tables[0].Rows[irows]["ERROR"].ToString().Length > 0)
                                            {
                                                oDsDocDetails.Tables[0].Rows.Remove(oDsDocDetails.Tables[0].Rows[irows]);
                                                irows--;
                                                oDsDocDetails.AcceptChanges();
                                            }
                                        }
                                        // false and mode 3 hand the filtered input table itself to
                                        // the form. The linked path below passes a queue result
                                        // with true and mode 2.
                                        oTools.oIShowObj.ShowTransmittalFrmWS(false, sOrderId, sOrderNo, oDsDocDetails, (int) eTransCategory, transType, transTypeId, ref bRfrshWSByTransRelease, 3, eCallFrom);
                                    }
                                    // The unlinked path ends here. The workflow checks below run
                                    // only for documents with linked workflows, or when the rows
                                    // disagree on HAS_WF.
                                    return;
                                }
                            }
                            drWS = null;
                            int iOrderid = 0;
                            Int32.TryParse(oDsDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iOrderid);
                            // Every row must share the first row's ORDER_ID. With 7,7,8 the 8 row
                            // is selected, message M_3126 is shown, and the method returns without
                            // opening the form.
                            drWS = oDsDocDetails.Tables[0].Select("ORDER_ID <> " + iOrderid.ToString());

                            if (drWS != null && drWS.Length > 0)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_3126"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;                                
                            }
                            // Correspondence documents are flagged only when the table carries
                            // DOC_BRAND1; flagged rows are removed together with the other errors
                            // further down.
                            foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                            {
                                if (oDsDocDetails.Tables[0].Columns.Contains("DOC_BRAND1"))
                                {
                                    Int32.TryParse(dr["DOC_BRAND1"].ToString(), out iDocBrand);
                                    if (iDocBrand == (int)Shared.NucleusEnumerators.DocBrand.CORRESPONDENCE)
                                    {
                                        dr["ERROR"] = "Release/Final Release Transmittals cannot be created for Correspondence documents.";
                                    }
                                }
                            }
                            // STAGE_TYPE is added and filled only when the input lacks it. sdocIds
                            // is built only in this branch, and the final-release stage query
                            // further down reuses it.
                            if (!oDsDocDetails.Tables[0].Columns.Contains("STAGE_TYPE"))
                            {
                                oDsDocDetails.Tables[0].Columns.Add("STAGE_TYPE",typeof(int));
                                oDsDocDetails.AcceptChanges();
                                string[] strW = new string[1];
                                foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                                {
                                    if (sdocIds.Length > 0)
                                        sdocIds += ",";
                                    sdocIds += dr["IDOC_ID"].ToString();
                                }
                                sdocIds = ToIdList(sdocIds);
                                // Finds documents whose open routing step (GUIDED_UNGUIDED 1,
                                // STATUS 0) is in a stage of type 2, and returns that type and the
                                // workflow team name keyed by IDOC_ID.
                                strW[0] = "*, SELECT DISTINCT WRSS.STAGE_TYPE, WT.WF_TEAM_NAME, WR.OBJECT_ID AS IDOC_ID FROM WF_RUN WR " +
                                                "  INNER JOIN WF_RUN_ROUTING_HISTORY WH ON  WH.GUIDED_UNGUIDED=1 AND WH.STATUS=0 AND WR.RUN_ID=WH.RUN_ID " +
                                                " INNER JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID = WR.WF_TEAM_ID " +
                                                " INNER JOIN WF_RUN_STAGE_STATUS WRSS ON WRSS.ROUTING_ID = WH.ROUTING_ID WHERE " +
                                                "WR.OBJECT_TYPE='DOC' AND (WRSS.STAGE_TYPE = 2) " +
                                                " AND WR.OBJECT_ID in(" + sdocIds + ")";
                                iRetVal = oTools.GetData(oTools.Native, strW, ref oDsWorkFlowStages, ref sErr);
                                if (oDsWorkFlowStages != null && oDsWorkFlowStages.Tables.Count > 0 && oDsWorkFlowStages.Tables[0].Rows.Count > 0)
                                {
                                    // Both tables get IDOC_ID as primary key, so Merge updates the
                                    // existing document rows with STAGE_TYPE and WF_TEAM_NAME
                                    // instead of appending new rows. The key stays on the caller's
                                    // table afterwards.
                                    oDsDocDetails.Tables[0].PrimaryKey = new DataColumn[] { oDsDocDetails.Tables[0].Columns["IDOC_ID"] };
                                    oDsWorkFlowStages.Tables[0].PrimaryKey = new DataColumn[] { oDsWorkFlowStages.Tables[0].Columns["IDOC_ID"] };
                                    oDsDocDetails.Tables[0].Merge(oDsWorkFlowStages.Tables[0]);
                                    oDsDocDetails.AcceptChanges();
                                }
                                    
                            }
                            // strEffGrpIds collects the group id returned by
                            // CheckCurrUserInTaskWorkFlow for each document whose workflow has the
                            // user as current stage user; the task query below uses these ids as
                            // task object ids.
                            string strEffGrpIds = string.Empty;
                            foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                            {
                               
                                int iIDOC = -1;
                                blnWorkFlowExist = false;
                                blnCurrentUser = false;
                                Int32.TryParse(dr["IDOC_ID"].ToString(), out iIDOC);
                                // oDsHelp becomes an empty clone of the document table on every
                                // pass, so it holds no rows after this loop and the dialogs below
                                // list only rows merged from here on.
                                oDsHelp = oDsDocDetails.Clone();
                                iRetVal = oDocTools.CheckCurrUserInTaskWorkFlow(iIDOC, ref iEffGrpId, ref blnWorkFlowExist, ref blnCurrentUser, ref sErr);
                                // A workflow that exists but has a different current user rejects
                                // the document. A failing helper call (a result other than 1) or
                                // the absence of a workflow leaves the row as it is.
                                if (iRetVal == 1 && blnWorkFlowExist && !blnCurrentUser)
                                {
                                    if (!oDsDocDetails.Tables[0].Columns.Contains("ERROR"))
                                    {
                                        oDsDocDetails.Tables[0].Columns.Add("ERROR",typeof(string));
                                    }
                                    dr["ERROR"] = "Only Current stage user can  release transmittal.";
                                    oDsDocDetails.AcceptChanges();
                                }
                                else if (iRetVal == 1 && blnWorkFlowExist && blnCurrentUser)
                                {
                                    if (strEffGrpIds == string.Empty)
                                        strEffGrpIds = iEffGrpId.ToString();
                                    else
                                        strEffGrpIds += "," + iEffGrpId.ToString();
                                }
                            }

                            // For each collected id, reads the task's order, stage type and team
                            // name from its open routing step into the instance field
                            // oDsTaskDocDetails.
                            strWQuery[0] = "*, SELECT DISTINCT WBD.TASK_ID, WBH.ORDER_ID, WD.STAGE_TYPE, WT.WF_TEAM_NAME, WR.OBJECT_ID AS IDOC_ID FROM ALRARO_DETAILS WBD " +
                                "  INNER JOIN ALRARO_HEADER WBH ON WBD.ALRARO_ID = WBH.ALRARO_ID " +
                                "  INNER JOIN WF_RUN WR ON WBD.TASK_ID = WR.OBJECT_ID " +
                                "  INNER JOIN WF_RUN_ROUTING_HISTORY WH ON  WH.GUIDED_UNGUIDED=1 AND WH.STATUS=0 AND WR.RUN_ID=WH.RUN_ID " +
                                "  INNER JOIN WF_TEAM_STAGE_DET WD ON WD.STAGE_ID=WH.SENT_TO_STAGE_ID AND WD.WF_TEAM_ID=WR.WF_TEAM_ID  " +
                                "  INNER JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID = WD.WF_TEAM_ID " +
                                " WHERE WR.OBJECT_TYPE='TSK' AND WR.OBJECT_ID IN (" + strEffGrpIds + ") ";
                                     
                            iRetVal = oTools.GetData(oTools.Native, strWQuery, ref oDsTaskDocDetails, ref sErr);
                            if (oDsTaskDocDetails != null && oDsTaskDocDetails.Tables.Count > 0 && oDsTaskDocDetails.Tables[0].Rows.Count > 0)
                            {
                                //Getting task doc queue details
                                GetTaskQueueDetails(oDsTaskDocDetails, iqueuetype, ref oDsTaskQueueDetails);
                                if (oDsTaskQueueDetails != null && oDsTaskQueueDetails.Tables.Count > 0 && oDsTaskQueueDetails.Tables[0].Rows.Count > 0)
                                {
                                    oDsTaskQueueDetails.Tables[0].PrimaryKey = new DataColumn[] { oDsTaskQueueDetails.Tables[0].Columns["IDOC_ID"] };
                                    // Rows with LINK_TYPE 1, which GetTaskQueueDetails labels
                                    // 'Refer', are dropped, so only 'Link' documents (LINK_TYPE 0)
                                    // join the document table.
                                    DataRow[] drHasLink = oDsTaskQueueDetails.Tables[0].Select("LINK_TYPE = 1");
                                    if (drHasLink != null && drHasLink.Length > 0)
                                    {
                                        foreach (DataRow dr in drHasLink)
                                        {
                                            oDsTaskQueueDetails.Tables[0].Rows.Remove(dr);
                                        }
                                        oDsTaskQueueDetails.AcceptChanges();
                                    }
                                    DataRow[] drStageTypeCheck = null;
                                    // Merge adds the task-linked documents to the caller's table;
                                    // when IDOC_ID is already its key, a document present in both
                                    // tables is updated in place rather than added twice.
                                    oDsDocDetails.Tables[0].Merge(oDsTaskQueueDetails.Tables[0]);
                                    oDsDocDetails.AcceptChanges();
                                    foreach (DataRow dr in oDsTaskDocDetails.Tables[0].Rows)
                                    {
                                        // Copies each task's STAGE_TYPE and WF_TEAM_NAME onto
                                        // every document row carrying that TASK_ID; task 12 at
                                        // stage type 4 marks all of its linked documents with 4.
                                        drStageTypeCheck = oDsDocDetails.Tables[0].Select("TASK_ID = " + dr["TASK_ID"].ToString());
                                        if (drStageTypeCheck != null && drStageTypeCheck.Length > 0)
                                        {
                                            foreach (DataRow drow in drStageTypeCheck)
                                            {
                                                drow["STAGE_TYPE"] = dr["STAGE_TYPE"];
                                                drow["WF_TEAM_NAME"] = dr["WF_TEAM_NAME"];
                                                oDsDocDetails.AcceptChanges();
                                            }
                                        }
                                    }
                                }
                            }
                            sErr = string.Empty;
                            // Rows flagged so far, from the brand and current-user checks, are
                            // copied to oDsHelp and then removed by index, as in the unlinked
                            // path.
                            drError = oDsDocDetails.Tables[0].Select("ERROR IS NOT NULL");
                            if (drError.Length > 0)
                            {
                                oDsHelp.Merge(drError);
                                oDsHelp.AcceptChanges();
                            }
                            for (int irows = 0; irows < oDsDocDetails.Tables[0].Rows.Count; irows++)
                            {
                                if (oDsDocDetails.Tables[0].Rows[irows]["ERROR"].ToString().Length > 0)
                                {
                                    oDsDocDetails.Tables[0].Rows.Remove(oDsDocDetails.Tables[0].Rows[irows]);
                                    irows--;
                                    oDsDocDetails.AcceptChanges();
                                }
                            }
                            DataRow[] drError1 = null;
                            // HAS_WF is created as Int32 when missing, so that the HAS_WF=1 and
                            // HAS_WF=0 filters below can be evaluated.
                            if (!oDsDocDetails.Tables[0].Columns.Contains("HAS_WF"))
                                oDsDocDetails.Tables[0].Columns.Add("HAS_WF", typeof(Int32));
                            string _DocStatus = string.Empty;
                            foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                            {
                                int iIDOC = 0;
                                Int32.TryParse(dr["IDOC_ID"].ToString(), out iIDOC);
                                // HasWorkFlow reports whether a workflow exists and returns its
                                // team id; rows for which the call fails get no further check.
                                if (oDocTools.HasWorkFlow(iIDOC, "DOC", ref blnWorkFlowExist, ref iWFTeamId, ref sErr) == 1)
                                {
                                    // The status text comes from DOC_STATUS_STR in upper case;
                                    // failing that, from DOC_STATUS, where 1 means RELEASED and 0
                                    // WORK IN PROGRESS.
                                    if (oDsDocDetails.Tables[0].Columns.Contains("DOC_STATUS_STR"))
                                        _DocStatus = dr["DOC_STATUS_STR"].ToString().ToUpper();
                                    else if (oDsDocDetails.Tables[0].Columns.Contains("DOC_STATUS"))
                                    {
                                        if (dr["DOC_STATUS"].ToString().Equals("1"))
                                            _DocStatus = "RELEASED";
                                        else if (dr["DOC_STATUS"].ToString().Equals("0"))
                                            _DocStatus = "WORK IN PROGRESS";
                                    }
                                    // Only work-in-progress documents with a workflow and team id
                                    // 0 are checked for the user being in the active stage; a
                                    // failing check call leaves the row as it is.
                                    if (blnWorkFlowExist && _DocStatus.Equals("WORK IN PROGRESS") && iWFTeamId == 0)
                                    {
                                        if (oDocTools.CurrUsrInActStage(iIDOC, "DOC", ref blnCurrentUser, ref sErr) == 1)
                                        {
                                            if (!blnCurrentUser)
                                            {
                                                dr["ERROR"] = "Only Current stage user can  release transmittal";
                                                oDsDocDetails.AcceptChanges();
                                            }
                                        }
                                    }
                                }
                            }
                            // The second round of errors is copied to oDsHelp and those rows are
                            // removed; the loop walks the Select array, so removing rows does not
                            // disturb it.
                            drError1 = oDsDocDetails.Tables[0].Select("ERROR IS NOT NULL");
                            if (drError1 != null && drError1.Length > 0)
                            {
                                oDsHelp.Merge(drError1);
                                oDsHelp.AcceptChanges();
                                foreach (DataRow dr in drError1)
                                {
                                    oDsDocDetails.Tables[0].Rows.Remove(dr);
                                    oDsDocDetails.AcceptChanges();
                                }
                            }
                            // This fires when both groups have at least one row. One linked
                            // document mixed with several unlinked ones, or the reverse, is
                            // rejected.
                            if (oDsDocDetails.Tables[0].Select("HAS_WF=1").Length > 0 && oDsDocDetails.Tables[0].Select("HAS_WF=0").Length > 0)
                            {
                                // The ApplicationException lands in the catch at the end of the
                                // method, which shows its text in a message box and logs it.
                                throw new System.ApplicationException("Documents with Linked Workflow or Linked object & Documents without Linked workflows cannot exist together in a Transmittal. Please select either one of them.");
                            }
                            // For a release transmittal only documents at stage type 2, which the
                            // error text calls the transmittal stage, remain.
                            if (eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.TRANSMITTAL_RELEASE)
                            {
                                drError = oDsDocDetails.Tables[0].Select("HAS_WF=0");
                                if (drError.Length > 0 && oDsDocDetails.Tables[0].Select("HAS_WF=1").Length > 0)
                                {
                                    //Do Nothing
                                }
                                else
                                {
                                    // A null STAGE_TYPE, for a document the stage query did not
                                    // return, is rejected too.
                                    drError = oDsDocDetails.Tables[0].Select("STAGE_TYPE <> 2 OR STAGE_TYPE IS NULL");
                                    if (drError != null && drError.Length > 0)
                                    {
                                        foreach (DataRow dr in drError)
                                        {
                                            dr["ERROR"] = "You cannot add this document to Release transmittal as the selected document is not in transmittal stage";
                                        }
                                        oDsHelp.Merge(drError);
                                        oDsHelp.AcceptChanges();
                                        foreach (DataRow dr in drError)
                                        {
                                            oDsDocDetails.Tables[0].Rows.Remove(dr);
                                            oDsDocDetails.AcceptChanges();
                                        }
                                    }
                                    // Nothing is left: the details dialog explains why, and OK or
                                    // Cancel ends the call.
                                    if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count == 0)
                                    {
                                        sMessage = "None of the selected document(s) can be added to the transmittal. Please click show details for \nmore information";
                                        frmMessageDetails oMsgDetails = new frmMessageDetails(MessageBoxIcon.Information, ref oTools);
                                        oMsgDetails.sShowMessage = sMessage;
                                        oMsgDetails.UIFrom = "Transmittal Tools";
                                        oMsgDetails.oDsValues = oDsHelp;
                                        oMsgDetails.ShowDialog();
                                        if (oMsgDetails.DialogResult == "OK")
                                        {
                                            blnChange = false;
                                            return;
                                        }
                                        else if (oMsgDetails.DialogResult.ToUpper() == "CANCEL")
                                        {
                                            blnChange = false;
                                            return;
                                        }
                                    }
                                }
                            }
                            // Final release first merges stage-4 information, queried with the
                            // sdocIds list built earlier, and then lets RemoveNonFinalStageDocs
                            // check the queue entries.
                            if (eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.FINAL_RELEASE)
                            {
                                if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                                {
                                    string[] strW1 = new string[1];
                                    strW1[0] = "*, SELECT DISTINCT WRSS.STAGE_TYPE, WT.WF_TEAM_NAME, WR.OBJECT_ID AS IDOC_ID FROM WF_RUN WR " +
                                                "  INNER JOIN WF_RUN_ROUTING_HISTORY WH ON  WH.GUIDED_UNGUIDED=1 AND WH.STATUS=0 AND WR.RUN_ID=WH.RUN_ID " +
                                                " INNER JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID = WR.WF_TEAM_ID " +
                                                " INNER JOIN WF_RUN_STAGE_STATUS WRSS ON WRSS.ROUTING_ID = WH.ROUTING_ID WHERE " +
                                                "WR.OBJECT_TYPE='DOC' AND (WRSS.STAGE_TYPE = 4) " +
                                                " AND WR.OBJECT_ID in(" + sdocIds + ")";
                                    iRetVal = oTools.GetData(oTools.Native, strW1, ref oDsWorkFlowStages, ref sErr);
                                    if (oDsWorkFlowStages != null && oDsWorkFlowStages.Tables.Count > 0 && oDsWorkFlowStages.Tables[0].Rows.Count > 0)
                                    {
                                        oDsDocDetails.Tables[0].PrimaryKey = new DataColumn[] { oDsDocDetails.Tables[0].Columns["IDOC_ID"] };
                                        oDsWorkFlowStages.Tables[0].PrimaryKey = new DataColumn[] { oDsWorkFlowStages.Tables[0].Columns["IDOC_ID"] };
                                        oDsDocDetails.Tables[0].Merge(oDsWorkFlowStages.Tables[0]);
                                        oDsDocDetails.AcceptChanges();
                                    }
                                    // Rejected documents and tasks are added to oDsHelp by this
                                    // call and removed from oDsDocDetails in place.
                                    RemoveNonFinalStageDocs(ref oDsDocDetails, ref bCheckForOtherqueue, ref sErr);
                                }
                                if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count == 0)
                                {
                                    sMessage = "None of the selected documents can be added to the transmittal. Please click show details for \nmore information";
                                    frmMessageDetails oMsgDetails = new frmMessageDetails(MessageBoxIcon.Information, ref oTools);
                                    oMsgDetails.sShowMessage = sMessage;
                                    oMsgDetails.UIFrom = "Transmittal Tools";
                                    oMsgDetails.oDsValues = oDsHelp;
                                    oMsgDetails.ShowDialog();
                                    if (oMsgDetails.DialogResult.ToUpper() == "OK")
                                    {
                                        blnChange = false;
                                        return;
                                    }
                                    else if (oMsgDetails.DialogResult.ToUpper() == "CANCEL")
                                    {
                                        blnChange = false;
                                        return;
                                    }
                                }
                            }
                           // Documents that passed every filter are checked against transmittals
                           // that are still at TRANS_STATUS 0 in the same category.
                           if(oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                            {
                                string sdocIDs = string.Empty;
                                DataRow[] drError2 = null;
                                foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                                {
                                    if (sdocIDs == string.Empty)
                                        sdocIDs = dr["IDOC_ID"].ToString();
                                    else
                                        sdocIDs = sdocIDs + "," + dr["IDOC_ID"].ToString();
                                }
                                if (sdocIDs != string.Empty)
                                {
                                    sdocIDs = ToIdList(sdocIDs);
                                    oTemp = new DataSet();
                                    // Finds queue entries with STATUS 1 that already sit on a
                                    // transmittal with TRANS_STATUS 0 of this category, one row
                                    // per transmittal and document.
                                    strWQuery[0] = "*,SELECT TD.TRANS_ID,TQ.OBJECT_ID FROM TRANS_DOC_DET TD INNER JOIN TRANS_QUEUE TQ " +
                                                    " ON TD.QUEUE_ID = TQ.QUEUE_ID AND " +
                                                    " TQ.OBJECT_TYPE = 'DOC' AND TQ.STATUS = 1 " +
                                                    " AND TQ.OBJECT_ID IN (" + sdocIDs + ") " +
                                                    " INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TD.TRANS_ID AND TM.TRANS_STATUS = 0 " +
                                                    " AND TM.TRANS_CATEGORY = " + ((int)eTransCategory).ToString() + " GROUP BY TD.TRANS_ID,TQ.OBJECT_ID";
                                    iRetVal = oTools.GetData(oTools.Native, strWQuery, ref oTemp, ref sErr);
                                    if (oTemp != null && oTemp.Tables.Count > 0 && oTemp.Tables[0].Rows.Count > 0)
                                    {
                                        // When the hit count equals the number of remaining rows,
                                        // say 3 documents and 3 hits, all are rejected and the
                                        // dialog ends the call on OK, Cancel or No.
                                        if (oTemp.Tables[0].Rows[0]["TRANS_ID"].ToString() != string.Empty && oTemp.Tables[0].Rows.Count == oDsDocDetails.Tables[0].Rows.Count)
                                        {
                                            foreach (DataRow dr in oTemp.Tables[0].Rows)
                                            {
                                                // Each hit is looked up by its OBJECT_ID. The first
                                                // matching row gets the ERROR text, is copied into
                                                // oDsHelp's first table by ImportRow with all its
                                                // values, and is then removed.
                                                drError2 = oDsDocDetails.Tables[0].Select("IDOC_ID =" + dr["OBJECT_ID"]?.ToString());
                                                drError2[0]["ERROR"] = "You cannot add this document to the transmittal as it is already added to another transmittal, which is yet to be released.";
                                                oTemp.AcceptChanges();
                                                oDsHelp.Tables[0].ImportRow(drError2[0]);
                                                oDsHelp.AcceptChanges();
                                                oDsDocDetails.Tables[0].Rows.Remove(drError2[0]);
                                                oDsDocDetails.AcceptChanges();
                                            }
                                            sMessage = "\nNone of the selected documents can be added to the transmittal. Please click show details for \nmore information";
                                           frmMessageDetails oMsgDetails = new frmMessageDetails(MessageBoxIcon.Information, ref oTools);
                                            oMsgDetails.sShowMessage = sMessage;
                                            oMsgDetails.UIFrom = "Transmittal Tools";
                                            oMsgDetails.oDsValues = oDsHelp;
                                            oMsgDetails.ShowDialog();
                                            if (oMsgDetails.DialogResult == "OK")
                                            {
                                                blnChange = false;
                                                return;
                                            }
                                            else if (oMsgDetails.DialogResult == "Cancel")
                                            {
                                                blnChange = false;
                                                return;
                                            }
                                            else if (oMsgDetails.DialogResult == "No")
                                            {
                                                blnChange = false;
                                                return;
                                            }
                                        }
                                        else if (oTemp.Tables[0].Rows[0]["TRANS_ID"].ToString() != string.Empty && oTemp.Tables[0].Rows.Count < oDsDocDetails.Tables[0].Rows.Count)
                                        {
                                            foreach (DataRow dr in oTemp.Tables[0].Rows)
                                            {
                                                drError2 = oDsDocDetails.Tables[0].Select("IDOC_ID =" + dr["OBJECT_ID"]?.ToString());
                                                drError2[0]["ERROR"] = "Document is already added to another transmittal, which is yet to be released.";
                                                oTemp.AcceptChanges();
                                                oDsHelp.Tables[0].ImportRow(drError2[0]);
                                                oDsHelp.AcceptChanges();
                                                oDsDocDetails.Tables[0].Rows.Remove(drError2[0]);
                                                oDsDocDetails.AcceptChanges();
                                            }
                                        }
                                    }
                                } 
                                // When task-linked documents were found, documents on that list go
                                // to oDsDocsDetails as task queue rows and the others go through
                                // GetDocQueueDetails; without task rows, every remaining document
                                // goes through it.
                                if (oDsTaskQueueDetails != null && oDsTaskQueueDetails.Tables.Count > 0 && oDsTaskQueueDetails.Tables[0].Rows.Count > 0)
                                {
                                    string _taskIds = string.Empty;
                                    // The list is built from IDOC_ID, not TASK_ID, because it is
                                    // used to separate documents, not tasks.
                                    foreach (DataRow dr in oDsTaskQueueDetails.Tables[0].Rows)
                                    {
                                        if (_taskIds == string.Empty)
                                            _taskIds = dr["IDOC_ID"].ToString();
                                        else
                                            _taskIds = _taskIds + "," + dr["IDOC_ID"].ToString();
                                    }
                                    oDsCheckInNotRelated = oDsDocDetails.Clone();
                                    oDsDocsDetails = oDsDocDetails.Clone();
                                    DataRow[] drDocExistsInTask = null;
                                    DataRow[] drDocNotExistsInTask = null;
                                    // IN and NOT IN over the same list split the table into two
                                    // disjoint parts: with list 10,11 and rows 10 and 12, row 10
                                    // goes to the task part and 12 to the other.
                                    drDocExistsInTask = oDsDocDetails.Tables[0].Select("IDOC_ID IN ( " + _taskIds + ")");
                                    if (drDocExistsInTask != null && drDocExistsInTask.Length > 0)
                                    {
                                        oDsDocsDetails.Merge(drDocExistsInTask);
                                        oDsDocsDetails.AcceptChanges();
                                    }
                                    drDocNotExistsInTask = oDsDocDetails.Tables[0].Select("IDOC_ID NOT IN ( " + _taskIds + ")");
                                    if (drDocNotExistsInTask != null && drDocNotExistsInTask.Length > 0)
                                    {
                                        oDsCheckInNotRelated.Merge(drDocNotExistsInTask);
                                        oDsCheckInNotRelated.AcceptChanges();
                                    }
                                    // Only the documents not reached through tasks get their queue
                                    // and transmittal history here; the result lands in
                                    // oDsCheckInRelated.
                                    GetDocQueueDetails(oDsCheckInNotRelated, iqueuetype, ref oDsCheckInRelated);
                                }
                                else
                                {
                                    GetDocQueueDetails(oDsDocDetails, iqueuetype, ref oDsCheckInRelated);
                                }
                                // oDsResult gets two tables. DOC_QUEUE is shaped like the document
                                // queue result, or like the task rows when every document was
                                // task-linked and the document query was skipped. TASK_DOC_QUEUE
                                // starts without columns and takes the task rows' schema when they
                                // are merged into it.
                                oDsResult = new DataSet();
                                if (oDsCheckInRelated != null && oDsCheckInRelated.Tables.Count > 0)
                                {
                                    oDsResult.Tables.Add(oDsCheckInRelated.Tables[0].Clone());
                                }
                              else if (oDsDocsDetails != null && oDsDocsDetails.Tables.Count > 0)
                                {
                                    oDsResult.Tables.Add(oDsDocsDetails.Tables[0].Clone());
                                }
                                oDsResult.Tables[0].TableName = "DOC_QUEUE";
                                oDsResult.Tables.Add("TASK_DOC_QUEUE");
                                if (oDsCheckInRelated != null && oDsCheckInRelated.Tables.Count > 0 && oDsCheckInRelated.Tables[0].Rows.Count > 0)
                                {
                                    oDsResult.Tables[0].Merge(oDsCheckInRelated.Tables[0]);
                                    oDsResult.AcceptChanges();
                                }
                                if (oDsDocsDetails != null && oDsDocsDetails.Tables.Count > 0 && oDsDocsDetails.Tables[0].Rows.Count > 0)
                                {
                                    oDsResult.Tables[1].Merge(oDsDocsDetails.Tables[0]);
                                    oDsResult.AcceptChanges();
                                }
                                // oDsHelp now holds every row rejected since it was reset, so one
                                // dialog covers all the filters; only YES goes on, while NO or
                                // CANCEL return.
                                if (oDsHelp != null && oDsHelp.Tables.Count > 0 && oDsHelp.Tables[0].Rows.Count > 0)
                                {
                                    sMessage = " Some of the selected documents cannot be added to transmittal. Only rest of the documents \n will be added to the transmittal grid. Do you wish to continue?\n Please  click on Show details for more information";
                                    frmMessageDetails oMsgDetails = new frmMessageDetails(System.Windows.Forms.MessageBoxIcon.Information,ref oTools );
                                    oMsgDetails.sShowMessage = sMessage;
                                    oMsgDetails.UIFrom = "Transmittal Queue";
                                    oMsgDetails.oDsValues = oDsHelp;
                                    oMsgDetails.ShowDialog();
                                    if (oMsgDetails.DialogResult.ToUpper() == "YES")
                                    {
                                        blnChange = true;
                                    }
                                    else if (oMsgDetails.DialogResult.ToUpper() == "NO")
                                    {
                                        blnChange = false;
                                        return;
                                    }
                                    else if (oMsgDetails.DialogResult.ToUpper() == "CANCEL")
                                    {
                                        blnChange = false;
                                        return;
                                    }
                                }
                                if (blnChange)
                                {
                                    // true and mode 2 hand the two-table result to the form
                                    // together with the order, the transmittal type and the
                                    // caller's refresh flag.
                                    oTools.oIShowObj.ShowTransmittalFrmWS(true, sOrderId, sOrderNo, oDsResult, (int)eTransCategory, transType, transTypeId, ref bRfrshWSByTransRelease, 2, eCallFrom);
                                }
                                else
                                {
                                    if (oDsCheckInRelated != null && oDsCheckInRelated.Tables.Count > 0 && oDsCheckInRelated.Tables[0].Rows.Count == 0 && oDsDocsDetails != null && oDsDocsDetails.Tables.Count > 0 && oDsDocsDetails.Tables[0].Rows.Count == 0)
                                        return;
                                }
                            }
                        }
                        else
                        {
                            // Validation failed: a non-empty sErr becomes an exception shown by
                            // the catch; otherwise the call ends silently.
                            if (sErr.Length > 0)
                                throw new System.ApplicationException(sErr);
                            return;
                        }
                    }
                    else if (eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.ADD_TRANSMITTAL)
                    {
                        // ADD_TRANSMITTAL reloads the selected documents through
                        // GetDocDetailsForTransmittal, which marks them SELECTED 1 with QUEUE_ID
                        // 0, and opens the form in mode 1; no workflow or queue filter applies.
                        string sDocIDS = string.Empty;
                        if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                            {
                                if (sDocIDS == string.Empty)
                                    sDocIDS = dr["IDOC_ID"].ToString();
                                else
                                    sDocIDS = sDocIDS + "," + dr["IDOC_ID"].ToString();
                            }
                            if (sDocIDS != string.Empty)
                            {
                                //To fetch along with the rev no value
                                iRetVal = GetDocDetailsForTransmittal(sDocIDS, ref oDsDocsDetails, ref sErr);
                                // A -1 from the loader becomes an exception, so its error text
                                // reaches the message box.
                                if (iRetVal < 0)
                                    throw new Exception(sErr);
                                if (iRetVal == 1 && oDsDocsDetails != null && oDsDocsDetails.Tables.Count > 0 && oDsDocsDetails.Tables[0].Rows.Count > 0)
                                {
                                    oTools.oIShowObj.ShowTransmittalFrmWS(true, sOrderId, sOrderNo, oDsDocsDetails, (int)eTransCategory, transType, transTypeId, ref bRfrshWSByTransRelease, 1, eCallFrom);
                                }
                            }
                        }
                    }
                    else if (eTransCategory == Shared.Enumerators.Transmittal.TransmittalCategory.CREATE)
                    {
                        // CREATE takes the same steps as ADD_TRANSMITTAL; only the category passed
                        // to the form differs.
                        string sDocIDS = string.Empty;
                        if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in oDsDocDetails.Tables[0].Rows)
                            {
                                if (sDocIDS == string.Empty)
                                    sDocIDS = dr["IDOC_ID"].ToString();
                                else
                                    sDocIDS = sDocIDS + "," + dr["IDOC_ID"].ToString();
                            }
                            if (sDocIDS != string.Empty)
                            {
                                //To fetch along with the rev no value
                                iRetVal = GetDocDetailsForTransmittal(sDocIDS, ref oDsDocsDetails, ref sErr);
                                if (iRetVal < 0)
                                    throw new Exception(sErr);
                                if (iRetVal == 1 && oDsDocsDetails != null && oDsDocsDetails.Tables.Count > 0 && oDsDocsDetails.Tables[0].Rows.Count > 0)
                                {
                                    oTools.oIShowObj.ShowTransmittalFrmWS(true, sOrderId, sOrderNo, oDsDocsDetails, (int)eTransCategory, transType, transTypeId, ref bRfrshWSByTransRelease, 1, eCallFrom);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception Ex)
            {
                // Every exception in the method ends here: its message is shown, the full details
                // are logged, and nothing is rethrown.
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "AddWSDocsToTransmittal", "TransmittalTools", "Document");
                }
                catch
                { }
            }
            finally
            {
                oDsCheckInRelated = null;
                oDtDocsDetails = null;
                // Setting the parameter to null clears only this method's reference; the caller's
                // DataSet keeps the added columns and the removed rows.
                oDsDocDetails = null;
                oTemp = null;
                oTransmittalMaster = null;
            }
        }

        /// <summary>
        /// Task counterpart of GetDocQueueDetails. For the tasks in oDsTaskDetails it reads into
        /// oDsTaskQueDocDetails the documents linked to tasks queued to the current user, with
        /// their link type and origin, and the released transmittals of those documents. The first
        /// row's ORDER_ID filters by order through ALRARO_HEADER. Errors are shown and logged, not
        /// returned.
        /// </summary>
        private void GetTaskQueueDetails(DataSet oDsTaskDetails, int iQueueType, ref DataSet oDsTaskQueDocDetails)
        {
            string[] strQueTaskDetails = new string[2];
            string strSQL = string.Empty;
            int iRetVal = -1;
            Int32 iOrderID = -1;
            // Replaced before anything else, as in GetDocQueueDetails, so the caller receives a
            // new DataSet.
            oDsTaskQueDocDetails = new DataSet();
            string sTaskLinkField = string.Empty;
            string strTaskIds = string.Empty;
            DocumentTools oTransmittalTools = new Utilities.DocumentTools(ref oTools);
            try
            {
                if (oDsTaskDetails != null && oDsTaskDetails.Tables.Count > 0 && oDsTaskDetails.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in oDsTaskDetails.Tables[0].Rows)
                    {
                        if (strTaskIds == string.Empty)
                            strTaskIds = dr["TASK_ID"].ToString();
                        else
                            strTaskIds = strTaskIds + "," + dr["TASK_ID"].ToString();
                    }
                    strTaskIds = ToIdList(strTaskIds);
                    // Convert.ToInt32 throws on an empty or non-numeric ORDER_ID, which ends in
                    // the message box below; unlike GetDocQueueDetails there is no -2 fallback
                    // here.
                    iOrderID = Convert.ToInt32(oDsTaskDetails.Tables[0].Rows[0]["ORDER_ID"].ToString());
                    // A subtask's TASK_NAME is built as its parent's name, an arrow and its own
                    // name, such as "Design -> Piping"; a task without PARENT_ID keeps its own
                    // name.
                    strQueTaskDetails[0] = "*, SELECT ALRARO_DETAILS.TASK_ID, DIS.ORIGIN_NAME,DIS.ORIGIN_TYPE, '' AS P_TRANS_REF_NO,'' AS P_RELEASED_ON," +
                   " CASE WHEN ALRARO_DETAILS.PARENT_ID IS NULL THEN TASK_NAME ELSE " +
                   " (SELECT TASK_NAME FROM ALRARO_DETAILS ALRARO_PARENT WHERE ALRARO_PARENT.TASK_ID = ALRARO_DETAILS.PARENT_ID) ";
                    // String concatenation differs by database: + on SQL Server and || otherwise.
                    if (oTools.DB_Type == Shared.Enumerators.ControlData.DatabaseType.DB_SQL)
                    {
                        strQueTaskDetails[0] += " + ' -> ' " +
                                                " +  TASK_NAME END AS TASK_NAME, ";
                    }
                    else
                    {
                        strQueTaskDetails[0] += " || ' -> ' " +
                                            " ||  TASK_NAME END AS TASK_NAME, ";
                    }
                    if (iOrderID.ToString().Trim() != "-1")
                    {
                         // LINK_TYPE_DESC maps LINK_TYPE 0 to Link and 1 to Refer, and
                         // AddWSDocsToTransmittal drops the Refer rows. The DIS subquery unions
                         // vendors, customers, other units and disciplines with ORIGIN_ID 1, 0, 2
                         // and 3, matched on the task's origin codes to give ORIGIN_NAME and
                         // ORIGIN_TYPE.
                         strQueTaskDetails[0] +=  
                        " UPPER(CASE ISNULL(FI.COUT_BY,'') WHEN '' THEN (CASE ISNULL(FI.FILE_TYPE,'') WHEN '' THEN '.UNKNOWN' ELSE FI.FILE_TYPE END) ELSE '.CHECKOUTICON' END) AS FILE_ICONS, " +
                        "CASE ALRARO_OBJECTS.LINK_TYPE WHEN 0 THEN 'Link' WHEN 1 THEN 'Refer' END LINK_TYPE_DESC,ALRARO_OBJECTS.LINK_TYPE," +
                    "DOC_INFO.DOC_NO AS DOC_NO,DOC_INFO.INT_APPR_STATUS_CODE AS INTERNAL_STATUS_CODE, DOC_INFO.INT_REV_NO AS REVISION_NO, DOC_INFO.DOC_DESCRIPTION AS DOC_DESCRIPTION,DOC_INFO.SHEET_NO AS SHEET_NO,DOC_INFO.SHEET_SIZE AS SHEET_SIZE,DOC_INFO.NO_OF_SHEETS AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC,DOC_INFO.VENDOR_DOC_NO AS VENDOR_DOC_NO,DOC_INFO.CLIENT_DOC_NO AS CLIENT_DOC_NO, DOC_INFO.APR_REQ_CODE,isnull(DOC_INFO.USER_REV_NO_STATUS,0)AS USER_REV_NO_STATUS,DOC_INFO.OVERRIDEN_BY,DOC_INFO.REV_NO_VALUE, isnull(DOC_INFO.USER_REV_NO_VALUE,DOC_INFO.REV_NO_VALUE) as USER_REV_NO_VALUE,DOC_INFO.VERSION_NO, " +
                    "TRANS_QUEUE.QUEUE_ID AS QUEUE_ID,  DOC_INFO.IDOC_ID as IDOC_ID, 0 as SELECTED, " +
                    "FI.ORIGINAL_F_NAME , GENEALOGY.GENEALOGY_STRING , DOC_INFO.FILE_ID " +
                    "FROM ALRARO_DETAILS INNER JOIN ALRARO_OBJECTS ON ALRARO_DETAILS.TASK_ID = ALRARO_OBJECTS.TASK_ID AND ALRARO_OBJECTS.OBJECT_TYPE=0 " +
                    "INNER JOIN DOC_INFO ON ALRARO_OBJECTS.OBJECT_ID = DOC_INFO.IDOC_ID INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                    "INNER JOIN " +
                                     " (SELECT " +
                                     " T3.* " +
                                     " FROM " +
                                     " (SELECT T1.*, " +
                                     "T2.ROUTING_SUB_ID ROUTING_SUB_IDS, " +
                                    "SENT_TO " +
                                     " FROM TRANS_QUEUE T1 INNER JOIN " +
                                     " (SELECT RUN_ID,ROUTING_ID,ROUTING_SUB_ID, " +
                                     "SENT_TO " +
                                     " FROM  " +
                                     " WF_RUN_ROUTING_HISTORY R1 WHERE " +
                                     " STATUS = 0  AND SENT_TO = " + " N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                                     "AND EXISTS (SELECT QUEUE_ID FROM TRANS_QUEUE R2 WHERE " +
                                     "R1.RUN_ID = R2.RUN_ID " +
                                     "AND R1.ROUTING_ID = R2.NEXT_ROUTING_ID AND R1.ROUTING_SUB_ID >= R2.NEXT_ROUTING_SUB_ID " +
                                     "AND R1.ROUTING_SUB_ID < R2.NEXT_ROUTING_SUB_ID + R2.NEXT_STAGE_USER_COUNT AND STATUS = 0 " +
                                     "AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + " )) T2 " +
                                     "ON T1.RUN_ID = T2.RUN_ID AND T1.NEXT_ROUTING_ID = T2.ROUTING_ID) T3 " +
                                     "WHERE    ROUTING_SUB_IDS >= NEXT_ROUTING_SUB_ID AND ROUTING_SUB_IDS < " +
                                     "NEXT_ROUTING_SUB_ID " +
                                     "+ NEXT_STAGE_USER_COUNT AND STATUS = 0 AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + " ) " +
                    "TRANS_QUEUE ON  ALRARO_DETAILS.TASK_ID = TRANS_QUEUE.OBJECT_ID AND TRANS_QUEUE.OBJECT_TYPE='TSK' " +
                    "AND ALRARO_DETAILS.TASK_ID IN (" + strTaskIds + ") INNER JOIN ALRARO_HEADER ON ALRARO_DETAILS.ALRARO_ID =  ALRARO_HEADER.ALRARO_ID " +
                    "INNER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY " +
                     "LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE " +
                     "LEFT JOIN(select VENDOR_CODE DISCIPLINE_CODE,VENDOR_NAME ORIGIN_NAME , 'V' ORIGIN_CODE,1 ORIGIN_ID,'Vendor' ORIGIN_TYPE from VENDOR_HDR_MST UNION " +
                                      "select  CUSTOMER_CODE DISCIPLINE_CODE,NAME ORIGIN_NAME , 'C' ORIGIN_CODE,0 ORIGIN_ID,'Customer' ORIGIN_TYPE" +
                                      "  from CUSTOMER_MSTR  UNION select OTHER_UNIT_CODE DISCIPLINE_CODE,OTHER_UNIT_NAME ORIGIN_NAME , 'O' ORIGIN_CODE ,2 ORIGIN_ID, 'Other Unit' ORIGIN_TYPE from OTHUNIT_HDR_MSTR "+
                                   "  UNION select DISPLN_CODE DISCIPLINE_CODE,DISPLN_NAME ORIGIN_NAME , 'I' ORIGIN_CODE,3 ORIGIN_ID,'Internal'ORIGIN_TYPE from DISCIPLINE_MSTR " +
                                    " )DIS ON DIS.DISCIPLINE_CODE=ALRARO_DETAILS.ORGIN_NAME_CODE AND DIS.ORIGIN_ID = ALRARO_DETAILS.DOC_ORGIN_CODE " +
                                    " WHERE (TRANS_QUEUE.SENT_TO =  " + " N'" + oTools.CompileSQL(oTools.LoginName) + "')  AND " +
                                    "(TRANS_QUEUE.OBJECT_TYPE = 'TSK') AND (TRANS_QUEUE.STATUS = " + (0).ToString().Trim() + ") " +
                                    "AND (TRANS_QUEUE.QUEUE_TYPE = " + iQueueType.ToString().Trim() + ") AND (ALRARO_HEADER.ORDER_ID = " + iOrderID.ToString().Trim() + ")" + sTaskLinkField;
                    }

                    // Lists released transmittals (TRANS_STATUS 1 or 2) of documents linked to any
                    // task queued to the user for this order, newest TRANS_ID first. CLIENT_CODE
                    // comes from the genealogy map when the document's ORDER_ID is null or -2, and
                    // from the order's status codes otherwise.
                    strQueTaskDetails[1] = "*,SELECT TD.IDOC_ID,TD.INT_REV_NO,TD.TRANS_ID,TM.TRANS_REF_NO,TM.TRANS_CATEGORY,TM.RELEASED_ON, CONVERT(VARCHAR,TM.RELEASED_ON) AS RELEASED_ON_STR, CASE WHEN ISNULL(WS.ORDER_ID,-2)=-2 THEN DM.CLIENT_CODE ELSE OAM.CLIENT_CODE END AS CLIENT_CODE, TD.REV_NO_VALUE,TD.APP_STAT_CODE FROM TRANS_DOC_DET TD " +
                    "INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID=TD.TRANS_ID " +
                    "AND (TM.TRANS_STATUS=1 OR TM.TRANS_STATUS=2) " +
                    "INNER JOIN (SELECT DOC_INFO.IDOC_ID,DOC_INFO.ORDER_ID,DOC_INFO.GENO_KEY FROM ALRARO_DETAILS INNER JOIN ALRARO_OBJECTS ON ALRARO_DETAILS.TASK_ID = ALRARO_OBJECTS.TASK_ID INNER JOIN DOC_INFO ON  ALRARO_OBJECTS.OBJECT_TYPE=0 AND ALRARO_OBJECTS.OBJECT_ID = DOC_INFO.IDOC_ID INNER JOIN " +
                    "(SELECT " +
                     " T3.* " +
                     " FROM " +
                     " (SELECT T1.*, " +
                     "T2.ROUTING_SUB_ID ROUTING_SUB_IDS, " +
                     "SENT_TO " +
                     " FROM TRANS_QUEUE T1 INNER JOIN " +
                     " (SELECT RUN_ID,ROUTING_ID,ROUTING_SUB_ID, " +
                     "SENT_TO " +
                     " " +
                     "  FROM " +
                     " WF_RUN_ROUTING_HISTORY R1 WHERE " +
                     " STATUS = 0 AND SENT_TO = " + " N'" + oTools.CompileSQL(oTools.LoginName) + "'  AND EXISTS (SELECT QUEUE_ID FROM TRANS_QUEUE R2 WHERE " +
                     " R1.RUN_ID = R2.RUN_ID " +
                     " AND R1.ROUTING_ID = R2.NEXT_ROUTING_ID AND R1.ROUTING_SUB_ID >= R2.NEXT_ROUTING_SUB_ID " +
                     " AND R1.ROUTING_SUB_ID < R2.NEXT_ROUTING_SUB_ID + R2.NEXT_STAGE_USER_COUNT AND STATUS = 0 " +
                     " AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + " )) T2 " +
                     " ON T1.RUN_ID = T2.RUN_ID AND T1.NEXT_ROUTING_ID = T2.ROUTING_ID) T3 " +
                     " WHERE    ROUTING_SUB_IDS >= NEXT_ROUTING_SUB_ID AND ROUTING_SUB_IDS < " +
                     "NEXT_ROUTING_SUB_ID " +
                     " + NEXT_STAGE_USER_COUNT AND STATUS = 0 AND QUEUE_TYPE = " + iQueueType.ToString().Trim() + ") " +
                     "TRANS_QUEUE ON  ALRARO_DETAILS.TASK_ID = TRANS_QUEUE.OBJECT_ID AND TRANS_QUEUE.OBJECT_TYPE='TSK' " +
                     " INNER JOIN ALRARO_HEADER ON ALRARO_DETAILS.ALRARO_ID =  ALRARO_HEADER.ALRARO_ID WHERE " +
                     " (TRANS_QUEUE.SENT_TO = " + " N'" + oTools.CompileSQL(oTools.LoginName) + "' ) " +
                     " AND (TRANS_QUEUE.OBJECT_TYPE = 'TSK') AND (TRANS_QUEUE.STATUS = 0) AND (TRANS_QUEUE.QUEUE_TYPE = " + iQueueType.ToString().Trim() +
                     " ) AND (ALRARO_HEADER.ORDER_ID = " + iOrderID.ToString().Trim() + " ) ) WS ON WS.IDOC_ID = TD.IDOC_ID " +
                     "LEFT JOIN ORDER_APP_STATUS_CODES OAM ON TD.APP_STAT_CODE = OAM.APP_STAT_CODE AND WS.ORDER_ID = OAM.ORDER_ID " +
                     "LEFT JOIN DP_LEVEL_DOC_APPR_MAP DM ON WS.GENO_KEY = DM.GENO_KEY AND DM.APP_STAT_CODE = TD.APP_STAT_CODE " +
                     "ORDER BY TD.TRANS_ID DESC,RELEASED_ON DESC";
                }

                // GetData and the revision step run as in GetDocQueueDetails, matching rows on
                // IDOC_ID; a -1 from the revision step becomes an exception carrying strSQL.
                iRetVal = oTools.GetData(oTools.Native, strQueTaskDetails, ref oDsTaskQueDocDetails, ref strSQL);
                if (iRetVal == 1)
                {//To add revision values for document
                    if (oTransmittalTools.AddTransmttalDetails(ref oDsTaskQueDocDetails, "IDOC_ID", ref strSQL) == -1)
                        throw new Exception(strSQL);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1482"), 1903001, true) + Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "GetTaskQueueDetails", "", "Transmittal");
                }
                catch { }
            }
            finally
            {
                strQueTaskDetails = null;
                oTransmittalTools = null;
            }
        }

    }
}

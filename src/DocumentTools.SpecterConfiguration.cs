/*
 * Reads and updates document records through oTools query and execute calls. The jobs are:
 * resolving a document's disposition and distribution settings, force-deleting documents in bulk,
 * reading and updating transmittal approval details, updating approval codes and milestone
 * percentages, reading a user revision number, copying a main document file with its linked files,
 * and raising replication requests. Each method reports status through an int return and an error
 * string passed by reference; all but Update_ApprovalCodes catch exceptions, log them through
 * oTools.ErrorLog and return -1. SQL is built by concatenating ids and values, with text values
 * passed through oTools.CompileSQL, and is sent as a string array so one call can return several
 * tables or run several statements. Besides oTools, the methods share instance state: oCsecurity,
 * bSecurity and iUpdateClientRefOnly.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Shared;
using WSecurity;
using Nucleus_GateWay;
using FileManager;
using WMsg;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Gathers a document's specter disposition and distribution option, its canceled PDF
        /// associations for one revision and version, and its genealogy distribution flags, and
        /// returns the three result tables in oDsSpecter. oDsSpecter is replaced by an empty
        /// DataSet before any check, so a failing call never hands back a result from an earlier
        /// call. The method returns 1 on success; on any failed check it returns -1 with rsErr set.
        /// </summary>
        public int Get_SpecterFileConfiguration(int viDocID, int viRevNo, int viVerNo, ref DataSet oDsSpecter, ref string rsErr)
        {
            // iRetVal holds each GetData status, while iReturn stays -1 until every step has
            // passed and is set to 1 only after the try block.
            int iRetVal = -1;
            int iReturn = -1;
            int iCountRev = 0;
            int iCountRevRev = 0;
            int iDocCount = 0;
            string[] sSQL = null;

            DataSet ods = new DataSet();
            DataSet oDsData = new DataSet();
            oDsSpecter = new DataSet();

            try
            {
                // A zero document id is rejected before any query is sent.
                if (viDocID == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6306"), 2020059, true);
                    return iReturn;
                }

                // A revision of -1 means the current one. INT_REV_NO is read from DOC_INFO and
                // replaces viRevNo, so the existence check and the association query below use it;
                // for example, -1 with a stored INT_REV_NO of 3 continues as revision 3.
                if (viRevNo == -1)
                {
                    sSQL = null;
                    sSQL = new string[1];
                    sSQL[0] = "*, SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref ods, ref rsErr);
                    // A GetData status other than 1 returns -1 and leaves rsErr as GetData filled
                    // it.
                    if (iRetVal != 1) return iReturn;
                    // The checks that follow fail on a null dataset, no tables, no rows or a blank
                    // INT_REV_NO. Each uses the same message but its own number, so rsErr shows
                    // which step stopped the call.
                    if (ods == null)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020060, true);
                        return iReturn;
                    }
                    if (ods.Tables.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020061, true);
                        return iReturn;
                    }
                    if (ods.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020062, true);
                        return iReturn;
                    }
                    if (ods.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim().Equals(""))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020063, true);
                        return iReturn;
                    }
                    // The value was checked for blank text only, so non-numeric text makes
                    // Convert.ToInt32 throw, and the catch turns that into a -1 return.
                    viRevNo = Convert.ToInt32(ods.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim());
                }

                // The revision is counted in both DOC_INFO and DOC_INFO_REV in a single GetData
                // call. The results are read back as Tables[0] and Tables[1] in statement order,
                // and each holds one ICOUNT row.
                sSQL = null;
                sSQL = new string[2];
                ods = null;
                ods = new DataSet();
                sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO WHERE DOC_INFO.IDOC_ID = "
                    + viDocID.ToString() + " AND DOC_INFO.INT_REV_NO = " + viRevNo.ToString();
                sSQL[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_REV WHERE DOC_INFO_REV.IDOC_ID = "
                    + viDocID.ToString() + " AND DOC_INFO_REV.INT_REV_NO = " + viRevNo.ToString();
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref ods, ref rsErr);
                if (iRetVal != 1) return iReturn;
                if (ods == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020064, true);
                    return iReturn;
                }
                if (ods.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020065, true);
                    return iReturn;
                }
                if (ods.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020066, true);
                    return iReturn;
                }
                if (ods.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020067, true);
                    return iReturn;
                }
                if (ods.Tables[0].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020068, true);
                    return iReturn;
                }
                if (ods.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020069, true);
                    return iReturn;
                }
                if (ods.Tables[1].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), 2020070, true);
                    return iReturn;
                }
                // The document counts as existing when either table holds the revision. For
                // example, counts 0 and 1 give iDocCount 1 and the method goes on; counts 0 and 0
                // stop with the "not existing" message.
                iCountRev = Convert.ToInt32(ods.Tables[0].Rows[0]["ICOUNT"].ToString().Trim());
                iCountRevRev = Convert.ToInt32(ods.Tables[1].Rows[0]["ICOUNT"].ToString().Trim());
                iDocCount = iCountRev + iCountRevRev;
                if (iDocCount == 0)
                {
                    rsErr = oTools.GetMessage("Supplied document given is not existing, it may be removed from 'WRENCH'", 2020071, true);
                    return iReturn;
                }

                //Get Disposition and distrubiton option---------------------
                sSQL = null;
                // Three queries run in one call. The first joins DP_LEVEL_DOC on GENO_KEY for the
                // disposition and distribution option. The second finds Canceled associations with
                // link object type 0 for this exact document, revision and version. The third
                // reads the DISTRIBUTION_OPTION_GENEALOGY row matched on GENO_KEY.
                sSQL = new string[3];
                sSQL[0] = "*, SELECT DP_LEVEL_DOC.SPECTER_DISPOSITION, DP_LEVEL_DOC.DISTRIBUTION_OPTION "
                    + "FROM DOC_INFO INNER JOIN DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY "
                    + "WHERE DOC_INFO.IDOC_ID = " + viDocID.ToString();
                sSQL[1] = "*, SELECT DOC_INFO_ASSO.DOC_ID_ASSO,DOC_INFO_ASSO.DESCRIPTION "
                    + "FROM DOC_INFO INNER JOIN DOC_INFO_ASSO ON DOC_INFO.IDOC_ID = DOC_INFO_ASSO.LINK_OBJECT_ID "
                    + "AND DOC_INFO.INT_REV_NO = DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO "
                    + "WHERE DOC_INFO_ASSO.ASSOCIATION_TYPE = " + (int)NucleusEnumerators.DocumentPDFAssociationType.Canceled + " AND ISNULL(DOC_INFO_ASSO.LINK_OBJECT_TYPE,0) =  N'" + ((int)0).ToString() + "'"
                    + " AND DOC_INFO.IDOC_ID = " + viDocID.ToString() + " AND DOC_INFO.INT_REV_NO = " + viRevNo.ToString() + " AND DOC_INFO_ASSO.LINK_OBJECT_VER_NO =" + viVerNo.ToString();
                sSQL[2] = "*, SELECT DOC_INFO.GENO_KEY, DOC_TYPE, NEED_REF_DOC FROM DOC_INFO INNER JOIN DISTRIBUTION_OPTION_GENEALOGY ON DOC_INFO.GENO_KEY = DISTRIBUTION_OPTION_GENEALOGY.GENO_KEY WHERE DOC_INFO.IDOC_ID = " + viDocID.ToString();


                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsData, ref rsErr);
                if (iRetVal != 1) return iReturn;
                if (oDsData == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020072, true);
                    return iReturn;
                }
                if (oDsData.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020073, true);
                    return iReturn;
                }
                // Only the first table must contain a row; the association and genealogy tables
                // are not checked for rows.
                if (oDsData.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020074, true);
                    return iReturn;
                }
                // Both SPECTER_DISPOSITION and DISTRIBUTION_OPTION must hold non-blank text, and
                // either one blank stops the call with its own message.
                if (oDsData.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6960"), 2020075, true);
                    return iReturn;
                }
                if (oDsData.Tables[0].Rows[0]["DISTRIBUTION_OPTION"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6961"), 2020076, true);
                    return iReturn;
                }
                // Every path below gives oDsSpecter a Copy of the full three-table result, whether
                // or not a canceled association row with a DOC_ID_ASSO value exists.
                if (oDsData.Tables[1].Rows.Count > 0)
                {
                    if (!oDsData.Tables[1].Rows[0]["DOC_ID_ASSO"].ToString().Trim().Equals(""))
                    {
                        oDsSpecter = oDsData.Copy();
                    }
                    else
                    {
                        oDsSpecter = oDsData.Copy();
                    }
                }
                else
                {
                    oDsSpecter = oDsData.Copy();
                }

            }
            catch (Exception Ex)
            {
                // Any exception, such as a failed Int32 conversion, becomes rsErr. A failure
                // inside ErrorLog is swallowed, so the -1 return still reaches the caller.
                rsErr = Ex.Message;
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return iReturn;
            }
            iReturn = 1;
            return iReturn;
        }

        /// <summary>
        /// Force-deletes, in one bulk DeleteDocument call on a cDocument, every document whose
        /// IDOC_ID appears in the first table of voDsDocumentList. An empty table returns 1 without
        /// touching the database, while a null dataset or one with no tables returns -1.
        /// </summary>
        public int ForceRemove_Documents(DataSet voDsDocumentList, ref string rsErr)
        {
            int iReturn = -1;
            int[] iDocIDArray;
            cDocument oDocument = new cDocument(ref oTools);
            int iRetVal = -1;
            string[] sSql = new string[1];
            string[] sSql_RetVal = new string[1];
            bool bIsPermenantDelete = false;
            DataSet odata = new DataSet();
            DataRow dr = null;
            string strDeleteYN = string.Empty;
            int iPermanentDelete_DOC = 0;
            try
            {
                if (voDsDocumentList == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6299"), 2020077, true);
                    return iReturn;
                }
                if (voDsDocumentList.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6299"), 2020078, true);
                    return iReturn;
                }
                if (voDsDocumentList.Tables[0].Rows.Count == 0)
                {
                    iReturn = 1;
                    return iReturn;
                }

                // All ids are converted before the schema is fetched, so a non-numeric IDOC_ID
                // throws before any delete input is built.
                iDocIDArray = new int[voDsDocumentList.Tables[0].Rows.Count];
                for (int i = 0; i < voDsDocumentList.Tables[0].Rows.Count; i++)
                    iDocIDArray[i] = Convert.ToInt32(voDsDocumentList.Tables[0].Rows[i]["IDOC_ID"].ToString());

                oDocument = new cDocument(ref oTools);
                // GetSchema_Document fills odata for the forced bulk delete operation. The loop
                // below adds rows to its INPUT_MAIN table, and the same odata is then passed to
                // DeleteDocument.
                iRetVal = (int)oDocument.GetSchema_Document(NucleusEnumerators.Document.Operations.DeleteDocument_Forced_InBulk, ref odata, ref rsErr);

                // A non-Success code is rethrown with rsErr, so the catch logs it and returns -1.
                if (iRetVal != (int)NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(rsErr);
                }

                sSql = null;
                sSql = new string[1];
                DataSet oDs_TempSysConfig = null;
                oDs_TempSysConfig = new DataSet();
                sSql[0] = "*, SELECT ISNULL(PERMENANT_DELETE_DOCUMENT,0)AS PERMENANT_DELETE_DOCUMENT FROM SYS_CONFIG ";
                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs_TempSysConfig, ref rsErr);
                if (iRetVal != 1) { return iReturn; }

                if ((oDs_TempSysConfig != null) && (oDs_TempSysConfig.Tables[0] != null) && (oDs_TempSysConfig.Tables[0].Rows.Count > 0))
                {
                    int.TryParse(oDs_TempSysConfig.Tables[0].Rows[0]["PERMENANT_DELETE_DOCUMENT"].ToString(), out iPermanentDelete_DOC);
                }
                if (iPermanentDelete_DOC == 1)
                {
                    bIsPermenantDelete = true;
                }
                // Each INPUT_MAIN row gets a 1-based PROCESS_ID in list order next to its id; for
                // example, three listed documents get PROCESS_ID 1, 2 and 3.
                for (int i = 0; i < voDsDocumentList.Tables[0].Rows.Count; i++)
                {
                    dr = odata.Tables["INPUT_MAIN"].NewRow();
                    dr["PROCESS_ID"] = i + 1;
                    dr["IDOC_ID"] = iDocIDArray[i];
                    odata.Tables["INPUT_MAIN"].Rows.Add(dr);
                }

                // The whole batch goes to DeleteDocument in one call, and any code other than
                // Success is turned into an exception with rsErr as its message.
                iRetVal = (int)oDocument.DeleteDocument(ref odata, ref rsErr);

                if (iRetVal != (int)NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(rsErr);
                }

                iReturn = 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return iReturn;
            }
            return iReturn;
        }

        ///<summary>
        ///This method to get transmittal documents for task ojects
        ///</summary>
        ///<param name="sObjectType">Object Type</param>
        ///<param name="sObjectId">Object Id</param>
        ///<param name="roDsTransDoc">To return dataset</param>
        ///<param name="rsErr">To return error messages</param>
        ///<returns>Fucntion returns 1 if sucess else returns -1</returns>
        public int GetTransmittalDocuments(string sObjectType, int iObjectId, ref DataSet roDsTransDoc, ref string rsErr)
        {
            int iRetVal = -1;
            string[] sSQL = new string[1];
            // roDsTransDoc starts as a new empty DataSet, so a search that finds nothing still
            // returns 1 but with no tables.
            roDsTransDoc = new DataSet();
            DataSet oDsTransDoc = new DataSet();
            try
            {
                // Only the exact text "TSK" selects task queue entries; any other object type
                // queries 'DOC' entries. Both queries keep queue rows with STATUS 2 and QUEUE_TYPE
                // 0 or 1, sorted by TRANS_ID and then RELEASED_ON, both descending.
                if (sObjectType == "TSK")
                {
                    sSQL[0] = "*,SELECT TD.TRANS_ID,TD.IDOC_ID,TD.INT_REV_NO,TM.RELEASED_ON FROM TRANS_DOC_DET TD INNER JOIN TRANS_QUEUE TQ ON TQ.OBJECT_TYPE = 'TSK' AND TQ.QUEUE_ID = TD.QUEUE_ID AND TQ.STATUS = 2 AND (TQ.QUEUE_TYPE = 1  OR  TQ.QUEUE_TYPE =0) INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TD.TRANS_ID WHERE TQ.OBJECT_ID = " + iObjectId.ToString() + " ORDER BY  TD.TRANS_ID DESC,TM.RELEASED_ON DESC";
                }
                else
                {
                    sSQL[0] = "*,SELECT TD.TRANS_ID,TD.IDOC_ID,TD.INT_REV_NO,TM.RELEASED_ON FROM TRANS_DOC_DET TD INNER JOIN TRANS_QUEUE TQ ON TQ.OBJECT_TYPE = 'DOC' AND TQ.QUEUE_ID = TD.QUEUE_ID AND TQ.STATUS = 2 AND (TQ.QUEUE_TYPE = 1  OR  TQ.QUEUE_TYPE =0) INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TD.TRANS_ID WHERE TQ.OBJECT_ID = " + iObjectId.ToString() + " ORDER BY  TD.TRANS_ID DESC,TM.RELEASED_ON DESC";
                }
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsTransDoc, ref rsErr);
                // A failed GetData returns -1 straight away, with rsErr as GetData set it.
                if (iRetVal != 1) return -1;

                if (oDsTransDoc != null && oDsTransDoc.Tables.Count > 0 && oDsTransDoc.Tables[0].Rows.Count > 0)
                {
                    // Because of the descending sort, Rows[0] carries the highest TRANS_ID, and
                    // Select keeps only that transmittal's documents. For example, TRANS_ID values
                    // 12, 12 and 9 return the two rows of transmittal 12.
                    DataRow[] dr = oDsTransDoc.Tables[0].Select("TRANS_ID = " + oDsTransDoc.Tables[0].Rows[0]["TRANS_ID"].ToString());
                    if (dr != null && dr.Length > 0)
                    {
                        // Merging the selected rows creates the matching table in the empty
                        // roDsTransDoc.
                        roDsTransDoc.Merge(dr);
                    }
                }
                iRetVal = 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "GetTransmittalDocuments", "WorkSpaceCustomer"); }
                catch { }
                iRetVal = -1;
            }
            return iRetVal;
        }

        ///<summary>
        ///This method to save updated transmittal documents
        ///</summary>
        ///<param name="oDsTransDocs">Transmittal Docs</param>
        ///<param name="sApprovalStatusCode">Approval Status Code</param>
        ///<param name="sClientRef">Client Reference</param>
        ///<param name="sRecBackDate">Received Back Date</param>
        ///<param name="rsErr">To return error messages</param>
        ///<returns>Fucntion returns 1 if sucess else returns -1</returns>
        public int UpdateTransDocsAppDetails(DataSet oDsTransDocs, string sApprovalStatusCode, string sClientRef, string sRecBackDate, ref string rsErr)
        {
            int iRetVal = -1;
            string[] sSql = null;
            string[] sSql_RetVal = null;

            try
            {
                // A null dataset or empty first table skips every update and still returns 1.
                if (oDsTransDocs != null && oDsTransDocs.Tables.Count > 0 && oDsTransDocs.Tables[0].Rows.Count > 0)
                {
                    // One UPDATE is built per row, and all of them run together in a single
                    // ExecuteSQL call only after every row has passed the date check.
                    sSql = new string[oDsTransDocs.Tables[0].Rows.Count];
                    sSql_RetVal = new string[oDsTransDocs.Tables[0].Rows.Count];
                    int i = 0;
                    foreach (DataRow dr in oDsTransDocs.Tables[0].Rows)
                    {
                        // The date check runs only when both RELEASED_ON and sRecBackDate hold
                        // text. Both values are cut to midnight, so only the calendar day counts,
                        // and parsing and ToShortDateString follow the current culture. For
                        // example, a release at 15:00 and a receive-back at 09:00 on the same day
                        // passes, while a receive-back one day earlier throws M_3110 and nothing
                        // is written.
                        if (dr["RELEASED_ON"] != null && dr["RELEASED_ON"].ToString() != "" && sRecBackDate != "" && sRecBackDate != null)
                        {
                            if (Convert.ToDateTime(Convert.ToDateTime(sRecBackDate).ToShortDateString() + " 00:00:00") < Convert.ToDateTime(Convert.ToDateTime(dr["RELEASED_ON"].ToString()).ToShortDateString() + " 00:00:00"))
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_3110");
                                throw new Exception(rsErr);
                            }
                        }

                        // Approval status and client reference pass through CompileSQL and are
                        // written as N'' literals. TRANS_ID, IDOC_ID and INT_REV_NO from the row
                        // select the TRANS_DOC_DET record.
                        sSql[i] = "UPDATE TRANS_DOC_DET SET  APP_STAT_CODE = N'" + oTools.CompileSQL(sApprovalStatusCode) + "', CLIENT_REF = N'" + oTools.CompileSQL(sClientRef) + "',";
                        // An empty sRecBackDate clears RECIVE_BACK_ON to NULL instead of writing
                        // an empty string.
                        if (sRecBackDate != string.Empty)
                        {
                            sSql[i] += " RECIVE_BACK_ON =  N'" + oTools.CompileSQL(sRecBackDate) + "'";
                        }
                        else sSql[i] += " RECIVE_BACK_ON = NULL";
                        sSql[i] += " WHERE TRANS_ID = " + dr["TRANS_ID"].ToString() + " AND IDOC_ID = " + dr["IDOC_ID"].ToString() + " AND INT_REV_NO = " + dr["INT_REV_NO"].ToString();
                        i++;
                    }

                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSql, ref sSql_RetVal, ref rsErr);
                    // Only a negative ExecuteSQL status is treated as failure, so a status of 0
                    // still returns 1.
                    if (iRetVal < 0) throw new Exception(rsErr);
                }
                iRetVal = 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "UpdateTransDocs", "WorkSpaceCustomer"); }
                catch { }
                iRetVal = -1;
            }
            return iRetVal;
        }

        /// <summary>
        /// Update Approval Codes
        /// </summary>
        /// <param name="oDsDocumentList">Source Dataset</param>
        /// <param name="sApprovalRequirementCode">Approval Requriemnt Code</param>
        /// <param name="sApprovalStatusCode">Approval Status Code</param>
        /// <param name="iExternalStage">0=Internal / 1=External</param>
        /// <param name="rsErr">Error is returned</param>
        /// <returns>
        /// "1" if successfully updated
        /// "-1" if failed
        /// </returns>
        public int Update_ApprovalCodes(DataSet voDsDocumentList, string sApprovalRequirementCode, object oApprovalStatusCode,
            object oClientRef, object oRecBackDate, int iExternalStage, ref string rsErr, bool bUpdatePercentage = true)
        {
            int iReturn = -1;
            int iRetVal = -1;
            // sSQL[0] holds the full update of the approval fields, and sSQL[1] sets only
            // APR_REQ_CODE; both statements run in one ExecuteSQL call.
            string[] sSQL = new string[2];
            string[] sSql_RetVal = new string[1];

            int iTemp = 0;
            // The method needs a first table with at least one row and an IDOC_ID column. No
            // try/catch wraps this method, so conversion or database exceptions further down reach
            // the caller.
            if (!(voDsDocumentList != null && voDsDocumentList.Tables.Count != 0 && voDsDocumentList.Tables[0].Rows.Count != 0)
                || !voDsDocumentList.Tables[0].Columns.Contains("IDOC_ID"))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7055"), 2020081, true);
                return iReturn;
            }

            // When iUpdateClientRefOnly is 0, a status code passed as a string must not be blank.
            // A status passed as any other type skips this check.
            if (this.iUpdateClientRefOnly == 0)
            {
                if (oApprovalStatusCode.GetType().Equals(typeof(string)))
                {
                    if (oApprovalStatusCode.ToString().Trim().Equals(string.Empty))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5375"), 2020083, true);
                        return iReturn;
                    }
                }
            }

            // RIGHT_ERROR is added to the caller's own table if it is missing and filled in place,
            // so the per-row rights result stays visible to the caller afterwards.
            if (!voDsDocumentList.Tables[0].Columns.Contains("RIGHT_ERROR")) voDsDocumentList.Tables[0].Columns.Add("RIGHT_ERROR", typeof(int));

            // For the internal stage only, each document is checked for
            // RevUpdateDocAttributesDuplicate access, and RIGHT_ERROR becomes 1 when allowed and 0
            // when denied. An IDOC_ID that fails to parse is checked as 0, the value int.TryParse
            // leaves on failure.
            if (iExternalStage == 0)
            {
                //Plant specific security
                int iDocId = -1;
                CSecurity oSecurity = new CSecurity(ref oTools);
                bool bRetVal = false;
                string sSecMsg = string.Empty;
                foreach (DataRow dr in voDsDocumentList.Tables[0].Rows)
                {
                    iDocId = -1;
                    int.TryParse(dr["IDOC_ID"].ToString(), out iDocId);
                    bRetVal = oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, iDocId, this.oTools.LoginName, CSecurity.SecurityAccess.RevUpdateDocAttributesDuplicate, ref sSecMsg);
                    if (!bRetVal)
                    {
                        dr["RIGHT_ERROR"] = 0;
                    }
                    else dr["RIGHT_ERROR"] = 1;
                }
            }
            // The requirement code is always written. The status, client reference and
            // received-back date are each added only when passed as a string; a value of any other
            // type leaves that column unchanged.
            sSQL[0] = "UPDATE DOC_INFO SET ";
            sSQL[0] += "APR_REQ_CODE = N'" + oTools.CompileSQL(sApprovalRequirementCode) + "'";

            if (oApprovalStatusCode.GetType().Equals(typeof(string)))
                sSQL[0] += ",APP_STAT_CODE = N'" + oTools.CompileSQL(oApprovalStatusCode.ToString()) + "'";

            if (oClientRef.GetType().Equals(typeof(string)))
                sSQL[0] += ",CLIENT_REF = N'" + oTools.CompileSQL(oClientRef.ToString()) + "'";

            if (oRecBackDate.GetType().Equals(typeof(string)))
                sSQL[0] += ",RECIVE_BACK_ON =  N'" + oTools.CompileSQL(oRecBackDate.ToString()) + "'";

            // The list of ids opens with IDOC_ID = -999, so the OR list is valid even when no row
            // qualifies; in that case only a document with id -999 could match.
            sSQL[0] += " WHERE (IDOC_ID = -999 ";

            // The full update covers only LINK_TYPE 0 rows, or every row when the table has no
            // LINK_TYPE column. For the internal stage, rows without rights or with a blank
            // APP_STAT_CODE are left out.
            foreach (DataRow dr in voDsDocumentList.Tables[0].Select(voDsDocumentList.Tables[0].Columns.Contains("LINK_TYPE") ? "LINK_TYPE=0" : ""))
            {
                // In the external stage this condition is false at once, so no row is skipped for
                // rights or status.
                if (iExternalStage == 0 && (dr["RIGHT_ERROR"].ToString() == "0" ||
                    (voDsDocumentList.Tables[0].Columns.Contains("APP_STAT_CODE") && dr["APP_STAT_CODE"].ToString().Equals(string.Empty))))
                {
                    continue;
                }
                sSQL[0] += " OR IDOC_ID = " + Convert.ToInt32(dr["IDOC_ID"]).ToString() + " ";
            }
            sSQL[0] += ")";

            // For the external stage, the full update is further limited to documents with
            // DOC_STATUS 1.
            if (iExternalStage == 1)
                sSQL[0] += " AND DOC_STATUS=1 ";

            // sSQL[1] is still null here, and += on a null string in C# yields just the appended
            // text.
            sSQL[1] += "UPDATE DOC_INFO SET APR_REQ_CODE = N'" + oTools.CompileSQL(sApprovalRequirementCode) + "' ";

            sSQL[1] += " WHERE (IDOC_ID = -999 ";

            // The second statement sets only APR_REQ_CODE, for every LINK_TYPE 0 row (or every row
            // when that column is absent). It applies no rights, status or DOC_STATUS filter, so
            // the requirement code also reaches documents the first statement skipped. Rows whose
            // LINK_TYPE does not parse are left out.
            foreach (DataRow dr in voDsDocumentList.Tables[0].Rows)
            {
                if (voDsDocumentList.Tables[0].Columns.Contains("LINK_TYPE"))
                {
                    if (int.TryParse(dr["LINK_TYPE"].ToString(), out iTemp))
                    {
                        if (iTemp == 0)
                        {
                            sSQL[1] += " OR IDOC_ID = " + Convert.ToInt32(dr["IDOC_ID"]).ToString() + " ";
                        }
                    }
                }
                else
                {
                    sSQL[1] += " OR IDOC_ID = " + Convert.ToInt32(dr["IDOC_ID"]).ToString() + " ";
                }
            }
            sSQL[1] += ")";

            // Both statements run in one call; any status other than 1 returns -1 with rsErr from
            // ExecuteSQL and skips the percentage step.
            iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSql_RetVal, ref rsErr);
            if (!(iRetVal == 1))
            {
                return iReturn;
            }

            //increase milestone percentage
            if (bUpdatePercentage)
            {
                ALRAROPublicTools o = new ALRAROPublicTools(ref oTools);
                int iDocID = 0;
                sSQL = null;
                decimal dblTaskPercent = 0;
                ArrayList oAryMiles = new ArrayList();
                for (int i = 0; i < voDsDocumentList.Tables[0].Rows.Count; i++)
                {
                    int.TryParse(voDsDocumentList.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iDocID);
                    iRetVal = o.CaptureActualPercentage(iDocID, (int)NucleusEnumerators.ActualsPercentCalculationMode.Approved, ref sSQL, ref dblTaskPercent, ref rsErr);
                    if (iRetVal > 0)
                    {
                        if (sSQL != null && sSQL.Length > 0)
                            for (int j = 0; j < sSQL.Length; j++)
                                if (sSQL[j] != null && sSQL[j].Length > 0) oAryMiles.Add(sSQL[j]);
                    }
                }
                if (oAryMiles.Count > 0)
                {
                    // The collected statements are copied into a right-sized array and run in one
                    // ExecuteSQL call.
                    sSql_RetVal = new string[oAryMiles.Count];
                    sSQL = new string[oAryMiles.Count];
                    oAryMiles.CopyTo(sSQL);
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSql_RetVal, ref rsErr);
                }
            }

            iReturn = 1;
            return iReturn;
        }

        ///<summary>
        ///To get user revision number
        ///</summary>
        public int Get_UserRevisionNumber(int viDocID, int viRevNo, ref string rsUserRevisionNo, ref string rsErr)
        {
            try
            {
                string[] sSQL = new string[1];
                DataSet odata = new DataSet();
                // The UNION looks in both DOC_INFO and DOC_INFO_REV, so the revision is found in
                // whichever table holds it. UNION also drops duplicate values, and the first row's
                // REV_NO_VALUE is returned trimmed.
                sSQL[0] = "*, SELECT REV_NO_VALUE FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString() + " AND INT_REV_NO = " + viRevNo.ToString() + " UNION SELECT REV_NO_VALUE FROM DOC_INFO_REV WHERE IDOC_ID = " + viDocID.ToString() + " AND INT_REV_NO = " + viRevNo.ToString();
                // A GetData status below 1, and a missing or blank value, both become exceptions,
                // so the method returns -1 with rsErr set.
                if (this.oTools.GetData(this.oTools.Native, sSQL, ref odata, ref rsErr) < 1) throw new Exception(rsErr);
                if ((odata == null) || (odata.Tables.Count == 0) || (odata.Tables[0].Rows.Count == 0) || (odata.Tables[0].Rows[0]["REV_NO_VALUE"].ToString().Trim().Equals("")))
                    throw new Exception(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_17301"), 2020084, true));
                rsUserRevisionNo = odata.Tables[0].Rows[0]["REV_NO_VALUE"].ToString().Trim();
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return -1;
            }
        }

        ///<summary>
        ///Copy Main Document
        ///</summary>
        public int Copy_MainDocument(int viDocID, int viRevisionNo, string vsTargetPath, ref string rsErr)
        {
            int iRetVal = -1;
            string[] sSql = new string[1];
            DataSet oDs_DocInfo = new DataSet();

            try
            {
                // oCsecurity is created on first use and then reused. ReadFiles access on the main
                // document is required before anything is read, and a denial throws with the
                // message the check wrote into rsErr.
                if (this.oCsecurity == null) this.oCsecurity = new CSecurity(ref oTools);
                this.bSecurity = false;
                this.bSecurity = this.oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, viDocID, this.oTools.LoginName, CSecurity.SecurityAccess.ReadFiles, ref rsErr);
                if (!this.bSecurity) throw new Exception(rsErr);

                // FILE_ID is read from whichever of DOC_INFO or DOC_INFO_REV holds the revision,
                // and the first row's FILE_ID is the file copied at the end.
                sSql[0] = "*, Select DOC_INFO.FILE_ID, ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevisionNo.ToString()
                    + " UNION Select DOC_INFO_REV.FILE_ID, ORIGINAL_F_NAME From DOC_INFO_REV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO_REV.FILE_ID  Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevisionNo.ToString();
                if (oTools.GetData(oTools.Native, sSql, ref oDs_DocInfo, ref rsErr) < 1) throw new Exception(rsErr);
                if ((oDs_DocInfo == null) || (oDs_DocInfo.Tables.Count == 0) || (oDs_DocInfo.Tables[0].Rows.Count == 0)) throw new Exception(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_17302"), 2020086, true));
                int iFile_ID = Convert.ToInt32(oDs_DocInfo.Tables[0].Rows[0]["FILE_ID"].ToString());
                int iTagFilter = -1;
                bool bViewableFormat = false;
                int iMode = 0;

                DataSet olddata = new DataSet();
                DataSet odata = new DataSet();
                DataSet oUnpulishedDS = new DataSet();
                DataSet oUnpulishedDS2 = new DataSet();
                DataTable DwDt = new DataTable();
                DataSet oDs_Unpublished = new DataSet();
                // Passes the same document and revision. olddata's first table supplies the rows
                // downloaded below, and oDs_Unpublished supplies the list shown in the publishing
                // dialog; a status below 1 throws.
                iRetVal = Get_Published_ExternalLinks(viDocID, viRevisionNo, -1, ref olddata, ref oUnpulishedDS, ref oDs_Unpublished, ref rsErr);

                if (iRetVal < 1)
                {
                    throw new Exception(rsErr);
                }

                // Linked files are handled only when olddata has rows; otherwise only the main
                // file is copied.
                if (olddata != null && olddata.Tables != null && olddata.Tables.Count > 0 && olddata.Tables[0] != null && olddata.Tables[0].Rows != null && olddata.Tables[0].Rows.Count > 0)
                {
                    if (this.oCsecurity == null) this.oCsecurity = new CSecurity(ref oTools);
                    this.bSecurity = false;
                    odata = new DataSet();
                    // Clone copies the schema without rows, and RemoveDuplicateRows then gets
                    // olddata and odata for the security check below.
                    odata = olddata.Clone();
                    RemoveDuplicateRows(olddata, ref odata);

                    //To check whether the user has the rights to view Object
                    if (odata.Tables[0].Columns.Contains("IDOC_ID"))
                    {
                        // IDOC_ID is renamed to OBJECT_ID for the dataset SM_CheckSecurity call
                        // and renamed back after it, so the later code still finds IDOC_ID.
                        odata.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                        odata.AcceptChanges();
                    }

                    this.bSecurity = this.oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, ref odata, this.oTools.LoginName, CSecurity.SecurityAccess.ReadFiles);

                    if (odata.Tables[0].Columns.Contains("OBJECT_ID"))
                    {
                        odata.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                        odata.AcceptChanges();
                    }

                    iRetVal = 1;
                    // When the check fails and odata has rows, the first row's SEC_MESSAGE is
                    // thrown and becomes rsErr.
                    if (!this.bSecurity)
                    {
                        iRetVal = 0;
                        if (odata != null && odata.Tables.Count > 0 && odata.Tables[0].Rows.Count > 0)
                        {
                            throw new Exception(odata.Tables[0].Rows[0]["SEC_MESSAGE"].ToString());
                        }
                    }


                    //Publishing the related documents from all applications
                    if (oTools.DocumentPublishing == 1)
                    {
                        //Publishing dialog message.
                        if (oDs_Unpublished != null && oDs_Unpublished.Tables != null && oDs_Unpublished.Tables.Count > 0 && oDs_Unpublished.Tables[0].Rows.Count > 0)
                        {
                            // The dialog appears unless the cached PDFPublishDetailsMsg list's
                            // first entry is "NO". Choosing "Details >>" lists the unpublished
                            // documents by IDOC_ID, and isShowMessage stores "NO" in the cache so
                            // later calls skip the dialog.
                            ArrayList alArrCheckBox = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.PDFPublishDetailsMsg);
                            if (alArrCheckBox.Count == 0 || alArrCheckBox[0].ToString() != "NO")
                            {
                                frmMessageBoxDetails frmx = new frmMessageBoxDetails(MessageBoxIcon.Question, ref oTools);
                                frmx.ShowDialog();
                                if (frmx.DialogResult == "Details >>")
                                {
                                    frmHelpGrid frmHelpGrid1 = new frmHelpGrid("The following documents are unpublished  ", oDs_Unpublished, "IDOC_ID");
                                    frmHelpGrid1.ShowDialog();
                                }
                                if (frmx.isShowMessage)
                                {
                                    WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.PDFPublishDetailsMsg);
                                }
                            }
                        }
                    }
                    DwDt = null;
                    // A copy of olddata's first table is given vsTargetPath by SetTargetPathTocopy
                    // and then passed to DownloadFile; a failure at either step throws.
                    DwDt = olddata.Tables[0].Copy();
                    iRetVal = SetTargetPathTocopy(ref DwDt, vsTargetPath, ref rsErr);
                    if (iRetVal < 1)
                    {
                        throw new Exception(rsErr);
                    }


                    // A failed download puts message M_17298 in front of rsErr.
                    if (DownloadFile(DwDt, ref rsErr) < 1)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_17298") + rsErr);
                    }
                }

                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                // The main file is copied to vsTargetPath only after the linked files have been
                // handled; a status below 1 throws with rsErr.
                if (oFileManager.Copy(iFile_ID, vsTargetPath, ref rsErr, 0) < 1) throw new Exception(rsErr);

                if (iTagFilter == 2)
                {
                    int iMainID = viDocID;
                    if (!(ClearXrefPath(vsTargetPath, iMainID) == 1)) throw new Exception(WMsg.MsgManager.GetMessage("M_6083"));
                }

                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                // This one error text is also shown to the user in a warning box, and then it is
                // logged like any other error.
                if (rsErr == "File operation is not permitted from this TCP/IP address.") System.Windows.Forms.MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// To raise a replication request to the replicaion servers assigned for document
        /// </summary>
        /// <param name="viDocID">Document ID</param>
        /// <param name="rsErr">Error message</param>
        /// <returns>
        /// 1 if success
        /// 0 if no replication servers assigned
        /// -1 if exception
        /// -2 if error
        /// </returns>
        public int RaiseReplicationRequest(int viDocID, ref string rsErr)
        {
            try
            {
                string[] sSQL = new string[1];
                DataSet odata = new DataSet();
                FileManager.FileManager o = null;

                // The query joins the document's order to its replica server configuration, giving
                // one row per assigned server, each carrying the document's FILE_ID.
                sSQL[0] = "*, SELECT SERVER_MST.SERVER_ID, DOC_INFO.FILE_ID FROM DOC_INFO"
                    + " INNER JOIN ORDER_MASTER ON DOC_INFO.ORDER_ID = ORDER_MASTER.ORDER_ID"
                    + " INNER JOIN ORDER_REPLICA_SERVER_CONFIG"
                    + " ON ORDER_MASTER.ORDER_ID = ORDER_REPLICA_SERVER_CONFIG.ORDER_ID"
                    + " INNER JOIN  SERVER_MST"
                    + " ON ORDER_REPLICA_SERVER_CONFIG.SERVER_ID = SERVER_MST.SERVER_ID"
                    + " WHERE DOC_INFO.IDOC_ID = " + viDocID.ToString();
                if (this.oTools.GetData(this.oTools.Native, sSQL, ref odata, ref rsErr) < 1) throw new Exception(rsErr);
                if (odata == null || odata.Tables.Count == 0)
                    throw new Exception("Failed to get server details");

                // No rows means no replica servers are assigned, so the method returns 0 without
                // creating a FileManager.
                if (odata.Tables[0].Rows.Count == 0) return 0;

                // FILE_ID is taken from the first row and used for the request to every server.
                int iFileID = Convert.ToInt32(odata.Tables[0].Rows[0]["FILE_ID"].ToString());

                o = new FileManager.FileManager(ref oTools);

                foreach (DataRow dr in odata.Tables[0].Rows)
                {
                    // Each server gets its own request, and the loop continues whatever one
                    // request returns. The method returns 1 after the loop.
                    o.RaiseReplicationRequest(iFileID, Convert.ToInt32(dr["SERVER_ID"].ToString()), false, false, string.Empty, -1, ref rsErr);
                }

                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return -1;
            }

        }
    }
}

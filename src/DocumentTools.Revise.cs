/*
 * Revises and approves document records, mostly by building SQL text that oTools.GetData and
 * oTools.ExecuteSQL run, and by calling the Nucleus gateway objects with schema-shaped DataSets.
 * Revise is the shared revision step; ReviceForCustomerWorkspace and ReviceForGeneralTransmittal
 * read revision flags from DOC_INFO and call it only for documents whose flag is 1. The Approve
 * overloads write the approved status, approver, date and mapped revision value to a document and
 * then to its dependent children. The DataSet overload runs the security-checked single approval
 * for each row and records the outcome on that row. Most methods report through an int result plus
 * rsErr text, and caught exceptions are logged through oTools.ErrorLog rather than rethrown.
 */
using System;
using System.Data;
using Shared;
using WMsg;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Fills the gateway's revise schema with one INPUT_MAIN row for viDocID and lets
        /// oDocument.Revise do the revision. It then asks for PDF clones of the files of every
        /// document listed in AFFECTIVITY_DETAILS. A non-Success gateway result does not end the
        /// method: it only puts text in rsErr, and the affectivity step still runs and 1 is still
        /// returned. Only an exception, including the one raised for a schema failure, gives -1.
        /// </summary>
        public int Revise(int viDocID, Enumerators.Document.ReviseSource eReviceSource, int iTaskNeededtoRevise, bool blCheckSecurity, ref string rsErr, bool bNeedUpadtePercentage = true)
        {
            Nucleus_GateWay.cDocument oDocument = new Nucleus_GateWay.cDocument(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus iRetVal = (NucleusEnumerators.ReturnCode_Nucleus)(-1);
            Nucleus_GateWay.cUtilities oUtilityGateWay = new Nucleus_GateWay.cUtilities(ref oTools);
            string sErr = string.Empty;
            DataSet oInDataSet = new DataSet();
            string sMsg = string.Empty;
            DataSet oChildren = new DataSet();
            DataSet roHelpWindow = null;
            string[] sSQL = null;
            int iFileID = -1;
            int iRetValue = -1;
            DataRow oInRow;
            try
            {
                // Schema first: the INPUT_MAIN table filled below exists only once GetSchemaRevise
                // has shaped oInDataSet. A Failure result is turned into an exception, so the
                // catch sets -1 and puts the M_5988 text in rsErr.
                iRetVal = oDocument.GetSchemaRevise(ref oInDataSet, ref sErr);
                if (iRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failure)
                {
                    throw new Exception(MsgManager.GetMessage("M_5988"));
                }
                oInRow = oInDataSet.Tables["INPUT_MAIN"].NewRow();
                // PROCESS_ID 1 with a single IDOC_ID makes a one-document request. The tables read
                // after the call, PROCESS_DETAILS and AFFECTIVITY_DETAILS, come back in this same
                // DataSet, which is why it is passed by ref.
                oInRow["PROCESS_ID"] = 1;
                oInRow["IDOC_ID"] = viDocID;
                oInDataSet.Tables["INPUT_MAIN"].Rows.Add(oInRow);

                if (oDocument.Revise(ref oInDataSet, bNeedUpadtePercentage,true, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    // The error text is chosen in this order. First, when PROCESS_DETAILS holds
                    // more than one row whose PROCESS_STATUS is not 1 (NULL counts as 0), the user
                    // is pointed to the help window. Otherwise the gateway's own sErr is used, and
                    // failing that the generic M_6788. Example: detail rows with statuses 1, 0 and
                    // NULL give two matches, so the help-window branch is taken. On Success, rsErr
                    // is left as the caller passed it.
                    if ((oInDataSet.Tables.Contains("PROCESS_DETAILS") && oInDataSet.Tables["PROCESS_DETAILS"].Rows.Count > 0 && oInDataSet.Tables["PROCESS_DETAILS"].Select("ISNULL(PROCESS_STATUS,0) <> 1").Length > 1))
                    {
                        rsErr = MsgManager.GetMessage("M_6915"); //"Please see the Task Help window for more details!
                        roHelpWindow = new DataSet();
                        int iHelpRows=0;
                        // Only the rows not marked 1 are merged into the help DataSet, so the
                        // window lists just the steps that did not end with status 1.
                        roHelpWindow.Merge(oInDataSet.Tables["PROCESS_DETAILS"].Select("ISNULL(PROCESS_STATUS,0) <> 1"));
                        oUtilityGateWay.ShowHelpWindow(roHelpWindow, "Status of Document Revise", 0, ref iHelpRows);
                    }
                    else if (sErr.Length > 0)
                        rsErr = sErr.ToString();
                    else
                        rsErr = MsgManager.GetMessage("M_6788");
                }
                // Runs whether or not the revise call succeeded; each document named in
                // AFFECTIVITY_DETAILS gets its file sent for PDF cloning.
                if (oInDataSet != null && oInDataSet.Tables.Contains("AFFECTIVITY_DETAILS") && oInDataSet.Tables["AFFECTIVITY_DETAILS"].Rows.Count > 0)
                {
                    string sDocs = string.Empty;
                    for (int i = 0; i < oInDataSet.Tables["AFFECTIVITY_DETAILS"].Rows.Count; i++)
                    {
                        // Builds a comma list of OBJECT_ID values that is spliced straight into
                        // the IN clause below. Example: rows with 11 and 42 give "11,42".
                        if (sDocs.Length > 0)
                            sDocs = sDocs + "," + oInDataSet.Tables["AFFECTIVITY_DETAILS"].Rows[i]["OBJECT_ID"].ToString();
                        else
                            sDocs = oInDataSet.Tables["AFFECTIVITY_DETAILS"].Rows[i]["OBJECT_ID"].ToString();
                    }
                    if (sDocs.Length > 0)
                    {
                        DataSet oDS = new DataSet();
                        sSQL = new string[1];
                        // Looks up the FILE_ID of each listed document; a listed document with no
                        // DOC_INFO row simply contributes no file.
                        sSQL[0] = "*, SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID IN(" + sDocs + ")";
                        oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);
                        // If the query returns no table or no rows, no PDF request is raised and
                        // the method goes on to return 1.
                        if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                        {
                            for (int j = 0; j < oDS.Tables[0].Rows.Count; j++)
                            {
                                // TryParse leaves iFileID at 0 when FILE_ID is NULL (ToString
                                // gives an empty string), and that 0 is still passed to
                                // RaisePdfRequestForClone.
                                int.TryParse(oDS.Tables[0].Rows[j]["FILE_ID"].ToString(), out iFileID);
                                RaisePdfRequestForClone(iFileID, ref rsErr);
                            }
                        }
                    }
                }

                // Reached after the gateway call whatever its outcome, so 1 here means only that
                // no exception was thrown.
                iRetValue = 1;
            }
            catch (Exception exp)
            {
                iRetValue = -1;
                rsErr = exp.Message;
                // Logging has its own try so that a failing logger cannot replace the message
                // already placed in rsErr or escape the method.
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            finally
            {
                oDocument = null;
                oInDataSet = null;
                oChildren = null;
                oUtilityGateWay = null;
                roHelpWindow = null;
            }
            return iRetValue;
        }
        /// <summary>
        /// Scans table 0 of dsDependent for the first row whose X_IDOC_ID equals id. It returns
        /// that row's IDOC_ID when IS_DEPENDENT is 1, or -1 when it is not. Each non-matching row
        /// seen before the match sets the result to -2, so -2 means no row matched, while an empty
        /// table returns id unchanged. Example: rows (X_IDOC_ID 5, IS_DEPENDENT 0) and (X_IDOC_ID
        /// 7, IS_DEPENDENT 1, IDOC_ID 12) searched with 7 give -2 after the first row and 12 at the
        /// second. If an exception occurs, such as a NULL X_IDOC_ID failing Convert.ToInt32, the
        /// value held so far is returned.
        /// </summary>
        public int Check_RootNode_Dependent(int id, DataSet dsDependent)
        {
            // iSearchID keeps the target because id itself is overwritten as rows are scanned.
            int iSearchID = id;
            try
            {
                foreach (DataRow dr in dsDependent.Tables[0].Rows)
                {
                    if (Convert.ToInt32(dr["X_IDOC_ID"].ToString()) == iSearchID)
                    {
                        if (Convert.ToInt32(dr["IS_DEPENDENT"].ToString()) == 1)
                        {
                            // A matched row whose IDOC_ID does not parse makes TryParse set id to
                            // 0.
                            int.TryParse(dr["IDOC_ID"].ToString(), out id);
                            break;
                        }
                        else
                        {
                            id = -1;
                            break;
                        }
                    }
                    else
                        id = -2;
                }
            }
            catch (Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return id;
        }
        /// <summary>
        /// Reads the document's REV_REQ and APP_STAT_CODE, and IS_MANDATORY_APP_S_CODE from the
        /// joined DP_LEVEL_DOC row. It then either revises the document (REV_REQ 1) or sets its
        /// DOC_STATUS to 0 through the gateway's UpdateDocument. Returns 1 only when every step
        /// succeeds. Each failure jumps to Function_Return with -1 and rsErr set by the failing
        /// call or by a message chosen here.
        /// </summary>
        public int ReviceForCustomerWorkspace(int viDocID, Enumerators.Document.ReviseSource eReviceSource, ref string rsErr, bool bNeedUpadtePercentage = true)
        {
            int iReturn = -1;
            int iRetVal = -1;
            int iNeedToRevise = 0;
            string sApprovalCode = "";
            string[] sSQl = new string[1];
            string[] sOut = new string[1];
            DataSet oDataSet = new DataSet();
            int iMandatoryAppSCode = -1;

            try
            {
                // The LEFT OUTER JOIN keeps the document row even when no DP_LEVEL_DOC row
                // matches; IS_MANDATORY_APP_S_CODE then comes back NULL.
                sSQl[0] = "*, Select REV_REQ, APP_STAT_CODE,DP_LEVEL_DOC.IS_MANDATORY_APP_S_CODE From DOC_INFO  LEFT OUTER JOIN DP_LEVEL_DOC ON DP_LEVEL_DOC.GENO_KEY=DOC_INFO.GENO_KEY  Where IDOC_ID = " + viDocID.ToString();
                iRetVal = this.oTools.GetData(this.oTools.Native, sSQl, ref oDataSet, ref rsErr);
                // When the query fails, rsErr keeps whatever GetData put there.
                if (iRetVal != 1) goto Function_Return; {
                }
                // A missing table and an empty table give the same M_6137 message but different
                // codes (2020032 and 2020033), which keeps the two cases apart.
                if (oDataSet.Tables.Count == 0)
                {
                    rsErr = this.oTools.GetMessage(MsgManager.GetMessage("M_6137"), 2020032, true);
                    goto Function_Return;
                }
                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = this.oTools.GetMessage(MsgManager.GetMessage("M_6137"), 2020033, true);
                    goto Function_Return;
                }
                // A NULL or non-numeric REV_REQ parses to 0, so the document takes the update
                // branch rather than Revise.
                int.TryParse(oDataSet.Tables[0].Rows[0]["REV_REQ"].ToString(), out iNeedToRevise);
                sApprovalCode = oDataSet.Tables[0].Rows[0]["APP_STAT_CODE"].ToString().Trim();
                //////////////////////  START:checks if APP_STAT_CODE is mandetory in document master data  ///////////
                int.TryParse(oDataSet.Tables[0].Rows[0]["IS_MANDATORY_APP_S_CODE"].ToString(), out iMandatoryAppSCode);
                // Any value other than 1 skips the approval-code check. This includes the 0 that
                // TryParse gives for the empty text of a NULL from the outer join. Because of the
                // Trim above, a code made only of spaces counts as empty.
                if (iMandatoryAppSCode == 1)
                {
                    if (sApprovalCode.Equals(""))
                    {
                        rsErr = this.oTools.GetMessage(MsgManager.GetMessage("M_5567"), 2020034, true);
                        goto Function_Return;
                    }
                }
                //////////////////////  END:checks if APP_STAT_CODE is mandetory in document master data  ///////////
                if (iNeedToRevise == 1)
                {
                    // As noted on Revise, a gateway failure can still return 1 with rsErr set, so
                    // rsErr is cleared first and checked along with the result.
                    rsErr = string.Empty;
                    iRetVal = this.Revise(viDocID, eReviceSource, 1, true, ref rsErr, bNeedUpadtePercentage);
                    if (iRetVal != 1 || rsErr.Length > 0) goto Function_Return; {
                    }
                }
                else
                {
                    ///////////////  START:this code will help to update the approval code in document  ////////
                    DataSet oDataSet_Update = new DataSet();
                    string sMsg_update = string.Empty;
                    // Follows the same schema-then-call order as Revise: GetSchemaUpdateDocument
                    // must shape oDataSet_Update before INPUT_MAIN can take a row.
                    Nucleus_GateWay.cDocument oDocument_Update = new Nucleus_GateWay.cDocument(ref oTools);
                    NucleusEnumerators.ReturnCode_Nucleus iRetVal_Update = (NucleusEnumerators.ReturnCode_Nucleus)(-1);
                    iRetVal_Update = oDocument_Update.GetSchemaUpdateDocument(ref oDataSet_Update, ref sMsg_update);
                    if (iRetVal_Update == NucleusEnumerators.ReturnCode_Nucleus.Failure)
                    {
                        oDocument_Update = null;
                        rsErr = MsgManager.GetMessage("M_5988");
                        goto Function_Return;
                    }
                    DataRow oInRow = oDataSet_Update.Tables["INPUT_MAIN"].NewRow();
                    oInRow["PROCESS_ID"] = 1;
                    oInRow["IDOC_ID"] = viDocID;
                    oInRow["DOC_STATUS"] = 0;//releasing to the target workspace process
                    oDataSet_Update.Tables["INPUT_MAIN"].Rows.Add(oInRow);
                    iRetVal_Update = (NucleusEnumerators.ReturnCode_Nucleus)(-1);
                    iRetVal_Update = oDocument_Update.UpdateDocument(ref oDataSet_Update, ref sMsg_update, false);
                    // Only a Failure result stops the method; any other return code counts as
                    // done. The gateway's sMsg_update text is appended to M_6198 so that its
                    // detail reaches the caller.
                    if (iRetVal_Update == NucleusEnumerators.ReturnCode_Nucleus.Failure)
                    {
                        oDocument_Update = null;
                        rsErr = this.oTools.GetMessage(MsgManager.GetMessage("M_6198"), 305071, true) + sMsg_update;
                        goto Function_Return;
                    }

                    ///////////////  END:this code will help to update the approval code in document  ////////

                }


            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                goto Function_Return;
            }
            // Reached only when no earlier goto fired and no exception was caught, so 1 means the
            // whole sequence completed.
            iReturn = 1;
        Function_Return:
            return iReturn;
        }
        /// <summary>
        /// Validates a batch of documents in oDtDoc and revises those flagged by REV_REQ_INTERNAL.
        /// If any document lacks an internal approval status code or an expected receipt date,
        /// nothing is revised: rsErr lists their DOC_NO values and 0 is returned. Otherwise each
        /// row's INT_APPR_STATUS_CODE is copied into oDtDoc's INTERNAL_STATUS_CODE column and
        /// flagged documents are revised one by one. The first failed revision stops the loop with
        /// -1. oDtDoc must already hold the IDOC_ID and INTERNAL_STATUS_CODE columns.
        /// </summary>
        public int ReviceForGeneralTransmittal(ref DataTable oDtDoc, Enumerators.Document.ReviseSource eReviceSource, ref string rsErr)
        {
            string sDocIDs = string.Empty;
            string[] sSQl = new string[1];
            string sNotFoundDocs = string.Empty;
            int iReturn = -1;
            int iRetVal = -1;

            try
            {
                DataSet oDS = new DataSet();
                if (oDtDoc != null && oDtDoc.Rows.Count > 0)
                {
                    // IDOC_ID values are joined with commas for the IN clause; for example, rows
                    // 3, 8 and 9 give "3,8,9".
                    foreach (DataRow dr in oDtDoc.Rows)
                    {
                        if (sDocIDs == string.Empty)
                        {
                            sDocIDs = dr["IDOC_ID"].ToString();
                        }
                        else
                        {
                            sDocIDs = sDocIDs + "," + dr["IDOC_ID"].ToString();
                        }
                    }
                }
                // With a null or empty oDtDoc the list stays empty, iReturn stays -1 and rsErr is
                // not touched.
                if (sDocIDs != string.Empty)
                {
                    sSQl[0] = "*,SELECT IDOC_ID,DOC_NO,INT_APPR_STATUS_CODE,EXPECTED_RCPT_DATE,REV_REQ_INTERNAL FROM DOC_INFO WHERE IDOC_ID IN (" + sDocIDs.ToString() + ")";
                    // iReturn takes GetData's own result and only -1 exits early. If the query
                    // then returns no rows, that GetData value is what the method returns.
                    iReturn = this.oTools.GetData(this.oTools.Native, sSQl, ref oDS, ref rsErr);
                    if (iReturn == -1) goto Function_Return; {
                    }
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        iReturn = 1;
                        // NULL and empty-string status codes are both caught, while
                        // EXPECTED_RCPT_DATE is tested only for NULL.
                        oDS.Tables[0].DefaultView.RowFilter = "INT_APPR_STATUS_CODE IS NULL OR EXPECTED_RCPT_DATE IS NULL OR INT_APPR_STATUS_CODE=''";
                        if (oDS.Tables[0].DefaultView.Count > 0)
                        {
                            // ToTable copies just the filtered rows, so the loop below sees only
                            // the incomplete documents.
                            DataTable order2 = oDS.Tables[0].DefaultView.ToTable();
                            foreach (DataRow dr in order2.Rows)
                            {
                                if (sNotFoundDocs == string.Empty)
                                {
                                    sNotFoundDocs = dr["DOC_NO"].ToString();
                                }
                                else
                                {
                                    sNotFoundDocs = sNotFoundDocs + "," + dr["DOC_NO"].ToString();
                                }
                            }
                            if (sNotFoundDocs != string.Empty)
                            {
                                // Example: if documents A-1 and B-2 are missing data, rsErr
                                // becomes the M_6282 text followed by "A-1,B-2.". The status codes
                                // are not copied and no revision runs.
                                rsErr = MsgManager.GetMessage("M_6282") + sNotFoundDocs.ToString() + ".";
                                iReturn = 0;
                            }                            
                        }
                        else
                        {
                            foreach (DataRow dr in oDS.Tables[0].Rows)
                            {
                                // Each queried IDOC_ID came from oDtDoc, so the Select finds its
                                // source row; if an IDOC_ID appears more than once in oDtDoc,
                                // index 0 takes the first.
                                DataRow[] sDesRowAr2 = oDtDoc.Select("IDOC_ID=" + Convert.ToInt32(dr["IDOC_ID"].ToString()).ToString());
                                sDesRowAr2[0]["INTERNAL_STATUS_CODE"] = dr["INT_APPR_STATUS_CODE"];
                                // AcceptChanges runs for each row, so status codes already copied
                                // stay committed even if a later revision fails and the method
                                // returns -1.
                                oDtDoc.AcceptChanges();
                                // The empty-text test comes first because Convert.ToInt32 would
                                // throw on the empty string that a NULL REV_REQ_INTERNAL gives.
                                if (dr["REV_REQ_INTERNAL"].ToString() != string.Empty && Convert.ToInt32(dr["REV_REQ_INTERNAL"].ToString()) == 1)
                                {
                                    rsErr = string.Empty;
                                    // rsErr is cleared before each call because Revise can return
                                    // 1 while leaving gateway text in rsErr. Either a non-1 result
                                    // or non-empty text ends the batch.
                                    iReturn = Revise(Convert.ToInt32(dr["IDOC_ID"].ToString()), eReviceSource, 0, true, ref rsErr);
                                    if (iReturn != 1 || rsErr.Length > 0)
                                    {
                                        iReturn = -1;
                                        goto Function_Return;
                                    }
                                }
                            }
                            // Set again after the loop because iReturn last held either the
                            // GetData result or the result of a Revise call.
                            iReturn = 1;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The catch does not reset iReturn. An exception raised after iReturn became 1
                // therefore still returns 1, with rsErr holding the exception message.
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
        Function_Return:
            return iReturn;
        }

        /// <summary>
        /// Forwards to CanApproveDocument; both the true/false result and rsErr come from that
        /// call.
        /// </summary>
        public bool CanApprove(int viDocID, ref string rsErr)
        {
            return CanApproveDocument(viDocID, ref rsErr);
        }

        public int RemoveApprovalCodesForFlushing(int viDocID, ref string rsErr)
        {
            return 1;//(iRetValue -> 1 means 'Success', -1 means 'Failure')
        }

        /// <summary>
        /// Approves one document and its dependent children. When blCheckSecurity is true, the user
        /// must hold Approve access, and a title block must be enabled when the Specter
        /// configuration has iPdfWithCopyright 2; with false, both checks are skipped. The steps
        /// then run in order: get the date, delete the files associated with the document, fetch
        /// the mapped major revision number, write the approved state, and approve dependents.
        /// Returns 1 on success, and -1 with rsErr at the first failure.
        /// </summary>
        public int Approve(int viDocID, bool blCheckSecurity, ref string rsErr)
        {
            int iRetValue = -1;
            int iRetVal = -1;
            int iCount = 0;
            int j = 0;
            int iTitleBlockEnabled = 0;
            int iPdfWithCopyright = 0;
            int iPDFWithCopyrightType = 0;
            int iFileID = 0;
            int iTaskActive = 0;
            int iIsDependent = 0;
            int iLevel = 0;
            string sDate = string.Empty;
            string[] sSQL = new string[2];
            string[] sOut = new string[2];
            string sErr = string.Empty;
            DataSet dsTask = new DataSet();
            DataSet dsSpecterConfig = new DataSet();
            DataSet dsDoc = new DataSet();
            DataSet dsDependent = new DataSet();


            try
            {

                if (blCheckSecurity)
                {
                    // oCsecurity is a class-level object that is created on first use and reused
                    // by later calls on this instance.
                    if (oCsecurity == null) oCsecurity = new WSecurity.CSecurity(ref oTools);
                    bSecurity = false;
                    bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Approve, ref rsErr);

                    if (!bSecurity)
                    {
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7610"), 2020035, true);
                        goto Function_Return;
                    }
                    iRetVal = Get_SpecterFileConfiguration(viDocID, -1, ref iTitleBlockEnabled, ref iPdfWithCopyright, ref iPDFWithCopyrightType, ref rsErr);
                    if (iRetVal != 1)
                        goto Function_Return;

                    // iPdfWithCopyright 2 together with iTitleBlockEnabled -1 blocks approval with
                    // M_7092; any other pair lets it go on.
                    if (iPdfWithCopyright == 2)
                    {
                        if (iTitleBlockEnabled == -1)
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7092"), 2020036, true);
                            goto Function_Return;
                        }
                    }

                }

                // A failed GetDate throws, so the catch reports M_6009. The date is then
                // reformatted with the en-US culture to yyyy/MM/dd HH:mm, which drops the seconds
                // and gives the same text whatever the client culture.
                iRetVal = oTools.GetDate(ref sDate, ref rsErr);
                if (iRetVal != 1) throw (new Exception(MsgManager.GetMessage("M_6009")));
                sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                // Selects the files linked to this document with link type 0 and association type
                // 0; through ISNULL, rows with a NULL LINK_OBJECT_TYPE count as type 0.
                sSQL[0] = "*, Select FILE_ID From DOC_INFO_ASSO Where LINK_OBJECT_ID = " + viDocID.ToString() + " And ISNULL(LINK_OBJECT_TYPE,0) = N'" + 0.ToString() + "' And ASSOCIATION_TYPE = " + 0.ToString();
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsDoc, ref rsErr);
                if (iRetVal != 1)
                    goto Function_Return;
                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                // Assumes the query returned a table. Each FILE_ID must be numeric, or
                // Convert.ToInt32 throws and the catch takes over.
                iCount = dsDoc.Tables[0].Rows.Count;
                //Deleting the files of main attached documents
                for (j = 0; j < iCount; j++)
                {
                    int iFile = Convert.ToInt32(dsDoc.Tables[0].Rows[j]["FILE_ID"].ToString());
                    // The result of each Delete is not checked, so a failed delete does not stop
                    // approval, though it may leave text in rsErr.
                    oFileManager.Delete(iFile, ref rsErr);
                }
                /////////////////  START: Gets the Major revision number mapp for approval  /////////////
                string sVersionNumber = string.Empty;
                RevisionManagement.RevisionManagement oRevisionManagement = new RevisionManagement.RevisionManagement(ref oTools);
                // A result below 1 stops the method before any status is written. sVersionNumber
                // becomes REV_NO_VALUE both for the document and for every dependent approved
                // below.
                if (oRevisionManagement.Get_MajorRevisionNumberMappForApproval(viDocID, ref sVersionNumber, ref rsErr) < 1)
                    goto Function_Return;
                //////////////////  END: Gets the Major revision number mapp for approval  ///////////////

                sSQL[0] = "Update DOC_INFO Set DOC_STATUS = " + (int)Enumerators.Document.StatusType.Approved + ", PERCENTAGE_COMPLETED_DOC = 100 ,APPROVED_BY = N'" + oTools.CompileSQL(oTools.LoginName) + "', APPROVED_ON =  N'" + sDate + "', REV_NO_VALUE = N'" + oTools.CompileSQL(sVersionNumber) + "' Where IDOC_ID = " + viDocID.ToString();
                // Both statements run in a single ExecuteSQL call, so the document status and its
                // ALRARO progress are written together.
                sSQL[1] = "UPDATE ALRARO_OBJECTS SET PERCENTAGE_PROGRESS = 100 WHERE OBJECT_ID = " + viDocID.ToString() + " AND OBJECT_TYPE = " + (int)Enumerators.Document.ObjectType.Document + " AND LINK_TYPE = " + (int)Enumerators.Document.ALRAROLinkType.Document;
                // ExecuteSQL fills sOut, and sOut[0] is tested at the end of the method.
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sOut, ref rsErr);
                if (iRetVal != 1)
                    goto Function_Return;

                //Approving the dependent children docs.
                sSQL = new string[1];
                // sSQL was shrunk to one element just before, so each dependent update below runs
                // on its own without repeating the ALRARO statement. Table 0 of dsDependent must
                // carry IDOC_ID, X_IDOC_ID, IS_DEPENDENT and LEVEL.
                GetDependentFiles(viDocID, ref dsDependent, ref rsErr);
                if (dsDependent != null && dsDependent.Tables.Count > 0)
                {
                    if (dsDependent.Tables[0].Rows.Count > 0)
                    {
                        // Clone copies the schema only. Merging the IS_DEPENDENT = 1 rows sorted
                        // by LEVEL descending gives a table of dependents with the highest LEVEL
                        // first.
                        DataSet Order1 = dsDependent.Clone();
                        Order1.Merge(dsDependent.Tables[0].Select("IS_DEPENDENT =1", "LEVEL DESC"));

                        if (Order1.Tables[0].Rows.Count > 0)
                        {
                            DataRow dr = null;
                            //start remove all the rows which are not dependent in the data set.
                            for (int i = Order1.Tables[0].Rows.Count - 1; i >= 0; i--)
                            {
                                dr = Order1.Tables[0].Rows[i];
                                int.TryParse(dr["IDOC_ID"].ToString(), out iFileID);
                                int.TryParse(dr["LEVEL"].ToString(), out iLevel);
                                if (iLevel > 2)
                                {
                                    if (Order1.Tables[0].Select("X_IDOC_ID= " + iFileID.ToString()).Length == 0)
                                    {
                                        dr.Delete();
                                    }
                                }
                            }
                            Order1.Tables[0].AcceptChanges();
                            //end remove all the rows which are not dependent in the data set.
                        }
                        // Dependents are updated one statement at a time in table order, and a
                        // failed update ends the method. They get the same status, approver, date
                        // and revision value as the main document, but not
                        // PERCENTAGE_COMPLETED_DOC or ALRARO progress.
                        for (int i = 0; i < Order1.Tables[0].Rows.Count; i++)
                        {
                            int.TryParse(Order1.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iFileID);
                            //Update the Doc_Status:
                            sSQL[0] = "Update DOC_INFO Set DOC_STATUS = " + (int)Enumerators.Document.StatusType.Approved + ", APPROVED_BY = N'" + oTools.CompileSQL(oTools.LoginName) + "', APPROVED_ON =  N'" + sDate + "', REV_NO_VALUE = N'" + oTools.CompileSQL(sVersionNumber) + "' Where IDOC_ID = " + iFileID.ToString();
                            iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sOut, ref rsErr);
                            if (iRetVal != 1)
                                goto Function_Return;
                        }

                    }
                }

                //Check Hierarchy Record for 1 Record using sOut[0]
                if (Convert.ToInt32(sOut[0]) < 1)
                {
                    // sOut[0] holds the output of the last ExecuteSQL call. That is the final
                    // dependent update when any dependents were updated, and the main update
                    // otherwise. A value below 1 is reported as M_5839.
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5839"), 2020037, true);
                    goto Function_Return;
                }

            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                goto Function_Return;
            }
            iRetValue = 1;
        Function_Return:
            return iRetValue;
        }
        /// <summary>
        /// Runs the same approval sequence as the overload that takes blCheckSecurity, with these
        /// differences. The Approve-access check always runs and fails with M_7609. The Specter
        /// title-block check runs only when iTransNeeded is 1. Associated files are not deleted.
        /// The final test requires sOut[0] to be exactly 1.
        /// </summary>
        public int Approve(int viDocID, int iTransNeeded, ref string rsErr)
        {
            int iRetValue = -1;
            int iRetVal = -1;
            int iCount = 0;
            int j = 0;
            int iTitleBlockEnabled = 0;
            int iPdfWithCopyright = 0;
            int iPDFWithCopyrightType = 0;
            int iFileID = 0;
            int iTaskActive = 0;
            int iIsDependent = 0;
            int iLevel = 0;
            string sDate = string.Empty;
            string sApprove = string.Empty;
            string[] sSQL = new string[2];
            string[] sOut = new string[2];
            string sErr = string.Empty;
            DataSet dsTask = new DataSet();
            DataSet dsSpecterConfig = new DataSet();
            DataSet dsDoc = new DataSet();
            DataSet dsDependent = new DataSet();
            try
            {
                if (oCsecurity == null) oCsecurity = new WSecurity.CSecurity(ref oTools);
                bSecurity = false;
                bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Approve, ref rsErr);

                if (!bSecurity)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7609"), 2020035, true);
                    goto Function_Return;
                }
                if (iTransNeeded == 1)
                {
                    iRetVal = Get_SpecterFileConfiguration(viDocID, -1, ref iTitleBlockEnabled, ref iPdfWithCopyright, ref iPDFWithCopyrightType, ref rsErr);
                    if (iRetVal != 1)
                        goto Function_Return;

                    if (iPdfWithCopyright == 2)
                    {
                        if (iTitleBlockEnabled == -1)
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7092"), 2020036, true);
                            goto Function_Return;
                        }
                    }
                }
                iRetVal = oTools.GetDate(ref sDate, ref rsErr);
                if (iRetVal != 1) throw (new Exception(MsgManager.GetMessage("M_6009")));
                sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                /////////////////  START: Gets the Major revision number mapp for approval  /////////////
                string sVersionNumber = string.Empty;
                RevisionManagement.RevisionManagement oRevisionManagement = new RevisionManagement.RevisionManagement(ref oTools);
                if (oRevisionManagement.Get_MajorRevisionNumberMappForApproval(viDocID, ref sVersionNumber, ref rsErr) < 1)
                    goto Function_Return;
                //////////////////  END: Gets the Major revision number mapp for approval  ///////////////

                sSQL[0] = "Update DOC_INFO Set DOC_STATUS = " + (int)Enumerators.Document.StatusType.Approved + ", PERCENTAGE_COMPLETED_DOC = 100 , APPROVED_BY = N'" + oTools.CompileSQL(oTools.LoginName) + "', APPROVED_ON =  N'" + sDate + "', REV_NO_VALUE = N'" + oTools.CompileSQL(sVersionNumber) + "' Where IDOC_ID = " + viDocID.ToString();
                sSQL[1] = "UPDATE ALRARO_OBJECTS SET PERCENTAGE_PROGRESS = 100 WHERE OBJECT_ID = " + viDocID.ToString() + " AND OBJECT_TYPE = " + (int)Enumerators.Document.ObjectType.Document + " AND LINK_TYPE = " + (int)Enumerators.Document.ALRAROLinkType.Document;
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sOut, ref rsErr);
                if (iRetVal != 1)
                    goto Function_Return;
                //Approving the dependent children docs.
                sSQL = new string[1];
                GetDependentFiles(viDocID, ref dsDependent, ref rsErr);
                // The three conditions are combined here, so a null, tableless or empty
                // dsDependent skips the dependents entirely.
                if (dsDependent != null && dsDependent.Tables.Count > 0 && dsDependent.Tables[0].Rows.Count > 0)
                {
                    DataSet Order1 = dsDependent.Clone();
                    Order1.Merge(dsDependent.Tables[0].Select("IS_DEPENDENT =1", "LEVEL DESC"));

                    if (Order1.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = null;
                        //start remove all the rows which are not dependent in the data set.
                        for (int i = Order1.Tables[0].Rows.Count - 1; i >= 0; i--)
                        {
                            dr = Order1.Tables[0].Rows[i];
                            int.TryParse(dr["IDOC_ID"].ToString(), out iFileID);
                            int.TryParse(dr["LEVEL"].ToString(), out iLevel);
                            if (iLevel > 2)
                            {
                                if (Order1.Tables[0].Select("X_IDOC_ID= " + iFileID.ToString()).Length == 0)
                                {
                                    dr.Delete();
                                }
                            }
                        }
                        Order1.Tables[0].AcceptChanges();
                        //end remove all the rows which are not dependent in the data set.
                    }
                    for (int i = 0; i < Order1.Tables[0].Rows.Count; i++)
                    {
                        int.TryParse(Order1.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iFileID);
                        //Update the Doc_Status:
                        sSQL[0] = "Update DOC_INFO Set DOC_STATUS = " + (int)Enumerators.Document.StatusType.Approved + ", APPROVED_BY = N'" + oTools.CompileSQL(oTools.LoginName) + "', APPROVED_ON =  N'" + sDate + "', REV_NO_VALUE = N'" + oTools.CompileSQL(sVersionNumber) + "' Where IDOC_ID = " + iFileID.ToString();
                        iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sOut, ref rsErr);
                        if (iRetVal != 1)
                            goto Function_Return;
                    }

                }
                // Exactly 1 is required here, so a value of 0 or above 1 from the last ExecuteSQL
                // call gives M_5839.
                if (Convert.ToInt32(sOut[0]) != 1)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5839"), 2020037, true);
                    goto Function_Return;
                }
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                goto Function_Return;
            }

            iRetValue = 1;
        Function_Return:
            return iRetValue;
        }

        /// <summary>
        /// Approves every IDOC_ID in table 0 of roDocDetails through the security-checked single
        /// overload and records each outcome on its row. APPROVE_STATUS is set to "1" or "-1", and
        /// FAILURE_REASON holds the error text. A failing row does not stop the batch. rsErr ends
        /// up with the message of the last failure. Returns -1 if any row failed, and 1 if all
        /// succeeded.
        /// </summary>
        public int Approve(ref DataSet roDocDetails, ref string rsErr)
        {
            int iRetVal = -1;
            int iDocID = 0;
            int iReturn = -1;
            bool iFlag = true;
            string sApproveMsg = string.Empty;

            try
            {
                if (roDocDetails == null)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6293"), 2020038, true);
                    goto Function_Return;
                }
                if (roDocDetails.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6293"), 2020039, true);
                    goto Function_Return;
                }

                // Columns.Add throws a duplicate-name exception if the table already has these
                // columns, for instance when the same DataSet is passed again. The catch then
                // returns -1 before any document is approved.
                roDocDetails.Tables[0].Columns.Add("APPROVE_STATUS");
                roDocDetails.Tables[0].Columns.Add("FAILURE_REASON");
                // AcceptChanges here and after the loop leaves the caller's DataSet with no
                // pending row changes.
                roDocDetails.AcceptChanges();

                foreach (DataRow dr in roDocDetails.Tables[0].Rows)
                {
                    // sApproveMsg is shared across rows and not cleared between them; a successful
                    // row writes an empty FAILURE_REASON explicitly, so an earlier message never
                    // shows on it.
                    iDocID = Convert.ToInt32(dr["IDOC_ID"].ToString());
                    iRetVal = Approve(iDocID, true, ref sApproveMsg);
                    if (iRetVal != 1)
                    {
                        dr["APPROVE_STATUS"] = "-1";
                        dr["FAILURE_REASON"] = sApproveMsg;
                        rsErr = sApproveMsg;
                        iFlag = false;
                    }
                    else
                    {
                        dr["APPROVE_STATUS"] = "1";
                        dr["FAILURE_REASON"] = "";
                    }
                }
                roDocDetails.AcceptChanges();
                if (iFlag == false)
                    goto Function_Return;
                iReturn = 1;
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
        Function_Return:
            return iReturn;
        }
        /// <summary>
        /// Reads the ORDER_ID of the current DOC_INFO row into riOrderID. Returns -1 when the query
        /// fails, when no row exists (M_5986), or when ORDER_ID is NULL; in that last case
        /// Convert.ToInt32 throws on the empty text and the catch handles it. riOrderID is left
        /// unchanged on every failure.
        /// </summary>
        public int Get_Documets_WorkOrderID(int viDocID, ref int riOrderID, ref string rsErr)
        {
            int iRetValue = -1;
            int iRetVal = -1;
            string[] sSQL = new string[1];
            DataSet dsTemp = new DataSet();

            sSQL[0] = "*, Select ORDER_ID From DOC_INFO Where IDOC_ID = " + viDocID.ToString();

            try
            {
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsTemp, ref rsErr);
                if (iRetVal != 1)
                    goto Function_Return;

                if (dsTemp.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5986"), 2020043, true);
                    goto Function_Return;
                }

                riOrderID = Convert.ToInt32(dsTemp.Tables[0].Rows[0]["ORDER_ID"].ToString());
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                goto Function_Return;
            }

            iRetValue = 1;
        Function_Return:
            return iRetValue;
        }


        /// <summary>
        /// Looks for ORDER_ID at a given INT_REV_NO in both DOC_INFO and DOC_INFO_REV, so an
        /// ORDER_ID is found whichever of the two tables holds that revision. UNION removes
        /// duplicate ORDER_ID values. The first row returned sets riOrderID, and no ORDER BY fixes
        /// which row that is.
        /// </summary>
        public int Get_Documets_WorkOrderID(int viDocID, int viRevisionNo, ref int riOrderID, ref string rsErr)
        {
            int iRetValue = -1;
            int iRetVal = -1;
            string[] sSQL = new string[1];
            DataSet dsTemp = new DataSet();

            sSQL[0] = "*, Select ORDER_ID From DOC_INFO Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevisionNo.ToString() +
                       " UNION Select ORDER_ID From DOC_INFO_REV Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevisionNo.ToString();

            try
            {
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsTemp, ref rsErr);
                if (iRetVal != 1)
                    goto Function_Return;

                if (dsTemp.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5986"), 2020044, true);
                    goto Function_Return;
                }

                riOrderID = Convert.ToInt32(dsTemp.Tables[0].Rows[0]["ORDER_ID"].ToString());
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                goto Function_Return;
            }

            iRetValue = 1;
        Function_Return:
            return iRetValue;
        }

        /// <summary>
        /// Counts the DOC_INFO rows that carry the given ORDER_ID. riNumberOfDocuments is set to 0
        /// first, so a failed call never leaves the caller's old value in place.
        /// </summary>
        public int Get_NumberOfDocumentsAttached(int viOrderID, ref int riNumberOfDocuments, ref string rsErr)
        {
            int iRetValue = -1;
            int iRetVal = -1;
            string[] sSQL = new string[1];
            DataSet dsTemp = new DataSet();

            try
            {
                riNumberOfDocuments = 0;

                sSQL[0] = "*, SELECT COUNT(*) AS iCOUNT FROM DOC_INFO WHERE ORDER_ID = " + viOrderID.ToString();

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsTemp, ref rsErr);
                if (iRetVal != 1)
                    goto Function_Return;

                // COUNT(*) without GROUP BY always returns one row, even for zero matches, so this
                // branch covers only an empty result from GetData.
                if (dsTemp.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6090"), 2020045, true);
                    goto Function_Return;
                }

                riNumberOfDocuments = Convert.ToInt32(dsTemp.Tables[0].Rows[0]["iCOUNT"].ToString());
            }
            catch (Exception exp)
            {
                // The catch has no jump, so after an exception the method still goes on to return
                // 1. rsErr carries the message, and riNumberOfDocuments stays 0 unless the count
                // had already been read.
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            iRetValue = 1;
        Function_Return:
            return iRetValue;
        }
    }
}

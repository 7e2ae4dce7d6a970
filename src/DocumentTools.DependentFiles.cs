/*
 * Revises a document by snapshotting its current row into the revision history, cloning its
 * released file, advancing its internal revision number and carrying its links forward. It also
 * decides whether a document is held by a non-workflow transmittal. ReviseDependentFiles runs in a
 * fixed order: an optional security check, a read of the current row, the next revision details
 * from RevisionManagement, the file clone, one batch of SQL statements, and then follow-up calls
 * for PDF, external links, custom characteristics, auto-attached documents, association status and
 * optional tasks. Both methods go through the shared oTools instance for data access, messages and
 * error logging, and signal failure through a ref error string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Shared;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using System.Drawing.Imaging;
using System.Security.Cryptography;



namespace Utilities
{
   public partial class DocumentTools
    {
       #region Document Revise Release

        /// <summary>
        /// Returns 1 on success and -1 on any failure. Every early exit returns the untouched
        /// iReturn, and exceptions are caught and turned into rsErr. The archived revision is
        /// iRevNo and the new working revision is iRevNo + 1.
        /// </summary>
        public int ReviseDependentFiles(int viDocID, Shared.Enumerators.Document.ReviseSource eReviceSource, int iTaskNeededtoRevise, bool blCheckSecurity, ref string rsErr, bool bNeedUpadtePercentage = true)
        {
            int iReturn = -1;
            int iRetValue = -1;
            int iRevNo = 0;
            int iDocStatus = 0;
            int liReleaseFileID = -1;

            string CREATED_ON;

            string[] sqlQueries = null;
            string[] sqlParameters = null;
            string sFileNameCopiedFrom = "";

            DataSet ds = new DataSet();

            ALRAROPublicTools publicTools = new ALRAROPublicTools(ref oTools);
            string sTemplateDatafile = string.Empty;
            try
            {
                if (blCheckSecurity)
                {
                    // The security object is created only on first use and kept in the class
                    // field, so later calls on the same instance reuse it.
                    if (oCsecurity == null)
                        oCsecurity = new WSecurity.CSecurity(ref oTools);
                    bSecurity = false;
                    // The shared bSecurity field is overwritten with the result of the Revise
                    // access check for this document and the current login.
                    bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Document, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Revise, ref rsErr);
                    if (!bSecurity)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7541"), 2020028, true);
                        return iReturn;
                    }
                }

                sqlQueries = new string[1];
                // Reads the current internal revision, the status, and the released file's id and
                // original name by joining DOC_INFO to FILE_INDEX on FILE_ID.
                sqlQueries[0] = "*, Select INT_REV_NO, DOC_STATUS, FI.ORIGINAL_F_NAME, DI.FILE_ID From DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID  Where IDOC_ID = " + viDocID;

                iRetValue = oTools.GetData(oTools.Native, sqlQueries, ref ds, ref rsErr);

                // Any GetData result other than 1 aborts before anything has been written.
                if (iRetValue != 1)
                    return iReturn;
                if (ds.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5971"), 2020029, true);
                    return iReturn;
                }

                iDocStatus = System.Convert.ToInt32(ds.Tables[0].Rows[0]["DOC_STATUS"].ToString());
                // INT_REV_NO is the revision about to be archived, for example 3. The statements
                // below create revision 4 from it.
                iRevNo = System.Convert.ToInt32(ds.Tables[0].Rows[0]["INT_REV_NO"].ToString());
                // FILE_ID is the released file. It is the source for the clone and for the PDF
                // status check further down.
                liReleaseFileID = System.Convert.ToInt32(ds.Tables[0].Rows[0]["FILE_ID"].ToString());
                sFileNameCopiedFrom = ds.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                // The server date string becomes LAST_EDITED_ON. An empty result throws, and the
                // catch below turns that into a -1 return with the message in rsErr.
                CREATED_ON = GetServerDate();
                if (CREATED_ON == string.Empty)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6009");
                    throw new Exception(rsErr);
                }

                int reviseNo = 0;
                string revisionNumber = string.Empty;

                int tempPercentage = 0;
                int indexValue = 0;

                int iRetNewFile = -1;

                RevisionManagement.RevisionManagement RM;


                RM = new RevisionManagement.RevisionManagement(ref oTools);

                // Fills the new revision label, its index value and a percentage from the document
                // and the revise source. A result below 1 stops the revise before the file is
                // cloned or any row is changed.
                if (RM.Get_NextRevisionDetails(viDocID,
                    eReviceSource,
                    ref reviseNo,
                    ref tempPercentage,
                    ref revisionNumber,
                    ref indexValue,
                    ref rsErr) < 1)
                    return iReturn;


                int iRetCopyFile = -1;
                FileManager.FileManager fmanager = new FileManager.FileManager(ref oTools);
                // Copies the released file and returns the copy's id in iRetNewFile. A result
                // below 1 throws with the error text set by Clone.
                iRetCopyFile = fmanager.Clone(liReleaseFileID, ref iRetNewFile, ref rsErr);
                if (iRetCopyFile < 1)
                    throw new Exception(rsErr);
                sqlQueries = null;
                sqlParameters = null;  

                    // The nine statements go to ExecuteSQL in a single call, with a parameter
                    // array of the same length. Index 3 points the archived DOC_INFO_REV row (at
                    // iRevNo) to the cloned file, while DOC_INFO keeps its original FILE_ID. Index
                    // 4 copies the newest revision's links to revision + 1. Index 5 raises the
                    // revision of every link that points at this document. Index 7 copies the
                    // newest link locations forward in the same way.
                    sqlQueries = new string[9];
                    sqlParameters = new string[9];

                    // Snapshots the current DOC_INFO row into DOC_INFO_REV with the old INT_REV_NO
                    // and a fixed REVISION_REMARKS text. It sits ahead of the update at index 1 in
                    // the array, so the history row holds the values from before the revision
                    // number is raised.
                    sqlQueries[0] = @"INSERT INTO DOC_INFO_REV 
                      (IDOC_ID, INT_REV_NO, DOC_NO, 
                       REV_NO_VALUE, VERSION_NO, DOC_DESCRIPTION, 
                       SHEET_NO, SHEET_SIZE, NO_OF_SHEETS, 
                       DOC_STATUS, 
                       ORDER_ID, SRV_ID, TEMPLATE_ID, 
                       CREATED_BY, CREATED_ON, 
                       APPROVED_BY, APPROVED_ON, 
                       RELEASED_BY, RELEASED_ON, LAST_EDITED_BY, LAST_EDITED_ON, REV_REQ, 
                       APP_STAT_CODE, CLIENT_REF, RECIVE_BACK_ON, 
                       IS_EMPTY_FILE, APR_REQ_CODE, 
                       FILE_ID, ASSOCIATION_STATUS,  
                       LCS_CODE, REV_SERIES_ID, USER_REV_NO_VALUE, GENO_KEY,CLIENT_DOC_NO,VENDOR_DOC_NO, 
                       INT_APPR_STATUS_CODE,EXPECTED_RCPT_DATE,EXT_AGENCY_TRN_NO,EXT_AGENCY_TRN_RCPT_DATE,IS_PUBLISHED,REV_NO_INDEX,REVISION_REMARKS,FILE_COMPOSITION ,
                       END_OF_LIFE,OBSOLETE_BY,OBSOLETE_ON,STATUS_ON_OBSOLETE,OBSOLETE_COMMENTS, 
                       REVOKED_BY,REVOKED_ON,REVOKE_COMMENTS,FETCH_MODE,FETCH_OPTION)

                     SELECT IDOC_ID, INT_REV_NO, DOC_NO,  
                       REV_NO_VALUE, VERSION_NO, DOC_DESCRIPTION, 
                       SHEET_NO, SHEET_SIZE, NO_OF_SHEETS, 
                       DOC_STATUS,   
                       ORDER_ID, SRV_ID, TEMPLATE_ID,
                       CREATED_BY, CREATED_ON,
                       APPROVED_BY, APPROVED_ON, 
                       RELEASED_BY, RELEASED_ON, LAST_EDITED_BY, LAST_EDITED_ON, REV_REQ, APP_STAT_CODE, 
                       CLIENT_REF, RECIVE_BACK_ON, 
                       IS_EMPTY_FILE, APR_REQ_CODE,   
                       DOC_INFO.FILE_ID, ASSOCIATION_STATUS, 
                       LCS_CODE, REV_SERIES_ID, 
                       USER_REV_NO_VALUE, GENO_KEY,CLIENT_DOC_NO,VENDOR_DOC_NO,INT_APPR_STATUS_CODE,EXPECTED_RCPT_DATE,EXT_AGENCY_TRN_NO,EXT_AGENCY_TRN_RCPT_DATE,IS_PUBLISHED,REV_NO_INDEX,'Revised from Customer Workspace',FILE_COMPOSITION , 
                       END_OF_LIFE,OBSOLETE_BY,OBSOLETE_ON,STATUS_ON_OBSOLETE,OBSOLETE_COMMENTS, 
                       REVOKED_BY,REVOKED_ON,REVOKE_COMMENTS,FETCH_MODE,FETCH_OPTION  
                     FROM DOC_INFO DOC_INFO INNER JOIN FILE_INDEX ON FILE_INDEX .FILE_ID = DOC_INFO .FILE_ID WHERE IDOC_ID =" + viDocID;

                    // Both branches raise INT_REV_NO by one, reset DOC_STATUS to 0, clear the
                    // release and external-agency fields, and stamp the editor, date, label and
                    // index. The internal workspace branch also clears REV_REQ, APP_STAT_CODE,
                    // CLIENT_REF and RECIVE_BACK_ON.
                    if (eReviceSource == Shared.Enumerators.Document.ReviseSource.InternalWorkspace)
                    {

                        //Update DOC_INFO using iRevNo
                        sqlQueries[1] = "Update DOC_INFO Set " +
                                        " INT_REV_NO = INT_REV_NO + 1," +
                                        " DOC_STATUS = " + 0 + ", " +
                                        " REV_NO_VALUE =  N'" + oTools.CompileSQL(revisionNumber) + "', " +
                                        " RELEASED_BY = NULL, " +
                                        " RELEASED_ON = NULL, " +
                                        " LAST_EDITED_ON= N'" + CREATED_ON + "'," +
                                        " LAST_EDITED_BY= N'" + oTools.CompileSQL(oTools.LoginName) + "'," +
                                        " REV_NO_INDEX=" + indexValue + "," +
                                        " REV_REQ = 0," +
                                        " APP_STAT_CODE = NULL, " +
                                        " CLIENT_REF = NULL, " +
                                        " RECIVE_BACK_ON = NULL, " +
                                        " EXT_AGENCY_TRN_NO = NULL, " +
                                        " EXT_AGENCY_TRN_RCPT_DATE = NULL " +
                                        " Where IDOC_ID = " + viDocID;

                    }
                    else
                    {
                        //Update DOC_INFO using iRevNo
                        sqlQueries[1] = "Update DOC_INFO Set " +
                                        " INT_REV_NO = INT_REV_NO + 1," +
                                        " DOC_STATUS = " + 0 + ", " +
                                        " REV_NO_VALUE =  N'" + oTools.CompileSQL(revisionNumber) + "', " +
                                        " RELEASED_BY = NULL, " +
                                        " RELEASED_ON = NULL, " +
                                        " LAST_EDITED_ON= N'" + CREATED_ON + "'," +
                                        " LAST_EDITED_BY= N'" + oTools.CompileSQL(oTools.LoginName) + "'," +
                                        " EXT_AGENCY_TRN_NO = NULL, " +
                                        " EXT_AGENCY_TRN_RCPT_DATE = NULL, " +
                                        " REV_NO_INDEX=" + indexValue +
                                        " Where IDOC_ID = " + viDocID;
                    }



                    //Update DOC_INFO_REV with the cloned file
                    sqlQueries[3] = "Update DOC_INFO_REV Set " +
                                    " FILE_ID = " + iRetNewFile +
                                    " Where IDOC_ID = " + viDocID + " And INT_REV_NO = " + iRevNo;


                    //Insert NEW LINKS
                    sqlQueries[4] = "INSERT INTO DOC_INFO_LINKS (IDOC_ID,INT_REV_NO,X_IDOC_ID,X_INT_REV_NO,QUANTITY) " +
                    "SELECT IDOC_ID, INT_REV_NO + 1, X_IDOC_ID, X_INT_REV_NO, QUANTITY " +
                    " FROM DOC_INFO_LINKS MAIN WHERE IDOC_ID = " + viDocID +
                    " AND INT_REV_NO = (SELECT ISNULL(MAX(INT_REV_NO),0) FROM DOC_INFO_LINKS SUB WHERE SUB.IDOC_ID = MAIN.IDOC_ID)";

                    //update old linked documents with their new values, we've created these "old" linked documents new values
                    sqlQueries[5] = "UPDATE DOC_INFO_LINKS SET X_INT_REV_NO = X_INT_REV_NO + 1 " +
                        "WHERE X_IDOC_ID = " + viDocID;


                     sqlQueries[6] = "" ;//Start R8.3 - No Need of Part to Part information copy

                    //Insert NEW LOCATIONS
                    sqlQueries[7] = "INSERT INTO DOC_INFO_LINKS_LOCATIONS (IDOC_ID,INT_REV_NO,LINK_FILE_NAME,LINK_FILE_LOCATION) "
                                                    + "SELECT IDOC_ID, INT_REV_NO + 1, LINK_FILE_NAME, LINK_FILE_LOCATION "
                                                    + "FROM DOC_INFO_LINKS_LOCATIONS MAIN WHERE IDOC_ID = " + viDocID
                                                    + " AND INT_REV_NO= ( SELECT ISNULL(MAX(INT_REV_NO),0) FROM DOC_INFO_LINKS_LOCATIONS SUB "
                                                    + " WHERE SUB.IDOC_ID = MAIN.IDOC_ID) ";


                    // Copies a PDF_CREATION_STATUS of 2 from the released file to the clone, and
                    // only when the released file has that value. Any other status leaves the
                    // clone's row unchanged.
                    sqlQueries[8] = "IF EXISTS (SELECT 1 FROM FILE_INDEX WHERE PDF_CREATION_STATUS=2 AND FILE_ID =" + liReleaseFileID + ") UPDATE FILE_INDEX SET PDF_CREATION_STATUS=2 WHERE FILE_ID=" + iRetNewFile;

                   
                    // Only a result of exactly 1 continues. Anything else returns -1 with rsErr as
                    // set by ExecuteSQL.
                    iRetValue = oTools.ExecuteSQL(oTools.Native, sqlQueries, ref sqlParameters, ref rsErr);

                    if (iRetValue != 1)
                        return iReturn;


                    //Start R8.3 part to part external links
                    this.RaisePdfRequestForClone(iRetNewFile, ref rsErr);

                    // These follow-up calls receive the archived revision iRevNo as their source.
                    // LinkAutoAttachSpecter is also given the new revision, iRevNo + 1,
                    // explicitly.
                    this.UpgradeExternalLinks(viDocID, iRevNo);
                    //End R8.3 part to part external links

                    this.SaveDocumentsCustomeChars(viDocID, iRevNo, ref rsErr);
                    
                    //st R8.2 Auto-attached infospectre  documents are not carried through in doc revision
                    this.LinkAutoAttachSpecter(viDocID, iRevNo, iRevNo + 1);

                    // Association status is recalculated for the new revision only, after all the
                    // statements above have been executed.
                    iRetValue = ReCalulateAssociationStatus(viDocID, iRevNo + 1, ref rsErr);
                    if (iRetValue != 1)                      
                        return iReturn;

                    // Workflow tasks are revised only when the caller passes 1. The class field
                    // iReviseReleasePurpose is copied onto publicTools first, so the task revision
                    // can see it.
                    if (iTaskNeededtoRevise == 1)
                    {
                        //Start R8.3 new function to handle doc revise WF state tasks
                        publicTools.ReviseReleasePurpose = iReviseReleasePurpose;
                        //End R8.3 new function to handle doc revise WF state tasks

                        iRetValue = publicTools.ReviseDocRelatedTasks(viDocID, ref rsErr, bNeedUpadtePercentage);
                        if (iRetValue != 1)
                            return iReturn;
                    }

            }
            catch (Exception exp)
            {
                // Logging errors are swallowed, so that a failed log write cannot hide the
                // original message returned in rsErr.
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iReturn;
            }
            iRetValue = 1;
            return iRetValue;
        }

        #endregion

        #region Transmittals Change

        /// <summary>
        /// Returns true, with the M_7409 message in sErr, when a category 2 transmittal whose
        /// TRANS_STATUS is not 3 and whose QUEUE_ID is missing is found. The check looks first at
        /// this revision, and then at the newest such transmittal on an earlier revision unless
        /// that earlier revision is obsolete.
        /// </summary>
        public bool DocumentHasNonWFTransmittal(int iObjID, int iObjRev, ref string sErr)
        {
            string[] SQL = null;
            sErr = string.Empty;
            DataSet ds = null;
            bool bHasTransmittal = false;
            int iQueueID = 0;

            try
            {
                SQL = new string[2];
                // The first result set holds transmittals on this exact revision. The second holds
                // those on earlier revisions, newest TRANS_ID first.
                SQL[0] = "*,SELECT QUEUE_ID FROM TRANS_DOC_DET  TDD inner join TRANSMITTAL_MST TM on TM.TRANS_ID= TDD.TRANS_ID AND TM.TRANS_CATEGORY=2 " +
                        "WHERE IDOC_ID= " + iObjID + " AND INT_REV_NO =" + iObjRev + " AND TRANS_STATUS <>3";
                SQL[1] = "*,SELECT QUEUE_ID FROM TRANS_DOC_DET  TDD inner join TRANSMITTAL_MST TM on TM.TRANS_ID= TDD.TRANS_ID AND TM.TRANS_CATEGORY=2 " +
                        "WHERE IDOC_ID= " + iObjID + " AND INT_REV_NO <" + iObjRev + " AND TRANS_STATUS <>3 ORDER BY TM.TRANS_ID DESC";

                // The GetData result code is not examined. Both decisions below depend only on the
                // tables present in ds.
                oTools.GetData(oTools.Native, SQL, ref ds, ref sErr);

                // When the current revision has any matching transmittal, only the first row
                // decides, and the method returns here without looking at earlier revisions.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)  //the very last revision
                {
                    //same checks for same revision
                    int.TryParse(ds.Tables[0].Rows[0]["QUEUE_ID"].ToString(), out iQueueID);
                    // A NULL QUEUE_ID converts to an empty string, TryParse then leaves 0, and so
                    // it counts the same as a missing queue.
                    if (iQueueID <= 0)  // NULL in DB
                    {
                        bHasTransmittal = true;
                        sErr = WMsg.MsgManager.GetMessage("M_7409");
                    }
                    return bHasTransmittal;
                }
                // Only the newest earlier transmittal is examined. With no earlier rows either,
                // the method returns false.
                if (ds != null && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0) //until the last record (could be revision-1)
                {
                    int.TryParse(ds.Tables[1].Rows[0]["QUEUE_ID"].ToString(), out iQueueID);
                    if (iQueueID <= 0)  // NULL in DB
                    {
                        int iDocStatus = -1;
                        SQL[0] = string.Empty;
                        // Looks up the status of the previous revision. For example, iObjRev 5
                        // reads DOC_INFO_REV row 4. SQL[1] still holds the earlier-revision query,
                        // so the call runs two queries, and only the first table is read here.
                        SQL[0] = "*, select DOC_STATUS from DOC_INFO_REV where IDOC_ID= " + iObjID + "  and INT_REV_NO =" + (iObjRev - 1);                       
                        oTools.GetData(oTools.Native, SQL, ref ds, ref sErr);
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            int.TryParse(ds.Tables[0].Rows[0]["DOC_STATUS"].ToString(), out iDocStatus);
                            // A previous revision marked Obsolete is exempt. Any other status
                            // counts as a transmittal, and so does a missing history row.
                            if (iDocStatus != (int)Shared.Enumerators.Document.DocumentStatus.Obsolete)
                            {
                                bHasTransmittal = true;
                                sErr = WMsg.MsgManager.GetMessage("M_7409");
                            }
                        }
                        else
                        {
                            bHasTransmittal = true;
                            sErr = WMsg.MsgManager.GetMessage("M_7409");
                        }
                    }
                }
                else return false;
            }
            catch (Exception exp)
            {
                // On an exception the method logs it, keeps whatever value bHasTransmittal already
                // had, and returns that value below.
                sErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            finally
            {
                SQL = null;
                ds = null;
            }

            return bHasTransmittal;

        }

        #endregion
    }
}

/*
 * Answers document and workflow access questions from the database, and copies external links or
 * undoes checkouts for documents. Most methods build one SQL string, run it through
 * oTools.GetData, read the first row of the first table and report through ref parameters,
 * returning 1 on success and -1 on failure with text in the error string. Get_TaskSecurity chains
 * HasWorkFlow, CurrUsrInActStage and GetUserAccess, which calls GetWorkSpaceObj, to judge a
 * document through its linked task. The fields oCsecurity and bSecurity are created lazily and
 * shared. The batch UndoCheckout sets the ParentIdocId field before each call to the
 * single-document overload.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{   
    public partial class DocumentTools
    {
        /// <summary>
        /// Reads IS_EMPTY_FILE for one DOC_INFO row and maps it to a bool. Returns 1 when the value
        /// was read, even if the flag ends false, and -1 when the query fails, finds no row or the
        /// value is not numeric.
        /// </summary>
        public int IsEmptyFile(int viDocID, ref bool rbIsEmpty, ref string rsErr)
        {
            int iRet = -1;
            int iReturn = -1;            
            string[] sSQLs = new string[1];
            DataSet oDs = new DataSet();

            // Reset first so that every failure path leaves the flag false instead of the caller's
            // value.
            rbIsEmpty = false;

            try
            {
                sSQLs[0] = "*, Select IS_EMPTY_FILE From DOC_INFO Where IDOC_ID = " + viDocID.ToString();

                iRet = oTools.GetData(oTools.Native, sSQLs, ref oDs, ref rsErr);
                if (iRet != 1)
                {
                    goto Err;
                }

                // A missing document is treated as an error (-1), not as an empty file.
                if (oDs == null || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 700136, true);
                    goto Err;
                }

                // A blank or NULL column counts as not empty.
                if (oDs.Tables[0].Rows[0]["IS_EMPTY_FILE"].ToString().Trim().Equals(""))
                {
                    rbIsEmpty = false;
                }
                else
                {
                    // Any non-zero integer means empty: 0 gives false, 1 or 5 give true. Text such
                    // as "Y" makes Convert throw, which the catch logs and turns into -1.
                    if (Convert.ToInt32(oDs.Tables[0].Rows[0]["IS_EMPTY_FILE"].ToString().Trim()) == 0)
                    {
                        rbIsEmpty = false;
                    }
                    else
                    {
                        rbIsEmpty = true;
                    }
                }
           }
            catch (Exception e)
            {
                rsErr = e.Message;

                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                }
                catch
                { }

                goto Err;
            }

            // Reached only when the try block finishes normally. Every failure jumps past this to
            // Err with iReturn still -1.
            iReturn = 1;
        Err:
            return iReturn;
        }

        /// <summary>
        /// Sets iLink to 0 when the document has at least one ALRARO_OBJECTS row with LINK_TYPE 0,
        /// and leaves it at -1 otherwise. A lookup with no matching row still returns 1, so callers
        /// must test iLink, not the return value.
        /// </summary>
        public int DocumentLinkType(int viDocID, ref int iLink, ref string rsErr)
        {
            int iRet = -1;
            int iReturn = -1;
            string[] sSQLs = new string[1];
            DataSet oDs = new DataSet();
            iLink = -1;

            try
            {
                sSQLs[0] = "*,SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_TYPE = 0  AND OBJECT_ID = " + viDocID.ToString() + " AND LINK_TYPE = 0 ";

                iRet = oTools.GetData(oTools.Native, sSQLs, ref oDs, ref rsErr);
                if (iRet != 1)
                {
                    // Rethrowing the GetData message sends it through the same catch, so it is
                    // logged and the method returns -1.
                    throw new Exception(rsErr);
                }


                // Only the presence of a row matters; TASK_ID is not read.
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    iLink = 0;
                }         

                iReturn = 1;
            }
            catch (Exception e)
            {
                rsErr = e.Message;

                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                }
                catch
                { }
            }

            return iReturn;
        }

        /// <summary>
        /// Counts DOC_INFO rows for the id. It returns 1 both when the document exists and when it
        /// does not; -1 means the answer could not be determined.
        /// </summary>
        public int IsDocumentExists(int viDocID, ref bool rbIsExists, ref string rsErr)
        {
            int iRet = -1;
            int iReturn = -1;
            string[] sSQLs = new string[1];
            DataSet oDs = null;

            rbIsExists = false;

            try
            {
                sSQLs[0] = "*, Select Count(*) as ICOUNT From DOC_INFO Where IDOC_ID = " + viDocID.ToString();

                iRet = oTools.GetData(oTools.Native, sSQLs, ref oDs, ref rsErr);
                if (iRet != 1)
                {
                    goto Err;
                }

                // The null, no-table and no-row cases share one message but carry different
                // numbers (700130, 700131, 700132), so a logged error shows which check failed.
                if (oDs == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5971"), 700130, true);
                    goto Err;
                }

                if (oDs.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5971"), 700131, true);
                    goto Err;
                }

                if (oDs.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5971"), 700132, true);
                    goto Err;
                }

                // A count of zero is a valid answer. It jumps to Err with iReturn already 1 and
                // skips the assignment of true below.
                if (Convert.ToInt32(oDs.Tables[0].Rows[0]["ICOUNT"].ToString()) == 0)
                {
                    rbIsExists = false;
                    iReturn = 1;
                    goto Err;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;

                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                }
                catch
                { }

                goto Err;
            }

            // Reached only when the count is non-zero.
            rbIsExists = true;
            iReturn = 1;

        Err:
            sSQLs = null;

            return iReturn;
        }

        /// <summary>
        /// Looks up the WF_RUN row for an object. With no row, bHasWF is false and isNotActive is
        /// 1. With a row, bHasWF is true and isNotActive is that row's STATUS. On any failure both
        /// outputs keep the values the caller passed in, and the method returns -1.
        /// </summary>
        public int HasWorkFlow(int iObjId, string sObjType, ref bool bHasWF, ref int isNotActive, ref string rsErr)
        {
            int lRet = 1;

            string[] sSqls = new string[1];
            DataSet objDs = new DataSet();

            // Ids below 1 and object types outside the seven listed codes are rejected before any
            // query runs.
            if (iObjId < 1)
            {
                lRet = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6565"), 2222404, true);
            }
            else if (sObjType != "DOC" && sObjType != "DCN" && sObjType != "DCR" && sObjType != "MOM" && sObjType != "TSK" && sObjType != "PRT" && sObjType != "BOM")
            {
                lRet = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6565"), 2222405, true);
            }
            else
            {
                try
                {
                    // Only the first returned row is used if an object has several WF_RUN rows.
                    sSqls[0] = "*,select RUN_ID,STATUS from WF_RUN WHERE OBJECT_ID = " + iObjId.ToString() + " and OBJECT_TYPE =  N'" + sObjType.ToString() + "'";

                    lRet = oTools.GetData(oTools.Native, sSqls, ref objDs, ref rsErr);
                    // The || short-circuits, so a null dataset is caught by the left side before
                    // Tables is read.
                    if (!(lRet == 1 && objDs != null) || objDs.Tables.Count < 1)
                    {
                        lRet = -1;
                        goto Err;
                    }

                    if (objDs.Tables[0].Rows.Count < 1)
                    {
                        bHasWF = false;
                        isNotActive = 1;
                    }
                    else
                    {
                        bHasWF = true;
                        // STATUS is passed through unchanged. Get_TaskSecurity treats 1 as
                        // finished and expects 0 for a run in progress.
                        isNotActive = Convert.ToInt32(objDs.Tables[0].Rows[0]["STATUS"].ToString().Trim());
                    }
                }
                catch (Exception e)
                {
                    lRet = -1;
                    rsErr = e.Message;
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "", "cWorkFlows", "Workflow");
                    }
                    catch
                    { }
                }
            }

        Err:
            return lRet;
        }

        /// <summary>
        /// Decides whether the logged-in user holds an open routing entry in the object's active
        /// workflow run. The check takes two queries: WF_RUN gives the run id, status and parallel
        /// flag, then WF_RUN_ROUTING_HISTORY is searched for an entry sent to oTools.LoginName. A
        /// missing run or a non-zero run status yields false with return 1. bUsrInActStage is not
        /// reset first, so on a -1 return it holds the caller's value.
        /// </summary>
        public int CurrUsrInActStage(int iObjId, string sObjType, ref bool bUsrInActStage, ref string rsErr)
        {
            int lRet = 1;
            int iRun_Id = 0;
            int bIsParallel = 0;
            int iStatus = 0;
            string[] sSqls = new string[1];
            DataSet objDs = new DataSet();

            if (iObjId < 1)
            {
                lRet = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6565"), 2222408, true);
            }
            else if (sObjType != "DOC" && sObjType != "DCN" && sObjType != "DCR" && sObjType != "MOM" && sObjType != "TSK" && sObjType != "PRT" && sObjType != "BOM")
            {
                lRet = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6565"), 2222409, true);
            }
            else
            {
                try
                {
                    sSqls[0] = "*,select RUN_ID,STATUS,GUIDED_UNGUIDED from WF_RUN WHERE OBJECT_ID = " + iObjId.ToString() + " and OBJECT_TYPE =  N'" + sObjType.ToString() + "'";

                    lRet = oTools.GetData(oTools.Native, sSqls, ref objDs, ref rsErr);
                    if (!(lRet == 1 && objDs != null) || objDs.Tables.Count < 1)
                    {
                        lRet = -1;
                        goto Err;
                    }

                    // lRet is still 1 from GetData here, so "no workflow" is a success with a
                    // false answer.
                    if (objDs.Tables[0].Rows.Count < 1)
                    {
                        bUsrInActStage = false;
                        goto Err;
                    }
                    else
                    {
                        iRun_Id = Convert.ToInt32(objDs.Tables[0].Rows[0]["RUN_ID"].ToString().Trim());
                        iStatus = Convert.ToInt32(objDs.Tables[0].Rows[0]["STATUS"].ToString().Trim());
                        bIsParallel = Convert.ToInt32(objDs.Tables[0].Rows[0]["GUIDED_UNGUIDED"].ToString().Trim());
                    }

                    // Only a run with STATUS 0 can have an active stage. For example, STATUS 1
                    // ends here with false.
                    if (iStatus != 0)
                    {
                        bUsrInActStage = false;
                        goto Err;
                    }
                  
                    // When GUIDED_UNGUIDED is 1, the second query also requires WR.GUIDED_UNGUIDED
                    // = 1. Both forms require open history and run rows (STATUS 0) addressed to
                    // the current login.
                    if (bIsParallel == 1)
                    {
                        sSqls[0] = "*,select WFRH.SENT_TO from WF_RUN_ROUTING_HISTORY WFRH,WF_RUN WR WHERE WR.RUN_ID = WFRH.RUN_ID AND WR.RUN_ID = " + iRun_Id.ToString() + " and WR.GUIDED_UNGUIDED = 1 and  WFRH.STATUS = 0 AND WR.STATUS = 0 and WFRH.SENT_TO =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    }
                    else
                    {
                        sSqls[0] = "*,select WFRH.SENT_TO from WF_RUN_ROUTING_HISTORY WFRH,WF_RUN WR WHERE WR.RUN_ID = WFRH.RUN_ID AND WR.RUN_ID = " + iRun_Id.ToString() + " and  WFRH.STATUS = 0 AND WR.STATUS= 0 and WFRH.SENT_TO =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    }

                    // A new DataSet keeps the WF_RUN table from the first query apart from the
                    // routing result, so Tables[0] below is the routing query.
                    objDs = new DataSet();
                    
                    lRet = oTools.GetData(oTools.Native, sSqls, ref objDs, ref rsErr);
                    if (!(lRet == 1 && objDs != null) || objDs.Tables.Count < 1)
                    {
                        lRet = -1;
                        goto Err;
                    }

                    // Any matching routing row counts. How many rows match does not matter.
                    if (objDs.Tables[0].Rows.Count < 1)
                    {
                        bUsrInActStage = false;
                        goto Err;
                    }
                    else
                    {
                        bUsrInActStage = true;
                    }
                }
                catch (Exception e)
                {
                    lRet = -1;
                    rsErr = e.Message;
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "", "cWorkFlows", "Workflow");
                    }
                    catch
                    { }
                }
            }

        Err:
            return lRet;
        }

        /// <summary>
        /// Takes the highest USR_ACCESS among the user's open routing rows for the object. For
        /// documents, a value of 2 is then tested against the View security check. If the user has
        /// no open routing rows, iUserAccess becomes -1 and the method still returns 1. A failure
        /// from GetWorkSpaceObj returns its code, and iUserAccess keeps the caller's value.
        /// </summary>
        public int GetUserAccess(string sObjType, int iObjId, ref int iUserAccess, ref string rsErr)
        {
            int lRet = 1;
            string[] sSQL = new string[1];

            int iRetVal = -1;
            DataSet oDs = new DataSet();
            DataSet oDsWS = new DataSet();

            try
            {

                lRet = GetWorkSpaceObj(ref oDsWS, sObjType, iObjId, ref rsErr);
                if (lRet != 1)
                {

                    goto Err;
                }

                // GetWorkSpaceObj returns 1 only with at least one table, so Tables[0] exists
                // here.
                if (oDsWS.Tables[0].Rows.Count < 1)
                {
                    iUserAccess = -1;
                    goto Err;
                }

                foreach (DataRow oRow in oDsWS.Tables[0].Rows)
                {
                    // Blank or NULL USR_ACCESS values are set to 0 so that MAX and Convert.ToInt32
                    // see numbers. AcceptChanges then commits these edits.
                    if (oRow["USR_ACCESS"].ToString().Trim() == "")
                    {
                        oRow["USR_ACCESS"] = 0;
                    }
                }

                oDsWS.AcceptChanges();

                if (oDsWS.Tables[0].Rows.Count > 0)
                {
                    // For example, rows with 1, blank and 2 become 1, 0 and 2, and MAX gives 2.
                    iUserAccess = Convert.ToInt32(oDsWS.Tables[0].Compute("MAX(USR_ACCESS)", "").ToString().Trim());
                }

                // Only a level of 2 on a DOC object is re-checked. When View security passes the
                // level drops to 1, and when it fails it stays 2. Other object types keep the
                // computed level.
                if (iUserAccess == 2)
                {
                    if (sObjType == "DOC")
                    {
                        if (oCsecurity == null)
                            oCsecurity = new WSecurity.CSecurity(ref oTools);

                        bSecurity = false;

                        bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, iObjId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.View, ref rsErr);
                        if (!bSecurity)
                            iUserAccess = 2;
                        else
                            iUserAccess = 1;
                    }
                }
            }
            catch (Exception e)
            {
                lRet = -1;
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "cWorkFlows", "Workflow");
                }
                catch
                { }
            }
        Err:
            return lRet;
        }

        /// <summary>
        /// Derives the user's access to a document from the first task it is linked to in
        /// ALRARO_OBJECTS. The task must have an open workflow with the user in an active stage;
        /// GetUserAccess on that task then supplies riUserAccess. Several outcomes return 1 with
        /// riUserAccess still -1: no link, a blank task, LINK_TYPE 1, no workflow, or a finished
        /// workflow. -1 means a query failed or the user is not in the active stage.
        /// </summary>
        public int Get_TaskSecurity(int viDocID, ref int riUserAccess, ref string rsErr)
        {
            bool bHasWF = false;
            bool bUsrInActStage = false;

            int iRet = -1;
            int iLatest = 0;
            int iProcessCompleted = 0;

            int iTaskID = -1;
            int iLinkType = 0;

            int iReturn = -1;

            string[] sSQLs = new string[1];
            DataSet oDs = new DataSet();

            // -1 is the "no task-based access" value that every early success path returns.
            riUserAccess = -1;

            try
            {
                sSQLs[0] = "*, SELECT TASK_ID,LINK_TYPE FROM ALRARO_OBJECTS WHERE OBJECT_TYPE=0 AND OBJECT_ID = " + viDocID.ToString();

                iRet = oTools.GetData(oTools.Native, sSQLs, ref oDs, ref rsErr);
                if (iRet != 1)
                {
                    goto Err;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                }
                catch
                { }
                goto Err;
            }

            if (oDs == null || oDs.Tables.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6106"), 700137, true);
                goto Err;
            }
            // Only the first ALRARO_OBJECTS row is used. If a document is linked to several tasks,
            // the row order decides which task is checked.
            if (oDs.Tables[0].Rows.Count == 0 || oDs.Tables[0].Rows[0]["TASK_ID"].ToString().Trim().Equals(""))
            {
                // A document with no task link is not restricted by task security, so this is a
                // success.
                iReturn = 1;
                goto Err;
            }

            // These conversions sit outside the try blocks, so their exceptions are not handled in
            // this method.
            iTaskID = Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_ID"].ToString());
            iLinkType = Convert.ToInt32(oDs.Tables[0].Rows[0]["LINK_TYPE"].ToString());
            
            try
            {

                //LINK_TYPE  0--reference Type-Reference doc 1 - Main sys generated document
                //if mainsystem doc then there will not be any tasks associated
                if (iLinkType == 1)
                {
                    // Returns directly instead of going through Err. This is the only path that
                    // skips the shared return point.
                    iRet = 1;
                    return iRet; 
                }
           
                // iLatest receives the WF_RUN STATUS of the task, or 1 when the task has no run.
                iRet = HasWorkFlow(iTaskID, "TSK", ref bHasWF, ref iLatest, ref rsErr);
                if (!(iRet > 0))
                {
                    goto Err;
                }

                if (!bHasWF)
                {
                    iReturn = 1;
                    goto Err;
                }

                // A status of 1 ends with success and no access value. A status such as 2 goes on
                // to CurrUsrInActStage, which reports false for any non-zero status and leads to
                // the error below.
                if (iLatest == 1)
                {
                    iReturn = 1;
                    goto Err;
                }

                iRet = CurrUsrInActStage(iTaskID, "TSK", ref bUsrInActStage, ref rsErr);
                if (!(iRet > 0))
                {
                    goto Err;
                }
                if (!bUsrInActStage)
                {
                    // Being outside the active stage is reported as a failure (-1) with a message,
                    // not as a lower access level.
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7057"), 700138, true);
                    goto Err;
                }

                // riUserAccess is filled by GetUserAccess for the task, so for a TSK object it
                // skips the DOC-only security check.
                iRet = GetUserAccess("TSK", iTaskID, ref riUserAccess, ref rsErr);
                if (iRet < 1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6100"), 700139, true);
                    goto Err;
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                }
                catch
                { }
                goto Err;
            }

            iReturn = 1;
        Err:
            return iReturn;
        }

        /// <summary>
        /// Copies the files referenced by a document revision to a folder, according to the copy
        /// purpose. Steps: resolve the revision, fetch published external links, check OpenCopy
        /// security on the linked documents, optionally warn about unpublished parents, set target
        /// paths, then copy, download or view. Returns -1 on failure, 2 when xref paths were
        /// cleared, and otherwise the last step's result (normally 1). Exceptions are swallowed.
        /// ErrorOnFailure carries a message only where the failing step set it.
        /// </summary>
        public int Copy_ExternalLinks(int iDocID, object oRevNo, int iVersonNO, string TargetDirectory, DocumentTools.CopyPurpose eCopyPurpose, bool IsForCheckOut, ref string ErrorOnFailure)
        {

            int iRev = -1, iRet = -1;
            DataSet oDsTmp_SearchAndReplace = new DataSet();
            DataSet oSecurityDs = new DataSet();
            DataSet oAllExtLinks = new DataSet();
            DataTable dtCopy = new DataTable();
            string sTargetDirectory = string.Empty;
            DataSet oPublishDt = new DataSet();
            bool bCheckout = false;
            int iRefRev = -1;

            WSecurity.Tools tempTools = new WSecurity.Tools(ref oTools);
            DocumentTools.CopyPurpose emCopyPurpose = CopyPurpose.Copy;
            DocumentTools Tools = new DocumentTools(ref oTools);
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);

            try
            {

                // Only a boxed int is used as the revision. Any other type, such as a string or
                // long, leaves iRev at -1 and resolves the revision through IsLatest.
                if (oRevNo.GetType().Equals(typeof(int)))
                    iRev = Convert.ToInt32(oRevNo);

                // Any purpose other than Copy, Checkout or PDFConvertion is handled as View.
                if (eCopyPurpose == CopyPurpose.Copy)
                    emCopyPurpose = CopyPurpose.Copy;
                else if (eCopyPurpose == CopyPurpose.Checkout)
                    emCopyPurpose = CopyPurpose.Checkout;
                else if (eCopyPurpose == CopyPurpose.PDFConvertion)
                    emCopyPurpose = CopyPurpose.PDFConvertion;
                else
                    emCopyPurpose = CopyPurpose.View;

                if (emCopyPurpose == CopyPurpose.Checkout || emCopyPurpose == CopyPurpose.Copy
                      || emCopyPurpose == CopyPurpose.View || emCopyPurpose == CopyPurpose.PDFConvertion)
                {

                    // Adds a trailing backslash when missing, for example C:\Out becomes C:\Out\.
                    // An empty TargetDirectory makes the index -1 throw, and the catch returns -1.
                    if (!TargetDirectory[TargetDirectory.Length - 1].ToString().Equals("\\"))
                    {
                        sTargetDirectory = TargetDirectory + "\\";
                    }
                    else
                    {
                        sTargetDirectory = TargetDirectory;
                    }


                    if (iRev == -1)
                    {
                        // iRefRev is copied into iRev before the result is checked.
                        iRet = Tools.IsLatest(iDocID, 0, ref bCheckout, ref iRefRev, ref ErrorOnFailure);
                        iRev = iRefRev;
                        if (iRet < 1)
                        {
                            throw new Exception(ErrorOnFailure);
                        }
                    }

                    // This fills three sets: the search-and-replace list of linked files, all
                    // external links, and the unpublished parents used below.
                    iRet = Tools.Get_Published_ExternalLinks(iDocID, iRev, iVersonNO, ref oDsTmp_SearchAndReplace, ref oAllExtLinks, ref oPublishDt, ref ErrorOnFailure);

                    if (iRet < 1)
                    {
                        throw new Exception(ErrorOnFailure);
                    }


                    // With no linked files nothing is copied, and the method returns the
                    // Get_Published_ExternalLinks result.
                    if (oDsTmp_SearchAndReplace != null && oDsTmp_SearchAndReplace.Tables != null &&
                       oDsTmp_SearchAndReplace.Tables.Count > 0
                       && oDsTmp_SearchAndReplace.Tables[0] != null && oDsTmp_SearchAndReplace.Tables[0].Rows != null
                       && oDsTmp_SearchAndReplace.Tables[0].Rows.Count > 0
                        )
                    {
                        if (oCsecurity == null)
                            oCsecurity = new WSecurity.CSecurity(ref oTools);
                        bSecurity = false;

                        DataSet oTmpDs = new DataSet();

                        oTmpDs = new DataSet();
                        oTmpDs = oDsTmp_SearchAndReplace.Clone();
                        // Security is checked on the de-duplicated clone, while the copy below
                        // uses the full table.
                        RemoveDuplicateRows(oDsTmp_SearchAndReplace, ref oTmpDs);

                        if (oTmpDs.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            // The column is renamed to OBJECT_ID around the SM_CheckSecurity call
                            // and renamed back afterwards, so later code and GenerateErrorMessage
                            // see IDOC_ID again.
                            oTmpDs.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            oTmpDs.AcceptChanges();
                        }

                        bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, ref oTmpDs, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.OpenCopy);

                        if (oTmpDs.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            oTmpDs.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            oTmpDs.AcceptChanges();
                        }

                        iRet = 1;

                        if (!bSecurity)
                        {
                            iRet = 0;

                            // Rows with OBJECT_PERMISSION other than 1 are the documents the user
                            // may not open. They build the details grid offered to the user.
                            DataRow[] dr = oTmpDs.Tables[0].Select("OBJECT_PERMISSION <> 1");
                            if (dr.Length > 0)
                            {
                                GenerateErrorMessage(dr, ref oSecurityDs);

                                if (oSecurityDs != null && oSecurityDs.Tables.Count > 0 && oSecurityDs.Tables[0].Rows.Count > 0)
                                {
                                    // The default button is No, so the denied-document list
                                    // appears only when the user chooses Yes.
                                    if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4738"), 2300165, true),
                                        oTools.ApplicationName,
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                    {
                                        frmHelpGrid frmHelp = new frmHelpGrid(WMsg.MsgManager.GetMessage("M_9082"), oSecurityDs, "IDOC_ID");
                                        frmHelp.ShowDialog();
                                    }
                                }
                            }
                            // Denial always ends here, and the catch turns it into -1. The iRet of
                            // 0 set above is never returned.
                            throw new Exception(WMsg.MsgManager.GetMessage("M_9083"));
                        }

                        if (oTools.DocumentPublishing == 1)
                        {

                            System.Collections.ArrayList dd = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.Switch_IsShowMessage_GetParentDocs);
                            // The cached "NO" switch suppresses the unpublished-parents dialog for
                            // the rest of the cache's life.
                            if (dd.Count == 0 || dd[0].ToString() != "NO")
                            {

                                if (oPublishDt != null && oPublishDt.Tables != null &&
                                       oPublishDt.Tables.Count > 0
                                       && oPublishDt.Tables[0].Rows.Count > 0
                                       )
                                {

                                    frmMessageBoxDetails oFrmMsg = new frmMessageBoxDetails(MessageBoxIcon.Question, ref oTools);

                                    oFrmMsg.ShowDialog();

                                    if (oFrmMsg.DialogResult == "Details >>")
                                    {
                                        frmHelpGrid frmHelp = new frmHelpGrid("The following documents are unpublished  ", oPublishDt, "IDOC_ID");
                                        frmHelp.ShowDialog();
                                    }
                                    // Ticking the dialog's option stores "NO", so later calls skip
                                    // this block.
                                    if (oFrmMsg.isShowMessage)
                                    {
                                        WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.Switch_IsShowMessage_GetParentDocs);
                                    }

                                }
                            }
                        }

                        dtCopy = null;
                        // A copy of the table is used, so SetTargetPathTocopy can rewrite paths
                        // without changing the fetched set.
                        dtCopy = oDsTmp_SearchAndReplace.Tables[0].Copy();
                        iRet = Tools.SetTargetPathTocopy(ref dtCopy, sTargetDirectory, ref ErrorOnFailure);
                        if (iRet < 1)
                        {
                            throw new Exception(ErrorOnFailure);
                        }

                        if (emCopyPurpose == CopyPurpose.Checkout)
                        {
                            // Checkout passes the normalized directory with a trailing backslash,
                            // and any result other than 1 is returned as is.
                            iRet = Tools.CopyExternalLinkes(iDocID, iRev, ref dtCopy, ref oAllExtLinks, ref sTargetDirectory, false, ref ErrorOnFailure);
                            if (iRet != 1)
                            {
                                return iRet;
                            }
                        }
                        else if (emCopyPurpose == CopyPurpose.Copy)
                        {
                            // Only -1 from DownloadFile stops the copy; other values continue to
                            // the prompt.
                            iRet = Tools.DownloadFile(dtCopy, ref ErrorOnFailure);
                            if (iRet == -1)
                            {
                                return iRet;
                            }

                            // If the user agrees and GetListofXrefsToClearPath returns 1, the
                            // method returns 2. Otherwise it falls through and returns the current
                            // iRet.
                            if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_7879"),
                                   oTools.ApplicationName,
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            {
                                if (Tools.GetListofXrefsToClearPath(dtCopy, ref ErrorOnFailure) == 1)
                                    return 2;
                            }

                        }
                        else if (emCopyPurpose == CopyPurpose.View)
                        {

                            Enumerators.ControlSettings.ViewerSettings eViewerSettings = Enumerators.ControlSettings.ViewerSettings.Native;
                            // The viewer setting for the document decides whether links are copied
                            // next to the file (Native) or downloaded.
                            iRet = oFileManager.GetViewer(iDocID, iRev, iVersonNO, Enumerators.ControlSettings.ViewMode.ViewInView, ref eViewerSettings, ref ErrorOnFailure);
                            if (iRet == -1)
                            {
                                return iRet;
                            }
                            if (eViewerSettings == Enumerators.ControlSettings.ViewerSettings.Native)
                            {
                                // This branch passes the caller's TargetDirectory, not the
                                // normalized sTargetDirectory.
                                iRet = Tools.CopyExternalLinkes(iDocID, iRev, ref dtCopy, ref oAllExtLinks, ref TargetDirectory, false, ref ErrorOnFailure);
                                if (iRet != 1)
                                {
                                    return iRet;
                                }
                            }
                            else
                            {
                                iRet = Tools.DownloadFile(dtCopy, ref ErrorOnFailure);
                                if (iRet == -1)
                                {
                                    return iRet;
                                }

                                if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_7879"),
                                       oTools.ApplicationName,
                                       MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                {
                                    if (Tools.GetListofXrefsToClearPath(dtCopy, ref ErrorOnFailure) == 1)
                                        return 2;
                                }
                            }
                        }
                        else if (emCopyPurpose == CopyPurpose.PDFConvertion)
                        {

                            // PDF conversion clears xref paths without asking the user.
                            iRet = Tools.DownloadFile(dtCopy, ref ErrorOnFailure);
                            if (iRet == -1)
                            {
                                return iRet;
                            }
                            if (Tools.GetListofXrefsToClearPath(dtCopy, ref ErrorOnFailure) == 1)
                                return 2;

                        }

                    }

                }

                return iRet;
            }
            catch
            {
                // Every exception becomes -1, and nothing is logged here.
                return -1;
            }
            finally
            {
                // The finally clears local references only; it does not change the value already
                // chosen for return.
                oDsTmp_SearchAndReplace = null;
                oSecurityDs = null;
                oAllExtLinks = null;
                dtCopy = null;
                sTargetDirectory = string.Empty;
                tempTools = null;
                Tools = null;
                oPublishDt = null;
            }
        }

        /// <summary>
        /// Fetches the current user's open routing entries (WF_RUN_ROUTING_HISTORY STATUS 0,
        /// SENT_TO = login) for one object. Each entry is joined with its stage status and run, and
        /// left-joined with team stage details so rows without a stage definition still appear.
        /// Returns 1 only when oDsWS holds at least one table. The result may still have zero rows.
        /// </summary>
        public int GetWorkSpaceObj(ref DataSet oDsWS, string sObjType, int iObjId, ref string rsErr)
        {

            int lRet = 1;
            string[] sLocSQL = new string[1];
            string[] sSQL = new string[1];
            DataSet objDs = new DataSet();

            // The status message and wait cursor are set before validation and reset at Err, which
            // every path reaches, including the catch.
            oTools.Msg("Initializing...");
            Cursor.Current = Cursors.WaitCursor;
            // Unlike HasWorkFlow, "ALL" is also accepted here. It is placed into the OBJECT_TYPE
            // comparison as is.
            if (sObjType != "DOC" && sObjType != "DCR" && sObjType != "DCN" && sObjType != "TSK" && sObjType != "MOM"
               && sObjType != "PRT" && sObjType != "BOM" && sObjType != "ALL")
            {
                lRet = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6576"), 2222283, true);
            }
            else
            {
                try
                {
                    // ROUTING_COMMENTS is replaced by the MESSAGE_CONTENT_MASTER text when one
                    // matches ROUTING_COMMENTS_ID. PROGRESS_AND_CLOSURE is the highest open value
                    // for the routing and run, defaulting to 0.
                    sSQL[0] = "*,SELECT WS.*,WTSD.STAGE_NAME,WTSD.APPROVAL_OF_STAGE,WTSD.APPROVAL_OF_PARALLEL_STAGES, WTSD.ACCEPTED,WTSD.REJECTED,WTSD.MOREINFO,WTSD.TIME_ALLOT,WTSD.STAGE_TYPE,WTSD.IS_COND  FROM( SELECT WR.OBJECT_TYPE, WR.OBJECT_ID,WFRH.ROUTING_ID, WFRH.ROUTING_SUB_ID, WFRH.RUN_ID, WFRH.GUIDED_UNGUIDED, WFRH.SENT_BY,WFRH.SENT_DATE, WFRH.FROM_STAGE_ID,WRSS.IS_EXTERNAL,  WFRH.SENT_TO_STAGE_ID, WFRH.SENT_TO,ISNULL(MCM.MESSAGE_CONTENT,WFRH.ROUTING_COMMENTS) ROUTING_COMMENTS,WFRH.USR_ACCESS,  WFRH.REQUEST,WFRH.PROGRESS_MODE, WRSS.STAGE_ID, (SELECT ISNULL(MAX(PROGRESS_AND_CLOSURE),0) FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID=WRSS.ROUTING_ID AND RUN_ID=\tWR.RUN_ID AND STATUS=0) AS PROGRESS_AND_CLOSURE,  WR.WF_TEAM_ID,WR.GUIDED_UNGUIDED AS OBJECT_GUID_UNGUIDED,WFRH.DUE_DATE  FROM WF_RUN_ROUTING_HISTORY WFRH  OUTER APPLY(SELECT MESSAGE_CONTENT FROM MESSAGE_CONTENT_MASTER  WHERE MESSAGE_CONTENT_ID=WFRH.ROUTING_COMMENTS_ID\t)MCM  INNER JOIN WF_RUN_STAGE_STATUS WRSS  ON WFRH.ROUTING_ID = WRSS.ROUTING_ID  INNER JOIN WF_RUN WR ON WFRH.RUN_ID = WR.RUN_ID  WHERE WFRH.SENT_TO =  N'" + oTools.CompileSQL(oTools.LoginName) + "' AND WFRH.STATUS = 0  AND WR.OBJECT_TYPE =  N'" + sObjType + "' and WR.OBJECT_ID = " + iObjId.ToString() + ") WS  LEFT OUTER JOIN WF_TEAM_STAGE_DET WTSD ON WS.WF_TEAM_ID = WTSD.WF_TEAM_ID AND  WS.STAGE_ID = WTSD.STAGE_ID ";

                    lRet = oTools.GetData(oTools.Native, sSQL, ref oDsWS, ref rsErr);
                    if (!(lRet == 1))
                    {
                        lRet = -1;
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5548"), 2222284, true);
                        goto Err;
                    }
                    if (oDsWS == null || oDsWS.Tables.Count < 1)
                    {
                        lRet = -1;
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5548"), 2222285, true);
                        goto Err;
                    }
                }
                catch (Exception e)
                {
                    lRet = -1;
                    rsErr = e.Message;
                    try { oTools.ErrorLog(e.ToString(), e.Message, "", "cWorkFlows", "Workflow"); }
                    catch { }
                }
            }

        Err:
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return lRet;
        }

        /// <summary>
        /// Undoes the checkout of one document through the gateway, using its FILE_ID. It then
        /// deletes the local checked-out copy when the user's LOCAL_FILE_DELETION setting is 1, no
        /// other parent uses the file, and the file is not in use. Returns 1 or -1.
        /// </summary>
        public int UndoCheckout(int viDocID, ref string rsErr)
        {

            DataSet roDs = new DataSet();
            DataRow oDr = null;
            string[] sSQLs = new string[2];
            string[] sOut = new string[1];
            DataSet oDsFile = new DataSet();

            int lRet = -1, lFileID = 0;
            string sCOutPath = string.Empty;
            Nucleus_GateWay.cDocument Doc_GateWay = new Nucleus_GateWay.cDocument(ref oTools);
            
            try
            {
                sSQLs[0] = "*,SELECT DI.FILE_ID,COUT_PATH FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID WHERE DI.IDOC_ID =" + viDocID.ToString();
                // The second query returns the user's settings as Tables[1]; only
                // LOCAL_FILE_DELETION is read from it.
                sSQLs[1] = "*,SELECT ON_ADDING_DELETE_LOCAL_FILE,LOCAL_FILE_DELETION,DEFAULT_CHECK_OUT_PATH FROM USER_MSTR WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                lRet = oTools.GetData(oTools.Native, sSQLs, ref oDsFile, ref rsErr);
                // A document without a DOC_INFO/FILE_INDEX row fails here, before the gateway is
                // called.
                if (!(lRet == 1 && oDsFile != null && oDsFile.Tables.Count != 0) || oDsFile.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5543"), 2222284, true);
                    return -1;
                }

                // A non-numeric FILE_ID leaves lFileID at 0 and is still sent to the gateway.
                int.TryParse(oDsFile.Tables[0].Rows[0]["FILE_ID"].ToString(), out lFileID);

                if (Doc_GateWay.GetSchema_Document(NucleusEnumerators.Document.Operations.UndoCheckOut, ref roDs, ref rsErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
                    throw new Exception(rsErr);

                // The gateway input is one INPUT_MAIN row built on the schema it supplies for
                // UndoCheckOut.
                oDr = roDs.Tables["INPUT_MAIN"].NewRow();
                oDr["PROCESS_ID"] = 1;
                oDr["FILE_ID"] = lFileID;

                roDs.Tables["INPUT_MAIN"].Rows.Add(oDr);
                roDs.AcceptChanges();

                if (Doc_GateWay.UndoCheckOut(ref roDs, ref rsErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
                    throw new Exception(rsErr);

                if (oDsFile != null && oDsFile.Tables.Count > 0 && oDsFile.Tables[0].Rows.Count > 0)
                {

                    sCOutPath = oDsFile.Tables[0].Rows[0]["COUT_PATH"].ToString();

                    if (oDsFile.Tables[1].Rows.Count > 0)
                    {

                        // A blank LOCAL_FILE_DELETION makes Convert throw, which returns -1 even
                        // though the gateway undo has already completed.
                        if ((Convert.ToInt32(oDsFile.Tables[1].Rows[0]["LOCAL_FILE_DELETION"].ToString()) == 1) && sCOutPath != "")
                        {

                            DocumentTools oUndodtls = new DocumentTools(ref oTools);

                            // ParentIdocId is the field set by the batch overload; on a direct
                            // call it holds whatever value the field has. The file is deleted only
                            // when CheckOtherParentUsingChild returns 0.
                            if (oUndodtls.CheckOtherParentUsingChild(viDocID, ParentIdocId, sCOutPath, ref sOut[0]) == 0)
                                if (!oUndodtls.FileInUse(sCOutPath)) 
                                    System.IO.File.Delete(sCOutPath);

                        }
                    }
                }





                return 1;
            }
            catch (Exception e)
            {
                rsErr= e.Message ;
                try {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document") ;

                    }
            catch { }
             
                return -1 ;
               
            }
            finally
            {
               
                roDs = null ;
                Doc_GateWay = null ;
                sSQLs = null ;
                sOut = null;
                oDsFile = null;

               
            }
        }
        
        /// <summary>
        /// Runs the single-document undo for each row with FILE_CHECKED_OUT = 1 and writes any
        /// failure message into that row's REASON column. The return value reflects only the last
        /// processed row: rows that succeed, fail, then succeed return 1. A set with no checked-out
        /// rows returns -1. rsErr is set only when an exception stops the loop.
        /// </summary>
        public int UndoCheckout(ref DataSet roDs, ref string rsErr)
        {
            int iDocId = -1;
            int iReturn = -1;
            string sReason = string.Empty;

            try
            {

                // REASON is added when missing, so callers can always read per-row results.
                if (!roDs.Tables[0].Columns.Contains("REASON"))
                    roDs.Tables[0].Columns.Add("REASON", typeof(string));


                foreach (DataRow oRow in roDs.Tables[0].Rows)
                {

                    if (!(Convert.ToInt32(oRow["FILE_CHECKED_OUT"].ToString()) == 1)) continue;

                    iDocId = Convert.ToInt32(oRow["IDOC_ID"].ToString());

                    // When X_IDOC_ID is present it sets the shared ParentIdocId before the call,
                    // so the deletion check uses the row's parent. Without the column, the
                    // previous value remains.
                    if (roDs.Tables[0].Columns.Contains("X_IDOC_ID"))
                        ParentIdocId = Convert.ToInt32(oRow["X_IDOC_ID"].ToString());

                    iReturn = UndoCheckout(iDocId, ref sReason);

                    // sReason is reused, but each failing call overwrites it, so every failed row
                    // gets its own message.
                    if (iReturn < 0)
                    {
                        oRow["REASON"] = sReason;
                    }
                }
                roDs.AcceptChanges();
                return iReturn;
            }
            catch (Exception e)
            {
                iReturn = -1;
                rsErr = e.Message;
                return iReturn;
            }
            finally
            {

            }
        }
    }


}

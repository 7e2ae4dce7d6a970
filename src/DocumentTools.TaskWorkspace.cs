/*
 * Works out which parts of a task workspace the current login may edit, shows files in the system
 * PDF viewer, carries auto-attached associations forward to a new document revision, asks before
 * releasing a part whose linked genealogies have no documents, and loads sheet sizes. Every
 * database call goes through oTools.GetData or oTools.ExecuteSQL with a string array of
 * statements, and each result is read from row 0 only after the tables and rows are checked.
 * ViewinPDFViewer calls getDocBrand first and OpenDocumentInPDF last, and OpenDocumentInPDF checks
 * that a program handles .pdf files before starting one. ShowTaskWorkSpace returns its permissions
 * through ref parameters, and in one branch stores a copy of the security data in the oDsSec
 * member. Integer results use 1 for success and -1 for failure, with error text passed back in a
 * ref string.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using WSecurity;
using Services;
using EPCBL;
using FileManager;
using Nucleus_GateWay;
using cDocument = Nucleus_GateWay.cDocument;
using WBizLogics;
using WMsg;
using Nucleus_Common = Shared.NucleusEnumerators;
using System.Text;


namespace Utilities
{
    public partial class DocumentTools
    {
        #region Functions
        /// <summary>
        /// Permissions come from oDsWorkflow when it has rows. Otherwise, for a document task only,
        /// they come from the routing stage that the task's run sent to the current login. Results
        /// go into the ref parameters. The return value is 1 unless an exception reaches the outer
        /// catch, which leaves -1. The inner catch of the document-task branch swallows its
        /// failures, so that branch still returns 1 with whatever outputs were set before the
        /// failure.
        /// </summary>
        public int ShowTaskWorkSpace(DataSet oDsWorkflow, DataSet oDsSecurity, int iTaskID, bool bIsDocmtTask, int iStatus, int eOperationMode, ref int iCanUpdateClientRef, ref bool bCanUpdateStatus, ref int iIsExternalStage, ref int iCanUpdateClientDetails)
        {
            int iReturn = -1, iSuccess = -1, iTransSatgecnt = -1, iExternalstageCanUpdate = -1;
            string sErr = "";
            string[] sQuery = new string[1];
            DataSet oDsTransStage = new DataSet();
            // These three outputs start at their denying values, so any branch that grants nothing
            // leaves them denied. iCanUpdateClientDetails is not reset and keeps the caller's
            // value unless a branch assigns it.
            bCanUpdateStatus = false;
            iCanUpdateClientRef = 0;
            iIsExternalStage = 0;
            string[] sSQL = new string[1];
            StringBuilder sSBuilder;
            DataSet ds = new DataSet();
            int iStageType = -1;
            CSecurity oSecurity = null;
            ALRARO oALRARO = null;
            DocumentTools oDocTool;
            Nucleus_Common.SecurityAccess eSecurityAccess = Nucleus_Common.SecurityAccess.AccessDenied;
            Nucleus_Common.ReturnCode_Nucleus eSuccess;
            bool bRetValue;

            oALRARO = new ALRARO(ref this.oTools);

            try
            {
                // Workflow path: stage type and IS_EXTERNAL are read from row 0 only, while the
                // task IDs below are gathered from every row.
                if (oDsWorkflow != null && oDsWorkflow.Tables.Count > 0 && oDsWorkflow.Tables[0].Rows.Count > 0)
                {
                    // int.TryParse writes 0 when STAGE_TYPE is empty or not numeric, so such a row
                    // takes the non-2 branch.
                    int.TryParse(oDsWorkflow.Tables[0].Rows[0]["STAGE_TYPE"].ToString(), out iStageType);
                    // Convert.ToInt32 throws on an empty or non-numeric IS_EXTERNAL. The outer
                    // catch then returns -1 with the outputs still at their reset values.
                    iIsExternalStage = Convert.ToInt32(oDsWorkflow.Tables[0].Rows[0]["IS_EXTERNAL"].ToString());

                    // An external stage grants status and client-detail updates at once. Status is
                    // then narrowed by the DocumentListManagement check below.
                    if (iIsExternalStage == 1)
                    {
                        bCanUpdateStatus = true;
                        iCanUpdateClientDetails = 1;
                        int iRows = -1;
                        string sTaskIDs = string.Empty;
                        string sErrs = string.Empty;
                        string[] asSQL = new string[1];
                        DataSet oDs1 = new DataSet();
                        // TASK_ID values of all rows are joined for the IN clause. For example,
                        // rows with 12 and 15 give "12,15". Field<int> throws if a TASK_ID is
                        // DBNull, and that exception ends in the outer catch.
                        sTaskIDs = string.Join(",",
                                                oDsWorkflow.Tables[0].AsEnumerable()
                                                        .Select(r => r.Field<int>("TASK_ID")));

                        // Loads, for each task, the linked objects with LINK_TYPE and OBJECT_TYPE
                        // 0 that join to a document, together with its DOC_NO and genealogy
                        // string, ordered by task and then object.
                        asSQL[0] = "*,SELECT WO.OBJECT_ID,WD.TASK_ID, WD.TASK_NAME,DI.DOC_NO,GL.GENEALOGY_STRING "
                                + " FROM ALRARO_DETAILS WD INNER JOIN ALRARO_OBJECTS WO ON WD.TASK_ID=WO.TASK_ID AND WO.LINK_TYPE=0"
                                + " AND WO.OBJECT_TYPE=0"
                                + "  INNER JOIN DOC_INFO DI ON DI.IDOC_ID =WO.OBJECT_ID INNER JOIN GENEALOGY GL ON DI.GENO_KEY=GL.GENO_KEY WHERE WD.TASK_ID IN ("
                                + sTaskIDs + ") ORDER BY WD.TASK_ID,WO.OBJECT_ID";

                        // The result is written into oDsSecurity, which replaces the caller's
                        // security data. The checks that follow run against this set. iRows is not
                        // examined.
                        iRows = this.oTools.GetData(oTools.Native, asSQL, ref oDsSecurity, ref sErrs);

                        // The security object is created only when a check is actually needed.
                        if (oSecurity == null) oSecurity = new CSecurity(ref this.oTools);
                        bool isDocListMgmt = oSecurity.SM_CheckSecurity(Nucleus_Common.Nucleus_Objects.NONE, ref oDsSecurity, this.oTools.LoginName, CSecurity.SecurityAccess.DocumentListManagement);
                        if (isDocListMgmt)
                            bCanUpdateStatus = true;
                        else
                        {
                            bCanUpdateStatus = false;
                            // Without the DocumentListManagement right, an independent copy of the
                            // loaded data is kept in the oDsSec member. DataSet.Copy duplicates
                            // both structure and rows.
                            oDsSec = oDsSecurity.Copy();
                        }
                    }
                    else
                    {
                        // An internal stage of type 2 never allows status updates, whatever the
                        // user's rights.
                        if (iStageType == 2)
                        {
                            bCanUpdateStatus = false;
                        }
                        else
                        {
                            // Status rights are evaluated only when the APP_STATUS_CODE column
                            // exists and row 0 holds a non-empty value. Otherwise status stays
                            // false.
                            if (oDsWorkflow.Tables[0].Columns.Contains("APP_STATUS_CODE") && oDsWorkflow.Tables[0].Rows[0]["APP_STATUS_CODE"].ToString().Length > 0)
                            {
                                if (oSecurity == null) oSecurity = new CSecurity(ref this.oTools);

                                bool isDocListMgmt = oSecurity.SM_CheckSecurity(Nucleus_Common.Nucleus_Objects.NONE, ref oDsSecurity, this.oTools.LoginName, CSecurity.SecurityAccess.DocumentListManagement);
                                if (isDocListMgmt)
                                    bCanUpdateStatus = true;
                                else
                                    bCanUpdateStatus = false;

                                // A separate DocumentTools instance that shares oTools runs the
                                // bulk Modify check over the security data.
                                oDocTool = new DocumentTools(ref this.oTools);
                                eSecurityAccess = Nucleus_Common.SecurityAccess.AccessDenied;
                                eSuccess = oDocTool.CheckDocBulkSecurity(oDsSecurity, ref eSecurityAccess, Nucleus_Common.Document.Security.Modify, ref sErr);
                                // iCanUpdateClientDetails becomes 1 when the check call fails or
                                // reports AccessDenied, and 0 when it succeeds with access.
                                if (eSuccess != Nucleus_Common.ReturnCode_Nucleus.Success || eSecurityAccess == Nucleus_Common.SecurityAccess.AccessDenied)
                                    iCanUpdateClientDetails = 1;
                                else
                                    iCanUpdateClientDetails = 0;

                                // A present, non-empty OBJECT_GUID_UNGUIDED is parsed. Text such
                                // as "x" also parses to 0, so the unguided check runs for it too,
                                // as long as iTaskID is positive.
                                if (oDsWorkflow.Tables[0].Columns.Contains("OBJECT_GUID_UNGUIDED") && oDsWorkflow.Tables[0].Rows[0]["OBJECT_GUID_UNGUIDED"].ToString().Length > 0)
                                {
                                    int iDocBrand = 0;
                                    int.TryParse(oDsWorkflow.Tables[0].Rows[0]["OBJECT_GUID_UNGUIDED"].ToString(), out iDocBrand);
                                    if (iDocBrand == 0 && iTaskID > 0)
                                    {
                                        // The helper receives bCanUpdateStatus by ref and may
                                        // change the value decided above, so it runs after the
                                        // security check.
                                        CheckUnguidedTaskInTransSatge(iDocBrand, iTaskID, ref bCanUpdateStatus);
                                    }
                                }
                            }
                            else
                            {
                                bCanUpdateStatus = false;
                            }
                        }
                    }
                }
                else
                {
                    // With no workflow rows, only document tasks are evaluated. Other tasks return
                    // 1 with the reset defaults.
                    if (bIsDocmtTask)
                    {
                        // Every failure in this branch is swallowed here, including the exceptions
                        // thrown below for the queue count.
                        try
                        {
                            // With status 4 the stage query is skipped, so only the TRANS_QUEUE
                            // fallback below can grant status.
                            if (iStatus != 4)
                            {

                                sSBuilder = new StringBuilder();
                                // For the TSK run of this task, reads the stage type, IS_EXTERNAL,
                                // and GUIDED_UNGUIDED. Only routing history rows with STATUS 0
                                // sent to the current login are used, joined to the team stage
                                // they were sent to.
                                sSBuilder.Append("*,SELECT WTSD.STAGE_TYPE,(SELECT IS_EXTERNAL FROM WF_RUN_STAGE_STATUS WHERE ROUTING_ID=RH.ROUTING_ID) IS_EXTERNAL,WR.GUIDED_UNGUIDED FROM WF_RUN WR ");
                                sSBuilder.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID=WR.RUN_ID AND RH.STATUS=0 ");
                                sSBuilder.Append(" INNER JOIN WF_TEAM_STAGE_DET WTSD ON WTSD.WF_TEAM_ID=WR.WF_TEAM_ID ");
                                sSBuilder.Append(" AND WTSD.STAGE_ID=RH.SENT_TO_STAGE_ID ");
                                sSBuilder.Append(" WHERE WR.OBJECT_TYPE='TSK' AND WR.OBJECT_ID=");
                                sSBuilder.Append(iTaskID.ToString());
                                // The login name passes through CompileSQL before it is placed
                                // inside the N'' literal.
                                sSBuilder.Append(" AND RH.SENT_TO =  N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "'");

                                sSQL[0] = sSBuilder.ToString();

                                ds = new DataSet();

                                iSuccess = oTools.GetData(this.oTools.Native, sSQL, ref ds, ref sErr);

                                // A failed query clears status, but the row check below still runs
                                // on whatever ds holds.
                                if (iSuccess != 1)
                                {
                                    bCanUpdateStatus = false;
                                }

                                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                {
                                    iStageType = 0;
                                    int.TryParse(ds.Tables[0].Rows[0]["STAGE_TYPE"].ToString(), out iStageType);
                                    // A NULL IS_EXTERNAL reads as an empty string and leaves
                                    // iIsExternalStage at 0, so the stage is treated as internal.
                                    if (ds.Tables[0].Rows[0]["IS_EXTERNAL"].ToString().Length > 0)
                                        iIsExternalStage = Convert.ToInt32(ds.Tables[0].Rows[0]["IS_EXTERNAL"].ToString());
                                    if (iStageType == 2)
                                    {
                                        bCanUpdateStatus = false;
                                    }
                                    else
                                    {
                                        // Both helper results are reset first, so a helper that
                                        // sets nothing grants nothing.
                                        iExternalstageCanUpdate = 0;
                                        bRetValue = false;

                                        // bRetValue is filled for the task with object type TSK,
                                        // but it is consulted only for external stages.
                                        CurrUsrInActStage(iTaskID, "TSK", ref bRetValue, ref sErr);

                                        if (iIsExternalStage == 1)
                                        {

                                            // For an external stage, status and client details are
                                            // granted together, and only when bRetValue is true.
                                            // Otherwise both keep their earlier values.
                                            if (bRetValue == true)
                                            {
                                                bCanUpdateStatus = true;
                                                iCanUpdateClientDetails = 1;
                                            }
                                        }
                                        else
                                        {
                                            // For an internal stage, the helper fills
                                            // iCanUpdateClientDetails and iExternalstageCanUpdate.
                                            // Only the value 1 in the latter grants status.
                                            CheckClientCommentAccessTasks(iTaskID, ref iCanUpdateClientDetails, ref iExternalstageCanUpdate, iIsExternalStage, oDsSecurity, ref sErr);
                                            if (iExternalstageCanUpdate == 1)
                                                bCanUpdateStatus = true;
                                        }

                                        int iDocBrand = 0;
                                        // GUIDED_UNGUIDED that is 0, NULL, or non-numeric parses
                                        // to 0 and triggers the unguided check. That check runs
                                        // after the grants above and can change their outcome.
                                        int.TryParse(ds.Tables[0].Rows[0]["GUIDED_UNGUIDED"].ToString(), out iDocBrand);

                                        if (iDocBrand == 0 && iTaskID > 0)
                                        {
                                            CheckUnguidedTaskInTransSatge(iDocBrand, iTaskID, ref bCanUpdateStatus);
                                        }
                                    }

                                }
                            }

                            // Fallback when nothing has granted status: it applies only when
                            // eOperationMode is 1 and iStatus is 4.
                            if (!bCanUpdateStatus)
                            {
                                if (eOperationMode == 1 && iStatus == 4)
                                {
                                    sQuery = new string[1];
                                    // Counts queue entries for this task with STATUS 2,
                                    // OBJECT_TYPE TSK, and QUEUE_TYPE 1.
                                    sQuery[0] = "*,SELECT COUNT(*) AS CNT FROM TRANS_QUEUE WHERE OBJECT_ID=" + iTaskID.ToString() + " AND STATUS=2 AND OBJECT_TYPE = 'TSK' AND QUEUE_TYPE = 1";
                                    iTransSatgecnt = oTools.GetData(this.oTools.Native, sQuery, ref oDsTransStage, ref sErr);

                                    // A query failure throws with the returned error text. The
                                    // inner catch ends the branch, and the method still returns 1.
                                    if (iTransSatgecnt != 1)
                                        throw new Exception(sErr);

                                    // COUNT(*) yields one row even when nothing matches, so the
                                    // throw in the else is reached only when no table or row comes
                                    // back at all.
                                    if (oDsTransStage != null && oDsTransStage.Tables.Count > 0 && oDsTransStage.Tables[0].Rows.Count > 0)
                                    {
                                        int iCount = 0;
                                        bool bCheck = false;
                                        int.TryParse(oDsTransStage.Tables[0].Rows[0]["CNT"].ToString(), out iCount);
                                        // A count of 0 leaves every output at its default.
                                        if (iCount > 0)
                                        {

                                            if (oSecurity == null) oSecurity = new CSecurity(ref this.oTools);
                                            bCheck = oSecurity.SM_CheckSecurity(Nucleus_Common.Nucleus_Objects.NONE, ref oDsSecurity, this.oTools.LoginName, CSecurity.SecurityAccess.DocumentListManagement);
                                            if (bCheck)
                                                bCanUpdateStatus = true;
                                            else
                                                bCanUpdateStatus = false;

                                            oDocTool = new DocumentTools(ref this.oTools);
                                            eSecurityAccess = Nucleus_Common.SecurityAccess.AccessDenied;
                                            eSuccess = oDocTool.CheckDocBulkSecurity(oDsSecurity, ref eSecurityAccess, Nucleus_Common.Document.Security.Modify, ref sErr);
                                            // Same mapping as the workflow path, applied to both
                                            // outputs: a failed call or AccessDenied sets client
                                            // reference and client details to 1, and granted
                                            // Modify access sets both to 0.
                                            if (eSuccess != Nucleus_Common.ReturnCode_Nucleus.Success || eSecurityAccess == Nucleus_Common.SecurityAccess.AccessDenied)
                                            {
                                                iCanUpdateClientRef = 1;
                                                iCanUpdateClientDetails = 1;
                                            }
                                            else
                                            {
                                                iCanUpdateClientRef = 0;
                                                iCanUpdateClientDetails = 0;
                                            }
                                        }
                                    }
                                    else
                                        throw new Exception(MsgManager.GetMessage("M_6107"));
                                }
                            }
                        }
                        catch { }
                    }
                }
                // This line is reached only when no exception escaped, including the paths that
                // granted nothing.
                iReturn = 1;
            }
            catch { }


            finally
            {

            }
            return iReturn;
        }

        /// <summary>
        /// Probes for a program associated with .pdf by making sure a temp file named Testtemp.pdf
        /// exists and passing it to NativeApplication_Exists. Only on RETSUCCESS is sFilePath
        /// started through the shell. Otherwise sErr gets message M_5371 and -1 is returned.
        /// </summary>
        public int OpenDocumentInPDF(string sFilePath, ref string sErr)
        {
            int iReturn = -1;

            CWinAPI oWinAPI = null;

            try
            {
                oWinAPI = new CWinAPI();
                // The temp path is passed through RemoveIllegalCharacters_In_FileNames before use.
                // The probe file is created only when missing, and nothing is written into it.
                string sFileToSave = oTools.RemoveIllegalCharacters_In_FileNames(Path.GetTempPath() + "Testtemp.pdf");
                if (!File.Exists(sFileToSave))
                    File.Create(sFileToSave);

                oWinAPI = new CWinAPI();
                if (oWinAPI.NativeApplication_Exists(sFileToSave, ref sErr) == CEnum.ReturnCodes.RETSUCCESS)
                {
                    iReturn = 1;
                    // Process.Start opens sFilePath, not the probe file, with whatever program the
                    // shell associates with it.
                    System.Diagnostics.Process.Start(sFilePath);
                }
                else
                {
                    sErr = MsgManager.GetMessage("M_5371");
                }
            }
            catch (Exception ex)
            {
                // The exception text goes back through sErr. Logging is wrapped so that a logging
                // failure does not escape.
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "DocumentTools", " Document");
                }
                catch { }
            }
            finally
            {
                oWinAPI = null;
            }

            return iReturn;
        }

        /// <summary>
        /// When the current revision of the document has a type-4 association with AUTO_ATTACH 1,
        /// and the new revision exists in DOC_INFO, copies that association under a freshly
        /// obtained ID so it points at the new revision. The method is void, so errors only reach
        /// the log in the catch.
        /// </summary>
        public void LinkAutoAttachSpecter(int iDocId, int iCurrentRevNo, int iNewRevNo)
        {
            string[] aSQL = null;
            string[] asDestination = null;
            DataSet oDS = null;
            string sErr = string.Empty;

            try
            {
                aSQL = new string[1];

                // Only the first returned row's AUTO_ATTACH is examined. A NULL value parses to 0
                // and stops the copy.
                aSQL[0] = "*, SELECT AUTO_ATTACH FROM DOC_INFO_ASSO WHERE ISNULL(LINK_OBJECT_TYPE,0)=0 AND LINK_OBJECT_ID =" + iDocId.ToString() + " AND LINK_OBJECT_INT_REV_NO =" + iCurrentRevNo.ToString() + " AND ASSOCIATION_TYPE=4";

                oDS = new DataSet();
                oTools.GetData(oTools.Native, aSQL, ref oDS, ref sErr);
                if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                //check it was added specter or not
                {
                    int bAutoAttach = -1;
                    int.TryParse(oDS.Tables[0].Rows[0]["AUTO_ATTACH"].ToString(), out bAutoAttach);
                    if (bAutoAttach.Equals(1)) //if auto attached specter exist, need to link it to latest revision.
                    {
                        int iDocAssoId = -1;
                        // The new association ID is obtained before the new revision is checked.
                        // If the call does not return 1, the method leaves without writing
                        // anything.
                        if (Get_NextDocumentObjectID(ref iDocAssoId, ref sErr) == 1)
                        {
                            aSQL[0] = string.Empty;
                            // The count of DOC_INFO rows for the document at the new revision is
                            // read into bAutoAttach, which is reused here. The insert runs only
                            // when the count is above 0.
                            aSQL[0] = "*, SELECT COUNT(IDOC_ID)AS IDOC_ID FROM DOC_INFO WHERE IDOC_ID= " + iDocId.ToString() + " AND INT_REV_NO=" + iNewRevNo.ToString();
                            oDS = new DataSet();

                            oTools.GetData(oTools.Native, aSQL, ref oDS, ref sErr);

                            if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                            {
                                bAutoAttach = -1;
                                int.TryParse(oDS.Tables[0].Rows[0]["IDOC_ID"].ToString(), out bAutoAttach);
                                if (bAutoAttach > 0)
                                {
                                    // A quoted text constant is built from today's long date and
                                    // the current short time, both in the current culture format.
                                    // It is placed in the SELECT as the DESCRIPTION column.
                                    string sDescr = "'Automatically attached by system on " + System.DateTime.Today.ToLongDateString() + " " + System.DateTime.Now.ToShortTimeString() + "'";
                                    StringBuilder oSBuilder = new StringBuilder();

                                    // INSERT…SELECT copies one existing association row. The
                                    // appended values must stay in the same order as the column
                                    // list: the new DOC_ID_ASSO, the copied association and link
                                    // columns, iNewRevNo as LINK_OBJECT_INT_REV_NO, zeros for
                                    // RUN_ID, ROUTING_ID, and ROUTING_SUB_ID, and then the
                                    // description.
                                    oSBuilder.Append("INSERT INTO DOC_INFO_ASSO (DOC_ID_ASSO,ASSOCIATION_TYPE,ASSO_VER_NO,");
                                    oSBuilder.Append("ASSO_INT_REV_NO,LINK_OBJECT_ID,LINK_OBJECT_TYPE,LINK_OBJECT_INT_REV_NO,LINK_OBJECT_VER_NO, ");
                                    oSBuilder.Append("RUN_ID, ROUTING_ID, ROUTING_SUB_ID,DESCRIPTION, CREATED_BY, ");
                                    oSBuilder.Append("CREATED_ON,LAST_EDITED_BY, LAST_EDITED_ON,ASSOC_PURPOSE,FILE_ID,AUTO_ATTACH) SELECT TOP 1 ");
                                    oSBuilder.Append(iDocAssoId);
                                    oSBuilder.Append(",");
                                    oSBuilder.Append("ASSOCIATION_TYPE,ASSO_VER_NO, ASSO_INT_REV_NO,LINK_OBJECT_ID,LINK_OBJECT_TYPE, ");
                                    oSBuilder.Append(iNewRevNo);
                                    oSBuilder.Append(",");
                                    oSBuilder.Append("LINK_OBJECT_VER_NO,0,0,0," + sDescr + ", CREATED_BY, ");
                                    oSBuilder.Append("CREATED_ON,LAST_EDITED_BY, LAST_EDITED_ON,ASSOC_PURPOSE,FILE_ID,AUTO_ATTACH FROM DOC_INFO_ASSO WHERE ");
                                    oSBuilder.Append("LINK_OBJECT_ID= ");
                                    oSBuilder.Append(iDocId);
                                    oSBuilder.Append(" AND ISNULL(LINK_OBJECT_TYPE,0)=");
                                    oSBuilder.Append("0");
                                    oSBuilder.Append(" AND LINK_OBJECT_INT_REV_NO=");
                                    oSBuilder.Append(iCurrentRevNo);
                                    oSBuilder.Append(" AND AUTO_ATTACH=1 AND ASSOCIATION_TYPE=");
                                    oSBuilder.Append(4);
                                    // When several auto-attached rows match, TOP 1 with this
                                    // ordering copies the one with the highest LINK_OBJECT_VER_NO.
                                    oSBuilder.Append(" ORDER BY LINK_OBJECT_VER_NO DESC");

                                    aSQL[0] = string.Empty;
                                    aSQL[0] = oSBuilder.ToString();
                                    asDestination = new string[1];
                                    // The outcome of the insert is not passed back to the caller.
                                    oTools.ExecuteSQL(oTools.Native, aSQL, ref asDestination, ref sErr);
                                }
                            }
                        }
                        else
                            return;
                    }

                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", "Utilities");
                    return;
                }
                catch { }
            }
            finally
            {
                aSQL = null;
                oDS = null;
                asDestination = null;
            }
        }

        /// <summary>
        /// Reads DOC_TYPE for the file from FILE_INDEX into iDocBrand. With no row the value stays
        /// -1, and with NULL or non-numeric text it becomes 0. sErr is cleared first, so it holds
        /// only this call's error.
        /// </summary>
        private void getDocBrand(int iFileID, ref int iDocBrand, ref string sErr)
        {
            string[] strSQLS = null;

            DataSet oDSGenealogyInfo = new DataSet();
            sErr = string.Empty;
            iDocBrand = -1;
            try
            {
                strSQLS = new string[1];
                strSQLS[0] = "*, SELECT DOC_TYPE FROM FILE_INDEX WHERE FILE_ID=" + iFileID.ToString();

                oDSGenealogyInfo = new DataSet();
                oTools.GetData(oTools.Native, strSQLS, ref oDSGenealogyInfo, ref sErr);

                if (oDSGenealogyInfo != null && oDSGenealogyInfo.Tables.Count > 0 && oDSGenealogyInfo.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDSGenealogyInfo.Tables[0].Rows[0]["DOC_TYPE"].ToString(), out iDocBrand);
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", "Utilities");
                    return;
                }
                catch { }
            }
            finally
            {
                strSQLS = null;
                oDSGenealogyInfo = null;
            }
        }

        /// <summary>
        /// Shows a file as PDF. A file that is already .pdf is copied and opened. Other files use
        /// the generated PDF when PDF_CREATION_STATUS is 2 or the conversion request STATUS is 1.
        /// If no PDF exists yet, a non-associated document may open an auto-attached specter
        /// association instead. Otherwise the method resets PDF_CREATION_STATUS to 0 and throws.
        /// The catch turns every thrown message into rsErr and returns -1.
        /// </summary>
        public int ViewinPDFViewer(int iFileID, bool bAssociatedDocument, bool bIsLatest, ref string rsErr)
        {
            int iRetVal = -1;
            string[] aSQL = null;
            DataSet oDSResult = null;
            string sErr = string.Empty;
            StringBuilder oSBuilder = null;
            string[] strReturn = null;
            int iStatus = -1;
            int iPDFStatus = -1;
            cDocument oDocTool = new cDocument(ref oTools);
            string sPDFPath = string.Empty;
            FileManager.FileManager objFileManagerCompare = null;
            string sDocName = string.Empty;
            int iDocId = -1;
            int iRevNo = -1;
            int iVersion = -1;
            int iDocBrand = 0;

            try
            {
                // DOC_TYPE 3 or 5 forces the associated-file path whatever the caller passed.
                getDocBrand(iFileID, ref iDocBrand, ref sErr);

                if (iDocBrand == 3 || iDocBrand == 5)
                {
                    bAssociatedDocument = true;
                }
                // Two queries run in one call. The file data is read as Tables[0] and the
                // conversion request status as Tables[1].
                aSQL = new string[2];

                // An associated file reads FILE_INDEX alone, so iDocId, iRevNo, and iVersion stay
                // -1. A latest document joins DOC_INFO. Older documents take the union of the
                // version and revision tables.
                if (bAssociatedDocument)
                    aSQL[0] = "*, SELECT FILE_ID,VAULT_PATH,SERVER_ID,PDF_CREATION_STATUS from FILE_INDEX where FILE_ID=" + iFileID.ToString();
                else if (bIsLatest)
                    aSQL[0] = "*, SELECT PDF_CREATION_STATUS,VAULT_PATH,IDOC_ID,VERSION_NO,INT_REV_NO,ORIGINAL_F_NAME FROM FILE_INDEX " +
                                   " INNER JOIN DOC_INFO ON  DOC_INFO.FILE_ID=FILE_INDEX.FILE_ID WHERE FILE_INDEX.FILE_ID=" + iFileID.ToString();
                else
                {

                    aSQL[0] = "*, SELECT PDF_CREATION_STATUS,VAULT_PATH,IDOC_ID,VERSION_NO,INT_REV_NO,ORIGINAL_F_NAME FROM FILE_INDEX " +
                              " INNER JOIN DOC_INFO_VER ON  DOC_INFO_VER.FILE_ID=FILE_INDEX.FILE_ID  WHERE FILE_INDEX.FILE_ID=" + iFileID.ToString() +
                              " UNION SELECT PDF_CREATION_STATUS,VAULT_PATH,IDOC_ID,VERSION_NO,INT_REV_NO,ORIGINAL_F_NAME FROM FILE_INDEX " +
                              " INNER JOIN DOC_INFO_REV ON  DOC_INFO_REV.FILE_ID=FILE_INDEX.FILE_ID  WHERE FILE_INDEX.FILE_ID=" + iFileID.ToString();
                }

                aSQL[1] = "*, SELECT STATUS FROM PDF_CONVERSION_REQUEST WHERE FILE_ID = " + iFileID.ToString();
                // If GetData does not return 1, nothing else runs and -1 is returned with rsErr
                // unchanged.
                if (oTools.GetData(oTools.Native, aSQL, ref oDSResult, ref sErr) == 1)
                {
                    if (oDSResult != null && oDSResult.Tables.Count > 0 && oDSResult.Tables[0].Rows.Count > 0)
                    {

                        // Documents take their name from ORIGINAL_F_NAME, and associated files
                        // from the vault path.
                        if (!bAssociatedDocument)
                        {
                            sDocName = oDSResult.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                            int.TryParse(oDSResult.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                            int.TryParse(oDSResult.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iRevNo);
                            int.TryParse(oDSResult.Tables[0].Rows[0]["VERSION_NO"].ToString(), out iVersion);

                        }
                        else
                            sDocName = Path.GetFileName(oDSResult.Tables[0].Rows[0]["VAULT_PATH"].ToString());


                        // The PDF goes under the startup folder with the original base name. For
                        // example, "Pump.dwg" becomes "…\WRENCH TEMP\Pump.pdf".
                        sPDFPath = Application.StartupPath + "\\WRENCH TEMP\\" + Path.GetFileNameWithoutExtension(sDocName) + ".pdf";

                        // iPDFStatus is read only when the request table has a row and a STATUS
                        // column. Otherwise it stays -1 and only PDF_CREATION_STATUS decides.
                        int.TryParse(oDSResult.Tables[0].Rows[0]["PDF_CREATION_STATUS"].ToString(), out iStatus);
                        if (oDSResult.Tables.Count > 1 && oDSResult.Tables[1].Rows.Count > 0 && oDSResult.Tables[1].Columns.Contains("STATUS"))
                            int.TryParse(oDSResult.Tables[1].Rows[0]["STATUS"].ToString(), out iPDFStatus);

                        // The extension test ignores case, so ".Pdf" also counts. Such files are
                        // fetched with Copy rather than CopyPDF.
                        if (Path.GetExtension(sDocName).ToUpper() == ".PDF")
                        {
                            //open file download manager dialog
                            objFileManagerCompare = new FileManager.FileManager(ref oTools);
                            if (objFileManagerCompare.Copy(iFileID, sPDFPath, ref sErr, new int?(0)) == 1)
                            {
                                if (OpenDocumentInPDF(sPDFPath, ref sErr) == 1)
                                    iRetVal = 1;
                                else
                                {
                                    // An error from OpenDocumentInPDF is preferred, and message
                                    // M_5371 is used only when sErr is empty.
                                    if (sErr.Length > 0)
                                        rsErr = sErr;
                                    else
                                        rsErr = MsgManager.GetMessage("M_5371");
                                    iRetVal = -1;
                                    return iRetVal;
                                }
                            }
                            else
                            {
                                rsErr = sErr;
                                iRetVal = -1;
                                return iRetVal;
                            }

                        }
                        else if (iStatus.Equals(2) || iPDFStatus.Equals(1))
                        {
                            // Associated files fetch their generated PDF with CopyPDF into the
                            // same target path.
                            if (bAssociatedDocument)
                            {
                                //open file download manager dialog
                                objFileManagerCompare = new FileManager.FileManager(ref oTools);
                                if (objFileManagerCompare.CopyPDF(iFileID, sPDFPath, ref sErr) == 1)
                                {
                                    if (OpenDocumentInPDF(sPDFPath, ref sErr) == 1)
                                        iRetVal = 1;
                                    else
                                    {
                                        if (sErr.Length > 0)
                                            rsErr = sErr;
                                        else
                                            rsErr = MsgManager.GetMessage("M_6627");
                                        iRetVal = -1;
                                        return iRetVal;
                                    }
                                }
                                else
                                {
                                    rsErr = sErr;
                                    iRetVal = -1;
                                    return iRetVal;
                                }
                            }
                            else
                            {
                                int iRetval = -1;
                                DataSet oDsSpector = new DataSet();

                                // A non-associated document looks for an auto-attached specter for
                                // its document ID, revision, and version.
                                iRetval = GetAutoAttachSpector(iDocId, iRevNo, iVersion, ref oDsSpector, ref sErr);
                                if (iRetval == 1)
                                {
                                    int iDocAssoId = -1;
                                    // With no rows, iDocAssoId stays -1 and is still passed to
                                    // View_Associated.
                                    if (oDsSpector != null && oDsSpector.Tables.Count > 0 && oDsSpector.Tables[0].Rows.Count > 0)
                                        int.TryParse(oDsSpector.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString(), out iDocAssoId);

                                    // The member flag is set to false before View_Associated runs
                                    // and stays false after this call.
                                    CheckPermissionForPDFViewer = false;
                                    if (View_Associated(iDocAssoId, ref sErr) == 1)
                                    {
                                        iRetVal = 1;
                                    }
                                    else
                                    {
                                        rsErr = sErr;
                                        iRetVal = -1;
                                        return iRetVal;
                                    }
                                }
                                else
                                {
                                    DataSet dsConfigDisp = null;
                                    // Any genealogy configuration row with SPECTER_DISPOSITION 0
                                    // throws the not-allowed message before the status is reset,
                                    // so PDF_CREATION_STATUS keeps its value in that case.
                                    Get_SpecterFileConfiguration(iDocId, iRevNo, ref dsConfigDisp, ref rsErr);
                                    if (dsConfigDisp != null && dsConfigDisp.Tables.Count > 0 && dsConfigDisp.Tables[0].Rows.Count > 0)
                                    {
                                        DataRow[] drow = dsConfigDisp.Tables[0].Select("SPECTER_DISPOSITION= 0");//check disposition genealogy config auto attach spector
                                        if (drow.Length > 0)
                                            throw new ApplicationException("Failed to add specter file, as per the genealogy settings you are not allow to add specter file.");
                                    }

                                    aSQL[0] = string.Empty;
                                    strReturn = new string[1];
                                    // Setting PDF_CREATION_STATUS back to 0 and then throwing
                                    // gives the caller the under-processing message through rsErr.
                                    aSQL[0] = "UPDATE FILE_INDEX SET PDF_CREATION_STATUS=0 WHERE FILE_ID=" + iFileID.ToString();
                                    oTools.ExecuteSQL(oTools.Native, aSQL, ref strReturn, ref sErr);
                                    iRetVal = -1;
                                    throw new ApplicationException("Failed to view the document. PDF generation is under processing, please try after sometime.");
                                }
                            }
                        }
                        else
                        {

                            // A creation status of 1 throws the under-processing message and
                            // leaves the stored status as it is.
                            if (iStatus.Equals(1))
                            {
                                iRetVal = -1;
                                throw new ApplicationException("Failed to view the document. PDF generation is under processing, please try after sometime.");
                            }
                            else
                            {
                                // Any other status runs the same disposition check, for documents
                                // only, and then resets the status and throws.
                                if (!bAssociatedDocument)
                                {
                                    DataSet dsConfigDisp = null;
                                    Get_SpecterFileConfiguration(iDocId, iRevNo, ref dsConfigDisp, ref rsErr);
                                    if (dsConfigDisp != null && dsConfigDisp.Tables.Count > 0 && dsConfigDisp.Tables[0].Rows.Count > 0)
                                    {
                                        DataRow[] drow = dsConfigDisp.Tables[0].Select("SPECTER_DISPOSITION= 0");//check disposition genealogy config auto attach spector
                                        if (drow.Length > 0)
                                            throw new ApplicationException("Failed to add specter file, as per the genealogy settings you are not allow to add specter file.");
                                    }
                                }
                                aSQL[0] = string.Empty;
                                strReturn = new string[1];
                                aSQL[0] = "UPDATE FILE_INDEX SET PDF_CREATION_STATUS=0 WHERE FILE_ID=" + iFileID.ToString();
                                oTools.ExecuteSQL(oTools.Native, aSQL, ref strReturn, ref sErr);
                                iRetVal = -1;
                                throw new ApplicationException("Failed to view the document. PDF generation is under processing, please try after sometime.");
                            }
                        }
                    }
                    else
                    {

                        // With no file row, the array is rebuilt with one entry so that only the
                        // UPDATE statement is executed.
                        aSQL = new string[1];
                        strReturn = new string[1];
                        aSQL[0] = "UPDATE FILE_INDEX SET PDF_CREATION_STATUS=0 WHERE FILE_ID=" + iFileID.ToString();
                        oTools.ExecuteSQL(oTools.Native, aSQL, ref strReturn, ref sErr);
                        iRetVal = -1;
                        throw new ApplicationException("Failed to view the document. PDF generation is under processing, please try after sometime.");
                    }
                }
            }
            catch (Exception e)
            {
                // iRetVal is still -1 on every throw, because 1 is assigned only after the last
                // call on each success path.
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", "Utilities");
                    return iRetVal;
                }
                catch { }
            }
            finally
            {
                aSQL = null;
                oDSResult = null;
                oSBuilder = null;
                strReturn = null;

                objFileManagerCompare = null;
            }
            return iRetVal;
        }

        #endregion

        /// <summary>
        /// Checks whether the part in row 0 has a linked genealogy with none of the part's
        /// documents in it. If so, and the login's PART_RELEASE setting is 0, asks the user in a
        /// dialog. bRelease carries the decision back, and the return value is 1 unless an
        /// exception occurs.
        /// </summary>
        public int ShowMessageOnPartRelease(DataSet oDsPartInfo, ref bool bRelease, ref string sErr)
        {
            int iRetVal = -1;
            int iSuccess = -1;
            int iPartID = -1;

            int iShowmsg = -1;

            int iShow = -1;

            string[] aSQL = new string[1];
            string sPartNos = string.Empty;
            DataSet ds = new DataSet();
            DataSet oDs = new DataSet();
            try
            {
                // Release is allowed by default. Only a Cancel in the dialog sets it to false.
                bRelease = true;

                if (oDsPartInfo != null && oDsPartInfo.Tables.Count > 0 && oDsPartInfo.Tables[0].Rows.Count > 0)
                {
                    // Only row 0 supplies PART_ID. Without rows, -1 is used and the query matches
                    // nothing.
                    int.TryParse(oDsPartInfo.Tables[0].Rows[0]["PART_ID"].ToString(), out iPartID);
                }
                // The LEFT JOINs keep genealogy keys that have no matching document, so COUNT
                // gives 0 for them. For example, part 7 linked to genealogies A and B, with
                // documents only in A, returns the row for B and triggers the prompt.
                aSQL[0] = "*, SELECT PM.PART_ID, DOLG.LINKED_GENO_KEY, COUNT(DI.IDOC_ID)" +
                          "FROM PART_MASTER PM  INNER JOIN DP_OBJECT_LINK_GENO DOLG ON DOLG.OBJECT_ID = PM.PART_ID LEFT JOIN PART_DOCUMENTS PD ON PD.PART_ID = PM.PART_ID " +
                          " LEFT JOIN DOC_INFO DI ON DI.IDOC_ID = PD.IDOC_ID AND DI.GENO_KEY = DOLG.LINKED_GENO_KEY GROUP BY PM.PART_ID, DOLG.LINKED_GENO_KEY " +
                          " HAVING PM.PART_ID IN (" + iPartID.ToString() + ") AND COUNT(DI.IDOC_ID) =0 ";

                iSuccess = oTools.GetData(oTools.Native, aSQL, ref ds, ref  sErr);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    aSQL[0] = "*, SELECT PART_RELEASE FROM MESSAGE_SETTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(this.oTools.LoginName) + "'";
                    iSuccess = oTools.GetData(this.oTools.Native, aSQL, ref oDs, ref sErr);
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDs.Tables[0].Rows[0]["PART_RELEASE"].ToString(), out iShow);
                    }

                    // With no MESSAGE_SETTING row, iShow stays -1 and no dialog is shown. The
                    // method then reaches the end and returns 1 with bRelease true.
                    if (iShow == 0)
                    {

                        string sMsg = "Some of the reserved genealogy document(s) are not linked to the part.\n Do you want to release the part ?";

                        frmMessageDetails objMsg = new frmMessageDetails(System.Windows.Forms.MessageBoxIcon.Question, ref oTools);
                        objMsg.sShowMessage = sMsg;
                        objMsg.UIFrom = "PartDoc";
                        objMsg.ShowDialog();

                        // An iDontShow value of 1 stores PART_RELEASE 1, so later calls take the
                        // iShow == 1 branch and skip the dialog.
                        iShowmsg = objMsg.iDontShow;
                        if (iShowmsg == 1)
                        {
                            string[] sSQL = new string[1];
                            //Update MESSAGE_SETTINGS table to DONT show message box in future.
                            aSQL[0] = " IF EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(this.oTools.LoginName) +
                            "')   UPDATE MESSAGE_SETTING SET PART_RELEASE = 1 WHERE LOGIN_NAME= N'" + oTools.CompileSQL(this.oTools.LoginName) + "'" +
                            "  ELSE    INSERT INTO MESSAGE_SETTING(LOGIN_NAME,PART_RELEASE) VALUES(    N'" +
                            oTools.CompileSQL(this.oTools.LoginName) + "', 1)";

                            // One statement either updates the login's existing setting row or
                            // inserts a new one.
                            iSuccess = oTools.ExecuteSQL(oTools.Native, aSQL, ref sSQL, ref sErr);

                            // If saving the setting fails, a warning is shown and 1 is returned at
                            // once with bRelease still true, before the dialog answer is read.
                            if (iSuccess != 1)
                            {
                                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1596"), 700027, true) +
                                  sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return 1;
                            }
                        }

                        // DialogResult here is a string on the form and is compared
                        // case-insensitively. Any answer other than OK or CANCEL falls through and
                        // returns 1 with bRelease true.
                        if (objMsg.DialogResult.ToUpper() == "OK")
                        {

                            iRetVal = 1;
                            objMsg.Close();
                            bRelease = true;
                            return iRetVal;
                        }
                        else if (objMsg.DialogResult.ToUpper() == "CANCEL")
                        {

                            iRetVal = 1;
                            sErr = MsgManager.GetMessage("M_6921");
                            objMsg.Close();
                            bRelease = false;
                            return iRetVal;
                        }
                    }
                    else if (iShow == 1)
                    {
                        iRetVal = 1;
                        bRelease = true;
                        return iRetVal;
                    }
                }
                iRetVal = 1;
            }
            catch (Exception ex)
            {
                // An exception returns -1 with its message in sErr.
                iSuccess = -1;
                sErr = ex.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Function to get the Sheetsize nfor imported doc to top(forwardfetch)
        /// </summary>
        /// <param name="oDsStartupData"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int GetSheetSize(ref DataSet oDsStartupData, ref string sErr)
        {


            // The caller's DataSet is replaced before the query, so on failure the caller receives
            // a new, empty set.
            oDsStartupData = new DataSet();
            sErr = "";
            string[] sSQL = new string[1];
            int iSuccess = -1;

            try
            {
                // The UNION adds one all-NULL row, which sorts first under ascending SHT_DESC on
                // SQL Server. If DOC_SIZE_MSTR is empty, the second SELECT yields nothing and no
                // blank row appears.
                sSQL[0] = "*, Select SHT_SIZE, SHT_DESC From DOC_SIZE_MSTR UNION SELECT NULL,NULL FROM DOC_SIZE_MSTR ORDER BY SHT_DESC";
                iSuccess = oTools.GetData(this.oTools.Native, sSQL, ref oDsStartupData, ref sErr);
                // Both branches return GetData's own result, so the caller sees 1 on success and
                // its failure code otherwise.
                if (iSuccess != 1)
                {
                    return iSuccess;

                }

                return iSuccess;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return iSuccess;
            }



        }
    }

}

/*
 * Closes a workflow task and supports related task operations: finding whether linked documents or
 * parts already belong to a task with a workflow, updating document progress through a stored
 * procedure, archiving task revision data, and reading a task's auto-schedule settings. CloseTask
 * runs in a fixed order: validation queries first (checklist, checked-out documents, missing
 * documents, open action items), then approval of parts and BOMs, then document release, and only
 * then completion of the task itself. Each step that fails throws, so nothing after it runs. Most
 * methods report 1 for success and -1 for failure, put the message in the ref error string, and
 * log the exception through oTools.ErrorLog; failures inside logging are ignored. The shared
 * oTools instance provides every database call, and CloseTask also reads the class's
 * iReviseReleasePurpose and sComment values.
 */
namespace Utilities
{
	using System;
	using System.Data;
	using System.Windows.Forms;
	using DevExpress.XtraTreeList;
	using DevExpress.XtraTreeList.Nodes;
	using Nucleus_GateWay;
	using cDocument = Nucleus_GateWay.cDocument;
	using Shared;
	using WBizLogics;
	using System.Linq;
	using System.Threading.Tasks;

	/// <summary>
	/// Summary description for ALRAROPublicTools.
	/// </summary>
	public partial class ALRAROPublicTools
	{
        /// <summary>
        /// Method to close Task
        /// </summary>
        /// <param name="viTaskID"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int CloseTask(int viTaskID, ref string rsErr)
        {
            int r;
            // Starts at 1 so that if the checklist status call leaves it unchanged, closure is not
            // blocked; only a returned 0 means the checklist is incomplete.
            int i = 1;
            int documentCnt = 0;
            int actConformanceCount = 0;
            int isCheckedOut = 0;
            int isDocTask = 0;

            // A one-element array that is reused for each query passed to GetData in this method.
            string[] rsSql = new string[1];
            string[] rsResult = new string[1];
            string sTime = string.Empty;

            DataSet checklistDS = new DataSet();
            DataSet ds = new DataSet();
            DataSet dsParts = new DataSet();
            DataSet tasks = new DataSet();
            DataSet documents = new DataSet();
            DataSet partsWithDocuments = new DataSet();
            DataSet returnDataset = null;
            DataSet dataSetCompleteTask = null;
            DataSet dsBOM = new DataSet();
            DataRow oDR = null;
            DataRow[] drRows;

            NucleusEnumerators.ReturnCode_Nucleus RtrCode_Nc = NucleusEnumerators.ReturnCode_Nucleus.Failure;

            cDocument cDocument = null;
            cWorkBreakdownStructure cWorkBreakdownStructure = null;

            try
            {
                // If GetDate returns an empty string, the method aborts before any query runs.
                sTime = GetDate();
                if (sTime == string.Empty)
                {
                    throw (new Exception(WMsg.MsgManager.GetMessage("M_6009")));
                }
                
                #region Check for checklist and Support fils
                // Reads the task's checklist link and document-task flag; this one row drives both
                // the checklist check and the later check for missing documents.
                rsSql[0] = "*, SELECT CHECKLIST_ID, IS_DOCUMENTTASK FROM ALRARO_DETAILS WHERE  TASK_ID=" + viTaskID.ToString();
                r = oTools.GetData(oTools.Native, rsSql, ref tasks, ref rsErr);
                if (r != 1)
                {
                    throw (new Exception(rsErr));
                }

                // The checklist is checked only when the task has a non-empty CHECKLIST_ID and the
                // system setting CHKLST_TOBE_COMPLETED is "1"; with no config row, or any other
                // value, the checklist is ignored.
                if (tasks.Tables.Count > 0 && tasks.Tables[0].Rows.Count > 0 && tasks.Tables[0].Rows[0]["CHECKLIST_ID"].ToString() != string.Empty)
                {
                    DataSet dsSys = new DataSet();
                    rsSql[0] = "*,SELECT CHKLST_TOBE_COMPLETED FROM SYS_CONFIG";
                    r = oTools.GetData(oTools.Native, rsSql, ref dsSys, ref rsErr);
                    if (r != 1)
                    {
                        throw (new Exception(rsErr));
                    }
                    if (dsSys != null && dsSys.Tables.Count > 0 && dsSys.Tables[0].Rows.Count > 0)
                    {
                        if (dsSys.Tables[0].Rows[0]["CHKLST_TOBE_COMPLETED"].ToString().Equals("1"))
                        {
                            CheckList.Functions cls = new CheckList.Functions(ref oTools);
                            // Column 0 of the row is CHECKLIST_ID, the first column selected. The
                            // method aborts only when GetStatus succeeds (returns 1) and reports
                            // 0. A failing GetStatus call does not stop the close.
                            r = cls.GetStatus(Convert.ToInt32(tasks.Tables[0].Rows[0][0].ToString()), ref i, ref rsErr);
                            if (r == 1 && i == 0)
                            {

                                throw (new Exception(oTools.GetMessage("Checklist not completed, process terminated...", 2000003, true)));
                            }
                        }
                    }
                }
                // isDocTask stays 0 when the flag is empty, so the "document task needs a
                // document" rule below applies only when the flag is exactly 1.
                if (tasks.Tables.Count > 0 && tasks.Tables[0].Rows.Count > 0 && tasks.Tables[0].Rows[0]["IS_DOCUMENTTASK"].ToString() != string.Empty)
                {
                    isDocTask = Convert.ToInt32(tasks.Tables[0].Rows[0]["IS_DOCUMENTTASK"].ToString());
                }
                // Any checked-out document linked to the task (isCheckedOut == 1) stops the close
                // before anything is approved or released.
                r = IS_CheckedOut(viTaskID, ref isCheckedOut, ref rsErr);
                if (r != 1)
                {
                    throw (new Exception(rsErr));
                }
                if (isCheckedOut == 1)
                {
                    throw (new Exception(oTools.GetMessage("Some documents are checked out, process terminated... ", 2000004, true)));
                }

                // For these Get_Task* helpers, only -1 counts as failure; any other return value
                // lets the method go on.
                r = Get_TaskDocuments(viTaskID, 0, ref documents, ref rsErr);
                if (r == -1)
                {
                    throw (new Exception(rsErr));
                }
                DataSet dsParts_for_BOM = new DataSet();
                // Fills two datasets: dsBOM (the task's BOMs), which goes to
                // CompleteAndReleaseBOM, and dsParts_for_BOM (their parts), which is approved
                // separately and used to find part documents.
                r = Get_TaskBOMs(viTaskID, 0, ref dsBOM, ref dsParts_for_BOM, ref rsErr);
                if (r == -1)
                {
                    throw (new Exception(rsErr));
                }
                r = Get_TaskParts(viTaskID, 0, ref dsParts, ref rsErr);
                if (r == -1)
                {
                    throw (new Exception(rsErr));
                }


                // Document lookup is driven by the BOM parts (dsParts_for_BOM), not by the parts
                // attached directly to the task in dsParts.
                r = Get_TaskPartsDocuments(dsParts_for_BOM, 0, ref partsWithDocuments, ref rsErr);
                if (r == -1)
                {
                    throw (new Exception(rsErr));
                }
                // After the merge, documents linked to BOM parts count toward the missing-document
                // check and are released along with the task's own documents.
                documents.Merge(partsWithDocuments);

                // Throws only when the first table exists and has zero rows. If no table came back
                // at all, this check does not fire.
                if (isDocTask == 1 && documents.Tables.Count > 0 && documents.Tables[0].Rows.Count == 0)
                {
                    throw (new Exception(oTools.GetMessage("Document task cannot be completed without document.", 2000005, true)));
                }

                // Counts action-item objects (OBJECT_TYPE 9) joined to MOM_DETAILS rows with
                // STATUS 0 whose PROGRESS_AND_CLOSURE is 1 or 2. Any count above zero blocks the
                // close.
                rsSql[0] = "*, SELECT COUNT(*) FROM ALRARO_OBJECTS WO INNER JOIN MOM_DETAILS MD ON  WO.OBJECT_TYPE=9 AND  WO.OBJECT_ID=MD.ITEM_ID  WHERE MD.STATUS=0 AND (WO.PROGRESS_AND_CLOSURE=1 OR WO.PROGRESS_AND_CLOSURE=2) AND WO.TASK_ID =" + viTaskID.ToString();
                r = oTools.GetData(oTools.Native, rsSql, ref ds, ref rsErr);
                if (r != 1)
                {
                    throw (new Exception(rsErr));
                }
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Reuses r as the count. If parsing fails, TryParse sets r to 0, so the check
                    // passes.
                    Int32.TryParse(ds.Tables[0].Rows[0][0].ToString(), out r);
                    if (r > 0)
                    {
                        throw (new Exception("Some of the action items attached to the task is not complete."));
                    }
                }

                #endregion

                #region Approve and release parts
                //Approve and release parts attached to task
                if (dsParts != null && dsParts.Tables.Count > 0 && dsParts.Tables[0].Rows.Count > 0)
                {
                    // Parts attached directly to the task are approved with the flag false. BOM
                    // parts below are passed with true. Any result other than SUCCESS aborts
                    // before documents or the task are touched.
                    PartTools objPartTools = new PartTools(ref oTools);
                    DataSet dsRes = new DataSet();
                    //not for release

                    if (objPartTools.ApproveAndReleasePart(dsParts, false, ref dsRes, ref rsErr) != CEnum.ReturnCodes.SUCCESS)
                    {
                        throw (new Exception(rsErr));
                    }
                }
                // Also requires a PART_ID column, so a dataset of the wrong shape is skipped
                // instead of being passed to ApproveAndReleasePart.
                if (dsParts_for_BOM != null && dsParts_for_BOM.Tables.Count > 0 && dsParts_for_BOM.Tables[0].Rows.Count > 0 && dsParts_for_BOM.Tables[0].Columns.Contains("PART_ID"))
                {
                    PartTools objPartTools = new PartTools(ref oTools);
                    DataSet dsRes = new DataSet();

                    if (objPartTools.ApproveAndReleasePart(dsParts_for_BOM, true, ref dsRes, ref rsErr) != CEnum.ReturnCodes.SUCCESS)
                    {
                        throw (new Exception(rsErr));
                    }
                }
                // BOMs are completed and released only after their parts have gone through the
                // approval step above.
                if (dsBOM != null && dsBOM.Tables.Count > 0 && dsBOM.Tables[0].Rows.Count > 0)
                {
                    if (CompleteAndReleaseBOM(dsBOM, ref rsErr) != 1)
                    {
                        throw (new Exception(rsErr));
                    }
                }
                #endregion
                #region Approve and release documents
                //Approve and release documents associated with task
                if (iReviseReleasePurpose == Enumerators.Document.TaskOperationPurpose.Release_HardRevision)
                {
                    // Documents are released only when iReviseReleasePurpose is
                    // Release_HardRevision. In any other mode the gathered documents serve only
                    // the validation checks above.
                    if (documents != null && documents.Tables.Count > 0 && documents.Tables[0].Rows.Count > 0)
                    {
                        documentCnt = documents.Tables[0].Rows.Count;
                        returnDataset = new DataSet();
                        if (cDocument == null)
                            cDocument = new cDocument(ref oTools);
                        // The schema call supplies an INPUT_MAIN table with the columns
                        // ReleaseDocs expects. Rows are then added to it, one per document.
                        if (cDocument.GetSchema_Document(NucleusEnumerators.Document.Operations.Complete_Release, ref returnDataset, ref rsErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            throw (new Exception(rsErr));
                        }

                        // Each document gets a 1-based PROCESS_ID. For example, three documents
                        // produce rows 1, 2 and 3, each carrying that document's IDOC_ID.
                        for (int counter = 0; counter < documentCnt; counter++)
                        {
                            oDR = returnDataset.Tables["INPUT_MAIN"].NewRow();
                            oDR["PROCESS_ID"] = counter + 1;
                            oDR["IDOC_ID"] = documents.Tables[0].Rows[counter]["IDOC_ID"];
                            returnDataset.Tables["INPUT_MAIN"].Rows.Add(oDR);
                            returnDataset.AcceptChanges();
                        }
                        // Only the Failure code aborts. Any other return code is treated as
                        // acceptable, and the task is then completed.
                        RtrCode_Nc = cDocument.ReleaseDocs(ref returnDataset, ref rsErr);
                        if (RtrCode_Nc == NucleusEnumerators.ReturnCode_Nucleus.Failure)
                        {
                            throw (new Exception(oTools.GetMessage("Failed to approve documents within the task.\r\n" + rsErr, 2000006, true)));
                        }
                    }
                }
                #endregion
                // Task completion uses the same schema-then-fill pattern: one INPUT_MAIN row with
                // PROCESS_ID 1, this task ID, sComment as remarks, and NEED_RELEASED_OBJECT set to
                // 1.
                dataSetCompleteTask = new DataSet();
                if (cWorkBreakdownStructure == null)
                    cWorkBreakdownStructure = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
                if (cWorkBreakdownStructure.GetSchemaCompleteTask(ref dataSetCompleteTask, ref rsErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw (new Exception(rsErr));
                }
                //now complete the task
                oDR = dataSetCompleteTask.Tables["INPUT_MAIN"].NewRow();
                oDR["PROCESS_ID"] = 1;
                oDR["TASK_ID"] = viTaskID;
                oDR["REMARKS"] = sComment;
                oDR["NEED_RELEASED_OBJECT"] = 1;
                dataSetCompleteTask.Tables["INPUT_MAIN"].Rows.Add(oDR);
                dataSetCompleteTask.AcceptChanges();
                // This is the last step, so a failure here leaves parts, BOMs and documents
                // already approved or released by the earlier calls.
                if (cWorkBreakdownStructure.CompleteTask(ref dataSetCompleteTask, ref rsErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw (new Exception(rsErr));
                }

                return 1;
            }
            catch (Exception f)
            {
                
                // Every thrown message, including the localized validation messages, reaches the
                // caller through rsErr. The return value is -1.
                rsErr = f.Message;
                try
                {
                    oTools.ErrorLog(f.ToString(), f.Message, string.Empty, "ALRAROPublicTools", "Utilities");
                }
                catch
                {                    
                }
                return -1;
            }
        }
        /// <summary>
        /// function to check if documents/parts attached to the task are have WF
        /// </summary>
        /// <param name="eObjectType"></param>
        /// <param name="iObject_ID"></param>
        /// <param name="bHaveTaskWF"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int DocumentRelatedTaskHaveWF(NucleusEnumerators.Nucleus_Objects eObjectType,int iObject_ID, ref bool bHaveTaskWF, ref string sErr)
        {
            // Returns -1 on error. On a match it returns the ID of a task with a workflow and sets
            // bHaveTaskWF to true. Otherwise it keeps GetData's success value of 1. Example:
            // WF_TEAM_ID is 0 and the WF_RUN query returns no rows, so the result is 1 and
            // bHaveTaskWF is left as the caller passed it; callers should rely on the flag, not
            // the number. bHaveTaskWF is set to false only when the first query returns no rows.
            string[] rsSql = new string[2];
            int iRetVal=-1;
            DataSet tasks = new DataSet();
            try
            {
                if(eObjectType ==  NucleusEnumerators.Nucleus_Objects.Document)
                {
                    // For documents, iObject_ID is used as a task ID. The query finds tasks other
                    // than this one that share any of its document links (LINK_TYPE 0, OBJECT_TYPE
                    // 0). ISNULL turns a missing team into 0.
                    rsSql[0] = "*, SELECT ISNULL(WF_TEAM_ID,0) WF_TEAM_ID, WO2.TASK_ID FROM ALRARO_OBJECTS WO1  INNER JOIN ALRARO_OBJECTS WO2 ON WO2.OBJECT_ID = WO1.OBJECT_ID  INNER JOIN ALRARO_DETAILS WD ON WD.TASK_ID = WO2.TASK_ID  WHERE WO2.LINK_TYPE = 0 AND WO2.OBJECT_TYPE = 0 AND WO1.LINK_TYPE = 0  AND WO1.OBJECT_TYPE = 0 AND WO1.TASK_ID =" + iObject_ID.ToString() + " AND WO2.TASK_ID <>" + iObject_ID.ToString();

                    // The second query looks for running task workflows (WF_RUN with OBJECT_TYPE
                    // 'TSK') on tasks sharing the documents. Unlike the first query, it does not
                    // exclude the task itself.
                    rsSql[1] = "*, SELECT GUIDED_UNGUIDED, WO2.TASK_ID FROM ALRARO_OBJECTS WO1  INNER JOIN ALRARO_OBJECTS WO2 ON WO2.OBJECT_ID = WO1.OBJECT_ID  INNER JOIN WF_RUN WR ON WO2.TASK_ID = WR.OBJECT_ID AND WR.OBJECT_TYPE = 'TSK'  WHERE WO2.LINK_TYPE = 0 AND WO2.OBJECT_TYPE = 0 AND WO1.LINK_TYPE = 0  AND WO1.OBJECT_TYPE = 0 AND WO1.TASK_ID =" + iObject_ID.ToString();
                }
                else
                {
                    if(eObjectType ==  NucleusEnumerators.Nucleus_Objects.Part || eObjectType ==  NucleusEnumerators.Nucleus_Objects.EPCPart || eObjectType == NucleusEnumerators.Nucleus_Objects.MTOLine ) 
                    {
                        // For Part, EPCPart and MTOLine, iObject_ID is the object's own ID. The
                        // object type's integer value filters ALRARO_OBJECTS, and tasks are found
                        // directly through the object's links.
                        rsSql[0] = "*, SELECT ISNULL(WF_TEAM_ID,0) WF_TEAM_ID, WO.TASK_ID FROM ALRARO_OBJECTS WO  INNER JOIN ALRARO_DETAILS WD ON WD.TASK_ID = WO.TASK_ID  WHERE WO.LINK_TYPE = 0 AND WO.OBJECT_ID =" + iObject_ID.ToString() + " AND WO.LINK_TYPE = 0 and WO.OBJECT_TYPE="+((int)eObjectType).ToString();

                        rsSql[1] = "*, SELECT GUIDED_UNGUIDED, WO.TASK_ID FROM ALRARO_OBJECTS WO  INNER JOIN WF_RUN WR ON WO.TASK_ID = WR.OBJECT_ID AND WR.OBJECT_TYPE = 'TSK'AND WO.LINK_TYPE = 0  WHERE WO.OBJECT_ID =" + iObject_ID.ToString()+ " and WO.OBJECT_TYPE="+((int)eObjectType).ToString();
                    }
                }
                // Both queries run in one GetData call, so their results come back as Tables[0]
                // and Tables[1].
                iRetVal = oTools.GetData(oTools.Native, rsSql, ref tasks, ref sErr);
                if (iRetVal != 1)
                {
                    throw (new Exception(sErr));
                }
                if (tasks != null && tasks.Tables.Count > 0 && tasks.Tables[0].Rows.Count > 0)
                {

                    // Only the first row of each result is examined. A team ID above 0 on that row
                    // wins before the workflow-run table is consulted.
                    if (Convert.ToInt32(tasks.Tables[0].Rows[0]["WF_TEAM_ID"].ToString()) > 0)
                    {

                        bHaveTaskWF = true;
                        iRetVal = Convert.ToInt32(tasks.Tables[0].Rows[0]["TASK_ID"].ToString());
                    }
                    else
                    {
                        // Reached when the first row's team ID is 0. The first workflow-run row,
                        // if any, supplies the task ID.
                        if (tasks.Tables[1].Rows.Count > 0)
                        {
                            bHaveTaskWF = true;
                            iRetVal = Convert.ToInt32(tasks.Tables[1].Rows[0]["TASK_ID"].ToString());
                        }
                    }

                }
                else
                {
                    bHaveTaskWF = false;
                }
                return iRetVal;
            }
            catch (Exception f)
            {
                sErr = f.Message;
                try
                {
                    oTools.ErrorLog(f.ToString(), f.Message, string.Empty, "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }
        /// <summary>
        ///function to update document progress
        /// </summary>
        /// <param name="eObjectType"></param>
        /// <param name="viObjectID"></param>
        /// <param name="viPercentage"></param>
        /// <param name="vbPercentageDropped"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int UpdateDocumentPercentage(NucleusEnumerators.Nucleus_Objects eObjectType, int viObjectID, int viPercentage, bool vbPercentageDropped, ref string rsErr)
        {
            int i = -1;
            string[] rsSql = new string[1];
            string[] rsSql2 = new string[1];
            DataSet documents= new DataSet();
            string sTime = string.Empty;
            string[] rsResult=new string[1];
            int objectType = (int)eObjectType;
            // The dropped flag is sent as 1 when true and -1 when false; 0 is never sent.
            int ipercentDropped = -1;
            try
            {
                if (vbPercentageDropped == true)
                    ipercentDropped = 1;
                // Builds a stored-procedure call from four numbers. For example, with an object
                // type value of 0, object 42, 75 percent and dropped = true, the text is
                // "UTIL_ALRARO_UPDATE_DOC_PERCENTAGE 0,42,75,1".
                rsSql[0] = "UTIL_ALRARO_UPDATE_DOC_PERCENTAGE " + objectType + "," + viObjectID + "," + viPercentage + "," + ipercentDropped;
                // Any result other than 1 from ExecuteSQL is turned into an exception, so the
                // method returns -1 with rsErr set.
                i = oTools.ExecuteSQL(oTools.Native, rsSql, ref rsResult, ref rsErr);
                if (i != 1)
                {
                    throw (new Exception(rsErr));
                }
                return 1;
            }
            catch (Exception f)
            {
                rsErr = f.Message;
                try
                {
                    oTools.ErrorLog(f.ToString(), f.Message, string.Empty, "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }
        /// <summary>
        /// Function to save task revision details
        /// </summary>
        /// <param name="sObject_Type"></param>
        /// <param name="iTaskId_WBSID"></param>
        /// <param name="iTaskRevNo"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int SaveTaskRevisionDetails(string sObject_Type, int iTaskId_WBSID, int iTaskRevNo, ref string sErr)
        {

            // For each revision-tracked table, copies the current rows into its _REV table, then
            // increments the live rows' revision number. All statements go to the database in one
            // ExecuteSQL call.
            int iRetVal = -1;
            string[] rsResult = null;
            string[] rsSql = null;            
            string rsNow = string.Empty;
            try
            {
                // The date is checked before the object type, so an empty GetDate result fails
                // even for types that would otherwise return 1.
                rsNow = GetDate();
                if (rsNow == string.Empty)
                {
                    throw (new Exception(WMsg.MsgManager.GetMessage("M_6009")));
                }
                // Types other than "ALRARO" and "TSK" return success without running anything.
                if (sObject_Type!="ALRARO" && sObject_Type!="TSK")  return 1;               
                // Single quotes are doubled because the login name is placed inside N'...'
                // literals in the SQL text. A null LoginName becomes an empty string.
                string sLoginName = (oTools.LoginName ?? string.Empty).Replace("'", "''");
                // ALRARO needs 13 statements because it adds a delete of existing rule revision rows.
                // TSK uses 12.
                rsSql = new string[sObject_Type == "ALRARO" ? 13 : 12];
                rsResult = new string[sObject_Type == "ALRARO" ? 13 : 12];
                if (sObject_Type=="TSK")
                {
                    // In TSK mode every pair filters on the given task and revision. For example,
                    // task 10 at revision 2 has its revision-2 rows copied to the _REV table, and
                    // the live rows then become revision 3.
                    rsSql[0] = " INSERT INTO ALRARO_TASK_USERS_REV(TASK_ID,TASK_REVNO,LOGIN_NAME,LAST_EDITED_BY,LAST_EDITED_ON)";
                    rsSql[0] += " SELECT TASK_ID,TASK_REVNO,LOGIN_NAME, N'" + sLoginName + "', N'" + rsNow + "'";
                    rsSql[0] += " FROM ALRARO_TASK_USERS  WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REVNO=" + iTaskRevNo.ToString();


                    // Each UPDATE must follow its INSERT. Run first, it would move the rows to the
                    // next revision, and the INSERT's TASK_REVNO filter would then copy nothing.
                    rsSql[1] = "UPDATE ALRARO_TASK_USERS";
                    rsSql[1] += " SET LAST_EDITED_BY= N'" + sLoginName + "',LAST_EDITED_ON= N'" + rsNow + "',TASK_REVNO=TASK_REVNO+1 ";
                    rsSql[1] += "WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND  TASK_REVNO=" + iTaskRevNo.ToString();


                    rsSql[2] = " INSERT INTO ALRARO_TASK_RESOURCE_DUR_REV(TASK_ID,TASK_REVNO,LOGIN_NAME,LAST_EDITED_BY,LAST_EDITED_ON,DURATION,GROUP_CODE,ACTUAL_DURATION)";
                    rsSql[2] += " SELECT TASK_ID,TASK_REVNO,LOGIN_NAME, N'" + sLoginName + "', N'" + rsNow + "',DURATION,GROUP_CODE,ACTUAL_DURATION";
                    rsSql[2] += " FROM ALRARO_TASK_RESOURCE_DUR WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REVNO=" + iTaskRevNo.ToString();

                    rsSql[3] = "UPDATE ALRARO_TASK_RESOURCE_DUR";
                    rsSql[3] += " SET LAST_EDITED_BY= N'" + sLoginName + "',LAST_EDITED_ON= N'" + rsNow + "', TASK_REVNO=TASK_REVNO+1 ";
                    rsSql[3] += " WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REVNO=" + iTaskRevNo.ToString();


                    // The rules tables name the revision column TASK_REV_NO, while the users,
                    // resource and linked tables use TASK_REVNO. Each statement uses its own
                    // table's spelling.
                    rsSql[4] = " INSERT INTO ALRARO_TASK_RULES_DTL_REV(RULE_ID,TASK_ID,TASK_REV_NO,ATTRIBUTE_ID,ATTRIBUTE_VALUE)";
                    rsSql[4] += " SELECT RULE_ID,TASK_ID,TASK_REV_NO,ATTRIBUTE_ID,ATTRIBUTE_VALUE";
                    rsSql[4] += " FROM ALRARO_TASK_RULES_DTL WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REV_NO=" + iTaskRevNo.ToString();

                    rsSql[5] = "UPDATE ALRARO_TASK_RULES_DTL";
                    rsSql[5] += " SET TASK_REV_NO=TASK_REV_NO+1 ";
                    rsSql[5] += " WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REV_NO=" + iTaskRevNo.ToString();


                    rsSql[6] = " INSERT INTO ALRARO_TASK_RULES_REV(RULE_ID,TASK_ID,TASK_REV_NO,STAGE_NAME,SL_NO,RULE_DESCRIPTION,FORECAST_FINISH_DATE,ACT_FINISH_DATE,COMPLETION_PERCENTAGE,APP_STAT_CODE,LCS_CODE,PLAN_FINISH_DATE)";
                    rsSql[6] += " SELECT RULE_ID,TASK_ID,TASK_REV_NO,STAGE_NAME,SL_NO,RULE_DESCRIPTION,FORECAST_FINISH_DATE,ACT_FINISH_DATE,COMPLETION_PERCENTAGE,APP_STAT_CODE,LCS_CODE,PLAN_FINISH_DATE";
                    rsSql[6] += " FROM ALRARO_TASK_RULES WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REV_NO=" + iTaskRevNo.ToString();

                    

                    rsSql[7] = "UPDATE ALRARO_TASK_RULES";
                    rsSql[7] += " SET TASK_REV_NO=TASK_REV_NO+1 ";
                    rsSql[7] += " WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REV_NO=" + iTaskRevNo.ToString();

                    // Snapshots the task's links together with their original CREATED_BY and
                    // CREATED_ON values, unlike the users and resource tables, which stamp the
                    // current login and time.
                    rsSql[8] = "INSERT INTO TASK_LINKED_ALRARO_REV(TASK_ID,ALRARO_ID,PRE_TASKS,SUC_TASKS,CREATED_BY,CREATED_ON,TASK_REVNO)";
                    rsSql[8] += "SELECT TASK_ID,ALRARO_ID,PRE_TASKS,SUC_TASKS,CREATED_BY,CREATED_ON,TASK_REVNO";
                    rsSql[8] += " FROM TASK_LINKED_ALRARO WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REVNO=" + iTaskRevNo.ToString();

                    rsSql[9] = "UPDATE TASK_LINKED_ALRARO";
                    rsSql[9] += " SET TASK_REVNO=TASK_REVNO+1 ";
                    rsSql[9] += " WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REVNO=" + iTaskRevNo.ToString();

                    rsSql[10] = " INSERT INTO ALRARO_TASK_RULE_SET_REV(RULE_SET_ID,TASK_ID,TASK_REV_NO)";
                    rsSql[10] += " SELECT RULE_SET_ID,TASK_ID,TASK_REV_NO";
                    rsSql[10] += " FROM ALRARO_TASK_RULE_SET WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REV_NO=" + iTaskRevNo.ToString();

                    rsSql[11] = "UPDATE ALRARO_TASK_RULE_SET";
                    rsSql[11] += " SET TASK_REV_NO=TASK_REV_NO+1 ";
                    rsSql[11] += " WHERE TASK_ID=" + iTaskId_WBSID.ToString() + " AND TASK_REV_NO=" + iTaskRevNo.ToString();
                }
                else if (sObject_Type=="ALRARO")
                {
                    // In ALRARO mode, only tasks of this ALRARO with status up to InProgress are
                    // archived and incremented.
                    rsSql[0] = " INSERT INTO ALRARO_TASK_USERS_REV(TASK_ID,TASK_REVNO,LOGIN_NAME,LAST_EDITED_BY,LAST_EDITED_ON)";
                    // ALRARO mode covers every task of the ALRARO whose STATUS is at or below the
                    // InProgress value. It has no revision filter, so each matching row is copied
                    // and incremented whatever its current revision.
                    rsSql[0] += " SELECT TASK_ID,TASK_REVNO,LOGIN_NAME, N'" + sLoginName + "', N'" + rsNow + "'";
                    rsSql[0] += " FROM ALRARO_TASK_USERS WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[0] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + "AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";


                    rsSql[1] = "UPDATE ALRARO_TASK_USERS";
                    rsSql[1] += " SET LAST_EDITED_BY= N'" + sLoginName + "',LAST_EDITED_ON= N'" + rsNow + "',TASK_REVNO=TASK_REVNO+1 ";
                    rsSql[1] += "WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[1] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";


                    rsSql[2] = " INSERT INTO ALRARO_TASK_RESOURCE_DUR_REV(TASK_ID,TASK_REVNO,LOGIN_NAME,LAST_EDITED_BY,LAST_EDITED_ON,DURATION,GROUP_CODE,ACTUAL_DURATION)";
                    rsSql[2] += " SELECT TASK_ID,TASK_REVNO,LOGIN_NAME, N'" + sLoginName + "', N'" + rsNow + "',DURATION,GROUP_CODE,ACTUAL_DURATION ";
                    rsSql[2] += " FROM ALRARO_TASK_RESOURCE_DUR WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[2] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";

                    rsSql[3] = "UPDATE ALRARO_TASK_RESOURCE_DUR";
                    rsSql[3] += " SET LAST_EDITED_BY= N'" + sLoginName + "',LAST_EDITED_ON= N'" + rsNow + "', TASK_REVNO=TASK_REVNO+1 ";
                    rsSql[3] += " WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[3] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";


                    rsSql[4] = " INSERT INTO ALRARO_TASK_RULES_DTL_REV(RULE_ID,TASK_ID,TASK_REV_NO,ATTRIBUTE_ID,ATTRIBUTE_VALUE)";
                    rsSql[4] += " SELECT RULE_ID,TASK_ID,TASK_REV_NO,ATTRIBUTE_ID,ATTRIBUTE_VALUE ";
                    rsSql[4] += " FROM ALRARO_TASK_RULES_DTL WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[4] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";

                    rsSql[5] = "UPDATE ALRARO_TASK_RULES_DTL";
                    rsSql[5] += " SET TASK_REV_NO=TASK_REV_NO+1 ";
                    rsSql[5] += " WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[5] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";


                    // Removes archived rule rows whose rule, task and revision match a current
                    // rule of an affected task. This must run before the insert at index 7, which
                    // copies those same keys again.
                    rsSql[6] = " DELETE FROM ALRARO_TASK_RULES_REV WHERE EXISTS (SELECT 1 FROM ALRARO_TASK_RULES  ";
                    rsSql[6] += " WHERE ALRARO_TASK_RULES.RULE_ID=ALRARO_TASK_RULES_REV.RULE_ID AND ALRARO_TASK_RULES.TASK_ID=ALRARO_TASK_RULES_REV.TASK_ID AND ALRARO_TASK_RULES.TASK_REV_NO=ALRARO_TASK_RULES_REV.TASK_REV_NO  ";
                    rsSql[6] += " AND ALRARO_TASK_RULES.TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[6] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + "))";


                    // Index 7 here corresponds to index 6 in TSK mode. Every later statement sits
                    // one slot higher than its TSK counterpart because of the delete.
                    rsSql[7] = "INSERT INTO ALRARO_TASK_RULES_REV(RULE_ID,TASK_ID,TASK_REV_NO,STAGE_NAME,SL_NO,RULE_DESCRIPTION,FORECAST_FINISH_DATE,ACT_FINISH_DATE,COMPLETION_PERCENTAGE,APP_STAT_CODE,LCS_CODE,PLAN_FINISH_DATE) ";
                    rsSql[7] += " SELECT RULE_ID,TASK_ID,TASK_REV_NO,STAGE_NAME,SL_NO,RULE_DESCRIPTION,FORECAST_FINISH_DATE,ACT_FINISH_DATE,COMPLETION_PERCENTAGE,APP_STAT_CODE,LCS_CODE,PLAN_FINISH_DATE ";
                    rsSql[7] += " FROM ALRARO_TASK_RULES WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[7] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";


                    rsSql[8] = "UPDATE ALRARO_TASK_RULES";
                    rsSql[8] += " SET TASK_REV_NO=TASK_REV_NO+1 ";
                    rsSql[8] += " WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[8] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";

                    rsSql[9] = "INSERT INTO TASK_LINKED_ALRARO_REV(TASK_ID,ALRARO_ID,PRE_TASKS,SUC_TASKS,CREATED_BY,CREATED_ON,TASK_REVNO)";
                    rsSql[9] += "SELECT TASK_ID,ALRARO_ID,PRE_TASKS,SUC_TASKS,CREATED_BY,CREATED_ON,TASK_REVNO ";
                    rsSql[9] += " FROM TASK_LINKED_ALRARO WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[9] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";


                    rsSql[10] = "UPDATE TASK_LINKED_ALRARO";
                    rsSql[10] += " SET TASK_REVNO=TASK_REVNO+1 ";
                    rsSql[10] += " WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[10] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";

                    rsSql[11] = " INSERT INTO ALRARO_TASK_RULE_SET_REV(RULE_SET_ID,TASK_ID,TASK_REV_NO)";
                    rsSql[11] += " SELECT RULE_SET_ID,TASK_ID,TASK_REV_NO ";
                    rsSql[11] += " FROM ALRARO_TASK_RULE_SET WHERE";
                    rsSql[11] += " TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";

                    rsSql[12] = "UPDATE ALRARO_TASK_RULE_SET";
                    rsSql[12] += " SET TASK_REV_NO=TASK_REV_NO+1 ";
                    rsSql[12] += " WHERE TASK_ID IN(SELECT TASK_ID FROM ALRARO_DETAILS";
                    rsSql[12] += " WHERE ALRARO_ID=" + iTaskId_WBSID.ToString() + " AND STATUS <=" + ((int)Enumerators.Document.TaskStatus.InProgress).ToString() + ")";
                }

                // Both modes reach this call with every slot of rsSql filled: 12 for TSK and 13
                // for ALRARO.
                if (oTools.ExecuteSQL(oTools.Native, rsSql, ref rsResult, ref sErr) != 1)
                {
                    throw (new Exception(sErr));
                }
                iRetVal = 1;
            }
            catch (Exception f)
            {
                sErr = f.Message;
                iRetVal = -1;
                try
                {
                    oTools.ErrorLog(f.ToString(), f.Message, string.Empty, "ALRAROPublicTools","Utilities");
                }
                catch
                {
                }
            }
            finally
            {
                // Runs on success and on failure alike, and releases only the local statement
                // arrays.
                rsSql = null;
                rsResult = null;
            }
            return iRetVal;
        }
        /// <summary>
        /// Function to get autoschdule rules
        /// </summary>
        /// <param name="iTaskId"></param>
        /// <param name="riAlraroId"></param>
        /// <param name="roDsSchdDet"></param>
        public void GetAutoSchDetByTaskRevise(int iTaskId, ref int riAlraroId, ref DataSet roDsSchdDet)
        {
            // Looks up ALRARO_ID, TASK_ID and AUTO_SCH_OPTION for a task. Errors are only logged,
            // so a caller cannot tell a failure from a task with no row.
            string[] sSql = new string[1];
            string sErr = string.Empty;
            DataSet oDsAuto = new DataSet();

            int r = -1;

            try
            {
                // For a task ID of 0 or below, nothing runs, and both ref arguments keep the
                // values the caller passed.
                if (iTaskId > 0)
                {
                    // The caller's dataset is replaced with a new one before the query. Whatever
                    // it held is no longer returned.
                    roDsSchdDet = new DataSet();

                    sSql[0] = "*, SELECT ALRARO_ID,TASK_ID,AUTO_SCH_OPTION FROM ALRARO_DETAILS WHERE TASK_ID = " + iTaskId.ToString();

                    r = oTools.GetData(oTools.Native, sSql, ref roDsSchdDet, ref sErr);

                    // Only a negative GetData result counts as failure here, while the other
                    // methods in this class require exactly 1.
                    if (r < 0)
                        throw (new Exception(sErr));

                    // riAlraroId changes only when a row exists and ALRARO_ID is not DBNull.
                    // Otherwise it keeps the caller's value.
                    if (roDsSchdDet != null && roDsSchdDet.Tables.Count > 0 && roDsSchdDet.Tables[0].Rows.Count > 0 && roDsSchdDet.Tables[0].Rows[0]["ALRARO_ID"] != DBNull.Value)
                        riAlraroId = Convert.ToInt32(roDsSchdDet.Tables[0].Rows[0]["ALRARO_ID"].ToString());

                }
            }
            catch (Exception f)
            {
                // The exception is logged with the method name as context and then swallowed.
                // Nothing is returned to the caller.
                try
                {
                    oTools.ErrorLog(f.ToString(), f.Message, "GetAutoSchDetByTaskRevise", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
            }

        }


    }

}

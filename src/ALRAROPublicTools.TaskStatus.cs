/*
 * Methods of a partial class that revise tasks, answer reference checks before master codes are
 * deleted, and read task and template state, all through the shared oTools helper. Queries go to
 * oTools.GetData as strings with a "*," prefix and come back as a DataSet whose tables follow the
 * order of the query array, while writes go to oTools.ExecuteSQL as one statement array. Most
 * methods return 1 for success and -1 for failure, put the message in a ref string, and write the
 * full exception to oTools.ErrorLog, ignoring any failure of that logging call. Task revision
 * takes one of two paths: TaskRevisedFromDCR copies history rows and then resets the task with
 * direct SQL, and TaskRevisedFromWorkspace hands the task to the Nucleus gateway.
 * UpdateWorkCompletionStatus takes a document's progress, averages it into each task that links
 * the document, and then runs the parent-task procedure for each of those tasks.
 */
using System;
using System.Linq;
using System.Data;
using Shared;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        #region TaskRevisedFromDCR
        /// <summary>
        /// Revises one task in SQL. It copies the task row and its links into history tables,
        /// resets the task to NOT_STARTED, raises the revision number on the task and its links,
        /// writes a log row, revises custom characteristics and saves the revision details.
        /// viTaskRevNo only reaches the log row and SaveTaskRevisionDetails, because the SQL raises
        /// the revision from the value stored in the database. It returns 1 on success and -1
        /// otherwise, with the message in rsErr.
        /// </summary>
        public int TaskRevisedFromDCR(int viTaskID, int viTaskRevNo, ref string rsErr)
        {
            int iReturn = -1;
            string[] sSQL = null;
            string[] sSQL_Count = null;
            string sDate = string.Empty;
            // The statement array and the count array passed to ExecuteSQL get 8 slots when
            // BIsResetAutoSchedule is set and 7 otherwise. Slots 0 to 4 are assigned below.
            if (BIsResetAutoSchedule)
            {
                sSQL = new string[8];
                sSQL_Count = new string[8];
            }
            else
            {
                sSQL = new string[7];
                sSQL_Count = new string[7];
            }
            try
            {
                // The same timestamp string goes into LAST_EDITED_ON and LOG_TIME in every
                // statement, so the history rows, the updates and the log row all carry one time.
                // An empty date stops the method with message M_6009 before any SQL runs.
                sDate = GetDate();
                if (sDate == string.Empty) throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));

                string sMacName = string.Empty;
                string sMacIp = string.Empty;
                string sContext = string.Empty;
                // Only sMacIp is used, in the log row of sSQL[4]. iReturn is overwritten by
                // ExecuteSQL before it is ever tested, so a failure here does not stop the
                // revision.
                iReturn = oTools.GetMachineNameAndIp(ref sMacIp, ref sMacName, ref rsErr);

                // The snapshot must run before the update in sSQL[2]. It copies the task with its
                // pre-revision TASK_REVNO and status, stamped with the current user and time.
                // ALRARO_REVNO is stored as -1 for these task-level revision rows.
                sSQL[0] = "insert into ALRARO_DETAILS_REV(TASK_ID, ALRARO_ID, ALRARO_REVNO, TASK_REVNO, PARENT_ID, TASK_NAME,GENO_KEY,"
                       + "DOC_GENO_KEY, STATUS,FORECAST_START_DATE,FORECAST_FINISH_DATE, ACT_START_DATE,ACT_FINISH_DATE, "
                       + "INTR_START_DATE, INTR_FINISH_DATE, FORCAST_DATE,MEETING_DATE, PERCENT_COMPLETED,REMARKS, "
                       + "WF_TEAM_ID, PRIORITY,STATUS_UPDATE_METHOD, IS_MILESTONE, IS_CUST_SCH, IS_EXPORTABLE,IS_DOCUMENTTASK, "
                       + "IS_SUMMARY, CUST_WEIGHTAGE, BUDGETED_DURATION, BUDGETED_COST, KEY_TASK_ID,PLAN_START_DATE,"
                       + "PLAN_FINISH_DATE,BASELINE_START_DATE, BASELINE_FINISH_DATE, BASELINE_DURATION, CHECKLIST_ID, DOC_ORGIN_CODE, "
                       + "ORGIN_NAME_CODE, APR_REQ_CODE,DOC_NO, TASK_CHAR_GROUP_ID, SYSTEM_ID, APP_STATUS_CODE "
                       + ", LAST_EDITED_BY ,LAST_EDITED_ON, APPROVED_BY, APPROVED_ON,CLOSED_BY, CLOSED_ON,REV_REQ, CLIENT_REF, RECIVE_BACK_ON, IS_DELAYED, TASK_LEVEL, RELEASED_BY, RELEASED_ON, TASK_CODE, WORK_PERCENT, SLNO"
                       + ",CLIENT_DOC_NO, VENDOR_DOC_NO"
                       + ",SHEET_NO"
                       + ",AREACODE_ID" //To Get AREACODE_ID
                       + ",ACT_START_DATE_MANUAL, ACT_FINISH_DATE_MANUAL"
                       + ",PART_GENO_KEY"
                       + ") "
                       + "SELECT TASK_ID, ALRARO_ID, -1 , TASK_REVNO, PARENT_ID,"
                       + "TASK_NAME,GENO_KEY,DOC_GENO_KEY, STATUS,FORECAST_START_DATE, FORECAST_FINISH_DATE,"
                       + "ACT_START_DATE,ACT_FINISH_DATE, INTR_START_DATE, INTR_FINISH_DATE, FORCAST_DATE,"
                       + "MEETING_DATE, PERCENT_COMPLETED, REMARKS, WF_TEAM_ID, PRIORITY,STATUS_UPDATE_METHOD, "
                       + "IS_MILESTONE, IS_CUST_SCH, IS_EXPORTABLE,IS_DOCUMENTTASK,IS_SUMMARY,CUST_WEIGHTAGE,"
                       + "BUDGETED_DURATION,BUDGETED_COST, KEY_TASK_ID,PLAN_START_DATE,PLAN_FINISH_DATE,"
                       + "BASELINE_START_DATE, BASELINE_FINISH_DATE, BASELINE_DURATION, CHECKLIST_ID,DOC_ORGIN_CODE,"
                       + "ORGIN_NAME_CODE, APR_REQ_CODE, DOC_NO, TASK_CHAR_GROUP_ID, SYSTEM_ID, APP_STATUS_CODE "
                       + " , " + "N'" + oTools.CompileSQL(oTools.LoginName) + "', "
                       + "N'" + sDate + "', "
                       + "APPROVED_BY,"
                       + "APPROVED_ON, CLOSED_BY, CLOSED_ON, REV_REQ, CLIENT_REF, RECIVE_BACK_ON, IS_DELAYED, TASK_LEVEL, RELEASED_BY, RELEASED_ON, TASK_CODE, WORK_PERCENT, SLNO"
                       + ",CLIENT_DOC_NO, VENDOR_DOC_NO "
                       + ",SHEET_NO "
                       + ",AREACODE_ID " //To Get AREACODE_ID
                       + ", ACT_START_DATE_MANUAL, ACT_FINISH_DATE_MANUAL "
                       + ",PART_GENO_KEY "
                       + "FROM ALRARO_DETAILS where TASK_ID=" + viTaskID.ToString();

                // Each linked object is recorded with the revision it has right now. The derived
                // table D maps each OBJECT_TYPE to its source table: 0 is DOC_INFO, 1 is
                // ALRARO_DETAILS, 2 is PART_MASTER and 8 is BOM_HDR. A link whose type is not in this
                // list, or whose object row no longer exists, is dropped by the inner join and
                // gets no history row.
                sSQL[1] = "Insert into ALRARO_OBJECTS_REV(TASK_ID, TASK_REVNO, "
                        + "ALRARO_ID, ALRARO_REVNO, OBJECT_ID , REVISION_NO, OBJECT_TYPE, LINK_TYPE, WEIGHTAGE, "
                        + "PERCENTAGE_PROGRESS, LAST_EDITED_BY,LAST_EDITED_ON,WORK_PERCENT,PROGRESS_AND_CLOSURE) SELECT "
                        + "ALRARO_OBJECTS.TASK_ID, ALRARO_OBJECTS.TASK_REV_NO ,ALRARO_DETAILS.ALRARO_ID , -1 , "
                        + "ALRARO_OBJECTS.OBJECT_ID ,  D.INT_REV_NO, ALRARO_OBJECTS.OBJECT_TYPE , LINK_TYPE, WEIGHTAGE, "
                        + "PERCENTAGE_PROGRESS  , " + "N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sDate + "',ALRARO_OBJECTS.WORK_PERCENT,PROGRESS_AND_CLOSURE"
                        + " FROM "
                        + "ALRARO_DETAILS INNER JOIN ALRARO_OBJECTS ON  ALRARO_DETAILS.TASK_ID = ALRARO_OBJECTS.TASK_ID "
                        + " INNER JOIN "
                        + "(SELECT IDOC_ID AS OBJECT_ID,INT_REV_NO,0 AS OBJECT_TYPE FROM DOC_INFO "
                        + "UNION ALL "
                        + "SELECT TASK_ID AS OBJECT_ID,TASK_REVNO AS INT_REV_NO,1 AS OBJECT_TYPE FROM ALRARO_DETAILS "
                        + "UNION ALL "
                        + "SELECT PART_ID AS OBJECT_ID,INT_REV_NO,2 AS OBJECT_TYPE FROM PART_MASTER "
                        + "UNION ALL "
                        + "SELECT BOM_ID AS OBJECT_ID,INT_REV_NO,8 AS OBJECT_TYPE FROM BOM_HDR ) D "
                        + "ON D.OBJECT_ID=ALRARO_OBJECTS.OBJECT_ID AND ALRARO_OBJECTS.OBJECT_TYPE=D.OBJECT_TYPE  and  ALRARO_DETAILS.TASK_ID=" + viTaskID.ToString()
                        ;

                // The task is reset in place: NOT_STARTED status, no actual or manual start and
                // finish dates, and no approval code, revision request, client reference or
                // receive-back date. TASK_REVNO goes up by one. sSQL[0] and sSQL[1] run before
                // this and read the old values, so a task at revision 3 leaves a history row at 3
                // and then becomes 4.
                sSQL[2] = "Update ALRARO_DETAILS set STATUS = " + ((int)NucleusEnumerators.StaskTask.NOT_STARTED).ToString() + ", ACT_START_DATE=null, "
                      + "ACT_FINISH_DATE=null ,ACT_START_DATE_MANUAL = NULL, ACT_FINISH_DATE_MANUAL = NULL "
                      + ",LAST_EDITED_BY= N'" + oTools.CompileSQL(oTools.LoginName) + "'," + "LAST_EDITED_ON= N'" + sDate + "'"
                      + ",TASK_REVNO=TASK_REVNO+1,APP_STATUS_CODE = null "
                      + ",REV_REQ = null,CLIENT_REF = null,RECIVE_BACK_ON = null "
                      + "where TASK_ID=" + viTaskID.ToString();

                // Every link row of the task moves to the new revision along with the task. This
                // must follow sSQL[1], which copies TASK_REV_NO into the history before the
                // increment.
                sSQL[3] = "UPDATE ALRARO_OBJECTS SET  TASK_REV_NO = TASK_REV_NO + 1,"
                       + " LAST_EDITED_BY= N'" + oTools.CompileSQL(oTools.LoginName) + "'," + "LAST_EDITED_ON= N'" + sDate + "' "
                       + "WHERE TASK_ID=" + viTaskID.ToString();

                // Operation type 19 with object type 1, the code that marks tasks in the derived
                // table of sSQL[1]. The revision written is the viTaskRevNo passed by the caller,
                // not a value read back from the table.
                sSQL[4] = "INSERT INTO ALRARO_OPERATION_LOG(OPERATION_TYPE,OBJECT_TYPE,OBJECT_ID,LOGIN_NAME,LOG_TIME,"
                        + "DESCRIPTION,REVISION_NO,IP_ADDRESS) values(19,1," + viTaskID.ToString()
                        + ", N'" + oTools.CompileSQL(oTools.LoginName)
                        + "', N'" + sDate + "','Task Revised'," + viTaskRevNo + ", N'" + oTools.CompileSQL(sMacIp)
                        + "')";

                // All assigned statements go to ExecuteSQL in one call, in array order. Any result
                // other than 1 is rethrown with rsErr as the message.
                iReturn = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSQL_Count, ref rsErr);

                if (iReturn != 1) throw new Exception(rsErr);


                //To update Custom properties
                DataSet dsTemp = null;
                string[] sQuery = new string[1];
                // The task is read again after the update, so TASK_REVNO here already holds the
                // incremented value.
                sQuery[0] = "*,SELECT * FROM ALRARO_DETAILS WHERE TASK_ID=" + viTaskID.ToString();

                iReturn = oTools.GetData(oTools.Native, sQuery, ref dsTemp, ref rsErr);
                // If this read fails or finds no row, the custom characteristics are skipped
                // without an error and the method goes on to SaveTaskRevisionDetails.
                if (iReturn == 1)
                {
                    if (dsTemp != null && dsTemp.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
                    {
                        int iGenoKey = -1;
                        int iTaskRevNo = -1;
                        // TryParse leaves 0 for a null or non-numeric column, and 0 fails the
                        // positive test below, so such a task skips the custom revision.
                        int.TryParse(dsTemp.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenoKey);
                        int.TryParse(dsTemp.Tables[0].Rows[0]["TASK_REVNO"].ToString(), out iTaskRevNo);

                        #region Custom Char revision
                        // Custom characteristics are revised only when the task has a positive
                        // GENO_KEY and a positive revision. The 1 passed is the task object type.
                        // Only a -1 result counts as failure and raises M_17299, so other non-1
                        // results pass.
                        if (iGenoKey > 0 && iTaskRevNo > 0)
                        {
                            CustomProperties.Custom oCustom = new CustomProperties.Custom(ref oTools);
                            iReturn = oCustom.ReviseCustomChar(viTaskID, 1, ref rsErr);
                            if (iReturn == -1)
                            {
                                throw new Exception(WMsg.MsgManager.GetMessage("M_17299"));
                            }
                        }
                        #endregion
                    }
                }

                //Task_DetailsRevise PASSED SUCCESFULLY			
                if (SaveTaskRevisionDetails("TSK", viTaskID, viTaskRevNo, ref rsErr) != 1)
                {
                    // SaveTaskRevisionDetails receives the "TSK" code and the caller's revision
                    // number. Its message is appended after the fixed text, and this failure is
                    // reached only after the SQL batch has already been executed.
                    throw new System.Exception("Task details not updated to the last revision. " + rsErr);
                }
                return 1;
            }
            catch (Exception ex)
            {
                // This catch pattern repeats across the file: the short message goes back through
                // rsErr and the full exception text goes to ErrorLog. An exception thrown by
                // logging is swallowed, so the caller always receives -1.
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
            finally
            {
            }
        }
        #endregion TaskRevisedFromDCR

        #region TaskRevisedFromWorkspace
        /// <summary>
        /// Revises a task through the Nucleus work-breakdown gateway instead of direct SQL. It
        /// fills one row of the input schema the gateway supplies, calls ReviseTask, and turns a
        /// Failed result into -1 with a message. bIsLeaveExternalStage becomes the 1 or 0 value of
        /// IS_LEAVING_EXTERNAL_STAGE.
        /// </summary>
        public int TaskRevisedFromWorkspace(int viTaskID, ref string rsErr, bool bIsLeaveExternalStage = false)
        {
            NucleusEnumerators.ReturnCode_Nucleus iReturn = NucleusEnumerators.ReturnCode_Nucleus.Failed;
            DataSet DsInput = null;
            DataRow DrInput = null;
            string sErr = string.Empty;
            try
            {
                int iTaskStatus = IStatusOfTask == (int)NucleusEnumerators.StaskTask.MILESTONE ? (int)NucleusEnumerators.StaskTask.MILESTONE : (int)NucleusEnumerators.StaskTask.IN_PROGRESS;
                // The gateway is created only when the field is null, and the finally block sets
                // the field back to null. Each call therefore ends without a gateway, and the next
                // call builds a new one.
                if (oNucleus_Task == null) oNucleus_Task = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
                DsInput = new DataSet();
                // The INPUT_MAIN table and its columns come from GetSchemaReviseTask, so the row
                // below must use the column names of that schema.
                if (oNucleus_Task.GetSchemaReviseTask(ref DsInput, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    throw new Exception(sErr);

                DrInput = DsInput.Tables["INPUT_MAIN"].NewRow();
                DrInput["PROCESS_ID"] = 1;
                DrInput["TASK_ID"] = viTaskID;
                if (bIsLeaveExternalStage)
                    DrInput["IS_LEAVING_EXTERNAL_STAGE"] = 1;
                else
                    DrInput["IS_LEAVING_EXTERNAL_STAGE"] = 0;
                DsInput.Tables["INPUT_MAIN"].Rows.Add(DrInput);
                // AcceptChanges sets the added row's state to Unchanged before the dataset is
                // passed by ref to ReviseTask, which may send back result tables in the same
                // dataset.
                DsInput.AcceptChanges();
                iReturn = oNucleus_Task.ReviseTask(ref DsInput, ref sErr);

                // A failed revision whose returned dataset holds more than one row in its second
                // table produces a compound message. That message takes _NUCLEUS_ERROR_MESSAGE_
                // from the first row of the first table and adds a note about child or linked
                // tasks. With one row or none in that table, the gateway's sErr is thrown as it
                // is.
                if (iReturn == NucleusEnumerators.ReturnCode_Nucleus.Failed &&
                    DsInput != null && DsInput.Tables.Count > 1 && DsInput.Tables[1].Rows.Count > 1)
                {
                    sErr = DsInput.Tables[0].Rows[0]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                    sErr += " Revise operation failed for child or linked tasks.";
                    throw new Exception(sErr);
                }
                if (iReturn == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                {
                    throw new Exception(sErr);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
            finally
            {
                // The gateway and the input dataset are released whatever the outcome, including
                // after an early throw.
                oNucleus_Task = null;
                DsInput = null;
            }
        }
        #endregion TaskRevisedFromWorkspace

        #region masters
        public int Can_DeleteAppReqCode(string sApr_Req_Code)
        {
            // Returns 1 when no task uses the approval request code, 0 when any task does, and -1
            // when the query fails. The error text goes into a local variable and is neither
            // returned nor logged.
            int iReturn = -1;
            string rsErr = "";
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                sSQL[0] = "*, SELECT count(*)  FROM ALRARO_DETAILS  WHERE APR_REQ_CODE= N'" + oTools.CompileSQL(sApr_Req_Code) + "'";
                iReturn = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);

                if (iReturn != 1) throw new System.Exception(rsErr);

                // A missing result table or row raises an exception here, and the catch turns it
                // into -1.
                if (System.Convert.ToInt32((oDs.Tables[0]).Rows[0][0]) == 0)
                { iReturn = 1; }
                else
                { iReturn = 0; }
                return iReturn;
            }
            catch
            {
                return -1;
            }
        }
        public int Can_DeleteOrginName(string sOrginType, string sOrginNameCode)
        {
            // Returns 1 when an origin type and origin name pair is unused, 0 when it is used, and
            // -1 on failure. The four counts come from one GetData call, and each result table
            // sits at the same index as its query.
            int iReturn = -1;
            string rsErr = "";
            string[] sSQL = new string[4];
            DataSet oDs = new DataSet();

            // Tables 0 and 3 count tasks and documents, each resolving the origin type through its
            // code in DOC_ORG_MSTR. Table 1 counts users whose ORIGIN_CODE and DISPLN_CODE match
            // the raw codes. Table 2 counts timesheet activity disciplines by the name code alone.
            sSQL[0] = "*, SELECT count(*) FROM ALRARO_DETAILS WHERE DOC_ORGIN_CODE=(SELECT ID FROM DOC_ORG_MSTR WHERE CODE= N'" + oTools.CompileSQL(sOrginType) + "') and ORGIN_NAME_CODE= N'" + oTools.CompileSQL(sOrginNameCode) + "'";
            sSQL[1] = "*, SELECT count(*) FROM USER_MSTR WHERE ORIGIN_CODE= N'" + oTools.CompileSQL(sOrginType) + "' and DISPLN_CODE= N'" + oTools.CompileSQL(sOrginNameCode) + "'";
            sSQL[2] = "*, SELECT count(*) From TSHT_ACTIVITY_DISCIPLINE where DISCPLINE_CODE= N'" + oTools.CompileSQL(sOrginNameCode) + "'";
            sSQL[3] = "*, SELECT count(*) From DOC_INFO WHERE DOC_ORIGIN_TYPE=(SELECT ID FROM DOC_ORG_MSTR WHERE CODE= N'" + oTools.CompileSQL(sOrginType) + "') and DOC_ORIGIN= N'" + oTools.CompileSQL(sOrginNameCode) + "'";
            try
            {
                iReturn = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);

                if (iReturn != 1) throw new System.Exception(rsErr);
                // Fewer than four result tables is handled the same way as a failed query.
                if (oDs == null || oDs.Tables.Count < 4)
                {
                    return -1;
                }
                // For origin type "I" the discipline count is checked first: any use returns 0 at
                // once, and zero falls through to the other three counts. For every other type the
                // discipline count is ignored. For example, type "I" with 0 disciplines but 2
                // tasks ends with 0.
                if (sOrginType == "I" && oTools.ConvertToInt(oDs.Tables[2].Rows[0][0].ToString()) == 0)
                {
                    iReturn = 1;
                }
                else if (sOrginType == "I" && oTools.ConvertToInt(oDs.Tables[2].Rows[0][0].ToString()) > 0)
                {
                    iReturn = 0;
                    return iReturn;
                }
                if (oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString()) == 0 && oTools.ConvertToInt(oDs.Tables[1].Rows[0][0].ToString()) == 0 && oTools.ConvertToInt(oDs.Tables[3].Rows[0][0].ToString()) == 0)
                { iReturn = 1; }
                else
                { iReturn = 0; }
                return iReturn;
            }
            catch
            {
                return -1;
            }
        }
        #endregion

        /// <summary>
        /// Reads the document fields of one task into the ref outputs and returns 1, or -1 when the
        /// read fails or finds no row. riDocGenoKey is reset to 0 at the start. Each string output
        /// is written only when its column holds a non-empty value, and a DBNull converts to ""
        /// through ToString, so empty columns leave the caller's value in place.
        /// </summary>
        public int IsDocumentTask(int viTaskID, ref bool rbDocumetTask, ref string rsDoc_No,
                                  ref string rsSheetNo, ref string rsClientDocNo, ref string rsVendorDocNo,
                                  ref string rsAppReqCode, ref int riDocGenoKey, ref string rsErr)
        {
            int iReturn = -1;
            riDocGenoKey = 0;
            string[] sSQL = new string[1];
            DataSet tempDs = new DataSet();

            try
            {
                sSQL[0] = "*, SELECT IS_DOCUMENTTASK,DOC_NO,SHEET_NO, CLIENT_DOC_NO,VENDOR_DOC_NO,APR_REQ_CODE, DOC_GENO_KEY"
                                  + " FROM ALRARO_DETAILS WHERE TASK_ID = " + viTaskID.ToString();
                iReturn = oTools.GetData(oTools.Native, sSQL, ref tempDs, ref rsErr);

                if (iReturn != 1) throw new Exception(rsErr);
                // A task that does not exist is reported as an error, not as a task that is not a
                // document task.
                if (tempDs == null || tempDs.Tables.Count == 0 || tempDs.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("Failed to\u00A0retrieve task related data");
                }

                // Only the value 1 marks a document task. A null IS_DOCUMENTTASK becomes "", which
                // Convert.ToInt32 rejects, so the call ends in the catch and returns -1.
                if (Convert.ToInt32(tempDs.Tables[0].Rows[0]["IS_DOCUMENTTASK"].ToString()) == 1)
                {
                    rbDocumetTask = true;
                }
                else
                {
                    rbDocumetTask = false;
                }

                if (tempDs.Tables[0].Rows[0]["DOC_NO"].ToString() != "")
                {
                    rsDoc_No = tempDs.Tables[0].Rows[0]["DOC_NO"].ToString();
                }
                // SHEET_NO is copied under the DOC_NO test, so a sheet number stored without a
                // document number leaves rsSheetNo as the caller passed it.
                if (tempDs.Tables[0].Rows[0]["DOC_NO"].ToString() != "")
                {
                    rsSheetNo = tempDs.Tables[0].Rows[0]["SHEET_NO"].ToString();
                }

                if (tempDs.Tables[0].Rows[0]["CLIENT_DOC_NO"].ToString() != "")
                {
                    rsClientDocNo = tempDs.Tables[0].Rows[0]["CLIENT_DOC_NO"].ToString();
                }
                if (tempDs.Tables[0].Rows[0]["VENDOR_DOC_NO"].ToString() != "")
                {
                    rsVendorDocNo = tempDs.Tables[0].Rows[0]["VENDOR_DOC_NO"].ToString();
                }

                if (tempDs.Tables[0].Rows[0]["APR_REQ_CODE"].ToString() != "")
                {
                    rsAppReqCode = tempDs.Tables[0].Rows[0]["APR_REQ_CODE"].ToString();
                }
                if (tempDs.Tables[0].Rows[0]["DOC_GENO_KEY"].ToString() != "")
                {
                    // A non-empty DOC_GENO_KEY that is not an integer throws here and returns -1,
                    // leaving the earlier outputs already set.
                    riDocGenoKey = Convert.ToInt32(tempDs.Tables[0].Rows[0]["DOC_GENO_KEY"].ToString());
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
        }
        /// <summary>
        /// Gets the state of a ALRARO template
        /// </summary>
        /// <param name="viOrderID">Indicates the ALRARO template ID</param>
        /// <param name="viALRAROStatus">Indicates the state of the ALRARO template</param>
        /// <param name="rsErr">Error Returned as a string - passed by reference</param>
        /// <returns>1 if successful, -1 otherwise</returns>
        public int GetALRARO_Status(int viOrderID, ref int viALRAROStatus, ref string rsErr)
        {
            int iReturn = -1;
            string[] sSQL = new string[1];
            DataSet tempDs = new DataSet();

            try
            {
                // The status is cleared before the query, so every path that returns 1 sets it
                // again or leaves it at 0.
                viALRAROStatus = 0;
                sSQL[0] = "*, SELECT STATUS "
                         + " FROM ALRARO_HEADER "
                         + " WHERE ORDER_ID = " + viOrderID.ToString();
                iReturn = oTools.GetData(oTools.Native, sSQL, ref tempDs, ref rsErr);

                // A failed query, or a template with no header row, still returns 1 with the
                // status at 0, so a result of 0 cannot be told apart from a template that was not
                // found. rsErr may still hold the message from GetData.
                if (iReturn != 1 || tempDs == null || tempDs.Tables.Count == 0 || tempDs.Tables[0].Rows.Count == 0) return 1;

                // A null STATUS converts to "", which throws and returns -1 through the catch.
                viALRAROStatus = Convert.ToInt32(tempDs.Tables[0].Rows[0]["STATUS"].ToString());

                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Gets the state of a ALRARO template from a task ID
        /// </summary>
        /// <param name="viTaskID">Indicates the task ID</param>
        /// <param name="viALRAROStatus">Indicates the state of the ALRARO template</param>
        /// <param name="rsErr">Error Returned as a string - passed by reference</param>
        /// <returns>1 if successful, -1 otherwise</returns>
        public int GetALRARO_StatusFromTask(int viTaskID, ref int viALRAROStatus, ref string rsErr)
        {
            int iReturn = -1;
            string[] sSQL = new string[1];
            DataSet tempDs = new DataSet();

            try
            {
                viALRAROStatus = 0;
                sSQL[0] = "*, SELECT ALRARO_HEADER.STATUS " +
                     " FROM ALRARO_HEADER " +
                     " INNER JOIN ALRARO_DETAILS ON ALRARO_HEADER.ALRARO_ID = ALRARO_DETAILS.ALRARO_ID " +
                     " WHERE ALRARO_DETAILS.TASK_ID = " + viTaskID.ToString();
                iReturn = oTools.GetData(oTools.Native, sSQL, ref tempDs, ref rsErr);

                // As in GetALRARO_Status, a failed lookup or an unknown task returns 1 with the
                // status left at 0.
                if (iReturn != 1 || tempDs == null || tempDs.Tables.Count == 0 || tempDs.Tables[0].Rows.Count == 0) return 1;

                viALRAROStatus = Convert.ToInt32(tempDs.Tables[0].Rows[0]["STATUS"].ToString());

                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Gets the state of a task (WAITING/IN PROGRESS/COMPLETED) from a task ID
        /// </summary>
        /// <param name="viTaskID">Indicates the task ID</param>
        /// <param name="viTaskStatus">Indicates the state of the task</param>
        /// <param name="rsErr">Error string - passed by reference</param>
        /// <returns>1 if successful, -1 otherwise</returns>
        public int GetTask_Status(int viTaskID, ref int viTaskStatus, ref string rsErr)
        {
            int iReturn = -1;
            string[] sSQL = new string[1];
            DataSet tempDs = new DataSet();

            try
            {
                // Like the template lookups, a failed query or an empty result returns 1 and
                // leaves this value at 0.
                viTaskStatus = 0;

                // The status is computed by the database function ALRARO_GET_TASK_STATUS. Only its
                // scalar result is read.
                sSQL[0] = "*,SELECT DBO.ALRARO_GET_TASK_STATUS(" + viTaskID.ToString() + ")";

                iReturn = oTools.GetData(oTools.Native, sSQL, ref tempDs, ref rsErr);

                if (iReturn != 1 || tempDs == null || tempDs.Tables.Count == 0 || tempDs.Tables[0].Rows.Count == 0) return 1;


                // The function's single scalar is read by column position, because the query gives
                // it no name.
                viTaskStatus = Convert.ToInt32(tempDs.Tables[0].Rows[0][0].ToString());

                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
        }
        public int UpdateWorkCompletionStatus(int iDOC_ID, int iPercentage, ref string sErr)
        {
            // Stores a document's work percentage on its links and then recomputes the percentage
            // of each task that links the document. Each task's value is the whole-number average
            // of its primary links (LINK_TYPE 0) that hold a percentage, and the procedure
            // UPDATE_PARENT_TASK_DETAILS runs for each such task. It returns 1 on success and -1
            // at the first failure.
            string[] qry = new string[2];
            string[] sSqlCount = new string[1];
            string[] sTaskSqlCount = new string[2];
            string sDate = string.Empty;
            DataSet oResult = null;
            decimal decWorkPercent, decTaskPercent;
            int iReturn = -1;
            int iTaskIdCnt = 0;

            try
            {
                sDate = GetDate();
                if (sDate == string.Empty)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_6009");
                    throw new Exception(sErr);
                }

                // The percentage is written to every link of the document with OBJECT_TYPE 0,
                // whatever its LINK_TYPE. LAST_EDITED_ON comes from a second GetDate call rather
                // than from sDate.
                qry[0] = " UPDATE ALRARO_OBJECTS SET WORK_PERCENT = " + iPercentage.ToString()
                            + " ,LAST_EDITED_BY =  N'" + oTools.CompileSQL(oTools.LoginName) + "' ,LAST_EDITED_ON =  N'" + GetDate() + "'"
                            + " WHERE OBJECT_TYPE=0 AND  OBJECT_ID = " + iDOC_ID.ToString();

                iReturn = oTools.ExecuteSQL(oTools.Native, qry, ref sSqlCount, ref sErr);

                if (iReturn != 1) throw new Exception(sErr);

                #region Task Progress % updation
                // Table 0 lists each task, once, that holds the document as a primary link of the
                // Document object type. Table 1 lists every primary link of those tasks, of any
                // object type, with its WORK_PERCENT. Together they let the loop average over all
                // of a task's primary links and not only this document.
                qry[0] = "*, SELECT DISTINCT TASK_ID FROM ALRARO_OBJECTS  WHERE LINK_TYPE = 0 AND OBJECT_TYPE = " + ((int)NucleusEnumerators.Nucleus_Objects.Document).ToString() + " AND OBJECT_ID = " + iDOC_ID.ToString();
                qry[1] = "*, SELECT OBJ2.TASK_ID, OBJ2.OBJECT_ID, OBJ2.WORK_PERCENT " +
                " FROM ALRARO_OBJECTS OBJ1 " +
                " INNER JOIN ALRARO_OBJECTS OBJ2 ON OBJ1.TASK_ID = OBJ2.TASK_ID AND OBJ2.LINK_TYPE = 0 " +
                " WHERE OBJ1.LINK_TYPE = 0 AND OBJ1.OBJECT_TYPE = " + ((int)NucleusEnumerators.Nucleus_Objects.Document).ToString() + " AND OBJ1.OBJECT_ID =" + iDOC_ID.ToString();

                iReturn = oTools.GetData(oTools.Native, qry, ref oResult, ref sErr);

                if (iReturn != 1) throw new Exception(sErr);

                if (oResult != null && oResult.Tables.Count != 0)
                {
                    foreach (DataRow dr in oResult.Tables[0].Rows)
                    {
                        iTaskIdCnt = 0;
                        decWorkPercent = 0;
                        decTaskPercent = 0;
                        // Picks the rows in table 1 that belong to the current task. The task ID
                        // goes through an integer conversion before it is placed in the filter
                        // expression.
                        DataRow[] taskdr = oResult.Tables[1].Select("TASK_ID =" + Convert.ToInt32(dr["TASK_ID"].ToString()).ToString());
                        foreach (DataRow row in taskdr)
                        {
                            // A null WORK_PERCENT becomes "" and is left out of both the sum and
                            // the count, so a link with no value does not pull the average down.
                            if (row["WORK_PERCENT"].ToString() != "")
                            {
                                iTaskIdCnt++;
                                decWorkPercent += Convert.ToDecimal(row["WORK_PERCENT"].ToString());
                            }
                        }
                        // Example: links at 50 and 75 plus one null give a sum of 125 and a count
                        // of 2. 62.5 becomes 62 through Convert.ToInt32's round-half-to-even,
                        // while 67.5 would become 68. A sum of 0 or no counted rows gives 0.
                        decTaskPercent = ((decWorkPercent > (decimal)0) && (iTaskIdCnt > 0) ? Convert.ToInt32(decWorkPercent / iTaskIdCnt) : 0);

                        // The task row is updated only while its template header STATUS is not 2.
                        // The parent procedure in the next slot runs either way.
                        sTaskSqlCount[0] = " UPDATE ALRARO_DETAILS SET WORK_PERCENT = " + decTaskPercent.ToString()
                        + " WHERE TASK_ID =" + Convert.ToInt32(dr["TASK_ID"].ToString()).ToString()
                        + " AND EXISTS ( SELECT * FROM ALRARO_HEADER WHERE ALRARO_HEADER.ALRARO_ID = ALRARO_DETAILS.ALRARO_ID AND STATUS <> 2 ) ";

                        sTaskSqlCount[1] = "EXEC UPDATE_PARENT_TASK_DETAILS 0," + Convert.ToInt32(dr["TASK_ID"].ToString()).ToString();

                        // Each task runs its own batch. A failure stops the loop and returns -1,
                        // and tasks already handled keep their new values.
                        iReturn = oTools.ExecuteSQL(oTools.Native, sTaskSqlCount, ref sSqlCount, ref sErr);
                        if (iReturn != 1) throw new Exception(sErr);
                    }
                }
                #endregion

                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
        }
        /// <summary>
        /// updates the document page status to completed, percentage accordingly
        /// </summary>
        /// <param name="iTaskID">Task ID to be updated</param>
        /// <param name="iRunId">Id which is completed</param>
        /// <param name="iProceed">Returns  update status</param>
        /// <param name="iPercentage">Returns Percentage of Completion</param>
        /// <param name="iStageId">Stage ID for which the percentage is chaged</param>
        /// <param name="sErr">Error Returned as a string</param>
        /// <returns>1 if successful, -1 otherwise</returns>
        [Obsolete("this method is now in nucleus")]
        public int UpdateStageCompleted(int iTaskID, int iRunId, ref int iProceed, ref decimal iPercentage, int iStageId, ref string sErr)
        {
            string[] sQuery = new string[2];
            string[] sSqlCount = new string[1];
            string[] sContextSqlCount = new string[2];
            string sChar = string.Empty;
            string sDate = string.Empty;
            string sLabel = string.Empty;
            DataSet oDs = null;
            DataSet oDsTSK = new DataSet();
            DataSet oDsChar = new DataSet();
            int iReturn = -1;
            int iCheckTask = 0;
            int[] _iCharIDCount = new int[100];
            iProceed = 0;
            try
            {
                // The stored procedure does all of the work, and GetData runs it so its result row
                // can be read. A failed call returns -1 without logging. PROCEED is taken from the
                // first row. A PERCENTAGE that does not parse sets iPercentage to 0 through
                // TryParse.
                sSqlCount[0] = "*,UTIL_ALRARO_UPDATE_STAGE_COMPLETED " + iTaskID.ToString() + "," + iRunId.ToString() + "," + iStageId.ToString();

                iReturn = oTools.GetData(oTools.Native, sSqlCount, ref oDs, ref sErr);

                if (iReturn != 1) return -1;
                // No result row raises an exception here, and the catch turns it into -1.
                iProceed = Convert.ToInt32(oDs.Tables[0].Rows[0]["PROCEED"].ToString());
                decimal.TryParse(oDs.Tables[0].Rows[0]["PERCENTAGE"].ToString(), out iPercentage);

                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return -1;
            }
        }
        /// <summary>
        /// Check for document with out transmittal no
        /// </summary>
        /// <param name="iTaskID">Task ID of the document</param>
        /// <param name="rsErr">Error Returned as a string</param>
        /// <returns>1 if successful, -1 otherwise</returns>
        public int CheckDocumentWithoutExtAgencyTransNo(int iTaskID, ref string rsErr)
        {
            string[] sSqlCount = new string[1];
            DataSet oDs = new DataSet();
            string sNote = string.Empty;
            DocumentTools oDocumentTools = new DocumentTools(ref oTools);
            int iReturn = 0;
            try
            {
                // The database function flags the task when it returns a non-empty value. In that
                // case, and when no row comes back, the method returns 1 and sets rsErr to the
                // receipt message. When the value is empty, the method returns whatever GetData
                // returned and leaves rsErr untouched. A caller therefore tells the two outcomes
                // apart by rsErr, not by the return value.
                sSqlCount[0] = "*,select dbo.UTIL_ALRARO_CHECK_DOC_WIHTOUT_EXTERN_TRANSNO(" + iTaskID.ToString() + ")";
                iReturn = oTools.GetData(oTools.Native, sSqlCount, ref oDs, ref rsErr);
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    if (oDs.Tables[0].Rows[0][0].ToString() != string.Empty)
                    {
                        iReturn = 1;
                        rsErr = "Receipt details not updated.";
                    }
                }
                else
                {
                    iReturn = 1;
                    rsErr = "Receipt details not updated.";
                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                iReturn = -1;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities"); }
                catch { }
            }
            return iReturn;
        }
        /// <summary>
        /// To check whether document is linked to any task and return the task id if exists
        /// </summary>
        /// <param name="iDocId">DOCID of the document</param>
        /// <param name="sErr">Error Returned as a string</param>
        /// <returns>1 if successful, -1 otherwise</returns>
        public int IsDocTaskLinked(int iDocId, ref bool bIsDocTaskLinked, ref int iLinkedTaskId, ref string sErr)
        {
            string[] query = new string[1];
            int iReturn = 0;
            DataSet oDsTask = new DataSet();
            try
            {
                // Looks for primary links of the document with OBJECT_TYPE 0. If several tasks
                // match, only the first row's TASK_ID is used.
                query[0] = "*,SELECT TASK_ID FROM ALRARO_OBJECTS " +
                              "WHERE OBJECT_TYPE=0 AND  OBJECT_ID=" + iDocId.ToString() + " AND LINK_TYPE=0";

                iReturn = oTools.GetData(oTools.Native, query, ref oDsTask, ref sErr);

                // When GetData does not return 1, neither flag nor ID is set, yet the method still
                // returns 1 below. When no task is linked, iLinkedTaskId keeps the caller's value.
                if (iReturn == 1)
                {
                    if (oDsTask != null && oDsTask.Tables.Count > 0 && oDsTask.Tables[0].Rows.Count > 0 &&
                                                oDsTask.Tables[0].Rows[0]["TASK_ID"].ToString().Length > 0)
                    {
                        bIsDocTaskLinked = true;
                        iLinkedTaskId = Convert.ToInt32(oDsTask.Tables[0].Rows[0]["TASK_ID"].ToString());
                    }

                    else
                    {
                        bIsDocTaskLinked = false;
                    }
                }
                return iReturn = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), sErr, "IsDocTaskLinked", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return iReturn = -1;
            }
        }
        /// <summary>
        /// Get the structure id of the task 
        /// </summary>
        /// <param name="viObjID">ObjectId used that is linked</param>
        /// <param name="eObjectType">ObjectType used that is linked</param>
        /// <param name="rsErr">Error Returned as a string</param>
        /// <returns>returns teh task structure id</returns>
        public int Get_StructureId(int viObjID, NucleusEnumerators.Nucleus_Objects eObjectType, ref string rsErr)
        {
            // Unlike the other methods, this one returns the SYSTEM_ID itself rather than a status
            // code. It gives -1 when no primary link of the object belongs to a task with a
            // SYSTEM_ID, when GetData fails or when an exception occurs. A SYSTEM_ID that does not
            // parse gives 0 through TryParse.
            int iReturnDSID = -1;
            string[] sSQL = new string[1];
            int iReturn = -1;
            DataSet oDs = new DataSet();
            try
            {
                // The object-type test sits in the INNER JOIN condition, which for an inner join
                // filters the same rows as it would in WHERE. Only the first row is read when
                // several tasks match.
                sSQL[0] = "*,SELECT SYSTEM_ID FROM ALRARO_OBJECTS " +
                " INNER JOIN ALRARO_DETAILS ON ALRARO_OBJECTS.TASK_ID= ALRARO_DETAILS.TASK_ID " +
                " AND OBJECT_TYPE =" + ((int)eObjectType).ToString() +
                " WHERE  ALRARO_OBJECTS.LINK_TYPE = 0 " +
                " AND  OBJECT_ID =" + viObjID.ToString() +
                " and SYSTEM_ID is not null ";
                iReturn = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);

                if (iReturn == 1)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        int.TryParse(oDs.Tables[0].Rows[0]["SYSTEM_ID"].ToString(), out iReturnDSID);
                }
                return iReturnDSID;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), rsErr, "Get_StructureId", "ALRAROPublicTools", "Utilities"); }
                catch { }
                return iReturnDSID = -1;
            }
        }
        /// <summary>
        /// Get the Docs that are linked to the task using objects stable
        /// </summary>
        /// <param name="viTaskId">Task Id</param>
        /// <param name="viOjectType">Object type of the doc</param>
        /// <param name="viLinkType">Type of the link</param>
        /// <param name="oDsTaskDet">returns datset of the linked task</param>
        /// <param name="rsErr">Error Returned as a string</param>
        /// <returns>1 if successful, -1 otherwise</returns>
        public int Get_LinkedDoc(int viTaskId, int viOjectType, int viLinkType,
                                  ref DataSet oDsTaskDet, ref string rsErr)
        {
            string[] sreturn = new string[1];
            int iReturn = -1;
            try
            {
                // Finds the other tasks that link the same objects as viTaskId with the same
                // object type and link type, limited to tasks that have a SYSTEM_ID. For example,
                // if tasks 10 and 12 both link document 5 with link type 0, calling with task 10
                // returns the row for object 5 on task 12. Task 10 itself is left out.
                sreturn[0] = "*,SELECT ALRARO_OBJECTS.OBJECT_ID,ALRARO_OBJECTS.TASK_ID,SYSTEM_ID,TASK_NAME FROM " +
                              "ALRARO_OBJECTS  INNER JOIN (SELECT OBJECT_ID,TASK_ID FROM ALRARO_OBJECTS WHERE ALRARO_OBJECTS.TASK_ID =" + viTaskId.ToString() +
                              " AND  OBJECT_TYPE = " + viOjectType.ToString() + " AND LINK_TYPE =" + viLinkType.ToString() + " ) AS ALRARO_OBJECTS_TMP ON " +
                              "ALRARO_OBJECTS_TMP.OBJECT_ID =ALRARO_OBJECTS .OBJECT_ID AND ALRARO_OBJECTS.OBJECT_TYPE = " + viOjectType.ToString() + " " +
                              "INNER JOIN ALRARO_DETAILS ON ALRARO_OBJECTS.TASK_ID= ALRARO_DETAILS.TASK_ID " +
                              " WHERE SYSTEM_ID IS NOT NULL AND  ALRARO_OBJECTS.LINK_TYPE =" + viLinkType.ToString() + " "
                              + "AND ALRARO_OBJECTS.TASK_ID <> " + viTaskId.ToString();
                // Results land in the caller's dataset as passed by ref, and a failed GetData is
                // logged and returns -1.
                iReturn = oTools.GetData(oTools.Native, sreturn, ref oDsTaskDet, ref rsErr);
                if (iReturn != 1) throw new System.Exception(rsErr);

            }
            catch (Exception ex)
            {
                iReturn = -1;
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), rsErr, "Get_LinkedDoc", "ALRAROPublicTools", "Utilities"); }
                catch { }
            }
            return iReturn;
        }

        #region SRS_054_CC_002_Task_Sheet

        /// <summary>
        /// To collect user details and message for edited workspace in different screen
        /// </summary>
        /// <param name="oDsAlraroEditUser">Pass the dataset to collect the details</param>
        /// <param name="iAlraro_Id">Pass the Alraro Id to get the details</param>
        /// <param name="sErr">Error Returned as out parameter</param>
        /// <returns>
        /// Retrun 1 if successfull or -1 for error.
        /// Return Dataset values in DataTable 0 is Alraro table details
        /// Return Dataset values in DataTable 1 is Alraro Header Locked by details
        /// </returns>
        public int CollectEditedUserDetails(ref DataSet oDsAlraroEditUser, int iAlraro_Id, ref string sErr)
        {
            int iReturn = 1;
            string[] sSQL = new string[2];

            try
            {
                // A ALRARO ID of zero or less returns 1 without querying, and the dataset is left as
                // passed in.
                if (iAlraro_Id > 0)
                {
                    // Table 0 lists the users recorded as editing the template, but the inner join
                    // drops any login that has no USER_MSTR row. Table 1 holds the header lock
                    // only when LOCKED_BY is non-empty, and is empty otherwise.
                    sSQL[0] = "*, SELECT WEU.ALRARO_ID,WEU.LOGIN_NAME,WEU.EDITED_ON,WEU.MACHINE_ID,WEU.MACHINE_IP,UM.USER_NAME "
                            + " FROM ALRARO_EDIT_USERS WEU INNER JOIN USER_MSTR UM ON WEU.LOGIN_NAME=UM.LOGIN_NAME "
                            + " WHERE ALRARO_ID=" + iAlraro_Id.ToString();
                    sSQL[1] = "*,SELECT LOCKED_BY,LOCKED_ON FROM ALRARO_HEADER "
                            + " WHERE LOCKED_BY<>'' AND LOCKED_BY IS NOT NULL "
                            + " AND ALRARO_ID = " + iAlraro_Id.ToString();
                    // Any GetData result below 1 counts as failure. This method does not log the
                    // error and instead prefixes a fixed text to the message.
                    if (oTools.GetData(oTools.Native, sSQL, ref oDsAlraroEditUser, ref sErr) < 1) throw new Exception(sErr);
                }
            }
            catch (Exception ex)
            {
                iReturn = -1;
                sErr = "Failed to collect user details.\n" + ex.Message;
            }
            return iReturn;
        }
        #endregion
    }
}

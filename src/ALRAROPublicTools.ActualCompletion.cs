/*
 * Handles ALRARO structures and their tasks: it checks whether a task genealogy key needs
 * documents, reshapes task tables for security checks, takes and releases the editor lock, reads
 * planned-progress figures and recomputes actual completion. UpdateActualCompletion drives the
 * completion path. It lists the structure's tasks and hands each one to CaptureActualPercentage,
 * which feeds the task ids into the workflow-rule processor held in the shared oNucleus_Task
 * field. It then queues earned-value, order and parent-rollup statements and runs them in one
 * ExecuteSQL call. Database access goes through the shared oTools helper, and most methods report
 * failure by returning -1 with a message in a ref string instead of throwing.
 */
using System;
using System.Collections;
using System.Data;

using Shared;
using Nucleus_GateWay;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        /// <summary>
        /// To check LCS work flow genokey document mandatory
        /// </summary>
        /// <param name="viGenoKey">DP_LEVEL_TASK Genokey</param>
        /// <param name="vsErr">Error description</param>
        /// <returns>1- Document mandatory, 0-Not mandatory, -1 Error</returns>
        public int IsDocumentMandatory(int viGenoKey, ref string vsErr)
        {
            // The result starts at -1, so any path that never reaches the count check reports an
            // error.
            int functionReturnValue = -1;
            vsErr = string.Empty;
            try
            {
                // Zero or negative keys are rejected without querying the database.
                if (viGenoKey > 0)
                {
                    string[] Sql = new string[1];
                    DataSet oDs = new DataSet();
                    // Counts the task-level rows for this key that are flagged DOC_NO_REQ_SCHE=1;
                    // only the count matters, not which rows match.
                    Sql[0] = "*,SELECT count(*)  FROM DP_LEVEL_TASK WHERE DOC_NO_REQ_SCHE=1 AND GENO_KEY=" + viGenoKey;

                    // A GetData code other than 1 is turned into an exception, so the catch block
                    // logs it and the method returns -1 with the reason in vsErr.
                    if (oTools.GetData(oTools.Native, Sql, ref oDs, ref vsErr) != 1)
                        throw new Exception("Failed to read genealogy details. Reason\n" + vsErr);


                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        // For example, a count of 2 gives 1 and a count of 0 gives 0; the text
                        // form of the count is trimmed before conversion.
                        if (Convert.ToInt32(oDs.Tables[0].Rows[0][0].ToString().Trim()) > 0)
                            functionReturnValue = 1;
                        else
                            functionReturnValue = 0;
                    }
                    else
                        vsErr = "There is no valid data found.";
                }
                else
                {
                    vsErr = "Please provide a valid genealogy id.";
                    functionReturnValue = -1;
                }
            }
            catch (Exception ex)
            {
                // vsErr keeps the original message; the log call below sits in its own try so that
                // a logging failure cannot escape the method.
                vsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROTools", "WorkBreakDown");
                }
                catch (Exception)
                {
                }
                functionReturnValue = -1;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Copies one id column of a task table into a new table where that column is named
        /// OBJECT_ID, and carries Task_name along when the source has that column. roDtNew is
        /// replaced only when the source is non-null, has rows and contains the chosen column;
        /// otherwise the caller's table is left as it was. Any exception ends the method silently,
        /// and sErr is never written.
        /// </summary>
        public void CreateTaskSecurityDataStructure(ref DataTable roDtNew, DataTable oDtOriginal, string sColumnName, ref string sErr)
        {
            bool noTaskName = false;
            try
            {
                // An empty column name falls back to TASK_ID; the length test runs before the
                // trim.
                if (sColumnName.Length == 0)
                    sColumnName = "TASK_ID";
                sColumnName = sColumnName.Trim();
                // The lookup uses the trimmed name, so " TASK_ID " finds the TASK_ID column.
                if (oDtOriginal != null && oDtOriginal.Columns.Count > 0 && oDtOriginal.Columns.Contains(sColumnName) && oDtOriginal.Rows.Count > 0)
                {
                    roDtNew = new DataTable();
                    roDtNew.Columns.Add("OBJECT_ID", typeof(int));
                    if (oDtOriginal.Columns.Contains("Task_name"))
                    {
                        roDtNew.Columns.Add("Task_name", typeof(string));
                        // Set only when the source has a Task_name column, so each copied row then
                        // also gets its name.
                        noTaskName = true;
                    }
                    foreach (DataRow oDr in oDtOriginal.Rows)
                    {
                        DataRow NewRow = roDtNew.NewRow();
                        // The target column is typed int, so a source value that cannot convert
                        // throws, and the copy stops with only the rows added so far.
                        NewRow["OBJECT_ID"] = oDr[sColumnName];
                        if (noTaskName)
                            NewRow["Task_name"] = oDr["Task_name"];
                        roDtNew.Rows.Add(NewRow);
                    }
                    // Marks every copied row Unchanged, so the new table shows no pending
                    // additions.
                    roDtNew.AcceptChanges();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Editor lock of ALRARO
        /// </summary>
        /// <param name="iAlraro_Id">ALRARO</param>
        /// <param name="bLock">Boolen to decide whether lock/unlock</param>
        /// <param name="iWbsrevNo">ALRARO Revison Number</param>
        /// <param name="bEdit">To check the ALRARO is Editable or not</param>
        /// <param name="rsErr">Error</param>
        /// <returns>-1 or 1</returns>
        public int EditorLockAlraro(int iAlraro_Id, bool bLock, int iWbsrevNo, ref bool bEdit, ref string rsErr)
        {

            // Passed as the first argument to ShowRememberMessage; nothing in this method sets it
            // to true.
            bool bMachineLock = false;
            bool bEvnTrigger = false;
            // Filled by ShowRememberMessage; when it comes back false, the method returns 1 before
            // any database write.
            bool bOpenEl = false;

            // The security and document helpers both take the same oTools instance by reference.
            WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
            DataSet oDsDetails = new DataSet();
            string sErr = string.Empty;


            DocumentTools oDocumentTools = new DocumentTools(ref oTools);
            try
            {

                // Only View access to the Schedule object with this ALRARO id is checked; a
                // refusal returns -1 with whatever message the security call placed in rsErr.
                if (!oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Schedule, iAlraro_Id, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.View, ref rsErr))
                {
                    return -1;
                }
                string[] Sql = null;

                // Fills oDsDetails. Table 0 is read below as the current editors (LOGIN_NAME) and
                // table 1 as the lock holder (LOCKED_BY).
                if (CollectEditedUserDetails(ref oDsDetails, iAlraro_Id, ref sErr) == -1)
                {
                    rsErr = "Failed to collect ALRARO edit user details." + sErr;
                    return -1;
                }

                //If lock
                if (oDsDetails != null && oDsDetails.Tables.Count > 1 && oDsDetails.Tables[1].Rows.Count > 0)
                {
                    // A lock held by another login blocks both locking and unlocking; bEdit is
                    // still set to true on this path.
                    if (oDsDetails.Tables[1].Rows[0]["LOCKED_BY"].ToString() != oTools.LoginName)
                    {
                        rsErr = "ALRARO locked. Cannot edit ALRARO";
                        bEdit = true;
                        return -1;
                    }
                }

                if (bLock)
                {
                    // The editor checks run only when editor rows exist; with none, the method
                    // goes straight to the prompt.
                    if (oDsDetails != null && oDsDetails.Tables.Count > 0 && oDsDetails.Tables[0].Rows.Count > 0)
                    {

                        //*If editor details uers more than one that means object is open*
                        if (!(oDsDetails.Tables[0].Rows.Count > 0))
                        {
                            return 1;
                        }
                        // More than one editor row means other logins have the ALRARO open, so the
                        // lock is refused. For example, rows for two logins give -1.
                        if (oDsDetails.Tables[0].Rows.Count > 1)
                        {
                            rsErr = "There are other users editing the ALRARO currently. Hence you cannot lock the ALRARO";
                            return -1;
                        }
                        //* End Of checking Open or not*


                        if (oDsDetails.Tables[0].Rows[0]["LOGIN_NAME"].ToString() != oTools.LoginName)
                        {
                            // A single editor row must belong to the caller before the lock can be
                            // taken.
                            rsErr = "Not able to lock the ALRARO";
                            return -1;
                        }
                    }

                    // Shows the all-users lock message. The lock write below happens only if this
                    // call sets bOpenEl to true.
                    oDocumentTools.ShowRememberMessage(bMachineLock, Enumerators.MessagesDialog.MessageType.AllUsersFile, ref bOpenEl);

                    if (!bOpenEl)
                    {
                        return 1;
                    }
                }
                else
                {
                    // For unlock, the prompt appears only when editor rows exist; with none, the
                    // edit writes below run without asking.
                    if (oDsDetails != null && oDsDetails.Tables[0].Rows.Count > 0)
                    {
                        bOpenEl = false;
                        bMachineLock = false;
                        // bOpenEl and bMachineLock are reset just before this call, so a false
                        // result stops the unlock without writing anything.
                        oDocumentTools.ShowRememberMessage(bMachineLock, Enumerators.MessagesDialog.MessageType.AllUsersUnlockFile, ref bOpenEl);

                        if (!bOpenEl)
                        {
                            return 1;
                        }
                    }

                }

                //Get the current date time
                string sDate = string.Empty;
                string sTimi = string.Empty;
                string[] sArrValues = new string[1];
                // sDate becomes the timestamp written to LOCKED_ON, LAST_EDITED_ON and EDITED_ON;
                // sTimi is reused afterwards as the error buffer for ExecuteSQL.
                oTools.GetDate(ref sDate, ref sTimi);
                if (bLock)
                {
                    Sql = new string[1];
                    // The IS NULL conditions make this update do nothing when a lock already
                    // exists, so a lock taken by another login between the check above and this
                    // write is never overwritten.
                    Sql[0] = "UPDATE ALRARO_HEADER SET LOCKED_BY=   N'" + oTools.CompileSQL(oTools.LoginName) + "',LOCKED_ON=  N'" + sDate + "' WHERE ALRARO_ID = " + iAlraro_Id.ToString() + " AND LOCKED_BY IS NULL AND LOCKED_ON IS NULL";

                    oTools.ExecuteSQL(oTools.Native, Sql, ref sArrValues, ref sTimi);
                }

                //If unlock
                if ((bLock == false))
                {
                    // The machine name and IP are written into the edit-user row below.
                    string Machine_IP = string.Empty;
                    string Machine_Name = string.Empty;
                    oTools.GetMachineNameAndIp(ref Machine_Name, ref Machine_IP, ref sErr);

                    //* Edit details *
                    Sql = new string[3];
                    // Stamps the header with the caller and the shared timestamp. The three
                    // statements go to ExecuteSQL together, in this order.
                    Sql[0] = "UPDATE ALRARO_HEADER SET LAST_EDITED_BY =  N'" + oTools.CompileSQL(oTools.LoginName) + "',LAST_EDITED_ON =  N'" + sDate + "' WHERE ALRARO_ID = " + iAlraro_Id.ToString();
                    // Delete then insert keeps exactly one ALRARO_EDIT_USERS row per login for this
                    // structure, carrying the latest edit time.
                    Sql[1] = "DELETE FROM ALRARO_EDIT_USERS WHERE ALRARO_ID = " + iAlraro_Id.ToString() + " AND LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    Sql[2] = "INSERT INTO ALRARO_EDIT_USERS (ALRARO_ID, LOGIN_NAME, EDITED_ON, MACHINE_ID, MACHINE_IP) VALUES(" + iAlraro_Id.ToString() + ", N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sDate + "', N'" + Machine_IP + "', N'" + Machine_Name + "')";

                    // On failure the message comes back in sTimi and is copied to rsErr; the log
                    // entry below is then skipped.
                    if (oTools.ExecuteSQL(oTools.Native, Sql, ref sArrValues, ref sTimi) != 1)
                    {
                        rsErr = sTimi;
                        return -1;
                    }
                    // The log entry records iWbsrevNo as the revision; its own error goes to sErr
                    // and does not change the result.
                    oTools.WriteLog(Enumerators.LogOperations.Edited, Enumerators.Objects.ALRARO, iAlraro_Id, 0, 0, "ALRARO EDITED", iWbsrevNo, ref sErr);
                    //* End of Edit details *

                }

                // Reached after a lock write or an unlock write; bEdit set to true tells the
                // caller that editing may proceed.
                bEdit = true;
                return 1;
            }
            catch (Exception ex)
            {
                // Any exception gives -1 with its message in rsErr; the log call is guarded so
                // that a logging failure is ignored.
                rsErr = ex.Message.ToString();
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "EditorlockALRARO()", "ALRAROPublicTools", "Utilities");
                }
                catch (Exception)
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Reads planned-progress figures for an ALRARO as two result tables: per-task planned
        /// percentages and the structure's total planned value. oDsTaskStageDetails is reset to
        /// null first, so a caller sees null when the id is rejected. The result is GetData's code,
        /// or -1 for a bad id or an exception.
        /// </summary>
        public int CollectTaskScheduledetails(int iAlraro_id, ref DataSet oDsTaskStageDetails, ref string rsErr)
        {

            // Starts at 1 and is overwritten by GetData's code, or by -1 on rejection or
            // exception.
            int joiR = 1;

            string[] sArr = new string[2];
            oDsTaskStageDetails = null;

            try
            {
                if (iAlraro_id > 0)
                {
                    // PLAN_COMPLETION_PERCENTAGE is the percentage of the latest stage of the same
                    // task revision whose planned date has passed, with the higher percentage
                    // winning ties. LAST_PLAN_PERCENTAGE is the highest percentage among stages
                    // still planned in the future. Only stages with a percentage above zero count,
                    // and either column is NULL when no stage qualifies. TASK_PERCENTAGE is 100
                    // once PLAN_FINISH_DATE has passed, 0 before that, and NULL when the date is
                    // empty or NULL.
                    sArr[0] = "*, SELECT TASK_ID, (SELECT TOP(1) WF.COMPLETION_PERCENTAGE FROM  ALRARO_WFSTAGEDETAILS WF  " +
                    " WHERE  WF.PLAN_COMP_DATE<=GETDATE() AND WF.COMPLETION_PERCENTAGE>0 AND WF.TASK_REVNO=WD.TASK_REVNO  " +
                    " AND  WF.TASK_ID=WD.TASK_ID ORDER BY WF.PLAN_COMP_DATE DESC,WF.COMPLETION_PERCENTAGE DESC) AS PLAN_COMPLETION_PERCENTAGE," +
                    " (SELECT TOP(1) WF.COMPLETION_PERCENTAGE FROM  ALRARO_WFSTAGEDETAILS WF  WHERE  " +
                    " WF.PLAN_COMP_DATE>GETDATE() AND WF.COMPLETION_PERCENTAGE>0 AND WF.TASK_REVNO=WD.TASK_REVNO  AND " +
                    " WF.TASK_ID=WD.TASK_ID ORDER BY WF.COMPLETION_PERCENTAGE DESC) AS LAST_PLAN_PERCENTAGE, case when PLAN_FINISH_DATE<>'' then CASE WHEN PLAN_FINISH_DATE<=GETDATE() THEN 100 ELSE 0 END end AS TASK_PERCENTAGE " +
                    " FROM ALRARO_DETAILS WD  WHERE WD.ALRARO_ID=" + iAlraro_id;
                    // Planned value weights each task's SCHEDULED_PERCENT by its share of the
                    // total budgeted duration of tasks that have a forecast finish date. For
                    // example, durations 10 and 30 at 50% and 100% give 10*50/40 + 30*100/40 =
                    // 12.5 + 75 = 87.5. Tasks with zero duration add nothing to the sum.
                    sArr[1] = "*,SELECT SUM(AA.PV_SCH) AS PLANED_VALUE FROM " +
                    "  (SELECT ALRARO_HEADER.ALRARO_ID, TASK_ID,PERCENT_COMPLETED AS ACTUAL_PERCENT,SCHEDULED_PERCENT, " +
                    " BUDGETED_DURATION, BUDGETED_DURATION*SCHEDULED_PERCENT/(SELECT SUM(BUDGETED_DURATION) " +
                    " FROM ALRARO_DETAILS   INNER JOIN ALRARO_HEADER ON ALRARO_HEADER.ALRARO_ID=ALRARO_DETAILS.ALRARO_ID  " +
                    " WHERE ALRARO_DETAILS.ALRARO_ID =" + iAlraro_id + " AND " +
                    " ALRARO_DETAILS.FORECAST_FINISH_DATE  IS NOT NULL  ) as PV_SCH " +
                    "  FROM ALRARO_DETAILS  INNER JOIN ALRARO_HEADER ON ALRARO_HEADER.ALRARO_ID=ALRARO_DETAILS.ALRARO_ID  " +
                    " WHERE ALRARO_DETAILS.ALRARO_ID =" + iAlraro_id + " AND " +
                    " FORECAST_FINISH_DATE  IS NOT NULL  AND BUDGETED_DURATION <>0) AA ";

                    // Both queries go in one call, so table 0 holds the task rows and table 1
                    // holds the single PLANED_VALUE row.
                    joiR = oTools.GetData(oTools.Native, sArr, ref oDsTaskStageDetails, ref rsErr);
                }
                else
                {
                    // A zero or negative id is refused without a query, and oDsTaskStageDetails
                    // stays null.
                    rsErr = "Please provide a valid alraro ID.";
                    joiR = -1;
                }
            }
            catch (Exception ex)
            {
                // The exception message goes to rsErr and the result to -1, both inside the
                // guarded block with the log call.
                try
                {
                    joiR = -1;
                    rsErr = ex.Message;
                    oTools.ErrorLog(rsErr, ex.ToString(), "", "", "Utilities");
                }
                catch (Exception)
                {
                }
            }
            return joiR;
        }
        /// <summary>
        /// Recomputes actual completion for one ALRARO: task rule results first, then earned value,
        /// the linked order's percentage and the parent rollup. Every write is collected into one
        /// list and sent in a single ExecuteSQL call. The result is GetData's code when the task
        /// list cannot be read, otherwise ExecuteSQL's code, or -1 on an exception.
        /// </summary>
        public int UpdateActualCompletion(int iAlraro_id, ref string rsErr)
        {
            int js = 1;
            string[] sArr = null;
            string[] sArrupdate = null;
            string str = string.Empty;
            // Collects every statement to run; its order is the order ExecuteSQL receives them.
            System.Collections.ArrayList oSysArrdata = new System.Collections.ArrayList(0);
            DataSet oDataSetDS = new DataSet();
            try
            {
                rsErr = string.Empty;
                string[] s1 = new string[2];
                DataSet oDs = new DataSet();
                sArr = new string[1];
                // Lists every task of the ALRARO. A GetData code of zero or below is returned at
                // once, and nothing is written.
                sArr[0] = "*,select TAsk_id from alraro_details where alraro_id=" + iAlraro_id;
                js = oTools.GetData(oTools.Native, sArr, ref oDs, ref rsErr);
                if (js <= 0) return js;
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    int l = 0;
                    string[] sSQlUpData = null;
                    decimal dPercent = default(decimal);
                    // An ALRARO with no tasks skips this loop, but the earned-value and order
                    // statements are still queued.
                    for (int i = 0; i < oDs.Tables[0].Rows.Count; i++)
                    {
                        // A task id that cannot be parsed leaves l at 0, and that 0 is still
                        // passed on.
                        int.TryParse(oDs.Tables[0].Rows[i]["task_id"].ToString(), out l);
                        // Each task is processed on its own as a Task object; a failed task does
                        // not stop the loop, and its statements are simply not added.
                        js = CaptureActualPercentage(l, (int)Enumerators.ObjectType.Task, ref sSQlUpData, ref dPercent, ref rsErr);
                        if (js > 0)
                        {
                            if (sSQlUpData != null)
                                if (sSQlUpData.Length > 0)
                                {
                                    for (int j = 0; j < sSQlUpData.Length; j++)
                                    {

                                        // Any statements returned through sSQlUpData are appended
                                        // in task order, ahead of the structure-level updates.
                                        oSysArrdata.Add(sSQlUpData[j]);
                                    }


                                }
                        }

                    }
                }

                // Earned value weights each task's PERCENT_COMPLETED by its share of the total
                // budgeted duration of all the ALRARO's tasks. For example, durations 10 and 30 at
                // 100% and 20% give 10*100/40 + 30*20/40 = 25 + 15 = 40.
                s1[0] = "SELECT SUM(AA.EV_ACT) EARNED_VALUE FROM " +
                        "  (SELECT ALRARO_HEADER.ALRARO_ID, TASK_ID,PERCENT_COMPLETED AS ACTUAL_PERCENT,SCHEDULED_PERCENT, " +
                        " BUDGETED_DURATION, BUDGETED_DURATION*PERCENT_COMPLETED/(SELECT SUM(BUDGETED_DURATION) " +
                        " FROM ALRARO_DETAILS   INNER JOIN ALRARO_HEADER ON ALRARO_HEADER.ALRARO_ID=ALRARO_DETAILS.ALRARO_ID  " +
                        " WHERE ALRARO_DETAILS.ALRARO_ID =" + iAlraro_id + "  ) as EV_ACT " +
                         "  FROM ALRARO_DETAILS  INNER JOIN ALRARO_HEADER ON ALRARO_HEADER.ALRARO_ID=ALRARO_DETAILS.ALRARO_ID  " +
                         " WHERE  ALRARO_DETAILS.ALRARO_ID =" + iAlraro_id + " AND BUDGETED_DURATION <>0) AA";

                // ISNULL stores 0.00 when no task has a non-zero duration, because SUM over no
                // rows is NULL.
                oSysArrdata.Add(" UPDATE ALRARO_HEADER SET EARNED_VALUE = ISNULL(( " + s1[0] + " ),0.00) WHERE ALRARO_ID = " + iAlraro_id);
                // Copies the new earned value to the order linked through ORDER_ID. It is queued
                // after the header update, so it reads the value that update wrote when the batch
                // runs in list order.
                oSysArrdata.Add(" UPDATE OM SET PERCENTAGE_COMPLETED_ORDER = WH.EARNED_VALUE FROM ORDER_MASTER OM " +
                        " INNER JOIN ALRARO_HEADER WH ON OM.ORDER_ID = WH.ORDER_ID " +
                        " WHERE WH.ALRARO_ID = " + iAlraro_id);

                if (oSysArrdata.Count > 0)
                {
                    // The parent rollup procedure is queued last, with the ALRARO id and 0 as its
                    // arguments.
                    oSysArrdata.Add("EXEC UPDATE_PARENT_TASK_DETAILS " + iAlraro_id + ",0");
                    //* Execute All the above list
                    int iCount = oSysArrdata.Count;
                    sArr = new string[iCount];
                    sArrupdate = new string[iCount];
                    oSysArrdata.CopyTo(sArr);
                    // sArrupdate is sized to match the statements; ExecuteSQL's code becomes the
                    // method's result.
                    js = oTools.ExecuteSQL(oTools.Native, sArr, ref sArrupdate, ref rsErr);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    js = -1;
                    rsErr = ex.Message;
                    oTools.ErrorLog(rsErr, ex.ToString(), "", "", "Utilities");
                }
                catch (Exception)
                {
                }
            }
            // On an exception js is -1, and rsErr holds the exception message.
            return js;
        }

        /// <summary>
        /// To Caputre the tasks ation Percent
        /// </summary>
        /// <param name="iObjectID">Object ID for which the percentage has be calculated</param>
        /// <param name="iObjectType">TASK or LCS task</param>
        /// <param name="sSqlUpdate">Percentage update stmts</param>
        /// <param name="dPercentage">Percentage updated</param>
        /// <param name="rsErr">Error when happens</param>
        /// <returns>1 Success, -1 Error</returns>
        public int CaptureActualPercentage(int iObjectID, int iObjectType, ref string[] sSqlUpdate, ref decimal dPercentage, ref string rsErr)
        {
            string[] Sql = new string[1];
            string sErr = string.Empty;
            // functionReturnValue stays -1 for every early return inside the try block.
            int iOpCode = -1, functionReturnValue = -1;
            DataSet oDsTaskData = null;
            DataTable oDtTaskTab = null;
            DataSet oDsOut = null;
            string sMsgString = string.Empty;

            try
            {
                // A ALRARO object is resolved to the tasks linked to it through ALRARO_OBJECTS with
                // OBJECT_TYPE 0 and LINK_TYPE 0.
                if (iObjectType == (int)Enumerators.ObjectType.ALRARO)
                {
                    oDsTaskData = new DataSet();
                    Sql[0] = "*,SELECT WD.TASK_ID FROM ALRARO_DETAILS WD INNER JOIN ALRARO_OBJECTS WO ON WD.TASK_ID=WO.TASK_ID " +
                                            "WHERE WO.OBJECT_TYPE=0 AND WO.OBJECT_ID=" + iObjectID + " AND LINK_TYPE = 0";

                    // Get the tasks linked to the documents.
                    iOpCode = oTools.GetData(oTools.Native, Sql, ref oDsTaskData, ref sErr);
                    // A failed query copies its message to rsErr and returns -1.
                    if (iOpCode != 1)
                    {
                        rsErr = sErr;
                        return functionReturnValue;
                    }
                }
                else if (iObjectType == (int)Enumerators.ObjectType.Task)
                {
                    // A Task object needs no query: a one-row TASK_ID table is built, so both
                    // object types feed the same loop below.
                    oDsTaskData = new DataSet();

                    oDtTaskTab = new DataTable();
                    oDtTaskTab.Columns.Add("TASK_ID", typeof(Int32));
                    oDsTaskData.Tables.Add(oDtTaskTab);

                    DataRow oDr = oDsTaskData.Tables[0].NewRow();
                    oDr["TASK_ID"] = iObjectID;
                    oDsTaskData.Tables[0].Rows.Add(oDr);
                    oDsTaskData.AcceptChanges();
                }

                // Any other object type, or a ALRARO with no linked tasks, skips rule processing and
                // returns 1.
                if (oDsTaskData != null && oDsTaskData.Tables.Count > 0 && oDsTaskData.Tables[0].Rows.Count > 0)
                {
                    oDsOut = new DataSet();

                    // The shared rule processor is created on first use and kept on the class for
                    // later calls.
                    if (oNucleus_Task == null)
                        oNucleus_Task = new cWorkBreakdownStructure(ref oTools);


                    // The schema call provides the dataset shape, including the INPUT_MAIN table
                    // that the rows below are added to; a non-OK code returns -1 with its message.
                    if (oNucleus_Task.GetSchemaProcessTaskRule(ref oDsOut, ref sMsgString) != NucleusEnumerators.ReturnCode_Nucleus.OK)
                    {
                        rsErr = sMsgString;
                        return functionReturnValue;
                    }

                    // Set the data values.

                    DataRow oDrNew = null;
                    // PROCESS_ID numbers the input rows from 1, so three tasks get 1, 2 and 3.
                    int iLoop = 1;
                    for (int i = 0; i < oDsTaskData.Tables[0].Rows.Count; i++)
                    {
                        oDrNew = oDsOut.Tables["INPUT_MAIN"].NewRow();
                        oDrNew["PROCESS_ID"] = iLoop;
                        // Task ids are converted from their text form, so a non-numeric value
                        // throws and ends in the catch block.
                        oDrNew["TASK_ID"] = Convert.ToInt32(oDsTaskData.Tables[0].Rows[i]["TASK_ID"].ToString());
                        oDsOut.Tables["INPUT_MAIN"].Rows.Add(oDrNew);

                        iLoop++;
                    }

                    NucleusEnumerators.ReturnCode_Nucleus rcRet = NucleusEnumerators.ReturnCode_Nucleus.NoData;
                    // ProcessTaskRule works on oDsOut through the ref parameter, using the
                    // INPUT_MAIN rows added above.
                    rcRet = oNucleus_Task.ProcessTaskRule(ref oDsOut, ref sMsgString);

                    // NoData clears rsErr and is not treated as a failure; only other codes that
                    // are not OK return -1.
                    if (rcRet == NucleusEnumerators.ReturnCode_Nucleus.NoData)
                    {
                        rsErr = "";
                        functionReturnValue = 0;
                    }
                    else if (rcRet != NucleusEnumerators.ReturnCode_Nucleus.OK)
                    {
                        rsErr = sMsgString;
                        return functionReturnValue;
                    }

                }
                // Reached for success, for NoData, and when there were no task rows to process.
                return functionReturnValue = 1;
            }
            catch (Exception ex)
            {
                try
                {
                    // The result and message are set before the guarded log call, and rsErr is set
                    // again afterwards, so the exception message survives a logging failure.
                    functionReturnValue = -1;
                    rsErr = ex.Message;
                    oTools.ErrorLog(rsErr, ex.ToString(), "CaptureActualPercentage", "AlraroPublic Tools", "Utilities");
                }
                catch (Exception)
                {
                }
                rsErr = ex.Message;
                return functionReturnValue = -1;
            }
            finally
            {
                // The finally block runs on every return path and only drops local references.
                oDsTaskData = null;
                Sql = null;
                oDtTaskTab = null;
            }
        }

        /// <summary>
        /// Walks the rule rows in oDtDetails and returns, through sSql, the update statements for
        /// the first rule whose criteria are all met. Each non-empty criterion column (USER_REV_NO,
        /// INT_APPR_STATUS_CODE, APP_STAT_CODE, STATUS_CODE) must find a matching document and pass
        /// IsStagenameSatisfied, or the row is skipped. Task objects also face workflow team and
        /// stage checks. iPercentage is set only when a rule is met.
        /// </summary>
        [Obsolete("Method not used", true)]
        public int CheckforData(DataTable oDtDetails, DataTable oDtDocs, DataTable oDtApprovalDetails, Enumerators.ObjectType eObjType, ref decimal iPercentage, ref string[] sSql, ref string rsErr)
        {
            int functionReturnValue = 0;
            // sSql starts as a one-element array and is replaced only when statements were queued.
            sSql = new string[1];
            string sTime, sErr, sStatusCode;
            sTime = sErr = sStatusCode = string.Empty;

            Shared.IShowObjects oShow = null;
            DataRow[] oDrdocs = null;
            String sLcsRevNo, sApprevStatus, sIndextatus, sAppStatus, sArcStatus, sTrmStatus, sStgname, sCompTime, sTaskStgname;
            sLcsRevNo = sApprevStatus = sIndextatus = sAppStatus = sArcStatus = sTrmStatus = sStgname = sCompTime = sTaskStgname = string.Empty;
            bool bLcsRev = false;
            DataRow[] oDrApp;

            int iTaskId = 0, iWfteamId = 0, iTeamId = 0, iRuleSetId = 0, iRuleId = 0;
            decimal dPercent = 0;
            ArrayList oArlDatas = new ArrayList();

            try
            {
                // Rows are tried in order: continue moves on to the next rule row, and the break
                // below stops at the first one that passes.
                for (int i = 0; i < oDtDetails.Rows.Count; i++)
                {
                    iTaskId = 0;
                    bLcsRev = false;
                    // An id that cannot be parsed becomes 0, which matches no document of a real
                    // task.
                    int.TryParse(oDtDetails.Rows[i]["task_id"].ToString(), out iTaskId);
                    int.TryParse(oDtDetails.Rows[i]["WF_TEAM_ID"].ToString(), out iWfteamId);
                    sStgname = oTools.CompileSQL(oDtDetails.Rows[i]["STAGE_NAME"].ToString());

                    //Check based on the rev no document incese of LCS revision no_dependency
                    if (oDtDetails.Rows[i]["USER_REV_NO"].ToString() != string.Empty)
                    {
                        // Every document-based criterion needs documents; with none, the row is
                        // skipped.
                        if (oDtDocs == null || oDtDocs.Rows.Count == 0)
                        {
                            bLcsRev = false;
                            continue;

                        }

                        sLcsRevNo = oTools.CompileSQL(oDtDetails.Rows[i]["USER_REV_NO"].ToString());

                        // The revision number must match a document of the same task.
                        oDrdocs = oDtDocs.Select("LCS_USER_REV_NO='" + oTools.CompileSQL(sLcsRevNo) + "' and task_id=" + iTaskId);

                        if (oDrdocs.Length == 0)
                        {
                            continue;
                        }


                        // ROW FOUND
                        //Update the stage copletion entry
                        if (IsStagenameSatisfied(oDtDetails, iTaskId, iWfteamId, sStgname, ref rsErr) == 1)
                            bLcsRev = true;
                        else
                            continue;

                    }

                    //Check based on the approval status revision status
                    if (oDtDetails.Rows[i]["INT_APPR_STATUS_CODE"].ToString() != string.Empty)
                    {
                        //If there are no docs then goto next row
                        if (oDtDocs == null || oDtDocs.Rows.Count == 0)
                        {
                            bLcsRev = false;
                            continue;
                        }

                        sApprevStatus = oTools.CompileSQL(oDtDetails.Rows[i]["INT_APPR_STATUS_CODE"].ToString());
                        //If there no rows match the criteria for this worstage then check for next stage
                        if (oDtDocs.Select("INT_APPR_STATUS_CODE='" + sApprevStatus + "' and task_id=" + iTaskId).Length == 0)
                        {
                            continue;
                        }


                        //Update the stage copletion entry
                        if (IsStagenameSatisfied(oDtDetails, iTaskId, iWfteamId, sStgname, ref rsErr) == 1)
                            bLcsRev = true;
                        else
                            continue;
                    }

                    //Check based on the approval code status
                    if (oDtDetails.Rows[i]["APP_STAT_CODE"].ToString() != string.Empty)
                    {
                        if (oDtDocs == null || oDtDocs.Rows.Count == 0)
                        {
                            bLcsRev = false;
                            continue;
                        }

                        int iTemp = 0;
                        oDrApp = null;
                        // Selects the approval-code rules (CRITERIA_TYPE 1) for this task, rule
                        // and rule set; every code that matches a document and passes the stage
                        // check counts once.
                        oDrApp = oDtApprovalDetails.Select("TASK_ID=" + iTaskId + "AND CRITERIA_TYPE=" + 1 + " AND RULE_ID= " + oDtDetails.Rows[i]["RULE_ID"].ToString() + " AND RULE_SET_ID = " + oDtDetails.Rows[i]["RULE_SET_ID"].ToString());

                        if (oDrApp.Length != 0)
                        {
                            for (int k = 0; k < oDrApp.Length; k++)
                            {
                                oDrdocs = oDtDocs.Select("APP_STAT_CODE='" + oDrApp[k]["CRITERIA_CODE"].ToString() + "'");
                                if (oDrdocs.Length == 0)
                                    continue;
                                else
                                {
                                    //Update the stage copletion entry
                                    if (IsStagenameSatisfied(oDtDetails, iTaskId, iWfteamId, sStgname, ref rsErr) == 1)
                                    {
                                        iTemp++;
                                        // Removing the matched approval row keeps a later rule row
                                        // from matching the same code again; the loop is safe
                                        // because oDrApp is a separate array.
                                        oDtApprovalDetails.Rows.Remove(oDrApp[k]);
                                        continue;
                                    }
                                    else
                                        continue;
                                }
                            }

                        }
                        // The row is skipped unless at least one approval code matched.
                        if (iTemp == 0)
                        {
                            continue;
                        }

                        bLcsRev = true;
                    }

                    //Check based on the status code.
                    if (oDtDetails.Rows[i]["STATUS_CODE"].ToString() != string.Empty)
                    {
                        int itemp = 0;

                        //If there are no docs then goto next row
                        if (oDtDocs == null || oDtDocs.Rows.Count == 0)
                        {
                            bLcsRev = false;
                            continue;
                        }

                        oDrApp = null;
                        // Follows the same pattern for status-code rules (CRITERIA_TYPE 0),
                        // matched against the documents' STATUS_CODE.
                        oDrApp = oDtApprovalDetails.Select("TASK_ID=" + iTaskId + "AND CRITERIA_TYPE=" + 0 + " AND RULE_ID= " + oDtDetails.Rows[i]["RULE_ID"].ToString() + " AND RULE_SET_ID = " + oDtDetails.Rows[i]["RULE_SET_ID"].ToString());

                        if (oDrApp.Length != 0)
                        {

                            for (int k = 0; k < oDrApp.Length; k++)
                            {
                                DataRow[] orow = oDtDocs.Select("STATUS_CODE='" + oDrApp[k]["CRITERIA_CODE"].ToString() + "'");
                                if (orow.Length == 0)
                                    continue;
                                else
                                {
                                    //Update the stage copletion entry
                                    if (IsStagenameSatisfied(oDtDetails, iTaskId, iWfteamId, sStgname, ref rsErr) == 1)
                                    {
                                        itemp++;
                                        oDtApprovalDetails.Rows.Remove(oDrApp[k]);
                                        continue;
                                    }
                                    else
                                        continue;
                                }
                            }

                        }

                        if (itemp == 0)
                        {
                            continue;
                        }
                        bLcsRev = true;
                    }

                    // The completion time comes from oTools.GetDate; if that fails, the method
                    // returns at once, leaving sSql as the initial one-element array.
                    if (oTools.GetDate(ref sCompTime, ref rsErr) != 1)
                    {
                        return functionReturnValue;
                    }
                    int.TryParse(oDtDetails.Rows[i]["RULE_ID"].ToString(), out iRuleId);
                    int.TryParse(oDtDetails.Rows[i]["RULE_SET_ID"].ToString(), out iRuleSetId);
                    // A percentage that cannot be parsed leaves dPercent at 0.
                    decimal.TryParse(oDtDetails.Rows[i]["COMPLETION_PERCENTAGE"].ToString(), out dPercent);
                    oShow = null;
                    if (eObjType == Enumerators.ObjectType.Task)
                    {
                        // For tasks, the team and stage are re-read from the row, so the values
                        // taken earlier are cleared first.
                        iWfteamId = 0;
                        sStgname = string.Empty;

                        //Check the task's work flow team
                        if (!oDtDetails.Rows[i]["WF_TEAM_ID"].ToString().Equals(string.Empty) && !oDtDetails.Rows[i]["WF_TEAM_ID"].ToString().Equals("0"))
                        {
                            int.TryParse(oDtDetails.Rows[i]["WF_TEAM_ID"].ToString(), out iWfteamId);

                            // When the rule names a workflow team, the task's current team must
                            // equal it, and a different team skips the rule. If GetTeamId does not
                            // return a positive code, the team check is skipped.
                            functionReturnValue = oTools.oIShowObj.GetTeamId(iTaskId, "TSK", ref iTeamId, ref rsErr);
                            if (functionReturnValue > 0)
                            {
                                //If team id equals
                                if (iWfteamId == iTeamId)
                                {
                                    //If WF stage name is entered
                                    if (oDtDetails.Rows[i]["STAGE_NAME"].ToString() != string.Empty)
                                    {
                                        sStgname = oTools.CompileSQL(oDtDetails.Rows[i]["STAGE_NAME"].ToString());
                                        // GetStageName returns 1 only when the task's most
                                        // recently closed stage has this name.
                                        if (GetStageName(iTaskId, ref sStgname, ref rsErr, "TSK") == 1)
                                            bLcsRev = true;
                                        else
                                        {
                                            bLcsRev = false;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        bLcsRev = true;
                                    }
                                }
                                else
                                    continue;
                            }
                        }

                        //If WF stage name is to be check independent of the team id
                        if (oDtDetails.Rows[i]["STAGE_NAME"].ToString() != string.Empty)
                        {
                            // A named stage is checked again here whether or not a team was given,
                            // so a stage mismatch skips the rule.
                            sTaskStgname = oTools.CompileSQL(oDtDetails.Rows[i]["STAGE_NAME"].ToString());
                            if (GetStageName(iTaskId, ref sTaskStgname, ref rsErr, "TSK") == 1)
                                bLcsRev = true;
                            else
                                continue;
                        }
                    }

                    if (bLcsRev)
                    {
                        // For example, a rule at 75 stores 75 in iPercentage, and every statement
                        // below uses it.
                        iPercentage = dPercent;
                        //Update the stage copletion entry
                        oArlDatas.Add("UPDATE ALRARO_WFSTAGEDETAILS set COMP_DATE= N'" + sCompTime.ToString() + "', COMPLETION_PERCENTAGE=" + iPercentage + " WHERE TASK_ID=" + iTaskId + " AND RULE_ID=" + iRuleId + " AND RULE_SET_ID=" + iRuleSetId + " and ( COMP_DATE is null or COMP_DATE='')");
                        // The PERCENTAGE_PROGRESS <= condition lets progress rise or stay the same
                        // but never drop. For example, with 60 stored, a 40% rule leaves 60 and an
                        // 80% rule writes 80.
                        oArlDatas.Add("UPDATE ALRARO_OBJECTS SET PERCENTAGE_PROGRESS=" + iPercentage + " WHERE OBJECT_ID IN(SELECT OBJECT_ID FROM ALRARO_OBJECTS INNER JOIN  ALRARO_DETAILS ON ALRARO_OBJECTS.TASK_ID=ALRARO_DETAILS.TASK_ID AND ALRARO_OBJECTS.TASK_REV_NO=ALRARO_DETAILS.TASK_REVNO WHERE ALRARO_DETAILS.TASK_ID=" + iTaskId + " AND OBJECT_TYPE=0 AND LINK_TYPE=0 AND PERCENTAGE_PROGRESS <=" + iPercentage + ")");
                        // The document percentage is the integer part, so 75.6 is written as 75.
                        oArlDatas.Add("UPDATE DOC_INFO SET PERCENTAGE_COMPLETED_DOC=" + ((int)iPercentage).ToString() + " WHERE IDOC_ID IN(SELECT OBJECT_ID FROM ALRARO_OBJECTS INNER JOIN  ALRARO_DETAILS ON ALRARO_OBJECTS.TASK_ID=ALRARO_DETAILS.TASK_ID AND ALRARO_OBJECTS.TASK_REV_NO=ALRARO_DETAILS.TASK_REVNO WHERE ALRARO_OBJECTS.TASK_ID=" + iTaskId + " AND OBJECT_TYPE=0 AND LINK_TYPE=0 AND PERCENT_COMPLETED <=" + iPercentage + ")");
                        oArlDatas.Add("UPDATE ALRARO_DETAILS  SET PERCENT_COMPLETED=" + iPercentage + " where task_id=" + iTaskId + " AND PERCENT_COMPLETED <=" + iPercentage);


                        // The rollup passes 0 as the first argument and the task id as the second,
                        // the reverse of the call in UpdateActualCompletion.
                        oArlDatas.Add("EXEC UPDATE_PARENT_TASK_DETAILS 0," + iTaskId);
                        // Only the first rule row that passes every check produces statements.
                        break;
                    }
                }

                if (oArlDatas.Count > 0)
                {
                    sSql = new string[oArlDatas.Count];
                    oArlDatas.CopyTo(sSql);
                }
                // Returns 1 whether or not any rule matched; callers tell the two apart by the
                // contents of sSql.
                return functionReturnValue = 1;
            }
            catch (Exception ex)
            {
                try
                {
                    functionReturnValue = -1;
                    rsErr = ex.Message;
                    oTools.ErrorLog(rsErr, ex.ToString(), "CheckforData", "AlraroPublic Tools", "Utilities");
                }
                catch (Exception)
                {
                }
                rsErr = ex.Message;
                return functionReturnValue = -1;
            }
            finally
            {
                oDrdocs = null;
            }
        }

        /// <summary>
        /// To Validate the stagename for the given object
        /// </summary>
        /// <param name="iObjectId">Object id</param>
        /// <param name="sStagename">Reference stage name to valdated</param>
        /// <param name="rsErr">Error if any</param>
        /// <param name="sObjtype">Object type(Task or Document) default TSK</param>
        /// <returns>1 - Succcess, 0 - no data, -1 -FAILED</returns>
        public int GetStageName(int iObjectId, ref string sStagename, ref string rsErr, string sObjtype = "TSK")
        {
            int iRes = 0;
            string[] Sql = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                // Finds the stages of the object's workflow runs with STATUS 1 or 3, joined to
                // their team's stage names, with the newest CLOSED_ON first.
                Sql[0] = "*,SELECT WF_RUN_STAGE_STATUS.RUN_ID,WF_RUN.WF_TEAM_ID,WF_RUN_STAGE_STATUS.STAGE_ID,WF_TEAM_STAGE_DET.STAGE_NAME,WF_RUN_STAGE_STATUS.CLOSED_ON " +
                        "FROM WF_RUN " +
                        " INNER JOIN WF_RUN_STAGE_STATUS " +
                        " ON WF_RUN.RUN_ID=WF_RUN_STAGE_STATUS.RUN_ID " +
                        " INNER JOIN WF_TEAM_STAGE_DET " +
                        " ON WF_TEAM_STAGE_DET.STAGE_ID=WF_RUN_STAGE_STATUS.STAGE_ID " +
                        " AND WF_TEAM_STAGE_DET.WF_TEAM_ID=WF_RUN.WF_TEAM_ID " +
                        " WHERE " +
                        " WF_RUN.OBJECT_TYPE= N'" + oTools.CompileSQL(sObjtype) + "' AND " +
                        " WF_RUN.OBJECT_ID=" + iObjectId + " AND (WF_RUN_STAGE_STATUS.STATUS=1 OR WF_RUN_STAGE_STATUS.STATUS=3) ORDER BY WF_RUN_STAGE_STATUS.CLOSED_ON desc";


                iRes = oTools.GetData(oTools.Native, Sql, ref oDs, ref rsErr);
                // A GetData code of zero or below is returned unchanged.
                if (iRes <= 0)
                    return iRes;
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    // Only the first, most recently closed row is compared, using an exact string
                    // match; sStagename is not changed even though it is passed by reference. For
                    // example, if "Review" closed after "Approve", only "Review" returns 1.
                    if (sStagename.Equals(oDs.Tables[0].Rows[0]["STAGE_NAME"].ToString()))
                    {
                        //Mark that the WorkFlow stage has been complete
                        return 1;
                    }
                    return -1;
                }

                // No qualifying stage also returns -1.
                return -1;

            }
            catch (Exception ex)
            {
                try
                {
                    // Any exception gives -1, with the message in rsErr both before and after the
                    // guarded log call.
                    iRes = -1;
                    rsErr = ex.Message;
                    oTools.ErrorLog(rsErr, ex.ToString(), "GetStageName", "AlraroPublic Tools", "Utilities");
                }
                catch (Exception)
                {
                }
                rsErr = ex.Message;
                return iRes = -1;
            }
            finally
            {
                // The finally block runs on every return path and only drops the dataset
                // reference.
                oDs = null;
            }
        }
        /// <summary>
        /// Gets the work Flwos Team ID's  to which Task and Document is assigned
        /// </summary>
        /// <param name="iTaskGenoKey">Task GenoKey</param>
        /// <param name="iDocGenoKey">Document GenoKey</param>
        /// <param name="iTaskWfId"> Out: Tasks WOrkFlow ID</param>
        /// <param name="iDocWfId">Out :Document WorkFlowID</param>
        /// <param name="sTaskWfName">Out: Task WF Name</param>
        /// <param name="sDocWfname">Out:Document Wf Name</param>
        /// <returns>1- Success,-1 and above 1 - No Data, -1 -Faileed</returns>
        public int GetTask_Doc_WorkflowId(int iTaskGenoKey, int iDocGenoKey, ref int iTaskWfId, ref int iDocWfId, ref string sTaskWfName, ref string sDocWfname)
        {
            string[] sSql = new string[2];
            DataSet rosDs = new DataSet();

            string rsErr = string.Empty;
            int iRetVal = -1;

            try
            {
                // Table 0 holds the document's workflow team and table 1 the task's; each query
                // joins the team master table to get the team name.
                sSql[0] = "*,SELECT WORK_FLOW_TEAM_ID,WF_TEAM_NAME FROM DP_LEVEL_DOC  DLD INNER JOIN WF_TEAM_MST WTM on DLD.WORK_FLOW_TEAM_ID = WTM.WF_TEAM_ID WHERE DLD.GENO_KEY = " + iDocGenoKey;
                sSql[1] = "*,SELECT WORK_FLOW_TEAM_ID,WF_TEAM_NAME FROM DP_LEVEL_TASK DLT INNER JOIN WF_TEAM_MST WTM on DLT.WORK_FLOW_TEAM_ID = WTM.WF_TEAM_ID WHERE DLT.GENO_KEY = " + iTaskGenoKey;

                // The error text stays local, because rsErr is not a parameter of this method.
                iRetVal = oTools.GetData(oTools.Native, sSql, ref rosDs, ref rsErr);
                // Any code other than -1 counts as success for reading the tables, and that code
                // is returned unchanged.
                if (iRetVal != -1)
                {
                    if (rosDs != null && rosDs.Tables.Count > 0 && rosDs.Tables[0].Rows.Count > 0)
                    {
                        // Outputs are written only when a row exists, so a missing key leaves the
                        // caller's values unchanged; an id that cannot be parsed sets 0.
                        int.TryParse(rosDs.Tables[0].Rows[0]["WORK_FLOW_TEAM_ID"].ToString(), out iDocWfId);
                        sDocWfname = rosDs.Tables[0].Rows[0]["WF_TEAM_NAME"].ToString();
                    }

                    if (rosDs != null && rosDs.Tables.Count > 1 && rosDs.Tables[1].Rows.Count > 0)
                    {
                        // The task's team is read from the second table in the same way as the
                        // document's.
                        int.TryParse(rosDs.Tables[1].Rows[0]["WORK_FLOW_TEAM_ID"].ToString(), out iTaskWfId);
                        sTaskWfName = rosDs.Tables[1].Rows[0]["WF_TEAM_NAME"].ToString();
                    }
                }

                return iRetVal;
            }
            catch (Exception ex)
            {
                // An exception gives -1 after the log call, and the out values keep whatever had
                // been written before the failure.
                iRetVal = -1;
                rsErr = ex.Message;
                oTools.ErrorLog(rsErr, ex.ToString(), "GetTask_Doc_WorkflowId", "AlraroPublic Tools", "Utilities");
                return iRetVal;

            }
        }
    }
}

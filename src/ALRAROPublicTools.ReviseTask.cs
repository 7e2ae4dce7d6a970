/*
 * Loads task details, checks document check-out state, revises tasks and completes tasks by
 * building SQL for oTools.GetData or input datasets for the Nucleus work breakdown gateway. Each
 * public method returns 1 on success and -1 on failure, with the error text in its ref string. The
 * revise methods share the oNucleus_Task field: they create it when null, and the two ReviseTask
 * overloads set it back to null when they finish. CompleteTask runs read-only checks first
 * (checklist, check-outs, missing documents, open action items) and opens a database transaction
 * only after they pass. Inside that transaction it approves parts, BOM parts, BOMs and documents,
 * and it queues PDF requests only after the commit.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        #region Methods
         
        /// <summary>
        /// Fetches one detail row per task ID listed in the first table of oDsTaskID, joined to
        /// genealogy, header and order data. It then adds two computed columns, DOC_PIN and
        /// IS_DELAYED, to the result. It returns 1 whether or not any rows match; the computed
        /// columns are added only when at least one row came back.
        /// </summary>
        public int Get_TASK_DETAILS(DataSet oDsTaskID,ref DataSet roDsTaskDet, ref string rsErr)
        {
            int iRet = -1;
            string sDate = "";
            string sDate1 = "";

            // The current date is needed for the IS_DELAYED expression, so an empty date stops the
            // method before any query runs.
            string sCurDate = GetDate();
            string sSource = string.Empty;
            string[] sSQL = new string[1];
            try
            {
                if (sCurDate == string.Empty) throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));
                // Picks the string concatenation operator for the database type: " + " for SQL
                // Server and " || " otherwise. The operator is used in the CASE that builds a
                // child task's display name.
                sSource = oTools.DB_Type == Shared.Enumerators.ControlData.DatabaseType.SQLServer ? " + " : " || ";

                // Child tasks are shown as "parent -> child"; for example, parent "Design" and
                // child "Drawings" give "Design -> Drawings". The WHERE starts with TASK_ID =-999
                // so that every ID added by the loop can simply append " OR ...". With an empty ID
                // table, only a task whose ID is -999 would match.
                sSQL[0] = "*, SELECT ALRARO_DETAILS.TASK_ID, ALRARO_DETAILS.ALRARO_ID, ALRARO_DETAILS.TASK_REVNO, CASE WHEN ALRARO_DETAILS.PARENT_ID IS NULL THEN TASK_NAME ELSE " +
                            " (SELECT TASK_NAME FROM ALRARO_DETAILS ALRARO_PARENT WHERE ALRARO_PARENT.TASK_ID = ALRARO_DETAILS.PARENT_ID)  " + sSource + " ' -> ' " + sSource + " TASK_NAME END AS TASK_NAME ," +
                            " ALRARO_DETAILS.GENO_KEY, ALRARO_DETAILS.STATUS, GENEALOGY.GENEALOGY_STRING, ALRARO_DETAILS.DOC_NO, ORDER_MASTER.ORDER_DESCRIPTION AS ALRARO_NAME," +
                            "ORDER_MASTER.ORDER_NO AS ALRARO_REF_NO , ALRARO_HEADER.ORDER_ID,  ORDER_MASTER.ORDER_NO ," +
                            " ORDER_MASTER.ORDER_DESCRIPTION, ORDER_MASTER.ORDER_SHORT_DESCRIPTION , ALRARO_DETAILS.FORECAST_START_DATE, ALRARO_DETAILS.FORECAST_FINISH_DATE " +
                            ", ALRARO_DETAILS.TASK_REVNO, ALRARO_DETAILS.PRIORITY, ALRARO_DETAILS.IS_DOCUMENTTASK, " +
                            " (SELECT COUNT(*) FROM ALRARO_OBJECTS WHERE TASK_ID=ALRARO_DETAILS.TASK_ID) AS HAS_DOCUMENT" +
                             " FROM ALRARO_DETAILS INNER JOIN GENEALOGY ON " +
                            "  ALRARO_DETAILS.GENO_KEY = GENEALOGY.GENO_KEY INNER JOIN  ALRARO_HEADER ON ALRARO_DETAILS.ALRARO_ID = ALRARO_HEADER.ALRARO_ID  " +
                            "INNER JOIN ORDER_MASTER ON  ALRARO_HEADER.ORDER_ID = ORDER_MASTER.ORDER_ID " +
                            " WHERE ALRARO_DETAILS.TASK_ID =-999";
                            
                // Each ID is parsed through Convert.ToInt32 before it is appended, so a
                // non-numeric TASK_ID raises a FormatException, which the catch turns into a -1
                // return. For IDs 5 and 7 the clause becomes "TASK_ID =-999 OR
                // ALRARO_DETAILS.TASK_ID=5 OR ALRARO_DETAILS.TASK_ID=7".
                foreach (DataRow oDR in oDsTaskID.Tables[0].Rows)
                {
                    sSQL[0] = sSQL[0] + " OR ALRARO_DETAILS.TASK_ID=" + Convert.ToInt32(oDR["TASK_ID"].ToString()).ToString();
                }
                iRet = oTools.GetData(oTools.Native, sSQL, ref roDsTaskDet, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                if (roDsTaskDet != null && roDsTaskDet.Tables.Count > 0 && roDsTaskDet.Tables[0].Rows.Count > 0)
                {
                    // Commits the loaded rows before the expression columns are added, so the
                    // table has no pending changes; the second AcceptChanges does the same after
                    // the columns are in place.
                    roDsTaskDet.AcceptChanges();
                    roDsTaskDet.Tables[0].Columns.Add("DOC_PIN", typeof(Int32));
                    roDsTaskDet.Tables[0].Columns.Add("IS_DELAYED", typeof(Int32));
                    // Maps the document count and the document-task flag to a code. A document
                    // task with documents gives 1, a document task without documents gives 0, a
                    // non-document task with documents gives 2, and a non-document task without
                    // documents gives 3. Any other flag value gives 4. For example, HAS_DOCUMENT=2
                    // and IS_DOCUMENTTASK=0 give 2.
                    roDsTaskDet.Tables[0].Columns["DOC_PIN"].Expression = "IIF((HAS_DOCUMENT>0 AND IS_DOCUMENTTASK=1),1,IIF((HAS_DOCUMENT=0 AND IS_DOCUMENTTASK=1) ,0,IIF((HAS_DOCUMENT>0 AND IS_DOCUMENTTASK=0),2,IIF((HAS_DOCUMENT=0 AND IS_DOCUMENTTASK=0),3,4))))";
                    // Marks a row as 1 when its forecast finish date is earlier than the current
                    // date, embedded as a quoted literal, and its STATUS is not 4; otherwise 0.
                    // The value is recomputed by the DataTable whenever the row is read.
                    roDsTaskDet.Tables[0].Columns["IS_DELAYED"].Expression = "IIF((FORECAST_FINISH_DATE<'" + sCurDate + "' AND STATUS <>4),1,0)";
                    roDsTaskDet.AcceptChanges();
                }
                return 1;
            }
            catch (Exception ex)
            {
                // The error text is stored before logging, and logging sits in its own empty
                // catch, so a failure while writing the log cannot replace the original message or
                // stop the -1 return.
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {

                }
                return -1;
            }
        }

        /// <summary>
        /// Reads TASK_REVNO for a single task into iTaskREVNO. Returns 1 when the query succeeds,
        /// even if the task does not exist, and -1 when it fails.
        /// </summary>
        public int GetTaskLatestRevision(int iTaskID, ref int iTaskREVNO, ref string sErr)
        {
            int iRet = -1;

            DataSet oDs = null;
            string[] sSQL = null;

            // Reset before the query, so a missing task, a NULL revision or an empty value all
            // leave the caller with 0 rather than a stale value.
            iTaskREVNO = 0;

            try
            {
                oDs = new DataSet();
                sSQL = new string[1];
                sSQL[0] = "*,SELECT TASK_REVNO FROM ALRARO_DETAILS WHERE TASK_ID=" + iTaskID.ToString();
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sErr);
                if (iRet != 1) throw new Exception(sErr);

                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read; a NULL or empty TASK_REVNO keeps the 0 set
                    // above.
                    if (oDs.Tables[0].Rows[0]["TASK_REVNO"] != DBNull.Value && oDs.Tables[0].Rows[0]["TASK_REVNO"].ToString().Length > 0)
                        iTaskREVNO = Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_REVNO"].ToString());
                }
                iRet = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
            finally
            {
                oDs = null;
                sSQL = null;
            }
            return iRet;
        }

        /// <summary>
        /// Fetches details for one task with the same joins as the list overload. It returns the
        /// plain TASK_NAME without the parent prefix and adds no DOC_PIN or IS_DELAYED columns. It
        /// does not check the current date.
        /// </summary>
        public int Get_TASK_DETAILS(int viTaskID, ref DataSet roDsTaskDet, ref string rsErr)
        {
            int iRet = -1;
            string[] sSQL = new string[1];
            try
            {
                sSQL[0] = "*, SELECT ALRARO_DETAILS.TASK_ID, ALRARO_DETAILS.ALRARO_ID, ALRARO_DETAILS.TASK_REVNO, " +
                            "ALRARO_DETAILS.TASK_NAME, ALRARO_DETAILS.GENO_KEY, GENEALOGY.GENEALOGY_STRING, " +
                            "ALRARO_DETAILS.DOC_NO, ORDER_MASTER.ORDER_DESCRIPTION AS ALRARO_NAME, ORDER_MASTER.ORDER_NO AS ALRARO_REF_NO , " +
                            "ALRARO_HEADER.ORDER_ID,  ORDER_MASTER.ORDER_NO , ORDER_MASTER.ORDER_DESCRIPTION, " +
                            "ORDER_MASTER.ORDER_SHORT_DESCRIPTION ,ALRARO_DETAILS.FORECAST_START_DATE, ALRARO_DETAILS.FORECAST_FINISH_DATE" +
                            "  FROM ALRARO_DETAILS INNER JOIN GENEALOGY ON  " +
                            "ALRARO_DETAILS.GENO_KEY = GENEALOGY.GENO_KEY INNER JOIN  ALRARO_HEADER ON ALRARO_DETAILS.ALRARO_ID = ALRARO_HEADER.ALRARO_ID  " +
                            "INNER JOIN ORDER_MASTER ON  ALRARO_HEADER.ORDER_ID = ORDER_MASTER.ORDER_ID " +
                            " WHERE ALRARO_DETAILS.TASK_ID=" + viTaskID.ToString();

                iRet = oTools.GetData(oTools.Native, sSQL, ref roDsTaskDet, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {

                }
                return -1;
            }
        }

        /// <summary>
        /// Sets iCheckedoutStatus from DocumentTools.IsCheckedout for the documents linked downward
        /// to the task. When the task has no such documents, it returns 1 and leaves
        /// iCheckedoutStatus at whatever the caller passed in, so callers must initialise it.
        /// </summary>
        public int IS_CheckedOut(int viTaskID, ref int iCheckedoutStatus,ref string rsErr)
        {
            int iRet = -1;
            string sErr = "";
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                // Selects only links of the Down type whose object type is Document, and aliases
                // OBJECT_ID as IDOC_ID. The dataset is passed to IsCheckedout in that shape.
                sSQL[0] = "*, SELECT OBJECT_ID IDOC_ID FROM ALRARO_OBJECTS WHERE " +
                    " LINK_TYPE = " + Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.WFLinkType.Down).ToString() + " AND OBJECT_TYPE = " +
                    Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.WFLinkedObjectType.Document).ToString() +
                    " AND TASK_ID = " + viTaskID.ToString();
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                // Either no table or an empty table means there is nothing to check, which counts
                // as success.
                if (!(oDs != null && oDs.Tables.Count != 0) || oDs.Tables[0].Rows.Count == 0) return 1;

                DocumentTools oDocTool = new DocumentTools(ref oTools);
                // The document tool's error goes into the local sErr and reaches rsErr through the
                // thrown exception, so rsErr ends up holding that message on failure.
                iRet = oDocTool.IsCheckedout(oDs, ref iCheckedoutStatus, ref sErr);
                if (iRet != 1) throw new Exception(sErr);
               
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Revises a single task through the Nucleus gateway: it builds an INPUT_MAIN row from the
        /// gateway's own schema and submits it. When bActual is true, the row asks the gateway not
        /// to revise child or linked tasks. Otherwise NEED_TO_REVISE_CHILD keeps whatever default
        /// the schema row carries.
        /// </summary>
        public int ReviseTask(int viTaskID, int viTaskStatus, bool bNextMax, ref string rsErr, bool bActual=false)
        {
            Shared.NucleusEnumerators.ReturnCode_Nucleus oReturnCode=Shared.NucleusEnumerators.ReturnCode_Nucleus.Error;
            DataSet oDSInput = null;
            DataRow oDR = null;

            String pErr = String.Empty;
            try
            {
                // Created lazily here and cleared in the finally block, so each call of this
                // overload works with a fresh gateway instance.
                if (oNucleus_Task == null) oNucleus_Task = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
                //----------------------Get Schema and construct input dataset---------------------------
                oDSInput = new DataSet();

                // The input dataset must come from the gateway's schema, because the INPUT_MAIN
                // table and its columns are created there and are not declared in this method.
                if (oNucleus_Task.GetSchemaReviseTask(ref oDSInput, ref pErr)
                    != Shared.NucleusEnumerators.ReturnCode_Nucleus.Successful) throw new Exception(pErr);

                oDR = oDSInput.Tables["INPUT_MAIN"].NewRow();
                // PROCESS_ID numbers the input rows; a single-task request always uses 1.
                oDR["PROCESS_ID"] = 1;
                oDR["TASK_ID"] = viTaskID;
                //Child/linked tasks are not revised when revising the actual task.
                if (bActual == true)
                {
                    oDR["NEED_TO_REVISE_CHILD"] = 0;
                }
                oDSInput.Tables["INPUT_MAIN"].Rows.Add(oDR);
                oDSInput.AcceptChanges();
           
                // ReviseTask receives the dataset by ref and may return it with its tables
                // changed. The error checks below read from that returned dataset.
                oReturnCode = oNucleus_Task.ReviseTask(ref oDSInput, ref pErr);

                // When the result is Error and the second returned table has more than one row,
                // the message is taken from the first table's _NUCLEUS_ERROR_MESSAGE_ column and
                // tagged as a child or linked task failure. The check on the number of tables
                // keeps Tables[1] from being read when it does not exist.
                if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Error
                    && oDSInput != null && oDSInput.Tables.Count > 1
                    && oDSInput.Tables[1].Rows.Count > 1)
                {
                    pErr = oDSInput.Tables[0].Rows[0]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                    pErr = pErr + " Revise operation failed for child or linked tasks.";
                    throw new Exception(pErr);
                }

                // Any other Error result is reported with the gateway's own error text.
                if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Error)
                {
                    throw new Exception(pErr);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
            finally
            {
                // Clearing the shared field means the next caller of any method in this class that
                // relies on oNucleus_Task recreates it.
                oNucleus_Task = null;
                oDSInput = null;
            }
        }
        /// <summary>
        /// Revises a batch of tasks in one gateway call when oDsTaskOldDetails has rows: one
        /// INPUT_MAIN row per TASK_ID found there. In that case viTaskID is not used. With a null
        /// or empty dataset it falls back to revising viTaskID alone. Error reporting and gateway
        /// cleanup match the single-task overload.
        /// </summary>
        public int ReviseTask(int viTaskID, int viTaskStatus, bool bNextMax, DataSet oDsTaskOldDetails,ref string rsErr)
        {
            Shared.NucleusEnumerators.ReturnCode_Nucleus oReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Error;
            DataSet oDSInput = null;
            DataRow oDR = null;
            int iProcessCount = 0;
            String pErr = String.Empty;

            try
            {
                if (oNucleus_Task == null) oNucleus_Task = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
                //----------------------Get Schema and construct input dataset---------------------------
                oDSInput = new DataSet();

                if (oNucleus_Task.GetSchemaReviseTask(ref oDSInput, ref pErr)
                    != Shared.NucleusEnumerators.ReturnCode_Nucleus.Successful) throw new Exception(pErr);

                if (oDsTaskOldDetails != null && oDsTaskOldDetails.Tables.Count > 0 && oDsTaskOldDetails.Tables[0].Rows.Count > 0)
                {
                    iProcessCount = 1;
                    // PROCESS_ID counts up from 1 in row order; three old rows for tasks 40, 41
                    // and 42 become PROCESS_ID 1, 2 and 3. A non-numeric TASK_ID throws and aborts
                    // the whole batch before anything is sent.
                    for (int i = 0; i < oDsTaskOldDetails.Tables[0].Rows.Count; i++)
                    {
                        oDR = oDSInput.Tables["INPUT_MAIN"].NewRow();
                        oDR["PROCESS_ID"] = iProcessCount;
                        oDR["TASK_ID"] = Convert.ToInt32(oDsTaskOldDetails.Tables[0].Rows[i]["TASK_ID"].ToString());
                        oDSInput.Tables["INPUT_MAIN"].Rows.Add(oDR);
                        iProcessCount++;
                    }
                    oDSInput.AcceptChanges();
                }
                else
                {

                    // The fallback row has the same shape as the single-task request: PROCESS_ID 1
                    // and the given task.
                    oDR = oDSInput.Tables["INPUT_MAIN"].NewRow();
                    oDR["PROCESS_ID"] = 1;
                    oDR["TASK_ID"] = viTaskID;
                    oDSInput.Tables["INPUT_MAIN"].Rows.Add(oDR);
                    oDSInput.AcceptChanges();
                }
                oReturnCode = oNucleus_Task.ReviseTask(ref oDSInput, ref pErr);

                if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Error
                    && oDSInput != null && oDSInput.Tables.Count > 1
                    && oDSInput.Tables[1].Rows.Count > 1)
                {
                    pErr = oDSInput.Tables[0].Rows[0]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                    pErr = pErr + " Revise operation failed for child or linked tasks.";
                    throw new Exception(pErr);
                }

                if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Error)
                {
                    throw new Exception(pErr);
                }

                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
            finally
            {
                oNucleus_Task = null;
                oDSInput = null;
            }
        }

        /// <summary>
        /// Finds every task linked to this document and revises those that are in work and whose
        /// ALRARO is not in execution. The first failure stops the loop, so tasks processed earlier
        /// stay revised.
        /// </summary>
        public int ReviseDocRelatedTasks(int viDocID, ref string rsErr, bool bNeedUpadtePercentage=true)
        {
            // The gateway is created before the try block, so an exception from its constructor
            // reaches the caller instead of being turned into a -1 return.
            int iRet = -1;
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            DataSet oDs1 = null;
            Decimal oCurrentMaxPercentage;
            oCurrentMaxPercentage = 0;
            if (oNucleus_Task == null) oNucleus_Task = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
            try
            {
                 
                // Finds every task that has this document linked as an object, together with the
                // task's status, its revision number and the status of the task's header.
                sSQL[0] = "*, SELECT WD.TASK_ID,WD.TASK_REVNO, WD.STATUS TASK_STATUS, WH.STATUS ALRARO_STATUS FROM ALRARO_OBJECTS WO " +
                            " INNER JOIN ALRARO_DETAILS WD ON WD.TASK_ID = WO.TASK_ID " +
                            " INNER JOIN ALRARO_HEADER WH ON WH.ALRARO_ID = WD.ALRARO_ID " +
                            " WHERE OBJECT_TYPE = " + Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.WFLinkedObjectType.Document).ToString() +
                            " AND OBJECT_ID = " + viDocID.ToString();
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow oDR in oDs.Tables[0].Rows)
                    {
                        //Revise only non execute tasks and active tasks.
                        if (int.Parse(oDR["ALRARO_STATUS"].ToString()) != Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.ALRARO_STATUS.Execution))
                        {
                            // Both filters must pass. A task whose header is in Execution is
                            // skipped whatever its own status, and a task in any state other than
                            // InWork is skipped.
                            if (int.Parse(oDR["TASK_STATUS"].ToString()) == Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.ALRAROTaskStatus.InWork))
                            {

                                // The revision is driven by the task ID and its current TASK_REVNO
                                // read in the same row. A failure throws at once, so tasks earlier
                                // in the row order stay revised.
                                iRet = TaskRevisedFromDCR(int.Parse(oDR["TASK_ID"].ToString()), int.Parse(oDR["TASK_REVNO"].ToString()), ref rsErr);
                                if (iRet != 1) throw new Exception(rsErr);
                                //Doc should not be more completed than the task
                                oNucleus_Task.UpdateRelatedTaskDetails(int.Parse(oDR["TASK_ID"].ToString()), Shared.NucleusEnumerators.Nucleus_Objects.WP, ref rsErr);
                            }
                        }
                    }
                }
                // Takes the highest PERCENT_COMP among workflow stages that are still at status 0
                // in runs for this document (object type 'DOC'). ISNULL turns "no open stage" into
                // 0, so the row always converts to a decimal.
                sSQL[0] = "*,SELECT ISNULL( MAX(WF_TEAM_STAGE_DET.PERCENT_COMP),0) AS PERCENT_COMP FROM WF_RUN_STAGE_STATUS INNER JOIN " +
                          " WF_RUN ON WF_RUN_STAGE_STATUS.RUN_ID = WF_RUN.RUN_ID INNER JOIN WF_TEAM_STAGE_DET " +
                          " ON WF_RUN_STAGE_STATUS.STAGE_ID = WF_TEAM_STAGE_DET.STAGE_ID AND " +
                          " WF_RUN.WF_TEAM_ID = WF_TEAM_STAGE_DET.WF_TEAM_ID WHERE (WF_RUN.OBJECT_ID =" + viDocID.ToString() +
                          ") " +
                          " AND (WF_RUN.OBJECT_TYPE = 'DOC') AND (WF_RUN_STAGE_STATUS.STATUS = 0)";


                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs1, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                if (oDs1 != null && oDs1.Tables.Count > 0 && oDs1.Tables[0].Rows.Count > 0)
                {

                    // One aggregate row comes back; Trim removes padding before Convert.ToDecimal
                    // parses it.
                    oCurrentMaxPercentage = Convert.ToDecimal(oDs1.Tables[0].Rows[0]["PERCENT_COMP"].ToString().Trim());

                }
                if ((iReviseReleasePurpose == Shared.Enumerators.Document.TaskOperationPurpose.Normal) && bNeedUpadtePercentage)
                {
                    iRet = 1;
                    if (iRet != 1) throw new Exception(rsErr);

                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Revises the tasks that link this task as a work breakdown structure object, using the
        /// same header and status filters as ReviseDocRelatedTasks. It then reads the highest open
        /// stage percentage for the task's workflow runs. Unlike the other methods here, failures
        /// are returned as -1 without being written to the error log.
        /// </summary>
        public int ReviseTaskRelatedTasks(int viTaskID, ref string rsErr)
        {
            int iRet = -1;

            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            DataSet oDs1 = null;

            Decimal oCurrentMaxPercentage;
            oCurrentMaxPercentage = 0;

            try
            {

                // OBJECT_ID is matched against the task ID because the link's object type here is
                // WorkBreakdownStructure and not Document.
                sSQL[0] = "*, SELECT WD.TASK_ID,WD.TASK_REVNO, WD.STATUS TASK_STATUS, WH.STATUS ALRARO_STATUS FROM ALRARO_OBJECTS WO " +
                        " INNER JOIN ALRARO_DETAILS WD ON WD.TASK_ID = WO.TASK_ID " +
                        " INNER JOIN ALRARO_HEADER WH ON WH.ALRARO_ID = WD.ALRARO_ID " +
                        " WHERE OBJECT_TYPE = " + Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.WorkflowObjectType.WorkBreakdownStructure).ToString() +
                        " AND OBJECT_ID = " + viTaskID.ToString();
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow oDR in oDs.Tables[0].Rows)
                    {
                        //Revise only non execute tasks and active tasks.
                        if (int.Parse(oDR["ALRARO_STATUS"].ToString()) != Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.ALRARO_STATUS.Execution))
                        {
                            // Only one level is revised: the tasks returned by this query are
                            // revised, but the method does not search again for tasks linked to
                            // them.
                            if (int.Parse(oDR["TASK_STATUS"].ToString()) == Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.ALRAROTaskStatus.InWork))
                            {
                                //Revise tasks within one level

                                iRet = TaskRevisedFromDCR(int.Parse(oDR["TASK_ID"].ToString()), int.Parse(oDR["TASK_REVNO"].ToString()), ref rsErr);
                                if (iRet != 1) throw new Exception(rsErr);
                            }
                        }
                    }
                }

                // Unlike the document variant, this query has no ISNULL, so MAX yields NULL when
                // no stage is open; the empty-string check below then keeps the percentage at 0.
                sSQL[0] = "*,SELECT MAX(WF_TEAM_STAGE_DET.PERCENT_COMP) AS PERCENT_COMP FROM WF_RUN_STAGE_STATUS INNER JOIN " +
                         " WF_RUN ON WF_RUN_STAGE_STATUS.RUN_ID = WF_RUN.RUN_ID INNER JOIN WF_TEAM_STAGE_DET " +
                         " ON WF_RUN_STAGE_STATUS.STAGE_ID = WF_TEAM_STAGE_DET.STAGE_ID AND " +
                         " WF_RUN.WF_TEAM_ID = WF_TEAM_STAGE_DET.WF_TEAM_ID WHERE (WF_RUN.OBJECT_ID =" + viTaskID.ToString() +
                         ") " +
                         " AND (WF_RUN.OBJECT_TYPE = 'TSK') AND (WF_RUN_STAGE_STATUS.STATUS = 0)";


                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs1, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                if (oDs1 != null && oDs1.Tables.Count > 0 && oDs1.Tables[0].Rows.Count > 0)
                {

                    if (oDs1.Tables[0].Rows[0]["PERCENT_COMP"].ToString() != string.Empty)
                        oCurrentMaxPercentage = Convert.ToDecimal(Convert.ToDecimal(oDs1.Tables[0].Rows[0]["PERCENT_COMP"].ToString().Trim()));

                }
                return 1;
            }
            catch (Exception ex)
            {
                // Only the message is kept; nothing is logged on this path.
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Runs when a task leaves an external stage. It validates the approval status code and
        /// then, if a revision is required, revises the task and every task document whose approval
        /// code matches the task's code. There is no database transaction, so a document failure
        /// leaves the task and any documents already handled revised.
        /// </summary>
        public int LeaveExternalStage(int viTaskID, ref string rsErr)
        {
            int iRet = -1;
            int iDocRevNumber = 0;
            int iREV_REQ = 0;
            string sAPP_STATUS_CODE = "";

            string[] sSQL = new string[1];
            string[] sSQL2 = new string[1];
            DataSet oDs = new DataSet();
            DataSet oDs1 = new DataSet();
            int iMandat = -1; 

            try
            {

                // The LEFT OUTER JOIN keeps the task row even when no DP_LEVEL_DOC row matches its
                // document genealogy key; IS_MANDATORY_APP_S_CODE is then NULL.
                sSQL[0] = "*, SELECT ALRARO_DETAILS.REV_REQ, ALRARO_DETAILS.APP_STATUS_CODE, ALRARO_HEADER.ORDER_ID, " +
                         " ALRARO_DETAILS.FORECAST_START_DATE, ALRARO_DETAILS.FORECAST_FINISH_DATE,DP_LEVEL_DOC.IS_MANDATORY_APP_S_CODE,PLAN_START_DATE,PLAN_FINISH_DATE " +
                            " FROM ALRARO_DETAILS INNER JOIN " +
                            " ALRARO_HEADER ON ALRARO_DETAILS.ALRARO_ID = ALRARO_HEADER.ALRARO_ID " +
                            " LEFT OUTER JOIN DP_LEVEL_DOC ON DP_LEVEL_DOC.GENO_KEY=ALRARO_DETAILS.DOC_GENO_KEY " +
                            " WHERE ALRARO_DETAILS.TASK_ID=" + viTaskID.ToString();

                iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                // A missing task is reported with the same approval status message as a missing
                // mandatory code.
                if(!(oDs != null && oDs.Tables.Count != 0) || oDs.Tables[0].Rows.Count==0)
                    throw new Exception(oTools.GetMessage("Update approval status code.", 2000000, true));

                // An empty REV_REQ leaves iREV_REQ at 0, which takes the early-return path below.
                if (oDs.Tables[0].Rows[0]["REV_REQ"].ToString() != "") iREV_REQ = Convert.ToInt32(oDs.Tables[0].Rows[0]["REV_REQ"].ToString());
                sAPP_STATUS_CODE = oDs.Tables[0].Rows[0]["APP_STATUS_CODE"].ToString();

                iMandat = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["IS_MANDATORY_APP_S_CODE"].ToString());
                // The code is required only when the document level marks it mandatory (flag 1);
                // in that case an empty APP_STATUS_CODE stops the method before any revision.
                if(iMandat==1)if(sAPP_STATUS_CODE=="") throw new Exception(oTools.GetMessage("Update approval status code.", 2000000, true));
                // With REV_REQ 0 the method returns success and revises neither the task nor its
                // documents.
                if (iREV_REQ == 0) //Means only task revision required
                {
                    return 1;
                }
                
                // The task is revised before its documents, and a failure here stops the method
                // before any document is touched.
                iRet = TaskRevisedFromWorkspace(viTaskID, ref rsErr, true);
                if (iRet == -1) throw new Exception(oTools.GetMessage("Failed to revise the task.",2000001,true) + "\n\n" + rsErr);

                //Revise all the document
                iRet = Get_TaskDocuments(viTaskID, 0, ref oDs1, ref rsErr);
                if (iRet == -1) throw new Exception(rsErr);
                if (oDs1 == null && oDs1.Tables.Count == 0 && oDs1.Tables[0].Rows.Count == 0) return 1;
                DocumentTools oDocTool = new DocumentTools(ref oTools);
                string sAppStatCode = string.Empty;
                // When the document set carries APP_STAT_CODE, only documents whose code equals
                // the task's code are revised. For example, a task code "A" with documents coded
                // "A" and "B" revises only the first. Without that column, every document is
                // revised.
                foreach (DataRow oDR in oDs1.Tables[0].Rows)
                {
                    //Check if the approval status code is same are those task defaults.
                    if (oDs1.Tables[0].Columns.Contains("APP_STAT_CODE"))
                    {
                        // The comparison is an exact, case-sensitive string match.
                        sAppStatCode = oDR["APP_STAT_CODE"].ToString();
                        if (!sAppStatCode.Equals(sAPP_STATUS_CODE))
                        {
                            continue;
                        }
                    }
                    // Documents are addressed by IDOC_ID.
                    iDocRevNumber = Convert.ToInt32(oDR["IDOC_ID"]);

                    // The first failed document revision throws, so later documents are not
                    // attempted.
                    iRet = oDocTool.Revise(iDocRevNumber, Shared.Enumerators.Document.ReviseSource.WorkBreakdownStructure, 0, true, ref rsErr, true);
                    if (iRet == -1) throw new Exception(oTools.GetMessage("Failed to revise document.",2000002,true) + "\n\n" + rsErr);
                }

                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Completes a task. First it checks that the checklist is done, that no linked document is
        /// checked out, that a document task has at least one document and that no blocking action
        /// item is open. Then, inside one database transaction, it approves and releases the task's
        /// parts, BOM parts, BOMs and, for the Normal purpose, documents. After the commit it
        /// queues a PDF request for each document.
        /// </summary>
        public int CompleteTask(int viTaskID, ref string rsErr)
        {
            int iRet = -1;



            int iDocPermit = 1;
            int iApprovalCount = 0;
            int iRevDocCount = 0;
            int iCheckedoutStatus = 0;
            int iIS_DOCUMENTTASK = 0;

            string[] sSQL = new string[1];
            string[] sSQL1 = new string[1];
            string sDate = string.Empty;

            DataSet oDs = new DataSet();
            DataSet oDsDocDetails = new DataSet();
            DataSet oDsBOMDetails = new DataSet();
            DataSet oDsPartDetails = new DataSet();
            DataSet oDsPartDocs = new DataSet();
            DataSet oDsTaskInfo = new DataSet();
            DataSet oDsMOMStatus = new DataSet();
            DataRow[] oDRs;

            int iBeginCount = 0;
            int iReady = 1;
            //Check the staes of the objects associated with the task
            //Approve task

            Nucleus_GateWay.cDocument oNucDocument = null;
            try
            {
                // The same current-date guard as Get_TASK_DETAILS; here it runs before any query.
                sDate = GetDate();
                if (sDate == string.Empty) throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));

                // CHECKLIST_ID is selected first on purpose: the checklist call below reads it by
                // column index 0.
                sSQL[0] = "*, SELECT CHECKLIST_ID, IS_DOCUMENTTASK FROM ALRARO_DETAILS WHERE " +
                                    " TASK_ID=" + viTaskID.ToString();
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDsTaskInfo, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                if (oDsTaskInfo.Tables.Count > 0 && oDsTaskInfo.Tables[0].Rows.Count > 0
                    && oDsTaskInfo.Tables[0].Rows[0]["CHECKLIST_ID"].ToString() != "")
                {
                    CheckList.Functions oCheckList = new CheckList.Functions(ref oTools);
                    // iReady starts at 1, so the task is blocked only when GetStatus succeeds and
                    // reports 0. If GetStatus itself fails, completion continues.
                    iRet = oCheckList.GetStatus(Convert.ToInt32(oDsTaskInfo.Tables[0].Rows[0][0].ToString()), ref iReady, ref rsErr);
                    if (iRet == 1 && iReady == 0)
                        throw new Exception(oTools.GetMessage("Checklist not completed, process terminated...", 2000003, true));
                }

                // IS_DOCUMENTTASK stays 0 when it is empty, so such a task is treated as a
                // non-document task.
                if (oDsTaskInfo.Tables.Count > 0 && oDsTaskInfo.Tables[0].Rows.Count > 0
                    && oDsTaskInfo.Tables[0].Rows[0]["IS_DOCUMENTTASK"].ToString() != "")
                {
                    iIS_DOCUMENTTASK = Convert.ToInt32(oDsTaskInfo.Tables[0].Rows[0]["IS_DOCUMENTTASK"].ToString());
                }

                //Check for any checkout

                iRet = IS_CheckedOut(viTaskID, ref iCheckedoutStatus, ref rsErr);
                // iCheckedoutStatus is initialised to 0 above because IS_CheckedOut leaves it
                // unchanged when the task has no linked documents.
                if (iRet != 1) throw new Exception(rsErr);
                if (iCheckedoutStatus == 1) throw new Exception(oTools.GetMessage("Some documents are checked out, process terminated... ", 2000004, true));


                //Get all the document associated with the task
                iRet = Get_TaskDocuments(viTaskID, 0, ref oDsDocDetails, ref rsErr);
                // All the lookups in this stretch use -1 as their only failure value, so any other
                // result lets the flow continue.
                if (iRet == -1) throw new Exception(rsErr);
                // Filled by Get_TaskBOMs and then used both to fetch part documents and to approve
                // BOM parts later on.
                DataSet oTaskPartsDocs = new DataSet();
                //Get all the bom associate with the task
                iRet = Get_TaskBOMs(viTaskID, 0, ref oDsBOMDetails, ref oTaskPartsDocs, ref rsErr);
                if (iRet == -1) throw new Exception(rsErr);

                //Get all the parts associate with the task
                iRet = Get_TaskParts(viTaskID, 0, ref oDsPartDetails, ref rsErr);
                if (iRet == -1) throw new Exception(rsErr);
                //Get all the docs from regular part and those related with bom...
                iRet = Get_TaskPartsDocuments(oTaskPartsDocs, 0, ref oDsPartDocs, ref rsErr);
                // Part and BOM documents are gathered separately and merged into oDsDocDetails
                // next, so the document checks and approvals treat them together with the task's
                // own documents.
                if (iRet == -1) throw new Exception(rsErr);

                // Because of the merge, a document task whose only documents come from its parts
                // still passes the empty-document check below.
                oDsDocDetails.Merge(oDsPartDocs);

                //Check if its a document task with no docs
                if (iIS_DOCUMENTTASK == 1 && oDsDocDetails.Tables.Count > 0
                    && oDsDocDetails.Tables[0].Rows.Count == 0)
                    throw new Exception(oTools.GetMessage("Document task cannot be completed without document.", 2000005, true));


                //Check if there is any open action items
                sSQL[0] = "*, SELECT COUNT(*) FROM ALRARO_OBJECTS WO INNER JOIN MOM_DETAILS MD " +
                       "ON WO.OBJECT_TYPE=" + Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.WFLinkedObjectType.ActionItem).ToString() +
                        " AND WO.OBJECT_ID=MD.ITEM_ID " +
                        " WHERE MD.STATUS=" + Convert.ToInt32(Shared.Enumerators.General.MOMStatus.Open).ToString() +
                        " AND (WO.PROGRESS_AND_CLOSURE=" + Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.ProgressClosureForTask.RequiredForTaskCompletion).ToString() +
                        " OR WO.PROGRESS_AND_CLOSURE=" + Convert.ToInt32(Shared.Enumerators.WorkBreakdownStructure.ProgressClosureForTask.None).ToString() + ")" +
                        " AND WO.TASK_ID =" + viTaskID.ToString();

                // Counts open action items linked to the task whose closure setting is
                // RequiredForTaskCompletion or None; items with any other setting do not block
                // completion.
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDsMOMStatus, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);
                if (oDsMOMStatus != null && oDsMOMStatus.Tables.Count > 0
                    && oDsMOMStatus.Tables[0].Rows.Count > 0)
                {
                    // iRet is reused for the count; if the value cannot be parsed, TryParse sets
                    // it to 0 and the task is not blocked.
                    int.TryParse(oDsMOMStatus.Tables[0].Rows[0][0].ToString(), out iRet);

                    if (iRet > 0)
                    {
                        throw new Exception("Some of the action items attached to the task is not complete.");
                    }
                }

                // The transaction starts only after all read-only checks have passed, so a
                // rejected task never opens one. iBeginCount also controls the commit below and
                // the rollback in the catch block.
                iBeginCount=oTools.DBTransaction("B", ref rsErr);
                if (iBeginCount == -1) throw new Exception(oTools.GetMessage("Server transaction could not be started.", 2100328, true) + "\n\n" + rsErr);
                //Start any one of the transaction

                #region Part
                //Approve all the parts
                if (oDsPartDetails != null && oDsPartDetails.Tables.Count > 0
                    && oDsPartDetails.Tables[0].Rows.Count > 0)
                {
                    PartTools oPart = new PartTools(ref oTools);
                    System.Data.DataSet oOutPutdata = new System.Data.DataSet();
                    WBizLogics.CEnum.ReturnCodes iOperationStatus = WBizLogics.CEnum.ReturnCodes.Success;
                    // false marks these rows as plain parts; the BOM section below makes the same
                    // call with true.
                    iOperationStatus = oPart.ApproveAndReleasePart(oDsPartDetails, false, ref oOutPutdata, ref rsErr);
                    if (iOperationStatus != WBizLogics.CEnum.ReturnCodes.Success)
                    {
                        throw new Exception(rsErr);
                    }
                }
                #endregion

                #region Part BOM
                //Approve all th parts and boms in BOM.
                if (oTaskPartsDocs != null && oTaskPartsDocs.Tables.Count > 0
                    && oTaskPartsDocs.Tables[0].Rows.Count > 0 && oTaskPartsDocs.Tables[0].Columns.Contains("PART_ID"))
                {
                    PartTools oPart = new PartTools(ref oTools);
                    System.Data.DataSet oOutPutdata = new System.Data.DataSet();
                    WBizLogics.CEnum.ReturnCodes iOperationStatus = WBizLogics.CEnum.ReturnCodes.Success;
                    // Runs only when the BOM part set has a PART_ID column, so a BOM lookup that
                    // returned no part rows does not reach ApproveAndReleasePart.
                    iOperationStatus = oPart.ApproveAndReleasePart(oTaskPartsDocs, true, ref oOutPutdata, ref rsErr);
                    if (iOperationStatus != WBizLogics.CEnum.ReturnCodes.Success)
                    {
                        throw new Exception(rsErr);
                    }
                }
                #endregion

                #region BOM
                //Approve the BOM. There is no need to approve the BOM related part as we are
                //releasing the part of the BOM already.
                if (oDsBOMDetails != null && oDsBOMDetails.Tables.Count > 0
                    && oDsBOMDetails.Tables[0].Rows.Count > 0)
                {
                    // The BOMs themselves are released after their parts, inside the same
                    // transaction.
                    iRet = CompleteAndReleaseBOM(oDsBOMDetails, ref rsErr);
                    if (iRet != 1)
                    {
                        throw new Exception(rsErr);
                    }
                }
                #endregion

                #region Document

                // Documents are approved only for the Normal purpose; for other purposes, parts
                // and BOMs are still released, but documents keep their state.
                if (iReviseReleasePurpose == Shared.Enumerators.Document.TaskOperationPurpose.Normal)
                {
                    if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0
                    && oDsDocDetails.Tables[0].Rows.Count > 0)
                    {
                        iApprovalCount = oDsDocDetails.Tables[0].Rows.Count;
                        DocumentTools oDocTool = new DocumentTools(ref oTools);
                        iRet = oDocTool.Approve(ref oDsDocDetails, ref rsErr);
                        if (iRet != 1)
                        {
                            throw new Exception(oTools.GetMessage("Failed to approve documents within the task.\r\n" + rsErr, 2000006, true));
                        }
                    }
                }
                #endregion

                //If all the approval completed without any error go for revision
                iRevDocCount = 1;
                
                // Commits only when the begin call returned exactly 1. The PDF requests are sent
                // after the commit, so they are outside the transaction, and their results do not
                // change the return value.
                if ((iBeginCount == 1) && (iRevDocCount == 1))
                {
                    iRet = oTools.DBTransaction("C", ref rsErr);
                    if (iRet != 1) throw new Exception(rsErr);
                    if (oNucDocument == null)
                        oNucDocument = new Nucleus_GateWay.cDocument(ref oTools);
                    //New -Making PDF Request
                    if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0
                    && oDsDocDetails.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < oDsDocDetails.Tables[0].Rows.Count; i++)
                        {
                            // Each request uses the row's FILE_ID and IDOC_ID, which must be
                            // numeric; a bad value throws in Convert.ToInt32 and goes to the catch
                            // block.
                            oNucDocument.CreatePDFRequest(
                                Convert.ToInt32(oDsDocDetails.Tables[0].Rows[i]["FILE_ID"].ToString()),
                                Convert.ToInt32(oDsDocDetails.Tables[0].Rows[i]["IDOC_ID"].ToString()),
                                0, 4, (int)Shared.NucleusEnumerators.PriorityLevelType.Medium, ref rsErr);
                        }
                    }
                }
                else if ((iBeginCount == 1) && (iRevDocCount != 1))
                {
                    iRet = oTools.DBTransaction("R", ref rsErr);
                    if (iRet != 1) throw new Exception(rsErr);
                }
                return 1;
            }
            catch (Exception ex)
            {
                // The rollback runs before rsErr is set to the exception message, so the caller
                // sees the original error and not any text the rollback wrote into rsErr.
                if (iBeginCount == 1)
                    oTools.DBTransaction("R", ref rsErr);
                rsErr = ex.Message;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

               
        #endregion
    }
}

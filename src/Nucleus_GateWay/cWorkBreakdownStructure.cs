/*
 * Carries out task operations directly on the database through the shared oTools handle.
 * GetSchema* methods build the input DataSets, and the matching operation walks their INPUT_MAIN
 * rows. Most operations run each row's work inside InputSchema.Run, which returns whether it
 * succeeded; on failure they read the message from the row's _NUCLEUS_ERROR_MESSAGE_ column and
 * keep the first one for rsErr. ManageTask dispatches to the private helpers (CreateTask,
 * ModifyTask, LinkRelatedItems, SetCustomProperties, AttachCorrespondence). Calls that change
 * progress or closing finish with the database function UPDATE_PARENT_TASK_DETAILS.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Shared;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The gateway's task (ALRARO) calls, done on the database: creating and changing tasks and their links to
    /// documents and other objects (ALRARO_DETAILS, ALRARO_OBJECTS), revising, completing, scheduling and starting
    /// them, and their progress. Each call takes the input tables its GetSchema* call gives and marks every
    /// process (INPUT_MAIN row) done or failed.
    /// </summary>
    public partial class cWorkBreakdownStructure
    {
        /// <summary>
        /// Set once by the constructor. Every query, statement, login name and error log in this
        /// class goes through it.
        /// </summary>
        private Tools oTools;

        // Task states (ALRARO_DETAILS.STATUS).
        private const int TASK_CREATED = 0;
        /// <summary>
        /// Status values written here: CreateTask sets 0, TaskScheduleAndStartWorkflow moves 0 to 1
        /// and then to 2, and CompleteTask sets 4.
        /// </summary>
        private const int TASK_SCHEDULED = 1;
        private const int TASK_SENT = 2;
        private const int TASK_CLOSED = 4;

        // Columns a task's details may set, with their types.
        private static readonly string[] saTaskColumns =
        {
            "TASK_NAME", "TASK_CODE", "GENO_KEY:int", "DOC_GENO_KEY:int", "PARENT_ID:int", "PRIORITY:int", "IS_DOCUMENTTASK:int",
            "IS_MILESTONE:int", "IS_CUST_SCH:int", "IS_SUMMARY:int", "CUST_WEIGHTAGE:decimal", "BUDGETED_DURATION:decimal",
            "WF_TEAM_ID:int", "DOC_NO", "SHEET_NO", "CLIENT_DOC_NO", "VENDOR_DOC_NO", "APR_REQ_CODE", "DOC_ORGIN_CODE:int",
            "ORGIN_NAME_CODE", "REMARKS"
        };

        /// <summary>
        /// Keeps the caller's Tools object. The field holds that object, so a later reassignment of
        /// the caller's variable does not reach this instance.
        /// </summary>
        public cWorkBreakdownStructure(ref Tools roTools)
        {
            oTools = roTools;
        }

        #region Tasks and their links

        /// <summary>
        /// The input of ManageTask: INPUT_MAIN (one task per row: TASK_ID, or for CREATE its ALRARO_ID and details),
        /// INPUT_TASK_DETAILS (the details a Modify sets, in the order of the INPUT_MAIN rows where PROCESS_ID is not
        /// given), INPUT_TASK_RELATED_ITEMS_CREATE (objects to link), TASK_CUSTOM_PROPERTY (custom characteristics of
        /// a new task), ATTACH_CORRESPONDENCE and DETACH_CORRESPONDENCE (Manage).
        /// </summary>
        public ReturnCode_Nucleus GetSchema_Task(Shared.NucleusEnumerators.Task.Operations eOperation, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                roDs = new DataSet();
                // INPUT_MAIN carries every task column as well, because CREATE reads the new
                // task's details from the main row rather than from INPUT_TASK_DETAILS.
                List<string> lsMain = new List<string> { "TASK_ID:int", "ALRARO_ID:int", "TASK_REVNO:int" };
                lsMain.AddRange(saTaskColumns);
                InputSchema.Add(roDs, "INPUT_MAIN", lsMain.ToArray());
                DataTable oDt = InputSchema.Add(roDs, "INPUT_TASK_DETAILS", saTaskColumns);
                // InputSchema.Add must have added PROCESS_ID, because this line uses it without
                // listing it. Detail rows added without a PROCESS_ID are numbered 1, 2, 3, and so
                // on.
                oDt.Columns["PROCESS_ID"].AutoIncrement = true;
                oDt.Columns["PROCESS_ID"].AutoIncrementSeed = 1;
                InputSchema.Add(roDs, "INPUT_TASK_RELATED_ITEMS_CREATE", "OBJECT_ID:int", "OBJECT_TYPE:int", "LINK_TYPE:int", "WEIGHTAGE:decimal");
                InputSchema.Add(roDs, "TASK_CUSTOM_PROPERTY", "OBJECT_ID:int", "OBJECT_TYPE:int", "CHAR_FIELD", "CHAR_VALUE");
                InputSchema.Add(roDs, "ATTACH_CORRESPONDENCE", "CORR_ID:int", "GROUP_CAPTION");
                InputSchema.Add(roDs, "DETACH_CORRESPONDENCE", "CORR_ID:int", "GROUP_CAPTION");
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                // roDs may already hold a partly built DataSet when this is reached.
                rsErr = ex.Message;
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// CREATE makes the tasks (with the TASK_ID given, else a new one, which goes back into INPUT_MAIN), linking
        /// their related items; CREATE_DOCUMENT_CONNECTION and ManageDefinition link related items to tasks; Modify
        /// sets the task details and links related items; Manage attaches and detaches correspondence. Success where
        /// every process was done, else Failure with the first error.
        /// </summary>
        public ReturnCode_Nucleus ManageTask(Shared.NucleusEnumerators.Task.Operations eOperation, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                // Copied to a local because a lambda cannot capture a ref parameter, and the Run
                // lambdas below need the DataSet.
                DataSet oDs = roDs;
                DataTable oDtMain = oDs.Tables["INPUT_MAIN"];
                // A snapshot of every detail row, kept for the positional fallback used by Modify.
                DataRow[] aoDetails = oDs.Tables.Contains("INPUT_TASK_DETAILS") ? oDs.Tables["INPUT_TASK_DETAILS"].Select() : new DataRow[0];
                string sFirstErr = null;
                // Counts INPUT_MAIN rows, so the nth main row can take the nth detail row.
                int iRow = 0;
                foreach (DataRow oMain in oDtMain.Rows)
                {
                    DataRow oDetails = null;
                    if (eOperation == Shared.NucleusEnumerators.Task.Operations.Modify)
                    {
                        DataRow[] ao = InputSchema.Of(oDs, "INPUT_TASK_DETAILS", oMain["PROCESS_ID"]);
                        // A detail row with the same PROCESS_ID wins. Otherwise position decides:
                        // with main rows 5 and 6 and no detail row carrying those ids, row 5 takes
                        // detail row 0 and row 6 takes detail row 1. A main row past the end of
                        // the details gets null.
                        oDetails = ao.Length > 0 ? ao[0] : (iRow < aoDetails.Length ? aoDetails[iRow] : null);
                    }
                    // Advanced for every row and every operation, failed ones included, so the
                    // position stays aligned with the main rows.
                    iRow++;
                    bool bDone = InputSchema.Run(oTools, oMain, () =>
                    {
                        int iTaskId;
                        switch (eOperation)
                        {
                            case Shared.NucleusEnumerators.Task.Operations.CREATE:
                                // CreateTask either uses the given TASK_ID or draws a new one.
                                iTaskId = CreateTask(oMain);
                                // The id is written back into INPUT_MAIN, which is how the caller
                                // learns the new task's id.
                                oMain["TASK_ID"] = iTaskId;
                                // This must follow the insert, because SetCustomProperties joins
                                // on the task's ALRARO_DETAILS row to find its revision.
                                SetCustomProperties(iTaskId, InputSchema.Of(oDs, "TASK_CUSTOM_PROPERTY", oMain["PROCESS_ID"]));
                                break;
                            case Shared.NucleusEnumerators.Task.Operations.Modify:
                                iTaskId = ExistingTask(oMain);
                                // A Modify without a detail row only checks the task and links its
                                // related items.
                                if (oDetails != null) ModifyTask(iTaskId, oDetails);
                                break;
                            case Shared.NucleusEnumerators.Task.Operations.Manage:
                                iTaskId = ExistingTask(oMain);
                                // Each attach row of this process is filed under the task through
                                // AttachCorrespondence.
                                foreach (DataRow o in InputSchema.Of(oDs, "ATTACH_CORRESPONDENCE", oMain["PROCESS_ID"]))
                                    AttachCorrespondence(iTaskId, oTools.ConvertToInt(o["CORR_ID"]), Convert.ToString(o["GROUP_CAPTION"]));
                                // A detach removes every row of that correspondence filed under
                                // the task (OBJECT_TYPE 1), its mails included.
                                foreach (DataRow o in InputSchema.Of(oDs, "DETACH_CORRESPONDENCE", oMain["PROCESS_ID"]))
                                    oTools.Execute("DELETE FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0 AND OBJECT_TYPE = 1 AND OBJECT_ID = @p1",
                                        oTools.ConvertToInt(o["CORR_ID"]), iTaskId);
                                break;
                            case Shared.NucleusEnumerators.Task.Operations.CREATE_DOCUMENT_CONNECTION:
                            case Shared.NucleusEnumerators.Task.Operations.ManageDefinition:
                                // These operations only check that the task exists; the linking
                                // below does their work.
                                iTaskId = ExistingTask(oMain);
                                break;
                            // Thrown inside Run, so an unknown operation marks each row as failed
                            // instead of ending the call.
                            default:
                                throw new Exception("'" + eOperation + "' is not an operation on tasks.");
                        }
                        // One task takes every item (frmAddEmailAttachments numbers a mail's attachments 1..n under it).
                        LinkRelatedItems(iTaskId, oDtMain.Rows.Count == 1 && oDs.Tables.Contains("INPUT_TASK_RELATED_ITEMS_CREATE")
                            ? oDs.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Select() : InputSchema.Of(oDs, "INPUT_TASK_RELATED_ITEMS_CREATE", oMain["PROCESS_ID"]));
                    });
                    // Only the first failure is reported. The other rows keep their own messages
                    // in _NUCLEUS_ERROR_MESSAGE_.
                    if (!bDone && sFirstErr == null) sFirstErr = Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]);
                }
                // Marks INPUT_MAIN unchanged, TASK_ID writes from CREATE included, so the caller
                // gets rows with RowState Unchanged.
                oDtMain.AcceptChanges();
                if (sFirstErr == null) return ReturnCode_Nucleus.Success;
                rsErr = sFirstErr;
                return ReturnCode_Nucleus.Failure;
            }
            catch (Exception ex)
            {
                // Reached only by errors outside the per-row Run calls, for example a DataSet
                // without INPUT_MAIN, which fails at the foreach.
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ManageTask", "cWorkBreakdownStructure", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>The TASK_ID of the row, which must be a task.</summary>
        private int ExistingTask(DataRow oMain)
        {
            int iTaskId = InputSchema.Int(oTools, oMain, "TASK_ID");
            // Throwing here lets Run record a missing task as this row's failure.
            if (oTools.Query("SELECT 1 FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId).Rows.Count == 0)
                throw new Exception("The task " + iTaskId + " does not exist.");
            return iTaskId;
        }

        private int CreateTask(DataRow oMain)
        {
            // A task needs an existing schedule header.
            int iAlraroId = InputSchema.Int(oTools, oMain, "ALRARO_ID");
            if (oTools.Query("SELECT 1 FROM ALRARO_HEADER WHERE ALRARO_ID = @p0", iAlraroId).Rows.Count == 0)
                throw new Exception("The schedule (ALRARO) " + iAlraroId + " does not exist.");
            // Only a name of DBNull is rejected here.
            if (InputSchema.Value(oMain, "TASK_NAME") == DBNull.Value)
                throw new Exception("The task name is required.");
            // A positive TASK_ID is used as given but must not be taken yet. Zero or less means a
            // new id is drawn from NextTaskId.
            int iTaskId = InputSchema.Int(oTools, oMain, "TASK_ID");
            if (iTaskId > 0 && oTools.Query("SELECT 1 FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId).Rows.Count > 0)
                throw new Exception("The task " + iTaskId + " already exists.");
            if (iTaskId <= 0) iTaskId = NextTaskId();
            int iParentId = InputSchema.Int(oTools, oMain, "PARENT_ID");
            // The new task sits one level below its parent: a parent at TASK_LEVEL 2 gives 3, a
            // parent with no level gives 1. When no task has PARENT_ID's id, the query is empty
            // and the level becomes 0 (next line).
            DataTable oDtParent = oTools.Query("SELECT COALESCE(TASK_LEVEL, 0) + 1 FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iParentId);

            // Fixed columns always written, in the same order as loValues.
            List<string> lsColumns = new List<string> { "TASK_ID", "ALRARO_ID", "TASK_REVNO", "STATUS", "TASK_LEVEL", "CREATED_BY", "CREATED_ON", "LAST_EDITED_BY", "LAST_EDITED_ON" };
            List<object> loValues = new List<object> { iTaskId, iAlraroId, InputSchema.Int(oTools, oMain, "TASK_REVNO"), TASK_CREATED,
                oDtParent.Rows.Count > 0 ? oTools.ConvertToInt(oDtParent.Rows[0][0]) : 0, oTools.LoginName, DateTime.Now, oTools.LoginName, DateTime.Now };
            // Appends only the task columns the row gives. Columns that are DBNull are left out,
            // so the table's defaults apply to them.
            foreach (string sColumn in saTaskColumns)
            {
                string sName = sColumn.Split(':')[0];
                object o = InputSchema.Value(oMain, sName);
                if (o == DBNull.Value) continue;
                lsColumns.Add(sName);
                loValues.Add(o);
            }
            // Parameters are numbered in the order of the values. Nine fixed values plus TASK_NAME
            // and REMARKS give @p0 to @p10. Column names come only from saTaskColumns, never from
            // the input.
            List<string> lsParams = new List<string>();
            for (int i = 0; i < loValues.Count; i++) lsParams.Add("@p" + i);
            oTools.Execute("INSERT INTO ALRARO_DETAILS (" + string.Join(", ", lsColumns) + ") VALUES (" + string.Join(", ", lsParams) + ")", loValues.ToArray());
            return iTaskId;
        }

        /// <summary>The next task id from ALRARO_COUNTERS (as Get_NextALRAROObject_ID hands them out), skipping ids in use.</summary>
        private int NextTaskId()
        {
            // Repeats until the id produced is not yet a task. Each pass advances the counter
            // again.
            while (true)
            {
                // RETURNING NEXT_ALRARO_ID - 1 gives the value before the increment. A counter of
                // 57 becomes 58 and returns 57; an empty counter is treated as 1, stored as 2, and
                // returns 1.
                DataTable oDt = oTools.Query("UPDATE ALRARO_COUNTERS SET NEXT_ALRARO_ID = COALESCE(NEXT_ALRARO_ID, 1) + 1 RETURNING NEXT_ALRARO_ID - 1");
                // With no ALRARO_COUNTERS row the UPDATE touches nothing and returns no row.
                if (oDt.Rows.Count == 0) throw new Exception("Control data is missing for creating a task id.");
                // The counter value goes through oTools.GenerateUniqueID before use, so the id
                // checked below is that method's result.
                int iTaskId = oTools.GenerateUniqueID(oTools.ConvertToInt(oDt.Rows[0][0]));
                if (oTools.Query("SELECT 1 FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId).Rows.Count == 0) return iTaskId;
            }
        }

        private void ModifyTask(int iTaskId, DataRow oDetails)
        {
            List<string> lsSet = new List<string>();
            // @p0 to @p2 are fixed as task id, editor and time, so the first detail column becomes
            // @p3.
            List<object> loValues = new List<object> { iTaskId, oTools.LoginName, DateTime.Now };
            foreach (string sColumn in saTaskColumns)
            {
                string sName = sColumn.Split(':')[0];
                // Columns that are absent or DBNull stay as they are in the database.
                if (!oDetails.Table.Columns.Contains(sName) || oDetails[sName] == DBNull.Value) continue;
                // Unlike CreateTask, a name that is blank after trimming is rejected too.
                if (sName == "TASK_NAME" && oDetails[sName].ToString().Trim().Length == 0)
                    throw new Exception("The task name is required.");
                // With TASK_NAME and PRIORITY given, the statement becomes "SET TASK_NAME = @p3,
                // PRIORITY = @p4, LAST_EDITED_BY = @p1, LAST_EDITED_ON = @p2".
                lsSet.Add(sName + " = @p" + loValues.Count);
                loValues.Add(oDetails[sName]);
            }
            lsSet.Add("LAST_EDITED_BY = @p1");
            lsSet.Add("LAST_EDITED_ON = @p2");
            // Even a detail row with nothing to set still updates the editor and edit time.
            oTools.Execute("UPDATE ALRARO_DETAILS SET " + string.Join(", ", lsSet) + " WHERE TASK_ID = @p0", loValues.ToArray());
        }

        /// <summary>Links each object to the task at its current revision, where the same link is not there yet.</summary>
        private void LinkRelatedItems(int iTaskId, DataRow[] aoItems)
        {
            foreach (DataRow oItem in aoItems)
            {
                int iObjectId = InputSchema.Int(oTools, oItem, "OBJECT_ID");
                // An object id of zero or less fails the whole process, and the items before it in
                // the loop have already been linked.
                if (iObjectId <= 0) throw new Exception("The object to link to the task " + iTaskId + " is not given.");
                int iObjectType = InputSchema.Int(oTools, oItem, "OBJECT_TYPE"), iLinkType = InputSchema.Int(oTools, oItem, "LINK_TYPE");
                object oWeightage = InputSchema.Value(oItem, "WEIGHTAGE");
                // INSERT ... SELECT from ALRARO_DETAILS takes the task's current TASK_REVNO and
                // inserts nothing when the task row is missing. NOT EXISTS skips an object already
                // linked with the same type and link type at any revision. A missing weightage is
                // stored as 1.
                oTools.Execute("INSERT INTO ALRARO_OBJECTS (TASK_ID, TASK_REV_NO, OBJECT_ID, OBJECT_TYPE, LINK_TYPE, WEIGHTAGE, LAST_EDITED_BY, LAST_EDITED_ON) "
                    + "SELECT TASK_ID, TASK_REVNO, @p1, @p2, @p3, @p4, @p5, @p6 FROM ALRARO_DETAILS D WHERE TASK_ID = @p0 AND NOT EXISTS "
                    + "(SELECT 1 FROM ALRARO_OBJECTS O WHERE O.TASK_ID = D.TASK_ID AND O.OBJECT_ID = @p1 AND O.OBJECT_TYPE = @p2 AND O.LINK_TYPE = @p3)",
                    iTaskId, iObjectId, iObjectType, iLinkType, oWeightage == DBNull.Value ? (object)1m : oWeightage, oTools.LoginName, DateTime.Now);
            }
        }

        /// <summary>Writes the custom characteristics (CHAR_FIELD = CHAR_VALUE) of a task at its revision.</summary>
        private void SetCustomProperties(int iTaskId, DataRow[] aoProperties)
        {
            foreach (DataRow oProperty in aoProperties)
            {
                string sField = Convert.ToString(oProperty["CHAR_FIELD"]);
                // The field is spliced into the UPDATE below as a column name, so it must look
                // like an identifier: "CHAR_01" passes, "A B" throws.
                if (!System.Text.RegularExpressions.Regex.IsMatch(sField, "^[A-Za-z_][A-Za-z0-9_]*$"))
                    throw new Exception("'" + sField + "' is not a characteristic field.");
                // Ensures the task's CUSTOM_TASK_CHAR_DETAILS row for its current revision exists
                // before the UPDATE, which changes only existing rows.
                if (oTools.Query("SELECT 1 FROM CUSTOM_TASK_CHAR_DETAILS C INNER JOIN ALRARO_DETAILS D ON C.OBJECT_ID = D.TASK_ID AND C.OBJECT_REV_NO = D.TASK_REVNO "
                    + "WHERE C.OBJECT_TYPE = 1 AND D.TASK_ID = @p0", iTaskId).Rows.Count == 0)
                    oTools.Execute("INSERT INTO CUSTOM_TASK_CHAR_DETAILS (OBJECT_TYPE, OBJECT_ID, OBJECT_REV_NO) SELECT 1, TASK_ID, TASK_REVNO FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId);
                // The value is always written as a string, whatever the column's type.
                oTools.Execute("UPDATE CUSTOM_TASK_CHAR_DETAILS C SET " + sField + " = @p1 FROM ALRARO_DETAILS D WHERE C.OBJECT_TYPE = 1 AND C.OBJECT_ID = D.TASK_ID "
                    + "AND C.OBJECT_REV_NO = D.TASK_REVNO AND D.TASK_ID = @p0", iTaskId, Convert.ToString(oProperty["CHAR_VALUE"]));
            }
        }

        /// <summary>Files the mails of a correspondence under the task too (or the correspondence alone where it has no mails yet).</summary>
        private void AttachCorrespondence(int iTaskId, int iCorrId, string sGroupCaption)
        {
            // A correspondence id of zero or less fails the process.
            if (iCorrId <= 0) throw new Exception("The correspondence to attach to the task " + iTaskId + " is not given.");
            // A correspondence already filed under this task is left alone, so attaching twice
            // adds nothing.
            if (oTools.Query("SELECT 1 FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0 AND OBJECT_TYPE = 1 AND OBJECT_ID = @p1", iCorrId, iTaskId).Rows.Count > 0)
                return;
            // Copies each distinct mail row of the correspondence, whatever object it was filed
            // under, onto the task with the given caption.
            int iRows = oTools.Execute("INSERT INTO DOC_CORRESPONDENCE_DET (CORR_ID, MAIL_ID, PARENT_MAIL_ID, GROUP_MAIL_ID, GROUP_CORR_ID, GROUP_CAPTION, OBJECT_TYPE, OBJECT_ID, REPLIED_BY) "
                + "SELECT DISTINCT CORR_ID, MAIL_ID, PARENT_MAIL_ID, GROUP_MAIL_ID, GROUP_CORR_ID, @p2, 1, @p1, REPLIED_BY FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0",
                iCorrId, iTaskId, sGroupCaption ?? string.Empty);
            // When nothing was copied, the correspondence has no rows yet, so a bare row files it
            // under the task with the current user.
            if (iRows == 0)
                oTools.Execute("INSERT INTO DOC_CORRESPONDENCE_DET (CORR_ID, GROUP_CAPTION, OBJECT_TYPE, OBJECT_ID, REPLIED_BY) VALUES (@p0, @p2, 1, @p1, @p3)",
                    iCorrId, iTaskId, sGroupCaption ?? string.Empty, oTools.LoginName);
        }

        #endregion

        #region Completing a task

        /// <summary>The input of CompleteTask: INPUT_MAIN (TASK_ID, REMARKS, NEED_RELEASED_OBJECT).</summary>
        public ReturnCode_Nucleus GetSchemaCompleteTask(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            InputSchema.Add(roDs, "INPUT_MAIN", "TASK_ID:int", "REMARKS", "NEED_RELEASED_OBJECT:int");
            return ReturnCode_Nucleus.Success;
        }

        /// <summary>
        /// Closes each task: status closed, finished now at 100 %, closed (and, with NEED_RELEASED_OBJECT 1, released)
        /// by the user, with the remarks given; the summary tasks above follow. A closed task cannot close again.
        /// </summary>
        public ReturnCode_Nucleus CompleteTask(ref DataSet roDs, ref string rsErr)
        {
            string sFirstErr = null;
            foreach (DataRow oMain in roDs.Tables["INPUT_MAIN"].Rows)
            {
                bool bDone = InputSchema.Run(oTools, oMain, () =>
                {
                    int iTaskId = InputSchema.Int(oTools, oMain, "TASK_ID");
                    // Status and revision are read before the update. The log line below records
                    // this revision.
                    DataTable oDt = oTools.Query("SELECT STATUS, TASK_REVNO FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId);
                    if (oDt.Rows.Count == 0) throw new Exception("The task " + iTaskId + " does not exist.");
                    // Closing is one-way: a closed task fails instead of getting new dates.
                    if (oTools.ConvertToInt(oDt.Rows[0]["STATUS"]) == TASK_CLOSED) throw new Exception("The task " + iTaskId + " is already closed.");
                    bool bReleased = InputSchema.Int(oTools, oMain, "NEED_RELEASED_OBJECT") == 1;
                    // One timestamp (@p2) serves as finish, closed and edit time, and as start
                    // time only where the task had none. Null remarks keep the old REMARKS. The
                    // released columns change only when NEED_RELEASED_OBJECT is 1.
                    oTools.Execute("UPDATE ALRARO_DETAILS SET STATUS = @p1, ACT_START_DATE = COALESCE(ACT_START_DATE, @p2), ACT_FINISH_DATE = @p2, "
                        + "PERCENT_COMPLETED = 100, WORK_PERCENT = 100, CLOSED_BY = @p3, CLOSED_ON = @p2, REMARKS = COALESCE(@p4, REMARKS), "
                        + "RELEASED_BY = CASE WHEN @p5 THEN @p3 ELSE RELEASED_BY END, RELEASED_ON = CASE WHEN @p5 THEN @p2 ELSE RELEASED_ON END, "
                        + "LAST_EDITED_BY = @p3, LAST_EDITED_ON = @p2 WHERE TASK_ID = @p0",
                        iTaskId, TASK_CLOSED, DateTime.Now, oTools.LoginName, InputSchema.Value(oMain, "REMARKS"), bReleased);
                    // Operation type 20 with the text 'Task Closed' is written for the task
                    // (object type 1).
                    oTools.Execute("INSERT INTO ALRARO_OPERATION_LOG (OPERATION_TYPE, OBJECT_TYPE, OBJECT_ID, LOGIN_NAME, LOG_TIME, DESCRIPTION, REVISION_NO) "
                        + "VALUES (20, 1, @p0, @p1, @p2, 'Task Closed', @p3)", iTaskId, oTools.LoginName, DateTime.Now, oTools.ConvertToInt(oDt.Rows[0]["TASK_REVNO"]));
                    // The database function passes the change on to the summary tasks above, as
                    // the summary says.
                    oTools.Query("SELECT UPDATE_PARENT_TASK_DETAILS(0, @p0)", iTaskId);
                });
                if (!bDone && sFirstErr == null) sFirstErr = Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]);
            }
            if (sFirstErr == null) return ReturnCode_Nucleus.Success;
            rsErr = sFirstErr;
            return ReturnCode_Nucleus.Failure;
        }

        #endregion

        #region Progress

        /// <summary>The input of ProcessTaskRule: INPUT_MAIN (TASK_ID).</summary>
        public ReturnCode_Nucleus GetSchemaProcessTaskRule(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            InputSchema.Add(roDs, "INPUT_MAIN", "TASK_ID:int");
            return ReturnCode_Nucleus.OK;
        }

        /// <summary>
        /// Takes each task's progress from its progress rules (ALRARO_TASK_RULES of its revision): a rule is met when
        /// the stage it names is closed in the task's workflow and every linked document carries the approval status
        /// it names (a rule naming neither is not met). The task completes the highest percentage of the rules met;
        /// those rules and their stage details get their finish date, and the summary tasks above follow. NoData
        /// where no task has rules, OK otherwise, Failure with the first error.
        /// </summary>
        public ReturnCode_Nucleus ProcessTaskRule(ref DataSet roDs, ref string rsErr)
        {
            string sFirstErr = null;
            bool bAnyRules = false;
            foreach (DataRow oMain in roDs.Tables["INPUT_MAIN"].Rows)
            {
                bool bDone = InputSchema.Run(oTools, oMain, () =>
                {
                    int iTaskId = InputSchema.Int(oTools, oMain, "TASK_ID");
                    // MET is computed in SQL. A rule needs a stage name or an approval code. A
                    // stage is met when a TSK workflow run of the task has that stage at status 1.
                    // An approval code is met when at least one document (type 0, link type 0) is
                    // linked and none of those documents has another code; a document with no code
                    // counts as ''.
                    DataTable oDtRules = oTools.Query("SELECT R.RULE_ID, R.RULE_SET_ID, R.COMPLETION_PERCENTAGE, "
                        + "(COALESCE(R.STAGE_NAME, '') <> '' OR COALESCE(R.APP_STAT_CODE, '') <> '') "
                        + "AND (COALESCE(R.STAGE_NAME, '') = '' OR EXISTS (SELECT 1 FROM WF_RUN WR INNER JOIN WF_RUN_STAGE_STATUS S ON S.RUN_ID = WR.RUN_ID "
                        + "  INNER JOIN WF_TEAM_STAGE_DET T ON T.WF_TEAM_ID = WR.WF_TEAM_ID AND T.STAGE_ID = S.STAGE_ID "
                        + "  WHERE WR.OBJECT_TYPE = 'TSK' AND WR.OBJECT_ID = D.TASK_ID AND S.STATUS = 1 AND T.STAGE_NAME = R.STAGE_NAME)) "
                        + "AND (COALESCE(R.APP_STAT_CODE, '') = '' OR (EXISTS (SELECT 1 FROM ALRARO_OBJECTS O WHERE O.TASK_ID = D.TASK_ID AND O.OBJECT_TYPE = 0 AND O.LINK_TYPE = 0) "
                        + "  AND NOT EXISTS (SELECT 1 FROM ALRARO_OBJECTS O INNER JOIN DOC_INFO DI ON DI.IDOC_ID = O.OBJECT_ID WHERE O.TASK_ID = D.TASK_ID "
                        + "  AND O.OBJECT_TYPE = 0 AND O.LINK_TYPE = 0 AND COALESCE(DI.APP_STAT_CODE, '') <> R.APP_STAT_CODE))) AS MET "
                        + "FROM ALRARO_DETAILS D INNER JOIN ALRARO_TASK_RULES R ON R.TASK_ID = D.TASK_ID AND R.TASK_REV_NO = D.TASK_REVNO WHERE D.TASK_ID = @p0", iTaskId);
                    // A task without rules for its current revision is left untouched but still
                    // counts as done.
                    if (oDtRules.Rows.Count == 0) return;
                    bAnyRules = true;
                    // Starts at 0, so a task whose rules are all unmet has PERCENT_COMPLETED reset
                    // to 0.
                    decimal dPercent = 0;
                    foreach (DataRow oRule in oDtRules.Rows)
                    {
                        if (!(bool)oRule["MET"]) continue;
                        // The highest percentage of the met rules wins: with rules of 30 and 60
                        // met and 100 not met, the task gets 60.
                        if (oRule["COMPLETION_PERCENTAGE"] != DBNull.Value) dPercent = Math.Max(dPercent, Convert.ToDecimal(oRule["COMPLETION_PERCENTAGE"]));
                        // COALESCE keeps the first finish date, so running this again does not
                        // move it.
                        oTools.Execute("UPDATE ALRARO_TASK_RULES SET ACT_FINISH_DATE = COALESCE(ACT_FINISH_DATE, @p2) WHERE TASK_ID = @p0 AND RULE_ID = @p1 "
                            + "AND TASK_REV_NO = (SELECT TASK_REVNO FROM ALRARO_DETAILS WHERE TASK_ID = @p0)", iTaskId, oRule["RULE_ID"], DateTime.Now);
                        // The stage details of the rule get the rule's own percentage, not the
                        // task's highest one.
                        oTools.Execute("UPDATE ALRARO_WFSTAGEDETAILS SET COMP_DATE = COALESCE(COMP_DATE, @p2), COMPLETION_PERCENTAGE = @p3 WHERE TASK_ID = @p0 AND RULE_ID = @p1 "
                            + "AND TASK_REVNO = (SELECT TASK_REVNO FROM ALRARO_DETAILS WHERE TASK_ID = @p0)", iTaskId, oRule["RULE_ID"], DateTime.Now, oRule["COMPLETION_PERCENTAGE"]);
                    }
                    oTools.Execute("UPDATE ALRARO_DETAILS SET PERCENT_COMPLETED = @p1 WHERE TASK_ID = @p0", iTaskId, dPercent);
                    oTools.Query("SELECT UPDATE_PARENT_TASK_DETAILS(0, @p0)", iTaskId);
                });
                if (!bDone && sFirstErr == null) sFirstErr = Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]);
            }
            if (sFirstErr != null)
            {
                rsErr = sFirstErr;
                return ReturnCode_Nucleus.Failure;
            }
            // NoData means no row had rules, which includes an empty INPUT_MAIN.
            return bAnyRules ? ReturnCode_Nucleus.OK : ReturnCode_Nucleus.NoData;
        }

        /// <summary>
        /// After a task's links or revision changed: the task's progress is again its linked objects' progress
        /// (their average weighted by WEIGHTAGE, where it has links), and the summary tasks above follow.
        /// </summary>
        public ReturnCode_Nucleus UpdateRelatedTaskDetails(int iTaskId, Nucleus_Objects eObject, ref string rsErr)
        {
            try
            {
                // Only link type 0 counts. Null progress counts as 0, and a weightage of 0 or null
                // counts as 1. Progress of 50 at weight 2 and 100 at weight 0 gives (100 + 100) /
                // 3 = 66.67. Without links, HAVING leaves the subquery empty and the task is not
                // updated.
                oTools.Execute("UPDATE ALRARO_DETAILS D SET PERCENT_COMPLETED = L.PCT FROM (SELECT round(sum(COALESCE(PERCENTAGE_PROGRESS, 0) * COALESCE(NULLIF(WEIGHTAGE, 0), 1)) "
                    + "/ sum(COALESCE(NULLIF(WEIGHTAGE, 0), 1)), 2) AS PCT FROM ALRARO_OBJECTS WHERE TASK_ID = @p0 AND LINK_TYPE = 0 HAVING count(*) > 0) L WHERE D.TASK_ID = @p0", iTaskId);
                // Run even when the task's own progress did not change.
                oTools.Query("SELECT UPDATE_PARENT_TASK_DETAILS(0, @p0)", iTaskId);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "UpdateRelatedTaskDetails", "cWorkBreakdownStructure", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }

        #endregion

        #region Relations

        /// <summary>
        /// The tasks linked to the task as its predecessors (ALRARO_OBJECTS, OBJECT_TYPE 1) must be closed before it
        /// starts or completes: Success where they are, else Failure with one row (PRE_TASK_ID, WARNING) per open one
        /// in roDs.Tables[0].
        /// </summary>
        public ReturnCode_Nucleus ValidateTaskLinkingConstraints(int iTaskId, Shared.NucleusEnumerators.Task.Start_Complete eStartComplete, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                // Only one of two fixed words is spliced into the SQL text. The task name is
                // quoted inside SQL with doubled quotes.
                string sWhat = eStartComplete == Shared.NucleusEnumerators.Task.Start_Complete.Start ? "started" : "completed";
                // A predecessor is any task linked with OBJECT_TYPE 1 whose status is not closed.
                DataTable oDt = oTools.Query("SELECT P.TASK_ID AS PRE_TASK_ID, 'The task cannot be " + sWhat + " before its predecessor ''' || P.TASK_NAME || ''' is closed.' AS WARNING "
                    + "FROM ALRARO_OBJECTS O INNER JOIN ALRARO_DETAILS P ON P.TASK_ID = O.OBJECT_ID WHERE O.TASK_ID = @p0 AND O.OBJECT_TYPE = 1 AND P.STATUS <> @p1",
                    iTaskId, TASK_CLOSED);
                // The table is returned on success too, empty then.
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                if (oDt.Rows.Count == 0) return ReturnCode_Nucleus.Success;
                // Only the first open predecessor's warning goes into rsErr; the table holds them
                // all.
                rsErr = Convert.ToString(oDt.Rows[0]["WARNING"]);
                return ReturnCode_Nucleus.Failure;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCode_Nucleus.Failure;
            }
        }

        #endregion

        #region Scheduling and starting workflows

        /// <summary>The input of TaskScheduleAndStartWorkflow: INPUT_MAIN (TASK_ID).</summary>
        public ReturnCode_Nucleus GetSchemaTaskScheduleAndStartWorkflow(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            InputSchema.Add(roDs, "INPUT_MAIN", "TASK_ID:int");
            return ReturnCode_Nucleus.Success;
        }

        /// <summary>
        /// Schedules each created task (forecast from today over its budgeted duration, status scheduled) and, with
        /// bStartWorkflow, sends it to its workflow team's first stage (WF_RUN, status sent). The outcome per task is
        /// a row of PROCESS_DETAILS (OBJECT_ID, PROCESS_STATUS 1 done, 2 scheduled but not sent, -1 failed,
        /// NUCLEUS_ERRORS_WARNINGS). Error only where no task could be scheduled.
        /// </summary>
        public ReturnCode_Nucleus TaskScheduleAndStartWorkflow(bool bStartWorkflow, ref DataSet roDs, ref string rsErr)
        {
            DataTable oDtOut = new DataTable("PROCESS_DETAILS");
            oDtOut.Columns.Add("OBJECT_ID", typeof(int));
            oDtOut.Columns.Add("PROCESS_STATUS", typeof(int));
            oDtOut.Columns.Add("NUCLEUS_ERRORS_WARNINGS", typeof(string));
            int iScheduled = 0;
            foreach (DataRow oMain in roDs.Tables["INPUT_MAIN"].Rows)
            {
                // Read before Run so the output row can name the task even when the process fails.
                int iTaskId = InputSchema.Int(oTools, oMain, "TASK_ID");
                string sWarning = string.Empty;
                // 1 unless the workflow cannot be started, which sets 2.
                int iStatus = 1;
                bool bDone = InputSchema.Run(oTools, oMain, () =>
                {
                    DataTable oDt = oTools.Query("SELECT STATUS, WF_TEAM_ID FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId);
                    if (oDt.Rows.Count == 0) throw new Exception("The task " + iTaskId + " does not exist.");
                    int iTaskStatus = oTools.ConvertToInt(oDt.Rows[0]["STATUS"]);
                    // Only created tasks get scheduled. Dates already set are kept. Finish is
                    // today plus the budgeted duration rounded up, or 1 day when none: a duration
                    // of 2.3 gives today + 3.
                    if (iTaskStatus == TASK_CREATED)
                        oTools.Execute("UPDATE ALRARO_DETAILS SET STATUS = @p1, FORECAST_START_DATE = COALESCE(FORECAST_START_DATE, CURRENT_DATE), "
                            + "FORECAST_FINISH_DATE = COALESCE(FORECAST_FINISH_DATE, CURRENT_DATE + COALESCE(CEIL(BUDGETED_DURATION), 1)::int), "
                            + "PLAN_START_DATE = COALESCE(PLAN_START_DATE, CURRENT_DATE), PLAN_FINISH_DATE = COALESCE(PLAN_FINISH_DATE, CURRENT_DATE + COALESCE(CEIL(BUDGETED_DURATION), 1)::int), "
                            + "LAST_EDITED_BY = @p2, LAST_EDITED_ON = @p3 WHERE TASK_ID = @p0", iTaskId, TASK_SCHEDULED, oTools.LoginName, DateTime.Now);
                    else if (iTaskStatus != TASK_SCHEDULED)
                        throw new Exception("The task " + iTaskId + " is neither created nor scheduled.");
                    if (!bStartWorkflow) return;
                    int iTeamId = oTools.ConvertToInt(oDt.Rows[0]["WF_TEAM_ID"]);
                    // An existing TSK workflow run means the task was already sent, so it counts
                    // as done with status 1.
                    if (oTools.Query("SELECT 1 FROM WF_RUN WHERE OBJECT_TYPE = 'TSK' AND OBJECT_ID = @p0", iTaskId).Rows.Count > 0) return;
                    // MIN returns exactly one row even with no stages, so Rows[0] always exists
                    // and holds DBNull in that case.
                    DataTable oDtStage = oTools.Query("SELECT MIN(STAGE_ID) FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = @p0", iTeamId);
                    // With no team, or a team without stages, the task stays scheduled and reports
                    // status 2 with message M_8060.
                    if (iTeamId <= 0 || oDtStage.Rows[0][0] == DBNull.Value)
                    {
                        iStatus = 2;
                        sWarning = WMsg.MsgManager.GetMessage("M_8060");
                        return;
                    }
                    // The run starts at status 0, and RETURNING gives its RUN_ID for the stage
                    // row.
                    DataTable oDtRun = oTools.Query("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE, WF_TEAM_ID, STATUS, GUIDED_UNGUIDED) VALUES (@p0, 'TSK', @p1, 0, 0) RETURNING RUN_ID",
                        iTaskId, iTeamId);
                    // Only the lowest stage id is opened.
                    oTools.Execute("INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, STAGE_ID, STATUS, OPENED_ON) VALUES (@p0, @p1, 0, @p2)", oDtRun.Rows[0][0], oDtStage.Rows[0][0], DateTime.Now);
                    // Sent is set only after the run and its stage exist. The start date is filled
                    // only where empty.
                    oTools.Execute("UPDATE ALRARO_DETAILS SET STATUS = @p1, ACT_START_DATE = COALESCE(ACT_START_DATE, @p2) WHERE TASK_ID = @p0", iTaskId, TASK_SENT, DateTime.Now);
                });
                // Counts tasks processed without error, status 2 included.
                if (bDone) iScheduled++;
                // Each INPUT_MAIN row gets exactly one output row: its status and warning, or -1
                // with the row's error.
                oDtOut.Rows.Add(iTaskId, bDone ? iStatus : -1, bDone ? sWarning : Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]));
            }
            // Replaces any PROCESS_DETAILS table the caller passed in.
            if (roDs.Tables.Contains("PROCESS_DETAILS")) roDs.Tables.Remove("PROCESS_DETAILS");
            roDs.Tables.Add(oDtOut);
            // Error only when every row failed. An empty input is Success, and rsErr then takes
            // the first row's message.
            if (iScheduled > 0 || oDtOut.Rows.Count == 0) return ReturnCode_Nucleus.Success;
            rsErr = Convert.ToString(oDtOut.Rows[0]["NUCLEUS_ERRORS_WARNINGS"]);
            return ReturnCode_Nucleus.Error;
        }

        #endregion
    }
}

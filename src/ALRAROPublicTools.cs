/*
 * Reads task links from the ALRARO tables (ALRARO_OBJECTS, ALRARO_DETAILS, ALRARO_COUNTERS) and
 * related document, part, BOM, workflow, user and level data. The lookups build SQL text with the
 * IDs concatenated in and run it through the Tools instance given to the constructor. Most public
 * methods return a Shared.Tools.ReturnValue code as an int, fill a ref result and put the
 * exception message into a ref error string, while the column-list helpers return void and leave
 * their ref array untouched on failure. Shared state is that Tools instance, a few settable flags
 * and the static TaskEvent, which is common to every instance. Get_TaskParts and Get_TaskBOMs
 * yield rows with a PART_ID column, and Get_TaskPartsDocuments turns such rows into a part ID
 * list.
 */
using System;
using System.Data;
using Shared;
using WBizLogics;
using System.Collections;
using System.Windows.Forms;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        /// <summary>
        /// All database access goes through this instance; it is set by the constructor, so every
        /// query method depends on it being non-null.
        /// </summary>
        private Tools oTools;
        public String sComment { get; set; }
        public int iNewlyCreatedFolderId = 0;
        public bool bNeedNewlyCreatedFolderId = false;

        #region EVENTS

        /// <summary>
        /// Event will execute after Task Operations.
        /// </summary>
        public static event TaskEventHandler TaskEvent;

        /// <summary>
        /// Clears all events.
        /// </summary>
        public static void ClearAllEvents()
        {
            // Clears all events.
            TaskEvent = null;
        }

        #endregion

        /// <summary>
        /// The list is held per instance and, being public and not readonly, can be replaced or
        /// altered by callers; the trailing comma before the closing brace adds no element.
        /// </summary>
        public String[] sExcludedColumns = new string[]
		{"CLIENT_REF", "REV_REQ", "WORK_PERCENT", "RECIVE_BACK_ON", "PART_DESCR", 
            "GROUP_DESC", "PART_NO", "SI_NO", "GROUP_CODE", "UOM", "QTY", "HAS_DOCUMENT", "DOC_PIN", 
            "TASK_CAT_DESC", "TASK_TYPE_DESC", "WF_TEAM_NAME", "DOC_CATE_DESC", "DOC_TYPE_DESC", 
            "APR_REQ_DESC", "DOC_ORG_DESC", "CHECK_LIST_DESC", "GENEALOGY_STRING", "DOC_GENEALOGY_STRING", 
            "AREA_CODE", "AREA_DESCRIPTION", "ORIGIN_NAME", "DELAY_REASON", "IS_CONSTRAINT_DELAYED", 
            "SYS_PART_GENEALOGY_STRING", "APPROVEDBY", "HAS_LINKED_TASK", "CAN_VIEW", "CANT_VIEW_ALL_CHILD", 
            "CAN_EDIT", "WORKFLOW_STAGE_DETAILS", "STAGE_NAME", "SENT_TO", "ROUTING_ID", "ROUTING_SUB_ID", 
            "PRED_DETAILS_STR", "TASK_SID", "LINK_DOC_NO", "LINK_CLIENT_DOC_NO", "LINK_VENDOR_DOC_NO", 
            "OLD_DOC_NO", "OLD_VEN_DOC_NO", "OLD_CLIENT_DOC_NO", "ERROR", "IS_CUST_FAIL", "DOC_TASK", 
            "SENT_DATE", "TASK_RESOURCE", "PART_GENEALOGY_STRING", "OLD_TASK_ID", "SCHEDULED_PERCENT", 
            "IS_CHECKEDOUT", "UPDATABLE", "SELECTED"
                                   
		,
		};

        public bool bInherit = false;

        Nucleus_GateWay.cWorkBreakdownStructure oNucleus_Task = null;

        /// <summary>
        /// Starts at -1 until a caller assigns IStatusOfTask.
        /// </summary>
        private int iStatusOfTask = -1;

        private bool bIsResetAutoSchedule = false;

        public bool BIsResetAutoSchedule
        {
            get { return bIsResetAutoSchedule; }
            set { bIsResetAutoSchedule = value; }
        }

        public int IStatusOfTask
        {
            get { return iStatusOfTask; }
            set { iStatusOfTask = value; }
        }

        /// <summary>
        /// Defaults to View, so ReviseReleasePurpose reports View until a caller sets it.
        /// </summary>
        private Shared.Enumerators.Document.TaskOperationPurpose iReviseReleasePurpose = Enumerators.Document.TaskOperationPurpose.View;

        public Shared.Enumerators.Document.TaskOperationPurpose ReviseReleasePurpose
        {
            get { return iReviseReleasePurpose; }
            set { iReviseReleasePurpose = value; }

        }

        /// <summary>
        /// The instance keeps the Tools object passed in; the field does not follow later
        /// assignments the caller makes to its own variable.
        /// </summary>
        public ALRAROPublicTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Settles the set of tasks to work on: the caller's table is used as-is when both IDs are
        /// zero or less, and is rebuilt from the IDs otherwise. In the first case a null or empty
        /// table returns SUCCESS, and a table lacking a TASK_ID column returns 0 with "Not a vaild
        /// data." in sErr. Reaching the end returns SUCCESS whatever rows were collected; an
        /// exception inside AddTaskIdIntoDataTable is reported only through sErr, and one raised
        /// here is logged and returns FAILED.
        /// </summary>
        public int Tasks_Progress_Dtls_Updation(DataTable oDtTasks, int iTaskID, int iALRARO_ID, Task_Rule_Progress oType, bool bUpdateTaskPcnt, ref String sErr)
        {
            try
            {
                if (iTaskID <= 0 && iALRARO_ID <= 0)
                {
                    if (oDtTasks == null || oDtTasks.Rows.Count == 0)
                    {
                        return (int)Shared.Tools.ReturnValue.SUCCESS;
                    }
                    if (!oDtTasks.Columns.Contains("TASK_ID"))
                    {
                        sErr = "Not a vaild data.";
                        return 0;
                    }
                }
                // Added the values to oDtTasks table when requst is from IR forms 
                // i.e. iTaskID > 0 OR iALRARO_ID > 0
                else if (iTaskID > 0 || iALRARO_ID > 0)
                {
                    // oDtTasks is a by-value parameter here, so a table created or replaced by
                    // AddTaskIdIntoDataTable is visible only inside this method, while a row
                    // appended to a caller's existing table also shows in the caller's table.
                    AddTaskIdIntoDataTable(ref oDtTasks, iTaskID, iALRARO_ID, ref sErr);
                }

                if (oDtTasks == null || oDtTasks.Rows.Count == 0)
                    return (int)Shared.Tools.ReturnValue.SUCCESS;

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                sErr = Ex.Message;
                // The logging call has its own empty catch, so a failure while logging cannot
                // replace the original error or escape the method.
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Tasks_Progress_Dtls_Updation", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Builds the task list from one of two sources: a single task ID when no ALRARO ID is
        /// given, or every distinct non-summary task of the ALRARO when its ID is positive; the
        /// ALRARO ID wins when both are positive. Any exception, including a failed query, is
        /// caught and its message stored in sErr, so the table may be left as it was.
        /// </summary>
        private void AddTaskIdIntoDataTable(ref DataTable oDtTasks, int iTaskID, int iALRARO_ID, ref String sErr)
        {
            DataRow oDataRow = null;
            String[] ssSql = new String[1];
            int iRet = 0;
            DataSet oDs = new DataSet();

            try
            {
                // Added the values to oDtTasks(TASK_ID) table when request from alraro User control
                if (iALRARO_ID <= 0 && iTaskID > 0)
                {
                    // A missing table, or one without a TASK_ID column, is replaced by a new
                    // one-column table, and the columns of the old table are lost.
                    if (oDtTasks == null ||
                        oDtTasks.Columns.Count == 0 ||
                        !oDtTasks.Columns.Contains("TASK_ID"))
                    {
                        oDtTasks = new DataTable();
                        oDtTasks.Columns.Add("TASK_ID");
                    }

                    oDataRow = oDtTasks.NewRow();
                    // When the column is created above it has the default string type, so iTaskID
                    // 42 is stored as "42".
                    oDataRow["TASK_ID"] = iTaskID;
                    oDtTasks.Rows.Add(oDataRow);
                }
                // Added the values to oDtTasks(TASK_ID) table when request from Import or Palnner features
                else if (iALRARO_ID > 0)
                {
                    // IS_SUMMARY=0 leaves out summary rows, and DISTINCT keeps one row per task
                    // even when the task appears more than once under the ALRARO.
                    ssSql[0] = "*,SELECT DISTINCT TASK_ID FROM ALRARO_DETAILS WHERE IS_SUMMARY=0 AND ALRARO_ID=" + iALRARO_ID;
                    iRet = oTools.GetData(oTools.Native, ssSql, ref oDs, ref sErr);
                    if (iRet != (int)Shared.Tools.ReturnValue.SUCCESS)
                        throw new Exception("Failed to retrieve task details. Error : " + sErr);
                    if (!(oDs == null && oDs.Tables.Count <= 0) || oDs.Tables[0].Rows.Count > 0)
                    {
                        oDtTasks = new DataTable();
                        // The result table is copied, so later changes to oDtTasks do not touch
                        // oDs.
                        oDtTasks = oDs.Tables[0].Copy();
                    }
                }
            }
            catch (System.Exception Ex)
            {
                sErr = Ex.Message;
            }
            finally
            {
                oDataRow = null;
            }
        }
        
		/// <summary>
		/// Finds the task that an object of the given type is directly linked to (LINK_TYPE 0).
		/// riTaskID is set to 0 before the query, so "not found" and an empty TASK_ID both return
		/// SUCCESS with 0; when several rows match, only the first row returned is used. A query
		/// failure is rethrown, logged and returned as FAILED with GetData's message in rsErr.
		/// </summary>
		public int Get_Task_ID(int viObjectID, Shared.NucleusEnumerators.Nucleus_Objects eObjectType
                               , ref int riTaskID, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String sErr = "";
            String[] sSql = new String[1];
            DataSet oDs = new DataSet();

            try
            {
                riTaskID = 0;
                sSql[0] = "*, SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_ID =" + viObjectID
                + " AND OBJECT_TYPE = " + (int)eObjectType + " AND LINK_TYPE =0";

                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(sErr);

                if (oDs.Tables[0].Rows.Count == 0 ||
                    oDs.Tables[0].Rows[0]["TASK_ID"].ToString() == "")
                    return (int)Shared.Tools.ReturnValue.SUCCESS;

                if (oDs.Tables[0].Rows[0]["TASK_ID"].ToString() != "")
                    riTaskID = Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_ID"].ToString());

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Does the same lookup as the object-type overload, but takes the type as a text code:
        /// "DOC" maps to 0, "PART" to 2 and "BOM" to 3. The match is case-sensitive, and any other
        /// value, including null, keeps 0 and so searches as "DOC". riTaskID is reset to 0 first,
        /// giving SUCCESS with 0 when no link is found.
        /// </summary>
        public int Get_Task_ID_LinkItem(int viDocID, ref int riTaskID, String ObjType,ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String sErr = "";
            String[] sSql = new String[1];
            DataSet oDs = new DataSet();

            int iObjType = 0;

            try
            {
                riTaskID = 0;

                if (ObjType == "DOC")
                    iObjType = 0;

                else if (ObjType == "PART")
                    iObjType = 2;

                else if (ObjType == "BOM")
                    iObjType = 3;

                sSql[0] = "*, SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_ID =" + viDocID + "AND LINK_TYPE=0 AND OBJECT_TYPE ="+iObjType;
                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(sErr);

                if (oDs.Tables[0].Rows.Count == 0 ||
                    oDs.Tables[0].Rows[0]["TASK_ID"].ToString() == "")
                    return (int)Shared.Tools.ReturnValue.SUCCESS;

                if (oDs.Tables[0].Rows[0]["TASK_ID"].ToString() != "")
                    riTaskID = Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_ID"].ToString());

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Puts in oDsTask every task and task revision that the document is directly linked to
        /// (LINK_TYPE 0, object type 0). An empty result is still SUCCESS, so callers check the row
        /// count of the first table. The caller's DataSet is handed to GetData by ref, so what
        /// GetData leaves in it is what the caller sees.
        /// </summary>
        public int Get_Task_ID(int viDocID, int viRev_no
                               , ref DataSet oDsTask, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String sErr = "";
            String[] sSql = new String[1];

            try
            {
                sSql[0] = "*, SELECT TASK_ID,TASK_REV_NO FROM ALRARO_OBJECTS WHERE LINK_TYPE=0 AND   OBJECT_TYPE=0 AND OBJECT_ID =" + viDocID;

                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDsTask, ref sErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(sErr);

                if (oDsTask.Tables[0].Rows.Count == 0)
                    return (int)Shared.Tools.ReturnValue.SUCCESS;

                return (int)Shared.Tools.ReturnValue.SUCCESS;

            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Decides whether a document's properties may be changed through its task. With no direct
        /// link it returns SUCCESS and leaves viTaskID and iHaveMoreLinkedDocs as passed in. Links
        /// to more than one task give FAILED with an explanatory message in rsErr. Exactly one link
        /// sets viTaskID and checks the task for other linked documents. Example: document 7 linked
        /// only to task 30, which also links document 8, returns SUCCESS with viTaskID 30 and
        /// iHaveMoreLinkedDocs set to the SUCCESS code.
        /// </summary>
        public int Get_Task_ID_For_Update(int viDocID, ref int viTaskID, 
			ref int iHaveMoreLinkedDocs, ref string rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String sErr = "";
            String[] sSql = new String[1];
            DataSet oDs = null;

            try
            {
                sSql[0] = "*, SELECT TASK_ID,TASK_REV_NO FROM ALRARO_OBJECTS WHERE LINK_TYPE=0" +
                   " AND  OBJECT_TYPE =" + (int)(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENTS) +
                   "AND OBJECT_ID =" + viDocID;

                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(sErr);

                if (oDs.Tables[0].Rows.Count == 0)
                    return (int)Shared.Tools.ReturnValue.SUCCESS;

                // Each row is one direct link, so two rows mean the document is linked twice and
                // the update is refused.
                if (oDs.Tables[0].Rows.Count > 1)
                {
                    rsErr = "Document properties cannot be updated since the document is " +
                        "linked to other tasks. Detach the document from other tasks and try again.";
                    iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
                }
                else
                {
                    if (oDs.Tables[0].Rows[0]["TASK_ID"].ToString() != "")
                    {
                        viTaskID = Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_ID"].ToString());

                        sSql[0] = "*, SELECT OBJECT_ID FROM ALRARO_OBJECTS WHERE TASK_ID ="
                            + viTaskID + " AND OBJECT_TYPE =" + (int)Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENTS +
                            " AND LINK_TYPE =0";

                        // oDs is reused, so from here on its first table lists the task's
                        // documents rather than the document's tasks.
                        iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                        if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                            throw new Exception(sErr);

                        if (oDs != null && oDs.Tables.Count > 0)
                        {
                            // A count of one means the task links only this document, and
                            // iHaveMoreLinkedDocs keeps the caller's value.
                            if (oDs.Tables[0].Rows.Count > 1)
                            {
                                // The task is associated with other documents as well
                                iHaveMoreLinkedDocs = (int)Shared.Tools.ReturnValue.SUCCESS;
                            }
                        }
                    }

                    iRetVal = (int)Shared.Tools.ReturnValue.SUCCESS;

                }
                return iRetVal;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Reserves iNumberOfIds consecutive IDs from the counter row and hands back the first one,
        /// passed through Tools.GenerateUniqueID. Example: the counter holds 100 and 5 IDs are
        /// asked for; the update sets it to 105 only where it still reads 100, and 100 goes to
        /// GenerateUniqueID, so 100 to 104 is the reserved block. On any failure
        /// riNextALRAROObjectId is set to 0 and FAILED returned; unlike the lookups, nothing is
        /// written to the error log.
        /// </summary>
        public int Get_NextALRAROObject_ID(ref int riNextALRAROObjectId, int iNumberOfIds, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String[] sSql = new String[1];
            String[] sUpdation = new String[1];
            DataSet oDs = new DataSet();

            try
            {
                sSql[0] = "*, Select NEXT_ALRARO_ID From ALRARO_COUNTERS";
                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS) throw new Exception(rsErr);

                // With no counter row there is nothing to read or advance, so a control-data error
                // message from GetMessage is thrown.
                if (oDs.Tables[0].Rows.Count == 0) throw new Exception(oTools.GetMessage
                    ("Control data is missing for creating a alraro id", (int)Shared.NucleusEnumerators.Nucleus_Errors.ALRARO_CONTROLDATA_ERROR, true));

                // An empty NEXT_ALRARO_ID counts as 1. This matches the ISNULL(NEXT_ALRARO_ID,1) in the
                // update below, so the read and the increment agree on an uninitialised counter.
                if (oDs.Tables[0].Rows[0]["NEXT_ALRARO_ID"].ToString() != String.Empty)
                    riNextALRAROObjectId = Convert.ToInt32(oDs.Tables[0].Rows[0]["NEXT_ALRARO_ID"].ToString());
                else riNextALRAROObjectId = 1;


                // The counter is advanced by the requested count, not by one. Passing 0 leaves the
                // counter where it is, so the next call hands out the same start value again.
                // The update applies only while the counter still holds the value read above.
                sSql[0] = "Update ALRARO_COUNTERS Set NEXT_ALRARO_ID = ISNULL(NEXT_ALRARO_ID,1) + " + iNumberOfIds
                    + " Where ISNULL(NEXT_ALRARO_ID,1) = " + riNextALRAROObjectId;
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSql, ref sUpdation, ref rsErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS) throw new Exception(rsErr);

                // Any result in sUpdation[0] other than the RECORD_ADDED code is treated as the
                // counter not having been advanced, and raises a control-data update error.
                if (Convert.ToInt32(sUpdation[0].ToString()) != (int)
                    Shared.Tools.ReturnValue.RECORD_ADDED) throw new
                    Exception(oTools.GetMessage("Control data updation failed", (int)
                    Shared.NucleusEnumerators.Nucleus_Errors.ALRARO_CONTROLDATAUPDATE_ERROR, true));

                // The raw counter value is the start of the reserved block; the value returned is
                // whatever GenerateUniqueID derives from it.
                riNextALRAROObjectId = oTools.GenerateUniqueID(riNextALRAROObjectId);
                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                riNextALRAROObjectId = 0;
                rsErr = Ex.Message;
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Fills sColumns with the FIELD_NAME of custom characteristics, and picks which set by
        /// whether the task has an ALRARO_DETAILS row. The results replace sColumns only when the
        /// chosen query returns rows; otherwise the caller's array stays as it was. Failures are
        /// logged and not passed on, so the caller gets no error indication.
        /// </summary>
        public void GetColumnsOfCustumChar(int iTaskID, ref String[] sColumns)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String sErr = string.Empty;
            String[] sSql = new String[1];
            DataSet oDs = new DataSet();
            DataSet odsALRARO = new DataSet();
            ArrayList oSourceArrayList = new ArrayList();

            try
            {
                // Only the first ALRARO_DETAILS row for the task is inspected. An empty ALRARO_ID
                // returns with sColumns unchanged.
                sSql[0] = "*,SELECT ALRARO_ID FROM ALRARO_DETAILS WHERE TASK_ID=" + iTaskID;
                iRetVal = oTools.GetData(oTools.Native, sSql, ref odsALRARO, ref sErr);
                if (iRetVal != (int)Shared.
                    Tools.ReturnValue.SUCCESS) throw new Exception("Failed to read  ALRARO.");

                if (odsALRARO != null && odsALRARO.Tables.Count > 0 && odsALRARO.Tables[0].Rows.Count > 0)
                {
                    if (odsALRARO.Tables[0].Rows[0]["ALRARO_ID"].ToString() == string.Empty)
                        return;
                    else
                    {
                        // When the task has a ALRARO, only characteristics linked to the ALRARO object
                        // type through both the type link and the class link are read.
                        sSql[0] = "*,SELECT DISTINCT CCM.CHAR_NAME, COT.FIELD_NAME, " +
                                   "CCCM.CHAR_ID,  CCM.TABLE_ID,CCM.DATA_TYPE, " +
                                   "CCM.LOV_TYPE, CCCM.IS_OBSOLETE FROM dbo.CUSTOM_CHAR_MSTR AS CCM " +
                                   "INNER JOIN dbo.CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID " +
                                   "AND COT.OBJECT_TYPE = " + ((int)(Shared.NucleusEnumerators.Nucleus_Objects.ALRARO)) +
                                   " LEFT OUTER JOIN dbo.CUSTOM_CLASS_CHAR_MSTR AS CCCM " +
                                   "ON CCM.CHAR_ID = CCCM.CHAR_ID " +
                                   "LEFT OUTER JOIN dbo.CUSTOM_OBJ_TYPE_CLASS_LINK AS COTCL " +
                                   "ON CCCM.CLASS_ID = COTCL.CLASS_ID " +
                                   "WHERE    (COTCL.OBJ_TYPE = " + ((int)(Shared.
                                   NucleusEnumerators.Nucleus_Objects.ALRARO)) + ")";

                        iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                        if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                            throw new Exception("Failed to read the custom characteristics");

                        if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        {
                            // DISTINCT applies to the whole selected row, so a FIELD_NAME can
                            // appear more than once in sColumns when another selected column
                            // differs.
                            foreach (DataRow oRow in oDs.Tables[0].Rows)
                                oSourceArrayList.Add(oRow["FIELD_NAME"].ToString());

                            sColumns = (String[])oSourceArrayList.ToArray(typeof(string));
                        }
                    }
                }
                else
                {
                    // When the task is not in any ALRARO, all field names in CUSTOM_CHAR_DETAILS_VIEW
                    // are returned.
                    sSql[0] = "*, SELECT  DISTINCT FIELD_NAME, OBJ_TYPE, CLASS_ID, CHAR_NAME," +
                                "CHAR_ID, TABLE_ID FROM   CUSTOM_CHAR_DETAILS_VIEW";

                    iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                    if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                        throw new Exception("Failed to read the custom characteristics");

                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        // As in the ALRARO branch, a FIELD_NAME repeats when rows differ in
                        // OBJ_TYPE, CLASS_ID or another selected column.
                        foreach (DataRow oRow in oDs.Tables[0].Rows)
                            oSourceArrayList.Add(oRow["FIELD_NAME"].ToString());

                        sColumns = (String[])oSourceArrayList.ToArray(typeof(string));
                    }
                }
            }
            catch (System.Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROTools", "WorkBreakDown");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds level column names from the highest LEVEL_NUMBER of each object in LEVEL_MASTER:
        /// LEVEL_1_0 to LEVEL_1_n for object 1, then LEVEL_0_0 to LEVEL_0_m for object 0, with both
        /// ends included. Example: maxima 2 and 1 give LEVEL_1_0, LEVEL_1_1, LEVEL_1_2, LEVEL_0_0
        /// and LEVEL_0_1. sColumns is replaced only when the object 1 maximum is present, and an
        /// exception leaves it unchanged with no report.
        /// </summary>
        public void GetColumnsOfTaskAndDocGenealogy(ref String[] sColumns)
        {
            DataSet oDataSet = null;
            String sErr = String.Empty;
            String[] sSQLArr = new String[2];
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            ArrayList arlColumns = new ArrayList();

            try
            {
                sSQLArr[0] = "*,SELECT MAX(LEVEL_NUMBER)  FROM LEVEL_MASTER  WHERE OBJECT = 1 ";
                sSQLArr[1] = "*,SELECT MAX(LEVEL_NUMBER)  FROM LEVEL_MASTER  WHERE OBJECT = 0 ";

                // Both statements go in one call; the code reads table 0 as the object 1 result
                // and table 1 as the object 0 result, following the array order.
                iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDataSet, ref sErr);
                if (iRetVal == (int)Shared.Tools.ReturnValue.SUCCESS)
                {
                    if (oDataSet != null && oDataSet.Tables.Count > 0 && oDataSet.Tables[0].Rows.Count > 0)
                    {
                        // MAX over no rows gives NULL, which prints as an empty string, so no
                        // level rows for object 1 means no names at all, even when object 0 has
                        // levels.
                        if (oDataSet.Tables[0].Rows[0][0].ToString() != String.Empty)
                        {
                            // The bound is compared with <=, so a maximum of n yields n + 1 names
                            // starting at 0.
                            for (int i = 0; i <= Convert.ToInt32(oDataSet.Tables[0].Rows[0][0].ToString()); i++)
                            {
                                arlColumns.Add("LEVEL_1_" + i);
                            }

                            if (oDataSet.Tables.Count > 1 && oDataSet.Tables[1].Rows.Count > 0)
                            {
                                if (oDataSet.Tables[1].Rows[0][0].ToString() != String.Empty)
                                {
                                    for (int i = 0; i <= Convert.ToInt32(oDataSet.Tables[1].Rows[0][0].ToString()); i++)
                                    {
                                        arlColumns.Add("LEVEL_0_" + i);
                                    }
                                }
                            }

                            sColumns = (String[])arlColumns.ToArray(typeof(string));
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Collects LEVEL_FIELD_NAME for every level numbered 0 or more of objects 0 and 1. The
        /// names keep the order the database returns the rows in, since the query has no ORDER BY.
        /// sColumns is replaced only when at least one name was read; a query failure or exception
        /// leaves it unchanged with no report.
        /// </summary>
        public void GetGenealogyLevelFields(ref String[] sColumns)
        {
            DataSet oDataSet = null;
            String sErr = String.Empty;
            String[] sSQLArr = new String[1];
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            ArrayList arlColumns = new ArrayList();

            try
            {
                sSQLArr[0] = "*,SELECT OBJECT,LEVEL_FIELD_NAME  FROM LEVEL_MASTER  WHERE LEVEL_NUMBER >= 0 AND (OBJECT=0 OR OBJECT=1)";

                iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDataSet, ref sErr);
                if (iRetVal == (int)Shared.Tools.ReturnValue.SUCCESS)
                {
                    if (oDataSet != null && oDataSet.Tables.Count > 0 && oDataSet.Tables[0].Rows.Count > 0)
                    {
                        for (int iRowInd = 0; iRowInd < oDataSet.Tables[0].Rows.Count; iRowInd++)
                        {
                            // An empty or NULL field name is added as an empty string, not
                            // skipped.
                            arlColumns.Add(oDataSet.Tables[0].Rows[iRowInd]["LEVEL_FIELD_NAME"].ToString());
                        }

                        if (arlColumns.Count > 0)
                            sColumns = (String[])arlColumns.ToArray(typeof(string));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                oDataSet = null;
                sSQLArr = null;
                arlColumns = null;
            }
        }

        /// <summary>
        /// Returns a new array with sSource's elements followed by sArray's and leaves both inputs
        /// unchanged; {"A","B"} and {"C"} give {"A","B","C"}. A null argument throws inside the
        /// try, so null is returned.
        /// </summary>
        public String[] MergeStringArray(String[] sSource, String[] sArray)
        {
            String[] sArrayClone = null;

            try
            {
                sArrayClone = new String[sSource.Length + sArray.Length];
                sSource.CopyTo(sArrayClone, 0);
                sArray.CopyTo(sArrayClone, sSource.Length);
                return sArrayClone;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reports whether the task has workflow data: SUCCESS when the first joined row has a
        /// RUN_ID or a WF_TEAM_ID, FAILED otherwise. The inner join with WF_RUN on object type
        /// 'TSK' means a task without a WF_RUN row returns no rows, so a WF_TEAM_ID on
        /// ALRARO_DETAILS alone is not seen. A failed query or an exception also gives FAILED, so
        /// callers cannot tell "no workflow" from an error.
        /// </summary>
        public int Task_Has_WF(int viTaskID)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String sErr = "";
            String[] sSql = new String[1];
            DataSet oDs = new DataSet();
            int iGetDataRetVal = (int)Shared.Tools.ReturnValue.FAILED;

            try
            {
                sSql[0] = "*,SELECT WF_RUN.RUN_ID, ALRARO_DETAILS.WF_TEAM_ID " +
                    "FROM WF_RUN INNER JOIN  ALRARO_DETAILS ON WF_RUN.OBJECT_ID = ALRARO_DETAILS.TASK_ID AND WF_RUN.OBJECT_TYPE = 'TSK'  WHERE ALRARO_DETAILS.TASK_ID =" + viTaskID;

                iGetDataRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                if (iGetDataRetVal != (int)Shared.Tools.ReturnValue.SUCCESS || oDs == null || oDs.Tables.Count < 1)
                {
                    return (int)Shared.Tools.ReturnValue.FAILED;
                }

                if (oDs.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is tested, even when the task has several workflow runs.
                    if ((oDs.Tables[0].Rows[0]["RUN_ID"].ToString() != string.Empty && oDs.Tables[0].Rows[0]["RUN_ID"] != DBNull.Value)
                       || (oDs.Tables[0].Rows[0]["WF_TEAM_ID"].ToString() != string.Empty && oDs.Tables[0].Rows[0]["WF_TEAM_ID"] != DBNull.Value))
                        iRetVal = (int)Shared.Tools.ReturnValue.SUCCESS;
                }
            }
            catch (System.Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Returns every OBJECT_ID linked to the task, of any object type and link type, in an int
        /// array sized to the row count. When there are no rows, or the first row's OBJECT_ID is
        /// empty, SUCCESS is returned and riDocIDs keeps the caller's value.
        /// </summary>
        public int Get_TaskDocuments(int viTaskID, ref int[] riDocIDs, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            int iCnt = 0;
            String sErr = "";
            String[] sSql = new String[1];
            DataSet oDs = new DataSet();

            try
            {
                sSql[0] = "*, SELECT OBJECT_ID FROM ALRARO_OBJECTS WHERE  TASK_ID = " + viTaskID;

                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(sErr);

                if (oDs.Tables[0].Rows.Count == 0 ||
                    oDs.Tables[0].Rows[0]["OBJECT_ID"].ToString() == "")
                    return (int)Shared.Tools.ReturnValue.SUCCESS;

                riDocIDs = new int[oDs.Tables[0].Rows.Count];
                foreach (DataRow oRow in oDs.Tables[0].Rows)
                {
                    // An empty or non-numeric OBJECT_ID in a later row makes Convert.ToInt32
                    // throw; that is logged and returned as FAILED, with riDocIDs already replaced
                    // by the partly filled array.
                    riDocIDs[iCnt] = Convert.ToInt32(oRow["OBJECT_ID"].ToString());
                    iCnt++;
                }

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Loads the login and user name of each user recorded against the task, with a constant
        /// ROW_STATUS of 'O' on every row. The left join keeps logins that have no USER_MSTR entry,
        /// with USER_NAME NULL for them. GetData's code is returned as is, and an exception gives
        /// FAILED without logging.
        /// </summary>
        public int GetTaskAccessUsers(int iTaskId, ref DataSet oDsTaskAccessUsers, ref string sErr)
        {
            String[] sSql = new String[1];
            int iRetVal = (int)Shared.Tools.ReturnValue.SUCCESS;

            try
            {
                if (iTaskId > 0)
                {
                    sSql[0] = "*,SELECT DISTINCT ALRARO_TASK_USERS.TASK_ID, ALRARO_TASK_USERS.LOGIN_NAME, USER_NAME,'O' as ROW_STATUS " +
                                                " FROM ALRARO_TASK_USERS " +
                                                " LEFT OUTER JOIN USER_MSTR ON " +
                                                " ALRARO_TASK_USERS.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                                                " WHERE TASK_ID = " + iTaskId;
                }

                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDsTaskAccessUsers, ref sErr);                
            }
            catch (System.Exception Ex)
            {
                sErr = Ex.Message;
                iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            }
            return iRetVal;
        }

        /// <summary>
        /// Loads DOC_INFO and ALRARO_OBJECTS columns for each document linked to the task, with
        /// isReferedDocuments used directly as the LINK_TYPE value to match. Approval status,
        /// document ID and internal revision come first in the column list, ahead of the joined
        /// columns from *. An empty result is SUCCESS; a query failure is logged and returned as
        /// FAILED.
        /// </summary>
        public int Get_TaskDocuments(int viTaskID, int isReferedDocuments, 
            ref DataSet roDsDocuments, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String[] sSql = new String[1];
            DataSet oDs = new DataSet();

            try
            {
                sSql[0] = "*, select DOC_INFO.APP_STAT_CODE,DOC_INFO.IDOC_ID, DOC_INFO.INT_REV_NO ,* from DOC_INFO"
                      + " inner join ALRARO_OBJECTS on DOC_INFO.IDOC_ID = ALRARO_OBJECTS.OBJECT_ID "
                      + " WHERE  OBJECT_TYPE =" + (int)Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENTS +
                      " AND LINK_TYPE = " + isReferedDocuments + " AND ALRARO_OBJECTS.TASK_ID =" + viTaskID;

                iRetVal = oTools.GetData(oTools.Native, sSql, ref roDsDocuments, ref rsErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(rsErr);

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Returns, in a PART_ID column, the IDs of parts linked to the task with the given
        /// LINK_TYPE. Links whose IS_BOMPARTDOC is set are left out, and a NULL flag counts as 0.
        /// </summary>
        public int Get_TaskParts(int viTaskID, int isReferedDocuments,
            ref DataSet roDsParts, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String[] sSql = new String[1];
            DataSet oDs = new DataSet();
            try
            {
                sSql[0] = "*, SELECT OBJECT_ID PART_ID FROM ALRARO_OBJECTS WHERE  OBJECT_TYPE =" + (int)Shared.NucleusEnumerators.Nucleus_Objects.PART +
                " AND LINK_TYPE = " + isReferedDocuments + "  AND (ISNULL(IS_BOMPARTDOC,0) = 0) AND TASK_ID = " + viTaskID;

                iRetVal = oTools.GetData(oTools.Native, sSql, ref roDsParts, ref rsErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(rsErr);

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }


        /// <summary>
        /// Loads the task's BOM links with their IS_BOMPARTDOC flag, then merges the first table of
        /// CBom.GetBOMDetails into roDsChildParts for each flagged BOM. The merged child rows get
        /// an int REVISION_NO column if missing, and their CHILD_PART_ID column is renamed PART_ID,
        /// the name Get_TaskParts produces and Get_TaskPartsDocuments reads. A BOM whose details
        /// fail to load is skipped without error.
        /// </summary>
        public int Get_TaskBOMs(int viTaskID, int isReferedDocuments,
            ref DataSet roDsBOMs, ref DataSet roDsChildParts, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String[] sSql = new String[1];
            CBom oBOM = new CBom();


            try
            {
                sSql[0] = "*, SELECT OBJECT_ID BOM_ID ,ISNULL(IS_BOMPARTDOC,0) AS IS_BOMPARTDOC FROM ALRARO_OBJECTS WHERE  OBJECT_TYPE =" +
                        (int)Shared.NucleusEnumerators.Nucleus_Objects.BILL_OF_MATERIALS +
                        " AND LINK_TYPE = " + isReferedDocuments + " AND TASK_ID = " + viTaskID;

                iRetVal = oTools.GetData(oTools.Native, sSql, ref roDsBOMs, ref rsErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(rsErr);

                DataSet ods = new DataSet();

                foreach (DataRow odr in roDsBOMs.Tables[0].Rows)
                {
                    // The flag is compared with the numeric value of ReturnValue.SUCCESS, so only
                    // BOMs whose flag equals that value are expanded; roDsChildParts must be
                    // non-null once any BOM qualifies, since Merge is called on it.
                    if (Convert.ToInt32(odr["IS_BOMPARTDOC"].ToString()) == (int)Shared.Tools.ReturnValue.SUCCESS)
                    {
                        if (oBOM.GetBOMDetails(Convert.ToInt32(odr["BOM_ID"].ToString()), ref ods, true, ref rsErr) ==
                            CEnum.ReturnCodes.success)
                        {
                            // Rows from successive BOMs accumulate in roDsChildParts; when the
                            // merged table has a primary key, a row with an existing key updates
                            // that row instead of being added.
                            roDsChildParts.Merge(ods.Tables[0]);
                        }
                    }

                }

                if (roDsChildParts != null && roDsChildParts.Tables.Count > 0)
                {
                    // The added REVISION_NO column starts as DBNull on every row, which gives
                    // child parts the same column name that Get_TaskPartsDocuments returns for
                    // documents.
                    if (!roDsChildParts.Tables[0].Columns.Contains("REVISION_NO"))
                        roDsChildParts.Tables[0].Columns.Add("REVISION_NO", typeof(int));

                    // If table 0 has no CHILD_PART_ID column, the indexer returns null and the
                    // rename throws, giving FAILED.
                    roDsChildParts.Tables[0].Columns["CHILD_PART_ID"].ColumnName = "PART_ID";

                }

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }


        /// <summary>
        /// Lists the documents attached to the given parts through PART_DOCUMENTS for one
        /// LINK_TYPE, with DOC_REVNO renamed REVISION_NO. sErr serves only as a buffer for the
        /// comma-separated part IDs: PART_IDs 5 and 9 give "5,9" and so PART_ID IN ( 5,9). A null
        /// or empty part set returns SUCCESS without a query and leaves roDsPartsDocs as passed.
        /// </summary>
        public int Get_TaskPartsDocuments(DataSet oDsPartDetails, int isReferedDocuments,
            ref DataSet roDsPartsDocs, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String sErr = "";
            String[] sSql = new String[1];
            try
            {
                if (oDsPartDetails != null && oDsPartDetails.Tables.Count > 0 && oDsPartDetails.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow odr in oDsPartDetails.Tables[0].Rows)
                    {
                        // Each ID is appended with its own trailing comma, and the last comma is
                        // cut off below.
                        sErr = sErr + odr["PART_ID"] + ",";

                    }
                    if (sErr.Length > 0)
                    {
                        sErr = sErr.Substring(0, sErr.Length - 1);
                    }

                    sSql[0] = "*, SELECT IDOC_ID,DOC_REVNO REVISION_NO FROM PART_DOCUMENTS WHERE  LINK_TYPE = " + isReferedDocuments +
                   " AND  PART_ID IN ( " + sErr + ")";

                    iRetVal = oTools.GetData(oTools.Native, sSql, ref roDsPartsDocs, ref rsErr);
                    if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                        throw new Exception(rsErr);

                }

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

        /// <summary>
        /// Loads the document number, internal revision, client reference and order ID of each
        /// document linked to the task with the given LINK_TYPE. The left join to ORDER_MASTER
        /// keeps documents that have no order, with ORDER_ID NULL for them. A query failure is
        /// logged and returned as FAILED with the message in rsErr.
        /// </summary>
        public int Get_TaskDocumentDetails(int viTaskID, int iLinkType
                               , ref DataSet roDsDocuments, ref String rsErr)
        {
            int iRetVal = (int)Shared.Tools.ReturnValue.FAILED;
            String[] sSql = new String[1];

            try
            {
                sSql[0] = "*,SELECT IDOC_ID,DOC_NO,DI.INT_REV_NO, CLIENT_REF, OM.ORDER_ID " +
                                " FROM ALRARO_OBJECTS WO" +
                                " INNER JOIN DOC_INFO DI ON DI.IDOC_ID = WO.OBJECT_ID " +
                                " LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = DI.ORDER_ID " +
                                " WHERE OBJECT_TYPE = " + ((int)Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENTS) +
                                " AND LINK_TYPE = " + iLinkType + " AND TASK_ID =" + viTaskID;
                iRetVal = oTools.GetData(oTools.Native, sSql, ref roDsDocuments, ref rsErr);
                if (iRetVal != (int)Shared.Tools.ReturnValue.SUCCESS)
                    throw new Exception(rsErr);

                return (int)Shared.Tools.ReturnValue.SUCCESS;
            }
            catch (System.Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Tools.ReturnValue.FAILED;
            }
        }

    }
}

using System;
using System.Data;
using Shared;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The task calls that do their work through the library's own task tools (Utilities.ALRAROPublicTools):
    /// revising tasks and linking documents to tasks. They come into the build with ALRAROPublicTools.
    /// </summary>
    public partial class cWorkBreakdownStructure
    {
        /// <summary>The input of ReviseTask: INPUT_MAIN (TASK_ID, NEED_TO_REVISE_CHILD, IS_LEAVING_EXTERNAL_STAGE).</summary>
        public ReturnCode_Nucleus GetSchemaReviseTask(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            InputSchema.Add(roDs, "INPUT_MAIN", "TASK_ID:int", "NEED_TO_REVISE_CHILD:int", "IS_LEAVING_EXTERNAL_STAGE:int");
            return ReturnCode_Nucleus.Success;
        }

        /// <summary>
        /// Revises each task (ALRAROPublicTools.TaskRevisedFromDCR: its rows copied to the revision tables, the task
        /// reset to created at the next revision) and, unless NEED_TO_REVISE_CHILD is 0, the tasks under it. A task
        /// leaving the external stage of its workflow keeps its state. PROCESS_DETAILS (roDs.Tables[1]) gets a row
        /// per task revised or not (OBJECT_ID, PROCESS_STATUS, NUCLEUS_ERRORS_WARNINGS). Success, or Error with the
        /// first error, nothing of that process kept.
        /// </summary>
        public ReturnCode_Nucleus ReviseTask(ref DataSet roDs, ref string rsErr)
        {
            DataTable oDtOut = new DataTable("PROCESS_DETAILS");
            oDtOut.Columns.Add("OBJECT_ID", typeof(int));
            oDtOut.Columns.Add("PROCESS_STATUS", typeof(int));
            oDtOut.Columns.Add("NUCLEUS_ERRORS_WARNINGS", typeof(string));
            string sFirstErr = null;
            foreach (DataRow oMain in roDs.Tables["INPUT_MAIN"].Rows)
            {
                int iTaskId = InputSchema.Int(oTools, oMain, "TASK_ID");
                bool bLeaving = InputSchema.Int(oTools, oMain, "IS_LEAVING_EXTERNAL_STAGE") == 1;
                bool bChildren = InputSchema.Value(oMain, "NEED_TO_REVISE_CHILD") == DBNull.Value || InputSchema.Int(oTools, oMain, "NEED_TO_REVISE_CHILD") != 0;
                int iFirstOut = oDtOut.Rows.Count;
                bool bDone = InputSchema.Run(oTools, oMain, () =>
                {
                    Revise(iTaskId, bLeaving, oDtOut);
                    if (!bChildren) return;
                    foreach (DataRow oChild in oTools.Query("SELECT TASK_ID FROM ALRARO_DETAILS WHERE PARENT_ID = @p0 ORDER BY TASK_ID", iTaskId).Rows)
                        Revise(oTools.ConvertToInt(oChild["TASK_ID"]), bLeaving, oDtOut);
                });
                if (!bDone)
                {
                    if (sFirstErr == null) sFirstErr = Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]);
                    for (int i = iFirstOut; i < oDtOut.Rows.Count; i++) oDtOut.Rows[i]["PROCESS_STATUS"] = -1;
                    if (oDtOut.Rows.Count == iFirstOut) oDtOut.Rows.Add(iTaskId, -1, oMain["_NUCLEUS_ERROR_MESSAGE_"]);
                }
            }
            if (roDs.Tables.Contains("PROCESS_DETAILS")) roDs.Tables.Remove("PROCESS_DETAILS");
            roDs.Tables.Add(oDtOut);
            if (sFirstErr == null) return ReturnCode_Nucleus.Success;
            rsErr = sFirstErr;
            return ReturnCode_Nucleus.Error;
        }

        private void Revise(int iTaskId, bool bLeavingExternalStage, DataTable oDtOut)
        {
            string sErr = string.Empty;
            DataTable oDt = oTools.Query("SELECT TASK_REVNO, STATUS FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId);
            if (oDt.Rows.Count == 0) throw new Exception("The task " + iTaskId + " does not exist.");
            oDtOut.Rows.Add(iTaskId, 1, string.Empty);
            if (new global::Utilities.ALRAROPublicTools(ref oTools).TaskRevisedFromDCR(iTaskId, oTools.ConvertToInt(oDt.Rows[0]["TASK_REVNO"]), ref sErr) != 1)
            {
                oDtOut.Rows[oDtOut.Rows.Count - 1]["NUCLEUS_ERRORS_WARNINGS"] = sErr;
                throw new Exception(sErr);
            }
            if (bLeavingExternalStage)
                oTools.Execute("UPDATE ALRARO_DETAILS SET STATUS = @p1 WHERE TASK_ID = @p0", iTaskId, oTools.ConvertToInt(oDt.Rows[0]["STATUS"]));
        }

        /// <summary>The input of AutoTaskLinking: INPUT_MAIN (IDOC_ID) and INPUT_MATCHING_TASKS (the tasks chosen for a document: TASK_ID).</summary>
        public ReturnCode_Nucleus GetSchemaAutoTaskLinking(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            InputSchema.Add(roDs, "INPUT_MAIN", "IDOC_ID:int");
            InputSchema.Add(roDs, "INPUT_MATCHING_TASKS", "TASK_ID:int");
            return ReturnCode_Nucleus.OK;
        }

        /// <summary>
        /// Links each document to tasks as its document level says (DP_LEVEL_DOC.AUTO_TSK_LINK 1 linked, 2 referred):
        /// to the tasks chosen for it where INPUT_MATCHING_TASKS has any, else to the tasks its number or
        /// characteristic matches, or to a new task of the level's default task level
        /// (ALRAROPublicTools.Refer_Link_Doc). A document that links nowhere is marked failed with the reason.
        /// OK where every document was linked, else NotOK with the first reason.
        /// </summary>
        public ReturnCode_Nucleus AutoTaskLinking(ref DataSet roDs, ref string rsErr)
        {
            string sFirstErr = null;
            DataSet oDs = roDs;
            foreach (DataRow oMain in oDs.Tables["INPUT_MAIN"].Rows)
            {
                bool bDone = InputSchema.Run(oTools, oMain, () =>
                {
                    int iDocId = InputSchema.Int(oTools, oMain, "IDOC_ID");
                    DataTable oDtDoc = oTools.Query("SELECT ''::text AS COMMENT, ''::text AS STATUS, DI.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.SHEET_NO, DI.GENO_KEY, "
                        + "DI.ORDER_ID, WR.WF_TEAM_ID AS DOC_WF_TEAM_ID, DI.VENDOR_DOC_NO, DI.CLIENT_DOC_NO, ''::text AS CUST_VAL, DP.AUTO_TSK_LINK_BASED_ON AS BASED_ON, "
                        + "DP.AUTO_TSK_LINK, DPT.WORK_FLOW_TEAM_ID AS DEF_TSK_WF_TEAM_ID, DP.DEF_TSK_GENO, COT.FIELD_NAME, CHM.TABLE_ID, CHM.CHAR_NAME, CHM.LOV_TYPE, "
                        + "CHM.DATA_TYPE, WH.ALRARO_ID FROM DOC_INFO DI INNER JOIN DP_LEVEL_DOC DP ON DP.GENO_KEY = DI.GENO_KEY "
                        + "LEFT JOIN DP_LEVEL_TASK DPT ON DP.DEF_TSK_GENO = DPT.GENO_KEY LEFT JOIN ALRARO_HEADER WH ON WH.ORDER_ID = DI.ORDER_ID "
                        + "LEFT JOIN CUSTOM_CHAR_MSTR CHM ON CHM.CHAR_ID = DP.AUTO_TSK_LINK_BASED_ON "
                        + "LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CHM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 0 "
                        + "LEFT JOIN WF_RUN WR ON WR.OBJECT_ID = DI.IDOC_ID AND WR.OBJECT_TYPE = 'DOC' WHERE DI.IDOC_ID = @p0 AND DP.AUTO_TSK_LINK > 0 LIMIT 1", iDocId);
                    if (oDtDoc.Rows.Count == 0) throw new Exception("The document " + iDocId + " does not exist or its level does not link it to tasks.");
                    DataRow oDrDoc = oDtDoc.Rows[0];

                    DataRow[] aoChosen = InputSchema.Of(oDs, "INPUT_MATCHING_TASKS", oMain["PROCESS_ID"]);
                    if (aoChosen.Length > 0)
                    {
                        DataSet oDsLink = null;
                        string sErr = string.Empty;
                        GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.CREATE_DOCUMENT_CONNECTION, ref oDsLink, ref sErr);
                        for (int i = 0; i < aoChosen.Length; i++)
                        {
                            oDsLink.Tables["INPUT_MAIN"].Rows.Add(i + 1, aoChosen[i]["TASK_ID"]);
                            DataRow oItem = oDsLink.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow();
                            oItem["PROCESS_ID"] = i + 1;
                            oItem["OBJECT_ID"] = iDocId;
                            oItem["OBJECT_TYPE"] = 0;
                            oItem["LINK_TYPE"] = oTools.ConvertToInt(oDrDoc["AUTO_TSK_LINK"]) == 1 ? 0 : 1;
                            oItem["WEIGHTAGE"] = 1;
                            oDsLink.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Add(oItem);
                        }
                        if (ManageTask(Shared.NucleusEnumerators.Task.Operations.CREATE_DOCUMENT_CONNECTION, ref oDsLink, ref sErr) != ReturnCode_Nucleus.Success)
                            throw new Exception(sErr);
                        return;
                    }

                    DataTable oDtLOVs = null;
                    if (oTools.ConvertToInt(oDrDoc["LOV_TYPE"]) == 1)
                        oDtLOVs = oTools.Query("SELECT LM.LOV_VALUE FROM CUSTOM_OBJECT_CHAR_LOV_VALUES LOV INNER JOIN CUSTOM_LOV_MSTR LM ON LM.CHAR_ID = LOV.CHAR_ID "
                            + "AND LM.LOV_ID = LOV.LOV_ID INNER JOIN DOC_INFO DI ON DI.IDOC_ID = LOV.OBJECT_ID AND DI.INT_REV_NO = LOV.OBJECT_REV_NO "
                            + "WHERE LOV.OBJECT_TYPE = 0 AND LOV.OBJECT_ID = @p0 AND LOV.CHAR_ID = @p1 ORDER BY LM.LOV_VALUE", iDocId, oTools.ConvertToInt(oDrDoc["BASED_ON"]));
                    if (new global::Utilities.ALRAROPublicTools(ref oTools).Refer_Link_Doc(ref oDrDoc, oDtLOVs) != 1)
                        throw new Exception(oDrDoc["COMMENT"].ToString().Length > 0 ? oDrDoc["COMMENT"].ToString() : "The document " + oDrDoc["DOC_NO"] + " could not be linked to a task.");
                });
                if (!bDone && sFirstErr == null) sFirstErr = Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]);
            }
            if (sFirstErr == null) return ReturnCode_Nucleus.OK;
            rsErr = sFirstErr;
            return ReturnCode_Nucleus.NotOK;
        }
    }
}

/*
 * Reopens completed projects and applies project links, roles and resource removals, all taken
 * from a DataSet the caller fills. A GetSchema method builds the input tables. The matching action
 * walks INPUT_MAIN one row at a time and finds that row's section rows by PROCESS_ID. It collects
 * a status row or an error into the tables NewOutput makes, and Answer puts that output in place
 * of roDs. A row that fails a check is reported and the other rows go on, while an exception stops
 * the call with Exception and leaves roDs as given.
 */
using System;
using System.Data;
using Shared;
using ReturnCode_Nucleus = Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The gateway's projects (ORDER_MASTER). A call takes the DataSet its GetSchema* call gave, filled
    /// with one INPUT_MAIN row per project (PROCESS_ID numbers them), and gives back OUTPUT_MAIN (one row
    /// per project, with its status after the call) and VALIDATION_ERRORS (PROCESS_ID, ERROR_MESSAGE): Failure when it holds rows.
    /// </summary>
    public partial class cProject
    {
        /// <summary>
        /// The OBJECT_TYPE that project links in DOC_CORRESPONDENCE_DET are written with and
        /// matched on.
        /// </summary>
        private const int PROJECT_OBJECT_TYPE = 5;
        /// <summary>
        /// Only status 1 may be reopened, and reopening sets it to 0.
        /// </summary>
        private const int ORDER_COMPLETED = 1;
        private const int ORDER_OPEN = 0;

        private Tools oTools;

        public cProject(ref Tools roTools)
        {
            oTools = roTools;
        }

        public ReturnCode_Nucleus GetSchemaReopenProject(ref DataSet roDs, ref string rsMsg)
        {
            // A new DataSet is built, so whatever roDs held before is dropped.
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("ORDER_ID", typeof(int));
            oDt.Columns.Add("REOPEN_REMARKS", typeof(string));
            return ReturnCode_Nucleus.Success;
        }

        /// <summary>Opens each completed project of INPUT_MAIN again, keeping its REOPEN_REMARKS.</summary>
        public ReturnCode_Nucleus ReopenProject(ref DataSet roDs, ref string rsMsg)
        {
            try
            {
                DataSet oOut = NewOutput();
                foreach (DataRow oIn in roDs.Tables["INPUT_MAIN"].Rows)
                {
                    int iOrderId = Convert.ToInt32(oIn["ORDER_ID"]);
                    DataTable oOrder = oTools.Query("SELECT ORDER_STATUS FROM ORDER_MASTER WHERE ORDER_ID = @p0", iOrderId);
                    object oStatus = oOrder.Rows.Count == 0 ? DBNull.Value : oOrder.Rows[0]["ORDER_STATUS"];
                    // A missing project gives an error and a null ORDER_STATUS in the output; a
                    // project that is not completed gives an error and its current status. A null
                    // ORDER_STATUS in the table makes Convert.ToInt32 throw, which ends the whole
                    // call in Exception.
                    if (oOrder.Rows.Count == 0)
                        oOut.Tables[1].Rows.Add(oIn["PROCESS_ID"], "Project " + iOrderId + " does not exist.");
                    else if (Convert.ToInt32(oStatus) != ORDER_COMPLETED)
                        oOut.Tables[1].Rows.Add(oIn["PROCESS_ID"], "Project " + iOrderId + " is not completed; only a completed project can be reopened.");
                    else
                    {
                        // REOPENED_BY gets this Tools' login and REOPENED_ON the database's local
                        // time, and the output then shows status 0.
                        oTools.Execute("UPDATE ORDER_MASTER SET ORDER_STATUS = @p1, REOPEN_REMARKS = @p2, REOPENED_BY = @p3, REOPENED_ON = LOCALTIMESTAMP "
                            + "WHERE ORDER_ID = @p0", iOrderId, ORDER_OPEN, oIn["REOPEN_REMARKS"], oTools.LoginName);
                        oStatus = ORDER_OPEN;
                    }
                    // Each input row gets one output row, errors included.
                    oOut.Tables[0].Rows.Add(oIn["PROCESS_ID"], iOrderId, oStatus);
                }
                return Answer(ref roDs, oOut, ref rsMsg);
            }
            catch (Exception ex)
            {
                rsMsg = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ReopenProject", "cProject", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Exception;
            }
        }

        /// <summary>INPUT_MAIN and a table per section asked for: ATTACH_CORRESPONDENCE brings ATTACH_ and DETACH_CORRESPONDENCE.</summary>
        public ReturnCode_Nucleus GetSchemaUpdateProject(ref DataSet roDs, int[] iSectionIds, ref string rsErr)
        {
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("ORDER_ID", typeof(int));
            // iSectionIds must not be null, because Array.IndexOf throws and this method has no
            // try. One section id adds both the attach and detach tables, with the same columns.
            if (Array.IndexOf(iSectionIds, (int)NucleusEnumerators.ProjectSectionIds.ATTACH_CORRESPONDENCE) >= 0)
            {
                foreach (string sName in new[] { "ATTACH_CORRESPONDENCE", "DETACH_CORRESPONDENCE" })
                {
                    oDt = roDs.Tables.Add(sName);
                    oDt.Columns.Add("PROCESS_ID", typeof(int));
                    oDt.Columns.Add("CORR_ID", typeof(int));
                    oDt.Columns.Add("GROUP_CAPTION", typeof(string));
                }
            }
            AddUserRoleSchema(roDs, iSectionIds);
            AddResourceSchema(roDs, iSectionIds);
            return ReturnCode_Nucleus.Success;
        }

        /// <summary>Links the correspondence of ATTACH_CORRESPONDENCE to the project and unlinks that of DETACH_CORRESPONDENCE.</summary>
        public ReturnCode_Nucleus UpdateProject(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataSet oOut = NewOutput();
                foreach (DataRow oIn in roDs.Tables["INPUT_MAIN"].Rows)
                {
                    int iOrderId = Convert.ToInt32(oIn["ORDER_ID"]);
                    // Here an unknown ORDER_ID gets an error and no output row, and none of its
                    // section rows are applied.
                    if (oTools.Query("SELECT ORDER_ID FROM ORDER_MASTER WHERE ORDER_ID = @p0", iOrderId).Rows.Count == 0)
                    {
                        oOut.Tables[1].Rows.Add(oIn["PROCESS_ID"], "Project " + iOrderId + " does not exist.");
                        continue;
                    }
                    // The PROCESS_ID value is pasted into the Select filter, so it must hold a
                    // value. NOT EXISTS keeps a repeated attach from adding a second link.
                    if (roDs.Tables.Contains("ATTACH_CORRESPONDENCE"))
                        foreach (DataRow oRow in roDs.Tables["ATTACH_CORRESPONDENCE"].Select("PROCESS_ID = " + oIn["PROCESS_ID"]))
                            oTools.Execute("INSERT INTO DOC_CORRESPONDENCE_DET (CORR_ID, GROUP_CAPTION, OBJECT_TYPE, OBJECT_ID) SELECT @p0, @p1, @p2, @p3 "
                                + "WHERE NOT EXISTS (SELECT 1 FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0 AND OBJECT_TYPE = @p2 AND OBJECT_ID = @p3)",
                                oRow["CORR_ID"], oRow["GROUP_CAPTION"], PROJECT_OBJECT_TYPE, iOrderId);
                    // Detach runs after attach, so a CORR_ID listed in both ends the call
                    // unlinked.
                    if (roDs.Tables.Contains("DETACH_CORRESPONDENCE"))
                        foreach (DataRow oRow in roDs.Tables["DETACH_CORRESPONDENCE"].Select("PROCESS_ID = " + oIn["PROCESS_ID"]))
                            oTools.Execute("DELETE FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0 AND OBJECT_TYPE = @p1 AND OBJECT_ID = @p2",
                                oRow["CORR_ID"], PROJECT_OBJECT_TYPE, iOrderId);
                    // Roles are applied before resources are removed, and RemoveResources also
                    // deletes the user's ORDER_RES_GROUP rows, so a role added for a user who is
                    // also removed does not survive.
                    UpdateUserRoles(roDs, oIn, iOrderId);
                    RemoveResources(roDs, oIn, iOrderId);
                    // No status is read on an update, so ORDER_STATUS stays null here.
                    oOut.Tables[0].Rows.Add(oIn["PROCESS_ID"], iOrderId, DBNull.Value);
                }
                return Answer(ref roDs, oOut, ref rsErr);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "UpdateProject", "cProject", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Exception;
            }
        }

        /// <summary>
        /// Both actions and Answer reach these tables by index, so OUTPUT_MAIN must stay first and
        /// VALIDATION_ERRORS second.
        /// </summary>
        private static DataSet NewOutput()
        {
            DataSet oOut = new DataSet();
            DataTable oDt = oOut.Tables.Add("OUTPUT_MAIN");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("ORDER_ID", typeof(int));
            oDt.Columns.Add("ORDER_STATUS", typeof(int));
            oDt = oOut.Tables.Add("VALIDATION_ERRORS");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("ERROR_MESSAGE", typeof(string));
            return oOut;
        }

        /// <summary>The output as the answer; on Failure rsMsg gets the validation errors too.</summary>
        private static ReturnCode_Nucleus Answer(ref DataSet roDs, DataSet oOut, ref string rsMsg)
        {
            oOut.AcceptChanges();
            // roDs is replaced even on Failure, so the caller always reads the output, never its
            // own input.
            roDs = oOut;
            if (oOut.Tables[1].Rows.Count == 0) return ReturnCode_Nucleus.Success;
            // Errors are added to any text rsMsg already holds, one per line: an empty rsMsg with
            // errors A and B gives A, a line break, then B.
            foreach (DataRow oRow in oOut.Tables[1].Rows) rsMsg = (string.IsNullOrEmpty(rsMsg) ? "" : rsMsg + "\n") + oRow["ERROR_MESSAGE"];
            return ReturnCode_Nucleus.Failure;
        }
    }
}

using System;
using System.Data;
using Shared;

namespace Utilities
{
    /// <summary>Members of ALRAROPublicTools that its own methods and frmBulkTasksAdding call.</summary>
    public partial class ALRAROPublicTools
    {
        /// <summary>
        /// Releases the BOMs linked to a task (BOM_ID of each row of oDsBOMs.Tables[0]). Returns 1, or -1 with rsErr
        /// set where a BOM does not exist.
        /// </summary>
        private int CompleteAndReleaseBOM(DataSet oDsBOMs, ref string rsErr)
        {
            try
            {
                foreach (DataRow oRow in oDsBOMs.Tables[0].Rows)
                {
                    if (oTools.Execute("UPDATE BOM_HDR SET BOM_STATUS = @p1, LAST_EDITED_BY = @p2, LAST_EDITED_ON = @p3 WHERE BOM_ID = @p0",
                        oTools.ConvertToInt(oRow["BOM_ID"]), (int)Enumerators.BOM_Status.RELEASED, oTools.LoginName, DateTime.Now) == 0)
                        throw new Exception("The BOM " + oRow["BOM_ID"] + " does not exist.");
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "CompleteAndReleaseBOM", "ALRAROPublicTools", "Utilities");
                return -1;
            }
        }

        /// <summary>
        /// 1 where the stage named is closed in the task's workflow run of the team, 0 where it is not, -1 with rsErr
        /// set on error.
        /// </summary>
        private int IsStagenameSatisfied(DataTable oDtDetails, int iTaskId, int iWfTeamId, string sStageName, ref string rsErr)
        {
            try
            {
                return oTools.Query("SELECT 1 FROM WF_RUN WR INNER JOIN WF_RUN_STAGE_STATUS S ON S.RUN_ID = WR.RUN_ID "
                    + "INNER JOIN WF_TEAM_STAGE_DET T ON T.WF_TEAM_ID = WR.WF_TEAM_ID AND T.STAGE_ID = S.STAGE_ID "
                    + "WHERE WR.OBJECT_TYPE = 'TSK' AND WR.OBJECT_ID = @p0 AND WR.WF_TEAM_ID = @p1 AND S.STATUS = 1 AND T.STAGE_NAME = @p2",
                    iTaskId, iWfTeamId, sStageName ?? string.Empty).Rows.Count > 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// The user's remembered answer to "assign resources now?" when tasks are scheduled and started together:
        /// 1 yes, 2 no, 0 where none is remembered.
        /// </summary>
        public void GetCachedOperationForTaskScheduleStartCombined(ref int riOperation)
        {
            DataSet oDsCache = new DataSet();
            string sErr = string.Empty;
            riOperation = 0;
            if (new Nucleus_GateWay.cUtilities(ref oTools).GetCacheDetails(ref oDsCache,
                (int)Shared.NucleusEnumerators.Utilities.CacheType.TASK_SCHEDULE_START_COMBINED,
                (int)Shared.NucleusEnumerators.Utilities.CacheItemType.TASK_SCHEDULE_START_COMBINED_OPERATION, string.Empty, ref sErr)
                == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success
                && oDsCache != null && oDsCache.Tables.Count > 0 && oDsCache.Tables[0].Rows.Count > 0)
                riOperation = oTools.ConvertToInt(oDsCache.Tables[0].Rows[0]["CACHE_VALUE"]);
        }

        /// <summary>Remembers the user's answer (1 or 2) to "assign resources now?"; a failure is shown.</summary>
        public void SetCachedOperationForTaskScheduleStartCombined(int iOperation)
        {
            DataSet oDsCache = null;
            string sErr = string.Empty;
            Nucleus_GateWay.cUtilities oCache = new Nucleus_GateWay.cUtilities(ref oTools);
            if (oCache.GetSchemaCreateCache(ref oDsCache, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
            {
                DataRow oRow = oDsCache.Tables["INPUT_MAIN"].NewRow();
                oRow["PROCESS_ID"] = 1;
                oRow["CACHE_TYPE"] = (int)Shared.NucleusEnumerators.Utilities.CacheType.TASK_SCHEDULE_START_COMBINED;
                oRow["CACHE_ITEM_TYPE"] = (int)Shared.NucleusEnumerators.Utilities.CacheItemType.TASK_SCHEDULE_START_COMBINED_OPERATION;
                oRow["CACHE_VALUE"] = iOperation.ToString();
                oDsCache.Tables["INPUT_MAIN"].Rows.Add(oRow);
                if (oCache.CreateCache(ref oDsCache, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success) return;
            }
            System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }
    }
}

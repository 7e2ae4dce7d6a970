using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Shared;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The gateway's workflow calls on the routing steps of workflow runs (WF_RUN_ROUTING_HISTORY): marking steps
    /// read or alerted, and revoking steps held for an object. Other parts add theirs in cWorkFlow.*.cs.
    /// </summary>
    public partial class cWorkFlow
    {
        private Tools oTools;

        public cWorkFlow(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The input of WFProcess: INPUT_MAIN (one run per row: RUN_ID, and for Undo the ROUTING_ID, ROUTING_SUB_ID and
        /// ROUTING_COMMENTS of the held step) and INPUT_ROUTING_DETAILS (the steps of the run and the column to set:
        /// ROUTING_ID, ROUTING_SUB_ID, COLUMN_NAME, VALUE).
        /// </summary>
        public ReturnCode_Nucleus GetSchema(WorkFlow.Operations eOperation, ref DataSet roDs, ref string[] rsaMessages)
        {
            try
            {
                roDs = new DataSet();
                InputSchema.Add(roDs, "INPUT_MAIN", "RUN_ID:int", "ROUTING_ID:int", "ROUTING_SUB_ID:int", "ROUTING_COMMENTS");
                InputSchema.Add(roDs, "INPUT_ROUTING_DETAILS", "ROUTING_ID:int", "ROUTING_SUB_ID:int", "COLUMN_NAME", "VALUE");
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsaMessages = new[] { ex.Message };
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// UPDATE_READ_STATUS sets IS_READ and WFAlertStatus sets ALERT_STATUS of the steps given; Undo takes each held
        /// step off hold with the comments given. Success where every run was done, else Failure, the last message
        /// in rsaMessages saying why.
        /// </summary>
        public ReturnCode_Nucleus WFProcess(WorkFlow.Operations eOperation, ref DataSet roDs, ref string[] rsaMessages)
        {
            List<string> lsMessages = new List<string>();
            DataSet oDs = roDs;
            foreach (DataRow oMain in oDs.Tables["INPUT_MAIN"].Rows)
            {
                bool bDone = InputSchema.Run(oTools, oMain, () =>
                {
                    int iRunId = InputSchema.Int(oTools, oMain, "RUN_ID");
                    if (eOperation == WorkFlow.Operations.Undo)
                    {
                        if (oTools.Execute("UPDATE WF_RUN_ROUTING_HISTORY SET WF_ON_HOLD = 0, ROUTING_COMMENTS = @p3 WHERE RUN_ID = @p0 AND ROUTING_ID = @p1 "
                            + "AND ROUTING_SUB_ID = @p2 AND WF_ON_HOLD = 1", iRunId, InputSchema.Int(oTools, oMain, "ROUTING_ID"),
                            InputSchema.Int(oTools, oMain, "ROUTING_SUB_ID"), Convert.ToString(oMain["ROUTING_COMMENTS"])) == 0)
                            throw new Exception("The workflow step " + oMain["ROUTING_ID"] + " of run " + iRunId + " is not on hold.");
                        return;
                    }
                    string sColumn = eOperation == WorkFlow.Operations.UPDATE_READ_STATUS ? "IS_READ" : "ALERT_STATUS";
                    foreach (DataRow oStep in InputSchema.Of(oDs, "INPUT_ROUTING_DETAILS", oMain["PROCESS_ID"]))
                    {
                        if (!string.Equals(Convert.ToString(oStep["COLUMN_NAME"]), sColumn, StringComparison.OrdinalIgnoreCase))
                            throw new Exception("'" + oStep["COLUMN_NAME"] + "' cannot be set by " + eOperation + ".");
                        oTools.Execute("UPDATE WF_RUN_ROUTING_HISTORY SET " + sColumn + " = @p3 WHERE RUN_ID = @p0 AND ROUTING_ID = @p1 AND ROUTING_SUB_ID = @p2",
                            iRunId, InputSchema.Int(oTools, oStep, "ROUTING_ID"), InputSchema.Int(oTools, oStep, "ROUTING_SUB_ID"), oTools.ConvertToInt(oStep["VALUE"]));
                    }
                });
                if (!bDone) lsMessages.Add(Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]));
            }
            rsaMessages = lsMessages.ToArray();
            return lsMessages.Count == 0 ? ReturnCode_Nucleus.Success : ReturnCode_Nucleus.Failure;
        }

        /// <summary>The message without its markup tags (&lt;BR&gt;, ...).</summary>
        public string RemoveMessageTag(string sMessage)
        {
            return Regex.Replace(sMessage ?? string.Empty, "<[^>]*>", " ").Trim();
        }
    }
}

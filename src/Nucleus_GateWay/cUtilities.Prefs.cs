using System;
using System.Data;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cUtilities: the workflow-stage mails of the mail configuration dialog.</summary>
    public partial class cUtilities
    {
        /// <summary>
        /// The stored mails of a workflow team for an object type (WF_TEAM_MAIL_MAPPING_DTLS): one table of
        /// SOURCE_STAGE_ID, DESTINATION_STAGE_ID, RESPONSE, SUBJECT, MESSAGE. iSourceStageId, iDestinationStageId and
        /// iResponse narrow it down; -999 takes any. iMode 0 (the only one asked for) reads the team's own mails.
        /// Returns Success, or Failure with rsErr set.
        /// </summary>
        public ReturnCode_Nucleus GetMailMappingDetails(ref DataSet roDs, int iWFTeamId, int iObjectType, int iMode, ref string rsErr,
            int iSourceStageId, int iDestinationStageId, int iResponse)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT WF_TEAM_ID, SOURCE_STAGE_ID, DESTINATION_STAGE_ID, RESPONSE, SUBJECT, MESSAGE "
                    + "FROM WF_TEAM_MAIL_MAPPING_DTLS WHERE WF_TEAM_ID = @p0 AND OBJECT_TYPE = @p1 AND (@p2 = -999 OR SOURCE_STAGE_ID = @p2) "
                    + "AND (@p3 = -999 OR DESTINATION_STAGE_ID = @p3) AND (@p4 = -999 OR RESPONSE = @p4) ORDER BY SOURCE_STAGE_ID, DESTINATION_STAGE_ID, RESPONSE",
                    iWFTeamId, iObjectType, iSourceStageId, iDestinationStageId, iResponse);
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetMailMappingDetails", "cUtilities", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// The input of CreateView: table INPUT_MAIN, one row per view (PROCESS_ID, FILE_ID of its layout in the vault,
        /// VIEW_NAME, MODULE, OBJECT_TYPE, ACCESSIBILITY, VIEW_TYPE, IS_MODULE_DEFAULT, USAGE).
        /// </summary>
        public ReturnCode_Nucleus GetSchemaCreateView(ref DataSet roDs, ref string rsErr)
        {
            if (roDs == null) roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("FILE_ID", typeof(int));
            oDt.Columns.Add("VIEW_NAME", typeof(string));
            foreach (string sColumn in new[] { "MODULE", "OBJECT_TYPE", "ACCESSIBILITY", "VIEW_TYPE", "IS_MODULE_DEFAULT", "USAGE" })
                oDt.Columns.Add(sColumn, typeof(int));
            return ReturnCode_Nucleus.SUCCESS;
        }

        /// <summary>
        /// Registers the views of INPUT_MAIN (VIEW_HEADER) for the logged-in user, all or none. Returns SUCCESS, or
        /// FAIL_WITH_ERROR with rsErr set.
        /// </summary>
        public ReturnCode_Nucleus CreateView(ref DataSet roDs, ref string rsErr)
        {
            string sErr = string.Empty;
            try
            {
                oTools.DBTransaction("B", ref sErr);
                foreach (DataRow oRow in roDs.Tables["INPUT_MAIN"].Rows)
                    oTools.Execute("INSERT INTO VIEW_HEADER (VIEW_NAME, FILE_ID, MODULE, OBJECT_TYPE, ACCESSIBILITY, VIEW_TYPE, IS_MODULE_DEFAULT, USAGE, LOGIN_NAME, CREATED_ON) "
                        + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, GETDATE())", Convert.ToString(oRow["VIEW_NAME"]), oRow["FILE_ID"], oRow["MODULE"],
                        oRow["OBJECT_TYPE"], oRow["ACCESSIBILITY"], oRow["VIEW_TYPE"], oRow["IS_MODULE_DEFAULT"], oRow["USAGE"], oTools.LoginName);
                oTools.DBTransaction("C", ref sErr);
                return ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception ex)
            {
                oTools.DBTransaction("R", ref sErr);
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "CreateView", "cUtilities", "Nucleus_GateWay");
                return ReturnCode_Nucleus.FAIL_WITH_ERROR;
            }
        }
    }
}

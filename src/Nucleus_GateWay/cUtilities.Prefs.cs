using System;
using System.Data;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cUtilities: the workflow-stage mails of the mail configuration dialog (part "prefs7").</summary>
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
    }
}

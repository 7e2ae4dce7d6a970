using System;
using System.Data;

namespace Shared
{
    public partial interface IShowObjects
    {
        /// <summary>The workflow team of an object ("TSK" a task, "DOC" a document) in riTeamId. Returns 1, or -1 with rsErr set.</summary>
        int GetTeamId(int iObjectId, string sObjectType, ref int riTeamId, ref string rsErr);
    }

    public partial class ShowObjects
    {
        public int GetTeamId(int iObjectId, string sObjectType, ref int riTeamId, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query(sObjectType == "TSK" ? "SELECT WF_TEAM_ID FROM ALRARO_DETAILS WHERE TASK_ID = @p0"
                    : "SELECT DOC_WF_TEAM_ID FROM DOC_INFO WHERE IDOC_ID = @p0", iObjectId);
                riTeamId = oDt.Rows.Count == 0 ? 0 : oTools.ConvertToInt(oDt.Rows[0][0]);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}

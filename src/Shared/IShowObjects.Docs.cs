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
            string sSql = sObjectType == "TSK" ? "SELECT WF_TEAM_ID FROM ALRARO_DETAILS WHERE TASK_ID = " + iObjectId
                : "SELECT DOC_WF_TEAM_ID FROM DOC_INFO WHERE IDOC_ID = " + iObjectId;
            string sValue = string.Empty;
            if (oTools.GetFieldValue(sSql, ref sValue, ref rsErr) != 1) return -1;
            riTeamId = oTools.ConvertToInt(sValue);
            return 1;
        }
    }
}

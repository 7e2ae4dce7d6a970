using System;
using System.Data;

namespace Nucleus_GateWay
{
    /// <summary>The workflow stages a user works in (before the user is disabled).</summary>
    public partial class cWorkFlow
    {
        /// <summary>
        /// One row per stage of a running workflow (WF_RUN.STATUS 0) the login is a resource of (WF_RUN_STAGE_RES_LIST):
        /// OBJECT_TYPE (DOC, TSK, ...), OBJECT_NAME, OBJECT_DESCRIPTION, WF_TEAM_NAME, IS_ACTIVE (the stage is open), IS_PROCESSED
        /// (closed or skipped), RESOURCE_STATUS (1 where the user already sent the run on), APPROVAL_OF_STAGE and USER_COUNT
        /// (the stage's resources). Returns 1, or -1 with rsErr set.
        /// </summary>
        public int GetUserWiseStageInfo(string sLoginName, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT R.RUN_ID, R.OBJECT_ID, R.OBJECT_TYPE, "
                    + "CASE R.OBJECT_TYPE WHEN 'DOC' THEN D.DOC_NO WHEN 'TSK' THEN T.TASK_NAME ELSE R.OBJECT_ID::text END OBJECT_NAME, "
                    + "CASE R.OBJECT_TYPE WHEN 'DOC' THEN D.DOC_DESCRIPTION ELSE NULL END OBJECT_DESCRIPTION, M.WF_TEAM_NAME, "
                    + "CASE WHEN S.STATUS = 0 AND S.OPENED_ON IS NOT NULL THEN 1 ELSE 0 END IS_ACTIVE, CASE WHEN S.STATUS IN (1, 3) THEN 1 ELSE 0 END IS_PROCESSED, "
                    + "CASE WHEN EXISTS (SELECT 1 FROM WF_RUN_ROUTING_HISTORY H WHERE H.RUN_ID = R.RUN_ID AND H.SENT_BY = L.LOGIN_NAME) THEN 1 ELSE 0 END RESOURCE_STATUS, "
                    + "COALESCE(SD.APPROVAL_OF_STAGE, 0) APPROVAL_OF_STAGE, "
                    + "(SELECT COUNT(*) FROM WF_RUN_STAGE_RES_LIST C WHERE C.RUN_ID = L.RUN_ID AND C.STAGE_ID = L.STAGE_ID) USER_COUNT "
                    + "FROM WF_RUN_STAGE_RES_LIST L INNER JOIN WF_RUN R ON R.RUN_ID = L.RUN_ID AND R.STATUS = 0 "
                    + "LEFT JOIN WF_TEAM_MST M ON M.WF_TEAM_ID = R.WF_TEAM_ID "
                    + "LEFT JOIN WF_TEAM_STAGE_DET SD ON SD.WF_TEAM_ID = R.WF_TEAM_ID AND SD.STAGE_ID = L.STAGE_ID "
                    + "LEFT JOIN WF_RUN_STAGE_STATUS S ON S.RUN_ID = R.RUN_ID AND S.STAGE_ID = L.STAGE_ID "
                    + "LEFT JOIN DOC_INFO D ON R.OBJECT_TYPE = 'DOC' AND D.IDOC_ID = R.OBJECT_ID "
                    + "LEFT JOIN ALRARO_DETAILS T ON R.OBJECT_TYPE = 'TSK' AND T.TASK_ID = R.OBJECT_ID "
                    + "WHERE L.LOGIN_NAME = @p0", sLoginName);
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetUserWiseStageInfo", "cWorkFlow", "Nucleus_GateWay");
                return -1;
            }
        }
    }
}

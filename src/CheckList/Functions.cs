using System;
using System.Data;
using Shared;

namespace CheckList
{
    /// <summary>The suite's check lists (CHECK_LIST_MSTR, CHECK_LIST_ITEMS) as the task jobs read them.</summary>
    public class Functions
    {
        private Tools oTools;

        public Functions(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// riReady: 1 where every mandatory item of the check list is ticked off, else 0. Returns 1, or -1 with rsErr
        /// set (also where the check list does not exist).
        /// </summary>
        public int GetStatus(int iCheckListId, ref int riReady, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT COUNT(I.ITEM_NO) FILTER (WHERE I.IS_MANDATORY = 1 AND I.IS_COMPLETED <> 1) FROM CHECK_LIST_MSTR M "
                    + "LEFT JOIN CHECK_LIST_ITEMS I ON I.CHECKLIST_ID = M.CHECKLIST_ID WHERE M.CHECKLIST_ID = @p0 GROUP BY M.CHECKLIST_ID", iCheckListId);
                if (oDt.Rows.Count == 0) throw new Exception("The check list " + iCheckListId + " does not exist.");
                riReady = oTools.ConvertToInt(oDt.Rows[0][0]) == 0 ? 1 : 0;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetStatus", "Functions", "CheckList");
                return -1;
            }
        }
    }
}

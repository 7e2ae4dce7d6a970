/*
 * Loads the rules of a smart-folder type and subtype once in the constructor, so bHasRules can be
 * read before the dialog is shown. At load the rules are bound to a single-pick list with the
 * current rule pre-marked. OK copies the first picked row into iRuleID, iRuleType and sRuleName.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Search;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Picks a system / custom rule of a smart-folder type and subtype (PF_SYSTEM_CRITERIA). bHasRules tells
    /// whether the type has any. iRuleID / iRuleType open current; on OK they and sRuleName hold the pick.
    /// </summary>
    public class frmSystemCriteria : Form
    {
        private Tools oTools;
        private readonly PickList oList;
        private readonly DataTable oDtRules = new DataTable();

        public bool bHasRules = false;
        public int iRuleID = 0;
        public int iRuleType = 0;
        public string sRuleName = string.Empty;

        public frmSystemCriteria(ref Tools roTools, int iFolderType, int iFolderSubType, int iSysCriteriaID)
        {
            oTools = roTools;
            iRuleID = iSysCriteriaID;
            oList = new PickList(this, "System / Custom Rules");
            try
            {
                // COALESCE makes rules with no subtype match when iFolderSubType is 0.
                oDtRules = oTools.Query("SELECT SYS_CRITERIA_ID, SYS_CRITERIA_NAME, RULE_TYPE FROM PF_SYSTEM_CRITERIA "
                    + "WHERE OBJECT_TYPE = @p0 AND COALESCE(OBJECT_SUB_TYPE, 0) = @p1 ORDER BY SYS_CRITERIA_NAME", iFolderType, iFolderSubType);
                bHasRules = oDtRules.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                // A failed query is only logged; oDtRules stays the empty table it was created as,
                // and bHasRules stays false.
                oTools.ErrorLog(ex.ToString(), ex.Message, "frmSystemCriteria", Name, "Utilities");
            }
            Load += (s, e) => oList.Bind(oDtRules, false, null, "SYS_CRITERIA_ID", new[] { iRuleID.ToString() }, "SYS_CRITERIA_ID", "RULE_TYPE");
            oList.btnOK.Click += btnOK_Click;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DataTable oDt = oList.Picked();
            // With nothing picked, the current values are kept.
            if (oDt.Rows.Count == 0) return;
            iRuleID = Convert.ToInt32(oDt.Rows[0]["SYS_CRITERIA_ID"]);
            iRuleType = oTools.ConvertToInt(oDt.Rows[0]["RULE_TYPE"]);
            sRuleName = Convert.ToString(oDt.Rows[0]["SYS_CRITERIA_NAME"]);
        }
    }
}

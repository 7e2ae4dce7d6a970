/*
 * Two pick dialogs built on PickForm, one for task rules and one for work-breakdown levels. Each
 * overrides Fill to bind a query result to the shared pick list, with ticking only when
 * AllowMultiple is set, and pre-marks the ids parsed from its selected-id string. Each OK handler
 * stores the picked rows in a new DataSet and copies the first picked row's id and text into the
 * single-pick fields.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Search;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Picks task rules (RULE_ID, RULE_DESCRIPTION of ALRARO_TASK_RULES). Single: iRuleID / sRuleDesc. AllowMultiple:
    /// the ticked rows in oDsRuleSetRef; sSelectedRuleId (ids) open ticked.
    /// </summary>
    public class frmRuleSetSearch : PickForm
    {
        public bool AllowMultiple = false;
        public string sSelectedRuleId = string.Empty;
        public DataSet oDsRuleSetRef = null;
        public int iRuleID = 0;
        public string sRuleDesc = string.Empty;

        public frmRuleSetSearch(ref Tools roTools)
            : base(roTools, "Rule Search")
        {
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            // DISTINCT keeps one row per rule id and description pair, even if the table repeats
            // them.
            oList.Bind(oTools.Query("SELECT DISTINCT RULE_ID, RULE_DESCRIPTION FROM ALRARO_TASK_RULES ORDER BY RULE_DESCRIPTION"),
                AllowMultiple, "ICHK", "RULE_ID", PickList.Split(sSelectedRuleId), "RULE_ID");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            oDsRuleSetRef = new DataSet();
            oDsRuleSetRef.Tables.Add(oList.Picked());
            // With nothing picked, the DataSet is still replaced by one holding an empty table,
            // while iRuleID and sRuleDesc keep their earlier values.
            if (oDsRuleSetRef.Tables[0].Rows.Count == 0) return;
            // With several rows ticked, the single-pick fields take the first picked row.
            iRuleID = Convert.ToInt32(oDsRuleSetRef.Tables[0].Rows[0]["RULE_ID"]);
            sRuleDesc = Convert.ToString(oDsRuleSetRef.Tables[0].Rows[0]["RULE_DESCRIPTION"]);
        }
    }

    /// <summary>
    /// Picks work-breakdown levels: tasks of ALRARO_DETAILS that are the parent of others (TASK_ID, TASK_NAME).
    /// Single: iTaskId / sTasklevel. AllowMultiple: the ticked rows in oDsWBSlevelRef; sSelectedLevelId opens ticked.
    /// </summary>
    public class frmWBSlevelSearch : PickForm
    {
        public bool AllowMultiple = false;
        public string sSelectedLevelId = string.Empty;
        public DataSet oDsWBSlevelRef = null;
        public int iTaskId = 0;
        public string sTasklevel = string.Empty;

        public frmWBSlevelSearch(ref Tools roTools)
            : base(roTools, "Work Breakdown Levels")
        {
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            // EXISTS keeps only tasks that at least one row names as PARENT_ID, so tasks with no
            // children are not listed.
            oList.Bind(oTools.Query("SELECT P.TASK_ID, P.TASK_NAME FROM ALRARO_DETAILS P WHERE EXISTS "
                + "(SELECT 1 FROM ALRARO_DETAILS C WHERE C.PARENT_ID = P.TASK_ID) ORDER BY P.TASK_NAME"),
                AllowMultiple, "ICHK", "TASK_ID", PickList.Split(sSelectedLevelId), "TASK_ID");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            oDsWBSlevelRef = new DataSet();
            oDsWBSlevelRef.Tables.Add(oList.Picked());
            if (oDsWBSlevelRef.Tables[0].Rows.Count == 0) return;
            iTaskId = Convert.ToInt32(oDsWBSlevelRef.Tables[0].Rows[0]["TASK_ID"]);
            sTasklevel = Convert.ToString(oDsWBSlevelRef.Tables[0].Rows[0]["TASK_NAME"]);
        }
    }
}

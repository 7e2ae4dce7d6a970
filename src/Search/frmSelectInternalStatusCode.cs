using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Search
{
    /// <summary>
    /// Picks internal approval status codes of INT_STAT_MSTR (INTR_STAT_ID, INTR_STAT_CODE, INTR_STAT_DESC).
    /// coDs: the picked row, or with bCallForMultiSel every row with its CHK flag (1 = ticked); sSelIDs open ticked.
    /// </summary>
    public class frmSelectInternalStatusCode : PickForm
    {
        public bool bCallForPF = false;
        public bool bCallForMultiSel = false;
        public bool bCallFromDocSearch = false;
        public string sSelIDs = string.Empty;
        public DataSet coDs = null;

        public frmSelectInternalStatusCode(ref Tools roTools)
            : base(roTools, "Select Internal Approval Status Code")
        {
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            DataTable oDt = oTools.Query("SELECT INTR_STAT_ID, INTR_STAT_CODE, INTR_STAT_DESC FROM INT_STAT_MSTR ORDER BY INTR_STAT_CODE");
            oList.Bind(oDt, bCallForMultiSel, "CHK", "INTR_STAT_ID", PickList.Split(sSelIDs), "INTR_STAT_ID");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            DataTable oDtPicked = oList.Picked();
            coDs = new DataSet();
            coDs.Tables.Add(bCallForMultiSel ? oList.oDtList.Copy() : oDtPicked);
        }
    }
}

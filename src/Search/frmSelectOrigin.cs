using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Search
{
    /// <summary>
    /// Picks origins (customers, vendors, other units, disciplines) from ORIGIN. Single pick: iOriginID,
    /// iOriginType (ORIGIN, -1 when nothing is picked), sOriginCode, sOriginName. bIsMultySelect: the ticked rows
    /// in oDsSelected. sSelOriginIDs / sSelOriginNames name the rows ticked or current when it opens.
    /// </summary>
    public class frmSelectOrigin : PickForm
    {
        public bool bIsMultySelect = false;
        public string sSelOriginIDs = string.Empty;
        public string sSelOriginNames = string.Empty;
        public int iOriginID = 0;
        public int iOriginType = -1;
        public string sOriginCode = string.Empty;
        public string sOriginName = string.Empty;
        public DataSet oDsSelected = new DataSet();

        public frmSelectOrigin(ref Tools roTools)
            : base(roTools, "Select Origin")
        {
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            DataTable oDt = oTools.Query("SELECT ORIGIN_ID, ORIGIN, ORIGIN_TYPE, ORIGIN_CODE, ORIGIN_NAME FROM ORIGIN ORDER BY ORIGIN, ORIGIN_CODE");
            bool bByName = sSelOriginIDs.Trim().Length == 0 && sSelOriginNames.Trim().Length > 0;
            oList.Bind(oDt, bIsMultySelect, "ICHK", bByName ? "ORIGIN_NAME" : "ORIGIN_ID",
                PickList.Split(bByName ? sSelOriginNames : sSelOriginIDs), "ORIGIN");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            DataTable oDt = oList.Picked();
            oDsSelected = new DataSet();
            oDsSelected.Tables.Add(oDt);
            if (oDt.Rows.Count > 0)
            {
                iOriginID = Convert.ToInt32(oDt.Rows[0]["ORIGIN_ID"]);
                iOriginType = Convert.ToInt32(oDt.Rows[0]["ORIGIN"]);
                sOriginCode = Convert.ToString(oDt.Rows[0]["ORIGIN_CODE"]);
                sOriginName = Convert.ToString(oDt.Rows[0]["ORIGIN_NAME"]);
            }
        }
    }
}

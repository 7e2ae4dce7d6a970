/*
 * Lists every ORDER_SYSTEM row with its group description and order number, sorted by order then
 * code. It binds them to the shared pick list and, on OK, copies the picked rows into a new
 * DataSet in coDs. Fill chooses which rows open ticked. With no sSelectedCodesIDs, the
 * constructor's group codes are matched against SYSTEM_CODE; otherwise the IDs are matched against
 * GROUP_ID. Each split value has its single quotes trimmed, so 'A1' matches A1.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Search
{
    /// <summary>
    /// Picks systems of the project structures (ORDER_SYSTEM): coDs gets the picked rows (GROUP_ID = ORD_SYS_ID,
    /// SYSTEM_CODE, ...), and stays null on Cancel. bForMultySearch ticks several; sSelectedCodesIDs open ticked.
    /// </summary>
    public class frmOrderStructure : PickForm
    {
        private readonly string sGroupCodes;

        public bool bForMultySearch = false;
        public string sSelectedCodesIDs = string.Empty;
        public DataSet coDs = null;

        public frmOrderStructure(ref Tools roTools, ref string rsGroupCodes)
            : base(roTools, "Project Structure")
        {
            // A null code list becomes empty, so Fill always hands a string to PickList.Split.
            sGroupCodes = rsGroupCodes ?? string.Empty;
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            DataTable oDt = oTools.Query("SELECT OS.ORD_SYS_ID AS GROUP_ID, OS.SYSTEM_CODE, PGM.GROUP_DESC, OM.ORDER_NO FROM ORDER_SYSTEM OS "
                + "LEFT JOIN PART_GROUP_MSTR PGM ON PGM.GROUP_CODE = OS.SYSTEM_CODE LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = OS.ORDER_ID "
                + "ORDER BY OM.ORDER_NO, OS.SYSTEM_CODE");
            // IDs of only spaces count as none, so the group codes decide the ticks.
            bool bByCode = sSelectedCodesIDs.Trim().Length == 0;
            oList.Bind(oDt, bForMultySearch, "ICHK", bByCode ? "SYSTEM_CODE" : "GROUP_ID",
                PickList.Split(bByCode ? sGroupCodes : sSelectedCodesIDs).Select(s => s.Trim('\'')), "GROUP_ID");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // When the list was never bound, OK leaves coDs null, exactly as Cancel does.
            if (oList.oDtList == null) return;
            coDs = new DataSet();
            coDs.Tables.Add(oList.Picked());
        }
    }
}

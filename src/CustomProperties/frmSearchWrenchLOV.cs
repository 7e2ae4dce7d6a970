/*
 * A pick form that lists the distinct LOV_VALUE and LOV_DESCRIPTION pairs of one characteristic
 * from CUSTOM_LOV_MSTR. Fill supplies the rows to the base PickForm's list, and the OK click
 * copies the picked LOV_VALUE into sSelectedValue for the caller.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Search;
using Shared;

namespace CustomProperties
{
    /// <summary>
    /// Picks one value of a characteristic's list (CUSTOM_LOV_MSTR of the CHAR_ID); OK hands its LOV_VALUE back as
    /// sSelectedValue.
    /// </summary>
    public class frmSearchWrenchLOV : PickForm
    {
        private readonly int iCharID;

        public string sSelectedValue = string.Empty;

        public frmSearchWrenchLOV(ref Tools roTools, int iLovType, int iCharId)
            : base(roTools, "Select Value")
        {
            iCharID = iCharId;
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            DataTable oDt = oTools.Query("SELECT DISTINCT LOV_VALUE, LOV_DESCRIPTION FROM CUSTOM_LOV_MSTR WHERE CHAR_ID = @p0 ORDER BY LOV_VALUE", iCharID);
            oList.Bind(oDt, false, null, "LOV_VALUE", null);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Where the list holds no table, the click leaves sSelectedValue as it was.
            if (oList.oDtList == null) return;
            DataTable oDt = oList.Picked();
            // With no row picked, the value goes back to empty, so an earlier pick does not
            // remain.
            sSelectedValue = oDt.Rows.Count > 0 ? Convert.ToString(oDt.Rows[0]["LOV_VALUE"]) : string.Empty;
        }
    }
}

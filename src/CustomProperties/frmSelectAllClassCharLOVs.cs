using System;
using System.Data;
using System.Windows.Forms;
using Search;
using Shared;

namespace CustomProperties
{
    /// <summary>
    /// Picks one list-of-values entry of a characteristic over all its classes (CUSTOM_LOV_MSTR of the CHAR_ID, or of
    /// the class too when iClassID is above 0). OK hands the picked row back as oDrSelectLovDet (LOV_ID, LOV_VALUE,
    /// LOV_DISPLAY, LOV_DESCRIPTION, CLASS_ID, CHAR_ID).
    /// </summary>
    public class frmSelectAllClassCharLOVs : PickForm
    {
        private readonly int iClassID, iCharID;

        public DataRow oDrSelectLovDet = null;

        public frmSelectAllClassCharLOVs(ref Tools roTools, int iClassId, int iCharId)
            : base(roTools, "Select Value")
        {
            iClassID = iClassId;
            iCharID = iCharId;
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            DataTable oDt = oTools.Query("SELECT LOV_DISPLAY, LOV_VALUE, LOV_DESCRIPTION, LOV_ID, CLASS_ID, CHAR_ID FROM CUSTOM_LOV_MSTR "
                + "WHERE CHAR_ID = @p0 AND (@p1 <= 0 OR CLASS_ID = @p1) ORDER BY LOV_DISPLAY", iCharID, iClassID);
            oList.Bind(oDt, false, null, "LOV_ID", null, "LOV_ID", "CLASS_ID", "CHAR_ID");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            DataTable oDt = oList.Picked();
            oDrSelectLovDet = oDt.Rows.Count > 0 ? oDt.Rows[0] : null;
        }
    }
}

using System;
using System.Data;
using System.Windows.Forms;

namespace RevisionManagement
{
    /// <summary>Revision series of the BOM settings.</summary>
    public partial class RevisionManagement
    {
        /// <summary>
        /// Lets the user pick a revision series (REV_SERIES_HDR_MST) made for eSeries: roDs gets one table with the picked
        /// row (REV_SERIES_ID, DESCR), no rows when none is picked. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int Get_RevisionSeries(WBizLogics.CEnum.RevisionSeries eSeries, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT REV_SERIES_ID, DESCR FROM REV_SERIES_HDR_MST WHERE SERIES_FOR = @p0 ORDER BY DESCR", (int)eSeries);
                roDs = new DataSet();
                using (Search.frmSearchList oForm = new Search.frmSearchList("Revision series"))
                {
                    oForm.oList.Bind(oDt, false, "ICHK", "REV_SERIES_ID", null, "REV_SERIES_ID");
                    roDs.Tables.Add(oForm.ShowDialog() == DialogResult.OK ? oForm.oList.Picked() : oDt.Clone());
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "Get_RevisionSeries", "RevisionManagement", "RevisionManagement");
                return -1;
            }
        }
    }
}

using System;
using System.Data;
using Shared;

namespace RevisionManagement
{
    /// <summary>Revision numbering of documents: a document's revision series (REV_SERIES_DTL_MSTR) gives its revision names.</summary>
    public partial class RevisionManagement
    {
        private Tools oTools;

        public RevisionManagement(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The revision a new revision of the document takes: riReviseNo its INT_REV_NO, rsRevisionNumber its name (the
        /// next EXTERNAL_REV_NO of the series, or the number where it has no series), riIndex its REV_NO_INDEX, and
        /// riPercentage the completion the document carries. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int Get_NextRevisionDetails(int iDocId, Enumerators.Document.ReviseSource eSource, ref int riReviseNo, ref int riPercentage,
            ref string rsRevisionNumber, ref int riIndex, ref string rsErr)
        {
            try
            {
                DataRow oDoc = Document(iDocId);
                int iIndex = oTools.ConvertToInt(oDoc["REV_NO_INDEX"]);
                DataTable oNext = oTools.Query("SELECT INTERNAL_REV_NO, EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR WHERE REV_SERIES_ID = @p0 AND INTERNAL_REV_NO > @p1 "
                    + "ORDER BY INTERNAL_REV_NO LIMIT 1", oTools.ConvertToInt(oDoc["REV_SERIES_ID"]), iIndex);
                riReviseNo = oTools.ConvertToInt(oDoc["INT_REV_NO"]) + 1;
                riPercentage = oTools.ConvertToInt(oDoc["PERCENTAGE_COMPLETED_DOC"]);
                riIndex = oNext.Rows.Count > 0 ? oTools.ConvertToInt(oNext.Rows[0]["INTERNAL_REV_NO"]) : iIndex + 1;
                rsRevisionNumber = oNext.Rows.Count > 0 ? Convert.ToString(oNext.Rows[0]["EXTERNAL_REV_NO"]) : riReviseNo.ToString();
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "Get_NextRevisionDetails", ref rsErr);
            }
        }

        /// <summary>
        /// The revision name an approval gives the document: the EXTERNAL_REV_NO of its series at its REV_NO_INDEX, or its
        /// present REV_NO_VALUE where the series has none. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int Get_MajorRevisionNumberMappForApproval(int iDocId, ref string rsVersionNumber, ref string rsErr)
        {
            try
            {
                DataRow oDoc = Document(iDocId);
                DataTable oRev = oTools.Query("SELECT EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR WHERE REV_SERIES_ID = @p0 AND INTERNAL_REV_NO = @p1",
                    oTools.ConvertToInt(oDoc["REV_SERIES_ID"]), oTools.ConvertToInt(oDoc["REV_NO_INDEX"]));
                rsVersionNumber = oRev.Rows.Count > 0 ? Convert.ToString(oRev.Rows[0][0]) : Convert.ToString(oDoc["REV_NO_VALUE"]);
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "Get_MajorRevisionNumberMappForApproval", ref rsErr);
            }
        }

        private DataRow Document(int iDocId)
        {
            DataTable oDt = oTools.Query("SELECT INT_REV_NO, REV_NO_INDEX, REV_NO_VALUE, REV_SERIES_ID, PERCENTAGE_COMPLETED_DOC FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId);
            if (oDt.Rows.Count == 0) throw new Exception("The document " + iDocId + " does not exist.");
            return oDt.Rows[0];
        }

        private int Fail(Exception ex, string sMethod, ref string rsErr)
        {
            rsErr = ex.Message;
            oTools.ErrorLog(ex.ToString(), ex.Message, sMethod, "RevisionManagement", "RevisionManagement");
            return -1;
        }
    }
}

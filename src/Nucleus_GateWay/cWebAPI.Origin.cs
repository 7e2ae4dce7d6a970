using System;
using System.Data;
using System.Linq;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>The Master/* endpoints of origins (DOC_ORG_MSTR types, the ORIGIN view of customers, vendors, other units, disciplines).</summary>
    public partial class cWebAPI
    {
        /// <summary>The parts of an origin asked for with ORIGIN_PROPERTIES.</summary>
        public enum OriginProperty
        {
            OriginAdmin = 8
        }

        private const int FILTER_EQUAL = 13;

        /// <summary>OriginTypeList: the origin types (ORIGIN_CODE, ORIGIN_DESCRIPTION), the default one first.</summary>
        private DataResponse Master_GetOriginTypeList(DataRequest oRequest)
        {
            try
            {
                return Answer(Succeeded(), "OriginTypeList", oTools.Query("SELECT CODE AS ORIGIN_CODE, DESCR AS ORIGIN_DESCRIPTION, ID AS ORIGIN_TYPE "
                    + "FROM DOC_ORG_MSTR ORDER BY IS_DEFAULT DESC, ID"));
            }
            catch (Exception ex)
            {
                return Answer(Failed(ex.Message));
            }
        }

        /// <summary>
        /// OriginList: the origins (ORIGIN_ID, ORIGIN_TYPE, ORIGIN_CODE, ORIGIN_NAME, NO_OF_LICENSE given to the origin), of the
        /// type ORIGIN_TYPE where given, filtered by the ORIGIN (ORIGIN_ID) criteria; with ORGIN_WISE_FILTER_REQUIRED also
        /// OriginTypeList, the types of those origins.
        /// </summary>
        private DataResponse Master_GetOriginList(DataRequest oRequest)
        {
            try
            {
                object oType = Property(oRequest, "ORIGIN_TYPE");
                DataTable oDt = oTools.Query("SELECT O.ORIGIN_ID, O.ORIGIN AS ORIGIN_TYPE, O.ORIGIN_CODE, O.ORIGIN_NAME, COALESCE(L.NO_OF_LICENSE, 0) AS NO_OF_LICENSE "
                    + "FROM ORIGIN O LEFT JOIN ORIGIN_LICENSE_ALLOCATION L ON L.ORIGIN_ID = O.ORIGIN_ID WHERE (@p0 < 0 OR O.ORIGIN = @p0) ORDER BY O.ORIGIN, O.ORIGIN_CODE",
                    oType == null ? -1 : oTools.ConvertToInt(Convert.ToString(oType)));
                foreach (FilterCriteria oFilter in (oRequest.filterCriteria ?? new System.Collections.Generic.List<FilterCriteria>())
                    .Where(f => string.Equals(f.PROPERTY, "ORIGIN", StringComparison.OrdinalIgnoreCase) && f.OPERATOR == FILTER_EQUAL))
                    foreach (DataRow oRow in oDt.Select("ORIGIN_ID <> " + oTools.ConvertToInt(oFilter.PROPERTY_VALUE))) oDt.Rows.Remove(oRow);
                DataResponse oResp = Answer(Succeeded(), "OriginList", oDt);
                if (Property(oRequest, "ORGIN_WISE_FILTER_REQUIRED") != null)
                    oResp.DataList["OriginTypeList"] = oTools.Query("SELECT CODE AS ORIGIN_CODE, DESCR AS ORIGIN_DESCRIPTION, ID AS ORIGIN_TYPE FROM DOC_ORG_MSTR "
                        + "WHERE ID = ANY(@p0) ORDER BY ID", oDt.AsEnumerable().Select(r => Convert.ToInt32(r["ORIGIN_TYPE"])).Distinct().ToArray());
                return oResp;
            }
            catch (Exception ex)
            {
                return Answer(Failed(ex.Message));
            }
        }
    }
}

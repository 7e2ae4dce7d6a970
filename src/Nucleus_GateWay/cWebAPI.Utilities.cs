/*
 * Stores and reads the current login's remembered settings in USER_CACHE_DETAILS, keyed by login,
 * cache type, item type and item id. Utilities_CreateCache writes each INPUT_MAIN row and
 * Utilities_GetCacheDetails reads one key back. Both take the login from oTools, not from the
 * request, so a user reaches only their own rows.
 */
using System;
using System.Data;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>Endpoints Utilities/...: the logged-in user's cache of remembered settings (USER_CACHE_DETAILS).</summary>
    public partial class cWebAPI
    {
        /// <summary>Stores each INPUT_MAIN row, replacing the value stored before under the same type, item type and item id.</summary>
        private DataResponse Utilities_CreateCache(CacheRequest oRequest)
        {
            // A request without INPUT_MAIN fails before anything is written. An exception from any
            // row ends the loop, and its message becomes the failed answer.
            if (oRequest.INPUT_MAIN == null) return Answer(Failed("The request has no INPUT_MAIN table."));
            try
            {
                foreach (DataRow oRow in oRequest.INPUT_MAIN.Rows)
                {
                    // ON CONFLICT on the four key columns turns a repeat into an update of the
                    // value and edit time, so storing the same key twice leaves one row.
                    oTools.Execute("INSERT INTO USER_CACHE_DETAILS (LOGIN_NAME, CACHE_TYPE, CACHE_ITEM_TYPE, CACHE_ITEM_ID, CACHE_VALUE, LAST_EDITED_ON) "
                        + "VALUES (@p0, @p1, @p2, @p3, @p4, GETDATE()) ON CONFLICT (LOGIN_NAME, CACHE_TYPE, CACHE_ITEM_TYPE, CACHE_ITEM_ID) "
                        + "DO UPDATE SET CACHE_VALUE = EXCLUDED.CACHE_VALUE, LAST_EDITED_ON = EXCLUDED.LAST_EDITED_ON",
                        oTools.LoginName, oTools.ConvertToInt(oRow["CACHE_TYPE"]), oTools.ConvertToInt(oRow["CACHE_ITEM_TYPE"]),
                        ItemId(oRow), Convert.ToString(oRow["CACHE_VALUE"]));
                }
                return Answer(Succeeded());
            }
            catch (Exception ex)
            {
                return Answer(Failed(ex.Message));
            }
        }

        /// <summary>The stored setting of CACHE_TYPE, CACHE_ITEM_TYPE and CACHE_ITEM_ID, as DataList "CacheDetails" (no row where none).</summary>
        private DataResponse Utilities_GetCacheDetails(DataRequest oRequest)
        {
            // A missing CACHE_ITEM_ID property is sent as an empty string, which matches rows that
            // ItemId stored for input without that column.
            DataTable oDt = oTools.Query("SELECT CACHE_TYPE, CACHE_ITEM_TYPE, CACHE_ITEM_ID, CACHE_VALUE FROM USER_CACHE_DETAILS "
                + "WHERE LOGIN_NAME = @p0 AND CACHE_TYPE = @p1 AND CACHE_ITEM_TYPE = @p2 AND CACHE_ITEM_ID = @p3",
                oTools.LoginName, oTools.ConvertToInt(Property(oRequest, "CACHE_TYPE")), oTools.ConvertToInt(Property(oRequest, "CACHE_ITEM_TYPE")),
                Convert.ToString(Property(oRequest, "CACHE_ITEM_ID")) ?? string.Empty);
            return Answer(Succeeded(), "CacheDetails", oDt);
        }

        private static string ItemId(DataRow oRow)
        {
            return oRow.Table.Columns.Contains("CACHE_ITEM_ID") ? Convert.ToString(oRow["CACHE_ITEM_ID"]) : string.Empty;
        }
    }
}

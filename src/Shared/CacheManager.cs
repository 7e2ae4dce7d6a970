using System;
using System.Collections.Generic;
using System.Data;

namespace Shared
{
    /// <summary>
    /// Master tables kept in memory for the session. Each cached master has a version number in CACHE_VERSION; a
    /// change to the master bumps it (UpdateCacheVersion), and the next read of an older copy loads the table again.
    /// Returns 1 on success, -1 with rsErr set.
    /// </summary>
    public class CacheManager
    {
        // The masters that can be cached, with the query that loads each.
        private static readonly Dictionary<string, string> oMasters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "USER_MASTER", "SELECT * FROM USER_MSTR" }
        };

        // Per database and master: the version loaded and the table.
        private static readonly Dictionary<string, KeyValuePair<int, DataTable>> oCache = new Dictionary<string, KeyValuePair<int, DataTable>>(StringComparer.OrdinalIgnoreCase);

        private Tools oTools;

        public CacheManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>The cached master sName as roDs.Tables[0] (a copy the caller may change).</summary>
        public int GetFromCache(string sName, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                string sSql;
                if (!oMasters.TryGetValue(sName, out sSql)) throw new Exception("There is no cached master " + sName + ".");
                DataTable oVersion = oTools.Query("SELECT VERSION_NO FROM CACHE_VERSION WHERE CACHE_NAME = @p0", sName);
                int iVersion = oVersion.Rows.Count == 0 ? 0 : oTools.ConvertToInt(oVersion.Rows[0][0]);
                DataTable oDt;
                lock (oCache)
                {
                    KeyValuePair<int, DataTable> oEntry;
                    string sKey = oTools.ConnectionString + "|" + sName;
                    if (!oCache.TryGetValue(sKey, out oEntry) || oEntry.Key != iVersion)
                    {
                        oEntry = new KeyValuePair<int, DataTable>(iVersion, oTools.Query(sSql));
                        oCache[sKey] = oEntry;
                    }
                    oDt = oEntry.Value.Copy();
                }
                oDt.TableName = sName;
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetFromCache", "CacheManager", "Shared");
                return -1;
            }
        }

        /// <summary>Marks the cached master sName as changed, so that every session loads it again.</summary>
        public int UpdateCacheVersion(string sName, ref string rsErr)
        {
            try
            {
                if (oTools.Execute("UPDATE CACHE_VERSION SET VERSION_NO = VERSION_NO + 1, LAST_EDITED_ON = GETDATE() WHERE CACHE_NAME = @p0", sName) == 0)
                    oTools.Execute("INSERT INTO CACHE_VERSION (CACHE_NAME, VERSION_NO, LAST_EDITED_ON) VALUES (@p0, 1, GETDATE())", sName);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "UpdateCacheVersion", "CacheManager", "Shared");
                return -1;
            }
        }
    }
}

using System;
using System.Data;

namespace Shared
{
    // TEMPORARY (part prefs7): GetNextID as branch docs9 writes it in Tools.Docs.cs, which has not landed yet. Delete this
    // file when Tools.Docs.cs comes in.
    public partial class Tools
    {
        /// <summary>The next value of the counter column sColumn of the one-row table sTable (SYS_COUNTERS), counted up.</summary>
        public int GetNextID(string sColumn, string sTable, ref int riId, ref string rsErr)
        {
            try
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(sColumn + sTable, "^[A-Za-z_0-9]+$")) throw new ArgumentException("Bad counter " + sTable + "." + sColumn);
                DataTable oDt = Query("UPDATE " + sTable + " SET " + sColumn + " = COALESCE(" + sColumn + ", 1) + 1 RETURNING " + sColumn + " - 1");
                if (oDt.Rows.Count == 0)
                {
                    Execute("INSERT INTO " + sTable + " (" + sColumn + ") VALUES (2)");
                    riId = 1;
                }
                else riId = Convert.ToInt32(oDt.Rows[0][0]);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "GetNextID", "Tools", "Shared");
                return -1;
            }
        }
    }
}

/*
 * Finds the first mandatory characteristic row that lacks a value and names it in rsErr.
 */
using System;
using System.Data;
using System.Linq;

namespace CustomProperties
{
    /// <summary>Custom: the users part.</summary>
    public partial class Custom
    {
        /// <summary>0 where a mandatory property (IS_MANDATORY 1) of roDs.Tables[0] has no CHAR_VALUE, else 1.</summary>
        public int CheckMandatoryEntered(DataSet roDs, ref string rsErr)
        {
            if (roDs == null || roDs.Tables.Count == 0 || !roDs.Tables[0].Columns.Contains("IS_MANDATORY")) return 1;
            // IS_MANDATORY is compared as text, so a stored 1 matches whether it is a number or a
            // string. A blank or whitespace-only value counts as missing, and so does every
            // mandatory row when the table has no CHAR_VALUE column.
            DataRow oMissing = roDs.Tables[0].AsEnumerable().FirstOrDefault(r => Convert.ToString(r["IS_MANDATORY"]) == "1"
                && (!roDs.Tables[0].Columns.Contains("CHAR_VALUE") || string.IsNullOrWhiteSpace(Convert.ToString(r["CHAR_VALUE"]))));
            if (oMissing == null) return 1;
            rsErr = "A value is needed for " + (roDs.Tables[0].Columns.Contains("CHAR_NAME") ? Convert.ToString(oMissing["CHAR_NAME"]) : "a mandatory property") + ".";
            return 0;
        }
    }
}

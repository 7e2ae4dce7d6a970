using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using ReturnCode_Nucleus = Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Nucleus_GateWay
{
    public partial class cUtilities
    {
        /// <summary>Object type: the query of its master row, by the object's id.</summary>
        private static readonly Dictionary<int, string> oMailObjects = new Dictionary<int, string>
        {
            { (int)Shared.NucleusEnumerators.Nucleus_Objects.PartMaster, "SELECT * FROM PART_MASTER WHERE PART_ID = @p0" }
        };

        /// <summary>
        /// Fills the placeholders [FIELD] of each mail text (subject, message) with that field of the object's
        /// master row; a placeholder the row has no field for stays as written.
        /// </summary>
        public ReturnCode_Nucleus MailMessageInterpreter(ref string[] rsaText, int iObjectType, int iObjectId, ref string rsErr, int iServerId,
            int iRefRoutingId, int iRoutingId)
        {
            try
            {
                string sQuery;
                if (rsaText == null || !oMailObjects.TryGetValue(iObjectType, out sQuery)) return ReturnCode_Nucleus.Success;
                DataTable oDt = oTools.Query(sQuery, iObjectId);
                if (oDt.Rows.Count == 0) return ReturnCode_Nucleus.Success;
                DataRow oRow = oDt.Rows[0];
                for (int i = 0; i < rsaText.Length; i++)
                {
                    if (string.IsNullOrEmpty(rsaText[i])) continue;
                    rsaText[i] = Regex.Replace(rsaText[i], @"\[([A-Za-z_][A-Za-z0-9_]*)\]",
                        m => oDt.Columns.Contains(m.Groups[1].Value) ? Convert.ToString(oRow[m.Groups[1].Value]) : m.Value);
                }
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCode_Nucleus.Failure;
            }
        }
    }
}

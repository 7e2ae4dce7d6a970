using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cUtilities: the mail part (placeholders of mail texts).</summary>
    public partial class cUtilities
    {
        /// <summary>Object type: the query of its master row, whose fields fill the placeholders [FIELD].</summary>
        private static readonly Dictionary<int, string> oMailObjects = new Dictionary<int, string>
        {
            { (int)Shared.NucleusEnumerators.Nucleus_Objects.PartMaster, "SELECT * FROM PART_MASTER WHERE PART_ID = @p0" }
        };

        /// <summary>
        /// Fills the &lt;&lt;placeholders&gt;&gt; of each text of rasTexts (subject, message, ...) in place with the properties
        /// of the object (iObjectType as Nucleus_Objects or a mail-mapping object type, iObjectId), through the database
        /// function MAIL_MESSAGEINTERPRET; for a part also the placeholders [FIELD] with that field of its master row
        /// (a placeholder the row has no field for stays as written). Returns Success, or Failure with rsErr set.
        /// </summary>
        public ReturnCode_Nucleus MailMessageInterpreter(ref string[] rasTexts, int iObjectType, int iObjectId, ref string rsErr)
        {
            return MailMessageInterpreter(ref rasTexts, iObjectType, iObjectId, ref rsErr, oTools.ServerID, 0, 0);
        }

        /// <summary>As above; the routing ids fill the placeholders of the workflow routing.</summary>
        public ReturnCode_Nucleus MailMessageInterpreter(ref string[] rasTexts, int iObjectType, int iObjectId, ref string rsErr, int iServerId, int iRoutingId, int iRoutingSubId)
        {
            try
            {
                if (rasTexts == null) return ReturnCode_Nucleus.Success;
                for (int i = 0; i < rasTexts.Length; i++)
                {
                    if (string.IsNullOrEmpty(rasTexts[i]) || (!rasTexts[i].Contains("<<") && !rasTexts[i].Contains("&lt"))) continue;
                    DataTable oDt = oTools.Query("SELECT MESSAGE FROM MAIL_MESSAGEINTERPRET(@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                        rasTexts[i], iObjectId, iObjectType.ToString(), i == 0 ? "SUBJECT" : "MESSAGE", iServerId, iRoutingId, iRoutingSubId);
                    if (oDt.Rows.Count > 0) rasTexts[i] = oDt.Rows[0][0].ToString();
                }
                string sQuery;
                if (!oMailObjects.TryGetValue(iObjectType, out sQuery)) return ReturnCode_Nucleus.Success;
                DataTable oRow = oTools.Query(sQuery, iObjectId);
                if (oRow.Rows.Count == 0) return ReturnCode_Nucleus.Success;
                for (int i = 0; i < rasTexts.Length; i++)
                {
                    if (string.IsNullOrEmpty(rasTexts[i])) continue;
                    rasTexts[i] = Regex.Replace(rasTexts[i], @"\[([A-Za-z_][A-Za-z0-9_]*)\]",
                        m => oRow.Columns.Contains(m.Groups[1].Value) ? Convert.ToString(oRow.Rows[0][m.Groups[1].Value]) : m.Value);
                }
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "MailMessageInterpreter", "cUtilities", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }
    }
}

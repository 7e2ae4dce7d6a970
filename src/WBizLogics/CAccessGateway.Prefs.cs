using System;
using System.Text.RegularExpressions;

namespace WBizLogics
{
    /// <summary>Counts of the business-logic layer (the settings dialogs ask how many setting rows exist).</summary>
    public static partial class CAccessGateway
    {
        /// <summary>The number of rows of sTable (matching sWhere where given) in riCount. Returns OK, or Failed with rsErr set.</summary>
        public static CEnum.ReturnCodes GetCount(string sTable, string sWhere, ref int riCount, ref string rsErr)
        {
            try
            {
                if (!Regex.IsMatch(sTable ?? string.Empty, "^[A-Za-z_][A-Za-z0-9_]*$")) throw new ArgumentException("Bad table name " + sTable);
                string sValue = string.Empty;
                if (moTools.GetFieldValue("COUNT(*)", sTable, sWhere, ref sValue, ref rsErr) != 1) return CEnum.ReturnCodes.Failed;
                riCount = moTools.ConvertToInt(sValue);
                return CEnum.ReturnCodes.OK;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }
    }
}

using System;

namespace WBizLogics
{
    /// <summary>
    /// The business-logic layer's access to the database: the Tools of the login (set when the login
    /// initialises the layer) and small reads on it.
    /// </summary>
    public static partial class CAccessGateway
    {
        /// <summary>The database server's date and time ("yyyy-MM-dd HH:mm:ss") in rsDate.</summary>
        public static CEnum.ReturnCodes GetDate(ref string rsDate, ref string rsErr)
        {
            return moTools.GetDate(ref rsDate, ref rsErr) == 1 ? CEnum.ReturnCodes.Success : CEnum.ReturnCodes.Failed;
        }

        /// <summary>The value of sField in the first row of sTable matching sWhere ("" when none).</summary>
        public static CEnum.ReturnCodes GetFieldValue(string sField, string sTable, string sWhere, ref string rsValue, ref string rsErr)
        {
            return moTools.GetFieldValue(sField, sTable, sWhere, ref rsValue, ref rsErr) == 1 ? CEnum.ReturnCodes.Success : CEnum.ReturnCodes.Failed;
        }

        /// <summary>The first column of the first row of the query ("" when none).</summary>
        public static CEnum.ReturnCodes GetFieldValue(string sSql, ref string rsValue, ref string rsErr)
        {
            return moTools.GetFieldValue(sSql, ref rsValue, ref rsErr) == 1 ? CEnum.ReturnCodes.Success : CEnum.ReturnCodes.Failed;
        }
    }
}

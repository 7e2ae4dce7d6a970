using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The input tables of the gateway's process calls: each row of INPUT_MAIN is one process (PROCESS_ID), which the
    /// call marks in _PROCESS_STATUS_ (1 done, -1 failed) and _NUCLEUS_ERROR_MESSAGE_; the other tables give a
    /// process its details through the same PROCESS_ID.
    /// </summary>
    internal static class InputSchema
    {
        /// <summary>Adds a table of the columns given as "NAME:type" (int, decimal, date; text where no type is given).</summary>
        public static DataTable Add(DataSet roDs, string sName, params string[] saColumns)
        {
            DataTable oDt = roDs.Tables.Add(sName);
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            foreach (string sColumn in saColumns)
            {
                string[] sa = sColumn.Split(':');
                Type oType = typeof(string);
                if (sa.Length > 1 && sa[1] == "int") oType = typeof(int);
                else if (sa.Length > 1 && sa[1] == "decimal") oType = typeof(decimal);
                else if (sa.Length > 1 && sa[1] == "date") oType = typeof(DateTime);
                oDt.Columns.Add(sa[0], oType);
            }
            if (sName == "INPUT_MAIN")
            {
                oDt.Columns.Add("_PROCESS_STATUS_", typeof(int));
                oDt.Columns.Add("_NUCLEUS_ERROR_MESSAGE_", typeof(string));
            }
            return oDt;
        }

        /// <summary>The rows of a detail table that belong to the process (none where the table is missing).</summary>
        public static DataRow[] Of(DataSet oDs, string sTable, object oProcessId)
        {
            if (oDs == null || !oDs.Tables.Contains(sTable)) return new DataRow[0];
            return oDs.Tables[sTable].Select("PROCESS_ID = " + Convert.ToInt32(oProcessId));
        }

        public static void Done(DataRow oRow)
        {
            oRow["_PROCESS_STATUS_"] = 1;
            oRow["_NUCLEUS_ERROR_MESSAGE_"] = DBNull.Value;
        }

        public static void Failed(DataRow oRow, string sMessage)
        {
            oRow["_PROCESS_STATUS_"] = -1;
            oRow["_NUCLEUS_ERROR_MESSAGE_"] = sMessage;
        }

        /// <summary>The value of a column, or DBNull where the row's table has no such column or it is empty text.</summary>
        public static object Value(DataRow oRow, string sColumn)
        {
            if (oRow == null || !oRow.Table.Columns.Contains(sColumn)) return DBNull.Value;
            object o = oRow[sColumn];
            if (o is string && ((string)o).Trim().Length == 0) return DBNull.Value;
            return o ?? DBNull.Value;
        }

        public static int Int(Tools oTools, DataRow oRow, string sColumn)
        {
            return oTools.ConvertToInt(Value(oRow, sColumn));
        }

        /// <summary>
        /// Runs the work of one process in its own transaction (or in the caller's, where one is open): marks the
        /// row done, or failed with the error, rolling back what the process wrote. Returns whether it was done.
        /// </summary>
        public static bool Run(Tools oTools, DataRow oRow, Action oWork)
        {
            bool bOwn = !oTools.InTransaction;
            string sErr = string.Empty;
            try
            {
                if (bOwn && oTools.DBTransaction("B", ref sErr) != 1) throw new Exception(sErr);
                oWork();
                if (bOwn && oTools.DBTransaction("C", ref sErr) != 1) throw new Exception(sErr);
                Done(oRow);
                return true;
            }
            catch (Exception ex)
            {
                if (bOwn) oTools.DBTransaction("R", ref sErr);
                Failed(oRow, ex.Message);
                oTools.ErrorLog(ex.ToString(), ex.Message, "Run", "InputSchema", "Nucleus_GateWay");
                return false;
            }
        }
    }
}

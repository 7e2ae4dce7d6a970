using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Npgsql;

namespace Shared
{
    /// <summary>
    /// The suite's tool object: settings, login state and data access. Every statement goes through
    /// DBTranslator.Translator first, so the library's SQL Server SQL runs on PostgreSQL.
    /// Members of one part of the suite stand in partial files named for the part (Tools.Login.cs, ...).
    /// </summary>
    public partial class Tools
    {
        public enum ReturnValue { FAILED = -1, SUCCESS = 1, RECORD_ADDED = 1 }

        public const string SettingsFileName = "WrenchConfig.xml";

        // Settings ---------------------------------------------------------------------------------
        public string SettingsFile;
        public string ApplicationName = "Document Management";
        public string Native = "NATIVE";
        public string ConnectionString;
        public string VaultPath;
        public string MailServer = "127.0.0.1";
        public int MailPort = 25;

        // Login state ------------------------------------------------------------------------------
        public string LoginName = string.Empty;
        public string UserName = string.Empty;
        public int ServerID = 1;
        public string LocalUserAppDataPath;
        public string sLocalDateTimeFormat = "dd/MM/yyyy HH:mm:ss";
        public string sLocalDateFormat = "dd/MM/yyyy";

        public Tools() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName)) { }

        public Tools(string sSettingsFile)
        {
            SettingsFile = sSettingsFile;
            ApplicationName = Setting("GENERAL", "APPLICATION_NAME", ApplicationName);
            NpgsqlConnectionStringBuilder oCsb = new NpgsqlConnectionStringBuilder
            {
                Host = Setting("DATABASE", "HOST", "127.0.0.1"),
                Port = ConvertToInt(Setting("DATABASE", "PORT", "5432")),
                Database = Environment.GetEnvironmentVariable("DMS_DB") ?? Setting("DATABASE", "NAME", "dms"),
                Username = Setting("DATABASE", "USER", "dms"),
                Password = Setting("DATABASE", "PASSWORD", "dms"),
                Pooling = true
            };
            ConnectionString = oCsb.ConnectionString;
            VaultPath = Setting("VAULT", "PATH", Path.Combine(Path.GetTempPath(), "dms-vault"));
            // The vault holds the files of one database: another database (DMS_DB) keeps its files in a folder of its own.
            if (Environment.GetEnvironmentVariable("DMS_DB") != null) VaultPath = Path.Combine(VaultPath, Environment.GetEnvironmentVariable("DMS_DB"));
            MailServer = Setting("MAIL", "SMTP_HOST", MailServer);
            MailPort = ConvertToInt(Setting("MAIL", "SMTP_PORT", MailPort.ToString()));
            LocalUserAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DMS");
            Directory.CreateDirectory(LocalUserAppDataPath);
        }

        /// <summary>A value of the settings file, or the default where the file has none.</summary>
        public string Setting(string sSection, string sKey, string sDefault)
        {
            string sValue = null, sErr = null;
            return Manager.ReadData(sSection, sKey, ref sValue, SettingsFile, ref sErr) == 1 ? sValue : sDefault;
        }

        // Data access ------------------------------------------------------------------------------
        private NpgsqlConnection oTransConnection;
        private NpgsqlTransaction oTransaction;

        private NpgsqlConnection OpenConnection()
        {
            if (oTransConnection != null) return oTransConnection;
            NpgsqlConnection oCon = new NpgsqlConnection(ConnectionString);
            oCon.Open();
            return oCon;
        }

        private void CloseConnection(NpgsqlConnection oCon)
        {
            if (oCon != oTransConnection) oCon.Dispose();
        }

        /// <summary>
        /// Runs each query ("NAME, SELECT ...": the part before the first comma names the table, "*" gives
        /// the default name, TS_Table and its place in roDs) into one DataTable of roDs (one per result where it has
        /// several), in order. Returns 1, or -1 with rsErr set. roDs holds this call's tables only (callers reuse one
        /// DataSet for several calls and read Tables[0] after each).
        /// </summary>
        public int GetData(string sNative, string[] saQueries, ref DataSet roDs, ref string rsErr)
        {
            // Each call hands back the results of its own queries only: callers read again into the same DataSet and take
            // Tables[0] as the new result (frmConfigureDetails, frmConfigureOperations, frmLogin, DocumentTools.AutoCad).
            roDs = new DataSet();
            NpgsqlConnection oCon = null;
            try
            {
                oCon = OpenConnection();
                foreach (string sQuery in saQueries)
                {
                    if (sQuery == null) continue;
                    string sName, sSql;
                    SplitQuery(sQuery, out sName, out sSql);
                    // A query of several statements gives a table per result, the first one named.
                    DataSet oResults = new DataSet();
                    using (NpgsqlCommand oCmd = new NpgsqlCommand(DBTranslator.Translator.Translate(sSql), oCon, oTransaction))
                    using (NpgsqlDataAdapter oDa = new NpgsqlDataAdapter(oCmd))
                    {
                        oDa.Fill(oResults);
                    }
                    if (oResults.Tables.Count == 0) oResults.Tables.Add();
                    for (int i = 0; oResults.Tables.Count > 0; i++)
                    {
                        DataTable oDt = oResults.Tables[0];
                        oResults.Tables.Remove(oDt);
                        oDt.TableName = i == 0 && sName != "*" ? sName : "TS_Table" + roDs.Tables.Count;
                        roDs.Tables.Add(oDt);
                        NormaliseColumns(oDt, sSql);
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "GetData", "Tools", "Shared");
                return -1;
            }
            finally { if (oCon != null) CloseConnection(oCon); }
        }


        /// <summary>
        /// Runs the statements in one transaction (or in the one DBTransaction began). rsaResults[i] gets the
        /// rows the i-th statement touched. Returns 1, or -1 with rsErr set and nothing kept.
        /// </summary>
        public int ExecuteSQL(string sNative, string[] saSql, ref string[] rsaResults, ref string rsErr)
        {
            NpgsqlConnection oCon = null;
            NpgsqlTransaction oTrans = null;
            try
            {
                oCon = OpenConnection();
                oTrans = oTransaction ?? oCon.BeginTransaction();
                if (rsaResults == null || rsaResults.Length < saSql.Length) rsaResults = new string[saSql.Length];
                for (int i = 0; i < saSql.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(saSql[i])) continue;
                    using (NpgsqlCommand oCmd = new NpgsqlCommand(DBTranslator.Translator.Translate(saSql[i]), oCon, oTrans))
                    {
                        rsaResults[i] = oCmd.ExecuteNonQuery().ToString();
                    }
                }
                if (oTransaction == null) oTrans.Commit();
                return 1;
            }
            catch (Exception ex)
            {
                if (oTransaction == null && oTrans != null) try { oTrans.Rollback(); } catch { }
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "ExecuteSQL", "Tools", "Shared");
                return -1;
            }
            finally
            {
                if (oTransaction == null && oTrans != null) oTrans.Dispose();
                if (oCon != null) CloseConnection(oCon);
            }
        }


        /// <summary>
        /// Runs one PostgreSQL query of the suite's own new code, its values handed in as parameters @p0, @p1, ...
        /// (joins the transaction DBTransaction began). Throws on failure.
        /// </summary>
        public DataTable Query(string sSql, params object[] oaValues)
        {
            NpgsqlConnection oCon = OpenConnection();
            try
            {
                using (NpgsqlCommand oCmd = Command(sSql, oCon, oaValues))
                using (NpgsqlDataAdapter oDa = new NpgsqlDataAdapter(oCmd))
                {
                    DataTable oDt = new DataTable();
                    oDa.Fill(oDt);
                    NormaliseColumns(oDt, sSql);
                    return oDt;
                }
            }
            finally { CloseConnection(oCon); }
        }

        /// <summary>As Query, for a statement: returns the rows it touched.</summary>
        public int Execute(string sSql, params object[] oaValues)
        {
            NpgsqlConnection oCon = OpenConnection();
            try
            {
                using (NpgsqlCommand oCmd = Command(sSql, oCon, oaValues)) return oCmd.ExecuteNonQuery();
            }
            finally { CloseConnection(oCon); }
        }

        private NpgsqlCommand Command(string sSql, NpgsqlConnection oCon, object[] oaValues)
        {
            NpgsqlCommand oCmd = new NpgsqlCommand(sSql, oCon, oTransaction);
            for (int i = 0; i < oaValues.Length; i++)
            {
                NpgsqlParameter oParam = oCmd.Parameters.AddWithValue("p" + i, oaValues[i] ?? DBNull.Value);
                // Text goes untyped, so the database takes it as the column's type (citext compares case-insensitively).
                if (oaValues[i] is string) oParam.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
            }
            return oCmd;
        }

        /// <summary>"B" begins a transaction that later GetData/ExecuteSQL calls join, "C" commits, "R" rolls back.</summary>
        public int DBTransaction(string sMode, ref string rsErr)
        {
            try
            {
                switch ((sMode ?? string.Empty).ToUpperInvariant())
                {
                    case "B":
                        if (oTransaction != null) return 1;
                        oTransConnection = new NpgsqlConnection(ConnectionString);
                        oTransConnection.Open();
                        oTransaction = oTransConnection.BeginTransaction();
                        return 1;
                    case "C":
                    case "R":
                        if (oTransaction == null) return 1;
                        if (sMode.ToUpperInvariant() == "C") oTransaction.Commit(); else oTransaction.Rollback();
                        return 1;
                    default:
                        rsErr = "Unknown transaction mode " + sMode;
                        return -1;
                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
            finally
            {
                if (sMode != null && sMode.ToUpperInvariant() != "B" && oTransaction != null)
                {
                    oTransaction.Dispose(); oTransaction = null;
                    oTransConnection.Dispose(); oTransConnection = null;
                }
            }
        }

        /// <summary>The first column of the first row of the query, or "" where it has none. Returns 1 or -1.</summary>
        public int GetFieldValue(string sSql, ref string rsValue, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            if (GetData(Native, new[] { "*," + sSql }, ref oDs, ref rsErr) != 1) return -1;
            DataTable oDt = oDs.Tables[0];
            rsValue = oDt.Rows.Count > 0 && oDt.Columns.Count > 0 ? Convert.ToString(oDt.Rows[0][0]) : string.Empty;
            return 1;
        }

        public int GetFieldValue(string sField, string sTable, string sWhere, ref string rsValue, ref string rsErr)
        {
            return GetFieldValue("SELECT " + sField + " FROM " + sTable + (string.IsNullOrEmpty(sWhere) ? "" : " WHERE " + sWhere), ref rsValue, ref rsErr);
        }

        public int GetFieldValue(string sField, string sTable, string sWhere, ref int riValue, ref string rsErr)
        {
            string sValue = null;
            if (GetFieldValue(sField, sTable, sWhere, ref sValue, ref rsErr) != 1) return -1;
            riValue = ConvertToInt(sValue);
            return 1;
        }

        /// <summary>Escapes a value for a quoted SQL literal.</summary>
        public string CompileSQL(string sValue)
        {
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }

        /// <summary>The database server's date and time, as "yyyy-MM-dd HH:mm:ss". Returns 1 or -1.</summary>
        public int GetDate(ref string rsDate, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            if (GetData(Native, new[] { "*,SELECT GETDATE()" }, ref oDs, ref rsErr) != 1) return -1;
            rsDate = Convert.ToDateTime(oDs.Tables[0].Rows[0][0]).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return 1;
        }

        public int ConvertToInt(string sValue)
        {
            int i;
            if (int.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            decimal d;
            if (decimal.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out d)) return (int)d;
            return 0;
        }

        public int ConvertToInt(object oValue)
        {
            return oValue == null || oValue == DBNull.Value ? 0 : ConvertToInt(Convert.ToString(oValue, CultureInfo.InvariantCulture));
        }

        /// <summary>Appends the error to ErrorLog.txt in the user's application-data folder.</summary>
        public void ErrorLog(string sDetails, string sMessage, string sMethod, string sClass, string sModule)
        {
            try
            {
                string sLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "\t" + sModule + "\t" + sClass
                    + "\t" + sMethod + "\t" + sMessage + Environment.NewLine + sDetails + Environment.NewLine;
                Trace.WriteLine(sLine);
                if (!string.IsNullOrEmpty(LocalUserAppDataPath)) File.AppendAllText(Path.Combine(LocalUserAppDataPath, "ErrorLog.txt"), sLine);
            }
            catch { }
        }

        /// <summary>The status-bar message of the main window: the Host, which has no status bar, traces it.</summary>
        public void Msg(string sMessage = "")
        {
            Trace.WriteLine(sMessage);
        }

        /// <summary>The message text for the user's language; texts are kept as the code gives them.</summary>
        public string GetMessage(string sMessage, int iMessageId, bool bDefault)
        {
            return sMessage;
        }

        // Helpers of GetData ----------------------------------------------------------------------
        private static void SplitQuery(string sQuery, out string sName, out string sSql)
        {
            int iComma = sQuery.IndexOf(',');
            // "@*, SELECT ..." (a leading @ before the name) is read as "*, SELECT ...".
            string sHead = iComma < 0 ? string.Empty : sQuery.Substring(0, iComma).Trim().TrimStart('@');
            if (iComma > 0 && (sHead == "*" || Regex.IsMatch(sHead, @"^[A-Za-z_][A-Za-z0-9_]*$")) && !IsSqlStart(sHead))
            {
                sName = sHead;
                sSql = sQuery.Substring(iComma + 1);
            }
            else
            {
                sName = "*";
                sSql = sQuery;
            }
        }

        private static bool IsSqlStart(string sWord)
        {
            switch (sWord.ToUpperInvariant())
            {
                case "SELECT": case "WITH": case "EXEC": case "EXECUTE": return true;
                default: return false;
            }
        }

        /// <summary>
        /// PostgreSQL folds unquoted names to lower case: give each column back the spelling the query
        /// wrote it in, and make bigint columns (counts, sums) int, as SQL Server returns them.
        /// </summary>
        private static void NormaliseColumns(DataTable oDt, string sSql)
        {
            Dictionary<string, string> oNames = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(sSql, @"[A-Za-z_][A-Za-z0-9_]*"))
            {
                string sKey = m.Value.ToLowerInvariant();
                if (!oNames.ContainsKey(sKey) || (oNames[sKey] == sKey && m.Value != sKey)) oNames[sKey] = m.Value;
            }
            foreach (DataColumn oCol in oDt.Columns)
            {
                string sSpelt;
                // Through another name: a rename by case only leaves the table's name lookup (Merge, Contains) under the old name.
                if (oNames.TryGetValue(oCol.ColumnName, out sSpelt) && sSpelt != oCol.ColumnName)
                { oCol.ColumnName = sSpelt + "\u0001"; oCol.ColumnName = sSpelt; }
                else if (oCol.ColumnName == "?column?")
                    oCol.ColumnName = "Column" + (oCol.Ordinal + 1);
            }
            for (int i = 0; i < oDt.Columns.Count; i++)
            {
                DataColumn oCol = oDt.Columns[i];
                if (oCol.DataType != typeof(long)) continue;
                bool bFits = true;
                foreach (DataRow r in oDt.Rows)
                    if (r[oCol] != DBNull.Value && ((long)r[oCol] > int.MaxValue || (long)r[oCol] < int.MinValue)) { bFits = false; break; }
                if (!bFits) continue;
                DataColumn oNew = new DataColumn(oCol.ColumnName + "\u0002", typeof(int));
                oDt.Columns.Add(oNew);
                foreach (DataRow r in oDt.Rows) r[oNew] = r[oCol] == DBNull.Value ? (object)DBNull.Value : (int)(long)r[oCol];
                string sName = oCol.ColumnName;
                oDt.Columns.Remove(oCol);
                oNew.ColumnName = sName;
                oNew.SetOrdinal(i);
            }
            oDt.AcceptChanges();
        }
    }
}

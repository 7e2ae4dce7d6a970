using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Utilities
{
    /// <summary>MailTools: the members its files call that the first commit does not hold.</summary>
    public partial class MailTools
    {
        /// <summary>
        /// Checks the mail-info set of CreateMailDatasetTemplate: tables TO, CC (LOGIN_NAME) and ATTACHMENTS (IDOC_ID,
        /// REVISION_NO). Adds the columns the senders write back (MAIL_STATUS, REMARKS) or read (INT_REV_NO, taken from
        /// REVISION_NO) where missing. Returns 1, or -1 with rsErr naming what is missing.
        /// </summary>
        private int CheckMailInfoDatasetStructure(ref DataSet roDsMailInfo, ref string rsErr)
        {
            if (roDsMailInfo == null)
            {
                rsErr = "No mail information.";
                return -1;
            }
            foreach (string sTable in new[] { "TO", "CC" })
            {
                if (!roDsMailInfo.Tables.Contains(sTable) || !roDsMailInfo.Tables[sTable].Columns.Contains("LOGIN_NAME"))
                {
                    rsErr = "Table " + sTable + " with column LOGIN_NAME is missing.";
                    return -1;
                }
                if (!roDsMailInfo.Tables[sTable].Columns.Contains("MAIL_STATUS")) roDsMailInfo.Tables[sTable].Columns.Add("MAIL_STATUS", typeof(int));
                if (!roDsMailInfo.Tables[sTable].Columns.Contains("REMARKS")) roDsMailInfo.Tables[sTable].Columns.Add("REMARKS", typeof(string));
            }
            if (!roDsMailInfo.Tables.Contains("ATTACHMENTS") || !roDsMailInfo.Tables["ATTACHMENTS"].Columns.Contains("IDOC_ID") || !roDsMailInfo.Tables["ATTACHMENTS"].Columns.Contains("REVISION_NO"))
            {
                rsErr = "Table ATTACHMENTS with columns IDOC_ID, REVISION_NO is missing.";
                return -1;
            }
            DataTable oAttach = roDsMailInfo.Tables["ATTACHMENTS"];
            if (!oAttach.Columns.Contains("INT_REV_NO"))
            {
                oAttach.Columns.Add("INT_REV_NO", typeof(int));
                foreach (DataRow r in oAttach.Rows) r["INT_REV_NO"] = r["REVISION_NO"];
            }
            roDsMailInfo.AcceptChanges();
            return 1;
        }

        /// <summary>
        /// The files a transmittal distributes: its documents (FILE_ID holds the IDOC_ID, WRENCH_DOC 1) and its attached
        /// files (FILE_ID of TRANSMITTAL_ATTACHMENT, WRENCH_DOC 0). Returns 1, or -1 with rsErr set.
        /// </summary>
        private int GetTransmittalDistributionDet(int iTransmittalId, ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            try
            {
                roDs.Tables.Add(oTools.Query("SELECT IDOC_ID AS FILE_ID, 1 AS WRENCH_DOC FROM TRANS_DOC_DET WHERE TRANS_ID = @p0"
                    + " UNION ALL SELECT FILE_ID, 0 AS WRENCH_DOC FROM TRANSMITTAL_ATTACHMENT WHERE TRANS_ID = @p0", iTransmittalId));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>The documents of the transmittal being mailed (iTransId), with the number and revision they go out with.</summary>
        private void GetDocDetails(ref DataSet roDs)
        {
            roDs = new DataSet();
            try
            {
                roDs.Tables.Add(oTools.Query("SELECT TD.IDOC_ID, TD.INT_REV_NO, DI.DOC_NO, TD.REV_NO_VALUE FROM TRANS_DOC_DET TD "
                    + "INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TD.IDOC_ID WHERE TD.TRANS_ID = @p0", iTransId));
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetDocDetails", "MailTools", "Utilities");
            }
        }

        /// <summary>
        /// The name a transmittal gives the file of a document it sends: "DOC_NO_REVISION" with the extension of the
        /// document's file. "" (keep the stored name) where the document is not in the transmittal.
        /// </summary>
        private string getFileNameStructure(DataRow[] aoRows, int iDocId, int iRevNo, DataSet oDsDocs, int iOrderId)
        {
            if (aoRows == null || aoRows.Length == 0 || !aoRows[0].Table.Columns.Contains("DOC_NO")) return string.Empty;
            string sName = string.Empty, sErr = string.Empty;
            int iFileId = -1;
            new DocumentTools(ref oTools).Get_FileDetails(iDocId, DBNull.Value, ref sName, ref iFileId, Shared.Enumerators.Document.DocumentType.Main, false, ref sErr);
            string sRev = aoRows[0]["REV_NO_VALUE"].ToString().Trim();
            string sStructured = aoRows[0]["DOC_NO"].ToString().Trim() + (sRev.Length > 0 ? "_" + sRev : string.Empty) + Path.GetExtension(sName ?? string.Empty);
            foreach (char c in Path.GetInvalidFileNameChars()) sStructured = sStructured.Replace(c, '_');
            return sStructured;
        }

        /// <summary>
        /// Where an earlier attachment of this mail already has the file name, gives the new one the name "name(n).ext"
        /// with the first free n. The slot of the new attachment is the last filled one of rasPaths.
        /// </summary>
        private void CheckDuplicationAndGenerateName(ref string[] rasPaths, ref int[] raiCounts, ref string rsFileName)
        {
            int iLast = -1;
            for (int i = 0; i < rasPaths.Length; i++) if (!string.IsNullOrEmpty(rasPaths[i])) iLast = i;
            List<string> lsTaken = new List<string>();
            for (int i = 0; i < iLast; i++)
                if (!string.IsNullOrEmpty(rasPaths[i])) lsTaken.Add(Path.GetFileName(rasPaths[i].Replace('\\', '/')).ToUpperInvariant());
            string sName = rsFileName;
            int n = 0;
            while (lsTaken.Contains(sName.ToUpperInvariant()))
                sName = Path.GetFileNameWithoutExtension(rsFileName) + "(" + (++n) + ")" + Path.GetExtension(rsFileName);
            if (iLast >= 0 && iLast < raiCounts.Length) raiCounts[iLast] = n;
            rsFileName = sName;
        }

        /// <summary>
        /// Copies one attachment (DOC_INFO_ASSO row iAssoId) of a mailed document into the temp folder under a name no
        /// earlier attachment uses, and advances ctr on success. A failure is logged and the slot reused.
        /// </summary>
        private void CopySpecterFileToTempPath(string[] strAttPath, int[] iAttpath, ref string sOrginalFileName, ref int ctr, DocumentTools odTools, int iAssoId, string sStructuredFileName = "")
        {
            try
            {
                int iFileId = 0;
                string sErrFile = string.Empty;
                iRet = odTools.Get_FileDetails(iAssoId, DBNull.Value, ref sOrginalFileName, ref iFileId, Shared.Enumerators.Document.DocumentType.MAIN_DOCUMENT, bDocNoAsFileName, ref sErrFile);
                if (iRet < 0 || iFileId <= 0) throw new Exception(sErrFile);
                if (sStructuredFileName != null && sStructuredFileName.Length > 0) sOrginalFileName = sStructuredFileName;
                strAttPath[ctr] = Path.GetTempPath() + sOrginalFileName;
                CheckDuplicationAndGenerateName(ref strAttPath, ref iAttpath, ref sOrginalFileName);
                strAttPath[ctr] = Path.GetTempPath() + sOrginalFileName;
                iRet = Copy_Associated(iFileId, strAttPath[ctr], ref sErr);
                if (iRet < 0) throw new Exception(sErr);
                ctr = ctr + 1;
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "CopySpecterFileToTempPath", "MailTools", "Utilities"); }
                catch { }
            }
        }

        /// <summary>The font of the mail body (CONFIG_MAIL MAIL_FONT, MAIL_FONT_STYLE, MAIL_FONT_SIZE); empty where none is set.</summary>
        private void GetFontInformation()
        {
            string sErrFont = string.Empty;
            DataSet oDsFont = new DataSet();
            sFont = sFontStyle = sFontSize = string.Empty;
            if (oTools.GetData(oTools.Native, new[] { "*,SELECT MAIL_FONT, MAIL_FONT_STYLE, MAIL_FONT_SIZE FROM CONFIG_MAIL" }, ref oDsFont, ref sErrFont) != 1) return;
            if (oDsFont.Tables.Count == 0 || oDsFont.Tables[0].Rows.Count == 0) return;
            sFont = oDsFont.Tables[0].Rows[0]["MAIL_FONT"].ToString().Trim();
            sFontStyle = oDsFont.Tables[0].Rows[0]["MAIL_FONT_STYLE"].ToString().Trim();
            sFontSize = oDsFont.Tables[0].Rows[0]["MAIL_FONT_SIZE"].ToString().Trim();
        }

        /// <summary>
        /// The HTML form of GenerateMessageFormat: a table with a column per template field (oDsProperties.Tables[0]:
        /// FIELD_CAPTION, FIELD_NAME, in order) and a row per row of oDsInformation.Tables[0]. A field the rows lack is
        /// filled from the multi-value list values (table DOC_CUSTOM_LOV: IDOC_ID, FIELD_NAME, values) in the format of
        /// LOV_DISP_FORMAT. Returns 1, or -1 with rsErr set.
        /// </summary>
        private int GenerateMessageFormatHtmlView(DataSet oDsProperties, DataSet oDsInformation, ref string sAppendMessage, ref string rsErr)
        {
            try
            {
                if (oDsProperties == null || oDsProperties.Tables.Count == 0 || oDsProperties.Tables[0].Rows.Count == 0)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6753");
                    return -1;
                }
                DataTable oLov = oDsProperties.Tables.Count > 1 && oDsProperties.Tables[1].Columns.Contains("FIELD_NAME") ? oDsProperties.Tables[1] : null;
                string sLovColumn = "LOV_VALUE";
                DataTable oFormat = oDsProperties.Tables.Cast<DataTable>().FirstOrDefault(t => t.Columns.Contains("FORMAT_CUST_LOV"));
                if (oFormat != null && oFormat.Rows.Count > 0)
                {
                    int iFormat = oTools.ConvertToInt(oFormat.Rows[0]["FORMAT_CUST_LOV"]);
                    sLovColumn = iFormat == 1 ? "LOV_DESCRIPTION" : iFormat == 2 ? "LOV_VAL_DESC" : iFormat == 3 ? "LOV_DESC_VAL" : "LOV_VALUE";
                }
                DataTable oTable = new DataTable();
                List<string> lsFields = new List<string>();
                foreach (DataRow oField in oDsProperties.Tables[0].Rows)
                {
                    string sCaption = oField["FIELD_CAPTION"].ToString();
                    while (oTable.Columns.Contains(sCaption)) sCaption += " ";
                    oTable.Columns.Add(sCaption, typeof(string));
                    lsFields.Add(oField["FIELD_NAME"].ToString());
                }
                if (oDsInformation != null && oDsInformation.Tables.Count > 0)
                {
                    foreach (DataRow oRow in oDsInformation.Tables[0].Rows)
                    {
                        DataRow oNew = oTable.NewRow();
                        for (int i = 0; i < lsFields.Count; i++)
                        {
                            if (oRow.Table.Columns.Contains(lsFields[i])) oNew[i] = oRow[lsFields[i]].ToString();
                            else if (oLov != null && oLov.Columns.Contains(sLovColumn) && oRow.Table.Columns.Contains("IDOC_ID"))
                                oNew[i] = string.Join(",", oLov.Rows.Cast<DataRow>()
                                    .Where(l => l["FIELD_NAME"].ToString() == lsFields[i] && l["IDOC_ID"].ToString() == oRow["IDOC_ID"].ToString())
                                    .Select(l => l[sLovColumn].ToString()).ToArray());
                        }
                        oTable.Rows.Add(oNew);
                    }
                }
                sAppendMessage = oTable.Rows.Count > 0 ? CreateHTMLTable(oTable) : string.Empty;
                return 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GenerateMessageFormatHtmlView", "MailTools", "Utilities"); }
                catch { }
                return -1;
            }
        }
    }
}

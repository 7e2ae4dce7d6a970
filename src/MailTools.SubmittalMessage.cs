/*
 * Builds the subject and message text for notification mails in two cases: a submittal, found by
 * transmittal code and operation, and a correspondence, found by document id and template id. Each
 * public method sends one batched query through oTools.GetData that returns the template lookup,
 * the template header (subject and message) and the template's field list. It then names those
 * result tables and fills placeholders in the subject and message through
 * MappTransmittalPropertiestoMessage. When the template has field rows, it renders a table of
 * related file rows with GenerateMessageFormatHtmlView and puts that table where the template had
 * "<<Insert Table>>", or at the end of the message. Both methods return RECORD_FOUND only when the
 * final message is non-empty, and they report failures through rsErr instead of throwing.
 */
using System;
using System.Data;
using System.Text;


namespace Utilities
{
    public partial class MailTools
    {
        #region DM
        /// <summary>
        /// Fills sMessage and sSubject for a submittal mail. It returns RECORD_NOT_FOUND when the
        /// query reports an error, when no template is mapped to the code and operation, when the
        /// mapped id is below 1, or when the message ends up empty. Exceptions are logged and their
        /// message is copied into rsErr.
        /// </summary>
        public int GenerateMessageandSubjectforSubmittalMail(int iOperation, int iSubmitId, string sSubmitCode, ref string sMessage, ref string sSubject, ref string rsErr)
        {
            // aReturn starts as RECORD_NOT_FOUND and is raised only at the very end, so every
            // early return reports not found.
            int aReturn = (int)Shared.EnumDefs.ReturnValues.RECORD_NOT_FOUND;
            int iReturn = -1;
            string[] aQuery = null;
            DataSet oDsGetData = null;
            string sError = string.Empty;
            int iTempId = -1;
            string sHDTable = string.Empty;
            string sTableString = string.Empty;
            StringBuilder oSB;
            DataSet oDsWrenchInfo = null;
            DataSet oDsInfo = null;
            int iDocId = 0;
            int iFileId = 0;
            DataSet oDsWrenchData = new DataSet();
            string sDataTable = string.Empty;
            DataRow[] oDataRowCollect = null;
            try
            {
                oDsGetData = new DataSet();
                oSB = new StringBuilder();

                //----- Collecting mail template id -----///
                oSB.Append("*,SELECT TYPE_MAIL_TEMP_DTLS.MAIL_TMPL_ID FROM TRANSMITTAL_TYPE_MSTR ");
                oSB.Append("  LEFT JOIN TYPE_MAIL_TEMP_DTLS ON TRANSMITTAL_TYPE_MSTR.TRANS_TYPE_ID = TYPE_MAIL_TEMP_DTLS.TRANS_TYPE_ID ");
                oSB.Append("  WHERE TRANS_CODE = N'" + oTools.CompileSQL(sSubmitCode) + "' AND TYPE_MAIL_TEMP_DTLS.OPERATION_ID =" + iOperation.ToString());
                //-----Collecting message and subject -------//
                oSB.Append("  SELECT TRANS_MAIL_TMPL_ID,CODE,DESCRIPTION,SUBJECT,HEADER_MESSGE ");
                // The second statement repeats the code and operation filter as a subquery, so the
                // header comes from the same template the first statement found. Because the
                // filter uses IN, several mapped templates would give several rows, and only row 0
                // is read below.
                oSB.Append("  FROM TRANS_MAIL_TMPL_MSTR WHERE TRANS_MAIL_TMPL_ID IN(SELECT TYPE_MAIL_TEMP_DTLS.MAIL_TMPL_ID FROM ");
                oSB.Append("  TRANSMITTAL_TYPE_MSTR ");
                oSB.Append("  LEFT JOIN TYPE_MAIL_TEMP_DTLS ON TRANSMITTAL_TYPE_MSTR.TRANS_TYPE_ID = TYPE_MAIL_TEMP_DTLS.TRANS_TYPE_ID WHERE TRANS_CODE= N'" + oTools.CompileSQL(sSubmitCode) + "'AND TYPE_MAIL_TEMP_DTLS.OPERATION_ID =" + iOperation.ToString() + ");");
                oSB.Append("  SELECT TMTD.FIELD_ID,SLNO,TMTFD.FIELD_CAPTION, ");

                // ISNULL takes the field name from a custom characteristic linked to object type 0
                // when one matches the template field's name. Otherwise it falls back to the
                // template field's own FIELD_NAME.
                oSB.Append("  ISNULL(L.FIELD_NAME,TMTFD.FIELD_NAME) FIELD_NAME,TMTFD.COLUMN_LENGTH,TMTD.ALIGNMENT ");
                oSB.Append("  FROM  TRANS_MAIL_TMPL_DTLS TMTD ");
                oSB.Append("  INNER JOIN TRANS_MAIL_TMPL_MSTR TMTM ON TMTM.TRANS_MAIL_TMPL_ID=TMTD.TRANS_MAIL_TMPL_ID ");
                oSB.Append("  INNER JOIN TRANS_MAIL_TMPL_FIELD_DTLS TMTFD ");
                oSB.Append("  ON TMTD.FIELD_ID = TMTFD.FIELD_ID ");
                // OUTER APPLY keeps template fields that have no matching custom characteristic;
                // for those fields L.FIELD_NAME is NULL and the ISNULL above applies.
                oSB.Append("  OUTER APPLY\r\n" +
                                         "\t                                (\r\n" +
                                         "\t\t                                SELECT  COTCL.FIELD_NAME\r\n" +
                                         "\t\t                                FROM CUSTOM_CHAR_MSTR CCM\r\n" +
                                         "\t\t                                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COTCL ON COTCL.CHAR_ID=CCM.CHAR_ID\r\n" +
                                         "\t\t                                WHERE CCM.FIELD_NAME=TMTFD.FIELD_NAME\r\n" +
                                         "\t\t                                AND COTCL.OBJECT_TYPE=" + 0.ToString() + ")L ");
                oSB.Append("  WHERE TMTD.TRANS_MAIL_TMPL_ID  IN(SELECT TYPE_MAIL_TEMP_DTLS.MAIL_TMPL_ID FROM ");
                oSB.Append("  TRANSMITTAL_TYPE_MSTR ");
                oSB.Append("  LEFT JOIN TYPE_MAIL_TEMP_DTLS ON TRANSMITTAL_TYPE_MSTR.TRANS_TYPE_ID = TYPE_MAIL_TEMP_DTLS.TRANS_TYPE_ID ");
                oSB.Append("  WHERE TRANS_CODE= N'" + oTools.CompileSQL(sSubmitCode) + "' AND TYPE_MAIL_TEMP_DTLS.OPERATION_ID =" + iOperation.ToString() + ");");
                // All three statements travel as a single query string, so GetData returns up to
                // three result tables, in statement order.
                aQuery = new string[1];
                aQuery[0] = oSB.ToString();
                iReturn = oTools.GetData(oTools.Native, aQuery, ref oDsGetData, ref sError);
                // A call counts as failed only when the result is not RECORD_FOUND and an error
                // text came back. An empty result with no error goes on to the table checks below.
                if (iReturn != (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND && sError.Length > 0)
                {
                    rsErr = sError;
                    return aReturn;
                }
                // Tables are named by position so that later code can refer to them by name. A
                // table that never came back gets no name, which is why each later lookup first
                // checks Tables.Count.
                if (oDsGetData.Tables.Count > 0) oDsGetData.Tables[0].TableName = "TEMPLATE_INFO";
                if (oDsGetData.Tables.Count > 1) oDsGetData.Tables[1].TableName = "TEMPLATE_HEADER";
                if (oDsGetData.Tables.Count > 2) oDsGetData.Tables[2].TableName = "MAIL_DETAILS";
                // Ends here when no tables came back or the first result set is empty, meaning no
                // mail template is mapped to this transmittal code and operation.
                if (oDsGetData != null && oDsGetData.Tables.Count == 0 || oDsGetData.Tables["TEMPLATE_INFO"].Rows.Count == 0)
                {
                    aReturn = (int)Shared.EnumDefs.ReturnValues.RECORD_NOT_FOUND;
                    return aReturn;
                }
                // A NULL MAIL_TMPL_ID, which the LEFT JOIN can produce, reads as an empty string
                // and skips this check. A value that fails to parse, or parses to 0 or less, ends
                // with not found; for example "0" gives iTempId 0 and returns.
                if (oDsGetData.Tables["TEMPLATE_INFO"].Rows[0]["MAIL_TMPL_ID"].ToString().Length > 0)
                {
                    Int32.TryParse(oDsGetData.Tables["TEMPLATE_INFO"].Rows[0]["MAIL_TMPL_ID"].ToString(), out iTempId);
                    if (iTempId < 1)
                    {
                        aReturn = (int)Shared.EnumDefs.ReturnValues.RECORD_NOT_FOUND;
                        return aReturn;
                    }
                }
                if (oDsGetData.Tables.Count > 1 && oDsGetData.Tables["TEMPLATE_HEADER"].Rows.Count > 0)
                {
                    sMessage = oDsGetData.Tables["TEMPLATE_HEADER"].Rows[0]["HEADER_MESSGE"].ToString();
                    // "<<Insert Table>>" is swapped for the internal marker @#@AR_**_AR@#@. That
                    // marker stays in the text through property mapping and is replaced by the
                    // rendered field table further down.
                    if (sMessage.Contains("<<Insert Table>>")) sMessage = sMessage.Replace("<<Insert Table>>", "@#@AR_**_AR@#@");
                    sSubject = oDsGetData.Tables["TEMPLATE_HEADER"].Rows[0]["SUBJECT"].ToString();
                }
                // When a message exists, both message and subject are mapped; when only a subject
                // exists, only the subject is mapped. Mapping needs a positive submittal id,
                // otherwise the template text is kept as read.
                if (sMessage.Length > 0)
                {
                    if (iSubmitId > 0)
                    {
                        iReturn = MappTransmittalPropertiestoMessage(iSubmitId, ref sMessage, ref sError, 39);
                        iReturn = MappTransmittalPropertiestoMessage(iSubmitId, ref sSubject, ref sError, 39);
                        // After mapping, each doubled single quote is collapsed to one, so
                        // "O''Neil" becomes "O'Neil".
                        sMessage = sMessage.Replace("''", "'");
                        sSubject = sSubject.Replace("''", "'");
                    }
                }
                else if (sSubject.Length > 0)
                {
                    if (iSubmitId > 0)
                    {
                        iReturn = MappTransmittalPropertiestoMessage(iSubmitId, ref sSubject, ref sError, 39);
                        sSubject = sSubject.Replace("''", "'");
                    }
                }

                // Field rows mean the template wants a table. The file rows for the submittal are
                // loaded first, because they become the table's body.
                if (oDsGetData.Tables.Count > 2 && oDsGetData.Tables["MAIL_DETAILS"].Rows.Count > 0)
                {
                    oDsInfo = new DataSet();
                    iReturn = CollectFILESUBTYPEInfo(iSubmitId, ref oDsInfo, ref sError);
                    if (iReturn != (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND && sError.Length > 0)
                    {
                        rsErr = sError;
                        return aReturn;
                    }
                    oDsWrenchData = new DataSet();
                    // Sorting the default view by SLNO and copying it with ToTable gives the field
                    // rows in serial-number order. That copy becomes the only table of
                    // oDsWrenchData, which defines the column layout.
                    oDsGetData.Tables["MAIL_DETAILS"].DefaultView.Sort = "SLNO ASC";
                    oDsWrenchData.Tables.Add(oDsGetData.Tables["MAIL_DETAILS"].DefaultView.ToTable());
                    sTableString = string.Empty;
                    // Both formatting calls get sTableString by ref, and only the result of the
                    // second call is checked for an error.
                    iReturn = GenerateMessageFormat(oDsWrenchData, oDsInfo, ref sTableString, ref sError);
                    iReturn = GenerateMessageFormatHtmlView(oDsWrenchData, oDsInfo, ref sTableString, ref sError);
                    if (iReturn != (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND && sError.Length > 0)
                    {
                        rsErr = sError;
                        return aReturn;
                    }

                    // The table goes at the marker's position, wrapped in line breaks. Without a
                    // marker it is appended after a blank line.
                    if (sMessage.Contains("@#@AR_**_AR@#@")) sMessage = sMessage.Replace("@#@AR_**_AR@#@", "\r\n\n" + sTableString + "\r\n\n");
                    else sMessage = sMessage + "\r\n\n" + sTableString;

                }
                // Success depends only on a non-empty message. A template that has a subject but
                // no message text still returns RECORD_NOT_FOUND, even though sSubject was filled.
                if (sMessage.Length > 0) aReturn = (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND;
                return aReturn;
            }
            catch (Exception ex)
            {
                // Logging sits in its own try so that a failure inside ErrorLog cannot replace the
                // original exception; rsErr still receives ex.Message.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " MailTools");
                }
                catch
                {
                }
                rsErr = ex.Message;
                return aReturn;
            }
            finally
            {
                aQuery = null;
                oDsGetData = null;
                oDsWrenchData = null;
                oSB = null;
            }
        }
        /// <summary>
        /// Loads one row per file attached to the submittal, with its ids, original file name and
        /// document type. The INNER JOIN to FILE_INDEX drops detail rows that have no file, while
        /// the LEFT JOIN keeps files that have no document type. The method returns RECORD_FOUND
        /// and leaves rsErr untouched whatever GetData reports or throws, so the caller gets
        /// whatever oDsInfo holds.
        /// </summary>
        private int CollectFILESUBTYPEInfo(int iSubmittalId, ref DataSet oDsInfo, ref string rsErr)
        {
            int iReturn = -1;
            string[] aQuery = new string[1];
            string sError = string.Empty;
            try
            {
                aQuery[0] = "*,SELECT SD.SUBMITTAL_ID,SD.SUBMITTAL_FILE_ID,SD.SUBMITTAL_DOC_TYPE_ID,FD.ORIGINAL_F_NAME,SDT.DOC_TYPE FROM " +
                            " SUBMITTAL_DET SD INNER JOIN FILE_INDEX FD ON SD.SUBMITTAL_FILE_ID = FD.FILE_ID LEFT JOIN SUBMITTAL_DOC_TYPE SDT " +
                            "ON SD.SUBMITTAL_DOC_TYPE_ID = SDT.DOC_TYPE_ID WHERE SD.SUBMITTAL_ID =" + iSubmittalId.ToString();
                iReturn = oTools.GetData(oTools.Native, aQuery, ref oDsInfo, ref sError);

            }
            catch (Exception)
            {
            }
            return (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND;
        }
        #endregion DM
        #region CORR
        /// <summary>
        /// Fills sMessage and sSubject for a correspondence mail. The template is chosen directly
        /// by iTemplateID, and the correspondence linked to iDocumentId supplies the id used for
        /// placeholder mapping. The table body comes from the caller's oDsDocInfo, reordered when
        /// the template has a saved field order. Return and error rules match the submittal method.
        /// </summary>
        public int GenerateMessageandSubjectforWrenchCorresMail(DataSet oDsDocInfo, int iOperation, int iDocumentId, int iTemplateID, ref string sMessage, ref string sSubject, ref string rsErr)
        {
            int aReturn = (int)Shared.EnumDefs.ReturnValues.RECORD_NOT_FOUND;
            int iReturn = -1;
            string[] aQuery = null;
            DataSet oDsGetData = null;
            string sError = string.Empty;
            string sTableString = string.Empty;
            string sHTMLTable = string.Empty;
            StringBuilder oSB;
            DataSet oDsWrenchInfo = null;
            int iCorrId = 0;
            DataSet oDsWrenchData = new DataSet();
            DataTable oDTable = new DataTable();
            DataSet ODsTemp = new DataSet();
            try
            {
                oDsGetData = new DataSet();
                oSB = new StringBuilder();

                //----- Collecting correspondence id -----///
                oSB.Append("*, SELECT CORR_ID FROM DOC_CORRESPONDENCE WHERE IDOC_ID = " + iDocumentId.ToString() + "; ");
                //-----Collecting message and subject -------//
                oSB.Append("  SELECT TRANS_MAIL_TMPL_ID,CODE,DESCRIPTION,SUBJECT,HEADER_MESSGE,CATEGORY ");
                // The header is read by template id alone here, with no transmittal code or
                // operation filter.
                oSB.Append("  FROM TRANS_MAIL_TMPL_MSTR TMTM WHERE TRANS_MAIL_TMPL_ID = " + iTemplateID.ToString() + ";");
                oSB.Append("  SELECT TMTD.FIELD_ID,SLNO,TMTFD.FIELD_CAPTION,");
                oSB.Append("  ISNULL(L.FIELD_NAME,TMTFD.FIELD_NAME) FIELD_NAME,TMTFD.COLUMN_LENGTH,TMTD.ALIGNMENT ");
                oSB.Append("  FROM TRANS_MAIL_TMPL_DTLS TMTD ");
                oSB.Append("  INNER JOIN TRANS_MAIL_TMPL_MSTR TMTM ON TMTM.TRANS_MAIL_TMPL_ID=TMTD.TRANS_MAIL_TMPL_ID ");
                oSB.Append("  INNER JOIN TRANS_MAIL_TMPL_FIELD_DTLS TMTFD ");
                oSB.Append("  ON TMTD.FIELD_ID = TMTFD.FIELD_ID\r\n" +
                                              "                                    OUTER APPLY\r\n" +
                                              "\t                                 (\r\n" +
                                              "\t\t                                SELECT  COTCL.FIELD_NAME\r\n" +
                                              "\t\t                                FROM CUSTOM_CHAR_MSTR CCM\r\n" +
                                              "\t\t                                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COTCL ON COTCL.CHAR_ID=CCM.CHAR_ID\r\n" +
                                              "\t\t                                WHERE CCM.FIELD_NAME=TMTFD.FIELD_NAME\r\n" +
                                              "\t\t                                AND COTCL.OBJECT_TYPE=" + 0.ToString() + ")l \r\n" +
                                              "                                    WHERE TMTD.TRANS_MAIL_TMPL_ID = " + iTemplateID.ToString() + ";");


                aQuery = new string[1];
                aQuery[0] = oSB.ToString();
                iReturn = oTools.GetData(oTools.Native, aQuery, ref oDsGetData, ref sError);
                if (iReturn != (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND && sError.Length > 0)
                {
                    rsErr = sError;
                    return aReturn;
                }
                // Names the tables by position, as in the submittal method. Here table 0 holds
                // CORR_ID instead of a template id, and no early exit follows when it is empty.
                if (oDsGetData.Tables.Count > 0) oDsGetData.Tables[0].TableName = "CORR_DETAIL";
                if (oDsGetData.Tables.Count > 1) oDsGetData.Tables[1].TableName = "TEMPLATE_HEADER";
                if (oDsGetData.Tables.Count > 2) oDsGetData.Tables[2].TableName = "MAIL_DETAILS";
                if (oDsGetData.Tables.Count > 1 && oDsGetData.Tables["TEMPLATE_HEADER"].Rows.Count > 0)
                {
                    sMessage = oDsGetData.Tables["TEMPLATE_HEADER"].Rows[0]["HEADER_MESSGE"].ToString();
                    if (sMessage.Contains("<<Insert Table>>")) sMessage = sMessage.Replace("<<Insert Table>>", "@#@AR_**_AR@#@");
                    sSubject = oDsGetData.Tables["TEMPLATE_HEADER"].Rows[0]["SUBJECT"].ToString();
                }
                // Takes CORR_ID from the first correspondence row. When the document has none,
                // iCorrId stays 0, mapping below is skipped, and placeholders stay as the template
                // wrote them.
                if (oDsGetData != null && oDsGetData.Tables.Count > 0 && oDsGetData.Tables[0].Rows.Count > 0)
                    Int32.TryParse(oDsGetData.Tables[0].Rows[0]["CORR_ID"].ToString(), out iCorrId);
                if (sMessage.Length > 0)
                {
                    if (iCorrId > 0)
                    {
                        // Same mapping as the submittal method, but with 19 as the last argument
                        // instead of 39.
                        iReturn = MappTransmittalPropertiestoMessage(iCorrId, ref sMessage, ref sError, 19);
                        iReturn = MappTransmittalPropertiestoMessage(iCorrId, ref sSubject, ref sError, 19);
                        sMessage = sMessage.Replace("''", "'");
                        sSubject = sSubject.Replace("''", "'");
                    }
                }
                else if (sSubject.Length > 0)
                {
                    if (iCorrId > 0)
                    {
                        iReturn = MappTransmittalPropertiestoMessage(iCorrId, ref sSubject, ref sError, 19);
                        sSubject = sSubject.Replace("''", "'");
                    }
                }

                if (oDsGetData.Tables.Count > 2 && oDsGetData.Tables["MAIL_DETAILS"].Rows.Count > 0)
                {
                    // This check reads the iReturn and sError left by the mapping calls, or by
                    // GetData when no mapping ran, because nothing else has been called yet in
                    // this branch.
                    if (iReturn != (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND && sError.Length > 0)
                    {
                        rsErr = sError;
                        return aReturn;
                    }
                    oDsWrenchData = new DataSet();
                    oDsGetData.Tables["MAIL_DETAILS"].DefaultView.Sort = "SLNO ASC";
                    oDsWrenchData.Tables.Add(oDsGetData.Tables["MAIL_DETAILS"].DefaultView.ToTable());
                    sHTMLTable = string.Empty;
                    //Sort oDsDocInfo based on MAIL_TEMP_MAPP_ORDER mapping
                    if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                    {
                        oDTable = new DataTable();
                        oDTable = oDsDocInfo.Tables[0].DefaultView.ToTable();
                        oDTable = new DataView(oDsDocInfo.Tables[0]).ToTable(true, "ORIGINAL_F_NAME");

                        if (oDsDocInfo != null && oDsDocInfo.Tables.Count > 0 && oDsDocInfo.Tables[0].Rows.Count > 0)
                        {
                            string[] aMailOrder = new string[2];
                            string sMappOrder = string.Empty;
                            DataSet oDSMailMapp = null;
                            try
                            {
                                // Reads the field order saved for this template, sorted by
                                // SORT_ORDER.
                                aMailOrder[0] = "*,SELECT * FROM MAIL_TEMP_MAPP_ORDER  WHERE TEMPLATE_ID= " + iTemplateID.ToString() + "ORDER BY SORT_ORDER";
                                iReturn = oTools.GetData(oTools.Native, aMailOrder, ref oDSMailMapp, ref sError);
                                if (oDSMailMapp != null && oDSMailMapp.Tables.Count > 0 && oDSMailMapp.Tables[0].Rows.Count > 0)
                                {
                                    // Joins the FIELD_NAME values into a comma-separated sort
                                    // expression in SORT_ORDER sequence. For example, rows
                                    // DOC_TYPE then ORIGINAL_F_NAME give
                                    // "DOC_TYPE,ORIGINAL_F_NAME", which sorts ascending on each
                                    // column in turn.
                                    for (int i = 0; i < oDSMailMapp.Tables[0].Rows.Count; i++)
                                    {
                                        if (sMappOrder.ToString().Length > 0)
                                        {
                                            sMappOrder += ",";
                                            sMappOrder += oDSMailMapp.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                                        }
                                        else
                                            sMappOrder = oDSMailMapp.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                                    }
                                    // Every name in the expression must be a column of
                                    // oDsDocInfo.Tables[0], or Sort throws. The inner catch then
                                    // drops the reordering, ODsTemp stays empty, and the caller's
                                    // rows are used as given. Setting Sort also changes the
                                    // default view of the caller's own table.
                                    oDsDocInfo.Tables[0].DefaultView.Sort = sMappOrder;
                                    DataTable oDT = new DataTable();
                                    oDT = oDsDocInfo.Tables[0].DefaultView.ToTable();
                                    ODsTemp.Tables.Add(oDT);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Uses the reordered copy when one was built, and the caller's table
                        // otherwise.
                        if (ODsTemp != null && ODsTemp.Tables.Count > 0 && ODsTemp.Tables[0].Rows.Count > 0)
                        {
                            iReturn = GenerateMessageFormatHtmlView(oDsWrenchData, ODsTemp, ref sHTMLTable, ref sError);
                        }
                        else
                            iReturn = GenerateMessageFormatHtmlView(oDsWrenchData, oDsDocInfo, ref sHTMLTable, ref sError);
                    }
                    if (iReturn != (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND && sError.Length > 0)
                    {
                        rsErr = sError;
                        return aReturn;
                    }
                    // Inserts the HTML table at the marker, or appends it after a blank line, the
                    // same way as in the submittal method.
                    if (sMessage.Contains("@#@AR_**_AR@#@")) sMessage = sMessage.Replace("@#@AR_**_AR@#@", "\r\n\n" + sHTMLTable + "\r\n\n");
                    else sMessage = sMessage + "\r\n\n" + sHTMLTable;

                }
                // Success again depends only on a non-empty message; the subject does not count.
                if (sMessage.Length > 0) aReturn = (int)Shared.EnumDefs.ReturnValues.RECORD_FOUND;
                return aReturn;
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed so that the original exception's message still
                // reaches rsErr.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " MailTools");
                }
                catch
                {
                }
                rsErr = ex.Message;
                return aReturn;
            }
            finally
            {
                aQuery = null;
                oDsGetData = null;
                oDsWrenchData = null;
                oSB = null;
            }
        }
        #endregion CORR
    }
}

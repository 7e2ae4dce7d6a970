/*
 * Builds mail DataSets and sends mail about an object through SendMail_Nucleus, reporting 1 for
 * success and -1 for failure with the error text in a ref string. The SendMail overloads call one
 * another. The ones that take only a DataSet read SUBJECT and MESSAGE from its first row and pass
 * the whole set on as recipients. The recipient-table overload first expands each attachment by
 * its distribution settings in GetSpecterFileDetails, then sends once per To and CC login through
 * the single-recipient overload, which drops duplicate attachment rows with SelectDistinct. Every
 * method shares the iRet and sErr fields, so a nested call overwrites the value its caller last
 * set. Most catch blocks log through the Tools instance given to the constructor and ignore any
 * failure of that logging.
 */
namespace Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Nucleus_GateWay;

    public partial class MailTools
    {
        /// <summary>
        /// Scratch error text filled by nested calls such as CheckMailInfoDatasetStructure,
        /// Get_SpecterFileConfiguration and the single-recipient SendMail; the recipient-table
        /// SendMail copies it into the REMARKS of a row whose send failed.
        /// </summary>
        private string sErr = "";
        private int iMailID = 0;
        /// <summary>
        /// Result shared by the methods of this class: 1 for success, -1 for failure. Nested calls
        /// write it as well, so a caller can see its callee's value; for example,
        /// GetSpecterFileDetails leaves the result of the last configuration lookup here.
        /// </summary>
        private int iRet = 0;
        /// <summary>
        /// Built lazily by DsAttachFormat on the first read; from then on every read returns this
        /// same DataSet instance, so rows added by one user of the property are seen by the next.
        /// </summary>
        private DataTable oDtAttachTable = new DataTable();
        private DataSet oDsAttachFormat = new DataSet();
        /// <summary>
        /// Routing id that the SendMail overload taking eMailFrom but no routing arguments forwards
        /// to the full overload; set it before that call, otherwise 0 is sent.
        /// </summary>
        public int iNextRouteId = 0;
        private int iDocMail = 0;
        public DataTable oDtDistributionOption = null;
        public int iTransId = 0;
        public int iProjectDistribution = 0;
        public Shared.Tools oTools;
        private string sFont = string.Empty;
        private string sFontStyle = string.Empty;
        private string sFontSize = string.Empty;
        private DataSet oDs;
        private DataSet oDsFolderID;

        private int iFolderID;
        private string[] sSql;

        private string[] sStatus;
        private DataColumn oDcol;
        public int iMail_ID = -1;
        public bool bDocNoAsFileName = false;

        /// <summary>
        /// The Tools instance is kept for message lookup, data access and error logging in every
        /// method, so it must not be null; the ref parameter is only read.
        /// </summary>
        public MailTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }
        /// <summary>
        /// Copies only the listed columns from sourceRow into newRow and hands newRow back, still
        /// detached, so the caller decides when to add it to its table.
        /// </summary>
        private DataRow createRowClone(DataRow sourceRow, DataRow newRow, string[] fieldNames)
        {
            foreach (string col in fieldNames)
            {
                newRow[col] = sourceRow[col];
            }
            return newRow;
        }
        /// <summary>
        /// Compares the remembered values of the last kept row with currentRow, column by column,
        /// and stops at the first difference.
        /// </summary>
        private bool fieldValuesAreEqual(object[] lastValues, DataRow currentRow, string[] fieldNames)
        {
            bool areEqual = true;
            for (int i = 0; i < fieldNames.Length; i++)
            {
                // A null slot means no row has been kept yet, so the very first row is always
                // treated as different. Comparison uses object.Equals on the boxed values, so the
                // same int in both places counts as equal.
                if (lastValues[i] == null || !lastValues[i].Equals(currentRow[fieldNames[i]]))
                {
                    areEqual = false;
                    break;
                }
            }
            return areEqual;
        }


        /// <summary>
        /// CreateMailDatasetTemplate - Creates a dataset to store the mailinfo
        /// </summary>
        /// <param name="roDsMailInfo">output param</param>
        /// <param name="rsErr">output param</param>
        /// <returns></returns>
        public int CreateMailDatasetTemplate(ref DataSet roDsMailInfo, ref string rsErr)
        {
            // Starts as failure so that any exception below leaves -1; roDsMailInfo is replaced
            // only after all three tables are built.
            iRet = -1;
            try
            {
                DataSet oDsMailInfo = new DataSet();
                // To and CC get the same three columns: LOGIN_NAME holds the recipient, and
                // MAIL_STATUS and REMARKS are where the recipient-table SendMail writes -1 and the
                // error text for a recipient whose send failed.
                DataTable oDtTo = new DataTable("To");

                DataColumn oDcol = new DataColumn();
                oDcol.ColumnName = "LOGIN_NAME";
                oDcol.DataType = System.Type.GetType("System.String");
                oDtTo.Columns.Add(oDcol);

                oDcol = new DataColumn();
                oDcol.ColumnName = "MAIL_STATUS";
                oDcol.DataType = System.Type.GetType("System.Int32");
                oDtTo.Columns.Add(oDcol);

                oDcol = new DataColumn();
                oDcol.ColumnName = "REMARKS";
                oDcol.DataType = System.Type.GetType("System.String");
                oDtTo.Columns.Add(oDcol);

                oDsMailInfo.Tables.Add(oDtTo);
                oDsMailInfo.AcceptChanges();


                DataTable oDtCC = new DataTable("CC");

                oDcol = new DataColumn();
                oDcol.ColumnName = "LOGIN_NAME";
                oDcol.DataType = System.Type.GetType("System.String");
                oDtCC.Columns.Add(oDcol);

                oDcol = new DataColumn();
                oDcol.ColumnName = "MAIL_STATUS";
                oDcol.DataType = System.Type.GetType("System.Int32");
                oDtCC.Columns.Add(oDcol);

                oDcol = new DataColumn();
                oDcol.ColumnName = "REMARKS";
                oDcol.DataType = System.Type.GetType("System.String");
                oDtCC.Columns.Add(oDcol);

                oDsMailInfo.Tables.Add(oDtCC);
                oDsMailInfo.AcceptChanges();


                // Same two-column layout as DsAttachFormat and as the table the recipient-table
                // SendMail builds for expanded attachments.
                DataTable oDtAttach = new DataTable("ATTACHMENTS");

                DataColumn oCol = new DataColumn("IDOC_ID");
                oCol.DataType = System.Type.GetType("System.Int32");
                oDtAttach.Columns.Add(oCol);

                oCol = new DataColumn("REVISION_NO");
                oCol.DataType = System.Type.GetType("System.Int32");
                oDtAttach.Columns.Add(oCol);

                oDsMailInfo.Tables.Add(oDtAttach);
                oDsMailInfo.AcceptChanges();

                // Assigns the reference, so the caller receives this DataSet object itself.
                roDsMailInfo = oDsMailInfo; //copy the dataset
                iRet = 1;
            }
            catch (Exception e)
            {
                // On failure the caller's DataSet is left as it was and only the message text is
                // returned.
                rsErr = e.Message;
                iRet = -1;
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); }
                catch { }
            }

            return iRet;
        }
        /// <summary>
        /// Returns a new table holding each distinct combination of the given columns, with each
        /// column's type taken from the source table. It works by sorting and then keeping a row
        /// only when it differs from the last row kept.
        /// </summary>
        private DataTable SelectDistinct(DataTable SourceTable, params string[] FieldNames)
        {
            // Without at least one column, there would be nothing to compare or sort by.
            if (FieldNames == null || FieldNames.Length == 0)
                throw new ArgumentNullException("FieldNames");

            object[] lastValues = new object[FieldNames.Length];
            DataTable newTable = new DataTable();
            foreach (string fieldName in FieldNames)
                newTable.Columns.Add(fieldName, SourceTable.Columns[fieldName].DataType);

            // The empty filter selects all rows, and the sort string, e.g. "IDOC_ID, REVISION_NO",
            // orders them by those columns, so equal combinations end up next to each other. Only
            // neighbouring rows are compared below, so this ordering is what makes the result
            // distinct.
            DataRow[] orderedRows = SourceTable.Select("", string.Join(", ", FieldNames));

            foreach (DataRow row in orderedRows)
            {
                // Example with (IDOC_ID, REVISION_NO) rows (7,1), (5,1), (5,2), (5,1): after
                // sorting they read (5,1), (5,1), (5,2), (7,1), and the rows kept are (5,1), (5,2)
                // and (7,1).
                if (!fieldValuesAreEqual(lastValues, row, FieldNames))
                {
                    newTable.Rows.Add(createRowClone(row, newTable.NewRow(), FieldNames));

                    setLastValues(lastValues, row, FieldNames);
                }
            }

            return newTable;
        }
        /// <summary>
        /// Records the values of the row just kept, so the next sorted row is compared against it.
        /// </summary>
        private void setLastValues(object[] lastValues, DataRow sourceRow, string[] fieldNames)
        {
            for (int i = 0; i < fieldNames.Length; i++)
                lastValues[i] = sourceRow[fieldNames[i]];
        }

        public DataSet DsAttachFormat
        {
            get
            {
                // The table is attached to a DataSet only by the code below, so a non-null DataSet
                // shows the columns were already added; returning here keeps a second read from
                // adding the same columns again, which would throw.
                if (oDtAttachTable.DataSet != null) return oDsAttachFormat;
                DataColumn oCol = new DataColumn();
                oCol.ColumnName = "IDOC_ID";
                oCol.DataType = System.Type.GetType("System.Int32");
                oDtAttachTable.Columns.Add(oCol);

                oCol = new DataColumn();
                oCol.ColumnName = "REVISION_NO";
                oCol.DataType = System.Type.GetType("System.Int32");
                oDtAttachTable.Columns.Add(oCol);

                oDsAttachFormat.Tables.Add(oDtAttachTable);
                oDsAttachFormat.AcceptChanges();
                return oDsAttachFormat;
            }
        }

        public int DocMail
        {
            get { return iDocMail; }
            set { iDocMail = value; }
        }

        /// <summary>
        /// Distribution Enhancement
        /// </summary>
        private void GetSpecterFileDetails(ref DataSet oDsSpectre, DocumentTools oDtools, DataSet oDsAttach, DataSet odsDocSpec)
        {
            // Turns each attachment row into the rows actually sent, written into odsDocSpec. Rows
            // for documents that are not of type DEFAULT, or whose configuration lookup does not
            // return 1, are copied unchanged. For the rest, the DISTRIBUTION_OPTION and
            // SPECTER_DISPOSITION pair decides whether the document, its associated documents
            // (DOC_ID_ASSO, revision 0), or both are added. Rows of DEFAULT documents must carry
            // IDOC_ID, REVISION_NO and INT_REV_NO values that convert to int. Every exception is
            // logged and rethrown, so the caller sends nothing.
            try
            {
                int iSpectreHandling = 0;
                int iSpecterDispositionn = 0;
                int iDocID = 0;

                // Replaced here and then refilled by every configuration lookup, so after the loop
                // it holds only the configuration of the last DEFAULT attachment looked up.
                oDsSpectre = new DataSet();

                foreach (DataRow oDr in oDsAttach.Tables["ATTACHMENTS"].Rows)
                {
                    // Reset for each attachment, so when a lookup returns no rows both values fall
                    // back to 0 rather than keeping the previous attachment's settings.
                    iSpectreHandling = 0;
                    iSpecterDispositionn = 0;
                    // A fresh DocumentTools is created for the type check, while the configuration
                    // lookup below uses the oDtools passed in.
                    var doctype = new DocumentTools(ref oTools).GetDocumentType(Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim()), Shared.Enumerators.Document.DocumentType.DEFAULT);
                    if (doctype == Shared.Enumerators.Document.DocumentType.DEFAULT)
                    {
                        // The lookup is keyed by INT_REV_NO rather than REVISION_NO; the
                        // INT_REV_NO value is also the revision sent in the option 2, disposition
                        // 1 case.
                        iRet = oDtools.Get_SpecterFileConfiguration(Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim()), Convert.ToInt32(oDr["INT_REV_NO"].ToString().Trim()), ref oDsSpectre, ref sErr);
                        if (iRet == 1)
                        {
                            // Table 0, row 0 holds the two settings; when it has no rows both stay
                            // 0, which then takes the option 0, disposition 0 path and sends the
                            // row with its own revision.
                            if (oDsSpectre != null && oDsSpectre.Tables.Count > 0 && oDsSpectre.Tables[0].Rows.Count > 0)
                            {

                                iSpectreHandling = Convert.ToInt32(oDsSpectre.Tables[0].Rows[0]["DISTRIBUTION_OPTION"].ToString());
                                iSpecterDispositionn = Convert.ToInt32(oDsSpectre.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString());
                            }

                            #region DISTRIBUTION_OPTION:0
                            // With option 0 the source row is marked "U" in the caller's working
                            // copy of the attachments, whatever the disposition. Whether anything
                            // is also added depends on the disposition: 0 and 2 add the row
                            // itself, while 1 adds nothing.
                            if (iSpectreHandling == 0)
                            {
                                oDr["ROW_STATUS"] = "U";
                            }//Send Native And Refered Doc's
                            #endregion
                            #region DISTRIBUTION_OPTION:1 ;SPECTER_DISPOSITION :1 Specter File With Revision Number
                            // Option 1, disposition 1 sends only the associated documents, each at
                            // revision 0; the attachment itself is not added.
                            if (iSpecterDispositionn == 1 && iSpectreHandling == 1)    //Send Specter And Its associated Spectre
                            {
                                // With no associated documents, this attachment is skipped with
                                // nothing added and iRet set to -1, and the loop goes on with the
                                // next attachment instead of throwing.
                                if (oDsSpectre.Tables[1].Rows.Count == 0)
                                {
                                    iRet = -1;
                                    continue;
                                }

                                foreach (DataRow oDrSpectre in oDsSpectre.Tables[1].Rows)
                                {
                                    iDocID = Convert.ToInt32(oDrSpectre["DOC_ID_ASSO"].ToString());
                                    DataRow oTempDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();

                                    oTempDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                                    oTempDRDocSpec["IDOC_ID"] = iDocID;
                                    oTempDRDocSpec["REVISION_NO"] = 0;

                                    odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oTempDRDocSpec);
                                    odsDocSpec.AcceptChanges();
                                    oTempDRDocSpec = null;
                                }
                            }
                            #endregion
                            #region DISTRIBUTION_OPTION:0 ;SPECTER_DISPOSITION :0 Specter File With Revision Number
                            // The document goes out with the revision given in the attachment row.
                            if (iSpecterDispositionn == 0 && iSpectreHandling == 0)    //Send Specter File With Its Revision Number Only
                            {
                                DataRow oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                                oDRDocSpec["IDOC_ID"] = Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim());
                                oDRDocSpec["REVISION_NO"] = Convert.ToInt32(oDr["REVISION_NO"].ToString().Trim());

                                odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                                odsDocSpec.AcceptChanges();
                                oDRDocSpec = null;
                            }//Send Native And Refered Doc's
                            #endregion
                            #region DISTRIBUTION_OPTION:2 ;SPECTER_DISPOSITION :0 Specter File With Revision Number
                            // Same result as the option 0, disposition 0 case: the document with
                            // its own revision.
                            if (iSpecterDispositionn == 0 && iSpectreHandling == 2)    //Send Specter File With Its Revision Number Only
                            {
                                DataRow oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                                oDRDocSpec["IDOC_ID"] = Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim());
                                oDRDocSpec["REVISION_NO"] = Convert.ToInt32(oDr["REVISION_NO"].ToString().Trim());

                                odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                                odsDocSpec.AcceptChanges();
                                oDRDocSpec = null;

                            }
                            #endregion
                            #region DISTRIBUTION_OPTION:2 ;SPECTER_DISPOSITION :1 Specter File With Revision Number
                            // Example: IDOC_ID 10, REVISION_NO 3, INT_REV_NO 5 with associated
                            // documents 21 and 22 yields (10,5), (21,0) and (22,0). Having no
                            // associated documents is allowed here and yields just (10,5).
                            if (iSpecterDispositionn == 1 && iSpectreHandling == 2)    //Send Native And Its Revision to be edited
                            {
                                DataRow oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                                oDRDocSpec["IDOC_ID"] = Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim());
                                oDRDocSpec["REVISION_NO"] = Convert.ToInt32(oDr["INT_REV_NO"].ToString().Trim());

                                odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                                odsDocSpec.AcceptChanges();
                                oDRDocSpec = null;

                                if (oDsSpectre.Tables[1].Rows.Count > 0)
                                {
                                    foreach (DataRow oDrSpectre in oDsSpectre.Tables[1].Rows)
                                    {
                                        iDocID = Convert.ToInt32(oDrSpectre["DOC_ID_ASSO"].ToString());
                                        oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                                        oDRDocSpec["IDOC_ID"] = iDocID;
                                        oDRDocSpec["REVISION_NO"] = 0;

                                        odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                                        odsDocSpec.AcceptChanges();
                                        oDRDocSpec = null;
                                    }
                                }
                            }
                            #endregion
                            #region DISTRIBUTION_OPTION:2 ;SPECTER_DISPOSITION :2 Specter File With Revision Number
                            // The document is added with its own revision before the associated
                            // documents are checked, so an empty association list throws after
                            // that row was written; the exception still ends the whole send.
                            if (iSpecterDispositionn == 2 && iSpectreHandling == 2)    //Send Native And Its Associated Spectre's Revision And Its Native'IDOC_ID.
                            {
                                DataRow oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();

                                oDRDocSpec["IDOC_ID"] = Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim());
                                oDRDocSpec["REVISION_NO"] = Convert.ToInt32(oDr["REVISION_NO"].ToString().Trim());
                                odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                                odsDocSpec.AcceptChanges();
                                oDRDocSpec = null;
                                if (oDsSpectre.Tables[1].Rows.Count == 0)
                                {
                                    iRet = -1;
                                    throw (new Exception(oTools.GetMessage("No Specter File associated with the Document", 2065007, true)));
                                }
                                foreach (DataRow oDrSpectre in oDsSpectre.Tables[1].Rows)
                                {
                                    iDocID = Convert.ToInt32(oDrSpectre["DOC_ID_ASSO"].ToString());
                                    oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                                    oDRDocSpec["IDOC_ID"] = iDocID;
                                    oDRDocSpec["REVISION_NO"] = 0;

                                    odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                                    odsDocSpec.AcceptChanges();
                                    oDRDocSpec = null;
                                }
                            }
                            // Adds only the document itself, but still requires at least one
                            // associated document, otherwise it throws.
                            if (iSpecterDispositionn == 2 && iSpectreHandling == 0)    //Send Native And Its Associated Spectre's Revision And Its Native'IDOC_ID.
                            {
                                DataRow oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();

                                oDRDocSpec["IDOC_ID"] = Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim());
                                oDRDocSpec["REVISION_NO"] = Convert.ToInt32(oDr["REVISION_NO"].ToString().Trim());
                                odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                                odsDocSpec.AcceptChanges();
                                oDRDocSpec = null;
                                if (oDsSpectre.Tables[1].Rows.Count == 0)
                                {
                                    iRet = -1;
                                    throw (new Exception(oTools.GetMessage("No Specter File associated with the Document", 2065007, true)));
                                }
                            }
                            #endregion
                            #region DISTRIBUTION_OPTION:1 ;SPECTER_DISPOSITION :2 Specter File With Revision Number
                            // Sends only the associated documents at revision 0, and throws
                            // instead of skipping when there are none, unlike the option 1,
                            // disposition 1 case.
                            if (iSpecterDispositionn == 2 && iSpectreHandling == 1)    //Send  Specter's Associated Spectre And Its IDOC_ID.
                            {
                                if (oDsSpectre.Tables[1].Rows.Count == 0)
                                {
                                    iRet = -1;
                                    throw (new Exception(oTools.GetMessage("No Specter File associated with the Document", 2065008, true)));
                                }
                                foreach (DataRow oDrSpectre in oDsSpectre.Tables[1].Rows)
                                {
                                    iDocID = Convert.ToInt32(oDrSpectre["DOC_ID_ASSO"].ToString());
                                    DataRow oTempDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();

                                    oTempDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                                    oTempDRDocSpec["IDOC_ID"] = iDocID;
                                    oTempDRDocSpec["REVISION_NO"] = 0;

                                    odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oTempDRDocSpec);
                                    odsDocSpec.AcceptChanges();
                                    oTempDRDocSpec = null;
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            // When the configuration lookup fails, the attachment is sent as
                            // given.
                            DataRow oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                            oDRDocSpec["IDOC_ID"] = Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim());
                            oDRDocSpec["REVISION_NO"] = Convert.ToInt32(oDr["REVISION_NO"].ToString().Trim());
                            odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                            odsDocSpec.AcceptChanges();
                        }
                    }
                    else
                    {
                        // Documents of any type other than DEFAULT bypass the configuration lookup
                        // and are sent as given.
                        DataRow oDRDocSpec = odsDocSpec.Tables["ATTACHMENTS"].NewRow();
                        oDRDocSpec["IDOC_ID"] = Convert.ToInt32(oDr["IDOC_ID"].ToString().Trim());
                        oDRDocSpec["REVISION_NO"] = Convert.ToInt32(oDr["REVISION_NO"].ToString().Trim());
                        odsDocSpec.Tables["ATTACHMENTS"].Rows.Add(oDRDocSpec);
                        odsDocSpec.AcceptChanges();
                    }
                }
            }
            catch (Exception e) { try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); } catch { } throw; }
        }
        /// <summary>
        /// Reads the two permission values for a login and operation from CONFIG_EXTERNAL_MAIL into
        /// the ref arguments. Returns 1 when the values are read or when no row exists, and -1
        /// after a failed query or any other exception.
        /// </summary>
        public int ReadInternalExternalMailConfig(string sFrom, int iOperation_ID, ref string sErr, ref int iCanSendInternalMail, ref int iCanSendExternalMail)
        {
            int iRetVal = -1;
            DataSet oDs = new DataSet();
            string[] Status = new string[1];
            try
            {
                // Single quotes in the login are doubled before it is placed in the N'' literal;
                // the operation id is an int, so it goes in as digits.
                Status[0] = "*, SELECT SEND_MAIL_USER,SEND_INTR_MAIL_USER FROM CONFIG_EXTERNAL_MAIL WHERE LOGIN_NAME =  N'" + (sFrom ?? string.Empty).Replace("'", "''") + "' AND OPERATION_ID = " + iOperation_ID.ToString();
                if (oTools.GetData(oTools.Native, Status, ref oDs, ref sErr) != 1) throw new Exception(sErr);
                // With no matching row, success is returned and both ref flags keep whatever
                // values the caller passed in.
                if (oDs == null || oDs.Tables.Count <= 0 || oDs.Tables[0].Rows.Count <= 0) return 1;
                // TryParse sets the flag to 0 when the column is DBNull or not a number, and the
                // return value stays 1.
                Int32.TryParse(oDs.Tables[0].Rows[0]["SEND_INTR_MAIL_USER"].ToString(), out iCanSendInternalMail);
                Int32.TryParse(oDs.Tables[0].Rows[0]["SEND_MAIL_USER"].ToString(), out iCanSendExternalMail);
                iRetVal = 1;
            }
            catch (Exception e)
            {
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); }
                catch { }
                // The error is only logged; the ref sErr holds the GetData message only when that
                // call failed, and other exceptions leave it as it was.
                return iRetVal;
            }
            return iRetVal;
        }

        #region URSMail Changes Methods
        /// <summary>
        /// Sends one message to every recipient in odsTo in a single SendMail_Nucleus call with
        /// routing id 0, mapping the object type name to its code first. Unlike the other
        /// overloads, it does not check ObjectType or ObjectID.
        /// </summary>
        public int SendMail(string From, DataSet odsTo, string Subject, string Message, DataSet oDsAttach, int Priority, string ObjectType, int ObjectID, Shared.Enumerators.Mail.ExternalMailList eMailFrom, ref string rsErr)
        {
            List<string> lMailError = new List<string>();
            string[] sCol = new string[1];
            DataSet odsMail = new DataSet();
            DataSet oDsTo = new DataSet();
            rsErr = string.Empty;
            int iMailFrom = (int)eMailFrom;

            try
            {
                List<string> lErrorList = new List<string>();
                // SendMail_Nucleus reports failure as false plus a list of messages, which are
                // joined with "; " into rsErr.
                bool iResult = SendMail_Nucleus(0, (Shared.NucleusEnumerators.Nucleus_Objects)Nucleus_GateWay.CNucleusTools.GetObjectTypeCode(ObjectType), ObjectID, eMailFrom, odsTo, From, Subject, Message, oDsAttach, Priority, ref lErrorList, true);
                if (!iResult)
                {
                    rsErr = string.Join("; ", lErrorList.ToArray());
                    iRet = -1;
                }
                else
                {
                    iRet = 1;
                }

            }
            catch (Exception e)
            {
                iRet = -1;
                rsErr = e.Message;
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); }
                catch { }
            }

            return iRet;
        }
        /// <summary>
        /// Sends to each To and CC login in oDsMailInfo, laid out as in CreateMailDatasetTemplate,
        /// after expanding its attachments through GetSpecterFileDetails. A failed recipient gets
        /// MAIL_STATUS -1 and its error in REMARKS, and the loop continues. The returned value is
        /// the result of the last recipient sent, or -1 after an exception.
        /// </summary>
        public int SendMail(string From, DataSet oDsMailInfo, string Subject, string Message, int Priority, string ObjectType, int ObjectID, Shared.Enumerators.Mail.ExternalMailList eMailFrom, ref string rsErr)
        {
            iRet = -1;
            // This check sits outside the try block, so the exception reaches the caller instead
            // of being turned into -1.
            if (ObjectType.ToString().Trim().Equals(string.Empty) || ObjectID <= 0)
            {
                throw (new Exception("You can't send a mail without its id and type"));
            }
            int iObjectTypeID = 0;
            int iMailFrom = (int)eMailFrom;
            int iDocMailDistributeOptionID = 0;
            int iEmailDistributionOptions = 0;
            int iDistributeSpecterFile = 0;
            int iMailProgress = 0;
            int iInternalTransactionID = 0;
            iObjectTypeID = Nucleus_GateWay.CNucleusTools.GetObjectTypeCode(ObjectType);
            DocumentTools oDtools = new DocumentTools(ref oTools);
            if (From == "")
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6285"), 2065003, true);
                return iRet;
            }
            try
            {
                // Checks that the caller's DataSet has the expected tables and columns before
                // anything is read from it.
                iRet = CheckMailInfoDatasetStructure(ref oDsMailInfo, ref sErr);
                if (iRet == -1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5672"), 2065004, true) + sErr;
                    return iRet;
                }

                DataSet oDsTemp = new DataSet();
                // The attachments are copied, so the "U" marks that GetSpecterFileDetails writes
                // into the added ROW_STATUS column stay out of the caller's DataSet.
                oDsTemp.Tables.Add(oDsMailInfo.Tables["ATTACHMENTS"].Copy());
                oDsTemp.AcceptChanges();
                DataColumn oDCol = new DataColumn("ROW_STATUS");
                oDCol.DataType = System.Type.GetType("System.String");
                oDsTemp.Tables["ATTACHMENTS"].Columns.Add(oDCol);
                oDsTemp.AcceptChanges();
                DataSet odsDocSpec = new DataSet();
                DataTable oDtAttachmentsSpec = new DataTable("ATTACHMENTS");

                DataColumn oCol = new DataColumn("IDOC_ID");
                oCol.DataType = System.Type.GetType("System.Int32");
                oDtAttachmentsSpec.Columns.Add(oCol);

                oCol = new DataColumn("REVISION_NO");
                oCol.DataType = System.Type.GetType("System.Int32");
                oDtAttachmentsSpec.Columns.Add(oCol);
                odsDocSpec.Tables.Add(oDtAttachmentsSpec);


                DataSet oDsSpectre = new DataSet();
                // Runs once for all recipients, and any exception it throws lands in the catch
                // below before any mail is sent.
                GetSpecterFileDetails(ref oDsSpectre, oDtools, oDsTemp, odsDocSpec);


                // The template names this table "To"; DataSet table lookup falls back to a
                // case-insensitive match when only one table matches that way, so "TO" finds it.
                foreach (DataRow oDr in oDsMailInfo.Tables["TO"].Rows)
                {
                    // The same odsDocSpec object is passed to every recipient, so after the first
                    // call it already holds the deduplicated table that call put in its place.
                    iRet = SendMail(From, oDr["LOGIN_NAME"].ToString(), 0, Subject, Message, odsDocSpec, Priority, iObjectTypeID, ObjectID, eMailFrom, ref sErr);
                    if (iRet == -1)
                    {
                        oDr["MAIL_STATUS"] = -1;
                        oDr["REMARKS"] = sErr;
                        oDsMailInfo.Tables["TO"].AcceptChanges();
                    }
                }
                // CC recipients are sent with a CC flag of 1 rather than 0.
                foreach (DataRow oDr in oDsMailInfo.Tables["CC"].Rows)
                {
                    iRet = SendMail(From, oDr["LOGIN_NAME"].ToString(), 1, Subject, Message, odsDocSpec, Priority, iObjectTypeID, ObjectID, eMailFrom, ref sErr);
                    if (iRet == -1)
                    {
                        oDr["MAIL_STATUS"] = -1;
                        oDr["REMARKS"] = sErr;
                        oDsMailInfo.Tables["TO"].AcceptChanges();
                    }
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                iRet = -1;
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); }
                catch { }
            }
            return iRet;
        }

        /// <summary>
        /// Same as the next overload with External_PassNoAttachment as the sender kind. Here the id
        /// and type check sits inside the try, so a missing value returns -1 with the message
        /// rather than throwing.
        /// </summary>
        public int SendMail(DataSet oDsMail, string From, string ObjectType, int ObjectID, ref string rsErr)
        {
            iRet = -1;
            try
            {
                if (ObjectType.ToString().Trim().Equals(string.Empty) || ObjectID <= 0)
                {
                    throw (new Exception("You can't send a mail without its id and type"));
                }
                iRet = SendMail(oDsMail, From, ObjectType, ObjectID, Shared.Enumerators.Mail.ExternalMailList.External_PassNoAttachment, ref rsErr);
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); }
                catch { }
            }
            return iRet;
        }

        /// <summary>
        /// Fills in the defaults for the full overload: 0 for iFromWs and iIsCloseRouting, true for
        /// bIsSendExtMail, and the iNextRouteId field as the routing id.
        /// </summary>
        public int SendMail(DataSet oDsMail, string From, string ObjectType, int ObjectID, Shared.Enumerators.Mail.ExternalMailList eMailFrom, ref string rsErr)
        {
            iRet = -1;
            if (ObjectType.ToString().Trim().Equals(string.Empty) || ObjectID <= 0)
            {
                throw (new Exception("You can't send a mail without its id and type"));
            }
            try
            {
                // Any exception from the full overload is swallowed here, leaving iRet at whatever
                // was last written and rsErr unchanged.
                iRet = SendMail(oDsMail, From, ObjectType, ObjectID, 0, eMailFrom, true, 0, iNextRouteId, ref rsErr);
            }
            catch { }
            return iRet;
        }
        /// <summary>
        /// Sends the message held in oDsMail, whose first table supplies SUBJECT and MESSAGE from
        /// row 0 and is also passed on whole as the recipient set. No attachments are sent and
        /// priority is 0.
        /// </summary>
        public int SendMail(DataSet oDsMail, string From, string ObjectType, int ObjectID, int iFromWs, Shared.Enumerators.Mail.ExternalMailList eMailFrom, bool bIsSendExtMail, int iIsCloseRouting, int iRoutingID, ref string rsErr)
        {
            iRet = -1;
            try
            {
                if (ObjectType.ToString().Trim().Equals(string.Empty) || ObjectID <= 0)
                {
                    throw (new Exception("You can't send a mail without its id and type"));
                }
                if (ObjectID < 1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6325"), 2065010, true);
                    return iRet;
                }
                // Without a first table holding at least one row there is no subject or message to
                // read.
                if (!(oDsMail != null && oDsMail.Tables.Count > 0 && oDsMail.Tables[0].Rows.Count > 0))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6297"), 2065011, true);
                    iRet = -1;
                    return iRet;
                }
                string sSubject = string.Empty;
                string sMessage = string.Empty;
                string sFromUser = string.Empty;
                int iMailFrom = (int)eMailFrom;

                sMessage = oDsMail.Tables[0].Rows[0]["MESSAGE"].ToString();
                sSubject = oDsMail.Tables[0].Rows[0]["SUBJECT"].ToString();
                List<string> lErrorList = new List<string>();
                bool iResult = false;

                // The routing id given by the caller is the first argument; the overloads that
                // send with attachments pass 0 instead.
                iResult = SendMail_Nucleus(iRoutingID, (Shared.NucleusEnumerators.Nucleus_Objects)Nucleus_GateWay.CNucleusTools.GetObjectTypeCode(ObjectType), ObjectID, eMailFrom, oDsMail, From, sSubject, sMessage, null, 0, ref lErrorList, true);
                if (!iResult)
                {
                    rsErr = string.Join("; ", lErrorList.ToArray());
                    return iRet;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); }
                catch { }
                return iRet;
            }
            // Reached only when SendMail_Nucleus reported success; every failure path above has
            // already returned -1.
            iRet = 1;
            return iRet;
        }
        /// <summary>
        /// Sends to one login, with CC 0 for To and 1 for CC, by wrapping it in a one-row recipient
        /// table. Duplicate attachment rows are removed first.
        /// </summary>
        public int SendMail(string From, string To, int CC, string Subject, string Message, DataSet oDsAttach, int Priority, int ObjectType, int ObjectID, Shared.Enumerators.Mail.ExternalMailList eMailFrom, ref string rsErr)
        {
            DataTable oTemp = new DataTable();
            string[] sCol = new string[2];
            int iMailFrom = (int)eMailFrom;
            rsErr = string.Empty;

            try
            {
                iRet = -1;
                // An empty sender or recipient fails at once with a looked-up message.
                if (From == "" || To == "")
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6285"), 2065013, true);
                    return iRet;
                }
                // Only the first table of oDsAttach is treated as the attachment list, and a
                // DataSet with no tables or no rows is passed through unchanged.
                if (oDsAttach.Tables.Count > 0 && oDsAttach.Tables[0].Rows.Count > 0)
                {
                    sCol[0] = "IDOC_ID";
                    sCol[1] = "REVISION_NO";
                    oTemp = SelectDistinct(oDsAttach.Tables[0], sCol);
                    // The key is IDOC_ID alone, so each document may appear only once after
                    // deduplication; two revisions of one document make this assignment throw, and
                    // the catch returns -1.
                    oTemp.PrimaryKey = new DataColumn[] { oTemp.Columns["IDOC_ID"] };
                    // The caller's own DataSet is changed: its first table is replaced by the
                    // deduplicated one, and the caller sees that change after the call.
                    oDsAttach.Tables.Remove(oDsAttach.Tables[0].TableName.ToString().Trim());
                    oDsAttach.Tables.Add(oTemp);
                    oDsAttach.AcceptChanges();
                }
                List<string> lErrorList = new List<string>();
                DataSet ds = new DataSet();
                DataRow dr = null;
                DataTable dt = new DataTable();
                // EXT_MAIL_ID is set to 0 for the single recipient.
                dt.Columns.Add("LOGIN_NAME", typeof(System.String));
                dt.Columns.Add("CC", typeof(System.Int32));
                dt.Columns.Add("EXT_MAIL_ID", typeof(System.Int32));
                dt.AcceptChanges();
                ds.Tables.Add(dt);
                dr = ds.Tables[0].NewRow();

                dr["LOGIN_NAME"] = To;
                dr["CC"] = CC;
                dr["EXT_MAIL_ID"] = 0;
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();

                // The object type arrives here already as a number and is cast straight to the
                // enum; subject and message are passed through oTools.CompileSQL before sending.
                bool iResult = SendMail_Nucleus(0, (Shared.NucleusEnumerators.Nucleus_Objects)ObjectType, ObjectID, eMailFrom, ds, From, oTools.CompileSQL(Subject), oTools.CompileSQL(Message), oDsAttach, Priority, ref lErrorList, true);
                if (!iResult)
                {
                    rsErr = string.Join(";", lErrorList.ToArray());
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7303"), 2065002, true);
                    iRet = -1;
                }
                else
                {
                    iRet = 1;
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities"); }
                catch { }
                return iRet;
            }
            return iRet;
        }

        #endregion


        //iDocMail;		0 - Allow changes to mail option, 1 - Prohibit changes to mail option
    }
}

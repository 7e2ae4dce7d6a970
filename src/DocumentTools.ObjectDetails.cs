/*
 * Looks up document, file, order and workflow details by building SQL text and passing it, as a
 * one-element string array, to oTools.GetData or oTools.ExecuteSQL against oTools.Native. Results
 * come back through ref parameters while each method returns an integer result code, and caught
 * exceptions go to ErrorLog, with any failure of the logger itself swallowed. Two kinds of method
 * show modal forms: one returns a server list, and the others ask a question whose Yes or No
 * answer can be remembered per login in MESSAGE_SETTING. The prompt methods also leave the form's
 * cancel click in the shared iEnableCancel field.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Picks one of four queries by eDocType, runs it, and copies ORIGINAL_F_NAME and FILE_ID
        /// from the first returned row into the ref parameters. Returns 1 on success, or FAILED
        /// with ErrorOnFailure set. When bDocNoAsFileName is set and a document number is found,
        /// the returned name becomes that number plus the stored file's extension.
        /// </summary>
        public int Get_FileDetails(int ObjectID, object oRevisionNo, ref string OriginalFileName, ref int FileID, Shared.Enumerators.Document.DocumentType eDocType, bool bDocNoAsFileName, ref string ErrorOnFailure, int iMainDocID = -1)
        {
            try
            {
                int iRevNo = -1;
                bool bRevNo = false;
                string[] sSQL = new string[1];
                DataSet ds = new DataSet();
                string sDocExt = string.Empty;
                string sDocNo = string.Empty;
                // Only a boxed int turns on the revision filter, because GetType must equal
                // typeof(int) exactly. A long, a string such as "2" or DBNull leaves iRevNo at -1,
                // and the queries then cover all revisions. A null oRevisionNo throws here and the
                // method returns FAILED. Example: 3 adds an INT_REV_NO = 3 condition.
                if (oRevisionNo.GetType().Equals(typeof(int)))
                {
                    iRevNo = Convert.ToInt32(oRevisionNo);
                    bRevNo = true;
                }
                if (eDocType == Shared.Enumerators.Document.DocumentType.REF_DOCUMENT)
                {
                    // Reference documents may sit in the current table DOC_INFO or in the revision
                    // table DOC_INFO_REV, so both are searched and combined with UNION. UNION also
                    // drops rows that are identical in name, file id and number. Without a
                    // revision filter several rows can come back; only the first is read below,
                    // and the query sets no order.
                    sSQL[0] = "*, SELECT ORIGINAL_F_NAME, DOC_INFO.FILE_ID,DOC_NO " +
                        " FROM DOC_INFO INNER JOIN FILE_INDEX FI " +
                        " ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                        " WHERE IDOC_ID = " + ObjectID.ToString() +
                        " " + (bRevNo ? ("AND INT_REV_NO = " + iRevNo.ToString()) : (string.Empty)) + " " +
                        " UNION SELECT ORIGINAL_F_NAME, DOC_INFO_REV.FILE_ID,DOC_NO" +
                        " FROM DOC_INFO_REV INNER JOIN FILE_INDEX FI " +
                        " ON FI.FILE_ID = DOC_INFO_REV.FILE_ID " +
                        " WHERE IDOC_ID = " + ObjectID.ToString() +
                        " " + (bRevNo ? ("AND INT_REV_NO = " + iRevNo.ToString()) : (string.Empty));
                }
                else if (eDocType == Shared.Enumerators.Document.DocumentType.MAIN_DOCUMENT || eDocType == Shared.Enumerators.Document.DocumentType.DCM_DOCUMENT || eDocType == Shared.Enumerators.Document.DocumentType.VDCN_DOCUMENT || eDocType == Shared.Enumerators.Document.DocumentType.DCN_DOCUMENT)
                {
                    // For these four types ObjectID is matched against DOC_ID_ASSO in the
                    // association table, which supplies the FILE_ID. The two LEFT JOINs look up
                    // the linked object's number in the current and the revision table by id and
                    // revision. ISNULL takes the current one first, and DOC_NO is NULL if neither
                    // matches, which later leaves the original name in place. Here the revision
                    // filter applies to LINK_OBJECT_INT_REV_NO.
                    sSQL[0] = "*, SELECT FILE_INDEX.ORIGINAL_F_NAME, DOC_INFO_ASSO.FILE_ID,ISNULL(DOC_INFO.DOC_NO,DOC_INFO_REV.DOC_NO ) AS DOC_NO " +
                        " FROM DOC_INFO_ASSO " +
                        " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DOC_INFO_ASSO.FILE_ID" +
                        " LEFT JOIN DOC_INFO ON DOC_INFO.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID AND DOC_INFO.INT_REV_NO=DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO" +
                        " LEFT JOIN DOC_INFO_REV ON DOC_INFO_REV.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID AND DOC_INFO_REV.INT_REV_NO=DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO" +
                        " WHERE DOC_ID_ASSO = " + ObjectID.ToString() +
                        " " + (bRevNo ? ("AND LINK_OBJECT_INT_REV_NO = " + iRevNo.ToString()) : (string.Empty));


                }
                else if (eDocType == Shared.Enumerators.Document.DocumentType.CLIENT_FILES)
                {
                    // ObjectID is itself a FILE_ID here, and oRevisionNo plays no part. DOC_NO is
                    // returned as an empty literal, so bDocNoAsFileName never renames a client
                    // file.
                    sSQL[0] = "*, SELECT ORIGINAL_F_NAME, FILE_ID,'' AS DOC_NO " +
                        " FROM FILE_INDEX WHERE FILE_ID = " + ObjectID.ToString();

                }
                else if (eDocType == Shared.Enumerators.Document.DocumentType.INTERNAL_REF_DOC)
                {
                    // Looks up the reference file REF_FILE_ID of document ObjectID as attached to
                    // iMainDocID; the revision argument is ignored. DOC_NO comes from DI, which is
                    // joined on the main document, so a rename uses the main document's number.
                    // With the default iMainDocID of -1, rows come back only if a document with
                    // IDOC_ID -1 exists.
                    sSQL[0] = "*, SELECT ORIGINAL_F_NAME, DRD.REF_FILE_ID AS FILE_ID,DI.DOC_NO " +
                        " FROM  DOC_REF_DOC DRD " +
                        " INNER JOIN DOC_INFO DI " +
                        " ON DI.IDOC_ID = DRD.IDOC_ID AND DRD.DOC_INT_REV_NO = DI.INT_REV_NO " +
                        " INNER JOIN FILE_INDEX FI " +
                        " ON FI.FILE_ID = DRD.REF_FILE_ID " +
                        " WHERE DRD.IDOC_ID = " + iMainDocID.ToString() + " AND REF_IDOC_ID = " + ObjectID.ToString();
                }
                // A GetData result below 1 counts as failure. Its message is rethrown so that the
                // catch below copies it into ErrorOnFailure and logs it.
                if (oTools.GetData(oTools.Native, sSQL, ref ds, ref ErrorOnFailure) < 1)
                    throw new Exception(ErrorOnFailure);
                // An empty result fails with the numbered message from GetMessage, rather than
                // returning 1 with the outputs unchanged.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    throw new Exception(oTools.GetMessage("Failed to get document's file details", 2020012, true));
                // A blank or whitespace-only name leaves the caller's OriginalFileName as it was
                // passed in and also skips the rename, though FILE_ID is still read.
                if (ds.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim().Length != 0)
                {
                    OriginalFileName = ds.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    if (bDocNoAsFileName)
                    {
                        // A database NULL arrives as DBNull, not null, and converts to an empty
                        // string. It therefore fails the length test, and the original name is
                        // kept.
                        if (ds.Tables[0].Rows[0]["DOC_NO"] != null && ds.Tables[0].Rows[0]["DOC_NO"].ToString().Trim().Length > 0)
                        {
                            sDocNo = ds.Tables[0].Rows[0]["DOC_NO"].ToString();
                            sDocNo = oTools.RemoveIllegalCharacters_In_FileNames(sDocNo);
                            // Path.GetExtension keeps the leading dot and returns an empty string
                            // when the name has no extension. Example: original name plan.dwg with
                            // a cleaned number of D-100 gives D-100.dwg, while original name
                            // README gives just D-100.
                            sDocExt = System.IO.Path.GetExtension(OriginalFileName);
                            OriginalFileName = "" + sDocNo + "" + sDocExt + "";
                        }
                    }

                }
                // A blank FILE_ID leaves the caller's FileID unchanged. Text that is not an
                // integer makes Convert.ToInt32 throw and the method returns FAILED, although
                // OriginalFileName may already have been set by then.
                if (ds.Tables[0].Rows[0]["FILE_ID"].ToString().Trim().Length != 0)
                {
                    FileID = Convert.ToInt32(ds.Tables[0].Rows[0]["FILE_ID"].ToString());
                }
                // Success here is the literal 1, while failure uses the FAILED value of the shared
                // Result enum.
                return 1;
            }
            catch (Exception exp)
            {
                ErrorOnFailure = exp.Message;
                // Logging runs in its own try, so a failure of ErrorLog cannot replace the FAILED
                // result or the message already stored.
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Enumerators.Result.FAILED;
            }
        }

        /// <summary>
        /// Fills the caller's dataset with the joined rows: the linked order, DCR or DCN reference
        /// as OBJECT_REF_NO, plus the document's number, description and revision value. Any other
        /// eObjectType throws and ends in FAILED. Returns 1 only when at least one row comes back.
        /// </summary>
        public int Get_ObjectDetails(int ObjectID, Shared.Enumerators.ObjectType eObjectType, ref DataSet oDsObjectDetails, ref string ErrorOnFailure)
        {
            try
            {
                string[] sSQL = new string[1];

                switch (eObjectType)
                {
                    // Each case text ends with a space so the WHERE clause appended after the
                    // switch joins on correctly. ORDER links through DOC_INFO.ORDER_ID, while DCR
                    // and DCN link through the document id itself.
                    case Shared.Enumerators.ObjectType.ORDER:
                        sSQL[0] = "*, SELECT ORDER_MASTER.ORDER_NO AS OBJECT_REF_NO, DOC_INFO.DOC_NO, DOC_INFO.DOC_DESCRIPTION, DOC_INFO.REV_NO_VALUE FROM DOC_INFO " +
                            "INNER JOIN ORDER_MASTER ON DOC_INFO.ORDER_ID = ORDER_MASTER.ORDER_ID ";
                        break;
                    case Shared.Enumerators.ObjectType.DCR:
                        sSQL[0] = "*, SELECT DCR_MST.DCR_REF_NO AS OBJECT_REF_NO, DOC_INFO.DOC_NO, DOC_INFO.DOC_DESCRIPTION, DOC_INFO.REV_NO_VALUE FROM DOC_INFO " +
                            "INNER JOIN DCR_MST ON DOC_INFO.IDOC_ID = DCR_MST.IDOC_ID ";
                        break;
                    case Shared.Enumerators.ObjectType.DCN:
                        sSQL[0] = "*, SELECT DCN_MST.DCN_REF_NO AS OBJECT_REF_NO, DOC_INFO.DOC_NO, DOC_INFO.DOC_DESCRIPTION, DOC_INFO.REV_NO_VALUE FROM DOC_INFO " +
                            "INNER JOIN DCN_MST ON DOC_INFO.IDOC_ID = DCN_MST.IDOC_ID ";
                        break;
                    default:
                        throw new Exception("Not implemented for this type");
                }
                sSQL[0] += "WHERE DOC_INFO.IDOC_ID = " + ObjectID.ToString();
                if (oTools.GetData(oTools.Native, sSQL, ref oDsObjectDetails, ref ErrorOnFailure) < 1)
                    throw new Exception(ErrorOnFailure);
                // Because the joins are inner, this also fires when the document exists but has no
                // linked order, DCR or DCN row. The caller's dataset has already been passed to
                // GetData, so it may hold an empty table at this point.
                if (oDsObjectDetails == null || oDsObjectDetails.Tables.Count == 0 || oDsObjectDetails.Tables[0].Rows.Count == 0)
                    throw new Exception("Failed to get object details, the given object may be deleted from WRENCH");
                return 1;
            }
            catch (Exception exp)
            {
                ErrorOnFailure = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Enumerators.Result.FAILED;
            }
        }
        /// <summary>
        /// Shows the server search form modally, centred on screen and owned by oOwnerForm, with
        /// SelectedServerID preselected. It then hands back the form's coDs dataset whichever
        /// button closed the form. Returns 1, or FAILED with rsErr set if an exception occurs.
        /// </summary>
        public int Get_Servers(ref DataSet roDs, Form oOwnerForm, int SelectedServerID, ref string rsErr)
        {
            try
            {
                // oTools is passed by ref, so an assignment to that parameter inside the form
                // would replace this class's field.
                frmSearchServer ofrmSearchServer = new frmSearchServer(ref oTools);
                ofrmSearchServer.StartPosition = FormStartPosition.CenterScreen;
                ofrmSearchServer.SelectedServerID = SelectedServerID;
                ofrmSearchServer.ShowDialog(oOwnerForm);
                roDs = ofrmSearchServer.coDs;

                ofrmSearchServer.Dispose();
                return 1;
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Enumerators.Result.FAILED;
            }
        }
        /// <summary>
        /// Takes a table whose rows carry OBJECT_ID and OBJECT_NO and finds which of those
        /// documents lack an external agency transmittal number or its receipt date. For each such
        /// document it writes DOC_NO into OBJECT_NO of that document's row. Returns SUCCESS when at
        /// least one document lacks a value, SUCCESS_NO_RECS when none does, and FAILED with rsErr
        /// on a query or other failure.
        /// </summary>
        public int CheckDocumentHasExtAgencyTransmittalNo(ref DataSet oDSDoc, ref string rsErr)
        {
            string sDocIds = string.Empty;
            string[] sSQL = new string[1];
            int iRetVal = 0;
            try
            {
                DataSet dsOut = new DataSet();

                //Form the Document string
                if (oDSDoc != null && oDSDoc.Tables.Count > 0 && oDSDoc.Tables[0].Rows.Count > 0)
                {
                    // Joins the ids into a comma list for the IN clause. Example: rows with
                    // OBJECT_ID 5, 7 and 9 give 5,7,9. The ids are inserted as their stored text,
                    // so they need to be numeric for the query to parse.
                    foreach (DataRow dr in oDSDoc.Tables[0].Rows)
                    {
                        if (sDocIds == string.Empty)
                        {
                            sDocIds = dr["OBJECT_ID"].ToString();
                        }
                        else
                        {
                            sDocIds = sDocIds + "," + dr["OBJECT_ID"].ToString();
                        }
                    }
                }

                // With no input rows the query is skipped and the method returns the starting
                // value 0.
                if (sDocIds != string.Empty)
                {
                    sSQL[0] = "*,SELECT IDOC_ID,DOC_NO FROM DOC_INFO WHERE IDOC_ID IN (" +
                        sDocIds.ToString() + ") AND (EXT_AGENCY_TRN_NO IS NULL OR EXT_AGENCY_TRN_RCPT_DATE IS NULL)";

                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
                    // Only an explicit FAILED from GetData is treated as failure here, and rsErr
                    // then holds GetData's message.
                    if (iRetVal != (int)Shared.Enumerators.Result.FAILED)
                    {
                        //record exists
                        if (dsOut != null && dsOut.Tables.Count > 0 && dsOut.Tables[0].Rows.Count > 0)
                        {
                            iRetVal = (int)Shared.Enumerators.Result.SUCCESS;

                            foreach (DataRow dr in dsOut.Tables[0].Rows)
                            {
                                // Making OBJECT_ID the primary key lets Rows.Find locate the row.
                                // The assignment throws if OBJECT_ID holds duplicates or nulls,
                                // which ends in FAILED, and the key stays set on the caller's
                                // table after return. Rows whose documents have both values keep
                                // their OBJECT_NO.
                                oDSDoc.Tables[0].PrimaryKey = new DataColumn[] { oDSDoc.Tables[0].Columns["OBJECT_ID"] };
                                DataRow oNewRow = oDSDoc.Tables[0].Rows.Find(dr["IDOC_ID"]);
                                oNewRow["OBJECT_NO"] = dr["DOC_NO"];
                                // AcceptChanges commits every pending change in the caller's whole
                                // table, not just this row, so all row states return to Unchanged.
                                oDSDoc.Tables[0].AcceptChanges();
                            }
                        }
                        else //no records
                            iRetVal = (int)Shared.Enumerators.Result.SUCCESS_NO_RECS;
                    }
                }

                return iRetVal;
            }
            catch (Exception exp)
            {
                iRetVal = (int)Shared.Enumerators.Result.FAILED;
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return iRetVal;
            }
        }
        /// <summary>
        /// Asks the database function UTIL_DOC_CHECK_DOC_HAS_EXTERN_TRANSNO about one document. A
        /// non-empty result returns SUCCESS and puts message M_6762 followed by that result into
        /// rsErr, so rsErr carries text even on success. An empty or NULL result, or no row,
        /// returns SUCCESS_NO_RECS, and a failed query returns FAILED.
        /// </summary>
        public int CheckDocumentHasExtAgencyTransmittalNo(int iDocId, ref string rsErr)
        {
            string[] sSQL = new string[1];
            int iRetVal = 0;
            try
            {
                DataSet dsOut = new DataSet();

                sSQL[0] = "*,select dbo.UTIL_DOC_CHECK_DOC_HAS_EXTERN_TRANSNO(" + iDocId.ToString() + ")";

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
                if (iRetVal != (int)Shared.Enumerators.Result.FAILED)
                {
                    //record exists
                    if (dsOut != null && dsOut.Tables.Count > 0 && dsOut.Tables[0].Rows.Count > 0)
                    {
                        // Column 0 is read because the scalar select gives its column no name.
                        // DBNull converts to an empty string and so counts as no result.
                        if (dsOut.Tables[0].Rows[0][0].ToString() != string.Empty)
                        {
                            iRetVal = (int)Shared.Enumerators.Result.SUCCESS;
                            rsErr = WMsg.MsgManager.GetMessage("M_6762") + dsOut.Tables[0].Rows[0][0].ToString();
                        }
                        else
                            iRetVal = (int)Shared.Enumerators.Result.SUCCESS_NO_RECS;
                    }
                    else //no records
                        iRetVal = (int)Shared.Enumerators.Result.SUCCESS_NO_RECS;
                }


                return iRetVal;
            }
            catch (Exception exp)
            {
                iRetVal = (int)Shared.Enumerators.Result.FAILED;
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return iRetVal;

            }
        }
        /// <summary>
        /// Works like the dataset overload of CheckDocumentHasExtAgencyTransmittalNo, but flags
        /// documents whose internal approval status code or expected receipt date is NULL. It gives
        /// the same return codes and has the same effects on the caller's table: the primary key is
        /// set, OBJECT_NO is overwritten, and changes are accepted.
        /// </summary>
        public int CheckDocumentHasInternalStatusCode(ref DataSet oDSDoc, ref string rsErr)
        {
            string sDocIds = string.Empty;
            string[] sSQL = new string[1];
            int iRetVal = 0;
            try
            {
                DataSet dsOut = new DataSet();

                //Form the Document string
                if (oDSDoc != null && oDSDoc.Tables.Count > 0 && oDSDoc.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in oDSDoc.Tables[0].Rows)
                    {
                        if (sDocIds == string.Empty)
                        {
                            sDocIds = dr["OBJECT_ID"].ToString();
                        }
                        else
                        {
                            sDocIds = sDocIds + "," + dr["OBJECT_ID"].ToString();
                        }
                    }
                }

                if (sDocIds != string.Empty)
                {
                    // Only documents missing at least one of the two values come back, so a
                    // document with both set leaves its input row untouched.
                    sSQL[0] = "*,SELECT IDOC_ID,DOC_NO FROM DOC_INFO WHERE IDOC_ID IN (" +
                        sDocIds.ToString() + ") AND (INT_APPR_STATUS_CODE IS NULL OR EXPECTED_RCPT_DATE IS NULL)";

                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
                    if (iRetVal != (int)Shared.Enumerators.Result.FAILED)
                    {
                        //record exists
                        if (dsOut != null && dsOut.Tables.Count > 0 && dsOut.Tables[0].Rows.Count > 0)
                        {
                            iRetVal = (int)Shared.Enumerators.Result.SUCCESS;

                            foreach (DataRow dr in dsOut.Tables[0].Rows)
                            {
                                oDSDoc.Tables[0].PrimaryKey = new DataColumn[] { oDSDoc.Tables[0].Columns["OBJECT_ID"] };
                                DataRow oNewRow = oDSDoc.Tables[0].Rows.Find(dr["IDOC_ID"]);
                                oNewRow["OBJECT_NO"] = dr["DOC_NO"];
                                oDSDoc.Tables[0].AcceptChanges();
                            }
                        }
                        else //no records
                            iRetVal = (int)Shared.Enumerators.Result.SUCCESS_NO_RECS;
                    }
                }

                return iRetVal;
            }
            catch (Exception exp)
            {
                iRetVal = (int)Shared.Enumerators.Result.FAILED;
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return iRetVal;
            }
        }

        /// <summary>
        /// Shows the remember message.
        /// </summary>
        /// <param name="bIsChkVisible">if set to <c>true</c> [b is CHK visible].</param>
        /// <param name="eMessageDialog">The e message dialog.</param>
        /// <param name="bresult">if set to <c>true</c> [bresult].</param>
        public int ShowRememberMessage(bool bIsChkVisible, Shared.Enumerators.MessagesDialog.MessageType eMessageDialog, ref bool bresult)
        {
            // Decides a yes or no answer for eMessageDialog and returns it in bresult. The answer
            // comes either from what the current login stored in MESSAGE_SETTING or from showing
            // frmMappMessage. The return value is FAILED on an exception, the ExecuteSQL result
            // when an answer is saved, 1 for a one-off answer, and otherwise the GetData result.
            // Error text stays in a local and is not passed back.
            int iRetVal = (int)Shared.Enumerators.Result.FAILED;
            string[] sSQL = new string[1];
            string[] sUpdSQL = new string[1];
            DataSet dsOut = new DataSet();
            string rsErr = string.Empty;
            string sFetchCol = string.Empty;
            string sResVal = string.Empty;
            string sRes = string.Empty;
            bool bFlag = false;
            int iVal = 0;
            try
            {
                // MessageMappColumn maps each message type to a pair: index 0 is the
                // MESSAGE_SETTING column holding the remembered answer, and index 1 is the text
                // shown. For RepairDoc every occurrence of sViewName[0, 0] in that text is
                // replaced by sViewName[0, 1].
                sFetchCol = Shared.Enumerators.MessagesDialog.MessageMappColumn[(int)eMessageDialog, 0];
                if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.RepairDoc)
                {
                    sRes = Shared.Enumerators.MessagesDialog.MessageMappColumn[(int)eMessageDialog, 1];
                    sResVal = sRes.Replace(sViewName[0, 0], sViewName[0, 1]);
                }
                else
                    sResVal = Shared.Enumerators.MessagesDialog.MessageMappColumn[(int)eMessageDialog, 1];

                // These four columns are handled by ShowRememberMessageNucleus, whose return value
                // and answer are passed straight back; the lookup and dialog below are skipped.
                if (sFetchCol == "TASK_RES_DUR" || sFetchCol == "MSG_NONDOCUMETTASK" || sFetchCol == "SAVE_ALRARO_VIEW" ||
                    sFetchCol == "TASK_REF_DOC_ADD")
                {
                    iRetVal = ShowRememberMessageNucleus(bIsChkVisible, sFetchCol, sResVal, eMessageDialog, ref bFlag);
                    bresult = bFlag;
                    return iRetVal;
                }
                else
                {
                    // The login name goes through CompileSQL inside an N'' literal. sFetchCol
                    // comes from the mapping table and is used as a column name as it stands.
                    sSQL[0] = "*,SELECT " + sFetchCol + " FROM MESSAGE_SETTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
                    if (iRetVal < 0)
                    {
                        throw new Exception(rsErr);
                    }
                    if (dsOut != null && dsOut.Tables.Count > 0 && dsOut.Tables[0].Rows.Count > 0)
                    {
                        // A value that does not parse, including NULL, makes TryParse set iVal to
                        // 0.
                        int.TryParse(dsOut.Tables[0].Rows[0][sFetchCol].ToString(), out iVal);
                        //if eMessageDialog is Document_Save then ask again when a No selection was remembered
                        if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.DocumentSave && iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.No)
                        {
                            iVal = (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select;
                        }
                        else if ((eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.DocumentRevise || eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.DocumentDelete)
                            && iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.No)
                        {
                            // A stored No is also turned into Select for Revise and Delete. For
                            // these three types, therefore, only a stored Yes can skip the dialog.
                            iVal = (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select;
                        }
                    }
                    else
                    {
                        // No settings row for this login means nothing is remembered, so the
                        // dialog is shown.
                        iVal = (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select;
                    }

                    // bIsChkVisible forces the dialog even when an answer is remembered, and it is
                    // also the form's first constructor argument.
                    if (iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select || bIsChkVisible)
                    {
                        frmMappMessage ofrmMappMessage= new frmMappMessage(bIsChkVisible, sResVal);

                        if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.ObjectPrint || eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.AutovueAnnotate)
                        {
                            //no cancel required since only one file to throw decision of locking
                            ofrmMappMessage.BDisableCancel = true;
                        }
                        else if (eMessageDialog==Shared.Enumerators.MessagesDialog.MessageType.RepairDoc)
                        {
                            // RepairDoc sets bWithOutCancel instead and leaves BDisableCancel at
                            // the form's own default.
                            ofrmMappMessage.bWithOutCancel = true;
                        }
                        else
                        {
                            //cancel required since multiple file to throw decision of locking
                            ofrmMappMessage.BDisableCancel = false;
                        }
                        ofrmMappMessage.ShowDialog();
                        // The form's cancel click is copied to the shared iEnableCancel field
                        // whatever path follows, and it stays there after this method returns.
                        this.iEnableCancel = ofrmMappMessage.ibtnCancelClick;

                        // When the form reports miMappDisabled as 1, the chosen answer is stored:
                        // miMapp 3 saves Yes and sets bresult true, and 4 saves No and sets it
                        // false. The IF EXISTS text updates the login's row or inserts a new one,
                        // and the ExecuteSQL result becomes the return value.
                        if (ofrmMappMessage.miMappDisabled == 1)
                        {
                            if (ofrmMappMessage.miMapp == 3)
                            {
                                bresult = true;
                                sSQL[0] = "IF EXISTS (SELECT LOGIN_NAME FROM MESSAGE_SETTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "') UPDATE MESSAGE_SETTING SET " +
                                    sFetchCol + " = " + ((int)Shared.Enumerators.MessagesDialog.DialogResult1.Yes).ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                                    "ELSE INSERT INTO MESSAGE_SETTING (LOGIN_NAME," + sFetchCol + ") VALUES (N'" + oTools.CompileSQL(oTools.LoginName) + "',1)";
                                }
                            else if (ofrmMappMessage.miMapp == 4)
                            {
                                sSQL[0] = "IF EXISTS (SELECT LOGIN_NAME FROM MESSAGE_SETTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "') UPDATE MESSAGE_SETTING SET " +
                                    sFetchCol + " = " + ((int)Shared.Enumerators.MessagesDialog.DialogResult1.No).ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                                    "ELSE INSERT INTO MESSAGE_SETTING (LOGIN_NAME," + sFetchCol + ") VALUES (N'" + oTools.CompileSQL(oTools.LoginName) + "',0)";
                                bresult = false;
                            }
                            //out values to update database
                            iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sUpdSQL, ref rsErr);
                        }
                        else
                        {
                            // Otherwise the answer applies to this call only: miMapp 1 gives true
                            // and 2 gives false, both returning 1. Any other value leaves bresult
                            // as the caller passed it and the return value as GetData's result.
                            if (ofrmMappMessage.miMapp == 1)
                            {
                                bresult = true;
                                iRetVal = 1;
                            }
                            else if (ofrmMappMessage.miMapp == 2)
                            {
                                bresult = false;
                                iRetVal = 1;
                            }
                        }
                        ofrmMappMessage.Dispose();
                    }
                    // A stored Yes or No decides bresult only when no dialog was forced by
                    // bIsChkVisible.
                    if (iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.Yes && !bIsChkVisible)
                    {
                        // Example: a stored Yes with bIsChkVisible false shows no dialog, sets
                        // bresult true and returns GetData's result. With bIsChkVisible true, the
                        // dialog's answer decides instead.
                        bresult = true;
                    }
                    if (iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.No && !bIsChkVisible)
                    {
                        bresult = false;
                    }
                }
            }
            catch (Exception exp)
            {
                // Callers see only FAILED, and bresult keeps whatever value it had reached before
                // the exception.
                iRetVal = (int)Shared.Enumerators.Result.FAILED;
                try
                {

                    oTools.ErrorLog(exp.ToString(), exp.Message, "ShowRememberMessage", "DocumentTools", "Utilities");
                    
                }
                catch
                {
                }
            }
            finally
            {
                sSQL = null;
                dsOut = null;
            }
            return iRetVal;
        }
        
        
        /// <summary>
        /// Shows the remember message.
        /// </summary>
        /// <param name="bIsChkVisible">if set to <c>true</c> [b is CHK visible].</param>
        /// <param name="eMessageDialog">The e message dialog.</param>
        /// <param name="bresult">if set to <c>true</c> [bresult].</param>
        public int ShowRememberMessage(bool bIsChkVisible, Shared.Enumerators.MessagesDialog.MessageType eMessageDialog, bool bWithoutCancel, ref bool bresult)
        {
            // Follows the same flow as the overload above, with two differences. Only
            // DOC_CLIENT_NOTIFY and TSK_CLIENT_NOTIFY are delegated, to the
            // ShowRememberMessageNucleus overload that also takes bWithoutCancel. The form's
            // bWithOutCancel flag comes from bWithoutCancel for every message type instead of
            // being set for RepairDoc alone. RepairDoc still gets its text substitution.
            int iRetVal = (int)Shared.Enumerators.Result.FAILED;
            string[] sSQL = new string[1];
            string[] sUpdSQL = new string[1];
            DataSet dsOut = new DataSet();
            string rsErr = string.Empty;
            string sFetchCol = string.Empty;
            string sResVal = string.Empty;
            string sRes = string.Empty;
            bool bFlag = false;
            int iVal = 0;
            try
            {
                sFetchCol = Shared.Enumerators.MessagesDialog.MessageMappColumn[(int)eMessageDialog, 0];
                if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.RepairDoc)
                {
                    sRes = Shared.Enumerators.MessagesDialog.MessageMappColumn[(int)eMessageDialog, 1];
                    sResVal = sRes.Replace(sViewName[0, 0], sViewName[0, 1]);
                }
                else
                    sResVal = Shared.Enumerators.MessagesDialog.MessageMappColumn[(int)eMessageDialog, 1];

                // The four columns that the other overload delegates are not special here and go
                // through the MESSAGE_SETTING lookup below.
                if (sFetchCol == "DOC_CLIENT_NOTIFY" || sFetchCol == "TSK_CLIENT_NOTIFY")
                {
                    iRetVal = ShowRememberMessageNucleus(bIsChkVisible, sFetchCol, sResVal, eMessageDialog, bWithoutCancel, ref bFlag);
                    bresult = bFlag;
                    return iRetVal;
                }
                else
                {
                    sSQL[0] = "*,SELECT " + sFetchCol + " FROM MESSAGE_SETTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
                    if (iRetVal < 0)
                    {
                        throw new Exception(rsErr);
                    }
                    if (dsOut != null && dsOut.Tables.Count > 0 && dsOut.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(dsOut.Tables[0].Rows[0][sFetchCol].ToString(), out iVal);
                        //if eMessageDialog is Document_Save then ask again when a No selection was remembered
                        if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.DocumentSave && iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.No)
                        {
                            iVal = (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select;
                        }
                        else if ((eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.DocumentRevise || eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.DocumentDelete)
                            && iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.No)
                        {
                            iVal = (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select;
                        }
                    }
                    else
                    {
                        iVal = (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select;
                    }

                    if (iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.Select || bIsChkVisible)
                    {
                        frmMappMessage ofrmMappMessage = new frmMappMessage(bIsChkVisible, sResVal);

                        // BDisableCancel is set for every type here, RepairDoc included, before
                        // bWithoutCancel is applied.
                        if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.ObjectPrint || eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.AutovueAnnotate)
                        {
                            //no cancel required since only one file to throw decision of locking
                            ofrmMappMessage.BDisableCancel = true;
                        }
                        else
                        {
                            //cancel required since multiple file to throw decision of locking
                            ofrmMappMessage.BDisableCancel = false;
                        }

                        // bWithoutCancel can only turn the flag on; false leaves the form's own
                        // default.
                        if (bWithoutCancel)
                        {
                            ofrmMappMessage.bWithOutCancel = true;
                        }

                        ofrmMappMessage.ShowDialog();
                        this.iEnableCancel = ofrmMappMessage.ibtnCancelClick;

                        // Stored and one-off answers are handled exactly as in the other overload,
                        // including the return values.
                        if (ofrmMappMessage.miMappDisabled == 1)
                        {
                            if (ofrmMappMessage.miMapp == 3)
                            {
                                bresult = true;
                                sSQL[0] = "IF EXISTS (SELECT LOGIN_NAME FROM MESSAGE_SETTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "') UPDATE MESSAGE_SETTING SET " +
                                    sFetchCol + " = " + ((int)Shared.Enumerators.MessagesDialog.DialogResult1.Yes).ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                                    "ELSE INSERT INTO MESSAGE_SETTING (LOGIN_NAME," + sFetchCol + ") VALUES (N'" + oTools.CompileSQL(oTools.LoginName) + "',1)";
                            }
                            else if (ofrmMappMessage.miMapp == 4)
                            {
                                sSQL[0] = "IF EXISTS (SELECT LOGIN_NAME FROM MESSAGE_SETTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "') UPDATE MESSAGE_SETTING SET " +
                                    sFetchCol + " = " + ((int)Shared.Enumerators.MessagesDialog.DialogResult1.No).ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                                    "ELSE INSERT INTO MESSAGE_SETTING (LOGIN_NAME," + sFetchCol + ") VALUES (N'" + oTools.CompileSQL(oTools.LoginName) + "',0)";
                                bresult = false;
                            }
                            //out values to update database
                            iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sUpdSQL, ref rsErr);
                        }
                        else
                        {
                            if (ofrmMappMessage.miMapp == 1)
                            {
                                bresult = true;
                                iRetVal = 1;
                            }
                            else if (ofrmMappMessage.miMapp == 2)
                            {
                                bresult = false;
                                iRetVal = 1;
                            }
                        }
                        ofrmMappMessage.Dispose();
                    }
                    // A stored Yes or No decides bresult only when no dialog was forced by
                    // bIsChkVisible.
                    if (iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.Yes && !bIsChkVisible)
                    {
                        bresult = true;
                    }
                    if (iVal == (int)Shared.Enumerators.MessagesDialog.DialogResult1.No && !bIsChkVisible)
                    {
                        // Example: a stored No for a type other than save, revise or delete, with
                        // bIsChkVisible false, shows no dialog and sets bresult false.
                        bresult = false;
                    }
                }
            }
            catch (Exception exp)
            {
                iRetVal = (int)Shared.Enumerators.Result.FAILED;
                try
                {

                    oTools.ErrorLog(exp.ToString(), exp.Message, "ShowRememberMessage", "DocumentTools", "Utilities");

                }
                catch
                {
                }
            }
            finally
            {
                sSQL = null;
                dsOut = null;
            }
            return iRetVal;
        }

        /// <summary>
        /// Reports whether one document is checked out by calling the database function
        /// DOC_IS_CHECKEDOUT. A non-blank value sets riCheckOutStatus to CheckedOut, and a blank or
        /// NULL value sets it to CheckedIn. Only a GetData result equal to SUCCESS is accepted.
        /// With no table or no row, rsErr gets a numbered message and FAILED is returned with the
        /// status untouched.
        /// </summary>
        public int IsCheckedout(int viDocID, ref int riCheckOutStatus, ref string rsErr)
        {
            int iRetVal = (int)Shared.Enumerators.Result.FAILED;
            int ioRetVal = (int)Shared.Enumerators.Result.FAILED;
            string[] sSQL = new string[1];
            DataSet dsOut = new DataSet();

            try
            {
                sSQL[0] = "*,select dbo.DOC_IS_CHECKEDOUT(" + viDocID.ToString() + ")";
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return ioRetVal;
            }
            // Only the query call sits inside the try. The checks below run outside it, so an
            // exception there reaches the caller instead of being logged.
            if (iRetVal != (int)Shared.Enumerators.Result.SUCCESS)
            {
                return ioRetVal;
            }
            else if (dsOut.Tables.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6091"), 2020013, true);
            }
            else if (dsOut.Tables[0].Rows.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6091"), 2020014, true);
            }
            else
            {
                // Trim makes a whitespace-only value count as checked in.
                if (dsOut.Tables[0].Rows[0][0].ToString().Trim().Equals(""))
                {
                    riCheckOutStatus = (int)Shared.Enumerators.Document.CheckOutStatus.CheckedIn;
                }
                else
                {
                    riCheckOutStatus = (int)Shared.Enumerators.Document.CheckOutStatus.CheckedOut;
                }
                ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
            }
            return ioRetVal;
        }
        
        /// <summary>
        /// Reports CheckedOut if any document listed in the IDOC_ID column of the first table has a
        /// non-blank COUT_BY, and CheckedIn otherwise. The status is set to CheckedIn before any
        /// validation, so even a FAILED return leaves the caller's variable at CheckedIn. Null
        /// input, no tables or no rows return FAILED with a numbered message in rsErr.
        /// </summary>
        public int IsCheckedout(DataSet voDsDocIDs, ref int riCheckOutStatus, ref string rsErr)
        {
            int iRetVal = (int)Shared.Enumerators.Result.FAILED;
            int iCount = 0;
            int jCount = 0;
            int ioRetVal = (int)Shared.Enumerators.Result.FAILED;
            string[] sSQL = new string[1];
            DataSet dsOut = new DataSet();

            riCheckOutStatus = (int)Shared.Enumerators.Document.CheckOutStatus.CheckedIn;
            if (voDsDocIDs == null)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6318"), 2020015, true);
            }
            else if (voDsDocIDs.Tables.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6318"), 2020016, true);
            }
            else if (voDsDocIDs.Tables[0].Rows.Count == 0)
            {
                rsErr = oTools.GetMessage("No input document id's are supplied", 2020017, true);
            }
            else
            {
                try
                {
                    // IDOC_ID = -999 seeds the WHERE clause so that each id can be appended as OR
                    // IDOC_ID = n. Example: ids 12 and 15 give Where IDOC_ID = -999 OR IDOC_ID =
                    // 12 OR IDOC_ID = 15. Because of the inner join to FILE_INDEX, documents
                    // without a file row are not checked.
                    sSQL[0] = "*, Select COUT_BY from DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + (-999).ToString() + " ";
                    iCount = voDsDocIDs.Tables[0].Rows.Count;
                    for (jCount = 0; jCount < iCount; jCount++)
                    {
                        sSQL[0] = sSQL[0] + ("OR IDOC_ID = " + voDsDocIDs.Tables[0].Rows[jCount]["IDOC_ID"].ToString().Trim() + " ");
                    }
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
                    if (iRetVal != (int)Shared.Enumerators.Result.SUCCESS)
                    {
                        return ioRetVal;
                    }
                    else
                    {
                        if (dsOut.Tables.Count == 0)
                        {
                            rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6091"), 2020018, true);
                            return ioRetVal; ;
                        }
                        // A duplicate id returns its row only once. If no rows come back at all,
                        // the status stays CheckedIn and the method returns SUCCESS.
                        iCount = dsOut.Tables[0].Rows.Count;
                        for (jCount = 0; jCount < iCount; jCount++)
                        {
                            if (!dsOut.Tables[0].Rows[jCount]["COUT_BY"].ToString().Trim().Equals(""))
                            {
                                riCheckOutStatus = (int)Shared.Enumerators.Document.CheckOutStatus.CheckedOut;
                                // The first checked-out document settles the answer, so the scan
                                // stops there.
                                break;
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    rsErr = exp.Message;
                    try
                    {
                        oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                    }
                    catch
                    {
                    }
                    return (int)Shared.Enumerators.Result.FAILED;
                }
                ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
            }
            return ioRetVal;
        }
        /// <summary>
        /// Sets riIsCompleted to 1 when every document of the order has DOC_STATUS equal to COM, or
        /// when the order has no documents, and leaves it at 0 otherwise; both outcomes return
        /// SUCCESS. A GetData result other than SUCCESS, or an exception, returns FAILED with
        /// riIsCompleted 0.
        /// </summary>
        public int IsOrderDocumentsCompleted(int viOrderID, ref int riIsCompleted, ref DataSet roDsDocStatus, ref string rsErr)
        {
            int iRetVal = (int)Shared.Enumerators.Result.FAILED;
            int ioRetVal = (int)Shared.Enumerators.Result.FAILED;
            int iCount = 0;
            int jCount = 0;
            string[] sSQL = new string[1];
            DataSet dsOut = new DataSet();
            riIsCompleted = 0;

            sSQL[0] = "*, Select DOC_NO, DOC_DESCRIPTION, DOC_STATUS From DOC_INFO Where ORDER_ID = " + viOrderID.ToString();

            try
            {
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsOut, ref rsErr);
                if (iRetVal != (int)Shared.Enumerators.Result.SUCCESS)
                {
                    return ioRetVal;
                }
                else if (dsOut.Tables.Count == 0)
                {
                    riIsCompleted = 1;
                    ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
                }
                else if (dsOut.Tables[0].Rows.Count == 0)
                {
                    riIsCompleted = 1;
                    ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
                }
                else
                {
                    iCount = dsOut.Tables[0].Rows.Count;
                    // Returns on the first unfinished document. Example: statuses COM, COM give 1,
                    // while COM followed by any other status returns at the second row with 0. A
                    // NULL status converts to an empty string, so Convert.ToInt32 throws and the
                    // method ends in FAILED.
                    for (jCount = 0; jCount < iCount; jCount++)
                    {
                        if (Convert.ToInt32(dsOut.Tables[0].Rows[jCount]["DOC_STATUS"].ToString()) != (int)Shared.Enumerators.Document.DocumentStatus.COM)
                        {
                            ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
                            return ioRetVal;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return (int)Shared.Enumerators.Result.FAILED;
            }
            riIsCompleted = 1;
            ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
            return ioRetVal;
        }

        /// <summary>
        /// Reads DOC_STATUS of one document into riStatus and returns SUCCESS; riStatus is written
        /// only on success. A null dataset or no table gives one numbered message and a missing
        /// document row gives another, each with FAILED. A NULL or non-numeric status throws inside
        /// the try and also ends in FAILED.
        /// </summary>
        public int Get_Document_Status(int viDocID, ref int riStatus, ref string rsErr)
        {
            int iRetVal = (int)Shared.Enumerators.Result.FAILED;
            int ioRetVal = (int)Shared.Enumerators.Result.FAILED;

            string[] sSQL = new string[1];
            DataSet roDsWrokflowTeam = new DataSet();

            try
            {
                sSQL[0] = "*, SELECT DOC_STATUS FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref roDsWrokflowTeam, ref rsErr);
                if (iRetVal != (int)Shared.Enumerators.Result.SUCCESS)
                {
                    return ioRetVal;
                }
                else if (roDsWrokflowTeam == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6105"), 2020019, true);
                    return ioRetVal;
                }
                else if (roDsWrokflowTeam.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6105"), 2020020, true);
                    return ioRetVal;
                }
                else if (roDsWrokflowTeam.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6132"), 2020021, true);
                    return ioRetVal;
                }
                riStatus = Convert.ToInt32(roDsWrokflowTeam.Tables[0].Rows[0]["DOC_STATUS"].ToString());
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return ioRetVal;
            }
            ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
            return ioRetVal;
        }
        /// <summary>
        /// Returns in roDsWrokflowTeam the workflow team id and name linked to a document category
        /// and type pair. Blank codes are rejected with a numbered message before any query runs;
        /// since these checks come before the try, a null code throws to the caller. SUCCESS is
        /// returned even when no team row matches, so callers need to check the row count.
        /// </summary>
        public int Get_DefaultWorkflowTeam(string vsDocumentCategoryCode, string vsDocumentTypeCode, 
            ref DataSet roDsWrokflowTeam, ref string rsErr)
        {
            int iRetVal = (int)Shared.Enumerators.Result.FAILED;
            int ioRetVal = (int)Shared.Enumerators.Result.FAILED;
            string[] sSQL = new string[1];
            if (vsDocumentCategoryCode.Trim().Equals(""))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6305"), 2020022, true);
                return ioRetVal;
            }
            else if (vsDocumentTypeCode.Trim().Equals(""))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6309"), 2020023, true);
                return ioRetVal;
            }
            // Both codes pass through CompileSQL and are placed in N'' literals, so they are sent
            // as Unicode strings. The match needs both CATE_CODE and DOC_TYPE_CODE to be equal.
            sSQL[0] = "*, SELECT WF_TEAM_MST.WF_TEAM_ID, WF_TEAM_MST.WF_TEAM_NAME FROM DOC_CATE_TYPE_MSTR " +
                    "INNER JOIN WF_TEAM_MST ON DOC_CATE_TYPE_MSTR.WF_TEAM_ID = WF_TEAM_MST.WF_TEAM_ID " +
                    "WHERE DOC_CATE_TYPE_MSTR.CATE_CODE = N'" + oTools.CompileSQL(vsDocumentCategoryCode) + "' " +
                    "AND DOC_CATE_TYPE_MSTR.DOC_TYPE_CODE = N'" + oTools.CompileSQL(vsDocumentTypeCode) + "'";
            
            try
            {
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref roDsWrokflowTeam, ref rsErr);
                if (iRetVal != (int)Shared.Enumerators.Result.SUCCESS)
                {
                    return ioRetVal;
                }
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return ioRetVal;
            }
            ioRetVal = (int)Shared.Enumerators.Result.SUCCESS;
            return ioRetVal;
        }
    }
}

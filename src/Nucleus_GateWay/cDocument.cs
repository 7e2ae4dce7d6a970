/*
 * Carries out document operations directly against the database and the file vault through the
 * shared Tools: check-out and its undo, adding documents and storing their files, replacing,
 * updating, revising, releasing and deleting documents, copying, associated files, the operation
 * log and PDF requests. Most batch operations hand a body to EachRow. EachRow runs the body for
 * each input row, marks the row done or failed, accepts the DataSet's changes and reports the
 * first failure through Result. Table and Schema build the input DataSets, typing each column by
 * its name in ColumnType. AddDocument creates a FILE_INDEX row that waits for its file until
 * ManageFile stores an upload into it, and Revise clones the current file and archives the old row
 * in DOC_INFO_REV.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Shared;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.Document;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The document gateway, carried out on the suite's database and vault. A call takes a schema from one of the
    /// GetSchema* members (INPUT_MAIN plus the operation's detail tables), the caller fills one row per item under a
    /// PROCESS_ID, and the operation writes its results back into those rows: _PROCESS_STATUS_ (1 done, -1 failed),
    /// _NUCLEUS_ERROR_MESSAGE_, and the ids and file addresses it produced. A call returns Success when every row was
    /// done, Failure otherwise with rsErr set to the first row's error.
    /// </summary>
    public partial class cDocument
    {
        /// <summary>
        /// The shared Tools instance. It is also passed by ref to the cCustomProperties,
        /// FileManager and RevisionManagement objects created here.
        /// </summary>
        private Tools oTools;

        /// <summary>
        /// Table adds these two columns to every schema table, and Result reads them to decide a
        /// call's outcome.
        /// </summary>
        public const string ErrorColumn = "_NUCLEUS_ERROR_MESSAGE_";
        public const string StatusColumn = "_PROCESS_STATUS_";

        public cDocument(ref Tools roTools)
        {
            oTools = roTools;
        }

        // Schemas ----------------------------------------------------------------------------------------------
        private static readonly string[] DocumentColumns =
        {
            "PROCESS_ID", "IDOC_ID", "INT_REV_NO", "VERSION_NO", "FILE_ID", "DOC_TYPE", "GENO_KEY", "DOC_NO", "DOC_DESCRIPTION",
            "CLIENT_DOC_NO", "VENDOR_DOC_NO", "SHEET_NO", "NO_OF_SHEETS", "SHEET_SIZE", "REV_SERIES_ID", "ORDER_ID", "REV_NO_INDEX",
            "REV_NO_VALUE", "FILE_COMPOSITION", "IS_PHYSICAL_FILE_AVAILABLE", "IS_RELEASED", "DOC_STATUS", "ORIGINAL_F_NAME", "FILE_URL"
        };

        /// <summary>The input tables of a document operation.</summary>
        public ReturnCode_Nucleus GetSchema_Document(Operations eOperation, ref DataSet roDs, ref string rsErr)
        {
            // Any exception while building the tables is logged and returned as Failure through
            // Fail.
            try
            {
                switch (eOperation)
                {
                    // ADD and DOCUMENT__ADD share one schema: INPUT_MAIN with every
                    // DocumentColumns entry, plus custom-property and correspondence tables tied
                    // to it by PROCESS_ID.
                    case Operations.ADD:
                    case Operations.DOCUMENT__ADD:
                        roDs = Schema(Table("INPUT_MAIN", DocumentColumns),
                            Table("DOCUMENT_CUSTOM_PROPERTY", "PROCESS_ID", "OBJECT_ID", "OBJECT_TYPE", "CHAR_FIELD", "CHAR_VALUE"),
                            Table("INPUT_DOC_CORRESPONDENCE", "PROCESS_ID", "MAIL_DIRECTION", "MAIL_SUBJECT", "REPLY_REQUIRED", "EXPECTED_REPLY_DATE",
                                "EXPECTED_REPLY_RECEIPT_DATE", "CORR_RECEIPT_DATE", "CORR_ISSUE_DATE", "LETTER_DATE", "TO_BE_REPLIED_BY",
                                "REPLAY_EXPECTED_FROM", "REPLY_RECEIVED_BY", "IS_READ"));
                        break;
                    // Both operations take the same columns. CheckOut writes FILE_URL,
                    // ORIGINAL_F_NAME and IDOC_ID back into them.
                    case Operations.CheckOut:
                    case Operations.CheckOutFiles:
                        roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "FILE_ID", "IDOC_ID", "MAC_ID", "COUT_PATH", "COUT_COMMENT", "FILE_URL", "ORIGINAL_F_NAME"));
                        break;
                    case Operations.UndoCheckOut:
                        roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "FILE_ID", "IDOC_ID"));
                        break;
                    // CAN_COPY and CAN_OVERWRITE are outputs that CopyDocument fills.
                    case Operations.CopyDocument:
                    case Operations.Version_Copy:
                        roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "FILE_ID", "IDOC_ID", "ORIGINAL_F_NAME", "FILE_URL", "CAN_COPY", "CAN_OVERWRITE"));
                        break;
                    // RIGHT_ERROR receives a failed row's message from DeleteDocument's failure
                    // hook.
                    case Operations.DeleteDocument_Forced_InBulk:
                        roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "IDOC_ID", "RIGHT_ERROR"));
                        break;
                    case Operations.Complete_Release:
                        roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "IDOC_ID"));
                        break;
                    case Operations.CV_REVIEW_HISTORY:
                        roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "IDOC_ID", "INT_REV_NO"),
                            Table("DOCUMENT_CUSTOM_PROPERTY", "PROCESS_ID", "OBJECT_ID", "OBJECT_TYPE", "CHAR_FIELD", "CHAR_VALUE"));
                        break;
                    // An operation without a schema leaves roDs unchanged and returns Failure,
                    // with the operation's name in rsErr.
                    default:
                        rsErr = "The document gateway has no operation " + eOperation;
                        return ReturnCode_Nucleus.Failure;
                }
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                return Fail(ex, "GetSchema_Document", ref rsErr);
            }
        }

        public ReturnCode_Nucleus GetSchemaAddAssoDocument(ref DataSet roDs, ref string rsErr)
        {
            // Attachments and annotation comments are tied to their INPUT_MAIN row through
            // PROCESS_ID. Several attachments may share one main row's id.
            roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "MAIN_DOC_ID", "MAIN_DOC_REV_NO", "MAIN_DOC_VER_NO", "LINK_OBJECT_TYPE"),
                Table("INPUT_DOC_ATTACHMENTS", "PROCESS_ID", "DOC_ID_ASSO", "ASSO_ID", "ASSO_TYPE", "SHARE_TYPE", "FILE_NAME", "FILE_TYPE", "FILE_ID",
                    "TEMP_FILE_URL", "SOURCE_LOCATION", "DESCRIPTION", "ASSO_PURPOSE", "RUN_ID", "ROUTING_ID", "ROUTING_SUB_ID", "AUTO_ATTACH"),
                Table("INPUT_DOC_ANNOT_COMMENTS", "PROCESS_ID", "TITLE", "COMMENT_TEXT"));
            return ReturnCode_Nucleus.Success;
        }

        public ReturnCode_Nucleus GetSchemaDeleteAssoDocument(ref DataSet roDs, ref string rsErr)
        {
            // AddAssoDocument sets ASSO_ID equal to DOC_ID_ASSO, and DeleteAssoDocument matches it
            // against DOC_ID_ASSO.
            roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "ASSO_ID"));
            return ReturnCode_Nucleus.Success;
        }

        public ReturnCode_Nucleus GetSchemaReplace(ref DataSet roDs, ref string rsErr)
        {
            // TEMP_FILE_URL is the upload that Replace hands to ManageFile, together with the
            // FILE_ID to overwrite.
            roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "FILE_ID", "TEMP_FILE_URL", "ORIGINAL_F_NAME", "FILE_TYPE", "SOURCE_LOCATION",
                "FILE_COMPOSITION", "COMMENTS"));
            return ReturnCode_Nucleus.Success;
        }

        public ReturnCode_Nucleus GetSchemaLogOperation(ref DataSet roDs, ref string rsErr)
        {
            // LogOperation writes these values straight into DOC_OPERATION_LOG, with empty numbers
            // logged as 0.
            roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "OPERATION_TYPE", "IDOC_ID", "FILE_ID", "INT_REV_NO", "VERSION_NO", "DESCRIPTION"));
            return ReturnCode_Nucleus.Success;
        }

        public ReturnCode_Nucleus GetSchemaRevise(ref DataSet roDs, ref string rsErr)
        {
            // PROCESS_DETAILS is an output table: Revise appends one row per input row, holding
            // its id, status and message.
            roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "IDOC_ID", "INT_REV_NO"),
                Table("PROCESS_DETAILS", "PROCESS_ID", "PROCESS_STATUS", "MESSAGE"));
            return ReturnCode_Nucleus.Success;
        }

        public ReturnCode_Nucleus GetSchemaUpdateDocument(ref DataSet roDs, ref string rsErr)
        {
            // UpdateDocument writes only the status, key and team columns that are filled. Null
            // columns keep the stored value.
            roDs = Schema(Table("INPUT_MAIN", "PROCESS_ID", "IDOC_ID", "DOC_STATUS", "GENO_KEY", "DOC_WF_TEAM_ID"));
            return ReturnCode_Nucleus.Success;
        }

        // Check out / undo check-out ---------------------------------------------------------------------------
        /// <summary>
        /// Marks each row's FILE_ID checked out by the login to COUT_PATH on MAC_ID, and gives the vault address of the
        /// file in FILE_URL. A file checked out already is refused. PROCESS_ID reads 1 for a row done, -1 for a refused one.
        /// </summary>
        public ReturnCode_Nucleus CheckOut(ref DataSet roInput, ref DataSet roOutput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            // The failure hook sets PROCESS_ID to -1, and the body sets it to 1 on success. After
            // this call PROCESS_ID holds the outcome rather than the caller's id.
            ReturnCode_Nucleus eRet = EachRow(roInput, oIn, oRow =>
            {
                int iFileId = oTools.ConvertToInt(oRow["FILE_ID"]);
                // The LEFT JOIN keeps a vault file that no document owns; in that case IDOC_ID
                // comes back as DBNull.
                DataTable oDt = oTools.Query("SELECT FI.FILE_ID, FI.ORIGINAL_F_NAME, FI.VAULT_PATH, FI.COUT_BY, FI.UPLOAD_STATUS, DI.IDOC_ID "
                    + "FROM FILE_INDEX FI LEFT JOIN DOC_INFO DI ON DI.FILE_ID = FI.FILE_ID WHERE FI.FILE_ID = @p0", iFileId);
                if (oDt.Rows.Count == 0) throw new Exception("The file " + iFileId + " is not in the vault.");
                DataRow oFile = oDt.Rows[0];
                string sBy = Convert.ToString(oFile["COUT_BY"]);
                // Any non-empty COUT_BY refuses the row, whoever holds the file, including the
                // current login.
                if (sBy.Length > 0)
                    throw new Exception("'" + sBy + "' has checked out this file. Cannot proceed.");
                // UPLOAD_STATUS 0 marks a FILE_INDEX row still waiting for its file. AddDocument
                // creates such a row unless the document has no physical file, and ManageFile sets
                // the status to 1.
                if (oTools.ConvertToInt(oFile["UPLOAD_STATUS"]) == 0)
                    throw new Exception("Failed to check out. File not yet uploaded.");
                // The COUT_BY condition repeats the check inside the UPDATE, so a check-out
                // written between the SELECT and this statement is not overwritten. MAC_ID is
                // stored in both COUT_PC and COUT_MCID.
                oTools.Execute("UPDATE FILE_INDEX SET COUT_BY = @p0, COUT_ON = GETDATE(), COUT_PATH = @p1, COUT_PC = @p2, COUT_MCID = @p2, "
                    + "COUT_COMMENT = @p3 WHERE FILE_ID = @p4 AND COALESCE(COUT_BY, '') = ''",
                    oTools.LoginName, Convert.ToString(oRow["COUT_PATH"]), Convert.ToString(oRow["MAC_ID"]), Convert.ToString(oRow["COUT_COMMENT"]), iFileId);
                // Only a file owned by a document gets the DOC_INFO flag set.
                if (oFile["IDOC_ID"] != DBNull.Value)
                    oTools.Execute("UPDATE DOC_INFO SET IS_CHECKEDOUT = 1 WHERE FILE_ID = @p0", iFileId);
                // FILE_URL receives the stored VAULT_PATH as it is. CopyDocument passes the same
                // value through Manager.LocalPath to test whether it exists.
                oRow["FILE_URL"] = Convert.ToString(oFile["VAULT_PATH"]);
                oRow["ORIGINAL_F_NAME"] = Convert.ToString(oFile["ORIGINAL_F_NAME"]);
                oRow["IDOC_ID"] = oFile["IDOC_ID"];
                oRow["PROCESS_ID"] = 1;
            }, ref rsErr, (oRow, ex) => oRow["PROCESS_ID"] = -1);
            // The copy is made after EachRow has accepted the changes, so roOutput carries the
            // statuses and file details. Later edits to either DataSet do not reach the other.
            roOutput = roInput.Copy();
            return eRet;
        }

        /// <summary>Clears the check-out of each row's FILE_ID.</summary>
        public ReturnCode_Nucleus UndoCheckOut(ref DataSet roInput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            return EachRow(roInput, oIn, oRow =>
            {
                int iFileId = oTools.ConvertToInt(oRow["FILE_ID"]);
                // Clears the check-out whoever made it. Only an affected count of 0, meaning no
                // FILE_INDEX row exists, fails the row.
                if (oTools.Execute("UPDATE FILE_INDEX SET COUT_BY = NULL, COUT_ON = NULL, COUT_PATH = NULL, COUT_PC = NULL, COUT_MCID = NULL, "
                    + "COUT_COMMENT = NULL WHERE FILE_ID = @p0", iFileId) == 0)
                    throw new Exception("The file " + iFileId + " is not in the vault.");
                // This also runs for a file with no document, where it changes no rows.
                oTools.Execute("UPDATE DOC_INFO SET IS_CHECKEDOUT = 0 WHERE FILE_ID = @p0", iFileId);
            }, ref rsErr);
        }

        // Add / update documents ----------------------------------------------------------------------------
        /// <summary>
        /// Adds one DOC_INFO row per INPUT_MAIN row, with a FILE_INDEX row waiting for its file (ManageFile stores it),
        /// and gives back IDOC_ID, INT_REV_NO and FILE_ID.
        /// </summary>
        public ReturnCode_Nucleus AddDocument(ref DataSet roInput, ref string rsErr, bool bCheckSecurity, bool bLogOperation)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            // A local copy of the ref parameter, because a lambda cannot capture a ref parameter.
            DataSet oInput = roInput;
            return EachRow(roInput, oIn, oRow =>
            {
                string sErr = string.Empty;
                int iDocId = 0;
                // A GetNextID result below 1 fails the row with the error it reports. Otherwise
                // iDocId becomes the new IDOC_ID.
                if (oTools.GetNextID("NEXT_DOC_ID", "CONFIG_DOC", ref iDocId, ref sErr) < 1) throw new Exception(sErr);
                // bNoFile is true only when IS_PHYSICAL_FILE_AVAILABLE is filled and equals
                // PHYSICAL_FILE_UNAVAILABLE. An empty value counts as a file still to come.
                bool bNoFile = oRow["IS_PHYSICAL_FILE_AVAILABLE"] != DBNull.Value
                    && oTools.ConvertToInt(oRow["IS_PHYSICAL_FILE_AVAILABLE"]) == (int)AvaliablityType.PHYSICAL_FILE_UNAVAILABLE;
                // The FILE_INDEX row starts with an empty name and UPLOAD_STATUS 0, so CheckOut
                // refuses it until ManageFile stores the file. A document without a physical file
                // gets status 1 at once. RETURNING yields the generated FILE_ID.
                int iFileId = Convert.ToInt32(oTools.Query("INSERT INTO FILE_INDEX (ORIGINAL_F_NAME, DOC_TYPE, SERVER_ID, UPLOAD_STATUS, "
                    + "STORED_BY, STORED_ON) VALUES ('', @p0, @p1, @p2, @p3, GETDATE()) RETURNING FILE_ID",
                    IntOr(oRow["DOC_TYPE"], 0), oTools.ServerID, bNoFile ? 1 : 0, oTools.LoginName).Rows[0][0]);
                // IS_RELEASED 1 overrides DOC_STATUS with the released status. Otherwise an empty
                // DOC_STATUS becomes 0.
                int iStatus = oTools.ConvertToInt(oRow["IS_RELEASED"]) == 1 ? (int)Document_Status.DOCUMENT_RELEASED : IntOr(oRow["DOC_STATUS"], 0);
                // A new document starts at revision 0 and version 0 and is not checked out.
                // RELEASED_BY and RELEASED_ON are filled only when the status parameter @p14
                // equals 1. Empty inputs fall back through IntOr: GENO_KEY, REV_SERIES_ID and
                // ORDER_ID to -1, NO_OF_SHEETS to 1, and the others to 0. A negative or unreadable
                // SHEET_SIZE is stored as NULL.
                oTools.Execute("INSERT INTO DOC_INFO (IDOC_ID, INT_REV_NO, VERSION_NO, DOC_NO, DOC_DESCRIPTION, CLIENT_DOC_NO, VENDOR_DOC_NO, GENO_KEY, "
                    + "FILE_ID, SHEET_NO, NO_OF_SHEETS, SHEET_SIZE, REV_SERIES_ID, REV_NO_INDEX, REV_NO_VALUE, ORDER_ID, DOC_STATUS, FILE_COMPOSITION, "
                    + "SRV_ID, IS_CHECKEDOUT, CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON, RELEASED_BY, RELEASED_ON) "
                    + "VALUES (@p0, 0, 0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, 0, @p17, GETDATE(), @p17, GETDATE(), "
                    + "CASE WHEN @p14 = 1 THEN CAST(@p17 AS citext) END, CASE WHEN @p14 = 1 THEN GETDATE() END)",
                    iDocId, Convert.ToString(oRow["DOC_NO"]), Convert.ToString(oRow["DOC_DESCRIPTION"]), Convert.ToString(oRow["CLIENT_DOC_NO"]),
                    Convert.ToString(oRow["VENDOR_DOC_NO"]), IntOr(oRow["GENO_KEY"], -1), iFileId, Convert.ToString(oRow["SHEET_NO"]),
                    IntOr(oRow["NO_OF_SHEETS"], 1), NullIfNegative(oRow["SHEET_SIZE"]), IntOr(oRow["REV_SERIES_ID"], -1), IntOr(oRow["REV_NO_INDEX"], 0),
                    Convert.ToString(oRow["REV_NO_VALUE"]), IntOr(oRow["ORDER_ID"], -1), iStatus, IntOr(oRow["FILE_COMPOSITION"], 0), oTools.ServerID,
                    oTools.LoginName);
                // The generated ids are written back into the input row so the caller can find the
                // new document and its waiting file.
                oRow["IDOC_ID"] = iDocId;
                oRow["INT_REV_NO"] = 0;
                oRow["VERSION_NO"] = 0;
                oRow["FILE_ID"] = iFileId;
                // This row's custom properties are picked by its PROCESS_ID. A DataSet without
                // that table yields none.
                DataRow[] oProps = oInput.Tables.Contains("DOCUMENT_CUSTOM_PROPERTY")
                    ? oInput.Tables["DOCUMENT_CUSTOM_PROPERTY"].Select("PROCESS_ID = " + oTools.ConvertToInt(oRow["PROCESS_ID"])) : new DataRow[0];
                if (oProps.Length > 0)
                {
                    // The properties are saved through cCustomProperties as a one-object batch for
                    // type 0 (document values) at the new IDOC_ID, revision 0. The Rows.Add values
                    // are positional, so they depend on the column order InputSchema.Add gives
                    // INPUT_MAIN and INPUT_PROPERTIES, and the object and its properties share
                    // process 1.
                    cCustomProperties oCustom = new cCustomProperties(ref oTools);
                    DataSet oCp = null;
                    string sCpErr = string.Empty;
                    oCustom.GetSchemaSaveCustomProperties(ref oCp, ref sCpErr);
                    oCp.Tables["INPUT_MAIN"].Rows.Add(1, 0, iDocId, 0);
                    foreach (DataRow oProp in oProps) oCp.Tables["INPUT_PROPERTIES"].Rows.Add(1, oProp["CHAR_FIELD"], oProp["CHAR_VALUE"]);
                    // A failed save throws, so the row is marked failed while its DOC_INFO and
                    // FILE_INDEX rows, already inserted, stay in place.
                    if (oCustom.SaveCustomProperties(ref oCp, ref sCpErr) != ReturnCode_Nucleus.Success) throw new Exception(sCpErr);
                }
                // The log entry is written only when bLogOperation is set.
                if (bLogOperation) Log(1, iDocId, iFileId, 0, 0, "Document Added");
            }, ref rsErr);
        }

        /// <summary>
        /// Stores the file uploaded to sFileUrl (cFileManager.UploadFile) as the file riFileId, or as a new file where
        /// riFileId is not positive (riFileId then gives the new FILE_ID).
        /// </summary>
        public ReturnCode_Nucleus ManageFile(ref int riFileId, string sFileName, string sFileUrl, string sSourcePath, int iRevId, ref string rsErr,
            string sFileType, Shared.NucleusEnumerators.Document.DocumentType eDocType = Shared.NucleusEnumerators.Document.DocumentType.NORMAL, int iGenoKey = -1)
        {
            try
            {
                string sErr = string.Empty;
                // The upload is stored where its local path exists; otherwise the file at
                // sSourcePath is stored instead.
                string sStored = File.Exists(Manager.LocalPath(sFileUrl)) ? sFileUrl : sSourcePath;
                FileManager.FileManager oFm = new FileManager.FileManager(ref oTools);
                // A FILE_ID of 0 or below means there is no file yet. FileManager.Save creates
                // one, and its id comes back to the caller through riFileId.
                if (riFileId <= 0)
                {
                    int iNew = -1;
                    if (oFm.Save(ref iNew, sStored, sFileName, ref sErr, false, (int)eDocType, true) < 1) throw new Exception(sErr);
                    riFileId = iNew;
                }
                else
                {
                    // The name first: a file that AddDocument left waiting is stored in the vault under it.
                    oTools.Execute("UPDATE FILE_INDEX SET ORIGINAL_F_NAME = @p0 WHERE FILE_ID = @p1", sFileName, riFileId);
                    // Overwrite replaces the vault contents of the existing FILE_ID. A result
                    // below 1 fails the call with its message.
                    if (oFm.Overwrite(riFileId, sStored, ref sErr) < 1) throw new Exception(sErr);
                }
                // The file type defaults to the upper-cased extension, for example "plan.dwg"
                // gives ".DWG". UPLOAD_STATUS 1 opens the file to CheckOut, and CIN_PATH records
                // the source path.
                oTools.Execute("UPDATE FILE_INDEX SET ORIGINAL_F_NAME = @p0, FILE_TYPE = @p1, UPLOAD_STATUS = 1, CIN_PATH = @p2 WHERE FILE_ID = @p3",
                    sFileName, string.IsNullOrEmpty(sFileType) ? Path.GetExtension(sFileName).ToUpperInvariant() : sFileType, sSourcePath, riFileId);
                // The upload is dropped only after the vault holds the file. A failure above jumps
                // past this step and leaves the upload where it is.
                DropUpload(sFileUrl);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                return Fail(ex, "ManageFile", ref rsErr);
            }
        }

        /// <summary>Replaces each row's FILE_ID in the vault with the file uploaded to TEMP_FILE_URL.</summary>
        public ReturnCode_Nucleus Replace(ref DataSet roInput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            return EachRow(roInput, oIn, oRow =>
            {
                int iFileId = oTools.ConvertToInt(oRow["FILE_ID"]);
                string sName = Convert.ToString(oRow["ORIGINAL_F_NAME"]);
                string sType = Convert.ToString(oRow["FILE_TYPE"]);
                string sErr = string.Empty;
                // FILE_TYPE is given a leading dot and upper case, for example "pdf" gives ".PDF"
                // and ".pdf" gives ".PDF". An empty value stays empty, so ManageFile falls back to
                // the name's extension.
                if (ManageFile(ref iFileId, sName, Convert.ToString(oRow["TEMP_FILE_URL"]), Convert.ToString(oRow["SOURCE_LOCATION"]), 0,
                    ref sErr, sType.Length > 0 && !sType.StartsWith(".") ? "." + sType.ToUpperInvariant() : sType.ToUpperInvariant()) != ReturnCode_Nucleus.Success)
                    throw new Exception(sErr);
                // The check-in comment and the associations' edit stamps are written only after
                // the file has been stored.
                oTools.Execute("UPDATE FILE_INDEX SET CIN_COMMENT = @p0 WHERE FILE_ID = @p1", Convert.ToString(oRow["COMMENTS"]), iFileId);
                oTools.Execute("UPDATE DOC_INFO_ASSO SET LAST_EDITED_BY = @p0, LAST_EDITED_ON = GETDATE() WHERE FILE_ID = @p1", oTools.LoginName, iFileId);
            }, ref rsErr);
        }

        /// <summary>Sets the given fields of each row's document (DOC_STATUS, GENO_KEY, DOC_WF_TEAM_ID where given); a document that does not exist fails its row.</summary>
        public ReturnCode_Nucleus UpdateDocument(ref DataSet roInput, ref string rsErr, bool bCheckSecurity)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            return EachRow(roInput, oIn, oRow =>
            {
                int iDocId = oTools.ConvertToInt(oRow["IDOC_ID"]);
                // The existence check comes first because the UPDATEs below would otherwise match
                // no rows and still leave the row marked done.
                if (oTools.Query("SELECT IDOC_ID FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId).Rows.Count == 0)
                    throw new Exception("The document " + iDocId + " does not exist.");
                // Each filled column gets its own UPDATE. The column name comes from this fixed
                // list and the value is passed as a parameter.
                foreach (string sColumn in new[] { "DOC_STATUS", "GENO_KEY", "DOC_WF_TEAM_ID" })
                    if (oRow[sColumn] != DBNull.Value)
                        oTools.Execute("UPDATE DOC_INFO SET " + sColumn + " = @p0, LAST_EDITED_BY = @p1, LAST_EDITED_ON = GETDATE() WHERE IDOC_ID = @p2",
                            oTools.ConvertToInt(oRow[sColumn]), oTools.LoginName, iDocId);
            }, ref rsErr);
        }

        /// <summary>The columns of DOC_INFO that an earlier revision keeps in DOC_INFO_REV.</summary>
        private const string RevisionColumns = "IDOC_ID, INT_REV_NO, VERSION_NO, DOC_NO, REV_NO_VALUE, DOC_DESCRIPTION, FILE_ID, DOC_STATUS, FILE_COMPOSITION, "
            + "SHEET_NO, SHEET_SIZE, NO_OF_SHEETS, ORDER_ID, SRV_ID, TEMPLATE_ID, APPROVED_BY, APPROVED_ON, RELEASED_BY, RELEASED_ON, LAST_EDITED_BY, "
            + "LAST_EDITED_ON, REV_REQ, APP_STAT_CODE, CLIENT_REF, RECIVE_BACK_ON, APR_REQ_CODE, ASSOCIATION_STATUS, LCS_CODE, REV_SERIES_ID, "
            + "USER_REV_NO_VALUE, GENO_KEY, CLIENT_DOC_NO, VENDOR_DOC_NO, INT_APPR_STATUS_CODE, EXPECTED_RCPT_DATE, EXT_AGENCY_TRN_NO, "
            + "EXT_AGENCY_TRN_RCPT_DATE, IS_PUBLISHED, REV_NO_INDEX, PERCENTAGE_COMPLETED_DOC";

        /// <summary>
        /// Starts a new revision of each row's document: the current row is kept in DOC_INFO_REV, the document gets the
        /// next INT_REV_NO, the next name of its revision series (RevisionManagement), version 0 and work-in-progress status, and a
        /// copy of its file. A document that is not released (released, issued or approved) is refused.
        /// </summary>
        public ReturnCode_Nucleus Revise(ref DataSet roInput, bool bUpdatePercentage, bool bCheckSecurity, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            // PROCESS_DETAILS is optional. When the table is absent, oDetails is null and no
            // detail rows are written.
            DataTable oDetails = roInput.Tables["PROCESS_DETAILS"];
            // The loop is written here rather than in EachRow so that a PROCESS_DETAILS row can
            // follow each item, whether it was done or failed.
            foreach (DataRow oRow in oIn.Rows)
            {
                try
                {
                    int iDocId = oTools.ConvertToInt(oRow["IDOC_ID"]);
                    DataTable oDt = oTools.Query("SELECT DI.INT_REV_NO, DI.FILE_ID, DI.DOC_STATUS, FI.COUT_BY FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID "
                        + "WHERE DI.IDOC_ID = @p0", iDocId);
                    if (oDt.Rows.Count == 0) throw new Exception("The document " + iDocId + " does not exist.");
                    // A document whose file is checked out is refused before anything is changed.
                    if (Convert.ToString(oDt.Rows[0]["COUT_BY"]).Length > 0) throw new Exception("The document is checked out by " + oDt.Rows[0]["COUT_BY"] + ".");
                    // Only a released document (released, issued or approved) starts a new revision.
                    int iStatus = oTools.ConvertToInt(oDt.Rows[0]["DOC_STATUS"]);
                    // Any other status, including the status 0 that an earlier revision left
                    // behind, is refused.
                    if (iStatus != (int)Document_Status.DOCUMENT_RELEASED && iStatus != (int)Document_Status.DOCUMENT_ISSUED
                        && iStatus != (int)Shared.Enumerators.Document.StatusType.Approved)
                        throw new Exception("The document " + iDocId + " is not released; only a released document can be revised.");
                    // The current revision number, used below for the output and the log.
                    int iRev = oTools.ConvertToInt(oDt.Rows[0]["INT_REV_NO"]);
                    string sErr = string.Empty, sRevisionNumber = string.Empty;
                    int iNewFile = -1, iReviseNo = 0, iPercentage = 0, iIndex = 0;
                    // The next revision's name and index in the document's revision series.
                    RevisionManagement.RevisionManagement oRevisions = new RevisionManagement.RevisionManagement(ref oTools);
                    // A result below 1 fails the row before any file or row is written. On success
                    // iIndex and sRevisionNumber become the new REV_NO_INDEX and REV_NO_VALUE.
                    if (oRevisions.Get_NextRevisionDetails(iDocId, Shared.Enumerators.Document.ReviseSource.InternalWorkspace, ref iReviseNo, ref iPercentage,
                        ref sRevisionNumber, ref iIndex, ref sErr) < 1) throw new Exception(sErr);
                    FileManager.FileManager oFm = new FileManager.FileManager(ref oTools);
                    // The clone gives the new revision its own file, so the archived revision
                    // keeps the old FILE_ID.
                    if (oFm.Clone(oTools.ConvertToInt(oDt.Rows[0]["FILE_ID"]), ref iNewFile, ref sErr) < 1) throw new Exception(sErr);
                    // The archive copy is taken before the UPDATE, so DOC_INFO_REV holds the
                    // revision as it stood. GetDocumentDetails falls back to reading it there.
                    oTools.Execute("INSERT INTO DOC_INFO_REV (" + RevisionColumns + ", CREATED_BY, CREATED_ON) SELECT " + RevisionColumns
                        + ", CREATED_BY, CREATED_ON FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId);
                    // Example: a released document at INT_REV_NO 2 becomes revision 3, with
                    // version 0, status 0 and the cloned file, and its release and approval stamps
                    // are cleared. @p3 and @p4 carry the series index and name.
                    oTools.Execute("UPDATE DOC_INFO SET INT_REV_NO = INT_REV_NO + 1, REV_NO_INDEX = @p3, REV_NO_VALUE = @p4, VERSION_NO = 0, "
                        + "DOC_STATUS = 0, FILE_ID = @p1, RELEASED_BY = NULL, RELEASED_ON = NULL, APPROVED_BY = NULL, APPROVED_ON = NULL, "
                        + "LAST_EDITED_BY = @p2, LAST_EDITED_ON = GETDATE() WHERE IDOC_ID = @p0", iDocId, iNewFile, oTools.LoginName, iIndex, sRevisionNumber);
                    // The new revision number is given back in the input row.
                    oRow["INT_REV_NO"] = iRev + 1;
                    Log(2, iDocId, iNewFile, iRev + 1, 0, "Document Revised");
                    InputSchema.Done(oRow);
                }
                catch (Exception ex)
                {
                    Failed(oRow, ex);
                }
                // The detail row copies the status and error that Done or Failed has just written
                // to the row.
                if (oDetails != null)
                    oDetails.Rows.Add(oRow["PROCESS_ID"], oRow[StatusColumn], oRow[ErrorColumn]);
            }
            // AcceptChanges also covers the detail rows added during the loop.
            roInput.AcceptChanges();
            return Result(oIn, ref rsErr);
        }

        /// <summary>Releases each row's document (DOC_STATUS released, RELEASED_BY/ON).</summary>
        public ReturnCode_Nucleus ReleaseDocs(ref DataSet roInput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            return EachRow(roInput, oIn, oRow =>
            {
                int iDocId = oTools.ConvertToInt(oRow["IDOC_ID"]);
                // An affected count of 0 means no such document exists. The status is overwritten
                // whatever it was before.
                if (oTools.Execute("UPDATE DOC_INFO SET DOC_STATUS = @p1, RELEASED_BY = @p2, RELEASED_ON = GETDATE(), LAST_EDITED_BY = @p2, "
                    + "LAST_EDITED_ON = GETDATE() WHERE IDOC_ID = @p0", iDocId, (int)Document_Status.DOCUMENT_RELEASED, oTools.LoginName) == 0)
                    throw new Exception("The document " + iDocId + " does not exist.");
                Log(3, iDocId, 0, 0, 0, "Document Released");
            }, ref rsErr);
        }

        /// <summary>
        /// Deletes each row's document. Where SYS_CONFIG asks for permanent deletion its rows and files go; otherwise the
        /// DOC_INFO row moves to the recycle bin (DOC_INFO_DEL) and its file stays in the vault for CopyBinFile.
        /// A checked-out document is refused.
        /// </summary>
        public ReturnCode_Nucleus DeleteDocument(ref DataSet roInput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            // The setting is read once for the whole batch. A missing SYS_CONFIG row, or any value
            // other than 1, means the document goes to the recycle bin.
            DataTable oCfg = oTools.Query("SELECT COALESCE(PERMENANT_DELETE_DOCUMENT, 0) AS PERMENANT_DELETE_DOCUMENT FROM SYS_CONFIG");
            bool bPermanent = oCfg.Rows.Count > 0 && oTools.ConvertToInt(oCfg.Rows[0][0]) == 1;
            // A failing row also gets its message in RIGHT_ERROR, in addition to the error column.
            return EachRow(roInput, oIn, oRow =>
            {
                int iDocId = oTools.ConvertToInt(oRow["IDOC_ID"]);
                DataTable oDt = oTools.Query("SELECT DI.FILE_ID, FI.COUT_BY FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = @p0", iDocId);
                if (oDt.Rows.Count == 0) throw new Exception("The document " + iDocId + " does not exist.");
                // A checked-out document is refused before any file or row is removed.
                if (Convert.ToString(oDt.Rows[0]["COUT_BY"]).Length > 0)
                    throw new Exception("'" + oDt.Rows[0]["COUT_BY"] + "' has checked out this document. Cannot proceed.");
                string sErr = string.Empty;
                // Permanent deletion removes from the vault the files of the document and of its
                // document associations (LINK_OBJECT_TYPE 0 or null).
                if (bPermanent)
                {
                    FileManager.FileManager oFm = new FileManager.FileManager(ref oTools);
                    foreach (DataRow oFile in oTools.Query("SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = @p0 UNION SELECT FILE_ID FROM DOC_INFO_ASSO "
                        + "WHERE LINK_OBJECT_ID = @p0 AND COALESCE(LINK_OBJECT_TYPE, 0) = 0", iDocId).Rows)
                        oFm.Delete(oTools.ConvertToInt(oFile["FILE_ID"]), ref sErr);
                }
                else
                {
                    // Only the listed columns move to DOC_INFO_DEL, stamped with who deleted it
                    // and when. The FILE_INDEX row and the vault file are kept.
                    oTools.Execute("INSERT INTO DOC_INFO_DEL (IDOC_ID, INT_REV_NO, VERSION_NO, DOC_NO, DOC_DESCRIPTION, REV_NO_VALUE, FILE_ID, DOC_STATUS, "
                        + "GENO_KEY, ORDER_ID, CREATED_BY, CREATED_ON, DELETED_BY, DELETED_ON) SELECT IDOC_ID, INT_REV_NO, VERSION_NO, DOC_NO, DOC_DESCRIPTION, "
                        + "REV_NO_VALUE, FILE_ID, DOC_STATUS, GENO_KEY, ORDER_ID, CREATED_BY, CREATED_ON, @p1, GETDATE() FROM DOC_INFO WHERE IDOC_ID = @p0",
                        iDocId, oTools.LoginName);
                }
                // Both branches then remove the associations, references in either direction and
                // the DOC_INFO row. These deletes must follow the file query above, which reads
                // these rows.
                oTools.Execute("DELETE FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = @p0 AND COALESCE(LINK_OBJECT_TYPE, 0) = 0", iDocId);
                oTools.Execute("DELETE FROM DOC_REF_DOC WHERE IDOC_ID = @p0 OR REF_IDOC_ID = @p0", iDocId);
                oTools.Execute("DELETE FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId);
                // FILE_ID comes from the row read at the start, since DOC_INFO no longer holds it.
                Log(4, iDocId, oTools.ConvertToInt(oDt.Rows[0]["FILE_ID"]), 0, 0, bPermanent ? "Document Deleted" : "Document moved to the recycle bin");
            }, ref rsErr, (oRow, ex) => oRow["RIGHT_ERROR"] = ex.Message);
        }

        /// <summary>Gives each row's FILE_ID its vault address (FILE_URL) and name, and whether the login may copy it.</summary>
        public ReturnCode_Nucleus CopyDocument(ref DataSet roInput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            return EachRow(roInput, oIn, oRow =>
            {
                int iFileId = oTools.ConvertToInt(oRow["FILE_ID"]);
                DataTable oDt = oTools.Query("SELECT FI.FILE_ID, FI.ORIGINAL_F_NAME, FI.VAULT_PATH, DI.IDOC_ID FROM FILE_INDEX FI "
                    + "LEFT JOIN DOC_INFO DI ON DI.FILE_ID = FI.FILE_ID WHERE FI.FILE_ID = @p0", iFileId);
                if (oDt.Rows.Count == 0) throw new Exception("The file " + iFileId + " is not in the vault.");
                string sVault = Convert.ToString(oDt.Rows[0]["VAULT_PATH"]);
                oRow["FILE_URL"] = sVault;
                oRow["ORIGINAL_F_NAME"] = oDt.Rows[0]["ORIGINAL_F_NAME"];
                oRow["IDOC_ID"] = oDt.Rows[0]["IDOC_ID"];
                // CAN_COPY is 1 only when the vault path resolves to an existing local file. A
                // missing copy fails the row after the outputs are filled, so FILE_URL and the
                // name are still given back.
                oRow["CAN_COPY"] = File.Exists(Manager.LocalPath(sVault)) ? 1 : 0;
                // CAN_OVERWRITE is set to 1 for every file that is found.
                oRow["CAN_OVERWRITE"] = 1;
                if (oTools.ConvertToInt(oRow["CAN_COPY"]) != 1) throw new Exception("The vault copy of file " + iFileId + " is missing.");
            }, ref rsErr);
        }

        /// <summary>
        /// The document at the given revision: its DOC_INFO fields with its file's name, type and check-out and its project number, in roDs
        /// (one table). A revision kept in DOC_INFO_REV is read from there.
        /// </summary>
        public ReturnCode_Nucleus GetDocumentDetails(int iDocId, int iRevNo, List<DocumentProperties> lProperties, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                // The current DOC_INFO row answers only when its INT_REV_NO equals iRevNo.
                DataTable oDt = oTools.Query(DocumentSelect + " WHERE DI.IDOC_ID = @p0 AND DI.INT_REV_NO = @p1", iDocId, iRevNo);
                // Example: a document now at revision 3 that is asked for revision 1 is read from
                // DOC_INFO_REV, which Revise filled, using the same select.
                if (oDt.Rows.Count == 0)
                    oDt = oTools.Query(DocumentSelect.Replace("FROM DOC_INFO DI", "FROM DOC_INFO_REV DI") + " WHERE DI.IDOC_ID = @p0 AND DI.INT_REV_NO = @p1",
                        iDocId, iRevNo);
                if (oDt.Rows.Count == 0) throw new Exception("The document " + iDocId + " has no revision " + iRevNo + ".");
                // roDs is replaced only on success.
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                return Fail(ex, "GetDocumentDetails", ref rsErr);
            }
        }

        /// <summary>
        /// GetDocumentDetails' Replace matches the text "FROM DOC_INFO DI" exactly, so a change to
        /// this spelling or alias breaks the DOC_INFO_REV fallback. The LEFT joins still return a
        /// document that has no file or no order.
        /// </summary>
        private const string DocumentSelect = "SELECT DI.IDOC_ID, DI.INT_REV_NO, DI.VERSION_NO, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.REV_NO_VALUE, DI.REV_NO_INDEX, "
            + "DI.CLIENT_DOC_NO, DI.VENDOR_DOC_NO, DI.SHEET_NO, DI.SHEET_SIZE, DI.NO_OF_SHEETS, DI.DOC_STATUS, DI.GENO_KEY, DI.ORDER_ID, DI.REV_SERIES_ID, "
            + "DI.FILE_ID, DI.FILE_COMPOSITION, DI.CREATED_BY, DI.CREATED_ON, DI.LAST_EDITED_BY, DI.LAST_EDITED_ON, FI.ORIGINAL_F_NAME, FI.FILE_TYPE, "
            + "FI.DOC_TYPE, FI.COUT_BY, FI.COUT_ON, FI.COUT_PATH, FI.COUT_MCID, FI.COUT_COMMENT, FI.CIN_PATH, FI.CIN_COMMENT, OM.ORDER_NO "
            + "FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = DI.ORDER_ID";

        // Associated documents ---------------------------------------------------------------------------------
        /// <summary>
        /// Links each INPUT_DOC_ATTACHMENTS row to the INPUT_MAIN document of its PROCESS_ID (DOC_INFO_ASSO). A row with a
        /// TEMP_FILE_URL gets that uploaded file stored as a new file; otherwise its FILE_ID is linked. DOC_ID_ASSO, ASSO_ID
        /// and FILE_ID are given back; INPUT_DOC_ANNOT_COMMENTS rows go to DOC_ASSO_COMMENTS.
        /// </summary>
        public ReturnCode_Nucleus AddAssoDocument(ref DataSet roInput, ref string rsErr)
        {
            // The rows processed here are the attachments, so statuses and errors are written into
            // INPUT_DOC_ATTACHMENTS.
            DataTable oAtt = roInput.Tables["INPUT_DOC_ATTACHMENTS"];
            DataSet oInput = roInput;
            return EachRow(roInput, oAtt, oRow =>
            {
                int iProcess = oTools.ConvertToInt(oRow["PROCESS_ID"]);
                // Each attachment finds its main document by PROCESS_ID. When several main rows
                // share the id, the first one is used.
                DataRow[] oMain = oInput.Tables["INPUT_MAIN"].Select("PROCESS_ID = " + iProcess);
                if (oMain.Length == 0) throw new Exception("No main document is given for attachment " + iProcess + ".");
                int iMainDoc = oTools.ConvertToInt(oMain[0]["MAIN_DOC_ID"]);
                int iMainRev = IntOr(oMain[0]["MAIN_DOC_REV_NO"], 0);
                int iLinkType = IntOr(oMain[0]["LINK_OBJECT_TYPE"], 0);
                string sName = Convert.ToString(oRow["FILE_NAME"]);
                int iFileId = IntOr(oRow["FILE_ID"], -1);
                string sUrl = Convert.ToString(oRow["TEMP_FILE_URL"]);
                // A TEMP_FILE_URL takes precedence over FILE_ID: the given FILE_ID is dropped and
                // ManageFile stores the upload as a new file of type Other_Document.
                if (sUrl.Length > 0)
                {
                    iFileId = -1;
                    string sErr = string.Empty;
                    if (ManageFile(ref iFileId, sName, sUrl, Convert.ToString(oRow["SOURCE_LOCATION"]), 0, ref sErr, Convert.ToString(oRow["FILE_TYPE"]),
                        Shared.NucleusEnumerators.Document.DocumentType.Other_Document) != ReturnCode_Nucleus.Success) throw new Exception(sErr);
                }
                // An attachment with neither an upload nor a positive FILE_ID fails.
                if (iFileId <= 0) throw new Exception("No file is given for attachment " + iProcess + ".");
                // The link records the main document's current VERSION_NO, or 0 when there is no
                // DOC_INFO row.
                DataTable oVer = oTools.Query("SELECT VERSION_NO FROM DOC_INFO WHERE IDOC_ID = @p0", iMainDoc);
                // RETURNING yields the generated DOC_ID_ASSO. Empty numeric inputs default to 0
                // through IntOr.
                int iAssoId = Convert.ToInt32(oTools.Query("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, LINK_OBJECT_TYPE, LINK_OBJECT_INT_REV_NO, "
                    + "LINK_OBJECT_VER_NO, ASSOCIATION_TYPE, SHARE_TYPE, FILE_ID, DESCRIPTION, ASSOC_PURPOSE, RUN_ID, ROUTING_ID, ROUTING_SUB_ID, AUTO_ATTACH, "
                    + "CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, "
                    + "@p13, GETDATE(), @p13, GETDATE()) RETURNING DOC_ID_ASSO",
                    iMainDoc, iLinkType, iMainRev, oVer.Rows.Count > 0 ? oTools.ConvertToInt(oVer.Rows[0][0]) : 0, IntOr(oRow["ASSO_TYPE"], 0),
                    IntOr(oRow["SHARE_TYPE"], 0), iFileId, Convert.ToString(oRow["DESCRIPTION"]), Convert.ToString(oRow["ASSO_PURPOSE"]),
                    IntOr(oRow["RUN_ID"], 0), IntOr(oRow["ROUTING_ID"], 0), IntOr(oRow["ROUTING_SUB_ID"], 0), IntOr(oRow["AUTO_ATTACH"], 0),
                    oTools.LoginName).Rows[0][0]);
                // ASSO_ID is set to the same value, and DeleteAssoDocument uses it as the key.
                oTools.Execute("UPDATE DOC_INFO_ASSO SET ASSO_ID = DOC_ID_ASSO WHERE DOC_ID_ASSO = @p0", iAssoId);
                // Comments are selected by PROCESS_ID, so when two attachments share an id, each
                // receives every comment of that id.
                if (oInput.Tables.Contains("INPUT_DOC_ANNOT_COMMENTS"))
                    foreach (DataRow oComment in oInput.Tables["INPUT_DOC_ANNOT_COMMENTS"].Select("PROCESS_ID = " + iProcess))
                        oTools.Execute("INSERT INTO DOC_ASSO_COMMENTS (DOC_ID_ASSO, TITLE, COMMENT_TEXT, CREATED_BY, CREATED_ON) VALUES (@p0, @p1, @p2, @p3, GETDATE())",
                            iAssoId, Convert.ToString(oComment["TITLE"]), Convert.ToString(oComment["COMMENT_TEXT"]), oTools.LoginName);
                oRow["DOC_ID_ASSO"] = iAssoId;
                oRow["ASSO_ID"] = iAssoId;
                oRow["FILE_ID"] = iFileId;
            }, ref rsErr);
        }

        /// <summary>Removes each row's association (ASSO_ID) and its file, unless the file is still a document's own.</summary>
        public ReturnCode_Nucleus DeleteAssoDocument(ref DataSet roInput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            return EachRow(roInput, oIn, oRow =>
            {
                int iAssoId = oTools.ConvertToInt(oRow["ASSO_ID"]);
                DataTable oDt = oTools.Query("SELECT DA.FILE_ID, FI.COUT_BY FROM DOC_INFO_ASSO DA LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DA.FILE_ID "
                    + "WHERE DA.DOC_ID_ASSO = @p0", iAssoId);
                if (oDt.Rows.Count == 0) throw new Exception("The associated file " + iAssoId + " does not exist.");
                if (Convert.ToString(oDt.Rows[0]["COUT_BY"]).Length > 0)
                    throw new Exception("'" + oDt.Rows[0]["COUT_BY"] + "' has checked out this file. Cannot proceed.");
                int iFileId = oTools.ConvertToInt(oDt.Rows[0]["FILE_ID"]);
                // The comments are removed before their association.
                oTools.Execute("DELETE FROM DOC_ASSO_COMMENTS WHERE DOC_ID_ASSO = @p0", iAssoId);
                oTools.Execute("DELETE FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = @p0", iAssoId);
                // The file leaves the vault only when no document and no remaining association
                // uses it. The association deleted just above no longer counts.
                if (oTools.Query("SELECT 1 FROM DOC_INFO WHERE FILE_ID = @p0 UNION ALL SELECT 1 FROM DOC_INFO_ASSO WHERE FILE_ID = @p0", iFileId).Rows.Count == 0)
                {
                    string sErr = string.Empty;
                    new FileManager.FileManager(ref oTools).Delete(iFileId, ref sErr);
                }
            }, ref rsErr);
        }

        // Operation log and PDF requests -------------------------------------------------------------------
        /// <summary>Writes each row to the document operation log (DOC_OPERATION_LOG).</summary>
        public ReturnCode_Nucleus LogOperation(ref DataSet roInput, ref string rsErr)
        {
            DataTable oIn = roInput.Tables["INPUT_MAIN"];
            return EachRow(roInput, oIn, oRow =>
            {
                // Missing numbers are logged as 0 and a missing DESCRIPTION as empty text.
                Log(IntOr(oRow["OPERATION_TYPE"], 0), IntOr(oRow["IDOC_ID"], 0), IntOr(oRow["FILE_ID"], 0), IntOr(oRow["INT_REV_NO"], 0),
                    IntOr(oRow["VERSION_NO"], 0), Convert.ToString(oRow["DESCRIPTION"]));
            }, ref rsErr);
        }

        /// <summary>Queues a PDF conversion of the file (PDF_CONVERSION_REQUEST) and marks the file as waiting for it.</summary>
        public ReturnCode_Nucleus CreatePDFRequest(int iFileId, int iDocId, int iObjectType, int iPurpose, int iPriority, ref string rsErr)
        {
            try
            {
                // Tools does the queueing. An exception there is logged and returned as Failure.
                oTools.QueuePdfRequest(iFileId, iDocId, iObjectType, iPurpose, iPriority);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                return Fail(ex, "CreatePDFRequest", ref rsErr);
            }
        }

        /// <summary>
        /// Checks PDF generation: Success where SYS_CONFIG names a publishing (PDF) server (PDF_SERVER_ID), else Failure.
        /// No licence can be verified here, so rbIsLicensed is always false.
        /// </summary>
        public ReturnCode_Nucleus ValidatePdfGenerationLicence(ref bool rbIsLicensed, ref string rsErr)
        {
            try
            {
                // rbIsLicensed is cleared first, so it stays false even when an exception follows.
                rbIsLicensed = false;
                DataTable oDt = oTools.Query("SELECT COALESCE(PDF_SERVER_ID, 0) FROM SYS_CONFIG");
                // Only a PDF_SERVER_ID above 0 counts. A missing SYS_CONFIG row or a NULL value
                // (read as 0) fails.
                if (oDt.Rows.Count > 0 && oTools.ConvertToInt(oDt.Rows[0][0]) > 0) return ReturnCode_Nucleus.Success;
                rsErr = "No publishing server is named in SYS_CONFIG.PDF_SERVER_ID.";
                return ReturnCode_Nucleus.Failure;
            }
            catch (Exception ex)
            {
                return Fail(ex, "ValidatePdfGenerationLicence", ref rsErr);
            }
        }

        // Helpers -----------------------------------------------------------------------------------------
        private void Log(int iOperation, int iDocId, int iFileId, int iRevNo, int iVerNo, string sDescription)
        {
            // Every entry carries the current login and time. Callers pass 0 for values they do
            // not have.
            oTools.Execute("INSERT INTO DOC_OPERATION_LOG (OPERATION_TYPE, IDOC_ID, FILE_ID, INT_REV_NO, VERSION_NO, DESCRIPTION, LOGIN_NAME, OPERATION_ON) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, GETDATE())", iOperation, iDocId, iFileId, iRevNo, iVerNo, sDescription, oTools.LoginName);
        }

        /// <summary>A file uploaded by cFileManager.UploadFile has served its purpose once stored.</summary>
        private void DropUpload(string sFileUrl)
        {
            // Any error in this step is swallowed, so the cleanup cannot fail an operation that
            // has already stored its file.
            try
            {
                // Only a file whose full directory equals the upload folder (ordinal comparison)
                // is deleted. A file anywhere else, such as a source path, is left alone.
                string sFile = Manager.LocalPath(sFileUrl);
                if (!string.IsNullOrEmpty(sFile) && File.Exists(sFile)
                    && string.Equals(Path.GetDirectoryName(Path.GetFullPath(sFile)), cFileManager.UploadFolder(oTools), StringComparison.Ordinal))
                    File.Delete(sFile);
            }
            catch { }
        }

        internal static DataTable Table(string sName, params string[] saColumns)
        {
            // Column types come from ColumnType.
            DataTable oDt = new DataTable(sName);
            foreach (string sColumn in saColumns) oDt.Columns.Add(sColumn, ColumnType(sColumn));
            // The status and error columns are added after the given columns, so positional
            // Rows.Add calls (as in Revise and AddDocument) fill the caller's columns first.
            oDt.Columns.Add(StatusColumn, typeof(int));
            oDt.Columns.Add(ErrorColumn, typeof(string));
            return oDt;
        }

        internal static DataSet Schema(params DataTable[] oaTables)
        {
            // Every schema shares the DataSet name NUCLEUS_INPUT.
            DataSet oDs = new DataSet("NUCLEUS_INPUT");
            foreach (DataTable oDt in oaTables) oDs.Tables.Add(oDt);
            return oDs;
        }

        /// <summary>Ids, numbers, flags and types are int; dates DateTime; names, numbers of documents and paths text.</summary>
        private static Type ColumnType(string sColumn)
        {
            switch (sColumn)
            {
                // These names are checked first because they hold text. DOC_NO, SHEET_NO,
                // FILE_TYPE and MAC_ID would otherwise become int through their suffixes.
                case "DOC_NO": case "CLIENT_DOC_NO": case "VENDOR_DOC_NO": case "SHEET_NO": case "REV_NO_VALUE": case "FILE_TYPE": case "MAC_ID":
                case "RIGHT_ERROR":
                    return typeof(string);
            }
            // Example: EXPECTED_REPLY_DATE becomes DateTime, FILE_ID and INT_REV_NO become int,
            // and COUT_PATH falls through to string.
            if (sColumn.EndsWith("_DATE")) return typeof(DateTime);
            // The IS_ and CAN_ prefixes make flags such as IS_RELEASED and CAN_COPY int.
            if (sColumn.EndsWith("_ID") || sColumn.EndsWith("_NO") || sColumn.EndsWith("_TYPE") || sColumn.StartsWith("IS_") || sColumn.StartsWith("CAN_")
                || sColumn == "NO_OF_SHEETS" || sColumn == "SHEET_SIZE" || sColumn == "FILE_COMPOSITION" || sColumn == "GENO_KEY" || sColumn == "DOC_STATUS"
                || sColumn == "REV_NO_INDEX" || sColumn == "AUTO_ATTACH" || sColumn == "PROCESS_STATUS" || sColumn == "REPLY_REQUIRED" || sColumn == "MAIL_DIRECTION")
                return typeof(int);
            return typeof(string);
        }

        /// <summary>
        /// Does the work of each row of oIn: the row is marked done, or failed with the error (fFailed marks it first where
        /// given); then the input's changes are accepted, and the first error is the call's result.
        /// </summary>
        private ReturnCode_Nucleus EachRow(DataSet oInput, DataTable oIn, Action<DataRow> fWork, ref string rsErr, Action<DataRow, Exception> fFailed = null)
        {
            // A failing row does not stop the loop, so later rows still run.
            foreach (DataRow oRow in oIn.Rows)
            {
                try
                {
                    fWork(oRow);
                    InputSchema.Done(oRow);
                }
                catch (Exception ex)
                {
                    // The hook runs before Failed, so it sees the row before the failure status is
                    // written.
                    if (fFailed != null) fFailed(oRow, ex);
                    Failed(oRow, ex);
                }
            }
            // AcceptChanges makes the written outputs the rows' current values.
            oInput.AcceptChanges();
            return Result(oIn, ref rsErr);
        }

        private void Failed(DataRow oRow, Exception ex)
        {
            InputSchema.Failed(oRow, ex.Message);
            oTools.ErrorLog(ex.ToString(), ex.Message, "", "cDocument", "Nucleus_GateWay");
        }

        private static ReturnCode_Nucleus Result(DataTable oDt, ref string rsErr)
        {
            // Rows are checked in table order, so rsErr receives the first failed row's message
            // even when later rows also failed. A table with no rows gives Success.
            foreach (DataRow oRow in oDt.Rows)
                if (Convert.ToInt32(oRow[StatusColumn]) != 1)
                {
                    rsErr = Convert.ToString(oRow[ErrorColumn]);
                    return ReturnCode_Nucleus.Failure;
                }
            return ReturnCode_Nucleus.Success;
        }

        private ReturnCode_Nucleus Fail(Exception ex, string sMethod, ref string rsErr)
        {
            // The message goes to the caller, and the full exception text goes to the error log.
            rsErr = ex.Message;
            oTools.ErrorLog(ex.ToString(), ex.Message, sMethod, "cDocument", "Nucleus_GateWay");
            return ReturnCode_Nucleus.Failure;
        }

        private int IntOr(object oValue, int iDefault)
        {
            // Null, DBNull and blank text give the default, and anything else goes through
            // Tools.ConvertToInt. Example: " " gives iDefault, and "7" gives 7.
            return oValue == null || oValue == DBNull.Value || Convert.ToString(oValue).Trim().Length == 0 ? iDefault : oTools.ConvertToInt(oValue);
        }

        private static object NullIfNegative(object oValue)
        {
            int i;
            // Only a value that parses as an int of 0 or more is kept. Example: "3" gives 3, while
            // "-1" or "A4" gives DBNull.
            return oValue != DBNull.Value && int.TryParse(Convert.ToString(oValue), out i) && i >= 0 ? (object)i : DBNull.Value;
        }
    }
}

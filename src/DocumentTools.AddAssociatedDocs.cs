/*
 * Adds a file as a new document and links it to an existing main document, then writes the new ids
 * back into the caller's DataSet. Add_Associated_Docs checks the first request row and obtains the
 * file, from FILE_PATH or an open-file dialog. It then checks that the file opens and is not
 * empty, and builds an add-document row from the main document's details and database lookups. It
 * submits that row with AddDocument, uploads the file and ties it to the file record with
 * ManageFile, and finally submits the association. When the request's GENO_KEY is marked as
 * correspondence, MappDocumentPropertiestoNucleus runs after the row is built and before
 * AddDocument, and adds a correspondence row to the same schema DataSet. Both methods report
 * success as 1 and failure as -1, with error text in the ref string.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Shared;
using HtmlAgilityPack;
using System.Data;
using WMsg;
using System.Drawing.Printing;
using Nucleus_GateWay;
using O2S.Components.PDF4NET;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns 1 when the association is stored, and also when the user cancels the file
        /// dialog; rsErr is then left untouched. Otherwise it returns -1. Only row 0 of table 0 of
        /// roDsDocAsso is read, and on success that same row receives DOC_ID_ASSO, ASSO_ID,
        /// FILE_ID, ORIGINAL_F_NAME and the created and edited user and time. A non-numeric
        /// ASSOCIATION_TYPE or LINK_OBJECT_ID throws from Convert.ToInt32 outside any try block, so
        /// the exception reaches the caller.
        /// </summary>
        public int Add_Associated_Docs(ref DataSet roDsDocAsso, ref string rsErr)
        {
            // iRetVal holds each helper's status code. iProcessStatus is what the method returns,
            // and it becomes 1 only on cancel or after every step succeeds.
            int iRetVal = -1;
            int iProcessStatus = -1;
            int iDocID = 0;
            int iAssoID = 0;
            string sRevNo = "0";
            int iMainDocVersionNo = 0;
            int iAssoType = 0;
            int iMainDocId = 0;
            int iMainDocIntRevNo = 0;
            int iMainDocVerNo = 0;
            int iTransID = 0;
            int iRouteId = 0;
            int iSubRouteId = 0;
            int iAssoDocInternalRevNo = -1;
            bool bIsPDFCommentDocument = false;
            string sFileName = "";
            string  sResTransType = string.Empty;
            string sSysDate = "";
            string sAssoPurpose = string.Empty;
            string sFilePath = string.Empty;
            DataSet oDsGetDocDetails = new DataSet();
            string[] sSql = new string[1];
            string[] sSql1 = new string[1];
            string[] sSql2 = new string[1];
            string[] sSql3 = new string[1];
            // Stream used only to prove the file can be opened and has bytes. It is closed before
            // anything is stored.
            FileStream oFs = null;

            // Each failing check sets rsErr from a message key plus a numeric code and falls
            // through to return -1.
            if (roDsDocAsso == null)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6991"), 2020101, true);
            }
            else if (roDsDocAsso.Tables.Count == 0)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6991"), 2020102, true);
            }
            else if (roDsDocAsso.Tables[0].Rows.Count == 0)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6991"), 2020103, true);
            }
            else if (roDsDocAsso.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString().Equals(""))
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5393"), 2020104, true);
            }
            else
            {
                // Read here for the validation chain; the value is read again inside the main try
                // block further down.
                iAssoType = Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                if (roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString().Equals(""))
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6372"), 2020105, true);
                }
                else if (Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString()) == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6373"), 2020106, true);
                }
                else if (roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Equals(""))
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6375"), 2020107, true);
                }
                else
                {
                    sFilePath = roDsDocAsso.Tables[0].Rows[0]["FILE_PATH"].ToString();
                    // A blank or whitespace-only FILE_PATH makes the user pick one existing file.
                    // Cancelling ends the method with status 1 and nothing added.
                    if (sFilePath.Trim().Equals(""))
                    {
                        OpenFileDialog oOpen = new OpenFileDialog();

                        oOpen.RestoreDirectory = true;
                        oOpen.CheckFileExists = true;
                        oOpen.Multiselect = false;
                        if (oOpen.ShowDialog() == DialogResult.Cancel)
                        {
                            iProcessStatus = 1;
                            goto FuncEnd;
                        }
                        sFilePath = oOpen.FileName;
                    }

                    // Runs for a dialog-chosen path too, so a file removed after being picked is
                    // still caught.
                    if (!File.Exists(sFilePath))
                    {
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6996"), 2020108, true);
                        goto FuncEnd;
                    }

                    try
                    {
                        string sTempFile = string.Empty;
                        string sTempPath = string.Empty;
                        string sTempFileName = Path.GetFileName(sFilePath.ToString());

                        //Copy the file to the system temp folder when it cannot be written in place
                        if (!oTools.CanWrite(sFilePath, ref sTempPath))
                        {
                            // CanWrite reports through sTempPath, and the copy receives sFilePath
                            // by ref. When the copy returns -1, no stream is opened and the code
                            // carries on with the path it holds.
                            if (oTools.CopyFileToSystemTempFolder(ref sFilePath, sTempFileName, ref sTempFile) == -1)
                            { }
                            else
                            {
                                oFs = File.OpenRead(sFilePath);
                            }
                        }
                        else
                        {
                            oFs = File.OpenRead(sFilePath);
                        }
                    }
                    catch (Exception oExc)
                    {
                        // Failures in this block are only logged. The reopen further down decides
                        // whether the file is usable.
                        try
                        {
                            oTools.ErrorLog(oExc.ToString(), oExc.Message, "DocumentTools", " ", "Document");
                        }
                        catch
                        { }
                    }

                    sFileName = Path.GetFileName(sFilePath);
                    // The limit applies to the name without its directory. For example, a
                    // 201-character name is rejected and a 200-character one passes.
                    if (sFileName.Length > 200)
                    {
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_3832"), 702023, true);
                        goto FuncEnd;
                    }

                    try
                    {
                        // A stream left open by the block above is closed before this open. This
                        // open is the one that decides readability; if it fails, the method
                        // returns -1 with M_5845.
                        if (oFs != null) oFs.Close();
                        oFs = File.OpenRead(sFilePath);
                    }
                    catch (Exception oExc)
                    {
                        rsErr = MsgManager.GetMessage("M_5845");
                        try
                        {
                            oTools.ErrorLog(oExc.ToString(), oExc.Message, "DocumentTools ", "", "Document");
                        }
                        catch
                        { }
                        goto FuncEnd;
                    }

                    // A zero-byte file is rejected. The stream is closed on this path and straight
                    // after, so no handle stays open during the database calls.
                    if (oFs.Length == 0)
                    {
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_4562"), 702023, true);
                        oFs.Close();
                        goto FuncEnd;
                    }

                    oFs.Close();

                    // GetDate returns 1 on success. The date is reformatted with en-US culture as
                    // year/month/day hours:minutes, which drops seconds, and later fills
                    // CREATED_ON and LAST_EDITED_ON.
                    iRetVal = oTools.GetDate(ref sSysDate, ref rsErr);
                    if (iRetVal != 1)
                    {
                        rsErr = MsgManager.GetMessage("M_6009");
                        goto FuncEnd;
                    }
                    sSysDate = Convert.ToDateTime(sSysDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                    // An exception thrown in steps 1 and 2 reaches the catch at the end, which
                    // puts its message in rsErr and returns -1. The mapping, upload and ManageFile
                    // failure paths return -1 directly instead.
                    try
                    {
                        #region "Step -1 : Saving the new document"
                        int iFileId = -1;
                        #region add document
                        //Add document
                        FileManager.FileManager oFileMgr = new FileManager.FileManager(ref oTools);
                        iAssoType = Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                        // sRevNo keeps the text form of the same revision. DBNull in any of these
                        // optional columns becomes 0, or "0" for the string.
                        sRevNo = roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == DBNull.Value ? "0" : roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"].ToString();
                        iMainDocVersionNo = roDsDocAsso.Tables[0].Rows[0]["ASSO_VER_NO"] == DBNull.Value ? 0 : Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["ASSO_VER_NO"].ToString());
                        iMainDocId = Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                        iMainDocIntRevNo = roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == DBNull.Value ? 0 : Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"].ToString());
                        sAssoPurpose = roDsDocAsso.Tables[0].Rows[0]["ASSOC_PURPOSE"] == string.Empty ? sAssoPurpose : roDsDocAsso.Tables[0].Rows[0]["ASSOC_PURPOSE"].ToString();
                        iMainDocVerNo = roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"] == DBNull.Value ? 0 : Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"].ToString());
                        iTransID = roDsDocAsso.Tables[0].Rows[0]["RUN_ID"] == DBNull.Value ? 0 : Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["RUN_ID"].ToString());
                        iRouteId = roDsDocAsso.Tables[0].Rows[0]["ROUTING_ID"] == DBNull.Value ? 0 : Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["ROUTING_ID"].ToString());
                        iSubRouteId = roDsDocAsso.Tables[0].Rows[0]["ROUTING_SUB_ID"] == DBNull.Value ? 0 : Convert.ToInt32(roDsDocAsso.Tables[0].Rows[0]["ROUTING_SUB_ID"].ToString());
                        // A non-null ORIGINAL_F_NAME replaces the disk name as the stored
                        // attachment name and as the source of its file type. The 200-character
                        // check above looked only at the disk name.
                        sFileName = roDsDocAsso.Tables[0].Rows[0]["ORIGINAL_F_NAME"] == DBNull.Value ? sFileName : roDsDocAsso.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                        int iSheetNumber = 1;
                        string sDocNumber = string.Empty;
                        string sDocDescription = string.Empty;
                        string sExtension = ".TXT";
                        string sShtDesc = string.Empty;
                        int iRevSerialNo = -1;
                        DataSet oDs = new DataSet();

                        // The main document's details supply ORDER_NO, ORDER_ID, GENO_KEY, sheet
                        // data and REV_SERIES_ID for the new row. Any status other than 1 is
                        // turned into an exception for the catch.
                        iRetVal = Get_DocumentDetails(iMainDocId, ref oDsGetDocDetails, ref rsErr, false);
                        if (iRetVal != 1) throw new Exception(rsErr);
                        // Without a details row, GetClientCommentDocNo is skipped, so the document
                        // number and description stay empty strings.
                        if (oDsGetDocDetails!=null && oDsGetDocDetails.Tables.Count>0 && oDsGetDocDetails.Tables[0].Rows.Count>0)
                        {
                            iRetVal = GetClientCommentDocNo(roDsDocAsso.Tables[0].Rows[0]["CLIENT_REF"].ToString(), oDsGetDocDetails.Tables[0].Rows[0]["ORDER_NO"].ToString(),
                            ref iSheetNumber, ref sDocNumber, ref sDocDescription, ref rsErr);
                            if (iRetVal != 1) throw new Exception(rsErr);
                        }
                       
                        // For example, "notes.pdf" gives ".PDF".
                        sExtension = Path.GetExtension(sFileName).ToUpper().Trim();

                        // TOP 1 in ascending order picks the lowest internal revision of the main
                        // document's series. With internal numbers 0, 1 and 2 it takes 0 and that
                        // row's external label. If the series has no rows, iRevSerialNo stays -1
                        // and REV_NO_INDEX is written as -1.
                        sSql[0] = "*, SELECT TOP 1 INTERNAL_REV_NO,EXTERNAL_REV_NO from REV_SERIES_DTL_MSTR  WHERE REV_SERIES_ID = " + Convert.ToInt32(oDsGetDocDetails.Tables[0].Rows[0]["REV_SERIES_ID"].ToString()).ToString() + " ORDER BY INTERNAL_REV_NO ";
                        iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr);
                        if (iRetVal != 1) throw new Exception(rsErr);
                        if (oDs!=null && oDs.Tables.Count>0 && oDs.Tables[0].Rows.Count>0)
                        {
                            sShtDesc = oDs.Tables[0].Rows[0]["EXTERNAL_REV_NO"].ToString();
                            iRevSerialNo = Convert.ToInt32(oDs.Tables[0].Rows[0]["INTERNAL_REV_NO"].ToString());
                        }

                        string sErr = string.Empty;

                        Nucleus_GateWay.cDocument oDocument = null;
                        oDocument = new Nucleus_GateWay.cDocument(ref oTools);

                        DataSet oDsNucleus_DocSchema = new DataSet();
                        DataRow oDrNewDoc = null;

                        // The schema for the add operation supplies the empty INPUT_MAIN table
                        // filled below. AddDocument later consumes the same DataSet, including any
                        // correspondence or custom-property tables added to it.
                        if (oDocument.GetSchema_Document(NucleusEnumerators.Document.Operations.DOCUMENT__ADD, ref oDsNucleus_DocSchema, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            throw new Exception(sErr);
                        }

                        oDrNewDoc = oDsNucleus_DocSchema.Tables["INPUT_MAIN"].NewRow();
                        oDrNewDoc["PROCESS_ID"] = 1;

                        int iNoOfSheets = -1;
                        int iTemp = -1;
                        int iComment = -1;
                        bool bIsGenoCheck = false;
                        int iGenoKey = -1;
                        int iIsReleased = 0;
                        DataSet oDsGenno = new DataSet();
                        int iSide = -1;

                        // int.TryParse writes 0 when parsing fails. An empty ORDER_ID or GENO_KEY
                        // therefore gives 0, not the -1 these variables started with.
                        int.TryParse(oDsGetDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iTemp);
                        int.TryParse(oDsGetDocDetails.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenoKey);

                        // A positive GENO_KEY on the request row takes precedence, and it is the
                        // only case that reads GENO_CORRES, so only then can bIsGenoCheck become
                        // true. Otherwise the main document's key is used and only ADD_AS_RELEASED
                        // is looked up.
                        if (roDsDocAsso.Tables[0].Columns.Contains("GENO_KEY"))
                        {
                            // iGenoKeys is not a local of this method but a field of the class. It
                            // is written here and tested again before AddDocument.
                            int.TryParse(roDsDocAsso.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenoKeys);
                            if (iGenoKeys > 0)
                            {
                                sSql1[0] = "*,SELECT GENO_CORRES,ADD_AS_RELEASED FROM DP_LEVEL_DOC WHERE GENO_KEY = " + iGenoKeys.ToString();
                                iRetVal = oTools.GetData(oTools.Native, sSql1, ref oDsGenno, ref rsErr);
                                // The GetData status is not checked. An empty or missing result
                                // just leaves bIsGenoCheck false and iIsReleased at 0.
                                if (oDsGenno != null && oDsGenno.Tables.Count > 0 && oDsGenno.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsGenno.Tables[0].Rows[0]["GENO_CORRES"].ToString().Equals("1"))
                                        bIsGenoCheck = true;
                                    // ADD_AS_RELEASED becomes IS_RELEASED on the new document. A
                                    // non-numeric value parses to 0.
                                    int.TryParse(oDsGenno.Tables[0].Rows[0]["ADD_AS_RELEASED"].ToString(), out iIsReleased);
                                }
                                oDrNewDoc["DOC_TYPE"] = (int)NucleusEnumerators.Document.DocumentType.GENERAL;
                                oDrNewDoc["GENO_KEY"] = iGenoKeys;
                            }
                            else
                            {
                                oDrNewDoc["DOC_TYPE"] = (int)NucleusEnumerators.Document.DocumentType.GENERAL;
                                oDrNewDoc["GENO_KEY"] = iGenoKey;
                                sSql1[0] = "*,SELECT ADD_AS_RELEASED FROM DP_LEVEL_DOC WHERE GENO_KEY = " + iGenoKey.ToString();
                                iRetVal = oTools.GetData(oTools.Native, sSql1, ref oDsGenno, ref rsErr);
                                if (oDsGenno != null && oDsGenno.Tables.Count > 0 && oDsGenno.Tables[0].Rows.Count > 0)
                                {
                                    int.TryParse(oDsGenno.Tables[0].Rows[0]["ADD_AS_RELEASED"].ToString(), out iIsReleased);
                                }
                            }
                        }
                        else
                        {
                            oDrNewDoc["DOC_TYPE"] = (int)NucleusEnumerators.Document.DocumentType.GENERAL;
                            oDrNewDoc["GENO_KEY"] = iGenoKey;
                            sSql1[0] = "*,SELECT ADD_AS_RELEASED FROM DP_LEVEL_DOC WHERE GENO_KEY = " + iGenoKey.ToString();
                            iRetVal = oTools.GetData(oTools.Native, sSql1, ref oDsGenno, ref rsErr);
                            if (oDsGenno != null && oDsGenno.Tables.Count > 0 && oDsGenno.Tables[0].Rows.Count > 0)
                            {
                                int.TryParse(oDsGenno.Tables[0].Rows[0]["ADD_AS_RELEASED"].ToString(), out iIsReleased);
                            }
                        }
                        // A non-blank CC_DOC_NO from the caller overrides the number produced by
                        // GetClientCommentDocNo.
                        if (roDsDocAsso.Tables[0].Columns.Contains("CC_DOC_NO") && //Set CC_DOC_NO as DOC_NO of the CC doc
                        roDsDocAsso.Tables[0].Rows[0]["CC_DOC_NO"] != DBNull.Value &&
                        roDsDocAsso.Tables[0].Rows[0]["CC_DOC_NO"].ToString().Trim().Length > 0)
                        {
                            oDrNewDoc["DOC_NO"] = roDsDocAsso.Tables[0].Rows[0]["CC_DOC_NO"].ToString().Trim();
                        }
                        else
                        {
                            oDrNewDoc["DOC_NO"] = sDocNumber;
                        }
                        oDrNewDoc["DOC_DESCRIPTION"] = sDocDescription;
                        oDrNewDoc["SHEET_NO"] = oDsGetDocDetails.Tables[0].Rows[0]["SHEET_NO"].ToString();

                        // Sheet count, sheet size and revision series are copied only when the
                        // main document has a value. An unparsable value is written as 0.
                        if (oDsGetDocDetails.Tables[0].Rows[0]["NO_OF_SHEETS"].ToString().Length > 0)
                        {
                            int.TryParse(oDsGetDocDetails.Tables[0].Rows[0]["NO_OF_SHEETS"].ToString(), out iNoOfSheets);
                            oDrNewDoc["NO_OF_SHEETS"] = iNoOfSheets;
                        }

                        if (oDsGetDocDetails.Tables[0].Rows[0]["SHEET_SIZE"].ToString().Length > 0)
                        {
                            int.TryParse(oDsGetDocDetails.Tables[0].Rows[0]["SHEET_SIZE"].ToString(), out iSide);
                            oDrNewDoc["SHEET_SIZE"] = iSide;
                        }
                        oDrNewDoc["ORDER_ID"] = iTemp;

                        if (oDsGetDocDetails.Tables[0].Rows[0]["REV_SERIES_ID"].ToString().Length > 0)
                        {
                            int.TryParse(oDsGetDocDetails.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iComment);
                            oDrNewDoc["REV_SERIES_ID"] = iComment;
                        }
                        oDrNewDoc["REV_NO_INDEX"] = iRevSerialNo;
                        oDrNewDoc["FILE_COMPOSITION"] = (int)NucleusEnumerators.Document.Composition.SINGLE_FILE;
                        oDrNewDoc["IS_RELEASED"] = iIsReleased;
                        if(sFilePath.Length == 0)
                        {
                            oDrNewDoc["IS_PHYSICAL_FILE_AVAILABLE"] = (int)NucleusEnumerators.Document.AvaliablityType.PHYSICAL_FILE_UNAVAILABLE;
                        }
                        // After the row is added, AcceptChanges marks it Unchanged. The row stays
                        // reachable through oDrNewDoc, and its GENO_KEY is read again for the
                        // upload.
                        oDsNucleus_DocSchema.Tables["INPUT_MAIN"].Rows.Add(oDrNewDoc);

                        oDsNucleus_DocSchema.AcceptChanges();

                        // Correspondence data is added only for a positive request GENO_KEY whose
                        // GENO_CORRES is "1". A mapping failure shows sMessage in a message box
                        // when it is non-empty and returns -1 at once, without setting rsErr.
                        if (iGenoKeys > 0 && bIsGenoCheck)
                        {
                            int irtn = -1; string sMessage = string.Empty;
                            irtn = MappDocumentPropertiestoNucleus(ref oDsNucleus_DocSchema, ref sMessage);

                            if (irtn != 1)
                            {                                
                                if (sMessage.Length > 0)
                                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return -1;
                            }
                            oDsNucleus_DocSchema.AcceptChanges();
                        }
                        #region Merge MDRTable data with the INPUT_MAIN Schema
                        // DataTable.Merge appends the caller's rows, or matches them by primary
                        // key when the tables define one. This step is skipped when the caller
                        // supplied no such table.
                        if (roDsDocAsso.Tables.Contains("DOCUMENT_CUSTOM_PROPERTY"))
                        {
                            oDsNucleus_DocSchema.Tables["DOCUMENT_CUSTOM_PROPERTY"].Merge(roDsDocAsso.Tables["DOCUMENT_CUSTOM_PROPERTY"]);
                        }

                        #endregion

                        // AddDocument fills IDOC_ID and FILE_ID into the INPUT_MAIN row. The
                        // cleanup paths below and the FILE_ID read rely on those values.
                        if (oDocument.AddDocument( ref oDsNucleus_DocSchema, ref sErr, false, true) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            throw new Exception(sErr);
                        }

                        int iRevId = -1;
                        string sFullFilePath = string.Empty;
                        string errFromDll = string.Empty;

                        //for DLL connection
                        Nucleus_GateWay.cFileManager oFileManager = new Nucleus_GateWay.cFileManager(ref oTools);

                        //Get full path of the uploaded file
                        iRetVal = oFileManager.UploadFile(sFilePath, ref sFullFilePath, ref iRevId, ref errFromDll, Convert.ToInt32(oDrNewDoc["GENO_KEY"]));
                        // UploadFile reports success as 1 or more and fills sFullFilePath and
                        // iRevId, which ManageFile needs.
                        if (iRetVal < 1)
                        {
                            rsErr = errFromDll.ToString();
                            // The document added above has no file: it is taken out again, with
                            // the file entry AddDocument made for it.
                            oTools.Execute("DELETE FROM DOC_INFO WHERE IDOC_ID = @p0", oTools.ConvertToInt(oDsNucleus_DocSchema.Tables["INPUT_MAIN"].Rows[0]["IDOC_ID"]));
                            oFileMgr.Delete(oTools.ConvertToInt(oDsNucleus_DocSchema.Tables["INPUT_MAIN"].Rows[0]["FILE_ID"]), ref sErr);
                            return -1;
                        }

                        // FILE_ID as written back by AddDocument. ManageFile receives it by ref.
                        int.TryParse(oDsNucleus_DocSchema.Tables["INPUT_MAIN"].Rows[0]["FILE_ID"].ToString(), out iFileId);
                        sResTransType = string.Empty;
                        //Get the file type from the extension
                        if (sFilePath.Length > 0)
                        {
                            string sFilName = string.Empty;
                            string sExt = string.Empty;
                            // Only the type output is used; it goes to ManageFile as the file's
                            // type.
                            GetOriginalFileName(sFilePath, out sFilName, out sResTransType, out sExt);
                        }

                        // ManageFile ties the uploaded copy, identified by sFullFilePath and
                        // iRevId, to the file record. It also receives the short name and the
                        // local path.
                        if (oDocument.ManageFile(ref iFileId, Path.GetFileName(sFilePath), sFullFilePath, sFilePath, iRevId, ref sErr, sResTransType) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            rsErr = sErr.ToString();
                            // The document added above is taken out again with its file, as after
                            // a failed upload.
                            oTools.Execute("DELETE FROM DOC_INFO WHERE IDOC_ID = @p0", oTools.ConvertToInt(oDsNucleus_DocSchema.Tables["INPUT_MAIN"].Rows[0]["IDOC_ID"]));
                            oFileMgr.Delete(iFileId, ref sErr);
                            return -1;
                        }
                        #endregion
                        #endregion

                        #region "Step -2 : Association of Document"
                        // Step 2 builds a two-table request. One INPUT_MAIN row names the main
                        // document and its internal revision, and one INPUT_DOC_ATTACHMENTS row
                        // describes the new file.
                        DataSet oDsNucleus_AssoSchema = new DataSet();
                        DataRow oDrAsso = null;

                        if (oDocument.GetSchemaAddAssoDocument(ref oDsNucleus_AssoSchema, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            throw new Exception(sErr);
                        }

                        oDrAsso = oDsNucleus_AssoSchema.Tables["INPUT_MAIN"].NewRow();
                        oDrAsso["PROCESS_ID"] = 1;
                        oDrAsso["MAIN_DOC_ID"] = iMainDocId;
                        oDrAsso["MAIN_DOC_REV_NO"] = iMainDocIntRevNo;

                        oDsNucleus_AssoSchema.Tables["INPUT_MAIN"].Rows.Add(oDrAsso);

                        oDsNucleus_AssoSchema.AcceptChanges();

                        oDrAsso = oDsNucleus_AssoSchema.Tables["INPUT_DOC_ATTACHMENTS"].NewRow();

                        oDrAsso["PROCESS_ID"] = 1;
                        oDrAsso["ASSO_TYPE"] = iAssoType;
                        // The share type is derived from the association type by
                        // GetDefaultCommentShareType.
                        oDrAsso["SHARE_TYPE"] = oTools.GetDefaultCommentShareType(iAssoType);
                        oDrAsso["FILE_NAME"] = sFileName;
                        oDrAsso["FILE_ID"] = iFileId;

                        sResTransType = string.Empty;
                        //Get the file type from the extension
                        if (sFileName.Length > 0)
                        {
                            string sFilName = string.Empty;
                            string sExt = string.Empty;
                            // The type here comes from sFileName, which may be the caller's
                            // ORIGINAL_F_NAME. It can therefore differ from the type sent to
                            // ManageFile from the disk path.
                            GetOriginalFileName(sFileName, out sFilName, out sResTransType, out sExt);
                        }

                        oDrAsso["FILE_TYPE"] = sResTransType;
                        oDrAsso["DESCRIPTION"] = sDocDescription;
                        oDrAsso["ASSO_PURPOSE"] = sAssoPurpose;
                        oDrAsso["RUN_ID"] = iTransID;
                        oDrAsso["ROUTING_ID"] = iRouteId;
                        oDrAsso["ROUTING_SUB_ID"] = iSubRouteId;

                        oDsNucleus_AssoSchema.Tables["INPUT_DOC_ATTACHMENTS"].Rows.Add(oDrAsso);
                        oDsNucleus_AssoSchema.AcceptChanges();

                        // AddAssoDocument writes DOC_ID_ASSO and ASSO_ID back into the first
                        // attachment row, where they are read below.
                        if (oDocument.AddAssoDocument(ref oDsNucleus_AssoSchema, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            throw new Exception(sErr);
                        }

                        // TryParse leaves 0 when these columns come back empty.
                        int.TryParse(oDsNucleus_AssoSchema.Tables["INPUT_DOC_ATTACHMENTS"].Rows[0]["DOC_ID_ASSO"].ToString(), out iDocID);
                        int.TryParse(oDsNucleus_AssoSchema.Tables["INPUT_DOC_ATTACHMENTS"].Rows[0]["ASSO_ID"].ToString(), out iAssoID);

                        // The caller sees the results through its own row, because the DataSet is
                        // passed by reference. The same system date serves as both the created and
                        // edited stamps.
                        roDsDocAsso.Tables[0].Rows[0]["DOC_ID_ASSO"] = iDocID;
                        roDsDocAsso.Tables[0].Rows[0]["ASSO_ID"] = iAssoID;
                        roDsDocAsso.Tables[0].Rows[0]["ORIGINAL_F_NAME"] = sFileName;
                        roDsDocAsso.Tables[0].Rows[0]["FILE_ID"] = iFileId;
                        roDsDocAsso.Tables[0].Rows[0]["CREATED_BY"] = oTools.LoginName;
                        roDsDocAsso.Tables[0].Rows[0]["CREATED_ON"] = Convert.ToDateTime(sSysDate);
                        roDsDocAsso.Tables[0].Rows[0]["LAST_EDITED_BY"] = oTools.LoginName;
                        roDsDocAsso.Tables[0].Rows[0]["LAST_EDITED_ON"] = Convert.ToDateTime(sSysDate);

                        // AcceptChanges marks the caller's row Unchanged. A later DataAdapter
                        // update over this DataSet would therefore not treat these values as
                        // modifications.
                        roDsDocAsso.AcceptChanges();

                        #endregion

                    }
                    catch (Exception oExc)
                    {
                        rsErr = oExc.Message;

                        try
                        {
                            oTools.ErrorLog(oExc.ToString(), oExc.Message, "", "DocumentTools", "Utilities");
                        }
                        catch
                        { }
                        goto FuncEnd;
                    }
                    // Reached only when every step above succeeded.
                    iProcessStatus = 1;
                }
            }

        FuncEnd:
            return iProcessStatus;
        }

        /// <summary>
        /// Adds one INPUT_DOC_CORRESPONDENCE row to the add-document schema, using the GENO_KEY
        /// already set on INPUT_MAIN. Returns 1 when the row is added, when that table is absent,
        /// or when GENO_CORRES is 0. Returns -1 with rsErr set and a log entry when anything
        /// throws.
        /// </summary>
        public int MappDocumentPropertiestoNucleus(ref DataSet oDsNucleus_DocumentSchema, ref string rsErr)
        {
            int iRetval = -1;
            int iMailDirection = -1;
            int iRplRequired = -1;
            string sExpReplyRecDate = string.Empty;
            string sReplyRecdBy = string.Empty;
            string sReplyExpFrom = string.Empty;
            string sExpReplyDate = string.Empty;
            string sToBeRepliedBy = string.Empty;
            string sLetterDate = string.Empty;
            string sCorrIssueDate = string.Empty;
            string sCorrRecdDate = string.Empty;
            string sSql = string.Empty;
            string[] sSqlArr = null;
            int iDatareadstatus = 1;
            DataSet oDsGeno = null;
            int iGenoKey = 0;

            try
            {
                sSqlArr = new string[1];
                int iSchemaGenoKey = 0;
                // Convert.ToString turns DBNull into an empty string, which TryParse maps to 0.
                int.TryParse(Convert.ToString(oDsNucleus_DocumentSchema.Tables["INPUT_MAIN"].Rows[0]["GENO_KEY"]), out iSchemaGenoKey);
                sSqlArr[0] = "*,SELECT GENO_CORRES,CORRESPONDENCE_TYPE FROM DP_LEVEL_DOC WHERE GENO_KEY = " + iSchemaGenoKey.ToString();
                // GetData errors go into sSql, which serves here only as an error buffer. The
                // returned status is not checked before the result is used.
                iDatareadstatus = oTools.GetData(oTools.Native, sSqlArr, ref oDsGeno, ref sSql);

                if (oDsGeno != null && oDsGeno.Tables.Count > 0 && oDsGeno.Tables[0].Rows.Count > 0)
                {
                    iGenoKey = oTools.ConvertToInt(oDsGeno.Tables[0].Rows[0]["GENO_CORRES"].ToString());
                    // GENO_CORRES of 0 ends early with 1 and adds no row. When the lookup finds no
                    // row, the method goes on and adds a row anyway.
                    if (iGenoKey == 0) return 1; // Return if the GENO is not correspondance
                }
                #region date
                int Iret = -1;
                string sSysDate = string.Empty;
                // Same date source and format as in Add_Associated_Docs. It fills the issue and
                // letter dates and, for MAIL_DIRECTION 0, the receipt date.
                Iret = oTools.GetDate(ref sSysDate, ref sSql);
                if (Iret != 1)
                {
                    throw new Exception(sSql);
                }
                sSysDate = Convert.ToDateTime(sSysDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                #endregion

                #region "Node_6 Correspondence Info Add New Records "
                if (oDsNucleus_DocumentSchema != null)
                {
                    if (oDsNucleus_DocumentSchema.Tables.Contains("INPUT_DOC_CORRESPONDENCE"))
                    {
                        DataRow oDrMail = oDsNucleus_DocumentSchema.Tables["INPUT_DOC_CORRESPONDENCE"].NewRow();

                        oDrMail["PROCESS_ID"] = 1;
                        oDrMail["IS_READ"] = 0;
                        // When GENO_CORRES is "1", CORRESPONDENCE_TYPE "1" gives 0, "2" gives 1,
                        // and any other type leaves -1. With no lookup row, or any other
                        // GENO_CORRES, the direction is 1.
                        if (oDsGeno != null && oDsGeno.Tables.Count > 0 && oDsGeno.Tables[0].Rows.Count > 0)
                        {
                            if (oDsGeno.Tables[0].Rows[0]["GENO_CORRES"].ToString().Equals("1"))
                            {
                                if (oDsGeno.Tables[0].Rows[0]["CORRESPONDENCE_TYPE"].ToString().Equals("1"))
                                {
                                    iMailDirection = 0;
                                }
                                else if (oDsGeno.Tables[0].Rows[0]["CORRESPONDENCE_TYPE"].ToString().Equals("2"))
                                {
                                    iMailDirection = 1;
                                }
                            }
                            else
                            {
                                iMailDirection = 1;
                            }
                        }
                        else
                        {
                            iMailDirection = 1;
                        }
                        oDrMail["MAIL_DIRECTION"] = iMailDirection;

                        // iRplRequired keeps its initial -1 in this method, so REPLY_REQUIRED is
                        // written as 0.
                        if (iRplRequired == -1)
                            oDrMail["REPLY_REQUIRED"] = 0;
                        else
                            oDrMail["REPLY_REQUIRED"] = iRplRequired;

                        if (iDatareadstatus < 0)
                            iDatareadstatus = 0;

                        if (iRplRequired == 1)
                        {
                            if (sExpReplyRecDate.Length > 0 && sExpReplyRecDate != "NULL")
                                oDrMail["EXPECTED_REPLY_RECEIPT_DATE"] = Convert.ToDateTime(sExpReplyRecDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                            oDrMail["REPLY_RECEIVED_BY"] = oTools.CompileSQL(sReplyRecdBy);
                            oDrMail["REPLAY_EXPECTED_FROM"] = oTools.CompileSQL(sReplyExpFrom);

                            if (sExpReplyDate.Length > 0 && sExpReplyDate != "NULL")
                                oDrMail["EXPECTED_REPLY_DATE"] = Convert.ToDateTime(sExpReplyDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                            if (sToBeRepliedBy.Length > 0)
                                oDrMail["TO_BE_REPLIED_BY"] = oTools.CompileSQL(sToBeRepliedBy);
                        }

                        if (sLetterDate.Length > 0 && sLetterDate != "NULL")
                            oDrMail["LETTER_DATE"] = Convert.ToDateTime(sLetterDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                        // When sCorrIssueDate is empty, CORR_ISSUE_DATE takes the system date.
                        if (sCorrIssueDate.Length > 0 && sCorrIssueDate != "NULL")
                            oDrMail["CORR_ISSUE_DATE"] = Convert.ToDateTime(sCorrIssueDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        else
                            oDrMail["CORR_ISSUE_DATE"] = sSysDate;

                        // This assignment follows the conditional one above, so LETTER_DATE always
                        // ends up as the system date.
                        oDrMail["LETTER_DATE"] = sSysDate;

                        // CORR_RECEIPT_DATE gets the system date only when MAIL_DIRECTION is 0.
                        // For 1 or -1 it keeps the column default.
                        if (sCorrRecdDate.Length > 0 && sCorrRecdDate != "NULL")
                            oDrMail["CORR_RECEIPT_DATE"] = Convert.ToDateTime(sCorrRecdDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        else
                        {
                            if (iMailDirection == 0)
                            {
                                oDrMail["CORR_RECEIPT_DATE"] = sSysDate;
                            }
                        }


                        // A new row holds its column defaults, which are DBNull unless the schema
                        // sets one and read as empty. The subject is then copied from the document
                        // description on INPUT_MAIN.
                        if (oDrMail["MAIL_SUBJECT"].ToString().Trim() == string.Empty)
                        {
                            if (oDsNucleus_DocumentSchema.Tables["INPUT_MAIN"].Rows.Count > 0)
                                oDrMail["MAIL_SUBJECT"] = oDsNucleus_DocumentSchema.Tables["INPUT_MAIN"].Rows[0]["DOC_DESCRIPTION"].ToString();
                        }
                        // AcceptChanges on this table marks the new row Unchanged, the same way
                        // INPUT_MAIN is treated before AddDocument.
                        oDsNucleus_DocumentSchema.Tables["INPUT_DOC_CORRESPONDENCE"].Rows.Add(oDrMail);
                        oDsNucleus_DocumentSchema.Tables["INPUT_DOC_CORRESPONDENCE"].AcceptChanges();
                    }
                }
                #endregion

                return 1;
            }
            catch (Exception oExc)
            {
                // Any exception lands here, including a failed GetDate or an unparsable date
                // string. Its message goes to rsErr and the method returns -1.
                rsErr = oExc.Message;
                try
                {
                    oTools.ErrorLog(oExc.ToString(), oExc.Message, "MappDocumentPropertiestoNuclues", "Utilities.DocumentTools", "Document");
                }
                catch
                { }
                return -1;
            }
            finally
            {
            }
        }
    }
}

/*
 * Converts queued files to PDF and attaches the results to their documents. It also opens the PDF
 * viewer with a watermark and stamp settings, loads and saves the stamp and signature logs, and
 * queues PDF conversion for documents of a transmittal or task. Everything shares the partial
 * class's state: oTools for data access, QueuedItems as the conversion input, and fields such as
 * iDocId, iFileId and sDocIds that are handed to the viewer. The stamp round trip depends on call
 * order. CallPDFViewer registers GetLogFromViewer as the viewer's callback, which stores the
 * edited log in oDsLogFromViewer. It then shows the viewer modally and only afterwards calls
 * UpdateStampMetadataLogToDB, which reads that field. Most methods report through integer codes,
 * -1 for failure and 1 for success, and catch their own exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.IO;
using Shared;
using WSecurity;
using Microsoft.VisualBasic;
using FileManager;
using WBizLogics;
using WMsg;
using PDFViewer;
using System.Drawing;
using AppLink;


namespace Utilities
{
    public partial class DocumentTools
    {
        #region PDF CONVERSION

        /// <summary>
        /// Walks the first table of QueuedItems and, for each row, copies the stored file into the
        /// "IN" folder under the application start-up path. It then copies the document's external
        /// links there and converts the copy, collecting FILE_ID to PDF path pairs in
        /// oDictPDFSavedPath. The returned code is whatever the last copy or convert call left in
        /// iRetValue, or -1 after any exception, so per-file success must be read from the
        /// dictionary.
        /// </summary>
        private int ConvertToPDF(ref Dictionary<int, string> oDictPDFSavedPath, ref string sError)
        {
            sError = string.Empty;
            string sTargetPath, sPDFSavedPath = string.Empty;
            int iFileId = -1, iRetValue = -1;
            // For example, a start-up folder "App" gives "App\IN", and every queued file is copied
            // flat into that one folder by its bare file name.
            string sConvertTo = System.IO.Path.Combine(Application.StartupPath, "IN");
            WrenchPDFLink oPDFLink = new WrenchPDFLink(ref oTools);
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            int iCopyLink = -1;
            try
            {
                // The caller's dictionary is replaced, so it starts empty and stays empty if the
                // method fails before any conversion.
                oDictPDFSavedPath = new Dictionary<int, string>();
                if (QueuedItems != null && QueuedItems.Tables.Count > 0 && QueuedItems.Tables[0].Rows.Count > 0)
                {
                    // The skip check just below uses int.Parse, so a non-numeric FILE_ID throws
                    // into the catch and ends the whole run. A repeated FILE_ID is skipped only
                    // when its first row converted successfully; if the first attempt failed, a
                    // later row with the same id tries again.
                    foreach (DataRow oDr in QueuedItems.Tables[0].Rows)
                    {
                        //if the converted PDF is already created before 
                        if (oDictPDFSavedPath.ContainsKey(int.Parse(oDr["FILE_ID"].ToString())))
                            continue;
                        int.TryParse(oDr["FILE_ID"].ToString(), out iFileId);
                        
                        // The document id is only needed to find the external links that must sit
                        // next to the copied file.
                        int.TryParse(oDr["IDOC_ID"].ToString(), out int iDocId);
                       
                        //copy  excel file in targetPath for conversion
                        string sOriginalFileName = Path.GetFileName(oDr["ORIGINAL_F_NAME"].ToString());
                        // Path.GetFileName strips any directory part of the stored name; a row
                        // whose name ends up empty is skipped without setting an error.
                        if (string.IsNullOrEmpty(sOriginalFileName))
                            continue;
                        sTargetPath = Path.Combine(sConvertTo, sOriginalFileName);
                        // FileManager.Copy returns -1 on failure and fills sError; the later steps
                        // for this row run only when it did not.
                        iRetValue = oFileManager.Copy(iFileId, sTargetPath, ref sError);
                        if (iRetValue != -1)
                        {
                            // The links are copied into the same folder as the target file, for
                            // the PDF conversion purpose. iCopyLink is not reset per row, but the
                            // check below also requires the current copy result, so a stale value
                            // alone cannot trigger a conversion.
                            iCopyLink = Copy_ExternalLinks(iDocId, Type.Missing, -1, Path.GetDirectoryName(sTargetPath), CopyPurpose.PDFConvertion, false, ref sError);
                        }
                        if (iRetValue != -1 && iCopyLink != -1)
                        {
                            // On success the converter fills sPDFSavedPath with the location of
                            // the produced PDF, which becomes this FILE_ID's dictionary value.
                            iRetValue = oPDFLink.ConvertToPDF(sTargetPath, iFileId, ref sPDFSavedPath, ref sError);
                            if (iRetValue != -1)
                            {
                                oDictPDFSavedPath.Add(iFileId, sPDFSavedPath);
                            }
                        }
                    }
                    // These checks run only when no file converted at all. sError then holds
                    // whatever the last failing call wrote. The IP-restriction text is rethrown as
                    // is, so the caller sees that exact message.
                    if (oDictPDFSavedPath.Count < 1 && sError.ToString().Contains("File operation is not permitted from this TCP/IP address."))
                        throw new Exception(sError);
                    // The confidential-project message is deliberately excluded from the generic
                    // failure: in that case nothing is thrown and sError keeps the original text
                    // for the caller.
                    if (oDictPDFSavedPath.Count < 1 && !sError.ToString().Contains("Operations on items assigned to confidential projects can be performed only by those assigned to the project."))
                        throw new Exception("File conversion failed. Error while converting Excel file to PDF.");
                }
                else
                    throw new Exception(MsgManager.GetMessage("M_17294"));
            }
            catch (Exception Ex)
            {
                // Every exception, including the ones raised above, ends up as -1 with its message
                // in sError.
                iRetValue = -1;
                sError = Ex.Message;
            }
            return iRetValue;
        }

        /// <summary>
        /// Attaches the converted PDF files as associated documents of the queued documents
        /// </summary>
        private int AddSpecter(Dictionary<int, string> oDictPdfPath, ref DataSet dsDoc, ref string rsErr)
        {
            // Stays -1 unless at least one Add_Associated call succeeds; an exception on a later
            // pair leaves an earlier 1 in place.
            int iRetVal = -1;
            DocumentTools oDocTools = null;
            // The caller's dataset is replaced. Afterwards it holds the schema and rows of the
            // last association processed.
            dsDoc = new DataSet();
            DataRow oNewRow = null;
            string sError = string.Empty;
            try
            {
                // A separate DocumentTools instance on the same oTools does the schema fetch and
                // the insert, so this instance's own state is not used for those calls.
                oDocTools = new DocumentTools(ref oTools);
                DataRow[] oQueuedRows = null;
                foreach (KeyValuePair<int, string> oPair in oDictPdfPath)
                {
                    // The associated-document schema is fetched again for every PDF before a row
                    // is added to its first table.
                    if (oDocTools.Get_Associated(ref dsDoc, ref rsErr) == 1)
                    {
                        // Finds the queued row for this file, e.g. the filter "FILE_ID=57". When
                        // no queued row matches, the pair is skipped silently and the loop moves
                        // on.
                        oQueuedRows = QueuedItems.Tables[0].Select("FILE_ID=" + oPair.Key.ToString());
                        if (oQueuedRows != null && oQueuedRows.Length > 0)
                        {
                            oNewRow = dsDoc.Tables[0].NewRow();
                            oNewRow["ASSOCIATION_TYPE"] = 4;
                            // The link points at the queued document's id, revision and version. A
                            // non-numeric value makes int.Parse throw, which stops the remaining
                            // pairs and only logs the error.
                            oNewRow["LINK_OBJECT_ID"] = int.Parse(oQueuedRows[0]["IDOC_ID"].ToString());
                            oNewRow["LINK_OBJECT_INT_REV_NO"] = int.Parse(oQueuedRows[0]["REVISION_NO"].ToString());
                            oNewRow["LINK_OBJECT_VER_NO"] = int.Parse(oQueuedRows[0]["VERSION_NO"].ToString());
                            oNewRow["LINK_OBJECT_TYPE"] = 0;
                            // The description records when the attachment was made, using the
                            // local long date and short time.
                            oNewRow["DESCRIPTION"] = string.Format("Automatically attached by system on {0} {1}", DateTime.Today.ToLongDateString(), DateTime.Now.ToShortTimeString());
                            // Run and routing ids are set to -1, and AUTO_ATTACH to 1, to mark an
                            // attachment made outside any workflow run.
                            oNewRow["RUN_ID"] = -1;
                            oNewRow["ROUTING_ID"] = -1;
                            oNewRow["ROUTING_SUB_ID"] = -1;
                            oNewRow["AUTO_ATTACH"] = 1;
                            dsDoc.Tables[0].Rows.Add(oNewRow);
                            // AcceptChanges marks the new row as unchanged before the dataset is
                            // handed to Add_Associated together with the PDF path.
                            dsDoc.AcceptChanges();

                            // Add_Associated receives the PDF's local path as the file to attach.
                            // Any result other than 1 throws, so the PDFs after a failed one are
                            // not attached.
                            if (oDocTools.Add_Associated(oPair.Value, ref dsDoc, ref rsErr) == 1)
                                iRetVal = 1;
                            else
                                throw new Exception(string.Format("Failed to Add the new specter. DOC ID={0}. ERROR : {1}", oNewRow["DOC_ID"], sError));
                        }
                    }
                    else
                        throw new Exception(string.Format("Failed to fetch Associated documents schema. DOC ID={0}. ERROR : {1}", oNewRow["DOC_ID"], sError));
                }
            }
            catch (Exception Ex)
            {
                // Logging is wrapped on its own so that a failing logger cannot escape; the method
                // still returns its code.
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "AddSpecter", "DocumentTools", "Utilities");
                }
                catch { }
            }
            finally
            {
                oDocTools = null;
                oNewRow = null;
            }
            return iRetVal;
        }

        /// <summary>
        /// Gets the issued or released DWG documents among the given document ids
        /// </summary>
        private DataSet GetSelectedDocDetails(string sdocID)
        {
            // Returns an empty DataSet when the query throws, so callers see "no rows" rather than
            // an error.
            string[] sRequest = new string[1];
            string sError = string.Empty;
            DataSet oDs = new DataSet();
            try
            {
                // sdocID is a comma-separated id list placed inside IN (...), e.g. "12,15". Only
                // DWG files whose document status is Released or Issued come back, joined with
                // their file id and original name.
                sRequest[0] = "*,SELECT IDOC_ID,INT_REV_NO,VERSION_NO,FI.FILE_ID,ORIGINAL_F_NAME FROM DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  WHERE IDOC_ID IN (" + sdocID + ") AND FILE_TYPE='.DWG' AND (DOC_STATUS=" + ((int)Doc_Status.Released).ToString() + " OR DOC_STATUS=" + ((int)Doc_Status.Issued).ToString() + ")";
                oTools.GetData(oTools.Native, sRequest, ref oDs, ref sError);
            }
            catch (Exception)
            {
            }
            return oDs;
        }

        #endregion


        #region PDF VIEWER
        /// <summary>
        /// For Approval , stamping is the option
        /// </summary>
        public void CallPDFViewer(
          string sTargetPAth,
          bool bSaveSecurity,
          bool bPrintSecurity,
          int iAssoDocID,
          bool bCalledForSignature = false,
          bool bStamp = false
          )
        {
            try
            {
                string sMessage = string.Empty;
                // Everything else runs only when the PDF components are present; otherwise only
                // the not-installed warning below is shown.
                if (CheckPDFComponents())
                {
                    // Obsolete signatures for this associated document are checked before the
                    // watermark and the stamp log are read, so both reflect that check.
                    CheckSignatureObseleted(iAssoDocID);
                    string sWaterMark = String.Empty;
                    // Fills sWaterMark from the linked document's status; it stays empty when no
                    // rule matches.
                    Set_WaterMarkBasedOnDocumentStatus(ref sWaterMark, iAssoDocID);

                    PDFViewer.PDFViewer oPDFViewer = new PDFViewer.PDFViewer();
                    var oPDFViewInfo = new PDFViewInfo();
                    oPDFViewInfo.bShowImageStampedPdfFile = false;
                    
                    string sDateTime = string.Empty;
                    string sErrMsg = string.Empty;
                    // Prefers the date from oTools.GetDate and falls back to the local clock only
                    // when that call returns -1.
                    if (oTools.GetDate(ref sDateTime, ref sErrMsg) == -1)
                        sDateTime = System.DateTime.Now.ToString();
                    oPDFViewInfo.CurrentDate = sDateTime;
                    string sStampSavedPath = string.Empty;
                    int iImageFileId = 0;
                    // In signature mode, the user's signature image is copied to a temp file
                    // first. With no usable image id the method returns before any viewer is
                    // created. A user with no signature record has already been told so by
                    // GetSignatureFile.
                    if (bCalledForSignature)
                    {
                        GetSignatureFile(ref sStampSavedPath, ref iImageFileId);
                        if (iImageFileId <= 0)
                            return;
                    }
                    // Outside signature mode the image path stays empty and the file id stays 0.
                    oPDFViewInfo.ImageLocation = sStampSavedPath;
                    oPDFViewInfo.FileID = iImageFileId;
                    oPDFViewInfo.FilePath = sTargetPAth;
                    oPDFViewInfo.StampText = "";
                    oPDFViewInfo.LoginUser = oTools.LoginName;
                    // The default stamp box sits at (10, 10) and is 20 wide and 30 high, with the
                    // image kept at the stamp size.
                    oPDFViewInfo.StampLocationRectangle = new Rectangle(10, 10, 20, 30);
                    oPDFViewInfo.KeepImageSizeAsStampsize = true;
                    oPDFViewInfo.StampPagecount = 1;
                    // These lines overwrite the earlier values, so the viewer receives
                    // bShowImageStampedPdfFile true and StampPagecount 0.
                    oPDFViewInfo.bShowImageStampedPdfFile = true;
                    oPDFViewInfo.StampPagecount = 0;

                    #region DataSet

                    // Existing stamps are loaded only for a positive associated document id;
                    // otherwise the viewer gets an empty DataSet. GetLogDetails renames the tables
                    // to LOG and LOCATION, the names UpdateStampMetadataLogToDB later reads.
                    DataSet oLOGDs = new DataSet();
                    if (iAssoDocID > 0)
                        GetLogDetails(iAssoDocID, ref oLOGDs);
                    oPDFViewInfo.StamplogData = oLOGDs;

                    DataSet oSignConfigDs = new DataSet();
                    GetSignatureConfiguration(ref oSignConfigDs);

                    // Only the first configuration row is used, and each setting is applied only
                    // when its value parses; otherwise the viewer's default stays.
                    if (oSignConfigDs != null && oSignConfigDs.Tables.Count > 0 && oSignConfigDs.Tables[0].Rows.Count > 0)
                    {
                        try
                        {
                            //Font Style
                            int iFontStyle = 0;
                            // Bold is set only when the stored style equals the Bold option; any
                            // other parsed style gives non-bold text.
                            if (int.TryParse(oSignConfigDs.Tables[0].Rows[0]["FONT_STYLE"].ToString(), out iFontStyle))
                                oPDFViewInfo.StampTextBold = (iFontStyle == (int)FontStyleOPts.Bold);
                            //Font Size
                            decimal dFontSize = (decimal)0.0;
                            // Math.Round on a decimal rounds half to even, so a stored 10.5 gives
                            // size 10 and 11.5 gives 12.
                            if (decimal.TryParse(oSignConfigDs.Tables[0].Rows[0]["FONT_SIZE"].ToString(), out dFontSize))
                                oPDFViewInfo.StampTextSize = int.Parse(Math.Round(dFontSize).ToString());
                            //Font Color
                            int A = 0, R = 0, G = 0, B = 0;
                            // The colour is set only when all four ARGB parts parse. A part
                            // outside 0–255 makes Color.FromArgb throw. The inner try has only a
                            // finally, so the outer catch takes it and the viewer is not shown.
                            if (int.TryParse(oSignConfigDs.Tables[0].Rows[0]["COLOR_A"].ToString(), out A))
                                if (int.TryParse(oSignConfigDs.Tables[0].Rows[0]["COLOR_R"].ToString(), out R))
                                    if (int.TryParse(oSignConfigDs.Tables[0].Rows[0]["COLOR_G"].ToString(), out G))
                                        if (int.TryParse(oSignConfigDs.Tables[0].Rows[0]["COLOR_B"].ToString(), out B))
                                        {
                                            Color oFontColor = Color.FromArgb(A, R, G, B);
                                            oPDFViewInfo.StampTextcolor = oFontColor;
                                        }
                        }
                        finally { }
                    }
                    #endregion

                    // The form gets the view settings plus the document, order, transmittal and
                    // workflow context kept in this instance's fields.
                    frmPDFViewer objView = new frmPDFViewer(ref oTools);
                    // The viewer takes the security flags as integers: true becomes 1 and false
                    // becomes 0.
                    objView.SaveSecurity = bSaveSecurity ? 1 : 0;
                    objView.ShowPrint = bPrintSecurity ? 1 : 0;
                    // The viewer calls this delegate to hand back its edited stamp log, which is
                    // stored in oDsLogFromViewer.
                    objView.oDleSetlog = new PDFViewer.frmPDFViewer.dSetLog(GetLogFromViewer);
                    objView.moViewInf = oPDFViewInfo;
                    objView.bForStamp = bCalledForSignature;
                    objView.Seal = bStamp;
                    objView.FileName = sTargetPAth;
                    objView.DocId = this.iDocId;
                    objView.DocumentIDS = sDocIds;
                    objView.RevNo = this.iRevNo;
                    objView.OrderID = this.iOrderID;
                    objView.CalledFromTransmittal = bCalledFromTransmital;
                    objView.CalledForTransReport = bCalledForTransReport;
                    objView.FileID = this.iFileId;
                    objView.WaterMark = sWaterMark;
                    objView.AssoDocId = iAssoDocID;
                    objView.sIntAppStatusCode = sIntAppStatusCode;
                    objView.sIntrStatDesc = sIntrStatDesc;
                    objView.sGenString = sGenString;
                    objView.sWFTeamId = sWFTeamId;


                    // ShowDialog blocks until the viewer closes, so the log the callback delivered
                    // is in place when the stamps are saved on the next line.
                    objView.ShowDialog();
                    // Saves against the class field iFileId, not a parameter, while the stamps are
                    // keyed by the associated document id.
                    UpdateStampMetadataLogToDB(iAssoDocID, iFileId, sTargetPAth);
                    if (objView != null)
                        objView = null;
                }
                else
                {
                    // The not-installed text is built from the message manager together with the
                    // MSG_NOTINSTALLED number.
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4142"), (int)MSGNOS.MSG_NOTINSTALLED, true),
                        oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
            }
            finally { }
        }
        #endregion

        #region WATERMARK
        /// <summary>
        /// Set watermark for Specter according to the Configuration ans Status
        /// </summary>
        /// <returns></returns>
        public int Set_WaterMarkBasedOnDocumentStatus(ref string sWaterMark, int viDocID)
        {
            // Returns 1 whenever the first query table has at least one row, even if a later step
            // throws. It returns -1 only when the data call fails or that table is empty.
            // sWaterMark is changed only when the status matches one of the handled cases.
            int iRetVal = -1;
            int iCalculateExp = -1;
            int iDocStatus = 0;
            int iRegisterDetails = 0;

            string[] sReq = new string[4];
            string sCurTime = string.Empty;
            string sDate = string.Empty;
            string sError = string.Empty;

            DateTime dtNewDate, dtEolDate;
            dtNewDate = dtEolDate = default(DateTime);

            DataSet oDsTemp = null;
            bool bCheckExpDt = false;

            try
            {
                // Table 0 holds status, revision, end of life and number of the document linked to
                // this associated document. Table 1 holds the configured watermark texts. Table 2
                // holds any revision rows of the linked document. Table 3 holds part numbers with
                // their external revision.
                sReq[0] = "*, SELECT DOC_STATUS,INT_REV_NO,END_OF_LIFE,DOC_NO From DOC_INFO DI " +
                          " INNER JOIN DOC_INFO_ASSO DIA ON DIA.LINK_OBJECT_ID = DI.IDOC_ID AND DIA.DOC_ID_ASSO = " + viDocID.ToString();

                sReq[1] = "*, Select WM_WIP, WM_OBSOLETE, WM_RELESAED, WM_WF_COMPLETED, WM_APPROVED,WM_UNDER_REVISION , WM_HDR_FTR From SYS_CONFIG";

                sReq[2] = "*,  SELECT DISTINCT IDOC_ID FROM DOC_INFO_REV DIR " +
                    " INNER JOIN DOC_INFO_ASSO DIA ON DIA.LINK_OBJECT_ID= DIR.IDOC_ID" +
                    " AND DIA.DOC_ID_ASSO = " + viDocID.ToString();

                sReq[3] = "*, select PM.PART_NO, RSDM.EXTERNAL_REV_NO as REV_NO from " +
                     " PART_DOCUMENTS PD " +
                     "  LEFT JOIN DOC_INFO_ASSO DIA ON DIA.LINK_OBJECT_ID = PD.IDOC_ID" +
                     "  inner join PART_MASTER PM on pd.PART_ID = pm.PART_ID" +
                     "  inner join REV_SERIES_HDR_MST RSHM on RSHM.REV_SERIES_ID = PM.REV_SERIES_ID" +
                     "  inner join REV_SERIES_DTL_MSTR RSDM on RSDM.REV_SERIES_ID = RSHM.REV_SERIES_ID and RSDM.INTERNAL_REV_NO = PM.INT_REV_NO_INDEX" +
                     "  WHERE PD.LINK_TYPE = 0" +
                     " AND  DIA.DOC_ID_ASSO = " + viDocID.ToString();

                // oDsTemp starts as null and is filled by the data call; any result other than 1
                // returns -1 straight away.
                iRetVal = oTools.GetData(oTools.Native, sReq, ref oDsTemp, ref sError);

                if (iRetVal != 1)
                    return iCalculateExp;
                
                if (oDsTemp.Tables.Count == 0)
                {
                    sError = oTools.GetMessage(MsgManager.GetMessage("M_5971"), (int)MSGNOS.ERR_MSG_GETDATASET, true);
                    return iCalculateExp;
                }
                if (oDsTemp.Tables[0].Rows.Count == 0)
                {
                    sError = oTools.GetMessage(MsgManager.GetMessage("M_5971"), (int)MSGNOS.ERR_MSG_GETDATASET, true);
                    return iCalculateExp;
                }
                
                // An empty DOC_STATUS leaves the status at 0, which is then handled like any other
                // value by the switches below.
                if (oDsTemp.Tables[0].Rows[0]["DOC_STATUS"].ToString() != string.Empty)
                {
                    int.TryParse(oDsTemp.Tables[0].Rows[0]["DOC_STATUS"].ToString(), out iDocStatus);
                }


                // With an end-of-life date, a document past it is treated as expired whatever its
                // stored status.
                if (oDsTemp.Tables[0].Rows[0]["END_OF_LIFE"].ToString() != string.Empty)
                {
                    sDate = oDsTemp.Tables[0].Rows[0]["END_OF_LIFE"].ToString();

                    #region Data accuring error
                    // If a date fails to parse, the values keep DateTime.MinValue. If the server
                    // time parses but the end-of-life date does not, MinValue is earlier than
                    // today and the document counts as expired. If the server time fails, both
                    // stay MinValue and it does not.
                    try
                    {
                        oTools.GetDate(ref sCurTime, ref sError);
                        dtNewDate = Convert.ToDateTime(sCurTime);
                        dtEolDate = Convert.ToDateTime(sDate);
                    }
                    catch
                    { }
                    #endregion

                    // Only the day is compared: an end-of-life date one day before the server date
                    // marks the document expired, while the same day does not.
                    if (dtEolDate.Date < dtNewDate.Date)
                    {
                        bCheckExpDt = true;
                    }
                }

                if ((bCheckExpDt) || (iDocStatus == (int)Doc_Status.Expired))
                {
                    iDocStatus = (int)Doc_Status.Expired;
                }

                // Without a SYS_CONFIG row, fixed English texts are used; with one, the texts come
                // from its columns.
                if (oDsTemp.Tables[1].Rows.Count == 0)
                {
                    switch (iDocStatus)
                    {
                        case (int)Doc_Status.WIP: //WORK IN PROGRESS

                            // WIP counts as under revision when the revision table holds a row
                            // for the linked document.
                            if (oDsTemp.Tables[2].Rows.Count > 0)
                                sWaterMark = "UNDER REVISION";
                            else
                                sWaterMark = "DOCUMENT WORK IN PROGRESS";
                            break;
                        case (int)Doc_Status.Issued:
                            sWaterMark = "DOCUMENT ISSUED";
                            break;
                        case (int)Doc_Status.Released:
                            sWaterMark = "RELEASED";
                            break;
                        case (int)Doc_Status.Expired: //EXP
                            sWaterMark = "DOCUMENT OBSOLETE";
                            break;
                        default:
                            break;
                    }

                }
                else
                {
                    switch (iDocStatus)
                    {
                        case (int)Doc_Status.WIP: //WORK IN PROGRESS

                            // The same under-revision rule as above, using the configured texts
                            // instead of the fixed ones.
                            if (oDsTemp.Tables[2].Rows.Count > 0)
                                sWaterMark = oDsTemp.Tables[1].Rows[0]["WM_UNDER_REVISION"].ToString();
                            else
                                sWaterMark = oDsTemp.Tables[1].Rows[0]["WM_WIP"].ToString();
                            break;
                        case (int)Doc_Status.Issued:
                            // Issued maps to the WM_RELESAED column, Released to WM_WF_COMPLETED
                            // and Expired to WM_OBSOLETE.
                            sWaterMark = oDsTemp.Tables[1].Rows[0]["WM_RELESAED"].ToString();
                            break;
                        case (int)Doc_Status.Released:
                            sWaterMark = oDsTemp.Tables[1].Rows[0]["WM_WF_COMPLETED"].ToString();
                            break;
                        case (int)Doc_Status.Expired: //EXPIRED
                            sWaterMark = oDsTemp.Tables[1].Rows[0]["WM_OBSOLETE"].ToString();
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception dbEx)
            {
                // The exception text goes into sError, which is local here, so only the error log
                // keeps it.
                sError = dbEx.Message;
                #region Error Logging
                try
                {
                    oTools.ErrorLog(dbEx.ToString(), dbEx.Message, "", "DocumentTools", "Utilities");

                }
                catch { }
                #endregion
            }
            iCalculateExp = 1;
            sReq = null;

            return iCalculateExp;
        }

        #endregion

        #region Logs From Database - Update to database

        /// <summary>
        /// Loads the signature rows and location rows stored for one associated document. When
        /// bDownloadFile is true, it renames the tables to LOG and LOCATION and copies each
        /// referenced signature image to a temp file. Returns the data call's code; an exception is
        /// swallowed and leaves that code as it was.
        /// </summary>
        public int GetLogDetails(int iSpecterID, ref DataSet oDsLog,bool bDownloadFile=true)
        {
            string[] sSQL = new string[2];
            string sError = string.Empty;
            oDsLog = new DataSet();
            int iRetVal = -1;
            try
            {
                // Obsolete signatures are checked before reading, so the rows loaded reflect that
                // check.
                CheckSignatureObseleted(iSpecterID);

                sSQL[0] = "*,SELECT * FROM PDF_SIGNATURE WHERE SPECTOR_ID=" + iSpecterID.ToString();
                sSQL[1] = "*,SELECT * FROM PDF_SIGNATURE_LOCATION WHERE SPECTOR_ID=" + iSpecterID.ToString();

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsLog, ref sError);

                // When bDownloadFile is false, the tables keep their default names and no
                // IMAGE_LOCATION column is added.
                if (iRetVal != -1 && oDsLog != null && oDsLog.Tables.Count > 1 && bDownloadFile)
                {
                    oDsLog.Tables[0].TableName = "LOG";
                    oDsLog.Tables[1].TableName = "LOCATION";

                    if (!oDsLog.Tables["LOG"].Columns.Contains("IMAGE_LOCATION"))
                    {
                        // The column is added only when the query did not return it, so a repeat
                        // load does not throw on a duplicate name.
                        oDsLog.Tables["LOG"].Columns.Add("IMAGE_LOCATION", typeof(string));
                    }

                    int iSignatureFileID = -1;
                    string sSignPath = string.Empty;
                    // Caches each downloaded signature image by file id. For rows with signature
                    // ids 5, 5 and 7, only two files are copied, and the second row for 5 reuses
                    // the first path.
                    Dictionary<int, string> oDictSignFilePath = new Dictionary<int, string>();
                    foreach (DataRow oDrLOg in oDsLog.Tables["LOG"].Rows)
                    {
                        // Rows whose SIGNATURE_FILE_ID does not parse are left without an image
                        // location.
                        if (int.TryParse(oDrLOg["SIGNATURE_FILE_ID"].ToString(), out iSignatureFileID))
                        {
                            if (oDictSignFilePath.ContainsKey(iSignatureFileID))
                            {
                                foreach (KeyValuePair<int, string> pair in oDictSignFilePath)
                                {
                                    if (pair.Key == iSignatureFileID)
                                    {
                                        oDrLOg["IMAGE_LOCATION"] = pair.Value.ToString();
                                        break;
                                    }
                                }
                                continue;
                            }
                            // Signature images are saved with a .bmp extension whatever their
                            // stored type. A failed copy is not cached, so a later row with the
                            // same id tries again.
                            if (CopyFileToLocal(iSignatureFileID, ".bmp", ref sSignPath) > 0)
                            {
                                oDrLOg["IMAGE_LOCATION"] = sSignPath;
                                if(!oDictSignFilePath.ContainsKey(iSignatureFileID))
                                    oDictSignFilePath.Add(iSignatureFileID, sSignPath);
                            }
                        }
                    }
                }

            }
            catch (Exception dbEx)
            {
            }
            return iRetVal;
        }

        /// <summary>
        /// Loads signature and location rows for several associated documents in one call, without
        /// renaming tables or downloading images. The signature query also returns each document's
        /// original file name.
        /// </summary>
        public int GetLogDetails(string[] sSpecterIDs, ref DataSet oDsLog)
        {
            string[] sSQL = new string[2];
            string sError = string.Empty;
            oDsLog = new DataSet();
            int iRetVal = -1;
            try
            {
                if (sSpecterIDs != null && sSpecterIDs.Length > 0)
                {
                    // Each id must be numeric, because int.Parse throws otherwise; the throw is
                    // logged and the method returns -1 without querying.
                    foreach (string sSpectorId in sSpecterIDs)
                        CheckSignatureObseleted(int.Parse(sSpectorId));

                    // For example, ids "3" and "8" become "3,8" inside both IN (...) clauses.
                    string sIntegerSpectorIDs= string.Join(",", sSpecterIDs);
                    sSQL[0] = "*,SELECT FI.ORIGINAL_F_NAME,* FROM PDF_SIGNATURE" +
                        " PS INNER JOIN DOC_INFO_ASSO DIA ON PS.SPECTOR_ID=DIA.DOC_ID_ASSO" +
                        " INNER JOIN FILE_INDEX FI ON FI.FILE_ID=DIA.FILE_ID WHERE PS.SPECTOR_ID IN (" + sIntegerSpectorIDs + ")";
                    sSQL[1] = "*,SELECT * FROM PDF_SIGNATURE_LOCATION WHERE SPECTOR_ID IN (" + sIntegerSpectorIDs + ")";

                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsLog, ref sError);

                }
            }
            catch (Exception dbEx)
            {
                try
                {
                    oTools.ErrorLog(dbEx.ToString(), dbEx.Message, "GetLogDetails", nameof(DocumentTools), "Utilities");
                }
                catch { }
            }
            return iRetVal;
        }

        /// <summary>
        /// Finds the login user's signature file and copies it to a temp file with the extension of
        /// its vault path. Fills iImageFIleid and sStampSavedPath only when the user has a
        /// signature row.
        /// </summary>
        private int GetSignatureFile(ref string sStampSavedPath, ref int iImageFIleid)
        {
            string[] sSQL = null;
            int iRetVal = -1;
            DataSet oDs = null;
            string sError = string.Empty;
            try
            {
                sSQL = new string[1];
                oDs = new DataSet();
                // The login name is sent as a Unicode literal with each apostrophe doubled, so a
                // name containing one does not end the quoted value early.
                sSQL[0] = "*,SELECT UM.SIGN_FILE_ID,FI.VAULT_PATH FROM USER_MSTR UM INNER JOIN FILE_INDEX FI ON UM.SIGN_FILE_ID=FI.FILE_ID WHERE UM.LOGIN_NAME= N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sError);

                if (iRetVal != -1 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    iImageFIleid = int.Parse(oDs.Tables[0].Rows[0]["SIGN_FILE_ID"].ToString());
                    string extention = Path.GetExtension(oDs.Tables[0].Rows[0]["VAULT_PATH"].ToString());
                    // A signature id of 0 or less skips the copy, and the caller then returns
                    // without opening the viewer.
                    if (iImageFIleid > 0)
                    {
                        iRetVal = CopyFileToLocal(iImageFIleid, extention, ref sStampSavedPath);
                    }
                }
                // A successful query with no row for the user shows an information message;
                // iImageFIleid then keeps the caller's value.
                if (iRetVal != -1 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_9331"),
                        oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception dbEx)
            {
            }
            return iRetVal;
        }

        /// <summary>
        /// Copies a stored file to a new random name in the user's temp folder and returns
        /// FileManager.Copy's code, or -1 when the id is not positive or an exception occurs.
        /// SavedPAth is set even when nothing is copied.
        /// </summary>
        private int CopyFileToLocal(int iFileID, string sExtention, ref string SavedPAth)
        {
            string sError = string.Empty;
            int iRetVal = -1;
            try
            {
                string sTempFileName = System.IO.Path.GetRandomFileName();
                // GetRandomFileName returns a name such as "abcdefgh.xyz"; removing the dot gives
                // "abcdefghxyz", and the caller's extension is appended to it.
                sTempFileName = sTempFileName.Replace(".", "");
                SavedPAth = System.IO.Path.Combine(System.IO.Path.GetTempPath(), sTempFileName + sExtention);

                // Any existing file at that path has its attributes reset first, so a read-only
                // file can still be deleted before the copy.
                if (System.IO.File.Exists(SavedPAth))
                {
                    File.SetAttributes(SavedPAth, FileAttributes.Normal);
                    File.Delete(SavedPAth);
                }

                if (iFileID > 0)
                {
                    FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                    iRetVal = oFileManager.Copy(iFileID, SavedPAth, ref sError);

                }
            }
            catch (Exception Ex)
            { }
            return iRetVal;
        }

        /// <summary>
        /// Target of the viewer's log delegate: the DataSet is stored by reference for
        /// UpdateStampMetadataLogToDB to read after the dialog closes.
        /// </summary>
        private void GetLogFromViewer(DataSet oDS)
        {
            try
            {
                oDsLogFromViewer = oDS;
            }
            catch (Exception Ex)
            {
            }
        }

        /// <summary>
        /// Gets the file id and original file name of the given specter
        /// </summary>
        private int GetSpectorProperties(int iSpectorId, ref int iFileId, ref string sOriginalFileName, ref string sErr)
        {
            // Returns 1 once the query succeeds, even when no row is found; the outputs then keep
            // the caller's values.
            string[] sRequest = new string[1];
            int iRetVal = -1;
            DataSet oDs = new DataSet();
            try
            {
                sRequest[0] = "*,select DIA.FILE_ID , FI.ORIGINAL_F_NAME" +
                    " from  DOC_INFO_ASSO DIA" +
                    " INNER JOIN FILE_INDEX FI" +
                    " ON FI.FILE_ID = DIA.FILE_ID" +
                    " where DIA.DOC_ID_ASSO = " + iSpectorId.ToString();

                iRetVal = oTools.GetData(oTools.Native, sRequest, ref oDs, ref sErr);
                // A failing data call is turned into an exception, so sErr ends up holding its
                // message and the data call's code is returned.
                if (iRetVal < 1)
                    throw new Exception(sErr);

                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    // A FILE_ID that does not parse gives 0, because TryParse writes 0 to its
                    // output on failure.
                    int.TryParse(oDs.Tables[0].Rows[0]["FILE_ID"].ToString().Trim(), out iFileId);
                    sOriginalFileName = oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                }
                iRetVal = 1;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Saves the stamps added, removed or moved in the viewer to the database
        /// </summary>
        private void UpdateStampMetadataLogToDB(int iSpecterid, int iFileId, string sFilePath)
        {
            // Turns the viewer's stamp log into a single SQL batch. LOG rows with STATUS 2 are new
            // stamps and are inserted as active (STATUS 1). STATUS 0 rows are stamps to
            // deactivate. STATUS 1 rows are existing stamps whose positions are updated. Any
            // exception, such as a missing LOG or LOCATION table or a non-numeric value, drops the
            // whole batch unsaved.
            List<string> oSqlList = new List<string>();
            List<int> oExistingStampIds = new List<int>();
            int iDocRevNo = 0;
            int iDocVersionNo = 0;
            string[] sResult = null;
            string sError = string.Empty;
            try
            {
                // New signature rows record the linked document's revision and version at the time
                // of stamping.
                GetLinkedDocRevAndVersion(iSpecterid, ref iDocRevNo, ref iDocVersionNo);
                List<int> oNewStampIds = new List<int>();

                //new stamps
                foreach (DataRow oDrNew in oDsLogFromViewer.Tables["LOG"].Select("STATUS=2"))
                {
                    // Quotes in the purpose, login name, date and remark are doubled before they
                    // go into the N'...' literals.
                    string sPurpose = oDrNew["PURPOSE"].ToString();
                    if (sPurpose.Contains("'"))
                        sPurpose = sPurpose.Replace("'", "''");
                    oNewStampIds.Add(int.Parse(oDrNew["STAMP_ID"].ToString()));
                    oSqlList.Add("INSERT INTO PDF_SIGNATURE(SPECTOR_ID,STAMP_ID,DOC_REV_NO,DOC_VERSION_NO,LOGIN_NAME,SIGNATURE_FILE_ID,PURPOSE,DATE,STATUS,REMARK,PAGE_NO,OPACITY) VALUES(" +
                        iSpecterid.ToString() + "," +
                        int.Parse(oDrNew["STAMP_ID"].ToString()).ToString() + "," +
                        iDocRevNo.ToString() + "," +
                        iDocVersionNo.ToString() + ",  N'" +
                        oDrNew["LOGIN_NAME"].ToString().Replace("'", "''") + "'," +
                        int.Parse(oDrNew["SIGNATURE_FILE_ID"].ToString()).ToString() + ", N'" +
                        sPurpose + "', N'" +
                        oDrNew["DATE"].ToString().Replace("'", "''") + "',1, N'" +
                        oDrNew["REMARK"].ToString().Replace("'", "''") + "'," +
                        int.Parse(oDrNew["PAGE_NO"].ToString()).ToString() + "," +
                        int.Parse(oDrNew["OPACITY"].ToString()).ToString() + ")");
                    // Set only when at least one new stamp exists, so removing or moving stamps
                    // alone leaves it as it was.
                    bIsStampingDone = true;
                }

                //removed stamps
                foreach (DataRow oDrRemoved in oDsLogFromViewer.Tables["LOG"].Select("STATUS=0"))
                {
                    oSqlList.Add("UPDATE PDF_SIGNATURE SET STATUS=0 WHERE SPECTOR_ID=" + iSpecterid.ToString() + "AND STAMP_ID=" + int.Parse(oDrRemoved["STAMP_ID"].ToString()).ToString());
                }

                //existing stamps
                foreach (DataRow oDrExisting in oDsLogFromViewer.Tables["LOG"].Select("STATUS=1"))
                {
                    oExistingStampIds.Add(int.Parse(oDrExisting["STAMP_ID"].ToString()));
                }

                // Location rows are matched by stamp id: new stamps get an insert, existing stamps
                // an update. Removed stamps, or rows whose stamp is in neither list, get no
                // location statement.
                foreach (DataRow oDrLocation in oDsLogFromViewer.Tables["LOCATION"].Rows)
                {
                    int iStampId = int.Parse(oDrLocation["STAMP_ID"].ToString());
                    if (oNewStampIds.Contains(iStampId))
                    {
                        oSqlList.Add("INSERT INTO PDF_SIGNATURE_LOCATION (SPECTOR_ID,STAMP_ID,TYPE,[LEFT],[TOP],WIDTH,HEIGHT,ROTATE_ANGLE,IS_ROTATED) VALUES(" +
                            iSpecterid.ToString() + "," +
                            iStampId.ToString() + "," +
                            int.Parse(oDrLocation["TYPE"].ToString()).ToString() + "," +
                            int.Parse(oDrLocation["LEFT"].ToString()).ToString() + "," +
                            int.Parse(oDrLocation["TOP"].ToString()).ToString() + "," +
                            int.Parse(oDrLocation["WIDTH"].ToString()).ToString() + "," +
                            int.Parse(oDrLocation["HEIGHT"].ToString()).ToString() + "," +
                            oTools.ConvertToInt(oDrLocation["ROTATE_ANGLE"].ToString()).ToString() + "," +
                            oTools.ConvertToInt(oDrLocation["IS_ROTATED"].ToString()).ToString() + ")");
                    }
                    if (oExistingStampIds.Contains(iStampId))
                    {
                        // The placeholders follow argument order: 0–3 are the position and size, 4
                        // the type, 5 the associated document id, 6 the stamp id, 7 the rotate
                        // angle and 8 the rotated flag.
                        oSqlList.Add(string.Format("UPDATE PDF_SIGNATURE_LOCATION SET [LEFT]={0},[TOP]={1},WIDTH={2}, HEIGHT={3},ROTATE_ANGLE={7},IS_ROTATED={8}  WHERE SPECTOR_ID={5} AND STAMP_ID={6} AND TYPE={4}",
                            int.Parse(oDrLocation["LEFT"].ToString()),
                            int.Parse(oDrLocation["TOP"].ToString()),
                            int.Parse(oDrLocation["WIDTH"].ToString()),
                            int.Parse(oDrLocation["HEIGHT"].ToString()),
                            int.Parse(oDrLocation["TYPE"].ToString()),
                            iSpecterid,
                            iStampId,
                            oTools.ConvertToInt(oDrLocation["ROTATE_ANGLE"].ToString()),
                            oTools.ConvertToInt(oDrLocation["IS_ROTATED"].ToString())));
                    }
                }

                sResult = new string[oSqlList.Count];
                // All inserts and updates go out in one ExecuteSQL call, with one result slot per
                // statement.
                oTools.ExecuteSQL(oTools.Native, oSqlList.ToArray(), ref sResult, ref sError);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Queue\DataSet Methods
       
        /// <summary>
        /// Gets the file id, file type and genealogy details of the given document
        /// </summary>
        /// <param name="iDocID"></param>
        public int GetFileType(int iDocID, ref int iFileId, ref string sFileType,ref string sGenoString,ref int iGenoKey)
        {
            #region INITIALISATION

            // Fills the outputs only when a row comes back. The inner join on GENEALOGY means a
            // document without a genealogy row returns none, and the outputs then keep the
            // caller's values.
            string[] sRequest = new string[1];
            string sError = string.Empty;
            int iRetVal = -1;
            DataSet oDs = new DataSet();
            StringBuilder sSQL = new StringBuilder();

            #endregion INITIALISATION
            try
            {
                sSQL.Append("*,SELECT ");
                sSQL.Append(" FI.FILE_ID, ");
                sSQL.Append(" FI.FILE_TYPE, ");
                sSQL.Append(" G.GENO_KEY, ");
                sSQL.Append(" G.GENEALOGY_STRING ");
                sSQL.Append(" FROM  ");
                sSQL.Append(" DOC_INFO DI ");
                sSQL.Append(" INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID  ");
                sSQL.Append(" INNER JOIN GENEALOGY G ON DI.GENO_KEY = G.GENO_KEY ");
                sSQL.Append(" WHERE IDOC_ID = " + iDocID.ToString() );

                sRequest[0] = sSQL.ToString();

                iRetVal = oTools.GetData(oTools.Native, sRequest, ref oDs, ref sError);
                // A successful query with no row returns the data call's own code rather than 1.
                if (iRetVal != -1 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    sFileType = oDs.Tables[0].Rows[0]["FILE_TYPE"].ToString();
                    sGenoString = oDs.Tables[0].Rows[0]["GENEALOGY_STRING"].ToString();
                    int.TryParse(oDs.Tables[0].Rows[0]["GENO_KEY"].ToString().Trim(),out iGenoKey);
                    int.TryParse(oDs.Tables[0].Rows[0]["FILE_ID"].ToString().Trim(),out iFileId);

                    iRetVal = 1;
                }

            }
            catch(Exception)
            {
                iRetVal = -1;
            }
            return iRetVal;
        }

        /// <summary>
        /// Setting The Queue from Transmittal creation
        /// </summary>
        /// <param name="iTransID"></param>
        public void SetQueueRequestForTransmittalDoc(int iTransID)
        {
            // Collects the document ids of a transmittal into a comma-separated list, e.g. "4,9",
            // and queues them for PDF conversion. Duplicate ids are passed on as they are.
            string[] sRequest = new string[1];
            string sError = string.Empty;
            int iRetVal = -1;
            DataSet oDs = new DataSet();
            try
            {
                // A transmittal with no documents, or a failed query, queues nothing and gives no
                // error.
                sRequest[0] = "*,SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID=" + iTransID.ToString();

                iRetVal = oTools.GetData(oTools.Native, sRequest, ref oDs, ref sError);
                if (iRetVal != -1 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    List<string> oStrDocIDs = new List<string>();
                    foreach (DataRow oDr in oDs.Tables[0].Rows)
                    {
                        oStrDocIDs.Add(oDr["IDOC_ID"].ToString());
                    }

                    CreatePDFQueueRequest(string.Join(",", oStrDocIDs.ToArray()));
                }

            }
            catch (Exception Ex)
            {

            }
        }

        /// <summary>
        /// Creates the PDF conversion queue for the documents linked to the given task
        /// </summary>
        /// <param name="iTaskId"></param>
        public void CreatePDFRequestForTaskLinkDocuments(int iTaskId, ref string sEr)
        {
            // Queues PDF conversion for the documents linked to a task. Only rows with LINK_TYPE 0
            // and OBJECT_TYPE 0 are taken, and each OBJECT_ID must be numeric: int.Parse throws
            // otherwise, and the catch fills sEr.
            string[] sRequest = new string[1];
            int iRetVal = -1;
            sEr = string.Empty;
            DataSet oDs = new DataSet();
            List<int> oDocIds = null;
            string sDocIdsForSql = string.Empty;
            try
            {
                sRequest[0] = "*,SELECT OBJECT_ID FROM ALRARO_OBJECTS WHERE TASK_ID=" + iTaskId.ToString() + " AND LINK_TYPE=0 AND OBJECT_TYPE=0";

                iRetVal = oTools.GetData(oTools.Native, sRequest, ref oDs, ref sEr);
                if (iRetVal != -1 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    oDocIds = new List<int>();
                    foreach (DataRow oDr in oDs.Tables[0].Rows)
                    {
                        oDocIds.Add(int.Parse(oDr["OBJECT_ID"].ToString()));

                    }
                    // For example, ids 21 and 34 give "21,34". A success line goes to the PDF log
                    // only after the queue request is made.
                    sDocIdsForSql = string.Join(",", oDocIds.ToArray());
                    if (sDocIdsForSql.Length > 0)
                    {
                        CreatePDFQueueRequest(sDocIdsForSql);
                        WritePDFLog("Call PDFConvertion For TaskLinkedDocuments. TaskID=" + iTaskId.ToString());

                    }
                }

            }
            catch (Exception Ex)
            {
                // The error is both returned to the caller through sEr and written to the PDF log
                // together with the task id.
                sEr = Ex.Message.ToString();
                WritePDFLog("Fail to Call PDFConvertion For TaskLinkedDocuments. TaskID=" + iTaskId.ToString() + "\r\n Error : " + Ex.Message.ToString());
            }
        }

        #endregion
    }
}

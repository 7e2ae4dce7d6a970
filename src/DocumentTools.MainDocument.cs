using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// This class encapsulates Nucleus document management subsystem.
    /// </summary>
    public partial class DocumentTools
    {
        #region "Public Methods"
        /// <summary>
        /// This method will be used to water mark AutoVue view based on the document status of the document
        /// </summary>
        /// <param name="viDocID">Document whose status the AutoView view is to be water marked by</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise and Error Message in rsErr</returns>
        public int Set_WaterMarkBasedOnDocumentStatus(int viDocID, ref string rsErr)
        {
            int iRetVal = -1;
            int iReturn = -1;
            int iDocState = 0;
            int iCtr = 0;
            string sWaterMarkText = "";
            string[] sSql = new string[4];
            string sCurrentDateTime = string.Empty;
            string sEndOfLife = string.Empty;
            System.DateTime oCurrentDateTime = new DateTime();
            System.DateTime oEndOfLife = new DateTime();
            DataSet ds = null;
            bool bEndOfLifeReached = false;
            try
            {
                // The query batch runs as one call and the rest of the method reads the results by
                // position: table 0 is the document row, 1 the watermark settings, 2 the
                // revision-history rows and 3 the linked part number and external revision.
                // Adding, removing or reordering statements shifts every Tables[n] index below.
                sSql[0] = "*, Select di.DOC_STATUS,di.INT_REV_NO, di.END_OF_LIFE,di.DOC_NO,om.ORDER_NO From DOC_INFO di left join order_master om on di.order_id = om.order_id Where IDOC_ID = " + viDocID.ToString();
                sSql[1] = "*, Select * from watermark_setting ";
                sSql[2] = "*, SELECT DISTINCT IDOC_ID FROM DOC_INFO_REV Where DOC_INFO_REV.IDOC_ID = " + viDocID.ToString() + " ";
                sSql[3] = "*, select PM.PART_NO, RSDM.EXTERNAL_REV_NO as REV_NO from  PART_DOCUMENTS PD " +
                " inner join PART_MASTER PM on pd.PART_ID = pm.PART_ID " +
                " inner join REV_SERIES_HDR_MST RSHM on RSHM.REV_SERIES_ID = PM.REV_SERIES_ID " +
                " inner join REV_SERIES_DTL_MSTR RSDM on RSDM.REV_SERIES_ID = RSHM.REV_SERIES_ID and RSDM.INTERNAL_REV_NO = PM.INT_REV_NO_INDEX " +
                " WHERE PD.LINK_TYPE = 0 AND PD.IDOC_ID = " + viDocID.ToString();
                iRetVal = oTools.GetData(oTools.Native, sSql, ref ds, ref rsErr);
                if (iRetVal == 1)
                {
                    if (ds.Tables.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5971"), (int)Shared.Enumerators.ErrCodeCrawler.DT10, true);
                        goto ExitControl;
                    }
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5971"), (int)Shared.Enumerators.ErrCodeCrawler.DT11, true);
                        goto ExitControl;
                    }
                    if (ds.Tables[0].Rows[0]["DOC_STATUS"].ToString() != String.Empty) int.TryParse(ds.Tables[0].Rows[0]["DOC_STATUS"].ToString(), out iDocState);
                    if (ds.Tables[0].Rows[0]["END_OF_LIFE"].ToString() != string.Empty)
                    {
                        sEndOfLife = ds.Tables[0].Rows[0]["END_OF_LIFE"].ToString();
                        try
                        {
                            oTools.GetDate(ref sCurrentDateTime, ref rsErr);
                            oCurrentDateTime = Convert.ToDateTime(sCurrentDateTime);
                            oEndOfLife = Convert.ToDateTime(sEndOfLife);
                        }
                        catch { }

                        // If either date fails to convert, the catch above leaves it at
                        // DateTime.MinValue. A missing current date therefore never marks the
                        // document as past end of life, while a bad end-of-life value compared
                        // with a good current date always does.
                        if (oEndOfLife.Date < oCurrentDateTime.Date)
                        {
                            bEndOfLifeReached = true;
                        }
                    }
                    // An end-of-life date strictly before today (date part only) forces the
                    // obsolete watermark whatever status is stored. For example, an end of life of
                    // yesterday on a released document is treated as obsolete.
                    if (bEndOfLifeReached || iDocState == (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE)
                    {
                        iDocState = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE;
                    }
                    // When no watermark settings rows exist, a fixed caption is chosen from the
                    // status. Otherwise the settings rows are filtered to the status, and the
                    // caption text stays empty, so the settings decide what is drawn.
                    if (ds.Tables[1].Rows.Count == 0)
                    {
                        switch (iDocState)
                        {
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_UNDER_WORK_IN_PROGRESS:
                                // Any row in the revision-history table for this document means it
                                // has been revised before, so a work-in-progress document is shown
                                // as under revision rather than as new work.
                                if (ds.Tables[2].Select(" IDOC_ID = " + viDocID.ToString().Trim()).Length > 0)
                                {
                                    sWaterMarkText = "UNDER REVISION";
                                }
                                else
                                {
                                    sWaterMarkText = "DOCUMENT WORK IN PROGRESS";
                                }
                                break;
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_ISSUED:
                                sWaterMarkText = "DOCUMENT ISSUED";
                                break;
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED:
                                sWaterMarkText = "DOCUMENT RELEASED";
                                break;
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE:
                                sWaterMarkText = "DOCUMENT OBSOLETE";
                                break;
                        }
                    }
                    else
                    {
                        // A status outside the four cases leaves every settings row in place, and
                        // a status outside them in the branch above leaves the caption empty.
                        switch (iDocState)
                        {
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_UNDER_WORK_IN_PROGRESS:
                                for (iCtr = 0; iCtr < ds.Tables[1].Rows.Count; iCtr++)
                                {
                                    if (Convert.ToInt32(ds.Tables[1].Rows[iCtr]["STATUS_TYPE_ID"]) != (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_UNDER_WORK_IN_PROGRESS)
                                    {
                                        // Delete followed by AcceptChanges removes the row
                                        // physically, so the rows after it shift down by one. The
                                        // index is stepped back so the next row is not skipped.
                                        // For example, deleting row 2 of 5 moves the old row 3
                                        // into slot 2, which is checked next.
                                        ds.Tables[1].Rows[iCtr].Delete();
                                        ds.AcceptChanges();
                                        iCtr--;
                                    }
                                }
                                break;
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_ISSUED:
                                for (iCtr = 0; iCtr < ds.Tables[1].Rows.Count; iCtr++)
                                {
                                    if (Convert.ToInt32(ds.Tables[1].Rows[iCtr]["STATUS_TYPE_ID"]) != (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_ISSUED)
                                    {
                                        ds.Tables[1].Rows[iCtr].Delete();
                                        ds.AcceptChanges();
                                        iCtr--;
                                    }
                                }
                                break;
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED:
                                for (iCtr = 0; iCtr < ds.Tables[1].Rows.Count; iCtr++)
                                {
                                    if (Convert.ToInt32(ds.Tables[1].Rows[iCtr]["STATUS_TYPE_ID"]) != (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED)
                                    {
                                        ds.Tables[1].Rows[iCtr].Delete();
                                        ds.AcceptChanges();
                                        iCtr--;
                                    }
                                }
                                break;
                            case (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE:
                                for (iCtr = 0; iCtr < ds.Tables[1].Rows.Count; iCtr++)
                                {
                                    if (Convert.ToInt32(ds.Tables[1].Rows[iCtr]["STATUS_TYPE_ID"]) != (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE)
                                    {
                                        ds.Tables[1].Rows[iCtr].Delete();
                                        ds.AcceptChanges();
                                        iCtr--;
                                    }
                                }
                                break;
                        }
                    }
                    AutoVue.AutoVueTools oAutoVueTools = new AutoVue.AutoVueTools(ref oTools);
                    // If the set file link is succeeded we will have part no and part revision number or null string. So passing the part no and part revision number to autoVueTools
                    if (oDsSucessRows != null && oDsSucessRows.Tables.Count > 0 && oDsSucessRows.Tables[0].Rows.Count > 0)
                    {
                        oAutoVueTools.PartNo = oDsSucessRows.Tables[0].Rows[0]["PART_NO"].ToString();
                        oAutoVueTools.PartRevNo = oDsSucessRows.Tables[0].Rows[0]["PART_REV_NO"].ToString();
                    }
                    // However if the above has failed at least one of the property data would have been set. So using the data
                    else if (sPartNo != string.Empty || sPartRevNo != string.Empty)
                    {
                        oAutoVueTools.PartNo = sPartNo;
                        oAutoVueTools.PartRevNo = sPartRevNo;
                    }
                    iRetVal = oAutoVueTools.SetAutoViewWaterMark(sWaterMarkText, ds, ref rsErr);
                    // A failure from the viewer call, like an exception caught below, returns -1
                    // with its message.
                    if (iRetVal != 1) goto ExitControl;
                }
                else goto ExitControl;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto ExitControl;
            }
            iReturn = 1;
        ExitControl:
            sSql = null;
            return iReturn;
        }
        /// <summary>
        /// This method will be used to Add documents.
        /// </summary>
        /// <param name="riDocID">Returns the assigned document id</param>
        /// <param name="oLink">Source information of the document to be added</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <param name="rsQuery">Query for inserting record into DOC_INFO table</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int Add_MainDocument(ref int riDocID,  DocumentTools.LinkSourceData oLink, ref string rsErr, ref string rsQuery)
        {
            
            int iDocId = 0;
            int iRetVal = -1;
            int iReturn = -1;
            string sCadApplication = "";
            string sCadApplicationVersion = "";
            string sCurrentTime = "";
            string sRevNo = "R1";
            string sDocExt = "";
            string sFileName = "";
            string sExternalRevNo = String.Empty;
            string[] sSql = null;
            string[] sOutput = null;
            DataSet dsDocId = new DataSet();
            DataSet dsWaterMarkSetting = new DataSet();
            DataSet dsDocObj = new DataSet();
            sRevNo = "";
            sDocExt = ".TXT";

            iDocId = 0;

            try
            {
                // The id is reserved before anything is validated. A later failure, such as a
                // document number that is too long, therefore still uses up an id.
                iRetVal = Get_NextDocumentObjectID(ref iDocId, ref rsErr);
                if (iRetVal != 1) goto ExitControl;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto ExitControl;
            }
            sSql = null;
            sSql = new string[1];
            oTools.GenoKey = oLink.iDocGenoKey;
            sDocExt = Path.GetExtension(oLink.sFilePath);// Checks whether ‘.’. If found, it returns the remaining characters after the ‘.’ including it.
            sFileName = Path.GetFileName(oLink.sFilePath);//Returns the file name from full path
            iRetVal = oTools.GetDate(ref sCurrentTime, ref rsErr);
            if (iRetVal != 1)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_6009");
                goto ExitControl;
            }
            sCurrentTime = Convert.ToDateTime(sCurrentTime).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
            // Nothing below reads this value; the REV_NO_VALUE column takes the external revision
            // from oLink.
            sExternalRevNo = iDocId.ToString();//Assign the first auto genereated Doc Id to externalRevno in order to maintain uniqueness

            // Document numbers are limited to 99 characters. A longer one comes back as -1 with
            // M_17300.
            if (oLink.sDocNo.Length > 99)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_17300");
                goto ExitControl;
            }

            sSql = null;
            sOutput = null;
            sSql = new string[1];            
            sOutput = new string[1];
            // The column list and the values list are built in two parallel halves. The
            // RELEASED_BY and RELEASED_ON pair is added to both halves under the same status test,
            // so the two conditions must stay identical or the column and value counts will not
            // match.
            sSql[0] = "Insert into DOC_INFO (IDOC_ID, INT_REV_NO, DOC_NO,GENO_KEY, REV_NO_VALUE, DOC_DESCRIPTION,CLIENT_DOC_NO,VENDOR_DOC_NO,FILE_ID, SHEET_NO, SHEET_SIZE, NO_OF_SHEETS, DOC_STATUS,   ORDER_ID, SRV_ID,  REV_SERIES_ID,  CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON,REV_NO_INDEX ,FILE_COMPOSITION";           
                        
           if (oLink.iDocStatus.Equals((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED))
                sSql[0] += ", RELEASED_BY, RELEASED_ON";
            // Text values go through CompileSQL and are written as N'' Unicode literals. The sheet
            // size goes through FormatSheetSize, which either gives a numeric literal or the word
            // NULL, or throws on anything else. REV_NO_INDEX repeats the revision number.
            sSql[0] += ") Values(" + iDocId.ToString() + ", " + oLink.iRevisionNo.ToString() + ", N'" + oTools.CompileSQL(oLink.sDocNo) + "', " + oLink.iDocGenoKey.ToString() + ", N'" + oTools.CompileSQL(oLink.sExternalRevNo) + "', N'" + oTools.CompileSQL(oLink.sDocDesc) +
                       "', N'" + oTools.CompileSQL(oLink.sClientDocNo) + "',N'" + oTools.CompileSQL(oLink.sVendorDocNo) + "',"  + oLink.iFileId.ToString() + ", N'" + oTools.CompileSQL(oLink.sSheetNo) + "', " + FormatSheetSize(oLink.sSheetSize) + ", " +
                        oLink.iNoOfSheet.ToString() + ", " + oLink.iDocStatus.ToString() + "," + oLink.iOrderId.ToString() + ", " + oTools.ServerID.ToString() + ", " + oLink.iRevSeriesId.ToString() +
                       ",N'" + oTools.CompileSQL(oTools.LoginName) + "',  N'" + sCurrentTime + "', N'" + oTools.CompileSQL(oTools.LoginName) + "',  N'" + sCurrentTime + "'," + oLink.iRevisionNo.ToString()+","+oLink.iDocObjType.ToString();
            if (oLink.iDocStatus.Equals((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED))
                sSql[0] += ", N'" + oTools.CompileSQL(oLink.sReleasedBy ?? string.Empty) + "',  N'" + oTools.CompileSQL(oLink.sReleasedOn ?? string.Empty) + "'";
            sSql[0] += ")";

            rsQuery = sSql[0].ToString();
            riDocID = iDocId;
            // The returned id is set only at this point, so on any earlier failure riDocID keeps
            // the value the caller passed in.
            iReturn = (int)Shared.Enumerators.ReturnValues.success;

        ExitControl:

            return iReturn;
        }

        /// <summary>
        /// Kept for compatibility. Adds nothing and always returns 1.
        /// </summary>
        /// <param name="riDocID">Not used</param>
        /// <param name="viStatus">Status of the document</param>
        /// <param name="vsDocumentNo">Document number</param>
        /// <param name="vsDocumentDescription">Description of the document</param>
        /// <param name="vsClientDocNo">Client Document No</param>
        /// <param name="vsVendorDocNo">Vendor Document No</param>
        /// <param name="vsSheetNo">Sheet number</param>
        /// <param name="iNoOfSheets">Number of sheets</param>
        /// <param name="iGenoKey">Geno Key to associate</param>
        /// <param name="viOrderID">Order No to associate</param>
        /// <param name="viSheetSize">Size of the sheet</param>
        /// <param name="viRevNo">Revision number</param>
        /// <param name="vsPhysicalFilePath">Physical file path of the document</param>
        /// <param name="rsErr">Not used</param>
        /// <returns>Always returns 1</returns>
        public int Add_MainDocument(ref int riDocID, int viStatus, string vsDocumentNo, string vsDocumentDescription, 
            string vsClientDocNo, string vsVendorDocNo, string vsSheetNo, int iNoOfSheets, int iGenoKey,
            int viOrderID, string viSheetSize, int viRevNo, string sViExternalRevNo, string vsPhysicalFilePath,
            string ApprovedOrReleasedBy, string ApprovedOrReleasedOn, int iRevSeriesID, ref string rsErr)
        {
            return 1;
        }

        /// <summary>
        /// This method will be used to Add documents whose file is already stored.
        /// </summary>
        /// <param name="riDocID">Returns the assigned document id</param>
        /// <param name="viStatus">Status of the document to be added</param>
        /// <param name="vsDocumentNo">Document number</param>
        /// <param name="vsDocumentDescription">Description of the document</param>
        /// <param name="vsClientDocNo">Client Document No</param>
        /// <param name="vsVendorDocNo">Vendor Document No</param>
        /// <param name="vsSheetNo">Sheet number</param>
        /// <param name="iNoOfSheets">Number of sheets</param>
        /// <param name="iGenoKey">Geno Key to associate</param>
        /// <param name="viOrderID">Order No to associate</param>
        /// <param name="viSheetSize">Size of the sheet</param>
        /// <param name="viRevNo">Revision number</param>
        /// <param name="sViExternalRevNo">External revision number</param>
        /// <param name="FileID">FILE_ID of the stored file of the document</param>
        /// <param name="sFilePath">File path of the document to be added</param>
        /// <param name="ApprovedOrReleasedBy">Released by, used when the document is released</param>
        /// <param name="ApprovedOrReleasedOn">Released on, used when the document is released</param>
        /// <param name="iRevSeriesID">Revision series id</param>
        /// <param name="iDocObjType">File composition of the document</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int Add_MainDocument(ref int riDocID, int viStatus, string vsDocumentNo, string vsDocumentDescription,
            string vsClientDocNo, string vsVendorDocNo, string vsSheetNo, int iNoOfSheets, int iGenoKey,
            int viOrderID, string viSheetSize, int viRevNo, string sViExternalRevNo, int FileID, string sFilePath,
            string ApprovedOrReleasedBy, string ApprovedOrReleasedOn, int iRevSeriesID, int iDocObjType, ref string rsErr)
        {
            int iDocId = 0;
            int iRetVal = -1;
            int iReturn = -1;
            string sErr = "";
            string sCurrentTime = "";
            string sRevNo = "R1";
            string sDocExt = ".TXT";
            string sFileName = "";
            string sExternalRevNo = String.Empty;
            string[] sSql = null;
            string[] sOutput = null;
            sRevNo = "";

            try
            {
                iRetVal = Get_NextDocumentObjectID(ref iDocId, ref rsErr);
                if (iRetVal != 1) goto ExitControl;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto ExitControl;
            }
            oTools.GenoKey = iGenoKey;
            sDocExt = Path.GetExtension(sFilePath);
            sFileName = Path.GetFileName(sFilePath);
            // GetDate writes its error into the local sErr, so a failure here returns -1 with the
            // M_6009 message rather than the detail in rsErr.
            iRetVal = oTools.GetDate(ref sCurrentTime, ref sErr);
            if (iRetVal != 1)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_6009");
                goto ExitControl;
            }
            // The creation time is written in a fixed yyyy/MM/dd HH:mm en-US layout, so the text
            // stored is the same whatever the client's culture. For example, 2:05 pm becomes
            // 14:05.
            sCurrentTime = Convert.ToDateTime(sCurrentTime).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
            sRevNo = viRevNo.ToString();
            sExternalRevNo = iDocId.ToString();

            if (vsDocumentNo.Length > 99)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_17300");
                goto ExitControl;
            }

            sSql = new string[1];
            sOutput = new string[1];
            sSql[0] = "Insert into DOC_INFO (IDOC_ID, INT_REV_NO, DOC_NO,GENO_KEY, REV_NO_VALUE, DOC_DESCRIPTION,CLIENT_DOC_NO,VENDOR_DOC_NO,FILE_ID, SHEET_NO, SHEET_SIZE, NO_OF_SHEETS, DOC_STATUS,   ORDER_ID, SRV_ID,  REV_SERIES_ID,  CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON,REV_NO_INDEX ,FILE_COMPOSITION";

            if (viStatus.Equals((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED))
                sSql[0] += ", RELEASED_BY, RELEASED_ON";
            sSql[0] += ") Values(" + iDocId.ToString() + ", " + viRevNo.ToString() + ", N'" + oTools.CompileSQL(vsDocumentNo) + "', " + iGenoKey.ToString() + ", N'" + oTools.CompileSQL(sViExternalRevNo) + "', N'" + oTools.CompileSQL(vsDocumentDescription) +
                       "', N'" + oTools.CompileSQL(vsClientDocNo) + "',N'" + oTools.CompileSQL(vsVendorDocNo) + "'," + FileID.ToString() + ", N'" + oTools.CompileSQL(vsSheetNo) + "', " + FormatSheetSize(viSheetSize) + ", " +
                       iNoOfSheets.ToString() + ", " + viStatus.ToString() + ", " + viOrderID.ToString() + ", " + oTools.ServerID.ToString() + ", " + iRevSeriesID.ToString() +
                       ",N'" + oTools.CompileSQL(oTools.LoginName) + "',  N'" + sCurrentTime + "', N'" + oTools.CompileSQL(oTools.LoginName) + "',  N'" + sCurrentTime + "'," + viRevNo.ToString() + "," + iDocObjType.ToString();
            if (viStatus.Equals((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED))
                sSql[0] += ", N'" + oTools.CompileSQL(ApprovedOrReleasedBy ?? string.Empty) + "',  N'" + oTools.CompileSQL(ApprovedOrReleasedOn ?? string.Empty) + "'";
            sSql[0] += ")";

            try
            {
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSql, ref sOutput, ref rsErr);
                if (iRetVal != 1)
                {
                    // When ExecuteSQL does not return 1 but the first output slot holds 1, the
                    // insert is treated as successful and the method goes on. Any other output
                    // value ends the method with -1.
                    if (Convert.ToInt32(sOutput[0]) != 1)
                    {
                        goto ExitControl;
                    }
                }
                // Logging and the PDF request both write their errors into sErr and their results
                // are ignored, so a failure in either step still returns success once the row is
                // inserted.
                oTools.WriteLog(Shared.Enumerators.LogOperations.add, Shared.Enumerators.Objects.doc, iDocId, viRevNo, (int)Shared.Publish_Status.UNPUBLISHED, "Document Added", ref sErr);
                oTools.CreatePDFRequest(FileID, 1, ref sErr);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto ExitControl;
            }

            riDocID = iDocId;
            iReturn = (int)Shared.Enumerators.ReturnValues.success;

        ExitControl:

            return iReturn;
        }
        /// <summary>
        /// Adds a specter file to a document provided the specter file id.
        /// </summary>
        /// <param name="viDocID">Document Id to which the file is to be associated</param>
        /// <param name="viRevisionNo">Revision number of the document to which the file is to be associated</param>
        /// <param name="iFileID">FILE_ID of the specter file (this should be unique)</param>
        /// <param name="sFileName">Caption of the specter file</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int Add_Specter(int viDocID, int viRevisionNo,int iFileID,string sFileName, ref string rsErr)
        {
            DataSet oDSAssociated = null;

            try
            {
                oDSAssociated = new DataSet();
                if (Get_Associated(ref oDSAssociated, ref rsErr) != 1)
                    throw new Exception(rsErr);

                DataRow oDr = oDSAssociated.Tables[0].NewRow();
                oDr["ASSOCIATION_TYPE"] = (int)Shared.NucleusEnumerators.Link_ObjectType.FICHE;
                oDr["LINK_OBJECT_ID"] = viDocID;
                oDr["LINK_OBJECT_INT_REV_NO"] = viRevisionNo;
                oDr["LINK_OBJECT_TYPE"] = 0;
                // The description includes the login name and the local machine's long date. Its
                // format therefore follows the client culture, unlike the server date used for
                // DOC_INFO.
                oDr["DESCRIPTION"] = "Bulk imported by " + oTools.CompileSQL(oTools.LoginName) + " on " + DateTime.Now.ToLongDateString();
                // Version 0 and -1 for the run and routing ids mark the link as not tied to any
                // version or workflow run.
                oDr["LINK_OBJECT_VER_NO"] = 0;
                oDr["RUN_ID"] = -1;
                oDr["ROUTING_ID"] = -1;
                oDr["ROUTING_SUB_ID"] = -1;

                oDSAssociated.Tables[0].Rows.Add(oDr);
                // AcceptChanges marks the new row as unchanged before it is handed to
                // Add_Associated. Anything in Add_Associated that looks at row state will not see
                // it as added.
                oDSAssociated.AcceptChanges();

                if (Add_Associated(iFileID, sFileName, ref oDSAssociated, ref rsErr) < 1)
                    throw new Exception(rsErr);
             
                return (int)Shared.Enumerators.ReturnValues.success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }

            return (int)Shared.Enumerators.ReturnValues.fail;
        }
        /// <summary>
        /// Adds a specter file to a document given the physical location of the specter file
        /// </summary>
        /// <param name="viDocID">Document Id to which the file is to be associated</param>
        /// <param name="viRevisionNo">Revision number of the document to which the file is to be associated</param>
        /// <param name="sSpecterFilePath">Full path of the specter file</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int Add_Specter(int viDocID, int viRevisionNo, string sSpecterFilePath, ref string rsErr)
        {
            DataSet oDSAssociated = null;          

            try
            {
                oDSAssociated = new DataSet();
                if (Get_Associated(ref oDSAssociated, ref rsErr) != 1)
                    throw new Exception(rsErr);

                DataRow oDr = oDSAssociated.Tables[0].NewRow();
                oDr["ASSOCIATION_TYPE"] = (int)Shared.NucleusEnumerators.Link_ObjectType.FICHE;
                oDr["LINK_OBJECT_ID"] = viDocID;
                oDr["LINK_OBJECT_INT_REV_NO"] = viRevisionNo;
                oDr["LINK_OBJECT_TYPE"] = 0;
                oDr["DESCRIPTION"] = "Bulk imported by " + oTools.CompileSQL(oTools.LoginName) + " on " + DateTime.Now.ToLongDateString();
                oDr["LINK_OBJECT_VER_NO"] = 0;
                oDr["RUN_ID"] = -1;
                oDr["ROUTING_ID"] = -1;
                oDr["ROUTING_SUB_ID"] = -1;

                oDSAssociated.Tables[0].Rows.Add(oDr);
                oDSAssociated.AcceptChanges();

                if (Add_Associated(sSpecterFilePath, ref oDSAssociated, ref rsErr) < 1)
                    throw new Exception(rsErr);

                return (int)Shared.Enumerators.ReturnValues.success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }

            return (int)Shared.Enumerators.ReturnValues.fail;
        }
        /// <summary>
        /// This method will be used to copy files of the selected rows in the grid to the specified directory.
        /// </summary>
        /// <param name="vALDocIDs">Arraylist of the selected source row id's to copy</param>
        /// <param name="rsBulkCopyLocation">Target path to copy the files to</param>
        /// <param name="roDsCopyInfo">Contains copied files info</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int Copy_Bulk(ArrayList vALDocIDs, ref string rsBulkCopyLocation, ref DataSet roDsCopyInfo, ref string rsErr)
        {
            int iRetVal = -1;
            int iReturn = -1;
            int iCtr = 0;
            int COPY_SUCCESSFULL = 1;
            int COPY_FAILED = -1;
            int iFileId = 0;
            int iDocId = 0;
            string sOriginalFileName = "";
            string[] sSql = new string[1];
            string sTargetPath = "";

            if (vALDocIDs.Count == 0)
            {
                iReturn = 1;
            }
            else
            {
                //Set the directory where the copied file is to be saved.
                if (rsBulkCopyLocation.Equals("") || !Directory.Exists(rsBulkCopyLocation))
                {
                    //Open folder browser dialog
                    FolderBrowserDialog oFileBrowse = new FolderBrowserDialog();
                    oFileBrowse.ShowNewFolderButton = true;
                    oFileBrowse.Description = "Specify a location (folder) to copy out the files selected" ;
                    if (oFileBrowse.ShowDialog() == DialogResult.Cancel)
                    {
                        iReturn = 1;
                        goto ExitControl;
                    }
                    rsBulkCopyLocation = oFileBrowse.SelectedPath;
                    oFileBrowse.Dispose();
                }
                if (!rsBulkCopyLocation.Equals(""))
                {
                    // The target is always made to end in a backslash, because file names are
                    // added to it by simple string joining.
                    if (!rsBulkCopyLocation[rsBulkCopyLocation.Length - 1].ToString().Equals("\\"))
                    {
                        rsBulkCopyLocation = @rsBulkCopyLocation + "\\";
                    }
                }
                else
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5938"), (int)Shared.Enumerators.ErrCodeCrawler.DT12, true);
                    goto ExitControl;
                }
                
                sSql[0] = "*, Select IDOC_ID, DOC_NO, DOC_DESCRIPTION, DOC_INFO.FILE_ID, ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI "+
                          " ON FI.FILE_ID = DOC_INFO.FILE_ID "+
                          " Where IDOC_ID = " + (-999).ToString() + " ";
                foreach (object viDocID in vALDocIDs)
                {
                    int iListDocId;
                    if (int.TryParse(viDocID.ToString(), out iListDocId))
                        sSql[0] = sSql[0] + "OR IDOC_ID = " + iListDocId.ToString() + " ";
                }
                try
                {
                    iRetVal = oTools.GetData(oTools.Native, sSql, ref roDsCopyInfo, ref rsErr);
                    if (iRetVal != 1)
                    {
                        goto ExitControl;
                    }
                }
                catch (Exception ex)
                {
                    rsErr = ex.Message;
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                    }
                    catch
                    {
                    }
                    goto ExitControl;
                }
                if (roDsCopyInfo.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6101"), (int)Shared.Enumerators.ErrCodeCrawler.DT13, true);
                }
                else
                {
                    WSecurity.Tools oSecurityTools=null;
                    FileManager.FileManager oFileManager=null;
                    int iRows = 0;
                    // The two status columns are added as text columns. IS_COPIED holds "1" or
                    // "-1" as strings, not numbers.
                    roDsCopyInfo.Tables[0].Columns.Add("IS_COPIED");
                    roDsCopyInfo.Tables[0].Columns.Add("TARGET_PATH");
                    roDsCopyInfo.AcceptChanges();
                    oSecurityTools = new WSecurity.Tools(ref oTools);
                    oFileManager = new FileManager.FileManager(ref oTools);
                    iRows = roDsCopyInfo.Tables[0].Rows.Count;
                    for (iCtr = 0; iCtr < iRows; iCtr++)
                    {
                        iDocId = Convert.ToInt32(roDsCopyInfo.Tables[0].Rows[iCtr]["IDOC_ID"].ToString());
                        iFileId = Convert.ToInt32(roDsCopyInfo.Tables[0].Rows[iCtr]["FILE_ID"].ToString());
                        sOriginalFileName = roDsCopyInfo.Tables[0].Rows[iCtr]["ORIGINAL_F_NAME"].ToString();
                        // Security Tying Incorporated- Start
                        if (oCsecurity == null) oCsecurity = new WSecurity.CSecurity(ref oTools);
                        bSecurity = false;
                        bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, iDocId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.READ_ACCESS, ref rsErr);                        
                        if (!bSecurity) continue;
                        // Security Tying Incorporated - End

                        // Code added for publishing: Starts
                        int iFoundInt = -1;
                        bool bPublished = false;
                        int iExtRevNo = 0;

                        if (iFoundInt == -1)
                        {
                            // Revision 0 is passed only to read the current external revision
                            // through riLatestRevNo, and bPublished gets the latest flag. A
                            // revision 0 request fails only if the stored revision is negative,
                            // and in that case the whole bulk copy stops with an exception.
                            iRetVal = IsLatest(iDocId, 0, ref bPublished, ref iExtRevNo, ref rsErr);
                            iFoundInt = iExtRevNo;
                            if (iRetVal < 1)
                            {
                                // An exception thrown inside the loop is not caught in this
                                // method, so it stops the copy for every remaining row and reaches
                                // the caller.
                                throw new Exception(rsErr);
                            }
                        }
                        DataSet roinFoundExtDocumentsHavingProperty = new DataSet();
                        DataSet ds = new DataSet();
                        DataSet Currentds = new DataSet();
                        DataSet dsError = new DataSet();
                        DataTable oSourceLink = new DataTable();
                        DataSet roUnPublishedDocs = new DataSet();
                        iRetVal = Get_Published_ExternalLinks(iDocId, iFoundInt, -1, ref roinFoundExtDocumentsHavingProperty, ref ds, ref roUnPublishedDocs, ref rsErr);
                        if (iRetVal < 1)
                        {
                            throw new Exception(rsErr);
                        }
                        if (roinFoundExtDocumentsHavingProperty != null &&
                            roinFoundExtDocumentsHavingProperty.Tables != null &&
                            roinFoundExtDocumentsHavingProperty.Tables.Count > 0 &&
                            roinFoundExtDocumentsHavingProperty.Tables[0] != null &&
                            roinFoundExtDocumentsHavingProperty.Tables[0].Rows != null &&
                            roinFoundExtDocumentsHavingProperty.Tables[0].Rows.Count > 0)
                        {
                            //Security check
                            if (oCsecurity == null) oCsecurity = new WSecurity.CSecurity(ref oTools);
                            bSecurity = false;
                            DataSet dsnew = new DataSet();
                            dsnew = roinFoundExtDocumentsHavingProperty.Clone();
                            RemoveDuplicateRows(roinFoundExtDocumentsHavingProperty, ref dsnew);
                            // To support security check, replacing the IDOC_ID column with OBJECT_ID
                            if (dsnew.Tables[0].Columns.Contains("IDOC_ID"))
                            {
                                // The security check expects an OBJECT_ID column, so the column is
                                // renamed for the call and renamed back afterwards. The source
                                // link table below is copied from the original set, which keeps
                                // IDOC_ID.
                                dsnew.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                                dsnew.AcceptChanges();
                            }
                            bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, ref dsnew, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.READ_ACCESS);
                            // Reverting OBJECT_ID column to IDOC_ID
                            if (dsnew.Tables[0].Columns.Contains("OBJECT_ID"))
                            {
                                dsnew.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                dsnew.AcceptChanges();
                            }
                            iRetVal = 1;
                            if (!bSecurity)
                            {
                                iRetVal = -1;
                                if (dsnew != null && dsnew.Tables.Count > 0 && dsnew.Tables[0].Rows.Count > 0)
                                {
                                    // If any linked document fails the read check, the first row's
                                    // SEC_MESSAGE aborts the whole bulk copy. If the filtered set
                                    // comes back empty, the method carries on.
                                    throw new Exception(dsnew.Tables[0].Rows[0]["SEC_MESSAGE"].ToString());
                                }
                            }
                            if (oTools.DocumentPublishing == (int)Shared.SubscriptionModuleFlag.FLAG_IS_ON
                            && roUnPublishedDocs != null && roUnPublishedDocs.Tables != null
                            && roUnPublishedDocs.Tables.Count > 0 && roUnPublishedDocs.Tables[0].Rows.Count > 0)
                            {
                                ArrayList alList = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.DOCUMENT_PUBLISHING);
                                // A cached value of "NO", saved when the user ticks the option in
                                // the dialog, stops the unpublished-documents prompt from
                                // appearing again for the rest of the cached session.
                                if (alList.Count == 0 || alList[0].ToString() != "NO")
                                {
                                    frmMessageBoxDetails oMessage = new frmMessageBoxDetails(MessageBoxIcon.Question, ref  oTools);
                                    oMessage.ShowDialog();
                                    if (oMessage.DialogResult == "Details >>")
                                    {
                                        frmHelpGrid oform = new frmHelpGrid("The following documents are unpublished  ", roUnPublishedDocs, "IDOC_ID");
                                        oform.ShowDialog();
                                    }
                                    if (oMessage.isShowMessage)
                                    {
                                        WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.DOCUMENT_PUBLISHING);
                                    }
                                }
                            }
                            oSourceLink = null;
                            oSourceLink = roinFoundExtDocumentsHavingProperty.Tables[0].Copy();
                            iRetVal = SetTargetPathTocopy(ref oSourceLink, rsBulkCopyLocation, ref rsErr);
                            if (iRetVal < 1)
                            {
                                throw new Exception(rsErr);
                            }
                            // When the linked files fail to download, the main file is not copied
                            // and the row is marked as failed.
                            if (DownloadFile(oSourceLink, ref rsErr) < 1)
                            {
                                roDsCopyInfo.Tables[0].Rows[iCtr]["IS_COPIED"] = COPY_FAILED.ToString();
                                goto ExitTheLoop;
                            }

                        }
                        // Code added for publishing: Ends
                        sTargetPath = rsBulkCopyLocation + sOriginalFileName;
                        // ResolvePath is applied after joining the folder and the original file
                        // name, so the stored TARGET_PATH is the resolved path, not the raw join.
                        sTargetPath = ResolvePath(sTargetPath);
                        roDsCopyInfo.Tables[0].Rows[iCtr]["TARGET_PATH"] = sTargetPath;
                        
                        
                        try
                        {
                            iRetVal = oFileManager.Copy(iFileId, sTargetPath, ref rsErr);

                            if (iRetVal != 1)
                            {
                                roDsCopyInfo.Tables[0].Rows[iCtr]["IS_COPIED"] = COPY_FAILED.ToString();
                                goto ExitTheLoop;
                            }
                        }
                        catch
                        {
                            roDsCopyInfo.Tables[0].Rows[iCtr]["IS_COPIED"] = COPY_FAILED.ToString();
                            goto ExitTheLoop;
                        }
                        roDsCopyInfo.Tables[0].Rows[iCtr]["IS_COPIED"] = COPY_SUCCESSFULL.ToString();

                        ExitTheLoop:;
                    }
                    roDsCopyInfo.AcceptChanges();
                    iReturn = 1;
                }                
            }
        ExitControl:
            return iReturn;
        }
        /// <summary>
        /// Checks whether the document is the latest revision.
        /// </summary>
        /// <param name="viDocID">Document id to check.</param>
        /// <param name="viRevNo">Revision number to check.</param>
        /// <param name="rbIsLatest">Returns true if the specified revision is the latest, false otherwise.</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int IsLatest(int viDocID, int viRevNo, ref bool rbIsLatest, ref string rsErr)
        {
            int iRetVal = -1,iReturn=-1;
            int iCurRevNo = 0;
            string[] sSql = new string[1];
            DataSet ds = new DataSet();

            try
            {
                rbIsLatest = false;
                sSql[0] = "*, Select INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();

                iRetVal = oTools.GetData(oTools.Native, sSql, ref ds, ref rsErr);
                if (iRetVal != 1) goto ExitControl;

                if (ds == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), (int)Shared.Enumerators.ErrCodeCrawler.DT14, true);
                    goto ExitControl;
                }
                if (ds.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), (int)Shared.Enumerators.ErrCodeCrawler.DT15, true);
                    goto ExitControl;
                }
                if (ds.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), (int)Shared.Enumerators.ErrCodeCrawler.DT16, true);
                    goto ExitControl;
                }
                iCurRevNo = Convert.ToInt32(ds.Tables[0].Rows[0]["INT_REV_NO"].ToString());
                
                // A requested revision above the stored INT_REV_NO is an error. An equal one is
                // the latest, and a lower one is an earlier revision and is still a success.
                if (iCurRevNo < viRevNo)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6997"), (int)Shared.Enumerators.ErrCodeCrawler.DT17, true);
                    goto ExitControl;
                }
                else if (iCurRevNo == viRevNo)
                {
                    rbIsLatest = true;
                }
                else
                {
                    rbIsLatest = false;
                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto ExitControl;
            }

            iReturn = 1;
        ExitControl:
            return iReturn;
        }

        /// <summary>
        /// Method that returns the Nucleus Document Revision Number belonging to the given document. If the given 
        /// revision number is ABOVE the latest revision, this method will return a failure. We will return success 
        /// if the given rev is BELOW or EQUAL to the latest revision (as could exist with revision, brought 
        /// forward). We return the obtained revision as riLatestRevNo in such a case. bIsLatest indicates if 
        /// this is the latest revision for the document. 
        /// [Included in order to add a spectre to a Rev 0 included with a Brought Forward.]
        /// </summary>
        /// <param name="viDocID">Document id to check.</param>
        /// <param name="viRevNo">Revision number to check.</param>
        /// <param name="rbIsLatest">Returns true if the specified revision is the latest, false otherwise.</param>
        /// <param name="riLatestRevNo">Returns the Nucleus Document Revision Number whose Revision matches.</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int IsLatest(int viDocID, int viRevNo, ref bool rbIsLatest, ref int riLatestRevNo, ref string rsErr)
        {
            int iRetVal = -1, iReturn = -1;            
            string[] sSql = new string[1];
            DataSet ds = new DataSet();

            try
            {
                rbIsLatest = false;
                riLatestRevNo=0;
                
                sSql[0] = "*, Select INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();

                iRetVal = oTools.GetData(oTools.Native, sSql, ref ds, ref rsErr);
                if (iRetVal != 1) goto ExitControl;

                
                if (ds == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), (int)Shared.Enumerators.ErrCodeCrawler.DT18, true);
                    goto ExitControl;
                }
                if (ds.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), (int)Shared.Enumerators.ErrCodeCrawler.DT19, true);
                    goto ExitControl;
                }
                if (ds.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), (int)Shared.Enumerators.ErrCodeCrawler.DT20, true);
                    goto ExitControl;
                }
                // The stored revision is returned even when the method then fails because the
                // requested revision is higher, so callers should check the return value before
                // using it.
                riLatestRevNo = Convert.ToInt32(ds.Tables[0].Rows[0]["INT_REV_NO"].ToString());

                if (riLatestRevNo < viRevNo)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6997"), (int)Shared.Enumerators.ErrCodeCrawler.DT21, true);
                    goto ExitControl;
                }
                else if (riLatestRevNo == viRevNo)
                {
                    rbIsLatest = true;
                }
                else
                {
                    rbIsLatest = false;
                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto ExitControl;
            }

            iReturn = 1;
        ExitControl:
            return iReturn;
        }
        /// <summary>
        /// Return the value of Spectre File Disposition.
        /// </summary>
        /// <param name="iDocGenoKey">GENO_KEY of the document for which the Spectre File Disposition is to be derived</param>
        /// <param name="riSpecterFileDisposition">Outputs Spectre File Disposition</param>
        /// <param name="rsErr">Returns Error Message, if an operation is unsuccessful</param>
        /// <returns>Returns 1 if successful, -1 otherwise, and the Error Message will be available in rsErr</returns>
        public int Get_SpecterFileDisposition_Status(int iDocGenoKey,ref int riSpecterFileDisposition, ref string rsErr)
        {
            int iRetVal = -1, iReturn = -1;            
            string[] sSql = new string[1];
            DataSet ds = new DataSet();

            // Only the first DP_LEVEL_DOC row for this key is read. An empty result returns -1
            // with message M_5996.
            sSql[0] = "*, Select SPECTER_DISPOSITION From DP_LEVEL_DOC Where GENO_KEY = " + iDocGenoKey.ToString() + " ";
            try
            {
                // Execute sql query to obtain the Specter File Dispostion based on the document Genokey
                iRetVal = oTools.GetData(oTools.Native, sSql, ref ds, ref rsErr);
                if (iRetVal != 1)
                {
                    goto ExitControl;
                }
                if (ds.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5996"), (int)Shared.Enumerators.ErrCodeCrawler.DT22, true);
                    goto ExitControl;
                }
                riSpecterFileDisposition = Convert.ToInt32(ds.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString());
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                // An exception, for example a null SPECTER_DISPOSITION that does not convert,
                // returns -1 with riSpecterFileDisposition unchanged and the error in rsErr.
                goto ExitControl;
            }

            iReturn = 1;
        ExitControl:
            return iReturn;
        }
        #endregion

        /// <summary>
        /// Formats the sheet size as a numeric SQL literal.
        /// </summary>
        private static string FormatSheetSize(string vsSheetSize)
        {
            // Null and blank input, like the word NULL in any case, produce an SQL NULL.
            string sValue = (vsSheetSize ?? string.Empty).Trim();
            if (sValue.Length == 0 || sValue.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                return "NULL";
            decimal dValue;
            if (!decimal.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                throw new FormatException("Sheet size must be numeric.");
            // Invariant formatting keeps the decimal point as a dot for SQL. For example, "0.5"
            // gives 0.5 and "1e1" gives 10.
            return dValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Manages the external references of document revisions. It copies link rows to the next revision
 * and loads link and child-document data for a revision. It downloads linked files to their target
 * paths, first moving any existing file aside under a .WBR name, and resets reference paths inside
 * drawings by opening them hidden in their native application. Every instance method works through
 * the shared oTools field for queries, SQL batches, status messages and error logging.
 * GetListofXrefsToClearPath drives ClearXrefPath once per document, and DownloadFile calls
 * ChangeExtension_ExistingFile before each copy. SelectDistinct and its three static helpers form
 * a separate distinct-rows utility for DataTables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Globalization;
using Shared;
using WBizLogics;
using DevExpress.XtraTreeList;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraPrinting;

using Microsoft.VisualBasic;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid;
using System.Security.Cryptography;
using DevExpress.XtraTreeList.Nodes;
using System.Linq;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region GLOBALS
        private int iDocId;
        private int iRevNo;
        private int iOrderID;
        /// <summary>
        /// Shared helper that every instance method here uses for data access, SQL execution,
        /// status messages and error logging.
        /// </summary>
        private Tools oTools;
        private Timer timerForPDF;

        /// <summary>
        /// Write-only properties: each setter only stores its value in a backing field and has no
        /// getter.
        /// </summary>
        public int RevNo
        {
            set { iRevNo = value; }
        }
        public int DocID
        {
            set { iDocId = value; }
        }
        public int OrderId
        {
            set { iOrderID = value; }
        }
        public int FileID
        {
            set { iFileId = value; }
        }
        public bool CalledFromTransmittal
        {
            set { bCalledFromTransmital = value; }
        }

        public bool CalledForTransmittalReport
        {
            set { bCalledForTransReport = value; }
        }
        #endregion

        /// <summary>
        /// Asks oTools for the server date as text and re-formats it as "yyyy/MM/dd HH:mm" using
        /// the en-US culture, so the layout does not depend on local regional settings; parsing
        /// still uses the current culture through Convert.ToDateTime.
        /// </summary>
        private string GetServerDate()
        {
            string sDate = string.Empty;

            try
            {
                string sErr = string.Empty;
                // A GetDate result below 1 means failure, and the empty string is returned instead
                // of trying to parse.
                if (oTools.GetDate(ref sDate, ref sErr) < 1) return sDate = string.Empty;
                return Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            }
            catch
            {
                // A parse or call failure also yields an empty string, so callers cannot tell the
                // two failures apart.
                return sDate = string.Empty;
            }
        }

        #region External References

        /// <summary>
        /// Duplicates the link rows and link file locations of revision iRevNo as revision iRevNo +
        /// 1 of the same document; for example, rows of revision 3 are copied with INT_REV_NO 4
        /// while the X_ columns are kept unchanged.
        /// </summary>
        private void UpgradeExternalLinks(int iDocID, int iRevNo)
        {
            try
            {
                string[] sSQLS = new string[2];
                string[] saErrStmnts = new string[2];
                string sErr = string.Empty;

                // Both INSERT ... SELECT statements go to a single ExecuteSQL batch; exceptions
                // are swallowed, so the caller gets no failure signal from this method.
                sSQLS[0] = "INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID, X_INT_REV_NO) SELECT IDOC_ID, INT_REV_NO + 1, X_IDOC_ID, X_INT_REV_NO FROM DOC_INFO_LINKS WHERE IDOC_ID = " + iDocID.ToString() + " AND INT_REV_NO = " + iRevNo.ToString();
                sSQLS[1] = "INSERT INTO DOC_INFO_LINKS_LOCATIONS (IDOC_ID, INT_REV_NO, LINK_FILE_NAME, LINK_FILE_LOCATION) SELECT IDOC_ID, INT_REV_NO + 1, LINK_FILE_NAME, LINK_FILE_LOCATION FROM DOC_INFO_LINKS_LOCATIONS WHERE IDOC_ID = " + iDocID.ToString() + " AND INT_REV_NO = " + iRevNo.ToString();

                oTools.ExecuteSQL(oTools.Native, sSQLS, ref saErrStmnts, ref sErr);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the viewer watermark by setting both of its values to empty strings through a
        /// viewer tools object built on oTools; any error is ignored.
        /// </summary>
        private void ResetWaterMark()
        {
            try
            {
                string sErr = string.Empty;
                AutoVue.AutoVueTools oAutoVueTools = new AutoVue.AutoVueTools(ref oTools);
                oAutoVueTools.SetAutoViewWaterMark(string.Empty, string.Empty, ref sErr);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns SOURCE_LOCATION from the first row of the given table whose IDOC_ID matches the
        /// id as a quoted string; when no row matches, indexing [0] throws and the catch returns an
        /// empty string.
        /// </summary>
        private string GetSourceLocation(string iDOCiD, DataTable oDtLinkSource)
        {
            try
            {
                string sFilter = "IDOC_ID =  N'" + oTools.CompileSQL(iDOCiD) + "'";
                return oDtLinkSource.Select(sFilter)[0]["SOURCE_LOCATION"].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns LINK_FILE_LOCATION for the parent document and revision whose link file name
        /// matches sFileName, ignoring case because both sides are upper-cased; only the first
        /// matching row is used.
        /// </summary>
        private string GetXrefedLocation(string sFileName, int iParent_Doc_id, int iParent_Rev_no)
        {
            string[] sSQLS = new string[1];
            DataSet oDsXTempDetails = new DataSet();
            string sErr = string.Empty;
            string sXTempLocation = string.Empty;
            try
            {
                //for child doc 
                sSQLS[0] = "*,SELECT LINK_FILE_LOCATION FROM  DOC_INFO_LINKS_LOCATIONS WHERE IDOC_ID=" + iParent_Doc_id.ToString() + " AND INT_REV_NO=" + iParent_Rev_no.ToString() + "  AND UPPER(LINK_FILE_NAME)= N'" + oTools.CompileSQL(sFileName).ToUpper() + "'";

                // Only a GetData result of exactly 1 counts as success here, and an empty result
                // leaves the empty default in place.
                if (oTools.GetData(oTools.Native, sSQLS, ref oDsXTempDetails, ref sErr) == 1)
                {
                    if (oDsXTempDetails != null && oDsXTempDetails.Tables.Count > 0 && oDsXTempDetails.Tables[0].Rows.Count > 0)
                    {
                        sXTempLocation = oDsXTempDetails.Tables[0].Rows[0]["LINK_FILE_LOCATION"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the method then falls through to return the empty
                // default, so callers see failure as an empty location.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetXrefedLocation", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }
            return sXTempLocation;
        }

        /// <summary>
        /// Returns a new table with only the named columns and one row per distinct value
        /// combination. It sorts the source by all the fields and keeps a row whenever it differs
        /// from the last kept one, which works because equal rows are adjacent after sorting. For
        /// example, (A,1),(B,2),(A,1) sort to (A,1),(A,1),(B,2) and yield (A,1),(B,2).
        /// </summary>
        public static DataTable SelectDistinct(DataTable SourceTable, params string[] FieldNames)
        {
            if (FieldNames == null || FieldNames.Length == 0)
                throw new ArgumentNullException("FieldNames");

            // Starts as all nulls so that fieldValuesAreEqual treats the first sorted row as
            // different, and that row is always kept.
            object[] lastValues = new object[FieldNames.Length];
            DataTable newTable = new DataTable();

            foreach (string fieldName in FieldNames)
            {
                if (fieldName != null)
                {
                    newTable.Columns.Add(fieldName, SourceTable.Columns[fieldName].DataType);
                }
            }

            // An empty filter selects every row, and the joined names form the sort order; fields
            // DOC and REV become "DOC, REV".
            DataRow[] dataRowArray = SourceTable.Select("", string.Join(", ", FieldNames));
            foreach (DataRow row in dataRowArray)
            {
                if (!fieldValuesAreEqual(lastValues, row, FieldNames))
                {
                    newTable.Rows.Add(createRowClone(row, newTable.NewRow(), FieldNames));
                    setLastValues(lastValues, row, FieldNames);
                }
            }

            return newTable;
        }

        /// <summary>
        /// Returns true only when every named field equals the stored baseline under object.Equals;
        /// a null baseline entry counts as different, and the loop stops at the first mismatch.
        /// </summary>
        public static bool fieldValuesAreEqual(object[] lastValues, DataRow currentRow, string[] fieldNames)
        {
            bool sameAsPreviousRow = true;

            for (int i = 0; i < fieldNames.Length; i++)
            {
                if (lastValues[i] == null || !lastValues[i].Equals(currentRow[fieldNames[i]]))
                {
                    sameAsPreviousRow = false;
                    break;
                }
            }

            return sameAsPreviousRow;
        }

        /// <summary>
        /// Copies only the named fields into newRow and returns it without adding it to any table;
        /// the caller adds the row, and newRow must already have those columns.
        /// </summary>
        public static DataRow createRowClone(DataRow sourceRow, DataRow newRow, string[] fieldNames)
        {
            foreach (string field in fieldNames)
                newRow[field] = sourceRow[field];

            return newRow;
        }

        /// <summary>
        /// Stores the values of the row just kept as the baseline for the next comparison;
        /// SelectDistinct calls it only after adding a row.
        /// </summary>
        public static void setLastValues(object[] lastValues, DataRow sourceRow, string[] fieldNames)
        {
            for (int i = 0; i < fieldNames.Length; i++)
                lastValues[i] = sourceRow[fieldNames[i]];
        }

        /// <summary>
        /// When sPath exists, moves it aside by appending .WBR to the full file name, so a.dwg
        /// becomes a.dwg.WBR. Any older .WBR file is deleted first. A missing file means nothing
        /// happens and sErr stays unchanged. Failures set sErr and are logged instead of thrown, so
        /// callers test sErr's length.
        /// </summary>
        public void ChangeExtension_ExistingFile(string sPath, ref string sErr)
        {
            int iTempFileMove = 1;
            string sFileName = string.Empty;
            string sExtn = string.Empty;
            string sFileDir = string.Empty;
            try
            {
                sFileDir = Path.GetDirectoryName(sPath);
                sFileName = Path.GetFileName(sPath);

                if (File.Exists(sPath))
                {
                    // GetDirectoryName normally returns no trailing separator, but a root such as
                    // C:\ does, so one is added only when it is absent; a path with no directory
                    // part gives an empty string, and indexing it throws into the catch.
                    if (!sFileDir[(sFileDir.Length - 1)].ToString().Equals(@"\"))
                    {
                        sFileDir += @"\";
                    }

                    sExtn = ".WBR";

                    if (File.Exists(sFileDir + sFileName + sExtn))
                    {
                        // Attributes are reset to Normal first so that a read-only leftover .WBR
                        // file can still be deleted.
                        File.SetAttributes(sFileDir + sFileName + sExtn, FileAttributes.Normal);
                        File.Delete(sFileDir + sFileName + sExtn);
                    }

                    string sFromFile = sFileDir + sFileName + sExtn;

                    try
                    {
                        // If the move fails, the file is copied instead, which leaves the original
                        // in place under its own name.
                        File.Move(sPath, sFileDir + sFileName + sExtn);
                    }
                    catch
                    {
                        File.Copy(sPath, sFileDir + sFileName + sExtn);
                    }
                }
            }
            catch (Exception ex)
            {

                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resets the external-reference paths stored inside a drawing and returns 1 on success or
        /// -1 on failure. DWG and DGN files are opened hidden in their native application unless
        /// FETCH_MODE is 1. The listed part, assembly and drawing extensions return 1 untouched.
        /// Any other extension returns 1 only when DOC_LINK_TYPES allows linking for it. The
        /// finally block closes or quits only what this call opened.
        /// </summary>
        public int ClearXrefPath(string sMainFileName, int iDocId_ToClear)
        {
            string sExtn = Path.GetExtension(sMainFileName);
            AppLink.WrenchAutoCADLink oWrenchAutoCADLink = null;
            AppLink.WrenchMicrostationLink oWrenchMicrostationLink = null;
            string sRunError = string.Empty;
            int iPass = -1;
            string[] sSQLS = new string[1];
            string sErr1 = string.Empty;
            DataSet oDsFmtypes = new DataSet();

            string sOriginalFilename = string.Empty;
            string sRevisionSubString = string.Empty;

            // The extension tested below is the out value from GetOriginalFileName, which replaces
            // the Path.GetExtension result from the first line of the method.
            GetOriginalFileName(sMainFileName, out sOriginalFilename, out sExtn, out sRevisionSubString);

            bool bClose = false, bCreated = false;

            bool bAutoCADStarted = false;
            Int32 PenHostStatus = 0;

            try
            {
                if (sExtn.ToUpper() == ".DWG")
                {
                    // With a document id, the per-document FETCH_MODE is used; with 0 or less, the
                    // DWG default from DOC_LINK_TYPES is used instead.
                    if (iDocId_ToClear > 0) sSQLS[0] = "*, SELECT FETCH_MODE FROM DOC_INFO WHERE IDOC_ID= " + iDocId_ToClear.ToString();
                    else sSQLS[0] = "*, SELECT FETCH_MODE FROM DOC_LINK_TYPES WHERE EXTENSION = '.DWG' ";
                    iPass = oTools.GetData(oTools.Native, sSQLS, ref oDsFmtypes, ref sErr1);
                    if (oDsFmtypes != null && oDsFmtypes.Tables.Count > 0 && oDsFmtypes.Tables[0].Rows.Count > 0)
                    {
                        Int32.TryParse(oDsFmtypes.Tables[0].Rows[0]["FETCH_MODE"].ToString(), out PenHostStatus);
                        // FETCH_MODE 1 skips the reset and reports success; finally still runs,
                        // but bAutoCADStarted is false, so nothing is closed.
                        if (PenHostStatus == 1) return 1;
                    }

                    oWrenchAutoCADLink = new AppLink.WrenchAutoCADLink();
                    // StartAutoCAD sets bAutoCADStarted, and the finally block relies on it to
                    // decide whether to close anything.
                    if (oWrenchAutoCADLink.StartAutoCAD(AppLink.WrenchAutoCADLink.ShowMode.HIDE, ref bAutoCADStarted, ref sRunError) != AppLink.WrenchAutoCADLink.ReturnCodes.SUCCESS)
                    {
                        try
                        {
                            oTools.ErrorLog(sRunError, @"Failed initialize the native application. This operation requires the drawing to be opened in the native application.", "ClearXrefPath", "", "Utilities");
                        }
                        catch
                        {
                        }
                        throw new Exception(@"Failed initialize the native application. This operation requires the drawing to be opened in the native application.");
                    }

                    if (oWrenchAutoCADLink.OpenFile(sMainFileName, ref sRunError) != AppLink.WrenchAutoCADLink.ReturnCodes.SUCCESS)
                    {
                        throw new Exception("External reference paths are not reset since the native application could not be started. ");
                    }
                    // Set only after the file is open, so the finally block never tries to save
                    // and close a document that failed to open.
                    bClose = true;

                    // A failed reset returns -1 without throwing; the finally block still saves
                    // and closes the drawing.
                    if (oWrenchAutoCADLink.ResetPath(ref sRunError) != AppLink.WrenchAutoCADLink.ReturnCodes.SUCCESS) return -1;

                    return 1;
                }
                else if (sExtn.ToUpper() == ".DGN")
                {
                    // DGN always uses the DOC_LINK_TYPES default; there is no per-document
                    // FETCH_MODE lookup on this path.
                    sSQLS[0] = "*, SELECT FETCH_MODE FROM DOC_LINK_TYPES WHERE EXTENSION = '.DGN' ";
                    iPass = oTools.GetData(oTools.Native, sSQLS, ref oDsFmtypes, ref sErr1);
                    if (oDsFmtypes != null && oDsFmtypes.Tables.Count > 0 && oDsFmtypes.Tables[0].Rows.Count > 0)
                    {
                        Int32.TryParse(oDsFmtypes.Tables[0].Rows[0]["FETCH_MODE"].ToString(), out PenHostStatus);
                        if (PenHostStatus == 1) return 1;
                    }

                    oWrenchMicrostationLink = new AppLink.WrenchMicrostationLink();
                    // The method first attaches to a running instance; only when that fails does
                    // it start one, and it then sets bClose so that finally quits only an instance
                    // this call started.
                    if (oWrenchMicrostationLink.ConnectToMStation(AppLink.WrenchMicrostationLink.ShowMode.HIDE, ref sRunError) != AppLink.WrenchMicrostationLink.ReturnCodes.SUCCESS)
                    {
                        if (oWrenchMicrostationLink.StartMStation(AppLink.WrenchMicrostationLink.ShowMode.HIDE, ref sRunError) != AppLink.WrenchMicrostationLink.ReturnCodes.SUCCESS)
                        {
                            throw new Exception("Failed to run \u00A0Micro station. Error:" + sRunError);
                        }
                        bClose = true;
                    }
                    else
                    {
                        bCreated = true;
                    }

                    // A DGN whose file does not exist falls through to the extension checks below
                    // with iPass holding the GetData result.
                    if (File.Exists(sMainFileName))
                    {
                        if (oWrenchMicrostationLink.OpenFile(sMainFileName, ref sRunError) != AppLink.WrenchMicrostationLink.ReturnCodes.SUCCESS)
                        {
                            throw new Exception("Failed to open the drawing. Error:" + sRunError);
                        }
                        if (oWrenchMicrostationLink.ResetPath(ref sRunError) != AppLink.WrenchMicrostationLink.ReturnCodes.SUCCESS) return -1;
                        return 1;
                    }
                }

                // These extension families are not processed and count as success.
                if (sExtn.ToUpper() == ".PAR" || sExtn.ToUpper() == ".DFT" || sExtn.ToUpper() == ".ASM" || sExtn.ToUpper() == ".PSM" || sExtn.ToUpper() == ".PRT")
                {
                    return 1;
                }
                else if (sExtn.ToUpper() == ".SLDASM" || sExtn.ToUpper() == ".SLDPRT" || sExtn.ToUpper() == ".SLDDRW")
                {
                    return 1;
                }
                else if (sExtn.ToUpper() == ".IAM" || sExtn.ToUpper() == ".IPT" || sExtn.ToUpper() == ".IDW")
                {
                    return 1;
                }
                else
                {
                    try
                    {
                        int iIsLinkingAllowed = -1;
                        DataSet oDsExtn = new DataSet();
                        // The allow-linking check uses Path.GetExtension of the full name, not
                        // sExtn from GetOriginalFileName.
                        sSQLS[0] = @"*, SELECT COUNT(*) AS ICOUNT FROM DOC_LINK_TYPES WHERE ALLOW_LINKING = 1 AND EXTENSION =  N'" + Path.GetExtension(sMainFileName).ToUpper() + "'";

                        iIsLinkingAllowed = oTools.GetData(oTools.Native, sSQLS, ref oDsExtn, ref sRunError);

                        if (oDsExtn != null && oDsExtn.Tables.Count > 0 && oDsExtn.Tables[0].Rows.Count > 0)
                        {
                            // Only a count of exactly 1 succeeds; a count of 0 or of 2 or more
                            // falls out and returns the current iPass, which is -1 unless the DGN
                            // query set it.
                            if (Convert.ToInt32(oDsExtn.Tables[0].Rows[0]["ICOUNT"].ToString()) == 1)
                            {
                                iPass = 1;
                                return iPass;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            oTools.ErrorLog(ex.ToString(), ex.Message, " ", "DocumentTools", " Document");
                        }
                        catch
                        {
                        }
                        // Errors in the allow-linking check are logged and returned quietly,
                        // without the message box the outer catch shows.
                        return iPass;
                    }
                }
            }
            catch (Exception ex)
            {
                iPass = -1;
                // The user sees the exception text in a message box, and the method then returns
                // -1.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }

            finally
            {

                if (sExtn.ToUpper() == ".DWG")
                {
                    if (bAutoCADStarted)
                    {
                        if (bClose)
                        {
                            // Closing with SaveMode.YES writes the reset paths back to the file;
                            // return codes from close and quit are ignored.
                            if (oWrenchAutoCADLink.CloseDocument(AppLink.WrenchAutoCADLink.SaveMode.YES, ref sRunError) != AppLink.WrenchAutoCADLink.ReturnCodes.SUCCESS)
                            {
                            }

                            // bCreated is only ever set on the DGN path, so for DWG the
                            // application is quit whenever the document was closed.
                            if (!bCreated)
                            {
                                if (oWrenchAutoCADLink.QuitApplication(ref sRunError) != AppLink.WrenchAutoCADLink.ReturnCodes.SUCCESS)
                                {
                                }
                            }
                        }
                    }
                }
                else if (sExtn.ToUpper() == ".DGN")
                {
                    if (bClose)
                    {
                        // Quits only the instance this call started, which is when bClose is set;
                        // an instance it merely attached to is left running.
                        AppLink.WrenchMicrostationLink.ReturnCodes iReturn = oWrenchMicrostationLink.QuitApplication(ref sRunError);
                    }
                }
            }

            return iPass;

        }

        ///  <summary>
        ///     Clear External reference paths for the linked files
        ///  </summary>
        public int GetListofXrefsToClearPath(DataTable oDtLinkTable, ref string sErr)
        {
            // Only rows with a non-null X_IDOC_ID are processed. Each distinct IDOC_ID is cleared
            // once, using the TARGET_LOCATION of its first row. The first ClearXrefPath result
            // other than 1 returns -1 at once and leaves later documents untouched. No linked rows
            // means success (1).
            int iPass = -1;
            DataRow[] oDrArray = null;
            try
            {
                oDrArray = oDtLinkTable.Select("X_IDOC_ID IS NOT NULL");
                if (oDrArray.Length > 0)
                {
                    Int32 iDoc_id = 0;
                    List<int> docids = new List<int>();
                    foreach (DataRow dr in oDrArray)
                    {
                        // An unparsable IDOC_ID becomes 0, so all such rows share one entry, and
                        // ClearXrefPath then uses the DOC_LINK_TYPES default for DWG.
                        Int32.TryParse(dr["IDOC_ID"].ToString(), out iDoc_id);
                        // to reset each doc once
                        if (!docids.Contains(iDoc_id))
                        {
                            if (ClearXrefPath(dr["TARGET_LOCATION"].ToString(), iDoc_id) != 1)
                                return iPass;

                            docids.Add(iDoc_id);
                        }
                    }
                }
                iPass = 1;
            }
            catch (Exception ex)
            {

                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }
            return iPass;
        }

        /// <summary>
        /// Loads link data for a document revision. oDsLinkDetails gets four result tables: the
        /// document's INT_REV_NO, the link count, the link rows, and the user's
        /// COMMON_XREF_LOCATION. oDsLinkDocDetails gets the child documents from a genealogy call.
        /// iVerno -1 means no specific version. Success returns the last positive status (IsLatest
        /// or GetData), not always 1; failure returns -1 with ErrorOnFailure set.
        /// </summary>
        private int get_ExternalLinks(int iDocID, int iRevNo, int iVerno, ref DataSet oDsLinkDocDetails, ref DataSet oDsLinkDetails, ref string ErrorOnFailure)
        {
            int iReturn = -1;
            string[] sSQLS = null;

            oDsLinkDetails = new DataSet();
            try
            {
                if (iVerno != -1)
                {
                    sSQLS = new string[5];

                    bool bLatest = false;
                    int iAlternateRevNo = 0;
                    // IsLatest fills bLatest and iAlternateRevNo; a result below 1 aborts with its
                    // error text, and a revision of -1 that is not the latest is swapped for the
                    // alternate revision.
                    iReturn = IsLatest(iDocID, iRevNo, ref bLatest, ref iAlternateRevNo, ref ErrorOnFailure);
                    if (iReturn < 1)
                    {
                        throw (new Exception(ErrorOnFailure));
                    }
                    if (iRevNo != -1)
                        iRevNo = iRevNo;
                    else if (!bLatest)
                        iRevNo = iAlternateRevNo;

                    oTools.Msg("Retrieving external links");
                    // The wait cursor is set here and is not restored by this method.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    sSQLS[0] = "*, SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + iDocID.ToString();
                    sSQLS[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_LINKS WHERE IDOC_ID = " + iDocID.ToString() + " AND INT_REV_NO = " + iRevNo.ToString();
                    sSQLS[2] = "*, SELECT X_IDOC_ID, LINK_FILE_LOCATION FROM DOC_INFO_LINKS WHERE IDOC_ID = " + iDocID.ToString() + " AND INT_REV_NO = " + iRevNo.ToString();
                    sSQLS[3] = "*, SELECT COMMON_XREF_LOCATION FROM USER_MSTR WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                    if (oTools.GetData(oTools.Native, sSQLS, ref oDsLinkDetails, ref ErrorOnFailure) < 1) throw (new Exception(ErrorOnFailure));
                    // A GetData success that still returns no tables is treated as a failure with
                    // message M_17287.
                    if (oDsLinkDetails == null || oDsLinkDetails.Tables.Count == 0) throw (new Exception(WMsg.MsgManager.GetMessage("M_17287")));

                    int iInternalRevNo = Convert.ToInt32(oDsLinkDetails.Tables[0].Rows[0]["INT_REV_NO"].ToString());

                    if (iRevNo != -1)
                        iRevNo = iRevNo;
                    else if (!bLatest)
                        iRevNo = iAlternateRevNo;

                    // With no links for this revision, the method returns 1 before the children
                    // query, so oDsLinkDocDetails keeps whatever the caller passed in.
                    if (Convert.ToInt32(oDsLinkDetails.Tables[1].Rows[0]["ICOUNT"].ToString()) == 0)
                    {
                        oTools.Msg("Initialising...");
                        return 1;
                    }

                    sSQLS = null;
                    sSQLS = new string[1];
                    // Passes document, revision and version as arguments; for document 42,
                    // revision 3 and version 2 the call is "*, GENEALOGY_DOCS_VERSIONS 'CHILDREN',
                    // 42, 3, 2".
                    sSQLS[0] = "*, GENEALOGY_DOCS_VERSIONS 'CHILDREN', " + iDocID.ToString() + ", " + iRevNo.ToString() + ", " + iVerno.ToString();

                    if (oTools.GetData(oTools.Native, sSQLS, ref oDsLinkDocDetails, ref ErrorOnFailure) < 1) throw (new Exception(ErrorOnFailure));
                    // When no version-specific children exist, the revision-level GENEALOGY_DOCS
                    // result is used instead, and only a second empty result is an error
                    // (M_17295).
                    if (oDsLinkDocDetails == null || oDsLinkDocDetails.Tables.Count == 0 || oDsLinkDocDetails.Tables[0].Rows.Count == 0)
                    {
                        sSQLS[0] = "*, GENEALOGY_DOCS 'CHILDREN', " + iDocID.ToString() + ", " + iRevNo.ToString();

                        if (oTools.GetData(oTools.Native, sSQLS, ref oDsLinkDocDetails, ref ErrorOnFailure) < 1) throw (new Exception(ErrorOnFailure));
                        if (oDsLinkDocDetails == null || oDsLinkDocDetails.Tables.Count == 0 || oDsLinkDocDetails.Tables[0].Rows.Count == 0) throw (new Exception(WMsg.MsgManager.GetMessage("M_17295")));
                        // A notice is placed in ErrorOnFailure even though the method still
                        // succeeds, so a non-empty error string does not by itself mean failure
                        // here.
                        ErrorOnFailure = "The xrefs of the selected version is not available. You are about to view the file with the latest xrefs.";
                    }
                }
                else
                {
                    bool bLatest = false;
                    int iAlternateRevNo = 0;
                    iReturn = IsLatest(iDocID, iRevNo, ref bLatest, ref iAlternateRevNo, ref ErrorOnFailure);
                    if (iReturn < 1)
                    {
                        throw (new Exception(ErrorOnFailure));
                    }
                    if (iRevNo != -1)
                        iRevNo = iRevNo;
                    else if (!bLatest)
                        iRevNo = iAlternateRevNo;

                    sSQLS = new string[4];
                    sSQLS[0] = "*, SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + iDocID.ToString();
                    sSQLS[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_LINKS WHERE IDOC_ID = " + iDocID.ToString() + " AND INT_REV_NO = " + iRevNo.ToString();
                    sSQLS[2] = "*, SELECT X_IDOC_ID, LINK_FILE_LOCATION FROM DOC_INFO_LINKS WHERE IDOC_ID = " + iDocID.ToString() + " AND INT_REV_NO = " + iRevNo.ToString();
                    sSQLS[3] = "*, SELECT COMMON_XREF_LOCATION FROM USER_MSTR WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                    iReturn = oTools.GetData(oTools.Native, sSQLS, ref oDsLinkDetails, ref ErrorOnFailure);
                    if (iReturn < 1)
                    {
                        throw (new Exception(ErrorOnFailure));
                    }

                    if (oDsLinkDetails == null || oDsLinkDetails.Tables.Count == 0) throw (new Exception(WMsg.MsgManager.GetMessage("M_17287")));

                    int iInternalRevNo = Convert.ToInt32(oDsLinkDetails.Tables[0].Rows[0]["INT_REV_NO"].ToString());
                    // A revision that is still -1 takes the document's current INT_REV_NO for the
                    // GENEALOGY_DOCS call below.
                    if (iRevNo != -1)
                        iRevNo = iRevNo;
                    else
                        iRevNo = iInternalRevNo;

                    if (Convert.ToInt32(oDsLinkDetails.Tables[1].Rows[0]["ICOUNT"].ToString()) == 0)
                    {
                        oTools.Msg("Initialising...");
                        return 1;
                    }

                    sSQLS = null;
                    sSQLS = new string[1];
                    sSQLS[0] = "*, GENEALOGY_DOCS 'CHILDREN', " + iDocID.ToString() + ", " + iRevNo.ToString();

                    iReturn = oTools.GetData(oTools.Native, sSQLS, ref oDsLinkDocDetails, ref ErrorOnFailure);

                    if (iReturn < 1)
                    {
                        throw (new Exception(ErrorOnFailure));
                    }
                    if (oDsLinkDocDetails == null || oDsLinkDocDetails.Tables.Count == 0 || oDsLinkDocDetails.Tables[0].Rows.Count == 0) throw (new Exception(WMsg.MsgManager.GetMessage("M_17295")));
                }
            }
            catch (Exception ex)
            {
                ErrorOnFailure = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                iReturn = -1;
                return iReturn;
            }
            finally
            {
                sSQLS = null;
            }
            return iReturn;
        }

        /// <summary>
        /// For each link row, decides from three 0/1 flags whether to fetch the file into
        /// TARGET_LOCATION. A row is skipped when the target exists and may be overwritten but
        /// needs no overwrite, or when it exists and may not be overwritten; otherwise it is
        /// downloaded. The first failure stops the loop with -1, and files already copied stay in
        /// place. An empty table returns 1.
        /// </summary>
        public int DownloadFile(DataTable oDtLinkDetails, ref string rsErr)
        {
            string sLocation = string.Empty;
            bool bDownloadFile = false;
            bool bTargetFileExists = false;
            bool bCanOverWrite = false;
            bool bNeedsOverWrite = false;
            string sMsg = string.Empty;
            int iPass = -1;
            try
            {
                FileManager.FileManager oFMgr = new FileManager.FileManager(ref oTools);
                // A second instance built on the same oTools provides ChangeExtension_ExistingFile
                // for the existing target files.
                DocumentTools oDocTools = new DocumentTools(ref oTools);

                foreach (DataRow dr in oDtLinkDetails.Rows)
                {
                    bDownloadFile = true;
                    bTargetFileExists = (Convert.ToInt32(dr["TARGET_FILE_EXISTS"].ToString()) == 1) ? true : false;
                    bCanOverWrite = (Convert.ToInt32(dr["CAN_OVER_WRITE"].ToString()) == 1) ? true : false;
                    bNeedsOverWrite = (Convert.ToInt32(dr["NEEDS_OVER_WRITE"].ToString()) == 1) ? true : false;

                    // For example, exists=1, can=1, needs=1 downloads; exists=1, can=0 skips;
                    // exists=0 always downloads.
                    if ((bTargetFileExists && bCanOverWrite) && !bNeedsOverWrite)
                        bDownloadFile = false;
                    else if (bTargetFileExists && !bCanOverWrite)
                        bDownloadFile = false;
                    else
                        bCanOverWrite = true;


                    if (bDownloadFile)
                    {
                        int iFileId = Convert.ToInt32(dr["FILE_ID"].ToString());
                        sLocation = dr["TARGET_LOCATION"].ToString();
                        oTools.Msg("Retrieving external links: '" + Path.GetFileName(sLocation) + "'");
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        // The existing target is first moved aside to .WBR, and a non-empty sMsg
                        // from that step aborts the row before any copy is made.
                        oDocTools.ChangeExtension_ExistingFile(sLocation, ref sMsg);
                        if (sMsg.Length > 0) throw (new Exception(sMsg));
                        // FileManager.Copy fetches the stored file by FILE_ID into the target
                        // path; a result below 1 aborts with its message.
                        if (oFMgr.Copy(iFileId, sLocation, ref sMsg, 0) < 1) throw (new Exception(sMsg));
                    }
                }
                iPass = 1;
            }
            catch (Exception ex)
            {
                // An empty exception message leaves rsErr unchanged, though the error is still
                // logged.
                if (ex.Message != "")
                    rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }
            return iPass;
        }
        #endregion
    }
}

/*
 * Decides, for each linked-file row of a document, where a copy should be written and whether an
 * existing local file should be overwritten, then passes the annotated table to a
 * reference-handling dialog or, on the download path, straight to CheckOut_Download. Both copy
 * methods follow the same steps. They normalize the chosen folder and turn a revision of -1 into
 * the latest one. They classify each row by whether the target file or its folder exists and
 * whether the row's checkout path matches. They record whether the target can be written and drop
 * duplicate IDOC_ID rows before the hand-off. The download method also reads user and system
 * checkout settings, can reset cross-reference paths to the chosen folder, and uses the link-type
 * flag query to skip the dialog when neither flag is set. The target columns written by name here
 * must already exist on the table, because a DataRow indexer throws for an unknown column.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.Globalization;
using Shared;
namespace Utilities
{
    public partial class DocumentTools
    {
        //Method to copy the externally linked file using thumbnail window
        public int CopyExternalLinkes(int iDocID, int iResionNo, ref DataTable oDtLinkTable, ref DataSet oDsLinkDetails, ref string TargetDirectorys, bool bForCheckOut, ref string rsErr)
        {

            // Returns the dialog's iReturn, or -1 when any step throws, with rsErr holding the
            // exception message. The table is passed by ref because it is replaced by the dialog's
            // table after the dialog closes.
            int functionReturnValue = -1;
            string rsMsg = string.Empty;
            string rsSelectedPath = string.Empty;

            bool bFileExists = false;
            string sFilesPath = string.Empty;
            string sFilePath = string.Empty;
            string sNewFilePath = string.Empty;
            string sFileName1 = string.Empty;
            string sLastModifiedDate = string.Empty;
            string rFileLastModifiedDate = string.Empty;
            string sCheckOutPath = string.Empty;
            // Reason used when the target is the very file the row records as checked out, so that
            // file is never marked for overwrite.
            string sOverwriteMsg = "File is being edited. Do not overwrite.";


            // Failure reason written when CanWrite refuses the target for any cause other than the
            // file being absent.
            string sReadOnly = "Can not overwrite the target file because it is 'ReadOnly' (This may be opened in an external editor)";
            int iIDOC_ID = -1;
            int iINT_REV_NO = -1;
            DataRow[] rows = null;
            try
            {
                // GetDirectoryName drops the last path segment, so TargetDirectorys is treated as
                // a file path: C:\Out\x.dwg gives C:\Out, and C:\Out gives C:\, so a folder is
                // used as itself only when it ends with a backslash. For a root such as C:\ the
                // result is null, and the root itself is used instead.
                rsSelectedPath = System.IO.Path.GetDirectoryName(TargetDirectorys);
                
                if (rsSelectedPath == null)
                {
                    rsSelectedPath = System.IO.Path.GetPathRoot(TargetDirectorys);
                }
                
                // Ensures a trailing backslash so that file names can be appended directly. For a
                // bare file name the folder part is empty, the index becomes -1, and the catch
                // ends the method with -1.
                if (!rsSelectedPath[rsSelectedPath.Length - 1].ToString().Equals(@"\"))
                {
                    rsSelectedPath = rsSelectedPath + @"\";
                }

                // A revision of -1 means "latest". IsLatest is called with internal revision 0 and
                // returns the latest revision number through its ref argument. A result below 1
                // aborts with the message it left in rsErr.
                if (iResionNo == -1)
                {
                    bool bIsLatest = false;
                    int iLatestRevNo = 0;
                    int iInternalRevNo = 0;

                    if (IsLatest(iDocID, iInternalRevNo, ref bIsLatest, ref iLatestRevNo, ref rsErr) < 1)
                        throw new Exception(rsErr);
                    else
                        iResionNo = iLatestRevNo;
                }

                sFilesPath = string.Empty;
                sFilePath = string.Empty;
                sNewFilePath = string.Empty;
                sFileName1 = string.Empty;
                sLastModifiedDate = string.Empty;
                rFileLastModifiedDate = string.Empty;
                sCheckOutPath = string.Empty;
                foreach (DataRow dr in oDtLinkTable.Rows)
                {
                    // The candidate target is the selected folder plus the row's original file
                    // name, e.g. C:\Out\ + part.prt gives C:\Out\part.prt.
                    sFilePath = rsSelectedPath + dr["ORIGINAL_F_NAME"];

                    if (sFilePath.Length == 0)
                    {
                        try
                        {
                            if (dr["IDOC_ID"].ToString().Length > 0 && dr["REVISION_NO"].ToString().Length > 0)
                            {
                                rows = oDtLinkTable.Select("X_IDOC_ID=" + Convert.ToInt32(dr["IDOC_ID"].ToString()) + " AND X_REVISION_NO= " + Convert.ToInt32(dr["REVISION_NO"].ToString()));

                                if (rows.Length != 0)
                                {
                                    iIDOC_ID = -1;
                                    iINT_REV_NO = -1;

                                    if (rows[0]["IDOC_ID"].ToString().Length > 0)
                                    {
                                        iIDOC_ID = Convert.ToInt32(rows[0]["IDOC_ID"].ToString());
                                    }

                                    if (rows[0]["REVISION_NO"].ToString().Length > 0)
                                    {
                                        iINT_REV_NO = Convert.ToInt32(rows[0]["REVISION_NO"].ToString());
                                    }

                                    sFilePath = GetXrefedLocation(dr["ORIGINAL_F_NAME"].ToString(), iIDOC_ID, iINT_REV_NO);
                                }
                            }
                        }
                        catch (Exception errHandle)
                        {
                            try
                            {
                                oTools.ErrorLog(errHandle.ToString(), errHandle.Message, "CopyExternalLinkes", "DocumentTools", "Utilities");
                            }
                            catch { }
                        }
                    }
                    if (sFilePath.ToUpper() == dr["ORIGINAL_F_NAME"].ToString().ToUpper())
                    {
                        sFilePath = rsSelectedPath + dr["ORIGINAL_F_NAME"]; //Append the download directory
                    }
                    // sFilesPath is the folder of the candidate file. The branches below use it to
                    // tell a folder that exists without the file from a folder that is missing.
                    if (sFilePath != "")
                        sFilesPath = Path.GetDirectoryName(sFilePath.Trim());
                    // COUT_PATH and FILE_LAST_MODIFIED_ON are optional columns. When one is
                    // absent, the row is treated as not checked out or as having no stored
                    // modification time.
                    if (oDtLinkTable.Columns.Contains("COUT_PATH"))
                        sCheckOutPath = dr["COUT_PATH"].ToString().Trim();
                    else
                        sCheckOutPath = string.Empty;

                    if (oDtLinkTable.Columns.Contains("FILE_LAST_MODIFIED_ON"))
                        rFileLastModifiedDate = dr["FILE_LAST_MODIFIED_ON"].ToString();
                    else
                        rFileLastModifiedDate = string.Empty;

                    // The target file exists. Unless the row's checkout path is this same file,
                    // the local write time is compared with the stored time to decide on
                    // overwriting. TARGET_FILE_EXISTS is set to 1 only on this branch; the other
                    // branches leave the value the row already had.
                    if (File.Exists(sFilePath))
                    {
                        if (sCheckOutPath != "")
                        {
                            // Paths are compared trimmed and upper-cased, so C:\Out\A.DWG and
                            // c:\out\a.dwg count as the same file. That file keeps its content and
                            // gets the "being edited" reason.
                            if (sFilePath.ToString().Trim().ToUpper().Equals(sCheckOutPath.ToString().Trim().ToUpper()))
                            {
                                dr["NEEDS_OVER_WRITE"] = 0;
                                dr["TARGET_LOCATION"] = sFilePath;
                                dr["OVER_WRITE_REASON"] = sOverwriteMsg;
                                bFileExists = true;
                            }
                            else
                            {
                                // Before comparing, the local write time is cut to whole minutes
                                // through the fixed "yyyy/MM/dd HH:mm" pattern. Example: a local
                                // write at 10:15:42 becomes 10:15:00. A stored time of 10:15:30 is
                                // not earlier than that, so the row is marked for overwrite.
                                sLastModifiedDate = File.GetLastWriteTime(sFilePath).ToString();
                                if (sLastModifiedDate != "")
                                    sLastModifiedDate = Convert.ToDateTime(sLastModifiedDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));

                                // The local file is kept only when the stored time is strictly
                                // earlier than the local minute. An empty stored time skips the
                                // comparison and falls to the overwrite branch, so rows without
                                // FILE_LAST_MODIFIED_ON get NEEDS_OVER_WRITE = 1 here.
                                if (rFileLastModifiedDate != "" && Convert.ToDateTime(rFileLastModifiedDate) < Convert.ToDateTime(sLastModifiedDate))
                                {
                                    dr["OVER_WRITE_REASON"] = "File exists in the target path is newer than the file in wrench.";
                                    dr["NEEDS_OVER_WRITE"] = 0;
                                }
                                else
                                {
                                    dr["OVER_WRITE_REASON"] = "Overwrite local file with latest version.";
                                    dr["NEEDS_OVER_WRITE"] = 1;
                                }

                                dr["TARGET_LOCATION"] = sFilePath;
                                bFileExists = true;
                            }
                        }
                        else
                        {//file not being edited
                            // When no checkout path is recorded, the same minute-level timestamp
                            // rule decides between keeping the local file and overwriting it.
                            sLastModifiedDate = File.GetLastWriteTime(sFilePath).ToString();
                            if (sLastModifiedDate != "")
                                sLastModifiedDate = Convert.ToDateTime(sLastModifiedDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));

                            if (rFileLastModifiedDate != "" && Convert.ToDateTime(rFileLastModifiedDate) < Convert.ToDateTime(sLastModifiedDate))
                            {
                                dr["OVER_WRITE_REASON"] = "File exists in the target path is newer than the file in wrench.";
                                dr["NEEDS_OVER_WRITE"] = 0;
                            }
                            else
                            {
                                dr["OVER_WRITE_REASON"] = "Overwrite local file with latest version.";
                                dr["NEEDS_OVER_WRITE"] = 1;
                            }

                            dr["TARGET_LOCATION"] = sFilePath;
                            bFileExists = true;
                        }
                        dr["TARGET_FILE_EXISTS"] = 1;
                    }
                    else if (System.IO.Directory.Exists(sFilesPath))
                    {
                        dr["NEEDS_OVER_WRITE"] = 0;
                        dr["TARGET_LOCATION"] = sFilePath;
                        dr["OVER_WRITE_REASON"] = "Download latest version to original location.";
                        bFileExists = true;
                    }
                    else if (!System.IO.Directory.Exists(sFilesPath))
                    {
                        sNewFilePath = rsSelectedPath + dr["ORIGINAL_F_NAME"];
                        if (sCheckOutPath != "")
                        {
                            if (sCheckOutPath.ToString().Trim().ToUpper().Equals(sNewFilePath.ToString().Trim().ToUpper()))
                            {
                                if (System.IO.File.Exists(sNewFilePath))
                                {
                                    dr["NEEDS_OVER_WRITE"] = 0;
                                    dr["TARGET_LOCATION"] = sNewFilePath;
                                    dr["OVER_WRITE_REASON"] = sOverwriteMsg;
                                    bFileExists = true;
                                }
                                else
                                {
                                    dr["NEEDS_OVER_WRITE"] = 0;
                                    dr["TARGET_LOCATION"] = sNewFilePath;
                                    dr["OVER_WRITE_REASON"] = "Download latest version to local folder (Not original location).";
                                    bFileExists = true;
                                }
                            }
                            else
                            {
                                dr["NEEDS_OVER_WRITE"] = 0;
                                dr["TARGET_LOCATION"] = sNewFilePath;
                                dr["OVER_WRITE_REASON"] = "This file is being edited else where. Download latest version to local folder, latest changes will not be seen.";
                                bFileExists = true;
                            }
                        }
                        else
                        {//file not being edited
                            // With no checkout path, the target stays at the candidate path and
                            // the reason records that the folder is missing.
                            dr["NEEDS_OVER_WRITE"] = 0;
                            dr["TARGET_LOCATION"] = sFilePath;
                            dr["OVER_WRITE_REASON"] = "Path does not exists.";
                            bFileExists = true;
                        }
                    }
                    // Commits the classification so the row is Unchanged before the writability
                    // check edits it again.
                    dr.AcceptChanges();

                    // CanWrite's message decides the outcome. A target that does not exist yet
                    // still counts as writable, while any other refusal sets CAN_OVER_WRITE to 0
                    // with the read-only reason. Rows that pass keep whatever CAN_OVER_WRITE value
                    // they had.
                    if (!oTools.CanWrite(dr["TARGET_LOCATION"].ToString(), ref rsMsg))
                    {
                        if (!rsMsg.Trim().Equals("Supplied file does not exist."))
                        {
                            dr["CAN_OVER_WRITE"] = 0;
                            dr["OVER_WRITE_FAILURE_REASON"] = sReadOnly;
                        }
                    }

                    dr.AcceptChanges();
                }

                // Commits the whole table before the duplicate pass, so that each Delete followed
                // by AcceptChanges removes its row from Rows at once.
                oDtLinkTable.AcceptChanges();

                // Deletes a row while another row shares its IDOC_ID. With IDOC_IDs 5, 5, 7, the
                // first 5 is deleted, and the remaining 5 then has one match and stays, so the
                // last row of each duplicate set survives.
                for (int i = 0; i < oDtLinkTable.Rows.Count; i++)
                {
                    if (oDtLinkTable.Select("IDOC_ID = " + oDtLinkTable.Rows[i]["IDOC_ID"].ToString()).Length > 1)
                    {
                        oDtLinkTable.Rows[i].Delete();
                        // AcceptChanges right after Delete removes the row from the collection.
                        // Stepping i back makes the row that shifted into this index get checked.
                        oDtLinkTable.AcceptChanges();
                        i--;
                    }
                }

                // The dialog is always opened with the View copy purpose; bForCheckOut only
                // switches the document action passed to it between CheckOut and View.
                frmReferenceHandler oHandler;
                if (bForCheckOut)
                    oHandler = new frmReferenceHandler(ref oTools, iDocID, iResionNo, rsSelectedPath, CopyPurpose.View, Shared.Enumerators.DocumentActions.CheckOut);
                else
                    oHandler = new frmReferenceHandler(ref oTools, iDocID, iResionNo, rsSelectedPath, CopyPurpose.View, Shared.Enumerators.DocumentActions.View);

                oHandler.StartPosition = FormStartPosition.CenterScreen;
                oHandler.oDtLinkDetails = oDtLinkTable;
                // Turns off the shared progress bar before the modal dialog is shown.
                if (oTools.ShowProgressBar)
                    oTools.ShowProgressBar = false;
                // ShowDialog blocks until the user closes the dialog. Its iReturn and its possibly
                // edited table are read afterwards, and the table replaces the caller's through
                // the ref argument.
                oHandler.ShowDialog();
                functionReturnValue = oHandler.iReturn;
                oDtLinkTable = oHandler.oDtLinkDetails;
                oHandler.Close();

                // A dialog result of -1 is turned into an exception whose message is the looked-up
                // message text followed by the earlier rsErr.
                if (functionReturnValue == -1)
                {
                    throw new Exception(WMsg.MsgManager.GetMessage("M_17298") + rsErr);
                }
            }
            catch (Exception eX)
            {
                // Every failure ends here: rsErr gets the message, errors from logging are
                // ignored, and the return value set so far is returned.
                rsErr = eX.Message;
                try
                {
                    oTools.ErrorLog(eX.ToString(), eX.Message,"", "DocumentTools", "Utilities");
                }
                catch { }
                return functionReturnValue;
            }

            return functionReturnValue;
        }


        //Method to copy the externally linked file using thumbnail window
        public int CopyExternalLinkes_ForDownload(int iDocID, int iResionNo, ref DataTable oDtLinkTable, ref DataSet oDsLinkDetails, ref string TargetDirectorys, bool bForCheckOut, ref DataSet oDsDownload, ref string rsErr)
        {
            // Follows the same classification as CopyExternalLinkes, with download-specific steps.
            // User and system checkout settings can redirect the target, and rows flagged for a
            // cross-reference reset are pointed at the selected folder. Some helper files are
            // filtered out. When both link-type flags are 0, the rows go to CheckOut_Download
            // instead of the dialog. oDsDownload is passed by ref so that either route can hand
            // back its data set.
            int functionReturnValue = -1;
            // Stays -1 when the settings query returns no rows. Otherwise it holds the parsed
            // CHECKOUT_TO_SOURCE, and int.TryParse gives 0 for text that is not a number. Only a
            // value of 1 sends targets back to SOURCE_LOCATION.
            int PC_CHECKOUT_TO_SOURCE = -1;
            string rsMsg = string.Empty, rsSelectedPath = string.Empty;
            string[] astrQry = new string[2];
            DataSet ods = null;
            DataSet dsTemp = new DataSet();
            string sDefaultCheckoutPath = string.Empty;
            try
            {
                // An empty TargetDirectorys leaves rsSelectedPath empty rather than null. The
                // trailing-backslash check below then throws, and the method returns -1.
                if (TargetDirectorys.Length > 0) rsSelectedPath = Path.GetDirectoryName(TargetDirectorys);

                if (rsSelectedPath == null)
                {
                    rsSelectedPath = System.IO.Path.GetPathRoot(TargetDirectorys);
                }

                if (!rsSelectedPath[rsSelectedPath.Length - 1].ToString().Equals(@"\"))
                {
                    rsSelectedPath = rsSelectedPath + @"\";
                }


                // Two queries run in one call: table 0 holds the login user's default checkout
                // folder and table 1 the system CHECKOUT_TO_SOURCE setting. The setting is read
                // only when table 0 has a row.
                astrQry[0] = "*, Select DEFAULT_CHECK_OUT_PATH From USER_MSTR Where LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                astrQry[1] = "*, SELECT CHECKOUT_TO_SOURCE FROM SYS_CONFIG";
                if (!(oTools.GetData(oTools.Native, astrQry, ref ods, ref rsErr) == 1))
                    throw new Exception(rsErr);
                else
                {
                    if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                    {
                        sDefaultCheckoutPath = ods.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString();
                        if (ods.Tables.Count > 1 && ods.Tables[1].Rows.Count > 0)
                        {
                            int.TryParse(ods.Tables[1].Rows[0]["CHECKOUT_TO_SOURCE"].ToString(), out PC_CHECKOUT_TO_SOURCE);
                        }
                    }
                }

                if (iResionNo == -1)
                {
                    bool bIsLatest = false;
                    int iLatestRevNo = 0, iInternalRevNo = 0;

                    if (IsLatest(iDocID, iInternalRevNo, ref bIsLatest, ref iLatestRevNo, ref rsErr) < 1)
                        throw new Exception(rsErr);
                    else
                        iResionNo = iLatestRevNo;
                }
                string rFileLastModifiedDate = string.Empty;
                string sLastModifiedDate = string.Empty;
                string sFilePath = string.Empty;
                string sFilesPath = string.Empty;
                string sNewFilePath = string.Empty;
                string sFileName1 = string.Empty;
                string sCheckOutPath = string.Empty;
                string sOverwriteMsg = "File is being edited. Do not overwrite.";

                string sReadOnly = "Can not overwrite the target file because it is 'ReadOnly' (This may be opened in an external editor)";
                int iIDOC_ID = -1;
                int iINT_REV_NO = -1;
                DataRow[] rows = null;
                bool bFileExists = false;
                string rXrefLocExising = string.Empty;

                string whereClause = string.Empty;
                int xRefFileNo = 0;
                int xRevisionNo = 0;
                // Collects the rows that carry a positive X_IDOC_ID and X_INT_REV_NO (nulls count
                // as 0) to build the filter for the reset-path query.
                DataRow[] DownloadManifestRows = oDtLinkTable.Select(" isnull(X_IDOC_ID,0)>0 and isnull(X_INT_REV_NO,0)>0");

                DataSet dsResetXrefPath = new DataSet();
                int iResetXrefPath = 0;

                if (DownloadManifestRows.Length != 0)
                {
                    // Builds an OR list from each collected row's own IDOC_ID and INT_REV_NO.
                    // Example: rows 12/3 and 15/1 with document 10 at revision 2 give (IDOC_ID=12
                    // AND INT_REV_NO=3) OR (IDOC_ID=15 AND INT_REV_NO=1) OR (IDOC_ID=10 AND
                    // INT_REV_NO=2). Values that do not parse become 0.
                    for (int i = 0; i < DownloadManifestRows.Length; i++)
                    {
                        int.TryParse(DownloadManifestRows[i]["IDOC_ID"].ToString(), out xRefFileNo);
                        int.TryParse(DownloadManifestRows[i]["INT_REV_NO"].ToString(), out xRevisionNo);
                        if (whereClause.Length > 0)
                            whereClause = whereClause + " OR (IDOC_ID=" + xRefFileNo.ToString() + " AND INT_REV_NO=" + xRevisionNo.ToString() + ")";
                        else
                            whereClause = " (IDOC_ID=" + xRefFileNo.ToString() + " AND INT_REV_NO=" + xRevisionNo.ToString() + ")";
                    }
                }

                // The main document's own pair is always added, so the reset query always has a
                // filter even when no row references a parent.
                if (whereClause.Length > 0)
                    whereClause = whereClause + " OR (IDOC_ID=" + iDocID.ToString() + " AND INT_REV_NO=" + iResionNo.ToString() + ")";
                else
                    whereClause = " (IDOC_ID=" + iDocID.ToString() + " AND INT_REV_NO=" + iResionNo.ToString() + ")";

                if (whereClause.Length > 0)
                {
                    // Fetches the RESET_XREF_PATH flag for each referenced file and revision. The
                    // reset step below runs only when this set comes back with rows.
                    astrQry[0] = "*, select DISTINCT RESET_XREF_PATH,X_IDOC_ID,X_INT_REV_NO from DOC_INFO_LINKS where " + whereClause;
                    oTools.GetData(oTools.Native, astrQry, ref dsResetXrefPath, ref rsErr);
                }

                foreach (DataRow dr in oDtLinkTable.Rows)
                {
                    // The location first comes from GetSourceLocation. When that is empty, the
                    // code finds the row that references this one (its X_IDOC_ID and X_INT_REV_NO
                    // equal this row's IDOC_ID and INT_REV_NO) and passes that row's IDOC_ID and
                    // INT_REV_NO to GetXrefedLocation.
                    sFilePath = GetSourceLocation(dr["IDOC_ID"].ToString(), oDtLinkTable);
                    if (sFilePath.Length == 0)
                    {
                        try
                        {
                            // Any conversion or lookup error in this block is logged and
                            // swallowed, and sFilePath stays empty for this row.
                            if (dr["IDOC_ID"].ToString().Length > 0 && dr["INT_REV_NO"].ToString().Length > 0)
                            {
                                rows = oDtLinkTable.Select("X_IDOC_ID=" + Convert.ToInt32(dr["IDOC_ID"].ToString()) + " AND X_INT_REV_NO= " + Convert.ToInt32(dr["INT_REV_NO"].ToString()));

                                if (rows.Length != 0)
                                {
                                    iIDOC_ID = -1;
                                    iINT_REV_NO = -1;

                                    if (rows[0]["IDOC_ID"].ToString().Length > 0)
                                    {
                                        iIDOC_ID = Convert.ToInt32(rows[0]["IDOC_ID"].ToString());
                                    }

                                    if (rows[0]["INT_REV_NO"].ToString().Length > 0)
                                    {
                                        iINT_REV_NO = Convert.ToInt32(rows[0]["INT_REV_NO"].ToString());
                                    }

                                    sFilePath = GetXrefedLocation(dr["ORIGINAL_F_NAME"].ToString(), iIDOC_ID, iINT_REV_NO);
                                }
                            }
                        }
                        catch (Exception errHandle)
                        {
                            try
                            {
                                oTools.ErrorLog(errHandle.ToString(), errHandle.Message, "CopyExternalLinkes", "DocumentTools", "Utilities");
                            }
                            catch { }
                        }
                    }

                    // iResetXrefPath is cleared for each row, so a row with no match is not reset
                    // and a reset flag does not carry over into the following rows.
                    if (dsResetXrefPath != null && dsResetXrefPath.Tables.Count > 0 && dsResetXrefPath.Tables[0].Rows.Count > 0)
                    {
                        iResetXrefPath = 0;
                        // These conversions sit outside an inner try, so a non-numeric IDOC_ID or
                        // INT_REV_NO ends the whole method with -1. A flag of 1 replaces the
                        // resolved location with the selected folder plus the file name.
                        rows = dsResetXrefPath.Tables[0].Select("X_IDOC_ID=" + Convert.ToInt32(dr["IDOC_ID"].ToString()) + " AND X_INT_REV_NO= " + Convert.ToInt32(dr["INT_REV_NO"].ToString()));
                        if (rows.Length != 0)
                        {
                            int.TryParse(rows[0]["RESET_XREF_PATH"].ToString(), out iResetXrefPath);
                        }
                        if (iResetXrefPath == 1)
                        {
                            sFilePath = rsSelectedPath + dr["ORIGINAL_F_NAME"];
                        }
                    }

                    // sFilesPath is the folder of the resolved file. The branches below use it to
                    // tell a missing file apart from a missing folder.
                    if (sFilePath != "")
                        sFilesPath = Path.GetDirectoryName(sFilePath.Trim());
                    if (oDtLinkTable.Columns.Contains("COUT_PATH"))
                        sCheckOutPath = dr["COUT_PATH"].ToString().Trim();
                    else
                        sCheckOutPath = string.Empty;

                    if (oDtLinkTable.Columns.Contains("FILE_LAST_MODIFIED_ON"))
                        rFileLastModifiedDate = dr["FILE_LAST_MODIFIED_ON"].ToString();
                    else
                        rFileLastModifiedDate = string.Empty;

                    // Same checkout-path and timestamp rules as in CopyExternalLinkes: a checkout
                    // path equal to the file means no overwrite; otherwise the minute-truncated
                    // local write time is compared with the stored time.
                    if (File.Exists(sFilePath))
                    {
                        if (sCheckOutPath != "")
                        {
                            if (sFilePath.ToString().Trim().ToUpper().Equals(sCheckOutPath.ToString().Trim().ToUpper()))
                            {
                                dr["NEEDS_OVER_WRITE"] = 0;
                                dr["TARGET_LOCATION"] = sFilePath;
                                dr["OVER_WRITE_REASON"] = sOverwriteMsg;
                                bFileExists = true;
                            }
                            else
                            {
                                sLastModifiedDate = File.GetLastWriteTime(sFilePath).ToString();
                                if (sLastModifiedDate != "")
                                    sLastModifiedDate = Convert.ToDateTime(sLastModifiedDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));

                                // With no stored time, or a stored time at or after the local
                                // minute, the row gets NEEDS_OVER_WRITE = 1.
                                if (rFileLastModifiedDate != "" && Convert.ToDateTime(rFileLastModifiedDate) < Convert.ToDateTime(sLastModifiedDate))
                                {
                                    dr["OVER_WRITE_REASON"] = "File exists in the target path is newer than the file in wrench.";
                                    dr["NEEDS_OVER_WRITE"] = 0;
                                }
                                else
                                {
                                    dr["OVER_WRITE_REASON"] = "Overwrite local file with latest version.";
                                    dr["NEEDS_OVER_WRITE"] = 1;
                                }

                                dr["TARGET_LOCATION"] = sFilePath;
                                bFileExists = true;
                            }
                        }
                        else
                        {//file not being edited
                            sLastModifiedDate = File.GetLastWriteTime(sFilePath).ToString();
                            if (sLastModifiedDate != "")
                                sLastModifiedDate = Convert.ToDateTime(sLastModifiedDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));

                            if (rFileLastModifiedDate != "" && Convert.ToDateTime(rFileLastModifiedDate) < Convert.ToDateTime(sLastModifiedDate))
                            {
                                dr["OVER_WRITE_REASON"] = "File exists in the target path is newer than the file in wrench.";
                                dr["NEEDS_OVER_WRITE"] = 0;
                            }
                            else
                            {
                                dr["OVER_WRITE_REASON"] = "Overwrite local file with latest version.";
                                dr["NEEDS_OVER_WRITE"] = 1;
                            }

                            dr["TARGET_LOCATION"] = sFilePath;
                            bFileExists = true;
                        }
                        dr["TARGET_FILE_EXISTS"] = 1;
                    }
                    else if (System.IO.Directory.Exists(sFilesPath))
                    {
                        dr["NEEDS_OVER_WRITE"] = 0;
                        dr["TARGET_LOCATION"] = sFilePath;
                        dr["OVER_WRITE_REASON"] = "Download latest version to original location.";
                        bFileExists = true;
                    }
                    else if (!System.IO.Directory.Exists(sFilesPath))
                    {
                        // When the folder is missing, the fallback target is the selected folder
                        // plus the original file name.
                        sNewFilePath = rsSelectedPath + dr["ORIGINAL_F_NAME"];
                        if (sCheckOutPath != "")
                        {
                            if (sCheckOutPath.ToString().Trim().ToUpper().Equals(sNewFilePath.ToString().Trim().ToUpper()))
                            {
                                if (System.IO.File.Exists(sNewFilePath))
                                {
                                    dr["NEEDS_OVER_WRITE"] = 0;
                                    dr["TARGET_LOCATION"] = sNewFilePath;
                                    dr["OVER_WRITE_REASON"] = sOverwriteMsg;
                                    bFileExists = true;
                                }
                                else
                                {
                                    dr["NEEDS_OVER_WRITE"] = 0;
                                    dr["TARGET_LOCATION"] = sNewFilePath;
                                    dr["OVER_WRITE_REASON"] = "Download latest version to local folder (Not original location).";
                                    bFileExists = true;
                                }
                            }
                            else
                            {
                                dr["NEEDS_OVER_WRITE"] = 0;
                                dr["TARGET_LOCATION"] = sNewFilePath;
                                dr["OVER_WRITE_REASON"] = "This file is being edited else where. Download latest version to local folder, latest changes will not be seen.";
                                bFileExists = true;
                            }
                        }
                        else
                        {//file not being edited
                            dr["NEEDS_OVER_WRITE"] = 0;

                            // For the listed extensions (compared upper-cased, so .pdf matches),
                            // the target becomes the row's SELECTED_LOCATION. The reason changes
                            // only when that value is an existing folder; otherwise the row keeps
                            // the reason it already had. Other types keep the candidate path with
                            // a missing-path reason.
                            if (dr["FILE_TYPE"].ToString().ToUpper() == ".DRW" || dr["FILE_TYPE"].ToString().ToUpper() == ".STP" || dr["FILE_TYPE"].ToString().ToUpper() == ".IGS" || dr["FILE_TYPE"].ToString().ToUpper() == ".JPEG" || dr["FILE_TYPE"].ToString().ToUpper() == ".PDF" || dr["FILE_TYPE"].ToString().ToUpper() == ".DWG" || dr["FILE_TYPE"].ToString().ToUpper() == ".JPG" || dr["FILE_TYPE"].ToString().ToUpper() == ".PRT" || dr["FILE_TYPE"].ToString().ToUpper() == ".ASM")
                            {
                                if (Directory.Exists(dr["SELECTED_LOCATION"].ToString()))
                                    dr["OVER_WRITE_REASON"] = "Download latest version to selected location.";
                                dr["TARGET_LOCATION"] = dr["SELECTED_LOCATION"];
                            }
                            else
                            {
                                dr["TARGET_LOCATION"] = sFilePath;
                                dr["OVER_WRITE_REASON"] = "Path does not exists.";
                            }
                            bFileExists = true;
                        }
                    }

                    // Commits the classification. The checkout-folder rules below can still
                    // replace TARGET_LOCATION.
                    dr.AcceptChanges();
                    // An existing user default checkout folder wins, with a backslash inserted
                    // when missing: D:\Work plus a.dwg gives D:\Work\a.dwg. If that folder is set
                    // but missing, a CHECKOUT_TO_SOURCE of 1 points the target at SOURCE_LOCATION.
                    if (sDefaultCheckoutPath.Trim().Length > 0)
                    {
                        if (System.IO.Directory.Exists(sDefaultCheckoutPath))
                        {
                            if (sDefaultCheckoutPath.ToString().EndsWith(@"\"))
                                dr["TARGET_LOCATION"] = sDefaultCheckoutPath.ToString() + dr["ORIGINAL_F_NAME"].ToString();
                            else
                                dr["TARGET_LOCATION"] = sDefaultCheckoutPath.ToString() + @"\" + dr["ORIGINAL_F_NAME"].ToString();
                        }
                        else
                        {
                            if (PC_CHECKOUT_TO_SOURCE == 1)
                            {
                                dr["TARGET_LOCATION"] = dr["SOURCE_LOCATION"].ToString();
                            }
                        }
                    }
                    else
                    {
                        // With no user default folder, a non-empty CHKOUT_PATH is used the same
                        // way. This column is read without a column check, so the table must carry
                        // it.
                        if (dr["CHKOUT_PATH"].ToString().Length > 0)
                        {
                            if (dr["CHKOUT_PATH"].ToString().EndsWith(@"\"))
                                dr["TARGET_LOCATION"] = dr["CHKOUT_PATH"].ToString() + dr["ORIGINAL_F_NAME"].ToString();
                            else
                                dr["TARGET_LOCATION"] = dr["CHKOUT_PATH"].ToString() + @"\" + dr["ORIGINAL_F_NAME"].ToString();
                        }
                    }

                    // Writability is checked against the final target, after any checkout-folder
                    // override.
                    if (!oTools.CanWrite(dr["TARGET_LOCATION"].ToString(), ref rsMsg))
                    {
                        if (!rsMsg.Trim().Equals("Supplied file does not exist."))
                        {
                            dr["CAN_OVER_WRITE"] = 0;
                            dr["OVER_WRITE_FAILURE_REASON"] = sReadOnly;
                        }
                    }
                    dr.AcceptChanges();
                }
                oDtLinkTable.AcceptChanges();

                for (int i = 0; i < oDtLinkTable.Rows.Count; i++)
                {
                    // Besides duplicate IDOC_ID rows (the last one is kept, as in
                    // CopyExternalLinkes), rows whose SOURCE_LOCATION ends in .WBR or .bak, or is
                    // named Thumbs.db, are removed. These comparisons are case-sensitive, so .wbr
                    // or .BAK stay.
                    if (oDtLinkTable.Select("IDOC_ID = " + oDtLinkTable.Rows[i]["IDOC_ID"].ToString()).Length > 1 || Path.GetExtension(oDtLinkTable.Rows[i]["SOURCE_LOCATION"].ToString()).Equals(".WBR") || Path.GetExtension(oDtLinkTable.Rows[i]["SOURCE_LOCATION"].ToString()).Equals(".bak") || Path.GetFileName(oDtLinkTable.Rows[i]["SOURCE_LOCATION"].ToString()).Equals("Thumbs.db"))
                    {
                        oDtLinkTable.Rows[i].Delete();
                        oDtLinkTable.AcceptChanges();
                        i--;
                    }
                }



                // A result of 0 means the link type needs neither mandatory nor automatic
                // cross-reference processing, and the dialog is skipped. Any other value,
                // including -1 for a failed query, shows the dialog.
                int xRefMandatoryCount = -1;
                string sErrString = string.Empty;
                xRefMandatoryCount = CheckProcessXrefAtomatically(iDocID, ref sErrString);
                if (xRefMandatoryCount == 0)
                {
                    // On the automatic path, every row is set to not checked out, and both
                    // SELECTED_LOCATION and TARGET_LOCATION become the selected folder plus the
                    // file name, replacing the targets computed above. An empty table skips this
                    // step, and the method returns -1 without setting rsErr.
                    if (oDtLinkTable != null && oDtLinkTable.Rows.Count > 0)
                    {
                        if (!oDtLinkTable.Columns.Contains("FILE_CHECKED_OUT"))
                            oDtLinkTable.Columns.Add("FILE_CHECKED_OUT", typeof(int));

                        if (!oDtLinkTable.Columns.Contains("SELECTED_LOCATION"))
                            oDtLinkTable.Columns.Add("SELECTED_LOCATION", typeof(string));

                        for (int i = 0; i < oDtLinkTable.Rows.Count; i++)
                        {
                            oDtLinkTable.Rows[i]["FILE_CHECKED_OUT"] = 0;
                            oDtLinkTable.Rows[i]["SELECTED_LOCATION"] = rsSelectedPath + oDtLinkTable.Rows[i]["ORIGINAL_F_NAME"];
                            oDtLinkTable.Rows[i]["TARGET_LOCATION"] = rsSelectedPath + oDtLinkTable.Rows[i]["ORIGINAL_F_NAME"];
                        }

                        ods = new DataSet();
                        // A copy is added because a DataTable that already belongs to a DataSet
                        // cannot be added to another one. CheckOut_Download works on that copy and
                        // receives oDsDownload by ref.
                        ods.Tables.Add(oDtLinkTable.Copy());
                        functionReturnValue = CheckOut_Download(ref ods, ref oDsDownload, ref sErrString);
                        // Any result other than 1 from CheckOut_Download is turned into an
                        // exception and returned as a failure.
                        if (!(functionReturnValue == 1))
                        {
                            throw new Exception(WMsg.MsgManager.GetMessage("M_17298") + rsErr);
                        }
                    }
                }
                else
                {
                    frmReferenceHandler oHandler;
                    if (bForCheckOut)
                        oHandler = new frmReferenceHandler(ref oTools, iDocID, iResionNo, rsSelectedPath, CopyPurpose.View, Shared.Enumerators.DocumentActions.CheckOut);
                    else
                        oHandler = new frmReferenceHandler(ref oTools, iDocID, iResionNo, rsSelectedPath, CopyPurpose.View, Shared.Enumerators.DocumentActions.View);

                    oHandler.StartPosition = FormStartPosition.CenterScreen;
                    oHandler.oDtLinkDetails = oDtLinkTable;
                    oHandler.oDsDownload = oDsDownload;
                    if (oTools.ShowProgressBar)
                        oTools.ShowProgressBar = false;
                    // Marks the dialog as driven from the download manager. oDsDownload goes in
                    // before ShowDialog and is read back afterwards together with iReturn and the
                    // table.
                    oHandler.bCheckout_Through_DownloadManager = true;
                    oHandler.ShowDialog();
                    functionReturnValue = oHandler.iReturn;
                    oDtLinkTable = oHandler.oDtLinkDetails;
                    oDsDownload = oHandler.oDsDownload;
                    oHandler.Close();
                    if (functionReturnValue == -1)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_17298") + rsErr);
                    }
                }
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                try
                {
                    oTools.ErrorLog(eX.ToString(), eX.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return functionReturnValue;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Reads IS_XREF_MANDATORY and PROCESS_XREF_AUTOMATICALLY for the document's file type and
        /// returns 0 when both are 0. If link types are defined for OrderId (default -2), that
        /// order's flags are used; otherwise the general flags for the extension apply. Only types
        /// with ALLOW_LINKING = 1 count, and only the first row is examined. In every other case
        /// GetData's own result is returned, and any exception gives -1 with sErr set.
        /// </summary>
        public int CheckProcessXrefAtomatically(int iDocId,ref string sErr, int OrderId = -2)
        {
            string[] astrQry = new string[1];
            int functionReturnValue = -1;
            DataSet ods = new DataSet();
            StringBuilder sbQry = new StringBuilder();
            try
            {
                // IF EXISTS picks one of two SELECT statements on the server, so only one result
                // table comes back whichever branch runs.
                sbQry.Append("*,IF EXISTS (SELECT * FROM ORDER_DOC_LINK_TYPES WHERE ORDER_ID =  N'" + OrderId.ToString() + "') ");
                sbQry.Append(" BEGIN ");
                sbQry.Append(" SELECT  ");
                sbQry.Append(" ODLT.IS_XREF_MANDATORY, ");
                sbQry.Append(" ODLT.PROCESS_XREF_AUTOMATICALLY  ");
                sbQry.Append(" FROM   ");
                sbQry.Append(" DOC_INFO DI   ");
                sbQry.Append(" INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID   ");
                sbQry.Append(" INNER JOIN DOC_LINK_TYPES DLT ON FI.FILE_TYPE = DLT.EXTENSION   ");
                sbQry.Append(" INNER JOIN ORDER_DOC_LINK_TYPES ODLT ON ODLT.LINK_TYPE_ID = DLT.LINK_TYPE_ID ");
                sbQry.Append(" WHERE ");
                sbQry.Append(" ODLT.ORDER_ID =  N'" + OrderId.ToString() + "' ");
                sbQry.Append(" AND DI.IDOC_ID =  N'" + iDocId.ToString() + "'  ");
                sbQry.Append(" AND DLT.ALLOW_LINKING = 1  ");
                sbQry.Append(" END ");
                sbQry.Append(" ELSE ");
                sbQry.Append(" BEGIN ");
                sbQry.Append(" SELECT  ");
                sbQry.Append(" DLT.IS_XREF_MANDATORY, ");
                sbQry.Append(" DLT.PROCESS_XREF_AUTOMATICALLY  ");
                sbQry.Append(" FROM   ");
                sbQry.Append(" DOC_INFO DI   ");
                sbQry.Append(" INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID   ");
                sbQry.Append(" INNER JOIN DOC_LINK_TYPES DLT ON FI.FILE_TYPE = DLT.EXTENSION   ");
                sbQry.Append(" WHERE  ");
                sbQry.Append(" DI.IDOC_ID =  N'" + iDocId.ToString() + "'  ");
                sbQry.Append(" AND DLT.ALLOW_LINKING = 1  ");
                sbQry.Append(" END ");

                astrQry[0] = sbQry.ToString();
                functionReturnValue = oTools.GetData(oTools.Native, astrQry, ref ods, ref sErr);

                if (functionReturnValue == 1)
                {
                    if ((ods != null && ods.Tables.Count > 0))
                    {
                        if (ods.Tables[0].Rows.Count > 0)
                        {
                            // A null flag converts to an empty string, int.Parse throws, and the
                            // catch turns that into -1 with the parse message in sErr.
                            if (int.Parse(Convert.ToString(ods.Tables[0].Rows[0]["IS_XREF_MANDATORY"])) == 0 && int.Parse(Convert.ToString(ods.Tables[0].Rows[0]["PROCESS_XREF_AUTOMATICALLY"])) == 0)
                            {
                                functionReturnValue = 0;
                            }
                        }
                    }
                }

            }
            catch (Exception eX)
            {
                functionReturnValue = -1;
                sErr = eX.Message;
            }
            return functionReturnValue;
        }



        //Method to copy the externally linked file without thumbnail window
        public int SetTargetPathTocopy(ref DataTable oDtLinkTable, string rsBulkCopyLocations, ref string rsErr)
        {
            // Returns 1 once every row is initialized, or -1 with rsErr set on any exception.
            int functionReturnValue = -1;
            string rsSelectedPath = string.Empty;
            try
            {
                // Same folder rule as the copy methods: the last path segment is dropped, a root
                // is kept, and a trailing backslash is ensured.
                rsSelectedPath = System.IO.Path.GetDirectoryName(rsBulkCopyLocations);
                if (rsSelectedPath == null)
                {
                    rsSelectedPath = System.IO.Path.GetPathRoot(rsBulkCopyLocations);
                }
                if (!rsSelectedPath[rsSelectedPath.Length - 1].ToString().Equals(@"\"))
                {
                    rsSelectedPath = rsSelectedPath + @"\";
                }

                // Columns.Add throws when a column with that name already exists. Calling this on
                // a table that already has these columns therefore returns -1.
                oDtLinkTable.Columns.Add("TARGET_LOCATION", Type.GetType("System.String"));
                oDtLinkTable.Columns.Add("SELECTED_LOCATION", Type.GetType("System.String"));
                oDtLinkTable.Columns.Add("NEEDS_OVER_WRITE", Type.GetType("System.Int32"));
                oDtLinkTable.Columns.Add("OVER_WRITE_REASON", Type.GetType("System.String"));
                oDtLinkTable.Columns.Add("CAN_OVER_WRITE", Type.GetType("System.Int32"));
                oDtLinkTable.Columns.Add("OVER_WRITE_FAILURE_REASON", Type.GetType("System.String"));
                oDtLinkTable.Columns.Add("TARGET_FILE_EXISTS", Type.GetType("System.Int32"));

                
                oDtLinkTable.AcceptChanges();
                foreach (DataRow dr in oDtLinkTable.Rows)
                {
                    // Each row starts with both locations at the selected folder plus its file
                    // name, no overwrite, writable, and no existing target file, e.g. C:\Out\ +
                    // part.prt.
                    dr["TARGET_LOCATION"] = rsSelectedPath + dr["ORIGINAL_F_NAME"];
                    dr["SELECTED_LOCATION"] = rsSelectedPath + dr["ORIGINAL_F_NAME"];
                    dr["NEEDS_OVER_WRITE"] = 0;
                    dr["OVER_WRITE_REASON"] = string.Empty;
                    dr["CAN_OVER_WRITE"] = 1;
                    dr["OVER_WRITE_FAILURE_REASON"] = string.Empty;
                    dr["TARGET_FILE_EXISTS"] = 0;
                }
                // Commits the initial values so the rows carry no pending changes.
                oDtLinkTable.AcceptChanges();
                functionReturnValue = 1;
                return functionReturnValue;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                try
                {
                    oTools.ErrorLog(eX.ToString(), eX.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                functionReturnValue = -1;
                return -1;
            }


        }
    }
}

using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using Shared;
using Shared.Enumerators;

namespace FileManager
{
    /// <summary>Members of the vault that the document tools call: copies out, viewing, replication requests, paths.</summary>
    public partial class FileManager
    {
        /// <summary>The document being viewed, the viewer the user chose, and whether the latest version is asked for (set before View).</summary>
        public int iDocumenIdForViewing;
        public bool IsviewerSet;
        public int iUser_Viewer;
        public bool LatestDoc;

        /// <summary>Copies a file of a deleted document (kept in the vault for the recycle bin) to sTargetPath.</summary>
        public int CopyBinFile(int iFileId, string sTargetPath, ref string rsErr)
        {
            try
            {
                if (oTools.Query("SELECT IDOC_ID FROM DOC_INFO_DEL WHERE FILE_ID = @p0", iFileId).Rows.Count == 0)
                    throw new Exception("The file " + iFileId + " is not in the recycle bin.");
                return Copy(iFileId, sTargetPath, ref rsErr);
            }
            catch (Exception ex)
            {
                return Fail(ex, "CopyBinFile", ref rsErr);
            }
        }

        /// <summary>Copies the PDF made of the file (its newest done PDF_CONVERSION_REQUEST) to sTargetPath.</summary>
        public int CopyPDF(int iFileId, string sTargetPath, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT PDF_FILE_ID FROM PDF_CONVERSION_REQUEST WHERE FILE_ID = @p0 AND STATUS = 2 AND PDF_FILE_ID IS NOT NULL "
                    + "ORDER BY CREATED_ON DESC LIMIT 1", iFileId);
                if (oDt.Rows.Count == 0) throw new Exception("No PDF has been made of file " + iFileId + ".");
                return Copy(oTools.ConvertToInt(oDt.Rows[0][0]), sTargetPath, ref rsErr);
            }
            catch (Exception ex)
            {
                return Fail(ex, "CopyPDF", ref rsErr);
            }
        }

        /// <summary>Replaces the stored file of a change notice's attachment with the file at sSourcePath.</summary>
        public int OverwriteCN(int iFileId, string sSourcePath, ref string rsErr)
        {
            return Overwrite(iFileId, sSourcePath, ref rsErr);
        }

        /// <summary>1 where the file is kept encrypted in the vault (FILE_INDEX.ENCRYPTED), else 0.</summary>
        public int IsFileSecure(int iFileId)
        {
            DataTable oDt = oTools.Query("SELECT COALESCE(ENCRYPTED, 0) FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId);
            return oDt.Rows.Count > 0 ? oTools.ConvertToInt(oDt.Rows[0][0]) : 0;
        }

        /// <summary>Whether genealogy security marks files for the search index (SYS_CONFIG.GENO_SECURITY): its value, or -1 when unset.</summary>
        public int IsGenoSecure()
        {
            DataTable oDt = oTools.Query("SELECT GENO_SECURITY FROM SYS_CONFIG");
            return oDt.Rows.Count == 0 || oDt.Rows[0][0] == DBNull.Value ? -1 : oTools.ConvertToInt(oDt.Rows[0][0]);
        }

        /// <summary>Records the file's security flag for the search index (FILE_INDEX.GENO_SECURED).</summary>
        public void UpdateIndex(int iFileId, int iGenoSecured)
        {
            oTools.Execute("UPDATE FILE_INDEX SET GENO_SECURED = @p0 WHERE FILE_ID = @p1", iGenoSecured, iFileId);
        }

        // Servers holding files ----------------------------------------------------------------------------
        /// <summary>
        /// The server holding all the files of oDsFiles (FILE_ID, ORIGINAL_F_NAME): this vault's server where every file is
        /// in it. roDsFiles gets FILE_ID, ORIGINAL_F_NAME, FILE_PATH, SERVER_ID per file. Returns 1, or -1 with rsErr naming
        /// a file not in the vault.
        /// </summary>
        public int GetFileAvilableServer(DataSet oDsFiles, ref DataSet roDsFiles, ref int riServerId, ref string rsErr)
        {
            try
            {
                DataTable oOut = new DataTable("FILES");
                oOut.Columns.Add("FILE_ID", typeof(int));
                oOut.Columns.Add("ORIGINAL_F_NAME", typeof(string));
                oOut.Columns.Add("FILE_PATH", typeof(string));
                oOut.Columns.Add("SERVER_ID", typeof(int));
                foreach (DataRow oRow in oDsFiles.Tables[0].Rows)
                {
                    DataRow oFile = IndexRow(oTools.ConvertToInt(oRow["FILE_ID"]));
                    oOut.Rows.Add(oFile["FILE_ID"], oFile["ORIGINAL_F_NAME"], StoredFile(oFile), oTools.ServerID);
                }
                roDsFiles = new DataSet();
                roDsFiles.Tables.Add(oOut);
                riServerId = oTools.ServerID;
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "GetFileAvilableServer", ref rsErr);
            }
        }

        /// <summary>The PDF servers able to publish the files (PDF servers of SERVER_MST); riDefault the first of them.</summary>
        public int GetFileAvilablePDFServers(DataSet oDsFiles, ref DataSet roDsServers, ref int riDefault, ref string rsErr)
        {
            try
            {
                roDsServers = new DataSet();
                DataTable oDt = oTools.Query("SELECT SERVER_ID, SERVER_DESC, SERVER_URL FROM SERVER_MST WHERE COALESCE(DISABLED, 0) = 0 AND COALESCE(IS_PDF_SERVER, 0) = 1 ORDER BY SERVER_ID");
                oDt.TableName = "PDF_SERVERS";
                roDsServers.Tables.Add(oDt);
                riDefault = oDt.Rows.Count > 0 ? oTools.ConvertToInt(oDt.Rows[0]["SERVER_ID"]) : -1;
                return 1; // none: an empty table, which the caller reports
            }
            catch (Exception ex)
            {
                return Fail(ex, "GetFileAvilablePDFServers", ref rsErr);
            }
        }

        /// <summary>
        /// Asks the other servers of SERVER_MST to take a copy of the file: one waiting FILE_REPLICA row per server that has
        /// none. With bAllServers false only iServerId is asked. Returns 1 or -1.
        /// </summary>
        public int RaiseReplicationRequest(int iFileId, int iServerId, bool bAllServers, bool bHighPriority, string sSourcePath, int iProjectId, ref string rsErr)
        {
            try
            {
                oTools.Execute("INSERT INTO FILE_REPLICA (FILE_ID, SERVER_ID, STATUS, PRIORITY, SOURCE_PATH, REQUESTED_BY, REQUESTED_ON) "
                    + "SELECT @p0, S.SERVER_ID, 0, @p1, @p2, @p3, GETDATE() FROM SERVER_MST S WHERE S.SERVER_ID <> @p4 AND COALESCE(S.DISABLED, 0) = 0 "
                    + "AND (@p5 OR S.SERVER_ID = @p6) AND NOT EXISTS (SELECT 1 FROM FILE_REPLICA R WHERE R.FILE_ID = @p0 AND R.SERVER_ID = S.SERVER_ID)",
                    iFileId, bHighPriority ? 1 : 0, sSourcePath ?? string.Empty, oTools.LoginName, oTools.ServerID, bAllServers, iServerId);
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "RaiseReplicationRequest", ref rsErr);
            }
        }

        /// <summary>Replication of a file of an object in a project: asks every other server (the project does not narrow it here).</summary>
        public int CheckAndRaiseReplicationRequest(int iObjectId, int iFileId, bool bAllServers, bool bHighPriority, string sSourcePath, int iProjectId, ref string rsErr)
        {
            return RaiseReplicationRequest(iFileId, -1, true, bHighPriority, sSourcePath, iProjectId, ref rsErr);
        }

        public int RaiseReplicationRequestWithoutProjectRef(int iFileId, string sSourcePath, ref string rsErr)
        {
            return RaiseReplicationRequest(iFileId, -1, true, false, sSourcePath, -1, ref rsErr);
        }

        /// <summary>Withdraws the replication requests of the file that are still waiting (its content changed).</summary>
        public int MakeReplicationObsolete(int iFileId, ref string rsErr)
        {
            try
            {
                oTools.Execute("UPDATE FILE_REPLICA SET STATUS = -1 WHERE FILE_ID = @p0 AND STATUS = 0", iFileId);
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "MakeReplicationObsolete", ref rsErr);
            }
        }

        // Viewing -------------------------------------------------------------------------------------------
        /// <summary>
        /// The viewer for the document's file in the given mode (FILE_VIEWER by file type and mode; the native program
        /// where none is set). Returns 1 or -1.
        /// </summary>
        public int GetViewer(int iDocId, int iRevNo, int iRevNo2, ControlSettings.ViewMode eMode, ref ControlSettings.ViewerSettings reViewer, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT FI.FILE_TYPE FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = @p0", iDocId);
                if (oDt.Rows.Count == 0) throw new Exception("The document " + iDocId + " does not exist.");
                return GetViewer(Convert.ToString(oDt.Rows[0][0]), eMode, ref reViewer, ref rsErr);
            }
            catch (Exception ex)
            {
                return Fail(ex, "GetViewer", ref rsErr);
            }
        }

        public int GetViewer(string sFileType, ControlSettings.ViewMode eMode, ref ControlSettings.ViewerSettings reViewer, ref string rsErr)
        {
            try
            {
                string sType = "." + (sFileType ?? string.Empty).Trim().TrimStart('.');
                DataTable oDt = oTools.Query("SELECT VIEWER FROM FILE_VIEWER WHERE UPPER(FILE_TYPE) = UPPER(@p0) AND VIEW_MODE = @p1", sType, (int)eMode);
                reViewer = oDt.Rows.Count > 0 ? (ControlSettings.ViewerSettings)oTools.ConvertToInt(oDt.Rows[0][0]) : ControlSettings.ViewerSettings.Native;
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "GetViewer", ref rsErr);
            }
        }

        /// <summary>
        /// Opens the file in the viewer the caller set (IsviewerSet, iUser_Viewer): AutoVue, its server and eDrawings in the AutoVue
        /// window, Native (or none set) in the program this machine has for it. Returns 1, or -1 where there is none.
        /// </summary>
        public int View(string sFilePath, ref string rsErr)
        {
            try
            {
                string sFile = Manager.LocalPath(sFilePath);
                if (!File.Exists(sFile)) throw new FileNotFoundException("The file " + sFilePath + " does not exist.");
                ControlSettings.ViewerSettings eViewer = IsviewerSet ? (ControlSettings.ViewerSettings)iUser_Viewer : ControlSettings.ViewerSettings.Native;
                if (eViewer == ControlSettings.ViewerSettings.AutoVue || eViewer == ControlSettings.ViewerSettings.AutoVueSvr || eViewer == ControlSettings.ViewerSettings.eDrawings)
                {
                    AutoVue.frmAutoView oViewer = new AutoVue.frmAutoView(ref oTools) { SourceFile = sFile };
                    oViewer.ShowDialog();
                    return 1;
                }
                if (eViewer != ControlSettings.ViewerSettings.Native) throw new Exception(WMsg.MsgManager.GetMessage("M_7220"));
                Process.Start(new ProcessStartInfo(sFile) { UseShellExecute = true });
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "View", ref rsErr);
            }
        }

        /// <summary>Copies the stored file to the temp folder under its name and opens it.</summary>
        public int View_File(int iFileId, ref string rsErr)
        {
            try
            {
                DataRow oRow = IndexRow(iFileId);
                string sTemp = Path.Combine(Path.GetTempPath(), "WRENCHTEMP", iFileId.ToString(), Convert.ToString(oRow["ORIGINAL_F_NAME"]));
                if (Copy(iFileId, sTemp, ref rsErr) < 1) return -1;
                File.SetAttributes(sTemp, FileAttributes.ReadOnly);
                return View(sTemp, ref rsErr);
            }
            catch (Exception ex)
            {
                return Fail(ex, "View_File", ref rsErr);
            }
        }

        /// <summary>As View_File, for a file of a document in the recycle bin.</summary>
        public int View_RecycleBinFile(int iFileId, ref string rsErr)
        {
            if (oTools.Query("SELECT IDOC_ID FROM DOC_INFO_DEL WHERE FILE_ID = @p0", iFileId).Rows.Count == 0)
            {
                rsErr = "The file " + iFileId + " is not in the recycle bin.";
                return -1;
            }
            return View_File(iFileId, ref rsErr);
        }

        // Shared folder paths ------------------------------------------------------------------------------
        /// <summary>
        /// Writes the shared folder at the start of rsPath (SYS_CONFIG.SHARED_DRIVE_PATH) as its drive letter
        /// (SHARED_DRIVE_LETTER), so every client stores the same form.
        /// </summary>
        public int replaceSharedPathWithDriveLetter(ref string rsPath, ref string rsErr)
        {
            return SwapSharedPath(ref rsPath, true, ref rsErr);
        }

        /// <summary>The reverse of replaceSharedPathWithDriveLetter.</summary>
        public int replaceDriveLetterWithSharedPath(ref string rsPath, ref string rsErr)
        {
            return SwapSharedPath(ref rsPath, false, ref rsErr);
        }

        private int SwapSharedPath(ref string rsPath, bool bToLetter, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT SHARED_DRIVE_PATH, SHARED_DRIVE_LETTER FROM SYS_CONFIG");
                if (oDt.Rows.Count == 0 || rsPath == null) return 1;
                string sShared = Convert.ToString(oDt.Rows[0]["SHARED_DRIVE_PATH"]).TrimEnd('\\', '/');
                string sLetter = Convert.ToString(oDt.Rows[0]["SHARED_DRIVE_LETTER"]).TrimEnd('\\', '/');
                if (sShared.Length == 0 || sLetter.Length == 0) return 1;
                string sFrom = bToLetter ? sShared : sLetter, sTo = bToLetter ? sLetter : sShared;
                int i = rsPath.IndexOf(sFrom, StringComparison.OrdinalIgnoreCase);
                while (i >= 0)
                {
                    rsPath = rsPath.Substring(0, i) + sTo + rsPath.Substring(i + sFrom.Length);
                    i = rsPath.IndexOf(sFrom, i + sTo.Length, StringComparison.OrdinalIgnoreCase);
                }
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "SwapSharedPath", ref rsErr);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>Members of Tools that the document tools (DocumentTools, CContentSearch, CDesktopSearch) call.</summary>
    public partial class Tools
    {
        /// <summary>Applications a feature may need on this machine.</summary>
        public enum ExternalApplication
        {
            AutoVue = 0
        }

        /// <summary>SYS_CONFIG fields read through get_SysConfigData.</summary>
        public enum SysConfig_FieldName
        {
            RECENT_ITEMS = 0
        }

        /// <summary>Whether long operations show the progress bar of the main window.</summary>
        public bool ShowProgressBar;

        /// <summary>The genealogy key of the document being added (for the vault's placement).</summary>
        public int GenoKey;

        /// <summary>Set while a check-out runs from a check-out template.</summary>
        public int iFromCheckoutTemplate;

        /// <summary>The plant of the login (PlantID of the login, as the document tools name it).</summary>
        public int miPlantID { get { return PlantID; } set { PlantID = value; } }

        private static readonly char[] IllegalFileNameChars = "\\/:*?\"<>|".ToCharArray();

        /// <summary>
        /// The text without the characters a Windows file name cannot hold; for a rooted path only its file name part
        /// is cleaned.
        /// </summary>
        public string RemoveIllegalCharacters_In_FileNames(string sName)
        {
            if (string.IsNullOrEmpty(sName)) return sName;
            if (Path.IsPathRooted(sName) && sName.IndexOfAny(new[] { '\\', '/' }) >= 0)
            {
                int iCut = Math.Max(sName.LastIndexOf('\\'), sName.LastIndexOf('/')) + 1;
                return sName.Substring(0, iCut) + RemoveIllegalCharacters_In_FileNames(sName.Substring(iCut));
            }
            StringBuilder oSb = new StringBuilder();
            foreach (char c in sName)
                if (Array.IndexOf(IllegalFileNameChars, c) < 0 && !char.IsControl(c)) oSb.Append(c);
            return oSb.ToString();
        }

        /// <summary>
        /// Takes the next id of the counter column sColumn of the one-row counters table sTable (CONFIG_DOC, SYS_COUNTERS,
        /// ...): riId gets the stored value and the column moves on by one. Returns 1 or -1.
        /// </summary>
        public int GetNextID(string sColumn, string sTable, ref int riId, ref string rsErr)
        {
            try
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(sColumn + sTable, "^[A-Za-z_0-9]+$")) throw new ArgumentException("Bad counter " + sTable + "." + sColumn);
                DataTable oDt = Query("UPDATE " + sTable + " SET " + sColumn + " = COALESCE(" + sColumn + ", 1) + 1 RETURNING " + sColumn + " - 1");
                if (oDt.Rows.Count == 0)
                {
                    Execute("INSERT INTO " + sTable + " (" + sColumn + ") VALUES (2)");
                    riId = 1;
                }
                else riId = Convert.ToInt32(oDt.Rows[0][0]);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "GetNextID", "Tools", "Shared");
                return -1;
            }
        }

        // Object log ---------------------------------------------------------------------------------------
        public int WriteLog(Enumerators.LogOperations eOperation, Enumerators.Objects eObject, int iObjectId, int iRevNo, int iStatus, string sDescription, ref string rsErr)
        {
            return WriteObjectLog(eOperation, eObject, iObjectId, iRevNo, iStatus, 0, sDescription, string.Empty, ref rsErr);
        }

        public int WriteLog(Enumerators.LogOperations eOperation, Enumerators.Objects eObject, int iObjectId, int iRevNo, int iVerNo, int iRefId,
            string sDescription, string sRemarks, ref string rsErr)
        {
            return WriteObjectLog(eOperation, eObject, iObjectId, iRevNo, iVerNo, iRefId, sDescription, sRemarks, ref rsErr);
        }

        public int WriteLog(Enumerators.LogOperations eOperation, Enumerators.Objects eObject, int iObjectId, int iRevNo, int iVerNo, int iRefId,
            string sDescription, ref string rsErr)
        {
            return WriteObjectLog(eOperation, eObject, iObjectId, iRevNo, iVerNo, iRefId, sDescription, string.Empty, ref rsErr);
        }

        public int WriteLog(Enumerators.LogOperations eOperation, Enumerators.Objects eObject, int iObjectId, int iRevNo, int iVerNo, string sDescription,
            int iObjectRevNo, ref string rsErr)
        {
            return WriteObjectLog(eOperation, eObject, iObjectId, iObjectRevNo, iVerNo, iRevNo, sDescription, string.Empty, ref rsErr);
        }

        /// <summary>One row of OBJECT_LOG: who did what to which object, and when.</summary>
        private int WriteObjectLog(Enumerators.LogOperations eOperation, Enumerators.Objects eObject, int iObjectId, int iRevNo, int iVerNo, int iRefId,
            string sDescription, string sRemarks, ref string rsErr)
        {
            try
            {
                Execute("INSERT INTO OBJECT_LOG (OPERATION, OBJECT_TYPE, OBJECT_ID, REV_NO, VER_NO, REF_ID, DESCRIPTION, REMARKS, LOGIN_NAME, LOG_ON) "
                    + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, GETDATE())",
                    (int)eOperation, (int)eObject, iObjectId, iRevNo, iVerNo, iRefId, sDescription ?? string.Empty, sRemarks ?? string.Empty, LoginName);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "WriteLog", "Tools", "Shared");
                return -1;
            }
        }

        // Files on this machine ----------------------------------------------------------------------------
        /// <summary>
        /// Whether the existing file sPath can be written: it is not read-only and no other program holds it (a folder:
        /// whether a file can be made in it). A file that does not exist cannot: rsMsg then reads "Supplied file does
        /// not exist.", otherwise the reason.
        /// </summary>
        public bool CanWrite(string sPath, ref string rsMsg)
        {
            try
            {
                string sLocal = Manager.LocalPath(sPath);
                if (Directory.Exists(sLocal))
                {
                    string sProbe = Path.Combine(sLocal, "~" + Guid.NewGuid().ToString("N") + ".tmp");
                    using (new FileStream(sProbe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose)) { }
                    return true;
                }
                if (!File.Exists(sLocal)) { rsMsg = "Supplied file does not exist."; return false; }
                if ((File.GetAttributes(sLocal) & FileAttributes.ReadOnly) != 0) { rsMsg = "The file " + sPath + " is read-only."; return false; }
                using (new FileStream(sLocal, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return true;
            }
            catch (Exception ex)
            {
                rsMsg = ex.Message;
                return false;
            }
        }

        /// <summary>Whether the existing file can be replaced: it is not held open by another program (read-only is cleared).</summary>
        public bool CanWriteForReadOnly(string sPath, ref string rsErr)
        {
            try
            {
                string sLocal = Manager.LocalPath(sPath);
                if (!File.Exists(sLocal)) return true;
                if ((File.GetAttributes(sLocal) & FileAttributes.ReadOnly) != 0) File.SetAttributes(sLocal, FileAttributes.Normal);
                using (new FileStream(sLocal, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return true;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Copies rsPath to a new folder under the system temp folder (for a file that cannot be read in place) and points
        /// rsPath at the copy; rsTempFile gets the copy, or the error. Returns 1 or -1.
        /// </summary>
        public int CopyFileToSystemTempFolder(ref string rsPath, string sFileName, ref string rsTempFile)
        {
            try
            {
                string sDir = Path.Combine(Path.GetTempPath(), "WRENCHTEMP", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(sDir);
                string sCopy = Path.Combine(sDir, string.IsNullOrEmpty(sFileName) ? Path.GetFileName(Manager.LocalPath(rsPath)) : sFileName);
                File.Copy(Manager.LocalPath(rsPath), sCopy, true);
                File.SetAttributes(sCopy, FileAttributes.Normal);
                rsPath = sCopy;
                rsTempFile = sCopy;
                return 1;
            }
            catch (Exception ex)
            {
                rsTempFile = ex.Message;
                return -1;
            }
        }

        /// <summary>Creates the folder (and its parents). Returns 1 or -1.</summary>
        public int CreateDirectoryInServer(string sPath, ref string rsErr)
        {
            try
            {
                Directory.CreateDirectory(Manager.LocalPath(sPath));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Lets every user of this machine have the access on the file (or folder) sPath, so that other users' clients
        /// can add to a shared file. On a file system without Windows access lists the file is made writable for all.
        /// </summary>
        public int ApplyWindowsSecurityToDirectory(string sPath, FileIOPermissionAccess eAccess, AccessControlType eType, ref string rsErr, bool bInherit)
        {
            try
            {
                string sLocal = Manager.LocalPath(sPath);
                if (!File.Exists(sLocal) && !Directory.Exists(sLocal)) return 1;
                if (File.Exists(sLocal)) File.SetAttributes(sLocal, File.GetAttributes(sLocal) & ~FileAttributes.ReadOnly);
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    FileSystemRights eRights = eAccess == FileIOPermissionAccess.Read ? FileSystemRights.Read : FileSystemRights.Modify;
                    var oUsers = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null);
                    FileInfo oFile = new FileInfo(sLocal);
                    FileSecurity oSec = oFile.GetAccessControl();
                    oSec.AddAccessRule(new FileSystemAccessRule(oUsers, eRights, eType));
                    oFile.SetAccessControl(oSec);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>The folder shared by the users' clients: SHARED_DRIVE_PATH of SYS_CONFIG, or the vault's "shared" folder.</summary>
        public string GetSharedDrivePath()
        {
            string sValue = string.Empty, sErr = string.Empty;
            try { GetFieldValue("SELECT SHARED_DRIVE_PATH FROM SYS_CONFIG", ref sValue, ref sErr); } catch { }
            return string.IsNullOrEmpty(sValue) ? Path.Combine(Manager.LocalPath(VaultPath), "shared") : sValue;
        }

        /// <summary>Extracts the zip file sZip into the folder sFolder. Returns 1 or -1.</summary>
        public int UnZipFolder(string sZip, string sFolder, ref string rsErr)
        {
            try
            {
                Directory.CreateDirectory(Manager.LocalPath(sFolder));
                ZipFile.ExtractToDirectory(Manager.LocalPath(sZip), Manager.LocalPath(sFolder));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        // Files in the vault -------------------------------------------------------------------------------
        /// <summary>
        /// Whether the file can be copied from the vault of this login's server: its FILE_INDEX row names a vault copy that
        /// is there. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int CanCopyFileToLocalServer(int iFileId, ref string rsErr)
        {
            try
            {
                DataTable oDt = Query("SELECT VAULT_PATH, UPLOAD_STATUS FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId);
                if (oDt.Rows.Count == 0) { rsErr = "The file " + iFileId + " is not in the vault."; return -1; }
                if (ConvertToInt(oDt.Rows[0]["UPLOAD_STATUS"]) == 0) { rsErr = "The file is not yet uploaded."; return -1; }
                if (!File.Exists(Manager.LocalPath(Convert.ToString(oDt.Rows[0]["VAULT_PATH"])))) { rsErr = "The vault copy of file " + iFileId + " is missing."; return -1; }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>As CanCopyFileToLocalServer, telling the user why a file cannot be copied. Returns 1 or -1.</summary>
        public int ValidateCopyFileToLocalServer(int iFileId)
        {
            string sErr = string.Empty;
            if (CanCopyFileToLocalServer(iFileId, ref sErr) == 1) return 1;
            MessageBox.Show(sErr, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return -1;
        }

        /// <summary>
        /// Checks the FILE_TYPES rows (PATH, FILE_TYPE) against the restricted file types (RESTRICTED_FILE_TYPES). Returns 1
        /// when all may be added, -1 with rsErr naming the refused files (shown when bShowMessage).
        /// </summary>
        public int GetRestrictedFileTypes(DataSet oDs, ref string rsErr, bool bShowMessage)
        {
            try
            {
                HashSet<string> oRestricted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataRow oRow in Query("SELECT FILE_TYPE FROM RESTRICTED_FILE_TYPES").Rows)
                    oRestricted.Add("." + Convert.ToString(oRow[0]).Trim().TrimStart('.'));
                List<string> oRefused = new List<string>();
                foreach (DataRow oRow in oDs.Tables["FILE_TYPES"].Rows)
                    if (oRestricted.Contains("." + Convert.ToString(oRow["FILE_TYPE"]).Trim().TrimStart('.')))
                        oRefused.Add(Path.GetFileName(Convert.ToString(oRow["PATH"])));
                if (oRefused.Count == 0) return 1;
                rsErr = WMsg.MsgManager.GetMessage("M_17431") + " " + string.Join(", ", oRefused);
                if (bShowMessage) MessageBox.Show(rsErr, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Whether a file of lSize bytes may be added: 1 within lMaxFileSizeAllowed (no limit when it is not positive),
        /// -1 with rsErr set otherwise (shown when bShowMessage).
        /// </summary>
        public int CheckFileSizeExceedsAllowedSize(long lSize, bool bShowMessage, ref string rsErr)
        {
            if (lMaxFileSizeAllowed <= 0 || lSize <= lMaxFileSizeAllowed) return 1;
            rsErr = WMsg.MsgManager.GetMessage("M_17432") + " " + lMaxFileSizeAllowed;
            if (bShowMessage) MessageBox.Show(rsErr, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return -1;
        }

        /// <summary>Queues a PDF of the file (PDF_CONVERSION_REQUEST) at the given priority. Returns 1 or -1.</summary>
        public int CreatePDFRequest(int iFileId, int iPriority, ref string rsErr)
        {
            try
            {
                QueuePdfRequest(iFileId, 0, 0, 0, iPriority);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>As CreatePDFRequest, without waiting for the queue to take it.</summary>
        public void CreatePDFRequestAsync(int iFileId, int iPriority, ref string rsErr)
        {
            CreatePDFRequest(iFileId, iPriority, ref rsErr);
        }

        /// <summary>The share type a new association of the given type starts with (SYS_CONFIG.DEFAULT_COMMENT_SHARE_TYPE for comments).</summary>
        public int GetDefaultCommentShareType(int iAssociationType)
        {
            if (iAssociationType != (int)NucleusEnumerators.Document.Association.Comment) return 0;
            string sValue = string.Empty, sErr = string.Empty;
            try { GetFieldValue("SELECT DEFAULT_COMMENT_SHARE_TYPE FROM SYS_CONFIG", ref sValue, ref sErr); } catch { }
            return ConvertToInt(sValue);
        }

        /// <summary>A field of SYS_CONFIG.</summary>
        public object get_SysConfigData(SysConfig_FieldName eField)
        {
            DataTable oDt = Query("SELECT " + eField + " FROM SYS_CONFIG");
            return oDt.Rows.Count == 0 ? null : oDt.Rows[0][0];
        }

        // Viewers and applications ------------------------------------------------------------------------
        /// <summary>Whether the application is set up for this suite: AutoVue where a viewer server is registered (VIEWER_SERVER_MSTR).</summary>
        public bool Is_ApplicationExists(ExternalApplication eApplication)
        {
            return Query("SELECT SERVER_ID FROM VIEWER_SERVER_MSTR").Rows.Count > 0;
        }

        /// <summary>Whether the program named in EXT_APPLICATION (a path, or a program on the PATH) is on this machine.</summary>
        public bool Is_ExtApplicationExists(DataSet oDs)
        {
            foreach (DataRow oRow in oDs.Tables[0].Rows)
            {
                string sApp = Manager.LocalPath(Convert.ToString(oRow["EXT_APPLICATION"]).Trim());
                if (sApp.Length == 0) continue;
                if (File.Exists(sApp)) return true;
                foreach (string sDir in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
                    if (sDir.Length > 0 && (File.Exists(Path.Combine(sDir, sApp)) || File.Exists(Path.Combine(sDir, sApp + ".exe")))) return true;
            }
            return false;
        }

        /// <summary>The viewer server's name, address, shared folder and IP address (VIEWER_SERVER_MSTR).</summary>
        public int GetViewerServerDetails(int iServerId, ref string rsServerName, ref string rsUrl, ref string rsUncPath, ref string rsIpAddress)
        {
            DataTable oDt = Query("SELECT SERVER_NAME, URL, UNC_PATH, IP_ADDRESS FROM VIEWER_SERVER_MSTR WHERE SERVER_ID = @p0", iServerId);
            if (oDt.Rows.Count == 0) return -1;
            rsServerName = Convert.ToString(oDt.Rows[0]["SERVER_NAME"]);
            rsUrl = Convert.ToString(oDt.Rows[0]["URL"]);
            rsUncPath = Convert.ToString(oDt.Rows[0]["UNC_PATH"]);
            rsIpAddress = Convert.ToString(oDt.Rows[0]["IP_ADDRESS"]);
            return 1;
        }

        /// <summary>Opens the task's details in the main window.</summary>
        public void Show_TaskDetails(int iTaskId)
        {
            if (oIShowObj != null) oIShowObj.ShowTaskDetails(iTaskId, 0);
        }

        /// <summary>
        /// Stores the markup file(s) at sMarkupPath (a file, or a folder of them) as markups of the document at the revision
        /// (associations of type Markup). roDs gets one row per markup: MARKUP_ID, MARKUP_DESC, MARKUP_FILE_NAME. Returns 1 or -1.
        /// </summary>
        public int SaveMarkup(int iDocId, int iRevNo, int iVerNo, int iRunId, int iRoutingId, int iRoutingSubId, string sMarkupPath, int iServerId,
            object oServerRoot, string sLoginName, ref DataSet roDs, ref string rsErr)
        {
            return SaveMarkup(iDocId, 0, iRevNo, iVerNo, iRunId, iRoutingId, iRoutingSubId, sMarkupPath, iServerId, oServerRoot, sLoginName, ref roDs, ref rsErr);
        }

        /// <summary>As SaveMarkup, for an object of the given type (LINK_OBJECT_TYPE).</summary>
        public int SaveMarkup(int iObjectId, int iObjectType, int iRevNo, int iVerNo, int iRunId, int iRoutingId, int iRoutingSubId, string sMarkupPath,
            int iServerId, object oServerRoot, string sLoginName, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                string sLocal = Manager.LocalPath(sMarkupPath);
                string[] saFiles = Directory.Exists(sLocal) ? Directory.GetFiles(sLocal) : File.Exists(sLocal) ? new[] { sLocal } : new string[0];
                if (saFiles.Length == 0) throw new FileNotFoundException("No markup file was made.");
                roDs = new DataSet();
                DataTable oOut = roDs.Tables.Add("MARKUP");
                oOut.Columns.Add("MARKUP_ID", typeof(int));
                oOut.Columns.Add("MARKUP_DESC", typeof(string));
                oOut.Columns.Add("MARKUP_FILE_NAME", typeof(string));
                Tools oMe = this;
                Nucleus_GateWay.cDocument oDoc = new Nucleus_GateWay.cDocument(ref oMe);
                Nucleus_GateWay.cFileManager oFm = new Nucleus_GateWay.cFileManager(ref oMe);
                foreach (string sFile in saFiles)
                {
                    string sUrl = string.Empty;
                    int iSize = 0;
                    if (oFm.UploadFile(sFile, ref sUrl, ref iSize, ref rsErr) < 1) return -1;
                    DataSet oIn = null;
                    oDoc.GetSchemaAddAssoDocument(ref oIn, ref rsErr);
                    oIn.Tables["INPUT_MAIN"].Rows.Add(oIn.Tables["INPUT_MAIN"].NewRow());
                    DataRow oMain = oIn.Tables["INPUT_MAIN"].Rows[0];
                    oMain["PROCESS_ID"] = 1;
                    oMain["MAIN_DOC_ID"] = iObjectId;
                    oMain["MAIN_DOC_REV_NO"] = iRevNo;
                    oMain["LINK_OBJECT_TYPE"] = iObjectType;
                    DataRow oAtt = oIn.Tables["INPUT_DOC_ATTACHMENTS"].NewRow();
                    string sDesc = "Markup created by: " + sLoginName + " on " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);
                    oAtt["PROCESS_ID"] = 1;
                    oAtt["ASSO_TYPE"] = (int)NucleusEnumerators.Document.Association.Markup;
                    oAtt["FILE_NAME"] = Path.GetFileName(sFile);
                    oAtt["TEMP_FILE_URL"] = sUrl;
                    oAtt["SOURCE_LOCATION"] = sFile;
                    oAtt["DESCRIPTION"] = sDesc;
                    oAtt["RUN_ID"] = iRunId;
                    oAtt["ROUTING_ID"] = iRoutingId;
                    oAtt["ROUTING_SUB_ID"] = iRoutingSubId;
                    oIn.Tables["INPUT_DOC_ATTACHMENTS"].Rows.Add(oAtt);
                    if (oDoc.AddAssoDocument(ref oIn, ref rsErr) != NucleusEnumerators.ReturnCode_Nucleus.Success) return -1;
                    oOut.Rows.Add(oAtt["DOC_ID_ASSO"], sDesc, Path.GetFileName(sFile));
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "SaveMarkup", "Tools", "Shared");
                return -1;
            }
        }

        /// <summary>Shows the message to the user and writes it to the error log.</summary>
        public void ShowMessage(string sMessage, bool bLog, string sClass, string sMethod)
        {
            if (bLog) ErrorLog(sMessage, sMessage, sMethod, sClass, "Utilities");
            MessageBox.Show(sMessage, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>True where the text is a number.</summary>
        public static bool IsNumeric(string sValue)
        {
            double d;
            return double.TryParse(sValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d);
        }

        // Searching the vault ----------------------------------------------------------------------------
        /// <summary>
        /// The vault's files whose text holds sText (case ignored), in file-name order: the vault folder itself is searched.
        /// </summary>
        private List<string> SearchVault(string sText)
        {
            List<string> oHits = new List<string>();
            string sVault = Manager.LocalPath(VaultPath);
            if (string.IsNullOrEmpty(sText) || !Directory.Exists(sVault)) return oHits;
            foreach (string sFile in Directory.GetFiles(sVault).OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    string sContent = File.ReadAllText(sFile, Encoding.UTF8);
                    if (sContent.IndexOf(sText, StringComparison.OrdinalIgnoreCase) >= 0) oHits.Add(sFile);
                }
                catch { }
            }
            return oHits;
        }

        /// <summary>
        /// A page of the content search: iStart the first hit to give, iPageSize how many. roDs gets RESULTS (COUNT, the
        /// hits on this page) and RESULT (URL, TITLE) - the vault files holding the text. Returns 1 or -1.
        /// </summary>
        public int ContentSearch(string sText, int iStart, int iPageSize, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                List<string> oPage = SearchVault(sText).Skip(Math.Max(iStart, 0)).Take(iPageSize).ToList();
                roDs = new DataSet();
                DataTable oCount = roDs.Tables.Add("RESULTS");
                oCount.Columns.Add("COUNT", typeof(int));
                oCount.Rows.Add(oPage.Count);
                DataTable oResult = roDs.Tables.Add("RESULT");
                oResult.Columns.Add("URL", typeof(string));
                oResult.Columns.Add("TITLE", typeof(string));
                foreach (string sFile in oPage) oResult.Rows.Add(sFile, Path.GetFileName(sFile));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// The desktop index search: where Windows Search cannot be had, the vault folder's files holding the text, at most
        /// iCount, as ITEM_PATH rows of roDs.Tables[0]. Returns 1 or -1.
        /// </summary>
        public int DesktopSearch(string sText, int iCount, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                if (roDs == null) roDs = new DataSet();
                if (roDs.Tables.Count == 0) roDs.Tables.Add();
                if (!roDs.Tables[0].Columns.Contains("ITEM_PATH")) roDs.Tables[0].Columns.Add("ITEM_PATH", typeof(string));
                foreach (string sFile in SearchVault(sText).Take(iCount > 0 ? iCount : int.MaxValue))
                {
                    DataRow oRow = roDs.Tables[0].NewRow();
                    oRow["ITEM_PATH"] = sFile;
                    roDs.Tables[0].Rows.Add(oRow);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}

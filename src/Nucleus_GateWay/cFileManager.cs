using System;
using System.Data;
using System.IO;
using Shared;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The file transfer side of the gateway. UploadFile puts a local file into the vault's upload folder and gives its
    /// address, which cDocument (ManageFile, Replace, AddAssoDocument) then stores under a FILE_ID; DownloadFile copies a
    /// vault address (a FILE_URL the gateway gave) to a local path. Methods return 1 on success, -1 with the error set.
    /// </summary>
    public partial class cFileManager
    {
        private Tools oTools;

        public cFileManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>The vault folder that holds uploaded files until the gateway stores them.</summary>
        public static string UploadFolder(Tools oTools)
        {
            return Path.GetFullPath(Path.Combine(Manager.LocalPath(oTools.VaultPath), "upload"));
        }

        /// <summary>
        /// Uploads sLocalPath: rsFileUrl gets its address in the vault's upload folder and riFileSize its length in bytes.
        /// </summary>
        public int UploadFile(string sLocalPath, ref string rsFileUrl, ref int riFileSize, ref string rsErr, int iGenoKey = 0, object oProgress = null)
        {
            try
            {
                string sSource = Manager.LocalPath(sLocalPath);
                if (!File.Exists(sSource)) throw new FileNotFoundException("The file " + sLocalPath + " does not exist.");
                string sFolder = UploadFolder(oTools);
                Directory.CreateDirectory(sFolder);
                string sTarget = Path.Combine(sFolder, Guid.NewGuid().ToString("N") + Path.GetExtension(sSource));
                File.Copy(sSource, sTarget, true);
                File.SetAttributes(sTarget, FileAttributes.Normal);
                rsFileUrl = sTarget;
                riFileSize = (int)Math.Min(int.MaxValue, new FileInfo(sTarget).Length);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "UploadFile", "cFileManager", "Nucleus_GateWay");
                return -1;
            }
        }

        /// <summary>
        /// Copies the vault address sFileUrl to sTargetPath (replacing a file there); without an address the stored file
        /// iFileId is copied.
        /// </summary>
        public int DownloadFile(string sFileUrl, string sTargetPath, ref string rsErr, int iFileId, object oProgress = null)
        {
            try
            {
                string sTarget = Manager.LocalPath(sTargetPath);
                string sSource = Manager.LocalPath(sFileUrl);
                if (string.IsNullOrEmpty(sSource))
                {
                    if (iFileId <= 0) throw new Exception("No file is given to download.");
                    string sErr = string.Empty;
                    if (new FileManager.FileManager(ref oTools).Copy(iFileId, sTargetPath, ref sErr) < 1) throw new Exception(sErr);
                    return 1;
                }
                if (!File.Exists(sSource)) throw new FileNotFoundException("The vault copy of file " + iFileId + " is missing.");
                string sDir = Path.GetDirectoryName(Path.GetFullPath(sTarget));
                if (!Directory.Exists(sDir)) Directory.CreateDirectory(sDir);
                if (File.Exists(sTarget)) File.SetAttributes(sTarget, FileAttributes.Normal);
                File.Copy(sSource, sTarget, true);
                File.SetAttributes(sTarget, FileAttributes.Normal);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "DownloadFile", "cFileManager", "Nucleus_GateWay");
                return -1;
            }
        }
    }
}

using System;
using System.Data;
using System.IO;
using Shared;
using Shared.NucleusEnumerators.Document;

namespace FileManager
{
    /// <summary>
    /// The file vault: every file the suite keeps has a FILE_INDEX row (its FILE_ID) and a copy in the vault folder
    /// of the settings (oTools.VaultPath), named by its FILE_ID. Methods return 1 on success, -1 with rsErr set.
    /// </summary>
    public partial class FileManager
    {
        private Tools oTools;

        public FileManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Adds the file to the vault under a new FILE_ID, handed back in riFileId.</summary>
        public int Save(ref int riFileId, string sSourcePath, ref string rsErr, bool bEncrypt, DocumentType eDocType)
        {
            return Save(ref riFileId, sSourcePath, Path.GetFileName(Manager.LocalPath(sSourcePath)), ref rsErr, bEncrypt, (int)eDocType, false);
        }

        /// <summary>Adds the file to the vault under a new FILE_ID, keeping sFileName as its original name.</summary>
        public int Save(ref int riFileId, string sSourcePath, string sFileName, ref string rsErr, bool bEncrypt, int iDocType, bool bNewFile)
        {
            int iFileId = -1;
            try
            {
                sSourcePath = Manager.LocalPath(sSourcePath);
                if (!File.Exists(sSourcePath)) throw new FileNotFoundException("The file " + sSourcePath + " does not exist.");
                DataTable oDt = oTools.Query("INSERT INTO FILE_INDEX (ORIGINAL_F_NAME, FILE_TYPE, DOC_TYPE, SERVER_ID, UPLOAD_STATUS, STORED_BY, STORED_ON) "
                    + "VALUES (@p0, @p1, @p2, @p3, 1, @p4, GETDATE()) RETURNING FILE_ID",
                    sFileName, Path.GetExtension(sFileName).ToUpperInvariant(), iDocType, oTools.ServerID, oTools.LoginName);
                iFileId = Convert.ToInt32(oDt.Rows[0][0]);
                string sVaultFile = VaultFile(iFileId, sFileName);
                File.Copy(sSourcePath, sVaultFile, true);
                oTools.Execute("UPDATE FILE_INDEX SET VAULT_PATH = @p0 WHERE FILE_ID = @p1", sVaultFile, iFileId);
                riFileId = iFileId;
                return 1;
            }
            catch (Exception ex)
            {
                if (iFileId > 0) try { oTools.Execute("DELETE FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId); } catch { }
                return Fail(ex, "Save", ref rsErr);
            }
        }

        /// <summary>
        /// Copies the vault file out to sTargetPath (a file path, or a folder that gets the file under its original
        /// name), replacing a file already there.
        /// </summary>
        public int Copy(int iFileId, string sTargetPath, ref string rsErr, int? iCopyOption = null)
        {
            try
            {
                DataRow oRow = IndexRow(iFileId);
                string sTarget = Manager.LocalPath(sTargetPath);
                if (Directory.Exists(sTarget)) sTarget = Path.Combine(sTarget, Convert.ToString(oRow["ORIGINAL_F_NAME"]));
                string sDir = Path.GetDirectoryName(Path.GetFullPath(sTarget));
                if (!Directory.Exists(sDir)) Directory.CreateDirectory(sDir);
                if (File.Exists(sTarget)) File.SetAttributes(sTarget, FileAttributes.Normal);
                File.Copy(StoredFile(oRow), sTarget, true);
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "Copy", ref rsErr);
            }
        }

        /// <summary>Replaces the vault file of iFileId with the file at sSourcePath.</summary>
        public int Overwrite(int iFileId, string sSourcePath, ref string rsErr)
        {
            try
            {
                sSourcePath = Manager.LocalPath(sSourcePath);
                if (!File.Exists(sSourcePath)) throw new FileNotFoundException("The file " + sSourcePath + " does not exist.");
                DataRow oRow = IndexRow(iFileId);
                string sVaultFile = Convert.ToString(oRow["VAULT_PATH"]);
                if (sVaultFile.Length == 0) sVaultFile = VaultFile(iFileId, Convert.ToString(oRow["ORIGINAL_F_NAME"]));
                File.Copy(sSourcePath, sVaultFile, true);
                oTools.Execute("UPDATE FILE_INDEX SET VAULT_PATH = @p0, UPLOAD_STATUS = 1 WHERE FILE_ID = @p1", sVaultFile, iFileId);
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "Overwrite", ref rsErr);
            }
        }

        /// <summary>Removes the file from the vault: its FILE_INDEX row and its stored copy.</summary>
        public int Delete(int iFileId, ref string rsErr)
        {
            try
            {
                DataRow oRow = IndexRow(iFileId);
                oTools.Execute("DELETE FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId);
                string sVaultFile = Convert.ToString(oRow["VAULT_PATH"]);
                if (sVaultFile.Length > 0 && File.Exists(sVaultFile)) File.Delete(sVaultFile);
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "Delete", ref rsErr);
            }
        }

        /// <summary>Adds a copy of the vault file of iFileId under a new FILE_ID, handed back in riNewFileId.</summary>
        public int Clone(int iFileId, ref int riNewFileId, ref string rsErr)
        {
            try
            {
                DataRow oRow = IndexRow(iFileId);
                string sFileName = Convert.ToString(oRow["ORIGINAL_F_NAME"]);
                int iDocType = oTools.ConvertToInt(oRow["DOC_TYPE"]);
                return Save(ref riNewFileId, StoredFile(oRow), sFileName, ref rsErr, false, iDocType, true);
            }
            catch (Exception ex)
            {
                return Fail(ex, "Clone", ref rsErr);
            }
        }

        private DataRow IndexRow(int iFileId)
        {
            DataTable oDt = oTools.Query("SELECT FILE_ID, ORIGINAL_F_NAME, DOC_TYPE, VAULT_PATH FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId);
            if (oDt.Rows.Count == 0) throw new Exception("The file " + iFileId + " is not in the vault.");
            return oDt.Rows[0];
        }

        private static string StoredFile(DataRow oRow)
        {
            string sVaultFile = Manager.LocalPath(Convert.ToString(oRow["VAULT_PATH"]));
            if (sVaultFile.Length == 0 || !File.Exists(sVaultFile))
                throw new FileNotFoundException("The vault copy of file " + oRow["FILE_ID"] + " is missing.");
            return sVaultFile;
        }

        private string VaultFile(int iFileId, string sFileName)
        {
            string sVault = Manager.LocalPath(oTools.VaultPath);
            if (!Directory.Exists(sVault)) Directory.CreateDirectory(sVault);
            return Path.Combine(sVault, iFileId + "_" + Path.GetFileName(sFileName));
        }

        private int Fail(Exception ex, string sMethod, ref string rsErr)
        {
            rsErr = ex.Message;
            oTools.ErrorLog(ex.ToString(), ex.Message, sMethod, "FileManager", "FileManager");
            return -1;
        }
    }
}

using Shared.NucleusEnumerators.Document;

namespace Shared.Document
{
    /// <summary>
    /// The suite's shared document helpers that the saved-layout dialog (frmCustomView) uses: a layout file is kept in
    /// the vault (FileManager) under a FILE_ID. Methods return 1, or -1 with rsErr set.
    /// </summary>
    public class DocumentTools
    {
        private Tools oTools;

        public DocumentTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Adds the file at sFilePath to the vault; its new FILE_ID in riFileId.</summary>
        public int Add_File(ref int riFileId, string sFilePath, ref string rsErr, DocumentType eDocType)
        {
            return new FileManager.FileManager(ref oTools).Save(ref riFileId, sFilePath, ref rsErr, false, eDocType);
        }

        /// <summary>Replaces the vault file iFileId with the file at sFilePath.</summary>
        public int Replace_File(int iFileId, string sFilePath, ref string rsErr)
        {
            return new FileManager.FileManager(ref oTools).Overwrite(iFileId, sFilePath, ref rsErr);
        }

        /// <summary>Copies the vault file iFileId to rsTargetPath.</summary>
        public int Copy_File(int iFileId, ref string rsTargetPath, ref string rsErr)
        {
            return new FileManager.FileManager(ref oTools).Copy(iFileId, rsTargetPath, ref rsErr);
        }

        /// <summary>Removes the vault file iFileId.</summary>
        public int Remove_File(int iFileId, ref string rsErr)
        {
            return new FileManager.FileManager(ref oTools).Delete(iFileId, ref rsErr);
        }
    }
}

namespace Shared
{
    public partial class Tools
    {
        /// <summary>What a folder dialog (frmAddFolder, frmCreateRule) is opened for.</summary>
        public enum FolderPurpose
        {
            CreateNewFolder = 0,
            SelectFolder = 1,
            AddFolderFromUtilities = 2
        }
    }
}

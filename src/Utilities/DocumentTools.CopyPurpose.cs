namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>What the files of a document's references are copied out for.</summary>
        public enum CopyPurpose
        {
            View = 0,
            Copy = 1,
            Checkout = 2,
            PDFConvertion = 3
        }
    }
}

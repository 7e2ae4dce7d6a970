namespace Shared
{
    /// <summary>Enumerations of the suite's shared code.</summary>
    public partial class Enumerators
    {
        /// <summary>Object kinds; a genealogy row's OBJECT column holds one of these.</summary>
        public enum Objects
        {
            Part = 0,
            Document = 1,
            PAD_DOC = 1,
            ORDER = 2,
            ORDER_REVISION = 3,
            TRANSMITTAL = 4,
            WorkBreakdownStructure = 5
        }
    }
}

// Stand-in for AppLink.WrenchPDFLink, the suite's bridge that has the file's host program (Excel, Word,
// ...) print a document to PDF. It answers as a machine without those programs does: nothing is converted.
using Shared;

namespace AppLink
{
    public class WrenchPDFLink
    {
        public WrenchPDFLink(ref Tools roTools)
        {
        }

        public int ConvertToPDF(string sFilePath, int iFileId, ref string rsPDFPath, ref string rsErr)
        {
            rsErr = "No program on this machine converts " + System.IO.Path.GetFileName(sFilePath) + " to PDF.";
            return -1;
        }
    }
}

// Stand-in for AppLink.Word_Interface, the suite's bridge into Microsoft Word (a host program).
// It answers as a machine without Word does: the document's properties cannot be read or written.
using System.Data;
using Shared;

namespace AppLink
{
    public class Word_Interface
    {
        private const string sNoWord = "Microsoft Word is not installed on this machine.";

        public Word_Interface(ref Tools roTools)
        {
        }

        public int Word_GetValues(string sFilePath, ref DataSet roDsValues, ref string rsErr)
        {
            rsErr = sNoWord;
            return -1;
        }

        public int Word_SetValues(string sFilePath, ref DataSet roDsValues, ref string rsErr)
        {
            rsErr = sNoWord;
            return -1;
        }
    }
}

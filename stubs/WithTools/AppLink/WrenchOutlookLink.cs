// Stand-in for AppLink.WrenchOutlookLink, the suite's bridge into Microsoft Outlook (a host program).
// It answers as a machine without Outlook does: Outlook cannot be connected to or started.
using System.Collections.Generic;

namespace AppLink
{
    /// <summary>
    /// Each method ignores its arguments, sends or fills nothing, sets rsErr to the not-installed
    /// text and returns NOT_AVAILABLE; roValues and rsStyle come back as passed.
    /// </summary>
    public class WrenchOutlookLink
    {
        public enum ReturnCodes
        {
            SUCCESS = 1,
            Success = 1,
            NOT_AVAILABLE = -1
        }

        private const string sNoOutlook = "Microsoft Outlook is not installed on this machine.";

        public ReturnCodes ConnectToOutlook(ref string rsErr)
        {
            rsErr = sNoOutlook;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes StartOutlook(ref string rsErr)
        {
            rsErr = sNoOutlook;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes OpenMSG(string sFilePath, ref string rsErr)
        {
            rsErr = sNoOutlook;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes InsertValuesToBookMarks(ref Dictionary<string, string> roValues, ref string rsErr)
        {
            rsErr = sNoOutlook;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes InsertValuesToBookMarksAndSubject(ref Dictionary<string, string> roValues, string sSubject, ref string rsErr)
        {
            rsErr = sNoOutlook;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes SendMail(string sTo, string sCC, ref string rsStyle, string sBCC, string sSubject, string sMessage,
            int iImportance, string[] asAttachments, string sAction, int iDocMail, ref string rsErr, bool bHTMLBody)
        {
            rsErr = sNoOutlook;
            return ReturnCodes.NOT_AVAILABLE;
        }
    }
}

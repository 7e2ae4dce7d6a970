// Stand-in for AppLink.WrenchInventorLink, the suite's bridge into Autodesk Inventor (a host program).
// It answers as a machine without Inventor does: it cannot be started.
namespace AppLink
{
    /// <summary>
    /// Each method ignores its arguments, sets rsErr to the not-installed text and returns
    /// NOT_AVAILABLE; nothing is opened, saved or closed.
    /// </summary>
    public class WrenchInventorLink
    {
        public enum ReturnCodes
        {
            SUCCESS = 1,
            NOT_AVAILABLE = -1
        }

        public enum ShowMode
        {
            WINDOW_VISIBLE
        }

        private const string sNoInventor = "Autodesk Inventor is not installed on this machine.";

        public ReturnCodes StartInventor(ShowMode eShowMode, ref string rsErr)
        {
            rsErr = sNoInventor;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes OpenFile(string sFilePath, ref string rsErr)
        {
            rsErr = sNoInventor;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes SetAttributeValue(string sContainer, string sValue, ref string rsErr)
        {
            rsErr = sNoInventor;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes SaveDocument(ref string rsErr)
        {
            rsErr = sNoInventor;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes CloseDocument(ref string rsErr)
        {
            rsErr = sNoInventor;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes QuitApplication(ref string rsErr)
        {
            rsErr = sNoInventor;
            return ReturnCodes.NOT_AVAILABLE;
        }
    }
}

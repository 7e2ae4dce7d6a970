// Stand-in for AppLink.WrenchSolidWorksLink, the suite's bridge into SolidWorks (a host program).
// It answers as a machine without SolidWorks does: it cannot be started.
namespace AppLink
{
    /// <summary>
    /// Each method ignores its arguments, sets rsErr to the not-installed text and returns
    /// NOT_AVAILABLE; no attribute is set and nothing is saved.
    /// </summary>
    public class WrenchSolidWorksLink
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

        private const string sNoSolidWorks = "SolidWorks is not installed on this machine.";

        public ReturnCodes StartSolidWorks(ShowMode eShowMode, ref string rsErr)
        {
            rsErr = sNoSolidWorks;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes OpenFile(string sFilePath, ref string rsErr)
        {
            rsErr = sNoSolidWorks;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes SetAttributeValue(string sLocation, string sContainer, string sValue, ref string rsErr)
        {
            rsErr = sNoSolidWorks;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes SaveDocument(ref string rsErr)
        {
            rsErr = sNoSolidWorks;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes CloseDocument(string sFilePath, ref string rsErr)
        {
            rsErr = sNoSolidWorks;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes QuitApplication(ref string rsErr)
        {
            rsErr = sNoSolidWorks;
            return ReturnCodes.NOT_AVAILABLE;
        }
    }
}

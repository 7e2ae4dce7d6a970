// Stand-in for AppLink.WrenchSolidEdgeLink, the suite's bridge into Solid Edge (a host program).
// It answers as a machine without Solid Edge does: it cannot be connected to or started.
namespace AppLink
{
    /// <summary>
    /// Each method ignores its arguments, sets rsErr to the not-installed text and returns
    /// NOT_AVAILABLE; no attribute is set and nothing is closed.
    /// </summary>
    public class WrenchSolidEdgeLink
    {
        public enum ReturnCodes
        {
            RCOK = 1,
            NOT_AVAILABLE = -1
        }

        public enum ShowMode
        {
            ModeInvisible
        }

        public enum SaveMode
        {
            SAVE_CHANGES
        }

        private const string sNoSolidEdge = "Solid Edge is not installed on this machine.";

        public ReturnCodes ConnectToSolidEdge(ShowMode eShowMode, ref string rsErr)
        {
            rsErr = sNoSolidEdge;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes StartSolidEdge(ShowMode eShowMode, ref string rsErr)
        {
            rsErr = sNoSolidEdge;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes OpenFile(string sFilePath, ref string rsErr)
        {
            rsErr = sNoSolidEdge;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes SetAttributeValue(string sLocation, string sContainer, string sValue, ref string rsErr)
        {
            rsErr = sNoSolidEdge;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes CloseDocument(SaveMode eSaveMode, ref string rsErr)
        {
            rsErr = sNoSolidEdge;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes QuitApplication(ref string rsErr)
        {
            rsErr = sNoSolidEdge;
            return ReturnCodes.NOT_AVAILABLE;
        }
    }
}

// Stand-in for AppLink.WrenchMicrostationLink, the suite's bridge into MicroStation (a host program).
// It answers as a machine without MicroStation does: it cannot be connected to or started.
using System.Data;

namespace AppLink
{
    /// <summary>
    /// Each method ignores its arguments, sets rsErr to the not-installed text and returns
    /// NOT_AVAILABLE; roDsTags comes back as passed and no tag is updated.
    /// </summary>
    public class WrenchMicrostationLink
    {
        public enum ReturnCodes
        {
            SUCCESS = 1,
            NOT_AVAILABLE = -1
        }

        public enum ShowMode
        {
            WINDOW_VISIBLE,
            HIDE
        }

        public enum SaveMode
        {
            SAVE_ALWAYS
        }

        private const string sNoMicroStation = "MicroStation is not installed on this machine.";

        public ReturnCodes ConnectToMStation(ShowMode eShowMode, ref string rsErr)
        {
            rsErr = sNoMicroStation;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes StartMStation(ShowMode eShowMode, ref string rsErr)
        {
            rsErr = sNoMicroStation;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes OpenFile(string sFilePath, ref string rsErr)
        {
            rsErr = sNoMicroStation;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes ResetPath(ref string rsErr)
        {
            rsErr = sNoMicroStation;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes UpdateTags(ref DataSet roDsTags, ref string rsErr)
        {
            rsErr = sNoMicroStation;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes CloseDocument(SaveMode eSaveMode, ref string rsErr)
        {
            rsErr = sNoMicroStation;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes QuitApplication(ref string rsErr)
        {
            rsErr = sNoMicroStation;
            return ReturnCodes.NOT_AVAILABLE;
        }
    }
}

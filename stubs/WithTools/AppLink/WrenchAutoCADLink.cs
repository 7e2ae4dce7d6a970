// Stand-in for AppLink.WrenchAutoCADLink, the suite's bridge into AutoCAD (a host program).
// It answers as a machine without AutoCAD does: AutoCAD cannot be started, so nothing is opened or written.
using System.Data;
using Shared;

namespace AppLink
{
    /// <summary>
    /// Each method ignores its arguments, sets rsErr to the not-installed text and returns
    /// NOT_AVAILABLE, or -1 for the two DataSet calls; raoBlockAttributes and roDsValues come back
    /// as passed.
    /// </summary>
    public class WrenchAutoCADLink
    {
        // The callers name the same codes and modes under several spellings.
        public enum ReturnCodes
        {
            SUCCESS = 1,
            Pass = 1,
            enm_ReturnOk = 1,
            NOT_AVAILABLE = -1
        }

        public enum ShowMode
        {
            Show,
            HIDE,
            enm_ShowModeMinimized
        }

        public enum SaveMode
        {
            Save,
            YES,
            enm_SaveModeNoSave
        }

        public enum AcadSpace
        {
            ModelSpace,
            PaperSpace
        }

        private const string sNoAutoCAD = "AutoCAD is not installed on this machine.";

        public WrenchAutoCADLink()
        {
        }

        public WrenchAutoCADLink(ref Tools roTools)
        {
        }

        public ReturnCodes StartAutoCAD(ShowMode eShowMode, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes StartAutoCAD(ShowMode eShowMode, ref bool rbStarted, ref string rsErr)
        {
            // rbStarted is set false on every call.
            rbStarted = false;
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes OpenFile(string sFilePath, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes ResetPath(ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes GetBlocks(string sBlockName, ref object[] raoBlockAttributes, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes SetAttributeValue(string sBlockName, string sTag, string sValue, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes InsertImage(string sBlockName, string sTag, string sImagePath, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes InsertBlock(AcadSpace eSpace, int iLayout, string sBlockPath, double[] adInsertPoint, double[] adScale,
            double dRotation, string sBlockName, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes CloseDocument(SaveMode eSaveMode, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public ReturnCodes QuitApplication(ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return ReturnCodes.NOT_AVAILABLE;
        }

        public int AutoCAD_GetValues(string sFilePath, ref DataSet roDsValues, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return -1;
        }

        public int AutoCAD_SetValues(string sFilePath, ref DataSet roDsValues, ref string rsErr)
        {
            rsErr = sNoAutoCAD;
            return -1;
        }
    }
}

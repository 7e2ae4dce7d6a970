// Stand-in for AppLink.WrenchExcelLink, the suite's bridge into Microsoft Excel (a host program).
// Its one member the callers use, the sheet names of a workbook, is read for real from the file with NPOI.
using System.IO;
using NPOI.SS.UserModel;

namespace AppLink
{
    public class WrenchExcelLink
    {
        public string[] GetExcelSheetNamesSSG(string sFileName)
        {
            IWorkbook oWorkbook = OpenWorkbook(sFileName);
            string[] asNames = new string[oWorkbook.NumberOfSheets];
            for (int i = 0; i < asNames.Length; i++)
                asNames[i] = oWorkbook.GetSheetName(i);
            return asNames;
        }

        /// <summary>Opens an .xls or .xlsx/.xlsm workbook, also while another program has it open.</summary>
        internal static IWorkbook OpenWorkbook(string sFileName)
        {
            using (FileStream oStream = new FileStream(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return WorkbookFactory.Create(oStream);
        }
    }
}

// Stand-in for AppLink.ExcelInterface, the suite's bridge into Microsoft Excel (a host program).
// Done for real on the file with NPOI (.xls and .xlsx/.xlsm): GetExcelDataToDataSetSSG (reads the first sheet
// into a DataSet) and GenerateExcelTemplateforBulkPersonalFoldersSSG (writes a bulk-import template).
// Answer as a machine without Excel does ("not installed", -1), since reading or writing a workbook's document
// properties needs Excel itself: Excel_GetValues, Excel_SetValues and Excel_SetValuesSSG. The constructor keeps nothing.
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Shared;

namespace AppLink
{
    public class ExcelInterface
    {
        private const string sNoExcel = "Microsoft Excel is not installed on this machine.";

        public ExcelInterface(ref Tools roTools)
        {
        }

        /// <summary>Reads the first sheet: its first row names the columns, every further non-blank row is a row of text.</summary>
        public int GetExcelDataToDataSetSSG(string sFileName, ref DataSet roDataSet)
        {
            try
            {
                ISheet oSheet = WrenchExcelLink.OpenWorkbook(sFileName).GetSheetAt(0);
                DataFormatter oFormatter = new DataFormatter();
                DataTable oTable = new DataTable(oSheet.SheetName);
                IRow oHeader = oSheet.GetRow(oSheet.FirstRowNum);
                if (oHeader != null)
                {
                    for (int iCol = 0; iCol < oHeader.LastCellNum; iCol++)
                        oTable.Columns.Add(oFormatter.FormatCellValue(oHeader.GetCell(iCol)).Trim(), typeof(string));
                }
                for (int iRow = oSheet.FirstRowNum + 1; iRow <= oSheet.LastRowNum; iRow++)
                {
                    IRow oRow = oSheet.GetRow(iRow);
                    if (oRow == null)
                        continue;
                    DataRow oDr = oTable.NewRow();
                    bool bAny = false;
                    for (int iCol = 0; iCol < oTable.Columns.Count; iCol++)
                    {
                        string sValue = oFormatter.FormatCellValue(oRow.GetCell(iCol));
                        oDr[iCol] = sValue;
                        bAny = bAny || sValue.Trim().Length > 0;
                    }
                    if (bAny)
                        oTable.Rows.Add(oDr);
                }
                roDataSet = new DataSet();
                roDataSet.Tables.Add(oTable);
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Writes a workbook whose first sheet holds the given comma-separated column names as its heading
        /// row. The file format follows the extension (.xls, .xlsx or .xlsm).
        /// </summary>
        public int GenerateExcelTemplateforBulkPersonalFoldersSSG(string sColumnNames, ref string rsTargetPath, ref string rsErr)
        {
            try
            {
                string sExt = Path.GetExtension(rsTargetPath).ToLowerInvariant();
                IWorkbook oWorkbook = sExt == ".xls" ? new HSSFWorkbook()
                    : sExt == ".xlsm" ? new XSSFWorkbook(XSSFWorkbookType.XLSM) : (IWorkbook)new XSSFWorkbook();
                ISheet oSheet = oWorkbook.CreateSheet("Sheet1");
                IRow oHeader = oSheet.CreateRow(0);
                string[] asColumns = sColumnNames.Split(',');
                for (int iCol = 0; iCol < asColumns.Length; iCol++)
                {
                    oHeader.CreateCell(iCol).SetCellValue(asColumns[iCol].Trim());
                    oSheet.SetColumnWidth(iCol, 30 * 256);
                }
                using (FileStream oStream = new FileStream(rsTargetPath, FileMode.Create, FileAccess.Write))
                    oWorkbook.Write(oStream);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        public int Excel_GetValues(string sFilePath, ref DataSet roDsValues, ref string rsErr)
        {
            rsErr = sNoExcel;
            return -1;
        }

        public int Excel_SetValues(string sFilePath, ref DataSet roDsValues, ref string rsErr)
        {
            rsErr = sNoExcel;
            return -1;
        }

        public int Excel_SetValuesSSG(string sFilePath, ref DataSet roDsValues, ref string rsErr)
        {
            rsErr = sNoExcel;
            return -1;
        }
    }
}

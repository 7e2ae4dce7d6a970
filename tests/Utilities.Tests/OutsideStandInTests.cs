using System.Data;
using System.IO;
using System.Linq;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Graphics;
using O2S.Components.PDF4NET.Graphics.Fonts;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>The outside libraries' jobs done on real files (until DocumentTools and frmBulkImportPersonalFolder build).</summary>
    public class OutsideStandInTests
    {
        [Fact]
        public void StampedPdfCarriesTheStampText()
        {
            string sPdf = Path.Combine(Path.GetTempPath(), "stamp_" + System.Guid.NewGuid().ToString("N") + ".pdf");
            PdfSharp.Pdf.PdfDocument oBlank = new PdfSharp.Pdf.PdfDocument();
            oBlank.AddPage();
            oBlank.Save(sPdf);

            // As DocumentTools.AffixStamp draws a text stamp.
            PDFDocument pdfDocument = new PDFDocument(sPdf);
            pdfDocument.Pages[0].Canvas.SetTransparency(95);
            pdfDocument.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
            pdfDocument.Pages[0].Canvas.DrawText("APPROVED FOR CONSTRUCTION", new PDFFont(), new PDFBrush(new PDFRgbColor()), 100, 50, 0);
            pdfDocument.Save(sPdf);

            CSequence oContent = ContentReader.ReadContent(PdfReader.Open(sPdf, PdfDocumentOpenMode.Import).Pages[0]);
            Assert.Contains("APPROVED FOR CONSTRUCTION", oContent.OfType<COperator>().SelectMany(o => o.Operands.OfType<CString>()).Select(s => s.Value));
        }

        [Fact]
        public void BulkImportTemplateIsASpreadsheetTheImportReads()
        {
            Tools oTools = null;
            string sErr = string.Empty;
            string sXls = Path.Combine(Path.GetTempPath(), "bulk_" + System.Guid.NewGuid().ToString("N") + ".xls");
            AppLink.ExcelInterface oExcelInt = new AppLink.ExcelInterface(ref oTools);
            Assert.Equal(1, oExcelInt.GenerateExcelTemplateforBulkPersonalFoldersSSG("Hierarchy,Folder Name", ref sXls, ref sErr));

            DataSet oDataSet = new DataSet();
            Assert.Single(new AppLink.WrenchExcelLink().GetExcelSheetNamesSSG(sXls));
            Assert.Equal(1, oExcelInt.GetExcelDataToDataSetSSG(sXls, ref oDataSet));
            Assert.Equal(new[] { "Hierarchy", "Folder Name" }, oDataSet.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }
    }
}

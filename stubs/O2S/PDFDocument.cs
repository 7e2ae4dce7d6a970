// Stand-in for O2S.Components.PDF4NET (the PDF library DocumentTools stamps and signs PDFs with):
// the members the callers use, doing the work on the real file through PDFsharp.
// The licence key the callers set (SerialNumber) is kept and unlocks nothing.
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using O2S.Components.PDF4NET.Graphics;

namespace O2S.Components.PDF4NET
{
    /// <summary>A PDF file opened for changes; Save writes it back.</summary>
    public class PDFDocument
    {
        private readonly PdfDocument oDoc;

        /// <summary>Licence key of the library; kept, unlocks nothing.</summary>
        public string SerialNumber { get; set; }

        public List<PDFPage> Pages { get; } = new List<PDFPage>();

        public PDFDocument(string sFileName)
        {
            // Read through memory so that Save may write to the same path.
            oDoc = PdfReader.Open(new MemoryStream(File.ReadAllBytes(sFileName)), PdfDocumentOpenMode.Modify);
            foreach (PdfPage oPage in oDoc.Pages)
                Pages.Add(new PDFPage(oDoc, oPage));
        }

        public void Save(string sFileName)
        {
            oDoc.Save(sFileName);
        }
    }

    public class PDFPage
    {
        internal PDFPage(PdfDocument oDoc, PdfPage oPage)
        {
            Canvas = new PDFGraphics(oDoc, oPage);
        }

        public PDFGraphics Canvas { get; }
    }
}

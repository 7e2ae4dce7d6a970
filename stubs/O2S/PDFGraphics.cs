// Stand-in for O2S.Components.PDF4NET.Graphics (page canvas, brush, colour, font of the PDF library
// DocumentTools stamps PDFs with): draws on the real page through PDFsharp. Units are points, origin
// top left; angles in degrees, counter-clockwise, about the given point.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using O2S.Components.PDF4NET.Graphics.Fonts;

namespace O2S.Components.PDF4NET.Graphics
{
    public class PDFGraphics
    {
        private readonly PdfDocument oDoc;
        private readonly PdfPage oPage;
        private int iTransparency;

        internal PDFGraphics(PdfDocument oDoc, PdfPage oPage)
        {
            this.oDoc = oDoc;
            this.oPage = oPage;
        }

        /// <summary>Transparency in percent (0 opaque, 100 invisible) of what is drawn next.</summary>
        public void SetTransparency(int iTransparency)
        {
            this.iTransparency = Math.Max(0, Math.Min(100, iTransparency));
        }

        private double Alpha
        {
            get { return (100 - iTransparency) / 100.0; }
        }

        public void DrawImage(string sImageFile, double dLeft, double dTop, double dWidth, double dHeight, double dAngle)
        {
            using (XImage oImage = XImage.FromStream(ImageWithAlpha(sImageFile)))
            using (XGraphics oGfx = XGraphics.FromPdfPage(oPage, XGraphicsPdfPageOptions.Append))
            {
                oGfx.RotateAtTransform(-dAngle, new XPoint(dLeft, dTop));
                oGfx.DrawImage(oImage, dLeft, dTop, dWidth, dHeight);
            }
        }

        /// <summary>The image as a PNG whose pixels carry the set transparency (PDFsharp draws images opaque).</summary>
        private Stream ImageWithAlpha(string sImageFile)
        {
            MemoryStream oStream = new MemoryStream();
            // The suite hands Windows paths; GDI+ here reads the file without Mono's path mapping.
            using (Image oSource = Image.FromFile(Path.DirectorySeparatorChar == '\\' ? sImageFile : sImageFile.Replace('\\', Path.DirectorySeparatorChar)))
            using (Bitmap oBitmap = new Bitmap(oSource.Width, oSource.Height, PixelFormat.Format32bppArgb))
            {
                using (System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oBitmap))
                using (ImageAttributes oAttributes = new ImageAttributes())
                {
                    oAttributes.SetColorMatrix(new ColorMatrix { Matrix33 = (float)Alpha });
                    oGraphics.DrawImage(oSource, new Rectangle(0, 0, oSource.Width, oSource.Height), 0, 0, oSource.Width, oSource.Height, GraphicsUnit.Pixel, oAttributes);
                }
                oBitmap.Save(oStream, ImageFormat.Png);
            }
            oStream.Position = 0;
            return oStream;
        }

        public void DrawText(string sText, PDFFont oFont, PDFBrush oBrush, double dX, double dY, double dAngle)
        {
            using (XGraphics oGfx = XGraphics.FromPdfPage(oPage, XGraphicsPdfPageOptions.Append))
            {
                XColor oColor = XColor.FromArgb((int)Math.Round(Alpha * 255), oBrush.Color.R, oBrush.Color.G, oBrush.Color.B);
                oGfx.RotateAtTransform(-dAngle, new XPoint(dX, dY));
                oGfx.DrawString(sText, oFont.ToXFont(), new XSolidBrush(oColor), dX, dY, XStringFormats.TopLeft);
            }
        }
    }

    public class PDFRgbColor
    {
        /// <summary>Black.</summary>
        public PDFRgbColor()
        {
        }

        internal int R, G, B;
    }

    public class PDFBrush
    {
        public PDFBrush(PDFRgbColor oColor)
        {
            Color = oColor;
        }

        internal PDFRgbColor Color;
    }
}

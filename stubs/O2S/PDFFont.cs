// Stand-in for O2S.Components.PDF4NET.Graphics.Fonts.PDFFont (font of the PDF library DocumentTools
// stamps PDFs with): Helvetica 12, drawn through PDFsharp with a font file found on this machine.
using System;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace O2S.Components.PDF4NET.Graphics.Fonts
{
    public class PDFFont
    {
        static PDFFont()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new SystemFontResolver();
        }

        public PDFFont()
        {
        }

        internal XFont ToXFont()
        {
            return new XFont("Helvetica", 12);
        }
    }

    /// <summary>Finds a TrueType file for a family in the machine's font folders (Helvetica maps to a sans font).</summary>
    internal class SystemFontResolver : IFontResolver
    {
        private static readonly string[] asFolders =
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
            "/usr/share/fonts", "/usr/local/share/fonts", "/Library/Fonts"
        };

        private static readonly string[] asSans = { "arial", "liberationsans-regular", "dejavusans", "freesans" };

        public FontResolverInfo ResolveTypeface(string sFamilyName, bool bBold, bool bItalic)
        {
            string[] asFiles = asFolders.Where(s => !string.IsNullOrEmpty(s) && Directory.Exists(s))
                .SelectMany(s => Directory.GetFiles(s, "*.ttf", SearchOption.AllDirectories)).ToArray();
            string sWanted = sFamilyName.Replace(" ", string.Empty).ToLowerInvariant();
            string sFile = asFiles.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).ToLowerInvariant() == sWanted);
            foreach (string sSans in asSans)
                sFile = sFile ?? asFiles.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).ToLowerInvariant() == sSans);
            if (sFile == null)
                return null;
            return new FontResolverInfo(sFile, bBold, bItalic);
        }

        public byte[] GetFont(string sFaceName)
        {
            return File.ReadAllBytes(sFaceName);
        }
    }
}

// Stand-in for PDFViewer (PDFViewer.PDFViewer, PDFViewInfo, frmPDFViewer), the suite's PDF viewer and
// stamping window built on an outside PDF viewer component this machine lacks: the window names the
// file it was asked to show and stamps nothing, so it hands no stamp log back.
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Shared;

namespace PDFViewer
{
    public class PDFViewer
    {
    }

    /// <summary>What the viewer is to show and stamp.</summary>
    public class PDFViewInfo
    {
        public bool bShowImageStampedPdfFile { get; set; }
        public string CurrentDate { get; set; }
        public string ImageLocation { get; set; }
        public int FileID { get; set; }
        public string FilePath { get; set; }
        public string StampText { get; set; }
        public string LoginUser { get; set; }
        public Rectangle StampLocationRectangle { get; set; }
        public bool KeepImageSizeAsStampsize { get; set; }
        public int StampPagecount { get; set; }
        public DataSet StamplogData { get; set; }
        public bool StampTextBold { get; set; }
        public int StampTextSize { get; set; }
        public Color StampTextcolor { get; set; }
    }

    public class frmPDFViewer : AutoVue.ViewerWindow
    {
        /// <summary>Hands the stamp log back to the caller.</summary>
        public delegate void dSetLog(DataSet oDsLog);

        public dSetLog oDleSetlog;
        public PDFViewInfo moViewInf;
        public bool bForStamp;
        public string sIntAppStatusCode;
        public string sIntrStatDesc;
        public string sGenString;
        public string sWFTeamId;

        public int SaveSecurity { get; set; }
        public int ShowPrint { get; set; }
        public bool Seal { get; set; }
        public string FileName { get; set; }
        public int DocId { get; set; }
        public string DocumentIDS { get; set; }
        public int RevNo { get; set; }
        public int OrderID { get; set; }
        public bool CalledFromTransmittal { get; set; }
        public bool CalledForTransReport { get; set; }
        public int FileID { get; set; }
        public string WaterMark { get; set; }
        public int AssoDocId { get; set; }

        public frmPDFViewer(ref Tools roTools) : base("PDF Viewer")
        {
        }

        protected override IEnumerable<string> Files
        {
            get { return new[] { FileName }; }
        }
    }
}

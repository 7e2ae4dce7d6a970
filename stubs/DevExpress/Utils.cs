// Stands in for DevExpress.Utils (DefaultBoolean, FormatType, HorzAlignment, FormatInfo, AppearanceObject,
// ToolTipController) and DevExpress.Utils.Drawing.GraphicsCache, as the first commit's files use them.
// Appearance values are kept as plain values; they change nothing on screen.
using System;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False }

    public enum FormatType { Numeric }

    public enum HorzAlignment { Near, Far }

    /// <summary>Display or edit format of a column or editor.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    /// <summary>Look of one element (row, header, cell ...).</summary>
    public class AppearanceObject
    {
        private readonly AppearanceOptions oOptions = new AppearanceOptions();
        private readonly TextOptions oTextOptions = new TextOptions();
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get { return oOptions; } }
        public TextOptions TextOptions { get { return oTextOptions; } }
    }

    public class ToolTipController : Component
    {
        public ToolTipController(IContainer container) { container.Add(this); }

        /// <summary>A title shows above a control's tool tip text; the callers set no text, so nothing shows.</summary>
        public void SetTitle(System.Windows.Forms.Control control, string title) { }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Wraps the Graphics a custom draw handler paints on.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        internal Graphics Graphics { get; private set; }
        public void Dispose() { }
    }
}

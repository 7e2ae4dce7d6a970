// Stands in for DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo, DevExpress.XtraEditors.Drawing.CheckEditPainter
// and ControlGraphicsInfoArgs, which a first-commit dialog uses to draw a check box in a column header.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class CheckEditViewInfo
    {
        internal CheckEditViewInfo(RepositoryItemCheckEdit item) { Item = item; }
        internal RepositoryItemCheckEdit Item { get; private set; }
        public object EditValue { get; set; }
        public Rectangle Bounds { get; set; }
        public AppearanceObject Appearance { get; set; }
        public void CalcViewInfo(Graphics g) { }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    using DevExpress.XtraEditors.ViewInfo;

    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(CheckEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo; Cache = cache; Bounds = bounds;
        }
        internal CheckEditViewInfo ViewInfo { get; private set; }
        internal Rectangle Bounds { get; private set; }
        public GraphicsCache Cache { get; private set; }
    }

    /// <summary>Draws a check box (ticked when the view info's EditValue is true) at its glyph alignment.</summary>
    public class CheckEditPainter
    {
        internal CheckEditPainter() { }

        public void Draw(ControlGraphicsInfoArgs info)
        {
            const int iSize = 13;
            Rectangle rc = info.Bounds;
            int x = info.ViewInfo.Item.GlyphAlignment == HorzAlignment.Far ? rc.Right - iSize - 3 : rc.Left + 3;
            ButtonState state = info.ViewInfo.EditValue is bool && (bool)info.ViewInfo.EditValue ? ButtonState.Checked : ButtonState.Normal;
            ControlPaint.DrawCheckBox(info.Cache.Graphics, x, rc.Top + (rc.Height - iSize) / 2, iSize, iSize, state);
        }
    }
}

using System.Drawing;

namespace Utilities.Properties
{
    /// <summary>
    /// The library's own images, under the names the designer code reads. The art is not part of the first commit:
    /// each is a blank (transparent) image of its size.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank(int iSize = 16)
        {
            return new Bitmap(iSize, iSize);
        }

        internal static Bitmap Acknowledge32x32 { get { return Blank(32); } }
        internal static Bitmap _16X16_template_mapping { get { return Blank(); } }
        internal static Bitmap bbiAddMainTask_Glyph { get { return Blank(); } }
        internal static Bitmap bbiSchBaseline_Glyph { get { return Blank(); } }
        internal static Bitmap btnAdd_Image { get { return Blank(); } }
        internal static Bitmap btnProperties_Image { get { return Blank(); } }
        internal static Bitmap btnSearch_Image { get { return Blank(); } }
        internal static Bitmap btnSelect_Image { get { return Blank(); } }
        internal static Bitmap imagesCAC301XB_copy { get { return Blank(); } }
        internal static Bitmap nbiMoveDown_SmallImage { get { return Blank(); } }
        internal static Bitmap nbiMoveUp_SmallImage { get { return Blank(); } }
        internal static Bitmap tsbtnStopSearch_Image { get { return Blank(); } }
        internal static Bitmap tsmApproveSel_Image { get { return Blank(); } }
        internal static Bitmap tsmDelete_Image { get { return Blank(); } }
        internal static Bitmap tsmScheduleOnly_Image { get { return Blank(); } }
        internal static Bitmap tsmStartWF_Image { get { return Blank(); } }
    }
}

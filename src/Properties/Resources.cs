using System.Drawing;

namespace Utilities.Properties
{
    /// <summary>
    /// The library's images. The art is not part of these files: each image the code reads is a blank placeholder of
    /// toolbar size, under the name the code reads.
    /// </summary>
    internal static partial class Resources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap _16X16_template_mapping { get { return Blank(); } }
        internal static Bitmap bbiAddMainTask_Glyph { get { return Blank(); } }
        internal static Bitmap bbiSchBaseline_Glyph { get { return Blank(); } }
        internal static Bitmap imagesCAC301XB_copy { get { return Blank(); } }
        internal static Bitmap tsmApproveSel_Image { get { return Blank(); } }
        internal static Bitmap tsmDelete_Image { get { return Blank(); } }
        internal static Bitmap tsmScheduleOnly_Image { get { return Blank(); } }
        internal static Bitmap tsmStartWF_Image { get { return Blank(); } }
    }
}

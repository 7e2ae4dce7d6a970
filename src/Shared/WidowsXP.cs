using System.Windows.Forms;

namespace Shared
{
    /// <summary>Gives a form the look of the system's visual styles.</summary>
    public static class WidowsXP
    {
        /// <summary>Buttons, check boxes, radio buttons and group boxes of the control and its children draw in the system style.</summary>
        public static void XPVisualize(Control oControl)
        {
            foreach (Control c in oControl.Controls)
            {
                if (c is ButtonBase) ((ButtonBase)c).FlatStyle = FlatStyle.System;
                else if (c is GroupBox) ((GroupBox)c).FlatStyle = FlatStyle.System;
                XPVisualize(c);
            }
        }
    }
}

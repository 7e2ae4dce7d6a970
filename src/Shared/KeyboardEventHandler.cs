using System.Collections.Generic;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Swallows the hooked keys (e.g. Print Screen where SYS_CONFIG.DISABLE_PRINT_SCREEN is on) before any window
    /// of the program sees them.
    /// </summary>
    public class KeyboardEventHandler : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;

        public static List<Keys> HookedKeys = new List<Keys>();

        public KeyboardEventHandler()
        {
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN && m.Msg != WM_KEYUP && m.Msg != WM_SYSKEYDOWN && m.Msg != WM_SYSKEYUP) return false;
            return HookedKeys.Contains((Keys)(int)m.WParam & Keys.KeyCode);
        }
    }
}

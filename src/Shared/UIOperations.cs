using System;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>Operations on the suite's main window that a dialog asks for; the main window carries them out.</summary>
    public static class UIOperations
    {
        public enum ExpViewOprTypes
        {
            LoadByDefault,
            Refresh
        }

        /// <summary>Raised for each operation asked of the explorer view; the main window handles it.</summary>
        public static event Action<ExpViewOprTypes> ExplorerViewOperationRequested;

        public static void ExplorerViewOperations(ExpViewOprTypes eOperation)
        {
            ExplorerViewOperationRequested?.Invoke(eOperation);
        }

        /// <summary>Adds sSuffix to the title of the form and of every open window of the program that lacks it.</summary>
        public static void RenameApplication(string sSuffix, Form oForm)
        {
            foreach (Form f in Application.OpenForms)
                if (!f.Text.Contains(sSuffix)) f.Text = f.Text + " " + sSuffix;
            if (oForm != null && !oForm.Text.Contains(sSuffix)) oForm.Text = oForm.Text + " " + sSuffix;
        }

        /// <summary>Raised when a window of the library closes (its title and the form); the main window drops it from its window list.</summary>
        public static event Action<string, Form> WindowClosed;

        public static void Close(string sTitle, Form oForm)
        {
            WindowClosed?.Invoke(sTitle, oForm);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Utilities;

namespace Host
{
    /// <summary>
    /// The start. Plays the suite's main window and no more: creates the tool object from the settings file, logs in
    /// through frmLogin and, after a good login, opens the dialog named on the command line (Host.exe frmGroups),
    /// handing it what its constructor needs and saving what it returns where the suite's caller would.
    /// </summary>
    internal static class Program
    {
        /// <summary>The dialogs by name: each opens the dialog for the logged-in tool object and saves what it returns.</summary>
        private static readonly Dictionary<string, Action<Tools, string[]>> oDialogs = new Dictionary<string, Action<Tools, string[]>>(StringComparer.OrdinalIgnoreCase)
        {
            { "frmHelp", (t, a) => new frmHelp(string.Join(" ", a)).ShowDialog() },
        };

        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Tools oTools = new Tools();
            frmLogin oLogin = new frmLogin(ref oTools);
            oLogin.ShowDialog();
            if (oLogin.LoginStatus != 1) return 1;
            Console.WriteLine("Logged in: " + oTools.LoginName + " on server " + oTools.ServerID);
            // The main window shows the suite's objects for the dialogs and tools (Shared.IShowObjects).
            oTools.oIShowObj = new ShowObjects(ref oTools);
            if (args.Length == 0) return 0;
            Action<Tools, string[]> oOpen;
            if (!oDialogs.TryGetValue(args[0], out oOpen))
            {
                Console.Error.WriteLine("Unknown dialog " + args[0] + "; known: " + string.Join(", ", oDialogs.Keys));
                return 2;
            }
            oOpen(oTools, args.Skip(1).ToArray());
            return 0;
        }
    }
}

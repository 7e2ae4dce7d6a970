using System;
using System.Collections.Generic;
using System.Data;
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
            { "frmAddEmailAttachments", (t, a) => AddEmailAttachments(t, a) },
        };

        /// <summary>
        /// F46: the mails the main window's mail view hands over (Host.exe frmAddEmailAttachments TASK_ID "subject" ...,
        /// one mail per subject, without attachments) filed under the task.
        /// </summary>
        private static void AddEmailAttachments(Tools oTools, string[] asArgs)
        {
            DataSet oDsMails = new DataSet(), oDsTasks = new DataSet(), oDsItems = new DataSet();
            DataTable oDt = oDsMails.Tables.Add("Mails");
            oDt.Columns.Add("MailID", typeof(int));
            oDt.Columns.Add("Subject", typeof(string));
            for (int i = 1; i < asArgs.Length; i++) oDt.Rows.Add(i - 1, asArgs[i]);
            oDsMails.Tables.Add("Recipients");
            oDt = oDsMails.Tables.Add("Attachments");
            oDt.Columns.Add("ATT_ID", typeof(int));
            oDt.Columns.Add("MailID", typeof(int));
            oDt.Columns.Add("FileName", typeof(string));
            int iTaskId = oTools.ConvertToInt(asArgs.Length > 0 ? asArgs[0] : "0");
            oDsTasks.Tables.Add(oTools.Query("SELECT TASK_ID, DOC_NO, SHEET_NO FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId));
            oDsTasks.Tables[0].TableName = "TASKS";
            oDsItems.Tables.Add("ITEMS").Columns.Add("OBJECT_ID", typeof(int));
            frmAddEmailAttachments oForm = new frmAddEmailAttachments(ref oDsMails, ref oTools, ref oDsItems, ref oDsTasks);
            oForm.ITask_ID = iTaskId;
            oForm.ShowDialog();
        }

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

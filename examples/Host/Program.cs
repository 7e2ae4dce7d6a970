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
            { "frmPreferences", (t, a) => new frmPreferences(ref t).ShowDialog() },
            { "frmClearCache", (t, a) => new frmClearCache(ref t).ShowDialog() },
            { "frmCheckoutOpen", (t, a) => new frmCheckoutOpen(ref t).ShowDialog() },
            { "WrenchDrivePathConfiguration", (t, a) => new WrenchDrivePathConfiguration(ref t).ShowDialog() },
            { "frmConfigureOperations", (t, a) => PrefsHost.NavBarScreen(t) },
            { "frmCustomNavBar", (t, a) => PrefsHost.NavBarScreen(t) },
            { "frmConfigureDetails", (t, a) => PrefsHost.ContextMenu(t) },
            { "frmCreateView", (t, a) => PrefsHost.SavePlanView(t) },
            { "frmCustomView", (t, a) => PrefsHost.Views(t) },
            { "frmApplyGenoViews", (t, a) => new frmApplyGenoViews(ref t) { ObjectType = 0, SelectedGenoKeys = string.Join(",", a) }.ShowDialog() },
            { "frmConfigureMail", (t, a) => PrefsHost.StageMails(t, a) },
            { "frmCRSettings", (t, a) => { frmCRSettings f = new frmCRSettings(ref t); PrefsHost.Settings(t, f, f.GetQueryForExecution); } },
            { "frmBOMSettings", (t, a) => { frmBOMSettings f = new frmBOMSettings(ref t); PrefsHost.Settings(t, f, f.GetQueryForExecution); } },
            // The explorer's "new item" kind, workspace folders, genealogy and list-of-values pickers.
            { "frmAddExplorerFolder", (t, a) => { var f = new frmAddExplorerFolder(ref t, 0, -1, 0); f.ShowDialog(); Console.WriteLine(f.NewObjectType + " " + f.NewObjectSubType + " " + f.NewObjectString); } },
            { "frmAddFolder", (t, a) => { var f = new frmAddFolder(ref t) { Purpose = a.Length > 0 ? Tools.FolderPurpose.SelectFolder : Tools.FolderPurpose.CreateNewFolder, ObjectType = a.Length > 0 ? a[0] : "" };
                f.ShowDialog(); Console.WriteLine(f.SelectedFolderId + " " + f.NewFolderId + " " + f.FolderName); } },
            { "frmDocGenealogy", (t, a) => { string g = "", l = ""; var f = new frmDocGenealogy(ref t, ref g, ref l, -1, false) { iObject = a.Length > 0 ? int.Parse(a[0]) : (int)DMObjects.TLDocumentGeno };
                f.ShowDialog(); Console.WriteLine(f.sGeno + " " + f.sDocLevels); } },
            { "frmGenealogyFolderType", (t, a) => { var f = new frmGenealogyFolderType(ref t); f.ShowDialog(); Console.WriteLine(f.IFolderType); } },
            // A smart folder: a new document folder (no argument), or the folder FOLDER_ID edited as the explorer opens it.
            { "frmAddNewSmartFolder", (t, a) => { var f = a.Length == 0 ? new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref t, -1)
                : new frmAddNewSmartFolder(1, 0, 0, 0, 0, 0, ref t, -1, SmartFolderDetails(t, int.Parse(a[0]))); f.ShowDialog(); Console.WriteLine(f.iFolderIdEdit); } },
            // Smart folders imported from a spreadsheet under the folder FOLDER_ID of type TYPE (none: top level, the type picked).
            { "frmBulkImportPersonalFolder", (t, a) => new frmBulkImportPersonalFolder(ref t, a.Length > 0 ? int.Parse(a[0]) : 0, a.Length > 1 ? int.Parse(a[1]) : -1, 0).ShowDialog() },
            // A workspace rule for items of a kind (TSK, DOC, DCR, DCN, MOM, MYD, PRT, BOM; default MYD).
            { "frmCreateRule", (t, a) => { var f = new frmCreateRule(ref t) { ObjectType = a.Length > 0 ? a[0] : "MYD" }; f.ShowDialog(); Console.WriteLine(f.SelectedFolderId); } },
            { "frmAttributeSearchLOV", (t, a) => { var f = new frmAttributeSearchLOV(ref t, int.Parse(a[0]), a.Length > 1 ? int.Parse(a[1]) : 1); f.ShowDialog(); Console.WriteLine(f.iLOVID + " " + f.sLOVvalues); } },
            { "frmAddEmailAttachments", (t, a) => AddEmailAttachments(t, a) },
            // ALRAROPublicTools.Refer_Link_Doc: the documents IDOC_ID ... referred to tasks, the tasks shown in frmBulkTasksAdding.
            { "frmBulkTasksAdding", (t, a) => { DataTable oDt = new DataTable(); oDt.Columns.Add("IDOC_ID", typeof(int));
                foreach (string s in a) oDt.Rows.Add(int.Parse(s)); Console.WriteLine(new ALRAROPublicTools(ref t).Refer_Link_Doc(ref oDt)); } },
            // Users and groups. A login name argument names the user a dialog works on.
            { "frmChangePassword", (t, a) => new frmChangePassword(ref t, t.LoginName, t.UserName, a.Length > 0 && a[0] == "stamp" ? 1 : 0).ShowDialog() },
            { "frmAddNewGroup", (t, a) => { var f = new frmAddNewGroup(ref t); f.ShowDialog(); if (f.bclickOk) Console.WriteLine("Group " + f.sGrpdesc + " PM " + f.iChecked + " customer " + f.iCustomer + " vendor " + f.iVendor + " other unit " + f.iOthertunit); } },
            { "frmChangeUserPassword", (t, a) => ResetPassword(t, a.Length > 0 ? a[0] : t.LoginName) },
            { "frmCalendarUserList", (t, a) => { var f = new frmCalendarUserList(ref t); f.ShowDialog(); Console.WriteLine("Calendar " + f.CalenderId + " " + f.Calendername); } },
            { "frmAuthenticationSettings", (t, a) => new frmAuthenticationSettings(ref t, a.Length > 0 ? a[0] : t.LoginName).ShowDialog() },
            { "frmAddAuthenticationDetails", (t, a) => new frmAuthenticationSettings(ref t, a.Length > 0 ? a[0] : t.LoginName).ShowDialog() },
            { "frmGroupList", (t, a) =>
                {
                    string s = a.Length > 0 ? a[0] : string.Empty, o = string.Empty;
                    var f = new frmGroupList(ref t, ref s, ref o) { EditUpdate = s, sCallFrom = "User Details", eCalledFor = frmGroupList.eCalledForOperation.SelectionAndUpdation, bFilterGrp = true, FromBasicDetails = true };
                    f.ShowDialog();
                    if (f.bOkclick) Console.WriteLine("Groups: " + f.sGrpsend);
                } },
            { "frmGroups", (t, a) => new frmGroups(ref t).ShowDialog() },
            { "frmCalendarGroups", (t, a) => new frmCalendarGroups(ref t).ShowDialog() },
            { "frmAssignProjects", (t, a) => new frmAssignProjects(ref t, false, a.Length > 0 ? a[0] : t.LoginName).ShowDialog() },
            { "frmUserDetails", (t, a) =>
                {
                    string s = a.Length > 0 ? a[0] : t.LoginName, n = Convert.ToString(t.Query("SELECT USER_NAME FROM USER_MSTR WHERE LOGIN_NAME = @p0", s).Rows[0][0]);
                    var f = new frmUserDetails(ref t, ref s, ref n) { sLoginName = s, sEmailId = Convert.ToString(t.Query("SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", s).Rows[0][0]) };
                    f.ShowDialog();
                } },
            { "frmBasicDetails", (t, a) => (a.Length == 0 ? new frmBasicDetails(ref t) : EditUser(t, a[0])).ShowDialog() },
            { "frmAssignProjectRoles", (t, a) => { string s = a.Length > 0 ? a[0] : t.LoginName, e = string.Empty; var f = new frmAssignProjectRoles(ref t, ref s); if (f.LoadDetails(ref e) == 1) f.ShowDialog(); else Console.Error.WriteLine(e); } },
        };

        /// <summary>frmBasicDetails on an existing user, as the suite's user list opens it for editing.</summary>
        private static frmBasicDetails EditUser(Tools oTools, string sLogin)
        {
            DataTable oUser = oTools.Query("SELECT USER_NAME, USER_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin);
            string sName = Convert.ToString(oUser.Rows[0]["USER_NAME"]), sId = Convert.ToString(oUser.Rows[0]["USER_ID"]);
            bool bFlag = false;
            return new frmBasicDetails(ref oTools, ref sLogin, ref sName, ref sId, ref bFlag) { bEdit = true };
        }

        /// <summary>Sets another user's password as frmBasicDetails does with what frmChangeUserPassword returns (encrypted, temporary).</summary>
        private static void ResetPassword(Tools oTools, string sLogin)
        {
            DataTable oUser = oTools.Query("SELECT USER_NAME FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin);
            if (oUser.Rows.Count == 0) { Console.Error.WriteLine("No user " + sLogin); return; }
            frmChangeUserPassword f = new frmChangeUserPassword(ref oTools, sLogin, Convert.ToString(oUser.Rows[0][0])) { bFromResetPassword = true };
            f.ShowDialog();
            if (!f.bClick) return;
            oTools.Execute("UPDATE USER_MSTR SET PASSWORD = @p0, TEMP_PASSWORD = @p0, PWD_LAST_EDITED_ON = GETDATE() WHERE LOGIN_NAME = @p1", f.sPwd, sLogin);
            Console.WriteLine("Password of " + sLogin + " set");
        }

        /// <summary>A smart folder's header and rules (PersonalFolder/GetPersonalFolderDetails), as the explorer hands them to its dialog.</summary>
        private static System.Data.DataSet SmartFolderDetails(Tools t, int iFolderId)
        {
            var oReq = new Nucleus_GateWay.Utilities.DataRequest { Token = t.sToken };
            oReq.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = iFolderId });
            oReq.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new List<int> { 3, 2 } });
            var oApi = new Nucleus_GateWay.cWebAPI(ref t);
            return oApi.ConvertDataListToDataSet(oApi.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", oReq).DataList);
        }

        /// <summary>
        /// The mails the main window's mail view hands over (Host.exe frmAddEmailAttachments TASK_ID "subject" FILE ...,
        /// one mail per subject, the files after it its attachments) filed under the task.
        /// </summary>
        private static void AddEmailAttachments(Tools oTools, string[] asArgs)
        {
            DataSet oDsMails = new DataSet(), oDsTasks = new DataSet(), oDsItems = new DataSet();
            DataTable oDt = oDsMails.Tables.Add("Mails");
            oDt.Columns.Add("MailID", typeof(int));
            oDt.Columns.Add("Subject", typeof(string));
            oDsMails.Tables.Add("Recipients");
            oDt = oDsMails.Tables.Add("Attachments");
            oDt.Columns.Add("ATT_ID", typeof(int));
            oDt.Columns.Add("MailID", typeof(int));
            oDt.Columns.Add("FileName", typeof(string));
            oDt.Columns.Add("PathName", typeof(string));
            DataTable oDtMails = oDsMails.Tables[0];
            for (int i = 1; i < asArgs.Length; i++)
                if (System.IO.File.Exists(asArgs[i])) oDt.Rows.Add(oDt.Rows.Count, oDtMails.Rows.Count - 1, System.IO.Path.GetFileName(asArgs[i]), System.IO.Path.GetFullPath(asArgs[i]));
                else oDtMails.Rows.Add(oDtMails.Rows.Count, asArgs[i]);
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
            // Disposed here: left to the finalizer after a message box of the login, Mono's Form.Dispose fails at exit.
            using (frmLogin oLogin = new frmLogin(ref oTools))
            {
                oLogin.ShowDialog();
                if (oLogin.LoginStatus != 1) return 1;
            }
            Console.WriteLine("Logged in: " + oTools.LoginName + " on server " + oTools.ServerID);
            // The main window shows the suite's objects for the dialogs and tools (Shared.IShowObjects).
            oTools.oIShowObj = new ShowObjects(ref oTools);
            // A dialog's help (Tools.ShowHelp_Event) shows in the main window's help box.
            oTools.oICorrObj = new CorrObjects(ref oTools);
            oTools.ShowHelp += (s, e) => new frmHelp(Form.ActiveForm == null ? string.Empty : Form.ActiveForm.Text).ShowDialog();
            if (args.Length == 0) return 0;
            Action<Tools, string[]> oOpen;
            if (!oDialogs.TryGetValue(args[0], out oOpen) && !DocsHost.Jobs.TryGetValue(args[0], out oOpen))
            {
                Console.Error.WriteLine("Unknown dialog " + args[0] + "; known: " + string.Join(", ", oDialogs.Keys.Concat(DocsHost.Jobs.Keys)));
                return 2;
            }
            oOpen(oTools, args.Skip(1).ToArray());
            // A window the job left open (a viewer shown without waiting) keeps the Host running until it is closed, as the main window would.
            for (Form f; (f = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Visible)) != null; ) Application.Run(f);
            return 0;
        }
    }
}

using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using DevExpress.XtraNavBar;
using Utilities;

namespace Host
{
    /// <summary>What the suite's main window does around the preferences and settings dialogs.</summary>
    internal static class PrefsHost
    {
        internal delegate int GetQuery(ref ArrayList roSql, ref string rsErr);

        /// <summary>
        /// The suite's settings window: shows a settings page (frmCRSettings, frmBOMSettings) with OK and Cancel; on OK it
        /// runs the statements the page's GetQueryForExecution returns, as the suite's caller does.
        /// </summary>
        internal static void Settings(Tools oTools, Form oPage, GetQuery fQuery)
        {
            Button btnOK = new Button { Name = "btnHostOK", Text = "OK", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnHostCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOK);
            oPage.Controls.Add(pnlButtons);
            oPage.Height += pnlButtons.Height;
            oPage.AcceptButton = btnOK;
            oPage.CancelButton = btnCancel;
            if (oPage.ShowDialog() != DialogResult.OK) return;
            ArrayList oSql = new ArrayList();
            string sErr = string.Empty;
            string[] saResults = null;
            if (fQuery(ref oSql, ref sErr) != 1 || oTools.ExecuteSQL(oTools.Native, oSql.Cast<string>().Where(s => s.Length > 0).ToArray(), ref saResults, ref sErr) != 1)
                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    
        /// <summary>
        /// A screen of the main window with a context menu (Open, Edit, Delete, Print) whose last item, Configure Menu,
        /// opens frmConfigureDetails on it; the menu's default layout (login WRENCH) follows its items
        /// (DocumentTools.CorrectMenuPosition), as the suite's forms keep it.
        /// </summary>
        internal static void ContextMenu(Tools oTools)
        {
            string sForm = "frmHostDocuments", sMenu = "cmnuDocuments", sProject = "Documents";
            ContextMenuStrip oMenu = new ContextMenuStrip();
            foreach (string sItem in new[] { "&Open", "&Edit", "&Delete", "&Print", "Configure Menu" }) oMenu.Items.Add(new ToolStripMenuItem(sItem));
            object[] oItems = oMenu.Items.Cast<object>().ToArray();
            new DocumentTools(ref oTools).CorrectMenuPosition(ref oMenu, sForm, sMenu, sProject, Shared.Enumerators.ConfigureDetail.CONTEXT_MENU);
            // The user's stored layout, as frmConfigureDetails lays out the menu on closing: the visible items (SL_NO their
            // place in the menu's items) by MENU_ORDER, Configure Menu last.
            DataTable oDtLayout = oTools.Query("SELECT MID.SL_NO FROM MENU_ITEM_DETAILS MID INNER JOIN FORM_MENU_MSTR F ON F.MENU_ID = MID.MENU_ID "
                + "WHERE F.LOGIN_NAME = @p0 AND F.FORM_NAME = @p1 AND F.MENU_NAME = @p2 AND F.OBJECT = @p3 AND MID.VISIBLE = 1 ORDER BY MID.MENU_ORDER",
                oTools.LoginName, sForm, sMenu, (int)Shared.Enumerators.ConfigureDetail.CONTEXT_MENU);
            if (oDtLayout.Rows.Count > 0)
            {
                oMenu.Items.Clear();
                foreach (DataRow oRow in oDtLayout.Rows) oMenu.Items.Add((ToolStripItem)oItems[Convert.ToInt32(oRow["SL_NO"])]);
                oMenu.Items.Add((ToolStripItem)oItems[oItems.Length - 1]);
            }
            Form oScreen = new Form { Text = "Documents (right-click for the menu)", Width = 400, Height = 300 };
            ListBox lstDocuments = new ListBox { Dock = DockStyle.Fill, ContextMenuStrip = oMenu };
            lstDocuments.Items.Add("Right-click here");
            oScreen.Controls.Add(lstDocuments);
            ((ToolStripItem)oItems[oItems.Length - 1]).Click += (s, e) =>
                new frmConfigureDetails(ref oMenu, ref oItems, ref oTools, ref sProject, ref sMenu, ref sForm, Shared.Enumerators.ConfigureDetail.CONTEXT_MENU).ShowDialog(oScreen);
            oScreen.ShowDialog();
        }

        /// <summary>
        /// A screen of the main window with a nav bar (File: New, Open; Tools: Print) laid out as the user keeps it
        /// (DocumentTools.LoadCustomisedNavBar); its Configure Operations item opens frmConfigureOperations, whose group list
        /// opens frmCustomNavBar. The default layout (login WRENCH) of a new nav bar is its items in order.
        /// </summary>
        internal static void NavBarScreen(Tools oTools)
        {
            string sForm = "frmHostDocuments", sProject = "Documents", sErr = string.Empty;
            NavBarControl oNavBar = new NavBarControl { Name = "nbiDocuments", Dock = DockStyle.Left, Width = 220 };
            NavBarItem[] oItems = { new NavBarItem { Name = "nbiNew", Caption = "New" }, new NavBarItem { Name = "nbiOpen", Caption = "Open" },
                new NavBarItem { Name = "nbiPrint", Caption = "Print" }, new NavBarItem { Name = "nbiConfigure", Caption = "Configure Operations..." } };
            oNavBar.Items.AddRange(oItems);
            NavBarGroup[] oGroups = { oNavBar.Groups.Add(new NavBarGroup { Name = "nbgFile", Caption = "File" }),
                oNavBar.Groups.Add(new NavBarGroup { Name = "nbgTools", Caption = "Tools" }),
                oNavBar.Groups.Add(new NavBarGroup { Name = "nbgConfigureMenu", Caption = "Configure Operations" }) };
            oGroups[0].ItemLinks.Add(oItems[0]);
            oGroups[0].ItemLinks.Add(oItems[1]);
            oGroups[1].ItemLinks.Add(oItems[2]);
            oGroups[2].ItemLinks.Add(oItems[3]);
            if (oTools.Query("SELECT MENU_ID FROM FORM_MENU_MSTR WHERE LOGIN_NAME = 'WRENCH' AND FORM_NAME = @p0 AND MENU_NAME = @p1", sForm, oNavBar.Name).Rows.Count == 0)
            {
                int iMenuId = 0;
                oTools.GetNextID("NEXT_MENU_ID", "SYS_COUNTERS", ref iMenuId, ref sErr);
                oTools.Execute("INSERT INTO FORM_MENU_MSTR (MENU_ID, FORM_NAME, MENU_NAME, PROJECT, LOGIN_NAME, OBJECT, IS_NAVBAR) VALUES (@p0, @p1, @p2, @p3, 'WRENCH', 0, 1)",
                    iMenuId, sForm, oNavBar.Name, sProject);
                for (int i = 0; i < 3; i++)
                    oTools.Execute("INSERT INTO MENU_ITEM_DETAILS (MENU_ID, MENU_ITEM_NAME, VISIBLE, SL_NO, MENU_ORDER, IS_DENIED, NAVBAR_GROUP_NAME, NAVBAR_GROUP_NAME_ORIGINAL) "
                        + "VALUES (@p0, @p1, 1, @p2, @p2, 0, @p3, @p3)", iMenuId, oItems[i].Name, i, i < 2 ? "nbgFile" : "nbgTools");
            }
            if (new DocumentTools(ref oTools).LoadCustomisedNavBar(ref oNavBar, sForm, sProject, 0, ref sErr) != 1) Console.Error.WriteLine(sErr);
            oItems[3].LinkClicked += (s, e) => new frmConfigureOperations(ref oTools, ref oNavBar, sForm, sProject, 0).ShowDialog();
            Form oScreen = new Form { Text = "Documents", Width = 500, Height = 400 };
            oScreen.Controls.Add(oNavBar);
            oScreen.ShowDialog();
        }

        /// <summary>
        /// A grid screen of the main window and its Views button: the grid's current layout goes to a file that
        /// frmCustomView saves as a view (or replaces one with); a selected view's layout comes back in that file.
        /// </summary>
        internal static void Views(Tools oTools)
        {
            string sLayout = System.IO.Path.Combine(oTools.LocalUserAppDataPath, "CurrentGridLayout.xml");
            System.IO.File.WriteAllText(sLayout, "<Layout><Column Name=\"DOC_NO\" Width=\"120\"/><Column Name=\"DOC_TITLE\" Width=\"240\"/></Layout>");
            frmCustomView oForm = new frmCustomView(ref oTools) { CurrentSearchGridViewFilePath = sLayout, ObjectType = 0 };
            oForm.ShowDialog();
            Console.WriteLine("View " + oForm.ViewName + " (" + oForm.iView_ID + "), status " + oForm.OperationStatus + ", layout " + oForm.CurrentSearchGridViewFilePath);
        }

        /// <summary>The task plan's Save View: its current layout (CurrentView.xml) saved under a name as frmCreateView asks.</summary>
        internal static void SavePlanView(Tools oTools)
        {
            string sLayout = System.IO.Path.Combine(oTools.LocalUserAppDataPath, "CurrentView.xml");
            System.IO.File.WriteAllText(sLayout, "<Layout><Column Name=\"TASK_NAME\" Width=\"240\"/><Column Name=\"STATUS\" Width=\"80\"/></Layout>");
            frmCreateView oForm = new frmCreateView(ref oTools, sLayout, (int)Shared.NucleusEnumerators.Utilities.ViewObject_Mode.ALRARO);
            oForm.ShowDialog();
            Console.WriteLine(oForm.bViewSavetSucceeded ? "View saved." : "No view saved.");
        }

        /// <summary>
        /// The workflow team screen's mail button: the stage mails of the team (first argument) for documents, kept by
        /// the caller (frmConfigureMail.oDsMail) to be stored with the team.
        /// </summary>
        internal static void StageMails(Tools oTools, string[] saArgs)
        {
            int iTeam = saArgs.Length > 0 ? oTools.ConvertToInt(saArgs[0]) : 0;
            frmConfigureMail oForm = new frmConfigureMail(iTeam, ref oTools, 0, 0, 0, 0);
            oForm.ShowDialog();
            if (oForm.oDsMail != null && oForm.oDsMail.Tables.Count > 0)
                foreach (DataRow oRow in oForm.oDsMail.Tables[0].Rows)
                    Console.WriteLine(oRow["SOURCE_STAGE_ID"] + " -> " + oRow["DESTINATION_STAGE_ID"] + " (" + oRow["LINK_TEXT"] + "): " + oRow["SUBJECT"]);
        }
    }
}

/*
 * Tests DocumentTools' menu layouts, saved view settings and remembered answers on a session from
 * PrefsTests.Session. Form and menu names are made unique with PrefsTests.sRun. The menu tests
 * read MENU_ITEM_DETAILS or seed MENU_DEFAULT_ITEMS to check order and visibility. The prompt
 * tests answer a dialog once through Dialogs, then check that a later call gives the stored answer
 * without showing it again.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>DocumentTools' menus, nav bars, view layouts and remembered prompts, called after login.</summary>
    public class PrefsToolTests
    {
        [Fact]
        public void ContextMenuDefaultLayoutFollowsTheCallersMenu()
        {
            Tools oTools = PrefsTests.Session("menusync");
            string sForm = "frmSync" + PrefsTests.sRun;
            ContextMenuStrip oMenu = new ContextMenuStrip();
            // There are four items, yet only three reach the stored layout: "Configure Menu" is
            // not stored, and "&Open" is stored as "Open" without its mnemonic.
            foreach (string sItem in new[] { "&Open", "Edit", "Delete", "Configure Menu" }) oMenu.Items.Add(sItem);
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            oDocTools.CorrectMenuPosition(ref oMenu, sForm, "cmnuDocs", "Documents", Shared.Enumerators.ConfigureDetail.CONTEXT_MENU);
            // Each stored item reads as name:position:visible, for example "Open:0:1", taken from
            // the 'WRENCH' layout of this form.
            Func<string> fItems = () => string.Join(",", oTools.Query("SELECT MID.MENU_ITEM_NAME, MID.SL_NO, MID.VISIBLE FROM MENU_ITEM_DETAILS MID INNER JOIN FORM_MENU_MSTR F ON F.MENU_ID = MID.MENU_ID "
                + "WHERE F.LOGIN_NAME = 'WRENCH' AND F.FORM_NAME = @p0 ORDER BY MID.SL_NO", sForm).Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2]));
            Assert.Equal("Open:0:1,Edit:1:1,Delete:2:1", fItems());
            // A new item of the menu joins the default layout at its place; an item gone from the menu leaves it.
            oMenu.Items.RemoveAt(1);
            // Once Edit is removed from index 1, Print goes in after Delete, giving Open, Delete,
            // Print, Configure Menu; the stored positions become 0, 1 and 2.
            oMenu.Items.Insert(2, new ToolStripMenuItem("Print"));
            oDocTools.CorrectMenuPosition(ref oMenu, sForm, "cmnuDocs", "Documents", Shared.Enumerators.ConfigureDetail.CONTEXT_MENU);
            Assert.Equal("Open:0:1,Delete:1:1,Print:2:1", fItems());
        }

        [Fact]
        public void MenuIsReloadedInItsDefaultOrder()
        {
            Tools oTools = PrefsTests.Session("reload");
            // A random id from 900000 to 999998 keeps these menu rows apart from other menus.
            int iMenuId = 900000 + new Random().Next(99999);
            string sForm = "frmReload" + PrefsTests.sRun;
            oTools.Execute("INSERT INTO MENU_LIST (MENU_ID, OBJECT, PROJECT, FORM_NAME, MENU_NAME) VALUES (@p0, 1, 'Documents', @p1, 'cmnuDocs')", iMenuId, sForm);
            // The default order is Delete, the separator sepEdit, Open and Edit, at positions 1 to
            // 4.
            oTools.Execute("INSERT INTO MENU_DEFAULT_ITEMS (MENU_ID, MENU_ITEM_NAME, MENU_CAPTION, POSITION) VALUES (@p0, 'Delete', 'Delete', 1), (@p0, 'sepEdit', 'Separator', 2), "
                + "(@p0, 'Open', 'Open', 3), (@p0, 'Edit', 'Edit', 4)", iMenuId);
            // Items are found by their text without the mnemonic (as CorrectMenuPosition stores them) or by their name.
            ContextMenuStrip oMenu = new ContextMenuStrip();
            foreach (string sItem in new[] { "&Open", "Edit", "Delete" }) oMenu.Items.Add(sItem);
            // The menu starts as Open, Edit, sepEdit, Delete; ReloadMenu must rearrange it into
            // the default order.
            oMenu.Items.Insert(2, new ToolStripSeparator { Name = "sepEdit" });
            object[] objMenu = null;
            string sErr = string.Empty;
            Assert.Equal(1, new DocumentTools(ref oTools).ReloadMenu(ref objMenu, ref oMenu, sForm, "cmnuDocs", "Documents", 1, "", ref sErr));
            Assert.Equal("Delete,sepEdit,&Open,Edit", string.Join(",", oMenu.Items.Cast<ToolStripItem>().Select(o => o is ToolStripSeparator ? o.Name : o.Text)));
        }

        [Fact]
        public void SavedViewTellsItsPreviewPaneAndViewType()
        {
            Tools oTools = PrefsTests.Session("wsview");
            int iFileId = 900000 + new Random().Next(99999);
            // A random file id gets preview pane 1 and view type 3. The next id has no row, so it
            // gives -1.
            oTools.Execute("INSERT INTO WS_VIEWS (FILE_ID, PREVIEW_PANE_ENABLED, ADV_VIEW_TYPE) VALUES (@p0, 1, 3)", iFileId);
            string sErr = string.Empty;
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            Assert.Equal(1, oDocTools.GetViewsPreviewPaneStatus(iFileId, ref sErr));
            Assert.Equal(3, oDocTools.GetWorkspaceViewType(iFileId));
            Assert.Equal(-1, oDocTools.GetViewsPreviewPaneStatus(iFileId + 1, ref sErr));
        }

        [Fact]
        public void RememberedAnswerIsTakenWithoutAskingAgain()
        {
            Tools oTools = PrefsTests.Session("remember");
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            bool bResult = false;
            using (Dialogs<frmMappMessage> oAsked = new Dialogs<frmMappMessage>(f => { Dialogs.Find<CheckBox>(f, "chkRemember").Checked = true; Dialogs.Click(f, "btnYes"); }))
            {
                // The first call, with true, shows the prompt, where Remember and Yes are picked.
                // The second call, with false, must give the same answer without a second window,
                // as the Count of 1 confirms.
                Assert.Equal(1, oDocTools.ShowRememberMessage(true, Shared.Enumerators.MessagesDialog.MessageType.DocumentSave, ref bResult));
                Assert.True(bResult);
                bResult = false;
                Assert.Equal(1, oDocTools.ShowRememberMessage(false, Shared.Enumerators.MessagesDialog.MessageType.DocumentSave, ref bResult));
                Assert.True(bResult);
                Assert.Equal(1, oAsked.Count);
            }
            // The remembered Yes is kept as 1 in MSG_DOCUMENT_SAVE for this login.
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT MSG_DOCUMENT_SAVE FROM MESSAGE_SETTING WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0][0]));
        }

        [Fact]
        public void RememberedDoubleClickOperationIsCached()
        {
            Tools oTools = PrefsTests.Session("dblclick");
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            int iOperation = -1;
            string sErr = string.Empty;
            // A new session has no cached double-click operation, and that reads as 0.
            oDocTools.GetCachedOperation(ref iOperation, ref sErr);
            Assert.Equal(0, iOperation);
            // Ticking Remember and pressing the Check Out button stores CHECK_OUT, which
            // GetCachedOperation then reads back.
            using (new Dialogs<frmMessage>(f => { Dialogs.Find<CheckBox>(f, "chkRemember").Checked = true; Dialogs.Click(f, "btnCHECK_OUT"); }))
                oDocTools.ShowMessageForDoubleClickOperation(ref iOperation, ref sErr);
            Assert.Equal((int)Shared.NucleusEnumerators.Utilities.DocumentDoubleClickSettings.CHECK_OUT, iOperation);
            iOperation = -1;
            oDocTools.GetCachedOperation(ref iOperation, ref sErr);
            Assert.Equal((int)Shared.NucleusEnumerators.Utilities.DocumentDoubleClickSettings.CHECK_OUT, iOperation);
        }
    }
}

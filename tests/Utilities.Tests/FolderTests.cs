/*
 * Drives the folder and list pickers as a user would, through form fields and button clicks, then
 * checks what each form hands back and what reached the database. Each test logs boxes through
 * MessageBoxes, reads private controls with Kit.Field and focuses tree nodes with Focus. Names
 * carry Uid() so they do not clash with rows left by other tests. Lookups are filtered by the
 * test's own login name, because WS_FOLDER rows belong to a login.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Workspace folders, folder kinds, genealogy and list-of-values pickers.</summary>
    public class FolderTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own login name and sees
        /// only the workspace folders it creates.
        /// </summary>
        private Tools oTools = new Tools { LoginName = "f8_" + Uid(), UserName = "Folders" };

        /// <summary>Focuses the tree's node whose field holds the value, as a click on it does.</summary>
        internal static TreeListNode Focus(TreeList oTree, string sField, object oValue)
        {
            // Looks the node up by field value rather than by position, so rows left by other
            // tests or runs do not change which node is picked.
            TreeListNode oNode = oTree.FindNodeByFieldValue(sField, oValue);
            oTree.FocusedNode = oNode;
            return oNode;
        }

        private int WsFolder(string sName)
        {
            // Rows[0] throws if the folder is missing, which fails the test at the lookup rather
            // than at a later assert.
            return oTools.ConvertToInt(oTools.Query("SELECT WS_FOLDER_ID FROM WS_FOLDER WHERE WS_FOLDER_NAME = @p0 AND LOGIN_NAME = @p1", sName, oTools.LoginName).Rows[0][0]);
        }

        [Fact]
        public void NewWorkspaceFolderIsCreatedUnderTheFolderPickedAndThenPicked()
        {
            string sName = "Drawings " + Uid();
            // Purpose is set before Show, so the form opens in create mode.
            frmAddFolder oForm = new frmAddFolder(ref oTools) { Purpose = Tools.FolderPurpose.CreateNewFolder };
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Focus(Field<TreeList>(oForm, "xtlWrenchFolder"), "WS_FOLDER_NAME", "Documents");
                Dialogs.Find<TextBox>(oForm, "txtFolderName").Text = sName;
                Dialogs.Click(oForm, "btnOk");
                // Checked while the form is still open, because boxes are captured only inside
                // this using block.
                Assert.Contains("M_1762", oBoxes.All);
            }
            int iNew = WsFolder(sName);
            Assert.Equal(iNew, oForm.NewFolderId);
            // The folder must sit directly under the focused "Documents" node (parent 3) and take
            // that node's object type, DOC.
            Assert.Equal("DOC", oTools.Query("SELECT WS_OBJECT_TYPE FROM WS_FOLDER WHERE WS_FOLDER_ID = @p0 AND WS_PARENT_FOLDER_ID = 3", iNew).Rows[0][0]);

            // The new folder is listed for its kind and handed back when picked.
            frmAddFolder oPick = new frmAddFolder(ref oTools) { Purpose = Tools.FolderPurpose.SelectFolder, ObjectType = "DOC" };
            oPick.Show();
            // Focused by id, not by name, so the folder just created is the one picked.
            Focus(Field<TreeList>(oPick, "xtlWrenchFolder"), "WS_FOLDER_ID", iNew);
            Dialogs.Click(oPick, "btnOk");
            Assert.Equal(iNew, oPick.SelectedFolderId);
            Assert.Equal(sName, oPick.FolderName);
        }

        [Fact]
        public void PickingAFolderClosedWithoutOkReportsNone()
        {
            string sName = "Drafts " + Uid();
            // The id is computed inside the INSERT as MAX + 1, so the folder exists before the
            // picker loads its tree.
            oTools.Execute("INSERT INTO WS_FOLDER (WS_FOLDER_ID, WS_FOLDER_NAME, WS_PARENT_FOLDER_ID, WS_OBJECT_TYPE, LOGIN_NAME) "
                + "SELECT MAX(WS_FOLDER_ID) + 1, @p0, 3, 'DOC', @p1 FROM WS_FOLDER", sName, oTools.LoginName);
            frmAddFolder oPick = new frmAddFolder(ref oTools) { Purpose = Tools.FolderPurpose.SelectFolder, ObjectType = "DOC" };
            oPick.Show();
            Focus(Field<TreeList>(oPick, "xtlWrenchFolder"), "WS_FOLDER_ID", WsFolder(sName));
            // Closing leaves the focused node unchosen: only OK sets SelectedFolderId, which stays
            // at -1.
            oPick.Close();
            Assert.Equal(-1, oPick.SelectedFolderId);
        }

        [Fact]
        public void WorkspaceFolderWithoutNameOrTakenNameOrInTheRootIsRefused()
        {
            string sName = "Taken " + Uid();
            // The taken name is stored before the form opens, so the second OK below collides with
            // it.
            oTools.Execute("INSERT INTO WS_FOLDER (WS_FOLDER_ID, WS_FOLDER_NAME, WS_PARENT_FOLDER_ID, WS_OBJECT_TYPE, LOGIN_NAME) "
                + "SELECT MAX(WS_FOLDER_ID) + 1, @p0, 2, 'TSK', @p1 FROM WS_FOLDER", sName, oTools.LoginName);
            frmAddFolder oForm = new frmAddFolder(ref oTools) { Purpose = Tools.FolderPurpose.CreateNewFolder };
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                TreeList oTree = Field<TreeList>(oForm, "xtlWrenchFolder");
                Focus(oTree, "WS_FOLDER_NAME", "Tasks");
                // First OK is made with no name typed, the second with the taken name, and the
                // third with the "Workspace" root focused. Each one is refused and the form stays
                // open.
                Dialogs.Click(oForm, "btnOk");
                Dialogs.Find<TextBox>(oForm, "txtFolderName").Text = sName;
                Dialogs.Click(oForm, "btnOk");
                Focus(oTree, "WS_FOLDER_NAME", "Workspace");
                Dialogs.Click(oForm, "btnOk");
                // Only the first line of each box is compared, one line per refused OK, in click
                // order.
                Assert.Equal(new[] { "M_79", "M_884", "M_1760" }, oBoxes.Texts.Select(s => s.Split('\n')[0].Trim()).ToArray());
            }
            // A count of 1 shows that the taken-name refusal added no second row.
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM WS_FOLDER WHERE WS_FOLDER_NAME = @p0", sName).Rows[0][0]));
            // Refusals leave the form open, so the test closes it itself.
            oForm.Close();
        }

        [Fact]
        public void FolderKindPickedIsHandedBackWithItsSubType()
        {
            frmAddExplorerFolder oForm = new frmAddExplorerFolder(ref oTools, 0, -1, 0);
            oForm.Show();
            // Picking the "Specter" kind gives type 0, subtype 1 and the display string "Document
            // --->Specter".
            Focus(Field<TreeList>(oForm, "xtlWrenchFolder"), "OBJ_TYPE", "Specter");
            Dialogs.Click(oForm, "btnOk");
            Assert.Equal(DialogResult.OK, oForm.DialogResult);
            Assert.Equal(0, oForm.NewObjectType);
            Assert.Equal(1, oForm.NewObjectSubType);
            Assert.Equal("Document --->Specter", oForm.NewObjectString);
        }

        [Fact]
        public void TwoGenealogiesTickedAreHandedBack()
        {
            string sId = Uid().ToString();
            // Inserts a GENEALOGY row and returns its GENO_KEY. A row with no parent gets level 0,
            // any other row level 1, and the level code carries sId so each run has its own codes.
            Func<string, object, int> Geno = (s, p) => oTools.ConvertToInt(oTools.Query("INSERT INTO GENEALOGY (PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, LEVEL_CODE, LEVEL_DESCRIPTION, "
                + "GENEALOGY_STRING, GEN_STR_DISP_STYLE_CODE) VALUES (@p0, 8, @p1, @p2, @p3, @p2, @p2) RETURNING GENO_KEY", p, p == DBNull.Value ? 0 : 1, s + sId, s).Rows[0][0]);
            int iRoot = Geno("ROOT", DBNull.Value), iA = Geno("CIV", iRoot), iB = Geno("MEC", iRoot);
            // A third child is left unticked, so the result must hold only the two ticked rows.
            Geno("ELE", iRoot);
            string sGeno = string.Empty, sLevels = string.Empty;
            frmDocGenealogy oForm = new frmDocGenealogy(ref oTools, ref sGeno, ref sLevels, -1, false) { iObject = (int)DMObjects.TLDocumentGeno };
            oForm.Show();
            TreeList oTree = Field<TreeList>(oForm, "xtlDocGeno");
            foreach (int iKey in new[] { iA, iB })
            {
                // Column 0 is the tick column. Focus comes first because ClickCell on a tree
                // clicks the focused node's row.
                ClickCell(oTree, Focus(oTree, "GENO_KEY", iKey), 0);
                // A tick leaves the tree as it was: the ticked genealogy stays in view under its open parent.
                Assert.True(oTree.FindNodeByFieldValue("GENO_KEY", iRoot).Expanded);
            }
            Dialogs.Click(oForm, "btnOK");
            Assert.True(oForm.GetFormResult);
            // Both sides are sorted, so the order in which ticks are kept does not matter; each
            // key comes back quoted.
            Assert.Equal(new[] { iA, iB }.Select(k => "'" + k + "'").OrderBy(s => s), oForm.sGeno.Split(',').OrderBy(s => s));
            Assert.Equal("CIV,MEC", string.Join(",", oForm.sDocLevels.Split(',').OrderBy(s => s)));
        }

        [Fact]
        public void GenealogyTypePlaceholderIsRefusedWithoutTools()
        {
            frmGenealogyFolderType oForm = new frmGenealogyFolderType();
            oForm.Show();
            using (var oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "btnOK");
                // Built with no tools, the form still has its placeholder item, and OK on it shows
                // this box.
                Assert.Equal("Please select a genealogy type.", oBoxes.All);
            }
        }

        [Fact]
        public void GenealogyTypePickedIsHandedBackAndThePlaceholderRefused()
        {
            frmGenealogyFolderType oForm = new frmGenealogyFolderType(ref oTools);
            oForm.Show();
            ComboBox cmb = Dialogs.Find<ComboBox>(oForm, "cmbFolderType");
            using (var oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "btnOK");
                Assert.Equal("Please select a genealogy type.", oBoxes.All);
            }
            // Picking "Task" after the refusal gives IFolderType 1 and a DialogResult of OK.
            cmb.SelectedItem = "Task";
            Dialogs.Click(oForm, "btnOK");
            Assert.Equal(DialogResult.OK, oForm.DialogResult);
            Assert.Equal(1, oForm.IFolderType);
        }

        [Fact]
        public void ListValueFoundByItsFirstLettersIsPicked()
        {
            int iAttr = Uid();
            // Two values begin with "Co", so a two-letter search would not single one out.
            oTools.Execute("INSERT INTO ATTRIBUTE_TEXT_LOV (ATTRIBUTE_ID, LOV_VALUE, LOV_DESCRIPTION) VALUES (@p0, 'Steel', 'S'), (@p0, 'Copper', 'C'), (@p0, 'Concrete', 'K')", iAttr);
            frmAttributeSearchLOV oForm = new frmAttributeSearchLOV(ref oTools, iAttr, 1);
            oForm.Show();
            // "Con" matches Concrete but not Copper, so exactly one value is picked.
            Field<ToolStripComboBox>(oForm, "tsmcbLookFor").Text = "Con";
            Field<ToolStripButton>(oForm, "tslSelect").PerformClick();
            Assert.Equal("Concrete", oForm.sLOVvalues);
            Assert.Equal(oTools.ConvertToInt(oTools.Query("SELECT LOV_ID FROM ATTRIBUTE_TEXT_LOV WHERE ATTRIBUTE_ID = @p0 AND LOV_VALUE = 'Concrete'", iAttr).Rows[0][0]), oForm.iLOVID);
            // Picking hides the form rather than leaving it shown.
            Assert.False(oForm.Visible);

            using (var oBoxes = new MessageBoxes())
            {
                // The same attribute opened with data type 9 is refused with a box when shown,
                // where type 1 was accepted.
                new frmAttributeSearchLOV(ref oTools, iAttr, 9).Show();
                Assert.Equal("Invalid data type", oBoxes.All);
            }
        }

        [Fact]
        public void RuleFilesMailFromAUserIntoANewWorkspaceFolder()
        {
            string sUser = "from_" + Uid(), sFolder = "From supplier " + Uid();
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p0)", sUser);
            frmCreateRule oForm = new frmCreateRule(ref oTools) { ObjectType = "MYD" };
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                // Catches whatever modal form the search button opens: it filters on the new user,
                // ticks the first row's ICHK column and confirms.
                using (new Dialogs<Form>(f =>
                {
                    Dialogs.Find<TextBox>(f, "txtFilter").Text = sUser;
                    ((DataRowView)Dialogs.Find<DataGridView>(f, "grdList").Rows[0].DataBoundItem)["ICHK"] = 1;
                    Dialogs.Click(f, "btnOK");
                }))
                    Dialogs.Click(oForm, "btnSearchUsers");
                Assert.Equal(sUser, Dialogs.Find<TextBox>(oForm, "txtFromUsers").Text);
                // The folder: made with "New Folder..." under My Documents in the folder picker, then picked.
                using (new Dialogs<frmAddFolder>(f =>
                {
                    // The nested picker opened by "New Folder..." is in create mode. The return
                    // keeps it from falling through to the select-mode clicks below.
                    if (f.Purpose == Tools.FolderPurpose.CreateNewFolder)
                    {
                        Focus(Field<TreeList>(f, "xtlWrenchFolder"), "WS_FOLDER_NAME", "My Documents");
                        Dialogs.Find<TextBox>(f, "txtFolderName").Text = sFolder;
                        Dialogs.Click(f, "btnOk");
                        return;
                    }
                    // Posted, so the nested dialog opens from the message loop, not from inside this timer tick.
                    f.BeginInvoke(new Action(() => { Dialogs.Click(f, "btnNewfolderAdd"); Dialogs.Click(f, "btnOk"); }));
                }))
                    Dialogs.Click(oForm, "btnSelectfolder");
                Assert.Equal(sFolder, Dialogs.Find<TextBox>(oForm, "txtSelectFolder").Text);
                Dialogs.Click(oForm, "btnOK");
                // M_1762 is the same box the first test saw after creating a folder; M_3182
                // follows the rule's OK.
                Assert.Equal(new[] { "M_1762", "M_3182" }, oBoxes.Texts.ToArray());
            }
            int iFolder = WsFolder(sFolder);
            // The folder handed back must be the one created through the nested picker, found by
            // name for this login.
            Assert.Equal(iFolder, oForm.SelectedFolderId);
            Assert.Equal(sUser, oTools.Query("SELECT D.VALUE FROM WS_RULE_MASTER M INNER JOIN WS_RULE_DETAIL D ON D.RULE_ID = M.RULE_ID "
                + "WHERE M.FOLDER_ID = @p0 AND M.OBJECT_TYPE = 'MYD' AND D.FIELD_NAME = 'LOGIN_NAME'", iFolder).Rows[0][0]);
        }

        [Fact]
        public void APurposeRefusedForWantOfAFolderIsStoredOnceOnTheNextOK()
        {
            string sFolder = "Pumps " + Uid();
            oTools.Execute("INSERT INTO WS_FOLDER (WS_FOLDER_ID, WS_FOLDER_NAME, WS_PARENT_FOLDER_ID, WS_OBJECT_TYPE, LOGIN_NAME) "
                + "SELECT MAX(WS_FOLDER_ID) + 1, @p0, 7, 'MYD', @p1 FROM WS_FOLDER", sFolder, oTools.LoginName);
            frmCreateRule oForm = new frmCreateRule(ref oTools) { ObjectType = "MYD" };
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Find<TextBox>(oForm, "txtPurposeContains").Text = "pump";
                // OK with a purpose but no folder is refused with M_2591, and nothing is stored
                // yet.
                Dialogs.Click(oForm, "btnOK");
                using (new Dialogs<frmAddFolder>(f => { Focus(Field<TreeList>(f, "xtlWrenchFolder"), "WS_FOLDER_NAME", sFolder); Dialogs.Click(f, "btnOk"); }))
                    Dialogs.Click(oForm, "btnSelectfolder");
                // The second OK, now with a folder, stores the rule and shows M_3182.
                Dialogs.Click(oForm, "btnOK");
                Assert.Equal(new[] { "M_2591", "M_3182" }, oBoxes.Texts.ToArray());
            }
            // A count of exactly 1 shows the refused OK stored no rule row, so only the second OK
            // wrote one.
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM WS_RULE_MASTER M INNER JOIN WS_RULE_DETAIL D ON D.RULE_ID = M.RULE_ID "
                + "WHERE M.FOLDER_ID = @p0 AND M.OBJECT_TYPE = 'MYD' AND D.FIELD_NAME = 'PURPOSE'", WsFolder(sFolder)).Rows[0][0]));
        }
    }
}

/*
 * Exercises smart (personal) folders end to end with xUnit. Some tests drive the folder and
 * bulk-import dialogs as a user would, others call DocumentTools and ALRAROPublicTools directly,
 * and each test then checks the rows written with direct SQL. Every test instance gets its own
 * login and session token from the constructor, and most checks filter by that login, so each test
 * sees only the folders it made. Details, Rule, Rules and Folder are shared helpers: they fetch a
 * folder's details for reopening, fill one grid rule row, read the saved rules in order, and
 * insert a bare folder row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Nucleus_GateWay;
using Nucleus_GateWay.Utilities;
using Shared;
using Xunit;
using static Utilities.Tests.FolderTests;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Smart (personal) folders and their rules (made by hand, from a genealogy, imported in bulk), objects put into them (DocumentTools), made in bulk and rules checked (ALRAROPublicTools).</summary>
    public class SmartFolderTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets a fresh Uid-suffixed
        /// login and its folders never mix with another test's.
        /// </summary>
        private Tools oTools = new Tools { LoginName = "sf_" + Uid(), UserName = "Smart" };

        /// <summary>
        /// The session row must exist before any gateway call such as Details, because those
        /// requests carry only sToken. Both times are set to GETDATE() so the session looks just
        /// opened.
        /// </summary>
        public SmartFolderTests()
        {
            // A logged-in session: the gateway answers requests with its token.
            oTools.sToken = Guid.NewGuid().ToString("N");
            oTools.Execute("INSERT INTO LOGIN_DETAILS (LOGIN_NAME, SERVER_ID, LOGIN_DATE, LAST_ACCESS_TIME, TOKEN) VALUES (@p0, 1, GETDATE(), GETDATE(), @p1)",
                oTools.LoginName, oTools.sToken);
        }

        /// <summary>The folder's header and rules as the explorer hands them to the dialog for editing.</summary>
        private DataSet Details(int iFolderId)
        {
            // Sends the token, the folder id and the property list to
            // PersonalFolder/GetPersonalFolderDetails. The returned DataList is converted to the
            // DataSet that the edit-mode dialog constructor takes as its last argument.
            DataRequest oReq = new DataRequest { Token = oTools.sToken };
            oReq.objectProperties.Add(new ObjectProperty { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = iFolderId });
            oReq.objectProperties.Add(new ObjectProperty { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new List<int> { 3, 2 } });
            cWebAPI oApi = new cWebAPI(ref oTools);
            return oApi.ConvertDataListToDataSet(oApi.Post<DataRequest, DataResponse>("PersonalFolder/GetPersonalFolderDetails", oReq).DataList);
        }

        /// <summary>A rule typed into the grid's row as the user picks it: property, then operator and value (and/or, brackets).</summary>
        private static void Rule(Form oForm, int iRow, string sJoin, string sOpen, int iProperty, int iOperator, string sValue, string sClose)
        {
            // sJoin joins this row to the one before it, so the first row passes "". sOpen and
            // sClose are the bracket cells. The property id goes in as a string, while the
            // operator goes in as an int.
            GridView gv = Field<GridView>(oForm, "gvRuleDetails");
            gv.SetRowCellValue(iRow, "CONDITION1", sJoin);
            gv.SetRowCellValue(iRow, "CONDITION2", sOpen);
            gv.SetRowCellValue(iRow, "PF_PROPERTY_ID", iProperty.ToString());
            // Leaving the property cell for the operator cell takes the property's kind into the row.
            DataGridView dgv = Field<GridControl>(oForm, "grdRuleDetails").Controls.OfType<DataGridView>().Single();
            // Single throws unless the grid holds exactly one DataGridView. The property must be
            // set before this move and the operator and value after it, so that both follow the
            // property kind the move brings in.
            dgv.CurrentCell = dgv.Rows[iRow].Cells[3];
            dgv.CurrentCell = dgv.Rows[iRow].Cells[4];
            gv.SetRowCellValue(iRow, "OPERATOR", iOperator);
            gv.SetRowCellValue(iRow, "PROPERTY_VALUE", sValue);
            gv.SetRowCellValue(iRow, "CONDITION3", sClose);
        }

        /// <summary>
        /// Rows come back in SL_NO order, so Rows[0] is always the first rule typed.
        /// </summary>
        private DataTable Rules(int iFolderId)
        {
            return oTools.Query("SELECT SL_NO, CONDITION1, CONDITION2, PROPERTY_ID, OPERATOR, PROPERTY_VALUE, CONDITION3, PF_CRITERIA_ID FROM PERSONAL_FOLDER_RULES "
                + "WHERE FOLDER_ID = @p0 ORDER BY SL_NO", iFolderId);
        }

        /// <summary>
        /// A new folder with two rules is saved, then reopened with its details and edited. The
        /// saved rows and the reopened grid are both checked.
        /// </summary>
        [Fact]
        public void SmartFolderWithTwoRulesIsSavedReopenedAndOneRuleEdited()
        {
            string sName = "Released drawings " + Uid();
            frmAddNewSmartFolder oForm = new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref oTools, -1);
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Find<TextBox>(oForm, "txtFolderName").Text = sName;
                Dialogs.Click(oForm, "btnAddCriteria");
                // First rule: no join and no brackets, property 3 Equals "Released". The second
                // rule joins to it with AND and wraps its condition in brackets.
                Rule(oForm, 0, "", "", 3, (int)eOperator.Equals, "Released", "");
                Dialogs.Click(oForm, "btnAddCriteria");
                Rule(oForm, 1, "AND", "(", 1, (int)eOperator.Starts_With, "DWG", ")");
                Dialogs.Click(oForm, "btnOK");
                // All holds the text of every message box shown in the block, so a single expected
                // code also proves no other box appeared.
                Assert.Equal("M_9565", oBoxes.All);
            }
            // The name is unique to this test and the filter includes the login, so Rows[0] is the
            // folder just saved.
            int iFolder = oTools.ConvertToInt(oTools.Query("SELECT FOLDER_ID FROM PERSONAL_FOLDER WHERE FOLDER_NAME = @p0 AND LOGIN_NAME = @p1 AND OBJECT_TYPE = 0",
                sName, oTools.LoginName).Rows[0][0]);
            // After a save the dialog keeps the new folder's id in iFolderIdEdit.
            Assert.Equal(iFolder, oForm.iFolderIdEdit);
            DataTable oRules = Rules(iFolder);
            // The typed "Released" is stored as "1", and the first row's CONDITION1 is empty.
            // Joining SL_NO 1, PROPERTY_ID 3, value 1 and "" gives "1,3,1,".
            Assert.Equal("1,3,1,", string.Join(",", oRules.Rows[0]["SL_NO"], oRules.Rows[0]["PROPERTY_ID"], oRules.Rows[0]["PROPERTY_VALUE"], oRules.Rows[0]["CONDITION1"]));
            // The Starts_With pick is stored as operator 5 on the second row, along with its AND
            // join and both brackets.
            Assert.Equal("AND,(,1,5,DWG,)", string.Join(",", oRules.Rows[1]["CONDITION1"], oRules.Rows[1]["CONDITION2"], oRules.Rows[1]["PROPERTY_ID"],
                oRules.Rows[1]["OPERATOR"], oRules.Rows[1]["PROPERTY_VALUE"], oRules.Rows[1]["CONDITION3"]));

            // Reopened: the dialog shows both rules; the second one's value is changed.
            frmAddNewSmartFolder oEdit = new frmAddNewSmartFolder(1, 0, 0, 0, 0, 0, ref oTools, -1, Details(iFolder));
            // Here the first constructor argument is 1 and the details DataSet is passed, which
            // opens the same dialog on the saved folder.
            using (var oBoxes = new MessageBoxes())
            {
                oEdit.Show();
                Assert.Equal(sName, Dialogs.Find<TextBox>(oEdit, "txtFolderName").Text);
                GridView gv = Field<GridView>(oEdit, "gvRuleDetails");
                Assert.Equal(2, gv.RowCount);
                // The grid shows "Released" again, though the table holds "1", so loading the
                // folder turns the stored value back into the text the user picked.
                Assert.Equal("Released", gv.GetRowCellValue(0, "PROPERTY_VALUE"));
                Assert.Equal("DWG", gv.GetRowCellValue(1, "PROPERTY_VALUE"));
                // The operator cell holds a number but displays "Starts with", which is why the
                // check reads the display text.
                Assert.Equal("Starts with", gv.GetRowCellDisplayText(1, Field<DevExpress.XtraGrid.Columns.GridColumn>(oEdit, "gcOperator")));
                gv.SetRowCellValue(1, "PROPERTY_VALUE", "DRG");
                Dialogs.Click(oEdit, "btnOK");
                // "rror" matches both "Error" and "error" in any message text.
                Assert.DoesNotContain("rror", oBoxes.All);
            }
            // Still two rows after the edit, so saving replaces the rules instead of appending to
            // them. The untouched first rule keeps its stored "1".
            oRules = Rules(iFolder);
            Assert.Equal(2, oRules.Rows.Count);
            Assert.Equal("DRG", oRules.Rows[1]["PROPERTY_VALUE"]);
            Assert.Equal("1", oRules.Rows[0]["PROPERTY_VALUE"]);
        }

        /// <summary>
        /// A date rule gets its value from the date-picker dialog rather than from typing. The
        /// stored value must carry a 00:00:00 time.
        /// </summary>
        [Fact]
        public void DatePickedForARuleIsSavedAtMidnightNotNoon()
        {
            string sName = "Created since " + Uid();
            frmAddNewSmartFolder oForm = new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref oTools, -1);
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Find<TextBox>(oForm, "txtFolderName").Text = sName;
                Dialogs.Click(oForm, "btnAddCriteria");
                // Property 6 with Greater_Than, and an empty value that the picker will fill.
                Rule(oForm, 0, "", "", 6, (int)eOperator.Greater_Than, "", "");
                // The handler answers the frmSelectDate dialog that the button click opens. It
                // sets the calendar, then confirms.
                using (new Dialogs<frmSelectDate>(f => { Dialogs.Find<MonthCalendar>(f, "calDate").SetDate(new DateTime(2024, 3, 5)); Dialogs.Click(f, "btnOK"); }))
                    Call(Field<DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit>(oForm, "rpiSelectDate"), "RaiseButtonClick", null,
                        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo));
                Dialogs.Click(oForm, "btnOK");
                Assert.Equal("M_9565", oBoxes.All);
            }
            // The folder name alone is unique enough here, so this query has no OBJECT_TYPE
            // filter.
            int iFolder = oTools.ConvertToInt(oTools.Query("SELECT FOLDER_ID FROM PERSONAL_FOLDER WHERE FOLDER_NAME = @p0 AND LOGIN_NAME = @p1", sName, oTools.LoginName).Rows[0][0]);
            // The picked day comes back as a year/month/day string whose time part is 00:00:00.
            Assert.Equal("2024/03/05 00:00:00", Rules(iFolder).Rows[0]["PROPERTY_VALUE"]);
        }

        /// <summary>
        /// One rule opens a bracket and never closes it. OK is pressed twice: first with no folder
        /// name, then with a name while the bracket is still open.
        /// </summary>
        [Fact]
        public void RuleWithAnUnclosedBracketAndFolderWithoutNameAreRefused()
        {
            frmAddNewSmartFolder oForm = new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref oTools, -1);
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Click(oForm, "btnAddCriteria");
                Rule(oForm, 0, "", "(", 1, (int)eOperator.Starts_With, "DWG", "");
                Dialogs.Click(oForm, "btnOK");
                Dialogs.Find<TextBox>(oForm, "txtFolderName").Text = "Unclosed " + Uid();
                Dialogs.Click(oForm, "btnOK");
                // Texts keeps the messages in the order shown: exactly one per click, in the
                // listed order.
                Assert.Equal(new[] { "M_1765", "M_9564" }, oBoxes.Texts.ToArray());
            }
            // Neither refused save wrote a folder row for this login.
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM PERSONAL_FOLDER WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0][0]));
            oForm.Close();
        }

        /// <summary>
        /// A small genealogy tree is inserted, and the dialog builds one folder per node. The leaf
        /// folders get a rule that points back at their node.
        /// </summary>
        [Fact]
        public void FoldersAreMadeFromAGenealogyWithARuleOnEachLeaf()
        {
            string sId = Uid().ToString();
            // Inserts one node whose code, description and strings are all the name plus sId,
            // under parent p. It returns the new GENO_KEY.
            Func<string, object, int> Geno = (s, p) => oTools.ConvertToInt(oTools.Query("INSERT INTO GENEALOGY (PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, LEVEL_CODE, "
                + "LEVEL_DESCRIPTION, GENEALOGY_STRING, GEN_STR_DISP_STYLE_CODE) VALUES (@p0, 2, 0, @p1, @p1, @p1, @p1) RETURNING GENO_KEY", p, s + sId).Rows[0][0]);
            // PLANT is the root (NULL parent), and PUMPS and VALVES are its children.
            int iRoot = Geno("PLANT", DBNull.Value), iA = Geno("PUMPS", iRoot), iB = Geno("VALVES", iRoot);
            frmAddNewSmartFolder oForm = new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref oTools, -1);
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Find<RadioButton>(oForm, "rbCreatefromGenealogy").Checked = true;
                // The browse picker is filtered to the unique root code, and its first row is
                // taken and confirmed.
                using (new Dialogs<Form>(f => { Dialogs.Find<TextBox>(f, "txtFilter").Text = "PLANT" + sId; Dialogs.PickFirstRow(f); Dialogs.Click(f, "btnOK"); }))
                    Dialogs.Click(oForm, "btnBrowse");
                Dialogs.Click(oForm, "btnOK");
                Assert.Equal("Folders successfully created.", oBoxes.All);
            }
            DataTable oDt = oTools.Query("SELECT F.FOLDER_ID, F.FOLDER_NAME, P.FOLDER_NAME AS PARENT FROM PERSONAL_FOLDER F LEFT JOIN PERSONAL_FOLDER P ON P.FOLDER_ID = F.PARENT_FOLDER_ID "
                + "WHERE F.LOGIN_NAME = @p0 ORDER BY F.FOLDER_NAME", oTools.LoginName);
            // Sorting by name gives PLANT, PUMPS, VALVES (L sorts before U). The root has no
            // parent, so its entry ends in ":", as in "PLANTx:".
            Assert.Equal("PLANT" + sId + ":,PUMPS" + sId + ":PLANT" + sId + ",VALVES" + sId + ":PLANT" + sId,
                string.Join(",", oDt.Rows.Cast<DataRow>().Select(r => r["FOLDER_NAME"] + ":" + r["PARENT"])));
            // Rows[1] is the PUMPS leaf because of that name order.
            DataTable oRules = Rules(oTools.ConvertToInt(oDt.Rows[1]["FOLDER_ID"]));
            // The leaf's rule is property 4 with operator 13, and PROPERTY_KEY_VALUE holds the
            // PUMPS node's GENO_KEY.
            Assert.Equal("4,13", oRules.Rows[0]["PROPERTY_ID"] + "," + oRules.Rows[0]["OPERATOR"]);
            Assert.Equal(iA.ToString(), oTools.Query("SELECT PROPERTY_KEY_VALUE FROM PERSONAL_FOLDER_RULES WHERE FOLDER_ID = @p0", oDt.Rows[1]["FOLDER_ID"]).Rows[0][0]);
        }

        /// <summary>Names the file in the Open / Save As dialog and opens or saves it, as the user types and clicks.</summary>
        internal static void FileName(Form oDialog, string sPath)
        {
            // The exact type check skips controls derived from ComboBox, and Last takes the final
            // plain one. If no button reads Save or Open, First throws.
            oDialog.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = sPath;
            oDialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
        }

        /// <summary>
        /// The import template is saved and filled with four rows. Reading it reports the nameless
        /// row, and importing creates the other three with their hierarchy.
        /// </summary>
        [Fact]
        public void FoldersAreImportedFromASpreadsheetAndTheRowInErrorIsReported()
        {
            // The login is given a USER_MSTR row with its own name as user name.
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p0)", oTools.LoginName);
            // The workbook goes to the temp folder under a unique name.
            string sFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "folders_" + Uid() + ".xlsx"), sId = Uid().ToString();
            frmBulkImportPersonalFolder oForm = new frmBulkImportPersonalFolder(ref oTools, 0, -1, 0);
            // CreateDirectory does nothing when the folder already exists.
            oForm.Show();
            // Mono's Open / Save As dialog starts in the Desktop folder, and where that is missing stops on a message box.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // The template, saved where the user names it.
            using (new Dialogs<Form>(f => { if (f.GetType().Name == "DialogForm") FileName(f, sFile); else if (f is frmCopyComplete) f.Close(); }))
                Call(oForm, "llbGenerateTemplate_LinkClicked", null, null);
            NPOI.SS.UserModel.IWorkbook oBook;
            // The read stream is closed here, before the same file is rewritten below.
            using (var oIn = System.IO.File.OpenRead(sFile)) oBook = new NPOI.XSSF.UserModel.XSSFWorkbook(oIn);
            NPOI.SS.UserModel.ISheet oSheet = oBook.GetSheetAt(0);
            // Row 0 is the header, with Hierarchy in column 0 and Folder Name in column 1.
            Assert.Equal("Hierarchy,Folder Name", oSheet.GetRow(0).GetCell(0).StringCellValue + "," + oSheet.GetRow(0).GetCell(1).StringCellValue);
            // The child's name sorts before its parent's: the rows keep the sheet's order all the same.
            string[][] aRows = { new[] { "1", "Civil " + sId }, new[] { "1.1", "Architecture " + sId }, new[] { "2", "Mechanical " + sId }, new[] { "3", "" } };
            // Data rows start at sheet row 1, below the header. The dotted code "1.1" places
            // Architecture under Civil, and row "3" has an empty name.
            for (int i = 0; i < aRows.Length; i++)
            {
                NPOI.SS.UserModel.IRow oRow = oSheet.CreateRow(i + 1);
                oRow.CreateCell(0).SetCellValue(aRows[i][0]);
                oRow.CreateCell(1).SetCellValue(aRows[i][1]);
            }
            // File.Create truncates the file, and the whole workbook is written back.
            using (var oOut = System.IO.File.Create(sFile)) oBook.Write(oOut);

            // Read: the row without a name is reported, the other three are imported as Document folders.
            DataSet oErrors = null;
            // The file dialog gets the path again. The error report's DataSet is kept from
            // frmMessageDetails before that form is confirmed.
            using (new Dialogs<Form>(f =>
            {
                if (f.GetType().Name == "DialogForm") FileName(f, sFile);
                else if (f is frmMessageDetails) { oErrors = ((frmMessageDetails)f).oDsDetails; Dialogs.Click(f, "btnOK"); }
            }))
                Dialogs.Click(oForm, "btnBrowse");
            // Exactly one error row: hierarchy "3", an empty name and the error code, which join
            // as "3::M_17536".
            Assert.Equal("3::M_17536", string.Join("|", oErrors.Tables[0].Rows.Cast<DataRow>().Select(r => r["Hierarchy"] + ":" + r["Folder Name"] + ":" + r["Error"])));
            // Focusing the tree node whose OBJ_INDEX is 0 picks the type used for import, which
            // shows up as OBJECT_TYPE 0 below.
            Focus(Field<DevExpress.XtraTreeList.TreeList>(oForm, "xtlWrenchFolder"), "OBJ_INDEX", 0);
            using (var oBoxes = new MessageBoxes())
            {
                Dialogs.Click(oForm, "btnImport");
                Assert.Equal("Folders successfully created.", oBoxes.All);
            }
            DataTable oDt = oTools.Query("SELECT F.FOLDER_NAME, P.FOLDER_NAME AS PARENT, F.OBJECT_TYPE FROM PERSONAL_FOLDER F LEFT JOIN PERSONAL_FOLDER P ON P.FOLDER_ID = F.PARENT_FOLDER_ID "
                + "WHERE F.LOGIN_NAME = @p0 ORDER BY F.FOLDER_NAME", oTools.LoginName);
            // In name order Architecture comes first, with parent Civil. Civil and Mechanical are
            // top level with empty parents, and all three have type 0.
            Assert.Equal("Architecture " + sId + ":Civil " + sId + "/0,Civil " + sId + ":/0,Mechanical " + sId + ":/0",
                string.Join(",", oDt.Rows.Cast<DataRow>().Select(r => r["FOLDER_NAME"] + ":" + r["PARENT"] + "/" + r["OBJECT_TYPE"])));
        }

        /// <summary>
        /// A null criterion is sent as DBNull.Value, because ADO parameters need DBNull to write
        /// SQL NULL. Folders are made at top level (parent 0) with type 0 and view mode 1.
        /// </summary>
        private int Folder(string sName, object oSysCriteria = null)
        {
            return oTools.ConvertToInt(oTools.Query("INSERT INTO PERSONAL_FOLDER (FOLDER_NAME, PARENT_FOLDER_ID, OBJECT_TYPE, VIEW_MODE, SYS_CRITERIA_ID, LOGIN_NAME) "
                + "VALUES (@p0, 0, 0, 1, @p1, @p2) RETURNING FOLDER_ID", sName, oSysCriteria ?? DBNull.Value, oTools.LoginName).Rows[0][0]);
        }

        /// <summary>
        /// Two documents selected in a grid are sent into a folder picked from the folder list.
        /// Un-pinning one of them then leaves a dated entry in the recent list.
        /// </summary>
        [Fact]
        public void DocumentsPickedInAGridAreSentToASmartFolderAndTheRecentList()
        {
            string sName = "Vendor drawings " + Uid();
            int iFolder = Folder(sName);
            DataTable oDt = oTools.Query("INSERT INTO DOC_INFO (DOC_NO) VALUES (@p0), (@p1) RETURNING IDOC_ID, DOC_NO", "VD-" + Uid(), "VD-" + Uid());
            GridControl oGrid = new GridControl();
            GridView gv = new GridView();
            oGrid.MainView = gv;
            gv.OptionsSelection.MultiSelect = true;
            // The grid is bound to the inserted rows, so each row carries IDOC_ID and DOC_NO.
            oGrid.DataSource = oDt.DefaultView;
            Form oHost = new Form();
            oHost.Controls.Add(oGrid);
            oHost.Show();
            gv.SelectRow(0);
            gv.SelectRow(1);
            string sErr = string.Empty;
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            using (var oBoxes = new MessageBoxes())
            {
                using (new Dialogs<frmPersonalFolderList>(f =>
                {
                    DataGridView oList = Dialogs.Find<DataGridView>(f, "grdFolders");
                    // Rows are matched by their bound FOLDER_NAME, since the list may hold other
                    // folders.
                    oList.CurrentCell = oList.Rows.Cast<DataGridViewRow>().First(r => ((DataRowView)r.DataBoundItem)["FOLDER_NAME"].ToString() == sName).Cells[0];
                    Dialogs.Click(f, "btnOk");
                }))
                    Assert.True(oDocTools.SendToPersonalFolder(gv, (int)Shared.Enumerators.PersonFolder.DocumentListNode, "IDOC_ID", ref sErr));
                Assert.Equal("M_51", oBoxes.All);
            }
            // Both selected rows were linked, not only the focused one.
            Assert.Equal(2, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0", iFolder).Rows[0][0]));
            int iDoc = oTools.ConvertToInt(oDt.Rows[0]["IDOC_ID"]);
            // Returns 1, and a RESENT_LIST row for that document and login must now have
            // LAST_USED_DATE set.
            Assert.Equal(1, oDocTools.UnPinItemsFromExplorer(iDoc, 0, 1, oDt.Rows[0]["DOC_NO"].ToString(), "DOC", oTools.LoginName, ref sErr));
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM RESENT_LIST WHERE OBJECT_ID = @p0 AND LOGIN_NAME = @p1 AND LAST_USED_DATE IS NOT NULL", iDoc, oTools.LoginName).Rows[0][0]));
            oHost.Close();
        }

        [Fact]
        public void AnObjectIsNotPutByHandIntoAFolderBuiltOnASystemRule()
        {
            // A folder with SYS_CRITERIA_ID 6 is built on a system rule. A manual link is refused
            // with -1, the error code is returned in sErr, and no link row is written.
            int iFolder = Folder("System " + Uid(), 6);
            string sErr = string.Empty;
            Assert.Equal(-1, new DocumentTools(ref oTools).UpdateInPersonalFolder(iFolder, 1, ref sErr));
            Assert.Equal("M_17420", sErr);
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0", iFolder).Rows[0][0]));
        }

        [Fact]
        public void AnObjectIsNotLinkedIntoAFolderThatDoesNotExist()
        {
            string sErr = string.Empty;
            using (var oBoxes = new MessageBoxes())
            {
                // No folder has id int.MaxValue. A one-row table with OBJECT_ID 1 is offered in
                // mode 4; the call returns -1 and shows a message naming that id.
                Assert.Equal(-1, new DocumentTools(ref oTools).Object_Link_Delink_To_SmartFolder(int.MaxValue, oTools.Query("SELECT 1 AS OBJECT_ID"), 4, ref sErr));
                Assert.Equal("The folder " + int.MaxValue + " does not exist.", oBoxes.All);
            }
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0", int.MaxValue).Rows[0][0]));
        }

        [Fact]
        public void ToolMakesFoldersFromRowsAndRefusesARuleWithoutValue()
        {
            string sId = Uid().ToString();
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add();
            // All columns are untyped strings, and an empty PARENT_SL_NO marks a top-level row.
            foreach (string sCol in new[] { "SL_NO", "PARENT_SL_NO", "PARENT_ID", "FOLDER_NAME" }) oDt.Columns.Add(sCol);
            oDt.Rows.Add("1", "", "", "Area " + sId);
            // Row 2 names SL_NO 1 as its parent, so Unit is created under Area.
            oDt.Rows.Add("2", "1", "", "Unit " + sId);
            ALRAROPublicTools oTool = new ALRAROPublicTools(ref oTools);
            using (var oBoxes = new MessageBoxes())
            {
                // Returns 1 on success. The arguments 5 and 2 come back below as the folders'
                // OBJECT_TYPE and VIEW_MODE.
                Assert.Equal(1, oTool.BulkSmartFolderCreation(1, oDs, 0, 5, 0, 2, -1));
                Assert.Equal("Folders successfully created.", oBoxes.All);
            }
            Assert.Equal("Area " + sId, oTools.Query("SELECT P.FOLDER_NAME FROM PERSONAL_FOLDER F INNER JOIN PERSONAL_FOLDER P ON P.FOLDER_ID = F.PARENT_FOLDER_ID "
                + "WHERE F.FOLDER_NAME = @p0 AND F.OBJECT_TYPE = 5 AND F.VIEW_MODE = 2", "Unit " + sId).Rows[0][0]);

            DataSet oRules = new DataSet();
            DataTable oRule = oRules.Tables.Add();
            foreach (string sCol in new[] { "SL_NO", "CONDITION1", "CONDITION2", "PF_PROPERTY_ID", "OPERATOR", "PROPERTY_VALUE", "CONDITION3", "ROW_STATUS" }) oRule.Columns.Add(sCol);
            // Property "51" with operator 1 and an empty value, and row status "A".
            // SmartFRuleBasicValidation returns -1 and puts the code in sErr.
            oRule.Rows.Add(1, "", "", "51", 1, "", "", "A");
            string sErr = string.Empty;
            Assert.Equal(-1, oTool.SmartFRuleBasicValidation(oRules, ref sErr));
            Assert.Equal("M_9559", sErr);
        }

        [Fact]
        public void AGenealogyFolderIsNotMadeWithoutACriterionWhoseDateDoesNotRead()
        {
            // A genealogy leaf folder whose only criterion holds a date value that is no real
            // calendar day.
            string sName = "Leaf " + Uid();
            DataSet oDs = new DataSet(), oCriteria = new DataSet();
            DataTable oDt = oDs.Tables.Add(), oRule = oCriteria.Tables.Add();
            foreach (string sCol in new[] { "SL_NO", "PARENT_SL_NO", "PARENT_ID", "FOLDER_NAME", "IS_LEAF_LEVEL", "GENE_STRING" }) oDt.Columns.Add(sCol);
            // One leaf row (IS_LEAF_LEVEL 1) with parent "0".
            oDt.Rows.Add("1", "0", "", sName, "1", "PLANT");
            foreach (string sCol in new[] { "SL_NO", "CONDITION1", "CONDITION2", "CONDITION3", "PROPERTY_ID", "PROPERTY_TYPE", "FIELD_TYPE", "DATA_TYPE", "OPERATOR", "PROPERTY_VALUE", "PROPERTY_KEY_VALUE" })
                oRule.Columns.Add(sCol);
            // Property 6 with operator 4. PROPERTY_VALUE and PROPERTY_KEY_VALUE both carry the
            // impossible day.
            oRule.Rows.Add("1", "", "", "", "6", "1", "2", "", "4", "31/02/2024", "31/02/2024");
            using (var oBoxes = new MessageBoxes())
            {
                // The criteria DataSet is the last argument. The return value is not checked, only
                // that no success message is shown and no folder row is written.
                new ALRAROPublicTools(ref oTools).BulkSmartFolderCreation(0, oDs, 0, 0, 0, 1, 4, null, oCriteria);
                Assert.DoesNotContain("successfully", oBoxes.All);
            }
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM PERSONAL_FOLDER WHERE FOLDER_NAME = @p0", sName).Rows[0][0]));
        }

        // A rule's value list (login names) is turned into the users' ids.
        [Fact]
        public void LoginNamesOfARuleGiveTheirUserIds()
        {
            string sLogin = UserTests.NewUser(oTools), sIds = string.Empty, sErr = string.Empty;
            // Returns 1, and sIds receives the user ids as a comma list.
            Assert.Equal(1, new ALRAROPublicTools(ref oTools).GettingPropertKeyValue("LOGIN_NAME", "ADMIN," + sLogin, ref sIds, ref sErr));
            // Padding to ten characters makes the text sort numerically, since "9" becomes "
            // 9" and sorts before "        12". The list is then compared with the database's
            // USER_ID order.
            Assert.Equal(string.Join(",", oTools.Query("SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME IN ('ADMIN', @p0) ORDER BY USER_ID", sLogin).Rows.Cast<DataRow>().Select(r => r[0])),
                string.Join(",", sIds.Split(',').OrderBy(s => s.PadLeft(10))));
        }

        // A rule's value list of internal status codes (or life-cycle codes) gives the codes found, joined with "#ENT#".
        [Theory]
        [InlineData("INT_STATUS_CODE")]
        [InlineData("LCS_CODE")]
        public void StatusCodesOfARuleGiveTheirKeyValue(string sField)
        {
            // The unique order id keeps the two inserted codes apart from other tests' rows. Both
            // theory cases use the same table.
            int iOrder = Uid();
            string sA = "IA" + iOrder, sB = "IB" + iOrder, sKey = string.Empty, sErr = string.Empty;
            oTools.Execute("INSERT INTO ORDER_INT_STATUS_CODES (ORDER_ID, INT_STATUS_CODE) VALUES (@p0, @p1), (@p0, @p2)", iOrder, sA, sB);
            // The key comes back as the found codes joined with "#ENT#", as in "IA7#ENT#IB7".
            // Their order is not checked, so both sides are sorted.
            Assert.Equal(1, new ALRAROPublicTools(ref oTools).GettingPropertKeyValue(sField, sA + "," + sB, ref sKey, ref sErr));
            Assert.Equal(new[] { sA, sB }, sKey.Split(new[] { "#ENT#" }, StringSplitOptions.None).OrderBy(s => s));
        }

        // A rule's value (transmittal type, task rule, project type, change request category) gives the id from its own table.
        [Theory]
        [InlineData("TRANS_TYPE_CODE_FOR_USER", "INSERT INTO TRANSMITTAL_TYPE_MSTR (TRANS_CODE) VALUES (@p0) RETURNING TRANS_TYPE_ID")]
        [InlineData("TRANS_DESC", "INSERT INTO TRANSMITTAL_TYPE_MSTR (TRANS_CODE, TRANS_DESC) VALUES ('T', @p0) RETURNING TRANS_TYPE_ID")]
        [InlineData("RULE_DESCRIPTION", "INSERT INTO ALRARO_TASK_RULES (RULE_ID, TASK_ID, RULE_DESCRIPTION) VALUES (@p1, 1, @p0), (@p1, 2, @p0) RETURNING RULE_ID")]
        [InlineData("ORDER_TYPE_DESC", "INSERT INTO ORDER_TYPE_MSTR (ORDER_TYPE_DESC) VALUES (@p0) RETURNING ORDER_TYPE_ID")]
        [InlineData("CATEGORY_DESCR", "INSERT INTO CR_CATEGORY_MSTR (CATEGORY_DESCR) VALUES (@p0) RETURNING CATEGORY_ID")]
        public void ARulesValueGivesTheIdOfItsOwnTable(string sField, string sInsert)
        {
            // Every insert takes the unique value as @p0. Only the RULE_DESCRIPTION case uses @p1,
            // as a rule id shared by its two task rows.
            string sName = "V" + Uid(), sKey = string.Empty, sErr = string.Empty;
            // Rows[0][0] is the id RETURNING gave for the first row. For the task rule both rows
            // share that id.
            object oId = oTools.Query(sInsert, sName, Uid()).Rows[0][0];
            Assert.Equal(1, new ALRAROPublicTools(ref oTools).GettingPropertKeyValue(sField, sName, ref sKey, ref sErr));
            // The key must be exactly that one id as text, even for the task rule stored twice.
            Assert.Equal(oId.ToString(), sKey);
        }
    }
}

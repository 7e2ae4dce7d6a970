/*
 * Tests DocumentTools against a database seeded row by row: workflow membership and access,
 * AutoVue viewing and markups, customer comment documents, and copying files out for commenting.
 * Each test creates released documents through NewDocument, adds the workflow, viewer, order or
 * file rows it needs with oTools.Execute and Val, calls one DocumentTools method, and checks its
 * return through Ok or against -1, then checks the rows and files left behind. Dialogs scopes act
 * on each window a call opens and close it. MessageBoxes scopes collect message box texts so a
 * test can require none or exact ones. The check-out path and vault path are changed only around
 * the call and restored in finally blocks.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Workflow and task security of the current user, viewing, markups and commenting, through DocumentTools.</summary>
    public class WorkflowViewTests : LoggedInDocumentToolsTest
    {
        /// <summary>
        /// The status enum is cast to int because that is the form NewDocument takes; every
        /// document in these tests is created released.
        /// </summary>
        private const int Released = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED;

        /// <summary>The files as OpenDocForCommenting takes them, each at version 0 of revision A.</summary>
        private static DataTable CommentingFiles(params int[] iFiles)
        {
            DataTable oFiles = new DataTable();
            oFiles.Columns.Add("FILE_ID", typeof(int));
            oFiles.Columns.Add("VERSION_NO", typeof(int));
            oFiles.Columns.Add("REV_NO_VALUE", typeof(string));
            // Version 0 and revision "A" reappear in the copy name, so pump.txt becomes
            // pump_Comment_ADMIN_A.0.txt.
            foreach (int iFile in iFiles) oFiles.Rows.Add(iFile, 0, "A");
            return oFiles;
        }

        /// <summary>
        /// Opens the file for commenting into ADMIN's check-out folder, comments/ under the test folder, which it returns; the
        /// copy-complete window that follows is closed, and no message box may show.
        /// </summary>
        private string CopyOutForCommenting(int iDoc, int iFile)
        {
            DataTable oFiles = CommentingFiles(iFile);
            // The folder is built with a trailing separator, e.g. <sDir>/comments/, and created
            // before it is stored as the destination.
            string sFolder = Path.Combine(sDir, "comments") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(sFolder);
            // OpenDocForCommenting copies into the user's default check-out path, so ADMIN's row
            // is pointed at the test folder first.
            oTools.Execute("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = @p0 WHERE LOGIN_NAME = 'ADMIN'", sFolder);
            string sMsg = string.Empty;
            // frmCopyComplete is closed through its btnclose button as soon as it shows, and the
            // MessageBoxes scope records any box text instead of blocking.
            using (new Dialogs<frmCopyComplete>(f => Dialogs.Click(f, "btnclose")))
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // The finally clears ADMIN's check-out path even when the call fails or Ok throws,
                // so later tests do not copy into this folder.
                try { Ok(oDocTools.OpenDocForCommenting(oFiles, iDoc, ref sMsg)); }
                finally { oTools.Execute("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = NULL WHERE LOGIN_NAME = 'ADMIN'"); }
                // Checked inside the MessageBoxes scope, after the call, so every box the copy
                // raised has been recorded.
                Assert.Empty(oBoxes.Texts);
            }
            return sFolder;
        }

        /// <summary>A running workflow of the document whose open step (stage 1) is with sSentTo, with the access given.</summary>
        private int NewRunWithStepFor(int iDoc, string sSentTo, int iAccess)
        {
            // STATUS 0 gives a running run for object type DOC; RETURNING hands back the new
            // RUN_ID for the rows below.
            int iRun = oTools.ConvertToInt(Val("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE, STATUS, GUIDED_UNGUIDED) VALUES (@p0, 'DOC', 0, 0) RETURNING RUN_ID", iDoc));
            // Stage 1 of routing 1 with status 0 is the run's open stage.
            oTools.Execute("INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, STAGE_ID, ROUTING_ID, STATUS) VALUES (@p0, 1, 1, 0)", iRun);
            // The routing history row sends stage 1 to sSentTo with USR_ACCESS set to iAccess;
            // this row is what ties a user to the step.
            oTools.Execute("INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, ROUTING_SUB_ID, STATUS, SENT_TO, SENT_TO_STAGE_ID, USR_ACCESS, SENT_BY) "
                + "VALUES (@p0, 1, 0, 0, @p1, 1, @p2, 'ADMIN')", iRun, sSentTo, iAccess);
            return iRun;
        }

        [Fact]
        public void TheUserWhoseStepIsOpenOnADocumentIsInItsActiveStageWithTheStepsAccess()
        {
            int iFile;
            // iFile is overwritten by the second call; only the two document ids are used.
            int iDoc = NewDocument(Released, out iFile), iOther = NewDocument(Released, out iFile);
            // ADMIN holds the open step on iDoc, while iOther's step belongs to another user, so
            // the two documents give opposite answers.
            NewRunWithStepFor(iDoc, "ADMIN", 2);
            NewRunWithStepFor(iOther, "SOMEONE", 1);

            bool bHasWF = false, bInStage = false;
            int iNotActive = -1, iAccess = 0;
            // For a running workflow HasWorkFlow sets bHasWF and leaves iNotActive at 0.
            Ok(oDocTools.HasWorkFlow(iDoc, "DOC", ref bHasWF, ref iNotActive, ref sErr));
            Assert.True(bHasWF);
            Assert.Equal(0, iNotActive);
            Ok(oDocTools.CurrUsrInActStage(iDoc, "DOC", ref bInStage, ref sErr));
            Assert.True(bInStage);
            // The step was inserted with USR_ACCESS 2, yet the access read back for ADMIN is
            // expected to be 1.
            Ok(oDocTools.GetUserAccess("DOC", iDoc, ref iAccess, ref sErr));
            Assert.Equal(1, iAccess);

            // On iOther ADMIN has no step, so both answers flip: not in the stage, and access -1.
            Ok(oDocTools.CurrUsrInActStage(iOther, "DOC", ref bInStage, ref sErr));
            Assert.False(bInStage);
            Ok(oDocTools.GetUserAccess("DOC", iOther, ref iAccess, ref sErr));
            Assert.Equal(-1, iAccess);
        }

        [Fact]
        public void AnObjectTypeWithoutWorkflowsIsRefused()
        {
            bool bHasWF = false;
            int iNotActive = 0;
            // Document id 5 is never created; the unknown type "XYZ" alone makes the call return
            // -1 with message key M_6565 in sErr.
            Assert.Equal(-1, oDocTools.HasWorkFlow(5, "XYZ", ref bHasWF, ref iNotActive, ref sErr));
            Assert.Equal("M_6565", sErr);
        }

        /// <summary>Text files open in AutoVue to mark up (EDIT) and to view (SpecterView).</summary>
        private void TextFilesInAutoVue()
        {
            // Rows for .txt are deleted first so earlier tests cannot leave conflicting or
            // duplicate viewer rows.
            oTools.Execute("DELETE FROM FILE_VIEWER WHERE FILE_TYPE = '.txt'");
            // VIEW_MODE 3 and 1 both map to VIEWER 3.
            oTools.Execute("INSERT INTO FILE_VIEWER (FILE_TYPE, VIEW_MODE, VIEWER) VALUES ('.txt', 3, 3), ('.txt', 1, 3)");
        }

        [Fact]
        public void AMarkupMadeInTheViewerIsSavedWithTheDocumentAndShownWithItAgain()
        {
            int iFile;
            // The document's file is pump.txt, which the viewer must receive as its source.
            int iDoc = NewDocument(Released, out iFile, "pump.txt");
            TextFilesInAutoVue();
            string sShown = null;
            DataSet oMarkups = new DataSet();
            // In the viewer the user draws a redline and saves it into the markup folder it was given.
            using (new Dialogs<AutoVue.frmAutoView>(f =>
            {
                // This handler runs while CreateMarkup is blocked on the viewer; the markup file
                // written here is what CreateMarkup stores after the close.
                sShown = f.SourceFile;
                File.WriteAllText(Path.Combine(f.MarkupFileLocation, "redline.mkp"), "circle 10 10 5");
                f.Close();
            }))
                Ok(oDocTools.CreateMarkup(iDoc, 0, 0, -1, -1, -1, ref oMarkups, false, ref sErr));
            // Backslashes are turned into slashes so Path.GetFileName finds the name whichever
            // separator the path holds.
            Assert.Equal("pump.txt", Path.GetFileName(sShown.Replace('\\', '/')));
            // Association type 0 rows link markups to the document; the join gives the stored
            // file's original name.
            DataRow oMarkup = oTools.Query("SELECT DA.DOC_ID_ASSO, DA.FILE_ID, DA.CREATED_BY, FI.ORIGINAL_F_NAME FROM DOC_INFO_ASSO DA INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DA.FILE_ID "
                + "WHERE DA.LINK_OBJECT_ID = @p0 AND DA.ASSOCIATION_TYPE = 0", iDoc).Rows[0];
            Assert.Equal("redline.mkp", oMarkup["ORIGINAL_F_NAME"]);
            Assert.Equal("ADMIN", oMarkup["CREATED_BY"]);
            // The MARKUP table handed back reports the same id as the DOC_ID_ASSO row; both sides
            // are compared as text.
            Assert.Equal(oMarkup["DOC_ID_ASSO"].ToString(), oMarkups.Tables["MARKUP"].Rows[0]["MARKUP_ID"].ToString());

            string[] saMarkupsShown = null;
            using (new Dialogs<AutoVue.frmAutoView>(f =>
            {
                sShown = f.SourceFile;
                // The markup folder is listed while the viewer is open, since its contents are
                // what the viewer was given.
                saMarkupsShown = Directory.GetFiles(f.MarkupFileLocation.Replace('\\', '/')).Select(Path.GetFileName).ToArray();
                f.Close();
            }))
                Ok(oDocTools.ViewMarkups(iDoc, new[] { oTools.ConvertToInt(oMarkup["DOC_ID_ASSO"]) }, ref sErr));
            Assert.Equal("pump.txt", Path.GetFileName(sShown.Replace('\\', '/')));
            // The one saved markup is placed in the folder as redline.mkp_0, its name followed by
            // _0.
            Assert.Equal(new[] { "redline.mkp_0" }, saMarkupsShown);
        }

        [Fact]
        public void AnAssociatedFileIsShownInTheAutoVueViewerSetForItsType()
        {
            int iFile, iAssoFile = -1;
            int iDoc = NewDocument(Released, out iFile);
            // A unique subfolder keeps calc.txt from clashing with files of other tests.
            string sPath = Path.Combine(sDir, "in" + Uid(), "calc.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, "load calc");
            // Add_File stores the file and returns its new id in iAssoFile.
            Ok(oDocTools.Add_File(ref iAssoFile, sPath, ref sErr));
            // Association type 6 links the added file to the document; its DOC_ID_ASSO is what
            // View_Associated takes.
            int iAsso = oTools.ConvertToInt(Val("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, ASSOCIATION_TYPE, FILE_ID) VALUES (@p0, 6, @p1) RETURNING DOC_ID_ASSO", iDoc, iAssoFile));
            // Text files are marked up (MarkUpView) in AutoVue.
            oTools.Execute("DELETE FROM FILE_VIEWER WHERE FILE_TYPE = '.txt'");
            // Only VIEW_MODE 4 is registered, so this row alone decides the viewer.
            oTools.Execute("INSERT INTO FILE_VIEWER (FILE_TYPE, VIEW_MODE, VIEWER) VALUES ('.txt', 4, 3)");
            string sShown = null;
            using (new Dialogs<AutoVue.frmAutoView>(f => { sShown = f.SourceFile; f.Close(); }))
                Ok(oDocTools.View_Associated(iAsso, ref sErr));
            Assert.Equal("calc.txt", Path.GetFileName(sShown.Replace('\\', '/')));
        }

        [Fact]
        public void ACustomersCommentFileBecomesACommentDocumentNumberedByTheProjectAndAttached()
        {
            int iFile;
            // A unique order number makes the comment numbering start at 1 in every run.
            string sOrderNo = "P18-" + Uid();
            int iOrder = oTools.ConvertToInt(Val("INSERT INTO ORDER_MASTER (ORDER_NO) VALUES (@p0) RETURNING ORDER_ID", sOrderNo));
            int iDoc = NewDocument(Released, out iFile, iOrderId: iOrder);
            string sPath = Path.Combine(sDir, "in" + Uid(), "remarks.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, "client remarks");
            // Two comments: each is a document of its own, numbered on from the last.
            Ok(oDocTools.AddCommentsfromCustomerWorkspce(iDoc, "", "DOC", sPath, "Comments", null, ref sErr));
            Ok(oDocTools.AddCommentsfromCustomerWorkspce(iDoc, "", "DOC", sPath, "Comments", null, ref sErr));
            // Association type 11 rows are the comment documents; ordering by IDOC_ID lists them
            // in creation order.
            DataTable oComments = oTools.Query("SELECT DI.DOC_NO, FI.ORIGINAL_F_NAME FROM DOC_INFO_ASSO DA INNER JOIN DOC_INFO DI ON DI.FILE_ID = DA.FILE_ID "
                + "INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DA.FILE_ID WHERE DA.LINK_OBJECT_ID = @p0 AND DA.ASSOCIATION_TYPE = 11 ORDER BY DI.IDOC_ID", iDoc);
            // With order P18-x the two comments are numbered P18-x/CC/1 and P18-x/CC/2.
            Assert.Equal(new[] { sOrderNo + "/CC/1", sOrderNo + "/CC/2" }, oComments.Rows.Cast<DataRow>().Select(r => r["DOC_NO"].ToString()).ToArray());
            // The second comment still keeps the source file's name.
            Assert.Equal("remarks.txt", oComments.Rows[1]["ORIGINAL_F_NAME"]);
        }

        [Fact]
        public void ACustomersCommentFileThatCannotBeUploadedLeavesNoCommentDocument()
        {
            int iFile;
            string sOrderNo = "P28-" + Uid();
            int iDoc = NewDocument(Released, out iFile, iOrderId: oTools.ConvertToInt(Val("INSERT INTO ORDER_MASTER (ORDER_NO) VALUES (@p0) RETURNING ORDER_ID", sOrderNo)));
            // The vault path is saved here so the finally below can restore it for the rest of the
            // suite.
            string sPath = Path.Combine(sDir, "remarks.txt"), sVault = oTools.VaultPath;
            File.WriteAllText(sPath, "client remarks");
            // The vault folder cannot be reached (a file stands where it should be).
            oTools.VaultPath = Path.Combine(sPath, "vault");
            try { Assert.Equal(-1, oDocTools.AddCommentsfromCustomerWorkspce(iDoc, "", "DOC", sPath, "Comments", null, ref sErr)); }
            finally { oTools.VaultPath = sVault; }
            // The failed call must leave no /CC/1 document behind.
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO WHERE DOC_NO = @p0", sOrderNo + "/CC/1")));
        }

        [Fact]
        public void ACustomersCommentFileThatCannotBeStoredLeavesNoCommentDocumentOrFile()
        {
            int iFile;
            string sOrderNo = "P28-" + Uid();
            int iDoc = NewDocument(Released, out iFile, iOrderId: oTools.ConvertToInt(Val("INSERT INTO ORDER_MASTER (ORDER_NO) VALUES (@p0) RETURNING ORDER_ID", sOrderNo)));
            // A long name that fits its folder but not the vault, where the file id goes before it.
            string sName = new string('\u00e9', 125) + ".txt", sPath = Path.Combine(sDir, sName);
            File.WriteAllText(sPath, "client remarks");
            // Storing fails, and neither the comment document nor its FILE_INDEX row may remain.
            Assert.Equal(-1, oDocTools.AddCommentsfromCustomerWorkspce(iDoc, "", "DOC", sPath, "Comments", null, ref sErr));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO WHERE DOC_NO = @p0", sOrderNo + "/CC/1")));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM FILE_INDEX WHERE ORIGINAL_F_NAME = @p0", sName)));
        }

        [Fact]
        public void ThePdfViewerIsNotOpenedOnAMachineWithoutIt()
        {
            // The copy-complete window that follows is closed.
            using (new Dialogs<frmCopyComplete>(f => Dialogs.Click(f, "btnclose")))
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // any.pdf need not exist; the only message expected is the key M_4142.
                oDocTools.CallPDFViewer(Path.Combine(sDir, "any.pdf"), false, false, -1);
                Assert.Equal(new[] { "M_4142" }, oBoxes.Texts.ToArray());
            }
        }

        [Fact]
        public void ADocumentOpenedForCommentingIsCopiedUnderTheCommentersNameAndRecorded()
        {
            int iFile;
            int iDoc = NewDocument(Released, out iFile, "pump.txt");
            CopyOutForCommenting(iDoc, iFile);
            // Opening for commenting records a DOCUMENT_COMMENTING row with the commenter's login
            // and the path of the copy.
            DataRow oRow = oTools.Query("SELECT LOGIN_NAME, PATH, VERSION_NO FROM DOCUMENT_COMMENTING WHERE IDOC_ID = @p0", iDoc).Rows[0];
            string sCopy = Convert.ToString(oRow["PATH"]).Replace('\\', '/');
            Assert.Equal("pump_Comment_ADMIN_A.0.txt", Path.GetFileName(sCopy));
            // The copy holds the same text NewDocument stored for pump.txt.
            Assert.Equal("pump curve data", File.ReadAllText(sCopy));
            Assert.Equal("ADMIN", oRow["LOGIN_NAME"]);
        }

        [Fact]
        public void AZipDocumentOpenedForCommentingIsExtractedAndItsFolderRecorded()
        {
            MemoryStream oZip = new MemoryStream();
            // The archive is disposed when this block ends, which writes out the zip before
            // oZip.ToArray reads it.
            using (System.IO.Compression.ZipArchive oArchive = new System.IO.Compression.ZipArchive(oZip, System.IO.Compression.ZipArchiveMode.Create))
            using (StreamWriter oWriter = new StreamWriter(oArchive.CreateEntry("sheet1.txt").Open()))
                oWriter.Write("first sheet");
            int iFile;
            int iDoc = NewDocument(Released, out iFile, "drawings.zip", oZip.ToArray());
            // FILE_COMPOSITION 1 is the setting under which the zip is expected to be extracted
            // instead of copied.
            oTools.Execute("UPDATE DOC_INFO SET FILE_COMPOSITION = 1 WHERE IDOC_ID = @p0", iDoc);
            string sFolder = CopyOutForCommenting(iDoc, iFile);
            // The entries are extracted into a folder named after the zip without its extension.
            Assert.Equal("first sheet", File.ReadAllText(Path.Combine(sFolder, "drawings", "sheet1.txt")));
            DataTable oRows = oTools.Query("SELECT PATH FROM DOCUMENT_COMMENTING WHERE IDOC_ID = @p0", iDoc);
            // One row is recorded for the extracted folder, not one per entry.
            Assert.Single(oRows.Rows);
            Assert.Equal("drawings", Path.GetFileName(Convert.ToString(oRows.Rows[0]["PATH"]).Replace('\\', '/')));
        }

        [Fact]
        public void FilesOneOfWhichIsMissingFromTheVaultAreNotReportedOpenedForCommenting()
        {
            int iFile, iFile2;
            int iDoc = NewDocument(Released, out iFile, "gasket.txt");
            NewDocument(Released, out iFile2, "flange.txt");
            // The second file's vault copy is deleted through its VAULT_PATH, while its FILE_INDEX
            // row stays.
            File.Delete(Shared.Manager.LocalPath(Convert.ToString(Val("SELECT VAULT_PATH FROM FILE_INDEX WHERE FILE_ID = @p0", iFile2))));
            DataTable oFiles = CommentingFiles(iFile, iFile2);
            string sMsg = string.Empty;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // One missing file fails the whole call with -1, and the message names that file's
                // id.
                Assert.Equal(-1, oDocTools.OpenDocForCommenting(oFiles, iDoc, ref sMsg));
                Assert.Equal(new[] { "The vault copy of file " + iFile2 + " is missing." }, oBoxes.Texts.ToArray());
            }
            // No commenting row is recorded, not even for the first file, whose vault copy still
            // exists.
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOCUMENT_COMMENTING WHERE IDOC_ID = @p0", iDoc)));
        }

        [Fact]
        public void AFileNotYetUploadedIsNotOpenedForCommenting()
        {
            int iFile;
            int iDoc = NewDocument(Released, out iFile, "valve.txt");
            // UPLOAD_STATUS 0 marks the file as not uploaded, which is enough to refuse it.
            oTools.Execute("UPDATE FILE_INDEX SET UPLOAD_STATUS = 0 WHERE FILE_ID = @p0", iFile);
            DataTable oFiles = CommentingFiles(iFile);
            string sMsg = string.Empty;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Assert.Equal(-1, oDocTools.OpenDocForCommenting(oFiles, iDoc, ref sMsg));
                Assert.Equal(new[] { "The file is not yet uploaded." }, oBoxes.Texts.ToArray());
            }
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOCUMENT_COMMENTING WHERE IDOC_ID = @p0", iDoc)));
        }
    }
}

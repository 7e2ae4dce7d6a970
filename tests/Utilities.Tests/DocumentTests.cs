/*
 * Drives DocumentTools and a few related search, gateway and form classes against a live database
 * and disk folders under sDir. Most tests create their own documents, files, genealogies or table
 * rows with fresh ids from Uid, call one tool method, then read tables or files back to check what
 * it wrote. NewDocument chains Add_File before Add_MainDocument, because the document row needs
 * the id of the stored file. CheckOutRequest and AssociationRequest build the DataSets that
 * CheckOut and Add_Associated fill in place. Tests that show forms run inside Dialogs or
 * MessageBoxes scopes, whose lambdas read controls, click buttons and close the form.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Enumerators = Shared.Enumerators;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Documents and their files through DocumentTools, called after login with ref Tools.</summary>
    public class DocumentTests : DocumentToolsTest
    {
        /// <summary>
        /// Every test starts logged in as ADMIN. Later assertions compare COUT_BY and USER_MSTR
        /// rows with the literal "ADMIN", so this login and those literals must change together.
        /// </summary>
        public DocumentTests() : base(new Tools { LoginName = "ADMIN", UserName = "Administrator" }, "documents-") { }

        /// <summary>
        /// Writes the text under sDir/in and returns its full path. CreateDirectory does nothing
        /// when the folder already exists, and File.WriteAllText replaces any earlier file of the
        /// same name.
        /// </summary>
        private string NewFile(string sName, string sText)
        {
            string sPath = Path.Combine(sDir, "in", sName);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, sText);
            return sPath;
        }

        /// <summary>A document with the text file as its main file: Add_File stores the file, Add_MainDocument the document.</summary>
        private int NewDocument(string sText, out int iFileId)
        {
            // Uid in the name keeps two documents made in one test apart. For example, the two
            // NewDocument calls in the bulk copy test write two separate spec*.txt files rather
            // than overwriting one.
            string sPath = NewFile("spec" + Uid() + ".txt", sText);
            // Both ids start at -1 and are passed by ref, so Add_File and Add_MainDocument hand
            // back the new file and document ids through them.
            iFileId = -1;
            int iDocId = -1;
            Ok(oDocTools.Add_File(ref iFileId, sPath, ref sErr));
            // The description "Pump spec" is what TheFactsOfADocumentAreLookedUp reads back. The
            // file id and path tie the document to the file just stored, and "NULL" is passed as
            // the sheet size argument, where the no-size test passes "".
            Ok(oDocTools.Add_MainDocument(ref iDocId, 0, "D9-" + Uid(), "Pump spec", "", "", "1", 1, -1, -1, "NULL", 0, "A",
                iFileId, sPath, "", "", -1, 0, ref sErr));
            return iDocId;
        }

        /// <summary>
        /// Each row carries a document id, FILE_CHECKED_OUT 1, a target path and NEEDS_OVER_WRITE
        /// 1. No REASON column is added here, yet the tests read REASON after CheckOut, so they
        /// rely on CheckOut adding and filling it in the DataSet passed by ref.
        /// </summary>
        private DataSet CheckOutRequest(int iDocId, string sTarget)
        {
            DataTable oDt = new DataTable();
            oDt.Columns.Add("IDOC_ID", typeof(int));
            oDt.Columns.Add("FILE_CHECKED_OUT", typeof(int));
            oDt.Columns.Add("TARGET_LOCATION", typeof(string));
            oDt.Columns.Add("NEEDS_OVER_WRITE", typeof(int));
            oDt.Rows.Add(iDocId, 1, sTarget, 1);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            return oDs;
        }

        [Fact]
        public void ADocumentAddedWithATextFileIsCheckedOutToAFolderThenTheCheckOutIsUndone()
        {
            int iFileId;
            int iDocId = NewDocument("pump curve data", out iFileId);
            // The target folder is created before CheckOut so that the file can be written into
            // it.
            string sTarget = Path.Combine(sDir, "out", "pump.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
            DataSet oDs = CheckOutRequest(iDocId, sTarget);

            Ok(oDocTools.CheckOut(ref oDs, ref sErr));
            // An empty REASON marks this row as checked out. The file content, COUT_BY, COUT_PATH
            // and IS_CHECKEDOUT checks that follow all describe the same check-out.
            Assert.Equal("", Convert.ToString(oDs.Tables[0].Rows[0]["REASON"]));
            Assert.Equal("pump curve data", File.ReadAllText(sTarget));
            Assert.Equal("ADMIN", Convert.ToString(Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId)));
            Assert.Equal(sTarget, Convert.ToString(Val("SELECT COUT_PATH FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId)));
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT IS_CHECKEDOUT FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
            int iStatus = -1;
            Ok(oDocTools.IsCheckedout(iDocId, ref iStatus, ref sErr));
            Assert.Equal((int)Enumerators.Document.CheckOutStatus.CheckedOut, iStatus);

            // LOCAL_FILE_DELETION is set to 1 for ADMIN because the last assertion expects
            // UndoCheckout to remove the local copy. The finally block puts 0 back even when
            // UndoCheckout throws, so other tests see the setting unchanged.
            oTools.Execute("UPDATE USER_MSTR SET LOCAL_FILE_DELETION = 1 WHERE LOGIN_NAME = 'ADMIN'");
            try { Ok(oDocTools.UndoCheckout(iDocId, ref sErr)); }
            finally { oTools.Execute("UPDATE USER_MSTR SET LOCAL_FILE_DELETION = 0 WHERE LOGIN_NAME = 'ADMIN'"); }
            // Undoing the check-out clears COUT_BY to a database null and sets IS_CHECKEDOUT back
            // to 0.
            Assert.Equal(DBNull.Value, Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT IS_CHECKEDOUT FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
            Assert.False(File.Exists(sTarget));
        }

        [Fact]
        public void ADocumentWithoutASheetSizeIsAddedWithNone()
        {
            string sPath = NewFile("nosize" + Uid() + ".txt", "pump curve data");
            int iFileId = -1, iDocId = -1;
            Ok(oDocTools.Add_File(ref iFileId, sPath, ref sErr));
            // Here the sheet size argument is "" rather than the "NULL" that NewDocument passes,
            // and SHEET_SIZE is expected to be stored as a database null.
            Ok(oDocTools.Add_MainDocument(ref iDocId, 0, "D9-" + Uid(), "Pump spec", "", "", "1", 1, -1, -1, "", 0, "A", iFileId, sPath, "", "", -1, 0, ref sErr));
            Assert.Equal(DBNull.Value, Val("SELECT SHEET_SIZE FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId));
        }

        [Fact]
        public void ADocumentNumberOfMoreThan99CharactersIsRefused()
        {
            // The number is "D9-", the Uid digits and 99 zeros, so it is longer than 99 characters
            // whatever Uid returns.
            string sNo = "D9-" + Uid() + new string('0', 99);
            int iDocId = -1;
            // The refused call returns -1 and sets sErr to the code M_17300, and the count below
            // shows that no DOC_INFO row with that number was written.
            Assert.Equal(-1, oDocTools.Add_MainDocument(ref iDocId, 0, sNo, "Pump spec", "", "", "1", 1, -1, -1, "NULL", 0, "A", -1, "pump.txt", "", "", -1, 0, ref sErr));
            Assert.Equal("M_17300", sErr);
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO WHERE DOC_NO = @p0", sNo)));
        }

        [Fact]
        public void CheckingOutADocumentAnotherUserHasCheckedOutIsRefused()
        {
            int iFileId;
            int iDocId = NewDocument("valve list", out iFileId);
            // A second Tools with its own fresh login and its own DocumentTools makes the first
            // check-out belong to a user other than ADMIN.
            Tools oOther = new Tools { LoginName = "U9_" + Uid() };
            DocumentTools oOtherTools = new DocumentTools(ref oOther);
            Directory.CreateDirectory(Path.Combine(sDir, "other"));
            DataSet oDs = CheckOutRequest(iDocId, Path.Combine(sDir, "other", "valves.txt"));
            Ok(oOtherTools.CheckOut(ref oDs, ref sErr));

            // For a document held by the other login, ValidateDocAlreadyCheckout called as ADMIN
            // is expected to return 0.
            Assert.Equal(0, oDocTools.ValidateDocAlreadyCheckout(iDocId, ref sErr));
            Directory.CreateDirectory(Path.Combine(sDir, "mine"));
            string sMine = Path.Combine(sDir, "mine", "valves.txt");
            oDs = CheckOutRequest(iDocId, sMine);
            // CheckOut still returns success for the batch as a whole. The refusal appears only in
            // the row's REASON, which names the other login, while no file is written to sMine and
            // COUT_BY keeps the other login.
            Ok(oDocTools.CheckOut(ref oDs, ref sErr));
            Assert.Contains("'" + oOther.LoginName + "' has checked out this file", Convert.ToString(oDs.Tables[0].Rows[0]["REASON"]));
            Assert.False(File.Exists(sMine));
            Assert.Equal(oOther.LoginName, Convert.ToString(Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId)));
        }

        [Fact]
        public void AFileThatFailsToDownloadIsUndoneAloneAndTheOtherFileOfTheBatchStaysCheckedOut()
        {
            int iFile1, iFile2;
            int iDoc1 = NewDocument("pump curve data", out iFile1), iDoc2 = NewDocument("valve list", out iFile2);
            // The stored copy of the second file is deleted, using its VAULT_PATH mapped through
            // Manager.LocalPath, so that fetching it during CheckOut fails.
            File.Delete(Shared.Manager.LocalPath(Convert.ToString(Val("SELECT VAULT_PATH FROM FILE_INDEX WHERE FILE_ID = @p0", iFile2))));
            Directory.CreateDirectory(Path.Combine(sDir, "batch"));
            DataSet oDs = CheckOutRequest(iDoc1, Path.Combine(sDir, "batch", "pump.txt"));
            // The second row is added to the same table with the column order CheckOutRequest set:
            // id, flag, target and overwrite.
            oDs.Tables[0].Rows.Add(iDoc2, 1, Path.Combine(sDir, "batch", "valves.txt"), 1);

            // The first file ends up checked out to ADMIN. The failed second file has a null
            // COUT_BY and a non-empty REASON, so a failure is undone for that file alone and not
            // for the whole batch.
            Ok(oDocTools.CheckOut(ref oDs, ref sErr));
            Assert.Equal("ADMIN", Convert.ToString(Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iFile1)));
            Assert.Equal(DBNull.Value, Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iFile2));
            Assert.NotEqual("", Convert.ToString(oDs.Tables[0].Rows[1]["REASON"]));
        }

        [Fact]
        public void ApplyingAViewToAllGenealogiesThatShareItBuildsItsStatements()
        {
            int iView = Uid();
            int[] aGeno = new int[3];
            for (int i = 0; i < 3; i++)
            {
                // Three genealogies are created, each with a DOC_NO field under the same view id.
                // Only the third (i == 2) has IS_SELECTED_VIEW set to 1.
                aGeno[i] = oTools.ConvertToInt(Val("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "V9-" + Uid()));
                oTools.Execute("INSERT INTO OBJECT_GENO_FIELDS (GENO_KEY, FIELD_NAME, VIEW_ID, IS_SELECTED_VIEW, CUSTOMIZE_OBJECT) VALUES (@p0, 'DOC_NO', @p1, @p2, 1)",
                    aGeno[i], iView, i == 2 ? 1 : 0);
            }
            // aQueries starts empty and collects the statements built by the call. oHelp starts as
            // null and is passed by ref.
            ArrayList aQueries = new ArrayList();
            DataSet oHelp = null;
            Ok(oDocTools.Validate_ReplaceView_3(aGeno[0], iView, null, null, 1, 0, (int)CustomizeObject.Genealogy, ref aQueries, ref oHelp,
                DocumentTools.Operation.ApplySettingsAll, ref sErr));
            // Applied from the first genealogy with ApplySettingsAll, four statements are
            // expected. The other two genealogies that share the view appear in GENO_KEY IN lists,
            // aGeno[1] in the first statement and aGeno[2] in the third.
            Assert.Equal(4, aQueries.Count);
            Assert.Contains("GENO_KEY IN(" + aGeno[1] + ")", (string)aQueries[0]);
            Assert.Contains("GENO_KEY IN(" + aGeno[2] + ")", (string)aQueries[2]);
        }

        private DataSet AssociationRequest(int iDocId, int iType, string sDescription)
        {
            DataTable oDt = new DataTable();
            // Columns added by name alone are string-typed, so the ints set below are stored as
            // text. DOC_ID_ASSO and FILE_ID must be present because the tests read the ids back
            // from them after Add_Associated.
            foreach (string sCol in new[] { "ASSOCIATION_TYPE", "LINK_OBJECT_ID", "LINK_OBJECT_TYPE", "LINK_OBJECT_INT_REV_NO", "ASSO_VER_NO", "ASSOC_PURPOSE",
                "LINK_OBJECT_VER_NO", "RUN_ID", "ROUTING_ID", "ROUTING_SUB_ID", "AUTO_ATTACH", "DESCRIPTION", "DOC_ID_ASSO", "ASSO_ID", "ORIGINAL_F_NAME",
                "FILE_ID", "CREATED_BY", "CREATED_ON", "LAST_EDITED_BY", "LAST_EDITED_ON" })
                oDt.Columns.Add(sCol);
            // One row links the association to the given document id, with LINK_OBJECT_TYPE and
            // LINK_OBJECT_INT_REV_NO set to 0 and the purpose "Reference". The rest of the columns
            // are left empty.
            DataRow oRow = oDt.NewRow();
            oRow["ASSOCIATION_TYPE"] = iType;
            oRow["LINK_OBJECT_ID"] = iDocId;
            oRow["LINK_OBJECT_TYPE"] = 0;
            oRow["LINK_OBJECT_INT_REV_NO"] = 0;
            oRow["ASSOC_PURPOSE"] = "Reference";
            oRow["DESCRIPTION"] = sDescription;
            oDt.Rows.Add(oRow);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            return oDs;
        }

        [Fact]
        public void TwoAssociatedFilesAreAttachedThenOneIsReplacedAndTheOtherRemoved()
        {
            int iFileId;
            int iDocId = NewDocument("main drawing", out iFileId);
            // Two separate requests of the same type are made for one document, so that one can be
            // replaced and the other removed later.
            DataSet oFirst = AssociationRequest(iDocId, 6, "calculation"), oSecond = AssociationRequest(iDocId, 6, "photo");
            Ok(oDocTools.Add_Associated(NewFile("calc.txt", "load calc v1"), ref oFirst, ref sErr));
            Ok(oDocTools.Add_Associated(NewFile("photo.txt", "site photo"), ref oSecond, ref sErr));
            // Add_Associated writes the new association ids back into each request row. These ids
            // are the handles for the replace and remove steps.
            int iAsso1 = oTools.ConvertToInt(oFirst.Tables[0].Rows[0]["DOC_ID_ASSO"]), iAsso2 = oTools.ConvertToInt(oSecond.Tables[0].Rows[0]["DOC_ID_ASSO"]);
            Assert.Equal(2, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = @p0 AND ASSOCIATION_TYPE = 6", iDocId)));

            int iAssoFile = oTools.ConvertToInt(oFirst.Tables[0].Rows[0]["FILE_ID"]);
            // Replace_Associated keeps the association's file id. Copy_File on that old id
            // afterwards yields the v2 text, and the description is changed on the same row.
            Ok(oDocTools.Replace_Associated(NewFile("calc2.txt", "load calc v2"), iAsso1, iAssoFile, "Design", "calculation rev 2", ref sErr));
            string sOut = Path.Combine(sDir, "calc-out.txt");
            Ok(oDocTools.Copy_File(iAssoFile, ref sOut, ref sErr));
            Assert.Equal("load calc v2", File.ReadAllText(sOut));
            Assert.Equal("calculation rev 2", Convert.ToString(Val("SELECT DESCRIPTION FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = @p0", iAsso1)));

            // Only the second association is removed, so the document's association count drops
            // from two to one.
            Ok(oDocTools.Remove_Associated(iAsso2, ref sErr));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = @p0", iAsso2)));
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = @p0", iDocId)));
        }

        [Fact]
        public void AnAssociationWithoutItsTypeIsRefused()
        {
            int iFileId;
            int iDocId = NewDocument("main drawing", out iFileId);
            DataSet oDs = AssociationRequest(iDocId, 6, "no type");
            // ASSOCIATION_TYPE is blanked after the request is built. The call is then expected to
            // return -1 with M_5393 and write no association row.
            oDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"] = "";
            Assert.Equal(-1, oDocTools.Add_Associated(NewFile("x.txt", "x"), ref oDs, ref sErr));
            Assert.Equal("M_5393", sErr);
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = @p0", iDocId)));
        }

        [Fact]
        public void AReferencedDocumentIsAddedCopiedOutAndRemoved()
        {
            int iFileId, iRefFileId;
            int iDocId = NewDocument("assembly", out iFileId), iRefId = NewDocument("bolt standard", out iRefFileId);
            // Add_Referenced writes exactly one DOC_REF_DOC row that pairs the document with the
            // referenced one.
            Ok(oDocTools.Add_Referenced(iDocId, iRefId, 0, ref sErr));
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_REF_DOC WHERE IDOC_ID = @p0 AND REF_IDOC_ID = @p1", iDocId, iRefId)));

            // S_COPY_OPT is set to 0 first, so that the value 2 read after the copy can only come
            // from this run.
            oTools.Execute("UPDATE USER_MSTR SET S_COPY_OPT = 0 WHERE LOGIN_NAME = 'ADMIN'");
            string sTarget = Path.Combine(sDir, "bolt.txt");
            // The completion dialog is answered by ticking chkStatus and clicking btnOpenFolder
            // before closing. The test expects this to store 2 in ADMIN's S_COPY_OPT.
            using (new Dialogs<frmCopyComplete>(f => { Dialogs.Find<CheckBox>(f, "chkStatus").Checked = true; Dialogs.Click(f, "btnOpenFolder"); f.Close(); }))
                Ok(oDocTools.Copy_Referenced(iRefId, 0, ref sTarget, ref sErr));
            Assert.Equal("bolt standard", File.ReadAllText(sTarget));
            Assert.Equal(2, oTools.ConvertToInt(Val("SELECT S_COPY_OPT FROM USER_MSTR WHERE LOGIN_NAME = 'ADMIN'")));
            // The setting is put back to 0 after it has been checked.
            oTools.Execute("UPDATE USER_MSTR SET S_COPY_OPT = 0 WHERE LOGIN_NAME = 'ADMIN'");

            Ok(oDocTools.Remove_Referenced(iDocId, iRefId, 0, ref sErr));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_REF_DOC WHERE IDOC_ID = @p0", iDocId)));
            // A second removal of the same reference finds nothing to remove, and returns -1 with
            // M_5834.
            Assert.Equal(-1, oDocTools.Remove_Referenced(iDocId, iRefId, 0, ref sErr));
            Assert.Equal("M_5834", sErr);
        }

        [Fact]
        public void TheSameReferenceIsRefusedASecondTimeAndThenRemovedOnce()
        {
            int iFileId, iRefFileId;
            int iDocId = NewDocument("assembly", out iFileId), iRefId = NewDocument("bolt standard", out iRefFileId);
            Ok(oDocTools.Add_Referenced(iDocId, iRefId, 0, ref sErr));
            // Adding the same pair again returns -1, and the count stays at one row.
            Assert.Equal(-1, oDocTools.Add_Referenced(iDocId, iRefId, 0, ref sErr));
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_REF_DOC WHERE IDOC_ID = @p0 AND REF_IDOC_ID = @p1", iDocId, iRefId)));
            Ok(oDocTools.Remove_Referenced(iDocId, iRefId, 0, ref sErr));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_REF_DOC WHERE IDOC_ID = @p0", iDocId)));
        }

        [Fact]
        public void TwoDocumentsAreCopiedOutInBulk()
        {
            int iFile1, iFile2;
            int iDoc1 = NewDocument("first sheet", out iFile1), iDoc2 = NewDocument("second sheet", out iFile2);
            string sFolder = Path.Combine(sDir, "bulk");
            Directory.CreateDirectory(sFolder);
            DataSet oInfo = new DataSet();
            // The folder is passed by ref, and oInfo is filled with one row per document.
            Ok(oDocTools.Copy_Bulk(new ArrayList { iDoc1, iDoc2 }, ref sFolder, ref oInfo, ref sErr));
            // IS_COPIED is matched as the text '1' in the DataTable filter.
            Assert.Equal(2, oInfo.Tables[0].Select("IS_COPIED = '1'").Length);
            foreach (DataRow oRow in oInfo.Tables[0].Rows)
                Assert.Equal(oRow["IDOC_ID"].Equals(iDoc1) ? "first sheet" : "second sheet", File.ReadAllText(Manager.LocalPath(Convert.ToString(oRow["TARGET_PATH"]))));
        }

        [Fact]
        public void ADeletedDocumentGoesToTheRecycleBinAndItsFileCanBeCopiedBack()
        {
            int iFileId;
            int iDocId = NewDocument("obsolete layout", out iFileId);
            DataSet oList = new DataSet();
            // ForceRemove_Documents takes a DataSet whose first table lists document ids in an int
            // IDOC_ID column.
            oList.Tables.Add().Columns.Add("IDOC_ID", typeof(int));
            oList.Tables[0].Rows.Add(iDocId);
            Ok(oDocTools.ForceRemove_Documents(oList, ref sErr));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
            // The document row leaves DOC_INFO, and DOC_INFO_DEL keeps it with its original file
            // id. That file id is what CopyRecycleBinFile uses to bring the content back.
            Assert.Equal(iFileId, oTools.ConvertToInt(Val("SELECT FILE_ID FROM DOC_INFO_DEL WHERE IDOC_ID = @p0", iDocId)));

            string sBack = Path.Combine(sDir, "restored.txt");
            Ok(oDocTools.CopyRecycleBinFile(iFileId, ref sBack, ref sErr));
            Assert.Equal("obsolete layout", File.ReadAllText(sBack));
        }

        [Fact]
        public void TheDeletionOfAChangeRequestIsRecordedThenUndone()
        {
            int iCrId = oTools.ConvertToInt(Val("INSERT INTO CR_MST (CR_REF_NO, RAISED_BY, RAISED_ON, STATUS) VALUES (@p0, 'ADMIN', GETDATE(), 1) RETURNING CR_ID", "CR9-" + Uid()));
            // OBJECT_ID 77 is only an object id placed in CR_OBJECTS. No document is created for
            // it, and the test expects it to be copied into CR_MST_DEL.IDOC_ID.
            oTools.Execute("INSERT INTO CR_OBJECTS (CR_ID, OBJECT_ID, OBJECT_TYPE) VALUES (@p0, 77, 0)", iCrId);
            // InsertDeleteDetailsforCR takes the CR id as a string and returns a bool. sErr serves
            // as the failure message of the assertion.
            Assert.True(oDocTools.InsertDeleteDetailsforCR(iCrId.ToString(), ref sErr), sErr);
            Assert.Equal(77, oTools.ConvertToInt(Val("SELECT IDOC_ID FROM CR_MST_DEL WHERE CR_ID = @p0", iCrId)));
            // The return value is not checked here. The empty CR_MST_DEL count below is what shows
            // the record was removed.
            oDocTools.RemoveDeleteDetailsforCR(iCrId.ToString(), ref sErr);
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM CR_MST_DEL WHERE CR_ID = @p0", iCrId)));
        }

        [Fact]
        public void WhatHoldsADocumentIsCountedAndListedWhenItsDeletionFails()
        {
            int iDocId = oTools.ConvertToInt(Val("INSERT INTO DOC_INFO (DOC_NO) VALUES (@p0) RETURNING IDOC_ID", "D9-" + Uid()));
            string sCr = "CR9-" + Uid();
            int iCrId = oTools.ConvertToInt(Val("INSERT INTO CR_MST (CR_REF_NO) VALUES (@p0) RETURNING CR_ID", sCr));
            int iOrder = oTools.ConvertToInt(Val("INSERT INTO ORDER_MASTER (ORDER_NO) VALUES (@p0) RETURNING ORDER_ID", "P9-" + Uid()));
            // The document is linked to one CR twice, through CR_OBJECTS and CR_ATTACHMENTS, and
            // to one order through ORDER_DOCUMENTS.
            oTools.Execute("INSERT INTO CR_OBJECTS (CR_ID, OBJECT_ID, OBJECT_TYPE) VALUES (@p0, @p1, 0); INSERT INTO CR_ATTACHMENTS (CR_ID, IDOC_ID) VALUES (@p0, @p1); " +
                "INSERT INTO ORDER_DOCUMENTS (ORDER_ID, IDOC_ID) VALUES (@p2, @p1)", iCrId, iDocId, iOrder);
            Label oMessage = null;
            string[] saPages = null;
            DataTable oCr = null;

            // The lambda copies the label, the tab page titles and grd2's table out of the form,
            // then closes it. The assertions below therefore run on captured values after the
            // dialog has returned.
            using (new MessageBoxes())
            using (new Dialogs<frmHelpGridwithExport>(f => { oMessage = Dialogs.Find<Label>(f, "lblMessage");
                saPages = Dialogs.Find<TabControl>(f, "tabTables").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray(); oCr = (DataTable)Dialogs.Find<DataGridView>(f, "grd2").DataSource; f.Close(); }))
                oDocTools.ShowDocumentDeletionFailureHelp(iDocId, 6);

            // The single order link counts 1 under PROJECT. The two CR links count 2, while grd2
            // lists the CR's reference number in a single row.
            Assert.Contains("Number of 'PROJECT's' Connected: 1", oMessage.Text);
            Assert.Contains("Number of 'CR's' Connected: 2", oMessage.Text);
            // The label must be tall enough for at least eight lines of its font, so that no line
            // of the message is cut off.
            Assert.True(oMessage.Height >= 8 * oMessage.Font.Height, "all eight message lines shown");
            Assert.Equal(new[] { "PROJECT", "ALRARO", "CR", "CN", "MOM", "TRANSMITTAL", "LINKED DOCUMENTS" }, saPages);
            Assert.Equal(sCr, Assert.Single(oCr.Rows.Cast<DataRow>())[0]);
        }

        [Fact]
        public void AWordInAFilesContentFindsItsDocument()
        {
            // Uid makes the word unique, so the only document whose content holds it is the first
            // one created below.
            string sWord = "zephyr" + Uid();
            int iFileId;
            int iDocId = NewDocument("the " + sWord + " impeller", out iFileId);
            // The second document is there to show that non-matching content stays out of the
            // results. The file id it returns is not used.
            NewDocument("nothing to see", out iFileId);
            CContentSearch oSearch = new CContentSearch(ref oTools);
            DataSet oResults = new DataSet();
            // CContentSearch fills a RESULT table in the DataSet passed by ref, and exactly one
            // row is expected.
            Ok(oSearch.SearchContent(sWord, ref oResults, ref sErr));
            Assert.Single(oResults.Tables["RESULT"].Rows);
            Assert.Equal(iDocId, oTools.ConvertToInt(oResults.Tables["RESULT"].Rows[0]["IDOC_ID"]));

            CDesktopSearch oDesktop = new CDesktopSearch(ref oTools);
            DataSet oFound = null;
            // CDesktopSearch also fills a RESULT table. Here only its first row is checked against
            // the matching document.
            Ok(oDesktop.SearchContent(sWord, 10, ref oFound, ref sErr));
            Assert.Equal(iDocId, oTools.ConvertToInt(oFound.Tables["RESULT"].Rows[0]["IDOC_ID"]));
        }

        [Fact]
        public void TheUserChoosesWhichExternalReferenceFilesMayBeOverwritten()
        {
            DataTable oLinks = new DataTable();
            foreach (string sCol in new[] { "IDOC_ID", "REVISION_NO", "CAN_OVER_WRITE", "NEEDS_OVER_WRITE" }) oLinks.Columns.Add(sCol, typeof(int));
            foreach (string sCol in new[] { "DOC_NO", "USER_REV_NO", "SHEET_NO", "OVER_WRITE_REASON", "TARGET_LOCATION", "SELECTED_LOCATION", "COUT_BY" })
                oLinks.Columns.Add(sCol, typeof(string));
            // Three link rows: the first two have CAN_OVER_WRITE 1, and the third has 0 with a
            // reason not to overwrite.
            oLinks.Rows.Add(1, 0, 1, 1, "XREF-A", "A", "1", "Overwrite local file with latest version.", "/x/a.dwg", "", "");
            oLinks.Rows.Add(2, 0, 1, 1, "XREF-B", "A", "1", "Overwrite local file with latest version.", "/x/b.dwg", "", "");
            oLinks.Rows.Add(3, 0, 0, 1, "XREF-C", "A", "1", "File is being edited. Do not overwrite.", "/x/c.dwg", "", "");
            // oDtLinkDetails is given the same table instance, so the choices made in the form
            // show up in oLinks after ShowDialog.
            frmExternalLinksOverwritePrompt oForm = new frmExternalLinksOverwritePrompt(ref oTools, DocumentTools.CopyPurpose.Copy) { oDtLinkDetails = oLinks };
            using (new Dialogs<frmExternalLinksOverwritePrompt>(f => { Dialogs.Click(f, "btnDeselectAll"); Dialogs.Click(f, "btnOk"); }))
                Assert.Equal(DialogResult.OK, oForm.ShowDialog());
            // After Deselect All and OK, no row is left marked as overwritable, and all three rows
            // remain in the table.
            Assert.Equal(0, oLinks.Select("CAN_OVER_WRITE = 1").Length);
            Assert.Equal(3, oLinks.Rows.Count);
        }

        [Fact]
        public void ACheckedOutReferenceFileIsNotOverwrittenOnAPlainOk()
        {
            DataTable oLinks = new DataTable();
            foreach (string sCol in new[] { "IDOC_ID", "REVISION_NO", "CAN_OVER_WRITE", "NEEDS_OVER_WRITE" }) oLinks.Columns.Add(sCol, typeof(int));
            foreach (string sCol in new[] { "DOC_NO", "USER_REV_NO", "SHEET_NO", "OVER_WRITE_REASON", "TARGET_LOCATION", "SELECTED_LOCATION", "COUT_BY" })
                oLinks.Columns.Add(sCol, typeof(string));
            oLinks.Rows.Add(1, 0, 1, 1, "XREF-A", "A", "1", "Overwrite local file with latest version.", "/x/a.dwg", "", "");
            // The second row's COUT_BY is "ADMIN", the current login. With the check-out purpose
            // and a common location set, a plain OK is expected to clear its overwrite mark and
            // keep only document 1 marked.
            oLinks.Rows.Add(2, 0, 1, 1, "XREF-B", "A", "1", "Overwrite local file with latest version.", "/x/b.dwg", "", "ADMIN");
            frmExternalLinksOverwritePrompt oForm = new frmExternalLinksOverwritePrompt(ref oTools, DocumentTools.CopyPurpose.Copy)
                { oDtLinkDetails = oLinks, SpecialCopyPurpose = DocumentTools.CopyPurpose.Checkout, ExternalLinkCommonLocationExists = true };
            using (new Dialogs<frmExternalLinksOverwritePrompt>(f => Dialogs.Click(f, "btnOk")))
                Assert.Equal(DialogResult.OK, oForm.ShowDialog());
            Assert.Equal(new[] { 1 }, oLinks.Select("CAN_OVER_WRITE = 1").Select(r => (int)r["IDOC_ID"]));
        }

        [Fact]
        public void TheFilesADocumentReferencesAreCopiedOutWithIt()
        {
            int iFile, iRefFile;
            int iDocId = NewDocument("assembly drawing", out iFile), iRefId = NewDocument("title block", out iRefFile);
            // A DOC_INFO_LINKS row at revision 0 of both documents makes the second document a
            // reference of the first.
            oTools.Execute("INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID, X_INT_REV_NO, LINK_TYPE) VALUES (@p0, 0, @p1, 0, 0)", iDocId, iRefId);
            string sFolder = Path.Combine(sDir, "xref");
            Directory.CreateDirectory(sFolder);
            // The copied reference is expected under its stored ORIGINAL_F_NAME inside the target
            // folder.
            string sRefName = Convert.ToString(Val("SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = @p0", iRefFile));
            using (var oBoxes = new MessageBoxes(DialogResult.No))
            {
                // The folder is passed with a trailing slash. Message boxes are answered with No,
                // the test expects M_7879 among the messages raised, and the reference file is
                // still copied.
                Ok(oDocTools.Copy_ExternalLinks(iDocId, 0, 0, sFolder + "/", DocumentTools.CopyPurpose.Copy, false, ref sErr));
                Assert.Contains("M_7879", oBoxes.All);
            }
            Assert.Equal("title block", File.ReadAllText(Path.Combine(sFolder, sRefName)));
        }

        [Fact]
        public void AViewableFileAttachedToADocumentIsItsSpecterFile()
        {
            int iFileId;
            int iDocId = NewDocument("pid diagram", out iFileId);
            int iGeno = oTools.ConvertToInt(Val("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "G9-" + Uid()));
            // The genealogy level gets SPECTER_DISPOSITION 1, and the document is moved under that
            // genealogy so that the configuration lookup finds the level.
            oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, SPECTER_DISPOSITION, DISTRIBUTION_OPTION) VALUES (@p0, 1, 0)", iGeno);
            oTools.Execute("UPDATE DOC_INFO SET GENO_KEY = @p0 WHERE IDOC_ID = @p1", iGeno, iDocId);
            DataSet oAsso = AssociationRequest(iDocId, 4, "viewable");
            Ok(oDocTools.Add_Associated(NewFile("pid.pdf", "%PDF-1.4 viewable"), ref oAsso, ref sErr));

            DataSet oSpecter = null;
            // Table 0 of the result carries the level's disposition, and table 1 carries the
            // association just added with type 4.
            Ok(oDocTools.Get_SpecterFileConfiguration(iDocId, -1, ref oSpecter, ref sErr));
            Assert.Equal(oTools.ConvertToInt(oAsso.Tables[0].Rows[0]["DOC_ID_ASSO"]), oTools.ConvertToInt(oSpecter.Tables[1].Rows[0]["DOC_ID_ASSO"]));
            Assert.Equal(1, oTools.ConvertToInt(oSpecter.Tables[0].Rows[0]["SPECTER_DISPOSITION"]));
        }

        [Fact]
        public void ALevelWithoutASpecterDispositionGivesAFailure()
        {
            int iGeno = oTools.ConvertToInt(Val("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "G9-" + Uid()));
            oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, SPECTER_DISPOSITION) VALUES (@p0, NULL)", iGeno);
            // The ref argument is seeded with 5. Reading 5 back shows the failing call leaves it
            // as it was.
            int iDisposition = 5;
            // A level whose SPECTER_DISPOSITION is NULL makes the lookup return -1.
            Assert.Equal(-1, oDocTools.Get_SpecterFileDisposition_Status(iGeno, ref iDisposition, ref sErr));
            Assert.Equal(5, iDisposition);
        }

        [Fact]
        public void SpecterFilesAreAddedToARevisionOfADocumentFromAPathAndFromAStoredFile()
        {
            int iFileId, iStored = -1;
            int iDocId = NewDocument("isometric", out iFileId);
            // INT_REV_NO is set to 2 so that both specter files are added to revision 2 rather
            // than to the initial revision.
            oTools.Execute("UPDATE DOC_INFO SET INT_REV_NO = 2 WHERE IDOC_ID = @p0", iDocId);
            // One Add_Specter overload takes a path and stores the file itself. The other takes a
            // file id already stored by Add_File, together with a name.
            Ok(oDocTools.Add_Specter(iDocId, 2, NewFile("iso.pdf", "%PDF-1.4 iso"), ref sErr));
            Ok(oDocTools.Add_File(ref iStored, NewFile("iso2.pdf", "%PDF-1.4 iso 2"), ref sErr));
            Ok(oDocTools.Add_Specter(iDocId, 2, iStored, "iso2.pdf", ref sErr));
            // Both specter files land as type 4 association rows on revision 2. Ordering by
            // DOC_ID_ASSO puts the stored-file one second.
            DataTable oDt = oTools.Query("SELECT FILE_ID FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = @p0 AND LINK_OBJECT_INT_REV_NO = 2 "
                + "AND LINK_OBJECT_TYPE = 0 AND ASSOCIATION_TYPE = 4 ORDER BY DOC_ID_ASSO", iDocId);
            Assert.Equal(2, oDt.Rows.Count);
            Assert.Equal(iStored, oTools.ConvertToInt(oDt.Rows[1]["FILE_ID"]));
            // Document id 0 is refused with -1, and sErr contains M_6373.
            Assert.Equal(-1, oDocTools.Add_Specter(0, 2, iStored, "iso2.pdf", ref sErr));
            Assert.Contains("M_6373", sErr);
        }

        [Fact]
        public void SpecterAndAttachmentAddedToADocumentShowInItsAssociationStatus()
        {
            int iFileId, iStored = -1;
            int iDocId = NewDocument("isometric", out iFileId);
            Ok(oDocTools.Add_File(ref iStored, NewFile("iso3.pdf", "%PDF-1.4 iso 3"), ref sErr));
            Ok(oDocTools.Add_Specter(iDocId, 0, iStored, "iso3.pdf", ref sErr));
            // After the specter file is added, ASSOCIATION_STATUS is expected to be 1. After the
            // attachment added through the overload with false, it is expected to be 3.
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT ASSOCIATION_STATUS FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
            DataSet oAsso = AssociationRequest(iDocId, 6, "calculation");
            Ok(oDocTools.Add_Associated(NewFile("calc3.txt", "load calc"), ref oAsso, false, ref sErr));
            Assert.Equal(3, oTools.ConvertToInt(Val("SELECT ASSOCIATION_STATUS FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
        }

        [Fact]
        public void AnAssociatedFileReplacedFromTheCallersRowKeepsItsIdsInThatRow()
        {
            int iFileId;
            int iDocId = NewDocument("main drawing", out iFileId);
            DataSet oAsso = AssociationRequest(iDocId, 6, "calculation");
            Ok(oDocTools.Add_Associated(NewFile("calc4.txt", "load calc v1"), ref oAsso, ref sErr));
            int iAsso = oTools.ConvertToInt(oAsso.Tables[0].Rows[0]["DOC_ID_ASSO"]), iAssoFile = oTools.ConvertToInt(oAsso.Tables[0].Rows[0]["FILE_ID"]);
            // The DataSet overload of Replace_Associated reads the association from the caller's
            // row. The ids in that row stay as they were, while the stored content becomes v2.
            Ok(oDocTools.Replace_Associated(NewFile("calc5.txt", "load calc v2"), ref oAsso, ref sErr));
            Assert.Equal(iAsso, oTools.ConvertToInt(oAsso.Tables[0].Rows[0]["DOC_ID_ASSO"]));
            Assert.Equal(iAssoFile, oTools.ConvertToInt(oAsso.Tables[0].Rows[0]["FILE_ID"]));
            string sOut = Path.Combine(sDir, "calc-out5.txt");
            Ok(oDocTools.Copy_File(iAssoFile, ref sOut, ref sErr));
            Assert.Equal("load calc v2", File.ReadAllText(sOut));
        }

        [Fact]
        public void ACorrespondenceReplyIsDueAfterItsProjectsWorkingDaysLeavingOutAHoliday()
        {
            // HOURS_WEEK 40 over HOURS_DAY 8 gives a five-day week. The calendar detail row marks
            // one Monday with DAY_STATUS 0.
            int iCalendar = Convert.ToInt32(Val("INSERT INTO CALENDAR_MASTER (CALENDAR_NAME, WEEK_STARTS_ON, HOURS_DAY, HOURS_WEEK) VALUES (@p0, 2, 8, 40) " +
                "RETURNING CALENDAR_ID", "Site " + Uid()));
            oTools.Execute("INSERT INTO CALENDAR_DETAILS (CALENDAR_ID, CALENDAR_DATE, DAY_STATUS) VALUES (@p0, '2026-01-05', 0)", iCalendar);
            // AGEING_DAYS_HIGH 3 on the order is the number of working days that the reply date is
            // counted out by.
            int iOrder = Convert.ToInt32(Val("INSERT INTO ORDER_MASTER (ORDER_NO, CALENDAR_ID, AGEING_DAYS_HIGH) VALUES (@p0, @p1, 3) RETURNING ORDER_ID",
                "P21-" + Uid(), iCalendar));
            string sReplyDate = string.Empty;

            // From the Friday start, the weekend and the Monday marked 0 are skipped. Tuesday,
            // Wednesday and Thursday make the three working days, so the Thursday is the expected
            // result.
            oDocTools.GetCorrespondanceReplyDate(iOrder, 0, "Incoming", 1, "2026-01-02", "", ref sReplyDate);

            // The expected date is formatted with ToShortDateString, so the comparison holds only
            // when the method returns the same short form.
            Assert.Equal(new DateTime(2026, 1, 8).ToShortDateString(), sReplyDate);
        }

        [Fact]
        public void TheFactsOfADocumentAreLookedUp()
        {
            int iFileId;
            int iDocId = NewDocument("cable schedule", out iFileId);
            int iGeno = oTools.ConvertToInt(Val("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "ELEC/" + Uid()));
            oTools.Execute("UPDATE DOC_INFO SET GENO_KEY = @p0 WHERE IDOC_ID = @p1", iGeno, iDocId);
            DataSet oDs = new DataSet();
            Ok(oDocTools.Get_DocumentDetails(iDocId, ref oDs, ref sErr, true));
            Assert.Equal(iFileId, oTools.ConvertToInt(oDs.Tables[0].Rows[0]["FILE_ID"]));
            Assert.Equal("Pump spec", Convert.ToString(oDs.Tables[0].Rows[0]["DOC_DESCRIPTION"]));
            // The text file stored by NewDocument is expected to show its extension in upper case
            // as FILE_ICONS.
            Assert.Equal(".TXT", Convert.ToString(oDs.Tables[0].Rows[0]["FILE_ICONS"]));

            int iStatus = -1, iFile = 0, iGenoKey = 0;
            Ok(oDocTools.Get_Document_Status(iDocId, ref iStatus, ref sErr));
            // A newly added document that has not been checked out is expected to report status 0.
            Assert.Equal(0, iStatus);
            bool bExists = false;
            Ok(oDocTools.IsDocumentExists(iDocId, ref bExists, ref sErr));
            Assert.True(bExists);
            string sType = string.Empty, sGeno = string.Empty;
            // GetFileType fills the file id, the file type, the genealogy string and the genealogy
            // key through ref. The type string is not checked.
            Ok(oDocTools.GetFileType(iDocId, ref iFile, ref sType, ref sGeno, ref iGenoKey));
            Assert.Equal(iFileId, iFile);
            Assert.Equal(iGeno, iGenoKey);
            Assert.StartsWith("ELEC/", sGeno);
        }

        [Fact]
        public void AnAssociatedFileIsCheckedOutAndTheCheckOutUndone()
        {
            int iFileId;
            int iDocId = NewDocument("main drawing", out iFileId);
            DataSet oAsso = AssociationRequest(iDocId, 6, "markups");
            Ok(oDocTools.Add_Associated(NewFile("notes.txt", "site notes"), ref oAsso, ref sErr));
            int iAssoId = oTools.ConvertToInt(oAsso.Tables[0].Rows[0]["DOC_ID_ASSO"]), iAssoFile = oTools.ConvertToInt(oAsso.Tables[0].Rows[0]["FILE_ID"]);
            string sTarget = Path.Combine(sDir, "notes-out.txt");
            // The target path is passed by ref. The copy lands there, and COUT_BY on the
            // association's own file row becomes ADMIN.
            Ok(oDocTools.Checkout_Associated(iAssoId, ref sTarget, ref sErr));
            Assert.Equal("site notes", File.ReadAllText(sTarget));
            Assert.Equal("ADMIN", Convert.ToString(Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iAssoFile)));
            // Checking out the same association again, even as the same user, returns -1 with
            // M_6232.
            Assert.Equal(-1, oDocTools.Checkout_Associated(iAssoId, ref sTarget, ref sErr));
            Assert.Equal("M_6232", sErr);

            Ok(oDocTools.UndoCheckout_Assoicated(iAssoId, ref sErr));
            Assert.Equal(DBNull.Value, Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iAssoFile));
        }

        [Fact]
        public void AStoredFileIsReplacedThenRemoved()
        {
            int iFileId = -1;
            Ok(oDocTools.Add_File(ref iFileId, NewFile("layout.txt", "layout v1"), ref sErr));
            // Replace_File keeps the file id, and ORIGINAL_F_NAME takes the new file's name.
            Ok(oDocTools.Replace_File(iFileId, NewFile("layout2.txt", "layout v2"), ref sErr));
            string sOut = Path.Combine(sDir, "layout-out.txt");
            Ok(oDocTools.Copy_File(iFileId, ref sOut, ref sErr));
            Assert.Equal("layout v2", File.ReadAllText(sOut));
            Assert.Equal("layout2.txt", Convert.ToString(Val("SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId)));

            // Remove_File deletes the FILE_INDEX row itself.
            Ok(oDocTools.Remove_File(iFileId, ref sErr));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId)));
        }

        [Fact]
        public void ACheckInAlsoDropsTheSharedCheckOutEntryOfADocumentNoLongerCheckedOut()
        {
            int iFileId;
            int iStale = NewDocument("stale", out iFileId), iDocId = NewDocument("mine", out iFileId);
            // Any Checkout.xml left in the shared TEMP folder is deleted first, so the file holds
            // only the entries written below.
            string sXml = Path.Combine(oTools.GetSharedDrivePath(), "TEMP", "Checkout.xml");
            if (File.Exists(sXml)) File.Delete(sXml);
            oDocTools.saveCheckOutDetToSharedXML(iStale, Path.Combine(sDir, "stale.txt"), "ADMIN");
            oDocTools.saveCheckOutDetToSharedXML(iDocId, Path.Combine(sDir, "mine.txt"), "ADMIN");
            // Neither document was checked out through CheckOut. After the check-in of one of
            // them, no entry is expected to remain, not even the stale one.
            oDocTools.saveCheckInDetToSharedXML(iDocId, Path.Combine(sDir, "mine.txt"), "ADMIN");
            DataSet oDs = new DataSet();
            oDs.ReadXml(sXml);
            // ReadXml on a file with no rows may produce no tables at all, hence the two-way
            // check.
            Assert.True(oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0);
        }

        [Fact]
        public void TheSheetNumberAloneOfADocumentIsUpdated()
        {
            int iFileId;
            int iDocId = NewDocument("sheet", out iFileId);
            // Empty strings are passed for the number, client number and the last field, and only
            // SHEET_NO is checked to take S7.
            Ok(oDocTools.UpdateDocumentDetails(iDocId.ToString(), 0, "", "", "", "S7", "", ref sErr));
            Assert.Equal("S7", Convert.ToString(Val("SELECT SHEET_NO FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
        }

        [Fact]
        public void AnEditedCheckedOutFileIsCheckedInThroughTheGatewayThenTheDocumentDetailsAreUpdated()
        {
            int iFileId;
            int iDocId = NewDocument("revision 1 text", out iFileId);
            string sLocal = Path.Combine(sDir, "work", "spec.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(sLocal));
            DataSet oDs = CheckOutRequest(iDocId, sLocal);
            Ok(oDocTools.CheckOut(ref oDs, ref sErr));
            // The local copy is edited after check-out, so that the stored file can be told apart
            // once it has been replaced.
            File.WriteAllText(sLocal, "revision 1 text, edited");

            // The suite's caller checks the file in: it uploads the edited copy, replaces the stored file and ends the check-out.
            Nucleus_GateWay.cDocument oGateway = new Nucleus_GateWay.cDocument(ref oTools);
            Nucleus_GateWay.cFileManager oFiles = new Nucleus_GateWay.cFileManager(ref oTools);
            string sUrl = string.Empty;
            int iSize = 0;
            // UploadFile returns the temporary URL and the size through ref. The URL is what the
            // replace row points to.
            Ok(oFiles.UploadFile(sLocal, ref sUrl, ref iSize, ref sErr));
            DataSet oIn = null;
            // GetSchemaReplace creates the input DataSet with an INPUT_MAIN table, which starts
            // with no row, so one is added before it is filled.
            oGateway.GetSchemaReplace(ref oIn, ref sErr);
            oIn.Tables["INPUT_MAIN"].Rows.Add(oIn.Tables["INPUT_MAIN"].NewRow());
            DataRow oRow = oIn.Tables["INPUT_MAIN"].Rows[0];
            oRow["PROCESS_ID"] = 1; oRow["FILE_ID"] = iFileId; oRow["TEMP_FILE_URL"] = sUrl; oRow["ORIGINAL_F_NAME"] = "spec.txt"; oRow["SOURCE_LOCATION"] = sLocal;
            Assert.Equal(Shared.NucleusEnumerators.ReturnCode_Nucleus.Success, oGateway.Replace(ref oIn, ref sErr));
            // Replace alone is not relied on to end the check-out, so UndoCheckout follows it.
            Ok(oDocTools.UndoCheckout(iDocId, ref sErr));

            string sOut = Path.Combine(sDir, "after.txt");
            Ok(oDocTools.Copy_File(iFileId, ref sOut, ref sErr));
            Assert.Equal("revision 1 text, edited", File.ReadAllText(sOut));
            // The same UpdateDocumentDetails call sets the number, the client number and the sheet
            // number at once.
            Ok(oDocTools.UpdateDocumentDetails(iDocId.ToString(), 0, "D9-NEW-" + iDocId, "C-77", "", "S2", "", ref sErr));
            Assert.Equal("C-77", Convert.ToString(Val("SELECT CLIENT_DOC_NO FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
            Assert.Equal("S2", Convert.ToString(Val("SELECT SHEET_NO FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
        }

        // The comment files of a task's documents are shown to a user who may view the documents, and to no other.
        [Fact]
        public void ATasksCommentFilesAreNotShownToAUserWhoMayNotViewItsDocument()
        {
            // The task id is just a fresh Uid value, used to link ALRARO_OBJECTS to the document.
            int iFileId, iTask = Uid();
            int iDocId = NewDocument("pump curve data", out iFileId);
            string sLogin = "u28_" + Uid();
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p0)", sLogin);
            // The access row for group -1 guards the document, and the new login is never added to
            // that group.
            oTools.Execute("INSERT INTO OBJECT_SECURITY (OBJECT_TYPE, OBJECT_ID, GROUP_CODE, ACCESS_RIGHT) VALUES (0, @p0, -1, 'ViewDocObject')", iDocId);
            oTools.Execute("INSERT INTO ALRARO_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE) VALUES (@p0, @p1, 0)", iTask, iDocId);
            // generate_series(1, 2) inserts two comment rows of type 1, both pointing at the
            // document's own file and revision.
            oTools.Execute("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, LINK_OBJECT_INT_REV_NO, ASSOCIATION_TYPE, FILE_ID, AUTO_ATTACH) "
                + "SELECT IDOC_ID, INT_REV_NO, 1, FILE_ID, 0 FROM DOC_INFO, generate_series(1, 2) WHERE IDOC_ID = @p0", iDocId);
            // The Dialogs scope closes every frmViewSpectre as it opens and counts the forms
            // shown.
            using (Dialogs<frmViewSpectre> oShown = new Dialogs<frmViewSpectre>(f => f.Close()))
            {
                Ok(oDocTools.ViewComment(iTask, ref sErr));
                // The login is switched on the shared Tools, so the second call runs as the user
                // outside the group.
                oTools.LoginName = sLogin;
                Assert.Equal(-1, oDocTools.ViewComment(iTask, ref sErr));
                // Only ADMIN's call opened a viewer, and it opened a single form even though there
                // are two comment rows.
                Assert.Equal(1, oShown.Count);
            }
            Assert.StartsWith("M_17291", sErr);
        }

        /// <summary>A file associated with a new document that only its group may use; the login is then a user outside that group.</summary>
        private int AssociatedFileOfAGuardedDocument()
        {
            // The associated file is a separate stored csv file. It is not the document's main
            // file.
            int iFileId, iAssoFile = -1;
            int iDocId = NewDocument("pump curve data", out iFileId);
            Ok(oDocTools.Add_File(ref iAssoFile, NewFile("calc" + Uid() + ".csv", "load calc"), ref sErr));
            oTools.Execute("INSERT INTO OBJECT_SECURITY (OBJECT_TYPE, OBJECT_ID, GROUP_CODE, ACCESS_RIGHT) VALUES (0, @p0, -1, 'ViewDocObject')", iDocId);
            // The login is switched before its USER_MSTR row is inserted, so the row belongs to
            // the new outsider login.
            oTools.LoginName = "u28_" + Uid();
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p0)", oTools.LoginName);
            // The association row of type 6 is inserted directly, and its DOC_ID_ASSO is returned
            // for the caller to use.
            return oTools.ConvertToInt(Val("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, ASSOCIATION_TYPE, FILE_ID) VALUES (@p0, 6, @p1) RETURNING DOC_ID_ASSO", iDocId, iAssoFile));
        }

        [Fact]
        public void ADocumentsAssociatedFileIsNotShownToAUserWithoutTheRightOnTheDocument()
        {
            int iAsso = AssociatedFileOfAGuardedDocument();
            // The outsider is refused with -1. Switching the login back to ADMIN lets the same
            // association be viewed.
            Assert.Equal(-1, oDocTools.View_Associated(iAsso, ref sErr));
            oTools.LoginName = "ADMIN";
            Ok(oDocTools.View_Associated(iAsso, ref sErr));
            // ToList takes a snapshot first, because closing a form removes it from
            // Application.OpenForms while the loop runs.
            foreach (Form f in Application.OpenForms.OfType<AutoVue.frmJview>().ToList()) f.Close();
        }

        [Fact]
        public void ADocumentsAssociatedFileIsNotCopiedForAUserWithoutTheRightOnTheDocument()
        {
            int iAsso = AssociatedFileOfAGuardedDocument();
            string sOut = Path.Combine(sDir, "calc.csv");
            // The refused copy returns -1 and leaves no file at sOut. As ADMIN, the same call
            // writes the csv content there.
            Assert.Equal(-1, oDocTools.Copy_Associated(iAsso, sOut, ref sErr));
            Assert.False(File.Exists(sOut));
            oTools.LoginName = "ADMIN";
            Ok(oDocTools.Copy_Associated(iAsso, sOut, ref sErr));
            Assert.Equal("load calc", File.ReadAllText(sOut));
        }
    }
}

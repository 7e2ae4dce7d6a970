/*
 * Tests for collecting documents into transmittals and for DocumentTools' transmittal queue and
 * approval-detail methods, built on LoggedInDocumentToolsTest. Documents are created released, and
 * queue, transmittal and task-link rows are written by hand to set up each case. TransmittalTools
 * or DocumentTools is then called. The assertions read TRANS_QUEUE and TRANS_DOC_DET back or
 * inspect the returned DataSets, while windows the code opens are intercepted by Dialogs handlers
 * that press buttons and record what was shown.
 */
using System;
using System.Data;
using System.Linq;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>Collecting documents for a transmittal (TransmittalTools) and DocumentTools' transmittal support.</summary>
    public class TransmittalTests : LoggedInDocumentToolsTest
    {
        /// <summary>
        /// The status every document here is created with.
        /// </summary>
        private const int Released = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED;

        /// <summary>A workflow queued the document for a transmittal (QUEUE_TYPE 0 final release), with the queue STATUS given.</summary>
        private int Queue(int iDoc, int iStatus, int iQueueType = 0)
        {
            // Returns the new QUEUE_ID; callers pass STATUS 0 or 1 and QUEUE_TYPE 0 or 1 as each
            // case needs.
            return oTools.ConvertToInt(Val("INSERT INTO TRANS_QUEUE (OBJECT_ID, OBJECT_TYPE, QUEUE_TYPE, STATUS) VALUES (@p0, 'DOC', @p1, @p2) RETURNING QUEUE_ID",
                iDoc, iQueueType, iStatus));
        }

        [Fact]
        public void OfThreeDocumentsCollectedForAFinalReleaseTheOneNotAtItsFinalStageIsLeftOut()
        {
            int iFile;
            // All three documents belong to one project; iDoc1 is queued with STATUS 0, iDoc3 with
            // STATUS 1, and iDoc2 not at all.
            int iOrder = oTools.ConvertToInt(Val("INSERT INTO ORDER_MASTER (ORDER_NO) VALUES (@p0) RETURNING ORDER_ID", "P10-" + Uid()));
            int iDoc1 = NewDocument(Released, out iFile, iOrderId: iOrder), iDoc2 = NewDocument(Released, out iFile, iOrderId: iOrder);
            int iDoc3 = NewDocument(Released, out iFile, iOrderId: iOrder);
            Queue(iDoc1, 0);
            Queue(iDoc3, 1);
            TransmittalTools oTrans = new TransmittalTools(ref oTools);
            DataSet oDocs = null;
            // The documents are passed as a comma-separated id list, and every returned row comes
            // back with SELECTED = 1.
            Assert.Equal(1, oTrans.GetDocDetailsForTransmittal(iDoc1 + "," + iDoc2 + "," + iDoc3, ref oDocs, ref sErr));
            Assert.Equal(3, oDocs.Tables[0].Rows.Count);
            Assert.All(oDocs.Tables[0].Rows.Cast<DataRow>(), r => Assert.Equal(1, r["SELECTED"]));
            // As AddWSDocsToTransmittal prepares the selection before its final-release check.
            oDocs.Tables[0].Columns.Add("ERROR", typeof(string));
            oDocs.Tables[0].Columns.Add("TASK_ID", typeof(int));

            bool bLeftOut = false;
            // RemoveNonFinalStageDocs removes rows from the DataSet in place and sets bLeftOut;
            // only iDoc2, the document with no queue row, is dropped.
            Assert.Equal(1, oTrans.RemoveNonFinalStageDocs(ref oDocs, ref bLeftOut, ref sErr));
            Assert.True(bLeftOut);
            Assert.Equal(new[] { iDoc1, iDoc3 }, oDocs.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["IDOC_ID"])).OrderBy(i => i).ToArray());
        }

        [Fact]
        public void AQueueEntryNoTransmittalWasMadeFromIsTakenOffTheQueueOneWithATransmittalStays()
        {
            int iFile, iRun = Uid();
            int iDoc = NewDocument(Released, out iFile);
            // iFinal is a type-0 entry with STATUS 1 and iRelease a type-1 entry with STATUS 0;
            // both get the same run id, and only iFinal is listed in a transmittal.
            int iFinal = Queue(iDoc, 1), iRelease = Queue(iDoc, 0, 1);
            oTools.Execute("UPDATE TRANS_QUEUE SET RUN_ID = @p0 WHERE QUEUE_ID IN (@p1, @p2)", iRun, iFinal, iRelease);
            int iTrans = oTools.ConvertToInt(Val("INSERT INTO TRANSMITTAL_MST (TRANS_REF_NO, TRANS_CATEGORY) VALUES (@p0, 0) RETURNING TRANS_ID", "TR-" + Uid()));
            oTools.Execute("INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID, QUEUE_ID) VALUES (@p0, @p1, @p2)", iTrans, iDoc, iFinal);
            // Next stage types: 4 final release, 2 release transmittal.
            int iCreated = -1;
            Ok(oDocTools.IsTransmittalCreated(iDoc, iRun, 4, ref iCreated, ref sErr));
            Assert.Equal(1, iCreated);
            Ok(oDocTools.IsTransmittalCreated(iDoc, iRun, 2, ref iCreated, ref sErr));
            Assert.Equal(0, iCreated);
            // After removal for both stage types, only iFinal remains, the entry a transmittal was
            // made from.
            Ok(oDocTools.RemoveTransmittalQueue(iDoc, iRun, 2, ref sErr));
            Ok(oDocTools.RemoveTransmittalQueue(iDoc, iRun, 4, ref sErr));
            Assert.Equal(new[] { iFinal }, oTools.Query("SELECT QUEUE_ID FROM TRANS_QUEUE WHERE OBJECT_ID = @p0", iDoc).Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt32(r[0])).ToArray());
        }

        [Fact]
        public void NoDocumentsAreCollectedForAnEmptySelection()
        {
            DataSet oDocs = null;
            // An empty id list returns -1 but still leaves oDocs set to a DataSet with no tables.
            Assert.Equal(-1, new TransmittalTools(ref oTools).GetDocDetailsForTransmittal(string.Empty, ref oDocs, ref sErr));
            Assert.Empty(oDocs.Tables);
        }

        [Fact]
        public void ADocumentSentInATransmittalIsFoundThereAndTakesTheClientsApprovalDetails()
        {
            int iFile;
            int iDoc = NewDocument(Released, out iFile);
            // CheckFinalReleaseQueued is 0 before queueing, 1 once a final-release row exists, and
            // 0 again after that row is set to STATUS 2 and placed in a released transmittal.
            Assert.Equal(0, oDocTools.CheckFinalReleaseQueued(iDoc, "DOC"));
            int iQueue = Queue(iDoc, 0);
            Assert.Equal(1, oDocTools.CheckFinalReleaseQueued(iDoc, "DOC"));
            // The transmittal is released: its queue row is sent and the document is in it at revision A.
            oTools.Execute("UPDATE TRANS_QUEUE SET STATUS = 2 WHERE QUEUE_ID = @p0", iQueue);
            int iTrans = oTools.ConvertToInt(Val("INSERT INTO TRANSMITTAL_MST (TRANS_REF_NO, TRANS_CATEGORY, TRANS_STATUS, RELEASED_ON) VALUES (@p0, 1, 1, GETDATE()) RETURNING TRANS_ID",
                "TR-" + Uid()));
            oTools.Execute("INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID, INT_REV_NO, QUEUE_ID, REV_NO_VALUE) VALUES (@p0, @p1, 0, @p2, 'A')", iTrans, iDoc, iQueue);
            Assert.Equal(0, oDocTools.CheckFinalReleaseQueued(iDoc, "DOC"));

            DataSet oTransDocs = null;
            Ok(oDocTools.GetTransmittalDocuments("DOC", iDoc, ref oTransDocs, ref sErr));
            // The returned table is then the input for UpdateTransDocsAppDetails, whose
            // receive-back date is given as a yyyy/MM/dd string.
            Assert.Equal(iTrans, oTransDocs.Tables[0].Rows[0]["TRANS_ID"]);
            // Received back before it was released: refused, nothing written.
            Assert.Equal(-1, oDocTools.UpdateTransDocsAppDetails(oTransDocs, "A1", "CL-42", DateTime.Today.AddDays(-3).ToString("yyyy/MM/dd"), ref sErr));
            Assert.Equal("M_3110", sErr);
            Assert.Equal(DBNull.Value, Val("SELECT APP_STAT_CODE FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans));
            // A date after the release is accepted and stores the approval code, client reference
            // and receive-back date on the TRANS_DOC_DET row.
            Ok(oDocTools.UpdateTransDocsAppDetails(oTransDocs, "A1", "CL-42", DateTime.Today.AddDays(2).ToString("yyyy/MM/dd"), ref sErr));
            DataRow oRow = oTools.Query("SELECT APP_STAT_CODE, CLIENT_REF, RECIVE_BACK_ON FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans).Rows[0];
            Assert.Equal("A1", oRow["APP_STAT_CODE"]);
            Assert.Equal("CL-42", oRow["CLIENT_REF"]);
            Assert.Equal(DateTime.Today.AddDays(2), oRow["RECIVE_BACK_ON"]);
        }

        [Fact]
        public void DocumentsLinkedToATaskOrInAnotherTransmittalAreLeftOutOfAReleaseTransmittal()
        {
            int iFile;
            int iDoc1 = NewDocument(Released, out iFile), iDoc2 = NewDocument(Released, out iFile), iDoc3 = NewDocument(Released, out iFile);
            // iDoc2 is linked to a task and iDoc3 is in a transmittal with TRANS_STATUS 0; iDoc1
            // has neither.
            oTools.Execute("INSERT INTO ALRARO_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (-1, @p0, 0, 0)", iDoc2);
            int iTrans = oTools.ConvertToInt(Val("INSERT INTO TRANSMITTAL_MST (TRANS_REF_NO, TRANS_STATUS) VALUES (@p0, 0) RETURNING TRANS_ID", "TR-" + Uid()));
            oTools.Execute("INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID) VALUES (@p0, @p1)", iTrans, iDoc3);
            DataSet oDocs = new DataSet();
            DataTable oDt = oDocs.Tables.Add();
            oDt.Columns.Add("IDOC_ID", typeof(int));
            oDt.Columns.Add("ORDER_ID", typeof(int));
            foreach (int iDoc in new[] { iDoc1, iDoc2, iDoc3 }) oDt.Rows.Add(iDoc, -1);
            // A ShowObjects on this session is set as oIShowObj before the call that is expected
            // to open the transmittal window.
            oTools.oIShowObj = new ShowObjects(ref oTools);
            bool bRefresh = false;
            string sDetails = null, sShown = null, sShownText = null;
            // Asked whether to go on without the documents that cannot be added, the user says Yes; the transmittal window opens.
            using (new Dialogs<System.Windows.Forms.Form>(f =>
            {
                // The message-details form records which screen asked (UIFrom) and is answered
                // Yes; any other form is taken as the transmittal window, and its title and single
                // label are recorded before it is closed.
                if (f is frmMessageDetails) { sDetails = ((frmMessageDetails)f).UIFrom; Dialogs.Click(f, "btnYes"); }
                else { sShown = f.Text; sShownText = f.Controls.OfType<System.Windows.Forms.Label>().Single().Text; f.Close(); }
            }))
                new TransmittalTools(ref oTools).AddWSDocsToTransmittal(Shared.Enumerators.Transmittal.TransmittalCategory.TRANSMITTAL_RELEASE, oDocs, ref bRefresh,
                    default(Shared.Enumerators.Transmittal.UICalledFrom));
            Assert.Equal("Transmittal Queue", sDetails);
            Assert.Equal("Transmittal", sShown);
            // The recorded label names the category, mode 3 and the one document that was added.
            Assert.Equal("Project , TRANSMITTAL_RELEASE, mode 3" + Environment.NewLine + "Document " + iDoc1, sShownText);
            // The rows for iDoc2 and iDoc3 have been removed from the caller's own table, leaving
            // only iDoc1.
            Assert.Equal(new[] { iDoc1 }, oDt.Rows.Cast<DataRow>().Select(r => (int)r["IDOC_ID"]).ToArray());
        }

        [Fact]
        public void AUserWithoutSettingsIsAskedWhetherToCheckInTheOtherFilesAndTheAnswerIsKept()
        {
            // A separate session from PrefsTests.Session, for a user with no stored answer yet.
            Tools oUser = PrefsTests.Session("transchk");
            DocumentTools oUserDocs = new DocumentTools(ref oUser);
            // The handler ticks chkRemember and answers Yes; oAsked counts how often the form
            // appeared, so two calls with one prompt show that the second call used the stored
            // answer.
            using (Dialogs<frmMappMessage> oAsked = new Dialogs<frmMappMessage>(f => { Dialogs.Find<System.Windows.Forms.CheckBox>(f, "chkRemember").Checked = true; Dialogs.Click(f, "btnYes"); }))
            {
                Assert.Equal(1, oUserDocs.CheckInDifferentTransmittalReport("Check in the other files?"));
                Assert.Equal(1, oUserDocs.CheckInDifferentTransmittalReport("Check in the other files?"));
                Assert.Equal(1, oAsked.Count);
            }
        }
    }
}

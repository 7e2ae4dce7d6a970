/*
 * Integration tests that log in as ADMIN, create documents straight in the database with a real
 * file on disk, and then drive revision, approval-code, approval, check-out, obsolete and
 * workflow-flush calls. Each test checks three things: the return code through Ok, the sErr text,
 * and follow-up queries on the rows left behind. LoggedInDocumentToolsTest passes a logged-in
 * Tools to the DocumentToolsTest base and adds helpers that insert a revision series, a document
 * level and a document, and RevisionApprovalTests builds on them. Every helper takes fresh ids
 * from Uid, so no test reads rows made by another.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Shared;
using Enumerators = Shared.Enumerators;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>
    /// Revision, approval, obsolete, PDF requests, stamps, transmittals... through DocumentTools and
    /// TransmittalTools, called after login as ADMIN with ref Tools.
    /// </summary>
    public class LoggedInDocumentToolsTest : DocumentToolsTest
    {
        /// <summary>
        /// LoggedIn runs as the argument to the base constructor, so the base already receives a
        /// Tools whose session is open.
        /// </summary>
        public LoggedInDocumentToolsTest() : base(LoggedIn(), "documents-admin-") { }

        /// <summary>As frmLogin does: the encrypted password to the server, then the session's user.</summary>
        private static Tools LoggedIn()
        {
            Tools oTools = new Tools();
            string sPassword = string.Empty, sLoginErr = string.Empty;
            // Login is given the encrypted form of the password, so it is encrypted first; any
            // failure text lands in sLoginErr.
            Cryptography.Encrypt_String("Admin@123", ref sPassword, ref sLoginErr);
            // Login must return 1; asserting here stops every test in the class at once if the
            // session cannot be opened, instead of failing later on unrelated calls.
            Assert.Equal(1, oTools.Login("ADMIN", sPassword, "1", ref sLoginErr));
            // The session's names are set by hand after Login succeeds; later assertions expect
            // "ADMIN" in APPROVED_BY and in the revision remarks.
            oTools.LoginName = "ADMIN";
            oTools.UserName = "Administrator";
            return oTools;
        }

        /// <summary>A revision series A, B, C (internal 0, 1, 2).</summary>
        protected int NewSeries()
        {
            int iSeries = Uid();
            // The header row and its detail rows share one id from Uid, so each call makes an
            // independent series.
            oTools.Execute("INSERT INTO REV_SERIES_HDR_MST (REV_SERIES_ID, DESCR) VALUES (@p0, 'Alphabetic')", iSeries);
            // Internal numbers 0, 1 and 2 map to A, B and C; a revise from internal 0 therefore
            // lands on 1, which must read "B".
            oTools.Execute("INSERT INTO REV_SERIES_DTL_MSTR (REV_SERIES_ID, INTERNAL_REV_NO, EXTERNAL_REV_NO) VALUES (@p0, 0, 'A'), (@p0, 1, 'B'), (@p0, 2, 'C')", iSeries);
            return iSeries;
        }

        /// <summary>A document level of the genealogy (no viewable files made on its own).</summary>
        protected int NewDocumentLevel(int iMandatoryApprovalCode = 0)
        {
            // RETURNING hands back the new GENO_KEY, and the "DOCS-" prefix plus Uid keeps each
            // genealogy string distinct.
            int iGeno = oTools.ConvertToInt(Val("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "DOCS-" + Uid()));
            // The mandatory-approval flag defaults to 0; one test switches it to 1 afterwards with
            // an UPDATE on this row.
            oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, IS_MANDATORY_APP_S_CODE, SPECTER_DISPOSITION, DISTRIBUTION_OPTION) VALUES (@p0, @p1, 0, 0)", iGeno, iMandatoryApprovalCode);
            return iGeno;
        }

        /// <summary>A document at revision A of a series with a file of the given name: Add_File stores it, Add_MainDocument adds it.</summary>
        protected int NewDocument(int iStatus, out int iFileId, string sName = null, byte[] aContent = null, int iOrderId = -1)
        {
            // Each file gets its own "in" folder with a fresh id, so two documents using the same
            // file name never overwrite each other.
            string sPath = Path.Combine(sDir, "in" + Uid(), sName ?? "spec.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            // With no content given, a short ASCII text is written, so the file always exists
            // before Add_File reads it.
            File.WriteAllBytes(sPath, aContent ?? System.Text.Encoding.ASCII.GetBytes("pump curve data"));
            // Both ids start at -1 and are filled through ref. Add_File has to come first because
            // its file id is passed to Add_MainDocument.
            iFileId = -1;
            int iDocId = -1;
            Ok(oDocTools.Add_File(ref iFileId, sPath, ref sErr));
            // The revision is given as "A" and the document gets a new level and a new series, so
            // it starts at internal revision 0 of a series that contains A, B and C.
            Ok(oDocTools.Add_MainDocument(ref iDocId, iStatus, "D10-" + Uid(), "Pump spec", "", "", "1", 1, NewDocumentLevel(), iOrderId, "NULL", 0, "A",
                iFileId, sPath, "ADMIN", DateTime.Now.ToString("yyyy/MM/dd HH:mm"), NewSeries(), 0, ref sErr));
            return iDocId;
        }
    }

    public class RevisionApprovalTests : LoggedInDocumentToolsTest
    {
        /// <summary>The documents an approval code is given to, as the caller hands them: IDOC_ID, LINK_TYPE (0).</summary>
        private static DataSet ApprovalInput(int iDoc)
        {
            // One table with one row of the document id and LINK_TYPE 0, the shape
            // Update_ApprovalCodes is handed here.
            DataTable oDt = new DataTable();
            oDt.Columns.Add("IDOC_ID", typeof(int));
            oDt.Columns.Add("LINK_TYPE", typeof(int));
            oDt.Rows.Add(iDoc, 0);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            return oDs;
        }

        /// <summary>
        /// Revision is possible only from a released document, so the document is created released.
        /// </summary>
        [Fact]
        public void AReleasedDocumentIsRevisedToRevisionBWithItsCommentThenApprovedWithAnApprovalCode()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);

            // Revise starts from internal revision 0; an empty sErr afterwards shows no warning
            // was left even though the call succeeded.
            Ok(oDocTools.Revise(iDoc, Enumerators.Document.ReviseSource.InternalWorkspace, 0, true, ref sErr));
            Assert.Equal("", sErr);
            // Updating the comments of revision 0 puts the "Overridden by ADMIN" remark on the
            // archived row that the assertions below read.
            Ok(oDocTools.UpdateRevisionComments(iDoc, 0, ref sErr));
            DataRow oDoc = oTools.Query("SELECT INT_REV_NO, REV_NO_VALUE, DOC_STATUS FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc).Rows[0];
            Assert.Equal("B", oDoc["REV_NO_VALUE"]);
            Assert.Equal(1, oDoc["INT_REV_NO"]);
            // After the revise, DOC_INFO holds B at internal 1 and DOC_INFO_REV keeps the earlier
            // A row at internal 0.
            DataRow oOld = oTools.Query("SELECT REV_NO_VALUE, REVISION_REMARKS FROM DOC_INFO_REV WHERE IDOC_ID = @p0 AND INT_REV_NO = 0", iDoc).Rows[0];
            Assert.Equal("A", oOld["REV_NO_VALUE"]);
            Assert.Equal("Overridden by ADMIN", oOld["REVISION_REMARKS"]);

            DataSet oDs = ApprovalInput(iDoc);
            // "A1" and "CL-7" are expected back below as APP_STAT_CODE and CLIENT_REF on the
            // document row.
            Ok(oDocTools.Update_ApprovalCodes(oDs, "FA", "A1", "CL-7", DBNull.Value, 0, ref sErr));
            // The sErr text is passed as the assertion message, so a refusal shows its reason.
            Assert.True(oDocTools.CanApprove(iDoc, ref sErr), sErr);
            Ok(oDocTools.Approve(iDoc, true, ref sErr));
            oDoc = oTools.Query("SELECT DOC_STATUS, APP_STAT_CODE, APR_REQ_CODE, CLIENT_REF, APPROVED_BY, REV_NO_VALUE, PERCENTAGE_COMPLETED_DOC FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc).Rows[0];
            Assert.Equal((int)Enumerators.Document.StatusType.Approved, oDoc["DOC_STATUS"]);
            Assert.Equal("A1", oDoc["APP_STAT_CODE"]);
            Assert.Equal("CL-7", oDoc["CLIENT_REF"]);
            Assert.Equal("ADMIN", oDoc["APPROVED_BY"]);
            Assert.Equal("B", oDoc["REV_NO_VALUE"]);
            // The percentage goes through ConvertToInt before the comparison, so the numeric type
            // of the column has no effect on it.
            Assert.Equal(100, oTools.ConvertToInt(oDoc["PERCENTAGE_COMPLETED_DOC"]));
            // The searches join the status master: an approved document must still be found.
            Assert.Equal("Approved", Val("SELECT S.DOC_STATUS_DESC FROM DOC_INFO D INNER JOIN DOC_STATUS_MSTR S ON S.DOC_STATUS_ID = D.DOC_STATUS WHERE D.IDOC_ID = @p0", iDoc));
        }

        [Fact]
        public void ADocumentNotReleasedIsNotRevised()
        {
            int iFileId;
            // A document still under work must be refused. The return of Revise is not checked;
            // the test relies on sErr and on no revision having been written.
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_UNDER_WORK_IN_PROGRESS, out iFileId);
            oDocTools.Revise(iDoc, Enumerators.Document.ReviseSource.InternalWorkspace, 0, true, ref sErr);
            Assert.Contains("not released", sErr);
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc)));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO_REV WHERE IDOC_ID = @p0", iDoc)));
        }

        [Fact]
        public void AReleaseToTheCustomerWorkspaceWhoseReviseFailsIsNotReportedAsDone()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_UNDER_WORK_IN_PROGRESS, out iFileId);
            // The revise-required flag is set on a document that is not released, so the revise
            // inside ReviceForCustomerWorkspace fails; the call must then return -1 and pass on
            // that error.
            oTools.Execute("UPDATE DOC_INFO SET REV_REQ = 1 WHERE IDOC_ID = @p0", iDoc);
            Assert.Equal(-1, oDocTools.ReviceForCustomerWorkspace(iDoc, Enumerators.Document.ReviseSource.InternalWorkspace, ref sErr));
            Assert.Contains("not released", sErr);
        }

        [Fact]
        public void RevisingADependentFileCarriesItsAutoAttachedSpecToTheNewRevision()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);
            // An auto-attached association of type 4 is attached to internal revision 0 and points
            // at the document's own file; after ReviseDependentFiles, exactly one such row must
            // exist for revision 1.
            oTools.Execute("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, LINK_OBJECT_INT_REV_NO, ASSOCIATION_TYPE, FILE_ID, AUTO_ATTACH) VALUES (@p0, 0, 4, @p1, 1)", iDoc, iFileId);
            Ok(oDocTools.ReviseDependentFiles(iDoc, Enumerators.Document.ReviseSource.InternalWorkspace, 0, false, ref sErr));
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = @p0 AND LINK_OBJECT_INT_REV_NO = 1 AND AUTO_ATTACH = 1", iDoc)));
        }

        [Fact]
        public void ACheckedOutDocumentOrOneWithoutItsMandatoryApprovalCodeCannotBeApproved()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);
            // Turning the flag on after creation makes an approval code mandatory. The document
            // has none yet, so CanApprove refuses with M_5567.
            oTools.Execute("UPDATE DP_LEVEL_DOC SET IS_MANDATORY_APP_S_CODE = 1 WHERE GENO_KEY = (SELECT GENO_KEY FROM DOC_INFO WHERE IDOC_ID = @p0)", iDoc);
            Assert.False(oDocTools.CanApprove(iDoc, ref sErr));
            Assert.Equal("M_5567", sErr);

            string sTarget = Path.Combine(sDir, "out", "spec.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
            DataTable oDt = new DataTable();
            // The columns are added without a type, so they hold strings. The single row asks for
            // the file to be checked out to sTarget, overwriting anything already there.
            foreach (string sColumn in new[] { "IDOC_ID", "FILE_CHECKED_OUT", "TARGET_LOCATION", "NEEDS_OVER_WRITE" }) oDt.Columns.Add(sColumn);
            oDt.Rows.Add(iDoc, 1, sTarget, 1);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            Ok(oDocTools.CheckOut(ref oDs, ref sErr));
            // Giving the approval code here removes the first reason for refusal, so the M_6232
            // expected next can only come from the check-out.
            oTools.Execute("UPDATE DOC_INFO SET APP_STAT_CODE = 'A1' WHERE IDOC_ID = @p0", iDoc);
            Assert.False(oDocTools.CanApprove(iDoc, ref sErr));
            Assert.Equal("M_6232", sErr);
        }

        [Fact]
        public void AnEmptyApprovalStatusCodeIsRefused()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);
            DataSet oDs = ApprovalInput(iDoc);
            // A status code made of a single space counts as empty: the call returns -1 with
            // M_5375 and APP_STAT_CODE stays null.
            Assert.Equal(-1, oDocTools.Update_ApprovalCodes(oDs, "FA", " ", DBNull.Value, DBNull.Value, 0, ref sErr));
            Assert.Equal("M_5375", sErr);
            Assert.Equal(DBNull.Value, Val("SELECT APP_STAT_CODE FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc));
        }

        [Fact]
        public void ApprovalCodesAreGivenToAListWithoutALinkTypeColumn()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);
            DataSet oDs = ApprovalInput(iDoc);
            // With LINK_TYPE removed, the call must still give the code to the document listed by
            // IDOC_ID.
            oDs.Tables[0].Columns.Remove("LINK_TYPE");
            Ok(oDocTools.Update_ApprovalCodes(oDs, "FA", "A1", DBNull.Value, DBNull.Value, 0, ref sErr));
            Assert.Equal("A1", Val("SELECT APP_STAT_CODE FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc));
        }

        /// <summary>A workflow run of the document (STATUS 0 running, 1 ...) with one routing step, on hold or not.</summary>
        private int NewRun(int iDoc, int iRunStatus, int iOnHold)
        {
            // RETURNING gives the run id. The one routing step is sent to ADMIN, and its hold flag
            // comes from iOnHold.
            int iRun = oTools.ConvertToInt(Val("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE, STATUS) VALUES (@p0, 'DOC', @p1) RETURNING RUN_ID", iDoc, iRunStatus));
            oTools.Execute("INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, ROUTING_SUB_ID, STATUS, WF_ON_HOLD, SENT_TO) VALUES (@p0, 1, 0, 2, @p1, 'ADMIN')", iRun, iOnHold);
            return iRun;
        }

        [Fact]
        public void ADocumentMadeObsoleteHasItsRunningWorkflowQueuedToFlushAndIsReportedObsolete()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);
            // A run with status 0 and not on hold is the running workflow that making the document
            // obsolete has to flush.
            int iRun = NewRun(iDoc, 0, 0);
            Nucleus_GateWay.cWorkFlow oWorkFlow = new Nucleus_GateWay.cWorkFlow(ref oTools);
            DataSet oFlush = null;
            string[] saMessages = null;
            // GetSchema has to run first: it builds the INPUT_MAIN table that
            // IsWorkFlowNeedToFlush then fills with run ids.
            oWorkFlow.GetSchema(Shared.NucleusEnumerators.WorkFlow.Operations.Undo, ref oFlush, ref saMessages);
            Ok(oDocTools.IsWorkFlowNeedToFlush(iDoc, "DOC", "", ref oFlush, ref sErr));
            Assert.Equal(iRun, oFlush.Tables["INPUT_MAIN"].Rows[0]["RUN_ID"]);

            // The main window makes it obsolete through the gateway.
            Nucleus_GateWay.cDocument oGateway = new Nucleus_GateWay.cDocument(ref oTools);
            DataSet oIn = new DataSet();
            // The gateway supplies the input schema. The row only needs the process, the document
            // id and the new status.
            oGateway.GetSchemaUpdateDocument(ref oIn, ref sErr);
            DataRow oRow = oIn.Tables["INPUT_MAIN"].NewRow();
            oRow["PROCESS_ID"] = 1;
            oRow["IDOC_ID"] = iDoc;
            oRow["DOC_STATUS"] = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE;
            oIn.Tables["INPUT_MAIN"].Rows.Add(oRow);
            // The result is checked afterwards by the three obsolete checks below, each reporting
            // through its own channel: a flag, a message, and an error code.
            Assert.Equal(Shared.NucleusEnumerators.ReturnCode_Nucleus.Success, oGateway.UpdateDocument(ref oIn, ref sErr, true));

            bool bObsolete = false;
            Ok(oDocTools.IsDocumentObsolete(iDoc, 0, 0, ref bObsolete, ref sErr));
            Assert.True(bObsolete);
            string sMessage = string.Empty;
            Ok(oDocTools.CheckInObsoleteStatus(new System.Collections.ArrayList { iDoc }, 0, 0, 3, "DOC", ref sMessage, ref sErr));
            // The expected message speaks of viewing an obsolete document, for the request made
            // with the arguments above.
            Assert.Equal("You are trying to View an obsolete document.", sMessage);
            DataSet oDocs = new DataSet();
            // Tables.Add() creates an unnamed table, and CheckObsoleteDocuments only needs its
            // IDOC_ID column.
            oDocs.Tables.Add().Columns.Add("IDOC_ID");
            oDocs.Tables[0].Rows.Add(iDoc);
            // sErr is cleared first so that the M_6923 seen afterwards can only come from this
            // call.
            sErr = string.Empty;
            Ok(oDocTools.CheckObsoleteDocuments(oDocs, ref sErr));
            Assert.Equal("M_6923", sErr);
        }

        [Fact]
        public void MakingADocumentThatDoesNotExistObsoleteFails()
        {
            Nucleus_GateWay.cDocument oGateway = new Nucleus_GateWay.cDocument(ref oTools);
            DataSet oIn = new DataSet();
            oGateway.GetSchemaUpdateDocument(ref oIn, ref sErr);
            oIn.Tables["INPUT_MAIN"].Rows.Add(oIn.Tables["INPUT_MAIN"].NewRow());
            oIn.Tables["INPUT_MAIN"].Rows[0]["PROCESS_ID"] = 1;
            // int.MaxValue is used as an id no created document has; the gateway must return
            // Failure and name that id in its message.
            oIn.Tables["INPUT_MAIN"].Rows[0]["IDOC_ID"] = int.MaxValue;
            oIn.Tables["INPUT_MAIN"].Rows[0]["DOC_STATUS"] = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE;
            Assert.Equal(Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure, oGateway.UpdateDocument(ref oIn, ref sErr, true));
            Assert.Equal("The document " + int.MaxValue + " does not exist.", sErr);
        }

        [Fact]
        public void EachRunningWorkflowOfADocumentIsQueuedToFlushWithItsOwnRunId()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);
            int iRun1 = NewRun(iDoc, 0, 0), iRun2 = NewRun(iDoc, 0, 0);
            DataSet oFlush = null;
            string[] saMessages = null;
            new Nucleus_GateWay.cWorkFlow(ref oTools).GetSchema(Shared.NucleusEnumerators.WorkFlow.Operations.Undo, ref oFlush, ref saMessages);
            Ok(oDocTools.IsWorkFlowNeedToFlush(iDoc, "DOC", "", ref oFlush, ref sErr));
            // The run ids are sorted before comparing, so the order in which the rows were added
            // does not matter; a duplicate or a missing run would still fail.
            int[] aRuns = oFlush.Tables["INPUT_MAIN"].Rows.Cast<DataRow>().Select(r => oTools.ConvertToInt(r["RUN_ID"])).OrderBy(i => i).ToArray();
            Assert.Equal(new[] { iRun1, iRun2 }, aRuns);
        }

        [Fact]
        public void ARevokedDocumentsHeldWorkflowStepIsTakenOffHoldWithTheRevokeComment()
        {
            int iFileId;
            int iDoc = NewDocument((int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED, out iFileId);
            // The run has status 1 and its step is on hold, the case IsObsoleteObjectHaveWorkflow
            // must report and IsWorkFlowNeedToPlay must release.
            int iRun = NewRun(iDoc, 1, 1);
            bool bHaveWorkflow = false;
            Ok(oDocTools.IsObsoleteObjectHaveWorkflow(iDoc, "DOC", ref bHaveWorkflow, ref sErr));
            Assert.True(bHaveWorkflow);
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();
            Ok(oDocTools.IsWorkFlowNeedToPlay(iDoc, "DOC", ref oSb, ref sErr));
            DataRow oStep = oTools.Query("SELECT WF_ON_HOLD, ROUTING_COMMENTS FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = @p0", iRun).Rows[0];
            Assert.Equal(0, oStep["WF_ON_HOLD"]);
            // Only the start of the comment is compared, because what follows "On " varies from
            // run to run; the expected text, with its double space, must match as written.
            Assert.StartsWith("Document  got revoked by ADMIN On ", Convert.ToString(oStep["ROUTING_COMMENTS"]));
        }

        [Fact]
        public void ADocumentNotKnownIsNotReportedObsoleteButRefused()
        {
            bool bObsolete = false;
            // An id of -5 matches no document: the call returns -1 with M_5971 and leaves
            // bObsolete false.
            Assert.Equal(-1, oDocTools.IsDocumentObsolete(-5, 0, 0, ref bObsolete, ref sErr));
            Assert.Equal("M_5971", sErr);
            Assert.False(bObsolete);
        }
    }
}

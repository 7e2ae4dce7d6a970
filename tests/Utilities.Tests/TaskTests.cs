/*
 * Integration tests that drive the task-plan (ALRARO) tools and the forms for mails, attachments
 * and bulk task adding against a live database, then check the outcome with SQL. Each test first
 * builds a TaskPlan: a fresh order, a task genealogy, a plan header and three tasks, with a random
 * suffix in their names and numbers. Tests then call ALRAROPublicTools methods directly, or open a
 * form and call its private handlers through Kit's Call and Field. Forms that a call is expected
 * to open are answered by handlers given to Dialogs<T> scopes set up before the call. MessageBoxes
 * scopes supply the texts that the assertions compare.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>
    /// A plan (ALRARO) of three tasks as a test makes it: the summary task "Design" over "Drawings" and
    /// "Calculations", in a project of its own, and the logged-in administrator with the Host's main window.
    /// </summary>
    internal sealed class TaskPlan
    {
        /// <summary>
        /// The logged-in tools every helper of the plan goes through;
        /// ALockedPlanTellsTheNextEditorWhoHasIt expects a lock taken with them to record ADMIN.
        /// </summary>
        public readonly Tools oTools;
        /// <summary>
        /// Eight hex digits from a new GUID ("N" gives 32 digits with no dashes), appended to order
        /// numbers, names and document numbers so the rows of one test run don't collide with those
        /// of earlier runs or other tests.
        /// </summary>
        public readonly string sId = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Keys of the rows the constructor inserts; tests read them to build further rows and to
        /// narrow their queries to this plan.
        /// </summary>
        public readonly int iOrderId, iAlraroId, iGenoKey, iParent, iDrawings, iCalculations;

        public TaskPlan()
        {
            // The steps run in dependency order: the order comes before the header that refers to
            // it, the genealogy and header come before Task, which uses iGenoKey and iAlraroId,
            // and the summary task comes before its two children, which need its id.
            oTools = Admin();
            iOrderId = Int("INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, @p1) RETURNING ORDER_ID", "P" + sId, "Plant " + sId);
            // The task genealogy is inserted with OBJECT 1, while the document genealogies that
            // tests add use OBJECT 0.
            iGenoKey = Int("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (1, @p0) RETURNING GENO_KEY", "Engineering " + sId);
            iAlraroId = Int("INSERT INTO ALRARO_HEADER (ORDER_ID) VALUES (@p0) RETURNING ALRARO_ID", iOrderId);
            // A parent id of 0 makes Task write a NULL PARENT_ID and IS_SUMMARY 1, so "Design" is
            // the summary row over the other two tasks.
            iParent = Task("Design " + sId, 0);
            iDrawings = Task("Drawings " + sId, iParent);
            iCalculations = Task("Calculations " + sId, iParent);
        }

        /// <summary>
        /// Runs the SQL and converts cell [0][0] of the result; it suits the INSERT … RETURNING and
        /// single-value SELECT statements used here, and DataRowCollection's indexer throws if the
        /// query returns no row.
        /// </summary>
        public int Int(string sSql, params object[] oaValues)
        {
            return oTools.ConvertToInt(oTools.Query(sSql, oaValues).Rows[0][0]);
        }

        /// <summary>
        /// Passes through to Kit.Value with this plan's tools; several tests compare its result
        /// with null when they expect no matching row.
        /// </summary>
        public object Value(string sSql, params object[] oaValues)
        {
            return Kit.Value(oTools, sSql, oaValues);
        }

        /// <summary>A task id as the plan's tools reserve them (ALRARO_COUNTERS).</summary>
        public int NewTaskId()
        {
            // The UPDATE raises the counter and returns its value from before the raise, so every
            // call reserves a different number: a counter at 41 becomes 42 and 41 is handed to
            // GenerateUniqueID.
            return oTools.GenerateUniqueID(Int("UPDATE ALRARO_COUNTERS SET NEXT_ALRARO_ID = NEXT_ALRARO_ID + 1 RETURNING NEXT_ALRARO_ID - 1"));
        }

        public int Task(string sName, int iParentId)
        {
            // The id is reserved before the insert because it is written as TASK_ID itself, not
            // generated by the table.
            int iTaskId = NewTaskId();
            // Task rows start at TASK_REVNO 0 with CUST_WEIGHTAGE 1. With both children weighted
            // alike, the summary percentages that tests expect (25 for 50 and 0, 30 for 60 and 0,
            // 50 for 100 and 0) equal the plain mean of the two children.
            oTools.Execute("INSERT INTO ALRARO_DETAILS (TASK_ID, ALRARO_ID, PARENT_ID, TASK_NAME, GENO_KEY, IS_SUMMARY, TASK_REVNO, CUST_WEIGHTAGE) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0, 1)", iTaskId, iAlraroId, iParentId > 0 ? (object)iParentId : DBNull.Value, sName, iGenoKey, iParentId > 0 ? 0 : 1);
            return iTaskId;
        }

        public int Document(string sDocNo)
        {
            // Inserts a document in the plan's order under the task genealogy, described as
            // "Drawing " plus its number, and returns its IDOC_ID.
            return Int("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, ORDER_ID, GENO_KEY) VALUES (@p0, @p1, @p2, @p3) RETURNING IDOC_ID",
                sDocNo, "Drawing " + sDocNo, iOrderId, iGenoKey);
        }

        /// <summary>Links the document to the task through the task gateway (LINK_TYPE 0, linked).</summary>
        public void Link(int iTaskId, int iDocId)
        {
            // The gateway fills oDs with the input schema of the operation; sErr takes any message
            // it returns.
            DataSet oDs = null;
            string sErr = string.Empty;
            Tools t = oTools;
            // A readonly field can't be passed by ref outside a constructor, so the tools are
            // first copied into a local.
            Nucleus_GateWay.cWorkBreakdownStructure oGateway = new Nucleus_GateWay.cWorkBreakdownStructure(ref t);
            oGateway.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.CREATE_DOCUMENT_CONNECTION, ref oDs, ref sErr);
            // One INPUT_MAIN row, (1, task id), names the task the connection is made for.
            oDs.Tables["INPUT_MAIN"].Rows.Add(1, iTaskId);
            // The related-item row is built with NewRow and filled by column name, so it doesn't
            // depend on the order of the schema's columns.
            DataRow oItem = oDs.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow();
            oItem["PROCESS_ID"] = 1;
            oItem["OBJECT_ID"] = iDocId;
            // OBJECT_TYPE 0 is the value the tests' queries join to DOC_INFO, while task-to-task
            // links elsewhere in these tests use 1.
            oItem["OBJECT_TYPE"] = 0;
            oItem["LINK_TYPE"] = 0;
            oDs.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Add(oItem);
            // The link is asserted at once, so a test that depends on it fails here and not at a
            // later query.
            Assert.Equal(Shared.NucleusEnumerators.ReturnCode_Nucleus.Success, oGateway.ManageTask(Shared.NucleusEnumerators.Task.Operations.CREATE_DOCUMENT_CONNECTION, ref oDs, ref sErr));
        }

        public ALRAROPublicTools TaskTools()
        {
            // Same by-ref copy as in Link; each call returns new task tools over the plan's tools.
            Tools t = oTools;
            return new ALRAROPublicTools(ref t);
        }
    }

    /// <summary>
    /// Each test builds its own TaskPlan, so tests share no rows; queries filter by the plan's ids
    /// or by sId so that rows from other runs don't disturb them.
    /// </summary>
    public class TaskTests
    {
        /// <summary>Two mails (MailID 0 and 1) without attachments, as the main window hands them, and the task's row.</summary>
        private static void MailsOf(TaskPlan oPlan, int iTaskId, ref DataSet roDsMails, ref DataSet roDsTasks, ref DataSet roDsItems)
        {
            // The out datasets are assigned through chained assignment, so the locals and the
            // caller's ref variables point to the same objects and later edits here reach the
            // caller.
            DataSet oDsMails = roDsMails = new DataSet();
            DataTable oDt = oDsMails.Tables.Add("Mails");
            oDt.Columns.Add("MailID", typeof(int));
            oDt.Columns.Add("Subject", typeof(string));
            // Mails get MailID 0 and 1; the mail test expects their documents to be described by
            // these subjects and the second file to be named "Mail 1.eml".
            oDt.Rows.Add(0, "Comments on the layout");
            oDt.Rows.Add(1, "Revised loads");
            // Recipients is added with no columns, and Attachments starts empty; tests that need
            // attachments add rows, and a PathName column where required.
            oDsMails.Tables.Add("Recipients");
            oDt = oDsMails.Tables.Add("Attachments");
            foreach (string s in new[] { "ATT_ID", "MailID" }) oDt.Columns.Add(s, typeof(int));
            oDt.Columns.Add("FileName", typeof(string));
            DataSet oDsTasks = roDsTasks = new DataSet(), oDsItems = roDsItems = new DataSet();
            oDt = oDsTasks.Tables.Add("TASKS");
            oDt.Columns.Add("TASK_ID", typeof(int));
            oDt.Columns.Add("DOC_NO", typeof(string));
            oDt.Columns.Add("SHEET_NO", typeof(string));
            // The task row carries empty DOC_NO and SHEET_NO strings, not DBNull.
            oDt.Rows.Add(iTaskId, "", "");
            // ITEMS gets only an OBJECT_ID column and no rows.
            oDsItems.Tables.Add("ITEMS").Columns.Add("OBJECT_ID", typeof(int));

        }

        [Fact]
        public void MailsOfATaskAreFiledAndLinkedToIt()
        {
            // Mails filed to a document task with no page genealogy: the test expects the
            // documents to take the level's default document genealogy and the task to take it as
            // its DOC_GENO_KEY.
            TaskPlan oPlan = new TaskPlan();
            Tools oTools = oPlan.oTools;
            // A document task without a page genealogy: the mails go to its level's default document genealogy, which the task then takes.
            int iDocGeno = oPlan.Int("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "Mails " + oPlan.sId);
            // DP_LEVEL_TASK for the plan's task genealogy names iDocGeno as the default document
            // genealogy; without this row the genealogy assertions below have nothing to match.
            oTools.Execute("INSERT INTO DP_LEVEL_TASK (GENO_KEY, DEF_DOC_GENO_KEY) VALUES (@p0, @p1)", oPlan.iGenoKey, iDocGeno);
            oTools.Execute("UPDATE ALRARO_DETAILS SET IS_DOCUMENTTASK = 1 WHERE TASK_ID = @p0", oPlan.iDrawings);
            DataSet oDsMails = null, oDsTasks = null, oDsItems = null;
            MailsOf(oPlan, oPlan.iDrawings, ref oDsMails, ref oDsTasks, ref oDsItems);
            // The form gets the task id through ITask_ID after construction and before Show.
            frmAddEmailAttachments oForm = new frmAddEmailAttachments(ref oDsMails, ref oTools, ref oDsItems, ref oDsTasks);
            oForm.ITask_ID = oPlan.iDrawings;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                oForm.Show();
                // Showing the form is expected to raise no message box.
                Assert.Equal("", oBoxes.All);
            }
            // Checking rbtnAddEmail selects filing the whole mails, as opposed to
            // rbtnAddEmailAttach in the attachment tests.
            Field<RadioButton>(oForm, "rbtnAddEmail").Checked = true;
            using (MessageBoxes oBoxes = new MessageBoxes())
            using (new Dialogs<Form>(f =>
            {
                // The handler fills DOC_NO for every row of the dialog's grid before clicking OK:
                // row 0 becomes "M0-" plus sId and row 1 "M1-" plus sId. These numbers set the
                // ORDER BY DOC_NO order checked below.
                DataTable oDt = (DataTable)Dialogs.Find<DataGridView>(f, "grdDocuments").DataSource;
                for (int i = 0; i < oDt.Rows.Count; i++) oDt.Rows[i]["DOC_NO"] = "M" + i + "-" + oPlan.sId;
                Dialogs.Click(f, "btnOK");
            }))
            {
                // The OK handler is called directly with the form as sender; the Dialogs scope
                // answers the numbering dialog it opens.
                Call(oForm, "btnOK_Click", oForm, EventArgs.Empty);
                Assert.Equal("", oBoxes.All);
            }

            // Joins each link of the task to its document and file; only OBJECT_TYPE 0 rows count,
            // and ordering by DOC_NO puts "M0-…" (mail 0) before "M1-…" (mail 1).
            DataTable oDtLinks = oTools.Query("SELECT D.DOC_DESCRIPTION, O.LINK_TYPE, D.GENO_KEY, F.ORIGINAL_F_NAME, F.UPLOAD_STATUS, F.VAULT_PATH FROM ALRARO_OBJECTS O "
                + "INNER JOIN DOC_INFO D ON D.IDOC_ID = O.OBJECT_ID INNER JOIN FILE_INDEX F ON F.FILE_ID = D.FILE_ID "
                + "WHERE O.TASK_ID = @p0 AND O.OBJECT_TYPE = 0 ORDER BY D.DOC_NO", oPlan.iDrawings);
            Assert.Equal(2, oDtLinks.Rows.Count);
            // Row 0 is mail 0, and its description is the mail's subject.
            Assert.Equal("Comments on the layout", oDtLinks.Rows[0][0]);
            Assert.Equal(0, oDtLinks.Rows[1]["LINK_TYPE"]);
            // Row 1, mail 1, is linked with LINK_TYPE 0 and filed under the level's default
            // document genealogy, with file name "Mail 1.eml", a vault path ending in "_Mail
            // 1.eml" and UPLOAD_STATUS 1.
            Assert.Equal(iDocGeno, oDtLinks.Rows[1]["GENO_KEY"]);
            Assert.Equal("Mail 1.eml", oDtLinks.Rows[1]["ORIGINAL_F_NAME"]);
            Assert.EndsWith("_Mail 1.eml", Convert.ToString(oDtLinks.Rows[1]["VAULT_PATH"]));
            Assert.Equal(1, oDtLinks.Rows[1]["UPLOAD_STATUS"]);
            // The task now carries the genealogy its mails were filed under.
            Assert.Equal(iDocGeno, oPlan.Int("SELECT DOC_GENO_KEY FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iDrawings));
            // After OK the form is expected to be either disposed or hidden.
            Assert.True(oForm.IsDisposed || !oForm.Visible);
        }
    
        /// <summary>frmAddEmailAttachments for the mails, shown for the Calculations task with the mails' attachments listed.</summary>
        private static frmAddEmailAttachments ShowAttachments(TaskPlan oPlan, DataSet oDsMails, DataSet oDsTasks, DataSet oDsItems)
        {
            Tools oTools = oPlan.oTools;
            // The form is built like the one in the mail test but aimed at the Calculations task.
            frmAddEmailAttachments oForm = new frmAddEmailAttachments(ref oDsMails, ref oTools, ref oDsItems, ref oDsTasks) { ITask_ID = oPlan.iCalculations };
            oForm.Show();
            // rbtnAddEmail is checked before rbtnAddEmailAttach, so the form goes through the mail
            // option before the attachment option.
            Field<RadioButton>(oForm, "rbtnAddEmail").Checked = true;
            Field<RadioButton>(oForm, "rbtnAddEmailAttach").Checked = true;
            return oForm;
        }

        [Fact]
        public void AttachmentsNeedOneTicked()
        {
            TaskPlan oPlan = new TaskPlan();
            DataSet oDsMails = null, oDsTasks = null, oDsItems = null;
            MailsOf(oPlan, oPlan.iCalculations, ref oDsMails, ref oDsTasks, ref oDsItems);
            // One attachment row, ATT_ID 0 on MailID 0, with no tick set.
            oDsMails.Tables["Attachments"].Rows.Add(0, 0, "loads.xlsx");
            frmAddEmailAttachments oForm;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                oForm = ShowAttachments(oPlan, oDsMails, oDsTasks, oDsItems);
                // With no attachment ticked, OK is expected to raise exactly the one message
                // M_2203 and to link nothing; the count below confirms that no ALRARO_OBJECTS row
                // was written for the task.
                Call(oForm, "btnOK_Click", oForm, EventArgs.Empty);
                Assert.Equal(new[] { "M_2203" }, oBoxes.Texts);
            }
            Assert.Equal(0, oPlan.Int("SELECT COUNT(*) FROM ALRARO_OBJECTS WHERE TASK_ID = @p0", oPlan.iCalculations));
            oForm.Dispose();
        }

        [Fact]
        public void TwoTickedAttachmentsAreBothLinkedToTheTask()
        {
            TaskPlan oPlan = new TaskPlan();
            Tools oTools = oPlan.oTools;
            DataSet oDsMails = null, oDsTasks = null, oDsItems = null;
            MailsOf(oPlan, oPlan.iCalculations, ref oDsMails, ref oDsTasks, ref oDsItems);
            // PathName is added so each attachment points to a real file the form can read.
            oDsMails.Tables["Attachments"].Columns.Add("PathName", typeof(string));
            foreach (string sName in new[] { "loads", "sketch" })
            {
                // Two temp files, "loads"+sId+".txt" and "sketch"+sId+".txt", each holding its own
                // name; their rows take ATT_ID 0 and 1 from the current row count and both belong
                // to MailID 1.
                string sFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), sName + oPlan.sId + ".txt");
                System.IO.File.WriteAllText(sFile, sName);
                oDsMails.Tables["Attachments"].Rows.Add(oDsMails.Tables["Attachments"].Rows.Count, 1, System.IO.Path.GetFileName(sFile), sFile);
            }
            using (MessageBoxes oBoxes = new MessageBoxes())
            using (new Dialogs<Form>(f => Dialogs.Click(f, "btnOK")))
            {
                frmAddEmailAttachments oForm = ShowAttachments(oPlan, oDsMails, oDsTasks, oDsItems);
                // Every row of the form's own attachment table is ticked through its Check column;
                // the rows the test added to oDsMails are not ticked directly.
                foreach (DataRow oRow in Field<DataTable>(oForm, "odtAttachments").Rows) oRow["Check"] = 1;
                Call(oForm, "btnOK_Click", oForm, EventArgs.Empty);
                Assert.Equal("", oBoxes.All);
            }
            // Each ticked file becomes a document whose DOC_NO is its file name without extension,
            // linked to Calculations; ordering by DOC_NO makes "loads…" come before "sketch…".
            Assert.Equal(new[] { "loads" + oPlan.sId, "sketch" + oPlan.sId }, oTools.Query("SELECT D.DOC_NO FROM ALRARO_OBJECTS O INNER JOIN DOC_INFO D ON D.IDOC_ID = O.OBJECT_ID "
                + "WHERE O.TASK_ID = @p0 AND O.OBJECT_TYPE = 0 ORDER BY D.DOC_NO", oPlan.iCalculations).Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        [Fact]
        public void ATaskIsFoundFromItsDocument()
        {
            TaskPlan oPlan = new TaskPlan();
            // A document linked to Drawings through the gateway, then looked up from the document
            // side.
            int iDoc = oPlan.Document("D-" + oPlan.sId);
            oPlan.Link(oPlan.iDrawings, iDoc);
            ALRAROPublicTools oTasks = oPlan.TaskTools();
            bool bLinked = false;
            int iTaskId = 0, iStatus = -1;
            string sErr = string.Empty;
            DataSet oDs = new DataSet();
            // IsDocTaskLinked returns 1 and reports through its ref arguments that the document is
            // linked, and to which task.
            Assert.Equal(1, oTasks.IsDocTaskLinked(iDoc, ref bLinked, ref iTaskId, ref sErr));
            Assert.True(bLinked);
            Assert.Equal(oPlan.iDrawings, iTaskId);
            // A fresh task is expected to have status 0.
            Assert.Equal(1, oTasks.GetTask_Status(oPlan.iDrawings, ref iStatus, ref sErr));
            Assert.Equal(0, iStatus);
            Assert.Equal(1, oTasks.Get_TASK_DETAILS(oPlan.iDrawings, ref oDs, ref sErr));
            // Get_TASK_DETAILS is expected to carry the order number of the plan's order in its
            // first table, so the task's details reach across the plan header to the order.
            Assert.Equal("P" + oPlan.sId, oDs.Tables[0].Rows[0]["ORDER_NO"]);
        }

        [Fact]
        public void RevisingATaskKeepsRevisionZeroWithItsLinks()
        {
            TaskPlan oPlan = new TaskPlan();
            int iDoc = oPlan.Document("R-" + oPlan.sId);
            oPlan.Link(oPlan.iDrawings, iDoc);
            string sErr = string.Empty;
            // ReviseTask of Drawings from revision 0 (the false argument as given) returns 1 and
            // raises TASK_REVNO to 1.
            Assert.Equal(1, oPlan.TaskTools().ReviseTask(oPlan.iDrawings, 0, false, ref sErr));
            Assert.Equal(1, oPlan.Int("SELECT TASK_REVNO FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iDrawings));
            // Revision 0 is kept in the _REV tables: the task's name in ALRARO_DETAILS_REV and its
            // document link in ALRARO_OBJECTS_REV, while the live link row is moved to TASK_REV_NO
            // 1.
            Assert.Equal("Drawings " + oPlan.sId, oPlan.Value("SELECT TASK_NAME FROM ALRARO_DETAILS_REV WHERE TASK_ID = @p0 AND TASK_REVNO = 0", oPlan.iDrawings));
            Assert.Equal(iDoc, oPlan.Int("SELECT OBJECT_ID FROM ALRARO_OBJECTS_REV WHERE TASK_ID = @p0 AND TASK_REVNO = 0", oPlan.iDrawings));
            Assert.Equal(1, oPlan.Int("SELECT TASK_REV_NO FROM ALRARO_OBJECTS WHERE TASK_ID = @p0", oPlan.iDrawings));
            // A task id of -5 is expected to fail with -1.
            Assert.Equal(-1, oPlan.TaskTools().ReviseTask(-5, 0, false, ref sErr));
        }

        [Fact]
        public void ClosingATaskReleasesItsDocument()
        {
            TaskPlan oPlan = new TaskPlan();
            int iDoc = oPlan.Document("C-" + oPlan.sId);
            oPlan.Link(oPlan.iCalculations, iDoc);
            ALRAROPublicTools oTasks = oPlan.TaskTools();
            // ReviseReleasePurpose is set before CloseTask, which the test reads through the
            // document's status afterwards.
            oTasks.ReviseReleasePurpose = Shared.Enumerators.Document.TaskOperationPurpose.Release_HardRevision;
            string sErr = string.Empty;
            // Closing Calculations is expected to set its linked document's DOC_STATUS to 1 and
            // the task's STATUS to 4, and to raise the summary "Design" to 50 percent:
            // Calculations at 100 and Drawings at 0, weighted alike.
            Assert.Equal(1, oTasks.CloseTask(oPlan.iCalculations, ref sErr));
            Assert.Equal(1, oPlan.Int("SELECT DOC_STATUS FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc));
            Assert.Equal(4, oPlan.Int("SELECT STATUS FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iCalculations));
            Assert.Equal(50, oPlan.Int("SELECT PERCENT_COMPLETED FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iParent));
        }

        [Fact]
        public void ADocumentTaskWithoutDocumentsDoesNotClose()
        {
            TaskPlan oPlan = new TaskPlan();
            // Drawings is marked as a document task but has no linked document.
            oPlan.oTools.Execute("UPDATE ALRARO_DETAILS SET IS_DOCUMENTTASK = 1 WHERE TASK_ID = @p0", oPlan.iDrawings);
            string sErr = string.Empty;
            // CloseTask refuses with -1 and the message below, and the task's STATUS stays at its
            // starting value 0.
            Assert.Equal(-1, oPlan.TaskTools().CloseTask(oPlan.iDrawings, ref sErr));
            Assert.Equal("Document task cannot be completed without document.", sErr);
            Assert.Equal(0, oPlan.Int("SELECT STATUS FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iDrawings));
        }

        [Fact]
        public void DocumentProgressMovesItsTaskAndTheSummaryAbove()
        {
            TaskPlan oPlan = new TaskPlan();
            int iDoc = oPlan.Document("W-" + oPlan.sId);
            oPlan.Link(oPlan.iDrawings, iDoc);
            string sErr = string.Empty;
            // Progress goes in through the document: 50 percent on the document sets Drawings'
            // WORK_PERCENT to 50 and the summary's to 25, since (50 + 0) / 2 with Calculations at
            // 0.
            Assert.Equal(1, oPlan.TaskTools().UpdateWorkCompletionStatus(iDoc, 50, ref sErr));
            Assert.Equal(50, oPlan.Int("SELECT WORK_PERCENT FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iDrawings));
            Assert.Equal(25, oPlan.Int("SELECT WORK_PERCENT FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iParent));
            // UpdateDocumentPercentage with 60 is expected to write 60 to the document and 30 to
            // the summary's PERCENT_COMPLETED, (60 + 0) / 2.
            Assert.Equal(1, oPlan.TaskTools().UpdateDocumentPercentage(Shared.NucleusEnumerators.Nucleus_Objects.Document, iDoc, 60, false, ref sErr));
            Assert.Equal(60, oPlan.Int("SELECT PERCENTAGE_COMPLETED_DOC FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc));
            Assert.Equal(30, oPlan.Int("SELECT PERCENT_COMPLETED FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oPlan.iParent));
            // UpdateActualCompletion over the whole plan is expected to return 1 after these
            // updates.
            Assert.Equal(1, oPlan.TaskTools().UpdateActualCompletion(oPlan.iAlraroId, ref sErr));
        }

        [Fact]
        public void ReferredDocumentsGetTasksOfTheirLevel()
        {
            TaskPlan oPlan = new TaskPlan();
            // Documents of this new genealogy are set to AUTO_TSK_LINK 1 with
            // AUTO_TSK_LINK_BASED_ON -1 and the plan's task genealogy as DEF_TSK_GENO, and that
            // task level is marked as a document level.
            int iDocGeno = oPlan.Int("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "Drawings " + oPlan.sId);
            oPlan.oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, AUTO_TSK_LINK, AUTO_TSK_LINK_BASED_ON, DEF_TSK_GENO) VALUES (@p0, 1, -1, @p1)", iDocGeno, oPlan.iGenoKey);
            oPlan.oTools.Execute("INSERT INTO DP_LEVEL_TASK (GENO_KEY, IS_DOCUMENT_TASK) VALUES (@p0, 1)", oPlan.iGenoKey);
            DataTable oDtDocs = new DataTable();
            oDtDocs.Columns.Add("IDOC_ID", typeof(int));
            // Two documents, "A-"+sId and "B-"+sId, are described "Layout " plus their number; the
            // check at the end expects each new task to be named after that description.
            foreach (string sNo in new[] { "A-" + oPlan.sId, "B-" + oPlan.sId })
                oDtDocs.Rows.Add(oPlan.Int("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, ORDER_ID, GENO_KEY) VALUES (@p0, @p1, @p2, @p3) RETURNING IDOC_ID",
                    sNo, "Layout " + sNo, oPlan.iOrderId, iDocGeno));
            int iShown = -1;
            // The handler counts the rows frmBulkTasksAdding holds in oDsDetails and closes the
            // form unchanged; the count is checked once the scope is over.
            using (new Dialogs<frmBulkTasksAdding>(f => { iShown = Field<DataSet>(f, "oDsDetails").Tables[0].Rows.Count; f.Close(); }))
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // Refer_Link_Doc is expected to raise no message and return 1.
                int iR = oPlan.TaskTools().Refer_Link_Doc(ref oDtDocs);
                Assert.Equal("", oBoxes.All);
                Assert.Equal(1, iR);
            }
            // One proposed task is expected per document handed in.
            Assert.Equal(2, iShown);
            // For each document, the task linked with OBJECT_TYPE 0 and LINK_TYPE 0 has a non-null
            // DOC_NO and is named "Layout " plus the document's number: document "A-1234abcd" gets
            // task "Layout A-1234abcd".
            foreach (DataRow oDoc in oDtDocs.Rows)
                Assert.Equal("Layout " + oPlan.Value("SELECT DOC_NO FROM DOC_INFO WHERE IDOC_ID = @p0", oDoc["IDOC_ID"]), oPlan.Value("SELECT D.TASK_NAME FROM ALRARO_OBJECTS O "
                    + "INNER JOIN ALRARO_DETAILS D ON D.TASK_ID = O.TASK_ID WHERE O.OBJECT_TYPE = 0 AND O.LINK_TYPE = 0 AND O.OBJECT_ID = @p0 AND D.DOC_NO IS NOT NULL", oDoc["IDOC_ID"]));
        }

        [Fact]
        public void PropertiesOfOneReferredTaskLeaveTheOtherTasksShown()
        {
            TaskPlan oPlan = new TaskPlan();
            // Same auto-link level as in the previous test, but without a DP_LEVEL_TASK row, and
            // the documents take their own number as description (@p0 is used twice).
            int iDocGeno = oPlan.Int("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "Sheets " + oPlan.sId);
            oPlan.oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, AUTO_TSK_LINK, AUTO_TSK_LINK_BASED_ON, DEF_TSK_GENO) VALUES (@p0, 1, -1, @p1)", iDocGeno, oPlan.iGenoKey);
            DataTable oDtDocs = new DataTable();
            oDtDocs.Columns.Add("IDOC_ID", typeof(int));
            foreach (string sNo in new[] { "A-" + oPlan.sId, "B-" + oPlan.sId })
                oDtDocs.Rows.Add(oPlan.Int("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, ORDER_ID, GENO_KEY) VALUES (@p0, @p0, @p1, @p2) RETURNING IDOC_ID", sNo, oPlan.iOrderId, iDocGeno));
            DataTable oDtShown = null;
            object oSet = null;
            using (new Dialogs<frmBulkTasksAdding>(f =>
            {
                // The table is kept for checks after the form closes; NameFirstTask renames the
                // first proposal through frmTaskProperties before the close.
                oDtShown = Field<DataSet>(f, "oDsDetails").Tables[0];
                oSet = NameFirstTask(f, "Sections " + oPlan.sId);
                f.Close();
            }))
                Assert.Equal(1, oPlan.TaskTools().Refer_Link_Doc(ref oDtDocs));
            // SetTaskProperty is expected to return 1; afterwards the table still has one
            // T_TASK_NAME column and two rows, one carrying the new name and neither left empty.
            Assert.Equal(1, oSet);
            Assert.Equal(1, oDtShown.Columns.Cast<DataColumn>().Count(c => c.ColumnName == "T_TASK_NAME"));
            string[] asNames = oDtShown.Rows.Cast<DataRow>().Select(r => r["T_TASK_NAME"].ToString()).ToArray();
            Assert.Equal(2, asNames.Length);
            Assert.Contains("Sections " + oPlan.sId, asNames);
            Assert.DoesNotContain("", asNames);
        }

        [Fact]
        public void AReferredDocumentIsLinkedToTheTaskWithTheSameListOfValues()
        {
            TaskPlan oPlan = new TaskPlan();
            string sField = "AREAS_" + oPlan.sId;
            // A new characteristic id one above the current maximum, a list-of-values field named
            // AREAS_ plus sId, linked to object type 0 and added as a citext column to
            // CUSTOM_DOC_CHAR_DETAILS.
            int iChar = oPlan.Int("SELECT COALESCE(MAX(CHAR_ID), 0) + 1 FROM CUSTOM_CHAR_MSTR");
            oPlan.oTools.Execute("INSERT INTO CUSTOM_CHAR_MSTR (CHAR_ID, CHAR_NAME, DATA_TYPE, TABLE_ID, LOV_TYPE) VALUES (@p0, @p1, 0, 1, 1)", iChar, sField);
            oPlan.oTools.Execute("INSERT INTO CUSTOM_OBJECT_TYPE_CHAR_LINK (CHAR_ID, OBJECT_TYPE, FIELD_NAME) VALUES (@p0, 0, @p1)", iChar, sField);
            oPlan.oTools.Execute("ALTER TABLE CUSTOM_DOC_CHAR_DETAILS ADD COLUMN " + sField + " citext");
            int iDocGeno = oPlan.Int("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "Areas " + oPlan.sId);
            // This level's AUTO_TSK_LINK_BASED_ON names the new characteristic, so linking is
            // driven by that field's values rather than by -1 as in the tests above.
            oPlan.oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, AUTO_TSK_LINK, AUTO_TSK_LINK_BASED_ON, DEF_TSK_GENO) VALUES (@p0, 1, @p1, @p2)", iDocGeno, iChar, oPlan.iGenoKey);
            int iDoc = oPlan.Int("INSERT INTO DOC_INFO (DOC_NO, ORDER_ID, GENO_KEY) VALUES (@p0, @p1, @p2) RETURNING IDOC_ID", "L-" + oPlan.sId, oPlan.iOrderId, iDocGeno);
            // The document's detail row holds the text "NORTH,SOUTH" for revision 0; the
            // per-object LOV rows below carry the same values.
            oPlan.oTools.Execute("INSERT INTO CUSTOM_DOC_CHAR_DETAILS (OBJECT_ID, OBJECT_REV_NO, " + sField + ") VALUES (@p0, 0, 'NORTH,SOUTH')", iDoc);
            // The LOV master gets the three values; the LOV_ID subquery below looks them up by
            // characteristic and value.
            foreach (string sValue in new[] { "NORTH", "SOUTH", "EAST" })
                oPlan.oTools.Execute("INSERT INTO CUSTOM_LOV_MSTR (CHAR_ID, LOV_VALUE) VALUES (@p0, @p1)", iChar, sValue);
            // The document and the drawings task have NORTH and SOUTH, the calculations task NORTH and EAST.
            foreach (object[] oValue in new[] { new object[] { iDoc, 0, "SOUTH" }, new object[] { iDoc, 0, "NORTH" }, new object[] { oPlan.iDrawings, 1, "SOUTH" },
                new object[] { oPlan.iDrawings, 1, "NORTH" }, new object[] { oPlan.iCalculations, 1, "NORTH" }, new object[] { oPlan.iCalculations, 1, "EAST" } })
                oPlan.oTools.Execute("INSERT INTO CUSTOM_OBJECT_CHAR_LOV_VALUES (OBJECT_ID, OBJECT_TYPE, CHAR_ID, LOV_ID) VALUES (@p0, @p1, @p2, "
                    + "(SELECT LOV_ID FROM CUSTOM_LOV_MSTR WHERE CHAR_ID = @p2 AND LOV_VALUE = @p3))", oValue[0], oValue[1], iChar, oValue[2]);
            // Only the one document is referred; the dialog is closed with no edits.
            DataTable oDtDocs = new DataTable();
            oDtDocs.Columns.Add("IDOC_ID", typeof(int));
            oDtDocs.Rows.Add(iDoc);
            using (new Dialogs<frmBulkTasksAdding>(f => f.Close()))
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Assert.Equal(1, oPlan.TaskTools().Refer_Link_Doc(ref oDtDocs));
                Assert.Equal("", oBoxes.All);
            }
            // The document ends up linked to Drawings, the task whose value set equals the
            // document's {NORTH, SOUTH}, and not to Calculations with {NORTH, EAST}.
            Assert.Equal(oPlan.iDrawings, oPlan.Int("SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_TYPE = 0 AND OBJECT_ID = @p0", iDoc));
        }

        [Fact]
        public void ATaskPastItsPlannedFinishIsScheduledFull()
        {
            TaskPlan oPlan = new TaskPlan();
            // Drawings' planned finish is set to a day ago and Calculations' to a day ahead.
            oPlan.oTools.Execute("UPDATE ALRARO_DETAILS SET PLAN_FINISH_DATE = GETDATE() - interval '1 day' WHERE TASK_ID = @p0", oPlan.iDrawings);
            oPlan.oTools.Execute("UPDATE ALRARO_DETAILS SET PLAN_FINISH_DATE = GETDATE() + interval '1 day' WHERE TASK_ID = @p0", oPlan.iCalculations);
            DataSet oDs = null;
            string sErr = string.Empty;
            // The schedule rows are expected to give 100 for the task past its planned finish, 0
            // for the one before it, and DBNull for the summary "Design".
            Assert.Equal(1, oPlan.TaskTools().CollectTaskScheduledetails(oPlan.iAlraroId, ref oDs, ref sErr));
            Assert.Equal(100, oPlan.oTools.ConvertToInt(oDs.Tables[0].Select("TASK_ID = " + oPlan.iDrawings)[0]["TASK_PERCENTAGE"]));
            Assert.Equal(0, oPlan.oTools.ConvertToInt(oDs.Tables[0].Select("TASK_ID = " + oPlan.iCalculations)[0]["TASK_PERCENTAGE"]));
            Assert.Equal(DBNull.Value, oDs.Tables[0].Select("TASK_ID = " + oPlan.iParent)[0]["TASK_PERCENTAGE"]);
        }

        [Fact]
        public void CorrespondenceIsLinkedToATaskAndTakenOff()
        {
            TaskPlan oPlan = new TaskPlan();
            ALRAROPublicTools oTasks = oPlan.TaskTools();
            // A correspondence id one above the current maximum, so no existing row shares it.
            int iCorrId = oPlan.Int("SELECT COALESCE(MAX(CORR_ID), 0) + 1 FROM DOC_CORRESPONDENCE_DET");
            string sErr = string.Empty;
            // Linking writes a DOC_CORRESPONDENCE_DET row with OBJECT_TYPE 1 and the task id, and
            // stores "Client" as GROUP_CAPTION.
            Assert.Equal(1, oTasks.LinkCorrespondenceToTask(oPlan.iDrawings, iCorrId, "Client", ref sErr));
            Assert.Equal("Client", oPlan.Value("SELECT GROUP_CAPTION FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0 AND OBJECT_TYPE = 1 AND OBJECT_ID = @p1", iCorrId, oPlan.iDrawings));
            // Removing the link with the same task, id and caption is expected to leave no row at
            // all for that correspondence id.
            Assert.Equal(1, oTasks.DeLinkCorrespondenceFromTask(oPlan.iDrawings, iCorrId, "Client", ref sErr));
            Assert.Equal(0, oPlan.Int("SELECT COUNT(*) FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0", iCorrId));
        }

        [Fact]
        public void AnotherTaskLinkingAnObjectOfOtherTypeWithTheSameIdDoesNotHoldTheDocument()
        {
            TaskPlan oPlan = new TaskPlan();
            int iDoc = oPlan.Document("LD" + oPlan.sId);
            // The document is linked to both Drawings and the summary task.
            oPlan.Link(oPlan.iDrawings, iDoc);
            oPlan.Link(oPlan.iParent, iDoc);
            // A task (object type 1) whose id happens to equal the document's.
            oPlan.oTools.Execute("INSERT INTO ALRARO_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (@p0, @p1, 1, 0)", oPlan.iCalculations, iDoc);
            oPlan.oTools.Execute("UPDATE ALRARO_DETAILS SET SYSTEM_ID = 1 WHERE ALRARO_ID = @p0", oPlan.iAlraroId);
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            // For Drawings, Get_LinkedDoc is expected to return exactly one row, the summary task.
            // The type-1 row of Calculations with the same OBJECT_ID is not counted as holding the
            // document.
            Assert.Equal(1, oPlan.TaskTools().Get_LinkedDoc(oPlan.iDrawings, 0, 0, ref oDs, ref sErr));
            Assert.Equal(oPlan.iParent, oPlan.oTools.ConvertToInt(Assert.Single(oDs.Tables[0].Rows.Cast<DataRow>())["TASK_ID"]));
        }

        [Fact]
        public void AnOpenPredecessorIsShownAndTheAnswerRemembered()
        {
            TaskPlan oPlan = new TaskPlan();
            // A login of its own, so the remembered answer is stored under a MESSAGE_SETTING row
            // that belongs to this test alone.
            oPlan.oTools.LoginName = "PLANNER_" + oPlan.sId;
            // Calculations gets Drawings as a related task (object type 1); Drawings is still
            // open.
            oPlan.oTools.Execute("INSERT INTO ALRARO_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (@p0, @p1, 1, 0)", oPlan.iCalculations, oPlan.iDrawings);
            DataSet oDs = new DataSet();
            // The objects to check: one row of OBJECT_TYPE 1 naming Calculations.
            oDs.Tables.Add().Columns.Add("OBJECT_TYPE", typeof(int));
            oDs.Tables[0].Columns.Add("OBJECT_ID", typeof(int));
            oDs.Tables[0].Rows.Add(1, oPlan.iCalculations);
            string sErr = string.Empty;
            string sWarned = null;
            using (Dialogs<frmMessageDetails> oDialogs = new Dialogs<frmMessageDetails>(f =>
            {
                // The handler takes the predecessor's name from the dialog's TaskRelations, ticks
                // chkDontShow and clicks OK.
                sWarned = f.TaskRelations.Rows[0]["PRE_TASK_NAME"].ToString();
                Dialogs.Find<CheckBox>(f, "chkDontShow").Checked = true;
                Dialogs.Click(f, "btnOK");
            }))
            {
                // The relation is validated twice, both returning 1, but the dialog is expected
                // only once: the second call takes the remembered answer.
                Assert.Equal(1, oPlan.TaskTools().ValidateTaskRelation(oDs, Shared.NucleusEnumerators.Task.Start_Complete.Start, ref sErr));
                Assert.Equal(1, oPlan.TaskTools().ValidateTaskRelation(oDs, Shared.NucleusEnumerators.Task.Start_Complete.Start, ref sErr));
                Assert.Equal(1, oDialogs.Count);
            }
            Assert.Equal("Drawings " + oPlan.sId, sWarned);
            // Ticking chkDontShow is expected to store TASK_RELATIONSHIP_WARNING 1 for the login.
            Assert.Equal(1, oPlan.Int("SELECT TASK_RELATIONSHIP_WARNING FROM MESSAGE_SETTING WHERE LOGIN_NAME = @p0", oPlan.oTools.LoginName));
        }

        [Fact]
        public void ALockedPlanTellsTheNextEditorWhoHasIt()
        {
            TaskPlan oPlan = new TaskPlan();
            bool bEdit = false;
            string sErr = string.Empty;
            // The frmMappMessage that the lock request raises is answered Yes; the lock is
            // expected to succeed, allow editing and record ADMIN.
            using (new Dialogs<frmMappMessage>(f => Dialogs.Click(f, "btnYes")))
                Assert.Equal(1, oPlan.TaskTools().EditorLockAlraro(oPlan.iAlraroId, true, 0, ref bEdit, ref sErr));
            Assert.True(bEdit);
            Assert.Equal("ADMIN", oPlan.Value("SELECT LOCKED_BY FROM ALRARO_HEADER WHERE ALRARO_ID = @p0", oPlan.iAlraroId));

            // A second Tools with another login stands for the next editor.
            Tools oOther = new Tools();
            oOther.LoginName = "PLANNER_" + oPlan.sId;
            ALRAROPublicTools oTheirs = new ALRAROPublicTools(ref oOther);
            bEdit = false;
            // That editor's lock attempt returns -1 with the message below, and
            // CollectEditedUserDetails shows ADMIN as LOCKED_BY in its second table.
            Assert.Equal(-1, oTheirs.EditorLockAlraro(oPlan.iAlraroId, true, 0, ref bEdit, ref sErr));
            Assert.Equal("ALRARO locked. Cannot edit ALRARO", sErr);
            DataSet oDs = new DataSet();
            Assert.Equal(1, oTheirs.CollectEditedUserDetails(ref oDs, oPlan.iAlraroId, ref sErr));
            Assert.Equal("ADMIN", oDs.Tables[1].Rows[0]["LOCKED_BY"]);
        }

        [Fact]
        public void APlanIsLockedAfterTheUserRememberedAnotherAnswer()
        {
            TaskPlan oPlan = new TaskPlan();
            oPlan.oTools.LoginName = "PLANNER_" + oPlan.sId;
            // The login already has a stored MSG_REPAIR_DOC answer of 1 in MESSAGE_SETTING.
            oPlan.oTools.Execute("INSERT INTO MESSAGE_SETTING (LOGIN_NAME, MSG_REPAIR_DOC) VALUES (@p0, 1)", oPlan.oTools.LoginName);
            bool bEdit = false;
            string sErr = string.Empty;
            using (Dialogs<frmMappMessage> oDialogs = new Dialogs<frmMappMessage>(f => Dialogs.Click(f, "btnYes")))
            {
                // frmMappMessage is still expected to appear once, and the lock is taken under the
                // planner's login.
                Assert.Equal(1, oPlan.TaskTools().EditorLockAlraro(oPlan.iAlraroId, true, 0, ref bEdit, ref sErr));
                Assert.Equal(1, oDialogs.Count);
            }
            Assert.True(bEdit);
            Assert.Equal(oPlan.oTools.LoginName, oPlan.Value("SELECT LOCKED_BY FROM ALRARO_HEADER WHERE ALRARO_ID = @p0", oPlan.iAlraroId));
        }

        [Fact]
        public void AnOriginCodeATaskUsesIsNotDeleted()
        {
            TaskPlan oPlan = new TaskPlan();
            // Drawings uses "CU"+sId both as its origin name code (with DOC_ORGIN_CODE 0) and as
            // its approval-required code.
            oPlan.oTools.Execute("UPDATE ALRARO_DETAILS SET DOC_ORGIN_CODE = 0, ORGIN_NAME_CODE = @p1, APR_REQ_CODE = @p1 WHERE TASK_ID = @p0", oPlan.iDrawings, "CU" + oPlan.sId);
            ALRAROPublicTools oTasks = oPlan.TaskTools();
            // Can_DeleteOrginName with "C" returns 0 for the code in use and 1 for "NO"+sId, which
            // no task uses; Can_DeleteAppReqCode likewise returns 0 for the code in use.
            Assert.Equal(0, oTasks.Can_DeleteOrginName("C", "CU" + oPlan.sId));
            Assert.Equal(1, oTasks.Can_DeleteOrginName("C", "NO" + oPlan.sId));
            Assert.Equal(0, oTasks.Can_DeleteAppReqCode("CU" + oPlan.sId));
        }

        [Fact]
        public void DoubleClickShowsTheTaskAndItsOneDocument()
        {
            TaskPlan oPlan = new TaskPlan();
            int iDoc = oPlan.Document("V-" + oPlan.sId), iShown = -1, iOperation = -1;
            oPlan.Link(oPlan.iDrawings, iDoc);
            ALRAROPublicTools oTasks = oPlan.TaskTools();
            string sMsg = string.Empty;
            // With nothing stored for the login, the double-click operation is expected to be
            // VIEW_TASK.
            oTasks.DoubleClickCachedOperation(ref iOperation, ref sMsg);
            Assert.Equal((int)Shared.NucleusEnumerators.Utilities.TaskDoubleClickSettings.VIEW_TASK, iOperation);
            // ViewDocuments hands back through iShown the one document linked to Drawings.
            oTasks.ViewDocuments(0, oPlan.iDrawings, ref iShown);
            Assert.Equal(iDoc, iShown);
            // iShown is reset to -1, so the next check shows it was left untouched.
            iShown = -1;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // Calculations has no linked document: the message M_4066 is expected and iShown
                // stays -1.
                oTasks.ViewDocuments(0, oPlan.iCalculations, ref iShown);
                Assert.Equal(new[] { "M_4066" }, oBoxes.Texts);
            }
            Assert.Equal(-1, iShown);
        }

        /// <summary>The proposals a caller hands frmBulkTasksAdding: per document a new task (its id reserved) under the plan.</summary>
        /// <summary>Task properties of the grid's first row: the name typed in frmTaskProperties, then OK; what SetTaskProperty returns.</summary>
        private static object NameFirstTask(frmBulkTasksAdding oForm, string sName)
        {
            // The first grid row is selected before SetTaskProperty is called; the returned value
            // is what the callers assert.
            Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvMulTask").SelectRow(0);
            using (new Dialogs<frmTaskProperties>(f =>
            {
                DataGridView g = Dialogs.Find<DataGridView>(f, "grdTasks");
                // The cell has to become current and enter edit mode with BeginEdit before
                // EditingControl exists to type into; the typed text reaches T_TASK_NAME when OK
                // ends the edit.
                g.CurrentCell = g.Rows[0].Cells["T_TASK_NAME"];
                g.BeginEdit(true);
                g.EditingControl.Text = sName;
                Dialogs.Click(f, "btnOK");
            }))
                return Call(oForm, "SetTaskProperty");
        }

        private static DataSet Proposals(TaskPlan oPlan, params string[] asTaskNames)
        {
            DataTable oDt = new DataTable();
            // Mirrors the columns frmBulkTasksAdding reads: first the integer columns, then the
            // text columns. Columns not set below stay DBNull.
            foreach (string s in new[] { "TASK_ID", "IDOC_ID", "AUTO_TSK_LINK", "GENO_CORRES", "DOC_WF_TEAM_ID", "LINK_TYPE", "T_GENO_KEY", "T_DOC_GENO_KEY",
                "T_ALRARO_ID", "T_TASK_STATUS", "T_DOC_ORGIN_CODE", "T_WF_TEAM_ID", "ORDER_ID" })
                oDt.Columns.Add(s, typeof(int));
            foreach (string s in new[] { "DOC_NO", "DOC_DESCRIPTION", "T_TASK_NAME", "T_TASK_CODE", "T_APR_REQ_CODE", "T_ORGIN_NAME_CODE", "T_DOC_NO",
                "T_SHEET_NO", "T_CLIENT_DOC_NO", "T_VENDOR_DOC_NO", "T_REMARKS", "Comments" })
                oDt.Columns.Add(s, typeof(string));
            int iTaskId = 0;
            string sErr = string.Empty;
            // Reserves as many consecutive task ids as there are names and returns the first in
            // iTaskId; the rows take iTaskId + i, so with two names and a first id of 500 they get
            // 500 and 501.
            Assert.Equal(1, oPlan.TaskTools().Get_NextALRAROObject_ID(ref iTaskId, asTaskNames.Length, ref sErr));
            for (int i = 0; i < asTaskNames.Length; i++)
            {
                string sDocNo = "Q" + i + "-" + oPlan.sId;
                DataRow oRow = oDt.NewRow();
                oRow["TASK_ID"] = iTaskId + i;
                // Each proposal has its own new document, "Q0-"+sId, "Q1-"+sId and so on, whose
                // number is also used as the task's T_DOC_NO.
                oRow["IDOC_ID"] = oPlan.Document(sDocNo);
                oRow["DOC_NO"] = oRow["T_DOC_NO"] = sDocNo;
                oRow["DOC_DESCRIPTION"] = "Drawing " + sDocNo;
                // AUTO_TSK_LINK 1 with LINK_TYPE 0, under the plan's genealogy, header and order.
                oRow["AUTO_TSK_LINK"] = 1;
                oRow["LINK_TYPE"] = 0;
                oRow["T_TASK_NAME"] = asTaskNames[i];
                oRow["T_GENO_KEY"] = oPlan.iGenoKey;
                oRow["T_ALRARO_ID"] = oPlan.iAlraroId;
                oRow["ORDER_ID"] = oPlan.iOrderId;
                oDt.Rows.Add(oRow);
            }
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            return oDs;
        }

        private static frmBulkTasksAdding AddAll(TaskPlan oPlan, DataSet oDs)
        {
            Tools oTools = oPlan.oTools;
            // The form gets the caller's dataset; tests read results from oDs afterwards, and the
            // theory below expects an edit made in the form to show up in it.
            frmBulkTasksAdding oForm = new frmBulkTasksAdding(ref oTools, oDs);
            oForm.Show();
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvMulTask");
            // Every row is selected, because the add handler works on the selected rows.
            for (int i = 0; i < oView.RowCount; i++) oView.SelectRow(i);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                // tbnAddtoWrench_Click adds the selected proposals, and no message box is
                // expected.
                Call(oForm, "tbnAddtoWrench_Click", oForm, EventArgs.Empty);
                Assert.Equal("", oBoxes.All);
            }
            return oForm;
        }

        [Fact]
        public void ProposedTasksAreAddedWithTheirDocumentsLinked()
        {
            TaskPlan oPlan = new TaskPlan();
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId, "Sections " + oPlan.sId);
            DataRow oMailed = oDs.Tables[0].Rows[1];
            // Row 1 is marked with GENO_CORRES 1 and its document gets a DOC_CORRESPONDENCE row
            // with MAIL_ID 7.
            oMailed["GENO_CORRES"] = 1;
            oPlan.Int("INSERT INTO DOC_CORRESPONDENCE (IDOC_ID, MAIL_ID) VALUES (@p0, 7) RETURNING CORR_ID", oMailed["IDOC_ID"]);
            frmBulkTasksAdding oForm = AddAll(oPlan, oDs);
            // After adding, that mail is expected to be linked to the new task: a
            // DOC_CORRESPONDENCE_DET row of OBJECT_TYPE 1 with MAIL_ID 7.
            Assert.Equal(7, oPlan.Int("SELECT MAIL_ID FROM DOC_CORRESPONDENCE_DET WHERE OBJECT_TYPE = 1 AND OBJECT_ID = @p0", oMailed["TASK_ID"]));
            // For each proposal: the task exists in the plan under the given name, the document is
            // linked to it with LINK_TYPE 0, the task carries the document's number, and the row's
            // Comments hold the success text.
            foreach (DataRow oRow in oDs.Tables[0].Rows)
            {
                Assert.Equal(oRow["T_TASK_NAME"], oPlan.Value("SELECT TASK_NAME FROM ALRARO_DETAILS WHERE TASK_ID = @p0 AND ALRARO_ID = @p1", oRow["TASK_ID"], oPlan.iAlraroId));
                Assert.Equal(oRow["TASK_ID"], oPlan.Value("SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_TYPE = 0 AND LINK_TYPE = 0 AND OBJECT_ID = @p0", oRow["IDOC_ID"]));
                Assert.Equal(oRow["DOC_NO"], oPlan.Value("SELECT DOC_NO FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oRow["TASK_ID"]));
                Assert.Equal("Document successfully linked to the '" + oRow["T_TASK_NAME"] + "'.", oRow["Comments"]);
            }
            oForm.Dispose();
        }

        [Fact]
        public void AProposalWithoutATaskNameIsNotAdded()
        {
            TaskPlan oPlan = new TaskPlan();
            // The first name is a single space, which the form treats as no name.
            DataSet oDs = Proposals(oPlan, " ", "Sections " + oPlan.sId);
            frmBulkTasksAdding oForm = AddAll(oPlan, oDs);
            DataRow oEmpty = oDs.Tables[0].Rows[0];
            // That row is expected to get "Enter the task name." plus CRLF as its comment, with no
            // task written under its reserved id and no link for its document, while the second
            // row is added.
            Assert.Equal("Enter the task name.\r\n", oEmpty["Comments"]);
            Assert.Null(oPlan.Value("SELECT TASK_ID FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oEmpty["TASK_ID"]));
            Assert.Null(oPlan.Value("SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 0", oEmpty["IDOC_ID"]));
            Assert.NotNull(oPlan.Value("SELECT TASK_ID FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oDs.Tables[0].Rows[1]["TASK_ID"]));
            oForm.Dispose();
        }

        [Theory]
        [InlineData(false)]  // the task rows of Refer_Link_Doc, as the Host shows them
        [InlineData(true)]   // proposals for documents, with their IDOC_ID, as a caller hands them
        public void TaskPropertiesTypedInTheDialogComeBackToTheGrid(bool bDocuments)
        {
            TaskPlan oPlan = new TaskPlan();
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId);
            // With false, IDOC_ID is removed, so the rows look like task rows without documents;
            // with true they keep their document ids.
            if (!bDocuments) oDs.Tables[0].Columns.Remove("IDOC_ID");
            Tools oTools = oPlan.oTools;
            frmBulkTasksAdding oForm = new frmBulkTasksAdding(ref oTools, oDs);
            oForm.Show();
            // Either way, the name typed in frmTaskProperties is expected in the caller's dataset.
            Assert.Equal(1, NameFirstTask(oForm, "Sections " + oPlan.sId));
            Assert.Equal("Sections " + oPlan.sId, oDs.Tables[0].Rows[0]["T_TASK_NAME"]);
            oForm.Dispose();
        }

        [Fact]
        public void AVendorPickedAsOriginGivesItsCodeAndName()
        {
            TaskPlan oPlan = new TaskPlan();
            // A vendor with code "V"+sId and name "Valves "+sId.
            oPlan.oTools.Execute("INSERT INTO VENDOR_HDR_MST (VENDOR_CODE, VENDOR_NAME) VALUES (@p0, @p1)", "V" + oPlan.sId, "Valves " + oPlan.sId);
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId);
            // Origin columns the form fills: the picked name goes to T_ORGIN_NAME, the code to
            // T_ORGIN_NAME_CODE.
            oDs.Tables[0].Columns.Add("T_ORIGIN_DESC");
            oDs.Tables[0].Columns.Add("T_ORGIN_NAME");
            DataRow oRow = oDs.Tables[0].Rows[0];
            // Origin type 1, labelled "Vendor", makes the picker list vendors.
            oRow["T_DOC_ORGIN_CODE"] = 1;
            oRow["T_ORIGIN_DESC"] = "Vendor";
            Tools oTools = oPlan.oTools;
            frmBulkTasksAdding oForm = new frmBulkTasksAdding(ref oTools, oDs);
            oForm.Show();
            Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvMulTask").SelectRow(0);
            // The picker is filtered on the vendor's code and its first row is taken.
            using (new Dialogs<Form>(f => { Dialogs.Find<TextBox>(f, "txtFilter").Text = "V" + oPlan.sId; Dialogs.PickFirstRow(f); Dialogs.Click(f, "btnOK"); }))
                Call(oForm, "SelectOrginName");
            Assert.Equal("V" + oPlan.sId, oRow["T_ORGIN_NAME_CODE"]);
            Assert.Equal("Valves " + oPlan.sId, oRow["T_ORGIN_NAME"]);
            oForm.Dispose();
        }

        [Fact]
        public void UpdatingATaskSavesItsOriginCode()
        {
            TaskPlan oPlan = new TaskPlan();
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId);
            // T_ORGIN_NAME is added so that the row can hold the name set below.
            oDs.Tables[0].Columns.Add("T_ORGIN_NAME");
            frmBulkTasksAdding oForm = AddAll(oPlan, oDs);
            DataRow oRow = oDs.Tables[0].Rows[0];
            // The row is changed after the tasks are added; UpdateTsk is expected to save the code
            // to ALRARO_DETAILS without any message.
            oRow["T_DOC_ORGIN_CODE"] = 1;
            oRow["T_ORGIN_NAME_CODE"] = "V" + oPlan.sId;
            oRow["T_ORGIN_NAME"] = "Valves " + oPlan.sId;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "UpdateTsk");
                Assert.Equal("", oBoxes.All);
            }
            Assert.Equal("V" + oPlan.sId, oPlan.Value("SELECT ORGIN_NAME_CODE FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oRow["TASK_ID"]));
            oForm.Dispose();
        }

        [Fact]
        public void RefreshShowsTheNameOfAnOtherUnitOrigin()
        {
            TaskPlan oPlan = new TaskPlan();
            oPlan.oTools.Execute("INSERT INTO OTHUNIT_HDR_MSTR (OTHER_UNIT_CODE, OTHER_UNIT_NAME) VALUES (@p0, @p1)", "U" + oPlan.sId, "Utilities " + oPlan.sId);
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId);
            frmBulkTasksAdding oForm = AddAll(oPlan, oDs);
            // The origin is changed straight in the database to type 2 with the other unit's code,
            // outside the form.
            oPlan.oTools.Execute("UPDATE ALRARO_DETAILS SET DOC_ORGIN_CODE = 2, ORGIN_NAME_CODE = @p0 WHERE TASK_ID = @p1", "U" + oPlan.sId, oDs.Tables[0].Rows[0]["TASK_ID"]);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oForm, "tsbRefresh_Click", oForm, EventArgs.Empty);
                Assert.Equal("", oBoxes.All);
            }
            // After refresh the form's own dataset is expected to show the other unit's name,
            // which comes from OTHUNIT_HDR_MSTR.
            Assert.Equal("Utilities " + oPlan.sId, Field<DataSet>(oForm, "oDsDetails").Tables[0].Rows[0]["T_ORGIN_NAME"]);
            oForm.Dispose();
        }

        [Fact]
        public void TheScheduleButtonSchedulesTheAddedTasks()
        {
            TaskPlan oPlan = new TaskPlan();
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId);
            frmBulkTasksAdding oForm = AddAll(oPlan, oDs);
            int iTaskId = (int)oDs.Tables[0].Rows[0]["TASK_ID"];
            // The split button itself is clicked; frmMessageBox is answered No and message boxes
            // are set up with DialogResult.No.
            System.Windows.Forms.ToolStripSplitButton oButton = Field<System.Windows.Forms.ToolStripSplitButton>(oForm, "cmnuScheduleOpt");
            using (new Dialogs<frmMessageBox>(f => Dialogs.Click(f, "btnNo")))
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.No))
            {
                oButton.PerformButtonClick();
                // The one expected message is M_8066; the task then has STATUS 1 and a forecast
                // finish date.
                Assert.Equal(new[] { "M_8066" }, oBoxes.Texts);
            }
            Assert.Equal(1, oPlan.Int("SELECT STATUS FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId));
            Assert.NotNull(oPlan.Value("SELECT FORECAST_FINISH_DATE FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId));
            oForm.Dispose();
        }

        /// <summary>The added task of a new team (stage Check, ADMIN its resource) scheduled and started, "assign resources now?" answered as given.</summary>
        private static frmBulkTasksAdding ScheduleAndStart(TaskPlan oPlan, string sAssignNow, out int iTaskId, out int iTeam)
        {
            // A new team with one stage, "Check" (stage 1), whose only resource is ADMIN.
            int iNewTeam = iTeam = oPlan.Int("INSERT INTO WF_TEAM_MST (WF_TEAM_NAME) VALUES (@p0) RETURNING WF_TEAM_ID", "Checkers " + oPlan.sId);
            oPlan.oTools.Execute("INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME) VALUES (@p0, 1, 'Check')", iTeam);
            oPlan.oTools.Execute("INSERT INTO WF_TEAM_RES_DET (WF_TEAM_ID, STAGE_ID, LOGIN_NAME, GROUP_CODE) VALUES (@p0, 1, 'ADMIN', 0)", iTeam);
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId);
            // HAS_WF and T_WF_TEAM_NAME are added for the team picker to fill.
            oDs.Tables[0].Columns.Add("HAS_WF", typeof(int));
            oDs.Tables[0].Columns.Add("T_WF_TEAM_NAME", typeof(string));
            frmBulkTasksAdding oForm = AddAll(oPlan, oDs);
            iTaskId = (int)oDs.Tables[0].Rows[0]["TASK_ID"];
            // The team: picked in the grid (the main window's team picker), saved when the schedule asks to save edits.
            using (new Dialogs<Form>(f => { Dialogs.Find<TextBox>(f, "txtFilter").Text = "Checkers " + oPlan.sId; Dialogs.PickFirstRow(f); Dialogs.Click(f, "btnOK"); }))
                Call(oForm, "SelectWorkFlowTeam");
            // Compared as strings, so the check doesn't depend on the type of the value the picker
            // writes into T_WF_TEAM_ID.
            Assert.Equal(iNewTeam.ToString(), oDs.Tables[0].Rows[0]["T_WF_TEAM_ID"].ToString());
            // sAssignNow is the button clicked in frmMessageBox; message boxes are set up with
            // DialogResult.Yes, and M_8066 is the only text expected.
            using (new Dialogs<frmMessageBox>(f => Dialogs.Click(f, sAssignNow)))
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Call(oForm, "cmnuSchAndStartWF_Click", oForm, EventArgs.Empty);
                Assert.Equal(new[] { "M_8066" }, oBoxes.Texts);
            }
            // Either answer is expected to leave the task at STATUS 2, with a workflow run for
            // object type 'TSK' on this team and ADMIN listed as the resource of stage 1.
            Assert.Equal(2, oPlan.Int("SELECT STATUS FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId));
            Assert.Equal("ADMIN", oPlan.Value("SELECT L.LOGIN_NAME FROM WF_RUN R INNER JOIN WF_RUN_STAGE_RES_LIST L ON L.RUN_ID = R.RUN_ID "
                + "WHERE R.OBJECT_TYPE = 'TSK' AND R.OBJECT_ID = @p0 AND R.WF_TEAM_ID = @p1 AND L.STAGE_ID = 1", iTaskId, iNewTeam));
            return oForm;
        }

        [Fact]
        public void ATaskGivenATeamIsScheduledAndSentToItsWorkflow()
        {
            TaskPlan oPlan = new TaskPlan();
            int iTaskId, iTeam;
            // Answering Yes is expected to give the comment "Task is sent successfully."
            frmBulkTasksAdding oForm = ScheduleAndStart(oPlan, "btnYes", out iTaskId, out iTeam);
            Assert.Equal("Task is sent successfully.", Field<DataSet>(oForm, "oDsDetails").Tables[0].Rows[0]["Comments"]);
            oForm.Dispose();
        }

        [Fact]
        public void NotAssigningResourcesNowGivesTheWorkflowItsTeamsResources()
        {
            TaskPlan oPlan = new TaskPlan();
            int iTaskId, iTeam;
            // Answering No is expected to give "Task is scheduled and sent successfully.", and
            // ADMIN still comes from the team's resources.
            frmBulkTasksAdding oForm = ScheduleAndStart(oPlan, "btnNo", out iTaskId, out iTeam);
            Assert.Equal("Task is scheduled and sent successfully.", Field<DataSet>(oForm, "oDsDetails").Tables[0].Rows[0]["Comments"]);
            oForm.Dispose();
        }

        [Fact]
        public void ARememberedAnswerToAssignResourcesNowIsTaken()
        {
            TaskPlan oPlan = new TaskPlan();
            oPlan.oTools.LoginName = "PLANNER_" + oPlan.sId;
            // A stored answer of 1 for this login is set before scheduling.
            oPlan.TaskTools().SetCachedOperationForTaskScheduleStartCombined(1);
            int iTaskId, iTeam;
            // Although the dialog handler would click No, the comment is expected to match the Yes
            // case.
            frmBulkTasksAdding oForm = ScheduleAndStart(oPlan, "btnNo", out iTaskId, out iTeam);
            Assert.Equal("Task is sent successfully.", Field<DataSet>(oForm, "oDsDetails").Tables[0].Rows[0]["Comments"]);
            oForm.Dispose();
        }

        [Fact]
        public void StartingTasksOfTwoOrdersTogetherIsRefused()
        {
            TaskPlan oPlan = new TaskPlan();
            DataSet oDs = Proposals(oPlan, "Layout " + oPlan.sId, "Sections " + oPlan.sId);
            frmBulkTasksAdding oForm = AddAll(oPlan, oDs);
            // Both added tasks are given T_TASK_STATUS 1, and row 1 is moved to the order of a
            // second, separate plan.
            foreach (DataRow oRow in oDs.Tables[0].Rows) oRow["T_TASK_STATUS"] = 1;
            oDs.Tables[0].Rows[1]["ORDER_ID"] = new TaskPlan().iOrderId;
            DevExpress.XtraGrid.Views.Grid.GridView oView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(oForm, "gvMulTask");
            oView.SelectRow(0);
            oView.SelectRow(1);
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.No))
            {
                // Starting both selected tasks is expected to show M_8066 and then M_8061, with
                // message boxes set up with DialogResult.No.
                Call(oForm, "cmnuStartWF_Click", oForm, EventArgs.Empty);
                Assert.Equal(new[] { "M_8066", "M_8061" }, oBoxes.Texts);
            }
            oForm.Dispose();
        }
    }
}

/*
 * Exercises the mail features of MailTools and DocumentTools against a live database, with a local
 * SMTP receiver standing in for the mail server. Each test seeds the rows it needs through raw SQL
 * on oTools, runs one mail operation, and then checks two things: the raw mails that oSmtp
 * received, and the queue tables MAIL_BOX, MAIL_BOX_RECIPIENTS and MAIL_BOX_ATTACHMENTS. The same
 * Tools object is handed by ref to every tool and is also placed in the static gateway. Numbers
 * from Uid() are mixed into every login, document number and key, so rows left by earlier runs
 * never match a test's queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>MailTools and the document notification mails of DocumentTools, after login with ref Tools; mail goes to the SMTP receiver.</summary>
    public class MailTests : IDisposable
    {
        /// <summary>
        /// Not readonly because each tool constructor takes it by ref. Tests also change its
        /// LoginName in place to alter who the sender is.
        /// </summary>
        private Tools oTools;
        /// <summary>
        /// The receiver of the sent mails; tests read them back as raw text through Received(n).
        /// </summary>
        private readonly Smtp oSmtp;
        /// <summary>
        /// Shared error slot for every ref sErr call. Tests pass it as the assertion message, so a
        /// failure shows what the tool reported.
        /// </summary>
        private string sErr = string.Empty;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with a fresh Tools
        /// logged in as ADMIN and a fresh receiver.
        /// </summary>
        public MailTests()
        {
            // ADMIN is the sender that most operations below run as; several assertions expect
            // "ADMIN" in the mail body.
            oTools = new Tools { LoginName = "ADMIN", UserName = "Administrator" };
            // The gateway reads this static field, so it must point at the current test's Tools
            // before any tool is created; otherwise it would still hold the previous test's
            // instance.
            WBizLogics.CAccessGateway.moTools = oTools;
            // Built after the gateway is set, since it is given the same Tools.
            oSmtp = new Smtp(oTools);
        }

        /// <summary>
        /// Called by xUnit after each test, so the receiver does not outlive the test that opened
        /// it.
        /// </summary>
        public void Dispose()
        {
            oSmtp.Dispose();
        }

        /// <summary>
        /// Returns the first cell of the first row. A query with no rows makes Rows[0] throw, which
        /// fails the test rather than yielding a default.
        /// </summary>
        private object Val(string sSql, params object[] oa) { return oTools.Query(sSql, oa).Rows[0][0]; }
        /// <summary>
        /// Used for RETURNING keys and COUNT(*) results; Convert.ToInt32 throws on DBNull, so a
        /// NULL key also fails the test.
        /// </summary>
        private int Id(string sSql, params object[] oa) { return Convert.ToInt32(Val(sSql, oa)); }

        /// <summary>A user with the given e-mail address (none where null).</summary>
        private string NewUser(string sMail)
        {
            // The Uid suffix keeps each login unique across tests and runs.
            string sLogin = "M12U" + Uid();
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME, PASSWORD, EXT_MAIL_ID, DEFAULT_SERVER_ID) VALUES (@p0, @p0, 'x', @p1, 1)",
                sLogin, sMail == null ? (object)DBNull.Value : sMail.Replace("@", sLogin.ToLower() + "@"));
            // The login is what callers pass to the tools; the address is read back later through
            // MailOf.
            return sLogin;
        }

        /// <summary>
        /// Reads the stored address back so that assertions match exactly what NewUser wrote.
        /// </summary>
        private string MailOf(string sLogin) { return Val("SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLogin).ToString(); }

        /// <summary>
        /// Seeds an order, a plan and a task with two users. The first user is linked through
        /// ALRARO_TASK_USERS and the second only through a resource duration row. Both must appear
        /// as recipients, with every placeholder of the MAIL_EVENT 0 template filled.
        /// </summary>
        [Fact]
        public void TaskScheduledMailFillsTheTemplateForTheTaskUsers()
        {
            int iUid = Uid();
            int iOrder = Id("INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, 'Refinery') RETURNING ORDER_ID", "P-" + iUid);
            int iPlan = Id("INSERT INTO ALRARO_HEADER (ORDER_ID) VALUES (@p0) RETURNING ALRARO_ID", iOrder);
            int iTask = Id("INSERT INTO ALRARO_DETAILS (ALRARO_ID, TASK_NAME) VALUES (@p0, @p1) RETURNING TASK_ID", iPlan, "Pump layout " + iUid);
            string sUser1 = NewUser("@example.com"), sUser2 = NewUser("@example.org");
            oTools.Execute("INSERT INTO ALRARO_TASK_USERS (TASK_ID, LOGIN_NAME) VALUES (@p0, @p1)", iTask, sUser1);
            oTools.Execute("INSERT INTO ALRARO_TASK_RESOURCE_DUR (TASK_ID, LOGIN_NAME, DURATION) VALUES (@p0, @p1, 8)", iTask, sUser2);
            oTools.Execute("INSERT INTO ALRARO_NOTIFICATION_CONTENTS (ALRARO_ID, MAIL_EVENT, MAIL_SUBJECT, MAIL_MESSAGE) VALUES (@p0, 0, @p1, @p2)",
                iPlan, "Task <<Task Name>> is scheduled", "Please start <<Task Name>> of project <<Project ID>>.");

            // Argument 1 is passed as the first parameter; on failure the test shows sErr.
            Assert.True(new MailTools(ref oTools).SendMailOnTaskScheduling(1, iTask, iPlan, iOrder, "ADMIN", ref sErr), sErr);

            // Exactly one mail must arrive, addressed to both users together.
            string sMail = Assert.Single(oSmtp.Received(1));
            Assert.Contains(MailOf(sUser1), sMail);
            Assert.Contains(MailOf(sUser2), sMail);
            Assert.Contains("Subject: Task Pump layout " + iUid + " is scheduled", sMail);
            Assert.Contains("Please start Pump layout " + iUid + " of project P-" + iUid + ".", sMail);
            // The queued MAIL_BOX row of the task (OBJECT_TYPE '1') must end with EXT_STATUS 1
            // once the SMTP send went out.
            Assert.Equal(1, Id("SELECT EXT_STATUS FROM MAIL_BOX WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = '1'", iTask));
        }

        /// <summary>
        /// Three tasks are notified to one user, with STATUS 1, 4 and 0. The plan template has
        /// event 0 (scheduled) and event 1 (complete).
        /// </summary>
        [Fact]
        public void PlanNotificationsGoOnceToTheUserNotifiedOfATaskAsTheTaskIsScheduledAndCompleted()
        {
            int iUid = Uid();
            int iOrder = Id("INSERT INTO ORDER_MASTER (ORDER_NO) VALUES (@p0) RETURNING ORDER_ID", "P-" + iUid);
            int iPlan = Id("INSERT INTO ALRARO_HEADER (ORDER_ID) VALUES (@p0) RETURNING ALRARO_ID", iOrder);
            string sUser = NewUser("@example.com");
            // Each entry pairs a task-name prefix with a STATUS. The Uid is appended to the name,
            // so "Civil " with uid 57 gives the task name "Civil 57".
            foreach (object[] oTask in new[] { new object[] { "Piping ", 1 }, new object[] { "Civil ", 4 }, new object[] { "Survey ", 0 } })
                oTools.Execute("INSERT INTO ALRARO_NOTIFICATION (TASK_ID, LOGIN_NAME) VALUES (@p0, @p1)", Id("INSERT INTO ALRARO_DETAILS (ALRARO_ID, TASK_NAME, STATUS) "
                    + "VALUES (@p0, @p1, @p2) RETURNING TASK_ID", iPlan, oTask[0] + "" + iUid, oTask[1]), sUser);
            oTools.Execute("INSERT INTO ALRARO_NOTIFICATION_CONTENTS (ALRARO_ID, MAIL_EVENT, MAIL_SUBJECT, MAIL_MESSAGE) VALUES (@p0, 0, '<<Task Name>> is scheduled', 'Start.'), "
                + "(@p0, 1, '<<Task Name>> is complete', 'Check.')", iPlan);
            List<string> lsErrors = new List<string>();
            MailTools oMailTools = new MailTools(ref oTools);

            // The ACO run is expected to mail only the task with status 4, using the "complete"
            // template.
            Assert.True(oMailTools.GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.ACONotification, sUser, lsErrors), string.Join(";", lsErrors));
            Assert.Contains("Subject: Civil " + iUid + " is complete", Assert.Single(oSmtp.Received(1)));
            // The ALRARO run then mails only the status-1 task with the "scheduled" template;
            // Received(2)[1] is the second mail the receiver holds.
            Assert.True(oMailTools.GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.ALRARONotification, sUser, lsErrors));
            Assert.Contains("Subject: Piping " + iUid + " is scheduled", oSmtp.Received(2)[1]);
            // A repeated ALRARO run must add nothing. The user's recipient rows stay at 2: one for
            // the complete mail and one for the scheduled mail. The status-0 task produces none.
            Assert.True(oMailTools.GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.ALRARONotification, sUser, lsErrors));
            Assert.Equal(2, Id("SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME = @p0", sUser));
            Assert.Empty(lsErrors);
        }

        /// <summary>
        /// Inserts a document with the fixed description 'Pump datasheet' and returns its IDOC_ID.
        /// Creator and last editor are the logins that the obsolete and revision mails are
        /// addressed to.
        /// </summary>
        private int NewDocument(string sDocNo, string sCreator, string sEditor)
        {
            return Id("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, CREATED_BY, LAST_EDITED_BY) VALUES (@p0, 'Pump datasheet', @p1, @p2) RETURNING IDOC_ID",
                sDocNo, sCreator, sEditor);
        }

        /// <summary>
        /// The creator and the last editor are two different users, so both addresses must be in
        /// the one mail.
        /// </summary>
        [Fact]
        public void ObsoleteMailGoesToTheCreatorAndTheLastEditor()
        {
            string sCreator = NewUser("@example.com"), sEditor = NewUser("@example.net"), sDocNo = "D12-" + Uid();
            int iDoc = NewDocument(sDocNo, sCreator, sEditor);

            // The second argument is 0 and the third is true; the call must return 1 for success.
            Assert.Equal(1, new DocumentTools(ref oTools).SendMail(iDoc, 0, true, ref sErr));

            string sMail = Assert.Single(oSmtp.Received(1));
            Assert.Contains(MailOf(sCreator), sMail);
            Assert.Contains(MailOf(sEditor), sMail);
            Assert.Contains("Document number:" + sDocNo + " is obsolete.", sMail);
            // Padding around the colon is allowed, as the body aligns its labels with spaces.
            Assert.Matches("Obsolete By *: *ADMIN", sMail);
        }

        /// <summary>
        /// ADMIN is both the last editor and the sender. A viewer and ADMIN each have an
        /// operation-type-11 log row on the document.
        /// </summary>
        [Fact]
        public void RevisionMailGoesToTheCreatorAndTheViewersButNotTheSender()
        {
            string sCreator = NewUser("@example.com"), sViewer = NewUser("@example.org"), sDocNo = "D12-" + Uid();
            int iDoc = NewDocument(sDocNo, sCreator, "ADMIN");
            oTools.Execute("INSERT INTO DOC_OPERATION_LOG (OPERATION_TYPE, IDOC_ID, LOGIN_NAME, OPERATION_ON) VALUES (11, @p0, @p1, GETDATE()), (11, @p0, 'ADMIN', GETDATE())",
                iDoc, sViewer);

            // Passing false as the third argument keeps the call from showing any UI.
            Assert.Equal(1, new DocumentTools(ref oTools).SendMailForDocumentModification(iDoc, DocumentTools.DocumentModificationType.RevisionChange, false, ref sErr));

            string sMail = Assert.Single(oSmtp.Received(1));
            // [^\r]* keeps the match within the X-Envelope-To header line, and Regex.Escape makes
            // the dots of the address literal.
            Assert.Matches("X-Envelope-To: [^\\r]*" + Regex.Escape(MailOf(sCreator)), sMail);
            Assert.Contains(MailOf(sViewer), sMail);
            Assert.Contains("Subject: The following document has been revised. Document '" + sDocNo, sMail);
            Assert.Matches("Revised By *: *ADMIN", sMail);
        }

        /// <summary>
        /// Three users are set up: one with no address, one with DENY_EXT_MAIL set, and one
        /// allowed. Each refusal must report its own message code.
        /// </summary>
        [Fact]
        public void ExternalMailIsRefusedWithoutAnAddressOrWhereItIsDenied()
        {
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            string sNoAddress = NewUser(null), sDenied = NewUser("@example.com"), sAllowed = NewUser("@example.com");
            oTools.Execute("UPDATE USER_MSTR SET DENY_EXT_MAIL = 1 WHERE LOGIN_NAME = @p0", sDenied);
            // The obsolete-document operation is used for all three checks, so only the user and
            // the global setting differ.
            int iOperation = (int)Shared.Enumerators.Mail.ExternalMailList.DocumentObsolete;

            // With false as the fourth argument, the code is returned in sErr. With true, as
            // below, it is shown in a message box.
            Assert.Equal(-1, oDocTools.ValidateSendingExternalMail("ADMIN", sNoAddress, iOperation, false, ref sErr));
            Assert.Equal("M_9401", sErr);
            Assert.Equal(-1, oDocTools.ValidateSendingExternalMail("ADMIN", sDenied, iOperation, false, ref sErr));
            Assert.Equal("M_9403", sErr);
            try
            {
                // This changes a global configuration row that other tests depend on, so the
                // finally block below restores it even when an assertion fails.
                oTools.Execute("UPDATE CONFIG_MAIL SET ALLOW_EXTERNAL_MAIL = 0");
                // Captures message-box texts for the duration of the block, so the check can read
                // the code that the tool displayed.
                using (MessageBoxes oBoxes = new MessageBoxes())
                {
                    // The user is allowed and has an address, so this refusal can only come from
                    // ALLOW_EXTERNAL_MAIL being 0.
                    Assert.Equal(-1, oDocTools.ValidateSendingExternalMail("ADMIN", sAllowed, iOperation, true, ref sErr));
                    Assert.Equal(new[] { "M_9406" }, oBoxes.Texts);
                }
            }
            finally
            {
                // Puts external mail back on for the tests that follow.
                oTools.Execute("UPDATE CONFIG_MAIL SET ALLOW_EXTERNAL_MAIL = 1");
            }
        }

        /// <summary>The mail information of CreateMailDatasetTemplate: the users to send to and the documents to attach.</summary>
        private DataSet MailInfo(string[] asTo, params int[] aiDocs)
        {
            // Starts as null; the template call creates the DataSet through the ref parameter.
            DataSet oDs = null;
            Assert.Equal(1, new MailTools(ref oTools).CreateMailDatasetTemplate(ref oDs, ref sErr));
            // Each TO row carries only the login in its first column.
            foreach (string sLogin in asTo) oDs.Tables["TO"].Rows.Add(sLogin);
            // Adds two columns to the template's ATTACHMENTS table. Each row below then has room
            // for a document id followed by three zeros; Rows.Add throws if given more values than
            // there are columns.
            oDs.Tables["ATTACHMENTS"].Columns.Add("INT_REV_NO", typeof(int));
            oDs.Tables["ATTACHMENTS"].Columns.Add("VERSION_NO", typeof(int));
            // No documents means no attachment rows, which the CopyFilesLocally tests use together
            // with an empty recipient list.
            foreach (int iDoc in aiDocs) oDs.Tables["ATTACHMENTS"].Rows.Add(iDoc, 0, 0, 0);
            return oDs;
        }

        /// <summary>A genealogy (its number iUid) whose documents are mailed with the files of the given distribution DOC_TYPE.</summary>
        private int DistributingGenealogy(int iUid, int iDocType)
        {
            // A document-level genealogy node; its GENEALOGY_STRING is made unique by the Uid.
            int iGeno = Id("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "DOCS/" + iUid);
            // Disposition 0 and option 0 are the same level settings that the successful document
            // mail further below uses.
            oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, SPECTER_DISPOSITION, DISTRIBUTION_OPTION) VALUES (@p0, 0, 0)", iGeno);
            // Names which association type is distributed with the documents. NEED_REF_DOC 0 means
            // referenced documents are not required.
            oTools.Execute("INSERT INTO DISTRIBUTION_OPTION_GENEALOGY (GENO_KEY, DOC_TYPE, NEED_REF_DOC) VALUES (@p0, @p1, 0)", iGeno, iDocType);
            return iGeno;
        }

        /// <summary>
        /// Distribution type 6 matches ASSOCIATION_TYPE 6 in the DOC_INFO_ASSO links below, so both
        /// attached files belong to the mail.
        /// </summary>
        [Fact]
        public void DocumentWithTwoAttachmentsIsCopiedLocallyForOutlookWhichIsNotThere()
        {
            int iUid = Uid();
            int iGeno = DistributingGenealogy(iUid, 6);
            int iDoc = Id("INSERT INTO DOC_INFO (DOC_NO, GENO_KEY, CREATED_BY) VALUES (@p0, @p1, 'ADMIN') RETURNING IDOC_ID", "D12-" + iUid, iGeno);
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            string[] asNames = { "calc" + iUid + ".txt", "sketch" + iUid + ".txt" };
            foreach (string sName in asNames)
            {
                // Source files are written into the receiver's folder only so that Add_File can
                // take them in.
                string sPath = Path.Combine(oSmtp.Folder, sName);
                File.WriteAllText(sPath, "content of " + sName);
                int iFile = -1;
                // iFile starts at -1 and receives the new FILE_ID through the ref parameter.
                Assert.Equal(1, oDocTools.Add_File(ref iFile, sPath, ref sErr));
                oTools.Execute("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, ASSOCIATION_TYPE, FILE_ID) VALUES (@p0, 6, @p1)", iDoc, iFile);
                // The source is deleted at once, so the copies checked later must come through the
                // file store and not from this path.
                File.Delete(sPath);
            }
            // DocMail = 1 is set before sending, as that is the mode under which the files are
            // gathered.
            MailTools oMailTools = new MailTools(ref oTools) { DocMail = 1 };

            // The call is made even though sending cannot succeed. The test checks what was
            // prepared before the failure.
            oMailTools.SendMailToOutlook("ADMIN", MailInfo(new[] { NewUser("@example.com") }, iDoc), "Pump documents", "The files.", 0, ref sErr);

            // The Outlook step is expected to fail with a message starting with this code, and the
            // success flag must stay false.
            Assert.StartsWith("M_6154", sErr);
            Assert.False(oTools.bIsSendExternalOutlookMAilSuccess);
            foreach (string sName in asNames)
            {
                // Each attachment is expected as a copy under the temp folder, keeping its
                // original file name and content, and listed in AttachmentPathforSMTPmail.
                string sCopy = Path.Combine(Path.GetTempPath(), sName);
                Assert.Contains(sCopy, oTools.AttachmentPathforSMTPmail);
                Assert.Equal("content of " + sName, File.ReadAllText(sCopy));
                // Cleans up the temp copies so later runs do not find stale files with the same
                // name.
                File.Delete(sCopy);
            }
        }

        /// <summary>
        /// A TO user and a CC user receive the same document mail with an empty subject and
        /// message. They must be queued with different MAIL_MODE values.
        /// </summary>
        [Fact]
        public void DocumentMailToACcUserIsQueuedAsACopy()
        {
            int iDoc = Id("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION) VALUES (@p0, 'Pump list') RETURNING IDOC_ID", "D12C-" + Uid());
            string sTo = NewUser("@example.com"), sCc = NewUser("@example.org");
            DataSet oDs = MailInfo(new[] { sTo });
            oDs.Tables["CC"].Rows.Add(sCc);
            // This SendMail overload takes the object kind "DOC" and its id. It must return 1.
            Assert.Equal(1, new MailTools(ref oTools).SendMail("ADMIN", oDs, "", "", 0, "DOC", iDoc, Shared.Enumerators.Mail.ExternalMailList.DOCUMENT_DOWNLOAD, ref sErr));
            // ORDER BY LOGIN_NAME = @p1 sorts false before true, so the TO user's row comes first.
            // "0,1" therefore means MAIL_MODE 0 for TO and 1 for CC.
            Assert.Equal("0,1", string.Join(",", oTools.Query("SELECT MAIL_MODE FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME IN (@p0, @p1) ORDER BY LOGIN_NAME = @p1",
                sTo, sCc).Rows.Cast<DataRow>().Select(r => r[0])));
        }

        [Fact]
        public void DocumentMailIsQueuedWithTheDocumentAttachedAndSentToEachUser()
        {
            int iUid = Uid();
            // Built inline rather than through DistributingGenealogy, so there is no
            // DISTRIBUTION_OPTION_GENEALOGY row for this node.
            int iGeno = Id("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "DOCS/" + iUid);
            oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, SPECTER_DISPOSITION, DISTRIBUTION_OPTION) VALUES (@p0, 0, 0)", iGeno);
            int iDoc = Id("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, GENO_KEY) VALUES (@p0, 'Valve list', @p1) RETURNING IDOC_ID", "D12-" + iUid, iGeno);
            string sUser1 = NewUser("@example.com"), sUser2 = NewUser("@example.org");
            MailTools oMailTools = new MailTools(ref oTools);

            Assert.Equal(1, oMailTools.SendMail("ADMIN", MailInfo(new[] { sUser1, sUser2 }, iDoc), "", "", 0, "DOC", iDoc,
                Shared.Enumerators.Mail.ExternalMailList.DOCUMENT_DOWNLOAD, ref sErr));

            // Each user gets a separate mail, so two must arrive.
            List<string> lsMails = oSmtp.Received(2);
            Assert.Equal(2, lsMails.Count);
            foreach (string sUser in new[] { sUser1, sUser2 })
            {
                // Assert.Single with a predicate checks that exactly one of the two mails holds
                // each user's address.
                string sMail = Assert.Single(lsMails, m => m.Contains(MailOf(sUser)));
                Assert.Contains("Subject: A Document is now in your workspace. It needs your attention.", sMail);
                Assert.Contains("DOCUMENT NUMBER       : D12-" + iUid, sMail);
            }
            // One attachment row per queued mail means two rows for the same document.
            Assert.Equal(2, Id("SELECT COUNT(*) FROM MAIL_BOX_ATTACHMENTS WHERE IDOC_ID = @p0", iDoc));

            // The same mail composed into a batch of the caller (the other SendMail_Nucleus) rather than queued.
            DataSet oBatch = Batch();
            // The error list is passed by ref and joined into the failure message.
            List<string> lsErrors = new List<string>();
            // The first and last arguments are 0, and null is passed for the attachment set.
            // Instead of queueing, the mail is written into the oBatch tables.
            Assert.True(oMailTools.SendMail_Nucleus(0, Shared.NucleusEnumerators.Nucleus_Objects.IDoc, iDoc, Shared.Enumerators.Mail.ExternalMailList.DOCUMENT_DOWNLOAD,
                MailInfo(new[] { sUser1 }), "ADMIN", "", "", null, 0, ref lsErrors, ref oBatch, 0), string.Join(";", lsErrors));
            // The composed body includes the document's description from DOC_INFO, even though the
            // subject and message passed in are empty.
            Assert.Contains("DOCUMENT DESCRIPTION  : Valve list", oBatch.Tables["INPUT_MAIN"].Rows[0]["MESSAGE"].ToString());
            // The single TO user appears as the first internal recipient of the batch.
            Assert.Equal(sUser1, oBatch.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows[0]["LOGIN_NAME"]);
        }

        /// <summary>
        /// Same setup as the successful document mail, except that the level has
        /// SPECTER_DISPOSITION 2 and DISTRIBUTION_OPTION 1 and the document has no files.
        /// </summary>
        [Fact]
        public void DocumentMailFailsUnsentWhereItsGenealogySendsSpectreFilesAndItHasNone()
        {
            int iUid = Uid();
            int iGeno = Id("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (0, @p0) RETURNING GENO_KEY", "DOCS/" + iUid);
            oTools.Execute("INSERT INTO DP_LEVEL_DOC (GENO_KEY, SPECTER_DISPOSITION, DISTRIBUTION_OPTION) VALUES (@p0, 2, 1)", iGeno);
            int iDoc = Id("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, GENO_KEY) VALUES (@p0, 'Valve list', @p1) RETURNING IDOC_ID", "D12-" + iUid, iGeno);
            string sUser = NewUser("@example.com");

            // The call must fail with -1 rather than sending without the files.
            Assert.Equal(-1, new MailTools(ref oTools).SendMail("ADMIN", MailInfo(new[] { sUser }, iDoc), "", "", 0, "DOC", iDoc,
                Shared.Enumerators.Mail.ExternalMailList.DOCUMENT_DOWNLOAD, ref sErr));
            // No recipient row may remain, so nothing was queued for the user.
            Assert.Equal(0, Id("SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME = @p0", sUser));
        }

        /// <summary>An empty batch of mails to queue, as cMail hands it out.</summary>
        private DataSet Batch()
        {
            // Both start as null and are filled by GetSchema through ref; the messages are not
            // checked.
            DataSet oBatch = null;
            string[] asMessages = null;
            // The QueueExt schema gives the empty tables (INPUT_MAIN,
            // INPUT_MAIL_RECIPIENTS_INTERNAL, INPUT_MAIL_ATTACHMENT) that SendMail_Nucleus fills.
            new Nucleus_GateWay.cMail(ref oTools).GetSchema(Shared.NucleusEnumerators.Mail.Operations.QueueExt, ref oBatch, ref asMessages);
            return oBatch;
        }

        [Fact]
        public void CcUserIsComposedIntoTheBatchBesideAToUserWithTheExternalFlag()
        {
            // A CC login that has no USER_MSTR row; only its name is needed in the batch.
            string sCc = "CC" + Uid();
            DataSet oBatch = Batch(), oDs = MailInfo(new[] { "ADMIN" });
            // The TO table gains an EXT_MAIL_ID column set to 0 for its ADMIN row. The mail is
            // composed with this flag present beside the CC row.
            oDs.Tables["TO"].Columns.Add("EXT_MAIL_ID", typeof(int));
            oDs.Tables["TO"].Rows[0]["EXT_MAIL_ID"] = 0;
            oDs.Tables["CC"].Rows.Add(sCc);
            List<string> lsErrors = new List<string>();

            Assert.True(new MailTools(ref oTools).SendMail_Nucleus(0, Shared.NucleusEnumerators.Nucleus_Objects.IDoc, NewDocument("D12-" + Uid(), "ADMIN", "ADMIN"),
                Shared.Enumerators.Mail.ExternalMailList.DOCUMENT_DOWNLOAD, oDs, "ADMIN", "", "", null, 0, ref lsErrors, ref oBatch, 0), string.Join(";", lsErrors));
            // PROCESS_ID 1 is expected for the TO user and 2 for the CC user, in that order.
            Assert.Equal(new[] { "ADMIN|1", sCc + "|2" }, oBatch.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Cast<DataRow>().Select(r => r["LOGIN_NAME"] + "|" + r["PROCESS_ID"]).ToArray());
        }

        [Fact]
        public void MailsWithACcUserComposedIntoOneBatchCarryOnlyTheirOwnAttachment()
        {
            // One batch is shared by both calls, so the second mail is appended after the first.
            DataSet oBatch = Batch();
            int[] aiDocs = { NewDocument("D12-" + Uid(), "ADMIN", "ADMIN"), NewDocument("D12-" + Uid(), "ADMIN", "ADMIN") };
            List<string> lsErrors = new List<string>();
            // The loop index k is also passed as the last argument of SendMail_Nucleus.
            for (int k = 0; k < 2; k++)
            {
                DataSet oDs = MailInfo(new[] { "ADMIN" }), oAttach = new DataSet();
                oDs.Tables["CC"].Rows.Add("CC" + Uid());
                // A one-column attachment set naming only this pass's document.
                oAttach.Tables.Add().Columns.Add("IDOC_ID", typeof(int));
                oAttach.Tables[0].Rows.Add(aiDocs[k]);
                Assert.True(new MailTools(ref oTools).SendMail_Nucleus(0, Shared.NucleusEnumerators.Nucleus_Objects.IDoc, aiDocs[k],
                    Shared.Enumerators.Mail.ExternalMailList.DOCUMENT_DOWNLOAD, oDs, "ADMIN", "", "", oAttach, 0, ref lsErrors, ref oBatch, k), string.Join(";", lsErrors));
            }
            // The expected list is built from process ids 1, 2, 4 and 5 paired with aiDocs[p / 3].
            // Integer division gives 0 for 1 and 2, and 1 for 4 and 5. So pass 0 attaches document
            // 0 under process ids 1 and 2, and pass 1 attaches document 1 under 4 and 5; no rows
            // carry process id 3 or 6.
            Assert.Equal(new[] { 1, 2, 4, 5 }.Select(p => p + "|" + aiDocs[p / 3]).ToArray(),
                oBatch.Tables["INPUT_MAIL_ATTACHMENT"].Rows.Cast<DataRow>().Select(r => r["PROCESS_ID"] + "|" + r["IDOC_ID"]).ToArray());
        }

        /// <summary>
        /// The distributed type is 1 and the document's main file has UPLOAD_STATUS 0. Gathering
        /// must stop with the message checked below.
        /// </summary>
        [Fact]
        public void FilesOfAMailAreNotGatheredWhenTheMainFileOfItsDocumentIsNotYetUploaded()
        {
            int iUid = Uid();
            int iGeno = DistributingGenealogy(iUid, 1);
            int iFile = Id("INSERT INTO FILE_INDEX (ORIGINAL_F_NAME, UPLOAD_STATUS) VALUES (@p0, 0) RETURNING FILE_ID", "pump" + iUid + ".txt");
            int iDoc = Id("INSERT INTO DOC_INFO (DOC_NO, GENO_KEY, FILE_ID, CREATED_BY) VALUES (@p0, @p1, @p2, 'ADMIN') RETURNING IDOC_ID", "D12-" + iUid, iGeno, iFile);
            // Stays null; on failure the test only checks the return value and the message.
            string[] asPaths = null;

            // No recipients are needed here; only the attachment row of the document matters.
            Assert.Equal(-1, new MailTools(ref oTools).CopyFilesLocally(MailInfo(new string[0], iDoc), ref asPaths, ref sErr));
            Assert.Equal("The file is not yet uploaded.", sErr);
        }

        [Fact]
        public void FilesOfAMailAreGatheredWhereReferencedDocumentsAreDistributed()
        {
            int iUid = Uid();
            // Distribution type -1 together with NEED_REF_DOC 0; gathering must succeed with
            // return value 1.
            int iGeno = DistributingGenealogy(iUid, -1);
            int iDoc = Id("INSERT INTO DOC_INFO (DOC_NO, GENO_KEY, CREATED_BY) VALUES (@p0, @p1, 'ADMIN') RETURNING IDOC_ID", "D12-" + iUid, iGeno);
            string[] asPaths = null;

            Assert.Equal(1, new MailTools(ref oTools).CopyFilesLocally(MailInfo(new string[0], iDoc), ref asPaths, ref sErr));
        }

        /// <summary>
        /// A document is linked to a task whose guided workflow run has routing comments. A
        /// MAPPING_MASTER entry exposes ROUTING_COMMENTS under the display name Step plus the uid,
        /// which then works as a placeholder.
        /// </summary>
        [Fact]
        public void RevisionMailFillsTheRoutingPlaceholderFromTheWorkflowOfTheDocumentsTask()
        {
            int iUid = Uid();
            int iDoc = NewDocument("D12-" + iUid, NewUser("@example.com"), "ADMIN");
            int iTask = Id("INSERT INTO ALRARO_DETAILS (TASK_NAME) VALUES (@p0) RETURNING TASK_ID", "Layout " + iUid);
            // OBJECT_TYPE 0 and LINK_TYPE 0 link the document to the task, which is how the mail
            // finds the task's workflow.
            oTools.Execute("INSERT INTO ALRARO_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (@p0, @p1, 0, 0)", iTask, iDoc);
            // OBJECT_TYPE 'TSK' ties the run to the task id, not the document. GUIDED_UNGUIDED is
            // 1.
            int iRun = Id("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE, GUIDED_UNGUIDED) VALUES (@p0, 'TSK', 1) RETURNING RUN_ID", iTask);
            // The routing id reuses the uid, so it stays unique.
            oTools.Execute("INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, ROUTING_COMMENTS) VALUES (@p0, @p1, 'check the nozzles')", iRun, iUid);
            oTools.Execute("INSERT INTO MAPPING_MASTER (OBJECT_TYPE, TABLE_NAME, FIELD_NAME, FIELD_NAME_DISPLAY) VALUES (0, 'WF_RUN_ROUTING_HISTORY', 'ROUTING_COMMENTS', @p0)", "Step" + iUid);
            // The sender is changed away from ADMIN before the mail is built, so ADMIN, as last
            // editor, is not also the sender.
            oTools.LoginName = NewUser("@example.net");

            // With true as the last argument, a user-selection form opens. The handler types a
            // subject containing the placeholder into txtSubject and presses OK, so the call runs
            // without anyone at the screen.
            using (new Dialogs<frmSelectUsersAdvanced>(f => { Dialogs.Find<TextBox>(f, "txtSubject").Text = "Revised: <<Step" + iUid + ">>"; Dialogs.Click(f, "btnOK"); }))
                Assert.Equal(1, new DocumentTools(ref oTools).SendMailForDocumentModification(iDoc, DocumentTools.DocumentModificationType.RevisionChange, true, ref sErr));

            // The placeholder must be replaced by the routing comment stored above.
            Assert.Contains("Subject: Revised: check the nozzles", Assert.Single(oSmtp.Received(1)));
        }

        /// <summary>A workflow run of the object at one open stage of a new team, routed to it hours ago; gives the routing id.</summary>
        private int NewRouting(string sObjectType, int iObjectId, string sStage, int iEscMailMode, double dHoursAgo, out int iTeam)
        {
            // Every routing gets a new team, so the escalation rows of one routing cannot match
            // another's.
            iTeam = Id("INSERT INTO WF_TEAM_MST (WF_TEAM_NAME) VALUES (@p0) RETURNING WF_TEAM_ID", "Team " + Uid());
            // Only stage 1 exists, with TIME_ALLOT 2. A subject template is stored only for
            // ESC_MAIL_MODE 0; any other mode gets NULL.
            oTools.Execute("INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME, TIME_ALLOT, ESC_MAIL_MODE, ESC_MAIL_SUB) VALUES (@p0, 1, @p1, 2, @p2, @p3)",
                iTeam, sStage, iEscMailMode, iEscMailMode == 0 ? "Review of <<Document Number>> is overdue" : null);
            // STATUS 0 marks the run as still open.
            int iRun = Id("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE, WF_TEAM_ID, STATUS) VALUES (@p0, @p1, @p2, 0) RETURNING RUN_ID", iObjectId, sObjectType, iTeam);
            int iRouting = Uid();
            // The sent date lies dHoursAgo hours in the past through make_interval, which takes
            // seconds. For example, 5 hours becomes 18000 seconds.
            oTools.Execute("INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, SENT_TO_STAGE_ID, SENT_BY, SENT_DATE, STATUS, GUIDED_UNGUIDED) " +
                "VALUES (@p0, @p1, 1, 'ADMIN', LOCALTIMESTAMP - make_interval(secs => @p2 * 3600), 0, 1)", iRun, iRouting, dHoursAgo);
            // The stage-status row for stage 1 points to the same routing, so the stage is open on
            // it.
            oTools.Execute("INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, STAGE_ID, STATUS, ROUTING_ID) VALUES (@p0, 1, 0, @p1)", iRun, iRouting);
            return iRouting;
        }

        /// <summary>
        /// Two escalations are set up: a task rule whose planned finish lies two days back, and a
        /// document review routed five hours ago.
        /// </summary>
        [Fact]
        public void EscalationMailsGoOnceForAnOverdueTaskRuleAndAStageOpenTooLong()
        {
            int iUid = Uid(), iTeam;
            string sResource = NewUser("@example.com"), sEscalateTo = NewUser("@example.org");
            int iOrder = Id("INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_SHORT_DESCRIPTION) VALUES (@p0, 'Refinery') RETURNING ORDER_ID", "P-" + iUid);
            int iPlan = Id("INSERT INTO ALRARO_HEADER (ORDER_ID) VALUES (@p0) RETURNING ALRARO_ID", iOrder);
            int iTask = Id("INSERT INTO ALRARO_DETAILS (ALRARO_ID, TASK_NAME, STATUS) VALUES (@p0, @p1, 1) RETURNING TASK_ID", iPlan, "Piping " + iUid);
            // The rule's STAGE_NAME 'Check' matches the stage name that NewRouting gives the
            // task's team.
            oTools.Execute("INSERT INTO ALRARO_TASK_RULES (RULE_ID, TASK_ID, TASK_REV_NO, STAGE_NAME, PLAN_FINISH_DATE) VALUES (@p0, @p1, 0, 'Check', GETDATE() - interval '2 days')", iUid, iTask);
            // The task routing uses mode 1 and is one hour old. iTeam is overwritten by the next
            // call, so only the document's team gets the escalation user.
            int iTaskRouting = NewRouting("TSK", iTask, "Check", 1, 1, out iTeam);
            oTools.Execute("INSERT INTO WF_RUN_STAGE_RES_LIST (RUN_ID, STAGE_ID, LOGIN_NAME) SELECT RUN_ID, 1, @p1 FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID = @p0", iTaskRouting, sResource);
            int iDoc = NewDocument("D12-" + iUid, "ADMIN", "ADMIN");
            // The document routing uses mode 0, so its stage has the "overdue" subject template.
            // It is five hours old against a TIME_ALLOT of 2.
            int iDocRouting = NewRouting("DOC", iDoc, "Review", 0, 5, out iTeam);
            oTools.Execute("INSERT INTO WF_TEAM_ESCAL_USER (WF_TEAM_ID, STAGE_ID, LOGIN_NAME, ESC_DAYS) VALUES (@p0, 1, @p1, 1)", iTeam, sEscalateTo);
            List<string> lsErrors = new List<string>();

            // One escalation run, made for the escalation user.
            Assert.True(new MailTools(ref oTools).GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.Escalation, sEscalateTo, lsErrors), string.Join(";", lsErrors));

            // Only one mail reaches the receiver: the one to the escalation user, with its subject
            // filled from the document number.
            string sMail = Assert.Single(oSmtp.Received(1));
            Assert.Contains(MailOf(sEscalateTo), sMail);
            Assert.Contains("Subject: Review of D12-" + iUid + " is overdue", sMail);
            Assert.Contains("The following activity has been escalated for your action.", sMail);
            // MAIL_TYPE 0 records the stage escalation against the document routing; the record
            // for the task routing has MAIL_TYPE 1.
            Assert.Equal(1, Id("SELECT COUNT(*) FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME = @p0 AND ROUTING_ID = @p1 AND MAIL_TYPE = 0", sEscalateTo, iDocRouting));
            // The resource's mail is checked in the queue instead, with the fixed subject of the
            // task-delay escalation.
            Assert.Equal("The following task is delayed based on Forecast Completion date", Val("SELECT MB.SUBJECT FROM MAIL_BOX MB " +
                "INNER JOIN MAIL_BOX_RECIPIENTS R ON R.MAIL_ID = MB.MAIL_ID WHERE R.LOGIN_NAME = @p0", sResource).ToString());
            Assert.Equal(1, Id("SELECT COUNT(*) FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME = @p0 AND ROUTING_ID = @p1 AND MAIL_TYPE = 1", sResource, iTaskRouting));

            // A second run must send nothing again, so the two users still have two recipient rows
            // in total.
            Assert.True(new MailTools(ref oTools).GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.Escalation, sEscalateTo, lsErrors));
            Assert.Equal(2, Id("SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME IN (@p0, @p1)", sResource, sEscalateTo));
        }

        [Fact]
        public void TransmittalCreationIsMailedOnceToItsToAndCcUsers()
        {
            int iUid = Uid();
            string sTo = NewUser("@example.com"), sCc = NewUser("@example.org");
            int iDoc = NewDocument("D12-" + iUid, "ADMIN", "ADMIN");
            int iTrans = Id("INSERT INTO TRANSMITTAL_MST (TRANS_REF_NO, TRANS_CATEGORY) VALUES (@p0, 1) RETURNING TRANS_ID", "TR-" + iUid);
            oTools.Execute("INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID, INT_REV_NO) VALUES (@p0, @p1, 0)", iTrans, iDoc);
            // SL_NO 1 with TO_CC_DL 0 is the TO user; SL_NO 2 with TO_CC_DL 1 is the CC user.
            oTools.Execute("INSERT INTO TRANS_TO_CC_DL_DET (TRANS_ID, SL_NO, USER_ID, TO_CC_DL) VALUES (@p0, 1, @p1, 0), (@p0, 2, @p2, 1)", iTrans, sTo, sCc);
            MailTools oMailTools = new MailTools(ref oTools);

            Assert.True(oMailTools.SendMailOnTransmittalCreation(iTrans));

            string sMail = Assert.Single(oSmtp.Received(1));
            // [^\r]* keeps each match within its own header line, so the TO address must be on To:
            // and the CC address on Cc:.
            Assert.Matches("To: [^\\r]*" + Regex.Escape(MailOf(sTo)), sMail);
            Assert.Matches("Cc: [^\\r]*" + Regex.Escape(MailOf(sCc)), sMail);
            Assert.Contains("Subject: Transmittal Created", sMail);
            Assert.Matches("Transmittal Number *: *TR-" + iUid, sMail);
            Assert.Contains("D12-" + iUid, sMail);
            // Sending again still returns true, but the count below stays at one MAIL_BOX row with
            // OPERATION_ID 11 for the transmittal.
            Assert.True(oMailTools.SendMailOnTransmittalCreation(iTrans));
            Assert.Equal(1, Id("SELECT COUNT(*) FROM MAIL_BOX WHERE OPERATION_ID = 11 AND OBJECT_ID = @p0", iTrans));
        }

        [Fact]
        public void RecipientListsAreCheckedAndTheSendersMailSettingsRead()
        {
            string sUser1 = NewUser("@example.com"), sUser2 = NewUser("@example.com");
            MailTools oMailTools = new MailTools(ref oTools);
            DataSet oDs = null;

            // The TO text is split on ';' and the "(Second user)" label after a login is dropped.
            // The external address given as CC becomes a row with CC 1 and EXT_MAIL_ID 1.
            Assert.Equal(1, oMailTools.ValidateLoginAndMailId(ref oDs, sUser1 + ";" + sUser2 + "(Second user)", "guest@example.net", "", true, true, ref sErr));
            Assert.Equal(new[] { sUser1 + "|0|0", sUser2 + "|0|0", "guest@example.net|1|1" },
                oDs.Tables[0].Rows.Cast<DataRow>().Select(r => r["LOGIN_NAME"] + "|" + r["CC"] + "|" + r["EXT_MAIL_ID"]).ToArray());
            // An unknown login makes the whole check fail with -1 and the message asserted below.
            Assert.Equal(-1, oMailTools.ValidateLoginAndMailId(ref oDs, sUser1 + ";NOBODY" + Uid(), "", "", true, true, ref sErr));
            Assert.StartsWith("To contains invalid or Duplicate Login Names.", sErr);
            // sUser1 is in both TO and CC. The result keeps it once, as TO (CC 0), while sUser2
            // stays as CC.
            Assert.Equal(1, oMailTools.ValidateLoginAndMailId(ref oDs, sUser1, sUser1 + ";" + sUser2, "", true, true, ref sErr));
            Assert.Equal(new[] { sUser1 + "|0", sUser2 + "|1" }, oDs.Tables[0].Rows.Cast<DataRow>().Select(r => r["LOGIN_NAME"] + "|" + r["CC"]).ToArray());

            int iInternal = -1, iExternal = -1;
            // For operation 2, this sender has SEND_MAIL_USER 0 and SEND_INTR_MAIL_USER 1.
            oTools.Execute("INSERT INTO CONFIG_EXTERNAL_MAIL (LOGIN_NAME, OPERATION_ID, SEND_MAIL_USER, SEND_INTR_MAIL_USER) VALUES (@p0, 2, 0, 1)", sUser1);
            Assert.Equal(1, oMailTools.ReadInternalExternalMailConfig(sUser1, 2, ref sErr, ref iInternal, ref iExternal));
            // The internal flag comes out as 1 and the external flag as 0, mirroring the two
            // columns set above.
            Assert.Equal(new[] { 1, 0 }, new[] { iInternal, iExternal });
        }

        [Fact]
        public void TransmittalMailIsComposedFromItsTypesTemplate()
        {
            int iUid = Uid();
            // The order's ORDER_NO is what <<Project ID>> is expected to resolve to.
            int iOrder = Id("INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, 'Refinery') RETURNING ORDER_ID", "P-" + iUid);
            int iType = Id("INSERT INTO TRANSMITTAL_TYPE_MSTR (TRANS_CODE, TRANS_DESC) VALUES (@p0, 'For approval') RETURNING TRANS_TYPE_ID", "TT" + iUid);
            int iTemplate = Id("INSERT INTO TRANS_MAIL_TMPL_MSTR (CODE, SUBJECT, HEADER_MESSGE) VALUES (@p0, @p1, @p2) RETURNING TRANS_MAIL_TMPL_ID", "T" + iUid,
                "Transmittal <<Transmittal Number>> issued", "Please find <<Transmittal Number>> of project <<Project ID>>:<<Insert Table>>Regards");
            // A document characteristic: a column of CUSTOM_DOC_CHAR_DETAILS, its value read through FIND_TRANS_DOC_CUSTOM.
            oTools.Execute("ALTER TABLE CUSTOM_DOC_CHAR_DETAILS ADD COLUMN AREA_" + iUid + " citext");
            // Each entry holds a caption, a column name and its SLNO. The SLNO order (1, 2, 3) is
            // the column order the table must show in the message.
            foreach (string[] asField in new[] { new[] { "Document Number", "DOC_NO", "1" }, new[] { "Title", "DOC_DESCRIPTION", "2" }, new[] { "Area", "AREA_" + iUid, "3" } })
                oTools.Execute("WITH F AS (INSERT INTO TRANS_MAIL_TMPL_FIELD_DTLS (FIELD_CAPTION, FIELD_NAME) VALUES (@p1, @p2) RETURNING FIELD_ID) " +
                    "INSERT INTO TRANS_MAIL_TMPL_DTLS (TRANS_MAIL_TMPL_ID, FIELD_ID, SLNO) SELECT @p0, FIELD_ID, @p3 FROM F", iTemplate, asField[0], asField[1], int.Parse(asField[2]));
            // Operation 1 of the transmittal type points to this template; the GenerateMessage
            // call below passes 1 for it.
            oTools.Execute("INSERT INTO TYPE_MAIL_TEMP_DTLS (TRANS_TYPE_ID, OPERATION_ID, MAIL_TMPL_ID) VALUES (@p0, 1, @p1)", iType, iTemplate);
            // The transmittal refers to its type by TRANS_TYPE_CODE, and the same code is passed
            // to the call.
            int iTrans = Id("INSERT INTO TRANSMITTAL_MST (TRANS_REF_NO, TRANS_TYPE_CODE, PROJECT_ID, TRANS_CATEGORY) VALUES (@p0, @p1, @p2, 1) RETURNING TRANS_ID",
                "TR-" + iUid, "TT" + iUid, iOrder);
            int iDoc = Id("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, ORDER_ID) VALUES (@p0, 'Valve list', @p1) RETURNING IDOC_ID", "D12-" + iUid, iOrder);
            oTools.Execute("INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID, INT_REV_NO) VALUES (@p0, @p1, 0)", iTrans, iDoc);
            // Gives the new custom column a value for revision 0 of the document.
            oTools.Execute("INSERT INTO CUSTOM_DOC_CHAR_DETAILS (OBJECT_ID, OBJECT_REV_NO, AREA_" + iUid + ") VALUES (@p0, 0, 'North unit')", iDoc);
            DataSet oDocs = new DataSet();
            // The documents are passed as a ready DataSet built from a join of the transmittal's
            // documents with DOC_INFO.
            oDocs.Tables.Add(oTools.Query("SELECT TRANS_ID, DI.IDOC_ID, DI.INT_REV_NO, DI.VERSION_NO, DOC_NO, DOC_DESCRIPTION FROM TRANS_DOC_DET TD " +
                "INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TD.IDOC_ID WHERE TRANS_ID = @p0", iTrans));
            string sMessage = string.Empty, sSubject = string.Empty;

            // Arguments 1 and true come before the transmittal id; the call must return 1.
            Assert.Equal(1, new MailTools(ref oTools).GenerateMessageandSubjectforTransMail(1, true, iTrans, oDocs, "TT" + iUid, ref sMessage, ref sSubject, ref sErr));

            Assert.Equal("Transmittal TR-" + iUid + " issued", sSubject);
            Assert.StartsWith("Please find TR-" + iUid + " of project P-" + iUid + ":", sMessage);
            // The header cells must appear in SLNO order, followed by the document's three values
            // in that order, each in a span inside a td.
            Assert.Matches("> Document Number <.*> Title <.*> Area <.*>D12-" + iUid + "</span></td><td[^>]*><span[^>]*>Valve list</span></td><td[^>]*><span[^>]*>North unit<", sMessage);
            // Text after <<Insert Table>> closes the message, so the table is inserted in place of
            // the placeholder.
            Assert.EndsWith("Regards", sMessage);
        }

        [Fact]
        public void CorrespondenceMailIsComposedFromItsTemplate()
        {
            int iUid = Uid();
            // The subject has no placeholders, so it must come out unchanged.
            int iTemplate = Id("INSERT INTO TRANS_MAIL_TMPL_MSTR (CODE, SUBJECT, HEADER_MESSGE) VALUES (@p0, 'Letter received', 'Received:<<Insert Table>>Regards') RETURNING TRANS_MAIL_TMPL_ID", "C" + iUid);
            oTools.Execute("WITH F AS (INSERT INTO TRANS_MAIL_TMPL_FIELD_DTLS (FIELD_CAPTION, FIELD_NAME) VALUES ('Document Number', 'DOC_NO') RETURNING FIELD_ID) " +
                "INSERT INTO TRANS_MAIL_TMPL_DTLS (TRANS_MAIL_TMPL_ID, FIELD_ID, SLNO) SELECT @p0, FIELD_ID, 1 FROM F", iTemplate);
            DataSet oDocs = new DataSet();
            // A hand-built table with DOC_NO and ORIGINAL_F_NAME serves as the correspondence
            // documents.
            DataTable oDt = oDocs.Tables.Add();
            oDt.Columns.Add("DOC_NO");
            oDt.Columns.Add("ORIGINAL_F_NAME");
            oDt.Rows.Add("CR-" + iUid, "letter.pdf");
            string sMessage = string.Empty, sSubject = string.Empty;

            // Passes 1, 0 and the template id; the call must return 1.
            Assert.Equal(1, new MailTools(ref oTools).GenerateMessageandSubjectforWrenchCorresMail(oDocs, 1, 0, iTemplate, ref sMessage, ref sSubject, ref sErr));

            Assert.Equal("Letter received", sSubject);
            // (?s) lets . cross line breaks. The message must start with the header text, list the
            // document number and end with Regards.
            Assert.Matches("(?s)^Received:.*> Document Number <.*>CR-" + iUid + "<.*Regards$", sMessage);
        }

        [Fact]
        public void SubmittalMailFillsItsPlaceholderAndListsItsFilesWithTheirTypes()
        {
            int iUid = Uid();
            int iType = Id("INSERT INTO TRANSMITTAL_TYPE_MSTR (TRANS_CODE, TRANS_DESC) VALUES (@p0, 'Vendor data') RETURNING TRANS_TYPE_ID", "SU" + iUid);
            // The template has a <<Submittal ID>> placeholder and a table of two fields.
            int iTemplate = Id("INSERT INTO TRANS_MAIL_TMPL_MSTR (CODE, SUBJECT, HEADER_MESSGE) VALUES (@p0, 'Submittal <<Submittal ID>> received', " +
                "'Files:<<Insert Table>>') RETURNING TRANS_MAIL_TMPL_ID", "S" + iUid);
            foreach (string[] asField in new[] { new[] { "File", "ORIGINAL_F_NAME", "1" }, new[] { "Type", "DOC_TYPE", "2" } })
                oTools.Execute("WITH F AS (INSERT INTO TRANS_MAIL_TMPL_FIELD_DTLS (FIELD_CAPTION, FIELD_NAME) VALUES (@p1, @p2) RETURNING FIELD_ID) " +
                    "INSERT INTO TRANS_MAIL_TMPL_DTLS (TRANS_MAIL_TMPL_ID, FIELD_ID, SLNO) SELECT @p0, FIELD_ID, @p3 FROM F", iTemplate, asField[0], asField[1], int.Parse(asField[2]));
            oTools.Execute("INSERT INTO TYPE_MAIL_TEMP_DTLS (TRANS_TYPE_ID, OPERATION_ID, MAIL_TMPL_ID) VALUES (@p0, 1, @p1)", iType, iTemplate);
            int iFile = Id("INSERT INTO FILE_INDEX (ORIGINAL_F_NAME) VALUES (@p0) RETURNING FILE_ID", "pump-" + iUid + ".pdf");
            // The CTE inserts the document type first and then uses its new id for the
            // SUBMITTAL_DET row. The submittal id is the uid.
            oTools.Execute("WITH T AS (INSERT INTO SUBMITTAL_DOC_TYPE (DOC_TYPE) VALUES ('Datasheet') RETURNING DOC_TYPE_ID) " +
                "INSERT INTO SUBMITTAL_DET (SUBMITTAL_ID, SUBMITTAL_FILE_ID, SUBMITTAL_DOC_TYPE_ID) SELECT @p0, @p1, DOC_TYPE_ID FROM T", iUid, iFile);
            string sMessage = string.Empty, sSubject = string.Empty;

            // The subject must show the submittal id, and the table must list the file name next
            // to its type.
            Assert.Equal(1, new MailTools(ref oTools).GenerateMessageandSubjectforSubmittalMail(1, iUid, "SU" + iUid, ref sMessage, ref sSubject, ref sErr));

            Assert.Equal("Submittal " + iUid + " received", sSubject);
            Assert.Matches("> File <.*> Type <.*>pump-" + iUid + "\\.pdf</span></td><td[^>]*><span[^>]*>Datasheet<", sMessage);
        }

        [Fact]
        public void ClientCommentsOnTwoDeliverablesGoOutAsOneBatchMail()
        {
            int iUid = Uid();
            string sCreator = NewUser("@example.com");
            // Each row names a client-comment document and the deliverable it was added against.
            DataTable oComments = new DataTable();
            oComments.Columns.Add("DOC_ID_ASSO", typeof(int));
            oComments.Columns.Add("DOC_NO_ASSO", typeof(string));
            oComments.Columns.Add("PARENT_DOC_NO", typeof(string));
            // Both comment documents have the same creator, so the two notes go to one recipient.
            for (int k = 1; k <= 2; k++)
                oComments.Rows.Add(NewDocument("CC-" + iUid + "-" + k, sCreator, sCreator), "CC-" + iUid + "-" + k, "D12-" + iUid + "-" + k);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oComments);

            // The DataSet overload must send one combined mail for the two rows rather than one
            // per document.
            Assert.Equal(1, new DocumentTools(ref oTools).SendMailForDocModification(oDs, DocumentTools.DocumentModificationType.Clientcomment_add, false, ref sErr));

            string sMail = Assert.Single(oSmtp.Received(1));
            Assert.Contains(MailOf(sCreator), sMail);
            Assert.Contains("Subject: Client comments have been added/modified for some documents.", sMail);
            for (int k = 1; k <= 2; k++)
                Assert.Contains("Client Comment 'CC-" + iUid + "-" + k + "' has been added against the deliverable 'D12-" + iUid + "-" + k + "'", sMail);
        }

        [Fact]
        public void WorkflowAlertIsMailedWhenItsDateHasComeAndThenMarked()
        {
            string sUser = NewUser("@example.com");
            int iDoc = NewDocument("D12-" + Uid(), "ADMIN", "ADMIN"), iTeam;
            // Mode 1 and one hour old. The routing is then given a recipient and an alert time an
            // hour in the past.
            int iRouting = NewRouting("DOC", iDoc, "Review", 1, 1, out iTeam);
            oTools.Execute("UPDATE WF_RUN_ROUTING_HISTORY SET SENT_TO = @p1, ALERT_DATE = GETDATE() - interval '1 hour' WHERE ROUTING_ID = @p0", iRouting, sUser);
            List<string> lsErrors = new List<string>();

            // The guided-alert run is made for the user named in SENT_TO.
            Assert.True(new MailTools(ref oTools).GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.Workflow_Alert_Guided, sUser, lsErrors), string.Join(";", lsErrors));

            Assert.Equal("Workflow Alert", Val("SELECT MB.SUBJECT FROM MAIL_BOX MB INNER JOIN MAIL_BOX_RECIPIENTS R ON R.MAIL_ID = MB.MAIL_ID WHERE R.LOGIN_NAME = @p0", sUser));
            // ALERT_STATUS 1 marks the routing as alerted after the mail is queued.
            Assert.Equal(1, Id("SELECT ALERT_STATUS FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID = @p0", iRouting));
        }

        [Fact]
        public void TransmittalIsMailedWithItsDocumentsAndFilesAttached()
        {
            int iUid = Uid();
            string sTo = NewUser("@example.com");
            int iDoc = NewDocument("D12-" + iUid, "ADMIN", "ADMIN");
            // The transmittal's own file id is a fixed number, as is the attachment's below. Both
            // must appear among the queued attachment rows.
            int iTrans = Id("INSERT INTO TRANSMITTAL_MST (TRANS_REF_NO, TRANS_CATEGORY, FILE_ID) VALUES (@p0, 1, 4343) RETURNING TRANS_ID", "TR-" + iUid);
            oTools.Execute("INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID, INT_REV_NO) VALUES (@p0, @p1, 0)", iTrans, iDoc);
            oTools.Execute("INSERT INTO TRANSMITTAL_ATTACHMENT (TRANS_ID, FILE_ID) VALUES (@p0, 4242)", iTrans);
            // iTransId is set on the tool before SendMail, as well as being passed as an argument.
            MailTools oMailTools = new MailTools(ref oTools) { iTransId = iTrans };

            // This overload takes a bool after the object kind and the transmittal id.
            Assert.Equal(1, oMailTools.SendMail("ADMIN", MailInfo(new[] { sTo }), "Transmittal TR-" + iUid, "Please find the documents.", 1, "TRANSMITTAL", true, iTrans,
                Shared.Enumerators.Mail.ExternalMailList.xTransmittal, ref sErr));

            string sMail = Assert.Single(oSmtp.Received(1));
            Assert.Contains(MailOf(sTo), sMail);
            Assert.Contains("Subject: Transmittal TR-" + iUid, sMail);
            // ORDER BY A.IDOC_ID = @p1 puts the non-document rows first (false sorts before true),
            // then sorts the text descending. The transmittal file "4343|1" comes first, then the
            // attachment "4242|0", then the document with DOC_ASSODOC 1.
            Assert.Equal(new[] { "4343|1", "4242|0", iDoc + "|1" }, oTools.Query("SELECT A.IDOC_ID || '|' || A.DOC_ASSODOC FROM MAIL_BOX_ATTACHMENTS A INNER JOIN MAIL_BOX M " +
                "ON M.MAIL_ID = A.MAIL_ID WHERE M.OBJECT_ID = @p0 AND M.OPERATION_ID = @p2 ORDER BY A.IDOC_ID = @p1, 1 DESC", iTrans, iDoc,
                (int)Shared.Enumerators.Mail.ExternalMailList.xTransmittal).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray());
        }

        // A correspondence awaiting its reply by sReplyDate (SQL), whose notification sets its date rule sRule to iValue
        // and, where sUser is given, goes to that user.
        private void Correspondence(string sReplyDate, string sRule, int iValue, string sUser)
        {
            // sReplyDate is spliced into the SQL text as an expression, not a parameter, so
            // callers pass SQL such as "GETDATE() + interval '2 days'".
            int iCorr = Id("INSERT INTO DOC_CORRESPONDENCE (IDOC_ID, REPLY_REQUIRED, REPLY_STATUS, EXPECTED_REPLY_RECEIPT_DATE) VALUES (@p0, 1, 0, " + sReplyDate + ") " +
                "RETURNING CORR_ID", NewDocument("C12-" + Uid(), "ADMIN", "ADMIN"));
            // sRule is spliced in as a column name, so it names which date rule iValue sets. The
            // subject and message are fixed for the queries of the tests.
            oTools.Execute("INSERT INTO CORR_NOTIFICATION (CORR_ID, " + sRule + ", SUBJECT, MESSGE) VALUES (@p0, @p1, 'Reply due', 'The reply is due today.')", iCorr, iValue);
            // When sUser is null, the correspondence has no notification users.
            if (sUser != null) oTools.Execute("INSERT INTO CORR_NOTIFICATION_USERS (CORR_ID, LOGIN_NAME) VALUES (@p0, @p1)", iCorr, sUser);
        }

        // Runs the reply-date escalation for sLoginName ("" for every user).
        private void EscalateReplyDates(string sLoginName)
        {
            // A fresh error list per run; a false result fails the test with the joined errors.
            List<string> lsErrors = new List<string>();
            Assert.True(new MailTools(ref oTools).GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.CheckEscalationForReplyDate, sLoginName, lsErrors), string.Join(";", lsErrors));
        }

        /// <summary>
        /// The reply date is today and the rule is SEND_MAIL_ON_REPLY_DATE, so the user must
        /// receive the notification's message.
        /// </summary>
        [Fact]
        public void CorrespondenceAwaitingItsReplyIsEscalatedToItsUsersOnTheReplyDate()
        {
            string sUser = NewUser("@example.com");
            Correspondence("GETDATE()", "SEND_MAIL_ON_REPLY_DATE", 1, sUser);

            EscalateReplyDates(sUser);

            // StartsWith allows extra text after the stored notification message.
            Assert.StartsWith("The reply is due today.", Val("SELECT MB.MESSAGE FROM MAIL_BOX MB INNER JOIN MAIL_BOX_RECIPIENTS R ON R.MAIL_ID = MB.MAIL_ID " +
                "WHERE R.LOGIN_NAME = @p0 AND MB.SUBJECT = 'Reply due'", sUser).ToString());
        }

        [Fact]
        public void TwoCorrespondencesAwaitingTheirReplyAreEscalatedInOneMailEachToTheirUser()
        {
            string sUser = NewUser("@example.com");
            // Two correspondences, each with its own notification for the same user.
            for (int k = 0; k < 2; k++) Correspondence("GETDATE()", "SEND_MAIL_ON_REPLY_DATE", 1, sUser);

            EscalateReplyDates(sUser);

            // One escalation run must queue one mail per correspondence: two recipient rows.
            Assert.Equal(2, Id("SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME = @p0", sUser));
        }

        [Fact]
        public void CorrespondenceAwaitingItsReplyIsEscalatedItsDaysBeforeTheReplyDate()
        {
            string sUser = NewUser("@example.com");
            // The reply is due in two days, and the notification asks for a mail two days before.
            Correspondence("GETDATE() + interval '2 days'", "DAYS_BEFORE_REPLY_DATE", 2, sUser);

            EscalateReplyDates(sUser);

            // Exactly one mail is queued for that user.
            Assert.Equal(1, Id("SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME = @p0", sUser));
        }

        [Fact]
        public void CorrespondenceNotYetDueIsNotEscalatedAfterADueOneWithoutUsers()
        {
            string sUser = NewUser("@example.com");
            // The rows come sorted by their DISTINCT columns: the one due today (a day after its reply date) first.
            Correspondence("GETDATE() - interval '1 day'", "DAYS_AFTER_REPLY_DATE", 1, null);
            // The same reply date, but a rule of two days after it, so this one is not yet due.
            Correspondence("GETDATE() - interval '1 day'", "DAYS_AFTER_REPLY_DATE", 2, sUser);

            // "" runs the escalation for every user rather than one login.
            EscalateReplyDates("");

            // The user of the not-yet-due correspondence must get nothing, even though it is
            // handled after a due one.
            Assert.Equal(0, Id("SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME = @p0", sUser));
        }

        [Fact]
        public void MeetingMailThatCannotBeQueuedFailsUnsent()
        {
            string sUser = NewUser("@example.com");
            int iMom = Id("INSERT INTO MOM_MASTER (MOM_REF_NO) VALUES (@p0) RETURNING MOM_ID", "MOM-" + Uid());
            // A one-table DataSet holding the recipient login, subject and message.
            DataSet oDs = new DataSet();
            oDs.Tables.Add().Columns.AddRange(new[] { new DataColumn("LOGIN_NAME"), new DataColumn("SUBJECT"), new DataColumn("MESSAGE") });
            // The message is left empty.
            oDs.Tables[0].Rows.Add(sUser, "Minutes", "");

            // The meeting overload must return -1, and no recipient row may be left for the user.
            Assert.Equal(-1, new MailTools(ref oTools).SendMail(oDs, "ADMIN", "MOM", iMom, ref sErr));
            Assert.Equal(0, Id("SELECT COUNT(*) FROM MAIL_BOX_RECIPIENTS WHERE LOGIN_NAME = @p0", sUser));
        }

        [Fact]
        public void DelayedMeetingItemIsMailedAsOftenAsItsEscalationAllows()
        {
            string sUser = NewUser("@example.com");
            int iMom = Id("INSERT INTO MOM_MASTER (MOM_REF_NO) VALUES (@p0) RETURNING MOM_ID", "MOM-" + Uid());
            // COMP_DATE a day back makes the item overdue.
            int iItem = Id("INSERT INTO MOM_DETAILS (MOM_ID, ITEM_DESCRIPTION, COMP_DATE) VALUES (@p0, 'Send the valve list', GETDATE() - interval '1 day') RETURNING ITEM_ID", iMom);
            oTools.Execute("INSERT INTO MOM_AI_ACTIONEE (MOM_ID, ITEM_ID, ACTIONEE) VALUES (@p0, @p1, 'ADMIN')", iMom, iItem);
            // The escalation user is alerted at an ALERT_INTERVAL of 24 and allows NO_OF_ALERTS 1.
            oTools.Execute("INSERT INTO MOM_ESCAL (MOM_ID, ITEM_ID, LOGIN_NAME, ALERT_INTERVAL, NO_OF_ALERTS) VALUES (@p0, @p1, @p2, 24, 1)", iMom, iItem, sUser);
            List<string> lsErrors = new List<string>();

            // Two runs, one right after the other; the second must not add a mail beyond the
            // allowed count.
            for (int i = 0; i < 2; i++)
                Assert.True(new MailTools(ref oTools).GetMail_Nucleus(Shared.Enumerators.Mail.GetMailParameters.CheckMOMEscalation, sUser, lsErrors), string.Join(";", lsErrors));

            // Assert.Single requires exactly one 'MOM Delayed' mail for the user, and its message
            // must carry the item description.
            Assert.Matches("ITEM DESCRIPTION *: *Send the valve list", Assert.Single(oTools.Query("SELECT MB.MESSAGE FROM MAIL_BOX MB INNER JOIN MAIL_BOX_RECIPIENTS R " +
                "ON R.MAIL_ID = MB.MAIL_ID WHERE R.LOGIN_NAME = @p0 AND MB.SUBJECT = 'MOM Delayed'", sUser).Rows.Cast<DataRow>())[0].ToString());
            // ALERT_COUNT records the one alert that was sent.
            Assert.Equal(1, Id("SELECT ALERT_COUNT FROM MOM_ESCAL WHERE ITEM_ID = @p0", iItem));
        }
    }
}

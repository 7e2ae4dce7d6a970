/*
 * Queues suite mails into MAIL_BOX with their recipient and attachment rows, and sends queued
 * mails out by SMTP. A caller fills the DataSet that GetSchema builds for an operation, and
 * MailOperations picks a path through KindOf. Queue writes the INPUT_MAIN rows and puts MAIL_ID
 * and BATCH_MAIL_ID back into them. SendMails reads queued mails back by MAIL_ID, turns each
 * recipient into an address and hands one message at a time to Send, while SetStatus records the
 * outcome on each MAIL_ID. Send errors are gathered into one list, and any entry in it makes the
 * call return Failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Shared.NucleusEnumerators;
using Operations = Shared.NucleusEnumerators.Mail.Operations;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The suite's mail queue. A mail is queued into MAIL_BOX (one row, FROM_USER the sender, with its MAIL_BOX_RECIPIENTS and MAIL_BOX_ATTACHMENTS):
    /// that is the internal mail the users read in the suite. The external mail goes out by SMTP (System.Net.Mail) to
    /// the server of the settings file (MAIL/SMTP_HOST, SMTP_PORT): internal recipients at their USER_MSTR.EXT_MAIL_ID,
    /// external ones at their address. The input of each operation is a DataSet whose tables GetSchema gives.
    /// </summary>
    public partial class cMail
    {
        /// <summary>
        /// Every query, statement, setting and error log of this class goes through this Tools.
        /// </summary>
        private Shared.Tools oTools;

        // Mails of this operation queued in one call share one BATCH_MAIL_ID and go out as one mail per recipient.
        private const int iBatchedOperation = (int)Shared.Enumerators.Mail.ExternalMailList.BULK_CLIENTCOMMENTS_MAIL;

        public cMail(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Queue only writes mails; QueueAndSend writes them and then sends them; Send sends mails
        /// already queued, by MAIL_ID; SendBatch sends every mail of a BATCH_MAIL_ID merged per
        /// recipient.
        /// </summary>
        private enum Kind { Queue, QueueAndSend, Send, SendBatch }

        /// <summary>
        /// Any operation not listed falls to Queue. As the switch stands, Operations.Queue maps to
        /// Send and QueueAsync to SendBatch, so GetSchema gives them the sending layouts.
        /// </summary>
        private static Kind KindOf(Operations eOperation)
        {
            switch (eOperation)
            {
                case Operations.SendMail: return Kind.QueueAndSend;
                case Operations.Queue:
                case Operations.SEND_MAIL_ASYNCHRONOUSLY:
                case Operations.SendExternalMails: return Kind.Send;
                case Operations.QueueAsync:
                case Operations.SEND_MAIL_ASYNCHRONOUSLY_BATCH: return Kind.SendBatch;
                default: return Kind.Queue;
            }
        }

        /// <summary>
        /// The empty input tables of the operation. Queueing (QueueExt, SEND_MAIL, SendMails, SendMail): INPUT_MAIN (one
        /// row per mail, PROCESS_ID joining its rows; MAIL_ID and BATCH_MAIL_ID come back filled), INPUT_MAIL_ATTACHMENT,
        /// INPUT_MAIL_RECIPIENTS_INTERNAL (LOGIN_NAME), INPUT_MAIL_RECIPIENTS_EXTERNAL (EXTERNAL_MAIL_ID); MAIL_MODE 0 to,
        /// 1 cc, 2 bcc. Sending queued mails: INPUT_MAIN (MAIL_ID, ...) or, for a batch, INPUT_MAIN (BATCH_MAIL_ID, SUBJECT).
        /// </summary>
        public ReturnCode_Nucleus GetSchema(Operations eOperation, ref DataSet roDs, ref string[] rsaMessages)
        {
            try
            {
                roDs = new DataSet();
                DataTable oMain = roDs.Tables.Add("INPUT_MAIN");
                oMain.Columns.Add("PROCESS_ID", typeof(int));
                // PROCESS_ID is in every layout and the rest depends on the path, so the tables a
                // caller fills must come from the same operation it later passes to
                // MailOperations.
                switch (KindOf(eOperation))
                {
                    case Kind.Send:
                        oMain.Columns.Add("MAIL_ID", typeof(int));
                        oMain.Columns.Add("EXT_MAIL_TYPE", typeof(int));
                        oMain.Columns.Add("SEND_RECEIVE", typeof(int));
                        break;
                    case Kind.SendBatch:
                        oMain.Columns.Add("BATCH_MAIL_ID", typeof(int));
                        oMain.Columns.Add("SUBJECT", typeof(string));
                        break;
                    default:
                        oMain.Columns.Add("SUBJECT", typeof(string));
                        oMain.Columns.Add("MESSAGE", typeof(string));
                        oMain.Columns.Add("OBJECT_ID", typeof(int));
                        oMain.Columns.Add("OBJECT_TYPE", typeof(int));
                        oMain.Columns.Add("PRIORITY", typeof(int));
                        oMain.Columns.Add("OPERATION_ID", typeof(int));
                        oMain.Columns.Add("EXT_MAIL_TYPE", typeof(int));
                        oMain.Columns.Add("MAIL_ID", typeof(int));
                        oMain.Columns.Add("BATCH_MAIL_ID", typeof(int));
                        DataTable oAttach = roDs.Tables.Add("INPUT_MAIL_ATTACHMENT");
                        oAttach.Columns.Add("PROCESS_ID", typeof(int));
                        oAttach.Columns.Add("IDOC_ID", typeof(int));
                        oAttach.Columns.Add("REV_NO", typeof(int));
                        oAttach.Columns.Add("DOC_ASSODOC", typeof(int));
                        DataTable oInternal = roDs.Tables.Add("INPUT_MAIL_RECIPIENTS_INTERNAL");
                        oInternal.Columns.Add("PROCESS_ID", typeof(int));
                        oInternal.Columns.Add("LOGIN_NAME", typeof(string));
                        oInternal.Columns.Add("MAIL_MODE", typeof(int));
                        DataTable oExternal = roDs.Tables.Add("INPUT_MAIL_RECIPIENTS_EXTERNAL");
                        oExternal.Columns.Add("PROCESS_ID", typeof(int));
                        oExternal.Columns.Add("EXTERNAL_MAIL_ID", typeof(string));
                        oExternal.Columns.Add("MAIL_MODE", typeof(int));
                        break;
                }
                roDs.AcceptChanges();
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                // Only the exception's message is given back, and nothing is logged here.
                rsaMessages = new[] { ex.Message };
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// Queues the mails of roDs (MAIL_ID / BATCH_MAIL_ID written back into INPUT_MAIN), sends queued mails, or both
        /// (SendMail). Returns Success, NO_DATA_FOUND when roDs holds no mail, or Failure with the reason last in
        /// rsaMessages.
        /// </summary>
        public ReturnCode_Nucleus MailOperations(Operations eOperation, ref DataSet roDs, ref string[] rsaMessages)
        {
            List<string> lsMessages = new List<string>();
            try
            {
                // Nothing is written on this path, and rsaMessages stays as the caller passed it.
                if (roDs == null || !roDs.Tables.Contains("INPUT_MAIN") || roDs.Tables["INPUT_MAIN"].Rows.Count == 0)
                    return ReturnCode_Nucleus.NO_DATA_FOUND;
                List<int> liMailIds = new List<int>();
                switch (KindOf(eOperation))
                {
                    case Kind.Send:
                        // Rows without a MAIL_ID are skipped, and a MAIL_ID with no MAIL_BOX row
                        // is dropped later in SendMails without any status.
                        foreach (DataRow oRow in roDs.Tables["INPUT_MAIN"].Rows)
                            if (oRow["MAIL_ID"] != DBNull.Value) liMailIds.Add(Convert.ToInt32(oRow["MAIL_ID"]));
                        SendMails(liMailIds, null, lsMessages);
                        break;
                    case Kind.SendBatch:
                        foreach (DataRow oRow in roDs.Tables["INPUT_MAIN"].Rows)
                        {
                            // Each batch row loads every MAIL_ID of its BATCH_MAIL_ID in id order
                            // and sends them merged under the row's SUBJECT. A null SUBJECT turns
                            // into an empty string, which still takes the batch path, because only
                            // a null subject means single mails.
                            if (oRow["BATCH_MAIL_ID"] == DBNull.Value) continue;
                            liMailIds = oTools.Query("SELECT MAIL_ID FROM MAIL_BOX WHERE BATCH_MAIL_ID = @p0 ORDER BY MAIL_ID",
                                Convert.ToInt32(oRow["BATCH_MAIL_ID"])).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
                            SendMails(liMailIds, oRow["SUBJECT"].ToString(), lsMessages);
                        }
                        break;
                    default:
                        // Queue writes the new ids into roDs itself, so the caller sees them after
                        // the call; for QueueAndSend the same ids are sent next.
                        liMailIds = Queue(roDs);
                        if (KindOf(eOperation) == Kind.QueueAndSend) SendMails(liMailIds, null, lsMessages);
                        break;
                }
                rsaMessages = lsMessages.ToArray();
                // Only SMTP failures reach lsMessages. A mail that has no address still counts as
                // success, with EXT_STATUS 0.
                return lsMessages.Count == 0 ? ReturnCode_Nucleus.Success : ReturnCode_Nucleus.Failure;
            }
            catch (Exception ex)
            {
                lsMessages.Add(ex.Message);
                rsaMessages = lsMessages.ToArray();
                oTools.ErrorLog(ex.ToString(), ex.Message, "MailOperations", "cMail", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>MailOperations on a worker thread: the caller goes on at once; failures are logged.</summary>
        public void MailOperationsAsync(Operations eOperation, ref DataSet roDs, ref string[] rsaMessages)
        {
            // The copy lets the caller change or reuse roDs at once. The ids that Queue writes
            // land in the copy and never reach the caller, and rsaMessages is left untouched.
            DataSet oDs = roDs == null ? null : roDs.Copy();
            Task.Run(() =>
            {
                string[] asMessages = null;
                // NO_DATA_FOUND is not a failure, so it is not logged.
                if (MailOperations(eOperation, ref oDs, ref asMessages) == ReturnCode_Nucleus.Failure)
                    oTools.ErrorLog(string.Join(Environment.NewLine, asMessages ?? new string[0]), "Mail not sent", "MailOperationsAsync", "cMail", "Nucleus_GateWay");
            });
        }

        /// <summary>A gateway message without its markup tags.</summary>
        public string RemoveMessageTag(string sMessage)
        {
            // Each tag becomes a space before the trim: <b>Hi</b><br>there gives " Hi  there",
            // then "Hi  there". Null gives an empty string.
            return Regex.Replace(sMessage ?? string.Empty, "<[^>]*>", " ").Trim();
        }

        /// <summary>Writes each INPUT_MAIN row with its recipients and attachments into MAIL_BOX*; gives the MAIL_IDs.</summary>
        private List<int> Queue(DataSet oDs)
        {
            List<int> liMailIds = new List<int>();
            DataTable oMain = oDs.Tables["INPUT_MAIN"];
            // -1 means no batch number has been drawn yet in this call. The sequence is read at
            // most once, so every batched row of one call shares one BATCH_MAIL_ID.
            int iBatchId = -1;
            foreach (DataRow oRow in oMain.Rows)
            {
                int iProcess = oTools.ConvertToInt(oRow["PROCESS_ID"]);
                int iOperation = oTools.ConvertToInt(oRow["OPERATION_ID"]);
                object oBatch = DBNull.Value;
                if (iOperation == iBatchedOperation)
                {
                    if (iBatchId < 0) iBatchId = oTools.ConvertToInt(oTools.Query("SELECT nextval('MAIL_BATCH_SEQ')").Rows[0][0]);
                    oBatch = iBatchId;
                }
                // FROM_USER is always the login of oTools, and OBJECT_TYPE goes in as text.
                // RETURNING gives the new MAIL_ID that links the child rows below.
                int iMailId = oTools.ConvertToInt(oTools.Query(
                    "INSERT INTO MAIL_BOX (BATCH_MAIL_ID, SUBJECT, MESSAGE, OBJECT_ID, OBJECT_TYPE, PRIORITY, OPERATION_ID, EXT_MAIL_TYPE, FROM_USER, MAIL_DATE) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, LOCALTIMESTAMP(0)) RETURNING MAIL_ID",
                    oBatch, oRow["SUBJECT"].ToString(), oRow["MESSAGE"].ToString(), oTools.ConvertToInt(oRow["OBJECT_ID"]),
                    oTools.ConvertToInt(oRow["OBJECT_TYPE"]).ToString(), oTools.ConvertToInt(oRow["PRIORITY"]), iOperation,
                    oTools.ConvertToInt(oRow["EXT_MAIL_TYPE"]), oTools.LoginName).Rows[0][0]);
                // Child rows are matched by PROCESS_ID, so two INPUT_MAIN rows with the same
                // PROCESS_ID each get every recipient and attachment of that number.
                foreach (DataRow r in Rows(oDs, "INPUT_MAIL_RECIPIENTS_INTERNAL", iProcess))
                    oTools.Execute("INSERT INTO MAIL_BOX_RECIPIENTS (MAIL_ID, LOGIN_NAME, MAIL_MODE) VALUES (@p0, @p1, @p2)",
                        iMailId, r["LOGIN_NAME"].ToString().Trim(), oTools.ConvertToInt(r["MAIL_MODE"]));
                foreach (DataRow r in Rows(oDs, "INPUT_MAIL_RECIPIENTS_EXTERNAL", iProcess))
                    oTools.Execute("INSERT INTO MAIL_BOX_RECIPIENTS (MAIL_ID, EXTERNAL_MAIL_ID, MAIL_MODE) VALUES (@p0, @p1, @p2)",
                        iMailId, r["EXTERNAL_MAIL_ID"].ToString().Trim(), oTools.ConvertToInt(r["MAIL_MODE"]));
                foreach (DataRow r in Rows(oDs, "INPUT_MAIL_ATTACHMENT", iProcess))
                    oTools.Execute("INSERT INTO MAIL_BOX_ATTACHMENTS (MAIL_ID, IDOC_ID, REV_NO, DOC_ASSODOC) VALUES (@p0, @p1, @p2, @p3)",
                        iMailId, oTools.ConvertToInt(r["IDOC_ID"]), oTools.ConvertToInt(r["REV_NO"]), oTools.ConvertToInt(r["DOC_ASSODOC"]));
                oRow["MAIL_ID"] = iMailId;
                // Rows that are not batched get DBNull here.
                oRow["BATCH_MAIL_ID"] = oBatch;
                liMailIds.Add(iMailId);
            }
            oMain.AcceptChanges();
            return liMailIds;
        }

        private static IEnumerable<DataRow> Rows(DataSet oDs, string sTable, int iProcess)
        {
            if (!oDs.Tables.Contains(sTable)) return new DataRow[0];
            // Deleted rows are skipped because reading their values throws. PROCESS_ID is compared
            // as text: a null PROCESS_ID becomes an empty string and never matches, while a stored
            // 3 matches iProcess 3.
            return oDs.Tables[sTable].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && Convert.ToString(r["PROCESS_ID"]) == iProcess.ToString());
        }

        /// <summary>
        /// Sends queued mails by SMTP: each mail on its own, or (with a batch subject) one mail per recipient holding the
        /// messages of all of them. Each mail's EXT_STATUS becomes 1 (sent), 0 (no recipient with an address) or -1.
        /// </summary>
        private void SendMails(List<int> liMailIds, string sBatchSubject, List<string> lsMessages)
        {
            if (liMailIds.Count == 0) return;
            List<Outgoing> oMails = new List<Outgoing>();
            foreach (int iMailId in liMailIds)
            {
                DataTable oMail = oTools.Query("SELECT MB.MAIL_ID, MB.SUBJECT, MB.MESSAGE, UM.EXT_MAIL_ID AS SENDER_MAIL_ID FROM MAIL_BOX MB " +
                    "LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = MB.FROM_USER WHERE MB.MAIL_ID = @p0", iMailId);
                if (oMail.Rows.Count == 0) continue;
                Outgoing o = new Outgoing { MailIds = { iMailId }, Subject = oMail.Rows[0]["SUBJECT"].ToString(), Body = oMail.Rows[0]["MESSAGE"].ToString(),
                    From = oMail.Rows[0]["SENDER_MAIL_ID"].ToString().Trim() };
                // The address is the recipient's own external address when it is not blank,
                // otherwise the EXT_MAIL_ID of its login. Recipients with neither are left out, so
                // a mail can end up with no recipients.
                DataTable oTo = oTools.Query("SELECT COALESCE(NULLIF(TRIM(R.EXTERNAL_MAIL_ID), ''), UM.EXT_MAIL_ID) AS ADDRESS, R.MAIL_MODE " +
                    "FROM MAIL_BOX_RECIPIENTS R LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = R.LOGIN_NAME WHERE R.MAIL_ID = @p0 ORDER BY R.RECIPIENT_ID", iMailId);
                foreach (DataRow r in oTo.Rows)
                {
                    string sAddress = r["ADDRESS"].ToString().Trim();
                    if (sAddress.Length > 0) o.Recipients.Add(new KeyValuePair<string, int>(sAddress, oTools.ConvertToInt(r["MAIL_MODE"])));
                }
                oMails.Add(o);
            }
            if (sBatchSubject != null)
            {
                // One mail per address, holding the messages of every mail of the batch that goes to it.
                List<Outgoing> oByRecipient = new List<Outgoing>();
                // Mails are grouped by the first recipient of each merged mail, compared without
                // case, and the mode is reset to 0, so cc and bcc recipients of a batch get it as
                // To. Example: mail 7 to a@x and b@x plus mail 8 to A@X give a@x with the bodies
                // of 7 and 8 and MailIds 7 and 8, then b@x with the body of 7.
                foreach (Outgoing o in oMails)
                    foreach (KeyValuePair<string, int> r in o.Recipients)
                    {
                        Outgoing oTo = oByRecipient.FirstOrDefault(x => string.Equals(x.Recipients[0].Key, r.Key, StringComparison.OrdinalIgnoreCase));
                        // The merged mail keeps the From of the first mail that reaches this
                        // address.
                        if (oTo == null) oByRecipient.Add(oTo = new Outgoing { Subject = sBatchSubject, From = o.From, Recipients = { new KeyValuePair<string, int>(r.Key, 0) } });
                        // Joining with <BR><BR> also makes Send treat the merged body as HTML.
                        oTo.Body += (oTo.Body.Length > 0 ? "<BR><BR>" : string.Empty) + o.Body;
                        if (!oTo.MailIds.Contains(o.MailIds[0])) oTo.MailIds.Add(o.MailIds[0]);
                    }
                // Mails with no address appear in no merged mail, so their status 0 is set here.
                foreach (int iMailId in oMails.Where(o => o.Recipients.Count == 0).SelectMany(o => o.MailIds)) SetStatus(iMailId, 0, null);
                oMails = oByRecipient;
            }
            foreach (Outgoing o in oMails)
            {
                string sErr = o.Recipients.Count == 0 ? null : Send(o);
                if (sErr != null) lsMessages.Add(sErr);
                // A mail that is in several merged mails gets its status set once per send, and
                // the last write stands; in the example above, mail 7 keeps the result for b@x.
                foreach (int iMailId in o.MailIds) SetStatus(iMailId, o.Recipients.Count == 0 ? 0 : sErr == null ? 1 : -1, sErr);
            }
        }

        /// <summary>
        /// One SMTP message to build. MailIds are the MAIL_BOX rows whose status follows it, and
        /// each recipient pairs an address with its MAIL_MODE.
        /// </summary>
        private sealed class Outgoing
        {
            public List<int> MailIds = new List<int>();
            public string Subject = string.Empty, Body = string.Empty, From = string.Empty;
            public List<KeyValuePair<string, int>> Recipients = new List<KeyValuePair<string, int>>();
        }

        /// <summary>Sends one mail by SMTP; gives null, or the reason it failed.</summary>
        private string Send(Outgoing o)
        {
            try
            {
                using (MailMessage oMessage = new MailMessage())
                using (SmtpClient oSmtp = new SmtpClient(oTools.MailServer, oTools.MailPort))
                {
                    // The sender's own address is used first, then the MAIL/FROM setting. A bad
                    // address throws inside the try and comes back as the failure text.
                    oMessage.From = new MailAddress(o.From.Length > 0 ? o.From : oTools.Setting("MAIL", "FROM", "dms@localhost"));
                    foreach (KeyValuePair<string, int> r in o.Recipients)
                    {
                        // MAIL_MODE 1 is cc and 2 is bcc; any other value, 0 included, goes to To.
                        if (r.Value == 1) oMessage.CC.Add(r.Key);
                        else if (r.Value == 2) oMessage.Bcc.Add(r.Key);
                        else oMessage.To.Add(r.Key);
                    }
                    // Runs of whitespace, line breaks included, become one space, because
                    // MailMessage rejects line breaks in a subject.
                    oMessage.Subject = Regex.Replace(o.Subject, @"\s+", " ").Trim();
                    oMessage.Body = o.Body;
                    // The body goes out as HTML only when it holds one of these tags; otherwise it
                    // goes as plain text.
                    oMessage.IsBodyHtml = Regex.IsMatch(o.Body, @"<\s*(br|p|div|table|a|b|span|html)\b", RegexOptions.IgnoreCase);
                    oMessage.SubjectEncoding = oMessage.BodyEncoding = Encoding.UTF8;
                    oSmtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                    oSmtp.Send(oMessage);
                }
                return null;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "Send", "cMail", "Nucleus_GateWay");
                // SendMails stores this text as EXT_REMARKS and adds it to the call's messages.
                return ex.Message;
            }
        }

        private void SetStatus(int iMailId, int iStatus, string sRemarks)
        {
            // EXT_SENT_ON is set for every outcome, so it records the attempt, not a delivery.
            oTools.Execute("UPDATE MAIL_BOX SET EXT_STATUS = @p1, EXT_REMARKS = @p2, EXT_SENT_ON = LOCALTIMESTAMP(0) WHERE MAIL_ID = @p0", iMailId, iStatus, sRemarks);
        }
    }
}

using System;
using System.Data;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cWorkBreakdownStructure: the plan notifications that MailTools.GetMail_Nucleus (the mail scheduler) has sent.</summary>
    public partial class cWorkBreakdownStructure
    {
        /// <summary>
        /// Mails the plan notifications that are due: each user notified of a task (ALRARO_NOTIFICATION) gets, once, the
        /// mail its plan sets for an event the task has reached (ALRARO_NOTIFICATION_CONTENTS.MAIL_EVENT 0: the task is
        /// scheduled, STATUS 1 to 3; 1, the ACO notification: the task is actually completed, ACT_FINISH_DATE set or
        /// STATUS 4 closed), its placeholders filled for the task. All sends every event, ACO_Notification event 1 only;
        /// a login name limits them to that user. What was mailed is kept in ALRARO_NOTIFICATION_MAILED and given in roDs
        /// as NOTIFICATIONS (TASK_ID, LOGIN_NAME, MAIL_EVENT, MAIL_ID). Returns Successs, or Failure with rsErr set.
        /// </summary>
        public ReturnCode_Nucleus ProcessALRARONotification(string sLoginName, WorkbreakdownStructure.NotificationEvent eEvent, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oDue = oTools.Query("SELECT N.TASK_ID, N.LOGIN_NAME, C.MAIL_EVENT, C.MAIL_SUBJECT, C.MAIL_MESSAGE FROM ALRARO_NOTIFICATION N "
                    + "INNER JOIN ALRARO_DETAILS D ON D.TASK_ID = N.TASK_ID INNER JOIN ALRARO_NOTIFICATION_CONTENTS C ON C.ALRARO_ID = D.ALRARO_ID "
                    + "WHERE (@p0 = '' OR N.LOGIN_NAME = @p0) AND (@p1 = 0 OR C.MAIL_EVENT = 1) "
                    + "AND ((C.MAIL_EVENT = 0 AND D.STATUS BETWEEN 1 AND 3) OR (C.MAIL_EVENT = 1 AND (D.ACT_FINISH_DATE IS NOT NULL OR D.STATUS = 4))) "
                    + "AND NOT EXISTS (SELECT 1 FROM ALRARO_NOTIFICATION_MAILED M WHERE M.TASK_ID = N.TASK_ID AND M.LOGIN_NAME = N.LOGIN_NAME "
                    + "AND M.MAIL_EVENT = C.MAIL_EVENT) ORDER BY N.TASK_ID, C.MAIL_EVENT, N.LOGIN_NAME", (sLoginName ?? string.Empty).Trim(), (int)eEvent);
                DataTable oMailed = new DataTable("NOTIFICATIONS");
                oMailed.Columns.Add("TASK_ID", typeof(int));
                oMailed.Columns.Add("LOGIN_NAME", typeof(string));
                oMailed.Columns.Add("MAIL_EVENT", typeof(int));
                oMailed.Columns.Add("MAIL_ID", typeof(int));
                string sFailed = null;
                cMail oMail = new cMail(ref oTools);
                cUtilities oUtilities = new cUtilities(ref oTools);
                foreach (DataRow oRow in oDue.Rows)
                {
                    int iTaskId = Convert.ToInt32(oRow["TASK_ID"]);
                    string[] asTexts = { Convert.ToString(oRow["MAIL_SUBJECT"]), Convert.ToString(oRow["MAIL_MESSAGE"]) };
                    string sErr = string.Empty;
                    string[] asMessages = null;
                    DataSet oDsMail = null;
                    if (oUtilities.MailMessageInterpreter(ref asTexts, (int)Nucleus_Objects.Task, iTaskId, ref sErr) != ReturnCode_Nucleus.Success
                        || oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref oDsMail, ref asMessages) != ReturnCode_Nucleus.Success)
                    {
                        sFailed = sFailed ?? sErr;
                        continue;
                    }
                    oDsMail.Tables["INPUT_MAIN"].Rows.Add(1, asTexts[0], asTexts[1], iTaskId, (int)Nucleus_Objects.Task, 0,
                        (int)Shared.Enumerators.Mail.ExternalMailList.Workflows_Plan);
                    oDsMail.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(1, oRow["LOGIN_NAME"], 0);
                    if (oMail.MailOperations(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref oDsMail, ref asMessages) != ReturnCode_Nucleus.Success)
                    {
                        sFailed = sFailed ?? string.Join("; ", asMessages ?? new string[0]);
                        continue;
                    }
                    oTools.Execute("INSERT INTO ALRARO_NOTIFICATION_MAILED (TASK_ID, LOGIN_NAME, MAIL_EVENT, MAIL_ID, MAILED_ON) VALUES (@p0, @p1, @p2, @p3, GETDATE())",
                        iTaskId, oRow["LOGIN_NAME"], oRow["MAIL_EVENT"], oDsMail.Tables["INPUT_MAIN"].Rows[0]["MAIL_ID"]);
                    oMailed.Rows.Add(iTaskId, oRow["LOGIN_NAME"], oRow["MAIL_EVENT"], oDsMail.Tables["INPUT_MAIN"].Rows[0]["MAIL_ID"]);
                }
                roDs = new DataSet();
                roDs.Tables.Add(oMailed);
                if (sFailed == null) return ReturnCode_Nucleus.Successs;
                rsErr = sFailed;
                return ReturnCode_Nucleus.Failure;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ProcessALRARONotification", "cWorkBreakdownStructure", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }
    }
}

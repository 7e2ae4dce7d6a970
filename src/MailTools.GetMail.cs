/*
 * Runs one scheduled notification pass, picked by a GetMailParameters value, that finds due
 * correspondence reply dates, delayed MOM items, overdue workflow stages or pending workflow
 * alerts, and mails each affected user through SendMail_Nucleus. Each mail pass reads candidate
 * rows with oTools.GetData, refills the shared recipient set dsMainGroup for each row and sends.
 * It then records a marker so later runs skip the row: ALERT_COUNT or a WF_MAIL_ESCAL_USERS row
 * after a successful send, or ALERT_STATUS for every alert row. The ALRARO and ACO passes hand
 * their work to cWorkBreakdownStructure instead. Errors gather in a local list and reach rsError
 * in the finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System;
using Nucleus_GateWay;
using Shared;
using Shared.NucleusEnumerators;
using Shared.Enumerators;
using Shared.Enumerators.Mail;

namespace Utilities
{
    public partial class MailTools
    {

        /// <summary>
        /// This function is used to send the escalation and alert mails
        /// </summary>
        /// <param name="eOperationType">Operation Type to be performed</param>
        /// <param name="sLoginName">Login Name of User</param>
        /// <param name="rsError">Contains the Error if any Occured</param>
        /// <returns>True if Success, False if Failure</returns>

        public bool GetMail_Nucleus(GetMailParameters eOperationType, string sLoginName, List<string> rsError)
        {
            // Runs one notification check, chosen by eOperationType, and mails every recipient
            // whose alert or escalation is due. sLoginName limits most checks to that one user; an
            // empty or blank name runs the check for all users. It returns true when the chosen
            // check finishes without an exception, even if single mails failed. Errors from mail
            // sending and from the ALRARO calls are joined into one entry of rsError.
            DataSet oDSTalmetor = null;
            // Holds the CORR_NOTIFICATION_USERS rows of one correspondence in the reply-date
            // check. It is fetched again for every row that turns out to be due, so it always
            // describes the correspondence currently being handled.
            DataSet oDSNotificationUsr = null;
            // Holds the one-cell COUNT(*) result of each WF_MAIL_ESCAL_USERS lookup in the
            // workflow escalation checks. Only Rows[0][0] is read, and it is compared as text with
            // "0".
            DataSet oDSToUsr = null;
            // Recipient set passed to SendMail_Nucleus. The mail checks clear and refill its first
            // table for each row, so at the moment of a send it holds only the recipients of the
            // current row.
            DataSet dsMainGroup = null;
            DataSet oDsEscalationProperties = null;
            // Receives the INPUT_MAIN and INPUT_ROUTING_DETAILS tables from cWorkFlow.GetSchema in
            // the two alert checks. Rows are then added to it and the whole set is passed to
            // WFProcess in one call.
            DataSet oDsSchema = new DataSet();
            // Two-column recipient table that SendMail_Nucleus reads. It is built once at the
            // start of the try and reused for every mail.
            DataTable dtGroupList= null;
            // Scratch row for the recipient table. A new row is made for every mail and added
            // after the table is cleared.
            DataRow drGroup =  null;
            // Parsed COMP_DATE of the current MOM item. It is used only to print the scheduled
            // date in the mail text.
            DateTime dtGetdate;
            // Reused across checks: the expected reply date in the correspondence check, then the
            // planned or forecast finish date in the workflow checks. TryParse writes
            // DateTime.MinValue when it fails, so a value from the previous row never survives a
            // failed parse.
            DateTime dtScheduledDate;

            // Receives the output of ExecuteSQL for the insert statements. After a failed workflow
            // alert update it is overwritten with asMailListMode.
            string[] sSQL = new string[1];
            // Rebuilt before each data call. Statements sent to GetData carry the "*, " prefix.
            // The IF NOT EXISTS inserts and the ALERT_COUNT update, which go to ExecuteSQL, have
            // no prefix.
            string sQuery = string.Empty;
            string sSender = string.Empty;
            // Mail subject. It is fixed per case in the MOM and alert checks. In the workflow
            // checks it is chosen per row from the ESCALATION column or taken from
            // GetEscalationMailMessage.
            string sSubject = string.Empty;
            // Mail body for the current row. It is built from sList through AlignText, filled by
            // GetEscalationMailMessage, or set to a fixed text naming the object type.
            string sMessage = string.Empty;
            // Result returned at the end. It only becomes true after the switch completes. The
            // early return in the MOM check bypasses it and yields true directly.
            bool bRetVal = false;
            // Result of the latest SendMail_Nucleus call. It decides whether the counter or marker
            // for that row is written.
            bool bMailSent = false;
            // Due flag for the current correspondence row. Any of the three reply-date rules may
            // set it.
            bool bSecurity = false;
            // Return code of the latest GetData or ExecuteSQL call. The reply-date check needs a
            // value above 0, and the per-row COUNT lookups need exactly 1.
            int iRetVal = -1;
            // Output array of cWorkFlow.GetSchema and WFProcess in the alert checks. It is passed
            // by ref to both calls.
            string[] asMailListMode = null;
            // PROCESS_ID counter for the alert batch. Only one case runs per call, so the counter
            // never carries numbers from one alert batch into another.
            int iMaxCount = 0;
            // Ids of the current alert row, parsed from its RUN_ID, ROUTING_ID and ROUTING_SUB_ID
            // columns and written into the schema rows handed to WFProcess.
            int iRunID = -1;
            int iRoutingID = -1;
            int iRoutingSubId = -1;

            // Created only in the ALRARO and ACO cases, each of which builds its own instance over
            // oTools.
            cWorkBreakdownStructure oWorkBreakDown = null;
            // Empty dataset handed by ref to ProcessALRARONotification in the ALRARO and ACO
            // cases.
            DataSet oDSOptions = null;
            // Set to a process description at the start of each check and passed by ref to every
            // data call. Only the ALRARO and ACO cases copy its value into the error list.
            string sErrMsg = string.Empty;
            // Collects error texts. SendMail_Nucleus receives it by ref, the ALRARO and ACO cases
            // add sErrMsg, and the catch adds the exception message. The finally block merges it
            // into rsError.
            List<string> sRetError = new List<string>();
            List<string> asFrom = new List<string>();
            // Lines of a mail body. AlignText later joins them into one message.
            List<string> sList = new List<string>();
            // Statement batch for the next data call. Every call here sends a batch of exactly one
            // statement.
            List<string> asSQL = null;

            // The outer try exists for its finally block. That block reports errors and drops
            // references on every exit, including the early return in the MOM check and the path
            // through the catch.
            try
            {
                // The inner try turns any exception into an entry in sRetError, so the method
                // returns false instead of throwing to its caller.
                try
                {
                    // Every mail sent by this method uses this fixed sender name.
                    sSender = "Wrench Admin";
                    // This list must exist before the switch. Both alert cases call asSQL.Add
                    // without creating a list of their own.
                    asSQL = new List<string>();
                    dtGroupList = new DataTable();
                    // The recipient table passed to SendMail_Nucleus needs exactly these two
                    // columns. CC is 0 for a direct recipient.
                    dtGroupList.Columns.Add("CC", typeof (int));
                    dtGroupList.Columns.Add("LOGIN_NAME", typeof (string));
                    dtGroupList.AcceptChanges();
                    // The recipient table is wrapped in a DataSet because dsMainGroup is what each
                    // SendMail_Nucleus call receives. The cases reach the table as
                    // dsMainGroup.Tables[0].
                    dsMainGroup = new DataSet();
                    dsMainGroup.Tables.Add(dtGroupList);
                    dsMainGroup.AcceptChanges();

                    // Exactly one check runs per call. A value with no matching case runs nothing,
                    // and the method still returns true.
                    switch (eOperationType)
                    {
                            #region CheckEscalationForReplyDate

                        case GetMailParameters.CheckEscalationForReplyDate:
                            // This subject is not what the sends below use. Each correspondence
                            // mail takes its subject and text from its own CORR_NOTIFICATION row.
                            sSubject = "Correspondence escalations";
                            // The backslashes are escaped in this C# literal, so "\\n\\r" puts a
                            // backslash followed by n or r into the text, not a line break. The
                            // same pattern recurs in the other process descriptions.
                            sErrMsg = "Process : Checking for Correspondence escalations\\n\\rProcess started at : " +
                                      DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                            // Every query handed to GetData in this method starts with the same
                            // "*, " prefix, so keep it on any new query. REPLY_REQUIRED=1 and
                            // REPLY_STATUS=0 keep only correspondence that still awaits a reply.
                            // Style 101 returns the reply date as a date-only mm/dd/yyyy string,
                            // so the parsed value has no time part.
                            sQuery = "*, SELECT DISTINCT SEND_MAIL_ON_REPLY_DATE, ISNULL(DAYS_AFTER_REPLY_DATE,0) AS DAYS_AFTER_REPLY_DATE, ISNULL(DAYS_BEFORE_REPLY_DATE,0) AS DAYS_BEFORE_REPLY_DATE,       \r\n" +
                                     "                                        CORR_NOTIFICATION.SUBJECT, CORR_NOTIFICATION.MESSGE,CONVERT(VARCHAR,EXPECTED_REPLY_RECEIPT_DATE,101) AS EXPECTED_REPLY_RECEIPT_DATE,CORR_NOTIFICATION.CORR_ID ,IDOC_ID      \r\n" +
                                     "                                        FROM DOC_CORRESPONDENCE \t\t\t\t\t\t\t      \r\n" +
                                     "                                        INNER JOIN CORR_NOTIFICATION ON DOC_CORRESPONDENCE.CORR_ID = CORR_NOTIFICATION.CORR_ID \t\t\t\t\t\t\t\r\n" +
                                     "                                        AND REPLY_REQUIRED=1 AND EXPECTED_REPLY_RECEIPT_DATE IS NOT NULL AND REPLY_STATUS=0";

                            //If Login Name Passed
                            if (sLoginName.Trim().Length > 0)
                                sQuery += "\r\n                                        INNER JOIN CORR_NOTIFICATION_USERS CNU ON CNU.CORR_ID=CORR_NOTIFICATION.CORR_ID       \r\n" +
                                          "                                        AND CNU.LOGIN_NAME= N'" + sLoginName.Replace("'", "''") + "'";

                            asSQL = new List<string>();
                            asSQL.Add(sQuery);

                            // With a login name, the extra inner join on CORR_NOTIFICATION_USERS
                            // keeps only correspondence that lists that user. DISTINCT collapses
                            // repeated rows that the joins produce for the same correspondence.
                            iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSTalmetor, ref sErrMsg);

                            asSQL = null;

                            //To get the Reply date
                            if ((iRetVal > 0) && (oDSTalmetor != null) && (oDSTalmetor.Tables.Count > 0) && (oDSTalmetor.Tables[0].Rows.Count > 0))
                            {
                                // Each correspondence row is judged by its own dates. At most one
                                // rule can match on a given day, because the three rules need the
                                // reply date to be today, in the past, or still to come.
                                for (int j = 0; j < oDSTalmetor.Tables[0].Rows.Count; j++)
                                {
                                    // Reset for every row, so the reply-date rule of one row never
                                    // carries over to the next.
                                    bool bSendOnReplyDate = false;
                                    // If the date does not parse, dtScheduledDate stays
                                    // DateTime.MinValue. The later checks then compare against
                                    // that value. A mail goes out on the reply date itself only
                                    // when SEND_MAIL_ON_REPLY_DATE is 1.
                                    if ((DateTime.TryParse(oDSTalmetor.Tables[0].Rows[j]["EXPECTED_REPLY_RECEIPT_DATE"].ToString(),out dtScheduledDate)) && (dtScheduledDate.Date.Equals(DateTime.Now.Date)))
                                    {
                                        // The flag is compared as text, so the column must read
                                        // exactly "1". Any other value, including an empty one,
                                        // means no mail on the reply date itself.
                                        bSendOnReplyDate = ((oDSTalmetor.Tables[0].Rows[j]["SEND_MAIL_ON_REPLY_DATE"].ToString() == "1"));
                                    }

                                    if (bSendOnReplyDate)
                                    {
                                        bSecurity = true;
                                    }

                                    // Sends once, on the day that is exactly DAYS_AFTER_REPLY_DATE
                                    // days after a reply date already passed. Example: reply date
                                    // 10/03, DAYS_AFTER 3, so the mail goes out on 13/03 only. The
                                    // SQL ISNULL makes a missing value 0, which never matches a
                                    // past date.
                                    if ((dtScheduledDate.Date.CompareTo(DateTime.Now.Date) < 0) && (DateTime.Now.Date.Equals(dtScheduledDate.AddDays(double.Parse(oDSTalmetor.Tables[0].Rows[j]["DAYS_AFTER_REPLY_DATE"].ToString() ?? "0")))))
                                    {
                                        // A fractional day count such as 1.5 would shift the date
                                        // by 36 hours. The result then has a time part and never
                                        // equals today's midnight, so that row never matches.
                                        // double.Parse throws on text that is not a number, and
                                        // the catch then ends the whole check.
                                        bSecurity = true;
                                    }

                                    // Sends once, on the day that is exactly
                                    // DAYS_BEFORE_REPLY_DATE days before a reply date still to
                                    // come. A missing value is 0, which never matches.
                                    if ((dtScheduledDate.Date.CompareTo(DateTime.Now.Date) > 0) && (DateTime.Now.Date.Equals(dtScheduledDate.AddDays(-double.Parse(oDSTalmetor.Tables[0].Rows[j]["DAYS_BEFORE_REPLY_DATE"].ToString() ?? "0")))))
                                    {
                                        // Example: reply date 20/03 with DAYS_BEFORE_REPLY_DATE 2
                                        // matches only on 18/03, because 20/03 minus 2 days equals
                                        // today only on that day.
                                        bSecurity = true;
                                    }

                                    // bSecurity is set by any of the three date rules above. It is
                                    // cleared again once the row is handled.
                                    if (bSecurity)
                                    {
                                          #region LoginName
                                        //To get the login names who are associated to that particular corrid
                                        sQuery = "*, SELECT LOGIN_NAME, 0 CC FROM CORR_NOTIFICATION_USERS WHERE CORR_ID=" + oDSTalmetor.Tables[0].Rows[j]["CORR_ID"].ToString();

                                        asSQL = new List<string>();
                                        asSQL.Add(sQuery);

                                        // Fetches every notification user of this correspondence.
                                        // The selected "0 CC" column gives the result the same two
                                        // columns as the recipient table, so it can stand in for
                                        // dsMainGroup.
                                        iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSNotificationUsr, ref sErrMsg);

                                        // If this correspondence has no notification users or the
                                        // lookup fails, nothing is sent, but bSecurity is still
                                        // cleared further down.
                                        if ((iRetVal > 0) && (oDSNotificationUsr != null) && (oDSNotificationUsr.Tables.Count > 0) && (oDSNotificationUsr.Tables[0].Rows.Count > 0))
                                        {
                                            // With a login name, only that user's row is copied
                                            // into the emptied recipient table. Without one, the
                                            // whole user list becomes the recipient set.
                                            if (sLoginName.Trim().Length > 0 &&
                                                oDSNotificationUsr.Tables[0].Select("LOGIN_NAME = '" + sLoginName.Replace("'", "''") + "'").Length != 0)
                                            {
                                                // The recipient table is emptied first so that only
                                                // the named user receives this mail.
                                                dsMainGroup.Tables[0].Rows.Clear();
                                                // Select runs again with the same escaped filter.
                                                // Taking element [0] means a login listed twice
                                                // still yields one recipient. ImportRow keeps the
                                                // row's CC value of 0.
                                                dsMainGroup.Tables[0].ImportRow(oDSNotificationUsr.Tables[0].Select("LOGIN_NAME = '" + sLoginName.Replace("'", "''") + "'")[0]);
                                            }
                                            else
                                                dsMainGroup = oDSNotificationUsr;

                                            #endregion 

                                            // IDOC_ID of the correspondence is the object id.
                                            // Convert.ToInt32 throws on a value that is not a
                                            // number, which ends the check. No marker is written
                                            // after this send. Each date rule matches on a single
                                            // calendar day, so a run on a later day will not pick
                                            // the row again by the same rule.
                                            bMailSent = SendMail_Nucleus(0, Nucleus_Objects.Document,
                                                                       Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["IDOC_ID"].ToString() ?? "0"),
                                                                       ExternalMailList.Correspondence_Escalation_Mail, dsMainGroup,
                                                                       sSender,
                                                                       oDSTalmetor.Tables[0].Rows[j]["SUBJECT"].ToString(),
                                                                       oDSTalmetor.Tables[0].Rows[j]["MESSGE"].ToString(), null, 0,
                                                                       ref sRetError, false);
                                        }

                                        // Cleared so the next correspondence row is judged
                                        // only by its own dates.
                                        bSecurity = false;
                                    }
                                    
                                }
                            }

                            break;

                        #endregion
                            #region CheckMOMEscalation
                        case GetMailParameters.CheckMOMEscalation:
                            // The result of this check's query is used without looking at iRetVal.
                            // Only null or empty data stops the check.
                            sErrMsg = "Process : Checking for MOM escalations\\n\\rProcess started at : " +
                                       DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                            //To get the details of momID,momItemId,Displayname,login_name of escal_mom whose status is 1
                            sSubject = "MOM Delayed";
                            // An item qualifies once its completion date lies within
                            // ALERT_INTERVAL hours from now, or has already passed. Example:
                            // ALERT_INTERVAL 24 picks up items due within the next day as well as
                            // overdue ones.
                            sQuery = "*, SELECT MOM_AI_ACTIONEE.ACTIONEE, MOM_ESCAL.LOGIN_NAME, MOM_ESCAL.ALERT_INTERVAL, MOM_ESCAL.NO_OF_ALERTS,      \r\n" +
                                     "                                              MOM_ESCAL.MOM_ID, MOM_ESCAL.ITEM_ID, MOM_DETAILS.ITEM_DESCRIPTION, MOM_DETAILS.COMP_DATE      \r\n" +
                                     "                                              FROM MOM_DETAILS       \r\n" +
                                     "                                              INNER JOIN MOM_ESCAL ON  MOM_DETAILS.MOM_ID = MOM_ESCAL.MOM_ID  AND  MOM_DETAILS.ITEM_ID = MOM_ESCAL.ITEM_ID AND        \r\n" +
                                     "                                              DATEADD(hour, MOM_ESCAL.ALERT_INTERVAL, GETDATE()) >= MOM_DETAILS.COMP_DATE ";

                            //If Login Name Passed
                            if (sLoginName.Trim().Length > 0)
                                sQuery += " AND MOM_ESCAL.LOGIN_NAME= N'" + sLoginName.Replace("'", "''") + "'";

                            // STATUS = 1 keeps only active escalations. ALERT_COUNT < NO_OF_ALERTS
                            // limits how often one item is mailed. Example: NO_OF_ALERTS 3 stops
                            // mails after the third successful send, because the count rises at
                            // each send below.
                            sQuery += " INNER JOIN MOM_AI_ACTIONEE ON  MOM_DETAILS.MOM_ID = MOM_AI_ACTIONEE.MOM_ID       \r\n" +
                                      "                                              AND  MOM_DETAILS.ITEM_ID = MOM_AI_ACTIONEE.ITEM_ID        \r\n" +
                                      "                                              WHERE  MOM_ESCAL.STATUS = 1 AND  MOM_ESCAL.ALERT_COUNT < MOM_ESCAL.NO_OF_ALERTS";

                            asSQL = new List<string>();
                            asSQL.Add(sQuery);

                            // ALERT_INTERVAL only widens the window in which an item is picked up.
                            // Nothing here records when the last mail went out.
                            iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSTalmetor, ref sErrMsg);

                            asSQL = null;
                            //If no rows found
                            if ((oDSTalmetor == null) || (oDSTalmetor.Tables.Count == 0) || (oDSTalmetor.Tables[0].Rows.Count == 0))
                            {
                                // With nothing to escalate, the method returns success at once.
                                // The finally block still runs.
                                return true;
                            }
                            // Output array for the ALERT_COUNT updates in this check.
                            string[] s = new string[1];
                            //To get the scheduled date of the particular momitemid
                            for (int j = 0; j < oDSTalmetor.Tables[0].Rows.Count; j++)
                            {
                                // An unparseable COMP_DATE is shown as DateTime.MinValue in the
                                // mail.
                                DateTime.TryParse(oDSTalmetor.Tables[0].Rows[j]["COMP_DATE"].ToString(), out dtGetdate);

                                //For Creating Mail Message
                                sList = new List<string>();
                                sList.Add("The following mom is delayed");
                                // Values go into the text as stored. A database NULL turns into an
                                // empty string, which leaves just the label.
                                sList.Add("ITEM DESCRIPTION:" + oDSTalmetor.Tables[0].Rows[j]["ITEM_DESCRIPTION"].ToString());
                                sList.Add("ACTIONEE:" + oDSTalmetor.Tables[0].Rows[j]["ACTIONEE"].ToString());
                                // hh.mmtt gives a 12-hour time with AM/PM, for example 02.30PM.
                                sList.Add("SCHEDULED DATE:" + dtGetdate.ToString("dd/MM/yyyy hh.mmtt"));
                                // AlignText lines the entries up on the ":" separator.
                                sMessage = CNucleusTools.AlignText(sList, ":");
                                // Clearing first keeps the previous item's recipient out of this
                                // mail. The mail goes to the escalation row's LOGIN_NAME. The
                                // ACTIONEE appears only in the text.
                                dsMainGroup.Tables[0].Rows.Clear();
                                drGroup = dsMainGroup.Tables[0].NewRow();
                                drGroup["LOGIN_NAME"] = oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString();
                                drGroup["CC"] = 0;
                                dsMainGroup.Tables[0].Rows.Add(drGroup);

                                // MOM_ID is the object id. ITEM_ID is used only in the counter
                                // update, so two delayed items of one MOM produce two separate
                                // mails.
                                bMailSent = SendMail_Nucleus(0, Nucleus_Objects.Mom,
                                                           Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["MOM_ID"].ToString() ?? "0"),
                                                           ExternalMailList.Mom_Delayed, dsMainGroup, sSender, sSubject, sMessage,
                                                           null, 0, ref sRetError, false);

                                //To update alert count on success
                                if (bMailSent)
                                {
                                    // The count is raised only after a successful send, so a
                                    // failed mail is retried on the next run. The key is MOM_ID,
                                    // ITEM_ID and LOGIN_NAME, so each escalation user has their
                                    // own count.
                                    asSQL = new List<string>();
                                    asSQL.Add("UPDATE MOM_ESCAL SET ALERT_COUNT = ALERT_COUNT + 1       \r\n" +
                                              "                                                    WHERE MOM_ID=" + oDSTalmetor.Tables[0].Rows[j]["MOM_ID"].ToString() + " AND ITEM_ID=" + oDSTalmetor.Tables[0].Rows[j]["ITEM_ID"].ToString() + " AND LOGIN_NAME= N'" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "'");
                                    // An item that stays inside the window is mailed on every run
                                    // until ALERT_COUNT reaches NO_OF_ALERTS. Example: with
                                    // NO_OF_ALERTS 2, the first two runs each send a mail and
                                    // raise the count to 1 and then 2. From the third run on, the
                                    // selection no longer returns the item.
                                    iRetVal = oTools.ExecuteSQL(oTools.Native, asSQL.ToArray(), ref s, ref sErrMsg);
                                    asSQL = null;
                                }

                            }

                            break;
                        #endregion
                            #region WorkFlow task overdue mail
                        // This case runs three checks in turn on the same oDSTalmetor: planned
                        // finish date, forecast finish date, then stage escalations. An exception
                        // in an earlier check skips the later ones through the catch.
                        case GetMailParameters.Escalation:
                            // sLoginName is not applied to the planned and forecast queries. Those
                            // two checks cover all users on every call, whatever login is passed.
                            sErrMsg = "Process : Checking whether the Workflow stages are completed on or before Planned Completion date\\n\\rProcess started at : " +
                                       DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                            //Query for escalation from User based on planned completion date
                            sQuery = "*, SELECT DISTINCT WFST.TASK_ID,ALRARO_DET.TASK_NAME, WF_RUN.RUN_ID,WFST.STAGE_NAME,OM.ORDER_NO,OM.ORDER_SHORT_DESCRIPTION,WSRL.LOGIN_NAME,WFST.PLAN_FINISH_DATE,      \r\n" +
                                     "                                              ALRARO_DET.DOC_NO,ALRARO_DET.CLIENT_DOC_NO,      \r\n" +
                                     "                                              (SELECT GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=ALRARO_DET.GENO_KEY) AS GENEALOGY, WFRH.ROUTING_ID, 0 ROUTING_SUB_ID, WFST.RULE_ID AS PLAN_ID, 0 ESCALATION      \r\n" +
                                     "      \r\n" +
                                     "                                              FROM ALRARO_DETAILS ALRARO_DET       \r\n" +
                                     "                                              INNER JOIN ALRARO_TASK_RULES WFST ON WFST.TASK_ID = ALRARO_DET.TASK_ID       \r\n" +
                                     "                                              INNER JOIN WF_RUN ON WF_RUN.OBJECT_ID=ALRARO_DET.TASK_ID AND WF_RUN.OBJECT_TYPE='TSK' AND WF_RUN.STATUS=0       \r\n" +
                                     "                                              INNER JOIN  WF_RUN_ROUTING_HISTORY WFRH ON WFRH.RUN_ID=WF_RUN.RUN_ID AND WFRH.STATUS = 0 AND WFRH.GUIDED_UNGUIDED = 1      \r\n" +
                                     "                                              INNER JOIN WF_TEAM_STAGE_DET WFTS ON WF_RUN.WF_TEAM_ID=WFTS.WF_TEAM_ID       \r\n" +
                                     "                                              AND WFST.STAGE_NAME=WFTS.STAGE_NAME       \r\n" +
                                     "                                              INNER JOIN WF_RUN_STAGE_RES_LIST WSRL ON WSRL.RUN_ID = WF_RUN.RUN_ID AND WFTS.STAGE_ID=WSRL.STAGE_ID      \r\n" +
                                     "                                              INNER JOIN ALRARO_HEADER ALRARO_HD ON ALRARO_HD.ALRARO_ID=ALRARO_DET.ALRARO_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_MASTER OM ON ALRARO_HD.ORDER_ID=OM.ORDER_ID      \r\n" +
                                     "      \r\n" +
                                     "                                              WHERE ALRARO_DET.STATUS <4       \r\n" +
                                     "                                              AND WFST.PLAN_FINISH_DATE<CONVERT (NVARCHAR,GETDATE(),102) AND WFST.ACT_FINISH_DATE IS NULL        \r\n" +
                                     "                                              AND WFTS.ESC_MAIL_MODE = 1      \r\n" +
                                     "        \r\n" +
                                     "                                              UNION      \r\n" +
                                     "        \r\n" +
                                     "                                              SELECT DISTINCT WFST.TASK_ID ,ALRARO_DET.TASK_NAME,WF_RUN.RUN_ID,WFST.STAGE_NAME,OM.ORDER_NO,OM.ORDER_SHORT_DESCRIPTION,WFTE.LOGIN_NAME,WFST.PLAN_FINISH_DATE,      \r\n" +
                                     "                                              ALRARO_DET.DOC_NO,ALRARO_DET.CLIENT_DOC_NO,      \r\n" +
                                     "                                                 (SELECT GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=ALRARO_DET.GENO_KEY) AS GENEALOGY, WRRH.ROUTING_ID, 0 ROUTING_SUB_ID, WFST.RULE_ID AS PLAN_ID, 1 ESCALATION      \r\n" +
                                     "      \r\n" +
                                     "                                                 FROM ALRARO_DETAILS ALRARO_DET       \r\n" +
                                     "                                              INNER JOIN ALRARO_TASK_RULES WFST ON WFST.TASK_ID = ALRARO_DET.TASK_ID      \r\n" +
                                     "                                              INNER JOIN WF_RUN ON WF_RUN.OBJECT_ID=ALRARO_DET.TASK_ID AND WF_RUN.OBJECT_TYPE='TSK' AND WF_RUN.STATUS=0       \r\n" +
                                     "                                              INNER JOIN WF_TEAM_STAGE_DET WFTS ON WFTS.WF_TEAM_ID = WF_RUN.WF_TEAM_ID       \r\n" +
                                     "                                              AND WFST.STAGE_NAME=WFTS.STAGE_NAME      \r\n" +
                                     "                                              INNER JOIN WF_TEAM_ESCAL_USER WFTE ON WFTE.WF_TEAM_ID= WFTS.WF_TEAM_ID AND WFTE.STAGE_ID = WFTS.STAGE_ID      \r\n" +
                                     "                                              INNER JOIN  WF_RUN_ROUTING_HISTORY WRRH ON WF_RUN.RUN_ID = WRRH.RUN_ID       \r\n" +
                                     "                                              AND WRRH.STATUS = 0 AND WRRH.GUIDED_UNGUIDED = 1      \r\n" +
                                     "                                              INNER JOIN ALRARO_HEADER ALRARO_HD ON ALRARO_HD.ALRARO_ID=ALRARO_DET.ALRARO_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_MASTER OM ON ALRARO_HD.ORDER_ID=OM.ORDER_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_RESOURCES ORES ON ORES.ORDER_ID=OM.ORDER_ID AND ORES.LOGIN_NAME = WFTE.LOGIN_NAME       \r\n" +
                                     "      \r\n" +
                                     "                                              WHERE ALRARO_DET.STATUS <4 \r\n" +
                                     "                                              AND CONVERT(NVARCHAR(20),DATEADD(HOUR,WFTE.ESC_DAYS,WFST.PLAN_FINISH_DATE),102)<CONVERT(NVARCHAR(20),GETDATE(),102)        \r\n" +
                                     "                                              AND WFST.ACT_FINISH_DATE IS NULL        \r\n" +
                                     "                                              AND WFTS.ESC_MAIL_MODE = 1      \r\n" +
                                     "        \r\n" +
                                     "        \r\n" +
                                     "                                              UNION      \r\n" +
                                     "        \r\n" +
                                     "                                              SELECT DISTINCT WFST.TASK_ID,ALRARO_DET.TASK_NAME,WF_RUN.RUN_ID,WFST.STAGE_NAME,OM.ORDER_NO,OM.ORDER_SHORT_DESCRIPTION,UIG.LOGIN_NAME,WFST.PLAN_FINISH_DATE,      \r\n" +
                                     "                                              ALRARO_DET.DOC_NO,ALRARO_DET.CLIENT_DOC_NO,      \r\n" +
                                     "                                              (SELECT GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=ALRARO_DET.GENO_KEY) AS GENEALOGY, WRRH.ROUTING_ID, 0 ROUTING_SUB_ID, WFST.RULE_ID as PLAN_ID, 1 ESCALATION      \r\n" +
                                     "        \r\n" +
                                     "                                              FROM ALRARO_DETAILS ALRARO_DET      \r\n" +
                                     "                                              INNER JOIN ALRARO_TASK_RULES WFST ON WFST.TASK_ID = ALRARO_DET.TASK_ID      \r\n" +
                                     "                                              INNER JOIN WF_RUN ON WF_RUN.OBJECT_ID=ALRARO_DET.TASK_ID AND WF_RUN.OBJECT_TYPE='TSK' AND WF_RUN.STATUS=0      \r\n" +
                                     "                                              INNER JOIN  WF_RUN_ROUTING_HISTORY WRRH ON WF_RUN.RUN_ID = WRRH.RUN_ID       \r\n" +
                                     "                                              INNER JOIN WF_TEAM_STAGE_DET WFTS ON WFTS.WF_TEAM_ID = WF_RUN.WF_TEAM_ID AND WFTS.STAGE_NAME=WFST.STAGE_NAME      \r\n" +
                                     "                                              INNER JOIN WF_TEAM_ESCAL_GROUP WFTE ON WFTE.WF_TEAM_ID=WFTS.WF_TEAM_ID AND WFTE.STAGE_ID=WFTS.STAGE_ID      \r\n" +
                                     "                                              INNER JOIN USERS_IN_GROUP UIG ON UIG.GROUP_CODE= WFTE.GROUP_CODE      \r\n" +
                                     "                                              INNER JOIN ALRARO_HEADER ALRARO_HD ON ALRARO_HD.ALRARO_ID=ALRARO_DET.ALRARO_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_MASTER OM ON ALRARO_HD.ORDER_ID=OM.ORDER_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_RESOURCES ORES ON ORES.ORDER_ID=OM.ORDER_ID AND ORES.LOGIN_NAME = UIG.LOGIN_NAME       \r\n" +
                                     "                                              WHERE ALRARO_DET.STATUS <4       \r\n" +
                                     "                                              AND CONVERT(NVARCHAR(20),DATEADD(HOUR,WFTE.ESC_DAYS,WFST.PLAN_FINISH_DATE),102)< CONVERT(NVARCHAR(20),GETDATE(),102)  AND WFST.ACT_FINISH_DATE IS NULL AND WFTS.ESC_MAIL_MODE = 1";

                            // The planned-date query joins three parts with UNION. The first gives
                            // the stage's resource users (ESCALATION 0). The second gives users
                            // from WF_TEAM_ESCAL_USER and the third gives members of
                            // WF_TEAM_ESCAL_GROUP groups (both ESCALATION 1). The last two parts
                            // shift PLAN_FINISH_DATE by ESC_DAYS hours and require the user to be
                            // a resource of the order. Every part returns ROUTING_SUB_ID 0.
                            asSQL = new List<string>();
                            asSQL.Add(sQuery);

                            // Style 102 gives yyyy.mm.dd text, so the tests work by calendar day.
                            // In the first part, a task planned to finish 10/03 at 15:00 is
                            // overdue from 11/03. In the other parts, a finish at 10/03 18:00 with
                            // ESC_DAYS 12 shifts to 11/03 06:00 and is picked up from 12/03.
                            iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSTalmetor, ref sErrMsg);

                            asSQL = null;

                            // Only null or empty data is tested here. The iRetVal of the query is
                            // not consulted.
                            if ((oDSTalmetor != null) && (oDSTalmetor.Tables.Count != 0) && (oDSTalmetor.Tables[0].Rows.Count != 0))
                            {
                                for (int j = 0; j < oDSTalmetor.Tables[0].Rows.Count; j++)
                                {
                                    // MAIL_TYPE 1 marks the planned-date mail. A count of 0 means
                                    // this user has not yet been mailed for this routing and plan
                                    // rule, so each combination is mailed only once.
                                    sQuery = "*, SELECT COUNT(*) FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME=  N'" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "' AND ROUTING_ID = " + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + " AND MAIL_TYPE = 1 AND PLAN_ID = " + oDSTalmetor.Tables[0].Rows[j]["PLAN_ID"].ToString();
                                    // The lookup does not filter on ROUTING_SUB_ID. Every row of
                                    // this query carries ROUTING_SUB_ID 0, so it still finds the
                                    // marker that the insert below writes with sub-id 0.
                                    asSQL = new List<string>();
                                    asSQL.Add(sQuery);
                                    iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSToUsr, ref sErrMsg);
                                    // The send happens only when GetData returned 1 and the count
                                    // is exactly "0". A failed lookup therefore skips the row
                                    // rather than mailing it again.
                                    if ((iRetVal == 1) && (oDSToUsr != null) && (oDSToUsr.Tables.Count > 0) &&
                                        (oDSToUsr.Tables[0].Rows.Count > 0) && (oDSToUsr.Tables[0].Rows[0][0].ToString() == "0"))
                                    {
                                        // ESCALATION is 1 for rows from the escalation-user and
                                        // escalation-group parts, and 0 for the stage's own
                                        // resource users. It only chooses the subject line.
                                        if (oDSTalmetor.Tables[0].Rows[j]["ESCALATION"].ToString() == "1")
                                            sSubject = "The following task is escalated to you based on Forecast Completion date";
                                        else
                                            sSubject = "The following task is delayed based on Forecast Completion date";

                                        // The subject is repeated as the first body line. The
                                        // labels here are padded with spaces, and AlignText then
                                        // aligns the entries on the ":" separator.
                                        sList = new List<string>();
                                        sList.Add(sSubject);
                                        sList.Add("Project Number           : " + oDSTalmetor.Tables[0].Rows[j]["ORDER_NO"].ToString());
                                        sList.Add("Project Description      : " + oDSTalmetor.Tables[0].Rows[j]["ORDER_SHORT_DESCRIPTION"].ToString());
                                        sList.Add("Task Name                : " + oDSTalmetor.Tables[0].Rows[j]["TASK_NAME"].ToString());
                                        sList.Add("Task Genealogy           : " + oDSTalmetor.Tables[0].Rows[j]["GENEALOGY"].ToString());
                                        sList.Add("Workflow Stage Name      : " + oDSTalmetor.Tables[0].Rows[j]["STAGE_NAME"].ToString());
                                        sList.Add("Document Number          : " + oDSTalmetor.Tables[0].Rows[j]["DOC_NO"].ToString());
                                        sList.Add("Client Document Number   : " + oDSTalmetor.Tables[0].Rows[j]["CLIENT_DOC_NO"].ToString());
                                        // An unparseable PLAN_FINISH_DATE leaves this line out of
                                        // the body, unlike the MOM check, which prints
                                        // DateTime.MinValue.
                                        if (DateTime.TryParse(oDSTalmetor.Tables[0].Rows[j]["PLAN_FINISH_DATE"].ToString(), out dtScheduledDate))
                                            sList.Add("Planned Completion Date  : " + dtScheduledDate.ToString("dd/MM/yyyy hh.mmtt"));

                                        sMessage = CNucleusTools.AlignText(sList, ":");
                                        // The recipient table is refilled with this row's single
                                        // user, so each overdue user gets a separate mail for the
                                        // same task.
                                        dsMainGroup.Tables[0].Rows.Clear();
                                        drGroup = dsMainGroup.Tables[0].NewRow();
                                        drGroup["LOGIN_NAME"] = oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString();
                                        drGroup["CC"] = 0;
                                        dsMainGroup.Tables[0].Rows.Add(drGroup);

                                        // TASK_ID becomes the object id. A non-numeric value makes
                                        // Convert.ToInt32 throw, which ends the remaining
                                        // escalation checks.
                                        bMailSent = SendMail_Nucleus(0, Nucleus_Objects.Task,
                                                                   Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["TASK_ID"].ToString() ?? "0"),
                                                                   ExternalMailList.Workflows_Plan, dsMainGroup, sSender,
                                                                   sSubject, sMessage, null, 0, ref sRetError, false);

                                        if (bMailSent)
                                        {
                                            // IF NOT EXISTS keeps one marker row per user,
                                            // routing, sub-routing, plan rule and mail type, even
                                            // if two runs overlap. The marker is written only
                                            // after a successful send.
                                            sQuery = "IF NOT EXISTS( SELECT 1 FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME= N'" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "' AND ROUTING_ID=" + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + "AND ROUTING_SUB_ID= " + oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString() + " AND PLAN_ID=" + oDSTalmetor.Tables[0].Rows[j]["PLAN_ID"].ToString() + " AND MAIL_TYPE = 1) INSERT INTO WF_MAIL_ESCAL_USERS(LOGIN_NAME,ROUTING_ID,ROUTING_SUB_ID, MAIL_TYPE, PLAN_ID) VALUES( N'" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "'," + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + "," + oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString() + ",1," + oDSTalmetor.Tables[0].Rows[j]["PLAN_ID"].ToString() + ")";
                                            asSQL = new List<string>();
                                            asSQL.Add(sQuery);
                                            iRetVal = oTools.ExecuteSQL(oTools.Native, asSQL.ToArray(), ref sSQL, ref sErrMsg);
                                            asSQL = null;
                                        }
                                    }
                                }
                            }

                            // Same check as above, based on FORECAST_FINISH_DATE. It uses
                            // MAIL_TYPE 2, so a planned-date mail does not stop the forecast mail.
                            sErrMsg = "Process : Checking whether the Workflow stages are completed on or before Forecast Completion date\\n\\rProcess started at : " +
                                  DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                            //Query for escalation from User based on forecast completion date
                            sSubject = "Delayed";
                            // The forecast query has the same three-part layout with
                            // FORECAST_FINISH_DATE in place of PLAN_FINISH_DATE. A NULL forecast
                            // date makes every comparison unknown, so such tasks never appear in
                            // this check.
                            sQuery = "*, SELECT DISTINCT WFST.TASK_ID,ALRARO_DET.TASK_NAME, WF_RUN.RUN_ID,WFST.STAGE_NAME,OM.ORDER_NO,OM.ORDER_SHORT_DESCRIPTION,WSRL.LOGIN_NAME,WFST.FORECAST_FINISH_DATE,      \r\n" +
                                     "                                              ALRARO_DET.DOC_NO,ALRARO_DET.CLIENT_DOC_NO,      \r\n" +
                                     "                                              (SELECT GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=ALRARO_DET.GENO_KEY) AS GENEALOGY, WFRH.ROUTING_ID, 0 ROUTING_SUB_ID, WFST.RULE_ID AS PLAN_ID, 0 ESCALATION      \r\n" +
                                     "                                              \r\n" +
                                     "                                              FROM ALRARO_DETAILS ALRARO_DET       \r\n" +
                                     "                                              INNER JOIN ALRARO_TASK_RULES WFST ON WFST.TASK_ID = ALRARO_DET.TASK_ID       \r\n" +
                                     "                                              INNER JOIN WF_RUN ON WF_RUN.OBJECT_ID=ALRARO_DET.TASK_ID AND WF_RUN.OBJECT_TYPE='TSK' AND WF_RUN.STATUS=0       \r\n" +
                                     "                                              INNER JOIN  WF_RUN_ROUTING_HISTORY WFRH ON WFRH.RUN_ID=WF_RUN.RUN_ID AND WFRH.STATUS = 0 AND WFRH.GUIDED_UNGUIDED = 1      \r\n" +
                                     "                                              INNER JOIN WF_TEAM_STAGE_DET WFTS ON WF_RUN.WF_TEAM_ID=WFTS.WF_TEAM_ID       \r\n" +
                                     "                                              AND WFST.STAGE_NAME=WFTS.STAGE_NAME       \r\n" +
                                     "                                              INNER JOIN WF_RUN_STAGE_RES_LIST WSRL ON WSRL.RUN_ID = WF_RUN.RUN_ID AND WFTS.STAGE_ID=WSRL.STAGE_ID      \r\n" +
                                     "                                              INNER JOIN ALRARO_HEADER ALRARO_HD ON ALRARO_HD.ALRARO_ID=ALRARO_DET.ALRARO_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_MASTER OM ON ALRARO_HD.ORDER_ID=OM.ORDER_ID      \r\n" +
                                     "      \r\n" +
                                     "                                              WHERE ALRARO_DET.STATUS <4      \r\n" +
                                     "                                              AND WFST.FORECAST_FINISH_DATE < CONVERT (NVARCHAR,GETDATE(),102) AND WFST.ACT_FINISH_DATE IS NULL       \r\n" +
                                     "                                              AND WFTS.ESC_MAIL_MODE = 1      \r\n" +
                                     "        \r\n" +
                                     "                                              UNION      \r\n" +
                                     "        \r\n" +
                                     "                                              SELECT DISTINCT WFST.TASK_ID,ALRARO_DET.TASK_NAME,WF_RUN.RUN_ID,WFST.STAGE_NAME,OM.ORDER_NO,OM.ORDER_SHORT_DESCRIPTION,WFTE.LOGIN_NAME,WFST.FORECAST_FINISH_DATE,      \r\n" +
                                     "                                              ALRARO_DET.DOC_NO,ALRARO_DET.CLIENT_DOC_NO,      \r\n" +
                                     "                                              (SELECT GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=ALRARO_DET.GENO_KEY) AS GENEALOGY, WRRH.ROUTING_ID, 0 ROUTING_SUB_ID,  WFST.RULE_ID AS PLAN_ID, 1 ESCALATION      \r\n" +
                                     "           \r\n" +
                                     "                                              FROM ALRARO_DETAILS ALRARO_DET       \r\n" +
                                     "                                              INNER JOIN ALRARO_TASK_RULES WFST ON WFST.TASK_ID = ALRARO_DET.TASK_ID      \r\n" +
                                     "                                              INNER JOIN WF_RUN ON WF_RUN.OBJECT_ID=ALRARO_DET.TASK_ID AND WF_RUN.OBJECT_TYPE='TSK' AND WF_RUN.STATUS=0       \r\n" +
                                     "                                              INNER JOIN WF_TEAM_STAGE_DET WFTS ON WFTS.WF_TEAM_ID = WF_RUN.WF_TEAM_ID       \r\n" +
                                     "                                              AND WFST.STAGE_NAME=WFTS.STAGE_NAME      \r\n" +
                                     "                                              INNER JOIN WF_TEAM_ESCAL_USER WFTE ON WFTE.WF_TEAM_ID= WFTS.WF_TEAM_ID AND WFTE.STAGE_ID = WFTS.STAGE_ID      \r\n" +
                                     "                                              INNER JOIN  WF_RUN_ROUTING_HISTORY WRRH ON WF_RUN.RUN_ID = WRRH.RUN_ID       \r\n" +
                                     "                                              AND WRRH.STATUS = 0 AND WRRH.GUIDED_UNGUIDED = 1      \r\n" +
                                     "                                              INNER JOIN ALRARO_HEADER ALRARO_HD ON ALRARO_HD.ALRARO_ID=ALRARO_DET.ALRARO_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_MASTER OM ON ALRARO_HD.ORDER_ID=OM.ORDER_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_RESOURCES ORES ON ORES.ORDER_ID=OM.ORDER_ID AND ORES.LOGIN_NAME = WFTE.LOGIN_NAME       \r\n" +
                                     "        \r\n" +
                                     "                                              WHERE ALRARO_DET.STATUS <4 \r\n" +
                                     "                                              AND CONVERT(NVARCHAR(20),DATEADD(HOUR,WFTE.ESC_DAYS,WFST.FORECAST_FINISH_DATE),102)<CONVERT(NVARCHAR(20),GETDATE(),102)        \r\n" +
                                     "                                              AND WFST.ACT_FINISH_DATE IS NULL        \r\n" +
                                     "                                              AND WFTS.ESC_MAIL_MODE = 1      \r\n" +
                                     "        \r\n" +
                                     "                                              UNION            \r\n" +
                                     "                                              SELECT DISTINCT WFST.TASK_ID,ALRARO_DET.TASK_NAME,WF_RUN.RUN_ID,WFST.STAGE_NAME,OM.ORDER_NO,OM.ORDER_SHORT_DESCRIPTION,UIG.LOGIN_NAME,WFST.FORECAST_FINISH_DATE,      \r\n" +
                                     "                                              ALRARO_DET.DOC_NO,ALRARO_DET.CLIENT_DOC_NO,      \r\n" +
                                     "                                              (SELECT GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=ALRARO_DET.GENO_KEY) AS GENEALOGY, WRRH.ROUTING_ID, 0 ROUTING_SUB_ID,WFST.RULE_ID AS PLAN_ID, 1 ESCALATION      \r\n" +
                                     "        \r\n" +
                                     "                                              FROM ALRARO_DETAILS ALRARO_DET      \r\n" +
                                     "                                              INNER JOIN ALRARO_TASK_RULES WFST ON WFST.TASK_ID = ALRARO_DET.TASK_ID      \r\n" +
                                     "                                              INNER JOIN WF_RUN ON WF_RUN.OBJECT_ID=ALRARO_DET.TASK_ID AND WF_RUN.OBJECT_TYPE='TSK' AND WF_RUN.STATUS=0      \r\n" +
                                     "                                              INNER JOIN  WF_RUN_ROUTING_HISTORY WRRH ON WF_RUN.RUN_ID = WRRH.RUN_ID       \r\n" +
                                     "                                              INNER JOIN WF_TEAM_STAGE_DET WFTS ON WFTS.WF_TEAM_ID = WF_RUN.WF_TEAM_ID AND WFTS.STAGE_NAME=WFST.STAGE_NAME      \r\n" +
                                     "                                              INNER JOIN WF_TEAM_ESCAL_GROUP WFTE ON WFTE.WF_TEAM_ID=WFTS.WF_TEAM_ID AND WFTE.STAGE_ID=WFTS.STAGE_ID      \r\n" +
                                     "                                              INNER JOIN USERS_IN_GROUP UIG ON UIG.GROUP_CODE= WFTE.GROUP_CODE      \r\n" +
                                     "                                              INNER JOIN ALRARO_HEADER ALRARO_HD ON ALRARO_HD.ALRARO_ID=ALRARO_DET.ALRARO_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_MASTER OM ON ALRARO_HD.ORDER_ID=OM.ORDER_ID      \r\n" +
                                     "                                              INNER JOIN ORDER_RESOURCES ORES ON ORES.ORDER_ID=OM.ORDER_ID AND ORES.LOGIN_NAME = UIG.LOGIN_NAME       \r\n" +
                                     "                                              WHERE ALRARO_DET.STATUS <4      \r\n" +
                                     "                                              AND CONVERT(NVARCHAR(20),DATEADD(HOUR,WFTE.ESC_DAYS,WFST.FORECAST_FINISH_DATE),102)< CONVERT(NVARCHAR(20),GETDATE(),102)  AND WFST.ACT_FINISH_DATE IS NULL AND WFTS.ESC_MAIL_MODE = 1";

                            asSQL = new List<string>();
                            asSQL.Add(sQuery);

                            iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSTalmetor, ref sErrMsg);

                            asSQL = null;

                            // As in the planned check, only null or empty data stops the loop, and
                            // rows are handled one user at a time.
                            if ((oDSTalmetor != null) && (oDSTalmetor.Tables.Count != 0) && (oDSTalmetor.Tables[0].Rows.Count != 0))
                            {
                                for (int j = 0; j < oDSTalmetor.Tables[0].Rows.Count; j++)
                                {
                                    // MAIL_TYPE 2 marks the forecast-date mail for this user,
                                    // routing and plan rule.
                                    sQuery = "*, SELECT COUNT(*) FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME=  N'" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "' AND ROUTING_ID = " + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + " AND MAIL_TYPE = 2 AND PLAN_ID = " + oDSTalmetor.Tables[0].Rows[j]["PLAN_ID"].ToString();
                                    asSQL = new List<string>();
                                    asSQL.Add(sQuery);
                                    iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSToUsr, ref sErrMsg);
                                    // Exactly one result from GetData and a count of "0" are both
                                    // required. A failed lookup or an existing MAIL_TYPE 2 marker
                                    // skips the row.
                                    if ((iRetVal == 1) && (oDSToUsr != null) && (oDSToUsr.Tables.Count > 0) &&
                                        (oDSToUsr.Tables[0].Rows.Count > 0) && (oDSToUsr.Tables[0].Rows[0][0].ToString() == "0"))
                                    {
                                        if (oDSTalmetor.Tables[0].Rows[j]["ESCALATION"].ToString() == "1")
                                            sSubject = "The following task is escalated to you based on Forecast Completion date";
                                        else
                                            sSubject = "The following task is delayed based on Forecast Completion date";

                                        // These labels carry no padding. AlignText still aligns
                                        // them on the ":" separator.
                                        sList = new List<string>();
                                        sList.Add(sSubject);
                                        sList.Add("Project Number: " + oDSTalmetor.Tables[0].Rows[j]["ORDER_NO"].ToString());
                                        sList.Add("Project Description: " + oDSTalmetor.Tables[0].Rows[j]["ORDER_SHORT_DESCRIPTION"].ToString());
                                        sList.Add("Task Name: " + oDSTalmetor.Tables[0].Rows[j]["TASK_NAME"].ToString());
                                        sList.Add("Task Genealogy: " + oDSTalmetor.Tables[0].Rows[j]["GENEALOGY"].ToString());
                                        sList.Add("Workflow Stage Name: " + oDSTalmetor.Tables[0].Rows[j]["STAGE_NAME"].ToString());
                                        sList.Add("Document Number: " + oDSTalmetor.Tables[0].Rows[j]["DOC_NO"].ToString());
                                        sList.Add("Client Document Number: " + oDSTalmetor.Tables[0].Rows[j]["CLIENT_DOC_NO"].ToString());
                                        // The forecast date line is added only when
                                        // FORECAST_FINISH_DATE parses. Otherwise the body ends
                                        // with the client document number.
                                        if (DateTime.TryParse(oDSTalmetor.Tables[0].Rows[j]["FORECAST_FINISH_DATE"].ToString(), out dtScheduledDate))
                                            sList.Add("Forecast Completion Date: " + dtScheduledDate.ToString("dd/MM/yyyy hh.mmtt"));
                                        sMessage = CNucleusTools.AlignText(sList, ":");
                                        dsMainGroup.Tables[0].Rows.Clear();
                                        drGroup = dsMainGroup.Tables[0].NewRow();
                                        drGroup["LOGIN_NAME"] = oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString();
                                        drGroup["CC"] = 0;
                                        dsMainGroup.Tables[0].Rows.Add(drGroup);

                                        // Workflows_Forecast is passed as the mail list type here,
                                        // where the planned check passes Workflows_Plan. The
                                        // recipient and body are built the same way.
                                        bMailSent = SendMail_Nucleus(0, Nucleus_Objects.Task,
                                                                   Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["TASK_ID"].ToString() ?? "0"),
                                                                   ExternalMailList.Workflows_Forecast, dsMainGroup, sSender,
                                                                   sSubject, sMessage, null, 0, ref sRetError, false);

                                        if (bMailSent)
                                        {
                                            // Records the forecast mail as sent, with the same
                                            // duplicate guard as the planned-date marker.
                                            sQuery = "IF NOT EXISTS( SELECT 1 FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME= N'" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "' AND ROUTING_ID=" + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + "AND ROUTING_SUB_ID= " + oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString() + "AND PLAN_ID= " + oDSTalmetor.Tables[0].Rows[j]["PLAN_ID"].ToString() + " AND MAIL_TYPE = 2) INSERT INTO WF_MAIL_ESCAL_USERS(LOGIN_NAME,ROUTING_ID,ROUTING_SUB_ID, MAIL_TYPE, PLAN_ID)VALUES( N'" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "'," + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + "," + oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString() + ",2," + oDSTalmetor.Tables[0].Rows[j]["PLAN_ID"].ToString() + ")";
                                            asSQL = new List<string>();
                                            asSQL.Add(sQuery);
                                            // The insert uses MAIL_TYPE 2 and ROUTING_SUB_ID 0,
                                            // which the COUNT lookup above finds on later runs.
                                            iRetVal = oTools.ExecuteSQL(oTools.Native, asSQL.ToArray(), ref sSQL, ref sErrMsg);
                                            asSQL = null;
                                        }
                                    }
                                }
                            }

                            #region  WorkFlow Escalation Mail
                            //Query for escalation from User
                            sErrMsg = "Process : Checking for workflow escalations\\n\\rProcess started at : " +
                                  DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                            // This handles stages with ESC_MAIL_MODE = 0, the stages the two date
                            // checks above do not take. WF_ESCALATION is applied twice: first with
                            // TIME_ALLOT from SENT_DATE, then with ESC_DAYS from that result. The
                            // user's own escalation calendar is used when set, and otherwise the
                            // calendar found for the login. When the project filter flag is on,
                            // IS_REQUIRED is NULL for users who are not in the order's resource
                            // groups, and those rows are dropped.
                            sQuery =
                                "*, SELECT DISTINCT WRSS.RUN_ID, WTEU.LOGIN_NAME, WR.OBJECT_TYPE, WR.OBJECT_ID, WRRH.ROUTING_ID, WRRH.ROUTING_SUB_ID,WTEU.ESC_DAYS, dbo.WF_ESCALATION(ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID), dbo.WF_ESCALATION(ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID),          \r\n" +
                                "                                            WRRH.SENT_DATE, WTSD.TIME_ALLOT) ,WTEU.ESC_DAYS) AS MAIL_DATE \r\n" +
                                "                                            FROM WF_RUN_STAGE_STATUS WRSS          \r\n" +
                                "                                            INNER JOIN  WF_RUN WR ON WRSS.RUN_ID = WR.RUN_ID           \r\n" +
                                "                                            INNER JOIN  WF_TEAM_STAGE_DET WTSD ON WR.WF_TEAM_ID = WTSD.WF_TEAM_ID AND WRSS.STAGE_ID = WTSD.STAGE_ID           \r\n" +
                                "                                            INNER JOIN  WF_TEAM_ESCAL_USER WTEU ON WTSD.WF_TEAM_ID = WTEU.WF_TEAM_ID AND   WTSD.STAGE_ID = WTEU.STAGE_ID           \r\n" +
                                "                                            --INNER JOIN  WF_RUN_ROUTING_HISTORY WRRH ON WRSS.ROUTING_ID = WRRH.ROUTING_ID \r\n" +
                                "                                            INNER JOIN \r\n" +
                                "\t\t                                    (\r\n" +
                                "\t\t\t                                    SELECT 'DOC' AS OBJECT_TYPE,ORDER_ID,IDOC_ID AS OBJECT_ID,GENO_KEY FROM DOC_INFO \r\n" +
                                "\t\t\t                                    UNION ALL\r\n" +
                                "\t\t\t                                    SELECT 'TSK' AS OBJECT_TYPE,ORDER_ID,TASK_ID AS OBJECT_ID,GENO_KEY FROM ALRARO_DETAILS WD JOIN ALRARO_HEADER WH ON WH.ALRARO_ID=WD.ALRARO_ID \r\n" +
                                "\t\t \r\n" +
                                "\t\t                                    )OB \r\n" +
                                "                                            ON  ob.OBJECT_ID=WR.OBJECT_ID  AND WR.OBJECT_TYPE=OB.OBJECT_TYPE\r\n" +
                                "                                            CROSS APPLY (SELECT TOP 1 CALENDAR_ID FROM (SELECT LOGIN_NAME, CALENDAR_ID                                               \r\n" +
                                "                                            FROM USER_MSTR \r\n" +
                                "                                             \r\n" +
                                "                                            UNION \r\n" +
                                "                                             \r\n" +
                                "                                            SELECT LOGIN_NAME, CALENDAR_ID FROM USER_GROUP_MSTR UG INNER JOIN USERS_IN_GROUP UIG ON UIG.GROUP_CODE = UG.GROUP_CODE) AA \r\n" +
                                "                                            WHERE WTEU.LOGIN_NAME = AA.LOGIN_NAME) UC \r\n" +
                                "                                            CROSS APPLY\r\n" +
                                "                                            (\r\n" +
                                "\t                                            SELECT TOP 1 WRRH.SENT_DATE, WRRH.ROUTING_ID, WRRH.ROUTING_SUB_ID \r\n" +
                                "\t                                            FROM WF_RUN_ROUTING_HISTORY WRRH \r\n" +
                                "\t                                            WHERE WRSS.ROUTING_ID = WRRH.ROUTING_ID \r\n" +
                                "                                            ) WRRH\r\n" +
                                "                                            OUTER APPLY\r\n" +
                                "                                            (\r\n" +
                                "\t                                            SELECT CASE WHEN ISNULL(FILTER_ESC_MAIL_USR_USING_PRJ, 0) = 1 AND ISNULL(OB.ORDER_ID, -1) > 0 THEN\r\n" +
                                "\t\t\t\t                                            (SELECT TOP 1 1 FROM ORDER_RES_GROUP ORG WHERE ORG.ORDER_ID = OB.ORDER_ID AND ORG.LOGIN_NAME = WTEU.LOGIN_NAME)\r\n" +
                                "\t\t\t                                            ELSE 1 END IS_REQUIRED\r\n" +
                                "                                            ) ESC_USER\r\n" +
                                "                                            WHERE (WRSS.STATUS = 0) AND (WRSS.STAGE_ID IS NOT NULL)";

                            // The login filter and the due-date test are appended here because
                            // they close the first UNION part, before the group part starts.
                            if (sLoginName.Trim().Length > 0)
                                sQuery += " AND WTEU.LOGIN_NAME= N'" + sLoginName.Replace("'", "''") + "'";

                            // This appended text closes the user part of the query and then starts
                            // the group part after UNION. The nested WF_ESCALATION expression
                            // appears both as MAIL_DATE in the SELECT list and in this due test,
                            // so a change to one should be made in the other. CROSS APPLY on the
                            // calendar lookup drops any user found in neither USER_MSTR nor a user
                            // group.
                            sQuery += " AND (GETDATE() >= dbo.WF_ESCALATION(ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID), dbo.WF_ESCALATION( ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID), WRRH.SENT_DATE, WTSD.TIME_ALLOT) ,WTEU.ESC_DAYS))" +
                                      "AND WTSD.ESC_MAIL_MODE = 0 \r\n" +
                                      "                                                            AND  ESC_USER.IS_REQUIRED IS NOT NULL\r\n" +
                                      "\t\r\n" +
                                      "                                                        UNION \r\n" +
                                      "                                                            SELECT DISTINCT WRSS.RUN_ID, UIG.LOGIN_NAME, WR.OBJECT_TYPE, WR.OBJECT_ID,\r\n" +
                                      "                                                            WRRH.ROUTING_ID, WRRH.ROUTING_SUB_ID,WTEU.ESC_DAYS,\r\n" +
                                      "                                                            dbo.WF_ESCALATION( ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID),\r\n" +
                                      "                                                            dbo.WF_ESCALATION( ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID), \r\n" +
                                      "                                                            WRRH.SENT_DATE, WTSD.TIME_ALLOT) ,WTEU.ESC_DAYS) AS MAIL_DATE \r\n" +
                                      "\t\t\t                                                FROM WF_RUN_STAGE_STATUS WRSS \r\n" +
                                      "                                                            INNER JOIN  WF_RUN WR ON WRSS.RUN_ID = WR.RUN_ID \r\n" +
                                      "\t\t\t                                                INNER JOIN  WF_TEAM_STAGE_DET WTSD ON WR.WF_TEAM_ID = WTSD.WF_TEAM_ID AND   WRSS.STAGE_ID = WTSD.STAGE_ID                                  \r\n" +
                                      "                                                            --INNER JOIN  WF_RUN_ROUTING_HISTORY WRRH ON WRSS.ROUTING_ID = WRRH.ROUTING_ID \r\n" +
                                      "                                                            INNER JOIN \r\n" +
                                      "\t\t\t\t                                                (\r\n" +
                                      "\t\t\t\t\t                                                SELECT 'DOC' AS OBJECT_TYPE,ORDER_ID,IDOC_ID AS OBJECT_ID ,GENO_KEY FROM DOC_INFO \r\n" +
                                      "\t\t\t\t\t                                                UNION ALL\r\n" +
                                      "\t\t\t\t\t                                                SELECT 'TSK' AS OBJECT_TYPE,ORDER_ID,TASK_ID AS OBJECT_ID,GENO_KEY FROM ALRARO_DETAILS WD JOIN ALRARO_HEADER WH ON WH.ALRARO_ID=WD.ALRARO_ID \r\n" +
                                      "\t\t \r\n" +
                                      "\t\t\t\t                                                )OB\t  ON  ob.OBJECT_ID=WR.OBJECT_ID  AND WR.OBJECT_TYPE=OB.OBJECT_TYPE\r\n" +
                                      "\r\n" +
                                      "\t\t\t                                                INNER JOIN WF_TEAM_ESCAL_GROUP WTEU on WTEU.WF_TEAM_ID=  WTSD.WF_TEAM_ID  AND   WTSD.STAGE_ID = WTEU.STAGE_ID   \r\n" +
                                      "\t\t\t                                                INNER JOIN USERS_IN_GROUP UIG ON WTEU.GROUP_CODE=UIG.GROUP_CODE \t\r\n" +
                                      "\t\t\t\r\n" +
                                      "\t\t\t \r\n" +
                                      "                                                            CROSS APPLY \r\n" +
                                      "                                                            (\tSELECT TOP 1 CALENDAR_ID FROM (SELECT LOGIN_NAME, CALENDAR_ID\r\n" +
                                      "\t\t                                                            FROM USER_MSTR UNION SELECT LOGIN_NAME, CALENDAR_ID FROM USER_GROUP_MSTR \r\n" +
                                      "\t\t                                                            UG INNER JOIN USERS_IN_GROUP UIG ON UIG.GROUP_CODE = UG.GROUP_CODE\r\n" +
                                      "                                                            ) AA \r\n" +
                                      "\t\r\n" +
                                      "                                                            WHERE UIG.LOGIN_NAME = AA.LOGIN_NAME) UC\r\n" +
                                      "                                                            CROSS APPLY\r\n" +
                                      "                                                            (\r\n" +
                                      "\t                                                            SELECT TOP 1 WRRH.SENT_DATE, WRRH.ROUTING_ID, WRRH.ROUTING_SUB_ID \r\n" +
                                      "\t                                                            FROM WF_RUN_ROUTING_HISTORY WRRH \r\n" +
                                      "\t                                                            WHERE WRSS.ROUTING_ID = WRRH.ROUTING_ID \r\n" +
                                      "                                                            ) WRRH\r\n" +
                                      "                                                            OUTER APPLY\r\n" +
                                      "                                                            (\r\n" +
                                      "\t                                                            SELECT CASE WHEN ISNULL(FILTER_ESC_MAIL_GRP_USING_PRJ, 0) = 1 AND ISNULL(OB.ORDER_ID, -1) > 0 THEN\r\n" +
                                      "\t\t\t\t                                                            (SELECT TOP 1 1 FROM ORDER_RES_GROUP ORG WHERE ORG.ORDER_ID = OB.ORDER_ID AND WTEU.GROUP_CODE=ORG.USER_GROUP_ID AND ORG.LOGIN_NAME = UIG.LOGIN_NAME)\r\n" +
                                      "\t\t\t                                                            ELSE 1 END IS_REQUIRED\r\n" +
                                      "                                                            ) ESC_GRP\r\n" +
                                      "                                                            WHERE (WRSS.STATUS = 0)       \r\n" +
                                      "                                                            AND\tESC_GRP.IS_REQUIRED IS NOT NULL";
                            // This login filter and the due test below land in the WHERE clause of
                            // the group part, because the query text now ends there.
                            if (sLoginName.Trim().Length > 0)
                                sQuery += " AND LOGIN_NAME= N'" + sLoginName.Replace("'", "''") + "'";
                            // The group part uses the same due-date rule: the mail is due once
                            // GETDATE() reaches the twice-shifted sent date.
                            sQuery += " AND (GETDATE() >= dbo.WF_ESCALATION( ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID),dbo.WF_ESCALATION(ISNULL(WTEU.CALENDAR_ID,UC.CALENDAR_ID), WRRH.SENT_DATE, WTSD.TIME_ALLOT) ,WTEU.ESC_DAYS))" +
                                      "AND WTSD.ESC_MAIL_MODE = 0";

                            asSQL = new List<string>();
                            asSQL.Add(sQuery);

                            // Each result row carries the run, login, object type and id, routing
                            // id and sub-id, ESC_DAYS and MAIL_DATE. The loop uses the object and
                            // routing columns to build the mail and the marker.
                            iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSTalmetor, ref sErrMsg);

                            asSQL = null;

                            // A user reached both directly and through a group can appear in two
                            // rows. The UNION removes a duplicate only when every column,
                            // including ESC_DAYS, is equal.
                            if ((oDSTalmetor != null) && (oDSTalmetor.Tables.Count != 0) && (oDSTalmetor.Tables[0].Rows.Count != 0))
                            {
                                // Holds the routing and login pairs already mailed in this run, so
                                // a user who appears under several sub-routings gets only one mail
                                // per routing.
                                DataTable dtSendMail = new DataTable();
                                DataRow drSendMailGroup = null;
                                // The columns are typed. The string ROUTING_ID assigned further
                                // down is converted to int when the value is stored, so it must be
                                // a whole number.
                                dtSendMail.Columns.Add("ROUTING_ID", typeof(int));
                                dtSendMail.Columns.Add("LOGIN_NAME", typeof(string));
                                for (int j = 0; j < oDSTalmetor.Tables[0].Rows.Count; j++)
                                {
                                    // MAIL_TYPE 0 with PLAN_ID 0 marks the stage escalation mail,
                                    // keyed down to ROUTING_SUB_ID.
                                    sQuery = "*, SELECT COUNT(*) FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME=  N'" +
                                             oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "' AND ROUTING_ID = " +
                                             oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + " AND ROUTING_SUB_ID= " +
                                             oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString() +
                                             " AND MAIL_TYPE = 0 AND PLAN_ID = 0";
                                    asSQL = new List<string>();
                                    asSQL.Add(sQuery);
                                    iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSToUsr, ref sErrMsg);
                                    // A marker for this login, routing and sub-routing with
                                    // MAIL_TYPE 0 and PLAN_ID 0 makes the count non-zero, so the
                                    // row is skipped.
                                    if ((iRetVal == 1) && (oDSToUsr != null) && (oDSToUsr.Tables.Count > 0) &&
                                        (oDSToUsr.Tables[0].Rows.Count > 0) && (oDSToUsr.Tables[0].Rows[0][0].ToString() == "0"))
                                    {
                                        // Subject and message are built for the workflow object.
                                        // When they come back empty, the fixed texts below are
                                        // used.
                                        GetEscalationMailMessage("",
                                                                 (Nucleus_Objects)CNucleusTools.GetObjectTypeCode(
                                                                     oDSTalmetor.Tables[0].Rows[j]["OBJECT_TYPE"].ToString()),
                                                                 Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["OBJECT_ID"].ToString() ?? "0"), ref sSubject, ref sMessage);

                                        // The fixed texts are used only when the built subject or
                                        // message is empty. Both are passed by ref, so they hold
                                        // whatever GetEscalationMailMessage left in them.
                                        if (sMessage.Length == 0)
                                            sMessage = "This is an automated mail set for the\nWorkflow Escalation Alert";

                                        if (sSubject.Length == 0)
                                            sSubject = "Workflow Escalation Alert";

                                        // The recipient table is refilled before the duplicate
                                        // test. A repeat pair therefore leaves it filled, but no
                                        // mail is sent for that pair.
                                        dsMainGroup.Tables[0].Rows.Clear();
                                        drGroup = dsMainGroup.Tables[0].NewRow();
                                        drGroup["LOGIN_NAME"] = oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString();
                                        drGroup["CC"] = 0;
                                        dsMainGroup.Tables[0].Rows.Add(drGroup);

                                        // A repeat routing and login pair is not mailed again. It
                                        // counts as sent, so its own sub-routing still gets a
                                        // marker and is not picked up on the next run.
                                        if (dtSendMail.Select("ROUTING_ID = " + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + " AND LOGIN_NAME =  '" + oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "'").Length == 0)
                                        {
                                            // This is the only send in the method that passes true
                                            // as the last argument. Every other send passes false.
                                            bMailSent = SendMail_Nucleus(0,
                                                                       (Nucleus_Objects)
                                                                       CNucleusTools.GetObjectTypeCode(
                                                                           oDSTalmetor.Tables[0].Rows[j]["OBJECT_TYPE"].ToString()),
                                                                       Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["OBJECT_ID"].ToString() ?? "0"),
                                                                       ExternalMailList.Workflow_Escalation_Alert, dsMainGroup, sSender, sSubject,
                                                                       sMessage, null, 0, ref sRetError, true);


                                            // The pair is recorded even when the send failed, so
                                            // later rows for the same routing and login in this
                                            // run are not retried.
                                            drSendMailGroup = dtSendMail.NewRow();
                                            // The string forms of ROUTING_ID and LOGIN_NAME are
                                            // stored. The Select filter above compares the routing
                                            // as a number and the login as quoted, escaped text.
                                            drSendMailGroup["ROUTING_ID"] = oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString();
                                            drSendMailGroup["LOGIN_NAME"] = oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString();
                                            dtSendMail.Rows.Add(drSendMailGroup);
                                        }
                                        else
                                            bMailSent = true;

                                        // bMailSent is true here either after a successful send or
                                        // for a repeat pair. In both cases the marker for this
                                        // row's ROUTING_SUB_ID is written.
                                        if (bMailSent)
                                        {

                                            // Records the escalation marker for this sub-routing,
                                            // guarded against duplicates.
                                            sQuery = "IF NOT EXISTS (SELECT 1 FROM WF_MAIL_ESCAL_USERS WHERE LOGIN_NAME= N'" +
                                                     oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") +
                                                     "' AND ROUTING_ID=" + oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() +
                                                     " AND ROUTING_SUB_ID= " +
                                                     oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString() +
                                                     " AND MAIL_TYPE = 0 AND PLAN_ID = 0) INSERT INTO WF_MAIL_ESCAL_USERS(LOGIN_NAME,ROUTING_ID,ROUTING_SUB_ID, MAIL_TYPE, PLAN_ID) VALUES( N'" +
                                                     oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''") + "'," +
                                                     oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString() + "," +
                                                     oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString() + ",0,0)";
                                            asSQL = new List<string>();
                                            asSQL.Add(sQuery);
                                            // The output of the insert goes into sSQL. An insert
                                            // that fails leaves no marker, so the row is
                                            // considered again on the next run.
                                            iRetVal = oTools.ExecuteSQL(oTools.Native, asSQL.ToArray(), ref sSQL, ref sErrMsg);
                                            asSQL = null;
                                        }
                                    }
                                }
                            }
                            #endregion

                            break;
                        #endregion
                            #region Workflow Alert (Guided)
                        // Guided alerts are chosen from WF_RUN_ROUTING_HISTORY rows joined to
                        // their run. A login name limits the check to rows sent to that user.
                        case GetMailParameters.Workflow_Alert_Guided:
                            //Query for checking whether guided mail is sent or not
                            sErrMsg = "Process : Checking for workflow alerts guided\\n\\rProcess started at : " +
                                  DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                            // One fixed subject serves every guided alert mail. Only the body
                            // names the object type.
                            sSubject = "Workflow Alert";
                            // Picks guided routings whose ALERT_DATE has passed and whose alert
                            // has not been flagged yet (ALERT_STATUS 0 or NULL).
                            sQuery = "*, SELECT DISTINCT WR.OBJECT_ID, WR.OBJECT_TYPE, WRH.SENT_TO AS LOGIN_NAME, WRH.FROM_ROUT_SUB_ID,WRH.ROUTING_ID,WRH.ROUTING_SUB_ID,WRH.RUN_ID       \r\n" +
                                     "                                              FROM WF_RUN WR INNER JOIN WF_RUN_ROUTING_HISTORY WRH ON WR.RUN_ID = WRH.RUN_ID       \r\n" +
                                     "                                              WHERE (WRH.ALERT_STATUS = 0 OR WRH.ALERT_STATUS IS NULL)";

                            //If Login Name Passed
                            if (sLoginName.Trim().Length > 0)
                                sQuery += " AND WRH.SENT_TO=  N'" + sLoginName.Replace("'", "''") + "'";

                            sQuery +=
                                " AND  WRH.ALERT_DATE IS NOT NULL AND (GETDATE()>= WRH.ALERT_DATE) AND WRH.GUIDED_UNGUIDED = 1 ";

                            // asSQL is still the empty list created at the start of the try,
                            // because this case builds no list of its own.
                            asSQL.Add(sQuery);
                            iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSTalmetor, ref sErrMsg);

                            asSQL = null;

                            if ((oDSTalmetor != null) && (oDSTalmetor.Tables.Count != 0) && (oDSTalmetor.Tables[0].Rows.Count != 0))
                            {
                                //Get the WorkFlow Schema
                                var oWorkFlow = new cWorkFlow(ref oTools);
                                // Starts as ExecutionFail, so only an explicit success from
                                // GetSchema lets the loop run.
                                ReturnCode_Nucleus eRetVal =
                                      ReturnCode_Nucleus.ExecutionFail;

                                // Fetches the empty INPUT_MAIN and INPUT_ROUTING_DETAILS tables
                                // that WFProcess expects. A failure here throws, and the outer
                                // catch records it as the error.
                                eRetVal = oWorkFlow.GetSchema(WorkFlow.Operations.WFAlertStatus, ref oDsSchema, ref asMailListMode);

                                if (eRetVal == ReturnCode_Nucleus.ExecutionFail)
                                {
                                    // M_5988 is a message key. The text returned by GetMessage
                                    // becomes the exception message, and the catch adds it to the
                                    // error list.
                                    throw new Exception(WMsg.MsgManager.GetMessage("M_5988"));
                                }

                                // Every selected row is mailed and queued for the flag update in
                                // one pass, so the mails and the flag rows match one for one.
                                for (int j = 0; j < oDSTalmetor.Tables[0].Rows.Count; j++)
                                {
                                    // The message names only the object type of the routed item.
                                    sMessage = "This is an automated mail set for the " +
                                      oDSTalmetor.Tables[0].Rows[j]["OBJECT_TYPE"].ToString();

                                    dsMainGroup.Tables[0].Rows.Clear();
                                    drGroup = dsMainGroup.Tables[0].NewRow();
                                    drGroup["LOGIN_NAME"] = oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString();
                                    drGroup["CC"] = 0;
                                    dsMainGroup.Tables[0].Rows.Add(drGroup);

                                    // The object type code and OBJECT_ID identify the routed item.
                                    // A non-numeric OBJECT_ID makes Convert.ToInt32 throw before
                                    // any flag is queued, and the catch then ends the batch.
                                    bMailSent = SendMail_Nucleus(0,
                                                              (Nucleus_Objects)
                                                              CNucleusTools.GetObjectTypeCode(
                                                                  oDSTalmetor.Tables[0].Rows[j]["OBJECT_TYPE"].ToString()),
                                                              Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["OBJECT_ID"].ToString() ?? "0"),
                                                               ExternalMailList.Workflow_Alert_Guided, dsMainGroup, sSender, sSubject,
                                                              sMessage, null, 0, ref sRetError, false);

                                    // A value that does not parse leaves 0 in the id.
                                    int.TryParse(oDSTalmetor.Tables[0].Rows[j]["RUN_ID"].ToString(), out iRunID);
                                    // The ROUTING_ID and ROUTING_SUB_ID parsed here identify the
                                    // routing history row whose ALERT_STATUS is changed.
                                    int.TryParse(oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString(), out iRoutingID);
                                    int.TryParse(oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString(), out iRoutingSubId);

                                    // PROCESS_ID starts at 1 and links each INPUT_MAIN row to its
                                    // routing detail row, so both rows must use the same counter
                                    // value.
                                    iMaxCount++;
                                    // INPUT_MAIN gets one row per alert row, even when several
                                    // alert rows share a RUN_ID.
                                    DataRow dr = oDsSchema.Tables["INPUT_MAIN"].NewRow();
                                    dr["PROCESS_ID"] = iMaxCount;
                                    dr["RUN_ID"] = iRunID;
                                    oDsSchema.Tables["INPUT_MAIN"].Rows.Add(dr);


                                    // Each routing detail row names the column to change and its
                                    // new value. Here that is always ALERT_STATUS and "1".
                                    dr = oDsSchema.Tables["INPUT_ROUTING_DETAILS"].NewRow();
                                    dr["PROCESS_ID"] = iMaxCount;
                                    dr["ROUTING_ID"] = iRoutingID;
                                    dr["ROUTING_SUB_ID"] = iRoutingSubId;
                                    dr["COLUMN_NAME"] = "ALERT_STATUS";
                                    // ALERT_STATUS is set to 1 for every selected row, whether or
                                    // not its mail was sent, so the row is not selected again.
                                    dr["VALUE"] = "1";
                                    oDsSchema.Tables["INPUT_ROUTING_DETAILS"].Rows.Add(dr);
                                }

                                // All alert flags are written in one WFProcess call after the
                                // loop.
                                if (oDsSchema.Tables["INPUT_MAIN"].Rows.Count > 0)
                                {
                                    eRetVal = ReturnCode_Nucleus.ExecutionFail;
                                    // WFProcess receives the whole batch. Its result only decides
                                    // whether asMailListMode is copied. If the batch fails, the
                                    // flags stay unset and the same alerts are mailed again on the
                                    // next run.
                                    eRetVal = oWorkFlow.WFProcess(WorkFlow.Operations.WFAlertStatus, ref oDsSchema, ref asMailListMode);
                                    if (eRetVal == ReturnCode_Nucleus.ExecutionFail)
                                    {
                                        // On failure the mail-list output of WFProcess is kept in
                                        // sSQL. It is not added to the errors.
                                        sSQL = asMailListMode;
                                    }
                                }
                            }

                            break;
                        #endregion
                            #region Workflow Alert (Unguided)
                        // Unguided alerts follow the same path as the guided ones: select the
                        // rows, get the schema, mail each row, queue the flag, then call WFProcess
                        // once.
                        case GetMailParameters.Workflow_Alert_Unguided:
                            //Query for checking whether unguided mail is sent or not
                            sErrMsg = "Process : Checking for workflow alerts Unguided\\n\\rProcess started at : " +
                                  DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                            // The same fixed subject as in the guided check. The body again names
                            // only the object type.
                            sSubject = "Workflow Alert";
                            // Same as the guided check, but selects ROUTE_SUB_TYPE = 0 instead of
                            // GUIDED_UNGUIDED = 1.
                            sQuery = "*, SELECT DISTINCT  WR.OBJECT_ID, WR.OBJECT_TYPE, WRH.SENT_TO AS LOGIN_NAME, WRH.FROM_ROUT_SUB_ID,WRH.ROUTING_ID,WRH.ROUTING_SUB_ID,WRH.RUN_ID           \r\n" +
                                     "                                              FROM WF_RUN WR INNER JOIN WF_RUN_ROUTING_HISTORY WRH ON WR.RUN_ID = WRH.RUN_ID          \r\n" +
                                     "                                              WHERE (WRH.ALERT_STATUS = 0 OR WRH.ALERT_STATUS IS NULL)";

                            //If Login Name Passed
                            if (sLoginName.Trim().Length > 0)
                                sQuery += " AND WRH.SENT_TO= N'" + sLoginName.Replace("'", "''") + "'";

                            // Rows are chosen by ROUTE_SUB_TYPE alone. A row that also has
                            // GUIDED_UNGUIDED = 1 qualifies for both alert checks. Once either
                            // check's WFProcess has set ALERT_STATUS, the other no longer selects
                            // it.
                            sQuery +=
                                " AND WRH.ALERT_DATE IS NOT NULL AND (GETDATE()>= WRH.ALERT_DATE) AND WRH.ROUTE_SUB_TYPE = 0";

                            // As in the guided case, this adds to the list created at the start of
                            // the try.
                            asSQL.Add(sQuery);
                            iRetVal = oTools.GetData(oTools.Native, asSQL.ToArray(), ref oDSTalmetor, ref sErrMsg);

                            asSQL = null;

                            if ((oDSTalmetor != null) && (oDSTalmetor.Tables.Count != 0) && (oDSTalmetor.Tables[0].Rows.Count != 0))
                            {
                                //Get the WorkFlow Schema
                                var oWorkFlow = new cWorkFlow(ref oTools);
                                ReturnCode_Nucleus eRetVal =
                                      ReturnCode_Nucleus.ExecutionFail;

                                // A failed schema fetch throws below before any mail is sent in
                                // this check.
                                eRetVal = oWorkFlow.GetSchema(WorkFlow.Operations.WFAlertStatus, ref oDsSchema, ref asMailListMode);

                                if (eRetVal == ReturnCode_Nucleus.ExecutionFail)
                                {
                                    throw new Exception(WMsg.MsgManager.GetMessage("M_5988"));
                                }

                                // The loop body matches the guided case except for the
                                // Workflow_Alert_Unguided mail list type.
                                for (int j = 0; j < oDSTalmetor.Tables[0].Rows.Count; j++)
                                {
                                    sMessage = "This is an automated mail set for the " +
                                      oDSTalmetor.Tables[0].Rows[j]["OBJECT_TYPE"].ToString();

                                    dsMainGroup.Tables[0].Rows.Clear();
                                    drGroup = dsMainGroup.Tables[0].NewRow();
                                    drGroup["LOGIN_NAME"] = oDSTalmetor.Tables[0].Rows[j]["LOGIN_NAME"].ToString();
                                    drGroup["CC"] = 0;
                                    dsMainGroup.Tables[0].Rows.Add(drGroup);

                                    bMailSent = SendMail_Nucleus(0,
                                                              (Nucleus_Objects)
                                                              CNucleusTools.GetObjectTypeCode(
                                                                  oDSTalmetor.Tables[0].Rows[j]["OBJECT_TYPE"].ToString()),
                                                              Convert.ToInt32(oDSTalmetor.Tables[0].Rows[j]["OBJECT_ID"].ToString() ?? "0"),
                                                    ExternalMailList.Workflow_Alert_Unguided, dsMainGroup, sSender, sSubject,
                                                              sMessage, null, 0, ref sRetError, false);

                                    // A value that does not parse leaves 0 in the id, and that 0
                                    // is written into the schema rows as is.
                                    int.TryParse(oDSTalmetor.Tables[0].Rows[j]["RUN_ID"].ToString(), out iRunID);
                                    int.TryParse(oDSTalmetor.Tables[0].Rows[j]["ROUTING_ID"].ToString(), out iRoutingID);
                                    int.TryParse(oDSTalmetor.Tables[0].Rows[j]["ROUTING_SUB_ID"].ToString(), out iRoutingSubId);

                                    iMaxCount++;
                                    // PROCESS_ID ties this INPUT_MAIN row to the routing detail
                                    // row added next.
                                    DataRow dr = oDsSchema.Tables["INPUT_MAIN"].NewRow();
                                    dr["PROCESS_ID"] = iMaxCount;
                                    dr["RUN_ID"] = iRunID;
                                    oDsSchema.Tables["INPUT_MAIN"].Rows.Add(dr);


                                    dr = oDsSchema.Tables["INPUT_ROUTING_DETAILS"].NewRow();
                                    dr["PROCESS_ID"] = iMaxCount;
                                    dr["ROUTING_ID"] = iRoutingID;
                                    dr["ROUTING_SUB_ID"] = iRoutingSubId;
                                    dr["COLUMN_NAME"] = "ALERT_STATUS";
                                    // The flag is queued for every row, whether or not its mail
                                    // was sent.
                                    dr["VALUE"] = "1";
                                    oDsSchema.Tables["INPUT_ROUTING_DETAILS"].Rows.Add(dr);
                                }

                                if (oDsSchema.Tables["INPUT_MAIN"].Rows.Count > 0)
                                {
                                    eRetVal = ReturnCode_Nucleus.ExecutionFail;
                                    // One call writes all queued flags for this batch.
                                    eRetVal = oWorkFlow.WFProcess(WorkFlow.Operations.WFAlertStatus, ref oDsSchema, ref asMailListMode);
                                    if (eRetVal == ReturnCode_Nucleus.ExecutionFail)
                                    {
                                        // The mail-list output is kept in sSQL on failure and is
                                        // not added to rsError.
                                        sSQL = asMailListMode;
                                    }
                                }
                            }

                            break;
                        #endregion
                            #region ALRARONotification
                        // sLoginName is handed on unchanged. A blank name is passed as is, and the
                        // work-breakdown component decides its meaning.
                        case GetMailParameters.ALRARONotification:
                            // A new component is built over the same oTools for this call only.
                            oWorkBreakDown = new cWorkBreakdownStructure(ref oTools);
                            oDSOptions = new DataSet();
                            // Hands all ALRARO notification events to the work-breakdown component. A
                            // failure adds its message to the error list, but the method still
                            // returns true.
                            if (oWorkBreakDown.ProcessALRARONotification(sLoginName, WorkbreakdownStructure.NotificationEvent.All,
                                                                      ref oDSOptions,
                                                                      ref sErrMsg) != ReturnCode_Nucleus.Successs)
                            {
                                // sErrMsg, as filled by ProcessALRARONotification, is the only
                                // error source for this case apart from exceptions.
                                sRetError.Add(sErrMsg);
                            }
                            break;
                            #endregion
                            #region Message notification
                        // No action for this type. It still returns true.
                        case GetMailParameters.MessageNotification:
                            // This case does nothing, sends nothing and adds no error.
                            break;
                        #endregion
                            #region ACO Notification
                        case GetMailParameters.ACONotification:
                            // Built the same way as in the ALRARO case.
                            oWorkBreakDown = new cWorkBreakdownStructure(ref oTools);
                            oDSOptions = new DataSet();
                            // Same as the ALRARO case, restricted to the ACO notification event.
                            if (oWorkBreakDown.ProcessALRARONotification(sLoginName, WorkbreakdownStructure.NotificationEvent.ACO_Notification,
                                                                      ref oDSOptions,
                                                                      ref sErrMsg) != ReturnCode_Nucleus.Successs)
                            {
                                // As in the ALRARO case, a failure adds sErrMsg and the result
                                // stays true.
                                sRetError.Add(sErrMsg);
                            }
                            break;
                            #endregion

                    }
                    // Reached only when no exception occurred. Errors collected from single mails
                    // do not change the result.
                    bRetVal = true;
                }
                catch (Exception ex)
                {
                    // Any exception ends the check. Mails already sent and markers already written
                    // stay in place.
                    sRetError.Add(ex.Message);
                }
            }
            finally
            {
                // Runs on every exit path, including the early return in the MOM check and after
                // the catch. Nothing is added to rsError when no error was collected.
                if ((sRetError != null) && (sRetError.Count > 0))
                {
                    if (rsError == null)
                        rsError = new List<string>();
                    // All collected messages are passed through RemoveMessageTag and added as one
                    // entry.
                    rsError.Add(CNucleusTools.RemoveMessageTag(sRetError.ToArray()));
                }

                // Drops the references to the datasets and lists built during this call.
                oDSTalmetor = null;
                oDSNotificationUsr = null;
                dsMainGroup = null;
                dtGroupList = null;
                asSQL = null;
                oWorkBreakDown = null;
                oDSOptions = null;
            }

            // True after the switch completes, even if single mails failed. False when an
            // exception reached the catch.
            return bRetVal;
        }
    }
}

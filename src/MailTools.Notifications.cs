/*
 * Sends workflow mail notifications from the MailTools class: one routine for a newly created
 * transmittal, one for task or ALRARO scheduling, plus private helpers that compose an escalation
 * message and merge per-document custom fields into a transmittal dataset. Each routine builds SQL
 * text, runs it through oTools.GetData into DataSets, reads recipients and text from the returned
 * tables, and hands them with a subject and body to SendMail_Nucleus. The shared field iRet is
 * overwritten by the GetData calls and tested right after them, and the escalation helper also
 * writes the shared sErr. Failures are handled differently: transmittal creation rethrows, task
 * scheduling reports through its sError argument, the escalation helper blanks its outputs and the
 * custom-details helper returns false.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

using System.Net.Mail;

using Shared;
using Nucleus_GateWay;

namespace Utilities
{
    /// <summary>
    /// Handles mail notifications
    /// </summary>
    public partial class MailTools
    {
        #region Business Methods

        /// <summary>
        /// Mails the people linked to transmittal iTransId, but only when MAIL_BOX holds no row for
        /// it with OPERATION_ID 11. Category 1 transmittals send one mail to the transmittal's own
        /// distribution list. Every other category sends one mail per attached document to the
        /// resources of that document's current workflow stage. Returns true without sending when
        /// the count is not zero or cannot be read, and otherwise returns the result of the last
        /// SendMail_Nucleus call.
        /// </summary>
        public bool SendMailOnTransmittalCreation(int iTransId)
        {
            // Only the last send decides this value, so in the per-document loop an earlier
            // failure is hidden by a later success.
            bool sMailSent = false;
            List<string> sSqlQueries = null;
            List<string> sErrors = new List<string>();
            List<string> sMessage = new List<string>();
            DataSet odsData = null;
            DataSet odsResult = new DataSet();
            DataSet odsRef = new DataSet();
            DataSet odsLoad = new DataSet();
            DataSet odsProject = new DataSet();
            string sError = string.Empty;
            string sSubject = string.Empty;
            string sContent = string.Empty;
            string sTransRefNo = string.Empty;
            string sAttachmentNos = string.Empty;
            string sSql = string.Empty;
            string sFilter = string.Empty;
            string sDocNo = string.Empty;
            string sLoginName = string.Empty;
            int stagedone = 0;
            int routingid = -1;
            int iMailsSent=-1;
            int iTransCategory=-1;

            try
            {
                sSqlQueries = new List<string>();
                // The count of rows for this transmittal acts as a guard: any row already present
                // means the notification is skipped.
                sSqlQueries.Add("*, SELECT COUNT(1) MAILS_SENT FROM MAIL_BOX WHERE  OPERATION_ID = 11 AND OBJECT_ID= " + iTransId.ToString());
                iRet = oTools.GetData(oTools.Native, sSqlQueries.ToArray(), ref odsResult, ref sError);
                sSqlQueries = null;
                // Read before the guard is checked, and passed as the login-name argument of every
                // SendMail_Nucleus call below.
                sLoginName = oTools.LoginName.Trim();
                // Every condition must hold to continue. A failed query, a missing row, a
                // non-numeric count or a count above zero all fall to the else branch, which
                // returns true.
                if (odsResult != null && odsResult.Tables.Count > 0 && odsResult.Tables[0].Rows.Count > 0 && Int32.TryParse(odsResult.Tables[0].Rows[0]["MAILS_SENT"].ToString(),out iMailsSent) && iMailsSent == 0)
                {
                    odsResult = null;
                    sSqlQueries = new List<string>();
                    // The two queries come back as two tables in odsProject: table 0 is the
                    // transmittal header, table 1 lists its documents with INT_REV_NO renamed to
                    // DOC_REV_NO.
                    sSqlQueries.Add("*, SELECT TRANS_REF_NO, TRANS_CATEGORY FROM TRANSMITTAL_MST WHERE TRANS_ID =  " + iTransId.ToString());
                    sSqlQueries.Add("*, SELECT IDOC_ID,INT_REV_NO AS DOC_REV_NO FROM TRANS_DOC_DET TD WHERE TRANS_ID =  " + iTransId.ToString());
                    iRet = oTools.GetData(oTools.Native, sSqlQueries.ToArray(), ref odsProject, ref sError);
                    sSqlQueries = null;
                    if (odsProject != null && odsProject.Tables.Count > 0 && odsProject.Tables[0].Rows.Count > 0)
                    {
                        sTransRefNo = odsProject.Tables[0].Rows[0]["TRANS_REF_NO"].ToString();
                        // On a parse failure TryParse sets iTransCategory to 0, not -1, so an
                        // unreadable category takes the per-document branch.
                        Int32.TryParse(odsProject.Tables[0].Rows[0]["TRANS_CATEGORY"].ToString(), out iTransCategory);
                        if (odsProject.Tables.Count > 1)
                        {
                            // Copy is needed because a DataTable that already belongs to
                            // odsProject cannot be added to a second DataSet.
                            odsLoad.Tables.Add(odsProject.Tables[1].Copy());
                        }

                        if (odsLoad != null && odsLoad.Tables.Count > 0 && odsLoad.Tables[0].Rows.Count > 0)
                        {
                            // Category 1 sends a single mail whose recipients come from the
                            // transmittal's TO/CC list.
                            if (iTransCategory == 1)//DOCUMENT
                            {
                                sSqlQueries = new List<string>();
                                sSql = "*, SELECT DISTINCT 1, TDD.IDOC_ID, DI.DOC_NO FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID= TDD.IDOC_ID WHERE (TDD.TRANS_ID = " + iTransId.ToString() + ") AND (";
                                for (int i = 0; i < odsLoad.Tables[0].Rows.Count; i++)
                                {
                                    // Builds one OR-joined condition per document revision. With
                                    // rows (5, 2) and (7, 0) it yields "(TDD.IDOC_ID = 5 AND
                                    // TDD.INT_REV_NO = 2)OR (TDD.IDOC_ID = 7 AND  TDD.INT_REV_NO =
                                    // 0)". The closing parenthesis of each term keeps the missing
                                    // space valid SQL.
                                    sFilter += sFilter.Length == 0 ? "(TDD.IDOC_ID = " + odsLoad.Tables[0].Rows[i]["IDOC_ID"].ToString() + " AND  TDD.INT_REV_NO = " + odsLoad.Tables[0].Rows[i]["DOC_REV_NO"].ToString() + ")"
                                                                   : "OR (TDD.IDOC_ID = " + odsLoad.Tables[0].Rows[i]["IDOC_ID"].ToString() + " AND  TDD.INT_REV_NO = " + odsLoad.Tables[0].Rows[i]["DOC_REV_NO"].ToString() + ")";
                                }
                                // Closes the "AND (" opened in sSql, so the OR group is evaluated
                                // as one term next to the TRANS_ID test.
                                sSql += sFilter + " )";
                                sSqlQueries.Add(sSql);
                                odsResult = new DataSet();
                                iRet = oTools.GetData(oTools.Native, sSqlQueries.ToArray(), ref odsResult, ref sError);
                                sSqlQueries = null;
                                if (odsResult != null && odsResult.Tables.Count > 0 && odsResult.Tables[0].Rows.Count > 0)
                                {
                                    // With DOC_NO values A-1 and B-2 the text becomes
                                    // "\nDOCUMENT(S) ATTACHED\nA-1\nB-2\n". When no document
                                    // matches it stays empty, and the mail is still sent without a
                                    // list.
                                    sAttachmentNos = "\nDOCUMENT(S) ATTACHED\n";
                                    for (int i = 0; i < odsResult.Tables[0].Rows.Count; i++)
                                    {
                                        sAttachmentNos += odsResult.Tables[0].Rows[i]["DOC_NO"] + "\n";
                                    }
                                }
                                
                                sSqlQueries = new List<string>();
                                // Recipients are read in SL_NO order. Each row supplies LOGIN_NAME
                                // and a CC column taken from TO_CC_DL, and SendMail_Nucleus
                                // receives the table as odsData.
                                sSqlQueries.Add("*, SELECT TRANS_TO_CC_DL_DET.USER_ID AS LOGIN_NAME, TO_CC_DL AS CC FROM  TRANS_TO_CC_DL_DET WHERE TRANS_ID = " + iTransId.ToString() + " ORDER BY SL_NO");
                                iRet = oTools.GetData(oTools.Native, sSqlQueries.ToArray(), ref odsData, ref sError);
                                sSqlQueries = null;
                                // Unlike the earlier checks, this one also requires iRet to be 1,
                                // so a failed recipient query sends nothing and sMailSent stays
                                // false.
                                if (iRet == 1 && odsData != null && odsData.Tables.Count > 0 && odsData.Tables[0].Rows.Count > 0)
                                {
                                    sMessage = new List<string>();
                                    sMessage.Add("The following Transmittal is created for your perusal");
                                    sMessage.Add("Transmittal Number:" + sTransRefNo);
                                    sMessage.Add(sAttachmentNos);
                                    sMessage.Add("Date:" + DateTime.Now.ToString("dd-MM-yyyy"));
                                    sContent = CNucleusTools.AlignText(sMessage,":");
                                    sSubject = "Transmittal Created";
                                    // The enum casts convert by numeric value: the Transmittal
                                    // module value is reused as an object type, and the creation
                                    // command id is reused as an external mail list id.
                                    sMailSent = SendMail_Nucleus(0, (NucleusEnumerators.Nucleus_Objects)NucleusEnumerators.Nucleus_Modules.Transmittal, iTransId, (Enumerators.Mail.ExternalMailList)NucleusEnumerators.Nucleus_CommandIds.Mails_OnTransmittalCreation, odsData, sLoginName, sSubject, sContent, null, 0, ref sErrors, true);
                                }
                            }
                            else
                            {
                                // Any category other than 1 resolves each document through its
                                // TRANS_QUEUE entry to get the routing id and the queued object's
                                // id and type, which select the workflow run used for recipients.
                                sSql = "*,SELECT DISTINCT TRANS_QUEUE.ROUTING_ID, TRANS_DOC_DET.IDOC_ID, DOC_INFO.DOC_NO, TRANS_QUEUE.OBJECT_ID, TRANS_QUEUE.OBJECT_TYPE \r\n\t\t\t\t\t                    FROM TRANS_DOC_DET \r\n                                        INNER JOIN TRANS_QUEUE ON TRANS_DOC_DET.QUEUE_ID = TRANS_QUEUE.QUEUE_ID\r\n                                        INNER JOIN DOC_INFO ON  DOC_INFO.IDOC_ID = TRANS_DOC_DET.IDOC_ID \r\n\t\t\t\t\t                    WHERE (TRANS_DOC_DET.TRANS_ID =  " + iTransId.ToString() + ")  AND (";

                                // Same OR-group construction as the category 1 branch, but with a
                                // leading space before OR and the TRANS_DOC_DET table name.
                                for (int i = 0; i < odsLoad.Tables[0].Rows.Count; i++)
                                {
                                    sFilter += sFilter.Length == 0 ? "(TRANS_DOC_DET.IDOC_ID = " + odsLoad.Tables[0].Rows[i]["IDOC_ID"].ToString() + " AND  TRANS_DOC_DET.INT_REV_NO = " + odsLoad.Tables[0].Rows[i]["DOC_REV_NO"].ToString() + ")"
                                                                   : " OR (TRANS_DOC_DET.IDOC_ID = " + odsLoad.Tables[0].Rows[i]["IDOC_ID"].ToString() + " AND  TRANS_DOC_DET.INT_REV_NO = " + odsLoad.Tables[0].Rows[i]["DOC_REV_NO"].ToString() + ")";
                                }
                                sSql += sFilter + " )";
                                sSqlQueries = new List<string>();
                                sSqlQueries.Add(sSql);
                                odsResult = new DataSet();
                                iRet = oTools.GetData(oTools.Native, sSqlQueries.ToArray(), ref odsResult, ref sError);
                                sSqlQueries = null;
                                if (odsResult != null && odsResult.Tables.Count > 0 && odsResult.Tables[0].Rows.Count > 0)
                                {
                                    // One mail is sent per returned row, so a transmittal with
                                    // three matching documents can produce three mails.
                                    for (int i = 0; i < odsResult.Tables[0].Rows.Count; i++)
                                    {
                                        // Overwritten on each pass, so each mail names only its
                                        // own document number.
                                        sAttachmentNos = "Document Number : " + (odsResult.Tables[0].Rows[i]["DOC_NO"] == null ? "" : odsResult.Tables[0].Rows[i]["DOC_NO"].ToString());
                                        // On a parse failure routingid becomes 0, and the stage
                                        // query below then runs with ROUTING_ID = 0.
                                        Int32.TryParse(odsResult.Tables[0].Rows[i]["ROUTING_ID"].ToString(), out routingid);

                                        sSqlQueries = new List<string>();
                                        // Only the first STAGE_ID row is used, even when the
                                        // routing has several stage status rows.
                                        sSqlQueries.Add("*, SELECT STAGE_ID FROM WF_RUN_STAGE_STATUS WHERE ROUTING_ID = " + routingid.ToString());
                                        iRet = oTools.GetData(oTools.Native, sSqlQueries.ToArray(), ref odsRef, ref sError);
                                        sSqlQueries = null;
                                        // When no stage is found for this routing, the document is
                                        // skipped and no mail is sent for it.
                                        if (iRet == 1 && odsRef.Tables.Count > 0 && odsRef.Tables[0].Rows.Count > 0 && Int32.TryParse(odsRef.Tables[0].Rows[0]["STAGE_ID"].ToString(), out stagedone))
                                        {

                                            sSqlQueries = new List<string>();
                                            // Recipients are the stage's resource logins from runs
                                            // on the queued object that have STATUS 0 and a
                                            // workflow team, and each is marked with CC 0.
                                            sSqlQueries.Add("*, SELECT WRSRL.LOGIN_NAME, 0 CC \r\n\t\t                                        FROM WF_RUN WR INNER JOIN WF_RUN_STAGE_RES_LIST WRSRL ON WR.RUN_ID = WRSRL.RUN_ID \r\n\t\t                                        LEFT OUTER JOIN USER_MSTR UM ON WRSRL.LOGIN_NAME = UM.LOGIN_NAME \r\n\t\t                                        WHERE \r\n\t\t\t                                    WR.OBJECT_TYPE =  N'" + odsResult.Tables[0].Rows[i]["OBJECT_TYPE"].ToString() + "' AND \r\n\t\t\t                                    WR.OBJECT_ID = " + odsResult.Tables[0].Rows[i]["OBJECT_ID"].ToString() + " AND \r\n\t\t\t                                    WR.WF_TEAM_ID IS NOT NULL AND WR.STATUS = 0 and \r\n\t\t\t                                    WRSRL.STAGE_ID in (" + stagedone.ToString() + ")");
                                            iRet = oTools.GetData(oTools.Native, sSqlQueries.ToArray(), ref odsData, ref sError);
                                            sSqlQueries = null;
                                            if (iRet == 1 && odsData != null && odsData.Tables.Count > 0 && odsData.Tables[0].Rows.Count > 0)
                                            {
                                                sMessage = new List<string>();
                                                sMessage.Add("The following Transmittal is created for your perusal");
                                                sMessage.Add("Transmittal Number:" + sTransRefNo);
                                                sMessage.Add(sAttachmentNos);
                                                sMessage.Add("Date:" + DateTime.Now.ToString("dd-MM-yyyy"));
                                                sContent = CNucleusTools.AlignText(sMessage, ":");
                                                sSubject = "Transmittal Created";
                                                // Each send overwrites sMailSent, so the method's
                                                // result reflects only the last document mailed.
                                                sMailSent = SendMail_Nucleus(0, (NucleusEnumerators.Nucleus_Objects)NucleusEnumerators.Nucleus_Modules.Transmittal, iTransId, (Enumerators.Mail.ExternalMailList)NucleusEnumerators.Nucleus_CommandIds.Mails_OnTransmittalCreation, odsData, sLoginName, sSubject, sContent, null, 0, ref sErrors, true);
                                            }

                                        }
                                    }
                                }


                            }
                        }


                    }
                }
                else
                    return true;
            }
            catch (Exception exp)
            {
                // Any failure, including a query or send error, is rethrown as a plain Exception
                // that carries only the original message.
                throw new Exception(exp.Message);
            }
            // Reached only when the guard passed; false here means no send ran or the last send
            // failed.
            return sMailSent;
        }

        /// <summary>
        /// Notifies resources of a scheduled task (mode 1 with a task id above 0) or a scheduled
        /// and baselined ALRARO (mode 0 with ALRARO and order ids above 0). Returns true only when
        /// SendMail_Nucleus succeeds. Errors go to sError and are not rethrown.
        /// </summary>
        public bool SendMailOnTaskScheduling(int iOperationMode, int iTaskId, int iALRAROId, int iOrderId, string sLoginName, ref string sError)
        {
            bool mail_sent = false;
            List<string> lstSQL = new List<string>();
            List<string> lstErr = new List<string>();
            DataSet oDsData = new DataSet();
            DataSet ds = new DataSet();
            string sSubject = string.Empty;
            string sMessage = string.Empty;
            // These defaults are what SendMail_Nucleus receives when neither mode matches: object
            // Task, id -1, an empty oDsData, and empty subject and message.
            NucleusEnumerators.Nucleus_Objects objType = NucleusEnumerators.Nucleus_Objects.Task;
            int id = -1;
            try
            {
                if (iOperationMode == 1 && iTaskId > 0)
                {
                    objType = NucleusEnumerators.Nucleus_Objects.Task;
                    id = iTaskId;
                    // Recipients are the union of logins with resource durations on the task and
                    // logins assigned directly to the task. UNION also removes duplicates that
                    // appear in both sources.
                    lstSQL.Add("*, SELECT DISTINCT LOGIN_NAME FROM ALRARO_TASK_RESOURCE_DUR WTRD\r\n\t\t\t\t            INNER JOIN ALRARO_DETAILS WD ON WTRD.TASK_ID=WD.TASK_ID\r\n\t\t\t\t\t\t    WHERE WD.TASK_ID=" + iTaskId + " UNION\r\n\t\t\t\t            SELECT DISTINCT ALRARO_TASK_USERS.LOGIN_NAME\r\n\t\t\t\t\t        FROM ALRARO_TASK_USERS \r\n\t\t\t\t\t        LEFT OUTER JOIN USER_MSTR ON \r\n\t\t\t\t\t        ALRARO_TASK_USERS.LOGIN_NAME = USER_MSTR.LOGIN_NAME \r\n\t\t\t\t\t        WHERE TASK_ID =\t" + iTaskId);
                    // A ALRARO may define its own template for MAIL_EVENT 0. An empty subject or
                    // message falls back to the defaults below.
                    lstSQL.Add("*, SELECT MAIL_SUBJECT, MAIL_MESSAGE FROM ALRARO_NOTIFICATION_CONTENTS WHERE MAIL_EVENT=0 AND ALRARO_ID=" + iALRAROId);

                    // oDsData comes back with the recipient logins in table 0 and the optional
                    // template in table 1. The whole DataSet is later passed to SendMail_Nucleus.
                    iRet = oTools.GetData(oTools.Native, lstSQL.ToArray(), ref oDsData, ref sError);
                    lstSQL = null;
                    // A failed query returns false and leaves sError as GetData set it, without
                    // the resource message below.
                    if (iRet != 1 || oDsData == null || oDsData.Tables.Count == 0)
                        return mail_sent;
                    if (oDsData.Tables[0].Rows.Count == 0)
                    {
                        sError = "No resources are available for sending mail.";
                        return mail_sent;
                    }
                    if (oDsData.Tables.Count > 1 && oDsData.Tables[1].Rows.Count > 0)
                    {
                        sSubject = oDsData.Tables[1].Rows[0]["MAIL_SUBJECT"].ToString();
                        sMessage = oDsData.Tables[1].Rows[0]["MAIL_MESSAGE"].ToString();
                    }
                    // The default texts hold <<...>> markers that are passed through
                    // Mail_MessageInterpret below.
                    if (sSubject.Length == 0)
                        sSubject = "Task <<Task Name>> has been scheduled";
                    if (sMessage.Length == 0)
                    {
                        sMessage = "The following task is scheduled." + "\n";
                        sMessage += "Task Name\t\t: <<Task Name>>" + "\n";
                        sMessage += "Task Information\t: <<Task Information>>" + "\n";
                        sMessage += "Project ID\t\t: <<Project ID>>" + "\n";
                        sMessage += "Project Description\t: <<Project Description>>" + "\n";
                        sMessage += "Scheduled By\t\t: <<Scheduled by>>" + "\n";
                        sMessage += "Scheduled On\t\t: " + System.DateTime.Now.ToString("dd/MM/yyy HH:mm") + "\n";
                    }
                    lstSQL = new List<string>();
                    // Message and subject are interpreted by the same procedure in separate calls,
                    // so the results arrive as two tables in query order: table 0 for the message,
                    // table 1 for the subject. Each result is read from a column named MESSAGE.
                    lstSQL.Add("*, EXEC Mail_MessageInterpret N'" + oTools.CompileSQL(sMessage) + "'," + iTaskId + ",'TSK','MESSAGE',0,0,0");
                    lstSQL.Add("*, EXEC Mail_MessageInterpret N'" + oTools.CompileSQL(sSubject) + "'," + iTaskId + ",'TSK','SUBJECT',0,0,0");
                    iRet = oTools.GetData(oTools.Native, lstSQL.ToArray(), ref ds, ref sError);
                    // Both tables must be present before either is used. If interpretation fails,
                    // the uninterpreted template, markers included, is mailed as is.
                    if (iRet == 1 && ds != null && ds.Tables.Count > 1)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            sMessage = ds.Tables[0].Rows[0]["MESSAGE"].ToString();
                            // Caps the body at 4000 characters: a 5000-character result keeps its
                            // first 4000.
                            sMessage = sMessage.Length > 4000 ? sMessage.Substring(0, 4000) : sMessage;
                        }
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            sSubject = ds.Tables[1].Rows[0]["MESSAGE"].ToString();
                            // Caps the subject at 1024 characters in the same way.
                            sSubject = sSubject.Length > 1024 ? sSubject.Substring(0, 1024) : sSubject;
                        }
                    }
                }
                else if (iOperationMode == 0 && iALRAROId > 0 && iOrderId > 0)
                {
                    // In this mode the mail is tied to the ALRARO id rather than to a task id.
                    objType = NucleusEnumerators.Nucleus_Objects.ALRARO;
                    id = iALRAROId;
                    // For a ALRARO, recipients are the resources on the order. The second query only
                    // feeds the subject and message.
                    lstSQL.Add("*, SELECT DISTINCT LOGIN_NAME FROM ORDER_RESOURCES WHERE ORDER_ID = " + iOrderId);
                    // Returns the order's description and number twice, once under ALRARO_NAME and
                    // ALRARO_REF_NO and once under their own names, and the message below reads
                    // both pairs.
                    lstSQL.Add("*, SELECT OM.ORDER_DESCRIPTION AS ALRARO_NAME,OM.ORDER_NO AS ALRARO_REF_NO,ORDER_DESCRIPTION, ORDER_NO \r\n                                    FROM ALRARO_HEADER WH \r\n                                    INNER JOIN ORDER_MASTER OM ON WH.ORDER_ID=OM.ORDER_ID \r\n                                    WHERE WH.ALRARO_ID = " + iALRAROId + " AND WH.ORDER_ID= " + iOrderId);

                    iRet = oTools.GetData(oTools.Native, lstSQL.ToArray(), ref oDsData, ref sError);
                    lstSQL = null;
                    if (iRet != 1 || oDsData == null || oDsData.Tables.Count == 0)
                        return mail_sent;
                    if (oDsData.Tables[0].Rows.Count == 0)
                    {
                        sError = "No resources are available for sending mail.";
                        return mail_sent;
                    }
                    // With no ALRARO header row for this ALRARO and order, subject and message stay
                    // empty.
                    if (oDsData.Tables.Count > 1 && oDsData.Tables[1].Rows.Count > 0)
                    {
                        // With ALRARO_NAME "Piping" and ALRARO_REF_NO "W-01" the subject is "Schedule
                        // for ALRARO: Piping (Ref. No. :W-01) is scheduled and baselined ".
                        sSubject = "Schedule for ALRARO: " + oDsData.Tables[1].Rows[0]["ALRARO_NAME"].ToString() + " (Ref. No. :" + oDsData.Tables[1].Rows[0]["ALRARO_REF_NO"].ToString() + ") is scheduled and baselined ";
                        // Built inline with no template lookup or interpretation step, unlike the
                        // task mode.
                        sMessage = "The schedule for the following ALRARO is Scheduled And Baselined." + "\n";
                        sMessage += "The Name of the ALRARO is " + oDsData.Tables[1].Rows[0]["ALRARO_NAME"].ToString();
                        sMessage += " and Ref. No. is " + oDsData.Tables[1].Rows[0]["ALRARO_REF_NO"].ToString() + "\n";
                        sMessage += "The Name of the Project is " + oDsData.Tables[1].Rows[0]["ORDER_DESCRIPTION"].ToString();
                        sMessage += " and Ref. No. is " + oDsData.Tables[1].Rows[0]["ORDER_NO"].ToString() + '.' + "\n";
                        // Credits oTools.LoginName, not the sLoginName argument that is passed to
                        // SendMail_Nucleus.
                        sMessage += "This was scheduled and baselined by " + oTools.LoginName + " on " + DateTime.Now.ToString("dd/MM/yyy HH:mm") + "\n";
                    }
                }
                // Mails the logins in table 0 of oDsData under the task-scheduling command id,
                // cast to the external mail list by numeric value.
                if (!this.SendMail_Nucleus(0, objType, id, (Enumerators.Mail.ExternalMailList)NucleusEnumerators.Nucleus_CommandIds.Mails_OnTaskScheduling, oDsData, sLoginName, sSubject, sMessage, null, 0, ref lstErr, true))
                {
                    // Errors collected by SendMail_Nucleus are joined one per line, so ["a", "b"]
                    // becomes "a\nb".
                    sError = string.Join("\n", lstErr.ToArray());
                    return mail_sent;
                }
                mail_sent = true;
            }
            catch (Exception ex)
            {
                // Exceptions are reported through sError and the method returns false instead of
                // throwing.
                sError = ex.Message;
            }
            return mail_sent;
        }

        #endregion



        #region Local Methods

        /// <summary>
        /// Fills rsSubject and rsMailContent for an escalation of the given object. The text
        /// configured on the workflow stage (ESC_MAIL_SUB and ESC_MAIL_MESS) is used when present.
        /// Otherwise a default body is built from a per-type lookup. Any exception blanks both
        /// outputs. Writes the shared sErr and iRet fields.
        /// </summary>
        private void GetEscalationMailMessage(string sCurrStageName, NucleusEnumerators.Nucleus_Objects eObjectType, int iObjectId,
                                                ref string rsSubject, ref string rsMailContent)
        {
            DataSet odsResult = new DataSet();
            DataSet odsTemp = new DataSet();
            List<string> sSQLQueries = new List<string>();
            List<string> lstRecord;
            string sEventType = string.Empty;
            string sEventLabel = string.Empty;
            string sEventDescLabel = string.Empty;
            string sOrderNoLabel = string.Empty;
            string sOrderNameLabel = string.Empty;
            string content = string.Empty;
            string subject = string.Empty;
            string sRcvdOnLabel = string.Empty;
            string systemLabel = string.Empty;
            string areaLabel = string.Empty;
            string docNoLabel = string.Empty;
            string clientdocNoLabel = string.Empty;
            string sRcvdOn = string.Empty;
            string sTimeAlloted = string.Empty;
            int found = 0;

            try
            {

                sSQLQueries = new List<string>();
                // Reads pending guided routing history rows (STATUS 0, GUIDED_UNGUIDED 1) for the
                // object's workflow run, joined to the stage they were sent to. Only the first row
                // is used below.
                sSQLQueries.Add("*, SELECT DISTINCT WRRH.SENT_TO,WTSD.STAGE_NAME,WRRH.SENT_DATE,"
                                + "  WTSD.ESC_MAIL_MESS ,WTSD.ESC_MAIL_SUB, WRRH.ROUTING_ID,"
                                 + " WRRH.ROUTING_SUB_ID,  WTSD.TIME_ALLOT FROM WF_RUN WR"
                                 + " INNER JOIN WF_RUN_ROUTING_HISTORY WRRH ON"
                                 + " WR.RUN_ID=WRRH.RUN_ID AND WRRH.STATUS=0 AND WRRH.GUIDED_UNGUIDED=1"
                                + " INNER JOIN WF_TEAM_STAGE_DET WTSD ON WR.WF_TEAM_ID = WTSD.WF_TEAM_ID"
                                + " AND WTSD.STAGE_ID=WRRH.SENT_TO_STAGE_ID WHERE"
                                 + " WR.OBJECT_ID=" + iObjectId + " AND WR.OBJECT_TYPE= N'" + CNucleusTools.GetObjectTypeCode(eObjectType, NucleusEnumerators.Nucleus_Modules.None) + "'");

                iRet = oTools.GetData(oTools.Native, sSQLQueries.ToArray(), ref odsTemp, ref sErr);
                sSQLQueries = null;
                if (odsTemp != null && odsTemp.Tables.Count > 0 && odsTemp.Tables[0].Rows.Count > 0)
                {
                    // Each labelled line is built only when a history row exists. Otherwise both
                    // lines stay empty, and the default body later ends with two bare newlines.
                    sRcvdOn = "RECEIVED ON           : " + odsTemp.Tables[0].Rows[0]["SENT_DATE"].ToString();
                    sTimeAlloted = "BUDGETED TIME FOR THIS STAGE IN HOURS: " + odsTemp.Tables[0].Rows[0]["TIME_ALLOT"].ToString();
                    content = odsTemp.Tables[0].Rows[0]["ESC_MAIL_MESS"].ToString();
                    subject = odsTemp.Tables[0].Rows[0]["ESC_MAIL_SUB"].ToString();
                }



                // A configured stage message is used unchanged. The received-on and budget lines
                // are added only to the default body.
                if (content == null || content.Length == 0)
                {
                    lstRecord = new List<string>();
                    lstRecord.Add(iObjectId.ToString());
                    sSQLQueries = new List<string>();
                    // Six object types have a default lookup. For any other type found stays 0, no
                    // lookup runs, and the body is just the header plus the received-on and budget
                    // lines.
                    switch (eObjectType)
                    {
                        case NucleusEnumerators.Nucleus_Objects.Document:
                            sEventType = "TYPE                  : DOCUMENT ";
                            sEventLabel = "DOCUMENT NUMBER       : ";
                            sEventDescLabel = "DOCUMENT DESCRIPTION  : ";
                            sOrderNoLabel = "PROJECT ID            : ";
                            sOrderNameLabel = "PROJECT DESCRIPTION   : ";
                            // All types reuse the "COMPLETED STAGE" label for the line that
                            // carries sCurrStageName.
                            sRcvdOnLabel = "COMPLETED STAGE       : ";
                            sSQLQueries.Add("*, SELECT DI.DOC_NO AS OBJECT_NUMBER, DI.DOC_DESCRIPTION AS OBJECT_DESC, OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION AS ORDERNAME " +
                                             " FROM DOC_INFO DI LEFT JOIN ORDER_MASTER OM ON DI.ORDER_ID = OM.ORDER_ID " +
                                             " WHERE DI.IDOC_ID = " + iObjectId);
                            found = 1;
                            break;
                        case NucleusEnumerators.Nucleus_Objects.Change_Notice:
                            sEventType = "TYPE                  : CHANGE NOTE ";
                            sEventLabel = "DCN NUMBER            : ";
                            sEventDescLabel = "DCN DESCRIPTION       : ";
                            sOrderNoLabel = "PROJECT ID            : ";
                            sOrderNameLabel = "PROJECT DESCRIPTION   : ";
                            sRcvdOnLabel = "COMPLETED STAGE       : ";
                            sSQLQueries.Add("*, SELECT DISTINCT DM.DCN_REF_NO AS OBJECT_NUMBER, '' AS OBJECT_DESC,'' AS ORDERNUMBER, '' AS ORDERNAME " +
                                             " FROM DCN_MST DM " +
                                             " WHERE DCN_ID =" + iObjectId);
                            found = 1;
                            break;
                        case NucleusEnumerators.Nucleus_Objects.ChangeRequest:
                            sEventType = "TYPE                  : CHANGE REQUEST ";
                            sEventLabel = "DCR NUMBER            : ";
                            sEventDescLabel = "DCR DESCRIPTION       : ";
                            sOrderNoLabel = "PROJECT ID            : ";
                            sOrderNameLabel = "PROJECT DESCRIPTION   : ";
                            sRcvdOnLabel = "COMPLETED STAGE       : ";
                            sSQLQueries.Add("*, SELECT DISTINCT DM.CR_REF_NO AS OBJECT_NUMBER, '' AS OBJECT_DESC,'' AS ORDERNUMBER, '' AS ORDERNAME" +
                                           " FROM CR_MST DM WHERE CR_ID = " + iObjectId);
                            found = 1;
                            break;
                        case NucleusEnumerators.Nucleus_Objects.Task:
                            sEventType = "TYPE                  : TASK ";
                            sEventDescLabel = "TASK GENEALOGY        : ";
                            sEventLabel = "TASK NAME             : ";
                            sOrderNoLabel = "PROJECT ID            : ";
                            sOrderNameLabel = "PROJECT DESCRIPTION   : ";
                            sRcvdOnLabel = "COMPLETED STAGE       : ";
                            systemLabel = "SYSTEM DESCRIPTION    : ";
                            areaLabel = "AREA DESCRIPTION      : ";
                            docNoLabel = "DOCUMENT NUMBER       : ";
                            clientdocNoLabel = "CLIENT DOCUMENT NUMBER: ";
                            // The task lookup also returns system, area and document numbers,
                            // which are printed only for the Task type further down.
                            sSQLQueries.Add("*, SELECT OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION " +
                                            " AS ORDERNAME, WD.TASK_NAME AS OBJECT_NUMBER, GENEALOGY_STRING AS OBJECT_DESC " +
                                            " ,  WD.DOC_NO,WD.CLIENT_DOC_NO, PGM.GROUP_DESC, OA.AREA_DESCRIPTION " +
                                            " FROM ALRARO_DETAILS WD INNER JOIN " +
                                            " ALRARO_HEADER WH ON WD.ALRARO_ID = WH.ALRARO_ID " +
                                            " INNER JOIN ORDER_MASTER OM ON WH.ORDER_ID = OM.ORDER_ID " +
                                            " INNER JOIN GENEALOGY GN ON WD.GENO_KEY = GN.GENO_KEY " +
                                             " LEFT JOIN ORDER_SYSTEM OS ON OS.ORD_SYS_ID = WD.SYSTEM_ID " +
                                             " LEFT JOIN PART_GROUP_MSTR PGM ON PGM.GROUP_CODE = OS.SYSTEM_CODE " +
                                             " LEFT JOIN ORDER_AREA OA ON OA.AREACODE_ID = WD.AREACODE_ID " +
                                             " WHERE WD.TASK_ID =" + iObjectId);
                            found = 1;
                            break;
                        case NucleusEnumerators.Nucleus_Objects.BOM:
                            sEventType = "TYPE                  : BOM ";
                            // BOM and Part set no project labels, and their lookups return NULL
                            // for the order columns, so the two project lines in the body are bare
                            // line breaks.
                            sEventLabel = "PART NUMBER        : ";
                            sEventDescLabel = "PART DESCRIPTION      : ";
                            sRcvdOnLabel = "COMPLETED STAGE       : ";
                            sSQLQueries.Add("*, SELECT NULL AS ORDERNUMBER,NULL AS ORDERNAME, PM.PART_NO AS OBJECT_NUMBER,PM.PART_DESC AS OBJECT_DESC" +
                                            " FROM BOM_HDR BH INNER JOIN PART_MASTER PM ON BH.PARENT_PART_ID = PM.PART_ID" +
                                            " WHERE BOM_ID= " + iObjectId);
                            found = 1;
                            break;
                        case NucleusEnumerators.Nucleus_Objects.Part:
                            sEventType = "TYPE                  : PART ";
                            sEventLabel = "PART NUMBER           : ";
                            sEventDescLabel = "PART DESCRIPTION      : ";
                            sRcvdOnLabel = "COMPLETED STAGE       : ";
                            sSQLQueries.Add("*, SELECT NULL AS ORDERNUMBER,NULL AS ORDERNAME, PART_NO AS OBJECT_NUMBER,PART_DESC AS OBJECT_DESC " +
                                             " FROM PART_MASTER WHERE PART_ID= " + iObjectId);
                            found = 1;
                            break;
                    }
                    if(found==1)
                    { 
                        iRet = oTools.GetData(oTools.Native, sSQLQueries.ToArray(), ref odsResult, ref sErr);
                        sSQLQueries = null;


                        // A missing result table throws, and the catch below then blanks both
                        // outputs.
                        if (odsResult == null || odsResult.Tables.Count < 1)
                            throw new Exception("Failed to generate default message");


                        content = sEventType;
                        content += "\r\n";
                        // With no lookup row the body is just the header and type line, and the
                        // method returns before rsSubject is assigned, so the caller's subject is
                        // left unchanged.
                        if (odsResult.Tables[0].Rows.Count < 1)
                        {
                            content = "\nThe following activity has been escalated for your action." + "\n" + content;
                            rsMailContent = content;
                            return;
                        }

                        content += sEventLabel;
                        // A NULL field keeps its label but leaves the value blank. DataRow column
                        // lookup ignores case, so "Object_Number" finds OBJECT_NUMBER.
                        if (odsResult.Tables[0].Rows[0]["Object_Number"] != DBNull.Value)
                            content += odsResult.Tables[0].Rows[0]["Object_Number"];
                        content += "\r\n";
                        content += sEventDescLabel;
                        if (odsResult.Tables[0].Rows[0]["Object_Desc"] != DBNull.Value)
                            content += odsResult.Tables[0].Rows[0]["Object_Desc"];
                        content += "\r\n";
                        content += sOrderNoLabel;
                        if (odsResult.Tables[0].Rows[0]["OrderNumber"] != DBNull.Value)
                            content += (odsResult.Tables[0].Rows[0]["OrderNumber"]);
                        content += "\r\n";
                        content += sOrderNameLabel;
                        if (odsResult.Tables[0].Rows[0]["OrderName"] != DBNull.Value)
                            content += (odsResult.Tables[0].Rows[0]["OrderName"]);
                        content += "\r\n";
                        // The stage line is added only for a non-blank stage name. A null name
                        // throws here and ends in the catch, giving empty outputs.
                        if (sCurrStageName.Trim().Length > 0)
                            content += sRcvdOnLabel + sCurrStageName + "\r\n";
                        // Only the task lookup selects GROUP_DESC, AREA_DESCRIPTION, DOC_NO and
                        // CLIENT_DOC_NO, so these reads are limited to that type.
                        if (eObjectType == NucleusEnumerators.Nucleus_Objects.Task)
                        {
                            content += (systemLabel);
                            if (odsResult.Tables[0].Rows[0]["GROUP_DESC"] != DBNull.Value)
                                content += (odsResult.Tables[0].Rows[0]["GROUP_DESC"]);
                            content += "\r\n";
                            content += (areaLabel);
                            if (odsResult.Tables[0].Rows[0]["AREA_DESCRIPTION"] != DBNull.Value)
                                content += (odsResult.Tables[0].Rows[0]["AREA_DESCRIPTION"]);
                            content += "\r\n";
                            content += (docNoLabel);
                            if (odsResult.Tables[0].Rows[0]["DOC_NO"] != DBNull.Value)
                                content += (odsResult.Tables[0].Rows[0]["DOC_NO"]);
                            content += "\r\n";
                            content += (clientdocNoLabel);
                            if (odsResult.Tables[0].Rows[0]["CLIENT_DOC_NO"] != DBNull.Value)
                                content += (odsResult.Tables[0].Rows[0]["CLIENT_DOC_NO"]);
                            content += "\r\n";
                        }
                    }
                    // The header goes before the type line, and the received-on and budget lines
                    // come last.
                    content = "\nThe following activity has been escalated for your action." + "\n" + content;
                    content = content + sRcvdOn + "\n";
                    content = content + sTimeAlloted + "\n";
                }

                rsMailContent = content;
                // The default subject reads OBJECT_NUMBER from the lookup row. If that row or
                // table is absent the object id is used instead.
                rsSubject = subject.Length > 0 ? subject :
                                   eObjectType.ToString() + " '" + (odsResult != null && odsResult.Tables.Count > 0 && odsResult.Tables[0].Rows.Count > 0 ? odsResult.Tables[0].Rows[0]["Object_Number"].ToString() : iObjectId.ToString()) + "' is escalated.";
            }
            catch
            {
                // Any failure leaves both outputs empty rather than partly filled.
                rsMailContent = string.Empty;
                rsSubject = string.Empty;
            }
            finally
            {
                odsResult = null;
                lstRecord = null;
                sSQLQueries = null;
            }
        }



        /// <summary>
        /// Adds the custom fields returned by FIND_TRANS_DOC_CUSTOM for transmittal iTransId to
        /// table 0 of oDs as string columns, matching rows on IDOC_ID and INT_REV_NO. oDs must
        /// already hold document rows with those two columns. Returns false when GetData reports a
        /// negative code or when any step throws, and true otherwise.
        /// </summary>
        private bool CollectDocCustomDetails(ref DataSet oDs, int iTransId)
        {
            string sErr = string.Empty;
            string[] sSql = new string[1];
            ArrayList sFields = new ArrayList();
            DataSet odsLoad = new DataSet();
            DataRow[] orDr = null;
            bool blnFound = true;

            try
            {
                // This exception and the one below are caught inside the method, so the caller
                // only sees false.
                if (oDs == null || oDs.Tables.Count <= 0 || oDs.Tables[0].Rows.Count <= 0)
                    throw new ApplicationException("Custom details cannot be retrieved for Transmittal. Please include documents to proceed.");

                sSql[0] = " *, FIND_TRANS_DOC_CUSTOM " + iTransId.ToString();

                // A negative return code marks the result false but does not stop the merge. Any
                // rows that came back are still copied.
                if (oTools.GetData(oTools.Native, sSql, ref odsLoad, ref sErr) < 0)
                    blnFound = false;

                if (odsLoad == null || odsLoad.Tables.Count <= 0 || odsLoad.Tables[0].Rows.Count <= 0)
                    throw new ApplicationException("Specific details cannot be retrieved for Transmittal.");

                foreach (DataColumn dc in odsLoad.Tables[0].Columns)
                {
                    // The two key columns are only used for matching and are never copied as
                    // fields.
                    if (dc.ColumnName == "IDOC_ID" || dc.ColumnName == "INT_REV_NO")
                        continue;
                    else
                    {
                        sFields.Add(dc.ColumnName);
                        // An existing column of the same name is kept with its own type and is
                        // overwritten below. Only missing columns are added as strings.
                        if (oDs.Tables[0].Columns.Contains(dc.ColumnName.ToString()))
                            continue;
                        else
                            oDs.Tables[0].Columns.Add(dc.ColumnName.ToString(), System.Type.GetType("System.String"));
                    }
                }
                // Commits the schema change before any row values are written.
                oDs.AcceptChanges();

                foreach (DataRow dr in oDs.Tables[0].Rows)
                {
                    // The filter is built as a numeric comparison, for example "IDOC_ID=12 AND
                    // INT_REV_NO=3", and only the first match is used.
                    orDr = odsLoad.Tables[0].Select("IDOC_ID=" + dr["IDOC_ID"].ToString() + " AND INT_REV_NO=" + dr["INT_REV_NO"].ToString());

                    // Rows without a custom record keep their values, which is DBNull in the newly
                    // added columns.
                    if (orDr == null || orDr.Length == 0)
                        continue;
                    else
                    {
                        for (int i = 0; i < sFields.Count; i++)
                            dr[sFields[i].ToString()] = orDr[0][sFields[i].ToString()].ToString();
                    }
                }
                // Commits the filled values so oDs reports no pending row changes to later code.
                oDs.AcceptChanges();
            }
            catch (Exception)
            {
                // Every exception, including the two raised above, is turned into a false result.
                // Columns and values written before the failure remain in oDs.
                blnFound = false;
            }
            finally
            {
                odsLoad = null;
                sSql = null;
            }
            return blnFound;
        }




        #endregion


    }
}

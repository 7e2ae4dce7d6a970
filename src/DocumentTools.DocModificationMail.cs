/*
 * Queues and sends notification mail when client comments are added to documents. Each row of the
 * first table in oDsDocDetails supplies DOC_ID_ASSO, DOC_NO_ASSO and PARENT_DOC_NO. Recipients are
 * gathered per document, and the caller's own login is removed. The combined list is either shown
 * in the frmSelectUsers dialog or used in full, depending on a per-login MESSAGE_SETTING value and
 * bShowSelectUserWindow. Each document then queues one mail into a shared SEND_MAIL batch, which
 * is sent in one call, with an asynchronous follow-up when needed. Exceptions are logged, not
 * rethrown.
 */
using Nucleus_GateWay;
using Shared;
using Shared.Enumerators.Mail;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;
using WSecurity;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns -1 in three cases: the document set is empty, the SEND_MAIL schema cannot be
        /// fetched, or the batch call fails. Returns 1 when the batch call reports Completed.
        /// Otherwise it returns the status left in iReturn by the most recent helper call. rsErr is
        /// passed by reference to GetDate, GetData, GetUsersForDocumentModificationMail and
        /// ExecuteSQL.
        /// </summary>
        public int SendMailForDocModification(DataSet oDsDocDetails, DocumentModificationType eDocModificationType, bool bShowSelectUserWindow, ref string rsErr)
        {
            int iReturn = -1;
            DataSet oDsUsers_NonCheckedin = null;
            string[] asSelectQry = new string[2];
            DataSet oDsUser = null;
            DataSet oDsMessageSetting = null;
            DataSet oDsUser_Users = null;
            DataSet oDsUser_temp = null;
            string sMessage = string.Empty;
            string sSubject = string.Empty;
            string sNotifyMsg = string.Empty;
            string sDocNos = string.Empty;
            string sCurrentDateTime = String.Empty;
            string[] asMsg = new string[1];
            // Stays -1 when the setting query fails or finds no row. In that case the dialog and
            // the subject interpretation are skipped, but mail is still queued, because only the
            // value 2 stops queuing.
            int iNotify = -1;
            MailTools oMailTools = new MailTools(ref oTools);
            List<string> sNotificationMessage = new List<string>();
            List<string> sMsgBox = new List<string>();
            // Switched to BULK_CLIENTCOMMENTS_MAIL inside the send loop for Clientcomment_add. Any
            // other modification type keeps DOC_UPDT_MAIL.
            ExternalMailList eExternalMailType = ExternalMailList.DOC_UPDT_MAIL;
            cUtilities oUtilClass = new cUtilities(ref oTools);
            string[] asArguments;
            string sMsg = String.Empty;
            try
            {
                // With no table or no rows nothing is queued, and the initial -1 is returned.
                if(oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                {
                    iReturn = this.oTools.GetDate(ref sCurrentDateTime, ref rsErr);
                    
                    // If GetDate yields no text, the Added On lines carry an empty date. GetDate's
                    // status is overwritten by later calls.
                    if (sCurrentDateTime != null && sCurrentDateTime.Length > 0)
                    {
                        sCurrentDateTime = System.Convert.ToDateTime(sCurrentDateTime).ToString(oTools.sLocalDateTimeFormat);
                        // Colons in the time become spaces, so 14:05 reads 14 05. The only colon
                        // left in the Added On line is then the one after the label, which is the
                        // string passed to AlignText.
                        sCurrentDateTime = sCurrentDateTime.Replace(":", " ");
                    }

                    // For show messages option configuration. in MESSAGE_SETTING table
                    string sColumnName = string.Empty;
                    // Only Clientcomment_add fills sDocNos and sNotifyMsg. For other types both
                    // stay empty when handed to the user lookup and the dialog.
                    if (eDocModificationType == DocumentModificationType.Clientcomment_add)
                    {
                        sDocNos = "Client Comment has been added.";

                        // Builds one line per document, each ending in <BR>, followed by the Added
                        // By and Added On lines.
                        for (int iIndex = 0; iIndex < oDsDocDetails.Tables[0].Rows.Count; iIndex++)
                        {
                            sNotificationMessage.Add("Client Comment '" + oDsDocDetails.Tables[0].Rows[iIndex]["DOC_NO_ASSO"].ToString() + "' has been added against the deliverable '" + oDsDocDetails.Tables[0].Rows[iIndex]["PARENT_DOC_NO"].ToString() + "'.<BR>");
                        }

                        sNotificationMessage.Add("Added By: " + oTools.LoginName + "<BR>");
                        sNotificationMessage.Add("Added On: " + sCurrentDateTime);

                        sNotifyMsg = CNucleusTools.AlignText(sNotificationMessage, ":");
                    }

                    // Add and check-in share one setting column in MESSAGE_SETTING.
                    if (eDocModificationType == DocumentModificationType.Clientcomment_add || eDocModificationType == DocumentModificationType.Clientcomment_Checkin)
                    {
                        sColumnName = "CLIENTCOMMENT_ADD_OR_CHECKIN_MAIL";
                    }

                    // Only slot 0 of the two-slot query array is filled. The login goes through
                    // CompileSQL before it is placed inside the N'' literal.
                    asSelectQry[0] = "*,SELECT " + sColumnName + " FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    iReturn = oTools.GetData(oTools.Native, asSelectQry, ref oDsMessageSetting, ref rsErr);

                    //Check IDoNotShowMessage value from  MESSAGE_SETTING Table correspoinding to the perticular user
                    if (iReturn == 1)
                    {
                        if (oDsMessageSetting != null && oDsMessageSetting.Tables.Count > 0 && oDsMessageSetting.Tables[0].Rows.Count > 0)
                        {
                            // TryParse writes 0 when the value cannot be parsed, so a NULL or
                            // empty setting counts as 0 and allows the dialog. A value of 2 stops
                            // queuing later, and any other value skips the dialog.
                            int.TryParse(oDsMessageSetting.Tables[0].Rows[0][sColumnName].ToString(), out iNotify);
                        }
                    }

                    // Collects the recipients of every document into one set. Its schema is cloned
                    // from the first user lookup that returns status 1.
                    DataSet oDsUser_temp_all = new DataSet();

                    for (int iCtrDoc = 0; iCtrDoc < oDsDocDetails.Tables[0].Rows.Count; iCtrDoc++)
                    {
                        int iDocID_ASSO = -1;
                        // An unparsable DOC_ID_ASSO becomes 0, not -1, because TryParse overwrites
                        // the out value on failure.
                        int.TryParse(oDsDocDetails.Tables[0].Rows[iCtrDoc]["DOC_ID_ASSO"].ToString(), out iDocID_ASSO);

                        //Get Users
                        iReturn = GetUsersForDocumentModificationMail(iDocID_ASSO, sDocNos, sNotifyMsg, ref oDsUser, eDocModificationType, ref rsErr);

                        if (iReturn == 1)
                        {
                            if (oDsUser != null && oDsUser.Tables.Count > 0 && oDsUser.Tables[0].Rows.Count > 0)
                            {
                                // Drops rows for the sender's own login, so the sender is never
                                // among the recipients. The login is placed inside single quotes
                                // in the DataTable filter expression.
                                DataRow[] rows = oDsUser.Tables[0].Select("LOGIN_NAME='" + oTools.LoginName + "'");
                                if (rows != null && rows.Length != 0)
                                {
                                    //Remove the GetUser Data from DataSet
                                    foreach (DataRow row in rows)
                                    {
                                        oDsUser.Tables[0].Rows.Remove(row);
                                    }
                                    oDsUser.Tables[0].AcceptChanges();
                                }
                            }

                            // The first lookup that returns status 1 fixes the aggregate's
                            // columns. Rows from later documents are imported into that shape.
                            if (oDsUser_temp_all.Tables.Count == 0)
                                oDsUser_temp_all = oDsUser.Clone();

                            if (oDsUser != null && oDsUser.Tables.Count > 0 && oDsUser.Tables[0].Rows.Count > 0)
                            {
                                for (int iCtr = 0; iCtr < oDsUser.Tables[0].Rows.Count; iCtr++)
                                {
                                    // Rows are appended per document, so one login can appear
                                    // several times. The send loop later reduces these to one row
                                    // per login.
                                    oDsUser_temp_all.Tables[0].ImportRow(oDsUser.Tables[0].Rows[iCtr]);
                                    oDsUser_temp_all.AcceptChanges();
                                }
                            }
                        }
                    }
                    // From here on, oDsUser holds recipients for all documents, not only the last
                    // lookup.
                    oDsUser = oDsUser_temp_all.Copy();

                    //Show User Selection Form 
                    if (iNotify == 0 && bShowSelectUserWindow)
                    {
                        // The dialog gets the combined recipients by reference, together with the
                        // heading and notification text built above.
                        frmSelectUsers oUserSelection = new frmSelectUsers(ref this.oTools, ref oDsUser, sDocNos, sNotifyMsg, Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT);
                        oUserSelection.IForDocUpdationMail = 1; ////Multiple Deliverable Add/Edit-4Show different Message in frmSelectUser Form
                        oUserSelection.iClientCommentBulk = 1;
                        oUserSelection.BShowMailConfigure = true;
                        oUserSelection.SObjectType = "DOC";
                        if(eDocModificationType == DocumentModificationType.Clientcomment_add)
                        {
                            oUserSelection.Text = "Send Mail On Client comment add";
                        }
                        // ShowDialog blocks until the form closes. Cancelling leaves oDsUser_Users
                        // null, so the send loop queues nothing and no mail is sent.
                        oUserSelection.ShowDialog();

                        if(oUserSelection.BOKButtonClicked)
                            oDsUser_Users = (DataSet)oUserSelection.PropoDsUsers;
                        else
                            oDsUser_Users = null;

                        string[] asExecuteQry = new string[1];
                        // Saves the dialog's IDoNotShowMessage value for this login, updating the
                        // row if it exists and inserting one if not. A saved non-zero value
                        // suppresses the dialog on later calls, and 2 also stops queuing.
                        asExecuteQry[0] = "IF EXISTS (SELECT " + sColumnName + " FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "') UPDATE MESSAGE_SETTING SET " + sColumnName + "=" + oUserSelection.IDoNotShowMessage.ToString() + " WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ELSE INSERT INTO MESSAGE_SETTING(LOGIN_NAME," + sColumnName + ")VALUES ( N'" + oTools.CompileSQL(oTools.LoginName) + "'," + oUserSelection.IDoNotShowMessage.ToString() + ")";
                        // The write's status replaces iReturn, but a failure does not stop the
                        // send step.
                        iReturn = oTools.ExecuteSQL(oTools.Native, asExecuteQry, ref asMsg, ref rsErr);
                    }
                    else //NO Need to Show User Selection Form
                    {
                        int iCtr = 1;
                        foreach (DataRow row in oDsUser.Tables[0].Rows)
                        {
                            // Numbers the rows 1, 2, 3… in _W_SEARCH_RESULT_ID. The send loop uses
                            // these numbers to tell duplicate logins apart.
                            row["_W_SEARCH_RESULT_ID"] = iCtr++;
                        }
                        oDsUser.AcceptChanges();

                        oDsUser_Users = oDsUser;
                    }

                    //SEND MAIL
                    Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref oTools); //Mail Object
                    NucleusEnumerators.ReturnCode_Nucleus eReturnCode = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                    // Holds the mails queued across the document loop, all sent together by one
                    // MailOperations call afterwards.
                    DataSet oDsMain_Batch = new DataSet();
                    string[] asMsgBatch = null;
                    int iMailId = -1;
                    // Never reassigned, so the asynchronous branch runs whenever the batch result
                    // is neither Failed nor Completed.
                    bool bBatchCall = true;
                    // Numbers queued mails 1, 2, 3… in call order. Documents with no recipients,
                    // or with iNotify equal to 2, take no number.
                    int iProcessId = 1;
                    bool bSendMail = false;

                    //Get DataSet schema
                    if (oMail.GetSchema(NucleusEnumerators.Mail.Operations.SEND_MAIL, ref oDsMain_Batch, ref asMsgBatch) != NucleusEnumerators.ReturnCode_Nucleus.Successful) return -1;

                    for (int iCtr = 0; iCtr < oDsDocDetails.Tables[0].Rows.Count; iCtr++)
                    {
                        int iDocID_ASSO = 0;
                        int.TryParse(oDsDocDetails.Tables[0].Rows[iCtr]["DOC_ID_ASSO"].ToString(), out iDocID_ASSO);

                        if (oDsUser_Users != null && oDsUser_Users.Tables.Count > 0 && oDsUser_Users.Tables[0].Rows.Count > 0)
                        {
                            // Each document works on its own copy, so CHECKED marks and removed
                            // rows do not carry over to the next document.
                            DataSet oDs_Temp = oDsUser_Users.Copy();

                            DataTable dt = oDs_Temp.Tables[0];
                            dt.Columns.Add("CHECKED");

                            string sLogin = string.Empty;
                            string sSL_NO = string.Empty;
                            int _icnt1 = oDsUser_Users.Tables[0].Rows.Count;
                            for (int i = 0; i < _icnt1; i++)
                            {
                                sSL_NO = oDsUser_Users.Tables[0].Rows[i]["_W_SEARCH_RESULT_ID"].ToString();
                                sLogin = oDsUser_Users.Tables[0].Rows[i]["LOGIN_NAME"].ToString();

                                // Keeps the first row per login. With rows (1 alice, 2 bob, 3
                                // alice), pass 1 removes row 3 and marks row 1. Pass 2 marks row
                                // 2. Pass 3 finds row 1 already marked and row 3 already gone,
                                // leaving alice 1 and bob 2. Ids are compared as strings.
                                DataRow[] dr_old = oDs_Temp.Tables[0].Select("LOGIN_NAME =  '" + sLogin + "' AND   _W_SEARCH_RESULT_ID <>  '" + sSL_NO + "' and  CHECKED is null");
                                DataRow[] dr = oDs_Temp.Tables[0].Select("LOGIN_NAME =  '" + sLogin + "' AND   _W_SEARCH_RESULT_ID =  '" + sSL_NO + "'");

                                if (dr_old.Length != 0)
                                {
                                    foreach (DataRow row in dr_old)
                                    {
                                        oDs_Temp.Tables[0].Rows.Remove(row);
                                    }
                                }

                                if (dr.Length != 0)
                                {
                                    // The CHECKED mark protects this row from removal when a later
                                    // pass meets the same login.
                                    dr[0]["CHECKED"] = 1;
                                }

                                oDs_Temp.AcceptChanges();
                            }

                            // CC, NO_OF_COPIES and EXT_MAIL_ID are added when missing. CC and
                            // EXT_MAIL_ID are set to 0 on every row, while NO_OF_COPIES stays
                            // unset.
                            if (!oDs_Temp.Tables[0].Columns.Contains("CC"))
                            {
                                oDs_Temp.Tables[0].Columns.Add("CC", typeof(int));
                            }
                            if (!oDs_Temp.Tables[0].Columns.Contains("NO_OF_COPIES"))
                            {
                                oDs_Temp.Tables[0].Columns.Add("NO_OF_COPIES", typeof(int));
                            }
                            if (!oDs_Temp.Tables[0].Columns.Contains("EXT_MAIL_ID"))
                            {
                                oDs_Temp.Tables[0].Columns.Add("EXT_MAIL_ID", typeof(int));
                            }

                            foreach (DataRow row in oDs_Temp.Tables[0].Rows)
                            {
                                row["CC"] = 0;
                                row["EXT_MAIL_ID"] = 0;
                            }

                            if (iNotify == 0 && bShowSelectUserWindow)
                            {

                                int iRoutingID = 0;
                                int iRoutingSubID = 0;
                                string sDocRoutingIdField = string.Empty;

                                // Routing ids for this document are passed to
                                // MailMessageInterpreter. The lookup's status replaces iReturn but
                                // is not checked.
                                iReturn = Get_RoutingId_RoutingSubId(iDocID_ASSO, ref iRoutingID, ref iRoutingSubID, ref sDocRoutingIdField);

                                asArguments = new string[2];

                                //For Sqlquery
                                asArguments[0] = oTools.CompileSQL(oDs_Temp.Tables[0].Rows[0]["SUBJECT"].ToString());
                                // Subject and body come from the first recipient row only. Both
                                // pass through CompileSQL and are resolved in place through
                                // asArguments.
                                asArguments[1] = oTools.CompileSQL(oDs_Temp.Tables[0].Rows[0]["MESSAGE"].ToString());

                                //For HTML Message
                                if (oUtilClass.MailMessageInterpreter(ref asArguments, 0, iDocID_ASSO, ref sMsg, oTools.ServerID, iRoutingID, iRoutingSubID) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
                                {
                                    // An interpreter failure ends the whole method. The catch
                                    // below logs it, and no part of the batch is sent.
                                    throw new Exception(sMsg);
                                }

                                sSubject = asArguments[0];
                                // Only the subject from this step reaches the mail. When a mail is
                                // queued, the body is replaced below by per-document text.
                                sMessage = asArguments[1];
                            }
                            else
                            {
                                // Without the dialog, the subject and body are taken unchanged
                                // from the first recipient row.
                                sMessage = oDs_Temp.Tables[0].Rows[0]["MESSAGE"].ToString();
                                sSubject = oDs_Temp.Tables[0].Rows[0]["SUBJECT"].ToString();
                            }

                            if (eDocModificationType == DocumentModificationType.Clientcomment_add)
                                eExternalMailType = ExternalMailList.BULK_CLIENTCOMMENTS_MAIL;
                            // A setting of 2 skips queuing for every document. The batch then
                            // stays empty, and the method ends without sending.
                            if (iNotify != 2)
                            {
                                sNotificationMessage = new List<string>();
                                // Rebuilds the body for this document alone, using the same Added
                                // By and Added On lines as the dialog text.
                                sNotificationMessage.Add("Client Comment '" + oDsDocDetails.Tables[0].Rows[iCtr]["DOC_NO_ASSO"].ToString() + "' has been added against the deliverable '" + oDsDocDetails.Tables[0].Rows[iCtr]["PARENT_DOC_NO"].ToString() + "'.<BR>");
                                sNotificationMessage.Add("Added By: " + oTools.LoginName + "<BR>");
                                sNotificationMessage.Add("Added On: " + sCurrentDateTime);

                                sMessage = CNucleusTools.AlignText(sNotificationMessage, ":");

                                // Passes the reduced recipients in oDs_Temp and appends the mail
                                // to oDsMain_Batch by reference under iProcessId. oDsUser_temp is
                                // still null at this point.
                                bSendMail = oMailTools.SendMail_Nucleus(0, NucleusEnumerators.Nucleus_Objects.DOCUMENT, iDocID_ASSO, eExternalMailType, oDs_Temp, oTools.LoginName, sSubject, sMessage, oDsUser_temp, 0, ref sMsgBox, ref oDsMain_Batch, iProcessId);
                                iProcessId++;
                            }

                        }
                    }

                    // If any mail message are in queue then process mail queue.
                    if (oDsMain_Batch != null && oDsMain_Batch.Tables.Count > 0 && oDsMain_Batch.Tables[0].Rows.Count > 0)
                    {
                        //Batch call
                        eReturnCode = oMail.MailOperations(NucleusEnumerators.Mail.Operations.SEND_MAIL, ref oDsMain_Batch, ref asMsgBatch);
                        // On Failed, the last batch message is stripped of tags and added to
                        // sMsgBox, and -1 is returned.
                        if (eReturnCode == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                        {
                            if (NucleusEnumerators.ReturnCode_Nucleus.Failed == eReturnCode)
                            {
                                if ((null != asMsgBatch) && (0 < asMsgBatch.Length))
                                    sMsgBox.Add(oMail.RemoveMessageTag(asMsgBatch[asMsgBatch.Length - 1].ToString()));
                            }
                            return -1;
                        }
                        else if (eReturnCode == NucleusEnumerators.ReturnCode_Nucleus.Completed)
                        {
                            // Completed needs no further dispatch.
                            return 1;
                        }
                        else if (bBatchCall)
                        {
                            // Any other result leads to an asynchronous call built from the
                            // INPUT_MAIN rows of the batch result.
                            DataSet oDsBatch_SMTP_Input = new DataSet();
                            int iRowCnt = 0;
                            int iSL_NO = 1;
                            int iBatchMailId = -1;
                            int iCurrentOperationId = -1;
                            // The operation id is read from the first INPUT_MAIN row only.
                            int.TryParse(oDsMain_Batch.Tables["INPUT_MAIN"].Rows[0]["OPERATION_ID"].ToString(), out iCurrentOperationId);
                            DataRow oRow;
                            // Bulk client-comment batches are sent as one batch mail id with a
                            // fixed subject. Other batches that have a MAIL_ID column get one
                            // input row per mail.
                            if (oDsMain_Batch.Tables["INPUT_MAIN"].Columns.Contains("BATCH_MAIL_ID") && iCurrentOperationId == (int)ExternalMailList.BULK_CLIENTCOMMENTS_MAIL)
                            {
                                oMail.GetSchema(NucleusEnumerators.Mail.Operations.SEND_MAIL_ASYNCHRONOUSLY_BATCH, ref oDsBatch_SMTP_Input, ref asMsgBatch);

                                if (oDsBatch_SMTP_Input != null && oDsBatch_SMTP_Input.Tables.Count > 0)
                                {
                                    // iRowCnt is still 0 here, so only the first row's
                                    // BATCH_MAIL_ID is checked and used. If it is blank, the
                                    // asynchronous call runs with no input rows.
                                    if (oDsMain_Batch.Tables["INPUT_MAIN"].Rows[iRowCnt]["BATCH_MAIL_ID"].ToString().Trim().Length > 0)
                                    {
                                        int.TryParse(oDsMain_Batch.Tables["INPUT_MAIN"].Rows[0]["BATCH_MAIL_ID"].ToString(), out iBatchMailId);

                                        oRow = oDsBatch_SMTP_Input.Tables["INPUT_MAIN"].NewRow();
                                        oRow["PROCESS_ID"] = iSL_NO;
                                        oRow["BATCH_MAIL_ID"] = iBatchMailId;
                                        oRow["SUBJECT"] = "Client comments have been added/modified for some documents.";
                                        oDsBatch_SMTP_Input.Tables["INPUT_MAIN"].Rows.Add(oRow);

                                        iSL_NO++;
                                    }
                                    // The asynchronous call's result is not checked, so the method
                                    // goes on to return the current iReturn.
                                    oMail.MailOperationsAsync(NucleusEnumerators.Mail.Operations.SEND_MAIL_ASYNCHRONOUSLY_BATCH, ref oDsBatch_SMTP_Input, ref asMsgBatch);
                                }
                            }
                            else if (oDsMain_Batch.Tables["INPUT_MAIN"].Columns.Contains("MAIL_ID"))
                            {
                                oMail.GetSchema(NucleusEnumerators.Mail.Operations.SEND_MAIL_ASYNCHRONOUSLY, ref oDsBatch_SMTP_Input, ref asMsgBatch);

                                if (oDsBatch_SMTP_Input != null && oDsBatch_SMTP_Input.Tables.Count > 0)
                                {
                                    for (iRowCnt = 0; iRowCnt < oDsMain_Batch.Tables["INPUT_MAIN"].Rows.Count; iRowCnt++)
                                    {
                                        // Rows with a blank MAIL_ID are skipped and use no
                                        // PROCESS_ID. For example, MAIL_IDs 7, blank and 9 give
                                        // PROCESS_IDs 1 and 2.
                                        if (oDsMain_Batch.Tables["INPUT_MAIN"].Rows[iRowCnt]["MAIL_ID"].ToString().Trim().Length > 0)
                                        {
                                            int.TryParse(oDsMain_Batch.Tables["INPUT_MAIN"].Rows[iRowCnt]["MAIL_ID"].ToString(), out iMailId);

                                            oRow = oDsBatch_SMTP_Input.Tables["INPUT_MAIN"].NewRow();
                                            oRow["PROCESS_ID"] = iSL_NO;
                                            oRow["MAIL_ID"] = iMailId;
                                            // Each follow-up row is marked WITH_ATTACHMENT and
                                            // SEND_ONLY.
                                            oRow["EXT_MAIL_TYPE"] = (int)ExternalMailList.WITH_ATTACHMENT;
                                            oRow["SEND_RECEIVE"] = (int)NucleusEnumerators.Mail.Send_Receive.SEND_ONLY;
                                            oDsBatch_SMTP_Input.Tables["INPUT_MAIN"].Rows.Add(oRow);

                                            iSL_NO++;
                                        }
                                    }
                                    oMail.MailOperationsAsync(NucleusEnumerators.Mail.Operations.SEND_MAIL_ASYNCHRONOUSLY, ref oDsBatch_SMTP_Input, ref asMsgBatch);
                                }

                            }
                        }
                    }
                }
            }
            catch(Exception Ex)
            {
                try
                {
                    // Errors inside logging are swallowed. The method then returns whatever status
                    // iReturn held when the exception occurred.
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "SendMailForDocModification", "DocumentTools", "");
                }
                catch
                {
                }
            }
            finally
            {
                // Runs on every exit, including the early -1 return after the schema check.
                oDsUsers_NonCheckedin = null;
                oDsUser = null;
                oDsMessageSetting = null;
                oDsUser_Users = null;
                oMailTools = null;
            }

            // Reached when no early return fires. iReturn then holds the status of the latest
            // helper call.
            return iReturn;
        }
    }
}

/*
 * Builds and sends the notification mail raised when a document is revised, modified or released,
 * or when a client comment is added or checked in. The main method reads the server date, loads
 * the document row and its linked parent deliverable, and writes a title and body for the change
 * type. It then fetches the recipients, drops the current user, and reads that user's
 * MESSAGE_SETTING flag to decide whether to show a recipient dialog. When the dialog is shown, the
 * user's choice is saved back to that flag. Recipients are then reduced to one row per login, the
 * sender's name and address are added to the body, and MailTools sends the mail.
 */
using System;
using System.Data;
using System.Collections.Generic;


using Shared;
using WSecurity;
using Nucleus_GateWay;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region Methods

        /// <summary>
        /// Returns the return code of the last step that ran, and rsErr carries error text from the
        /// data calls. Any exception is logged and swallowed, so the caller only ever sees a code.
        /// The code stays -1 only if the failure comes before GetDate returns. When
        /// bShowSelectUserWindow is false, no dialog is shown and every fetched recipient gets the
        /// mail.
        /// </summary>
        public int SendMailForDocumentModification(int iDocId, DocumentModificationType eDocModificationType, bool bShowSelectUserWindow, ref string rsErr)
        {
            // Starts at -1 and is overwritten by each call in turn, so it is also the value
            // returned when a later step throws.
            int iRetVal = -1;
            DataSet dsDoc = null;
            DataSet dsUsers = null;
            DataSet dsSelUsers = null;
            DataSet dsModifyNotify = null;
            DataSet dsDoNotShow = null;
            // Holds two queries so that one GetData call returns the document and its links. Slot
            // 0 is later overwritten for the setting query. The array is then replaced by a
            // one-element upsert when a dialog runs.
            string[] arrSqls = new string[2];
            string[] aErrorValue = new string[1];
            string sBody = string.Empty;
            string sTitle = string.Empty;
            string sSubject = string.Empty;
            string sMessage = string.Empty;
            string sSqlCheckinDate = string.Empty;
            string sParentDocNumber = string.Empty;
            // A value of 0 lets the dialog appear, provided the caller allows it. A value of 2
            // stops the mail being sent at the end. Any other nonzero value skips the dialog but
            // still sends.
            int iNoShowMsg = 0;
            MailTools oMailTools = new MailTools(ref oTools);
            List<string> oTempStr = new List<string>();
            string sSetting = string.Empty;
            Nucleus_GateWay.cUtilities oUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
            string sErrMsg = string.Empty;

            try
            {
                // Doubles each apostrophe so the login can be placed inside both SQL string
                // literals and DataTable.Select filters. A null login becomes an empty string.
                string sSafeLoginName = (oTools.LoginName ?? string.Empty).Replace("'", "''");
                iRetVal = oTools.GetDate(ref sSqlCheckinDate, ref rsErr);
                if ((sSqlCheckinDate != null) && (sSqlCheckinDate.Length > 0))
                {
                    // The date is put into the local format first. Its colons are then swapped for
                    // "^#^" because AlignText splits each line on ":" and would otherwise split
                    // the time as well. For example, "10:15" becomes "10^#^15" until the colons
                    // are restored below.
                    sSqlCheckinDate = Convert.ToDateTime(sSqlCheckinDate).ToString(oTools.sLocalDateTimeFormat);
                    sSqlCheckinDate = sSqlCheckinDate.Replace(":", "^#^");
                }
                // Get document info
                arrSqls[0] = "*,SELECT IDOC_ID,DOC_NO,DOC_DESCRIPTION,ORDER_NO,ORDER_DESCRIPTION,SHEET_NO,USER_REV_NO_VALUE,DOC_NO AS PARENT_DOC_NO FROM DOC_INFO DI LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID=DI.ORDER_ID WHERE  DI.IDOC_ID=" + iDocId.ToString();
                // Lists documents linked through DOC_INFO_ASSO where this document is DOC_ID_ASSO.
                // The first of these rows supplies the parent deliverable number used for client
                // comments.
                arrSqls[1] = " *,SELECT DOC_NO,DOC_DESCRIPTION FROM DOC_INFO DI INNER JOIN DOC_INFO_ASSO  ON DOC_INFO_ASSO.LINK_OBJECT_ID=DI.IDOC_ID WHERE DOC_ID_ASSO=" + iDocId.ToString();
                // A single call fills both result sets, as Tables[0] for the document and
                // Tables[1] for the links.
                iRetVal = oTools.GetData(oTools.Native, arrSqls, ref dsDoc, ref rsErr);

                if (iRetVal == (int)ReturnCode.Successful)
                {
                    oTempStr = new List<string>();

                    // If the document row is missing, nothing further runs and the GetData code is
                    // returned.
                    if ((dsDoc != null) && (dsDoc.Tables.Count > 0) && (dsDoc.Tables[0].Rows.Count > 0))
                    {
                        if (dsDoc.Tables.Count > 1 && dsDoc.Tables[1].Rows.Count > 0)
                        {
                            // Only the first linked row is used. The value is also kept in the
                            // sParentDocNo field, which the client-comment-add text reads.
                            sParentDocNumber = dsDoc.Tables[1].Rows[0]["DOC_NO"].ToString();
                            this.sParentDocNo = sParentDocNumber;
                        }
                        // Prepare contents for the message to dispaly to user if usermails not configured
                        if (eDocModificationType == DocumentModificationType.RevisionChange)
                        {
                            // Each line has the form "Label:value<BR>" so that AlignText can line
                            // up the values on the first colon. The version and release branches
                            // follow the same pattern and differ only in their wording.
                            sTitle = "The following document has been revised. Document '" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString();
                            oTempStr.Add("Document Number:" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "<BR>");
                            oTempStr.Add("Document Description:" + dsDoc.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Project Number:" + dsDoc.Tables[0].Rows[0]["ORDER_NO"].ToString() + "<BR>");
                            oTempStr.Add("Project Description:" + dsDoc.Tables[0].Rows[0]["ORDER_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Revised By:" + oTools.LoginName + "<BR>");
                            oTempStr.Add("Revised On:" + sSqlCheckinDate + "<BR>");
                            sBody = CNucleusTools.AlignText(oTempStr, ":");
                        }
                        else if (eDocModificationType == DocumentModificationType.VersionChange)
                        {
                            sTitle = "The following document has been modified. Document '" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "'";
                            oTempStr.Add("Document Number:" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "<BR>");
                            oTempStr.Add("Document Description:" + dsDoc.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Project Number:" + dsDoc.Tables[0].Rows[0]["ORDER_NO"].ToString() + "<BR>");
                            oTempStr.Add("Project Description:" + dsDoc.Tables[0].Rows[0]["ORDER_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Modified By:" + oTools.LoginName + "<BR>");
                            oTempStr.Add("Modified On:" + sSqlCheckinDate + "<BR>");
                            sBody = CNucleusTools.AlignText(oTempStr, ":");
                        }
                        else if (eDocModificationType == DocumentModificationType.Release)
                        {
                            sTitle = "The following document has been released. Document '" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString();
                            oTempStr.Add("Document Number:" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "<BR>");
                            oTempStr.Add("Document Description:" + dsDoc.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Project Number:" + dsDoc.Tables[0].Rows[0]["ORDER_NO"].ToString() + "<BR>");
                            oTempStr.Add("Project Description:" + dsDoc.Tables[0].Rows[0]["ORDER_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Released By:" + oTools.LoginName + "<BR>");
                            oTempStr.Add("Released On:" + sSqlCheckinDate + "<BR>");
                            sBody = CNucleusTools.AlignText(oTempStr, ":");
                        }
                        else if (eDocModificationType == DocumentModificationType.Clientcomment_add)
                        {
                            // The client comment lines use ": " and end without a trailing <BR>. A
                            // modification type that matches none of these branches leaves sTitle
                            // and sBody empty.
                            sTitle = "Client Comment '" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "' has been added.";
                            oTempStr.Add("Client Comment '" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "' has been added against the deliverable '" + sParentDocNo + "'." + "<BR>");
                            oTempStr.Add("Project Number: " + dsDoc.Tables[0].Rows[0]["ORDER_NO"].ToString() + "<BR>");
                            oTempStr.Add("Project Description: " + dsDoc.Tables[0].Rows[0]["ORDER_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Added By: " + oTools.LoginName + "<BR>");
                            oTempStr.Add("Added On: " + sSqlCheckinDate);
                            sBody = CNucleusTools.AlignText(oTempStr, ":");
                        }
                        else if (eDocModificationType == DocumentModificationType.Clientcomment_Checkin)
                        {
                            sTitle = "Client Comment '" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "' has been edited.";
                            oTempStr.Add("Client Comment '" + dsDoc.Tables[0].Rows[0]["DOC_NO"].ToString() + "' corresponding to the deliverable '" + sParentDocNumber + "' has been edited." + "<BR>");
                            oTempStr.Add("Project Number: " + dsDoc.Tables[0].Rows[0]["ORDER_NO"].ToString() + "<BR>");
                            oTempStr.Add("Project Description: " + dsDoc.Tables[0].Rows[0]["ORDER_DESCRIPTION"].ToString() + "<BR>");
                            oTempStr.Add("Modified By: " + oTools.LoginName + "<BR>");
                            oTempStr.Add("Modified On: " + sSqlCheckinDate);
                            sBody = CNucleusTools.AlignText(oTempStr, ":");
                        }

                        // Puts back the colons that were hidden in the check-in date before
                        // alignment.
                        sBody = sBody.Replace("^#^", ":");
                        iRetVal = GetUsersForDocumentModificationMail(iDocId, sTitle, sBody, ref dsUsers, eDocModificationType, ref rsErr);

                        if (iRetVal == (int)ReturnCode.Successful)
                        {
                            // Remove the login Name from the retreived dataset, who is logged in to notify the document updation
                            if (dsUsers != null && dsUsers.Tables.Count > 0 && dsUsers.Tables[0].Rows.Count > 0)
                            {
                                // Removes every row for the person making the change, so they are
                                // not sent their own notification. AcceptChanges then commits the
                                // removals before the rows are numbered or copied.
                                DataRow[] dr = dsUsers.Tables[0].Select("LOGIN_NAME='" + sSafeLoginName + "'");

                                if (dr != null && dr.Length > 0)
                                {
                                    foreach (DataRow dRow in dr)
                                    {
                                        dsUsers.Tables[0].Rows.Remove(dRow);
                                    }
                                    dsUsers.Tables[0].AcceptChanges();
                                }
                            }
                        }
                        // Check if do not show message setting and do accordingly
                        if (eDocModificationType == DocumentModificationType.Release)
                        {
                            // The chosen name is a column of MESSAGE_SETTING. It is placed
                            // straight into the read and upsert SQL, so it must match an existing
                            // column.
                            sSetting = "DOC_RELEASE_MAIL";
                        }
                        else if (eDocModificationType == DocumentModificationType.Clientcomment_add || eDocModificationType == DocumentModificationType.Clientcomment_Checkin)
                        {
                            sSetting = "CLIENTCOMMENT_ADD_OR_CHECKIN_MAIL";
                        }
                        else
                        {
                            sSetting = "DOC_UPDATION_MAIL";
                        }
                        // arrSqls still has two entries at this point. Only the first result table
                        // is read.
                        arrSqls[0] = "*,SELECT " + sSetting + " FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + sSafeLoginName + "'";
                        iRetVal = oTools.GetData(oTools.Native, arrSqls, ref dsDoNotShow, ref rsErr);

                        if (iRetVal == (int)ReturnCode.Successful)
                        {
                            if ((dsDoNotShow != null) && (dsDoNotShow.Tables.Count > 0) && (dsDoNotShow.Tables[0].Rows.Count > 0))
                            {
                                // If the user has no row, or the value does not parse, iNoShowMsg
                                // stays 0 and the dialog may appear.
                                int.TryParse(dsDoNotShow.Tables[0].Rows[0][sSetting].ToString(), out iNoShowMsg);
                            }
                        }

                        // The dialog is shown only when the stored flag is 0 and the caller asked
                        // for it. In every other case all remaining fetched users become the
                        // selection.
                        if (iNoShowMsg == 0 && bShowSelectUserWindow)
                        {
                            // Version, revision and release changes use the advanced form, which
                            // also receives the document table and an operation name. All other
                            // types use the plain form.
                            if (eDocModificationType == DocumentModificationType.VersionChange || eDocModificationType == DocumentModificationType.RevisionChange || eDocModificationType == DocumentModificationType.Release)
                            {
                                string sOperation = string.Empty;
                                if (dsDoc != null && dsDoc.Tables.Count > 0 && dsDoc.Tables[0].Rows.Count > 0)
                                {
                                    // SL_NO and ICON are added only when missing, so a table that
                                    // already has them is left as it is. SL_NO runs from 1 to n
                                    // over the document rows. ICON is left empty.
                                    if (!dsDoc.Tables[0].Columns.Contains("SL_NO"))
                                        dsDoc.Tables[0].Columns.Add("SL_NO", typeof(int));
                                    if (!dsDoc.Tables[0].Columns.Contains("ICON"))
                                        dsDoc.Tables[0].Columns.Add("ICON", typeof(string));

                                    for (int j = 0; j < dsDoc.Tables[0].Rows.Count; j++)
                                    {
                                        dsDoc.Tables[0].Rows[j]["SL_NO"] = j + 1;
                                    }
                                }

                                if (eDocModificationType == DocumentModificationType.VersionChange || eDocModificationType == DocumentModificationType.RevisionChange)
                                    sOperation = "Checkin";

                                if (eDocModificationType == DocumentModificationType.Release)
                                    sOperation = "Release";

                                // The form works on dsUsers and dsDoc by reference. Its results
                                // are read from its properties after ShowDialog returns.
                                frmSelectUsersAdvanced frmSelectUsersAdvanced = new frmSelectUsersAdvanced(ref oTools, ref dsUsers, sTitle, sBody, ref dsDoc, NucleusEnumerators.Nucleus_Objects.UNKNOWN, sOperation);
                                frmSelectUsersAdvanced.IForDocUpdationMail = 1;
                                frmSelectUsersAdvanced.BShowMailConfigure = true;
                                frmSelectUsersAdvanced.IObjectId = iDocId;
                                frmSelectUsersAdvanced.SObjectType = "DOC";
                                frmSelectUsersAdvanced.ShowDialog();

                                // If the dialog is cancelled, the selection is null and no mail is
                                // sent. The do-not-show choice is still saved below.
                                if (frmSelectUsersAdvanced.BOKButtonClicked)
                                {
                                    dsSelUsers = (DataSet)frmSelectUsersAdvanced.PropoDsUsers;
                                }
                                else
                                {
                                    dsSelUsers = null;
                                }
                                // Updates the user's setting row if it exists and inserts one
                                // otherwise. The value stored is the form's IDoNotShowMessage,
                                // which is the value read back next time.
                                arrSqls = new string[1]
                                {
                                   "IF EXISTS (SELECT " + sSetting + " FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + sSafeLoginName + "') UPDATE MESSAGE_SETTING SET " + sSetting + "=" + frmSelectUsersAdvanced.IDoNotShowMessage + " WHERE LOGIN_NAME= N'" + sSafeLoginName + "' ELSE INSERT INTO MESSAGE_SETTING(LOGIN_NAME," + sSetting + ")VALUES ( N'" + oTools.CompileSQL(oTools.LoginName) + "'," + frmSelectUsersAdvanced.IDoNotShowMessage + ")"
                                };
                            }
                            else
                            {
                                // This path handles client comments and any type not sent to the
                                // advanced form. The window caption is set to match the type.
                                frmSelectUsers frmSelectUsers = new frmSelectUsers(ref oTools, ref dsUsers, sTitle, sBody);
                                frmSelectUsers.IForDocUpdationMail = 1;
                                frmSelectUsers.BShowMailConfigure = true;
                                frmSelectUsers.IObjectId = iDocId;
                                frmSelectUsers.SObjectType = "DOC";
                                if (eDocModificationType == DocumentModificationType.Release)
                                {
                                    frmSelectUsers.Text = "Send Mail On Document Release";
                                }
                                else if (eDocModificationType == DocumentModificationType.Clientcomment_add)
                                {
                                    frmSelectUsers.Text = "Send Mail On Client comment add";
                                }
                                else if (eDocModificationType == DocumentModificationType.Clientcomment_Checkin)
                                {
                                    frmSelectUsers.Text = "Send mail on Client comment check in";
                                }
                                else
                                {
                                    frmSelectUsers.Text = "Send Mail On Document Modification";
                                }
                                frmSelectUsers.ShowDialog();

                                if (frmSelectUsers.BOKButtonClicked)
                                {
                                    dsSelUsers = (DataSet)frmSelectUsers.PropoDsUsers;
                                }
                                else
                                {
                                    dsSelUsers = null;
                                }

                                arrSqls = new string[1]
                            {
                               "IF EXISTS (SELECT " + sSetting + " FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + sSafeLoginName + "') UPDATE MESSAGE_SETTING SET " + sSetting + "=" + frmSelectUsers.IDoNotShowMessage + " WHERE LOGIN_NAME= N'" + sSafeLoginName + "' ELSE INSERT INTO MESSAGE_SETTING(LOGIN_NAME," + sSetting + ")VALUES ( N'" + oTools.CompileSQL(oTools.LoginName) + "'," + frmSelectUsers.IDoNotShowMessage + ")"
                            };
                            }
                            // The result of saving the setting replaces the return code, and mail
                            // sending can overwrite it afterwards.
                            iRetVal = oTools.ExecuteSQL(oTools.Native, arrSqls, ref aErrorValue, ref rsErr);
                        }
                        else
                        {
                            // Gives each row a unique _W_SEARCH_RESULT_ID from 1 to n, because the
                            // duplicate-login pass below identifies rows by this id. For example,
                            // three users get the ids 1, 2 and 3.
                            int iRecNo = 1;
                            foreach (DataRow dr in dsUsers.Tables[0].Rows)
                            {
                                dr["_W_SEARCH_RESULT_ID"] = iRecNo++;
                            }
                            dsUsers.AcceptChanges();
                            dsSelUsers = dsUsers;
                        }

                        if ((dsSelUsers != null) && (dsSelUsers.Tables.Count > 0) && (dsSelUsers.Tables[0].Rows.Count > 0))
                        {
                            // Duplicates are removed from a copy while the loop walks the
                            // original. This keeps the loop's row count and indexes fixed while
                            // rows are being removed.
                            DataSet dsDupSelUsers = dsSelUsers.Copy();
                            DataTable dtDupSelUsers = dsDupSelUsers.Tables[0];
                            // CHECKED marks a row already kept, so that a later row with the same
                            // login cannot delete it.
                            dtDupSelUsers.Columns.Add("CHECKED");
                            string sUser_sFolderId = string.Empty;
                            string sUser_Id = string.Empty;
                            int iRecCnt = dsSelUsers.Tables[0].Rows.Count;

                            // For each original row, other unmarked rows with the same login are
                            // removed and the row itself is marked. For example, with ids 1, 2 and
                            // 3 and logins A, B and A: step 1 removes id 3 and marks id 1, and
                            // step 2 marks id 2. Step 3 then finds id 3 gone and id 1 marked, so
                            // it changes nothing, leaving one row each for A and B.
                            for (int i = 0; i < iRecCnt; i++)
                            {
                                sUser_Id = dsSelUsers.Tables[0].Rows[i]["_W_SEARCH_RESULT_ID"].ToString();
                                // The login's apostrophes are doubled because the value goes into
                                // a Select filter literal.
                                sUser_sFolderId = dsSelUsers.Tables[0].Rows[i]["LOGIN_NAME"].ToString().Replace("'", "''");

                                // The ids are compared as quoted strings in the filter expression.
                                DataRow[] drLoginNameDupl = dsDupSelUsers.Tables[0].Select("LOGIN_NAME = '" + sUser_sFolderId + "' AND   _W_SEARCH_RESULT_ID <> '" + sUser_Id + "' and  CHECKED is null");
                                DataRow[] drLoginNameExce = dsDupSelUsers.Tables[0].Select("LOGIN_NAME = '" + sUser_sFolderId + "' AND   _W_SEARCH_RESULT_ID = '" + sUser_Id + "'");

                                if (drLoginNameDupl.Length > 0)
                                {
                                    foreach (DataRow dr in drLoginNameDupl)
                                    {
                                        dsDupSelUsers.Tables[0].Rows.Remove(dr);
                                    }
                                }
                                if (drLoginNameExce.Length > 0)
                                {
                                    drLoginNameExce[0]["CHECKED"] = 1;
                                }
                                dsDupSelUsers.AcceptChanges();
                            }
                            // These columns are added only when missing. CC and EXT_MAIL_ID are
                            // then set to 0 on every row. NO_OF_COPIES is left null.
                            if (!dsDupSelUsers.Tables[0].Columns.Contains("CC"))
                            {
                                dsDupSelUsers.Tables[0].Columns.Add("CC", typeof(int));
                            }

                            if (!dsDupSelUsers.Tables[0].Columns.Contains("NO_OF_COPIES"))
                            {
                                dsDupSelUsers.Tables[0].Columns.Add("NO_OF_COPIES", typeof(int));
                            }

                            if (!dsDupSelUsers.Tables[0].Columns.Contains("EXT_MAIL_ID"))
                            {
                                dsDupSelUsers.Tables[0].Columns.Add("EXT_MAIL_ID", typeof(int));
                            }

                            foreach (DataRow dr in dsDupSelUsers.Tables[0].Rows)
                            {
                                dr["CC"] = 0;
                                dr["EXT_MAIL_ID"] = 0;
                            }
                            // Parse subject and message
                            if (iNoShowMsg == 0 && bShowSelectUserWindow)
                            {
                                // On the dialog path, the routing ids for the document are looked
                                // up and passed to the message interpreter. They feed the macro
                                // substitution in the subject and message.
                                int iRefRotingId = 0;
                                int iRefRotingSubLevelId = 0;
                                string sModifyBy = string.Empty;

                                iRetVal = Get_RoutingId_RoutingSubId(iDocId, ref iRefRotingId, ref iRefRotingSubLevelId, ref sModifyBy);
                                string[] sGetValuesFromMacro = new string[2];
                                // The subject and message from the first recipient row are used
                                // for everyone. They pass through CompileSQL before
                                // interpretation.
                                sGetValuesFromMacro[0] = oTools.CompileSQL(dsDupSelUsers.Tables[0].Rows[0]["SUBJECT"].ToString());
                                sGetValuesFromMacro[1] = oTools.CompileSQL(dsDupSelUsers.Tables[0].Rows[0]["MESSAGE"].ToString());

                                if (oUtilities.MailMessageInterpreter(ref sGetValuesFromMacro, 0, iDocId, ref sErrMsg, oTools.ServerID, iRefRotingId, iRefRotingSubLevelId) == NucleusEnumerators.ReturnCode_Nucleus.Successful)
                                {
                                    sTitle = sGetValuesFromMacro[0];
                                    sBody = sGetValuesFromMacro[1];
                                }
                                else
                                {
                                    // This jumps to the outer catch, so the failure is logged and
                                    // no mail goes out. The return code is the one from the
                                    // routing lookup.
                                    throw new Exception(sErrMsg);
                                }
                            }
                            else
                            {
                                // Without a dialog, the subject and message come directly from the
                                // first recipient row, replacing the title and body built above.
                                // This requires the users dataset to carry SUBJECT and MESSAGE
                                // columns.
                                sBody = dsDupSelUsers.Tables[0].Rows[0]["MESSAGE"].ToString();
                                sTitle = dsDupSelUsers.Tables[0].Rows[0]["SUBJECT"].ToString();
                            }
                            string sEmail = string.Empty;
                            // sEmail stays empty if the lookup fails or finds no user, and then
                            // the signature gives the user name only.
                            GetSendersEmailId(ref sEmail);
                            if (sEmail.Length > 0)
                            {
                                sBody = sBody + "\n\nSent By\n" + oTools.UserName + "\n" + sEmail;
                            }
                            else
                            {
                                sBody = sBody + "\n\nSent By\n" + oTools.UserName;
                            }
                            // Send Mail
                            DataSet dsAttachments = null;
                            // Version and revision changes keep DOCUMENT_DOWNLOAD. Release and the
                            // two client comment types select their own list.
                            Enumerators.Mail.ExternalMailList eExternalMailList = Enumerators.Mail.ExternalMailList.DOCUMENT_DOWNLOAD;
                            if (eDocModificationType == DocumentModificationType.Release)
                            {
                                eExternalMailList = Enumerators.Mail.ExternalMailList.ON_DOCUMENT_RELEASE;
                            }
                            else if (eDocModificationType == DocumentModificationType.Clientcomment_add || eDocModificationType == DocumentModificationType.Clientcomment_Checkin)
                            {
                                eExternalMailList = Enumerators.Mail.ExternalMailList.CLIENT_COMMENT_ADD_OR_CHKIN;
                            }

                            // A stored setting of 2 stops sending even though recipients were
                            // prepared. On the dialog path this value is always 0, so sending goes
                            // ahead.
                            if (iNoShowMsg != 2)
                                iRetVal = oMailTools.SendMail(oTools.LoginName, dsDupSelUsers, sTitle, sBody, dsAttachments, 0, "DOC", iDocId, eExternalMailList, ref rsErr);
                        }
                    }
                }
            }
            catch (System.Exception oException)
            {
                // A failure while logging is ignored, so the method still returns a code.
                try
                {
                    // Log exceptions
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", "DocumentTools", "");
                }
                catch
                {
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Fills sEmailId with EXT_MAIL_ID from the first USER_MSTR row for the current login. If
        /// the query fails, finds no row or throws, the caller's value is left as it was, and any
        /// exception is logged.
        /// </summary>
        private void GetSendersEmailId(ref string sEmailId)
        {
            try
            {
                string[] sSQLs = new string[1];
                DataSet dsDS = new DataSet();
                string sErr = string.Empty;
                int iRetVal = -1;

                // string.Format has no placeholders to fill here. The login's apostrophes are
                // doubled before it is placed in the literal.
                sSQLs[0] = string.Format("@*, SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME ='" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'");
                iRetVal = oTools.GetData(oTools.Native, sSQLs, ref dsDS, ref sErr);
                if (iRetVal == (int)ReturnCode.Successful)
                {
                    if ((dsDS != null) && (dsDS.Tables.Count > 0) && (dsDS.Tables[0].Rows.Count > 0))
                    {
                        sEmailId = dsDS.Tables[0].Rows[0]["EXT_MAIL_ID"].ToString();
                    }
                }
            }
            catch (System.Exception oException)
            {
                try
                {
                    // Log exceptions
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", "DocumentTools", "");
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}

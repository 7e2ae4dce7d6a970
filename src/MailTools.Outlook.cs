/*
 * Sends mail about a document or transmittal, either by forwarding to another SendMail overload or
 * through a local Outlook instance, and checks recipient lists typed as semicolon-separated login
 * names and mail addresses. The transmittal SendMail turns a mail-info dataset into a recipient
 * table (CC 0, 1, 2 for To, CC, BCC) and an attachment table, then passes both on.
 * SendMailToOutlook resolves each recipient to an address through the cached USER_MASTER table,
 * copies attachments to local paths and hands the joined strings to SendOLMail. Fields such as
 * iRet, iDocMail, iTransId and oTools are shared across these methods. ValidateLoginAndMailId runs
 * the To, Distribution and CC lists through ValidateLoginAndMailIdInList one by one and merges the
 * results with CheckSameUsers.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using WSecurity;
using Shared;
using Nucleus_GateWay;
using Utilities;
using System.IO;
using System.Text.RegularExpressions;
using FileManager;
using System.Windows.Forms;

namespace Utilities
{
    public partial class MailTools
    {
        #region Send Mail



        /// <summary>
        /// Returns the value of the inner SendMail call on success and -1 on any failure, with the
        /// reason in rsErr. iRet and sErr used here are class fields, not locals, so their values
        /// stay on the instance after the call.
        /// </summary>
        public int SendMail(string From, DataSet oDsMailInfo, string Subject,
                               string Message, int Priority, string ObjectType,
                               bool Trans, int ObjectID, Enumerators.Mail.ExternalMailList eMailFrom, ref string rsErr)
        {
            iRet = -1;
            // This check runs before the try block, so its exception reaches the caller directly
            // instead of being turned into a -1 return.
            if (ObjectType.ToString().Trim().Equals(string.Empty) || !(ObjectID > 0))
            {
                throw new Exception("You can't send a mail without its id and type");
            }

            int iObjectType;
            int iMailFrom = (int)eMailFrom;

            iObjectType = CNucleusTools.GetObjectTypeCode(ObjectType);

            DocumentTools oDocTool = new DocumentTools(ref oTools);

            // An empty sender only sets rsErr. iRet stays -1 from above, so the method returns -1
            // without sending.
            if (From == "")
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6285"), 2065003, true);
            }
            else
            {
                try
                {
                    // The dataset is checked before any of its tables are read. On -1 the
                    // structure error in sErr is appended to the localized message.
                    iRet = CheckMailInfoDatasetStructure(ref oDsMailInfo, ref sErr);
                    if (iRet == -1)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5672"), 2065004, true) + sErr;
                        return iRet;
                    }


                    #region Get only Attachments details from mailinfo dataset

                    // Copy() puts the ATTACHMENTS rows in a separate dataset, so adding the
                    // ROW_STATUS column leaves the caller's table unchanged.
                    DataSet oDsTemp = new DataSet();
                    oDsTemp.Tables.Add(oDsMailInfo.Tables["ATTACHMENTS"].Copy());
                    oDsTemp.AcceptChanges();

                    DataColumn dctemp = new DataColumn("ROW_STATUS");
                    dctemp.DataType = Type.GetType("System.String");
                    oDsTemp.Tables["ATTACHMENTS"].Columns.Add(dctemp);

                    oDsTemp.AcceptChanges();

                    #endregion


                    // This table, not the caller's ATTACHMENTS table, is what the inner SendMail
                    // gets as attachments: file ids in IDOC_ID, with WRENCH_DOC marking where each
                    // came from.
                    DataSet oDsMail = new DataSet();
                    DataTable dt = new DataTable("ATTACHMENTS");

                    DataColumn dc = new DataColumn("IDOC_ID");
                    dc.DataType = Type.GetType("System.Int32");
                    dt.Columns.Add(dc);


                    dc = new DataColumn("REVISION_NO");
                    dc.DataType = Type.GetType("System.Int32");
                    dt.Columns.Add(dc);

                    cTransmittal oTrans = new cTransmittal(ref oTools);
                    DataSet ds = new DataSet();
                    List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties> flags = new List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties>();

                    flags.Add(Shared.NucleusEnumerators.Transmittal.TransmittalProperties.INCLUDE_ATTACHMENT);
					
					if (!dt.Columns.Contains("WRENCH_DOC"))
					{
						dt.Columns.Add("WRENCH_DOC", typeof(int));
					}

                    // The lookup uses the class field iTransId, not the ObjectID parameter. Only
                    // the first row of the first returned table is used, and it is always flagged
                    // WRENCH_DOC = 1.
                    if (oTrans.GetTransmittalDetails(iTransId, flags, ref ds, ref sErr) == NucleusEnumerators.ReturnCode_Nucleus.eSuccess)
                    {
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow dr = dt.NewRow();

                            dr["IDOC_ID"] = ds.Tables[0].Rows[0]["FILE_ID"].ToString();
                         
                            dr["WRENCH_DOC"] = 1;
                            dt.Rows.Add(dr);
                        }
                    }

                    #region Get attachments from index or distribution

                    DataSet oDtDist = new DataSet();

                    // Distribution files are added only for transmittal mail. If the call leaves
                    // no table in oDtDist, Tables[0] throws and the catch below returns -1.
                    if (eMailFrom == Enumerators.Mail.ExternalMailList.xTransmittal)
                    {
                        GetTransmittalDistributionDet(iTransId, ref oDtDist, ref sErr);

                        for (int i = 0; i < oDtDist.Tables[0].Rows.Count; i++)
                        {
                            DataRow dr = dt.NewRow();

                            dr["IDOC_ID"] = oDtDist.Tables[0].Rows[i]["FILE_ID"].ToString();
                            // WRENCH_DOC is copied as text from the distribution row, and the int
                            // column converts it when the row is stored.
                            dr["WRENCH_DOC"] = oDtDist.Tables[0].Rows[i]["WRENCH_DOC"].ToString();
                            dt.Rows.Add(dr);

                        }
                    }

                    #endregion

                    oDsMail.Tables.Add(dt);



                    // All recipients go into one "To" table. The CC column separates them: 0 for
                    // rows from table 0, 1 for table 1 and 2 for the BCC table.
                    DataSet odsTo = new DataSet();
                    DataTable dtTo = new DataTable();
                    odsTo = new DataSet();
                    dtTo = odsTo.Tables.Add("To");
                    dtTo.Columns.Add("LOGIN_NAME", typeof(string));
                    dtTo.Columns.Add("USER_NAME", typeof(string));
                    dtTo.Columns.Add("CC", typeof(int));
                    dtTo.Columns.Add("EXT_MAIL_ID", typeof(int));
                    odsTo.AcceptChanges();

                    if (oDsMailInfo != null && oDsMailInfo.Tables.Count > 0 && oDsMailInfo.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dtRow in oDsMailInfo.Tables[0].Rows)
                        {
                            DataRow dtNewRow = odsTo.Tables[0].NewRow();
                            dtNewRow["LOGIN_NAME"] = dtRow["LOGIN_NAME"].ToString();
                            if (oDsMailInfo.Tables[0].Columns.Contains("EXT_MAIL_ID"))
                                dtNewRow["EXT_MAIL_ID"] = dtRow["EXT_MAIL_ID"];
                            dtNewRow["CC"] = 0;
                            // If a row can't be added it is skipped, and the loop goes on with the
                            // next recipient.
                            try
                            {
                                odsTo.Tables[0].Rows.Add(dtNewRow);
                            }
                            catch
                            {
                                continue;
                            }
                            odsTo.AcceptChanges();
                        }
                    }

                    // The guard checks only that at least one table exists. A dataset with a
                    // single table makes Tables[1] throw, and the outer catch turns that into -1.
                    if (oDsMailInfo != null && oDsMailInfo.Tables.Count > 0 && oDsMailInfo.Tables[1].Rows.Count > 0)
                    {
                        foreach (DataRow dtRow in oDsMailInfo.Tables[1].Rows)
                        {
                            DataRow dtNewRow = odsTo.Tables[0].NewRow();
                            dtNewRow["LOGIN_NAME"] = dtRow["LOGIN_NAME"].ToString();
                            // Whether EXT_MAIL_ID is copied here depends on the columns of the
                            // first table, not of the table being read.
                            if (oDsMailInfo.Tables[0].Columns.Contains("EXT_MAIL_ID"))
                                dtNewRow["EXT_MAIL_ID"] = dtRow["EXT_MAIL_ID"];
                            dtNewRow["CC"] = 1;
                            try
                            {
                                odsTo.Tables[0].Rows.Add(dtNewRow);
                            }
                            catch
                            {
                                continue;
                            }
                            odsTo.AcceptChanges();
                        }
                    }

                    // The BCC table is optional and is found by name, so a missing BCC table just
                    // means no CC = 2 rows.
                    if (oDsMailInfo != null && oDsMailInfo.Tables.Count > 0 && oDsMailInfo.Tables.Contains("BCC") && oDsMailInfo.Tables["BCC"].Rows.Count > 0)
                    {

                        foreach (DataRow dtRow in oDsMailInfo.Tables["BCC"].Rows)
                        {
                            DataRow dtNewRow = odsTo.Tables[0].NewRow();
                            dtNewRow["LOGIN_NAME"] = dtRow["LOGIN_NAME"].ToString();
                            if (oDsMailInfo.Tables[0].Columns.Contains("EXT_MAIL_ID"))
                                dtNewRow["EXT_MAIL_ID"] = dtRow["EXT_MAIL_ID"];
                            dtNewRow["CC"] = 2;
                            try
                            {
                                odsTo.Tables[0].Rows.Add(dtNewRow);
                            }
                            catch
                            {
                                continue;
                            }
                            odsTo.AcceptChanges();
                        }
                    }

                    // The current login is always the sender here, with priority 1, the
                    // TRANSMITTAL object type name and ObjectID. Its error text goes to the class
                    // field sErr, which is copied to rsErr on -1.
                    iRet = SendMail(oTools.LoginName, odsTo, Subject, Message, oDsMail, 1, NucleusEnumerators.Nucleus_Objects.TRANSMITTAL.ToString(), ObjectID, Enumerators.Mail.ExternalMailList.xTransmittal, ref sErr);

                    if (iRet == -1)
                    {
                        rsErr = sErr;
                        return iRet;
                    }
                }
                catch (Exception e)
                {
                    rsErr = e.Message;
                    iRet = -1;
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities");
                    }
                    catch
                    {

                    }
                }
            }
            return iRet;
        }



        #endregion

        #region To Outlook



        ///<summary>Added for CR</summary>
        public int SendMailToOutlook(string From, DataSet odsMail, string Subject,
                               string Message, int Priority, ref string sErr, bool IsHTMLBody = true)
        {
            // Returns 1 when the mail was handed to Outlook, when Outlook sending is switched off,
            // or when a document mail has no attachments. Returns 0 when the attachment-missing
            // message box is shown. Any exception sets bIsSendExternalOutlookMAilSuccess to false.
            int iRet = -1;
            CacheManager cm = new CacheManager(ref oTools);
            DataSet oDs = new DataSet();
            DataSet oDsSysConfig = new DataSet();
            DataSet oUserInfo = new DataSet();
            string[] sQueries = new string[1];
            string cc = "";
            string ccBCC = "";
            string joinedccBCC = "";
            string mTo = "";
            string[] strAttPath1 = new string[1];
            string[] strAttachmentWithPath = new string[1];
            try
            {
                // The temporary mail folder is deleted before attachments are copied, so files
                // from an earlier mail are not picked up again.
                if (System.IO.Directory.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP"))
                {
                    System.IO.Directory.Delete(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP", true);
                }

                if (System.IO.Directory.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP"))
                {
                    System.IO.Directory.Delete(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP", true);
                }

                // One CONFIG_MAIL row holds three switches. Only the first row is read here and in
                // SendOLMail.
                sQueries[0] = "*,SELECT SEND_MAIL_THROUGH_OUTLOOK, SEND_OUTLOOK_MAIL_IMMEDIATELY, SEND_OUTLOOK_MAIL_LATER FROM CONFIG_MAIL";

                iRet = oTools.GetData(oTools.Native, sQueries, ref oDsSysConfig, ref sErr);
                if (iRet < 0)
                { throw new Exception(sErr); }
                // Document mail (iDocMail == 1) ignores the Outlook switch. Any other mail returns
                // 1 without sending when SEND_MAIL_THROUGH_OUTLOOK is 0.
                if (iDocMail != 1)
                {
                    if (Convert.ToInt32(oDsSysConfig.Tables[0].Rows[0]["SEND_MAIL_THROUGH_OUTLOOK"].ToString()) == 0)
                    {
                        iRet = 1;
                        return iRet;
                    }
                }


                iRet = cm.GetFromCache("USER_MASTER", ref oUserInfo, ref sErr);
                if (iRet < 0)
                {
                    iRet = 1;
                    throw new Exception(sErr);
                }

                DataRow drLogin;
                object[] oLoginRows = new object[1];
                // Making LOGIN_NAME the key lets Rows.Find below look up one user by login. The
                // key is removed again once all three lists have been resolved.
                oUserInfo.Tables[0].PrimaryKey = new DataColumn[] { oUserInfo.Tables[0].Columns["LOGIN_NAME"] };

                foreach (DataRow dr in odsMail.Tables[0].Rows)
                {
                    if (odsMail.Tables[0].Columns.Contains("EXT_MAIL_ID") && dr["EXT_MAIL_ID"].ToString() != string.Empty)
                    {
                        // EXT_MAIL_ID = 1 marks a row whose LOGIN_NAME already is a mail address,
                        // as ValidateLoginAndMailIdInList builds them, so no user lookup is done.
                        if (Convert.ToInt32(dr["EXT_MAIL_ID"].ToString()) == 1)
                        {
                            cc += dr["LOGIN_NAME"].ToString().Trim() + ";";
                            continue;
                        }
                    }
                    drLogin = null;
                    oLoginRows[0] = dr["LOGIN_NAME"].ToString().Trim();
                    // The address comes from the user row's EXT_MAIL_ID column. A login with no
                    // user row, or with an empty address, is left out without any error.
                    drLogin = oUserInfo.Tables[0].Rows.Find(oLoginRows);
                    if (drLogin != null && drLogin["EXT_MAIL_ID"].ToString().Trim() != "")
                    {
                        cc += drLogin["EXT_MAIL_ID"].ToString().Trim() + ";";
                    }

                }

                // Table 1 is read without a guard, so odsMail must have at least two tables. These
                // addresses go into ccBCC, which SendOLMail receives as its CC list.
                foreach (DataRow dr in odsMail.Tables[1].Rows)
                {
                    if (odsMail.Tables[1].Columns.Contains("EXT_MAIL_ID") && dr["EXT_MAIL_ID"].ToString() != string.Empty)
                    {
                        if (Convert.ToInt32(dr["EXT_MAIL_ID"].ToString()) == 1)
                        {
                            ccBCC += dr["LOGIN_NAME"].ToString().Trim() + ";";
                            continue;
                        }
                    }
                    drLogin = null;
                    oLoginRows[0] = dr["LOGIN_NAME"].ToString().Trim();
                    drLogin = oUserInfo.Tables[0].Rows.Find(oLoginRows);

                    if (drLogin != null && drLogin["EXT_MAIL_ID"].ToString().Trim() != "")
                    {
                        ccBCC += drLogin["EXT_MAIL_ID"].ToString().Trim() + ";";
                    }
                }


                // The BCC table is optional. Its addresses are collected in joinedccBCC, which
                // SendOLMail receives as its BCC list.
                if (odsMail.Tables.Contains("BCC"))
                {

                    for (int i = 0; i < odsMail.Tables["BCC"].Rows.Count; i++)
                    {
                        if (odsMail.Tables["BCC"].Columns.Contains("EXT_MAIL_ID") && odsMail.Tables["BCC"].Rows[i]["EXT_MAIL_ID"].ToString() != string.Empty)
                        {
                            if (Convert.ToInt32(odsMail.Tables["BCC"].Rows[i]["EXT_MAIL_ID"].ToString()) == 1)
                            {
                                joinedccBCC += odsMail.Tables["BCC"].Rows[i]["LOGIN_NAME"].ToString().Trim() + ";";
                                continue;
                            }
                        }
                        drLogin = null;
                        oLoginRows[0] = odsMail.Tables["BCC"].Rows[i]["LOGIN_NAME"].ToString().Trim();
                        drLogin = oUserInfo.Tables[0].Rows.Find(oLoginRows);
                        if (drLogin != null && drLogin["EXT_MAIL_ID"].ToString().Trim() != "")
                        {
                            joinedccBCC += drLogin["EXT_MAIL_ID"].ToString().Trim() + ";";
                        }
                    }

                }

                oUserInfo.Tables[0].PrimaryKey = null;



                // For document mail, an error text from the copy stops the send even when the copy
                // returned success.
                if (iDocMail == 1)
                {
                    iRet = CopyFilesLocally(odsMail, ref strAttPath1, ref sErr);

                    if (sErr.Length > 0)
                        throw new Exception(sErr);

                    string[] mailAttachmentTemp = ConvertArray(strAttPath1);
                    // Copy succeeded but produced no usable paths: the user gets an information
                    // box and the method returns 0 without opening Outlook.
                    if (iRet == 1 && mailAttachmentTemp.Length == 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_9195"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return 0;
                    }
                }
                else
                {
                    iRet = CopyFilesLocally(odsMail, ref strAttPath1, ref sErr);
                }
                // A negative copy result only aborts when an error text came with it. Otherwise
                // the send goes on with whatever paths were produced.
                if (iRet < 0)
                {
                    if (sErr.Length > 0)
                        throw new Exception(sErr);
                }
                strAttachmentWithPath = ConvertArray(strAttPath1);


                // The unconverted path array is stored on oTools, while Outlook gets the converted
                // array.
                oTools.AttachmentPathforSMTPmail = strAttPath1;

                // Reached when the copy did not return 1 and left no paths: document mail is
                // reported as not sent, and the method still returns 1.
                if (iDocMail == 1 && strAttachmentWithPath.Length == 0)
                {
                    oTools.bIsSendExternalOutlookMAilSuccess = false;
                    return 1;
                }
                // sErr is cleared here so that, after the call, a non-empty sErr can only have
                // come from SendOLMail.
                sErr = string.Empty;
                // SendOLMail throws on every failure, so the lines after it run only when Outlook
                // accepted the mail or when no config case matched.
                SendOLMail(Subject, Message, ref sErr, ref iRet, oDsSysConfig, cc, ccBCC, strAttachmentWithPath, IsHTMLBody, joinedccBCC);

                oTools.bIsSendExternalOutlookMAilSuccess = sErr.Length > 0 ? false : true; // #226258 for outlook mail integration failed
                iRet = 1;
                return iRet;
            }
            catch (Exception e)
            {
                oTools.bIsSendExternalOutlookMAilSuccess = false; // #226258 for outlook mail integration failed
                sErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities");
                }
                catch
                {

                }
                // Returns the class field iRet, not the local iRet of this method, so the result
                // is whatever value the field holds at this point.
                return this.iRet;
            }
            finally
            {
                // Runs on every exit, including the early returns, so oDtDistributionOption is
                // always cleared after a call.
                oDtDistributionOption = null;

            }
        }

        /// <summary>
        /// Picks the Outlook action from iDocMail and the CONFIG_MAIL switches. Document mail is
        /// passed with "Display" and 1. Otherwise SEND_OUTLOOK_MAIL_IMMEDIATELY uses "Display" with
        /// IsHTMLBody, and SEND_OUTLOOK_MAIL_LATER uses "Save". When neither switch is 1, nothing
        /// is sent and iRet is left unchanged.
        /// </summary>
        private void SendOLMail(string Subject, string Message, ref string sErr, ref int iRet, DataSet odsSysConfig,
            string strTo, string strCC, string[] strAttPath1, bool IsHTMLBody = false, string sBCC = "")
        {
            AppLink.WrenchOutlookLink oOutlook = new AppLink.WrenchOutlookLink();
            string sOutlookErr = string.Empty;
            string sStyle = string.Empty;

            // GetFontInformation fills the class fields sFont, sFontStyle and sFontSize. A style
            // is built only when all three are non-empty. For example, font Arial, size 10 and
            // style "Bold Italic" give "font-family:Arial; font-size:10pt; font-style:Italic;
            // font-weight:Bold".
            GetFontInformation();
            if (sFont.Length > 0 && sFontStyle.Length > 0 && sFontSize.Length > 0)
            {
                sStyle = "font-family:" + sFont + "; font-size:" + sFontSize + "pt";
                if (sFontStyle.Contains("Italic"))
                    sStyle += "; font-style:Italic";
                if (sFontStyle.Contains("Bold"))
                    sStyle += "; font-weight:Bold";
            }

            // An instance is first looked for with ConnectToOutlook, and StartOutlook is tried
            // only if that fails. If both fail, the message carries Outlook's error text.
            if (oOutlook.ConnectToOutlook(ref sOutlookErr) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
            {
                if (oOutlook.StartOutlook(ref sOutlookErr) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_6154") + sOutlookErr;
                    iRet = -1;
                    throw new Exception(sErr);
                }
            }

            if (iDocMail == 1)
            {
                if (oOutlook.SendMail(strTo, strCC, ref sStyle, sBCC, Subject, Message, 1, strAttPath1, "Display", 1, ref sErr, false) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
                {
                    iRet = -1;
                    throw new Exception(sErr);
                }
                iRet = 1;
            }

            // The iDocMail check keeps a document mail, already handled above, from being handed
            // to Outlook a second time.
            if (Convert.ToInt32(odsSysConfig.Tables[0].Rows[0]["SEND_MAIL_THROUGH_OUTLOOK"].ToString()) == 1 && iDocMail != 1)
            {
                if (Convert.ToInt32(odsSysConfig.Tables[0].Rows[0]["SEND_OUTLOOK_MAIL_IMMEDIATELY"].ToString()) == 1 && iDocMail != 1)
                {
                    if (oOutlook.SendMail(strTo, strCC, ref sStyle, sBCC, Subject, Message, 1, strAttPath1, "Display", 0, ref sErr, IsHTMLBody) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
                    {
                        iRet = -1;
                        throw new Exception(sErr);
                    }
                    iRet = 1;
                }
                else if (Convert.ToInt32(odsSysConfig.Tables[0].Rows[0]["SEND_OUTLOOK_MAIL_LATER"].ToString()) == 1 && iDocMail != 1)
                {
                    if (oOutlook.SendMail(strTo, strCC, ref sStyle, sBCC, Subject, Message, 1, strAttPath1, "Save", 0, ref sErr, false) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
                    {
                        iRet = -1;
                        throw new Exception(sErr);
                    }
                    iRet = 1;
                }
            }
        }

        /// <summary>
        /// Unlike the private overload, this ignores iDocMail and CONFIG_MAIL and always passes
        /// "Display" with 1 and a non-HTML body. It shares the font and connect steps. On failure
        /// iRet is set to -1 before the exception, so a caller that catches it still sees the
        /// failure in its ref variable.
        /// </summary>
        public void SendOLMail(string Subject, string Message, ref string sErr, ref int iRet,
            string strTo, string strCC, string[] strAttPath1, string sBCC = "")
        {
            AppLink.WrenchOutlookLink oOutlook = new AppLink.WrenchOutlookLink();
            string sOutlookErr = string.Empty;
            string sStyle = string.Empty;

            GetFontInformation();
            if (sFont.Length > 0 && sFontStyle.Length > 0 && sFontSize.Length > 0)
            {
                sStyle = "font-family:" + sFont + "; font-size:" + sFontSize + "pt";
                if (sFontStyle.Contains("Italic"))
                    sStyle += "; font-style:Italic";
                if (sFontStyle.Contains("Bold"))
                    sStyle += "; font-weight:Bold";
            }

            if (oOutlook.ConnectToOutlook(ref sOutlookErr) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
            {
                if (oOutlook.StartOutlook(ref sOutlookErr) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_6154") + sOutlookErr;
                    iRet = -1;
                    throw new Exception(sErr);
                }
            }

            if (oOutlook.SendMail(strTo, strCC, ref sStyle, sBCC, Subject, Message, 1, strAttPath1, "Display", 1, ref sErr, false) != AppLink.WrenchOutlookLink.ReturnCodes.Success)
            {
                iRet = -1;
                throw new Exception(sErr);
            }
            iRet = 1;
        }



        #endregion

        #region validations
        /// <summary>
        /// Check same User in Doc To Mail and Doc CC Mail or Grp To Mail
        /// </summary>
        /// <param name="oDsTo">ref : Doc To Mail or Send Mail To.</param>
        /// <param name="oDsCC">Doc CC Mail or Group To Mail</param>
        /// <param name="bFromDl">From Distribution list</param>
        /// <param name="sErr">Error Message if any</param>
        /// <returns></returns>
        private int CheckSameUsers(ref DataSet oDsTo, DataSet oDsCC, bool bMerge, bool bFromDl,
            bool bRemove, bool bAllowDuplication, ref string sErr)
        {
            // Sets the class field iRet. The method itself returns 1 on success, 0 when either
            // dataset has no rows (nothing is merged), and -1 with sErr on error.
            iRet = -1;
            string sLoginName = "";
            try
            {
                // The key decides what counts as the same user. LOGIN_NAME alone means one row per
                // login. LOGIN_NAME plus CC lets the same login appear once per list type.
                if (oDsTo.Tables.Count > 0 && oDsTo.Tables[0].Rows.Count > 0)
                {
                    oDsTo.Tables[0].PrimaryKey = null;
                    if (bAllowDuplication)
                    {
                        oDsTo.Tables[0].PrimaryKey = new DataColumn[] { oDsTo.Tables[0].Columns["LOGIN_NAME"], oDsTo.Tables[0].Columns["CC"] };
                    }
                    else
                    {
                        oDsTo.Tables[0].PrimaryKey = new DataColumn[] { oDsTo.Tables[0].Columns["LOGIN_NAME"] };

                    }
                }
                else
                    return 0;

                if (oDsCC.Tables.Count > 0 && oDsCC.Tables[0].Rows.Count > 0)
                {
                    oDsCC.Tables[0].PrimaryKey = null;
                    if (bAllowDuplication)
                    {
                        oDsCC.Tables[0].PrimaryKey = new DataColumn[] { oDsCC.Tables[0].Columns["LOGIN_NAME"], oDsCC.Tables[0].Columns["CC"] };
                    }
                    else
                    {
                        oDsCC.Tables[0].PrimaryKey = new DataColumn[] { oDsCC.Tables[0].Columns["LOGIN_NAME"] };

                    }

                }
                else
                    return 0;

                // Duplicates are only looked for when the key is LOGIN_NAME alone, which is also
                // what makes Find with a single value valid here.
                if (!bAllowDuplication)
                {
                    DataRow dr;
                    foreach (DataRow drTo in oDsTo.Tables[0].Rows)
                    {
                        sLoginName = drTo["LOGIN_NAME"].ToString();
                        dr = oDsCC.Tables[0].Rows.Find(sLoginName);

                        // For distribution-style merges with bRemove, a user already in oDsTo is
                        // dropped from oDsCC. If bFromDl is set but bRemove isn't, the row is
                        // kept, and the merge below adds it as a second row.
                        if (bFromDl && dr != null && bRemove)
                        {
                            oDsCC.Tables[0].Rows.Remove(dr);
                            oDsCC.AcceptChanges();
                        }

                        else if (dr != null && !bFromDl)
                            throw new Exception("Duplicate user exist in the To and CC list");
                    }
                }

                if (bMerge)
                {
                    // LOGIN_NAME is widened to 500 characters so that merged rows, which may hold
                    // mail addresses, fit in the column.
                    oDsTo.Tables[0].Columns["LOGIN_NAME"].MaxLength = 500;
                    if (bFromDl)
                    {
                        // With the keys removed, Merge appends every row of oDsCC. In the other
                        // branch the keys stay, so a row with an existing key updates that row
                        // instead of adding a new one.
                        oDsTo.Tables[0].PrimaryKey = null;
                        oDsCC.Tables[0].PrimaryKey = null;

                        oDsTo.AcceptChanges();
                        oDsTo.Tables[0].Merge(oDsCC.Tables[0]);
                    }
                    else
                        oDsTo.Tables[0].Merge(oDsCC.Tables[0]);
                }
                oDsTo.AcceptChanges();
                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities");
                }
                catch
                {

                }
                return -1;
            }
        }

        /// <summary>
        /// Same as the full overload with bAllowDuplication false, so a login may appear only once
        /// across all lists.
        /// </summary>
        public int ValidateLoginAndMailId(ref DataSet oDsLogins, string vsToList, string vsCCList, string vsDList,
               bool bValidate, bool bRemove, ref string sErr)
        {
            return ValidateLoginAndMailId(ref oDsLogins, vsToList, vsCCList, vsDList, bValidate, bRemove, false, ref sErr);
        }

        /// <summary>
        /// Builds oDsLogins from the To, Distribution and CC lists, in that order, with CC = 0, 2
        /// and 1 marking the list of each row. It returns 1 even when all lists are empty, leaving
        /// an empty dataset, and -1 with sErr when any list fails.
        /// </summary>
        public int ValidateLoginAndMailId(ref DataSet oDsLogins, string vsToList, string vsCCList, string vsDList,
            bool bValidate, bool bRemove, bool bAllowDuplication, ref string sErr)
        {
            int iRet = -1;
            string[] sQry = new string[3];
            string[] sUserDetails;
            string sMail = string.Empty;
            string sStr = string.Empty;
            string sLoginNames = string.Empty;
            string sTemp = string.Empty;
            string sToMail = string.Empty;
            string sCCMail = string.Empty;
            string sDMail = string.Empty;


            bool bValidEmailAndLogin = false;
            bool bSelectedFromDistribution = false;
            DataSet oDs = new DataSet();
            DataRow drDist = null;

            // The caller's dataset is always replaced, so nothing from an earlier call is carried
            // over.
            oDsLogins = new DataSet();


            try
            {

                if (vsToList != string.Empty)
                {
                    // These placeholder prompt texts count as an empty list. The empty string then
                    // makes ValidateLoginAndMailIdInList return 0, and nothing is added.
                    if (vsToList.Trim() == "Type User(s) for Action here." || vsToList.Trim() == "Type User(s) for Information here.")
                        vsToList = string.Empty;

                    // oDs is reused for every list. It is copied or merged only when the call
                    // returns 1, so stale rows from an earlier list are never used.
                    iRet = ValidateLoginAndMailIdInList(vsToList, ref oDs, ref sToMail, 0, "To", bValidate, ref sErr);
                    if (iRet == -1)
                        throw new Exception(sErr);
                    if (iRet == 1)
                    {
                        oDsLogins = oDs.Copy();
                    }
                }

                if (vsDList != string.Empty)
                {
                    iRet = ValidateLoginAndMailIdInList(vsDList, ref oDs, ref sDMail, 2, "Distribution", bValidate, ref sErr);
                    if (iRet == -1)
                        throw new Exception(sErr);
                    if (iRet == 1)
                    {

                        if (oDsLogins == null || oDsLogins.Tables.Count < 1 || oDsLogins.Tables[0].Rows.Count < 1)
                            oDsLogins = oDs.Copy();
                        else
                        {
                            // Distribution users are merged into the To result. Whether users
                            // already in To are removed from the distribution rows depends on
                            // bRemove.
                            if (CheckSameUsers(ref oDsLogins, oDs, true, true, bRemove, bAllowDuplication,
                                ref sErr) < 0)
                                throw new Exception(sErr);
                        }
                    }
                }

                if (vsCCList != string.Empty)
                {
                    if (vsCCList.Trim() == "Type User(s) for Information here.")
                        vsCCList = string.Empty;

                    iRet = ValidateLoginAndMailIdInList(vsCCList, ref oDs, ref sCCMail, 1, "CC", bValidate, ref sErr);
                    if (iRet == -1)
                        throw new Exception(sErr);
                    if (iRet == 1)
                    {
                        if (oDsLogins == null || oDsLogins.Tables.Count < 1 || oDsLogins.Tables[0].Rows.Count < 1)
                            oDsLogins = oDs.Copy();
                        else
                        {
                            // Unlike the distribution step, bRemove is always true here. CC users
                            // already in To or Distribution are dropped from the CC rows before
                            // the merge, unless duplication by list type is allowed.
                            if (CheckSameUsers(ref oDsLogins, oDs, true, true, true, bAllowDuplication, ref sErr) < 0)
                                throw new Exception(sErr);
                        }
                    }
                }

                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities");
                }
                catch
                {

                }
                return -1;
            }
        }

        /// <summary>
        /// Splits one semicolon list into login names and mail addresses and fills oDsUserDetails
        /// with one row per user, CC = iType. Login rows have EXT_MAIL_ID 0, and address rows have
        /// EXT_MAIL_ID 1 with the address in LOGIN_NAME. Returns 1 on success, 0 when there is
        /// nothing to look up, and -1 on a failed query or failed validation.
        /// </summary>
        public int ValidateLoginAndMailIdInList(string vsLoginList, ref DataSet oDsUserDetails,
            ref string vsMail, int iType, string vsFromField, bool bValidate,
            ref string sErr)
        {

            string sLoginNames = string.Empty;
            string[] sArrTo;
            string[] asrarrLoginWithoutEmail = new string[1];
            string sTemp = string.Empty;
            string sToMail = string.Empty;
            string sToOnlyMail = string.Empty;
            string sLoginName = string.Empty;

            //to check valid  user or login present in string array
            ArrayList alValidUsers = new ArrayList();
            ArrayList alValidEmail = new ArrayList();

            int iRet = -1;
            bool bLoginNameQuery = false;
            //validate whether email spcified is valid
            DataSet oDs = new DataSet();

            try
            {
                if (vsLoginList != string.Empty)
                {
                    // RemoveEmptyEntries drops the empty parts from "a;;b;", but an entry made
                    // only of spaces remains and is caught by the empty check below.
                    sArrTo = vsLoginList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    //segregate login with mail id and login names 

                    foreach (string s in sArrTo)
                    {
                        sTemp = oTools.CompileSQL(s.Trim()).ToString();

                        if (sTemp == string.Empty || sTemp == "")
                        {
                            continue;
                        }

                        if (sTemp.Contains("@") && !sTemp.EndsWith(")"))
                        {
                            Regex expr = new Regex(@"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
                            System.Text.RegularExpressions.Match lMatch = expr.Match(s.ToString());

                            // Match searches the whole entry, so it passes when any part of it
                            // looks like an address. The check only rejects entries when bValidate
                            // is set.
                            if ((!lMatch.Success && !lMatch.Value.Equals(s.ToString().Trim())) && bValidate)
                                throw new Exception(vsFromField + " contains invalid mail id");

                            // The comparison is exact on the trimmed text, so addresses that
                            // differ only in letter case are not treated as duplicates.
                            if (alValidEmail.Contains(s.Trim().ToString()) && bValidate)
                            {
                                throw new Exception(vsFromField + " contains duplicate mail id");
                            }

                            // The split entry is replaced by its trimmed text, so the IndexOf
                            // lookup below, which uses trimmed addresses, finds its position.
                            int iIndex = Array.IndexOf(sArrTo, s);
                            if (iIndex > -1)
                                sArrTo[iIndex] = s.Trim();

                            alValidEmail.Capacity += 1;
                            alValidEmail.Add(s.Trim().ToString());
                            // The addresses are appended to vsMail as it came in. The trailing ";"
                            // is removed once the loop ends.
                            vsMail = vsMail + s.Trim().ToString() + ";";
                        }
                        else
                        {
                            if (sTemp.EndsWith(")"))
                            {
                                sLoginName = sTemp.Trim().ToString();
                                if (sLoginName.LastIndexOf("(") > 0)
                                {
                                    sTemp = sLoginName.Substring(0, sLoginName.IndexOf("("));
                                }
                            }
                            // A repeated login is skipped without error when validating. Without
                            // bValidate it is added again.
                            if (alValidUsers.Contains(sTemp.Trim().ToString()) && bValidate)
                            {

                            }
                            else
                            {
                                alValidUsers.Capacity += 1;
                                alValidUsers.Add(sTemp.Trim().ToString());
                                // Names are joined behind a single leading quote, so "abc" and
                                // "def" give "'abc,def".
                                if (sLoginNames.Length == 0)
                                    sLoginNames = sLoginNames + "'" + sTemp.Trim().ToString();
                                else
                                    sLoginNames = sLoginNames + "," + sTemp.Trim().ToString();
                            }
                        }



                    }

                    // The quote appended here is removed again by the Substring, so sLoginNames
                    // keeps the form "'abc,def".
                    if (sLoginNames != string.Empty)
                    {
                        sLoginNames += "'";
                        sLoginNames = sLoginNames.Substring(0, sLoginNames.Length - 1);
                    }

                    if (vsMail != string.Empty)
                        vsMail = vsMail.Substring(0, vsMail.Length - 1);


                    //Get  To loginnames details for specified logins
                    //Login name query
                    if (sLoginNames != string.Empty)
                    {
                        // With "'abc,def" the call text becomes
                        // fnGetCustomTableUserName('abc,def',','), so the whole list is one quoted
                        // string split on commas. The leading "'" comes from the list, and the
                        // closing "'" from the format text.
                        asrarrLoginWithoutEmail[0] = string.Format("@*, SELECT LOGIN_NAME,USER_NAME FROM USER_MSTR UM INNER JOIN fnGetCustomTableUserName({0}',',') f ON UM.LOGIN_NAME =f.item ORDER BY slno", sLoginNames);

                        iRet = oTools.GetData(oTools.Native, asrarrLoginWithoutEmail, ref oDs, ref sErr);
                        if (iRet != 1)
                            return -1;
                        bLoginNameQuery = true;
                    }
                    else if (vsMail != string.Empty)
                    {
                        DataTable tblTemp = new DataTable();
                        tblTemp.Columns.Add("LOGIN_NAME", typeof(string));
                        tblTemp.Columns.Add("USER_NAME", typeof(string));
                        oDs.Tables.Add(tblTemp);
                        oDs.AcceptChanges();
                    }

                    else
                        return 0;


                    if (oDs != null && oDs.Tables.Count > 0)
                    {
                        // These columns are added to the query result or the empty table.
                        // NO_OF_COPIES is left empty for every row here.
                        oDs.Tables[0].Columns.Add("CC", typeof(int));
                        oDs.Tables[0].Columns.Add("NO_OF_COPIES", typeof(int));
                        oDs.Tables[0].Columns.Add("EXT_MAIL_ID", typeof(int));
                        oDs.Tables[0].Columns.Add("USER_SL_NO", typeof(int));
                        oDs.AcceptChanges();


                        if (sLoginNames != string.Empty)
                        {
                            // With bValidate, every distinct login must return exactly one user
                            // row, so an unknown login makes the counts differ and raises the
                            // error below. Without bValidate, the rows found are used as they are.
                            if (alValidUsers.Count == oDs.Tables[0].Rows.Count || !bValidate)
                            {
                                foreach (DataRow dr in oDs.Tables[0].Rows)
                                {
                                    dr["CC"] = iType;
                                    dr["EXT_MAIL_ID"] = 0;
                                    dr["USER_SL_NO"] = alValidUsers.IndexOf(dr["LOGIN_NAME"]); // Used to retain the users order in the mail config
                                }
                                oDs.AcceptChanges();
                            }
                            else if (bValidate)
                            {
                                throw new Exception(vsFromField + " contains invalid or Duplicate Login Names.\r\n Please specify valid Login names separated with semicolon.");
                            }

                        }

                        // Address rows are only added to the table when validating. Without
                        // bValidate they appear only in vsMail.
                        if (alValidEmail.Count > 0 && bValidate)
                        {
                            oDs.Tables[0].Columns["LOGIN_NAME"].MaxLength = 500;
                            foreach (string s in alValidEmail)
                            {

                                int iIndex = Array.IndexOf(sArrTo, s);

                                DataRow dr = oDs.Tables[0].NewRow();
                                dr["LOGIN_NAME"] = s.ToString();
                                dr["CC"] = iType;
                                dr["EXT_MAIL_ID"] = 1;
                                if (iIndex > -1)
                                    oDs.Tables[0].Rows.InsertAt(dr, iIndex);
                                else
                                    oDs.Tables[0].Rows.Add(dr);
                                oDs.AcceptChanges();
                            }
                        }
                        // The caller gets a copy, so the local oDs and the returned dataset do not
                        // share rows.
                        oDsUserDetails = oDs.Copy();
                    }
                    else if (bValidate)//for checking valid users and login
                    {
                        // Reached only when no table could be read. With bValidate that means 0,
                        // and otherwise 1 is returned with oDsUserDetails unchanged.
                        return 0;
                    }
                }
                else
                    //if No Values in login names
                    return 0;

                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "MailTools", "Utilities");
                }
                catch
                {

                }
                return -1;
            }
        }

        #endregion
    }
}

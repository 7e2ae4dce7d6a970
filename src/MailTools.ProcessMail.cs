/*
 * Turns one workflow object notification into rows of a DataSet supplied by the caller. Each mail
 * variant gets a row in INPUT_MAIN, each address gets a row in the internal or external recipients
 * table, and each attachment gets rows in INPUT_MAIL_ATTACHMENT. The subject and message come from
 * the caller, from placeholder expansion, or, when either is empty, from a default subject and a
 * detail block read from the database. Each call uses three PROCESS_ID values derived from
 * iProcessID (normal, CC, BCC), and recipient and attachment rows are keyed to them. The method
 * returns true once the rows are built and accepted, and false with messages in sError otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using Shared;

namespace Utilities
{
    public partial class MailTools    //04/03/2015
    {
        #region "Functions"


        /// <summary>
        /// Mail definition
        /// </summary>
        public bool SendMail_Nucleus(int iRoutingId, NucleusEnumerators.Nucleus_Objects eObjectType, int iObjectId, Enumerators.Mail.ExternalMailList eMailList, DataSet oDsMailDetails, string sFrom, string sSubject, string sContent, DataSet oDsAttachments, int iPriority, ref List<string> sError, ref DataSet oDsInputSchema, int iProcessID)
        {

            // Receives each query batch. After the detail batch, its tables follow the order in
            // which the queries were added to sSQL.
            DataSet oDs = null;

            // Copy of this call's normal-mail attachment rows. It is created only when CC or BCC
            // recipients exist, and the CC and BCC steps share it.
            DataSet oDsINSAttachment = null;
            DataRow oDr = null;

            // Each string is one query, and GetData returns one table per string in the order
            // added. That order is why the WF_RUN query goes in first and is read back as
            // Tables[0].
            List<string> sSQL = null;

            string sErrMsg = string.Empty;
            // Detail block appended to the message. It stays empty when the detail branch is
            // skipped, so the message then only gains a trailing newline.
            string sSubjectDeail = string.Empty;
            string sTypeText = string.Empty, sDocDetails = string.Empty, sDescDetails = string.Empty;
            string sProjectIdText = string.Empty, sProjectDescText = string.Empty, sStageText = string.Empty;
            string sStageName = string.Empty;

            // iWfTeamID and iStageId keep -1 when no row comes back. iBattached starts at 0, so
            // without a CC column every recipient is treated as a normal mail.
            int iWfTeamID = -1, iStageId = -1, iMailObjectType = -1, iBattached = 0, iExtId = 0;
            // Stays false until every schema row is built, so each early return and the catch
            // report false.
            bool IsOutputSent = false;

            try
            {
                // sFrom must hold a non-blank character. A null sFrom makes Trim throw, and the
                // catch turns that into a message as well.
                if (sFrom.Trim().Length == 0) throw (new Exception("Invalid parameters supplied."));

                // These three lists are refused with a message naming the list, and the method
                // returns false before touching the input schema.
                switch (eMailList)
                {
                    case Enumerators.Mail.ExternalMailList.SendMailToFeedback:
                    case Enumerators.Mail.ExternalMailList.SendMailToSendFromStage:
                    case Enumerators.Mail.ExternalMailList.SendMailToRoutingUser:
                        sError.Add(eMailList == Enumerators.Mail.ExternalMailList.SendMailToInput ? "Workflow escalation is not managed by this method." : eMailList.ToString() + " is handled in workflow routing");
                        return false;
                }

                sSQL = new List<string>();


                // Queued first so its result lands in Tables[0]. It only reaches the database if
                // the detail branch below runs, because GetData is called only there.
                sSQL.Add("*,SELECT WF_TEAM_ID FROM WF_RUN WHERE OBJECT_ID = " + iObjectId + " AND OBJECT_TYPE =  N'" + Nucleus_GateWay.CNucleusTools.GetObjectTypeCode(eObjectType, NucleusEnumerators.Nucleus_Modules.Workflow) + "'");

                // Numeric value of the object enum. It is passed to the interpreter and stored as
                // OBJECT_TYPE on every main row.
                iMailObjectType = (int)eObjectType;

                // Escalated mail blanks both texts, so any object other than STF builds the detail
                // block below. The default subject set there is then replaced by "Workflow Alert"
                // further down.
                if (eMailList == Enumerators.Mail.ExternalMailList.EscalatedMail || eMailList == Enumerators.Mail.ExternalMailList.EscalatedMail_NonCritical)  //25/06/2015:Workflow Escalation
                {
                    sSubject = "";
                    sContent = "";
                }
                else if (sSubject.Contains("<<") || sSubject.Contains(">>") || sContent.Contains("<<") || sContent.Contains(">>"))
                {
                    // Text containing << or >> is passed as a two-element array, subject at index
                    // 0 and content at index 1, which the interpreter may rewrite in place.
                    Nucleus_GateWay.cUtilities oUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
                    string[] sMessageString = new string[2];
                    NucleusEnumerators.ReturnCode_Nucleus oRetCode = NucleusEnumerators.ReturnCode_Nucleus.UnknownError;
                    string sErrorText = string.Empty;

                    sMessageString[0] = sSubject.Trim();
                    sMessageString[1] = sContent.Trim();
                    oRetCode = oUtilities.MailMessageInterpreter(ref sMessageString, iMailObjectType, iObjectId, ref sErrorText);
                    // Any result other than Success or NoRecord_ConditionNotSatisfied discards
                    // both texts, which sends objects other than STF into the default detail
                    // branch. The two accepted codes take the rewritten strings back.
                    if (oRetCode != NucleusEnumerators.ReturnCode_Nucleus.Success && oRetCode != NucleusEnumerators.ReturnCode_Nucleus.NoRecord_ConditionNotSatisfied)
                    {
                        sSubject = "";
                        sContent = "";
                    }
                    else
                    {
                        sSubject = sMessageString[0]; sContent = sMessageString[1];
                    }
                }

                // STF objects never get defaults or details. For other types, one empty text is
                // enough to run the branch, but only an empty subject is replaced; an empty
                // content ends up holding just the detail block.
                if (eObjectType != NucleusEnumerators.Nucleus_Objects.STF && (sContent.Length == 0 || sSubject.Length == 0))
                {
                    // Each case sets the label prefixes and queues the detail query second. The
                    // query aliases its columns to OBJECT_NUMBER, OBJECT_DESC, ORDERNUMBER and
                    // ORDERNAME, so the formatting below reads the same columns for every type. An
                    // unlisted type throws, and the catch reports it.
                    switch (eObjectType)
                    {
                        case NucleusEnumerators.Nucleus_Objects.IDoc:
                            sTypeText = "TYPE                  : Document ";
                            sDocDetails = "DOCUMENT NUMBER       : ";
                            sDescDetails = "DOCUMENT DESCRIPTION  : ";
                            sProjectIdText = "PROJECT ID            : ";
                            sProjectDescText = "PROJECT DESCRIPTION   : ";
                            sStageText = "COMPLETED STAGE       : ";
                            sSQL.Add("*,SELECT DI.DOC_NO AS OBJECT_NUMBER, DI.DOC_DESCRIPTION AS OBJECT_DESC, OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION AS ORDERNAME " +
                                        "FROM DOC_INFO DI LEFT JOIN ORDER_MASTER OM ON DI.ORDER_ID = OM.ORDER_ID " +
                                        "WHERE DI.IDOC_ID = " + iObjectId);
                            if (sSubject.Length == 0) sSubject = "A Document is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.DCN:
                            sTypeText = "TYPE                  : DCN ";
                            sDocDetails = "DCN NUMBER            : ";
                            sDescDetails = "DCN DESCRIPTION       : ";
                            sProjectIdText = "PROJECT ID            : ";
                            sProjectDescText = "PROJECT DESCRIPTION   : ";
                            sStageText = "COMPLETED STAGE       : ";
                            sSQL.Add("*,SELECT DISTINCT DM.DCN_REF_NO AS OBJECT_NUMBER, '' AS OBJECT_DESC, OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION AS ORDERNAME " +
                                         " FROM DCN_MST DM INNER JOIN " +
                                         " DOC_INFO DI ON DM.IDOC_ID = DI.IDOC_ID LEFT JOIN " +
                                         " ORDER_MASTER OM ON DI.ORDER_ID = OM.ORDER_ID " +
                                         " WHERE DCN_ID = " + iObjectId);
                            if (sSubject.Length == 0) sSubject = "A CN is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.DCR:
                            sTypeText = "TYPE                  : DCR ";
                            sDocDetails = "DCR NUMBER            : ";
                            sDescDetails = "DCR DESCRIPTION       : ";
                            sProjectIdText = "PROJECT ID            : ";
                            sProjectDescText = "PROJECT DESCRIPTION   : ";
                            sStageText = "COMPLETED STAGE       : ";

                            sSQL.Add("*,SELECT DISTINCT DM.DCR_REF_NO AS OBJECT_NUMBER, '' AS OBJECT_DESC, OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION AS ORDERNAME " +
                                         " FROM DCR_MST DM INNER JOIN " +
                                         " DOC_INFO DI ON DM.IDOC_ID = DI.IDOC_ID INNER JOIN " +
                                         " ORDER_MASTER OM ON DI.ORDER_ID = OM.ORDER_ID " +
                                         " WHERE DCR_ID = " + iObjectId);
                            if (sSubject.Length == 0) sSubject = "A CR is now in your workspace. It needs your attention.";
                            break;
                        // sDescDetails is empty here because the description line is skipped for
                        // TASK below, even though TASK_NAME still comes back as OBJECT_DESC.
                        case NucleusEnumerators.Nucleus_Objects.TASK:
                            sTypeText = "TYPE                  : TASK ";
                            sDocDetails = "TASK GENEALOGY        : ";
                            sDescDetails = "";
                            sProjectIdText = "PROJECT ID            : ";
                            sProjectDescText = "PROJECT DESCRIPTION   : ";
                            sStageText = "COMPLETED STAGE       : ";
                            sSQL.Add("*,SELECT OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION  AS ORDERNAME" +
                                            ", WD.TASK_NAME AS OBJECT_DESC, GENEALOGY_STRING AS OBJECT_NUMBER " +
                                         " FROM ALRARO_DETAILS WD INNER JOIN " +
                                         " ALRARO_HEADER WH ON WD.ALRARO_ID = WH.ALRARO_ID INNER JOIN " +
                                         " ORDER_MASTER OM ON WH.ORDER_ID = OM.ORDER_ID INNER JOIN " +
                                         " GENEALOGY GN ON WD.GENO_KEY = GN.GENO_KEY " +
                                         " WHERE WD.TASK_ID = " + iObjectId);
                            if (sSubject.Length == 0) sSubject = "A Task is now in your workspace. It needs your attention.";
                            break;
                        // BOM and PART leave the project labels empty and select NULL order
                        // columns. Their two project lines therefore come out as bare line breaks.
                        case NucleusEnumerators.Nucleus_Objects.BOM:
                            sTypeText = "TYPE                  : BOM ";
                            sDocDetails = "PART NUMBER        : ";
                            sDescDetails = "PART DESCRIPTION      : ";
                            sStageText = "COMPLETED STAGE       : ";
                            sSQL.Add("*,SELECT NULL AS ORDERNUMBER,NULL AS ORDERNAME, PM.PART_NO AS OBJECT_NUMBER,PM.PART_DESC AS OBJECT_DESC" +
                                    " FROM BOM_HDR BH INNER JOIN PART_MASTER PM ON BH.PARENT_PART_ID = PM.PART_ID " +
                                    " WHERE BOM_ID= " + iObjectId);
                            if (sSubject.Length == 0) sSubject = "A BOM is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.PART:
                            sTypeText = "TYPE                  : PART ";
                            sDocDetails = "PART NUMBER        : ";
                            sDescDetails = "PART DESCRIPTION      : ";
                            sStageText = "COMPLETED STAGE       : ";
                            sSQL.Add("*,SELECT NULL AS ORDERNUMBER,NULL AS ORDERNAME, PART_NO AS OBJECT_NUMBER,PART_DESC AS OBJECT_DESC" +
                                    " FROM PART_MASTER WHERE PART_ID= " + iObjectId);
                            if (sSubject.Length == 0) sSubject = "A Part is now in your workspace. It needs your attention.";
                            break;
                        default: throw (new Exception("Object undefined!"));
                    }
                    // Third query, so its result is Tables[2]; it holds the stage this routing
                    // step sent the object to.
                    sSQL.Add("*,SELECT SENT_TO_STAGE_ID FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID = " + iRoutingId);

                    // Fails the call when GetData does not return Success, returns fewer than
                    // three tables, or finds no detail row for the object.
                    iRet = oTools.GetData(oTools.Native, sSQL.ToArray(), ref oDs, ref sErrMsg);
                    if (iRet != (int)NucleusEnumerators.ReturnCode_Nucleus.Success || oDs == null || oDs.Tables.Count < 3 || (oDs.Tables[1].Rows.Count == 0))
                    {
                        sError.Add("Failed to get object details.");
                        return IsOutputSent;
                    }

                    // TryParse writes 0 when the value does not parse, for example DBNull giving
                    // an empty string. So iWfTeamID is -1 with no row and 0 with an unreadable
                    // one.
                    if (oDs.Tables[0].Rows.Count > 0) int.TryParse(oDs.Tables[0].Rows[0]["WF_TEAM_ID"].ToString(), out iWfTeamID);
                    if (oDs.Tables[2].Rows.Count > 0) int.TryParse(oDs.Tables[2].Rows[0]["SENT_TO_STAGE_ID"].ToString(), out iStageId);

                    if (oDs.Tables[1].Rows.Count > 0)
                    {
                        // The mixed-case names still find the upper-case aliases, because
                        // DataTable column lookup falls back to case-insensitive matching. DBNull
                        // values become empty text.
                        sSubjectDeail = sTypeText + (System.Environment.NewLine) + 
                                         sDocDetails +  (oDs.Tables[1].Rows[0]["Object_Number"] == DBNull.Value ? string.Empty : oDs.Tables[1].Rows[0]["Object_Number"])  + (System.Environment.NewLine); 
                        
                        if (eObjectType != NucleusEnumerators.Nucleus_Objects.TASK)
                            sSubjectDeail += sDescDetails+ (oDs.Tables[1].Rows[0]["Object_Desc"] == DBNull.Value ? string.Empty : oDs.Tables[1].Rows[0]["Object_Desc"]) + (System.Environment.NewLine);


                        sSubjectDeail += sProjectIdText + (oDs.Tables[1].Rows[0]["OrderNumber"] == DBNull.Value ? string.Empty : oDs.Tables[1].Rows[0]["OrderNumber"]) + (System.Environment.NewLine);
                        sSubjectDeail += sProjectDescText + (oDs.Tables[1].Rows[0]["OrderName"] == DBNull.Value ? string.Empty : oDs.Tables[1].Rows[0]["OrderName"]) + (System.Environment.NewLine);

                        // Only a team id above 1 triggers the stage-name lookup. The values -1 (no
                        // WF_RUN row), 0 (unparsable) and 1 all produce "Manual Workflow".
                        if (iWfTeamID > 1)
                        {
                            sSQL = new List<string>();
                            sSQL.Add("*,SELECT STAGE_NAME FROM WF_TEAM_STAGE_DET " +
                                    " WHERE  WF_TEAM_ID = " + iWfTeamID + " AND STAGE_ID = " + iStageId);
                            // Reuses oDs, replacing the earlier tables, which are no longer read.
                            // On failure or with no row, sStageName stays empty and the stage line
                            // is left out.
                            iRet = oTools.GetData(oTools.Native, sSQL.ToArray(), ref oDs, ref sErrMsg);
                            if (iRet == (int)NucleusEnumerators.ReturnCode_Nucleus.Success && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0) sStageName = oDs.Tables[0].Rows[0]["STAGE_NAME"].ToString();
                        }
                        else
                            sStageName = "Manual Workflow";

                        if (sStageName.Trim().Length > 0)
                            sSubjectDeail = sSubjectDeail + sStageText + sStageName + (System.Environment.NewLine);

                    }
                }//End
                // Escalation overwrites any subject with a fixed one and starts the content with a
                // line naming the object type.
                if (eMailList == Enumerators.Mail.ExternalMailList.EscalatedMail || eMailList == Enumerators.Mail.ExternalMailList.EscalatedMail_NonCritical)  //25/06/2015:Workflow Escalation
                {
                    sSubject = "Workflow Alert";
                    sContent = "This is an automated mail set for " + eObjectType.ToString() + "\n";
                }
                    // Runs for every call. When no detail block was built, this only adds a
                    // newline to the content.
                    sContent = sContent + "\n" + sSubjectDeail;

                // Add 'CC' column and add rows for each CC email found
                if (oDsMailDetails.Tables.Count > 1 && oDsMailDetails.Tables.Contains("CC") && oDsMailDetails.Tables["CC"].Rows.Count > 0)
                    if (!oDsMailDetails.Tables[0].Columns.Contains("CC"))
                    {
                        // Runs only when a CC table has rows and table 0 has no CC column, so a
                        // second call with the same DataSet does not copy the CC rows again.
                        // Existing recipients get DBNull in the new column, which later parses to
                        // 0, the normal mode.
                        oDsMailDetails.Tables[0].Columns.Add("CC", typeof(int));
                        // Marks the existing recipient rows as unchanged before the CC rows are
                        // appended, so only the appended rows are in the Added state.
                        oDsMailDetails.AcceptChanges();
                        foreach (DataRow dr in oDsMailDetails.Tables["CC"].Rows)
                        {
                            DataRow newRow = oDsMailDetails.Tables[0].NewRow();

                            newRow["LOGIN_NAME"] = dr["LOGIN_NAME"];
                            newRow["CC"] = 1;

                            oDsMailDetails.Tables[0].Rows.Add(newRow); 
                        }
                    }

                // With no recipient rows, nothing is added to the schema, yet the call still ends
                // by returning true.
                if (oDsMailDetails != null && oDsMailDetails.Tables.Count > 0 && oDsMailDetails.Tables[0].Rows.Count > 0)
                {

                    // The normal mail id is iProcessID*3+1. For iProcessID 4, the ids are 13
                    // (normal), 14 (CC) and 15 (BCC); iProcessID 5 gives 16 to 18, so different
                    // ids never share a block.
                    oDr = oDsInputSchema.Tables["INPUT_MAIN"].NewRow();    //2. Add rows to input
                    oDr["PROCESS_ID"] = iProcessID*3 + 0 + 1;
                    oDr["SUBJECT"] = sSubject;
                    oDr["MESSAGE"] = sContent;
                    oDr["OBJECT_ID"] = iObjectId;
                    oDr["OBJECT_TYPE"] = iMailObjectType;
                    oDr["PRIORITY"] = iPriority;
                    oDr["OPERATION_ID"] = (int)eMailList;
                    oDsInputSchema.Tables["INPUT_MAIN"].Rows.Add(oDr);
                    // If 'CC' column found in the recipient tables means CC external emails found
                    if (oDsMailDetails.Tables[0].Columns.Contains("CC") && oDsMailDetails.Tables[0].Select("CC=1").Length > 0)
                    {

                        // The CC mail repeats the message under a fixed subject, and only exists
                        // when a recipient has CC=1.
                        oDr = oDsInputSchema.Tables["INPUT_MAIN"].NewRow();    //2. Add rows to input
                        oDr["PROCESS_ID"] = iProcessID * 3 + 1 + 1;
                        oDr["SUBJECT"] = "Send for your information";
                        oDr["MESSAGE"] = sContent;
                        oDr["OBJECT_ID"] = iObjectId;
                        oDr["OBJECT_TYPE"] = iMailObjectType;
                        oDr["PRIORITY"] = iPriority;
                        oDr["OPERATION_ID"] = (int)eMailList;
                        oDsInputSchema.Tables["INPUT_MAIN"].Rows.Add(oDr);
                    }
                    // If 'CC' column found in the recipient tables means BCC external emails found
                    if (oDsMailDetails.Tables[0].Columns.Contains("CC") && oDsMailDetails.Tables[0].Select("CC=2").Length > 0)
                    {

                        // The BCC mail keeps the original subject. This method itself only ever
                        // writes CC=1, so CC=2 rows can only come from the caller's recipient
                        // table.
                        oDr = oDsInputSchema.Tables["INPUT_MAIN"].NewRow();    //2. Add rows to input
                        oDr["PROCESS_ID"] = iProcessID * 3 + 2 + 1;
                        oDr["SUBJECT"] = sSubject;
                        oDr["MESSAGE"] = sContent;
                        oDr["OBJECT_ID"] = iObjectId;
                        oDr["OBJECT_TYPE"] = iMailObjectType;
                        oDr["PRIORITY"] = iPriority;
                        oDr["OPERATION_ID"] = (int)eMailList;
                        oDsInputSchema.Tables["INPUT_MAIN"].Rows.Add(oDr);
                    }
                    // Each recipient row goes to exactly one table, external or internal. That
                    // choice depends only on EXT_MAIL_ID.
                    for (int i = 0; i < oDsMailDetails.Tables[0].Rows.Count; i++)
                    {
                        // Only an EXT_MAIL_ID that parses to exactly 1 makes the recipient
                        // external; an empty one, as on the CC rows added above, is internal.
                        if (oDsMailDetails.Tables[0].Columns.Contains("EXT_MAIL_ID") && int.TryParse(oDsMailDetails.Tables[0].Rows[i]["EXT_MAIL_ID"].ToString(), out iExtId) && iExtId == 1)
                        {

                            // The address stored as EXTERNAL_MAIL_ID is taken from the LOGIN_NAME
                            // column of the recipient row.
                            oDr = oDsInputSchema.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();    //3. Add rows to mail recipients external
                            
                            // different message ids for different CC types - normal e-mail, CC and BCC
                            if (oDsMailDetails.Tables[0].Columns.Contains("CC"))
                                int.TryParse(oDsMailDetails.Tables[0].Rows[i]["CC"].ToString(), out iBattached);

                            // With a CC column, TryParse resets iBattached for every row, so no
                            // value carries over. MAIL_MODE takes the same number as the
                            // PROCESS_ID offset, so a recipient's mode and mail id agree.
                            if (iBattached == 0)
                                oDr["PROCESS_ID"] = iProcessID * 3 + 0 + 1;
                            else if (iBattached == 1)
                                oDr["PROCESS_ID"] = iProcessID * 3 + 1 + 1;
                            else if (iBattached == 2)
                                oDr["PROCESS_ID"] = iProcessID * 3 + 2 + 1;

                            oDr["EXTERNAL_MAIL_ID"] = oDsMailDetails.Tables[0].Rows[i]["LOGIN_NAME"].ToString();

                            // 27-07-2021 : Modified the mail types
                            if (iBattached == 0) oDr["MAIL_MODE"] = 0; else if (iBattached == 1) oDr["MAIL_MODE"] = 1; else if (iBattached == 2) oDr["MAIL_MODE"] = 2;

                            oDsInputSchema.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(oDr);
                        }
                        else
                        {

                            // Internal recipients are numbered the same way as external ones, and
                            // keep the login name instead of an address.
                            oDr = oDsInputSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();     //4. Add rows to mail recipients internal
                            
                            // different message ids for different CC types - normal e-mail, CC and BCC
                            if (oDsMailDetails.Tables[0].Columns.Contains("CC"))
                                int.TryParse(oDsMailDetails.Tables[0].Rows[i]["CC"].ToString(), out iBattached);

                            if (iBattached == 0)
                                oDr["PROCESS_ID"] = iProcessID * 3 + 0 + 1;
                            else if (iBattached == 1)
                                oDr["PROCESS_ID"] = iProcessID * 3 + 1 + 1;
                            else if (iBattached == 2)
                                oDr["PROCESS_ID"] = iProcessID * 3 + 2 + 1;

                            oDr["LOGIN_NAME"] = oDsMailDetails.Tables[0].Rows[i]["LOGIN_NAME"].ToString();

                            // 27-07-2021 : Modified the mail types
                            if (iBattached == 0) oDr["MAIL_MODE"] = 0; else if (iBattached == 1) oDr["MAIL_MODE"] = 1; else if (iBattached == 2) oDr["MAIL_MODE"] = 2;

                            oDsInputSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(oDr);
                        }
                    } //End For

                    // Attachments are first tied only to the normal mail. Copies for CC and BCC
                    // are added further down.
                    if (oDsAttachments != null && oDsAttachments.Tables.Count > 0 && oDsAttachments.Tables[0].Rows.Count > 0)
                    {

                        for (int i = 0; i < oDsAttachments.Tables[0].Rows.Count; i++)
                        {
                            oDr = oDsInputSchema.Tables["INPUT_MAIL_ATTACHMENT"].NewRow();
                            oDr["PROCESS_ID"] = iProcessID*3 + 0 + 1;
                            // int.Parse throws on an empty or non-numeric IDOC_ID, such as DBNull,
                            // which gives an empty string. The catch then reports it, and the rows
                            // already added stay in the schema.
                            oDr["IDOC_ID"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["IDOC_ID"].ToString() ?? "0");
                            // REVISION_NO takes precedence over REV_NO. If neither column holds a
                            // value, REV_NO is not set here.
                            if (oDsAttachments.Tables[0].Columns.Contains("REVISION_NO") && oDsAttachments.Tables[0].Rows[i]["REVISION_NO"] != DBNull.Value) oDr["REV_NO"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["REVISION_NO"].ToString());
                            else if (oDsAttachments.Tables[0].Columns.Contains("REV_NO") && oDsAttachments.Tables[0].Rows[i]["REV_NO"] != DBNull.Value) oDr["REV_NO"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["REV_NO"].ToString());
                            // WRENCH_DOC supplies DOC_ASSODOC when present and not null; otherwise
                            // it is set to 0.
                            if (oDsAttachments.Tables[0].Columns.Contains("WRENCH_DOC") && oDsAttachments.Tables[0].Rows[i]["WRENCH_DOC"] != DBNull.Value)
                                oDr["DOC_ASSODOC"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["WRENCH_DOC"].ToString());
                            else
                                oDr["DOC_ASSODOC"] = 0;

                            oDsInputSchema.Tables["INPUT_MAIL_ATTACHMENT"].Rows.Add(oDr);
                        }

                        #region Process attachment for CC and BCC recipients also
                        // The loop above added at least one row with the normal id, so the Select
                        // below matches at least one row. That keeps CopyToDataTable, which throws
                        // on an empty sequence, supplied with rows.
                        if (oDsMailDetails.Tables[0].Columns.Contains("CC") && oDsMailDetails.Tables[0].Select("CC=1").Length > 0)
                        {
                            oDsINSAttachment = new DataSet();
                            // The copy holds this call's normal mail attachment rows, not those
                            // of earlier calls on the same schema. They are renumbered to the CC
                            // mail's PROCESS_ID, so the CC mail carries the same attachments.
                            oDsINSAttachment.Merge(oDsInputSchema.Tables["INPUT_MAIL_ATTACHMENT"].Select("PROCESS_ID = " + (iProcessID * 3 + 0 + 1)).CopyToDataTable());
                            for (int i = 0; i < oDsINSAttachment.Tables[0].Rows.Count; i++)
                            {
                                oDsINSAttachment.Tables[0].Rows[i]["PROCESS_ID"] = iProcessID * 3 + 1 + 1;
                            }

                            // Accepts the renumbered PROCESS_ID values in the copy before it is
                            // merged into the schema table.
                            oDsINSAttachment.AcceptChanges();
                            oDsInputSchema.Tables["INPUT_MAIL_ATTACHMENT"].Merge(oDsINSAttachment.Tables[0]);
                        }

                        if (oDsMailDetails.Tables[0].Columns.Contains("CC") && oDsMailDetails.Tables[0].Select("CC=2").Length > 0)
                        {
                            // If the CC step already built the copy, it is reused. Its rows are
                            // renumbered again from the CC id to the BCC id. Otherwise a fresh
                            // copy of this call's normal mail attachment rows is taken.
                            if (oDsINSAttachment == null || oDsINSAttachment.Tables.Count == 0)
                            {
                                oDsINSAttachment = new DataSet();
                                oDsINSAttachment.Merge(oDsInputSchema.Tables["INPUT_MAIL_ATTACHMENT"].Select("PROCESS_ID = " + (iProcessID * 3 + 0 + 1)).CopyToDataTable());
                            }
                            for (int i = 0; i < oDsINSAttachment.Tables[0].Rows.Count; i++)
                            {
                                oDsINSAttachment.Tables[0].Rows[i]["PROCESS_ID"] = iProcessID * 3 + 2 + 1;
                            }
                            // Same step as for CC. When both CC and BCC exist, the copy that holds
                            // the CC id is renumbered to the BCC id and merged a second time.
                            oDsINSAttachment.AcceptChanges();
                            oDsInputSchema.Tables["INPUT_MAIL_ATTACHMENT"].Merge(oDsINSAttachment.Tables[0]);
                        }
                        #endregion
                    }
                }
                // Marks every row in the input schema as unchanged, including rows left by earlier
                // calls. Only reaching this line makes the call report success.
                oDsInputSchema.AcceptChanges();    //1. Accept changes
                IsOutputSent = true;
            }
            catch (Exception oException)
            {
                // Any exception, including the object-type and parse errors above, becomes one
                // message. Rows added before the failure stay in oDsInputSchema in the Added
                // state.
                sError.Add(oException.Message);
            }

            // False unless every step above finished; sError holds the reason when the call
            // returns false.
            return IsOutputSent;
        }

        #endregion
  
    }
}

/*
 * Queues an outgoing notification mail for a workflow object and can then trigger its asynchronous
 * dispatch. SendMail_Nucleus fills the QueueExt schema dataset it gets from cMail: one INPUT_MAIN
 * row with subject and message, attachment rows, and internal or external recipient rows taken
 * from the caller's mail-details dataset. When the caller's subject or content is missing, was
 * blanked by a failed placeholder interpretation, or the list is an approval or rejection notice,
 * it queries the object, its project and its workflow stage to build a plain-text body. After
 * MailOperations queues the mail, a second schema is filled from the mail or batch ids read back
 * from INPUT_MAIN and handed to MailOperationsAsync. Failures are mostly reported by adding
 * messages to sError and returning false.
 */
using Shared;
using System;
using System.Collections.Generic;
using System.Data;

namespace Utilities
{
    public partial class MailTools
    {

        /// <summary>
        /// Returns true when the mail was queued or MailOperations reported NO_DATA_FOUND, and
        /// false otherwise. Failures are reported by appending to sError rather than throwing,
        /// except a failed GetSchema, which returns false without a message. oDsMailDetails carries
        /// recipients in table 0 or table 2, and may carry a CC table; it is modified in place when
        /// CC rows are merged into table 0. bImmediateExtMail only controls the dispatch step that
        /// follows queuing.
        /// </summary>
        public bool SendMail_Nucleus(int iRoutingId, NucleusEnumerators.Nucleus_Objects eObjectType, int iObjectId, Enumerators.Mail.ExternalMailList eMailList, DataSet oDsMailDetails, string sFrom, string sSubject, string sContent, DataSet oDsAttachments, int iPriority, ref List<string> sError, bool bImmediateExtMail = true)
        {
            // Stays NUCLEUS_SQL_NOTEXECUTED until MailOperations replaces it near the end.
            NucleusEnumerators.ReturnCode_Nucleus eRetCode = NucleusEnumerators.ReturnCode_Nucleus.NUCLEUS_SQL_NOTEXECUTED;
            string[] sSQLs = null;
            string sRetString = string.Empty;
            DataSet oDsDetails = null;
            DataSet oDsSchema = null;
            DataSet oDsSchema1 = null;
            DataSet oDsSchema2 = null;
            DataRow oDr = null;
            List<string> oListSQLs = null;
            string sDocType = string.Empty;
            string sDocNo = string.Empty;
            string sDocDesc = string.Empty;
            string sProjNo = string.Empty;
            string sProjDesc = string.Empty;
            string sStage = string.Empty;
            string sStageName = string.Empty;
            string sBody = string.Empty;
            int iExtId = 0;
            int iMode = 0;
            // The team defaults to -1, so when WF_RUN has no row the body falls back to the Manual
            // Workflow stage label.
            int iWorkTeamId = (-1);
            int iStageId = (-1);
            int iObject = (-1);
            // Set true only after queuing and dispatch finish. Every early return except the
            // NO_DATA_FOUND one, and the catch block, therefore yield false.
            bool bRet = false;

            // A blank sFrom throws and is reported through the catch like any other exception in
            // this block.
            try
            {
                // Parameters checking
                if (sFrom.Trim().Length == 0)
                    throw new Exception("Invalid parameters supplied.");

                // eMailList is undefined
                if (eMailList == Enumerators.Mail.ExternalMailList.Operation_Undefined ||
                    eMailList == Enumerators.Mail.ExternalMailList.BATCHED_SINGLE || eMailList == Enumerators.Mail.ExternalMailList.BATCHED_GROUPED)
                {
                    // Undefined and batched lists are rejected here with a message that names the
                    // list.
                    sError.Add((eMailList == Enumerators.Mail.ExternalMailList.WORKFLOW_ESCALATION) ? "Workflow escalation is not managed by this method." : eMailList.ToString() + " is handled in workflow routing");
                    return false;
                }

                // The WF_RUN team query is common to all object types and is added first, so its
                // result is read as table 0.
                oListSQLs = new List<string>();
                //Common Fields Query
                oListSQLs.Add("*,SELECT WF_TEAM_ID FROM WF_RUN WHERE OBJECT_ID = " + iObjectId + " AND OBJECT_TYPE =  N'" + Nucleus_GateWay.CNucleusTools.GetObjectTypeCode(eObjectType, NucleusEnumerators.Nucleus_Modules.Workflow) + "'");

                //Required Scehma for further processing.
                Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref this.oTools);
                // The QueueExt schema supplies the INPUT_MAIN, attachment and recipient tables
                // filled below. If it can't be loaded, the method returns false without adding to
                // sError.
                if (oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.QueueExt, ref oDsSchema1, ref sSQLs) != NucleusEnumerators.ReturnCode_Nucleus.OK)
                    return bRet;

                // The numeric enum value goes into OBJECT_TYPE and is also what the interpreter
                // receives.
                iObject = (int)eObjectType;

                //Custom Mail Processing
                if (sSubject.Contains("<<") || sSubject.Contains(">>") || sContent.Contains("<<") || sContent.Contains(">>"))
                {
                    // Subject or content containing << or >> is passed to the interpreter as a
                    // two-element array, which it rewrites in place for this object.
                    Nucleus_GateWay.cUtilities oCus = new Nucleus_GateWay.cUtilities(ref oTools);
                    string[] sMailStr = { sSubject.Trim(), sContent.Trim() };
                    string sTranslatedString = string.Empty;

                    NucleusEnumerators.ReturnCode_Nucleus eRet = oCus.MailMessageInterpreter(ref sMailStr, iObject, iObjectId, ref sTranslatedString);

                    // Any result other than OK or NO_DATA_FOUND blanks both strings, which sends
                    // non-catalogue objects into the default-body branch below. For example, an
                    // interpreter error on a DOCUMENT yields the stock document subject plus the
                    // generated detail body.
                    if (eRet != NucleusEnumerators.ReturnCode_Nucleus.OK && eRet != NucleusEnumerators.ReturnCode_Nucleus.NO_DATA_FOUND)
                    {
                        sSubject = "";
                        sContent = "";
                    }
                    else
                    {
                        sSubject = sMailStr[0];
                        sContent = sMailStr[1];
                    }
                }

                // Approval and rejection notices ignore the caller's text. Blanking both forces
                // the detail lookup, and the subject and opening line are replaced after the body
                // is built.
                if (eMailList == Enumerators.Mail.ExternalMailList.DOCUMENT_APPROVED || eMailList == Enumerators.Mail.ExternalMailList.DOCUMENT_REJECTED)
                {
                    sSubject = sContent = "";
                }

                // Body building runs only when subject or content is empty and the object is not a
                // catalogue item; otherwise sBody stays empty and the caller's text is sent as
                // given. Each case sets the label prefixes, adds its object-details query as table
                // 1 and supplies a default subject only if none remains.
                if (eObjectType != NucleusEnumerators.Nucleus_Objects.CATALOGUE_ITEM && (sContent.Length == 0 || sSubject.Length == 0))
                {
                    switch (eObjectType)
                    {
                        case NucleusEnumerators.Nucleus_Objects.DOCUMENT:
                            sDocType = "TYPE                  : Document ";
                            sDocNo = "DOCUMENT NUMBER       : ";
                            sDocDesc = "DOCUMENT DESCRIPTION  : ";
                            sProjNo = "PROJECT ID            : ";
                            sProjDesc = "PROJECT DESCRIPTION   : ";
                            sStage = "COMPLETED STAGE       : ";

                            // The LEFT JOIN keeps a document row that has no order, so the project
                            // lines print with empty values instead of the lookup failing.
                            oListSQLs.Add("*,SELECT DI.DOC_NO AS OBJECT_NUMBER, DI.DOC_DESCRIPTION AS OBJECT_DESC, OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION AS ORDERNAME " +
                                        "FROM DOC_INFO DI LEFT JOIN ORDER_MASTER OM ON DI.ORDER_ID = OM.ORDER_ID " +
                                        "WHERE DI.IDOC_ID = " + iObjectId);
                            if (sSubject.Length == 0)
                                sSubject = "A Document is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.DCN:
                            sDocType = "TYPE                  : DCN ";
                            sDocNo = "DCN NUMBER            : ";
                            sDocDesc = "DCN DESCRIPTION       : ";
                            sProjNo = "PROJECT ID            : ";
                            sProjDesc = "PROJECT DESCRIPTION   : ";
                            sStage = "COMPLETED STAGE       : ";

                            // The DCN query returns an empty description, so the DCN DESCRIPTION
                            // line carries only its label.
                            oListSQLs.Add("*,SELECT DISTINCT DM.DCN_REF_NO AS OBJECT_NUMBER, '' AS OBJECT_DESC, OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION AS ORDERNAME " +
                                        " FROM DCN_MST DM INNER JOIN " +
                                        " DOC_INFO DI ON DM.IDOC_ID = DI.IDOC_ID LEFT JOIN " +
                                        " ORDER_MASTER OM ON DI.ORDER_ID = OM.ORDER_ID " +
                                        " WHERE DCN_ID = " + iObjectId);
                            if (sSubject.Length == 0)
                                sSubject = "A CN is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.DCR:
                            sDocType = "TYPE                  : DCR ";
                            sDocNo = "DCR NUMBER            : ";
                            sDocDesc = "DCR DESCRIPTION       : ";
                            sProjNo = "PROJECT ID            : ";
                            sProjDesc = "PROJECT DESCRIPTION   : ";
                            sStage = "COMPLETED STAGE       : ";

                            // The INNER JOIN on ORDER_MASTER means a CR whose document has no
                            // matching order returns no row and so fails the details check below.
                            oListSQLs.Add("*,SELECT DISTINCT DM.DCR_REF_NO AS OBJECT_NUMBER, '' AS OBJECT_DESC, OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION AS ORDERNAME " +
                                        " FROM DCR_MST DM INNER JOIN " +
                                        " DOC_INFO DI ON DM.IDOC_ID = DI.IDOC_ID INNER JOIN " +
                                        " ORDER_MASTER OM ON DI.ORDER_ID = OM.ORDER_ID " +
                                        " WHERE DCR_ID = " + iObjectId);
                            if (sSubject.Length == 0)
                                sSubject = "A CR is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.WORK_STREAM_TASK:
                            sDocType = "TYPE                  : TASK ";
                            sDocNo = "TASK GENEALOGY        : ";
                            sProjNo = "PROJECT ID            : ";
                            sProjDesc = "PROJECT DESCRIPTION   : ";
                            sStage = "COMPLETED STAGE       : ";

                            // Tasks use the genealogy string as the object number. sDocDesc stays
                            // empty because the description line is skipped for tasks when the
                            // body is built.
                            oListSQLs.Add("*,SELECT OM.ORDER_NO AS ORDERNUMBER, OM.ORDER_DESCRIPTION  AS ORDERNAME, WD.TASK_NAME AS OBJECT_DESC, GENEALOGY_STRING AS OBJECT_NUMBER " +
                                        " FROM ALRARO_DETAILS WD INNER JOIN " +
                                        " ALRARO_HEADER WH ON WD.ALRARO_ID = WH.ALRARO_ID INNER JOIN " +
                                        " ORDER_MASTER OM ON WH.ORDER_ID = OM.ORDER_ID INNER JOIN " +
                                        " GENEALOGY GN ON WD.GENO_KEY = GN.GENO_KEY " +
                                        " WHERE WD.TASK_ID = " + iObjectId);
                            if (sSubject.Length == 0)
                                sSubject = "A Task is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.BOM:
                            sDocType = "TYPE                  : BOM ";
                            sDocNo = "PART NUMBER        : ";
                            sDocDesc = "PART DESCRIPTION      : ";
                            sStage = "COMPLETED STAGE       : ";
                            // Parts and BOMs have no project: the query returns NULL order fields,
                            // and sProjNo and sProjDesc stay empty, so the two project lines come
                            // out as bare line breaks.
                            oListSQLs.Add("*,SELECT NULL AS ORDERNUMBER,NULL AS ORDERNAME, PM.PART_NO AS OBJECT_NUMBER,PM.PART_DESC AS OBJECT_DESC FROM BOM_HDR BH INNER JOIN PART_MASTER PM ON BH.PARENT_PART_ID = PM.PART_ID WHERE BOM_ID= " + iObjectId);
                            if (sSubject.Length == 0)
                                sSubject = "A BOM is now in your workspace. It needs your attention.";
                            break;
                        case NucleusEnumerators.Nucleus_Objects.PART:
                            sDocType = "TYPE                  : PART ";
                            sDocNo = "PART NUMBER        : ";
                            sDocDesc = "PART DESCRIPTION      : ";
                            sStage = "COMPLETED STAGE       : ";
                            oListSQLs.Add("*,SELECT NULL AS ORDERNUMBER,NULL AS ORDERNAME, PART_NO AS OBJECT_NUMBER,PART_DESC AS OBJECT_DESC " +
                                          " FROM PART_MASTER WHERE PART_ID= " + iObjectId);
                            if (sSubject.Length == 0)
                                sSubject = "A Part is now in your workspace. It needs your attention.";
                            break;
                        // Any other object type, including PROPERTY_CONFIG with its own message,
                        // ends in an exception that the catch turns into an sError entry.
                        default:
                            if (eObjectType == NucleusEnumerators.Nucleus_Objects.PROPERTY_CONFIG)
                                throw new Exception("Auto mail sending failed, properties are not linked to  transmittal type.");

                            throw new Exception("Object undefined!");
                    }

                    //Additional Queries
                    oListSQLs.Add("*,SELECT SENT_TO_STAGE_ID FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID = " + iRoutingId);

                    // All queries run in one call. The code reads table 0 as the workflow team,
                    // table 1 as the object details and table 2 as the stage the routing was sent
                    // to.
                    iRet = oTools.GetData(oTools.Native, oListSQLs.ToArray(), ref oDsDetails, ref sRetString);

                    // Only table 1 must have a row. A missing team or stage row is tolerated and
                    // leaves the defaults in place.
                    if (iRet != (int)NucleusEnumerators.ReturnCode_Nucleus.OK || oDsDetails == null || oDsDetails.Tables.Count < 3 || oDsDetails.Tables[1].Rows.Count == 0)
                    {
                        sError.Add("Failed to get object details.");
                        return false;
                    }

                    // TryParse sets 0 when WF_TEAM_ID is null or not numeric, which also leads to
                    // the Manual Workflow label below.
                    if (oDsDetails.Tables[0].Rows.Count > 0)
                        int.TryParse(oDsDetails.Tables[0].Rows[0]["WF_TEAM_ID"].ToString(), out iWorkTeamId);

                    if (oDsDetails.Tables[2].Rows.Count > 0)
                        int.TryParse(oDsDetails.Tables[2].Rows[0]["SENT_TO_STAGE_ID"].ToString(), out iStageId);

                    //Subject and Content Combining

                    if (oDsDetails.Tables[1].Rows.Count > 0)
                    {
                        //Body.
                        sBody = sDocType;
                        // Lines are joined with CRLF. A document body reads as the TYPE line, the
                        // DOCUMENT NUMBER line with its value, then the description, project id,
                        // project description and, when known, the completed stage.
                        sBody = sBody + "\r\n";
                        sBody = sBody + sDocNo;

                        // A null column leaves the label with no value after it.
                        if (oDsDetails.Tables[1].Rows[0]["Object_Number"] != DBNull.Value)
                            sBody = sBody + oDsDetails.Tables[1].Rows[0]["Object_Number"];

                        sBody = sBody + "\r\n";

                        // Tasks get no description line, so their body runs straight from the
                        // genealogy line to the project lines.
                        if (eObjectType != NucleusEnumerators.Nucleus_Objects.WORK_STREAM_TASK)
                        {
                            sBody = sBody + sDocDesc;
                            if (oDsDetails.Tables[1].Rows[0]["Object_Desc"] != DBNull.Value)
                                sBody = sBody + oDsDetails.Tables[1].Rows[0]["Object_Desc"];
                            sBody = sBody + "\r\n";
                        }

                        sBody = sBody + sProjNo;
                        if (oDsDetails.Tables[1].Rows[0]["OrderNumber"] != DBNull.Value)
                            sBody = sBody + oDsDetails.Tables[1].Rows[0]["OrderNumber"];
                        sBody = sBody + "\r\n";

                        sBody = sBody + sProjDesc;
                        if (oDsDetails.Tables[1].Rows[0]["OrderName"] != DBNull.Value)
                            sBody = sBody + oDsDetails.Tables[1].Rows[0]["OrderName"];
                        sBody = sBody + "\r\n";

                        //Stage retrieving
                        if (iWorkTeamId > 1)
                        {
                            oListSQLs = new List<string>();
                            oListSQLs.Add("*,SELECT STAGE_NAME FROM WF_TEAM_STAGE_DET " +
                                        @"WHERE  WF_TEAM_ID = " + iWorkTeamId + " AND STAGE_ID = " + iStageId);
                            iRet = oTools.GetData(oTools.Native, oListSQLs.ToArray(), ref oDsDetails, ref sRetString);
                            // If this lookup fails or finds nothing, sStageName stays empty and no
                            // stage line is written.
                            if (iRet == (int)NucleusEnumerators.ReturnCode_Nucleus.OK && oDsDetails.Tables.Count > 0 && oDsDetails.Tables[0].Rows.Count > 0)
                                sStageName = oDsDetails.Tables[0].Rows[0]["STAGE_NAME"].ToString();
                        }
                        else
                            sStageName = "Manual Workflow";

                        if (sStageName.Trim().Length > 0)
                            sBody += sStage + sStageName + "\r\n";
                    }
                }

                // Approval and rejection notices get a fixed subject and an opening line naming
                // the object type, and the built body follows it.
                if (eMailList == Enumerators.Mail.ExternalMailList.DOCUMENT_APPROVED || eMailList == Enumerators.Mail.ExternalMailList.DOCUMENT_REJECTED)
                {
                    sSubject = "Workflow Alert";
                    sContent = "This is an automated mail set for " + eObjectType.ToString() + "\n";
                }

                // The body is appended after a newline; when no body was built, this adds only the
                // newline.
                sContent = sContent + "\n" + sBody;

                // CC recipients in a table named CC are merged into table 0 as extra rows with CC
                // = 1, but only when table 0 has no CC column yet. Existing rows then hold a null
                // CC, which parses as mode 0 below.
                if (oDsMailDetails.Tables.Count > 1)
                {
                    if ((oDsMailDetails.Tables.Contains("CC")) && oDsMailDetails.Tables["CC"].Rows.Count > 0)
                    {
                        if (!oDsMailDetails.Tables[0].Columns.Contains("CC"))
                        {
                            oDsMailDetails.Tables[0].Columns.Add("CC", System.Type.GetType("System.Int32"));
                            oDsMailDetails.AcceptChanges();
                            foreach (DataRow dr in oDsMailDetails.Tables["CC"].Rows)
                            {
                                DataRow oDrow = oDsMailDetails.Tables[0].NewRow();
                                oDrow["LOGIN_NAME"] = dr["LOGIN_NAME"];
                                oDrow["CC"] = 1;
                                oDsMailDetails.Tables[0].Rows.Add(oDrow);
                            }
                        }
                    }
                }

                // Rows are added to the schema only when table 0 or table 2 has recipients.
                // Otherwise the schema still goes to MailOperations with no INPUT_MAIN row.
                if (oDsMailDetails != null && oDsMailDetails.Tables.Count > 0 &&  (oDsMailDetails.Tables[0].Rows.Count > 0 || oDsMailDetails.Tables[2].Rows.Count > 0))
                {
                    //MAIN

                    oDr = oDsSchema1.Tables["INPUT_MAIN"].NewRow();
                    // PROCESS_ID 1 ties the main row, its attachments and its recipients together
                    // as one mail.
                    oDr["PROCESS_ID"] = 1;
                    oDr["SUBJECT"] = sSubject;
                    oDr["MESSAGE"] = sContent;
                    oDr["OBJECT_ID"] = iObjectId;
                    oDr["OBJECT_TYPE"] = iObject;
                    oDr["PRIORITY"] = iPriority;
                    oDr["OPERATION_ID"] = (int)eMailList;
                    oDsSchema1.Tables["INPUT_MAIN"].Rows.Add(oDr);

                    //ATTACHMENT
                    if (oDsAttachments != null && oDsAttachments.Tables.Count > 0 && oDsAttachments.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < oDsAttachments.Tables[0].Rows.Count; i++)
                        {
                            oDr = oDsSchema1.Tables["INPUT_MAIL_ATTACHMENT"].NewRow();
                            oDr["PROCESS_ID"] = 1;
                            // IDOC_ID goes through int.Parse, so a null or non-numeric value
                            // throws and the whole call fails through the catch.
                            oDr["IDOC_ID"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["IDOC_ID"].ToString());
                            // REVISION_NO takes precedence over REV_NO; if neither column holds a
                            // value, the revision is 0.
                            if (oDsAttachments.Tables[0].Columns.Contains("REVISION_NO") && oDsAttachments.Tables[0].Rows[i]["REVISION_NO"] != DBNull.Value)
                                oDr["REV_NO"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["REVISION_NO"].ToString());
                            else if (oDsAttachments.Tables[0].Columns.Contains("REV_NO") && oDsAttachments.Tables[0].Rows[i]["REV_NO"] != DBNull.Value)
                                oDr["REV_NO"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["REV_NO"].ToString());
                            else
                                oDr["REV_NO"] = 0;

                            // WRENCH_DOC is copied to DOC_ASSODOC, which defaults to 0 when the
                            // column is absent or null.
                            if (oDsAttachments.Tables[0].Columns.Contains("WRENCH_DOC") && oDsAttachments.Tables[0].Rows[i]["WRENCH_DOC"] != DBNull.Value)
                                oDr["DOC_ASSODOC"] = int.Parse(oDsAttachments.Tables[0].Rows[i]["WRENCH_DOC"].ToString());
                            else
                                oDr["DOC_ASSODOC"] = 0;

                            oDsSchema1.Tables["INPUT_MAIL_ATTACHMENT"].Rows.Add(oDr);
                        }
                    }

                    //Recepients

                    if (oDsMailDetails != null && oDsMailDetails.Tables.Count > 0 && oDsMailDetails.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < oDsMailDetails.Tables[0].Rows.Count; i++)
                        {
                            // EXT_MAIL_ID = 1 marks LOGIN_NAME as an external address. Any other
                            // value, a missing column or a non-numeric value makes the row an
                            // internal login.
                            if (oDsMailDetails.Tables[0].Columns.Contains("EXT_MAIL_ID") && int.TryParse(oDsMailDetails.Tables[0].Rows[i]["EXT_MAIL_ID"].ToString(), out iExtId) && iExtId == 1)
                            {
                                oDr = oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();

                                // iMode is parsed from CC for each row; TryParse sets it to 0 on a
                                // null or non-numeric value.
                                if (oDsMailDetails.Tables[0].Columns.Contains("CC"))
                                    int.TryParse(oDsMailDetails.Tables[0].Rows[i]["CC"].ToString(), out iMode);

                                oDr["PROCESS_ID"] = 1;
                                oDr["EXTERNAL_MAIL_ID"] = oDsMailDetails.Tables[0].Rows[i]["LOGIN_NAME"].ToString();

                                // Only modes 0, 1 and 2 are copied. Any other CC value leaves
                                // MAIL_MODE at whatever a new schema row holds.
                                if (iMode == 0)
                                    oDr["MAIL_MODE"] = 0;
                                else if (iMode == 1)
                                    oDr["MAIL_MODE"] = 1;
                                else if (iMode == 2)
                                    oDr["MAIL_MODE"] = 2;

                                oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(oDr);
                            }
                            else
                            {
                                oDr = oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();

                                if (oDsMailDetails.Tables[0].Columns.Contains("CC"))
                                    int.TryParse(oDsMailDetails.Tables[0].Rows[i]["CC"].ToString(), out iMode);

                                oDr["PROCESS_ID"] = 1;
                                oDr["LOGIN_NAME"] = oDsMailDetails.Tables[0].Rows[i]["LOGIN_NAME"].ToString();

                                if (iMode == 0)
                                    oDr["MAIL_MODE"] = 0;
                                else if (iMode == 1)
                                    oDr["MAIL_MODE"] = 1;
                                else if (iMode == 2)
                                    oDr["MAIL_MODE"] = 2;

                                oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(oDr);
                            }
                        }
                    }
                    else if (oDsMailDetails != null && oDsMailDetails.Tables.Count > 0 && oDsMailDetails.Tables[2].Rows.Count > 0)
                    {
                        // Table 2 is used only when table 0 has no rows. External rows here keep
                        // the CC-derived mode, while internal rows are written with MAIL_MODE 2.
                        for (int i = 0; i < oDsMailDetails.Tables[2].Rows.Count; i++)
                        {
                            if (oDsMailDetails.Tables[2].Columns.Contains("EXT_MAIL_ID") && int.TryParse(oDsMailDetails.Tables[2].Rows[i]["EXT_MAIL_ID"].ToString(), out iExtId) && iExtId == 1)
                            {
                                oDr = oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();

                                if (oDsMailDetails.Tables[2].Columns.Contains("CC"))
                                    int.TryParse(oDsMailDetails.Tables[2].Rows[i]["CC"].ToString(), out iMode);

                                oDr["PROCESS_ID"] = 1;
                                oDr["EXTERNAL_MAIL_ID"] = oDsMailDetails.Tables[2].Rows[i]["LOGIN_NAME"].ToString();

                                if (iMode == 0)
                                    oDr["MAIL_MODE"] = 0;
                                else if (iMode == 1)
                                    oDr["MAIL_MODE"] = 1;
                                else if (iMode == 2)
                                    oDr["MAIL_MODE"] = 2;

                                oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(oDr);
                            }
                            else
                            {
                                oDr = oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();

                                if (oDsMailDetails.Tables[2].Columns.Contains("CC"))
                                    int.TryParse(oDsMailDetails.Tables[2].Rows[i]["CC"].ToString(), out iMode);

                                oDr["PROCESS_ID"] = 1;
                                oDr["LOGIN_NAME"] = oDsMailDetails.Tables[2].Rows[i]["LOGIN_NAME"].ToString();
                                oDr["MAIL_MODE"] = 2;
                                oDsSchema1.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(oDr);
                            }
                        }
                    }
                }
                // Marks every added schema row as unchanged before the dataset is handed to
                // MailOperations.
                oDsSchema1.AcceptChanges();

                // sSQLs is passed by reference, and its last entry is what the failure branch
                // below reports.
                eRetCode = oMail.MailOperations(NucleusEnumerators.Mail.Operations.QueueExt, ref oDsSchema1, ref sSQLs);

                if (eRetCode == NucleusEnumerators.ReturnCode_Nucleus.NUCLEUS_SQL_NOTEXECUTED)
                {
                    // The last entry, stripped by RemoveMessageTag, becomes the error message;
                    // with no entries the method fails without a message.
                    if (sSQLs != null && sSQLs.Length > 0)
                        sError.Add(oMail.RemoveMessageTag(sSQLs[sSQLs.Length - 1].ToString()));

                    return false;
                }

                // NO_DATA_FOUND counts as success but skips the dispatch step.
                if (eRetCode == NucleusEnumerators.ReturnCode_Nucleus.NO_DATA_FOUND)
                    return true;

                #region -- SEND MAIL (ASYNC) --
                // Dispatch reads INPUT_MAIN of oDsSchema1 as it stands after MailOperations, using
                // the BATCH_MAIL_ID or MAIL_ID column when that column is present.
                if (bImmediateExtMail)
                {
                    DataSet oDsQExt = new DataSet();
                    int index = 0;
                    // PROCESS_ID in the dispatch dataset starts at 1 and rises by one for each row
                    // added.
                    int iProcID = 1;
                    int iType = -1;

                    int.TryParse(oDsSchema1.Tables["INPUT_MAIN"].Rows[0]["OPERATION_ID"].ToString(), out iType);

                    // Operation id 52 with a BATCH_MAIL_ID column sends one batch row with a fixed
                    // subject. Otherwise a MAIL_ID column leads to one row per queued mail.
                    if (oDsSchema1.Tables["INPUT_MAIN"].Columns.Contains("BATCH_MAIL_ID") && iType == 52)
                    {
                        oMail.GetSchema(NucleusEnumerators.Mail.Operations.QueueAsync, ref oDsQExt, ref sSQLs);

                        if (oDsQExt != null && oDsQExt.Tables.Count > 0)
                        {
                            // A blank batch id adds no row, yet MailOperationsAsync is still
                            // called with the empty schema.
                            if (oDsSchema1.Tables["INPUT_MAIN"].Rows[index]["BATCH_MAIL_ID"].ToString().Trim().Length > 0)
                            {
                                int BATCH_MAIL_ID = -1;

                                // A non-numeric batch id parses to 0.
                                int.TryParse(oDsSchema1.Tables["INPUT_MAIN"].Rows[0]["BATCH_MAIL_ID"].ToString(), out BATCH_MAIL_ID);

                                oDr = oDsQExt.Tables["INPUT_MAIN"].NewRow();
                                oDr["PROCESS_ID"] = iProcID;
                                oDr["BATCH_MAIL_ID"] = BATCH_MAIL_ID;
                                oDr["SUBJECT"] = "Client comments have been added/modified for some documents.";
                                oDsQExt.Tables["INPUT_MAIN"].Rows.Add(oDr);
                                iProcID++;
                            }

                            oMail.MailOperationsAsync(NucleusEnumerators.Mail.Operations.QueueAsync, ref oDsQExt, ref sSQLs);
                        }
                    }
                    else if (oDsSchema1.Tables["INPUT_MAIN"].Columns.Contains("MAIL_ID"))
                    {
                        oMail.GetSchema(NucleusEnumerators.Mail.Operations.Queue, ref oDsQExt, ref sSQLs);

                        if (oDsQExt != null && oDsQExt.Tables.Count > 0)
                        {
                            // Each INPUT_MAIN row with a non-blank MAIL_ID becomes one dispatch
                            // row with EXT_MAIL_TYPE 1 and SEND_RECEIVE 0.
                            for (index = 0; index < oDsSchema1.Tables["INPUT_MAIN"].Rows.Count; index++)
                            {
                                if (oDsSchema1.Tables["INPUT_MAIN"].Rows[index]["MAIL_ID"].ToString().Trim().Length > 0)
                                {
                                    int.TryParse(oDsSchema1.Tables["INPUT_MAIN"].Rows[index]["MAIL_ID"].ToString(), out iMail_ID);

                                    oDr = oDsQExt.Tables["INPUT_MAIN"].NewRow();
                                    oDr["PROCESS_ID"] = iProcID;
                                    oDr["MAIL_ID"] = iMail_ID;
                                    oDr["EXT_MAIL_TYPE"] = 1;
                                    oDr["SEND_RECEIVE"] = 0;
                                    oDsQExt.Tables["INPUT_MAIN"].Rows.Add(oDr);
                                    iProcID++;
                                }
                            }

                            // The result of MailOperationsAsync does not affect the value this
                            // method returns.
                            oMail.MailOperationsAsync(NucleusEnumerators.Mail.Operations.Queue, ref oDsQExt, ref sSQLs);
                        }
                    }
                }
                #endregion

                bRet = true;
            }
            catch (Exception excp)
            {
                // Exception messages, including those from the parameter and object-type checks
                // above, are added to sError, and bRet stays false.
                sError.Add(excp.Message);
            }

            return bRet;
        }
    }
}

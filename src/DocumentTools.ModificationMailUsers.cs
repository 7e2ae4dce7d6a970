/*
 * Builds the list of users to notify when a document changes, each row carrying the subject and
 * message, and returns it through the ref DataSet. It first reads the document's revision number
 * and number, then collects the IDs of related documents from the GENEALOGY_DOCS 'PARENTS' call.
 * Those IDs, or the document's own ID when none are found, drive one large UNION query. That query
 * gathers creators, users with logged views, copies or replacements, print requesters, transmittal
 * recipients, workflow and task resources, and, for some modification types, notification-pool
 * members and checkout holders. Rows for the same login are then merged into one row whose ACTION
 * lists every reason, comma-separated.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Shared;
using System.Text;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns the status of the last GetData call that finished, or -1 if an exception is
        /// thrown before the first one does; exceptions are logged and swallowed, and only the
        /// final query writes to rsErr. The subject and message are copied into every result row,
        /// and eDocModificationType decides which optional UNION branches are added.
        /// </summary>
        public int GetUsersForDocumentModificationMail(int iDocID, string sSubject, string sMessage, ref DataSet oDsUsers,
                                                       DocumentModificationType eDocModificationType, ref string rsErr)
        {
            // Holds the latest GetData status; each use below checks it against 1 before reading
            // the returned rows.
            int i = -1;
            string[] sParameters = new string[1];
            StringBuilder oSbSQL = new StringBuilder();
            string[] sSqlQueries = new string[1];
            DataSet oAssociatedDocsDataSet = new DataSet();
            string serr = string.Empty;
            // Revision number of iDocID, passed to GENEALOGY_DOCS; it stays 0 when the lookup
            // fails or the value does not parse.
            int indOrgRevNo = 0;
            // Comma-separated related document IDs used in the SQL IN lists; while it is built,
            // each ID is wrapped in '#' marks for the duplicate check.
            string sAssocDocIds = string.Empty;
            // Number of iDocID with single quotes doubled, because it is placed inside SQL string
            // literals in the ACTION texts.
            string orgDocNo = string.Empty;
            int iOrderID = 0;

            try
            {
                // Each query string given to GetData starts with the same "*," prefix as the other
                // calls in this method.
                sParameters[0] = "*,SELECT INT_REV_NO,DOC_NO,ORDER_ID FROM DOC_INFO WHERE IDOC_ID=" + iDocID.ToString();
                // If this lookup fails or finds no row, the method goes on with indOrgRevNo 0 and
                // an empty orgDocNo rather than stopping.
                i = oTools.GetData(oTools.Native, sParameters, ref oAssociatedDocsDataSet, ref serr);
                if (i == 1)
                {
                    if (oAssociatedDocsDataSet != null && oAssociatedDocsDataSet.Tables.Count > 0 && oAssociatedDocsDataSet.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oAssociatedDocsDataSet.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out indOrgRevNo);
                        orgDocNo = oAssociatedDocsDataSet.Tables[0].Rows[0]["DOC_NO"].ToString().Replace("'", "''");
                        iOrderID = oTools.ConvertToInt(oAssociatedDocsDataSet.Tables[0].Rows[0]["ORDER_ID"].ToString());
                    }
                }
                // The same DataSet variable and error string are reused for the next call, so both
                // are reset first; the checks after the second call then depend only on what that
                // call returns.
                oAssociatedDocsDataSet = null;
                serr = string.Empty;
                // Fetches the related documents for iDocID at its revision; each returned row can
                // add both its X_IDOC_ID and its IDOC_ID to the list.
                sParameters[0] = "*,EXEC GENEALOGY_DOCS 'PARENTS'," + iDocID.ToString() + "," + indOrgRevNo.ToString();
                i = oTools.GetData(oTools.Native, sParameters, ref oAssociatedDocsDataSet, ref serr);
                if (i == 1)
                {
                    if ((oAssociatedDocsDataSet != null) && (oAssociatedDocsDataSet.Tables.Count > 0) && (oAssociatedDocsDataSet.Tables[0].Rows.Count > 0))
                    {
                        foreach (DataRow oDRow in oAssociatedDocsDataSet.Tables[0].Rows)
                        {
                            if (oDRow["X_IDOC_ID"].ToString() != string.Empty)
                            {
                                // IDs are stored as "#id#" so that Contains matches whole IDs
                                // only; without the marks, "12" would be found inside "112" and be
                                // dropped. For example, rows (X=5, IDOC=7) and (X=5, IDOC=9) build
                                // "#5#,#7#,#9#".
                                if (!sAssocDocIds.Contains("#" + oDRow["X_IDOC_ID"].ToString() + "#"))
                                {
                                    if (sAssocDocIds.Length > 0)
                                    {
                                        sAssocDocIds += ",";
                                    }
                                    sAssocDocIds += "#" + oDRow["X_IDOC_ID"].ToString() + "#";
                                }
                            }
                            if (oDRow["IDOC_ID"].ToString() != string.Empty)
                            {
                                if (!sAssocDocIds.Contains("#" + oDRow["IDOC_ID"].ToString() + "#"))
                                {
                                    if (sAssocDocIds.Length > 0)
                                    {
                                        sAssocDocIds += ",";
                                    }
                                    sAssocDocIds += "#" + oDRow["IDOC_ID"].ToString() + "#";
                                }
                            }
                        }
                        // Removing the marks turns "#5#,#7#,#9#" into "5,7,9", which is ready for
                        // the IN clauses.
                        if (sAssocDocIds.Length > 0)
                            sAssocDocIds = sAssocDocIds.Replace("#", "");
                    }
                }
                // Every UNION branch below must return the same nine columns in the same order:
                // LOGIN_NAME, the two _W_SEARCH_RESULT columns, ACTION, IS_MANDATORY, USER_NAME,
                // EXT_MAIL_ID, SUBJECT and MESSAGE.
                oSbSQL.Append("*,");
                oSbSQL.Append("SELECT  DI.CREATED_BY AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append("'Creator of " + orgDocNo + "' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID ,");
                // Subject and message go through CompileSQL and are written as N'' literals, so
                // every row returned carries the same texts.
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=DI.CREATED_BY ");
                // The first set of branches covers the related documents when any were found, and
                // otherwise only iDocID itself; the same choice is repeated in each branch.
                if (!string.IsNullOrWhiteSpace(sAssocDocIds))
                {
                    oSbSQL.Append(" WHERE IDOC_ID in (" + sAssocDocIds + ")");
                }
                else
                {
                    oSbSQL.Append(" WHERE IDOC_ID =" + iDocID.ToString());
                }
                oSbSQL.Append(" UNION ");
                // The three operation-log branches differ only in the OPERATION_TYPE code and the
                // ACTION label paired with it; SELECT DISTINCT plus UNION leaves one row per login
                // and label.
                oSbSQL.Append(" SELECT DISTINCT  OL.LOGIN_NAME AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Document Viewed' as ACTION,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID, ");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM DOC_OPERATION_LOG OL INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=OL.LOGIN_NAME");
                oSbSQL.Append(" WHERE (OPERATION_TYPE=11)  AND ");
                if (!string.IsNullOrWhiteSpace(sAssocDocIds))
                {
                    oSbSQL.Append("  IDOC_ID in (" + sAssocDocIds + ")");
                }
                else
                {
                    oSbSQL.Append("  IDOC_ID =" + iDocID.ToString());
                }
                oSbSQL.Append(" UNION ");
                oSbSQL.Append(" SELECT DISTINCT  OL.LOGIN_NAME AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Document Copied' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM DOC_OPERATION_LOG OL INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=OL.LOGIN_NAME");
                oSbSQL.Append(" WHERE (OPERATION_TYPE=4) AND ");
                if (!string.IsNullOrWhiteSpace(sAssocDocIds))
                {
                    oSbSQL.Append("  IDOC_ID in (" + sAssocDocIds + ")");
                }
                else
                {
                    oSbSQL.Append("  IDOC_ID =" + iDocID.ToString());
                }
                oSbSQL.Append(" UNION ");
                oSbSQL.Append(" SELECT DISTINCT  OL.LOGIN_NAME AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Document Replaced' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM DOC_OPERATION_LOG OL INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=OL.LOGIN_NAME");
                oSbSQL.Append(" WHERE (OPERATION_TYPE=12) AND ");
                if (!string.IsNullOrWhiteSpace(sAssocDocIds))
                {
                    oSbSQL.Append("  IDOC_ID in (" + sAssocDocIds + ")");
                }
                else
                {
                    oSbSQL.Append("  IDOC_ID =" + iDocID.ToString());
                }
                oSbSQL.Append(" UNION ");
                // Users with a print request on the document whose PRINT_STATUS is 1 or 2.
                oSbSQL.Append(" SELECT DISTINCT  UM.LOGIN_NAME AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Print Requested' as ACTION,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID, ");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM PRINT_MANAGER PM INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=PM.REQUEST_FROM ");
                oSbSQL.Append(" WHERE PM.PRINT_STATUS IN (1,2) AND");
                if (!string.IsNullOrWhiteSpace(sAssocDocIds))
                {
                    oSbSQL.Append("  PM.IDOC_ID  in (" + sAssocDocIds + ")");
                }
                else
                {
                    oSbSQL.Append("  PM.IDOC_ID  =" + iDocID.ToString());
                }
                oSbSQL.Append(" UNION ");
                // Recipients listed on transmittals that include the document, only for
                // transmittals with TRANS_STATUS 1.
                oSbSQL.Append(" SELECT DISTINCT TOC.USER_ID AS LOGIN_NAME ,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Transmittal Released' as ACTION,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID, ");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM TRANS_TO_CC_DL_DET TOC INNER JOIN TRANS_DOC_DET TD ON TD.TRANS_ID=TOC.TRANS_ID");
                oSbSQL.Append(" INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID=TD.TRANS_ID and TM.TRANS_STATUS=1");
                oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=TOC.USER_ID");
                if (!string.IsNullOrWhiteSpace(sAssocDocIds))
                {
                    oSbSQL.Append(" WHERE TD.IDOC_ID in (" + sAssocDocIds + ")");
                }
                else
                {
                    oSbSQL.Append("  WHERE TD.IDOC_ID =" + iDocID.ToString());
                }
                oSbSQL.Append(" UNION ");
                // The workflow branches match only iDocID, never the related IDs; they select
                // users named in SENT_TO on the routing history, excluding STATUS 2.
                oSbSQL.Append(" SELECT DISTINCT UM.LOGIN_NAME AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Workflow Resource' as ACTION,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID , ");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM WF_RUN WR INNER JOIN WF_RUN_STAGE_RES_LIST WL ON WL.RUN_ID=WR.RUN_ID");
                oSbSQL.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY WRS ON WR.RUN_ID=WRS.RUN_ID ");
                oSbSQL.Append(" INNER JOIN WF_RUN_STAGE_STATUS WSS ON WSS.RUN_ID=WR.RUN_ID");
                oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WRS.SENT_TO");
                oSbSQL.Append(" WHERE OBJECT_TYPE='DOC' AND WRS.STATUS<>2 AND OBJECT_ID=" + iDocID.ToString());
                oSbSQL.Append(" UNION ");
                // Unlike the previous branch, this one also requires GUIDED_UNGUIDED 0 on the
                // routing row and does not join WF_RUN_STAGE_STATUS; because it uses the same
                // ACTION label, UNION merges rows both branches return.
                oSbSQL.Append(" SELECT DISTINCT UM.LOGIN_NAME AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Workflow Resource' as ACTION,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID , ");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM WF_RUN WR INNER JOIN WF_RUN_STAGE_RES_LIST WL ON WL.RUN_ID=WR.RUN_ID");
                oSbSQL.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY WRS ON WR.RUN_ID=WRS.RUN_ID ");
                oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WRS.SENT_TO AND WRS.GUIDED_UNGUIDED=0 ");
                oSbSQL.Append(" WHERE OBJECT_TYPE='DOC' AND WRS.STATUS<>2 AND OBJECT_ID=" + iDocID.ToString());
                oSbSQL.Append(" UNION ");
                // Because DI is joined on DL.X_IDOC_ID, which must equal iDocID, this returns the
                // creator of iDocID itself, and only when a DOC_INFO_LINKS row names it; its
                // ACTION text matches the first branch, so UNION merges duplicates.
                oSbSQL.Append(" SELECT DI.CREATED_BY AS LOGIN_NAME ,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Creator of " + orgDocNo + "' as ACTION,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM DOC_INFO_LINKS DL");
                oSbSQL.Append(" INNER JOIN DOC_INFO DI ON DI.IDOC_ID=DL.X_IDOC_ID INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=DI.CREATED_BY");
                oSbSQL.Append(" WHERE DL.X_IDOC_ID=" + iDocID.ToString());
                oSbSQL.Append(" UNION ");
                // Workflow resources of task runs (OBJECT_TYPE 'TSK') whose task IDs
                // ALRARO_OBJECTS links to iDocID.
                oSbSQL.Append(" SELECT DISTINCT UM.LOGIN_NAME AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                oSbSQL.Append(" 'Workflow Resource' as ACTION,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID , ");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                oSbSQL.Append(" FROM WF_RUN WR INNER JOIN WF_RUN_STAGE_RES_LIST WL ON WL.RUN_ID=WR.RUN_ID");
                oSbSQL.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY WRS ON WR.RUN_ID=WRS.RUN_ID ");
                oSbSQL.Append(" INNER JOIN WF_RUN_STAGE_STATUS WSS ON WSS.RUN_ID=WR.RUN_ID");
                oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WRS.SENT_TO ");
                oSbSQL.Append(" WHERE WR.OBJECT_TYPE='TSK' AND WRS.STATUS<>2 AND WR.OBJECT_ID IN (SELECT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_ID=" + iDocID.ToString() + ")");

                // && binds tighter than ||, so this block runs for Clientcomment_add only when no
                // related IDs were found, but for Clientcomment_Checkin every time; Checkin with
                // related IDs therefore also runs the block further down.
                if (sAssocDocIds.Length == 0 && eDocModificationType == DocumentModificationType.Clientcomment_add || eDocModificationType == DocumentModificationType.Clientcomment_Checkin)
                {
                    oSbSQL.Append(" UNION ");
                    // First notification branch: pool members whose FILTER_PROJECTS is 1, kept
                    // only if they belong to the document's order, through ORDER_RES_GROUP for
                    // group members or ORDER_RESOURCES for direct resources, and only if ORDER_ID
                    // is above 0.
                    oSbSQL.Append(" SELECT RP.LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,'Notification Resource' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID ,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN    ");
                    oSbSQL.Append(" ( ");
                    oSbSQL.Append("  SELECT DISTINCT NGP.GENO_KEY ,UIG.LOGIN_NAME,FILTER_PROJECTS,IDOC_ID  FROM USERS_IN_GROUP UIG      ");
                    oSbSQL.Append(" INNER JOIN DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL NGP ON NGP.GROUP_CODE=UIG.GROUP_CODE   ");
                    oSbSQL.Append(" INNER JOIN DOC_INFO DI ON DI.GENO_KEY=NGP.GENO_KEY AND DI.IDOC_ID= " + iDocID.ToString() + " ");
                    oSbSQL.Append(" INNER JOIN ORDER_RES_GROUP ORG ON ORG.USER_GROUP_ID = NGP.GROUP_CODE AND DI.ORDER_ID=ORG.ORDER_ID  AND ORG.LOGIN_NAME=UIG.LOGIN_NAME      ");
                    oSbSQL.Append(" UNION  ");
                    oSbSQL.Append(" SELECT NRP.GENO_KEY,UM.LOGIN_NAME,FILTER_PROJECTS ,IDOC_ID  ");
                    oSbSQL.Append(" FROM  DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL NRP INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=NRP.LOGIN_NAME  ");
                    oSbSQL.Append(" INNER JOIN DOC_INFO DI ON DI.GENO_KEY=NRP.GENO_KEY AND DI.IDOC_ID= " + iDocID.ToString() + "   ");
                    oSbSQL.Append(" INNER JOIN ORDER_RESOURCES ORS ON ORS.ORDER_ID=DI.ORDER_ID AND ORS.LOGIN_NAME=NRP.LOGIN_NAME   ");
                    oSbSQL.Append(" ) RP ");
                    oSbSQL.Append(" ON RP.GENO_KEY=DI.GENO_KEY AND DI.IDOC_ID=RP.IDOC_ID ");
                    oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=RP.LOGIN_NAME ");
                    oSbSQL.Append(" WHERE DI.IDOC_ID =" + iDocID.ToString() + "   and RP.FILTER_PROJECTS=1  ");
                    oSbSQL.Append(" AND ISNULL(DI.ORDER_ID,0)>0 ");

                    // Pool members whose FILTER_PROJECTS is 0 are added for the document's
                    // GENO_KEY without any order-membership check, again only when ORDER_ID is
                    // above 0.
                    oSbSQL.Append(" UNION ");
                    oSbSQL.Append(" SELECT RP.LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,'Notification Resource' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID , ");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN    ");
                    oSbSQL.Append(" ( ");
                    oSbSQL.Append(" SELECT DISTINCT GENO_KEY ,LOGIN_NAME,FILTER_PROJECTS  FROM USERS_IN_GROUP UIG     ");
                    oSbSQL.Append(" INNER JOIN DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL NGP ON NGP.GROUP_CODE=UIG.GROUP_CODE     ");
                    oSbSQL.Append(" UNION  ");
                    oSbSQL.Append(" SELECT GENO_KEY,LOGIN_NAME,FILTER_PROJECTS  ");
                    oSbSQL.Append(" FROM  DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL NRP    ) RP ON RP.GENO_KEY=DI.GENO_KEY  ");
                    oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=RP.LOGIN_NAME ");
                    oSbSQL.Append(" WHERE IDOC_ID =" + iDocID.ToString() + "    and RP.FILTER_PROJECTS=0 ");
                    oSbSQL.Append(" AND ISNULL(DI.ORDER_ID,0)>0 ");

                    // When the document has no order (NULL or at most 0), all pool members for its
                    // GENO_KEY are added, whatever their FILTER_PROJECTS value.
                    oSbSQL.Append(" union ");
                    oSbSQL.Append(" SELECT  RP.LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,'Notification Resource' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID , ");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN    ");
                    oSbSQL.Append(" ( ");
                    oSbSQL.Append(" SELECT DISTINCT GENO_KEY ,LOGIN_NAME,FILTER_PROJECTS  FROM USERS_IN_GROUP UIG     ");
                    oSbSQL.Append(" INNER JOIN DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL NGP ON NGP.GROUP_CODE=UIG.GROUP_CODE     ");
                    oSbSQL.Append(" UNION  ");
                    oSbSQL.Append(" SELECT GENO_KEY,LOGIN_NAME,FILTER_PROJECTS  ");
                    oSbSQL.Append(" fROM  DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL NRP    ) RP ON RP.GENO_KEY=DI.GENO_KEY  ");
                    oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=RP.LOGIN_NAME ");
                    oSbSQL.Append(" WHERE IDOC_ID =" + iDocID.ToString() + "     ");
                    oSbSQL.Append(" AND ISNULL(DI.ORDER_ID,0)<=0 ");
                }

                // Creators of the related documents, with each parent's own DOC_NO in ACTION; the
                // first branch returns the same creators with a different label, so the merge step
                // later joins both labels into one row.
                if (sAssocDocIds.Length > 0)
                {
                    oSbSQL.Append(" UNION ");
                    oSbSQL.Append("SELECT CREATED_BY AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                    oSbSQL.Append("'Creator of the parent document ('+DI.DOC_NO+') of " + orgDocNo + "' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID ,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=DI.CREATED_BY ");
                    oSbSQL.Append(" WHERE IDOC_ID in (" + sAssocDocIds + ")");
                }
                // For a version change, also adds users holding a checkout of a related document,
                // found through FILE_INDEX and skipping checkout fields that are empty or hold the
                // text 'NULL'.
                if (sAssocDocIds.Length > 0 && eDocModificationType == DocumentModificationType.VersionChange)
                {
                    oSbSQL.Append(" UNION ");
                    oSbSQL.Append("SELECT FI.COUT_BY AS LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,");
                    oSbSQL.Append("'Checked out the parent document ('+DI.DOC_NO +') of " + orgDocNo + "' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID ,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DI.FILE_ID  INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=FI.COUT_BY ");
                    oSbSQL.Append(" WHERE IDOC_ID  in (" + sAssocDocIds + ") AND COUT_BY<> 'NULL' AND COUT_BY<>'' AND COUT_PATH <> 'NULL' AND COUT_PATH <> ''");
                }

                // Same three notification branches as above, but the first two look at the related
                // documents instead of iDocID; the third still tests iDocID and its order.
                if (sAssocDocIds.Length > 0 && (eDocModificationType == DocumentModificationType.Clientcomment_add || eDocModificationType == DocumentModificationType.Clientcomment_Checkin))
                {
                    oSbSQL.Append(" UNION ");
                    oSbSQL.Append(" SELECT RP.LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,'Notification Resource' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID ,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN    ");
                    oSbSQL.Append(" ( ");
                    oSbSQL.Append("  SELECT DISTINCT NGP.GENO_KEY ,UIG.LOGIN_NAME,FILTER_PROJECTS,IDOC_ID  FROM USERS_IN_GROUP UIG      ");
                    oSbSQL.Append(" INNER JOIN DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL NGP ON NGP.GROUP_CODE=UIG.GROUP_CODE   ");
                    oSbSQL.Append(" INNER JOIN DOC_INFO DI ON DI.GENO_KEY=NGP.GENO_KEY AND DI.IDOC_ID in (" + sAssocDocIds + ") ");
                    oSbSQL.Append(" INNER JOIN ORDER_RES_GROUP ORG ON ORG.USER_GROUP_ID = NGP.GROUP_CODE AND DI.ORDER_ID=ORG.ORDER_ID AND ORG.LOGIN_NAME=UIG.LOGIN_NAME      ");
                    oSbSQL.Append(" UNION  ");
                    oSbSQL.Append(" SELECT NRP.GENO_KEY,UM.LOGIN_NAME,FILTER_PROJECTS ,IDOC_ID  ");
                    oSbSQL.Append(" FROM  DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL NRP INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=NRP.LOGIN_NAME  ");
                    oSbSQL.Append(" INNER JOIN DOC_INFO DI ON DI.GENO_KEY=NRP.GENO_KEY AND DI.IDOC_ID in (" + sAssocDocIds + ")   ");
                    oSbSQL.Append(" INNER JOIN ORDER_RESOURCES ORS ON ORS.ORDER_ID=DI.ORDER_ID AND ORS.LOGIN_NAME=NRP.LOGIN_NAME   ");
                    oSbSQL.Append(" ) RP ");
                    oSbSQL.Append(" ON RP.GENO_KEY=DI.GENO_KEY AND DI.IDOC_ID=RP.IDOC_ID ");
                    oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=RP.LOGIN_NAME ");
                    oSbSQL.Append(" WHERE IDOC_ID  in (" + sAssocDocIds + ")   and RP.FILTER_PROJECTS=1  ");
                    oSbSQL.Append(" AND ISNULL(DI.ORDER_ID,0)>0 ");

                    oSbSQL.Append(" UNION ");
                    oSbSQL.Append(" SELECT RP.LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,'Notification Resource' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID , ");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN    ");
                    oSbSQL.Append(" ( ");
                    oSbSQL.Append(" SELECT DISTINCT GENO_KEY ,UIG.LOGIN_NAME,FILTER_PROJECTS  FROM USERS_IN_GROUP UIG     ");
                    oSbSQL.Append(" INNER JOIN DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL NGP ON NGP.GROUP_CODE=UIG.GROUP_CODE     ");
                    oSbSQL.Append(" UNION  ");
                    oSbSQL.Append(" SELECT GENO_KEY,LOGIN_NAME,FILTER_PROJECTS  ");
                    oSbSQL.Append(" FROM  DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL NRP    ) RP ON RP.GENO_KEY=DI.GENO_KEY  ");
                    oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=RP.LOGIN_NAME ");
                    oSbSQL.Append(" WHERE IDOC_ID   in (" + sAssocDocIds + ")   and RP.FILTER_PROJECTS=0 ");
                    oSbSQL.Append(" AND ISNULL(DI.ORDER_ID,0)>0 ");

                    oSbSQL.Append(" union ");
                    oSbSQL.Append(" SELECT  RP.LOGIN_NAME,'' as _W_SEARCH_RESULT_ID,1 as _W_SEARCH_RESULT_SEL,'Notification Resource' as ACTION,0 as IS_MANDATORY,UM.USER_NAME,UM.EXT_MAIL_ID , ");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sSubject) + "' as SUBJECT,");
                    oSbSQL.Append(" N'" + oTools.CompileSQL(sMessage) + "' as MESSAGE");
                    oSbSQL.Append(" FROM DOC_INFO DI INNER JOIN    ");
                    oSbSQL.Append(" ( ");
                    oSbSQL.Append(" SELECT DISTINCT GENO_KEY ,LOGIN_NAME,FILTER_PROJECTS  FROM USERS_IN_GROUP UIG     ");
                    oSbSQL.Append(" INNER JOIN DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL NGP ON NGP.GROUP_CODE=UIG.GROUP_CODE     ");
                    oSbSQL.Append(" UNION  ");
                    oSbSQL.Append(" SELECT GENO_KEY,LOGIN_NAME,FILTER_PROJECTS  ");
                    oSbSQL.Append(" fROM  DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL NRP    ) RP ON RP.GENO_KEY=DI.GENO_KEY  ");
                    oSbSQL.Append(" INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=RP.LOGIN_NAME ");
                    oSbSQL.Append(" WHERE IDOC_ID =" + iDocID.ToString() + "     ");
                    oSbSQL.Append(" AND ISNULL(DI.ORDER_ID,0)<=0 ");
                }
                // The whole UNION runs as a single statement; its rows go straight into the
                // caller's oDsUsers, and its error text goes into rsErr.
                sSqlQueries[0] = oSbSQL.ToString();
                i = oTools.GetData(oTools.Native, sSqlQueries, ref oDsUsers, ref rsErr);
                if (i == 1)
                {
                    if (oDsUsers != null && oDsUsers.Tables.Count != 0 && oDsUsers.Tables[0].Rows.Count != 0)
                    {
                        // Merging works on a copy, so removing and adding rows does not change the
                        // original table that the index loop walks.
                        DataSet oTmpDtSet = oDsUsers.Copy();
                        DataTable dtListUsers = oTmpDtSet.Tables[0];
                        string sUserName = string.Empty, sActions = string.Empty;
                        // The bound is fixed from the original row count, and rows are read from
                        // the original, so rows appended to the copy are never revisited.
                        for (int i1 = oDsUsers.Tables[0].Rows.Count, i2 = 0; i2 < i1; i2++)
                        {
                            string sAct = string.Empty;
                            sUserName = oDsUsers.Tables[0].Rows[i2]["LOGIN_NAME"].ToString();
                            // Quotes in the login are doubled because the value is placed inside a
                            // DataTable.Select filter literal.
                            DataRow[] oFilteredRwDt = oTmpDtSet.Tables[0].Select("LOGIN_NAME = '" + sUserName.Replace("'", "''") + "'");
                            // Only logins with more than one row are merged; when a later original
                            // row has the same login, the filter finds just the merged row and
                            // skips it.
                            if (oFilteredRwDt.Length > 1)
                            {
                                DataRow oNewRwDt = oTmpDtSet.Tables[0].NewRow();
                                // The merged row takes all its columns from the first match; only
                                // ACTION is rebuilt. For example, rows (u1, 'Document Viewed') and
                                // (u1, 'Document Copied') become one row whose ACTION is 'Document
                                // Viewed,Document Copied'.
                                oNewRwDt.ItemArray = oFilteredRwDt[0].ItemArray;
                                foreach (DataRow dRws in oFilteredRwDt)
                                {
                                    if (sAct.Length > 0)
                                    {
                                        sAct += ",";
                                    }
                                    sAct += dRws["ACTION"].ToString();
                                    // Select returns an array, so removing these rows from the
                                    // table does not change the set being looped over.
                                    oTmpDtSet.Tables[0].Rows.Remove(dRws);
                                }
                                if (oNewRwDt != null)
                                {
                                    if (sAct.Length > 0)
                                    {
                                        oNewRwDt["ACTION"] = sAct;
                                    }
                                    // The merged row is appended at the end, so merged logins come
                                    // after the single-row logins in the result.
                                    oTmpDtSet.Tables[0].Rows.Add(oNewRwDt);
                                }
                                // Commits the removals and the added row, so the copied result
                                // holds only plain unchanged rows.
                                oTmpDtSet.AcceptChanges();
                            }
                        }
                        // oDsUsers is a ref parameter, so the caller receives this new merged
                        // DataSet in place of the one the query filled.
                        oDsUsers.Clear();
                        oDsUsers = oTmpDtSet.Copy();
                    }
                }
            }
            catch (Exception e)
            {
                // Logging is wrapped in its own try so that a failure while logging cannot escape;
                // rsErr is not set in this path.
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "");
                }
                catch { }
            }
            // After an exception, this returns whatever status the last completed GetData left in
            // i.
            return i;
        }
    }
}

/*
 * Fills in mail-related details for the documents of one transmittal and expands placeholders in a
 * mail message body. CollectProjectIDandTaskInfo takes the caller's document rows and adds order,
 * task, group, origin, client reference and previous transmittal columns to them in place. It
 * reads these through one batch of SQL statements sent via oTools.GetData, with a second batch
 * that reads DOC_INFO directly when the first finds no task rows. It then builds an encrypted,
 * URL-encoded key per document and asks the database function MAIL_MAPPING_LINKS for internal and
 * external anchor links. MappTransmittalPropertiestoMessage passes a message template through
 * oTools.CompileSQL and cUtilities.MailMessageInterpreter and writes the result back through its
 * ref argument.
 */
using System;
using System.Text;
using Shared;
using WMsg;
using Nucleus_GateWay;
using System.Data;
using System.Security.Cryptography;


namespace Utilities
{
    public partial class MailTools
    {
        /// <summary>
        /// Collect Project Id and Task Information
        /// </summary>
        private int CollectProjectIDandTaskInfo(DataSet oDsDocInfo, Int32 iTransIds, ref DataSet oDsRefDoc, ref string rsErr)
        {
            // Returns 1 on success and a negative value on failure, with rsErr holding the
            // message. Its main output is the first table of oDsDocInfo, which is changed in
            // place: columns are added if absent and matching rows are filled from the query
            // results.
            int iRet = -1;
            int iRetValue = -1;
            string sDocorderIDs = string.Empty;
            StringBuilder strQry = null;
            string[] SqlStmt = null;
            DataSet oDS = null;
            DataSet oDsSysMap = new DataSet();
            DataRow[] rowAlraro = null;
            DataRow[] rowRef = null;
            string sIP = string.Empty;
            string sExterIP = string.Empty;
            string sUserName = string.Empty;
            string sPassword = string.Empty;
            int iDocId = -1;
            try
            {

                // A null DataSet, one with no tables, or an empty first table stops the method
                // before any SQL is built, returning -1 with a catalogue message.
                if (oDsDocInfo == null || oDsDocInfo.Tables.Count == 0 || oDsDocInfo.Tables[0].Rows.Count == 0)
                {
                    rsErr = MsgManager.GetMessage("M_6755");
                    return iRet;
                }

                // Joins every IDOC_ID into a comma list for the IN clauses below; rows with IDs 42
                // and 43 give "42,43". Empty IDs are not skipped.
                for (int count = 0; count < oDsDocInfo.Tables[0].Rows.Count; count++)
                {

                    if (sDocorderIDs.Length == 0)
                        sDocorderIDs = oDsDocInfo.Tables[0].Rows[count]["IDOC_ID"].ToString();
                    else
                        sDocorderIDs = sDocorderIDs + "," + oDsDocInfo.Tables[0].Rows[count]["IDOC_ID"].ToString();
                }

                // The target columns are created before any lookup so the later row assignments
                // cannot fail on a missing column. Columns the caller already has are kept as they
                // are, along with their values.
                if (!oDsDocInfo.Tables[0].Columns.Contains("ORDER_NO"))
                    oDsDocInfo.Tables[0].Columns.Add("ORDER_NO", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("ORDER_NAME"))
                    oDsDocInfo.Tables[0].Columns.Add("ORDER_NAME", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("TASK_NAME"))
                    oDsDocInfo.Tables[0].Columns.Add("TASK_NAME", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("GROUP_DESC"))
                    oDsDocInfo.Tables[0].Columns.Add("GROUP_DESC", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("GROUP_CODE"))
                    oDsDocInfo.Tables[0].Columns.Add("GROUP_CODE", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("DOC_ORGIN_CODE"))
                    oDsDocInfo.Tables[0].Columns.Add("DOC_ORGIN_CODE", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("DESCR"))
                    oDsDocInfo.Tables[0].Columns.Add("DESCR", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("ORGIN_NAME_CODE"))
                    oDsDocInfo.Tables[0].Columns.Add("ORGIN_NAME_CODE", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("CLIENT_REF"))
                    oDsDocInfo.Tables[0].Columns.Add("CLIENT_REF", typeof(System.String));

                if (!oDsDocInfo.Tables[0].Columns.Contains("EXTERNAL_WEB_LINK"))
                    oDsDocInfo.Tables[0].Columns.Add("EXTERNAL_WEB_LINK", typeof(System.String));
                if (!oDsDocInfo.Tables[0].Columns.Contains("INTERNAL_WEB_LINK"))
                    oDsDocInfo.Tables[0].Columns.Add("INTERNAL_WEB_LINK", typeof(System.String));
                if (!oDsDocInfo.Tables[0].Columns.Contains("PREV_TRANS_REF_NO"))
                    oDsDocInfo.Tables[0].Columns.Add("PREV_TRANS_REF_NO", typeof(System.String));



                // With at least one row in the first table, the list always has content here, so
                // this branch runs for any input that passed the earlier check.
                if (sDocorderIDs.Length > 0)
                {

                    strQry = new StringBuilder();

                    // First result set: one row per linked object, holding task name, group,
                    // system code, origin and the previous transmittal reference. Later code reads
                    // results by table position, so the order of the SELECT statements in this
                    // batch must not change.
                    strQry.Append("*,SELECT WD.TASK_NAME,WO.OBJECT_ID,PGM.GROUP_DESC,OS.SYSTEM_CODE,  ");
                    strQry.Append("DM.DESCR AS DOC_ORGIN_CODE,");
                    // The origin name comes from one of four master tables, chosen by the origin
                    // code 0 to 3. Any other code gives NULL, which ToString later turns into an
                    // empty string.
                    strQry.Append("CASE  DOC_ORGIN_CODE WHEN 0 THEN CM.NAME WHEN 1 THEN VM.VENDOR_NAME WHEN 2 THEN OM.OTHER_UNIT_NAME  WHEN 3 THEN   DMS.DISPLN_NAME ");
                    strQry.Append(" END AS ORGIN_NAME_CODE,MST.TRANS_REF_NO AS PREV_TRANS_REF_NO FROM ");
                    strQry.Append(" ALRARO_HEADER WH LEFT OUTER JOIN ORDER_SYSTEM OS ON WH.ORDER_ID=OS.ORDER_ID ");
                    strQry.Append(" RIGHT  OUTER JOIN  ALRARO_DETAILS WD ON WH.ALRARO_ID=WD.ALRARO_ID AND WD.SYSTEM_ID=OS.ORD_SYS_ID ");
                    strQry.Append(" INNER JOIN ALRARO_OBJECTS WO ON WD.TASK_ID = WO.TASK_ID ");
                    strQry.Append(" LEFT JOIN DOC_ORG_MSTR DM ON DM.ID=WD.DOC_ORGIN_CODE ");
                    strQry.Append("LEFT JOIN  DISCIPLINE_MSTR DMS ON DMS.DISPLN_CODE = WD.ORGIN_NAME_CODE ");
                    strQry.Append("LEFT JOIN  VENDOR_HDR_MST VM ON VM.VENDOR_CODE = WD.ORGIN_NAME_CODE ");
                    strQry.Append("LEFT JOIN  CUSTOMER_MSTR CM ON CM.CUSTOMER_CODE = WD.ORGIN_NAME_CODE ");
                    strQry.Append("LEFT JOIN  OTHUNIT_HDR_MSTR OM ON OM.OTHER_UNIT_CODE = WD.ORGIN_NAME_CODE ");
                    strQry.Append(" LEFT OUTER JOIN PART_GROUP_MSTR PGM ON  OS.SYSTEM_CODE = PGM.GROUP_CODE ");

                    strQry.Append(" LEFT JOIN DOC_INFO AS DI ON DI.IDOC_ID = WO.OBJECT_ID ");

                    // Only detail rows belonging to transmittal iTransIds are kept, so a document
                    // linked to an object but not sent in this transmittal gets no row here.
                    strQry.Append(" INNER JOIN TRANS_DOC_DET ON  DI.IDOC_ID=TRANS_DOC_DET.IDOC_ID AND TRANS_DOC_DET.TRANS_ID=" + iTransIds.ToString() + " ");
                    // MST merges current and revision rows, and is matched on both IDOC_ID and
                    // INT_REV_NO. This yields the previous transmittal reference of the exact
                    // revision included in this transmittal.
                    strQry.Append(" LEFT JOIN (SELECT INT_REV_NO,TM_PRE1.TRANS_REF_NO,IDOC_ID  FROM DOC_INFO DI LEFT JOIN TRANSMITTAL_MST TM_PRE1 ON TM_PRE1.TRANS_ID = DI.PREV_TRANS_ID ");
                    strQry.Append(" UNION ALL SELECT INT_REV_NO,TM_PRE2.TRANS_REF_NO,IDOC_ID   FROM DOC_INFO_REV DIR LEFT JOIN TRANSMITTAL_MST TM_PRE2 ON TM_PRE2.TRANS_ID = DIR.PREV_TRANS_ID)MST ");
                    strQry.Append(" ON TRANS_DOC_DET.IDOC_ID = MST.IDOC_ID AND TRANS_DOC_DET.INT_REV_NO = MST.INT_REV_NO ");
                    strQry.Append(" WHERE WO.OBJECT_ID IN(" + sDocorderIDs + ") AND OBJECT_TYPE =0 AND LINK_TYPE = 0 ;");


                  
                        // Second result set, table 1: order number and description for each
                        // document, matched through DOC_INFO.ORDER_ID.
                        strQry.Append(" SELECT OM.ORDER_NO,OM.ORDER_DESCRIPTION,DI.IDOC_ID FROM ORDER_MASTER OM ");
                        strQry.Append(" INNER JOIN DOC_INFO DI ON DI.ORDER_ID = OM.ORDER_ID ");
                        strQry.Append(" WHERE DI.IDOC_ID IN(" + sDocorderIDs + ");");


                    // Third result set, table 2: the server IP addresses for oTools.ServerID. The
                    // lookups below read only tables 0, 1 and 3.
                    strQry.Append("SELECT SERVER_INTERNAL_IP, SERVER_EXTERNAL_IP FROM SERVER_MST WHERE SERVER_ID =" + oTools.ServerID.ToString() + ";");
                    // Fourth result set, table 3: CLIENT_REF from DOC_INFO. When that is NULL,
                    // ISNULL falls back to the highest revision in DOC_INFO_REV for documents of
                    // this transmittal that also appear in another transmittal.
                    strQry.Append(" SELECT    TD.IDOC_ID,ISNULL(DI1.CLIENT_REF , DI2.CLIENT_REF ) CLIENT_REF ");
                    strQry.Append(" FROM TRANS_DOC_DET  TD ");
                    strQry.Append(" INNER JOIN DOC_INFO DI1 ON  DI1.IDOC_ID=TD.IDOC_ID ");
                    strQry.Append(" LEFT JOIN (");
                    strQry.Append(" SELECT DIR.IDOC_ID,MAX(DIR.INT_REV_NO) INT_REV_NO FROM DOC_INFO_REV DIR ");
                    strQry.Append(" INNER JOIN TRANS_DOC_DET TD1 ON TD1.IDOC_ID=DIR.IDOC_ID ");
                    strQry.Append(" INNER JOIN TRANSMITTAL_MST TM1 ON  TM1.TRANS_ID = TD1.TRANS_ID ");
                    strQry.Append(" WHERE TM1.TRANS_ID<>" + iTransIds.ToString() + "AND ");
                    strQry.Append("DIR.IDOC_ID IN (SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID=" + iTransIds.ToString() + ")");
                    strQry.Append(" GROUP BY DIR.IDOC_ID ");
                    strQry.Append(" ) A ON A.IDOC_ID=TD.IDOC_ID   ");
                    strQry.Append(" LEFT JOIN DOC_INFO_REV DI2 ON  DI2.IDOC_ID=A.IDOC_ID  AND DI2.INT_REV_NO=A.INT_REV_NO ");
                    strQry.Append(" WHERE  TD.TRANS_ID= " + iTransIds.ToString());

                    SqlStmt = new string[1];
                    SqlStmt[0] = strQry.ToString();

                    // All statements go as one string in a single call, so oDS receives one table
                    // per SELECT, in order.
                    iRet = oTools.GetData(oTools.Native, SqlStmt, ref oDS, ref sErr);
                    // The method returns early only when the call fails and also reports text. A
                    // failure code with an empty sErr lets processing continue with whatever oDS
                    // holds.
                    if (iRet != (int)WBizLogics.ReturnCode.ret_db_SUCCESS && sErr.Length > 0)
                    {
                        rsErr = sErr.ToString();
                        return iRetValue;
                    }
                    // Fallback for when the query succeeded but found no task rows. It rebuilds
                    // the same four-statement batch, taking origin and system directly from
                    // DOC_INFO and using an empty TASK_NAME, so the table positions stay the same.
                    if (oDS != null && oDS.Tables.Count >0 && oDS.Tables[0].Rows.Count == 0)
                    {

                        strQry = new StringBuilder();

                        strQry.Append("*,SELECT '' AS TASK_NAME,DI.IDOC_ID AS OBJECT_ID,PGM.GROUP_DESC,OS.SYSTEM_CODE,DM.DESCR AS DOC_ORGIN_CODE,  ");
                        strQry.Append(" CASE  DM.ID WHEN 0 THEN CM.NAME WHEN 1 THEN VM.VENDOR_NAME WHEN 2 THEN OM.OTHER_UNIT_NAME  WHEN 3 THEN  DMS.DISPLN_NAME  END AS ORGIN_NAME_CODE,MST.TRANS_REF_NO AS PREV_TRANS_REF_NO ");
                        strQry.Append(" FROM  DOC_INFO DI  ");
                        strQry.Append(" LEFT JOIN DOC_ORG_MSTR DM ON DM.ID=DI.DOC_ORIGIN_TYPE ");
                        strQry.Append(" LEFT JOIN  DISCIPLINE_MSTR DMS ON DMS.DISPLN_CODE = DI.DOC_ORIGIN LEFT JOIN  VENDOR_HDR_MST VM ON VM.VENDOR_CODE = DI.DOC_ORIGIN  ");
                        strQry.Append(" LEFT JOIN  CUSTOMER_MSTR CM ON CM.CUSTOMER_CODE = DI.DOC_ORIGIN LEFT JOIN  OTHUNIT_HDR_MSTR OM ON OM.OTHER_UNIT_CODE = DI.DOC_ORIGIN  ");
                        
                        
                        // The system is matched on both ORDER_ID and SYSTEM_ID of the document, as
                        // the first query did through the header and detail rows.
                        strQry.Append(" LEFT OUTER JOIN ORDER_SYSTEM OS ON DI.ORDER_ID=OS.ORDER_ID AND DI.SYSTEM_ID=OS.ORD_SYS_ID ");
                        strQry.Append(" LEFT OUTER JOIN PART_GROUP_MSTR PGM ON  OS.SYSTEM_CODE = PGM.GROUP_CODE ");
                        strQry.Append(" INNER JOIN TRANS_DOC_DET ON  DI.IDOC_ID=TRANS_DOC_DET.IDOC_ID AND TRANS_DOC_DET.TRANS_ID=" + iTransIds.ToString() + " ");
                        strQry.Append(" LEFT JOIN (SELECT INT_REV_NO,TM_PRE1.TRANS_REF_NO,IDOC_ID  FROM DOC_INFO DI LEFT JOIN TRANSMITTAL_MST TM_PRE1 ON TM_PRE1.TRANS_ID = DI.PREV_TRANS_ID ");
                        strQry.Append(" UNION ALL SELECT INT_REV_NO,TM_PRE2.TRANS_REF_NO,IDOC_ID   FROM DOC_INFO_REV DIR LEFT JOIN TRANSMITTAL_MST TM_PRE2 ON TM_PRE2.TRANS_ID = DIR.PREV_TRANS_ID)MST ");
                        strQry.Append(" ON TRANS_DOC_DET.IDOC_ID = MST.IDOC_ID AND TRANS_DOC_DET.INT_REV_NO = MST.INT_REV_NO ");
                        strQry.Append(" WHERE DI.IDOC_ID IN(" + sDocorderIDs + ");");

                       


                        strQry.Append(" SELECT OM.ORDER_NO,OM.ORDER_DESCRIPTION,DI.IDOC_ID FROM ORDER_MASTER OM ");
                        strQry.Append(" INNER JOIN DOC_INFO DI ON DI.ORDER_ID = OM.ORDER_ID ");
                        strQry.Append(" WHERE DI.IDOC_ID IN(" + sDocorderIDs + ");");
                        

                        strQry.Append("SELECT SERVER_INTERNAL_IP, SERVER_EXTERNAL_IP FROM SERVER_MST WHERE SERVER_ID =" + oTools.ServerID.ToString() + ";");
                        strQry.Append(" SELECT    TD.IDOC_ID,ISNULL(DI1.CLIENT_REF , DI2.CLIENT_REF ) CLIENT_REF ");
                        strQry.Append(" FROM TRANS_DOC_DET  TD ");
                        strQry.Append(" INNER JOIN DOC_INFO DI1 ON  DI1.IDOC_ID=TD.IDOC_ID ");
                        strQry.Append(" LEFT JOIN (");
                        strQry.Append(" SELECT DIR.IDOC_ID,MAX(DIR.INT_REV_NO) INT_REV_NO FROM DOC_INFO_REV DIR ");
                        strQry.Append(" INNER JOIN TRANS_DOC_DET TD1 ON TD1.IDOC_ID=DIR.IDOC_ID ");
                        strQry.Append(" INNER JOIN TRANSMITTAL_MST TM1 ON  TM1.TRANS_ID = TD1.TRANS_ID ");
                        strQry.Append(" WHERE TM1.TRANS_ID<>" + iTransIds.ToString() + "AND ");
                        strQry.Append("DIR.IDOC_ID IN (SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID=" + iTransIds.ToString() + ")");
                        strQry.Append(" GROUP BY DIR.IDOC_ID ");
                        strQry.Append(" ) A ON A.IDOC_ID=TD.IDOC_ID   ");
                        strQry.Append(" LEFT JOIN DOC_INFO_REV DI2 ON  DI2.IDOC_ID=A.IDOC_ID  AND DI2.INT_REV_NO=A.INT_REV_NO ");
                        strQry.Append(" WHERE  TD.TRANS_ID= " + iTransIds.ToString());
                        SqlStmt = new string[1];
                        SqlStmt[0] = strQry.ToString();

                        // Overwrites oDS with the fallback results. Its error handling matches the
                        // first call.
                        iRet = oTools.GetData(oTools.Native, SqlStmt, ref oDS, ref sErr);
                        if (iRet != (int)WBizLogics.ReturnCode.ret_db_SUCCESS && sErr.Length > 0)
                        {
                            rsErr = sErr.ToString();
                            return iRetValue;
                        }

                    }

                    // For each caller row, only the first matching result row is copied, so
                    // duplicate object rows from the joins do not multiply values.
                    if (oDS != null && oDS.Tables.Count >0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        for (int row = 0; row < oDsDocInfo.Tables[0].Rows.Count; row++)
                        {
                            // The filter is built from the numeric ID, for example "OBJECT_ID=42".
                            // An IDOC_ID that is not an integer makes Convert.ToInt32 throw, and
                            // control passes to the catch block.
                            rowAlraro = oDS.Tables[0].Select("OBJECT_ID=" + Convert.ToInt32(oDsDocInfo.Tables[0].Rows[row]["IDOC_ID"].ToString()));
                            if (rowAlraro != null && rowAlraro.Length > 0)
                            {
                                oDsDocInfo.Tables[0].Rows[row]["TASK_NAME"] = rowAlraro[0]["TASK_NAME"].ToString();
                                oDsDocInfo.Tables[0].Rows[row]["GROUP_DESC"] = rowAlraro[0]["GROUP_DESC"].ToString();

                                oDsDocInfo.Tables[0].Rows[row]["GROUP_CODE"] = rowAlraro[0]["SYSTEM_CODE"].ToString();
                                oDsDocInfo.Tables[0].Rows[row]["DOC_ORGIN_CODE"] = rowAlraro[0]["DOC_ORGIN_CODE"].ToString();
                                oDsDocInfo.Tables[0].Rows[row]["ORGIN_NAME_CODE"] = rowAlraro[0]["ORGIN_NAME_CODE"].ToString();
                                oDsDocInfo.Tables[0].Rows[row]["PREV_TRANS_REF_NO"] = rowAlraro[0]["PREV_TRANS_REF_NO"].ToString();

                            }

                        }

                    }
                    // Table 3 is read only when at least four tables came back, so a shorter
                    // result leaves CLIENT_REF unset rather than throwing.
                    if (oDS != null && oDS.Tables.Count > 3 && oDS.Tables[3].Rows.Count > 0)
                    {
                        for (int row = 0; row < oDsDocInfo.Tables[0].Rows.Count; row++)
                        {
                            rowAlraro = oDS.Tables[3].Select("IDOC_ID=" + Convert.ToInt32(oDsDocInfo.Tables[0].Rows[row]["IDOC_ID"].ToString()));
                            if (rowAlraro != null && rowAlraro.Length > 0)
                            {
                                oDsDocInfo.Tables[0].Rows[row]["CLIENT_REF"] = rowAlraro[0]["CLIENT_REF"].ToString();
                            }
                        }
                    }

                    // Fills ORDER_NO and ORDER_NAME from table 1. ORDER_NAME takes the
                    // ORDER_DESCRIPTION column.
                    if (oDS != null && oDS.Tables.Count>1 && oDS.Tables[1].Rows.Count > 0)
                    {
                        for (int row = 0; row < oDsDocInfo.Tables[0].Rows.Count; row++)
                        {
                            rowAlraro = oDS.Tables[1].Select("IDOC_ID=" + Convert.ToInt32(oDsDocInfo.Tables[0].Rows[row]["IDOC_ID"].ToString()));
                            if (rowAlraro != null && rowAlraro.Length > 0)
                            {
                                oDsDocInfo.Tables[0].Rows[row]["ORDER_NO"] = rowAlraro[0]["ORDER_NO"].ToString();
                                oDsDocInfo.Tables[0].Rows[row]["ORDER_NAME"] = rowAlraro[0]["ORDER_DESCRIPTION"].ToString();
                            }
                        }
                    }
                    // A single statement that accumulates one SELECT per document, joined by
                    // UNION, so every link is fetched in one round trip.
                    SqlStmt = new string[1];
                    SqlStmt[0] = string.Empty;

                    // cUtilities receives oTools by reference and supplies the URL encoding used
                    // for each document key.
                    cUtilities oUtilities = new cUtilities(ref oTools);
                    for (int row = 0; row < oDsDocInfo.Tables[0].Rows.Count; row++)
                    {

                        // iDocId, iRetValue and sUserName are reset on each pass so that values
                        // from a previous document do not carry over.
                        iDocId = -1;

                        iRetValue = -1;
                        sUserName = string.Empty;
                        string sQueryAppendURL = string.Empty;

                        // If IDOC_ID does not parse, TryParse leaves iDocId at 0, and the row gets
                        // no link.
                        Int32.TryParse(oDsDocInfo.Tables[0].Rows[row]["IDOC_ID"].ToString(), out iDocId);
                        if (iDocId > 0)
                        {

                            // Builds the plain key, for example IDOC_ID 42, INT_REV_NO 3,
                            // VERSION_NO 1 gives
                            // "DocumnetID=42_ATOM_RevisionNo=3_ATOM_GenoKey=-1_ATOM_ViewID=-1_ATOM_VersionNo=1".
                            // The key name is spelled as written, and any consumer has to match it
                            // exactly.
                            sQueryAppendURL = "DocumnetID=" + oDsDocInfo.Tables[0].Rows[row]["IDOC_ID"]?.ToString() + "_ATOM_RevisionNo=" + oDsDocInfo.Tables[0].Rows[row]["INT_REV_NO"]?.ToString() 
                               + "_ATOM_GenoKey=-1" + "_ATOM_ViewID=-1" + "_ATOM_VersionNo=" + oDsDocInfo.Tables[0].Rows[row]["VERSION_NO"]?.ToString();

                            // sUserName holds the encrypted key here, not a user name. The
                            // encrypted text is then URL-encoded into Citim.
                            iRetValue = Cryptography.Encrypt_String(sQueryAppendURL, ref sUserName, ref sErr);
                            string Citim = string.Empty;
                            // A row whose encoding does not succeed adds nothing to the batch, so
                            // it keeps empty link columns.
                            if (oUtilities.EnCodeURL(sUserName, ref Citim, ref sErr) == NucleusEnumerators.ReturnCode_Nucleus.Success)
                            {

                                // " UNION " is added only after the first SELECT, so two documents
                                // give "SELECT 42 … UNION SELECT 43 …".
                                if (SqlStmt[0] != null && SqlStmt[0].Trim().Length > 0)
                                        SqlStmt[0] = SqlStmt[0] + " UNION ";

                                    // Single quotes in the encoded key are doubled so it fits
                                    // inside the N'…' literal. The second argument is fixed at 0,
                                    // and oTools.LogOnServerID is passed as the server.
                                    SqlStmt[0] = SqlStmt[0] + String.Format(@"SELECT {0} AS IDOC_ID, 
                                                DBO.MAIL_MAPPING_LINKS('INTERNAL_WEB_LINK',{1},{2},{0},N'{3}') AS INTERNAL_WEB_LINK,
                                                DBO.MAIL_MAPPING_LINKS('EXTERNAL_WEB_LINK',{1},{2},{0},N'{3}') AS EXTERNAL_WEB_LINK",
                                      iDocId, 0, oTools.LogOnServerID, (Citim ?? string.Empty).Replace("'", "''"));

                               

                            }
                        }
                    }
                    if (SqlStmt != null && SqlStmt.Length > 0 &&  SqlStmt[0] != null)
                    {
                        // The same "*," prefix as the earlier batches is placed in front of the
                        // combined statement before it is sent.
                        SqlStmt[0] = "*," + SqlStmt[0];
                  
                        // Results go into oDsSysMap, a separate DataSet, so oDS and its task data
                        // stay available.
                        iRet = oTools.GetData(oTools.Native, SqlStmt, ref oDsSysMap, ref sErr);
                        if (iRet != (int)WBizLogics.ReturnCode.ret_db_SUCCESS && sErr.Length > 0)
                            {
                                rsErr = sErr.ToString();
                                return iRetValue;
                            }

                        string sLink = string.Empty;
                        if (oDsSysMap != null && oDsSysMap.Tables.Count > 0 && oDsSysMap.Tables[0].Rows.Count > 0)
                        {

                            for (int row = 0; row < oDsDocInfo.Tables[0].Rows.Count; row++)
                            {
                                iDocId = -1;
                                iDocId = oTools.ConvertToInt(oDsDocInfo.Tables[0].Rows[row]["IDOC_ID"].ToString());
                                if (iDocId > 0)
                                {
                                    // The link rows are matched by IDOC_ID, and only the first
                                    // match is used.
                                    rowAlraro = oDsSysMap.Tables[0].Select("IDOC_ID =" + iDocId);
                                    if (rowAlraro.Length > 0)
                                    {                                     
                                        sLink = rowAlraro[0]["INTERNAL_WEB_LINK"].ToString();
                                        // Only values containing "<a href" are used. Appending
                                        // "\"> " and DOC_NO closes the href attribute and opening
                                        // tag, and makes the document number the visible link
                                        // text. Values without that marker leave the column
                                        // unchanged.
                                        if (sLink.Trim().Length > 0 && sLink.ToString().Contains("<a href"))
                                        {
                                            sLink = sLink + "\"> " + oDsDocInfo.Tables[0].Rows[row]["DOC_NO"].ToString();
                                            oDsDocInfo.Tables[0].Rows[row]["INTERNAL_WEB_LINK"] = sLink;
                                        }
                                        // The external link is handled the same way,
                                        // independently, so a row can end up with only one of the
                                        // two links.
                                        sLink = rowAlraro[0]["EXTERNAL_WEB_LINK"].ToString();
                                        if (sLink.Trim().Length > 0 && sLink.ToString().Contains("<a href"))
                                        {
                                            sLink = sLink + "\"> " + oDsDocInfo.Tables[0].Rows[row]["DOC_NO"].ToString();
                                            oDsDocInfo.Tables[0].Rows[row]["EXTERNAL_WEB_LINK"] = sLink;
                                        }

                                    }
                                }
                            }

                            // Commits every change made to the caller's DataSet, including the
                            // earlier column fills. This runs only when the link query returned
                            // rows.
                            oDsDocInfo.AcceptChanges();

                        }

                    }
                }
                // Success is 1 whether or not any row matched a lookup.
                iRet = 1;
                return iRet;

            }
            catch (Exception ex)
            {
                // Logging sits in its own try so that a logging failure cannot replace the
                // original exception's message in rsErr.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " MailTools");
                }
                catch
                {

                }
                rsErr = ex.Message;
                return iRetValue;
            }
            finally
            {

            }

        }

        /// <summary>
        /// Mapp Transmittal  Properties to Message
        /// </summary>
        /// <param name="iID"> IDOC ID</param>
        private int MappTransmittalPropertiestoMessage(int iID, ref string sMessage, ref string rsErr, Int32 iObject_Type)
        {


            // Expands a mail template for object iID of type iObject_Type, replacing sMessage only
            // when the interpreter produces a non-empty result. It returns 1 on success. An empty
            // sMessage returns -1 at once and leaves rsErr untouched. Any other failure returns -1
            // with rsErr set.
            cUtilities oUtilities = new cUtilities(ref oTools);
            string sJMSMessage = string.Empty;
            string[] SqlStmt = null;
            int iRet = -1;
            int iRetValue = -1;
            string sProCodes = string.Empty;
            DataSet oDs = new DataSet();
            string[] strotherUnitStmt = null;
            string sAlraroIds = string.Empty;

            string sOrgCodes = string.Empty;


            try
            {
                if (sMessage.Length == 0) return iRetValue;

                strotherUnitStmt = new string[1];
                SqlStmt = new string[1];
                // The template goes into a one-element array because MailMessageInterpreter takes
                // and returns the statement by reference.
                SqlStmt[0] = oTools.CompileSQL(sMessage);

                // Any "Sender''s" in the compiled text is turned back into "Sender's". Other
                // doubled quotes are left as they are.
                if (SqlStmt[0].ToString().Contains("Sender''s")) SqlStmt[0] = SqlStmt[0].Replace("Sender''s", "Sender's");

                // The server ID comes from oTools, and the two trailing arguments are fixed at 0.
                // A non-success code is turned into an exception carrying the interpreter's
                // message, which the catch block below copies into rsErr.
                if (oUtilities.MailMessageInterpreter(ref SqlStmt, iObject_Type, iID, ref sJMSMessage, oTools.ServerID,0,0) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(sJMSMessage);
                }

                // An empty result keeps the original sMessage rather than blanking the mail body.
                if (SqlStmt[0].Length > 0)
                {
                    sMessage = SqlStmt[0];

                }

                iRet = 1;
                return iRet;
            }
            catch (Exception ex)
            {
                // Every failure, including the interpreter's, ends here. iRet is still -1 at that
                // point.
                rsErr = ex.Message;
                return iRet;
            }
            finally
            {

            }
        }

    }
}

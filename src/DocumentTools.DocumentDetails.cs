/*
 * Reads, updates and removes document records and their associated documents, whose numbers take
 * the form prefix + '/CC/' + count. It does this by building SQL that oTools.GetData and
 * oTools.ExecuteSQL run, or by handing work to cDocument and FileManager. GetClientCommentDocNo
 * and UpdateAssoDocNumber choose a prefix from a client reference, an order number or nothing, and
 * CheckDocNumberAvailability returns the next unused numeric suffix for it. UpdateAssoDocNumber
 * also reads the class field iClientcomment to choose between sending a modification mail and
 * writing the number back into the caller's dataset. The DataTable overload of Remove_Associated
 * calls the single-id overload once per row. Most methods return 1 on success and -1 on failure,
 * with text in a ref error string.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Utilities;
using Shared;
using FileManager;
using Nucleus_GateWay;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
namespace Utilities
{
    public partial class DocumentTools
    {
        #region Get Document Details.
        /// <summary>
        /// Loads detail data for one document into roDs. With bCallFromTransaction true it runs one
        /// wide SQL join itself. Otherwise it reads the document's INT_REV_NO and asks
        /// cDocument.GetDocumentDetails for the DocDocNo property of that revision. roDs is filled
        /// by different code on each path, so its columns need not match between the two.
        /// </summary>
        public int Get_DocumentDetails(Int32 viDocID, ref DataSet roDs, ref string rsErr, bool bCallFromTransaction = false)
        {
            // iRetValue tracks the last data call. Function_RetValue is what the method returns,
            // and it turns to 1 only at the end when iRetValue is 1.
            Int32 iRetValue = -1;
            Int32 Function_RetValue = -1;
            string[] sSql = new string[1];
            DataSet oDsRevNo = null;
            int iRevisionNo = -1;
            string sREv_NO = string.Empty;
            string sINT_DOC_NO = string.Empty;
            List<Shared.NucleusEnumerators.Document.DocumentProperties> listDocumentProperty;
            cDocument oDocument;
            NucleusEnumerators.ReturnCode_Nucleus ReturnCode;

            try
            {
                if (bCallFromTransaction == true)
                {
                    // The join keys on DOC_INFO.IDOC_ID and pulls in file, status, order,
                    // lifecycle, genealogy, template and correspondence columns. FILE_ICONS is
                    // derived: when FILE_INDEX.COUT_BY is null or empty the file type is used, or
                    // '.UNKNOWN' if that is empty too; otherwise it is '.CHECKOUTICON'. The result
                    // is upper-cased, so an empty COUT_BY with FILE_TYPE '.dwg' gives '.DWG'.
                    // INTR_STAT_DESC prefers the order-specific status text over the INT_STAT_MSTR
                    // one. Because the correspondence tables are outer-joined, a document with
                    // several correspondence detail rows yields several rows despite DISTINCT.
                    sSql[0] = "*, "+
                        "SELECT DISTINCT DOC_INFO.IDOC_ID, " +
                        "DOC_INFO.INT_REV_NO," +
                        "DOC_INFO.REV_NO_INDEX, " +
                        "DOC_INFO.DOC_NO, " +
                        "DOC_INFO.REV_NO_VALUE, " +
                        "DOC_INFO.VERSION_NO, " +
                        "DOC_INFO.REV_REQ," +
                        "APPROV_STAT_MSTR.DESCRIPTION, " +
                        "DOC_INFO.CLIENT_DOC_NO, " +
                        "DOC_INFO.VENDOR_DOC_NO," +
                        "DOC_INFO.APP_STAT_CODE," +
                        "DOC_INFO.CLIENT_REF," +
                        "DOC_INFO.RECIVE_BACK_ON, " +
                        "DOC_INFO.DOC_DESCRIPTION, " +
                        "FILE_INDEX.ORIGINAL_F_NAME, " +
                        "DOC_INFO.FILE_ID, " +
                        "DOC_INFO.SHEET_NO, " +
                        "DOC_INFO.SHEET_SIZE, " +
                        "DOC_INFO.NO_OF_SHEETS, " +
                        "FILE_INDEX.COUT_BY, " +
                        "FILE_INDEX.COUT_ON, " +
                        "FILE_INDEX.COUT_MCID, " +
                        "FILE_INDEX.COUT_PATH, " +
                        "FILE_INDEX.COUT_COMMENT, " +
                        "FILE_INDEX.CIN_PATH, " +
                        "FILE_INDEX.CIN_COMMENT, " +
                        "DOC_INFO.DOC_STATUS, " +
                        "FILE_INDEX.FILE_TYPE," +
                        "UPPER(CASE ISNULL(FILE_INDEX.COUT_BY,'') " +
                        "WHEN '' THEN (CASE ISNULL(FILE_INDEX.FILE_TYPE,'') WHEN '' " +
                        "THEN '.UNKNOWN' ELSE FILE_INDEX.FILE_TYPE END) " +
                        "ELSE '.CHECKOUTICON' END) AS FILE_ICONS," +
                        "FILE_INDEX.DOC_TYPE,DOC_INFO.AUTOCAD_SPACE," +
                        "REV_SERIES_DTL_MSTR.INTERNAL_REV_NO as LCS_REV_NO, " +
                        "DOC_INFO.ORDER_ID, " +
                        "DOC_INFO.SRV_ID, " +
                        "DOC_INFO.REV_SERIES_ID, " +
                        "DOC_INFO.CREATED_BY, " +
                        "DOC_INFO.CREATED_ON, " +
                        "DOC_INFO.APPROVED_BY, " +
                        "DOC_INFO.APPROVED_ON, " +
                        "DOC_INFO.RELEASED_BY, " +
                        "DOC_INFO.RELEASED_ON, " +
                        "DOC_INFO.LAST_EDITED_BY, " +
                        "DOC_INFO.LAST_EDITED_ON,  " +
                        "DOC_INFO.GENO_KEY, " +
                        "DOC_ORG_MSTR.CODE, " +
                        "DOC_ORG_MSTR.DESCR AS DOC_ORG_DESC, " +
                        "DOC_SIZE_MSTR.SHT_SIZE, " +
                        "DOC_SIZE_MSTR.SHT_DESC," +
                        "GENEALOGY.GENEALOGY_STRING, " +
                        "DOC_INFO.ASSOCIATION_STATUS, " +
                        "ORDER_MASTER.ORDER_NO, " +
                        "ORDER_MASTER.ORDER_DESCRIPTION, " +
                        "ORDER_MASTER.ORDER_SHORT_DESCRIPTION," +
                        "LIFECYCLE_STATUS_MASTER.STATUS_DESC ," +
                        "DOC_INFO.LCS_CODE, " +
                        "DOC_INFO.INT_APPR_STATUS_CODE," +
                        "DOC_INFO.APR_REQ_CODE," +
                        "DOC_APR_REQ_CODES_MSTR.APR_REQ_DESC," +
                        "DOC_INFO.EXPECTED_RCPT_DATE, " +
                        "DOC_INFO.REV_REQ_INTERNAL," +
                        "ISNULL(ORDER_INT_STATUS_CODES.INT_STATUS_DESC,"+
                        "INT_STAT_MSTR.INTR_STAT_DESC) AS INTR_STAT_DESC "+
                        " ,INT_STAT_MSTR.REVISION_REQUIRED, " +
                        "DOC_INFO.EXT_AGENCY_TRN_NO ," +
                        "DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE," +
                        "DOC_INFO.IS_PUBLISHED ," +
                        "DOC_CORRESPONDENCE.REPLY_REQUIRED," +
                        "DOC_CORRESPONDENCE.EXPECTED_REPLY_RECEIPT_DATE ," +
                        "DOC_CORRESPONDENCE_DET.CORR_ID, " +
                        "DOC_CORRESPONDENCE.CORR_RECEIPT_DATE," +
                        "DOC_CORRESPONDENCE.TO_BE_REPLIED_BY," +
                        "DOC_CORRESPONDENCE.EXPECTED_REPLY_DATE , " +
                        "DOC_CORRESPONDENCE_DET.GROUP_CORR_ID," +
                        "DOC_CORRESPONDENCE_DET.GROUP_CAPTION," +
                        "DOC_CORRESPONDENCE.MAIL_DIRECTION, " +
                        "DOC_CORRESPONDENCE.REPLY_STATUS," +
                        "(SELECT TOP 1 TASK_ID FROM ALRARO_OBJECTS WHERE ALRARO_OBJECTS.OBJECT_ID = "+
                        "DOC_INFO.IDOC_ID) TASK_ID, " +
                        "DOC_INFO.TEMPLATE_ID,"+
                        "TEMPLATE_HDR.TEMPLATE_NAME,"+
                        "DOC_CORRESPONDENCE.REPLAY_RECEIPT_DATE,"+
                        "DOC_CORRESPONDENCE.REPLAY_EXPECTED_FROM,"+
                        "DOC_CORRESPONDENCE.CORR_ISSUE_DATE, " +
                        "DOC_CORRESPONDENCE.REPLY_RECEIVED_BY,"+
                        "DOC_CORRESPONDENCE.LETTER_DATE, " +
                        "DOC_INFO.USER_REV_SERIES_ID LCS_REV_SERIES_ID, " +
                        " DOC_INFO.USER_REV_NO_VALUE,"+
                        "DOC_INFO.USER_REV_NO_STATUS , "+
                        "DOC_INFO.END_OF_LIFE,"+
                        "DOC_INFO.OBSOLETE_BY,"+
                        "DOC_INFO.OBSOLETE_ON, "+
                        "DOC_INFO.STATUS_ON_OBSOLETE,"+
                        "DOC_INFO.OBSOLETE_COMMENTS,"+
                        "DOC_INFO.REVOKED_BY,"+
                        "DOC_INFO.REVOKED_ON,"+
                        "DOC_INFO.REVOKE_COMMENTS"+
                        " FROM " +
                        " DOC_INFO " +
                        "INNER JOIN FILE_INDEX ON DOC_INFO.FILE_ID = FILE_INDEX.FILE_ID "+
                        "LEFT OUTER JOIN DOC_APR_REQ_CODES_MSTR on DOC_INFO.APR_REQ_CODE=DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE "+
                        "LEFT OUTER JOIN INT_STAT_MSTR on DOC_INFO.INT_APPR_STATUS_CODE=INT_STAT_MSTR.INTR_STAT_CODE  "+
                        " LEFT OUTER JOIN ORDER_INT_STATUS_CODES ON ORDER_INT_STATUS_CODES.ORDER_ID="+
                        "DOC_INFO.ORDER_ID AND ORDER_INT_STATUS_CODES.INT_STATUS_CODE=DOC_INFO.INT_APPR_STATUS_CODE  "+
                        " LEFT OUTER JOIN " +
                        " DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY "+
                        "LEFT OUTER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY "+
                        "LEFT OUTER JOIN DOC_ORG_MSTR ON DP_LEVEL_DOC.DOC_ORIGIN_CODE = DOC_ORG_MSTR.ID "+
                        "LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE "+
                        "LEFT OUTER JOIN ORDER_MASTER ON DOC_INFO.ORDER_ID = ORDER_MASTER.ORDER_ID "+
                        "LEFT OUTER JOIN REV_SERIES_HDR_MST ON DOC_INFO.REV_SERIES_ID = REV_SERIES_HDR_MST.REV_SERIES_ID "+
                        "LEFT OUTER JOIN LIFECYCLE_STATUS_MASTER ON DOC_INFO.LCS_CODE = LIFECYCLE_STATUS_MASTER.STATUS_CODE "+
                        "LEFT OUTER JOIN APPROV_STAT_MSTR ON APPROV_STAT_MSTR.APP_STAT_CODE =DOC_INFO.APP_STAT_CODE " +
                        "LEFT OUTER JOIN DOC_CORRESPONDENCE ON DOC_INFO.IDOC_ID = " +
                        "DOC_CORRESPONDENCE.IDOC_ID "+
                        "LEFT OUTER JOIN TEMPLATE_HDR ON DOC_INFO.TEMPLATE_ID = TEMPLATE_HDR.TEMPLATE_ID "+
                        "LEFT OUTER JOIN USER_MSTR ON USER_MSTR.LOGIN_NAME = DOC_CORRESPONDENCE.REPLY_RECEIVED_BY " +
                        "LEFT OUTER JOIN DOC_CORRESPONDENCE_DET ON DOC_CORRESPONDENCE_DET.CORR_ID = " +
                        "DOC_CORRESPONDENCE.CORR_ID "+
                        "LEFT OUTER JOIN REV_SERIES_DTL_MSTR ON DOC_INFO.USER_REV_SERIES_ID=REV_SERIES_DTL_MSTR.REV_SERIES_ID AND REV_SERIES_DTL_MSTR.EXTERNAL_REV_NO=DOC_INFO.USER_REV_NO_VALUE " +
                        "WHERE " +
                        "DOC_INFO.IDOC_ID = " + viDocID + "";
                    
                    // roDs receives the join result directly. LCS_REV_NO is matched on the user
                    // revision series and on EXTERNAL_REV_NO equal to USER_REV_NO_VALUE. TASK_ID
                    // is a TOP 1 with no ORDER BY, so it may be any matching task.
                    iRetValue = oTools.GetData(oTools.Native, sSql, ref roDs, ref rsErr);
                }
                else
                {
                    // Only the current internal revision number is read first on this path,
                    // because cDocument.GetDocumentDetails needs it alongside the document id.
                    oDsRevNo = new DataSet();
                    sSql[0] = "*,SELECT INT_REV_NO FROM  DOC_INFO WHERE IDOC_ID = " + viDocID + "";
                    iRetValue = oTools.GetData(oTools.Native, sSql, ref oDsRevNo, ref rsErr);

                    if (iRetValue == 1)
                    {
                        // Rows[0] assumes the id exists; with no row an exception is thrown and
                        // caught below, giving -1. If INT_REV_NO is null or not a number, TryParse
                        // leaves iRevisionNo at 0. iRetValue is reset to -1 so it becomes 1 only
                        // after the cDocument call succeeds.
                        Int32.TryParse(oDsRevNo.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iRevisionNo);
                        iRetValue = -1;
                        
                        sREv_NO = string.Empty;
                        sINT_DOC_NO = string.Empty;
                        // The property list requests only DocDocNo.
                        listDocumentProperty = new List<NucleusEnumerators.Document.DocumentProperties>();
                        oDocument = new cDocument(ref oTools);
                        ReturnCode = NucleusEnumerators.ReturnCode_Nucleus.Failure;

                        listDocumentProperty.Add(NucleusEnumerators.Document.DocumentProperties.DocDocNo);

                        // sREv_NO serves as cDocument's message parameter. On any return code
                        // other than Success, its text becomes the exception message and so ends
                        // up in rsErr.
                        if (oDocument.GetDocumentDetails(viDocID, iRevisionNo, listDocumentProperty, ref roDs,ref sREv_NO) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            throw (new System.Exception(sREv_NO));
                        }
                        iRetValue = 1;
                    }
                }

                if (iRetValue == 1)
                {
                    Function_RetValue = 1;
                }
            }
            catch (Exception error)
            {
                // Every failure ends here, including index errors from an empty result. rsErr gets
                // the message and the error is logged. A failure in logging itself is swallowed,
                // so the method still returns -1.
                rsErr = error.Message;
                try
                {
                    oTools.ErrorLog(error.ToString(), error.Message, " ", "DocumentTools", " Document");
                }
                catch
                {
                }
            }

            sSql = null;
            return Function_RetValue;
        }
        #endregion

        #region Update Associated Document Number.
        /// <summary>
        /// Get Count for next associated number.
        /// </summary>
        /// <param name="iDocID">DOC ID - If external Associted Document</param>
        /// <param name="sAssoDocumentNumber">associated Document Number</param>
        /// <param name="iCount">next associated number count</param>
        /// <param name="rsErr">Err Msg</param>
        /// <returns>-1/1</returns>
        public int CheckDocNumberAvailability(int iDocID, string sAssoDocumentNumber, ref int iCount, ref string rsErr)
        {

            string[] sSql = new string[1];
            DataSet oDsAsso = new DataSet();
            int Function_retvalue = -1;
            try
            {
                // iCount is set to 1 up front, so a caller gets 1 when the query fails or returns
                // no row.
                iCount = 1;
                // The query removes every occurrence of the prefix from DOC_NO in DOC_INFO and
                // DOC_INFO_REV. It keeps rows that start with the prefix and whose remainder
                // ISNUMERIC accepts, minus any remainder containing '.', '-', '+' or ','. It skips
                // iDocID and returns the largest remainder plus one. For prefix 'R1/CC/' with
                // 'R1/CC/1', 'R1/CC/3' and 'R1/CC/2A', remainders 1 and 3 qualify, so COUNT is 4.
                // With no match ISNULL gives 0 and COUNT is 1. A DOC_NO equal to the prefix leaves
                // an empty remainder, which ISNUMERIC rejects.
                sSql[0] = "*, SELECT ISNULL(MAX(COUNT),0)+1 AS " +
                          "COUNT FROM (SELECT CAST(replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','' ) AS INT) AS " +
                          "COUNT FROM DOC_INFO " +
                          " WHERE DOC_NO LIKE N'" + oTools.CompileSQL(sAssoDocumentNumber) + "%' " +
                          "AND ISNUMERIC(replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "',''))=1 " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') "+
                          " not like '%.%' " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') "+
                          " not like '%-%' " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') "+
                          " not like '%+%' " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') "+
                          " not like '%,%'  "+
                          " AND IDOC_ID <> " + iDocID + 
                          " UNION SELECT CAST(replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','' ) AS INT) AS "+
                          "COUNT FROM DOC_INFO_REV " +
                          " WHERE DOC_NO LIKE N'" + oTools.CompileSQL(sAssoDocumentNumber) + "%' " +
                          "AND ISNUMERIC(replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "',''))=1 " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') " +
                          " not like '%.%' " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') " +
                          " not like '%-%' " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') " +
                          " not like '%+%' " +
                          " AND replace(DOC_NO,N'" + oTools.CompileSQL(sAssoDocumentNumber) + "','') " +
                          " not like '%,%'  " +
                          " AND IDOC_ID <> " + iDocID + 
                          " ) A ";

                // A GetData result other than 1 is turned into an exception so that the catch sets
                // the common message.
                Function_retvalue = oTools.GetData(oTools.Native, sSql, ref oDsAsso, ref rsErr);
                if (Function_retvalue != 1)
                    throw (new Exception(rsErr));
                
                if (oDsAsso != null && oDsAsso.Tables.Count > 0 && oDsAsso.Tables[0].Rows.Count > 0)
                {
                   
                  // Any value of zero or below is forced back to 1, so a successful call never
                  // yields a suffix under 1.
                  iCount = oTools.ConvertToInt(oDsAsso.Tables[0].Rows[0]["COUNT"].ToString());
                  if(iCount <= 0 )
                   {
                       iCount = 1;
                   }
                }

                
                return 1;
            }
            catch
            {
                // Any failure, including the GetData text already in rsErr, is replaced by the
                // M_5945 message and -1 is returned.
                rsErr = WMsg.MsgManager.GetMessage("M_5945"); //"Failed to get associated document Details.";
                return -1;
            }
            finally
            {
                oDsAsso = null;
                sSql = null;
            }
        }


        /// <summary>
        /// Update associated Document Number - after every check in
        /// </summary>
        /// <param name="oDsDocInfo">document dataset</param>
        /// <param name="rsErr">Err Msg</param> 
        /// <returns>-1/1</returns>
        public int UpdateAssoDocNumber(DataSet oDsDocInfo, ref string rsErr)
        {
            // For each row of table 0, this finds the row's highest-id CCBAssociated association
            // at the same internal revision. Depending on iClientcomment, it then either mails
            // about that association or writes its id and a new DOC_NO_ASSO onto the row. Rows
            // with no such association are left unchanged.
            DataSet oDsPrntAso = new DataSet();
            DataSet oDsAssoID = new DataSet();
            string[] sSQL = new string[2];
            string[] sOutParam = new string[2];
            string sOrderNo = string.Empty;
            string sAssoDocNumber = string.Empty;
            string sAssoDocDescription = string.Empty;

            int Function_retvalue = -1;
            string sMessage = string.Empty;
            int iCount = 1;
            // -2 is only a starting value. TryParse overwrites it on every row, with 0 when
            // ORDER_ID is empty or not numeric.
            int iToOrderID = -2;
            
            string sDateTime = "";

            try
            {
                // The server date feeds the "Attached by ... on ..." description. If it cannot be
                // read, a message box is shown and work goes on with an empty date. Otherwise it
                // is reformatted as day, abbreviated English month, year and 12-hour time.
                Function_retvalue = oTools.GetDate(ref sDateTime, ref sMessage);
                if (Function_retvalue != 1)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    sDateTime = Convert.ToDateTime(sDateTime).ToString("dd-MMM-yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                }

                // When iClientcomment is 2, the two target columns are added before the loop,
                // because each matching row gets DOC_ID_ASSO and DOC_NO_ASSO written into it
                // below.
                if (iClientcomment == 2)
                {
                    if (!oDsDocInfo.Tables[0].Columns.Contains("DOC_ID_ASSO"))
                    {
                        oDsDocInfo.Tables[0].Columns.Add("DOC_ID_ASSO");
                    }

                    if (!oDsDocInfo.Tables[0].Columns.Contains("DOC_NO_ASSO"))
                    {
                        oDsDocInfo.Tables[0].Columns.Add("DOC_NO_ASSO");
                    }
                }

                foreach (DataRow oDr in oDsDocInfo.Tables[0].Rows)
                {
                    iCount = 1;
                    sSQL[0] = string.Empty;
                    sSQL[1] = string.Empty;

                    Int32.TryParse(oDr["ORDER_ID"].ToString(), out iToOrderID);

                    //ORDER ID NEEDS TO BE PASSED FIRST CLIENT REFERENCE IS CLIENT DOC NO
                    if (iToOrderID > 0)
                    {
                        // The order number is used only as the fallback prefix when CLIENT_REF is
                        // empty. oDsPrntAso is set to null afterwards, so the next GetData call
                        // starts from a null dataset.
                        sSQL[0] = "*,SELECT ORDER_NO FROM ORDER_MASTER WHERE ORDER_ID = " + iToOrderID.ToString() + "";
                        Function_retvalue = oTools.GetData(oTools.Native, sSQL, ref oDsPrntAso, ref sMessage);

                        if (Function_retvalue != 1)
                            throw (new Exception(sMessage));

                        if (oDsPrntAso != null && oDsPrntAso.Tables.Count > 0 && oDsPrntAso.Tables[0].Rows.Count > 0)
                        {
                            sOrderNo = oDsPrntAso.Tables[0].Rows[0]["ORDER_NO"].ToString();
                        }
                        oDsPrntAso = null;
                    }

                    // Prefix choice: a non-empty CLIENT_REF wins, then the order number, then
                    // plain 'CC/'. A value longer than 80 characters is cut to its first 79 before
                    // '/CC/' is appended. For example, CLIENT_REF 'CR-7' gives the prefix
                    // 'CR-7/CC/'.
                    if (oDr["CLIENT_REF"].ToString() != string.Empty)
                    {
                        var ClientRef = oDr["CLIENT_REF"].ToString();
                        if (oDr["CLIENT_REF"].ToString().Length > 80)
                            ClientRef = oDr["CLIENT_REF"].ToString().Substring(0, 79);
                        sAssoDocNumber = oTools.CompileSQL(ClientRef) + "/CC/";
                        sAssoDocDescription = "Attached by " + oTools.LoginName + " on " + sDateTime;
                    }
                    else if (sOrderNo != string.Empty)
                    {
                        if (sOrderNo.Length > 80)
                            sOrderNo = sOrderNo.Substring(0, 79);
                        sAssoDocNumber = oTools.CompileSQL(sOrderNo) + "/CC/";
                        sAssoDocDescription = "Attached by " + oTools.LoginName + " on " + sDateTime;
                    }
                    else
                    {
                        sAssoDocNumber = "CC/";
                        sAssoDocDescription = "Attached by " + oTools.LoginName + " on " + sDateTime;
                    }

                    oDsPrntAso = null;

                    // Finds associations linked to this document as ObjectTypes.Document, with
                    // type CCBAssociated and the row's INT_REV_NO; a null LINK_OBJECT_TYPE counts
                    // as 0. Descending order puts the highest DOC_ID_ASSO in row 0, the only row
                    // used. IDOC_ID and INT_REV_NO must be numeric, or Convert throws and the
                    // method returns -1.
                    sSQL[0] = "*,SELECT DOC_ID_ASSO FROM DOC_INFO_ASSO WHERE " +
                              "LINK_OBJECT_ID = " + Convert.ToInt32(oDr["IDOC_ID"].ToString()) + " AND " +
                              "ISNULL(LINK_OBJECT_TYPE,0) = " + (int)ObjectTypes.Document + "  AND " +
                               "ASSOCIATION_TYPE = " + (int)AssociationTypes.CCBAssociated + " " +
                               "AND LINK_OBJECT_INT_REV_NO = " + Convert.ToInt32(oDr["INT_REV_NO"].ToString()) + " ORDER BY DOC_ID_ASSO DESC";

                    Function_retvalue = oTools.GetData(oTools.Native, sSQL, ref oDsPrntAso, ref sMessage);

                    if (Function_retvalue != 1)
                        throw (new Exception(sMessage));


                    if (oDsPrntAso != null && oDsPrntAso.Tables.Count > 0 && oDsPrntAso.Tables[0].Rows.Count > 0)
                    {
                        // The associated document's own id is passed as the excluded id, so its
                        // current number does not count towards the next suffix.
                        Function_retvalue = CheckDocNumberAvailability(Convert.ToInt32(oDsPrntAso.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString()), sAssoDocNumber, ref iCount, ref sMessage);

                        // With iClientcomment 1, the first table row's DOC_NO is stored in the
                        // sParentDocNo field when that column exists.
                        // SendMailForDocumentModification is then called with the association's id
                        // and Clientcomment_add.
                        if (iClientcomment == 1)
                        {
                            if (oDsDocInfo.Tables[0].Columns.Contains("DOC_NO"))
                            {
                                sParentDocNo = oDsDocInfo.Tables[0].Rows[0]["DOC_NO"].ToString();

                            }
                            int iParentObjectId = Convert.ToInt32(oDsPrntAso.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString());
                            Function_retvalue = SendMailForDocumentModification(iParentObjectId, DocumentTools.DocumentModificationType.Clientcomment_add, true, ref sMessage);

                        }
                        else if (iClientcomment == 2)
                        {
                            // A numbering failure throws here and ends the whole call with -1.
                            // With the example prefix, other documents already holding 'CR-7/CC/1'
                            // and 'CR-7/CC/2' make DOC_NO_ASSO 'CR-7/CC/3'. AcceptChanges after
                            // each row leaves no pending changes in the dataset.
                            if (Function_retvalue != 1)
                                throw (new Exception(sMessage));
                            oDr["DOC_ID_ASSO"] = Convert.ToInt32(oDsPrntAso.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString());
                            oDr["DOC_NO_ASSO"] = sAssoDocNumber + iCount.ToString();
                            oDsDocInfo.AcceptChanges();
                        }
                    }
                }
                return 1;
            }
            catch (Exception)
            {
                // Any error is reported with the M_6195 message and -1. Rows processed before the
                // error keep the values already written to them.
                rsErr = WMsg.MsgManager.GetMessage("M_6195"); //"Failed to get associated document Details.";
                return -1;
            }
        }
        #endregion

        #region Update Document Details
        /// <summary>
        /// This function will update the document details of checked-in or added files
        /// </summary>
        /// <param name="sIdoc_IDList">Specifies a concatenation of document id separated by commas</param>
        /// <param name="iDocGeno_Key">Specifies geno key of the document, pass 0 if not required to update</param>
        /// <param name="sDocNo">Specifies the document number of the new document</param>
        /// <param name="sClientDocNo">Specifies the Client document number of the new document</param>
        /// <param name="sVendorDocNo">Specifies the Vendor document number of the new document</param>
        /// <param name="sSheetNo">Specifies the sheet number of the new document</param>
        /// <param name="sAppReqCode">Specifies the application required code for the new document</param>
        /// <param name="sErr">Holds the out parameter containing the error message if any otherwise NULL</param>
        /// <returns>1 for sucessful execeution and -1 on failure</returns>
        public int UpdateDocumentDetails(string sIdoc_IDList, Int32 iDocGeno_Key, string sDocNo, string sClientDocNo, string sVendorDocNo, string sSheetNo, string sAppReqCode, ref string sErr)
        {
            // iRetVal starts at 1, so a call with nothing to change returns 1 without touching the
            // database.
            int iRetVal = 1;
            StringBuilder sSql = new StringBuilder();
            string[] sSQLArray;
            string[] sOutParam;
            string[] sIDocIdList;
            DataSet roDs = null;

            try
            {
                // Empty entries from doubled commas are dropped, so ' 12, 15,,20' yields ' 12', '
                // 15' and '20'. Every string parameter must be non-null because its Length is
                // read; a null ends in the catch with -1.
                sIDocIdList = sIdoc_IDList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // The SET clause is built only from the values supplied. Each non-empty string, or
                // a geno key above 0, adds its column, joined with commas.
                if (sDocNo.Length > 0 || sClientDocNo.Length > 0 || sVendorDocNo.Length > 0 || sSheetNo.Length > 0 || sAppReqCode.Length > 0 || iDocGeno_Key > 0)
                {
                    if (sDocNo.Length > 0)
                    {
                        sSql.Append(" DOC_NO =N'" + oTools.CompileSQL(sDocNo) + "'");
                    }
                    if (iDocGeno_Key > 0)
                    {
                        if (sSql.Length > 0)
                        {
                            sSql.Append(", ");
                        }
                        sSql.Append(" GENO_KEY =" + iDocGeno_Key + "");
                    }

                    if (sClientDocNo.Length > 0)
                    {
                        if (sSql.Length > 0)
                        {
                            sSql.Append(", ");
                        }
                        sSql.Append(" CLIENT_DOC_NO =N'" + oTools.CompileSQL(sClientDocNo) + "'");
                    }
                    if (sVendorDocNo.Length > 0)
                    {
                        if (sSql.Length > 0)
                        {
                            sSql.Append(", ");
                        }
                        sSql.Append(" VENDOR_DOC_NO =N'" + oTools.CompileSQL(sVendorDocNo) + "'");
                    }

                    if (sAppReqCode.Length > 0)
                    {
                        if (sSql.Length > 0)
                        {
                            sSql.Append(", ");
                        }
                        sSql.Append(" APR_REQ_CODE =N'" + oTools.CompileSQL(sAppReqCode) + "'");
                    }

                    // With a geno key, the arrays get one slot per id plus two; otherwise they get
                    // two. Only slots 0 and 1 receive statements here.
                    if (iDocGeno_Key > 0)
                    {
                        sSQLArray = new string[sIDocIdList.Length + 2];
                        sOutParam = new string[2 + sIDocIdList.Length];
                    }
                    else
                    {
                        sSQLArray = new string[2];
                        sOutParam = new string[2];
                    }

                    // Each id is trimmed and converted to an int and back, so ' 12, 15,,20'
                    // becomes '12,15,20'. A non-numeric id throws FormatException, which reaches
                    // the catch and returns -1 before any SQL runs.
                    sIdoc_IDList = string.Join(",", Array.ConvertAll(sIDocIdList, sDocID => Convert.ToInt32(sDocID.Trim()).ToString()));

                    // This first update covers documents whose file has DOC_TYPE 2 and leaves out
                    // SHEET_NO, which is appended only after this statement is built. If only a
                    // sheet number was supplied, slot 0 stays null.
                    if (sSql.Length > 0)
                    sSQLArray[0] = " UPDATE DOC_INFO SET " + sSql.ToString() + " WHERE IDOC_ID IN("+sIdoc_IDList+") AND "+
                        " FILE_ID in(select FILE_ID from FILE_INDEX "+
                        " where  DOC_TYPE = 2)";

                    // Documents of every other DOC_TYPE get the same columns plus SHEET_NO. For
                    // example, sDocNo 'A-1' with sSheetNo '2' sets only DOC_NO on DOC_TYPE 2 rows,
                    // but both DOC_NO and SHEET_NO on the rest.
                    if (sSheetNo.Length > 0)
                    {
                        if (sSql.Length > 0)
                        {
                            sSql.Append(", ");
                        }
                        sSql.Append(" SHEET_NO =N'" + oTools.CompileSQL(sSheetNo) + "'");
                    }

                    sSQLArray[1] = " UPDATE DOC_INFO SET " + sSql.ToString() + " WHERE IDOC_ID IN(" + sIdoc_IDList + ") AND "+
                        " FILE_ID in(select FILE_ID from FILE_INDEX "+
                        " where  DOC_TYPE <> 2 ) ";
                    
                    // Both statements go to ExecuteSQL in one call, and its return value is
                    // returned unchanged.
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSQLArray, ref sOutParam, ref sErr);
                }
            }
            catch (Exception Ex_Error)
            {
                sErr = Ex_Error.Message;
                iRetVal = -1;
            }
            return iRetVal;
        }
        #endregion

        #region Update Revision Code .
        /// <summary>
        /// Update Revision to Specific Documents
        /// </summary>
        /// <param name="oDsDocInfo">document dataset</param>
        /// <param name="iRequired">revision Type Code</param>
        /// <param name="rsErr">Err Message</param>
        /// <returns>-1/1</returns>
        public int UpdateRevision(DataSet oDsDocInfo, int iRequired, ref string rsErr)
        {
            // Sets DOC_INFO.REV_REQ to iRequired for each row of table 0 that has an IDOC_ID,
            // sending all the updates to ExecuteSQL as one batch.
            ArrayList alRevReq = new ArrayList();
            string sSql = string.Empty;
            string[] sSql_upd = new string[1];
            string[] sOutParam = new string[1];
            string[] sOutParam1 = new string[1];
            string sTempErr = string.Empty;
            int iRevType = 0;
            int iRetValue = -1;

            try
            {
                iRevType = iRequired;

                // A null or empty dataset returns -1 before any SQL runs and leaves rsErr
                // unchanged.
                if (oDsDocInfo == null || oDsDocInfo.Tables.Count == 0 || oDsDocInfo.Tables[0].Rows.Count == 0)
                    return -1;

                 #region Revision Update

                    foreach (DataRow oRevDr in oDsDocInfo.Tables[0].Rows)
                    {
                        // Rows with an empty IDOC_ID are skipped; if all are skipped, no statement
                        // runs and the method still returns 1. A non-numeric IDOC_ID throws and
                        // ends in the catch.
                        if (oRevDr["IDOC_ID"].ToString() != string.Empty)
                        {
                            //Preparing the SQL String To Update the REV_REQ
                            sSql = " UPDATE DOC_INFO SET REV_REQ=" + iRevType.ToString() + "" +
                                   "WHERE IDOC_ID=" + Convert.ToInt32(oRevDr["IDOC_ID"].ToString()) + "";
                            alRevReq.Add(sSql);
                        }
                    }

                    #region "Update Revision"
                    if (alRevReq.Count > 0)
                    {
                        // The ArrayList is copied into arrays sized to its count, as ExecuteSQL
                        // takes string arrays for the statements and the output parameters.
                        sSql_upd = new string[alRevReq.Count];
                        sOutParam1 = new string[alRevReq.Count];
                        alRevReq.CopyTo(sSql_upd);
                        iRetValue = oTools.ExecuteSQL(oTools.Native, sSql_upd, ref sOutParam1, ref sTempErr);
                        
                        // Only -1 from ExecuteSQL counts as failure. The caller then sees the
                        // M_6203 message set in the catch, not sTempErr.
                        if (iRetValue == -1)
                        {
                            throw (new System.Exception(sTempErr));
                        }
                    }
                    #endregion "Update Revision"
                    #endregion Revision Update

                sSql_upd = null;

                return 1;
            }
            catch   
            {
                rsErr = WMsg.MsgManager.GetMessage("M_6203"); // "Failed to update revision.";
                return -1;
            }
        }
        #endregion

        #region Get Client Comment Document number.
        /// <summary>
        /// Get associated Document Number for client comment Document.
        /// </summary>
        /// <param name="sClientRefNo">Client Reference Number</param>
        /// <param name="sOrderNo">Order Number</param>
        /// <param name="iCount">Incremental count </param>
        /// <param name="sAssoDocNumber">out param value</param>
        /// <param name="sAssoDocDescription">out param value</param>
        /// <param name="rsErr">Out Parameter for Err Message</param>
        /// <returns>1/-1</returns>
        public int GetClientCommentDocNo(string sClientRefNo, string sOrderNo, ref int iCount, ref string sAssoDocNumber, ref string sAssoDocDescription, ref string rsErr)
        {
            // Builds the next free associated number: a prefix from the client reference, else the
            // order number, else 'CC/', followed by the count from CheckDocNumberAvailability. For
            // sClientRefNo '' and sOrderNo 'PO12' with no numbered 'PO12/CC/' documents, iCount is
            // 1 and sAssoDocNumber becomes 'PO12/CC/1'.
            int iRetFn = -1;

            string sDateTime = "";
            string sMessage = "";
            try
            {
                // A failed date read only shows a message box; the description then ends with an
                // empty date.
                iRetFn = oTools.GetDate(ref sDateTime, ref sMessage);
                if (iRetFn != 1)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    sDateTime = Convert.ToDateTime(sDateTime).ToString("dd-MMM-yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                }

                if (sClientRefNo != string.Empty)
                {
                    // Values over 80 characters are cut to 79. Here the prefix is used as given;
                    // CheckDocNumberAvailability applies CompileSQL to it inside its own query.
                    if (sClientRefNo.Length > 80)
                        sClientRefNo = sClientRefNo.Substring(0, 79);
                    sAssoDocNumber = sClientRefNo+ "/CC/";
                    sAssoDocDescription = "Attached by " + oTools.LoginName + " on " + sDateTime;
                }
                else if (sOrderNo != string.Empty) //Order Number
                {
                    if (sOrderNo.Length > 80)
                        sOrderNo = sOrderNo.Substring(0, 79);
                    sAssoDocNumber = sOrderNo+ "/CC/";
                    sAssoDocDescription = "Attached by " + oTools.LoginName + " on " + sDateTime;
                }
                else
                {
                    sAssoDocNumber = "CC/";
                    sAssoDocDescription = "Attached by " + oTools.LoginName + " on " + sDateTime;
                }

                // -1 is passed as the excluded id, so only a row whose IDOC_ID is -1 would be left
                // out of the count.
                iRetFn = CheckDocNumberAvailability(-1, sAssoDocNumber, ref iCount, ref rsErr);
                if (iRetFn != 1)
                    throw (new Exception(rsErr));
                sAssoDocNumber = sAssoDocNumber + iCount.ToString();

                return 1;
            }
            catch
            {
                // On failure -1 is returned. rsErr holds whatever CheckDocNumberAvailability put
                // there, and sAssoDocNumber may already hold the prefix without a count.
                return -1;
            }
        }
        #endregion

        #region Remove Associated Document
        /// <summary>
        /// This function will remove the Associated Document
        /// </summary>
        /// <param name="viAssociatedFileID">Specifies the File id of ASssociated File Department</param> 
        /// <param name="bForCrCnMom">Specifies the weather called from CrCnMom or not</param>
        /// <param name="rsErr">Out parameter, assigned with error description</param>   
        /// <returns>Returns 1 on success -1 otherwise</returns>
        public int Remove_Associated(int viAssociatedFileID, Boolean bForCrCnMom, ref string rsErr)
        {
            // Removes one association row by its DOC_ID_ASSO, then deletes the file it pointed to
            // through FileManager. A failure before the row delete returns -1, with rsErr set by
            // the data call or by the M_6108 message.
            int iRetValue = -1;
            int Function_RetValue = -1;
            string[] sSql = new string[1];
            string[] sOutParam = new string[1];
            DataSet oExecDataSet = new DataSet();

            try
            {
                // FILE_ID must be read before the DOC_INFO_ASSO row is deleted, because that row
                // is where the code takes it from.
                sSql[0] = "*, Select FILE_ID From DOC_INFO_ASSO Where DOC_ID_ASSO = " + viAssociatedFileID;
                iRetValue = oTools.GetData(oTools.Native, sSql, ref oExecDataSet, ref rsErr);
            
                if (iRetValue != 1)
                {
                    return Function_RetValue;
                }

                // An id with no association row yields the M_6108 message and -1, and nothing is
                // deleted.
                if (oExecDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6108"), 2020110, true); // ""No Associated document exists against selected document."
                    return Function_RetValue;
                }
                
                // A null FILE_ID gives an empty string, which Convert.ToInt32 rejects. The
                // exception is logged and -1 is returned before any delete.
                int iAssoFileId = Convert.ToInt32(oExecDataSet.Tables[0].Rows[0]["FILE_ID"].ToString());
                
                sSql[0] = "Delete from DOC_INFO_ASSO Where DOC_ID_ASSO = " + viAssociatedFileID;
                iRetValue = oTools.ExecuteSQL(oTools.Native, sSql, ref sOutParam, ref rsErr);

                if (iRetValue != 1)
                {
                    return Function_RetValue;
                }
                
                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                
                    oFileManager.Delete(iAssoFileId, ref rsErr);

                Function_RetValue = 1;
            }
            catch (Exception error)
            {
                rsErr = error.Message;
                try
                {
                    oTools.ErrorLog(error.ToString(), error.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {

                }
            }

            return Function_RetValue;
        }
        #endregion

        #region Remove Associated Document

        /// <summary>
        /// This function will remove the Associated Document
        /// </summary>
        /// <param name="viAssociatedFileID">Specifies the File id of ASssociated File Department</param> 
        /// <param name="rsErr">Out parameter, assigned with error description</param>   
        /// <returns></returns>
        public int Remove_Associated(int viAssociatedFileID, ref string rsErr)
        {
            // Removes an association through cDocument rather than direct SQL: it fetches the
            // delete input schema, adds one INPUT_MAIN row and passes the dataset to
            // DeleteAssoDocument. Returns 1 on success, otherwise -1 with the exception message
            // logged and placed in rsErr.
            int iRetValue = -1;
            int Function_RetValue = -1;
            int iAssoFileId = 1;
            string[] sSql = new string[2];
            string[] sOutParam = new string[2];
            DataSet oExecDataSet = new DataSet();
            DataSet oDsOutput = null;
            DataRow oDrInput = null;
            cDocument oDocument;
            string sMessage = string.Empty;

            try
            {
                oDocument = new cDocument(ref oTools);
                if (oDocument.GetSchemaDeleteAssoDocument(ref oDsOutput, ref sMessage) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw (new System.Exception(sMessage));
                }

                // The schema call has to come first, because oDsOutput starts null and the call
                // supplies it with its INPUT_MAIN table. PROCESS_ID and ASSO_ID both carry the
                // same id. AcceptChanges commits the new row before the dataset is handed on.
                oDrInput = oDsOutput.Tables["INPUT_MAIN"].NewRow();
                oDrInput["PROCESS_ID"] = viAssociatedFileID;
                oDrInput["ASSO_ID"] = viAssociatedFileID;
                oDsOutput.Tables["INPUT_MAIN"].Rows.Add(oDrInput);
                oDsOutput.AcceptChanges();

                //Delete the associated document
                if (oDocument.DeleteAssoDocument(ref oDsOutput, ref sMessage) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw (new System.Exception(sMessage));
                }

                Function_RetValue = 1;
            }
            catch (Exception error)
            {
                rsErr = error.Message;
                try
                {
                    oTools.ErrorLog(error.ToString(), error.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {

                }
            }

            return Function_RetValue;
        }

        #endregion "overloading"

        #region Remove Associated Document

        /// <summary>
        /// This function will Remove the Associated Document
        /// </summary>
        /// <param name="oDtAssoFileId">DataTable containing FileID as a column</param>
        /// <param name="rsErr">Out parameter, assigned with error description</param>   
        /// <returns></returns>
        public int Remove_Associated(DataTable oDtAssoFileId, ref string rsErr)
        {
            // Removes each association listed in the table by calling the single-id overload that
            // works through cDocument. It stops at the first failure, and removals done before
            // that point are not undone.
            int iRetValue = -1;
            int Function_RetValue = -1;
            int iAssoFileId = 1;
            string[] sSql = new string[1];
            string[] sOutParam = new string[1];
            DataSet oExecDataSet = new DataSet();
            int iAssoID = -1;
            int iAssociatedId = -1;

            try
            {
                if (oDtAssoFileId != null)
                {
                    // The ASSO_ID column is checked up front. DOC_ID_ASSO is also read for each
                    // row, so a table lacking that column fails inside the loop; the column
                    // exception is logged and -1 is returned.
                    if (!oDtAssoFileId.Columns.Contains("ASSO_ID"))
                    {
                        throw (new System.Exception("Failed to remove assosiated document."));
                    }
                    foreach (DataRow dr_asso in oDtAssoFileId.Rows)
                    {
                        if (dr_asso["DOC_ID_ASSO"].ToString() != string.Empty)
                            iAssociatedId = Convert.ToInt32(dr_asso["DOC_ID_ASSO"].ToString());
                        
                        // A row with an empty ASSO_ID keeps the id from the previous row, or -1 on
                        // the first row.
                        if (dr_asso["ASSO_ID"].ToString() != string.Empty)
                            iAssoID = oTools.ConvertToInt(dr_asso["ASSO_ID"].ToString());

                        // This call resolves to the Remove_Associated(int, ref string) overload.
                        // Its failure message is rethrown, so the loop stops.
                        iRetValue = Remove_Associated(iAssoID, ref rsErr);

                        if (iRetValue != 1)
                        {
                            throw (new System.Exception(rsErr));
                        }

                    }
                    Function_RetValue = 1;
                }
                else
                {
                    // A null table is reported with the M_5584 message and -1, without logging.
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5584"), 2020112, true); // "No Associated document exists against selected document."
                    return Function_RetValue;
                }
            }
            catch (Exception error)
            {
                rsErr = error.Message;
                try
                {
                    oTools.ErrorLog(error.ToString(), error.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {

                }
            }

            return Function_RetValue;
        }
        #endregion
    }
}

/*
 * Builds the text of notification mails. GenerateMessageandSubjectforTransMail loads a
 * transmittal's mail template and fills the placeholders in its subject and message from custom
 * properties and list values. It then renders the template's field list over the document rows and
 * inserts that table at a marker in the message or appends it. GenerateMessageFormat renders a
 * fixed-width, tab-separated text table from a field-definition DataSet and a data DataSet,
 * padding cells through AppendChar, while CreateHTMLTable renders any DataTable as a styled HTML
 * table. GetWebAccessURL encrypts and encodes an object ID and asks database functions for its
 * internal and external links. The int-returning methods report results as integer codes plus a
 * ref error string, and log caught exceptions through oTools.ErrorLog.
 */
using System;
using System.Text;
using EPCBL;
using System.Data;
using Shared;
using WMsg;

namespace Utilities
{
    /// <summary>
    /// Class to define the tools and configuration of Mail Tools
    /// </summary>
    public partial class MailTools
    {
        /// <summary>
        /// It is used to Generate Message Format Data 
        /// </summary>
        /// <param name="oDsProperties">oDsProperties as Dataset</param>
        /// <param name="oDsInformation">oDsInformation as Dataset</param>
        /// <param name="sAppendMessage">string sAppendMessage</param>
        /// <param name="rsErr">returns rsErr</param>
        /// <returns>returns an integer value</returns>
        public int GenerateMessageFormat(DataSet oDsProperties, DataSet oDsInformation, ref string sAppendMessage, ref string rsErr)
        {

            // Returns 1 once the text is built, and -1 when the field definitions are missing or
            // an exception occurs; sAppendMessage is left untouched on those error returns.
            int iRetValue = -1;
            int iColLenth = 0;
            int iTotaLength = 0;
            string sDetailsedData = string.Empty;
            string sHeaderMessage = string.Empty;
            string sPadChar = string.Empty;
            string sAppendChar = string.Empty;
            string sDisplayHeader = string.Empty;
            string strTemp = string.Empty;
            char cAppendChar = ' ';
            char cRetValue = ' ';
            try
            {
                // The check requires a table named MAIL_DETAILS with rows, but the loops below
                // read Tables[0], so that table is expected to be the first one in the DataSet.
                if (oDsProperties == null || oDsProperties.Tables.Count == 0 || oDsProperties.Tables["MAIL_DETAILS"].Rows.Count == 0)
                {
                    // On this path the error text comes from MsgManager under key M_6753.
                    rsErr = MsgManager.GetMessage("M_6753");
                    return iRetValue;
                }

                // Each definition row supplies FIELD_CAPTION and COLUMN_LENGTH and produces one
                // header cell; when there is no data, it also produces one placeholder cell.
                foreach (DataRow oDRow in oDsProperties.Tables[0].Rows)
                {
                    sPadChar = string.Empty;
                    sPadChar = oDRow["FIELD_CAPTION"].ToString();
                    // An empty or non-numeric COLUMN_LENGTH leaves iColLenth at 0, because
                    // TryParse sets it, which gives an empty cell followed only by its tab.
                    int.TryParse(oDRow["COLUMN_LENGTH"].ToString(), out iColLenth);


                    sAppendChar = string.Empty;

                    iTotaLength = iTotaLength + iColLenth;
                    cAppendChar = ' ';
                    // AppendChar starts from an empty string here, so the result is exactly
                    // iColLenth spaces.
                    AppendChar(ref sAppendChar, cAppendChar, iColLenth);

                    strTemp = string.Empty;
                    strTemp = sPadChar + sAppendChar;
                    // Caption plus padding is always at least iColLenth long, so cutting at
                    // iColLenth both pads short captions and truncates long ones: with width 8,
                    // "Document Title" becomes "Document" and "Rev" becomes "Rev" plus five
                    // spaces.
                    strTemp = strTemp.Substring(0, iColLenth);

                    // Cells are separated by tabs, with a trailing tab after the last cell, so the
                    // header length counts one tab per field.
                    sHeaderMessage = sHeaderMessage + strTemp + "\t";


                    //displying for  Empty Messages

                    if (oDsInformation == null || oDsInformation.Tables.Count == 0 || oDsInformation.Tables[0].Rows.Count == 0)
                    {

                        // With no data rows, a second line shows each caption wrapped as
                        // <<Caption>> in the same column width, giving a preview of the template
                        // instead of data.
                        sPadChar = string.Empty;
                        sPadChar = "<<" + oDRow["FIELD_CAPTION"].ToString() + ">>";
                        sAppendChar = string.Empty;
                        cAppendChar = ' ';
                        AppendChar(ref sAppendChar, cAppendChar, iColLenth);

                        strTemp = string.Empty;
                        strTemp = sPadChar + sAppendChar;
                        // The placeholder alone is at least four characters, plus iColLenth
                        // spaces, so the truncating branch is the one taken; in a 10-wide column
                        // "Status" shows as "<<Status>>" exactly.
                        if (strTemp.Length > iColLenth)
                            strTemp = strTemp.Substring(0, iColLenth);
                        else
                            strTemp = strTemp.PadRight(iColLenth - strTemp.Length);

                        sDisplayHeader = sDisplayHeader + strTemp + "\t";

                    }
                }
                // Data rows are rendered only when the second DataSet has a first table with rows;
                // otherwise the else branch below emits the placeholder line built above.
                if (oDsInformation != null && oDsInformation.Tables.Count > 0 && oDsInformation.Tables[0].Rows.Count > 0)
                {
                    string sAppendchar = string.Empty;
                    string strTempDeails = string.Empty;
                    string strMessageDetails = string.Empty;
                    int iColLen = 0;

                    // The outer loop runs per data row and the inner loop per field definition, so
                    // cell order follows the definition order, not the column order of the data
                    // table.
                    foreach (DataRow orow in oDsInformation.Tables[0].Rows)
                    {
                        strTempDeails = string.Empty;
                        sPadChar = string.Empty;
                        iColLen = 0;
                        foreach (DataRow orowProp in oDsProperties.Tables[0].Rows)
                        {
                            // Definitions whose FIELD_NAME is not a column of the data table are
                            // skipped, so that row has fewer cells and later cells shift left
                            // under the header.
                            if (orow.Table.Columns.Contains(orowProp["FIELD_NAME"].ToString()))
                            {
                                iColLen = 0;
                                int.TryParse(orowProp["COLUMN_LENGTH"].ToString(), out iColLen);


                                // The value is looked up by FIELD_NAME; DBNull values print as
                                // empty strings.
                                sPadChar = orow[Convert.ToString(orowProp["FIELD_NAME"])].ToString();


                                sDetailsedData = Convert.ToString(orowProp["FIELD_CAPTION"].ToString());

                                // Overlong values are cut to iColLen minus four characters plus
                                // "...", one short of the column width: a 15-character value in a
                                // 10-wide column becomes its first six characters, then "...",
                                // then one pad space. For widths below four, Substring throws and
                                // the empty catch leaves the value whole for the cut below.
                                try
                                {
                                    if (sPadChar.Length > iColLen)
                                        sPadChar = sPadChar.Substring(0, iColLen - 4) + "...";
                                }
                                catch
                                {

                                }

                                sAppendchar = string.Empty;
                                cAppendChar = ' ';
                                AppendChar(ref sAppendchar, cAppendChar, iColLen);

                                strTemp = string.Empty;
                                strTemp = sPadChar + sAppendchar;

                                // This is the same pad-then-cut step as the header, so each data
                                // cell is exactly iColLen characters wide and lines up under its
                                // header cell.
                                if (strTemp.Length > iColLen)
                                    strTemp = strTemp.Substring(0, iColLen);
                                else
                                    strTemp = strTemp.PadRight(iColLen - strTemp.Length);


                                strTempDeails = strTempDeails + strTemp + "\t";
                            }
                        }
                        // Each row is prefixed with CRLF, so strMessageDetails starts with a line
                        // break and a blank line separates the dashed rule from the first row in
                        // the final text.
                        strMessageDetails = strMessageDetails + "\r\n" + strTempDeails;
                    }



                    // The dashed rule is the header's character length plus 15: three 10-wide
                    // fields give a 33-character header (30 plus three tabs) and a 48-dash rule.
                    iTotaLength = sHeaderMessage.Length + 15;


                    // Once any data row exists, strMessageDetails holds at least one CRLF, so this
                    // check and the one below pass whenever rows were processed.
                    if (strMessageDetails.Length > 0)
                    {

                        //Create a Header file with line length for data

                        if (iTotaLength > 0)
                        {
                            cRetValue = '-';
                            sAppendChar = string.Empty;
                            AppendChar(ref sAppendChar, cRetValue, iTotaLength);


                            // The layout is the header line, the dashed rule, then the data rows,
                            // joined with CRLF.
                            sAppendMessage = sHeaderMessage + "\r\n" + sAppendChar + "\r\n" + strMessageDetails;
                        }
                    }

                }

                else
                {
                    // The no-data layout uses bare "\n" line breaks, unlike the CRLF used with
                    // data, and places the <<Caption>> preview line under the rule.
                    iTotaLength = sHeaderMessage.Length;


                    if (iTotaLength > 0)
                    {
                        iTotaLength = iTotaLength + 15;
                        cRetValue = '-';
                        sAppendChar = string.Empty;
                        AppendChar(ref sAppendChar, cRetValue, iTotaLength);


                        sAppendMessage = sHeaderMessage + "\n" + sAppendChar + "\n" + sDisplayHeader;
                    }
                }

                iRetValue = 1;



                return iRetValue;



            }
            catch (Exception exc)
            {
                try
                {
                    // Logging has its own try so that a failing logger cannot replace the original
                    // exception; the caller gets exc.Message in rsErr and -1.
                    oTools.ErrorLog(exc.ToString(), exc.Message, " ", "", " MailTools");
                }
                catch
                {
                }
                rsErr = exc.Message;
                return iRetValue;
            }
            finally
            {

            }
        }
        public string CreateHTMLTable(DataTable oDtDetails, bool IsHeaderRequired = true)
        {
            // Returns an empty string for a null or empty table; with no catch, exceptions reach
            // the caller, unlike in the other methods here.
            string strHtmlData = string.Empty;
            string strHTML = string.Empty;
            try
            {

                if (oDtDetails != null && oDtDetails.Rows.Count > 0)
                {
                    // The table and every cell carry inline styles, and border-collapse merges the
                    // cell borders into single 1px black lines.
                    strHtmlData = "<table style='font-size: 11pt;font-style: normal;font-family: Calibri; border: 1px solid black ;border-collapse: collapse;'>";

                    // With IsHeaderRequired false, only data rows are emitted and the column names
                    // do not appear.
                    if (IsHeaderRequired)
                    {
                        strHtmlData = strHtmlData + "<tr>";

                        for (int Col = 0; Col < oDtDetails.Columns.Count; Col++)
                        {
                            // Column names are HTML-encoded, so characters such as < or & in a
                            // name show as text rather than being read as markup.
                            strHtmlData = strHtmlData + "<th  style = 'color : #000 ; background-color : #C0E4FF;padding:5px 10px; border: 1px solid black'><b style = 'white-space: pre;'> " + System.Net.WebUtility.HtmlEncode(oDtDetails.Columns[Col].ColumnName) + " <b></th>";
                        }
                        strHtmlData = strHtmlData + "</tr>";
                    }

                    for (int loop = 0; loop < oDtDetails.Rows.Count; loop++)
                    {
                        strHtmlData = strHtmlData + "<tr>";

                        for (int Col = 0; Col < oDtDetails.Columns.Count; Col++)
                        {
                            // A cell whose text is empty or whitespace-only gets a <br> instead of
                            // encoded text, so it still holds a line break rather than nothing.
                            if (oDtDetails.Rows[loop][Col].ToString().Trim().Length > 0)
                                strHTML = System.Net.WebUtility.HtmlEncode(oDtDetails.Rows[loop][Col].ToString());
                            else
                                strHTML = "<br>";
                            // Non-blank values are encoded untrimmed, and the pre-line white-space
                            // style on the span keeps their line breaks visible inside the cell.
                            strHtmlData = strHtmlData + "<td style = 'word-wrap: break-word; padding:5px 10px; border: 1px solid black'><span style='white-space: pre-line;'>" + strHTML + "</span></td>";
                        }
                        strHtmlData = strHtmlData + "</tr>";
                    }

                    strHtmlData = strHtmlData + "</table>";
                }

            }
            finally
            {
            }
            return strHtmlData;
        }
        /// <summary>
        /// It is used to Append Char
        /// </summary>
        /// <param name="sString">Passing sString as ref</param>
        /// <param name="cVal">passing cVal as char</param>
        /// <param name="iIength">Passing iIength as integer</param>
        private void AppendChar(ref string sString, char cVal, int iIength)
        {
            try
            {
                // Pads sString on the right with cVal until its length reaches iIength, one
                // character per pass; a string already that long, or a zero or negative length, is
                // left unchanged, and nothing is ever removed. For example, "ab" padded with '-'
                // to 5 becomes "ab---".
                int iStrLen = 0;
                iStrLen = sString.Length;
                if (iStrLen < iIength)
                {
                    if (cVal.ToString().Length == 0)
                    {
                        cVal = ' ';
                    }
                    for (int iLoop = 1; iLoop <= iIength - iStrLen; iLoop++)
                    {
                        sString = sString + cVal.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Errors are logged and swallowed, leaving sString as far as it was built; the
                    // caller gets no signal.
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " MailTools");
                }
                catch
                {
                }
            }
            finally
            {

            }
        }
        /// <summary>
        /// It is used to get the Web Access URL's
        /// </summary>
        /// <param name="iURL_Type">Passing iURL_Type as integer</param>
        /// <param name="iObjectID">Passing iObjectID as integer</param>
        /// <param name="iObjectType">Passing iObjectType as integer</param>
        /// <param name="sInternalURL">Passing  sInternalURL as ref</param>
        /// <param name="sExternalURL">Passing sExternalURL as ref</param>
        /// <param name="sErr">Passing sErr as ref</param>
        /// <returns>Returns integer value</returns>

        public int GetWebAccessURL(int iURL_Type, int iObjectID, int iObjectType, ref string sInternalURL, ref string sExternalURL, ref string sErr)
        {
            // Returns 1 with both URLs set, 0 when the query yields no row, -1 when encoding fails
            // or an exception occurs, and GetData's own code when it fails with an error message;
            // the ref URLs are written only on the 1 path.
            string sStatement = string.Empty;
            string sStatement1 = string.Empty;
            DataSet oDSURL = new DataSet();
            string[] sSQL = new string[1];
            try
            {
                string sEncryptedValue = string.Empty;
                string sEncodedValue = string.Empty;
                // The object ID is encrypted first, and the cipher text is then URL-encoded by
                // cUtilities.EnCodeURL, so the link carries the encoded cipher text rather than
                // the raw ID.
                int iRetVal = Cryptography.Encrypt_String(iObjectID.ToString(), ref sEncryptedValue, ref sErr);

                Nucleus_GateWay.cUtilities ou = new Nucleus_GateWay.cUtilities(ref oTools);
                // Any result other than Success from the encoder ends the method with -1, and sErr
                // holds whatever the encoder wrote.
                if (ou.EnCodeURL(sEncryptedValue, ref sEncodedValue, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    return -1;
                }
                // Types 0 and 1 request the web link kinds and type 2 the specter link kinds; both
                // queries alias their results as INTERNAL_WEB_LINK and EXTERNAL_WEB_LINK, so the
                // reading code below serves either type.
                if (iURL_Type == 0 || iURL_Type == 1)
                {
                    // MAIL_MAPPING_LINKS is called twice with the same object type, logon server
                    // ID, object ID and encoded value, differing only in the link kind. The
                    // encoded value passes through oTools.CompileSQL before it is placed inside
                    // the N'' string literal.
                    sSQL[0] = string.Format(@"*,SELECT [dbo].[MAIL_MAPPING_LINKS]('INTERNAL_WEB_LINK',{0},{1},{2},N'{3}') AS INTERNAL_WEB_LINK 
                             ,[dbo].[MAIL_MAPPING_LINKS]('EXTERNAL_WEB_LINK',{0},{1},{2},N'{3}') AS EXTERNAL_WEB_LINK 
                         ", iObjectType, oTools.LogOnServerID, iObjectID, oTools.CompileSQL(sEncodedValue));
                }
                else if (iURL_Type == 2)
                {

                    sSQL[0] = string.Format(@"*,SELECT [dbo].[MAIL_MAPPING_LINKS]('INTERNAL_SPECTER_LINK',{0},{1},{2},N'{3}') AS INTERNAL_WEB_LINK 
                             ,[dbo].[MAIL_MAPPING_LINKS]('EXTERNAL_SPECTER_LINK',{0},{1},{2},N'{3}') AS EXTERNAL_WEB_LINK 
                         ", iObjectType, oTools.LogOnServerID, iObjectID, oTools.CompileSQL(sEncodedValue));

                }

                iRetVal = oTools.GetData(oTools.Native, (sSQL), ref oDSURL, ref sErr);
                // A result other than 1 counts as a failure only when GetData also wrote an error
                // message; with an empty sErr it falls through to the row check.
                if (iRetVal != 1 && sErr.Length > 0)
                {
                    return iRetVal;
                }

                if (oDSURL != null && oDSURL.Tables.Count > 0 && oDSURL.Tables[0].Rows.Count > 0)
                {
                    // Only the first returned row is read.
                    sInternalURL = oDSURL.Tables[0].Rows[0]["INTERNAL_WEB_LINK"].ToString();
                    sExternalURL = oDSURL.Tables[0].Rows[0]["EXTERNAL_WEB_LINK"].ToString();
                    return 1;
                }
                return 0;

            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, " ", "", " MailTools");
                }
                catch
                {
                }
                sErr = exc.Message;
                return -1;
            }
        }
        /// <summary>
        /// Generate Message and Subject for Transmittal Mail
        /// </summary>
        public int GenerateMessageandSubjectforTransMail(int iOperation, bool bForInternalMail, int iTransId, DataSet oDsDocInformation, string sTransCode, ref string sMessage,
                                            ref string sSubject, ref string rsErr)
        {
            // iRet starts at 2, which is returned on every early exit (no template, data failures)
            // and kept at the end if no message text was produced. A value of 1 means a message
            // was built, and -1 is returned only when reading the transmittal's custom properties
            // fails.
            int iRet = 2;
            int iRetVal = -1;
            string[] sAryQuery = null;
            DataSet oDsTempInfo = null;
            string sErr = string.Empty;
            int iTemplateID = -1;
            string strFooterDetails = string.Empty;
            StringBuilder strQuery = null;
            DataSet oDsUpdate = null;
            DataSet oDsLOVUpdated = null;
            DataSet oDsUpdatedInfo = new DataSet();
            int iTransID = 0;
            int iOperUpdatedLOV = 0;
            DataSet oDsTransUpdateProp = new DataSet();
            string strPropertyrValue = string.Empty;
            DataRow[] oDRowChars = null;
            int iOperUpdated = 0;

            try
            {
                // Maps the operation to the ID used by order-level templates: 1 gives 12, 2 gives
                // 63 and 6 gives 86, while any other operation leaves 0. Type-level templates are
                // matched on the raw iOperation instead.
                if (iOperation == 1)
                    iOperUpdated = 12;
                else if (iOperation == 2)
                    iOperUpdated = 63;
                else if (iOperation == 6)
                    iOperUpdated = 86;

                oDsTempInfo = new DataSet();
                strQuery = new StringBuilder();

                // This is the first of three statements in one batch. It resolves the template ID
                // for the transmittal, preferring the project-specific template in
                // ORDER_TRANS_TYPE_MAIL_TMPL and falling back to the transmittal type's template
                // in TYPE_MAIL_TEMP_DTLS when the first is missing or not positive.
                strQuery.Append(@"*,SELECT CASE WHEN ISNULL(OMT.MAIL_TMPL_ID,0)<=0 THEN TTMD.MAIL_TMPL_ID");
                strQuery.Append(@" ELSE  OMT.MAIL_TMPL_ID END AS MAIL_TMPL_ID");
                strQuery.Append(@" FROM TRANSMITTAL_MST TM");
                strQuery.Append(@" LEFT JOIN ORDER_TRANS_TYPE_MAIL_TMPL OMT ON OMT.TRANS_TYPE_CODE = TM.TRANS_TYPE_CODE AND OMT.ORDER_ID = TM.PROJECT_ID " +
                    " and OMT.OPERATION_ID = " + iOperUpdated.ToString());
                strQuery.Append(" LEFT JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_CODE = TM.TRANS_TYPE_CODE");
                strQuery.Append(" LEFT JOIN TYPE_MAIL_TEMP_DTLS TTMD ON TTMD.TRANS_TYPE_ID = TTM.TRANS_TYPE_ID AND " +
                    " TTMD.OPERATION_ID = " + iOperation.ToString());
                strQuery.Append(" WHERE TM.TRANS_ID = " + iTransId.ToString());


                // The second statement reads the template's subject and header text, repeating the
                // same template resolution as a subquery.
                strQuery.Append(" SELECT TRANS_MAIL_TMPL_ID,CODE,DESCRIPTION,SUBJECT,HEADER_MESSGE ");
                strQuery.Append(" FROM TRANS_MAIL_TMPL_MSTR WHERE TRANS_MAIL_TMPL_ID IN(SELECT CASE WHEN ISNULL(OMT.MAIL_TMPL_ID,0)<=0 THEN TTMD.MAIL_TMPL_ID ");
                strQuery.Append(@" ELSE  OMT.MAIL_TMPL_ID END AS MAIL_TMPL_ID");
                strQuery.Append(@" FROM TRANSMITTAL_MST TM");
                strQuery.Append(@" LEFT JOIN ORDER_TRANS_TYPE_MAIL_TMPL OMT ON OMT.TRANS_TYPE_CODE = TM.TRANS_TYPE_CODE AND OMT.ORDER_ID = TM.PROJECT_ID " +
                    " and OMT.OPERATION_ID = " + iOperUpdated.ToString());
                strQuery.Append(" LEFT JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_CODE = TM.TRANS_TYPE_CODE");
                strQuery.Append(" LEFT JOIN TYPE_MAIL_TEMP_DTLS TTMD ON TTMD.TRANS_TYPE_ID = TTM.TRANS_TYPE_ID AND " +
                    " TTMD.OPERATION_ID = " + iOperation.ToString());
                strQuery.Append(" WHERE TM.TRANS_ID = " + iTransId.ToString() + ");");

                // The third statement lists the template's fields in SLNO order with caption,
                // column length and alignment. OUTER APPLY substitutes the field name from the
                // custom characteristic link for object type 0 when the field matches a custom
                // characteristic; otherwise the template's own FIELD_NAME stays.
                strQuery.Append(" SELECT TMTD.FIELD_ID,SLNO,TMTFD.FIELD_CAPTION, ");
                strQuery.Append(" ISNULL(L.FIELD_NAME,TMTFD.FIELD_NAME) FIELD_NAME" +
                    ",TMTFD.COLUMN_LENGTH,TMTD.ALIGNMENT ");
                strQuery.Append(" FROM  TRANS_MAIL_TMPL_DTLS TMTD ");
                strQuery.Append(" INNER JOIN TRANS_MAIL_TMPL_MSTR TMTM ON TMTM.TRANS_MAIL_TMPL_ID=TMTD.TRANS_MAIL_TMPL_ID ");
                strQuery.Append(" INNER JOIN TRANS_MAIL_TMPL_FIELD_DTLS TMTFD");
                strQuery.Append(@" ON TMTD.FIELD_ID = TMTFD.FIELD_ID 
                                    OUTER APPLY
	                                (
		                                SELECT  COTCL.FIELD_NAME
		                                FROM CUSTOM_CHAR_MSTR CCM
		                                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COTCL ON COTCL.CHAR_ID=CCM.CHAR_ID
		                                WHERE CCM.FIELD_NAME=TMTFD.FIELD_NAME
		                                AND COTCL.OBJECT_TYPE=0)L");
                strQuery.Append(" WHERE TMTD.TRANS_MAIL_TMPL_ID " +
                    " IN(SELECT CASE WHEN ISNULL(OMT.MAIL_TMPL_ID,0)<=0 THEN TTMD.MAIL_TMPL_ID ");
                strQuery.Append(" ELSE  OMT.MAIL_TMPL_ID END AS MAIL_TMPL_ID");
                strQuery.Append(" FROM TRANSMITTAL_MST TM");
                strQuery.Append(" LEFT JOIN ORDER_TRANS_TYPE_MAIL_TMPL OMT ON OMT.TRANS_TYPE_CODE = TM.TRANS_TYPE_CODE AND" +
                    " OMT.ORDER_ID = TM.PROJECT_ID and OMT.OPERATION_ID = " + iOperUpdated.ToString());
                strQuery.Append(" LEFT JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_CODE = TM.TRANS_TYPE_CODE");
                strQuery.Append(" LEFT JOIN TYPE_MAIL_TEMP_DTLS TTMD ON TTMD.TRANS_TYPE_ID = TTM.TRANS_TYPE_ID AND " +
                    " TTMD.OPERATION_ID = " + iOperation.ToString());
                strQuery.Append(" WHERE TM.TRANS_ID = " + iTransId.ToString() + ") ORDER BY SLNO;");

             
                sAryQuery = new string[4];
                sAryQuery[0] = strQuery.ToString();

                // Reads the transmittal-level multi-select list values (MULTIPLE_LOV=1,
                // LOV_TYPE=1) with value and description precombined in both orders: value A with
                // description Approved gives A(Approved) and Approved(A).
                sAryQuery[1] = string.Format(@"*,SELECT CCM.CHAR_ID,COT.FIELD_NAME,CCM.DATA_TYPE,COL.LOV_ID,CLM.LOV_VALUE
                            ,CLM.LOV_DESCRIPTION,CLM.LOV_VALUE+'('+ CLM.LOV_DESCRIPTION+')' AS LOV_VAL_DESC
                            ,CLM.LOV_DESCRIPTION,CLM.LOV_DESCRIPTION+'('+ CLM.LOV_VALUE+')' AS LOV_DESC_VAL
                                FROM TRANSMITTAL_MST TM
                            INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON  TM.TRANS_TYPE_CODE=TTM.TRANS_CODE 
                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COTL ON COTL.obj_type=23 and COTL.OBJ_TYPE_ID=TTM.TRANS_TYPE_ID
                            INNER JOIN CUSTOM_CLASS_CHAR_MSTR CCCM ON CCCM.CLASS_ID=COTL.CLASS_ID AND CCCM.MULTIPLE_LOV=1
                            INNER JOIN CUSTOM_CHAR_MSTR CCM ON CCCM.CHAR_ID=CCM.CHAR_ID AND CCM.LOV_TYPE=1 
                            INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COTL.FIELD_OBJECT_TYPE
                            INNER JOIN CUSTOM_OBJECT_CHAR_LOV_VALUES COL ON COL.OBJECT_ID=TM.TRANS_ID AND COL.OBJECT_TYPE=13 AND COL.CHAR_ID=CCCM.CHAR_ID
                            INNER JOIN CUSTOM_LOV_MSTR CLM ON CLM.CHAR_ID=COL.CHAR_ID  AND CLM.LOV_ID=COL.LOV_ID
                            WHERE TM.TRANS_ID={0} ", iTransId);

                // Reads the same kind of list values for each document attached to the
                // transmittal, keyed by IDOC_ID.
                sAryQuery[2] = string.Format(@"*,SELECT TD.IDOC_ID,CCM.CHAR_ID,COT.FIELD_NAME,CCM.DATA_TYPE,COL.LOV_ID,CLM.LOV_VALUE
                            ,CLM.LOV_DESCRIPTION,CLM.LOV_VALUE+'('+ CLM.LOV_DESCRIPTION+')' AS LOV_VAL_DESC
                            ,CLM.LOV_DESCRIPTION,CLM.LOV_DESCRIPTION+'('+ CLM.LOV_VALUE+')' AS LOV_DESC_VAL
                            FROM TRANSMITTAL_MST TM
                            INNER JOIN TRANS_DOC_DET TD ON TD.TRANS_ID=TM.TRANS_ID
                            INNER JOIN DOC_INFO DI ON DI.IDOC_ID=TD.IDOC_ID
                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COTL ON COTL.OBJ_TYPE=0 AND COTL.OBJ_TYPE_ID=DI.GENO_KEY
                            INNER JOIN CUSTOM_CLASS_CHAR_MSTR CCCM ON CCCM.CLASS_ID=COTL.CLASS_ID AND CCCM.MULTIPLE_LOV=1
                            INNER JOIN CUSTOM_CHAR_MSTR CCM ON CCCM.CHAR_ID=CCM.CHAR_ID AND CCM.LOV_TYPE=1 
                            INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COTL.FIELD_OBJECT_TYPE
                            INNER JOIN CUSTOM_OBJECT_CHAR_LOV_VALUES COL ON COL.OBJECT_ID=DI.IDOC_ID AND COL.OBJECT_TYPE=0 AND COL.CHAR_ID=CCCM.CHAR_ID
                            INNER JOIN CUSTOM_LOV_MSTR CLM ON CLM.CHAR_ID=COL.CHAR_ID  AND CLM.LOV_ID=COL.LOV_ID
                            WHERE TM.TRANS_ID={0}", iTransId);
                // Reads the global setting that chooses how list values are displayed.
                sAryQuery[3] = "*, SELECT FORMAT_CUST_LOV FROM SYS_CONFIG";
                // All four entries go to one GetData call; the naming below expects the result
                // tables in statement order, with the first entry yielding three tables, six in
                // total.
                iRetVal = oTools.GetData(oTools.Native, (sAryQuery), ref oDsTempInfo, ref sErr);
                if (iRetVal != 1 && sErr.Length > 0)
                {
                    rsErr = sErr;
                    return iRet;
                }

                // Names are applied only to tables that exist, and a later lookup by a name that
                // was never assigned returns null.
                if (oDsTempInfo.Tables.Count > 0)
                    oDsTempInfo.Tables[0].TableName = "TEMPLATE_INFO";
                if (oDsTempInfo.Tables.Count > 1)
                    oDsTempInfo.Tables[1].TableName = "TEMPLATE_HEADER";
                if (oDsTempInfo.Tables.Count > 2)
                    oDsTempInfo.Tables[2].TableName = "MAIL_DETAILS";
                if (oDsTempInfo.Tables.Count > 3)
                    oDsTempInfo.Tables[3].TableName = "TRANS_CUSTOM_LOV";
                if (oDsTempInfo.Tables.Count > 4)
                    oDsTempInfo.Tables[4].TableName = "DOC_CUSTOM_LOV";

                if (oDsTempInfo.Tables.Count > 5)
                    oDsTempInfo.Tables[5].TableName = "LOV_DISP_FORMAT";

                string strCaptionDesc = string.Empty;
                string StrLOV = string.Empty;

                // List values default to LOV_VALUE; the setting switches to LOV_DESCRIPTION for 1,
                // LOV_VAL_DESC for 2 and LOV_DESC_VAL for 3, and any other value keeps the
                // default. The setting is read only when the field list in table 2 has rows.
                strCaptionDesc = "LOV_VALUE";

                if (oDsTempInfo != null && oDsTempInfo.Tables.Count > 0 && oDsTempInfo.Tables.Contains("LOV_DISP_FORMAT") && oDsTempInfo.Tables[2].Rows.Count > 0)
                {

                    int iCustomLOVFormat = oTools.ConvertToInt(oDsTempInfo.Tables["LOV_DISP_FORMAT"].Rows[0]["FORMAT_CUST_LOV"].ToString());
                    if (iCustomLOVFormat == 1)
                    {
                        // Description only
                        strCaptionDesc = "LOV_DESCRIPTION";
                    }
                    else if (iCustomLOVFormat == 2)
                    {
                        //Value + Description 
                        strCaptionDesc = "LOV_VAL_DESC";
                    }
                    else if (iCustomLOVFormat == 3)
                    {
                        //Description + Value 
                        strCaptionDesc = "LOV_DESC_VAL";
                    }
                }
               

                // Without a template row, 2 is returned and sMessage and sSubject are not touched.
                if (oDsTempInfo == null || oDsTempInfo.Tables.Count == 0 || oDsTempInfo.Tables["TEMPLATE_INFO"].Rows.Count == 0)
                {
                    iRet = 2;
                    return iRet;
                }
                // A NULL template ID reads as an empty string, so it skips this check and
                // processing continues with iTemplateID at -1; a value below 1 returns 2.
                if (oDsTempInfo.Tables["TEMPLATE_INFO"].Rows[0]["MAIL_TMPL_ID"].ToString().Length > 0)
                {
                    int.TryParse(oDsTempInfo.Tables["TEMPLATE_INFO"].Rows[0]["MAIL_TMPL_ID"].ToString(), out iTemplateID);
                    if (iTemplateID < 1)
                    {
                        iRet = 2;
                        return iRet;
                    }
                }


                if (oDsTempInfo.Tables.Count > 1 && oDsTempInfo.Tables["TEMPLATE_HEADER"].Rows.Count > 0)
                {
                    sMessage = oDsTempInfo.Tables["TEMPLATE_HEADER"].Rows[0]["HEADER_MESSGE"].ToString();
                    // The <<Insert Table>> tag is swapped for an internal marker, which the
                    // details step at the end replaces with the rendered field table.
                    if (sMessage.Contains("<<Insert Table>>"))
                        sMessage = sMessage.Replace("<<Insert Table>>", "@#@AR_**_AR@#@");
                    sSubject = oDsTempInfo.Tables["TEMPLATE_HEADER"].Rows[0]["SUBJECT"].ToString();
                }



                // iTransID is read from the document data and is distinct from the iTransId
                // parameter. The parameter drives the template and custom property lookups, while
                // iTransID drives the property mapping and the document custom details. It stays 0
                // if the document DataSet has no rows.
                if (oDsDocInformation != null && oDsDocInformation.Tables.Count > 0 && oDsDocInformation.Tables[0].Rows.Count > 0)
                    int.TryParse(oDsDocInformation.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iTransID);

                // Custom property substitution and the leftover cleanup below run only for a
                // positive iTransId.
                if (iTransId > 0)
                {
                    string sPropErr = string.Empty;
                    string sPropertyName = string.Empty;
                    string StrLovMultiple = string.Empty;
                    int iCharID = 0;

                    DataRow[] oDRowsLOV = null;

                    Nucleus_GateWay.cCustomProperties oCustomField = new Nucleus_GateWay.cCustomProperties(ref oTools);
                    Shared.NucleusEnumerators.ReturnCode_Nucleus retCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Error;

                    // Object type 13 is the same type code the list-value query uses for
                    // transmittal values. An Error result sets iRet to -1 and throws, so the outer
                    // catch logs it and returns -1 with the property error text in rsErr.
                    retCode = oCustomField.GetCustomProperties(13, iTransId, 0, ref oDsTransUpdateProp, ref sPropErr);
                    if (retCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        iRet = -1;
                        throw new Exception(sPropErr);
                    }
                    if (oDsTransUpdateProp != null && oDsTransUpdateProp.Tables.Count > 0 && oDsTransUpdateProp.Tables[0].Rows.Count > 0)
                    {
                        for (int iIndex = 0; iIndex < oDsTransUpdateProp.Tables[0].Rows.Count; iIndex++)
                        {
                            // Each property row gives a placeholder of the form <<CHAR_NAME>> with
                            // the name trimmed, and every occurrence of it is replaced.
                            sPropertyName = "<<" + oDsTransUpdateProp.Tables[0].Rows[iIndex]["CHAR_NAME"].ToString().Trim() + ">>";
                            if (sMessage.Contains(sPropertyName))
                            {

                                // For single-valued properties, DATA_TYPE "3" values are parsed as
                                // dates and written as dd MMM yyyy with US month abbreviations; an
                                // empty date leaves the placeholder in place, and any other type
                                // is written as its trimmed value.
                                if (oTools.ConvertToInt(oDsTransUpdateProp.Tables[0].Rows[iIndex]["MULTIPLE_LOV"].ToString()) != 1)
                                {
                                    if (oDsTransUpdateProp.Tables[0].Rows[iIndex]["DATA_TYPE"].ToString().Trim() == "3")
                                    {
                                        if (oDsTransUpdateProp.Tables[0].Rows[iIndex]["CHAR_VALUE"].ToString().Trim().Length > 0)
                                        {
                                            // Convert.ToDateTime parses with the current culture,
                                            // and text it cannot parse throws to the outer catch.
                                            sMessage = sMessage.Replace(sPropertyName, Convert.ToDateTime(oDsTransUpdateProp.Tables[0].Rows[iIndex]["CHAR_VALUE"].ToString().Trim()).ToString("dd MMM yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
                                        }
                                    }
                                    else
                                        sMessage = sMessage.Replace(sPropertyName, oDsTransUpdateProp.Tables[0].Rows[iIndex]["CHAR_VALUE"].ToString().Trim());
                                }
                                else
                                {
                                    // For multi-select properties, every TRANS_CUSTOM_LOV row with
                                    // the same CHAR_ID is joined with commas, using the chosen
                                    // display column: rows A and B give "A,B". With no matching
                                    // rows, the placeholder stays.
                                    iCharID = oTools.ConvertToInt(oDsTransUpdateProp.Tables[0].Rows[iIndex]["CHAR_ID"].ToString());
                                    oDRowsLOV = oDsTempInfo.Tables["TRANS_CUSTOM_LOV"].Select("CHAR_ID=" + iCharID);

                                    if (oDRowsLOV.Length > 0)
                                    {
                                        for (int iLoop = 0; iLoop < oDRowsLOV.Length; iLoop++)
                                        {
                                            if (StrLovMultiple.Length > 0)
                                                StrLovMultiple = StrLovMultiple + ",";
                                            
                                            StrLovMultiple = StrLovMultiple + oDRowsLOV[iLoop][strCaptionDesc].ToString();
                                           
                                        }
                                        sMessage = sMessage.Replace(sPropertyName, StrLovMultiple);
                                        // Reset so that the next placeholder starts a fresh list.
                                        StrLovMultiple = "";
                                    }
                                }
                            }
                            // The subject gets the same treatment, except that single-valued dates
                            // are inserted as stored, without date formatting.
                            if (sSubject.Contains(sPropertyName))
                            {
                                if (oTools.ConvertToInt(oDsTransUpdateProp.Tables[0].Rows[iIndex]["MULTIPLE_LOV"].ToString()) != 1)
                                {
                                    sSubject = sSubject.Replace(sPropertyName, oDsTransUpdateProp.Tables[0].Rows[iIndex]["CHAR_VALUE"].ToString().Trim());
                                }
                                else
                                {
                                    iCharID = oTools.ConvertToInt(oDsTransUpdateProp.Tables[0].Rows[iIndex]["CHAR_ID"].ToString());
                                    oDRowsLOV = oDsTempInfo.Tables["TRANS_CUSTOM_LOV"].Select("CHAR_ID=" + iCharID);

                                    if (oDRowsLOV.Length > 0)
                                    {
                                        for (int iLoop = 0; iLoop < oDRowsLOV.Length; iLoop++)
                                        {
                                             if (StrLovMultiple.Length > 0)
                                                StrLovMultiple = StrLovMultiple + ",";
                                            
                                            StrLovMultiple = StrLovMultiple + oDRowsLOV[iLoop][strCaptionDesc].ToString();
                                            
                                        }
                                        sSubject = sSubject.Replace(sPropertyName, StrLovMultiple);
                                        StrLovMultiple = "";
                                    }
                                }
                            }
                        }
                    }

                    //remove other data
                try
                {
                    // Removes from message and subject any placeholders still present for template
                    // fields whose FIELD_NAME begins with CHAR_, so unset custom values leave no
                    // <<Caption>> text. Any failure here, such as a missing MAIL_DETAILS table, is
                    // ignored.
                    oDRowChars = oDsTempInfo.Tables["MAIL_DETAILS"].Select("FIELD_NAME LIKE 'CHAR_%'");

                    if (oDRowChars.Length > 0)
                    {

                        for (int iIndex = 0; iIndex < oDRowChars.Length; iIndex++)
                        {
                            if (sMessage.Contains("<<" + oDRowChars[iIndex]["FIELD_CAPTION"]?.ToString() + ">>"))
                            {
                                sMessage = sMessage.Replace("<<" + oDRowChars[iIndex]["FIELD_CAPTION"]?.ToString() + ">>", "");
                            }
                            if (sSubject.Contains("<<" + oDRowChars[iIndex]["FIELD_CAPTION"]?.ToString() + ">>"))
                            {
                                sSubject = sSubject.Replace("<<" + oDRowChars[iIndex]["FIELD_CAPTION"]?.ToString() + ">>", "");
                            }
                        }
                    }
                }
                catch
                {
                }

                }


                //Object Properties
                if (sMessage.Length > 0)
                {
                    // Remaining placeholders go to MappTransmittalPropertiestoMessage with object
                    // type 13, for the message first and then the subject, and doubled single
                    // quotes are collapsed to one afterwards.
                    if (oDsDocInformation != null && oDsDocInformation.Tables.Count > 0 && oDsDocInformation.Tables[0].Rows.Count > 0)
                        int.TryParse(oDsDocInformation.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iTransID);
                    if (iTransID > 0)
                    {

                        iRetVal = MappTransmittalPropertiestoMessage(iTransID, ref sMessage,
                           ref sErr, 13);


                        iRetVal = MappTransmittalPropertiestoMessage(iTransID, ref sSubject,
                           ref sErr, 13);

                        sMessage = sMessage.Replace("''", "'");
                        sSubject = sSubject.Replace("''", "'");
                    }


                }
                else if (sSubject.Length > 0)
                {
                    // With an empty message, only the subject is mapped.
                    if (oDsDocInformation != null && oDsDocInformation.Tables.Count > 0 && oDsDocInformation.Tables[0].Rows.Count > 0)
                        int.TryParse(oDsDocInformation.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iTransID);
                    if (iTransID > 0)
                    {

                        iRetVal = MappTransmittalPropertiestoMessage(iTransID, ref sSubject,
                           ref sErr, 13);

                        sSubject = sSubject.Replace("''", "'");
                    }
                }



                //Details
                if (oDsTempInfo.Tables.Count > 2 && oDsTempInfo.Tables["MAIL_DETAILS"].Rows.Count > 0)
                {
                    // The details table is built only when the template defines fields, and
                    // CollectProjectIDandTaskInfo gathers the row data for the transmittal into
                    // oDsUpdate.
                    oDsUpdate = new DataSet();

                    iRetVal = CollectProjectIDandTaskInfo(oDsDocInformation, iTransId, ref oDsUpdate, ref sErr);

                    if (iRetVal != 1 && sErr.Length > 0)
                    {
                        rsErr = sErr;
                        return iRet;
                    }

                    oDsLOVUpdated = new DataSet();
                    // The rendering input holds copies of the field list first, then the document
                    // list values and the display setting when those tables exist.
                    oDsLOVUpdated.Tables.Add(oDsTempInfo.Tables["MAIL_DETAILS"].DefaultView.ToTable());
                    if (oDsTempInfo.Tables.Contains("DOC_CUSTOM_LOV"))
                        oDsLOVUpdated.Tables.Add(oDsTempInfo.Tables["DOC_CUSTOM_LOV"].DefaultView.ToTable());

                    if (oDsTempInfo.Tables.Contains("LOV_DISP_FORMAT"))
                        oDsLOVUpdated.Tables.Add(oDsTempInfo.Tables["LOV_DISP_FORMAT"].DefaultView.ToTable());

                    // When nothing was collected, a copy of the caller's document data is used
                    // instead.
                    if (oDsUpdate == null || oDsUpdate.Tables.Count == 0 || oDsUpdate.Tables[0].Rows.Count == 0)
                        oDsUpdate = oDsDocInformation.Copy();

                    // CollectDocCustomDetails receives iTransID from the document data, not the
                    // iTransId parameter.
                    CollectDocCustomDetails(ref oDsUpdate, iTransID);


                    //Arrange sort order of fields


                    strPropertyrValue = string.Empty;
                    if (oDsUpdate != null && oDsUpdate.Tables.Count > 0 && oDsUpdate.Tables[0].Rows.Count > 0)
                    {
                        string[] sSort = new string[2];
                        string strSort = string.Empty;
                        DataSet oDsOrder = null;
                        try
                        {
                            // Sort order comes from MAIL_TEMP_MAPP_ORDER for the resolved
                            // template, and field names are joined with commas into a DataView
                            // sort expression: DOC_NO then REV give "DOC_NO,REV".
                            sSort[0] = "*,SELECT * FROM MAIL_TEMP_MAPP_ORDER " +
                                " WHERE TEMPLATE_ID= " + iTemplateID + "ORDER BY SORT_ORDER";
                            iRetVal = oTools.GetData(oTools.Native, (sSort), ref oDsOrder, ref sErr);
                            if (oDsOrder != null && oDsOrder.Tables.Count > 0 && oDsOrder.Tables[0].Rows.Count > 0)
                            {
                                for (int iIndex = 0; iIndex < oDsOrder.Tables[0].Rows.Count; iIndex++)
                                {
                                    if (strSort.ToString().Length > 0)
                                    {
                                        strSort = strSort + ",";
                                        strSort = strSort + oDsOrder.Tables[0].Rows[iIndex]["FIELD_NAME"].ToString() + "";
                                    }
                                    else
                                        strSort = oDsOrder.Tables[0].Rows[iIndex]["FIELD_NAME"].ToString() + "";
                                }
                                // Sorting throws if a listed field is not a column of the data;
                                // the empty catch then leaves oDsUpdatedInfo empty, and the
                                // unsorted data is used below.
                                oDsUpdate.Tables[0].DefaultView.Sort = strSort;
                                DataTable dtInfo = new DataTable();
                                dtInfo = oDsUpdate.Tables[0].DefaultView.ToTable();

                               
                                oDsUpdatedInfo.Tables.Add(dtInfo);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        
                    }

                  
                    // The sorted copy is rendered when it has rows; otherwise the unsorted
                    // collected data is rendered.
                    if (oDsUpdatedInfo != null && oDsUpdatedInfo.Tables.Count > 0 && oDsUpdatedInfo.Tables[0].Rows.Count > 0)
                    {


                        iRetVal = GenerateMessageFormatHtmlView(oDsLOVUpdated, oDsUpdatedInfo, ref strPropertyrValue, ref sErr);
                      

                    }
                    else
                        iRetVal = GenerateMessageFormatHtmlView(oDsLOVUpdated, oDsUpdate, ref strPropertyrValue, ref sErr);

                    

                    // A rendering failure that carries a message returns 2 with rsErr set, while
                    // sMessage is already substituted but has no table.
                    if (iRetVal != 1 && sErr.Length > 0)
                    {
                        rsErr = sErr;
                        return iRet;
                    }
                    // The rendered table replaces the marker, with blank lines on both sides;
                    // templates without <<Insert Table>> get it appended at the end.
                    if (sMessage.Contains("@#@AR_**_AR@#@"))
                        sMessage = sMessage.Replace("@#@AR_**_AR@#@", "\r\n\n" + strPropertyrValue + "\r\n\n");
                    else
                        sMessage = sMessage + "\r\n\n" + strPropertyrValue;


                }

                // Returns 1 only when some message text exists; a template with only a subject
                // returns 2 even though sSubject was filled.
                if (sMessage.Length > 0)
                    iRet = 1;

                return iRet;
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, " ", "", " MailTools");
                }
                catch
                {
                }
                rsErr = exc.Message;
                return iRet;
            }
            finally
            {
                // The locals are cleared here, and nothing is disposed.
                sAryQuery = null;
                oDsTempInfo = null;
                oDsLOVUpdated = null;
                strQuery = null;
            }
        }
    }
  


       
}

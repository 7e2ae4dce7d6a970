/*
 * Supports deleting documents in several ways: it reports what is still linked to a document,
 * reads the configured viewer type, copies CR, CN, MOM, transmittal, project and ALRARO master
 * rows into matching _DEL tables and deletes those copies again, and writes mapped property values
 * into a Solid Edge file. For each of those entity types, an Insert method and a Remove
 * counterpart take the same IDs, so Remove clears the rows Insert copied. The methods that take a
 * list pass their comma separated IDs through ToSafeIdList, so only numeric entries reach the SQL
 * text. Project and ALRARO IDs arrive as integers instead. Every database call goes through
 * oTools.GetData or oTools.ExecuteSQL. Failures are caught inside each method and come back as a
 * return value, a ref error string or a message box, and the catch blocks also log them through
 * oTools.ErrorLog.
 */
using Shared;
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Drawing.Printing;
using System.Collections.Generic;
using HtmlAgilityPack;
namespace Utilities
{
    /// <summary>
    /// A collection of tools for use with Documents
    /// </summary>
    public partial class DocumentTools
    {
        /// <summary>
        /// Method to view Documents deletion failures
        /// </summary>
        public void ShowDocumentDeletionFailureHelp(int  viDocID, int iPurpose)
        {
            int iRetVal = -1;
            string sMsg = "";
            string sErr = "";
            string sHeading = "";

            // Fourteen queries run in one GetData call. Indexes 0 to 4, 10 and 12 each return a
            // single ICOUNT row, and the others return the detail rows behind those counts. The
            // reading, renaming and removing code below depends on this exact order.
            string[] asQuery = new string[14];

            DataSet dsData = new DataSet();

            try
            {
                // Only 6 and 27 set a heading. Any other iPurpose leaves sHeading empty, so the
                // message then starts directly with the first count line's line break.
                if (iPurpose == 6)
                    sHeading = "Document   deletion aborted, because it is connected to various objects";
                else if (iPurpose == 27)
                    sHeading = "Document is connected to various objects";
                /************* SQLS ************/
                asQuery[0] = "*, SELECT COUNT(*) AS ICOUNT FROM ORDER_DOCUMENTS WHERE IDOC_ID = " + viDocID.ToString();
                // OBJECT_TYPE = 0 is paired with OBJECT_ID here and in queries 2, 3, 6, 7 and 8,
                // so only link rows of that type match viDocID.
                asQuery[1] = "*, SELECT COUNT(*) AS ICOUNT FROM ALRARO_OBJECTS WHERE OBJECT_TYPE=0 AND OBJECT_ID = " + viDocID.ToString();
                // Two separate counts are added into one ICOUNT. A document with 2 CR_OBJECTS rows
                // and 1 CR_ATTACHMENTS row reports 3 CRs.
                asQuery[2] = "*, DECLARE @CO_COUNT INT " +
                " DECLARE @CA_COUNT INT " +
                " SELECT @CO_COUNT = COUNT(*) FROM CR_OBJECTS WHERE OBJECT_TYPE = 0 " +
                " AND OBJECT_ID = " + viDocID.ToString() +
                " SELECT @CA_COUNT =COUNT(*) FROM CR_ATTACHMENTS WHERE IDOC_ID = " + viDocID.ToString() +
                " SELECT (@CO_COUNT + @CA_COUNT) AS ICOUNT";
                // Counts DCN_OBJECTS link rows of type 0 for this document. Query 8 lists the DCN
                // reference numbers behind them.
                asQuery[3] = "*, SELECT COUNT(*) AS ICOUNT FROM DCN_OBJECTS WHERE OBJECT_TYPE = 0 " +
                            " AND OBJECT_ID = " + viDocID.ToString();
                // MOM_MASTER carries the object link on the master row itself and uses the text
                // value 'DOCUMENT' rather than the numeric 0 used by the link tables.
                asQuery[4] = "*, SELECT COUNT(*) AS ICOUNT FROM MOM_MASTER WHERE" +
                            " OBJECT_TYPE = 'DOCUMENT' AND OBJECT_ID = " + viDocID.ToString();
                // Detail list for the project count at index 0. Aliases containing spaces become
                // the column names of the returned table.
                asQuery[5] = "*, SELECT ORDER_MASTER.ORDER_NO AS 'Project Number', ORDER_MASTER.ORDER_DESCRIPTION " +
                            "AS 'Project Description' FROM ORDER_DOCUMENTS INNER JOIN ORDER_MASTER ON ORDER_DOCUMENTS.ORDER_ID = " +
                            "ORDER_MASTER.ORDER_ID WHERE ORDER_DOCUMENTS.IDOC_ID = " + viDocID.ToString();
                // Goes from the object link to its task and then to the task's header, giving one
                // row per linked task with both the header name and the task name.
                asQuery[6] = "*, SELECT ALRARO_HEADER.ALRARO_NAME AS 'Alraro Name', ALRARO_DETAILS.TASK_NAME AS 'Task Name' FROM ALRARO_OBJECTS INNER JOIN ALRARO_DETAILS ON " +
                            "ALRARO_OBJECTS.TASK_ID = ALRARO_DETAILS.TASK_ID INNER JOIN ALRARO_HEADER ON ALRARO_DETAILS.ALRARO_ID = ALRARO_HEADER.ALRARO_ID WHERE " +
                            " ALRARO_OBJECTS.OBJECT_TYPE=0 AND ALRARO_OBJECTS.OBJECT_ID = " + viDocID.ToString();
                // UNION removes duplicate rows and takes its column name from the first SELECT. A
                // CR linked through both CR_OBJECTS and CR_ATTACHMENTS therefore shows one
                // reference number here, while the count from query 2 adds it twice.
                asQuery[7] = "*, SELECT CR_REF_NO AS 'CR Reference Number' FROM CR_OBJECTS INNER JOIN CR_MST ON " +
                            "CR_OBJECTS.CR_ID= CR_MST.CR_ID WHERE CR_OBJECTS.OBJECT_TYPE=0 AND OBJECT_ID= " + viDocID.ToString() +
                " UNION " +
                "SELECT CR_REF_NO FROM CR_MST CM INNER JOIN CR_ATTACHMENTS CA " +
                "ON CM.CR_ID = CA.CR_ID WHERE CA.IDOC_ID = " + viDocID.ToString();
                // CN reference numbers come from DCN_MST through DCN_OBJECTS only. Unlike the CR
                // list, there is no attachment branch.
                asQuery[8] = "*, SELECT  DCN_REF_NO AS 'CN Reference Number' FROM DCN_MST INNER JOIN DCN_OBJECTS ON " +
                            "DCN_OBJECTS.DCN_ID = DCN_MST.DCN_ID WHERE DCN_OBJECTS.OBJECT_TYPE = 0 AND " +
                            "DCN_OBJECTS.OBJECT_ID = " + viDocID.ToString();
                // LEFT OUTER JOIN keeps MOM rows whose BOARD_CODE has no BOARD_MSTR match, leaving
                // Board Name null. DISTINCT collapses repeated reference and board pairs.
                asQuery[9] = "*, SELECT  DISTINCT MOM_MASTER.MOM_REF_NO AS 'MOM Reference Number', " +
                            "BOARD_MSTR.DESCRIPTION AS 'Board Name' FROM  MOM_MASTER LEFT OUTER JOIN BOARD_MSTR ON " +
                            "MOM_MASTER.BOARD_CODE = BOARD_MSTR.BOARD_CODE WHERE MOM_MASTER.OBJECT_TYPE = 'DOCUMENT' AND MOM_MASTER.OBJECT_ID = " +
                            viDocID.ToString();
                // Counts every TRANS_DOC_DET row for the document. The list at index 11 uses
                // DISTINCT, so a transmittal holding the document in 2 rows counts 2 but is listed
                // once.
                asQuery[10] = "*, SELECT COUNT(*) AS ICOUNT FROM TRANS_DOC_DET WHERE IDOC_ID = " + viDocID.ToString();
                asQuery[11] = "*, SELECT DISTINCT TRANSMITTAL_MST.TRANS_REF_NO AS 'Transmittal Reference Number' FROM TRANS_DOC_DET INNER JOIN TRANSMITTAL_MST ON TRANS_DOC_DET.TRANS_ID = TRANSMITTAL_MST.TRANS_ID WHERE TRANS_DOC_DET.IDOC_ID = " + viDocID.ToString();
                // Counts links where this document is on the X_IDOC_ID side. Query 13 lists the
                // documents on the IDOC_ID side of those same links.
                asQuery[12] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_LINKS WHERE X_IDOC_ID = " + viDocID.ToString();
                // The inner joins to DP_LEVEL_DOC and FILE_INDEX mean a linked document without a
                // matching row in either table is counted at index 12 but left out of this list.
                asQuery[13] = "*, SELECT DOC_INFO.DOC_NO AS 'Document Number', DOC_INFO.REV_NO_VALUE AS 'Revision No', " +
                    "DOC_INFO.DOC_DESCRIPTION AS Description, FI.ORIGINAL_F_NAME AS 'File Name', DOC_INFO.SHEET_NO AS 'Sheet No' " +
                    "FROM DP_LEVEL_DOC INNER JOIN DOC_INFO ON DP_LEVEL_DOC.GENO_KEY = DOC_INFO.GENO_KEY " +
                    "INNER JOIN FILE_INDEX FI " +
                    " ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                    " INNER JOIN DOC_INFO_LINKS ON DOC_INFO.IDOC_ID = DOC_INFO_LINKS.IDOC_ID WHERE DOC_INFO_LINKS.X_IDOC_ID = " + viDocID.ToString();

                // GetData fills dsData with one table per query. Any return other than 1 is
                // treated as failure.
                iRetVal = oTools.GetData(oTools.Native, asQuery, ref dsData, ref sErr);
                if (iRetVal != 1)
                {
                    // Shows the lookup failure with sErr appended and returns before any table is
                    // read, so no dialog opens.
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1463"), 700027, true) + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The summary text starts with the heading chosen above and then adds one line per
                // count.
                sMsg = sHeading;
                // A COUNT query always returns exactly one row, so Rows[0] is read directly. The
                // seven counts come from tables 0 to 4, 10 and 12 and must be read here, by index,
                // before tables are removed below and the indexes shift.
                sMsg += "\r\nNumber of 'PROJECT's' Connected: " + dsData.Tables[0].Rows[0]["ICOUNT"].ToString();
                sMsg += "\r\nNumber of 'ALRARO's' Connected: " + dsData.Tables[1].Rows[0]["ICOUNT"].ToString();
                sMsg += "\r\nNumber of 'CR's' Connected: " + dsData.Tables[2].Rows[0]["ICOUNT"].ToString();
                sMsg += "\r\nNumber of 'CN's' Connected: " + dsData.Tables[3].Rows[0]["ICOUNT"].ToString();
                sMsg += "\r\nNumber of 'MOM's' Connected: " + dsData.Tables[4].Rows[0]["ICOUNT"].ToString();
                sMsg += "\r\nNumber of 'TRANSMITTAL's' Connected: " + dsData.Tables[10].Rows[0]["ICOUNT"].ToString();
                sMsg += "\r\nNumber of 'DOCUMENTS' Linked to this document:" + dsData.Tables[12].Rows[0]["ICOUNT"].ToString();

                // Renaming relies on GetData naming its result tables TS_Table0 to TS_Table13 in
                // query order. The new names label the seven detail tables handed to the form.
                dsData.Tables["TS_Table5"].TableName = "PROJECT";
                dsData.Tables["TS_Table6"].TableName = "ALRARO";
                dsData.Tables["TS_Table7"].TableName = "CR";
                dsData.Tables["TS_Table8"].TableName = "CN";
                dsData.Tables["TS_Table9"].TableName = "MOM";
                dsData.Tables["TS_Table11"].TableName = "TRANSMITTAL";
                dsData.Tables["TS_Table13"].TableName = "LINKED DOCUMENTS";
                dsData.AcceptChanges();

                // The count tables still carry their original names, so they are removed by those
                // names. Afterwards dsData holds only the seven renamed detail tables.
                dsData.Tables.Remove("TS_Table0");
                dsData.Tables.Remove("TS_Table1");
                dsData.Tables.Remove("TS_Table2");
                dsData.Tables.Remove("TS_Table3");
                dsData.Tables.Remove("TS_Table4");
                dsData.Tables.Remove("TS_Table10");
                dsData.Tables.Remove("TS_Table12");
                dsData.AcceptChanges();

                // The form gets the count summary as text and the detail tables as data.
                // ShowDialog blocks until the user closes it.
                frmHelpGridwithExport oDetails = new frmHelpGridwithExport(sMsg, dsData);
                oDetails.ShowDialog();
            }
            catch (Exception Ex)
            {
                // Any exception lands here, including one from a missing table, row or column. The
                // log call sits in its own try so that a logging failure cannot escape the method.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1463"), 700028, true) + Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, " ", "DocumentTools", " Document");
                }
                catch { }
            }
        }

        /// <summary>
        /// Method to view Viser Type
        /// </summary>
        public int GetViewerServer(ref string sErr)
        {
            string[] asQuery = new string[1];
            int iRetVal = -1;
            DataSet dsData = new DataSet();
            int iViewerType = -1;

            try
            {
                asQuery[0] = "*,SELECT VIEWER_TYPE FROM SYS_CONFIG";
                iRetVal = oTools.GetData(oTools.Native, asQuery, ref dsData, ref sErr);
                // Success needs a positive GetData return and at least one row. Otherwise the
                // exception below sends control to the catch, which returns -1 with sErr set.
                if ((iRetVal > 0) && (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0))
                {
                    // Only the first row of SYS_CONFIG is read. If VIEWER_TYPE is null or not
                    // numeric, TryParse sets iViewerType to 0 and no error is raised, so the
                    // caller receives 0 rather than -1.
                    int.TryParse(dsData.Tables[0].Rows[0]["VIEWER_TYPE"].ToString(), out iViewerType);
                }
                else
                    throw new Exception("Error while fetching the viser type. " + sErr);
            }
            catch (Exception Ex)
            {
                // A result of -1 therefore means the read failed. Any other value came from the
                // table or from a failed parse.
                iViewerType = -1;
                sErr = Ex.Message;
            }
            return iViewerType;
        }

        /// <summary>
        /// A Method to insert data in CR_MST_DEL for the specified CR_IDs
        /// </summary>
        /// <param name="sCRIDs">Comma seperated string of CR_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public bool InsertDeleteDetailsforCR(string sCRIDs, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // The inner join copies one row per CR_OBJECTS link, storing that link's OBJECT_ID
                // in IDOC_ID. A CR linked to 3 objects writes 3 rows, and a CR with no links
                // writes none.
                asQuery[0] = "INSERT INTO CR_MST_DEL(CR_ID,CR_REF_NO,RAISED_BY,RAISED_ON,APPROVED_BY, " +
   "APPROVED_ON,CANCELLED_BY,CANCELLED_ON,STATUS,CHECKLIST_ID,LAST_EDITED_BY, " +
   "LAST_EDITED_ON,SUBMITTED_BY,SUBMITTED_ON,CM.CR_CATEGORY, " +
   " REMARKS,IS_IMPORTED,ROUTING_TYPE,EXPECT_COMP_DATE,IDOC_ID)" +
   "SELECT CM.CR_ID,CR_REF_NO, RAISED_BY,RAISED_ON,APPROVED_BY,APPROVED_ON,CANCELLED_BY, " +
   "CANCELLED_ON,STATUS,CHECKLIST_ID,LAST_EDITED_BY,LAST_EDITED_ON, " +
   "SUBMITTED_BY,SUBMITTED_ON,CM.CR_CATEGORY,REMARKS,IS_IMPORTED,ROUTING_TYPE, " +
   "CM.EXPECT_COMP_DATE,CO.OBJECT_ID " +
   "FROM CR_MST CM " +
   " INNER JOIN CR_OBJECTS CO  ON CM.CR_ID = CO.CR_ID " +
   " WHERE CM.CR_ID IN(" + ToSafeIdList(sCRIDs) + ")";
                // A return of 1 from ExecuteSQL is the only success. Anything else rethrows its
                // error text so that the catch logs it and returns false.
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);

                return true;
            }
            catch (Exception Ex)
            {
                // The caller sees only false and the message in sErr. The log call is wrapped so
                // that its own failure is swallowed.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Insert CR Details ", "DocumentTools", " Document");
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// A Method to insert data in DCN_MST_DEL for the specified DCN_IDs
        /// </summary>
        /// <param name="sCNIDs">Comma seperated string of DCN_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public bool InsertDeleteDetailsforCN(string sCNIDs, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // Uses the same pattern as the CR copy. The inner join to DCN_OBJECTS writes one
                // DCN_MST_DEL row per linked object, with that OBJECT_ID stored as IDOC_ID.
                asQuery[0] = "INSERT INTO DCN_MST_DEL(DCN_ID,DCN_REF_NO,RAISED_BY,RAISED_ON,APPROVED_BY, " +
                    " APPROVED_ON,CANCELLED_BY,CANCELLED_ON, " +
                    " STATUS,CHECKLIST_ID,SERVER_ID,LAST_EDITED_BY,LAST_EDITED_ON,ADDED_FROM,TASK_ID, " +
                    " SUBMITTED_BY,SUBMITTED_ON,CR_ID, " +
                    " REMARKS,IDOC_ID)" +
                    "SELECT DCN_MST.DCN_ID,DCN_REF_NO,RAISED_BY,RAISED_ON,APPROVED_BY,APPROVED_ON, " +
                    " CANCELLED_BY,CANCELLED_ON, " +
                    " STATUS,CHECKLIST_ID,SERVER_ID,LAST_EDITED_BY,LAST_EDITED_ON,ADDED_FROM,TASK_ID, " +
                    " SUBMITTED_BY,SUBMITTED_ON,CR_ID, " +
                    " REMARKS,DCN_OBJECTS.OBJECT_ID " +
                    "FROM DCN_MST  " +
                    " INNER JOIN DCN_OBJECTS ON DCN_MST.DCN_ID = DCN_OBJECTS.DCN_ID" +
                    " WHERE DCN_MST.DCN_ID  IN(" + ToSafeIdList(sCNIDs) + ")";

                // Any return but 1 becomes an exception carrying sErr, which leads to logging and
                // a false result.
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);

                return true;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Insert CR  ", "DocumentTools", " Document");
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        ///  A Method to insert data in MOM_MASTER_DEL for the specified MOM_IDs
        /// </summary>
        /// <param name="sMOMIDs">Comma seperated string of MOM_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public bool InsertDeleteDetailsforMOM(string sMOMIDs, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // There is no join here. Rows are copied straight from MOM_MASTER with their own
                // OBJECT_ID and OBJECT_TYPE, so the copy is not multiplied by links as in the CR
                // and CN versions.
                asQuery[0] = " Insert into MOM_MASTER_DEL(" +
                             "  MOM_ID,MOM_REF_NO,OBJECT_ID,OBJECT_TYPE, " +
                             "BOARD_CODE,CREATED_ON,REMARKS,ADDL_DETAILS,CREATED_BY,CONCLUSION,STATUS) " +
                             "SELECT MOM_ID,MOM_REF_NO,OBJECT_ID,OBJECT_TYPE, " +
                             "BOARD_CODE,CREATED_ON,REMARKS,ADDL_DETAILS,CREATED_BY,CONCLUSION,STATUS FROM MOM_MASTER " +
                             " WHERE MOM_ID IN(" + ToSafeIdList(sMOMIDs) + ")";

                // As in the other copy methods, only a return of 1 counts as success.
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);

                return true;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Insert MOM details ", "DocumentTools", " Document");
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// A Method to insert data in TRANSMITTAL_MST_DEL for the specified TRANS_IDs
        /// </summary>
        /// <param name="sTransIDs">Comma seperated string of TRANS_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public bool InsertDeleteDetailsforTransmittal(string sTransIDs, ref string sErr)
        {
            string[] asQuery = new string[2];
            string[] asBindVar = new string[2];
            int iRetVal = -1;

            try
            {
                // Copies the TRANSMITTAL_MST rows directly with no join. The document rows in
                // TRANS_DOC_DET are not copied.
                asQuery[0] = "INSERT INTO TRANSMITTAL_MST_DEL(TRANS_ID,TRANS_REF_NO,TRANS_CATEGORY, " +
                    "TRANS_TYPE_CODE,PROJECT_ID,TRANS_DESC,TRANS_STATUS,CREATED_BY, " +
                    "CREATED_ON,RELEASED_BY,RELEASED_ON,SERVER_ID,LAST_EDITED_BY, " +
                    "LAST_EDITED_ON,ACKNOWLEDGE_BY,ACKNOWLEDGE_ON,ACK_REMARKS,ACK_REF,ACK_BY_SYS, " +
                    "ACK_ON_SYS,LOCKED_BY,LOCKED_ON,LCS_CODE,REPORT_FILE_ID,RELEASED_ON_SYS, " +
                    "CREATED_ON_SYS)" +
                    "SELECT TRANS_ID,TRANS_REF_NO,TRANS_CATEGORY, " +
                    "TRANS_TYPE_CODE,PROJECT_ID,TRANS_DESC,TRANS_STATUS,CREATED_BY, " +
                    "CREATED_ON,RELEASED_BY,RELEASED_ON,SERVER_ID,LAST_EDITED_BY, " +
                    "LAST_EDITED_ON,ACKNOWLEDGE_BY,ACKNOWLEDGE_ON,ACK_REMARKS,ACK_REF,ACK_BY_SYS,ACK_ON_SYS, " +
                    "LOCKED_BY,LOCKED_ON,LCS_CODE,REPORT_FILE_ID,RELEASED_ON_SYS, " +
                    "CREATED_ON_SYS FROM TRANSMITTAL_MST WHERE TRANS_ID IN(" + ToSafeIdList(sTransIDs) + ")";
                // Runs the copy. Failure takes the same throw, log and return-false path as the
                // other insert methods.
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);

                return true;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Insert Transmittal Details ", "DocumentTools", " Document");
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// A Method to insert data in ORDER_MASTER_DEL for the specified iOrderID
        /// </summary>
        /// <param name="iOrderID">Project ID</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public bool InsertDeleteDetailsforProject(int iOrderID, ref string sErr)
        {
            string[] asQuery = new string[2];
            string[] asBindVar = new string[2];
            int iRetVal = -1;

            try
            {
                // iOrderID is an int, so it goes into the SQL text without ToSafeIdList. Only the
                // ORDER_MASTER row with that ORDER_ID is copied.
                asQuery[0] = "INSERT INTO ORDER_MASTER_DEL (ORDER_ID,ORDER_NO,ORDER_DESCRIPTION,ORDER_SHORT_DESCRIPTION,REMARKS,START_DATE, " +
                    "END_DATE,CUSTOMER,ORDER_STATUS,SRV_ID,PROJECT_MANAGER,PM_DESIGNATION,MAN_HOUR_RATE, " +
                    "DOC_REV_SERIES_ID,AGING_DAYS,LAST_EDITED_BY,LAST_EDITED_ON, " +
                    "MAIL_ID,MAIL_GENO_KEY,PERCENTAGE_COMPLETED_ORDER,PROJECT_ENQUIRY,CUSTOMER_NAME,GENO_KEY) " +
                    "SELECT ORDER_ID,ORDER_NO,ORDER_DESCRIPTION,ORDER_SHORT_DESCRIPTION,REMARKS,START_DATE, " +
                    "END_DATE,CUSTOMER,ORDER_STATUS,SRV_ID,PROJECT_MANAGER,PM_DESIGNATION,MAN_HOUR_RATE, " +
                    "DOC_REV_SERIES_ID,AGING_DAYS,LAST_EDITED_BY,LAST_EDITED_ON, " +
                    "MAIL_ID,MAIL_GENO_KEY,PERCENTAGE_COMPLETED_ORDER,PROJECT_ENQUIRY,CUSTOMER_NAME,GENO_KEY " +
                    "  FROM ORDER_MASTER " +
                    " WHERE ORDER_ID =" + iOrderID.ToString();
                // Returns true only when ExecuteSQL reports 1. Otherwise sErr carries the message
                // and the method returns false.
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
                return true;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Insert Transmittal Details ", "DocumentTools", " Document");
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// A Method to insert data in ALRARO_HEADER_DEL for the specified iAlraroID
        /// </summary>
        /// <param name="iAlraroID">ALRARO ID</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public bool InsertDeleteDetailsforALRARO(int iAlraroID, ref string sErr)
        {
            string[] asQuery = new string[2];
            string[] asBindVar = new string[2];
            int iRetVal = -1;

            try
            {
                // ALRARO_REF_NO and ALRARO_NAME sit inside SQL comments in both the column list and the
                // select list. They are not copied, and the two lists stay aligned.
                asQuery[0] = " INSERT INTO ALRARO_HEADER_DEL(ALRARO_ID,/*ALRARO_REF_NO,ALRARO_NAME,*/STATUS,ALRARO_REVNO,ORDER_ID,SRV_ID,LAST_EDITED_BY, " +
                    "LAST_EDITED_ON,APPROVED_BY,APPROVED_ON,CLOSED_BY,CLOSED_ON,REMARKS,LOCKED_BY,LOCKED_ON)" +
                    "SELECT  ALRARO_ID,/*ALRARO_REF_NO,ALRARO_NAME,*/ STATUS,ALRARO_REVNO,ORDER_ID,SRV_ID,LAST_EDITED_BY, " +
                    "LAST_EDITED_ON,APPROVED_BY,APPROVED_ON,CLOSED_BY,CLOSED_ON,REMARKS,LOCKED_BY,LOCKED_ON" +
                    " FROM ALRARO_HEADER WHERE ALRARO_ID =" + iAlraroID.ToString();
                // A single integer ID selects the ALRARO_HEADER row. Only that header is copied,
                // not its task or object rows.
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
                return true;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Insert Transmittal Details ", "DocumentTools", " Document");
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// A Method to delete a recently inserted CR data from CR_MST_DEL for the specified CR_IDs
        /// </summary>
        /// <param name="sCRIDs">Comma seperated string of CR_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public void RemoveDeleteDetailsforCR(string sCRIDs, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // Deletes every CR_MST_DEL row with these CR_IDs. That takes out all the
                // per-object rows InsertDeleteDetailsforCR wrote for them, and any other copies of
                // the same CRs as well.
                asQuery[0] = "DELETE FROM CR_MST_DEL WHERE CR_ID IN(" + ToSafeIdList(sCRIDs) + ")";
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
            }
            catch (Exception Ex)
            {
                // The method returns nothing, so the caller can detect a failure only through
                // sErr. The error is also written to the log.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Remove CR Deleted Details ", "DocumentTools", " Document");
                }
                catch { }
            }
        }

        /// <summary>
        /// A Method to delete a recently inserted CN data from DCN_MST_DEL for the specified DCN_IDs
        /// </summary>
        /// <param name="sCNIDs">Comma seperated string of DCN_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public void RemoveDeleteDetailsforCN(string sCNIDs, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // Counterpart of InsertDeleteDetailsforCN. All DCN_MST_DEL rows for the listed IDs
                // are removed together, one for each object link they were copied with.
                asQuery[0] = "DELETE FROM DCN_MST_DEL WHERE DCN_ID IN(" + ToSafeIdList(sCNIDs) + ")";
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
            }
            catch (Exception Ex)
            {
                // Failure is reported only through sErr and the log entry, since the method
                // returns nothing.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Remove MOM Details  ", "DocumentTools", " Document");
                }
                catch { }
            }
        }

        /// <summary>
        /// A Method to delete a recently inserted MOM data from MOM_MASTER_DEL for the specified MOM_IDs
        /// </summary>
        /// <param name="sMOMIDs">Comma seperated string of MOM_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public void RemoveDeleteDetailsforMOM(string sMOMIDs, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // Counterpart of InsertDeleteDetailsforMOM, matching rows by MOM_ID.
                asQuery[0] = "DELETE FROM MOM_MASTER_DEL WHERE MOM_ID IN(" + ToSafeIdList(sMOMIDs) + ")";
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
            }
            catch (Exception Ex)
            {
                // As with the other Remove methods, the caller must check sErr to learn of a
                // failure.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Remove MOM Details  ", "DocumentTools", " Document");
                }
                catch { }
            }
        }

        /// <summary>
        /// A Method to delete a recently inserted TRANSMITTAL data from TRANSMITTAL_MST_DEL for the specified TRANS_IDs
        /// </summary>
        /// <param name="sTransIDs">Comma seperated string of TRANS_IDs</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public void RemoveDeleteDetailsforTransmittal(string sTransIDs, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // Counterpart of InsertDeleteDetailsforTransmittal, matching rows by TRANS_ID.
                asQuery[0] = "DELETE FROM TRANSMITTAL_MST_DEL WHERE TRANS_ID IN(" + ToSafeIdList(sTransIDs) + ")";
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
            }
            catch (Exception Ex)
            {
                // Failure leaves its message in sErr and a log entry. Nothing is returned.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Remove CR Deleted Details ", "DocumentTools", " Document");
                }
                catch { }
            }
        }

        /// <summary>
        /// A Method to delete a recently inserted Project data from ORDER_MASTER_DEL for the specified iOrderID
        /// </summary>
        /// <param name="iOrderID">Project ID</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public void RemoveDeleteDetailsforProject(int iOrderID, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // Removes every ORDER_MASTER_DEL row for this ORDER_ID, including the one
                // InsertDeleteDetailsforProject wrote. The int goes into the SQL text directly.
                asQuery[0] = "DELETE FROM ORDER_MASTER_DEL WHERE ORDER_ID=" + iOrderID.ToString();
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
            }
            catch (Exception Ex)
            {
                // The error stays in sErr for the caller, since the method has no return value.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Remove_Projectdetails ", "DocumentTools", " Document");
                }
                catch { }
            }
        }

        /// <summary>
        /// A Method to delete a recently inserted ALRARO data from ALRARO_HEADER_DEL for the specified iAlraroID
        /// </summary>
        /// <param name="iAlraroID">ALRARO ID</param>
        /// <param name="sErr">ReferenceVar for Error string</param>
        public void RemoveDeleteDetailsforALRARO(int iAlraroID, ref string sErr)
        {
            string[] asQuery = new string[1];
            string[] asBindVar = new string[1];
            int iRetVal = -1;

            try
            {
                // Counterpart of InsertDeleteDetailsforALRARO, deleting every header copy with
                // this ALRARO_ID.
                asQuery[0] = "DELETE FROM ALRARO_HEADER_DEL WHERE ALRARO_ID=" + iAlraroID.ToString();
                iRetVal = oTools.ExecuteSQL(oTools.Native, asQuery, ref asBindVar, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);
            }
            catch (Exception Ex)
            {
                // The caller learns of a failure only through sErr. The exception is also logged.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Remove_Projectdetails ", "DocumentTools", " Document");
                }
                catch { }
            }
        }

        /// <summary>
        /// Rebuilds a comma separated list of IDs from its numeric entries only.
        /// </summary>
        private static string ToSafeIdList(string sIDs)
        {
            // Null or empty input is returned as it is, without splitting.
            if (string.IsNullOrEmpty(sIDs))
                return sIDs;

            List<string> lstIDs = new List<string>();
            // Each piece is trimmed of spaces and then of single quotes, so quoted lists such as
            // '12','34' are accepted. A piece that is still not a whole number within long range
            // is dropped.
            foreach (string sID in sIDs.Split(','))
            {
                long lID;
                // The input " 12, '34',abc,0070,-5,12" yields "12,34,70,-5,12". Here abc fails and
                // is dropped, 0070 is rewritten by ToString, the negative value survives and the
                // duplicate is kept.
                if (long.TryParse(sID.Trim().Trim('\''), out lID))
                    lstIDs.Add(lID.ToString());
            }
            // Every kept piece is a formatted long, so the result holds only digits, minus signs
            // and commas. If no piece parses, the result is an empty string.
            return string.Join(",", lstIDs.ToArray());
        }

        #region REVAMP CHANGES
        /// <summary>
        /// Method to get SolidEdge Mapping Properties.
        /// </summary>
        private int SolidEdgeMapping(string sFilePath, ref DataSet roDsDocumentProperties, ref DataSet roDsCustomDocumentProperties, ref string rsErr)
        {

            // One link object serves the whole method. The finally block closes the document and
            // quits through this object on every exit path.
            AppLink.WrenchSolidEdgeLink oTemplateLink = new AppLink.WrenchSolidEdgeLink();

            // iR marks a usable Solid Edge session. iRetVal is overwritten by each lookup and by
            // Copy_File, and is set to 1 only after both property loops finish.
            int iR = 0, iRetVal = 1;
            string sLocation = string.Empty;
            string sContainer = string.Empty;
            string sValue = string.Empty;
            bool bSignature = false;
            string[] asQuery = new string[1];
            DataSet dsShareFileProperties = new DataSet();
            string sErr = string.Empty;
            int iFileID = -1;
            string sOrginalFileName = string.Empty;
            try
            {
                #region Connecting Document
                // An already running Solid Edge is tried first. A new invisible instance is
                // started only if that connection fails.
                if (oTemplateLink.ConnectToSolidEdge(AppLink.WrenchSolidEdgeLink.ShowMode.ModeInvisible, ref rsErr) == AppLink.WrenchSolidEdgeLink.ReturnCodes.RCOK)
                {
                    iR = 1;
                }
                else
                {
                    if (oTemplateLink.StartSolidEdge(AppLink.WrenchSolidEdgeLink.ShowMode.ModeInvisible, ref rsErr) == AppLink.WrenchSolidEdgeLink.ReturnCodes.RCOK)
                    {
                        iR = 1;
                    }
                }
                if (iR == 1)
                {
                    // The file must open before any property is written. On failure, the M_6038
                    // text is placed before rsErr and -1 is returned.
                    if (oTemplateLink.OpenFile(sFilePath, ref rsErr) == AppLink.WrenchSolidEdgeLink.ReturnCodes.RCOK)
                    {
                        #region For Document Properties
                        // Each row of the first table gives where a value goes (LOCATION,
                        // CONTAINER) and the value itself (VALUE). When SIGNATURE is "1", VALUE is
                        // treated as a login name whose signature file is fetched.
                        foreach (DataRow drDocumentProperties in roDsDocumentProperties.Tables[0].Rows)
                        {
                            sLocation = drDocumentProperties["LOCATION"].ToString();
                            sContainer = drDocumentProperties["CONTAINER"].ToString();
                            sValue = drDocumentProperties["VALUE"].ToString();
                            bSignature = false;
                            if (drDocumentProperties["SIGNATURE"].ToString() == "1")
                            {
                                bSignature = true;

                                // The login name passes through oTools.CompileSQL before going
                                // into the N'' literal. The join picks the FILE_INDEX row that
                                // USER_MSTR.SIGN_FILE_ID points to.
                                asQuery[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";
                                iRetVal = oTools.GetData(oTools.Native, asQuery, ref dsShareFileProperties, ref sErr);
                                // Here any GetData result other than -1 counts as success, unlike
                                // the check for 1 in ShowDocumentDeletionFailureHelp.
                                if (iRetVal != -1)
                                {
                                    if (dsShareFileProperties != null)
                                    {
                                        if (dsShareFileProperties.Tables.Count > 0)
                                        {
                                            if (dsShareFileProperties.Tables[0].Rows.Count > 0)
                                            {
                                                if (dsShareFileProperties.Tables[0].Rows[0]["FILE_ID"].ToString() != string.Empty)
                                                    iFileID = Convert.ToInt32(dsShareFileProperties.Tables[0].Rows[0]["FILE_ID"].ToString());
                                                // Only the first user row returned is used, for both
                                                // the file ID and the stored file name.
                                                sOrginalFileName = dsShareFileProperties.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                                if (iFileID != -1)
                                                {

                                                    // sFilePath is reused for the temporary copy. The
                                                    // input file was already opened above, so this does
                                                    // not change the document being edited. For example,
                                                    // temp folder C:\Temp and name sig.png give
                                                    // C:\Temp\sig.png.
                                                    sFilePath = System.IO.Path.GetTempPath();

                                                    if (!(sFilePath[sFilePath.Length - 1].ToString().Equals("\\")))
                                                    {
                                                        sFilePath += "\\";
                                                    }

                                                    sFilePath += sOrginalFileName;
                                                    // Copy_File writes the stored file to that path and
                                                    // can rewrite the path through the ref. Only when it
                                                    // returns 1 with a non-empty path does the attribute
                                                    // receive the path instead of the login name.
                                                    iRetVal = Copy_File(iFileID, ref sFilePath, ref sErr);
                                                    if (iRetVal == 1 && sFilePath != string.Empty)
                                                        sValue = sFilePath;
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            // The lookup's local error is dropped here. Only rsErr, filled by
                            // SetAttributeValue, reaches the caller.
                            sErr = null;
                            // The first attribute that fails to set ends the method with -1. The
                            // finally block still closes with SAVE_CHANGES, so values set before
                            // that point are saved.
                            if (oTemplateLink.SetAttributeValue(sLocation, sContainer, sValue, ref rsErr) != AppLink.WrenchSolidEdgeLink.ReturnCodes.RCOK)
                            {
                                iRetVal = -1;
                                return iRetVal;
                            }
                        }
                        #endregion
                        #region For Custom Document Properties
                        // Custom properties go through the same signature handling, plus an
                        // INITIAL flag handled below.
                        foreach (DataRow drDocumentProperties in roDsCustomDocumentProperties.Tables[0].Rows)
                        {
                            sLocation = drDocumentProperties["LOCATION"].ToString();
                            sContainer = drDocumentProperties["CONTAINER"].ToString();
                            sValue = drDocumentProperties["VALUE"].ToString();
                            bSignature = false;
                            if (drDocumentProperties["SIGNATURE"].ToString() == "1")
                            {
                                bSignature = true;
                                asQuery[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";
                                iRetVal = oTools.GetData(oTools.Native, asQuery, ref dsShareFileProperties, ref sErr);
                                if (iRetVal != -1)
                                {
                                    if (dsShareFileProperties != null)
                                    {
                                        if (dsShareFileProperties.Tables.Count > 0)
                                        {
                                            if (dsShareFileProperties.Tables[0].Rows.Count > 0)
                                            {
                                                if (dsShareFileProperties.Tables[0].Rows[0]["FILE_ID"].ToString() != string.Empty)
                                                    iFileID = Convert.ToInt32(dsShareFileProperties.Tables[0].Rows[0]["FILE_ID"].ToString());
                                                sOrginalFileName = dsShareFileProperties.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                                if (iFileID != -1)
                                                {

                                                    sFilePath = System.IO.Path.GetTempPath();

                                                    if (!(sFilePath[sFilePath.Length - 1].ToString().Equals("\\")))
                                                    {
                                                        sFilePath += "\\";
                                                    }

                                                    sFilePath += sOrginalFileName;
                                                    iRetVal = Copy_File(iFileID, ref sFilePath, ref sErr);
                                                    if (iRetVal == 1 && sFilePath != string.Empty)
                                                        sValue = sFilePath;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // When INITIAL is "1", the current sValue is looked up as a login
                            // name. The signature step above may already have replaced sValue with
                            // a file path.
                            if (drDocumentProperties["INITIAL"].ToString() == "1")
                            {
                                asQuery[0] = "*,SELECT INITIAL FROM USER_MSTR WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";
                                iRetVal = oTools.GetData(oTools.Native, asQuery, ref dsShareFileProperties, ref sErr);
                                if (iRetVal != -1)
                                {
                                    if (dsShareFileProperties != null && dsShareFileProperties.Tables.Count > 0 && dsShareFileProperties.Tables[0].Rows.Count > 0)
                                    {
                                        // A blank or whitespace INITIAL leaves sValue unchanged. A
                                        // non-blank one replaces it.
                                        if (dsShareFileProperties.Tables[0].Rows[0]["INITIAL"].ToString().Trim().Length > 0)
                                        {
                                            bSignature = false;
                                            sValue = dsShareFileProperties.Tables[0].Rows[0]["INITIAL"].ToString();
                                        }
                                    }
                                }
                            }

                            sErr = null;
                            if (oTemplateLink.SetAttributeValue(sLocation, sContainer, sValue, ref rsErr) != AppLink.WrenchSolidEdgeLink.ReturnCodes.RCOK)
                            {
                                iRetVal = -1;
                                return iRetVal;
                            }
                        }
                        // Reached only when every row of both tables was written without a
                        // failure.
                        iRetVal = 1;
                        #endregion
                    }
                    else
                    {
                        iRetVal = -1;
                        // Carries the open-failure message, prefixed to whatever OpenFile put in
                        // rsErr.
                        rsErr = WMsg.MsgManager.GetMessage("M_6038") + rsErr;
                        return iRetVal;
                    }
                }
                else
                {
                    iRetVal = -1;
                    // Neither attaching to a running instance nor starting one worked. The M_5894
                    // text is prefixed to rsErr.
                    rsErr = WMsg.MsgManager.GetMessage("M_5894") + rsErr;
                    return iRetVal;
                }
                #endregion
            }
            catch (Exception Ex)
            {
                // Exceptions overwrite rsErr and lead to -1 after logging, for instance a property
                // row missing one of the columns read above.
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                iRetVal = -1;
            }
            finally
            {
                // Runs on every exit, even when no session or file was opened. The document is
                // closed saving changes, and QuitApplication is called whether the session was
                // attached to or started here.
                oTemplateLink.CloseDocument(AppLink.WrenchSolidEdgeLink.SaveMode.SAVE_CHANGES, ref rsErr);
                oTemplateLink.QuitApplication(ref rsErr);
                oTemplateLink = null;
                dsShareFileProperties = null;
            }
            // Returns 1 when every property was written and -1 on any failure, with rsErr holding
            // the message.
            return iRetVal;
        }

        #endregion
    }
}

/*
 * Fills a document file with values that its document template maps from the database, while the
 * document is routed through a workflow. Synchronize_With_DocumentTemplate_OnRouting checks the
 * file and the template, then reads the template's mapping rows and builds one select list per
 * object type with GetProperties. It then queries the document, SYS_CONFIG, linked tasks, parts,
 * BOMs and the workflow routing history. The values go into a VALUE column on copies of the
 * mapping tables, which are passed to Synchronize_WriteAll in mode 1, or to Synchronize_ReadWrite
 * and a save of custom characteristics in mode 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using WBizLogics;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using CustomProperties;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns 1 when the file was synchronized or when there is nothing to do: no template on
        /// the document, no mapping rows, or a select list that GetProperties could not build.
        /// Returns -1 on any failure, with rsErr holding the message. iCharacterUpdateMode 1 writes
        /// over the file and 2 reads and writes; any other mode loads every value and then returns
        /// 1 without calling either synchronize method. sRoutedBy and sRoutedTo may each hold
        /// several login names separated by commas. oDsCurrentData, when it has rows, overrides
        /// database values field by field.
        /// </summary>
        public int Synchronize_With_DocumentTemplate_OnRouting(int viDocID, int iCharacterUpdateMode, string vsFilePathToSynchronize, int iWF_ID, int iStage_ID, string sRoutedBy, string sRoutedTo, string sRoutedOn, DataSet oDsCurrentData, int iObjID, ref string rsErr)
        {
            // Value handed back by every return. It stays -1 on each failure path and is set to 1
            // only just before a success or nothing-to-do return.
            int iFnRtn = -1;	       
            int iRetVal = -1;   
            int iTMPL_ID = 0;
            // The two modes compared against iCharacterUpdateMode near the end. They choose
            // between Synchronize_WriteAll and Synchronize_ReadWrite, and write-over mode also
            // decides whether RemoveTimeFromDate runs and whether the department updation mode is
            // checked.
            int iSyncWriteOver = 1;         //Character updation mode: write over
            int iSyncReadWrite = 2;         //Character updation mode: read write
            int iInputFileType = -1;
            int iTemplateType = -1;

            string sInputFileExt = "";
            // Highest SENT_TO_ROUTING_ID for a stage. Each routing lookup in the workflow blocks
            // below recomputes it before reading the rows that carry that id.
            int iRoutingID = 0;
                        
            // Routed-to and routed-by logins rewritten as the body of a SQL IN list. Quotes are
            // doubled and commas become quote-comma-quote separators before the text is placed
            // inside N'...'.
            string sRoutedTo_LoginName = string.Empty;
            string sRoutedBy_LoginName = string.Empty;
            string[] sFileTypeSQLArr = new string[1];
            string[] sSQLArr = null;
            string[] sSQLUpdateArr = null;
            DataSet oDsGenoInfo = new DataSet();
            DataSet oDsQmsProperties = new DataSet();
            DataSet oDsTaskProperties = new DataSet();
            DataSet oDsPartProperties = new DataSet();
            DataSet oDsBomProperties = new DataSet();
            DataSet oDsCustomProperties = new DataSet();
            DataSet oDsWFProperties = new DataSet();
            // ds_Template receives the template id query as table 0, the template file-type query
            // as table 1 and, when it is requested, the stage-type query as table 2; later code
            // reads them by these positions.
            DataSet ds_Template = new DataSet();
            DataSet ds_ExtType = new DataSet();
            DataSet oDs_QMSProperties = new DataSet();
            DataSet oDs_PartProperties = new DataSet();
            // Despite the names, oDs_BOMProperties becomes the copy of every standard mapping row
            // with its resolved value, and oDsPartProperties becomes the copy of the custom
            // characteristic mapping rows. oDsBomProperties and oDs_PartProperties hold the raw
            // BOM and part query results.
            DataSet oDs_BOMProperties = new DataSet();

            string sMapCol = string.Empty;
            // These are filled only when routing from a release stage. They then replace the
            // APPROVED_BY, APPROVED_ON and DOC_STATUS document values and the ACT_FINISH_DATE task
            // value.
            string sApprovedBy = string.Empty;
            string sApprovedOn = string.Empty;
            string sDocStatus = string.Empty;
            string sMappedTemplate = string.Empty;
            // Receives the caller's rows that match one field through DefaultView.ToTable, so only
            // the first match is read each time.
            DataTable dtTemp = null;

            DataColumn dcAddNew;
            StringBuilder strSQL;
            int iRevNo = 0;
            string sValue = string.Empty;//To get the login name which is filtered from oDsCurrentData
            string sLoginName = string.Empty;
            string sLoginNameFiltered = string.Empty;
            // Row filter for selecting mapping rows of one object type. It is rebuilt before each
            // value block and reused as part of the caller-data filter in the same block.
            string xSQLWhere2 = string.Empty;

            try
            {
                #region "Validate Input"

                // The file must exist before any database work. Otherwise the method returns -1
                // with a message and queries nothing.
                if (File.Exists(vsFilePathToSynchronize) == false)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6993"), 2020156, true);
                    return iFnRtn;
                }
                #endregion                

                sSQLArr = null;
                sSQLArr = new string[3];

                // Table 0 holds the template id and internal revision of the document.
                sSQLArr[0] = "*, Select TEMPLATE_ID,INT_REV_NO From DOC_INFO Where IDOC_ID = " + viDocID.ToString();

                strSQL = new StringBuilder();
                // Table 1 holds the file type and extension that MAPPING_FILE_EXTENTIONS gives for
                // the template's TEMPLATE_TYPE, joined through DOC_INFO to this document only.
                strSQL.Append("*,Select MFE.FILE_TYPE,MFE.FILE_EXTETION from TEMPLATE_HDR  ");
                strSQL.Append(" inner join MAPPING_FILE_EXTENTIONS MFE ON TEMPLATE_HDR.TEMPLATE_TYPE = MFE.FILE_EXTETION");
                strSQL.Append(" inner join  DOC_INFO ON TEMPLATE_HDR.TEMPLATE_ID = DOC_INFO.TEMPLATE_ID ");
                strSQL.Append("and iDOC_ID=");
                strSQL.Append(viDocID);
                sSQLArr[1] = strSQL.ToString();

                // Table 2 is requested only when a sender is given without a named recipient,
                // inside a known workflow and stage. Otherwise sSQLArr[2] stays null, and the
                // release check below guards on Tables.Count > 2 before reading it.
                if (sRoutedBy.Trim().Length > 0 && sRoutedTo.Trim().Length==0 && iStage_ID > 0 && iWF_ID>0)
                {
                    strSQL = new StringBuilder();
                    strSQL.Append("*, select STAGE_TYPE from WF_STAGE_DET where WF_ID=");
                    strSQL.Append(iWF_ID);
                    strSQL.Append("and stage_id=");
                    strSQL.Append(iStage_ID);
                    sSQLArr[2] = strSQL.ToString(); 
                }

                // Any result other than 1 returns -1. rsErr keeps whatever text GetData put there.
                iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref ds_Template, ref rsErr);

                if (iRetVal != 1)
                {
                    return iFnRtn;
                }

                // A null or table-less result is a failure even when GetData reported success.
                if (ds_Template == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5999"), 2020157, true);
                    return iFnRtn;
                }

                if (ds_Template.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5999"), 2020158, true);
                    return iFnRtn;
                }


                #region  check for Synchronize_With_Template

                // When table 0 carries a FILE_ID column, CanCopyFileToLocalServer must return 1
                // for that id. An unparsable FILE_ID is passed as 0. A refusal throws rsErr as an
                // exception, which the outer catch logs and turns into -1.
                int iSrcFile=-1;
                if (ds_Template != null && ds_Template.Tables.Count > 0 && ds_Template.Tables[0].Rows.Count > 0)
                {
                    if (ds_Template.Tables[0].Columns.Contains("FILE_ID"))
                    {
                        int.TryParse(ds_Template.Tables[0].Rows[0]["FILE_ID"].ToString(), out iSrcFile);
                        iRetVal = oTools.CanCopyFileToLocalServer(iSrcFile, ref rsErr);
                        if (iRetVal != 1)
                        {
                            throw new Exception(rsErr);
                        }
                    }
                }

                #endregion

                // Both the template id table and the file-type table are needed from here on.
                if (ds_Template.Tables.Count < 2)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5999"), 2020157, true);
                    return iFnRtn;
                }

                // The method fails only when both tables are empty. A file-type row without a
                // template row goes on to the template id read below.
                if (ds_Template.Tables[0].Rows.Count == 0 && ds_Template.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6000"), 2020159, true);
                    return iFnRtn;
                }
                

                // Only row 0 of table 2 is read. The values captured here feed the document block,
                // which replaces APPROVED_BY, APPROVED_ON and DOC_STATUS with them, and the task
                // block, which replaces ACT_FINISH_DATE with sApprovedOn.
                if (ds_Template.Tables.Count > 2 && ds_Template.Tables[2].Rows.Count > 0) // Assign 'Released' status when routed from a release stage
                {
                    if (ds_Template.Tables[2].Rows[0]["STAGE_TYPE"] != DBNull.Value && Convert.ToInt32(ds_Template.Tables[2].Rows[0]["STAGE_TYPE"].ToString())==4  ) // 4 = Release Stage type
                    {
                        sApprovedBy = oTools.UserName;
                        sLoginNameFiltered = oTools.LoginName;
                        oTools.GetDate(ref sApprovedOn, ref rsErr);
                        sDocStatus = "Released";
                    }
                }
                /*------------------------------------Doc Properties------------------------------------------*/

                if (ds_Template.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim().Equals(""))
                {
                    iFnRtn = 1;
                    return iFnRtn;                			
                }

                // An empty id (checked just above) or a zero id means the document has no
                // template, so the method returns 1 and writes nothing. A non-numeric id makes
                // Convert.ToInt32 throw into the outer catch.
                iTMPL_ID = Convert.ToInt32(ds_Template.Tables[0].Rows[0]["TEMPLATE_ID"].ToString());
                if (iTMPL_ID == 0)
                {
                    iFnRtn = 1;
                    return iFnRtn;                    
                }
                              
                // Without a file-type row for the template type, the method fails here with a
                // message.
                if (ds_Template.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6001"), 2020161, true);
                    return iFnRtn;                    			
                }

                // The mapped extension is used only in the mismatch message and in the emptiness
                // check below. The type comparison itself uses FILE_TYPE.
                sMappedTemplate = ds_Template.Tables[1].Rows[0]["FILE_EXTETION"].ToString().Trim().ToUpper();
                
                //Get the template type id from the mapping file extensions based on the extensions                
                string sColName = "FILE_TYPE";

                // A null FILE_TYPE leaves -1, which fails the method. A non-numeric one throws
                // into the outer catch.
                iTemplateType = -1;
                if (ds_Template.Tables[1].Rows[0][sColName] != DBNull.Value)
                {
                    iTemplateType = Convert.ToInt32(ds_Template.Tables[1].Rows[0][sColName].ToString());
                }

                if (iTemplateType == -1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6404"), 2020161, true);
                    return iFnRtn;
                }

                // An empty mapped extension fails even when the file type itself was found.
                if (sMappedTemplate.Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6001"), 2020162, true);
                    return iFnRtn;                    			
                }
                
                //Getting the extension of the input File
                sInputFileExt  = System.IO.Path.GetExtension(vsFilePathToSynchronize).ToUpper();

                //Get the file type id from the mapping file extensions based on the extension of the input file
                sFileTypeSQLArr[0] = "*,SELECT FILE_TYPE FROM MAPPING_FILE_EXTENTIONS WHERE FILE_EXTETION= N'" + oTools.CompileSQL(sInputFileExt) + "'";
                // The input file's extension is upper-cased and keeps its dot; for example
                // spec.docx gives .DOCX. It is looked up in MAPPING_FILE_EXTENTIONS, and its
                // FILE_TYPE must equal the template's. oDs_QMSProperties is used only for this
                // lookup.
                iRetVal = oTools.GetData(oTools.Native, sFileTypeSQLArr, ref oDs_QMSProperties, ref rsErr);
                if (iRetVal != 1)
                {
                    return iFnRtn;                    
                }
                // An extension with no mapping row fails with a message that template updation is
                // not possible for that type. An extension that maps to another type fails with
                // both the template extension and the file extension in the message.
                if (oDs_QMSProperties != null && oDs_QMSProperties.Tables.Count > 0 && oDs_QMSProperties.Tables[0].Rows.Count > 0)  
                {
                    iInputFileType = Convert.ToInt32(oDs_QMSProperties.Tables[0].Rows[0]["FILE_TYPE"].ToString());
                    //If template type iD is not equals to expected, return;
                    if (!iInputFileType.Equals(iTemplateType))
                    {
                        rsErr = oTools.GetMessage("Supplied 'Template Type' and 'File Type' are not matching \n\nSupplied template type is: ", 2020154, true) + sMappedTemplate + "\n" + oTools.GetMessage("Supplied file type is: ", 2020186, false) + sInputFileExt;  
                        return iFnRtn;
                    }
                }
                else
                {
                    rsErr = oTools.GetMessage("Template Updation is not possible for '", 2020154, true) + sInputFileExt + oTools.GetMessage("' type file ", 2020186, false);
                    return iFnRtn;                                        
                }

                //Check whether the application for the template type is available.
                if (IsApplicationExists(iTemplateType, ref rsErr) != 1)
                {
                    return iFnRtn;                    
                }
                
                // With a workflow id, the mapping query also takes the OBJECT_TYPE 5 rows for that
                // WF_ID through a UNION. Without one, OBJECT_TYPE 5 rows are left out entirely.
                // The clause is built first because it is appended to the end of the main query
                // text.
                strSQL = new StringBuilder();
                if (iWF_ID > 0)
                {
                    strSQL.Append(" union Select TEMPLATE_ID, WRENCH_TABLE, WRENCH_FIELD, CHAR_MODE, LOCATION,BOOKMARK_MSG, CONTAINER,SIGNATURE,INITIAL,OBJECT_TYPE,INTEGRATED_OBJECT,QUERY_NAME,QUERY_FIELD,WF_ID,STAGE_ID ");
                    strSQL.Append(" , GROUP_CODE,SIGNATURE_LOGIN_NAME From TEMPLATE_DTL Where TEMPLATE_ID = ");
                    strSQL.Append(iTMPL_ID);
                    strSQL.Append(" AND OBJECT_TYPE=5 and WF_ID= ");
                    strSQL.Append(iWF_ID);
                }
                sSQLArr = null;
                sSQLArr = new string[2];
                // ds_ExtType table 0 holds the template's standard mapping rows. Each row has its
                // QUERY_FIELD, which names the column to read, together with the OBJECT_TYPE,
                // INTEGRATED_OBJECT, INITIAL, GROUP_CODE, WF_ID and STAGE_ID values that the
                // blocks below filter and branch on.
                sSQLArr[0] = "*, Select TEMPLATE_ID, WRENCH_TABLE, WRENCH_FIELD, CHAR_MODE, LOCATION,BOOKMARK_MSG, CONTAINER,SIGNATURE,INITIAL,OBJECT_TYPE,INTEGRATED_OBJECT,QUERY_NAME,QUERY_FIELD,WF_ID,STAGE_ID " +
                         "  , GROUP_CODE,SIGNATURE_LOGIN_NAME From TEMPLATE_DTL Where TEMPLATE_ID = " + iTMPL_ID.ToString() + " AND OBJECT_TYPE<>5 " + strSQL.ToString();
                // ds_ExtType table 1 holds the template's custom characteristic mappings with
                // class and characteristic names. Only characteristics linked to their class in
                // CUSTOM_CLASS_CHAR_MSTR come back.
                sSQLArr[1] = "*, SELECT TEMPLATE_DTL_CUSTOM.TEMPLATE_ID, TEMPLATE_DTL_CUSTOM.CLASS_ID, TEMPLATE_DTL_CUSTOM.CHAR_ID, TEMPLATE_DTL_CUSTOM.SIGNATURE " +
                                         ",TEMPLATE_DTL_CUSTOM.INITIAL ,TEMPLATE_DTL_CUSTOM.CHAR_MODE, TEMPLATE_DTL_CUSTOM.LOCATION, TEMPLATE_DTL_CUSTOM.CONTAINER, CUSTOM_CLASS_MSTR.CLASS_NAME, CUSTOM_CHAR_MSTR.CHAR_NAME" +
                                         ",TEMPLATE_DTL_CUSTOM.BOOKMARK_MSG FROM CUSTOM_CLASS_MSTR INNER JOIN CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CLASS_MSTR.CLASS_ID = CUSTOM_CLASS_CHAR_MSTR.CLASS_ID" +
                                         " INNER JOIN CUSTOM_CHAR_MSTR ON CUSTOM_CLASS_CHAR_MSTR.CHAR_ID = CUSTOM_CHAR_MSTR.CHAR_ID INNER JOIN TEMPLATE_DTL_CUSTOM ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = TEMPLATE_DTL_CUSTOM.CLASS_ID" +
                                         " AND CUSTOM_CLASS_CHAR_MSTR.CHAR_ID = TEMPLATE_DTL_CUSTOM.CHAR_ID Where TEMPLATE_ID = " + iTMPL_ID.ToString();
                // A GetData failure returns -1 before any of the null or count checks.
                iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref ds_ExtType, ref rsErr);
                if (iRetVal != 1)
                {
                    return iFnRtn;                    
                }

                if (ds_ExtType == null)
                {                    
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6135"), 2020168, true);
                    return iFnRtn;                    			
                }

                if (ds_ExtType.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6135"), 2020169, true);
                    return iFnRtn;                    			
                }

                // A template with no mappings of either kind returns 1 but leaves a message in
                // rsErr, so callers cannot treat non-empty rsErr alone as failure.
                if (ds_ExtType.Tables[0].Rows.Count == 0 && ds_ExtType.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6548"), 2020170, true);
                    iFnRtn = 1;
                    return iFnRtn;                    			
                }

                // One select-list builder per object type. An empty builder means the template has
                // no mapping of that type, and the matching query and value block below are
                // skipped.
                StringBuilder sbGenoProperties = new StringBuilder();
                StringBuilder sbSysConfigProperties = new StringBuilder();
                StringBuilder sbTaskProperties = new StringBuilder();
                StringBuilder sbPartProperties = new StringBuilder();
                StringBuilder sbBomProperties = new StringBuilder();
                StringBuilder sbWFProperties = new StringBuilder();

                // GetProperties builds each list from the mapping rows of ds_ExtType. A failure
                // ends the method with 1, not -1, so the caller sees success while rsErr may hold
                // the reason.
                iRetVal = GetProperties(ref sbGenoProperties, (int)ObjectType.Document, ds_ExtType, ref rsErr);
                if (iRetVal != 1)
                {
                    iFnRtn = 1;
                    return iFnRtn;
                }

                iRetVal = GetProperties(ref sbSysConfigProperties, (int)ObjectType.QMS, ds_ExtType, ref rsErr);
                if (iRetVal != 1)
                {
                    iFnRtn = 1;
                    return iFnRtn;
                }
                iRetVal = GetProperties(ref sbTaskProperties, (int)ObjectType.Task, ds_ExtType, ref rsErr);
                if (iRetVal != 1)
                {
                    iFnRtn = 1;
                    return iFnRtn;
                }

                iRetVal = GetProperties(ref sbPartProperties, (int)ObjectType.Part, ds_ExtType, ref rsErr);
                if (iRetVal != 1)
                {
                    iFnRtn = 1;
                    return iFnRtn;
                }

                iRetVal = GetProperties(ref sbBomProperties, (int)ObjectType.BOM, ds_ExtType, ref rsErr);
                if (iRetVal != 1)
                {
                    iFnRtn = 1;
                    return iFnRtn;
                }

                // Workflow properties are only gathered when a workflow id was supplied, matching
                // the UNION added to the mapping query above.
                if (iWF_ID > 0)
                {
                    iRetVal = GetProperties(ref sbWFProperties, (int)ObjectType.WF, ds_ExtType, ref rsErr);
                    if (iRetVal != 1)
                    {
                        iFnRtn = 1;
                        return iFnRtn;
                    }
                }

                sSQLArr = null;
                sSQLArr = new string[1];

                strSQL = new StringBuilder();

                // GENO_KEY and INT_REV_NO are always selected. GENO_KEY feeds the custom
                // characteristic load and the updation-mode lookup, and INT_REV_NO feeds the
                // custom save in read-write mode.
                if (sbGenoProperties.Length > 0)
                {
                    strSQL.Append("*, select DOC_INFO.GENO_KEY, DOC_INFO.INT_REV_NO, ");
                    strSQL.Append(sbGenoProperties.ToString());
                }
                else
                    strSQL.Append("*, select DOC_INFO.GENO_KEY, DOC_INFO.INT_REV_NO ");

                // FILE_INDEX is an inner join, so the document needs a file row to return
                // anything. Every other lookup is a left join that only adds columns.
                strSQL.Append(" from DOC_INFO ");
                strSQL.Append(" INNER JOIN FILE_INDEX ON DOC_INFO.FILE_ID = FILE_INDEX .FILE_ID ");
                strSQL.Append("LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE ");
                strSQL.Append("LEFT OUTER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY  ");
                strSQL.Append("LEFT OUTER JOIN LIFECYCLE_STATUS_MASTER ON DOC_INFO.LCS_CODE = LIFECYCLE_STATUS_MASTER.STATUS_CODE  ");
                strSQL.Append("LEFT OUTER JOIN ORDER_MASTER ON DOC_INFO.ORDER_ID = ORDER_MASTER.ORDER_ID  ");
                strSQL.Append("LEFT OUTER JOIN DOC_INFO_VIEW  ON DOC_INFO_VIEW.IDOC_ID = DOC_INFO.IDOC_ID ");
                strSQL.Append("LEFT OUTER JOIN CORRES_REF_NO_VIEW ON CORRES_REF_NO_VIEW.IDOC_ID = DOC_INFO.IDOC_ID ");
                strSQL.Append("LEFT OUTER JOIN INT_STAT_MSTR ON INT_STAT_MSTR.INTR_STAT_CODE = DOC_INFO.INT_APPR_STATUS_CODE ");
                strSQL.Append("LEFT OUTER JOIN DOC_CORRESPONDENCE ON DOC_CORRESPONDENCE.IDOC_ID = DOC_INFO.IDOC_ID ");
                strSQL.Append("LEFT OUTER JOIN DOC_CORRESPONDENCE_VIEW ON DOC_CORRESPONDENCE_VIEW.IDOC_ID = DOC_INFO.IDOC_ID ");
                // The OUTER APPLY gives three lists for the document's current revision, each
                // ordered by REF_IDOC_ID: referenced document numbers (revision table first),
                // their descriptions (current table first) and the stored reference revision
                // values. FOR XML PATH joins items that each start with ', ', and STUFF removes
                // only the first character. References A1 and B2 give ', A1, B2' and then ' A1,
                // B2', with a leading space.
                strSQL.Append("OUTER APPLY\r\n" +
				                        "(\r\n" +
				                        "SELECT STUFF((SELECT ', ' + ISNULL(DIR.DOC_NO,DI.DOC_NO) DOC_NO   FROM DOC_REF_DOC DRD\r\n" +
                                        "LEFT JOIN DOC_INFO DI ON DI.IDOC_ID=DRD.REF_IDOC_ID AND DI.INT_REV_NO=DRD.REF_INT_REV_NO\r\n" +
				                        "LEFT JOIN DOC_INFO_REV DIR ON DIR.IDOC_ID=DRD.REF_IDOC_ID AND DIR.INT_REV_NO=DRD.REF_INT_REV_NO\r\n" +
                                        "WHERE DRD.IDOC_ID=DOC_INFO.IDOC_ID AND DRD.DOC_INT_REV_NO=DOC_INFO.INT_REV_NO  ORDER BY DRD.REF_IDOC_ID\r\n" +
                                        "FOR XML PATH(''), TYPE).value('.', 'VARCHAR(MAX)'),1,1,'')REF_DOC_NO, \r\n\r\n" +

                                        "(SELECT STUFF((SELECT ', ' +  ISNULL(DI.DOC_DESCRIPTION,DIR.DOC_DESCRIPTION) DOC_DESCRIPTION FROM DOC_REF_DOC DRD\r\n" +
                                        "LEFT JOIN DOC_INFO DI ON DI.IDOC_ID=DRD.REF_IDOC_ID AND DI.INT_REV_NO=DRD.REF_INT_REV_NO\r\n" +
				                        "LEFT JOIN DOC_INFO_REV DIR ON DIR.IDOC_ID=DRD.REF_IDOC_ID AND DIR.INT_REV_NO=DRD.REF_INT_REV_NO\r\n" +
                                        "WHERE DRD.IDOC_ID=DOC_INFO.IDOC_ID AND DRD.DOC_INT_REV_NO=DOC_INFO.INT_REV_NO  ORDER BY DRD.REF_IDOC_ID\r\n" +
                                        "FOR XML PATH(''), TYPE).value('.', 'VARCHAR(MAX)'),1,1,''))REF_DOC_DESCRIPTION,\r\n\r\n" +


				                        "(SELECT STUFF (( SELECT    ', ' + REF_USER_REV_NO_VALUE FROM DOC_REF_DOC DRD\r\n" +
				                        "WHERE DRD.IDOC_ID=DOC_INFO.IDOC_ID AND DRD.DOC_INT_REV_NO=DOC_INFO.INT_REV_NO ORDER BY DRD.REF_IDOC_ID\r\n" +
				                        "FOR XML PATH (''), ROOT('CALVIRIO'), TYPE ).value('/CALVIRIO[1]','VARCHAR(MAX)'),1,1,''))REF_DOC_REV_NO_VALUE)REF_DOC ");
                // Every later read of these document values takes row 0.
                strSQL.Append(" Where DOC_INFO.IDOC_ID =  ");
                strSQL.Append(viDocID);
                sSQLArr[0] = strSQL.ToString();

                // This call has its own catch. An exception is logged through oTools.ErrorLog and
                // returns -1 with its message, and a failure while logging is ignored.
                try
                {
                    iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDsGenoInfo, ref rsErr);
                    if (iRetVal != 1)
                    {                                                
                        return iFnRtn;
                    }
                }
                catch (Exception ex)
                {
                    rsErr = ex.Message;
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, " ", "DocumentTools", " Utilities");
                    }
                    catch
                    {
                    }
                    return iFnRtn;
                }

                // No row for the document leaves nothing to map from, so each of these three cases
                // fails with the same message and a different number.
                if (oDsGenoInfo == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020164, true);
                    return iFnRtn;
                }

                if (oDsGenoInfo.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020165, true);
                    return iFnRtn;
                }
                if (oDsGenoInfo.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020166, true);
                    return iFnRtn;
                }

                int iGenoKey = 0;
                // An unparsable or null GENO_KEY leaves 0, which is passed on unchanged to the
                // custom load and to the updation-mode query.
                int.TryParse(oDsGenoInfo.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenoKey);

                // SYS_CONFIG is read without a filter, and only its first row is used for the QMS
                // mappings.
                if (sbSysConfigProperties.Length > 0)
                {
                    #region "Get the model area code"

                    sSQLArr = null;
                    sSQLArr = new string[1];

                    strSQL = new StringBuilder();
                    strSQL.Append("*,  SELECT ");
                    strSQL.Append(sbSysConfigProperties.ToString());
                    strSQL.Append(" from SYS_CONFIG ");
                    sSQLArr[0] = strSQL.ToString();
                   
                    iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDsQmsProperties, ref rsErr);
                    if (iRetVal != 1)
                    {                        
                        return iFnRtn;
                    }
                    #endregion
                }

                if (sbTaskProperties.Length > 0)
                {
                    #region "Get the Task Properties"

                    // Each task that links this document gives one row of the task select list.
                    // The joins to origin, approver, area, order and checklist tables are left
                    // joins, so they add columns without dropping tasks.
                    sSQLArr = null;
                    sSQLArr = new string[1];
                    strSQL = new StringBuilder();
                    strSQL.Append("*, SELECT  ");
                    strSQL.Append(sbTaskProperties.ToString());
                    strSQL.Append(" FROM ALRARO_DETAILS ");
                    strSQL.Append("LEFT OUTER JOIN  WF_TEAM_MST ON ALRARO_DETAILS.WF_TEAM_ID = WF_TEAM_MST.WF_TEAM_ID  ");
                    strSQL.Append("LEFT OUTER JOIN  DOC_APR_REQ_CODES_MSTR ON DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE = ALRARO_DETAILS.APR_REQ_CODE  ");
                    strSQL.Append("LEFT OUTER JOIN  DOC_ORG_MSTR ON DOC_ORG_MSTR.ID = ALRARO_DETAILS.DOC_ORGIN_CODE  ");
                    strSQL.Append("LEFT OUTER JOIN  ORDER_SYSTEM  ON ALRARO_DETAILS.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID  ");
                    strSQL.Append("LEFT OUTER JOIN  PART_GROUP_MSTR  ON ORDER_SYSTEM.SYSTEM_CODE = PART_GROUP_MSTR.GROUP_CODE  ");
                    strSQL.Append("LEFT  OUTER JOIN  TASK_INFORMATION  ON TASK_INFORMATION.TASK_ID = ALRARO_DETAILS.TASK_ID ");
                    strSQL.Append("LEFT OUTER JOIN  GENEALOGY  ON GENEALOGY.GENO_KEY = ALRARO_DETAILS.GENO_KEY \t ");
                    strSQL.Append("LEFT OUTER JOIN  CHKL_TRN_HDR  ON ALRARO_DETAILS.CHECKLIST_ID=CHKL_TRN_HDR.CHKL_TRN_ID  ");
                    strSQL.Append("LEFT JOIN  ALRARO_HEADER  ON ALRARO_HEADER.ALRARO_ID = ALRARO_DETAILS.ALRARO_ID  ");
                    strSQL.Append("LEFT JOIN  ORDER_AREA  ON ORDER_AREA.ORD_AREA_ID = ALRARO_DETAILS.AREACODE_ID ");
                    strSQL.Append("AND ORDER_AREA.ORDER_ID = ALRARO_HEADER.ORDER_ID   ");
                    strSQL.Append("left join CUSTOMER_MSTR on CUSTOMER_MSTR.customer_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    strSQL.Append("LEFT JOIN DISCIPLINE_MSTR ON DISCIPLINE_MSTR.DISPLN_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    strSQL.Append("LEFT JOIN ORDER_MASTER ON ORDER_MASTER.ORDER_ID = ALRARO_HEADER.ORDER_ID ");
                    strSQL.Append("left join VENDOR_HDR_MST  on VENDOR_HDR_MST.VENDOR_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    strSQL.Append("LEFT JOIN OTHUNIT_HDR_MSTR  ON OTHUNIT_HDR_MSTR.OTHER_UNIT_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    strSQL.Append("LEFT JOIN USER_MSTR  ON ALRARO_DETAILS.APPROVED_BY=USER_MSTR.LOGIN_NAME  ");
                    // The INNER JOIN on ALRARO_OBJECTS with OBJECT_TYPE 0 and LINK_TYPE 0 limits the
                    // result to tasks that link this document. Several such tasks give several
                    // rows, which are merged through GetValue below.
                    strSQL.Append(" INNER JOIN ALRARO_OBJECTS WO ON ALRARO_DETAILS.TASK_ID= WO.TASK_ID AND WO.OBJECT_TYPE=0  AND WO.OBJECT_ID= ");
                    strSQL.Append(viDocID);
                    strSQL.Append(" AND LINK_TYPE=0 ");
                    sSQLArr[0] = strSQL.ToString();
                    iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDsTaskProperties, ref rsErr);
                    if (iRetVal != 1)
                    {                        
                        return iFnRtn;
                    }
                    #endregion
                }

                // The query returns parts linked to the document in PART_DOCUMENTS with LINK_TYPE
                // 0; several linked parts give several rows, which the part block merges.
                if (sbPartProperties.Length > 0)
                {
                    #region "Get the part Properties"

                    sSQLArr = null;
                    sSQLArr = new string[1];
                    strSQL = new StringBuilder();
                    strSQL.Append("*,  SELECT ");
                    strSQL.Append(sbPartProperties.ToString());
                    strSQL.Append(" FROM PART_MASTER  ");
                    strSQL.Append("LEFT OUTER JOIN REV_SERIES_HDR_MST  ON REV_SERIES_HDR_MST.REV_SERIES_ID=PART_MASTER.REV_SERIES_ID ");
                    strSQL.Append("LEFT OUTER JOIN UOM_MSTR  ON UOM_MSTR.UOM_CODE=PART_MASTER.UOM_CODE ");
                    strSQL.Append("LEFT OUTER JOIN SHAPE_MASTER  ON SHAPE_MASTER.SHAPE_ID=PART_MASTER.SHAPE_ID ");
                    strSQL.Append("LEFT OUTER JOIN SOURCE_MASTER  ON SOURCE_MASTER.SOURCE_ID=PART_MASTER.SOURCE_ID ");
                    strSQL.Append("LEFT OUTER JOIN REV_SERIES_DTL_MSTR   on  REV_SERIES_DTL_MSTR.REV_SERIES_ID=PART_MASTER.REV_SERIES_ID and REV_SERIES_DTL_MSTR.INTERNAL_REV_NO=PART_MASTER.INT_REV_NO ");
                    strSQL.Append("LEFT OUTER JOIN PART_TYPE_MASTER  ON PART_MASTER.PART_TYPE_ID=PART_TYPE_MASTER.PART_TYPE_ID ");
                    strSQL.Append("LEFT OUTER JOIN GENEALOGY  ON GENEALOGY.GENO_KEY=PART_MASTER.GENO_KEY ");
                    strSQL.Append("LEFT OUTER JOIN PART_MASTER_VIEW ON PART_MASTER_VIEW.PART_ID = PART_MASTER.PART_ID ");
                    strSQL.Append("where ");
                    strSQL.Append("EXISTS (SELECT PART_ID FROM PART_DOCUMENTS WHERE PART_DOCUMENTS.PART_ID =PART_MASTER.PART_ID ");
                    strSQL.Append("AND LINK_TYPE=0 and IDOC_ID= ");
                    strSQL.Append(viDocID);
                    strSQL.Append(") ");
                    sSQLArr[0] = strSQL.ToString();
                    iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDs_PartProperties, ref rsErr);
                    if (iRetVal != 1)
                    {                        
                        return iFnRtn;
                    }
                    #endregion
                }

                // The query returns BOM headers whose parent part is linked to the document in the
                // same way. The inner join to PART_MASTER needs the parent part to exist.
                if (sbBomProperties.Length > 0)
                {
                    #region "Get the BOM Properties"

                    sSQLArr = null;
                    sSQLArr = new string[1];
                    strSQL = new StringBuilder();
                    strSQL.Append("*, SELECT ");
                    strSQL.Append(sbBomProperties.ToString());
                    strSQL.Append(" FROM BOM_HDR ");
                    strSQL.Append(" INNER JOIN PART_MASTER ON PART_MASTER.PART_ID=BOM_HDR.PARENT_PART_ID ");
                    strSQL.Append("LEFT OUTER JOIN BOM_USAGE_MASTER  ON BOM_USAGE_MASTER.BOM_USAGE_ID=BOM_HDR.BOM_USAGE_ID ");
                    strSQL.Append("LEFT OUTER JOIN BOM_GROUP_MASTER  ON BOM_GROUP_MASTER.BOM_GROUP_ID=BOM_HDR.BOM_GROUP_ID ");
                    strSQL.Append("LEFT OUTER JOIN REV_SERIES_HDR_MST  ON REV_SERIES_HDR_MST.REV_SERIES_ID=BOM_HDR.REV_SERIES_ID ");
                    strSQL.Append("LEFT OUTER JOIN BOM_HDR_VIEW ON BOM_HDR_VIEW.BOM_ID = BOM_HDR.BOM_ID ");
                    strSQL.Append("WHERE EXISTS(SELECT PART_ID FROM PART_DOCUMENTS WHERE PART_DOCUMENTS.PART_ID =BOM_HDR.PARENT_PART_ID  ");
                    strSQL.Append("AND LINK_TYPE=0 and IDOC_ID =");
                    strSQL.Append(viDocID);
                    strSQL.Append(")");
                    sSQLArr[0] = strSQL.ToString();
                    iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDsBomProperties, ref rsErr);
                    if (iRetVal != 1)
                    {                        
                        return iFnRtn;
                    }
                    #endregion
                }

                if (sbWFProperties.Length > 0 && iWF_ID > 0)
                {
                    #region "Get the WF Properties"

                    sSQLArr = null;
                    sSQLArr = new string[1];
                    // strSQL may still hold an earlier query, so it is cleared first. The single
                    // string carries two statements separated by a semicolon, and the code below
                    // reads their results as table 0 and table 1.
                    strSQL.Clear();
                    // OBJ lists the document itself as DOC and each task linking it as TSK, so
                    // runs on either kind count. ROW_NUMBER over ISNULL(FROM_STAGE_ID,
                    // SENT_TO_STAGE_ID), newest ROUTING_ID first, keeps one row per stage.
                    // FROM_STAGE finds the latest routing into the stage this one left, and
                    // FROM_STAGE_ACTIVE gives its activation time. This first statement keeps only
                    // routings that are the highest ROUTING_ID of their run with a FROM_STAGE_ID,
                    // a STATUS other than 4 and no REDIRECTED_BY.
                    strSQL.Append("*,SELECT * FROM("+
                                        "SELECT ROW_NUMBER() OVER(PARTITION BY ISNULL(RH.FROM_STAGE_ID, RH.SENT_TO_STAGE_ID) ORDER BY RH.ROUTING_ID DESC)SLNO, WTM.WF_ID" +
                                             ", ISNULL(RH.FROM_STAGE_ID, RH.SENT_TO_STAGE_ID) STAGE_ID" +
                                             ", RH.SENT_TO_STAGE_ID" +
                                             ", RH.SENT_BY ROUTED_BY_LOGIN_NAME" +
                                             ", UM_SENT_BY.USER_NAME ROUTED_BY" +
                                             ", RH.SENT_TO ROUTED_TO_LOGIN_NAME, UM.USER_NAME ROUTED_TO" +
                                             ", RH.SENT_DATE ROUTED_ON" +
                                             ", ISNULL(FROM_STAGE_ACTIVE.ACTIVATED_ON, WRSS.ACTIVATED_ON) FROM_STAGE_ACTIVATED_ON" +
                                             ",  WRSS.ACTIVATED_ON SENT_TO_STAGE_ACTIVATED_ON" +
                                             ", FROM_STAGE.ROUTING_ID FROM_ROUTING_ID" +
                                             ", RH.ROUTING_ID SENT_TO_ROUTING_ID" +
                                        " FROM("+
						                        " SELECT TASK_ID OBJECT_ID, 'TSK' OBJECT_TYPE FROM ALRARO_OBJECTS" +
						                        " WHERE OBJECT_TYPE = 0 AND LINK_TYPE = 0 AND OBJECT_ID = " + viDocID.ToString() +
						                        " UNION"+
						                        " SELECT " + viDocID.ToString() + " OBJECT_ID, 'DOC' OBJECT_TYPE"+
					                          ") OBJ"+
					                          " INNER JOIN WF_RUN WR ON WR.OBJECT_ID = OBJ.OBJECT_ID AND WR.OBJECT_TYPE = OBJ.OBJECT_TYPE"+
					                          " INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID = WR.RUN_ID"+
					                          " INNER JOIN WF_RUN_STAGE_STATUS WRSS ON WRSS.RUN_ID = WR.RUN_ID  AND RH.ROUTING_ID = WRSS.ROUTING_ID"+
					                          " INNER JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID = WR.WF_TEAM_ID"+
					                          " INNER JOIN WF_TEAM_STAGE_DET TSD ON TSD.WF_TEAM_ID = WTM.WF_TEAM_ID  AND TSD.STAGE_ID = RH.SENT_TO_STAGE_ID"+
					                          " LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = RH.SENT_TO"+
					                          " LEFT JOIN USER_MSTR UM_SENT_BY ON UM_SENT_BY.LOGIN_NAME = RH.SENT_BY" +
				                        " OUTER APPLY"+ 
				                        " ("+
					                        " SELECT TOP 1 SENT_BY, UM.USER_NAME SENT_BY_USER, ROUTING_ID"+
					                        " FROM WF_RUN_ROUTING_HISTORY WRRH"+
					                        " LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = WRRH.SENT_BY"+
					                        " WHERE WRRH.RUN_ID = WR.RUN_ID AND"+
							                        " WRRH.SENT_TO_STAGE_ID = RH.FROM_STAGE_ID"+
					                        " ORDER BY ROUTING_ID DESC"+
				                        ")FROM_STAGE"+
				                        " OUTER APPLY"+
				                        " ("+
					                        " SELECT ACTIVATED_ON"+
					                        " FROM WF_RUN_STAGE_STATUS WRSS"+
					                        " WHERE WRSS.RUN_ID = WR.RUN_ID AND WRSS.ROUTING_ID = FROM_STAGE.ROUTING_ID"+
				                        ")FROM_STAGE_ACTIVE"+
					                        " WHERE RH.ROUTING_ID IN("+
												                                " SELECT  MAX(WH1.ROUTING_ID) AS ROUTING_ID FROM WF_RUN_ROUTING_HISTORY WH1" +
                                                                                " INNER JOIN WF_RUN_STAGE_STATUS WFS ON WH1.RUN_ID = WFS.RUN_ID AND WFS.ROUTING_ID = WH1.ROUTING_ID" +
                                                                                " WHERE WH1.RUN_ID = RH.RUN_ID AND WH1.FROM_STAGE_ID IS NOT NULL AND WFS.STATUS <> 4 AND REDIRECTED_BY IS  NULL" +
											                                ")" +
                                        ")A" +
                                        " WHERE SLNO = 1"+
                                        " ORDER BY A.SENT_TO_ROUTING_ID ASC;");
                    // The second statement repeats the first with NOT IN, so table 1 holds the
                    // latest routing per stage among all the other routings of the runs.
                    strSQL.Append("SELECT * FROM(" +
                                        "SELECT ROW_NUMBER() OVER(PARTITION BY ISNULL(RH.FROM_STAGE_ID, RH.SENT_TO_STAGE_ID) ORDER BY RH.ROUTING_ID DESC)SLNO, WTM.WF_ID" +
                                             ", ISNULL(RH.FROM_STAGE_ID, RH.SENT_TO_STAGE_ID) STAGE_ID" +
                                             ", RH.SENT_TO_STAGE_ID" +
                                             ", RH.SENT_BY ROUTED_BY_LOGIN_NAME" +
                                             ", UM_SENT_BY.USER_NAME ROUTED_BY" +
                                             ", RH.SENT_TO ROUTED_TO_LOGIN_NAME, UM.USER_NAME ROUTED_TO" +
                                             ", RH.SENT_DATE ROUTED_ON" +
                                             ", ISNULL(FROM_STAGE_ACTIVE.ACTIVATED_ON, WRSS.ACTIVATED_ON) FROM_STAGE_ACTIVATED_ON" +
                                             ",  WRSS.ACTIVATED_ON SENT_TO_STAGE_ACTIVATED_ON" +
                                             ", FROM_STAGE.ROUTING_ID FROM_ROUTING_ID" +
                                             ", RH.ROUTING_ID SENT_TO_ROUTING_ID" +
                                        " FROM(" +
                                                " SELECT TASK_ID OBJECT_ID, 'TSK' OBJECT_TYPE FROM ALRARO_OBJECTS" +
                                                " WHERE OBJECT_TYPE = 0 AND LINK_TYPE = 0 AND OBJECT_ID = " + viDocID.ToString() +
                                                " UNION" +
                                                " SELECT " + viDocID.ToString() + " OBJECT_ID, 'DOC' OBJECT_TYPE" +
                                              ") OBJ" +
                                              " INNER JOIN WF_RUN WR ON WR.OBJECT_ID = OBJ.OBJECT_ID AND WR.OBJECT_TYPE = OBJ.OBJECT_TYPE" +
                                              " INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID = WR.RUN_ID" +
                                              " INNER JOIN WF_RUN_STAGE_STATUS WRSS ON WRSS.RUN_ID = WR.RUN_ID  AND RH.ROUTING_ID = WRSS.ROUTING_ID" +
                                              " INNER JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID = WR.WF_TEAM_ID" +
                                              " INNER JOIN WF_TEAM_STAGE_DET TSD ON TSD.WF_TEAM_ID = WTM.WF_TEAM_ID  AND TSD.STAGE_ID = RH.SENT_TO_STAGE_ID" +
                                              " LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = RH.SENT_TO" +
                                              " LEFT JOIN USER_MSTR UM_SENT_BY ON UM_SENT_BY.LOGIN_NAME = RH.SENT_BY" +
                                        " OUTER APPLY" +
                                        " (" +
                                            " SELECT TOP 1 SENT_BY, UM.USER_NAME SENT_BY_USER, ROUTING_ID" +
                                            " FROM WF_RUN_ROUTING_HISTORY WRRH" +
                                            " LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = WRRH.SENT_BY" +
                                            " WHERE WRRH.RUN_ID = WR.RUN_ID AND" +
                                                    " WRRH.SENT_TO_STAGE_ID = RH.FROM_STAGE_ID" +
                                            " ORDER BY ROUTING_ID DESC" +
                                        ")FROM_STAGE" +
                                        " OUTER APPLY" +
                                        " (" +
                                            " SELECT ACTIVATED_ON" +
                                            " FROM WF_RUN_STAGE_STATUS WRSS" +
                                            " WHERE WRSS.RUN_ID = WR.RUN_ID AND WRSS.ROUTING_ID = FROM_STAGE.ROUTING_ID" +
                                        ")FROM_STAGE_ACTIVE" +
                                            " WHERE RH.ROUTING_ID NOT IN(" +
                                                                        " SELECT  MAX(WH1.ROUTING_ID) AS ROUTING_ID FROM WF_RUN_ROUTING_HISTORY WH1" +
                                                                        " INNER JOIN WF_RUN_STAGE_STATUS WFS ON WH1.RUN_ID = WFS.RUN_ID AND WFS.ROUTING_ID = WH1.ROUTING_ID" +
                                                                        " WHERE WH1.RUN_ID = RH.RUN_ID AND WH1.FROM_STAGE_ID IS NOT NULL AND WFS.STATUS <> 4 AND REDIRECTED_BY IS  NULL" +
                                                                    ")" +
                                        ")A" +
                                        " WHERE SLNO = 1" +
                                        " ORDER BY A.SENT_TO_ROUTING_ID ASC");
                    sSQLArr[0] = strSQL.ToString();
                    // On success, the current-stage block and the other-stage activation block
                    // read table 0, and the final workflow block reads table 1.
                    iRetVal = oTools.GetData(oTools.Native, sSQLArr, ref oDsWFProperties, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iFnRtn;
                    }
                    #endregion                    
                }

                // The revision for loading custom values comes from this separate lookup and its
                // result is not checked. The read-write save later reads INT_REV_NO from the
                // document query instead.
                oTools.GetFieldValue("INT_REV_NO", "DOC_INFO", "IDOC_ID = " + viDocID.ToString(), ref iRevNo, ref rsErr);
          
                //Get the custom properties
                CustomProperties.Custom oCustom = new CustomProperties.Custom(ref oTools);                 
                // rsErr is emptied before the custom load, so from here on a non-empty rsErr comes
                // only from later calls.
                rsErr = string.Empty;
                oCustom.OpenShowDialogue = false;             
               
                // Loads the custom characteristic values of the document for its geno key, id and
                // revision into oDsCustomProperties.
                iRetVal = oCustom.ShowCustomCharValues(iGenoKey, viDocID, (int)ObjectType.Document, iRevNo, ref oDsCustomProperties, 0, 0, false, ref rsErr,false,false);
                // -1 fails the method. A result of 1 adds the STATUS (integer, default 0) and
                // ERROR columns that the read-write path inspects after SaveCustomChar. Any other
                // result goes on without them.
                if (iRetVal == -1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020167, true);                    
                    return iFnRtn;
                }
                if (iRetVal == 1)
                {
                    //Add a new column to the dataset
                    dcAddNew = new DataColumn();
                    dcAddNew.ColumnName = "STATUS";
                    dcAddNew.DataType = System.Type.GetType("System.Int32");
                    dcAddNew.DefaultValue = 0;
                    oDsCustomProperties.Tables[0].Columns.Add(dcAddNew);

                    dcAddNew = new DataColumn();
                    dcAddNew.ColumnName = "ERROR";
                    dcAddNew.DataType = System.Type.GetType("System.String");
                    oDsCustomProperties.Tables[0].Columns.Add(dcAddNew);
                    
                    oDsCustomProperties.AcceptChanges();
                }

                /**************HANDLEING OTHER OBJECTS AND  CUSTOM PROPERTIES AT THE SAME TIME**************/

                oDs_BOMProperties.Tables.Add(ds_ExtType.Tables[0].Copy());
                
                // A copy of the standard mapping table is worked on, so ds_ExtType keeps its rows
                // unchanged. VALUE receives the resolved text and LOGIN_NAME the matching login,
                // while EXCEPTION and TARGET_EXISTS start empty and are passed on with the table.
                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "VALUE";
                oDs_BOMProperties.Tables[0].Columns.Add(dcAddNew);

                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "EXCEPTION";
                oDs_BOMProperties.Tables[0].Columns.Add(dcAddNew);

                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "TARGET_EXISTS";
                oDs_BOMProperties.Tables[0].Columns.Add(dcAddNew);

                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "LOGIN_NAME";
                oDs_BOMProperties.Tables[0].Columns.Add(dcAddNew);

                oDs_BOMProperties.AcceptChanges();

                /*************CUSTOM PROPERTIES START***************/

                oDsPartProperties.Tables.Add(ds_ExtType.Tables[1].Copy());

                // The custom mappings get the same treatment, with DATA_TYPE instead of
                // LOGIN_NAME. DATA_TYPE later decides which custom values are formatted as dates.
                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "VALUE";
                oDsPartProperties.Tables[0].Columns.Add(dcAddNew);

                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "EXCEPTION";
                oDsPartProperties.Tables[0].Columns.Add(dcAddNew);

                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "TARGET_EXISTS";
                oDsPartProperties.Tables[0].Columns.Add(dcAddNew);

                dcAddNew = new DataColumn();
                dcAddNew.ColumnName = "DATA_TYPE";
                oDsPartProperties.Tables[0].Columns.Add(dcAddNew);

                oDsPartProperties.AcceptChanges();

                /**************************************************/
                string sDocQuery = string.Empty;
                DateTime dateResult;

                string sRoutedToFiltered = string.Empty;
                string sRoutedByFiltered = string.Empty;

                // Each document mapping row's QUERY_FIELD names a column of the document query.
                // Rows marked as integrated part or BOM objects are left out when that integration
                // is not native. For example, with only part integration non-native, the filter
                // becomes the document type plus INTEGRATED_OBJECT<> the part value.
                if (sbGenoProperties.Length > 0)
                {
                    //Assigning the value for the given query objects
                    xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.Document).ToString();
                    if (oTools.IntegratePart != (int)IntegrationType.Native)
                    {
                        xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.Part).ToString();

                    }
                    if (oTools.IntegrateBOM != (int)IntegrationType.Native)
                    {
                        xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.BOM).ToString();
                    }


                    // Select returns the table's own rows, so writing VALUE and LOGIN_NAME below
                    // changes oDs_BOMProperties directly.
                    DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);

                    foreach (DataRow dr in airdr)
                    {
                        sValue = string.Empty;

                        sMapCol = dr["QUERY_FIELD"].ToString();
                        string sSentTo_Login_Name = string.Empty;

                        // The database value is taken first. A QUERY_FIELD without a matching
                        // column throws, and the outer catch returns -1.
                        sSentTo_Login_Name = oDsGenoInfo.Tables[0].Rows[0][sMapCol.Trim()].ToString();

                        // Caller data overrides the database. The first caller row for this
                        // document with FIELD equal to QUERY_FIELD and the same object filter wins
                        // when its VALUE is non-empty, and its LOGIN_NAME is kept for later. The
                        // row filter stays on the caller's DefaultView afterwards. Any exception
                        // here, such as a missing column, keeps the database value.
                        if (oDsCurrentData != null && oDsCurrentData.Tables.Count > 0 && oDsCurrentData.Tables[0].Rows.Count > 0)
                        {
                            try
                            {
                                oDsCurrentData.Tables[0].DefaultView.RowFilter = "IDOC_ID=" + viDocID.ToString() + " and FIELD ='" + sMapCol + "' and " + xSQLWhere2;
                                dtTemp = oDsCurrentData.Tables[0].DefaultView.ToTable();
                                if (dtTemp.Rows.Count > 0)
                                {
                                    if (dtTemp.Rows[0]["VALUE"].ToString().Length > 0)
                                    {
                                        sSentTo_Login_Name = dtTemp.Rows[0]["VALUE"].ToString();
                                    }
                                    if (oDsCurrentData.Tables[0].Columns.Contains("LOGIN_NAME"))
                                        sValue = dtTemp.Rows[0]["LOGIN_NAME"].ToString();
                                }
                            }
                            catch
                            {
                            }
                        }
                        //On a release stage, the current user's approval details take preference
                        if (!(sApprovedBy.Length <= 0 && sApprovedOn.Length <= 0) || sDocStatus.Length > 0)
                        {
                            if (sMapCol == "APPROVED_BY")
                            {
                                sSentTo_Login_Name = sApprovedBy;
                            }
                            if (sMapCol == "APPROVED_ON")
                            {
                                sSentTo_Login_Name = sApprovedOn;
                            }
                            if (sMapCol == "DOC_STATUS")
                            {
                                sSentTo_Login_Name = sDocStatus;
                            }
                        }

                        // An empty value leaves VALUE unset. A value is reformatted with
                        // oTools.sLocalDateTimeFormat under en-US only when its column is DateTime
                        // and the text parses. If the column lookup itself throws, the catch
                        // formats any parsable value whatever the column type.
                        if (sSentTo_Login_Name.Length > 0)
                        {
                            try
                            {
                                if (oDsGenoInfo.Tables[0].Columns[sMapCol.Trim()].DataType.ToString() == "System.DateTime")
                                {
                                    if (DateTime.TryParse(sSentTo_Login_Name, out dateResult))
                                    {
                                        sSentTo_Login_Name = Convert.ToDateTime(sSentTo_Login_Name).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }
                            catch
                            {
                                if (DateTime.TryParse(sSentTo_Login_Name, out dateResult))
                                {
                                    sSentTo_Login_Name = Convert.ToDateTime(sSentTo_Login_Name).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }

                            dr["VALUE"] = sSentTo_Login_Name;
                        }

                        // A companion column named after QUERY_FIELD plus _LOGIN_NAME, for example
                        // APPROVED_BY_LOGIN_NAME, supplies the login. For APPROVED_BY and
                        // RELEASED_BY, an empty companion falls back to a stored login when that
                        // is non-empty; other fields copy the companion even when it is empty.
                        if (oDsGenoInfo.Tables[0].Columns.Contains(sMapCol.Trim() + "_LOGIN_NAME"))
                        {
                            if (sMapCol == "APPROVED_BY")
                            {
                                if (oDsGenoInfo.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString().Length > 0)
                                    dr["LOGIN_NAME"] = oDsGenoInfo.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString();
                                else if (sLoginNameFiltered.Length > 0)
                                    dr["LOGIN_NAME"] = sLoginNameFiltered;
                            }
                            else if (sMapCol == "RELEASED_BY")
                            {
                                if (oDsGenoInfo.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString().Length > 0)
                                    dr["LOGIN_NAME"] = oDsGenoInfo.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString();
                                else if (sLoginName.Length > 0)
                                    dr["LOGIN_NAME"] = sLoginName;
                            }
                            else
                                dr["LOGIN_NAME"] = oDsGenoInfo.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString();
                        }

                        // A LOGIN_NAME taken from the caller's data replaces every login set above
                        // for this row.
                        if (sValue.Trim().Length > 0)
                        {
                            dr["LOGIN_NAME"] = sValue;
                        }
                    }
                    // Commits the document values before the next object type edits the same
                    // table.
                    oDs_BOMProperties.Tables[0].AcceptChanges();
                }

                if (sbSysConfigProperties.Length > 0)
                {
                    sDocQuery = string.Empty;
                    // QMS mappings read the first SYS_CONFIG row. There is no caller override
                    // here, and the date handling matches the document block.
                    xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.QMS).ToString();
                    if (oTools.IntegratePart != (int)IntegrationType.Native)
                    {
                        xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.Part).ToString();
                    }
                    if (oTools.IntegrateBOM != (int)IntegrationType.Native)
                    {
                        xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.BOM).ToString();
                    }

                    DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);
                    foreach (DataRow dr in airdr)
                    {
                        sMapCol = dr["QUERY_FIELD"].ToString();
                        sDocQuery = oDsQmsProperties.Tables[0].Rows[0][sMapCol.Trim()].ToString();
                        if (sDocQuery.Length > 0)
                        {
                            try
                            {
                                if (oDsQmsProperties.Tables[0].Columns[sMapCol.Trim()].DataType.ToString() == "System.DateTime")
                                {
                                    if (DateTime.TryParse(sDocQuery, out dateResult))
                                    {
                                        sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }
                            catch
                            {
                                if (DateTime.TryParse(sDocQuery, out dateResult))
                                {
                                    sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }

                            dr["VALUE"] = sDocQuery;
                        }

                        // The companion login column is copied only when the SYS_CONFIG select
                        // produced it.
                        if (oDsQmsProperties.Tables[0].Columns.Contains(sMapCol.Trim() + "_LOGIN_NAME"))
                            dr["LOGIN_NAME"] = oDsQmsProperties.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString();
                    }
                }

                // Starts as null and is handed by reference to GetValue for each multi-row field.
                // Its text after each call becomes that field's value in the task, part and BOM
                // blocks.
                StringBuilder sbMultiValue = null;
                if (sbTaskProperties.Length > 0)
                {
                    // Task mappings are only filled when at least one linked task row came back;
                    // otherwise their VALUE and LOGIN_NAME stay empty.
                    if (oDsTaskProperties != null && oDsTaskProperties.Tables.Count > 0 && oDsTaskProperties.Tables[0].Rows.Count > 0)
                    {
                        sDocQuery = string.Empty;
                        xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.Task).ToString();
                        if (oTools.IntegratePart != (int)IntegrationType.Native)
                        {
                            xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.Part).ToString();

                        }
                        if (oTools.IntegrateBOM != (int)IntegrationType.Native)
                        {
                            xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.BOM).ToString();
                        }
                       
                        DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);
                        foreach (DataRow dr in airdr)
                        {
                            sMapCol = dr["QUERY_FIELD"].ToString();

                            // With more than one linked task, GetValue merges the column across
                            // rows. If it yields nothing, sDocQuery is left empty.
                            if (oDsTaskProperties.Tables[0].Rows.Count > 1)
                            {
                                GetValue(oDsTaskProperties, sMapCol, ref sbMultiValue);
                                sDocQuery = sbMultiValue.ToString();
                            }
                            else
                            {
                                // With exactly one linked task, the field is read straight from
                                // that row, and a missing column throws into the outer catch.
                                sDocQuery = oDsTaskProperties.Tables[0].Rows[0][sMapCol.Trim()].ToString();
                            }

                            // Unlike the document block, a matching caller row replaces the value
                            // even when its VALUE is empty, which then leaves the mapping VALUE
                            // unset.
                            if (oDsCurrentData != null && oDsCurrentData.Tables.Count > 0 && oDsCurrentData.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    oDsCurrentData.Tables[0].DefaultView.RowFilter = "IDOC_ID=" + viDocID.ToString() + " and FIELD ='" + sMapCol + "' and " + xSQLWhere2;
                                    dtTemp = oDsCurrentData.Tables[0].DefaultView.ToTable();
                                    if (dtTemp.Rows.Count > 0)
                                    {
                                        sDocQuery = dtTemp.Rows[0]["VALUE"].ToString();
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // On a release stage the task's ACT_FINISH_DATE becomes the approval
                            // date. The test depends on sApprovedBy alone.
                            if (sApprovedBy.Length > 0)
                            {
                                if (sMapCol == "ACT_FINISH_DATE")
                                {
                                    sDocQuery = sApprovedOn;
                                }
                            }
                            if (sDocQuery.Length > 0)
                            {
                                try
                                {
                                    if (oDsTaskProperties.Tables[0].Columns[sMapCol.Trim()].DataType.ToString() == "System.DateTime")
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                catch
                                {
                                    if (DateTime.TryParse(sDocQuery, out dateResult))
                                    {
                                        sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }

                                dr["VALUE"] = sDocQuery;
                            }
                            
                            // The login always comes from the first task row, even when VALUE was
                            // merged from several rows.
                            if (oDsTaskProperties.Tables[0].Columns.Contains(sMapCol.Trim() + "_LOGIN_NAME"))
                                dr["LOGIN_NAME"] = oDsTaskProperties.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString();
                        }
                    }
                }
                
                // Part mappings follow the task pattern: values from several linked parts are
                // merged through GetValue, caller rows override them, dates are reformatted, and
                // the login comes from the first part row.
                if (sbPartProperties.Length > 0)
                {
                    if (oDs_PartProperties != null && oDs_PartProperties.Tables.Count > 0 && oDs_PartProperties.Tables[0].Rows.Count > 0)
                    {
                        sDocQuery = string.Empty;
                        xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.Part).ToString();
                        if (oTools.IntegratePart != (int)IntegrationType.Native)
                        {
                            xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.Part).ToString();

                        }
                        if (oTools.IntegrateBOM != (int)IntegrationType.Native)
                        {
                            xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.BOM).ToString();
                        }
                        DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);
                        foreach (DataRow dr in airdr)
                        {
                            sMapCol = dr["QUERY_FIELD"].ToString();

                            if (oDs_PartProperties.Tables[0].Rows.Count > 1)
                            {
                                GetValue(oDs_PartProperties, sMapCol, ref sbMultiValue);
                                sDocQuery = sbMultiValue.ToString();
                            }
                            else
                            {
                                sDocQuery = oDs_PartProperties.Tables[0].Rows[0][sMapCol.Trim()].ToString();
                            }
                            

                            if (oDsCurrentData != null && oDsCurrentData.Tables.Count > 0 && oDsCurrentData.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    oDsCurrentData.Tables[0].DefaultView.RowFilter = "IDOC_ID=" + viDocID.ToString() + " and FIELD ='" + sMapCol + "' and " + xSQLWhere2;
                                    dtTemp = oDsCurrentData.Tables[0].DefaultView.ToTable();
                                    if (dtTemp.Rows.Count > 0)
                                    {
                                        sDocQuery = dtTemp.Rows[0]["VALUE"].ToString();
                                    }
                                }
                                catch
                                {
                                }
                            }

                            if (sDocQuery.Length > 0)
                            {
                                try
                                {
                                    if (oDs_PartProperties.Tables[0].Columns[sMapCol.Trim()].DataType.ToString() == "System.DateTime")
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                catch
                                {
                                    if (DateTime.TryParse(sDocQuery, out dateResult))
                                    {
                                        sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }

                                dr["VALUE"] = sDocQuery;
                            }
                            if (oDs_PartProperties.Tables[0].Columns.Contains(sMapCol.Trim() + "_LOGIN_NAME"))
                                dr["LOGIN_NAME"] = oDs_PartProperties.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString();
                        }
                    }
                }

                // BOM mappings repeat the part pattern against the BOM header rows of the
                // document's linked parts.
                if (sbBomProperties.Length > 0)
                {
                    if (oDsBomProperties != null && oDsBomProperties.Tables.Count > 0 && oDsBomProperties.Tables[0].Rows.Count > 0)
                    {
                        sDocQuery = string.Empty;
                        xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.BOM).ToString();
                        if (oTools.IntegratePart != (int)IntegrationType.Native)
                        {
                            xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.Part).ToString();

                        }
                        if (oTools.IntegrateBOM != (int)IntegrationType.Native)
                        {
                            xSQLWhere2 += " and INTEGRATED_OBJECT<>" + ((int)IntegrationType.BOM).ToString();
                        }
                        DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);
                        foreach (DataRow dr in airdr)
                        {
                            sMapCol = dr["QUERY_FIELD"].ToString();

                            if (oDsBomProperties.Tables[0].Rows.Count > 1)
                            {
                                GetValue(oDsBomProperties, sMapCol, ref sbMultiValue);
                                sDocQuery = sbMultiValue.ToString();
                            }
                            else
                            {
                                sDocQuery = oDsBomProperties.Tables[0].Rows[0][sMapCol.Trim()].ToString();
                            }
                            

                            if (oDsCurrentData != null && oDsCurrentData.Tables.Count > 0 && oDsCurrentData.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    oDsCurrentData.Tables[0].DefaultView.RowFilter = "IDOC_ID=" + viDocID.ToString() + " and FIELD ='" + sMapCol + "' and " + xSQLWhere2;
                                    dtTemp = oDsCurrentData.Tables[0].DefaultView.ToTable();
                                    if (dtTemp.Rows.Count > 0)
                                    {
                                        sDocQuery = dtTemp.Rows[0]["VALUE"].ToString();
                                    }
                                }
                                catch
                                {
                                }
                            }

                            if (sDocQuery.Length > 0)
                            {
                                try
                                {
                                    if (oDsBomProperties.Tables[0].Columns[sMapCol.Trim()].DataType.ToString() == "System.DateTime")
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                catch
                                {
                                    if (DateTime.TryParse(sDocQuery, out dateResult))
                                    {
                                        sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }

                                dr["VALUE"] = sDocQuery;
                            }
                            if (oDsBomProperties.Tables[0].Columns.Contains(sMapCol.Trim() + "_LOGIN_NAME"))
                                dr["LOGIN_NAME"] = oDsBomProperties.Tables[0].Rows[0][sMapCol.Trim() + "_LOGIN_NAME"].ToString();
                        }
                    }

                }
                // Commits the values of all four object types before the workflow blocks select
                // rows from the same table.
                oDs_BOMProperties.Tables[0].AcceptChanges();

                // Scratch values for the group membership lookups, shared and reset by the
                // workflow blocks below.
                DataSet dsGroupUsers = null;
                DataRow[] oDr = null;
                string[] sGroupSQLArr = null;
                string sErrMsg = string.Empty;
                List<string> lstUserNames = null;

                //Properties of the stage being routed now
                if (iWF_ID > 0 && iStage_ID > 0)
                {
                    // This block fills values for the stage being routed now. Any exception inside
                    // it is swallowed by the empty catch, which keeps the rows filled so far and
                    // goes on to the next block.
                    try
                    {
                        sRoutedTo_LoginName = sRoutedTo;
                        // Builds an IN list. Logins alice,bob become alice','bob, which the query
                        // wraps as IN (N'alice','bob'). Quotes inside a name are doubled first.
                        sRoutedTo_LoginName = sRoutedTo_LoginName.Replace("'", "''").Replace(",", "','");
                        sRoutedBy_LoginName = sRoutedBy;
                        sRoutedBy_LoginName = sRoutedBy_LoginName.Replace("'", "''").Replace(",", "','");
                        dsGroupUsers = null;
                        oDr = null;
                        // Slot 0 queries the groups of the routed-by users and slot 1 those of the
                        // routed-to users. A slot whose login list is empty stays null.
                        sGroupSQLArr = new string[2];
                        iRetVal = -1;
                        sErrMsg = string.Empty;
                        lstUserNames = null;

                        if (sRoutedBy_LoginName != string.Empty)
                        {
                            sGroupSQLArr[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME  WHERE UIG.LOGIN_NAME IN (N'" + sRoutedBy_LoginName + "')";
                        }
                        if (sRoutedTo_LoginName != string.Empty)
                        {
                            sGroupSQLArr[1] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME   WHERE UIG.LOGIN_NAME IN (N'" + sRoutedTo_LoginName + "')";
                        }
                        iRetVal = oTools.GetData(oTools.Native, sGroupSQLArr, ref dsGroupUsers, ref sErrMsg);

                        // sRoutedBy and sRoutedByFiltered are rebuilt from table 0 as comma-joined
                        // user names and login names. Each user name appears once even when the
                        // user belongs to several groups, and the trailing comma is cut
                        // afterwards.
                        if (dsGroupUsers != null && dsGroupUsers.Tables.Count > 0 && dsGroupUsers.Tables[0].Rows.Count > 0)
                        {
                            sRoutedBy = string.Empty;
                            lstUserNames = new List<string>();
                            for (int iRow = 0; iRow < dsGroupUsers.Tables[0].Rows.Count; iRow++)
                            {
                                if (!lstUserNames.Contains(dsGroupUsers.Tables[0].Rows[iRow]["USER_NAME"].ToString()))
                                {
                                    lstUserNames.Add(dsGroupUsers.Tables[0].Rows[iRow]["USER_NAME"].ToString());
                                    sRoutedBy = sRoutedBy + dsGroupUsers.Tables[0].Rows[iRow]["USER_NAME"].ToString() + ",";
                                    sRoutedByFiltered = sRoutedByFiltered + dsGroupUsers.Tables[0].Rows[iRow]["LOGIN_NAME"].ToString() + ",";
                                }
                            }
                            if (sRoutedBy.Length > 0)
                            {
                                sRoutedBy = sRoutedBy.Substring(0, sRoutedBy.Length - 1);
                            }
                            if (sRoutedByFiltered.Length > 0)
                            {
                                sRoutedByFiltered = sRoutedByFiltered.Substring(0, sRoutedByFiltered.Length - 1);
                            }
                        }

                        // The same rebuild runs for routed-to users from table 1.
                        if (dsGroupUsers != null && dsGroupUsers.Tables.Count > 1 && dsGroupUsers.Tables[1].Rows.Count > 0)
                        {
                            sRoutedTo = string.Empty;
                            lstUserNames = new List<string>();
                            for (int iRow = 0; iRow < dsGroupUsers.Tables[1].Rows.Count; iRow++)
                            {
                                if (!lstUserNames.Contains(dsGroupUsers.Tables[1].Rows[iRow]["USER_NAME"].ToString()))
                                {
                                    lstUserNames.Add(dsGroupUsers.Tables[1].Rows[iRow]["USER_NAME"].ToString());
                                    sRoutedTo = sRoutedTo + dsGroupUsers.Tables[1].Rows[iRow]["USER_NAME"].ToString() + ",";
                                    sRoutedToFiltered = sRoutedToFiltered + dsGroupUsers.Tables[1].Rows[iRow]["LOGIN_NAME"].ToString() + ",";
                                }
                            }
                            if (sRoutedTo.Length > 0)
                            {
                                sRoutedTo = sRoutedTo.Substring(0, sRoutedTo.Length - 1);
                            }
                            if (sRoutedToFiltered.Length > 0)
                            {
                                sRoutedToFiltered = sRoutedToFiltered.Substring(0, sRoutedToFiltered.Length - 1);
                            }
                        }

                        // Only workflow mapping rows for exactly this workflow and stage are
                        // selected here; they are resolved from table 0 of the routing query.
                        xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.WF).ToString() + " and WF_ID=" + iWF_ID.ToString() + " and STAGE_ID=" + iStage_ID.ToString();
                        DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);
                        foreach (DataRow dr in airdr)
                        {
                            sMapCol = dr["QUERY_FIELD"].ToString();

                            if (iWF_ID > 0 && iStage_ID > 0)
                            {
                                sDocQuery = string.Empty;
                                // sRoutedByFiltered is reset for each row and reused to collect
                                // logins for both ROUTED_BY and ROUTED_TO.
                                sRoutedByFiltered = string.Empty;

                                // ROUTED_ON and ACTIVATED_ON take the latest value for the stage
                                // through Compute. ACTIVATED_ON uses FROM_STAGE_ACTIVATED_ON,
                                // which is the activation of the stage the routing came from, or
                                // of the routing's own stage when that is null.
                                if (sMapCol == "ROUTED_ON")
                                {
                                    sDocQuery = oDsWFProperties.Tables[0].Compute("MAX(ROUTED_ON)", "WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString()).ToString();
                                }
                                else if (sMapCol == "ACTIVATED_ON")
                                {
                                    sDocQuery = oDsWFProperties.Tables[0].Compute("MAX(FROM_STAGE_ACTIVATED_ON)", "WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString()).ToString();
                                }
                                else
                                {
                                    // Other fields read every row that has the stage's highest
                                    // SENT_TO_ROUTING_ID. A Compute over no rows gives DBNull,
                                    // whose empty text leaves iRoutingID at 0.
                                    int.TryParse(oDsWFProperties.Tables[0].Compute("MAX(SENT_TO_ROUTING_ID)", "WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString()).ToString(), out iRoutingID);
                                    foreach (DataRow drData in oDsWFProperties.Tables[0].Select("WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString() + " AND SENT_TO_ROUTING_ID =" + iRoutingID.ToString()))
                                    {
                                        if (sMapCol == "ROUTED_BY")
                                        {
                                            // Each value is wrapped in angle brackets and followed
                                            // by a comma, so Contains matches whole entries. After
                                            // Ann, the check for Anna looks for <Anna> in <Ann>,
                                            // and adds it. Brackets and the final comma are
                                            // stripped afterwards, giving Ann,Anna.
                                            if (!sDocQuery.Contains("<" + drData[sMapCol].ToString() + ">"))
                                            {
                                                sDocQuery = sDocQuery + "<" + drData[sMapCol].ToString() + ">,";
                                            }
                                            if (!sRoutedByFiltered.Contains("<" + drData["ROUTED_BY_LOGIN_NAME"].ToString() + ">"))
                                            {
                                                sRoutedByFiltered = sRoutedByFiltered + "<" + drData["ROUTED_BY_LOGIN_NAME"].ToString() + ">,";
                                            }
                                        }
                                        else if (sMapCol == "ROUTED_TO")
                                        {
                                            if (!sDocQuery.Contains("<" + drData[sMapCol].ToString() + ">"))
                                            {
                                                sDocQuery = sDocQuery + "<" + drData[sMapCol].ToString() + ">,";
                                            }
                                            if (!sRoutedByFiltered.Contains("<" + drData["ROUTED_TO_LOGIN_NAME"].ToString() + ">"))
                                            {
                                                sRoutedByFiltered = sRoutedByFiltered + "<" + drData["ROUTED_TO_LOGIN_NAME"].ToString() + ">,";
                                            }
                                        }
                                        else
                                        {
                                            if (!sDocQuery.Contains("<" + drData[sMapCol].ToString() + ">"))
                                            {
                                                sDocQuery = sDocQuery + "<" + drData[sMapCol].ToString() + ">,";
                                            }
                                        }
                                    }
                                    if (sDocQuery.Length > 0)
                                    {
                                        // Stripping removes every angle bracket, including any
                                        // that were part of a value.
                                        sDocQuery = sDocQuery.Replace("<", "").Replace(">", "");
                                        sDocQuery = sDocQuery.Substring(0, sDocQuery.Length - 1);
                                    }
                                    if (sRoutedByFiltered.Length > 0)
                                    {
                                        sRoutedByFiltered = sRoutedByFiltered.Replace("<", "").Replace(">", "");
                                        sRoutedByFiltered = sRoutedByFiltered.Substring(0, sRoutedByFiltered.Length - 1);
                                    }
                                }

                                // Any collected text that parses as a date is reformatted with the
                                // local format before the branches below.
                                if (sDocQuery.Length > 0)
                                {
                                    if (DateTime.TryParse(sDocQuery, out dateResult))
                                    {
                                        sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }

                                // When INITIAL is above 0, sDocQuery is looked up as a login name
                                // and replaced by that user's initial if USER_MSTR has a non-empty
                                // one. A negative GetData result throws into the catch that ends
                                // this block.
                                int iWfIitial = -1;
                                int.TryParse(dr["INITIAL"].ToString(), out iWfIitial);
                                if (iWfIitial > 0)
                                {
                                    /*To get the initial value * */
                                    DataSet dsInitial = new DataSet();
                                    sErrMsg = string.Empty;
                                    sSQLArr = new string[1];
                                    sSQLArr[0] = "*,Select initial from user_mstr where login_name = N'" + sDocQuery.Replace("'", "''") + "'";
                                    if (oTools.GetData(oTools.Native, sSQLArr, ref dsInitial, ref sErrMsg) < 0)
                                        throw new Exception(sErrMsg);
                                    //Update the dataset accordingly.
                                    if (dsInitial != null && dsInitial.Tables.Count > 0 && dsInitial.Tables[0].Rows.Count > 0 && dsInitial.Tables[0].Rows[0]["INITIAL"].ToString().Trim().Length > 0)
                                    {
                                        sDocQuery = dsInitial.Tables[0].Rows[0]["INITIAL"].ToString().Trim();
                                    }
                                }
                                // ROUTED_ON is reformatted once more before it is written, after
                                // the date formatting above.
                                if (sMapCol == "ROUTED_ON")
                                {
                                    if (sDocQuery.Length > 0)
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        dr["VALUE"] = sDocQuery;
                                    }
                                }
                                else if (sMapCol == "ROUTED_BY")
                                {
                                    // A positive GROUP_CODE replaces the names with those
                                    // collected users who belong to that group. Their groups are
                                    // queried, the rows with this GROUP_CODE are kept and their
                                    // user names joined. For example, logins a,b with only a in
                                    // the group give a's user name alone. No LOGIN_NAME is set
                                    // here, and a failed query or no members leave VALUE unset.
                                    if (dr["GROUP_CODE"] != null && dr["GROUP_CODE"].ToString() != string.Empty && Convert.ToInt32(dr["GROUP_CODE"].ToString()) > 0 && sDocQuery.Length > 0)
                                    {
                                        sRoutedBy_LoginName = sRoutedByFiltered;
                                        sRoutedBy_LoginName = sRoutedBy_LoginName.Replace("'", "''").Replace(",", "','");

                                        dsGroupUsers = null;
                                        sGroupSQLArr = new string[1];
                                        iRetVal = -1;
                                        sErrMsg = string.Empty;

                                        if (sRoutedBy_LoginName != string.Empty)
                                        {
                                            sGroupSQLArr[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME  WHERE UIG.LOGIN_NAME IN (N'" + sRoutedBy_LoginName + "')";
                                        }
                                        iRetVal = oTools.GetData(oTools.Native, sGroupSQLArr, ref dsGroupUsers, ref sErrMsg);

                                        if (iRetVal == 1)
                                        {
                                            if (dsGroupUsers != null && dsGroupUsers.Tables.Count > 0 && dsGroupUsers.Tables[0].Rows.Count > 0)
                                            {
                                                oDr = dsGroupUsers.Tables[0].Select("GROUP_CODE =" + dr["GROUP_CODE"].ToString());
                                                sRoutedByFiltered = string.Empty;
                                                foreach (DataRow DataRow in oDr)
                                                {
                                                    if (sRoutedByFiltered.Length > 0)
                                                    {
                                                        sRoutedByFiltered += ",";
                                                    }
                                                    sRoutedByFiltered += DataRow["USER_NAME"].ToString();
                                                }
                                                dr["VALUE"] = sRoutedByFiltered;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a group code, the collected names become VALUE
                                        // and the collected logins become LOGIN_NAME, each only
                                        // when non-empty.
                                        if (sDocQuery.Length > 0) dr["VALUE"] = sDocQuery;
                                        if (sRoutedByFiltered.Length > 0) dr["LOGIN_NAME"] = sRoutedByFiltered;
                                    }
                                }
                                else if (sMapCol == "ROUTED_TO")
                                {
                                    if (dr["GROUP_CODE"] != null && dr["GROUP_CODE"].ToString() != string.Empty && Convert.ToInt32(dr["GROUP_CODE"].ToString()) > 0 && sDocQuery.Length > 0)
                                    {
                                        // ROUTED_TO mirrors ROUTED_BY, starting its group lookup
                                        // from the logins gathered into sRoutedByFiltered for this
                                        // row.
                                        sRoutedTo_LoginName = sRoutedByFiltered;
                                        sRoutedTo_LoginName = sRoutedTo_LoginName.Replace("'", "''").Replace(",", "','");

                                        dsGroupUsers = null;
                                        sGroupSQLArr = new string[1];
                                        iRetVal = -1;
                                        sErrMsg = string.Empty;

                                        if (sRoutedTo_LoginName != string.Empty)
                                        {
                                            sGroupSQLArr[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME   WHERE UIG.LOGIN_NAME IN (N'" + sRoutedTo_LoginName + "')";
                                        }
                                        iRetVal = oTools.GetData(oTools.Native, sGroupSQLArr, ref dsGroupUsers, ref sErrMsg);

                                        if (iRetVal == 1)
                                        {
                                            if (dsGroupUsers != null && dsGroupUsers.Tables.Count > 0 && dsGroupUsers.Tables[0].Rows.Count > 0)
                                            {
                                                oDr = dsGroupUsers.Tables[0].Select("GROUP_CODE =" + dr["GROUP_CODE"].ToString());
                                                sRoutedToFiltered = string.Empty;

                                                foreach (DataRow DataRow in oDr)
                                                {
                                                    if (sRoutedToFiltered.Length > 0)
                                                    {
                                                        sRoutedToFiltered += ",";
                                                    }
                                                    sRoutedToFiltered += DataRow["USER_NAME"].ToString();
                                                }
                                                dr["VALUE"] = sRoutedToFiltered;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (sDocQuery.Length > 0) dr["VALUE"] = sDocQuery;
                                        if (sRoutedByFiltered.Length > 0) dr["LOGIN_NAME"] = sRoutedByFiltered;
                                    }
                                }
                                else if (sMapCol == "ACTIVATED_ON")
                                {
                                    if (sDocQuery.Length > 0)
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        dr["VALUE"] = sDocQuery;
                                    }
                                }
                                else
                                {
                                    // Any other workflow field is written as collected.
                                    if (sDocQuery.Length > 0) dr["VALUE"] = sDocQuery;
                                }
                            }
                        }
                        // Commits the values for the current stage; an exception before this line
                        // skips it through the empty catch.
                        oDs_BOMProperties.Tables[0].AcceptChanges();
                    }
                    catch (Exception)
                    {
                    }
                }
                
                // The caller's workflow and stage ids are kept aside, since the next two blocks
                // reuse iWF_ID and iStage_ID for each mapping row.
                int iCurrentWF_ID = iWF_ID;
                int iCurrentStage_ID = iStage_ID;
                if (sbWFProperties.Length > 0 && iWF_ID > 0)
                {
                    if (oDsWFProperties != null && oDsWFProperties.Tables.Count > 0 && oDsWFProperties.Tables[0].Rows.Count > 0)
                    {
                        // For other stages of the workflow, the current stage's rows are excluded
                        // when a stage is given, so the values set above stay. With stage 0, every
                        // workflow row of this WF_ID is taken.
                        if (iStage_ID != 0)
                        {
                            xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.WF).ToString() + " AND STAGE_ID<>" + iStage_ID.ToString();
                        }
                        else
                        {
                            xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.WF).ToString() + " ";
                        }                            
                        xSQLWhere2 = xSQLWhere2 + " and WF_ID=" + iWF_ID.ToString();                                                    
                        // iWF_ID and iStage_ID are overwritten from each mapping row below. They
                        // are restored after this block, before the block that follows.
                        iStage_ID=0;
                        DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);
                        foreach (DataRow dr in airdr)
                        {
                            sDocQuery = string.Empty;
                            sMapCol = dr["QUERY_FIELD"].ToString();
                            iWF_ID = 0;
                            iStage_ID = 0;
                            int.TryParse(dr["WF_ID"].ToString(), out iWF_ID);
                            int.TryParse(dr["STAGE_ID"].ToString(), out iStage_ID);

                            // Rows without both a workflow id and a stage id are skipped. Only
                            // ACTIVATED_ON is resolved here, from table 0, as the latest time the
                            // row's stage was activated as a destination. Other fields leave
                            // sDocQuery empty and write nothing in this block.
                            if (iWF_ID > 0 && iStage_ID > 0)
                            {
                                if (sMapCol == "ACTIVATED_ON")
                                {
                                    sDocQuery = oDsWFProperties.Tables[0].Compute("MAX(SENT_TO_STAGE_ACTIVATED_ON)", "WF_ID =" + iWF_ID.ToString() + " AND SENT_TO_STAGE_ID =" + iStage_ID.ToString()).ToString();
                                }
                                if (sDocQuery.Length > 0)
                                {
                                    if (DateTime.TryParse(sDocQuery, out dateResult))
                                    {
                                        sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }

                                // VALUE is written only when the already formatted text parses
                                // again as a date.
                                if (sMapCol == "ACTIVATED_ON")
                                {
                                    if (sDocQuery.Length > 0)
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                            dr["VALUE"] = sDocQuery;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                oDs_BOMProperties.Tables[0].AcceptChanges();

                // The caller's ids are restored here, so the next block builds its filter from
                // them.
                iWF_ID = iCurrentWF_ID;
                iStage_ID = iCurrentStage_ID;

                // Runs with the original workflow and stage ids.
                if (sbWFProperties.Length > 0 && iWF_ID > 0)
                {
                    // Other stages again, now from table 1, which holds the routings that are not
                    // the latest of their run. The handling matches the current-stage block but
                    // uses each row's own WF_ID and STAGE_ID. There is no local catch, so an
                    // exception here ends in the outer catch with -1.
                    if (oDsWFProperties != null && oDsWFProperties.Tables.Count > 1 && oDsWFProperties.Tables[1].Rows.Count > 0)
                    {
                        if (iStage_ID != 0)
                        {
                            xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.WF).ToString() + " AND STAGE_ID<>" + iStage_ID.ToString();
                        }
                        else
                        {
                            xSQLWhere2 = "OBJECT_TYPE=" + ((int)ObjectType.WF).ToString() + " ";
                        }                            
                        xSQLWhere2 = xSQLWhere2 + " and WF_ID=" + iWF_ID.ToString();
                        iStage_ID=0;
                        DataRow[] airdr = oDs_BOMProperties.Tables[0].Select(xSQLWhere2);
                        foreach (DataRow dr in airdr)
                        {
                            sDocQuery = string.Empty;
                            sMapCol = dr["QUERY_FIELD"].ToString();
                            iWF_ID = 0;
                            iStage_ID = 0;
                            int.TryParse(dr["WF_ID"].ToString(), out iWF_ID);
                            int.TryParse(dr["STAGE_ID"].ToString(), out iStage_ID);

                            if (iWF_ID > 0 && iStage_ID > 0)
                            {
                                sRoutedToFiltered = string.Empty;
                                sRoutedByFiltered = string.Empty;


                                if (sMapCol == "ROUTED_ON")
                                {
                                    sDocQuery = oDsWFProperties.Tables[1].Compute("MAX(ROUTED_ON)", "WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString()).ToString();
                                }
                                else if (sMapCol == "ACTIVATED_ON")
                                {
                                    // A non-empty ACTIVATED_ON found here replaces the value the
                                    // previous block wrote for the same row.
                                    sDocQuery = oDsWFProperties.Tables[1].Compute("MAX(FROM_STAGE_ACTIVATED_ON)", "WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString()).ToString();
                                }
                                else
                                {
                                    int.TryParse(oDsWFProperties.Tables[1].Compute("MAX(SENT_TO_ROUTING_ID)", "WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString()).ToString(), out iRoutingID);
                                    foreach (DataRow drData in oDsWFProperties.Tables[1].Select("WF_ID =" + iWF_ID.ToString() + " AND STAGE_ID =" + iStage_ID.ToString() + " AND SENT_TO_ROUTING_ID =" + iRoutingID.ToString()))
                                    {

                                        if (sMapCol == "ROUTED_BY")
                                        {
                                            if (!sDocQuery.Contains("<" + drData[sMapCol].ToString() + ">"))
                                            {
                                                sDocQuery = sDocQuery + "<" + drData[sMapCol].ToString() + ">,";
                                            }
                                            if (!sRoutedByFiltered.Contains("<" + drData["ROUTED_BY_LOGIN_NAME"].ToString() + ">"))
                                            {
                                                sRoutedByFiltered = sRoutedByFiltered + "<" + drData["ROUTED_BY_LOGIN_NAME"].ToString() + ">,";
                                            }
                                        }
                                        else if (sMapCol == "ROUTED_TO")
                                        {
                                            if (!sDocQuery.Contains("<" + drData[sMapCol].ToString() + ">"))
                                            {
                                                sDocQuery = sDocQuery + "<" + drData[sMapCol].ToString() + ">,";
                                            }
                                            if (!sRoutedByFiltered.Contains("<" + drData["ROUTED_TO_LOGIN_NAME"].ToString() + ">"))
                                            {
                                                sRoutedByFiltered = sRoutedByFiltered + "<" + drData["ROUTED_TO_LOGIN_NAME"].ToString() + ">,";
                                            }
                                        }
                                        else
                                        {
                                            if (!sDocQuery.Contains("<" + drData[sMapCol].ToString() + ">"))
                                            {
                                                sDocQuery = sDocQuery + "<" + drData[sMapCol].ToString() + ">,";
                                            }
                                        }
                                    }

                                    if (sDocQuery.Length > 0)
                                    {
                                        sDocQuery = sDocQuery.Replace("<", "").Replace(">", "");
                                        sDocQuery = sDocQuery.Substring(0, sDocQuery.Length - 1);
                                    }
                                    if (sRoutedByFiltered.Length > 0)
                                    {
                                        sRoutedByFiltered = sRoutedByFiltered.Replace("<", "").Replace(">", "");
                                        sRoutedByFiltered = sRoutedByFiltered.Substring(0, sRoutedByFiltered.Length - 1);
                                    }
                                }

                                if (sDocQuery.Length > 0)
                                {
                                    if (DateTime.TryParse(sDocQuery, out dateResult))
                                    {
                                        sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }

                                // The initial lookup works as in the current-stage block, but a
                                // negative GetData result here throws to the outer catch and fails
                                // the method.
                                int iWfIitial = -1;
                                int.TryParse(dr["INITIAL"].ToString(), out iWfIitial);
                                if (iWfIitial > 0)
                                {
                                    /*To get the initial value * */
                                    DataSet dsInitial = new DataSet();
                                    sErrMsg = string.Empty;
                                    sSQLArr = new string[1];
                                    sSQLArr[0] = "*,Select initial from user_mstr where login_name = N'" + sDocQuery.Replace("'", "''") + "'";
                                    if (oTools.GetData(oTools.Native, sSQLArr, ref dsInitial, ref sErrMsg) < 0)
                                        throw new Exception(sErrMsg);
                                    //Update the dataset accordingly.
                                    if (dsInitial != null && dsInitial.Tables.Count > 0 && dsInitial.Tables[0].Rows.Count > 0 && dsInitial.Tables[0].Rows[0]["INITIAL"].ToString().Trim().Length > 0)
                                    {
                                        sDocQuery = dsInitial.Tables[0].Rows[0]["INITIAL"].ToString().Trim();
                                    }
                                }
                                if (sMapCol == "ROUTED_ON")
                                {
                                    if (sDocQuery.Length > 0)
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        dr["VALUE"] = sDocQuery;
                                    }
                                }
                                else if (sMapCol == "ROUTED_BY")
                                {
                                    // Group expansion for routed-by users works as in the
                                    // current-stage block, starting from the logins collected for
                                    // this row.
                                    if (dr["GROUP_CODE"] != null && dr["GROUP_CODE"].ToString() != string.Empty && Convert.ToInt32(dr["GROUP_CODE"].ToString()) > 0 && sDocQuery.Length > 0)
                                    {
                                        sRoutedBy_LoginName = sRoutedByFiltered;
                                        sRoutedBy_LoginName = sRoutedBy_LoginName.Replace("'", "''").Replace(",", "','");

                                        dsGroupUsers = null;
                                        sGroupSQLArr = new string[1];
                                        iRetVal = -1;
                                        sErrMsg = string.Empty;

                                        if (sRoutedBy_LoginName != string.Empty)
                                        {
                                            sGroupSQLArr[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME  WHERE UIG.LOGIN_NAME IN (N'" + sRoutedBy_LoginName + "')";
                                        }
                                        iRetVal = oTools.GetData(oTools.Native, sGroupSQLArr, ref dsGroupUsers, ref sErrMsg);

                                        if (iRetVal == 1)
                                        {
                                            if (dsGroupUsers != null && dsGroupUsers.Tables.Count > 0 && dsGroupUsers.Tables[0].Rows.Count > 0)
                                            {
                                                oDr = dsGroupUsers.Tables[0].Select("GROUP_CODE =" + dr["GROUP_CODE"].ToString());
                                                sRoutedByFiltered = string.Empty;
                                                foreach (DataRow DataRow in oDr)
                                                {
                                                    if (sRoutedByFiltered.Length > 0)
                                                    {
                                                        sRoutedByFiltered += ",";
                                                    }
                                                    sRoutedByFiltered += DataRow["USER_NAME"].ToString();
                                                }
                                                dr["VALUE"] = sRoutedByFiltered;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (sDocQuery.Length > 0) dr["VALUE"] = sDocQuery;
                                        if (sRoutedByFiltered.Length > 0) dr["LOGIN_NAME"] = sRoutedByFiltered;
                                    }
                                }
                                else if (sMapCol == "ROUTED_TO")
                                {
                                    if (dr["GROUP_CODE"] != null && dr["GROUP_CODE"].ToString() != string.Empty && Convert.ToInt32(dr["GROUP_CODE"].ToString()) > 0 && sDocQuery.Length > 0)
                                    {
                                        sRoutedTo_LoginName = sRoutedByFiltered;
                                        sRoutedTo_LoginName = sRoutedTo_LoginName.Replace("'", "''").Replace(",", "','");

                                        dsGroupUsers = null;
                                        sGroupSQLArr = new string[1];
                                        iRetVal = -1;
                                        sErrMsg = string.Empty;

                                        if (sRoutedTo_LoginName != string.Empty)
                                        {
                                            sGroupSQLArr[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME   WHERE UIG.LOGIN_NAME IN (N'" + sRoutedTo_LoginName + "')";
                                        }
                                        iRetVal = oTools.GetData(oTools.Native, sGroupSQLArr, ref dsGroupUsers, ref sErrMsg);

                                        if (iRetVal == 1)
                                        {
                                            if (dsGroupUsers != null && dsGroupUsers.Tables.Count > 0 && dsGroupUsers.Tables[0].Rows.Count > 0)
                                            {
                                                oDr = dsGroupUsers.Tables[0].Select("GROUP_CODE =" + dr["GROUP_CODE"].ToString());
                                                sRoutedToFiltered = string.Empty;

                                                foreach (DataRow DataRow in oDr)
                                                {
                                                    if (sRoutedToFiltered.Length > 0)
                                                    {
                                                        sRoutedToFiltered += ",";
                                                    }
                                                    sRoutedToFiltered += DataRow["USER_NAME"].ToString();
                                                }
                                                dr["VALUE"] = sRoutedToFiltered;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (sDocQuery.Length > 0) dr["VALUE"] = sDocQuery;
                                        if (sRoutedByFiltered.Length > 0) dr["LOGIN_NAME"] = sRoutedByFiltered;
                                    }
                                }
                                else if (sMapCol == "ACTIVATED_ON")
                                {
                                    if (sDocQuery.Length > 0)
                                    {
                                        if (DateTime.TryParse(sDocQuery, out dateResult))
                                        {
                                            sDocQuery = Convert.ToDateTime(sDocQuery).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        dr["VALUE"] = sDocQuery;
                                    }
                                }
                                else
                                {
                                    if (sDocQuery.Length > 0) dr["VALUE"] = sDocQuery;
                                }

                            }
                        }
                    }
                }

                // Commits every workflow value before the custom rows are filled.
                oDs_BOMProperties.Tables[0].AcceptChanges();

                /**********************************END OF OTHER OBJECTS*********************************/

                /*************CUSTOM PROPERTIES START***************/

                if (oDsCustomProperties != null && oDsCustomProperties.Tables.Count > 0 && oDsCustomProperties.Tables[0].Rows.Count > 0)
                {
                    // Each custom mapping row takes the CHAR_VALUE of the loaded characteristic
                    // with the same CLASS_ID and CHAR_ID, compared as text. Empty values are
                    // ignored, and when several rows match, the last one wins.
                    foreach (DataRow dr1 in oDsPartProperties.Tables[0].Rows)
                    {
                        foreach (DataRow dr2 in oDsCustomProperties.Tables[0].Rows)
                        {
                            if (dr1["CLASS_ID"].ToString().Equals(dr2["CLASS_ID"].ToString())
                                && dr1["CHAR_ID"].ToString().Equals(dr2["CHAR_ID"].ToString()) && !dr2["CHAR_VALUE"].ToString().Trim().Equals(""))
                            {
                                dr1["VALUE"] = dr2["CHAR_VALUE"].ToString().Trim();
                                // DATA_TYPE is copied only when the loaded custom table has that
                                // column; otherwise the mapping row's DATA_TYPE stays empty and
                                // the date formatting below skips it.
                                if (oDsCustomProperties.Tables[0].Columns.Contains("DATA_TYPE") && oDsPartProperties.Tables[0].Columns.Contains("DATA_TYPE"))
                                    dr1["DATA_TYPE"] = dr2["DATA_TYPE"].ToString().Trim();
                            }
                        }
                    }
                }
                oDsPartProperties.AcceptChanges();


                /*************CUSTOM PROPERTIES END*****************/

                sSQLUpdateArr = new string[1];
                string sLovSQL = string.Empty;
                string sDisplayVal = string.Empty;
                int iCharID = -1;
                int iLovCharID = -1;
                DataSet dsTemp = new DataSet();
                string sLovQry = string.Empty;

                // sLovSQL is only scratch text here; it is passed to GetCustomLovDisplayStyle and
                // reused below as the error text of the LOV query.
                if (oTools.iCustomLOVDisplayStyle < 0) //Not populated yet
                {
                     oTools.GetCustomLovDisplayStyle(ref sLovSQL);                       
                }


                // The display style sets how list values appear. Style 0, and any style not
                // listed, gives LOV_VALUE; 1 gives the description, 2 value(description) and 3
                // description(value). For value A with description Alpha, style 2 yields A(Alpha).
                if (oTools.iCustomLOVDisplayStyle == 0) // LovValue
                {
                    sLovQry = "CLM.LOV_VALUE AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 1)    //LOV Description
                {
                    sLovQry = "CLM.LOV_DESCRIPTION  AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 2)
                {
                    sLovQry = "CLM.LOV_VALUE +'(' +CLM.LOV_DESCRIPTION+')' AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 3)
                {
                    sLovQry = " CLM.LOV_DESCRIPTION +'('+ CLM.LOV_VALUE+')'  AS DISPLAY_VALUE";
                }
                else // Default Lov Value
                {
                    sLovQry = "CLM.LOV_VALUE AS DISPLAY_VALUE";
                }

                // Selects the list values chosen for the document's current revision, one row for
                // each selected LOV entry, each with the display text built above.
                sSQLUpdateArr[0] = "*, SELECT CCCLV.OBJECT_ID, CCCLV.CHAR_ID,CCCLV.LOV_ID,CLM.LOV_DESCRIPTION,CLM.LOV_VALUE, " + sLovQry +  " FROM CUSTOM_OBJECT_CHAR_LOV_VALUES CCCLV " +
                                    " INNER JOIN DOC_INFO DI ON DI.IDOC_ID= CCCLV.OBJECT_ID AND DI.INT_REV_NO= CCCLV.OBJECT_REV_NO AND CCCLV.OBJECT_TYPE=" + (int)ObjectType.Document +
                                    "  INNER JOIN CUSTOM_LOV_MSTR CLM ON CCCLV.CHAR_ID= CLM.CHAR_ID AND CCCLV.LOV_ID= CLM.LOV_ID " +
                                    " WHERE DI.IDOC_ID = " + viDocID.ToString();

                // Any non-negative result is accepted, and the error text goes into sLovSQL.
                if (oTools.GetData(oTools.Native, sSQLUpdateArr, ref dsTemp, ref sLovSQL) >= 0)
                {
                    if (oDsPartProperties != null && oDsPartProperties.Tables.Count > 0 && oDsPartProperties.Tables[0].Rows.Count > 0)
                    {
                        if (dsTemp != null && dsTemp.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
                        {
                            // For each custom mapping row, the display values of every LOV row
                            // with the same CHAR_ID are joined with commas and replace VALUE; two
                            // entries A and B give A,B. Rows with no LOV entry keep the CHAR_VALUE
                            // set above.
                            for (int iCntParentCount = 0; iCntParentCount < oDsPartProperties.Tables[0].Rows.Count; iCntParentCount++)
                            {
                                int.TryParse(oDsPartProperties.Tables[0].Rows[iCntParentCount]["CHAR_ID"].ToString(), out iCharID);                                

                                for(int iCnt = 0;iCnt <dsTemp.Tables[0].Rows.Count;iCnt++)
                                {
                                    int.TryParse(dsTemp.Tables[0].Rows[iCnt]["CHAR_ID"].ToString(), out iLovCharID);

                                    if (iCharID == iLovCharID)
                                    {
                                        sDisplayVal = sDisplayVal + dsTemp.Tables[0].Rows[iCnt]["DISPLAY_VALUE"].ToString() + ",";
                                    }
                                }

                                // sDisplayVal is cleared only after a use, which is enough because
                                // it stays empty whenever nothing was appended.
                                if (!sDisplayVal.Equals(string.Empty))
                                {
                                    sDisplayVal = sDisplayVal.Substring(0, sDisplayVal.Length - 1);
                                    oDsPartProperties.Tables[0].Rows[iCntParentCount]["VALUE"] = sDisplayVal;
                                    oDsPartProperties.AcceptChanges();
                                    sDisplayVal = string.Empty;
                                }
                            }
                        }
                    }                    
                }
                                

                if (oDsPartProperties != null && oDsPartProperties.Tables.Count > 0 && oDsPartProperties.Tables[0].Rows.Count > 0)
                {
                    for (int iCnt = 0; iCnt < oDsPartProperties.Tables[0].Rows.Count; iCnt++)
                    {
                        bool bDateFormatted = false;
                        try
                        {
                            if (oDsPartProperties.Tables[0].Columns.Contains("DATA_TYPE"))
                            {
                                // Rows whose DATA_TYPE text is 3 have a parsable VALUE reformatted
                                // with the local date format under en-US, and bDateFormatted then
                                // skips the repeat below.
                                if (oDsPartProperties.Tables[0].Rows[iCnt]["DATA_TYPE"] != null && oDsPartProperties.Tables[0].Rows[iCnt]["DATA_TYPE"].ToString() == "3")
                                {
                                    DateTime dRes;
                                    if (DateTime.TryParse(oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"].ToString(), out dRes))
                                    {
                                        if (oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"] != null && oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"].ToString() != "")
                                            oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"] = Convert.ToDateTime(oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"]).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        bDateFormatted = true;
                                    }                                    
                                }
                            }
                        }
                        catch (Exception )
                        {
                        }                          
                        // This repeats the conversion outside the try when the value was not
                        // converted there, so an unparsable date value throws here and ends in the
                        // outer catch.
                        if (!bDateFormatted && oDsPartProperties.Tables[0].Columns.Contains("DATA_TYPE"))
                        {
                            if (oDsPartProperties.Tables[0].Rows[iCnt]["DATA_TYPE"] != null && oDsPartProperties.Tables[0].Rows[iCnt]["DATA_TYPE"].ToString() == "3")
                            {
                                if (oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"] != null && oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"].ToString() != "")
                                    oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"] = Convert.ToDateTime(oDsPartProperties.Tables[0].Rows[iCnt]["VALUE"]).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                            }
                        }
                    }
                }

                /******************DATA FORMATTING START************************/

                if (iCharacterUpdateMode == iSyncWriteOver)
                {
                    // Only in write-over mode do the VALUE columns of both tables pass through
                    // RemoveTimeFromDate before writing.
                    RemoveTimeFromDate(ref oDs_BOMProperties, "VALUE");
                    RemoveTimeFromDate(ref oDsPartProperties, "VALUE");
                }
                /*****************DATA FORMATTING END***************************/
               

                if (iCharacterUpdateMode == iSyncWriteOver)
                {
                    // The document id is passed twice. A non-empty rsErr afterwards starts the
                    // department mode check below whatever the return value was; the return value
                    // is tested only after that check.
                    iRetVal = Synchronize_WriteAll(viDocID, vsFilePathToSynchronize, ref oDs_BOMProperties, ref oDsPartProperties, iTemplateType, viDocID, ref rsErr);
                    if (rsErr.Length > 0)
                    {
                        //Open the "DP_LEVEL_DOC" table against the geno key to get the updation mode against the corresponding department
                        string[] sSql = new string[1];
                        DataSet dsTemplate = new DataSet();
                        int iUpdationMode = 0;

                        // Reads the char_updation_mode of the document's geno key from
                        // dp_level_doc; without a row it stays 0 and no question is asked.
                        sSql[0] = "*,  select char_updation_mode from dp_level_doc where geno_key=" + iGenoKey.ToString();
                        // This query uses its own result and message, so the message comparison
                        // below sees the text from the write.
                        sErrMsg = string.Empty;
                        int iModeRetVal = oTools.GetData(oTools.Native, sSql, ref dsTemplate, ref sErrMsg);

                        if (iModeRetVal == 1)
                        {
                            if (dsTemplate != null && dsTemplate.Tables.Count > 0 && dsTemplate.Tables[0].Rows.Count > 0)
                            {
                                iUpdationMode = Convert.ToInt32(dsTemplate.Tables[0].Rows[0]["char_updation_mode"].ToString());
                            }
                        }

                        // The user is asked only when the department mode is write-over and the
                        // message is exactly this text; the modal Yes/No box defaults to No. No
                        // returns -1 with rsErr cleared. Yes clears rsErr and goes on to the
                        // return-value checks.
                        if (iUpdationMode == iSyncWriteOver && rsErr.ToString()== "The requested member of the collection does not exist.")
                        {
                            if (MessageBox.Show(oTools.GetMessage("The given document mapping reference is not found, Do you want to continue without mapping document Properties?", 2020171, true),
                                            oTools.ApplicationName,
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                rsErr = "";
                                return iFnRtn;
                            }
                            else
                            {
                                rsErr = "";
                            }
                        }
                    }
                    // -1 keeps the message from Synchronize_WriteAll, and 0 replaces it with a
                    // general failure message; any other result counts as success.
                    if (iRetVal == -1)
                    {
                        return iFnRtn;
                    }
                    if (iRetVal == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7037"), 2020172, true);
                        return iFnRtn;
                    }
                }
                else if (iCharacterUpdateMode == iSyncReadWrite)
                {
                    // Read-write mode needs loaded custom characteristics. Without any, it returns
                    // 1 and the file is not touched.
                    if (oDsCustomProperties == null || oDsCustomProperties.Tables.Count == 0 || oDsCustomProperties.Tables[0].Rows.Count == 0)
                    {
                        iFnRtn = 1;
                        return iFnRtn;
                    }

                    // Synchronize_ReadWrite receives both mapping tables by reference. A result of
                    // -1 or 0 is handled as in write-over mode.
                    iRetVal = Synchronize_ReadWrite(vsFilePathToSynchronize, ref oDs_BOMProperties, ref oDsPartProperties, iTemplateType, ref rsErr);
                    if (iRetVal == -1)
                    {
                        return iFnRtn;
                    }
                    if (iRetVal == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7037"), 2020174, true);
                        return iFnRtn;
                    }                    

                    // When ValidateCustomPropertiesUpdate returns 1, the custom values are saved
                    // under INT_REV_NO from the document query. Otherwise nothing is saved and the
                    // method still returns 1.
                    if (ValidateCustomPropertiesUpdate(ref oDsCustomProperties,oDsPartProperties) == 1)
                    {
                        int iRevisionNo = Convert.ToInt32(oDsGenoInfo.Tables[0].Rows[0]["INT_REV_NO"].ToString());     
                        iRetVal = oCustom.SaveCustomChar(viDocID, (int)ObjectType.Document, iRevisionNo, ref oDsCustomProperties, ref rsErr, false);
                        if (iRetVal != 1)
                        {
                            rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5566"), 2020176, true);
                            return iFnRtn;
                        }
                        else
                        {
                            // A save that returned 1 can still fail row by row. Any STATUS of -1
                            // makes the method return -1 with a save-failure message.
                            foreach (DataRow DataRow in oDsCustomProperties.Tables[0].Rows)
                            {
                                if (DataRow["STATUS"].ToString().Trim().Equals("-1"))
                                {
                                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5566"), 2020178, true);
                                    return iFnRtn;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged through oTools.ErrorLog and returns
                // -1 with its message; a failure while logging is ignored.
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return iFnRtn;
            }
          
            // Reached after a completed write-over or read-write pass, or when the mode matched
            // neither.
            iFnRtn = 1;
            return iFnRtn;
        }
    }
}

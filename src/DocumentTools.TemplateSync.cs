/*
 * Synchronizes one document file's template fields with database values through a fixed chain of
 * batched queries run by oTools.GetData. The first batch finds the template, its update mode, its
 * file type and any running workflow. The file's extension is then checked against the template,
 * and GetProperties builds select lists that decide which of seven sources are queried: document,
 * system configuration, correspondence, part, parts list, workflow routing and order. Each result
 * fills VALUE and LOGIN_NAME in copies of the field tables, oDsMapInfo for standard fields and
 * oDsMapInfoCustom for custom properties, which the review dialog and the mode-specific writer
 * then receive. A run that gets through all checks and writing ends by removing one automatically
 * attached association of the document.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Fills the template fields of a document file with current values from the database and,
        /// depending on the template's update mode, writes them into the file. Returns 1 on
        /// success, and also when there is nothing to synchronize (no template, no mapped fields,
        /// mapping declined). Returns -1 on any failure, with the message in rsErr. sMapping
        /// receives the user's answer to the mapping prompt whenever that prompt is reached.
        /// </summary>
        public int Synchronize_With_DocumentTemplate(int viDocID, string vsFilePathToSynchronize, bool bPromptOnError, string sFrom, DataSet oDsCurrentData,
             ref bool sMapping, ref string rsErr, bool bFromAddDoc = false)
        {
            // iReturn stays -1 for every failure exit and is set to 1 only on the paths that count
            // as success, so a bare "return iReturn" before that point reports failure. iRetVal
            // holds the raw result of whichever call ran last and is overwritten before each
            // check.
            int iRetVal = -1;
            int iReturn = -1;
            int iTemplateID = 0;
            // Holds CHAR_UPDATION_MODE once it is read, and -1 means no usable mode, which ends in
            // the M_5959 error. The two values below are the modes this method acts on at the end:
            // 1 runs the review dialog and Synchronize_WriteAll, and 2 runs Synchronize_ReadWrite
            // and then saves the custom properties.
            int iTemplateCharModeFileGenerateType = -1;
            int iTargetDotnetCharModeFileGenerate = 1;
            int iXmlCharModeFileGenerate = 2;
            // Working values for the routing history loop. iWID and iSID come from each template
            // row, iRID is the latest routing of that stage, and sValue and sLoginValue collect
            // the comma-joined names and logins written into the field.
            int iWID = 0;
            int iSID = 0;
            int iRID = 0;
            string sValue = string.Empty;
            string sLoginValue = string.Empty;
            int iTypeCode = -1;
            string sTypeFile = string.Empty;
            string sTypeXFDF = string.Empty;
            // Two-query batch run later in one GetData call: the FILE_TYPE registered for the
            // file's own extension, then the number of template fields that have no bookmark text.
            string[] sSqls = new string[2];
            string[] sMsg = null;
            int iWFID = 0;
            // One result set per data source. Each stays empty when its source is not queried, and
            // each fill loop below only runs when the matching select list from GetProperties is
            // non-empty.
            DataSet oDsMapDoc = new DataSet();
            DataSet oDs1 = new DataSet();
            DataSet oDsFileType = new DataSet();
            DataSet oDsMapCorr = new DataSet();
            DataSet oDsMapMst = new DataSet();
            DataSet oDsMapPart = new DataSet();
            DataSet oDsMapBOM = new DataSet();
            DataSet oDsMapRoutedBy = new DataSet();
            DataSet oDsMapOrder = new DataSet();
            string sQuery = string.Empty;
            string sFilter = string.Empty;
            string sComputerName = string.Empty;
            DataSet oDs = new DataSet();
            DataSet oDsCustom = new DataSet();
            // These receive copies of the standard and custom field tables with extra VALUE and
            // related columns. They are the tables the review dialog and the writers work on, so
            // every fill loop writes into them and never into oDsCustom.
            DataSet oDsMapInfo = new DataSet();
            DataSet oDsMapInfoCustom = new DataSet();

            DataTable dt;
            DataColumn oColumn;
            StringBuilder sb;
            // iStageID records the stage filled from pending approvers, so the history loop can
            // skip it. iRev is the document's internal revision from the first query and selects
            // the custom property values.
            int iStageID = 0;
            int iRev = 0;
            // Result of the mapping prompt. The prompt block returns as soon as this is false, so
            // every statement after that block runs with it true.
            bool bMapping = true;
            try
            {
                iRetVal = oTools.GetDate(ref sComputerName, ref rsErr);
                // The file must exist before any database work. A missing path returns -1 with
                // M_6993 and nothing is queried.
                if (!File.Exists(vsFilePathToSynchronize))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6993"), 2020156, true);
                    return iReturn;
                }

                sMsg = null;
                sMsg = new string[4];

                // sb is reused for several query texts. It is cleared or replaced before each new
                // query, so no text from the previous one leaks into the next.
                sb = new StringBuilder();
                // Later code reads the results of this batch by position: table 0 is the template
                // and revision, table 1 the update mode, table 2 the template file type, table 3
                // the workflow. Keep the order of sMsg entries in step with those indexes.
                sMsg[0] = "*, Select TEMPLATE_ID,INT_REV_NO From DOC_INFO Where IDOC_ID = " + viDocID.ToString() + " AND TEMPLATE_ID >0"
                    + " AND  TEMPLATE_ID "
                    + " IN( "
                    + " SELECT DISTINCT TEMPLATE_ID FROM TEMPLATE_DTL "
                    + " UNION SELECT DISTINCT TEMPLATE_ID FROM TEMPLATE_DTL_CUSTOM)";
                // The LEFT OUTER JOIN keeps a row even when the document's GENO_KEY has no
                // DP_LEVEL_DOC entry. CHAR_UPDATION_MODE is then empty, which is rejected below.
                sMsg[1] = "*, SELECT DP_LEVEL_DOC.CHAR_UPDATION_MODE FROM DOC_INFO LEFT OUTER JOIN DP_LEVEL_DOC ON "
                    + "DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY WHERE DOC_INFO.IDOC_ID = " + viDocID.ToString();

                // Joins the document's template to MAPPING_FILE_EXTENTIONS on its TEMPLATE_TYPE,
                // so table 2 gives the template's FILE_TYPE and extension. A template type with no
                // row there leaves table 2 empty, which returns -1 with M_6001 further down.
                sb.Append("*,Select MFE.FILE_TYPE,MFE.FILE_EXTETION from TEMPLATE_HDR  ");
                sb.Append(" inner join MAPPING_FILE_EXTENTIONS MFE ON TEMPLATE_HDR.TEMPLATE_TYPE = MFE.FILE_EXTETION");
                sb.Append(" inner join  DOC_INFO ON TEMPLATE_HDR.TEMPLATE_ID = DOC_INFO.TEMPLATE_ID ");
                sb.Append("and iDOC_ID=");
                sb.Append(viDocID);
                sMsg[2] = sb.ToString();

                sb.Clear();
                // Finds a workflow running either on the document itself ('DOC') or on a task that
                // links the document ('TSK'). Only the first WF_ID returned is used.
                sb.Append(" *,SELECT WFM.WF_ID FROM WF_MST WFM ");
                sb.Append(" INNER JOIN WF_TEAM_MST WTM ON WTM.WF_ID=WFM.WF_ID ");
                sb.Append(" INNER JOIN WF_RUN WR ON WR.WF_TEAM_ID=WTM.WF_TEAM_ID ");
                sb.Append(" WHERE EXISTS ( ");
                sb.Append(" SELECT IDOC_ID AS OBJECT_ID FROM DOC_INFO  ");
                sb.Append(" WHERE WR.OBJECT_ID=IDOC_ID AND WR.OBJECT_TYPE='DOC' AND IDOC_ID= ");
                sb.Append(viDocID);
                sb.Append(" UNION  ");
                sb.Append(" SELECT   WO.OBJECT_ID FROM ALRARO_OBJECTS  WO ");
                sb.Append(" WHERE WR.OBJECT_ID=WO.TASK_ID AND WR.OBJECT_TYPE='TSK'  AND WO.OBJECT_TYPE=0 ");
                sb.Append(" AND WO.OBJECT_ID =");
                sb.Append(viDocID);
                sb.Append("  ) ");
                sMsg[3]= sb.ToString();

                // Any result other than 1 returns -1 at once, with rsErr as GetData passed it
                // back. Nothing has been changed at this point.
                iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDs, ref rsErr);
                if (iRetVal != 1)
                {
                    return iReturn;
                }

                if (oDs == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5999"), 2020157, true);
                    return iReturn;
                }
                // Tables 0 and 1 are indexed without further checks, so fewer than two result
                // tables is a failure.
                if (oDs.Tables.Count < 2)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5999"), 2020157, true);
                    return iReturn;
                }
                if (oDs.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5999"), 2020158, true);
                    return iReturn;
                }


                // Table 3 is optional. iWFID stays 0 when no workflow run exists, and every
                // workflow-stage step below then only runs when iWFID > 0.
                if (oDs.Tables.Count >= 4)
                {
                    if (oDs.Tables[3].Rows.Count > 0)
                    {
                        iWFID = oTools.ConvertToInt(oDs.Tables[3].Rows[0]["WF_ID"].ToString());
                    }
                }

                if (oDs != null)
                {
                    if (oDs.Tables.Count > 0)
                    {
                        // No row means the document has no template with mapped fields. This
                        // counts as success, not as an error.
                        if (oDs.Tables[0].Rows.Count == 0)
                        {
                            // Returns 1 before the update mode, the file type or the file itself
                            // are examined. sMapping keeps the value the caller passed in, because
                            // it is only assigned in the prompt block further down.
                            iReturn = 1;
                            return iReturn;
                        }

                        // revision number
                        iRev = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["INT_REV_NO"].ToString());

                        // The file copy check only applies when the result carries a FILE_ID
                        // column. It throws, so the outer catch turns a refusal into -1.
                        if (oDs.Tables[0].Columns.Contains("FILE_ID"))
                        {
                            int iFID = 0;
                            int.TryParse(oDs.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFID);

                            iRetVal = oTools.CanCopyFileToLocalServer(iFID, ref rsErr);
                            if (iRetVal != 1)
                                throw new Exception(rsErr);
                        }
                    }
                }

                // Table 1 comes from a LEFT JOIN that starts at DOC_INFO, so it is empty only when
                // viDocID has no DOC_INFO row at all. That case returns -1 with code 2020160.
                if (oDs.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5999"), 2020160, true);
                    return iReturn;
                }

                // A blank or zero TEMPLATE_ID also means there is nothing to map, which counts as
                // success.
                if (oDs.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim().Equals(""))
                {
                    iReturn = 1;
                    return iReturn;
                }
                // Convert.ToInt32 throws on a non-numeric TEMPLATE_ID, and the outer catch then
                // returns -1. Only a value of zero is treated as "no template".
                iTemplateID = Convert.ToInt32(oDs.Tables[0].Rows[0]["TEMPLATE_ID"].ToString());
                if (iTemplateID == 0)
                {
                    iReturn = 1;
                    return iReturn;
                }

                // An empty CHAR_UPDATION_MODE leaves the mode at -1, which ends in the M_5959
                // error below.
                if (!oDs.Tables[1].Rows[0]["CHAR_UPDATION_MODE"].ToString().Trim().Equals(""))
                {
                    // A non-blank CHAR_UPDATION_MODE that is not an integer throws here and ends
                    // in the outer catch with -1.
                    iTemplateCharModeFileGenerateType = Convert.ToInt32(oDs.Tables[1].Rows[0]["CHAR_UPDATION_MODE"].ToString());
                }

                // Modes 1 and 2 always ask the user. Mode 0 asks only when called from
                // UPDATE_TITILE_BLOCK. From any other caller, mode 0 silently skips the mapping
                // and returns 1.
                if (!(iTemplateCharModeFileGenerateType < 0))
                {
                    // The prompt text depends on the mode: M_9015 for mode 1, M_17193 for mode 2,
                    // and an empty text for mode 0 or any other non-negative value, such as 3.
                    string sMessage = string.Empty;
                    if (iTemplateCharModeFileGenerateType == 1)
                        sMessage = WMsg.MsgManager.GetMessage("M_9015");
                    else if (iTemplateCharModeFileGenerateType == 2)
                        sMessage = WMsg.MsgManager.GetMessage("M_17193");
                    int iReturnMessage = 0;
                    if (iTemplateCharModeFileGenerateType == 0)
                    {
                        if (sFrom == "UPDATE_TITILE_BLOCK")
                            iRetVal = showMapTemplateMessage(false, sMessage, ref bMapping, ref iReturnMessage, ref rsErr);
                        else
                            bMapping = false;
                    }
                    else
                        iRetVal = showMapTemplateMessage(false, sMessage, ref bMapping, ref iReturnMessage, ref rsErr);

                    // sMapping is passed back to the caller before any early return, so the caller
                    // can tell a declined mapping from a completed one.
                    sMapping = bMapping;
                    // For mode 0 from any caller other than UPDATE_TITILE_BLOCK, sMapping is set
                    // to false without a prompt. The caller therefore sees the same result as when
                    // the user declines.
                    if (!bMapping)
                    {
                        return 1;
                    }

                    // From UPDATE_TITILE_BLOCK, mode 0 is handled as mode 1, so the field dialog
                    // and the direct file write run.
                    if (iTemplateCharModeFileGenerateType == 0 && sFrom == "UPDATE_TITILE_BLOCK")
                    {
                        iTemplateCharModeFileGenerateType = iTargetDotnetCharModeFileGenerate;
                    }
                }
                else if (iTemplateCharModeFileGenerateType < 0)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_5959");
                    return iReturn;
                }

                if (oDs.Tables[2].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6001"), 2020161, true);
                    return iReturn;
                }

                // Extension registered for the template. It is only used for the "not set" check
                // and the mismatch message. The type comparison uses FILE_TYPE.
                sTypeXFDF = oDs.Tables[2].Rows[0]["FILE_EXTETION"].ToString().Trim().ToUpper();

                int iTypeByExt = -1;
                // A NULL FILE_TYPE is caught by the DBNull comparison and leaves iTypeByExt at -1,
                // which ends with M_6404. A non-null value that is not an integer throws instead
                // and reaches the outer catch.
                if (!(oDs.Tables[2].Rows[0]["FILE_TYPE"] == System.DBNull.Value))
                {
                    iTypeByExt = Convert.ToInt32(oDs.Tables[2].Rows[0]["FILE_TYPE"].ToString());
                }
                if (iTypeByExt == -1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6404"), 2020161, true);
                    return iReturn;
                }
                // An extension column holding only blanks fails here with code 2020162, even when
                // FILE_TYPE was set.
                if (sTypeXFDF.Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6001"), 2020162, true);
                    return iReturn;
                }
                // Path.GetExtension includes the dot, so a file "a.html" yields ".HTML". This is
                // the form compared against MAPPING_FILE_EXTENTIONS and against ".HTML" below.
                sTypeFile = Path.GetExtension(vsFilePathToSynchronize).ToUpper();

                // The upper-cased extension goes through oTools.CompileSQL before it is placed
                // inside the N'...' literal. A path without an extension gives an empty string
                // from Path.GetExtension, and that empty text is what gets looked up.
                sSqls[0] = "*,SELECT FILE_TYPE FROM MAPPING_FILE_EXTENTIONS WHERE FILE_EXTETION= N'" + oTools.CompileSQL(sTypeFile) + "'";
                // Counts template fields, standard or custom, with no bookmark text. The count is
                // only checked for HTML files, which need a bookmark on every field.
                sSqls[1] = string.Format("*,SELECT COUNT(*) CNT FROM (\r\n" +
                    "                                        SELECT TEMPLATE_ID FROM TEMPLATE_DTL WHERE TEMPLATE_ID={0} AND (BOOKMARK_MSG IS NULL \r\n" +
                    "                                        OR RTRIM(BOOKMARK_MSG) ='')\r\n" +
                    "                                        UNION\r\n" +
                    "                                        SELECT TEMPLATE_ID FROM TEMPLATE_DTL_CUSTOM  WHERE TEMPLATE_ID={0} AND (BOOKMARK_MSG IS NULL \r\n" +
                    "                                        OR RTRIM(BOOKMARK_MSG) ='')) AS A ", iTemplateID);

                // Both queries run in one call. Table 0 holds the FILE_TYPE of the file's
                // extension and table 1 the count of fields without bookmarks. A result other than
                // 1 returns -1.
                iRetVal = oTools.GetData(oTools.Native, sSqls, ref oDsFileType, ref rsErr);
                if (iRetVal != 1)
                {
                    return iReturn;
                }

                // An extension missing from MAPPING_FILE_EXTENTIONS falls to the else branch: the
                // file type cannot take template values.
                if (oDsFileType != null && oDsFileType.Tables.Count > 0 && oDsFileType.Tables[0].Rows.Count > 0)
                {
                    iTypeCode = Convert.ToInt32(oDsFileType.Tables[0].Rows[0]["FILE_TYPE"].ToString());

                    // HTML files may use a template of any type. Every other file must have the
                    // same FILE_TYPE as its template.
                    if (iTypeCode != iTypeByExt && sTypeFile != ".HTML")
                    {
                        // Example: if the file's extension maps to FILE_TYPE 3 and the template's
                        // to FILE_TYPE 2, the call returns -1 and the message names the template's
                        // extension from sTypeXFDF and the file's extension from sTypeFile.
                        // Nothing is read or written after this.
                        rsErr = oTools.GetMessage("Mismatch in 'Template Type' and new 'File Type' \n\nSupplied Template Type is: ", 2020154, true) + sTypeXFDF + "\n" + oTools.GetMessage("Supplied File Type is: ", 2020186, false) + sTypeFile;
                        return iReturn;
                    }
                    else if (iTypeCode == iTypeByExt && sTypeFile != ".HTML")
                    {
                        // The read-only check only applies to mode 1 (direct write) and only when
                        // a check-in path is set.
                        if (iTemplateCharModeFileGenerateType == iTargetDotnetCharModeFileGenerate && bMapping)
                        {
                            if (sCheckinPath.Trim().Length > 0)
                            {
                                // CanWrite's own message in rsErr is replaced by the fixed
                                // read-only text. The caller therefore sees that text and not
                                // CanWrite's detail.
                                if (oTools.CanWrite(sCheckinPath, ref rsErr) == false)
                                {
                                    rsErr = "Mapping Failed,Selected file is read-only.";
                                    return iReturn;
                                }
                            }
                        }
                    }

                    if (sTypeFile == ".HTML")
                    {
                        // For HTML, the file's own type replaces the template's type. From here
                        // on, iTypeByExt drives the application check and the writers.
                        int.TryParse(oDsFileType.Tables[0].Rows[0]["FILE_TYPE"].ToString(), out iTypeByExt);

                        if (oDsFileType.Tables[1].Rows.Count > 0)
                        {
                            int iCounter = 0;
                            // Table 1 holds the single COUNT row of the bookmark query. A count
                            // that does not parse leaves iCounter at 0, which lets the HTML file
                            // through.
                            int.TryParse(oDsFileType.Tables[1].Rows[0]["CNT"].ToString(), out iCounter);
                            // Any HTML field without bookmark text fails the whole
                            // synchronization.
                            if (iCounter > 0)
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_9256");
                                return iReturn;
                            }
                        }
                    }
                }
                else
                {
                    rsErr = oTools.GetMessage("Template Updation is not possible for '", 2020154, true) + sTypeFile + oTools.GetMessage("' type file ", 2020186, false);
                    return iReturn;
                }

                // The application that handles this file type must be present before any values
                // are gathered.
                if (IsApplicationExists(iTypeByExt, ref rsErr) != 1)
                {
                    return iReturn;
                }

                sMsg = null;
                // The second batch has two entries: standard template fields (plus workflow fields
                // when a workflow exists) and custom property fields. D_DATA_TYPE is the SQL
                // Server type name of each mapped column, taken from INFORMATION_SCHEMA.COLUMNS,
                // and the document and order loops compare it with "DATETIME" to format dates.
                // SIGNATURE_LOGIN_NAME comes from the LEFT JOIN to DOC_TEMPLATE_MAP_CHAR_LIST and
                // stays NULL for fields with no match there.
                sMsg = new string[2];
                // Workflow fields (OBJECT_TYPE 5) are left out here and added by the UNION below.
                // This query returns NULL for WF_ID and STAGE_ID, so the union's column list and
                // order must match the second SELECT exactly.
                sMsg[0] = String.Format("*,SELECT T.TEMPLATE_ID, T.WRENCH_TABLE, T.WRENCH_FIELD, T.CHAR_MODE, T.LOCATION, T.CONTAINER,T.SIGNATURE,T.INITIAL,  T.OBJECT_TYPE,T.INTEGRATED_OBJECT,\r\n" +
                    "                        T.QUERY_NAME,T.QUERY_FIELD,  T.CHAR_NAME, NULL WF_ID, NULL STAGE_ID,T.GROUP_CODE,T.BOOKMARK_MSG ,\r\n" +
                    "                        (SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = T.WRENCH_TABLE AND COLUMN_NAME = T.WRENCH_FIELD) D_DATA_TYPE\r\n" +
                    "                        ,DF.SIGNATURE_LOGIN_NAME \r\n" +
                    "                        FROM TEMPLATE_DTL T \r\n" +
                    "                        LEFT JOIN DOC_TEMPLATE_MAP_CHAR_LIST DF ON DF.OBJECT_TYPE=T.OBJECT_TYPE AND DF.WRENCH_TABLE=T.WRENCH_TABLE AND DF.FIELD_NAME=T.WRENCH_FIELD\r\n" +
                    "                        WHERE T.OBJECT_TYPE <> 5 AND T.TEMPLATE_ID ={0}", iTemplateID);

                // Workflow-stage fields are only loaded for the workflow found above, and only
                // when one exists.
                if (iWFID > 0)
                {
                    // UNION, not UNION ALL, also drops rows that match in every column, so two
                    // identical field definitions appear once.
                    sMsg[0] = sMsg[0] + " UNION ";
                    sMsg[0] = sMsg[0] + String.Format(" Select T.TEMPLATE_ID, T.WRENCH_TABLE, T.WRENCH_FIELD, T.CHAR_MODE, T.LOCATION, T.CONTAINER,T.SIGNATURE,T.INITIAL,  \r\n" +
                        "                    T.OBJECT_TYPE,T.INTEGRATED_OBJECT,T.QUERY_NAME,T.QUERY_FIELD, T.CHAR_NAME, T.WF_ID, T.STAGE_ID,T.GROUP_CODE,T.BOOKMARK_MSG \r\n" +
                        "                    ,(SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = T.WRENCH_TABLE AND COLUMN_NAME = T.WRENCH_FIELD) D_DATA_TYPE,DF.SIGNATURE_LOGIN_NAME \r\n" +
                        "                    From TEMPLATE_DTL T \r\n" +
                        "                    LEFT JOIN DOC_TEMPLATE_MAP_CHAR_LIST DF ON DF.OBJECT_TYPE=T.OBJECT_TYPE AND DF.WRENCH_TABLE=T.WRENCH_TABLE AND DF.FIELD_NAME=T.WRENCH_FIELD\r\n" +
                        "                    Where T.OBJECT_TYPE = 5 AND T.TEMPLATE_ID = {0} AND  T.WF_ID={1}", iTemplateID, iWFID);
                }

                // Custom property fields of the template. They become oDsCustom table 1, while the
                // standard fields are table 0.
                sMsg[1] = "*, SELECT TEMPLATE_DTL_CUSTOM.TEMPLATE_ID, TEMPLATE_DTL_CUSTOM.CLASS_ID, TEMPLATE_DTL_CUSTOM.CHAR_ID,TEMPLATE_DTL_CUSTOM.SIGNATURE , "
                    + "TEMPLATE_DTL_CUSTOM.INITIAL,TEMPLATE_DTL_CUSTOM.CHAR_MODE, TEMPLATE_DTL_CUSTOM.LOCATION, TEMPLATE_DTL_CUSTOM.CONTAINER, "
                    + "CUSTOM_CLASS_MSTR.CLASS_NAME, CUSTOM_CHAR_MSTR.CHAR_NAME,.TEMPLATE_DTL_CUSTOM.BOOKMARK_MSG FROM CUSTOM_CLASS_MSTR "
                    + "INNER JOIN CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CLASS_MSTR.CLASS_ID = CUSTOM_CLASS_CHAR_MSTR.CLASS_ID "
                    + "INNER JOIN CUSTOM_CHAR_MSTR ON CUSTOM_CLASS_CHAR_MSTR.CHAR_ID = CUSTOM_CHAR_MSTR.CHAR_ID "
                    + "INNER JOIN TEMPLATE_DTL_CUSTOM ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = TEMPLATE_DTL_CUSTOM.CLASS_ID "
                    + "AND CUSTOM_CLASS_CHAR_MSTR.CHAR_ID = TEMPLATE_DTL_CUSTOM.CHAR_ID Where TEMPLATE_ID = " + iTemplateID.ToString();

                // A result other than 1 returns -1. A null result or one without tables is
                // reported below with M_6135 and codes 2020168 and 2020169.
                iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsCustom, ref rsErr);
                if (iRetVal != 1)
                {
                    return iReturn;
                }

                if (oDsCustom == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6135"), 2020168, true);
                    return iReturn;
                }

                if (oDsCustom.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6135"), 2020169, true);
                    return iReturn;
                }

                // A template with neither standard nor custom fields counts as success. rsErr
                // still carries the M_6551 text.
                if (oDsCustom.Tables[0].Rows.Count == 0 && oDsCustom.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6551"), 2020170, true);
                    iReturn = 1;
                    return iReturn;
                }

                StringBuilder sqlDoc = new StringBuilder();
                StringBuilder sqlMst = new StringBuilder();
                StringBuilder sqlCorr = new StringBuilder();
                StringBuilder sqlPrt = new StringBuilder();
                StringBuilder sqlBOM = new StringBuilder();
                StringBuilder sqlRouted = new StringBuilder();
                StringBuilder sqlOrder = new StringBuilder();

                // Each call collects the select list for one object type: 0 document, 1 system
                // configuration, 2 correspondence, 3 part, 4 parts list, 5 workflow routing, 6
                // order. An empty builder means that source is not queried at all. A failure here
                // returns 1, not -1.
                if (GetProperties(ref sqlDoc, 0, oDsCustom, ref rsErr) != 1)
                {
                    // GetProperties gets oDsCustom and rsErr. Whatever message it leaves in rsErr
                    // reaches the caller together with the result 1, so the caller cannot tell
                    // this case from a real success by the return value alone.
                    iReturn = 1;
                    return iReturn;
                }

                if (GetProperties(ref sqlMst, 1, oDsCustom, ref rsErr) != 1)
                {
                    iReturn = 1;
                    return iReturn;
                }

                if (GetProperties(ref sqlCorr, 2, oDsCustom, ref rsErr) != 1)
                {
                    iReturn = 1;
                    return iReturn;
                }

                if (GetProperties(ref sqlPrt, 3, oDsCustom, ref rsErr) != 1)
                {
                    iReturn = 1;
                    return iReturn;
                }

                if (GetProperties(ref sqlBOM, 4, oDsCustom, ref rsErr) != 1)
                {
                    iReturn = 1;
                    return iReturn;
                }

                // Routing columns are only collected when the document is in a workflow, so
                // sqlRouted stays empty otherwise.
                if (iWFID > 0)
                {
                    if (GetProperties(ref sqlRouted, 5, oDsCustom, ref rsErr) != 1)
                    {
                        iReturn = 1;
                        return iReturn;
                    }
                }

                if (GetProperties(ref sqlOrder, 6, oDsCustom, ref rsErr) != 1)
                {
                    iReturn = 1;
                    return iReturn;
                }

                sMsg = null;
                sMsg = new string[1];
                // The list from GetProperties may start with a comma. When it does, the fixed
                // columns below are written without a trailing comma, so the joined SQL has
                // exactly one separator.
                string sFirstChar = sqlDoc.Length > 0 ? sqlDoc[0].ToString() : string.Empty;

                sb = new StringBuilder();
                if (sqlDoc.Length > 0)
                {
                    // Expected reply date is taken from the correspondence for DOC_TYPE 2 and from
                    // DOC_INFO for all other types. The alias keeps the column name the fields
                    // look up.
                    sqlDoc = sqlDoc.Replace("DOC_CORRESPONDENCE.EXPECTED_REPLY_RECEIPT_DATE", "CASE WHEN FILE_INDEX.DOC_TYPE = 2 THEN DOC_CORRESPONDENCE.EXPECTED_REPLY_RECEIPT_DATE ELSE DOC_INFO.EXPECTED_RECEIVE_BACK_DATE END EXPECTED_REPLY_RECEIPT_DATE");
                    // Example: a list ", A, B" follows "INT_REV_NO " directly and gives
                    // "INT_REV_NO , A, B", while a list "A, B" follows "INT_REV_NO, " and gives
                    // "INT_REV_NO, A, B". Only the first character decides which prefix is used.
                    if (sFirstChar == ",")
                    {
                        sb.Append("*, select DOC_INFO.GENO_KEY, DOC_INFO.INT_REV_NO ");
                    }
                    else
                    {
                        sb.Append("*, select DOC_INFO.GENO_KEY, DOC_INFO.INT_REV_NO, ");
                    }
                    sb.Append(sqlDoc.ToString());
                }
                else
                    sb.Append("*, select DOC_INFO.GENO_KEY, DOC_INFO.INT_REV_NO ");
                // Every mapped document field is read from this single row, so all joins here must
                // stay one-to-one with DOC_INFO or use OUTER APPLY.
                sb.Append(" from DOC_INFO ");
                // The INNER JOIN to FILE_INDEX drops a document that has no FILE_INDEX row. That
                // case shows up as the empty-result error M_5973 below. Every other join is a LEFT
                // join, so a missing lookup row only leaves NULL columns.
                sb.Append("INNER JOIN FILE_INDEX ON DOC_INFO.FILE_ID = FILE_INDEX .FILE_ID ");
                sb.Append("LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE ");
                sb.Append("LEFT OUTER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY  ");
                sb.Append("LEFT OUTER JOIN LIFECYCLE_STATUS_MASTER ON DOC_INFO.LCS_CODE = LIFECYCLE_STATUS_MASTER.STATUS_CODE  ");
                sb.Append("LEFT OUTER JOIN ORDER_MASTER ON DOC_INFO.ORDER_ID = ORDER_MASTER.ORDER_ID  ");
                sb.Append("LEFT OUTER JOIN DOC_INFO_VIEW  ON DOC_INFO_VIEW.IDOC_ID = DOC_INFO.IDOC_ID ");
                sb.Append("LEFT OUTER JOIN CORRES_REF_NO_VIEW ON CORRES_REF_NO_VIEW.IDOC_ID = DOC_INFO.IDOC_ID ");
                sb.Append("LEFT OUTER JOIN INT_STAT_MSTR ON INT_STAT_MSTR.INTR_STAT_CODE = DOC_INFO.INT_APPR_STATUS_CODE ");
                sb.Append("LEFT OUTER JOIN DOC_CORRESPONDENCE ON DOC_CORRESPONDENCE.IDOC_ID = DOC_INFO.IDOC_ID ");
                // In the OUTER APPLY that follows, FOR XML PATH('') with TYPE and .value returns
                // the joined lists as plain text, so characters such as & or < are not turned into
                // XML entities. REF_DOC_NO takes the number from the revision table (DIR) before
                // the current row (DI), while REF_DOC_DESCRIPTION takes the current row first.
                sb.Append("LEFT OUTER JOIN DOC_CORRESPONDENCE_VIEW ON DOC_CORRESPONDENCE_VIEW.IDOC_ID = DOC_INFO.IDOC_ID ");

                // Each referenced-document list is built as ", A, B", and STUFF(...,1,1,'') then
                // drops only the first character. Example: ", A, B" becomes " A, B", leading space
                // included. All three lists are ordered by REF_IDOC_ID so their entries line up.
                sb.Append(@"OUTER APPLY
			                        (
				                        SELECT STUFF((SELECT ', ' + ISNULL(DIR.DOC_NO,DI.DOC_NO) DOC_NO   FROM DOC_REF_DOC DRD
                                        LEFT JOIN DOC_INFO DI ON DI.IDOC_ID=DRD.REF_IDOC_ID AND DI.INT_REV_NO=DRD.REF_INT_REV_NO
				                        LEFT JOIN DOC_INFO_REV DIR ON DIR.IDOC_ID=DRD.REF_IDOC_ID AND DIR.INT_REV_NO=DRD.REF_INT_REV_NO
                                        WHERE DRD.IDOC_ID=DOC_INFO.IDOC_ID AND DRD.DOC_INT_REV_NO=DOC_INFO.INT_REV_NO  ORDER BY DRD.REF_IDOC_ID
                                        FOR XML PATH(''), TYPE).value('.', 'VARCHAR(MAX)'),1,1,'')REF_DOC_NO, 

                                        (SELECT STUFF((SELECT ', ' +  ISNULL(DI.DOC_DESCRIPTION,DIR.DOC_DESCRIPTION) DOC_DESCRIPTION FROM DOC_REF_DOC DRD
                                        LEFT JOIN DOC_INFO DI ON DI.IDOC_ID=DRD.REF_IDOC_ID AND DI.INT_REV_NO=DRD.REF_INT_REV_NO
				                        LEFT JOIN DOC_INFO_REV DIR ON DIR.IDOC_ID=DRD.REF_IDOC_ID AND DIR.INT_REV_NO=DRD.REF_INT_REV_NO
                                        WHERE DRD.IDOC_ID=DOC_INFO.IDOC_ID AND DRD.DOC_INT_REV_NO=DOC_INFO.INT_REV_NO  ORDER BY DRD.REF_IDOC_ID
                                        FOR XML PATH(''), TYPE).value('.', 'VARCHAR(MAX)'),1,1,''))REF_DOC_DESCRIPTION,

				                        (SELECT STUFF (( SELECT    ', ' +REF_USER_REV_NO_VALUE FROM DOC_REF_DOC DRD
				                        WHERE DRD.IDOC_ID=DOC_INFO.IDOC_ID AND DRD.DOC_INT_REV_NO=DOC_INFO.INT_REV_NO ORDER BY DRD.REF_IDOC_ID
				                        FOR XML PATH (''), ROOT('SWRENCH'), TYPE ).value('/SWRENCH[1]','VARCHAR(MAX)'),1,1,''))REF_DOC_REV_NO_VALUE)REF_DOC ");

                // viDocID is an int, so appending it puts only digits into the SQL text. The same
                // holds for every other place in this method where viDocID, iTemplateID or iWFID
                // is concatenated into a query.
                sb.Append(" Where DOC_INFO.IDOC_ID =  ");
                sb.Append(viDocID);
                sMsg[0] = sb.ToString();

                // This call has its own catch, so a failing document query is logged here and
                // returns -1 without reaching the outer handler.
                try
                {
                    iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsMapDoc, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iReturn;
                    }
                }
                catch (Exception oExc)
                {
                    rsErr = oExc.Message;

                    // A failure while logging is ignored, so rsErr keeps the message of the query
                    // exception.
                    try
                    {
                        oTools.ErrorLog(oExc.ToString(), oExc.Message, " ", "DocumentTools", " Utilities");
                    }
                    catch { }
                    return iReturn;
                }

                // The three checks give the same M_5973 text with distinct codes: 2020164 for a
                // null result, 2020165 for no table and 2020166 for no row.
                if (oDsMapDoc == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020164, true);
                    return iReturn;
                }

                if (oDsMapDoc.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020165, true);
                    return iReturn;
                }

                if (oDsMapDoc.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020166, true);
                    return iReturn;
                }

                // GENO_KEY is always selected first, so this lookup does not depend on which
                // fields the template maps.
                int iGenoKey = Convert.ToInt32(oDsMapDoc.Tables[0].Rows[0]["GENO_KEY"].ToString());

                // Each source query below follows one rule: it runs only when its select list is
                // non-empty, and a GetData result other than 1 returns -1 at once. SYS_CONFIG has
                // no WHERE clause, and its fill loop reads Rows[0] without a row check, so an
                // empty table throws there and the outer catch returns -1.
                if (sqlMst.Length > 0)
                {
                    sMsg = null;
                    sMsg = new string[1];

                    sb = new StringBuilder();
                    // System configuration fields come from SYS_CONFIG. Only its first row is read
                    // later.
                    sb.Append("*,  SELECT ");
                    sb.Append(sqlMst.ToString());
                    sb.Append(" from SYS_CONFIG ");
                    sMsg[0] = sb.ToString();

                    iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsMapMst, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iReturn;
                    }
                }

                // Correspondence values come from ALRARO_DETAILS and its lookup tables.
                // ALRARO_HEADER is an INNER JOIN, so detail rows without a header row are not
                // returned.
                if (sqlCorr.Length > 0)
                {
                    sMsg = null;
                    sMsg = new string[1];

                    sb = new StringBuilder();
                    sb.Append("*, SELECT  ");
                    sb.Append(sqlCorr.ToString());
                    sb.Append(" FROM ALRARO_DETAILS ");
                    sb.Append(" LEFT OUTER JOIN  WF_TEAM_MST ON ALRARO_DETAILS.WF_TEAM_ID = WF_TEAM_MST.WF_TEAM_ID  ");
                    sb.Append(" LEFT OUTER JOIN  DOC_APR_REQ_CODES_MSTR ON DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE = ALRARO_DETAILS.APR_REQ_CODE  ");
                    sb.Append(" LEFT OUTER JOIN  DOC_ORG_MSTR ON DOC_ORG_MSTR.ID = ALRARO_DETAILS.DOC_ORGIN_CODE  ");
                    sb.Append(" LEFT OUTER JOIN  ORDER_SYSTEM  ON ALRARO_DETAILS.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID  ");
                    sb.Append(" LEFT OUTER JOIN  PART_GROUP_MSTR  ON ORDER_SYSTEM.SYSTEM_CODE = PART_GROUP_MSTR.GROUP_CODE  ");
                    sb.Append(" LEFT  OUTER JOIN  TASK_INFORMATION  ON TASK_INFORMATION.TASK_ID = ALRARO_DETAILS.TASK_ID ");
                    sb.Append(" LEFT OUTER JOIN  GENEALOGY  ON GENEALOGY.GENO_KEY = ALRARO_DETAILS.GENO_KEY \t ");
                    sb.Append(" LEFT OUTER JOIN  CHKL_TRN_HDR  ON ALRARO_DETAILS.CHECKLIST_ID=CHKL_TRN_HDR.CHKL_TRN_ID  ");
                    sb.Append(" INNER JOIN  ALRARO_HEADER  ON ALRARO_HEADER.ALRARO_ID = ALRARO_DETAILS.ALRARO_ID  ");
                    sb.Append(" LEFT JOIN  ORDER_AREA  ON ORDER_AREA.ORD_AREA_ID = ALRARO_DETAILS.AREACODE_ID ");
                    sb.Append(" AND ORDER_AREA.ORDER_ID = ALRARO_HEADER.ORDER_ID   ");
                    // The origin name code is joined to the customer, discipline, vendor and
                    // other-unit tables at the same time. Whichever of them holds the code
                    // supplies its columns, and the others stay NULL.
                    sb.Append(" left join CUSTOMER_MSTR on CUSTOMER_MSTR.customer_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    sb.Append(" LEFT JOIN DISCIPLINE_MSTR ON DISCIPLINE_MSTR.DISPLN_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    sb.Append(" LEFT JOIN ORDER_MASTER ON ORDER_MASTER.ORDER_ID = ALRARO_HEADER.ORDER_ID   ");
                    sb.Append(" left join VENDOR_HDR_MST  on VENDOR_HDR_MST.VENDOR_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    sb.Append(" LEFT JOIN OTHUNIT_HDR_MSTR  ON OTHUNIT_HDR_MSTR.OTHER_UNIT_CODE = ALRARO_DETAILS.orgin_name_code   ");
                    sb.Append(" LEFT JOIN USER_MSTR  ON ALRARO_DETAILS.APPROVED_BY=USER_MSTR.LOGIN_NAME  ");
                    // Only correspondence tasks that link this document with LINK_TYPE 0 are read,
                    // and there may be several.
                    sb.Append(" INNER JOIN ALRARO_OBJECTS WO ON ALRARO_DETAILS.TASK_ID= WO.TASK_ID AND WO.OBJECT_ID= ");
                    sb.Append(viDocID);
                    sb.Append(" AND LINK_TYPE=0 ");
                    sMsg[0] = sb.ToString();

                    iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsMapCorr, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iReturn;
                    }
                }

                // REV_SERIES_DTL_MSTR is matched on both the series and PART_MASTER.INT_REV_NO, so
                // its columns belong to the part's own internal revision and not to any revision
                // of the series.
                if (sqlPrt.Length > 0)
                {
                    sMsg = null;
                    sMsg = new string[1];

                    sb = new StringBuilder();
                    sb.Append("*,  SELECT ");
                    sb.Append(sqlPrt.ToString());
                    sb.Append(" FROM PART_MASTER  ");
                    sb.Append("LEFT OUTER JOIN REV_SERIES_HDR_MST  ON REV_SERIES_HDR_MST.REV_SERIES_ID=PART_MASTER.REV_SERIES_ID ");
                    sb.Append("LEFT OUTER JOIN UOM_MSTR  ON UOM_MSTR.UOM_CODE=PART_MASTER.UOM_CODE ");
                    sb.Append("LEFT OUTER JOIN SHAPE_MASTER  ON SHAPE_MASTER.SHAPE_ID=PART_MASTER.SHAPE_ID ");
                    sb.Append("LEFT OUTER JOIN SOURCE_MASTER  ON SOURCE_MASTER.SOURCE_ID=PART_MASTER.SOURCE_ID ");
                    sb.Append("LEFT OUTER JOIN REV_SERIES_DTL_MSTR   on  REV_SERIES_DTL_MSTR.REV_SERIES_ID=PART_MASTER.REV_SERIES_ID and REV_SERIES_DTL_MSTR.INTERNAL_REV_NO=PART_MASTER.INT_REV_NO ");
                    sb.Append("LEFT OUTER JOIN PART_TYPE_MASTER  ON PART_MASTER.PART_TYPE_ID=PART_TYPE_MASTER.PART_TYPE_ID ");
                    sb.Append("LEFT OUTER JOIN GENEALOGY  ON GENEALOGY.GENO_KEY=PART_MASTER.GENO_KEY ");
                    sb.Append("LEFT OUTER JOIN PART_MASTER_VIEW ON PART_MASTER_VIEW.PART_ID = PART_MASTER.PART_ID ");
                    sb.Append("where ");
                    // Parts linked to the document with LINK_TYPE 0. More than one part gives more
                    // than one row, and their values are then joined by GetValue.
                    sb.Append("EXISTS (SELECT PART_ID FROM PART_DOCUMENTS WHERE PART_DOCUMENTS.PART_ID =PART_MASTER.PART_ID ");
                    sb.Append("AND LINK_TYPE=0 and IDOC_ID= ");
                    sb.Append(viDocID);
                    sb.Append(") ");
                    sMsg[0] = sb.ToString();

                    iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsMapPart, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iReturn;
                    }
                }

                // BOM_HDR must have its parent part in PART_MASTER because of the INNER JOIN.
                // Usage, group, revision series and view columns are optional LEFT joins.
                if (sqlBOM.Length > 0)
                {
                    sMsg = null;
                    sMsg = new string[1];

                    sb = new StringBuilder();
                    sb.Append("*, SELECT ");
                    sb.Append(sqlBOM.ToString());
                    sb.Append(" FROM BOM_HDR ");
                    sb.Append(" INNER JOIN PART_MASTER ON PART_MASTER.PART_ID=BOM_HDR.PARENT_PART_ID ");
                    sb.Append("LEFT OUTER JOIN BOM_USAGE_MASTER  ON BOM_USAGE_MASTER.BOM_USAGE_ID=BOM_HDR.BOM_USAGE_ID ");
                    sb.Append("LEFT OUTER JOIN BOM_GROUP_MASTER  ON BOM_GROUP_MASTER.BOM_GROUP_ID=BOM_HDR.BOM_GROUP_ID ");
                    sb.Append("LEFT OUTER JOIN REV_SERIES_HDR_MST  ON REV_SERIES_HDR_MST.REV_SERIES_ID=BOM_HDR.REV_SERIES_ID ");
                    sb.Append("LEFT OUTER JOIN BOM_HDR_VIEW ON BOM_HDR_VIEW.BOM_ID = BOM_HDR.BOM_ID ");
                    // Parts lists whose parent part is linked to the document with LINK_TYPE 0.
                    sb.Append("WHERE EXISTS(SELECT PART_ID FROM PART_DOCUMENTS WHERE PART_DOCUMENTS.PART_ID =BOM_HDR.PARENT_PART_ID  ");
                    sb.Append("AND LINK_TYPE=0 and IDOC_ID =");
                    sb.Append(viDocID);
                    sb.Append(")");
                    sMsg[0] = sb.ToString();

                    iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsMapBOM, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iReturn;
                    }
                }

                if (sqlRouted.Length > 0)
                {
                    sMsg = null;
                    sMsg = new string[1];

                    sb = new StringBuilder();
                    // One row per routing step of every run on the document or on its linking
                    // tasks. ROUTED_BY prefers the approver found in RH_FROM (UM3) over the sender
                    // (UM1).
                    sb.Append("*, Select DISTINCT WTM.WF_ID, RH.FROM_STAGE_ID STAGE_ID , ");
                    sb.Append("ISNULL(UM3.USER_NAME, UM1.USER_NAME) ROUTED_BY , ISNULL(UM3.LOGIN_NAME, UM1.LOGIN_NAME) ROUTED_BY_LOGIN_NAME , ");
                    // ROUTED_TO and its login come from the user the step was sent to. STATUS and
                    // APPROVAL_OF_STAGE feed the pending-approval selection below, and ROUTING_ID
                    // ties the pending and approved rows of one step together.
                    sb.Append("RH.SENT_DATE ROUTED_ON, UM2.USER_NAME ROUTED_TO,UM2.LOGIN_NAME ROUTED_TO_LOGIN_NAME,WRSS.ACTIVATED_ON,  RH.ROUTING_ID ,RH.SENT_TO_STAGE_ID,RH.STATUS,WRSS.APPROVAL_OF_STAGE ");
                    sb.Append(" From (");
                    sb.Append(" SELECT TASK_ID OBJECT_ID, 'TSK' OBJECT_TYPE FROM ALRARO_OBJECTS ");
                    sb.Append(" WHERE OBJECT_TYPE = 0 AND LINK_TYPE = 0 AND OBJECT_ID = " + viDocID.ToString());
                    // The derived table OBJ lists the document itself as 'DOC' plus every task
                    // that links it as 'TSK'. These are the same two object types the workflow
                    // lookup in the first batch accepts.
                    sb.Append(" UNION SELECT " + viDocID.ToString() + " OBJECT_ID, 'DOC' OBJECT_TYPE ) OBJ");
                    sb.Append(" INNER JOIN WF_RUN WR ON WR.OBJECT_ID = OBJ.OBJECT_ID AND WR.OBJECT_TYPE =OBJ.OBJECT_TYPE ");
                    sb.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID = WR.RUN_ID ");
                    sb.Append(" INNER JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID = WR.WF_TEAM_ID ");
                    // WF_TEAM_STAGE_DET is matched on the from-stage, so only steps whose source
                    // stage belongs to the run's team are kept.
                    sb.Append(" INNER JOIN WF_TEAM_STAGE_DET TSD ON TSD.WF_TEAM_ID = WTM.WF_TEAM_ID ");
                    sb.Append(" AND TSD.STAGE_ID = RH.FROM_STAGE_ID ");
                    sb.Append(" LEFT JOIN USER_MSTR UM1 ON UM1.LOGIN_NAME = RH.SENT_BY ");
                    sb.Append(" LEFT JOIN USER_MSTR UM2 ON UM2.LOGIN_NAME = RH.SENT_TO ");
                    // WF_RUN_STAGE_STATUS is matched on the stage the step was sent to. Its
                    // ACTIVATED_ON and APPROVAL_OF_STAGE therefore describe that target stage.
                    sb.Append(" LEFT JOIN WF_RUN_STAGE_STATUS WRSS ON WRSS.ROUTING_ID = RH.ROUTING_ID AND RH.RUN_ID = WRSS.RUN_ID AND ");
                    sb.Append(" WRSS.STAGE_ID=RH.SENT_TO_STAGE_ID ");
                    // RH_FROM finds who received the step that led into the current stage, limited
                    // to approval stages (APPROVAL_OF_STAGE 1 or 2).
                    sb.Append(" LEFT JOIN (");
                    sb.Append(" SELECT WR1.RUN_ID, RH1.ROUTING_ID, RH2.SENT_TO FROM (");
                    sb.Append(" SELECT TASK_ID OBJECT_ID, 'TSK' OBJECT_TYPE FROM ALRARO_OBJECTS ");
                    sb.Append(" WHERE OBJECT_TYPE = 0 AND LINK_TYPE = 0 AND OBJECT_ID = " + viDocID.ToString());
                    sb.Append(" UNION SELECT " + viDocID.ToString() + " OBJECT_ID, 'DOC' OBJECT_TYPE ) OBJ1");
                    sb.Append(" INNER JOIN WF_RUN WR1 ON WR1.OBJECT_TYPE = OBJ1.OBJECT_TYPE AND WR1.OBJECT_ID = OBJ1.OBJECT_ID ");
                    sb.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY RH1 ON RH1.RUN_ID = WR1.RUN_ID ");
                    sb.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY RH2 ON RH2.SENT_TO_STAGE_ID = RH1.FROM_STAGE_ID ");
                    sb.Append(" AND RH1.RUN_ID = RH2.RUN_ID ");
                    sb.Append(" INNER JOIN WF_TEAM_STAGE_DET TSD1 ON TSD1.WF_TEAM_ID = WR1.WF_TEAM_ID ");
                    sb.Append(" AND TSD1.STAGE_ID = RH2.SENT_TO_STAGE_ID AND (TSD1.APPROVAL_OF_STAGE = 1 OR TSD1.APPROVAL_OF_STAGE = 2) ");
                    sb.Append(" ) RH_FROM ON RH_FROM.RUN_ID = RH.RUN_ID AND RH_FROM.ROUTING_ID = RH.ROUTING_ID ");
                    sb.Append(" LEFT JOIN USER_MSTR UM3 ON UM3.LOGIN_NAME = RH_FROM.SENT_TO ");
                    // Keeps only the latest routing per from-stage and to-stage pair within a run.
                    // Status 4 and redirected steps are skipped.
                    sb.Append(" WHERE RH.ROUTING_ID IN (SELECT  MAX(WH1.ROUTING_ID) AS ROUTING_ID FROM WF_RUN_ROUTING_HISTORY WH1 ");
                    sb.Append(" INNER JOIN WF_RUN_STAGE_STATUS WFS ON WH1.RUN_ID=WFS.RUN_ID and WFS.ROUTING_ID=WH1.ROUTING_ID ");
                    sb.Append(" WHERE WH1.RUN_ID=RH.RUN_ID AND WH1.FROM_STAGE_ID IS NOT NULL AND WFS.STATUS<>4 AND REDIRECTED_BY IS  NULL");
                    sb.Append(" GROUP BY FROM_STAGE_ID,SENT_TO_STAGE_ID) ");
                    // Rows come back in ascending ROUTING_ID order, so the first pending row
                    // picked below is the one with the lowest routing id.
                    sb.Append(" ORDER BY RH.ROUTING_ID ASC");
                    sMsg[0] = sb.ToString();

                    iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsMapRoutedBy, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iReturn;
                    }
                }

                if (sqlOrder.Length > 0)
                {
                    sMsg = null;
                    sMsg = new string[1];

                    sb = new StringBuilder();
                    // The order query always selects its own fixed columns, whatever sqlOrder
                    // holds. sqlOrder only decides whether the query runs.
                    sb.Append("*, SELECT OM.START_DATE,OM.END_DATE,OM.ORDER_DESCRIPTION,ORG_CUST.ORIGIN_CODE CUSTOM_CODE,\r\n" +
                        "                                        ORG_CUST.ORIGIN_NAME [NAME],UM_PRJ.LOGIN_NAME PROJECT_MANAGER_CODE,UM_PRJ.USER_NAME [PE_NAME]\r\n" +
                        "                                        FROM ORDER_MASTER OM\r\n" +
                        "                                        LEFT JOIN ORIGIN ORG_CUST ON ORG_CUST.ORIGIN_CODE=OM.CUSTOMER AND ORG_CUST.ORIGIN_STR='C'\r\n" +
                        "                                        LEFT JOIN USER_MSTR UM_PRJ ON UM_PRJ.LOGIN_NAME=OM.PROJECT_MANAGER\r\n" +
                        "                                        WHERE EXISTS(SELECT 1 FROM DOC_INFO DI WHERE DI.IDOC_ID=" + viDocID.ToString() + " AND DI.ORDER_ID=OM.ORDER_ID)");
                    sMsg[0] = sb.ToString();

                    iRetVal = oTools.GetData(oTools.Native, sMsg, ref oDsMapOrder, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iReturn;
                    }
                }

                CustomProperties.Custom oCustom;
                // oCustom is kept until the end, because mode 2 also saves the edited custom
                // values through it with SaveCustomChar.
                oCustom = new CustomProperties.Custom(ref oTools);
                string formname = string.Empty;
                // Fetches the custom property values without opening the custom property dialog.
                oCustom.OpenShowDialogue = false;
                // iRev comes from the first query, so the values belong to the document's current
                // internal revision.
                iRetVal = oCustom.ShowCustomCharValues(iGenoKey, viDocID, 0, iRev, ref oDs1, 0, 0, false, ref formname, false, false);
                // Only -1 is treated as failure here. Any result other than -1 or 1 continues
                // without adding the STATUS and ERROR columns to oDs1.
                if (iRetVal == -1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5973"), 2020167, true);
                    return iReturn;
                }
                else if (iRetVal == 1)
                {
                    // STATUS and ERROR receive the per-row result of SaveCustomChar. The STATUS
                    // check of -1 after saving depends on these columns existing.
                    oColumn = new DataColumn();
                    oColumn.ColumnName = "STATUS";
                    oColumn.DataType = System.Type.GetType("System.Int32");
                    // STATUS starts at 0 for every row. Only a value of -1 counts as failure in
                    // the check after the save.
                    oColumn.DefaultValue = 0;
                    oDs1.Tables[0].Columns.Add(oColumn);
                    oColumn = new DataColumn();
                    oColumn.ColumnName = "ERROR";
                    oColumn.DataType = System.Type.GetType("System.String");
                    oDs1.Tables[0].Columns.Add(oColumn);
                    oDs1.AcceptChanges();
                }

                // Works on copies so the added VALUE, EXCEPTION, TARGET_EXISTS and LOGIN_NAME
                // columns do not change oDsCustom. These are the tables shown in the dialog and
                // passed to the writers.
                oDsMapInfo.Tables.Add(oDsCustom.Tables[0].Copy());
                oColumn = new DataColumn();
                oColumn.ColumnName = "VALUE";
                oDsMapInfo.Tables[0].Columns.Add(oColumn);
                oColumn = new DataColumn();
                oColumn.ColumnName = "EXCEPTION";
                oDsMapInfo.Tables[0].Columns.Add(oColumn);
                oColumn = new DataColumn();
                oColumn.ColumnName = "TARGET_EXISTS";
                oDsMapInfo.Tables[0].Columns.Add(oColumn);
                oColumn = new DataColumn();
                oColumn.ColumnName = "LOGIN_NAME";
                oDsMapInfo.Tables[0].Columns.Add(oColumn);
                // The added columns start as DBNull, which ToString turns into an empty string.
                // Fields of a source that is never queried, or that returned no rows, therefore
                // reach the dialog and the writers with an empty VALUE.
                oDsMapInfo.AcceptChanges();

                oDsMapInfoCustom.Tables.Add(oDsCustom.Tables[1].Copy());
                oColumn = new DataColumn();
                oColumn.ColumnName = "VALUE";
                oDsMapInfoCustom.Tables[0].Columns.Add(oColumn);
                oColumn = new DataColumn();
                oColumn.ColumnName = "EXCEPTION";
                oDsMapInfoCustom.Tables[0].Columns.Add(oColumn);
                oColumn = new DataColumn();
                oColumn.ColumnName = "TARGET_EXISTS";
                oDsMapInfoCustom.Tables[0].Columns.Add(oColumn);
                oColumn = new DataColumn();
                // DATA_TYPE exists only on the custom copy. It is filled from the document's
                // custom values and decides the date formatting further down.
                oColumn.ColumnName = "DATA_TYPE";
                oDsMapInfoCustom.Tables[0].Columns.Add(oColumn);
                oDsMapInfoCustom.AcceptChanges();

                // dt receives the rows of oDsCurrentData that match the current field, rebuilt for
                // each field.
                dt = new System.Data.DataTable();
                // Receives the parse results of DateTime.TryParse. Only the boolean result is
                // used.
                DateTime dt201902 = default(DateTime);
                string SPLValue = String.Empty;

                if (sqlDoc.Length > 0)
                {
                    // sFilter selects the field rows of one source by OBJECT_TYPE, and each later
                    // source rebuilds it the same way with its own number. Example: with
                    // IntegratePart 1 and IntegrateBOM 0 the filter is "OBJECT_TYPE=0 and
                    // INTEGRATED_OBJECT<>2".
                    sFilter = "OBJECT_TYPE=0";
                    // With part or parts-list integration off, fields flagged as integrated part
                    // (1) or parts list (2) are left without values.
                    if (oTools.IntegratePart != 1)
                    {
                        sFilter += " and INTEGRATED_OBJECT<>1";
                    }
                    if (oTools.IntegrateBOM != 1)
                    {
                        sFilter += " and INTEGRATED_OBJECT<>2";
                    }
                    foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                    {
                        // QUERY_FIELD names the result column to read, and it is trimmed for every
                        // column lookup. A trimmed name that is not a column of oDsMapDoc makes
                        // the row index throw, which ends in the outer catch with -1.
                        sQuery = row["QUERY_FIELD"].ToString();

                        SPLValue = string.Empty;
                        // Database datetime columns are written in the local format with en-US
                        // culture, so the text does not depend on the machine's culture.
                        if (row["D_DATA_TYPE"].ToString().Trim().ToUpper() == "DATETIME")
                        {
                            // A blank stored date leaves SPLValue empty. A non-blank one is parsed
                            // by Convert.ToDateTime with the machine's culture before it is
                            // rewritten in sLocalDateTimeFormat.
                            if (oDsMapDoc.Tables[0].Rows[0][sQuery.Trim()].ToString().Trim().Length > 0)
                            {
                                SPLValue = oDsMapDoc.Tables[0].Rows[0][sQuery.Trim()].ToString();
                                SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            }
                        }
                        else
                        {
                            SPLValue = oDsMapDoc.Tables[0].Rows[0][sQuery.Trim()].ToString();
                        }

                        // Values supplied by the caller in oDsCurrentData win over the database
                        // value for the same FIELD. Filter errors are swallowed and leave the
                        // database value in place.
                        if (oDsCurrentData != null)
                        {
                            if (oDsCurrentData.Tables.Count > 0)
                            {
                                if (oDsCurrentData.Tables[0].Rows.Count > 0)
                                {
                                    try
                                    {
                                        // The filter also includes sFilter, so the caller's table
                                        // must carry OBJECT_TYPE and, when integration is off,
                                        // INTEGRATED_OBJECT. If it does not, the filter throws and
                                        // the database value stays. The filter remains set on that
                                        // table's DefaultView after this method returns.
                                        oDsCurrentData.Tables[0].DefaultView.RowFilter = "FIELD ='" + sQuery + "' and " + sFilter;
                                        dt = oDsCurrentData.Tables[0].DefaultView.ToTable();

                                        if (dt.Rows.Count > 0)
                                        {
                                            // When several rows of oDsCurrentData share the FIELD
                                            // name, only the first one is used.
                                            SPLValue = dt.Rows[0]["VALUE"].ToString();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }

                        // Repeats the date formatting using the result column's own type. This
                        // also covers values from oDsCurrentData that are dates in text form.
                        if (SPLValue.Length > 0)
                        {
                            try
                            {
                                if (oDsMapDoc.Tables[0].Columns[sQuery.Trim()].DataType.ToString() == "System.DateTime")
                                {
                                    if (DateTime.TryParse(SPLValue, out dt201902))
                                    {
                                        SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }
                            catch
                            {
                                if (DateTime.TryParse(SPLValue, out dt201902))
                                {
                                    SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                        }

                        row["VALUE"] = SPLValue;
                        // A "<field>_LOGIN_NAME" column, when selected, gives the login behind a
                        // user-name field. The writers receive it in LOGIN_NAME.
                        if (oDsMapDoc.Tables[0].Columns.Contains(sQuery.Trim() + "_LOGIN_NAME"))
                            row["LOGIN_NAME"] = oDsMapDoc.Tables[0].Rows[0][sQuery.Trim() + "_LOGIN_NAME"].ToString();
                        // When called while adding a document, the check-out fields show the
                        // current user, machine and time instead of stored values.
                        if (bFromAddDoc)
                        {
                            // The names are compared exactly, without trimming. COUT_ON takes
                            // DateTime.Now formatted with the current culture, not the en-US
                            // culture used for stored dates.
                            if (sQuery == "COUT_BY")
                            {
                                row["VALUE"] = oTools.UserName;
                                row["LOGIN_NAME"] = oTools.LoginName;
                            }
                            else if (sQuery == "COUT_MCID")
                                row["VALUE"] = SystemInformation.ComputerName;
                            else if (sQuery == "COUT_ON")
                                row["VALUE"] = DateTime.Now.ToString(oTools.sLocalDateTimeFormat);
                        }
                    }

                    oDsMapInfo.Tables[0].AcceptChanges();
                }

                if (sqlMst.Length > 0)
                {
                    SPLValue = string.Empty;
                    sFilter = "OBJECT_TYPE=1";
                    if (oTools.IntegratePart != 1)
                    {
                        sFilter += " and INTEGRATED_OBJECT<>1";
                    }
                    if (oTools.IntegrateBOM != 1)
                    {
                        sFilter += " and INTEGRATED_OBJECT<>2";
                    }

                    // System configuration fields have no D_DATA_TYPE check and no oDsCurrentData
                    // override. Dates are only formatted by the result column's type below.
                    foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                    {
                        sQuery = row["QUERY_FIELD"].ToString();
                        // Only the first SYS_CONFIG row is read.
                        SPLValue = oDsMapMst.Tables[0].Rows[0][sQuery.Trim()].ToString();
                        if (SPLValue.Length > 0)
                        {
                            try
                            {
                                if (oDsMapMst.Tables[0].Columns[sQuery.Trim()].DataType.ToString() == "System.DateTime")
                                {
                                    if (DateTime.TryParse(SPLValue, out dt201902))
                                    {
                                        SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }
                            catch
                            {
                                if (DateTime.TryParse(SPLValue, out dt201902))
                                {
                                    SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                        }

                        row["VALUE"] = SPLValue;
                        if (oDsMapMst.Tables[0].Columns.Contains(sQuery.Trim() + "_LOGIN_NAME"))
                            row["LOGIN_NAME"] = oDsMapMst.Tables[0].Rows[0][sQuery.Trim() + "_LOGIN_NAME"].ToString();
                    }
                }

                // sbCorrOtr starts as null and is passed by ref to GetValue. The multi-row
                // branches read its Length right after each call. The same builder is reused by
                // the part and parts-list loops.
                StringBuilder sbCorrOtr = null;
                if (sqlCorr.Length > 0)
                {
                    // A correspondence query without rows leaves every correspondence field with
                    // an empty VALUE. Fields are only filled from a source that returned at least
                    // one row.
                    if (oDsMapCorr != null && oDsMapCorr.Tables.Count > 0 && oDsMapCorr.Tables[0].Rows.Count > 0)
                    {
                        SPLValue = string.Empty;
                        sFilter = "OBJECT_TYPE=2";
                        if (oTools.IntegratePart != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>1";
                        }
                        if (oTools.IntegrateBOM != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>2";
                        }

                        foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                        {
                            sQuery = row["QUERY_FIELD"].ToString();
                            SPLValue = string.Empty;

                            // With several linked rows, GetValue combines the column into
                            // sbCorrOtr. With a single row, the value is read directly.
                            if (oDsMapCorr.Tables[0].Rows.Count > 1)
                            {
                                GetValue(oDsMapCorr, sQuery, ref sbCorrOtr);

                                if (sbCorrOtr.Length > 0)
                                    SPLValue = sbCorrOtr.ToString();
                            }
                            else
                            {
                                SPLValue = oDsMapCorr.Tables[0].Rows[0][sQuery.Trim()].ToString();
                            }

                            if (SPLValue.Length > 0)
                            {
                                try
                                {
                                    if (oDsMapCorr.Tables[0].Columns[sQuery.Trim()].DataType.ToString() == "System.DateTime")
                                    {
                                        if (DateTime.TryParse(SPLValue, out dt201902))
                                        {
                                            SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                catch
                                {
                                    if (DateTime.TryParse(SPLValue, out dt201902))
                                    {
                                        SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }

                            row["VALUE"] = SPLValue;

                            // LOGIN_NAME is always taken from the first row, even when several
                            // rows were combined into VALUE. The part and parts-list loops below
                            // do the same.
                            if (oDsMapCorr.Tables[0].Columns.Contains(sQuery.Trim() + "_LOGIN_NAME"))
                                row["LOGIN_NAME"] = oDsMapCorr.Tables[0].Rows[0][sQuery.Trim() + "_LOGIN_NAME"].ToString();
                        }
                    }
                }

                if (sqlPrt.Length > 0)
                {
                    // Part fields follow the correspondence pattern: values are combined through
                    // GetValue when the document links several parts, and read directly when it
                    // links one.
                    if (oDsMapPart != null && oDsMapPart.Tables.Count > 0 && oDsMapPart.Tables[0].Rows.Count > 0)
                    {
                        sFilter = "OBJECT_TYPE=3";
                        if (oTools.IntegratePart != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>1";
                        }
                        if (oTools.IntegrateBOM != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>2";
                        }

                        foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                        {
                            SPLValue = string.Empty;
                            sQuery = row["QUERY_FIELD"].ToString();

                            if (oDsMapPart.Tables[0].Rows.Count > 1)
                            {
                                GetValue(oDsMapPart, sQuery, ref sbCorrOtr);

                                if (sbCorrOtr.Length > 0)
                                    SPLValue = sbCorrOtr.ToString();
                            }
                            else
                            {
                                SPLValue = oDsMapPart.Tables[0].Rows[0][sQuery.Trim()].ToString();
                            }

                            if (SPLValue.Length > 0)
                            {
                                try
                                {
                                    if (oDsMapPart.Tables[0].Columns[sQuery.Trim()].DataType.ToString() == "System.DateTime")
                                    {
                                        if (DateTime.TryParse(SPLValue, out dt201902))
                                        {
                                            SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                catch
                                {
                                    if (DateTime.TryParse(SPLValue, out dt201902))
                                    {
                                        SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }

                            row["VALUE"] = SPLValue;

                            if (oDsMapPart.Tables[0].Columns.Contains(sQuery.Trim() + "_LOGIN_NAME"))
                                row["LOGIN_NAME"] = oDsMapPart.Tables[0].Rows[0][sQuery.Trim() + "_LOGIN_NAME"].ToString();
                        }
                    }
                }

                if (sqlBOM.Length > 0)
                {
                    // Parts-list fields follow the same pattern, with one row per parts list whose
                    // parent part is linked to the document.
                    if (oDsMapBOM != null && oDsMapBOM.Tables.Count > 0 && oDsMapBOM.Tables[0].Rows.Count > 0)
                    {
                        sFilter = "OBJECT_TYPE=4";
                        if (oTools.IntegratePart != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>1";
                        }
                        if (oTools.IntegrateBOM != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>2";
                        }

                        foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                        {
                            SPLValue = string.Empty;
                            sQuery = row["QUERY_FIELD"].ToString();

                            if (oDsMapBOM.Tables[0].Rows.Count > 1)
                            {
                                GetValue(oDsMapBOM, sQuery, ref sbCorrOtr);

                                if (sbCorrOtr.Length > 0)
                                    SPLValue = sbCorrOtr.ToString();
                            }
                            else
                            {
                                SPLValue = oDsMapBOM.Tables[0].Rows[0][sQuery.Trim()].ToString();
                            }

                            if (SPLValue.Length > 0)
                            {
                                try
                                {
                                    if (oDsMapBOM.Tables[0].Columns[sQuery.Trim()].DataType.ToString() == "System.DateTime")
                                    {
                                        if (DateTime.TryParse(SPLValue, out dt201902))
                                        {
                                            SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                catch
                                {
                                    if (DateTime.TryParse(SPLValue, out dt201902))
                                    {
                                        SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }

                            row["VALUE"] = SPLValue;

                            if (oDsMapBOM.Tables[0].Columns.Contains(sQuery.Trim() + "_LOGIN_NAME"))
                                row["LOGIN_NAME"] = oDsMapBOM.Tables[0].Rows[0][sQuery.Trim() + "_LOGIN_NAME"].ToString();
                        }
                    }
                }

                // Fills the fields of the stage currently waiting for approval (STATUS 0 on an
                // approval stage) from the approvers who already approved the same routing.
                if (sqlRouted.Length > 0 && iWFID > 0)
                {
                    try
                    {
                        // iApprovalWFID comes from the pending row and may differ from iWFID,
                        // which came from the first workflow query. The pending-stage fields are
                        // matched against this value.
                        int iApprovalWFID = 0;
                        string sApprovers = string.Empty;
                        sLoginValue = string.Empty;
                        // Only APPROVAL_OF_STAGE 1 is considered here, while the RH_FROM part of
                        // the routing query accepts 1 or 2.
                        DataRow[] oPendingRows = oDsMapRoutedBy.Tables[0].Select(" STATUS = 0 AND APPROVAL_OF_STAGE=1");
                        if (oPendingRows != null && oPendingRows.Length != 0)
                        {
                            // Only the first pending row is used. Its SENT_TO_STAGE_ID and WF_ID
                            // select the template fields filled here.
                            DataRow[] oApprovedRows = oDsMapRoutedBy.Tables[0].Select(" STATUS = 1 AND APPROVAL_OF_STAGE=1 AND ROUTING_ID =" + oPendingRows[0]["ROUTING_ID"].ToString());
                            // iStageID is set even when no approved rows exist. The history loop
                            // below therefore still skips the pending stage in that case.
                            int.TryParse(oPendingRows[0]["SENT_TO_STAGE_ID"].ToString(), out iStageID);
                            int.TryParse(oPendingRows[0]["WF_ID"].ToString(), out iApprovalWFID);
                            if (oApprovedRows != null && oApprovedRows.Length != 0)
                            {
                                // Names and logins are appended in the same row order, so the n-th
                                // name matches the n-th login. Example: approved rows for Ann
                                // (ann1) and Bob (bob2) give "Ann,Bob" and "ann1,bob2".
                                foreach (DataRow oApproved in oApprovedRows)
                                {
                                    if (sApprovers.Length > 0)
                                    {
                                        sApprovers += ",";
                                    }
                                    sApprovers += oApproved["ROUTED_TO"].ToString();

                                    if (sLoginValue.Length > 0)
                                    {
                                        sLoginValue += ",";
                                    }
                                    sLoginValue += oApproved["ROUTED_TO_LOGIN_NAME"].ToString();
                                }

                                try
                                {
                                    // Turns "Ann,Bob" into "Ann',N'Bob", which gives IN
                                    // (N'Ann',N'Bob') once wrapped below. Quotes are doubled first
                                    // so names stay inside the literals.
                                    string sApproverNames = sLoginValue.Replace("'", "''").Replace(",", "',N'");
                                    DataSet oDsUsers = null;
                                    DataRow[] oRows = null;
                                    string[] sMsgUsers = new string[1];
                                    int iRet = -1;
                                    string sError = string.Empty;
                                    string sUserName = string.Empty;
                                    string sUserLogin = string.Empty;

                                    if (sApproverNames != string.Empty)
                                    {
                                        sMsgUsers[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME  WHERE UIG.LOGIN_NAME IN (N'" + sApproverNames + "')";
                                    }

                                    // The lookup's result and error go to iRet and sError, not
                                    // rsErr. A failed lookup only leaves the grouped fields
                                    // unfilled and does not fail the synchronization.
                                    iRet = oTools.GetData(oTools.Native, sMsgUsers, ref oDsUsers, ref sError);
                                    sFilter = "OBJECT_TYPE=5 and WF_ID=" + iApprovalWFID.ToString() + " and STAGE_ID=" + iStageID.ToString();

                                    foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                                    {
                                        sQuery = row["QUERY_FIELD"].ToString();
                                        if (sQuery == "ROUTED_BY")
                                        {
                                            // A field with GROUP_CODE > 0 shows only the approvers
                                            // who belong to that group. Without a group, it shows
                                            // all approvers.
                                            if (row["GROUP_CODE"] != null && row["GROUP_CODE"].ToString() != string.Empty && Convert.ToInt32(row["GROUP_CODE"].ToString()) > 0)
                                            {
                                                if (iRet == 1)
                                                {
                                                    if (oDsUsers != null && oDsUsers.Tables.Count > 0 && oDsUsers.Tables[0].Rows.Count > 0)
                                                    {
                                                        // GROUP_CODE goes into the Select filter without
                                                        // quotes. The Convert.ToInt32 check just before has
                                                        // already shown that it is numeric.
                                                        oRows = oDsUsers.Tables[0].Select("GROUP_CODE =" + row["GROUP_CODE"].ToString());
                                                        foreach (DataRow oDR1 in oRows)
                                                        {
                                                            if (sUserName.Length > 0)
                                                            {
                                                                sUserName += ",";
                                                            }
                                                            sUserName += oDR1["USER_NAME"].ToString();

                                                            if (sUserLogin.Length > 0)
                                                            {
                                                                sUserLogin += ",";
                                                            }
                                                            sUserLogin += oDR1["LOGIN_NAME"].ToString();
                                                        }
                                                        row["VALUE"] = sUserName;
                                                        row["LOGIN_NAME"] = sUserLogin;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                row["VALUE"] = sApprovers;
                                                row["LOGIN_NAME"] = sLoginValue;
                                            }
                                        }
                                    }
                                    oDsMapInfo.Tables[0].AcceptChanges();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (sqlRouted.Length > 0)
                {
                    // History fields are filled only when the routing query returned rows. The
                    // filter below uses iWFID from the first query, not the pending row's
                    // workflow.
                    if (oDsMapRoutedBy != null && oDsMapRoutedBy.Tables.Count > 0 && oDsMapRoutedBy.Tables[0].Rows.Count > 0)
                    {
                        // The pending stage was filled above, so it is excluded here. That keeps
                        // this loop from overwriting it with routing history.
                        if (iStageID != 0)
                        {
                            // Example: with pending stage 7 and workflow 3, the filter becomes
                            // "OBJECT_TYPE=5 AND stage_id<>7 and WF_ID=3".
                            sFilter = "OBJECT_TYPE=5 AND stage_id<>" + iStageID.ToString();
                        }
                        else
                        {
                            sFilter = "OBJECT_TYPE=5 ";
                        }
                        sFilter = sFilter + " and WF_ID=" + iWFID.ToString();

                        foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                        {
                            sQuery = row["QUERY_FIELD"].ToString();
                            // Rows without both a WF_ID and a STAGE_ID greater than zero are
                            // skipped.
                            int.TryParse(row["WF_ID"].ToString(), out iWID);
                            int.TryParse(row["STAGE_ID"].ToString(), out iSID);

                            if (iWID > 0 && iSID > 0)
                            {
                                sValue = string.Empty;
                                sLoginValue = string.Empty;

                                // When no routing row matches, Compute returns DBNull, which turns
                                // into an empty string and leaves the field blank.
                                if (sQuery == "ROUTED_ON")
                                {
                                    // ROUTED_ON is the latest date for that workflow and stage.
                                    // Any other field uses the rows of the latest routing of the
                                    // stage.
                                    sValue = oDsMapRoutedBy.Tables[0].Compute("MAX(ROUTED_ON)", "WF_ID =" + iWID.ToString() + " AND STAGE_ID =" + iSID.ToString()).ToString();
                                }
                                else
                                {
                                    // Over no matching rows, MAX(ROUTING_ID) gives an empty
                                    // string. TryParse then sets iRID to 0, the Select below finds
                                    // nothing, and the field stays blank.
                                    int.TryParse(oDsMapRoutedBy.Tables[0].Compute("MAX(ROUTING_ID)", "WF_ID =" + iWID.ToString() + " AND STAGE_ID =" + iSID.ToString()).ToString(), out iRID);

                                    foreach (DataRow oDrow in oDsMapRoutedBy.Tables[0].Select("WF_ID =" + iWID.ToString()
                                        + " AND STAGE_ID =" + iSID.ToString() + " AND ROUTING_ID =" + iRID.ToString()))
                                    {
                                        if (sQuery == "ROUTED_BY")
                                        {
                                            // Names are collected as "<name>," to skip duplicates,
                                            // because a plain Contains would also match part of a
                                            // longer name. Example: "<Ann>,<Bob>," becomes
                                            // "Ann,Bob" after the brackets and the last comma are
                                            // removed.
                                            if (!sValue.Contains("<" + oDrow[sQuery].ToString() + ">"))
                                            {
                                                sValue = sValue + "<" + oDrow[sQuery].ToString() + ">,";
                                            }

                                            if (!sLoginValue.Contains("<" + oDrow["ROUTED_BY_LOGIN_NAME"].ToString() + ">"))
                                            {
                                                sLoginValue = sLoginValue + "<" + oDrow["ROUTED_BY_LOGIN_NAME"].ToString() + ">,";
                                            }
                                        }
                                        else if (sQuery == "ROUTED_TO")
                                        {
                                            if (!sValue.Contains("<" + oDrow[sQuery].ToString() + ">"))
                                            {
                                                sValue = sValue + "<" + oDrow[sQuery].ToString() + ">,";
                                            }

                                            if (!sLoginValue.Contains("<" + oDrow["ROUTED_TO_LOGIN_NAME"].ToString() + ">"))
                                            {
                                                sLoginValue = sLoginValue + "<" + oDrow["ROUTED_TO_LOGIN_NAME"].ToString() + ">,";
                                            }
                                        }
                                        else
                                        {
                                            // Any other routing field, such as ACTIVATED_ON, is
                                            // read by its own QUERY_FIELD name. That name must be
                                            // a column of the routing result. This block has no
                                            // local catch, so a missing column ends in the outer
                                            // catch with -1.
                                            if (!sValue.Contains("<" + oDrow[sQuery].ToString() + ">"))
                                            {
                                                sValue = sValue + "<" + oDrow[sQuery].ToString() + ">,";
                                            }
                                        }
                                    }

                                    if (sValue.Length > 0)
                                    {
                                        sValue = sValue.Replace("<", "").Replace(">", "");
                                        sValue = sValue.Substring(0, sValue.Length - 1);
                                    }

                                    if (sLoginValue.Length > 0)
                                    {
                                        sLoginValue = sLoginValue.Replace("<", "").Replace(">", "");
                                        sLoginValue = sLoginValue.Substring(0, sLoginValue.Length - 1);
                                    }
                                }

                                if (sValue.Length > 0)
                                {
                                    try
                                    {
                                        // DataColumnCollection returns null for an unknown name,
                                        // so reading DataType then throws. The catch formats the
                                        // text whenever it parses as a date, whatever the column
                                        // type is.
                                        if (oDsMapRoutedBy.Tables[0].Columns[sQuery.Trim()].DataType.ToString() == "System.DateTime")
                                        {
                                            if (DateTime.TryParse(sValue, out dt201902))
                                            {
                                                sValue = Convert.ToDateTime(sValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        if (DateTime.TryParse(sValue, out dt201902))
                                        {
                                            sValue = Convert.ToDateTime(sValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }

                                // ROUTED_ON sets only VALUE. Its LOGIN_NAME is left as it was.
                                if (sQuery == "ROUTED_ON")
                                {
                                    if (sValue.Length > 0)
                                    {
                                        if (DateTime.TryParse(sValue, out dt201902))
                                        {
                                            sValue = Convert.ToDateTime(sValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                    row["VALUE"] = sValue;
                                }
                                else if (sQuery == "ROUTED_BY")
                                {
                                    // Same group filter as for the pending stage: with GROUP_CODE
                                    // > 0, only routed users in that group are shown.
                                    if (row["GROUP_CODE"] != null && row["GROUP_CODE"].ToString() != string.Empty && Convert.ToInt32(row["GROUP_CODE"].ToString()) > 0 && sValue.Length > 0)
                                    {
                                        string sLoginName = sLoginValue;

                                        string sUserName = string.Empty;
                                        string sUserLogin = string.Empty;

                                        // Builds the IN list from the collected logins, in the
                                        // same way as for the pending stage.
                                        sLoginName = sLoginName.Replace("'", "''").Replace(",", "',N'");
                                        DataSet oDsUsers = null;
                                        DataRow[] oRows = null;
                                        string[] sMsgUsers = new string[1];
                                        int iRet = -1;
                                        string sError = string.Empty;

                                        if (sLoginName != string.Empty)
                                        {
                                            sMsgUsers[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME   WHERE UIG.LOGIN_NAME IN (N'" + sLoginName + "')";
                                        }

                                        iRet = oTools.GetData(oTools.Native, sMsgUsers, ref oDsUsers, ref sError);
                                        // If the user lookup fails or returns no rows, nothing is
                                        // written and the field keeps its previous VALUE and
                                        // LOGIN_NAME.
                                        if (iRet == 1)
                                        {
                                            if (oDsUsers != null && oDsUsers.Tables.Count > 0 && oDsUsers.Tables[0].Rows.Count > 0)
                                            {
                                                oRows = oDsUsers.Tables[0].Select("GROUP_CODE =" + row["GROUP_CODE"].ToString());
                                                sUserName = string.Empty;
                                                sUserLogin = string.Empty;

                                                foreach (DataRow oDR1 in oRows)
                                                {
                                                    if (sUserName.Length > 0)
                                                    {
                                                        sUserName += ",";
                                                    }
                                                    sUserName += oDR1["USER_NAME"].ToString();

                                                    if (sUserLogin.Length > 0)
                                                    {
                                                        sUserLogin += ",";
                                                    }
                                                    sUserLogin += oDR1["LOGIN_NAME"].ToString();
                                                }

                                                row["VALUE"] = sUserName;
                                                row["LOGIN_NAME"] = sUserLogin;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        row["VALUE"] = sValue;
                                        row["LOGIN_NAME"] = sLoginValue;
                                    }
                                }
                                else if (sQuery == "ROUTED_TO")
                                {
                                    // ROUTED_TO uses the same group filter, starting from the
                                    // recipients' logins instead of the senders'.
                                    if (row["GROUP_CODE"] != null && row["GROUP_CODE"].ToString() != string.Empty && Convert.ToInt32(row["GROUP_CODE"].ToString()) > 0 && sValue.Length > 0)
                                    {
                                        string sLoginName = sLoginValue;

                                        string sUserName = string.Empty;
                                        string sUserLogin = string.Empty;

                                        sLoginName = sLoginName.Replace("'", "''").Replace(",", "',N'");
                                        DataSet oDsUsers = null;
                                        DataRow[] oRows = null;
                                        string[] sMsgUsers = new string[1];
                                        int iRet = -1;
                                        string sError = string.Empty;

                                        if (sLoginName != string.Empty)
                                        {
                                            sMsgUsers[0] = "*,SELECT UIG.*,UM.USER_NAME FROM  USERS_IN_GROUP UIG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UIG.LOGIN_NAME   WHERE UIG.LOGIN_NAME IN (N'" + sLoginName + "')";
                                        }

                                        iRet = oTools.GetData(oTools.Native, sMsgUsers, ref oDsUsers, ref sError);
                                        if (iRet == 1)
                                        {
                                            if (oDsUsers != null && oDsUsers.Tables.Count > 0 && oDsUsers.Tables[0].Rows.Count > 0)
                                            {
                                                oRows = oDsUsers.Tables[0].Select("GROUP_CODE =" + row["GROUP_CODE"].ToString());
                                                sUserName = string.Empty;
                                                sUserLogin = string.Empty;

                                                foreach (DataRow oDR1 in oRows)
                                                {
                                                    if (sUserName.Length > 0)
                                                    {
                                                        sUserName += ",";
                                                    }
                                                    sUserName += oDR1["USER_NAME"].ToString();

                                                    if (sUserLogin.Length > 0)
                                                    {
                                                        sUserLogin += ",";
                                                    }
                                                    sUserLogin += oDR1["LOGIN_NAME"].ToString();
                                                }
                                                row["VALUE"] = sUserName;
                                                row["LOGIN_NAME"] = sUserLogin;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        row["VALUE"] = sValue;
                                        row["LOGIN_NAME"] = sLoginValue;
                                    }
                                }
                                else
                                {
                                    // Other routing fields set only VALUE. Their LOGIN_NAME is not
                                    // touched.
                                    row["VALUE"] = sValue;
                                }
                            }
                        }
                    }
                }

                if (sqlOrder.Length > 0)
                {
                    if (oDsMapOrder != null && oDsMapOrder.Tables.Count > 0 && oDsMapOrder.Tables[0].Rows.Count > 0)
                    {
                        sFilter = "OBJECT_TYPE=6";
                        if (oTools.IntegratePart != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>1";
                        }
                        if (oTools.IntegrateBOM != 1)
                        {
                            sFilter += " and INTEGRATED_OBJECT<>2";
                        }

                        foreach (DataRow row in oDsMapInfo.Tables[0].Select(sFilter))
                        {
                            sQuery = row["QUERY_FIELD"].ToString();
                            SPLValue = string.Empty;

                            if (row["D_DATA_TYPE"].ToString().Trim().ToUpper() == "DATETIME")
                            {
                                // QUERY_FIELD must name one of the fixed order columns. Any other
                                // name throws at this lookup and the outer catch returns -1.
                                if (oDsMapOrder.Tables[0].Rows[0][sQuery.Trim()].ToString().Trim().Length > 0)
                                {
                                    SPLValue = oDsMapOrder.Tables[0].Rows[0][sQuery.Trim()].ToString();
                                    SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                            else
                            {
                                SPLValue = oDsMapOrder.Tables[0].Rows[0][sQuery.Trim()].ToString();
                            }

                            if (SPLValue.Length > 0)
                            {
                                try
                                {
                                    if (oDsMapOrder.Tables[0].Columns[sQuery.Trim()].DataType.ToString() == "System.DateTime")
                                    {
                                        if (DateTime.TryParse(SPLValue, out dt201902))
                                        {
                                            SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                catch
                                {
                                    if (DateTime.TryParse(SPLValue, out dt201902))
                                    {
                                        SPLValue = Convert.ToDateTime(SPLValue).ToString(oTools.sLocalDateTimeFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                            }

                            // Order fields set no LOGIN_NAME, because the order query selects no
                            // "_LOGIN_NAME" columns.
                            row["VALUE"] = SPLValue;
                        }
                        oDsMapInfo.Tables[0].AcceptChanges();
                    }
                }

                // Commits all field values before the custom properties are merged and the dialog
                // or writers read them.
                oDsMapInfo.Tables[0].AcceptChanges();

                if (oDs1 != null)
                {
                    if (oDs1.Tables.Count > 0)
                    {
                        if (oDs1.Tables[0].Rows.Count > 0)
                        {
                            // Each template custom field takes the document's value for the same
                            // CLASS_ID and CHAR_ID. Empty document values leave the field
                            // untouched.
                            foreach (DataRow oDR1 in oDsMapInfoCustom.Tables[0].Rows)
                            {
                                // All document rows are scanned without stopping. When two rows
                                // share CLASS_ID and CHAR_ID with non-empty values, the later one
                                // wins.
                                foreach (DataRow oDR in oDs1.Tables[0].Rows)
                                {
                                    if (oDR1["CLASS_ID"].ToString().Equals(oDR["CLASS_ID"].ToString()) &&
                                        oDR1["CHAR_ID"].ToString().Equals(oDR["CHAR_ID"].ToString()) &&
                                        !oDR["CHAR_VALUE"].ToString().Trim().Equals(""))
                                    {
                                        oDR1["VALUE"] = oDR["CHAR_VALUE"].ToString().Trim();
                                        oDR1["DATA_TYPE"] = oDR["DATA_TYPE"].ToString().Trim();
                                    }
                                }
                            }
                            oDsMapInfoCustom.AcceptChanges();
                        }
                    }
                }

                string[] sSqlsCustom = new string[1];
                string sMsgCustom = string.Empty;
                string values = string.Empty;
                int iCCharID = -1;
                int iCCharIDChild = -1;
                DataSet oDsValue2 = new DataSet();
                string sConvQry = string.Empty;
                // The list-of-values display style is loaded only once. A value below zero means
                // it is not yet known.
                if (oTools.iCustomLOVDisplayStyle < 0)
                    oTools.GetCustomLovDisplayStyle(ref formname);

                // Example: a list entry with value "R" and description "Red" shows as "R" for
                // style 0, "Red" for 1, "R(Red)" for 2 and "Red(R)" for 3. Any other style falls
                // back to the value.
                if (oTools.iCustomLOVDisplayStyle == 0)
                {
                    // show value
                    sConvQry = "CLM.LOV_VALUE AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 1)
                {
                    // show description
                    sConvQry = "CLM.LOV_DESCRIPTION  AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 2)
                {
                    // value then description
                    sConvQry = "CLM.LOV_VALUE +'(' +CLM.LOV_DESCRIPTION+')' AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 3)
                {
                    // description then value
                    sConvQry = " CLM.LOV_DESCRIPTION +'('+ CLM.LOV_VALUE+')'  AS DISPLAY_VALUE";
                }
                else
                {
                    // default show value
                    sConvQry = "CLM.LOV_VALUE AS DISPLAY_VALUE";
                }

                // Selected list values of the document's custom properties at its current
                // revision. A property may have several.
                sSqlsCustom[0] = "*, SELECT CCCLV.OBJECT_ID, CCCLV.CHAR_ID,CCCLV.LOV_ID,CLM.LOV_DESCRIPTION,CLM.LOV_VALUE," + sConvQry
                    + " FROM CUSTOM_OBJECT_CHAR_LOV_VALUES CCCLV "
                    + " INNER JOIN DOC_INFO DI ON DI.IDOC_ID= CCCLV.OBJECT_ID AND DI.INT_REV_NO= CCCLV.OBJECT_REV_NO AND CCCLV.OBJECT_TYPE=0 "
                    + " INNER JOIN CUSTOM_LOV_MSTR CLM ON CCCLV.CHAR_ID= CLM.CHAR_ID AND CCCLV.LOV_ID= CLM.LOV_ID "
                    + " WHERE DI.IDOC_ID = " + viDocID.ToString();

                // Any result of 0 or more is accepted here, unlike the other GetData checks. A
                // failing query only skips the list values and keeps its message in sMsgCustom,
                // away from rsErr.
                if (oTools.GetData(oTools.Native, sSqlsCustom, ref oDsValue2, ref sMsgCustom) >= 0)
                {
                    if (oDsMapInfoCustom != null)
                    {
                        if (oDsMapInfoCustom.Tables.Count > 0)
                        {
                            if (oDsMapInfoCustom.Tables[0].Rows.Count > 0)
                            {
                                if (oDsValue2 != null)
                                {
                                    if (oDsValue2.Tables.Count > 0)
                                    {
                                        if (oDsValue2.Tables[0].Rows.Count > 0)
                                        {
                                            for (int i = 0; i < oDsMapInfoCustom.Tables[0].Rows.Count; i++)
                                            {
                                                // List values are matched to template rows by
                                                // CHAR_ID alone, without CLASS_ID.
                                                int.TryParse(oDsMapInfoCustom.Tables[0].Rows[i]["CHAR_ID"].ToString(), out iCCharID);
                                                for (int j = 0; j < oDsValue2.Tables[0].Rows.Count; j++)
                                                {
                                                    int.TryParse(oDsValue2.Tables[0].Rows[j]["CHAR_ID"].ToString(), out iCCharIDChild);
                                                    if (iCCharID == iCCharIDChild)
                                                    {
                                                        // Several selected values for the same CHAR_ID are
                                                        // joined with commas and replace any value set
                                                        // above. Example: "Red" and "Blue" give "Red,Blue".
                                                        values = values + oDsValue2.Tables[0].Rows[j]["DISPLAY_VALUE"].ToString() + ",";
                                                    }
                                                }

                                                // The trailing comma is cut before the value is
                                                // stored. values is reset after it is used, so each
                                                // template row starts from an empty string.
                                                if (!values.Equals(string.Empty))
                                                {
                                                    values = values.Substring(0, values.Length - 1);
                                                    oDsMapInfoCustom.Tables[0].Rows[i]["VALUE"] = values.ToString();
                                                    oDsMapInfoCustom.AcceptChanges();
                                                    values = string.Empty;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (oDsMapInfoCustom != null)
                {
                    if (oDsMapInfoCustom.Tables.Count > 0)
                    {
                        if (oDsMapInfoCustom.Tables[0].Rows.Count > 0)
                        {
                            // Date properties (DATA_TYPE "3") get two passes. The first parses
                            // with the machine's culture and writes sLocalDateTimeFormat. The
                            // second parses strictly in sLocalDateTimeFormat and writes that
                            // format again. Rows filled only from list values have an empty
                            // DATA_TYPE and are skipped.
                            int cCounter = 0;
                            while (cCounter < oDsMapInfoCustom.Tables[0].Rows.Count)
                            {
                                try
                                {
                                    if (oDsMapInfoCustom.Tables[0].Columns.Contains("DATA_TYPE"))
                                    {
                                        // DATA_TYPE "3" marks a date property. Its value is
                                        // rewritten in the local date format.
                                        if (oDsMapInfoCustom.Tables[0].Rows[cCounter]["DATA_TYPE"].ToString() == "3")
                                        {
                                            DateTime dtValue;
                                            if (DateTime.TryParse(oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"].ToString(), out dtValue))
                                            {
                                                if (oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"] != null && oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"].ToString() != "")
                                                    oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"] = Convert.ToDateTime(oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"]).ToString(oTools.sLocalDateTimeFormat);
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                if (oDsMapInfoCustom.Tables[0].Columns.Contains("DATA_TYPE"))
                                {
                                    if (oDsMapInfoCustom.Tables[0].Rows[cCounter]["DATA_TYPE"].ToString() == "3")
                                    {
                                        DateTime dtLocalValue;
                                        if (oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"] != null && oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"].ToString() != "")
                                            if (DateTime.TryParseExact(oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"].ToString(), oTools.sLocalDateTimeFormat, null, System.Globalization.DateTimeStyles.None, out dtLocalValue))
                                                oDsMapInfoCustom.Tables[0].Rows[cCounter]["VALUE"] = dtLocalValue.ToString(oTools.sLocalDateTimeFormat);
                                    }
                                }
                                cCounter = cCounter + 1;
                            }
                        }
                    }
                }

                // Mode 1: values are written directly into the file. The user reviews them in a
                // dialog first, unless this is a bulk update.
                if (iTemplateCharModeFileGenerateType == iTargetDotnetCharModeFileGenerate)
                {
                    if (!(iFromBulkUpdate == 1))
                    {
                        // The dialog gets the same oDsMapInfo and oDsMapInfoCustom instances that
                        // Synchronize_WriteAll receives next.
                        frmTemplateAttributeValues oFrmTemplateAttributeValues = new frmTemplateAttributeValues(oDsMapInfo, oDsMapInfoCustom, ref oTools);
                        oFrmTemplateAttributeValues.ShowDialog();
                        // Closing the dialog without confirming (iContinue not 1) stops before
                        // anything is written.
                        if (oFrmTemplateAttributeValues.iContinue != 1)
                        {
                            return iReturn;
                        }
                    }

                    // Any result other than -1 or 0 counts as written and falls through to the
                    // success step.
                    iRetVal = Synchronize_WriteAll(viDocID, vsFilePathToSynchronize, ref oDsMapInfo, ref oDsMapInfoCustom, iTypeByExt, viDocID, ref rsErr);
                    if (iRetVal == -1)
                    {
                        return iReturn;
                    }

                    // A result of 0 means some fields could not be written. The user may then view
                    // the failures, and the call still returns -1.
                    if (iRetVal == 0)
                    {
                        if (bPromptOnError)
                        {
                            if (oTools.ShowProgressBar)
                                oTools.ShowProgressBar = false;
                            // The progress bar is hidden before this question. No is the default
                            // button, so pressing Enter skips TemplateFailureHelp, and the call
                            // returns -1 either way.
                            if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7832"), 2020171, true),
                                oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                TemplateFailureHelp(oDsMapInfo, oDsMapInfoCustom);
                            }
                        }
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7037"), 2020172, true);
                        return iReturn;
                    }
                }
                else if (iTemplateCharModeFileGenerateType == iXmlCharModeFileGenerate)
                {
                    // Mode 2 needs the document's custom property rows in oDs1. Without them it
                    // returns 1 and writes nothing to the file.
                    if (oDs1 == null || oDs1.Tables.Count == 0 || oDs1.Tables[0].Rows.Count == 0)
                    {
                        iReturn = 1;
                        return iReturn;
                    }

                    // Synchronize_ReadWrite runs without a review dialog, whatever iFromBulkUpdate
                    // holds.
                    iRetVal = Synchronize_ReadWrite(vsFilePathToSynchronize, ref oDsMapInfo, ref oDsMapInfoCustom, iTypeByExt, ref rsErr);
                    if (iRetVal == -1)
                    {
                        return iReturn;
                    }

                    if (iRetVal == 0)
                    {
                        if (bPromptOnError)
                        {
                            if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7832"), 2020173, true),
                                oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                TemplateFailureHelp(oDsMapInfo, oDsMapInfoCustom);
                            }
                        }
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7037"), 2020174, true);
                        return iReturn;
                    }

                    // Saving only happens when ValidateCustomPropertiesUpdate returns 1. The
                    // revision comes from the document row so the save targets the same revision
                    // that was read.
                    if (ValidateCustomPropertiesUpdate(ref oDs1, oDsMapInfoCustom) == 1)
                    {
                        // INT_REV_NO is always selected by the document query, so this read does
                        // not depend on the mapped fields. A non-numeric value would throw and
                        // reach the outer catch.
                        int ii = Convert.ToInt32(oDsMapDoc.Tables[0].Rows[0]["INT_REV_NO"].ToString());

                        iRetVal = oCustom.SaveCustomChar(viDocID, 0, ii, ref oDs1, ref rsErr, false);
                        if (iRetVal != 1)
                        {
                            if (bPromptOnError)
                            {
                                MessageBox.Show(
                                    oTools.GetMessage(WMsg.MsgManager.GetMessage("M_658"), 2020175, true),
                                  oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5566"), 2020176, true);
                            return iReturn;
                        }
                        // The save may succeed overall while single properties fail. Any row with
                        // STATUS -1 makes the whole call return -1.
                        foreach (DataRow oDRCheck in oDs1.Tables[0].Rows)
                        {
                            // The first row with STATUS -1 ends the loop. When prompting is on,
                            // the user may open ShowCustomPropertyUpdationError for the
                            // per-property details.
                            if (oDRCheck["STATUS"].ToString().Trim().Equals("-1"))
                            {
                                if (bPromptOnError)
                                {
                                    if (oTools.ShowProgressBar)
                                        oTools.ShowProgressBar = false;
                                    if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_657"), 2020177, true),
                                          oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                    {
                                        ShowCustomPropertyUpdationError(oDsMapInfoCustom, oDs1);
                                    }
                                }
                                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5566"), 2020178, true);
                                return iReturn;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception not caught locally ends here: its message goes to rsErr, logging
                // errors are ignored, and -1 is returned.
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iReturn;
            }
            // Runs only after a successful synchronization. The return statements inside the try
            // skip it.
            iReturn = 1;
            // The early returns of 1 inside the try also skip this removal: no template, declined
            // mapping, no fields, a failing GetProperties, and mode 2 without custom rows.
            if (iReturn == 1)
            {
                // sSQL only receives GetData's error text. A failed lookup is ignored and the call
                // still returns 1.
                string sSQL = string.Empty;
                DataSet dsPrtDocs = new DataSet();
                string[] sSql = new string[1];
                // Looks for an automatically attached association of type 4 on the document's
                // current revision and version. Only the first one found is removed.
                sSql[0] = "*,SELECT DIA.ASSO_ID FROM DOC_INFO DI " +
                    "INNER JOIN DOC_INFO_ASSO DIA ON DI.IDOC_ID=DIA.LINK_OBJECT_ID " +
                    "WHERE DI.IDOC_ID=" + viDocID.ToString() + " AND DIA.LINK_OBJECT_INT_REV_NO =DI.INT_REV_NO " +
                  "AND DIA.ASSOCIATION_TYPE = 4 AND DI.VERSION_NO = DIA.LINK_OBJECT_VER_NO AND DIA.AUTO_ATTACH = 1";
                iRetVal = oTools.GetData(oTools.Native, sSql, ref dsPrtDocs, ref sSQL);
                if (iRetVal == 1 && dsPrtDocs != null)
                {
                    if (dsPrtDocs.Tables.Count > 0)
                    {
                        if (dsPrtDocs.Tables[0].Rows.Count > 0)
                        {
                            int iAssoID = -1;
                            // ASSO_ID is read from the first row only. Only a positive id leads to
                            // a removal.
                            iAssoID = Convert.ToInt32(dsPrtDocs.Tables[0].Rows[0]["ASSO_ID"]);
                            if (iAssoID > 0)
                            {
                                // A failed removal returns -1, with Remove_Associated's message in rsErr.
                                if (Remove_Associated(iAssoID, ref rsErr) != 1)
                                    return -1;
                            }
                        }
                    }
                }
            }

            // Returns 1 after a successful run, including when no association was found or the
            // lookup failed.
            return (iReturn);
        }
    }
}

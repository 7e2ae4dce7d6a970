/*
 * Attaches a file from a customer workspace as a client comment, either to one document or to each
 * document linked to a task, and keeps document-to-document references in DOC_REF_DOC.
 * AddCommentsfromCustomerWorkspce takes the association set returned by Get_Associated and adds
 * one association row for each target document. Each row carries routing data from the workspace,
 * the client reference and the file path, and the set is then passed to Add_Associated_Docs.
 * GetClientCommentGenealogy chooses the genealogy the comment is filed under, and in the document
 * path that genealogy also selects which custom characteristic defaults are sent with the
 * association. In the task path, each saved association is then handed to
 * UpdateClientCommentAsCorrespondence, which links the associated document's correspondence to the
 * task. Add_Referenced and Remove_Referenced each run a single SQL statement.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using System.Globalization;
using DevExpress.XtraEditors;

namespace Utilities
{
	public partial class DocumentTools
	{
        /// <summary>
        /// Used to attach a client workspace to a doc object or a task. 
        /// </summary>
        /// <param name="iObjectID">DocObject iDoc_ID or the Task Task_ID.</param>
        /// <param name="sObjectType">DOC or TASK</param>
        /// <param name="sFilePath">Single file path with file name.</param>
        public int AddCommentsfromCustomerWorkspce(int iObjectID,string sClientReferenceNumber, string sObjectType, string sFilePath,string sPurpose,DataSet oDsWorkspceDetails, ref string sErr)
        {
            // Returns 1 on success and -1 with sErr filled on failure. An sObjectType other than
            // "DOC" or "TASK" returns 1 with no work done. The int fields below start at 0 and the
            // two genealogy keys at -1, so when no workspace row or query row supplies a value,
            // these defaults are written into the association row.
            int iRetVal = -1;
            string strErr = string.Empty;
            string[] strRDocSql = new string[2];
            string sCurDate = string.Empty;
            DataSet repo_objects = new DataSet();
            DataSet repo_asso_objects = new DataSet();
            DataSet Associated_Doc_Data_table = new DataSet();
            DataSet oDsAssociateSchema = new DataSet();
            DataSet oDsAssociateDetails = new DataSet();

            int RUN_ID = 0;
            int int_rev_no = 0;
            int version_no = 0;
            int routing_sub_id = 0;
            int iDoc_ID = 0;
            int iRouting_id = 0;
            int iGeno_Key = -1;
            int iClientCommentGenoKey = -1;

            try
            {
                // The first table of this set receives the new association row and is later passed
                // to Add_Associated_Docs. Assigning a column it lacks, such as ASSOCIATION_TYPE or
                // RUN_ID, throws, and the outer catch turns that into -1.
                iRetVal = Get_Associated(ref repo_asso_objects, ref strErr);
                // The method stops only when both conditions hold, so a non-1 result with an empty
                // strErr lets it continue with whatever the set holds.
                if (iRetVal != 1 && strErr != string.Empty)
                {
                    sErr = strErr;
                    return -1;
                }

                if ((repo_asso_objects != null && repo_asso_objects.Tables.Count > 0))
                {
                    // CLIENT_REF and FILE_PATH are added only when they are absent, so the new row
                    // can carry the client reference number and the file path; an existing column
                    // of that name is reused as is.
                    if (!repo_asso_objects.Tables[0].Columns.Contains("CLIENT_REF"))
                        repo_asso_objects.Tables[0].Columns.Add("CLIENT_REF", typeof(string));

                    if (!repo_asso_objects.Tables[0].Columns.Contains("FILE_PATH"))
                        repo_asso_objects.Tables[0].Columns.Add("FILE_PATH", typeof(string));
                }

                // On failure this returns -1 with a message looked up by key, not with the text
                // GetDate left in strErr.
                iRetVal = oTools.GetDate(ref sCurDate, ref strErr);
                if (!(iRetVal == 1))
                {
                    sErr = WMsg.MsgManager.GetMessage("M_6009");
                    return -1;
                }

                // The date is reformatted for the description with the en-US culture, so the month
                // abbreviation and the AM/PM marker are English whatever the machine culture is. A
                // value that Convert.ToDateTime cannot parse throws into the outer catch.
                sCurDate = Convert.ToDateTime(sCurDate).ToString("dd-MMM-yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US"));

                if (sObjectType == "DOC")
                {
                    // The workspace row for this document is matched on IDOC_ID and only the first
                    // match is read. Each blank column leaves its variable at 0, or at -1 for
                    // GENO_KEY, and a non-numeric value in the Convert.ToInt32 columns throws.
                    if (oDsWorkspceDetails != null && oDsWorkspceDetails.Tables.Count > 0 && oDsWorkspceDetails.Tables[0].Rows.Count > 0)
                    {
                        DataRow[] drR = oDsWorkspceDetails.Tables[0].Select("IDOC_ID = " + iObjectID.ToString());
                        if (drR.Length>0)
                        {
                            if (drR[0]["RUN_ID"].ToString() != string.Empty)
                            {
                                RUN_ID = Convert.ToInt32(drR[0]["RUN_ID"].ToString());
                            }
                            if (drR[0]["ROUTING_ID"].ToString() != string.Empty)
                            {
                                iRouting_id = Convert.ToInt32(drR[0]["ROUTING_ID"].ToString());
                            }
                            if (drR[0]["ROUTING_SUB_ID"].ToString() != string.Empty)
                            {
                                routing_sub_id = Convert.ToInt32(drR[0]["ROUTING_SUB_ID"].ToString());
                            }
                            if (drR[0]["INT_REV_NO"].ToString() != string.Empty)
                            {
                                int_rev_no = Convert.ToInt32(drR[0]["INT_REV_NO"].ToString());
                            }
                            if (drR[0]["VERSION_NO"].ToString() != string.Empty)
                            {
                                version_no = Convert.ToInt32(drR[0]["VERSION_NO"].ToString());
                            }
                            if (drR[0]["GENO_KEY"].ToString() != string.Empty)
                            {
                                // TryParse writes 0 into iGeno_Key when the text is not an
                                // integer, which replaces the -1 default.
                                int.TryParse(drR[0]["GENO_KEY"].ToString(), out iGeno_Key);
                            }                           
                        }
                    }

                    // Resolves the comment genealogy from the document's genealogy.
                    // iClientCommentGenoKey stays -1 when no positive default is found, and
                    // becomes 0 when a default exists but its CORR_SOURCE is not 0.
                    GetClientCommentGenealogy(iGeno_Key, ref iClientCommentGenoKey);

                    // GENO_KEY is added only when there is a key to store. When no key was
                    // resolved the column is either absent or, if it already existed, left null in
                    // the new row.
                    if (iClientCommentGenoKey > 0)
                    {
                        if (!repo_asso_objects.Tables[0].Columns.Contains("GENO_KEY"))
                        {
                            repo_asso_objects.Tables[0].Columns.Add("GENO_KEY", typeof(int));
                        }
                    }
                        // One association row of type 11 links the document itself, with
                        // LINK_OBJECT_TYPE 0, to the workspace file. The description is "Attached
                        // by", the login name, " on " and the timestamp formatted above.
                        // UpdateClientCommentAsCorrespondence searches associations by this same
                        // type 11.
                        DataRow DrIDoc_ID = repo_asso_objects.Tables[0].NewRow();
                        DrIDoc_ID["ASSOCIATION_TYPE"] = 11;
                        if (iClientCommentGenoKey > 0)
                        {
                            DrIDoc_ID["GENO_KEY"] = iClientCommentGenoKey;
                        }
                        DrIDoc_ID["LINK_OBJECT_ID"] = iObjectID;
                        DrIDoc_ID["LINK_OBJECT_INT_REV_NO"] = int_rev_no;
                        DrIDoc_ID["LINK_OBJECT_TYPE"] = 0;
                        DrIDoc_ID["DESCRIPTION"] = "Attached by " + oTools.LoginName + " on " + sCurDate;
                        DrIDoc_ID["LINK_OBJECT_VER_NO"] = version_no;
                        DrIDoc_ID["ASSOC_PURPOSE"] = sPurpose;                        
                        DrIDoc_ID["FILE_PATH"] = sFilePath;
                        DrIDoc_ID["CLIENT_REF"] = sClientReferenceNumber;
                        DrIDoc_ID["RUN_ID"] = RUN_ID;
                        DrIDoc_ID["ROUTING_ID"] = iRouting_id;
                        DrIDoc_ID["ROUTING_SUB_ID"] = routing_sub_id;
                        repo_asso_objects.Tables[0].Rows.Add(DrIDoc_ID);
                        // AcceptChanges marks the new row Unchanged rather than Added, so anything
                        // that later reads row states treats it like the rows already in the
                        // table.
                        repo_asso_objects.AcceptChanges();

                    strRDocSql = new string[2];
                    string sGenoKey = "";
                    // Picks the genealogy for the characteristic queries: the resolved comment
                    // genealogy when it is positive, otherwise the document's own. For example, a
                    // document genealogy of 42 with a comment key of 0 or -1 gives "42", and a
                    // comment key of 57 gives "57". With no workspace row at all, the text is
                    // "-1".
                    if (iClientCommentGenoKey <= 0)
                    {
                        sGenoKey = iGeno_Key.ToString();
                    }
                    else
                    {
                        sGenoKey = iClientCommentGenoKey.ToString();
                    }

                    // Lists the custom characteristics linked to the chosen genealogy, with the
                    // data type, list type and default value of each. Only the first table of the
                    // result is read below, filtered on OBJ_TYPE_ID.
                    strRDocSql[0] = string.Format(@"*,SELECT	DISTINCT OBJ_TYPE_ID, CHAR_NAME, CM.CHAR_ID, CM.DATA_TYPE,CM.FIELD_SIZE
                                                    , CM.DECIMAL_SIZE, CLC.IS_MANDATORY, CM.LOV_TYPE
                                                    , CM.DEFAULT_VALUE,COT.FIELD_NAME 
                                                    ,CLC.IS_OBSOLETE ,CLC.CLASS_ID ,CM.CHAR_ID 
                                            FROM	CUSTOM_OBJ_TYPE_CLASS_LINK CL 
                                                INNER JOIN	CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID=CLC.CLASS_ID 
                                                INNER JOIN	CUSTOM_CHAR_MSTR CM  ON	CLC.CHAR_ID=CM.CHAR_ID
                                                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 0
                                                inner join genealogy g on g.geno_key=CL.OBJ_TYPE_ID
                                            WHERE	CL.OBJ_TYPE = 0 
                                            AND   CL.OBJ_TYPE_ID in ({0})
                                            ORDER BY CHAR_NAME", sGenoKey);
                    strRDocSql[1] = string.Format(@"*,SELECT	DISTINCT  CHAR_NAME, CM.CHAR_ID, CM.DATA_TYPE,CM.FIELD_SIZE
                                                    , CM.DECIMAL_SIZE, CLC.IS_MANDATORY, CM.LOV_TYPE
                                                    , CM.DEFAULT_VALUE,COT.FIELD_NAME 
                                                    ,CLC.IS_OBSOLETE ,CLC.CLASS_ID ,CM.CHAR_ID 
                                            FROM	CUSTOM_OBJ_TYPE_CLASS_LINK CL 
                                                INNER JOIN	CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID=CLC.CLASS_ID 
                                                INNER JOIN	CUSTOM_CHAR_MSTR CM  ON	CLC.CHAR_ID=CM.CHAR_ID
                                                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 0
                                                inner join genealogy g on g.geno_key=CL.OBJ_TYPE_ID
                                            WHERE	CL.OBJ_TYPE = 0 
                                            AND   CL.OBJ_TYPE_ID in ({0})
                                            ORDER BY CHAR_NAME", sGenoKey);

                            // An empty or missing result leaves drDocProp null, so no custom
                            // property rows are built and only the association table is sent.
                            iRetVal = oTools.GetData(oTools.Native, strRDocSql, ref oDsAssociateDetails, ref strErr);
                            DataRow[] drDocProp = null;

                            if (oDsAssociateDetails != null && oDsAssociateDetails.Tables.Count > 0 && oDsAssociateDetails.Tables[0].Rows.Count > 0)
                                drDocProp =
                                    oDsAssociateDetails.Tables[0].Select("OBJ_TYPE_ID=" + sGenoKey);

                            // The CV_REVIEW_HISTORY schema supplies the DOCUMENT_CUSTOM_PROPERTY
                            // table whose columns the property rows are built from. If that call
                            // does not succeed, strErr is thrown and the outer catch returns -1
                            // before any association is saved.
                            Nucleus_GateWay.cDocument oDocument = new Nucleus_GateWay.cDocument(ref oTools);

                            if (
                                oDocument.GetSchema_Document(
                                    Shared.NucleusEnumerators.Document.Operations.CV_REVIEW_HISTORY, ref oDsAssociateSchema,
                                    ref strErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Succeeded)
                            {
                                throw new Exception(strErr);
                            }

                            string val = "";
                            string[] dtOptions = null;
                            string sPropVal = "";

                            // Each characteristic becomes one DOCUMENT_CUSTOM_PROPERTY row that
                            // holds its default value under its FIELD_NAME, with OBJECT_ID set to
                            // the chosen genealogy key.
                            if(drDocProp != null)
                            {
                                if(drDocProp.Length > 0)
                                {
                                    for(int iVal = 0; iVal < drDocProp.Length; iVal ++)
                                    {
                                        sPropVal = "";

                                        // For list-type characteristics (LOV_TYPE "1") the whole
                                        // row is built inside one try. A default that fails date
                                        // conversion therefore drops that characteristic's row
                                        // entirely, and the loop moves on to the next one.
                                        if (drDocProp[iVal]["LOV_TYPE"].ToString().Equals("1"))
                                        {
                                            try
                                            {
                                                val = drDocProp[iVal]["DEFAULT_VALUE"].ToString();
                                                DataRow oNewRow = oDsAssociateSchema.Tables["DOCUMENT_CUSTOM_PROPERTY"].NewRow();
                                                oNewRow["PROCESS_ID"] = 1;
                                                oNewRow["OBJECT_ID"] = sGenoKey;
                                                oNewRow["OBJECT_TYPE"] = 10;
                                                oNewRow["CHAR_FIELD"] = drDocProp[iVal]["FIELD_NAME"].ToString();

 

                                                // Data type "3" defaults are parsed as dates and
                                                // stored as "yyyy/MM/dd HH:mm" in en-US. An empty
                                                // default skips the conversion and is stored as an
                                                // empty string, and any other value only loses its
                                                // leading whitespace.
                                                if (drDocProp[iVal]["DATA_TYPE"].ToString().Trim() == "3" && val.Length > 0)
                                                    oNewRow["CHAR_VALUE"] = Convert.ToDateTime(val).ToString("yyyy/MM/dd HH:mm",CultureInfo.CreateSpecificCulture("en-US"));
                                                else
                                                    oNewRow["CHAR_VALUE"] = val.TrimStart();

                                                oDsAssociateSchema.Tables["DOCUMENT_CUSTOM_PROPERTY"].Rows.Add(oNewRow);

                                            }
                                            catch
                                            { }
                                        }
                                        else
                                        {
                                            // For the other characteristics, a date default that
                                            // cannot be parsed is stored unchanged rather than
                                            // dropped, so each such characteristic still yields a
                                            // row.
                                            if (drDocProp[iVal]["DATA_TYPE"].ToString().Equals("3"))
                                            {
                                                try
                                                {
                                                    if (drDocProp[iVal]["DEFAULT_VALUE"].ToString().Length > 0)
                                                        sPropVal = Convert.ToDateTime(drDocProp[iVal]["DEFAULT_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                                }
                                                catch (Exception e)
                                                {
                                                    sPropVal = drDocProp[iVal]["DEFAULT_VALUE"].ToString();
                                                }

                                            }
                                            else
                                                sPropVal = drDocProp[iVal]["DEFAULT_VALUE"].ToString();

                                            DataRow oNewRow = oDsAssociateSchema.Tables["DOCUMENT_CUSTOM_PROPERTY"].NewRow();
                                            oNewRow["PROCESS_ID"] = 1;
                                            oNewRow["OBJECT_ID"] = sGenoKey;
                                            oNewRow["OBJECT_TYPE"] = 10;
                                            oNewRow["CHAR_FIELD"] = drDocProp[iVal]["FIELD_NAME"].ToString();
                                            oNewRow["CHAR_VALUE"] = sPropVal;
                                            oDsAssociateSchema.Tables["DOCUMENT_CUSTOM_PROPERTY"].Rows.Add(oNewRow);

                                        }
                                    }
                                    oDsAssociateSchema.AcceptChanges();

                                    // Copy is required because a DataTable can belong to only one
                                    // DataSet, and adding the schema's own table would throw. The
                                    // property table is sent to Add_Associated_Docs as a second
                                    // table beside the association rows, and only when at least
                                    // one characteristic was found.
                                    repo_asso_objects.Tables.Add(oDsAssociateSchema.Tables["DOCUMENT_CUSTOM_PROPERTY"].Copy());
                                    repo_asso_objects.AcceptChanges();
                                }
                            }

                            // As with Get_Associated, a failure is reported only when a non-1
                            // result comes with a message.
                            iRetVal = Add_Associated_Docs(ref repo_asso_objects, ref strErr);
                            if (iRetVal != 1 && strErr != string.Empty)
                            {
                                sErr = strErr;
                                return -1;
                            }
                }
                else if (sObjectType == "TASK")
                {
                    // Selects each document linked to the task with LINK_TYPE 0, together with its
                    // revision, version and genealogy and the task's workflow RUN_ID. Each
                    // returned row becomes its own association below.
                    strRDocSql[0] =
                        @"*,SELECT DF.INT_REV_NO,DF.VERSION_NO,DF.IDOC_ID,WF.RUN_ID, DF.GENO_KEY   FROM DOC_INFO DF " +
                        @" INNER JOIN ALRARO_OBJECTS WO ON WO.OBJECT_ID = DF.IDOC_ID " +
                        @" INNER JOIN ALRARO_DETAILS WD ON WD.TASK_ID = WO.TASK_ID " +
                        @" INNER JOIN WF_RUN WF ON WF.OBJECT_ID = WD.TASK_ID " +
                        @"  WHERE WO.TASK_ID =" + iObjectID + @"AND WF.OBJECT_TYPE = 'TSK'" +
                        @"AND WO.LINK_TYPE =0";

                    iRetVal = oTools.GetData(oTools.Native, strRDocSql, ref repo_objects, ref strErr);
                    if (iRetVal != 1 && strErr != string.Empty)
                    {
                        sErr = strErr;
                        return -1;
                    }

                    // When the workspace table has rows, the task is matched on TASK_ID, or on
                    // OBJECT_ID if TASK_ID is absent; with neither column the method fails with a
                    // message. Only the routing IDs come from the workspace here, while run,
                    // revision and version come from the query.
                    if (oDsWorkspceDetails != null && oDsWorkspceDetails.Tables.Count > 0 && oDsWorkspceDetails.Tables[0].Rows.Count > 0)
                    {
                        string sDataRowStr = string.Empty;
                        if (oDsWorkspceDetails.Tables[0].Columns.Contains("TASK_ID"))
                        {
                            sDataRowStr = "TASK_ID = ";
                        }
                        else if (oDsWorkspceDetails.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            sDataRowStr = "OBJECT_ID = ";
                        }
                        else
                        {
                            sErr = WMsg.MsgManager.GetMessage("M_6292");
                            return -1;
                        }

                        DataRow[] drR = oDsWorkspceDetails.Tables[0].Select(sDataRowStr + iObjectID.ToString());
                        if(drR.Length>0)
                        {
                            if (drR[0]["ROUTING_ID"].ToString() != string.Empty)
                            {
                                iRouting_id = Convert.ToInt32(drR[0]["ROUTING_ID"].ToString());
                            }
                            if (drR[0]["ROUTING_SUB_ID"].ToString() != string.Empty)
                            {
                                routing_sub_id = Convert.ToInt32(drR[0]["ROUTING_SUB_ID"].ToString());
                            }
                        }
                    }

                    // When no documents are linked, nothing is saved and the method still returns
                    // 1.
                    if ((repo_objects != null && repo_objects.Tables.Count > 0 && repo_objects.Tables[0].Rows.Count > 0))
                    {
                        // The scalar variables are not reset per row, so a blank column keeps the
                        // value set by an earlier row or the initial 0.
                        foreach (DataRow drow in repo_objects.Tables[0].Rows)
                        {
                            if (drow["RUN_ID"].ToString() != string.Empty)
                            {
                                RUN_ID = Convert.ToInt32(drow["RUN_ID"].ToString());
                            }
                            if (drow["INT_REV_NO"].ToString() != string.Empty)
                            {
                                int_rev_no = Convert.ToInt32(drow["INT_REV_NO"].ToString());
                            }
                            if (drow["VERSION_NO"].ToString() != string.Empty)
                            {
                                version_no = Convert.ToInt32(drow["VERSION_NO"].ToString());
                            }
                            if (drow["IDOC_ID"].ToString() != string.Empty)
                            {
                                iDoc_ID = Convert.ToInt32(drow["IDOC_ID"].ToString());
                            }
                            // GENO_KEY is read from drow, so each document of the task is
                            // looked up with its own genealogy.
                            int.TryParse(drow["GENO_KEY"].ToString(), out iGeno_Key);

                            // The reset is needed because GetClientCommentGenealogy leaves the ref
                            // value untouched when no positive default exists. Without it, the
                            // previous document's key would carry over into this one.
                            iClientCommentGenoKey = -1;
                            GetClientCommentGenealogy(iGeno_Key, ref iClientCommentGenoKey);

                            // The column is added to the shared set before it is copied, so once
                            // any document resolves a key, every later copy also carries GENO_KEY.
                            if (iClientCommentGenoKey > 0)
                            {
                                if (!repo_asso_objects.Tables[0].Columns.Contains("GENO_KEY"))
                                {
                                    repo_asso_objects.Tables[0].Columns.Add("GENO_KEY", typeof(int));
                                }
                            }
                            // Each document works on a fresh copy of the set from Get_Associated.
                            // Every call to Add_Associated_Docs therefore gets the original rows
                            // plus only this document's new row, and rows from earlier iterations
                            // are not sent again.
                            Associated_Doc_Data_table = null;
                            Associated_Doc_Data_table = repo_asso_objects.Copy();

                            DataRow DrAssoc_Doc = Associated_Doc_Data_table.Tables[0].NewRow();
                            DrAssoc_Doc["ASSOCIATION_TYPE"] = 11;
                            if (iClientCommentGenoKey > 0)
                            {
                                DrAssoc_Doc["GENO_KEY"] = iClientCommentGenoKey;
                            }
                            // Here the link points at each linked document (iDoc_ID) with
                            // LINK_OBJECT_TYPE 5, and no custom property table is built.
                            DrAssoc_Doc["LINK_OBJECT_ID"] = iDoc_ID;
                            DrAssoc_Doc["LINK_OBJECT_INT_REV_NO"] = int_rev_no;
                            DrAssoc_Doc["LINK_OBJECT_TYPE"] = 5;
                            DrAssoc_Doc["DESCRIPTION"] = "Attached by " + oTools.LoginName + " on " + sCurDate;
                            DrAssoc_Doc["LINK_OBJECT_VER_NO"] = version_no;                            
                            DrAssoc_Doc["ASSOC_PURPOSE"] = sPurpose;                            
                            DrAssoc_Doc["FILE_PATH"] = sFilePath;
                            DrAssoc_Doc["CLIENT_REF"] = sClientReferenceNumber;                            
                            DrAssoc_Doc["RUN_ID"] = RUN_ID;
                            DrAssoc_Doc["ROUTING_ID"] = iRouting_id;
                            DrAssoc_Doc["ROUTING_SUB_ID"] = routing_sub_id;
                            Associated_Doc_Data_table.Tables[0].Rows.Add(DrAssoc_Doc);
                            Associated_Doc_Data_table.AcceptChanges();

                            // A failure for one document returns -1 at once, and associations
                            // already saved for earlier documents in the loop stay saved.
                            iRetVal = Add_Associated_Docs(ref Associated_Doc_Data_table, ref strErr);
                            if (iRetVal != 1 && strErr != string.Empty)
                            {
                                sErr = strErr;
                                return -1;
                            }

                            // LINK_OBJECT_ID is read from the first row of the copied table, and
                            // when it is positive, that document's client-comment correspondence
                            // is linked to the task. UpdateClientCommentAsCorrespondence reports
                            // nothing back, so problems there do not change the return value.
                            int iLinkObjectID = -1;
                            int.TryParse(Associated_Doc_Data_table.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString(), out iLinkObjectID);
                            if (iLinkObjectID > 0)
                            {
                                UpdateClientCommentAsCorrespondence(iLinkObjectID, iObjectID);
                            }
                        }
                    }
                }
                else
                {
                    return 1;
                }
      
                return 1;


            }
            catch (Exception ex)
            {
                // Any exception, including the schema failure thrown above, is reported through
                // sErr as its message only.
                sErr = ex.Message;
                return -1;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Writes the genealogy a client comment is filed under into iClientGenoKey. It tries the
        /// DEF_GENO_KEY_COMMENT of the given genealogy's DP_LEVEL_DOC row first, then the one in
        /// CONFIG_DOC. A default is taken only when it is positive and its target row has
        /// CORR_SOURCE 0, where null counts as 0. For example, a genealogy default of 57 with
        /// CORR_SOURCE 1 is rejected and sets 0, and a config default of 60 with CORR_SOURCE 0 then
        /// returns 60.
        /// </summary>
        public void GetClientCommentGenealogy(int iGenoKey, ref int iClientGenoKey)
        {
            DataSet oDsRet = new DataSet();
            string[] strSqlArr = new string[2];
            int iRetValue = -1;
            string sErrMsg = string.Empty;
            int iCorrSource = 0;
            try
            {
                // The inner join drops the row when the default genealogy has no DP_LEVEL_DOC row
                // of its own, so such a default is never considered.
                strSqlArr[0] = "*, SELECT ISNULL(DP2.CORR_SOURCE,0) CORR_SOURCE, DP1.DEF_GENO_KEY_COMMENT FROM DP_LEVEL_DOC  DP1 " +
                    "INNER JOIN DP_LEVEL_DOC DP2 ON DP2.GENO_KEY=DP1.DEF_GENO_KEY_COMMENT " +
                    " WHERE DP1.GENO_KEY = " + iGenoKey.ToString();

                // This query has no WHERE clause and reads the configuration default; only its
                // first row is used.
                strSqlArr[1] = "*, SELECT ISNULL(DP.CORR_SOURCE,0) CORR_SOURCE, CD.DEF_GENO_KEY_COMMENT FROM CONFIG_DOC CD " +
                    " inner join DP_LEVEL_DOC  DP ON DP.GENO_KEY=CD.DEF_GENO_KEY_COMMENT";

                iRetValue = oTools.GetData(oTools.Native, strSqlArr, ref oDsRet, ref sErrMsg);

                if (oDsRet != null && oDsRet.Tables.Count > 0)
                {
                    // A rejected default sets 0 before the code falls through to the next table. A
                    // result of 0 therefore means a default existed but none qualified, while the
                    // caller's starting value means no positive default was found.
                    if (oDsRet.Tables[0].Rows.Count > 0 && oTools.ConvertToInt(oDsRet.Tables[0].Rows[0]["DEF_GENO_KEY_COMMENT"].ToString()) > 0)
                    {
                        iClientGenoKey = oTools.ConvertToInt(oDsRet.Tables[0].Rows[0]["DEF_GENO_KEY_COMMENT"].ToString());
                        iCorrSource = oTools.ConvertToInt(oDsRet.Tables[0].Rows[0]["CORR_SOURCE"].ToString());
                        if(iClientGenoKey > 0 && iCorrSource == 0)
                            return;
                        iClientGenoKey = 0;
                    }
                    // Tables[1] is read whenever any table came back, so a result holding only one
                    // table makes this index throw into the catch below.
                    if (oDsRet.Tables[1].Rows.Count > 0 && oTools.ConvertToInt(oDsRet.Tables[1].Rows[0]["DEF_GENO_KEY_COMMENT"].ToString()) > 0)
                    {
                        iClientGenoKey = oTools.ConvertToInt(oDsRet.Tables[1].Rows[0]["DEF_GENO_KEY_COMMENT"].ToString());
                        iCorrSource = oTools.ConvertToInt(oDsRet.Tables[1].Rows[0]["CORR_SOURCE"].ToString());
                        if (iClientGenoKey > 0 && iCorrSource == 0)
                            return;
                        iClientGenoKey = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user in a message box and logged, not returned.
                // iClientGenoKey keeps whatever value it held when the failure occurred.
                MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.Message, ex.Message, "GetClientCommentGenealogy", "DocumentTools", "Document");
                }
                catch
                { }

            }
            finally
            {
                oDsRet = null;
                strSqlArr = null;
            }
        }

        /// <summary>
        /// Applies the same selection as GetClientCommentGenealogy to the
        /// DEF_GENO_KEY_SQUAD_CHECK_COMMENT columns. The genealogy's own default is tried first,
        /// then the CONFIG_DOC default, and each is accepted only when positive with CORR_SOURCE 0
        /// on its target row. A rejected default writes 0, and when no positive default is found
        /// the ref value is left untouched.
        /// </summary>
        public void GetSquadCheckCommGenealogy(int iGenoKey, ref int iSQCCommGenoKey)
        {
            DataSet oDsRet = new DataSet();
            string[] strSqlArr = new string[2];
            int iRetValue = -1;
            string sErrMsg = string.Empty;
            int iCorrSource = 0;
            try
            {
                strSqlArr[0] = "*, SELECT ISNULL(DP2.CORR_SOURCE,0) CORR_SOURCE, DP1.DEF_GENO_KEY_SQUAD_CHECK_COMMENT FROM DP_LEVEL_DOC  DP1 " +
                    "INNER JOIN DP_LEVEL_DOC DP2 ON DP2.GENO_KEY=DP1.DEF_GENO_KEY_SQUAD_CHECK_COMMENT " +
                    " WHERE DP1.GENO_KEY = " + iGenoKey.ToString();

                strSqlArr[1] = "*, SELECT ISNULL(DP.CORR_SOURCE,0) CORR_SOURCE, CD.DEF_GENO_KEY_SQUAD_CHECK_COMMENT FROM CONFIG_DOC CD " +
                    " inner join DP_LEVEL_DOC  DP ON DP.GENO_KEY=CD.DEF_GENO_KEY_SQUAD_CHECK_COMMENT";

                iRetValue = oTools.GetData(oTools.Native, strSqlArr, ref oDsRet, ref sErrMsg);

                if (oDsRet != null && oDsRet.Tables.Count > 0)
                {
                    if (oDsRet.Tables[0].Rows.Count > 0 && oTools.ConvertToInt(oDsRet.Tables[0].Rows[0]["DEF_GENO_KEY_SQUAD_CHECK_COMMENT"].ToString()) > 0)
                    {
                        iSQCCommGenoKey = oTools.ConvertToInt(oDsRet.Tables[0].Rows[0]["DEF_GENO_KEY_SQUAD_CHECK_COMMENT"].ToString());
                        iCorrSource = oTools.ConvertToInt(oDsRet.Tables[0].Rows[0]["CORR_SOURCE"].ToString());
                        if (iSQCCommGenoKey > 0 && iCorrSource == 0)
                            return;
                        iSQCCommGenoKey = 0;
                    }
                    if (oDsRet.Tables[1].Rows.Count > 0 && oTools.ConvertToInt(oDsRet.Tables[1].Rows[0]["DEF_GENO_KEY_SQUAD_CHECK_COMMENT"].ToString()) > 0)
                    {
                        iSQCCommGenoKey = oTools.ConvertToInt(oDsRet.Tables[1].Rows[0]["DEF_GENO_KEY_SQUAD_CHECK_COMMENT"].ToString());
                        iCorrSource = oTools.ConvertToInt(oDsRet.Tables[1].Rows[0]["CORR_SOURCE"].ToString());
                        if (iSQCCommGenoKey > 0 && iCorrSource == 0)
                            return;
                        iSQCCommGenoKey = 0;

                    }
                }
            }
            catch (Exception ex)
            {
                // As in GetClientCommentGenealogy, a failure goes to a message box and the error
                // log, and iSQCCommGenoKey keeps the value it held at that point.
                MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.Message, ex.Message, "GetSquadCheckCommGenealogy", "DocumentTools", "Document");
                }
                catch
                { }
            }
            finally
            {
                oDsRet = null;
                strSqlArr = null;
            }
        }

        /// <summary>
        /// Links a client-comment document's correspondence to a task. It takes the newest type-11
        /// association of iMainDocID, finds the correspondence recorded for that associated
        /// document, and passes it to LinkCorrespondenceToTask. Any step that finds nothing ends
        /// the method quietly. Every exception, including a failed link, is caught and discarded,
        /// so callers get no signal of the outcome.
        /// </summary>
        public void UpdateClientCommentAsCorrespondence(int iMainDocID, int iTaskID)
        {
            string sErr = string.Empty;            
            string[] strRDocSql = new string[1];
            string[] strWDocSql = new string[1];
            string sColumn = string.Empty;
            string sStatus = string.Empty;
            DataSet repo_objects = new DataSet();
            DataSet Associated_Doc_Data_table = new DataSet();
            DataSet oGetDocCorrespondence = new DataSet();
            int iAssociatedDocID = -1;
            int iCorrespondenceID = -1;
            int iGrAssoID = -1;
            int iRetVal = 1;
            int iCurrDocCorrID = -1;

            try
            {                
               
                //get associated doc id
                strRDocSql[0] = "*,  SELECT DOC_ID_ASSO FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID ="+iMainDocID.ToString()+
                    "  AND ASSOCIATION_TYPE = "+ 11.ToString() + "  ORDER BY DOC_ID_ASSO desc";
                // Because the query orders by DOC_ID_ASSO descending, row 0 is the most recent
                // type-11 association of the document.
                iRetVal = oTools.GetData(oTools.Native, strRDocSql, ref repo_objects, ref sErr);

                if (iRetVal == 1)
                {
                    if ((repo_objects != null && repo_objects.Tables.Count > 0 && repo_objects.Tables[0].Rows.Count > 0))
                    {

                        int.TryParse(repo_objects.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString(), out iAssociatedDocID);

                        if (iAssociatedDocID > 0)
                        {
                            //Get Task's GROUP_CORR_ID
                            iRetVal = -1;
                            // Reads the newest correspondence entry recorded against the task with
                            // OBJECT_TYPE 1, taking its CORR_ID and GROUP_CORR_ID; both stay -1
                            // when none exists.
                            strRDocSql[0] = "*,SELECT DCD.CORR_ID,DCD.GROUP_CORR_ID FROM DOC_CORRESPONDENCE DC " +
                                "INNER JOIN DOC_CORRESPONDENCE_DET  DCD ON DCD.CORR_ID =DC.CORR_ID " +
                                "WHERE DCD.OBJECT_ID=  " + iTaskID.ToString() + " and OBJECT_TYPE =1 ORDER BY DCD .CORR_ID DESC";

                            iRetVal = oTools.GetData(oTools.Native, strRDocSql, ref Associated_Doc_Data_table, ref sErr);

                            if (iRetVal == 1)
                            {
                                if ((Associated_Doc_Data_table != null && Associated_Doc_Data_table.Tables.Count > 0 && Associated_Doc_Data_table.Tables[0].Rows.Count > 0))
                                { 
                                    int.TryParse(Associated_Doc_Data_table.Tables[0].Rows[0]["CORR_ID"].ToString(), out iCorrespondenceID);
                                    int.TryParse(Associated_Doc_Data_table.Tables[0].Rows[0]["GROUP_CORR_ID"].ToString(), out iGrAssoID);
                                }
                            }

                            if (iCorrespondenceID > 0)
                            {
                                sColumn = " , PARENT_CORR_ID=" + iCorrespondenceID.ToString() + ", GROUP_CORR_ID=" + iGrAssoID.ToString();
                            }

                            iRetVal = -1;
                            // The associated document ID is looked up as an IDOC_ID in
                            // DOC_CORRESPONDENCE, and only the first CORR_ID returned is linked.
                            strRDocSql[0] = "*, SELECT CORR_ID FROM DOC_CORRESPONDENCE " +
                                " WHERE IDOC_ID = " + iAssociatedDocID.ToString();
                            iRetVal = oTools.GetData(oTools.Native, strRDocSql, ref oGetDocCorrespondence, ref sErr);

                            if (iRetVal == 1)
                            {
                                if ((oGetDocCorrespondence != null && oGetDocCorrespondence.Tables.Count > 0 && oGetDocCorrespondence.Tables[0].Rows.Count > 0))
                                {
                                    int.TryParse(oGetDocCorrespondence.Tables[0].Rows[0]["CORR_ID"].ToString(), out iCurrDocCorrID);
                                    if (iCurrDocCorrID > 0)
                                    {
                                        iRetVal = -1;
                                        // LinkCorrespondenceToTask receives an empty third
                                        // argument. A -1 result throws its message, and the catch
                                        // below drops it.
                                        ALRAROPublicTools oALRAROPublicTools = new ALRAROPublicTools(ref oTools);
                                        iRetVal = oALRAROPublicTools.LinkCorrespondenceToTask(iTaskID, iCurrDocCorrID, "", ref sErr);
                                        if (iRetVal == -1)
                                            throw new Exception(sErr);
                                    }
                                }
                            }
                        }
                    }
                }               
            }
            catch(Exception ex)
            {

            }
            finally
            {
            }        
        }

        /// <summary>
        /// Records that viDocID references revision viReferencedDocRevNo of viReferencedDocID,
        /// stamped with the login name and the current time. It returns 1 only when ExecuteSQL
        /// returns 1 and the first entry of its output array converts to 1. Otherwise it returns
        /// -1, with rsErr holding the date message, the ExecuteSQL error or the M_5834 message.
        /// </summary>
        public int Add_Referenced(int viDocID, int viReferencedDocID, int viReferencedDocRevNo, ref string rsErr)
		{
			int iRetVal = -1;
			int reply = -1;
			string sCurDate = "";
			string[] oSql = new string[1];
			string[] oAssociateSql = new string[1];
			// A failed date lookup skips the insert entirely, and reply stays -1.
			iRetVal = oTools.GetDate(ref sCurDate, ref rsErr);
			if (!(iRetVal == 1))
			{
				rsErr = WMsg.MsgManager.GetMessage("M_6009");
			}
			else
			{
				// The stamp here uses the 24-hour "yyyy/MM/dd HH:mm" form in en-US, unlike the
				// association description.
				sCurDate = Convert.ToDateTime(sCurDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
				// The login name is the only text value in the statement; it passes through
				// CompileSQL and is sent as an N'' literal, while the IDs are integers formatted
				// directly.
				oSql[0] = "Insert into DOC_REF_DOC (IDOC_ID, REF_IDOC_ID, REF_INT_REV_NO, LAST_EDITED_BY, LAST_EDITED_ON) Values(" + viDocID.ToString() + ", " + viReferencedDocID.ToString() + ", " + viReferencedDocRevNo.ToString() + ", N'" + oTools.CompileSQL(oTools.LoginName) + "',  N'" + sCurDate + "')";
				try
				{
					iRetVal = oTools.ExecuteSQL(oTools.Native, oSql, ref oAssociateSql, ref rsErr);
					if (iRetVal == 1)
					{
						// Convert.ToInt32 on a non-numeric output entry throws, and the catch
						// below reports that in rsErr.
						if (Convert.ToInt32(oAssociateSql[0].ToString()) == 1)
						{
							reply = 1;
						}
						else
						{
							// Add_Referenced and Remove_Referenced share the M_5834 text and
							// differ only in the number passed to GetMessage.
							rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5834"), 2020136, true);
						}
					}
				}
				catch (Exception e)
				{
					rsErr = e.Message;
					try
					{
						oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
					}
					catch
					{
					}
				}
			}
			return reply;
		}

		/// <summary>
		/// Deletes the DOC_REF_DOC row matching all three keys, the reverse of Add_Referenced. It
		/// uses the same success rule: 1 only when ExecuteSQL returns 1 and its first output entry
		/// converts to 1, otherwise -1 with rsErr set. No date is fetched, so there is no date
		/// failure path.
		/// </summary>
		public int Remove_Referenced(int viDocID, int viReferencedDocID, int viReferencedDocRevNo, ref string rsErr)
		{
			int iRetVal = -1;
			int reply = -1;
			string[] oSql = new string[1];
			string[] oAssociateSql = new string[1];
			oSql[0] = "Delete from DOC_REF_DOC Where IDOC_ID = " + viDocID.ToString() + " And REF_IDOC_ID = " + viReferencedDocID.ToString() + " And REF_INT_REV_NO = " + viReferencedDocRevNo.ToString();
			try
			{
				iRetVal = oTools.ExecuteSQL(oTools.Native, oSql, ref oAssociateSql, ref rsErr);
				if (iRetVal == 1)
				{
					if (Convert.ToInt32(oAssociateSql[0].ToString()) == 1)
					{
						reply = 1;
					}
					else
					{
						// Any output value other than 1 returns -1 with the M_5834 message built
						// with number 2020137.
						rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5834"), 2020137, true);
					}
				}
			}
			catch (Exception e)
			{
				// The exception is logged with its full text and returned as its message only; a
				// failure inside ErrorLog itself is ignored.
				rsErr = e.Message;
				try
				{
					oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
				}
				catch
				{
				}
			}
			return reply;
		}
	}
}

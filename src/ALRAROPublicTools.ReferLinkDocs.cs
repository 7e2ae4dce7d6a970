/*
 * Links a batch of documents to tasks automatically and then shows the tasks they ended up linked
 * to. The ids in the caller's table become an OR filter for a query that loads document rows whose
 * level has auto task linking enabled. Each loaded row gets a PROCESS_ID in the INPUT_MAIN table
 * of a schema from the work breakdown gateway. Rows the caller checked in an optional
 * matching-tasks set go into INPUT_MATCHING_TASKS. The filled set is passed to AutoTaskLinking,
 * and each row's status splits the documents into an error grid or a second filter of successful
 * ids. That second filter drives a task query whose custom characteristic columns are built at run
 * time, and the tasks are shown in a bulk adding form unless the cached message setting is 1.
 */
using System;
using System.Data;

using Shared.NucleusEnumerators.General;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using Shared.NucleusEnumerators.Utilities;
using DevExpress.XtraEditors;
using System.Collections.Generic;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        /// <summary>
        /// oDtDocs must have an IDOC_ID column. If oDsMatchingTasks has rows, its first table needs
        /// ICHK, PROCESS_ID and TASK_ID columns, and the set also needs a MATCHING_TASKS table.
        /// Returns -1 when the first load, the schema call or anything inside the try fails, or
        /// when no document qualifies. Otherwise returns 1, even when individual documents failed
        /// to link.
        /// </summary>
        public int Refer_Link_Doc(ref DataTable oDtDocs,DataSet oDsMatchingTasks=null) 
        {
           
            DataRow[] oJob1;
            DataRow[] oJob2;
            DataRow[] oJob3;
            DataRow oJob4;
            string strFilter = string.Empty;
            string[] SQLQ = new string[4];
            int IReturn = 0;
            DataSet oDS = new DataSet();
            DataSet oDsAns = new DataSet();
            DataSet oDsChar = new DataSet();
            DataSet oDsResults = new DataSet();
            string strError = string.Empty;
            int GenoKey = 0;
            DataTable oDtResults = new DataTable();
            // Both gateway objects are built on the same shared oTools instance that the GetData
            // calls below also use.
            Nucleus_GateWay.cUtilities oCutilities = new Nucleus_GateWay.cUtilities(ref oTools);
            Nucleus_GateWay.cWorkBreakdownStructure oCAlraRo = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
            Shared.NucleusEnumerators.ReturnCode_Nucleus oRtnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.NotOK;
            int IModule = -1;
            int ISubModule = -1;
            int IMessage = 0;
            string strCriterea=string.Empty ;
            try
            {
                // The finally block always resets the cursor, so an early return or exception does
                // not leave the wait cursor showing.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // For ids 5 and 9 the loop builds " DI.IDOC_ID = 5 OR  DI.IDOC_ID = 9", and the
                // next line wraps it in parentheses so it can follow the AND in both queries.
                for (int DocCount = 0; DocCount < oDtDocs.Rows.Count; DocCount++)
                {
                    if (strFilter.Trim().Length > 0) strFilter += " OR ";
                    strFilter = strFilter + " DI.IDOC_ID = " + oDtDocs.Rows[DocCount]["IDOC_ID"].ToString();
                }
                strFilter = "( " + strFilter + " )";
                // Only documents whose DP_LEVEL_DOC row has AUTO_TSK_LINK > 0 are returned. The
                // left joins to WF_RUN and ALRARO_HEADER can return more than one row for the same
                // document, and each such row later gets its own PROCESS_ID.
                SQLQ[0] = "*,SELECT '' AS COMMENT,'' AS STATUS, DI.IDOC_ID,DI.DOC_NO,DI.DOC_DESCRIPTION," +
                    "DI.SHEET_NO,DI.GENO_KEY,DI.ORDER_ID,WR.WF_TEAM_ID AS DOC_WF_TEAM_ID,DI.VENDOR_DOC_NO,DI.CLIENT_DOC_NO,'' AS CUST_VAL, " +
                                    " DP.AUTO_TSK_LINK_BASED_ON AS BASED_ON , DP.AUTO_TSK_LINK,DPT.WORK_FLOW_TEAM_ID DEF_TSK_WF_TEAM_ID, " +
                                    " DP.DEF_TSK_GENO, COT.FIELD_NAME,CHM.TABLE_ID,CHM.CHAR_NAME ,CHM.LOV_TYPE,CHM.DATA_TYPE,WH.ALRARO_ID " + 
                                    " FROM DOC_INFO DI " + 
                                    " INNER JOIN DP_LEVEL_DOC DP ON DP.GENO_KEY=DI.GENO_KEY " +
                                    " LEFT JOIN DP_LEVEL_TASK DPT ON DP.DEF_TSK_GENO=DPT.GENO_KEY " +
                                    " LEFT JOIN ALRARO_HEADER WH ON WH.ORDER_ID=DI.ORDER_ID " +
                                    " LEFT JOIN CUSTOM_CHAR_MSTR CHM ON CHM.CHAR_ID=DP.AUTO_TSK_LINK_BASED_ON " +
                                    " LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CHM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 0 " +
                                    " LEFT JOIN WF_RUN WR ON " +
                                    " WR.OBJECT_ID=DI.IDOC_ID AND WR.OBJECT_TYPE='DOC' "+
                                    " WHERE DP.AUTO_TSK_LINK>0 AND " + strFilter ;



                // Reads the list-of-values entries a document holds for the characteristic its
                // level links on. Only the document's current internal revision (INT_REV_NO) is
                // matched.
                SQLQ[1] = "*,SELECT DI.IDOC_ID,LOV.LOV_ID,LM.LOV_VALUE FROM DOC_INFO DI " +
                                 " INNER JOIN DP_LEVEL_DOC DP ON DP.GENO_KEY=DI.GENO_KEY " +
                                 " INNER JOIN CUSTOM_OBJECT_CHAR_LOV_VALUES LOV ON LOV.CHAR_ID = " +
                                 " DP.AUTO_TSK_LINK_BASED_ON AND LOV.OBJECT_ID=DI.IDOC_ID AND LOV.OBJECT_REV_NO=DI.INT_REV_NO" +
                                 " INNER JOIN CUSTOM_LOV_MSTR LM ON LM.CHAR_ID=LOV.CHAR_ID AND " +
                                 " LM.LOV_ID=LOV.LOV_ID " +
                                 " WHERE LOV.OBJECT_TYPE=0 AND " + strFilter;
                // SQLQ[3] is left unset. Result tables come back in query order: 0 documents, 1
                // LOV values, 2 configuration.
                SQLQ[2] = "*,SELECT DEF_GENO_KEY FROM CONFIG_ALRARO";

                // Execute the query
                IReturn = oTools.GetData(oTools.Native, SQLQ, ref oDS, ref strError);
                // Any GetData result other than 1 shows the load-failure message and stops before
                // any linking is attempted.
                if (!(IReturn == 1))
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8034"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }

                // When no requested document has auto linking enabled, the method returns -1
                // without a message.
                if (!(oDS != null && oDS.Tables.Count != 0) || oDS.Tables[0].Rows.Count == 0)
                {
                    return -1;
                }

                // The configuration table is optional. If it is absent or empty, GenoKey keeps its
                // initial 0.
                if(oDS.Tables.Count>2 && oDS.Tables[2].Rows.Count>0)
                {
                    GenoKey = oTools.ConvertToInt(oDS.Tables[2].Rows[0]["DEF_GENO_KEY"].ToString());
                }

                #region Get Setting From Cache For Storage
                    // The cache entry for module 17, sub-module 0, with empty criteria, sets
                    // whether the bulk task form is shown at the end. A missing entry or a non-OK
                    // code gives 0. A CACHE_VALUE that Enum.Parse cannot map to MessageSetting
                    // throws, so the catch block returns -1.
                    IModule = 17;
                    ISubModule = 0;
                    oRtnCode = oCutilities.GetCacheDetails(ref oDsResults, IModule, ISubModule, strCriterea, ref strError);
                    if (oRtnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.OK)
                    {
                        if (oDsResults!=null && oDsResults.Tables.Count > 0 && oDsResults.Tables[0].Rows.Count > 0)
                        {
                            IMessage = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), oDsResults.Tables[0].Rows[0]["CACHE_VALUE"].ToString());
                        }
                        else
                        {
                            IMessage = 0;
                        }
                        
                    }
                    else
                    {
                        IMessage = 0;
                    }
                
                #endregion

                // The filter is cleared here because it is reused to collect only the ids that
                // link successfully.
                strFilter = string.Empty;
                oDtResults = new DataTable();
                // These column names are the headings shown in the error grid built from this
                // table.
                oDtResults.Columns.Add("Error", typeof(string));
                oDtResults.Columns.Add("Document Number", typeof(string));
                oDtResults.Columns.Add("Sheet Number", typeof(string));
                oDtResults.Columns.Add("Description", typeof(string));
                oDtResults.AcceptChanges();
                
                DataTable oTempTask = new DataTable();
                oJob1 = null;
                oJob2 = null;
                oJob3 = null;
                oJob4 = null;
                oTempTask = oDS.Tables[1].Clone();

                #region ALRARO API
                // The schema supplies the empty INPUT_MAIN and INPUT_MATCHING_TASKS tables that
                // AutoTaskLinking reads. Only a NotOK code stops the run, after the gateway's
                // error text is shown.
                oRtnCode = oCAlraRo.GetSchemaAutoTaskLinking(ref oDsAns, ref strError);
                if (oRtnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.NotOK)
                {
                    MessageBox.Show(strError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return -1;
                }

                // PROCESS_ID is the 1-based row position in the document result, so the third row
                // gets 3. A caller's matching-task rows must use this same numbering to line up
                // with the right document.
                for (int DocCount = 0; DocCount < oDS.Tables[0].Rows.Count; DocCount++)
                {
                    oJob4 = oDsAns.Tables["INPUT_MAIN"].NewRow();
                    oJob4["PROCESS_ID"] = DocCount + 1;
                    oJob4["IDOC_ID"] = oDS.Tables[0].Rows[DocCount]["IDOC_ID"];
                    oDsAns.Tables["INPUT_MAIN"].Rows.Add(oJob4);
                }

                #region Add Matching Tasks For Each Document To Use It
                if (oDsMatchingTasks != null && oDsMatchingTasks.Tables.Count > 0 && oDsMatchingTasks.Tables[0].Rows.Count > 0)
                {
                    oJob2 = null;
                    // Only rows with ICHK=1, the tasks the user checked, are passed on as matching
                    // tasks.
                    oJob2 = oDsMatchingTasks.Tables[0].Select("ICHK=1");
                    if (oJob2 != null && oJob2.Length != 0)
                    {

                        for (int DocCount = 0; DocCount < oJob2.Length; DocCount++)
                        {
                            oJob4 = oDsAns.Tables["INPUT_MATCHING_TASKS"].NewRow();
                            oJob4["PROCESS_ID"] = oJob2[DocCount]["PROCESS_ID"];
                            oJob4["TASK_ID"] = oJob2[DocCount]["TASK_ID"];
                            oDsAns.Tables["INPUT_MATCHING_TASKS"].Rows.Add(oJob4);
                        }
                    }
                }
                
                if (oDsMatchingTasks != null && oDsMatchingTasks.Tables.Count > 0 && oDsMatchingTasks.Tables[0].Rows.Count > 0)
                {
                    if (oDsAns != null && oDsAns.Tables.Count > 0 && oDsAns.Tables["INPUT_MAIN"].Rows.Count > 0)
                    {
                        // The loop runs backwards so that removing a row does not shift the
                        // positions of rows not yet visited.
                        for (int DocCount = oDsAns.Tables["INPUT_MAIN"].Rows.Count - 1; DocCount >= 0; DocCount--)
                        {
                            // A document with no checked task is removed only when MATCHING_TASKS
                            // lists candidates for its PROCESS_ID. A document with no candidate
                            // rows at all stays and is linked by the gateway's own rules.
                            oJob1 = oDsAns.Tables["INPUT_MATCHING_TASKS"].Select("PROCESS_ID=" + oDsAns.Tables["INPUT_MAIN"].Rows[DocCount]["PROCESS_ID"] + "");
                            if (!(oJob1 != null && oJob1.Length != 0))
                            {
                                if (oJob1.Length == 0)
                                {
                                    oJob3 = oDsMatchingTasks.Tables["MATCHING_TASKS"].Select("PROCESS_ID=" + oDsAns.Tables["INPUT_MAIN"].Rows[DocCount]["PROCESS_ID"] + "");
                                    if (oJob3 != null && oJob3.Length != 0)
                                    {
                                        oDsAns.Tables["INPUT_MAIN"].Rows.Remove(oDsAns.Tables["INPUT_MAIN"].Rows[DocCount]);
                                    }
                                }
                            }
                           
                        }
                    }
                }
                #endregion

                // The call's return code is not checked. Success or failure is read per row from
                // the _PROCESS_STATUS_ column it fills.
                oRtnCode = oCAlraRo.AutoTaskLinking(ref oDsAns, ref strError);
                for (int DocCount = 0; DocCount < oDsAns.Tables["INPUT_MAIN"].Rows.Count; DocCount++)
                {
                    // A status that is not a number parses to 0, so that row is reported as an
                    // error.
                    int.TryParse(oDsAns.Tables["INPUT_MAIN"].Rows[DocCount]["_PROCESS_STATUS_"].ToString(), out IReturn);
                    if (!(IReturn == 1))
                    {
                        // The document's number, sheet and description come from the first
                        // matching row of the original query and are written into the error grid.
                        oJob2 = oDS.Tables[0].Select("IDOC_ID = " + oDsAns.Tables["INPUT_MAIN"].Rows[DocCount]["IDOC_ID"] + "");
                        oJob4 = oDtResults.NewRow();
                        oJob4["Error"] = oDsAns.Tables["INPUT_MAIN"].Rows[DocCount]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                        oJob4["Document Number"] = oJob2[0]["DOC_NO"].ToString();
                        oJob4["Sheet Number"] = oJob2[0]["SHEET_NO"].ToString();
                        oJob4["Description"] = oJob2[0]["DOC_DESCRIPTION"].ToString();
                        oDtResults.Rows.Add(oJob4);
                    }
                    else
                    {
                        // Ids of successful documents are collected without parentheses. The task
                        // queries below treat the result as a plain OR list.
                        if (strFilter.Trim().Length > 0) strFilter += " OR ";
                        strFilter = strFilter + " DI.IDOC_ID = " + oDsAns.Tables["INPUT_MAIN"].Rows[DocCount]["IDOC_ID"] + "";
                    }

                }

                
                // The default cursor is restored before any dialog is shown.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                #endregion
                if (oDtResults.Rows.Count > 0)
                {
                    DataSet oRes = new DataSet();
                    string strErr = string.Empty;
                    oRes.Tables.Add(oDtResults);
                    // If every document failed and there is one error, only that error is shown.
                    // If there are several errors, the user is asked whether to view the grid. If
                    // some documents succeeded, a different message introduces the grid of the
                    // failures.
                    if (strFilter.Length == 0 && oDtResults.Rows.Count == 1)
                    {
                        try
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_8035") + " " + oRes.Tables[0].Rows[0]["Error"].ToString(),
                                oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        catch
                        {
                        }
                    }
                    else if (strFilter.Length == 0 && oDtResults.Rows.Count > 1)
                    {
                        if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_8035") + " " + WMsg.MsgManager.GetMessage("M_8037"), oTools.ApplicationName,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            frmHelpGrid oHelpGrd = new frmHelpGrid(WMsg.MsgManager.GetMessage("M_8035"), oRes);
                            oHelpGrd.ShowDialog();
                        }
                    }
                    else if (strFilter.Length > 0)
                    {
                        if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_8038") + " " + WMsg.MsgManager.GetMessage("M_8037"), oTools.ApplicationName,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            frmHelpGrid oHelpGrd = new frmHelpGrid(WMsg.MsgManager.GetMessage("M_8038"), oRes);
                            oHelpGrd.ShowDialog();
                        }
                    }
                }


                // The wait cursor is set again for the two task queries that follow.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                
                if (strFilter.Length > 0)
                {
                    string strNames = string.Empty;
                    string strJoin = string.Empty;
                    // Finds the custom characteristics defined for task objects (OBJ_TYPE = 1) on
                    // classes linked to the genealogy key of any task that now holds one of the
                    // successfully linked documents.
                    SQLQ[0] = "*, SELECT CM.CHAR_ID,COT.FIELD_NAME,CCM.TABLE_ID FROM CUSTOM_CLASS_CHAR_MSTR CM " +
                        " INNER JOIN CUSTOM_CHAR_MSTR CCM ON CCM.CHAR_ID=CM.CHAR_ID " +
                        " INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COCL ON COCL.CLASS_ID=CM.CLASS_ID " +
                        " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COCL.FIELD_OBJECT_TYPE" +
                        " WHERE " + 
                        "  OBJ_TYPE =1 AND EXISTS " +
                        "( SELECT DISTINCT WD.GENO_KEY FROM ALRARO_DETAILS WD " +
                        " INNER JOIN ALRARO_OBJECTS WO ON WO.TASK_ID=WD.TASK_ID " +
                        " AND WD.TASK_REVNO=WO.TASK_REV_NO " +
                        " INNER JOIN DOC_INFO DI ON DI.IDOC_ID=WO.OBJECT_ID AND WO.OBJECT_TYPE=0 " +
                        " WHERE (" + strFilter + " ) AND  " +
                        " COCL.OBJ_TYPE_ID =WD.GENO_KEY)";

                    IReturn = oTools.GetData(oTools.Native, SQLQ, ref oDsChar, ref strError);
                    // A failure here still returns 1, because the linking itself has already been
                    // done.
                    if (!(IReturn == 1 && oDsChar != null) || oDsChar.Tables.Count == 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_8039"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return 1;
                    }

                    if (oDsChar.Tables[0].Rows.Count > 0)
                    {
                        // Each characteristic adds one selected column. FIELD_NAME values A and B
                        // give ", CUSTOM_TASK_CHAR_DETAILS.A, CUSTOM_TASK_CHAR_DETAILS.B". The
                        // Contains check makes sure the detail table is joined only once.
                        for (int ColCount = 0; ColCount < oDsChar.Tables[0].Rows.Count; ColCount++)
                        {
                            strNames = strNames + ", CUSTOM_TASK_CHAR_DETAILS." 
                                + oDsChar.Tables[0].Rows[ColCount]["FIELD_NAME"].ToString();
                            if (!strJoin.Contains(" CUSTOM_TASK_CHAR_DETAILS"))
                            {
                                strJoin = strJoin + " LEFT JOIN  CUSTOM_TASK_CHAR_DETAILS ON " +
                                    " WD.TASK_ID = CUSTOM_TASK_CHAR_DETAILS.OBJECT_ID AND " +
                                    " WD.TASK_REVNO= CUSTOM_TASK_CHAR_DETAILS.OBJECT_REV_NO " +
                                    " AND  CUSTOM_TASK_CHAR_DETAILS.OBJECT_TYPE=1";
                            }
                        }
                    }

                    // SQLQ is replaced by a one-element array, so only the task query is sent.
                    SQLQ = new string[1];
                    // HAS_WF is 1 when the task has its own workflow run, 2 when one of its
                    // documents linked with LINK_TYPE 0 has a run, and 3 otherwise. T_ORGIN_NAME
                    // takes the customer, vendor, other unit or discipline name for DOC_ORGIN_CODE
                    // 0, 1, 2 or 3, and an empty string for any other code.
                    SQLQ[0] = "*,SELECT DISTINCT WD.TASK_NAME T_TASK_NAME,WD.TASK_ID,WD.TASK_CODE T_TASK_CODE,WD.GENO_KEY T_GENO_KEY, "
                            + "  WD.DOC_GENO_KEY T_DOC_GENO_KEY,PM.ORDER_NO  ,WD.TASK_REVNO,WD.STATUS T_TASK_STATUS,WH.ORDER_ID,G1.GENEALOGY_STRING AS T_GENEALOGY_STRING  "
                            + ",G2.GENEALOGY_STRING AS DOC_GENEALOGY_STRING,WD.DOC_NO T_DOC_NO,WD.SHEET_NO T_SHEET_NO,WD.CLIENT_DOC_NO T_CLIENT_DOC_NO,WD.VENDOR_DOC_NO T_VENDOR_DOC_NO  "
                            + ",WD.WF_TEAM_ID T_WF_TEAM_ID,WF_TEAM_NAME T_WF_TEAM_NAME,WD.REMARKS T_REMARKS  ,WD.APR_REQ_CODE T_APR_REQ_CODE ,ARC.APR_REQ_DESC T_APR_REQ_DESC "
                            + ",WD.REMARKS T_REMARKS,WD.TASK_CODE,DOM.DESCR  T_ORIGIN_DESC,WD.DOC_ORGIN_CODE T_DOC_ORGIN_CODE,WD.ORGIN_NAME_CODE AS T_ORGIN_NAME_CODE  "
                            + ",CASE WD.DOC_ORGIN_CODE WHEN 0 THEN  CM.NAME  WHEN 2 THEN OM.OTHER_UNIT_NAME   WHEN 3 THEN  DM.DISPLN_NAME WHEN 1 THEN  VM.VENDOR_NAME  ELSE  ''  END "
                            + " T_ORGIN_NAME  ,WD.SYSTEM_ID SYSTEM_ID,WD.AREACODE_ID,WD.ALRARO_ID  T_ALRARO_ID,WD.IS_SUMMARY   ,CASE WHEN ISNULL(WR.OBJECT_ID ,0) >0 THEN 1 "
                            + " ELSE CASE WHEN ISNULL(A.DOC_HAS_WF,0)>0 THEN 2 ELSE 3  END END HAS_WF "
                            + strNames
                            + " FROM ALRARO_DETAILS WD "
                            + " INNER JOIN ALRARO_OBJECTS WO ON WO.TASK_ID=WD.TASK_ID AND WD.TASK_REVNO=WO.TASK_REV_NO "
                            + "  INNER JOIN DOC_INFO DI ON DI.IDOC_ID=WO.OBJECT_ID AND WO.OBJECT_TYPE=0 "
                            + "  INNER JOIN GENEALOGY G1 ON G1.GENO_KEY=WD.GENO_KEY  "
                            + "  LEFT JOIN GENEALOGY G2 ON G2.GENO_KEY=WD.DOC_GENO_KEY "
                            + "  LEFT JOIN ALRARO_HEADER WH ON WH.ALRARO_ID=WD.ALRARO_ID "
                            + "  LEFT JOIN ORDER_MASTER PM ON PM.ORDER_ID=WH.ORDER_ID "
                            + "  LEFT JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID=WD.WF_TEAM_ID "
                            + "  LEFT JOIN DOC_APR_REQ_CODES_MSTR ARC ON ARC.APR_REQ_CODE=WD.APR_REQ_CODE  "
                            + "  LEFT JOIN DOC_ORG_MSTR DOM ON DOM.ID=WD.DOC_ORGIN_CODE  "
                            + "  LEFT JOIN CUSTOMER_MSTR CM ON WD.DOC_ORGIN_CODE=0 AND CM.CUSTOMER_CODE=WD.ORGIN_NAME_CODE  "
                            + "  LEFT JOIN VENDOR_HDR_MST VM ON WD.DOC_ORGIN_CODE=1 AND VM.VENDOR_CODE=WD.ORGIN_NAME_CODE  "
                            + "  LEFT JOIN OTHUNIT_HDR_MSTR OM ON WD.DOC_ORGIN_CODE=2 AND OM.OTHER_UNIT_CODE=WD.ORGIN_NAME_CODE  "
                            + "  LEFT JOIN DISCIPLINE_MSTR DM ON WD.DOC_ORGIN_CODE=3 AND DM.DISPLN_CODE=WD.ORGIN_NAME_CODE  "
                            + "  LEFT JOIN WF_RUN WR ON WR.OBJECT_TYPE = 'TSK' AND WD.TASK_ID=WR.OBJECT_ID "
                            + "  LEFT JOIN (SELECT WO.TASK_ID,COUNT(*) DOC_HAS_WF FROM WF_RUN WRD "
                            + "  INNER JOIN ALRARO_OBJECTS WO ON WO.OBJECT_TYPE=0 AND WRD.OBJECT_ID= WO.OBJECT_ID"
                            + "  WHERE WRD.OBJECT_TYPE = 'DOC'  AND WO.LINK_TYPE = 0   GROUP BY WO.TASK_ID  "
                            + "  )A  ON A.TASK_ID=WD.TASK_ID "
                            +  strJoin
                            + " WHERE " + strFilter; ;

                    // The cursor is reset right after the query because a message or the bulk form
                    // may be shown next.
                    IReturn = oTools.GetData(oTools.Native, SQLQ, ref oDsChar, ref strError);
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    if (!(IReturn == 1 && oDsChar != null && oDsChar.Tables.Count != 0) || oDsChar.Tables[0].Rows.Count == 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_8039"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        if (oDsChar != null && oDsChar.Tables.Count > 0)
                        {
                            // A COMMENT column is added when the query does not return one, ahead
                            // of showing the rows in the bulk adding form.
                            if (!oDsChar.Tables[0].Columns.Contains("COMMENT")) oDsChar.Tables[0].Columns.Add("COMMENT", typeof(string));

                            // A message setting of 1 skips the bulk task form and returns right
                            // away.
                            if (IMessage == 1)
                            {
                                return 1; 
                            }
                            else
                            {
                                 // The form gets the shared tools and the task rows, including the
                                 // dynamic characteristic columns.
                                 frmBulkTasksAdding oFrm = new frmBulkTasksAdding(ref oTools, oDsChar);
                                 oFrm.ShowDialog();
                            }
                        }
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                // Any exception returns -1 without showing a message. The finally block still
                // restores the cursor.
                return -1;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // Only locals are cleared here. The caller's oDtDocs, passed by ref, is left
                // unchanged.
                SQLQ = null;
                oDS = null;
                oDsChar = null;
                oDtResults = null;
            }
        }
    }
}

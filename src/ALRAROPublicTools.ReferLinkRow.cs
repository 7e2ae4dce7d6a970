/*
 * Links a posted document row to a task in an ALRARO schedule, or creates a new task for it when
 * the search finds no task. Refer_Link_Doc first checks the row's mapping settings. For a custom
 * characteristic, it also reads the document's custom value. It then sends one batched query: the
 * first table holds the candidate tasks, and the second holds every task that shares the document
 * number. Each candidate is checked, and those that pass are copied aside. With no candidates it
 * creates a task from the default task settings; otherwise it may update the document's page data
 * and then connects the document to each passing task. Rejections write a message into the row's
 * COMMENT and STATUS columns, and the return value is 1, 0 or -1.
 */
using System;
using System.Linq;
using System.Data;
using Shared;
using WMsg;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        /// <summary>
        /// BASED_ON values at or below zero pick a built-in document field to match on. A positive
        /// BASED_ON is used as a characteristic id: it is placed in CHAR_ID filters in the SQL
        /// built below.
        /// </summary>
        private const int MAP_ON_DOCUMENT_NUMBER = -1;
        private const int MAP_ON_CLIENT_DOCUMENT_NUMBER = -2;
        private const int MAP_ON_VENDOR_DOCUMENT_NUMBER = -3;
        private const int MAP_ON_DOCUMENT_NUMBER_AND_SHEET_NUMBER = -4;
        /// <summary>
        /// Object type written into the custom characteristic queries, so that only task rows are
        /// matched or read.
        /// </summary>
        private const int OBJECT_TYPE_WBSTASK = 1;
        /// <summary>
        /// Compared against TASK_STATUS of each candidate in auto mode. A task in either status is
        /// rejected.
        /// </summary>
        private const int TASK_STATUS_PAUSED = 3;
        private const int TASK_STATUS_CLOSED = 4;

        /// <summary>
        /// Wraps a column name in T-SQL brackets and doubles any closing bracket inside it, so the
        /// name stays one identifier when built into SQL text. Example: the name a]b becomes
        /// [a]]b].
        /// </summary>
        private static string QuoteCustomFieldName(string sFieldName)
        {
            return "[" + sFieldName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns 1 when at least one task creation or document connection succeeded. Returns 0
        /// when a check fails or nothing succeeded, with the reason written to oDrDoc COMMENT.
        /// Returns -1 when the custom value query fails or any exception is thrown. oDrDoc is
        /// updated in place; its CUST_VAL column is filled here before later steps read it. oDtLOVs
        /// holds the document's selected list values and is read only when LOV_TYPE is 1.
        /// </summary>
        public int Refer_Link_Doc(ref DataRow oDrDoc, DataTable oDtLOVs)
        {
            
            
            string[] arrSQL = new string[1] ;
            string[] arrSelectedVal = null ;

            // Result of oTools.GetData. Only the value 1 is treated as success.
            int iReturnValue = 0;
            // dsResult first receives the custom value query. It is later replaced and reused to
            // hold the task schema sent to the gateway.
            DataSet dsResult = new DataSet();
      DataSet dsALRARODetails = new DataSet();
      // Cloned from the candidate table, so it keeps that table's columns. It collects only the
      // tasks that passed every check.
      DataTable dtPassedTask = new DataTable();
      DataRow drTask = null;

      int iAuto_Link = 0;
      int iBasedOn = 0;
      int iCharID = 0;
      int iOrderID = 0;
      // Set in the candidate loop when, under document number mapping, a task's sheet differs from
      // the document's. It is read when the new task's sheet number is chosen.
      bool bUpdateDocSheetNo = false;
      string sOrigCreationStatus = string.Empty;
      string sStrMsg = string.Empty;
      string sSQL = string.Empty;
      // Used three ways in turn: as the error text returned by GetData, as the JOIN clause of the
      // candidate query, and as error text from the document gateway calls.
      string sFromDB = string.Empty;
      string sTable = string.Empty;
      string sWhere = string.Empty;



      // Number of candidate tasks that passed every check. Zero means a new task is created; more
      // than one in auto mode fails as ambiguous.
      int iPostCount = 0;
      int iDefTskID = 0;
      int iRowCount = 0;
      // Counts successful creations or connections, despite its name. The final return depends
      // only on whether it is above zero.
      int iALRARO_ID = 0;
      DataRow[] drFilter = null;
      // Builds one line per candidate task in the form "name : reasons", with lines separated by
      // CRLF. The failure messages below use it as a prefix.
      string sValidTaskNames = string.Empty;
      string sPostNames = string.Empty;
      // Set to 1 when the current candidate fails any check, and reset to 0 at the start of each
      // task.
      int iPostTaskCount = 0;
      int iLOV_Type= 0;

      int iDT_Doc_WF_ID = 0;

      try
      {
        if (oDrDoc == null)
          return 0;

        // AUTO_TSK_LINK is 1 for auto linking and 2 for the manual mode named in the checks below.
        // It also decides LINK_TYPE later: 0 for auto, 1 otherwise.
        iAuto_Link = oTools.ConvertToInt(oDrDoc["AUTO_TSK_LINK"].ToString());
        iBasedOn = oTools.ConvertToInt(oDrDoc["BASED_ON"].ToString());
        iCharID = oTools.ConvertToInt(oDrDoc["TABLE_ID"].ToString());
        iOrderID = oTools.ConvertToInt(oDrDoc["ORDER_ID"].ToString());
        iDefTskID = oTools.ConvertToInt(oDrDoc["DEF_TSK_GENO"].ToString());
        iLOV_Type= oTools.ConvertToInt(oDrDoc["LOV_TYPE"].ToString());
        iDT_Doc_WF_ID = oTools.ConvertToInt(oDrDoc["DEF_TSK_WF_TEAM_ID"].ToString());

        // Every failure return writes this same message into STATUS, chosen by mode.
        if (iAuto_Link == 1)
          sOrigCreationStatus = MsgManager.GetMessage("M_8009");
        else
          sOrigCreationStatus = MsgManager.GetMessage("M_8010");
        

        #region Bailout Message
        if (iAuto_Link == 1 && oTools.ConvertToInt(oDrDoc["ORDER_ID"].ToString()) <= 0)
        {
          // Order id is mandatory when auto task link is ON
          oDrDoc["COMMENT"] = MsgManager.GetMessage("M_8011");
          oDrDoc["STATUS"] = sOrigCreationStatus ;
          return 0;
        }

        if (iAuto_Link == 2 && (iBasedOn == MAP_ON_DOCUMENT_NUMBER
                                || iBasedOn == MAP_ON_DOCUMENT_NUMBER_AND_SHEET_NUMBER))
        {
          // If Manual link then data combo should not have Document number or document number and sheet number
          oDrDoc["COMMENT"] = MsgManager.GetMessage("M_17176");
          oDrDoc["STATUS"] = sOrigCreationStatus;
          return 0;

        }

        // Client and vendor mapping need a value on the document. Otherwise the equality filter
        // built later would only match tasks with a blank number.
        if (iAuto_Link > 0 && iBasedOn == MAP_ON_CLIENT_DOCUMENT_NUMBER
                                && oDrDoc["CLIENT_DOC_NO"].ToString().Trim().Length == 0)
        {
          // Client doc number is blank
          oDrDoc["COMMENT"] = MsgManager.GetMessage("M_8013");
          oDrDoc["STATUS"] = sOrigCreationStatus;
          return 0;
        }

        if (iAuto_Link > 0 && iBasedOn == MAP_ON_VENDOR_DOCUMENT_NUMBER
                                && oDrDoc["VENDOR_DOC_NO"].ToString().Trim().Length == 0)
        {
          // Vendor doc number is blank
          oDrDoc["COMMENT"] = MsgManager.GetMessage("M_8014");
          oDrDoc["STATUS"] = sOrigCreationStatus;
          return 0;
        }

        // Custom characteristic mapping: the document must name the custom field and have a
        // positive TABLE_ID before its value can be read.
        if (iAuto_Link > 0 && iBasedOn > 0)
        {
          // In custom character case , check values field value should not be blank , column name should exists
          if (oDrDoc["FIELD_NAME"] == System.DBNull.Value 
              || oDrDoc["FIELD_NAME"].ToString().Length <= 0 || iCharID <= 0)
          {
            // Field name and character are mandatory
            oDrDoc["COMMENT"] = MsgManager.GetMessage("M_8015");
            oDrDoc["STATUS"] = sOrigCreationStatus;
            return 0;
          }

          // A list-type characteristic is matched on the selected values in oDtLOVs, so an empty
          // selection cannot be matched.
          if (iLOV_Type == 1)
          {
            if (oDtLOVs == null || oDtLOVs.Rows.Count == 0)
            {
              oDrDoc["COMMENT"] = oDrDoc["CHAR_NAME"] + " " + MsgManager.GetMessage("M_8016");
              oDrDoc["STATUS"] = sOrigCreationStatus;
              return 0;
            }
          }

          sFromDB = string.Empty;
          arrSQL = new string[1];
          // Reads the named custom field of this document (OBJECT_TYPE 0) as text, so that any
          // field type can be compared as a string. The result is stored in CUST_VAL.
          arrSQL[0] = "*, SELECT CONVERT(VARCHAR(MAX)," + QuoteCustomFieldName(oDrDoc["FIELD_NAME"].ToString()) + ") AS CUST_VAL FROM CUSTOM_DOC_CHAR_DETAILS WHERE OBJECT_ID=" + oTools.ConvertToInt(oDrDoc["IDOC_ID"].ToString()).ToString() + " AND OBJECT_TYPE=0";
          iReturnValue = oTools.GetData(oTools.Native, arrSQL, ref dsResult, ref sFromDB);
          // Success needs a return of 1 and no error text in sFromDB. A blank or null value on a
          // found row fails with 0, while a failed query returns -1.
          if (iReturnValue == 1 && sFromDB.Trim().Length <= 0 && dsResult != null
              && dsResult.Tables.Count> 0)
          {

            if (dsResult.Tables[0].Rows.Count != 0 
              && dsResult.Tables[0].Rows[0]["CUST_VAL"]
              != System.DBNull.Value
              && dsResult.Tables[0].Rows[0]["CUST_VAL"]
              .ToString().Length > 0)
              oDrDoc["CUST_VAL"] = dsResult.Tables[0].Rows[0]["CUST_VAL"].ToString();
            else
            {
              oDrDoc["COMMENT"] = oDrDoc["CHAR_NAME"] + " " + MsgManager.GetMessage("M_8016");
              oDrDoc["STATUS"] = sOrigCreationStatus;
              return 0;
            }

          }
          else
          {

            oDrDoc["COMMENT"] = MsgManager.GetMessage("M_8015");
            oDrDoc["STATUS"] = sOrigCreationStatus;
            return -1;
          }

          
        }
        #endregion


        #region Criteria Match
        // Two queries by default: [0] holds the candidate tasks and [1] holds the rows with the
        // same document number. Queries [2] and [3] are added below only for a custom
        // characteristic with a default task.
        arrSQL = new string[2];

        // Summary rows and rows without a positive TASK_ID are excluded. The header join supplies
        // ORDER_ID, so the candidate loop can compare each task's order with the document's.
        sTable = "*, SELECT WD.TASK_ID," +
            "WD.TASK_NAME,WD.WF_TEAM_ID,WD.DOC_GENO_KEY,WD.STATUS AS TASK_STATUS," +
            "WH.ORDER_ID,WD.IS_DOCUMENTTASK,WD.SHEET_NO,WD.DOC_NO FROM ALRARO_DETAILS WD ";
        sFromDB = " LEFT JOIN ALRARO_HEADER WH ON WD.ALRARO_ID=WH.ALRARO_ID ";
        sWhere = " WHERE  WD.TASK_ID>0  and IS_SUMMARY=0 ";
        // For a negative BASED_ON, exactly one of these equality filters is added. Document number
        // plus sheet (-4) requires both fields to match.
        if (iBasedOn == MAP_ON_DOCUMENT_NUMBER)
        {
          sWhere = sWhere + " AND WD.DOC_NO= N'" + oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + "' ";
        }
        else if (iBasedOn == MAP_ON_CLIENT_DOCUMENT_NUMBER)
        {
          sWhere = sWhere + " AND WD.CLIENT_DOC_NO= N'" + oTools.CompileSQL(oDrDoc["CLIENT_DOC_NO"].ToString()) + "' ";
        }
        else if (iBasedOn == MAP_ON_VENDOR_DOCUMENT_NUMBER)
        {
          sWhere = sWhere + " AND WD.VENDOR_DOC_NO= N'" + oTools.CompileSQL(oDrDoc["VENDOR_DOC_NO"].ToString()) + "' ";
        }
        else if (iBasedOn == MAP_ON_DOCUMENT_NUMBER_AND_SHEET_NUMBER)
        {
          sWhere = sWhere + " AND WD.DOC_NO= N'" + oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + "'" +
              "  AND WD.SHEET_NO=  N'" + oTools.CompileSQL(oDrDoc["SHEET_NO"].ToString()) + "' ";
        }
        else
        {
          // Custom Char Value
          if (iCharID > 0 && iBasedOn > 0)
          {
            // Non-list characteristic: task characteristic rows are joined by task id and
            // revision. Auto mode compares the task's own custom field with the document's value.
            // Manual mode instead treats the document's custom value as a task document number.
            if (iLOV_Type != 1)
            {
              sFromDB = sFromDB + " INNER JOIN CUSTOM_TASK_CHAR_DETAILS AS TSK_CUSTOM " +
                "ON TSK_CUSTOM.OBJECT_ID=WD.TASK_ID AND TSK_CUSTOM.OBJECT_REV_NO=WD.TASK_REVNO ";
              if (iAuto_Link == 1)
                sWhere = sWhere + "  AND TSK_CUSTOM." + QuoteCustomFieldName(oDrDoc["FIELD_NAME"].ToString()) + " =  N'" + oTools.CompileSQL(oDrDoc["CUST_VAL"].ToString()) + "' AND TSK_CUSTOM.OBJECT_TYPE=" + OBJECT_TYPE_WBSTASK.ToString();
              else
                sWhere = sWhere + "  AND WD.DOC_NO  =  N'" + oTools.CompileSQL(oDrDoc["CUST_VAL"].ToString()) + "'";

            }
            else
            {
              // Joins the document's selected list values into one comma-separated string, in
              // oDtLOVs row order.
              string sCustomText = string.Empty;
              for (int irow = 0; irow < oDtLOVs.Rows.Count; irow++)
              {
                if (sCustomText.Length > 0)
                  sCustomText = sCustomText + ",";

                sCustomText = sCustomText + oDtLOVs.Rows[irow]["LOV_VALUE"].ToString();

              }

              // For each task, the subquery builds a comma list of its list values for this
              // characteristic, sorted by LOV_VALUE; STUFF removes the leading comma. A task
              // matches only when its whole list equals sCustomText. Example: rows A then B give
              // "A,B", which matches a task holding B and A. Because the SQL side is sorted,
              // oDtLOVs must list the values in the same order for a match.
              sFromDB = sFromDB + "INNER JOIN " +
              "(  SELECT * FROM" +
              "(  SELECT DISTINCT OBJECT_TYPE,OBJECT_ID,OBJECT_REV_NO, CHAR_ID,  " +

              "STUFF((SELECT ','+ CONVERT(VARCHAR(MAX),LM.LOV_VALUE) " +
              " FROM CUSTOM_OBJECT_CHAR_LOV_VALUES C2 " +
              "  INNER JOIN CUSTOM_LOV_MSTR LM ON LM.CHAR_ID=C2.CHAR_ID AND " +
              " LM.LOV_ID=C2.LOV_ID " +
              " WHERE C2.CHAR_ID=C1.CHAR_ID " +
              "  AND C2.OBJECT_TYPE =C1.OBJECT_TYPE" +
              "  AND C2.OBJECT_ID=C1.OBJECT_ID" +
              "  AND C2.OBJECT_REV_NO=C1.OBJECT_REV_NO " +
              "ORDER BY  LM.LOV_VALUE " +
              "  FOR XML PATH('') ),1,1,'') AS LOV_VALUE " +

              "FROM CUSTOM_OBJECT_CHAR_LOV_VALUES C1 " +
              "  WHERE " +
              "  C1.CHAR_ID=" + iBasedOn.ToString() + " AND OBJECT_TYPE=" + OBJECT_TYPE_WBSTASK.ToString() +
              " ) A " +

              " WHERE A.LOV_VALUE =  N'" + oTools.CompileSQL(sCustomText) + "' " +
              " AND CHAR_ID = " + iBasedOn.ToString() + " AND OBJECT_TYPE=" + OBJECT_TYPE_WBSTASK.ToString() + "  )" +
              "LOV ON WD.TASK_ID=LOV.OBJECT_ID AND WD.TASK_REVNO=LOV.OBJECT_REV_NO ";
            }
            // Only with a default task: [2] checks that this characteristic belongs to a class
            // linked to the default task type. [3] reads the default task's document flag, page
            // genealogy key and workflow team, which are used when a new task is built.
            if (iDefTskID > 0)
            {
              arrSQL = new string[4];
              arrSQL[2
                ] = "*,SELECT CCM.* FROM CUSTOM_CLASS_CHAR_MSTR " +
                " CCM  INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK " +
                " COCL ON COCL.CLASS_ID=CCM.CLASS_ID  WHERE COCL.OBJ_TYPE =" + OBJECT_TYPE_WBSTASK.ToString() +
                " AND CCM.CHAR_ID=" + iBasedOn.ToString() +
                "  AND COCL.OBJ_TYPE_ID =" + iDefTskID.ToString();
              arrSQL[3
                ] = "*,SELECT  DPT.IS_DOCUMENT_TASK,DPT.DEF_DOC_GENO_KEY ,DPT.WORK_FLOW_TEAM_ID  FROM " +
                    "DP_LEVEL_TASK  DPT  WHERE GENO_KEY =" + iDefTskID.ToString();

            }
          }
        }


        // In auto mode a task only counts when its ALRARO belongs to the document's order.
        if (iAuto_Link == 1)
        {
          sWhere = sWhere + " AND WH.ORDER_ID = " + iOrderID.ToString();
        }


        // Query [0] is the column list, then the joins, then the accumulated filters.
        arrSQL[0] = sTable + sFromDB + sWhere;

        //Check whether task there with document number and sheet number exists within the ALRARO
        // Post Test - This is to restrict user to enable auto task creation from post when documentnumber and sheet number is given and that task level exists
        if (iAuto_Link == 1)
          arrSQL[1] = "*,Select TASK_ID,DOC_NO,SHEET_NO" +
              " FROM ALRARO_DETAILS WHERE DOC_NO= N'" + oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + "'";
        else
          arrSQL[1] = "*,Select TASK_ID,DOC_NO,SHEET_NO " +
              "FROM ALRARO_DETAILS WHERE DOC_NO= N'" + oTools.CompileSQL(oDrDoc["CUST_VAL"].ToString()) + "'";


        // All queries go in one call. The tables come back in array order: [0] candidates, [1]
        // document rows, and optionally [2] and [3].
        iReturnValue = oTools.GetData(oTools.Native, arrSQL, ref dsALRARODetails, ref sFromDB);


        if (iReturnValue != 1)
        {
          oDrDoc["COMMENT"] = MsgManager.GetMessage("M_8018");
          oDrDoc["STATUS"] = sOrigCreationStatus;
          return 0;
        }

        // Each candidate is checked independently. Its reasons are appended to sValidTaskNames,
        // and it is kept only if no check sets iPostTaskCount. Example: T1 closed and T2 on
        // another order gives "T1 :  <M_8019 text>", then CRLF, then "T2 :  <M_8026 text>".
        iPostTaskCount = 0;
        if (iReturnValue == 1 && dsALRARODetails != null 
          && dsALRARODetails.Tables.Count != 0 
          && dsALRARODetails.Tables[0].Rows.Count != 0)
        {
          dtPassedTask = dsALRARODetails.Tables[0].Clone();
          for (int iRow = 0; iRow < dsALRARODetails.Tables[0].Rows.Count; iRow++) //tasks
          {
            iPostTaskCount = 0;
            drTask = dsALRARODetails.Tables[0].Rows[iRow];

            if (sValidTaskNames.Length > 0)
              sValidTaskNames = sValidTaskNames + "\r\n";

            sValidTaskNames = sValidTaskNames + drTask["TASK_NAME"].ToString() + " : ";

            // Status, order and document number checks run only in auto mode. Manual mode relies
            // on the order check and duplicate checks that follow.
            if (iAuto_Link == 1)
            {
              iRowCount = oTools.ConvertToInt(drTask["TASK_STATUS"].ToString());

              #region Check Whether Already Closed
              if (iRowCount == TASK_STATUS_CLOSED)
              {
                iPostTaskCount = 1;
                sValidTaskNames = sValidTaskNames + " " + MsgManager.GetMessage("M_8019");

              }
              #endregion

              #region Check Whether Abeyance
              if (iRowCount == TASK_STATUS_PAUSED)
              {
                iPostTaskCount = 1;
                sValidTaskNames = sValidTaskNames + " " + MsgManager.GetMessage("M_8020");

              }
              #endregion

              if (oTools.ConvertToInt(drTask["ORDER_ID"].ToString()) <= 0)
              {
                iPostTaskCount = 1;
                sValidTaskNames = sValidTaskNames + " " + MsgManager.GetMessage("M_8023");
              }

              // A task with a blank DOC_NO passes this check. Document numbers are compared
              // without case, while sheet numbers below must match exactly.
              if (drTask["DOC_NO"].ToString().Trim().Length > 0)
              {
                if (drTask["DOC_NO"].ToString().ToUpper() != oDrDoc["DOC_NO"].ToString().ToUpper())
                {
                  iPostTaskCount = 1;
                  sValidTaskNames = sValidTaskNames + " " + MsgManager.GetMessage("M_8024");
                }
                else
                {
                  if (drTask["SHEET_NO"].ToString().Trim().Length > 0)
                  {
                    if (drTask["SHEET_NO"].ToString() != oDrDoc["SHEET_NO"].ToString())
                    {
                        if (iBasedOn == MAP_ON_DOCUMENT_NUMBER)
                            bUpdateDocSheetNo = true;

                        iPostTaskCount = 1;
                        sValidTaskNames = sValidTaskNames + " " + MsgManager.GetMessage("M_8025");

                    }
                  }
                }
              }
            }
            
            #region Criteria Match for refer link of doc
            // Runs in both modes whenever the document has an order. The values are compared as
            // strings, so "5" and "05" differ.
            if (oTools.ConvertToInt(oDrDoc["ORDER_ID"].ToString()) > 0 
              && drTask["ORDER_ID"].ToString() != oDrDoc["ORDER_ID"].ToString())
            {
              iPostTaskCount = 1;
              sValidTaskNames = sValidTaskNames + " " + MsgManager.GetMessage("M_8026");
            }
            #endregion

            #region Document has other tasks but sheet number blank
            //Document has other tasks but sheet number is not blank
            if (dsALRARODetails.Tables[1].Rows.Count > 0)
            {
              try
              {
                drFilter = dsALRARODetails.Tables[1].Select("DOC_NO='" + 
                  oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + 
                  "' AND (SHEET_NO is NULL OR SHEET_NO='') AND TASK_ID <> " + drTask["TASK_ID"].ToString());
                if (drFilter.Length != 0)
                {
                  oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8027");
                  oDrDoc["STATUS"] = sOrigCreationStatus;
                  return 0;
                }
                drFilter = dsALRARODetails.Tables[1].Select("DOC_NO='" + 
                  oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + 
                  "' AND SHEET_NO ='" + 
                  oTools.CompileSQL(oDrDoc["SHEET_NO"].ToString()) + 
                  "' AND TASK_ID <> " + drTask["TASK_ID"].ToString());
                if (drFilter.Length != 0)
                {
                  oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8028");
                  oDrDoc["STATUS"] = sOrigCreationStatus;
                  return 0;
                }
              }
              catch (Exception Ex)
              {
              }
            }
            #endregion

            // Lists the name of every candidate, passed or not. It is only shown in the ambiguous
            // auto-mode message.
            if (sPostNames.Length > 0)
              sPostNames = sPostNames + ",";

            sPostNames = sPostNames + drTask["TASK_NAME"].ToString();

            // A task that passed is copied into dtPassedTask; ImportRow keeps its values without
            // tying it to the source table.
            if (iPostTaskCount == 0)
            {
              iPostCount++;
              dtPassedTask.ImportRow(drTask);
            }

          }//End of task loop
        }


        // Auto mode must resolve to a single task. Manual mode may connect the document to several
        // passing tasks.
        if (iAuto_Link == 1 && iPostCount > 1)
        {
          sValidTaskNames = sValidTaskNames + " " + MsgManager.GetMessage("M_8029") + " " + sPostNames;
          iPostTaskCount = 1;
          oDrDoc["COMMENT"] = sValidTaskNames;
          oDrDoc["STATUS"] = sOrigCreationStatus;
          return 0;
        }

        // Candidates existed but all were rejected, so the gathered reasons become the comment. A
        // new task is created only when the search found no candidates at all.
        if (dsALRARODetails.Tables[0].Rows.Count > 0 && iPostCount == 0)
        {
          oDrDoc["COMMENT"] = sValidTaskNames;
          oDrDoc["STATUS"] = sOrigCreationStatus;
          return 0;
        }
        
        #endregion

        

        // Second phase: create a new task when nothing passed, otherwise connect the document to
        // each passed task.
        drFilter = null;
        sStrMsg = string.Empty;
        dsResult = new DataSet();
        DataRow drMain = null;
        DataRow drTaskItem = null;
        DataRow drTaskProperties = null;
        Nucleus_GateWay.cWorkBreakdownStructure objALRARO = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
        // Numbers the PROCESS_ID of each connection request in the linking loop, starting at 1.
        int iProcessCounter = 0;
        //Create new task or create new linkage
        if (iPostCount == 0)
        {
          

          if (iAuto_Link == 1)
          {
            #region Document number and sheet number check
            // Before creating a task in auto mode, any row already using this document number with
            // a blank sheet, or with the same sheet, blocks creation. No task is excluded here
            // because none has been chosen.
            if (dsALRARODetails.Tables[1].Rows.Count > 0)
            {
              drFilter = dsALRARODetails.Tables[1].Select("DOC_NO='" + oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + "' AND (SHEET_NO is NULL OR SHEET_NO='')");
              if (drFilter.Length != 0)
              {
                oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8027");
                oDrDoc["STATUS"] = sOrigCreationStatus;
                return 0;
              }
              drFilter = dsALRARODetails.Tables[1].Select("DOC_NO='" + 
                    oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + 
                    "' AND SHEET_NO ='" + 
                    oTools.CompileSQL(oDrDoc["SHEET_NO"].ToString()) + "'");
              if (drFilter.Length != 0)
              {
                oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8028");
                oDrDoc["STATUS"] = sOrigCreationStatus;
                return 0;
              }
            }
            
            

            #endregion
          }

          

          
          
          
          

          //Common Business checks
          if (iDefTskID <= 0)
          {
            // A new task is built from the default task key, so creation cannot proceed without
            // one.
            oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8030");
            oDrDoc["STATUS"] = sOrigCreationStatus;
            return 0;
          }

          if (iBasedOn > 0) //Custom char
          {
            // Table [2] exists only when the default task query was added. An empty or missing
            // table means the characteristic is not in the default task's class.
            if (dsALRARODetails.Tables.Count < 3 || dsALRARODetails.Tables[2].Rows.Count == 0)
            {
              oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8031") + oDrDoc["CHAR_NAME"].ToString();
              oDrDoc["STATUS"] = sOrigCreationStatus;
              return 0;
            }
          }


          if (iOrderID <= 0)
          {
            oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8032");
            oDrDoc["STATUS"] = sOrigCreationStatus;
            return 0;

          }

          if (oTools.ConvertToInt(oDrDoc["ALRARO_ID"].ToString()) <= 0)
          {
            oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8033");
            oDrDoc["STATUS"] = sOrigCreationStatus;
            return 0;
          }


          //Get schema for task
          if (objALRARO.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.CREATE, ref dsResult, ref sStrMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
            throw new Exception(sStrMsg);
            

          // Main and link rows come from the CREATE schema returned into dsResult, and are paired
          // through PROCESS_ID 1.
          drTaskItem = null;
          drMain = null;

          //Base oon Link
          drTaskItem = dsResult.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow(); //Link with task
          drMain = dsResult.Tables["INPUT_MAIN"].NewRow(); //Create the task/post onto the task

          #region Task Details - Save Common values given in posted document
          drMain["PROCESS_ID"] = 1;
          drTaskItem["PROCESS_ID"] = 1;
          // The new task goes into the ALRARO named on the document, as revision 0.
          drMain["ALRARO_ID"] = oDrDoc["ALRARO_ID"].ToString();
          drMain["TASK_REVNO"] = 0;

          // Task name is the document description, or the document number when the description is blank
          if (oDrDoc["DOC_DESCRIPTION"] != System.DBNull.Value && oDrDoc["DOC_DESCRIPTION"].ToString().Length > 0)
            drMain["TASK_NAME"] = oDrDoc["DOC_DESCRIPTION"].ToString();
          else
            drMain["TASK_NAME"] = oDrDoc["DOC_NO"].ToString();
          // The default task key becomes the new task's genealogy key. The same value is used as
          // OBJECT_ID for the custom property rows below.
          drMain["GENO_KEY"] = iDefTskID;
          drMain["PRIORITY"] = 0;

          // Built-in field mapping always creates a document task. Auto mode uses the document's
          // own page genealogy. Manual mode prefers the default task's page genealogy when it is
          // positive.
          if (iBasedOn < 0)
          {
            drMain["IS_DOCUMENTTASK"] = 1;

            if (iAuto_Link == 1)
            {
              //By default the task will have the page genealogy key
              drMain["DOC_GENO_KEY"] = oDrDoc["GENO_KEY"].ToString();

              // The workflow team from DEF_TSK_WF_TEAM_ID is used only when the document has none.
              // The check at the end of this block may then replace it.
              if (oTools.ConvertToInt(oDrDoc["DOC_WF_TEAM_ID"].ToString()) == 0
                  && iDT_Doc_WF_ID > 0)
              {
                drMain["WF_TEAM_ID"] = iDT_Doc_WF_ID;
              }

            }
            else
            {
              if (dsALRARODetails.Tables.Count > 2 && dsALRARODetails.Tables[3].Rows.Count > 0
              && oTools.ConvertToInt(dsALRARODetails.Tables[3].Rows[0]["DEF_DOC_GENO_KEY"].ToString()) > 0)
              {
                drMain["DOC_GENO_KEY"] = dsALRARODetails.Tables[3].Rows[0]["DEF_DOC_GENO_KEY"].ToString();//Default page genealogy
            }
            else
            {
              drMain["DOC_GENO_KEY"] = oDrDoc["GENO_KEY"].ToString();
            }
            }



          }
          else if (iBasedOn > 0)
          {
            // Characteristic mapping creates a document task only when the default task is flagged
            // as one. In manual mode it also needs a positive default page genealogy; otherwise
            // the flag is reset to 0.
            if (dsALRARODetails.Tables.Count > 2 && dsALRARODetails.Tables[3].Rows.Count > 0
              && oTools.ConvertToInt(dsALRARODetails.Tables[3].Rows[0]["IS_DOCUMENT_TASK"].ToString()) == 1)
            {
              drMain["IS_DOCUMENTTASK"] = 1;

              if (iAuto_Link == 1)
                drMain["DOC_GENO_KEY"] = oDrDoc["GENO_KEY"].ToString();
              else
              {
                if (oTools.ConvertToInt(dsALRARODetails.Tables[3].Rows[0]["DEF_DOC_GENO_KEY"].ToString()) > 0)
                {
                  drMain["DOC_GENO_KEY"] = dsALRARODetails.Tables[3].Rows[0]["DEF_DOC_GENO_KEY"].ToString();//Default page genealogy
                }
                else
                {
                  drMain["IS_DOCUMENTTASK"] = 0;
                }
              }
            }
            else
            {
              drMain["IS_DOCUMENTTASK"] = 0;
            }
          }

          // Runs after the workflow team assignments above. When the default task has a positive
          // team and the document has none, this value wins over DEF_TSK_WF_TEAM_ID.
          if (dsALRARODetails.Tables.Count > 2 && dsALRARODetails.Tables[3].Rows.Count > 0
              && oTools.ConvertToInt(dsALRARODetails.Tables[3].Rows[0]["WORK_FLOW_TEAM_ID"].ToString()) > 0
              && oTools.ConvertToInt(oDrDoc["DOC_WF_TEAM_ID"].ToString()) == 0)
          {
            drMain["WF_TEAM_ID"] = dsALRARODetails.Tables[3].Rows[0]["WORK_FLOW_TEAM_ID"].ToString();
          }

          // New tasks get weight 1, a duration of 1, and no milestone or custom schedule.
          drMain["CUST_WEIGHTAGE"] = 1;
          drMain["BUDGETED_DURATION"] = 1;
          drMain["IS_MILESTONE"] = 0;
          drMain["IS_CUST_SCH"] = 0;


          //Postdoc is based on doc number or doc number and sheet number
          //Get the sheet number
          //Set page detail of the task based on the post doc only
          if (iBasedOn == MAP_ON_DOCUMENT_NUMBER)
          {
            // The sheet number is copied only when a candidate's sheet was flagged as different
            // under document number mapping.
            drMain["DOC_NO"] = oDrDoc["DOC_NO"].ToString();
            if (bUpdateDocSheetNo)
            {
              drMain["SHEET_NO"] = oDrDoc["SHEET_NO"].ToString();
            }
          }

          // This chain is separate from the block above. Each mapping copies only the field it
          // matched on.
          if (iBasedOn == MAP_ON_DOCUMENT_NUMBER_AND_SHEET_NUMBER)
          {
            drMain["DOC_NO"] = oDrDoc["DOC_NO"].ToString();
            drMain["SHEET_NO"] = oDrDoc["SHEET_NO"].ToString();
          }
          else if (iBasedOn == MAP_ON_CLIENT_DOCUMENT_NUMBER)
          {
            //Get the document number
            drMain["CLIENT_DOC_NO"] = oDrDoc["CLIENT_DOC_NO"].ToString();
          }
          else if (iBasedOn == MAP_ON_VENDOR_DOCUMENT_NUMBER)
          {
            //Document number
            drMain["VENDOR_DOC_NO"] = oDrDoc["VENDOR_DOC_NO"].ToString();
          }



          #endregion

          // An exception while adding the main row is caught, and the link row and ManageTask
          // still follow.
          try
          {
            dsResult.Tables["INPUT_MAIN"].Rows.Add(drMain);
          }
          catch(Exception Ex)
          { 
          
          }


          #region Task Detail Properties - Item Relation added
          // Auto links use LINK_TYPE 0 and manual links use 1. OBJECT_TYPE 0 marks the linked
          // object as a document, as in the custom value query.
          drTaskItem["PROCESS_ID"] = 1;
          if (iAuto_Link == 1)
            drTaskItem["LINK_TYPE"] = 0;
          else
            drTaskItem["LINK_TYPE"] = 1;

          drTaskItem["OBJECT_ID"] = oDrDoc["IDOC_ID"];//Doc id
          drTaskItem["OBJECT_TYPE"] = 0;//Doc object
          drTaskItem["WEIGHTAGE"] = 1;
          dsResult.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Add(drTaskItem);
          #endregion


          #region Task Detail Properties - Custom Char added
          // Custom properties are written only for characteristic mapping. They are keyed by the
          // default task key with OBJECT_TYPE 10, using the document's field name.
          if (iCharID > 0 && iBasedOn > 0)
          {
            if (iLOV_Type == 1)
            {
              // Example: a CUST_VAL of "A,,B" yields one property row for A and one for B, because
              // empty entries are dropped.
              arrSelectedVal = oDrDoc["CUST_VAL"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

              if (arrSelectedVal.Length != 0)
              {

                foreach (string sValue in arrSelectedVal)
                {
                    drTaskProperties = dsResult.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                    drTaskProperties["PROCESS_ID"] = 1;
                    drTaskProperties["OBJECT_ID"] = iDefTskID;
                    drTaskProperties["OBJECT_TYPE"] = 10;
                    drTaskProperties["CHAR_FIELD"] = oDrDoc["FIELD_NAME"].ToString();
                    if ((oDrDoc["DATA_TYPE"].ToString().Trim() == "3") && ((!(oDrDoc["LOV_TYPE"].ToString().Trim() == "1")))  && (sValue.Length > 0))
                        drTaskProperties["CHAR_VALUE"] = Convert.ToDateTime(sValue).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                    else
                    drTaskProperties["CHAR_VALUE"] = sValue;
                    dsResult.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(drTaskProperties);
                }
              }
              else
              {
                // With no values, a single property row with an empty value is still added.
                drTaskProperties = dsResult.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                drTaskProperties["PROCESS_ID"] = 1;
                drTaskProperties["OBJECT_ID"] = iDefTskID;
                drTaskProperties["OBJECT_TYPE"] = 10;
                drTaskProperties["CHAR_FIELD"] = oDrDoc["FIELD_NAME"].ToString();
                drTaskProperties["CHAR_VALUE"] = string.Empty;
                dsResult.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(drTaskProperties);
              }
            }
            else
            {
              #region single value LOV,Number, Numeric and Text - Save only once
              drTaskProperties = dsResult.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
              drTaskProperties["PROCESS_ID"] = 1;
              drTaskProperties["OBJECT_ID"] = iDefTskID;
              drTaskProperties["OBJECT_TYPE"] = 10;
              drTaskProperties["CHAR_FIELD"] = oDrDoc["FIELD_NAME"].ToString();
              // DATA_TYPE "3" values are parsed by Convert.ToDateTime in the current culture and
              // rewritten as yyyy/MM/dd HH:mm. Text that cannot be parsed throws, and the outer
              // catch then returns -1.
              if ((oDrDoc["DATA_TYPE"].ToString().Trim() == "3") && ((!(oDrDoc["LOV_TYPE"].ToString().Trim() == "1")))  && (oDrDoc["CUST_VAL"].ToString().Length > 0))
                        drTaskProperties["CHAR_VALUE"] = Convert.ToDateTime(oDrDoc["CUST_VAL"].ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
              else
                         drTaskProperties["CHAR_VALUE"] = oDrDoc["CUST_VAL"].ToString();
              dsResult.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(drTaskProperties);
              // Sets every pending row in dsResult to Unchanged, including the main and link rows;
              // the list-type branch above does not do this.
              dsResult.AcceptChanges();
              #endregion
            }

            



          }

          #endregion

          // iALRARO_ID counts successful creations or links, and it decides the return value of 1.
          if (objALRARO.ManageTask(Shared.NucleusEnumerators.Task.Operations.CREATE, ref dsResult, ref sStrMsg) == Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
          {
            iALRARO_ID++;
          }
          else
          {
            // The gateway's message replaces the comment, and the method stops with 0.
            oDrDoc["COMMENT"] = sStrMsg;
            oDrDoc["STATUS"] = sOrigCreationStatus;
            return 0;
          }
        }
        else
        {
          //Schema
          if (objALRARO.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.CREATE_DOCUMENT_CONNECTION, ref dsResult, ref sStrMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
            throw new Exception(sStrMsg);


          #region For each record post
          // Tasks are connected one at a time. A return inside this loop leaves any earlier
          // connections and document updates already saved.
          for (int iTasks = 0; iTasks < dtPassedTask.Rows.Count; iTasks++)
          {
            drTask = dtPassedTask.Rows[iTasks];

            if (iAuto_Link == 1)
            {
              #region Check whether document number and sheet number already existing in the ALRARO
              //Check whether to check if the doc number and page already exists in the alraro in some other task.. 
              if (dsALRARODetails.Tables[1].Rows.Count > 0)
              {
                // Repeats the duplicate checks from the candidate loop for each chosen task,
                // excluding the task itself. Either match stops all remaining links.
                drFilter = dsALRARODetails.Tables[1].Select("DOC_NO='" + 
                    oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + 
                    "' AND (SHEET_NO is NULL OR SHEET_NO='')  AND TASK_ID <> " + drTask["TASK_ID"].ToString());
                if (drFilter.Length != 0)
                {
                  oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8027");
                  oDrDoc["STATUS"] = sOrigCreationStatus;
                  return 0;
                }
                drFilter = dsALRARODetails.Tables[1].Select("DOC_NO='" + 
                    oTools.CompileSQL(oDrDoc["DOC_NO"].ToString()) + 
                    "' AND SHEET_NO ='" + 
                    oTools.CompileSQL(oDrDoc["SHEET_NO"].ToString()) + 
                    "' AND TASK_ID <> " + drTask["TASK_ID"].ToString());
                if (drFilter.Length != 0)
                {
                  oDrDoc["COMMENT"] = sValidTaskNames + " " + MsgManager.GetMessage("M_8028");
                  oDrDoc["STATUS"] = sOrigCreationStatus;
                  return 0;
                }
              }
              #endregion
            }

            #region New IF Change
            // For a document task with a positive page genealogy key, the document takes the
            // task's key. For a document task with a positive workflow team, the document's own
            // team field is cleared. Both updates are made before the connection.
            bool bPageUpdate = false;
            bool bRevPageUpdate = false;
            if(oTools.ConvertToInt(drTask["IS_DOCUMENTTASK"].ToString()) == 1 
                    && !(drTask["DOC_GENO_KEY"].ToString().Trim().Equals("")) 
                    && oTools.ConvertToInt(drTask["DOC_GENO_KEY"].ToString().Trim())>0)
              bPageUpdate = true;
            
            
            if(oTools.ConvertToInt(drTask["IS_DOCUMENTTASK"].ToString()) == 1 
                    && drTask["WF_TEAM_ID"] != DBNull.Value 
                    && oTools.ConvertToInt(drTask["WF_TEAM_ID"].ToString()) >0)
              bRevPageUpdate = true;


            if((bPageUpdate || bRevPageUpdate))
            {
              DataSet dsDocuments = new DataSet();
              Nucleus_GateWay.cDocument objDoc = new Nucleus_GateWay.cDocument(ref oTools);
              Shared.NucleusEnumerators.ReturnCode_Nucleus iRetCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
              // Either gateway failure returns 0 and appends the gateway's text in sFromDB to the
              // message.
              iRetCode = objDoc.GetSchemaUpdateDocument(ref dsDocuments, ref sFromDB);
              if (iRetCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
              {
                objDoc = null;
                oDrDoc["COMMENT"] = MsgManager.GetMessage("M_5988") + sFromDB;
                oDrDoc["STATUS"] = sOrigCreationStatus;
                return 0;
              }
              DataRow DrDocUp = dsDocuments.Tables["INPUT_MAIN"].NewRow();
              DrDocUp["PROCESS_ID"] = 1;
              // Convert.ToInt32 throws on non-numeric text, and the outer catch then returns -1.
              DrDocUp["IDOC_ID"] = System.Convert.ToInt32(oDrDoc["IDOC_ID"].ToString().Trim());
              if (bPageUpdate)
                DrDocUp["GENO_KEY"] = oTools.ConvertToInt(drTask["DOC_GENO_KEY"].ToString().Trim());
              if(bRevPageUpdate)
                DrDocUp["DOC_WF_TEAM_ID"] = "";
              

              dsDocuments.Tables["INPUT_MAIN"].Rows.Add(DrDocUp);
              iRetCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
              iRetCode = objDoc.UpdateDocument(ref dsDocuments, ref sFromDB, false);
              if (iRetCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
              {
                objDoc = null;
                oDrDoc["COMMENT"] = MsgManager.GetMessage("M_4375") + sFromDB;
                oDrDoc["STATUS"] = sOrigCreationStatus;
                return 0;
              }
              objDoc = null;

            }
            #endregion

            #region Schema Set
            drTaskProperties = null;
            drTaskItem = null;
            drMain = null;
            
            drTaskProperties = dsResult.Tables["INPUT_TASK_DETAILS"].NewRow();
            drTaskItem = dsResult.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow();
            drMain = dsResult.Tables["INPUT_MAIN"].NewRow();

            // Each linked task gets its own PROCESS_ID so its main row and link row stay paired.
            // The schema tables are emptied first, so each call carries only this task's rows.
            dsResult.Tables["INPUT_MAIN"].Rows.Clear();
            dsResult.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Clear();
            // Example: the second passed task is sent with PROCESS_ID 2 in both its main and link
            // row.
            iProcessCounter++;

            drMain["PROCESS_ID"] = iProcessCounter;
            // Only TASK_ID identifies the existing task. The link row beside it names the document
            // to connect.
            drMain["TASK_ID"] = drTask["TASK_ID"];
            dsResult.Tables["INPUT_MAIN"].Rows.Add(drMain);

            drTaskItem["PROCESS_ID"] = iProcessCounter;
            if (iAuto_Link == 1)
              drTaskItem["LINK_TYPE"] = 0;
            else
              drTaskItem["LINK_TYPE"] = 1;
            drTaskItem["OBJECT_ID"] = oDrDoc["IDOC_ID"];//Doc id
            drTaskItem["OBJECT_TYPE"] = 0;//Doc object
            drTaskItem["WEIGHTAGE"] = 1;
            dsResult.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Add(drTaskItem);
            #endregion
            // On success, the document's genealogy is also assigned to the task; the text it
            // returns in sFromDB is not checked. On failure, the message is appended once to
            // COMMENT and the loop goes on. Example: with three tasks where the second fails, two
            // succeed and the method still returns 1.
            if (objALRARO.ManageTask(Shared.NucleusEnumerators.Task.Operations.CREATE_DOCUMENT_CONNECTION, ref dsResult, ref sStrMsg) == Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
            {
              iALRARO_ID++;
              Shared.IShowObjects oShowObj = oTools.oIShowObj;

              oShowObj.AssignDocumentGenealogyintoTask(oTools.ConvertToInt(drTask["TASK_ID"].ToString()), ref sFromDB);
            }
            else
            {
              if(!oDrDoc["COMMENT"].ToString().Contains(sStrMsg))
                oDrDoc["COMMENT"] = oDrDoc["COMMENT"].ToString() + sStrMsg;
              oDrDoc["STATUS"] = sOrigCreationStatus;
            }
          }
          #endregion
        }

        // Any success returns 1, even if other links in the loop failed and wrote a comment.
        if (iALRARO_ID > 0)
          return 1;
        else
          return 0;

        

      }
      catch (Exception Ex)
      {
        // Every exception ends here with -1. Its message is not written to the row, so COMMENT may
        // be unchanged.
        return -1;

      }
    }
  }
}

/*
 * Maps stored document attributes into the files of template-linked documents and tasks, writes
 * the updated files back and reports failures row by row. Upd_Template drives the work.
 * Check_Templates finds which of the caller's DOC and TSK objects have a document with a template.
 * For each returned row, Upd_Template may prompt through showMapTemplateMessage and resolves
 * workflow routing values, using Get_WFStageDtls when the object row has a WF_TEAM_ID. It then
 * copies the file to the temp folder, runs Synchronize_With_DocumentTemplate_OnRouting on it and
 * overwrites the stored file. Failures go to table 0 of the ref dataset oDsMappFailDtl and each
 * success adds a row to its table 1. Check_Templates and Upd_Template both leave a RowFilter set
 * on the DefaultView of the caller's object table when they return.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

using System.Globalization;

using WMsg;

using Shared;
using Nucleus_GateWay;
using FileManager;


namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns 1 whenever it finishes, including when no template-linked rows are found, and -1
        /// only when an exception escapes the main loop; outcomes for each object are reported
        /// through oDsMappFailDtl, not through the return value. iButtonSelection and
        /// bMappDisableTemp are both read and written, so the answer to one prompt and the fact
        /// that a prompt was accepted carry on to later rows and back to the caller. bIsChkInOnly
        /// is only a starting value: a row's IS_ROUTING_REQ of 1 or 0 overrides it, and the
        /// override sticks for following rows whose IS_ROUTING_REQ is null.
        /// </summary>
        public int Upd_Template(DataSet oDsObjects, bool bIsChkInOnly, string sRoutedOn,
                                DataSet oDsCurrentData, ref DataSet oDsMappFailDtl,
                                ref int iButtonSelection, bool bMultipleCall,
                                ref bool bMappDisableTemp, DataTable oDtResource = null)
        {

            DataSet oDsDocs = new DataSet();
            StringBuilder sbFailureDtls = new StringBuilder();
            string sErr = string.Empty;
            string[] sFields = new string[2];
            int iIsRoutingReq = 0;

            DataTable oDtMessage = null;
            DataTable dtDocsGenoKey = null;
            DataRow oDrRow = null;
            int iIdocid = 0;
            int iCheckInRowCnt = 1;
            int iBypassDocumentTemplate = -1;
            DataTable dtDocs = null;
            string sCheckInMsg = string.Empty;


            

            try
            {
                // The two columns are added when missing so the per-row reads of IS_ROUTING_REQ
                // and WF_ID do not throw; added columns hold DBNull, which leaves bIsChkInOnly
                // unchanged and sends rows without a WF_TEAM_ID to the branch that clears every
                // routing value.
                if (!oDsObjects.Tables[0].Columns.Contains("IS_ROUTING_REQ"))
                {
                    oDsObjects.Tables[0].Columns.Add("IS_ROUTING_REQ", System.Type.GetType("System.Int32"));
                }
                if (!oDsObjects.Tables[0].Columns.Contains("WF_ID"))
                {
                    oDsObjects.Tables[0].Columns.Add("WF_ID", System.Type.GetType("System.Int32"));
                }

                // Any result other than 1 from Check_Templates (0 for no ids, no rows or a query
                // error, -1 for an exception) ends the call with 1, so apart from the warning box
                // Check_Templates may show, the caller cannot tell a failed lookup from nothing to
                // map.
                if (Check_Templates(oDsObjects, ref oDsDocs) == 1)
                {
                    if (oDsDocs == null || (oDsDocs != null && !(oDsDocs.Tables.Count > 0) && !(oDsDocs.Tables[0].Rows.Count > 0)))
                    {
                        return 1;
                    }

                }
                else
                    return 1;

                // The failure dataset is built only when the caller passes null: table 0 gets one
                // row per failed object with a running SL_NO, and table 1 gets one SUCCESS_CNT row
                // per mapped file. A dataset passed in is used as it is, so it must already have
                // both tables with these columns, and its existing rows are kept.
                if (oDsMappFailDtl == null)
                {
                    oDsMappFailDtl = new DataSet();

                    oDtMessage = new DataTable();
                    oDtMessage.TableName = "Ts_Table0";
                    oDsMappFailDtl.Tables.Add(oDtMessage);
                    oDsMappFailDtl.AcceptChanges();
                    oDsMappFailDtl.Tables[0].Columns.Add("OBJECT_TYPE");
                    oDsMappFailDtl.Tables[0].Columns.Add("TASK_NAME");
                    oDsMappFailDtl.Tables[0].Columns.Add("DOC_NO");
                    oDsMappFailDtl.Tables[0].Columns.Add("ERROR");
                    oDsMappFailDtl.Tables[0].Columns.Add("SHEET_NO");
                    oDsMappFailDtl.Tables[0].Columns.Add("SL_NO", System.Type.GetType("System.Int32"));
                    oDsMappFailDtl.Tables[0].AcceptChanges();


                    DataTable dt_Extn = new DataTable();
                    dt_Extn.Columns.Add("SUCCESS_CNT", typeof(int));
                    dt_Extn.AcceptChanges();
                    oDsMappFailDtl.Tables.Add(dt_Extn);
                    oDsMappFailDtl.Tables[0].AcceptChanges();
                }
            }
            catch (System.Exception)
            {
            }

            // From here on any exception is caught at the end, shown after message M_1439, logged,
            // and turned into a return value of -1.
            try
            {
                // These variables live outside the loop, so a value a row does not set comes from
                // the previous row, for example iToStage_Id when SENT_TO_STAGE_ID is null or
                // iFileId when FILE_ID is null.
                DataTable dtTemp = null;
                string fldObjectId = string.Empty;
                string sOriginalFileName = string.Empty;
                string tempFile = string.Empty;
                int iFileId = 0;
                string sRoutedBy = string.Empty;
                string sRoutedTo = string.Empty;
                string sRoutedOnIn = sRoutedOn;
                int iToStage_Id = 0;
                int iWF_ID = 0;
                bool bIsStagesNotCmpleted = true;
                int iStatus = -1;
                int iSuccessCnt = 0;

                DataTable dtDist = new DataTable();

                string sTemplateMsg = string.Empty;
                // The loop walks a copy of the query result taken through DefaultView.ToTable, not
                // oDsDocs itself.
                dtDocsGenoKey = oDsDocs.Tables[0].DefaultView.ToTable();
                dtDocsGenoKey.AcceptChanges();
                foreach (DataRow drGroupIndex in dtDocsGenoKey.Rows)
                {
                    // When CHAR_UPDATION_MODE is DBNull the previous row's mode (or -1 on the
                    // first row) is kept, and only modes 1 and 2 set a prompt text, so any other
                    // mode reuses the previous row's text.
                    if (!(drGroupIndex["CHAR_UPDATION_MODE"] == System.DBNull.Value))
                        iBypassDocumentTemplate = System.Convert.ToInt32(drGroupIndex["CHAR_UPDATION_MODE"].ToString());
                    switch (iBypassDocumentTemplate)
                    {
                        case 1:
                            sTemplateMsg = MsgManager.GetMessage("M_9015");/*Document is overwritten at checkout.*/
                            break;
                        case 2:
                            sTemplateMsg = MsgManager.GetMessage("M_17193");/*Document Attributes are updated at checkin*/
                            break;

                    }
                    // This is true when iButtonSelection is -1, 1 or 2, and false for any other
                    // value such as 0 or 3, which skips the prompt; showMapTemplateMessage can
                    // change iButtonSelection, and the new value then decides below whether the
                    // row is mapped.
                    if (!(iButtonSelection != -1 && iButtonSelection != 2) || (iButtonSelection == 1))
                    {
                        if (oDsDocs != null && oDsDocs.Tables.Count > 0 && oDsDocs.Tables[0].Rows.Count > 0)
                        {
                            // With several rows, or when the caller flags one of several calls, a
                            // row with mode 0 is skipped without a prompt; for other modes the
                            // prompt runs with true as its first argument, and a false bMaptemp
                            // skips the row.
                            if ((oDsDocs.Tables[0].Rows.Count > 1) || (bMultipleCall))
                            {
                                bool bMaptemp = false;
                                if (iBypassDocumentTemplate == 0)
                                    bMaptemp = false;
                                else
                                    showMapTemplateMessage(true, sTemplateMsg, ref bMaptemp, ref iButtonSelection, ref sErr);

                                if (!bMaptemp)
                                {
                                    continue;
                                }
                                // bMappDisableTemp is set true here or in the single-row branch
                                // and never set false in this method, so it stays true for every
                                // later row and goes back to the caller that way.
                                bMappDisableTemp = bMaptemp;
                            }
                            else
                            {

                                // With a single row the prompt is shown only when the mode has a
                                // value; a row whose mode is DBNull goes on without a prompt and
                                // keeps iBypassDocumentTemplate at -1.
                                if ((oDsDocs.Tables[0].Rows[0]["CHAR_UPDATION_MODE"] != System.DBNull.Value) && (oDsDocs.Tables[0].Rows[0]["CHAR_UPDATION_MODE"].ToString().Trim().Length > 0))
                                {



                                    bool bMaptemp = false;

                                    showMapTemplateMessage(false, sTemplateMsg, ref bMaptemp, ref iButtonSelection, ref sErr);


                                    if (!bMaptemp)
                                        continue;

                                    bMappDisableTemp = true;
                                }
                            }
                        }
                    }




                    // Only selections 1 and 3 lead to mapping; any other value falls to the empty
                    // else branch and the row is skipped without a failure entry.
                    if (iButtonSelection == 1 || iButtonSelection == 3)
                    {


                        // DBNull.ToString() returns an empty string, so this skips exactly the
                        // rows whose IDOC_ID is DBNull.
                        if ((drGroupIndex["IDOC_ID"] == System.DBNull.Value) && (drGroupIndex["IDOC_ID"].ToString() == string.Empty))
                        {
                            continue;
                        }
                        // fldObjectId names the column that links this row back to the caller's
                        // objects: TASK_ID for tasks and IDOC_ID for documents, matching the
                        // OBJECT_ID each branch of the Check_Templates query returns; other object
                        // types are skipped.
                        if (drGroupIndex["OBJECT_TYPE"].ToString() == "TSK")
                        {
                            fldObjectId = "TASK_ID";
                        }
                        else if (drGroupIndex["OBJECT_TYPE"].ToString() == "DOC")
                        {
                            fldObjectId = "IDOC_ID";
                        }
                        else
                        {
                            continue;
                        }


                        iIdocid = Convert.ToInt32(drGroupIndex["IDOC_ID"].ToString());
                        // A document whose COUT_BY is set is left untouched; it is recorded with a
                        // fixed text and the row is skipped.
                        if (drGroupIndex["COUT_BY"] != System.DBNull.Value && drGroupIndex["COUT_BY"].ToString().Trim() != string.Empty)
                        {
                            oDrRow = oDsMappFailDtl.Tables[0].NewRow();
                            oDrRow["OBJECT_TYPE"] = drGroupIndex["OBJECT_TYPE"];
                            oDrRow["TASK_NAME"] = drGroupIndex["TASK_NAME"].ToString();
                            oDrRow["DOC_NO"] = drGroupIndex["DOC_NO"].ToString();
                            oDrRow["SHEET_NO"] = drGroupIndex["SHEET_NO"].ToString();
                            oDrRow["ERROR"] = "File is in checkout mode.";
                            // iCheckInRowCnt starts at 1 on every call, so SL_NO restarts at 1
                            // even when oDsMappFailDtl already holds rows from an earlier call.
                            oDrRow["SL_NO"] = iCheckInRowCnt;
                            iCheckInRowCnt++;
                            oDsMappFailDtl.Tables[0].Rows.Add(oDrRow);
                            oDsMappFailDtl.Tables[0].AcceptChanges();
                            continue;
                        }
                        int iObjectId = 0;
                        // TryParse sets iObjectId to 0 when OBJECT_ID does not parse, and that 0
                        // is what Synchronize_With_DocumentTemplate_OnRouting receives.
                        int.TryParse(drGroupIndex["OBJECT_ID"].ToString(), out iObjectId);
                        oDsObjects.Tables[0].DefaultView.RowFilter = " OBJECT_ID<>-999";
                        oDsObjects.Tables[0].AcceptChanges();

                        // Selects the caller's object row for this row; for a DOC row with IDOC_ID
                        // 42 the filter is " OBJECT_ID=42". The filter stays on the caller's
                        // DefaultView after the method returns.
                        oDsObjects.Tables[0].DefaultView.RowFilter = " OBJECT_ID=" + drGroupIndex[fldObjectId].ToString();
                        dtTemp = oDsObjects.Tables[0].DefaultView.ToTable();
                        dtTemp.AcceptChanges();

                        // Without a matching object row there is no routing data, so the row is
                        // skipped without a failure entry.
                        if (dtTemp.Rows.Count < 1)
                        {
                            continue;
                        }
                        // IS_ROUTING_REQ 1 means routing and 0 means check-in only; DBNull or any
                        // other value leaves bIsChkInOnly as the caller passed it or as the last
                        // row with a value set it.
                        if (dtTemp.Rows[0]["IS_ROUTING_REQ"] != System.DBNull.Value && dtTemp.Rows[0]["IS_ROUTING_REQ"].ToString().Trim() == "1")
                        {
                            bIsChkInOnly = false;
                        }
                        else if (dtTemp.Rows[0]["IS_ROUTING_REQ"] != System.DBNull.Value && dtTemp.Rows[0]["IS_ROUTING_REQ"].ToString().Trim() == "0")
                        {
                            bIsChkInOnly = true;
                        }

                        if (bIsChkInOnly) { }
                        else
                        {
                            // The target stage is read only when routing; check-in-only rows get 0
                            // further down whatever is read here.
                            if (!(dtTemp.Rows[0]["SENT_TO_STAGE_ID"] == System.DBNull.Value))
                                iToStage_Id = Convert.ToInt32(dtTemp.Rows[0]["SENT_TO_STAGE_ID"].ToString());
                        }

                        FileManager.FileManager oFileMgr;
                        sRoutedOn = sRoutedOnIn;

                        // Workflow values come from one of three places: a WF_TEAM_ID sends the
                        // row through Get_WFStageDtls; failing that, the object row's WF_ID is
                        // used with every routing field cleared; with neither, all routing values
                        // are reset to empty or 0.
                        if (dtTemp.Rows[0]["WF_TEAM_ID"] != System.DBNull.Value && dtTemp.Rows[0]["WF_TEAM_ID"].ToString().Trim().Length > 0)
                        {
                            iStatus = Get_WFStageDtls(dtTemp, ref iWF_ID, ref sRoutedBy, ref sRoutedTo, ref bIsStagesNotCmpleted, bIsChkInOnly, ref sErr);

                            // A status other than 1 with an error text records the failure and
                            // skips the row; a status other than 1 with no text falls through, and
                            // the row is mapped with whatever Get_WFStageDtls left in the routing
                            // variables.
                            if (iStatus != 1)
                            {
                                if (sErr.Length > 0)
                                {
                                    oDrRow = oDsMappFailDtl.Tables[0].NewRow();
                                    oDrRow["OBJECT_TYPE"] = drGroupIndex["OBJECT_TYPE"];
                                    oDrRow["TASK_NAME"] = drGroupIndex["TASK_NAME"].ToString();
                                    oDrRow["DOC_NO"] = drGroupIndex["DOC_NO"].ToString();
                                    oDrRow["SHEET_NO"] = drGroupIndex["SHEET_NO"].ToString();
                                    oDrRow["ERROR"] = sErr;
                                    oDrRow["SL_NO"] = iCheckInRowCnt;
                                    iCheckInRowCnt++;
                                    oDsMappFailDtl.Tables[0].Rows.Add(oDrRow);
                                    oDsMappFailDtl.Tables[0].AcceptChanges();
                                    continue;
                                }
                            }
                            // When the workflow lookup gave no recipients, the optional
                            // oDtResource supplies them: its view is filtered to this row's RUN_ID
                            // and the distinct LOGIN_NAME values are joined with commas, so logins
                            // a and b give "a,b". The filter stays on oDtResource afterwards.
                            if (sRoutedTo == string.Empty)
                            {
                                if (oDtResource != null && oDtResource.Rows.Count > 0)
                                {
                                    oDtResource.DefaultView.RowFilter = "RUN_ID=" + dtTemp.Rows[0]["RUN_ID"].ToString();
                                    dtDist = oDtResource.DefaultView.ToTable(true, "LOGIN_NAME");
                                    foreach (DataRow drTmp in dtDist.Rows)
                                    {
                                        if (sRoutedTo.Length > 0) sRoutedTo += ",";
                                        sRoutedTo += drTmp["LOGIN_NAME"].ToString();
                                    }
                                }
                            }
                            // Get_WFStageDtls sets this when an approval stage still has an entry
                            // with STATUS 0; the routing date and the recipients are then passed
                            // on empty.
                            if (bIsStagesNotCmpleted)
                            {
                                // sRoutedOn is restored from the caller's value at the start of
                                // each row.
                                sRoutedOn = string.Empty;
                                sRoutedTo = string.Empty;
                            }
                        }
                        else if (dtTemp.Rows[0]["WF_ID"] != System.DBNull.Value && dtTemp.Rows[0]["WF_ID"].ToString().Trim().Length > 0)
                        {
                            sRoutedOn = string.Empty;
                            sRoutedTo = string.Empty;
                            sRoutedBy = string.Empty;
                            iToStage_Id = 0;
                            iWF_ID = Convert.ToInt32(dtTemp.Rows[0]["WF_ID"].ToString());
                        }
                        else
                        {
                            sRoutedOn = string.Empty;
                            sRoutedTo = string.Empty;
                            sRoutedBy = string.Empty;
                            iToStage_Id = 0;
                            iWF_ID = 0;
                        }


                        // A check-in only row never passes a target stage, whichever branch set
                        // iToStage_Id above.
                        if (bIsChkInOnly)
                        {
                            iToStage_Id = 0;
                        }

                        if (!(drGroupIndex["FILE_ID"] == System.DBNull.Value))
                            iFileId = Convert.ToInt32(drGroupIndex["FILE_ID"].ToString());
                        // The mode is read again because it decides how the file is synchronised:
                        // 0 is raised to 1 once a prompt has been accepted in this call or
                        // bMappDisableTemp was passed in true, and otherwise 0 skips the row.
                        // Example: mode 0 with bMappDisableTemp true is passed on as 1.
                        if (!(drGroupIndex["CHAR_UPDATION_MODE"] == System.DBNull.Value))
                            iBypassDocumentTemplate = Convert.ToInt32(drGroupIndex["CHAR_UPDATION_MODE"].ToString());
                        if (iBypassDocumentTemplate == 0 && bMappDisableTemp)
                        {
                            iBypassDocumentTemplate = 1;
                        }

                        if (iBypassDocumentTemplate == 0 && !bMappDisableTemp)
                            continue;



                        // The original file name is stripped of characters not allowed in file
                        // names and placed in the user's temp folder, with a backslash added when
                        // GetTempPath does not end in one.
                        sOriginalFileName = drGroupIndex["ORIGINAL_F_NAME"].ToString();
                        sOriginalFileName = this.oTools.RemoveIllegalCharacters_In_FileNames(sOriginalFileName);
                        tempFile = Path.GetTempPath();
                        if (!tempFile[tempFile.Length - 1].ToString().Equals("\\"))
                        {
                            tempFile += "\\";
                        }
                        tempFile += sOriginalFileName;
                        // A new FileManager is created for each row and is given this.oTools by
                        // reference.
                        oFileMgr = new FileManager.FileManager(ref this.oTools);
                        // A file id of 0 or less records "Failed to retrive file details." in the
                        // else branch at the end.
                        if (iFileId > 0)
                        {
                            // Copy writes the stored file to tempFile; only -1 counts as failure
                            // here, and the failure entry gets sErr with newlines removed or, when
                            // sErr is empty, a fixed text.
                            iStatus = oFileMgr.Copy(iFileId, tempFile, ref sErr, 0);
                            if (iStatus != -1)
                            {

                                // The synchroniser gets the temp file path together with the mode
                                // and the routing values resolved above; only a result of 1 lets
                                // the row go on to write the file back.
                                iStatus = Synchronize_With_DocumentTemplate_OnRouting(iIdocid, iBypassDocumentTemplate, tempFile, iWF_ID, iToStage_Id, sRoutedBy, sRoutedTo, sRoutedOn, oDsCurrentData, iObjectId, ref sErr);
                                if (iStatus != 1)
                                {
                                    oDrRow = oDsMappFailDtl.Tables[0].NewRow();
                                    oDrRow["OBJECT_TYPE"] = drGroupIndex["OBJECT_TYPE"];
                                    oDrRow["TASK_NAME"] = drGroupIndex["TASK_NAME"].ToString();
                                    oDrRow["DOC_NO"] = drGroupIndex["DOC_NO"].ToString();
                                    oDrRow["SHEET_NO"] = drGroupIndex["SHEET_NO"].ToString();
                                    oDrRow["ERROR"] = sErr;
                                    oDrRow["SL_NO"] = iCheckInRowCnt;
                                    iCheckInRowCnt++;
                                    oDsMappFailDtl.Tables[0].Rows.Add(oDrRow);
                                    oDsMappFailDtl.Tables[0].AcceptChanges();
                                    continue;
                                }
                                // Overwrite stores the temp file under the same iFileId; a result
                                // below 1 is recorded with a fixed text and the row is skipped.
                                if (oFileMgr.Overwrite(iFileId, tempFile, ref sErr) < 1)
                                {
                                    oDrRow = oDsMappFailDtl.Tables[0].NewRow();
                                    oDrRow["OBJECT_TYPE"] = drGroupIndex["OBJECT_TYPE"];
                                    oDrRow["TASK_NAME"] = drGroupIndex["TASK_NAME"].ToString();
                                    oDrRow["DOC_NO"] = drGroupIndex["DOC_NO"].ToString();
                                    oDrRow["SHEET_NO"] = drGroupIndex["SHEET_NO"].ToString();
                                    oDrRow["ERROR"] = "Failed to update file details.";
                                    oDrRow["SL_NO"] = iCheckInRowCnt;
                                    iCheckInRowCnt++;
                                    oDsMappFailDtl.Tables[0].Rows.Add(oDrRow);
                                    oDsMappFailDtl.Tables[0].AcceptChanges();
                                    continue;
                                }
                                int iGenosecuredCheck;
                                DataRow dr_Extn_2;
                                // A second DocumentTools on the same oTools is created for the PDF
                                // check.
                                DocumentTools objdocumenttools = new DocumentTools(ref oTools);
                                cDocument oDoc = new cDocument(ref this.oTools);

                                sErr = string.Empty;
                                int i_idoc = -1;
                                // TryParse sets i_idoc to 0, not -1, when IDOC_ID does not parse,
                                // because it always writes its out argument.
                                int.TryParse(drGroupIndex["IDOC_ID"].ToString().Trim(), out i_idoc);
                                // A PDF request is made only when CheckPDFConversionInstance
                                // returns a positive value; CreatePDFRequest success sets iStatus
                                // to 1, but its failure does not turn the row into a failure, and
                                // the row is still counted as mapped.
                                if (objdocumenttools.CheckPDFConversionInstance((Shared.Enumerators.PDFGenerationInstances)(-1), ref sErr) > 0)
                                {
                                    if (!(oDoc.CreatePDFRequest(iFileId, i_idoc, 0, 4, 1, ref sErr) == NucleusEnumerators.ReturnCode_Nucleus.Success))
                                    {
                                    }
                                    else
                                    {
                                        iStatus = 1;
                                    }

                                }
                                // IsGenoSecure returning -1 skips UpdateIndex; any value from 0 up
                                // is passed to UpdateIndex for this file.
                                iGenosecuredCheck = -1;
                                iGenosecuredCheck = oFileMgr.IsGenoSecure();
                                if (iGenosecuredCheck > -1)
                                {
                                    oFileMgr.UpdateIndex(iFileId, iGenosecuredCheck);
                                }
                                // Each mapped file adds one SUCCESS_CNT row with value 1 to table
                                // 1, so rows in table 1 can add up across calls, while iSuccessCnt
                                // counts this call only.
                                dr_Extn_2 = oDsMappFailDtl.Tables[1].NewRow();
                                dr_Extn_2["SUCCESS_CNT"] = 1;
                                oDsMappFailDtl.Tables[1].Rows.Add(dr_Extn_2);
                                oDsMappFailDtl.Tables[1].AcceptChanges();

                                iSuccessCnt++;
                            }
                            else
                            {
                                oDrRow = oDsMappFailDtl.Tables[0].NewRow();
                                oDrRow["OBJECT_TYPE"] = drGroupIndex["OBJECT_TYPE"];
                                oDrRow["TASK_NAME"] = drGroupIndex["TASK_NAME"].ToString();
                                oDrRow["DOC_NO"] = drGroupIndex["DOC_NO"].ToString();
                                oDrRow["SHEET_NO"] = drGroupIndex["SHEET_NO"].ToString();
                                if (sErr.Length > 0)
                                {
                                    oDrRow["ERROR"] = sErr.Replace("\n", "");
                                }
                                else
                                {
                                    oDrRow["ERROR"] = "Failed to open the file.";
                                }

                                oDrRow["SL_NO"] = iCheckInRowCnt;
                                iCheckInRowCnt++;
                                oDsMappFailDtl.Tables[0].Rows.Add(oDrRow);
                                oDsMappFailDtl.Tables[0].AcceptChanges();
                            }
                        }
                        else
                        {
                            oDrRow = oDsMappFailDtl.Tables[0].NewRow();
                            oDrRow["OBJECT_TYPE"] = drGroupIndex["OBJECT_TYPE"];
                            oDrRow["TASK_NAME"] = drGroupIndex["TASK_NAME"].ToString();
                            oDrRow["DOC_NO"] = drGroupIndex["DOC_NO"].ToString();
                            oDrRow["SHEET_NO"] = drGroupIndex["SHEET_NO"].ToString();
                            oDrRow["ERROR"] = "Failed to retrive file details.";
                            oDrRow["SL_NO"] = iCheckInRowCnt;
                            iCheckInRowCnt++;
                            oDsMappFailDtl.Tables[0].Rows.Add(oDrRow);
                            oDsMappFailDtl.Tables[0].AcceptChanges();
                        }
                    }
                    else
                    {

                    }

                }

                ///Show only single msg Description.
                if (!bMultipleCall)
                {
                    // The captions are set on the caller's table; the detail dialog below gets a
                    // copy whose column names are replaced, so oDsMappFailDtl keeps its original
                    // column names for later calls.
                    oDsMappFailDtl.Tables[0].Columns["OBJECT_TYPE"].Caption = "Object Type";
                    oDsMappFailDtl.Tables[0].Columns["DOC_NO"].Caption = "Document Number";
                    oDsMappFailDtl.Tables[0].Columns["TASK_NAME"].Caption = "Task Name";
                    oDsMappFailDtl.Tables[0].Columns["SHEET_NO"].Caption = "Sheet Number";
                    oDsMappFailDtl.Tables[0].Columns["ERROR"].Caption = "Error";
                    oDsMappFailDtl.Tables[0].AcceptChanges();
                    // With only successes an information message is shown; with only failures, or
                    // a mix, the user is asked whether to see the details; with neither, nothing
                    // is shown. The failure count includes rows left by earlier calls, while
                    // iSuccessCnt counts this call only.
                    if (iSuccessCnt > 0 && oDsMappFailDtl.Tables[0].Rows.Count == 0)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_3755"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if (iSuccessCnt == 0 && oDsMappFailDtl.Tables[0].Rows.Count > 0)
                    {
                        if (MessageBox.Show(MsgManager.GetMessage("M_1441"), this.oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            try
                            {
                                DataSet oDsCheckinMsg = new DataSet();
                                // Copy replaces the result of Clone and carries both schema and
                                // rows; the renaming and the removal of SL_NO happen only on this
                                // copy.
                                oDsCheckinMsg = oDsMappFailDtl.Clone();
                                oDsCheckinMsg = oDsMappFailDtl.Copy();
                                if (oDsCheckinMsg != null && oDsCheckinMsg.Tables.Count > 0 && oDsCheckinMsg.Tables[0].Rows.Count > 0)
                                {
                                    oDsCheckinMsg.Tables[0].Columns["TASK_NAME"].ColumnName = "Task Name";
                                    oDsCheckinMsg.Tables[0].Columns["DOC_NO"].ColumnName = "Document Number";
                                    oDsCheckinMsg.Tables[0].Columns["ERROR"].ColumnName = "Error";
                                    oDsCheckinMsg.Tables[0].Columns["SHEET_NO"].ColumnName = "Sheet Number";
                                    oDsCheckinMsg.Tables[0].Columns["OBJECT_TYPE"].ColumnName = "Object Type";
                                    oDsCheckinMsg.Tables[0].Columns.Remove("SL_NO");
                                    oDsCheckinMsg.AcceptChanges();
                                }
                                // The dialog is modal, so the method returns only after it is
                                // closed; exceptions while building or showing it are swallowed.
                                frmHelpwithExport frm_help = new frmHelpwithExport("Failed to map document details. ", oDsCheckinMsg, "", ref this.oTools);
                                frm_help.ShowDialog();
                                oDsCheckinMsg = null;
                            }
                            catch
                            {
                            }

                        }

                    }
                    else if (iSuccessCnt > 0 && oDsMappFailDtl.Tables[0].Rows.Count > 0)
                    {
                        // Offers the same detail dialog as the branch above, with message M_1440
                        // when some rows mapped and some failed.
                        if (MessageBox.Show(MsgManager.GetMessage("M_1440"), this.oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            try
                            {
                                DataSet oDsCheckinMsg = new DataSet();
                                oDsCheckinMsg = oDsMappFailDtl.Clone();
                                oDsCheckinMsg = oDsMappFailDtl.Copy();
                                if (oDsCheckinMsg != null && oDsCheckinMsg.Tables.Count > 0 && oDsCheckinMsg.Tables[0].Rows.Count > 0)
                                {
                                    oDsCheckinMsg.Tables[0].Columns["TASK_NAME"].ColumnName = "Task Name";
                                    oDsCheckinMsg.Tables[0].Columns["DOC_NO"].ColumnName = "Document Number";
                                    oDsCheckinMsg.Tables[0].Columns["ERROR"].ColumnName = "Error";
                                    oDsCheckinMsg.Tables[0].Columns["SHEET_NO"].ColumnName = "Sheet Number";
                                    oDsCheckinMsg.Tables[0].Columns["OBJECT_TYPE"].ColumnName = "Object Type";
                                    oDsCheckinMsg.Tables[0].Columns.Remove("SL_NO");
                                    oDsCheckinMsg.AcceptChanges();
                                }
                                frmHelpwithExport frm_help = new frmHelpwithExport("Failed to map document details. ", oDsCheckinMsg, "", ref this.oTools);
                                frm_help.ShowDialog();
                                oDsCheckinMsg = null;
                            }
                            catch { }
                        }
                    }
                }
                // 1 is returned whatever happened to the individual rows.
                return 1;
            }
            catch (Exception exp)
            {
                // The error text is message M_1439 followed by the exception message; the logging
                // call has its own catch so a logging failure still ends with -1.
                MessageBox.Show(MsgManager.GetMessage("M_1439") + exp.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    this.oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {

                }
                return -1;
            }

        }
        /// <summary>
        /// Loads the template-linked documents for the caller's objects into oDocs. Returns 1 when
        /// at least one row came back, 0 when there were no ids, no rows or a query error (shown in
        /// a warning box), and -1 on an exception. The result columns are the ones Upd_Template
        /// reads per row.
        /// </summary>
        private int Check_Templates(DataSet oDsObjects, ref DataSet oDocs)
        {
            string[] sqlstatements = null;



            sqlstatements = new string[1];
            StringBuilder sbQryAll = new StringBuilder();
            StringBuilder sbQryDoc = new StringBuilder();
            string sErr = string.Empty;
            string sIdocIds = string.Empty;
            string sTaskIDs = string.Empty;
            string sRevField = string.Empty;
            int iStatus = 0;
            try
            {
                DataTable dtTemp = null;
                // Only OBJECT_IDs that parse as long are kept, and they are written back with the
                // invariant culture, so the list holds plain integers, for example objects 12 and
                // 15 give "12,15". The view filter is left on the caller's table and ends as
                // OBJECT_TYPE='TSK'.
                oDsObjects.Tables[0].DefaultView.RowFilter = "OBJECT_TYPE='DOC'";
                dtTemp = oDsObjects.Tables[0].DefaultView.ToTable();
                foreach (DataRow dr in dtTemp.Rows)
                {
                    long lObjectId;
                    if (!long.TryParse(dr["OBJECT_ID"].ToString(), out lObjectId)) continue;
                    if (sIdocIds.Length > 0) sIdocIds += ",";
                    sIdocIds += lObjectId.ToString(CultureInfo.InvariantCulture);
                }
                // Task ids are gathered the same way into sTaskIDs.
                oDsObjects.Tables[0].DefaultView.RowFilter = "OBJECT_TYPE='TSK'";
                dtTemp = oDsObjects.Tables[0].DefaultView.ToTable();
                foreach (DataRow dr in dtTemp.Rows)
                {
                    long lObjectId;
                    if (!long.TryParse(dr["OBJECT_ID"].ToString(), out lObjectId)) continue;
                    if (sTaskIDs.Length > 0) sTaskIDs += ",";
                    sTaskIDs += lObjectId.ToString(CultureInfo.InvariantCulture);
                }
                sbQryAll = new StringBuilder();
                // The document branch returns requested IDOC_IDs whose TEMPLATE_ID is positive and
                // appears in TEMPLATE_DTL or TEMPLATE_DTL_CUSTOM; the LEFT JOIN keeps documents
                // with no DP_LEVEL_DOC row, whose CHAR_UPDATION_MODE then comes back null.
                if (sIdocIds.Length > 0)
                {
                    sbQryAll.Append(" Select distinct 'DOC' as OBJECT_TYPE, '' TASK_ID,IDOC_ID as OBJECT_ID,'' TASK_NAME,IDOC_ID, DOC_NO,SHEET_NO,COUT_BY,FI.FILE_ID,ORIGINAL_F_NAME,DP_LEVEL_DOC.CHAR_UPDATION_MODE    from DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  ");

                    sbQryAll.Append(" LEFT OUTER JOIN  DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY ");
                    sbQryAll.Append(" where TEMPLATE_ID>0 AND  TEMPLATE_ID  IN( ");
                    sbQryAll.Append(" SELECT DISTINCT TEMPLATE_ID FROM TEMPLATE_DTL");
                    sbQryAll.Append(" UNION SELECT DISTINCT TEMPLATE_ID FROM TEMPLATE_DTL_CUSTOM) and IDOC_ID in(");
                    sbQryAll.Append(sIdocIds);
                    sbQryAll.Append(")");
                }

                // Both branches select the same eleven columns in the same order, which UNION
                // needs to line them up; UNION also removes rows that are the same in both
                // branches.
                if (sIdocIds.Length > 0 && sTaskIDs.Length > 0)
                    sbQryAll.Append(" Union ");
                // The task branch reaches documents through ALRARO_OBJECTS links with LINK_TYPE 0
                // and OBJECT_TYPE 0 for the requested tasks, requires an ALRARO_DETAILS row for
                // the task, applies the same template filter, and leaves out documents whose
                // DOC_STATUS is 3.
                if (sTaskIDs.Length > 0)
                {
                    sbQryAll.Append(" Select  distinct 'TSK' as OBJECT_TYPE,ALRARO_OBJECTS.TASK_ID,ALRARO_OBJECTS.TASK_ID as OBJECT_ID, TASK_NAME,IDOC_ID , DOC_INFO.DOC_NO,DOC_INFO.SHEET_NO,COUT_BY,FI.FILE_ID,ORIGINAL_F_NAME,DP_LEVEL_DOC.CHAR_UPDATION_MODE   ");
                    sbQryAll.Append(" from DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  INNER JOIN ALRARO_OBJECTS ON ALRARO_OBJECTS.OBJECT_ID=DOC_INFO.IDOC_ID ");
                    sbQryAll.Append(" AND LINK_TYPE=0 AND ALRARO_OBJECTS.TASK_ID IN(");
                    sbQryAll.Append(sTaskIDs);
                    sbQryAll.Append(") AND OBJECT_TYPE=0");
                    sbQryAll.Append(" INNER JOIN ALRARO_DETAILS on ALRARO_DETAILS.TASK_ID= ALRARO_OBJECTS.TASK_ID ");
                    sbQryAll.Append(" LEFT OUTER JOIN  DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY ");
                    sbQryAll.Append(" where TEMPLATE_ID>0 AND  TEMPLATE_ID  IN( ");
                    sbQryAll.Append(" SELECT DISTINCT TEMPLATE_ID FROM TEMPLATE_DTL");
                    sbQryAll.Append(" UNION SELECT DISTINCT TEMPLATE_ID FROM TEMPLATE_DTL_CUSTOM) and DOC_STATUS<>3 ");
                }



                // With both id lists empty no query runs and 0 is returned. Every statement passed
                // to GetData in this file starts with "*, ", and that prefix is added here in
                // front of the combined query.
                if (sbQryAll.Length > 0)
                {
                    sqlstatements[0] = sbQryAll.ToString();
                    sqlstatements[0] = " *, " + sqlstatements[0];
                }
                else
                {
                    return 0;
                }

                // A status of 1 with no rows still returns 0, which Upd_Template handles the same
                // way as a failed lookup.
                iStatus = oTools.GetData(oTools.Native, sqlstatements, ref oDocs, ref sErr);
                if (iStatus == 1)
                {
                    if (oDocs != null && oDocs.Tables.Count > 0 && oDocs.Tables[0].Rows.Count > 0)
                    {
                        return 1;
                    }
                    else
                    {

                        return 0;
                    }
                }
                else
                {
                    MessageBox.Show(MsgManager.GetMessage("M_1382") + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(MsgManager.GetMessage("M_1382") + exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Resolves, for the first row of oDtObject, the workflow id, the routed-by and routed-to
        /// login lists and whether the current approval stage is still incomplete. All ref outputs
        /// are reset on entry, so a return of 1 with no team or no data leaves iWF_ID 0, empty
        /// strings and bIsStageNotCmpleted false. Returns 1 on success or when WF_TEAM_ID is not
        /// positive, and 0 when the table is empty, the query fails (sErr gets message M_6131 plus
        /// the query error) or an exception occurs (sErr gets its message).
        /// </summary>
        private int Get_WFStageDtls(DataTable oDtObject, ref int iWF_ID, ref string sRoutedBy, ref string sRoutedTo, ref bool bIsStageNotCmpleted, bool bIsChkInOnly, ref string sErr)
        {
            StringBuilder oSb;
            string[] sFields = null;
            int iStatus = 0;
            DataSet oDsTeam = null;
            try
            {
                int iWFTeamid = 0;
                iWF_ID = 0;
                int iRun_ID = 0;
                int iApproval_of_stage = 0;
                int iRouting_ID = 0;

                sRoutedBy = string.Empty;
                sRoutedTo = string.Empty;
                iWF_ID = 0;
                sErr = string.Empty;
                bIsStageNotCmpleted = false;
                if (oDtObject.Rows.Count < 1)
                    return 0;
                // Convert.ToInt32 throws on a non-numeric WF_TEAM_ID, which ends in the catch
                // block with a return of 0.
                if (oDtObject.Rows[0]["WF_TEAM_ID"] != System.DBNull.Value && oDtObject.Rows[0]["WF_TEAM_ID"].ToString().Trim().Length > 0 && Convert.ToInt32(oDtObject.Rows[0]["WF_TEAM_ID"].ToString()) > 0)
                {
                    iWFTeamid = Convert.ToInt32(oDtObject.Rows[0]["WF_TEAM_ID"].ToString());
                }
                else
                {
                    return 1;
                }
                // Approval mode, routing id and run id are read only when routing; each stays 0
                // when its column is DBNull, blank or not positive.
                if (!bIsChkInOnly)
                {

                    if (oDtObject.Rows[0]["APPROVAL_OF_STAGE"] != System.DBNull.Value && oDtObject.Rows[0]["APPROVAL_OF_STAGE"].ToString().Trim().Length > 0 && Convert.ToInt32(oDtObject.Rows[0]["APPROVAL_OF_STAGE"].ToString()) > 0)
                    {
                        iApproval_of_stage = Convert.ToInt32(oDtObject.Rows[0]["APPROVAL_OF_STAGE"].ToString());
                    }
                    if (oDtObject.Rows[0]["ROUTING_ID"] != System.DBNull.Value && oDtObject.Rows[0]["ROUTING_ID"].ToString().Trim().Length > 0 && Convert.ToInt32(oDtObject.Rows[0]["ROUTING_ID"].ToString()) > 0)
                    {
                        iRouting_ID = Convert.ToInt32(oDtObject.Rows[0]["ROUTING_ID"].ToString());
                    }

                    if (oDtObject.Rows[0]["RUN_ID"] != System.DBNull.Value && oDtObject.Rows[0]["RUN_ID"].ToString().Trim().Length > 0 && Convert.ToInt32(oDtObject.Rows[0]["RUN_ID"].ToString()) > 0)
                    {
                        iRun_ID = Convert.ToInt32(oDtObject.Rows[0]["RUN_ID"].ToString());
                    }
                }
                if (iWFTeamid < 1)
                {
                    iWF_ID = 0;
                    return 1;
                }

                // One GetData call runs up to three statements, and the code reads their results
                // as tables 0, 1 and 2: the team's WF_ID, the logins of the resources at the next
                // stages of this run and routing, and the routing history sent to other users. In
                // check-in-only mode only the first slot is filled and the other two stay null.
                oDsTeam = new DataSet();
                sFields = new string[3];
                oSb = new StringBuilder();
                oSb.Append("*, Select WF_ID from WF_TEAM_MST where WF_TEAM_ID=");
                oSb.Append(iWFTeamid);
                sFields[0] = oSb.ToString();
                oSb = new StringBuilder();
                if (!bIsChkInOnly)
                {
                    oSb.Append("*, Select DISTINCT LOGIN_NAME from WF_RUN_STAGE_RES_LIST RL WHERE RUN_ID=");
                    oSb.Append(iRun_ID);
                    oSb.Append("AND STAGE_ID IN(SELECT DISTINCT STAGE_ID FROM TEMP_NEXT_STAGE_IDS WHERE RUN_ID=");
                    oSb.Append(iRun_ID);
                    oSb.Append(" AND ROUTING_ID = ");
                    oSb.Append(iRouting_ID);
                    oSb.Append(")");

                    sFields[1] = oSb.ToString();

                    // Approval mode 1 reads every history entry of this routing sent to someone
                    // other than the current user; mode 2 reads only entries with GUIDED_UNGUIDED
                    // 1 and STATUS 1. The login name passes through CompileSQL before it goes into
                    // the N'' literal. Any other mode runs no history query and starts sRoutedBy
                    // as the current login.
                    if (iApproval_of_stage == 1)
                    {
                        oSb = new StringBuilder();
                        oSb.Append("*, select SENT_TO,STATUS from WF_RUN_ROUTING_HISTORY where ROUTING_ID=");
                        oSb.Append(iRouting_ID);
                        oSb.Append(" and SENT_TO<>N'");
                        oSb.Append(oTools.CompileSQL(oTools.LoginName));
                        oSb.Append("'");
                        sFields[2] = oSb.ToString();
                    }
                    else if (iApproval_of_stage == 2)
                    {
                        oSb = new StringBuilder();
                        oSb.Append("*, SELECT SENT_TO,STATUS FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID=");
                        oSb.Append(iRouting_ID);
                        oSb.Append("  AND GUIDED_UNGUIDED=1 AND STATUS=1 AND SENT_TO<>N'");
                        oSb.Append(oTools.CompileSQL(oTools.LoginName));
                        oSb.Append("'");
                        sFields[2] = oSb.ToString();
                    }
                    else
                    {
                        sRoutedBy = this.oTools.LoginName;
                    }
                }

                iStatus = this.oTools.GetData(this.oTools.Native, sFields, ref oDsTeam, ref sErr);

                if (iStatus == 1)
                {
                    // Results are used only when the WF_ID table has a row; otherwise 1 is
                    // returned with the outputs as reset on entry.
                    if (oDsTeam != null && oDsTeam.Tables.Count > 0 && oDsTeam.Tables[0].Rows.Count > 0)
                    {
                        if (!(oDsTeam.Tables[0].Rows[0]["WF_ID"] == System.DBNull.Value))
                            iWF_ID = Convert.ToInt32(oDsTeam.Tables[0].Rows[0]["WF_ID"].ToString());
                        if (!bIsChkInOnly)
                        {
                            // The next-stage logins are joined with commas into sRoutedTo, and
                            // sRoutedBy starts as the current login.
                            if (oDsTeam.Tables[1].Rows.Count > 0)
                            {
                                sRoutedTo = string.Empty;
                                foreach (DataRow dr in oDsTeam.Tables[1].Rows)
                                {
                                    if (sRoutedTo.Length > 0) sRoutedTo += ",";
                                    sRoutedTo += dr["LOGIN_NAME"].ToString();
                                }
                            }
                            sRoutedBy = this.oTools.LoginName;
                            // In approval mode 1, any history entry with STATUS 0 marks the stage
                            // as not completed and empties sRoutedTo, and each STATUS 1 entry
                            // appends its SENT_TO to sRoutedBy. Example: login u1 with entries
                            // (u2, 1) and (u3, 0) gives bIsStageNotCmpleted true, sRoutedTo empty
                            // and sRoutedBy "u1,u2".
                            if (iApproval_of_stage == 1)
                            {
                                if (oDsTeam.Tables.Count > 0)
                                    if (oDsTeam.Tables[2].Rows.Count > 0)
                                    {
                                        DataTable dtTmp = null;

                                        oDsTeam.Tables[2].DefaultView.RowFilter = "STATUS=0";
                                        oDsTeam.Tables[2].AcceptChanges();
                                        dtTmp = oDsTeam.Tables[2].DefaultView.ToTable();
                                        if (dtTmp.Rows.Count > 0)
                                        {
                                            bIsStageNotCmpleted = true;
                                            sRoutedTo = string.Empty;
                                        }
                                        oDsTeam.Tables[2].DefaultView.RowFilter = "STATUS<>-999";
                                        oDsTeam.Tables[2].AcceptChanges();
                                        oDsTeam.Tables[2].DefaultView.RowFilter = "STATUS=1";
                                        oDsTeam.Tables[2].AcceptChanges();
                                        dtTmp = oDsTeam.Tables[2].DefaultView.ToTable();
                                        foreach (DataRow dr in dtTmp.Rows)
                                        {
                                            sRoutedBy += "," + dr["SENT_TO"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        bIsStageNotCmpleted = false;
                                    }
                            }
                            else if (iApproval_of_stage == 2)
                            {
                                // In approval mode 2 the query already returned only STATUS 1
                                // entries, so each SENT_TO is appended to sRoutedBy, which already
                                // holds the current login; with an empty login nothing is
                                // appended.
                                if (oDsTeam.Tables.Count > 1)
                                    if (oDsTeam.Tables[2].Rows.Count > 0)
                                        foreach (DataRow dr in oDsTeam.Tables[2].Rows)
                                        {
                                            if (sRoutedBy.Length >0)
                                            {
                                                sRoutedBy += "," + dr["SENT_TO"].ToString();
                                            }
                                        }
                            }
                        }
                        else
                        {
                            // In check-in-only mode only iWF_ID is returned, and both login lists
                            // stay empty.
                            sRoutedBy = string.Empty;
                            sRoutedTo = string.Empty;
                        }
                    }
                }
                else
                {
                    sErr = MsgManager.GetMessage("M_6131") + sErr;
                    return 0;
                }
                return 1;
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                try
                {
                    this.oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {

                }
                return 0;
            }
        }
    }

}

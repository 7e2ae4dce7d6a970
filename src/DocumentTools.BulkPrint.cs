/*
 * Prints a batch of documents by id: it loads their details, drops the ones the user may not
 * print, works out a watermark for each one left, and passes the printable set to a print server.
 * The ids are used to build two queries, one for document details and one for which ids also
 * appear in DOC_INFO_REV. The detail rows then pass a document print-security check, a per-file
 * copy check and a check of any published external references, each of which can mark a row
 * IS_PERMITTED = "0" with an ERROR_DESC. The FILE_IDs of permitted documents and their references
 * are collected for FileManager, which locates the files before AutoVue prints them. Users are
 * shown Windows Forms dialogs listing denied documents.
 */
namespace Utilities
{
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Shared;
using WBizLogics;
using WMsg;
using WSecurity;
using CheckList;
public partial class DocumentTools
	{
		 /// <summary>
        /// used to Print Multiple Documents. - Bulk Print Web
        /// </summary>
        public int Print_BulkWeb(ArrayList vALDocIDs, ArrayList vALRevisionNumbrs, ref DataSet roDsPrintInfo, ref string rsErr)
        {
            // Returns 1 on success and -1 on failure, with the reason in rsErr, except that a
            // failing GetData or Get_Published_ExternalLinks passes its own value below 1 straight
            // back. When every document is denied it still returns 1, after showing the details
            // dialog, and nothing is printed. liSelDocId is reused first while building the id
            // queries and then for the row being processed in the main loop.
            int retVal = -1, lnAVSFilId = -1, liSelDocId = -1, liSelDocStatus = -1, liWMHDRFTR = -1;
            string[] oStr;
            string lsMessage = string.Empty;

            System.Text.StringBuilder lsbDocInfo = new System.Text.StringBuilder();
            System.Text.StringBuilder lsbDocInfoRev = new System.Text.StringBuilder();

            WSecurity.Tools loToolSecurity = new WSecurity.Tools(ref oTools);
            FileManager.FileManager loFileManger = new FileManager.FileManager(ref oTools);
            DataSet oDsSysConfig = new DataSet();
            DataSet foDsAccessed = new DataSet();
            DataSet oDsDocInfoRev = new DataSet();
            DataSet oDsSelIDs = new DataSet();
            DataSet foDsPublshedExtRef = new DataSet();
            DataSet fods_BillOfMAteria = new DataSet();
            DataSet fods_UnPublishedDocs = new DataSet();
            DataSet foDsTemFile = new DataSet();
            DataSet oDsRevDocIDs = new DataSet();
            DataRow[] rows;
            // The viewer form is created here so that its printDocumentServer method can be called
            // at the end. Building it does not show it.
            AutoVue.frmJview loAvSch = new AutoVue.frmJview("url", ref oTools);

            string lsDTime = string.Empty;
            string sMessage = string.Empty;
            try
            {
                oDsDocInfoRev = new DataSet();
                // One-column table of FILE_IDs: each permitted document and each of its published
                // external references. It is later passed to GetFileAvilableServer to find where
                // the files are held.
                oDsDocInfoRev.Tables.Add("DOC_FILEID_LIST");
                oDsDocInfoRev.Tables[0].Columns.Add("FILE_ID");

                oDsDocInfoRev.AcceptChanges();

                // roDsPrintInfo is replaced at once, so a caller's DataSet is never reused and is
                // left empty if the method fails before printing.
                roDsPrintInfo = new DataSet();

                //Fetching Printing Messages from Sys Config
                oStr = new string[1];
                // Loads the watermark texts and the WM_HDR_FTR switch. Later code reads only row 0
                // of this result, and builds fixed watermark text when that table has no rows.
                oStr[0] = "*, Select WM_WIP, WM_RELESAED, WM_WF_COMPLETED, WM_APPROVED," +
                    "WM_UNDER_REVISION , WM_HDR_FTR From SYS_CONFIG";

                retVal = oTools.GetData(oTools.Native, oStr, ref oDsSysConfig, ref rsErr);
                // A GetData result below 1 is returned unchanged, so the caller sees the helper's
                // own failure code and its rsErr.
                if (retVal < 1)
                {
                    return retVal;
                }

                // Later code indexes oDsSysConfig.Tables[0] with no further check, so a missing
                // table is treated as a failure here.
                if (oDsSysConfig == null || oDsSysConfig.Tables.Count == 0)
                {
                    rsErr = MsgManager.GetMessage("M_5964");
                    retVal = -1;
                    return retVal;
                }



                // The query begins with a WHERE term on -999 so that each selected id can be
                // appended below as "OR DOC_INFO.IDOC_ID = n". The left joins mean a document with
                // no matching paper-size or pen setting still returns a row: PEN_ID falls back to
                // 0 and PEN_NAME to 'Default'.
                lsbDocInfo.Append("*, SELECT DISTINCT DOC_INFO.IDOC_ID, DOC_INFO.DOC_STATUS, DOC_INFO.FILE_ID, FI.ORIGINAL_F_NAME, " +
                    "DOC_INFO.DOC_NO, DOC_INFO.INT_REV_NO, DOC_INFO.VERSION_NO,DOC_INFO.DOC_DESCRIPTION, DOC_INFO.GENO_KEY, " +
                    "GENEALOGY.GENEALOGY_STRING , DOC_INFO.SHEET_SIZE ,DOC_INFO.NO_OF_SHEETS,DOC_INFO.SHEET_NO " +
                    " ,CASE WHEN PEN_SETTINGS_MSTR.PEN_ID IS NULL THEN 0 ELSE PEN_SETTINGS_MSTR.PEN_ID END PEN_ID " +
                    " ,CASE WHEN PEN_SETTINGS_MSTR.PEN_NAME IS NULL THEN 'Default' ELSE PEN_SETTINGS_MSTR.PEN_NAME END PEN_NAME " +
                    " FROM DOC_INFO " +
                    " INNER JOIN FILE_INDEX FI " +
                    " ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                    " LEFT OUTER JOIN GENEALOGY ON " + "DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY " +
                    " LEFT OUTER JOIN CONFIG_PRINT_PAPERSIZE ON " +
                    " DOC_INFO.SHEET_SIZE " +
                    "  =  CONFIG_PRINT_PAPERSIZE.SHEET_SIZE " +
                    " AND  CONFIG_PRINT_PAPERSIZE.FILE_TYPE =  FI.FILE_TYPE " +
                    " LEFT OUTER JOIN PEN_SETTINGS_MSTR ON " +
                    " PEN_SETTINGS_MSTR.PEN_ID  =  CONFIG_PRINT_PAPERSIZE.PEN_ID " +
                    "Where " + "DOC_INFO.IDOC_ID = " + (-999) + " ");

                // Second query over DOC_INFO_REV, built the same way. Its result (table 1) tells
                // the watermark step which WIP documents count as under revision.
                lsbDocInfoRev.Append("*,SELECT DISTINCT IDOC_ID FROM DOC_INFO_REV " + "Where " + "DOC_INFO_REV.IDOC_ID = " + (-999) + " ");



                // With ids "12" and "40", the first query ends with "IDOC_ID = -999 OR
                // DOC_INFO.IDOC_ID = 12 OR DOC_INFO.IDOC_ID = 40", and the second ends with "OR
                // (IDOC_ID = 12) OR (IDOC_ID = 40)". An empty list leaves only the -999 term.
                for (int iCount = 0; iCount < vALDocIDs.Count; iCount++)
                {
                    // An id that does not parse leaves liSelDocId at 0, so "OR ... = 0" is
                    // appended for it rather than being skipped.
                    int.TryParse(vALDocIDs[iCount].ToString().Trim(), out liSelDocId);
                    lsbDocInfo.Append(" " + "OR DOC_INFO.IDOC_ID = " + liSelDocId);
                    lsbDocInfoRev.Append("OR (IDOC_ID = " + liSelDocId + ") ");
                }


                // Both queries go in one GetData call, so oDsSelIDs holds the detail rows in table
                // 0 and the revision ids in table 1.
                oStr = new string[2];
                string lsTem = lsbDocInfoRev.ToString();
                oStr[0] = lsbDocInfo.ToString();
                oStr[1] = lsTem;

                retVal = oTools.GetData(oTools.Native, oStr, ref oDsSelIDs, ref rsErr);
                if (retVal < 1)
                {
                    return retVal;
                }

                // A null or empty detail result stops the run with a message, so the code below
                // can assume table 0 has at least one row.
                if (oDsSelIDs == null || oDsSelIDs.Tables.Count == 0 || oDsSelIDs.Tables[0].Rows.Count == 0)
                {
                    rsErr = MsgManager.GetMessage("M_6094");
                    retVal = -1;
                    return retVal;
                }


                // Moves the revision ids to their own DataSet, leaving oDsSelIDs with the single
                // detail table that is checked for security and later handed to the print server.
                oDsRevDocIDs.Tables.Add(oDsSelIDs.Tables[1].Copy());
                oDsSelIDs.Tables.RemoveAt(1);

                // Adds the working columns that each later step writes. They are added without a
                // type, so IS_PERMITTED holds the string "0" when a row is denied and stays null
                // when it is allowed.
                if (!oDsSelIDs.Tables[0].Columns.Contains("PRINT_FROM"))
                    oDsSelIDs.Tables[0].Columns.Add("PRINT_FROM");
                if (!oDsSelIDs.Tables[0].Columns.Contains("WATER_MARK"))
                    oDsSelIDs.Tables[0].Columns.Add("WATER_MARK");
                if (!oDsSelIDs.Tables[0].Columns.Contains("IS_PERMITTED"))
                    oDsSelIDs.Tables[0].Columns.Add("IS_PERMITTED");
                if (!oDsSelIDs.Tables[0].Columns.Contains("ERROR_DESC"))
                    oDsSelIDs.Tables[0].Columns.Add("ERROR_DESC", typeof(string));

                // SM_CheckSecurity is given the table with IDOC_ID renamed to OBJECT_ID. Every
                // path after the check renames it back, because later Select filters and the print
                // step use IDOC_ID.
                if (oDsSelIDs.Tables[0].Columns.Contains("IDOC_ID"))
                {
                    oDsSelIDs.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                    oDsSelIDs.AcceptChanges();
                }

                //to check the print security of the selected documents.
                if (this.oCsecurity == null)
                    this.oCsecurity = new CSecurity(ref oTools);
                bSecurity = false;


                // The check adds per-row results such as OBJECT_PERMISSION and SEC_MESSAGE to the
                // table. Those columns are later stripped from the error grids.
                bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, ref oDsSelIDs,
                    this.oTools.LoginName, CSecurity.SecurityAccess.Print);

                // A false result still allows printing of the rows that passed. Only rows whose
                // OBJECT_PERMISSION is not 1 are marked as denied, and processing goes on.
                if (!bSecurity)
                {
                    if (oDsSelIDs != null && oDsSelIDs.Tables.Count > 0 && oDsSelIDs.Tables[0].Rows.Count > 0)
                    {

                        // The column is renamed back first so that the Select calls below can
                        // match on IDOC_ID.
                        if (oDsSelIDs.Tables[0].Columns.Contains("OBJECT_ID"))
                        { oDsSelIDs.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID"; oDsSelIDs.AcceptChanges(); }

                        // Merge copies the denied rows into foDsAccessed. Each one is then looked
                        // up by IDOC_ID in the working table, where it is marked with IS_PERMITTED
                        // = "0" and its SEC_MESSAGE as the error.
                        rows = oDsSelIDs.Tables[0].Select("OBJECT_PERMISSION <> 1");

                        foDsAccessed.Merge(rows);
                        foDsAccessed.AcceptChanges();
                        if (foDsAccessed != null && foDsAccessed.Tables.Count > 0 && foDsAccessed.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow loRow in foDsAccessed.Tables[0].Rows)
                            {
                                DataRow[] loTemRows = oDsSelIDs.Tables[0].Select("IDOC_ID = " + loRow["IDOC_ID"].ToString() + "");
                                foreach (DataRow dr in loTemRows)
                                {
                                    dr["IS_PERMITTED"] = "0";
                                    dr["ERROR_DESC"] = loRow["SEC_MESSAGE"];

                                }
                                oDsSelIDs.AcceptChanges();
                            }
                        }


                    }
                    else
                    {
                        // If the check failed and the table holds no rows, nothing is left to
                        // report per document, so the whole call fails with a general message.
                        retVal = -1;
                        rsErr = MsgManager.GetMessage("M_5990");
                        return retVal;

                    }
                }

                // Covers the path where the check succeeded and the column is still named
                // OBJECT_ID.
                if (oDsSelIDs.Tables[0].Columns.Contains("OBJECT_ID"))
                {
                    oDsSelIDs.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                    oDsSelIDs.AcceptChanges();

                }

                // Second filter: each document whose FILE_ID parses to a value above 0 must pass
                // CanCopyFileToLocalServer. Any result other than 1 denies the row, and the text
                // that call put in rsErr becomes its ERROR_DESC.
                if (oDsSelIDs.Tables[0].Columns.Contains("FILE_ID"))
                {
                    int llFileId = 0;


                    foreach (DataRow dr in oDsSelIDs.Tables[0].Rows)
                    {
                        if (oDsSelIDs.Tables[0].Columns.Contains("FILE_ID"))
                        {
                            int.TryParse(dr["FILE_ID"].ToString(), out llFileId);
                        }

                        // A missing or non-numeric FILE_ID parses to 0 and skips the copy check.
                        // The row stays permitted at this stage.
                        if (llFileId > 0)
                        {

                            retVal = oTools.CanCopyFileToLocalServer(llFileId, ref rsErr);

                            if (retVal != 1)
                            {
                                dr["IS_PERMITTED"] = "0";
                                dr["ERROR_DESC"] = rsErr;
                            }
                        }
                    }
                }

                // The filter picks rows not yet denied. "0" marks a denial, and null means no
                // check has objected to the row.
                foreach (DataRow dr in oDsSelIDs.Tables[0].Select("IS_PERMITTED <> 0 OR IS_PERMITTED IS NULL"))
                {
                    int.TryParse(dr["IDOC_ID"].ToString(), out liSelDocId);
                    foDsPublshedExtRef = new DataSet();
                    fods_BillOfMAteria = new DataSet();
                    fods_UnPublishedDocs = new DataSet();
                    rsErr = string.Empty;
                    // The out DataSets are recreated for each document so that references from the
                    // previous document do not carry over. A failure here aborts the whole bulk
                    // print, not just this document.
                    retVal = Get_Published_ExternalLinks(liSelDocId, -1, -1, ref foDsPublshedExtRef, ref fods_BillOfMAteria,
                        ref fods_UnPublishedDocs, ref rsErr);
                    if (retVal < 1)
                    {
                        return retVal;
                    }
                    // Reference checks run only when the document has at least one published
                    // external reference. Otherwise the else branch queues only the document's own
                    // file.
                    if (foDsPublshedExtRef != null && foDsPublshedExtRef.Tables != null && foDsPublshedExtRef.Tables.Count > 0 &&
                        foDsPublshedExtRef.Tables[0] != null && foDsPublshedExtRef.Tables[0].Rows != null && foDsPublshedExtRef.Tables[0].Rows.Count > 0)
                    {
                        //to check the security of ext ref document..
                        if (this.oCsecurity == null)
                            this.oCsecurity = new CSecurity(ref oTools);
                        bSecurity = false;

                        DataSet foDsTemp = new DataSet();
                        foDsTemp = foDsPublshedExtRef.Clone();
                        // The references are deduplicated into a clone before the security check,
                        // so a document referenced more than once is checked once.
                        RemoveDuplicateRows(foDsPublshedExtRef, ref foDsTemp);

                        if (foDsTemp.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            foDsTemp.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            foDsTemp.AcceptChanges();
                        }

                        bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, ref foDsTemp,
                            this.oTools.LoginName, CSecurity.SecurityAccess.Print);
                        if (foDsTemp.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            foDsTemp.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            foDsTemp.AcceptChanges();
                        }

                        // retVal is set to 0 or 1 here to record the result of the reference
                        // check. Those values are overwritten by later calls.
                        retVal = 1;
                        // If any reference fails the print check, the whole parent document is
                        // denied with a fixed message. None of its files are added to the file
                        // list.
                        if (!bSecurity)
                        {
                            retVal = 0;
                            DataRow[] loRows = oDsSelIDs.Tables[0].Select("IDOC_ID = " + liSelDocId + "");
                            foreach (DataRow drow in loRows)
                            {
                                drow["IS_PERMITTED"] = "0";
                                drow["ERROR_DESC"] = "You do not have print permission on one or more external references attached to this document.";
                            }
                            oDsSelIDs.AcceptChanges();
                        }
                        else
                        {
                            #region "Check for the publishing of Referenced New Published doc"
                            // The unpublished-references prompt only appears when publishing is on
                            // and the lookup returned unpublished documents. It is only
                            // informational: the document is still queued either way.
                            if (oTools.DocumentPublishing == 1)
                            {
                                if (fods_UnPublishedDocs != null && fods_UnPublishedDocs.Tables != null && fods_UnPublishedDocs.Tables.Count > 0
                                    && fods_UnPublishedDocs.Tables[0].Rows.Count > 0)
                                {
                                    ArrayList loValue = CAccessGateway.Get_SearchValueFromCache(CAccessGateway.SearhModule.DetailsOnUnPublishedDocs);
                                    // The prompt shows when nothing is cached yet or the cached
                                    // value is not "NO". If the user chooses not to see it again
                                    // (isShowMessage), "NO" is saved so later calls skip it. The
                                    // "Details >>" result opens a grid of the unpublished
                                    // documents.
                                    if (loValue.Count == 0 || loValue[0].ToString() != "NO")
                                    {
                                        frmMessageBoxDetails loMsgBox = new frmMessageBoxDetails(MessageBoxIcon.Question, ref oTools);
                                        loMsgBox.ShowDialog();
                                        if (loMsgBox.DialogResult == "Details >>")
                                        {
                                            frmHelpGrid loHelpGrid = new frmHelpGrid("The following documents are unpublished  ", fods_UnPublishedDocs, "IDOC_ID");
                                            loHelpGrid.ShowDialog();
                                        }
                                        if (loMsgBox.isShowMessage)
                                        {
                                            CAccessGateway.Save_SearchValueToCache("NO", CAccessGateway.SearhModule.DetailsOnUnPublishedDocs);
                                        }
                                    }
                                }
                            }
                            #endregion
                            // The document's own file is queued first, then one row per reference.
                            // These are taken from the original reference table, not the
                            // deduplicated copy, so a repeated reference adds its FILE_ID again.
                            DataRow drNew = oDsDocInfoRev.Tables[0].NewRow();
                            drNew["FILE_ID"] = dr["FILE_ID"];
                            oDsDocInfoRev.Tables[0].Rows.Add(drNew);

                            foreach (DataRow drTemp in foDsPublshedExtRef.Tables[0].Rows)
                            {
                                drNew = oDsDocInfoRev.Tables[0].NewRow();
                                drNew["FILE_ID"] = drTemp["FILE_ID"];
                                oDsDocInfoRev.Tables[0].Rows.Add(drNew);

                            }

                        }
                    }
                    else
                    {
                        // A document without published references adds only its own FILE_ID.
                        DataRow drNew = oDsDocInfoRev.Tables[0].NewRow();
                        drNew["FILE_ID"] = dr["FILE_ID"];
                        oDsDocInfoRev.Tables[0].Rows.Add(drNew);
                    }


                    // lsMessage holds the status wording that is appended after the printed-by
                    // line of the configured watermark. A status that matches none of the four
                    // cases leaves the previous document's text in place.
                    if (dr["DOC_STATUS"].ToString() != String.Empty)
                    {
                        int.TryParse(dr["DOC_STATUS"].ToString(), out liSelDocStatus);
                        switch (liSelDocStatus)
                        {
                            case (int)eDocStatus.WIP:
                                lsMessage = "DOCUMENT WORK IN PROGRESS";
                                break;
                            case (int)eDocStatus.Issued:
                                lsMessage = "DOCUMENT ISSUED";
                                break;
                            case (int)eDocStatus.Released:
                                lsMessage = "RELEASED";
                                break;
                            case (int)eDocStatus.Obsolete:
                                lsMessage = "DOCUMENT OBSOLETE";
                                break;

                        }

                    }

                    // With no SYS_CONFIG row, fixed watermark texts are used. A document with any
                    // other status gets no WATER_MARK, and its column stays null.
                    if (oDsSysConfig.Tables[0].Rows.Count == 0)
                    {
                        int.TryParse(dr["DOC_STATUS"].ToString(), out liSelDocStatus);
                        switch (liSelDocStatus)
                        {
                            case (int)eDocStatus.WIP:

                                // A WIP document whose id was returned by the DOC_INFO_REV query
                                // is watermarked "UNDER REVISION" instead of work in progress.
                                if (oDsRevDocIDs.Tables[0].Select(" IDOC_ID = " + liSelDocId.ToString().Trim() + "").Length != 0)
                                    dr["WATER_MARK"] = "UNDER REVISION";
                                else
                                    dr["WATER_MARK"] = "DOCUMENT WORK IN PROGRESS";
                                break;
                            case (int)eDocStatus.Issued:
                                dr["WATER_MARK"] = "DOCUMENT ISSUED";
                                break;
                            case (int)eDocStatus.Released:
                                dr["WATER_MARK"] = "RELEASED";
                                break;
                            case (int)eDocStatus.Obsolete:
                                dr["WATER_MARK"] = "DOCUMENT OBSOLETE";
                                break;

                        }
                    }
                    else
                    {
                        // With a config row, the watermark text comes from its columns. When
                        // WM_HDR_FTR parses to 1, a printed-by line with the login name, the
                        // current local time and lsMessage is added.
                        int.TryParse(dr["DOC_STATUS"].ToString(), out liSelDocStatus);
                        int.TryParse(oDsSysConfig.Tables[0].Rows[0]["WM_HDR_FTR"].ToString(), out liWMHDRFTR);

                        retVal = oTools.GetDate(ref lsDTime, ref rsErr);
                        switch (liSelDocStatus)
                        {
                            case (int)eDocStatus.WIP:
                                if (oDsRevDocIDs.Tables[0].Select(" IDOC_ID = " + liSelDocId.ToString().Trim() + "").Length != 0)
                                    dr["WATER_MARK"] = oDsSysConfig.Tables[0].Rows[0]["WM_UNDER_REVISION"].ToString();
                                else
                                    dr["WATER_MARK"] = oDsSysConfig.Tables[0].Rows[0]["WM_WIP"].ToString();
                                // The "\\n" in this literal puts the two characters backslash and
                                // n into the watermark, not a line break. They are followed by
                                // "Printed By : ", the login name, a hyphen, the time and the
                                // status wording.
                                if (liWMHDRFTR == 1)
                                    dr["WATER_MARK"] = dr["WATER_MARK"] + "\\nPrinted By : " + oTools.LoginName + "-" + DateTime.Now.ToString() + " " + lsMessage;

                                break;
                            case (int)eDocStatus.Issued:
                                // Issued and Released documents both read the WM_RELESAED column.
                                // WM_APPROVED and WM_WF_COMPLETED are selected but not used here.
                                dr["WATER_MARK"] = oDsSysConfig.Tables[0].Rows[0]["WM_RELESAED"].ToString();
                                if (liWMHDRFTR == 1)
                                    dr["WATER_MARK"] = dr["WATER_MARK"] + "\\nPrinted By : " + oTools.LoginName + "-" + DateTime.Now.ToString() + " " + lsMessage;

                                break;
                            case (int)eDocStatus.Released:
                                dr["WATER_MARK"] = oDsSysConfig.Tables[0].Rows[0]["WM_RELESAED"].ToString();
                                if (liWMHDRFTR == 1)
                                    dr["WATER_MARK"] = dr["WATER_MARK"] + "\\nPrinted By : " + oTools.LoginName + "-" + DateTime.Now.ToString() + " " + lsMessage;

                                break;
                            case (int)eDocStatus.Obsolete:
                                // Obsolete documents always use fixed text, even when a config row
                                // exists.
                                dr["WATER_MARK"] = "DOCUMENT OBSOLETE";
                                if (liWMHDRFTR == 1)
                                    dr["WATER_MARK"] = dr["WATER_MARK"] + "\\nPrinted By : " + oTools.LoginName + "-" + DateTime.Now.ToString() + " " + lsMessage;

                                break;

                        }
                    }
                }

                // When every row is denied, a Yes/No prompt offers the details. The method then
                // returns 1 without printing, whatever the user answers.
                if (oDsSelIDs.Tables[0].Select("IS_PERMITTED <> 0 OR IS_PERMITTED IS NULL").Length == 0)
                {
                    rsErr = MsgManager.GetMessage("M_7604");

                    DataSet foDsError = new DataSet();
                    foDsError.Tables.Add(oDsSelIDs.Tables[0].Copy());
                    sMessage = "The selected documents cannot be printed due to lack of security privileges.  Do you want to see the details?";

                    // The default button is No (Button2), so pressing Enter skips the details
                    // grid.
                    if (MessageBox.Show(oTools.GetMessage(sMessage, 713026, false), oTools.ApplicationName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        sMessage = "The selected documents cannot be printed due to lack of security privileges\r\n" +
                            "Details of the documents, " + " " + "which are not printed is given below\r\n" +
                            "Please have a note that permission are granted based on Document genealogy";

                        // These first removals do not check Contains, so the table must still have
                        // every one of those columns. Each is either returned by the detail query
                        // or added above.
                        foDsError.Tables[0].Columns.Remove("DOC_STATUS");
                        foDsError.Tables[0].Columns.Remove("ORIGINAL_F_NAME");
                        foDsError.Tables[0].Columns.Remove("PRINT_FROM");
                        foDsError.Tables[0].Columns.Remove("WATER_MARK");
                        foDsError.Tables[0].Columns.Remove("IS_PERMITTED");
                        foDsError.Tables[0].Columns.Remove("GENO_KEY");
                        foDsError.Tables[0].Columns.Remove("SHEET_SIZE");
                        if (foDsError.Tables[0].Columns.Contains("PEN_ID"))
                            foDsError.Tables[0].Columns.Remove("PEN_ID");
                        if (foDsError.Tables[0].Columns.Contains("PEN_NAME"))
                            foDsError.Tables[0].Columns.Remove("PEN_NAME");
                        if (foDsError.Tables[0].Columns.Contains("PRINT_FROM"))
                            foDsError.Tables[0].Columns.Remove("PRINT_FROM");
                        if (foDsError.Tables[0].Columns.Contains("OBJECT_PERMISSION"))
                            foDsError.Tables[0].Columns.Remove("OBJECT_PERMISSION");
                        if (foDsError.Tables[0].Columns.Contains("SEC_MESSAGE"))
                            foDsError.Tables[0].Columns.Remove("SEC_MESSAGE");
                        if (foDsError.Tables[0].Columns.Contains("WF_TEAM_ID"))
                            foDsError.Tables[0].Columns.Remove("WF_TEAM_ID");
                        if (foDsError.Tables[0].Columns.Contains("USER_IN_ACTIVE"))
                            foDsError.Tables[0].Columns.Remove("USER_IN_ACTIVE");
                        if (foDsError.Tables[0].Columns.Contains("SECURE_GENO"))
                            foDsError.Tables[0].Columns.Remove("SECURE_GENO");
                        if (foDsError.Tables[0].Columns.Contains("IS_WF_RES"))
                            foDsError.Tables[0].Columns.Remove("IS_WF_RES");
                        if (foDsError.Tables[0].Columns.Contains("WF_RUN_ID"))
                            foDsError.Tables[0].Columns.Remove("WF_RUN_ID");
                        if (foDsError.Tables[0].Columns.Contains("INT_REV_NO"))
                            foDsError.Tables[0].Columns.Remove("INT_REV_NO");
                        if (foDsError.Tables[0].Columns.Contains("FILE_ID"))
                            foDsError.Tables[0].Columns.Remove("FILE_ID");
                        if (foDsError.Tables[0].Columns.Contains("PROCESS_ID"))
                            foDsError.Tables[0].Columns.Remove("PROCESS_ID");
                        if (foDsError.Tables[0].Columns.Contains("OBJECT_TYPE"))
                            foDsError.Tables[0].Columns.Remove("OBJECT_TYPE");
                        if (foDsError.Tables[0].Columns.Contains("SECURITY_TYPE"))
                            foDsError.Tables[0].Columns.Remove("SECURITY_TYPE");
                        if (foDsError.Tables[0].Columns.Contains("LOGIN_NAME"))
                            foDsError.Tables[0].Columns.Remove("LOGIN_NAME");
                        foDsError.AcceptChanges();

                        // Renames the remaining columns to readable grid headers. Error, sheet
                        // number and sheet count are renamed only if present.
                        foDsError.Tables[0].Columns["DOC_NO"].ColumnName = "Document Number";
                        foDsError.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Description";
                        foDsError.Tables[0].Columns["GENEALOGY_STRING"].ColumnName = "Document Genealogy";
                        foDsError.Tables[0].Columns["VERSION_NO"].ColumnName = "Version Number";
                        if (foDsError.Tables[0].Columns.Contains("ERROR_DESC"))
                            foDsError.Tables[0].Columns["ERROR_DESC"].ColumnName = "Error";
                        if (foDsError.Tables[0].Columns.Contains("SHEET_NO"))
                            foDsError.Tables[0].Columns["SHEET_NO"].ColumnName = "Sheet Number";
                        if (foDsError.Tables[0].Columns.Contains("NO_OF_SHEETS"))
                            foDsError.Tables[0].Columns["NO_OF_SHEETS"].ColumnName = "Number of Sheets";
                        foDsError.AcceptChanges();

                        // IDOC_ID is kept as the key column, and its name is passed to frmHelpGrid
                        // along with the table.
                        foDsError.Tables[0].PrimaryKey = new DataColumn[] { foDsError.Tables[0].Columns["IDOC_ID"] };
                        foDsError.AcceptChanges();

                        frmHelpGrid loHelpGrid = new frmHelpGrid(oTools.GetMessage(sMessage, 713034, false), foDsError, "IDOC_ID");

                        loHelpGrid.ShowDialog();

                    }
                    // All-denied is reported as success: the user has already been told, and rsErr
                    // carries the message fetched above.
                    retVal = 1;
                    return retVal;
                }


                // If only some rows are denied, they are taken out of the print set and the rest
                // still print.
                rows = oDsSelIDs.Tables[0].Select("IS_PERMITTED = 0 ");

                if (rows.Length != 0)
                {
                    DataSet foDSUnsecureDocs = new DataSet();
                    // The denied rows are copied into their own DataSet before being removed, so
                    // the details grid can still show them after they leave oDsSelIDs.
                    foDSUnsecureDocs.Merge(rows);

                    // Removing these rows from oDsSelIDs means the print server receives only
                    // permitted documents. The file list in oDsDocInfoRev never included them.
                    foreach (DataRow row in rows)
                    {
                        oDsSelIDs.Tables[0].Rows.Remove(row);
                    }
                    sMessage = "Some of the documents cannot be printed due to lack of security privileges.  Do you want to see the details?";

                    if (MessageBox.Show(oTools.GetMessage(sMessage, 713026, false), oTools.ApplicationName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        sMessage = "Some of the documents cannot be printed due to lack of security privileges\r\n" +
                            "Details of the documents, " + " " + "which are not printed is given below\r\n" +
                            "Please have a note that permission are granted based on Document genealogy";
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("DOC_STATUS"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("DOC_STATUS");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("ORIGINAL_F_NAME"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("ORIGINAL_F_NAME");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("PRINT_FROM"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("PRINT_FROM");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("WATER_MARK"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("WATER_MARK");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("IS_PERMITTED"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("IS_PERMITTED");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("GENO_KEY"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("GENO_KEY");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("SHEET_SIZE"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("SHEET_SIZE");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("PEN_ID"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("PEN_ID");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("PEN_NAME"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("PEN_NAME");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("FILE_ID"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("FILE_ID");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("OBJECT_PERMISSION"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("OBJECT_PERMISSION");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("WF_TEAM_ID"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("WF_TEAM_ID");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("USER_IN_ACTIVE"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("USER_IN_ACTIVE");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("SECURE_GENO"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("SECURE_GENO");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("IS_WF_RES"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("IS_WF_RES");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("WF_RUN_ID"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("WF_RUN_ID");
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("SEC_MESSAGE"))
                            foDSUnsecureDocs.Tables[0].Columns.Remove("SEC_MESSAGE");
                        foDSUnsecureDocs.AcceptChanges();

                        // Same header renaming as in the all-denied grid. Here the internal
                        // revision number stays visible as its own column.
                        foDSUnsecureDocs.Tables[0].Columns["DOC_NO"].ColumnName = "Document Number";
                        foDSUnsecureDocs.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Description";
                        foDSUnsecureDocs.Tables[0].Columns["GENEALOGY_STRING"].ColumnName = "Document Genealogy";
                        foDSUnsecureDocs.Tables[0].Columns["VERSION_NO"].ColumnName = "Version Number";
                        // INT_REV_NO is renamed without checking that it exists, so the query
                        // result must contain that column.
                        foDSUnsecureDocs.Tables[0].Columns["INT_REV_NO"].ColumnName = "Internal Revision Number";
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("ERROR_DESC"))
                            foDSUnsecureDocs.Tables[0].Columns["ERROR_DESC"].ColumnName = "Error";
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("SHEET_NO"))
                            foDSUnsecureDocs.Tables[0].Columns["SHEET_NO"].ColumnName = "Sheet Number";
                        if (foDSUnsecureDocs.Tables[0].Columns.Contains("NO_OF_SHEETS"))
                            foDSUnsecureDocs.Tables[0].Columns["NO_OF_SHEETS"].ColumnName = "Number of Sheets";
                        foDSUnsecureDocs.AcceptChanges();
                        foDSUnsecureDocs.Tables[0].PrimaryKey = new DataColumn[] { foDSUnsecureDocs.Tables[0].Columns["IDOC_ID"] };
                        foDSUnsecureDocs.AcceptChanges();


                        frmHelpGrid loHelpGrid = new frmHelpGrid(oTools.GetMessage(sMessage, 713034, false), foDSUnsecureDocs, "IDOC_ID");

                        loHelpGrid.ShowDialog();

                    }
                }

                // Works out where the queued files are held. It fills foDsTemFile and lnAVSFilId,
                // which are both passed to the print call. Any failure becomes -1, and rsErr keeps
                // the helper's text.
                retVal = loFileManger.GetFileAvilableServer(oDsDocInfoRev, ref foDsTemFile, ref lnAVSFilId, ref rsErr);

                if (retVal < 1)
                {
                    retVal = -1;
                    return retVal;

                }

                // vALDocIDs still holds every requested id, including denied ones, while oDsSelIDs
                // holds only the permitted rows with their watermarks. The print details come back
                // through roDsPrintInfo.
                retVal = loAvSch.printDocumentServer(vALDocIDs, lnAVSFilId, oDsSelIDs, foDsTemFile, ref roDsPrintInfo, ref rsErr);
                if (retVal < 1)
                {
                    retVal = -1;
                    return retVal;
                }

                return retVal;

            }
            catch (Exception exc)
            {
                // Any exception becomes -1, with its message in rsErr.
                retVal = -1;
                rsErr = exc.Message;
                // Logging is wrapped on its own so that a failure while writing the log cannot
                // replace the original error or escape the method.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "Print_BulkWeb", "DocumentTools", "Utilities");

                }
                catch
                {
                }

                return retVal;
            }

            finally
            {
                // Runs on every exit, including the early returns inside the try block.
                loToolSecurity = null;
            }
        }

    }
}

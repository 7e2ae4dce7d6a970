/*
 * Supplies document helpers that read and write the database through oTools.GetData and
 * oTools.ExecuteSQL, plus a checkout register kept as Checkout.xml under a TEMP folder on the
 * shared drive path. Signature handling chains reads: GetLinkedDocRevAndVersion fetches the linked
 * document's current revision and version, CheckSignatureObseleted compares them with the values
 * stored in PDF_SIGNATURE, and CreateDocumentOperationLog records a signing entry for a matching
 * link. CorrectMenuPosition aligns MENU_ITEM_DETAILS with a live context menu in two passes, one
 * for the logged-in user's stored rows and one for rows stored under a fixed login name. It queues
 * every statement and runs them together in one ExecuteSQL call. The checkout methods load
 * Checkout.xml into a DataSet shaped like CreateDataSet's table, edit rows, and write the whole
 * file back; check-in also prunes rows through ClearEntriesCheckoutXML.
 */
#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using FileManager;
using Nucleus_GateWay;


#endregion

namespace Utilities
{
    public partial class DocumentTools
    {
        #region Methods

        #region Documents Related

        /// <summary>
        /// Reads the revision and version of the document linked to iSpecterID through
        /// DOC_INFO_ASSO. If several documents are linked, only the first returned row is used.
        /// Exceptions are swallowed, so callers only ever see the two out values.
        /// </summary>
        private void GetLinkedDocRevAndVersion(int iSpecterID, ref int RevNo, ref int VersionNo)
        {
            String[] sqry = new string[1];
            int retVal = -1;
            String sErr = String.Empty;
            DataSet ds = new DataSet();
            // Both outputs are reset before the query, so a failed query, a missing link or an
            // exception all leave RevNo = 0 and VersionNo = 0.
            RevNo = 0;
            VersionNo = 0;
            try
            {
                sqry[0] = @"*, SELECT DI.INT_REV_NO,DI.VERSION_NO " +
                                        " FROM DOC_INFO DI " +
                                        " INNER JOIN DOC_INFO_ASSO DIASSO ON DI.IDOC_ID=DIASSO.LINK_OBJECT_ID " +
                                        " WHERE DIASSO.DOC_ID_ASSO=" + iSpecterID.ToString();
                retVal = oTools.GetData(oTools.Native, sqry, ref ds, ref sErr);
                if (retVal != (int)Constants.ResultType.Failure)
                {

                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // TryParse yields 0 when a column is DBNull (its ToString is empty) or not
                        // numeric, so a null revision reads as 0.
                        Int32.TryParse(ds.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out RevNo);
                        Int32.TryParse(ds.Tables[0].Rows[0]["VERSION_NO"].ToString(), out VersionNo);
                    }
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Logs an Electronic_Signature operation for the document linked to iSpecterID. It does so
        /// only when a link exists whose revision and version equal the DOC_REV_NO and
        /// DOC_VERSION_NO stored on that PDF_SIGNATURE row.
        /// </summary>
        private void CreateDocumentOperationLog(int iSpecterID)
        {
            String[] sqry = new string[2];
            int retVal = -1;
            String sErr = String.Empty;
            DataSet ds = new DataSet();
            int iDocID = 0;
            int iIntRevNo = 0;
            int iVerNo = 0;
            cDocument oDoc = new cDocument(ref oTools);
            DataSet odsLogOper = new DataSet();
            try
            {
                // The joins on LINK_OBJECT_INT_REV_NO and on PDF_SIGNATURE's revision and version
                // drop any link whose document moved past the signed revision or version. In that
                // case no row comes back and nothing is logged.
                sqry[0] = @"*, SELECT DI.IDOC_ID,DI.INT_REV_NO,DI.VERSION_NO " +
                  " FROM DOC_INFO DI " +
                  "       INNER JOIN DOC_INFO_ASSO DIASSO ON DI.IDOC_ID=DIASSO.LINK_OBJECT_ID " +
                  "               AND DI.INT_REV_NO = DIASSO.LINK_OBJECT_INT_REV_NO " +
                  "       INNER JOIN PDF_SIGNATURE PS ON PS.SPECTOR_ID = DIASSO.DOC_ID_ASSO " +
                  "               AND PS.DOC_REV_NO = DI.INT_REV_NO " +
                  "               AND PS.DOC_VERSION_NO = DI.VERSION_NO " +
                  "WHERE DIASSO.DOC_ID_ASSO = " + iSpecterID.ToString();
                retVal = oTools.GetData(oTools.Native, sqry, ref ds, ref sErr);
                if (retVal != (int)Constants.ResultType.Failure)
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        Int32.TryParse(ds.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocID);
                        Int32.TryParse(ds.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iIntRevNo);
                        Int32.TryParse(ds.Tables[0].Rows[0]["VERSION_NO"].ToString(), out iVerNo);
                    }
                    // iDocID stays 0 when the query returns no row, which skips logging entirely.
                    if (iDocID > 0)
                    {
                        // GetSchemaLogOperation supplies an empty DataSet whose INPUT_MAIN table
                        // has the columns LogOperation expects. One row is added with the workflow
                        // process id, a null FILE_ID and the matched revision and version.
                        oDoc.GetSchemaLogOperation(ref odsLogOper, ref sErr);
                        if (odsLogOper != null && odsLogOper.Tables.Count > 0 && odsLogOper.Tables.Contains("INPUT_MAIN"))
                        {
                            DataRow drRow = null;
                            drRow = odsLogOper.Tables["INPUT_MAIN"].NewRow();
                            drRow["PROCESS_ID"] = (int)Constants.ProcessID.eWorkFlow;
                            drRow["OPERATION_TYPE"] = (int)Constants.DocumentOperations.Electronic_Signature;
                            drRow["IDOC_ID"] = iDocID;
                            drRow["FILE_ID"] = DBNull.Value;
                            drRow["INT_REV_NO"] = iIntRevNo; ;
                            drRow["VERSION_NO"] = iVerNo; ;
                            drRow["DESCRIPTION"] = "Electronically Signed";
                            odsLogOper.Tables["INPUT_MAIN"].Rows.Add(drRow);
                        }
                        // LogOperation is called once the schema call returns, whether or not
                        // INPUT_MAIN was found and a row added.
                        oDoc.LogOperation(ref odsLogOper, ref sErr);
                        oDoc = null;
                        odsLogOper = null;
                    }
                }
            }
            catch (Exception exp)
            {
                try
                {
                    // The error is recorded under the method label passed here. A failure inside
                    // the logger itself is swallowed so the caller never sees an exception.
                    oTools.ErrorLog(exp.ToString(), exp.Message, "GetLinkedDocID", "DocumentTools", "Utilities");

                }
                catch
                { }
            }
            finally
            {
                ds = null;
                sqry = null;
                //Document Object
                oDoc = null;
                odsLogOper = null;
            }
        }


        /// <summary>
        /// Marks the PDF_SIGNATURE rows for iSpecterId as obsolete once the linked document has
        /// moved on. Example: signed revision 2 version 1 with current revision 3 becomes obsolete,
        /// and so does current revision 2 version 2. Current revision 2 version 1 leaves the row
        /// untouched.
        /// </summary>
        private void CheckSignatureObseleted(int iSpecterId)
        {
            String[] sqry = new string[1];
            String sErr = String.Empty;
            int retVal = -1;
            DataSet ds = new DataSet();
            int iDocRevNo = 0;
            int iDocVerNo = 0;
            int iCurDocRevNo = 0;
            int iCurVerNo = 0;
            try
            {
                // The current revision and version are read first. If no document is linked they
                // stay 0, 0, and the comparison below is then false for any non-negative signed
                // values.
                GetLinkedDocRevAndVersion(iSpecterId, ref iCurDocRevNo, ref iCurVerNo);
                sqry[0] = @"*,SELECT DOC_REV_NO,DOC_VERSION_NO FROM PDF_SIGNATURE WHERE SPECTOR_ID=" + iSpecterId.ToString();
                retVal = oTools.GetData(oTools.Native, sqry, ref ds, ref sErr);
                if (retVal != (int)Constants.ResultType.Failure)
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // Int32.Parse throws on a null or non-numeric value. The exception lands
                        // in the empty catch, so the status is left as it was.
                        iDocRevNo = Int32.Parse(ds.Tables[0].Rows[0]["DOC_REV_NO"].ToString());
                        iDocVerNo = Int32.Parse(ds.Tables[0].Rows[0]["DOC_VERSION_NO"].ToString());
                        // Either test alone triggers the change. A higher current revision counts
                        // even when the version is lower, and a higher current version counts even
                        // when the revision is not higher.
                        if (iCurDocRevNo > iDocRevNo || iDocVerNo < iCurVerNo)
                        {
                            //Change the Signature Status as OBSELETED
                            String sRemarks = "Document Changed";
                            String[] sqryUpdate = new string[1];
                            // The UPDATE text replaces the SELECT in sqry, while sqryUpdate is the
                            // by-ref companion array ExecuteSQL takes. The WHERE clause covers
                            // every PDF_SIGNATURE row with this SPECTOR_ID.
                            sqry[0] = @"UPDATE PDF_SIGNATURE SET STATUS=" + ((int)SignatureStatus.OBSELETE).ToString() +
                                ",REMARK= N'" + sRemarks + "'" +
                                " WHERE SPECTOR_ID=" + iSpecterId.ToString();
                            retVal = oTools.ExecuteSQL(oTools.Native, sqry, ref sqryUpdate, ref sErr);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Replaces the caller's DataSet with a new one filled with the font name, size, style and
        /// ARGB colour columns of every PDF_SIGNATURE_CONFIGURATION row. On error the caller
        /// receives whatever the DataSet held when the exception was swallowed, possibly no tables.
        /// </summary>
        public void GetSignatureConfiguration(ref DataSet oDsconfig)
        {
            String[] sqry = new string[1];
            String sErr = String.Empty;
            int retVal = -1;
            oDsconfig = new DataSet();
            try
            {
                sqry[0] = @"*,SELECT FONT,FONT_SIZE,FONT_STYLE,COLOR_A,COLOR_R,COLOR_G,COLOR_B FROM PDF_SIGNATURE_CONFIGURATION";
                retVal = oTools.GetData(oTools.Native, sqry, ref oDsconfig, ref sErr);
            }
            catch (Exception exp)
            {
            }
        }


        /// <summary>
        /// Returns true only when IntegratePDFViewer equals 1 and all three listed assemblies exist
        /// in oTools.ApplicationPath. Any other setting, a missing file or an exception returns
        /// false.
        /// </summary>
        public bool CheckPDFComponents()
        {
            bool flag = false;
            try
            {
                if (oTools.IntegratePDFViewer == 1)
                {
                    if ((File.Exists(oTools.ApplicationPath + "\\PDFViewerDLL.dll") == true)
                                                    && (File.Exists(oTools.ApplicationPath + "\\O2S.Components.PDFRender4NET.dll") == true)
                                                    && (File.Exists(oTools.ApplicationPath + "\\O2S.Components.PDFView4NET.dll") == true))
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception exp)
            {
            }
            return flag;
        }
        /// <summary>
        /// This method will insert / update menuitems details to the database
        /// </summary>
        /// <param name="csMenu">Context Menu</param>
        /// <param name="sFormName">Form name on which the context menu exists</param>
        /// <param name="sMenuName">Context Menu Control name </param>
        /// <param name="sProject">Project Name in which form is being used</param>
        /// <param name="oObject">ConfigureDetail enum used for identifying the type of menu being used</param>
        public void CorrectMenuPosition(ref ContextMenuStrip csMenu, string sFormName, string sMenuName, string sProject, Enumerators.ConfigureDetail oObject)
        {
            string[] sqry = new string[2];
            string[] ssqry = null;
            int retVal = 0;
            string sErr = string.Empty;
            DataSet ds = new DataSet();
            DataSet dsgc = new DataSet();
            int iMainMenuID = -1;
            int retCode = -1;
            string sText = string.Empty;
            string sqrySearch = string.Empty;
            int iTotal = 0;
            DataRow[] drr = null;
            DataRow[] drrSep = null;
            ArrayList oQry = new ArrayList();
            string sQry = string.Empty;
            int iMainMenuIDWrench = 0;
            // Separators are stored by name as "Separator 1", "Separator 2" and so on, numbered in
            // menu order. The counter restarts at 1 for the second pass.
            int iSepPosition = 1;
            // Next MENU_ORDER handed to newly inserted rows, kept one past the highest stored
            // order so new rows never reuse an existing order.
            int iMenuOrder = 0;
            try
            {
                //Get menu details for the logged in user
                sqry[0] = @"*, SELECT MID.MENU_ID, MID.MENU_ITEM_NAME, MID.VISIBLE, MID.SL_NO,0 IS_PROCESSED,MID.MENU_ORDER,MID.IS_DENIED " +
                          "   FROM MENU_ITEM_DETAILS  MID " +
                          "   INNER JOIN FORM_MENU_MSTR   " +
                          "   ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID   " +
                          "   WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "' and " +
                          "   PROJECT =  N'" + oTools.CompileSQL(sProject) + "' and  " +
                          "  FORM_NAME =  N'" + oTools.CompileSQL(sFormName) + "' and   " +
                          "   MENU_NAME =  N'" + oTools.CompileSQL(sMenuName) + "' and " +
                          "   OBJECT =" + ((int)oObject).ToString() + " ORDER BY MENU_ORDER ASC";

                sqry[1] = @"*, SELECT MID.MENU_ID, MID.MENU_ITEM_NAME, MID.VISIBLE, MID.SL_NO,MID.MENU_ORDER,0 IS_PROCESSED,MID.IS_DENIED " +
                          "   FROM MENU_ITEM_DETAILS  MID " +
                          "   INNER JOIN FORM_MENU_MSTR   " +
                          "   ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID   " +
                          "   WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "' and " +
                          "   MENU_ITEM_NAME Like 'Separator%'  and  " +
                          "   PROJECT =  N'" + oTools.CompileSQL(sProject) + "' and  " +
                          "  FORM_NAME =  N'" + oTools.CompileSQL(sFormName) + "' and   " +
                          "   MENU_NAME =  N'" + oTools.CompileSQL(sMenuName) + "' and " +
                          "   OBJECT =" + ((int)oObject).ToString() + " ORDER BY MENU_ORDER ASC";
                // Both queries go in one GetData call, so ds receives them as Tables[0] and
                // Tables[1] in that order. retVal is not checked; the later row-count guards
                // decide whether the first pass runs.
                retVal = oTools.GetData(oTools.Native, sqry, ref ds, ref sErr);


                //Get menu details for the wrench user
                sqry = new string[2];
                // The same pair of queries runs against rows stored under the fixed login name in
                // the query, filling dsgc for the second pass.
                sqry[0] = @"*, SELECT MID.MENU_ID, MID.MENU_ITEM_NAME, MID.VISIBLE, MID.SL_NO,0 IS_PROCESSED,MID.MENU_ORDER,MID.IS_DENIED " +
                          "   FROM MENU_ITEM_DETAILS  MID " +
                          "   INNER JOIN FORM_MENU_MSTR   " +
                          "   ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID   " +
                          "   WHERE LOGIN_NAME = 'WRENCH' and " +
                          "   PROJECT =  N'" + oTools.CompileSQL(sProject) + "' and  " +
                          "  FORM_NAME =  N'" + oTools.CompileSQL(sFormName) + "' and   " +
                          "   MENU_NAME =  N'" + oTools.CompileSQL(sMenuName) + "' and " +
                          "   OBJECT =" + ((int)oObject).ToString() + " ORDER BY MENU_ORDER ASC";

                sqry[1] = @"*, SELECT MID.MENU_ID, MID.MENU_ITEM_NAME, MID.VISIBLE, MID.SL_NO,MID.MENU_ORDER,0 IS_PROCESSED,MID.IS_DENIED " +
                          "   FROM MENU_ITEM_DETAILS  MID " +
                          "   INNER JOIN FORM_MENU_MSTR   " +
                          "   ON MID.MENU_ID = FORM_MENU_MSTR.MENU_ID   " +
                          "   WHERE LOGIN_NAME = 'WRENCH' and " +
                          "   MENU_ITEM_NAME Like 'Separator%'  and  " +
                          "   PROJECT =  N'" + oTools.CompileSQL(sProject) + "' and  " +
                          "  FORM_NAME =  N'" + oTools.CompileSQL(sFormName) + "' and   " +
                          "   MENU_NAME =  N'" + oTools.CompileSQL(sMenuName) + "' and " +
                          "   OBJECT =" + ((int)oObject).ToString() + " ORDER BY MENU_ORDER ASC";

                retVal = oTools.GetData(oTools.Native, sqry, ref dsgc, ref sErr);

                // iTotal counts every ToolStrip item, separators and the Configure Menu entry
                // included. The loop index i is stored as SL_NO, so SL_NO is the item's position
                // in the live menu.
                iTotal = csMenu.Items.Count;
                //Check to see whether the Menu details are already present or not
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The first row's MENU_ID keys every statement queued in this pass.
                    iMainMenuID = oTools.ConvertToInt(ds.Tables[0].Rows[0]["MENU_ID"].ToString());
                    // Compute returns the largest stored MENU_ORDER. Example: stored orders 0 to 4
                    // give 4, so the first new row gets 5.
                    iMenuOrder = oTools.ConvertToInt(ds.Tables[0].Compute("MAX(MENU_ORDER)", "").ToString());
                    iMenuOrder = iMenuOrder + 1;        //Needs to increment to ensure existing records are not overwritten

                    //Delete the Separator items and update them back to the database 
                    sQry = @" DELETE FROM MENU_ITEM_DETAILS " +
                                            " WHERE MENU_ITEM_NAME LIKE 'Separator%' " +
                                            " AND MENU_ID=" + iMainMenuID.ToString();
                    // All stored separators are deleted up front and re-inserted in the loop with
                    // their current positions. Named items are instead updated in place, keeping
                    // their VISIBLE, MENU_ORDER and IS_DENIED values.
                    oQry.Add(sQry);
                    for (int i = 0; i < iTotal; i++)
                    {
                        // ToolStripItem.ToString returns the item's Text, or the type name when
                        // Text is empty, which is how separators are recognised below. Removing
                        // "&" lets a mnemonic caption such as "&Open" match a stored "Open".
                        sText = csMenu.Items[i].ToString();
                        sText = sText.Replace("&", "");
                        // The Configure Menu entry is skipped and never stored.
                        if (sText.Equals("Configure Menu"))
                        {
                        }
                        else
                        {
                            if (sText.Equals("System.Windows.Forms.ToolStripSeparator") == false)
                            {
                                //Find out whether menu exists in the database or not
                                drr = ds.Tables[0].Select("MENU_ITEM_NAME='" + oTools.CompileSQL(sText) + "'");
                                if (drr.Length == 0)
                                {
                                    // A menu item with no stored row is inserted hidden (VISIBLE
                                    // 0) at its current position, taking the next MENU_ORDER. The
                                    // second pass inserts the same case as visible.
                                    sQry = @" INSERT INTO MENU_ITEM_DETAILS(MENU_ID,MENU_ITEM_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED) " +
                                      " VALUES (" + iMainMenuID.ToString() + ", N'" + oTools.CompileSQL(sText) + "',0," + i.ToString() + "," + iMenuOrder.ToString() + ",0)";
                                    oQry.Add(sQry);
                                    iMenuOrder = iMenuOrder + 1;
                                }
                                else
                                {
                                    //Update SL_NO only if changes existed
                                    if (i != oTools.ConvertToInt(drr[0]["SL_NO"].ToString()))
                                    {
                                        // Only SL_NO is rewritten, and only when the item's
                                        // position differs from the stored one.
                                        sQry = @" UPDATE MENU_ITEM_DETAILS SET SL_NO=" + i.ToString() + " WHERE MENU_ITEM_NAME= N'" + oTools.CompileSQL(sText) + "' AND MENU_ID=" + iMainMenuID.ToString();
                                        oQry.Add(sQry);
                                    }
                                    // Setting the flag keeps the row out of the deletion sweep
                                    // after the loop.
                                    drr[0]["IS_PROCESSED"] = 1;  //Mark the updated records as processed
                                }
                            }
                            else
                            {
                                //Find a separator where its visibility is taken from the user retrieved in the first query.
                                drrSep = ds.Tables[1].Select("IS_PROCESSED =0 AND VISIBLE = 1");
                                // Each separator in the menu reuses the next unprocessed visible
                                // stored separator, copying its MENU_ORDER and IS_DENIED. Example:
                                // stored visible separators with orders 3 and 7 give the first
                                // separator order 3, the second order 7, and a third a new hidden
                                // row at iMenuOrder.
                                if (drrSep.Length != 0)
                                {
                                    sQry = @" INSERT INTO MENU_ITEM_DETAILS(MENU_ID,MENU_ITEM_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED) " +
                                        " VALUES (" + iMainMenuID.ToString() + ",'Separator " + iSepPosition.ToString() + "',1," + i.ToString() + "," + drrSep[0]["MENU_ORDER"].ToString() + "," + oTools.ConvertToInt(drrSep[0]["IS_DENIED"].ToString()) + ")";
                                    oQry.Add(sQry);
                                    drrSep[0]["IS_PROCESSED"] = 1;  //Mark the updated records as processed
                                }
                                else
                                {
                                    //If separator is coming after the new menu ( which is not there in the database) then 
                                    //insert with separator status as 0
                                    sQry = @" INSERT INTO MENU_ITEM_DETAILS(MENU_ID,MENU_ITEM_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED) " +
                                       " VALUES (" + iMainMenuID.ToString() + ",'Separator " + iSepPosition.ToString() + "',0," + i.ToString() + "," + iMenuOrder.ToString() + ",0)";
                                    oQry.Add(sQry);
                                    iMenuOrder = iMenuOrder + 1;
                                }
                                // The name counter advances for every separator, whichever branch
                                // inserted it.
                                iSepPosition += 1;
                            }
                            //Only From Wrench Explorer last openDocMenu need not be inserted or updated
                            if (sFormName.Equals("frmWrenchExplorer") && oObject == Shared.Enumerators.ConfigureDetail.CONTEXT_MENU
                                && i == (iExplorerDocMenuCnt - 1))
                            {
                                // For this form and context menu, the loop stops after the item at
                                // index iExplorerDocMenuCnt - 1, so later items get no insert or
                                // SL_NO update.
                                break;
                            }
                        }
                    }

                    //Once updates are made for all, remove remaining records from the table
                    ds.Tables[0].AcceptChanges();
                    // Any stored named item not matched by a live menu item gets a DELETE.
                    // Example: a stored "Print" missing from the menu is removed. Separators are
                    // excluded because they were already deleted as a group.
                    drr = ds.Tables[0].Select("IS_PROCESSED =0 and MENU_ITEM_NAME not like 'Separator%'");
                    if (drr.Length != 0)
                    {
                        for (int i = 0; i < drr.Length; i++)
                        {
                            sQry = @" DELETE FROM MENU_ITEM_DETAILS " +
                                   " WHERE MENU_ITEM_NAME=  N'" + oTools.CompileSQL(drr[i]["MENU_ITEM_NAME"].ToString()) +
                                   "' AND MENU_ID=" + iMainMenuID.ToString();
                            oQry.Add(sQry);
                        }
                    }
                }

                // The second pass runs whenever dsgc has tables, even with no stored rows. In that
                // case it creates the menu master row first.
                if (dsgc != null && dsgc.Tables.Count > 0)
                {
                    iSepPosition = 1;
                    iMenuOrder = 0;
                    if (dsgc.Tables[0].Rows.Count > 0)
                    {
                        // Same setup as the first pass: MENU_ID from the first row, MENU_ORDER one
                        // past the stored maximum, and a queued delete of the stored separators.
                        iMainMenuIDWrench = oTools.ConvertToInt(dsgc.Tables[0].Rows[0]["MENU_ID"].ToString());
                        iMenuOrder = oTools.ConvertToInt(dsgc.Tables[0].Compute("MAX(MENU_ORDER)", "").ToString());
                        iMenuOrder = iMenuOrder + 1;        //Needs to increment to ensure existing records are not overwritten

                        //Delete the Separator items and update them back to the database 
                        sQry = @" DELETE FROM MENU_ITEM_DETAILS " +
                                            " WHERE MENU_ITEM_NAME LIKE 'Separator%' " +
                                            " AND MENU_ID=" + iMainMenuIDWrench.ToString();
                        oQry.Add(sQry);
                    }
                    else
                    {
                        //Get next menu id
                        retVal = oTools.GetNextID("NEXT_MENU_ID", "SYS_COUNTERS", ref iMainMenuIDWrench, ref sErr);
                        // With no stored rows, a new menu id comes from the NEXT_MENU_ID counter
                        // in SYS_COUNTERS. Any old FORM_MENU_MSTR row for this form, menu, project
                        // and object under the fixed login is deleted and a fresh one inserted.
                        // Both statements are queued ahead of the item inserts that use the new
                        // id.
                        sQry = string.Format(@" DELETE FROM FORM_MENU_MSTR " +
                                           " WHERE LOGIN_NAME='WRENCH' AND FORM_NAME = N'{0}' AND MENU_NAME=N'{1}'" +
                                           "  AND PROJECT=N'{2}' AND OBJECT=N'{3}'", oTools.CompileSQL(sFormName), oTools.CompileSQL(sMenuName), oTools.CompileSQL(sProject),
                                                (int)oObject);
                        oQry.Add(sQry);
                        oQry.Add(string.Format(@"INSERT  INTO FORM_MENU_MSTR (MENU_ID, FORM_NAME, MENU_NAME, PROJECT, LOGIN_NAME, OBJECT) VALUES  " +
                                            @" ( {0}, '{1}' , '{2}' , '{3}' , 'WRENCH' , '{4}')", iMainMenuIDWrench, oTools.CompileSQL(sFormName), oTools.CompileSQL(sMenuName), oTools.CompileSQL(sProject), (int)oObject));
                    }
                    // The separator numbering restarts so these rows are named from "Separator 1"
                    // like the first pass.
                    iSepPosition = 1;
                    for (int i = 0; i < iTotal; i++)
                    {
                        sText = csMenu.Items[i].ToString();
                        sText = sText.Replace("&", "");
                        if (sText.Equals("Configure Menu"))
                        {
                            retCode = 0;
                        }
                        else
                        {
                            if (sText.Equals("System.Windows.Forms.ToolStripSeparator") == false)
                            {
                                //Find out whether menu exists in the database or not
                                drr = dsgc.Tables[0].Select("MENU_ITEM_NAME='" + oTools.CompileSQL(sText) + "'");
                                if (drr.Length == 0)
                                {
                                    // New items in this pass are inserted visible (VISIBLE 1),
                                    // unlike the hidden inserts of the first pass.
                                    sQry = @" INSERT INTO MENU_ITEM_DETAILS(MENU_ID,MENU_ITEM_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED) " +
                                      " VALUES (" + iMainMenuIDWrench.ToString() + ", N'" + oTools.CompileSQL(sText) + "',1," + i.ToString() + "," + iMenuOrder.ToString() + ",0)";
                                    oQry.Add(sQry);
                                    iMenuOrder = iMenuOrder + 1;
                                }
                                else
                                {
                                    //Update SL_NO only if changes existed
                                    if (i != oTools.ConvertToInt(drr[0]["SL_NO"].ToString()))
                                    {
                                        sQry = @" UPDATE MENU_ITEM_DETAILS SET SL_NO=" + i.ToString() + " WHERE MENU_ITEM_NAME= N'" + oTools.CompileSQL(sText) + "' AND MENU_ID=" + iMainMenuIDWrench.ToString();
                                        oQry.Add(sQry);
                                    }
                                    drr[0]["IS_PROCESSED"] = 1;  //Mark the updated records as processed
                                }
                            }
                            else
                            {
                                // Separators reuse stored visible separator rows from dsgc's
                                // second table in order, exactly as in the first pass.
                                drrSep = dsgc.Tables[1].Select("IS_PROCESSED =0 AND VISIBLE = 1");
                                if (drrSep.Length != 0)
                                {
                                    sQry = @" INSERT INTO MENU_ITEM_DETAILS(MENU_ID,MENU_ITEM_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED) " +
                                        " VALUES (" + iMainMenuIDWrench.ToString() + ",'Separator " + iSepPosition.ToString() + "',1," + i.ToString() + "," + drrSep[0]["MENU_ORDER"].ToString() + "," + oTools.ConvertToInt(drrSep[0]["IS_DENIED"].ToString()) + ")";
                                    oQry.Add(sQry);
                                    drrSep[0]["IS_PROCESSED"] = 1;  //Mark the updated records as processed
                                }
                                else
                                {
                                    sQry = @" INSERT INTO MENU_ITEM_DETAILS(MENU_ID,MENU_ITEM_NAME,VISIBLE,SL_NO,MENU_ORDER,IS_DENIED) " +
                                       " VALUES (" + iMainMenuIDWrench.ToString() + ",'Separator " + iSepPosition.ToString() + "',0," + i.ToString() + "," + iMenuOrder.ToString() + ",0)";
                                    oQry.Add(sQry);
                                    iMenuOrder = iMenuOrder + 1;
                                }
                                iSepPosition += 1;
                            }
                            //Only From Wrench Explorer last openDocMenu need not be inserted or updated
                            if (sFormName.Equals("frmWrenchExplorer") && oObject == Shared.Enumerators.ConfigureDetail.CONTEXT_MENU
                                && i == (iExplorerDocMenuCnt - 1))
                            {
                                break;
                            }
                        }
                    }

                    //Once updates are made for all, remove remaining records from the table
                    dsgc.Tables[0].AcceptChanges();
                    // Named rows under the fixed login that no live item matched are queued for
                    // deletion.
                    drr = dsgc.Tables[0].Select("IS_PROCESSED =0 and MENU_ITEM_NAME not like 'Separator%'");
                    if (drr.Length != 0)
                    {
                        for (int i = 0; i < drr.Length; i++)
                        {
                            sQry = @" DELETE FROM MENU_ITEM_DETAILS " +
                                   " WHERE MENU_ITEM_NAME=  N'" + oTools.CompileSQL(drr[i]["MENU_ITEM_NAME"].ToString()) +
                                   "' AND MENU_ID=" + iMainMenuIDWrench.ToString();
                            oQry.Add(sQry);
                        }
                    }
                }
                // Every statement from both passes is run in one ExecuteSQL call. When nothing was
                // queued, no call is made. ssqry is sized to match as the by-ref output array.
                if (oQry.Count > 0)
                {
                    sqry = new string[oQry.Count];
                    ssqry = new string[oQry.Count];
                    oQry.CopyTo(sqry);
                    retVal = oTools.ExecuteSQL(oTools.Native, sqry, ref ssqry, ref sErr);
                }
            }
            catch (Exception exp)
            {
            }
        }
        /// <summary>
        /// Method called from OpenDocument
        /// Gets the Specter ID and calls CreateSpector_Client and
        /// CreatePDFServerRequest
        /// </summary>
        /// <param name="iDocId">Doc ID</param>
        /// <param name="sErr">Error Message</param>
        /// <returns> 1 if success ;
        ///           0 client side <br/>
        ///           -1 server side<br/>
        /// </returns>
        public int CreateSpecter(int iDocId, ref DataSet odsSpec, ref string sErr)
        {
            // Produces a PDF copy of a document by tracing the paths below. It returns 1 when a
            // client-side copy is made and 2 when a server request is queued. It returns 0 for an
            // ApplicationException (blocked disposition or no way to make a copy) and -1 for any
            // other failure, with sErr holding the message.
            int iResult = -1;
            DocumentTools doc = new DocumentTools(ref oTools);
            string sMsg = string.Empty;
            string sError = string.Empty;
            int iStatus = -1;
            string sfileExt = string.Empty;
            string sFileName = string.Empty;
            int iFileId = -1;
            bool IsClientCopyGenerated = false;
            int iFileTypId = -1;
            try
            {
                if (oTools.IntegratePDFViewer == (int)Constants.IntegratePDFView.NO)
                {
                    sErr = "PDFViewer not installed";
                    iResult = -1;
                }
                // GetFileType fills the file type id, extension, file name and file id that the
                // later steps use.
                iResult = doc.GetFileType(iDocId, ref iFileTypId, ref sfileExt, ref sFileName, ref iFileId);
                //Convert into Specter
                if (iResult != (int)Constants.ResultType.Success)
                    throw new Exception("Error while fetching file type.");
                // Any result other than Success is rethrown as a general Exception, which ends in
                // -1.
                iResult = doc.Get_SpecterFileDisposition_Status(iFileId, ref iStatus, ref sErr);
                if (iResult != (int)Constants.ResultType.Success)
                {
                    throw new Exception(sErr);
                }

                // A disposition status of 0 stops conversion. A localized message naming the file
                // is thrown as ApplicationException, so the method returns 0.
                if (iStatus == 0)
                {
                    //Get file name along with the extension for the document
                    sMsg = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_9101") + sFileName + WMsg.MsgManager.GetMessage("M_9102"), 708106, false);
                    throw new System.ApplicationException(sMsg);

                }
                //Local Copy of the file is not supported for the files with the following extensions
                if ((!((sfileExt.ToUpper().Trim().Equals(".DWG")) || (sfileExt.ToUpper().Trim().Equals(".DOC")) ||
                    (sfileExt.ToUpper().Trim().Equals(".DOCX")) ||
                    (sfileExt.ToUpper().Trim().Equals(".XLS")) || (sfileExt.ToUpper().Trim().Equals(".XLSX")) ||
                    (sfileExt.ToUpper().Trim().Equals(".PPT")) || (sfileExt.ToUpper().Trim().Equals(".PPTX")) ||
                    (sfileExt.ToUpper().Trim().Equals(".VSD")) || (sfileExt.ToUpper().Trim().Equals(".VSDX")) ||
                    (sfileExt.ToUpper().Trim().Equals(".PDF")) || (sfileExt.ToUpper().Trim().Equals(".TIF")) ||
                    (sfileExt.ToUpper().Trim().Equals(".JPG")) || (sfileExt.ToUpper().Trim().Equals(".GIF"))
                    ))
                    || sfileExt.ToUpper().Trim().Equals(".RTF")  //Added to provide compatibilty for File types RTF
                    )
                {
                    // The client-side conversion is tried only for extensions outside the listed
                    // set, or for .RTF. Example: ".txt" and ".rtf" go here, while ".docx" and
                    // ".pdf" go straight to the server request. The extension is trimmed and
                    // upper-cased, so " .Pdf" counts as .PDF.
                    iResult = doc.CreateSpector_Client(iDocId, out odsSpec, ref sErr);   //optimization
                    // A client result below 1 is thrown as a general Exception, giving -1.
                    if (iResult < 1)
                        throw new Exception(sErr);
                    if (iResult == (int)Constants.ResultType.Success)
                    {
                        IsClientCopyGenerated = true;
                        iResult = 1;
                    }
                }
                if (IsClientCopyGenerated == false)
                {
                    // A positive server result means a request was queued. The result becomes 2
                    // and sErr carries the two combined localized messages for the user.
                    iResult = doc.CreatePDFServerRequest(iFileTypId, iDocId, ref sErr);
                    if (iResult > 0)
                    {
                        IsClientCopyGenerated = true;
                        sErr = WMsg.MsgManager.GetMessage("M_8007") + WMsg.MsgManager.GetMessage("M_17198");
                        iResult = 2;
                    }
                }
                if (IsClientCopyGenerated == false)
                {
                    // Reached when neither the client copy nor the server request succeeded.
                    // Thrown as ApplicationException so the caller gets 0 and this text.
                    throw new System.ApplicationException("PDF Copy cannot be generated in your local machine and PDF Publishing Server is not configured in your organization. Please contact your administrator");
                }
            }
            catch (System.ApplicationException appExp)
            {
                iResult = 0;
                sErr = appExp.Message;
            }
            catch (Exception exp)
            {
                iResult = -1;
                sErr = exp.Message;
            }
            return iResult;
        }

        #endregion
        public void saveCheckOutDetToSharedXML(int documentID, string filePath, string loginName)
        {
            string sStartPath = string.Empty;
            string sErr = string.Empty;
            FileManager.FileManager fMgrObj = new FileManager.FileManager(ref oTools);
            try
            {
                string sTempFileName = string.Empty;
                DataSet dsCheckInXml = new DataSet();
                // The register file is TEMP\Checkout.xml under the shared drive path, and the TEMP
                // folder is created first when missing.
                sStartPath = oTools.GetSharedDrivePath();
                sTempFileName = System.IO.Path.Combine(sStartPath, "TEMP", "Checkout.xml");
                if (System.IO.Directory.Exists(System.IO.Path.Combine(sStartPath, "TEMP")) == false)
                    oTools.CreateDirectoryInServer(System.IO.Path.Combine(sStartPath, "TEMP"), ref sErr);
                string strCheckOutDate = string.Empty;
                // The checkout date comes from oTools.GetDate and is stored as text.
                oTools.GetDate(ref strCheckOutDate, ref sErr);
                // The path is rewritten by replaceSharedPathWithDriveLetter before lookup and
                // storage, so rows are keyed by that rewritten form.
                fMgrObj.replaceSharedPathWithDriveLetter(ref filePath, ref sErr);
                if (System.IO.File.Exists(sTempFileName))
                {
                    // ReadXml into an empty DataSet infers tables from the file. When none result,
                    // the fixed layout from CreateDataSet is used instead.
                    dsCheckInXml.ReadXml(sTempFileName);
                    if (dsCheckInXml == null || dsCheckInXml.Tables.Count.Equals(0)) dsCheckInXml = CreateDataSet();
                    // Single quotes are doubled for the filter literal. Example: a path containing
                    // O'Neil is searched as O''Neil.
                    DataRow[] drowSelect = dsCheckInXml.Tables[0].Select(string.Format("PATH = '{0}'",
                        filePath.Replace("'", "''")
                        ));
                    // An existing row for the path is updated in place, otherwise a new row is
                    // appended. Each save therefore adds at most one row per path.
                    if (drowSelect.Length > 0)
                    {
                        // CHECKOUTBY takes oTools.LoginName, not the loginName argument.
                        drowSelect[0]["ISCHECKOUT"] = 1;
                        drowSelect[0]["CHECKOUTBY"] = oTools.LoginName;
                        drowSelect[0]["CHECKOUTON"] = strCheckOutDate;
                        drowSelect[0]["PATH"] = filePath;
                        drowSelect[0]["IDOC_ID"] = documentID;
                    }
                    else
                    {
                        DataRow dRows = dsCheckInXml.Tables[0].NewRow();
                        dRows["ISCHECKOUT"] = 1;
                        dRows["CHECKOUTBY"] = oTools.LoginName;
                        dRows["CHECKOUTON"] = strCheckOutDate;
                        dRows["PATH"] = filePath;
                        dRows["IDOC_ID"] = documentID;
                        dsCheckInXml.Tables[0].Rows.Add(dRows);
                    }
                }
                else
                {
                    // With no file yet, a new register holding only this checkout is created.
                    dsCheckInXml = CreateDataSet();
                    DataRow dRows = dsCheckInXml.Tables[0].NewRow();
                    dRows["ISCHECKOUT"] = 1;
                    dRows["CHECKOUTBY"] = oTools.LoginName;
                    dRows["CHECKOUTON"] = strCheckOutDate;
                    dRows["PATH"] = filePath;
                    dRows["IDOC_ID"] = documentID;
                    dsCheckInXml.Tables[0].Rows.Add(dRows);
                }
                // ApplyWindowsSecurityToDirectory is applied to the file path before the write.
                oTools.ApplyWindowsSecurityToDirectory(sTempFileName, System.Security.Permissions.FileIOPermissionAccess.Append, System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                // WriteXml rewrites the whole file from the DataSet, so rows from the earlier read
                // are written back along with the change.
                dsCheckInXml.WriteXml(sTempFileName);
            }
            catch (Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "saveCheckOutDetToSharedXML", "DocumentTools", "Document");

                }
                catch
                { }
            }
            finally
            {
                fMgrObj = null;
            }
        }


        /// <summary>
        /// Builds the empty register layout: one table with PATH, LOCALPATH, CHECKOUTBY, CHECKOUTON
        /// and ISCHECKOUT as strings and IDOC_ID as Int32. AcceptChanges leaves it with no pending
        /// changes.
        /// </summary>
        private DataSet CreateDataSet()
        {
            DataSet dsCheckInXml = new DataSet();
            dsCheckInXml.Tables.Add(new DataTable());
            dsCheckInXml.Tables[0].Columns.Add("PATH", typeof(System.String));
            dsCheckInXml.Tables[0].Columns.Add("LOCALPATH", typeof(System.String));
            dsCheckInXml.Tables[0].Columns.Add("CHECKOUTBY", typeof(System.String));
            dsCheckInXml.Tables[0].Columns.Add("CHECKOUTON", typeof(System.String));
            dsCheckInXml.Tables[0].Columns.Add("ISCHECKOUT", typeof(System.String));
            dsCheckInXml.Tables[0].Columns.Add("IDOC_ID", typeof(System.Int32));
            dsCheckInXml.AcceptChanges();
            return dsCheckInXml;
        }

        /// <summary>
        /// Removes a checkout entry from TEMP\Checkout.xml when the given login holds it, then
        /// prunes rows through ClearEntriesCheckoutXML and rewrites the file. When the file does
        /// not exist, nothing happens.
        /// </summary>
        public void saveCheckInDetToSharedXML(int documentID, string filePath, string loginName)
        {
            string sStartPath = string.Empty;
            string sErr = string.Empty;
            DataRow[] drowSelect = null;
            FileManager.FileManager fMgrObj = null;
            DataSet dsCheckInXml = new DataSet();

            try
            {
                string sTempFileName = string.Empty;
                sStartPath = oTools.GetSharedDrivePath();
                sTempFileName = System.IO.Path.Combine(sStartPath, "TEMP", "Checkout.xml");
                if (System.IO.File.Exists(sTempFileName))
                {
                    dsCheckInXml.ReadXml(sTempFileName);
                    if (dsCheckInXml == null || dsCheckInXml.Tables.Count.Equals(0)) dsCheckInXml = CreateDataSet();
                    fMgrObj = new FileManager.FileManager(ref oTools);
                    // The path is rewritten the same way as at checkout so it matches the stored
                    // PATH values.
                    fMgrObj.replaceSharedPathWithDriveLetter(ref filePath, ref sErr);
                    // A row matches on either the path or the document id, and only the first
                    // match is considered.
                    drowSelect = dsCheckInXml.Tables[0].Select(string.Format("PATH = '{0}' OR IDOC_ID = {1}",
                        filePath.Replace("'", "''"),
                        documentID
                        ));
                    if (drowSelect.Length > 0)
                    {
                        // The entry is removed only when CHECKOUTBY equals loginName ignoring
                        // case. Example: stored "abc" matches "ABC", while another user's entry is
                        // kept.
                        if (drowSelect[0]["CHECKOUTBY"].ToString().ToUpper().Equals(loginName.ToUpper()))
                            dsCheckInXml.Tables[0].Rows.Remove(drowSelect[0]);
                    }
                    // Pruning runs whether or not a row was removed, and the file is then
                    // rewritten whole.
                    ClearEntriesCheckoutXML(ref dsCheckInXml, ref sErr);
                    oTools.ApplyWindowsSecurityToDirectory(sTempFileName, System.Security.Permissions.FileIOPermissionAccess.Append, System.Security.AccessControl.AccessControlType.Allow, ref sErr, true);
                    dsCheckInXml.WriteXml(sTempFileName);
                }
            }
            catch (Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "saveCheckInDetToSharedXML", "DocumentTools", "Utilities");

                }
                catch
                { }
            }
            finally
            {
                drowSelect = null;
                fMgrObj = null;
                dsCheckInXml = null;
            }
        }

        /// <summary>
        /// Removes register rows for documents that the database shows as not checked out. It joins
        /// the register's IDOC_ID values into a comma list for the IN clause. For each returned id
        /// with a null COUT_BY, the first register row with that id is removed. Example: register
        /// ids 5 and 9, with 9 returned, leaves only 5.
        /// </summary>
        private void ClearEntriesCheckoutXML(ref DataSet oDsXML, ref string sErr)
        {
            String[] sqry = new string[1];
            DataRow[] drDelete = null;
            int retVal = -1;
            sErr = String.Empty;
            DataSet ds = new DataSet();
            string sIDocIds = string.Empty;
            string sVaultPaths = string.Empty;
            int iDocId = -1;
            try
            {
                sIDocIds = string.Join(",",oDsXML.Tables[0].AsEnumerable().Select(r=> r.Field<string>("IDOC_ID")));
                sIDocIds = string.Format("{0}", sIDocIds);
                FileManager.FileManager fMgrObj = new FileManager.FileManager(ref oTools);
                fMgrObj.replaceDriveLetterWithSharedPath(ref sIDocIds, ref sErr);
                // The IN list here is filled from the ID list built above.
                sqry[0] = string.Format("*,SELECT COUT_BY,IDOC_ID FROM DOC_INFO INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID WHERE IDOC_ID IN ({0}) AND COUT_BY IS NULL ", sIDocIds);
                // GetData's result is not checked; the row-count guard below decides whether any
                // row is removed.
                retVal = oTools.GetData(oTools.Native, sqry, ref ds, ref sErr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // A non-numeric id parses to 0, which then selects register rows with
                        // IDOC_ID 0.
                        int.TryParse(ds.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iDocId);
                        fMgrObj.replaceSharedPathWithDriveLetter(ref sIDocIds, ref sErr);
                        drDelete = oDsXML.Tables[0].Select(string.Format("IDOC_ID = {0}", iDocId));
                        if (drDelete.Length > 0)
                        {
                            oDsXML.Tables[0].Rows.Remove(drDelete[0]);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                try
                {
                    // Errors are logged and swallowed, so the caller still writes the register as
                    // it stands.
                    oTools.ErrorLog(exp.ToString(), exp.Message, "ClearEntriesCheckoutXML", "DocumentTools", "Utilities");

                }
                catch
                { }
            }
        }


        /// <summary>
        /// Returns the vault path of the document's file on the current server, but only when that
        /// path contains the server's shared path. Example: shared path S and vault path
        /// S\docs\a.pdf keeps the vault path, while a vault path not containing S yields an empty
        /// string.
        /// </summary>
        public int GetFileSharedPath(int iDocId, ref string sPath, ref string sErr)
        {
            int retCode = -1;
            string[] sqry = new string[2];
            DataSet ds = new DataSet();
            string strServerPath = string.Empty;

            try
            {
                // Two queries run together: Tables[0] holds the file's VAULT_PATH for this server,
                // and Tables[1] holds the server's shared path.
                sqry[0] = " *,SELECT VAULT_PATH ,SERVER_ID FROM FILE_INDEX FI INNER JOIN DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE IDOC_ID = "
                            + iDocId.ToString() + " AND SERVER_ID = " + oTools.ServerID.ToString();
                sqry[1] = " *,SELECT WRENCH_DRIVE_SHARED_PATH FROM SERVER_MST WHERE SERVER_ID = " + oTools.ServerID.ToString();
                retCode = oTools.GetData(oTools.Native, sqry, ref ds, ref sErr);
                // A GetData result below 1 is thrown as a general Exception, so the method returns
                // -1 with that message.
                if (retCode < 1)
                    throw new Exception(sErr);
                // When either query returns no row, sPath is left as the caller passed it and the
                // method still returns 1.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    strServerPath = ds.Tables[1].Rows[0]["WRENCH_DRIVE_SHARED_PATH"].ToString().Trim();
                    sPath = ds.Tables[0].Rows[0]["VAULT_PATH"].ToString().Trim();
                    // The containment test is case-sensitive and checks only that the shared path
                    // appears somewhere in the vault path.
                    if (!sPath.Trim().Contains(strServerPath))
                        sPath = string.Empty;
                }
                retCode = 1;
            }
            catch (ApplicationException ae)
            {
                // Only an ApplicationException gives 0; any other exception gives -1.
                retCode = 0;
                sErr = ae.Message;
            }
            catch (Exception exp)
            {
                retCode = -1;
                sErr = exp.Message;
            }
            return retCode;
        }
        #endregion
    }
}

/*
 * Opens document markups and document comparisons in the frmJview viewer form. Each public method
 * first checks the request. It then reads file IDs and original file names through oTools.GetData
 * and gathers them into a table with FILE_ID and ORIGINAL_F_NAME columns. That table goes to
 * FileManager.GetFileAvilableServer, and the fetched files go to frmJview along with the
 * transaction status iTS. The two ViewMarkupsInWebViewer overloads follow the same path: existence
 * check, access check through the shared oCsecurity and bSecurity fields, file queries,
 * published-links lookup, a batch access check and an optional unpublished-documents prompt.
 * CompareDocument instead picks two stored entries from a two-row DataSet, and every method
 * returns 1 on success or a failure status with the message in rsErr.
 */
#region Namespaces

using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Data;

using AutoVue;
using FileManager;
using DBTranslator;


using WBizLogics;
using WMsg;
using Shared;

#endregion
namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Shows the base file of a document together with the files of several associated markups.
        /// viRevNo below 1 means the current version; otherwise that revision is queried. Each ID
        /// in viMarkupID adds one DOC_ID_ASSO condition. A null array makes the foreach throw,
        /// which the catch turns into -1. The method returns 0, not -1, when the batch access check
        /// on linked documents denies the view.
        /// </summary>
        public int ViewMarkupsInWebViewer(int viDocID, int viRevNo, int[] viMarkupID,ref string rsErr)
        {

            // iStatus is reused for the status of each call and ends as the method's result.
            int iStatus = -1;
            bool bDocExist=false;
            string[] arrSQL = new string[2];
            DataSet odsDocDetails = new DataSet();
            DataSet oDsUnPublishedDocDetails = new DataSet();
            DataSet oTempDs = new DataSet();
            DataSet odsRetn = new DataSet();
            DataSet odsReturn = new DataSet();
            DataSet oDsPDFDetails = new DataSet();
            DataSet odsReturnFiles = new DataSet();
            // File transaction status
            int iTS = -1;

            WSecurity.Tools oLogins = new WSecurity.Tools(ref oTools);
            FileManager.FileManager oFiles = new FileManager.FileManager(ref oTools);

            // Every exception thrown in this block lands in the catch, including those raised on
            // purpose after rsErr is set, and the method then returns -1 with the exception
            // message in rsErr.
            try
            {
                int iFile_id = -1;
                string strFile_name = string.Empty;
                //Step - 1: Parameters Checking
                //Parameters Checking
                iStatus = IsDocumentExists(viDocID, ref bDocExist, ref rsErr);
                // IsDocumentExists reports its own success in its return value and the answer in
                // bDocExist, so both must be checked.
                if (iStatus != 1)
                {
                    throw new Exception(rsErr);
                }
                // The lookup worked but found no document, so M_17289 is raised.
                if (!bDocExist)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_17289");
                    throw new Exception(rsErr);

                }
                //Step - 2: Checking the Prerequisites & Validations
                //Security Checking

                if (oCsecurity == null)
                    oCsecurity = new WSecurity.CSecurity(ref oTools);

                bSecurity = false;
                // The result goes into the shared bSecurity field; the access right checked on the
                // document itself is S_MD_VIEW_ASSOCIATED_MD.
                bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.SM_DOCUMENT_INFO, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.S_MD_VIEW_ASSOCIATED_MD, ref rsErr);
                // A denial stops the method only when the check also filled rsErr; the message is
                // then replaced with M_7566.
                if (bSecurity == false && rsErr != string.Empty)
                {
                    rsErr = MsgManager.GetMessage("M_7566");
                    throw new Exception(rsErr);

                }

                //Step - 3: Checking the Database Information
                //Get the document information
                //Build document filter

                if (viRevNo < 1)//latest/current version
                {
                    // This statement fills table 0 of the result: the file ID and original name of
                    // the current document row, joined to FILE_INDEX.
                    arrSQL[0] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + viDocID.ToString();
                }
                else
                {
                    // For a given revision the UNION queries both DOC_INFO and DOC_INFO_REV, so
                    // the file is found in whichever table holds that revision number.
                    arrSQL[0] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevNo.ToString() + " UNION " +
                     " Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO_REV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO_REV.FILE_ID  Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevNo.ToString();
                }
                // This statement fills table 1 with the markup files. It starts with a fixed
                // condition so each markup ID can be appended with OR without handling the first
                // one apart; IDs {5, 9} give "Where DOC_ID_ASSO = -999 OR DOC_ID_ASSO = 5 OR
                // DOC_ID_ASSO = 9". The trailing space keeps clauses apart.
                arrSQL[1] = "*, Select FI.FILE_ID,FI.ORIGINAL_F_NAME From DOC_INFO_ASSO INNER JOIN FILE_INDEX FI ON FI.FILE_ID= DOC_INFO_ASSO.FILE_ID Where DOC_ID_ASSO = -999  ";
                foreach (int iMarkup in viMarkupID)
                {
                    arrSQL[1] += "OR DOC_ID_ASSO = " + iMarkup.ToString() + " ";
                }

                // The code below reads Tables[0] and Tables[1] as the results of arrSQL[0] and
                // arrSQL[1].
                iStatus = oTools.GetData(oTools.Native, arrSQL, ref odsDocDetails, ref rsErr);
                if (iStatus != 1)
                {
                    throw new Exception(rsErr);
                }
                //if no record found then This is invalid document & thus throw exception
                if (odsDocDetails != null && (odsDocDetails.Tables.Count >= 2 && odsDocDetails.Tables[0].Rows.Count != 0) && odsDocDetails.Tables[1].Rows.Count != 0)
                {
                    // Only the first row of table 0 is used; a FILE_ID that does not parse leaves
                    // iFile_id at 0, as int.TryParse sets its out value to 0 on failure.
                    int.TryParse(odsDocDetails.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFile_id);
                    strFile_name = odsDocDetails.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    // The cleaned name, not the stored one, goes into the file request below.
                    strFile_name = oTools.RemoveIllegalCharacters_In_FileNames(strFile_name);

                    if (viRevNo < 1)
                    {
                        // Passing -1 as the revision asks for the current version. The call fills
                        // oDsPDFDetails, which later receives the file rows, and
                        // oDsUnPublishedDocDetails, which the prompt below lists. A status below 1
                        // raises M_17298 with the callee's message appended.
                        iStatus = Get_Published_ExternalLinks(viDocID, -1,-1, ref oDsPDFDetails, ref odsRetn, ref oDsUnPublishedDocDetails, ref rsErr);
                        if (iStatus < 1)
                        {
                            iStatus = -1;
                            throw new Exception(MsgManager.GetMessage("M_17298") + rsErr);
                        }
                    }
                    else
                    {
                        // Same lookup for the requested revision; the third argument is -1 in both
                        // branches.
                        iStatus = Get_Published_ExternalLinks(viDocID, viRevNo,-1, ref oDsPDFDetails, ref odsRetn, ref oDsUnPublishedDocDetails, ref rsErr);
                        if (iStatus < 1)
                        {
                            iStatus = -1;
                            throw new Exception(MsgManager.GetMessage("M_17298") + rsErr);
                        }

                    }


                    // Security check while publishing documents on web viewer
                    if (oDsPDFDetails != null && oDsPDFDetails.Tables != null && oDsPDFDetails.Tables.Count > 0 && oDsPDFDetails.Tables[0] != null && oDsPDFDetails.Tables[0].Rows != null && oDsPDFDetails.Tables[0].Rows.Count>0)
                    {
                        if (oCsecurity == null)
                            oCsecurity = new WSecurity.CSecurity(ref oTools);

                        bSecurity = false;
                        oTempDs = new DataSet();
                        // Clone copies the schema without rows. RemoveDuplicateRows gets the
                        // source and this copy, and only oTempDs goes to the access check.
                        oTempDs = oDsPDFDetails.Clone();
                        RemoveDuplicateRows(oDsPDFDetails, ref oTempDs);

                        // The dataset overload of SM_CheckSecurity is given the document IDs in an
                        // OBJECT_ID column, so IDOC_ID is renamed before the check and renamed
                        // back after it.
                        if (oTempDs.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            oTempDs.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            oTempDs.AcceptChanges();
                        }

                        // dont want to fire seprate event hence passing all doc id in one datset and checking its permission
                        bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.SM_DOCUMENT_INFO, ref oTempDs, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.S_MD_VIEW_ASSOCIATED_MD);
                        // oTempDs Conatin DOC ID of all PDF case association


                        if (oTempDs.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            oTempDs.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            oTempDs.AcceptChanges();
                        }

                        iStatus = 1;
                        // Denial returns 0 and leaves rsErr as it was; the finally block still
                        // runs.
                        if (bSecurity == false)
                        {
                            iStatus = 0;
                            return iStatus;
                        }
                    }

                    // The unpublished-documents prompt appears only when oTools.DocumentPublishing
                    // is 1 and the lookup returned unpublished rows.
                    if (oTools.DocumentPublishing == 1)
                    {
                        if (oDsUnPublishedDocDetails != null && oDsUnPublishedDocDetails.Tables != null && oDsUnPublishedDocDetails.Tables.Count > 0 && oDsUnPublishedDocDetails.Tables[0].Rows.Count > 0)
                        {
                            ArrayList oAlrListofUnPublishedDoc = new ArrayList();
                            oAlrListofUnPublishedDoc = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.PublishResultMsg);

                            // A cached first entry of "NO" skips the prompt, while an empty cache
                            // list shows it; checking Count first keeps [0] from being read on an
                            // empty list.
                            if (oAlrListofUnPublishedDoc.Count == 0 ||  oAlrListofUnPublishedDoc[0].ToString() != "NO")
                            {
                                frmMessageBoxDetails oFM = new frmMessageBoxDetails(MessageBoxIcon.Question, ref oTools);
                                oFM.ShowDialog();
                                // The grid of unpublished documents, keyed by IDOC_ID, opens only
                                // when the dialog's DialogResult text is "Details >>".
                                if (oFM.DialogResult == "Details >>")
                                {
                                    frmHelpGrid oGrid = new frmHelpGrid("The following documents are unpublished  ", oDsUnPublishedDocDetails, "IDOC_ID");
                                    oGrid.ShowDialog();
                                
                                }
                                // When the dialog sets isShowMessage, "NO" is stored under
                                // PublishResultMsg, so later calls read it at the check above and
                                // skip the prompt.
                                if (oFM.isShowMessage)
                                    WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.PublishResultMsg);
                            }

                        }
                    }
                    // If the links lookup gave no table, or a table without FILE_ID, a new
                    // two-column table is built. Otherwise the rows below are appended to the
                    // links table itself, so the file request also covers the linked files.
                    if ((oDsPDFDetails == null || oDsPDFDetails.Tables.Count == 0) || (!oDsPDFDetails.Tables[0].Columns.Contains("FILE_ID")))
                    {
                        oDsPDFDetails = new DataSet();
                        oDsPDFDetails.Tables.Add("Table 0");
                        oDsPDFDetails.Tables[0].Columns.Add("FILE_ID", typeof(int));
                        oDsPDFDetails.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                    }
                    // The base file is added first, then one row per markup file from table 1.
                    DataRow oDROut = oDsPDFDetails.Tables[0].NewRow();
                    oDROut["FILE_ID"] = iFile_id;
                    oDROut["ORIGINAL_F_NAME"] = strFile_name;
                    oDsPDFDetails.Tables[0].Rows.Add(oDROut);
                    oDsPDFDetails.AcceptChanges();

                    foreach (DataRow drd in odsDocDetails.Tables[1].Rows)
                    {
                        oDROut = oDsPDFDetails.Tables[0].NewRow();
                        oDROut["FILE_ID"] = drd["FILE_ID"];
                        oDROut["ORIGINAL_F_NAME"] = drd["ORIGINAL_F_NAME"];
                        oDsPDFDetails.Tables[0].Rows.Add(oDROut);
                    }
                    oDsPDFDetails.AcceptChanges();


                    //Step - 4: Collecting the Documents

                    iStatus = oFiles.GetFileAvilableServer(oDsPDFDetails, ref odsReturnFiles, ref iTS, ref rsErr);
                    // A failed file fetch returns its own status unchanged, with whatever rsErr
                    // GetFileAvilableServer set.
                    if (iStatus < 1)
                    {
                        return iStatus;
                    }
                    // A successful fetch that returns no rows still counts as a failure and gives
                    // M_5980.
                    if (odsReturnFiles == null || odsReturnFiles.Tables.Count == 0 || odsReturnFiles.Tables[0].Rows.Count == 0)
                    {
                        rsErr = MsgManager.GetMessage("M_5980");
                        iStatus = -1;
                        return iStatus;
                    }

                    //Step - 5: Display the markups

                    frmJview oAVForm = new frmJview("sUrl", ref oTools);
                    // The rsErr output of ViewMarkups is not checked, so the method returns 1 once
                    // this call comes back.
                    oAVForm.ViewMarkups(viDocID, viRevNo, viMarkupID, iTS, odsReturnFiles, ref rsErr);


                    iStatus = 1;
                    return iStatus;
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_6053");
                    throw new Exception(rsErr);
                }
            }
            catch (Exception exp)
            {
                // The catch also handles the M_6053 path and exceptions from any callee. A failure
                // inside ErrorLog is swallowed so the original message still reaches the caller.
                iStatus = -1;
                rsErr = exp.Message;
                try
                {
                    // Both overloads log under the name "ViewMarkups".
                    oTools.ErrorLog(exp.ToString(), exp.Message, "ViewMarkups", "DocumentTools", "Utilities");
                }
                catch { }
                return iStatus;
            }
            finally
            {
                // Only local references are cleared here. The finally block runs on every return,
                // including the early ones, and disposes nothing.
                odsDocDetails = null;
                oDsPDFDetails = null;
                odsRetn = null;
                oDsUnPublishedDocDetails = null;
                odsReturn = null;

                odsReturnFiles = null;
                oLogins = null;
                oFiles = null;

            }
        }

        /// <summary>
        /// Single-markup variant restricted to one association version. Table 1 must match both
        /// DOC_ID_ASSO = viMarkupID and ASSO_VER_NO = iAssoVerNo, and iAssoVerNo is passed on to
        /// frmJview. The steps match the array overload except for the first access check.
        /// </summary>
        public int ViewMarkupsInWebViewer(int viDocID, int viRevNo,int iAssoVerNo, int viMarkupID, ref string rsErr)
        {

            int iStatus = -1;
            bool bDocExist = false;
            string[] arrSQL = new string[2];
            DataSet odsDocDetails = new DataSet();
            DataSet oDsUnPublishedDocDetails = new DataSet();
            DataSet oTempDs = new DataSet();
            DataSet odsRetn = new DataSet();
            DataSet odsReturn = new DataSet();
            DataSet oDsPDFDetails = new DataSet();
            DataSet odsReturnFiles = new DataSet();
            // File transaction status
            int iTS = -1;

            WSecurity.Tools oLogins = new WSecurity.Tools(ref oTools);
            FileManager.FileManager oFiles = new FileManager.FileManager(ref oTools);

            try
            {
                int iFile_id = -1;
                string strFile_name = string.Empty;
                //Step - 1: Parameters Checking
                //Parameters Checking
                iStatus = IsDocumentExists(viDocID, ref bDocExist, ref rsErr);
                // A failed existence lookup is rethrown with the callee's message.
                if (iStatus != 1)
                {
                    throw new Exception(rsErr);
                }
                // No document with this ID gives M_17289.
                if (!bDocExist)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_17289");
                    throw new Exception(rsErr);

                }
                //Step - 2: Checking the Prerequisites & Validations
                //Security Checking

                if (oCsecurity == null)
                    oCsecurity = new WSecurity.CSecurity(ref oTools);

                bSecurity = false;
                // This first check uses S_S_IDKX_VIEW, not the S_MD_VIEW_ASSOCIATED_MD right of
                // the array overload.
                bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.SM_DOCUMENT_INFO, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.S_S_IDKX_VIEW, ref rsErr);
                // As in the array overload, a false result with an empty rsErr lets the method go
                // on.
                if (bSecurity == false && rsErr != string.Empty)
                {
                    // Here M_6638 is appended to the check's own message instead of replacing it.
                    rsErr = rsErr + MsgManager.GetMessage("M_6638");
                    throw new Exception(rsErr);

                }

                //Step - 3: Checking the Database Information
                //Get the document information
                //Build document filter

                if (viRevNo < 1)//latest/current version
                {
                    // Table 0: the file of the current document row.
                    arrSQL[0] = "*, Select FI.FILE_ID, ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + viDocID.ToString();
                }
                else
                {
                    // For a set revision, the current and revision tables are both searched
                    // through the UNION.
                    arrSQL[0] = "*, Select FI.FILE_ID, ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevNo.ToString() + " UNION " +
                     " Select FI.FILE_ID, ORIGINAL_F_NAME From DOC_INFO_REV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO_REV.FILE_ID  Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevNo.ToString();
                }
                // Both conditions must hold, so a markup with no row for iAssoVerNo leaves table 1
                // empty and the method ends with M_6053.
                arrSQL[1] = "*, Select FI.FILE_ID,FI.ORIGINAL_F_NAME From DOC_INFO_ASSO INNER JOIN FILE_INDEX FI ON FI.FILE_ID= DOC_INFO_ASSO.FILE_ID Where DOC_ID_ASSO = "+viMarkupID.ToString()+" AND ASSO_VER_NO="+iAssoVerNo.ToString();

                // Tables[0] and Tables[1] below are read as the results of arrSQL[0] and
                // arrSQL[1].
                iStatus = oTools.GetData(oTools.Native, arrSQL, ref odsDocDetails, ref rsErr);
                if (iStatus != 1)
                {
                    throw new Exception(rsErr);
                }
                //if no record found then This is invalid document & thus throw exception
                if (odsDocDetails != null && (odsDocDetails.Tables.Count >= 2 && odsDocDetails.Tables[0].Rows.Count != 0) && odsDocDetails.Tables[1].Rows.Count != 0)
                {
                        // The first base row gives the file ID, 0 if it does not parse, and the
                        // cleaned name.
                        int.TryParse(odsDocDetails.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFile_id);
                        strFile_name = odsDocDetails.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                        strFile_name = oTools.RemoveIllegalCharacters_In_FileNames(strFile_name);

                    if (viRevNo < 1)
                    {
                        // -1 asks for the links of the current version; a status below 1 raises
                        // M_17298.
                        iStatus = Get_Published_ExternalLinks(viDocID, -1,-1, ref oDsPDFDetails, ref odsRetn, ref oDsUnPublishedDocDetails, ref rsErr);
                        if (iStatus < 1)
                        {
                            iStatus = -1;
                            throw new Exception(MsgManager.GetMessage("M_17298") + rsErr);
                        }
                    }
                    else
                    {
                        // Links of the requested revision.
                        iStatus = Get_Published_ExternalLinks(viDocID, viRevNo,-1, ref oDsPDFDetails, ref odsRetn, ref oDsUnPublishedDocDetails, ref rsErr);
                        if (iStatus < 1)
                        {
                            iStatus = -1;
                            throw new Exception(MsgManager.GetMessage("M_17298") + rsErr);
                        }

                    }


                    // Security check while publishing documents on web viewer
                    if (oDsPDFDetails != null && oDsPDFDetails.Tables != null && oDsPDFDetails.Tables.Count > 0 && oDsPDFDetails.Tables[0] != null && oDsPDFDetails.Tables[0].Rows != null && oDsPDFDetails.Tables[0].Rows.Count > 0)
                    {
                        if (oCsecurity == null)
                            oCsecurity = new WSecurity.CSecurity(ref oTools);

                        bSecurity = false;
                        oTempDs = new DataSet();
                        oTempDs = oDsPDFDetails.Clone();
                        // oTempDs starts as an empty schema copy and is filled by
                        // RemoveDuplicateRows before the check.
                        RemoveDuplicateRows(oDsPDFDetails, ref oTempDs);

                        // The rename to OBJECT_ID gives the dataset overload of SM_CheckSecurity
                        // the column it is passed; the name is restored afterwards.
                        if (oTempDs.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            oTempDs.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            oTempDs.AcceptChanges();
                        }

                        // dont want to fire seprate event hence passing all doc id in one datset and checking its permission
                        bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.SM_DOCUMENT_INFO, ref oTempDs, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.S_MD_VIEW_ASSOCIATED_MD);
                        // oTempDs Conatin DOC ID of all PDF case association


                        if (oTempDs.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            oTempDs.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            oTempDs.AcceptChanges();
                        }

                        iStatus = 1;
                        // Any denied linked document returns 0 without a message.
                        if (bSecurity == false)
                        {
                            iStatus = 0;
                            return iStatus;
                        }
                    }


                    // The prompt depends on oTools.DocumentPublishing being 1 and on unpublished
                    // rows existing.
                    if (oTools.DocumentPublishing == 1)
                    {
                        if (oDsUnPublishedDocDetails != null && oDsUnPublishedDocDetails.Tables != null && oDsUnPublishedDocDetails.Tables.Count > 0 && oDsUnPublishedDocDetails.Tables[0].Rows.Count > 0)
                        {
                            ArrayList oAlrListofUnPublishedDoc = new ArrayList();
                            oAlrListofUnPublishedDoc = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.PublishResultMsg);

                            // A cached "NO" from an earlier call suppresses the dialog.
                            if (oAlrListofUnPublishedDoc.Count == 0 || oAlrListofUnPublishedDoc[0].ToString() != "NO")
                            {
                                frmMessageBoxDetails oFM = new frmMessageBoxDetails(MessageBoxIcon.Question, ref oTools);
                                oFM.ShowDialog();
                                if (oFM.DialogResult == "Details >>")
                                {
                                    frmHelpGrid oGrid = new frmHelpGrid("The following documents are unpublished  ", oDsUnPublishedDocDetails, "IDOC_ID");
                                    oGrid.ShowDialog();

                                }
                                // Storing "NO" here suppresses the prompt on later calls.
                                if (oFM.isShowMessage)
                                    WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.PublishResultMsg);
                            }

                        }
                    }

                    // Without a usable links table, a fresh FILE_ID and ORIGINAL_F_NAME table is
                    // built; otherwise the file rows join the linked ones.
                    if ((oDsPDFDetails == null || oDsPDFDetails.Tables.Count == 0) || (!oDsPDFDetails.Tables[0].Columns.Contains("FILE_ID")))
                    {
                        oDsPDFDetails = new DataSet();
                        oDsPDFDetails.Tables.Add("Table 0");
                        oDsPDFDetails.Tables[0].Columns.Add("FILE_ID", typeof(int));
                        oDsPDFDetails.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                    }
                    // The base file row first, then the rows of the matched markup version.
                    DataRow oDROut = oDsPDFDetails.Tables[0].NewRow();
                    oDROut["FILE_ID"] = iFile_id;
                    oDROut["ORIGINAL_F_NAME"] = strFile_name;
                    oDsPDFDetails.Tables[0].Rows.Add(oDROut);
                    oDsPDFDetails.AcceptChanges();

                    foreach (DataRow drd in odsDocDetails.Tables[1].Rows)
                    {
                        oDROut = oDsPDFDetails.Tables[0].NewRow();
                        oDROut["FILE_ID"] = drd["FILE_ID"];
                        oDROut["ORIGINAL_F_NAME"] = drd["ORIGINAL_F_NAME"];
                        oDsPDFDetails.Tables[0].Rows.Add(oDROut);
                    }
                    oDsPDFDetails.AcceptChanges();


                    //Step - 4: Collecting the Documents

                    iStatus = oFiles.GetFileAvilableServer(oDsPDFDetails, ref odsReturnFiles, ref iTS, ref rsErr);
                    // A fetch status below 1 is returned as is.
                    if (iStatus < 1)
                    {
                        return iStatus;
                    }
                    // An empty fetch result gives M_5980 and -1.
                    if (odsReturnFiles == null || odsReturnFiles.Tables.Count == 0 || odsReturnFiles.Tables[0].Rows.Count == 0)
                    {
                        rsErr = MsgManager.GetMessage("M_5980");
                        iStatus = -1;
                        return iStatus;
                    }

                    //Step - 5: Display the markups

                    frmJview oAVForm = new frmJview("sUrl", ref oTools);
                    // This frmJview.ViewMarkups overload also receives iAssoVerNo and a single
                    // markup ID; its rsErr is not checked.
                    oAVForm.ViewMarkups(viDocID, viRevNo, iAssoVerNo, viMarkupID, iTS, odsReturnFiles, ref rsErr);


                    iStatus = 1;
                    return iStatus;
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_6053");
                    throw new Exception(rsErr);
                }
            }
            catch (Exception exp)
            {
                // Errors from every step arrive here, are logged under "ViewMarkups" and turn into
                // -1.
                iStatus = -1;
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "ViewMarkups", "DocumentTools", "Utilities");
                }
                catch { }
                return iStatus;
            }
            finally
            {
                // Clearing the locals runs on every exit path but releases nothing explicitly.
                odsDocDetails = null;
                oDsPDFDetails = null;
                odsRetn = null;
                oDsUnPublishedDocDetails = null;
                odsReturn = null;

                odsReturnFiles = null;
                oLogins = null;
                oFiles = null;

            }
        }

        /// <param name="oDsDocDetails">Dataset</param>
        /// <param name="bIsCompareLatest">
        /// TRUE:  If request is come from METADATA FORM ,revision history right click
        /// FALSE: If request is coming for VERION HISTORY grid
        ///</param>
        public int CompareDocument(DataSet oDsDocDetails, bool bIsCompareLatest, bool bIsForRevision, ref string rsErr)
        {
            // Compares two stored entries of one document in frmJview. Table 0 of oDsDocDetails
            // must have exactly two rows with IDOC_ID, INT_REV_NO and VERSION_NO, and the document
            // ID is taken from the first row. bIsCompareLatest compares the current file with one
            // of the rows, while false compares the two rows with each other. bIsForRevision
            // chooses DOC_INFO_REV over DOC_INFO_VER, and most failures return directly instead of
            // throwing.
            int iStatus = -1;
            int iIntRev_1 = 0;
            int iVersNo_1 = 0;
            int iIntRev_2 = 0;
            int iVersNo_2 = 0;
            int intIntRev = -1;
            int intVersNo = -1;
            int intDocId = -1;
            string[] arrSQL = null;
            string strErrorMssg = string.Empty;
            DataSet oDsDocName = new DataSet();
            DataSet oDsReturned = new DataSet();
            DataSet odsReturnFiles = new DataSet();
            // File transaction status
            int iTS = -1;
            FileManager.FileManager oFiles = new FileManager.FileManager(ref oTools);
            try
            {
                // Any row count other than two returns -1 with M_6831.
                if ((oDsDocDetails != null) && (oDsDocDetails.Tables != null) && (oDsDocDetails.Tables.Count > 0) && (oDsDocDetails.Tables[0].Rows.Count == 2))
                {
                    // A missing column throws and ends in the catch; a value that does not parse
                    // leaves 0.
                    int.TryParse(oDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out intDocId);
                    int.TryParse(oDsDocDetails.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iIntRev_1);
                    int.TryParse(oDsDocDetails.Tables[0].Rows[0]["VERSION_NO"].ToString(), out iVersNo_1);
                    int.TryParse(oDsDocDetails.Tables[0].Rows[1]["INT_REV_NO"].ToString(), out iIntRev_2);
                    int.TryParse(oDsDocDetails.Tables[0].Rows[1]["VERSION_NO"].ToString(), out iVersNo_2);

                    // In the latest comparison the first row is used unless its revision or
                    // version is negative, and then the second row is used. For example, row 0
                    // with INT_REV_NO -1 and row 1 with revision 2, version 3 gives intIntRev 2
                    // and intVersNo 3. Only the bIsCompareLatest branch reads these two values.
                    if (iIntRev_1 < 0 || iVersNo_1 < 0)
                    {
                        intIntRev = iIntRev_2;
                        intVersNo = iVersNo_2;
                    }
                    else
                    {
                        intIntRev = iIntRev_1;
                        intVersNo = iVersNo_1;
                    }
                    arrSQL = new string[2];


                    // When two stored entries are compared, each row's revision and version pick
                    // one file from the same table: DOC_INFO_VER for versions, DOC_INFO_REV for
                    // revisions.
                    if (!bIsCompareLatest)
                    {
                        if (!bIsForRevision)
                        {
                            // Table 0 comes from the first row's revision and version, and table 1
                            // from the second row's.
                            arrSQL[0] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO_VER DIV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DIV.FILE_ID " + "Where DIV.IDOC_ID = " + intDocId.ToString() + " And DIV.INT_REV_NO = " + iIntRev_1.ToString()
                               + " And DIV.VERSION_NO = " + iVersNo_1.ToString();


                            arrSQL[1] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO_VER DIV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DIV.FILE_ID " + "Where DIV.IDOC_ID = " + intDocId.ToString() + " And DIV.INT_REV_NO = " + iIntRev_2.ToString()
                                 + " And DIV.VERSION_NO = " + iVersNo_2.ToString();
                        }
                        else

                        {
                            // Same pair of queries against the revision table; both filter on
                            // VERSION_NO as well as INT_REV_NO.
                            arrSQL[0] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO_REV DIR INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DIR.FILE_ID " + "Where DIR.IDOC_ID = " + intDocId.ToString() + " And DIR.INT_REV_NO = " + iIntRev_1.ToString()
                                + " And DIR.VERSION_NO = " + iVersNo_1.ToString();


                            arrSQL[1] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO_REV DIR INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DIR.FILE_ID " + "Where DIR.IDOC_ID = " + intDocId.ToString() + " And DIR.INT_REV_NO = " + iIntRev_2.ToString()
                                + " And DIR.VERSION_NO = " + iVersNo_2.ToString();

                        }

                    }
                    else
                    {
                        arrSQL = null;

                        arrSQL = new string[2];

                        // Latest comparison: table 0 is the current file from DOC_INFO, and table
                        // 1 is the entry chosen from the two rows above.
                        arrSQL[0] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + intDocId.ToString();

                        if (!bIsForRevision)
                        arrSQL[1] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO_VER DIV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DIV.FILE_ID " + "Where DIV.IDOC_ID = " + intDocId.ToString() + " And DIV.INT_REV_NO = " + intIntRev.ToString() + " And DIV.VERSION_NO = " + intVersNo.ToString();
                        else
                            arrSQL[1] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME From DOC_INFO_REV DIV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DIV.FILE_ID " + "Where DIV.IDOC_ID = " + intDocId.ToString() + " And DIV.INT_REV_NO = " + intIntRev.ToString() + " And DIV.VERSION_NO = " + intVersNo.ToString();
                        iStatus = oTools.GetData(oTools.Native, arrSQL, ref oDsDocName, ref strErrorMssg);

                    }
                    // A status other than 1 is returned unchanged, with GetData's message moved
                    // into rsErr.
                    iStatus = oTools.GetData(oTools.Native, arrSQL, ref oDsDocName, ref strErrorMssg);
                    if (iStatus != 1)
                    {
                        rsErr = strErrorMssg;
                        return iStatus;
                    }
                    // Both queries must each return a file; otherwise M_6016 and -1.
                    if (oDsDocName == null || oDsDocName.Tables == null || oDsDocName.Tables.Count < 2 || oDsDocName.Tables[0].Rows.Count == 0 || oDsDocName.Tables[1].Rows.Count == 0)
                    {
                        rsErr = WMsg.MsgManager.GetMessage("M_6016");
                        iStatus = -1;
                        return iStatus;
                    }

                    // Convert.ToInt32 throws on an empty or non-numeric FILE_ID, and the catch
                    // then returns -1; only the first row of each table is used.
                    int iFile_id_1 = Convert.ToInt32(oDsDocName.Tables[0].Rows[0]["FILE_ID"].ToString());
                    string strFile_name_1 = oDsDocName.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();


                    int iFile_id_2 = Convert.ToInt32(oDsDocName.Tables[1].Rows[0]["FILE_ID"].ToString());
                    string strFile_name_2 = oDsDocName.Tables[1].Rows[0]["ORIGINAL_F_NAME"].ToString();



                    // oDsReturned is still the empty DataSet created at the top, so this branch
                    // builds its two-column table.
                    if ((oDsReturned == null || oDsReturned.Tables.Count == 0) || (!oDsReturned.Tables[0].Columns.Contains("FILE_ID")))
                    {
                        oDsReturned = new DataSet();
                        oDsReturned.Tables.Add("Table 0");
                        oDsReturned.Tables[0].Columns.Add("FILE_ID", typeof(int));
                        oDsReturned.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                    }

                    // The file from table 0 is added first, then the file from table 1.
                    DataRow oDROut = oDsReturned.Tables[0].NewRow();
                    oDROut["FILE_ID"] = iFile_id_1;
                    oDROut["ORIGINAL_F_NAME"] = strFile_name_1;
                    oDsReturned.Tables[0].Rows.Add(oDROut);
                    oDROut = oDsReturned.Tables[0].NewRow();
                    oDROut["FILE_ID"] = iFile_id_2;
                    oDROut["ORIGINAL_F_NAME"] = strFile_name_2;
                    oDsReturned.Tables[0].Rows.Add(oDROut);
                    oDsReturned.AcceptChanges();


                    // Fetch errors travel through strErrorMssg into rsErr, and a status below 1 is
                    // returned unchanged.
                    iStatus = oFiles.GetFileAvilableServer(oDsReturned, ref odsReturnFiles, ref iTS, ref strErrorMssg);
                    if (iStatus < 1)
                    {
                        rsErr = strErrorMssg;
                        return iStatus;

                    }
                    // A fetch with no files gives M_5980 and -1.
                    if (odsReturnFiles == null || odsReturnFiles.Tables.Count == 0 || odsReturnFiles.Tables[0].Rows.Count == 0)
                    {

                        rsErr = MsgManager.GetMessage("M_5980");
                        iStatus = -1;
                        return iStatus;
                    }



                    //Step - 5: Display the documents

                    frmJview oAVForm = new frmJview("sUrl", ref oTools);
                    // frmJview.CompareDocument receives the caller's two-row DataSet with iTS and
                    // the fetched files; its rsErr is not checked before 1 is returned.
                    oAVForm.CompareDocument(oDsDocDetails, iTS, odsReturnFiles, ref rsErr);


                    iStatus = 1;
                    return iStatus;
                }
                else
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6831");
                    iStatus = -1;
                    return iStatus;
                }
            }
            catch (Exception exp)
            {
                // Exceptions from parsing, queries or the viewer end here as -1, logged under
                // "CompareDocument"; a logging failure is swallowed.
                iStatus = -1;
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "CompareDocument", "DocumentTools", "Utilities");
                }
                catch { }
                return iStatus;
            }
            finally
            {
                // Only the local references are cleared, on every exit path.
                oDsDocName = null;
                oDsReturned = null;
                odsReturnFiles = null;
                oFiles = null;
            }
        }
    }
}

/*
 * Opens a document together with its attached markup files in a markup viewer. The public
 * ViewMarkups overloads ask FileManager which viewer applies and then take one of two paths. A web
 * viewer is handed straight to ViewMarkupsInWebViewer. The desktop path checks VIEW_MARKUP rights,
 * sets a watermark, queries the base file and the markup files, resets a temp markup folder,
 * copies permitted external links, the base file and each markup, and finally calls the two-string
 * ViewMarkups overload. All paths share oTools and the cached oCsecurity and bSecurity fields, and
 * report failure through rsErr with a return other than 1; ReCalulateAssociationStatus separately
 * recomputes a document revision's association bitmask.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Appends one row to the "ERROR" table for each row in oRows, copying IDOC_ID, DOC_NO,
        /// GENEALOGY_STRING and SEC_MESSAGE under display headings. If oDsError is null or has no
        /// tables, a new dataset or the four-column table is created first; otherwise the dataset
        /// is assumed to hold this ERROR table already. An empty oRows still leaves the table in
        /// place, with no rows added. A DBNull IDOC_ID becomes "" via ToString, and Convert.ToInt32
        /// then throws FormatException.
        /// </summary>
        public static void GenerateErrorMessage(DataRow[] oRows, ref DataSet oDsError)
        {
            if (oDsError == null)
            {
                oDsError = new DataSet();
            }
            if (oDsError.Tables.Count == 0)
            {
                DataTable oDtError = new DataTable();
                oDtError = oDsError.Tables.Add("ERROR");
                // The column names contain spaces and are used exactly as written by every row
                // write below, so renaming one here means changing the matching indexer.
                oDtError.Columns.Add("IDOC_ID", System.Type.GetType("System.Int32"));
                oDtError.Columns.Add("DOCUMENT NUMBER", System.Type.GetType("System.String"));
                oDtError.Columns.Add("GENEALOGY", System.Type.GetType("System.String"));
                oDtError.Columns.Add("ERROR REASON", System.Type.GetType("System.String"));
                // Commits the new schema so the dataset carries no pending changes before rows are
                // added.
                oDsError.AcceptChanges();
            }
            DataRow oRow = null;
            foreach (DataRow dtRw in oRows )
            {
                oRow = oDsError.Tables["ERROR"].NewRow();
                oRow["IDOC_ID"] = Convert.ToInt32(dtRw["IDOC_ID"].ToString());
                oRow["DOCUMENT NUMBER"] = dtRw["DOC_NO"].ToString();
                oRow["GENEALOGY"] = dtRw["GENEALOGY_STRING"].ToString();
                oRow["ERROR REASON"] = dtRw["SEC_MESSAGE"].ToString();

                oDsError.Tables["ERROR"].Rows.Add(oRow);
                // Each added row is committed at once, so callers receive rows in the Unchanged
                // state rather than Added.
                oDsError.AcceptChanges();
            }

            oDsError.AcceptChanges();
        }
        /// <summary>
        /// Opens the latest revision (revision -1) of viDocID with the markups whose association
        /// ids are in viMarkupID. It returns 1 when the viewer opens and -1 on failure, with rsErr
        /// describing the failure. In the web branch it returns whatever ViewMarkupsInWebViewer
        /// returns.
        /// </summary>
        public int ViewMarkups(int viDocID, int[] viMarkupID, ref string rsErr)
        {
            // iRetVal holds each step's own result, while iRet is what the cleanup label returns;
            // iRet becomes 1 only after every step succeeds, so any goto cleanup yields -1.
            int iRetVal = -1;
            int iRet = -1;
            int iCounter = 0;
            int iMarkupCount;
            string strPath = "";
            string strMarkupFolder = "";
            string[] strSQL = new string[2];
            DataSet oDsDoc = new DataSet();
            DocumentTools Annotation = null;
            DataSet oDsError = new DataSet();
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            // Only a default: GetViewer receives eSettings by ref and replaces it with the viewer
            // configured for this document.
            Shared.Enumerators.ControlSettings.ViewerSettings eSettings = Shared.Enumerators.ControlSettings.ViewerSettings.SPECTERAPI;
            iRetVal = oFileManager.GetViewer(viDocID, -1, -1, Shared.Enumerators.ControlSettings.ViewMode.SpecterView, ref eSettings, ref rsErr);
            // Only -1 is treated as failure here, whereas the revision overload rejects any result
            // other than 1.
            if (iRetVal == -1)
            {
                return iRetVal;
            }
            
            if (eSettings == Shared.Enumerators.ControlSettings.ViewerSettings.WEBVIEW)
            {
                //View Markups in Web
                WSecurity.Tools oSecurity = new WSecurity.Tools(ref oTools);
                try
                {
                    // Exceptions from the web viewer are turned into -1 with the exception text in
                    // rsErr instead of propagating.
                    iRetVal = ViewMarkupsInWebViewer(viDocID, -1, viMarkupID, ref rsErr);
                    return iRetVal;
                }
                catch (Exception exep)
                {
                    iRetVal = -1;
                    rsErr = exep.Message; return iRetVal;
                }
                finally
                {
                    oSecurity = null;
                }
            }
            else if ((eSettings == Shared.Enumerators.ControlSettings.ViewerSettings.AUTOVUE) || (eSettings == Shared.Enumerators.ControlSettings.ViewerSettings.AUTOVUE_LITE) || (eSettings == Shared.Enumerators.ControlSettings.ViewerSettings.SPECTERAPI))
            {
                // The three desktop viewer settings share one path, which ends by handing files
                // copied to the local temp folder to the annotation viewer.
                WSecurity.Tools oSecurity = new WSecurity.Tools(ref oTools);
                try
                {
                    // The CSecurity instance is created on first use and kept in the class field,
                    // so later calls on this object reuse it.
                    if (oCsecurity == null) { oCsecurity = new WSecurity.CSecurity(ref oTools); }
                    bSecurity = false;
                    // Requires VIEW_MARKUP on this document for the current login; when it is
                    // denied, rsErr is whatever the check wrote and the method returns -1.
                    bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.VIEW_MARKUP, ref rsErr);
                    if (!bSecurity)
                    {
                        goto cleanup;
                    }
                }
                catch (Exception exep6)
                {
                    rsErr = exep6.Message;
                    try
                    {
                        // The logging call is wrapped in its own try so that a logging failure
                        // cannot replace the message already placed in rsErr.
                        oTools.ErrorLog(exep6.ToString(), exep6.Message, "", "DocumentTools", "Utilities");
                    }
                    catch (Exception em) { }
                    goto cleanup;
                }
               
                //Set WaterMark Start
                try
                {
                    // The watermark is set before any files are fetched, and any result other than
                    // 1 stops the view.
                    iRetVal = Set_WaterMarkBasedOnDocumentStatus(viDocID, ref rsErr);
                    if (iRetVal != 1)
                    {
                        goto cleanup;
                    }
                }
                catch (Exception exep6)
                {
                    rsErr = exep6.Message;
                    try
                    {
                        oTools.ErrorLog(exep6.ToString(), exep6.Message, "", "DocumentTools", "Utilities");
                    }
                    catch (Exception em) { }
                    goto cleanup;
                }
                //Set WaterMark End
                strSQL[0] = "*, Select DOC_INFO.FILE_ID, ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + viDocID.ToString();  
                // The -999 seed lets each markup id be appended as an OR clause without treating
                // the first one specially; for ids {5, 8} the clause ends "DOC_ID_ASSO = -999 OR
                // DOC_ID_ASSO = 5 OR DOC_ID_ASSO = 8 ". An empty array leaves only the seed
                // condition.
                strSQL[1] = "*, Select FI.FILE_ID,FI.ORIGINAL_F_NAME From DOC_INFO_ASSO INNER JOIN FILE_INDEX FI ON FI.FILE_ID= DOC_INFO_ASSO.FILE_ID Where DOC_ID_ASSO = -999  ";
                foreach (int viID in viMarkupID)
                {
                    strSQL[1] += "OR DOC_ID_ASSO = " + viID .ToString() + " ";
                }
                try
                {
                    iRetVal = oTools.GetData(oTools.Native, strSQL, ref oDsDoc, ref rsErr);
                    if (iRetVal != 1)
                    {
                        goto cleanup;
                    }
                    if (oDsDoc.Tables.Count == 0)
                    {
                        // Each empty-result check passes its own numeric code to GetMessage, so
                        // the code in the message shows which check failed.
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6053"), 2020128, true );
                        goto cleanup;
                    }
                    if (oDsDoc.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6053"), 2020129, true);
                        goto cleanup;
                    }
                    if (oDsDoc.Tables[1].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6062"), 2020130, true); //Atleast one Attached Markup Needed
                        goto cleanup;
                    }
                    // Makes sure the temp path ends in a backslash before names are appended, e.g.
                    // "C:\Temp" becomes "C:\Temp\".
                    strPath = System.IO.Path.GetTempPath();
                    if (!strPath[strPath.Length - 1].ToString().Equals("\\"))
                    {
                        strPath += "\\";
                    }
                    // Markups go in a "Markup" subfolder, while the base file is copied to the
                    // temp root under its original file name.
                    strMarkupFolder = strPath + "Markup";
                    strPath += oDsDoc.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    if (!System.IO.Directory.Exists(strMarkupFolder))
                    {
                        System.IO.Directory.CreateDirectory(strMarkupFolder);
                    }
                    else
                    {
                        // The folder is deleted recursively and recreated so markups left by an
                        // earlier call are not loaded with this document; if a file inside is
                        // locked, the exception is caught below and the method returns -1.
                        System.IO.Directory.Delete(strMarkupFolder, true);
                        System.IO.Directory.CreateDirectory(strMarkupFolder);
                    }
                    strMarkupFolder += "\\";
                    int iDocType = -1;
                    DataSet oDsExternalLinks = new DataSet();
                    DataSet oDsAttachedMarkups = new DataSet();
                    DataTable oDateTableExternalLink = new DataTable();
                    DataSet dsObjects = new DataSet();
                    // Returns the document's external links in oDsExternalLinks and, in dsObjects,
                    // the rows later shown as unpublished documents; a result below 1 aborts
                    // through the catch.
                    iRetVal = Get_Published_ExternalLinks(viDocID, -1, -1, ref oDsExternalLinks, ref oDsAttachedMarkups, ref dsObjects, ref rsErr);
                    if (iRetVal < 1)
                    {
                        throw new Exception(rsErr);
                    }

                    if ((oDsExternalLinks != null) && (oDsExternalLinks.Tables != null) && (oDsExternalLinks.Tables.Count > 0) && (oDsExternalLinks.Tables[0] != null) && (oDsExternalLinks.Tables[0].Rows != null) && (oDsExternalLinks.Tables[0].Rows.Count > 0))
                    {
                        if (oCsecurity == null) { oCsecurity = new WSecurity.CSecurity(ref oTools); }
                        bSecurity = false;
                        DataSet dsObjectData = new DataSet();
                        // Clone copies only the schema; RemoveDuplicateRows then fills this copy
                        // from oDsExternalLinks for the permission check.
                        dsObjectData = oDsExternalLinks.Clone();
                        RemoveDuplicateRows(oDsExternalLinks, ref dsObjectData);
                        if (dsObjectData.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            // The dataset form of SM_CheckSecurity is given an OBJECT_ID column,
                            // so IDOC_ID is renamed for the call and renamed back right after.
                            dsObjectData.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            dsObjectData.AcceptChanges();
                        }
                        bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, ref dsObjectData, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.VIEW);
                        if (dsObjectData.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            // The name must be restored, because GenerateErrorMessage reads
                            // IDOC_ID from the rows selected below.
                            dsObjectData.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            dsObjectData.AcceptChanges();
                        }

                        iRetVal = 1;
                        // A false result only aborts when at least one row has OBJECT_PERMISSION
                        // other than 1; if no such row exists, the view continues.
                        if (!bSecurity)
                        {
                            iRetVal = 0;
                            System.Data.DataRow[] dtRow;
                            dtRow = dsObjectData.Tables[0].Select("OBJECT_PERMISSION <> 1");
                            if (dtRow.Length > 0)
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_5496");
                                //Create error message table for any unsuccessful objects
                                GenerateErrorMessage(dtRow, ref oDsError);
                                if ((oDsError != null) && (oDsError.Tables.Count > 0) && (oDsError.Tables[0].Rows.Count > 0))
                                {
                                    // The default button is No, so the denied-document grid opens
                                    // only when the user explicitly answers Yes.
                                    if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4738"), 2300165, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                    {
                                        frmHelpGrid frmDlg = new frmHelpGrid(WMsg.MsgManager.GetMessage("M_9082"), oDsError, "IDOC_ID");
                                        frmDlg.ShowDialog(); 
                                    }
                                }
                                // Thrown after the dialog so the shared catch logs it and the
                                // method returns -1 with the M_5496 text.
                                throw new Exception(rsErr);
                            }
                        }

                        if (oTools.DocumentPublishing == 1)
                        {
                            if ((dsObjects != null) && (dsObjects.Tables != null) && (dsObjects.Tables.Count > 0) && (dsObjects.Tables[0].Rows.Count > 0))
                            {
                                ArrayList oResult = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.ExternalLinkedFileOpen);
                                // A cached "NO" suppresses the unpublished-documents prompt; an
                                // empty cache or any other value shows it.
                                if ((oResult.Count == 0) || (oResult[0].ToString() != "NO"))
                                {
                                    Utilities.frmMessageBoxDetails frmDlgMessage = new Utilities.frmMessageBoxDetails(MessageBoxIcon.Question, ref oTools);
                                    frmDlgMessage.ShowDialog();
                                    // frmMessageBoxDetails reports its result as the clicked
                                    // button's text, so the comparison is against that literal
                                    // string.
                                    if (frmDlgMessage.DialogResult == "Details >>")
                                    {
                                        frmHelpGrid frmhelp = new frmHelpGrid("The following documents are unpublished  ", dsObjects, "IDOC_ID");
                                        frmhelp.ShowDialog();
                                    }
                                    if (frmDlgMessage.isShowMessage == true)
                                    {
                                        // When the user ticks the opt-out, "NO" is cached so the
                                        // check above skips the prompt next time.
                                        WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.ExternalLinkedFileOpen);
                                    }
                                }
                            }
                        }
                        
                        oDateTableExternalLink = null;
                        // DataTable.Copy gives an independent table with the same rows, so
                        // SetTargetPathTocopy can rewrite target paths without changing
                        // oDsExternalLinks, which is passed separately to CopyExternalLinkes.
                        oDateTableExternalLink = oDsExternalLinks.Tables[0].Copy();

                        iRetVal = SetTargetPathTocopy(ref oDateTableExternalLink, strPath, ref rsErr);
                        if (iRetVal < 1)
                        {
                            throw new Exception(rsErr);
                        }
                        // The root path goes in a separate variable because CopyExternalLinkes
                        // takes it by ref, and strPath must stay the base file's copy location.
                        string strRootFolderPath = strPath;
                        iRetVal = CopyExternalLinkes(viDocID, -1, ref oDateTableExternalLink, ref oDsExternalLinks, ref strRootFolderPath, false,  ref  rsErr);
                        if (iRetVal < 1)
                        {
                            throw new Exception(WMsg.MsgManager.GetMessage("M_17298")+rsErr);
                        }
                    }

                    // iMarkupCount holds the base document's FILE_ID here; it is reassigned to the
                    // markup row count before the markup loop.
                    iMarkupCount = Convert.ToInt32(oDsDoc.Tables[0].Rows[0]["FILE_ID"].ToString());
                    // The base file is copied to strPath, which is the path later passed to the
                    // viewer.
                    if (oFileManager.Copy(iMarkupCount, strPath, ref rsErr) < 1) throw new Exception(rsErr);

                    if (iDocType == 2)
                    {
                        int iDocID = viDocID;
                        if (ClearXrefPath(strPath, iDocID) != 1) throw new Exception(WMsg.MsgManager.GetMessage("M_6083") );
                    }

                    Annotation = new DocumentTools(ref oTools);
                    
                    iMarkupCount = oDsDoc.Tables[1].Rows.Count;
                    for (iCounter = 0; iCounter < iMarkupCount; iCounter++)
                    {
                        int iFileID = Convert.ToInt32(oDsDoc.Tables[1].Rows[iCounter]["FILE_ID"].ToString());

                        // The "_" + index suffix keeps markups with the same original name apart,
                        // e.g. two "plan.dwg" rows become "plan.dwg_0" and "plan.dwg_1".
                        string strMarkupPath = strMarkupFolder + oDsDoc.Tables[1].Rows[iCounter]["ORIGINAL_F_NAME"].ToString() + "_" + iCounter.ToString();
                        oFileManager.Copy(iFileID, strMarkupPath, ref rsErr);
                    }

                    // The two-string overload receives the copied base file and the folder holding
                    // all copied markups; any result other than 1 makes this method return -1.
                    iRetVal = Annotation.ViewMarkups(strPath, strMarkupFolder, ref rsErr);
                    if (iRetVal != 1)
                    {
                        goto cleanup;
                    }
                }
                catch (Exception exep)
                {
                    rsErr = exep.Message;
                    try
                    {
                        oTools.ErrorLog(exep.ToString(), exep.Message, "", "DocumentTools", "Utilities");
                    }
                    catch (Exception em) { }
                     goto cleanup;
                }

                // Reached only when the try block falls through, so this is the single place
                // success is recorded.
                iRet = 1;
            }
            else
            {
                // Viewer settings other than web and the three desktop settings are rejected with
                // M_7052.
                iRetVal = -1;
                rsErr = WMsg.MsgManager.GetMessage("M_7052");
                return iRetVal;
            }
        cleanup:
            return iRet;
        }
        /// <summary>
        /// Opens revision viRevNo of viDocID with the given markups. It differs from the
        /// latest-revision overload in four ways: GetViewer must return exactly 1, only the
        /// SPECTERAPI desktop viewer is handled, a third query fetches the current revision, and
        /// older revisions get an "OLD REVISION" watermark. It returns 1 on success; otherwise it
        /// returns GetViewer's result or -1, with rsErr set.
        /// </summary>
        public int ViewMarkups(int viDocID,int viRevNo, int[] viMarkupID, ref string rsErr)
        {
            int iRetVal = -1;
            int iRet = -1;
            int iCounter = 0;
            int iMarkupCount;
            string strPath = "";
            string strMarkupFolder = "";
            string[] strSQL = new string[3];
            DataSet oDsDoc = new DataSet();
            DataSet oDsError = new DataSet();
            Shared.Enumerators.ControlSettings.ViewerSettings eSettings = Shared.Enumerators.ControlSettings.ViewerSettings.SPECTERAPI;

            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            iRetVal = oFileManager.GetViewer(viDocID, viRevNo, -1, Shared.Enumerators.ControlSettings.ViewMode.SpecterView, ref eSettings, ref rsErr);
            if (iRetVal != 1)
            {
                return iRetVal;
            }
            
            if (eSettings == Shared.Enumerators.ControlSettings.ViewerSettings.WEBVIEW)
            {
                //View Markups in Web
                DocumentTools oAnnotation = new DocumentTools(ref oTools);
                try
                {
                    // This branch calls a separate DocumentTools instance, and a thrown exception
                    // becomes -1 with its message.
                    iRetVal = oAnnotation.ViewMarkupsInWebViewer(viDocID, viRevNo, viMarkupID, ref rsErr);
                    return iRetVal;
                }
                catch (Exception exep1)
                {
                    iRetVal = -1;
                    rsErr = exep1.Message; return iRetVal;
                }
            }
            else if (eSettings == Shared.Enumerators.ControlSettings.ViewerSettings.SPECTERAPI)
            {
                DocumentTools Annotation = new DocumentTools(ref oTools);
                WSecurity.Tools oSecurity = new WSecurity.Tools(ref oTools);
                try
                {
                    if (oCsecurity == null) { oCsecurity = new WSecurity.CSecurity(ref oTools); }
                    bSecurity = false;
                    bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.VIEW_MARKUP, ref rsErr);
                    if (!bSecurity)
                    {
                        // A denial replaces rsErr with M_7565 followed by the check's own text and
                        // a hint to contact the administrator.
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7565") + rsErr+". Please contact your Administrator.", 2020131, true);
                        goto cleanup;
                    }
                }
                catch (Exception exep6)
                {
                    rsErr = exep6.Message;
                    try
                    {
                        oTools.ErrorLog(exep6.ToString(), exep6.Message, "", "DocumentTools", "Utilities");
                    }
                    catch (Exception em) { }
                    goto cleanup;
                }
                // The UNION looks in both DOC_INFO and DOC_INFO_REV, so the file is found whether
                // the requested revision is the current one or an older one.
                strSQL[0] = "*, Select FI.FILE_ID, ORIGINAL_F_NAME From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevNo.ToString() + " UNION Select DOC_INFO_REV.FILE_ID, ORIGINAL_F_NAME From DOC_INFO_REV INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO_REV.FILE_ID  Where IDOC_ID = " + viDocID.ToString() + " And INT_REV_NO = " + viRevNo.ToString();
                strSQL[1] = "*, Select FI.FILE_ID,FI.ORIGINAL_F_NAME From DOC_INFO_ASSO INNER JOIN FILE_INDEX FI ON FI.FILE_ID= DOC_INFO_ASSO.FILE_ID Where DOC_ID_ASSO = -999  ";
                foreach (int iID in viMarkupID)
                {
                    strSQL[1] += "OR DOC_ID_ASSO = " + iID.ToString() + " ";
                }
                // Table 2 holds the current revision number, which is compared with viRevNo to
                // choose the watermark.
                strSQL[2] = "*, Select INT_REV_NO From DOC_INFO Where IDOC_ID = " + viDocID.ToString();
                try
                {
                    iRetVal = oTools.GetData(oTools.Native, strSQL, ref oDsDoc, ref rsErr);
                    if (iRetVal != 1)
                    {
                        goto cleanup;
                    }
                    if (oDsDoc == null)
                    {
                        // The null, missing-table and empty-row checks each set a message with the
                        // code of the failing check and return -1.
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6053"),2020132, true);
                        goto cleanup;
                    }
                    if (oDsDoc.Tables.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6053"), 2020132, true);
                        goto cleanup;
                    }
                    if (oDsDoc.Tables.Count < 2)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6053"), 2020132, true);
                        goto cleanup;
                    }
                    if (oDsDoc.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6053"), 2020133, true);
                        goto cleanup;
                    }
                    if (oDsDoc.Tables[2].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6053"), 2020134, true);
                        goto cleanup;
                    }
                    if (oDsDoc.Tables[1].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6062"), 2020135, true ); //Atleast one Attached Markup Needed
                        goto cleanup;
                    }

                    //Set WaterMark Start
                    if (Convert.ToInt32(oDsDoc.Tables[2].Rows[0]["INT_REV_NO"].ToString()) == viRevNo)
                    {
                        // When the requested revision is current, the watermark follows the
                        // document status; e.g. current 3 and requested 2 instead gives the "OLD
                        // REVISION" watermark below.
                        iRetVal = Set_WaterMarkBasedOnDocumentStatus(viDocID, ref rsErr);
                    }
                    else
                    {
                        AutoVue.AutoVueTools oAutoVue = new AutoVue.AutoVueTools(ref oTools);
                        iRetVal = oAutoVue.SetAutoViewWaterMark("OLD REVISION",string.Empty , ref rsErr);
                    }
                    if (iRetVal != 1)
                    {
                        goto cleanup;
                    }
                    //Set WaterMark End

                    strPath = System.IO.Path.GetTempPath();
                    if (!strPath[strPath.Length - 1].ToString().Equals("\\"))
                    {
                        strPath += "\\";
                    }
                    // This overload uses a "Markups" folder, unlike the "Markup" folder of the
                    // latest-revision overload, so each overload clears only its own folder.
                    strMarkupFolder = strPath + "Markups";
                    strPath += oDsDoc.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    if (!System.IO.Directory.Exists(strMarkupFolder))
                    {
                        System.IO.Directory.CreateDirectory(strMarkupFolder);
                    }
                    else
                    {
                        System.IO.Directory.Delete(strMarkupFolder, true);
                        System.IO.Directory.CreateDirectory(strMarkupFolder);
                    }
                    strMarkupFolder += "\\";
                    int iDocType = -1;
                    DataSet oDsExternalLinks = new DataSet();
                    DataSet oDsAttachedMarkups = new DataSet();
                    DataSet dsObjects = new DataSet();
                    DataTable oDateTableExternalLink = new DataTable();
                    // viRevNo is passed so the external links are taken for the requested
                    // revision, not the latest one.
                    iRetVal = Get_Published_ExternalLinks(viDocID, viRevNo, -1, ref oDsExternalLinks, ref oDsAttachedMarkups, ref dsObjects, ref rsErr);
                    if (iRetVal < 1)
                    {
                        throw new Exception(rsErr);
                    }
                    

                    
                    if ((oDsExternalLinks != null) && (oDsExternalLinks.Tables != null) && (oDsExternalLinks.Tables.Count > 0) && (oDsExternalLinks.Tables[0] != null) && (oDsExternalLinks.Tables[0].Rows != null) && (oDsExternalLinks.Tables[0].Rows.Count > 0))
                    {
                        DataSet dsObjectsData = new DataSet();
                        dsObjectsData = oDsExternalLinks.Clone();
                        RemoveDuplicateRows(oDsExternalLinks, ref dsObjectsData);
                        if (dsObjectsData.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            // As in the other overload, IDOC_ID becomes OBJECT_ID only for the
                            // security call and is restored afterwards for GenerateErrorMessage.
                            dsObjectsData.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            dsObjectsData.AcceptChanges();
                        }
                        if (oCsecurity == null) { oCsecurity = new WSecurity.CSecurity(ref oTools); }
                        bSecurity = false;
                        bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOCUMENT, ref dsObjectsData, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.VIEW);
                        if (dsObjectsData.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            dsObjectsData.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            dsObjectsData.AcceptChanges();
                        }

                        iRetVal = 1;
                        if (!bSecurity)
                        {
                            iRetVal = 0;
                            // When the check fails but the deduplicated table has no rows or no
                            // denied rows, the view goes on with iRetVal left at 0.
                            if ((dsObjectsData != null) && (dsObjectsData.Tables.Count > 0) && (dsObjectsData.Tables[0].Rows.Count > 0))
                            {
                                DataRow[] dtRows = dsObjectsData.Tables[0].Select("OBJECT_PERMISSION <> 1");
                                if (dtRows.Length > 0)
                                {
                                    GenerateErrorMessage(dtRows, ref oDsError);
                                    oDsError.AcceptChanges();
                                    rsErr = WMsg.MsgManager.GetMessage("M_5496");
                                    if ((oDsError != null) && (oDsError.Tables.Count > 0) && (oDsError.Tables[0].Rows.Count > 0))
                                    {
                                        if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4738"), 2300165, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                        {
                                            frmHelpGrid frmDlg = new frmHelpGrid(WMsg.MsgManager.GetMessage("M_9082"), oDsError, "IDOC_ID");
                                            frmDlg.ShowDialog();
                                        }
                                    }
                                    throw new Exception(rsErr);
                                }
                            }
                        }

                        if (oTools.DocumentPublishing == 1)
                        {
                            if ((dsObjects != null) && (dsObjects.Tables != null) && (dsObjects.Tables.Count > 0) && (dsObjects.Tables[0].Rows.Count > 0))
                            {
                                ArrayList oResult = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.ExternalLinkedFileOpen);
                                if ((oResult.Count == 0) || (oResult[0].ToString() != "NO"))
                                {
                                    Utilities.frmMessageBoxDetails frmDlgMessage = new Utilities.frmMessageBoxDetails(MessageBoxIcon.Question, ref oTools);
                                    frmDlgMessage.ShowDialog();
                                    if (frmDlgMessage.DialogResult == "Details >>")
                                    {
                                        frmHelpGrid frmhelp = new frmHelpGrid("The following documents are unpublished  ", dsObjects, "IDOC_ID");
                                        frmhelp.ShowDialog();
                                    }
                                    if (frmDlgMessage.isShowMessage == true)
                                    {
                                        WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.ExternalLinkedFileOpen);
                                    }
                                }
                            }
                        }

                        oDateTableExternalLink = null;
                        oDateTableExternalLink = oDsExternalLinks.Tables[0].Copy();

                        iRetVal = SetTargetPathTocopy(ref oDateTableExternalLink, strPath, ref rsErr);
                        if (iRetVal < 1)
                        {
                            throw new Exception(rsErr);
                        }
                        string strRootFolderPath = strPath;
                        // viRevNo is forwarded so the linked files are copied for the requested
                        // revision.
                        iRetVal = CopyExternalLinkes(viDocID, viRevNo, ref oDateTableExternalLink, ref oDsExternalLinks,  ref strRootFolderPath, false,  ref  rsErr);
                        if (iRetVal < 1)
                        {
                            throw new Exception(WMsg.MsgManager.GetMessage("M_17298") +rsErr);
                        }
                    }

                    iMarkupCount = Convert.ToInt32(oDsDoc.Tables[0].Rows[0]["FILE_ID"].ToString());
                    if (oFileManager.Copy(iMarkupCount, strPath, ref rsErr) < 1) throw new Exception(rsErr);

                    if (iDocType == 2)
                    {
                        int iDocID = viDocID;
                        if (ClearXrefPath(strPath, iDocID) != 1) throw new Exception(WMsg.MsgManager.GetMessage("M_6083"));
                    }

                    iMarkupCount = oDsDoc.Tables[1].Rows.Count;
                    for (iCounter = 0; iCounter < iMarkupCount; iCounter++)
                    {
                        int iFileID = Convert.ToInt32(oDsDoc.Tables[1].Rows[iCounter]["FILE_ID"].ToString());

                        // The index suffix keeps markups with the same file name from overwriting
                        // each other in the folder.
                        string strMarkupPath = strMarkupFolder + oDsDoc.Tables[1].Rows[iCounter]["ORIGINAL_F_NAME"].ToString() + "_" + iCounter.ToString();
                        oFileManager.Copy(iFileID, strMarkupPath, ref rsErr);
                    }
                    // Annotation was created at the start of this branch, so the viewer runs on a
                    // separate instance from this one.
                    iRetVal = Annotation.ViewMarkups(strPath, strMarkupFolder, ref rsErr);
                    if (iRetVal != 1)
                    {
                        goto cleanup;
                    }
                }
                catch (Exception exep2)
                {
                    rsErr = exep2.Message;
                    try
                    {
                        oTools.ErrorLog(exep2.ToString(), exep2.Message, "", "DocumentTools", "Utilities");
                    }
                   catch (Exception em) { }

                     goto cleanup;
                }
                iRet = 1;
            }
            else
            {
                iRetVal = -1;
                // Any viewer other than web and SPECTERAPI is rejected with M_7053.
                rsErr = WMsg.MsgManager.GetMessage("M_7053");
                return iRetVal;
            }
        cleanup:
            return iRet;
        }

        /// <summary>
        /// Builds the arguments for the latest-revision overload from an association table. The
        /// document id comes from LINK_OBJECT_ID of the first row only, and every row contributes
        /// its DOC_ID_ASSO as a markup id; e.g. rows (100, 7) and (100, 9) give ViewMarkups(100,
        /// {7, 9}). An empty table throws on Rows[0], which the catch turns into -1.
        /// </summary>
        public int ViewMarkups(DataSet voDsAssoicated, ref string rsErr)
        {
            int iRetVal = -1;
            int iRet = -1;
            int iCounter = 0;
            int iMarkupCount;
            int iDocID = 0;
            int[] iMarkups = null;
            try
            {
                iDocID = Convert.ToInt32(voDsAssoicated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                iMarkupCount = voDsAssoicated.Tables[0].Rows.Count;
                iMarkups = new int[iMarkupCount];
                for (iCounter = 0; iCounter < iMarkupCount; iCounter++)
                {
                    iMarkups[iCounter] = Convert.ToInt32(voDsAssoicated.Tables[0].Rows[iCounter]["DOC_ID_ASSO"].ToString());
                }
                // Any result other than 1 from the overload is returned as -1, with its rsErr
                // kept.
                iRetVal = ViewMarkups(iDocID, iMarkups, ref rsErr);
                if (iRetVal != 1)
                {
                    goto cleanup;
                }
            }
            catch (Exception exep)
            {
                rsErr = exep.Message;
                try
                {
                    oTools.ErrorLog(exep.ToString(), exep.Message, "", "DocumentTools", "Utilities");
                }
                catch (Exception em) { }
                goto cleanup;
            }
            iRet = 1;
        cleanup:
            return iRet;
        }

        /// <summary>
        /// Sets ASSOCIATION_STATUS of one DOC_INFO revision to a bitmask of which association types
        /// link to it. The bits are type 4 = 1, type 6 = 2, type 0 = 4, type 1 = 8, type 10 = 16
        /// and type 11 = 32. For example, one type 0 row and two type 1 rows give 4 + 8 = 12, while
        /// no associations give 0. It returns 1 on success and -1 with rsErr set on failure.
        /// </summary>
        public int ReCalulateAssociationStatus(int iDocID, int iRevisionNo, ref string rsErr)
        {
            try
            {
                string srVal = string.Empty;
                string[] strSQL = new string[1];
                string[] sTables = new string[1];
                // The CASE expressions turn each count into a flag, so several rows of one type
                // still add their bit only once; the correlated subquery on IDOC_ID and INT_REV_NO
                // picks the status of the row being updated, and the outer WHERE limits the update
                // to the requested revision.
                strSQL[0] = "UPDATE DOC_INFO SET ASSOCIATION_STATUS = (SELECT STATUS FROM " +
                "(SELECT IDOC_ID, INT_REV_NO, SC + AC + MC + CC + SQ + CCC STATUS " +
                "FROM (" +
                "SELECT IDOC_ID, INT_REV_NO, " +
                "CASE WHEN SPECTER_COUNT > 0 THEN 1 ELSE 0 END  SC, " +
                "CASE WHEN ATTACHMENT_COUNT > 0 THEN 2 ELSE 0 END AC, " +
                "CASE WHEN MARKUP_COUNT > 0 THEN 4 ELSE 0 END  MC, " +
                "CASE WHEN COMMENT_COUNT > 0 THEN 8 ELSE 0 END CC, " +
                "CASE WHEN SQUADCHECK_COUNT > 0 THEN 16 ELSE 0 END  SQ, " +
                "CASE WHEN CLIENT_COMMENTS_COUNT > 0 THEN 32 ELSE 0 END  CCC " +
                "FROM (" +
                "SELECT IDOC_ID, INT_REV_NO, " +
                "(SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = DOC_INFO.IDOC_ID AND LINK_OBJECT_INT_REV_NO = DOC_INFO.INT_REV_NO AND ASSOCIATION_TYPE = 4) SPECTER_COUNT, " +
                "(SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = DOC_INFO.IDOC_ID AND LINK_OBJECT_INT_REV_NO = DOC_INFO.INT_REV_NO AND ASSOCIATION_TYPE = 6) ATTACHMENT_COUNT, " +
                "(SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = DOC_INFO.IDOC_ID AND LINK_OBJECT_INT_REV_NO = DOC_INFO.INT_REV_NO AND ASSOCIATION_TYPE = 0) MARKUP_COUNT, " +
                "(SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = DOC_INFO.IDOC_ID AND LINK_OBJECT_INT_REV_NO = DOC_INFO.INT_REV_NO AND ASSOCIATION_TYPE = 1) COMMENT_COUNT, " +
                "(SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = DOC_INFO.IDOC_ID " +
                                                         " AND LINK_OBJECT_INT_REV_NO = DOC_INFO.INT_REV_NO AND ASSOCIATION_TYPE = 10)SQUADCHECK_COUNT, " +
                "(SELECT COUNT(*) FROM DOC_INFO_ASSO WHERE LINK_OBJECT_ID = DOC_INFO.IDOC_ID " +
                                                         " AND LINK_OBJECT_INT_REV_NO = DOC_INFO.INT_REV_NO AND ASSOCIATION_TYPE = 11)CLIENT_COMMENTS_COUNT " +
                "FROM DOC_INFO) DOC_STATUS) DOC_STATUS_01 ) DOC_STATUS_02 WHERE DOC_INFO.IDOC_ID = DOC_STATUS_02.IDOC_ID " +
                "AND DOC_INFO.INT_REV_NO = DOC_STATUS_02.INT_REV_NO) " +
                "WHERE DOC_INFO.IDOC_ID = " + iDocID.ToString() + " AND DOC_INFO.INT_REV_NO = " + iRevisionNo.ToString();

                // ExecuteSQL reports failure through srVal, so its text is rethrown and ends up in
                // rsErr via the catch.
                if (oTools.ExecuteSQL(oTools.Native, strSQL, ref sTables, ref srVal) < 1) throw new Exception(srVal);
                return 1;
            }
            catch (Exception exep)
            {
                rsErr = exep.Message;
                try
                {
                    oTools.ErrorLog(exep.ToString(), exep.Message, "", "DocumentTools", "Utilities");
                }
                catch (Exception em) { }
                return -1;
            }
        }
    }
}

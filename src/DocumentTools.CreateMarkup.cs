/*
 * Creates markups for a document revision and returns the new markup rows to the caller. GetViewer
 * reports which viewer opens the document in edit mode, and that choice selects one of two paths.
 * For ViewerSettings.Catia, the main file and its published references are resolved to a file
 * server, frmJview creates the markup, and SaveMarkup stores it on the main or a satellite server.
 * For ViewerSettings.Autovue, the main and linked files are copied to a temp folder, frmAutoView
 * runs modally, and each file left in the markup folder is saved and linked through an insert into
 * DOC_INFO_ASSO. Both paths check the user's permission on the document and on its referenced
 * documents first. Where the code tests the field iSMarkUpForCr, it attaches markups to a change
 * request instead of the document, using the fields iLinkObjId, iObjRevNo and iLinkObjVerNo.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Net.Sockets;
using Services;
using FileManager;
using Nucleus_GateWay;
using cDocument = Nucleus_GateWay.cDocument;
using WSecurity;
using WBizLogics;
using Shared;
using Microsoft.VisualBasic;
using WMsg;
using ControlSettings = Shared.Enumerators.ControlSettings;


/// <summary>
/// Summary description for DocumentTools
/// </summary>
namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns 1 on success and 0 when some referenced documents fail the permission check. It
        /// returns -1 for its own failures and passes through any value below 1 from a callee
        /// unchanged. On failure, rsErr carries the message text. roDsMarkups receives one MARKUP
        /// row (MARKUP_ID, MARKUP_DESC, MARKUP_FILE_NAME) per saved markup. bFromCR is not read
        /// here; the change-request choice comes from the iSMarkUpForCr field.
        /// </summary>
        public int CreateMarkup(int viDocID, int viRevNo, int viVerNo, int viRunID, int viRoutingID, int viRoutingSubID, ref DataSet roDsMarkups, bool bFromCR, ref string rsErr)
        {
            int iRetVal = -1;
            
            FileManager.FileManager oFm = new FileManager.FileManager(ref this.oTools);                        

            // Autovue is only a starting value; GetViewer overwrites eViewer through the ref
            // argument when it succeeds.
            ControlSettings.ViewerSettings eViewer = ControlSettings.ViewerSettings.Autovue;
            iRetVal = oFm.GetViewer(viDocID, viRevNo, viVerNo, ControlSettings.ViewMode.EDIT, ref eViewer, ref rsErr);
            // Any GetViewer result other than 1 ends the call before either viewer path runs, and
            // that result is returned as-is.
            if (iRetVal != 1) return iRetVal;

            #region Catia

            // The code in the try block works on local DataSets only. The caller's roDsMarkups is
            // touched only after a successful save, at the end of this path.
            if (eViewer == ControlSettings.ViewerSettings.Catia)
            {
                DataSet oDsRef = new DataSet();
                DataSet oDsRefUniq = new DataSet();
                DataSet oDsPublished = new DataSet();
                DataSet oDsUnpublished = new DataSet();
                DataSet oDsCheckedinInformation = new DataSet();
                DataSet oDsFinalFile = new DataSet();
                DataSet oDsAllMarkups = new DataSet();
                DataSet oDsMainFileID = new DataSet();
                int iServerid = -1;
                int iMainFileID = -1;
                int iMainFileIntRevNo = -1;
                string sMainFileName = string.Empty;
                string[] saSQL = null;
                WSecurity.Tools oSecTools = new WSecurity.Tools(ref this.oTools);

                try
                {
                    // oCsecurity is a shared field that is created lazily. The same null check is
                    // repeated before every security call, so each call works whichever check runs
                    // first.
                    if (oCsecurity == null)
                        this.oCsecurity = new WSecurity.CSecurity(ref oTools);

                    // bSecurity is an instance field reused by every check in this method, so it
                    // is reset to false before each call.
                    bSecurity = false;
                    bSecurity = this.oCsecurity.SM_CheckSecurity((int)NucleusEnumerators.Nucleus_Objects.DOCUMENT, viDocID, this.oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DOC_VIEW_MARKUP, ref rsErr);
                    if (!bSecurity)
                    {
                        // A denied view-markup right on the main document ends up in the catch
                        // below, which returns -1 with rsErr set to the checker's message.
                        throw new Exception(rsErr);
                    }

                    saSQL = new string[1];
                    saSQL[0] = "*, Select FI.ORIGINAL_F_NAME, DI.FILE_ID, INT_REV_NO From DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID Where DI.IDOC_ID = " + viDocID.ToString();
                    iRetVal = this.oTools.GetData(oTools.Native, saSQL, ref oDsMainFileID, ref rsErr);
                    if (iRetVal != 1) throw new Exception(rsErr);

                    // Zero rows means the document has no entry joining DOC_INFO to FILE_INDEX, so
                    // there is no main file to open.
                    if (oDsMainFileID != null && oDsMainFileID.Tables.Count > 0 && oDsMainFileID.Tables[0].Rows.Count == 0)
                    {
                        rsErr = MsgManager.GetMessage("M_5971");
                        throw new Exception(rsErr);
                    }

                    // int.TryParse writes 0 when the text does not parse, so a blank FILE_ID gives
                    // iMainFileID 0, not the initial -1.
                    int.TryParse(oDsMainFileID.Tables[0].Rows[0]["FILE_ID"].ToString(), out iMainFileID);
                    sMainFileName = oDsMainFileID.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    int.TryParse(oDsMainFileID.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iMainFileIntRevNo);

                    // Fills the published references, the check-in details and the unpublished
                    // references through three ref DataSets. A result below 1 is a failure, and
                    // the message-table prefix is then put in front of rsErr.
                    iRetVal = Get_Published_ExternalLinks(viDocID, viRevNo, -1, ref oDsPublished, ref oDsCheckedinInformation, ref oDsUnpublished, ref rsErr);

                    if (iRetVal < 1)
                    {
                        iRetVal = -1;
                        throw new Exception(MsgManager.GetMessage("M_17298") + rsErr);
                    }

                    if (oDsPublished != null && oDsPublished.Tables != null && oDsPublished.Tables.Count > 0 &&
                        oDsPublished.Tables[0] != null && oDsPublished.Tables[0].Rows != null &&
                        oDsPublished.Tables[0].Rows.Count > 0)
                    {
                        // Clone copies only the schema. RemoveDuplicateRows then fills oDsRefUniq,
                        // so each referenced document is checked once even if it is linked several
                        // times.
                        oDsRefUniq = new DataSet();
                        oDsRefUniq = oDsPublished.Clone();
                        RemoveDuplicateRows(oDsPublished, ref oDsRefUniq);

                        // The dataset overload of SM_CheckSecurity is given the document id under
                        // the column name OBJECT_ID. The column is renamed back to IDOC_ID
                        // afterwards, so later code in this method sees the original name again.
                        if (oDsRefUniq.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            oDsRefUniq.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            oDsRefUniq.AcceptChanges();
                        }

                        if (oCsecurity == null)
                            this.oCsecurity = new WSecurity.CSecurity(ref oTools);

                        bSecurity = false;
                        bSecurity = this.oCsecurity.SM_CheckSecurity((int)NucleusEnumerators.Nucleus_Objects.DOCUMENT, ref oDsRefUniq, this.oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DOC_VIEW_MARKUP);

                        if (oDsRefUniq.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            oDsRefUniq.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            oDsRefUniq.AcceptChanges();
                        }


                        iRetVal = 1;
                        // A failed check returns 0 only when some row has OBJECT_PERMISSION other
                        // than 1. If no such row exists, iRetVal stays 0 and the method carries on
                        // to open the markup.
                        if (!bSecurity)
                        {
                            iRetVal = 0;
                            if (oDsRefUniq != null && oDsRefUniq.Tables.Count > 0 && oDsRefUniq.Tables[0].Rows.Count > 0)
                            {
                                DataRow[] drsPublished = oDsRefUniq.Tables[0].Select("OBJECT_PERMISSION <> 1");
                                if (drsPublished.Length > 0)
                                {
                                    // Builds the list of denied documents into oDsAllMarkups, a
                                    // local DataSet. The 0 result therefore reaches the caller
                                    // with no rows added to roDsMarkups.
                                    GenerateErrorMessage(drsPublished, ref oDsAllMarkups);
                                    oDsAllMarkups.AcceptChanges();
                                    iRetVal = 0;
                                    return iRetVal;
                                }
                            }
                        }
                    }

                    // The unpublished-references prompt only appears when document publishing is
                    // switched on, and only when the unpublished set has rows.
                    if (this.oTools.DocumentPublishing == 1)
                    {
                        if (oDsUnpublished != null && oDsUnpublished.Tables != null && oDsUnpublished.Tables.Count > 0 &&
                            oDsUnpublished.Tables[0].Rows.Count > 0)
                        {
                            ArrayList arlShowMessage = CAccessGateway.Get_SearchValueFromCache(CAccessGateway.SearhModule.CATIA_UNPUBLISHED_MESSAGE);
                            // The prompt is skipped once the cache for this module holds "NO".
                            // That value is saved when the user sets isShowMessage on the dialog,
                            // so a user can silence it.
                            if (arlShowMessage.Count == 0 || arlShowMessage[0].ToString() != "NO")
                            {
                                frmMessageBoxDetails myfrmMessageBoxDetails = new frmMessageBoxDetails(MessageBoxIcon.Question, ref this.oTools);
                                myfrmMessageBoxDetails.ShowDialog();

                                // DialogResult on this form is compared as text. Only the "Details
                                // >>" choice opens the grid listing the unpublished documents by
                                // IDOC_ID.
                                if (myfrmMessageBoxDetails.DialogResult == "Details >>")
                                {
                                    frmHelpGrid oFrmHelGrid = new frmHelpGrid("The following documents are unpublished  ", oDsUnpublished, "IDOC_ID");
                                    oFrmHelGrid.ShowDialog();
                                }

                                if (myfrmMessageBoxDetails.isShowMessage == true)
                                {
                                    CAccessGateway.Save_SearchValueToCache("NO", CAccessGateway.SearhModule.CATIA_UNPUBLISHED_MESSAGE);
                                }
                            }
                        }
                    }

                    // If there are no published references, or the set lacks FILE_ID, a new
                    // two-column table is built. An existing table that has FILE_ID but zero rows
                    // is reused as it is.
                    if (oDsPublished == null || oDsPublished.Tables.Count == 0 || (!oDsPublished.Tables[0].Columns.Contains("FILE_ID")))
                    {
                        oDsPublished = new DataSet();
                        oDsPublished.Tables.Add("Table 0");
                        oDsPublished.Tables[0].Columns.Add("FILE_ID", typeof(int));
                        oDsPublished.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                    }
                    // The main file is appended after the references. This way
                    // GetFileAvilableServer resolves a server for the main file and all its
                    // published references in one call.
                    DataRow dr = oDsPublished.Tables[0].NewRow();
                    dr["FILE_ID"] = iMainFileID;
                    dr["ORIGINAL_F_NAME"] = sMainFileName;
                    oDsPublished.Tables[0].Rows.Add(dr);
                    oDsPublished.AcceptChanges();
                    // Fills oDsFinalFile with the files to open and sets iServerid to the server
                    // that holds them. A result below 1 is passed back to the caller unchanged.
                    iRetVal = oFm.GetFileAvilableServer(oDsPublished, ref oDsFinalFile, ref iServerid, ref rsErr);
                    if (iRetVal < 1) return iRetVal;

                    if (oDsFinalFile == null || oDsFinalFile.Tables.Count == 0 || oDsFinalFile.Tables[0].Rows.Count == 0)
                    {
                        rsErr = MsgManager.GetMessage("M_5980");
                        iRetVal = -1;
                        return iRetVal;
                    }

                    string strMacroResults = string.Empty;
                    string strMarkupFilePath = string.Empty;                    

                    AutoVue.frmJview frmView = new AutoVue.frmJview("sUrl", ref oTools);

                    // A result below 1 from the viewer is passed straight back without saving.
                    // strMarkupFilePath is whatever the viewer returned.
                    iRetVal = frmView.CreateMarkup(viDocID, viRevNo, -1, iServerid, oDsFinalFile, ref strMacroResults, ref strMarkupFilePath, ref rsErr);
                    if (iRetVal < 1) return iRetVal;

                    // On the main server SaveMarkup gets System.Type.Missing where a satellite
                    // save passes the server root path. Only this main-server path redirects the
                    // markup to a change request through iSMarkUpForCr.
                    if (iServerid == oTools.MainServerID)
                    {
                        if (iSMarkUpForCr == 1)
                        {
                            // The change-request save uses the object fields iLinkObjId, iObjRevNo
                            // and iLinkObjVerNo in place of viDocID, viRevNo and viVerNo. The run
                            // and routing ids still come from the arguments.
                            iRetVal = oTools.SaveMarkup(iLinkObjId, (int)NucleusEnumerators.Nucleus_Objects.CHANGE_REQUEST, iObjRevNo, iLinkObjVerNo, viRunID, viRoutingID, viRoutingSubID, strMarkupFilePath, iServerid, System.Type.Missing, this.oTools.LoginName, ref oDsAllMarkups, ref rsErr);
                        }
                        else
                        {
                            iRetVal = oTools.SaveMarkup(viDocID, viRevNo, viVerNo, viRunID, viRoutingID, viRoutingSubID, strMarkupFilePath, iServerid, System.Type.Missing, this.oTools.LoginName, ref oDsAllMarkups, ref rsErr);
                        }
                        if (iRetVal < 1) return iRetVal;
                    }
                    else
                    {
                        string strServerName = string.Empty;
                        string strServerRootPath = string.Empty;                        
                        string strInstallDir = string.Empty;
                        string strInstallationPath = string.Empty;

                        // Looks up the satellite server's name and root path for iServerid. The
                        // other three outputs are not used afterwards.
                        this.oTools.GetViewerServerDetails(iServerid, ref strServerName, ref strServerRootPath, ref strInstallDir, ref strInstallationPath);

                        // The save is attempted only when the root path is a well-formed URL.
                        // Otherwise the exception names the server, and the catch turns it into
                        // -1.
                        if (!Shared.CustomRegularExpressions.IsValidURL(strServerRootPath))
                            throw new Exception("Specified file needs to be saved in a satellite server [" + strServerName + "] and this server is not yet configured or not responding at this moment, Please contact your administrator");

                        iRetVal = this.oTools.SaveMarkup(viDocID, viRevNo, viVerNo, viRunID, viRoutingID, viRoutingSubID, strMarkupFilePath, iServerid, strServerRootPath, this.oTools.LoginName, ref oDsAllMarkups, ref rsErr);
                        if (iRetVal < 1) return iRetVal;
                    }

                    // SaveMarkup reports the stored markups in oDsAllMarkups. Each row is copied
                    // into the caller's MARKUP table using the three columns both sets share.
                    if (oDsAllMarkups != null && oDsAllMarkups.Tables.Count > 0 && oDsAllMarkups.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow drM in oDsAllMarkups.Tables[0].Rows)
                        {
                            // The MARKUP table is added the first time roDsMarkups has no table,
                            // or when its first table has no rows. Later iterations find the rows
                            // already added and skip this step.
                            if (roDsMarkups == null || roDsMarkups.Tables.Count == 0 || roDsMarkups.Tables[0].Rows.Count == 0)
                            {
                                roDsMarkups.Tables.Add("MARKUP");
                                roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_ID");
                                roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_DESC");
                                roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_FILE_NAME");
                            }

                            DataRow drMarkUp = roDsMarkups.Tables["MARKUP"].NewRow();
                            drMarkUp["MARKUP_ID"] = drM["MARKUP_ID"];
                            drMarkUp["MARKUP_DESC"] = drM["MARKUP_DESC"];
                            drMarkUp["MARKUP_FILE_NAME"] = drM["MARKUP_FILE_NAME"];
                            roDsMarkups.Tables["MARKUP"].Rows.Add(drMarkUp);
                            roDsMarkups.AcceptChanges();
                        }
                    }

                    return iRetVal;
                }
                catch (System.Exception ex)
                {
                    iRetVal = -1;
                    rsErr = ex.Message;

                    try
                    {
                        this.oTools.ErrorLog(ex.ToString(), ex.Message, "CreateMarkup", "DocumentTools", "Utilities");
                    }
                    catch { }

                    return iRetVal;
                }
                finally
                {

                    // The finally block runs on every return from the try, including the early
                    // ones. The local DataSets and helpers are dropped here whether the path
                    // succeeded or failed.
                    oDsRef = null;
                    oDsPublished = null;
                    oDsUnpublished = null;
                    oDsFinalFile = null;
                    oDsMainFileID = null;

                    saSQL = null;

                    oSecTools = null;

                }
            }
            #endregion

            #region AutoVue
            else if (eViewer == ControlSettings.ViewerSettings.Autovue)
            {

                int iCounter = 0;
                int iResult = -1;
                int iNewDocID = 0;
                int iFileCount = 0;
                int iTempID = 0;
                int iMarkupFileID = -1;
                string strCreatedOn = "";
                string strLocalMarkupPath = "";
                string strMarkupDesc = "";
                string strMarkupFilePath = "";
                string strMainDocFilepath = "";
                string strMainDocFileName = "";
                string strFileName = "";
                string[] strSQL = null;
                string[] strRet = null;
                string[] strTemp = null;
                int iLinkObjType = -1;


                // In this path every early failure returns iResult, which stays -1 until the very
                // end. iRetVal holds intermediate results, and it is returned directly only for
                // the permission denial and for a failed copy of linked files.
                DataSet dsResults = new DataSet();
                DataSet dsExtLinks = new DataSet();
                DataRow dr;
                WSecurity.Tools objCustomTools = new WSecurity.Tools(ref this.oTools);

                try
                {
                    // The MARKUP table is added before any check runs. The caller's roDsMarkups
                    // must not already contain a table named MARKUP: DataTableCollection.Add
                    // throws on a duplicate name, and the catch then returns -1.
                    roDsMarkups.Tables.Add("MARKUP");
                    roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_ID");
                    roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_DESC");
                    roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_FILE_NAME");

                    if (oCsecurity == null)
                        this.oCsecurity = new WSecurity.CSecurity(ref oTools);

                    bSecurity = false;
                    bSecurity = this.oCsecurity.SM_CheckSecurity((int)NucleusEnumerators.Nucleus_Objects.DOCUMENT, viDocID, this.oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DOC_VIEW_MARKUP, ref rsErr);
                    if (!bSecurity)
                    {
                        // A view-markup denial returns -1 at once. Its text is the checker's
                        // message plus a message-table entry, formatted by GetMessage with a
                        // numeric code.
                        rsErr = oTools.GetMessage(rsErr + MsgManager.GetMessage("M_5326"), 700110, true);
                        return iResult;
                    }


                    iRetVal = oTools.GetDate(ref strCreatedOn, ref rsErr);
                    if (iRetVal != 1)
                        throw new Exception(MsgManager.GetMessage("M_6009"));
                    // The server date is normalised to "yyyy/MM/dd HH:mm" in the en-US culture.
                    // This single timestamp is written as both CREATED_ON and LAST_EDITED_ON for
                    // every markup in the save loop.
                    strCreatedOn = System.Convert.ToDateTime(strCreatedOn).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                    strSQL = new string[1];
                    strSQL[0] = "*, Select FI.ORIGINAL_F_NAME, FI.FILE_ID, INT_REV_NO From DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID Where IDOC_ID = " + viDocID.ToString();
                    iRetVal = oTools.GetData(oTools.Native, strSQL, ref dsResults, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return iResult;
                    }
                    if (dsResults != null && dsResults.Tables.Count > 0 && dsResults.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5971"), 2020026, true);
                        return iResult;
                    }
                    // Unlike the other path, Convert.ToInt32 throws on a non-numeric value, and
                    // the outer catch then returns -1. iTempID is read but not used afterwards.
                    iMarkupFileID = System.Convert.ToInt32(dsResults.Tables[0].Rows[0]["FILE_ID"].ToString());
                    strMainDocFileName = dsResults.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    iTempID = System.Convert.ToInt32(dsResults.Tables[0].Rows[0]["INT_REV_NO"].ToString());


                    strLocalMarkupPath = System.IO.Path.GetTempPath();
                    if (strLocalMarkupPath.Trim().Equals(""))
                    {
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5982"), 2020027, true);
                        return iResult;
                    }
                    else
                    {
                        // A directory separator is appended when missing, so the file name and
                        // "avred" can be joined by plain concatenation.
                        if (!(strLocalMarkupPath[strLocalMarkupPath.Length - 1].ToString()).Equals("\\"))
                        { strLocalMarkupPath += "\\"; }
                    }
                    strMainDocFilepath = strLocalMarkupPath + strMainDocFileName;
                    // The markup folder is deleted and recreated on each call. After the viewer
                    // closes, Directory.GetFiles therefore finds only the files written during
                    // this session.
                    strMarkupFilePath = strLocalMarkupPath + "avred";
                    if (Directory.Exists(strMarkupFilePath))
                        Directory.Delete(strMarkupFilePath, true);

                    Directory.CreateDirectory(strMarkupFilePath);

                    int iWebLinkedfilesExists = -1;
                    DataSet oDsTemp = new DataSet();
                    DataSet oDsTemp1 = new DataSet();
                    DataSet oDs = new DataSet();
                    DataTable dsAvailble = new DataTable();
                    DataSet dsFinalFile = new DataSet();

                    // The third output here is dsFinalFile, in the same position as the
                    // unpublished set in the other path. dsFinalFile is what the unpublished
                    // prompt lists. A return of 2 later causes ClearXrefPath to run on the copied
                    // main file.
                    iWebLinkedfilesExists = Get_Published_ExternalLinks(viDocID, viRevNo, -1, ref oDs, ref dsExtLinks, ref dsFinalFile, ref rsErr);

                    if (iWebLinkedfilesExists < 1)
                    {
                        iRetVal = -1;
                        throw new Exception(MsgManager.GetMessage("M_17298") + rsErr);
                    }

                    if (oDs != null && oDs.Tables != null && oDs.Tables.Count > 0 &&
                        oDs.Tables[0] != null && oDs.Tables[0].Rows != null &&
                        oDs.Tables[0].Rows.Count > 0)
                    {
                        oDsTemp1 = new DataSet();
                        oDsTemp1 = oDs.Clone();
                        RemoveDuplicateRows(oDs, ref oDsTemp1);
                        if (oDsTemp1.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            oDsTemp1.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            oDsTemp1.AcceptChanges();
                        }

                        if (oCsecurity == null)
                            this.oCsecurity = new WSecurity.CSecurity(ref oTools);

                        bSecurity = false;
                        // This path checks DOC_MARKUP_CREATE on the referenced documents, whereas
                        // the other path checks DOC_VIEW_MARKUP.
                        bSecurity = this.oCsecurity.SM_CheckSecurity((int)NucleusEnumerators.Nucleus_Objects.DOCUMENT, ref oDsTemp1, this.oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DOC_MARKUP_CREATE);

                        if (oDsTemp1.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            oDsTemp1.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            oDsTemp1.AcceptChanges();
                        }

                        iRetVal = 1;
                        // Any failed check returns 0 here, even when no row has OBJECT_PERMISSION
                        // other than 1. The denied list is offered in a grid only if the user
                        // answers Yes.
                        if (!bSecurity)
                        {
                            iRetVal = 0;
                            if (oDsTemp1 != null && oDsTemp1.Tables.Count > 0 && oDsTemp1.Tables[0].Rows.Count > 0)
                            {

                                DataRow[] drs = oDsTemp1.Tables[0].Select("OBJECT_PERMISSION <> 1");
                                if (drs.Length > 0)
                                {
                                    GenerateErrorMessage(drs, ref oDsTemp);
                                    oDsTemp.AcceptChanges();
                                    rsErr = MsgManager.GetMessage("M_5496");
                                    if (oDsTemp != null && oDsTemp.Tables.Count > 0 && oDsTemp.Tables[0].Rows.Count > 0)
                                    {
                                        DialogResult dlgRes = MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4738"), 2300165, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                                        if (dlgRes == DialogResult.Yes)
                                        {
                                            frmHelpGrid frm = new frmHelpGrid(MsgManager.GetMessage("M_9082"), oDsTemp, "IDOC_ID");
                                            frm.ShowDialog();
                                        }
                                    }
                                }
                            }
                            return iRetVal;
                        }

                        if (oTools.DocumentPublishing == 1)
                        {
                            if (dsFinalFile != null && dsFinalFile.Tables != null && dsFinalFile.Tables.Count > 0 &&
                                dsFinalFile.Tables[0].Rows.Count > 0)
                            {
                                ArrayList arlShowMessage = CAccessGateway.Get_SearchValueFromCache(CAccessGateway.SearhModule.CATIA_UNPUBLISHED_MESSAGE);
                                if (arlShowMessage.Count == 0 || arlShowMessage[0].ToString() != "NO")
                                {
                                    frmMessageBoxDetails myfrmMessageBoxDetails = new frmMessageBoxDetails(MessageBoxIcon.Question, ref this.oTools);
                                    myfrmMessageBoxDetails.ShowDialog();

                                    if (myfrmMessageBoxDetails.DialogResult == "Details >>")
                                    {
                                        frmHelpGrid oFrmHelGrid = new frmHelpGrid("The following documents are unpublished  ", dsFinalFile, "IDOC_ID");
                                        oFrmHelGrid.ShowDialog();
                                    }

                                    if (myfrmMessageBoxDetails.isShowMessage == true)
                                    {
                                        CAccessGateway.Save_SearchValueToCache("NO", CAccessGateway.SearhModule.CATIA_UNPUBLISHED_MESSAGE);
                                    }
                                }
                            }
                        }

                        dsAvailble = null;
                        // Copy takes the rows as well as the schema, so the path columns set by
                        // SetTargetPathTocopy do not change oDs.
                        dsAvailble = oDs.Tables[0].Copy();
                        iRetVal = SetTargetPathTocopy(ref dsAvailble, strMainDocFilepath, ref rsErr);
                        if (iRetVal < 1)
                        {
                            throw new Exception(rsErr);
                        }
                        // Copies the published linked files next to the main file in the temp
                        // folder, so the viewer can resolve the references. strLocalMarkupPath is
                        // passed by ref, but strMarkupFilePath was already built from it above.
                        iRetVal = CopyExternalLinkes(viDocID, viRevNo, ref dsAvailble, ref dsExtLinks, ref strLocalMarkupPath, false, ref rsErr);

                        if (iRetVal < 1)
                        {
                            return iRetVal;
                        }
                    }

                    if (iWebLinkedfilesExists < 1)
                        throw new Exception(MsgManager.GetMessage("M_17298") + rsErr);

                    // Copies the main document's stored file into the temp folder under its
                    // original name. That path is what the viewer opens.
                    if (oFm.Copy(iMarkupFileID, strMainDocFilepath, ref rsErr, 0) < 1)
                        throw new Exception(rsErr);
                    if (iWebLinkedfilesExists == 2)
                    {
                        int iDocID1 = viDocID;
                        if (ClearXrefPath(strMainDocFilepath, iDocID1) != 1)
                            throw new Exception(MsgManager.GetMessage("M_6083"));
                    }

                    if (oCsecurity == null)
                        this.oCsecurity = new WSecurity.CSecurity(ref oTools);

                    bSecurity = false;
                    // The print right only sets a global Config flag. EnableDisablePrint is called
                    // next, so this order matters: the flag must be set before that call.
                    bSecurity = this.oCsecurity.SM_CheckSecurity((int)NucleusEnumerators.Nucleus_Objects.DOCUMENT, viDocID, this.oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DOC_PRINT, ref rsErr);
                    if (!bSecurity)
                        Shared.Config.ShowPrintIconInAutovue = false;
                    else
                        Shared.Config.ShowPrintIconInAutovue = true;

                    AutoVue.AutoVueTools oAutoVueTools = new AutoVue.AutoVueTools(ref oTools);
                    if (oAutoVueTools.EnableDisablePrint(ref rsErr) != 1)
                    {
                        throw new Exception(rsErr);
                    }

                    // ShowDialog blocks until the user closes the viewer. Edit mode 1 has the
                    // viewer write any markups into strMarkupFilePath, which is read right
                    // afterwards.
                    AutoVue.frmAutoView frmAutoViewer = new AutoVue.frmAutoView(ref oTools);
                    frmAutoViewer.SourceFile = strMainDocFilepath;
                    frmAutoViewer.MarkupFileLocation = strMarkupFilePath;
                    frmAutoViewer.MarkupEditMode = 1;
                    frmAutoViewer.ShowDialog();

                    oTools.Msg("Saving markups...");
                    strTemp = Directory.GetFiles(strMarkupFilePath);
                    // Closing the viewer without producing a file counts as success. It returns 1
                    // with an empty MARKUP table and skips ReCalulateAssociationStatus.
                    if (strTemp == null || strTemp.Length == 0)
                    {
                        iResult = 1;
                        return iResult;
                    }

                    strSQL = null;
                    strSQL = new string[1];
                    strRet = null;
                    strRet = new string[1];
                    iFileCount = strTemp.Length;

                    // Each file gets its own new object id, stored file, DOC_INFO_ASSO row and
                    // MARKUP row. A failure in one iteration returns -1 at once, and the work done
                    // by earlier iterations is kept.
                    for (iCounter = 0; iCounter < iFileCount; iCounter++)
                    {
                        try
                        {
                            iRetVal = Get_NextDocumentObjectID(ref iNewDocID, ref rsErr);
                            if (iRetVal != 1)
                                return iResult;

                            int iSavedFileID = -1;
                            strFileName = Path.GetFileName(strTemp[iCounter]);
                            // The markup file is stored with document type MARKUP. The new file id
                            // comes back in iSavedFileID and is written to FILE_ID below.
                            if (oFm.Save(ref iSavedFileID, strTemp[iCounter], strFileName, ref rsErr, false, (int)DocTypes.MARKUP, true) < 1) throw new Exception(rsErr);

                            strMarkupDesc = "Markup created by: " + oTools.LoginName + " on " + System.Convert.ToDateTime(strCreatedOn).ToString("dd-MMM-yyyy hh:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                            // In change-request mode the method arguments themselves are
                            // overwritten with the linked object's values. Those values are also
                            // what ReCalulateAssociationStatus receives after the loop.
                            if (iSMarkUpForCr == 1)
                            {
                                iLinkObjType = (int)NucleusEnumerators.Nucleus_Objects.CHANGE_REQUEST;
                                viRevNo = iObjRevNo;
                                viVerNo = iLinkObjVerNo;
                                viDocID = iLinkObjId;
                            }
                            else
                            {
                                iLinkObjType = (int)NucleusEnumerators.Nucleus_Objects.DOCUMENT;
                            }

                            // ASSOCIATION_TYPE is always 0 and ASSO_VER_NO is always -1. The login
                            // name goes through CompileSQL before it is placed in the statement.
                            strSQL[0] = "Insert into DOC_INFO_ASSO (DOC_ID_ASSO, ASSOCIATION_TYPE, " +
                                " ASSO_VER_NO, LINK_OBJECT_ID, LINK_OBJECT_TYPE, LINK_OBJECT_INT_REV_NO, LINK_OBJECT_VER_NO," +
                                " RUN_ID, ROUTING_ID, ROUTING_SUB_ID, " +
                                "    FILE_ID,  CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON) Values(" +
                                iNewDocID.ToString() + ", 0, -1, " + viDocID.ToString() + ", N'" + iLinkObjType.ToString() + "', " + viRevNo.ToString() + ", " + viVerNo.ToString() + ", " + viRunID.ToString() + ", " + viRoutingID.ToString() + ", " + viRoutingSubID.ToString() + ", N'" + iSavedFileID.ToString() + "', N'" +
                                oTools.CompileSQL(this.oTools.LoginName) + "',  N'" + strCreatedOn + "', N'" + oTools.CompileSQL(this.oTools.LoginName) + "',  N'" + strCreatedOn + "')";
                            iRetVal = oTools.ExecuteSQL(oTools.Native, strSQL, ref strRet, ref rsErr);
                            if (iRetVal != 1)
                                return iResult;

                            Nucleus_GateWay.cDocument oDoc = new cDocument(ref this.oTools);

                            dr = roDsMarkups.Tables["MARKUP"].NewRow();
                            dr["MARKUP_ID"] = iNewDocID;
                            dr["MARKUP_DESC"] = strMarkupDesc;
                            dr["MARKUP_FILE_NAME"] = Path.GetFileName(strTemp[iCounter]).ToString();
                            roDsMarkups.Tables["MARKUP"].Rows.Add(dr);
                        }
                        catch (System.Exception saveEx)
                        {
                            rsErr = saveEx.Message;

                            try
                            {
                                this.oTools.ErrorLog(saveEx.ToString(), saveEx.Message, "", "DocumentTools", "Utilities");
                            }
                            catch { }

                            return iResult;
                        }
                    }

                    // Runs only after every file has been saved and linked. Its result does not
                    // change the 1 returned below.
                    ReCalulateAssociationStatus(viDocID, viRevNo, ref rsErr);

                }
                catch (System.Exception exp)
                {
                    // The registration text gets a message-table entry only when it appears after
                    // the first character of the exception message. Any other error keeps its own
                    // text.
                    if (exp.Message.IndexOf("REGDB_E_CLASSNOTREG") > 0)
                        rsErr = MsgManager.GetMessage("M_7454");
                    else
                        rsErr = exp.Message;

                    try
                    {
                        this.oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                    }
                    catch { }

                    return iResult;
                }

                iResult = 1;

                return iResult;


            }

            #endregion

            else
            {
                // Any viewer setting other than the two handled values is refused with -1 and a
                // message-table text.
                iRetVal = -1;
                rsErr = MsgManager.GetMessage("M_5594");
                return iRetVal;
            }
        }
    }
}

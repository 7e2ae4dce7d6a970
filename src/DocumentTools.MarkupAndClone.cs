/*
 * CreateMarkup lets a user add markups to a document's file and records them, taking one of two
 * paths depending on the viewer type that GetViewer reports. For InternetExplorer it gathers the
 * main file and its published links, finds a server that holds them, has frmJview create the
 * markup file and stores it with SaveMarkup. For ActiveX it copies the files into the local temp
 * folder, opens the viewer dialog, and then uploads the files left in an "avred" subfolder as
 * associated documents. Both paths first check markup permission on the document and its links,
 * may prompt about unpublished links, and fill the caller's roDsMarkups "MARKUP" table.
 * SaveDocumentsCustomeChars looks up a document's GENO_KEY and calls ReviseCustomChar, and
 * RaisePdfRequestForClone requests a PDF for a file whose PDF status is 0; all three share the
 * partial class members oTools, oCsecurity and bSecurity.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region "Functions"
        /// <summary>
        /// Returns 1 on success and -1 on errors, with rsErr set. It returns 0 when a link
        /// permission check fails. A status below 1 from a helper is passed back unchanged, and
        /// GetViewer's own result is passed back whenever it is not 1.
        /// </summary>
        public int CreateMarkup(int                   viDocID, 
                                int                   viRevNo,
                                int                   viVerNo,
                                int                   viRunID,
                                int                   viRoutingID,
                                int                   viRoutingSubID,
                                ref System.Data.DataSet roDsMarkups,
                                ref string            rsErr)
        {
            // iReturn carries the status of each step in turn, so the value returned is always the
            // latest step's code rather than a fixed constant.
            int             iReturn                     = -1;
            // Created before the branch because both paths need it: the InternetExplorer path uses
            // it to find a server holding the files, and the ActiveX path uses it to copy the main
            // file.
            FileManager.FileManager         oTools_FileManagerServer    = new FileManager.FileManager(ref oTools);
            // Starts as ActiveX and goes to GetViewer by ref, so it stays ActiveX unless GetViewer
            // writes another value; that value alone picks the branch, and any type other than the
            // two handled ones ends in the M_5594 error at the bottom.
            Shared.Enumerators.ControlSettings.ViewerSettings viewerType = Shared.Enumerators.ControlSettings.ViewerSettings.ActiveX;
            iReturn     = oTools_FileManagerServer.GetViewer(viDocID, viRevNo, viVerNo, 
                                                             Shared.Enumerators.ControlSettings.ViewMode.Open,
                                                             ref viewerType, ref rsErr);
            if (iReturn != 1) return iReturn;
            // Server-side path: the markup file is produced through frmJview and stored with
            // SaveMarkup, rather than uploaded from a local folder.
            if (viewerType == Shared.Enumerators.ControlSettings.ViewerSettings.InternetExplorer)
            {
                DataSet DataSetDocuments                         = new DataSet();
                DataSet DataSetDocumentsClone                    = new DataSet();
                DataSet DataSetDocumentsCheckOut                 = new DataSet();
                DataSet DataSetGetFile                           = new DataSet();
                DataSet DataSetErrorMessage                      = new DataSet();
                DataSet DataSetNoPermission                      = new DataSet();
                DataSet dsViewerFile                             = new DataSet();
                DataSet DataSetMarkupsLog                        = new DataSet();
                int     iIntRevNo               = -1;
                int     ifileID                 = -1;
                int     iViewerServerID = -1;
                string  sInternalFileName       = string.Empty;
                string[] sSqlStoreProc          = null;
                WSecurity.Tools oWSecurity = new WSecurity.Tools(ref oTools);

                try
                {
                    // oCsecurity is created only when missing and then kept, so later checks here
                    // and in other methods reuse it; bSecurity is reset to false first, so if
                    // SM_CheckSecurity throws the member does not keep an earlier true.
                    if (oCsecurity == null)
                            oCsecurity = new WSecurity.CSecurity(ref oTools);
                    bSecurity = false;
                    bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Nucleus_DOC_INFO, viDocID,
                        oTools.LoginName, 
                        WSecurity.CSecurity.SecurityAccess.CreateMarkup, ref rsErr);
                    if (!bSecurity)
                    {
                        // A denial is thrown and caught below, which turns it into -1 with
                        // whatever message SM_CheckSecurity left in rsErr.
                        throw new Exception(rsErr);
                    }

                    sSqlStoreProc    = new string[1];
                    // Joins DOC_INFO to FILE_INDEX on FILE_ID to get the main document's file id,
                    // original file name and INT_REV_NO; viDocID is an int, so the appended text
                    // holds only digits and maybe a minus sign.
                    sSqlStoreProc[0] = "*, Select FI.ORIGINAL_F_NAME, DI.FILE_ID, INT_REV_NO From DOC_INFO DI " +
                        "INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID " +
                        "Where DI.IDOC_ID = " + viDocID.ToString();
                    iReturn          = oTools.GetData(oTools.Native, sSqlStoreProc, ref dsViewerFile, ref rsErr);
                    if (iReturn != 1)
                    {
                        throw new Exception(rsErr);
                    }
                    else if (dsViewerFile != null && dsViewerFile.Tables.Count > 0 && dsViewerFile.Tables[0].Rows.Count == 0)
                    {
                        rsErr = WMsg.MsgManager.GetMessage("M_5971");
                        throw new Exception(rsErr);
                    }
                    // TryParse sets ifileID to 0 when the value is not a number, e.g. a DBNull
                    // turns into "" and gives 0, and that 0 is what goes into the FILE_ID row
                    // appended below.
                    int.TryParse(dsViewerFile.Tables[0].Rows[0]["FILE_ID"].ToString(), out ifileID);
                    sInternalFileName = dsViewerFile.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    int.TryParse(dsViewerFile.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iIntRevNo);
                    // Fills DataSetDocuments with the revision's links and DataSetDocumentsClone
                    // with the rows the publishing prompt below lists; a result below 1 aborts
                    // with message M_17298 followed by rsErr.
                    iReturn = Get_Published_ExternalLinks(viDocID, viRevNo, -1, ref DataSetDocuments, ref DataSetErrorMessage, ref DataSetDocumentsClone, ref rsErr);
                    if (iReturn < 1)
                    {
                        iReturn = -1;
                        throw new Exception(WMsg.MsgManager.GetMessage("M_17298") + rsErr);
                    }
                    // Link permissions are checked only when the document has link rows; with
                    // none, only the single-document check above applies.
                    if (DataSetDocuments != null && DataSetDocuments.Tables != null && DataSetDocuments.Tables.Count>0 &&
                        DataSetDocuments.Tables[0] != null && DataSetDocuments.Tables[0].Rows != null && DataSetDocuments.Tables[0].Rows.Count > 0 )
                    {
                        DataSetDocumentsCheckOut = new DataSet();
                        // Clone copies only the schema, and RemoveDuplicateRows then fills the
                        // copy from DataSetDocuments; the permission check works on this copy,
                        // while DataSetDocuments is still the set used for the file lookup below.
                        DataSetDocumentsCheckOut = DataSetDocuments.Clone();
                        RemoveDuplicateRows(DataSetDocuments, ref DataSetDocumentsCheckOut);

                        if (DataSetDocumentsCheckOut.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            // The dataset overload of SM_CheckSecurity is handed the key under
                            // OBJECT_ID; the name is switched back to IDOC_ID right after the
                            // call.
                            DataSetDocumentsCheckOut.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            DataSetDocumentsCheckOut.AcceptChanges();
                        }

                        if (oCsecurity == null)
                            oCsecurity = new WSecurity.CSecurity(ref oTools);
                        bSecurity = false;
                        // Checks CreateMarkup access for all rows of the copied set in one call;
                        // the Select below then reads an OBJECT_PERMISSION column from this same
                        // table.
                        bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Nucleus_DOC_INFO,
                            ref DataSetDocumentsCheckOut,
                            oTools.LoginName,
                            WSecurity.CSecurity.SecurityAccess.CreateMarkup);

                        if (DataSetDocumentsCheckOut.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            DataSetDocumentsCheckOut.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            DataSetDocumentsCheckOut.AcceptChanges();
                        }
                        // If bSecurity is false but no row has OBJECT_PERMISSION other than 1,
                        // iReturn stays 0 and execution continues to the file lookup, which sets
                        // iReturn again.
                        iReturn = 1;
                        if (!bSecurity)
                        {
                            iReturn = 0;

                            if (DataSetDocumentsCheckOut != null && DataSetDocumentsCheckOut.Tables.Count > 0 && DataSetDocumentsCheckOut.Tables[0].Rows.Count > 0)
                            {
                                DataRow[] foundRows;
                                // Picks the rows whose OBJECT_PERMISSION is not 1. For example,
                                // links with permissions 1, 0 and 1 yield one row,
                                // GenerateErrorMessage builds DataSetNoPermission from it, and 0
                                // is returned.
                                foundRows = DataSetDocumentsCheckOut.Tables[0].Select("OBJECT_PERMISSION <> 1");
                                if (foundRows.Length > 0)
                                {
                                    GenerateErrorMessage(foundRows, ref DataSetNoPermission);                                    
                                    DataSetNoPermission.AcceptChanges();                                  
                                    iReturn = 0;
                                    // Returning from inside the try still runs the finally, which
                                    // clears the local data sets.
                                    return iReturn;
                                }
                            }
                        }
                    }

                    // Check whether any of the documents (viDOCID/Attachments) is not in "Approved, Revised, Current" state. (CR-065 Display prompt message to the user if editing unpublished document)
                    if (oTools.DocumentPublishing == 1)
                    {
                        // Runs only when publishing is on and the clone set has rows. An empty
                        // cache list, or a first item other than "NO" under EditUnpublished, shows
                        // the dialog; once "NO" has been saved, later calls skip it.
                        if (DataSetDocumentsClone != null && DataSetDocumentsClone.Tables != null && DataSetDocumentsClone.Tables.Count > 0 && DataSetDocumentsClone.Tables[0].Rows.Count > 0)
                        { //Add condition check cache. Type: "Editing unpublished field"
                            System.Collections.ArrayList thearraylist = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.EditUnpublished);

                            if (thearraylist.Count == 0 || thearraylist[0].ToString() != "NO")
                            {
                                frmMessageBoxDetails thefrmMessageBoxDetails = new frmMessageBoxDetails(System.Windows.Forms.MessageBoxIcon.Question, ref oTools);
                                thefrmMessageBoxDetails.ShowDialog();
                                // DialogResult on frmMessageBoxDetails is compared with the button
                                // text "Details >>", so the grid of unpublished IDOC_ID rows opens
                                // only after that button; either way the markup continues, since
                                // the prompt only informs.
                                if (thefrmMessageBoxDetails.DialogResult == ("Details >>"))
                                {
                                    frmHelpGrid thefrmHelpGrid = new frmHelpGrid("The following documents are unpublished  ", DataSetDocumentsClone, "IDOC_ID");
                                    thefrmHelpGrid.ShowDialog();
                                }

                                // When isShowMessage is set on the form, "NO" is saved in the
                                // cache, and the check above reads it on the next call.
                                if (thefrmMessageBoxDetails.isShowMessage)
                                {
                                    WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.EditUnpublished);
                                }
                            }

                        }
                    }


                    // If the link set has no table or no FILE_ID column, a new set with FILE_ID
                    // and ORIGINAL_F_NAME columns replaces it, so the main file row can always be
                    // appended.
                    if (DataSetDocuments == null || DataSetDocuments.Tables.Count == 0 || !DataSetDocuments.Tables[0].Columns.Contains("FILE_ID"))
                    {
                        DataSetDocuments = new DataSet();
                        DataSetDocuments.Tables.Add("Table 0");
                        DataSetDocuments.Tables[0].Columns.Add("FILE_ID", typeof(int));
                        DataSetDocuments.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));


                    }

                    DataRow drVFile;
                    // Appends the main document's file, read by the first query, after the link
                    // rows, so GetFileAvilableServer looks up the main file and the links
                    // together; with two links the table it receives has three rows.
                    drVFile                       = DataSetDocuments.Tables[0].NewRow();
                    drVFile["FILE_ID"]            = ifileID;
                    drVFile["ORIGINAL_F_NAME"]    = sInternalFileName;
                    DataSetDocuments.Tables[0].Rows.Add(drVFile);
                    DataSetDocuments.AcceptChanges();

                    // Fills DataSetGetFile and sets iViewerServerID by ref; that id decides below
                    // whether the markup is saved on the main server or on another one.
                    iReturn = oTools_FileManagerServer.GetFileAvilableServer(DataSetDocuments, ref DataSetGetFile, ref iViewerServerID, ref rsErr);
                    if (iReturn < 1)
                    {
                        return iReturn;
                    }
                    else if (DataSetGetFile == null || DataSetGetFile.Tables.Count == 0 || DataSetGetFile.Tables[0].Rows.Count == 0)
                    {
                        rsErr   = WMsg.MsgManager.GetMessage("M_5980");
                        iReturn = -1;
                        return iReturn;
                    }

                    string sUrl = string.Empty;
                    string sFileLocation = string.Empty;
                    // The "sUrl" argument is literal text, not the local variable. The form's
                    // CreateMarkup returns the URL and file location through out parameters, and
                    // sFileLocation is the value passed to SaveMarkup.
                    AutoVue.frmJview oAutoVue   = new AutoVue.frmJview("sUrl", ref oTools);
                    // Create Markup Binary File and Save ...
                    iReturn = oAutoVue.CreateMarkup(viDocID, viRevNo, -1, iViewerServerID, DataSetGetFile, out sUrl, out sFileLocation, out rsErr);
                    if (iReturn < 1)
                    {
                        return iReturn;
                    }

                    // On the main server, SaveMarkup gets System.Type.Missing in place of a URL.
                    // On any other server it gets that server's URL, which must first pass
                    // IsValidURL, or the method throws the message naming the server.
                    if (iViewerServerID == oTools.MainServerID)
                    {
                        // When iSMarkUpForCr is 1, the members iLinkObjId, iObjRevNo and
                        // iLinkObjVerNo replace the document id, revision and version, and an
                        // extra argument of 3 is passed; the ActiveX path uses the same members
                        // and 3 as its link type.
                        if (iSMarkUpForCr == 1)
                        {
                            //For CR Markups generation, linked to CR & not to compare Objects
                            iReturn = oTools.SaveMarkup(this.iLinkObjId, 3, this.iObjRevNo, this.iLinkObjVerNo, viRunID, viRoutingID, viRoutingSubID, sFileLocation, iViewerServerID, System.Type.Missing, oTools.LoginName, ref DataSetMarkupsLog, ref rsErr);
                        }
                        else
                        {
                            iReturn = oTools.SaveMarkup(viDocID, viRevNo, viVerNo, viRunID, viRoutingID, viRoutingSubID, sFileLocation, iViewerServerID, System.Type.Missing, oTools.LoginName, ref DataSetMarkupsLog, ref rsErr);
                        }
                        if (iReturn < 1)
                        {
                            return iReturn;
                        }
                    }
                    else
                    {
                        string sIPAddress = string.Empty;
                        string sServerName = string.Empty;
                        string sUNCPath = string.Empty;
                        string sURL = string.Empty;

                        // Fills the server name, URL, UNC path and IP address by ref; only the
                        // name, for the message, and the URL are used here.
                        oTools.GetViewerServerDetails(iViewerServerID, ref sServerName, ref sURL, ref sUNCPath, ref sIPAddress);
                        string sNoAccessMessage = "Specified file needs to be saved in a satellite server [" + sServerName + "] " +
                            "and this server is not yet configured or not responding at this moment, Please contact your administrator";

                        if (!Shared.CustomRegularExpressions.IsValidURL(sURL))
                            throw new Exception(sNoAccessMessage);

                        iReturn = oTools.SaveMarkup(viDocID, viRevNo, viVerNo, viRunID, viRoutingID, viRoutingSubID, sFileLocation, iViewerServerID, sURL, oTools.LoginName, ref DataSetMarkupsLog, ref rsErr);
                        if (iReturn < 1)
                        {
                            return iReturn;
                        }
                    }
                    // DataSetMarkupsLog, filled by SaveMarkup, is copied row by row into the
                    // caller's MARKUP table, taking MARKUP_ID, MARKUP_DESC and MARKUP_FILE_NAME
                    // from each row.
                    if (DataSetMarkupsLog != null && DataSetMarkupsLog.Tables.Count > 0 && DataSetMarkupsLog.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow drRow in DataSetMarkupsLog.Tables[0].Rows)
                        {
                             // The MARKUP table and its three untyped columns are created when the
                             // caller's first table has no rows yet; otherwise rows are appended
                             // to the existing MARKUP table.
                             if ( roDsMarkups == null || roDsMarkups.Tables.Count == 0 || roDsMarkups.Tables[0].Rows.Count == 0)
                             {
                                roDsMarkups.Tables.Add("MARKUP");
                                roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_ID");
                                roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_DESC");
                                roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_FILE_NAME");
                             }
                             DataRow dr = roDsMarkups.Tables["MARKUP"].NewRow();
                             dr["MARKUP_ID"] = drRow["MARKUP_ID"];
                             dr["MARKUP_DESC"] = drRow["MARKUP_DESC"];
                             dr["MARKUP_FILE_NAME"] = drRow["MARKUP_FILE_NAME"];

                             roDsMarkups.Tables["MARKUP"].Rows.Add(dr);
                             roDsMarkups.AcceptChanges();
                        }
                    }
                    // Here iReturn holds SaveMarkup's result, which is 1 or above.
                    return iReturn;
                }
                catch (Exception ex)
                {
                    // Any thrown failure becomes -1 with the exception text in rsErr; the logging
                    // call has its own empty catch, so a failure to log cannot change that result.
                    iReturn     = -1;
                    rsErr       = ex.Message;
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "CreateMarkup", "DocumentTools", "Utilities");
                    }
                    catch
                    {
                    }

                    return iReturn;
                }
                finally
                {
                    // Runs on every exit from the try, including the early returns, and only
                    // clears local references.
                    DataSetDocuments                                        = null;
                    DataSetDocumentsClone                                   = null;
                    DataSetNoPermission                                     = null;
                    DataSetErrorMessage                                     = null;
                    DataSetGetFile                                          = null;
                    dsViewerFile                                            = null;
                    sSqlStoreProc                                           = null;
                    oWSecurity                                              = null;
                }
            }
            else if (viewerType == Shared.Enumerators.ControlSettings.ViewerSettings.ActiveX)
            {
                // Currently in AutoVue keep the fields as laready designed.
                int iReturnValue                = -1;
                // Client-side path: files are copied into the temp folder, the viewer dialog
                // writes markups into a subfolder, and each file found there afterwards is
                // uploaded and recorded. iReturnValue stays -1 for the failures returned through
                // it and becomes 1 on success or when no markup file was made.
                int iLoopFileID                 = 0;
                int iFileLength                 = 0;
                int iAviewerServerID            = 0;
                string LocalTempDir             = "";
                string LocalTempMarkupDir       = string.Empty;
                string sMarkUpDateTime          = "";
                string sMarkupDesc              = "";
                string sMainFile                = "";
                string[] asFiles                = null;
                string[] sSqlStoreProc          = null;
                int  iMarkerRevNo               = -1;
                int  iMarkerFileID              = -1;
                int  autoVueMarkupLinkType      = -1;
                System.Data.DataSet oDataSet_InternalFileName   = new System.Data.DataSet();
                System.Data.DataSet DataSetNoPermission = new System.Data.DataSet();
                System.Data.DataRow drVFile;
                WSecurity.Tools oWSecurity = new WSecurity.Tools(ref oTools);


                try
                {
                    // The MARKUP table is added to the caller's set before any check, so the early
                    // exits that follow still leave it in roDsMarkups.
                    roDsMarkups.Tables.Add("MARKUP");
                    roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_ID");
                    roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_DESC");
                    roDsMarkups.Tables["MARKUP"].Columns.Add("MARKUP_FILE_NAME");
                    if (oCsecurity == null)
                        oCsecurity = new WSecurity.CSecurity(ref oTools);
                    bSecurity = false;
                    bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Nucleus_DOC_INFO, viDocID,
                        oTools.LoginName,
                        WSecurity.CSecurity.SecurityAccess.CreateMarkup, ref rsErr);
                    // Any denial stops here, with or without a message in rsErr.
                    if (!bSecurity)
                    {
                        // The denial message joins rsErr from the check with M_5326 through
                        // oTools.GetMessage, and -1 is returned directly without going through the
                        // catch.
                        rsErr = oTools.GetMessage(rsErr + WMsg.MsgManager.GetMessage("M_5326"), 700110, true);
                        return iReturnValue;
                    }

                    // Fetches the date string from oTools.GetDate; the next step must parse it
                    // with Convert.ToDateTime, otherwise the outer catch returns -1.
                    iReturn = oTools.GetDate(ref sMarkUpDateTime, ref rsErr);
                    if (iReturn != 1)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));
                    }

                    // Normalized once to "yyyy/MM/dd HH:mm" with en-US, then parsed again for each
                    // file to build its description; a time of 14:05 stays "14:05" here and
                    // becomes "02:05 PM" there.
                    sMarkUpDateTime     = Convert.ToDateTime(sMarkUpDateTime).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")); 

                    sSqlStoreProc       = new string[1];
                    // Same lookup as the other path: the file id, original name and INT_REV_NO for
                    // viDocID.
                    sSqlStoreProc[0]    = "*, Select FI.ORIGINAL_F_NAME, FI.FILE_ID, INT_REV_NO From DOC_INFO INNER JOIN FILE_INDEX FI "+
                        " ON FI.FILE_ID = DOC_INFO.FILE_ID Where IDOC_ID = " + viDocID.ToString();
                    iReturn             = oTools.GetData(oTools.Native, sSqlStoreProc, ref oDataSet_InternalFileName, ref rsErr);
                    if (iReturn != 1)
                    {
                        return iReturnValue;
                    }
                    else if(oDataSet_InternalFileName != null && oDataSet_InternalFileName.Tables.Count >0 && oDataSet_InternalFileName.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5971"), 2020026, true);
                        return iReturnValue;
                    }

                    // Convert.ToInt32 throws on an empty or non-numeric value, and the outer catch
                    // turns that into -1.
                    iMarkerFileID   = System.Convert.ToInt32(oDataSet_InternalFileName.Tables[0].Rows[0]["FILE_ID"].ToString());
                    sMainFile       = oDataSet_InternalFileName.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    iMarkerRevNo    = System.Convert.ToInt32(oDataSet_InternalFileName.Tables[0].Rows[0]["INT_REV_NO"].ToString());

                    // Names are joined by plain concatenation, so the folder must end in a
                    // backslash: a temp path ending in "Temp" becomes "Temp\", the main file goes
                    // to "Temp\" plus its original name, and markups go to "Temp\avred".
                    LocalTempMarkupDir  = System.IO.Path.GetTempPath();
                    // Rejecting a blank path also guarantees at least one character for the
                    // last-character test that follows.
                    if (LocalTempMarkupDir.Trim().Equals(""))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5982"), 2020027, true);
                        return iReturnValue;
                    }
                    if (!(LocalTempMarkupDir[LocalTempMarkupDir.Length - 1].ToString().Equals("\\")))
                    {
                        LocalTempMarkupDir += "\\";
                    }
                    sMainFile       = LocalTempMarkupDir + sMainFile;
                    LocalTempDir    = LocalTempMarkupDir + "avred";
                    // The markup folder is deleted with its contents and then recreated, so once
                    // the viewer closes it holds only files written during this session, and only
                    // those are uploaded.
                    if (System.IO.Directory.Exists(LocalTempDir))
                    {
                        System.IO.Directory.Delete(LocalTempDir, true);
                    }
                    System.IO.Directory.CreateDirectory(LocalTempDir);

                    // iCheckPublishLink keeps the Get_Published_ExternalLinks result for later: a
                    // value below 1 aborts, and exactly 2 makes ClearXrefPath run on the copied
                    // main file.
                    int iCheckPublishLink = -1;
                    System.Data.DataSet DataSetDocumentsCheckOut = new System.Data.DataSet();
                    System.Data.DataSet DataSetDocuments = new System.Data.DataSet();
                    System.Data.DataSet DataSetErrorMessage = new System.Data.DataSet();
                    System.Data.DataTable dtDocuments = new System.Data.DataTable();
                    System.Data.DataSet DataSetDocumentsClone = new System.Data.DataSet();
                    iCheckPublishLink = Get_Published_ExternalLinks(viDocID, viRevNo, -1, ref DataSetDocuments, ref DataSetErrorMessage, ref DataSetDocumentsClone, ref rsErr);
                    if (iCheckPublishLink < 1)
                    {
                        iReturn = -1;
                        throw new Exception(WMsg.MsgManager.GetMessage("M_17298") + rsErr);
                    }
                    // As in the other path, link permissions and link copying happen only when the
                    // document has link rows.
                    if (DataSetDocuments != null && DataSetDocuments.Tables != null && DataSetDocuments.Tables.Count > 0 &&
                            DataSetDocuments.Tables[0] != null && DataSetDocuments.Tables[0].Rows != null && DataSetDocuments.Tables[0].Rows.Count > 0)
                    {
                        DataSetDocumentsCheckOut = new DataSet();
                        DataSetDocumentsCheckOut = DataSetDocuments.Clone();
                        RemoveDuplicateRows(DataSetDocuments, ref DataSetDocumentsCheckOut);
                        if (DataSetDocumentsCheckOut.Tables[0].Columns.Contains("IDOC_ID"))
                        {
                            DataSetDocumentsCheckOut.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                            DataSetDocumentsCheckOut.AcceptChanges();
                        }

                        if (oCsecurity == null)
                            oCsecurity = new WSecurity.CSecurity(ref oTools);
                        bSecurity = false;
                        // Links are checked here for View access, while the main document was
                        // checked for CreateMarkup above.
                        bSecurity = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Nucleus_DOC_INFO,
                            ref DataSetDocumentsCheckOut,
                            oTools.LoginName,
                            WSecurity.CSecurity.SecurityAccess.View);

                        if (DataSetDocumentsCheckOut.Tables[0].Columns.Contains("OBJECT_ID"))
                        {
                            DataSetDocumentsCheckOut.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                            DataSetDocumentsCheckOut.AcceptChanges();
                        }
                        iReturn = 1;

                        // On denial this path always returns 0 at the end of the block. When rows
                        // are found, rsErr is set to M_5496 and, if the list is not empty, the
                        // user is asked whether to see it, with No as the default button.
                        if (!bSecurity)
                        {
                            iReturn = 0;

                            if (DataSetDocumentsCheckOut != null && DataSetDocumentsCheckOut.Tables.Count > 0 && DataSetDocumentsCheckOut.Tables[0].Rows.Count > 0)
                            {
                                DataRow[] foundRows;
                                foundRows = DataSetDocumentsCheckOut.Tables[0].Select("OBJECT_PERMISSION <> 1");
                                if (foundRows.Length > 0)
                                {
                                    GenerateErrorMessage(foundRows, ref DataSetNoPermission);
                                    DataSetNoPermission.AcceptChanges();

                                    rsErr = WMsg.MsgManager.GetMessage("M_5496");

                                    if (DataSetNoPermission != null && DataSetNoPermission.Tables.Count > 0 && DataSetNoPermission.Tables[0].Rows.Count > 0)
                                    {
                                        if(MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4738"), 2300165, true), oTools.ApplicationName ,MessageBoxButtons.YesNo,MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)==DialogResult.Yes)
                                        {
                                            frmHelpGrid thefrmHelpGrid = new frmHelpGrid(WMsg.MsgManager.GetMessage("M_9082"), DataSetNoPermission, "IDOC_ID");
                                            thefrmHelpGrid.ShowDialog();
                                        }
                                    }
                                }
                            }
                            return iReturn;

                        } // If bSecurity If.

                        // Check whether any of the documents (viDOCID/Attachments) is not in "Approved, Revised, Current" state. (CR-070 Display prompt message to the user if editing unpublished document)
                        if (oTools.DocumentPublishing == 1)
                        {
                            // Same unpublished prompt as the other path, driven by the same
                            // EditUnpublished cache entry; it only informs and never stops the
                            // markup.
                            if (DataSetDocumentsClone != null && DataSetDocumentsClone.Tables != null && DataSetDocumentsClone.Tables.Count > 0 && DataSetDocumentsClone.Tables[0].Rows.Count > 0)
                            { //Add condition Type: "Editing unpublished field"
                                System.Collections.ArrayList thearraylist = WBizLogics.CAccessGateway.Get_SearchValueFromCache(WBizLogics.CAccessGateway.SearhModule.EditUnpublished);

                                if (thearraylist.Count == 0 || thearraylist[0].ToString() != "NO")
                                {
                                    frmMessageBoxDetails thefrmMessageBoxDetails = new frmMessageBoxDetails(System.Windows.Forms.MessageBoxIcon.Question, ref oTools);
                                    thefrmMessageBoxDetails.ShowDialog();
                                    if (thefrmMessageBoxDetails.DialogResult == ("Details >>"))
                                    {
                                        frmHelpGrid thefrmHelpGrid = new frmHelpGrid("The following documents are unpublished  ", DataSetDocumentsClone, "IDOC_ID");
                                        thefrmHelpGrid.ShowDialog();
                                    }

                                    if (thefrmMessageBoxDetails.isShowMessage)
                                    {
                                        WBizLogics.CAccessGateway.Save_SearchValueToCache("NO", WBizLogics.CAccessGateway.SearhModule.EditUnpublished);
                                    }
                                }

                            }
                        }

                        // A copy of the link table goes to SetTargetPathTocopy along with
                        // sMainFile, then CopyExternalLinkes copies the linked files using
                        // LocalTempMarkupDir by ref; a copy result below 1 is returned as is.
                        dtDocuments = null;
                        dtDocuments = DataSetDocuments.Tables[0].Copy();
                        iReturn = SetTargetPathTocopy(ref dtDocuments, sMainFile, ref rsErr);
                        if (iReturn < 1)
                        {
                            throw new Exception(rsErr);
                        }
                        iReturn = CopyExternalLinkes(viDocID, viRevNo, ref dtDocuments, ref DataSetErrorMessage, ref LocalTempMarkupDir, false, ref rsErr);
                        if (iReturn < 1)
                        {
                            return iReturn;
                        }
                     }

                    if (iCheckPublishLink < 1)
                        throw new Exception(WMsg.MsgManager.GetMessage("M_17298") + rsErr);
                    // Get main file
                    if (oTools_FileManagerServer.Copy(iMarkerFileID, sMainFile, ref rsErr) < 1)
                        throw new Exception(rsErr);

                    // Only a result of exactly 2 runs ClearXrefPath on the copied main file; any
                    // result from it other than 1 raises M_6083.
                    if (iCheckPublishLink == 2)
                    {
                        int i_viDocID = viDocID;
                        if (!(this.ClearXrefPath(sMainFile, i_viDocID) == 1))
                            throw new Exception(WMsg.MsgManager.GetMessage("M_6083"));
                    }

                    // Print access sets Shared.Config.ShowPrintIconInAutovue, and
                    // EnableDisablePrint is called only after the flag is set; its failure aborts
                    // with the returned message.
                    if (oCsecurity == null)
                        oCsecurity  = new WSecurity.CSecurity(ref oTools);
                    bSecurity       = false;
                    bSecurity       = oCsecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Nucleus_DOC_INFO,
                        viDocID, this.oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Print, ref rsErr);
                    // Enable or Disable the print for markups and documents
                    if (!bSecurity)
                        Shared.Config.ShowPrintIconInAutovue = false;
                    else
                        Shared.Config.ShowPrintIconInAutovue = true;
                    AutoVue.AutoVueTools oAvt = new AutoVue.AutoVueTools(ref oTools);
                    if (!(oAvt.EnableDisablePrint(out rsErr) == 1))
                    {
                        throw new Exception(rsErr);
                    }

                    // ShowDialog blocks until the user closes the viewer, which is given the
                    // copied main file as source, LocalTempDir for markup files and MarkupEditMode
                    // 1; the code after it reads whatever files are left in LocalTempDir.
                    AutoVue.frmAutoView oAav   = new AutoVue.frmAutoView(ref oTools);
                    oAav.SourceFile            = sMainFile;
                    oAav.MarkupFileLocation    = LocalTempDir;
                    oAav.MarkupEditMode        = 1;
                    oAav.ShowDialog();
                    // Save Markups
                    oTools.Msg("Saving markups...");
                    // An empty folder, as when the user saved no markup, counts as success and
                    // returns 1 with an empty MARKUP table.
                    asFiles                    = System.IO.Directory.GetFiles(LocalTempDir);
                    if (asFiles == null)
                    {
                        iReturnValue = 1;
                        return iReturnValue;
                    }
                    else if (asFiles.Length == 0)
                    {
                        iReturnValue = 1;
                        return iReturnValue;
                    }

                    System.Data.DataSet DsInput         = null;
                    string sErrorMsg                    = string.Empty;
                    System.Data.DataRow drInput_Main    = null;

                    // Files are handled one at a time; the first failure logs the error and
                    // returns -1 immediately, and uploads and MARKUP rows from earlier files
                    // remain.
                    iFileLength = asFiles.Length;

                    // Loop Start Each Makup File
                    for (iLoopFileID = 0; iLoopFileID < iFileLength; iLoopFileID++)
                    {
                        try
                        {
                            int ifileID1            = 0;
                            string sTempServerPath  = "";
                            Nucleus_GateWay.cFileManager opNucleus_FileManager = new Nucleus_GateWay.cFileManager(ref oTools);
                            // UploadFile sends the local file and returns its temporary server
                            // path by ref, which becomes TEMP_FILE_URL below.
                            if (opNucleus_FileManager.UploadFile(asFiles[iLoopFileID], ref sTempServerPath, ref ifileID1, ref sErrorMsg) < 1)
                            {
                                throw new Exception(sErrorMsg);
                            }
                            Nucleus_GateWay.cDocument opNucleus_Document = new Nucleus_GateWay.cDocument(ref oTools);
                            // Every file in the session gets the same time, taken from the server
                            // date read earlier, together with the login name.
                            sMarkupDesc     = "Markup created by: " + oTools.LoginName + " on " + Convert.ToDateTime(sMarkUpDateTime).ToString("dd-MMM-yyyy hh:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            // When iSMarkUpForCr is 1, the parameters viDocID, viRevNo and viVerNo
                            // are overwritten with the link object members, so the main row below
                            // names that object instead of the document; the choice of 3 or 0 is
                            // kept in autoVueMarkupLinkType.
                            if(iSMarkUpForCr ==1 )
                            {
                                autoVueMarkupLinkType = 3;
                                viRevNo = iObjRevNo;
                                viVerNo = iLinkObjVerNo; 
                                viDocID = iLinkObjId;
                            }
                            else
                                autoVueMarkupLinkType = 0;
                            // Gets the input schema by ref, with the INPUT_MAIN and
                            // INPUT_DOC_ATTACHMENTS tables that the rows below fill; any call here
                            // that does not return PLMX_SUCCESS throws with sErrorMsg.
                            if (opNucleus_Document.GetSchemaAddAssoDocument(ref DsInput, ref sErrorMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.PLMX_SUCCESS)
                            {
                                throw new Exception(sErrorMsg);
                            }
                            drInput_Main                                = DsInput.Tables["INPUT_MAIN"].NewRow();
                            // Both rows carry PROCESS_ID 1; the main row holds the document id and
                            // revision the markup is attached to.
                            drInput_Main["PROCESS_ID"]                  = 1;
                            drInput_Main["MAIN_DOC_ID"]                 = viDocID;
                            drInput_Main["MAIN_DOC_REV_NO"]             = viRevNo;
                            DsInput.Tables["INPUT_MAIN"].Rows.Add(drInput_Main);
                            DsInput.AcceptChanges();

                            DataRow drInput_DOC_ATTACHMENTS             = DsInput.Tables["INPUT_DOC_ATTACHMENTS"].NewRow();
                            drInput_DOC_ATTACHMENTS["PROCESS_ID"]       = 1;
                            drInput_DOC_ATTACHMENTS["ASSO_TYPE"]        = 0;
                            // SHARE_TYPE comes from GetDefaultCommentShareType(0), and FILE_ID
                            // below is the main document's file from the first query, not an id of
                            // the uploaded markup file.
                            drInput_DOC_ATTACHMENTS["SHARE_TYPE"]       = oTools.GetDefaultCommentShareType(0);
                            drInput_DOC_ATTACHMENTS["FILE_NAME"]        = System.IO.Path.GetFileName(asFiles[iLoopFileID]).ToString();
                            string fileType = string.Empty;
                            // GetOriginalFileName splits the file name and only its file type is
                            // kept; if the name were empty, fileType would stay "".
                            if (System.IO.Path.GetFileName(asFiles[iLoopFileID]).ToString().Length>0 )
                            {
                                string originalFileName =string.Empty;
                                string revNumber = string.Empty;
                                GetOriginalFileName(System.IO.Path.GetFileName(asFiles[iLoopFileID]).ToString(), out originalFileName, out fileType, out revNumber);
                            } 
                            drInput_DOC_ATTACHMENTS["FILE_TYPE"]        = fileType;
                            drInput_DOC_ATTACHMENTS["FILE_ID"]          = iMarkerFileID;
                            drInput_DOC_ATTACHMENTS["TEMP_FILE_URL"]    = sTempServerPath;
                            drInput_DOC_ATTACHMENTS["SOURCE_LOCATION"]  = asFiles[iLoopFileID];
                            drInput_DOC_ATTACHMENTS["DESCRIPTION"]      = sMarkupDesc;
                            drInput_DOC_ATTACHMENTS["RUN_ID"]           = viRunID;
                            drInput_DOC_ATTACHMENTS["ROUTING_ID"]       = viRoutingID;
                            drInput_DOC_ATTACHMENTS["ROUTING_SUB_ID"]   = viRoutingSubID;
                            DsInput.Tables["INPUT_DOC_ATTACHMENTS"].Rows.Add(drInput_DOC_ATTACHMENTS);
                            DsInput.AcceptChanges();

                            // AddAssoDocument stores the association and returns its results in
                            // DsInput by ref, which the next step reads.
                            if (opNucleus_Document.AddAssoDocument(ref DsInput, ref sErrorMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.PLMX_SUCCESS)
                            {
                                throw new Exception(sErrorMsg);
                            }

                            //Get Returned Resultset for Add
                            if (DsInput.Tables.Count >= 2)
                            {
                                //Get Markup Name
                                if (DsInput.Tables[1].Columns.Contains("DOC_ID_ASSO"))
                                    int.TryParse(DsInput.Tables[1].Rows[0]["DOC_ID_ASSO"].ToString(), out iAviewerServerID);
                            }

                            // MARKUP_ID gets iAviewerServerID, which holds DOC_ID_ASSO from the
                            // returned second table. If that table or column is missing, the value
                            // from the previous file is kept; it is 0 for the first file or when
                            // the value does not parse.
                            drVFile     = roDsMarkups.Tables["MARKUP"].NewRow();
                            drVFile["MARKUP_ID"]        = iAviewerServerID;
                            drVFile["MARKUP_DESC"]      = sMarkupDesc;
                            drVFile["MARKUP_FILE_NAME"] = System.IO.Path.GetFileName(asFiles[iLoopFileID]).ToString();

                            roDsMarkups.Tables["MARKUP"].Rows.Add(drVFile);

                        }
                        catch (Exception Ex)
                        {
                            // An error on one file is logged with an empty method name and ends
                            // the whole method with -1.
                            rsErr   = Ex.Message;
                            try
                            {
                                oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                            }
                            catch
                            {
                            }
                            return iReturnValue;
                        }
                    }
                    // Loop End 
                }
                catch (Exception Ex)
                {
                    // A message containing REGDB_E_CLASSNOTREG, the COM error for a class that is
                    // not registered, is replaced with message M_7454; any other error keeps its
                    // own text.
                    if (Ex.Message.IndexOf("REGDB_E_CLASSNOTREG") > 0)
                        rsErr   = WMsg.MsgManager.GetMessage("M_7454");
                    else
                        rsErr   = Ex.Message;
                    try
                    {
                        oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                    }
                    catch
                    {
                    }
                    return iReturnValue;
                }
                //Back to show created markups in print control
                iReturnValue = 1;

                // Reached only after every file in the folder has been uploaded and recorded.
                return iReturnValue;
            }
            else
            {
                // Any viewer type other than InternetExplorer or ActiveX ends here with -1 and
                // message M_5594.
                iReturn     = -1;
                rsErr       = WMsg.MsgManager.GetMessage("M_5594");
                return iReturn;
            }
        }

        /// <summary>
        /// Returns 1 once ReviseCustomChar has run without returning -1, and -1 otherwise with sErr
        /// set. The revision argument only has to be 0 or more and is not passed on;
        /// ReviseCustomChar always receives 0.
        /// </summary>
        public int SaveDocumentsCustomeChars(int iDocID, int iDocRevNo, ref string sErr)
        {
            string[]    sSqlStoreProc = null;
            DataSet     DsDocs = null;
            int         iRevision = -1;
            int         iGenoID = -1;
            int       iRecordsAffectedFromAttemptsToSetTheCustomCharAfterMarkup = -1;
            int         iReturn = -1;

            try
            {
                sSqlStoreProc       = new string[1];
                DsDocs              = new DataSet();
                // Reads INT_REV_NO, GENO_KEY and DOC_STATUS for the document; iDocID is an int, so
                // the appended text is numeric.
                sSqlStoreProc[0] = "*, SELECT INT_REV_NO,GENO_KEY,DOC_STATUS FROM DOC_INFO WHERE IDOC_ID = " + iDocID.ToString();

                // If GetData fails, the row checks are skipped, iGenoID stays -1, and the method
                // ends in the M_5971 exception below.
                if (oTools.GetData(oTools.Native, sSqlStoreProc, ref DsDocs, ref sErr) == 1)
                {
                    if (DsDocs != null && DsDocs.Tables.Count > 0 && DsDocs.Tables[0].Rows.Count > 0)
                    {
                        // Both values are parsed only when INT_REV_NO is non-null and non-empty
                        // and GENO_KEY is non-null; otherwise iGenoID keeps -1, and a non-numeric
                        // GENO_KEY parses to 0. Both cases fail the test that follows.
                        if (DsDocs.Tables[0].Rows[0]["INT_REV_NO"] != System.DBNull.Value && DsDocs.Tables[0].Rows[0]["INT_REV_NO"].ToString().Length > 0 &&
                            DsDocs.Tables[0].Rows[0]["GENO_KEY"] != System.DBNull.Value)
                        {
                            int.TryParse(DsDocs.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iRevision);
                            int.TryParse(DsDocs.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenoID);
                        }
                    } // If Rows count If.
                    else
                        throw new Exception(WMsg.MsgManager.GetMessage("M_5971"));
                } // If oTools.GetData If.

                // For example, GENO_KEY 12 with iDocRevNo 0 goes on to ReviseCustomChar, while
                // GENO_KEY 0 or a negative revision number throws M_5971.
                if ((iGenoID > 0) && (iDocRevNo >=0))
                {   
                    CustomProperties.Custom LocalCustomProp = new CustomProperties.Custom(ref oTools);
                    iReturn = LocalCustomProp.ReviseCustomChar(iDocID, 0, ref sErr);
                    // Only -1 counts as failure; any other result, including 0, sets the return
                    // value to 1.
                    if (iReturn == -1)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_17299"));
                    }
                    else
                        iRecordsAffectedFromAttemptsToSetTheCustomCharAfterMarkup = 1;

                } // If (iGenoID > 0) If.
                else
                    throw new Exception(WMsg.MsgManager.GetMessage("M_5971"));
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message,"","DocumentTools","Utilities");
                }catch{}
            }
            finally
            {
                // Only the locals are reset here; the returned counter is not among them, so the
                // value set in the try survives.
                sSqlStoreProc               = null;
                DsDocs                      = null;
                iRevision                   = -1;
                iGenoID                     = -1;
                iReturn                     = -1;
            }

            return iRecordsAffectedFromAttemptsToSetTheCustomCharAfterMarkup;
        }

        /// <summary>
        /// Requests PDF creation for a file whose FILE_INDEX PDF_CREATION_STATUS is 0; nothing is
        /// returned, and errors reach the caller only through sErr. GetData's return code is not
        /// checked, so the null and row checks on DsVersion decide alone.
        /// </summary>
        public void RaisePdfRequestForClone(int iFileID, ref string sErr)
        {   
            string[]                    sSqlStoreProc               = null;
            DataSet                     DsVersion                   = null;
            int                         iPdfStatus                  = 0;
            Nucleus_GateWay.cDocument   cDoc = new Nucleus_GateWay.cDocument(ref oTools);

            try
            {   

                sSqlStoreProc       = new string[1];
                sSqlStoreProc[0]    = "*, SELECT FILE_ID,PDF_CREATION_STATUS FROM FILE_INDEX WHERE FILE_ID=" + iFileID.ToString();

                oTools.GetData(oTools.Native, sSqlStoreProc, ref DsVersion, ref sErr);

                if (DsVersion != null && DsVersion.Tables.Count > 0 && DsVersion.Tables[0].Rows.Count > 0)
                {
                    // TryParse gives 0 for an empty or non-numeric value, so a DBNull status,
                    // turned into "", also raises the request, as a stored 0 does; any other
                    // number does nothing.
                    int.TryParse(DsVersion.Tables[0].Rows[0]["PDF_CREATION_STATUS"].ToString(), out iPdfStatus);

                    if (iPdfStatus == 0)
                    {   
                        //If the file is Not PDF,then create it
                        // Need to call PDF generation
                        oTools.CreatePDFRequestAsync(iFileID, 1, ref sErr);
                    }
                }
            } 

            catch (Exception Ex)
            {
                // The exception text goes to sErr and is logged with an empty method name; a
                // failure of the log call itself is swallowed.
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message,"","DocumentTools","Utilities");
                }
                catch{}
            }

            finally
            {
                DsVersion                   = null;
                sSqlStoreProc               = null;
                cDoc                        = null;

            }
        }

        #endregion
    }
}

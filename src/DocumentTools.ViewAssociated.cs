#region Namespaces
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;
using WMsg;
using WSecurity;
using Services;
using Shared;
using Shared.Enumerators;
using Shared.NucleusEnumerators;
using FileManager;
using AutoVue;
using System.Net.NetworkInformation;

#endregion

namespace Utilities

{
    public partial class DocumentTools
    {
        #region View

        /// <summary>
        /// Opens the associated document in the viewer configured for its file type.
        /// </summary>
        /// <param name="viAssociatedDocumentID">The ID of the associated document to view.</param>
        /// <param name="rsErr">Any errors encountered will be loaded into this parameter.</param>
        /// <returns> 0 - No record 1 - Success &lt; 0 Failure. </returns>
        public int View_Associated(int viAssociatedDocumentID, ref string rsErr)
        {
            // Starts at -1 so any early return before a stage succeeds reports failure. Each stage
            // overwrites it with the callee's result, and the next stage runs only if that result
            // is 1.
            int iRetVal = -1;
            // Filled by Int32.TryParse from FILE_ID, so a value that does not parse leaves 0 here
            // rather than throwing.
            int iFilePathId = -1;
            // Stays 0 unless the link object type marks a document link. It is later handed to the
            // viewer as the document ID, so non-document links are viewed with ID 0.
            int iLinkObjectId = 0;
            string sTempPath = "";
            string sDocName = "";
            // One-element query array passed to oTools.GetData. The same array is reused for the
            // revision query below, so the first query text is gone after that point.
            string[] aFields = new string[1];
            string sExt = String.Empty;
            // Default used only until GetViewer fills it or association type 4 overrides it to
            // eDrawings.
            ControlSettings.ViewerSettings eViewer = ControlSettings.ViewerSettings.AutoVue;
            WSecurity.Tools oNucTools = new WSecurity.Tools(ref oTools);
            FileManager.FileManager oNucFileControl = new FileManager.FileManager(ref oTools);
            // Created lazily by whichever access check runs first, then reused by later checks in
            // the same call, and cleared before the final return.
            WSecurity.CSecurity oNucSecurity = null;
            bool bSecurity = false;
            // Set by the revision query. When true, the Native, AutoVue and PDFViewer branches
            // skip their document access checks.
            bool bRevise = false;
            DataSet oDSDocument = new DataSet();
            DataSet oDSAssociated = new DataSet();

            // These two flags are filled only on the type-4 PDF path and passed to CallPDFViewer.
            // They do not block viewing there.
            bool bAnnotationAccess = false;
            bool bAtwsAccess = false;

            // Get the ViewColumns to be dispalyed
            aFields[0] = "*, Select ASSOCIATION_TYPE, LINK_OBJECT_ID,ISNULL(LINK_OBJECT_TYPE,0) AS LINK_OBJECT_TYPE,LINK_OBJECT_INT_REV_NO, DOC_INFO_ASSO.FILE_ID, ORIGINAL_F_NAME " +
                          "From DOC_INFO_ASSO   INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
                          "Where DOC_ID_ASSO = " + viAssociatedDocumentID.ToString();

            // First stage: read the association row. A result of 1 with at least one row yields
            // the extension of ORIGINAL_F_NAME, for example "pump.dwg" gives ".dwg". A result of 1
            // with no rows is turned into -1 with message M_6120.
            try
            {
                // Only row 0 of the result is read anywhere below, so extra rows for the same
                // association are ignored.
                iRetVal = oTools.GetData(oTools.Native, aFields, ref oDSAssociated, ref rsErr);

                // Check the status randomly from SQL.
                if (iRetVal == 1)
                {
                    // If no records found
                    if ((oDSAssociated != null) && (oDSAssociated.Tables != null) && (oDSAssociated.Tables.Count > 0) && (oDSAssociated.Tables[0].Rows != null)
                        && (oDSAssociated.Tables[0].Rows.Count > 0))
                    {
                        // Get extension
                        sExt = System.IO.Path.GetExtension(oDSAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString());
                    }
                    else
                    {
                        iRetVal = -1;
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020092, true); //"No records found.";
                    }
                }
            }
            catch (Exception objEx)
            {
                // An exception becomes -1 with the exception message. Logging failures are
                // swallowed so they cannot replace that message.
                iRetVal = -1;
                rsErr = objEx.Message;
                try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                catch { }
            }

            // Any result other than 1, including 0 or another code from GetData, is returned as is
            // before the revision query runs.
            if (iRetVal != 1)
                return iRetVal;

            // Second query joins revisions to the association on link object ID and internal
            // revision number. Only whether it returns a row matters; its columns are never read.
            aFields[0] = "*,SELECT DR.IDOC_ID, DR.INT_REV_NO FROM DOC_INFO_REV DR INNER JOIN DOC_INFO_ASSO DA " +
                " ON DR.IDOC_ID = DA.LINK_OBJECT_ID AND DA.LINK_OBJECT_INT_REV_NO = DR.INT_REV_NO " +
                " WHERE DA.DOC_ID_ASSO = " + viAssociatedDocumentID.ToString();

            // If GetData returns something other than 1, bRevise stays false and the check just
            // below ends the method with that code.
            try
            {
                // bRevise becomes true when that matching revision row exists. When it is true,
                // the Native, AutoVue and PDFViewer branches skip their access checks.
                iRetVal = oTools.GetData(oTools.Native, aFields, ref oDSDocument, ref rsErr);

                // Check the status randomly from SQL.
                if (iRetVal == 1)
                {
                    // If no records found
                    if ((oDSDocument != null) && (oDSDocument.Tables.Count > 0) && (oDSDocument.Tables[0].Rows.Count > 0))
                        bRevise = true;
                    else
                        bRevise = false;
                }
            }
            catch (Exception objEx)
            {
                // Same handling as the first stage: -1, the exception text in rsErr, and a logging
                // attempt whose own failure is ignored.
                iRetVal = -1;
                rsErr = objEx.Message;
                try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                catch { }
            }

            // Past this point both queries have succeeded and iRetVal is 1.
            if (iRetVal != 1)
                return iRetVal;

            // Viewer selection. Type 4 skips GetViewer, so iRetVal keeps the 1 from the revision
            // stage. Any other type asks GetViewer for the markup-view viewer of sExt, and only -1
            // from it stops here.
            try
            {
                // Convert.ToInt32 throws on a non-numeric value. The outer catch then turns that
                // into -1.
                if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 4)
                {
                    eViewer = ControlSettings.ViewerSettings.eDrawings;
                }
                else
                    iRetVal = oNucFileControl.GetViewer(sExt, ControlSettings.ViewMode.MarkUpView, ref eViewer, ref rsErr);

                // Check if the viewer is set and the remote file path to be available
                if (iRetVal == -1)
                    return iRetVal;

                // Check object type if it is doc then only we ll checks author as a viwer.
                if ((eViewer == ControlSettings.ViewerSettings.Native))
                {
                    // oDSFileData becomes the one-row input for GetFileAvilableServer, oDSFilePath
                    // receives its answer, and VersionNo is filled by that call and passed to the
                    // viewer form.
                    DataSet oDSFileData = new DataSet();
                    DataSet oDSFilePath = new DataSet();
                    int VersionNo = -1;

                    try
                    {
                        // Throwing sends the message to this branch's catch, which copies it back
                        // into rsErr, logs it and returns -1.
                        if ((oDSAssociated == null) || (oDSAssociated.Tables.Count == 0) || (oDSAssociated.Tables[0].Rows.Count == 0))
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020092, true);
                            throw new Exception(rsErr);
                        }

                        // A FILE_ID that does not parse leaves iFilePathId at 0, and that 0 is
                        // still passed on to file lookup.
                        Int32.TryParse(oDSAssociated.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFilePathId);
                        sDocName = oDSAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                        // The cleaned name is what goes into the lookup row. The AutoVue path
                        // below uses the raw name instead.
                        sDocName = oTools.RemoveIllegalCharacters_In_FileNames(sDocName);

                        // Only document links (type 0) are access checked here. Any other link type
                        // goes straight to file lookup with iLinkObjectId left at 0.
                        if (oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                        {
                            // Read only for document links, so other link types go to file lookup
                            // with iLinkObjectId still 0.
                            iLinkObjectId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                            // Access is checked only when no matching revision row was found.
                            if (bRevise == false)
                            {
                                // Types 4, 6 and 1 need compliance access, and any other type
                                // needs markup access. The first two branches make the same call
                                // and exist separately only in form.
                                if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 4)
                                {
                                    if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                    bSecurity = false;
                                    bSecurity = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.SECURITY_ACCESS_COMPLIANCE, ref rsErr);
                                    if (!bSecurity)
                                    {
                                        // A denial leaves rsErr as SM_CheckSecurity set it; no
                                        // message is added here.
                                        iRetVal = -1;
                                    }
                                }
                                else if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 6 || Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 1)

                                {
                                    if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                    bSecurity = false;
                                    bSecurity = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.SECURITY_ACCESS_COMPLIANCE, ref rsErr);
                                    if (!bSecurity)
                                    {
                                        iRetVal = -1;
                                    }
                                }
                                else
                                {
                                    if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                    bSecurity = false;
                                    bSecurity = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.ACCESS_MARKUP, ref rsErr);
                                    if (!bSecurity)
                                    {
                                        iRetVal = -1;
                                    }
                                }
                            }
                            // Stops the Native path with -1 after any denial in the three branches
                            // above.
                            if (iRetVal == -1)
                                return iRetVal;
                        }

                        // A freshly constructed DataSet has no tables, so this block always runs
                        // here. It builds table "Table 0" with an int FILE_ID column and a string
                        // ORIGINAL_F_NAME column.
                        if ((oDSFileData == null) || (oDSFileData.Tables.Count == 0) || (oDSFileData.Tables[0].Columns.Contains("FILE_ID") != true))
                        {
                            oDSFileData = new DataSet();
                            oDSFileData.Tables.Add("Table 0");
                            oDSFileData.Tables[0].Columns.Add("FILE_ID", typeof(int));
                            oDSFileData.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                        }

                        // Exactly one row is added: the file ID and cleaned name from the
                        // association row.
                        DataRow orow = oDSFileData.Tables[0].NewRow();

                        orow["FILE_ID"] = iFilePathId;
                        orow["ORIGINAL_F_NAME"] = sDocName;
                        oDSFileData.Tables[0].Rows.Add(orow);
                        // Commits the added row so the dataset reaches GetFileAvilableServer with
                        // no pending changes.
                        oDSFileData.AcceptChanges();

                        // View the file latest version if document checked out by the same person.
                        iRetVal = oNucFileControl.GetFileAvilableServer(oDSFileData, ref oDSFilePath, ref VersionNo, ref rsErr);
                        // Results below 1, such as 0 or a negative code, are returned unchanged to
                        // the caller.
                        if (iRetVal < 1)
                            return iRetVal;

                        // A successful call with no location rows still fails, with message
                        // M_5980.
                        if ((oDSFilePath == null) || (oDSFilePath.Tables.Count == 0) || (oDSFilePath.Tables[0].Rows.Count == 0))
                        {
                            rsErr = MsgManager.GetMessage("M_5980");
                            iRetVal = -1;
                            return iRetVal;
                        }

                        // Load the temp file and view it.
                        AutoVue.frmJview fnt = new frmJview("sUrl", ref oTools);
                        // The form gets the association ID, the version number found above and the
                        // location rows. Once this call returns without throwing, the method
                        // reports 1.
                        fnt.View_Associated(viAssociatedDocumentID, VersionNo, oDSFilePath, ref rsErr);
                        iRetVal = 1;

                        return iRetVal;
                    }
                    catch (Exception objEx)
                    {
                        // Native-path errors are logged under the method name View_Associated. The
                        // other handlers in this method pass an empty string there.
                        iRetVal = -1;
                        rsErr = objEx.Message;
                        try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "View_Associated", "DocumentTools", "Utilities"); }
                        catch { }
                        return iRetVal;
                    }
                }

                // Native always returns above, so only non-Native viewers reach this point. Any
                // viewer outside AutoVue, eDrawings, AutoVueSvr and PDFViewer ends in the M_7220
                // branch.
                if (eViewer == ControlSettings.ViewerSettings.AutoVue || eViewer == ControlSettings.ViewerSettings.eDrawings ||
                   eViewer == ControlSettings.ViewerSettings.AutoVueSvr)
                {
                    int iFileId;
                    DocumentTools oViewDocument;

                    try
                    {
                        if (oDSAssociated.Tables[0].Rows.Count == 0)
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020093, true);
                            return iRetVal;
                        }

                        // A missing link object type is returned as "0"
                        if (oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("DOC") ||
                            oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Equals("0"))
                        {
                            // "DOC" and "0" both take this path, but only "0" is access checked
                            // below. Note that the "0" comparison on the previous line is not
                            // trimmed.
                            iLinkObjectId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                            // Same rule as the Native branch, folded into one call: types 4, 6 and
                            // 1 use compliance access, anything else uses markup access. It is
                            // skipped when a revision row exists.
                            if (bRevise == false && oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                            {
                                // Convert.ToInt32 throws on a non-numeric type. This branch's
                                // catch turns that into -1.
                                int iAssoType = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                                if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                bSecurity = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName,
                                    (iAssoType == 4 || iAssoType == 6 || iAssoType == 1) ? CSecurity.SecurityAccess.SECURITY_ACCESS_COMPLIANCE : CSecurity.SecurityAccess.ACCESS_MARKUP, ref rsErr);
                                if (!bSecurity)
                                {
                                    iRetVal = -1;
                                    return iRetVal;
                                }
                            }

                            // Type 4 files are copied here first so that PDFs can go to the
                            // integrated PDF viewer. For any other type-4 file, control leaves
                            // this block, and the general path below rebuilds the same temp path
                            // from the same row and copies the file again.
                            if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 4)
                            {
                                // Convert.ToInt32 is used here rather than TryParse, so a bad
                                // FILE_ID throws into this branch's catch.
                                int iComplianceFileId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["FILE_ID"].ToString());
                                sDocName = oDSAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                                // Path.GetTempPath plus "WRENCHTEMP" yields a folder such as
                                // "...\Temp\WRENCHTEMP". The folder is created on first use.
                                sTempPath = Path.GetTempPath() + "WRENCHTEMP";
                                if (!Directory.Exists(sTempPath))
                                    Directory.CreateDirectory(sTempPath);

                                // Makes sure exactly one backslash separates the folder from the
                                // file name appended next.
                                if (!(sTempPath[sTempPath.Length - 1].ToString().Equals("\\")))
                                    sTempPath += "\\";

                                string sFileExt = string.Empty;
                                sFileExt = Path.GetExtension(sDocName).ToUpper();

                                // With the integrated viewer on, a PDF gets a random name plus
                                // ".PDF", so each view writes a fresh file instead of reusing the
                                // document's own name. Other files keep their original name.
                                if (oTools.IntegratePDFViewer == 1 && sFileExt.Equals(".PDF"))
                                    sTempPath = sTempPath + Path.GetRandomFileName() + ".PDF";
                                else
                                    sTempPath += sDocName;

                                // The outer try turns any non-empty rsErr after the copy attempt
                                // into a logged -1. The inner try swallows exceptions from the
                                // in-use probe and the copy.
                                try
                                {
                                    try
                                    {
                                        // Check if it is in use
                                        if (File.Exists(sTempPath))
                                        {
                                            // Opening with FileShare.None throws if another
                                            // process still holds the file. The empty catch below
                                            // swallows that, so a locked file is only reported if
                                            // rsErr carries text.
                                            FileStream oFileStream = File.Open(sTempPath, FileMode.Open, FileAccess.Read, FileShare.None); oFileStream.Close();
                                        }

                                        //Copy the file to local machine
                                        if (oNucFileControl.Copy(iComplianceFileId, sTempPath, ref rsErr) < 1)
                                        {
                                            // A failed copy with a message is thrown, swallowed
                                            // and then raised again by the rsErr check below. A
                                            // failed copy with an empty message returns 0 at once.
                                            if (rsErr.Trim().Length > 0)
                                                throw new Exception(rsErr);
                                            return 0;
                                        }
                                    }
                                    catch { }
                                    // Any non-empty rsErr at this point, whichever call wrote it,
                                    // is treated as a copy failure and becomes -1.
                                    if (rsErr != string.Empty)
                                        throw new Exception(rsErr);
                                }
                                catch (Exception objEx)
                                {
                                    // Copy failures on the type-4 path are logged and reported as
                                    // -1 with the message in rsErr.
                                    iRetVal = -1;
                                    rsErr = objEx.Message;
                                    try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                                    catch { }
                                    return iRetVal;
                                }

                                //Reset AutoVue marks
                                ResetWaterMark();

                                // Only type-4 PDFs with the integrated viewer enabled end here.
                                // Annotation and ATWS access are looked up on the link object and
                                // passed in as flags, and the method returns 1 however they come
                                // out.
                                if (oTools.IntegratePDFViewer == 1 && sFileExt.Equals(".PDF"))
                                {
                                    if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                    bAnnotationAccess = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.ACCESS_ANNOTATION, ref rsErr);
                                    bAtwsAccess = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.DASHBOARD_ACCESS_ATWS, ref rsErr);
                                    // The file passed in is the randomly named temp copy made
                                    // above.
                                    CallPDFViewer(sTempPath, bAtwsAccess, bAnnotationAccess, viAssociatedDocumentID, false, false);
                                    return 1;
                                }
                            }
                        }
                    }
                    catch (Exception objEx)
                    {
                        // Errors from the access check or the type-4 copy are logged and returned
                        // as -1.
                        iRetVal = -1;
                        rsErr = objEx.Message;
                        try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                        catch { }
                        return iRetVal;
                    }

                    // Get the file ID
                    iFileId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["FILE_ID"].ToString());

                    //Document name and file path
                    sDocName = oDSAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                    //Creating temp file path
                    sTempPath = Path.GetTempPath() + "WRENCHTEMP";
                    // From here on every AutoVue-family file is copied under its original,
                    // uncleaned name into the same WRENCHTEMP folder.
                    if (!Directory.Exists(sTempPath))
                        Directory.CreateDirectory(sTempPath);

                    // Same separator rule as above, so the path becomes "...\WRENCHTEMP\" plus the
                    // document name.
                    if (!(sTempPath[sTempPath.Length - 1].ToString().Equals("\\")))
                        sTempPath += "\\";

                    // Unlike the Native branch, the name is not passed through
                    // RemoveIllegalCharacters_In_FileNames before it becomes part of the path.
                    sTempPath = sTempPath + sDocName;

                    // Copy file to local
                    try
                    {
                        // Same probe-then-copy pattern as the type-4 path. A failed copy throws
                        // rsErr into the empty catch, and the check below re-raises it only if
                        // rsErr is non-empty. A failure with an empty message goes on to the
                        // viewer.
                        try
                        {
                            // Check if it is in use
                            if (File.Exists(sTempPath))
                            {
                                // Throws if the existing temp file is open elsewhere. That
                                // exception is swallowed by the catch just below.
                                FileStream oFileStream = File.Open(sTempPath, FileMode.Open, FileAccess.Read, FileShare.None); oFileStream.Close();
                            }

                            // Copy returns below 1 on failure, and any message it wrote ends up in
                            // rsErr.
                            if (oNucFileControl.Copy(iFileId, sTempPath, ref rsErr) < 1)
                                throw new Exception(rsErr);
                        }
                        catch { }
                        // Any non-empty rsErr here, whichever call wrote it, becomes a logged -1.
                        if (rsErr != string.Empty)
                            throw new Exception(rsErr);
                    }
                    catch (Exception objEx)
                    {
                        iRetVal = -1;
                        rsErr = objEx.Message;
                        try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                        catch { }
                        return iRetVal;
                    }

                    //Reset AutoVue marks
                    ResetWaterMark();

                    // View in Autovue
                    oViewDocument = new DocumentTools(ref oTools);
                    // A new DocumentTools instance is set up for this one view. It gets the link
                    // object ID (0 for non-document links), a flag saying the viewer is already
                    // chosen, and the chosen viewer as its int value, before View opens the temp
                    // copy.
                    oViewDocument.iDocumenIdForViewing = iLinkObjectId;
                    oViewDocument.IsviewerSet = true;
                    oViewDocument.iUser_Viewer = (int)eViewer;
                    iRetVal = oViewDocument.View(sTempPath, ref rsErr);

                    // A viewer result other than 1 is passed back unchanged. Success falls through
                    // to the final return.
                    if (iRetVal != 1)
                        return iRetVal;
                }
                else if (eViewer == ControlSettings.ViewerSettings.PDFViewer)
                {
                    try
                    {
                        // CheckPermissionForPDFViewer decides whether document access is checked
                        // at all. When it is false, the file goes straight to ViewinPDFViewer.
                        if (CheckPermissionForPDFViewer)
                        {
                            if (oDSAssociated.Tables[0].Rows.Count == 0)
                            {
                                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020093, true);
                                return iRetVal;
                            }

                            // Only document links (type "0", trimmed) are access checked on this
                            // path.
                            if (oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                            {
                                iLinkObjectId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                                if (bRevise == false)
                                {
                                    // This branch maps types differently from the others: 4 needs
                                    // compliance access, 6 and 1 need ATWS dashboard access, and
                                    // all other types need markup access.
                                    if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 4)
                                    {
                                        if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                        bSecurity = false;
                                        bSecurity = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.SECURITY_ACCESS_COMPLIANCE, ref rsErr);
                                        if (!bSecurity)
                                        {
                                            iRetVal = -1;
                                        }
                                    }
                                    else if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 6 || Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 1)
                                    {
                                        if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                        bSecurity = false;
                                        bSecurity = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.DASHBOARD_ACCESS_ATWS, ref rsErr);
                                        if (!bSecurity)
                                        {
                                            iRetVal = -1;
                                        }
                                    }
                                    else
                                    {
                                        if (oNucSecurity == null) oNucSecurity = new CSecurity(ref oTools);
                                        bSecurity = false;
                                        bSecurity = oNucSecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.ACCESS_MARKUP, ref rsErr);
                                        if (!bSecurity)
                                        {
                                            iRetVal = -1;
                                        }
                                    }
                                }
                                // Any denial above ends the PDFViewer path with -1, and rsErr is
                                // left as the security check set it.
                                if (iRetVal == -1)
                                    return iRetVal;
                            }
                        }

                        // A FILE_ID that does not parse becomes 0 and is still passed to
                        // ViewinPDFViewer.
                        Int32.TryParse(oDSAssociated.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFilePathId);
                        bool IsAnnotation = true; // we are viewing in annotation mode, so this field has to be true
                        // Only a failure that comes with a message is raised. A failure with an
                        // empty rsErr is ignored, and iRetVal keeps the value it had before this
                        // branch.
                        if (ViewinPDFViewer(iFilePathId, true, IsAnnotation, ref rsErr) != 1)
                            if (rsErr.Length > 0)
                                throw new ApplicationException(rsErr);
                    }
                    catch (Exception objEx)
                    {
                        // Every error here is rethrown as an ApplicationException with only the
                        // message kept. The outer catch below logs it and returns -1.
                        throw new ApplicationException(objEx.Message);
                    }
                }
                else
                {
                    // 7220 : Invalid viewer setting
                    rsErr = MsgManager.GetMessage("M_7220");
                    // Reached for any viewer type that none of the branches above handles.
                    iRetVal = -1;
                    return iRetVal;
                }
            }
            catch (Exception objEx)
            {
                // The outer handler covers viewer selection and anything rethrown from the
                // branches. It passes its logging arguments in a different order from the stage
                // handlers above.
                iRetVal = -1;
                rsErr = objEx.Message;
                try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "DocumentTools ", "", "Document"); }
                catch { }
            }

            // Clean up
            oNucSecurity = null;
            // Reached after a successful AutoVue-family view (1), a PDFViewer call, or an error
            // caught by the outer handler (-1).
            return iRetVal;
        }

        /// <summary>
        /// Views the document in recycle bin.
        /// </summary>
        /// <param name="viFileId">The id file.</param>
        /// <param name="rsErr">The error message.</param>
        /// <returns></returns>
        public int View_RecycleBinFile(int viFileId, ref string rsErr)
        {
            // status holds FileManager's result. retVal is what the caller sees: -1 until the end,
            // 1 only on success.
            int status = -1;
            int retVal = -1;

            try
            {
                FileManager.FileManager oFileCtl = new FileManager.FileManager(ref oTools);
                // All the work happens in FileManager. Any result other than 1 is reported as -1,
                // with rsErr left as FileManager wrote it.
                status = oFileCtl.View_RecycleBinFile(viFileId, ref rsErr);

                if (status != 1)
                    return retVal;
            }
            catch (Exception objEx)
            {
                // An exception is logged, but rsErr is not updated here, so the caller gets -1
                // with whatever text rsErr already held.
                try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return retVal;
            }

            // Set return value to indicate success
            retVal = 1;

            return retVal;

        }
        #endregion

        /// <summary>
        /// Takes the caller's association rows and decides how to show them. A single row with a
        /// non-zero association type is viewed as one document by ID; a single informational row or
        /// several matching rows go to ViewMarkups. Returns 1 or -1 only.
        /// </summary>
        public int View_Associated(DataSet voDsAssociated, ref string rsErr)
        {
            // status carries the callee's result, and status_ is the only value returned. Any
            // callee result other than 1, including 0, becomes -1.
            int status = -1;
            int status_ = -1;
            int iRowCnt = 0;
            int iRowCnt2 = 0;
            int iAssociation_type = 0;
            int iLinkObject_Id = 0;
            int iDocumentId = 0;

            try
            {

                // Check if document id exists
                if (voDsAssociated == null)
                {
                    // The three guards share message M_6293 but use different codes: 2020096 for a
                    // null dataset, 2020097 for no tables, 2020098 for no rows.
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6293"), 2020096, true);
                    return status_;
                }

                if (voDsAssociated.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6293"), 2020097, true);
                    return status_;
                }

                if (voDsAssociated.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6293"), 2020098, true);
                    return status_;
                }


                // Only the first table is read, and its first row sets the reference type and link
                // object.
                iRowCnt = voDsAssociated.Tables[0].Rows.Count;

                // Convert.ToInt32 throws on a missing or non-numeric value. The catch below
                // returns -1 with the exception text.
                iAssociation_type = Convert.ToInt32(voDsAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                iLinkObject_Id = Convert.ToInt32(voDsAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                // Check if all Assocoiation_types is same for all the rows..if not give msg to use CWS
                if (iRowCnt > 1)
                {
                    // Each later row must match row 0. For example, types 2, 2, 3 fail at the
                    // third row with M_5392, while matching types with different link objects fail
                    // with M_6374.
                    for (iRowCnt2 = 1; iRowCnt2 < iRowCnt; iRowCnt2++)
                    {
                        // Check if all Assocoiation_types is same for all the rows..if not give msg to use CWS
                        if (iAssociation_type != Convert.ToInt32(voDsAssociated.Tables[0].Rows[iRowCnt2]["ASSOCIATION_TYPE"].ToString()))
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5392"), 2020099, true);
                            return status_;
                        }

                        if (iLinkObject_Id != Convert.ToInt32(voDsAssociated.Tables[0].Rows[iRowCnt2]["LINK_OBJECT_ID"].ToString()))
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6374"), 2020100, true);
                            return status_;
                        }
                    }
                }

                // Only a single row can be opened directly. Two or more rows that passed the
                // checks above always go to ViewMarkups.
                if (voDsAssociated.Tables[0].Rows.Count == 1)
                {
                    // The caller's table must have a DOC_ID_ASSO column for this path. Without it
                    // the lookup throws and the method returns -1.
                    iDocumentId = Convert.ToInt32(voDsAssociated.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString());
                    // Reads the same value already taken from row 0 above.
                    iAssociation_type = Convert.ToInt32(voDsAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());

                    //If Association_Type_id = 0..The associated doc is informational...for this case no need to go compare with master_markup clien side
                    if (iAssociation_type != 0)//0 - informational
                    {
                        // Hands off to the ID overload, which runs its own queries and access
                        // checks. Its 0 ("no record") result is reported here as -1.
                        status = View_Associated(iDocumentId, ref rsErr);
                        if (status != 1)
                        {
                            return status_;
                        }
                    }
                    else
                    {
                        status = ViewMarkups(voDsAssociated, ref rsErr);
                        if (status != 1)
                        {
                            return status_;
                        }
                    }
                }
                else
                {
                    // The multi-row case goes to ViewMarkups with the whole dataset, and only a
                    // result of 1 counts as success.
                    status = ViewMarkups(voDsAssociated, ref rsErr);
                    if (status != 1)
                    {
                        return status_;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors keep their message in rsErr, are logged, and are returned as -1.
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return status_;
            }

            // Set return value to indicate success
            status_ = 1;

            return status_;

        }




        /// <summary>
        /// This is the version-specific view. It reads the file from DOC_INFO_ASSO_VER for the
        /// given ASSO_VER_NO. It has no revision lookup, so a document link is always access checked,
        /// and type 4 is not forced to eDrawings.
        /// </summary>
        public int View_Associated(int viAssociatedDocumentID, int iAssoVerNo, ref string rsErr)
        {
            // Same start and return rules as the ID overload: -1 until the association query
            // returns 1 with at least one row.
            int iRetVal = -1;
            int iFilePathId = -1;
            int iLinkObjectId = 0;
            string sTempPath = "";
            string sDocName = "";
            String[] aFields = new String[1];
            string sExt = String.Empty;
            ControlSettings.ViewerSettings eViewer = ControlSettings.ViewerSettings.AutoVue;
            WSecurity.Tools oNucTools = new WSecurity.Tools(ref oTools);
            FileManager.FileManager oNucFileControl = new FileManager.FileManager(ref oTools);
            DataSet oDSAssociated = new DataSet();

            // Get the ViewColumns to be dispalyed
            aFields[0] = "*, SELECT ASSOCIATION_TYPE, LINK_OBJECT_ID,ISNULL(DIAV.LINK_OBJECT_TYPE,0) AS LINK_OBJECT_TYPE, DIAV.FILE_ID, ORIGINAL_F_NAME " +
                         "\tFROM   DOC_INFO_ASSO_VER DIAV " +
                         " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DIAV.FILE_ID " +
                         "\tINNER JOIN DOC_INFO_ASSO DIA ON DIA.DOC_ID_ASSO = DIAV.DOC_ID_ASSO " +
                         "\tWHERE  DIAV.DOC_ID_ASSO = " + viAssociatedDocumentID.ToString() + "  AND DIAV.ASSO_VER_NO =" + iAssoVerNo.ToString();

            // First stage: read the versioned association row, selected by both DOC_ID_ASSO and
            // ASSO_VER_NO. Zero rows turn a result of 1 into -1 with M_6120, and the extension of
            // ORIGINAL_F_NAME drives viewer selection.
            try
            {
                iRetVal = oTools.GetData(oTools.Native, aFields, ref oDSAssociated, ref rsErr);

                // Check the status randomly from SQL.
                if (iRetVal == 1)
                {
                    // If no records found
                    if ((oDSAssociated != null) && (oDSAssociated.Tables != null) && (oDSAssociated.Tables.Count > 0) && (oDSAssociated.Tables[0].Rows != null)
                        && (oDSAssociated.Tables[0].Rows.Count > 0))
                    {
                        // Get extension
                        sExt = System.IO.Path.GetExtension(oDSAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString());
                    }
                    else
                    {
                        iRetVal = -1;
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020092, true); //"No records found.";
                    }
                }
            }
            catch (Exception objEx)
            {
                iRetVal = -1;
                rsErr = objEx.Message;
                try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                catch { }
            }

            // Any result other than 1 from GetData, or the -1 set above, is returned before a
            // viewer is chosen.
            if (iRetVal != 1)
                return iRetVal;

            try
            {
                // GetViewer always runs here, because this overload has no type-4 eDrawings
                // override.
                iRetVal = oNucFileControl.GetViewer(sExt, ControlSettings.ViewMode.MarkUpView, ref eViewer, ref rsErr);

                // Check if the viewer is set and the remote file path to be available
                if (iRetVal == -1)
                    return iRetVal;

                // Check object type if it is doc then only we ll checks author as a viwer.
                if ((eViewer == ControlSettings.ViewerSettings.Native))
                {
                    DataSet oDSFileData = new DataSet();
                    DataSet oDSFilePath = new DataSet();
                    int VersionNo = -1;

                    try
                    {
                        if ((oDSAssociated == null) || (oDSAssociated.Tables.Count == 0) || (oDSAssociated.Tables[0].Rows.Count == 0))
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020092, true);
                            throw new Exception(rsErr);
                        }

                        Int32.TryParse(oDSAssociated.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFilePathId);
                        sDocName = oDSAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                        sDocName = oTools.RemoveIllegalCharacters_In_FileNames(sDocName);

                        // Only document links ("0", trimmed) are access checked. Other link types
                        // go to file lookup with iLinkObjectId still 0.
                        if (oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                        {
                            iLinkObjectId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                            // Type 4 needs compliance access, and every other type, including 6
                            // and 1, needs markup access. Either denial replaces rsErr with
                            // M_7568.
                            if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 4)
                            {
                                // oCsecurity and bSecurity are not locals in this overload. The
                                // security object is created once per instance and reused by later
                                // calls.
                                if (oCsecurity == null) oCsecurity = new CSecurity(ref oTools);
                                bSecurity = false;
                                bSecurity = oCsecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.SECURITY_ACCESS_COMPLIANCE, ref rsErr);
                                if (!bSecurity)
                                {
                                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7568"), 2020094, true);
                                    iRetVal = -1;
                                    return iRetVal;
                                }
                            }
                            else
                            {
                                if (oCsecurity == null) oCsecurity = new CSecurity(ref oTools);
                                bSecurity = false;
                                bSecurity = oCsecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.ACCESS_MARKUP, ref rsErr);
                                if (!bSecurity)
                                {
                                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7568"), 2020094, true);
                                    iRetVal = -1;
                                    return iRetVal;
                                }
                            }

                            if (iRetVal == -1)
                                return iRetVal;
                        }

                        // As in the ID overload, the new DataSet has no tables, so the one-table
                        // FILE_ID/ORIGINAL_F_NAME schema is always built here.
                        if ((oDSFileData == null) || (oDSFileData.Tables.Count == 0) || (oDSFileData.Tables[0].Columns.Contains("FILE_ID") != true))
                        {
                            oDSFileData = new DataSet();
                            oDSFileData.Tables.Add("Table 0");
                            oDSFileData.Tables[0].Columns.Add("FILE_ID", typeof(int));
                            oDSFileData.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                        }

                        DataRow orow = oDSFileData.Tables[0].NewRow();

                        orow["FILE_ID"] = iFilePathId;
                        orow["ORIGINAL_F_NAME"] = sDocName;
                        oDSFileData.Tables[0].Rows.Add(orow);
                        // Commits the single row holding the file ID and the cleaned name before
                        // lookup.
                        oDSFileData.AcceptChanges();

                        // View the file latest version if document checked out by the same person
                        iRetVal = oNucFileControl.GetFileAvilableServer(oDSFileData, ref oDSFilePath, ref VersionNo, ref rsErr);
                        // Lookup results below 1 are passed back unchanged.
                        if (iRetVal < 1)
                            return iRetVal;

                        // If no records found
                        if ((oDSFilePath == null) || (oDSFilePath.Tables.Count == 0) || (oDSFilePath.Tables[0].Rows.Count == 0))
                        {
                            // A successful lookup with no location rows fails with M_5980.
                            rsErr = MsgManager.GetMessage("M_5980");
                            iRetVal = -1;
                            return iRetVal;
                        }

                        // Load the temp file and view it.
                        AutoVue.frmJview fnt = new frmJview("sUrl", ref oTools);
                        // Unlike the ID overload, the form also gets iAssoVerNo. The method
                        // reports 1 once the call returns without throwing.
                        fnt.View_Associated(viAssociatedDocumentID, iAssoVerNo, VersionNo, oDSFilePath, ref rsErr);
                        iRetVal = 1;

                        return iRetVal;
                    }
                    catch (Exception objEx)
                    {
                        // Native-path errors are logged, and the method returns -1 with the
                        // exception message in rsErr.
                        iRetVal = -1;
                        rsErr = objEx.Message;
                        try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "View_Associated", "DocumentTools", "Utilities"); }
                        catch { }
                        return iRetVal;
                    }
                }

                if (eViewer == ControlSettings.ViewerSettings.AutoVue || eViewer == ControlSettings.ViewerSettings.eDrawings ||
                   eViewer == ControlSettings.ViewerSettings.AutoVueSvr)
                {
                    int iFileId;
                    DocumentTools oViewDocument;

                    try
                    {
                        // The first stage already required at least one row, so this guard's
                        // return value is whatever iRetVal holds after GetViewer.
                        if (oDSAssociated.Tables[0].Rows.Count == 0)
                        {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020093, true);
                            return iRetVal;
                        }

                        // Only document links (type 0) are access checked here.
                        if (oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                        {
                            // Convert.ToInt32 throws on a non-numeric ID, and the catch below
                            // turns that into -1.
                            iLinkObjectId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                            // Same type mapping as the Native branch of this overload, but a
                            // markup denial reports M_7567 with code 2020095, while a compliance
                            // denial reports M_7568.
                            if (Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString()) == 4)
                            {
                                if (oCsecurity == null) oCsecurity = new CSecurity(ref oTools);
                                bSecurity = false;
                                bSecurity = oCsecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.SECURITY_ACCESS_COMPLIANCE, ref rsErr);
                                if (!bSecurity)
                                {
                                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7568"), 2020094, true);
                                    iRetVal = -1;
                                    return iRetVal;
                                }
                            }
                            else
                            {
                                if (oCsecurity == null) oCsecurity = new CSecurity(ref oTools);
                                bSecurity = false;
                                bSecurity = oCsecurity.SM_CheckSecurity(Nucleus_Objects.Document, iLinkObjectId, oTools.LoginName, CSecurity.SecurityAccess.ACCESS_MARKUP, ref rsErr);
                                if (!bSecurity)
                                {
                                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7567"), 2020095, true);
                                    iRetVal = -1;
                                    return iRetVal;
                                }
                            }

                            if (iRetVal == -1)
                                return iRetVal;
                        }
                    }
                    catch (Exception objEx)
                    {
                        // Access-check errors are logged and returned as -1.
                        iRetVal = -1;
                        rsErr = objEx.Message;
                        try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                        catch { }
                        return iRetVal;
                    }

                    // Get the file ID
                    iFileId = Convert.ToInt32(oDSAssociated.Tables[0].Rows[0]["FILE_ID"].ToString());

                    //Document name and file path
                    sDocName = oDSAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                    //Creating temp file path
                    sTempPath = System.IO.Path.GetTempPath();
                    // This overload copies straight into the temp folder, with no WRENCHTEMP
                    // subfolder and no in-use probe. The name is appended after a backslash is
                    // ensured.
                    if (!(sTempPath[sTempPath.Length - 1].ToString().Equals("\\")))
                        sTempPath += "\\";

                    // The raw ORIGINAL_F_NAME is used, so two views of files with the same name
                    // write to the same temp path.
                    sTempPath = sTempPath + sDocName;

                    // Copy file to local
                    try
                    {
                        // Any copy failure throws with rsErr and is returned as a logged -1. There
                        // is no silent continue as in the ID overload.
                        if (oNucFileControl.Copy(iFileId, sTempPath, ref rsErr) < 1)
                            throw new Exception(rsErr);
                    }
                    catch (Exception objEx)
                    {
                        iRetVal = -1;
                        rsErr = objEx.Message;
                        try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "", "DocumentTools", "Utilities"); }
                        catch { }
                        return iRetVal;
                    }
                    //Reset AutoVue marks
                    ResetWaterMark();

                    // View in Autovue
                    oViewDocument = new DocumentTools(ref oTools);
                    // Same viewer setup as the ID overload: a fresh DocumentTools with the link
                    // object ID, the viewer-set flag and the chosen viewer, then View on the temp
                    // copy.
                    oViewDocument.iDocumenIdForViewing = iLinkObjectId;
                    oViewDocument.IsviewerSet = true;
                    oViewDocument.iUser_Viewer = (int)eViewer;
                    iRetVal = oViewDocument.View(sTempPath, ref rsErr);

                    // A viewer result other than 1 is passed back unchanged.
                    if (iRetVal != 1)
                        return iRetVal;
                }
                else if (eViewer == ControlSettings.ViewerSettings.PDFViewer)
                {
                    // This PDFViewer branch has no access checks and no
                    // CheckPermissionForPDFViewer test. A FILE_ID that does not parse becomes 0.
                    Int32.TryParse(oDSAssociated.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFilePathId);
                    bool IsAnnotation = true; // we are viewing in annotation mode, so this field has to be true
                    if (ViewinPDFViewer(iFilePathId, true, IsAnnotation, ref rsErr) != 1)
                        if (rsErr.Length > 0)
                            throw new Exception(rsErr);
                }
                else
                {
                    // 7220 : Invalid viewer setting
                    rsErr = MsgManager.GetMessage("M_7220");
                    // Any viewer type not handled above gives -1 with M_7220.
                    iRetVal = -1;
                    return iRetVal;
                }
            }
            catch (Exception objEx)
            {
                // The outer handler catches errors thrown by the PDFViewer branch or by viewer
                // selection, logs them, and returns -1.
                iRetVal = -1;
                rsErr = objEx.Message;
                try { oTools.ErrorLog(objEx.ToString(), objEx.Message, "DocumentTools ", "", "Document"); }
                catch { }
            }

            // Reached after a successful AutoVue-family view, a PDFViewer call that did not throw,
            // or an error turned into -1 above.
            return iRetVal;

        }
    }
}

/*
 * Prepares a local, per-user copy of a stored document file for commenting and decides which
 * folder it goes to. OpenSpecterForCommenting reads the file's association row and checks the
 * current login's rights on the linked document. It then asks cDocument for a version copy and
 * builds the target path from the folder that ShowDocumentDetails resolves. Next it either copies
 * a matching PDF already associated with the document or downloads the copied file, records the
 * path in DOCUMENT_COMMENTING and acts on the user's S_COPY_OPT setting. ShowDocumentDetails walks
 * a chain of folder fallbacks ending in local app data, OpenComment reads one cached setting to
 * pick the commenting mode, CopyOutXrefs folds cross-reference status into INPUT_MAIN, and setName
 * searches for a free numbered file name. All database, login, message and logging work goes
 * through the shared oTools instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Shared;
using WMsg;
using WSecurity;
using FileManager;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Management;
using Nucleus_GateWay;
using cDocument = Nucleus_GateWay.cDocument;
using WBizLogics;

using Microsoft.Win32;
using System.Net.Sockets;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.FileIO;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region document
        /// <summary>
        /// Returns -1 when the association lookup fails or finds no rows, or when the login passes
        /// neither security check. Otherwise it returns the code of the last database call it made,
        /// which after a normal run is the result of the S_COPY_OPT read. The first row of
        /// oDtFileData supplies VERSION_NO, DOC_ID_ASSO, REV_NO_VALUE and FILE_ID, while every row
        /// adds one FILE_ID to the copy request. sMsg is written only on a security refusal; other
        /// errors go to a message box or to sReturnMessage.
        /// </summary>
        public int OpenSpecterForCommenting(DataTable oDtFileData, int iDocID, ref string sMsg)
        {
            int iRetVal = -1;
            int iCount = 1;
            int ndocID = -1;
            DataSet oDsReformattedFile = new DataSet();
            DataSet oDsFinalFormat = null;
            int irecVerNo = 0;
            int iFileID = -1;
            string sFilePath = string.Empty;
            string sPathName = string.Empty;
            string sExtension = string.Empty;
            string sPath = string.Empty;
            string sSQL = string.Empty;
            string sCount = string.Empty;
            string[] sArrTemp = new string[2];
            string sFilesToCombine = string.Empty;
            DataSet oDSTag = new DataSet();
            CSecurity McSecurity = null;
            bool bCanCheckOut = false;
            bool bCanSendToWF = false;
            bool bCanFreeze = false;
            string sReturnMessage = string.Empty;
            string sMachineName = string.Empty;
            string sIPAddress = string.Empty;
            string[] sArrInputs = new string[1];
            string[] sArrOutputs = new string[1];
            string sOriginalFileName = string.Empty;
            string sCopyError = string.Empty;
            DataSet oDsCheckOut = new DataSet();
            cFileManager oFm;
            DataRow Item = null;
            DataSet oDsFilesToCopy = new DataSet();
            cDocument oCDcoument = new cDocument(ref oTools);
            frmCopyComplete frmCopyComplete1 = null;

            // VERSION_NO of the first row becomes the version part of the composed file name and
            // the VERSION_NO stored with the commenting record; it stays 0 when the table is null
            // or empty.
            int iRevNoToCopy = 0;
            if (oDtFileData != null)
            {
                if (oDtFileData.Rows.Count > 0)
                {
                    iRevNoToCopy =Convert.ToInt32( oDtFileData.Rows[0]["VERSION_NO"].ToString());
                }
            }
            // Joins DOC_INFO_ASSO to FILE_INDEX for the association named by the first row's
            // DOC_ID_ASSO; only the first returned row is read later, for LINK_OBJECT_ID and
            // ORIGINAL_F_NAME.
            sArrTemp[0] = "*, Select ASSOCIATION_TYPE, LINK_OBJECT_ID, ISNULL(LINK_OBJECT_TYPE,0) AS LINK_OBJECT_TYPE,LINK_OBJECT_INT_REV_NO, " +
                "DOC_INFO_ASSO.FILE_ID, ORIGINAL_F_NAME, FILE_TYPE From DOC_INFO_ASSO " +
                "  INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DOC_INFO_ASSO.FILE_ID Where DOC_ID_ASSO = " + oDtFileData.Rows[0]["DOC_ID_ASSO"].ToString();
            try
            {
                iRetVal = oTools.GetData(oTools.Native, sArrTemp, ref oDSTag, ref sReturnMessage);
                // GetData signals success with 1; any other code ends the method with -1 before
                // any copying starts.
                if (iRetVal != 1)
                {
                    return -1;
                }

                // An empty result also ends with -1; the M_6120 text is placed in sReturnMessage
                // only, so the caller's sMsg is left as it was.
                if (!(oDSTag != null && oDSTag.Tables != null && oDSTag.Tables.Count > 0 && oDSTag.Tables[0].Rows != null && oDSTag.Tables[0].Rows.Count > 0))
                {
                    iRetVal = -1;
                    sReturnMessage = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020092, true);
                    return -1;
                }
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                sReturnMessage = ex.Message;
                // Logging sits in its own try so that an error while logging still lets the method
                // return -1.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {

                }
                return -1;
            }

            try
            {

                try
                {
                    // Machine name and IP are best effort: a non-1 result or an exception leaves
                    // them blank, and the blank machine name is then what gets stored in
                    // DOCUMENT_COMMENTING.
                    if (oTools.GetMachineNameAndIp(ref sIPAddress, ref sMachineName, ref sReturnMessage) != 1)
                    {
                        sMachineName = "";
                        sIPAddress = "";
                    }
                }
                catch
                {

                }




                // A null or non-numeric LINK_OBJECT_ID makes Convert.ToInt32 throw, which lands in
                // the outer catch and is shown in a message box.
                ndocID = Convert.ToInt32(oDSTag.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                if (McSecurity == null) McSecurity = new CSecurity(ref oTools);

                // The first check asks for Update, workflow, collaboration and share access as one
                // combined flag set; the second asks only for Read.
                bCanCheckOut = McSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.None, ndocID, oTools.LoginName, CSecurity.SecurityAccess.Update |
                        CSecurity.SecurityAccess.Send_To_Workflow |
                        CSecurity.SecurityAccess.Adhoc_Collaboration |
                        CSecurity.SecurityAccess.Collaboration |
                        CSecurity.SecurityAccess.Share, ref sReturnMessage);

                bCanSendToWF = McSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.None, ndocID, oTools.LoginName, CSecurity.SecurityAccess.Read, ref sReturnMessage);
                // Either check passing is enough to continue. Both calls write sReturnMessage, so
                // when both fail sMsg receives the text left by the Read check.
                if (!bCanCheckOut && !bCanSendToWF)
                {
                    sMsg = sReturnMessage;
                    return -1;
                }


                // The Version_Copy schema supplies the INPUT_MAIN table that the loop fills; any
                // result other than Success aborts through the catch with sCopyError as the
                // message.
                if (oCDcoument.GetSchema_Document(NucleusEnumerators.Document.Operations.Version_Copy, ref oDsReformattedFile, ref sCopyError) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(sCopyError);
                }

                // PROCESS_ID numbers the requested files from 1 in row order, so three input rows
                // become process ids 1, 2 and 3.
                for (int i = 0; i < oDtFileData.Rows.Count; i++)
                {
                    Item = oDsReformattedFile.Tables["INPUT_MAIN"].NewRow();
                    Item["PROCESS_ID"] = i + 1;
                    Item["FILE_ID"] = oDtFileData.Rows[i]["FILE_ID"];
                    oDsReformattedFile.Tables["INPUT_MAIN"].Rows.Add(Item);
                }

                // AcceptChanges turns the new rows from Added into Unchanged before the dataset is
                // handed to CopyDocument.
                oDsReformattedFile.AcceptChanges();

                // eSuccess is a field, not a local. Only Failure aborts here, but the next two
                // checks also abort when the returned first table has no row or when CopyDocument
                // left any text in sCopyError, so a returned error text counts as failure too.
                eSuccess = oCDcoument.CopyDocument(ref oDsReformattedFile, ref sCopyError);
                if (eSuccess == NucleusEnumerators.ReturnCode_Nucleus.Failure)
                {
                    throw new Exception(sCopyError);
                }

                if (!(oDsReformattedFile != null && oDsReformattedFile.Tables.Count >= 1 && oDsReformattedFile.Tables[0].Rows.Count >= 1))
                {
                    throw new Exception(MsgManager.GetMessage("M_5971"));
                }

                if (sCopyError.Length > 0)
                {
                    throw new Exception(sCopyError);
                }
                // ShowDocumentDetails returns the folder with a trailing backslash, so plain
                // concatenation with the file name below yields a full path.
                sPath = ShowDocumentDetails(iDocID);
                string sExtention = Path.GetExtension(oDSTag.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString());

                string sTitle = Path.GetFileNameWithoutExtension(oDSTag.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim());
                string sRevNo = oDtFileData.Rows[0]["REV_NO_VALUE"].ToString().Trim();
                iCount = 0;

                // The dialog is configured but not displayed in this method; its FileName property
                // only carries the composed path into the extension check below.
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "All files (*.*)|*.*";
                sfd.OverwritePrompt = true;
                sfd.FileName = oDSTag.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                sfd.AddExtension = true;

                // Example: ORIGINAL_F_NAME "Plan.pdf", login "user1", REV_NO_VALUE "B" and
                // VERSION_NO 3 give "Plan_Comment_user1_B.3.pdf". This folder-less name is what
                // the PDF lookup below compares with ORIGINAL_F_NAME.
                string sFilenamewithExtension = sTitle + "_Comment_" + oTools.LoginName.ToString() + "_" + sRevNo + "." + iRevNoToCopy.ToString() + sExtention;


                // The same composed name prefixed with the resolved folder, e.g.
                // "C:\Work\Plan_Comment_user1_B.3.pdf".
                sfd.FileName = sPath + sTitle + "_Comment_" + oTools.LoginName.ToString() + "_" + sRevNo + "." + iRevNoToCopy.ToString() + sExtention;

                if (Path.HasExtension(sfd.FileName))
                    sPath = sfd.FileName;
                else
                    sPath = sfd.FileName + sExtention;

                string sFilename = Path.GetFileName(sPath);

                // FILE_URL of the first INPUT_MAIN row, as returned by CopyDocument, is the
                // download source when no matching PDF exists.
                sPathName = oDsReformattedFile.Tables["INPUT_MAIN"].Rows[0]["FILE_URL"].ToString();

                // TryParse leaves iFileID at 0 when FILE_ID is not numeric; the value goes to
                // DownloadFile unless the PDF lookup replaces it.
                int.TryParse(oDtFileData.Rows[0]["FILE_ID"].ToString(), out iFileID);

                string sError = string.Empty;
                DataSet dsGetFileId = new DataSet();
                // Looks for a PDF already associated with the document through ASSOCIATION_TYPE 1
                // whose stored name equals the composed name; both the ".PDF" and ".pdf" spellings
                // of FILE_TYPE are accepted.
                sArrTemp[0] = string.Format("*, SELECT FI.ORIGINAL_F_NAME,DIA.FILE_ID,DIA.CREATED_BY  FROM DOC_INFO_ASSO \r\n                                DIA INNER JOIN FILE_INDEX FI ON DIA.FILE_ID=FI.FILE_ID WHERE \r\n                                 DIA.LINK_OBJECT_ID={0} AND DIA.ASSOCIATION_TYPE=1 AND \r\n                                (FI.FILE_TYPE='.PDF' OR FI.FILE_TYPE='.pdf') and FI.ORIGINAL_F_NAME=N'{1}'", iDocID, oTools.CompileSQL(sFilenamewithExtension));
                // The return code is not checked; only whether a row came back decides between
                // copying and downloading.
                oTools.GetData(oTools.Native, sArrTemp, ref dsGetFileId, ref sError);
                // A match is copied by its own FILE_ID with FileManager.Copy, where a result below
                // 1 is a failure; otherwise cFileManager.DownloadFile must return exactly 1.
                // Either failure throws, so no commenting record is written.
                if (dsGetFileId != null && dsGetFileId.Tables.Count > 0 && dsGetFileId.Tables[0].Rows.Count > 0)
                {
                    iFileID = int.Parse(dsGetFileId.Tables[0].Rows[0]["FILE_ID"].ToString());
                    FileManager.FileManager fm1 = new FileManager.FileManager(ref oTools);
                    if (fm1.Copy(iFileID, sPath, ref sError, 0) < 1)
                        throw new Exception(sError);
                }
                else
                {
                    oFm = new cFileManager(ref oTools);
                    if (oFm.DownloadFile(sPathName, sPath, ref sCopyError, iFileID) != 1)
                    {
                        throw new Exception(sCopyError);
                    }
                }
                // The record is written only when the file really exists at sPath. The batch
                // deletes every earlier row for this login and document before inserting, so after
                // it runs the user holds one commenting row per document with path, machine name
                // and version.
                if (sPath.Length > 0)
                {
                    if (System.IO.File.Exists(sPath))
                    {
                        sArrInputs[0] = "DELETE FROM DOCUMENT_COMMENTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' AND IDOC_ID=" + iDocID.ToString() + " " +
                            "INSERT INTO DOCUMENT_COMMENTING (LOGIN_NAME, PATH, IDOC_ID, MACHINE_NAME,VERSION_NO) " +
                            " VALUES(" +
                            " N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + oTools.CompileSQL(sPath) + "'," + " " + iDocID.ToString() + ", N'" + oTools.CompileSQL(sMachineName) + "'," + iRevNoToCopy.ToString() +
                            "  )";
                        // This result is not checked; the following GetData overwrites iRetVal.
                        iRetVal = oTools.ExecuteSQL(oTools.Native, sArrInputs, ref sArrOutputs, ref sReturnMessage);
                    }
                }

                // SQL Server pads strings for equality comparisons, so the space before the
                // closing quote does not stop the login from matching.
                sArrTemp[0] = "*,Select S_COPY_OPT from USER_MSTR where LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName.Trim()) + " '";
                DataSet oDSAfterCopy = new DataSet();
                int ioption = -1;
                string sFileName1 = string.Empty;
                // A failed read returns its code directly, after the file has already been copied
                // and recorded, and without showing any dialog.
                iRetVal = oTools.GetData(oTools.Native, sArrTemp, ref oDSAfterCopy, ref sReturnMessage);
                if (iRetVal != 1)
                {
                    return iRetVal;
                }

                // With no user row nothing further happens. A blank S_COPY_OPT keeps ioption at
                // -1, which takes the default branch just like 0; a non-numeric value makes
                // Convert.ToInt32 throw into the catch below.
                if (oDSAfterCopy != null && oDSAfterCopy.Tables.Count > 0 && oDSAfterCopy.Tables[0].Rows.Count > 0)
                {
                    //copy option
                    if (oDSAfterCopy.Tables[0].Rows[0]["S_COPY_OPT"].ToString() != "")
                        ioption = Convert.ToInt32(oDSAfterCopy.Tables[0].Rows[0]["S_COPY_OPT"].ToString());
                    DocumentTools ObjDocTool = new DocumentTools(ref oTools);
                    // 0 and any unlisted value show the copy-complete dialog for sPath, 1 opens
                    // the file, 2 opens its folder and 3 does nothing further.
                    switch (ioption)
                    {
                        case 0:
                            // iCount is 0 and oDsFinalFormat is still null at this point; both are
                            // passed as they are.
                            frmCopyComplete frmCopyComplete2 = new frmCopyComplete(ref oTools, iCount, oDsFinalFormat, sPath);
                            frmCopyComplete2.ShowDialog();
                            break;
                        case 1:
                            ObjDocTool.OpenFile(sPath, ref sReturnMessage);
                            break;
                        case 2:
                            ObjDocTool.OpenFolder(sPath);
                            break;
                        case 3:
                            break;
                        default:
                            frmCopyComplete2 = new frmCopyComplete(ref oTools, iCount, oDsFinalFormat, sPath);
                            frmCopyComplete2.ShowDialog();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown after the association lookup ends here with a message box;
                // the method then returns whatever iRetVal held, for example 1 from the
                // association query when the copy or download throws.
                MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            return iRetVal;
        }

        /// <summary>
        /// Chooses the commenting mode from a cached setting and passes it back through iOperation.
        /// CACHE_VALUE is parsed as an OpenForCommentingOptions value, and a failed cache read or
        /// an empty result gives 0. sMsg is not touched, and on an exception iOperation keeps the
        /// value it had when the exception was raised.
        /// </summary>
        public void OpenComment(ref int iOperation, ref string sMsg)
        {
            int iRetVal = -1;
            string[] sarrSQL = new string[1];
            string sReturnMessage = string.Empty;
            DataSet dsCheckOut = new DataSet();
            string sOperation = string.Empty;
            cUtilities oUtilities = new cUtilities(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus iSuccess = NucleusEnumerators.ReturnCode_Nucleus.Failure;
            int iCacheOption = -1;
            int iCacheSequenceNo = -1;
            string sCategory = string.Empty;
            try
            {
                // This option and sequence pair, with an empty category, selects the cached entry
                // read here; only its first row is used.
                iCacheOption = 22;// cache option
                iCacheSequenceNo = 0;
                iSuccess = oUtilities.GetCacheDetails(ref dsCheckOut, iCacheOption, iCacheSequenceNo, sCategory, ref sReturnMessage);
                if (iSuccess == NucleusEnumerators.ReturnCode_Nucleus.Success)
                {

                    if (dsCheckOut != null && dsCheckOut.Tables.Count > 0 && dsCheckOut.Tables[0].Rows.Count > 0)
                    {
                        sOperation = dsCheckOut.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        // Enum.Parse accepts a member name or its numeric text; text matching
                        // neither throws and is reported by the catch, leaving iOperation
                        // unchanged.
                        iOperation = (int)Enum.Parse(typeof(NucleusEnumerators.Utilities.OpenForCommentingOptions), sOperation);
                    }
                    else {
                        iOperation = 0; //specter option
                    }
                }
                else
                {
                    iOperation = 0; //specter option
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                try
                {
                    // Logging has its own try so an error while logging cannot escape after the
                    // message box has been shown.
                    oTools.ErrorLog(ex.ToString(), ex.Message, string.Empty, "CachedOperationForTaskDoubleClick", "WorkBreakDown");
                }
                catch
                {
                }

            }

        }

        /// <summary>
        /// Marks every cross-reference row with CAN_OVERWRITE 1 and passes copy failures between
        /// each INPUT_MAIN row and its XREF_DETAILS rows, matched by PROCESS_ID. It then merges the
        /// cross-reference rows into INPUT_MAIN keyed on FILE_ID. Returns 1 on success, or -1 with
        /// the exception text in sError, which includes the case of a missing table or column named
        /// here.
        /// </summary>
        private int CopyOutXrefs(ref DataSet oDsXrefs, ref string sError)
        {
            DataRow[] drXref = null;
            DataRow[] drCanCopy = null;
            int iProcessID = -1;
            int iRetVal = -1;
            try
            {
                // CAN_OVERWRITE is added as an int column to either table when missing, so the
                // writes below and the merge projection always find it.
                if (!oDsXrefs.Tables["INPUT_MAIN"].Columns.Contains("CAN_OVERWRITE"))
                {
                    oDsXrefs.Tables["INPUT_MAIN"].Columns.Add("CAN_OVERWRITE", typeof(int));
                }
                if (!oDsXrefs.Tables["XREF_DETAILS"].Columns.Contains("CAN_OVERWRITE"))
                {
                    oDsXrefs.Tables["XREF_DETAILS"].Columns.Add("CAN_OVERWRITE", typeof(int));
                }
                for (int row_count = 0; row_count < oDsXrefs.Tables["INPUT_MAIN"].Rows.Count; row_count++)
                {
                    // A PROCESS_ID that is not numeric yields 0, so both filters then select rows
                    // with PROCESS_ID 0.
                    int.TryParse(oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["PROCESS_ID"].ToString(), out  iProcessID);
                    drXref = oDsXrefs.Tables["XREF_DETAILS"].Select("PROCESS_ID = " + iProcessID.ToString());
                    // drCanCopy holds only this process's cross-reference rows whose status and
                    // CAN_COPY are both 1; comparing its length with drXref shows whether any
                    // child cannot be copied.
                    drCanCopy = oDsXrefs.Tables["XREF_DETAILS"].Select("PROCESS_ID = " + iProcessID.ToString() + "AND _PROCESS_STATUS_ = 1 AND CAN_COPY = 1");
                    if (drXref != null)
                    {
                        for (int i = 0; i < drXref.Length; i++)
                        {
                            drXref[i]["CAN_OVERWRITE"] = 1;
                        }
                    }
                    // A parent whose PROCESS_ID text is "-1" gets CAN_OVERWRITE 1, and each of its
                    // cross-reference rows gets "Cannot copy the parent document", appended with
                    // no separator to any existing message.
                    if (oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["PROCESS_ID"].ToString().Equals("-1"))
                    {
                        if (drXref != null && drXref.Length > 0)
                        {
                            oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["CAN_OVERWRITE"] = 1;
                            for (int j = 0; j < drXref.Length; j++)
                            {
                                if (drXref[j]["_NUCLEUS_ERROR_MESSAGE_"].ToString().Length > 0)
                                {
                                    drXref[j]["_NUCLEUS_ERROR_MESSAGE_"] = drXref[j]["_NUCLEUS_ERROR_MESSAGE_"].ToString() + "Cannot copy the parent document";
                                }
                                else
                                {
                                    drXref[j]["_NUCLEUS_ERROR_MESSAGE_"] = "Cannot copy the parent document";
                                }
                            }
                        }
                        else
                        {
                            // Rows without cross-references are left untouched in both branches.
                            continue;
                        }
                    }
                    else
                    {
                        if (drXref != null && drXref.Length > 0)
                        {
                            oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["CAN_OVERWRITE"] = 1;
                            if (drCanCopy != null)
                            {
                                // Example: four cross-reference rows of which three are copyable.
                                // The parent gets status -1 and ";Cannot copy the child files", or
                                // the bare text if it had no message, and each of the three
                                // copyable rows gets "Cannot copy some of the childs of the
                                // parent". When all four are copyable only CAN_OVERWRITE changes.
                                if (drXref.Length != drCanCopy.Length)
                                {
                                    oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["_PROCESS_STATUS_"] = -1;
                                    if (oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["_NUCLEUS_ERROR_MESSAGE_"].ToString().Length > 0)
                                    {
                                        oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["_NUCLEUS_ERROR_MESSAGE_"] = oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["_NUCLEUS_ERROR_MESSAGE_"].ToString() + ";Cannot copy the child files";
                                    }
                                    else
                                    {
                                        oDsXrefs.Tables["INPUT_MAIN"].Rows[row_count]["_NUCLEUS_ERROR_MESSAGE_"] = "Cannot copy the child files";
                                    }

                                    for (int j = 0; j < drCanCopy.Length; j++)
                                    {
                                        if (drCanCopy[j]["_NUCLEUS_ERROR_MESSAGE_"].ToString().Length > 0)
                                        {
                                            drCanCopy[j]["_NUCLEUS_ERROR_MESSAGE_"] = drCanCopy[j]["_NUCLEUS_ERROR_MESSAGE_"].ToString() + "Cannot copy some of the childs of the parent";
                                        }
                                        else
                                        {
                                            drCanCopy[j]["_NUCLEUS_ERROR_MESSAGE_"] = "Cannot copy some of the childs of the parent";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                oDsXrefs.AcceptChanges();
                // Making FILE_ID the primary key lets Merge match incoming rows to existing
                // INPUT_MAIN rows by FILE_ID and overwrite them, while rows with a new FILE_ID are
                // appended; setting the key throws if INPUT_MAIN holds duplicate or null FILE_IDs.
                oDsXrefs.Tables["INPUT_MAIN"].PrimaryKey = new DataColumn[] { oDsXrefs.Tables["INPUT_MAIN"].Columns["FILE_ID"] };
                // ToTable with distinct false keeps every XREF_DETAILS row with only the listed
                // columns; columns such as CAN_COPY or FILE_URL that INPUT_MAIN lacks are added to
                // it by Merge's default schema handling.
                oDsXrefs.Tables["INPUT_MAIN"].Merge(new DataView(oDsXrefs.Tables["XREF_DETAILS"]).ToTable(false, new string[] { "FILE_ID", "ORIGINAL_F_NAME", "PROCESS_ID", "_PROCESS_STATUS_", "_NUCLEUS_ERROR_MESSAGE_", "CAN_OVERWRITE", "CAN_COPY", "FILE_URL" }));
                iRetVal = 1;

            }
            catch (Exception ex)
            {
                iRetVal = -1;
                sError = ex.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// This function will check for the copied files. If there is already a filename existing in the
        /// target folder it will rename it with a next copy count of the file.
        /// Eg: For Index_0001, there is already a file existing in the folder then it will be renamed as Index_0001_001.extension.
        /// </summary>
        private void setName(ref string sPathName, ref string sOriginalFileName, ref int iCopy)
        {
            string sFileNameWithoutExt = string.Empty;
            string sOrginalFileExt = string.Empty;
            string sPathFileName = string.Empty;
            try
            {
                sFileNameWithoutExt = Path.GetFileNameWithoutExtension(sPathName);
                sOrginalFileExt = Path.GetExtension(sPathName);
                // The new name keeps the extension of the current path but swaps its base name for
                // sOriginalFileName plus the counter padded to three digits; PadLeft never
                // truncates, so 1000 stays "1000". Example: "C:\out\Plan.dwg" with original "Plan"
                // and iCopy 1 gives "C:\out\Plan_001.dwg".
                sPathFileName = sOriginalFileName + "_" + iCopy.ToString().PadLeft(3, '0') + sOrginalFileExt;


                // The folder part is cut at the last backslash and keeps that backslash; when the
                // only backslash is at index 0, or there is none, sPathName stays whole.
                int iPos = sPathName.LastIndexOf("\\");
                if (iPos > 0)
                    sPathName = sPathName.Substring(0, iPos + 1);

                sPathName = Path.Combine(sPathName, sPathFileName);
                //combined.
                FileInfo fI = new FileInfo(sPathName);
                // When the name is taken the counter grows and the method recurses on the new
                // path, whose folder and extension are unchanged, so "Plan_001.dwg" is followed by
                // "Plan_002.dwg". The final path and counter return through the ref parameters,
                // and any exception is swallowed, leaving sPathName at its last assigned value.
                if (fI.Exists)
                {
                    //rename file.
                    iCopy = iCopy + 1;
                    setName(ref   sPathName, ref sOriginalFileName, ref iCopy);
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #region Tooltip
        /// <summary>
        /// Resolves the folder that receives a working copy of document iDocID and returns it with
        /// a trailing backslash, normalized by Path.GetFullPath. An existing user default checkout
        /// path wins; otherwise the validated common xref location is used. Only when both give
        /// nothing are the source location, then the link file location or, with no link row and
        /// CHECKOUT_TO_SOURCE 1, the source location tried, with local user app data as the last
        /// fallback. An empty string comes back when the user row cannot be read or when common
        /// path validation fails with a message.
        /// </summary>
        public string ShowDocumentDetails(int iDocID)
        {
            int iRetVal = -1;
            int iOrderID = -1;
            string sPath = "";
            string sReturnPath = "";
            string sPathName = "";
            string[] sarrSQL = new string[3] { String.Empty, String.Empty, String.Empty };
            string[] sarrOut = null;
            DataSet Ds = new DataSet();
            DataSet Ds1 = new DataSet();
            string sReturnMessage = string.Empty;
            string sMessage = string.Empty;
            string sLink = string.Empty;
            // Shows a status text and a wait cursor; each return outside the catch resets both
            // first.
            oTools.Msg("Reading document details...");
            Cursor.Current = Cursors.WaitCursor;
            string sCheckOutPath = string.Empty;
            int iCheckOutToSource = 0;
            int iInt_Project = 0;
            int iOrder = 0;
            bool bIsPackageAvailable = false;
            bool bStatus = false;
            string sCommonXrefLoc = string.Empty;
            string sMessageDesc = string.Empty;
            // A second DocumentTools sharing the same oTools supplies ValidateCommonCheckoutPath
            // below.
            DocumentTools ObjResourceReservationMgr = new DocumentTools(ref oTools);
            StringBuilder sbQuery = new StringBuilder();
            DataSet dsDocDetails = new DataSet();
            string[] sArrSql = new string[1] { String.Empty };

            try
            {
                // GENO_KEY and ORDER_ID feed ValidateCommonCheckoutPath; they stay 0 when the
                // document row is missing or the values are not numeric.
                sArrSql[0] = "*, SELECT GENO_KEY,ORDER_ID FROM DOC_INFO  WHERE IDOC_ID = " + iDocID.ToString();
                iRetVal = oTools.GetData(oTools.Native, sArrSql, ref dsDocDetails, ref sReturnMessage);
                if (dsDocDetails != null && dsDocDetails.Tables.Count > 0 && dsDocDetails.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(dsDocDetails.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iInt_Project);
                    int.TryParse(dsDocDetails.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iOrder);
                }

                sarrSQL[0] = "*, Select DEFAULT_CHECK_OUT_PATH, COMMON_XREF_LOCATION From USER_MSTR Where LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                sbQuery.Append(" *,IF EXISTS(SELECT * FROM ORDER_MASTER WHERE ORDER_ID = '-1') ");
                sbQuery.Append(" BEGIN ");
                sbQuery.Append(" SELECT ");
                sbQuery.Append(" DLT.ASSOCIATED_APPLICATION,  ");
                sbQuery.Append(" FI.FILE_TYPE ");
                sbQuery.Append(" FROM  ");
                sbQuery.Append(" DOC_INFO DI  ");
                sbQuery.Append(" INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID   ");
                sbQuery.Append(" INNER JOIN DOC_LINK_TYPES DLT ON FI.FILE_TYPE = DLT.EXTENSION  ");
                sbQuery.Append(" INNER JOIN ORDER_DOC_LINK_TYPES ODLT ON DLT.LINK_TYPE_ID = ODLT.LINK_TYPE_ID ");
                sbQuery.Append(" WHERE ODLT.ORDER_ID = '-1' AND ODLT.ALLOW_LINKING = 1 AND DI.IDOC_ID =  " + iDocID.ToString());
                sbQuery.Append(" END ");
                sbQuery.Append(" ELSE ");
                sbQuery.Append(" BEGIN ");
                sbQuery.Append(" SELECT  ");
                sbQuery.Append(" DOC_LINK_TYPES.ASSOCIATED_APPLICATION, ");
                sbQuery.Append(" FI.FILE_TYPE ");
                sbQuery.Append(" FROM  ");
                sbQuery.Append(" DOC_INFO DI  ");
                sbQuery.Append(" INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID   ");
                sbQuery.Append(" INNER JOIN DOC_LINK_TYPES ON FI.FILE_TYPE = DOC_LINK_TYPES.EXTENSION  ");
                sbQuery.Append(" WHERE DOC_LINK_TYPES.ALLOW_LINKING = 1 AND \tDI.IDOC_ID = " + iDocID.ToString());
                sbQuery.Append(" END ");


                sarrSQL[1] = sbQuery.ToString();
                sarrSQL[2] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_LINKS WHERE X_IDOC_ID = " + iDocID.ToString();
                // The three statements run in one GetData call; table 0 holds the user's
                // DEFAULT_CHECK_OUT_PATH and COMMON_XREF_LOCATION.
                iRetVal = oTools.GetData(oTools.Native, sarrSQL, ref Ds, ref sReturnMessage);
                // A failed read or a missing user row returns the still-empty path after resetting
                // status and cursor.
                if (iRetVal != 1 || Ds.Tables.Count == 0 || Ds.Tables[0].Rows.Count == 0)
                {
                    oTools.Msg();
                    Cursor.Current = Cursors.Default;
                    return sReturnPath;
                }

                // The common path is validated only when the default path is null, blank or not an
                // existing directory.
                if ((Ds.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"] != DBNull.Value) && (Ds.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString().Trim().Length > 0) && (Directory.Exists(Ds.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString())))
                {
                    //do nothing
                }
                else
                {
                    // A -1 result with a message ends the method; -1 without a message falls
                    // through and leaves the path unset. A result of 1 with an existing
                    // COMMON_XREF_LOCATION sets the path.
                    iRetVal = ObjResourceReservationMgr.ValidateCommonCheckoutPath(iInt_Project, iOrder, ref bIsPackageAvailable, ref bStatus, ref sCommonXrefLoc, ref sMessageDesc, -1, -1, "");
                    if (iRetVal == -1)
                    {
                        if (sMessageDesc.Length > 0)
                        {
                            // The status message and wait cursor are reset before the message
                            // is shown, and the path found so far is returned.
                            if (sReturnPath.Length > 0)
                                sReturnPath = Path.GetFullPath(sReturnPath);
                            oTools.Msg();
                            Cursor.Current = Cursors.Default;
                            MessageBox.Show(sMessageDesc, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return sReturnPath;
                        }

                    }
                    if (iRetVal == 1)
                    {
                        if (sCommonXrefLoc.Length > 0)
                        {
                            if (System.IO.Directory.Exists(sCommonXrefLoc))
                            {
                                sPathName = oTools.RemoveIllegalCharacters_In_FileNames(sPathName);
                                // The common location gets a backslash appended here; the default
                                // path checked next can still replace it.
                                sReturnPath = sCommonXrefLoc + @"\";
                            }
                        }
                    }
                }

                // This block runs after the common-location step, so an existing default checkout
                // directory overrides the common location.
                if ((Ds.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"] != DBNull.Value))
                {
                    if ((Ds.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString().Trim().Length > 0))
                    {
                        if (Directory.Exists(Ds.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString()))
                        {
                            sReturnPath = Ds.Tables[0].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString();
                        }

                    }
                    if (!sReturnPath.Equals(String.Empty))
                    {
                        if (!sReturnPath[sReturnPath.Length - 1].ToString().Trim().Equals(@"\"))
                            if (Directory.Exists(sReturnPath))
                                sCheckOutPath = sReturnPath + @"\";
                            else
                            {
                                if (Directory.Exists(sReturnPath))
                                    sCheckOutPath = sReturnPath;
                            }
                    }
                }
                // The document-based lookups below run only when neither the user default nor the
                // common location produced a folder.
                if (sReturnPath.Length == 0)
                {

                    sbQuery = new StringBuilder();
                    sarrSQL = new string[1] { String.Empty };

                    sbQuery.Append(" *,IF EXISTS(SELECT * FROM ORDER_MASTER WHERE ORDER_ID = '-1') ");
                    sbQuery.Append(" BEGIN ");
                    sbQuery.Append(" SELECT   ");
                    sbQuery.Append(" SOURCE_LOCATION , ");
                    sbQuery.Append(" ORIGINAL_F_NAME,  ");
                    sbQuery.Append(" ODLT.ALLOW_LINKING ");
                    sbQuery.Append(" FROM  ");
                    sbQuery.Append(" DOC_INFO DI  ");
                    sbQuery.Append(" INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID   ");
                    sbQuery.Append(" LEFT JOIN DOC_LINK_TYPES DLT ON DLT.EXTENSION = FI.FILE_TYPE ");
                    sbQuery.Append(" INNER JOIN ORDER_DOC_LINK_TYPES ODLT ON DLT.LINK_TYPE_ID = ODLT.LINK_TYPE_ID ");
                    sbQuery.Append(" WHERE ODLT.ORDER_ID = '-1' AND DI.IDOC_ID = " + iDocID.ToString());
                    sbQuery.Append(" END ");
                    sbQuery.Append(" ELSE ");
                    sbQuery.Append(" BEGIN ");
                    sbQuery.Append(" SELECT   ");
                    sbQuery.Append(" SOURCE_LOCATION , ");
                    sbQuery.Append(" ORIGINAL_F_NAME,  ");
                    sbQuery.Append(" DLT.ALLOW_LINKING  ");
                    sbQuery.Append(" FROM  ");
                    sbQuery.Append(" DOC_INFO DI  ");
                    sbQuery.Append(" INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID   ");
                    sbQuery.Append(" LEFT JOIN DOC_LINK_TYPES DLT ON DLT.EXTENSION = FI.FILE_TYPE WHERE DI.IDOC_ID = " + iDocID.ToString());
                    sbQuery.Append(" END ");
                    sarrSQL[0] = sbQuery.ToString();

                    if (oTools.GetData(oTools.Native, sarrSQL, ref Ds, ref sReturnMessage) == 1)
                    {
                        if (Ds != null && Ds.Tables.Count > 0 && Ds.Tables[0].Rows.Count > 0)
                        {
                            // ALLOW_LINKING is compared as the text "1", and the folder is taken
                            // from the stored file path: SOURCE_LOCATION "D:\proj\a.dwg" gives
                            // "D:\proj\". A folder that no longer exists is ignored.
                            if (Ds.Tables[0].Rows[0]["ALLOW_LINKING"].ToString().Equals("1"))
                            {
                                if (Ds.Tables[0].Rows[0]["SOURCE_LOCATION"] != DBNull.Value)
                                {
                                    if (Ds.Tables[0].Rows[0]["SOURCE_LOCATION"].ToString() != "")
                                    {
                                        sLink = Ds.Tables[0].Rows[0]["SOURCE_LOCATION"].ToString();
                                        sPath = Path.GetDirectoryName(sLink.Trim());
                                        if (Directory.Exists(sPath))
                                        {
                                            sReturnPath = sPath;
                                            if (!sReturnPath[sReturnPath.Length - 1].ToString().Trim().Equals(@"\"))
                                                sReturnPath = sReturnPath + @"\";
                                        }
                                    }
                                }
                            }
                        }
                    }

                    sbQuery = new StringBuilder();
                    // Statement 0 takes the first non-empty LINK_FILE_LOCATION of links pointing
                    // at this document through X_IDOC_ID; statement 1 repeats the source query and
                    // statement 2 reads CHECKOUT_TO_SOURCE, read below as tables 0, 1 and 2 of
                    // Ds1.
                    sarrSQL = new string[3] { " *,SELECT TOP 1 DILL.LINK_FILE_LOCATION FROM  DOC_INFO_LINKS_LOCATIONS DILL INNER JOIN DOC_INFO_LINKS DIL " + 
                        " ON DILL.IDOC_ID=DIL.IDOC_ID AND DILL.INT_REV_NO=DIL.INT_REV_NO " + 
                        " WHERE X_IDOC_ID = " + iDocID.ToString() + 
                        " AND DILL.LINK_FILE_LOCATION <>'' AND LINK_FILE_NAME= N'" + oTools.CompileSQL(sPathName) + "'", String.Empty, String.Empty};

                    sbQuery.Append(" *,IF EXISTS(SELECT * FROM ORDER_MASTER WHERE ORDER_ID = '-1') ");
                    sbQuery.Append(" BEGIN ");
                    sbQuery.Append(" SELECT   ");
                    sbQuery.Append(" SOURCE_LOCATION , ");
                    sbQuery.Append(" ORIGINAL_F_NAME,  ");
                    sbQuery.Append(" ODLT.ALLOW_LINKING ");
                    sbQuery.Append(" FROM  ");
                    sbQuery.Append(" DOC_INFO DI  ");
                    sbQuery.Append(" INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID   ");
                    sbQuery.Append(" LEFT JOIN DOC_LINK_TYPES DLT ON DLT.EXTENSION = FI.FILE_TYPE ");
                    sbQuery.Append(" INNER JOIN ORDER_DOC_LINK_TYPES ODLT ON DLT.LINK_TYPE_ID = ODLT.LINK_TYPE_ID ");
                    sbQuery.Append(" WHERE ODLT.ORDER_ID = '-1' AND DI.IDOC_ID = " + iDocID.ToString());
                    sbQuery.Append(" END ");
                    sbQuery.Append(" ELSE ");
                    sbQuery.Append(" BEGIN ");
                    sbQuery.Append(" SELECT   ");
                    sbQuery.Append(" SOURCE_LOCATION , ");
                    sbQuery.Append(" ORIGINAL_F_NAME,  ");
                    sbQuery.Append(" DLT.ALLOW_LINKING  ");
                    sbQuery.Append(" FROM  ");
                    sbQuery.Append(" DOC_INFO DI  ");
                    sbQuery.Append(" INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID   ");
                    sbQuery.Append(" LEFT JOIN DOC_LINK_TYPES DLT ON DLT.EXTENSION = FI.FILE_TYPE WHERE DI.IDOC_ID = " + iDocID.ToString());
                    sbQuery.Append(" END ");
                    sarrSQL[1] = sbQuery.ToString();
                    sarrSQL[2] = "*, SELECT CHECKOUT_TO_SOURCE FROM SYS_CONFIG";

                    // This batch runs even when the source query above already found a folder, so
                    // an existing link folder, or one of the source fallbacks below, can replace
                    // it.
                    if (oTools.GetData(oTools.Native, sarrSQL, ref Ds1, ref sReturnMessage) == 1)
                    {
                        if (Ds1 != null && Ds1.Tables.Count > 0)
                        {
                            if (Ds1.Tables[0].Rows.Count > 0)
                            {
                                sLink = Ds1.Tables[0].Rows[0]["LINK_FILE_LOCATION"].ToString();
                                sPath = Path.GetDirectoryName(sLink.Trim());

                                if (Directory.Exists(sPath))
                                {
                                    sReturnPath = sPath;
                                    if (!sReturnPath[sReturnPath.Length - 1].ToString().Trim().Equals(@"\"))
                                        sReturnPath = sReturnPath + @"\";
                                }
                                else
                                {
                                    // When the link folder is missing, table 1's source folder is
                                    // used only if ORIGINAL_F_NAME differs from the document id as
                                    // text and linking is allowed.
                                    if (Ds1.Tables[1].Rows.Count > 0)
                                    {
                                        if (Ds1.Tables[1].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim() != iDocID.ToString())
                                        {
                                            if (Ds1.Tables[1].Rows[0]["ALLOW_LINKING"].ToString().Equals("1"))
                                            {
                                                if (Ds1.Tables[1].Rows[0]["SOURCE_LOCATION"] != DBNull.Value)
                                                {
                                                    if (Ds1.Tables[1].Rows[0]["SOURCE_LOCATION"].ToString() != "")
                                                    {
                                                        sLink = Ds1.Tables[1].Rows[0]["SOURCE_LOCATION"].ToString();
                                                        sPath = Path.GetDirectoryName(sLink.Trim());
                                                        if (Directory.Exists(sPath))
                                                        {
                                                            sReturnPath = sPath;
                                                            if (!sReturnPath[sReturnPath.Length - 1].ToString().Trim().Equals(@"\"))
                                                                sReturnPath = sReturnPath + @"\";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (Ds1.Tables.Count > 2 && Ds1.Tables[1].Rows.Count > 0 && Ds1.Tables[2].Rows.Count > 0)
                            {
                                // Reached only when no link row came back; a missing or
                                // non-numeric CHECKOUT_TO_SOURCE parses as 0 and skips this
                                // fallback.
                                int.TryParse(Ds1.Tables[2].Rows[0]["CHECKOUT_TO_SOURCE"].ToString(), out iCheckOutToSource);
                                if (iCheckOutToSource == 1)
                                {
                                    if (Ds1.Tables[1].Rows[0]["SOURCE_LOCATION"] != DBNull.Value)
                                    {
                                        if (Ds1.Tables[1].Rows[0]["SOURCE_LOCATION"].ToString() != "")
                                        {
                                            sLink = Ds1.Tables[1].Rows[0]["SOURCE_LOCATION"].ToString();
                                            sPath = Path.GetDirectoryName(sLink.Trim());
                                            if (Directory.Exists(sPath))
                                            {
                                                sReturnPath = sPath;
                                                if (!sReturnPath[sReturnPath.Length - 1].ToString().Trim().Equals(@"\"))
                                                    sReturnPath = sReturnPath + @"\";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Whatever was found gets a trailing backslash; when nothing was found, the local
                // user app data path is used instead.
                if (!sReturnPath.Equals(String.Empty))
                {
                    if (!sReturnPath[sReturnPath.Length - 1].ToString().Trim().Equals(@"\"))
                        sReturnPath = sReturnPath + @"\";
                }
                else
                {
                    sReturnPath = oTools.LocalUserAppDataPath;
                    if (!sReturnPath[sReturnPath.Length - 1].ToString().Trim().Equals(@"\"))
                        sReturnPath = sReturnPath + @"\";
                }
                // GetFullPath normalizes the result, resolving a relative path against the current
                // directory.
                sReturnPath = Path.GetFullPath(sReturnPath);
            }
            catch
            {
                // On any exception the path found so far is normalized and returned, without the
                // status and cursor reset done at the end.
                sReturnPath = Path.GetFullPath(sReturnPath);
                return sReturnPath;

            }
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return sReturnPath;

        }
        #endregion
    }
}

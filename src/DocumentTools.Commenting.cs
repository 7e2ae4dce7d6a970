/*
 * Copies a document's files from the store to the local machine so a user can comment on them,
 * then records where the copy landed. OpenDocForCommenting reads file names, composition and the
 * user's copy preference in one batched query, asks the cDocument gateway which files may be
 * copied, and then takes one of three routes: a set of files downloaded into a chosen folder, a
 * single file saved under a derived comment name, or a zip that is downloaded and extracted. A
 * DOCUMENT_COMMENTING row keyed by login and document is replaced only when something actually
 * reached disk. Rows the gateway refused, or that failed to download, are gathered into an error
 * table and shown through a help window or frmCopyComplete, depending on the gateway result and
 * the stored preference.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using WMsg;
using Nucleus_GateWay;
using FileManager;
using System.IO;
using System.Resources;

#endregion
namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Copies the given files out for commenting and records the session. Returns 1 only when
        /// every row copied cleanly; a failed or refused step returns -1 or the failing step's code.
        /// Exceptions are shown in a message box and not rethrown.
        /// </summary>
        public int OpenDocForCommenting(DataTable oDtFileData, int iDocID, ref string sMsg)
        {
           
            // Starts at -1 so an early exit reports failure. GetData, UnZipFolder, ExecuteSQL and
            // CreateErrorTable each overwrite it later, so the value finally returned is whichever
            // of those steps ran last, unless the all-clear branch forces it to 1.
            int iRv = -1;
            // Handed to frmCopyComplete. It stays 1 on every route except the plain single-file
            // save, which sets it to 0.
            int IsCreateDcmFolder = 1;
            // Receives FILE_COMPOSITION from the first query row. A value of 0 selects the plain
            // single-file save and 1 selects download-and-unzip; any other value runs neither
            // single-file branch.
            int iFile = 0;
            int iUserView = -1;
            int iFileID = -1;
            DataSet dsReturn = null;
            DataSet dsError = null;
            DataSet dsErrorMsg = null;
            string desknewFileURL = string.Empty;
            string sFolderPath = string.Empty;
            string filePath = string.Empty;
            string filename = string.Empty;
            string sMsg1 = string.Empty;
            // The two statements go out in one GetData call, so dsReturn gets Tables[0] with the
            // file rows and Tables[1] with the S_COPY_OPT preference. The array is reused for the
            // filter query and later replaced by a one-element array for the error lookup.
            string[] sqlText = new string[2];
            string sql = string.Empty;
            string sMachineName = string.Empty;
            string sIp = string.Empty;
            string[] sqlText2 = new string[1];
            string[] sFilePath = new string[1];
            frmCopyComplete oFrmCopy = null;
            int iVersionNo = 0;

            try
            {
                // FILE_ID values become a comma list that is spliced into the IN clauses below,
                // e.g. ids 12 and 15 give "12,15". Field<int> needs the column to hold int values.
                int[] iArray = (from row in oDtFileData.AsEnumerable() select row.Field<int>("FILE_ID")).ToArray();
                string sResult = string.Join(",", iArray);
                if (oDtFileData != null && oDtFileData.Rows.Count > 0)
                {
                    // VERSION_NO is taken from the first row only. It feeds both the comment file
                    // name and the DOCUMENT_COMMENTING row.
                    iVersionNo = Convert.ToInt32(oDtFileData.Rows[0]["VERSION_NO"].ToString());
                }
                // With several rows, only DOC_INFO and DOC_INFO_ASSO are joined. A single row also
                // searches DOC_INFO_VER and DOC_INFO_REV, so an older version or revision still
                // resolves, and associated files come back with FILE_COMPOSITION forced to NULL.
                if (oDtFileData != null && oDtFileData.Rows.Count > 1)
                {
                    sqlText[0] = @"*, SELECT FI.FILE_ID,FI.ORIGINAL_F_NAME,FILE_COMPOSITION,FI.FILE_TYPE FROM FILE_INDEX FI LEFT JOIN DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID LEFT JOIN DOC_INFO_ASSO DIA 
                            ON FI.FILE_ID = DIA.FILE_ID WHERE FI.FILE_ID IN ( " + sResult + ")";
                }
                else
                {
                    sqlText[0] = @"*, SELECT FI.FILE_ID,FI.ORIGINAL_F_NAME,FILE_COMPOSITION,FI.FILE_TYPE FROM FILE_INDEX FI LEFT JOIN DOC_INFO_VER DIV ON FI.FILE_ID = DIV.FILE_ID WHERE FI.FILE_ID IN (" + sResult + @")AND FILE_COMPOSITION IS NOT NULL UNION 
                    SELECT FI.FILE_ID,FI.ORIGINAL_F_NAME,FILE_COMPOSITION,FI.FILE_TYPE FROM FILE_INDEX FI LEFT JOIN DOC_INFO_REV DIR ON FI.FILE_ID = DIR.FILE_ID WHERE FI.FILE_ID IN ( " + sResult + @")AND FILE_COMPOSITION IS NOT NULL UNION 
                    SELECT FI.FILE_ID,FI.ORIGINAL_F_NAME,FILE_COMPOSITION,FI.FILE_TYPE FROM FILE_INDEX FI LEFT JOIN DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE FI.FILE_ID IN (" + sResult + @")AND FILE_COMPOSITION IS NOT NULL UNION 
                    SELECT FI.FILE_ID,FI.ORIGINAL_F_NAME,FILE_COMPOSITION=NULL,FI.FILE_TYPE FROM FILE_INDEX FI INNER JOIN DOC_INFO_ASSO DIA ON FI.FILE_ID = DIA.FILE_ID WHERE FI.FILE_ID IN (" + sResult + @")";
                }
                sqlText[1] = "*,SELECT S_COPY_OPT FROM USER_MSTR WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName.Trim()) + " '";
                // A failed read is shown to the user and its code returned unchanged, before any
                // gateway call or file work.
                iRv = oTools.GetData(oTools.Native, sqlText, ref dsReturn, ref sMsg1);
                if (iRv != 1)
                {
                    MessageBox.Show(sMsg1, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return iRv;
                }
                try
                {
                    // The machine lookup is best effort: a non-1 result blanks both values and any
                    // exception is swallowed. sIp may therefore be empty when it is written to
                    // MACHINE_NAME below.
                    if (oTools.GetMachineNameAndIp(ref sMachineName, ref sIp, ref sMsg1) != 1)
                    {
                        sMachineName = "";
                        sIp = "";
                    }
                }
                catch
                {
                }

                int iUsertype = -1;
                DataSet dsUserSettings = new DataSet();
                string strMsg = string.Empty;
                string strItemNo = string.Empty;
                string strError = string.Empty;
                string strComplete = string.Empty;
                string strErrorMsg = string.Empty;
                DataSet dsToCopy = new DataSet();
                DataSet dsCopyOut = null;

                DataRow dRow = null;
                Nucleus_GateWay.cDocument oCDocument = new cDocument(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus Rtn = NucleusEnumerators.ReturnCode_Nucleus.Failure;
                
                // The gateway supplies an empty CopyDocument schema. Its INPUT_MAIN table is
                // filled below with one row per file, and CopyDocument hands it back with the
                // columns later steps read, such as _PROCESS_STATUS_, CAN_COPY and FILE_URL.
                if (oCDocument.GetSchema_Document(NucleusEnumerators.Document.Operations.CopyDocument, ref dsToCopy, ref strMsg) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(strMsg);
                }

                // Only a single-file request goes through ValidateCopyFileToLocalServer. A -1 from
                // it ends the method with no message and nothing copied.
                if (oDtFileData.Rows.Count == 1)
                {
                    int vfileid = 0;
                    int.TryParse(oDtFileData.Rows[0]["FILE_ID"].ToString(), out vfileid);

                    if (oTools.ValidateCopyFileToLocalServer(vfileid) == -1)
                    {
                        return -1;
                    }
                }

                // PROCESS_ID numbers the request rows from 1 in the caller's row order, e.g. three
                // files get 1, 2 and 3.
                for (int i = 0; i < oDtFileData.Rows.Count; i++)
                {
                    dRow = dsToCopy.Tables["INPUT_MAIN"].NewRow();
                    dRow["PROCESS_ID"] = i + 1;
                    dRow["FILE_ID"] = oDtFileData.Rows[i]["FILE_ID"];
                    dsToCopy.Tables["INPUT_MAIN"].Rows.Add(dRow);
                }

                dsToCopy.AcceptChanges();
                Rtn = oCDocument.CopyDocument(ref dsToCopy, ref strMsg);
                // Only Failure throws here. A Warning result continues, and Rtn is consulted again
                // at the end to choose which error window appears.
                if (Rtn == NucleusEnumerators.ReturnCode_Nucleus.Failure) { throw new Exception(strMsg); }

                // An empty result from the gateway is treated as an error and ends in the catch
                // block with -1.
                if (dsToCopy == null || dsToCopy.Tables.Count < 1 || dsToCopy.Tables[0].Rows.Count < 1)
                {
                    throw new Exception(MsgManager.GetMessage("M_5971"));
                }

                // Any text left in strMsg also aborts, even when the return code was not Failure.
                if (strMsg.Length > 0) { throw new Exception(strMsg); }


                // Cross-reference details, when returned, are copied out through CopyOutXrefs. Its
                // error text goes into strError but is not checked here.
                if (dsToCopy.Tables.Contains("XREF_DETAILS"))
                {

                    CopyOutXrefs(ref dsToCopy, ref strError);
                }


                // Keying INPUT_MAIN on FILE_ID lets the merge attach ORIGINAL_F_NAME from the
                // first query to the matching gateway row. ToTable(true, ...) passes one row per
                // distinct id and name pair.
                dsToCopy.Tables["INPUT_MAIN"].PrimaryKey = new DataColumn[] { dsToCopy.Tables["INPUT_MAIN"].Columns["FILE_ID"] };
                dsToCopy.Tables["INPUT_MAIN"].Merge(new DataView(dsReturn.Tables[0]).ToTable(true, new string[] { "FILE_ID", "ORIGINAL_F_NAME" }));

                // Only rows the gateway processed successfully and allowed to copy are downloaded.
                // Every other row is collected into drError near the end.
                DataRow[] dRows = dsToCopy.Tables[0].Select(@" _PROCESS_STATUS_=1 AND CAN_COPY = 1");

                // ShowDocumentDetails supplies the starting location. It seeds the multi-file
                // folder dialog and, on the single-file route, is joined directly with the
                // generated file name.
                sFolderPath = ShowDocumentDetails(iDocID);

                // Name parts come from the first row of the first query, e.g. "Pump.dwg" gives
                // "Pump" and ".dwg". REV_NO_VALUE comes from the caller's table.
                string strFileExt = Path.GetExtension(dsReturn.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString());
                string strFileName = Path.GetFileNameWithoutExtension(dsReturn.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim());
                string strRevisionNo = oDtFileData.Rows[0]["REV_NO_VALUE"].ToString().Trim();

                // More than one copyable row means the user picks a folder and each file is saved
                // there under its stored name. The counter i is shared across the whole loop for
                // collision renaming.
                if (dRows != null && dRows.Length > 1)
                {
                    FolderBrowserDialog fbd = new FolderBrowserDialog();
                    fbd.SelectedPath = sFolderPath;
                    if (fbd.ShowDialog() != DialogResult.Cancel)
                    {
                        string strPath = string.Empty;
                        string sUnZipPath = string.Empty;
                        string desknewFileName = string.Empty;
                        string destFileName = string.Empty;
                        int i = 1;
                        Nucleus_GateWay.cFileManager oCFilemanager = new cFileManager(ref oTools);
                        for (int k = 0; k < dRows.Length; k++)
                        {
                            sFolderPath = fbd.SelectedPath.ToString() + "\\" + dRows[k]["ORIGINAL_F_NAME"].ToString();
                            if (!dsToCopy.Tables["INPUT_MAIN"].Columns.Contains("CAN_OVERWRITE") || !dsToCopy.Tables["INPUT_MAIN"].Columns["CAN_OVERWRITE"].ToString().Equals("1")) 
                            {
                            FileInfo fileinfo = new FileInfo(sFolderPath);
                            destFileName = Path.GetFileNameWithoutExtension(sFolderPath);
                            // When a file already exists at the target, setName rewrites
                            // sFolderPath and destFileName by ref and advances i, so later
                            // collisions get fresh names.
                            if (fileinfo.Exists)
                            {
                                setName(ref sFolderPath, ref destFileName, ref i);
                                }
                            }
                            
                            desknewFileURL = dRows[k]["FILE_URL"].ToString();
                            int.TryParse(dRows[k]["FILE_ID"].ToString(), out iFileID);
                            // A failed download does not stop the loop. The row is marked -1 with
                            // the gateway message, which moves it into drError and so into the
                            // error table shown at the end.
                            if (oCFilemanager.DownloadFile(desknewFileURL, sFolderPath, ref strMsg, iFileID) != 1)
                            {
                                dRows[k]["_PROCESS_STATUS_"] = -1;
                                dRows[k]["_NUCLEUS_ERROR_MESSAGE_"] = strMsg;
                            }

                        }
                    }
                    else
                    {
                        strError = MsgManager.GetMessage("M_6610");
                        // Cancelling the folder dialog stops with -1 and nothing is
                        // written to the database.
                        return -1;
                    }
                }

                //Copy Out - Single File
                if (dRows != null && dRows.Length == 1)
                {
                    // FILE_COMPOSITION of the first file row decides which single-file route runs.
                    if (dsReturn != null && dsReturn.Tables.Count != 0 && dsReturn.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(dsReturn.Tables[0].Rows[0]["FILE_COMPOSITION"].ToString(), out iFile);
                    }

                    //Single 
                    if (iFile == 0)
                    {
                        IsCreateDcmFolder = 0;
                        SaveFileDialog sfd = new SaveFileDialog();
                        sfd.Filter = "All files (*.*)|*.*";
                        sfd.OverwritePrompt = true;
                        // Example: "Pump.dwg" with login "user1", revision "B" and version 3 gives
                        // "Pump_Comment_user1_B.3.dwg". The same string is kept in newFileNameTmp
                        // for the lookup below.
                        string newFileNameTmp = strFileName + "_Comment_" + oTools.LoginName.ToString() + "_" + strRevisionNo + "." + iVersionNo + strFileExt;
                        strFileName = strFileName + "_Comment_" + oTools.LoginName.ToString() + "_" + strRevisionNo + "." + iVersionNo + strFileExt;
                        sfd.AddExtension = true;
                        // The target path is built from sFolderPath and the generated name; the
                        // dialog is not shown. If the combined name has no extension, the original
                        // one is appended.
                        sfd.FileName = sFolderPath + strFileName;
                        if (Path.HasExtension(sfd.FileName)) sFolderPath = sfd.FileName;
                        else sFolderPath = sfd.FileName + strFileExt;
                        filename = Path.GetFileName(sFolderPath);

                        desknewFileURL = dRows[0]["FILE_URL"].ToString();
                        int.TryParse(dRows[0]["FILE_ID"].ToString(), out iFileID);
                        //Fetch the file from the filter table
                        DataSet dsFilterFiles = new DataSet();
                        // Looks for an association of this document with ASSOCIATION_TYPE 1 whose
                        // stored name equals the generated comment name. If one exists, that
                        // stored file is copied to the target instead of the document file, so an
                        // earlier comment copy with that name is reused.
                        sqlText[0] = string.Format(@"*, SELECT FI.ORIGINAL_F_NAME,DIA.FILE_ID,DIA.CREATED_BY  FROM DOC_INFO_ASSO 
                                DIA INNER JOIN FILE_INDEX FI ON DIA.FILE_ID=FI.FILE_ID WHERE 
                                 DIA.LINK_OBJECT_ID={0} AND DIA.ASSOCIATION_TYPE=1  and FI.ORIGINAL_F_NAME=N'{1}'", iDocID, oTools.CompileSQL(newFileNameTmp));
                        // The return code is ignored here; only whether any rows came back decides
                        // between copying the association and downloading the source.
                        oTools.GetData(oTools.Native, sqlText, ref dsFilterFiles, ref strError);
                        if (dsFilterFiles != null && dsFilterFiles.Tables.Count > 0 && dsFilterFiles.Tables[0].Rows.Count > 0)
                        {
                            iFileID = int.Parse(dsFilterFiles.Tables[0].Rows[0]["FILE_ID"].ToString());
                            FileManager.FileManager oIFileManager = new FileManager.FileManager(ref oTools);
                            // A Copy result below 1 throws, so the commenting record is not
                            // written.
                            if (oIFileManager.Copy(iFileID, sFolderPath, ref strError, 0) < 1)
                            {
                                throw new Exception(strError);
                            }
                        }
                        else
                        {
                            Nucleus_GateWay.cFileManager oCFilemanager = new cFileManager(ref oTools);
                            if (oCFilemanager.DownloadFile(desknewFileURL, sFolderPath, ref strMsg, iFileID) != 1)
                            {
                                throw new Exception(strMsg);
                            }
                        }

                    }
                    // Types (Native and zip)
                    else if (iFile == 1)
                    {
                        // SelectedPath is read back without showing the dialog, so the target is
                        // sFolderPath joined with the stored name. For a name ending in ".zip",
                        // the extraction folder is that path minus the four-character extension,
                        // e.g. C:\Docs\Set.zip gives C:\Docs\Set.
                        FolderBrowserDialog fbd = new FolderBrowserDialog();
                        fbd.SelectedPath = sFolderPath;
                        sFolderPath = fbd.SelectedPath.ToString() + "\\" + dsReturn.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                        if (sFolderPath.EndsWith(".zip"))
                        {
                            filePath = sFolderPath.Remove(sFolderPath.Length - 4);
                        }
                        // An existing extraction folder is removed with all its contents, but only
                        // after the user agrees. Declining, or a failed delete, returns -1 before
                        // anything is downloaded.
                        if (!System.IO.Directory.Exists(filePath))
                        {
                            System.IO.Directory.CreateDirectory(filePath);
                        }
                        else
                        {
                            if (MessageBox.Show(MsgManager.GetMessage("M_3606"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                return -1;
                            try
                            {
                                System.IO.Directory.Delete(filePath, true);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(MsgManager.GetMessage("M_1516") + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return -1;
                            }
                        }
                        Nucleus_GateWay.cFileManager oCFilemanager = new cFileManager(ref oTools);

                        desknewFileURL = dRows[0]["FILE_URL"].ToString();
                        int.TryParse(dRows[0]["FILE_ID"].ToString(), out iFileID);
                        // A failed archive download throws, so no folder path is recorded.
                        if (oCFilemanager.DownloadFile(desknewFileURL, sFolderPath, ref strMsg, iFileID) != 1)
                        {
                            throw new Exception(strMsg);
                        }
                        try
                        {
                            if (iFile == 1)
                            {
                                // The archive is deleted after unzipping, so the commenting record
                                // below names the extracted folder instead.
                                iRv = oTools.UnZipFolder(sFolderPath, Path.GetFullPath(filePath), ref strError);
                                System.IO.File.Delete(sFolderPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A missing-assembly error during unzip is replaced with a
                            // prerequisite message. The exception is rethrown only when iRv is -1
                            // with text; if UnZipFolder itself threw, iRv keeps its earlier value
                            // and the method carries on.
                            if (ex.Message.Contains("Could not load file or assembly"))
                                strError = MsgManager.GetMessage("M_6543") + " \"J#\" is a prerequisite in the client machine. Please install and try again. Note: Visit www.microsoft.com for downloading it online.";
                            else strError = ex.Message;
                            if (iRv == -1 && strError.Length > 0) throw new Exception(strError);
                        }
                    }
                }

                if (sFolderPath.Length > 0)
                {
                    // The record is written only when a file sits at the final path, or a zip was
                    // extracted into its folder, so cancelled or failed downloads leave the
                    // database untouched.
                    if (System.IO.File.Exists(sFolderPath) || (iRv == 1 && System.IO.Directory.Exists(filePath)))
                    {
                        // DELETE and INSERT run as one batch, leaving a single row for this login
                        // and document. The stored path is the file when it exists, otherwise the
                        // extraction folder, and MACHINE_NAME receives the IP found earlier.
                        sqlText2[0] = "DELETE FROM DOCUMENT_COMMENTING WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) +
                            "' AND IDOC_ID=" + iDocID +
                            " INSERT INTO DOCUMENT_COMMENTING (LOGIN_NAME, PATH, IDOC_ID, MACHINE_NAME,VERSION_NO)  VALUES(  N'" +
                            oTools.CompileSQL(oTools.LoginName) +
                            "', N'" + oTools.CompileSQL(System.IO.File.Exists(sFolderPath) ? sFolderPath : filePath) + "'," + iDocID + ", N'" + oTools.CompileSQL(sIp) +
                            "'," + iVersionNo + "  )";

                        iRv = oTools.ExecuteSQL(oTools.Native, sqlText2, ref sFilePath, ref strError);
                    }
                }

                // Collects rows the gateway failed, rows marked -1 after a failed download, and
                // successful rows whose CAN_COPY is not 1, with a null CAN_COPY counted as 0.
                DataRow[] drError = dsToCopy.Tables[0].Select(@" _PROCESS_STATUS_<>1 OR (_PROCESS_STATUS_ = 1 AND ISNULL(CAN_COPY, 0) <> 1)");
                // With nothing in error, the result is forced to 1, replacing whatever ExecuteSQL
                // returned.
                if (drError == null || drError.Length == 0)
                {
                    sMsg1 = MsgManager.GetMessage("M_5605");
                    DocumentTools oDTools = new DocumentTools(ref oTools);
                    oDTools = null;
                    iRv = 1;
                }

                else
                {
                    Nucleus_GateWay.cUtilities oCDC_Utility = new cUtilities(ref oTools);


                    // Each error branch copies the gateway's second table into a new DataSet, lets
                    // CreateErrorTable reshape it, and shows it under the given heading. It then
                    // returns CreateErrorTable's code, so the completion form and preference
                    // handling are skipped.
                    if (Rtn == NucleusEnumerators.ReturnCode_Nucleus.Failure && dsToCopy != null && dsToCopy.Tables.Count > 1 && dsToCopy.Tables[1].Rows.Count > 1)
                    {

                        dsErrorMsg = new DataSet();
                        dsErrorMsg.Merge(dsToCopy.Tables[1]);
                        strItemNo = "Copy Out operation failed for the following documents";
                        iRv = oCDC_Utility.CreateErrorTable(ref dsErrorMsg, ref strError);

                        if (iRv == -1 && strError.Length > 0) { MessageBox.Show(strError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand); return iRv; }

                        if (dsErrorMsg != null && dsErrorMsg.Tables.Count > 0 && dsErrorMsg.Tables[0].Rows.Count > 0)
                        {
                            oCDC_Utility.ShowHelpWindow(dsErrorMsg, strItemNo, 0, ref iUsertype);
                        }
                        return iRv;

                    }
                    else if (Rtn == NucleusEnumerators.ReturnCode_Nucleus.Warning && dsToCopy != null && dsToCopy.Tables.Count > 1
                        && dsToCopy.Tables[1].Rows.Count > 0)
                    {
                        dsErrorMsg = new DataSet();
                       
                        dsErrorMsg.Merge(dsToCopy.Tables[1]);
                        strItemNo = "Copy Out operation status for the following documents.";
                        iRv = oCDC_Utility.CreateErrorTable(ref dsErrorMsg, ref strError);

                        if (iRv == -1 && strError.Length > 0) { MessageBox.Show(strError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand); return iRv; }

                        if (dsErrorMsg != null && dsErrorMsg.Tables.Count > 0 && dsErrorMsg.Tables[0].Rows.Count > 0)
                        {
                            oCDC_Utility.ShowHelpWindow(dsErrorMsg, strItemNo, 0, ref iUsertype);
                        }
                        return iRv;

                    }
                    else
                    {
                        // Any other error case shows the gateway message only on Failure with
                        // text. Otherwise the method falls through to the completion step.
                        if (Rtn == NucleusEnumerators.ReturnCode_Nucleus.Failure && strMsg.Length > 0)
                        {
                            MessageBox.Show(strMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return iRv;
                        }

                    }

                }



                // The preference-driven completion runs when the second query returned a row.
                // Otherwise frmCopyComplete is shown with just the path.
                if (dsReturn != null && dsReturn.Tables.Count > 0 && dsReturn.Tables[1].Rows.Count > 0)
                {

                    dsError = new DataSet();
                    // Merging a DataRow array creates a table named after the rows' source table,
                    // which is why the check below reads dsError.Tables["INPUT_MAIN"].
                    dsError.Merge(drError);
                    dsError.AcceptChanges();

                    if (dsError != null && dsError.Tables.Count > 0 && dsError.Tables["INPUT_MAIN"].Rows.Count > 0
                        && dsError.Tables["INPUT_MAIN"].Columns.Contains("ORIGINAL_F_NAME"))
                    {
                        // Failed file ids are listed and looked up across DOC_INFO, DOC_INFO_VER
                        // and DOC_INFO_ASSO, giving document number, description and revision for
                        // each failed file.
                        int[] iErrorArray = (from row in dsError.Tables[0].AsEnumerable() select row.Field<int>("FILE_ID")).ToArray();
                        string sErrorResult = string.Join(",", iErrorArray);
                        sqlText = new string[1];
                        sqlText[0] = @"*, SELECT DI.IDOC_ID, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.INT_REV_NO AS REVISION_NO, DI.VERSION_NO, DI.FILE_ID, FI.ORIGINAL_F_NAME, DI.GENO_KEY, DI.FILE_COMPOSITION,NULL AS ASSOCIATION_PURPOSE
                            FROM FILE_INDEX FI INNER JOIN DOC_INFO DI ON FI.FILE_ID = DI.FILE_ID WHERE  FI.FILE_ID IN ( " + sErrorResult + @" )  
                            UNION ALL 
                            SELECT DIV.IDOC_ID, DIV.DOC_NO, DI.DOC_DESCRIPTION, DIV.INT_REV_NO AS REVISION_NO, DIV.VERSION_NO, DIV.FILE_ID, FI.ORIGINAL_F_NAME, DI.GENO_KEY, DIV.FILE_COMPOSITION,NULL AS ASSOCIATION_PURPOSE
                            FROM   FILE_INDEX FI INNER JOIN DOC_INFO_VER DIV ON FI.FILE_ID= DIV.FILE_ID INNER JOIN DOC_INFO DI ON DIV.IDOC_ID= DI.IDOC_ID WHERE  FI.FILE_ID IN (" + sErrorResult + @" ) 
                            UNION ALL
                            SELECT NULL AS IDOC_ID, NULL AS DOC_NO, NULL AS DOC_DESCRIPTION, NULL AS REVISION_NO, NULL AS VERSION_NO, DIA.FILE_ID, FI.ORIGINAL_F_NAME, NULL AS GENO_KEY, NULL AS FILE_COMPOSITION, 
                            ASSOCIATION_PURPOSE=(CASE ASSOCIATION_TYPE WHEN 5 THEN 'CLIENT COMMENT'WHEN 6 THEN 'ATTACHMENT' WHEN 7 THEN 'COMMENT' WHEN 6 THEN 'SPECTER' WHEN 6 THEN 'MARKUP' END)
                            FROM FILE_INDEX FI INNER JOIN DOC_INFO_ASSO DIA ON FI.FILE_ID= DIA.FILE_ID WHERE FI.FILE_ID IN ( " + sErrorResult + @" )";
                        iRv = oTools.GetData(oTools.Native, sqlText, ref dsCopyOut, ref sMsg1);

                        // Keying on FILE_ID makes the merge add each row's _NUCLEUS_ERROR_MESSAGE_
                        // to the matching lookup row instead of appending new rows.
                        dsCopyOut.Tables[0].PrimaryKey = new DataColumn[] { dsCopyOut.Tables[0].Columns["FILE_ID"] };
                        dsCopyOut.Tables[0].Merge(new DataView(dsError.Tables[0]).ToTable(true, new string[] { "_NUCLEUS_ERROR_MESSAGE_", "FILE_ID" }));

                        if (dsCopyOut != null && dsCopyOut.Tables.Count > 0 && dsCopyOut.Tables[0].Rows.Count > 0 && dsCopyOut.Tables[0].Columns.Contains("ORIGINAL_F_NAME"))
                        {
                            // The key is cleared first because a DataTable will not remove a
                            // column that belongs to its primary key. The remaining steps hide
                            // internal columns and give the name and message readable headers.
                            dsCopyOut.Tables[0].PrimaryKey = null;
                            dsCopyOut.Tables[0].Columns["ORIGINAL_F_NAME"].ColumnName = "File Name";
                            if (dsCopyOut.Tables[0].Columns.Contains("FILE_ID")) dsCopyOut.Tables[0].Columns.Remove("FILE_ID");
                            if (dsCopyOut.Tables[0].Columns.Contains("PROCESS_ID")) dsCopyOut.Tables[0].Columns.Remove("PROCESS_ID");
                            if (dsCopyOut.Tables[0].Columns.Contains("CAN_COPY")) dsCopyOut.Tables[0].Columns.Remove("CAN_COPY");
                            if (dsCopyOut.Tables[0].Columns.Contains("CAN_VIEW")) dsCopyOut.Tables[0].Columns.Remove("CAN_VIEW");
                            if (dsCopyOut.Tables[0].Columns.Contains("FILE_URL")) dsCopyOut.Tables[0].Columns.Remove("FILE_URL");
                            if (dsCopyOut.Tables[0].Columns.Contains("_PROCESS_STATUS_")) dsCopyOut.Tables[0].Columns.Remove("_PROCESS_STATUS_");
                            if (dsCopyOut.Tables[0].Columns.Contains("CAN_OVERWRITE")) dsCopyOut.Tables[0].Columns.Remove("CAN_OVERWRITE");
                            if (dsCopyOut.Tables[0].Columns.Contains("_NUCLEUS_ERROR_MESSAGE_")) dsCopyOut.Tables[0].Columns["_NUCLEUS_ERROR_MESSAGE_"].ColumnName = "Reason";
                            dsCopyOut.AcceptChanges();
                        }
                    }

                    //Preference saved to DB
                    int.TryParse(dsReturn.Tables[1].Rows[0]["S_COPY_OPT"].ToString(), out iUserView);
                    switch (iUserView)
                    {
                        case 0: //0 - Pop Up
                            // dsCopyOut is still null when there were no failed rows to list.
                            oFrmCopy = new frmCopyComplete(ref oTools, IsCreateDcmFolder, dsCopyOut, sFolderPath);
                            oFrmCopy.ShowDialog();
                            break;
                        case 1: //1 - Open File
                            // Both the open-file and open-folder actions use sFolderPath as it
                            // stands after the chosen copy route.
                            OpenFile(sFolderPath, ref sMsg1);
                            break;
                        case 2: //2 - Open Containing Folder
                            OpenFolder(sFolderPath);
                            break;
                        case 3: //3 - Disable Pop Up
                            break;
                    }
                }
                else
                {
                    oFrmCopy = new frmCopyComplete(ref oTools, IsCreateDcmFolder, sFolderPath);
                    oFrmCopy.ShowDialog();
                }

                return iRv;
            }
            catch (Exception ex)
            {
                // Every exception thrown above, including gateway and download errors, ends here
                // with -1 and a message box. Files already written to disk stay where they are.
                iRv = -1;
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return iRv;
        }
    }
}

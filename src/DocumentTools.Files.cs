/*
 * File and revision operations on stored documents for the surrounding DocumentTools class:
 * copying or viewing a referenced document at a given revision, adding, replacing, removing,
 * copying and viewing files by FILE_ID, and reading or undoing checkout state. Methods share the
 * class's oTools connection and helper, plus the lazily created oCsecurity checker and the
 * bSecurity flag. Most methods return 1 on success and -1 on failure, with the message in rsErr,
 * and log caught exceptions through oTools.ErrorLog. Referenced-document methods first resolve the
 * revision to a FILE_ID through DOC_INFO or DOC_INFO_REV, then hand the file transfer to
 * FileManager.
 */
namespace Utilities
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using Shared;
    using System.IO;
    using WBizLogics;
    using WMsg;
    using System.Data.SqlClient;
    using System.Data.OleDb;
    using System.Security.Cryptography;

    public partial class DocumentTools
    {
        /// <summary>
        /// Copies the stored file of a referenced document revision to rsTargetPath, asking the
        /// user for a path when it is empty, then follows the user's copy-complete preference.
        /// Returns 1 on success and also when the save dialog is cancelled, so callers cannot tell
        /// a cancel from a copy by the return value alone.
        /// </summary>
        public int Copy_Referenced(int viReferencedDocID, int viReferencedDocRevNo, ref string rsTargetPath, ref string rsErr)
        {
            int iRet = -1;
            int iRet_ = -1;
            int iFileID = -1;
            int iCurrRevNo = 0;
            String sOriginalFileName = string.Empty;
            string[] sSelect = new string[1];
            DataSet oDataSet = new DataSet();
            int nFileCopyOpt = -1;
            int iExists = 0;
            string strMessage = string.Empty;

            try
            {
                // The security checker is created once on first use and kept in the shared field,
                // so later calls on this instance reuse it.
                if (oCsecurity == null)
                    oCsecurity = new WSecurity.CSecurity(ref oTools);
                
                bSecurity = false;
                // Copying needs VIEWNATIVE access on the referenced document, the same as
                // View_Referenced.
                bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOCUMENT, viReferencedDocID,
                    oTools.LoginName, WSecurity.CSecurity.SecurityAccess.VIEWNATIVE, ref rsErr);
                // A failed check returns -1 with whatever message SM_CheckSecurity placed in
                // rsErr; no dialog or copy happens.
                if (bSecurity == false)
                { return iRet_; }

                //get present revision of doc
                sSelect[0] = "*, Select INT_REV_NO From DOC_INFO Where IDOC_ID = " + viReferencedDocID.ToString();
                // A non-1 result from GetData is treated as failure, with rsErr left as GetData
                // set it.
                iRet = oTools.GetData(oTools.Native, sSelect, ref oDataSet, ref rsErr);

                if (iRet != 1)
                { return iRet_; }

                // An empty result means the document id is unknown, which is reported as a missing
                // referenced file.
                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), 2020139, true); // "Referenced File does not exist.";
                    return iRet_;
                }

                //Get File ID
                iCurrRevNo = Convert.ToInt32(oDataSet.Tables[0].Rows[0]["INT_REV_NO"].ToString());

                // The requested revision is compared with the document's current INT_REV_NO to
                // pick the table. For example, with current revision 3, asking for 3 reads
                // DOC_INFO, while asking for 2 reads DOC_INFO_REV filtered by INT_REV_NO = 2.
                if (iCurrRevNo == viReferencedDocRevNo)
                {
                    sSelect[0] = "*, Select FI.ORIGINAL_F_NAME, FI.FILE_ID From DOC_INFO INNER JOIN FILE_INDEX FI " +
                        " ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                        " Where IDOC_ID = " + viReferencedDocID.ToString();
                }
                else
                {
                    sSelect[0] = "*, Select FI.ORIGINAL_F_NAME, FI.FILE_ID From DOC_INFO_REV INNER JOIN FILE_INDEX FI " +
                        " ON FI.FILE_ID = DOC_INFO_REV.FILE_ID " +
                        " Where IDOC_ID = " + viReferencedDocID.ToString() + " And INT_REV_NO = " + viReferencedDocRevNo.ToString();
                }

                iRet = oTools.GetData(oTools.Native, sSelect, ref oDataSet, ref rsErr);

                if (iRet != 1)
                { return iRet_; }

                // No joined row means either no FILE_INDEX entry or, in the revision branch, no
                // stored row for that revision number.
                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), 2020140, true); // "Referenced File does not exist.";
                    return iRet_;
                }

                sOriginalFileName = oDataSet.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                iFileID = Convert.ToInt32(oDataSet.Tables[0].Rows[0]["FILE_ID"].ToString());

                // Only an exactly empty target path opens the dialog; a path of spaces is passed
                // on to the copy as it is.
                if (rsTargetPath.Equals(""))
                {
                    SaveFileDialog oSave = new SaveFileDialog();
                    oSave.RestoreDirectory = true;
                    oSave.OverwritePrompt = true;
                    oSave.FileName = sOriginalFileName;
                    oSave.AddExtension = true;
                    // The dialog starts on the stored original file name and prompts before
                    // overwriting an existing file.
                    if (oSave.ShowDialog() == DialogResult.Cancel)
                    {
                        iRet_ = 1;
                        return iRet_;
                    }
                    rsTargetPath = oSave.FileName;
                }

                // The copy is done by FileManager with the FILE_ID found above; the trailing 0 is
                // passed unchanged.
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                if (oFM.Copy(iFileID, rsTargetPath, ref rsErr, 0) < 1)
                {
                    // A file-in-use error from the copy is replaced by a message asking the user
                    // to check in and close the document before it is thrown to the catch block.
                    if (rsErr.Contains("ERROR : The process cannot access the file"))
                        rsErr = WMsg.MsgManager.GetMessage("M_5927"); // "If You Face Any Problem, Please Ensure You Are Checkedin The Document and Close It";
                    throw new Exception(rsErr);
                }
                // The copy option is read per user after the file has already been written, so a
                // failure here returns -1 even though the target file exists.
                sSelect[0] = "*,Select S_COPY_OPT from USER_MSTR where LOGIN_NAME = N'" + oTools.LoginName.Trim().Replace("'", "''") + " '";
                iRet = oTools.GetData(oTools.Native, sSelect, ref oDataSet, ref rsErr);

                if (iRet != 1)
                {
                    return iRet_;
                }

                // If the user row is missing, no completion action runs and the method still
                // returns 1.
                if (oDataSet != null && oDataSet.Tables.Count > 0 && oDataSet.Tables[0].Rows.Count > 0)
                {
                    // An empty S_COPY_OPT leaves nFileCopyOpt at -1, which falls to the default
                    // branch and shows the completion form.
                    if (oDataSet.Tables[0].Rows[0]["S_COPY_OPT"].ToString() != "")
                        nFileCopyOpt = Convert.ToInt32(oDataSet.Tables[0].Rows[0]["S_COPY_OPT"].ToString());

                    frmCopyComplete frmCopyComplete;
                    // Values 0 and any unlisted value show the completion form, 1 opens the copied
                    // file, 2 opens its folder and 3 does nothing. iExists is always 0 when passed
                    // to the form here.
                    switch (nFileCopyOpt)
                    {
                        case 0: //Always Show Message
                            frmCopyComplete = new frmCopyComplete(ref oTools, iExists, rsTargetPath);
                            frmCopyComplete.ShowDialog();
                            break;
                        case 1: //Open File Automatically
                            OpenFile(rsTargetPath, ref strMessage);
                            break;
                        case 2:  //Open File Location
                            OpenFolder(rsTargetPath);
                            break;
                        case 3:// Dont Disturb Me
                            break;
                        default:  //Show Message
                            frmCopyComplete = new frmCopyComplete(ref oTools, iExists, rsTargetPath);
                            frmCopyComplete.ShowDialog();
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception, including the rethrown copy error, ends with its message in rsErr
                // and a -1 return.
                rsErr = e.Message;
                try
                {
                    // Logging is wrapped in its own try so a failing logger cannot replace the
                    // original error.
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iRet_;
            }

            iRet_ = 1;
            return iRet_;
        }

        /// <summary>
        /// Copies the file of a referenced document revision into the system temp folder under its
        /// original name and opens it with View. Uses the same permission check and revision lookup
        /// as Copy_Referenced, but never prompts for a path.
        /// </summary>
        public int View_Referenced(int viReferencedDocID, int viReferencedDocRevNo, ref string rsErr)
        {
            int iRet = -1;
            int iRet_ = -1;
            int iFileID = -1;
            int iCurrRevNo = 0;
            String sOriginalFileName = string.Empty;
            String sTempPath = string.Empty;
            string[] sSelect = new string[1];
            DataSet oDataSet = new DataSet();

            try
            {
                if (oCsecurity == null)
                    oCsecurity = new WSecurity.CSecurity(ref oTools);
                
                bSecurity = false;
                bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOCUMENT, viReferencedDocID,
                    oTools.LoginName, WSecurity.CSecurity.SecurityAccess.VIEWNATIVE, ref rsErr);
                if (bSecurity == false)
                { return iRet_; }

                //get present revision of doc
                sSelect[0] = "*, Select INT_REV_NO From DOC_INFO Where IDOC_ID = " + viReferencedDocID.ToString();
                iRet = oTools.GetData(oTools.Native, sSelect, ref oDataSet, ref rsErr);

                if (iRet != 1)
                { return iRet_; }

                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020142, true); // "Referenced File does not exist.";
                    return iRet_;
                }

                //Get File ID
                iCurrRevNo = Convert.ToInt32(oDataSet.Tables[0].Rows[0]["INT_REV_NO"].ToString());
                
                // Current revision reads from DOC_INFO, any other revision from DOC_INFO_REV, as
                // in Copy_Referenced.
                if (iCurrRevNo == viReferencedDocRevNo)
                {
                    sSelect[0] = "*, Select FI.ORIGINAL_F_NAME, FI.FILE_ID From DOC_INFO INNER JOIN FILE_INDEX FI " +
                        " ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                        " Where IDOC_ID = " + viReferencedDocID.ToString();
                }
                else
                {
                    sSelect[0] = "*, Select FI.ORIGINAL_F_NAME, FI.FILE_ID From DOC_INFO_REV INNER JOIN FILE_INDEX FI " +
                        " ON FI.FILE_ID = DOC_INFO_REV.FILE_ID " +
                        " Where IDOC_ID = " + viReferencedDocID.ToString() + " And INT_REV_NO = " + viReferencedDocRevNo.ToString();
                }

                iRet = oTools.GetData(oTools.Native, sSelect, ref oDataSet, ref rsErr);

                if (iRet != 1)
                { return iRet_; }

                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020143, true); // "Referenced File does not exist.";
                    return iRet_;
                }

                iFileID = Convert.ToInt32(oDataSet.Tables[0].Rows[0]["FILE_ID"].ToString());
                sOriginalFileName = oDataSet.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                // GetTempPath normally ends with a directory separator, so appending the original
                // name gives a file directly inside the temp folder.
                sTempPath = System.IO.Path.GetTempPath();
                if (sTempPath[sTempPath.Length - 1].Equals(@"\"))
                {
                    sTempPath = sTempPath + @"\";
                }
                sTempPath = sTempPath + sOriginalFileName;

                // A copy failure is thrown so it is logged in the catch block and returned as -1.
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                if (oFM.Copy(iFileID, sTempPath, ref rsErr, 0) < 1)
                { throw new Exception(rsErr); }

                // The watermark state is reset before each view so a setting from an earlier view
                // does not carry over.
                ResetWaterMark();
                // The result of View decides the outcome; anything other than 1 returns -1 with
                // View's message in rsErr.
                iRet = View(sTempPath, ref rsErr);
                if (iRet != 1)
                { return iRet_; }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iRet_;
            }

            iRet_ = 1;
            return iRet_;
        }

        /// <summary>
        /// Stores a local file through FileManager.Save and returns its new FILE_ID in riFileID.
        /// When vsFilePath is blank an open dialog asks for the file; cancelling returns -1, unlike
        /// the copy methods. riFileID is written only on success.
        /// </summary>
        public int Add_File(ref int riFileID, string vsFilePath, ref string rsErr, NucleusEnumerators.Document.DocumentType eDocType = NucleusEnumerators.Document.DocumentType.DOC)
        {
            int iRet = -1;
            int iFileID = 0;
            int iRet_ = -1;
            string sQDate = "";
            string sErr = "";
            string[] sInsert = new string[1];
            string[] sSelects = new string[1];
            int iGenoKey = 0;
            WBizLogics.cDocument oDocBll = new cDocument();
            Nucleus_GateWay.cDocument oDocBiz = new Nucleus_GateWay.cDocument(ref oTools);
            DataSet oDataSet = new DataSet();

            // Unlike the copy methods, the path is trimmed before the blank test, so a path of
            // spaces also opens the dialog.
            if (vsFilePath.Trim().Equals(""))
            {
                OpenFileDialog oOpenFileDialog = new OpenFileDialog();
                oOpenFileDialog.RestoreDirectory = true;
                oOpenFileDialog.CheckFileExists = true;
                oOpenFileDialog.CheckPathExists = true;

                if (oOpenFileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return iRet_;
                }
                vsFilePath = oOpenFileDialog.FileName;
            }

            // The existence check also covers paths passed in by the caller, which the dialog did
            // not validate.
            if (System.IO.File.Exists(vsFilePath) == false)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3603"),
                    2020144, true); // "Specified file does not exist";
                return iRet_;
            }

            // A failure to read the date stops the method before anything is stored.
            iRet = oTools.GetDate(ref sQDate, ref rsErr);
            if (iRet != 1)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_6009"); // "Error while getting date properties.";
                return iRet_;
            }
            // The date text is parsed and reformatted with a fixed en-US culture into the
            // "yyyy/MM/dd HH:mm" pattern.
            sQDate = Convert.ToDateTime(sQDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
            try
            {
                // iFileID is still 0 at this point. On success the key is stored on oTools for
                // later calls; any exception here is only logged and the save still goes ahead.
                if ((oDocBll.GetGenoKey(Shared.Enumerators.FileIdentifier.OpenedFiles, iFileID,
                    ref iGenoKey, ref rsErr) == WBizLogics.CEnum.ReturnCodes.SUCCESS))
                {
                    oTools.GenoKey = iGenoKey;
                }
                
            }
            catch(Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }

            try
            {
                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                // Save fills iFileID by reference with the id it creates; a result below 1 is
                // thrown with Save's message.
                if (oFileManager.Save(
                    ref iFileID, //as we are not using transactions we will get the file id like this..key service will then be updated with this value
                    vsFilePath, ref rsErr, false, eDocType) < 1)
                { throw new Exception(rsErr); }
               
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iRet_;
            }
            // The caller's id is set only after Save succeeded, so on any failure riFileID keeps
            // its incoming value.
            riFileID = iFileID;
            iRet_ = 1;
                
            return iRet_;
        }

        /// <summary>
        /// Uploads a new local file and binds it to the existing FILE_ID through ManageFile. An
        /// empty vsFilePath skips all work and returns 1.
        /// </summary>
        public int Replace_File(
            int viFileID,
            string vsFilePath,
            ref string rsErr)
        {
            int liFileSize = 0;
            int liFileId = -1;
            string lsSelectFile = string.Empty;
            string lsupdatedpath = string.Empty;
            string strerr = string.Empty;
            string lsErr = string.Empty;
            try
            {
                lsupdatedpath = vsFilePath;
                liFileId = viFileID;
                if (vsFilePath.Length > 0)
                {
                    Nucleus_GateWay.cDocument oDBiz;
                    Nucleus_GateWay.cFileManager oFileManager = new Nucleus_GateWay.cFileManager(ref oTools);
                    // UploadFile returns the stored file reference in lsSelectFile and the size in
                    // liFileSize; both are passed on to ManageFile.
                    if (oFileManager.UploadFile(lsupdatedpath, ref lsSelectFile, ref liFileSize, ref strerr, -1, null) < 1)
                    {
                        lsErr = strerr.ToString();
                        throw new Exception(lsErr);
                    }

                    oDBiz = new Nucleus_GateWay.cDocument(ref oTools);
                    string fileFullpath = string.Empty;
                    // GetOriginalFileName supplies fileFullpath for ManageFile; the name and
                    // extension outputs are not used here.
                    if (lsupdatedpath.Length > 0)
                    {
                        string name, ext;
                        GetOriginalFileName(lsupdatedpath, out name, out fileFullpath, out ext);
                    }

                    // ManageFile receives the existing id by reference together with the uploaded
                    // reference, size and bare file name. A non-success result only records the
                    // message; the throw follows below.
                    if (oDBiz.ManageFile(ref liFileId,
                        System.IO.Path.GetFileName(lsupdatedpath),
                        lsSelectFile,
                        lsupdatedpath,
                        liFileSize,
                        ref strerr, fileFullpath, NucleusEnumerators.Document.DocumentType.DOC, -1) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                    {
                        lsErr = strerr.ToString();
                    }

                    if (lsErr.Length > 0)
                    {
                        // The "Failed to get file details" text is mapped to the M_17428 message
                        // before being thrown.
                        if (lsErr.Contains("Failed to get file details"))
                        {
                            lsErr = WMsg.MsgManager.GetMessage("M_17428");
                            throw new Exception(WMsg.MsgManager.GetMessage("M_17428"));
                        }
                        throw new Exception(lsErr);
                    }
                }
                return 1;
            }
            catch (Exception Excep)
            {
                viFileID = -1;
                // rsErr receives lsErr rather than the exception text, so it holds the upload or
                // ManageFile message gathered above, or stays empty if the exception came from
                // elsewhere.
                rsErr = lsErr;
                try
                {
                    oTools.ErrorLog(Excep.ToString(), Excep.Message, "", "FileManager", "FileManager");
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Reads the PERMENANT_DELETE_DOCUMENT setting from SYS_CONFIG and returns true only when
        /// the first row's value parses to exactly 1. A failed query, no rows, an unparsable value
        /// or an exception all return false.
        /// </summary>
        public bool DeleteFilePermanent()
        {
            string[] lsSelect = new string[1];
            int liRetVal = -1;
            bool bPermanentDelete = false;
            DataSet oDS = new DataSet();
            int PermanentDelete = -1;
            string rsErr = string.Empty;

            try
            {
                // ISNULL turns a null setting into 0, so an unset flag reads as false.
                lsSelect[0] = "*, SELECT ISNULL(PERMENANT_DELETE_DOCUMENT,0)AS PERMENANT_DELETE_DOCUMENT FROM SYS_CONFIG ";
                liRetVal = oTools.GetData(oTools.Native, lsSelect, ref oDS, ref rsErr);
                if (liRetVal != 1)
                    return bPermanentDelete;
                if (oDS != null && oDS.Tables[0] != null && oDS.Tables[0].Rows.Count > 0)
                {
                    // TryParse sets PermanentDelete to 0 when the text is not a number, which
                    // still compares unequal to 1.
                    int.TryParse(oDS.Tables[0].Rows[0]["PERMENANT_DELETE_DOCUMENT"].ToString(), out PermanentDelete);
                }
                if (PermanentDelete == 1)
                {
                    bPermanentDelete = true;
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "DeleteFilePermanent", "DocumentTools", " Document");
                }
                catch { }

            }
            return bPermanentDelete;
        }

        /// <summary>
        /// Deletes a stored file through FileManager.Delete. Success here means only that Delete
        /// did not throw; its return code is not inspected, though rsErr may carry its message.
        /// </summary>
        public int Remove_File(int viFileID, ref string rsErr)
        {
            int iRet = -1;
            int iRet_ = -1;
            string[] sUpdate = new string[1];
            string[] sPostIdxTerm = new string[1];
            DataSet oDataSet = new DataSet();

            try
            {
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                oFM.Delete(viFileID, ref rsErr);

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iRet;
            }

            iRet_ = 1;
            return iRet_;

        }


        /// <summary>
        /// Copies a file from the recycle bin store to rsTargetPath with FileManager.CopyBinFile,
        /// prompting for the path when it is blank. Cancelling the dialog returns 1.
        /// </summary>
        public int CopyRecycleBinFile(int viFileID, ref string rsTargetPath, ref string rsErr)
        {
            int iRet = -1;
            int iRet_ = -1;
            string sOriginalFileName = "";
            string[] sSelect = new string[1];
            DataSet oDataSet = new DataSet();


            // The lookup runs before the try block, so its result code is checked inside it.
            sSelect[0] = "*, Select ORIGINAL_F_NAME From FILE_INDEX Where FILE_ID = " + viFileID.ToString();
            iRet = oTools.GetData(oTools.Native, sSelect, ref oDataSet, ref rsErr);

            try
            {
                if (iRet != 1)
                { return iRet_; }

                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6004"),
                        2020149, true);
                    return iRet_;
                }
                sOriginalFileName = oDataSet.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                if (rsTargetPath.Trim().Equals(""))
                {
                    SaveFileDialog oSave = new SaveFileDialog();
                    oSave.RestoreDirectory = true;
                    oSave.OverwritePrompt = true;
                    oSave.FileName = sOriginalFileName;
                    oSave.AddExtension = true;

                    // The extension test is case-insensitive through ToUpper. For "Plan.mpp",
                    // GetExtension gives ".mpp", upper-cased to ".MPP", so the dialog offers only
                    // the .mpp filter; other extensions get no filter.
                    if (sOriginalFileName.Length > 0 && System.IO.Path.GetExtension(sOriginalFileName).ToUpper() == ".MPP")
                    {
                        oSave.Filter = "Microsoft Project File (*.mpp)|*.mpp";
                    }
                    else if (sOriginalFileName.Length > 0 && System.IO.Path.GetExtension(sOriginalFileName).ToUpper() == ".XLS")
                    {
                        oSave.Filter = "Excel files (*.xls)|*.xls";
                    }

                    if (oSave.ShowDialog() == DialogResult.Cancel)
                    {
                        iRet_ = 1;
                        return iRet_;
                    }
                    rsTargetPath = oSave.FileName;
                }
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                // A failure with an empty message returns -1 directly, skipping the catch block
                // and its log entry.
                if (oFM.CopyBinFile(viFileID, rsTargetPath, ref rsErr) < 1)
                {
                    if (rsErr.Length > 0)
                        throw new Exception(rsErr);
                    else
                        return -1;
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iRet_;
            }

            iRet_ = 1;
            return iRet_;
        }


        /// <summary>
        /// Same flow as CopyRecycleBinFile, but copies the active stored file with FileManager.Copy
        /// and option 0. Cancelling the dialog returns 1, and a failure with no message returns -1
        /// without logging.
        /// </summary>
        public int Copy_File(int viFileID, ref string rsTargetPath, ref string rsErr)
        {
            int iRet = -1;
            int iRet_ = -1;
            string sOriginalFileName = "";
            string[] sSelect = new string[1];
            DataSet oDataSet = new DataSet();

            sSelect[0] = "*, Select ORIGINAL_F_NAME From FILE_INDEX Where FILE_ID = " + viFileID.ToString();
            iRet = oTools.GetData(oTools.Native, sSelect, ref oDataSet, ref rsErr);

            try
            {
                if (iRet != 1)
                { return iRet_; }

                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6004"),
                        2020149, true); // "Referenced File does not exist.";
                    return iRet_;
                }
                sOriginalFileName = oDataSet.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                if (rsTargetPath.Trim().Equals(""))
                {
                    SaveFileDialog oSave = new SaveFileDialog();
                    oSave.RestoreDirectory = true;
                    oSave.OverwritePrompt = true;
                    oSave.FileName = sOriginalFileName;
                    oSave.AddExtension = true;

                    if (sOriginalFileName.Length > 0 && System.IO.Path.GetExtension(sOriginalFileName).ToUpper() == ".MPP")
                    {
                        oSave.Filter = "Microsoft Project File (*.mpp)|*.mpp";
                    }
                    else if (sOriginalFileName.Length > 0 && System.IO.Path.GetExtension(sOriginalFileName).ToUpper() == ".XLS")
                    {
                        oSave.Filter = "Excel files (*.xls)|*.xls";
                    }

                    if (oSave.ShowDialog() == DialogResult.Cancel)
                    {
                        iRet_ = 1;
                        return iRet_;
                    }
                    rsTargetPath = oSave.FileName;
                }
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                if (oFM.Copy(viFileID, rsTargetPath, ref rsErr, 0) < 1)
                {
                    if (rsErr.Length > 0)
                        throw new Exception(rsErr);
                    else
                        return -1;
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iRet_;
            }

            iRet_ = 1;
            return iRet_;
        }

        /// <summary>
        /// Opens a stored file through FileManager.View_File. Returns 1 only when that call returns
        /// 1.
        /// </summary>
        public int View_File(int viFileID, ref string rsErr)
        {
            int iRet = -1;
            int iRet_ = -1;

            try
            {
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);
                iRet = oFM.View_File(viFileID, ref rsErr);
                if (iRet != 1)
                { return iRet_; }
            }
            catch (Exception e)
            {
                // An exception is logged but rsErr is left as View_File set it, not replaced with
                // the exception text.
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return iRet_;
            }
            iRet_ = 1;
            return iRet_;
        }

        /// <summary>
        /// Reports in IsCheckedOut whether the FILE_INDEX row has a checkout user. A missing row is
        /// an error (M_17303), not a "not checked out" answer.
        /// </summary>
        public int IsCheckedOut_File(int viFileID, ref bool IsCheckedOut, ref string rsErr)
        {
            try
            {
                string[] sSelect = new string[1];
                DataSet oDS = new DataSet();
                // IsCheckedOut is cleared first so it reads false if the query or row check
                // throws.
                IsCheckedOut = false;

                sSelect[0] = "*, SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = " + viFileID.ToString();
                if (oTools.GetData(oTools.Native, sSelect, ref oDS, ref rsErr) < 1) throw new Exception(rsErr);

                if ((oDS == null) || (oDS.Tables.Count == 0) || (oDS.Tables[0].Rows.Count == 0)) throw new Exception(WMsg.MsgManager.GetMessage("M_17303"));

                // Null and empty COUT_BY both mean not checked out; any other text, even spaces,
                // counts as checked out because the value is not trimmed here.
                if ((oDS.Tables[0].Rows[0]["COUT_BY"] == System.DBNull.Value) || (oDS.Tables[0].Rows[0]["COUT_BY"].ToString().Equals(string.Empty)))
                    IsCheckedOut = false; //file is not checkedout
                else
                    IsCheckedOut = true; //file is checkedout

                return 1;
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Fills roCheckOutDetails from the file's checkout columns in FILE_INDEX. Returns 1 with
        /// empty strings when the file is not checked out, and -1 when the query fails or the row
        /// is missing.
        /// </summary>
        public int GetCheckedOutDetails_File(int viFileID, ref DocumentTools.CheckoutDetails roCheckOutDetails, ref string rsErr)
        {
            try
            {
                // The four text fields are cleared first so a file that is not checked out returns
                // empties; ExternalFileID is not cleared and keeps its incoming value in that
                // case.
                roCheckOutDetails.ChechOutBy = string.Empty;
                roCheckOutDetails.CheckOutOn = string.Empty;
                roCheckOutDetails.CheckOutPath = string.Empty;
                roCheckOutDetails.CheckOutPC = string.Empty;

                string[] sSelect = new string[1];
                DataSet oDS = new DataSet();

                // EXT_FILE_ID is FILE_ID under another name, so ExternalFileID ends up as the text
                // of viFileID.
                sSelect[0] = "*, SELECT COUT_BY, COUT_ON, COUT_PC, COUT_PATH, FILE_ID as EXT_FILE_ID FROM FILE_INDEX WHERE FILE_ID = " + viFileID.ToString();
                if (oTools.GetData(oTools.Native, sSelect, ref oDS, ref rsErr) < 1) throw new Exception(rsErr);

                if ((oDS == null) || (oDS.Tables.Count == 0) || (oDS.Tables[0].Rows.Count == 0)) throw new Exception(WMsg.MsgManager.GetMessage("M_17303"));

                // Only COUT_BY is tested; once it is non-null the other columns are read too, and
                // a null among them becomes an empty string.
                if (oDS.Tables[0].Rows[0]["COUT_BY"] != System.DBNull.Value)
                {
                    roCheckOutDetails.ChechOutBy = oDS.Tables[0].Rows[0]["COUT_BY"].ToString().Trim();
                    roCheckOutDetails.CheckOutOn = oDS.Tables[0].Rows[0]["COUT_ON"].ToString().Trim();
                    roCheckOutDetails.CheckOutPath = oDS.Tables[0].Rows[0]["COUT_PATH"].ToString().Trim();
                    roCheckOutDetails.CheckOutPC = oDS.Tables[0].Rows[0]["COUT_PC"].ToString().Trim();
                    roCheckOutDetails.ExternalFileID = oDS.Tables[0].Rows[0]["EXT_FILE_ID"].ToString().Trim();
                }

                return 1;
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Cancels a checkout by clearing the checkout columns, allowed only for the user who
        /// checked the file out. Relies on GetCheckedOutDetails_File for the current state.
        /// </summary>
        public int Undo_CheckOutFile(int viFileID, ref string rsErr)
        {
            try
            {
                DocumentTools.CheckoutDetails oCheckOutDetails;
                oCheckOutDetails = new CheckoutDetails();

                if (GetCheckedOutDetails_File(viFileID, ref oCheckOutDetails, ref rsErr) < 1) throw new Exception(rsErr);

                // A file that is not checked out is rejected with M_17305 rather than treated as
                // already undone.
                if (oCheckOutDetails.ChechOutBy.Trim().Equals(string.Empty)) throw new Exception(WMsg.MsgManager.GetMessage("M_17305"));

                // The comparison trims and upper-cases both names, so "Jdoe " matches a login of
                // "JDOE".
                if (!(oCheckOutDetails.ChechOutBy.Trim().ToUpper().Equals(oTools.LoginName.Trim().ToUpper()))) throw new Exception(WMsg.MsgManager.GetMessage("M_17304"));

                string[] sUpdate = new string[1];
                string[] sPostIdxTerm = new string[1];

                // COUT_BY, COUT_ON and COUT_PATH are set to NULL; COUT_PC is left as it is.
                sUpdate[0] = "UPDATE FILE_INDEX SET COUT_BY = NULL, COUT_ON = NULL,  COUT_PATH = NULL WHERE FILE_ID = " + viFileID.ToString();

                // A result below 1 from ExecuteSQL is thrown and ends as -1 with the message in
                // rsErr.
                if (oTools.ExecuteSQL(oTools.Native, sUpdate, ref sPostIdxTerm, ref rsErr) < 1) throw new Exception(rsErr);

                return 1;

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return -1;
            }
        }
    }
}

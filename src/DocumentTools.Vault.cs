/*
 * Provides database and file helpers for document handling, all built on a shared Tools object.
 * They fetch counters and the vault path, classify an ID by which table holds it, look up a stored
 * file's name and ID, list the attachments a user may reach, record recently used items, and open,
 * compare or check files on disk. Most methods return 1 on success and -1 on failure, pass the
 * error text back through a ref string, and log the exception through oTools.ErrorLog. Queries are
 * built as strings and sent to oTools.GetData or ExecuteSQL against oTools.Native, with each array
 * element giving one result table in the same order. View hands off to FileManager, so the public
 * viewer fields must be set on this instance before it is called.
 */
#region USING DIRECTIVES
	
using System;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Collections.Generic;
using Nucleus_GateWay;
using Shared;
using Shared.NucleusEnumerators;
using WMsg;
using WSecurity;
#endregion

namespace Utilities
{
    public partial class DocumentTools
    {
        #region VARIABLES

        private int iFileId = -1;
        private string sDate = string.Empty;
        private bool bCalledFromTransmital = false;
        private bool bCalledForTransReport = false;

        public string sIntAppStatusCode = string.Empty;
        public string sGenString = string.Empty;
        public string sIntrStatDesc = string.Empty;
        public string sWFTeamId = string.Empty;
        public string sParentDocNo = string.Empty;

        // Declared for Explore Document right menu count

        public int iExplorerDocMenuCnt = 0;

        // Dataset to hold Security Attributes

        public DataSet oDsSec = new DataSet();
        public bool bIsStampingDone = false;
        private DataSet QueuedItems = new DataSet();
        DataSet oDsLogFromViewer = null;
        public int iClientcomment = 0;
        public int iUpdateLcs = -1;
        public string sLcsCode = "";
        public int iLcsRevSeriesId = -1;
        public int iEnableCancel = -1;
        /// <summary>
        /// Stays null until a caller assigns a list to it.
        /// </summary>
        public List<int> SelectedDataRowHandles = null;
        public bool bIsfromTransmittal = false;
        string sDocIds = string.Empty;
        public DataTable oDtCheckinDetails = new DataTable();
        Shared.Enumerators.Document.TaskOperationPurpose iReviseReleasePurpose = Enumerators.Document.TaskOperationPurpose.None;
        private DataSet oDsPdfDetails = null;
        private int iQueId = 0;
        private string sAttFileFromDisk = string.Empty;
        private WSecurity.CSecurity oCsecurity = null;
        private bool bSecurity = false;
        bool CheckPermissionForPDFViewer = true;
        /// <summary>
        /// Starts as true and is copied into FileManager.LatestDoc each time View runs.
        /// </summary>
        private bool bLatest = true;
        private string sPartNo = string.Empty;
        private string sCheckinPath = string.Empty;

        private string sPartRevNo = string.Empty;
        private int iGenoKeys = -1;
        private bool bTempPassword = false;
        private string sPwdEncrypted = string.Empty;

        public bool bFromAutoCadPlugin = false;
        /// <summary>
        /// View copies iDocumenIdForViewing, IsviewerSet and iUser_Viewer onto the FileManager it
        /// creates, so set them before calling View. Their defaults are -1, false and 0.
        /// </summary>
        public int iDocumenIdForViewing = -1;
        public bool IsviewerSet = false;
        public int iUser_Viewer = 0;
        public int iUpdateClientRefOnly = 0;
        private int iFromBulkUpdate = -1;
        private int iIsRevChanged = -1;
        private DataSet oDsSucessRows = null;
        public int iLinkObjId = -1;
        public int iObjRevNo = -1;
        public int iLinkObjVerNo = -1;
        private int iSMarkUpForCr = -1;
        public string sFileText = string.Empty;

        // To Open different Views of AutoVue from Process Flow
        public string[,] sViewName = new string[3, 2];
        private cSecurity oNucSecurity = null;
        private ReturnCode_Nucleus eSuccess = ReturnCode_Nucleus.Success;
        private int iParentIdocId = -1;
        private bool bFolder_Cout_Value = false;
        FileStream oFileStreams = null;
        #endregion
        #region INITIALIZE

        /// <summary>
        /// Does not assign oTools, so the Tools instance must be supplied some other way before any
        /// method here touches it.
        /// </summary>
        public DocumentTools()
        {
        }

        /// <summary>
        /// Keeps the caller's Tools instance in oTools. Every method here uses it for data access,
        /// messages and error logging.
        /// </summary>
        public DocumentTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Fills riDocumentObjectID with the next NEXT_DOC_ID counter from CONFIG_DOC through
        /// oTools.GetNextID. A GetNextID result below 1 is rethrown with its error text, so the
        /// caller gets -1 and that text in rsErr.
        /// </summary>
        public int Get_NextDocumentObjectID(ref int riDocumentObjectID, ref string rsErr)
        {
            try
            {
                if (oTools.GetNextID("NEXT_DOC_ID", "CONFIG_DOC", ref riDocumentObjectID, ref rsErr) < 1) throw new Exception(rsErr);
                return 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    // Logging sits in its own try with an empty catch, so a failure while logging
                    // can neither replace the original message already in rsErr nor escape the
                    // method.
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Same pattern as Get_NextDocumentObjectID, but draws NEXT_USER_AUTHENTICATION_ID from
        /// COUNTERS_MASTER. The value still comes back through the parameter named
        /// riDocumentObjectID.
        /// </summary>
        public int Get_NextUserAuthenticationID(ref int riDocumentObjectID, ref string rsErr)
        {
            try
            {
                if (oTools.GetNextID("NEXT_USER_AUTHENTICATION_ID", "COUNTERS_MASTER", ref riDocumentObjectID, ref rsErr) < 1) throw new Exception(rsErr);
                return 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Reads SYSTEM_VAULT_PATH from the first row of SYS_CONFIG. It returns -1 if the query
        /// fails, if no row comes back, or if the value is blank; otherwise it returns 1 with the
        /// path ending in a backslash.
        /// </summary>
        public int Get_SystemVaultPath(ref string rsVaultPath, ref string rsErr)
        {
            int iRetVal = -1, iFunRetVal = -1;
            string[] sSQL = new string[1];
            DataSet oDsPath = new DataSet();
            try
            {
                iRetVal = -1;
                sSQL[0] = "*, Select SYSTEM_VAULT_PATH From SYS_CONFIG";
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsPath, ref rsErr);
                // A GetData failure jumps straight to CleanUp with iFunRetVal still -1, leaving
                // whatever error text GetData wrote in rsErr.
                if (iRetVal != 1) goto CleanUp;
                if (oDsPath.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6389"), 2020001, true); /*'Failed in assigning VaultPath'*/
                    goto CleanUp;
                }
                rsVaultPath = oDsPath.Tables[0].Rows[0]["SYSTEM_VAULT_PATH"].ToString();
                if (rsVaultPath.Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6389"), 2020002, true); /*'Failed in assigning Vault Path'*/
                    goto CleanUp;
                }
                // Ensures one trailing separator so callers can append file names directly. For
                // example, D:\Vault becomes D:\Vault\, and D:\Vault\ is left as is.
                if (!rsVaultPath[rsVaultPath.Length - 1].ToString().Equals("\\")) rsVaultPath = rsVaultPath + "\\";
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto CleanUp;
            }
            iFunRetVal = 1;
        CleanUp:
            return iFunRetVal;
        }

        /// <summary>
        /// Reads the same SYS_CONFIG column as Get_SystemVaultPath but returns it exactly as
        /// stored. There is no blank check and no trailing backslash, so an empty column still
        /// yields 1 with an empty rsVaultPath.
        /// </summary>
        public int Get_ControlDataVaultPath(ref string rsVaultPath, ref string rsErr)
        {
            int iRetVal = -1, iFunRetVal = -1;
            string[] sSQL = new string[1];
            DataSet oDsPath = new DataSet();
            try
            {
                iRetVal = -1;
                sSQL[0] = "*, Select SYSTEM_VAULT_PATH From SYS_CONFIG";
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsPath, ref rsErr);
                if (iRetVal != 1) goto CleanUp;
                if (oDsPath.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5531"), 2020003, true); /*'Failed in assigning Control Data Vault Path'*/
                    goto CleanUp;
                }
                rsVaultPath = oDsPath.Tables[0].Rows[0]["SYSTEM_VAULT_PATH"].ToString();
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto CleanUp;
            }
            iFunRetVal = 1;
        CleanUp:
            return iFunRetVal;
        }

        /// <summary>
        /// Opens a modal AutoVue compare window for two existing files. It fails before showing
        /// anything if AutoVue is not configured or either path does not exist on disk.
        /// </summary>
        public int CompareFiles(string sFile1, string sFile2, ref string rsErr)
        {
            try
            {
                if (!oTools.Is_ApplicationExists(Tools.ExternalApplication.AutoVue)) throw new Exception(MsgManager.GetMessage("M_17467")); /*'Autovue is not configured'*/
                if (!File.Exists(sFile1)) throw new Exception(oTools.GetMessage("File1 is not valid", 2020005, true));
                if (!File.Exists(sFile2)) throw new Exception(oTools.GetMessage("File2 is not valid", 2020006, true));
                // ShowDialog blocks until the user closes the compare window. The method returns 1
                // once that happens, whatever was done inside the window.
                AutoVue.frmAutoViewCompare oFrmAutovueCompare = new AutoVue.frmAutoViewCompare(ref oTools);
                oFrmAutovueCompare.File1 = sFile1;
                oFrmAutovueCompare.File2 = sFile2;
                oFrmAutovueCompare.ShowDialog();
                return 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns a path that does not yet exist by adding a three-digit counter before the
        /// extension. A path that does not exist is returned unchanged.
        /// </summary>
        public string ResolvePath(string vsPath)
        {
            int liIndex = 0;
            string sIndex = "";
            string sFileName = "";
            string sExtn = "";
            string sPath = "";
            // Each pass tests the newest candidate. The loop ends at the first name that is free
            // on disk.
            while (File.Exists(vsPath))
            {
                liIndex += 1;
                sFileName = Path.GetFileNameWithoutExtension(vsPath);
                sExtn = Path.GetExtension(vsPath);
                sPath = Path.GetDirectoryName(vsPath);
                if (!sPath[sPath.Length - 1].ToString().Equals("\\")) sPath += "\\";
                // For example, if C:\Out\Plan.pdf exists, the first pass tries
                // C:\Out\Plan_001.pdf. If that also exists, the second pass tries
                // C:\Out\Plan_002.pdf.
                sIndex = liIndex.ToString("000");
                if (liIndex > 1)
                {
                    // From the second pass on, the file name already ends in the four characters
                    // _NNN added by the pass before. Those are cut off so the counter is replaced
                    // rather than stacked, giving Plan_002 and not Plan_001_002.
                    sFileName = sFileName.Substring(0, sFileName.Length - 4);
                    sFileName = sFileName + "_" + sIndex;
                }
                else
                {
                    sFileName = sFileName + "_" + sIndex;
                }
                sFileName += sExtn;
                vsPath = sPath + sFileName;
            }
            return vsPath;
        }

        /// <summary>
        /// Records an object as recently used by the given login and then trims that user's list
        /// for the object type. Both statements run as one ExecuteSQL call, and its result is
        /// returned directly.
        /// </summary>
        public int UnPinItemsFromExplorer(int iObjectId, int iType, int iGroupType, string sObjectName, string sIconType, string sLoginName, ref string sErr)
        {
            int iRetVal = -1;
            string[] sSQL = new string[2];
            string[] sParam = new string[1];
            string sDateTimeToday = string.Empty;
            DateTime dtLoginTime = DateTime.Now;
            sErr = string.Empty;
            Int32 iRecentItems = 0; ;
            
            try
            {
                try
                {
                    // The list size comes from the RECENT_ITEMS system setting. If the setting
                    // cannot be read or converted to an integer, 5 is used.
                    iRecentItems = Convert.ToInt32(oTools.get_SysConfigData(Tools.SysConfig_FieldName.RECENT_ITEMS));
                }
                catch
                {
                    iRecentItems = 5;
                }
                // The timestamp comes from oTools.GetDate rather than the local clock. A failure
                // there aborts the method before any SQL runs.
                iRetVal = oTools.GetDate(ref sDateTimeToday, ref sErr);
                if (iRetVal != 1)
                {
                    throw new Exception(MsgManager.GetMessage("M_6009"));   /*'Cannot add as a recent file'*/
                }
                // If the returned text does not parse, TryParse sets dtLoginTime to
                // DateTime.MinValue, and that value is what gets formatted.
                DateTime.TryParse(sDateTimeToday,out dtLoginTime);
                // en-US culture is fixed so the digits and separators do not depend on the
                // machine's regional settings. Note the colon before the milliseconds, for example
                // 2024/03/05 14:07:09:123.
                sDateTimeToday = dtLoginTime.ToString("yyyy/MM/dd HH:mm:ss:fff",System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                // Upsert keyed on object ID, object type and login name. An existing row gets a
                // new LAST_USED_DATE and GROUP_TYPE but keeps its ICON_TYPE; a new row stores all
                // six columns. Text values go through oTools.CompileSQL before being placed in
                // quotes.
                sSQL[0] = " IF EXISTS( SELECT OBJECT_ID FROM RESENT_LIST WHERE "
                    + " OBJECT_ID ="
                    + Convert.ToString(iObjectId)
                    + " AND "
                    + " OBJECT_TYPE ="
                    + Convert.ToString(iType)
                    + "  AND LOGIN_NAME=N'" + oTools.CompileSQL(sLoginName) + "') UPDATE RESENT_LIST SET LAST_USED_DATE =  N'" + sDateTimeToday
                    + "' , GROUP_TYPE = "
                    + Convert.ToString(iGroupType)
                    + "  WHERE "
                    + " OBJECT_ID ="
                    + Convert.ToString(iObjectId)
                    + " AND "
                    + " OBJECT_TYPE  ="
                    + Convert.ToString(iType)
                    + " AND "
                    +" LOGIN_NAME=N'"+oTools.CompileSQL(sLoginName)+"' "
                    + "ELSE "
                    + " INSERT INTO RESENT_LIST "
                    + " (OBJECT_ID,OBJECT_TYPE,ICON_TYPE,LAST_USED_DATE,LOGIN_NAME,GROUP_TYPE) "
                    + " VALUES ("
                    + Convert.ToString(iObjectId)
                    + ","
                    + Convert.ToString(iType)
                    + ","
                    + "N'"
                    + oTools.CompileSQL(sIconType)
                    + "'" + ", "
                    + "N'" + sDateTimeToday + "'"
                    + ",N'" + oTools.CompileSQL(sLoginName) + "'"
                    + "," + Convert.ToString(iGroupType)
                    + ")";

                // Keeps only the newest iRecentItems rows with a non-zero GROUP_TYPE for this user
                // and object type, ordered by LAST_USED_DATE. For example, with a limit of 5 and
                // six such rows after the upsert, the oldest one is deleted. Rows whose GROUP_TYPE
                // is 0 are never removed here.
                sSQL[1] = " DELETE FROM RESENT_LIST "
                +" WHERE " 
                +" OBJECT_TYPE = "
                + Convert.ToString(iType) 
                +" AND LOGIN_NAME = N'"+ oTools.CompileSQL(sLoginName.ToString()) +"'"
                +" AND " 
                +" GROUP_TYPE <> 0  " 
                +" AND OBJECT_ID NOT IN " 
                +" ( " 
                +" SELECT TOP "
                + Convert.ToString(iRecentItems)
                +" OBJECT_ID FROM RESENT_LIST "
                +" WHERE OBJECT_TYPE = "
                + Convert.ToString(iType) 
                +" AND GROUP_TYPE <> 0 AND LOGIN_NAME =N'"+ oTools.CompileSQL(sLoginName.ToString())+ "'"
                +" ORDER BY LAST_USED_DATE DESC)"; 
                // The upsert comes first in the array so the item just used already has the newest
                // date when the trim picks which rows to keep.
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sParam, ref sErr);
                
                return iRetVal;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                iRetVal = -1;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, " saveRecentItems", "Tools.cs", "Shared");
                }
                catch
                {
                }
                return iRetVal;
            }
        }

        /// <summary>
        /// Delegates to FileManager.View after copying this instance's viewer settings and bLatest
        /// onto a new FileManager. It returns 1 only when FileManager.View returns exactly 1.
        /// </summary>
        public int View(string sSourceFile, ref string rsErr)
        {
            int iRetVal = -1, iFunRetVal = -1;
            try
            {
                FileManager.FileManager oFMClass = new FileManager.FileManager(ref oTools);
                oFMClass.iDocumenIdForViewing = iDocumenIdForViewing;
                oFMClass.IsviewerSet = IsviewerSet;
                oFMClass.iUser_Viewer = iUser_Viewer;
                oFMClass.LatestDoc = bLatest;
                iRetVal = oFMClass.View(sSourceFile, ref rsErr);
                if (iRetVal != 1) goto CleanUp;
            }
            catch(Exception ex) {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "View", "DocumentTools", "Utilities");
                }
                catch
                { }
                goto CleanUp;
            }
            iFunRetVal = 1;
        CleanUp:
            return iFunRetVal;
        }

        /// <summary>
        /// Copies a document's stored file to the temp folder under its original name and hands
        /// that path to Process.Start. It returns -1 if the lookup finds nothing or if the copy or
        /// start fails.
        /// </summary>
        public int ViewCorrespondenceDocument(int viDocID, ref string rsErr)
        {
            int iRetVal = -1, iFunRetVal = -1;
            string[] sSQL = new string[1];
            string sFileName = "", sTempFile = "";
            DataSet oDs = null;

            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools); 
            // Joins DOC_INFO to FILE_INDEX to get the file ID and the original name of the file
            // attached to the given IDOC_ID.
            sSQL[0] = "*, Select FI.FILE_ID, FI.ORIGINAL_F_NAME "
                + "From DOC_INFO INNER JOIN FILE_INDEX FI " 
                + " ON FI.FILE_ID = DOC_INFO.FILE_ID "
                + " Where IDOC_ID = "
                + viDocID.ToString();
            try
            {
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);
                if (iRetVal != 1) goto CleanUp;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto CleanUp;
            }
            // No matching row means there is no file for this document ID. The method stops with a
            // message instead of indexing an empty table.
            if (oDs.Tables[0].Rows.Count == 0)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6094"), 700091, true);
                goto CleanUp;
            }
            // Only the first row is used if the join returns more than one.
            int liTempFileId = Convert.ToInt32(oDs.Tables[0].Rows[0]["FILE_ID"].ToString());
            sFileName = oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
            // Characters not allowed in file names are removed before the name is joined to the
            // temp path. Otherwise building or writing the path could fail.
            sFileName = oTools.RemoveIllegalCharacters_In_FileNames(sFileName);
            sTempFile = Path.GetTempPath();
            // The temp path is given a trailing backslash if it lacks one, so the file name is
            // joined as a child of the folder.
            if (!sTempFile[sTempFile.Length - 1].ToString().Equals("\\")) sTempFile += "\\";
            sTempFile += sFileName;
            try
            {
                // The 0 passed as the last argument to Copy is used as is. A result below 1 is
                // rethrown with the error text that Copy supplied.
                if (oFileManager.Copy(liTempFileId, sTempFile, ref rsErr, 0) < 1) throw new Exception(rsErr);
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto CleanUp;
            }
            try
            {
                System.Diagnostics.Process.Start(sTempFile);
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto CleanUp;
            }
            iFunRetVal = 1;
        CleanUp:
            sFileName = null;
            sTempFile = null;
            sSQL = null;
            oFileManager = null;
            return iFunRetVal;
        }

        /// <summary>
        /// Opens the AutoVue viewer on a source file, with markups saved to the given folder. It
        /// returns 1 after the modal window closes.
        /// </summary>
        public int ViewMarkups(string vsSourceFile, string vsMarkupFileFolder, ref string rsErr)
        {

            int iRetVal = -1;
            try
            {
                AutoVue.AutoVueTools oAV = new AutoVue.AutoVueTools(ref oTools);
                // EnableDisablePrint must return 1 before the viewer form is created; any other
                // result aborts with its error text.
                if (oAV.EnableDisablePrint(ref rsErr) != 1) throw new Exception(rsErr);
                AutoVue.frmAutoView oFrmAV = new AutoVue.frmAutoView(ref oTools);
                oFrmAV.SourceFile = vsSourceFile;
                oFrmAV.MarkupFileLocation = vsMarkupFileFolder;
                // The markup mode is set to CreateToFolder, so markups go to vsMarkupFileFolder.
                oFrmAV.MarkupEditMode = (int)Enumerators.MarkUp.EnumMarkup.CreateToFolder;

                oFrmAV.ShowDialog();
            }
            catch (Exception Ex)
            {
                // "Class not registered" is the text COM gives when a component is not registered
                // on the machine. That case gets its own message; every other exception gets the
                // generic message followed by the exception text.
                if (Ex.Message.Contains("Class not registered"))
                {
                    rsErr = MsgManager.GetMessage("M_6188");
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_6187") + Ex.Message; /*Failed to view markups(autovue) */
                }
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto CleanUp;
            }
            iRetVal = 1;
        CleanUp:
            return iRetVal;
        }

        /// <summary>
        /// Reports through rbIsReadOnly whether the file carries the ReadOnly attribute. A missing
        /// file returns -1 and leaves rbIsReadOnly false.
        /// </summary>
        public int IsReadOnly(string vsFilePath, ref bool rbIsReadOnly, ref string rsErr)
        {
            int iRetVal = -1;
            rbIsReadOnly = false;
            try
            {
                if (!File.Exists(vsFilePath))
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6994"), 2020008, true); /*'File does not exist');*/
                    goto CleanUp;
                }
                // FileAttributes is a flags enum, so ToString lists every set flag, for example
                // "ReadOnly, Archive". Searching that text for ReadOnly finds the flag even when
                // others are present.
                if (File.GetAttributes(vsFilePath).ToString().Contains("ReadOnly"))
                {
                    rbIsReadOnly = true;
                }
                else
                {
                    rbIsReadOnly = false;
                }
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto CleanUp;
            }
            iRetVal = 1;
        CleanUp:
            return iRetVal;
        }

        /// <summary>
        /// Classifies an ID by running six COUNT queries in one batch and returning the kind for
        /// the first table whose count is exactly 1. Any failure, including a wrong table count,
        /// returns Unknown and discards the error text.
        /// </summary>
        public Enumerators.Document.DocumentType GetDocumentType(int IDToBeEvaluated)
        {
            try
            {
                string errMsg = string.Empty;
                string[] sSQL = new string[6];
                DataSet oDsPath = new DataSet();
                sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO WHERE IDOC_ID = " + IDToBeEvaluated.ToString();
                // Tables 1 to 4 count DOC_INFO_ASSO rows where the ID is the associated document,
                // each limited to one association type. Table 5 treats the ID as a FILE_INDEX file
                // ID.
                sSQL[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() + 
                    " AND ASSOCIATION_TYPE = " +(int)Enumerators.Document.DocumentAssociationType.UsedIn;
                sSQL[2] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() + " AND ASSOCIATION_TYPE = " + (int)Enumerators.Document.DocumentAssociationType.ReferenceIn;
                sSQL[3] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() + " AND ASSOCIATION_TYPE = " + (int)Enumerators.Document.DocumentAssociationType.Inter_Link;
                sSQL[4] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() + " AND ASSOCIATION_TYPE = " + (int)Enumerators.Document.DocumentAssociationType.Attachement;
                sSQL[5] = "*, SELECT COUNT(*) AS ICOUNT FROM FILE_INDEX WHERE FILE_ID = " + IDToBeEvaluated.ToString();

                if (oTools.GetData(oTools.Native, sSQL, ref oDsPath, ref errMsg) != 1) throw new Exception(errMsg);
                // The indexing below assumes exactly six tables in query order, so any other count
                // is treated as failure.
                if (oDsPath == null || oDsPath.Tables.Count == 0 || oDsPath.Tables.Count != 6) throw new Exception(oTools.GetMessage("Failed to get document types", 2020009, true));

                // The order of these checks sets the precedence, and only a count of exactly 1
                // matches. For example, an ID with no DOC_INFO row, two UsedIn links and one
                // ReferenceIn link skips table 1 (count 2) and returns ReferenceInObject.
                if (Convert.ToInt32(oDsPath.Tables[0].Rows[0]["ICOUNT"].ToString()) == 1) return Enumerators.Document.DocumentType.PrimaryDocument;
                if (Convert.ToInt32(oDsPath.Tables[1].Rows[0]["ICOUNT"].ToString()) == 1) return Enumerators.Document.DocumentType.UsedInObject;
                if (Convert.ToInt32(oDsPath.Tables[2].Rows[0]["ICOUNT"].ToString()) == 1) return Enumerators.Document.DocumentType.ReferenceInObject;
                if (Convert.ToInt32(oDsPath.Tables[3].Rows[0]["ICOUNT"].ToString()) == 1) return Enumerators.Document.DocumentType.InterlinkObject;
                if (Convert.ToInt32(oDsPath.Tables[4].Rows[0]["ICOUNT"].ToString()) == 1) return Enumerators.Document.DocumentType.AttachmentObject;
                if (Convert.ToInt32(oDsPath.Tables[5].Rows[0]["ICOUNT"].ToString()) == 1) return Enumerators.Document.DocumentType.Attachment;

                return Enumerators.Document.DocumentType.Unknown;
                
            }
            catch
            {
                return Enumerators.Document.DocumentType.Unknown;
            }
        }

        /// <summary>
        /// Runs only the COUNT query for the requested kind. It returns that same kind when the
        /// count is exactly 1, and Unknown otherwise or on any failure.
        /// </summary>
        public Enumerators.Document.DocumentType GetDocumentType(int IDToBeEvaluated, Enumerators.Document.DocumentType eDocType)
        {
            try
            {
                string errMsg = string.Empty;
                string[] sSQL = new string[1];
                DataSet oDsPath = new DataSet();
                int iValue = -1;
                if (eDocType == Enumerators.Document.DocumentType.PrimaryDocument)
                {
                    sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO WHERE IDOC_ID = " + IDToBeEvaluated.ToString();
                }
                if (eDocType == Enumerators.Document.DocumentType.UsedInObject)
                {
                    sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() +
                        " AND ASSOCIATION_TYPE = " + (int)Enumerators.Document.DocumentAssociationType.UsedIn;
                }
                if (eDocType == Enumerators.Document.DocumentType.ReferenceInObject)
                {
                    sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() + " AND ASSOCIATION_TYPE = " + (int)Enumerators.Document.DocumentAssociationType.ReferenceIn;
                }
                if (eDocType == Enumerators.Document.DocumentType.InterlinkObject)
                {
                    sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() + " AND ASSOCIATION_TYPE = " + (int)Enumerators.Document.DocumentAssociationType.Inter_Link;
                }
                if (eDocType == Enumerators.Document.DocumentType.AttachmentObject)
                {
                    sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + IDToBeEvaluated.ToString() + " AND ASSOCIATION_TYPE = " + (int)Enumerators.Document.DocumentAssociationType.Attachement;
                }
                if (eDocType == Enumerators.Document.DocumentType.Attachment)
                {
                    sSQL[0] = "*, SELECT COUNT(*) AS ICOUNT FROM FILE_INDEX WHERE FILE_ID = " + IDToBeEvaluated.ToString();
                }

                if (oTools.GetData(oTools.Native, sSQL, ref oDsPath, ref errMsg) != 1) throw new Exception(errMsg);
                if (oDsPath == null || oDsPath.Tables.Count == 0 || oDsPath.Tables[0].Rows.Count <= 0) throw new Exception(oTools.GetMessage("Failed to get document types", 2020009, true));

                // If ICOUNT cannot be parsed, iValue becomes 0, so the result is Unknown.
                int.TryParse(oDsPath.Tables[0].Rows[0]["ICOUNT"].ToString(), out iValue);

                if (iValue == 1) return eDocType;

                return Enumerators.Document.DocumentType.Unknown;

            }
            catch
            {
                return Enumerators.Document.DocumentType.Unknown;
            }
        }

        /// <summary>
        /// Looks up the DOC_TYPE of the file behind a document. It sets CanSend to false when
        /// DOC_TYPE is 2 and to true for any other value.
        /// </summary>
        public int CanDocumentBeSendToTransmittal(int iDocID, ref bool CanSend, ref string ErrorOnFailure)
        {
            try
            {
                string[] sSQL = new string[1] { "*, SELECT DOC_TYPE FROM FILE_INDEX WHERE FILE_ID in(select FILE_ID from Doc_info DI where IDOC_ID= "+iDocID.ToString()+") " };
                DataSet oDs = new DataSet();
                if (oTools.GetData(oTools.Native, sSQL, ref oDs, ref ErrorOnFailure) < 1) throw new Exception(ErrorOnFailure);
                // A missing row or blank DOC_TYPE is treated as a failure, so CanSend is never set
                // from an empty value.
                if (oDs == null || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0 || oDs.Tables[0].Rows[0]["DOC_TYPE"].ToString().Trim().Equals(string.Empty)) throw new Exception(oTools.GetMessage("Failed to get document 'Brand' details", 2020010, true));
                if (Convert.ToInt32(oDs.Tables[0].Rows[0]["DOC_TYPE"].ToString()) == 2)
                {
                    CanSend = false;
                }
                else
                {
                    CanSend = true;
                }
                return 1;
            }
            catch
            {
                ErrorOnFailure = oTools.GetMessage("You cannot send this document to transmittal", 2020011, true);
                return -1;
            }
        }

        /// <summary>
        /// To Get File details for Attachment
        /// </summary>
        /// <param name="ObjectID"></param>
        /// <param name="oRevisionNo"></param>
        /// <param name="OriginalFileName"></param>
        /// <param name="FileID"></param>
        /// <param name="ErrorOnFailure"></param>
        /// <returns></returns>
        public int Get_FileDetails(int ObjectID, object oRevisionNo, ref string OriginalFileName, ref int FileID, ref string ErrorOnFailure)
        {
            // Finds the original file name and file ID for an object by searching three places in
            // one batch: the current and past revisions of a primary document, associations, and
            // FILE_INDEX directly. The result is written to the ref parameters.
            try
            {
                int iRevisionNo = -1; bool bRevNoCond = false;
                string[] sSQL = new string[3];
                DataSet oDs = new DataSet();
                // Only a boxed int turns on the revision filter; any other type searches across
                // all revisions. A null oRevisionNo makes GetType throw, which lands in the catch
                // and returns -1.
                if (oRevisionNo.GetType().Equals(typeof(int)))
                {
                    iRevisionNo = Convert.ToInt32(oRevisionNo);
                    bRevNoCond = true;
                }
                // UNION joins matches from DOC_INFO and DOC_INFO_REV into one table and drops
                // duplicate name and ID pairs. A given revision is found whether it is current or
                // older.
                sSQL[0] = "*, SELECT ORIGINAL_F_NAME, FI.FILE_ID "
                    +"FROM DOC_INFO INNER JOIN FILE_INDEX FI " 
                    +" ON FI.FILE_ID = DOC_INFO.FILE_ID "
                    +" WHERE IDOC_ID = "
                    + ObjectID.ToString() 
                    + " "+(bRevNoCond ? "AND INT_REV_NO = "+iRevisionNo.ToString():string.Empty)+" UNION "
                    + "SELECT ORIGINAL_F_NAME, FI.FILE_ID "
                    + "FROM DOC_INFO_REV INNER JOIN FILE_INDEX FI "
                    + " ON FI.FILE_ID = DOC_INFO_REV.FILE_ID "
                    + " WHERE IDOC_ID = "
                    + ObjectID.ToString()
                    + " "+(bRevNoCond ? "AND INT_REV_NO = "+iRevisionNo.ToString():string.Empty);
                // For associations, the revision filter applies to LINK_OBJECT_INT_REV_NO, the
                // revision of the linked object.
                sSQL[1] = "*, SELECT ORIGINAL_F_NAME, FILE_INDEX.FILE_ID FROM DOC_INFO_ASSO "
                    + "INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DOC_INFO_ASSO.FILE_ID "
                    + " WHERE DOC_ID_ASSO = "
                    + ObjectID.ToString() + " "
                    + (bRevNoCond ? "AND LINK_OBJECT_INT_REV_NO = " + iRevisionNo.ToString() : string.Empty); 
                // The third query treats ObjectID as a FILE_ID, so an ID that is itself a file
                // also resolves.
                sSQL[2] = "*, SELECT ORIGINAL_F_NAME, FILE_ID FROM FILE_INDEX WHERE FILE_ID = " + ObjectID.ToString();
                if (oTools.GetData(oTools.Native, sSQL, ref oDs, ref ErrorOnFailure) < 1) throw new Exception(ErrorOnFailure);
                if (oDs == null || oDs.Tables.Count == 0) throw new Exception(oTools.GetMessage("Failed to get document's file details", 2020012, true));
                string sTableName = string.Empty;
                // The last table with exactly one row wins, because later matches overwrite
                // sTableName. For example, if both the DOC_INFO query and the FILE_INDEX query
                // return one row, the FILE_INDEX values are used.
                foreach (DataTable dt in oDs.Tables)
	            {
                    if (dt.Rows.Count == 1) sTableName = dt.TableName;
	            }
                // If no table has exactly one row, OriginalFileName and FileID keep their incoming
                // values, yet the method still returns 1.
                if (!sTableName.Trim().Equals(string.Empty))
                {
                    OriginalFileName = oDs.Tables[sTableName].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    FileID = Convert.ToInt32(oDs.Tables[sTableName].Rows[0]["FILE_ID"].ToString());
                }
                return 1;
            }
            catch (Exception Ex)
            {
                ErrorOnFailure = Ex.Message;
                try 
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch 
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// This method returns a list of attachment object ids accessible for a primary doc
        /// </summary>
        /// <param name="ObjectID"></param>
        /// <param name="RevisionNo"></param>
        /// <param name="VersionNo"></param>
        /// <param name="ErrorOnFailure"></param>
        /// <returns></returns>
        public List<int> Get_Attachments_Accessible_For_User(int ObjectID, int RevisionNo, int VersionNo, ref string ErrorOnFailure)
        {
            // The list is created before the try, so the caller always gets a list back: filled on
            // success, and empty after any failure.
            List<int> AttachmentList = new List<int>();

            DataSet oDsAttachments = new DataSet();
            try
            {
                string[] sSQL = new string[1];
                // Selects associations linked to ObjectID at RevisionNo that pass at least one
                // access rule. The rules: the association type is not 0 or 1; the user's origin
                // and the creator's origin are both 3; the file has no file_origin row with
                // share_type other than 2; the user's origin shares the file with share_type other
                // than 2; or the user's origin is 3 and some origin of the file is 3.
                sSQL[0] = string.Format(@"*, SELECT fi.original_f_name,
                                   dia.file_id,
                                   dia.DOC_ID_ASSO,
                                   dia.association_type
                            FROM   doc_info_asso DIA
                                   INNER JOIN file_index FI
                                           ON FI.file_id = DIA.file_id
                                   LEFT JOIN doc_info
                                          ON doc_info.idoc_id = DIA.link_object_id
                                             AND doc_info.int_rev_no = DIA.link_object_int_rev_no
                                   LEFT JOIN doc_info_rev
                                          ON doc_info_rev.idoc_id = DIA.link_object_id
                                             AND doc_info_rev.int_rev_no = DIA.link_object_int_rev_no
                            WHERE  dia.LINK_OBJECT_ID = {0} AND DIA.link_object_int_rev_no={1} 
                                   AND EXISTS(SELECT 1 EXIST
                                               WHERE  DIA.association_type NOT IN(0, 1)
                                               UNION ALL
                                               SELECT 1 EXIST
                                               WHERE(SELECT origin
                                                       FROM   origin
                                                       WHERE  origin_id IN(SELECT origin_id
                                                                            FROM   user_mstr UML
                                                                            WHERE  UML.login_name = '{2}')) = 3 /*OriginType.Discipline*/
                                                      AND(SELECT origin
                                                           FROM   origin
                                                           WHERE  origin_id IN(SELECT origin_id
                                                                                FROM   user_mstr UML
                                                                                WHERE  UML.login_name = DIA.created_by)) = 3 /*OriginType.Discipline*/
                                               UNION ALL
                                               SELECT 1 EXIST
                                               WHERE  NOT EXISTS(SELECT 1
                                                                  FROM   file_origin
                                                                  WHERE  file_id = DIA.file_id
                                                                         AND share_type <> 2)
                                               UNION ALL
                                               SELECT 1 EXIST
                                               FROM   file_origin
                                               WHERE  file_id = DIA.file_id
                                                      AND origin_id IN(SELECT origin_id
                                                                        FROM   user_mstr
                                                                        WHERE  login_name = '{2}')
                                                      AND share_type <> 2
                                               UNION ALL
                                               SELECT 1 EXIST
                                               WHERE(SELECT origin
                                                       FROM   origin
                                                       WHERE  origin_id IN(SELECT origin_id
                                                                            FROM   user_mstr UML
                                                                            WHERE  UML.login_name = '{2}')) = 3
                                                      AND EXISTS(SELECT origin
                                                                  FROM   origin
                                                                  WHERE  origin_id IN(SELECT origin_id
                                                                                       FROM   file_origin
                                                                                       WHERE  file_id = DIA.file_id)
                                                                         AND origin = 3))  ", ObjectID, RevisionNo, oTools.CompileSQL(oTools.LoginName));
                // The login name goes through oTools.CompileSQL before being placed in the quoted
                // {2} positions of the query.
                if (oTools.GetData(oTools.Native, sSQL, ref oDsAttachments, ref ErrorOnFailure) < 1) throw new Exception(ErrorOnFailure);
                // Having no accessible attachments is treated as an error. The caller gets an
                // empty list with ErrorOnFailure set, the same as a query failure.
                if (oDsAttachments == null || oDsAttachments.Tables.Count == 0 || oDsAttachments.Tables[0].Rows.Count == 0) throw new Exception("Failed to get attachment list");
                // Collects DOC_ID_ASSO from every returned row in query order.
                for (int liIndex = 0; liIndex < oDsAttachments.Tables[0].Rows.Count; liIndex++)
                {
                    int iObjectId = Convert.ToInt32(oDsAttachments.Tables[0].Rows[liIndex]["DOC_ID_ASSO"].ToString());
                    AttachmentList.Add(iObjectId);
                }
                return AttachmentList;
            }
            catch (Exception Ex)
            {
                ErrorOnFailure = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "Get_Attachments_Accessible_For_User", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                // Returns whatever was added before the exception, which is empty because the loop
                // cannot throw after its rows are validated.
                return AttachmentList;
            }
        }

        #endregion
    }
}

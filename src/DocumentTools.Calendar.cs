/*
 * Groups unrelated document helpers of the DocumentTools partial class, and most of them report
 * their outcome as an int code plus an error string. One part reads a file's first bytes to decide
 * whether a trailing numeric extension should be stripped from its name. Another part fills mail
 * message bookmarks from dataset rows. Others read and cache the double-click preference, check
 * revisions and plants, and walk a working-day calendar to find a correspondence reply date. The
 * rest queue PDF conversion requests and run the Specter flow, which clears the IN, OUT and MERGED
 * folders, loads details into the shared QueuedItems field, then converts and adds Specters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Columns;
using PDFViewer;
using Shared;
using System.Reflection;
using Microsoft.VisualBasic.FileIO;
using System.Runtime;
using System.Linq;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region Open Legacy
        /// <summary>
        /// Splits a path into a clipped path, an extension and a file name, all trimmed and
        /// upper-cased. A trailing numeric extension is removed only when GetNativeApplication
        /// returns 2. Example: "c:\a\report.doc.3" with code 2 gives ".3", which parses to 3, so
        /// the clipped path is "C:\A\REPORT.DOC", the type is ".DOC" and the name is "REPORT.DOC".
        /// sFileNameWithoutExtension comes from Path.GetFileName, so the extension stays in it.
        /// </summary>
        public void GetOriginalFileName(string sFilePath, out string sClippedFilePath, out string sFileType, out string sFileNameWithoutExtension)
        {
            int iFileNo = default(int);

            // Any code other than 2 takes the plain branch. That includes 0, which is returned for
            // an unwritable path or a read error, so the path is then used unchanged.
            iFileNo = GetNativeApplication(sFilePath.Trim().ToUpper());


            if (iFileNo == 2)
            {
                string sFileNo = System.IO.Path.GetExtension(sFilePath.Trim().ToUpper());
                int i32FileNo = 0;
                // The dot is stripped before parsing. A non-numeric extension such as ".DOC" fails
                // TryParse and falls back to the unchanged path.
                if (int.TryParse(sFileNo.Replace(".", string.Empty).ToString(), out i32FileNo))
                {
                    // Replace removes the dot-number text wherever it occurs in the path, so the
                    // result is the path without that suffix.
                    sClippedFilePath = sFilePath.Trim().ToUpper().Replace("." + i32FileNo.ToString(), string.Empty);
                    sFileType = System.IO.Path.GetExtension(sClippedFilePath);
                    sFileNameWithoutExtension = System.IO.Path.GetFileName(sClippedFilePath);
                }
                else
                {
                    sFileNameWithoutExtension = System.IO.Path.GetFileName(sFilePath.Trim().ToUpper());
                    sClippedFilePath = sFilePath.ToString().Trim().ToUpper();
                    sFileType = System.IO.Path.GetExtension(sClippedFilePath);
                }
            }
            else
            {
                sFileNameWithoutExtension = System.IO.Path.GetFileName(sFilePath.Trim().ToUpper());
                sClippedFilePath = sFilePath.ToString().Trim().ToUpper();
                sFileType = System.IO.Path.GetExtension(sClippedFilePath);
            }
        }
        /// <summary>
        /// Returns 0 when oTools.CanWrite refuses the path or any error occurs, and a warning box
        /// is shown on error. Returns 2 when the first six bytes match the fixed digit string, and
        /// 1 for any other readable file.
        /// </summary>
        public int GetNativeApplication(string sFilePath)
        {
            try
            {
                string sErr = string.Empty;
                if (oTools.CanWrite(sFilePath, ref sErr) == true)
                {
                    // Opens the existing file and reads at most six bytes. If the file is shorter,
                    // the unread array slots keep their default 0.
                    FileStream objFStream = new FileStream(sFilePath, FileMode.Open);
                    byte[] b = new byte[6];
                    int i32Read = objFStream.Read(b, 0, 6);
                    objFStream.Close();
                    string signature = string.Empty;
                    // Each byte is appended as unpadded decimal text. For example, bytes 1, 20,
                    // 255, 0, 0, 0 become "120255000".
                    foreach (byte sigByte in b)
                    {
                        signature += sigByte.ToString();
                    }
                    if (signature == "358571675850")
                    {
                        return 2;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 0;
                }

            }
            catch (Exception Ex)
            {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_4262") + Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return 0;
            }
        }
        #endregion
        #region OutLook Methods

        /// <summary>
        /// Fills bookmarks in an existing .MSG file through the oOutlook link. Word values go in
        /// together with a subject, and custom properties go in separately. The method returns 1 if
        /// at least one of the two inserts succeeded and -1 otherwise. rsErr can still hold an
        /// informational message on success, for example when one of the two datasets was empty, so
        /// callers must test the return value rather than rsErr.
        /// </summary>
        private int OutLookMapping(string vsSourceFilePath, int iDocId, ref DataSet roDsWordValues, ref DataSet roDsCustomProperties, ref string rsErr)
        {
            int iRet = -1;

            int j = 0;
            int count = 0;
            string sValue = "";
            string sBookMarkName = "";
            object missing = System.Reflection.Missing.Value;
            object prompt = false; object readOnly = false; object isVisible = false;
            System.Collections.Generic.Dictionary<string, string> oValues = new System.Collections.Generic.Dictionary<string, string>();
            AppLink.WrenchOutlookLink oOutlook = new AppLink.WrenchOutlookLink();

            try
            {
                try
                {
                    // A missing file or a non-.MSG extension only sets rsErr, and iRet stays -1.
                    // The extension test is case-insensitive because of ToUpper.
                    if (System.IO.File.Exists(vsSourceFilePath) == false)
                        rsErr = WMsg.MsgManager.GetMessage("M_6941");
                    else if (System.IO.Path.GetExtension(vsSourceFilePath).ToString().Trim().ToUpper().Equals(".MSG") == false && System.IO.Path.GetExtension(vsSourceFilePath).ToString().Trim().ToUpper().Equals(".MSG") == false)
                        rsErr = WMsg.MsgManager.GetMessage("M_6942");
                    else
                    {
                        if (oOutlook.StartOutlook(ref rsErr) == AppLink.WrenchOutlookLink.ReturnCodes.SUCCESS)
                        {
                            if (oOutlook.OpenMSG(vsSourceFilePath, ref rsErr) == AppLink.WrenchOutlookLink.ReturnCodes.SUCCESS)
                            {

                                // Each row maps BOOKMARK_MSG to VALUE. A bookmark name that
                                // repeats makes Dictionary.Add throw, and the inner catch turns
                                // that into -1 with the exception text.
                                if (roDsWordValues != null && roDsWordValues.Tables.Count > 0 && roDsWordValues.Tables[0].Rows.Count > 0)
                                {
                                    count = roDsWordValues.Tables[0].Rows.Count;
                                    for (j = 0; j < count; j++)
                                    {
                                        sValue = "";
                                        sBookMarkName = roDsWordValues.Tables[0].Rows[j]["BOOKMARK_MSG"].ToString();
                                        sValue = roDsWordValues.Tables[0].Rows[j]["VALUE"].ToString();
                                        oValues.Add(sBookMarkName, sValue);

                                    }
                                    String sSubject = string.Empty;
                                    // The subject is DOC_NO, optionally followed by the
                                    // description. It stays empty if the lookup finds nothing.
                                    CollectSubjectdetails(ref sSubject, iDocId);//Get the Subject value from DBO
                                    if (oOutlook.InsertValuesToBookMarksAndSubject(ref oValues, sSubject, ref rsErr) != AppLink.WrenchOutlookLink.ReturnCodes.SUCCESS)
                                    {
                                        throw new Exception("Unable to insert values to bookmarks." + rsErr);
                                    }
                                    else
                                    {
                                        iRet = 1;
                                    }
                                }
                                else
                                {
                                    // An empty word-value dataset is not fatal. Processing still
                                    // moves on to the custom properties below.
                                    rsErr = WMsg.MsgManager.GetMessage("M_6295");
                                }
                                // The dictionary is cleared so that bookmark names from the word
                                // values cannot collide with the custom property names added next.
                                count = 0;
                                oValues.Clear();
                                if (roDsCustomProperties != null && roDsCustomProperties.Tables.Count > 0 && roDsCustomProperties.Tables[0].Rows.Count > 0)
                                {
                                    count = roDsCustomProperties.Tables[0].Rows.Count;
                                    for (j = 0; j < count; j++)
                                    {
                                        sValue = "";
                                        sBookMarkName = roDsCustomProperties.Tables[0].Rows[j]["BOOKMARK_MSG"].ToString();
                                        sValue = roDsCustomProperties.Tables[0].Rows[j]["VALUE"].ToString();
                                        oValues.Add(sBookMarkName, sValue);

                                    }

                                    // Custom properties go through the insert call that takes no
                                    // subject, so the subject set above is not touched again.
                                    if (oOutlook.InsertValuesToBookMarks(ref oValues, ref rsErr) != AppLink.WrenchOutlookLink.ReturnCodes.SUCCESS)
                                    {
                                        throw new Exception("Unable to insert custom property values to bookmarks." + rsErr);
                                    }
                                    else
                                    {
                                        iRet = 1;
                                    }
                                }
                                else
                                {
                                    rsErr = WMsg.MsgManager.GetMessage("M_6294");
                                }
                            }
                            else
                            {
                                throw new Exception("Unable to open msg file." + rsErr);
                            }
                        }
                        else
                        {
                            throw new Exception("Unable to start outlook." + rsErr);
                        }

                    }


                }
                #region catch
                catch (Exception Ex)
                {
                    // Every failure inside, including the thrown start, open and insert errors,
                    // ends here with iRet -1 and the exception text in rsErr.
                    iRet = -1;
                    rsErr = Ex.Message;
                }
                #endregion
            }
            catch
            {
                throw;
            }
            return iRet;
        }

        /// <summary>
        /// Builds the subject as "DOC_NO - DOC_DESCRIPTION", or just DOC_NO when the description is
        /// empty. For example, "D-100" with "Pump" gives "D-100 - Pump". sSubject keeps its
        /// incoming value if the query fails or returns no row. Exceptions are swallowed.
        /// </summary>
        private void CollectSubjectdetails(ref string sSubject, int iDocId)
        {
            string[] sMode = new string[1];
            string sErr = string.Empty;
            string szErr = string.Empty;
            DataSet ds = new DataSet();
            int iRet = -1;
            try
            {

                sMode[0] = "*,SELECT DOC_NO ,DOC_DESCRIPTION from DOC_INFO WHERE IDOC_ID=" + iDocId.ToString();
                iRet = oTools.GetData(oTools.Native, sMode, ref ds, ref sErr);
                if (iRet != -1)
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = ds.Tables[0].Rows[0];
                        if (dr != null)
                        {
                            sSubject = dr["DOC_NO"].ToString();
                            if (dr["DOC_DESCRIPTION"].ToString().Length > 0)
                                sSubject = sSubject + " - " + dr["DOC_DESCRIPTION"].ToString();
                        }
                    }
                }
                // Resets the shared iDocIdForCheckedInDocument field whenever the query step
                // completes, whether or not a row was found.
                iDocIdForCheckedInDocument = -1;
            }
            catch (Exception Ex)
            { }

        }
        #endregion



        #region Double_Click_Operation_Methods
        /// <summary>
        /// Reads the cached DOCUMENT_DOUBLE_CLICK_OPRATION entry (item type 0). Its CACHE_VALUE
        /// holds a DocumentDoubleClickSettings member name, which is turned back into an int.
        /// iOperation becomes 0 when nothing is cached or the cache call fails.
        /// </summary>
        public void GetCachedOperation(ref int iOperation, ref string sErr)
        {
            string[] sMode = new string[1];
            DataSet ds = new DataSet();
            int iRet = -1;
            Nucleus_GateWay.cUtilities objCUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
            Shared.NucleusEnumerators.ReturnCode_Nucleus retVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
            Int32 iCacheType = -1;
            Int32 iCacheItemType = -1;
            string sValue = string.Empty;
            string sValueName = string.Empty;

            try
            {
                iCacheType = (int)Shared.NucleusEnumerators.Caching.DOCUMENT_DOUBLE_CLICK_OPRATION;
                iCacheItemType = 0;
                retVal = objCUtilities.GetCacheDetails(ref ds, iCacheType, iCacheItemType, sValue, ref sErr);

                if (retVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        sValueName = ds.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        // Enum.Parse throws on a name that is not defined. The catch then shows
                        // the message, and iOperation keeps the value the caller passed in.
                        iOperation = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.DocumentDoubleClickSettings), sValueName);
                    }
                    else
                    {
                        iOperation = 0;
                    }
                }
                else
                {
                    iOperation = 0;
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                sMode = null;
                ds = null;
            }
        }

        /// <summary>
        /// Prompts only when iOperation is 0 or 4, and otherwise leaves it untouched. The dialog's
        /// DialogResult becomes the new iOperation. When the user ticks isShowMessage and picks a
        /// value above 0 other than 4, that choice is stored by name so that GetCachedOperation
        /// returns it later without prompting.
        /// </summary>
        public void ShowMessageForDoubleClickOperation(ref int iOperation, ref string sErr, bool bShowSpecter = true)
        {
            bool bShowMessage = false;
            string[] sMode = new string[1];
            string[] sOption = new string[1];
            int iRet = -1;
            frmMessage frmMsg = null;
            Nucleus_GateWay.cUtilities objCUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
            DataSet dsTemp = null;
            DataRow drCache = null;
            Shared.NucleusEnumerators.ReturnCode_Nucleus retVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
            string sValueName = string.Empty;

            try
            {
                if (iOperation == 0 || iOperation == 4)
                {
                    frmMsg = new frmMessage(ref oTools);
                    frmMsg.ShowSpecterButton = bShowSpecter;
                    frmMsg.ShowDialog();
                    bShowMessage = frmMsg.isShowMessage;
                    iOperation = frmMsg.DialogResult;

                    // The cache stores the enum member name, not the number, which matches the
                    // Enum.Parse in GetCachedOperation.
                    sValueName = Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.DocumentDoubleClickSettings), iOperation);
                    #region Caching
                    if (bShowMessage && iOperation > 0 && iOperation != 4)
                    {
                        dsTemp = new DataSet();
                        // If the cache schema cannot be fetched, the method reports it and returns
                        // early. The finally block still disposes the dialog.
                        if ((int)objCUtilities.GetSchemaCreateCache(ref dsTemp, ref sErr) == (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        drCache = dsTemp.Tables["INPUT_MAIN"].NewRow();
                        drCache["PROCESS_ID"] = (int)Shared.NucleusEnumerators.MainProcess.CREATE;
                        drCache["CACHE_TYPE"] = (int)Shared.NucleusEnumerators.Caching.DOCUMENT_DOUBLE_CLICK_OPRATION;
                        drCache["CACHE_ITEM_TYPE"] = 0;
                        drCache["CACHE_VALUE"] = sValueName;
                        dsTemp.Tables["INPUT_MAIN"].Rows.Add(drCache);
                        dsTemp.AcceptChanges();
                        if (dsTemp.Tables["INPUT_MAIN"].Rows.Count > 0)
                        {
                            if (objCUtilities.CreateCache(ref dsTemp, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                            {
                                throw new Exception(sErr);
                            }
                        }
                    }
                    #endregion
                }

            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                if (frmMsg != null)
                    frmMsg.Dispose();
                sMode = null;
                sOption = null;
            }

        }
        #endregion
        #region Check_Latest_Document_Methods
        /// <summary>
        /// Returns true when IsLatest says the revision is current, or when the user answers Yes to
        /// the M_82 warning. Returns false on No or on an error. iLatestRevNo is filled by
        /// IsLatest.
        /// </summary>
        public bool WarnObjectLatestRevision_Proceed(int iObjId, int iObjRevNo, ref int iLatestRevNo)
        {
            string sErr = string.Empty;
            string sTemp = string.Empty;
            bool retVal = false;
            try
            {
                // The error is raised only if IsLatest returns a negative code and also supplies
                // text. A negative code with empty text falls through with retVal false, so the
                // user is asked.
                if (IsLatest(iObjId, iObjRevNo, ref retVal, ref iLatestRevNo, ref sErr) < 0 && sErr.Length > 0)
                    throw new Exception(sErr);
                if (retVal == true)
                    return true;
                if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_82"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return false;
                else
                    return true;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Returns 1 when iObjectID is 0 or less, since there is nothing to check, or when the
        /// plant recorded for the object with OPERATION_TYPE 0 equals oTools.miPlantID. Returns -1
        /// with a message naming sOperation and the owning plant when the plants differ. Returns -1
        /// when no plant row exists or the query or code throws.
        /// </summary>
        public int CheckExtendedObjects(int iObjectType, string sOperation, int iObjectID, ref string sErr)
        {
            sErr = "";
            int iRetVal = -1;
            int iPlantId = 0;
            string sPlantDesc = string.Empty;
            DataSet mDs = new DataSet();
            string[] sMode = new string[1];
            string sObjectType = string.Empty;
            sObjectType = sObjectType.ToLower();
            try
            {
                if (iObjectID <= 0)
                {
                    return 1;
                }
                // The numeric type becomes its Enumerators.Objects name for the message. A value
                // that is not defined becomes its digits as text.
                sObjectType = Convert.ToString((Enumerators.Objects)iObjectType);
                sMode[0] = "*,SELECT PO.PLANT_ID,PM.PLANT_DESC FROM PLANT_OBJECTS PO INNER JOIN PLANT_MASTER PM ";
                sMode[0] += " ON PO.PLANT_ID = PM.PLANT_ID WHERE PO.OBJECT_TYPE = " + iObjectType.ToString() + " AND PO.OBJECT_ID = " + iObjectID.ToString() + " AND PO.OPERATION_TYPE= 0";
                iRetVal = oTools.GetData(oTools.Native, sMode, ref mDs, ref sErr);

                if (iRetVal != -1)
                {
                    if (mDs != null && mDs.Tables.Count > 0 && mDs.Tables[0].Rows.Count > 0)
                    {
                        // A PLANT_ID that cannot be parsed leaves iPlantId at 0, and that value is
                        // then compared with the current plant.
                        int.TryParse(mDs.Tables[0].Rows[0]["PLANT_ID"].ToString(), out iPlantId);
                        sPlantDesc = mDs.Tables[0].Rows[0]["PLANT_DESC"].ToString();
                        if (iPlantId != oTools.miPlantID)
                        {
                            iRetVal = -1;
                            // BOM keeps its upper-case wording, while other types are lower-cased
                            // in the message.
                            if (iObjectType == (int)Shared.Enumerators.Objects.BOM)
                                sErr = WMsg.MsgManager.GetMessage("M_7493") + sOperation + " this BOM. This BOM is created in the plant - " + sPlantDesc + ".";
                            else
                                sErr = WMsg.MsgManager.GetMessage("M_7493") + sOperation + " this " + sObjectType.ToLower() + " . This " + sObjectType.ToLower() + " is created in the plant - " + sPlantDesc + ".";
                            return iRetVal;
                        }
                        else
                        {
                            iRetVal = 1;
                        }
                        return iRetVal;
                    }
                    else
                    {
                        sErr = WMsg.MsgManager.GetMessage("M_5985");
                        iRetVal = -1;
                        return iRetVal;
                    }
                }
                else
                {
                    // A failed query returns -1 with whatever sErr GetData set.
                    return iRetVal;
                }
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                return -1;
            }
        }

        #region Correspondance Reply Date Methods

        /// <summary>
        /// Priority 0 means no reply date, so sReplyDate is left as passed. An outgoing letter with
        /// an issue date counts from the issue date; otherwise it counts from the letter date. If
        /// the chosen date text is empty, sReplyDate is left unchanged.
        /// </summary>
        public void GetCorrespondanceReplyDate(int iProjectId, int iCorres_GenoKey, string sCorres_Direction, int iCorres_Priority, string sLetterDate, string sIssueDate, ref string sReplyDate)
        {
            try
            {
                if (iCorres_Priority == 0)
                    return;
                int iCalendarId = -1;
                int iReplyDuration = -1;
                //get the values sCalendarId and iReplyDuration . Priority - 1 = high , 2 = medium, 3 = low
                GetCalendarAndDuration(iProjectId, iCorres_GenoKey, iCorres_Priority, ref iCalendarId, ref iReplyDuration);
                //Then get the nth working day from incriment . if out going , issue date , else iCorres_LetterDate
                if (sCorres_Direction.ToUpper().Equals("OUTGOING") && sIssueDate.Length > 0)
                {
                    sReplyDate = GetNthWorkingDay(sIssueDate, iCalendarId, iReplyDuration);
                }
                else if (sLetterDate.Length > 0)
                    sReplyDate = GetNthWorkingDay(sLetterDate, iCalendarId, iReplyDuration);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs the project-level query into table 0 and the document-level query into table 1. The
        /// loop expects one result table per statement, in that order. Both outputs are 0 unless a
        /// positive calendar and a positive duration for the given priority are found.
        /// </summary>
        private void GetCalendarAndDuration(int iProjectId, int iCorres_GenoKey, int iCorres_Priority, ref int iCalendarId, ref int iReplyDuration)
        {
            iCalendarId = 0;
            iReplyDuration = 0;
            string sErr = string.Empty;
            string[] sMode = new string[2];
            DataSet ds = new DataSet();
            try
            {
                sMode[0] = "*, select CALENDAR_ID,AGEING_DAYS_HIGH,AGEING_DAYS_MEDIUM,AGEING_DAYS_LOW from ORDER_MASTER where ORDER_ID = " + iProjectId.ToString();//Get the calendar and incriment from project level if this doesn't exists go to the doc level
                sMode[1] = "*, select SYS_CONFIG.CALENDAR_ID,DP_LEVEL_DOC.AGEING_DAYS_HIGH,DP_LEVEL_DOC.AGEING_DAYS_MEDIUM,DP_LEVEL_DOC.AGEING_DAYS_LOW from DP_LEVEL_DOC,SYS_CONFIG where GENO_KEY = " + iCorres_GenoKey.ToString();

                // Only a failure code that comes with error text is treated as an exception. A
                // failure without text simply yields an empty or partial dataset.
                if (oTools.GetData(oTools.Native, sMode, ref ds, ref sErr) == -1 && sErr.Length > 0)
                    throw new Exception(sErr);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Each table with a row overwrites both values. The loop stops at the first
                    // table whose CALENDAR_ID is positive. Example: a project row with an empty
                    // CALENDAR_ID parses to 0, so the document-level row is used; with calendar 5,
                    // priority 2 and AGEING_DAYS_MEDIUM 10 the result is (5, 10).
                    for (int i = 0; i < ds.Tables.Count; i++)
                    {
                        if (ds.Tables[i].Rows.Count > 0)
                        {
                            int.TryParse(ds.Tables[i].Rows[0]["CALENDAR_ID"].ToString(), out iCalendarId);
                            if (iCorres_Priority == 1)
                            {
                                int.TryParse(ds.Tables[i].Rows[0]["AGEING_DAYS_HIGH"].ToString(), out iReplyDuration);
                            }
                            else if (iCorres_Priority == 2)
                            {
                                int.TryParse(ds.Tables[i].Rows[0]["AGEING_DAYS_MEDIUM"].ToString(), out iReplyDuration);
                            }
                            else if (iCorres_Priority == 3)
                            {
                                int.TryParse(ds.Tables[i].Rows[0]["AGEING_DAYS_LOW"].ToString(), out iReplyDuration);
                            }

                            // The break depends only on the calendar. A project with calendar 3
                            // but an empty ageing column stops here with duration 0 and does not
                            // fall back to the document level.
                            if (iCalendarId > 0)
                            {
                                break;
                            }
                        }
                    }
                    // A missing calendar or duration, or a priority outside 1 to 3, leaves
                    // duration 0, and both values are then reset to 0.
                    if (iCalendarId <= 0 || iReplyDuration <= 0)
                    {
                        iCalendarId = 0;
                        iReplyDuration = 0;
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCalendarId = 0;
                iReplyDuration = 0;
            }
            finally
            {
                sMode = null;
                ds = null;

            }

        }
        /// <summary>
        /// Counts iIncriment working days after the base date and returns the day that completes
        /// the count, as a short date string. A day counts when it has a CALENDAR_DETAILS override
        /// row whose DAY_STATUS is not "0", or when it has no override row and its weekday is not
        /// among the rest days from FindHolidays. Any exception is logged and gives an empty
        /// string.
        /// </summary>
        private string GetNthWorkingDay(string oDtimeCurrent, int iCalendarId, int iIncriment)
        {

            string[] sMode = new string[2];
            int iRetVal = (int)Shared.Enumerators.ReturnCode.FAILURE;
            string sErr = string.Empty;
            DataSet ds = new DataSet();
            DataRow[] drArray = null;
            DateTime oDate = new DateTime();
            string sDayName = string.Empty;
            List<string> oList = null;
            try
            {

                sMode[0] = "*,SELECT CALENDAR_DATE,DAY_STATUS FROM CALENDAR_DETAILS WHERE CALENDAR_ID=" + iCalendarId.ToString();
                sMode[1] = "*,SELECT WEEK_STARTS_ON,HOURS_DAY,HOURS_WEEK from CALENDAR_MASTER where CALENDAR_ID=" + iCalendarId.ToString();
                iRetVal = oTools.GetData(oTools.Native, sMode, ref ds, ref sErr);
                if (iRetVal != (int)Shared.Enumerators.ReturnCode.FAILURE)
                {
                    oList = new List<string>();
                    // Table 1 holds the CALENDAR_MASTER row that defines the weekly pattern, and
                    // table 0 holds the per-date overrides.
                    FindHolidays(ref oList, ds.Tables[1]);
                    int iCount = 0;
                    Shared.CDateTimeFormatter objCDateTimeFormatter = new Shared.CDateTimeFormatter();
                    objCDateTimeFormatter.ForceFormat(oDtimeCurrent, ref oDate, ref sErr);
                    // The time part is dropped so the date matches override rows stored at
                    // midnight.
                    oDate = oDate.Date;

                    // Counting begins the next day, so the base date itself never counts. With an
                    // increment of 0 or less the loop is skipped and the result is the day after
                    // the base date.
                    oDate = oDate.AddDays(double.Parse("1"));
                    // Example: a Friday base date with Saturday and Sunday as rest days, no
                    // overrides and increment 2 skips Saturday and Sunday, counts Monday as 1 and
                    // Tuesday as 2, and returns Tuesday.
                    while (iCount < iIncriment)
                    {

                        // Looks up an override row for this exact date. The filter text comes from
                        // oDate.ToString(), so it must compare equal to the stored CALENDAR_DATE
                        // values.
                        drArray = ds.Tables[0].Select("CALENDAR_DATE='" + oDate.ToString() + "'");
                        if (drArray.Length == 0)
                        {
                            sDayName = oDate.DayOfWeek.ToString();
                            if (!oList.Contains(sDayName))
                            {
                                iCount = iCount + 1;
                            }
                        }
                        else
                        {
                            if (!drArray[0]["DAY_STATUS"].ToString().Equals("0"))
                            {
                                iCount = iCount + 1;
                            }
                        }
                        // The date moves on only while more days are needed, so the loop ends
                        // sitting on the counting day rather than the day after it.
                        if (iCount < iIncriment)
                        {
                            oDate = oDate.AddDays(double.Parse("1"));
                        }
                    }
                }
                return oDate.ToShortDateString();
            }
            catch (Exception Ex)
            {
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "GetNthWorkingDay", "DocumentTools", "Document"); }
                catch { }
                return string.Empty;
            }
            finally
            {
                sMode = null;
                ds = null;
                drArray = null;
                oList = null;
            }
        }

        /// <summary>
        /// Derives the weekly rest-day names from CALENDAR_MASTER. The working days are HOURS_WEEK
        /// divided by HOURS_DAY in integer division, and the remainder of the seven days are rest
        /// days placed right after the working block, using GetDay's numbering from 1 (Sunday) to
        /// 7.
        /// </summary>
        private void FindHolidays(ref List<string> oList, DataTable oDt)
        {
            try
            {

                string sJunk = string.Empty;
                int iWeekStatsOn = int.Parse(oDt.Rows[0]["WEEK_STARTS_ON"].ToString());
                int iHoursDay = (int)(double.Parse(oDt.Rows[0]["HOURS_DAY"].ToString()));
                int iHoursWeek = (int)(double.Parse(oDt.Rows[0]["HOURS_WEEK"].ToString()));
                // The hour values are truncated to int before dividing. For example, 40 and 8 give
                // 5 working days and 2 rest days, and a result of 7 or more gives no rest days.
                int iTotalWorkingDay = iHoursWeek / iHoursDay;
                int iRestDay = 7 - iTotalWorkingDay;
                if (iRestDay > 0)
                {
                    // This finds the last working day, and the rest days start on the day after
                    // it. Example: WEEK_STARTS_ON 2 (Monday) with 5 working days gives (2+4)%7 =
                    // 6, so counting starts at 7 (Saturday) and wraps from 8 to 1 (Sunday).
                    int iTemp = (iWeekStatsOn + (iTotalWorkingDay - 1)) % 7;
                    int iCount = iTemp + 1;
                    for (int i = 0; i < iRestDay; i++)
                    {
                        if (iCount > 7)
                        {
                            iCount = 1;
                        }
                        oList.Add(GetDay(iCount));
                        iCount = iCount + 1;
                    }
                }
            }
            catch (Exception Ex)
            {
                // A missing row, an unparsable value or HOURS_DAY of 0 ends up here. Saturday and
                // Sunday are then used as rest days, and the error is logged.
                try
                {
                    if (oList == null)
                        oList = new List<string>();
                    oList.Add("Sunday"); oList.Add("Saturday");
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "FindHolidays", "DocumentTools", "Document");
                }
                catch { }
            }
        }
        /// <summary>
        /// Maps 1 to 7 onto Sunday to Saturday, spelled exactly like DayOfWeek.ToString(), because
        /// GetNthWorkingDay compares those names. Any other number gives an empty string.
        /// </summary>
        private string GetDay(int iDayNo)
        {
            try
            {
                string sJunk = string.Empty;
                switch (iDayNo.ToString())
                {
                    case "1":
                        sJunk = "Sunday";
                        break;
                    case "2":
                        sJunk = "Monday";
                        break;
                    case "3":
                        sJunk = "Tuesday";
                        break;
                    case "4":
                        sJunk = "Wednesday";
                        break;
                    case "5":
                        sJunk = "Thursday";
                        break;
                    case "6":
                        sJunk = "Friday";
                        break;
                    case "7":
                        sJunk = "Saturday";
                        break;
                }
                return sJunk;
            }
            catch (Exception Ex)
            {
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "GetNthWorkingDay", "DocumentTools", "Document"); }
                catch { }
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Queues one PDF conversion request per document row returned by GetSelectedDocDetails.
        /// The rows take consecutive QUEUE_IDs starting at the current maximum plus one, and
        /// afterwards SYS_COUNTERS.NEXT_PDF_QUEUE_ID is set to the id after the last one. Example:
        /// a maximum of 41 and three documents give 42, 43 and 44, and the counter becomes 45.
        /// Returns 1 if any insert succeeded, and -1 otherwise.
        /// </summary>
        public int CreatePDFQueueRequest(string sdocIds)
        {
            string sErr = string.Empty;
            string[] sMode = new string[1];
            string[] sOption = new string[1];
            String sPDFFilePath = String.Empty;
            DataSet dsData = new DataSet();
            DataSet dsSelProp = null;
            DataTable dtDocList = new DataTable();
            int iQueueID = 0;
            int iFileId = 0;
            int iRetValue = -1;
            try
            {
                WritePDFLog("================= PDF Request started :" + DateTime.Now.ToString() + "==============================");

                string sPresentTime = "";

                // If no document rows come back, nothing is inserted, the counter is left alone
                // and the method returns -1.
                dsSelProp = GetSelectedDocDetails(sdocIds);

                if (dsSelProp != null && dsSelProp.Tables.Count > 0 && dsSelProp.Tables[0].Rows.Count > 0)
                {


                    oTools.GetDate(ref sPresentTime, ref sErr);
                    dtDocList.Columns.Add("Document Number", typeof(String));
                    dtDocList.Columns.Add("Status", typeof(String));



                    int.TryParse(dsSelProp.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);

                    sMode[0] = "*, SELECT ISNULL(MAX(QUEUE_ID),0) AS [QUEUE_ID] FROM PDF_CONVERSION_REQUEST";

                    if (oTools.GetData(oTools.Native, sMode, ref dsData, ref sErr) == 1)
                    {
                        if (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                        {
                            // If the maximum query fails, iQueueID stays 0 and numbering starts at
                            // 1. The failure is only logged.
                            int.TryParse(dsData.Tables[0].Rows[0]["QUEUE_ID"].ToString(), out iQueueID);
                        }
                        WritePDFLog("Collect QueuiD");
                    }
                    else
                    {
                        WritePDFLog("Fail to Collect QueuiD" + sErr);
                    }
                    iQueueID++;

                    #region Select Values From Properties Table.

                    for (int iDocCount = 0; iDocCount < dsSelProp.Tables[0].Rows.Count; iDocCount++)
                    {

                        int.TryParse(dsSelProp.Tables[0].Rows[iDocCount]["FILE_ID"].ToString(), out iFileId);

                        // Single quotes are doubled so the login and file names stay inside their
                        // N'' literals in the concatenated INSERT.
                        string sLoginName = Convert.ToString(oTools.LoginName).Replace("'", "''");
                        string sOriginalFileName = dsSelProp.Tables[0].Rows[iDocCount]["ORIGINAL_F_NAME"].ToString().Replace("'", "''");

                        sMode[0] = "INSERT INTO [dbo].[PDF_CONVERSION_REQUEST]  ([QUEUE_ID] ,[PS_FILE_PATH], [DOC_ID],[CREATED_BY]," +
                                   "[CREATED_ON], [OUTPUT_PDF_PATH], [NUMBER_OF_PENDING_QUEUE], [STATUS], [ERROR_MESSAGE]," +
                                   "[PROCESS_PRIORITY_SEQUENCE_NUMBER], [GENERIC_ERROR], [DOC_REV_NO], [FILE_ID]," +
                                   "[DOC_FILE_PATH], [ORIGINAL_FILENAME], [PUBLISH_SERV_ID], [LOGIN_NAME]," +
                                   "[IS_MAIN], [PROCESS_QUEUE], [QUE_OBJECT_TYPE], [QUE_OBJECT_ID]," +
                                   "[PARENT_ID], [DOC_VER_NO], [RUN_MODE], [REPORT_TYPE]," +
                                   "[REPORT_VIEW_NAME])" +
                                  "VALUES" +
                                   " (" + iQueueID.ToString() + ", null ," +
                                 dsSelProp.Tables[0].Rows[iDocCount]["IDOC_ID"].ToString() + ", N'" + sLoginName + "',  N'" + sPresentTime.ToString() + "', null , null , 0 ,  null, null, null, " + dsSelProp.Tables[0].Rows[iDocCount]["INT_REV_NO"].ToString() +
                                 ", " + iFileId.ToString() + ", null, N'" + sOriginalFileName + "',1, N'" + sLoginName + "', 1, -1, 6," +
                                 "-1 ,-1 ," + int.Parse(dsSelProp.Tables[0].Rows[iDocCount]["VERSION_NO"].ToString()) + " ,1 ,null ,null )";

                        // A failed insert is only logged. The queue id still advances, so that id
                        // is skipped.
                        if (oTools.ExecuteSQL(oTools.Native, sMode, ref sOption, ref sErr) == 1)
                        {
                            iRetValue = 1;
                            WritePDFLog("Post Queue Request for Ducument with Original file name : " + dsSelProp.Tables[0].Rows[iDocCount]["ORIGINAL_F_NAME"].ToString());

                        }
                        else
                        {
                            WritePDFLog("Fail to Post Queue Request :" + sErr);
                        }

                        iQueueID++;
                    }

                    dtDocList.AcceptChanges();

                    #endregion
                    sMode[0] = "UPDATE SYS_COUNTERS SET NEXT_PDF_QUEUE_ID = " + iQueueID.ToString();
                    if (oTools.ExecuteSQL(oTools.Native, sMode, ref sOption, ref sErr) != 1)
                    {
                        WritePDFLog("Fail to update sys_counters :" + sErr);
                    }
                    else
                    {
                        WritePDFLog("update sys_counters ");
                    }

                }// if dsProp has rows.

            }
            catch (Exception Ex)
            {
                WritePDFLog("Error:" + Ex.Message.ToString());
            }
            return iRetValue;
        }

        /// <summary>
        /// Asks ValidatePdfGenerationLicence first, and only a SUCCESS from that call lets the
        /// request through. Any other outcome throws the publishing-server message. Returns 1 when
        /// CreatePDFRequest succeeds, and otherwise -1 with rsErr set.
        /// </summary>
        public int CreatePDFServerRequest(int iFileID, int iDoc_id, ref string rsErr)
        {
            string[] sMode = null;
            DataSet dsData = null;
            int j = -1, iRetVal = -1;
            bool vbIslicense = false;            
            Nucleus_GateWay.cDocument obDocument = new Nucleus_GateWay.cDocument(ref oTools);
            String vsErr1 = string.Empty;


            try
            {

                Nucleus_GateWay.cDocument objcDocument = new Nucleus_GateWay.cDocument(ref oTools);
                if (objcDocument.ValidatePdfGenerationLicence(ref vbIslicense, ref vsErr1) == Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    if (obDocument.CreatePDFRequest(iFileID, iDoc_id, 0, 4, 1, ref rsErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                    {
                        throw new Exception("Creating request failed. " + rsErr);
                    }
                    else
                    {
                        iRetVal = 1;
                    }
                }
                else
                  throw new Exception("System cannot find the publishing server. Kindly install publishing server or contact the administrator.");


            }
            #region Catch
            catch (Exception Ex)
            {
                iRetVal = -1;
                rsErr = Ex.Message;
            }
            #endregion
            finally
            {

                obDocument = null;
            }


            return iRetVal;
        }

        /// <summary>
        /// Appends one line to Log_PdfRequest.txt in the application base directory. Any write
        /// error is swallowed so that logging cannot interrupt the queuing.
        /// </summary>
        private void WritePDFLog(string sMsg)
        {
            try
            {


                File.AppendAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Log_PdfRequest.txt"), sMsg + Environment.NewLine);
            }
            catch (Exception Ex)
            { }
        }

        /// <summary>
        /// Runs the Specter steps in order: it clears the working folders, loads the document's
        /// file details into the shared QueuedItems field, converts them into oDocList, and then
        /// adds the Specters, which fills oDsSpecterDetails. Any failing step throws its szErr. The
        /// method returns 1 on success, -1 on error, and -2 when the error is the Add Specter
        /// permission message.
        /// </summary>
        public int CreateSpector_Client(int iDocId, out DataSet oDsSpecterDetails, ref string sErr)
        {
            int iRet = -1;
            Dictionary<int, string> oDocList = null;
            string szErr = string.Empty;
            bool bPassed = false;
            int iPreFileCopyResult = -1;

            oDsSpecterDetails = new DataSet();

            try
            {
                iPreFileCopyResult = PrepareFileFolders(ref sErr);


                // QueuedItems is passed by ref, so the loaded details stay in the class field,
                // where the later steps can reach them.
                iRet = GetDocDetailsToCopy(iDocId, ref QueuedItems, ref szErr);   // Fetch the details 

                if (iRet > 0)
                {
                    iRet = -1;
                    bPassed = true;
                    oDocList = new Dictionary<int, string>();
                    iRet = ConvertToPDF(ref oDocList, ref szErr);

                }
                else
                    bPassed = false;
                if (iRet > 0)
                {
                    bPassed = true;
                    iRet = AddSpecter(oDocList, ref oDsSpecterDetails, ref szErr);
                    if (iRet > 0)
                    {
                        bPassed = true;
                    }
                    else
                        bPassed = false;

                }
                else
                    bPassed = false;

                if (bPassed)
                    iRet = 1;
                else
                    throw new Exception(szErr);

            }

            catch (Exception Ex)
            {
                iRet = -1;
                sErr = Ex.Message;
                // The permission case is detected by exact text comparison, so the message text
                // and this literal must stay identical for -2 to be returned.
                if (sErr.Equals("You do not have Add Specter permission in this workflow stage."))
                {
                    iRet = -2;
                }
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "CreateSpector_Client", "DocumentTools", "Utilities"); }
                catch { }
            }
            return iRet;
        }
        /// <summary>
        /// Loads FILE_ID, ORIGINAL_F_NAME, IDOC_ID, INT_REV_NO (as REVISION_NO) and VERSION_NO for
        /// one document. Returns 1, or -1 with M_17293 and the data error when nothing is found.
        /// </summary>
        private int GetDocDetailsToCopy(int iDocId, ref DataSet oDsDetails, ref string sErr)
        {

            string[] sMode = new string[1];
            int iRet = 0;
            try
            {
                sMode[0] = "*,SELECT  FI.FILE_ID,FI.ORIGINAL_F_NAME,IDOC_ID,INT_REV_NO as REVISION_NO,VERSION_NO  FROM DOC_INFO INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                           " WHERE IDOC_ID = " + iDocId.ToString();

                iRet = oTools.GetData(oTools.Native, sMode, ref oDsDetails, ref sErr);

                // The emptiness test reads the QueuedItems field, which is the same storage as
                // oDsDetails when called from CreateSpector_Client with ref QueuedItems.
                if (iRet != 1 || QueuedItems == null || QueuedItems.Tables.Count < 1 || QueuedItems.Tables[0].Rows.Count < 1)
                {
                    throw new Exception(WMsg.MsgManager.GetMessage("M_17293") + sErr);
                }
                else
                {
                    iRet = 1;
                }
            }
            catch (Exception Ex)
            {
                iRet = -1;
                sErr = Ex.Message;
            }
            return iRet;
        }
        /// <summary>
        /// For each of IN, OUT and MERGED under the application base directory, deletes the files
        /// directly inside an existing folder or creates a missing one. Subfolders are not touched.
        /// The first failure, such as a locked file, stops the remaining folders and returns -1
        /// with the message, and otherwise the method returns 1.
        /// </summary>
        public int PrepareFileFolders(ref string sErr)
        {
            string[] oFiles = null;
            int iCount = 0;
            int iRet = 1;
            try
            {
                if (Directory.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "IN")))
                {
                    
                    oFiles = Directory.GetFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "IN"));
                    for (iCount = 0; iCount < oFiles.Length; iCount++)
                        File.Delete(oFiles[iCount]);
                }
                else
                {
                    Directory.CreateDirectory(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "IN"));
                }

                if (Directory.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "OUT")))
                {
                    oFiles = Directory.GetFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "OUT"));
                    for (iCount = 0; iCount < oFiles.Length; iCount++)
                        File.Delete(oFiles[iCount]);
                }
                else
                {
                    Directory.CreateDirectory(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "OUT"));
                }

                if (Directory.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "MERGED")))
                {
                    
                    oFiles = Directory.GetFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "MERGED"));
                    for (iCount = 0; iCount < oFiles.Length; iCount++)
                        File.Delete(oFiles[iCount]);
                }
                else
                {
                    Directory.CreateDirectory(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "MERGED"));
                }
            }
            catch (Exception Ex)
            {
                iRet = -1;
                sErr = Ex.Message;
            }
            finally
            {
                oFiles = null;
            }
            return iRet;
        }
    }
}

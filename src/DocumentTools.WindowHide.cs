/*
 * Helper methods for document check-in and check-out. They probe whether a file can be opened for
 * writing, read document link rows from DOC_INFO_LINKS, DOC_INFO and FILE_INDEX through
 * oTools.GetData, rebuild linked file paths, and show per-login prompts whose answers are kept in
 * MESSAGE_SETTING or in the Nucleus_GateWay cache. Each query goes to GetData or ExecuteSQL as a
 * one-element string array, and quoted text passes through oTools.CompileSQL first. The methods do
 * not call one another. Most of them catch their own exceptions and turn them into return codes,
 * an sErr message or an ErrorLog entry, so callers should check return values rather than expect
 * exceptions.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Class for different functions used in Document Management.
    /// </summary>
    public partial class DocumentTools
    {
        /// <summary>
        /// Method to check if file is in use
        /// </summary>
        /// <param name="path"> Path of the file</param>
        /// <returns>Result</returns>
        public bool FileInUse(string path)
        {
            //just opening the file as open/create
            bool bFileInUse = false;
            // This constructor opens with FileAccess.ReadWrite and FileShare.Read. Another process
            // holding the file open therefore makes it throw IOException, and that is how a lock
            // is detected.
            try
            {
                // OpenOrCreate creates an empty file when the path does not exist yet, so a
                // missing file reports false and is left on disk.
                using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate))
                {
                    // A stream opened with ReadWrite access reports CanWrite as true while it is
                    // open, so a successful open gives false.
                    if (fs.CanWrite)
                        bFileInUse = false;
                    else
                        bFileInUse = true;

                }//File is not locked
            }
            catch (IOException)
            {
                bFileInUse = true;//File is locked
            }
            catch (Exception)
            {
                // Any other failure also reports the file as in use, not just a sharing lock.
                // Examples are an invalid path, a missing directory or denied access.
                bFileInUse = true;//File is locked
            }
            return bFileInUse;
        }

        /// <summary>
        /// Method to get DOC_INFO_LINKS
        /// </summary>
        /// <param name="oDsLinkFileDetails">Link File Details</param>
        /// <param name="oDsLinkLocations">Link file Location</param>
        /// <param name="sErr">Out parameter to give error message from this method</param>
        /// <returns>1 if data is available else -1</returns>
        public int GetDocInfoLinks(DataSet oDsLinkFileDetails, ref DataSet oDsLinkLocations, ref string sErr)
        {
            // Builds one SELECT over DOC_INFO_LINKS that ORs together one clause per row of the
            // first table of oDsLinkFileDetails. The result set replaces oDsLinkLocations. The
            // method returns 1 when at least one row comes back and -1 otherwise, with the reason
            // in sErr.
            string[] sSQL = null;
            int iRetVal = -1;
            StringBuilder oSBSQL = null;
            int iXrefIDOCID = -1;
            int iIDOCID = -1;
            try
            {
                sSQL = new string[1];
                sSQL[0] = "*,SELECT * FROM DOC_INFO_LINKS WHERE ";
                oSBSQL = new StringBuilder();
                // Each input row gives one clause with its two IDs swapped: the row's X_IDOC_ID is
                // matched against IDOC_ID and its IDOC_ID against X_IDOC_ID.
                for (int i = 0; i < oDsLinkFileDetails.Tables[0].Rows.Count; i++)
                {
                    //get the PARENT IDOC_ID
                    int.TryParse(oDsLinkFileDetails.Tables[0].Rows[i]["X_IDOC_ID"].ToString(), out iXrefIDOCID);  //read as child...
                    // If either column does not parse as an int, TryParse leaves 0 in the
                    // variable, so that row's clause matches ID 0.
                    int.TryParse(oDsLinkFileDetails.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iIDOCID);            //read as Parent... since the parent is checked out

                    // The separator is added only when a clause already exists, so the first
                    // clause has no leading OR.
                    if (oSBSQL.ToString().Trim().Length > 0)
                    { oSBSQL.Append(" OR "); }

                    // Example: an input row with IDOC_ID 10 and X_IDOC_ID 20 appends " (IDOC_ID =
                    // '20' AND X_IDOC_ID = '10') ". A second row adds " OR " before its own
                    // clause.
                    oSBSQL.Append(" (IDOC_ID = '");
                    oSBSQL.Append(iXrefIDOCID.ToString());
                    oSBSQL.Append("' AND X_IDOC_ID = '");
                    oSBSQL.Append(iIDOCID.ToString());
                    oSBSQL.Append("') ");
                }
                sSQL[0] = sSQL[0] + oSBSQL.ToString();

                //if the XX_IDOC_ID = IDOD_ID then it is the Doc as parent : else it is Doc as a child
                oDsLinkLocations = new DataSet();
                // A new DataSet is created first so the ref argument never keeps the caller's old
                // contents when the query runs.
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsLinkLocations, ref sErr);
                // Treated as failure: a GetData result other than 1, a null DataSet, no tables, or
                // an empty first table. Each of these goes to the catch and returns -1.
                if (!(iRetVal == 1 && oDsLinkLocations != null && oDsLinkLocations.Tables.Count >= 1) || oDsLinkLocations.Tables[0].Rows.Count < 1) //should'nt be 0, the ID infact should exist...
                { throw new Exception("Failed to get the external references." + sErr); }
            }
            catch (Exception e)
            {
                // sErr is overwritten with the exception message. The text from GetData is already
                // inside it because it was appended to the thrown message.
                iRetVal = -1; sErr = e.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Get Checkout file location.
        /// </summary>
        /// <param name="iResetXref">0 for parent, 1 for child</param>
        /// <param name="sLinkFileLocation">Link file locations from DOC_INFO_LINKS table</param>
        /// <param name="sCheckoutPath">Checkout path</param>
        /// <param name="sErr">Out parameter to give error message from this method</param>
        /// <returns>Link file locations path</returns>
        public string GetLinkFileLocation(int iResetXref, string sLinkFileLocation, string sCheckoutPath, ref string sErr)
        {
            string sLinkFilelocationVal = string.Empty;
            string[] sSQL = null;
            DataSet oDs = new DataSet();
            int iRetVal=-1;
            try
            {
                // Mode 0 returns the stored link location unchanged. Mode 1 moves the link's file
                // name into the checkout folder. Any other mode returns an empty string.
                if (iResetXref == 0)
                    sLinkFilelocationVal = System.Convert.ToString(sLinkFileLocation);
                else if (iResetXref == 1)
                {
                    // Example: link location C:\a\b\Hangar.dwg with checkout path D:\co\Main.dwg
                    // gives D:\co\Hangar.dwg. The file name comes from the link, and the folder
                    // comes from the checkout file.
                    string sFilename = System.IO.Path.GetFileName(sLinkFileLocation);
                    sLinkFilelocationVal = System.IO.Path.GetDirectoryName(sCheckoutPath) + "\\" + sFilename;
                }
            }
            catch (ApplicationException er)
            {
                // On any exception the result is an empty string and the message goes to sErr, so
                // callers should test for empty as well as sErr.
                sLinkFilelocationVal = string.Empty;
                sErr = er.Message;
            }
            catch (Exception e)
            {
                sLinkFilelocationVal = string.Empty;
                sErr = e.Message;
            }
            return sLinkFilelocationVal;
        }

        /// <summary>
        /// To get the doc info links location
        /// </summary>
        /// <param name="sfile">File path</param>
        /// <param name="sErr">Out parameter to give error message from this method</param>
        /// <returns>Doc info links path</returns>
        public string[] GetFileDocInfoLinks(string sfile, ref string sErr)
        {
            string[] oStrArr = null;
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            int iRetVal = -1;
            string[] sResetDocPathDetails = new string[2];
            string sPath = sfile.Replace("'", "''");
            StringBuilder s = new StringBuilder();

            try
            {

                // The pattern has a leading % and no trailing one, so LIKE matches link locations
                // that end with the given path. Passing only a file name finds every link to that
                // name in any folder.
                s.Append("SELECT *, DOC_NO FROM DOC_INFO_LINKS DIL ");
                s.Append(" INNER JOIN DOC_INFO DI ON DI.IDOC_ID = DIL.IDOC_ID WHERE LINK_FILE_LOCATION LIKE '%'+ N'");
                s.Append(oTools.CompileSQL(sfile));
                // This collation is case- and accent-insensitive, so the match ignores letter case
                // and accents in the stored locations.
                s.Append("' COLLATE SQL_Latin1_General_CP1253_CI_AI");
                sSQL[0] = s.ToString();
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sErr);
                // A GetData result other than 1, a null DataSet or no tables counts as failure. An
                // empty table is not a failure and gives a zero-length array.
                if (!(iRetVal == 1 && oDs != null) || oDs.Tables.Count < 1)
                { throw new Exception("Failed to get file info reference." + sErr); }
                // Each entry is DOC_NO and LINK_FILE_LOCATION joined by "_|_". For example, DOC_NO
                // D-100 with C:\t\Hangar.dwg gives "D-100_|_C:\t\Hangar.dwg". Callers split on
                // that marker.
                oStrArr = new string[oDs.Tables[0].Rows.Count];
                for (int i = 0; i < oDs.Tables[0].Rows.Count; i++)
                {
                    sResetDocPathDetails[0] = oDs.Tables[0].Rows[i]["DOC_NO"].ToString();
                    oStrArr[i] = sResetDocPathDetails[0] + "_|_" + oDs.Tables[0].Rows[i]["LINK_FILE_LOCATION"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user as well as written to sErr. The return value
                // stays null when the failure happens before the array is allocated.
                oTools.ShowMessage(ex.Message, true, "DocumentTools", "GetFileDocInfoLinks");
                sErr = ex.Message;
            }
            return oStrArr;
        }

        /// <summary>
        /// To check parents using the child
        /// </summary>
        /// <param name="iChildIdocId">Child IDoc ID</param>
        /// <param name="iParentIdocId">Parent IDoc ID</param>
        /// <param name="sDeletionPath">3 Deletion path</param>
        /// <param name="sErr">Out parameter to give error message from this method</param>
        public int CheckOtherParentUsingChild(int iChildIdocId, int iParentIdocId, string sDeletionPath, ref string sErr)
        {
            int iRetVal = -1;
            int iOtherVals = -1;
            string[] sSQL = null;
            DataSet oDsOtherLinkLocations = new DataSet();
            StringBuilder oSBSQL = new StringBuilder();
            try
            {
                /*
                 * LINK_FILE_LOCATION = "C:\test\test1\Hangar.dwg"
                 * child	                parent
                 * DrawingTest.dwg		    Hangar.dwg
                 * Hangar.dwg			    Hangar.dwg
                 * 
                 * Check for Hangar.dwg,
                 * the parent used with Hangar.dwg is Hangar.dwg also.
                 * 
                 * So while checking the doc, both these docs should get checked out.
                 * The other parent of DrawingTest is not required (in this example, no other parent is there)
                 * 
                 * but we need the other parent of Hangar.dwg , that is checked.
                 * 
                 * 
                 * Only check path, dont check IDOCID, bcoz there can be cases where the links are
                 * not to CHECKED OUT Doc.
                 * e.g.
                 * 
                 *child	                parent
                 * DrawingTest.dwg		Hangar.dwg
                 * Hangar.dwg			    Hangar.dwg
                 * Sketch.dwg             Hangar.dwg
                 * 
                 * Deleting Hangar(for version history). Parents present Hangar.dwg and Sketch.dwg with the same path.
                 * 
                 * Since neither of them is checked out(CheckForCheckedoutDoc not called).
                 * 
                 * We need the other parents in this case too (We need to delete Sketch.dwg also)
                 ***********************************************
                
                */

                oSBSQL.Append("*, SELECT DOC_NO FROM ");
                // Joins each link to its parent document and that document's file record, so the
                // parent's checkout state in FILE_INDEX can be tested. Only DOC_NO is selected
                // because the caller needs only the row count.
                oSBSQL.Append(" DOC_INFO_LINKS DIL ");
                oSBSQL.Append(" INNER JOIN DOC_INFO DI ON DIL.IDOC_ID = DI.IDOC_ID ");
                oSBSQL.Append(" INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID ");
                oSBSQL.Append(" WHERE  ");
                // Restricts the search to links where the given document is the child.
                oSBSQL.Append(" X_IDOC_ID =  N'" + iChildIdocId.ToString() + "'  ");
                // A parent ID of 0 or less adds no exclusion, so every parent of the child is
                // counted, including the current one.
                if (iParentIdocId > 0)
                { oSBSQL.Append(" AND DIL.IDOC_ID <>  N'" + iParentIdocId.ToString() + "'  "); }
                // The link location column is upper-cased before the comparison with
                // sDeletionPath.
                oSBSQL.Append(" AND UPPER(LINK_FILE_LOCATION) =  N'" + oTools.CompileSQL(sDeletionPath) + "' ");
                //checked out only
                oSBSQL.Append(" AND LEN(LTRIM(RTRIM(FI.COUT_PATH)))>0 ");

                sSQL = new string[1];
                sSQL[0] = oSBSQL.ToString();

                // The result is the number of other parents that are checked out and link this
                // child at this exact path. 0 means no other parent uses it.
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsOtherLinkLocations, ref sErr);
                if (!(iRetVal == 1 && oDsOtherLinkLocations != null) || oDsOtherLinkLocations.Tables.Count < 1)
                { throw new Exception("Failed to other parent files." + sErr); }
                iOtherVals = oDsOtherLinkLocations.Tables[0].Rows.Count;
            }
            catch (Exception)
            {
                // Any failure returns 1, so callers treat an error as if another parent still uses
                // the child.
                iOtherVals = 1;
            }
            return iOtherVals;
        }

        /// <summary>
        /// to check setTimeToEndOfDay
        /// </summary>
        public bool SetTimeToEndOfDay(object InValue, ref DateTime OutValue)
        {
            bool bRetVal = false;
            try
            {
                // When InValue is null, OutValue keeps whatever the caller passed in.
                if (InValue != null)
                {
                    // If parsing fails, TryParse sets OutValue to DateTime.MinValue. On success
                    // any time of day becomes one second before the next midnight, for example
                    // 09:15 becomes 23:59:59 of the same day.
                    if (DateTime.TryParse(InValue.ToString(), out OutValue))
                    { OutValue = OutValue.Date.AddDays(1).AddSeconds(-1); }
                }
            }
            catch (Exception e)
            {
                try
                {
                    // Failures inside the logger are swallowed so this method never throws.
                    oTools.ErrorLog(e.ToString(), e.Message, "SetTimeToEndOfDay", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return bRetVal;
        }

        /// <summary>
        /// To show the selection message if the file and folder is already exist, do you want to overwrite?
        /// </summary>
        public int PromptOnOverWrite()
        {
            int miMapp = -1;
            int iRet = -1;
            string[] sSQL_Select = new string[1];
            DataSet oDs = new DataSet();
            string[] sSQLInsert = new string[1];
            string sErr = string.Empty;
            string stmp = string.Empty;
            try
            {

                // Looks up this login's stored answer to the overwrite question. LIKE is used for
                // the login name, so wildcard characters in a name would widen the match.
                sSQL_Select[0] = "*,SELECT CHECK_OUT_DOC_OVERWRITE FROM MESSAGE_SETTING WHERE LOGIN_NAME LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                iRet = oTools.GetData(oTools.Native, sSQL_Select, ref oDs, ref sErr);
                if (iRet == 1)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        if (oDs.Tables[0].Rows[0]["CHECK_OUT_DOC_OVERWRITE"] != null && Convert.ToString(oDs.Tables[0].Rows[0]["CHECK_OUT_DOC_OVERWRITE"]).Trim().Length > 0)
                        {
                            // A non-numeric stored value makes TryParse set miMapp to 0, which
                            // means do not overwrite. In that case the dialog is not shown.
                            int.TryParse(Convert.ToString(oDs.Tables[0].Rows[0]["CHECK_OUT_DOC_OVERWRITE"]), out miMapp);
                        }
                    }
                }

                // -1 here means no usable stored answer: the query failed, there is no row, or the
                // value is blank. Only then is the user asked.
                if (miMapp == -1)
                {
                    // DWGGS-9234 change message based on folder check out file check out.

                    //70590 change the message DWGGS-9234
                    frmMappMessage oFrmMappMessageOld = null;
                    // Folder_Cout_Value chooses between the folder and file wording of the
                    // question.
                    if (!Folder_Cout_Value) 
                     oFrmMappMessageOld = new frmMappMessage(false, "A file with same name exists in the specified path, Do you want to overwrite?");
                    else
                        oFrmMappMessageOld = new frmMappMessage(false, "A folder with same name exists in the specified path. Do you want to overwrite?");

                    // The flag is cleared after each use, so the next call shows the file wording
                    // unless a caller sets it again.
                    Folder_Cout_Value = false;

                    oFrmMappMessageOld.IsFromPrompt = true;
                    oFrmMappMessageOld.ShowDialog();

                    // A dialog Result of 1 means overwrite. Every other result, including closing
                    // the dialog, becomes 0.
                    if (oFrmMappMessageOld.Result == 1)
                    {
                        miMapp = 1;
                    }
                    else
                    {
                        miMapp = 0;
                    }

                    if (oFrmMappMessageOld.Remember)
                    {
                        // Only a yes answer is written back. The statement updates the login's
                        // MESSAGE_SETTING row if one exists and inserts it otherwise.
                        if (miMapp == 1)
                        {
                            sSQL_Select[0] = "IF EXISTS(SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME " + " LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "') " +
                                            " BEGIN " +
                                            " UPDATE MESSAGE_SETTING SET CHECK_OUT_DOC_OVERWRITE = " + " N'" + miMapp.ToString() +
                                            "' WHERE LOGIN_NAME LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
                                            " END " +
                                            " ELSE " +
                                            " BEGIN " +
                                            " INSERT INTO MESSAGE_SETTING(LOGIN_NAME, CHECK_OUT_DOC_OVERWRITE) VALUES (" + " N'" + oTools.CompileSQL(oTools.LoginName) + "', " + "N'" + miMapp.ToString() + "') " +
                                            " END ";
                            iRet = oTools.ExecuteSQL(oTools.Native, sSQL_Select, ref sSQLInsert, ref sErr);
                            // The exception is only logged in the catch, and miMapp keeps the
                            // user's answer.
                            if (!(iRet == 1))
                            { throw new Exception(sErr); }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "Prompt", "cWorkFlow", "Workflow");
                }
                catch { }
            }
            // Returns 1 to overwrite and 0 not to. -1 is returned only if an exception occurs
            // before any answer is known.
            return miMapp;
        }

        /// <summary>
        /// Document is check In status it will return iChkinWindowHide=1
        /// </summary>
        /// <returns> iChkinWindowHide = 1. </returns>
        public int CheckInWindowHide(ref Tools oTools, ref DataSet roDs, int viDocID, DataSet oDsXrefSet, DataSet oDsNucleusDoc, int iOrderID, ref string sCheckoutPath_DT, ref DataSet coDs_DT, ref bool bReplaceCancelled, int iCheck)
        {
            ///* SCOPEID - 162
            //CACHE_TYPE - 34 ENABLE_CHECK_IN 
            //CACHE_ITEM_TYPE -0
            //CACHE_VALUE -1 OR 0
            //*/
            Int32 iRetVal = -1; //To Get values from Database 
            // Reads cached setting 34 through cutilObj and shows the check-in comment form once,
            // with different flags depending on the cached value. If the iChkinWindowHide field
            // equals 1 afterwards, settings 34 and 35 are written back to the cache. The method
            // returns that field, not the local codes.
            Int32 iRet = -1; //Retval from methods
            string[] sSQL = new string[1];
            Int32 iResultStatus = -1;
            DataSet oDs = new DataSet();
            string[] sSQLInsert = new string[1];
            string sErr = string.Empty;
            string stmp = string.Empty;
            bool[] XrefCollection = new bool[2] { false, false };//storing XrefEnableColln & XREFINCLUDE to new array,  initializeValue - false 
            // Inside this method oTools is the ref parameter, which hides the class member of the
            // same name, so cutilObj and every later oTools call use the caller's instance.
            Nucleus_GateWay.cUtilities cutilObj = new Nucleus_GateWay.cUtilities(ref oTools);
            Shared.NucleusEnumerators.ReturnCode_Nucleus eRetVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
            Int32 iInput = -1, iProcessID = -1;
            string sProcessID = string.Empty;
            string sMsg = string.Empty;
            DataSet oDsCache = null;
            DataRow oDrNewRow = null;
            try
            {
                /*
                 * CACHE_TYPE = 34  COMMENTWINDOW_ENABLE_CHECKIN 
                 */


                iInput = 34;
                iProcessID = 0;
                // Process ID 0 with an empty process string is passed for this lookup.
                eRetVal = cutilObj.GetCacheDetails(ref oDs, iInput, iProcessID, sProcessID, ref sErr);
                if (eRetVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        sMsg = oDs.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        // The cached text is parsed as a Yes_No name or number, and the enum's
                        // numeric value is compared with 1 below. Text that does not parse throws,
                        // and the catch logs it with no form shown.
                        iRetVal = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.Yes_No), sMsg);

                    }
                    // In this branch the form gets XrefCollection[0] true and XrefCollection[1]
                    // from cache setting 35. No settings are written back.
                    if (iRetVal == 1)
                    {
                        XrefCollection[0] = true;
                        // CACHE_TYPE = 35 AS_DOCUMENT_CHECKED_OUT
                        iInput = 35;
                        iProcessID = 0;
                        eRetVal = cutilObj.GetCacheDetails(ref oDs, iInput, iProcessID, sProcessID, ref sErr);
                        if (eRetVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            // Unlike the first lookup, row 0 is read without checking the count.
                            // If no row comes back, the exception goes to the catch and the form
                            // is not shown.
                            sMsg = oDs.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                            iResultStatus = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.Yes_No), sMsg);
                            if (iResultStatus == 1)
                            {
                                XrefCollection[1] = true;
                            }
                            else
                            {
                                XrefCollection[1] = false;

                            }
                        }
                        DataTable oDtDetails = new DataTable();
                        // iRetVal stays 1 after this call, so the branch at the next condition is
                        // skipped and the form is shown only once.
                        oTools.oIShowObj.ShowCheckinComments_Form(ref oTools, ref roDs, viDocID, oDsXrefSet, oDsNucleusDoc, iOrderID, ref sCheckoutPath_DT, ref coDs_DT, ref bReplaceCancelled, iCheck, ref oDtDetails, XrefCollection);
                    }
                    // The flag is cleared before the next branch so that branch passes
                    // XrefCollection[0] as false.
                    XrefCollection[0] = false;
                }

                // Reached when the lookup failed or found no row (iRetVal still -1) or when the
                // cached value parses to 0. A cached value with any other number shows no form.
                if (iRetVal == -1 || iRetVal == 0)
                {
                    oTools.oIShowObj.ShowCheckinComments_Form(ref oTools, ref roDs, viDocID, oDsXrefSet, oDsNucleusDoc, iOrderID, ref sCheckoutPath_DT, ref coDs_DT, ref bReplaceCancelled, iCheck, ref oDtCheckinDetails, XrefCollection);

                    // The form is expected to set iChkinWindowHide. Only a value of 1 causes the
                    // settings to be saved.
                    if (iChkinWindowHide == 1)
                    {
                        oDsCache = new DataSet();
                        // The cast enum result is compared with -1. The error text is shown to the
                        // user, and the method returns -1 without saving anything.
                        iRetVal = (int)cutilObj.GetSchemaCreateCache(ref oDsCache, ref sErr);
                        if (iRetVal == -1)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return -1;
                        }

                        // First cache row, process 1: setting 34 stored as Y in this branch.
                        oDrNewRow = oDsCache.Tables["INPUT_MAIN"].NewRow();
                        oDrNewRow["PROCESS_ID"] = 1;
                        oDrNewRow["CACHE_TYPE"] = 34;
                        oDrNewRow["CACHE_ITEM_TYPE"] = 0;
                        if (iChkinWindowHide == 1)
                        { oDrNewRow["CACHE_VALUE"] = Shared.NucleusEnumerators.Utilities.Yes_No.Y; }
                        else
                        { oDrNewRow["CACHE_VALUE"] = Shared.NucleusEnumerators.Utilities.Yes_No.N; }

                        oDsCache.Tables["INPUT_MAIN"].Rows.Add(oDrNewRow);

                        // Second cache row, process 2: setting 35 stored as Y when the
                        // iDocAsCheckOut field is 1 and N otherwise.
                        oDrNewRow = oDsCache.Tables["INPUT_MAIN"].NewRow();
                        oDrNewRow["PROCESS_ID"] = 2;
                        oDrNewRow["CACHE_TYPE"] = 35;
                        oDrNewRow["CACHE_ITEM_TYPE"] = 0;
                        if (iDocAsCheckOut == 1)
                        { oDrNewRow["CACHE_VALUE"] = Shared.NucleusEnumerators.Utilities.Yes_No.Y; }
                        else
                        { oDrNewRow["CACHE_VALUE"] = Shared.NucleusEnumerators.Utilities.Yes_No.N; }

                        oDsCache.Tables["INPUT_MAIN"].Rows.Add(oDrNewRow);

                        oDsCache.AcceptChanges();
                        if (oDsCache.Tables["INPUT_MAIN"].Rows.Count > 0)
                        {
                            // A failed cache write becomes an exception, which the catch logs. The
                            // method still returns iChkinWindowHide.
                            eRetVal = cutilObj.CreateCache(ref oDsCache, ref sErr);
                            if (!(eRetVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success))
                            {
                                throw new Exception(sErr);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "CheckInWindowHide", "DocumentTools", "Utilities");
                }
                catch { }
            }
            // Returns the class field, so on error paths the caller gets whatever value it held,
            // except where -1 was returned earlier.
            return iChkinWindowHide;
        }

        /// <summary>
        /// Check out document.
        /// </summary>
        /// <param name="DialogResult_ref">Dialogbox result</param>
        /// <returns> iChkOutWindowHide = 1.</returns>
        public int CheckOutWindowHide(ref Tools oTools, ref DataSet roDs, int viDocID, ref DataSet coDs_DT, ref DialogResult DialogResult_ref)
        {
            ///* SCOPEID - 162
            //CACHE_TYPE - 33
            //CACHE_ITEM_TYPE -0
            //CACHE_VALUE -1 OR 0
            //*/
            Int32 iRetVal = -1; //To Get values from Database 
            // Same flow as CheckInWindowHide for the checkout form. It reads cache setting 33,
            // passes XrefEnableColln true when that setting is 1, and otherwise shows the form
            // with false. One setting is saved when the iChkOutWindowHide field is 1 afterwards.
            Int32 iRet = -1; //Retval from methods
            string[] sSQL = new string[1];
            Int32 iResultStatus = -1;
            DataSet oDs = new DataSet();
            string[] sSQLInsert = new string[1];
            string sErr = string.Empty;
            string stmp = string.Empty;
            bool XrefEnableColln = false;
            Nucleus_GateWay.cUtilities cutilObj = new Nucleus_GateWay.cUtilities(ref oTools);
            Shared.NucleusEnumerators.ReturnCode_Nucleus eRetVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
            Int32 iInput = -1, iProcessID = -1, iScopeID = -1;
            string sProcessID = string.Empty;
            string sMsg = string.Empty;
            DataSet oDsCache = null;
            DataRow oDrNewRow = null;

            try
            {
                iInput = 33; //CACHE_TYPE - 33
                iProcessID = 0;

                // A lookup that fails leaves iRetVal at -1, which leads to the branch that can
                // save the setting.
                eRetVal = cutilObj.GetCacheDetails(ref oDs, iInput, iProcessID, sProcessID, ref sErr);
                if (eRetVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        sMsg = oDs.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        iRetVal = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.Yes_No), sMsg);
                    }
                    if (iRetVal == 1)
                    {
                        XrefEnableColln = true;
                        // iRetVal stays 1, so the second branch is skipped and the form opens
                        // once.
                        oTools.oIShowObj.ShowCheckOutComments_Form(ref oTools, ref roDs, viDocID, XrefEnableColln, ref coDs_DT, ref DialogResult_ref);
                    }
                    XrefEnableColln = false;
                }

                if (iRetVal == -1 || iRetVal == 0)
                {
                    oTools.oIShowObj.ShowCheckOutComments_Form(ref oTools, ref roDs, viDocID, XrefEnableColln, ref coDs_DT, ref DialogResult_ref);
                    // Only in this branch does an OK result from the form set
                    // iFromCheckoutTemplate on the oTools parameter to 1.
                    if (DialogResult_ref.ToString() == "OK")
                    {
                        oTools.iFromCheckoutTemplate = 1;
                    }
                    // The form is expected to set iChkOutWindowHide, and only 1 saves the setting.
                    if (iChkOutWindowHide == 1)
                    {
                        oDsCache = new DataSet();
                        iRetVal = (int)cutilObj.GetSchemaCreateCache(ref oDsCache, ref sErr);
                        if (iRetVal == -1)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return -1;
                        }

                        // One cache row, process 1: setting 33 stored as Y in this branch.
                        oDrNewRow = oDsCache.Tables["INPUT_MAIN"].NewRow();
                        oDrNewRow["PROCESS_ID"] = 1;
                        oDrNewRow["CACHE_TYPE"] = 33;
                        oDrNewRow["CACHE_ITEM_TYPE"] = 0;
                        if (iChkOutWindowHide == 1)
                        { oDrNewRow["CACHE_VALUE"] = Shared.NucleusEnumerators.Utilities.Yes_No.Y; }
                        else
                        { oDrNewRow["CACHE_VALUE"] = Shared.NucleusEnumerators.Utilities.Yes_No.N; }

                        oDsCache.Tables["INPUT_MAIN"].Rows.Add(oDrNewRow);

                        oDsCache.AcceptChanges();
                        if (oDsCache.Tables["INPUT_MAIN"].Rows.Count > 0)
                        {
                            eRetVal = cutilObj.CreateCache(ref oDsCache, ref sErr);
                            if (!(eRetVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success))
                            {
                                throw new Exception(sErr);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "CheckOutWindowHide", "DocumentTools", "Utilities");
                }
                catch { }
            }
            // Returns the class field, whatever it held when the try block ended, unless -1 was
            // returned earlier.
            return iChkOutWindowHide;
        }



        /// <summary>
        /// 9304 	CheckIn showing messages repeatedly and other device drawings missing after check-in
        /// 9304 The tranmittal functions is in different class so the method also is added in this Utilities
        /// </summary>
        public int CheckInDifferentTransmittalReport(string sMessage)
        {
            // Returns 1 to check in the other files and 0 not to. It uses the login's stored
            // TRANS_CHECK_IN_OTHER_FILES value when present. Otherwise it asks with sMessage and
            // can store the answer.
            int iRet = -1;
            int iRetVal = -1;
            int iType = -1;
            int iRetValCheckIn = -1;
            string[] sSQLSelect = new string[1];
            string[] sSQLInsert = new string[1];
            string sErrMsg = string.Empty;
            DataSet oDs = new DataSet();

            try
            {
                // The stored value is read per login name, matched with LIKE as in
                // PromptOnOverWrite.
                sSQLSelect[0] = "*, SELECT TRANS_CHECK_IN_OTHER_FILES FROM MESSAGE_SETTING WHERE LOGIN_NAME LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                iRet = oTools.GetData(oTools.Native, sSQLSelect, ref oDs, ref sErrMsg);
                // If GetData returns -1 the prompt is skipped entirely and the method falls
                // through to the final return 0.
                if (iRet != -1)
                {
                    // If this login has no MESSAGE_SETTING row, the prompt is shown.
                    if (oDs != null && oDs.Tables.Count > 0)
                    {
                        // A row whose column is NULL is treated like a missing row, so the user is
                        // prompted.
                        if (oDs.Tables[0].Rows.Count > 0 && oDs.Tables[0].Rows[0]["TRANS_CHECK_IN_OTHER_FILES"] != DBNull.Value)
                        {
                            // The stored value is returned as parsed, without mapping. A
                            // non-numeric value gives 0.
                            int.TryParse(oDs.Tables[0].Rows[0]["TRANS_CHECK_IN_OTHER_FILES"].ToString(), out iRetValCheckIn);
                            return iRetValCheckIn;
                        }

                        frmMappMessage oFrmMappMessage = new frmMappMessage(false, sMessage);

                        oFrmMappMessage.IsFromPrompt = true;
                        oFrmMappMessage.ShowDialog();
                        // Remember decides only whether the answer is saved. The return value
                        // below depends on miMapp either way.
                        if (oFrmMappMessage.Remember)
                        {
                            iRet = -1;
                            sErrMsg = string.Empty;
                            // Dialog results 1 and 3 mean yes and are stored as 1. Results 2 and 4
                            // mean no and are stored as 0.
                            if (oFrmMappMessage.miMapp == 1 || oFrmMappMessage.miMapp == 3)
                            { iType = 1; }
                            else if (oFrmMappMessage.miMapp == 2 || oFrmMappMessage.miMapp == 4)
                            { iType = 0; }
                            // Upserts the login's MESSAGE_SETTING row: the column is updated if
                            // the row exists, and a row is inserted otherwise.
                            sSQLSelect[0] = "IF EXISTS(SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME " + " LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "') " +
                                            " BEGIN " +
                                            " UPDATE MESSAGE_SETTING SET TRANS_CHECK_IN_OTHER_FILES" + " = " + " N'" + iType.ToString() +
                                            "' WHERE LOGIN_NAME LIKE " + " N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
                                            " END " +
                                            " ELSE " +
                                            " BEGIN " +
                                            " INSERT INTO MESSAGE_SETTING(LOGIN_NAME, TRANS_CHECK_IN_OTHER_FILES) VALUES (" + " N'" + oTools.CompileSQL(oTools.LoginName) + "', " + "N'" + iType.ToString() + "') " +
                                            " END ";
                            iRet = oTools.ExecuteSQL(oTools.Native, sSQLSelect, ref sSQLInsert, ref sErrMsg);
                        }

                        // Uses the same mapping as the stored value: 1 or 3 returns 1, and 2 or 4
                        // returns 0.
                        if (oFrmMappMessage.miMapp == 1 || oFrmMappMessage.miMapp == 3)
                        { return 1; }
                        else if (oFrmMappMessage.miMapp == 2 || oFrmMappMessage.miMapp == 4)
                        { return 0; }
                    }
                }
            }
            catch (Exception E)
            {
                try
                {
                    oTools.ErrorLog(E.ToString(), E.Message, "CheckInDifferentTransmittalReport", "frmTransmittalFunctions", "Transmittal");
                }
                catch { }
            }
            // This is reached on errors and on dialog results outside
            // 1 to 4. In each case the other files are not checked in.
            return 0;
        }
    }
}

/*
 * Synchronizes document properties between a file on disk and two DataSets, copies a configured
 * logo file out to a path, checks and clears transmittal queue entries, adds previous-release
 * values to a result set, collects the selected rows of a DevExpress grid into a DataTable, and
 * opens the personal folder dialog for them. Database reads, SQL execution and error logging all
 * go through the shared oTools instance. GetGridsSelectedObjectsAndGroupedObjects resets the
 * SelectedDataRowHandles list before getChildRows appends to it, so the recursive helper must only
 * run from inside that method. Most methods report failure through a ref error string plus an
 * integer status, log the exception, and ignore any failure of the logging itself.
 */
using System;
using System.Windows.Forms;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Data;
using FileManager;
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region Document Properties
        /// <summary>
        /// Method declared for reading and writing the file properties in various type of document
        /// </summary>
        /// <param name="vsFilePath"></param>
        /// <param name="roDsDocumentProperties"></param>
        /// <param name="roDsCustomDocumentProperties"></param>
        /// <param name="iFileType"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int Synchronize_ReadWrite(string vsFilePath, ref DataSet roDsDocumentProperties, ref DataSet roDsCustomDocumentProperties, int iFileType, ref string rsErr)
        {
            // Holds the status of each interface call; any value other than 1 ends the sync early.
            int retVal = -1;
            // This is the value the method returns: -1 for any error, 0 when some row reports no
            // target, and 1 when every row has a nonzero target flag.
            int iIsAnyTargetExists = -1;
            string fileExt = "";
            try
            {
                // The preconditions are checked in this order, and each failure sets rsErr and
                // returns -1 before any document interface is created.
                if (!File.Exists(vsFilePath))
                {
                    //Message: 'Unable to read the properties of the source document or properties are missing or the specific file type is not correct'
                    rsErr = WMsg.MsgManager.GetMessage("M_6941");
                    goto OutFunc;
                }
                if (roDsDocumentProperties == null)
                {
                    //Message: 'No system properties values returned from application'
                    rsErr = WMsg.MsgManager.GetMessage("M_5583");
                    goto OutFunc;
                }
                // A DataSet with no tables is rejected like a null one, because Tables[0] of both
                // sets is read after the sync.
                if (roDsDocumentProperties.Tables.Count == 0)
                {
                    //Message: 'No system properties values returned from application'
                    rsErr = WMsg.MsgManager.GetMessage("M_5583");
                    goto OutFunc;
                }

                // The custom set is checked only after the system set passes, so when both are
                // missing the error names the system properties.
                if (roDsCustomDocumentProperties == null)
                {
                    //Message: No custom document properties values returned from application
                    rsErr = WMsg.MsgManager.GetMessage("M_5582");
                    goto OutFunc;
                }
                if (roDsCustomDocumentProperties.Tables.Count == 0)
                {
                    //Message: No custom document properties values returned from application
                    rsErr = WMsg.MsgManager.GetMessage("M_5582");
                    goto OutFunc;
                }
                // The extension is used only in the unsupported-type message; the branch is chosen
                // by iFileType alone, so the two are never compared.
                fileExt = Path.GetExtension(vsFilePath);
                // Each supported type follows the same two steps: a GetValues call that fills
                // roDsCustomDocumentProperties, then a SetValues call that uses
                // roDsDocumentProperties. If either returns anything but 1, the method returns -1
                // and rsErr keeps whatever the interface wrote into it.
                switch (iFileType)
                {
                    case (int)Shared.Enumerators.Document.FileType.Word:
                        AppLink.Word_Interface oWordIntface = new AppLink.Word_Interface(ref oTools);
                        // GetSignatureFile receives the system properties before the read and the
                        // write. The Word and Excel branches call it, but the AutoCAD branch does
                        // not.
                        GetSignatureFile(roDsDocumentProperties);
                        retVal = oWordIntface.Word_GetValues(vsFilePath, ref roDsCustomDocumentProperties, ref rsErr);
                        if (retVal != 1)
                        {
                            goto OutFunc;
                        }
                        // The write runs only after the read returned 1, so a failed read leaves
                        // the file untouched by this method.
                        retVal = oWordIntface.Word_SetValues(vsFilePath, ref roDsDocumentProperties, ref rsErr);
                        if (retVal != 1)
                        {
                            goto OutFunc;
                        }
                        break;
                    case (int)Shared.Enumerators.Document.FileType.Excel:
                        AppLink.ExcelInterface oExclInterFace = new AppLink.ExcelInterface(ref oTools);
                        GetSignatureFile(roDsDocumentProperties);
                        retVal = oExclInterFace.Excel_GetValues(vsFilePath, ref roDsCustomDocumentProperties, ref rsErr);
                        if (retVal != 1)
                        {
                            goto OutFunc;
                        }

                        // Excel writes through Excel_SetValuesSSG rather than a plain set method,
                        // but its status is handled the same way as Word's.
                        retVal = oExclInterFace.Excel_SetValuesSSG(vsFilePath, ref roDsDocumentProperties, ref  rsErr);
                        if (retVal != 1)
                        {
                            goto OutFunc;
                        }
                        break;

                    //Reading and Writing values in AutoCAD File property tabs
                    case (int)Shared.Enumerators.Document.FileType.AutoCAD:
                        // The AutoCAD link is built without the oTools reference that the Word and
                        // Excel interfaces receive.
                        AppLink.WrenchAutoCADLink oAutoCADInterFace = new AppLink.WrenchAutoCADLink();
                        retVal = oAutoCADInterFace.AutoCAD_GetValues(vsFilePath, ref roDsCustomDocumentProperties, ref rsErr);
                        if (retVal != 1)
                        {
                            goto OutFunc;
                        }
                        retVal = oAutoCADInterFace.AutoCAD_SetValues(vsFilePath, ref roDsDocumentProperties, ref rsErr);
                        if (retVal != 1)
                        {
                            goto OutFunc;
                        }
                        break;

                    // Example: iFileType matches none of the three cases and the path ends in
                    // ".pdf". rsErr becomes ".pdf type files are not supported" and the method
                    // returns -1.
                    default:
                        rsErr = fileExt + " type files are not supported";
                        goto OutFunc;
                }

                // Every row of Tables[0] must carry a TARGET_EXISTS column. If the column is
                // missing, or the value is not numeric, an exception is raised and the method
                // returns -1. Example: values "1", "0", "1" stop at the second row and return 0; a
                // blank value returns -1 with the M_7388 message.
                foreach (DataRow row in roDsDocumentProperties.Tables[0].Rows)
                {
                    if (!row["TARGET_EXISTS"].ToString().Trim().Equals(""))
                    {
                        if (Convert.ToInt32(row["TARGET_EXISTS"].ToString().Trim()) == 0)
                        {
                            iIsAnyTargetExists = 0;
                            goto OutFunc;
                        }
                    }
                    else
                    {
                        //Message:  'Error in System properties values returned from application. Target information is empty'
                        rsErr = WMsg.MsgManager.GetMessage("M_7388");
                        goto OutFunc;
                    }
                }
                // The system table is scanned first, so a 0 found there returns before any custom
                // row is read. A custom row with a blank flag sets the same message as a blank
                // system row.
                foreach (DataRow row in roDsCustomDocumentProperties.Tables[0].Rows)
                {
                    if (!row["TARGET_EXISTS"].ToString().Trim().Equals(""))
                    {
                        if (Convert.ToInt32(row["TARGET_EXISTS"].ToString().Trim()) == 0)
                        {
                            iIsAnyTargetExists = 0;
                            goto OutFunc;
                        }
                    }
                    else
                    {
                        rsErr = WMsg.MsgManager.GetMessage("M_7388");
                        goto OutFunc;
                    }
                }

            }
            catch (Exception oAppException)
            {
                // The exception text goes back to the caller. Logging sits in its own try so that
                // a logging failure cannot replace the -1 result.
                rsErr = oAppException.Message;
                try
                {
                    oTools.ErrorLog(oAppException.ToString(), oAppException.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                goto OutFunc;
            }
            // Reached only when the try block finishes. A caught exception and every early exit
            // jump past this line to OutFunc and return -1 or 0.
            iIsAnyTargetExists = 1;
        // Every goto lands here. iIsAnyTargetExists still holds -1 or 0 unless the try block ran
        // to its end.
        OutFunc:
            return iIsAnyTargetExists;
        }
        #endregion

        #region GetLogo
        /// <summary>
        /// Method is declared to get back the file path in the identified location
        /// </summary>
        /// <param name="eLogo">Specified logo is to be identified</param>
        /// <param name="LogoPath">If populated, will be check wheter valid; otherwise will return a new specific file path</param>
        /// <param name="ErrorOnFailure"></param>
        /// <returns></returns>
        public int GetLogo(Shared.Enumerators.Document.Logo eLogo, ref string LogoPath, ref string ErrorOnFailure)
        {
            try
            {
                string sQuery_FileID = string.Empty;
                string[] asSQL = new string[1];
                DataSet rDS = new DataSet();

                // Maps the requested logo to its SYS_CONFIG column. Any other Logo value leaves
                // the column name empty.
                switch (eLogo)
                {
                    case Shared.Enumerators.Document.Logo.Logo_1: sQuery_FileID = "LOGO_FILEID_1"; break;
                    case Shared.Enumerators.Document.Logo.Logo_2: sQuery_FileID = "LOGO_FILEID_2"; break;
                    case Shared.Enumerators.Document.Logo.Logo_3: sQuery_FileID = "LOGO_FILEID_3"; break;
                }

                // The query string is passed to GetData in the same "*," prefixed form as the
                // other reads in this file.
                asSQL[0] = "*, SELECT " + sQuery_FileID + " FROM SYS_CONFIG";

                // A GetData status below 1 counts as failure; its error text is rethrown so the
                // catch below returns Failure.
                if (oTools.GetData(oTools.Native, asSQL, ref rDS, ref ErrorOnFailure) < 1) throw (new Exception(ErrorOnFailure));
                if (rDS == null || rDS.Tables.Count == 0 || rDS.Tables[0].Rows.Count == 0) throw (new Exception(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_17306"), 2020183, true)));

                //Get the identified file id
                int iFileID = Convert.ToInt32(rDS.Tables[0].Rows[0][sQuery_FileID].ToString());

                //No specific file has been mentioned in the configuration
                if (iFileID == -1) throw (new Exception(oTools.GetMessage("Given logo is not yet populated in the system", 2020184, true)));

                //If the file path is empty then initate a new specific one
                if (LogoPath.Trim().Equals(string.Empty) || !Directory.Exists(Path.GetDirectoryName(LogoPath)))
                    LogoPath = Path.GetTempFileName();

                // At this point LogoPath is either the caller's path, whose folder exists, or a
                // new temporary file path from Path.GetTempFileName, which creates an empty file.
                // The final path reaches the caller through the ref parameter. A file id of -1 in
                // the configuration has already been rejected above.
                FileManager.FileManager oFM = new FileManager.FileManager(ref oTools);

                // FileManager.Copy writes the stored file with this id to LogoPath; a result below
                // 1 fails with the copy's own error text.
                if (oFM.Copy(iFileID, LogoPath, ref ErrorOnFailure, 0) < 1) throw (new Exception(ErrorOnFailure));
                // The file must exist after the copy as a second check, apart from Copy's status.
                if (!File.Exists(LogoPath)) throw (new Exception(oTools.GetMessage("Failed to copy out the specified logo", 2020185, true)));

                return (int)Shared.Enumerators.Status.Success;
            }
            catch (Exception oAppException)
            {
                // Every failure above, whether thrown here or raised by a call, ends in this catch
                // with the message in ErrorOnFailure.
                ErrorOnFailure = oAppException.Message;
                try { oTools.ErrorLog(oAppException.ToString(), oAppException.Message, "", "DocumentTools", "Utilities"); } catch { }
                return (int)Shared.Enumerators.Status.Failure; ;
            }
        }
        #endregion

        #region IsTransmittalCreated
        /// <summary>
        /// Method to check if the transmittal is created for the given object id
        /// </summary>
        /// <param name="iObject_Id">Specifies the reference of the object of module concerned</param>
        /// <param name="iNextStageType">Object Type</param>
        /// <param name="IsTransCreated">In case of success will return as follows:
        /// 1    -   Transmittal created
        /// 0    -   Transmittal not created</param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int IsTransmittalCreated(int iObject_Id, int iRun_ID, int iNextStageType, ref int IsTransCreated, ref string sErr)
        {
            string[] saData = new string[1];
            int iRetVal = (int)Shared.Enumerators.Status.Failure;
            DataSet roDs = new DataSet();
            // Cleared before the try so that every failure path leaves the flag at 0.
            IsTransCreated = 0;
            try
            {
                // Calls the database function with the object id, run id and stage type, in that
                // order, and reads a single value.
                saData[0] = "*,SELECT DBO.DOC_IS_TRANSMITTAL_CREATED(" + iObject_Id.ToString() + "," + iRun_ID.ToString() + "," + iNextStageType.ToString() + ")";
                iRetVal = oTools.GetData(oTools.Native, saData, ref roDs, ref sErr);
                // The query status is what the method returns; the flag is only examined when that
                // status is Success.
                if (iRetVal == (int)Shared.Enumerators.Status.Success)
                {
                    // Any positive first value marks the transmittal as created. For example, "3"
                    // gives 1, while "0" or an empty value leaves 0.
                    if ((roDs != null && roDs.Tables.Count > 0 && roDs.Tables[0].Rows.Count > 0) && (roDs.Tables[0].Rows[0][0].ToString() != string.Empty &&
                        Convert.ToInt32(roDs.Tables[0].Rows[0][0].ToString()) > 0))
                        IsTransCreated = 1;
                }
            }
            catch (Exception oAppException)
            {
                // The exception message goes to sErr. The status returned is whatever iRetVal held
                // when the exception occurred.
                sErr = oAppException.Message;
                try
                {
                    oTools.ErrorLog(oAppException.ToString(), oAppException.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return iRetVal;
        }
        #endregion

        #region RemoveTransmittalQueue
        /// <summary>
        /// Method to remove transmittal queue refer by Object Id
        /// </summary>
        ///<param name="iObject_Id">Specifies the reference of the object of module concerned</param>
        /// <param name="iNextStageType">Object Type</param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int RemoveTransmittalQueue(int iObject_Id, int iRun_ID, int iNextStageType, ref string sErr)
        {
            string[] saData = new string[1];
            string[] saResult = new string[1];
            int iRetVal = (int)Shared.Enumerators.Status.Failure;
            try
            {
                // The procedure takes the run id first and then the object id, which is the
                // reverse of the order used by the function in IsTransmittalCreated.
                saData[0] = "UTIL_DOC_REMOVE_TRANS_QUEUE " + iRun_ID.ToString() + "," + iObject_Id.ToString() + "," + iNextStageType.ToString();
                // ExecuteSQL's status is returned as is; on an exception it stays at Failure
                // unless the call had already returned.
                iRetVal = oTools.ExecuteSQL(oTools.Native, saData, ref  saResult, ref sErr);
            }
            catch (Exception oAppException)
            {
                sErr = oAppException.Message;
                try
                {
                    oTools.ErrorLog(oAppException.ToString(), oAppException.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return iRetVal;
        }

        public int CheckFinalReleaseQueued(int iObjectId, string sObjType)
        {
            // iRetVal holds only the GetData status. iFinalQueued is the value returned: Success
            // when a queued entry exists, otherwise 0.
            int iRetVal = -1;         
            int iFinalQueued = 0;
            string[] saSQL = new string[1];
            DataSet roDs = new DataSet();
            string sErr = string.Empty;
            try
            {

                // A non-positive id or an empty type skips the query and returns 0.
                if (iObjectId > 0 && sObjType != string.Empty)
                {
                    // Counts entries for this object and type where QUEUE_TYPE is 0 and STATUS is
                    // 0 or 1. The type text passes through oTools.CompileSQL before it is placed
                    // inside the quotes.
                    saSQL[0] = "*,SELECT COUNT(*) AS CNT FROM TRANS_QUEUE WHERE OBJECT_ID = " + iObjectId.ToString() + " AND OBJECT_TYPE =  N'" + oTools.CompileSQL(sObjType) + "' AND QUEUE_TYPE = 0 AND (STATUS =0 OR STATUS = 1)";
                    
                    iRetVal = oTools.GetData(oTools.Native, saSQL, ref roDs, ref sErr);
                    // Only a negative status is treated as failure here; 0 still goes on to read
                    // the rows.
                    if (iRetVal < 0) throw new Exception(sErr);
                    // Example: CNT "2" gives Success; "0" or empty leaves 0.
                    if ((roDs != null && roDs.Tables.Count > 0 && roDs.Tables[0].Rows.Count > 0) )
                        if ((roDs.Tables[0].Rows[0]["CNT"].ToString() != string.Empty && Convert.ToInt32(roDs.Tables[0].Rows[0]["CNT"].ToString()) > 0))
                            iFinalQueued = (int)Shared.Enumerators.Status.Success;
                }
            }
            catch (Exception oAppException)
            {
                // Errors are only logged, so the caller receives 0 and cannot tell a failure from
                // "nothing queued".
                try
                {
                    oTools.ErrorLog(oAppException.ToString(), oAppException.Message, "CheckFinalReleaseQueued", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return iFinalQueued;
        }

        public int AddTransmttalDetails(ref DataSet oDsMain, string sColumn, ref string sErr)
        {
            // Starts at 0, which is returned when the key column is missing from either table.
            int retVal = 0;
            try
            {
                // An empty column name falls back to IDOC_ID.
                if (!(sColumn.Length > 0))
                    sColumn = "IDOC_ID";
                // Both result columns are added to Tables[0] before any history is checked, so
                // they exist even when nothing is filled in.
                if (!oDsMain.Tables[0].Columns.Contains("PREV_REL_REV_NO"))
                    oDsMain.Tables[0].Columns.Add("PREV_REL_REV_NO", typeof(string));
                if (!oDsMain.Tables[0].Columns.Contains("PREV_APP_CODE"))
                    oDsMain.Tables[0].Columns.Add("PREV_APP_CODE", typeof(string));
                    // Tables[1] holds history rows. Values are copied only when both tables have
                    // rows; otherwise the call succeeds without filling anything.
                    if (oDsMain != null && oDsMain.Tables.Count > 1 && oDsMain.Tables[0].Rows.Count > 0 && oDsMain.Tables[1].Rows.Count > 0)
                {
                    // The search runs on a copy because Tables[1] is removed from the set below.
                    DataTable oDtDocHistDetails = oDsMain.Tables[1].Copy();
                    if (oDsMain.Tables[0].Columns.Contains(sColumn) && oDtDocHistDetails.Columns.Contains(sColumn))
                    {
                        // Committing before and after the loop leaves the rows in the Unchanged
                        // state, so the filled-in values do not appear as edits in GetChanges.
                        oDsMain.Tables[0].AcceptChanges();
                        foreach (DataRow oDrChild in oDsMain.Tables[0].Rows)
                        {
                            // Example: column IDOC_ID with value 42 gives the filter "IDOC_ID=42
                            // AND (TRANS_CATEGORY = 2 OR TRANS_CATEGORY = 3)". The value is
                            // written without quotes.
                            DataRow[] oDrTrans = oDtDocHistDetails.Select(sColumn + "=" + oDrChild[sColumn] + " AND (TRANS_CATEGORY = 2 OR TRANS_CATEGORY = 3)");

                            // Only the first match is used. A row with no match keeps DBNull in
                            // both new columns.
                            if (oDrTrans != null && oDrTrans.Length > 0)
                            {
                                oDrChild["PREV_REL_REV_NO"] = oDrTrans[0]["REV_NO_VALUE"];
                                oDrChild["PREV_APP_CODE"] = oDrTrans[0]["APP_STAT_CODE"];
                            }
                        }
                        oDsMain.AcceptChanges();
                        retVal = (int)Shared.Enumerators.Status.Success;
                    }
                    else
                    {
                        //Message: Can not add Transmittal details 
                        sErr = WMsg.MsgManager.GetMessage("M_7146");
                    }
                }
                else
                    retVal = (int)Shared.Enumerators.Status.Success;
                // The history table is dropped whatever the outcome, including when the key column
                // was missing. The caller gets back a single table unless an exception occurred
                // first.
                if (oDsMain != null && oDsMain.Tables.Count > 1)
                    oDsMain.Tables.Remove(oDsMain.Tables[1]);
                oDsMain.AcceptChanges();
            }
            catch (Exception oAppException)
            {
                try
                {
                    oTools.ErrorLog(oAppException.ToString(), oAppException.Message, "AddTransmttalDetails", "DocumentTools", "Utilities");
                }
                catch { }
                // An exception returns Failure; if it happened before the removal, Tables[1] is
                // still in the set.
                retVal = (int)Shared.Enumerators.Status.Failure;
            }
            return retVal;
        }
        #endregion

        /// <summary>
        /// Fills oDsGroupedObjects with one table holding the selected data rows; a selected group
        /// row contributes all the data rows beneath it. Duplicates are removed by
        /// PrimaryColumnName when it is given, otherwise by the comma-separated column combination,
        /// otherwise not at all. SelectedDataRowHandles receives every handle that was visited.
        /// </summary>
        public void GetGridsSelectedObjectsAndGroupedObjects(GridView oGvObjects,string PrimaryColumnName , ref DataSet oDsGroupedObjects, string sAvoidDupicateCombination = "")
        {
            int[] gvHandles = null;
            DataTable oDtChild = null;
            string[] sArryDupicateCombination = null;
            string sWhereCondition = string.Empty;
            try
            {
                // Empty entries are dropped, so "DOC_NO,,REV" becomes DOC_NO and REV.
                if(sAvoidDupicateCombination.Length > 0)
                    sArryDupicateCombination = sAvoidDupicateCombination.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // These early returns leave oDsGroupedObjects and SelectedDataRowHandles exactly
                // as they were before the call.
                if (oGvObjects == null || oGvObjects.DataSource == null)
                    return;
                if (oGvObjects.IsEmpty)
                    return;
                if (oGvObjects.SelectedRowsCount == 0)
                    return;

                //To avoid selecting group for grid expand or collapse
                DataRow oDrSelected = oGvObjects.GetDataRow(oGvObjects.GetSelectedRows()[0]);
                // The first selected handle is a group row when GetDataRow returns null for it; in
                // that case nothing is collected.
                if (oDrSelected == null)
                    return;                
             
                // Both outputs are replaced only after the checks pass. The handle list must be
                // reset before getChildRows appends to it.
                gvHandles = oGvObjects.GetSelectedRows();
                SelectedDataRowHandles = new List<int>();
                oDsGroupedObjects = new DataSet();
                oDtChild = new DataTable();
                
                if (oGvObjects.DataSource != null)
                {
                    // The DataSource must be a DataView, or this cast throws and the catch shows a
                    // warning. Clone copies only the schema, so the table starts empty.
                    oDtChild = ((DataView)oGvObjects.DataSource).ToTable().Clone();
                }

                // When PrimaryColumnName is given, it must be a column of the source, because the
                // Rows.Find calls below rely on this key.
                if (PrimaryColumnName.Length > 0 && oDtChild.Columns.Contains(PrimaryColumnName))
                    oDtChild.PrimaryKey = new DataColumn[] { oDtChild.Columns[PrimaryColumnName] };
                
                DataRow row_ = null;
                for (int i = 0; i < gvHandles.Length; i++)
                {
                    // A group row is expanded recursively; data rows are filtered here using the
                    // same three modes as the helper.
                    if (oGvObjects.IsGroupRow(gvHandles[i]))
                    {
                        getChildRows(oGvObjects, gvHandles[i], PrimaryColumnName, ref oDtChild, sAvoidDupicateCombination);                       
                    }
                    else
                    {
                        if (PrimaryColumnName.Length > 0)
                        {
                            // A row whose key is blank is not imported, but its handle is still
                            // recorded below.
                            if (oGvObjects.GetDataRow(gvHandles[i])[PrimaryColumnName].ToString() != string.Empty)
                            {
                                if (oDtChild.Rows.Find(oGvObjects.GetDataRow(gvHandles[i])[PrimaryColumnName]) == null)
                                    oDtChild.ImportRow(oGvObjects.GetDataRow(gvHandles[i]));
                            }

                        }
                        else if (sArryDupicateCombination != null && sArryDupicateCombination.Length > 0)
                        {

                            sWhereCondition = string.Empty;
                            row_ = oGvObjects.GetDataRow(gvHandles[i]);
                            for (int a = 0; a < sArryDupicateCombination.Length; a++)
                            {
                                if (oDtChild.Columns.Contains(sArryDupicateCombination[a].ToString()))
                                {
                                    if (sWhereCondition.Length > 0)
                                        sWhereCondition += " AND ";
                                    // Example: the combination DOC_NO,REV with values A-1 and 2
                                    // gives "DOC_NO = 'A-1' AND REV = '2'". Listed names that are
                                    // not columns of the table are skipped.
                                    sWhereCondition += sArryDupicateCombination[a].ToString() + " = '" + oTools.CompileSQL(row_[sArryDupicateCombination[a].ToString()].ToString()) + "'";
                                }
                            }

                            // A matching row means a duplicate, so the row is skipped. When none
                            // of the listed names is a column, every row is imported.
                            if (sWhereCondition.Length > 0 && oDtChild.Select(sWhereCondition).Length == 0)
                            {
                                oDtChild.ImportRow(oGvObjects.GetDataRow(gvHandles[i]));
                            }
                            else if (sWhereCondition.Length == 0)
                                oDtChild.ImportRow(oGvObjects.GetDataRow(gvHandles[i]));
                        }
                        else
                            oDtChild.ImportRow(oGvObjects.GetDataRow(gvHandles[i]));
                        // Every data-row handle is recorded, whether it was imported or skipped as
                        // a duplicate.
                        SelectedDataRowHandles.Add(gvHandles[i]);
                    }
                }
                // The table is attached only at the end, so an exception earlier leaves an empty
                // DataSet in the output.
                oDsGroupedObjects.Tables.Add(oDtChild);

            }
            catch (Exception oAppEx)
            {
                // Message: Unable to access grid data
                MessageBox.Show(oAppEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Errors show a warning box and are logged; the caller gets no status back.
                try { oTools.ErrorLog(oAppEx.ToString(), oAppEx.Message, "GetGroupedObjects", "Utilities.DocumentTools", "Utilities"); }
                catch { }
            }
            finally
            {
                gvHandles = null;
                oDtChild = null;
            }
        }

        private void getChildRows(GridView view, int groupRowHandle, string PrimaryColumnName, ref DataTable oDtChildRows, string sAvoidDupicateCombination = "")
        {
            try
            {
                // A handle that is not a group row is ignored.
                if (!view.IsGroupRow(groupRowHandle)) return;
                // GetChildRowCount counts direct children only. Nested groups are handled by the
                // recursive call, so every data row under the group is reached depth-first.
                int RowCount = view.GetChildRowCount(groupRowHandle);
                DataRow oDr_ = null;
                string[] sArryDupicateCombination = null;                
                DataRow row_ = null;
                string sWhereCondition = string.Empty;
                int ChildHandle = -1;
                // The combination string is split again on each call, including each recursive
                // one, and follows the same rules as in the caller.
                if (sAvoidDupicateCombination.Length > 0)
                    sArryDupicateCombination = sAvoidDupicateCombination.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < RowCount; i++)
                {
                    ChildHandle = view.GetChildRowHandle(groupRowHandle, i);
                    if (view.IsGroupRow(ChildHandle))
                    {
                        getChildRows(view, ChildHandle,PrimaryColumnName, ref oDtChildRows, sAvoidDupicateCombination);
                    }
                    else
                    {                        
                        oDr_ = view.GetDataRow(ChildHandle);
                        if (PrimaryColumnName.Length > 0)
                        {
                            // This depends on the primary key that the caller set on oDtChildRows.
                            if (oDtChildRows.Rows.Find(oDr_[PrimaryColumnName]) == null)
                                oDtChildRows.ImportRow(oDr_);                            

                        }
                        else if (sArryDupicateCombination != null && sArryDupicateCombination.Length > 0)
                        {

                            sWhereCondition = string.Empty;
                            for (int a = 0; a < sArryDupicateCombination.Length; a++)
                            {
                                if (oDtChildRows.Columns.Contains(sArryDupicateCombination[a].ToString()))
                                {
                                    if (sWhereCondition.Length > 0)
                                        sWhereCondition += " AND ";
                                    // Builds the same kind of filter as the caller, from this
                                    // child row's values.
                                    sWhereCondition += sArryDupicateCombination[a].ToString() + " = '" +oTools.CompileSQL( oDr_[sArryDupicateCombination[a].ToString()].ToString()) + "'";
                                }
                            }

                            // A match means the row is a duplicate and is skipped; if no listed
                            // column exists, the row is always imported.
                            if (sWhereCondition.Length > 0 && oDtChildRows.Select(sWhereCondition).Length == 0)
                            {
                                oDtChildRows.ImportRow(oDr_);
                             
                            }
                            else if (sWhereCondition.Length == 0)
                                oDtChildRows.ImportRow(oDr_);
                        }
                        else
                            oDtChildRows.ImportRow(oDr_);
                        // The handle is added to the list that the caller reset.
                        SelectedDataRowHandles.Add(ChildHandle);
                    }
                }
            }
            catch (Exception oAppEx)
            {
                // Message: Unable to access grid data
                MessageBox.Show(oAppEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Exceptions here are handled in the helper, so the caller carries on with the
                // remaining handles.
                try { oTools.ErrorLog(oAppEx.ToString(), oAppEx.Message, "getChildRows", "Utilities.DocumentTools", "Utilities"); }
                catch { }
            }
        }

        #region Add_To_Personal_Folder
        /// <summary>
        /// Function is to open personal folder window (frmPersonalFolderList).
        /// Parameters passing:
        ///                    oGridView-PersonalFolder List;
        ///                    iObjectType-Document=0, Task=1, Change Request=3, Design Change Notice=4, Submittal=39;
        ///                    PrimaryColumnName- primary key column name in Grid
        ///                    sErr -out parameter, error string returns from the function
        /// </summary>
        /// <returns></returns>
        public bool SendToPersonalFolder(GridView oGridView, int iObjectType, string PrimaryColumnName, ref string sErr)
        {
            bool blnResult = false;
            int[] iSelectedObjList = null;
            DataSet oDsInner = null;
            DocumentTools oDocumentTools = null;
            DataSet oDS = new DataSet();
            int iRetVal = -1;
            string sError = string.Empty;
            try
            {
                // A separate DocumentTools collects the rows, so its SelectedDataRowHandles is
                // filled rather than this instance's list.
                oDocumentTools = new DocumentTools(ref oTools);
                oDsInner = new DataSet();
                // An empty combination string means duplicates are removed only by
                // PrimaryColumnName.
                oDocumentTools.GetGridsSelectedObjectsAndGroupedObjects(oGridView, PrimaryColumnName,ref oDsInner, "");
                    DataRow oCurrRow = null;
                    DataTable oDtObjList = new DataTable();
                    // Added columns iObj_id and sObjName infrmalist

                    oDtObjList.Columns.Add("OBJECT_ID", typeof(int));
                        oDtObjList.Columns.Add("OBJECT_NAME", typeof(string));
                    // When nothing is selected, no form opens and the method still returns true.
                    if (oDsInner != null && oDsInner.Tables.Count > 0 && oDsInner.Tables[0].Rows.Count > 0)
                    {
                        iSelectedObjList = new int[oDsInner.Tables[0].Rows.Count];
                        if (!(oDsInner != null && oDsInner.Tables.Count != 0) || oDsInner.Tables[0].Rows.Count == 0) return blnResult;
                        string sColumnName = string.Empty;
                        // The object type decides which column supplies the display name. Any
                        // other type leaves the name empty, so OBJECT_NAME stays null.
                        if (iObjectType == (int)Shared.Enumerators.PersonFolder.SubmittalListNode)
                        {
                            sColumnName = "SUBMITTAL_REF_NO";
                        }
                        else if (iObjectType == (int)Shared.Enumerators.PersonFolder.TaskListNode)
                        {
                            sColumnName = "TASK_NAME";

                        }
                        else if(iObjectType == (int)Shared.Enumerators.PersonFolder.DocumentListNode)
                        {
                            sColumnName = "DOC_NO";

                        }
                        else if (iObjectType == (int)Shared.Enumerators.PersonFolder.ChangeRequest)
                        {
                            sColumnName = "CR_REF_NO";

                        }
                        else if (iObjectType == (int)Shared.Enumerators.PersonFolder.DesignChangeNotice)
                        {
                            sColumnName = "DCN_REF_NO";

                        }
                        for (int iCounter = 0; iCounter < oDsInner.Tables[0].Rows.Count; iCounter++)
                        {
                            oCurrRow = oDtObjList.NewRow();
                            // OBJECT_ID is read from PrimaryColumnName and converted through
                            // oTools.ConvertToInt.
                            oCurrRow["OBJECT_ID"] = oTools.ConvertToInt(oDsInner.Tables[0].Rows[iCounter][PrimaryColumnName].ToString());
                            if (oDsInner.Tables[0].Columns.Contains(sColumnName))
                            {
                                oCurrRow["OBJECT_NAME"] = oDsInner.Tables[0].Rows[iCounter][sColumnName].ToString();
                            }
                            oDtObjList.Rows.Add(oCurrRow);

                        }
                        // The form receives the id and name list, and is marked as called from
                        // this menu before folders are loaded.
                        frmPersonalFolderList f = new frmPersonalFolderList(ref oTools, oDtObjList);
                        // Is the windows form opened from the SendToPersonalFolder menu
                        f.bWindowCallForSendToPersonalFolder = true;

                        f.getFolderType = iObjectType;


                        // Folders are loaded before the dialog is shown. A status of 1 with no
                        // folder rows shows an information message and returns false.
                        iRetVal = f.GetPFolderList(ref oDS, ref sError);
                        if (iRetVal == 1)
                        {
                            if (!(oDS != null && oDS.Tables.Count >= 1) || oDS.Tables[0].Rows.Count < 1)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_4022"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return blnResult;
                            }
                            // The dialog is modal, so this method returns only after it closes.
                            f.ShowDialog();
                        }
                        else
                        {
                            // Any status other than 1 is rethrown with the form's error text, so
                            // the method returns false with sErr set.
                            throw new Exception(sError);
                        }
                    }
                    // Reached after the dialog closes, or when nothing was selected.
                    blnResult = true;
            }
            catch (Exception oAppException)
            {
                blnResult = false;
                sErr = oAppException.Message;
                try
                {
                    oTools.ErrorLog(oAppException.ToString(), oAppException.Message, "SendToPersonalFolder", "DocumentTools", "Utilities");
                }
                catch { }
            }
            finally
            {
                oDocumentTools = null;
                oDsInner = null;
                iSelectedObjList = null;
            }
            return blnResult;
        }
        #endregion

    }
}

using System;
using System.Data;
using Shared;
using WMsg;
using System.IO;


namespace Utilities
{
    /// <summary>
    /// Runs a desktop index search and returns FILE_INDEX and DOC_INFO records for the file ids
    /// parsed from the found file names.
    /// </summary>
    public class CDesktopSearch
    {

        /// <summary>
        /// Holds the references of aPNT Class object
        /// </summary>
        Tools oTools = null;

        /// <summary>
        /// CDesktopSearch Constructor
        /// </summary>
        /// <param name="roTools"></param>
        public CDesktopSearch(ref Tools roTools)
        {
            try
            {
                oTools = roTools;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This method accepts a string and returns the file info.
        /// </summary>
        /// <param name="vString"></param>
        /// <param name="viCount"></param>
        /// <param name="roDsResults"></param>
        /// <param name="sErr"></param>
        /// <returns 1 = SUCCESS, -1=FAILURE></returns>
        public int SearchContent(string vString, int viCount, ref DataSet roDsResults, ref string sErr)
        {
            //RETrive the file informaiton from DOC_INFO to support ACL
            DataSet dsFileRecords = null;
            string sFileIds = string.Empty;
            string[] sSql = new string[1];
            //Indeed Native provides the file path along with the file id. so the file id need to be parsed from the path.
            int iIndex;
            //String holds the file path
            string sFilePath;

            //If the node has the file id to parse it will set this variable.
            string sFileID = string.Empty;
            //Some required columns to join two tables (out put from Indeed and DOC_INFO)
            DataColumn[] SearchCols = new DataColumn[1];
            DataColumn[] ParentCols = new DataColumn[1];
            DataTable dtInnerJoin = null;

            DataRow[] drAccessAllowed = null;

            // The set always starts empty. The table and the ITEM_PATH column are prepared before
            // DesktopSearch fills it by ref.
            DataSet dsSearchResults = new DataSet();

            try
            {
                if (dsSearchResults.Tables.Count == 0)
                    dsSearchResults.Tables.Add(new DataTable());

                if (!dsSearchResults.Tables[0].Columns.Contains("ITEM_PATH"))
                    dsSearchResults.Tables[0].Columns.Add("ITEM_PATH", typeof(string));

                if (oTools.DesktopSearch(vString, viCount, ref dsSearchResults, ref sErr) == 1)
                {
                    // The dataset may come back replaced or empty. Without rows, the caller gets
                    // null.
                    if (dsSearchResults != null && dsSearchResults.Tables.Count > 0 && dsSearchResults.Tables[0].Rows.Count > 0)
                    {
                        if (!dsSearchResults.Tables[0].Columns.Contains("FILE_ID"))
                            dsSearchResults.Tables[0].Columns.Add("FILE_ID", typeof(Int32));

                        if (!dsSearchResults.Tables[0].Columns.Contains("FILE_NAME"))
                            dsSearchResults.Tables[0].Columns.Add("FILE_NAME", typeof(string));

                        //Parse the paths in the VehicleDocuments result to determine fileIds. 
                        foreach (DataRow drCurrDocRow in dsSearchResults.Tables[0].Rows)
                        {
                            if (drCurrDocRow["ITEM_PATH"] != System.DBNull.Value && drCurrDocRow["ITEM_PATH"].ToString().Trim() != string.Empty)
                            {
                                // Unlike the content search, this call is not guarded. A path with
                                // invalid characters throws, and the method returns -1.
                                sFilePath = System.IO.Path.GetFileName(drCurrDocRow["ITEM_PATH"].ToString());
                                drCurrDocRow["FILE_NAME"] = sFilePath;
                                // Same rule: digits before the first underscore, and no period,
                                // form the file id.
                                iIndex = sFilePath.IndexOf("_", 0);
                                if (iIndex > 0)
                                {
                                    if (Tools.IsNumeric(sFilePath.Substring(0, iIndex)) && sFilePath.Substring(0, iIndex).IndexOf(".", 0) == -1)//if *_. the * may be a folder
                                    {
                                        sFileID = sFilePath.Substring(0, iIndex);
                                    }
                                }
                                // Cleared after each use, so a row without an id never reuses the
                                // previous one.
                                if (sFileID != string.Empty)
                                {
                                    if (sFileIds == string.Empty)
                                        sFileIds = string.Format("FILE_INDEX.FILE_ID= {0}", sFileID);
                                    else
                                        sFileIds += string.Format(" OR FILE_INDEX.FILE_ID= {0}", sFileID);
                                    drCurrDocRow["FILE_ID"] = Convert.ToInt32(sFileID);
                                    sFileID = string.Empty;
                                }
                                drCurrDocRow.AcceptChanges();
                            }
                        }
                        dsSearchResults.AcceptChanges();

                        // If there are file information proceed to the next step 
                        if (sFileIds != string.Empty)
                        {
                            // The inner join to DOC_INFO drops files that have no document record.
                            // ORIGINAL_F_NAME is returned as FILE_NAME.
                            sSql[0] = string.Format(@"*,SELECT  DOC_NO,DOC_DESCRIPTION,
                                                          INT_REV_NO,SHEET_NO,SHEET_SIZE,NO_OF_SHEETS,
                                                          CREATED_BY,CREATED_ON,DOC_INFO.LAST_EDITED_BY,
                                                          FILE_INDEX.ORIGINAL_F_NAME AS FILE_NAME,
                                                          DOC_INFO.LAST_EDITED_ON,IDOC_ID,GENO_KEY,FILE_INDEX.FILE_ID,
                                                          DOC_INFO.REV_NO_VALUE,DOC_INFO.USER_REV_NO_VALUE
                                                          FROM FILE_INDEX INNER JOIN DOC_INFO ON FILE_INDEX.FILE_ID = DOC_INFO.FILE_ID                                                           
                                                          WHERE {0}", sFileIds);

                            if (oTools.GetData(oTools.Native, sSql, ref dsFileRecords, ref sErr) != -1)
                            {
                                // The caller looks the table up by the name RESULT.
                                dsFileRecords.Tables[0].TableName = "RESULT";
                                dsFileRecords.AcceptChanges();
                                roDsResults = null;
                                roDsResults = dsFileRecords.Copy();
                                // The last assignment wins, so the caller receives dsFileRecords
                                // itself rather than the copy.
                                roDsResults = dsFileRecords;
                            }
                            else
                                return -1;
                        }

                    }
                    else
                        roDsResults = null;
                }
                else
                    return -1;
                // Returns 1 also when no id was parsed; roDsResults is then left unchanged.
                return 1;
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                return -1;
            }
        }

    }
}

using System;
using System.Data;
using Shared;
using WMsg;
using System.IO;
namespace Utilities
{
    /// <summary>
    /// CContentSearch class handles aPNT file contents and returns the file details.
    /// </summary>
    public class CContentSearch
    {

        /// <summary>
        /// Holds the references of aPNT Class object
        /// </summary>
        Tools oTools = null;

        /// <summary>
        /// Hold the pagesize to retrive the segmented results
        /// </summary>
        public int miPageSize = 200;

        /// <summary>
        /// Holds the validity of more results available. 0 - Sucess - 1
        /// </summary>
        public int miMoreResultsAvailable = 0;

        /// <summary>
        /// Holds complete list of search result records
        /// </summary>
        public DataSet mdsFullResults = null;

        /// <summary>
        /// Holds the content search string.
        /// </summary>
        private string msContent = string.Empty;

        /// <summary>
        /// Content search records are retrived using aPNT page concept. miPageCount holds the number of pages which is used to access the content search results.
        /// </summary>
        private int miPageCount = 0;

        /// <summary>
        /// Holds the current page number
        /// </summary>
        private int miShowPageNum = 1;

        /// <summary>
        /// CContentSearch Constructor
        /// </summary>
        /// <param name="roTools"></param>
        public CContentSearch(ref Tools roTools)
        {
            // Keeps the caller's Tools instance. Every search and database query in this class
            // goes through it.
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
        /// <param name="vsContents"></param>
        /// <param name="rdsResults"></param>
        /// <param name="rsErr"></param>
        /// <returns 1 = SUCCESS, 0 = FAILURE, -1=FAILURE></returns>
        public int SearchContent(string vsContents, ref DataSet rdsResults, ref string rsErr)
        {
            try
            {
                DataSet dsContentResults = new DataSet();
                //RETrive the file informaiton from DOC_INFO to support ACL
                DataSet dsFileRecords = null;
                // Each new search starts with an empty DataSet that has no tables. Until a page
                // with matching records adds them, Tables["RESULT"] returns null, which the later
                // checks rely on.
                mdsFullResults = null;
                mdsFullResults = new DataSet();
                int iRecordCount = 0;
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

                // The page counter restarts at 0. This first call passes 0 and leaves the counter
                // at 1. Later pages pass miPageSize times the counter, so with 200 they start at
                // 200, 400, 600.
                miPageCount = 0;
                // Invoke aPNT object aPNT search function to retieve the search results
                if (oTools.ContentSearch(vsContents, miPageCount++, miPageSize, ref dsContentResults, ref rsErr) == 1)
                {
                    /*The returned dataset 'dsContentResults' contains records, to validate the records check the record count exist in the first record ('RESULTS') available in the first table. 
                     If results are not found the "RESULTS" table will hold the value "Count" as '0' and other tables will have no data.*/
                    if (dsContentResults.Tables["RESULTS"].Rows[0]["COUNT"] != System.DBNull.Value && dsContentResults.Tables["results"].Rows[0]["COUNT"].ToString().Trim() != string.Empty)
                        iRecordCount = Convert.ToInt32(dsContentResults.Tables["results"].Rows[0]["COUNT"].ToString());

                    // Exit if the variable "iRecordCount" is  '0' and table count is not equal to '2'
                    if (iRecordCount != 0 && dsContentResults.Tables.Count == 2)
                    {
                        // The search text is kept only when the first page had hits.
                        // GetNextSetOfResults repeats the search with this text.
                        msContent = vsContents;
                        // Here the reported COUNT decides paging. A COUNT of 150 with a page size
                        // of 200 means no further pages are requested.
                        if (iRecordCount < miPageSize)
                            miMoreResultsAvailable = 0;
                        else miMoreResultsAvailable = 1;

                        //Add additional columns. FILE_ID, PAGE_NUM, TITLE. 
                        dsContentResults.Tables["RESULT"].Columns.Add("FILE_ID", typeof(Int32));
                        // TITLE is not added here. The RESULT table from ContentSearch must
                        // already have it, or the assignment below throws.
                        dsContentResults.Tables["RESULT"].Columns.Add("PAGE_NUM", typeof(Int32));

                        //Parse the paths in the VehicleDocuments result to determine fileIds. 
                        foreach (DataRow drCurrDocRow in dsContentResults.Tables["RESULT"].Rows)
                        {
                            // Rows without a URL keep a null FILE_ID. No parent row matches them
                            // in Join, so they never reach the output.
                            if (drCurrDocRow["URL"] != System.DBNull.Value && drCurrDocRow["URL"].ToString().Trim() != string.Empty)
                            {
                                try
                                {
                                    // Path.GetFileName throws on a path with invalid characters.
                                    // Such a row gets an empty title and no file id.
                                    sFilePath = System.IO.Path.GetFileName(drCurrDocRow["url"].ToString());
                                }
                                catch { sFilePath = string.Empty; }
                                drCurrDocRow["TITLE"] = sFilePath;

                                // The file id is the text before the first underscore, so
                                // "1234_plan.pdf" gives 1234. An index of 0 (a leading underscore)
                                // yields no id.
                                iIndex = sFilePath.IndexOf("_", 0);
                                if (iIndex > 0)
                                {
                                    // A prefix containing a period is rejected even if IsNumeric
                                    // accepts it.
                                    if (Tools.IsNumeric(sFilePath.Substring(0, iIndex)) && sFilePath.Substring(0, iIndex).IndexOf(".", 0) == -1)//if *_. the * may be a folder
                                    {
                                        sFileID = sFilePath.Substring(0, iIndex);
                                    }
                                }
                                // sFileID is cleared after each use, so a row that yields no id
                                // never inherits the previous row's id.
                                if (sFileID != string.Empty)
                                {
                                    // Builds an OR chain such as "FILE_INDEX.FILE_ID=12 OR
                                    // FILE_INDEX.FILE_ID=34". A repeated id only repeats a term.
                                    if (sFileIds == string.Empty)
                                        sFileIds = "FILE_INDEX.FILE_ID=" + sFileID;
                                    else
                                        sFileIds = sFileIds + " OR FILE_INDEX.FILE_ID=" + sFileID;
                                    // Convert.ToInt32 throws on a prefix that is out of Int32
                                    // range or not plain digits. The outer catch then returns -1.
                                    drCurrDocRow["FILE_ID"] = Convert.ToInt32(sFileID);
                                    // On the first page every row gets miShowPageNum unchanged.
                                    // GetNextSetOfResults increments it per row.
                                    drCurrDocRow["PAGE_NUM"] = miShowPageNum;
                                    sFileID = string.Empty;
                                }
                                // Accepting per row leaves rows Unchanged before they are copied
                                // into Join.
                                drCurrDocRow.AcceptChanges();
                            }
                        }
                        dsContentResults.AcceptChanges();

                        // If there are file information proceed to the next step 
                        if (sFileIds != string.Empty)
                        {
                            // DOC_STATUS_MSTR is inner joined on a DOC_INFO column. A file with no
                            // DOC_INFO row or no matching status therefore returns no record,
                            // despite the left join.
                            sSql[0] = "*,SELECT DSTM.DOC_STATUS_DESC as STATUS_NEW , DOC_NO,DOC_DESCRIPTION,INT_REV_NO,SHEET_NO,SHEET_SIZE,NO_OF_SHEETS,DOC_STATUS,ORDER_ID,CREATED_BY,CREATED_ON,DOC_INFO.LAST_EDITED_BY,DOC_INFO.LAST_EDITED_ON,IDOC_ID,GENO_KEY,FILE_INDEX.FILE_ID,DOC_SIZE_MSTR.SHT_DESC,DOC_INFO.REV_NO_VALUE,DOC_INFO.USER_REV_NO_VALUE "
                                      + "FROM FILE_INDEX LEFT JOIN DOC_INFO ON FILE_INDEX.FILE_ID = DOC_INFO.FILE_ID left join DOC_SIZE_MSTR on DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE INNER JOIN DOC_STATUS_MSTR DSTM ON DOC_INFO.DOC_STATUS = DSTM.DOC_STATUS_ID WHERE " + sFileIds;

                            /*CALL CDBBroker METHOD TO RUN THE QUERY*/
                            /*One more collection is needed, since the ACL check for the file id's could be differed. 
                            The result of the query executed will provide the specific set of results, which will provide the necessary info to do the ACL Check. It is done by aPNT API. 
                             The results of both tables are segregated and combined again in output.*/

                            if (oTools.GetData(oTools.Native,sSql, ref dsFileRecords, ref rsErr) != -1)
                            {
                                /*Define INNER JOIN for the Result from Indeed*/

                                SearchCols[0] = dsContentResults.Tables["RESULT"].Columns["FILE_ID"];
                                // Join looks these columns up by name in its own copies. Both
                                // tables must have a FILE_ID column, and both must be of the same
                                // type, or the relation cannot be built.
                                ParentCols[0] = dsFileRecords.Tables[0].Columns["FILE_ID"];

                                /*Inner Join the Results*/
                                dtInnerJoin = this.Join(dsContentResults.Tables["RESULT"], dsFileRecords.Tables[0], ParentCols, SearchCols);
                                // Rows without an IDOC_ID are dropped. Only rows that have one are
                                // passed on as results.
                                drAccessAllowed = dtInnerJoin.Select("IDOC_ID is not null");
                                if (drAccessAllowed.Length != 0)
                                {
                                    // The result set is rebuilt: RESULT at index 0 with the joined
                                    // schema, then a copy of the RESULTS count table.
                                    // GetNextSetOfResults appends to these tables.
                                    mdsFullResults = null;
                                    mdsFullResults = new DataSet();
                                    mdsFullResults.Tables.Add(dtInnerJoin.Clone());
                                    mdsFullResults.Tables[0].TableName = "RESULT";
                                    mdsFullResults.Tables.Add(dsContentResults.Tables["RESULTS"].Copy());

                                    foreach (DataRow currRow in drAccessAllowed)
                                    {
                                        // ImportRow keeps the row's values and state.
                                        // AcceptChanges marks everything imported as Unchanged.
                                        mdsFullResults.Tables["RESULT"].ImportRow(currRow);
                                        mdsFullResults.AcceptChanges();
                                    }
                                    // The caller gets a copy. Rows appended later by
                                    // GetNextSetOfResults go to mdsFullResults only.
                                    rdsResults = mdsFullResults.Copy();
                                }
                                else
                                {
                                    // When the first page has no matching records, further pages
                                    // are fetched. This continues until a page of rows is
                                    // collected or paging ends. GetNextSetOfResults returns 0 once
                                    // paging has ended.
                                    if (miMoreResultsAvailable == 1)
                                    {
                                        while (GetNextSetOfResults(ref dsContentResults, ref rsErr) != 0 && (mdsFullResults.Tables["RESULT"] == null || mdsFullResults.Tables["RESULT"].Rows.Count < miPageSize))
                                        {
                                            if (mdsFullResults.Tables["RESULT"] != null)
                                            {
                                                while (mdsFullResults.Tables["RESULT"].Rows.Count < miPageSize && miMoreResultsAvailable == 1)
                                                {
                                                    GetNextSetOfResults(ref dsContentResults, ref rsErr);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The GetData message is prefixed. The method still returns 1, so
                                // callers must also inspect rsErr.
                                rsErr = MsgManager.GetMessage("M_6054") + rsErr;
                            }
                        }
                        else
                        {
                            // No row on this page yielded a file id, so the following pages are
                            // tried instead.
                            if (miMoreResultsAvailable == 1)
                            {
                                while (GetNextSetOfResults(ref dsContentResults, ref rsErr) != 0)
                                {
                                    if (mdsFullResults.Tables["RESULT"] != null)
                                    {
                                        while (mdsFullResults.Tables["RESULT"].Rows.Count < miPageSize && miMoreResultsAvailable == 1)
                                        {
                                            GetNextSetOfResults(ref dsContentResults, ref rsErr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Zero hits, or a dataset that does not have exactly two tables, ends
                        // paging. The method still returns 1 with this message.
                        rsErr = MsgManager.GetMessage("M_6515");
                        miMoreResultsAvailable = 0;
                    }

                    //FIll until the user requested results
                    if (miMoreResultsAvailable == 1)
                    {
                        // Tops up mdsFullResults until it holds miPageSize rows or no pages
                        // remain.
                        if (mdsFullResults.Tables["RESULT"] != null)
                        {
                            while (mdsFullResults.Tables["RESULT"].Rows.Count < miPageSize && miMoreResultsAvailable == 1)
                            {
                                GetNextSetOfResults(ref dsContentResults, ref rsErr);
                            }
                        }
                    }
                    // Returns 1 whenever ContentSearch succeeded, whatever number of rows came
                    // back. It returns -1 only when ContentSearch fails or an exception occurs.
                    return 1;
                }
                else
                    return -1;
            }
            catch (Exception exp)
            {
                rsErr = exp.Message;
                return -1;
            }
        }

        /// <summary>
        /// Fetches the next page for msContent and appends matching records to mdsFullResults. It
        /// returns 0 when paging has ended (a failed search ends it) or rows were appended, and -1
        /// when the database query fails or a page adds nothing.
        /// </summary>
        public int GetNextSetOfResults(ref DataSet rdsResults, ref string rsErr)
        {
            DataSet dsContentResults = new DataSet();
            //RETrive the file informaiton from DOC_INFO to support ACL
            DataSet dsFileRecords = null;
            int iRecordCount = 0;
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
            // Stays -1 unless a branch below sets it, or paging has ended.
            int iExitStatus = -1;
            DataRow[] drAccessAllowed = null;


            // The offset is miPageSize times the counter, which then advances; with 200 and
            // counter 1 the call starts at 200. Here paging stops when fewer than miPageSize rows
            // return, not by the reported COUNT.
            try
            {
                //Exit the function if no more results is available
                if (miMoreResultsAvailable == 1)
                {
                    // Invoke aPNT object aPNT search function to retieve the search results
                    if (oTools.ContentSearch(msContent, miPageSize * miPageCount++, miPageSize, ref dsContentResults, ref rsErr) == 1)
                    {
                        /*The returned dataset 'dsContentResults' contains records, to validate the records check the record count exist in the first record ('RESULTS') available in the first table. 
                     If results are not found the "RESULTS" table will hold the value "Count" as '0' and other tables will have no data.*/
                        if (dsContentResults.Tables["RESULTS"].Rows[0]["COUNT"] != System.DBNull.Value && dsContentResults.Tables["results"].Rows[0]["COUNT"].ToString().Trim() != string.Empty)
                            iRecordCount = Convert.ToInt32(dsContentResults.Tables["results"].Rows[0]["COUNT"].ToString());

                        // Exit if the variable "iRecordCount" is  '0' and table count is not equal to '2'
                        if (iRecordCount != 0 && dsContentResults.Tables.Count == 2)
                        {
                            //Tell GUI caller to call me again. If there are 0 Records to process i.e. number of rows returned is less than page size , indicate the caller not to call us again.
                            if (dsContentResults.Tables["RESULT"].Rows.Count < miPageSize)
                                miMoreResultsAvailable = 0;
                            else miMoreResultsAvailable = 1;

                            //Add additional columns. FILE_ID, PAGE_NUM, TITLE. 
                            dsContentResults.Tables["RESULT"].Columns.Add("FILE_ID", typeof(Int32));
                            dsContentResults.Tables["RESULT"].Columns.Add("PAGE_NUM", typeof(Int32));

                            //Parse the paths in the VehicleDocuments result to determine fileIds. 
                            foreach (DataRow drCurrDocRow in dsContentResults.Tables["RESULT"].Rows)
                            {
                                if (drCurrDocRow["URL"] != System.DBNull.Value && drCurrDocRow["URL"].ToString().Trim() != string.Empty)
                                {
                                    try
                                    {
                                        sFilePath = System.IO.Path.GetFileName(drCurrDocRow["url"].ToString());
                                    }
                                    catch { sFilePath = string.Empty; }
                                    drCurrDocRow["TITLE"] = sFilePath;

                                    iIndex = sFilePath.IndexOf("_", 0);
                                    if (iIndex > 0)
                                    {
                                        if (Tools.IsNumeric(sFilePath.Substring(0, iIndex)) && sFilePath.Substring(0, iIndex).IndexOf(".", 0) == -1)//if *_. the * may be a folder
                                        {
                                            sFileID = sFilePath.Substring(0, iIndex);
                                        }
                                    }
                                    if (sFileID != string.Empty)
                                    {
                                        if (sFileIds == string.Empty)
                                            sFileIds = "FILE_INDEX.FILE_ID=" + sFileID;
                                        else
                                            sFileIds = sFileIds + " OR FILE_INDEX.FILE_ID=" + sFileID;
                                        drCurrDocRow["FILE_ID"] = Convert.ToInt32(sFileID);
                                        // PAGE_NUM increments for each row with an id and carries
                                        // over between calls. Starting at 1, three rows get 1, 2
                                        // and 3, and the counter ends at 4.
                                        drCurrDocRow["PAGE_NUM"] = miShowPageNum++;
                                        sFileID = string.Empty;
                                    }
                                    drCurrDocRow.AcceptChanges();
                                }
                            }
                            dsContentResults.AcceptChanges();

                            // If there are file information proceed to the next step. 
                            if (sFileIds != string.Empty)
                            {
                                sSql[0] = "*,SELECT DSTM.DOC_STATUS_DESC AS STATUS_NEW , DOC_NO,DOC_DESCRIPTION,INT_REV_NO,SHEET_NO,SHEET_SIZE,NO_OF_SHEETS,DOC_STATUS,ORDER_ID,CREATED_BY,CREATED_ON,DOC_INFO.LAST_EDITED_BY,DOC_INFO.LAST_EDITED_ON,IDOC_ID,GENO_KEY,FILE_INDEX.FILE_ID,DOC_SIZE_MSTR.SHT_DESC,DOC_INFO.REV_NO_VALUE,DOC_INFO.USER_REV_NO_VALUE "
                                          + "FROM FILE_INDEX LEFT JOIN DOC_INFO ON FILE_INDEX.FILE_ID = DOC_INFO.FILE_ID left join DOC_SIZE_MSTR on DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE INNER JOIN DOC_STATUS_MSTR DSTM ON DOC_INFO.DOC_STATUS = DSTM.DOC_STATUS_ID WHERE " + sFileIds;

                                /*CALL CDBBroker METHODTO RUN THE QUERY*/
                                /*One more collection is needed, since the ACL check for the file id's could be differed. 
                                The result of the query executed will provide the specific set of results, which will provide the necessary info to do the ACL Check. It is done by aPNT API. 
                                 The results of both tables are segregated and combined again in output.*/
                                if (oTools.GetData(oTools.Native, sSql, ref dsFileRecords, ref rsErr) != -1)
                                {
                                    /*Define INNER JOIN for the Result from Indeed*/

                                    SearchCols[0] = dsContentResults.Tables["RESULT"].Columns["FILE_ID"];
                                    // Same rule as in SearchContent: both FILE_ID columns must
                                    // exist and share a type.
                                    ParentCols[0] = dsFileRecords.Tables[0].Columns["FILE_ID"];

                                    /*Inner Join the Results*/
                                    dtInnerJoin = this.Join(dsContentResults.Tables["RESULT"], dsFileRecords.Tables[0], ParentCols, SearchCols);
                                    // The first page creates RESULT even if it has no matching
                                    // records. Tables[0] is correct only because RESULT is added
                                    // before RESULTS.
                                    if (mdsFullResults.Tables["RESULT"] == null)
                                    {
                                        mdsFullResults.Tables.Add(dtInnerJoin.Clone());
                                        mdsFullResults.Tables[0].TableName = "RESULT";
                                    }
                                    // RESULTS is copied once. Later pages only overwrite its
                                    // COUNT.
                                    if (mdsFullResults.Tables["RESULTS"] == null)
                                        mdsFullResults.Tables.Add(dsContentResults.Tables["RESULTS"].Copy());

                                    drAccessAllowed = dtInnerJoin.Select("IDOC_ID is not null");
                                    if (drAccessAllowed.Length != 0)
                                    {
                                        foreach (DataRow currRow in drAccessAllowed)
                                        {
                                            // Table name lookup in DataTableCollection ignores
                                            // case when no names differ only by case, so "result"
                                            // finds RESULT.
                                            mdsFullResults.Tables["result"].ImportRow(currRow);
                                            mdsFullResults.AcceptChanges();
                                        }
                                        // COUNT reflects the latest page fetched, not a running
                                        // total.
                                        mdsFullResults.Tables["RESULTS"].Rows[0]["COUNT"] = dsContentResults.Tables["RESULTS"].Rows[0]["COUNT"];
                                        if (miMoreResultsAvailable == 1 && dtInnerJoin.Select("IDOC_ID is not NULL").Length == 0)
                                            iExitStatus = 1;
                                        else
                                            iExitStatus = 0;
                                    }
                                }
                                else
                                {
                                    // The GetData message is prefixed. The status stays -1 unless
                                    // paging has already ended.
                                    rsErr = MsgManager.GetMessage("M_6054") + rsErr;
                                }
                            }
                        }
                        else
                        {
                            // Zero hits on a later page ends paging.
                            rsErr = MsgManager.GetMessage("M_6515");
                            miMoreResultsAvailable = 0;
                        }
                    }
                    else
                        miMoreResultsAvailable = 0;
                }
                else
                {
                    // Calling after paging has ended only sets this message and returns 0.
                    rsErr = MsgManager.GetMessage("M_6497");
                    iExitStatus = 0;
                }
            }
            catch (Exception e)
            {
                // An exception ends paging, so the status becomes 0.
                rsErr = e.Message;
                miMoreResultsAvailable = 0;
            }
            // Forces 0 once no pages remain, so the caller's fetch loops stop.
            if (miMoreResultsAvailable == 0)
                iExitStatus = 0;

            return iExitStatus;
        }
        /// <summary>
        /// This function performs the join operation between the two data tables.
        /// </summary>
        /// <param name="First"></param>
        /// <param name="Second"></param>
        /// <param name="FJC"></param>
        /// <param name="SJC"></param>
        /// <returns inner joined Data Table></returns>
        public DataTable Join(DataTable First, DataTable Second, DataColumn[] FJC, DataColumn[] SJC)
        {
            //Create Empty Table   
            DataTable table = new DataTable("Join");

            // The tables are copied because a DataTable can belong to only one DataSet, and the
            // relation must not touch the caller's tables.
            DataTable dtFirst = First.Copy();
            DataTable dtSecond = Second.Copy();
            // Fixed names keep the two copies from clashing in the DataSet whatever names they
            // arrived with.
            dtFirst.TableName = "Table1";
            dtSecond.TableName = "Table2";
            using (DataSet ds = new DataSet())
            {
                ds.Tables.AddRange(new DataTable[] { dtFirst, dtSecond });

                //Use DataRelation to join the datatables   
                DataColumn[] parentcolumns = new DataColumn[FJC.Length];
                for (int i = 0; i < parentcolumns.Length; i++)
                {
                    // Only column names are taken from FJC and SJC. Parent columns come from First
                    // and child columns from Second.
                    parentcolumns[i] = ds.Tables[0].Columns[FJC[i].ColumnName];
                }

                DataColumn[] childcolumns = new DataColumn[SJC.Length];
                for (int i = 0; i < childcolumns.Length; i++)
                {
                    childcolumns[i] = ds.Tables[1].Columns[SJC[i].ColumnName];
                }
                // With createConstraints false, the parent column needs no unique constraint.
                // Duplicate FILE_IDs in First are allowed, and children need no parent.
                DataRelation relation = new DataRelation(string.Empty, parentcolumns, childcolumns, false);

                ds.Relations.Add(relation);
                //Build New columns to Main DataTable Columns   
                for (int i = 0; i < First.Columns.Count; i++)
                {

                    // The output holds every column of First, then every column of Second. A clash
                    // gets the suffix "_Second", so the second FILE_ID becomes FILE_ID_Second.
                    table.Columns.Add(First.Columns[i].ColumnName, First.Columns[i].DataType);
                }
                for (int i = 0; i < Second.Columns.Count; i++)
                {
                    if (!table.Columns.Contains(Second.Columns[i].ColumnName))
                    {
                        table.Columns.Add(Second.Columns[i].ColumnName, Second.Columns[i].DataType);
                    }
                    else
                    {
                        table.Columns.Add(Second.Columns[i].ColumnName + "_Second", Second.Columns[i].DataType);
                    }
                }

                //navigate though every DataRow in DataTable   

                table.BeginLoadData();
                // Parent rows without children produce nothing, which makes this an inner join. A
                // parent with n children produces n rows.
                foreach (DataRow firstTableRow in ds.Tables[0].Rows)
                {
                    //For each parent ROw Corrosponding Row   
                    DataRow[] childrow = firstTableRow.GetChildRows(relation);
                    if (childrow != null && childrow.Length > 0)
                    {
                        //Copy First Table ItemArray   
                        object[] parentarray = firstTableRow.ItemArray;
                        foreach (DataRow row in childrow)
                        {
                            object[] secondarray = row.ItemArray;
                            // Values are concatenated in the same order the columns were added
                            // above, so positions line up.
                            object[] joinarray = new object[parentarray.Length + secondarray.Length];
                            Array.Copy(parentarray, 0, joinarray, 0, parentarray.Length);
                            Array.Copy(secondarray, 0, joinarray, parentarray.Length, secondarray.Length);

                            // With no primary key, every LoadDataRow call appends. Passing true
                            // marks the row Unchanged.
                            table.LoadDataRow(joinarray, true);
                        }
                    }
                }

                // Ends bulk loading and restores the constraint and index checks suspended by
                // BeginLoadData.
                table.EndLoadData();
            }
            return table;
        }
    }
}

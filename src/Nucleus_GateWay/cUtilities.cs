using System;
using System.Data;
using Shared.NucleusEnumerators;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The gateway's utility calls: the user's cache of remembered settings (through the web API), error tables and
    /// the help window that lists them, URL encoding. Other parts add theirs in cUtilities.*.cs.
    /// </summary>
    public partial class cUtilities
    {
        private Shared.Tools oTools;

        public cUtilities(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The input of CreateCache: table INPUT_MAIN, one row per setting (PROCESS_ID, CACHE_TYPE, CACHE_ITEM_TYPE,
        /// CACHE_ITEM_ID, CACHE_VALUE).
        /// </summary>
        public ReturnCode_Nucleus GetSchemaCreateCache(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                if (roDs == null) roDs = new DataSet();
                DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
                oDt.Columns.Add("PROCESS_ID", typeof(int));
                oDt.Columns.Add("CACHE_TYPE", typeof(int));
                oDt.Columns.Add("CACHE_ITEM_TYPE", typeof(int));
                oDt.Columns.Add("CACHE_ITEM_ID", typeof(string));
                oDt.Columns.Add("CACHE_VALUE", typeof(string));
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>Stores the settings of roDs.Tables["INPUT_MAIN"] for the logged-in user (web API Utilities/CreateCache).</summary>
        public ReturnCode_Nucleus CreateCache(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                CacheRequest oRequest = new CacheRequest { Token = oTools.sToken, INPUT_MAIN = roDs.Tables["INPUT_MAIN"] };
                DataResponse oResponse = new cWebAPI(ref oTools).Post<CacheRequest, DataResponse>("Utilities/CreateCache", oRequest);
                return Result(oResponse, ref rsErr);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "CreateCache", "cUtilities", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// The logged-in user's stored setting of the cache type, item type and item id (web API
        /// Utilities/GetCacheDetails): roDs.Tables[0] holds its row, with CACHE_VALUE, or no row where none is stored.
        /// </summary>
        public ReturnCode_Nucleus GetCacheDetails(ref DataSet roDs, int iCacheType, int iCacheItemType, string sCacheItemId, ref string rsErr)
        {
            try
            {
                DataRequest oRequest = new DataRequest { Token = oTools.sToken };
                oRequest.objectProperties.Add(new ObjectProperty { PROPERTY = "CACHE_TYPE", PROPERTY_VALUE = iCacheType });
                oRequest.objectProperties.Add(new ObjectProperty { PROPERTY = "CACHE_ITEM_TYPE", PROPERTY_VALUE = iCacheItemType });
                oRequest.objectProperties.Add(new ObjectProperty { PROPERTY = "CACHE_ITEM_ID", PROPERTY_VALUE = sCacheItemId ?? string.Empty });
                DataResponse oResponse = new cWebAPI(ref oTools).Post<DataRequest, DataResponse>("Utilities/GetCacheDetails", oRequest);
                ReturnCode_Nucleus eResult = Result(oResponse, ref rsErr);
                if (eResult == ReturnCode_Nucleus.Success) roDs = new cWebAPI(ref oTools).ConvertDataListToDataSet(oResponse.DataList);
                return eResult;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetCacheDetails", "cUtilities", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// Makes the process details of a gateway call (roDs.Tables[0]) the error table the help window lists: the
        /// rows of processes that did not succeed (PROCESS_STATUS other than 1, where the table has that column).
        /// Returns the number of rows, or -1 with rsErr set.
        /// </summary>
        public int CreateErrorTable(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                if (roDs == null || roDs.Tables.Count == 0) return 0;
                DataTable oDt = roDs.Tables[0];
                if (oDt.Columns.Contains("PROCESS_STATUS"))
                    foreach (DataRow oRow in oDt.Select("ISNULL(PROCESS_STATUS, 0) = 1")) oDt.Rows.Remove(oRow);
                oDt.AcceptChanges();
                return oDt.Rows.Count;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Shows the rows of roDs.Tables[0] in the help window under the heading; riRows gets their number.</summary>
        public void ShowHelpWindow(DataSet roDs, string sHeading, int iMode, ref int riRows)
        {
            riRows = roDs == null || roDs.Tables.Count == 0 ? 0 : roDs.Tables[0].Rows.Count;
            using (global::Utilities.frmHelpGrid oForm = new global::Utilities.frmHelpGrid(sHeading, roDs))
            {
                oForm.ShowDialog();
            }
        }

        /// <summary>Shows the failed rows (roDsFailed) of the input roDs in the help window under the heading.</summary>
        public void ShowHelpWindow(ref DataSet roDs, DataSet roDsFailed, string sHeading, bool bLogView, ref bool rbFirstPage, bool bShowDetails, bool bExport)
        {
            int iRows = 0;
            ShowHelpWindow(roDsFailed, sHeading, 0, ref iRows);
        }

        /// <summary>The value with every character a URL does not allow as data escaped (%XX).</summary>
        public ReturnCode_Nucleus EnCodeURL(string sValue, ref string rsEncoded, ref string rsErr)
        {
            try
            {
                rsEncoded = Uri.EscapeDataString(sValue ?? string.Empty);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCode_Nucleus.Failure;
            }
        }

        // The answer of a web API call: Success, or Failure with the error of its first failed process (or of the
        // session, where the answer came back without a token).
        private static ReturnCode_Nucleus Result(DataResponse oResponse, ref string rsErr)
        {
            foreach (ProcessDetail oDetail in oResponse.ProcessDetails)
            {
                if (oDetail.ProcessStatus == (int)Shared.Enumerators.ProcessStatus.Success) continue;
                rsErr = oDetail.ErrorDetails.Count > 0 ? oDetail.ErrorDetails[0].ErrorMsg : "The request failed.";
                return ReturnCode_Nucleus.Failure;
            }
            return ReturnCode_Nucleus.Success;
        }
    }
}

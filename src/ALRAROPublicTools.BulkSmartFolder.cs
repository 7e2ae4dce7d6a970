/*
 * Builds bulk personal-folder import requests, reads and stores a cached task double-click
 * setting, and runs document and customer lookups, reporting results through message boxes.
 * BulkSmartFolderCreation turns each row of a folder DataSet into one folder header. It adds rules
 * either copied from the parent folder or built as an IN filter for leaf rows, posts them in one
 * web API call, and sorts the per-folder statuses into a success, warning or error-grid outcome.
 * DoubleClickCachedOperation reads the cache entry that ShowMessageForDoubleClickOperationofTask
 * writes, under the same cache type and item type. The remaining methods query through
 * oTools.GetData or DocumentTools. All of them share the oTools instance, and the folder import
 * also reads and writes the fields bInherit, bNeedNewlyCreatedFolderId and iNewlyCreatedFolderId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Shared;
using WBizLogics;
using System.Linq;
using System.Management;
using System.Reflection;
using Nucleus_GateWay.Utilities;
using Nucleus_GateWay.PersonalFolder;
using System.Xml.Serialization;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        /// <summary>
        /// Returns 1 unless at least one folder fails outright, in which case it returns
        /// PARTIAL_SUCCESS. Exceptions are logged and shown, and the return value stays 1. When
        /// iFromExcel is 1, rules come from the parent folder, and only when bInherit is set. When
        /// iFromExcel is 0, a leaf row gets an IN filter on iPropertyID, plus any rows in
        /// oDsCriteria.
        /// </summary>
        public int BulkSmartFolderCreation(int iFromExcel, System.Data.DataSet oDsFolder, int iParentFolderID, int iFolderType, int iFolderSubType, int iItmPattern, int iPropertyID, PersonalFolder personalfolderOrg = null, DataSet oDsCriteria = null, DataSet oDsProperties = null)
        {
            int iToReturn = 1;
            DataSet dsProperties = new DataSet();
            string sGetRuleErr = string.Empty;
            Nucleus_GateWay.cWebAPI oWebApi = new Nucleus_GateWay.cWebAPI(ref oTools);
            // Filled once from the parent folder's rules. In the Excel path this same list
            // instance is assigned to every folder, so all folders share one rule list.
            List<PersonalFolderRule> lstPersonalFolderRules = new List<PersonalFolderRule>();
            try
            {
                if (oDsFolder != null && oDsFolder.Tables.Count > 0 && oDsFolder.Tables[0].Rows.Count > 0)
                {
                    // The first row is treated as the root of the imported tree. For example, with
                    // iParentFolderID 500, row 0 gets PARENT_ID 500 and PARENT_SL_NO 500. The loop
                    // below then sees a nonzero PARENT_SL_NO and a non-empty PARENT_ID and sends
                    // PARENT_FOLDER_ID 500. When iParentFolderID is 0 or less, row 0 is left as
                    // given.
                    if (iParentFolderID > 0)
                    {
                        oDsFolder.Tables[0].Rows[0]["PARENT_ID"] = iParentFolderID;

                        //To Set the Root Folder SL NO with the newly created folder id.
                        oDsFolder.Tables[0].Rows[0]["PARENT_SL_NO"] = iParentFolderID;
                    }
                }

                PersonalFolderBulkImportRequest oRequest = new PersonalFolderBulkImportRequest();
                ProcessResponse oReponse = new ProcessResponse();
                string sErrorMessage = string.Empty;

                PersonalFolder personalFolder = new PersonalFolder();

                oRequest.Token = oTools.sToken;
                oRequest.personalfolder = new List<Nucleus_GateWay.PersonalFolder.PersonalFolder>();

                // Rule serial number counter for the iFromExcel 0 path. It is not reset between
                // folder rows, so each leaf's main rule takes the current value and the criteria
                // renumbering continues upward from it.
                int iRuleSlnoStart = 1;
                if (iFromExcel == 1)
                {
                    if (iParentFolderID > 0)
                    {
                        Nucleus_GateWay.Utilities.DataRequest dataRequestParentFolderDetails = new Nucleus_GateWay.Utilities.DataRequest();
                        Nucleus_GateWay.Utilities.DataResponse dataResponseParentFolderDetails = new Nucleus_GateWay.Utilities.DataResponse();
                        dataRequestParentFolderDetails.Token = oTools.sToken;
                        dataRequestParentFolderDetails.objectProperties = new List<ObjectProperty>();
                        dataRequestParentFolderDetails.objectProperties.Add(new ObjectProperty { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = iParentFolderID });
                        // Asks for the parent's HEADER and RULES properties. The rules are
                        // expected in Tables[1] of the converted DataSet.
                        dataRequestParentFolderDetails.objectProperties.Add(new ObjectProperty { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new List<int> { (int)Shared.NucleusEnumerators.PersonalFolder.Peroperties.HEADER, (int)Shared.NucleusEnumerators.PersonalFolder.Peroperties.RULES } });
                        dataRequestParentFolderDetails.objectProperties.Add(new ObjectProperty { PROPERTY = "FETCH_MODE", PROPERTY_VALUE = (int)Shared.NucleusEnumerators.FETCH_MODE.PERSONAL_FOLDER });
                        dataResponseParentFolderDetails = oWebApi.Post<DataRequest, DataResponse>("PersonalFolder/GetPersonalFolderDetails", dataRequestParentFolderDetails);
                        // An empty token in the response is treated as an expired session. The
                        // client logs in again and resends once with the new token; if relogin
                        // fails, the first response is kept.
                        if (dataResponseParentFolderDetails != null && dataResponseParentFolderDetails.Token.ToString().Length == 0)
                        {
                            string sErr = string.Empty;
                            if (oTools.Relogin(ref sErr) == (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS)
                            {
                                dataRequestParentFolderDetails.Token = oTools.sToken;
                                dataResponseParentFolderDetails = oWebApi.Post<DataRequest, DataResponse>("PersonalFolder/GetPersonalFolderDetails", dataRequestParentFolderDetails);
                            }
                        }

                        // Only the first process detail decides success. The response and its
                        // ProcessDetails are indexed here without a null check, so a null response
                        // raises an exception that the outer catch reports.
                        if (dataResponseParentFolderDetails.ProcessDetails[0].ProcessStatus == (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            dsProperties = oWebApi.ConvertDataListToDataSet(dataResponseParentFolderDetails.DataList);
                            if (dsProperties != null && dsProperties.Tables.Count > 1 && dsProperties.Tables[1].Rows.Count > 0)
                            {
                                for (int i = 0; i < dsProperties.Tables[1].Rows.Count; i++)
                                {
                                    PersonalFolderRule oPeronalFoldeRule = new PersonalFolderRule();
                                    oPeronalFoldeRule.PROPERTY_ID = oTools.ConvertToInt(dsProperties.Tables[1].Rows[i]["PROPERTY_ID"].ToString());
                                    oPeronalFoldeRule.PROPERTY_TYPE = oTools.ConvertToInt(dsProperties.Tables[1].Rows[i]["PROPERTY_TYPE"].ToString());
                                    // Every copied rule is marked ADD_FILTER, whatever operation
                                    // it had on the parent, so it is added to the new folders as a
                                    // filter.
                                    oPeronalFoldeRule.OPERATION_ID = (int)Shared.NucleusEnumerators.PersonalFolder.Operation.ADD_FILTER;
                                    oPeronalFoldeRule.PROPERTY_VALUE =  dsProperties.Tables[1].Rows[i]["PROPERTY_VALUE"].ToString();
                                    oPeronalFoldeRule.SL_NO = oTools.ConvertToInt(dsProperties.Tables[1].Rows[i]["SL_NO"].ToString());
                                    oPeronalFoldeRule.OPERATOR = oTools.ConvertToInt(dsProperties.Tables[1].Rows[i]["OPERATOR"].ToString());
                                    oPeronalFoldeRule.CONDITION1 = dsProperties.Tables[1].Rows[i]["CONDITION1"].ToString();
                                    oPeronalFoldeRule.CONDITION2 = dsProperties.Tables[1].Rows[i]["CONDITION2"].ToString();
                                    oPeronalFoldeRule.CONDITION3 = dsProperties.Tables[1].Rows[i]["CONDITION3"].ToString();
                                    lstPersonalFolderRules.Add(oPeronalFoldeRule);
                                }
                            }
                        }
                        else if (dataResponseParentFolderDetails != null && dataResponseParentFolderDetails.ProcessDetails != null && dataResponseParentFolderDetails.ProcessDetails.Count > 0)
                        {
                            List<ProcessDetail> Errors = dataResponseParentFolderDetails.ProcessDetails.Where(x => x.ProcessStatus != (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS).ToList();
                            if (dataResponseParentFolderDetails.ProcessDetails[0].ErrorDetails != null && dataResponseParentFolderDetails.ProcessDetails[0].ErrorDetails.Count > 0 && !string.IsNullOrWhiteSpace(dataResponseParentFolderDetails.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                            {
                                sGetRuleErr = dataResponseParentFolderDetails.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                                throw new Exception(dataResponseParentFolderDetails.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                            }
                        }
                    }
                }

                if (oDsFolder != null && oDsFolder.Tables.Count > 0 && oDsFolder.Tables[0].Rows.Count > 0)
                {
                    List<PersonalFolderRule> rulesOfEachFolder = new List<PersonalFolderRule>();
                    PersonalFolderRule oPersonalFolderRule = null;
                    for (int j = 0; j < oDsFolder.Tables[0].Rows.Count; j++)
                    {
                        personalFolder = new PersonalFolder();
                        // PROCESS_ID is j + 1 so that process details in the response can be
                        // matched back to this folder's name when errors are reported.
                        personalFolder.PROCESS_ID = j + 1;
                        personalFolder.personalFolderHeader = new PersonalFolderHeader();
                        personalFolder.personalFolderHeader.OPERATION_ID = (int)Shared.NucleusEnumerators.PersonalFolder.Operation.CREATE;
                        personalFolder.personalFolderHeader.FOLDER_NAME = oDsFolder.Tables[0].Rows[j]["FOLDER_NAME"].ToString();
                        // A PARENT_SL_NO of 0 places the folder directly under iParentFolderID.
                        // Otherwise PARENT_ID is used, or null when blank, and PARENT_SL_NO is
                        // sent alongside it below.
                        if (oTools.ConvertToInt(oDsFolder.Tables[0].Rows[j]["PARENT_SL_NO"].ToString()) == 0)
                        {
                            personalFolder.personalFolderHeader.PARENT_FOLDER_ID = iParentFolderID;
                        }
                        else
                        {
                            if (oDsFolder.Tables[0].Rows[j]["PARENT_ID"].ToString().Length == 0)
                            {
                                personalFolder.personalFolderHeader.PARENT_FOLDER_ID = null;
                            }
                            else
                            {
                                personalFolder.personalFolderHeader.PARENT_FOLDER_ID = oTools.ConvertToInt(oDsFolder.Tables[0].Rows[j]["PARENT_ID"].ToString());
                            }
                        }
                        personalFolder.personalFolderHeader.OBJECT_TYPE = iFolderType;
                        // The subtype is sent only when positive; otherwise the header keeps its
                        // default.
                        if (iFolderSubType > 0)
                            personalFolder.personalFolderHeader.OBJECT_SUB_TYPE = iFolderSubType;

                        // With several rows, a row whose IS_LEAF_LEVEL has any non-empty text,
                        // including "0", gets iItmPattern, and other rows get NONE. When the
                        // column is absent, every row gets iItmPattern. A single row always gets
                        // iItmPattern, through the check below.
                        if (oDsFolder.Tables[0].Rows.Count > 1)
                        {
                            if (oDsFolder.Tables[0].Columns.Contains("IS_LEAF_LEVEL"))
                            {
                                if (oDsFolder.Tables[0].Rows[j]["IS_LEAF_LEVEL"].ToString().Length > 0)
                                {
                                    personalFolder.personalFolderHeader.VIEW_MODE = iItmPattern;
                                }
                                else
                                {
                                    personalFolder.personalFolderHeader.VIEW_MODE = (int)Shared.NucleusEnumerators.PersonalFolder.ViewMode.NONE;
                                }
                            }
                            else
                            {
                                personalFolder.personalFolderHeader.VIEW_MODE = iItmPattern;
                            }
                        }

                        if (oDsFolder.Tables[0].Rows.Count == 1)
                        {
                            personalFolder.personalFolderHeader.VIEW_MODE = iItmPattern;
                        }

                        personalFolder.personalFolderHeader.SL_NO = oTools.ConvertToInt(oDsFolder.Tables[0].Rows[j]["SL_NO"].ToString());
                        personalFolder.personalFolderHeader.PARENT_SL_NO = oTools.ConvertToInt(oDsFolder.Tables[0].Rows[j]["PARENT_SL_NO"].ToString());

                        personalFolder.personalFolderRules = new List<PersonalFolderRule>();

                        if (iFromExcel == 0)
                        {
                            DataRow[] oDataRows = null;
                            // The filter expression names IS_LEAF_LEVEL, so in this path the table
                            // must have that column; otherwise Select throws and the outer catch
                            // shows the message. A non-leaf row matches nothing and gets no rules.
                            oDataRows = oDsFolder.Tables[0].Select("SL_NO =" + oTools.ConvertToInt(oDsFolder.Tables[0].Rows[j]["SL_NO"].ToString()).ToString() + " AND IS_LEAF_LEVEL = 1");
                            if (oDataRows != null && oDataRows.Length != 0)
                            {

                                PersonalFolderRule oPersonalFolderRule2 = new PersonalFolderRule();
                                personalFolder.personalFolderRules = new List<PersonalFolderRule>();
                                oPersonalFolderRule2.PROPERTY_ID = iPropertyID;
                                oPersonalFolderRule2.PROPERTY_TYPE = (int)Shared.NucleusEnumerators.PersonalFolder.PropertyType.TYPE;
                                oPersonalFolderRule2.OPERATION_ID = (int)Shared.NucleusEnumerators.PersonalFolder.Operation.ADD_FILTER;
                                // The filter value comes from GENE_STRING, and the key values come
                                // from this row's SL_NO text.
                                oPersonalFolderRule2.PROPERTY_VALUE = oDsFolder.Tables[0].Rows[j]["GENE_STRING"].ToString();
                                oPersonalFolderRule2.PROPERTY_KEY_VALUE = new List<string>();
                                // Each comma-separated part is parsed separately, and a part that
                                // fails to parse is added as "0". For example, "3,x,5" gives "3",
                                // "0", "5".
                                if (oDsFolder.Tables[0].Rows[j]["SL_NO"].ToString().Contains(","))
                                {
                                    string sKey = oDsFolder.Tables[0].Rows[j]["SL_NO"].ToString();
                                    string[] strsplit = sKey.ToString().Split(',');
                                    int iSLNO = 0;
                                    for (int i = 0; i < strsplit.Length; i++)
                                    {
                                        int.TryParse(strsplit[i], out iSLNO);
                                        oPersonalFolderRule2.PROPERTY_KEY_VALUE.Add(iSLNO.ToString());
                                    }
                                }
                                else
                                    oPersonalFolderRule2.PROPERTY_KEY_VALUE.Add(oDsFolder.Tables[0].Rows[j]["SL_NO"].ToString());


                                oPersonalFolderRule2.SL_NO = iRuleSlnoStart;
                                oPersonalFolderRule2.OPERATOR = (int)Shared.NucleusEnumerators.PersonalFolder.Operators.IN;
                                //To Insert condition fotr the rule.
                                if (personalfolderOrg != null && personalfolderOrg.personalFolderRules != null && personalfolderOrg.personalFolderRules.Count > 0)
                                {
                                    oPersonalFolderRule2.CONDITION1 = Shared.NucleusEnumerators.PersonalFolder.Condition.AND.ToString();
                                }

                                // Criteria rows are renumbered in place in the caller's DataSet,
                                // and the first row gets AND. AcceptChanges commits these edits,
                                // so every later leaf row renumbers the same rows again from the
                                // running counter.
                                if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && oDsCriteria.Tables[0].Rows.Count > 0)
                                {
                                    for (int ruleCount = 0; ruleCount < oDsCriteria.Tables[0].Rows.Count; ruleCount++)
                                    {
                                        iRuleSlnoStart++;
                                        oDsCriteria.Tables[0].Rows[ruleCount]["SL_NO"] = iRuleSlnoStart;
                                        if (ruleCount == 0)
                                        {
                                            oDsCriteria.Tables[0].Rows[ruleCount]["CONDITION1"] = Shared.NucleusEnumerators.PersonalFolder.Condition.AND.ToString();
                                        }
                                    }
                                    oDsCriteria.AcceptChanges();

                                    AddAdditionalRule(ref personalFolder, oDsCriteria, oDsProperties);
                                }
                                // The main IN rule is added after AddAdditionalRule has been
                                // called for the criteria.
                                personalFolder.personalFolderRules.Add(oPersonalFolderRule2);
                            }

                        }
                        else if (iFromExcel == 1 && bInherit)
                        {
                            // Inherited rules are attached only when the parent fetch returned
                            // rule rows; otherwise the folder keeps its empty rule list.
                            if (dsProperties != null && dsProperties.Tables.Count > 1 && dsProperties.Tables[1].Rows.Count > 0)
                            {
                                personalFolder.personalFolderRules = lstPersonalFolderRules;

                            }
                        }
                        oRequest.personalfolder.Add(personalFolder);
                    }

                }
                oReponse = oWebApi.Post<PersonalFolderBulkImportRequest, PersonalFolderReponse>("PersonalFolder/PersonalFolderBulkImport", oRequest);

                // Same expired-session handling as the parent fetch: one relogin, then one resend
                // of the whole request.
                if (oReponse != null && oReponse.Token.ToString().Length == 0)
                {
                    string sErr = string.Empty;
                    if (oTools.Relogin(ref sErr) == (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS)
                    {
                        oRequest.Token = oTools.sToken;
                        oReponse = oWebApi.Post<PersonalFolderBulkImportRequest, PersonalFolderReponse>("PersonalFolder/PersonalFolderBulkImport", oRequest);
                    }
                }

                if (oReponse != null)
                {
                    int iSuccessCount = 0, iFailedToAssignRuleCount = 0, iTotalFail = 0;
                    // ProcessDetails must be non-null here; otherwise the exception goes to the
                    // outer catch and its message is shown.
                    for (int i = 0; i < oReponse.ProcessDetails.Count; i++)
                    {
                        if (oReponse.ProcessDetails[i].ProcessStatus == (int)Shared.NucleusEnumerators.ReturnCode.ERROR && oReponse.ProcessDetails[i].ErrorDetails != null && oReponse.ProcessDetails[i].ErrorDetails.Count > 0)
                        {
                            // to get error records  
                            int processId = oReponse.ProcessDetails[i].ProcessId;
                            // Looks up the failed folder by PROCESS_ID and stores its name as
                            // ObjectDesc, so the error grid can show it. If no folder matches,
                            // SingleOrDefault gives null.
                            string result = oRequest.personalfolder.Where(x => x.PROCESS_ID == processId)
                            .Select(x => x.personalFolderHeader.FOLDER_NAME)
                            .SingleOrDefault();

                            oReponse.ProcessDetails[i].ObjectDesc = result;
                        }

                        // SUCCESS counts as created, WARNING counts as created without its rules,
                        // and any other status counts as a failure.
                        if (oReponse.ProcessDetails[i].ProcessStatus == (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            iSuccessCount++;
                        }
                        else if (oReponse.ProcessDetails[i].ProcessStatus == (int)Shared.NucleusEnumerators.ReturnCode.WARNING)
                        {
                            iFailedToAssignRuleCount++;
                        }
                        else
                        {
                            iTotalFail++;
                        }
                    }

                    // Only the first ObjectInfo entry is taken, and only when a caller has set
                    // bNeedNewlyCreatedFolderId and at least one folder succeeded.
                    if (iSuccessCount > 0 && bNeedNewlyCreatedFolderId && oReponse != null && oReponse.ObjectInfo != null && oReponse.ObjectInfo[0] != null && oReponse.ObjectInfo[0].ObjectId > 0)
                        iNewlyCreatedFolderId = oReponse.ObjectInfo[0].ObjectId;

                    // When rule warnings and outright failures happen together, the failures are
                    // shown and PARTIAL_SUCCESS is returned.
                    if (iFailedToAssignRuleCount == 0 && iTotalFail == 0 && iSuccessCount > 0)
                    {
                        MessageBox.Show("Folders successfully created.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if (iFailedToAssignRuleCount > 0 && iTotalFail == 0)
                    {
                        MessageBox.Show("Folders successfully created, but failed to assign rules for some folders.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    else if (iTotalFail > 0)
                    {
                        // The mapped error table's columns are renamed to "Folder Name" and
                        // "Error", and the id and code columns are removed, so the grid shows just
                        // those two columns.
                        DataSet ds = new DataSet();
                        ds = oWebApi.MapErrors(oReponse);
                        ds.Tables["OBJECTS_COMBAINED_ERRORS"].Columns["OBJECT_NAME"].ColumnName = "Folder Name";
                        ds.Tables["OBJECTS_COMBAINED_ERRORS"].Columns["ERROR"].ColumnName = "Error";
                        ds.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Remove("PROCESS_ID");
                        ds.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Remove("OBJECT_ID");
                        ds.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Remove("ERROR_CODE");
                        frmHelpGrid objViewGrid = null;
                        objViewGrid = new frmHelpGrid("Some of the folders are failed to create.", ds);
                        objViewGrid.ShowDialog();

                        iToReturn = (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.PARTIAL_SUCCESS;
                    }

                }

                else if (oReponse != null && oReponse.ProcessDetails != null && oReponse.ProcessDetails.Count > 0)
                {
                    List<ProcessDetail> Errors = oReponse.ProcessDetails.Where(x => x.ProcessStatus != (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS).ToList();
                    if (oReponse.ProcessDetails[0].ErrorDetails != null && oReponse.ProcessDetails[0].ErrorDetails.Count > 0 && !string.IsNullOrWhiteSpace(oReponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg))

                    {
                        sGetRuleErr = oReponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                        throw new Exception(oReponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    // Logging is wrapped in its own try so that a logging failure cannot hide the
                    // original message. A message that is blank after trimming is not shown.
                    oTools.ErrorLog(e.ToString(), e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, "", this.GetType().Namespace);
                }
                catch { }
                if (e.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return iToReturn;
        }

        /// <summary>
        /// Returns the date text from oTools.GetDate. Any non-success result is turned into an
        /// exception, so the caller gets an empty string instead. The format output is discarded.
        /// </summary>
        private string GetDate()
        {
            int iReturn = 0;
            string format = "";
            string sdate = "";
            try
            {
                iReturn = oTools.GetDate(ref sdate, ref format);
                if (iReturn != (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS) throw new Exception("");
                return sdate;
            }
            catch
            {
                sdate = string.Empty;
                return sdate;
            }
        }

        /// <summary>
        /// Sets iOperation from the cached double-click setting. CACHE_VALUE holds an enum member
        /// name, which Enum.Parse turns back into its int. When the call fails or no row exists,
        /// the default is VIEW_TASK. A name that is not a member throws, the message is shown, and
        /// iOperation keeps its incoming value.
        /// </summary>
        public void DoubleClickCachedOperation(ref int iOperation, ref string sMsg)
        {
            int iReturn = -1;
            string[] sqls = new string[1];
            string sErr = string.Empty;
            string sOperation = string.Empty;
            DataSet dsCache = new DataSet();

            Nucleus_GateWay.cUtilities oCache = new Nucleus_GateWay.cUtilities(ref oTools);

            Shared.NucleusEnumerators.ReturnCode_Nucleus iReturn_WebAPI = Shared.NucleusEnumerators.ReturnCode_Nucleus.FAIL;

            int iCacheType = -1;
            int iCacheItemType = -1;
            string sValue = string.Empty;

            try
            {
                iCacheType = (int)Shared.NucleusEnumerators.Utilities.CacheType.DOUBLE_CLICK_OPERATION;
                iCacheItemType = (int)Shared.NucleusEnumerators.Utilities.CacheItemType.TASK_DOUBLE_CLICK_OPERATION_PERFORM;

                // The cache is looked up with an empty value string, so only the type and item
                // type select the entry.
                iReturn_WebAPI = oCache.GetCacheDetails(ref dsCache, iCacheType, iCacheItemType, sValue, ref sErr);
		
                if (iReturn_WebAPI == Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    if (dsCache != null && dsCache.Tables.Count > 0 && dsCache.Tables[0].Rows.Count > 0)
                    {
                        sOperation = dsCache.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        iOperation = (int)System.Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.TaskDoubleClickSettings), sOperation);
                    }
                    else {
                        iOperation = (int)Shared.NucleusEnumerators.Utilities.TaskDoubleClickSettings.VIEW_TASK;
                    }
                }
                else
                {
                    iOperation = (int)Shared.NucleusEnumerators.Utilities.TaskDoubleClickSettings.VIEW_TASK;
                }		
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "CachedOperationForTaskDoubleClick", "WorkBreakDown");
                }
                catch { }
            }
        }

        public void ShowMessageForDoubleClickOperationofTask(ref int iOperation, ref string sErr)
        {
            bool isShowMessage = false;
            string[] sqls = new string[1];
            string[] sqls1 = new string[1];
            int iReturn = -1;
            frmMessageForTaskCache oForm = null;
            Nucleus_GateWay.cUtilities oCache = new Nucleus_GateWay.cUtilities(ref oTools);
		
        DataSet dsCache = null;
            DataRow drCache = null;

            Shared.NucleusEnumerators.ReturnCode_Nucleus iReturn_WebAPI = Shared.NucleusEnumerators.ReturnCode_Nucleus.FAIL;
            string sOperation = string.Empty;
            try
            {
                // The choice dialog appears only while the operation is VIEW_TASK or NONE, and the
                // value it returns replaces iOperation for the caller.
                if (iOperation == (int)Shared.NucleusEnumerators.Utilities.TaskDoubleClickSettings.VIEW_TASK 
                    || iOperation == (int)Shared.NucleusEnumerators.Utilities.TaskDoubleClickSettings.NONE)
                {
                    oForm = new frmMessageForTaskCache(ref oTools);
                    oForm.ShowDialog();
                    isShowMessage = oForm.isShowMessage;
                    iOperation = oForm.DialogResult;
                    sOperation = System.Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.TaskDoubleClickSettings), iOperation);

                    // The choice is stored only when the user asked for it to be remembered and
                    // picked a positive operation. It is stored by enum name, which
                    // DoubleClickCachedOperation parses back.
                    if (isShowMessage == true && iOperation > 0)
                    {
                        dsCache = new DataSet();

                        // GetSchemaCreateCache supplies the INPUT_MAIN table whose row layout
                        // CreateCache expects. On FAIL, its error is shown and nothing is stored.
                        if(oCache.GetSchemaCreateCache(ref dsCache, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.FAIL)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        drCache = dsCache.Tables["INPUT_MAIN"].NewRow();
                        drCache["PROCESS_ID"] = 1;
                        drCache["CACHE_TYPE"] = (int)Shared.NucleusEnumerators.Utilities.CacheType.DOUBLE_CLICK_OPERATION;
                        drCache["CACHE_ITEM_TYPE"] = (int)Shared.NucleusEnumerators.Utilities.CacheItemType.TASK_DOUBLE_CLICK_OPERATION_PERFORM;
                        drCache["CACHE_VALUE"] = sOperation;
                        dsCache.Tables["INPUT_MAIN"].Rows.Add(drCache);
                        // The new row is committed before CreateCache is called.
                        dsCache.AcceptChanges();

                        iReturn_WebAPI = oCache.CreateCache(ref dsCache, ref sErr);

                        if (iReturn_WebAPI == Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            iReturn = (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS;
                        }

                        // iReturn becomes SUCCESS only when CreateCache succeeds. Any other result
                        // shows message M_1596 followed by sErr.
                        if (iReturn != (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS)
                        {
                            MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1596"), (int)Shared.NucleusEnumerators.Languages_Report.REPORT_GENERATOR, true) + sErr, oTools.ApplicationName, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }		
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                // The dialog is disposed on every path, including the early return and the
                // exception path.
                if (oForm != null) oForm.Dispose();
                sqls = null; sqls1 = null;
            }
        }

        /// <summary>
        /// Finds the document of type iDocType that is linked to task iTaskId. iDocId is set only
        /// when exactly one document matches, and it is 0 if OBJECT_ID does not parse. With several
        /// matches, the task details are shown and iDocId is unchanged. With none, the message
        /// depends on whether iDocType is WORKING.
        /// </summary>
        public void ViewDocuments(int iDocType, int iTaskId, ref int iDocId)
        {
            int id, intRevNo;
            int iReturn = (int)Shared.NucleusEnumerators.ReturnCode.FAIL;
            string[] sqls = new string[1];
            string sErr = string.Empty;
            DataSet dsDocDetails = new DataSet();
            try
            {

                // Joins the linked objects of the task to DOC_INFO, keeping only DOCUMENT objects
                // with the requested link type.
                sqls[0] = "*,Select ALRARO_OBJECTS.OBJECT_ID,DOC_INFO.INT_REV_NO from ALRARO_OBJECTS " +
                " INNER JOIN DOC_INFO ON DOC_INFO.IDOC_ID=ALRARO_OBJECTS.OBJECT_ID " +
                " WHERE ALRARO_OBJECTS.TASK_ID=" + iTaskId.ToString() +
                " AND ALRARO_OBJECTS.LINK_TYPE=" + iDocType.ToString() +
                " AND ALRARO_OBJECTS.OBJECT_TYPE=" + (int)Shared.NucleusEnumerators.Objecttype.DOCUMENT;
                iReturn = oTools.GetData(oTools.Native, sqls, ref dsDocDetails, ref sErr);

                // Results are read only when GetData returns a positive value.
                if (iReturn > 0)
                {

                    if (dsDocDetails != null && dsDocDetails.Tables.Count > 0 && dsDocDetails.Tables[0].Rows.Count > 0)
                    {
                        if (dsDocDetails.Tables[0].Rows.Count == 1)
                        {
                            DataRow drDocDetails = dsDocDetails.Tables[0].Rows[0];
                            int.TryParse((drDocDetails["OBJECT_ID"].ToString()), out id); 
                            int.TryParse((drDocDetails["INT_REV_NO"].ToString()), out intRevNo);
                            iDocId = id;
                        }
                        else
                        {
                            oTools.Show_TaskDetails(iTaskId);
                        }
                    }
                    else
                    {
                        if (iDocType == (int)Shared.NucleusEnumerators.DocumentTypes.WORKING)
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_4066"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_4075"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (e.Message.ToString().Length > 0)
                    MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "ViewDocuments", "ALRAROTools", "Framework");
                }
                catch { }
            }
        }

        /// <summary>
        /// Checks that the document and its file exist, and shows a message and returns when either
        /// check fails. The finally block sets the status text and the wait cursor again on every
        /// exit.
        /// </summary>
        public void ViewFile(int iDoc_id, int iRevNo)
        {
            bool bFileName = false;
            int iReturn = -1;
            string sErrMessage = "";
            oTools.Msg("Initialising");
            Cursor.Current = Cursors.WaitCursor;
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            try
            {
                iReturn = oDocTools.IsDocumentExists(iDoc_id, ref bFileName, ref sErrMessage);
                if (iReturn != (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS)
                {
                    MessageBox.Show(sErrMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            
                if (!bFileName)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1653"), (int)Shared.NucleusEnumerators.Languages_Framework.FRAMEWORK, true), oTools.ApplicationName, 
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (iReturn != (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS)
                {
                    if (sErrMessage.Trim().Length > 0)
                    {
                        MessageBox.Show(sErrMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "ShowTaskDetails", "Framework");
                }
                catch { }
                return;
            }
            finally
            {
                oTools.Msg("Initialising");
                Cursor.Current = Cursors.WaitCursor;
                oDocTools = null;
            }
        }

        /// <summary>
        /// Returns SUCCESS when task iTaskId has at least one WORKING link to an object of type 0
        /// that has both a DOC_INFO row and a FILE_INDEX row. Otherwise it returns FAIL, including
        /// when an exception occurs. iTaskId and sErr are not changed.
        /// </summary>
        public int IsLinkExists(ref int iTaskId, ref string sErr)
        {
            string[] sqls = new string[1];
            string sErrMessage = string.Empty;
            DataSet dsData = new DataSet();
            int iReturn = -1;
            try
            {
                sqls[0] = "*,SELECT IDOC_ID,DI.DOC_NO,ORIGINAL_F_NAME,DOC_DESCRIPTION " +
                               " FROM DOC_INFO DI " +
                               " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DI.FILE_ID " +
                               " INNER JOIN ALRARO_OBJECTS WO ON DI.IDOC_ID=WO.OBJECT_ID " +
                               " WHERE " +
                               " WO.TASK_ID=" + iTaskId.ToString() + " and WO.OBJECT_TYPE=0 " +
                               " AND WO.LINK_TYPE =" + (int)Shared.NucleusEnumerators.PlanningDocType.WORKING;

                iReturn = oTools.GetData(oTools.Native, sqls, ref dsData, ref sErrMessage);

                if ((int)Shared.NucleusEnumerators.ReturnCode.SUCCESS == iReturn && dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                {
                    return (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS;
                }
                else
                {
                    return (int)Shared.NucleusEnumerators.ReturnCode.FAIL;
                }
            }
            catch (Exception)
            {
                return (int)Shared.NucleusEnumerators.ReturnCode.FAIL;
            }
        }

        /// <summary>
        /// Counts ORDER_MASTER rows whose CUSTOMER equals sOrginNameCode, passed through
        /// oTools.CompileSQL inside an N'' Unicode literal. A count of 0 returns SUCCESS. A
        /// positive count returns 0 and puts a message naming sOrginName into sErr.
        /// </summary>
        public int CheckOriginExistsInProject(string sOrginName, string sOrginNameCode, ref string sErr)
        {
            int iReturn = (int)Shared.NucleusEnumerators.ReturnCode.FAIL;
            string[] sqls = new string[1];
            DataSet dssteel = new DataSet();
            sqls[0] = "*, SELECT count(*) From ORDER_MASTER where CUSTOMER= N'" +
                 oTools.CompileSQL(sOrginNameCode) + "'";

            try
            {
                iReturn = oTools.GetData(oTools.Native, sqls, ref dssteel, ref sErr);
                // A failed query is rethrown with its error text and ends in the catch, which
                // returns FAIL. A result with no rows also fails at Rows[0] and returns FAIL.
                if (iReturn != (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS) throw (new Exception(sErr));
                if (dssteel == null || dssteel.Tables.Count < 1)
                {
                    return (int)Shared.NucleusEnumerators.ReturnCode.FAIL;
                }
                if (oTools.ConvertToInt(dssteel.Tables[0].Rows[0][0].ToString()) == 0)
                {
                    iReturn = (int)Shared.NucleusEnumerators.ReturnCode.SUCCESS;
                }
                else if (oTools.ConvertToInt(dssteel.Tables[0].Rows[0][0].ToString()) > 0)
                {
                    iReturn = 0;
                    sErr = "Failed to remove. The customer (" + oTools.CompileSQL(sOrginName) + ") is already assigned to a project.";
                    return iReturn;
                }
                return iReturn;
            }
            catch
            {
                return (int)Shared.NucleusEnumerators.ReturnCode.FAIL;
            }
        }        
    }
}

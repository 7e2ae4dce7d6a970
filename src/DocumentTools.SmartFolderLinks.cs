/*
 * Handles document links and smart-folder membership for the current session held in oTools
 * (connection, token, server, login name). Get_Published_ExternalLinks loads a document's external
 * links through get_ExternalLinks. When publishing is on, it swaps each unpublished linked
 * document for its newest published file and lists the swapped documents in a report dataset.
 * Object_Link_Delink_To_SmartFolder first lets RetriveRequiredObjectsDtls trim the object table
 * against the folder's current contents, then posts a link or delink request to the web API;
 * UpdateInPersonalFolder wraps it for a single object. The remaining helpers run single queries or
 * updates, and the template-mapping pair turns a stored per-user preference or a dialog choice
 * into a mapping decision.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns -1 with ErrorOnFailure set on any failure. Otherwise it returns
        /// get_ExternalLinks's code, or 1 from the last lookup. Rows of oDsLinkDocDetails.Tables[0]
        /// with IS_PUBLISHED = 0 are edited in place, so the caller's detail set ends up pointing
        /// at published files.
        /// </summary>
        public int Get_Published_ExternalLinks(int iDocID, int iRevNo, int iVerno, ref DataSet oDsLinkDocDetails, ref DataSet oDsLinkDetails, ref DataSet oDsUnpublishedDoc, ref string ErrorOnFailure)
        {
            int iRet = -1;
            // The report dataset is replaced on every call, so rows from an earlier call never
            // carry over into the caller's reference.
            oDsUnpublishedDoc = new DataSet();
            System.Text.StringBuilder sbErrors = new System.Text.StringBuilder();
            string[] sSQL = new string[1];
            DataSet dsChlidLink = new DataSet();

            //Create DataTable
            oDsUnpublishedDoc.Tables.Add("Table 0");
            // IDOC_ID gets no caption below, so a grid bound to this table shows it under its
            // column name.
            oDsUnpublishedDoc.Tables[0].Columns.Add("IDOC_ID", typeof(int));
            oDsUnpublishedDoc.Tables[0].Columns.Add("DOC_NO", typeof(string));
            oDsUnpublishedDoc.Tables[0].Columns.Add("GENEALOGY_STRING", typeof(string));
            oDsUnpublishedDoc.Tables[0].Columns.Add("DOC_DESCRIPTION", typeof(string));
            oDsUnpublishedDoc.Tables[0].Columns.Add("ERROR_MESSAGE", typeof(string));
            //Create DataTable captions
            oDsUnpublishedDoc.Tables[0].Columns["DOC_NO"].Caption = "Document Number";
            oDsUnpublishedDoc.Tables[0].Columns["GENEALOGY_STRING"].Caption = "Genealogy";
            oDsUnpublishedDoc.Tables[0].Columns["DOC_DESCRIPTION"].Caption = "Document Description";
            oDsUnpublishedDoc.Tables[0].Columns["ERROR_MESSAGE"].Caption = "Error Message";
            oDsUnpublishedDoc.AcceptChanges();
            //*****


            try
            {
                // get_ExternalLinks fills both detail datasets. Only -1 counts as failure here;
                // any other code lets the publishing pass run.
                iRet = get_ExternalLinks(iDocID, iRevNo, iVerno, ref oDsLinkDocDetails, ref oDsLinkDetails, ref ErrorOnFailure);
                if (iRet == -1)
                {
                    return iRet;
                }

                // With publishing off, the link details are returned exactly as get_ExternalLinks
                // produced them and the report table stays empty.
                if (oTools.DocumentPublishing == 1)//If document is published
                {
                    // Without at least one linked-document row there is nothing to replace, and
                    // the call returns get_ExternalLinks's code.
                    if (oDsLinkDocDetails != null && oDsLinkDocDetails.Tables != null && oDsLinkDocDetails.Tables.Count > 0 && oDsLinkDocDetails.Tables[0] != null && oDsLinkDocDetails.Tables[0].Rows != null && oDsLinkDocDetails.Tables[0].Rows.Count > 0)
                    {
                        // Select returns rows still owned by the detail table, so the FILE_ID and
                        // IS_PUBLISHED assignments further down change oDsLinkDocDetails itself.
                        DataRow[] drUnpublishedDoc = oDsLinkDocDetails.Tables[0].Select("IS_PUBLISHED = 0");
                        if (drUnpublishedDoc.Length > 0)
                        {
                            // Each unpublished row costs one query. The first row with no
                            // published version aborts the whole call, so earlier rows stay
                            // replaced and stay listed in the report.
                            for (int i = 0; i < drUnpublishedDoc.Length; i++)
                            {
                                //For each unpublished doc get previous published file or version of doc
                                //Pick up the previous version's file
                                sSQL[0] = "*, SELECT TOP 1 * FROM ( SELECT FILE_ID, IS_PUBLISHED,IDOC_ID,DOC_NO,INT_REV_NO,VERSION_NO FROM DOC_INFO_VER " +
                                            " WHERE IDOC_ID= " + drUnpublishedDoc[i]["IDOC_ID"].ToString() + " " +
                                            " AND IS_PUBLISHED =1 " +
                                            " AND INT_REV_NO<=" + drUnpublishedDoc[i]["INT_REV_NO"].ToString() + " " +
                                            " UNION " +
                                            " SELECT  FILE_ID, IS_PUBLISHED,IDOC_ID,DOC_NO,INT_REV_NO,VERSION_NO FROM DOC_INFO_REV " +
                                            " WHERE IDOC_ID=" + drUnpublishedDoc[i]["IDOC_ID"].ToString() + " " +
                                             " AND IS_PUBLISHED =1 " +
                                             " AND INT_REV_NO<=" + drUnpublishedDoc[i]["INT_REV_NO"].ToString() + " " +
                                             " ) A ORDER BY INT_REV_NO DESC , VERSION_NO DESC";

                                // The query in sSQL[0] unions the version and revision tables,
                                // keeps published rows at or below the unpublished document's
                                // internal revision, and takes the top row ordered by revision
                                // then version. Example: unpublished at revision 3, with published
                                // rows (rev 2, ver 5) and (rev 3, ver 0), picks (rev 3, ver 0),
                                // because INT_REV_NO sorts first.
                                iRet = oTools.GetData(oTools.Native, sSQL, ref dsChlidLink, ref ErrorOnFailure);
                                // Any code other than 1 is handed straight back, with
                                // ErrorOnFailure as GetData left it.
                                if (iRet != 1)
                                {
                                    return iRet;
                                }
                                if (dsChlidLink != null && dsChlidLink.Tables.Count > 0 && dsChlidLink.Tables[0].Rows.Count > 0)
                                {
                                    // The report row records the unpublished document before its
                                    // details are overwritten below.
                                    DataRow dr = oDsUnpublishedDoc.Tables[0].NewRow();
                                    //Unpublished doc details
                                    dr["IDOC_ID"] = drUnpublishedDoc[i]["IDOC_ID"];
                                    dr["DOC_NO"] = drUnpublishedDoc[i]["DOC_NO"];
                                    // Description and genealogy are copied only when the link
                                    // table has those columns; otherwise they stay DBNull in the
                                    // report.
                                    if (oDsLinkDocDetails.Tables[0].Columns.Contains("DOC_DESCRIPTION"))
                                        dr["DOC_DESCRIPTION"] = drUnpublishedDoc[i]["DOC_DESCRIPTION"];
                                    if (oDsLinkDocDetails.Tables[0].Columns.Contains("GENEALOGY_STRING"))
                                        dr["GENEALOGY_STRING"] = drUnpublishedDoc[i]["GENEALOGY_STRING"];
                                    dr["ERROR_MESSAGE"] = "The document is unpublished  ";
                                    oDsUnpublishedDoc.Tables[0].Rows.Add(dr);
                                    //*****

                                    //Replace file Id and publish status in detailed data set with the published version of doc
                                    drUnpublishedDoc[i]["FILE_ID"] = dsChlidLink.Tables[0].Rows[0]["FILE_ID"];
                                    // Together with the FILE_ID copy, this makes the row carry the
                                    // published file. Since the query only returns published rows,
                                    // the row no longer matches the IS_PUBLISHED = 0 filter.
                                    drUnpublishedDoc[i]["IS_PUBLISHED"] = dsChlidLink.Tables[0].Rows[0]["IS_PUBLISHED"];
                                    oDsUnpublishedDoc.AcceptChanges();
                                    // Committing leaves the edited rows Unchanged, so callers that
                                    // look at RowState will not see these replacements as
                                    // modifications.
                                    oDsLinkDocDetails.AcceptChanges();
                                }
                                else
                                {
                                    // No published version exists at or below that revision, so
                                    // the parent cannot be resolved and the call fails with a
                                    // fixed explanation.
                                    iRet = -1;
                                    ErrorOnFailure = "Get latest published version of the externally linked document(s).\nPlease make sure that at least one version of the published child xref(s) are available in WRENCH for getting the details of the parent.";
                                    return iRet;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions end in -1 with the exception text in ErrorOnFailure. A failure while
                // logging is swallowed so it cannot replace the original error.
                iRet = -1;
                ErrorOnFailure = exp.Message;
                try { oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities"); }
                catch { }
                return iRet;
            }
            finally
            {
                // This cleanup runs on every exit path, including the early returns inside the
                // loop.
                sbErrors = null;
                sSQL = null;
                dsChlidLink = null;
            }
            return iRet;
        }
        #region -------------------Utilities--------------------------
        /// <summary>
        /// Returns 1 when the file has a row in FILE_INDEX or FILE_REPLICA for the server in
        /// oTools.ServerID, else -1 with sErr set. Only negative ids are rejected up front; zero
        /// goes to the query.
        /// </summary>
        public int CheckFileAvailableinLogedServer(int iFileID, ref string sErr)
        {
            string[] sSQL = new string[1];
            try
            {
                if (iFileID < 0)
                    throw new Exception("Not a valid file.");

                DataSet ods = new DataSet();
                // UNION ALL combines the primary index and the replica list, both limited to the
                // current server. A hit in either table is enough, and duplicates do not matter
                // because only the row count is checked.
                sSQL[0] =
                    $@"*,
                        SELECT	FI.VAULT_PATH, FI.SERVER_ID, SM.SERVER_URL, SM.SERVER_VAULT_PATH
                        FROM	FILE_INDEX FI
                        INNER	JOIN SERVER_MST SM ON FI.SERVER_ID = SM.SERVER_ID
                        WHERE	FI.FILE_ID = {iFileID}
		                        AND FI.SERVER_ID = {oTools.ServerID}
                        UNION	ALL
                        SELECT	FR.VAULT_PATH, FR.SERVER_ID, SM.SERVER_URL, SM.SERVER_VAULT_PATH
                        FROM	FILE_REPLICA FR
                        INNER	JOIN SERVER_MST SM ON FR.SERVER_ID = SM.SERVER_ID
                        WHERE	FR.FILE_ID = {iFileID}
		                        AND FR.SERVER_ID = {oTools.ServerID}";
                // A GetData code below 1 is rethrown with GetData's own text, so sErr ends up with
                // that text.
                if (oTools.GetData(oTools.Native, sSQL, ref ods, ref sErr) < 1)
                    throw new Exception(sErr);

                // A successful query with no rows means the file is not held on this server,
                // reported through message M_17288.
                if (ods == null || ods.Tables.Count == 0 || ods.Tables[0].Rows.Count == 0)
                    throw new Exception(WMsg.MsgManager.GetMessage("M_17288"));

                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// Narrows oDtObjects in place to the objects the operation would actually change. For 4,
        /// rows already in the folder are removed; for 5, rows not in the folder are removed; other
        /// values remove nothing. The table is shared with the caller, so the caller sees the
        /// trimmed rows.
        /// </summary>
        private void RetriveRequiredObjectsDtls(int iFolderId, int iOperation, ref DataTable oDtObjects)
        {
            try
            {
                // A non-positive folder id or an empty table leaves the table untouched.
                if (iFolderId <= 0)
                    return;

                if (oDtObjects == null || oDtObjects.Rows.Count == 0)
                    return;

                #region Retirve require objects deatils
                // Any exception inside this block is swallowed by the empty catch. The table is
                // then left as it stood at that moment, and the caller goes on with it.
                try
                {
                    DataSet dsObject = new DataSet();
                    Nucleus_GateWay.cWebAPI oApi = new Nucleus_GateWay.cWebAPI(ref oTools);
                    Nucleus_GateWay.Utilities.DataRequest oReq = new Nucleus_GateWay.Utilities.DataRequest();
                    Nucleus_GateWay.Utilities.DataResponse oRes = new Nucleus_GateWay.Utilities.DataResponse();
                    string sResposePath = string.Empty;
                    string sErr = string.Empty; ;
                    oReq.Token = oTools.sToken;
                    oReq.objectProperties = new List<Nucleus_GateWay.Utilities.ObjectProperty>();
                    // Asks for the folder's contents with the listed property values: folder id, a
                    // list holding 9, and fetch mode 0.
                    oReq.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = iFolderId });
                    oReq.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new List<int> { 9 } });
                    oReq.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "FETCH_MODE", PROPERTY_VALUE = 0 });
                    oRes = oApi.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", oReq);
                    // An empty token in the response is treated as an expired session. One relogin
                    // is tried, and if it succeeds the request is resent once with the new token.
                    // A failed relogin keeps the first response.
                    if (oRes != null && oRes.Token.ToString().Length == 0)
                    {
                        string sPploginRes = string.Empty;
                        if (oTools.Relogin(ref sPploginRes) == 1)
                        {
                            oReq.Token = oTools.sToken;
                            oRes = oApi.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", oReq);
                        }
                    }

                    // Only a process status of 1 leads to filtering; any other status leaves the
                    // table as it was.
                    if (oRes.ProcessDetails[0].ProcessStatus == 1)
                    {
                        dsObject = oApi.ConvertDataListToDataSet(oRes.DataList);
                        if (dsObject != null && dsObject.Tables.Count > 0 && dsObject.Tables[0].Columns.Count > 0 && dsObject.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] drSelectedOBj = null;
                            // Walking backwards means removing row i never shifts a row that has
                            // not been checked yet. Example: with rows 0 to 2, removing row 2
                            // leaves rows 0 and 1 at their indexes.
                            for (int i = oDtObjects.Rows.Count - 1; i >= 0; i--)
                            {
                                // Each input row is matched against the folder contents by its
                                // OBJECT_ID value.
                                drSelectedOBj = dsObject.Tables[0].Select("OBJECT_ID=" + oDtObjects.Rows[i]["OBJECT_ID"].ToString());
                                if (iOperation == 4)//Link 
                                {
                                    if (drSelectedOBj.Length > 0)
                                    {
                                        oDtObjects.Rows.Remove(oDtObjects.Rows[i]);
                                    }
                                }
                                else if (iOperation == 5)//DLink
                                {
                                    if (drSelectedOBj.Length == 0)
                                    {
                                        oDtObjects.Rows.Remove(oDtObjects.Rows[i]);
                                    }
                                }
                            }
                            oDtObjects.AcceptChanges();
                        }
                    }
                }
                catch { }
                #endregion
            }
            catch (Exception e)
            {
                // Only code outside the inner try can reach here, so this warning box covers the
                // guard checks.
                MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(e.ToString(), e.Message, "RetriveObjectsNotavailInPF", "Utilities.DocumentTools", "Utilities"); }
                catch { }
            }
        }

        /// <summary>
        /// Returns 1 on success, or when filtering leaves nothing to send, and -1 otherwise. rsErr
        /// is set only by exceptions; API errors are shown to the user instead. The caller's
        /// oDtObjects loses any rows that RetriveRequiredObjectsDtls filters out.
        /// </summary>
        public int Object_Link_Delink_To_SmartFolder(int iFolderID, DataTable oDtObjects, int iOperation, ref string rsErr, bool bShowMessage = true, bool bRefreshExplorer = true)
        {
            int iRet = -1;
            int iSelCount = 0;
            try
            {
                // Only 4 (link) and 5 (delink) are accepted.
                if (!(iOperation == 4 || iOperation == 5))//5-Delink
                {
                    if (bShowMessage)
                        MessageBox.Show("Invaild Operation", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return -1;
                }

                if (iFolderID <= 0)
                {
                    if (bShowMessage)
                        MessageBox.Show("Invaild smart folder.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return -1;
                }

                // OBJECT_ID is required because both the filtering and the request are keyed on
                // it.
                if (oDtObjects == null || oDtObjects.Rows.Count == 0 || !oDtObjects.Columns.Contains("OBJECT_ID"))
                {
                    if (bShowMessage)
                        MessageBox.Show("Please provide object details.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return -1;
                }

                // The count before filtering is kept so the messages below can tell whether some
                // rows were filtered out.
                iSelCount = oDtObjects.Rows.Count;// to find user selected objects count
                #region Filter Uneccessary objects
                RetriveRequiredObjectsDtls(iFolderID, iOperation, ref oDtObjects);
                // An empty table after filtering counts as success: for a link, everything is
                // already in the folder; for a delink, nothing was added there manually.
                if (oDtObjects != null && oDtObjects.Rows.Count == 0)//All the objects are already available in the selected smart folder.
                {
                    if (bShowMessage)
                    {
                        if (iOperation == 4)
                            MessageBox.Show("Item(s) are already available in the selected Smart Folder.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else if (iOperation == 5)
                            MessageBox.Show("Selected items are not manualy added to the Smart Folder.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return 1;
                }
                #endregion
                Nucleus_GateWay.PersonalFolder.PersonalFolder oFolder = null;
                Nucleus_GateWay.cWebAPI oApi = new Nucleus_GateWay.cWebAPI(ref oTools);
                Nucleus_GateWay.PersonalFolder.PersonalFolderCreateLinkeRequest oReq = new Nucleus_GateWay.PersonalFolder.PersonalFolderCreateLinkeRequest();
                Nucleus_GateWay.PersonalFolder.PersonalFolderReponse oRes = new Nucleus_GateWay.PersonalFolder.PersonalFolderReponse();
                string sResposePath = string.Empty;
                DataSet dsErrors = new DataSet();
                int iObjId = 0;
                oReq.Token = oTools.sToken;
                oReq.personalfolder = new List<Nucleus_GateWay.PersonalFolder.PersonalFolder>();
                oFolder = new Nucleus_GateWay.PersonalFolder.PersonalFolder();
                // The request holds one folder entry with PROCESS_ID 1, carrying the folder id and
                // operation, plus one link entry per remaining row with that same operation.
                oFolder.PROCESS_ID = 1;
                oFolder.personalFolderHeader = new Nucleus_GateWay.PersonalFolder.PersonalFolderHeader();
                oFolder.personalFolderHeader.FOLDER_ID = iFolderID;
                oFolder.personalFolderHeader.OPERATION_ID = iOperation;
                oFolder.personalFolderLink = new List<Nucleus_GateWay.PersonalFolder.PersonalFolderLink>();
                for (int i = 0; i < oDtObjects.Rows.Count; i++)
                {
                    iObjId = oTools.ConvertToInt(oDtObjects.Rows[i]["OBJECT_ID"].ToString());
                    oFolder.personalFolderLink.Add(new Nucleus_GateWay.PersonalFolder.PersonalFolderLink { OBJECT_ID = iObjId, OPERATION_ID = iOperation });
                }
                oReq.personalfolder.Add(oFolder);
                // The endpoint depends on the operation. Both branches use the same
                // relogin-and-retry-once handling as the lookup.
                if (iOperation == 4)//Link add
                {
                    oRes = oApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderCreateLinkeRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderObjectLink", oReq);
                    if (oRes != null && oRes.Token.ToString().Length == 0)
                    {
                        string sPploginRes = string.Empty;
                        if (oTools.Relogin(ref sPploginRes) == 1)
                        {
                            oReq.Token = oTools.sToken;
                            oRes = oApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderCreateLinkeRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderObjectLink", oReq);
                        }
                    }
                }
                else//Link Remove
                {
                    oRes = oApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderCreateLinkeRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderObjectDeLink", oReq);
                    if (oRes != null && oRes.Token.ToString().Length == 0)
                    {
                        string sPploginRes = string.Empty;
                        if (oTools.Relogin(ref sPploginRes) == 1)
                        {
                            oReq.Token = oTools.sToken;
                            oRes = oApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderCreateLinkeRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderObjectDeLink", oReq);
                        }
                    }
                }
                // For a link, the success message depends on how many objects the user selected
                // (M_51 for several, M_50 for one). For a delink, M_53 appears only when nothing
                // was filtered out. Example: 5 selected, 3 of them added manually, leaves 3 rows;
                // since 5 is not 3, the second message is shown.
                if (oRes.ProcessDetails[0].ProcessStatus == 1)
                {
                    if (bShowMessage)
                    {
                        if (iOperation == 4)
                        {
                            if (iSelCount > 1)//Multiple selection
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_51"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                //M_50 - Document(s) linked successfully.
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_50"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else //DLink
                        {
                            if (iSelCount == oDtObjects.Rows.Count)//Entrie records are manual added
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_53"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                MessageBox.Show("Manualy added item are removed successfully from the selected folder.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    // Skipping the refresh lets single-object callers such as
                    // UpdateInPersonalFolder update their own view.
                    if (bRefreshExplorer)//for single object, doesn't need to refresh results, doing within objects
                        Shared.UIOperations.ExplorerViewOperations(Shared.UIOperations.ExpViewOprTypes.Refresh);

                    return 1;
                }
                else if (oRes != null && oRes.ProcessDetails != null && oRes.ProcessDetails.Count > 0)
                {
                    // MapErrors turns the failed response into tables. Only the combined-errors
                    // table with an ERROR column is shown to the user.
                    dsErrors = oApi.MapErrors(oRes);
                    if (dsErrors != null && dsErrors.Tables.Count > 0 && dsErrors.Tables.Contains("OBJECTS_COMBAINED_ERRORS")
                        && dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Rows.Count > 0
                        && dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Contains("ERROR"))
                    {
                        if (bShowMessage)
                        {
                            // One error row is shown in a message box; several are shown in a grid
                            // dialog.
                            if (dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Rows.Count == 1)//Single object selected by user
                            {
                                MessageBox.Show(dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Rows[0]["ERROR"].ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else //Multiple objects selected by user - Show in grid
                            {
                                if (oDtObjects.Columns.Contains("OBJECT_ID"))
                                {
                                    // Object names are not in the error rows, so they are looked
                                    // up in the input table by OBJECT_ID and written into an added
                                    // OBJECT_NAME column.
                                    if (!dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Contains("OBJECT_NAME"))
                                        dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Add("OBJECT_NAME", typeof(string));

                                    DataRow[] drObjects = null;
                                    int iErrObjId = 0;
                                    for (int i = 0; i < dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Rows.Count; i++)
                                    {
                                        iErrObjId = oTools.ConvertToInt(dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Rows[i]["OBJECT_ID"].ToString());
                                        drObjects = oDtObjects.Select("OBJECT_ID=" + iErrObjId.ToString());
                                        if (drObjects.Length > 0)
                                        {
                                            dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Rows[i]["OBJECT_NAME"] = drObjects[0]["OBJECT_NAME"].ToString();
                                        }
                                    }

                                    // Renaming gives the grid readable headers. The ids are read
                                    // in the loop above before the OBJECT_ID column is removed
                                    // below, so this order must stay.
                                    dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Columns["OBJECT_NAME"].ColumnName = "Object Name";
                                    dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Columns["ERROR"].ColumnName = "Error";
                                    if (dsErrors.Tables.Contains("OBJECTS_DETAILED_ERRORS")) dsErrors.Tables.Remove("OBJECTS_DETAILED_ERRORS");
                                    //Remove colomns from the table, because not user friendly
                                    dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Remove("PROCESS_ID");
                                    dsErrors.Tables["OBJECTS_COMBAINED_ERRORS"].Columns.Remove("OBJECT_ID");

                                    frmHelpGrid frm = null;
                                    frm = new frmHelpGrid("Failed to send these items into selected Smart Folder.", dsErrors);
                                    frm.ShowDialog();
                                }
                                else
                                {

                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_46"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                    // Any non-success response returns -1, whether or not a message was shown.
                    return -1;
                }
            }
            catch (Exception e)
            {
                // Exceptions set rsErr and show nothing, whatever bShowMessage says.
                rsErr = e.Message;
                iRet = -1;
            }
            return iRet;
        }
        /// <summary>
        /// Links one object into a folder by calling Object_Link_Delink_To_SmartFolder with
        /// operation 4, no explorer refresh, and messages only when bShowMsg is set. When
        /// iObjectType is not supplied, the folder row is read first; a folder with a positive
        /// SYS_CRITERIA_ID is rejected with M_17420.
        /// </summary>
        public int UpdateInPersonalFolder(int iFolderID, int iObjectID, ref string rsErr, int iObjectType = -1, int iObjSubType = -1, bool bShowMsg = false)
        {
            int iRet = -1;
            string[] sSQL = null;
            DataSet ds = null;
            string[] sErr = null;
            try
            {
                rsErr = string.Empty;
                // A caller that supplies a non-negative object type skips both the folder lookup
                // and the criteria check.
                if (iObjectType < 0)
                {
                    #region Get Object Type And SubType
                    sSQL = new string[1];
                    sSQL[0] = "*,SELECT OBJECT_TYPE,OBJECT_SUB_TYPE,SYS_CRITERIA_ID FROM PERSONAL_FOLDER WHERE FOLDER_ID=" + iFolderID.ToString();
                    // If the query fails or finds no folder row, iObjectType stays negative and
                    // the check below rejects the call, replacing any GetData text in rsErr.
                    if (oTools.GetData(oTools.Native, sSQL, ref ds, ref rsErr) > 0)
                    {
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            if (oTools.ConvertToInt(ds.Tables[0].Rows[0]["SYS_CRITERIA_ID"].ToString()) > 0)
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_17420");
                                return -1;
                            }
                            iObjectType = oTools.ConvertToInt(ds.Tables[0].Rows[0]["OBJECT_TYPE"].ToString());

                            // The sub type is taken from the folder only when it is positive;
                            // otherwise the caller's value stays.
                            if (oTools.ConvertToInt(ds.Tables[0].Rows[0]["OBJECT_SUB_TYPE"].ToString()) > 0)
                            {
                                iObjSubType = oTools.ConvertToInt(ds.Tables[0].Rows[0]["OBJECT_SUB_TYPE"].ToString());
                            }
                        }
                    }
                    #endregion
                }
                if (iObjectType < 0)
                {
                    rsErr = "Invalid object type supplied";
                    return -1;
                }

                DataRow dr = null;
                // A one-row table is enough for the link call. OBJECT_NAME is left null because
                // error names are only used when several errors come back.
                DataTable dtObjects = new DataTable();
                dtObjects.Columns.Add("OBJECT_ID", typeof(int));
                dtObjects.Columns.Add("OBJECT_NAME", typeof(string));
                dr = dtObjects.NewRow();
                dr["OBJECT_ID"] = iObjectID;
                dtObjects.Rows.Add(dr);
                string sErrors = string.Empty;
                iRet = Object_Link_Delink_To_SmartFolder(iFolderID, dtObjects, 4, ref sErrors, bShowMsg, false);
                // Error text is copied only on failure. An object already in the folder comes back
                // as 1 with no text.
                if (iRet <= 0 && sErrors.Length > 0)
                {
                    rsErr = sErrors;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                iRet = -1;
            }
            return iRet;
        }
        /// <summary>
        /// Joins a revision series header to its detail rows, giving one row per revision with the
        /// header DESCR repeated. Returns GetData's code, or 0 if an exception came before GetData
        /// returned.
        /// </summary>
        public int GetRevisionSeriesDetailsForDocument(int iRevSeriesId, ref DataSet oDsRevSeries, ref string sErr)
        {
            string[] sSQL = new string[1];
            int iRetVal = 0;

            try
            {
                sSQL[0] = "*,SELECT REV_SERIES_HDR_MST.DESCR,REV_SERIES_DTL_MSTR.EXTERNAL_REV_NO,REV_SERIES_DTL_MSTR.INTERNAL_REV_NO FROM " +
                          " REV_SERIES_HDR_MST INNER JOIN REV_SERIES_DTL_MSTR ON REV_SERIES_HDR_MST.REV_SERIES_ID = REV_SERIES_DTL_MSTR.REV_SERIES_ID " + " WHERE "
                          + "REV_SERIES_HDR_MST.REV_SERIES_ID=" + iRevSeriesId.ToString();
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsRevSeries, ref sErr);
                return iRetVal;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                return iRetVal;
            }
        }
        /// <summary>
        /// Sets REVISION_REMARKS to "Overridden by" plus the login name for one document revision.
        /// Quotes in the name are doubled so they stay inside the SQL literal. Returns 1 on
        /// success, -1 otherwise.
        /// </summary>
        public int UpdateRevisionComments(int viDocID, int iRevNo, ref string rsErr)
        {
            int iRetVal = -1;
            int iRet = -1;
            string[] sSQL = new string[1];
            string[] sError = new string[1];

            try
            {
                sSQL[0] = "UPDATE DOC_INFO_REV SET REVISION_REMARKS = 'Overridden by " + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "' WHERE IDOC_ID = " + viDocID.ToString() +
                    " AND INT_REV_NO = " + iRevNo.ToString();

                // A code other than 1 is rethrown with the executor's text, so it is logged and
                // left in rsErr.
                iRetVal = oTools.ExecuteSQL(oTools.Native, sSQL, ref sError, ref rsErr);

                if (iRetVal != 1)
                {
                    throw (new Exception(rsErr));
                }

                iRet = 1;

            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "UpdateRevisionComments ", "frmMultipleReplace", " Document");
                }
                catch { }
            }

            return iRet;
        }

        #endregion

        #region Template Mapping

        /// <summary>
        /// Puts the current user's stored MAPP_TEMPLATE into imessageStattus. A failed query, a
        /// missing row, null or empty leave 0, and int.TryParse also yields 0 for non-numeric text.
        /// Returns GetData's code, or -1 on an exception.
        /// </summary>
        private int MapTemplateMessageStatus(ref int imessageStattus, ref string rsErr)
        {
            string[] sSQL = new string[1];
            DataSet ds = new DataSet();
            int iRet = -1;
            try
            {
                // The N-prefixed literal compares the login as Unicode text, with quotes doubled
                // so the name stays inside the literal.
                sSQL[0] =
                    "*,SELECT  MAPP_TEMPLATE FROM  USER_MSTR WHERE " +
                    "LOGIN_NAME =   N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";

                iRet = oTools.GetData(oTools.Native, sSQL, ref ds, ref rsErr);
                if (iRet != 1)
                {
                    imessageStattus = 0;
                    return iRet;
                }
                if (ds != null && ds.Tables.Count >= 0 && ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows[0]["MAPP_TEMPLATE"] != System.DBNull.Value
                        && ds.Tables[0].Rows[0]["MAPP_TEMPLATE"].ToString() != string.Empty)
                    {
                        int.TryParse(ds.Tables[0].Rows[0]["MAPP_TEMPLATE"].ToString(), out imessageStattus);
                    }
                    else
                        imessageStattus = 0;

                }
                else
                    imessageStattus = 0;

            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "MapTemplateMessageStatus ", "DocumentTools", " Utilities"); }
                catch { }
                iRet = -1;
                return iRet;
            }
            finally
            {
                sSQL = null;
                ds = null;
            }
            return iRet;
        }

        /// <summary>
        /// Decides whether template attributes are mapped. A stored status of 1 means map (button
        /// 3) and 2 means skip (button 4), without asking; 0 opens the dialog. Other stored values
        /// leave isMapping and iButtonSelection as the caller passed them.
        /// </summary>
        private int showMapTemplateMessage(bool isMultiple, string sMessage, ref bool isMapping, ref int iButtonSelection, ref string rsErr)
        {
            int iRet = -1;
            string[] sSQL = new string[1];
            string[] sError = new string[1];
            int messageStatus = 0;

            try
            {
                // If the status read fails, messageStatus keeps its initial 0, so the dialog is
                // shown.
                iRet = MapTemplateMessageStatus(ref messageStatus, ref rsErr);
                if (messageStatus == 0)
                {
                    frmMappMessage frm = new frmMappMessage(isMultiple, sMessage);

                    frm.ShowDialog();
                    // The dialog's raw choice is returned unless the user disables the prompt, in
                    // which case it is forced to 4 or 3 below.
                    iButtonSelection = frm.miMapp;

                    // Choices 0, 2 and 4 mean no mapping. With the prompt disabled, 2 is stored so
                    // later calls skip the dialog and do not map.
                    if (frm.miMapp == 0 || frm.miMapp == 2 || frm.miMapp == 4) //do not map attributes
                    {


                        if (frm.miMappDisabled == 1)
                        {
                            iButtonSelection = 4;
                            sSQL[0] =
                                 "UPDATE USER_MSTR SET MAPP_TEMPLATE = " + 2.ToString() +
                                 "WHERE LOGIN_NAME =   N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";
                            iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sError, ref rsErr);
                        }

                        frm.Dispose();
                        isMapping = false;
                    }

                    // Choices 1 and 3 mean mapping. With the prompt disabled, 1 is stored so later
                    // calls map without asking.
                    if (frm.miMapp == 1 || frm.miMapp == 3)
                    {

                        if (frm.miMappDisabled == 1)
                        {
                            iButtonSelection = 3;
                            sSQL[0] =
                                "UPDATE USER_MSTR SET MAPP_TEMPLATE = " + 1.ToString() +
                                "WHERE LOGIN_NAME =   N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";
                            iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sError, ref rsErr);
                        }
                        isMapping = true;
                        frm.Dispose();
                    }




                }
                else if (messageStatus == 1)
                {

                    isMapping = true;
                    iButtonSelection = 3;

                }
                else if (messageStatus == 2)
                {

                    isMapping = false;
                    iButtonSelection = 4;

                }

            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "showMapTemplateMessage ", "DocumentTools", " Utilities"); }
                catch { }
                isMapping = true; //if application is crushed - map template
                iRet = -1;
                return iRet;
            }
            finally
            {
                sSQL = null;
                sError = null;
            }
            // When the stored status decided the outcome, this is the read's code; after a stored
            // preference write, it is that update's code.
            return iRet;
        }
        #endregion

    }



}

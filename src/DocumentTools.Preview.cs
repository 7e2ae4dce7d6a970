/*
 * Holds DocumentTools helpers for several jobs: reading or writing cached preview layout settings
 * in an XML file beside the executable, opening the files associated with a task's documents,
 * rebuilding a context menu from per-user or default configuration, and loading user, group,
 * preview-pane and dependency data. Apart from the config-file cache, the methods query the
 * database through the shared oTools instance and read the first table of the returned DataSet.
 * ViewSpectre, ViewComment and ReloadMenu return -1 from their catch blocks and put the exception
 * message in the ref error string. The three user loaders let exceptions reach the caller, and
 * GetDependentFiles shows a message box when its second query fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using EPCBL;
using WMsg;
using System.Windows.Forms; 
using Microsoft.Win32;
 

using System.IO;
namespace Utilities
{
    public partial class DocumentTools
    {

        /// <summary>
        /// To cache the settings of preview & navbar
        /// </summary>
        /// <param name="iMainTabPage"></param>
        /// <param name="iDocumentTabPage"></param>
        /// <param name="sSplitDistance"></param>
        /// <param name="sNavBarStatus"></param>
        /// <param name="sWFZoom"></param>
        /// <param name="objType"></param>
        /// <param name="iOperation"></param>
        /// <param name="InternalSplitterDistance"></param>
        /// <param name="sErr"></param>
        public void CachePrviewPage(ref string iMainTabPage, ref string iDocumentTabPage, ref string sSplitDistance, ref string sNavBarStatus, ref string sWFZoom, Shared.Enumerators.ObjectType objType, PreviewCacheOperation iOperation, ref string InternalSplitterDistance, ref string sErr)
        {
            // The cache file is looked up in the application's startup folder. When it is missing,
            // the method returns without touching any ref argument or sErr.
            string sConfigFile = Application.StartupPath + @"\WrenchConfig.xml";
            string sMainTabKey = string.Empty;
            string sSubTabKey = string.Empty;
            string sDistanceKey = string.Empty;
            string sNavbarKey = string.Empty;
            string sDisInternalDistanceKey = string.Empty;

            try
            {
                if (File.Exists(sConfigFile))
                {
                    // Each object type selects its own key prefix within the CACHE_PREVIEW
                    // section. For example, ObjectType.TRN gives TASK_MAIN, TASK_DIST and
                    // TASK_NAV, while TSK maps to MYDOC_, MDM to SENT_ and MFD to OUTBOX_. A type
                    // with no case leaves every key as string.Empty.
                    switch (objType)
                    {
                        case Shared.Enumerators.ObjectType.DOC:
                            sMainTabKey = "DOC_MAIN";
                            sSubTabKey = "DOC_SUB";
                            sDistanceKey = "DOC_DIST";
                            sNavbarKey = "DOC_NAV";
                            sDisInternalDistanceKey = "DOC_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.TRN:
                            sMainTabKey = "TASK_MAIN";
                            sSubTabKey = "TASK_SUB";
                            sDistanceKey = "TASK_DIST";
                            sNavbarKey = "TASK_NAV";
                            sDisInternalDistanceKey = "TASK_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.TSK:
                            sMainTabKey = "MYDOC_MAIN";
                            sSubTabKey = "MYDOC_SUB";
                            sDistanceKey = "MYDOC_DIST";
                            sNavbarKey = "MYDOC_NAV";
                            sDisInternalDistanceKey = "MYDOC_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.DCR:
                            sMainTabKey = "DCR_MAIN";
                            sSubTabKey = "DCR_SUB";
                            sDistanceKey = "DCR_DIST";
                            sNavbarKey = "DCR_NAV";
                            sDisInternalDistanceKey = "DCR_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.DCN:
                            sMainTabKey = "DCN_MAIN";
                            sSubTabKey = "DCN_SUB";
                            sDistanceKey = "DCN_DIST";
                            sNavbarKey = "DCN_NAV";
                            sDisInternalDistanceKey = "DCN_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.BOM:
                            sMainTabKey = "BOM_MAIN";
                            sSubTabKey = "BOM_SUB";
                            sDistanceKey = "BOM_DIST";
                            sNavbarKey = "BOM_NAV";
                            sDisInternalDistanceKey = "BOM_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.PART:
                            sMainTabKey = "PART_MAIN";
                            sSubTabKey = "PART_SUB";
                            sDistanceKey = "PART_DIST";
                            sNavbarKey = "PART_NAV";
                            sDisInternalDistanceKey = "PART_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.MOM:
                            sMainTabKey = "MOM_MAIN";
                            sSubTabKey = "MOM_SUB";
                            sDistanceKey = "MOM_DIST";
                            sNavbarKey = "MOM_NAV";
                            sDisInternalDistanceKey = "MOM_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.MDM:
                            sMainTabKey = "SENT_MAIN";
                            sSubTabKey = "SENT_SUB";
                            sDistanceKey = "SENT_DIST";
                            sNavbarKey = "SENT_NAV";
                            sDisInternalDistanceKey = "SENT_INT_DIST";
                            break;
                        case Shared.Enumerators.ObjectType.MFD:
                            sMainTabKey = "OUTBOX_MAIN";
                            sSubTabKey = "OUTBOX_SUB";
                            sDistanceKey = "OUTBOX_DIST";
                            sNavbarKey = "OUTBOX_NAV";
                            sDisInternalDistanceKey = "OUTBOX_INT_DIST";
                            break;
                    }
                    // Get reads four values: main tab, splitter distance, nav bar status and
                    // WFZOOM. WFZOOM has one key shared by all object types, so every type sees
                    // the same zoom value.
                    if (iOperation == PreviewCacheOperation.Get)
                    {
                        // The main tab page is preset to "0" before the read, so the caller gets
                        // "0" instead of its passed-in value unless ReadData assigns one. The
                        // other three ref strings go into ReadData as the caller passed them.
                        iMainTabPage = "0";
                        ConfigGen.ConfigManager.ReadData("CACHE_PREVIEW", sMainTabKey, ref iMainTabPage, sConfigFile, ref sErr);
                        ConfigGen.ConfigManager.ReadData("CACHE_PREVIEW", sDistanceKey, ref sSplitDistance, sConfigFile, ref sErr);
                        ConfigGen.ConfigManager.ReadData("CACHE_PREVIEW", sNavbarKey, ref sNavBarStatus, sConfigFile, ref sErr);
                        ConfigGen.ConfigManager.ReadData("CACHE_PREVIEW", "WFZOOM", ref sWFZoom, sConfigFile, ref sErr);
                    }
                    else if (iOperation == PreviewCacheOperation.Set)
                    {
                        // Set writes the same four keys that Get reads, so a Set followed by a Get
                        // for the same object type reads back the values just stored.
                        int iRetVal = ConfigGen.ConfigManager.WriteData("CACHE_PREVIEW", sMainTabKey, iMainTabPage, sConfigFile, ref sErr);
                        iRetVal = ConfigGen.ConfigManager.WriteData("CACHE_PREVIEW", sDistanceKey, sSplitDistance, sConfigFile, ref sErr);
                        iRetVal = ConfigGen.ConfigManager.WriteData("CACHE_PREVIEW", sNavbarKey, sNavBarStatus, sConfigFile, ref sErr);
                        iRetVal = ConfigGen.ConfigManager.WriteData("CACHE_PREVIEW", "WFZOOM", sWFZoom, sConfigFile, ref sErr);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception, including one from the config manager, is reduced to its message
                // in sErr. The method returns nothing, so callers learn of a failure only by
                // inspecting sErr.
                sErr = exp.Message;
            }
        }


        /// <summary>
        /// NE3314-Spectre Linkage of Documents and Data Items
        /// Fetch the Spectre File linked to its Design Document
        /// </summary>
        /// <param name="iTaskId"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int ViewSpectre(int iTaskId, ref string sErr)
        {

            // Gathers the document rows of a task and checks view permission on all of them at
            // once. It then finds the associated files of association type 4 at each document's
            // current internal revision. One match is opened directly; several are listed in
            // frmViewSpectre. Returns the GetData result on success and -1 with sErr set on any
            // failure.
            WSecurity.CSecurity oSecurity = null;
            frmViewSpectre objSpectreViewer;
            bool bPermission = false;
            int iRetVal = 0;
            try
            {
                DataSet oDsTaskDetails = new DataSet();
                ALRARO oALRARO = new ALRARO(ref oTools);

                // GetObjectDetails must return exactly 1. Any other code becomes an exception
                // carrying its sErr, which the catch block turns into a -1 return.
                iRetVal = oALRARO.GetObjectDetails(iTaskId, ref oDsTaskDetails, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);

                string sDocIds = string.Empty;
                if (oDsTaskDetails != null && oDsTaskDetails.Tables.Count > 0 && oDsTaskDetails.Tables[0].Rows.Count > 0)
                {
                    // Only rows whose OBJECT_TYPE is 0 are kept. If the task has rows but none of
                    // them match, message M_17292 is raised instead of going on with an empty id
                    // list.
                    DataRow[] Documents = oDsTaskDetails.Tables[0].Select("OBJECT_TYPE= 0");
                    if (Documents.Length > 0)
                    {
                        // The selected rows are copied into a fresh DataSet, so the security check
                        // and the later DOCUMENTS table hold just these rows. AcceptChanges marks
                        // the merged rows as unchanged.
                        oDsTaskDetails = new DataSet();
                        oDsTaskDetails.Merge(Documents);
                        oDsTaskDetails.AcceptChanges();

                        if (oSecurity == null)
                            oSecurity = new WSecurity.CSecurity(ref this.oTools);
                        // Permission is checked for the whole set in one call. A single false
                        // result rejects the task, and the message names only the first document's
                        // DOC_GENEALOGY_STRING.
                        bPermission = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, ref oDsTaskDetails, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ViewDocObject);
                        if (!bPermission)
                        {
                            throw new Exception(MsgManager.GetMessage("M_17291") + Documents[0]["DOC_GENEALOGY_STRING"].ToString());
                        }

                        // The IDOC_ID values are joined with commas for the SQL IN lists. For
                        // example, rows 101 and 205 give "101,205"; no separator precedes the
                        // first id.
                        for (int i = 0; i < oDsTaskDetails.Tables[0].Rows.Count; i++)
                        {
                            if (sDocIds == string.Empty)
                                sDocIds = oDsTaskDetails.Tables[0].Rows[i]["IDOC_ID"].ToString();
                            else
                                sDocIds = sDocIds + "," + oDsTaskDetails.Tables[0].Rows[i]["IDOC_ID"].ToString();
                        }
                    }
                    else
                        throw new Exception(MsgManager.GetMessage("M_17292"));

                }
                // If the task returned no rows at all, sDocIds stays empty and the query is
                // skipped. The empty ds then leads straight to message M_17296.
                DataSet ds = new DataSet();
                if (sDocIds.Length > 0)
                {
                    StringBuilder sbData = new StringBuilder();
                    // Returns association rows of type 4 linked to the listed documents at their
                    // current INT_REV_NO. It keeps every row with AUTO_ATTACH = 0 plus the single
                    // AUTO_ATTACH = 1 row with the highest LINK_OBJECT_VER_NO. That TOP 1 runs
                    // over the whole IN list, so with several documents only one auto-attached row
                    // is kept in total, not one per document. LINK_OBJECT_ID comes back named
                    // IDOC_ID, matching the column of the document rows.
                    sbData.Append("*,SELECT DIA.DOC_ID_ASSO,  DIA.DESCRIPTION, FI.ORIGINAL_F_NAME,DIA.ASSOC_PURPOSE,DIA.LINK_OBJECT_ID as IDOC_ID ");
                    sbData.Append(" ,DIA.LINK_OBJECT_INT_REV_NO,DIA.LINK_OBJECT_VER_NO,ISNULL(AUTO_ATTACH,0)as AUTO_ATTACH FROM DOC_INFO_ASSO DIA ");
                    sbData.Append(" INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DIA.FILE_ID  ");
                    sbData.Append(" LEFT JOIN DOC_INFO DI ON DIA.LINK_OBJECT_ID = DI .IDOC_ID WHERE LINK_OBJECT_ID in(" + sDocIds + ") ");
                    sbData.Append(" AND LINK_OBJECT_INT_REV_NO=DI.INT_REV_NO  AND ASSOCIATION_TYPE = 4 AND (DIA.DOC_ID_ASSO in (select top 1 DOC_ID_ASSO from DOC_INFO_ASSO ");
                    sbData.Append(" INNER JOIN DOC_INFO ON DOC_INFO.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID AND LINK_OBJECT_INT_REV_NO=DOC_INFO.INT_REV_NO ");
                    sbData.Append(" WHERE LINK_OBJECT_ID in(" + sDocIds + ")  AND ASSOCIATION_TYPE = 4 ");
                    sbData.Append(" and AUTO_ATTACH = 1 order by LINK_OBJECT_VER_NO desc)  OR DIA.DOC_ID_ASSO in ");
                    sbData.Append(" (select DOC_ID_ASSO from DOC_INFO_ASSO ");
                    sbData.Append(" INNER JOIN DOC_INFO ON DOC_INFO.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID AND LINK_OBJECT_INT_REV_NO=DOC_INFO.INT_REV_NO ");
                    sbData.Append(" WHERE LINK_OBJECT_ID in(" + sDocIds + ") AND ASSOCIATION_TYPE = 4 and AUTO_ATTACH = 0 ))");
               // M_19038 - To fetch 'Latest' revision from 'learned assoociated documents' list view - DO NOT MODIFY

                    string[] ssSql = new string[1] { sbData.ToString() };

                    // A return of 0 or less is an error. A positive value stays in iRetVal and
                    // becomes the method's return on both success paths.
                    iRetVal = oTools.GetData(oTools.Native, ssSql, ref ds, ref sErr);

                    if (iRetVal <= 0)
                        throw new Exception(sErr);

                }

                // No matching association, or no document ids at all, ends the call with message
                // M_17296 and a -1 return.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    throw new Exception(MsgManager.GetMessage("M_17296"));

                // To preview if there is only one record
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count == 1)
                {
                    int iDocAsso = -1;
                    DocumentTools oDocTools;
                    // DOC_ID_ASSO is parsed with TryParse, so an unreadable value yields 0 rather
                    // than the -1 initializer, and that 0 is handed to View_Associated.
                    int.TryParse(ds.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString(), out iDocAsso);
                    // A separate DocumentTools sharing the same oTools opens the single file. Any
                    // result other than 1 is rethrown with the sErr that View_Associated left.
                    oDocTools = new DocumentTools(ref oTools);
                    // Lets use DocumentTools to do the same action as was done by DocList earlier
                    if (oDocTools.View_Associated(iDocAsso, ref sErr) != 1)
                        throw new ApplicationException(sErr);
                }
                    
                // To show many records in a new dialog
                else if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 1)
                {
                    // With several matches, the document rows and the association rows are merged
                    // into one DataSet as the DOCUMENTS and SPECTRES tables. frmViewSpectre
                    // receives this through oDsObjects and shows it modally, so the method returns
                    // only after the dialog closes.
                    oDsTaskDetails.Tables[0].TableName = "DOCUMENTS";
                    ds.Tables[0].TableName = "SPECTRES";
                    oDsTaskDetails.Merge(ds);
                    objSpectreViewer = new frmViewSpectre(ref oTools);
                    objSpectreViewer.oDsObjects = oDsTaskDetails;
                    objSpectreViewer.ShowDialog();
                }

                return iRetVal;

            }
            catch (Exception igem)
            {
                // Every failure ends here with the exception message in sErr and -1 returned. This
                // covers the task lookup, the permission denial, the query and the viewer.
                sErr = igem.Message;
                return iRetVal = -1;
            }
        }


        /// <summary>
        /// NE3314-Comments Linkage of Documents and Data Items
        /// Fetch the Comments File linked to its Design Document
        /// </summary>
        /// <param name="iTaskId"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int ViewComment(int iTaskId, ref string sErr)
        {
            // Follows the same steps as ViewSpectre, with three differences: ASSOCIATION_TYPE = 1
            // instead of 4, M_17475 as the no-match message, and COMMENTS as the name of the
            // association table handed to the same frmViewSpectre dialog.
            WSecurity.CSecurity oSecurity = null;
            frmViewSpectre objSpectreViewer;
            bool bPermission = false;
            int iRetVal = 0;
            try
            {
                DataSet oDsTaskDetails = new DataSet();
                ALRARO oALRARO = new ALRARO(ref oTools);

                iRetVal = oALRARO.GetObjectDetails(iTaskId, ref oDsTaskDetails, ref sErr);
                if (iRetVal != 1)
                    throw new Exception(sErr);

                string sDocIds = string.Empty;
                if (oDsTaskDetails != null && oDsTaskDetails.Tables.Count > 0 && oDsTaskDetails.Tables[0].Rows.Count > 0)
                {
                    // As in ViewSpectre, only rows with OBJECT_TYPE 0 continue, and a task whose
                    // rows all have another type raises M_17292.
                    DataRow[] Documents = oDsTaskDetails.Tables[0].Select("OBJECT_TYPE= 0");
                    if (Documents.Length > 0)
                    {
                        oDsTaskDetails = new DataSet();
                        oDsTaskDetails.Merge(Documents);
                        oDsTaskDetails.AcceptChanges();

                        if (oSecurity == null)
                            oSecurity = new WSecurity.CSecurity(ref this.oTools);
                        bPermission = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, ref oDsTaskDetails, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ViewDocObject);
                        if (!bPermission)
                        {
                            throw new Exception(MsgManager.GetMessage("M_17291") + Documents[0]["DOC_GENEALOGY_STRING"].ToString());
                        }

                        // Builds the comma-joined id list. A single document 77 gives just "77".
                        for (int i = 0; i < oDsTaskDetails.Tables[0].Rows.Count; i++)
                        {
                            if (sDocIds == string.Empty)
                                sDocIds = oDsTaskDetails.Tables[0].Rows[i]["IDOC_ID"].ToString();
                            else
                                sDocIds = sDocIds + "," + oDsTaskDetails.Tables[0].Rows[i]["IDOC_ID"].ToString();
                        }
                    }
                    else
                        throw new Exception(MsgManager.GetMessage("M_17292"));

                }
                DataSet ds = new DataSet();
                if (sDocIds.Length > 0)
                {
                    StringBuilder sbData = new StringBuilder();
                    // Same selection rule as ViewSpectre's query, but for association type 1: all
                    // AUTO_ATTACH = 0 links at the current revision, plus one highest-version
                    // auto-attached link across all listed documents.
                    sbData.Append("*,SELECT DIA.DOC_ID_ASSO,  DIA.DESCRIPTION, FI.ORIGINAL_F_NAME,DIA.ASSOC_PURPOSE,DIA.LINK_OBJECT_ID as IDOC_ID ");
                    sbData.Append(" ,DIA.LINK_OBJECT_INT_REV_NO,DIA.LINK_OBJECT_VER_NO,ISNULL(AUTO_ATTACH,0)as AUTO_ATTACH FROM DOC_INFO_ASSO DIA ");
                    sbData.Append(" INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DIA.FILE_ID  ");
                    sbData.Append(" LEFT JOIN DOC_INFO DI ON DIA.LINK_OBJECT_ID = DI .IDOC_ID WHERE LINK_OBJECT_ID in(" + sDocIds + ") ");
                    sbData.Append(" AND LINK_OBJECT_INT_REV_NO=DI.INT_REV_NO  AND ASSOCIATION_TYPE = 1 AND (DIA.DOC_ID_ASSO in (select top 1 DOC_ID_ASSO from DOC_INFO_ASSO ");
                    sbData.Append(" INNER JOIN DOC_INFO ON DOC_INFO.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID AND LINK_OBJECT_INT_REV_NO=DOC_INFO.INT_REV_NO ");
                    sbData.Append(" WHERE LINK_OBJECT_ID in(" + sDocIds + ")  AND ASSOCIATION_TYPE = 1 ");
                    sbData.Append(" and AUTO_ATTACH = 1 order by LINK_OBJECT_VER_NO desc)  OR DIA.DOC_ID_ASSO in ");
                    sbData.Append(" (select DOC_ID_ASSO from DOC_INFO_ASSO ");
                    sbData.Append(" INNER JOIN DOC_INFO ON DOC_INFO.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID AND LINK_OBJECT_INT_REV_NO=DOC_INFO.INT_REV_NO ");
                    sbData.Append(" WHERE LINK_OBJECT_ID in(" + sDocIds + ") AND ASSOCIATION_TYPE = 1 and AUTO_ATTACH = 0 ))");

                    string[] ssSql = new string[1] { sbData.ToString() };

                    iRetVal = oTools.GetData(oTools.Native, ssSql, ref ds, ref sErr);

                    if (iRetVal <= 0)
                        throw new Exception(sErr);

                }

                // An empty result raises M_17475, not the message ViewSpectre uses.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    throw new Exception(MsgManager.GetMessage("M_17475"));


                // To preview if there is only one record
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count == 1)
                {
                    int iDocAsso = -1;
                    DocumentTools oDocTools;
                    int.TryParse(ds.Tables[0].Rows[0]["DOC_ID_ASSO"].ToString(), out iDocAsso);
                    oDocTools = new DocumentTools(ref oTools);
                    // Lets use DocumentTools to do the same action as was done by DocList earlier
                    if (oDocTools.View_Associated(iDocAsso, ref sErr) != 1)
                        throw new ApplicationException(sErr);
                }

                // To show many records in a new dialog
                else if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 1)
                {
                    oDsTaskDetails.Tables[0].TableName = "DOCUMENTS";
                    // The association table is named COMMENTS here, so the dialog receives the
                    // DOCUMENTS and COMMENTS tables.
                    ds.Tables[0].TableName = "COMMENTS";
                    oDsTaskDetails.Merge(ds);
                    objSpectreViewer = new frmViewSpectre(ref oTools);
                    objSpectreViewer.oDsObjects = oDsTaskDetails;
                    objSpectreViewer.ShowDialog();
                }

                return iRetVal;

            }
            catch (Exception igem)
            {
                sErr = igem.Message;
                return iRetVal = -1;
            }
        }

        /// <summary>
        /// This function is used to Reload the Default Menu
        /// </summary>
        /// <param name="objMenu"></param>
        /// <param name="oCMenu"></param>
        /// <param name="sFormName"></param>
        /// <param name="sMenuName"></param>
        /// <param name="sProjectName"></param>
        /// <param name="iObject"></param>
        /// <param name="sLoginName"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int ReloadMenu(ref object[] objMenu, ref ContextMenuStrip oCMenu, string sFormName, string sMenuName, string sProjectName, int iObject, string sLoginName, ref string sErr)
        {
            // Finds the MENU_ID for the object, project, form and menu name, then loads the
            // visible items configured for the login, or the menu defaults when the login has
            // none. It rebuilds oCMenu in that order from the item objects captured in objMenu.
            // Returns 1 on success, -1 with sErr on failure, or GetData's own code if the item
            // query fails.
            int iRetVal = -1;
            int i = 0;
            string[] SQL = new string[1];
            DataSet dsMM = new DataSet("MENU_ITEMS");
            int iMenuID = 0;
            string sMenuid = string.Empty;
            object oCapValue = null;
            try
            {
                sErr = string.Empty;
                // A blank login name, after trimming, falls back to the session login, so callers
                // can pass string.Empty for the current user. A null name throws here and ends in
                // the catch with -1.
                if (sLoginName.Trim().Length == 0)
                    sLoginName = oTools.LoginName;

                // Text values go through CompileSQL and are sent as N'' literals. iObject is an
                // int and is appended as it is.
                SQL[0] = "SELECT MENU_ID from MENU_LIST where OBJECT=" + iObject.ToString() + " AND PROJECT= N'" + oTools.CompileSQL(sProjectName) + "' AND FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' AND MENU_NAME= N'" + oTools.CompileSQL(sMenuName) + "'";
                oTools.GetFieldValue(SQL[0].ToString(), ref sMenuid, ref sErr);
                iMenuID = oTools.ConvertToInt(sMenuid);

                //Issue resolved for SM_V1.1.0_TC1.3 - When the default menu is not configured , the system will go for invalid index reference if there happens to be provision for invalid menu id
                if (iMenuID <= 0)
                {
                    // Without a positive MENU_ID, the method stops with M_6125 before any menu
                    // item is touched.
                    sErr = MsgManager.GetMessage("M_6125");
                    return -1;
                }


                // IF EXISTS picks the source. If any MENU_CONFIG_ITEMS row exists for this menu
                // and login, only that login's rows are read; otherwise MENU_DEFAULT_ITEMS is
                // used. Both branches keep only VISIBLE = 1 rows sorted by POSITION. For example,
                // a login with custom rows for menu 12 never sees the defaults, even for items
                // missing from its own rows.
                SQL[0] = "*,IF EXISTS (SELECT TOP 1 * FROM MENU_CONFIG_ITEMS WHERE MENU_ID=" + iMenuID.ToString() + " AND LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName) + "') " +
                " SELECT MCI.MENU_ID,MCI.MENU_ITEM_NAME,MCI.MENU_CAPTION,MCI.POSITION,MCI.VISIBLE FROM MENU_CONFIG_ITEMS MCI " +
                "  WHERE MENU_ID=" + iMenuID.ToString() + " AND VISIBLE=1 AND MCI.LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName) + "' " +
                " ORDER BY VISIBLE DESC, POSITION ASC" +
                " ELSE  " +
                " SELECT MDI.MENU_ID,MDI.MENU_ITEM_NAME,MDI.MENU_CAPTION,MDI.POSITION, MDI.VISIBLE FROM MENU_DEFAULT_ITEMS MDI " +
                "   WHERE MENU_ID=" + iMenuID.ToString() + "  AND VISIBLE=1  ORDER BY VISIBLE DESC, POSITION ASC";

                iRetVal = oTools.GetData(oTools.Native, SQL, ref dsMM, ref sErr);

                // A failed item query returns its code unchanged and leaves the menu intact.
                if (iRetVal != 1)
                {
                    return iRetVal;
                }

                // On the first call objMenu is null and is filled with the menu's current items.
                // The caller keeps this array by ref and passes it back, so later reloads can
                // restore items that an earlier reload removed from oCMenu.
                if (objMenu == null)
                {
                    objMenu = new object[oCMenu.Items.Count];
                    for (int j = 0; j < oCMenu.Items.Count; j++)
                    {
                        objMenu[j] = (object)(oCMenu.Items[j]);
                    }
                }

                //Item Number is used to fetch the index from the Customized menu
                int iMenuItemNo = -1;
                string sSaveFilter = string.Empty;
                ToolStripMenuItem oToolStripMenuItem = new ToolStripMenuItem();
                ToolStripSeparator oToolStripSeparator = new ToolStripSeparator();

                // With no item rows, the menu is left as it is and the method still returns 1.
                if (dsMM != null && dsMM.Tables.Count > 0 && dsMM.Tables[0].Rows.Count > 0)
                {
                    // All items are removed, walking backward so the indexes stay valid, before
                    // they are re-added in row order.
                    for (i = oCMenu.Items.Count - 1; i >= 0; i--)
                    {
                        oCMenu.Items.Remove(oCMenu.Items[i]);
                    }

                    for (i = 0; i < dsMM.Tables[0].Rows.Count; i++)
                    {
                        // The row's captured item: by its name, or by its text without the mnemonic '&' as
                        // CorrectMenuPosition stores it in MENU_ITEM_NAME.
                        oCapValue = dsMM.Tables[0].Rows[i]["MENU_ITEM_NAME"].ToString();
                        // FindIndex gives the first captured item whose Name or mnemonic-free text
                        // equals MENU_ITEM_NAME. With no match it returns -1, the array access
                        // throws in both the try and the catch, and the outer catch returns -1
                        // after the menu has already been cleared.
                        iMenuItemNo = Array.FindIndex(objMenu, o => oCapValue.Equals(((ToolStripItem)o).Name)
                            || oCapValue.Equals(o.ToString().Replace("&", "")));

                        // A caption containing "Separator" only decides which cast is tried first.
                        // If the captured item is of the other type, the InvalidCastException
                        // sends it to the other cast, so each item goes back in as the type it
                        // really is.
                        if (dsMM.Tables[0].Rows[i]["MENU_CAPTION"].ToString().Contains("Separator"))
                        {
                            try
                            {
                                oCMenu.Items.Add((ToolStripSeparator)objMenu[iMenuItemNo]);
                            }
                            catch (Exception)
                            {
                                oCMenu.Items.Add((ToolStripMenuItem)objMenu[iMenuItemNo]);
                            }
                        }
                        else
                        {
                            try
                            {
                                oCMenu.Items.Add((ToolStripMenuItem)objMenu[iMenuItemNo]);
                            }
                            catch (Exception)
                            {
                                oCMenu.Items.Add((ToolStripSeparator)objMenu[iMenuItemNo]);
                            }
                        }
                    }
                }

                iRetVal = 1;

            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                iRetVal = -1;
            }

            return iRetVal;
        }

        /// <summary>
        /// Set the active group users data in the given dataset
        /// </summary>
        /// <param name="roDsGroupUser"></param>
        public void LoadActiveGroupUser(ref DataSet roDsGroupUser)
        {
            // Fills roDsGroupUser with one row per enabled user and group membership. ID is
            // LOGIN_ID, DISPLAY_NAME is the login name followed by the user name in parentheses,
            // and USER_GROUP_DESC is the group description prefixed with '+'. A user in two groups
            // appears twice, and rows are sorted by that prefixed description.
            string[] Fsql = new string[1];
            string sBuilderActUsers = string.Empty;

            try
            {
                Fsql[0] = "*, SELECT DISTINCT USER_MSTR.LOGIN_ID ID  ,USER_MSTR.LOGIN_NAME,USER_MSTR.USER_NAME,USER_MSTR.LOGIN_NAME +'('+ USER_MSTR.USER_NAME +')' AS\r\n                            DISPLAY_NAME,'+' +UGM.GROUP_DESC AS USER_GROUP_DESC   FROM USER_MSTR \r\n                            INNER JOIN USERS_IN_GROUP UIG ON UIG.LOGIN_NAME = USER_MSTR.LOGIN_NAME  \r\n                            INNER JOIN USER_GROUP_MSTR UGM ON UGM.GROUP_CODE= UIG.GROUP_CODE\r\n                            WHERE USER_MSTR.USERDISABLED =0 order by USER_GROUP_DESC ";

                // GetData's return code and error text stay inside the method. With no catch
                // block, exceptions reach the caller; the finally block only drops the local
                // array.
                oTools.GetData(oTools.Native, Fsql, ref roDsGroupUser, ref sBuilderActUsers);

            }
            finally
            {
                Fsql = null;
            }

        }

        /// <summary>
        ///  get the active users in the given dataset
        /// </summary>
        /// <param name="roDsActUsers"></param>
        public void LoadActiveUsers(ref DataSet roDsActUsers)
        {

            string[] Fsql = new string[1];
            StringBuilder sbSQL = new StringBuilder();
            string sBuilderActUsers = string.Empty;


            try
            {
                // The first half yields enabled users who belong to at least one group; for
                // example, login u1 with name N1 gives DISPLAY_NAME u1(N1). The second half yields
                // every group, with GROUP_CODE as ID, its description as LOGIN_NAME, '1' as
                // USER_NAME and '+' plus the description as DISPLAY_NAME. The LEFT OUTER JOIN
                // keeps groups that have no members.
                sbSQL.Append("*,SELECT ID, LOGIN_NAME,USER_NAME,DISPLAY_NAME from (SELECT DISTINCT USER_MSTR.LOGIN_ID ID  ,USER_MSTR.LOGIN_NAME,USER_MSTR.USER_NAME,USER_MSTR.LOGIN_NAME +'('+ USER_MSTR.USER_NAME +')' AS DISPLAY_NAME   FROM USER_MSTR INNER JOIN USERS_IN_GROUP ON");
                sbSQL.Append(" USERS_IN_GROUP.LOGIN_NAME = USER_MSTR.LOGIN_NAME  WHERE USER_MSTR.USERDISABLED =0 ");
                // UNION drops rows that are identical in all four columns. The outer ORDER BY
                // LOGIN_NAME sorts users and group descriptions together in one sequence rather
                // than in two blocks.
                sbSQL.Append(" UNION");
                sbSQL.Append(" SELECT DISTINCT GM.GROUP_CODE ID ,GM.GROUP_DESC LOGIN_NAME,'1' as USER_NAME, '+' +GM.GROUP_DESC  AS DISPLAY_NAME   FROM USER_GROUP_MSTR GM ");
                sbSQL.Append("LEFT OUTER JOIN USERS_IN_GROUP  ON USERS_IN_GROUP.GROUP_CODE = GM.GROUP_CODE)TBL ");
                sbSQL.Append(" order by LOGIN_NAME\t");

                Fsql[0] = sbSQL.ToString();
                // As in LoadActiveGroupUser, the return code and error text are not passed back,
                // so the filled dataset is the only result.
                oTools.GetData(oTools.Native, Fsql, ref roDsActUsers, ref sBuilderActUsers);

            }
            finally
            {
                Fsql = null;
                sbSQL = null;
            }

        }

        /// <summary>
        /// This function gets all the active users in GWS, only login name, user name  and login name with username
        /// </summary>
        /// <param name="roDsActUsers"></param>
        public void LoadActiveUser(ref DataSet roDsActUsers)
        {
            string[] Fsql = new string[1];
            StringBuilder sbSQL = new StringBuilder();
            string sBuilderActUsers = string.Empty;

            try
            {
                // Same list of enabled, grouped users as the first half of LoadActiveUsers, but
                // with no ID column and no group rows. DISTINCT collapses a user in several groups
                // into one row, sorted by login name.
                sbSQL.Append("*,SELECT DISTINCT USER_MSTR.LOGIN_NAME,USER_MSTR.USER_NAME,USER_MSTR.LOGIN_NAME +'('+ USER_MSTR.USER_NAME +')' AS DISPLAY_NAME   FROM USER_MSTR INNER JOIN USERS_IN_GROUP ON");
                sbSQL.Append(" USERS_IN_GROUP.LOGIN_NAME = USER_MSTR.LOGIN_NAME WHERE USER_MSTR.USERDISABLED =0 ");
                sbSQL.Append(" ORDER BY USER_MSTR.LOGIN_NAME");

                Fsql[0] = sbSQL.ToString();
                oTools.GetData(oTools.Native, Fsql, ref roDsActUsers, ref sBuilderActUsers);

            }
            finally
            {
                Fsql = null;
                sbSQL = null;
            }

        }

        /// <summary>
        /// To Fetch Document Preview window status from the DB
        /// </summary>
        /// <param name="iFileID"></param>
        /// <returns></returns>
        public int GetViewsPreviewPaneStatus(int iFileID, ref string sErr)
        {
            // -1 is the result when the query throws or WS_VIEWS has no row for the file.
            int iRetValue = -1;
            string[] sFileNameArg = null;
            DataSet dsFileDetails = null;
            try
            {
                sFileNameArg = new string[1];
                dsFileDetails = new DataSet();
                sFileNameArg[0] = "*, SELECT PREVIEW_PANE_ENABLED FROM WS_VIEWS WHERE FILE_ID=" + iFileID.ToString();
                // A non-1 return counts as an error only if sErr has text. Otherwise the method
                // goes on and inspects whatever dataset came back.
                if (oTools.GetData(oTools.Native, sFileNameArg, ref dsFileDetails, ref sErr) != 1)
                {
                    if (sErr.Length > 0)
                        throw new ApplicationException(sErr);
                }

                if (dsFileDetails != null && dsFileDetails.Tables.Count > 0 && dsFileDetails.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read. TryParse sets iRetValue to 0 when the text is
                    // not an integer, so a NULL column, whose ToString() is empty, yields 0 rather
                    // than -1.
                    int.TryParse(dsFileDetails.Tables[0].Rows[0]["PREVIEW_PANE_ENABLED"].ToString(), out iRetValue);
                }
            }
            catch (Exception exp)
            {
                // The exception message goes to sErr, and iRetValue keeps its last value, which is
                // -1 if the parse was never reached.
                sErr = exp.Message;
            }
            finally
            {
                sFileNameArg = null;
                dsFileDetails = null;
            }

            return iRetValue;
        }

        /// <summary>
        /// This function gets the dependent documents, i.e. to tell 
        /// If a Document-Type is delated/modified to which Records to be deleted or modified accordingly.
        /// </summary>
        /// <param name="viDocID"></param>
        /// <param name="oDsDependent"></param>
        /// <param name="sErr"></param>
        public void GetDependentFiles(int viDocID, ref DataSet oDsDependent, ref string sErr)
        {
            // Looks up the document's current INT_REV_NO, then runs GENEALOGY_DOCS with
            // 'CHILDREN', the document id and that revision, leaving the rows in oDsDependent.
            int iRetVal = -1;
            int iIntRevNo = -1;
            string[] ssQuery = new string[1];
            DataSet ds = null;

            try
            {

                ssQuery[0] = "*,SELECT [INT_REV_NO] FROM DOC_INFO where [IDOC_ID]=" + viDocID.ToString();
                if (oTools.GetData(oTools.Native, ssQuery, ref ds, ref sErr) != 1)
                {
                    if (sErr.Length > 0)
                        throw new ApplicationException(sErr);
                }
                // Without a DOC_INFO row the revision stays -1, and an unparseable value becomes
                // 0. Either way the second call still runs with that number.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(ds.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iIntRevNo);
                }

                // For example, document 42 at revision 3 produces the text "*, GENEALOGY_DOCS
                // 'CHILDREN', 42, 3".
                ssQuery[0] = "*, GENEALOGY_DOCS 'CHILDREN', " + viDocID.ToString() + ", " + iIntRevNo.ToString();
                iRetVal = oTools.GetData(oTools.Native, ssQuery, ref oDsDependent, ref sErr);
                // A failed second call is shown to the user as a warning box titled with the
                // application name. The method then returns with sErr still holding GetData's
                // message.
                if (iRetVal != 1)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception exp)
            {
                // Exceptions set sErr and are written to the error log. A failure while logging is
                // swallowed, so the caller still gets sErr.
                sErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                    // to suppress exceptions in the errorlog 
                }
            }
        }

    }
}

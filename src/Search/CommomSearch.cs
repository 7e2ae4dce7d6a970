using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Search
{
    /// <summary>
    /// The suite's master-list pickers. Each Get_ method lists the rows of one master table in a picker with a
    /// filter box and hands the picked rows back in the DataSet the caller passes (left alone on Cancel).
    /// DialogResult tells OK from Cancel. A method returns 1, or -1 with the error text when the list can't be read.
    /// bForMultySearch turns on ticking several rows; sSelectedCodesIDs (ids) or sSelectedCodes (codes joined with
    /// "#ENT#") name the rows ticked when the picker opens.
    /// </summary>
    public class CommomSearch
    {
        /// <summary>The list whose search texts FillSearchCombo / SaveSearchCombo keep.</summary>
        public enum SearhModule
        {
            MasterCalendar = 1
        }

        private Tools oTools;
        private const string UsersSql = "SELECT USER_ID, LOGIN_NAME, USER_NAME FROM USER_MSTR WHERE COALESCE(USERDISABLED, 0) = 0 ORDER BY LOGIN_NAME";

        public DialogResult DialogResult = DialogResult.None;
        public bool bForMultySearch = false;
        public bool bFromPersonalFolder = false;
        public bool bShowAllGen = false;
        public bool bFromUserAssignPjt = false;
        public bool bIsProjectSelected = false;
        public string sSelectedCodesIDs = string.Empty;
        public string sSelectedCodes = string.Empty;
        public int iCalledFromDocSearch = 0;
        public int iEnableOriginAdministration = 0;
        public int Category = -1;
        public DataSet oDsCRcategory = null;

        public CommomSearch(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Opens the picker on the rows of sSql. On OK roDs gets one table of the picked rows. bMulti ticks the
        /// rows whose sKeyColumn is in saPicked; sCheck names the check column.
        /// </summary>
        private int Pick(string sTitle, string sSql, object[] oaValues, bool bMulti, string sKeyColumn, IEnumerable<string> saPicked,
            ref DataSet roDs, ref string rsErr, IWin32Window oOwner = null, string sCheck = "ICHK", bool bAllRows = false)
        {
            try
            {
                DataTable oDt = oTools.Query(sSql, oaValues ?? new object[0]);
                using (frmSearchList oForm = new frmSearchList(sTitle))
                {
                    oForm.oList.Bind(oDt, bMulti, sCheck, sKeyColumn, saPicked);
                    DialogResult = oForm.ShowDialog(oOwner);
                    if (DialogResult == DialogResult.OK)
                    {
                        DataTable oDtPicked = oForm.oList.Picked();
                        roDs = new DataSet();
                        roDs.Tables.Add(bAllRows ? oForm.oList.oDtList.Copy() : oDtPicked);
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "Pick", "CommomSearch", "Search");
                return -1;
            }
        }

        private int Pick(string sTitle, string sSql, string sKeyColumn, ref DataSet roDs, ref string rsErr)
        {
            return Pick(sTitle, sSql, null, bForMultySearch, sKeyColumn, PickList.Split(sSelectedCodesIDs), ref roDs, ref rsErr);
        }

        private static string Join(DataSet oDs, string sColumn)
        {
            return oDs == null || oDs.Tables.Count == 0 ? string.Empty : string.Join(",", oDs.Tables[0].AsEnumerable().Select(r => Convert.ToString(r[sColumn])));
        }

        // Projects ---------------------------------------------------------------------------------------------
        private const string OrdersSql = "SELECT ORDER_ID, ORDER_NO, ORDER_DESCRIPTION FROM ORDER_MASTER ORDER BY ORDER_NO";

        /// <summary>Picks projects (ORDER_ID, ORDER_NO); sSelectedIDs are ticked when bMultiple.</summary>
        public int Get_Order(ref DataSet roDs, bool bAllOrders, ref string rsErr, string sSelectedIDs, bool bMultiple)
        {
            return Pick("Projects", OrdersSql, null, bMultiple, "ORDER_ID", PickList.Split(sSelectedIDs), ref roDs, ref rsErr);
        }

        /// <summary>
        /// Picks the projects of a user: the ids in rsProjects open ticked; roDs gets the ticked rows,
        /// rbExistingNotChecked tells whether one of rsProjects was unticked, and bIsProjectSelected that OK was pressed.
        /// </summary>
        public int Get_Order(ref DataSet roDs, ref string rsProjects, ref bool rbExistingNotChecked, ref string rsErr, bool bMultiple, bool bAllOrders)
        {
            string[] saExisting = PickList.Split(rsProjects);
            int iRet = Pick("Projects", OrdersSql, null, bMultiple, "ORDER_ID", saExisting, ref roDs, ref rsErr);
            if (iRet == 1 && DialogResult == DialogResult.OK)
            {
                bIsProjectSelected = true;
                HashSet<string> oPicked = new HashSet<string>(Join(roDs, "ORDER_ID").Split(','));
                rbExistingNotChecked = saExisting.Any(s => !oPicked.Contains(s.Trim()));
            }
            return iRet;
        }

        public int Get_OrderType(ref DataSet roDs, ref string rsErr)
        {
            string sIDs = string.Empty;
            return Get_OrderType(ref roDs, ref sIDs, ref rsErr, false);
        }

        /// <summary>Picks project types (ORDER_TYPE_ID, ORDER_TYPE_DESC); rsSelectedIDs in and out as an id list.</summary>
        public int Get_OrderType(ref DataSet roDs, ref string rsSelectedIDs, ref string rsErr, bool bMultiple)
        {
            int iRet = Pick("Project types", "SELECT ORDER_TYPE_ID, ORDER_TYPE_DESC FROM ORDER_TYPE_MSTR ORDER BY ORDER_TYPE_DESC", null,
                bMultiple, "ORDER_TYPE_ID", PickList.Split(rsSelectedIDs), ref roDs, ref rsErr);
            if (iRet == 1 && DialogResult == DialogResult.OK) rsSelectedIDs = Join(roDs, "ORDER_TYPE_ID");
            return iRet;
        }

        /// <summary>Picks areas of the projects (ORD_AREA_ID, AREA_CODE).</summary>
        public int Get_ProjectArea(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Project areas", "SELECT OA.ORD_AREA_ID, OA.AREA_CODE, OA.AREA_DESC, OM.ORDER_NO FROM ORDER_AREA OA "
                + "LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = OA.ORDER_ID ORDER BY OA.AREA_CODE", "ORD_AREA_ID", ref roDs, ref rsErr);
        }

        /// <summary>Picks project engineers / managers: users (USER_ID, LOGIN_NAME).</summary>
        public int Get_PE(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Users", UsersSql, "USER_ID", ref roDs, ref rsErr);
        }

        // Users ------------------------------------------------------------------------------------------------
        /// <summary>Picks users (USER_ID, LOGIN_NAME, USER_NAME).</summary>
        public int Get_GroupUsers(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Users", UsersSql, "USER_ID", ref roDs, ref rsErr);
        }

        /// <summary>
        /// Edits a list of users (Tables[0] of roDs, with LOGIN_NAME): the listed users open ticked. Each row gets
        /// ROW_STATUS "O" (kept), "D" (unticked) or, for a newly ticked user, a new row "A". Cancel marks all "O".
        /// </summary>
        public int Get_SelectUsers(ref DataSet roDs, ref string rsErr, bool bSingleUser, DataSet oDsExcludeUsers)
        {
            try
            {
                if (roDs == null) roDs = new DataSet();
                if (roDs.Tables.Count == 0) roDs.Tables.Add();
                DataTable oDtUsers = roDs.Tables[0];
                if (!oDtUsers.Columns.Contains("LOGIN_NAME")) oDtUsers.Columns.Add("LOGIN_NAME", typeof(string));
                if (!oDtUsers.Columns.Contains("USER_NAME")) oDtUsers.Columns.Add("USER_NAME", typeof(string));
                if (!oDtUsers.Columns.Contains("ROW_STATUS")) oDtUsers.Columns.Add("ROW_STATUS", typeof(string));
                List<string> saCurrent = oDtUsers.AsEnumerable().Select(r => Convert.ToString(r["LOGIN_NAME"])).ToList();
                DataTable oDtAll = oTools.Query(UsersSql);
                if (oDsExcludeUsers != null && oDsExcludeUsers.Tables.Count > 0 && oDsExcludeUsers.Tables[0].Columns.Contains("LOGIN_NAME"))
                {
                    HashSet<string> oExclude = new HashSet<string>(oDsExcludeUsers.Tables[0].AsEnumerable().Select(r => Convert.ToString(r["LOGIN_NAME"])), StringComparer.OrdinalIgnoreCase);
                    foreach (DataRow oRow in oDtAll.Select().Where(r => oExclude.Contains(Convert.ToString(r["LOGIN_NAME"])))) oDtAll.Rows.Remove(oRow);
                }
                HashSet<string> oPicked = null;
                using (frmSearchList oForm = new frmSearchList("Users"))
                {
                    oForm.oList.Bind(oDtAll, !bSingleUser, "ICHK", "LOGIN_NAME", saCurrent, "USER_ID");
                    DialogResult = oForm.ShowDialog();
                    if (DialogResult == DialogResult.OK)
                        oPicked = new HashSet<string>(oForm.oList.Picked().AsEnumerable().Select(r => Convert.ToString(r["LOGIN_NAME"])), StringComparer.OrdinalIgnoreCase);
                }
                foreach (DataRow oRow in oDtUsers.Rows)
                    oRow["ROW_STATUS"] = oPicked == null || oPicked.Contains(Convert.ToString(oRow["LOGIN_NAME"])) ? "O" : "D";
                if (oPicked != null)
                {
                    HashSet<string> oCurrent = new HashSet<string>(saCurrent, StringComparer.OrdinalIgnoreCase);
                    foreach (DataRow oUser in oDtAll.Rows)
                    {
                        string sLogin = Convert.ToString(oUser["LOGIN_NAME"]);
                        if (!oPicked.Contains(sLogin) || oCurrent.Contains(sLogin)) continue;
                        DataRow oNew = oDtUsers.NewRow();
                        oNew["LOGIN_NAME"] = sLogin;
                        oNew["USER_NAME"] = oUser["USER_NAME"];
                        oNew["ROW_STATUS"] = "A";
                        oDtUsers.Rows.Add(oNew);
                    }
                }
                roDs.AcceptChanges();
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "Get_SelectUsers", "CommomSearch", "Search");
                return -1;
            }
        }

        // Origins ----------------------------------------------------------------------------------------------
        /// <summary>Picks customers (ORIGIN_ID, CUSTOMER_CODE, NAME).</summary>
        public int Get_Customer(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Customers", "SELECT ORIGIN_ID, CUSTOMER_CODE, NAME FROM CUSTOMER_MSTR ORDER BY CUSTOMER_CODE", "ORIGIN_ID", ref roDs, ref rsErr);
        }

        /// <summary>Picks vendors (ORIGIN_ID, VENDOR_CODE, VENDOR_NAME).</summary>
        public int Get_Vendor(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Vendors", "SELECT ORIGIN_ID, VENDOR_CODE, VENDOR_NAME FROM VENDOR_HDR_MST ORDER BY VENDOR_CODE", "ORIGIN_ID", ref roDs, ref rsErr);
        }

        /// <summary>Picks other units (ORIGIN_ID, OTHER_UNIT_CODE, OTHER_UNIT_NAME).</summary>
        public int Get_OtherUnit(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Other units", "SELECT ORIGIN_ID, OTHER_UNIT_CODE, OTHER_UNIT_NAME FROM OTHUNIT_HDR_MSTR ORDER BY OTHER_UNIT_CODE", "ORIGIN_ID", ref roDs, ref rsErr);
        }

        /// <summary>Picks disciplines (ORIGIN_ID, DISPLN_CODE, DISPLN_NAME).</summary>
        public int Get_Discipline(ref DataSet roDs, int iTable, ref string rsErr)
        {
            return Pick("Disciplines", "SELECT ORIGIN_ID, DISPLN_CODE, DISPLN_NAME FROM DISCIPLINE_MSTR ORDER BY DISPLN_CODE", "ORIGIN_ID", ref roDs, ref rsErr);
        }

        /// <summary>Picks a document origin type (ID, CODE, DESCR).</summary>
        public int Get_OriginType(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Origin types", "SELECT ID, CODE, DESCR FROM DOC_ORG_MSTR ORDER BY ID", "ID", ref roDs, ref rsErr);
        }

        // Other masters ----------------------------------------------------------------------------------------
        /// <summary>Picks an approval request code (APR_REQ_CODE, APR_REQ_DESC).</summary>
        public int Get_ApprovalRequest(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Approval request codes", "SELECT APR_REQ_CODE, APR_REQ_DESC FROM DOC_APR_REQ_CODES_MSTR ORDER BY APR_REQ_CODE", "APR_REQ_CODE", ref roDs, ref rsErr);
        }

        /// <summary>Picks association purposes (PURPOSE_ID, ASSOC_PURPOSE).</summary>
        public int Get_AssocPurpose(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Association purposes", "SELECT PURPOSE_ID, ASSOC_PURPOSE FROM ASSOCIATION_PURPOSE ORDER BY ASSOC_PURPOSE", "PURPOSE_ID", ref roDs, ref rsErr);
        }

        public int Get_TransType(ref DataSet roDs, ref string rsErr)
        {
            string sIDs = string.Empty;
            return Get_TransType(ref roDs, ref sIDs, ref rsErr, false, string.Empty);
        }

        /// <summary>Picks transmittal types (TRANS_TYPE_ID, TRANS_CODE); rsSelectedIDs in and out as an id list.</summary>
        public int Get_TransType(ref DataSet roDs, ref string rsSelectedIDs, ref string rsErr, bool bMultiple, string sOrderID)
        {
            int iRet = Pick("Transmittal types", "SELECT TRANS_TYPE_ID, TRANS_CODE, TRANS_DESC FROM TRANSMITTAL_TYPE_MSTR ORDER BY TRANS_CODE", null,
                bMultiple, "TRANS_TYPE_ID", PickList.Split(rsSelectedIDs), ref roDs, ref rsErr);
            if (iRet == 1 && DialogResult == DialogResult.OK) rsSelectedIDs = Join(roDs, "TRANS_TYPE_ID");
            return iRet;
        }

        /// <summary>Picks life-cycle statuses (STATUS_CODE, STATUS_DESC); sSelectedCodes holds the ticked codes.</summary>
        public int Get_LifeCycleStatus(int iOrderID, int iObject, int iStatusID, ref DataSet roDs, ref string rsErr, bool bMultiple)
        {
            return Pick("Life cycle statuses", "SELECT STATUS_CODE, STATUS_DESC FROM LIFECYCLE_STATUS_MASTER ORDER BY STATUS_CODE", null,
                bMultiple, "STATUS_CODE", PickList.Split(sSelectedCodes, "#ENT#"), ref roDs, ref rsErr);
        }

        /// <summary>Picks part groups (GROUP_ID, GROUP_CODE, GROUP_DESC).</summary>
        public int Get_Part_Group(ref DataSet roDs, ref string rsErr)
        {
            return Pick("Part groups", "SELECT GROUP_ID, GROUP_CODE, GROUP_DESC FROM PART_GROUP_MSTR ORDER BY GROUP_CODE", "GROUP_ID", ref roDs, ref rsErr);
        }

        /// <summary>Picks a part type (PART_TYPE_CODE, PART_TYPE_DESC).</summary>
        public int GetPartType(ref DataSet roDs)
        {
            string sErr = string.Empty;
            return Pick("Part types", "SELECT PART_TYPE_CODE, PART_TYPE_DESC FROM PART_TYPE_MASTER ORDER BY PART_TYPE_CODE", "PART_TYPE_CODE", ref roDs, ref sErr);
        }

        /// <summary>
        /// Picks change-request categories. Single: the pick in riCategoryID / rsCategoryDesc. oDsCRcategory holds
        /// the list with its ICHK flags (multi-select) or the picked row.
        /// </summary>
        public int Get_CRCategory(ref int riCategoryID, ref string rsCategoryDesc, ref string rsErr)
        {
            DataSet oDs = null;
            int iRet = Pick("Change request categories", "SELECT CATEGORY_ID, CATEGORY_DESCR FROM CR_CATEGORY_MSTR ORDER BY CATEGORY_DESCR", null,
                bForMultySearch, "CATEGORY_ID", PickList.Split(sSelectedCodesIDs), ref oDs, ref rsErr, null, "ICHK", bForMultySearch);
            if (iRet == 1 && DialogResult == DialogResult.OK)
            {
                oDsCRcategory = oDs;
                if (!bForMultySearch && oDs.Tables[0].Rows.Count > 0)
                {
                    riCategoryID = Convert.ToInt32(oDs.Tables[0].Rows[0]["CATEGORY_ID"]);
                    rsCategoryDesc = Convert.ToString(oDs.Tables[0].Rows[0]["CATEGORY_DESCR"]);
                }
            }
            return iRet;
        }

        /// <summary>
        /// Picks a genealogy of the object kind: riGenoKey, rsGenealogyString and roDt (GENO_KEY, GENEALOGY_STRING,
        /// GEN_STR_DISP_STYLE_CODE, ...) get the pick. Only the lowest levels are offered unless bShowAllGen.
        /// </summary>
        public int Get_Genealogy(Enumerators.Objects eObject, bool bForTask, ref int riGenoKey, ref string rsGenealogyString, ref DataTable roDt, ref string rsErr)
        {
            DataSet oDs = null;
            string sSql = "SELECT G.GENO_KEY, G.GENEALOGY_STRING, G.GEN_STR_DISP_STYLE_CODE, G.LEVEL_DESCRIPTION FROM GENEALOGY G WHERE G.OBJECT = @p0"
                + (bShowAllGen ? "" : " AND NOT EXISTS (SELECT 1 FROM GENEALOGY C WHERE C.PARENT_GENO_KEY = G.GENO_KEY)") + " ORDER BY G.GENEALOGY_STRING";
            int iRet = Pick("Genealogy", sSql, new object[] { (int)eObject }, false, "GENO_KEY", new[] { riGenoKey.ToString() }, ref oDs, ref rsErr);
            if (iRet == 1 && DialogResult == DialogResult.OK)
            {
                roDt = oDs.Tables[0];
                if (roDt.Rows.Count > 0)
                {
                    riGenoKey = Convert.ToInt32(roDt.Rows[0]["GENO_KEY"]);
                    rsGenealogyString = Convert.ToString(roDt.Rows[0]["GENEALOGY_STRING"]);
                }
            }
            return iRet;
        }

        // Servers ----------------------------------------------------------------------------------------------
        public int Get_Servers(ref DataSet roDs, Form oOwner, ref string rsErr)
        {
            return Get_Servers(ref roDs, oOwner, -1, ref rsErr);
        }

        /// <summary>Picks a server (SERVER_ID, SERVER_DESC) of SERVER_MST; iServerID opens current.</summary>
        public int Get_Servers(ref DataSet roDs, Form oOwner, int iServerID, ref string rsErr)
        {
            return Pick("Servers", "SELECT SERVER_ID, SERVER_DESC FROM SERVER_MST WHERE COALESCE(DISABLED, 0) = 0 ORDER BY SERVER_DESC", null,
                false, "SERVER_ID", new[] { iServerID.ToString() }, ref roDs, ref rsErr, oOwner);
        }

        // Search texts -----------------------------------------------------------------------------------------
        /// <summary>Fills the combo's list with the user's last search texts of the module.</summary>
        public void FillSearchCombo(ToolStripComboBox oCombo, SearhModule eModule)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT SEARCH_TEXT FROM SEARCH_COMBO_HISTORY WHERE LOGIN_NAME = @p0 AND MODULE_ID = @p1 ORDER BY LAST_USED_ON DESC LIMIT 10",
                    oTools.LoginName, (int)eModule);
                oCombo.Items.Clear();
                foreach (DataRow oRow in oDt.Rows) oCombo.Items.Add(Convert.ToString(oRow["SEARCH_TEXT"]));
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "FillSearchCombo", "CommomSearch", "Search");
            }
        }

        /// <summary>Keeps the combo's text as the user's latest search text of the module, and refills the list.</summary>
        public void SaveSearchCombo(ToolStripComboBox oCombo, SearhModule eModule)
        {
            string sText = oCombo.Text.Trim();
            try
            {
                if (sText.Length > 0)
                {
                    if (oTools.Execute("UPDATE SEARCH_COMBO_HISTORY SET LAST_USED_ON = LOCALTIMESTAMP WHERE LOGIN_NAME = @p0 AND MODULE_ID = @p1 AND SEARCH_TEXT = @p2",
                        oTools.LoginName, (int)eModule, sText) == 0)
                        oTools.Execute("INSERT INTO SEARCH_COMBO_HISTORY (LOGIN_NAME, MODULE_ID, SEARCH_TEXT, LAST_USED_ON) VALUES (@p0, @p1, @p2, LOCALTIMESTAMP)",
                            oTools.LoginName, (int)eModule, sText);
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "SaveSearchCombo", "CommomSearch", "Search");
            }
            FillSearchCombo(oCombo, eModule);
            oCombo.Text = sText;
        }
    }
}

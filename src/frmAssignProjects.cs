/*
 * Shows the projects assigned to one login in a grid and lets the user add or remove assignments.
 * Data is read straight from the database into oDsProjects, while every change is posted to the
 * Master/UpdateUser web API; if the reply carries an empty token, the code logs in again and
 * retries once. After a change, the grid is reloaded from the database. oDsProjects is shared by
 * all handlers, and btnAdd_Click swaps it for search results for a while. Only the three-argument
 * constructor sets oTools, which every handler uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using WMsg;
using DevExpress.XtraGrid.Views.Base;
using Nucleus_GateWay;
using Nucleus_GateWay.Masters;
using Search;

namespace Utilities
{
    public partial class frmAssignProjects : Form
    {
        /// <summary>
        /// Supplies data access, the API token, user ids, the application name and error logging.
        /// Only the three-argument constructor assigns it.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// When true, Load disables Add and Remove so the grid is view-only.
        /// </summary>
        private bool bIsUserInfoOnly = false;
        /// <summary>
        /// The login whose assignments are listed and changed. Edit-permission checks in
        /// btnRemove_Click use the signed-in user, oTools.LoginName, instead.
        /// </summary>
        private string sLoginName = string.Empty;
        /// <summary>
        /// Table 0 backs the grid with columns ICHK, ORDER_ID, ORDER_NO and ORDER_DESCRIPTION.
        /// During btnAdd_Click it holds the search result until the grid is reloaded or the saved
        /// copy is restored.
        /// </summary>
        private DataSet oDsProjects = new DataSet();

        /// <summary>
        /// Leaves oTools null, so the handlers below need the other constructor.
        /// </summary>
        public frmAssignProjects()
        {
            InitializeComponent();
        }

        /// <summary>
        /// rsTools is passed by ref, but only the reference is stored. Changes made later through
        /// oTools are seen by the caller's object.
        /// </summary>
        public frmAssignProjects(ref Shared.Tools rsTools, bool bIsUserInfo, string sLogin)
        {
            InitializeComponent();
            oTools = rsTools;
            bIsUserInfoOnly = bIsUserInfo;
            sLoginName = sLogin;
        }

        /// <summary>
        /// The grid is filled first and the buttons are disabled afterwards, so a view-only form
        /// still lists the projects. Exceptions are swallowed here.
        /// </summary>
        private void frmAssignProjects_Load(object sender, EventArgs e)
        {
            try
            {
                showAssignedProject();
                if (bIsUserInfoOnly)
                {
                    btnAdd.Enabled = false;
                    btnRemove.Enabled = false;
                }
            }
            catch
            { }
        }

        #region Functions
        /// <summary>
        /// Reloads the assigned projects for sLoginName in start-date order and binds table 0's
        /// DefaultView. If GetData returns -1, the method returns without rebinding, so the grid
        /// keeps its earlier data.
        /// </summary>
        private void showAssignedProject()
        {
            string sErrorMsg = string.Empty, sSql = string.Empty;
            string[] sAryQry = new string[1];
            int iRet = -1;
            try
            {
                
                // ICHK is selected as a constant 0, so every row starts with its check box
                // cleared. The check editor maps 1 to checked and 0 to unchecked.
                sAryQry[0] = "*,SELECT 0 AS ICHK, OM.ORDER_ID,OM.ORDER_NO,OM.ORDER_DESCRIPTION FROM ORDER_MASTER OM " +
                    "INNER JOIN ORDER_RESOURCES ORS ON OM.ORDER_ID=ors.ORDER_ID WHERE ORS.LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName) + "' ORDER BY OM.START_DATE";
                // GetData fills oDsProjects through the ref parameter and reports failure as -1
                // together with sErrorMsg.
                iRet = oTools.GetData(oTools.Native, sAryQry, ref oDsProjects, ref sErrorMsg);
                if (iRet == -1) return;

                if (oDsProjects != null && oDsProjects.Tables.Count > 0)
                {
                    grdProjects.DataSource = oDsProjects.Tables[0].DefaultView;
                }
            }
            catch (Exception Ex)
            {
                // The message is shown before logging. A failure while logging is ignored so that
                // it cannot escape the handler.
                MessageBox.Show(Ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "showAssignedProject", this.Name, "Masters");
                }
                catch { }
            }
        }

        #endregion

        /// <summary>
        /// Sets ICHK to 1 or 0 on every row to match the box, then commits the edits with
        /// AcceptChanges and repaints the grid. Removal works from the grid's selected rows, not
        /// from ICHK.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (oDsProjects != null && oDsProjects.Tables.Count > 0
                    && oDsProjects.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsProjects.Tables[0].Rows.Count; i++)
                    {
                        oDsProjects.Tables[0].Rows[i]["ICHK"] = (chkSelectAll.Checked ? 1 : 0);
                    }
                    oDsProjects.AcceptChanges();
                    grdProjects.RefreshDataSource();
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "chkSelectAll_CheckedChanged", this.Name, "Masters");
                }
                catch { }
            }
        }

        /// <summary>
        /// Closes without posting anything.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Assigns new projects. It builds a comma list of the ORDER_IDs already shown, opens the
        /// order search with that list, then sends only the chosen projects that were not already
        /// assigned, each with OPERATION_ID 0. If the search yields nothing, or nothing new
        /// remains, oDsProjects is restored from the saved copy.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            bool isExistingNotChecked = false;
            string sErrorMsg = string.Empty, sProjects = string.Empty, sErr = string.Empty, sSql = string.Empty;
            string[] sAryQry;
            DataSet dsExtraData = new DataSet();
            DataSet dsUserDet = new DataSet();
            ArrayList arrProjects = new ArrayList();
            int iRet = -1, iCheck = -1, iIndex = 0;
            List<int> projectIdList = null;
            List<int> unCheckedProjectList = null;
            List<int> insertProjectList = null;
            try
            {
                if (oDsProjects != null && oDsProjects.Tables.Count > 0
                    && oDsProjects.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsProjects.Tables[0].Rows.Count; i++)
                    {
                        // Puts commas only between ids. For example, rows 5 and 9 give "5,9", and
                        // an empty grid gives "".
                        if (sProjects.Length > 0) sProjects += ",";
                        sProjects += oDsProjects.Tables[0].Rows[i]["ORDER_ID"].ToString();
                    }
                }
                // Keeps a copy so the current assignments can be put back if the search returns
                // nothing usable.
                DataSet dsTemp1 = oDsProjects.Copy();
                oDsProjects = new DataSet();
                Search.CommomSearch oComSearch = new Search.CommomSearch(ref oTools);
                oComSearch.bFromUserAssignPjt = true;
                // Get_Order receives oDsProjects and sProjects by ref and may replace both. A
                // negative return is turned into an exception, which the catch below shows and
                // logs.
                if (oComSearch.Get_Order(ref oDsProjects, ref sProjects, ref isExistingNotChecked, ref sErrorMsg, true, true) < 0)
                    throw new Exception(sErrorMsg);

                cProject oProject = new Nucleus_GateWay.cProject(ref oTools);

                // The single operation id 2 is passed to GetSchemaUpdateProject, which fills
                // dsExtraData with the tables filled below.
                int[] OperationID = new int[1];
                OperationID[0] = 2;
                oProject.GetSchemaUpdateProject(ref dsExtraData, OperationID, ref sErrorMsg);

                // Goes on when the search returned rows, or when the search object reports that a
                // project was selected.
                if ((oDsProjects != null && oDsProjects.Tables.Count > 0 && oDsProjects.Tables[0].Rows.Count > 0) || oComSearch.bIsProjectSelected)
                {
                    sAryQry = new string[1];
                    sAryQry[0] = "*,SELECT GROUP_CODE FROM USERS_IN_GROUP WHERE LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName) + "'";
                    iRet = oTools.GetData(oTools.Native, sAryQry, ref dsUserDet, ref sErrorMsg);

                    

                    // Works out which ids in sProjects are missing from the search result. For
                    // example, sProjects "5,9,12" with a search result of 9 gives an insert list
                    // of 5 and 12.
                    if (sProjects.Length > 0)
                    {
                        string sOrders = string.Empty;
                        projectIdList = new List<int>();
                        unCheckedProjectList = new List<int>();
                        insertProjectList = new List<int>();
                        // int.Parse throws on any entry that is not a number, including the empty
                        // piece produced by a trailing comma, and the catch block handles it.
                        projectIdList = sProjects.Split(',').Select(int.Parse).ToList();
                        // Field<int> requires ORDER_ID to be typed int in the search result, or it
                        // throws InvalidCastException.
                        if (oDsProjects != null && oDsProjects.Tables.Count > 0 && oDsProjects.Tables[0].Rows.Count > 0) unCheckedProjectList = oDsProjects.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")).ToList();

                        // Except returns distinct ids in their first-seen order, so a duplicated
                        // id yields one row.
                        insertProjectList = projectIdList.Except(unCheckedProjectList).ToList();

                        sOrders = string.Join(",", insertProjectList);
                        if (insertProjectList.Count > 0)
                        {
                            // Each id gets a matching pair of rows, one in INPUT_MAIN and one in
                            // REMOVE_ORDER_RESOURCES, sharing a PROCESS_ID numbered from 1.
                            for (int itbl = 0; itbl < insertProjectList.Count; itbl++)
                            {
                                DataRow dr = dsExtraData.Tables["INPUT_MAIN"].NewRow();
                                dr["PROCESS_ID"] = itbl + 1;
                                dr["ORDER_ID"] = insertProjectList[itbl];
                                dsExtraData.Tables["INPUT_MAIN"].Rows.Add(dr);

                                DataRow dr1 = dsExtraData.Tables["REMOVE_ORDER_RESOURCES"].NewRow();
                                dr1["PROCESS_ID"] = itbl + 1;
                                dr1["LOGIN_NAME"] = sLoginName;
                                dsExtraData.Tables["REMOVE_ORDER_RESOURCES"].Rows.Add(dr1);
                            }
                        }
                    }

                    cWebAPI objwebAPI = new cWebAPI(ref oTools);
                    Nucleus_GateWay.Masters.UserRequest request = new Nucleus_GateWay.Masters.UserRequest();
                    Nucleus_GateWay.Masters.User user = new Nucleus_GateWay.Masters.User();
                    Nucleus_GateWay.Utilities.ProcessResponse response = new Nucleus_GateWay.Utilities.ProcessResponse();
                    OriginMaster orignmaster = new OriginMaster();

                    // Drops every search row whose project is already assigned, so only new ones
                    // go to the API. For example, assigned 5 and 9 with search rows 9 and 14
                    // leaves 14.
                    if (oDsProjects != null && oDsProjects.Tables.Count > 0 && oDsProjects.Tables[0].Rows.Count > 0)
                    {
                        if (projectIdList != null)
                        {
                            for (int i = 0; i < projectIdList.Count; i++)
                            {
                                DataRow[] RoleRowDelete;
                                RoleRowDelete = oDsProjects.Tables[0].Select("ORDER_ID =" + projectIdList[i].ToString());
                                if (RoleRowDelete != null && RoleRowDelete.Length !=0)
                                {
                                    // Only the first matching row is removed, which is enough when
                                    // ORDER_ID is unique in the result.
                                    oDsProjects.Tables[0].Rows.Remove(RoleRowDelete[0]);
                                    oDsProjects.AcceptChanges();
                                }
                            }
                        }

                        // Each remaining row becomes an entry with OPERATION_ID 0. Removals in
                        // btnRemove_Click use 2.
                        user.userProjects = new List<UserProjects>();
                        for (int i = 0; i < oDsProjects.Tables[0].Rows.Count; i++)
                        {
                            user.userProjects.Add(new UserProjects()
                            {
                                OPERATION_ID = 0,
                                ORDER_ID = Convert.ToInt32(oDsProjects.Tables[0].Rows[i]["ORDER_ID"])
                            });
                        }
                        user.userInfo = new UserInfo();
                        // The API identifies the user by id, looked up from the managed login
                        // name.
                        user.userInfo.USER_ID = oTools.get_UserId(sLoginName);

                        user.PROCESS_ID = 1;

                    }

                    // An empty table here means every chosen project was already assigned. Nothing
                    // is posted, and the else branch restores the copy.
                    if (oDsProjects != null && oDsProjects.Tables[0].Rows.Count > 0)
                    {

                        request.oUser = new List<Nucleus_GateWay.Masters.User>();
                        request.oUser.Add(user);
                        request.Token = oTools.sToken;
                        // When the reply token is empty, Relogin is tried; only if it returns 1 is
                        // the request sent once more with the fresh token.
                        response = objwebAPI.Post<Nucleus_GateWay.Masters.UserRequest, Nucleus_GateWay.Utilities.ProcessResponse>("Master/UpdateUser", request);
                        if (response != null && response.Token.ToString().Length == 0)
                        {
                            string strValidateMsg = string.Empty;
                            if (oTools.Relogin(ref strValidateMsg) == 1)
                            {
                                request.Token = oTools.sToken;
                                response = objwebAPI.Post<Nucleus_GateWay.Masters.UserRequest, Nucleus_GateWay.Utilities.ProcessResponse>("Master/UpdateUser", request);
                            }

                        }

                        // A status other than 1 is a failure, and only the first error message is
                        // kept. sSql serves here as the message holder.
                        if (response.ProcessDetails[0].ProcessStatus != 1)
                        {
                            sSql = response.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                            iRet = -1;
                        }
                        // The grid is reloaded from the database in both cases. A reported error
                        // is shown first.
                        if (sSql.Length > 0)
                            MessageBox.Show(sSql, oTools.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                        showAssignedProject();

                    }
                    else
                    {
                        // Nothing new to post, so the saved copy becomes oDsProjects again.
                        oDsProjects = dsTemp1.Copy();
                    }
                }
                else
                {
                    oDsProjects = dsTemp1.Copy();
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "btnAdd_Click", this.Name, "Masters");
                }
                catch { }
            }
            finally
            {
                // Clears the locals on every exit path, including the early throw.
                sAryQry = null;
                sErrorMsg = null;
                dsUserDet = null;
                arrProjects = null;
                projectIdList = null;
                unCheckedProjectList = null;
                insertProjectList = null;
            }
        }

        /// <summary>
        /// Removes the selected grid rows from the managed login after a Yes to the confirmation
        /// prompt. A signed-in user other than ADMIN can only remove projects they may edit; other
        /// rows are skipped and counted. The rest are posted with OPERATION_ID 2.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            string sErrorMsg = string.Empty;
            DataSet dsTemp = new DataSet();
            DataSet dsUserDet = new DataSet();
            int[] rowHandles = null;
            try
            {
                if (oDsProjects != null && oDsProjects.Tables.Count > 0 &&
                    oDsProjects.Tables[0].Rows.Count > 0)
                {
                    // The view allows multi-select, so several rows can be removed in one request.
                    rowHandles = gridView1.GetSelectedRows();
                    if (rowHandles == null || rowHandles.Length == 0)
                    {
                        // Nothing is selected, so the code warns and stops before the confirmation
                        // prompt.
                        MessageBox.Show(MsgManager.GetMessage("M_37"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    if (MessageBox.Show(MsgManager.GetMessage("M_766"), oTools.ApplicationName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        DataRow dr;

                        string[] sAryQry;
                        int iRet = -1;
                        sAryQry = new string[2];
                        sAryQry[0] = "*,SELECT GROUP_CODE FROM USERS_IN_GROUP WHERE LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName) + "'";
                        // Lists the projects the signed-in user may edit. This result is read as
                        // table 1 in the loop below.
                        sAryQry[1] = "*, SELECT ORDER_ID FROM ORDER_RESOURCES " +
                            " WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                            " AND EDIT_PROJECT=1";
                        iRet = oTools.GetData(oTools.Native, sAryQry, ref dsUserDet, ref sErrorMsg);
                        string arrProjects = string.Empty;
                        int iCheckCount = 0;
                        DataRow[] RoleRow = null;
                        cProject oProject = new Nucleus_GateWay.cProject(ref oTools);
                        int iIndex = 0;

                        cWebAPI objwebAPI = new cWebAPI(ref oTools);
                        Nucleus_GateWay.Masters.UserRequest request = new Nucleus_GateWay.Masters.UserRequest();
                        Nucleus_GateWay.Masters.User user = new Nucleus_GateWay.Masters.User();
                        Nucleus_GateWay.Utilities.ProcessResponse response = new Nucleus_GateWay.Utilities.ProcessResponse();
                        OriginMaster orignmaster = new OriginMaster();

                        user.userProjects = new List<UserProjects>();
                        for (int i = 0; i < rowHandles.Length; i++)
                        {
                            int iOrderID = -1;
                            // Rows that have no data row behind them, for which GetDataRow returns
                            // null, are skipped without being counted.
                            dr = gridView1.GetDataRow(rowHandles[i]);

                            if (dr != null)
                            {
                                // If parsing fails, TryParse sets iOrderID to 0 and that id is
                                // used.
                                int.TryParse(dr["ORDER_ID"].ToString(), out iOrderID);

                                // The comparison with "ADMIN" is exact and case-sensitive.
                                if (oTools.LoginName != "ADMIN")
                                {
                                    // If the permission table did not come back, the check is
                                    // skipped and every selected row is kept.
                                    if (dsUserDet != null && dsUserDet.Tables.Count > 1)
                                    {
                                        RoleRow = dsUserDet.Tables[1].Select("ORDER_ID=" + iOrderID.ToString());
                                        if (RoleRow == null || RoleRow.Length == 0)
                                        {
                                            // Rows without edit permission are counted and left
                                            // out of the request.
                                            iCheckCount++;
                                            continue;
                                        }
                                    }
                                }

                                user.userProjects.Add(new UserProjects()
                                {
                                    OPERATION_ID = 2,
                                    ORDER_ID = iOrderID
                                });

                            }
                        }
                        user.userInfo = new UserInfo();
                        user.userInfo.USER_ID = oTools.get_UserId(sLoginName);

                        user.PROCESS_ID = 1;




                        request.oUser = new List<Nucleus_GateWay.Masters.User>();
                        request.oUser.Add(user);
                        request.Token = oTools.sToken;
                        // Posted even when every selected row was skipped and userProjects is
                        // empty. The single re-login retry works as in btnAdd_Click.
                        response = objwebAPI.Post<Nucleus_GateWay.Masters.UserRequest, Nucleus_GateWay.Utilities.ProcessResponse>("Master/UpdateUser", request);
                        if (response != null && response.Token.ToString().Length == 0)
                        {
                            string strValidateMsg = string.Empty;
                            if (oTools.Relogin(ref strValidateMsg) == 1)
                            {
                                request.Token = oTools.sToken;
                                response = objwebAPI.Post<Nucleus_GateWay.Masters.UserRequest, Nucleus_GateWay.Utilities.ProcessResponse>("Master/UpdateUser", request);
                            }

                        }

                        // Any message kept in sErrorMsg, including one left by GetData above,
                        // sends control to the error branch below.
                        if (response.ProcessDetails[0].ProcessStatus != 1)
                        {
                            sErrorMsg = response.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                            iRet = -1;
                        }

                        if (sErrorMsg.Length == 0)
                        {
                            showAssignedProject();
                            // For example, three selected rows with one lacking permission give
                            // iCheckCount 1. The partial-removal message is shown here, followed
                            // by the permission message below.
                            if (rowHandles.Length > 0 && iCheckCount == 0)
                            {
                                chkSelectAll.Checked = false;
                                MessageBox.Show(MsgManager.GetMessage("M_3088"), oTools.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else if (iCheckCount > 0)
                            {
                                chkSelectAll.Checked = false;
                                MessageBox.Show("User is removed from projects that you are permitted to edit.", oTools.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            MessageBox.Show(sErrorMsg, oTools.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                        // Shown whether the post succeeded or failed, whenever at least one row
                        // was skipped.
                        if (iCheckCount > 0)
                        {
                            MessageBox.Show("You do not have edit permission in selected project(s).", oTools.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "btnRemove_Click", this.Name, "Masters");
                }
                catch { }
            }
        }

    }
}

/*
 * Shows the user groups in a checkbox grid and runs the toolbar actions on them: create, edit,
 * delete, assign users, assign group admins, notification calendar and help. The grid is bound to
 * the default view of oDsGroups.Tables[0], which is either handed in by the caller or loaded by
 * LoadGroupsData through FillGroupGrid. Every action first calls GetSelectedGroups, which copies
 * the rows with CHK = 1 into a separate DataSet, and then works only on that copy. Rights come
 * from WSecurity admin access combined with USER_GROUP_ACCESS rows. Changes are written through
 * oTools.ExecuteSQL and, for membership and smart folders, through cWebAPI posts. Inserts and
 * edits patch the bound table in place; a delete reloads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Shared;
using System.Data;
using Nucleus_GateWay;
using Nucleus_GateWay.PersonalFolder;
using Nucleus_GateWay.Utilities;
using System.Linq;

namespace Utilities
{
    public partial class frmGroups : Form
    {
        #region Declartions
        /// <summary>
        /// Shared tool object behind every query, statement, message, log entry and web call on
        /// this form; set in the constructor, so it is in place before Load runs.
        /// </summary>
        Tools oTools;
        /// <summary>
        /// Group description returned by frmAddNewGroup; fUserGroupInsertion and fUserGroupUpdation
        /// read it, so it must be set before either is called.
        /// </summary>
        string sGrp = string.Empty;
        /// <summary>
        /// Description of the group as it was before editing; fUserGroupUpdation uses it as the
        /// GROUP_DESC primary-key value to find the grid row, so it must hold the old name even
        /// when the dialog renames the group.
        /// </summary>
        string sdesc = string.Empty;
        /// <summary>
        /// Flag read from the selected row's IS_PM and passed by ref to frmAddNewGroup as its
        /// starting value; TryParse leaves 0 when the cell is empty or not numeric.
        /// </summary>
        int iPPe = 0;
        /// <summary>
        /// Starting value for the dialog, read from IS_CUST of the selected row.
        /// </summary>
        int iCst = 0;
        /// <summary>
        /// Starting value for the dialog, read from IS_VEND of the selected row.
        /// </summary>
        int ivend = 0;
        /// <summary>
        /// Starting value for the dialog, read from IS_OU of the selected row.
        /// </summary>
        int iOthr = 0;
        /// <summary>
        /// Dialog result that is written to the IS_PM column on insert and update.
        /// </summary>
        int iChk = 0;
        /// <summary>
        /// Dialog result written to IS_CUST.
        /// </summary>
        int iCust = 0;
        /// <summary>
        /// Dialog result written to IS_VEND.
        /// </summary>
        int iVendor = 0;
        /// <summary>
        /// Dialog result written to IS_OU.
        /// </summary>
        int iOtherUnit = 0;
        /// <summary>
        /// Cleared in frmGroups_Load when GetAdminAccess returns 0 or -1.
        /// </summary>
        bool bIsAdminGroup = true;
        /// <summary>
        /// Grid data source; null tells FillGroupGrid to query the database. FillGroupGrid makes
        /// GROUP_DESC the primary key of Tables[0], which Rows.Find and duplicate checks depend on.
        /// </summary>
        public System.Data.DataSet oDsGroups = new DataSet();
        #endregion Declartions

        #region Constructor

        /// <summary>
        /// Uses the caller's DataSet as the grid source, so no query runs at load; the field refers
        /// to the same DataSet object, so in-place edits are visible to the caller until a delete
        /// replaces it.
        /// </summary>
        public frmGroups(ref Shared.Tools roTools, ref System.Data.DataSet oDsLocal)
        {
            // Controls must exist before the fields that handlers use are set, and Load runs only
            // later when the form is shown.
            InitializeComponent();
            oTools = roTools;
            oDsGroups = oDsLocal;
        }
        /// <summary>
        /// Leaves oDsGroups null so FillGroupGrid loads the groups during Load.
        /// </summary>
        public frmGroups(ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
            oDsGroups = null;
        }

        #endregion Constructor

        #region Events & Controls Events

        /// <summary>
        /// Creates a group. Values are copied out of the dialog into the shared fields before
        /// fUserGroupInsertion runs, because that method reads only those fields.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            frmAddNewGroup oAddNewGroup = null;
            try
            {
                // The dialog gets the shared tools by ref; the form is modal, so nothing below
                // runs until it closes.
                oAddNewGroup = new frmAddNewGroup(ref oTools);
                oAddNewGroup.ShowDialog();

                // bclickOk false means the dialog was cancelled, and nothing is written.
                if (oAddNewGroup.bclickOk)
                {
                    sGrp = oAddNewGroup.sGrpdesc;
                    iChk = oAddNewGroup.iChecked;
                    iCust = oAddNewGroup.iCustomer;
                    iVendor = oAddNewGroup.iVendor;
                    iOtherUnit = oAddNewGroup.iOthertunit;

                    // Its return value is not checked here; fUserGroupInsertion shows and logs its
                    // own errors.
                    fUserGroupInsertion();
                }
            }
            catch (Exception ex)
            {
                // The message is shown first; a failing log call is swallowed so the finally block
                // still restores the cursor.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnNew_Click", this.Name, "Masters");
                }
                catch
                {
                }
            }
            finally
            {
                // Runs on every path, including the cancelled dialog.
                oAddNewGroup = null;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
        /// <summary>
        /// Edits the one checked group. The flow is: validate the selection, refuse ADMIN, check
        /// rights, show the dialog with the old values, then update the database and grid row.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Status text shown during the edit; the finally block clears it with oTools.Msg() on
            // every path.
            oTools.Msg("Saving data...");
            // Writes a checkbox change still held in the cell editor into the DataRow, so a
            // just-ticked row counts as selected.
            gvGroups.PostEditor();
            gvGroups.UpdateCurrentRow();

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            DataSet oDsSelectedGroups = new DataSet();
            int iSelectedGrpCode = -1;
            int iCanEditRemoveGrp = -1;
            int iAdminAccess = -1;

            WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
            string sErr = string.Empty;

            try
            {
                // Fills oDsSelectedGroups with a detached copy of the checked rows; with nothing
                // checked it has no tables, which the Tables.Count test below catches.
                GetSelectedGroups(ref oDsSelectedGroups);
                // Zero or more than one checked row becomes an exception, so the catch shows it as
                // a warning and logs it.
                if (oDsSelectedGroups == null || oDsSelectedGroups.Tables.Count == 0 || oDsSelectedGroups.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("Please select a user group.");
                }
                else if (oDsSelectedGroups.Tables[0].Rows.Count > 1)
                {
                    throw new Exception("Please select one user group.");
                }
                else if (oDsSelectedGroups.Tables[0].Rows.Count == 1)
                {
                    DataRow oRow = null;
                    oRow = oDsSelectedGroups.Tables[0].Rows[0];

                    if (oRow != null)
                    {
                        // Kept in the sdesc field, not a local, because fUserGroupUpdation uses
                        // this old description to find the grid row.
                        sdesc = oRow["GROUP_DESC"].ToString();
                        int.TryParse(oRow["IS_PM"].ToString(), out iPPe);
                        int.TryParse(oRow["IS_CUST"].ToString(), out iCst);
                        int.TryParse(oRow["IS_VEND"].ToString(), out ivend);
                        int.TryParse(oRow["IS_OU"].ToString(), out iOthr);
                        // A GROUP_CODE that does not parse leaves 0 here, and the update at the
                        // end is skipped because it needs a code of 1 or more.
                        int.TryParse(oRow["GROUP_CODE"].ToString(), out iSelectedGrpCode);

                        // Case-sensitive match: only a description exactly equal to "ADMIN" is
                        // blocked.
                        if (sdesc.Equals("ADMIN"))
                        {
                            throw new Exception(oTools.GetMessage("You cannot edit the Admin Group.", 1100381, false));
                        }

                        // Returns 1 when this login has a USER_GROUP_ACCESS row for the group, 0
                        // when it has none, and -1 on failure.
                        iCanEditRemoveGrp = CanEditRemoveGroup(oTools.LoginName, iSelectedGrpCode, ref sErr);
                        iAdminAccess = oSecTools.GetAdminAccess(oTools.LoginName, ref sErr);

                        // Editing is refused only when both checks fail. For example, group access
                        // 0 and admin access 1 still reaches the dialog, while 0 and -1 shows the
                        // message and returns.
                        if (iCanEditRemoveGrp == -1 || iCanEditRemoveGrp == 0)
                        {
                            if (iAdminAccess == -1 || iAdminAccess == 0)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_4914"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                // The return still runs the finally block, so the status text and
                                // cursor are reset.
                                return;
                            }
                        }

                        // The old values go in by ref as the dialog's starting values; the result
                        // is read from its public fields, not from these variables.
                        frmAddNewGroup oAddNewGroup = new frmAddNewGroup(ref oTools, ref sdesc, ref iPPe, ref iCst, ref ivend, ref iOthr);
                        oAddNewGroup.ShowDialog();
                        if (oAddNewGroup.bclickOk)
                        {
                            sGrp = oAddNewGroup.sGrpdesc;
                            iChk = oAddNewGroup.iChecked;
                            iCust = oAddNewGroup.iCustomer;
                            iVendor = oAddNewGroup.iVendor;
                            iOtherUnit = oAddNewGroup.iOthertunit;

                            int iGrpcode = -1;
                            // The code is parsed again from the selection copy. The update needs a
                            // code of at least 1 and a non-empty old description, since that
                            // description is the lookup key.
                            int.TryParse(oDsSelectedGroups.Tables[0].Rows[0]["GROUP_CODE"].ToString(), out iGrpcode);
                            if (iGrpcode >= 1 && sdesc.Length > 0)
                            {
                                fUserGroupUpdation(iGrpcode);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "btnEdit_Click", this.Name, "Utilities");
                }
                catch
                {
                }
            }
            finally
            {
                oTools.Msg();
                oDsSelectedGroups = null;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Deletes every checked group after a rights check and a confirmation. All rights checks
        /// run before anything is deleted, so one group the user may not remove cancels the whole
        /// batch.
        /// </summary>
        private void btnDeleteUser_Click(object sender, EventArgs e)
        {

            // Cleared again in the finally block.
            oTools.Msg("deleting data...");
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            System.Data.DataSet oDsSelectedGroups = null;
            int iGrpCode = -1;
            int iCanEditRemoveGrp = -1;
            int iAdminAccess = -1;

            WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
            string sErr = string.Empty;

            try
            {
                oDsSelectedGroups = new DataSet();
                GetSelectedGroups(ref oDsSelectedGroups);
                // An empty selection goes to the else branch, which shows M_2711 instead of an
                // error.
                if (oDsSelectedGroups != null && oDsSelectedGroups.Tables.Count > 0 && oDsSelectedGroups.Tables[0].Rows.Count > 0)
                {
                    // For each row, GROUP_CODE is parsed and both rights checks are run.
                    // GetAdminAccess does not depend on the row but is still called on every pass.
                    for (int i = 0; i < oDsSelectedGroups.Tables[0].Rows.Count; i++)
                    {
                        int.TryParse(oDsSelectedGroups.Tables[0].Rows[i]["GROUP_CODE"].ToString(), out iGrpCode);

                        iCanEditRemoveGrp = CanEditRemoveGroup(oTools.LoginName, iGrpCode, ref sErr);
                        iAdminAccess = oSecTools.GetAdminAccess(oTools.LoginName, ref sErr);

                        // The same rule as editing: a group fails only when the user has no access
                        // row for it and no admin access. The thrown message goes to the catch as
                        // an information box.
                        if (iCanEditRemoveGrp == -1 || iCanEditRemoveGrp == 0)
                        {
                            if (iAdminAccess == -1 || iAdminAccess == 0)
                                throw new Exception(oTools.GetMessage("You donot have enough rights to remove some of the selected groups.", 1100381, false));
                        }
                    }

                    // Button2 (No) is the default, so pressing Enter does not delete.
                    if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_295"), 1100382, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                        == DialogResult.Yes)
                    {
                        // Receives the whole selection copy; fUserGroupDeletion removes all listed
                        // codes in one batch and then reloads the grid.
                        fUserGroupDeletion(oDsSelectedGroups);
                    }
                }
                else
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2711"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnDeleteUser_Click", this.Name, "Masters");
                }
                catch
                {
                }
            }
            finally
            {
                oTools.Msg();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                oDsSelectedGroups = null;
            }

        }


        /// <summary>
        /// Prepares the form, sets button visibility and enabled state from the user's rights,
        /// fills the grid and initialises CWEIManager. Styling and localisation run before the try,
        /// so a failure there is not caught here.
        /// </summary>
        private void frmGroups_Load(object sender, EventArgs e)
        {
            int iAdminAccess = -1;
            int iLoggedInUserCanAddGrp = -1;
            string sErr = "";
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            WidowsXP.XPVisualize(this);
            oTools.Localize(this, Shared.Enumerators.FormID.Groups);
            try
            {
                WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
                // Admin access is read once here; 0 or -1 counts as no admin access in every check
                // on this form.
                iAdminAccess = oSecTools.GetAdminAccess(oTools.LoginName, ref sErr);
                iLoggedInUserCanAddGrp = CanAddNewGroup(oTools.LoginName, ref sErr);

                // Without admin access, the group-admin button is hidden.
                if (iAdminAccess == 0 || iAdminAccess == -1)
                {
                    bIsAdminGroup = false;
                    tsbGrpAdmin.Visible = false;
                }

                // Case-insensitive match on the login. Together with the check below, New stays
                // enabled only when the user is ADMIN or in the admin group, and also has some
                // group access row or admin access.
                if (oTools.LoginName.ToUpper() == "ADMIN" || oTools.bAdminGroupUser)
                {
                    this.btnNew.Enabled = true;
                }
                else
                    this.btnNew.Enabled = false;

                // Example: login ADMIN with no USER_GROUP_ACCESS rows (0) and admin access 0 ends
                // with New disabled, even though the line above enabled it.
                if (iLoggedInUserCanAddGrp == 0 || iLoggedInUserCanAddGrp == -1)
                {
                    if (iAdminAccess == 0 || iAdminAccess == -1)
                        btnNew.Enabled = false;
                }

                // Runs after the rights checks; LoadGroupsData uses the login and bAdminGroupUser
                // to choose which groups to list.
                FillGroupGrid();

                CWEIManager oCWEIManager = null;
                object oObjectCaller = null;
                oCWEIManager = new CWEIManager(ref oTools);
                oObjectCaller = this;
                string sCWEIErr = string.Empty;
                // Passes the module name, the form name and the form itself; a result other than 1
                // is ignored, and loading carries on.
                if (oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oObjectCaller, ref sCWEIErr) != 1)
                {
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "frmGroups_Load", this.Name, "Masters");
                }
                catch
                {
                }
            }

            // Outside the try, so the status text and cursor are reset whether or not loading
            // failed.
            oTools.Msg();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Opens the calendar groups form modally and centred; errors are shown but not logged.
        /// </summary>
        private void btnNotifyCalendar_Click(object sender, EventArgs e)
        {
            try
            {
                frmCalendarGroups frm = new frmCalendarGroups(ref oTools);
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            // Delegates entirely to the shared tools object.
            oTools.ShowHelp_Event();
        }

        /// <summary>
        /// All selection checks and messages live in AssignUsers; this only catches what escapes
        /// it.
        /// </summary>
        private void tsbAssignUsers_Click(object sender, EventArgs e)
        {
            try
            {
                AssignUsers();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Edits the admins of the checked groups in three steps: GetGroupAdmins loads them,
        /// AssignGrpAdmins lets the user change them, and Update_GrpAdminAccess rewrites
        /// USER_GROUP_ACCESS. A non-blank sErr after any step stops the chain and is shown and
        /// logged through the catch.
        /// </summary>
        private void tsbGrpAdmin_Click(object sender, EventArgs e)
        {
            DataSet oDsGrpAdmins = new DataSet();
            string sErr = string.Empty;

            DataSet oDsSelectedGroups1 = new DataSet();
            try
            {
                GetSelectedGroups(ref oDsSelectedGroups1);
                // With nothing checked, M_2711 is shown and the method returns before any query.
                if (oDsSelectedGroups1 == null || oDsSelectedGroups1.Tables.Count == 0 || oDsSelectedGroups1.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2711"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Produces Tables[0], the admin rows of each selected group, and Tables[1], the
                // users who administer all selected groups.
                GetGroupAdmins(oDsSelectedGroups1, out oDsGrpAdmins, ref sErr);

                if (sErr.Trim().Length < 1)
                {
                    // May replace oDsGrpAdmins, which is why it is passed by ref. If the user
                    // cancels the admin dialog the DataSet is unchanged, and the update below
                    // rewrites the same admins.
                    AssignGrpAdmins(ref oDsGrpAdmins, oDsSelectedGroups1, ref sErr);
                    if (sErr.Trim().Length < 1)
                    {
                        // Only a -1 result raises; Update_GrpAdminAccess has already shown its own
                        // message box before this throw.
                        if (Update_GrpAdminAccess(oDsSelectedGroups1, oDsGrpAdmins, ref sErr) == -1)
                        {
                            throw new Exception(sErr);
                        }
                    }
                    else
                    {
                        throw new Exception(sErr);
                    }
                }
                else
                {
                    throw new Exception(sErr);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // Logged with an empty method name, unlike the other handlers.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "" ,this.Name, "Masters");
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Any change to a single row's checkbox clears the "all groups" box, so it no longer
        /// claims that every row is checked.
        /// </summary>
        private void rpiChk_Select_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                // The handler is detached while Checked is set, otherwise
                // chkAllGroups_CheckStateChanged would run and uncheck every row; it is attached
                // again right after.
                chkAllGroups.CheckStateChanged -= new EventHandler(chkAllGroups_CheckStateChanged);
                chkAllGroups.Checked = false;
                chkAllGroups.CheckStateChanged += new EventHandler(chkAllGroups_CheckStateChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Sets CHK on every row the view shows to 1 or 0, following the "all groups" box.
        /// </summary>
        private void chkAllGroups_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Suspends grid refreshes while many rows change; the finally block always calls
                // EndDataUpdate, so the grid is not left suspended.
                gvGroups.BeginDataUpdate();
                int iChkStatus = 0;
                if (chkAllGroups.Checked)
                    iChkStatus = 1;
                else
                    iChkStatus = 0;

                DataRow oRow = null;
                if (gvGroups.RowCount > 0)
                {
                    // The loop uses view row handles, so it covers the rows the view currently
                    // shows, in view order.
                    for (int i = 0; i < gvGroups.RowCount; i++)
                    {
                        oRow = gvGroups.GetDataRow(i);
                        // Handles that are not data rows return null and are skipped.
                        if (oRow != null)
                            oRow["CHK"] = iChkStatus;
                    }
                    // Commits the CHK edits so the bound table has no pending changes;
                    // GetSelectedGroups then selects on the committed values.
                    oDsGroups.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                gvGroups.EndDataUpdate();
            }
        }

        #endregion Events & Controls Events

        #region Functions

        /// <summary>
        /// Inserts the group described by the shared fields, adds a matching row to the bound
        /// table, then publishes the system-default smart folders to the new group. Returns 1 on
        /// success and -1 on any failure, after showing and logging it.
        /// </summary>
        public int fUserGroupInsertion()
        {
            int iRetVal = -1;
            int iGrpCode = 0;
   
            string sErr = "";
            int iSrvrId;
            string sLoggedInUser;
            string sDate;
            string sGrpDesc;
            string[] sSql = null;
            string[] arrOutPut = null;
            string[] arrOutParams = null;
            string sUser = oTools.LoginName;
            try
            {
                    // Server id and login are stamped into SRV_ID and LAST_EDITED_BY.
                    iSrvrId = oTools.ServerID;
                    sLoggedInUser = oTools.LoginName;
                    // fGetDate returns the server date string, or the literal "Error" if it
                    // throws; either value goes into LAST_EDITED_ON.
                    sDate = fGetDate();
                    // The new code comes from the NEXT_GROUP_CODE counter in GetMaxValue.
                    iGrpCode = GetMaxValue();

                    sSql = new string[2];
                    arrOutPut = new string[2];
                    arrOutParams = new string[2];
                    string[] sSQLData = new string[1];
                    DataSet oDsUserDetails = new DataSet();

                    // The leading "*," is part of the request string passed to oTools.GetData, as
                    // in every query on this form; the login is passed through CompileSQL before
                    // being put in the quotes.
                    sSQLData[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + this.oTools.CompileSQL(sLoggedInUser) + "'";
                    // A GetData result below 1 counts as failure and raises sErr.
                    if (oTools.GetData(oTools.Native, sSQLData, ref oDsUserDetails, ref sErr) < 1)
                    {
                        throw new Exception(sErr);
                    }


                    // The insert runs only when the login resolves to a USER_MSTR row; otherwise
                    // iRetVal stays -1 and the check below throws with the current sErr.
                    if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 0 && oDsUserDetails.Tables[0].Rows.Count > 0)
                    {
                        // IS_HOD, IS_PE, IS_TC, IS_VCA, IS_SEC and IS_CONS are always 1; IS_PM,
                        // IS_VEND, IS_CUST and IS_OU come from the dialog. For example, iChk 1,
                        // iVendor 0, iCust 1, iOtherUnit 0 produce the values
                        // ...,1,1,1,1,1,1,0,1,1,0,...
                        sSql[0] = "INSERT INTO USER_GROUP_MSTR(GROUP_CODE, GROUP_DESC, IS_HOD, IS_PE, IS_PM, IS_TC, IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU,LAST_EDITED_BY, LAST_EDITED_ON, SRV_ID) "
                                    + "values(" + iGrpCode.ToString() + ",N'" + this.oTools.CompileSQL(sGrp).Trim() + "',1, 1," + iChk.ToString() + ",1,1,1," + iVendor.ToString() + "," + iCust.ToString() + ",1," + iOtherUnit.ToString()
                                     + ",' " + this.oTools.CompileSQL(sLoggedInUser) + " ',' " + sDate + " '," + iSrvrId.ToString() + ")";
                        iRetVal = oTools.ExecuteSQL(oTools.Native, sSql, ref arrOutParams, ref sErr);
                    }
                    // Only a result of exactly 1 counts as success.
                    if (iRetVal != 1)
                    {
                        throw new Exception(sErr);
                    }

                    // The new row is added to the bound table instead of reloading. It is added
                    // after the database insert, so a duplicate GROUP_DESC is rejected here by the
                    // table's primary key, the catch returns -1 and no smart folders are
                    // published.
                    DataRow oNew = oDsGroups.Tables[0].NewRow();
                    oNew["GROUP_CODE"] = iGrpCode;
                    oNew["IMAGE"] = 0;
                    oNew["CHK"] = 0;
                    // ROW_STATUS 'E' marks this row apart from the 'U' that LoadGroupsData gives
                    // every loaded row.
                    oNew["ROW_STATUS"] = 'E';
                    oNew["GROUP_DESC"] = sGrp.ToString().Trim();
                    oNew["IS_PM"] = iChk;
                    oNew["IS_VEND"] = iVendor;
                    oNew["IS_CUST"] = iCust;
                    oNew["IS_OU"] = iOtherUnit;
                    oDsGroups.Tables[0].Rows.Add(oNew);
              
                // Publishing runs only after both the database row and the grid row exist; a -1
                // result becomes an exception carrying the web error.
                iRetVal= PublishSmartfolderForUserGroup(iGrpCode,ref sErr);
               if (iRetVal ==-1) throw new Exception(sErr);
                    // Resets the result to 1, since PublishSmartfolderForUserGroup may return a
                    // value other than -1 on success.
                    iRetVal = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "fUserGroupInsertion", this.Name, "Masters");
                }
                catch
                {
                }
                // Any failure, including a successful insert followed by a failed publish, returns
                // -1.
                iRetVal = -1;
            }
            finally
            {
                sSql = null;
                arrOutPut = null;
                arrOutParams = null;
            }

            return iRetVal;
        }

        /// <summary>
        /// Asks the web API to drop personal-folder caches for the users whose membership changed.
        /// Rows with ROW_STATUS 'O' are skipped; the rest are resolved to USER_IDs in one query and
        /// sent in one request. Returns 1 when there is nothing to send or the call succeeds, and
        /// -1 with sErr set on failure.
        /// </summary>
        private int RemovePersonalFolderUserCache(DataSet oDsUserDetails,ref string sErr)
        {
            try
            {
                string sLogin_Name = string.Empty;
                PersonalFolderUserChacheRequest oPersonalFolderRequest = new PersonalFolderUserChacheRequest();
                PersonalFolderReponse oPersonalFolderResponse = new PersonalFolderReponse();
                PersonalFolderUserChache oFolder = new PersonalFolderUserChache();

                // The current token goes into the request; it is replaced after a relogin below.
                oPersonalFolderRequest.Token = oTools.sToken;
                oPersonalFolderRequest.PersonalFolderUserChache = new List<PersonalFolderUserChache>();
                cWebAPI oWeb = new cWebAPI(ref oTools);

                if(oDsUserDetails.Tables!=null && oDsUserDetails.Tables.Count>0 && oDsUserDetails.Tables[0].Rows.Count>0)
                {

                    // Keeps only rows whose status is not 'O'. Example: A 'O', B 'A', C 'D' keeps
                    // B and C, giving the list N'B',N'C' after the loop.
                    DataRow[] Filter = oDsUserDetails.Tables[0].Select("ROW_STATUS <> 'O'");
                    if (Filter.Length>0)
                    {

                        for (int i = 0; i < Filter.Length; i++)
                        {
                            // Each login is passed through CompileSQL, wrapped as N'...', and
                            // followed by a comma; the last comma is trimmed afterwards.
                            sLogin_Name = sLogin_Name + "N'" + oTools.CompileSQL(Filter[i]["LOGIN_NAME"].ToString()) + "',";
                        }

                        sLogin_Name = sLogin_Name.TrimEnd(',');

                
                        string[] sSQLUserID = new string[1];
                        DataSet oDsUserDetail = new DataSet();
                        sSQLUserID[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME IN(" + sLogin_Name + ")";
                        // A GetData result below 1 raises, and the catch turns it into -1 with the
                        // message in sErr.
                        if (oTools.GetData(oTools.Native, sSQLUserID, ref oDsUserDetail, ref sErr) < 1) throw new Exception(sErr);
                        if (oDsUserDetail != null && oDsUserDetail.Tables.Count > 0 && oDsUserDetail.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < oDsUserDetail.Tables[0].Rows.Count; i++)
                            {
                                oFolder = new PersonalFolderUserChache();
                                // Every cache entry is sent with PROCESS_ID 1, one entry per
                                // resolved USER_ID.
                                oFolder.PROCESS_ID = 1;
                                oFolder.userId = Convert.ToInt32(oDsUserDetail.Tables[0].Rows[i]["USER_ID"].ToString());
                                oPersonalFolderRequest.PersonalFolderUserChache.Add(oFolder);
                            }

                            oPersonalFolderResponse = oWeb.Post<PersonalFolderUserChacheRequest, PersonalFolderReponse>("PersonalFolder/RemovePersonalFolderUserCache", oPersonalFolderRequest);
                            // An empty token in the response is taken as an expired session: after
                            // a successful Relogin the request is sent once more with the new
                            // token. If Relogin fails, the first response is evaluated as it is.
                            if (oPersonalFolderResponse != null && oPersonalFolderResponse.Token.ToString().Length == 0)
                            {
                                string sRefreshPARErr = string.Empty;
                                if (oTools.Relogin(ref sRefreshPARErr) == 1)
                                {
                                    oPersonalFolderRequest.Token = oTools.sToken;
                                    oPersonalFolderResponse = oWeb.Post<PersonalFolderUserChacheRequest, PersonalFolderReponse>("PersonalFolder/RemovePersonalFolderUserCache", oPersonalFolderRequest);
                                }
                            }

                            // Success is judged by the first process detail alone; a status of 1
                            // needs no further action.
                            if (oPersonalFolderResponse != null && oPersonalFolderResponse.ProcessDetails.Count > 0 &&
                                    oPersonalFolderResponse.ProcessDetails[0].ProcessStatus == 1)
                            {

                            }
                            else if (oPersonalFolderResponse != null && oPersonalFolderResponse.ProcessDetails != null && oPersonalFolderResponse.ProcessDetails.Count > 0)
                            {
                                List<ProcessDetail> lstProcess = oPersonalFolderResponse.ProcessDetails.Where(x => x.ProcessStatus != 1).ToList();
                                // Only a non-blank message in the first error detail of the first
                                // process detail counts as failure; a failing detail without a
                                // message still returns 1.
                                if (oPersonalFolderResponse.ProcessDetails[0].ErrorDetails != null && oPersonalFolderResponse.ProcessDetails[0].ErrorDetails.Count > 0 && oPersonalFolderResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg != null && !string.IsNullOrWhiteSpace(oPersonalFolderResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                                {
                                    sErr = oPersonalFolderResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                                    // The web message is put in sErr and in the thrown text; the
                                    // catch then replaces sErr with the full thrown text.
                                    throw new Exception("Error Occured during Smartfolder refresh. Error: " + sErr);
                                }
                            }
                        }
                    }
                }
                return 1;
            }

            catch (Exception exc)
            {
                sErr = exc.Message;
                return -1;

            }
        }
        /// <summary>
        /// Publishes each system-default personal folder to one user group in a single web request.
        /// With no default folders it returns 1 without calling the API; a reported error returns
        /// -1 with sErr set.
        /// </summary>
        private int PublishSmartfolderForUserGroup(int iGroupId,ref string sErr)
        {
            try
            {
                PersonalFolderPublishRequest oPersonalFolderPublishRequest = new PersonalFolderPublishRequest();
                PersonalFolderReponse oPersonalFolderResponse = new PersonalFolderReponse();
                PersonalFolder personalFolder = new PersonalFolder();
                PersonalFolderPublish oPersonalFolderPublish = null;
                DataSet oDsSmartFolderDetails = new DataSet();
                cWebAPI oWeb = new cWebAPI(ref oTools);
                DataSet oDsCommonfolderDetails = new DataSet();
                DataSet oDsUsersDetails = new DataSet();
                DataSet oDsAssignedUsers = new DataSet();
                string[] sSql = new string[1];
                int iPersonalFolderId = -1;
                DataRequest oDataRequest = new DataRequest();
                DataResponse oDataResponse = new DataResponse();
                string sSQLErr = string.Empty;
                int iMaxSFId = -1;

                oDataRequest.Token = oTools.sToken;
                oDataRequest.objectProperties = new List<Nucleus_GateWay.Utilities.ObjectProperty>();

                // Only folders marked IS_SYSTEM_DEFAULT = 1 are published to a new group.
                sSql[0] = "*,SELECT FOLDER_ID,FOLDER_NAME FROM PERSONAL_FOLDER WHERE IS_SYSTEM_DEFAULT = 1";

                iMaxSFId = oTools.GetData(oTools.Native, sSql, ref oDsSmartFolderDetails, ref sErr);
                if (oDsSmartFolderDetails != null && oDsSmartFolderDetails.Tables.Count > 0 && oDsSmartFolderDetails.Tables[0].Rows.Count > 0)
                {
                    // The two columns are added only when the table does not have them, so the
                    // method can run on a table that already has them.
                    if (!oDsSmartFolderDetails.Tables[0].Columns.Contains("PUBLISH_STATUS"))
                        oDsSmartFolderDetails.Tables[0].Columns.Add("PUBLISH_STATUS", typeof(int));

                    if (!oDsSmartFolderDetails.Tables[0].Columns.Contains("PUBLISH_REMARKS"))
                        oDsSmartFolderDetails.Tables[0].Columns.Add("PUBLISH_REMARKS", typeof(string));

                    oPersonalFolderPublishRequest.Token = oTools.sToken;
                    oPersonalFolderPublishRequest.personalfolder = new List<PersonalFolder>();

                    // Builds one PersonalFolder per default folder; each carries a single publish
                    // item that targets the group id, with the same operation, object type and
                    // property values.
                    for (int i = 0; i < oDsSmartFolderDetails.Tables[0].Rows.Count; i++)
                    {
                        int.TryParse(oDsSmartFolderDetails.Tables[0].Rows[i]["FOLDER_ID"].ToString(), out iPersonalFolderId);

                        personalFolder = new PersonalFolder();
                        personalFolder.PROCESS_ID = 1;
                        // Set on the request object as a whole, so setting it on each pass has the
                        // same effect as setting it once.
                        oPersonalFolderPublishRequest.extentToChild = false;
                        personalFolder.personalFolderHeader = new PersonalFolderHeader();
                        personalFolder.personalFolderHeader.OPERATION_ID = 6;
                        personalFolder.personalFolderHeader.FOLDER_ID = iPersonalFolderId;
                        personalFolder.personalFolderPublish = new List<PersonalFolderPublish>();
                        oPersonalFolderPublish = new PersonalFolderPublish();
                        oPersonalFolderPublish.OPERATION_ID = 6;
                        oPersonalFolderPublish.OBJECT_TYPE = 52;
                        oPersonalFolderPublish.OBJECT_ID = iGroupId;
                        oPersonalFolderPublish.objectProperties = new List<Nucleus_GateWay.Utilities.ObjectProperty>();
                        oPersonalFolderPublish.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty()
                        {
                            PROPERTY = 3,
                            PROPERTY_VALUE = 0,
                        });
                        personalFolder.personalFolderPublish.Add(oPersonalFolderPublish);
                        oPersonalFolderPublishRequest.personalfolder.Add(personalFolder);

                        

                    }
                     // All folders go in one POST; the response is then judged on its first
                     // process detail only.
                     oPersonalFolderResponse = oWeb.Post<PersonalFolderPublishRequest, PersonalFolderReponse>("PersonalFolder/PersonalFolderPublish", oPersonalFolderPublishRequest);
                   // Same renewal as in RemovePersonalFolderUserCache: an empty token triggers one
                   // Relogin and, if that succeeds, one repeat of the post.
                   if (oPersonalFolderResponse != null && oPersonalFolderResponse.Token.ToString().Length == 0)
                   {
                       string RefreshPARErr = string.Empty;
                       if (oTools.Relogin(ref RefreshPARErr) == 1)
                       {
                           oPersonalFolderPublishRequest.Token = oTools.sToken;
                           oPersonalFolderResponse = oWeb.Post<PersonalFolderPublishRequest, PersonalFolderReponse>("PersonalFolder/PersonalFolderPublish", oPersonalFolderPublishRequest);
                       }
                    }

                   if (oPersonalFolderResponse != null && oPersonalFolderResponse.ProcessDetails.Count > 0 &&
                       oPersonalFolderResponse.ProcessDetails[0].ProcessStatus == 1)
                   {

                   }
                    else if (oPersonalFolderResponse != null && oPersonalFolderResponse.ProcessDetails != null && oPersonalFolderResponse.ProcessDetails.Count > 0)
                    {
                        List<ProcessDetail> lstProcess = oPersonalFolderResponse.ProcessDetails.Where(x => x.ProcessStatus != 1).ToList();
                        // Only a non-blank error message in the first detail raises; otherwise the
                        // method returns 1.
                        if (oPersonalFolderResponse.ProcessDetails[0].ErrorDetails != null && oPersonalFolderResponse.ProcessDetails[0].ErrorDetails.Count > 0 && oPersonalFolderResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg != null && !string.IsNullOrWhiteSpace(oPersonalFolderResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                        {
                            sErr = oPersonalFolderResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                            throw new Exception("Smart folder publish failed Error: " + sErr);
                        }
                    }
                }

                return 1;
            }

            catch (Exception exc)
            {
                sErr = exc.Message;
                return -1;

            }
        }

        /// <summary>
        /// Writes the edited description and flags to USER_GROUP_MSTR for one code, then updates
        /// the matching row of the bound table. Returns 1 on success and -1 after a shown and
        /// logged failure.
        /// </summary>
        private int fUserGroupUpdation(int iGrpCode)
        {
            int iRetVal = -1;
            string sErr = "";
            int iSrvrId;
            string sLoggedInUser;
            string sDate;
            string sGrpDesc;
            string[] sSql = null;
            string[] arrOutPut = null;
            string[] arrOutParams = null;
            try
            {
                    iSrvrId = oTools.ServerID;
                    sLoggedInUser = oTools.LoginName;
                    // The same date source as insertion; "Error" is written when fGetDate throws.
                    sDate = fGetDate();
                    sSql = new string[1];
                    arrOutPut = new string[1];
                    arrOutParams = new string[1];
                    // The fixed flags are set to 1 again, matching what insertion writes, and only
                    // IS_PM, IS_VEND, IS_CUST and IS_OU come from the dialog.
                    sSql[0] = "UPDATE USER_GROUP_MSTR "
                        + " SET GROUP_DESC =N'" + this.oTools.CompileSQL(sGrp).Trim() + "',IS_HOD =1, IS_PE =1, IS_PM =" + iChk.ToString() + ", IS_TC =1, IS_VCA =1, IS_SEC =1, IS_VEND =" + iVendor.ToString() + ", IS_CUST =" + iCust.ToString() + ", IS_CONS =1, "
                        + " IS_OU =" + iOtherUnit.ToString() + ", LAST_EDITED_BY =N'" + this.oTools.CompileSQL(sLoggedInUser) + " ', LAST_EDITED_ON =N'" + sDate + "', SRV_ID =" + iSrvrId.ToString() + " Where GROUP_CODE = " + iGrpCode.ToString();                    
         
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSql, ref arrOutParams, ref sErr);
                    // Any result other than 1 raises sErr, and the grid row is left unchanged.
                    if (iRetVal != 1)
                    {
                        throw new Exception(sErr);
                    }

                    // Found by the old description, because GROUP_DESC is the table's primary key.
                    // If no row has that description, Find returns null and the next line throws
                    // into the catch after the database has already been updated.
                    DataRow oUpdatedRow = oDsGroups.Tables[0].Rows.Find(sdesc);
                    // Changing GROUP_DESC changes the row's key value; a new description that is
                    // already used by another row makes this assignment fail.
                    oUpdatedRow["GROUP_DESC"] = sGrp.ToString().Trim();
                    oUpdatedRow["IS_PM"] = iChk;
                    oUpdatedRow["IS_VEND"] = iVendor;
                    oUpdatedRow["IS_CUST"] = iCust;
                    oUpdatedRow["IS_OU"] = iOtherUnit;

                    // Commits the edits so the row no longer shows as modified.
                    oDsGroups.AcceptChanges();

                    return iRetVal = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "fUserGroupUpdation", this.Name, "Masters");
                }
                catch
                {
                }
                return iRetVal;
            }
            finally
            {
                sSql = null;
                arrOutPut = null;
                arrOutParams = null;
            }
        }

        /// <summary>
        /// Deletes the selected groups and the rows that refer to them in other tables, but only
        /// when no user belongs to any of them. After a successful batch it reloads the grid; it
        /// returns 1 in every case.
        /// </summary>
        private int fUserGroupDeletion(System.Data.DataSet oDsSelctedGroups)
        {
            int iRetVal = -1;
            int iRetVal1 = -1;
            int iGrpcode = 0;
            string sErr = "";
            int iSrvrId;
            string sLoggedInUser;
            string sDate;
            string sGrpDesc;
            string[] sSql = null;
            string[] arrOutPut = null;
            int iExecVal = -1; ;

            try
            {
                string[] sSQL = null;
                System.Data.DataSet oDs;
                sSQL = new string[1];
                oDs = new System.Data.DataSet();
                string sColsToDel = string.Empty;
                string sColsToDel1 = string.Empty;
                int i;
                // Builds the IN list from the selection copy. Example: codes 5 and 9 give "5,9".
                // Field<int> needs an int column and throws on a null code.
                sColsToDel = String.Join(",",oDsSelctedGroups.Tables[0].AsEnumerable().Select(r => r.Field<int>("GROUP_CODE")));
                arrOutPut = new string[1];
                int iCountCols = 0;

                sSQL[0] = "*,select UM.LOGIN_NAME,UM.USER_NAME from USERS_IN_GROUP UIG " +
                    " inner join USER_MSTR UM on UIG.LOGIN_NAME = UM.LOGIN_NAME " +
                    " where UIG.GROUP_CODE in (" + sColsToDel + ") ";

                // One query covers all selected groups, so a single member in any of them blocks
                // the whole deletion.
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sErr);
                if (oDs.Tables[0].Rows.Count > 0)
                {
                    throw new Exception("Data is used by other modules, cannot proceed");
                }
                // An empty code list skips the batch, and iExecVal stays -1, so no reload happens.
                if (sColsToDel.Length > 0)
                {
                    // The array size must match the 18 statements below; writing a 19th would go
                    // past the end of the array.
                    int cnt = 18;
                    sSql = new string[cnt];
                    arrOutPut = new string[cnt];
                    int j = 0;

                    // Each statement advances j itself, so the body runs once: it fills indices 0
                    // to 17, and the loop's own increment then ends the loop.
                    for (j = 0; j < cnt; j++)
                    {
                        sSql[j++] = "DELETE FROM SEC_DOC_UG WHERE USER_GROUP_ID IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM USER_GROUP_ACCESS WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM DISTRIBUTION_LIST_GROUP WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM PERSONAL_FOLDER_PUBLISHED_GROUP WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM DP_LEVEL_DOC_GRP_RESOURCE_POOL WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM ORDER_TRANS_TYPE_GRP_LINK WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM ORDER_RES_GROUP WHERE USER_GROUP_ID IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM ORDER_LCS_GRP_LINK WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM ORDER_LCS_USER_GROUP_DISTRIBUTION WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM DISTRIBUTION_LIST_ORDER_GROUP WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM SEC_GROUP_PROPERTY_HDR WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM SEC_GROUP_PROPERTY_OBJECT_DTL WHERE SEC_GROUP_PROPERTY_ID IN (SELECT SEC_GROUP_PROPERTY_ID FROM SEC_GROUP_PROPERTY_HDR  WHERE GROUP_CODE IN( " + sColsToDel + "))";
                        sSql[j++] = "DELETE FROM VIEW_PUBLISH WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM WF_TEAM_STAGE_CC_RES_GROUP WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM WF_TEAM_STAGE_RES_GROUP WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        sSql[j++] = "DELETE FROM WF_TEAM_ESCAL_GROUP WHERE GROUP_CODE IN( " + sColsToDel + ")";
                        // The group master row is deleted last, after every table that refers to
                        // it by GROUP_CODE or USER_GROUP_ID.
                        sSql[j++] = "DELETE FROM USER_GROUP_MSTR WHERE GROUP_CODE IN( " + sColsToDel + ")";
                    }
                    // All statements go to ExecuteSQL in one call.
                    iExecVal = oTools.ExecuteSQL(oTools.Native, sSql, ref arrOutPut, ref sErr);
                    // A failing result with an empty sErr does not raise, but the grid reload
                    // below still happens only when the result is 1.
                    if (iExecVal != 1 && sErr.Length > 0)
                        throw new Exception(sErr);
                    iRetVal1 = 1;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "fUserGroupDeletion", this.Name, "Masters");
                }
                catch
                {
                }
                iRetVal1 = -1;
            }
            finally
            {
                try
                {
                    // Only a successful batch reloads. Setting oDsGroups to null makes
                    // FillGroupGrid query again and replaces any DataSet the caller passed in.
                    if (iExecVal == 1)
                    {
                        oDsGroups = null;
                        FillGroupGrid();
                    }
                }
                catch (Exception ex)
                {
                    // A reload failure is logged only, not shown, since the deletion itself has
                    // already finished.
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "fUserGroupDeletion", this.Name, "Masters");
                    }
                    catch
                    {
                    }
                }

            }

            // Returns 1 even after a caught failure; the only caller ignores the result.
            return iRetVal = 1;
        }

        /// <summary>
        /// Returns the next group code taken from the NEXT_GROUP_CODE counter in SYS_COUNTERS. The
        /// GetNextID result and sErr are not checked; only the value left in iMaxValue is returned.
        /// </summary>
        public int GetMaxValue()
        {
            int iMaxValue = -1;
            string sErr = "";
            string[] sSql = new string[1];
            DataSet oDsMax = new DataSet();

            try
            {               
                // The counter value comes back through the ref argument, which starts at -1.
                oTools.GetNextID("NEXT_GROUP_CODE", "SYS_COUNTERS", ref iMaxValue, ref sErr);
                return iMaxValue;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetMaxValue", this.Name, "Masters");
                }
                catch
                {
                }
            }
            return iMaxValue;
        }

        /// <summary>
        /// Returns the date string from oTools.GetDate. A non-1 result shows sErr but still returns
        /// whatever sDate holds; an exception returns the literal "Error".
        /// </summary>
        public string fGetDate()
        {
            int iRetVal = -1;
            string sErr = "";
            string sDate = "";
            string sRetVal = "Error";
            DataSet oDsDate = new DataSet();

            try
            {
                // The date string is written straight into SQL by the insert and update methods.
                iRetVal = oTools.GetDate(ref sDate, ref sErr);
                if (iRetVal != 1)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "fGetDate", this.Name, "Masters");
                }
                catch
                {
                }
                return sRetVal;
            }
            return sDate;
        }
        
        /// <summary>
        /// Lets the user change the members of exactly one checked group through the common
        /// user-search dialog, then sends the changes with UpdateUsers. On a result of 1 it also
        /// clears personal-folder caches for the changed users.
        /// </summary>
        private void AssignUsers()
        {
            DataSet dsAssignedUsers = null;
            Search.CommomSearch oCommonSearch = null;           
            // Security object used below to check the edit right.
            WSecurity.CSecurity oSec = new WSecurity.CSecurity(ref oTools);

            int iOwner = -1;
            string sErr = "";
            try
            {
                // This local hides the oDsGroups field: GetSelectedGroups still reads the field's
                // rows and puts only the checked ones here.
                DataSet oDsGroups = new System.Data.DataSet();
                GetSelectedGroups(ref oDsGroups);
                if (oDsGroups != null && oDsGroups.Tables.Count > 0 && oDsGroups.Tables[0].Rows.Count > 0)
                {
                    if (oDsGroups.Tables[0].Rows.Count == 1)
                    {
                        int iGroupCode = -1;
                        // A code that does not parse becomes 0 and is used as is in the checks and
                        // queries below.
                        int.TryParse(oDsGroups.Tables[0].Rows[0]["GROUP_CODE"].ToString(), out iGroupCode);

                        // iOwner becomes 1 only when the edit right is granted; it is both passed
                        // to CanAccessGroup and required on its own below.
                        if (oSec.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.NUCLEUS_APPLICATION, 88, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.sdaEdit, ref sErr))
                        {
                            iOwner = 1;
                        }

                        // Both conditions are needed. With iOwner -1, CanAccessGroup may still
                        // return true for an admin, but the && check fails and M_4735 is shown.
                        if (CanAccessGroup(iGroupCode, iOwner) && iOwner == 1)
                        {
                            dsAssignedUsers = new DataSet();
                            // Loads the current enabled members; the search dialog below edits
                            // this same DataSet.
                            GetGroupUsers(iGroupCode, ref dsAssignedUsers);

                            string OutMessage = string.Empty;

                            oCommonSearch = new Search.CommomSearch(ref oTools);
                            // The DataSet goes in by ref, and UpdateUsers reads the rows'
                            // ROW_STATUS values afterwards to decide what to send.
                            oCommonSearch.Get_SelectUsers(ref dsAssignedUsers, ref OutMessage, false, null);

                            DataSet UpdateFailedUsers = new DataSet();
                            // UpdateFailedUsers is passed by ref for UpdateUsers to fill.
                            int UpdateResult = UpdateUsers(iGroupCode, dsAssignedUsers, ref UpdateFailedUsers);
                            if (UpdateResult == 1)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_1815"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                // The cache refresh runs after the success message; its failure is
                                // thrown and shown by the catch.
                                int refPF = RemovePersonalFolderUserCache(dsAssignedUsers, ref sErr);
                                if (refPF == -1)
                                    throw new Exception(sErr);
                            }
                            else if (UpdateResult == 0)
                            {
                                if (UpdateFailedUsers != null && UpdateFailedUsers.Tables.Count > 0 && UpdateFailedUsers.Tables[0].Rows.Count > 0)
                                {
                                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_3571"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                    {
                                        if (UpdateFailedUsers.Tables[0].Columns.Contains("LOGIN_NAME"))
                                            UpdateFailedUsers.Tables[0].Columns["LOGIN_NAME"].Caption = "Login Name";

                                        if (UpdateFailedUsers.Tables[0].Columns.Contains("USER_NAME"))
                                            UpdateFailedUsers.Tables[0].Columns["USER_NAME"].Caption = "User Name";                                                                               

                                        if (UpdateFailedUsers.Tables[0].Columns.Contains("GRP_CNT"))
                                            UpdateFailedUsers.Tables[0].Columns.Remove("GRP_CNT");

                                        UpdateFailedUsers.AcceptChanges();

                                        Utilities.frmHelpGrid frmHelpGrid = new frmHelpGrid("Following users belongs to only one group.", UpdateFailedUsers, "Login Name");
                                        frmHelpGrid.sCalledFrom = "UserGroup";
                                        frmHelpGrid.ShowDialog();
                                    }
                                }

                                int refPF = RemovePersonalFolderUserCache(dsAssignedUsers,ref sErr);
                                if (refPF == -1)
                                    throw new Exception(sErr);
                    
                            }
                            else if (UpdateResult == 2)
                            {
                                if (UpdateFailedUsers != null && UpdateFailedUsers.Tables.Count > 0 && UpdateFailedUsers.Tables[1].Rows.Count > 0)
                                {
                                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_17492"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                                      == DialogResult.Yes)
                                    {
                                        if (UpdateFailedUsers.Tables[1].Columns.Contains("LOGIN_NAME"))
                                            UpdateFailedUsers.Tables[1].Columns["LOGIN_NAME"].Caption = "Login Name";
                                        if (UpdateFailedUsers.Tables[0].Columns.Contains("USER_NAME"))
                                            UpdateFailedUsers.Tables[0].Columns["USER_NAME"].Caption = "User Name";

                                        UpdateFailedUsers.AcceptChanges();

                                        Utilities.frmHelpGrid frmHelpGrid = new frmHelpGrid("Following user(s) belongs to primary group.", UpdateFailedUsers, "USER_ID");
                                        frmHelpGrid.sCalledFrom = "PRIMARY";
                                        frmHelpGrid.ShowDialog();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Shown when the group access check or the edit right fails.
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_4735"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        // Membership can be edited for one group at a time only.
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_2864"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // Nothing was checked.
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2711"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                dsAssignedUsers = null;
                oCommonSearch = null;               
            }

        }
        /// <summary>
        /// Fills the caller's DataSet with LOGIN_NAME and USER_NAME of the group's members, leaving
        /// out disabled users, ordered by USER_NAME. Errors are shown, and the DataSet is kept as
        /// GetData left it.
        /// </summary>
        private void GetGroupUsers(int iGroupCode, ref DataSet oDsAssignedUsers)
        {
            try
            {
                string[] sSQL = new string[1];
                string err = string.Empty;

                sSQL[0] = "*, select UM.LOGIN_NAME,UM.USER_NAME from USERS_IN_GROUP UIG"
                                        + " inner join USER_MSTR UM on UIG.LOGIN_NAME = UM.LOGIN_NAME"
                                        + " where UIG.GROUP_CODE = " + iGroupCode.ToString() + "  and USERDISABLED= 0 order by UM.USER_NAME";

                // Raises only when the result is not 1 and an error text came back.
                if (oTools.GetData(oTools.Native, sSQL, ref oDsAssignedUsers, ref err) != 1 && err.Length > 0)
                    throw new Exception(err);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Sends the membership changes marked in the dialog's table for one group to the
        /// Master/ManageUsersInGroup endpoint. Returns 1 when the call came back without error
        /// messages and -1 otherwise, including when there is nothing to send.
        /// </summary>
        private int UpdateUsers(int iGroupCode, DataSet oDsAssignedUsers, ref DataSet UpdateFailedUsers)
        {
            int iReturn = -1;
            int returnUpdateUserGroup = -1;
            string sErr = string.Empty;
            int iSrvrId;
            string sLoggedInUser;
            string sDate;
            string sGrpDesc;
            string[] sSql = null;
            string[] arrOutPut = null;
            string[] arrOutParams = null;
            Nucleus_GateWay.Utilities.GroupUsersRequest oRequestObject = null;
            Nucleus_GateWay.Utilities.ProcessResponse oProcessResponse = null;
            Nucleus_GateWay.Utilities.GroupUsersInfo oGroupUsersInfo = null;
            Nucleus_GateWay.Utilities.GroupUsers oGroupUsers = null;
            Nucleus_GateWay.cWebAPI oWeb = null;
            string strToken = string.Empty;
            DataRow[] arrAdded;
            DataRow[] arrdeleted;
            string sErrMessage = "";

            try
            {
                // An empty or missing table skips all work and returns -1 without a message.
                if (oDsAssignedUsers != null && oDsAssignedUsers.Tables.Count > 0 && oDsAssignedUsers.Tables[0].Rows.Count > 0)
                {
                    bool boolGotModified = true;
                    // Without a ROW_STATUS column every table is treated as modified; with the
                    // column, a table in which every row is 'O' skips the call.
                    if (oDsAssignedUsers.Tables[0].Columns.Contains("ROW_STATUS"))
                    {
                        DataRow[] changedRows = oDsAssignedUsers.Tables[0].Select("ROW_STATUS <> 'O'");
                        if (changedRows != null && changedRows.Length == 0)
                        {
                            boolGotModified = false;
                        }
                    }


                    if (boolGotModified)
                    {
                        string[] sSQL = new string[1];
                        DataSet oDsUserDetails = new DataSet();
                        string strLoginName = string.Empty;

                        strLoginName = string.Empty;
                        string strLoginName1 = string.Empty;
                        string strUserName = string.Empty;

                        oRequestObject = new Nucleus_GateWay.Utilities.GroupUsersRequest();
                        oProcessResponse = new Nucleus_GateWay.Utilities.ProcessResponse();
                        oGroupUsersInfo = new Nucleus_GateWay.Utilities.GroupUsersInfo();
                        oGroupUsers = new Nucleus_GateWay.Utilities.GroupUsers();
                        oWeb = new Nucleus_GateWay.cWebAPI(ref oTools);
                        strToken = oTools.sToken;

                        if (oRequestObject != null && oRequestObject.Token == null)
                        {
                            oRequestObject.Token = strToken;
                            oRequestObject.USER_GROUP = new List<Nucleus_GateWay.Utilities.GroupUsersInfo>();
                            // One GroupUsersInfo with PROCESS_ID 1 and the group code carries both
                            // removals and additions.
                            oGroupUsersInfo.PROCESS_ID = 1;
                            oGroupUsersInfo.GROUP_CODE = iGroupCode;
                            oGroupUsersInfo.groupUsers = new List<Nucleus_GateWay.Utilities.GroupUsers>();

                            // Rows marked 'D' are resolved to USER_IDs in one IN query and sent
                            // with OPERATION_ID 2.
                            arrdeleted = oDsAssignedUsers.Tables[0].Select("ROW_STATUS = 'D'");
                            if (arrdeleted.Length != 0)
                            {
                                // Example: deleted logins A and B give the list N'A',N'B'.
                                strLoginName = String.Join(",", arrdeleted.CopyToDataTable().AsEnumerable().Select(r => "N'" + oTools.CompileSQL(r["LOGIN_NAME"].ToString()) + "'"));

                                sSQL[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME in(" + strLoginName.ToString() + ")";
                                if (oTools.GetData(oTools.Native, sSQL, ref oDsUserDetails, ref sErrMessage) < 1)
                                    throw new Exception(sErrMessage);
                            }

                            if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 0 && oDsUserDetails.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < oDsUserDetails.Tables[0].Rows.Count; i++)
                                {
                                    oGroupUsers = new Nucleus_GateWay.Utilities.GroupUsers();
                                    oGroupUsers.USER_ID = Convert.ToInt32(oDsUserDetails.Tables[0].Rows[i]["USER_ID"].ToString());
                                    oGroupUsers.OPERATION_ID = 2;
                                    oGroupUsersInfo.groupUsers.Add(oGroupUsers);
                                }
                            }

                            //process added rows
                            arrAdded = oDsAssignedUsers.Tables[0].Select("ROW_STATUS = 'A'");
                            if (arrAdded.Length != 0)
                            {
                                strLoginName1 = String.Join(",", arrAdded.CopyToDataTable().AsEnumerable().Select(r => "N'" + oTools.CompileSQL(r["LOGIN_NAME"].ToString()) + "'"));

                                sSQL[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME in(" + strLoginName1.ToString() + ")";
                                if (oTools.GetData(oTools.Native, sSQL, ref oDsUserDetails, ref sErrMessage) < 1)
                                    throw new Exception(sErrMessage);
                            }

                            if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 0 && oDsUserDetails.Tables[0].Rows.Count > 0)
                            {
                                // Loops over the added rows, taking the matching position in
                                // oDsUserDetails to get each USER_ID.
                                for (int i = 0; i < arrAdded.Length; i++)
                                {
                                    oGroupUsers = new Nucleus_GateWay.Utilities.GroupUsers();
                                    oGroupUsers.USER_ID = Convert.ToInt32(oDsUserDetails.Tables[0].Rows[i]["USER_ID"].ToString());
                                    oGroupUsers.OPERATION_ID = 0;                                    
                                    oGroupUsersInfo.groupUsers.Add(oGroupUsers);
                                }
                            }
                            oRequestObject.USER_GROUP.Add(oGroupUsersInfo);
                        }

                        if (oRequestObject != null && oRequestObject.USER_GROUP.Count > 0 && oRequestObject.USER_GROUP != null)
                        {
                            // Posted only when the request holds the group entry.
                            oProcessResponse = oWeb.Post<Nucleus_GateWay.Utilities.GroupUsersRequest, Nucleus_GateWay.Utilities.ProcessResponse>("Master/ManageUsersInGroup", oRequestObject);
                        }

                        // A null response leaves the result at -1 without raising.
                        if (oProcessResponse != null)
                        {
                            string sErr1 = string.Empty;
                            // Only the first process detail's errors are read. Duplicate messages
                            // are removed, and each remaining text is appended with a trailing "."
                            // unless it is already contained in what has been collected:
                            // "X","X","Y" gives "X.Y.".
                            var oErrorList = System.Linq.Enumerable.Cast<Nucleus_GateWay.Utilities.ErrorDetail>(oProcessResponse.ProcessDetails[0].ErrorDetails).Distinct();
                            foreach (var row in oErrorList)
                            {
                                if(!sErr1.Contains(row.ErrorMsg.ToString())) sErr1 = sErr1 + row.ErrorMsg.ToString() + ".";
                            }

                            // Any collected text fails the call, and the catch returns -1.
                            if (sErr1.Length > 0) throw new Exception(sErr1);
                            returnUpdateUserGroup = 1;
                        }
                    }
                }

                return returnUpdateUserGroup;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Every failure path ends here with -1 after the message box.
                iReturn = returnUpdateUserGroup = -1;
                return returnUpdateUserGroup;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Decides whether the current user may manage a group. Admin access of 1 always allows it;
        /// otherwise the user must be listed for the group in USER_GROUP_ACCESS, or the group must
        /// have no access rows at all and the caller must pass iEditRight 1.
        /// </summary>
        private bool CanAccessGroup(int iGroupCode, int iEditRight)
        {
            int iAdminAccess = -1;
            string sErr = string.Empty;
            bool bCanAccessGroup = false;
            string[] psql = null;
            DataSet oDsGroupIDs = null;
            WSecurity.Tools oScTools = new WSecurity.Tools(ref oTools);

            try
            {
                iAdminAccess = oScTools.GetAdminAccess(oTools.LoginName, ref sErr);

                // Only exactly 1 counts; 0 and -1 go on to the table checks.
                if (iAdminAccess == 1)
                    bCanAccessGroup = true;
                else
                {
                    psql = new string[2];                   
                    oDsGroupIDs = new DataSet();
                    string sErrVal = string.Empty;
                    // Both queries run in one GetData call: Tables[0] holds this login's rows for
                    // the group and Tables[1] holds every row for the group.
                    psql[0] = "*,select * from USER_GROUP_ACCESS where LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' and GROUP_CODE = " + iGroupCode.ToString();
                    psql[1] = "*,select * from USER_GROUP_ACCESS where GROUP_CODE = " + iGroupCode.ToString();

                    if (oTools.GetData(oTools.Native, psql, ref oDsGroupIDs, ref sErrVal) != 1 && sErrVal.Length > 0)
                        throw new Exception(sErrVal);

                    // Example: group 7 administered by X and Y, current user Z, no admin access:
                    // Tables[0] is empty and Tables[1] has 2 rows, so the result is false.
                    if (oDsGroupIDs != null && oDsGroupIDs.Tables.Count > 0 && oDsGroupIDs.Tables[0].Rows.Count > 0)
                    {
                        bCanAccessGroup = true;
                    }

                    // A group with no access rows at all is open to anyone who holds the edit
                    // right.
                    if (oDsGroupIDs != null && oDsGroupIDs.Tables.Count > 0 && oDsGroupIDs.Tables[1].Rows.Count == 0 && iEditRight == 1)
                    {
                        bCanAccessGroup = true;
                    }
                }
                return bCanAccessGroup;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Errors are shown and treated as no access.
                return bCanAccessGroup = false;
            }
            finally
            {
                psql = null;
                oDsGroupIDs = null;
            }
        }

        /// <summary>
        /// Binds the grid to oDsGroups, loading it first when it is null. The grid is unbound
        /// first, so if nothing loads, or the table has no rows, the grid stays empty.
        /// </summary>
        private void FillGroupGrid()
        {
            try
            {
                grdcUGM.DataSource = null;
                if (oDsGroups == null)
                    LoadGroupsData(ref oDsGroups);

                if (oDsGroups != null && oDsGroups.Tables.Count > 0 && oDsGroups.Tables[0].Rows.Count > 0)
                {
                    if (!oDsGroups.Tables[0].Columns.Contains("IMAGE"))
                        oDsGroups.Tables[0].Columns.Add("IMAGE", typeof(int));

                    // GROUP_DESC is made the primary key, which Rows.Find in fUserGroupUpdation
                    // relies on and which rejects a second row with the same description.
                    oDsGroups.Tables[0].PrimaryKey = new DataColumn[] { oDsGroups.Tables[0].Columns["GROUP_DESC"] };

                    // Bound to the DefaultView, so the grid's CHK edits go straight into
                    // oDsGroups.Tables[0], where GetSelectedGroups reads them.
                    grdcUGM.DataSource = oDsGroups.Tables[0].DefaultView;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Loads the groups the current user may see into oDsCopy. Each row starts with CHK 0 and
        /// ROW_STATUS 'U'. On failure the caller gets a new, empty DataSet.
        /// </summary>
        private void LoadGroupsData(ref DataSet oDsCopy)
        {
            string[] psql = null;

            try
            {
                string sErr = string.Empty;
                psql = new string[1];
                string sUser = oTools.LoginName;
                // Here the login must match "ADMIN" exactly, with no case change. ADMIN or
                // admin-group users see every group.
                if (sUser == "ADMIN" || oTools.bAdminGroupUser)
                {
                    psql[0] = "*, SELECT 0 as CHK,'U' as ROW_STATUS,GROUP_CODE, GROUP_DESC, IS_HOD, IS_PM, IS_PE,IS_TC, IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU,LAST_EDITED_BY,LAST_EDITED_ON, SRV_ID FROM USER_GROUP_MSTR ORDER BY GROUP_DESC";
                }
                else
                {
                    // Other users see the groups they have a USER_GROUP_ACCESS row for, plus,
                    // through UNION ALL, the groups with no access rows at all.
                    psql[0] = "*, SELECT 0 as CHK,'U' as ROW_STATUS,UGM.GROUP_CODE, GROUP_DESC, IS_HOD, IS_PM, IS_PE,IS_TC, IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU,LAST_EDITED_BY,LAST_EDITED_ON, SRV_ID FROM USER_GROUP_MSTR UGM " +
                        " INNER join USER_GROUP_ACCESS UGA ON UGA.GROUP_CODE=UGM.GROUP_CODE AND UGA.LOGIN_NAME=N'" + oTools.CompileSQL(sUser) + "'" +
                        " UNION ALL SELECT 0 as CHK,'U' as ROW_STATUS,GROUP_CODE, GROUP_DESC, IS_HOD, IS_PM, IS_PE,IS_TC, IS_VCA, IS_SEC, IS_VEND, IS_CUST, IS_CONS, IS_OU,LAST_EDITED_BY,LAST_EDITED_ON, SRV_ID FROM USER_GROUP_MSTR UGM " +
                        " WHERE NOT EXISTS(SELECT 1 FROM USER_GROUP_ACCESS UGA WHERE UGA.GROUP_CODE=UGM.GROUP_CODE)" +
                        "ORDER BY GROUP_DESC";
                }

                if (oTools.GetData(oTools.Native, psql, ref oDsCopy, ref sErr) != 1 && sErr.Length > 0)
                    throw new Exception(sErr);

                // The IMAGE column is added without a check here, so calling this on a table that
                // already has IMAGE would throw; FillGroupGrid then finds the column already
                // present.
                if (oDsCopy != null && oDsCopy.Tables.Count > 0 && oDsCopy.Tables[0].Rows.Count > 0)
                {
                    oDsCopy.Tables[0].Columns.Add("IMAGE", typeof(int));
                    oDsCopy.Tables[0].PrimaryKey = new DataColumn[] { oDsCopy.Tables[0].Columns["GROUP_DESC"] };
                }
                // Marks every row unchanged, so later RowState checks start from a clean table.
                oDsCopy.AcceptChanges();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // A new, empty DataSet replaces whatever GetData left, so FillGroupGrid finds no
                // tables and leaves the grid unbound.
                oDsCopy = new DataSet();
            }
            finally
            {
                psql = null;
            }
        }
        /// <summary>
        /// Returns in the ref argument a new DataSet whose only table holds copies of the rows with
        /// CHK = 1. Edits to the copy do not reach the grid. With no checked rows the DataSet has
        /// no tables.
        /// </summary>
        private void GetSelectedGroups(ref DataSet oDsSelectedGroups)
        {
            try
            {
                // Pushes any checkbox still being edited into the DataRow before the CHK filter
                // runs.
                gvGroups.PostEditor();
                gvGroups.UpdateCurrentRow();

                oDsSelectedGroups = new DataSet();

                if (oDsGroups != null && oDsGroups.Tables.Count > 0 && oDsGroups.Tables[0].Rows.Count > 0)
                {
                    // The filter uses the value 1 that the checkbox editor stores for a ticked
                    // row.
                    DataRow[] drSelected = oDsGroups.Tables[0].Select("CHK = 1");
                    if (drSelected != null && drSelected.Length != 0)
                        oDsSelectedGroups.Tables.Add(drSelected.CopyToDataTable());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // On error the result is emptied so callers see no selection.
                oDsSelectedGroups.Clear();
            }
        }

        /// <summary>
        /// Returns 1 when the login has any USER_GROUP_ACCESS row, 0 when it has none, and -1 on
        /// query failure, on a missing table (with sErr set to M_7247) or on an exception.
        /// </summary>
        private int CanAddNewGroup(string sLoggedInUser, ref string sErr)
        {
            string[] psql = new string[1];
            int iCanEdit = -1;
            DataSet oDsGrpIDs = new DataSet();

            try
            {
                psql[0] = "*,SELECT GROUP_CODE FROM USER_GROUP_ACCESS WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoggedInUser) + "'";

                iCanEdit = oTools.GetData(oTools.Native, psql, ref oDsGrpIDs, ref sErr);
                // Any GetData result other than -1 is treated as a completed query.
                if (iCanEdit != -1)
                {
                    if (oDsGrpIDs != null && oDsGrpIDs.Tables.Count > 0)
                    {


                        if (oDsGrpIDs.Tables[0].Rows.Count > 0)
                        {
                            iCanEdit = 1;
                        }
                        else
                        {
                            iCanEdit = 0;
                        }
                    }
                    else
                    {
                        iCanEdit = -1;
                        sErr = WMsg.MsgManager.GetMessage("M_7247");
                    }
                }
                else
                {
                    iCanEdit = -1;
                }

                return (iCanEdit);
            }
            catch (Exception exc)
            {
                return (-1);
            }
        }

        /// <summary>
        /// Returns 1 when the login has a USER_GROUP_ACCESS row for the given group, 0 when not,
        /// and -1 on failure. An exception returns whatever value iCanEdit held at that moment.
        /// </summary>
        private int CanEditRemoveGroup(string sLoggedInUser, int iGroupCode, ref string sErr)
        {
            string[] psql = new string[1];
            int iCanEdit = -1;
            DataSet oDsGrpAdmin = new DataSet();

            try
            {
                psql[0] = "*,SELECT * FROM USER_GROUP_ACCESS WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoggedInUser) + "' AND GROUP_CODE = " + iGroupCode.ToString();
                iCanEdit = oTools.GetData(oTools.Native, psql, ref oDsGrpAdmin, ref sErr);
                if (iCanEdit != -1)
                {
                    if (oDsGrpAdmin != null && oDsGrpAdmin.Tables.Count > 0)
                    {
                     
                        if (oDsGrpAdmin.Tables[0].Rows.Count > 0)
                        {
                            iCanEdit = 1;
                        }
                        else
                        {
                            iCanEdit = 0;
                        }
                    }
                    else
                    {
                        iCanEdit = -1;
                        sErr = WMsg.MsgManager.GetMessage("M_7247");
                    }
                }
                else
                {
                    iCanEdit = -1;
                }

                return (iCanEdit);
            }
            catch (Exception exc)
            {
                return (iCanEdit);
            }

        }

        /// <summary>
        /// Fills oDsGrpAdmins with two tables from one GetData call. Tables[0] lists every admin of
        /// each selected group; Tables[1] lists the users who administer all selected groups. Every
        /// row starts as 'O'. Errors come back in sErr, prefixed with the M_5726 text.
        /// </summary>
        private void GetGroupAdmins(DataSet oDsSelectedGroups, out DataSet oDsGrpAdmins, ref string sErr)
        {
            string[] sSqlArray = null;
            // Created before the try, so the out parameter is never left null, even when nothing
            // is selected.
            oDsGrpAdmins = new DataSet();
            try
            {
                int iRetVal = -1;
                sErr = "";
                sSqlArray = new string[2];
                string sGrpCode = string.Empty;

                if (oDsSelectedGroups != null && oDsSelectedGroups.Tables.Count > 0 && oDsSelectedGroups.Tables[0].Rows.Count > 0)
                {

                    // Comma list of the selected codes; Field<int> needs GROUP_CODE to be an int
                    // column.
                    sGrpCode = String.Join(",", oDsSelectedGroups.Tables[0].AsEnumerable().Select(r => r.Field<int>("GROUP_CODE")));

                    sSqlArray[0] = "*,SELECT UGM.GROUP_CODE, UGM.GROUP_DESC, UGA.LOGIN_NAME, UM.USER_NAME, " +
                            " 'O' as ROW_STATUS " +
                            " FROM USER_GROUP_MSTR UGM " +
                            " INNER JOIN USER_GROUP_ACCESS UGA ON UGM.GROUP_CODE = UGA.GROUP_CODE " +
                            " INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = UGA.LOGIN_NAME " +
                            " WHERE UGA.GROUP_CODE IN (" + sGrpCode + " ) ";

                    string sSql1 = string.Empty;

                    // With several groups the second query adds one self-join per group. Example:
                    // codes 3 and 8 add aliases USER_GROUP_ACCESS_3 and USER_GROUP_ACCESS_8, each
                    // needing the same login with that code, so only logins that administer both
                    // groups remain.
                    if (oDsSelectedGroups.Tables[0].Rows.Count > 1)
                    {
                        int iSelGrpCode = -1;
                        sSql1 = "*,select distinct USER_GROUP_ACCESS.LOGIN_NAME,UM.USER_NAME, 'O' as ROW_STATUS from USER_GROUP_ACCESS USER_GROUP_ACCESS ";

                        for (int i = 0; i < oDsSelectedGroups.Tables[0].Rows.Count; i++)
                        {
                            // A code that does not parse leaves 0, which produces an alias ending
                            // in _0 and a join on code 0.
                            int.TryParse(oTools.CompileSQL(oDsSelectedGroups.Tables[0].Rows[i]["GROUP_CODE"].ToString()), out iSelGrpCode);

                            sSql1 = sSql1 + " inner join USER_GROUP_ACCESS USER_GROUP_ACCESS_" + iSelGrpCode.ToString() + " on "
                                            + " USER_GROUP_ACCESS.LOGIN_NAME=USER_GROUP_ACCESS_" + iSelGrpCode.ToString() + ".LOGIN_NAME "
                                            + " and USER_GROUP_ACCESS_" + iSelGrpCode.ToString() + ".GROUP_CODE=" + iSelGrpCode.ToString();
                        }

                        sSql1 += " inner join USER_MSTR UM on UM.LOGIN_NAME = USER_GROUP_ACCESS.LOGIN_NAME";
                    }
                    else
                    {
                        // With a single group, 1=2 returns an empty table with the same columns,
                        // so Tables[1] still exists for the later steps.
                        sSql1 = "*,select LOGIN_NAME,USER_NAME, 'O' as ROW_STATUS from USER_MSTR where 1=2";
                    }

                    sSqlArray[1] = sSql1;

                    iRetVal = oTools.GetData(oTools.Native, sSqlArray, ref oDsGrpAdmins, ref sErr);
                    // Raises only when the result is not 1 and error text came back; the catch
                    // puts the prefixed message in sErr.
                    if (iRetVal != 1 && sErr.Length > 0)
                        throw new Exception(sErr);
                }
            }
            catch (Exception exc)
            {
                sErr = WMsg.MsgManager.GetMessage("M_5726") + exc.Message;
            }
        }
        /// <summary>
        /// Shows the user list dialog for editing admins, then merges the result into
        /// oDs_GrpAdmins. With one group, the dialog edits that group's admins directly; with
        /// several, it edits the admins they share, and the result is spread over every selected
        /// group. Nothing changes unless the dialog is closed with OK.
        /// </summary>
        private void AssignGrpAdmins(ref DataSet oDs_GrpAdmins, DataSet oDsSelectedGroups, ref string sErr)
        {
            DataSet oDsCopy = null;
            bool bSaveUser = false;
            bool bSingleGroupSelected = false;

            try
            {
                if (oDsSelectedGroups != null && oDsSelectedGroups.Tables.Count > 0 && oDsSelectedGroups.Tables[0].Rows.Count > 0)
                {
                    if (oDsSelectedGroups.Tables[0].Rows.Count == 1)
                    {
                        bSingleGroupSelected = true;
                    }
                    else if (oDsSelectedGroups.Tables[0].Rows.Count > 1)
                    {
                        bSingleGroupSelected = false;
                    }

                }


                if (oDs_GrpAdmins != null && oDs_GrpAdmins.Tables.Count > 0)
                {
                    // The dialog works on a copy, so a cancelled dialog leaves the caller's data
                    // untouched.
                    oDsCopy = oDs_GrpAdmins.Copy();
                    // For several groups the per-group table is removed, so the dialog's first
                    // table becomes the shared-admin list from Tables[1].
                    if (!bSingleGroupSelected)
                        oDsCopy.Tables.Remove(oDsCopy.Tables[0]);
                    else
                    {
                        // When every admin row is 'W', or there are no rows, the copy is cleared
                        // and the dialog opens empty.
                        if ((oDs_GrpAdmins.Tables[0].Select("ROW_STATUS <> 'W'") == null ||
                            oDs_GrpAdmins.Tables[0].Select("ROW_STATUS <> 'W'").Length == 0))
                        {
                            oDsCopy.Clear();
                        }
                    }

                    Search.frmUserList frmUser = new Search.frmUserList(ref oTools, ref oDsCopy);

                    if (!bSingleGroupSelected)
                    {
                        // The ADMIN-group flag is raised only when several groups are selected and
                        // one of them is named exactly "ADMIN".
                        for (int i = 0; i < oDsSelectedGroups.Tables[0].Rows.Count; i++)
                        {
                            if (oDsSelectedGroups.Tables[0].Rows[i]["GROUP_DESC"].ToString() == "ADMIN")
                                frmUser.bIsGroupAdmin = true;
                        }
                    }

                    frmUser.bFromBasicDetails = true;

                    frmUser.ShowDialog();
                    frmUser.Dispose();

                    if (frmUser.bOKClick)
                    {
                        bSaveUser = true;
                        // The copy is loosened after OK, with LOGIN_NAME allowed to be null and no
                        // primary key, before the merge steps below edit or add rows.
                        oDsCopy.Tables[0].Columns["LOGIN_NAME"].AllowDBNull = true;
                        oDsCopy.Tables[0].PrimaryKey = null;
                    }
                }


                if (bSaveUser)
                {
                    if (bSingleGroupSelected)
                    {
                        // In the single-group case the edited copy becomes the result outright,
                        // replacing the caller's DataSet.
                        UpdateAdmin_SingleGrp(ref oDsCopy, oDsSelectedGroups, ref sErr);
                        oDs_GrpAdmins = oDsCopy.Copy();
                    }
                    else
                    {
                        // In the multi-group case the shared-admin edits are applied to every
                        // selected group inside oDs_GrpAdmins.
                        UpdateAdmin_MultipleGrp(oDsCopy,oDsSelectedGroups, ref oDs_GrpAdmins, ref sErr);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message,"",this.Name, "Masters");
                }
                catch
                {
                }
            }
            finally
            {
                // Only the local reference is cleared; the single-group branch kept its own Copy.
                oDsCopy = null;
            }
        }

        /// <summary>
        /// Turns the dialog's edits for one group into the final admin list: rows marked 'D' are
        /// removed, and rows marked 'A' get the group's code and description and become 'O'. Other
        /// rows keep their status, so 'W' rows are still skipped later by Update_GrpAdminAccess.
        /// </summary>
        private void UpdateAdmin_SingleGrp(ref DataSet oDsGrpUsers, DataSet oDsSelectedGroups, ref string sErr)
        {

            try
            {
                DataRow[] arrdeleted = oDsGrpUsers.Tables[0].Select("ROW_STATUS = 'D'");
                if (arrdeleted != null && arrdeleted.Length != 0)
                {
                    for (int i = 0; i < arrdeleted.Length; i++)
                    {
                        // Delete only marks the rows; the AcceptChanges that follows removes them
                        // before the added rows are processed.
                        arrdeleted[i].Delete();
                    }
                }

                oDsGrpUsers.AcceptChanges();

                DataRow[] arrAdded = oDsGrpUsers.Tables[0].Select("ROW_STATUS = 'A'");
                if (arrAdded != null && arrAdded.Length != 0)
                {
                    for (int i = 0; i < arrAdded.Length; i++)
                    {
                        // The added rows come from the user list without group details, so the one
                        // selected group's code and description are copied in.
                        arrAdded[i]["GROUP_CODE"] = oDsSelectedGroups.Tables[0].Rows[0]["GROUP_CODE"];
                        arrAdded[i]["GROUP_DESC"] = oDsSelectedGroups.Tables[0].Rows[0]["GROUP_DESC"];
                        arrAdded[i]["ROW_STATUS"] = "O";
                    }
                }

                oDsGrpUsers.AcceptChanges();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Applies the edits made to the shared-admin list to the per-group data: removals first,
        /// then additions, both working on oDsGrpAdmins.
        /// </summary>
        private void UpdateAdmin_MultipleGrp(DataSet oDsGrpUsers, DataSet oDsSelectedGroups, ref DataSet oDsGrpAdmins, ref string sErr)
        {
            try
            {
                DataRow[] arrdeleted = oDsGrpUsers.Tables[0].Select("ROW_STATUS = 'D'");
                if (arrdeleted != null && arrdeleted.Length != 0)
                {
                    RemoveFromGrpAdmin(arrdeleted, ref oDsGrpAdmins, ref sErr);
                }

                DataRow[] arrAdded = oDsGrpUsers.Tables[0].Select("ROW_STATUS = 'A'");
                if (arrAdded != null && arrAdded.Length != 0)
                {
                    AddToGrpAdmin(arrAdded, oDsSelectedGroups, ref oDsGrpAdmins, ref sErr);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// For each added user, adds an admin row in Tables[0] for every selected group that lacks
        /// one, and adds one row to the shared list in Tables[1]. Example: user U, groups 3 and 8,
        /// U already admin of 3, gives one new Tables[0] row for group 8.
        /// </summary>
        private void AddToGrpAdmin(DataRow[] AddedUsers, DataSet oDsSelectedGroups, ref DataSet oDs_GrpAdmins, ref string sErr)
        {
            try
            {
                string sCurLogin = string.Empty;
                string sCurUser = string.Empty;

                for (int i = 0; i < AddedUsers.Length; i++)
                {
                    DataRow[] filter = null;
                    DataRow drNewRow = null;

                    // The values used in the filters below are passed through CompileSQL before
                    // being placed inside the quotes.
                    sCurLogin = oTools.CompileSQL(AddedUsers[i]["LOGIN_NAME"].ToString());
                    sCurUser = oTools.CompileSQL(AddedUsers[i]["USER_NAME"].ToString());
                    for (int j = 0; j < oDsSelectedGroups.Tables[0].Rows.Count; j++)
                    {
                        filter = null;
                        filter = oDs_GrpAdmins.Tables[0].Select("GROUP_CODE = " + oTools.CompileSQL(oDsSelectedGroups.Tables[0].Rows[j]["GROUP_CODE"].ToString()) + " and LOGIN_NAME = '" + sCurLogin + "'");

                        // The existence check prevents a second row for the same group and login,
                        // which would otherwise become a second insert statement.
                        if (filter == null || filter.Length == 0)
                        {
                            drNewRow = oDs_GrpAdmins.Tables[0].NewRow();

                            drNewRow["LOGIN_NAME"] = sCurLogin;
                            drNewRow["USER_NAME"] = sCurUser;
                            drNewRow["GROUP_CODE"] = oDsSelectedGroups.Tables[0].Rows[j]["GROUP_CODE"];
                            drNewRow["GROUP_DESC"] = oDsSelectedGroups.Tables[0].Rows[j]["GROUP_DESC"];
                            drNewRow["ROW_STATUS"] = "O";

                            filter = oDs_GrpAdmins.Tables[0].Select("LOGIN_NAME = '" + sCurLogin + "'");
                            oDs_GrpAdmins.Tables[0].Rows.Add(drNewRow);
                        }
                    }

                    //add to users_in_group
                    DataRow dr = oDs_GrpAdmins.Tables[1].NewRow();
                    dr["LOGIN_NAME"] = sCurLogin;
                    dr["USER_NAME"] = sCurUser;
                    dr["ROW_STATUS"] = "O";
                    oDs_GrpAdmins.Tables[1].Rows.Add(dr);

                    // Commits after each user, so the next user's Select calls see the rows just
                    // added.
                    oDs_GrpAdmins.AcceptChanges();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// For each removed user, deletes every Tables[0] row with that login, which covers all
        /// selected groups, and removes the first matching row from the shared list in Tables[1].
        /// </summary>
        private void RemoveFromGrpAdmin(DataRow[] RemovedUsers, ref DataSet oDs_GrpAdmins, ref string sErr)
        {

            try
            {
                string sCurLogin = string.Empty;
                DataRow[] filter = null;

                for (int i = 0; i < RemovedUsers.Length; i++)
                {
                    sCurLogin = oTools.CompileSQL(RemovedUsers[i]["LOGIN_NAME"].ToString());

                    filter = oDs_GrpAdmins.Tables[0].Select("LOGIN_NAME = '" + sCurLogin + "'");

                    if (filter != null && filter.Length != 0)
                    {
                        for (int j = 0; j < filter.Length; j++)
                        {
                            // Every group row for the login is marked deleted, since Tables[0]
                            // holds rows for the selected groups only.
                            filter[j].Delete();
                        }
                    }

                    //remove from users_in_group
                    DataRow[] drFilter1 = oDs_GrpAdmins.Tables[1].Select("LOGIN_NAME = '" + sCurLogin + "'");
                    if (drFilter1 != null && drFilter1.Length != 0)
                    {
                        drFilter1[0].Delete();
                    }

                    // Commits the deletions after each user, so the rows are gone before the next
                    // user's Select.
                    oDs_GrpAdmins.AcceptChanges();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Rewrites USER_GROUP_ACCESS for the selected groups in one batch: it first deletes all
        /// their rows, then inserts each admin row in Tables[0] that is not 'W'. Returns the
        /// ExecuteSQL result, -1 when nothing is selected, and -1 after a shown error.
        /// </summary>
        private int Update_GrpAdminAccess(DataSet oDsSelectedGroups, DataSet oDs_GrpAdmins, ref string sErr)
        {
            int iRetVal = -1;
            int iRetVal1 = -1;
            string sSql = string.Empty;
            string[] psql = null;
            string[] poutput = null;
            System.Collections.ArrayList arr;

            try
            {
                arr = new System.Collections.ArrayList();

                if (oDsSelectedGroups.Tables[0].Rows.Count > 0)
                {
                    // delete all previous admins
                    string strGroups = String.Join(",", oDsSelectedGroups.Tables[0].AsEnumerable().Select(r => r.Field<int>("GROUP_CODE")));

                    // The DELETE goes first in the batch, so the inserts rebuild the admin list
                    // from scratch. An empty admin table leaves the groups with no admins at all.
                    arr.Add("DELETE FROM USER_GROUP_ACCESS WHERE GROUP_CODE IN (" + strGroups + ")");

                    if (oDs_GrpAdmins != null && oDs_GrpAdmins.Tables.Count > 0 && oDs_GrpAdmins.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = null;

                        for (int i = 0; i < oDs_GrpAdmins.Tables[0].Rows.Count; i++)
                        {
                            dr = oDs_GrpAdmins.Tables[0].Rows[i];

                            // Rows marked 'W' are left out, so those users have no access row
                            // after the rewrite.
                            if (!dr["ROW_STATUS"].Equals("W"))
                            {
                                string[] sSQL = new string[1];
                                DataSet oDsUserDetails = new DataSet();

                                sSQL[0] = "*,SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.CompileSQL(dr["LOGIN_NAME"].ToString()) + "'";
                                // One lookup per admin row; a failing lookup throws before any
                                // statement has been executed.
                                if (oTools.GetData(oTools.Native, sSQL, ref oDsUserDetails, ref sErr) < 1)
                                {
                                    throw new Exception(sErr);
                                }

                                // A login with no USER_MSTR row gets no insert, and after the
                                // DELETE it no longer administers that group.
                                if (oDsUserDetails != null && oDsUserDetails.Tables.Count > 0 && oDsUserDetails.Tables[0].Rows.Count > 0)
                                {
                                    // The IF NOT EXISTS guard keeps a pair listed twice in the
                                    // table from producing duplicate rows. Example: groups 3 and 8
                                    // with rows (3,U) and (8,U) give one DELETE plus two guarded
                                    // inserts.
                                    arr.Add("IF NOT EXISTS (SELECT 1 FROM USER_GROUP_ACCESS WHERE " +
                                       " GROUP_CODE = " + dr["GROUP_CODE"]?.ToString() + " AND LOGIN_NAME = N'" + oTools.CompileSQL(dr["LOGIN_NAME"].ToString()) + "') " +
                                        "BEGIN " +
                                        " INSERT INTO USER_GROUP_ACCESS (GROUP_CODE,USER_ID,LOGIN_NAME) " +
                                        " VALUES " +
                                        " (" + dr["GROUP_CODE"].ToString() + "," + oDsUserDetails.Tables[0].Rows[0]["USER_ID"]?.ToString() + ",N'" + oTools.CompileSQL(dr["LOGIN_NAME"].ToString()) + "') END ");
                                }
                            }
                        }
                    }

                    if (arr.Count > 0)
                    {
                        // The ArrayList is copied into string arrays because ExecuteSQL takes a
                        // string array.
                        psql = new string[arr.Count];
                        poutput = new string[arr.Count];
                        arr.CopyTo(psql);

                        if (psql.Length != 0)
                        {
                            // All statements run in one ExecuteSQL call; a non-1 result with error
                            // text raises.
                            iRetVal1 = oTools.ExecuteSQL(oTools.Native, psql, ref poutput, ref sErr);
                            if (iRetVal1 != 1 && sErr.Length > 0)
                                throw new Exception(sErr);
                        }

                    }
                }

                // The caller treats only -1 as failure.
                return iRetVal1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return iRetVal1 = -1;
            }
            finally
            {
                arr = null;
                psql = null;
                poutput = null;
            }
        }
        #endregion Functions
    }
}

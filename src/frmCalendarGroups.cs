/*
 * Lets a user assign a calendar to each user group and then pushes that choice into the tables
 * that depend on it. On load the form checks admin access, loads every group with its calendar
 * name into the tree list and binds it to the table's default view. The button in the calendar
 * column opens a picker whose result is written into the one selected row. OK turns every row that
 * has a calendar into a batch of update statements, then re-adds the affected notification tasks
 * and shows any tasks that failed.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    public partial class frmCalendarGroups : Form
    {
        /// <summary>
        /// Shared helper passed in by the caller; it is used for data access, error logging, the
        /// login name and message box titles.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// The constructor sets this to null, and FillTreelistGroups fills it through GetData by
        /// reference. Its first table is both the tree list's data source and the input the OK
        /// handler reads.
        /// </summary>
        public DataSet oDsGroupDetails = new DataSet();
        #region Constructor & Load
        //Constructor and Form Loading
        public frmCalendarGroups(ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
            oDsGroupDetails = null;
        }

        /// <summary>
        /// Runs once when the form loads. Access is checked before the data is loaded, so a user
        /// without admin rights still sees the groups but cannot change or save them.
        /// </summary>
        private void frmGroups_Load(object sender, EventArgs e)
        {
            int ln_retval = -1;
            string ls_msg = "";

            Cursor.Current = Cursors.WaitCursor;
            Shared.WidowsXP.XPVisualize(this);
            try
            {


                WSecurity.Tools loSecTools = new WSecurity.Tools(ref oTools);
                ln_retval = loSecTools.GetAdminAccess(oTools.LoginName, ref ls_msg);
                // A result of 0 or -1 makes the calendar column read-only and disables OK. Any
                // other value leaves both enabled.
                if ((ln_retval == 0) || (ln_retval == -1))
                {
                    tlcNotification.OptionsColumn.AllowEdit = false;
                    btnCalGpOk.Enabled = false;
                }

                ln_retval = FillTreelistGroups(xtlCGN);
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
        }
        #endregion

        #region  Methods
        //Fill groups in TreelistGroups
        public int FillTreelistGroups(DevExpress.XtraTreeList.TreeList xtlCGN)
        {
            int ln_retval = -1;
            string ls_msg = "";
            string[] qry = new string[3];
            string[] lsaRowFilter = new string[1];

            xtlCGN.ClearNodes();
            try
            {

                qry[0] = "*,SELECT UM.CALENDAR_ID,UM.GROUP_DESC,UM.GROUP_CODE,CM.CALENDAR_NAME FROM USER_GROUP_MSTR UM LEFT JOIN CALENDAR_MASTER CM ON UM.CALENDAR_ID=CM.CALENDAR_ID ORDER BY GROUP_DESC";
                ln_retval = oTools.GetData(oTools.Native, qry, ref oDsGroupDetails, ref ls_msg);
                // A GetData result other than 1 shows the message, but execution still goes on to
                // bind the first table. Any exception raised there is reported by the catch below.
                if (ln_retval != 1)
                    MessageBox.Show(ls_msg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);


                // Binding to the DefaultView means edits made in the grid land in the same table
                // that btnCalGpOk_Click later reads.
                xtlCGN.DataSource = oDsGroupDetails.Tables[0].DefaultView;

                xtlCGN.KeyFieldName = "GROUP_DESc";





            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ln_retval = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "FillTreelistGroups", this.Name, "Masters");
                }
                catch
                {
                }

            }

            return 1;
        }

        #endregion

        /// <summary>
        /// Follows the same steps as ribCalenderList_ButtonClick: pick a calendar, then copy it
        /// into the single selected row.
        /// </summary>
        private void ribCalenderList_Click(object sender, EventArgs e)
        {
            try
            {
                frmCalendarUserList oFrmCalendarList = new frmCalendarUserList(ref oTools);
                oFrmCalendarList.StartPosition = FormStartPosition.CenterScreen;
                oFrmCalendarList.ShowDialog();

                if (xtlCGN.Selection.Count == 1 && oFrmCalendarList.Calendername != string.Empty && oFrmCalendarList.CalenderId != -1)
                {
                    xtlCGN.Selection[0][tlcNotification] = oFrmCalendarList.Calendername;
                    xtlCGN.Selection[0][tlcCalendarid] = oFrmCalendarList.CalenderId;
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnCalGpCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tsSelect_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves calendar assignments. If no row has a CALENDAR_ID, nothing runs and the dialog
        /// stays open. The dialog closes only after the updates and the task refresh succeed.
        /// </summary>
        private void btnCalGpOk_Click(object sender, EventArgs e)
        {
            int iGrpCode = 0;
            string sCalName;
            string sCalid;
            string sGpDesc;
            int CntNew = 0;
            int retVal = -1;
            string[] arrQuery;
            string[] arrOutput = new string[1];
            DataRow[] oDR;
            DataSet oDs = new DataSet();
            Nucleus_GateWay.cUtilities oUtilities = null;
            Nucleus_GateWay.cWorkBreakdownStructure oClsBDS = null;
            DataSet oDsTask = null;
            string errMsg = string.Empty;
            DataRow oDataRow = null;
            DataRow[] oDr = null;
            DataTable dtTemp = null;
            DataSet dsWFRange = null;
            DataTable oDtUniqueTask = null;
            string errmsg = "";
            try
            {

                iGrpCode = Convert.ToInt32(oDsGroupDetails.Tables[0].Rows[0]["GROUP_CODE"].ToString());
                sCalName = oDsGroupDetails.Tables[0].Rows[0]["CALENDAR_NAME"].ToString();
                sCalid = oDsGroupDetails.Tables[0].Rows[0]["CALENDAR_ID"].ToString();
                sGpDesc = oDsGroupDetails.Tables[0].Rows[0]["GROUP_DESC"].ToString();



                // Works on a copy of the bound view, so calendars picked in the grid but not yet
                // saved are included. Rows whose calendar is still null are skipped.
                oDR = oDsGroupDetails.Tables[0].DefaultView.ToTable().Select("CALENDAR_ID IS NOT NULL");
                if (oDR != null && oDR.Length > 0)
                {
                    // The array holds six slots per row plus one, while each row adds at most five
                    // statements. For 2 rows that is 13 slots with 10 filled. Unfilled slots stay
                    // null.
                    arrQuery = new string[oDR.Length * 6 + 1];
                    foreach (DataRow drw in oDR)
                    {

                        // Sets the group's own calendar. This statement is added for every
                        // selected row.
                        arrQuery[CntNew] = "UPDATE USER_GROUP_MSTR SET CALENDAR_ID = " + drw["CALENDAR_ID"]?.ToString() + "where GROUP_CODE =" + drw["GROUP_CODE"];
                        CntNew = CntNew + 1;
                        // For a non-empty id, four more statements copy the calendar into
                        // escalation groups and users, and into notification group and resource
                        // pools. They change only records whose calendar is still null, so
                        // calendars already set there are kept.
                        if (drw["CALENDAR_ID"].ToString().Length > 0)
                        {
                            arrQuery[CntNew] = "update WF_TEAM_ESCAL_GROUP set calendar_id = " + drw["CALENDAR_ID"] + " where CALENDAR_ID is null  and GROUP_CODE =N'" + drw["GROUP_CODE"] + "'";
                            CntNew = CntNew + 1;
                            arrQuery[CntNew] = "update wf_team_escal_user set calendar_id = " + drw["CALENDAR_ID"] + " where CALENDAR_ID is null  and login_name IN (SELECT LOGIN_NAME FROM USERS_IN_GROUP WHERE GROUP_CODE =" + drw["GROUP_CODE"] + ")";
                            CntNew = CntNew + 1;
                            arrQuery[CntNew] = "update DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL set calendar_id = " + drw["CALENDAR_ID"] + " where CALENDAR_ID is null  and GROUP_CODE =N'" + drw["GROUP_CODE"] + "'";
                            CntNew = CntNew + 1;
                            arrQuery[CntNew] = "update DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL set calendar_id = " + drw["CALENDAR_ID"] + " where CALENDAR_ID is null  and login_name IN (SELECT LOGIN_NAME FROM USERS_IN_GROUP WHERE GROUP_CODE =" + drw["GROUP_CODE"] + ")";
                            CntNew = CntNew + 1;
                        }

                    }
                    // All statements go in one call. On failure a message is shown and the
                    // dialog stays open.
                    retVal = oTools.ExecuteSQL(oTools.Native, arrQuery, ref arrOutput, ref errmsg);
                    if (retVal != 1)
                    {
                        MessageBox.Show(errmsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    arrQuery = new string[1];
                    // Finds notification rows whose login belongs to a group that now has a
                    // calendar. OUTER APPLY with TOP 1 picks one group per user, and the WHERE
                    // clause drops users with no such group.
                    arrQuery[0] = " *,SELECT WN.TASK_ID,WN.LOGIN_NAME,D.CALENDAR_ID,D.GROUP_CODE FROM ALRARO_NOTIFICATION WN \r\n                    OUTER APPLY\r\n                    (SELECT TOP 1 UGM.CALENDAR_ID,UGM.GROUP_CODE FROM USERS_IN_GROUP UIG \r\n                    INNER JOIN USER_GROUP_MSTR UGM ON UGM.GROUP_CODE = UIG.GROUP_CODE \r\n                    WHERE UIG.LOGIN_NAME = WN.LOGIN_NAME) AS D\r\n                    WHERE D.CALENDAR_ID IS NOT NULL";
                    retVal = oTools.GetData(oTools.Native, arrQuery, ref oDs, ref errmsg);
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        oClsBDS = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);

                        oDsTask = new DataSet();
                        // Loads the empty task schema for the ADD operation. Its INPUT_MAIN table
                        // is filled below and passed to ManageTask.
                        if (oClsBDS.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.ADD, ref oDsTask, ref errMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            throw new Exception(errMsg);
                        }
                        oDtUniqueTask = new DataTable();
                        // Reduces the result to distinct TASK_ID values, so a task linked to
                        // several logins is submitted once.
                        oDtUniqueTask = new DataView(oDs.Tables[0]).ToTable(true, "TASK_ID");
                        if (oDtUniqueTask != null && oDtUniqueTask.Rows.Count > 0)
                        {
                            for (int iUnqTask = 0; iUnqTask < oDtUniqueTask.Rows.Count; iUnqTask++)
                            {
                                oDataRow = oDsTask.Tables["INPUT_MAIN"].NewRow();
                                // The task id is written to both PROCESS_ID and TASK_ID of the
                                // input row.
                                oDataRow["PROCESS_ID"] = oDtUniqueTask.Rows[iUnqTask]["TASK_ID"];
                                oDataRow["TASK_ID"] = oDtUniqueTask.Rows[iUnqTask]["TASK_ID"];
                                oDsTask.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
                            }
                            if (oClsBDS.ManageTask(Shared.NucleusEnumerators.Task.Operations.ADD, ref oDsTask, ref errMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                            {
                                throw new Exception(errMsg);
                            }

                            // After ManageTask, rows marked with a _PROCESS_STATUS_ of '-1' are
                            // treated as failed. They are copied into a separate dataset with
                            // constraints off and listed in a help window. The method then
                            // returns, so the dialog stays open.
                            if (oDsTask.Tables["INPUT_MAIN"].Columns.Contains("_PROCESS_STATUS_"))
                            {
                                oDr = oDsTask.Tables["INPUT_MAIN"].Select(" _PROCESS_STATUS_ = '-1' ");
                                if (oDr != null && oDr.Length != 0)
                                {

                                    dtTemp = oDsTask.Tables["INPUT_MAIN"].Clone();
                                    for (int i = 0; i < oDr.Length; i++)
                                        dtTemp.ImportRow(oDr[i]);

                                    dsWFRange = new DataSet();
                                    dsWFRange.Tables.Add(dtTemp.Clone());
                                    dsWFRange.EnforceConstraints = false;
                                    dsWFRange.Tables[0].Merge(dtTemp);


                                    bool isLogView = false, isFirstPage = false;

                                    oUtilities = new Nucleus_GateWay.cUtilities(ref this.oTools);
                                    oUtilities.ShowHelpWindow(
                                            ref oDsTask
                                            , dsWFRange
                                            , "Task update operation failed for the followings tasks."
                                            , isLogView
                                            , ref isFirstPage
                                            , true
                                            , false);

                                    return;

                                }
                            }
                        }
                    }
                    // Reached when the statements succeeded and either no tasks matched or no task
                    // was marked as failed.
                    Close();

                }


            }


            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                oDs = null;
                oUtilities = null;
                oClsBDS = null;
                oDsTask = null;
                errMsg = string.Empty;
                oDataRow = null;
                oDr = null;
                dtTemp = null;
                dsWFRange = null;
                oDtUniqueTask = null;
            }
        }

        private void xtlCGN_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {

        }

        private void ribCalenderList_Click(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the calendar picker modally. The picked name and id are written into the selected
        /// row's name and id cells only when exactly one row is selected, the name is not empty and
        /// the id is not -1. Cancelling the picker, or selecting several rows, leaves the grid
        /// unchanged.
        /// </summary>
        private void ribCalenderList_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                frmCalendarUserList oFrmCalendarList = new frmCalendarUserList(ref oTools);
                oFrmCalendarList.StartPosition = FormStartPosition.CenterScreen;
                oFrmCalendarList.ShowDialog();

                if (xtlCGN.Selection.Count == 1 && oFrmCalendarList.Calendername != string.Empty && oFrmCalendarList.CalenderId != -1)
                {
                    xtlCGN.Selection[0][tlcNotification] = oFrmCalendarList.Calendername;
                    // The id cell is bound to CALENDAR_ID, which is the column the OK handler
                    // filters on and writes into the update statements.
                    xtlCGN.Selection[0][tlcCalendarid] = oFrmCalendarList.CalenderId;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


    }
}

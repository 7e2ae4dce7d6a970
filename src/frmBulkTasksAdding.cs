/*
 * Shows the task rows a caller passes in as a DataSet in an editable grid, and runs batch
 * operations on the selected rows: adding documents to tasks, updating tasks, scheduling, starting
 * workflows, refreshing from the database and deleting rows. oDsDetails.Tables[0], keyed on
 * TASK_ID, is the one shared state. It is the grid's data source, and every operation writes its
 * per-row outcome back into it as Comments, IS_SUCCESS, IS_PROCESSED, T_TASK_STATUS or HAS_WF.
 * Each action reads the handles of the focused grid view's selected rows, turns them into DataRows
 * and acts on those. The lookup editors write only into the first selected row. The form must be
 * built with the two-argument constructor, because Load and every handler rely on oTools and
 * oDsDetails.
 */
using System;
using System.Data;
using System.Windows.Forms;
using WMsg;
using Shared;
using WSecurity;
using Nucleus_GateWay;

namespace Utilities
{

    public partial class frmBulkTasksAdding : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gateway for database queries, messages, security checks and show-object calls. Only the
        /// two-argument constructor sets it, so with the parameterless constructor it stays null.
        /// </summary>
        private Shared.Tools oTools;
        private DataTable oDtNewTaskDocs = new DataTable();
        /// <summary>
        /// Backing data for the grid. FillData sets the TASK_ID primary key on Tables[0], and
        /// Rows.Find in ValidateAndLink and tsmDeleteRow depends on that key. tsbRefresh_Click
        /// replaces the whole DataSet with a fresh copy.
        /// </summary>
        private DataSet oDsDetails = new DataSet();

        /// <summary>
        /// Leaves oDsDetails as an empty DataSet with no tables. On Load, FillData then sets
        /// DialogResult to Cancel and closes the form.
        /// </summary>
        public frmBulkTasksAdding()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DataSet reference is stored, not copied. Grid edits and the results written by the
        /// batch operations therefore land in the caller's DataSet, until tsbRefresh_Click swaps in
        /// a copy.
        /// </summary>
        public frmBulkTasksAdding(ref Shared.Tools roTools, System.Data.DataSet roDsDetails)
        {
            InitializeComponent();

            oTools = roTools;
            oDsDetails = roDsDetails;
        }


        /// <summary>
        /// Any exception from binding or from the initialise call is shown in a message box with
        /// the application name, and the form stays open.
        /// </summary>
        private void frmBulkTasksAdding_Load(object sender, System.EventArgs e)
        {
            try
            {
                // FillData may call Close when there is no data. That does not end this method, so
                // the initialise call below still runs on a form that is closing.
                FillData();
                Shared.CWEIManager oCWEIManager = new Shared.CWEIManager(ref oTools);
                object oForm = this;
                string sErr = string.Empty;
                oCWEIManager.Initialise(this.GetType().Assembly.ManifestModule.Name, this.Name, ref oForm, ref sErr);

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {

            }
        }


        /// <summary>
        /// Adds the custom property columns before binding, so that their FieldName values are in
        /// place when the data source is assigned. With a null DataSet, no tables or no rows, the
        /// dialog result is Cancel and the form closes without binding.
        /// </summary>
        private void FillData()
        {
            CreateColumsForCustomproperty();

            if (oDsDetails == null || oDsDetails.Tables.Count == 0 || oDsDetails.Tables[0].Rows.Count == 0)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }

            // Setting the key throws if two rows share a TASK_ID. Load's catch shows that message
            // and leaves the grid unbound.
            oDsDetails.Tables[0].PrimaryKey = new DataColumn[] {oDsDetails.Tables[0].Columns["TASK_ID"] };
            // The grid binds to the DefaultView. Later changes to Tables[0] show up in the grid
            // without rebinding, until tsbRefresh_Click binds a different table.
            this.gcMulTask.DataSource = oDsDetails.Tables[0].DefaultView;
            gvMulTask.ExpandAllGroups();
        }

        /// <summary>
        /// Opens the origin type search and applies the first returned row to the first selected
        /// grid row only. It stores the description, maps the letter code to the number used
        /// elsewhere in this file, and clears the origin name fields.
        /// </summary>
        private void SelectDocOrginType()
        {
            int iReturnValue = -1;
            string sErr = "";
            System.Data.DataSet ODsDocOrginType = new System.Data.DataSet();
            System.Data.DataRow ODrNew = null;
            try
            {
                Search.CommomSearch oDlgSearch = new Search.CommomSearch(ref oTools);
                // Any return other than 1 is treated as a failure, and the search's error text
                // becomes the message shown by the catch.
                iReturnValue = oDlgSearch.Get_OriginType(ref ODsDocOrginType, ref sErr);
                if ((iReturnValue != 1))
                    throw new Exception(sErr);
                // When the search returns no table or no rows, nothing in the grid changes.
                if ((ODsDocOrginType == null || ODsDocOrginType.Tables.Count == 0 || ODsDocOrginType.Tables[0].Rows.Count == 0))
                    return;

                if (gvMulTask.SelectedRowsCount > 0)
                {
                    // Only the first selected handle is used, even when several rows are selected.
                    int[] oiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                    ODrNew = this.gvMulTask.GetDataRow(oiSelRows[0]);
                    ODrNew["T_ORIGIN_DESC"] = ODsDocOrginType.Tables[0].Rows[0]["DESCR"].ToString();
                    if (ODsDocOrginType.Tables[0].Rows[0]["CODE"].ToString() == "C")
                        ODrNew["T_DOC_ORGIN_CODE"] = 0;
                    if (ODsDocOrginType.Tables[0].Rows[0]["CODE"].ToString() == "I")
                        ODrNew["T_DOC_ORGIN_CODE"] = 3;
                    if (ODsDocOrginType.Tables[0].Rows[0]["CODE"].ToString() == "O")
                        ODrNew["T_DOC_ORGIN_CODE"] = 2;
                    if (ODsDocOrginType.Tables[0].Rows[0]["CODE"].ToString() == "V")
                        ODrNew["T_DOC_ORGIN_CODE"] = 1;
                    // The origin name belongs to the previous origin type, so it is cleared.
                    // SelectOrginName then has to pick a name from the list that matches the new
                    // type.
                    ODrNew["T_ORGIN_NAME_CODE"] = string.Empty;
                    ODrNew["T_ORGIN_NAME"] = string.Empty;
                    // Commits the change so the row is no longer marked as modified.
                    // SelectApprReqCode does not do this.
                    oDsDetails.Tables[0].AcceptChanges();
                    this.gvMulTask.RefreshRow(oiSelRows[0]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Same pattern as SelectDocOrginType, but for the approval request code. It copies code
        /// and description from the first returned row into the first selected grid row. There is
        /// no AcceptChanges here, so the row stays modified until a later AcceptChanges.
        /// </summary>
        private void SelectApprReqCode()
        {
            int iReturnValue = -1;
            string sErr = "";
            System.Data.DataSet ODsDocOrginType = new System.Data.DataSet();
            System.Data.DataRow ODrNew = null;
            try
            {
                Search.CommomSearch oDlgSearch = new Search.CommomSearch(ref oTools);
                iReturnValue = oDlgSearch.Get_ApprovalRequest(ref ODsDocOrginType, ref sErr);
                if ((iReturnValue != 1))
                    throw new Exception(sErr);
                if ((ODsDocOrginType == null || ODsDocOrginType.Tables.Count == 0 || ODsDocOrginType.Tables[0].Rows.Count == 0))
                    return;

                if (gvMulTask.SelectedRowsCount > 0)
                {
                    int[] oiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                    ODrNew = this.gvMulTask.GetDataRow(oiSelRows[0]);
                    ODrNew["T_APR_REQ_CODE"] = ODsDocOrginType.Tables[0].Rows[0]["APR_REQ_CODE"].ToString();
                    ODrNew["T_APR_REQ_DESC"] = ODsDocOrginType.Tables[0].Rows[0]["APR_REQ_DESC"].ToString();
                    this.gvMulTask.RefreshRow(oiSelRows[0]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Picks the origin name list from the row's numeric origin code: 0 customer, 1 vendor, 2
        /// other unit, 3 discipline. It copies the chosen name and code into the first selected
        /// row. Each list returns differently named columns, which the second branch maps.
        /// </summary>
        private void SelectOrginName()
        {
            int iReturnValue = -1;
            System.Data.DataSet oDs = new System.Data.DataSet();
            System.Data.DataRow ODrNew = null;
            string sErr = string.Empty;
            string sOrginType = string.Empty;
            string sCode = string.Empty;
            try
            {

                Search.CommomSearch oDlgSearch = new Search.CommomSearch(ref oTools);
                if (gvMulTask.SelectedRowsCount > 0)
                {
                    int[] oiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                    ODrNew = this.gvMulTask.GetDataRow(oiSelRows[0]);
                    sOrginType = ODrNew["T_ORIGIN_DESC"].ToString();
                    sCode = ODrNew["T_DOC_ORGIN_CODE"].ToString();
                    // Both the origin description and the numeric code must be present. Otherwise
                    // the localized message is thrown and shown by the catch, and no dialog opens.
                    if (sCode == null || (sCode.ToString() == "" || sOrginType.ToString() == string.Empty))
                        throw new Exception(oTools.GetMessage("Select document origin type first", 2100330, true));

                    if (sCode.ToString() == "0")
                    {
                        iReturnValue = oDlgSearch.Get_Customer(ref oDs, ref sErr);
                    }
                    else if (sCode.ToString() == "1")
                    {
                        iReturnValue = oDlgSearch.Get_Vendor(ref oDs, ref sErr);
                    }
                    else if (sCode.ToString() == "2")
                    {
                        iReturnValue = oDlgSearch.Get_OtherUnit(ref oDs, ref sErr);
                    }
                    else if (sCode.ToString() == "3")
                    {
                        iReturnValue = oDlgSearch.Get_Discipline(ref oDs, 0, ref sErr);
                    }

                    // A code outside 0 to 3 opens no dialog and leaves iReturnValue at -1, so it
                    // reaches this throw with whatever sErr holds.
                    if (iReturnValue != 1)
                        throw new Exception(sErr);
                    // An empty result leaves the row unchanged and skips the row refresh.
                    if ((oDs == null || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0))
                        return;
                    if (sCode.ToString() == "0")
                    {
                        ODrNew["T_ORGIN_NAME"] = oDs.Tables[0].Rows[0]["NAME"].ToString();
                        ODrNew["T_ORGIN_NAME_CODE"] = oDs.Tables[0].Rows[0]["CUSTOMER_CODE"].ToString();
                    }
                    else if (sCode.ToString() == "1")
                    {
                        ODrNew["T_ORGIN_NAME"] = oDs.Tables[0].Rows[0]["VENDOR_NAME"].ToString();
                        ODrNew["T_ORGIN_NAME_CODE"] = oDs.Tables[0].Rows[0]["VENDOR_CODE"].ToString();
                    }
                    else if (sCode.ToString() == "2")
                    {
                        ODrNew["T_ORGIN_NAME"] = oDs.Tables[0].Rows[0]["OTHER_UNIT_NAME"].ToString();
                        ODrNew["T_ORGIN_NAME_CODE"] = oDs.Tables[0].Rows[0]["OTHER_UNIT_CODE"].ToString();
                    }
                    else if (sCode.ToString() == "3")
                    {
                        ODrNew["T_ORGIN_NAME"] = oDs.Tables[0].Rows[0]["DISPLN_NAME"].ToString();
                        ODrNew["T_ORGIN_NAME_CODE"] = oDs.Tables[0].Rows[0]["DISPLN_CODE"].ToString();
                    }
                    this.gvMulTask.RefreshRow(oiSelRows[0]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Opens the work breakdown genealogy search for the first selected row and stores the
        /// chosen key and genealogy string. Unless the row's workflow is already fixed, it then
        /// offers to take the default workflow team of that genealogy from DP_LEVEL_TASK.
        /// Exceptions are swallowed. The finally block commits and refreshes the row whenever a row
        /// was found, so a chosen genealogy is kept even if the team lookup fails.
        /// </summary>
        private void SelectTaskGeno()
        {
            string[] saSQL = new string[1];
            DataSet oDsGen = new DataSet();
            int iSuccess = 0;
            string sErr = string.Empty;
            int iGenoKey = 0;
            int iHasWF = 0;
            int iIsActive = 0;
            int iIsDocTask = 0;
            int iWFTeamID = 0;
            DataTable oDtTskRelObjects = new DataTable();
            DataRow OdrTask = null;
            int iSelRowHandle = 0;
            try
            {
                int iReturnValue = -1;
                string sGenealogyID = string.Empty;
                // With no selected row, indexing the empty array throws. The empty catch swallows
                // it, and OdrTask stays null, so the finally block does nothing.
                int[] oiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                OdrTask = this.gvMulTask.GetDataRow(oiSelRows[0]);
                if (OdrTask == null)
                    return;

                iSelRowHandle = oiSelRows[0];
                Search.CommomSearch oDlgSearch = new Search.CommomSearch(ref oTools);

                // iGenoKey stays 0 when no genealogy is chosen, and the check below then leaves
                // the row untouched.
                iReturnValue = oDlgSearch.Get_Genealogy(Enumerators.Objects.WorkBreakdownStructure, true, ref iGenoKey, ref sGenealogyID, ref oDtTskRelObjects, ref sErr);
                if ((gvMulTask.SelectedRowsCount > 0))
                {
                    if (iGenoKey > 0)
                    {
                        OdrTask["T_GENO_KEY"] = iGenoKey;
                        OdrTask["T_GENEALOGY_STRING"] = sGenealogyID;
                        int.TryParse(OdrTask["T_WF_TEAM_ID"].ToString(), out iWFTeamID);
                        // A document workflow team id above zero, parsed into iHasWF, ends the
                        // method after the genealogy is stored. The team is not replaced.
                        int.TryParse(OdrTask["DOC_WF_TEAM_ID"].ToString(), out iHasWF);
                        int.TryParse(OdrTask["IS_ACTIVE"].ToString(), out iIsActive);
                        int.TryParse(OdrTask["LINK_TYPE"].ToString(), out iIsDocTask);
                        if (iHasWF > 0)
                            return;
                        // A document task (LINK_TYPE 1) that is active keeps its team as well.
                        // Only the genealogy is updated.
                        if (iIsDocTask == 1 && iIsActive > 0)
                            return;

                        if (iGenoKey > 0)
                        {
                            // Answering No keeps the new genealogy but skips the team lookup. The
                            // finally block still commits the row.
                            if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_8069"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                return;

                        }
                        // Reads the genealogy's default workflow team. Only WF_TEAM_NAME and
                        // WORK_FLOW_TEAM_ID from the first returned row are used.
                        saSQL[0] = "*, SELECT DEF_DOC_GENO_KEY,IS_DOCUMENT_TASK,WORK_FLOW_TEAM_ID,WF_TEAM_NAME,DOC_NO_REQ_SCHE " +
                            " FROM DP_LEVEL_TASK DT " +
                            "LEFT JOIN WF_TEAM_MST TM ON DT.WORK_FLOW_TEAM_ID=TM.WF_TEAM_ID " +
                            " WHERE GENO_KEY = " + iGenoKey.ToString();
                        iSuccess = oTools.GetData(oTools.Native, saSQL, ref oDsGen, ref sErr);
                        if (iSuccess != 1)
                            throw new Exception(sErr);
                        if (oDsGen != null && oDsGen.Tables.Count > 0 && oDsGen.Tables[0].Rows.Count > 0)
                        {
                            OdrTask["T_WF_TEAM_NAME"] = oDsGen.Tables[0].Rows[0]["WF_TEAM_NAME"].ToString();
                            OdrTask["T_WF_TEAM_ID"] = oDsGen.Tables[0].Rows[0]["WORK_FLOW_TEAM_ID"].ToString();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Runs on every exit once a row was found, including the early returns above. The
                // AcceptChanges covers the whole table, not just this row.
                if (OdrTask != null)
                {
                    oDsDetails.Tables[0].AcceptChanges();
                    this.gvMulTask.RefreshRow(iSelRowHandle);
                }
            }
        }
        /// <summary>
        /// Lets the user pick a workflow team for the first selected row, unless HAS_WF says a
        /// workflow already exists. A value of 1 means the task has a run, and 2 means only a
        /// linked document has one. These are the codes ScheduleAndStartWF and the refresh query
        /// write.
        /// </summary>
        private void SelectWorkFlowTeam()
        {
            int iReturnValue = -1;
            int iSlected = -1;
            string sSlectedIds = string.Empty;
            DataSet oDsWFTeam = new DataSet();
            bool bMulti = false;
            DataRow OdrTask = null;
            int iCanStartWF = 0;
            int iWorkTeamId = 0;
            int iGenoKey = 0;
            int iIsDoc = 0;
            try
            {

                int[] oiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                OdrTask = this.gvMulTask.GetDataRow(oiSelRows[0]);
                if (OdrTask != null)
                {
                    // HAS_WF must exist as a column. Before ScheduleAndStartWF or a refresh adds
                    // it, this index throws, and the catch shows the error.
                    int.TryParse(OdrTask["HAS_WF"].ToString(), out iCanStartWF);
                }
                else
                    return;
                if (iCanStartWF == 1)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8068"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (iCanStartWF == 2)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8067"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                iReturnValue = this.oTools.oIShowObj.Get_WFTeam(ref oDsWFTeam, 1, ref bMulti, ref sSlectedIds, iSlected, false);
                // Only the first returned team is used. A return other than 1, or an empty result,
                // leaves the row unchanged without a message.
                if (iReturnValue == 1 && oDsWFTeam != null && oDsWFTeam.Tables.Count > 0 && oDsWFTeam.Tables[0].Rows.Count > 0)
                {
                    OdrTask["T_WF_TEAM_NAME"] = oDsWFTeam.Tables[0].Rows[0]["WF_TEAM_NAME"].ToString();
                    OdrTask["T_WF_TEAM_ID"] = oDsWFTeam.Tables[0].Rows[0]["WF_TEAM_ID"].ToString();

                    this.gvMulTask.RefreshRow(oiSelRows[0]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
            }
        }


        /// <summary>
        /// Each grid button editor routes to one of the Select methods. All of them act on the
        /// first selected row rather than on the row of the cell being edited.
        /// </summary>
        private void repBtnTaskGeno_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SelectTaskGeno();
        }

        private void repBtnOrginName_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SelectOrginName();
        }

        private void repBtnOrginType_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SelectDocOrginType();
        }

        private void repBtnWF_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SelectWorkFlowTeam();
        }

        private void repBtnARC_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SelectApprReqCode();
        }


        /// <summary>
        /// Finds the columns of the data whose names start with CHAR_ and looks up their display
        /// names for object type 1. It adds one read-only grid column per match. Any failure is
        /// swallowed, so the grid simply shows without these columns.
        /// </summary>
        private void CreateColumsForCustomproperty()
        {
            string[] SqlArray = new string[1];
            DataSet ds = new DataSet();
            string sErr = string.Empty;
            string sCharNames = string.Empty;
            try
            {
                // Needs oDsDetails.Tables[0]. With no tables, the index throws, and the catch
                // skips column creation entirely.
                foreach (DataColumn dc in oDsDetails.Tables[0].Columns)
                {
                    if (dc.ColumnName.ToString().StartsWith("CHAR_"))
                    {
                        // Builds a quoted list for the IN clause. For example, CHAR_A and CHAR_B
                        // give " N'CHAR_A', N'CHAR_B'".
                        if (sCharNames.Length > 0) sCharNames += ",";
                        sCharNames += " N'" + dc.ColumnName.ToString() + "'";

                    }


                }
                if (sCharNames.Length > 0)
                {
                    SqlArray[0] = "*,SELECT CHAR_NAME,COT.FIELD_NAME FROM CUSTOM_CHAR_MSTR INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1 WHERE FIELD_NAME  IN (" + sCharNames + ")";
                    // Here any positive return counts as success, while most other GetData calls
                    // in this file require exactly 1.
                    if (oTools.GetData(oTools.Native, SqlArray, ref ds, ref sErr) > 0)
                    {
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            int t = 0;
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                DevExpress.XtraGrid.Columns.GridColumn col = new DevExpress.XtraGrid.Columns.GridColumn();
                                col.Caption = dr["CHAR_NAME"].ToString();
                                // Names run gcCustom0, gcCustom1 and so on, in the order of the
                                // query rows.
                                col.Name = "gcCustom" + t.ToString();
                                // Visible indexes start at 40 and increase by one per column,
                                // which places the custom columns after the designer's columns.
                                col.VisibleIndex = 40 + t;
                                col.FieldName = dr["FIELD_NAME"].ToString();
                                col.OptionsColumn.AllowEdit = false;
                                this.gvMulTask.Columns.Add(col);
                                t++;
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {

            }
            finally { }
        }

        /// <summary>
        /// RefreshEditor runs in the finally block, so the grid editor is refreshed whether
        /// SetTaskProperty succeeds, fails or returns early.
        /// </summary>
        private void nbiTskProperty_LinkClicked(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
        {
            try
            {
                this.SetTaskProperty();
            }
            catch (Exception)
            {
            }
            finally
            {
                this.gvMulTask.RefreshEditor(true);
            }
        }

        /// <summary>
        /// Copies the selected rows and shows frmTaskProperties on a copy of them. If the dialog
        /// ends with OK, its table is merged back into oDsDetails. Returns 0 when nothing is
        /// selected, 1 when done (also when the dialog is cancelled), and -1 on any exception.
        /// </summary>
        private int SetTaskProperty()
        {
            DataSet ods = new DataSet();
            string sErr = string.Empty;

            try
            {
                int iNumberOfRows;
                // The count returned here is ignored. Only the rows placed in ods matter.
                iNumberOfRows = GetSelectedRows(ref ods, -1, ref sErr);
                if (ods == null || ods.Tables.Count == 0 || ods.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show("Please select a task", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return 0;
                }
                // Keying the copy on TASK_ID lets the returned table merge by task. Copy carries
                // the key into the dialog's DataSet.
                ods.Tables[0].PrimaryKey = new DataColumn[] { ods.Tables[0].Columns["TASK_ID"] };
                frmTaskProperties ofrm = new frmTaskProperties(ref oTools);
                ofrm.oDsTasks = ods.Copy();
                ofrm.ShowDialog();
                if (ofrm.DialogResult == DialogResult.OK)
                {
                    ods = new DataSet();
                    ods = ofrm.oDsTasks;
                    if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                    {
                        // With TASK_ID as primary key, Merge overwrites the grid rows whose
                        // TASK_ID matches a returned row. Returned rows with a new TASK_ID are
                        // added.
                        oDsDetails.Tables[0].Merge(ods.Tables[0]);
                        oDsDetails.Tables[0].AcceptChanges();
                    }
                }
                return 1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns 0 and leaves oDsSelRows untouched when there is no data. It returns 1 with
        /// oDsSelRows replaced by an empty clone of oDsDetails filled with copies of the selected
        /// rows, or -1 with rsErr set.
        /// </summary>
        private int GetSelectedRows(ref DataSet oDsSelRows, int iForProperty_Schedule, ref string rsErr)
        {
            int iReturn = -1;
            int[] aiSelRows = new int[100];
            DataRow odrTemp;
            int iColCount = 0;
            try
            {
                if (oDsDetails == null || oDsDetails.Tables.Count == 0 || oDsDetails.Tables[0].Rows.Count == 0)
                    return 0;
                aiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                // Clear empties the DataSet the caller passed in. The reference is then pointed at
                // a fresh clone that has the same schema and key.
                oDsSelRows.Clear();
                oDsSelRows = oDsDetails.Clone();
                bool bNext = false;
                if (aiSelRows == null)
                    throw new Exception(WMsg.MsgManager.GetMessage("M_8043"));

                if (aiSelRows.Length != 0)
                {
                    int i = 0;
                    while (i < aiSelRows.Length)
                    {
                        // Negative handles belong to group rows. They have no DataRow and are
                        // skipped.
                        if (aiSelRows[i] < 0)
                        {
                        }
                        else
                        {
                            iColCount = 0;
                            odrTemp = gvMulTask.GetDataRow(aiSelRows[i]);
                            // ImportRow adds a copy. Changes made to the imported rows do not
                            // reach the grid unless they are copied back, as ValidateAndLink does.
                            oDsSelRows.Tables[0].ImportRow(odrTemp);
                        }
                        i++;
                    }
                    // Marks the copies unchanged so they look like freshly loaded rows to the code
                    // that receives them.
                    oDsSelRows.Tables[0].AcceptChanges();
                }
                iReturn = 1;
            }
            catch (Exception ex)
            {
                iReturn = -1;
                rsErr = ex.Message;
            }
            return iReturn;
        }


        private void tbnAddtoWrench_Click(object sender, EventArgs e)
        {
            try
            {
                ValidateAndLink();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Adds the selected proposals: checks their documents and new tasks and the user's right on the task
        /// genealogies, creates the tasks not yet there and links each document to its task. Each row's outcome is
        /// written into its Comments, IS_SUCCESS and IS_PROCESSED in the grid.
        /// </summary>
        private void ValidateAndLink()
        {
            DataSet oDsSel = new DataSet();
            string sErr = string.Empty;
            // Commits the cell being edited, so the copy of the selected rows includes the latest
            // value.
            this.gvMulTask.PostEditor();
            if (GetSelectedRows(ref oDsSel, -1, ref sErr) == -1)
                throw new Exception(sErr);
            if (oDsSel == null || oDsSel.Tables.Count == 0 || oDsSel.Tables[0].Rows.Count == 0)
            {
                MessageBox.Show("Please select a task", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable oDtDocs = oDsSel.Tables[0];
            // The result columns are added to both the copy and the grid table. The copy-back loop
            // below can then assign them, even on the first run, when neither table has them.
            foreach (DataTable oDt in new DataTable[] { oDtDocs, oDsDetails.Tables[0] })
            {
                if (!oDt.Columns.Contains("IS_SUCCESS")) oDt.Columns.Add("IS_SUCCESS", typeof(int));
                if (!oDt.Columns.Contains("IS_PROCESSED")) oDt.Columns.Add("IS_PROCESSED", typeof(int));
                if (!oDt.Columns.Contains("Comments")) oDt.Columns.Add("Comments", typeof(string));
            }
            // Each run starts every selected row as a success with no comment. IS_PROCESSED is
            // kept from earlier runs, so rows already linked are skipped by the filters the steps
            // below use.
            foreach (DataRow oDr in oDtDocs.Rows)
            {
                oDr["IS_SUCCESS"] = 1;
                oDr["Comments"] = string.Empty;
            }

            // Steps run in a fixed order, and each one only considers rows still marked successful
            // and not processed. Validation and the create-right check run before any task is
            // created. A step that returns -1 aborts the chain, and nothing is copied back to the
            // grid.
            if (ValidateDocLinking(ref oDtDocs, ref sErr) == -1) throw new Exception(sErr);
            if (ValidateTaskCreation(ref oDtDocs, ref sErr) == -1) throw new Exception(sErr);
            if (CheckGenoRight(ref oDtDocs, "T_GENO_KEY", NucleusEnumerators.Nucleus_Objects.Task, CSecurity.SecurityAccess.CREATE, oTools.LoginName, ref sErr) == -1)
                throw new Exception(sErr);
            if (AutoCreateTask_WithDoc(ref oDtDocs, ref sErr) == -1) throw new Exception(sErr);
            if (LinkDocToTask(ref oDtDocs, ref sErr) == -1) throw new Exception(sErr);

            foreach (DataRow oDr in oDtDocs.Rows)
            {
                // Find depends on the TASK_ID key. A row removed from the grid in the meantime is
                // skipped.
                DataRow oDrGrid = oDsDetails.Tables[0].Rows.Find(oDr["TASK_ID"]);
                if (oDrGrid == null) continue;
                oDrGrid["Comments"] = oDr["Comments"];
                oDrGrid["IS_SUCCESS"] = oDr["IS_SUCCESS"];
                oDrGrid["IS_PROCESSED"] = oDr["IS_PROCESSED"];
            }
            oDsDetails.Tables[0].AcceptChanges();
            // Moves the Comments column to the first position so the outcome of each row is
            // visible.
            gcComments.Visible = true;
            gcComments.VisibleIndex = 0;
            this.gvMulTask.RefreshData();
        }

        /// <summary>
        /// Each row still to be added needs a document (IDOC_ID) that exists; a document already linked to its task
        /// marks the row processed, and one linked to another task stops the row. Returns 1, or -1 with sErr set.
        /// </summary>
        private int ValidateDocLinking(ref DataTable oDtDocs, ref string sErr)
        {
            ALRAROPublicTools oTaskTools = new ALRAROPublicTools(ref oTools);
            bool bLinked = false;
            int iLinkedTaskId = 0;
            // Without these two columns, no row can be checked, so the whole run fails with this
            // text.
            if (!oDtDocs.Columns.Contains("IDOC_ID") || !oDtDocs.Columns.Contains("TASK_ID"))
            {
                sErr = "Please provide basic document details to proceed.";
                return -1;
            }
            foreach (DataRow oDr in oDtDocs.Select("IS_SUCCESS = 1 AND (IS_PROCESSED IS NULL OR IS_PROCESSED <> 1)"))
            {
                // A missing or non-positive document id fails the row without querying.
                int iDocId = oTools.ConvertToInt(oDr["IDOC_ID"]);
                if (iDocId <= 0 || oTools.Query("SELECT 1 FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId).Rows.Count == 0)
                {
                    oDr["Comments"] = oDr["Comments"] + "The document does not exist.\r\n";
                    oDr["IS_SUCCESS"] = 0;
                    continue;
                }
                // Any failure of the link lookup aborts the whole run, not just this row.
                if (oTaskTools.IsDocTaskLinked(iDocId, ref bLinked, ref iLinkedTaskId, ref sErr) != 1)
                    return -1;
                // A document already on this same task marks the row processed but keeps it
                // successful. LinkDocToTask later replaces this comment with its own processed
                // note.
                if (bLinked && iLinkedTaskId == oTools.ConvertToInt(oDr["TASK_ID"]))
                {
                    oDr["Comments"] = oDr["Comments"] + "The document is already linked to the task.\r\n";
                    oDr["IS_PROCESSED"] = 1;
                }
                else if (bLinked)
                {
                    oDr["Comments"] = oDr["Comments"] + "The document is already linked to another task.\r\n";
                    oDr["IS_SUCCESS"] = 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// A row whose task does not exist yet must give what the new task needs: its id, name, genealogy and a
        /// schedule (T_ALRARO_ID) that exists. Rows missing any are stopped with the reason. Returns 1, or -1 with
        /// sErr set.
        /// </summary>
        private int ValidateTaskCreation(ref DataTable oDtDocs, ref string sErr)
        {
            // Runs after ValidateDocLinking, so rows that failed there, or were marked processed,
            // are not checked again.
            foreach (DataRow oDr in oDtDocs.Select("IS_SUCCESS = 1 AND (IS_PROCESSED IS NULL OR IS_PROCESSED <> 1)"))
            {
                int iTaskId = oTools.ConvertToInt(oDr["TASK_ID"]);
                // A task already in ALRARO_DETAILS needs nothing created, so it has nothing to
                // validate here.
                if (iTaskId > 0 && oTools.Query("SELECT 1 FROM ALRARO_DETAILS WHERE TASK_ID = @p0", iTaskId).Rows.Count > 0)
                    continue;
                // All missing items are collected before the row is failed. For example, an empty
                // name and a genealogy key of 0 add two lines to Comments.
                string sReasons = string.Empty;
                if (iTaskId <= 0)
                    sReasons += "The task has no id.\r\n";
                if (oDr["T_TASK_NAME"].ToString().Trim().Length == 0)
                    sReasons += "Enter the task name.\r\n";
                if (oTools.ConvertToInt(oDr["T_GENO_KEY"]) <= 0)
                    sReasons += "Select the task genealogy.\r\n";
                // A missing or non-numeric T_ALRARO_ID converts to a number that finds no header,
                // which gives the schedule message.
                if (oTools.Query("SELECT 1 FROM ALRARO_HEADER WHERE ALRARO_ID = @p0", oTools.ConvertToInt(oDr["T_ALRARO_ID"])).Rows.Count == 0)
                    sReasons += "The schedule of the task does not exist.\r\n";
                if (sReasons.Length > 0)
                {
                    oDr["Comments"] = oDr["Comments"] + sReasons;
                    oDr["IS_SUCCESS"] = 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// The login must have the right on the genealogy (sFieldName) of each row still to be added; rows without it
        /// are stopped with the reason. Returns 1, or -1 with sSecErr set.
        /// </summary>
        private int CheckGenoRight(ref DataTable oDtDocs, string sFieldName, NucleusEnumerators.Nucleus_Objects eObject,
              CSecurity.SecurityAccess eRight, string sLogin, ref string sSecErr)
        {
            DataSet oDsRights = new DataSet();
            // The rights table holds one OBJECT_ID row per distinct genealogy key. For example,
            // rows with keys 12, 12 and 15 give two entries, 12 and 15.
            DataTable oDtGenos = oDsRights.Tables.Add();
            oDtGenos.Columns.Add("OBJECT_ID", typeof(int));
            DataRow[] aoRows = oDtDocs.Select("IS_SUCCESS = 1 AND (IS_PROCESSED IS NULL OR IS_PROCESSED <> 1)");
            foreach (DataRow oDr in aoRows)
            {
                int iGenoKey = oTools.ConvertToInt(oDr[sFieldName]);
                if (iGenoKey > 0 && oDtGenos.Select("OBJECT_ID = " + iGenoKey).Length == 0)
                    oDtGenos.Rows.Add(iGenoKey);
            }
            // When no row has a positive key, there is nothing to check, and all rows pass.
            if (oDtGenos.Rows.Count == 0) return 1;
            new CSecurity(ref oTools).SM_CheckSecurity(eObject, ref oDsRights, sLogin, eRight);
            // The check must add OBJECT_PERMISSION. Without it, the whole run fails with this text
            // rather than failing each row.
            if (!oDsRights.Tables[0].Columns.Contains("OBJECT_PERMISSION"))
            {
                sSecErr = "Failed to check the rights on the task genealogies.";
                return -1;
            }
            foreach (DataRow oDr in aoRows)
            {
                DataRow[] aoRight = oDsRights.Tables[0].Select("OBJECT_ID = " + oTools.ConvertToInt(oDr[sFieldName]));
                // Only an entry whose permission is not 1 stops the row. A row whose key has no
                // entry in the result keeps its current state.
                if (aoRight.Length > 0 && oTools.ConvertToInt(aoRight[0]["OBJECT_PERMISSION"]) != 1)
                {
                    // The comment names the login and the requested right, e.g. the CREATE value
                    // passed in by ValidateAndLink.
                    oDr["Comments"] = oDr["Comments"] + "'" + sLogin + "' does not have the " + eRight + " right on the task genealogy.\r\n";
                    oDr["IS_SUCCESS"] = 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Creates the tasks of the rows still to be added whose task does not exist yet (with the row's TASK_ID,
        /// schedule, name and genealogy), as document tasks of the document's genealogy. A row whose task could not
        /// be created is stopped with the reason. Returns 1, or -1 with sErr set.
        /// </summary>
        private int AutoCreateTask_WithDoc(ref DataTable oDtDocs, ref string sErr)
        {
            DataSet oDsTasks = new DataSet();
            System.Collections.Generic.List<DataRow> loNew = new System.Collections.Generic.List<DataRow>();
            cWorkBreakdownStructure oALRARO = new cWorkBreakdownStructure(ref oTools);
            // The CREATE schema supplies the INPUT_MAIN table that ManageTask reads. Failing to
            // get it aborts the run.
            if (oALRARO.GetSchema_Task(NucleusEnumerators.Task.Operations.CREATE, ref oDsTasks, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                return -1;
            foreach (DataRow oDr in oDtDocs.Select("IS_SUCCESS = 1 AND (IS_PROCESSED IS NULL OR IS_PROCESSED <> 1)"))
            {
                // Tasks that already exist are skipped, so only missing tasks are created.
                if (oTools.Query("SELECT 1 FROM ALRARO_DETAILS WHERE TASK_ID = @p0", oTools.ConvertToInt(oDr["TASK_ID"])).Rows.Count > 0)
                    continue;
                // loNew and INPUT_MAIN grow together. Row i of INPUT_MAIN is the row added for
                // loNew[i], and PROCESS_ID is its position counting from 1.
                loNew.Add(oDr);
                DataRow oDrMain = oDsTasks.Tables["INPUT_MAIN"].NewRow();
                oDrMain["PROCESS_ID"] = loNew.Count;
                oDrMain["TASK_ID"] = oDr["TASK_ID"];
                oDrMain["ALRARO_ID"] = oDr["T_ALRARO_ID"];
                oDrMain["TASK_NAME"] = oDr["T_TASK_NAME"].ToString().Trim();
                oDrMain["GENO_KEY"] = oDr["T_GENO_KEY"];
                // The document genealogy is set only when positive. Otherwise the column keeps its
                // default.
                if (oTools.ConvertToInt(oDr["T_DOC_GENO_KEY"]) > 0)
                    oDrMain["DOC_GENO_KEY"] = oDr["T_DOC_GENO_KEY"];
                // Every task created here is a document task with weightage 1 and budgeted
                // duration 1.
                oDrMain["IS_DOCUMENTTASK"] = 1;
                oDrMain["CUST_WEIGHTAGE"] = 1;
                oDrMain["BUDGETED_DURATION"] = 1;
                oDsTasks.Tables["INPUT_MAIN"].Rows.Add(oDrMain);
            }
            if (loNew.Count == 0) return 1;
            // The overall return code is not checked. Each row's outcome is read from
            // _PROCESS_STATUS_ in the loop below.
            oALRARO.ManageTask(NucleusEnumerators.Task.Operations.CREATE, ref oDsTasks, ref sErr);
            for (int i = 0; i < loNew.Count; i++)
            {
                DataRow oDrMain = oDsTasks.Tables["INPUT_MAIN"].Rows[i];
                // Status 1 is success, and the grid row then shows task status 0. Any other status
                // fails the row and appends the returned error text.
                if (oTools.ConvertToInt(oDrMain["_PROCESS_STATUS_"]) == 1)
                {
                    loNew[i]["T_TASK_STATUS"] = 0;
                    continue;
                }
                loNew[i]["Comments"] = loNew[i]["Comments"] + oDrMain["_NUCLEUS_ERROR_MESSAGE_"].ToString() + "\r\n";
                loNew[i]["IS_SUCCESS"] = 0;
            }
            // Per-row failures are already in Comments, so sErr is cleared and the method returns
            // 1 to let linking continue for the rest.
            sErr = string.Empty;
            return 1;
        }


        /// <summary>
        /// Builds one Modify batch for ManageTask with one INPUT_MAIN row per successful row. Rows
        /// with AUTO_TSK_LINK above zero also get a task details row and a related-item row that
        /// links their IDOC_ID. The correspondence and DOC_INFO SQL queued along the way runs
        /// before ManageTask. After a successful Modify it runs the follow-up calls for each task
        /// and returns ExecuteSQL's result (0 when no SQL was queued). Otherwise it writes per-row
        /// errors and returns 1. It returns 0 when no row is successful, and -1 on error.
        /// </summary>
        private int LinkDocToTask(ref DataTable oDtDocs, ref string sErr)
        {
            int iRowEffected = 0;
            DataRow[] docRows = null;
            System.Collections.Generic.List<string> listSQlStr = new System.Collections.Generic.List<string>();
            string strSQL = string.Empty;
            DataSet ds = new DataSet();
            DataRow drcrt = null;
            DataRow drrel = null;
            DataRow drmain = null;
            DataRow drS = null;
            DataRow[] gRow = null;
            string sOperations = string.Empty;
            string[] StrArray1 = null;
            string[] StrArray2 = null;
            int iAutoTask = 0;
            int iCorresID = 0;
            int iPAckageTask = 0;
            int iNewTaskID = 0;
            int iGen = -1;
            int iOriginTYpe = -1;
            string sTaskName = string.Empty;

            try
            {
                if (oDtDocs == null || oDtDocs.Rows.Count == 0 || !(oDtDocs.Columns.Contains("IDOC_ID")))
                {
                    sErr = "Please provide basic document details to proceed.";
                    return -1;
                }


                if (!oDtDocs.Columns.Contains("IDOC_ID"))
                {
                    sErr = "Please provide basic document details to proceed.";
                    return -1;
                }
                // This filter includes rows marked processed. They still get an INPUT_MAIN entry
                // and the processed comment below.
                docRows = oDtDocs.Select("IS_SUCCESS = 1");
                if (docRows.Length == 0)
                {
                    sErr = string.Empty;
                    return 0;
                }


                int i = 0;
                listSQlStr.Clear();
                string sDate = string.Empty;
                // A failing date lookup aborts with the M_6009 message. The date itself is not
                // used further here.
                if (oTools.GetDate(ref sDate, ref sErr) != 1)
                    throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));
                cWorkBreakdownStructure oALRARO = new cWorkBreakdownStructure(ref oTools);
                // The Modify schema supplies INPUT_MAIN, INPUT_TASK_DETAILS and
                // INPUT_TASK_RELATED_ITEMS_CREATE, all of which are filled below.
                if (oALRARO.GetSchema_Task(NucleusEnumerators.Task.Operations.Modify, ref ds, ref sOperations) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    throw new Exception(sOperations);
                for (int j = 0; j < docRows.Length; j++)
                {
                    drcrt = null;
                    drrel = null;
                    drmain = null;
                    drcrt = ds.Tables["INPUT_TASK_DETAILS"].NewRow();
                    drrel = ds.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow();
                    drmain = ds.Tables["INPUT_MAIN"].NewRow();
                    drS = docRows[j];
                    // PROCESS_ID is j + 1. The related-item row below uses the same number, which
                    // ties the document link to this task entry.
                    drmain["PROCESS_ID"] = j + 1;
                    drmain["TASK_ID"] = drS["TASK_ID"];
                    ds.Tables["INPUT_MAIN"].Rows.Add(drmain);
                    // Already processed rows are still sent in INPUT_MAIN, but with no details or
                    // related items. Their comment is replaced with this note.
                    if (drS["IS_PROCESSED"] != System.DBNull.Value && drS["IS_PROCESSED"].ToString().Trim().Equals("1"))
                    {
                        drS["Comments"] = "This task is already processed.\r\n";
                        continue;
                    }
                    iGen = 0;
                    iOriginTYpe = 0;
                    // AUTO_TSK_LINK, GENO_CORRES and DOC_WF_TEAM_ID must exist as columns. A
                    // missing one throws, and the method returns -1.
                    int.TryParse(drS["AUTO_TSK_LINK"].ToString(), out iAutoTask);
                    int.TryParse(drS["GENO_CORRES"].ToString(), out iGen);
                    int.TryParse(drS["DOC_WF_TEAM_ID"].ToString(), out iPAckageTask);
                    // Only rows with AUTO_TSK_LINK above zero get details, a document link, SQL
                    // and the processed mark. Other rows keep their comment and state.
                    if (iAutoTask > 0)
                    {
                        sTaskName = drS["T_TASK_NAME"].ToString();
                        strSQL = string.Empty;
                        drcrt["TASK_NAME"] = sTaskName.Trim();
                        if (drS["T_TASK_CODE"].ToString().Trim().Length > 0)
                        {
                            drcrt["TASK_CODE"] = drS["T_TASK_CODE"].ToString().Trim();
                        }
                        if (drS["T_GENO_KEY"].ToString().Trim().Length > 0)
                        {
                            drcrt["GENO_KEY"] = drS["T_GENO_KEY"];
                        }

                        if (drS["T_APR_REQ_CODE"].ToString().Trim().Length > 0)
                        {
                            drcrt["APR_REQ_CODE"] = drS["T_APR_REQ_CODE"].ToString().Trim();
                        }
                        if (drS["T_DOC_ORGIN_CODE"].ToString().Trim().Length > 0)
                        {
                            if (!int.TryParse(drS["T_DOC_ORGIN_CODE"].ToString(), out iOriginTYpe))
                            {
                                switch (drS["T_DOC_ORGIN_CODE"].ToString())
                                {
                                    case "C":
                                        iOriginTYpe = 0;
                                        break;
                                    case "I":
                                        iOriginTYpe = 3;
                                        break;
                                    case "O":
                                        iOriginTYpe = 2;
                                        break;
                                    case "V":
                                        iOriginTYpe = 1;
                                        break;
                                    default:
                                        iOriginTYpe = -1;
                                        break;
                                }
                            }
                            drcrt["DOC_ORGIN_CODE"] = iOriginTYpe;
                        }

                        if (drS["T_ORGIN_NAME_CODE"].ToString().Trim().Length > 0)
                        {
                            drcrt["ORGIN_NAME_CODE"] = drS["T_ORGIN_NAME_CODE"].ToString().Trim();
                        }
                        drcrt["DOC_NO"] = drS["T_DOC_NO"].ToString().Trim();
                        if (drS["T_CLIENT_DOC_NO"].ToString().Trim().Length > 0)
                        {
                            drcrt["CLIENT_DOC_NO"] = drS["T_CLIENT_DOC_NO"].ToString().Trim();
                        }
                        if (drS["T_VENDOR_DOC_NO"].ToString().Trim().Length > 0)
                        {
                            drcrt["VENDOR_DOC_NO"] = drS["T_VENDOR_DOC_NO"].ToString().Trim();
                        }
                        if (drS["T_REMARKS"].ToString().Trim().Length > 0)
                        {
                            drcrt["REMARKS"] = drS["T_REMARKS"].ToString().Trim();
                        }

                        if (drS["T_WF_TEAM_ID"].ToString().Trim().Length > 0)
                        {
                            drcrt["WF_TEAM_ID"] = drS["T_WF_TEAM_ID"];
                        }
                        ds.Tables["INPUT_TASK_DETAILS"].Rows.Add(drcrt);

                        // The success text is written before ManageTask runs. The error mapping at
                        // the end replaces it for rows whose entry fails.
                        drS["Comments"] = "Document successfully linked to the '" + sTaskName + "'.";
                        drS["IS_SUCCESS"] = 1;
                        drrel["PROCESS_ID"] = (j + 1);
                        // The document is linked as object type 0 with link type 0, the same pair
                        // the document queries further down filter on.
                        drrel["LINK_TYPE"] = 0;
                        if (drS["IDOC_ID"].ToString().Trim().Length > 0)
                            drrel["OBJECT_ID"] = drS["IDOC_ID"];
                        drrel["OBJECT_TYPE"] = 0;
                        drrel["WEIGHTAGE"] = 1;
                        ds.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Add(drrel);
                        // When GENO_CORRES is 1, one correspondence id is reserved. Every mail of
                        // the document is then copied into DOC_CORRESPONDENCE_DET against the task
                        // (object type 1), and the mail subject is set from the document
                        // description.
                        if (iGen == 1)
                        {
                            iRowEffected = oTools.GetNextID("NEXT_CORR_ID", "SYS_COUNTERS", ref iCorresID, ref sErr);
                            strSQL = "INSERT INTO DOC_CORRESPONDENCE_DET(CORR_ID,MAIL_ID,PARENT_MAIL_ID,GROUP_MAIL_ID,GROUP_CAPTION,OBJECT_TYPE,OBJECT_ID,REPLIED_BY) "
                             + " SELECT " + iCorresID.ToString() + ", MAIL_ID ,-1, MAIL_ID ,null ,1," + drS["TASK_ID"].ToString() + ", N'" + oTools.CompileSQL(oTools.LoginName) + "' from DOC_CORRESPONDENCE WHERE IDOC_ID= " + drS["IDOC_ID"].ToString();
                            listSQlStr.Add(strSQL);
                            strSQL = "UPDATE DOC_CORRESPONDENCE SET MAIL_SUBJECT=(SELECT DOC_DESCRIPTION FROM DOC_INFO WHERE IDOC_ID=" + drS["IDOC_ID"].ToString() + ") WHERE IDOC_ID=" + drS["IDOC_ID"].ToString();
                            listSQlStr.Add(strSQL);
                        }

                        strSQL = string.Empty;
                        // DOC_INFO is only updated with what is present. The description is taken
                        // from the task name only when it is empty, and the client and vendor
                        // numbers only when given. For example, an empty description with client
                        // number C-1 gives "DOC_DESCRIPTION = N'…', CLIENT_DOC_NO= N'C-1'".
                        if (drS["DOC_DESCRIPTION"] == System.DBNull.Value || drS["DOC_DESCRIPTION"].ToString().Trim().Length == 0)
                        {
                            strSQL = " DOC_DESCRIPTION = N'" + oTools.CompileSQL(drS["T_TASK_NAME"].ToString()) + "'";
                        }
                        if (drS["T_CLIENT_DOC_NO"].ToString().Length > 0)
                        {
                            if (strSQL.Length > 0)
                            {
                                strSQL += ",";
                            }
                            strSQL += "   CLIENT_DOC_NO= N'" + oTools.CompileSQL(drS["T_CLIENT_DOC_NO"].ToString()) + "'";
                        }
                        if (drS["T_VENDOR_DOC_NO"].ToString().Length > 0)
                        {
                            if (strSQL.Length > 0)
                            {
                                strSQL += ",";
                            }
                            strSQL += "   VENDOR_DOC_NO= N'" + oTools.CompileSQL(drS["T_VENDOR_DOC_NO"].ToString()) + "'";
                        }
                        if (strSQL.Length > 0)
                        {
                            strSQL = "UPDATE DOC_INFO set " + strSQL + " WHERE IDOC_ID=" + drS["IDOC_ID"].ToString();
                            listSQlStr.Add(strSQL);
                        }
                        // The row is marked processed and successful here, ahead of the ManageTask
                        // outcome.
                        drS["IS_PROCESSED"] = 1;
                        drS["IS_SUCCESS"] = 1;
                    }
                }
                if (listSQlStr.Count > 0)
                {
                    StrArray1 = new string[listSQlStr.Count];
                    StrArray2 = new string[listSQlStr.Count];
                    listSQlStr.CopyTo(StrArray1);
                    // The queued SQL runs before the Modify batch, and this method does not undo
                    // it if ManageTask later fails.
                    iRowEffected = oTools.ExecuteSQL(oTools.Native, StrArray1, ref StrArray2, ref sErr);
                }
                // A failing ExecuteSQL skips ManageTask altogether and goes straight to the error
                // mapping below.
                if (iRowEffected != -1)
                {
                    if (oALRARO.ManageTask(NucleusEnumerators.Task.Operations.Modify, ref ds, ref sOperations) == NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        int iTaskID = 0;
                        for (int m = 0; m < ds.Tables["INPUT_MAIN"].Rows.Count; m++)
                        {
                            int.TryParse(ds.Tables["INPUT_MAIN"].Rows[m]["TASK_ID"].ToString(), out iTaskID);
                            // After a successful Modify, each task in INPUT_MAIN, processed rows
                            // included, gets its related details updated and the document
                            // genealogy assigned. The results of these calls are not checked.
                            oALRARO.UpdateRelatedTaskDetails(iTaskID, NucleusEnumerators.Nucleus_Objects.WorkBreakdownStructure, ref sOperations);
                            IShowObjects oIT = oTools.oIShowObj;
                            oIT.AssignDocumentGenealogyintoTask(iTaskID, ref sErr);
                        }
                        return iRowEffected;
                    }
                }

                // The ManageTask text, if any, becomes sErr, so the generic failure comment below
                // can include it.
                if (sOperations.Length > 0)
                    sErr = sOperations;
                for (int j = 0; j < oDtDocs.Rows.Count; j++)
                {

                    gRow = null;
                    // Each input row is matched to its INPUT_MAIN entry by TASK_ID. The parsed
                    // status lands in iCorresID.
                    gRow = ds.Tables["INPUT_MAIN"].Select("TASK_ID = " + oDtDocs.Rows[j]["TASK_ID"]?.ToString());
                    if (gRow != null && gRow.Length != 0)
                    {
                        if (ds.Tables["INPUT_MAIN"].Columns.Contains("_PROCESS_STATUS_") && int.TryParse(gRow[0]["_PROCESS_STATUS_"].ToString(), out iCorresID))
                        {
                            if (iCorresID == (int)NucleusEnumerators.ReturnCode_Nucleus.Error)
                            {
                                // Only rows still marked successful are failed here. The nucleus
                                // message is preferred, with the generic text plus sErr as
                                // fallback. IS_PROCESSED goes back to 0, which undoes the mark set
                                // above.
                                if (oDtDocs.Rows[j]["IS_SUCCESS"].ToString().Equals("1"))
                                {
                                    if (ds.Tables["INPUT_MAIN"].Columns.Contains("_PROCESS_STATUS_") && gRow[0]["_NUCLEUS_ERROR_MESSAGE_"].ToString().Length > 0)
                                        oDtDocs.Rows[j]["Comments"] = gRow[0]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                                    else
                                        oDtDocs.Rows[j]["Comments"] = "Failed to link document to the Task. Error : " + sErr;
                                    oDtDocs.Rows[j]["IS_SUCCESS"] = 0;
                                    oDtDocs.Rows[j]["IS_PROCESSED"] = 0;
                                }
                            }
                        }
                    }
                }
                oDtDocs.AcceptChanges();
                // Returns 1 even after a failed Modify, so ValidateAndLink goes on to copy the
                // per-row comments into the grid.
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
        }
        /// <summary>
        /// Reserves iNumberOfIds consecutive ids from SYS_COUNTERS and returns the first one.
        /// Example: NEXT_ALRARO_ID 500 with three ids returns 500 and leaves the counter at 503, so
        /// the caller uses 500 to 502.
        /// </summary>
        private int Get_NextALRAROObject_ID(ref int riNextALRAROObjectId, int iNumberOfIds, ref string rsErr)
        {
            int iReturn = -1;
            string[] sSql = new string[1];
            string[] sOut = new string[1];
            DataSet odsAlraroObjects = new DataSet();
            try
            {
                // Reads the current counter. A null value is treated as 1, as the comment below
                // explains.
                sSql[0] = "*, Select NEXT_ALRARO_ID From SYS_COUNTERS";
                iReturn = oTools.GetData(oTools.Native, sSql, ref odsAlraroObjects, ref rsErr);
                if (iReturn != 1)
                    throw new Exception(rsErr);
                if (odsAlraroObjects.Tables[0].Rows.Count == 0)
                    throw new Exception(oTools.GetMessage("Control data is missing for creating a alraro id", 2100130, true));

                // A null counter starts at 1, matching the ISNULL(NEXT_ALRARO_ID,1) in the update
                // below.
                if (odsAlraroObjects.Tables[0].Rows[0]["NEXT_ALRARO_ID"].ToString() != string.Empty)
                    riNextALRAROObjectId = System.Convert.ToInt32(odsAlraroObjects.Tables[0].Rows[0]["NEXT_ALRARO_ID"].ToString());
                else
                    riNextALRAROObjectId = 1;

                // The update adds iNumberOfIds to the stored value, and the value read above is
                // what is handed back.
                sSql[0] = "Update SYS_COUNTERS Set NEXT_ALRARO_ID = ISNULL(NEXT_ALRARO_ID,1) + " + iNumberOfIds.ToString();
                iReturn = oTools.ExecuteSQL(oTools.Native, sSql, ref sOut, ref rsErr);
                if (iReturn != 1)
                    throw new Exception(rsErr);
                // The first output value of ExecuteSQL must be 1. Any other value is reported as a
                // failed control data update.
                if (System.Convert.ToInt32(sOut[0].ToString()) != 1)
                {
                    throw new Exception(oTools.GetMessage("Control data updation failed", 2100131, true));
                }

                return 1;
            }
            catch (Exception ex)
            {
                // On failure the id is reset to 0, so a caller that ignores the return value does
                // not use a stale id.
                riNextALRAROObjectId = 0;
                rsErr = ex.Message;

                return -1;
            }
        }


        private void tbnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The split button's own face runs the combined operation 3, the same as its
        /// schedule-and-start drop-down item.
        /// </summary>
        private void tbnSchAndStartWF_Click(object sender, System.EventArgs e)
        {
            try
            {
                ScheduleAndStartWF(3);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        /// <summary>
        /// iOperation 1 and 3 send all selected tasks to TaskScheduleAndStartWorkflow, which
        /// requires task status 0. Operation 3 can then call StartWF on the scheduled tasks.
        /// Operation 2 requires status 1 and one ORDER_ID across the selection, and hands the rows
        /// to StartWF. Results go into the grid rows' Comments, T_TASK_STATUS and HAS_WF.
        /// </summary>
        private void ScheduleAndStartWF(int iOperation)
        {
            DataSet odsTask = new DataSet();
            DataSet odsTaskSch = new DataSet();
            DataRow drPrms = null;
            DataRow[] odrSel = null;
            DataRow[] odrTemp = null;
            DataRow odrTask = null;
            NucleusEnumerators.ReturnCode_Nucleus nRetScheduleStart = NucleusEnumerators.ReturnCode_Nucleus.Error;
            ALRAROPublicTools oStool = new ALRAROPublicTools(ref oTools);
            string sWFTs = string.Empty;
            string sErr = string.Empty;
            bool bHasWF = false;
            int iOrder = -1;
            int iOrderId = -1;
            bool bIsTskHasWF = false;
            bool bIsTskDocHasWF = false;
            int iWFTeamID = -1;
            string sWFT = string.Empty;
            int iTaskWFID = -1;
            int iDocWFID = -1;
            bool bErrOrder = false;
            int iApprStatus = -1;
            string sApprpStatus = string.Empty;
            DataSet oDsSelRows = new DataSet();
            try
            {
                try
                {
                    // Offers to save the grid's edits through UpdateTsk first. If the user
                    // declines, unsaved edits are not sent.
                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_8066"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        this.UpdateTsk();
                    }
                    if (oDsDetails == null || oDsDetails.Tables.Count == 0 || oDsDetails.Tables[0].Rows.Count == 0)
                        return;
                    int[] aiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                    if (aiSelRows == null)
                        throw new Exception(WMsg.MsgManager.GetMessage("M_8043"));
                    // Removing and re-adding the column wipes all comments from earlier
                    // operations, so only this run's outcome is shown.
                    if (!oDsDetails.Tables[0].Columns.Contains("Comments"))
                    {
                        oDsDetails.Tables[0].Columns.Add("Comments", typeof(string));
                    }
                    else
                    {
                        oDsDetails.Tables[0].Columns.Remove("Comments");
                        oDsDetails.Tables[0].Columns.Add("Comments", typeof(string));
                    }
                    // HAS_WF is added when missing, so the per-row reads below do not throw on
                    // data that lacks it.
                    if (!oDsDetails.Tables[0].Columns.Contains("HAS_WF"))
                    {
                        oDsDetails.Tables[0].Columns.Add("HAS_WF", typeof(int));
                    }
                    int iTskStat = 0;
                    bool bErrorWF = false;
                    bool bErrorPW = false;
                    int iHasWf = 0;
                    System.Collections.ArrayList list = new System.Collections.ArrayList();
                    string[] saTasks = null;
                    oDsSelRows = oDsDetails.Clone();

                    if (oDsSelRows == null || oDsSelRows.Tables.Count == 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_8064"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // Status gate for each row: operations 1 and 3 expect status 0, and operation
                    // 2 expects status 1. Unless starting without scheduling is allowed, the first
                    // row that fails ends the whole operation. For example, statuses 0, 1, 0 under
                    // operation 1 stop at the second row, and nothing is scheduled.
                    for (int i = 0; i < aiSelRows.Length; i++)
                    {
                        iTskStat = 0;
                        bHasWF = false;
                        bIsTskHasWF = false;
                        odrTask = gvMulTask.GetDataRow(aiSelRows[i]);
                        iTskStat = oTools.ConvertToInt(odrTask["T_TASK_STATUS"].ToString());
                        if (iOperation == 1 || iOperation == 3)
                        {
                            if (iTskStat != 0)
                            {
                                int iAllow = -1;
                                iAllow = oStool.AllowStartWFWithoutScheduling();
                                if (iAllow != 1)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8063"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    // This return still passes through the inner finally, so any
                                    // comments are shown and the editor is refreshed.
                                    return;
                                }
                            }
                        }
                        else if (iOperation == 2)
                        {
                            if (iTskStat != 1)
                            {
                                int iAllow = -1;
                                iAllow = oStool.AllowStartWFWithoutScheduling();
                                if (iAllow != 1)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8062"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    return;
                                }
                            }
                        }
                        bool tmpBool;
                        // For operations 1, 2 and 3 tmpBool is always true, so HAS_WF is filled
                        // for every selected row.
                        if (iOperation == 1 || iOperation == 2)
                        {
                            tmpBool = true;
                        }
                        else
                        {
                            tmpBool = iOperation == 3;
                        }
                        if (tmpBool)
                        {
                            // Only rows without a known HAS_WF are looked up. 1 means the task has
                            // a run (its team is copied into the row), 2 means only a linked
                            // document has one, and 3 means neither.
                            if (oTools.ConvertToInt(odrTask["HAS_WF"].ToString()) < 1)
                            {
                                TaskHasWorkFlow(oTools.ConvertToInt(odrTask["TASK_ID"].ToString()), ref bIsTskHasWF, ref bIsTskDocHasWF, ref iWFTeamID, ref sWFT, ref sErr);
                                if (bIsTskHasWF == true)
                                {
                                    odrTask["HAS_WF"] = 1;
                                    odrTask["T_WF_TEAM_ID"] = iWFTeamID;
                                    odrTask["T_WF_TEAM_NAME"] = sWFT;
                                }
                                else if (bIsTskDocHasWF == true)
                                    odrTask["HAS_WF"] = 2;
                                else
                                    odrTask["HAS_WF"] = 3;
                            }
                        }
                        if (iOperation == 2)
                        {
                            // All rows must share one ORDER_ID. For example, orders 5, 5, 7 stop
                            // at the third row with M_8061, and nothing is started.
                            if (iOrderId != -1 && iOrderId != oTools.ConvertToInt(odrTask["ORDER_ID"].ToString()))
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_8061"), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                            iOrderId = oTools.ConvertToInt(odrTask["ORDER_ID"].ToString());
                            oDsSelRows.Tables[0].ImportRow(odrTask);
                        }

                    }
                    Nucleus_GateWay.cWorkBreakdownStructure oBWS = new cWorkBreakdownStructure(ref oTools);
                    if (iOperation == 1 || iOperation == 3)
                    {
                        if (oBWS.GetSchemaTaskScheduleAndStartWorkflow(ref odsTaskSch, ref sWFTs) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                            throw new Exception(sWFTs);
                        for (int i = 0; i < aiSelRows.Length; i++)
                        {
                            drPrms = null;
                            odrTask = gvMulTask.GetDataRow(aiSelRows[i]);
                            // One INPUT_MAIN row per selected task, with PROCESS_ID counting from
                            // 1 in selection order.
                            drPrms = odsTaskSch.Tables["INPUT_MAIN"].NewRow();
                            drPrms["PROCESS_ID"] = i + 1;
                            drPrms["TASK_ID"] = odrTask["TASK_ID"];
                            odsTaskSch.Tables["INPUT_MAIN"].Rows.Add(drPrms);

                        }
                        if (iOperation == 3)
                        {
                            // For the combined operation bErrorPW starts true and is cleared only
                            // when the answer, asked below or cached, is 1. It is passed to
                            // TaskScheduleAndStartWorkflow and also decides below whether tasks
                            // without a workflow are bypassed or StartWF is called.
                            bErrorPW = true;
                            ALRAROPublicTools orPTtool = new ALRAROPublicTools(ref oTools);
                            int iPreAss = -1;
                            // The dialog appears only when the cached answer is 0. A stored 1 or 2
                            // is used as it is.
                            orPTtool.GetCachedOperationForTaskScheduleStartCombined(ref iPreAss);
                            if (iPreAss == 0)
                            {
                                int iDonShow = -1;
                                frmMessageBox fm = new frmMessageBox(ref oTools, 0, "Do you want to assign resources now?", ref iDonShow);
                                fm.sFrom = "ScheduleAndStart";
                                fm.bIsFromNucleus = true;
                                fm.ShowDialog();
                                if (fm.iMessageBoxResult == 1)
                                {
                                    iPreAss = 1;
                                    bErrorPW = false;
                                }
                                else if (fm.iMessageBoxResult == 2)
                                    iPreAss = 2;
                                // The answer is cached only when the don't-show box was ticked and
                                // the answer was 1 or 2. Later runs then skip the dialog.
                                if (fm.iDontShow == 1 && (iPreAss == 1 || iPreAss == 2))
                                {
                                    orPTtool.SetCachedOperationForTaskScheduleStartCombined(iPreAss);
                                }
                            }
                            if (iPreAss == 1)
                                bErrorPW = false;
                        }
                        // Only an Error return aborts. Other returns continue, and each task's
                        // result is read from PROCESS_DETAILS.
                        nRetScheduleStart = oBWS.TaskScheduleAndStartWorkflow(bErrorPW, ref odsTaskSch, ref sWFTs);
                        if (nRetScheduleStart == NucleusEnumerators.ReturnCode_Nucleus.Error)
                        {
                            throw new Exception(sWFTs);
                        }
                        // odsTask collects the grid rows of the tasks that came back. It is a
                        // clone of oDsDetails, so StartWF can rename its columns without touching
                        // the grid.
                        odsTask = oDsDetails.Clone();
                        odrTask = null;
                        if (odsTaskSch.Tables.Contains("PROCESS_DETAILS") && odsTaskSch.Tables["PROCESS_DETAILS"].Rows.Count > 0)
                        {

                            for (int i = 0; i < odsTaskSch.Tables["PROCESS_DETAILS"].Rows.Count; i++)
                            {
                                odrTask = odsTaskSch.Tables["PROCESS_DETAILS"].Rows[i];
                                odrTemp = oDsDetails.Tables[0].Select("TASK_ID=" + odrTask["OBJECT_ID"].ToString());
                                if (odrTemp == null || odrTemp.Length == 0)
                                    continue;
                                else
                                {
                                    // The values are copied before the updates below, so odsTask
                                    // holds each task's status as it was before this pass.
                                    odsTask.Tables[0].Rows.Add(odrTemp[0].ItemArray);
                                    iHasWf = oTools.ConvertToInt(odrTemp[0]["HAS_WF"].ToString());
                                    // PROCESS_STATUS 1 is a scheduled task. When bErrorPW is set,
                                    // HAS_WF 2 gives status 1, and any other value gives status 2
                                    // with the sent note. Rows with HAS_WF other than 1 or 2 are
                                    // also queued for bypass. When bErrorPW is clear, HAS_WF 1
                                    // gives status 2 and any other value gives status 1.
                                    if (oTools.ConvertToInt(odrTask["PROCESS_STATUS"].ToString().Trim()) == 1)
                                    {
                                        if (bErrorPW == true)
                                        {
                                            if (iHasWf == 2)
                                            {
                                                odrTemp[0]["T_TASK_STATUS"] = 1;

                                                odrTemp[0]["Comments"] = "Task is scheduled successfully.";
                                            }
                                            else
                                            {
                                                odrTemp[0]["T_TASK_STATUS"] = 2;
                                                odrTemp[0]["Comments"] = "Task is scheduled and sent successfully.";
                                            }
                                            if (iHasWf != 1 && iHasWf != 2)
                                            {
                                                list.Add(odrTemp[0]["TASK_ID"].ToString());
                                                odrTemp[0]["HAS_WF"] = 1;
                                            }
                                        }
                                        else
                                        {
                                            if (iHasWf == 1)
                                            {
                                                odrTemp[0]["T_TASK_STATUS"] = 2;
                                            }
                                            else
                                            {
                                                odrTemp[0]["T_TASK_STATUS"] = 1;
                                            }
                                            odrTemp[0]["Comments"] = "Task is scheduled successfully.";
                                        }
                                    }
                                    else if (oTools.ConvertToInt(odrTask["PROCESS_STATUS"].ToString().Trim()) == 2)//Start Task:
                                    {
                                        if (bErrorPW == true)
                                        {
                                            TaskHasWorkFlow(oTools.ConvertToInt(odrTask["OBJECT_ID"].ToString()), ref bIsTskHasWF, ref bIsTskDocHasWF, ref iWFTeamID, ref sWFT, ref sErr);
                                            if (odrTask["NUCLEUS_ERRORS_WARNINGS"].ToString().Contains(WMsg.MsgManager.GetMessage("M_8060")))
                                            {
                                                if (bIsTskHasWF)
                                                {
                                                    odrTemp[0]["Comments"] = WMsg.MsgManager.GetMessage("M_8057") + odrTask["NUCLEUS_ERRORS_WARNINGS"].ToString();
                                                    odrTemp[0]["T_TASK_STATUS"] = 2;
                                                }
                                                else
                                                {
                                                    odrTemp[0]["Comments"] = "  " + odrTask["NUCLEUS_ERRORS_WARNINGS"].ToString();
                                                    odrTemp[0]["T_TASK_STATUS"] = 1;
                                                }

                                            }
                                            else
                                            {
                                                odrTemp[0]["Comments"] = WMsg.MsgManager.GetMessage("M_8058") + odrTask["NUCLEUS_ERRORS_WARNINGS"].ToString();
                                                if (bIsTskHasWF)
                                                {
                                                    odrTemp[0]["T_TASK_STATUS"] = 2;
                                                }
                                                else
                                                {
                                                    odrTemp[0]["T_TASK_STATUS"] = 1;
                                                }
                                                // Only in the branch without the M_8060 text is a
                                                // task without a known workflow queued for bypass.
                                                if (iHasWf != 1 && iHasWf != 2)
                                                {
                                                    list.Add(odrTemp[0]["TASK_ID"].ToString());
                                                    odrTemp[0]["HAS_WF"] = 1;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            odrTemp[0]["Comments"] = WMsg.MsgManager.GetMessage("M_8059") + odrTask["NUCLEUS_ERRORS_WARNINGS"].ToString();
                                            if (iHasWf == 1)
                                            {
                                                odrTemp[0]["T_TASK_STATUS"] = 2;
                                            }
                                            else
                                                odrTemp[0]["T_TASK_STATUS"] = 1;
                                        }
                                    }
                                    else
                                    {
                                        // Any other status is a failure. The returned warnings are
                                        // shown, or M_8041 with the last error text when none came
                                        // back.
                                        if (odrTask["NUCLEUS_ERRORS_WARNINGS"].ToString().Length > 0)
                                        {
                                            odrTemp[0]["Comments"] = odrTask["NUCLEUS_ERRORS_WARNINGS"].ToString();
                                        }
                                        else
                                            odrTemp[0]["Comments"] = WMsg.MsgManager.GetMessage("M_8041") + " " + sErr;
                                    }

                                }
                            }
                            if (iOperation == 3)
                            {
                                // Only operation 3 with bErrorPW clear sends the collected rows to
                                // StartWF. Operation 1 never starts workflows here.
                                if (bErrorPW == false)
                                {
                                    odsTask.AcceptChanges();
                                    StartWF(odsTask);
                                }
                            }

                        }
                        if (list.Count > 0)
                        {
                            saTasks = new string[list.Count];
                            list.CopyTo(saTasks);
                            // Every task queued above is bypassed in one call.
                            oTools.oIShowObj.BypassTasks(saTasks, true, 0);
                        }
                    }
                    else if (iOperation == 2)
                    {
                        if (oDsSelRows != null && oDsSelRows.Tables.Count > 0 && oDsSelRows.Tables[0].Rows.Count > 0)
                        {
                            // Operation 2 starts workflows only for the rows collected in the
                            // first loop. That set is empty when no row passed.
                            StartWF(oDsSelRows);
                        }

                    }

                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8056") + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    if (oDsDetails != null && oDsDetails.Tables.Count > 0 && oDsDetails.Tables[0].Columns.Contains("Comments"))
                    {
                        // The Comments column is shown and moved first only when at least one row
                        // has a non-empty comment.
                        if (oDsDetails.Tables[0].Select("Comments is not null and Comments<>''").Length > 0)
                        {
                            gcComments.Visible = true;
                            gcComments.VisibleIndex = 0;
                        }
                    }
                    this.gvMulTask.RefreshEditor(true);
                }
            }
            finally { }
        }

        /// <summary>
        /// Starts workflows for the rows in oDsStartWF, using the ORDER_ID of the first row. It
        /// then marks every task that now has a workflow run as sent in the grid. Returns the
        /// StartWF result, or -1 on exception. A DataSet whose table has no rows does nothing and
        /// returns -1.
        /// </summary>
        private int StartWF(DataSet oDsStartWF)
        {
            DataSet ds = new DataSet();
            DataSet oDsBookmarks = new DataSet();
            DataRow[] odrMainSel = null;
            DataRow odrMainTemp = null;
            string sErr = string.Empty;
            string sCorrid = string.Empty;
            int iOrderID = -1;
            int iCorreID = -1;
            bool bIsTskHasWF = false;
            bool bIsTskDocHasWF = false;
            int iFromID = -1;
            string sFromID = string.Empty;
            int iTaskStart = -1;
            bool bIsDisallow = false;
            int iWFTeamID = -1;
            string sWFTeamName = string.Empty;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            try
            {

                if (oDsStartWF != null && oDsStartWF.Tables.Count > 0 && oDsStartWF.Tables[0].Rows.Count > 0)
                {
                    // The order of the first row is used for all rows. In operation 2,
                    // ScheduleAndStartWF has already made sure they share one.
                    int.TryParse(oDsStartWF.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iOrderID);
                    if (oDsStartWF.Tables[0].Columns.Contains("T_ALRARO_ID"))
                    {
                        // Renaming changes only the DataSet passed in, which callers build with
                        // Clone, so oDsDetails keeps its T_ columns. The set is handed on with
                        // ALRARO_ID and STATUS instead.
                        oDsStartWF.Tables[0].Columns["T_ALRARO_ID"].ColumnName = "ALRARO_ID";
                    }
                    if (oDsStartWF.Tables[0].Columns.Contains("T_TASK_STATUS"))
                    {
                        oDsStartWF.Tables[0].Columns["T_TASK_STATUS"].ColumnName = "STATUS";
                    }
                    oDsStartWF.Tables[0].AcceptChanges();
                    iTaskStart = oTools.oIShowObj.StartWF(oDsStartWF, iOrderID, ref sErr, ref bIsDisallow,ref iCorreID,ref bIsTskHasWF);
                    // A -1 result only aborts when an error text came back. Otherwise the rows are
                    // still checked below.
                    if (iTaskStart == -1 && sErr.Length > 0)
                    {
                        throw new Exception(sErr);
                    }
                    else
                    {
                        for (int i = 0; i < oDsStartWF.Tables[0].Rows.Count; i++)
                        {

                            odrMainTemp = oDsStartWF.Tables[0].Rows[i];
                            // Rows whose task still has no workflow run are left unchanged in the
                            // grid. Those with a run get status 2, HAS_WF 1, the team and the sent
                            // comment.
                            TaskHasWorkFlow(oTools.ConvertToInt(odrMainTemp["TASK_ID"].ToString()), ref bIsTskHasWF, ref bIsTskDocHasWF, ref iWFTeamID, ref sWFTeamName, ref sErr);
                            if (bIsTskHasWF == true)
                            {

                                // The grid row is found by TASK_ID in oDsDetails, because
                                // oDsStartWF holds copies.
                                odrMainSel = oDsDetails.Tables[0].Select("TASK_ID=" + odrMainTemp["TASK_ID"].ToString());
                                if (odrMainSel != null && odrMainSel.Length > 0)
                                {
                                    odrMainSel[0]["T_TASK_STATUS"] = 2;
                                    odrMainSel[0]["HAS_WF"] = 1;
                                    odrMainSel[0]["T_WF_TEAM_ID"] = iWFTeamID;
                                    odrMainSel[0]["T_WF_TEAM_NAME"] = sWFTeamName;
                                    odrMainSel[0]["Comments"] = "Task is sent successfully.";
                                }
                            }
                        }
                    }
                }
                else if (oDsStartWF == null || oDsStartWF.Tables.Count == 0)
                {
                    throw new Exception(WMsg.MsgManager.GetMessage("M_8064"));
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                iTaskStart = -1;
            }
            return iTaskStart;
        }

        /// <summary>
        /// Reports whether a task has its own workflow run, giving the team of the first run, or
        /// else whether any document linked to it with link type 0 has a run. Every output is reset
        /// first, so callers that reuse the same variables across tasks never keep the previous
        /// task's values.
        /// </summary>
        private int TaskHasWorkFlow(int iTaskId, ref bool bTskHasWF, ref bool bIsTskDocHasWF, ref int iWFTeamID, ref string sWFT, ref string rsErr)
        {
            int iReturn = 1;
            string[] saSql = new string[2];
            DataSet oDsWF = new DataSet();
            try
            {
                bTskHasWF = false;
                bIsTskDocHasWF = false;
                iWFTeamID = 0;
                sWFT = string.Empty;
                rsErr = string.Empty;
                iReturn = -1;
                // Task ids below 1 return -1 with M_8055 and all flags false.
                if (iTaskId < 1)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_8055");
                    return iReturn;
                }
                // The first query lists the task's runs together with their team, and the second
                // counts the runs of its linked documents. Tables[0] and Tables[1] follow that
                // order.
                saSql[0] = "*,SELECT RUN_ID,WF_RUN.STATUS,WF_RUN.WF_TEAM_ID,WFT.WF_TEAM_NAME from WF_RUN " +
                    "  INNER JOIN WF_TEAM_MST WFT ON WFT.WF_TEAM_ID=WF_RUN.WF_TEAM_ID " +
                    " WHERE OBJECT_TYPE = 'TSK'  AND " + "OBJECT_ID= " + iTaskId.ToString();
                saSql[1] = "*, SELECT COUNT(*) CNT FROM WF_RUN WR " +
                    "  INNER JOIN ALRARO_OBJECTS WO ON WR.OBJECT_ID= WO.OBJECT_ID " +
                    " WHERE WR.OBJECT_TYPE = 'DOC' AND LINK_TYPE = 0 AND " +
                    "  TASK_ID=" + iTaskId.ToString();

                iReturn = oTools.GetData(oTools.Native, saSql, ref oDsWF, ref rsErr);
                if (!(iReturn == 1 && oDsWF != null) || oDsWF.Tables.Count < 2)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_8054");
                    iReturn = -1;
                }
                bTskHasWF = false;
                bIsTskDocHasWF = false;
                // The document count only counts when the task has no run of its own. A task with
                // a run reports bIsTskDocHasWF false.
                if (oDsWF.Tables[0].Rows.Count < 1)
                {
                    if (oDsWF.Tables[1].Rows.Count > 0 && oTools.ConvertToInt(oDsWF.Tables[1].Rows[0]["CNT"].ToString()) > 0)
                    {
                        bIsTskDocHasWF = true;
                    }
                }
                else
                {
                    bTskHasWF = true;
                    iWFTeamID = oTools.ConvertToInt(oDsWF.Tables[0].Rows[0]["WF_TEAM_ID"].ToString());
                    sWFT = oDsWF.Tables[0].Rows[0]["WF_TEAM_NAME"].ToString();
                }
                iReturn = 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                iReturn = -1;
            }
            return iReturn;
        }


        /// <summary>
        /// Loads the workspace rows for the given task ids through GetTaskWkspData and routes them
        /// in bulk as TSK objects. sTaskIDs goes straight into an IN list. For example, "10,11"
        /// becomes " AND WR.OBJECT_ID IN(10,11)", passed as a quoted text argument.
        /// </summary>
        private int BulkRoute(string sTaskIDs)
        {
            int iReturn = 0;
            DataSet odsTasks = new DataSet();
            DataSet odsSelDocs = new DataSet();
            string[] saSql = new string[1];
            string strSQL = string.Empty;
            string sError = string.Empty;
            try
            {

                strSQL = " AND WR.OBJECT_ID IN(" + sTaskIDs + ")";
                saSql[0] = "*,GetTaskWkspData " + "N'" + oTools.CompileSQL(oTools.LoginName) + "'" + ",'TSK'" + ",'',0,'','', N'" + strSQL + "'";
                if (strSQL.Length > 0)
                {
                    iReturn = oTools.GetData(oTools.Native, saSql, ref odsTasks, ref sError);

                    // A failed load shows M_8045 with the error and returns -1 before any routing.
                    if (iReturn != 1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_8045") + " " + sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return -1;
                    }
                }

                if (odsTasks != null && odsTasks.Tables.Count > 0 && odsTasks.Tables[0].Rows.Count > 0)
                {
                    if (odsSelDocs != null && odsSelDocs.Tables.Count > 0 && odsSelDocs.Tables[0].Rows.Count > 0)
                    {
                        odsSelDocs.Tables[0].PrimaryKey = new DataColumn[] { odsSelDocs.Tables[0].Columns["RUN_ID"], odsSelDocs.Tables[0].Columns["ROUTING_ID"], odsSelDocs.Tables[0].Columns["ROUTING_SUB_ID"] };
                        odsSelDocs.AcceptChanges();
                    }
                    odsSelDocs.Merge(odsTasks);
                }
                if (odsSelDocs != null && odsSelDocs.Tables.Count > 0 && odsSelDocs.Tables[0].Rows.Count > 0)
                {
                    string sErr = string.Empty;
                    DataSet odsOut = new DataSet();
                    iReturn = oTools.oIShowObj.BulkRoute(ref odsSelDocs, "TSK", ref odsOut, ref sError);
                }
                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
        }

        /// <summary>
        /// Checks whether each task may be scheduled or started, adding reasons to Comments and
        /// setting IS_SUCCESS to 1 or 0 per row. Any of IS_SUCCESS, CAN_START_WF and Comments
        /// already present is replaced by a fresh column. bCanStartWF starts true and turns false
        /// on a workflow team or order mismatch. Returns 0 for no rows, 1 when done and -1 on
        /// failure.
        /// </summary>
        private int ValidateScheduleAndStartWF(ref DataSet oDsTasks, ref bool bCanStartWF, int iOperation)
        {
            int iReturn = 0;
            int Val = 0;
            int TaskNum = 0;
            DataRow dr;
            int iSelTask = 0;
            string[,] ColMatrix = null;
            DataSet ds = new DataSet();
            DataRow[] RowSel = null;
            DataSet odsALRARORight = new DataSet();

            DataTable oDtTask = null;
            int iRowPointer = 0;
            bool iTaskHasWorkFlow = false;
            int iHadAtta = 0;
            string sSMName = string.Empty;
            DocumentTools oDocTool = new DocumentTools(ref oTools);
            int iTskWFT = 0;
            int iDocWFT = 0;
            int iTskOrderID = 0;
            int iDocOrderID = 0;
            try
            {

                if (oDsTasks == null || oDsTasks.Tables.Count == 0 || oDsTasks.Tables[0].Rows.Count == 0)
                {
                    return 0;
                }
                ds = new DataSet();
                if (oDsTasks.Tables[0].Columns.Contains("IS_SUCCESS"))
                    oDsTasks.Tables[0].Columns.Remove("IS_SUCCESS");
                oDsTasks.Tables[0].Columns.Add("IS_SUCCESS", typeof(int));

                if (oDsTasks.Tables[0].Columns.Contains("CAN_START_WF"))
                    oDsTasks.Tables[0].Columns.Remove("CAN_START_WF");
                oDsTasks.Tables[0].Columns.Add("CAN_START_WF", typeof(int));

                if (oDsTasks.Tables[0].Columns.Contains("Comments"))
                    oDsTasks.Tables[0].Columns.Remove("Comments");
                oDsTasks.Tables[0].Columns.Add("Comments", typeof(string));
                // The schedule rights come back keyed by T_ALRARO_ID, with the EDIT_ and APPROVE_
                // column names that CheckALRARORight gives them.
                CheckALRARORight(oDsTasks.Tables[0], ref ds, iOperation);
                if (ds == null && ds.Tables.Count == 0 && ds.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show("Failed to check ALRARO rights.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                // Operation 2 only needs the edit columns. The other operations also need the
                // approve columns.
                if (iOperation != 2)
                {
                    if (!ds.Tables[0].Columns.Contains("EDIT_PERMISSION") || !ds.Tables[0].Columns.Contains("EDIT_MESSAGE") || !ds.Tables[0].Columns.Contains("APPROVE_PERMISSION") || !ds.Tables[0].Columns.Contains("APPROVE_MESSAGE"))
                    {
                        MessageBox.Show("Failed to check ALRARO rights.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return -1;
                    }

                }
                else if (iOperation == 2)
                {
                    if (!ds.Tables[0].Columns.Contains("EDIT_PERMISSION") || !ds.Tables[0].Columns.Contains("EDIT_MESSAGE"))
                    {
                        MessageBox.Show("Failed to check ALRARO rights.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return -1;
                    }
                }
                // One row per distinct TASK_ID. For example, tasks 3, 3 and 8 give the two rows 3
                // and 8.
                oDtTask = oDsTasks.Tables[0].DefaultView.ToTable(true, new string[] { "TASK_ID" });
                if (oDtTask != null)
                    odsALRARORight.Tables.Add(oDtTask);

                // Any row without a task id stops the whole check with -1.
                RowSel = oDsTasks.Tables[0].Select("TASK_ID is null OR TASK_ID=0");
                if (RowSel != null && RowSel.Length > 0)
                {
                    MessageBox.Show("Some of the tasks are yet created.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                // SM_CheckSecurity is given OBJECT_ID, as in CheckALRARORight.
                odsALRARORight.Tables[0].Columns["TASK_ID"].ColumnName = "OBJECT_ID";

                CSecurity oSec = new CSecurity(ref oTools);
                bool bManual = oSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.WorkBreakdownStructure, ref odsALRARORight, oTools.LoginName, CSecurity.SecurityAccess.Manage);

                // Without OBJECT_PERMISSION and SEC_MESSAGE in the result, no task right can be
                // judged, so the check fails.
                if (!odsALRARORight.Tables[0].Columns.Contains("OBJECT_PERMISSION") || !odsALRARORight.Tables[0].Columns.Contains("SEC_MESSAGE"))
                {
                    MessageBox.Show("Failed to check Task(s) rights.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }

                bCanStartWF = true;
                for (int i = 0; i < oDsTasks.Tables[0].Rows.Count; i++)
                {
                    iSelTask = 1;
                    dr = oDsTasks.Tables[0].Rows[i];


                    // IS_PROCESSED must be 1, meaning the document was linked. The rows must also
                    // have the columns read below, such as T_ORDER_ID, IS_SCHEDULED and
                    // DOC_WF_TEAM_ID, or the read throws and the check returns -1.
                    int.TryParse(dr["IS_PROCESSED"].ToString(), out Val);
                    int.TryParse(dr["T_WF_TEAM_ID"].ToString(), out iDocWFT);
                    // iTskWFT keeps the first non-zero team seen, and iDocWFT is the current row's
                    // team. Both are compared in the CAN_START_WF branch below.
                    if(iTskWFT==0)
                        int.TryParse(dr["T_WF_TEAM_ID"].ToString(), out iTskWFT);

                    int.TryParse(dr["T_ORDER_ID"].ToString(), out iDocOrderID);
                    if(iTskWFT==0)
                        int.TryParse(dr["T_ORDER_ID"].ToString(), out iTskOrderID);
                    if (Val != 1)
                    {
                        dr["Comments"] = dr["Comments"] + ("Task is not created or document is not linked to the task.\r\n");
                        iSelTask = 0;
                    }
                    // For operations other than 2, status 0 passes, status 1 is reported as
                    // already scheduled, and anything else as not created. Operation 2 accepts
                    // status 1 or IS_SCHEDULED 1.
                    if (iOperation != 2)
                    {
                        int.TryParse(dr["T_TASK_STATUS"].ToString(), out Val);
                        if (Val == 1)
                        {
                            dr["Comments"] = dr["Comments"] + ("Task is already in scheduled status.\r\n");
                            iSelTask = 0;
                        }
                        else if (Val != 0)
                        {
                            dr["Comments"] = dr["Comments"] + ("Task is not in created status.\r\n");
                            iSelTask = 0;
                        }
                    }
                    else if (iOperation == 2)
                    {
                        int.TryParse(dr["T_TASK_STATUS"].ToString(), out Val);
                        int ischedule = 0;
                        int.TryParse(dr["IS_SCHEDULED"].ToString(), out ischedule);
                        if (Val != 1 && ischedule != 1)
                        {
                            dr["Comments"] = dr["Comments"] + ("Task is not in scheduled status.\r\n");
                            iSelTask = 0;
                        }
                    }

                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // ALRARO rights are looked up by the row's T_ALRARO_ID, and task rights below by
                        // TASK_ID. A missing entry leaves the row as it is.
                        RowSel = ds.Tables[0].Select("OBJECT_ID=" + dr["T_ALRARO_ID"].ToString());
                        if (RowSel != null && RowSel.Length > 0)
                        {
                            int.TryParse(RowSel[0]["EDIT_PERMISSION"].ToString(), out Val);
                            if (Val != 1)
                            {
                                dr["Comments"] = dr["Comments"] + RowSel[0]["EDIT_MESSAGE"].ToString() + ("\r\n");
                                iSelTask = 0;
                            }
                            // The approve right is only required when scheduling, that is, for
                            // operations other than 2.
                            if (iOperation != 2)
                            {
                                int.TryParse(RowSel[0]["APPROVE_PERMISSION"].ToString(), out Val);
                                if (Val != 1)
                                {
                                    dr["Comments"] = dr["Comments"] + RowSel[0]["APPROVE_MESSAGE"].ToString() + ("\r\n");
                                    iSelTask = 0;
                                }
                            }
                        }
                    }
                    if (odsALRARORight != null && odsALRARORight.Tables.Count > 0 && odsALRARORight.Tables[0].Rows.Count > 0)
                    {
                        RowSel = odsALRARORight.Tables[0].Select("OBJECT_ID=" + dr["TASK_ID"].ToString());
                        if (RowSel != null && RowSel.Length > 0)
                        {
                            int.TryParse(RowSel[0]["OBJECT_PERMISSION"].ToString(), out Val);
                            if (Val != 1)
                            {
                                dr["Comments"] = dr["Comments"] + RowSel[0]["SEC_MESSAGE"].ToString() + ("\r\n");
                                iSelTask = 0;
                            }
                        }
                    }
                    // For operations other than 1, CAN_START_WF is 0 when the document has a
                    // workflow team, when the row is an active document task, or when the task
                    // already has a workflow. Otherwise it is 1.
                    if (iOperation != 1)
                    {
                        int.TryParse(dr["DOC_WF_TEAM_ID"].ToString(), out Val);
                        if (Val >= 1)
                        {
                            dr["CAN_START_WF"] = 0;
                        }
                        else
                        {
                            int.TryParse(dr["LINK_TYPE"].ToString(), out Val);
                            int.TryParse(dr["IS_ACTIVE"].ToString(), out TaskNum);
                            if (Val == 1 && TaskNum > 0)
                            {
                                dr["CAN_START_WF"] = 0;
                            }
                            else
                            {
                                int.TryParse(dr["TASK_ID"].ToString(), out Val);
                                TaskNum = oDocTool.HasWorkFlow(Val, "TSK", ref iTaskHasWorkFlow, ref iHadAtta, ref sSMName);
                                int.TryParse(dr["T_WF_TEAM_ID"].ToString(), out Val);
                                if (iTaskHasWorkFlow == true)
                                {
                                    dr["CAN_START_WF"] = 0;
                                }
                                else
                                {
                                    dr["CAN_START_WF"] = 1;
                                    // Example: the first row's team 4 sets iTskWFT to 4. A later
                                    // row with team 6 that reaches this branch then sets
                                    // bCanStartWF to false.
                                    if (iTskWFT > 0 && iDocWFT > 0 && iTskWFT != iDocWFT)
                                        bCanStartWF = false;
                                    if (iTskOrderID > 0 && iDocOrderID > 0 && iDocOrderID != iTskOrderID)
                                        bCanStartWF = false;
                                }
                            }
                        }
                    }
                    // Every failed check has already appended its line. For example, status 1
                    // together with a missing edit right gives two comment lines and IS_SUCCESS 0.
                    dr["IS_SUCCESS"] = iSelTask;
                }
                return 1;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
        }

        /// <summary>
        /// Builds a table of distinct T_ALRARO_ID values and checks Manage rights (renamed to EDIT_*).
        /// Except when starting, it also checks Approve rights (renamed to APPROVE_*). Returns 0
        /// for no tasks, 1 when done and -1 on error; oDsALRARORight is always replaced.
        /// </summary>
        private int CheckALRARORight(DataTable oDtTasks, ref DataSet oDsALRARORight, int iOperation)
        {
            bool bManual = false;
            DataRow[] dr = null;
            DataRow odrM = null;
            CSecurity oSec = new CSecurity(ref oTools);
            DataTable ods = new DataTable();

            oDsALRARORight = new DataSet();
            try
            {
                if (oDtTasks == null || oDtTasks.Rows.Count == 0)
                {
                    return 0;
                }

                ods.Columns.Add("OBJECT_ID", typeof(int));
                for (int i = 0; i < oDtTasks.Rows.Count; i++)
                {
                    // Example: tasks with T_ALRARO_ID 7, 7 and 9 give two rows, 7 and 9, so each ALRARO
                    // is checked once.
                    dr = ods.Select("OBJECT_ID=" + (oDtTasks.Rows[i]["T_ALRARO_ID"].ToString()));
                    if (dr == null || dr.Length == 0)
                    {
                        odrM = ods.NewRow();
                        odrM["OBJECT_ID"] = oDtTasks.Rows[i]["T_ALRARO_ID"].ToString();
                        ods.Rows.Add(odrM);
                    }
                    // Accepting after each row keeps the new OBJECT_ID rows as unchanged rows when
                    // the rights check receives them.
                    ods.AcceptChanges();
                }

                oDsALRARORight.Tables.Add(ods);

                // The rename must happen before the Approve call, which reports under
                // OBJECT_PERMISSION again. Without the rename, the Approve result would land on
                // the Manage result's columns.
                bManual = oSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.ALRAROHeader, ref oDsALRARORight, oTools.LoginName, CSecurity.SecurityAccess.Manage);
                if (oDsALRARORight.Tables[0].Columns.Contains("OBJECT_PERMISSION"))
                    oDsALRARORight.Tables[0].Columns["OBJECT_PERMISSION"].ColumnName = "EDIT_PERMISSION";
                if (oDsALRARORight.Tables[0].Columns.Contains("SEC_MESSAGE"))
                    oDsALRARORight.Tables[0].Columns["SEC_MESSAGE"].ColumnName = "EDIT_MESSAGE";
                if (iOperation != 2)
                {
                    bManual = oSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.ALRAROHeader, ref oDsALRARORight, oTools.LoginName, CSecurity.SecurityAccess.Approve);
                    if (oDsALRARORight.Tables[0].Columns.Contains("OBJECT_PERMISSION"))
                        oDsALRARORight.Tables[0].Columns["OBJECT_PERMISSION"].ColumnName = "APPROVE_PERMISSION";
                    if (oDsALRARORight.Tables[0].Columns.Contains("SEC_MESSAGE"))
                        oDsALRARORight.Tables[0].Columns["SEC_MESSAGE"].ColumnName = "APPROVE_MESSAGE";
                }
                oDsALRARORight.AcceptChanges();
                return 1;
            }
            catch
            {
                return -1;
            }
            finally
            {
                // The finally block runs on every return, including the early return of 0.
                oSec = null;
            }

        }

        /// <summary>
        /// Makes the whole view read-only while the focused row is marked processed, and editable
        /// again otherwise. Group rows (negative handles) leave the setting as it is. IS_PROCESSED
        /// only exists after ValidateAndLink has run.
        /// </summary>
        private void gvMulTask_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            int iProcessed = 0;
            if (e.FocusedRowHandle < 0)
                return;

            if (oDsDetails.Tables[0].Columns.Contains("IS_PROCESSED"))
                int.TryParse(this.gvMulTask.GetDataRow(e.FocusedRowHandle)["IS_PROCESSED"].ToString(), out iProcessed);
            if (iProcessed == 1)
            {
                this.gvMulTask.OptionsBehavior.Editable = false;
            }
            else
                this.gvMulTask.OptionsBehavior.Editable = true;
        }

        private void gvMulTask_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
        {



        }

        /// <summary>
        /// The drop-down items and the context menu items map to the same three operations:
        /// schedule and start is 3, schedule is 1, and start is 2.
        /// </summary>
        private void cmnuSchAndStartWF_Click(object sender, EventArgs e)
        {
            try
            {
                ScheduleAndStartWF(3);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void cmnuSchedule_Click(object sender, EventArgs e)
        {
            try
            {
                ScheduleAndStartWF(1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        private void cmnuStartWF_Click(object sender, EventArgs e)
        {
            try
            {
                ScheduleAndStartWF(2);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void tsmSchAndStartWF_Click(object sender, EventArgs e)
        {
            try
            {
                ScheduleAndStartWF(3);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void tsmShedule_Click(object sender, EventArgs e)
        {
            try
            {
                ScheduleAndStartWF(1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void tsmStartWF_Click(object sender, EventArgs e)
        {
            try
            {
                ScheduleAndStartWF(2);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// After confirmation, removes the selected rows from the grid table. When every row is
        /// selected, it closes the form instead of emptying the grid. For example, 5 selected out
        /// of 5 closes the form. Rows are removed, not marked deleted, and nothing is written to
        /// the database.
        /// </summary>
        private void tsmDeleteRow_Click(object sender, EventArgs e)
        {
            int iResult = 0;
            DataSet ods = new DataSet();
            string sErr = string.Empty;
            DataRow dr = null;
            try
            {
                iResult = GetSelectedRows(ref ods, -1, ref sErr);

                if (ods != null && ods.Tables.Count != 0 && ods.Tables[0].Rows.Count != 0)
                {
                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_8044"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                    if (ods.Tables[0].Rows.Count == oDsDetails.Tables[0].Rows.Count)
                    {
                        this.Close();
                        return;
                    }
                    // The rows are looked up by TASK_ID through the primary key and removed in
                    // reverse order of the copy.
                    for (int i = ods.Tables[0].Rows.Count - 1; i >= 0; i--)
                    {
                        dr = oDsDetails.Tables[0].Rows.Find(ods.Tables[0].Rows[i]["TASK_ID"].ToString());
                        oDsDetails.Tables[0].Rows.Remove(dr);
                    }
                    ods.Tables[0].AcceptChanges();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            { }
        }

        /// <summary>
        /// UpdateTsk shows its own errors, so this catch has nothing left to add.
        /// </summary>
        private void tsbUpdateTsk_Click(object sender, EventArgs e)
        {
            try
            {
                this.UpdateTsk();
            }
            catch
            { }

        }

        /// <summary>
        /// Sends a Modify batch with the editable task fields of every selected row. On success it
        /// assigns the document genealogy to each task. Code, client and vendor numbers and remarks
        /// are sent as empty strings when blank, which clears them. Genealogy, approval code,
        /// origin name code and team are only sent when given. The outcome of each row is written
        /// to a freshly created Comments column.
        /// </summary>
        private void UpdateTsk()
        {
            DataRow drTski = null;
            DataRow odrT = null;
            DataRow drMain = null;
            DataRow drT = null;
            DataRow[] RowSel = null;
            string strOut = string.Empty;
            cWorkBreakdownStructure oBWS = new cWorkBreakdownStructure(ref oTools);
            string sOperations = string.Empty;
            DataSet ds = new DataSet();
            try
            {
                int[] aiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                if (aiSelRows == null)
                    throw new Exception(WMsg.MsgManager.GetMessage("M_8043"));
                // Commits the cell being edited before the rows are read, so the batch carries the
                // latest value.
                this.gvMulTask.PostEditor();
                this.gvMulTask.RefreshData();
                this.gcMulTask.Refresh();

                if (oBWS.GetSchema_Task(NucleusEnumerators.Task.Operations.Modify, ref ds, ref sOperations) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(sOperations);
                }

                for (int i = 0; i < aiSelRows.Length; i++)
                {
                    drTski = null;
                    odrT = null;
                    drMain = null;
                    drT = null;
                    drTski = ds.Tables["INPUT_TASK_DETAILS"].NewRow();
                    odrT = ds.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow();
                    drMain = ds.Tables["INPUT_MAIN"].NewRow();
                    drT = gvMulTask.GetDataRow(aiSelRows[i]);
                    // PROCESS_ID follows the order of the selection, counting from 1.
                    drMain["PROCESS_ID"] = i + 1;
                    drMain["TASK_ID"] = drT["TASK_ID"];
                    ds.Tables["INPUT_MAIN"].Rows.Add(drMain);
                    drTski["TASK_NAME"] = drT["T_TASK_NAME"].ToString();
                    if (drT["T_TASK_CODE"].ToString().Trim().Length > 0)
                    {
                        drTski["TASK_CODE"] = drT["T_TASK_CODE"].ToString().Trim();
                    }
                    else
                    {
                        drTski["TASK_CODE"] = "";
                    }
                    if (drT["T_GENO_KEY"].ToString().Trim().Length > 0)
                    {
                        drTski["GENO_KEY"] = drT["T_GENO_KEY"];
                    }

                    if (drT["T_APR_REQ_CODE"].ToString().Trim().Length > 0)
                    {
                        drTski["APR_REQ_CODE"] = drT["T_APR_REQ_CODE"].ToString().Trim();
                    }
                    // The origin code is copied as stored, with no letter mapping, unlike
                    // LinkDocToTask.
                    drTski["DOC_ORGIN_CODE"] = drT["T_DOC_ORGIN_CODE"];

                    if (drT["T_ORGIN_NAME_CODE"].ToString().Trim().Length > 0)
                    {
                        drTski["ORGIN_NAME_CODE"] = drT["T_ORGIN_NAME_CODE"].ToString().Trim();
                    }
                    drTski["DOC_NO"] = drT["T_DOC_NO"].ToString().Trim();
                    if (drT["T_CLIENT_DOC_NO"].ToString().Trim().Length > 0)
                    {
                        drTski["CLIENT_DOC_NO"] = drT["T_CLIENT_DOC_NO"].ToString().Trim();
                    }
                    else
                    {
                        drTski["CLIENT_DOC_NO"] = "";
                    }

                    if (drT["T_VENDOR_DOC_NO"].ToString().Trim().Length > 0)
                    {
                        drTski["VENDOR_DOC_NO"] = drT["T_VENDOR_DOC_NO"].ToString().Trim();
                    }
                    else
                    {
                        drTski["VENDOR_DOC_NO"] = "";
                    }

                    if (drT["T_REMARKS"].ToString().Trim().Length > 0)
                    {
                        drTski["REMARKS"] = drT["T_REMARKS"].ToString().Trim();
                    }
                    else
                    {
                        drTski["REMARKS"] = "";
                    }

                    if (drT["T_WF_TEAM_ID"].ToString().Trim().Length > 0)
                    {
                        drTski["WF_TEAM_ID"] = drT["T_WF_TEAM_ID"];
                    }
                    ds.Tables["INPUT_TASK_DETAILS"].Rows.Add(drTski);

                }
                NucleusEnumerators.ReturnCode_Nucleus retStatus = default(NucleusEnumerators.ReturnCode_Nucleus);
                retStatus = oBWS.ManageTask(NucleusEnumerators.Task.Operations.Modify, ref ds, ref sOperations);
                if (sOperations.Length > 0)
                    strOut = sOperations;
                // Genealogy assignment runs only after a successful Modify, once for each task in
                // INPUT_MAIN. Its messages go into strOut.
                if (retStatus == NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    int iObjectID = 0;
                    IShowObjects oIT = oTools.oIShowObj;
                    for (; iObjectID < ds.Tables["INPUT_MAIN"].Rows.Count; iObjectID++)
                    {
                        oIT.AssignDocumentGenealogyintoTask(oTools.ConvertToInt(ds.Tables["INPUT_MAIN"].Rows[iObjectID]["TASK_ID"].ToString()), ref strOut);
                    }
                }
                // Removing and re-adding the column clears all earlier comments, so only this
                // update's results show.
                if (!oDsDetails.Tables[0].Columns.Contains("Comments"))
                {
                    oDsDetails.Tables[0].Columns.Add("Comments", typeof(string));
                }
                else
                {
                    oDsDetails.Tables[0].Columns.Remove("Comments");
                    oDsDetails.Tables[0].Columns.Add("Comments", typeof(string));
                }
                RowSel = null;
                for (int j = 0; j < ds.Tables["INPUT_MAIN"].Rows.Count; j++)
                {
                    drT = ds.Tables["INPUT_MAIN"].Rows[j];
                    RowSel = oDsDetails.Tables[0].Select("TASK_ID=" + drT["TASK_ID"].ToString());
                    if (RowSel != null && RowSel.Length > 0)
                    {
                        // Status 1 gives the M_8042 text. Otherwise the row gets the nucleus
                        // error, or M_8041 followed by the collected output text.
                        if (oTools.ConvertToInt(drT["_PROCESS_STATUS_"].ToString().Trim()) == 1)
                        {
                            RowSel[0]["Comments"] = WMsg.MsgManager.GetMessage("M_8042");
                        }
                        else
                        {
                            if (drT["_NUCLEUS_ERROR_MESSAGE_"].ToString().Length > 0)
                            {
                                RowSel[0]["Comments"] = drT["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                            }
                            else
                                RowSel[0]["Comments"] = WMsg.MsgManager.GetMessage("M_8041") + strOut;
                        }
                    }
                }
                oDsDetails.Tables[0].AcceptChanges();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                if (oDsDetails != null && oDsDetails.Tables.Count > 0 && oDsDetails.Tables[0].Columns.Contains("Comments"))
                {
                    if (oDsDetails.Tables[0].Select("Comments is not null and Comments<>''").Length > 0)
                    {
                        gcComments.Visible = true;
                        gcComments.VisibleIndex = 0;
                    }
                }
                this.gvMulTask.RefreshEditor(true);
            }
        }

        /// <summary>
        /// When the don't-show box is ticked, saves a cache entry that marks the workflow package
        /// dialog as not to be shown again. Closing is never cancelled here. A failure to get the
        /// schema is shown, and other failures are only written to the error log.
        /// </summary>
        private void frmBulkTasksAdding_FormClosing(object sender, FormClosingEventArgs e)
        {
            string[] SqlArray = new string[1];
            string[] SqlOutArray = new string[1];
            string sError = string.Empty;
            int iReturnValue = 0;
            Nucleus_GateWay.cUtilities oUtil = new cUtilities(ref oTools);
            System.Data.DataSet ds = null;
            System.Data.DataRow drD = null;
            NucleusEnumerators.ReturnCode_Nucleus nRet = NucleusEnumerators.ReturnCode_Nucleus.Error;
            try
            {
                if (this.chkDontShow.CheckState == CheckState.Checked)
                {
                    ds = new DataSet();
                    if (oUtil.GetSchemaCreateCache(ref ds, ref sError) == NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        MessageBox.Show(sError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    drD = ds.Tables["INPUT_MAIN"].NewRow();
                    drD["PROCESS_ID"] = 1;
                    // One INPUT_MAIN row with PROCESS_ID 1 carries the cache type, item type and
                    // value that CreateCache stores.
                    drD["CACHE_TYPE"] = (int)NucleusEnumerators.General.Cache_Type.DontShow_WFPackage_Dialog;
                    drD["CACHE_ITEM_TYPE"] = (int)NucleusEnumerators.General.Cache_Item_Type.Constant;
                    drD["CACHE_VALUE"] = NucleusEnumerators.Utilities.Yes_No.Yes;
                    ds.Tables["INPUT_MAIN"].Rows.Add(drD);
                    ds.AcceptChanges();
                    nRet = oUtil.CreateCache(ref ds, ref sError);
                    if (nRet == NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        throw new Exception(sError);
                    }
                }



            }
            catch (Exception ex)
            {
                iReturnValue = -1;


                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "frmBulkTasksAdding_FormClosing", "frmBulkTaskAdding", "Utilities");

                }
                catch { }
            }
        }

        /// <summary>
        /// Reloads every task currently in the grid from the database, including its custom
        /// characteristic fields, and rebinds the grid to the result. Errors are swallowed, and an
        /// empty result keeps the current data.
        /// </summary>
        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            string[] SqlArray = new string[1];
            string[] SqlOutArray = new string[1];
            string sError = string.Empty;
            int iReturnValue = 0;
            string sCJoin = string.Empty;
            DataSet ds = new DataSet();
            string sWhDefination = string.Empty;
            string sCInsert = string.Empty;
            try
            {
                for (int j = 0; j < oDsDetails.Tables[0].Rows.Count; j++)
                {

                    // Builds an OR filter over all current task ids. Ignoring spaces, tasks 10 and
                    // 11 give "( WD.TASK_ID=10 OR WD.TASK_ID=11)".
                    if (sWhDefination.Length > 0)
                        sWhDefination += " OR  ";
                    sWhDefination += "  WD.TASK_ID=" + oDsDetails.Tables[0].Rows[j]["TASK_ID"].ToString();
                }
                sWhDefination = "( " + sWhDefination + ")";

                // Finds the custom characteristic fields that apply to each task's genealogy.
                // Their FIELD_NAME values become extra columns in the reload query.
                SqlArray[0] = "*, SELECT CM.CHAR_ID,CCM.FIELD_NAME,CCM.TABLE_ID FROM CUSTOM_CLASS_CHAR_MSTR CM " +
                     " INNER JOIN CUSTOM_CHAR_MSTR CCM ON CCM.CHAR_ID=CM.CHAR_ID " +
                        " INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COCL ON COCL.CLASS_ID=CM.CLASS_ID " +
                    " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COCL.FIELD_OBJECT_TYPE " +
                    " INNER JOIN ALRARO_DETAILS WD ON WD.GENO_KEY=COCL.OBJ_TYPE_ID " +
                    " WHERE " + sWhDefination;
                iReturnValue = oTools.GetData(oTools.Native, SqlArray, ref ds, ref sError);
                if (!(iReturnValue == 1 && ds != null) || ds.Tables.Count == 0)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8040"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // Every field adds a column from CUSTOM_TASK_CHAR_DETAILS, but the join on
                        // the task and its revision is added only once.
                        sCInsert = sCInsert + ", CUSTOM_TASK_CHAR_DETAILS." + ds.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                        if (!sCJoin.Contains("CUSTOM_TASK_CHAR_DETAILS"))
                            sCJoin += " LEFT JOIN  CUSTOM_TASK_CHAR_DETAILS ON WD.TASK_ID = CUSTOM_TASK_CHAR_DETAILS.OBJECT_ID AND  WD.TASK_REVNO= CUSTOM_TASK_CHAR_DETAILS.OBJECT_REV_NO  AND  CUSTOM_TASK_CHAR_DETAILS.OBJECT_TYPE=1";
                    }
                }
                SqlArray = new string[1];
                // Columns are aliased to the T_ names the grid binds to. HAS_WF comes out as 1
                // when the task has a run, 2 when only a linked document has one, and 3 otherwise,
                // the same codes ScheduleAndStartWF uses. Only the listed columns come back, so
                // caller-supplied columns such as IDOC_ID or DOC_NO are absent after a refresh.
                SqlArray[0] = "*,SELECT DISTINCT WD.TASK_NAME T_TASK_NAME,WD.TASK_ID,WD.TASK_CODE T_TASK_CODE,WD.GENO_KEY T_GENO_KEY,   WD.DOC_GENO_KEY T_DOC_GENO_KEY,PM.ORDER_NO  ,WD.TASK_REVNO,WD.STATUS T_TASK_STATUS,WH.ORDER_ID,G1.GENEALOGY_STRING AS T_GENEALOGY_STRING  ,G2.GENEALOGY_STRING AS DOC_GENEALOGY_STRING,WD.DOC_NO T_DOC_NO,WD.SHEET_NO T_SHEET_NO,WD.CLIENT_DOC_NO T_CLIENT_DOC_NO,WD.VENDOR_DOC_NO T_VENDOR_DOC_NO  ,WD.WF_TEAM_ID T_WF_TEAM_ID,WF_TEAM_NAME T_WF_TEAM_NAME,WD.REMARKS T_REMARKS  ,WD.APR_REQ_CODE T_APR_REQ_CODE ,ARC.APR_REQ_DESC T_APR_REQ_DESC ,WD.REMARKS T_REMARKS,WD.TASK_CODE,DOM.DESCR  T_ORIGIN_DESC,WD.DOC_ORGIN_CODE T_DOC_ORGIN_CODE,WD.ORGIN_NAME_CODE AS T_ORGIN_NAME_CODE  ,CASE WD.DOC_ORGIN_CODE WHEN 0 THEN  CM.NAME  WHEN 2 THEN  OM.OTHER_UNIT_NAME     WHEN 3 THEN  DM.DISPLN_NAME WHEN 1 THEN  VM.VENDOR_NAME  ELSE  ''  END  T_ORGIN_NAME  ,WD.SYSTEM_ID SYSTEM_ID,WD.AREACODE_ID,WD.ALRARO_ID  T_ALRARO_ID,WD.IS_SUMMARY   ,CASE WHEN ISNULL(WR.OBJECT_ID ,0) >0 THEN 1 ELSE CASE WHEN ISNULL(A.DOC_HAS_WF,0)>0 THEN 2 ELSE 3 END END HAS_WF"
                    + sCInsert +
                    " FROM ALRARO_DETAILS WD " +
                    " INNER JOIN ALRARO_OBJECTS WO ON WO.TASK_ID=WD.TASK_ID AND WD.TASK_REVNO=WO.TASK_REV_NO  " +
                    " INNER JOIN GENEALOGY G1 ON G1.GENO_KEY=WD.GENO_KEY " +
                    " LEFT JOIN GENEALOGY G2 ON G2.GENO_KEY=WD.DOC_GENO_KEY " +
                     " LEFT JOIN ALRARO_HEADER WH ON WH.ALRARO_ID=WD.ALRARO_ID" +
                    " LEFT JOIN ORDER_MASTER PM ON PM.ORDER_ID=WH.ORDER_ID" +
                    " LEFT JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID=WD.WF_TEAM_ID" +
                    " LEFT JOIN DOC_APR_REQ_CODES_MSTR ARC ON ARC.APR_REQ_CODE=WD.APR_REQ_CODE  " +
                    "  LEFT JOIN DOC_ORG_MSTR DOM ON DOM.ID=WD.DOC_ORGIN_CODE " +
                    "  LEFT JOIN CUSTOMER_MSTR CM ON WD.DOC_ORGIN_CODE=0 AND CM.CUSTOMER_CODE=WD.ORGIN_NAME_CODE" +
                    "  LEFT JOIN VENDOR_HDR_MST VM ON WD.DOC_ORGIN_CODE=1 AND VM.VENDOR_CODE=WD.ORGIN_NAME_CODE" +
                    "  LEFT JOIN OTHUNIT_HDR_MSTR OM ON WD.DOC_ORGIN_CODE=2 AND OM.OTHER_UNIT_CODE=WD.ORGIN_NAME_CODE" +
                    "  LEFT JOIN DISCIPLINE_MSTR DM ON WD.DOC_ORGIN_CODE=3 AND DM.DISPLN_CODE=WD.ORGIN_NAME_CODE" +
                    "        LEFT JOIN WF_RUN WR ON WR.OBJECT_TYPE = 'TSK' " +
                    " AND WD.TASK_ID=WR.OBJECT_ID " +
                   "    LEFT JOIN (SELECT WO.TASK_ID,COUNT(*) DOC_HAS_WF " +
                    "     FROM WF_RUN WRD " +
                    " INNER JOIN ALRARO_OBJECTS WO ON WO.OBJECT_TYPE=0" +
                    " AND WRD.OBJECT_ID= WO.OBJECT_ID " +
                   "      WHERE WRD.OBJECT_TYPE = 'DOC' " +
                     "  AND WO.LINK_TYPE = 0 " +
                      " GROUP BY WO.TASK_ID " +
                     " )A " +
                      " ON A.TASK_ID=WD.TASK_ID "
                    + sCJoin + " WHERE " + sWhDefination;
                iReturnValue = oTools.GetData(oTools.Native, SqlArray, ref ds, ref sError);
                if (!(iReturnValue == 1))
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_8040"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The copy replaces the caller's DataSet as the grid source. Later edits no
                    // longer reach the caller, and columns added earlier, such as Comments or
                    // IS_PROCESSED, are gone.
                    oDsDetails = new DataSet();
                    oDsDetails = ds.Copy();
                    // The key has to be set again on the new table, because Rows.Find elsewhere
                    // depends on it.
                    oDsDetails.Tables[0].PrimaryKey = new DataColumn[] { oDsDetails.Tables[0].Columns["TASK_ID"] };
                    this.gcMulTask.DataSource = oDsDetails.Tables[0].DefaultView;
                    gvMulTask.ExpandAllGroups();
                }
            }


            catch (Exception)
            {
            }
            finally { }
        }

        /// <summary>
        /// Runs the cached double-click action for the single selected task, asking the user first
        /// when none is set. More than one selected row shows M_2875. No selected row makes the
        /// index throw, and the error is shown and logged.
        /// </summary>
        private void gcMulTask_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int iTaskId = -1;
            int iDOpType = 0;
            string sBookmark = string.Empty;
            string sBookErr = string.Empty;
            DataRow odrLocl = null;
            ALRAROPublicTools objwsptool = new ALRAROPublicTools(ref oTools);
            int[] oiSelRows = (this.gcMulTask.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
            try
            {
                if (oiSelRows.Length > 1)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2875"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                odrLocl = (this.gvMulTask.GetDataRow(oiSelRows[0]) as System.Data.DataRow);
                int.TryParse(odrLocl["TASK_ID"].ToString(), out iTaskId);
                objwsptool.DoubleClickCachedOperation(ref iDOpType, ref sBookmark);
                int i = 0;
                // The loop runs at most twice. With nothing cached, the first pass asks. The
                // chosen action then runs on the second pass: i goes 0 to 1, the action raises it
                // to 2, and the loop's own increment to 3. If the user still picks nothing, i
                // reaches 2 and the loop ends.
                while (i <= 1)
                {
                    switch (iDOpType)
                    {
                        case (int)CommonOptionOnDoubleClickTask.CommonOptionOnDoubleClickTask_NOTSET:
                            objwsptool.ShowMessageForDoubleClickOperationofTask(ref iDOpType, ref sBookErr);
                            if (iDOpType == (int)CommonOptionOnDoubleClickTask.CommonOptionOnDoubleClickTask_NOTSET)
                            {
                                i++;
                            }
                            break;
                        case (int)CommonOptionOnDoubleClickTask.CommonOptionOnDoubleClickTask_Properties:
                            oTools.oIShowObj.ShowTaskDetails(iTaskId, (int)NucleusEnumerators.ShowObjects.StartPage.Step_0_ToStep_0);
                            i++;
                            break;
                        case (int)CommonOptionOnDoubleClickTask.CommonOptionOnDoubleClickTask_ShowDoc:
                            ViewlinkedDocuments(0, iTaskId);
                            i++;
                            break;
                        case (int)CommonOptionOnDoubleClickTask.CommonOptionOnDoubleClickTask_ShowDocTreeLink:
                            ShowLinkedDocumentDetailsTree(iTaskId);
                            i++;
                            break;
                        // The comments option only advances the counter. No action runs for it.
                        case (int)CommonOptionOnDoubleClickTask.CommonOptionOnDoubleClickTask_ShowTskComments:

                            i++;
                            break;

                    }
                    i++;
                }

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message.ToString(), this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(ex.Message.ToString(), ex.Message.ToString(), "gcMulTask", this.Name, "Utilities");

                }
                catch { }

            }

        }

        /// <summary>
        /// When the task has exactly one document linked with link type 0 that has a file, that
        /// document is shown directly. Zero or several such documents go to ViewlinkedDocuments.
        /// The inner join on FILE_INDEX leaves documents without a file out of the count.
        /// </summary>
        private void ShowLinkedDocumentDetailsTree(int iTaskid)
        {
            int iReturn = -1;
            int iView = -1;
            string sErr = string.Empty;
            DataSet odsDoc = new DataSet();
            string sOut = string.Empty;
            string[] saSQl = new string[1];
            try
            {
                saSQl[0] = "*,SELECT IDOC_ID,DI.DOC_NO,ORIGINAL_F_NAME,DOC_DESCRIPTION FROM DOC_INFO DI " +
                    " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DI.FILE_ID " +
                    " INNER JOIN ALRARO_OBJECTS WO ON DI.IDOC_ID=WO.OBJECT_ID " +
                    " WHERE " +
                    " WO.TASK_ID=" + iTaskid.ToString() + " AND WO.OBJECT_TYPE=0 AND WO.LINK_TYPE = 0";
                iReturn = oTools.GetData(oTools.Native, saSQl, ref odsDoc, ref sErr);
                if (odsDoc != null && odsDoc.Tables.Count > 0 && odsDoc.Tables[0].Rows.Count > 0 && odsDoc.Tables[0].Rows.Count == 1)
                {
                    int.TryParse(odsDoc.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iView);
                    if (iView != -1)
                    {
                        iReturn = -1;
                        iReturn = oTools.oIShowObj.Show(iView, ref sOut);
                    }
                }
                else
                {
                    ViewlinkedDocuments(0, iTaskid);
                }


            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "ShowLinkedDocumentDetailsTree", this.Name, "Utilities");

                }
                catch { }
            }
        }

        /// <summary>
        /// Lists the documents linked to the task with link type iDocType. One document is opened
        /// in the viewer, several open the task details, and none shows M_4066 for type 0 or M_4075
        /// otherwise. A failing query shows nothing.
        /// </summary>
        public void ViewlinkedDocuments(int iDocType, int iTaskId)
        {

            int iObjectID, iVersionNo;
            int iReturnValue = -1;
            string[] sqlArray = new string[1];
            string sErr = string.Empty;
            DataSet oDsDocs = new DataSet();
            DocumentTools oTool = new DocumentTools(ref oTools);
            try
            {
                sqlArray[0] = "*,Select ALRARO_OBJECTS.OBJECT_ID,DOC_INFO.INT_REV_NO from ALRARO_OBJECTS " +
                    "  INNER JOIN DOC_INFO ON DOC_INFO.IDOC_ID=ALRARO_OBJECTS.OBJECT_ID " +
                    " WHERE ALRARO_OBJECTS.TASK_ID=" + iTaskId.ToString() + " AND ALRARO_OBJECTS.LINK_TYPE=" + iDocType.ToString() + " AND ALRARO_OBJECTS.OBJECT_TYPE=0";
                iReturnValue = oTools.GetData(oTools.Native, sqlArray, ref oDsDocs, ref sErr);
                if (iReturnValue > 0)
                {
                    if (oDsDocs != null && oDsDocs.Tables.Count > 0 && oDsDocs.Tables[0].Rows.Count > 0)
                    {
                        if (oDsDocs.Tables[0].Rows.Count == 1)
                        {
                            DataRow odrD = oDsDocs.Tables[0].Rows[0];
                            int.TryParse(odrD["OBJECT_ID"].ToString(), out iObjectID);
                            int.TryParse(odrD["INT_REV_NO"].ToString(), out iVersionNo);
                            iReturnValue = oTools.oIShowObj.View(iObjectID, ref sErr, -1, -1);
                            // An error is shown only when the viewer returned text and did not
                            // return 1.
                            if (sErr.Trim().Length > 0)
                            {
                                if (iReturnValue != 1)
                                    System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            }
                        }
                        else
                        {
                            this.oTools.oIShowObj.ShowTaskDetails(iTaskId, (int)NucleusEnumerators.ShowObjects.StartPage.Step_0_ToStep_0);
                        }


                    }
                    else
                    {
                        if (iDocType == 0)
                        {
                            System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_4066"), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_4075"), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors with an empty message skip the message box but are still logged.
                if (ex.Message.ToString().Length > 0)
                    System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "ViewlinkedDocuments", this.Name, "Utilities");

                }
                catch { }
            }

        }
    }
}

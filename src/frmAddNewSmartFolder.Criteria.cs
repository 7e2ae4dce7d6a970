/*
 * Maintains the smart-folder rule criteria held in oDsCriteria, whose first table is bound to
 * grdRuleDetails through its DefaultView and edited through gvRuleDetails. LoadCriteriaDataset
 * creates that table and must run before the other methods, because each of them indexes
 * Tables[0]. Adding, inserting, deleting and moving rows keep order in SL_NO and liveness in
 * ROW_STATUS. New rows get status A. Deleted rows that carry a PF_CRITERIA_ID are flagged D and
 * hidden by a row filter, and moves swap SL_NO values then re-sort the grid. btnOK_Click checks
 * the form's inputs and runs the rule validations over oDsCriteria, and only after that calls
 * SaveRuleNuclues.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Shared;

using System.Reflection;
using System.Drawing.Printing;

using System.Linq;
using System.Xml.Linq;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using WBizLogics;
using WMsg;


namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
        /// <summary>
        /// Appends a blank criterion after the existing ones. New rows default to PROPERTY_TYPE -1,
        /// OPERATOR 1 and ROW_STATUS A, the same defaults InsertCriteria uses. The grid is rebound
        /// to the table's DefaultView after each add.
        /// </summary>
        private void AddCriteria()
        {
            DataRow[] drows = null;
            try
            {
                // Each editing entry point repeats this create-permission check, so a user without
                // it cannot change criteria through these methods.
                if (!bCreateRight)
                {
                    MessageBox.Show("You do not have Create permission in Personal Folder module.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Without a folder type no criterion is added and no message is shown.
                if (txtFolderType.Text == string.Empty)
                    return;

                // An empty table starts numbering at 1. The null and table-count tests guard only
                // this branch, while the else branch indexes Tables[0] directly.
                if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && (oDsCriteria.Tables[0].Rows.Count == 0))
                {
                    DataRow drCriteria = oDsCriteria.Tables[0].NewRow();
                    drCriteria["SL_NO"] = 1;
                    drCriteria["CONDITION1"] = "";
                    drCriteria["CONDITION2"] = "";
                    drCriteria["FIELD_NAME"] = "";
                    drCriteria["PROPERTY_TYPE"] = -1;
                    drCriteria["OPERATOR"] = 1; // Hard coded as 1: = operator
                    drCriteria["PROPERTY_VALUE"] = "";
                    drCriteria["CONDITION3"] = "";
                    drCriteria["ROW_STATUS"] = "A";

                    oDsCriteria.Tables[0].Rows.Add(drCriteria);
                    grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                }
                else
                {

                    //Get the Rowstatus condition all row except "D"
                    drows = null;
                    // Rows flagged D are left out, so a soft-deleted criterion does not count
                    // toward the next serial number. Null has to be tested separately because a
                    // comparison with a null status is not true.
                    drows = oDsCriteria.Tables[0].Select("ROW_STATUS <> 'D' OR ROW_STATUS IS NULL OR ROW_STATUS = '' ");

                    if (drows != null && drows.Length > 0)
                    {
                        DataTable dtRule = new DataTable();
                        // The live rows are copied into a separate table that is used only to find
                        // the highest serial number.
                        dtRule = drows.CopyToDataTable();
                        int iMaxSerialCount = 0;

                        if (dtRule.Rows.Count > 0)
                        {
                            // The next number is one past the highest live SL_NO, not the row
                            // count, so gaps left by deletions are not reused. For example, live
                            // numbers 1, 2 and 5 give a new row numbered 6.
                            iMaxSerialCount = Convert.ToInt32(dtRule.AsEnumerable().Max(row => row["SL_NO"]));

                        }

                        DataRow drCriteria = oDsCriteria.Tables[0].NewRow();
                        drCriteria["SL_NO"] = iMaxSerialCount + 1;
                        drCriteria["CONDITION1"] = "";
                        drCriteria["CONDITION2"] = "";
                        drCriteria["FIELD_NAME"] = "";
                        drCriteria["PROPERTY_TYPE"] = -1;
                        drCriteria["OPERATOR"] = 1; // Hard coded as 1: = operator
                        drCriteria["PROPERTY_VALUE"] = "";
                        drCriteria["CONDITION3"] = "";
                        drCriteria["ROW_STATUS"] = "A";

                        oDsCriteria.Tables[0].Rows.Add(drCriteria);
                        grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                    }
                    else
                    {
                        // Reached when every row is flagged D; drows is then empty, so the new row
                        // is numbered 1.
                        DataRow drCriteria = oDsCriteria.Tables[0].NewRow();
                        drCriteria["SL_NO"] = drows.Length + 1;
                        drCriteria["CONDITION1"] = "";
                        drCriteria["CONDITION2"] = "";
                        drCriteria["FIELD_NAME"] = "";
                        drCriteria["PROPERTY_TYPE"] = -1;
                        drCriteria["OPERATOR"] = 1; // Hard coded as 1: = operator
                        drCriteria["PROPERTY_VALUE"] = "";
                        drCriteria["CONDITION3"] = "";
                        drCriteria["ROW_STATUS"] = "A";

                        oDsCriteria.Tables[0].Rows.Add(drCriteria);
                        grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;

                    }

                }
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed so the user still sees the original
                // exception message, which is shown only when it is not blank.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Inserts a blank criterion at the position of the first selected grid row, shifting that
        /// row and every row numbered after it down by one. With an empty table it behaves like
        /// AddCriteria and creates row 1.
        /// </summary>
        private void InsertCriteria()
        {
            try
            {
                if (!bCreateRight)
                {
                    MessageBox.Show("You do not have Create permission in Personal Folder module.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (txtFolderType.Text == string.Empty)
                    return;

                if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && (oDsCriteria.Tables[0].Rows.Count == 0))
                {
                    DataRow drCriteria = oDsCriteria.Tables[0].NewRow();
                    drCriteria["SL_NO"] = 1;
                    drCriteria["CONDITION1"] = "";
                    drCriteria["CONDITION2"] = "";
                    drCriteria["FIELD_NAME"] = "";
                    drCriteria["PROPERTY_TYPE"] = -1;
                    drCriteria["OPERATOR"] = 1; // Hard coded as 1: = operator
                    drCriteria["PROPERTY_VALUE"] = "";
                    drCriteria["CONDITION3"] = "";
                    drCriteria["ROW_STATUS"] = "A";

                    oDsCriteria.Tables[0].Rows.Add(drCriteria);
                    grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                }
                else if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && (oDsCriteria.Tables[0].Rows.Count > 0))
                {
                    int iFocusedRow = -1;
                    GridView gridView = grdRuleDetails.DataSource as GridView;
                    // A focus handle of -1 only triggers a warning; the method still goes on and
                    // uses the selection below.
                    iFocusedRow = gvRuleDetails.FocusedRowHandle;
                    int[] iSelected = (grdRuleDetails.FocusedView as ColumnView).GetSelectedRows();
                    if (iFocusedRow == -1)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2705"), 2300166, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    if (iSelected != null && iSelected.Length > 0)
                    {
                        int iSerialNumber = -1;

                        // The serial number comes from the first selected row; if SL_NO cannot be
                        // parsed, TryParse leaves iSerialNumber at 0.
                        Int32.TryParse((grdRuleDetails.FocusedView as ColumnView).GetDataRow(iSelected[0])["SL_NO"].ToString(), out iSerialNumber);

                        if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && (oDsCriteria.Tables[0].Rows.Count > 0))
                        {
                            int iStartSeq = iSerialNumber;
                            // Every row numbered at or after the insertion point is renumbered in
                            // ascending order, starting one above it. This includes D-flagged
                            // rows, since this filter ignores ROW_STATUS. It also closes gaps:
                            // rows 2, 5 and 7 with an insertion at 2 become 3, 4 and 5, freeing 2
                            // for the new row.
                            DataRow[] drrows = oDsCriteria.Tables[0].Select("SL_NO >=" + iStartSeq.ToString(), "SL_NO ASC");
                            if (drrows != null && drrows.Length > 0)
                            {
                                for (int ikr = 0; ikr < drrows.Length; ikr++)
                                {
                                    drrows[ikr]["SL_NO"] = iStartSeq + 1;
                                    iStartSeq = iStartSeq + 1;
                                }
                            }
                            // The new row is created only after checking that no row now holds
                            // iSerialNumber.
                            DataRow[] drrowscount = oDsCriteria.Tables[0].Select("SL_NO =" + iSerialNumber.ToString());
                            if (drrowscount != null && drrowscount.Length == 0)
                            {

                                DataRow drCriteria = oDsCriteria.Tables[0].NewRow();
                                drCriteria["SL_NO"] = iSerialNumber;
                                drCriteria["CONDITION1"] = "";
                                drCriteria["CONDITION2"] = "";
                                drCriteria["FIELD_NAME"] = "";
                                drCriteria["PROPERTY_TYPE"] = -1;
                                drCriteria["OPERATOR"] = 1; // Hard coded as 1: = operator
                                drCriteria["PROPERTY_VALUE"] = "";
                                drCriteria["CONDITION3"] = "";
                                drCriteria["ROW_STATUS"] = "A";

                                oDsCriteria.Tables[0].Rows.Add(drCriteria);
                                grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                            }
                            // AcceptChanges commits the renumbering and the new row, so their
                            // RowState becomes Unchanged; deletion is tracked in ROW_STATUS, not
                            // RowState.
                            oDsCriteria.AcceptChanges();
                        }
                    }
                    else
                    {
                        // With rows present but none selected, the new row gets SL_NO 1 regardless
                        // of the existing numbers.
                        DataRow drCriteria = oDsCriteria.Tables[0].NewRow();
                        drCriteria["SL_NO"] = 1;
                        drCriteria["CONDITION1"] = "";
                        drCriteria["CONDITION2"] = "";
                        drCriteria["FIELD_NAME"] = "";
                        drCriteria["PROPERTY_TYPE"] = -1;
                        drCriteria["OPERATOR"] = 1; // Hard coded as 1: = operator
                        drCriteria["PROPERTY_VALUE"] = "";
                        drCriteria["CONDITION3"] = "";
                        drCriteria["ROW_STATUS"] = "A";

                        oDsCriteria.Tables[0].Rows.Add(drCriteria);
                        grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                    }

                }
                else
                {
                    DataRow drCriteria = oDsCriteria.Tables[0].NewRow();
                    drCriteria["SL_NO"] = 1;
                    drCriteria["CONDITION1"] = "";
                    drCriteria["CONDITION2"] = "";
                    drCriteria["FIELD_NAME"] = "";
                    drCriteria["PROPERTY_TYPE"] = -1;
                    drCriteria["OPERATOR"] = 1; // Hard coded as 1: = operator
                    drCriteria["PROPERTY_VALUE"] = "";
                    drCriteria["CONDITION3"] = "";
                    drCriteria["ROW_STATUS"] = "A";

                    oDsCriteria.Tables[0].Rows.Add(drCriteria);
                    grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                }

            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Replaces oDsCriteria with a new dataset holding one empty table of 16 columns and binds
        /// the grid to it, dropping any criteria held before. The add, insert, delete and move code
        /// reads and writes these column names in filters and assignments, so renaming one here
        /// breaks them. PROPERTY_VALUE is added without a type and therefore becomes a string
        /// column.
        /// </summary>
        private void LoadCriteriaDataset()
        {
            try
            {
                oDsCriteria = new DataSet();
                DataTable dtCriteria = new DataTable();

                oDsCriteria.Tables.Add(dtCriteria);
                oDsCriteria.Tables[0].Columns.Add("SL_NO", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("CONDITION1", typeof(string));
                oDsCriteria.Tables[0].Columns.Add("CONDITION2", typeof(string));
                oDsCriteria.Tables[0].Columns.Add("PROPERTY_ID", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("OPERATOR", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("PROPERTY_VALUE");
                oDsCriteria.Tables[0].Columns.Add("CONDITION3", typeof(string));
                oDsCriteria.Tables[0].Columns.Add("FIELD_TYPE", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("DATA_TYPE", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("FIELD_NAME", typeof(string));
                oDsCriteria.Tables[0].Columns.Add("PROPERTY_TYPE", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("PF_PROPERTY_ID", typeof(string));
                oDsCriteria.Tables[0].Columns.Add("ROW_STATUS", typeof(string));
                oDsCriteria.Tables[0].Columns.Add("PF_CRITERIA_ID", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("LOV_TYPE", typeof(int));
                oDsCriteria.Tables[0].Columns.Add("PROPERTY_KEY_VALUE", typeof(string));


                oDsCriteria.AcceptChanges();

                grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Deletes the selected criterion. Once no live criteria remain, it re-enables the
        /// manual-rule option, unless the system or custom rule option is selected.
        /// </summary>
        private void btnDeleteCriteria_Click(object sender, EventArgs e)
        {
            DataRow[] drows = null;
            try
            {
                DeleteCriteria();

                //After delete check whether rules is zero.
                //Get the Rowstatus condition all row except "D"
                drows = null;
                // Unlike the other filters this one omits ROW_STATUS = ''; an empty status still
                // passes <> 'D', so the count is the same.
                drows = oDsCriteria.Tables[0].Select("ROW_STATUS <> 'D' OR ROW_STATUS IS NULL");

                if (drows != null && drows.Length == 0)
                {
                    if (!rbSysCusRule.Checked)
                    {
                        // Enabling the Rule button is intentionally done here 
                        // since the Delete button is enabled by default. 
                        rbManualRule.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Removes the criterion at the first selected row. Rows with a positive PF_CRITERIA_ID
        /// stay in the table flagged D, so they still go with oDsCriteria into btnOK_Click's
        /// validation; rows without one are removed outright. Remaining serial numbers are not
        /// renumbered, so deleting row 2 of 1, 2, 3 leaves 1 and 3.
        /// </summary>
        private void DeleteCriteria()
        {
            int iOption = 0;
            try
            {
                if (!bCreateRight)
                {
                    MessageBox.Show("You do not have Create permission in Personal Folder module.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                int iFocusedRow = -1;
                GridView gridView = grdRuleDetails.DataSource as GridView;
                iFocusedRow = gvRuleDetails.FocusedRowHandle;
                int[] iSelected = (grdRuleDetails.FocusedView as ColumnView).GetSelectedRows();
                // An empty selection ends the call silently, while a lost focus of -1 warns first
                // and then ends it.
                if (iSelected != null && iSelected.Length == 0)
                    return;

                if (iFocusedRow == -1)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2705"), 2300166, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                else
                {
                    iOption = 1;
                }

                int iSerialNumber = -1;
                int iPFCriteriaID = -1;

                Int32.TryParse((grdRuleDetails.FocusedView as ColumnView).GetDataRow(iSelected[0])["SL_NO"].ToString(), out iSerialNumber);

                if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && (oDsCriteria.Tables[0].Rows.Count > 0))
                {
                    // Only a live row with the selected serial number is matched, so a D-flagged
                    // row sharing that number is never picked again.
                    DataRow[] drselect = oDsCriteria.Tables[0].Select("(ROW_STATUS <> 'D' OR ROW_STATUS IS NULL OR ROW_STATUS = '') AND SL_NO =" + iSerialNumber.ToString());

                    if (drselect != null && drselect.Length > 0)
                    {
                        // An empty PF_CRITERIA_ID makes TryParse fail and set the ID to 0, which
                        // takes the removal path.
                        Int32.TryParse(drselect[0]["PF_CRITERIA_ID"].ToString(), out iPFCriteriaID);
                        if (iPFCriteriaID > 0)
                        {
                            drselect[0]["ROW_STATUS"] = "D";
                            // The row filter admits only A, null or empty statuses, so D rows and
                            // any other status value are hidden from the grid.
                            oDsCriteria.Tables[0].DefaultView.RowFilter = "ROW_STATUS='A' OR ROW_STATUS IS NULL OR ROW_STATUS = ''";
                        }
                        else
                        {
                            oDsCriteria.Tables[0].Rows.Remove(drselect[0]);
                        }
                    }

                    // AcceptChanges commits the flag or the removal, so the row's RowState does
                    // not carry the deletion.
                    oDsCriteria.AcceptChanges();

                }


            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Moves the focused criterion up one place by swapping its SL_NO with the row shown above
        /// it and re-sorting. Grid row handles follow the on-screen order, which SortGrid keeps by
        /// SL_NO, so the row above holds the next lower number. With rows 1, 2, 3 and focus on
        /// handle 2, rows 3 and 2 swap and focus moves to handle 1, where the moved row now sits.
        /// </summary>
        private void btnMovUp_Click(object sender, EventArgs e)
        {

            try
            {
                if (!bCreateRight)
                {
                    MessageBox.Show("You do not have Create permission in Personal Folder module.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // First focus the Grid
                gvRuleDetails.Focus();
                // Handle 0 is the top row and negative handles are not data rows, so both end the
                // move without change.
                int iFocusedRow = gvRuleDetails.FocusedRowHandle;

                // If first Row Return
                if (iFocusedRow <= 0)
                    return;

                // Get the Focused  Row  
                DataRow focusedRow = gvRuleDetails.GetDataRow(iFocusedRow);

                // Get the  Row above the Focused Row 
                DataRow aboveRow = gvRuleDetails.GetDataRow(iFocusedRow - 1);
                // Both values are read into locals before either assignment, so the second
                // assignment does not pick up the first one's result.
                object focusedNumber = focusedRow["SL_NO"];
                object aboveNumber = aboveRow["SL_NO"];
                // Now interchange  the SL_NO positions of  this two rows

                focusedRow["SL_NO"] = aboveNumber;
                aboveRow["SL_NO"] = focusedNumber;
                // Sorting both the grid column and the DefaultView by SL_NO makes the swapped rows
                // trade places on screen, which the new focus handle below relies on.
                SortGrid();
                oDsCriteria.Tables[0].DefaultView.Sort = "SL_NO ASC";
                // Selects the new  Focused Row 
                gvRuleDetails.FocusedRowHandle = iFocusedRow - 1;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Mirror of btnMovUp_Click that swaps SL_NO with the row below. DataRowCount - 1 is the
        /// last data row's handle, so with 3 rows a focus on handle 2 returns without change.
        /// </summary>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (!bCreateRight)
                {
                    MessageBox.Show("You do not have Create permission in Personal Folder module.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // First focus the grid 
                gvRuleDetails.Focus();
                int iFocusedRow = gvRuleDetails.FocusedRowHandle;

                // Return if iFocusedRow is Invalid
                if (iFocusedRow < 0)
                    return;

                // If the focused row is Last Row simply return
                if (!(iFocusedRow < (gvRuleDetails.DataRowCount - 1)))
                    return;

                // Get the Focused row 
                DataRow focusedRow = gvRuleDetails.GetDataRow(iFocusedRow);

                // Get the Below Row
                DataRow belowRow = gvRuleDetails.GetDataRow(iFocusedRow + 1);

                // Now interchange  the SL_NO positions of  this two rows
                object focusedNumber = focusedRow["SL_NO"];
                object belowNumber = belowRow["SL_NO"];
                focusedRow["SL_NO"] = belowNumber;
                belowRow["SL_NO"] = focusedNumber;
                SortGrid();
                oDsCriteria.Tables[0].DefaultView.Sort = "SL_NO ASC";
                // Select new Focused Row 
                gvRuleDetails.FocusedRowHandle = iFocusedRow + 1;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        /// <summary>
        /// Sets an ascending sort on the grid's SL_NO column between BeginSort and EndSort, so the
        /// grid re-sorts once. Errors here are shown to the user but, unlike in the other handlers,
        /// not logged.
        /// </summary>
        private void SortGrid()
        {
            try
            {
                gvRuleDetails.BeginSort();
                gvRuleDetails.Columns["SL_NO"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                gvRuleDetails.EndSort();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Validates the form and the criteria before calling SaveRuleNuclues; any failed check
        /// shows a message and returns without saving. The manual and system or custom rule options
        /// need a folder type and a folder name of at most 300 characters, and the system or custom
        /// option also needs a rule text or tag. Otherwise, genealogy needs a genealogy text or
        /// tag, and folder type 0 with subtype 8 needs a name.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            int iResult = -1;

            try
            {
                if (rbManualRule.Checked || rbSysCusRule.Checked)
                {
                    if (rbSysCusRule.Checked)
                    {
                        if (txtGenoOrRule.Text == string.Empty && txtGenoOrRule.Tag == null)
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_9556"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }

                    if (txtFolderType.Text.Trim() == string.Empty)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_9557"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    if (txtFolderName.Text.Trim() == string.Empty)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1765"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // The 300-character limit applies to the untrimmed text, while the blank check
                    // above trims it.
                    if (txtFolderName.Text.Length > 300)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1766"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // SmartFRuleBasicValidation must return exactly 1 to pass. Any other result
                    // stops the save, and its message is shown only when one was returned.
                    if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && (oDsCriteria.Tables[0].Rows.Count > 0))
                    {
                        //Rule validaton
                        string sResultMsg = string.Empty;
                        ALRAROPublicTools oTools1 = new ALRAROPublicTools(ref oTools);
                        if (oTools1.SmartFRuleBasicValidation(oDsCriteria, ref sResultMsg) != 1)
                        {
                            if (sResultMsg.Length > 0)
                                MessageBox.Show(sResultMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                }
                else
                {
                    if (rbCreatefromGenealogy.Checked)
                    {
                        if (txtGenoOrRule.Text == string.Empty && txtGenoOrRule.Tag == null)
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_9558"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else
                    {
                        if (iFolderType == 0 && iFolderSubType == 8)
                        {
                            if (txtFolderName.Text == string.Empty)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_17664"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                    }
                }


                // This validation runs whichever option is chosen. Rows.Count includes D-flagged
                // rows, so a table holding only soft-deleted criteria is still validated.
                if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && (oDsCriteria.Tables[0].Rows.Count > 0))
                {
                    //Rule validaton
                    string sResultMsg = string.Empty;
                    ALRAROPublicTools oTools1 = new ALRAROPublicTools(ref oTools);
                    if (oTools1.SmartFRuleBasicValidation(oDsCriteria, ref sResultMsg) != 1)
                    {
                        if (sResultMsg.Length > 0)
                            MessageBox.Show(sResultMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // ValidateRule must return a positive value; zero or less stops the save. With
                    // no criteria rows both checks are skipped and the folder is saved directly.
                    iResult = ValidateRule();
                    if (iResult <= 0)
                        return;
                }

                SaveRuleNuclues();

            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, GetType().Namespace); }
                catch { }
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }


    }

}

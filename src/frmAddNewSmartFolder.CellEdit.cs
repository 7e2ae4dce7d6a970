/*
 * Keeps the rule-detail grid of the smart-folder form consistent while the user edits its Property
 * and Operator columns. Before a value is stored, the changing handler clears the row's
 * PROPERTY_VALUE and PROPERTY_KEY_VALUE when the property changes, or when the operator changes in
 * certain ways, then accepts all pending changes on oDsCriteria. Per row, the operator editor is
 * chosen from the property looked up in oDsProperties. That choice writes the class fields
 * iField_Type, iData_Type and iLov_Type, which stay set afterwards. After a value is committed,
 * the changed handler re-checks the stored operator or hands the row to SelectEditor; every
 * handler logs failures and shows their message.
 */
using WSecurity;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using System.Data;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using Shared;
using WMsg;

namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {

        /// <summary>
        /// Runs before the edited value is written, so e.Value holds the new value while the bound
        /// DataRow still holds the previous one; the operator branch relies on this to compare old
        /// and new operators.
        /// </summary>
        private void gvRuleDetails_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Stays null unless a selected row is found, and in that case nothing is cleared.
            DataRow dr = null;
            try
            {
                // Any change of property invalidates the entered value and key, whatever the
                // operator.
                if (e.Column == gcProperty)
                {
                    if (grdRuleDetails.FocusedView.SelectedRowsCount > 0)
                    {
                        int[] iRows = grdRuleDetails.FocusedView.GetSelectedRows();
                        // Only the first selected row is used; a handle of int.MinValue is treated
                        // as no row.
                        if (iRows.Length > 0 && iRows[0] != int.MinValue)
                            dr = grdRuleDetails.FocusedView.GetDataRow(iRows[0]);
                    }
                    if (dr != null)
                    {
                        // Each cell is written only when it is non-empty, so already blank cells
                        // are left untouched.
                        if (dr["PROPERTY_VALUE"].ToString().Length > 0)
                            dr["PROPERTY_VALUE"] = string.Empty;
                        if (dr["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                    }
                }
                else if (e.Column == gcOperator)
                {
                    // A blank operator value skips all clearing; a null e.Value throws here and is
                    // reported by the catch block.
                    if (e.Value.ToString().Trim().Length > 0)
                    {
                        int iOp = -1;
                        iOp = oTools.ConvertToInt(e.Value.ToString());
                        // Choosing operator 6 or 12 always clears the value and key, whatever
                        // operator the row had before.
                        if (iOp == 6 || iOp == 12)
                        {
                            if (grdRuleDetails.FocusedView.SelectedRowsCount > 0)
                            {
                                int[] iRows = grdRuleDetails.FocusedView.GetSelectedRows();
                                if (iRows.Length > 0 && iRows[0] != int.MinValue)
                                    dr = grdRuleDetails.FocusedView.GetDataRow(iRows[0]);
                            }
                            if (dr != null)
                            {
                                if (dr["PROPERTY_VALUE"].ToString().Length > 0)
                                    dr["PROPERTY_VALUE"] = string.Empty;
                                if (dr["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                    dr["PROPERTY_KEY_VALUE"] = string.Empty;
                            }
                        }
                        else
                        {
                            if (grdRuleDetails.FocusedView.SelectedRowsCount > 0)
                            {
                                int[] iRows = grdRuleDetails.FocusedView.GetSelectedRows();
                                if (iRows.Length > 0 && iRows[0] != int.MinValue)
                                    dr = grdRuleDetails.FocusedView.GetDataRow(iRows[0]);
                            }
                            if (dr != null)
                            {
                                // Clears only when the stored (old) operator is 13 or 14 and the
                                // new one is neither: 13 to 5 clears both cells, while 13 to 14 or
                                // 5 to 7 keeps them.
                                if (oTools.ConvertToInt(dr["OPERATOR"].ToString()) == 13 || oTools.ConvertToInt(dr["OPERATOR"].ToString()) == 14)
                                {
                                    if (iOp != 13 && iOp != 14)
                                    {
                                        if (dr["PROPERTY_VALUE"].ToString().Length > 0)
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                        if (dr["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs after every changing event, not only the two handled columns, so all rows
                // of oDsCriteria become Unchanged, including the blanks written above.
                oDsCriteria.AcceptChanges();
            }
            catch (Exception exCr)
            {
                // Logging is wrapped in its own try so that a failing logger still lets the
                // message box appear.
                try { oTools.ErrorLog(exCr.ToString(), exCr.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name, this.Name, this.GetType().Namespace); }
                catch { }
                // A blank exception message suppresses the message box; the error is still logged.
                if (exCr.Message.ToString().Trim().Length > 0) MessageBox.Show(exCr.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Selects the operator editor of a Detail level grid row according to its property type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gvRuleDetails_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            DataRow[] drPropArr = null;
            string sFieldName = string.Empty;
            string sPropertyId = string.Empty;
            int iOp = -1;
            try
            {
                // Only the Operator column gets a per-row editor; every other column keeps its
                // default one.
                if (e.Column != gcOperator)
                    return;
                // Reads the row through MainView with the event's row handle, not through the
                // selection used by the other handlers.
                DataRow drRow = (DataRow)
                    (((DevExpress.XtraGrid.Views.Grid.GridView)grdRuleDetails.MainView)).GetDataRow(e.RowHandle);
                if (drRow != null && drRow.ToString().Length > 0)
                {
                    sPropertyId = drRow["PF_PROPERTY_ID"].ToString();
                    if (sPropertyId.Length > 0)
                    {
                        // The lookup runs only when the row has a property id and the properties
                        // table has rows; otherwise drPropArr stays null and the field type
                        // becomes -1.
                        if (oDsProperties != null && oDsProperties.Tables.Count > 0
                            && oDsProperties.Tables[0].Rows.Count > 0)
                            drPropArr = oDsProperties.Tables[0].Select("PF_PROPERTY_ID ='"
                                + oTools.CompileSQL(sPropertyId) + "'");
                    }
                    if (drPropArr != null && drPropArr.Length > 0)
                    {
                        sFieldName = drPropArr[0]["FIELD_NAME"].ToString();
                        // A non-numeric FIELD_TYPE makes TryParse leave 0 in iField_Type, which
                        // selects the text operator editor below.
                        int.TryParse(drPropArr[0]["FIELD_TYPE"].ToString(), out iField_Type);
                    }
                    else
                        iField_Type = -1;
                    int.TryParse(drRow["OPERATOR"].ToString(), out iOp);
                    // With no property match, sFieldName stays empty and iField_Type is -1, so
                    // neither branch assigns an editor and the column's default is kept.
                    if (sFieldName.StartsWith("CHAR_")) // Custom Fields
                    {
                        // DATA_TYPE and LOV_TYPE come from the grid row itself, not from the
                        // property lookup; a non-numeric DATA_TYPE parses to 0 and gets the number
                        // editor.
                        int.TryParse(drRow["DATA_TYPE"].ToString(), out iData_Type);
                        int.TryParse(drRow["LOV_TYPE"].ToString(), out iLov_Type);
                        // Integer, decimal and date all share rpOperatorNumber; only text gets its
                        // own custom-field editor, and any other DATA_TYPE leaves the default.
                        if (iData_Type == 0) // Data Type = Integer
                        {
                            e.RepositoryItem = rpOperatorNumber;
                        }
                        else if (iData_Type == 1) // Data Type = Text
                        {
                            e.RepositoryItem = rpOperatorStringCustom;
                        }
                        else if (iData_Type == 2) // Data Type = Decimal
                        {
                            e.RepositoryItem = rpOperatorNumber;
                        }
                        else if (iData_Type == 3) // Data Type = Date
                        {
                            e.RepositoryItem = rpOperatorNumber;
                        }
                    }
                    else //System field
                    {
                        // Used when the field name lacks the CHAR_ prefix; the numeric FIELD_TYPE
                        // from the properties table picks the editor.
                        if (iField_Type == 0) // System fields -> Text
                        {
                            e.RepositoryItem = rpOperatorString;
                        }
                        else if (iField_Type == 1) // Date
                        {
                            e.RepositoryItem = rpOperatorNumber;
                        }
                        else if (iField_Type == 2) // Number
                        {
                            e.RepositoryItem = rpOperatorNumber;
                        }
                        else if (iField_Type == 3) // LOV
                        {
                            e.RepositoryItem = rpOperatorLov;
                        }
                        else if (iField_Type == 4) // Mixed - LOV | Text
                        {
                            e.RepositoryItem = rpOperatorString;
                            // PARENT_ALRARO_LEVEL overrides the text editor chosen for mixed fields.
                            if (sFieldName == "PARENT_ALRARO_LEVEL")
                            {
                                e.RepositoryItem = rpWBSlevel;
                            }
                        }
                        else
                        {
                            // Do nothing
                        }
                    }
                }
            }
            catch (Exception exCr)
            {
                try { oTools.ErrorLog(exCr.ToString(), exCr.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name, this.Name, this.GetType().Namespace); }
                catch { }
                if (exCr.Message.ToString().Trim().Length > 0) MessageBox.Show(exCr.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Handles On Cell Values Changed property of Operator and Property in details screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gvRuleDetails_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Runs after the new value is committed, so the DataRow's OPERATOR now holds the
            // user's choice.
            DataRow dr = null;
            try
            {
                if (e.Column == gcOperator)
                {
                    int iOp = -1;
                    if (grdRuleDetails.FocusedView.SelectedRowsCount > 0)
                    {
                        int[] iRows = grdRuleDetails.FocusedView.GetSelectedRows();
                        if (iRows.Length > 0 && iRows[0] != int.MinValue)
                            dr = grdRuleDetails.FocusedView.GetDataRow(iRows[0]);
                    }
                    if (dr != null)
                    {
                        int.TryParse(dr["OPERATOR"].ToString(), out iOp);
                        // Repeats the clearing for operators 6 and 12 on the committed value,
                        // without calling AcceptChanges as the changing handler does.
                        if (iOp == 6 || iOp == 12)
                        {
                            if (dr["PROPERTY_VALUE"].ToString().Length > 0)
                                dr["PROPERTY_VALUE"] = string.Empty;
                            if (dr["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                dr["PROPERTY_KEY_VALUE"] = string.Empty;
                        }
                    }
                }
                // A separate if rather than else-if, but the two column tests cannot both match,
                // so at most one branch runs per event.
                if (e.Column == gcProperty)
                {
                    if (grdRuleDetails.FocusedView.SelectedRowsCount > 0)
                    {
                        int[] iRows = grdRuleDetails.FocusedView.GetSelectedRows();
                        if (iRows.Length > 0 && iRows[0] != int.MinValue)
                            dr = grdRuleDetails.FocusedView.GetDataRow(iRows[0]);
                    }
                    if (dr != null)
                    {
                        string empty = string.Empty;
                        // A fresh empty string is passed by ref; anything SelectEditor writes into
                        // it is discarded here.
                        SelectEditor(dr, ref empty);
                    }
                }
            }
            catch (Exception exCr)
            {
                // Same reporting pattern as the other handlers: log first, then show the message
                // only when it is non-blank.
                try { oTools.ErrorLog(exCr.ToString(), exCr.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name, this.Name, this.GetType().Namespace); }
                catch { }
                if (exCr.Message.ToString().Trim().Length > 0) MessageBox.Show(exCr.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}

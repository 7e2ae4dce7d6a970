/*
 * Chooses which in-place editors the rule grid uses for the focused criteria row's value and
 * operator columns, and clears operators that do not fit the row's property. When the focused
 * column changes, the handler first copies the property's metadata from the first table of
 * oDsProperties into the row, then calls SelectEditor. SelectEditor picks editors by FIELD_TYPE,
 * or by the row's DATA_TYPE and LOV_TYPE for fields whose name starts with CHAR_, and calls
 * LovFilling to load list values from the second table. ColumnEdit is set per column, so this
 * setup is redone whenever focus moves. Exceptions are logged and shown in a message box, not
 * rethrown.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Shared;
using WBizLogics;
using DevExpress.XtraTreeList.Nodes;
using Image = System.Drawing.Image;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
        /// <summary>
        /// Sets the PROPERTY_VALUE and OPERATOR column editors for one criteria row, may set the
        /// row's OPERATOR to DBNull, and writes the form fields iField_Type, iData_Type and
        /// iLov_Type as it goes. It reads DATA_TYPE and LOV_TYPE from the row itself, so the caller
        /// must copy them from the property definition first, as the focus handler does.
        /// </summary>
        private int SelectEditor(DataRow oSelectedRow, ref string sErr)
        {
            DataRow[] dr = null;
            string sField_Name = string.Empty;
            string iPF_Property_ID = string.Empty;
            // The -1 start value lasts only until the TryParse below, which writes 0 when OPERATOR
            // is blank or not a number.
            int iOperator = -1;
            try
            {
                if (oSelectedRow.ToString().Length > 0)
                {
                    iPF_Property_ID = oSelectedRow["PF_PROPERTY_ID"].ToString();
                    if (iPF_Property_ID.Length > 0)
                    {
                        // The lookup runs only when the property table has rows; otherwise dr
                        // stays null and the row falls to the no-match path below.
                        if (oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0)
                            dr = oDsProperties.Tables[0].Select("PF_PROPERTY_ID =" + "'" + oTools.CompileSQL(iPF_Property_ID) + "'");
                    }
                    // With no matching definition, sField_Name stays empty and iField_Type becomes
                    // -1, so the row skips the CHAR_ branch and every field-type branch and ends
                    // in the final else, with no editor and a read-only value column.
                    if (dr != null && dr.Length > 0)
                    {
                        sField_Name = dr[0]["FIELD_NAME"].ToString();
                        // iField_Type is a form field, so its value outlives this call; a blank or
                        // non-numeric FIELD_TYPE parses to 0 and takes the String branch.
                        int.TryParse(dr[0]["FIELD_TYPE"].ToString(), out iField_Type);
                    }
                    else
                        iField_Type = -1;
                    int.TryParse(oSelectedRow["OPERATOR"].ToString(), out iOperator);

                    // CHAR_ fields are typed by the row's own DATA_TYPE and LOV_TYPE instead of
                    // the definition's FIELD_TYPE.
                    if (sField_Name.StartsWith("CHAR_"))
                    {
                        // A blank DATA_TYPE parses to 0, so such a row gets the Number editors.
                        int.TryParse(oSelectedRow["DATA_TYPE"].ToString(), out iData_Type);
                        int.TryParse(oSelectedRow["LOV_TYPE"].ToString(), out iLov_Type);
                        
                        if (iData_Type == 0) //Number
                        {

                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiSpinEdit;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorNumber;

                            // Text-style operators and equals/not-equals do not apply here, so a
                            // stored one is cleared to DBNull and the user has to pick again from
                            // rpOperatorNumber.
                            switch (iOperator)
                            {
                                case (int)eOperator.Does_Not_Have:
                                case (int)eOperator.Does_Not_Equal:
                                case (int)eOperator.Ends_With:
                                case (int)eOperator.Equals:
                                case (int)eOperator.Starts_With:
                                case (int)eOperator.Has:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;

                                    break;
                                default:
                                    break;


                            }

                        }
                        else if (iData_Type == 1)  //String
                        {
                            // String data gets a memo editor and the rpOperatorStringCustom list,
                            // which differs from the rpOperatorString list used for non-CHAR
                            // string fields.
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiMemoEdit;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorStringCustom;

                            // For CHAR_ strings the comparison operators and also
                            // equals/not-equals are cleared, so only the remaining operators
                            // survive a change of property.
                            switch (iOperator)
                            {
                                case (int)eOperator.Greater_Than:
                                case (int)eOperator.Greater_Than_Or_Equal_To:
                                case (int)eOperator.Less_Than:
                                case (int)eOperator.Less_Than_Or_Equal_To:
                                case (int)eOperator.Does_Not_Equal:
                                case (int)eOperator.Equals:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;
                                    break;

                                default:
                                    break;


                            }
                        }
                        else if (iData_Type == 2)
                        {
                            // Data type 2 uses exactly the same editors and operator clearing as
                            // data type 0.
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiSpinEdit;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorNumber;

                            switch (iOperator)
                            {
                                case (int)eOperator.Does_Not_Have:
                                case (int)eOperator.Does_Not_Equal:
                                case (int)eOperator.Ends_With:
                                case (int)eOperator.Equals:
                                case (int)eOperator.Starts_With:
                                case (int)eOperator.Has:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;
                                    break;

                                default:
                                    break;


                            }
                        }
                        else if (iData_Type == 3)
                        {
                            // The date editor is made read-only with its button shown, so a date
                            // is picked through the button, not typed; this branch leaves the
                            // column's ReadOnly flag as it was before.
                            rpiSelectDate.Buttons[0].Visible = true;
                            rpiSelectDate.ReadOnly = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiSelectDate;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorNumber;

                            switch (iOperator)
                            {
                                case (int)eOperator.Does_Not_Have:
                                case (int)eOperator.Does_Not_Equal:
                                case (int)eOperator.Ends_With:
                                case (int)eOperator.Equals:
                                case (int)eOperator.Starts_With:
                                case (int)eOperator.Has:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;
                                    break;

                                default:
                                    break;


                            }
                        }

                        // This check runs after the data-type block, so it overrides only the
                        // value editor. For example, DATA_TYPE 1 with LOV_TYPE 1 first gets the
                        // memo editor, then rpiButtonLov replaces it, while OPERATOR keeps
                        // rpOperatorStringCustom and the value column becomes read-only.
                        if (iLov_Type == 1)
                        {
                            rpiButtonLov.Buttons[0].Visible = true;
                            rpiButtonLov.ReadOnly = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiButtonLov;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                        }
                        else if (iLov_Type == 2)
                        {
                            // LOV type 2 works like type 1 but uses the rpiButtonWrenchLov editor;
                            // any other LOV_TYPE, including a blank one parsed to 0, keeps the
                            // data-type editor.
                            rpiButtonWrenchLov.Buttons[0].Visible = true;
                            rpiButtonWrenchLov.ReadOnly = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiButtonWrenchLov;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                        }
                    }
                    else
                    {
                        // Fields other than CHAR_ ones take their editor from FIELD_TYPE in the
                        // property definition, read into iField_Type above.
                        if (iField_Type == 0)//String
                        {
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiTextEdit;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorString;

                            // Only the ordering comparisons are cleared for string fields; equals
                            // and not-equals stay valid.
                            switch (iOperator)
                            {
                                case (int)eOperator.Greater_Than:
                                case (int)eOperator.Greater_Than_Or_Equal_To:
                                case (int)eOperator.Less_Than:
                                case (int)eOperator.Less_Than_Or_Equal_To:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;
                                    break;

                                default:
                                    break;


                            }
                        }
                        else if (iField_Type == 1) //Number
                        {
                            // Number fields get a spin editor and drop the text operators and
                            // equals/not-equals, the same as CHAR_ data type 0.
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiSpinEdit;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorNumber;

                            switch (iOperator)
                            {
                                case (int)eOperator.Does_Not_Have:
                                case (int)eOperator.Does_Not_Equal:
                                case (int)eOperator.Ends_With:
                                case (int)eOperator.Equals:
                                case (int)eOperator.Starts_With:
                                case (int)eOperator.Has:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;
                                    break;

                                default:
                                    break;


                            }

                        }
                        else if (iField_Type == 2) //Date
                        {
                            // Date fields use the same picker setup as CHAR_ data type 3 and also
                            // leave the column's ReadOnly flag unchanged.
                            rpiSelectDate.Buttons[0].Visible = true;
                            rpiSelectDate.ReadOnly = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiSelectDate;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorNumber;

                            switch (iOperator)
                            {
                                case (int)eOperator.Does_Not_Have:
                                case (int)eOperator.Does_Not_Equal:
                                case (int)eOperator.Ends_With:
                                case (int)eOperator.Equals:
                                case (int)eOperator.Starts_With:
                                case (int)eOperator.Has:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;
                                    break;

                                default:
                                    break;


                            }

                        }
                        else if (iField_Type == 3) //Lov
                        {
                            // Is_Empty and Is_Not_Empty need no value, so with those operators the
                            // value column has no editor and is read-only.
                            if (iOperator != (int)eOperator.Is_Empty && iOperator != (int)eOperator.Is_Not_Empty)
                            {
                                gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiLov;
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                            }
                            else
                            {
                                gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = null;
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;

                            }
                            // The list items are reloaded for this property whatever the operator
                            // is, so rpiLov always matches the focused row's property.
                            LovFilling(oTools.CompileSQL(iPF_Property_ID));
                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorLov;
                            // HideTextEditor hides the text box, so a value can only be chosen
                            // from the loaded list items, not typed.
                            rpiLov.TextEditStyle = TextEditStyles.HideTextEditor;
                        }

                        else if (iField_Type == 4) //Object
                        {
                            rpiButtonEdit.Buttons[0].Visible = true;
                            rpiButtonEdit.ReadOnly = false;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiButtonEdit;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;

                            // A row with no stored PROPERTY_KEY_VALUE lets the user type the
                            // value; once a key is present, the value can be set only through the
                            // button.
                            if (oSelectedRow["PROPERTY_KEY_VALUE"].ToString().Length == 0)
                            {
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                            }

                            gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpOperatorString;

                            switch (iOperator)
                            {
                                case (int)eOperator.Greater_Than:
                                case (int)eOperator.Greater_Than_Or_Equal_To:
                                case (int)eOperator.Less_Than:
                                case (int)eOperator.Less_Than_Or_Equal_To:

                                    oSelectedRow["OPERATOR"] = DBNull.Value;
                                    break;

                                default:
                                    break;


                            }

                            // PARENT_ALRARO_LEVEL is an object field with its own operator list. It
                            // replaces the settings above and stays read-only even when no key is
                            // stored.
                            if (sField_Name == "PARENT_ALRARO_LEVEL")
                            {
                                rpiButtonEdit.Buttons[0].Visible = true;
                                rpiButtonEdit.ReadOnly = false;
                                gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = rpiButtonEdit;
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;

                                if (oSelectedRow["PROPERTY_KEY_VALUE"].ToString().Length == 0)
                                {
                                    gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                                }
                                // rpWBSlevel replaces rpOperatorString for this field, and the
                                // ordering comparisons are cleared just as for other object
                                // fields.
                                gvRuleDetails.Columns["OPERATOR"].ColumnEdit = rpWBSlevel;

                                switch (iOperator)
                                {
                                    case (int)eOperator.Greater_Than:
                                    case (int)eOperator.Greater_Than_Or_Equal_To:
                                    case (int)eOperator.Less_Than:
                                    case (int)eOperator.Less_Than_Or_Equal_To:

                                        oSelectedRow["OPERATOR"] = DBNull.Value;
                                        break;

                                    default:
                                        break;


                                }
                            }

                        }
                        else
                        {
                            // Unknown field types, including the -1 set when no definition
                            // matched, get no editor and a read-only value column.
                            gvRuleDetails.Columns["PROPERTY_VALUE"].ColumnEdit = null;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.AllowEdit = true;
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                        }

                    }

                }

                // Posting the editor pushes any pending cell edit into the row before
                // AcceptChanges, which marks every row of oDsCriteria as unchanged, including a
                // cleared OPERATOR.
                gvRuleDetails.PostEditor();
                oDsCriteria.AcceptChanges();
                grdRuleDetails.MainView.PostEditor();
            }
            catch (Exception ce)
            {
                try
                {
                    // Failures inside ErrorLog are swallowed so the message box below still shows.
                    oTools.ErrorLog(ce.ToString(), ce.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (ce.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ce.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Returns 1 on every path, including after a caught exception, so the result says
            // nothing about success.
            return 1;
        }

        /// <summary>
        /// Fills rpiLov with the LOV_VALUE strings for one PF_PROPERTY_ID by mapping it to a
        /// PROPERTY_ID in the first table of oDsProperties, then gathering that PROPERTY_ID's rows
        /// in the second table.
        /// </summary>
        private void LovFilling(string iPf_ID)
        {
            DataRow[] drPf = null;
            int iPropertyId = -1;
            try
            {
                if (iPf_ID != string.Empty && iPf_ID.Length > 0)
                {
                    // Both tables must exist and have rows; otherwise the method does nothing and
                    // rpiLov keeps its items.
                    if (oDsProperties != null && oDsProperties.Tables.Count > 1 && oDsProperties.Tables[0].Rows.Count > 0 && oDsProperties.Tables[1].Rows.Count > 0)
                    {
                        drPf = null;
                        // The id passes through oTools.CompileSQL before it goes into the quoted
                        // filter string.
                        drPf = oDsProperties.Tables[0].Select("PF_PROPERTY_ID =" + "'" + oTools.CompileSQL(iPf_ID.ToString()) + "'");
                        if (drPf != null && drPf.Length > 0)
                        {
                            // A blank or non-numeric PROPERTY_ID parses to 0, and the lookup below
                            // then uses 0.
                            int.TryParse(drPf[0]["PROPERTY_ID"].ToString(), out iPropertyId);
                            drPf = null;

                            // The id is compared as a number without quotes; for example,
                            // PROPERTY_ID 42 gives the filter "PROPERTY_ID= 42".
                            drPf = oDsProperties.Tables[1].Select("PROPERTY_ID= " + iPropertyId);

                            if (drPf != null && drPf.Length > 0)
                            {
                                // Items are cleared only when matches exist, so a property with no
                                // list rows leaves the previous property's values in rpiLov.
                                rpiLov.Items.Clear();
                                for (int i = 0; i < drPf.Length; i++)
                                {
                                    rpiLov.Items.Add(drPf[i]["LOV_VALUE"].ToString());
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception y)
            {
                try
                {
                    oTools.ErrorLog(y.ToString(), y.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (y.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(y.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
           
        }
        

        /// <summary>
        /// Runs each time the grid's focused column changes. It refreshes the focused row's
        /// property metadata and then reselects that row's editors, so each cell is entered with
        /// editors that match its property.
        /// </summary>
        private void gvRuleDetails_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // GetDataRow gives null when the focused handle is not a data row, and then
                // nothing is done.
                DataRow oSelectedRow = gvRuleDetails.GetDataRow(gvRuleDetails.FocusedRowHandle);
                if (oSelectedRow != null)
                {
                    if (oSelectedRow["PF_PROPERTY_ID"].ToString().Length > 0)
                    {
                        // Without loaded property definitions the handler returns before
                        // AcceptChanges and SelectEditor, so the editors from the last selection
                        // stay in place.
                        if (!(oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0))
                            return;

                       
                        
                        DataRow[] rows = oDsProperties.Tables[0].Select("PF_PROPERTY_ID =" + "'" + oTools.CompileSQL(oSelectedRow["PF_PROPERTY_ID"].ToString()) + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            // These copies must come before SelectEditor, which reads DATA_TYPE
                            // and LOV_TYPE for CHAR_ fields from this row and not from the
                            // definition.
                            oSelectedRow["DATA_TYPE"] = rows[0]["DATA_TYPE"];
                            oSelectedRow["FIELD_TYPE"] = rows[0]["FIELD_TYPE"];
                            oSelectedRow["PROPERTY_ID"] = rows[0]["PROPERTY_ID"];
                            oSelectedRow["PROPERTY_TYPE"] = rows[0]["PROPERTY_TYPE"];
                            oSelectedRow["PF_PROPERTY_ID"] = rows[0]["PF_PROPERTY_ID"];
                            oSelectedRow["LOV_TYPE"] = rows[0]["LOV_TYPE"];
                            oSelectedRow["FIELD_NAME"] = rows[0]["FIELD_NAME"];
                        }
                    }

                    // Accepting here commits the copied metadata, and every other pending change
                    // in oDsCriteria, as unchanged.
                    oDsCriteria.AcceptChanges();

                    // A row with an empty PF_PROPERTY_ID still gets here: SelectEditor finds no
                    // definition, sets iField_Type to -1, and leaves the value column read-only
                    // with no editor.
                    SelectEditor(oSelectedRow, ref sErr);

                }
            }
            catch (Exception ce)
            {
                try
                {
                    // The same logging and message box pattern as in SelectEditor, so a failure in
                    // this handler does not reach the grid.
                    oTools.ErrorLog(ce.ToString(), ce.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (ce.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ce.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}

/*
 * Handles the events of a smart-folder dialog. The cancel button closes the form, and four radio
 * buttons each store a pattern code in iItmPattern. The copy-rule button checks bCreateRight and
 * then runs CopyRuleFrom. CopyRuleFrom lets the user pick another personal folder, fetches that
 * folder's details through the web API, and reshapes the returned rule rows into the criteria
 * layout. It then merges them into oDsCriteria.Tables[0] and rebinds grdRuleDetails. When the
 * focused grid row changes, that row's property metadata is filled from oDsProperties before
 * SelectEditor runs. Each handler logs any exception through oTools.ErrorLog and shows its message
 * as a warning instead of letting it propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Shared;
using DevExpress.XtraEditors.Repository;
using WBizLogics;
using Nucleus_GateWay;

namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
    
        /// <summary>
        /// Closing the form is the only work done here; a failure during Close is logged and
        /// reported rather than thrown to the caller.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
            this.Close();
            }
            catch (Exception Ex)
            {
                // Logging is wrapped in its own try so that a failure while logging cannot replace
                // the original error; the empty catch discards it and the warning is still shown.
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                // Only non-blank messages reach the user; an exception whose message is empty or
                // whitespace is logged silently.
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Stores pattern code 0 for the Show all option; no other state changes, so the choice
        /// matters only where iItmPattern is read later.
        /// </summary>
        private void rbShowall_Click(object sender, EventArgs e)
        {
            try
            {
                iItmPattern = 0;
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }



        /// <summary>
        /// Codes do not follow the order of the handlers: Show all is 0, Manually added is 1, Based
        /// on rule is 2 and Hide all is 3.
        /// </summary>
        private void rbBasedOnRule_Click(object sender, EventArgs e)
        {
            try
            {
                iItmPattern = 2;
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Pattern code 1 belongs to the Manually added option.
        /// </summary>
        private void rbManuallyAdded_Click(object sender, EventArgs e)
        {
            try
            {
                iItmPattern = 1;
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Pattern code 3 belongs to the Hide all option.
        /// </summary>
        private void rbHideAll_Click(object sender, EventArgs e)
        {
            try
            {
                iItmPattern = 3;
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnCopyRuleFrom_Click(object sender, EventArgs e)
        {
            try
            {
                // Without create rights the user gets a warning and the method returns before any
                // dialog opens or any web request is sent.
                if (bCreateRight == false)
                {
                    MessageBox.Show("You do not have Create permission in Personal Folder module.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                
                CopyRuleFrom();
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        /// <summary>
        /// Copies rule rows from a folder the user picks into the current criteria table. It
        /// returns quietly when no folder type is set, when grid rows are selected, or when no
        /// folder is chosen. Server-reported errors are rethrown so the shared catch logs them and
        /// shows them.
        /// </summary>
        private void CopyRuleFrom()
        {
            DataSet odataset = new DataSet();
            string slabel = string.Empty;
            int iRetVal = -1;
            int folderId = -1;

            Nucleus_GateWay.cWebAPI objWebAPI = new Nucleus_GateWay.cWebAPI(ref oTools);
            DataSet dsConvert = new DataSet();
            string sErrorResponse = string.Empty;
            DataRow[] foundRows = null;
            try
            {
                // An empty folder type means there is nothing to match folders against, so the
                // method returns without a message.
                if (txtFolderType.Text == string.Empty)
                {
                    return;
                }
                // Copying goes ahead only when the focused view has no selected rows; any
                // selection makes the method return without changing the grid.
                int[] selectedRowHandles = (grdRuleDetails.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView).GetSelectedRows();
                if (selectedRowHandles.Length != 0)
                {
                    return;                    
                }

                frmPersonalFolderList fpflist = new frmPersonalFolderList(ref oTools);

                // The picker is restricted to the current folder type and subtype, so only folders
                // of the same kind can be copied from.
                fpflist.getFolderType = iFolderType;
                fpflist.iSubType = iFolderSubType;
                fpflist.bPersonalFolderButton = true;
                // The folder list is loaded into the picker before it is shown; the returned
                // status and the filled dataset and label are not checked here.
                iRetVal = fpflist.GetPFolderList(ref odataset, ref slabel);
                fpflist.bFromcopyRule = true;
                fpflist.ShowDialog();
                // iFolderID is read after the modal dialog closes; zero or a negative value leaves
                // the criteria untouched.
                folderId = fpflist.iFolderID;

                if (folderId > 0)
                {
                    Nucleus_GateWay.Utilities.DataRequest req = new Nucleus_GateWay.Utilities.DataRequest();
                    Nucleus_GateWay.Utilities.DataResponse res = new Nucleus_GateWay.Utilities.DataResponse();
                    string strUrl = string.Empty;
                    req.Token = oTools.sToken;
                    req.objectProperties = new System.Collections.Generic.List<Nucleus_GateWay.Utilities.ObjectProperty>();
                    // The request asks for the chosen folder's details with property groups 3 and
                    // 2 and fetch mode 0; the same request object is reused if a retry is needed.
                    req.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = folderId });
                    req.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new System.Collections.Generic.List<int> { 3, 2 } });
                    req.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "FETCH_MODE", PROPERTY_VALUE = 0 });
                    res = objWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", req);
                    // An empty token in the response is treated as an expired session. Relogin
                    // returning 1 refreshes oTools.sToken and the request is posted once more; if
                    // relogin fails, the first response carries on.
                    if (res != null && res.Token.ToString().Length == 0)
                    {
                        string sAppToken = string.Empty;
                        if (oTools.Relogin(ref sAppToken) == 1)
                        {
                            req.Token = oTools.sToken;
                            res = objWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", req);
                        }
                    }

                    // Status 1 in the first process entry is the success path; any other status
                    // falls through to the error branch.
                    if(res.ProcessDetails[0].ProcessStatus == 1)
                    {
                        dsConvert = objWebAPI.ConvertDataListToDataSet(res.DataList);
                        // The rule rows are expected in the second table (index 1); the first
                        // table is not used here, and an empty rule table copies nothing.
                        if (dsConvert != null && dsConvert.Tables.Count > 1 && dsConvert.Tables[1].Rows.Count > 0)
                        {
                            if (dsConvert != null && dsConvert.Tables.Count > 1 && dsConvert.Tables[1].Rows.Count > 0)
                            {
                                foundRows = null;
                                // Rows with DATA_TYPE 3 hold dates. Each non-empty value without
                                // the Current Date placeholder is rewritten in the local display
                                // format.
                                foundRows = dsConvert.Tables[1].Select("DATA_TYPE = 3");
                                if (foundRows != null && foundRows.Length != 0)
                                {
                                    for (int i = 0; i < foundRows.Length; i++)
                                    {
                                        if (foundRows[i]["PROPERTY_VALUE_DESC"].ToString().Length > 0 && !foundRows[i]["PROPERTY_VALUE_DESC"].ToString().Contains("<<Current Date>>"))
                                        {
                                            // The raw stored value is kept in PROPERTY_KEY_VALUE
                                            // before the display text is reformatted, but only
                                            // when that column is still empty, so an existing key
                                            // is not overwritten.
                                            if (foundRows[i]["PROPERTY_KEY_VALUE"].ToString().Length == 0)
                                            {
                                                foundRows[i]["PROPERTY_KEY_VALUE"] = foundRows[i]["PROPERTY_VALUE_DESC"];
                                            }
                                            // Convert.ToDateTime parses with the current culture;
                                            // text it cannot parse throws a FormatException, which
                                            // aborts the whole copy through the outer catch.
                                            foundRows[i]["PROPERTY_VALUE_DESC"] = Convert.ToDateTime(foundRows[i]["PROPERTY_VALUE_DESC"].ToString()).ToString(oTools.sLocalDateFormat);
                                        }

                                    }
                                    // Commits the date edits so these rows report Unchanged before
                                    // the table is reshaped and copied.
                                    dsConvert.AcceptChanges();
                                }

                            }
                            // Renaming order matters. FIELD_NAME is moved aside before
                            // PROPERTY_NAME takes its name, and PROPERTY_VALUE is moved before
                            // PROPERTY_VALUE_DESC takes its name. Swapping either pair would raise
                            // a duplicate column name error.
                            if (dsConvert.Tables[1].Columns.Contains("FIELD_NAME"))
                            {
                                dsConvert.Tables[1].Columns["FIELD_NAME"].ColumnName = "FIELD_NAME_STRING";
                            }
                            if (dsConvert.Tables[1].Columns.Contains("PROPERTY_NAME"))
                            {
                                dsConvert.Tables[1].Columns["PROPERTY_NAME"].ColumnName = "FIELD_NAME";
                            }
                            if (dsConvert.Tables[1].Columns.Contains("PROPERTY_DESCRIPTION"))
                            {
                                dsConvert.Tables[1].Columns["PROPERTY_DESCRIPTION"].ColumnName = "DISPLAY_FIELD_NAME";
                            }
                            if (dsConvert.Tables[1].Columns.Contains("PROPERTY_VALUE"))
                            {
                                dsConvert.Tables[1].Columns["PROPERTY_VALUE"].ColumnName = "PROPERTY_VALUE_INT";
                            }
                            if (dsConvert.Tables[1].Columns.Contains("PROPERTY_VALUE_DESC"))
                            {
                                dsConvert.Tables[1].Columns["PROPERTY_VALUE_DESC"].ColumnName = "PROPERTY_VALUE";
                            }
                            // ROW_STATUS is added when absent so that every copied row can be
                            // flagged below and the column list in the merge is complete.
                            if (!dsConvert.Tables[1].Columns.Contains("ROW_STATUS"))
                            {
                                dsConvert.Tables[1].Columns.Add("ROW_STATUS", typeof(string));
                            }

                            if (dsConvert != null && dsConvert.Tables.Count > 1 && dsConvert.Tables[1].Rows.Count > 0)
                            {
                                // Renumbers SL_NO from 1 in table order and flags each row "A";
                                // three copied rows get 1, 2 and 3. The table must already have an
                                // SL_NO column or the assignment throws.
                                for (int i = 0; i < dsConvert.Tables[1].Rows.Count; i++)
                                {
                                    dsConvert.Tables[1].Rows[i]["SL_NO"] = (i + 1);
                                    dsConvert.Tables[1].Rows[i]["ROW_STATUS"] = "A";
                                
                                }
                            }
                            if (oDsCriteria != null && oDsCriteria.Tables.Count > 0)
                            {
                                // ToTable with true keeps only distinct rows over the listed
                                // fifteen columns, and every listed column must exist or it
                                // throws. Merge then adds them into the criteria table, updating
                                // any rows that match a primary key the table defines.
                                oDsCriteria.Tables[0].Merge(new DataView(dsConvert.Tables[1]).ToTable(true, new string[] { "SL_NO", "CONDITION1", "CONDITION2", "PROPERTY_ID", "OPERATOR", "PROPERTY_VALUE", "PROPERTY_TYPE", "CONDITION3", "FIELD_NAME", "PF_PROPERTY_ID", "LOV_TYPE", "ROW_STATUS", "FIELD_TYPE", "DATA_TYPE", "PROPERTY_KEY_VALUE" }));
                                // The grid is rebound to the merged table's default view so the
                                // copied rules appear at once; when oDsCriteria has no table,
                                // nothing is merged or shown.
                                grdRuleDetails.DataSource = oDsCriteria.Tables[0].DefaultView;
                            }
                        }
                    }
                    else if (res != null && res.ProcessDetails != null && res.ProcessDetails.Count > 0)
                    {
                        // Only the first error message is used; it is thrown so the catch below
                        // logs it and shows it. A failed response without a message ends silently.
                        if (res.ProcessDetails[0].ErrorDetails != null && res.ProcessDetails[0].ErrorDetails.Count > 0 && !string.IsNullOrWhiteSpace(res.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                        {
                            sErrorResponse = res.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                            throw new Exception(res.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                        }
                    }
                }

                
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Fills the focused criteria row with the metadata of its personal-folder property, then
        /// lets SelectEditor set up the value editor for that row.
        /// </summary>
        private void gvRuleDetails_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            string sPromptValue = string.Empty;
            try
            {
                // GetDataRow returns null for handles that are not data rows, such as group rows,
                // and then nothing happens.
                DataRow foundRow = gvRuleDetails.GetDataRow(gvRuleDetails.FocusedRowHandle);
                if (foundRow != null)
                {
                    // Only rows that already name a PF_PROPERTY_ID are filled in; other rows go
                    // straight to SelectEditor with their current values.
                    if (foundRow["PF_PROPERTY_ID"].ToString().Length > 0)
                    {
                        // With no property list loaded the method returns early, and in that case
                        // SelectEditor is not called either.
                        if (!(oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0))
                        {
                            return;
                        }
                        // The id passes through oTools.CompileSQL before it is placed inside the
                        // quoted filter expression. If several property rows match, only the first
                        // is used.
                        DataRow[] drTemp = oDsProperties.Tables[0].Select("PF_PROPERTY_ID ='" + oTools.CompileSQL(foundRow["PF_PROPERTY_ID"].ToString()) + "'");
                        if (drTemp != null && drTemp.Length > 0)
                        {
                            foundRow["DATA_TYPE"] = drTemp[0]["DATA_TYPE"];
                            foundRow["FIELD_TYPE"] = drTemp[0]["FIELD_TYPE"];
                            foundRow["PROPERTY_ID"] = drTemp[0]["PROPERTY_ID"];
                            foundRow["PROPERTY_TYPE"] = drTemp[0]["PROPERTY_TYPE"];
                            foundRow["PF_PROPERTY_ID"] = drTemp[0]["PF_PROPERTY_ID"];
                            foundRow["LOV_TYPE"] = drTemp[0]["LOV_TYPE"];
                            foundRow["FIELD_NAME"] = drTemp[0]["FIELD_NAME"];
                        }
                    }
                    // AcceptChanges on the whole dataset commits these copied fields and also
                    // marks every other pending added or edited criteria row as Unchanged.
                    oDsCriteria.AcceptChanges();
                    // sPromptValue is passed by reference, but its value is not used after the
                    // call.
                    SelectEditor(foundRow, ref sPromptValue);
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                if (Ex.Message.ToString().Trim().Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }






    }
}

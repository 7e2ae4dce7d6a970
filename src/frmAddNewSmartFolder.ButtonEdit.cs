/*
 * Fills or clears the value of the focused rule row in a smart-folder rule grid when one of the
 * row's editor buttons is pressed. The clear button empties the row's PROPERTY_VALUE and
 * PROPERTY_KEY_VALUE. The ellipsis button first looks the row's PF_PROPERTY_ID up in oDsProperties
 * to get a field name and table alias. It then picks a search dialog from the folder type and that
 * field name. Operators 13 and 14 open multi-select dialogs whose choices are stored as
 * comma-joined lists, while other operators store a single pick; after a pick, the open editor is
 * synced and the value column may be locked, and failures are logged through oTools and shown in a
 * message box.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Shared;

namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
        #region Methods
        /// <summary>
        /// Event handler for the grid's button editor. It never reads sender; only e.Button.Kind
        /// chooses between clearing and picking. It works on whichever row has focus in
        /// gvRuleDetails when the button is pressed. It also reads form state: oTools,
        /// oDsProperties and iFolderType, plus, for single genealogy picks, the form fields
        /// iGenoKey, sGenealogyString and oDtGenealogy. Those three are passed by ref, so the
        /// previous click's values go back into the next call. Every early return inside the
        /// pickers leaves the row's two value columns as they were and skips the editor sync after
        /// the switch.
        /// </summary>
        private void rpiButtonEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            int retVal = -1;
            // Field name and table alias stay empty unless the property lookup further down finds
            // a matching row. An empty field name matches no branch in any folder-type case, so
            // the click then only reaches the steps after the switch.
            string sFieldName = string.Empty;
            string sTableAlias = string.Empty;
            DataRow[] drDispFull = null;
            // One CommomSearch instance serves most branches of this click. Flags set on it, such
            // as bFromPersonalFolder, bForMultySearch, sSelectedCodesIDs, bShowAllGen, Category,
            // iCalledFromDocSearch and sSelectedCodes, stay set for the rest of the click. Each
            // click builds a new one here, and only one field branch runs per click, so flags
            // never carry from one click into the next. The ASSOC_PURPOSE branches replace it with
            // a fresh instance, and the area, group and category branches use their own oSearch2.
            Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
            int iRetVal = -1;
            string sRetMessage = string.Empty;
            // ods receives each picker's result, either through a ref argument or by assignment
            // from a dialog property. After a call it may therefore refer to a different DataSet
            // than this empty one, or to null. That is why every branch tests it for null, for a
            // first table and for rows before reading.
            DataSet ods = new DataSet();
            DataSet odsReturn = new DataSet();
            // Scratch strings for the joined display list and id list. Each branch assigns them
            // right before writing them to the row, so they only ever hold the lists of the branch
            // that ran.
            string sValue = string.Empty;
            string sKeyValue = string.Empty;
            // Starts at -1, but int.TryParse below always overwrites it. When OPERATOR is empty or
            // not a number it becomes 0, so such rows take the single-pick paths.
            int iOperator = -1;
            DevExpress.XtraGrid.Views.Grid.GridView oGridView = null;
            string sPropValue = string.Empty;
            // Holds the row's key list for the team pickers, which take it as a plain string
            // argument rather than through a property.
            string sTemp = string.Empty;
            try
            {
                // The cast throws InvalidCastException if the focused view is not a GridView, and
                // the catch block below logs and reports that. The view is used only to push the
                // row's value into its active in-place editor.
                oGridView = (DevExpress.XtraGrid.Views.Grid.GridView)grdRuleDetails.FocusedView;
                // GetDataRow returns null for handles without a data row, such as group rows,
                // which is why both button kinds test dr before use. The row is the bound DataRow,
                // so the values written into its PROPERTY_VALUE and PROPERTY_KEY_VALUE columns are
                // the ones the grid shows.
                DataRow dr = gvRuleDetails.GetDataRow(gvRuleDetails.FocusedRowHandle);
                // The Combo kind acts as the clear button and the Ellipsis kind as the picker. Any
                // other button kind falls through both tests and does nothing.
                if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
                {
                    // With no data row behind the focused handle the clear button does nothing at
                    // all, not even touching the column lock.
                    if (dr != null)
                    {
                        // For PARENT_ALRARO_LEVEL rows the column's read-only state is left as it is,
                        // so clearing such a row does not make its cell typeable.
                        if (dr["FIELD_NAME"].ToString() != "PARENT_ALRARO_LEVEL")
                        {
                            // This is the only place in the handler where the value column can
                            // become editable again. Every picker path only ever sets ReadOnly to
                            // true.
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
                        }
                        // Both columns are emptied together, so the display text and the id list
                        // cannot disagree after a clear. An empty key also means the ellipsis path
                        // will not lock the column up front on the next pick.
                        dr["PROPERTY_VALUE"] = string.Empty;
                        dr["PROPERTY_KEY_VALUE"] = string.Empty;
                        // An open in-place editor holds its own text, so it is given the now-empty
                        // value to keep what the user sees in step with the row.
                        if (oGridView != null && oGridView.ActiveEditor != null) oGridView.ActiveEditor.Text = dr["PROPERTY_VALUE"].ToString();
                    }
                }
                else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
                {
                    // Without a PF_PROPERTY_ID column there is no way to find the property
                    // definition. The ellipsis click is then ignored entirely, including the
                    // editor sync and the lock step at the end.
                    if (dr != null && dr.Table.Columns.Contains("PF_PROPERTY_ID"))
                    {
                        // The property id is read as text, so a DBNull id becomes an empty string
                        // and matches no property row.
                        string sPropId = dr["PF_PROPERTY_ID"].ToString();
                        string sValueHolder = dr["OPERATOR"].ToString();
                        // OPERATOR chooses the path in every field branch: 13 or 14 open a
                        // multi-select picker and store comma-joined lists, and anything else
                        // takes a single pick. For example '14' parses to 14 and goes multi; 'x'
                        // or an empty cell parses to 0 and goes single.
                        int.TryParse(dr["OPERATOR"].ToString(), out iOperator);
                        // The property table must be loaded and hold rows, otherwise drDispFull
                        // stays null. The id is passed through oTools.CompileSQL and placed in
                        // single quotes, so the DataTable filter compares PF_PROPERTY_ID as a
                        // string.
                        if (oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0)
                            drDispFull = oDsProperties.Tables[0].Select("PF_PROPERTY_ID ='" + oTools.CompileSQL(sPropId) + "'");
                        // drDispFull is null when the property table was not searched and has
                        // length 0 when no row has this id. Either way the field name and alias
                        // stay empty and no picker opens.
                        if (drDispFull != null && drDispFull.Length > 0)
                        {
                            // Only the first matching property row is used. FIELD_NAME chooses the
                            // branch inside each folder-type case. TABLE_ALIAS is read only by
                            // folder type 1, where it tells its GENEALOGY_STRING variants apart.
                            sFieldName = drDispFull[0]["FIELD_NAME"].ToString();
                            sTableAlias = drDispFull[0]["TABLE_ALIAS"].ToString();
                            // A row that already holds ids gets its value column locked before any
                            // picker opens. The lock is not undone if the picker is later
                            // cancelled.
                            if (dr["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                            {
                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                            }
                        }

                        //Get Propertypad type
                        int iAttType = -1;
                        // A folder type of -1 is mapped to 30, so an unset folder type gets the
                        // case 30 pickers, which handle ORDER_NO only. For example iFolderType 0
                        // gives iAttType 0, and iFolderType -1 gives 30.
                        if (iFolderType == -1)
                            iAttType = 30;
                        else
                            iAttType = iFolderType;

                        // Inside each case FIELD_NAME is compared with exact, case-sensitive
                        // equality, except in cases 3 and 4, which upper-case the name first.
                        // Unknown folder types and unknown field names change nothing, and control
                        // goes on to the editor sync after the switch.
                        switch (iAttType)
                        {
                            // Folder type 0 has the widest set of branches: users, orders, PAD_DOC
                            // genealogy, origin codes and names, customers, teams, purposes,
                            // internal status codes, transaction types, life-cycle statuses, areas
                            // and groups.
                            case 0:
                                // All these user-valued fields share one picker. The test is
                                // exact, so names with spaces and mixed case such as 'Current
                                // Stage user' must match character for character.
                                if (sFieldName == "CREATED_BY" || sFieldName == "Current Stage user"
                                    || sFieldName == "SENT_TO_INFO" || sFieldName == "SENT_TO_ACTION"
                                    || sFieldName == "COUT_BY" || sFieldName == "SENT_BY"
                                    || sFieldName == "TO_BE_REPLIED_BY" || sFieldName == "REPLAY_EXPECTED_FROM"
                                    || sFieldName == "REPLY_RECEIVED_BY" || sFieldName == "CREATED_BY"
                                    || sFieldName == "MAIL_FROM" || sFieldName == "SENT_TO"
                                    || sFieldName == "RECIPIENTS_TO" || sFieldName == "RECIPIENTS_CC"
                                    || sFieldName == "RECIPIENTS" || sFieldName == "APPROVED_BY")
                                {
                                    // bFromPersonalFolder is set on the shared search object
                                    // before either path. Only the single-pick path below actually
                                    // goes through that object; the multi path uses its own user
                                    // form.
                                    oSearch.bFromPersonalFolder = true;
                                    // Operators 13 and 14 switch to multi-select. Every field
                                    // branch below repeats this same test on iOperator, so adding
                                    // an operator means changing each branch.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // The user form is disposed when the using block ends, so
                                        // its selection is copied first. ods then refers to an
                                        // independent DataSet that stays readable after disposal.
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            // The multi-select flag and the row's current key list
                                            // are set before ShowDialog, which blocks until the
                                            // form closes.
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            // A cancelled dialog returns at once. The row keeps
                                            // its old value and key, and the editor sync after the
                                            // switch is skipped.
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        // The copied table is tested for rows. An OK with nothing
                                        // selected falls to the else branch and clears the row.
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // Picking more than 25 users warns and returns without
                                            // writing anything. The row keeps its previous
                                            // selection rather than a cut-down one: 25 rows pass,
                                            // 26 are refused.
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Login names are joined in table order with a bare
                                            // comma and no space. Field<string> returns null for a
                                            // DBNull value, which String.Join treats as an empty
                                            // slot. For logins A and B the value is 'A,B'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            // The id list is written only when the result table
                                            // has a USER_ID column. Without it, PROPERTY_KEY_VALUE
                                            // keeps its earlier content while PROPERTY_VALUE
                                            // already holds the new names.
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                // Field<int> needs USER_ID to hold int values; a
                                                // DBNull or a value of another type throws, and
                                                // control goes to the catch block with
                                                // PROPERTY_VALUE already set. Users with ids 7 and
                                                // 12 give '7,12', in the same order as the names.
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                                // This lock comes in addition to the lock after the
                                                // switch, which also applies because the key list is
                                                // now non-empty.
                                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                                            }
                                        }
                                        else
                                        {
                                            // An OK with an empty selection clears both columns,
                                            // so confirming no users removes the condition's
                                            // value.
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // For a single pick, Get_GroupUsers fills ods by ref and
                                        // reports through its return code and sRetMessage. Only a
                                        // code other than 1 together with a non-empty message is
                                        // turned into an exception. A failing code with an empty
                                        // message carries on to the dialog-result test.
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        // The search object exposes the outcome of its dialog
                                        // through DialogResult. Anything other than OK leaves the
                                        // row unchanged.
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // A single pick uses only the first result row.
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                // USER_ID goes through ToString, so the key column
                                                // holds text here just as it does for the joined
                                                // lists; id 7 is stored as '7'.
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                                gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                                            }
                                        }
                                        else
                                        {
                                            // An OK with no rows returned clears both columns.
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORDER_NO")
                                {
                                    // ORDER_NO uses Get_Order in both modes. The multi call passes
                                    // the row's current key list and true; the single call passes
                                    // an empty string and false. The false second argument is the
                                    // same in both.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // The current order ids go in as the fourth argument, and
                                        // ods receives the rows chosen in the dialog.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, dr["PROPERTY_KEY_VALUE"].ToString(), true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // More than 25 orders are refused with the same
                                            // warning, and the row stays as it was.
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Order numbers and ORDER_ID values are joined in the
                                            // same row order, so the nth entry of the display list
                                            // matches the nth id. Orders N1 and N2 with ids 40 and
                                            // 41 give 'N1,N2' and '40,41'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_NO")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            // An OK with no rows clears both columns.
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // For a single order no previous selection is passed in,
                                        // only an empty string.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, "", false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // The first row's ORDER_NO and ORDER_ID are stored;
                                            // order N1 with id 40 shows N1 and stores '40'.
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GENEALOGY_STRING")
                                {
                                    // Multi-select genealogy uses frmDocGenealogy instead of the
                                    // search object. It takes iRet by ref, seeded with the row's
                                    // current key list, and iObject tells it to work on PAD_DOC
                                    // objects. Its success is read from GetFormResult, not from a
                                    // DialogResult.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        frm.iObject = (int)Shared.Enumerators.Objects.PAD_DOC;
                                        frm.ShowDialog();
                                        // All three results are read before GetFormResult is
                                        // checked. Single quotes are stripped from sGeno, so a
                                        // value like '4','9' is stored as 4,9.
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;

                                        // When the form reports no result the handler returns with
                                        // the row untouched. On success the key is written first
                                        // and then the display code. This path has no 25-item
                                        // limit.
                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        // bShowAllGen is set on the shared search object before
                                        // the call. The key, the genealogy string and the detail
                                        // table come back through the form fields iGenoKey,
                                        // sGenealogyString and oDtGenealogy. Because they are
                                        // passed by ref, their values from an earlier click are
                                        // also what the call receives.
                                        oSearch.bShowAllGen = true;
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.PAD_DOC, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        // The display code comes from GEN_STR_DISP_STYLE_CODE of
                                        // the first detail row and the key from iGenoKey. A null
                                        // or empty detail table clears the row.
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "DOC_ORIGIN")
                                {
                                    // DOC_ORIGIN multi-select uses frmSelectOrigin with
                                    // bIsMultySelect on, seeded through sSelOriginIDs with the
                                    // row's key list.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            oFrmSelectOrigin.bIsMultySelect = true;
                                            string sOriginCode = string.Empty;
                                            int iOriginType = 0;
                                            int iOriginID = 0;
                                            oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginCode = oFrmSelectOrigin.sOriginCode;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                            // Copying inside the using block keeps the selection
                                            // readable after the form is disposed.
                                            ods = oFrmSelectOrigin.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // More than 25 origins are refused and the row keeps
                                            // its old value.
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // ORIGIN_CODE texts and ORIGIN_ID values are joined in
                                            // row order. Codes C1 and C2 with ids 3 and 5 give
                                            // 'C1,C2' and '3,5'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORIGIN_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // For a single origin, the form's scalar results are kept
                                        // in locals declared outside the using block, so they
                                        // remain readable after the form is disposed.
                                        string sOriginCode = string.Empty;
                                        int iOriginType = 0;
                                        int iOriginID = 0;
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            // In single mode the form is also seeded with the
                                            // current key list. Only its scalar results are read
                                            // afterwards, not oDsSelected.
                                            oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginCode = oFrmSelectOrigin.sOriginCode;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                        }
                                        // A pick counts only when the origin type is 0 or more and
                                        // the code is not blank after trimming. A negative type or
                                        // a blank code clears the row.
                                        if (iOriginType >= 0 && sOriginCode.Trim().Length > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = sOriginCode;
                                            // The id is assigned as an int, not through ToString
                                            // as in most other single-pick branches.
                                            dr["PROPERTY_KEY_VALUE"] = iOriginID;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORIGIN_NAME")
                                {
                                    // ORIGIN_NAME uses the same origin form as DOC_ORIGIN, but the
                                    // name is displayed instead of the code. The ids still come
                                    // from ORIGIN_ID.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            oFrmSelectOrigin.bIsMultySelect = true;
                                            string sOriginName = string.Empty;
                                            int iOriginType = 0;
                                            int iOriginID = 0;
                                            oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginName = oFrmSelectOrigin.sOriginName;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                            // The selection is copied before disposal, exactly as
                                            // in DOC_ORIGIN.
                                            ods = oFrmSelectOrigin.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // More than 25 origin names are refused with the row
                                            // unchanged.
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Names and ids are joined in row order. Names P and Q
                                            // with ids 3 and 5 give 'P,Q' and '3,5'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORIGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        string sOriginName = string.Empty;
                                        int iOriginType = 0;
                                        int iOriginID = 0;
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginName = oFrmSelectOrigin.sOriginName;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                        }
                                        // Here it is the name, not the code, that must be
                                        // non-blank for the pick to count; a negative origin type
                                        // also clears the row.
                                        if (iOriginType >= 0 && sOriginName.Trim().Length > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = sOriginName;
                                            dr["PROPERTY_KEY_VALUE"] = iOriginID;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "CUSTOMER")
                                {
                                    // Multi-select is turned on through flags of the shared search
                                    // object before Get_Customer runs. The row's key list is
                                    // handed over in sSelectedCodesIDs.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        oSearch.bForMultySearch = true;
                                        oSearch.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();

                                        // Get_Customer fills ods by ref. The same return-code rule
                                        // applies as for the user search: a failing code throws
                                        // only when a message came back.
                                        iRetVal = oSearch.Get_Customer(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;

                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // More than 25 customers are refused and the row keeps
                                            // its old value.
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // CUSTOMER_CODE supplies the display list and
                                            // ORIGIN_ID the id list, joined in the same row order.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("CUSTOMER_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Single customer pick: no flags are set. The first row's
                                        // CUSTOMER_CODE and ORIGIN_ID are stored as text.
                                        iRetVal = oSearch.Get_Customer(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["CUSTOMER_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORIGIN_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "WF_TEAM_NAME")
                                {
                                    // The team picker lives on oTools.oIShowObj. It takes the
                                    // folder type, which in this case is 0, and the current key
                                    // list as a string.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        sTemp = string.Empty;
                                        sTemp = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // No return code or dialog result is checked after the
                                        // team picker. The row depends only on what ods holds
                                        // afterwards, so an empty result clears it.
                                        oTools.oIShowObj.ShowWFteamMultiple(iFolderType, ref ods, sTemp);
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                // The 25-item limit applies to teams as well; a
                                                // larger selection leaves the row as it was.
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // WF_TEAM_NAME and WF_TEAM_ID are joined in row order.
                                            // Teams T1 and T2 with ids 8 and 9 give 'T1,T2' and
                                            // '8,9'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("WF_TEAM_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("WF_TEAM_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // ShowWFteam fills ods for one team. Again there is no
                                        // dialog-result test, so only the contents of ods decide
                                        // the outcome.
                                        oTools.oIShowObj.ShowWFteam(iFolderType, ref ods);
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // The first row gives the name and the id, with the id
                                            // stored as text.
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["WF_TEAM_NAME"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["WF_TEAM_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ASSOC_PURPOSE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        DataSet odsAssPuropse = new DataSet();
                                        sRetMessage = string.Empty;
                                        // A new search object replaces oSearch here, and
                                        // sRetMessage is reset first. The multi flags are
                                        // therefore set on a fresh object seeded only with this
                                        // row's key list.
                                        oSearch = new Search.CommomSearch(ref oTools);
                                        oSearch.bForMultySearch = true;
                                        oSearch.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // The else further down belongs to the inner if, not to
                                        // this one. A return code of 0 or less leaves the row
                                        // untouched, while a positive code with no rows clears it.
                                        // The call's message is never turned into an exception
                                        // here.
                                        if (oSearch.Get_AssocPurpose(ref odsAssPuropse, ref sRetMessage) > 0)
                                            if (odsAssPuropse != null && odsAssPuropse.Tables.Count > 0 && odsAssPuropse.Tables[0].Rows.Count > 0)
                                            {
                                                // Purposes above 25 are refused and the row keeps
                                                // its old value.
                                                if (odsAssPuropse.Tables[0].Rows.Count > 25)
                                                {
                                                    MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    return;
                                                }
                                                // ASSOC_PURPOSE texts and PURPOSE_ID values are
                                                // joined in row order.
                                                sValue = String.Join(",", odsAssPuropse.Tables[0].AsEnumerable().Select(r => r.Field<string>("ASSOC_PURPOSE")));
                                                dr["PROPERTY_VALUE"] = sValue;
                                                sKeyValue = String.Join(",", odsAssPuropse.Tables[0].AsEnumerable().Select(r => r.Field<int>("PURPOSE_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                            else
                                            {
                                                // Reached only when Get_AssocPurpose returned a
                                                // positive code but no rows.
                                                dr["PROPERTY_VALUE"] = string.Empty;
                                                dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                            }
                                    }
                                    else
                                    {
                                        DataSet odsAssPuropse = new DataSet();
                                        sRetMessage = string.Empty;
                                        oSearch = new Search.CommomSearch(ref oTools);
                                        // The same pairing applies to the trailing else: a
                                        // non-positive return code changes nothing, and a positive
                                        // code with an empty result clears both columns.
                                        if (oSearch.Get_AssocPurpose(ref odsAssPuropse, ref sRetMessage) > 0)
                                            if (odsAssPuropse != null && odsAssPuropse.Tables.Count > 0 && odsAssPuropse.Tables[0].Rows.Count > 0)
                                                dr["PROPERTY_VALUE"] = odsAssPuropse.Tables[0].Rows[0]["ASSOC_PURPOSE"].ToString();
                                            else
                                            {
                                                dr["PROPERTY_VALUE"] = string.Empty;
                                                dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                            }
                                    }
                                }
                                else if (sFieldName == "INT_STATUS_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        DataSet oDsIntStatusCode = new DataSet();
                                        DataRow[] drHoldData = null;
                                        sRetMessage = string.Empty;
                                        string sPropertyValue = string.Empty;
                                        string sPropertyKeyValue = string.Empty;
                                        // The status-code form is set up for this use with three
                                        // flags, and the row's key list goes into sSelIDs. The
                                        // form is disposed only after coDs has been taken.
                                        Search.frmSelectInternalStatusCode oFrmSearch = new Search.frmSelectInternalStatusCode(ref oTools);
                                        oFrmSearch.bCallForPF = true;
                                        oFrmSearch.bCallForMultiSel = true;
                                        oFrmSearch.bCallFromDocSearch = true;
                                        oFrmSearch.sSelIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        oFrmSearch.ShowDialog();
                                        // A cancel returns before coDs is read.
                                        if (oFrmSearch.DialogResult != DialogResult.OK) return;
                                        oDsIntStatusCode = oFrmSearch.coDs;
                                        oFrmSearch.Dispose();
                                        if (oDsIntStatusCode != null && oDsIntStatusCode.Tables.Count > 0 && oDsIntStatusCode.Tables[0].Rows.Count > 0)
                                        {
                                            drHoldData = null;
                                            // The returned table holds candidate rows with a CHK
                                            // column, and only rows whose CHK equals 1 count as
                                            // chosen. Three rows with CHK 1, 0 and 1 give two
                                            // values.
                                            drHoldData = oDsIntStatusCode.Tables[0].Select("CHK=1");
                                        }

                                        // If nothing is checked, a warning is shown and the row
                                        // keeps its old value and key. Most other branches clear
                                        // the row on an empty result instead.
                                        if (drHoldData != null && drHoldData.Length > 0)
                                        {
                                            // The limit counts checked rows, not every row
                                            // returned. A table of 30 rows with 20 checked passes;
                                            // one with 26 checked is refused.
                                            if (drHoldData.Length > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Codes and INTR_STAT_ID values are joined from the
                                            // checked rows only, in table order.
                                            dr["PROPERTY_VALUE"] = string.Join(",", drHoldData.Select(e1 => e1.Field<string>("INTR_STAT_CODE")));
                                            dr["PROPERTY_KEY_VALUE"] = string.Join(",", drHoldData.Select(e1 => e1.Field<int>("INTR_STAT_ID")));
                                        }
                                        else
                                        {
                                            MessageBox.Show("You cannot put empty values for Internal Approval Status Code", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                    }
                                    else
                                    {
                                        DataSet oDsIntStatusCode = new DataSet();
                                        sRetMessage = string.Empty;
                                        Search.frmSelectInternalStatusCode oFrmSearch = new Search.frmSelectInternalStatusCode(ref oTools);
                                        oFrmSearch.ShowDialog();
                                        if (oFrmSearch.DialogResult != DialogResult.OK) return;
                                        oDsIntStatusCode = oFrmSearch.coDs;
                                        oFrmSearch.Dispose();
                                        if (oDsIntStatusCode != null)
                                        {
                                            dr["PROPERTY_VALUE"] = oDsIntStatusCode.Tables[0].Rows[0]["INTR_STAT_CODE"].ToString();
                                        }
                                        else
                                        {
                                            MessageBox.Show("You cannot put empty values for Internal Approval Status Code", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                    }
                                }
                                else if (sFieldName == "TRANS_TYPE_CODE_FOR_USER")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string sExpression = string.Empty;
                                        // Category 0 and bFromPersonalFolder are set on the shared
                                        // search object first. sExpression carries the row's
                                        // current key list into Get_TransType by ref and may come
                                        // back changed.
                                        oSearch.Category = 0;
                                        oSearch.bFromPersonalFolder = true;
                                        sExpression = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // The true and "-2" arguments are passed only on this
                                        // multi path; the single path uses the two-argument
                                        // overload.
                                        iRetVal = oSearch.Get_TransType(ref ods, ref sExpression, ref sRetMessage, true, "-2");
                                        if (iRetVal != 1 && sRetMessage != string.Empty)
                                        {
                                            // A failing return code with a message is raised as an
                                            // exception, so it ends in the catch block's message
                                            // box.
                                            throw (new Exception(sRetMessage));
                                        }
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // More than 25 transaction types are refused and the
                                            // row stays as it was.
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // TRANS_CODE and TRANS_TYPE_ID values are joined in
                                            // row order.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("TRANS_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("TRANS_TYPE_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.Category = 0;
                                        oSearch.bFromPersonalFolder = true;
                                        // The single form of Get_TransType takes only ods and the
                                        // message, with the same two flags set beforehand.
                                        iRetVal = oSearch.Get_TransType(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty)
                                        {
                                            throw (new Exception(sRetMessage));
                                        }
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["TRANS_CODE"].ToString();
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "LCS_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string temp = string.Empty;
                                        string sSelLCSIDs = string.Empty;
                                        // iCalledFromDocSearch and sSelectedCodes are set on the
                                        // shared search object. For this field the previous
                                        // selection is the row's key text, which is a list of
                                        // codes separated by #ENT#, not a list of ids.
                                        oSearch.iCalledFromDocSearch = 1;
                                        oSearch.sSelectedCodes = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // The three leading arguments, -1, 1 and -1, are the same
                                        // in both modes; only the last one, true here and false in
                                        // the single call, differs.
                                        iRetVal = oSearch.Get_LifeCycleStatus(-1, 1, -1, ref ods, ref sRetMessage, true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                // More than 25 statuses are refused and the row
                                                // keeps its previous codes.
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }

                                            temp = string.Empty;
                                            sSelLCSIDs = string.Empty;
                                            // The key is built by hand from the trimmed
                                            // STATUS_CODE values joined with #ENT#, with no
                                            // separator before the first. Codes ' A' and 'B ' give
                                            // the key 'A#ENT#B'.
                                            for (int irow = 0; irow < ods.Tables[0].Rows.Count; irow++)
                                            {
                                                if (temp.Length > 0)
                                                {
                                                    temp += "#ENT#";
                                                }
                                                if (sSelLCSIDs.Length > 0)
                                                {
                                                    sSelLCSIDs += ",";
                                                }
                                                temp += ods.Tables[0].Rows[irow]["STATUS_CODE"].ToString().Trim();
                                                sSelLCSIDs += ods.Tables[0].Rows[irow]["STATUS_CODE"].ToString().Trim();
                                            }
                                            // The display list uses the untrimmed codes joined
                                            // with commas, so the same example shows ' A,B '. The
                                            // key for this field stores codes rather than ids.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("STATUS_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            dr["PROPERTY_KEY_VALUE"] = temp;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // For one life-cycle status the first row's STATUS_CODE
                                        // becomes the display value. An empty result after OK
                                        // clears both columns.
                                        iRetVal = oSearch.Get_LifeCycleStatus(-1, 1, -1, ref ods, ref sRetMessage, false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["STATUS_CODE"].ToString();
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "AREA_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // A separate CommomSearch is used, so bForMultySearch and
                                        // the seeded key list are set on that object only, not on
                                        // oSearch.
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        oSearch2.bForMultySearch = true;
                                        oSearch2.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();

                                        // The return code of Get_ProjectArea is stored but not
                                        // tested, so a failure shows no message. Only the dialog
                                        // result decides whether the row changes.
                                        iRetVal = oSearch2.Get_ProjectArea(ref ods, ref sRetMessage);
                                        if (oSearch2.DialogResult != DialogResult.OK) return;

                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            // More than 25 areas are refused with the row
                                            // unchanged.
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // AREA_CODE and ORD_AREA_ID values are joined in row
                                            // order. Areas X and Y with ids 2 and 6 give 'X,Y' and
                                            // '2,6'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("AREA_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORD_AREA_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        // Single area pick on a fresh object without multi flags.
                                        // The first row's AREA_CODE and ORD_AREA_ID are stored,
                                        // the id as text.
                                        iRetVal = oSearch2.Get_ProjectArea(ref ods, ref sRetMessage);
                                        if (oSearch2.DialogResult != DialogResult.OK) return;

                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["AREA_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORD_AREA_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GROUP_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string sGroupCodes = string.Empty;
                                        // frmOrderStructure takes sGroupCodes by ref and the row's
                                        // key list, and its coDs is taken inside the using block.
                                        // No dialog result is checked, so the next steps depend
                                        // only on coDs.
                                        using (Search.frmOrderStructure frm = new Search.frmOrderStructure(ref oTools, ref sGroupCodes))
                                        {
                                            frm.bForMultySearch = true;
                                            frm.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            frm.ShowDialog();
                                            ods = frm.coDs;
                                        }
                                        // A null coDs, or one without tables, returns with the row
                                        // untouched. A table with no rows clears the row, and any
                                        // rows go through the 25-item limit.
                                        if (ods == null)
                                        {
                                            return;
                                        }
                                        if (ods.Tables.Count == 0)
                                        {
                                            return;
                                        }
                                        if (ods.Tables[0].Rows.Count == 0)
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                        else
                                        {
                                            if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            {
                                                if (ods.Tables[0].Rows.Count > 25)
                                                {
                                                    MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    return;
                                                }
                                                // SYSTEM_CODE is the display text and GROUP_ID the
                                                // id, joined in row order.
                                                sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("SYSTEM_CODE")));
                                                dr["PROPERTY_VALUE"] = sValue;
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("GROUP_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        // For a single group, Get_Part_Group must return exactly
                                        // 1; any other code returns quietly without showing
                                        // sRetMessage. Null or table-less results also return, and
                                        // the dialog result is tested only after those checks.
                                        iRetVal = oSearch2.Get_Part_Group(ref ods, ref sRetMessage);
                                        if (iRetVal != 1)
                                        {
                                            return;
                                        }
                                        if (ods == null)
                                        {
                                            return;
                                        }
                                        if (ods.Tables.Count == 0)
                                        {
                                            return;
                                        }
                                        if (oSearch2.DialogResult != DialogResult.OK) return;
                                        // An OK with an empty table clears the row. Otherwise the
                                        // first row's GROUP_CODE and GROUP_ID are stored as text.
                                        if (ods.Tables[0].Rows.Count == 0)
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                        else
                                        {
                                            if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            {
                                                dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["GROUP_CODE"].ToString();
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["GROUP_ID"].ToString();
                                            }
                                        }
                                    }
                                }
                                break;
                            // Folder type 1: users, four genealogy aliases, orders, origins,
                            // status codes, teams, areas, groups, rule sets and ALRARO levels.
                            case 1:
                                // Folder type 1 includes LOGIN_NAME in this user list, so every
                                // LOGIN_NAME row takes this branch. Unlike folder type 0, these
                                // user branches do not lock the column themselves; the lock comes
                                // from the step after the switch once ids are stored.
                                if (sFieldName == "APPROVED_BY" || sFieldName == "Current Stage user"
                                    || sFieldName == "SENT_TO_INFO" || sFieldName == "SENT_TO_ACTION"
                                    || sFieldName == "SENT_BY" || sFieldName == "LOGIN_NAME")
                                {
                                    oSearch.bFromPersonalFolder = true;
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // The multi user form is configured and read exactly as in
                                        // folder type 0.
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                // The same 25-user limit applies; 26 selected users
                                                // leave the row unchanged.
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Single user pick through the shared search object, which
                                        // had bFromPersonalFolder set just above.
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GENEALOGY_STRING" && sTableAlias == "G3")
                                {
                                    // In this folder type GENEALOGY_STRING is split by
                                    // TABLE_ALIAS: G3 uses PAD_DOC objects, G1 TRANSMITTAL, G4
                                    // ORDER and G2 ORDER_REVISION. A GENEALOGY_STRING row with any
                                    // other alias matches no branch, and the click changes
                                    // nothing.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        frm.iObject = (int)Shared.Enumerators.Objects.PAD_DOC;
                                        frm.ShowDialog();
                                        // Quotes are removed from sGeno just as in folder type 0
                                        // before it is stored as the key.
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;

                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        // The single path passes PAD_DOC to Get_Genealogy,
                                        // matching the object type given to the form above.
                                        oSearch.bShowAllGen = true;
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.PAD_DOC, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        // An empty or null detail table after OK clears both
                                        // columns.
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "LOGIN_NAME")
                                {
                                    oSearch.bFromPersonalFolder = true;
                                    iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                    if (oSearch.DialogResult != DialogResult.OK) return;
                                    if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                    else
                                    {
                                        dr["PROPERTY_VALUE"] = string.Empty;
                                        dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                    }
                                }
                                else if (sFieldName == "GENEALOGY_STRING" && sTableAlias == "G1")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        // For alias G1 the form is set to TRANSMITTAL objects.
                                        frm.iObject = (int)Shared.Enumerators.Objects.TRANSMITTAL;
                                        frm.ShowDialog();
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;
                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.bShowAllGen = true;
                                        // The single G1 search also uses TRANSMITTAL, so both
                                        // modes work on the same object type.
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.TRANSMITTAL, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GENEALOGY_STRING" && sTableAlias == "G4")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        // For alias G4 the form works on ORDER objects.
                                        frm.iObject = (int)Shared.Enumerators.Objects.ORDER;
                                        frm.ShowDialog();
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;

                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.bShowAllGen = true;
                                        // The single G4 search passes ORDER as well.
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.ORDER, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GENEALOGY_STRING" && sTableAlias == "G2")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        // For alias G2 the form works on ORDER_REVISION objects.
                                        frm.iObject = (int)Shared.Enumerators.Objects.ORDER_REVISION;
                                        frm.ShowDialog();
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;

                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.bShowAllGen = true;
                                        // The single G2 search passes ORDER_REVISION as well.
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.ORDER_REVISION, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORDER_NO")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // Orders in folder type 1 work exactly as in folder type
                                        // 0: the key list is passed in, and results are joined
                                        // from ORDER_NO and ORDER_ID.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, dr["PROPERTY_KEY_VALUE"].ToString(), true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_NO")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // For a single order an empty previous selection is
                                        // passed, and the first row supplies the number and the
                                        // id.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, "", false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORGIN_NAME_CODE")
                                {
                                    // The field name is matched exactly as ORGIN_NAME_CODE. It
                                    // uses the origin form the same way as DOC_ORIGIN in folder
                                    // type 0, storing ORIGIN_CODE values and ORIGIN_ID ids.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            oFrmSelectOrigin.bIsMultySelect = true;
                                            string sOriginCode = string.Empty;
                                            int iOriginType = 0;
                                            int iOriginID = 0;
                                            // The previous selection goes to the form through
                                            // sSelOriginIDs.
                                            oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginCode = oFrmSelectOrigin.sOriginCode;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                            ods = oFrmSelectOrigin.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Codes C1 and C2 with ids 3 and 5 again give 'C1,C2'
                                            // and '3,5'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORIGIN_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        string sOriginCode = string.Empty;
                                        int iOriginType = 0;
                                        int iOriginID = 0;
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginCode = oFrmSelectOrigin.sOriginCode;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                        }
                                        // A negative origin type or a blank code clears the row.
                                        // Otherwise the code and the int id are stored.
                                        if (iOriginType >= 0 && sOriginCode.Trim().Length > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = sOriginCode;
                                            dr["PROPERTY_KEY_VALUE"] = iOriginID;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORIGIN_NAME")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            oFrmSelectOrigin.bIsMultySelect = true;
                                            string sOriginName = string.Empty;
                                            int iOriginType = 0;
                                            int iOriginID = 0;
                                            // This multi path seeds the form through
                                            // sSelOriginNames with the key column's text. The
                                            // single path below and the origin branches of folder
                                            // type 0 use sSelOriginIDs.
                                            oFrmSelectOrigin.sSelOriginNames = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginName = oFrmSelectOrigin.sOriginName;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                            ods = oFrmSelectOrigin.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Names are joined from ORIGIN_NAME and ids from
                                            // ORIGIN_ID, in row order.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORIGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        string sOriginName = string.Empty;
                                        int iOriginType = 0;
                                        int iOriginID = 0;
                                        using (Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools))
                                        {
                                            oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSelectOrigin.ShowDialog();
                                            if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                            iOriginType = oFrmSelectOrigin.iOriginType;
                                            sOriginName = oFrmSelectOrigin.sOriginName;
                                            iOriginID = oFrmSelectOrigin.iOriginID;
                                        }
                                        // The trimmed name must be non-empty and the origin type
                                        // at least 0 for the pick to be stored.
                                        if (iOriginType >= 0 && sOriginName.Trim().Length > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = sOriginName;
                                            dr["PROPERTY_KEY_VALUE"] = iOriginID;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "INT_STATUS_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        DataSet oDsIntStatusCode = new DataSet();
                                        DataRow[] drHoldData = null;
                                        sRetMessage = string.Empty;
                                        string sFormNameToOpen = string.Empty;
                                        string sFormName = string.Empty;
                                        // Internal status codes in folder type 1 use the same
                                        // form, flags and CHK filter as in folder type 0.
                                        Search.frmSelectInternalStatusCode oFrmSearch = new Search.frmSelectInternalStatusCode(ref oTools);
                                        oFrmSearch.bCallForPF = true;
                                        oFrmSearch.bCallForMultiSel = true;
                                        oFrmSearch.bCallFromDocSearch = true;
                                        oFrmSearch.sSelIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        oFrmSearch.ShowDialog();
                                        if (oFrmSearch.DialogResult != DialogResult.OK) return;

                                        oDsIntStatusCode = oFrmSearch.coDs;
                                        oFrmSearch.Dispose();
                                        if (oDsIntStatusCode != null && oDsIntStatusCode.Tables.Count > 0 && oDsIntStatusCode.Tables[0].Rows.Count > 0)
                                        {
                                            drHoldData = null;
                                            // Only rows with CHK equal to 1 are kept.
                                            drHoldData = oDsIntStatusCode.Tables[0].Select("CHK=1");
                                        }

                                        if (drHoldData != null && drHoldData.Length > 0)
                                        {
                                            // The 25 limit again counts only the checked rows.
                                            if (drHoldData.Length > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            dr["PROPERTY_VALUE"] = string.Join(",", drHoldData.Select(e1 => e1.Field<string>("INTR_STAT_CODE")));
                                            dr["PROPERTY_KEY_VALUE"] = string.Join(",", drHoldData.Select(e1 => e1.Field<int>("INTR_STAT_ID")));
                                        }
                                        else
                                        {
                                            MessageBox.Show("You cannot put empty values for Internal Approval Status Code", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                    }
                                    else
                                    {
                                        DataSet oDsIntStatusCode = new DataSet();
                                        sRetMessage = string.Empty;
                                        Search.frmSelectInternalStatusCode oFrmSearch = new Search.frmSelectInternalStatusCode(ref oTools);
                                        oFrmSearch.ShowDialog();
                                        if (oFrmSearch.DialogResult != DialogResult.OK) return;
                                        oDsIntStatusCode = oFrmSearch.coDs;
                                        oFrmSearch.Dispose();
                                        if (oDsIntStatusCode != null)
                                        {
                                            dr["PROPERTY_VALUE"] = oDsIntStatusCode.Tables[0].Rows[0]["INTR_STAT_CODE"].ToString();
                                        }
                                        else
                                        {
                                            MessageBox.Show("You cannot put empty values for Internal Approval Status Code", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                    }
                                }
                                else if (sFieldName == "WF_TEAM_NAME")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        sTemp = string.Empty;
                                        sTemp = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // The team picker receives the folder type, which in this
                                        // case is 1, together with the current key list.
                                        oTools.oIShowObj.ShowWFteamMultiple(iFolderType, ref ods, sTemp);
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("WF_TEAM_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("WF_TEAM_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Single team pick with the same folder type. The contents
                                        // of ods alone decide between storing and clearing.
                                        oTools.oIShowObj.ShowWFteam(iFolderType, ref ods);
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["WF_TEAM_NAME"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["WF_TEAM_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "AREA_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        oSearch2.bForMultySearch = true;
                                        oSearch2.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();

                                        // As in folder type 0, the area search's return code is
                                        // not tested; only its DialogResult matters.
                                        iRetVal = oSearch2.Get_ProjectArea(ref ods, ref sRetMessage);
                                        if (oSearch2.DialogResult != DialogResult.OK) return;

                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("AREA_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORD_AREA_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Single area pick on its own search object. The first
                                        // row's AREA_CODE and ORD_AREA_ID are stored.
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        iRetVal = oSearch2.Get_ProjectArea(ref ods, ref sRetMessage);
                                        if (oSearch2.DialogResult != DialogResult.OK) return;

                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["AREA_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORD_AREA_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GROUP_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string sGroupCodes = string.Empty;
                                        using (Search.frmOrderStructure frm = new Search.frmOrderStructure(ref oTools, ref sGroupCodes))
                                        {
                                            frm.bForMultySearch = true;
                                            frm.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            frm.ShowDialog();
                                            ods = frm.coDs;
                                        }
                                        // A null or table-less coDs returns with the row
                                        // untouched, while an empty table clears it.
                                        if (ods == null)
                                        {
                                            return;
                                        }
                                        if (ods.Tables.Count == 0)
                                        {
                                            return;
                                        }
                                        if (ods.Tables[0].Rows.Count == 0)
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                        else
                                        {
                                            if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            {
                                                if (ods.Tables[0].Rows.Count > 25)
                                                {
                                                    MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    return;
                                                }
                                                sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("SYSTEM_CODE")));
                                                dr["PROPERTY_VALUE"] = sValue;
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("GROUP_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Get_Part_Group must return 1 before anything else is
                                        // checked. Other codes return silently.
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        iRetVal = oSearch2.Get_Part_Group(ref ods, ref sRetMessage);
                                        if (iRetVal != 1)
                                        {
                                            return;
                                        }
                                        if (ods == null)
                                        {
                                            return;
                                        }
                                        if (ods.Tables.Count == 0)
                                        {
                                            return;
                                        }
                                        if (ods.Tables[0].Rows.Count == 0)
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                        else
                                        {
                                            if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            {
                                                dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["GROUP_CODE"].ToString();
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["GROUP_ID"].ToString();
                                            }
                                        }
                                    }
                                }
                                else if (sFieldName == "RULE_DESCRIPTION")
                                {
                                    // The rule-set form runs with AllowMultiple set, and the row's
                                    // key list goes into sSelectedRuleId.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        frmRuleSetSearch ofrmRuleSetSearch = new frmRuleSetSearch(ref oTools);
                                        ofrmRuleSetSearch.AllowMultiple = true;
                                        ofrmRuleSetSearch.sSelectedRuleId = dr["PROPERTY_KEY_VALUE"].ToString();
                                        ofrmRuleSetSearch.ShowDialog();

                                        if (ofrmRuleSetSearch.DialogResult != DialogResult.OK) return;

                                        // The selection is read from oDsRuleSetRef without
                                        // copying, after an OK.
                                        ods = ofrmRuleSetSearch.oDsRuleSetRef;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // RULE_DESCRIPTION texts and RULE_ID values are joined
                                            // in row order, under the same 25-item limit.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("RULE_DESCRIPTION")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("RULE_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // A single rule comes back through sRuleDesc and iRuleID.
                                        // There is no empty-result branch, so an OK always
                                        // overwrites both columns.
                                        frmRuleSetSearch ofrmRuleSetSearch = new frmRuleSetSearch(ref oTools);
                                        ofrmRuleSetSearch.ShowDialog();

                                        if (ofrmRuleSetSearch.DialogResult != DialogResult.OK) return;

                                        dr["PROPERTY_VALUE"] = ofrmRuleSetSearch.sRuleDesc;
                                        dr["PROPERTY_KEY_VALUE"] = ofrmRuleSetSearch.iRuleID;
                                    }
                                }
                                else if (sFieldName == "PARENT_ALRARO_LEVEL")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // The current TASK_ID list is passed as the previous
                                        // selection before the ALRARO form is shown.
                                        frmWBSlevelSearch ofrmWBSlevelSearch = new frmWBSlevelSearch(ref oTools);
                                        ofrmWBSlevelSearch.AllowMultiple = true;
                                        ofrmWBSlevelSearch.sSelectedLevelId = dr["PROPERTY_KEY_VALUE"].ToString();
                                        ofrmWBSlevelSearch.ShowDialog();
                                        // Unlike most branches, a result other than OK does not
                                        // return. It skips this block and falls through to the
                                        // editor sync and lock steps after the switch.
                                        if (ofrmWBSlevelSearch.DialogResult == DialogResult.OK)
                                        {
                                            ods = ofrmWBSlevelSearch.oDsWBSlevelRef;
                                            if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            {
                                                if (ods.Tables[0].Rows.Count > 25)
                                                {
                                                    MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    return;
                                                }
                                                // TASK_NAME gives the display list and TASK_ID the
                                                // id list, in row order. Tasks K and L with ids 11
                                                // and 12 give 'K,L' and '11,12'.
                                                sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("TASK_NAME")));
                                                dr["PROPERTY_VALUE"] = sValue;
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("TASK_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                            else
                                            {
                                                dr["PROPERTY_VALUE"] = string.Empty;
                                                dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        frmWBSlevelSearch ofrmWBSlevelSearch = new frmWBSlevelSearch(ref oTools);
                                        // The previous level id is passed only when the row shows
                                        // a value. A row whose display was cleared opens the form
                                        // with no preselection, even if its key column still holds
                                        // text.
                                        if (dr["PROPERTY_VALUE"].ToString().Length > 0)
                                            ofrmWBSlevelSearch.sSelectedLevelId = dr["PROPERTY_KEY_VALUE"].ToString();
                                        ofrmWBSlevelSearch.ShowDialog();
                                        // On OK, sTasklevel and iTaskId are written without an
                                        // empty check. A cancel leaves the row as it was but still
                                        // runs the steps after the switch.
                                        if (ofrmWBSlevelSearch.DialogResult == DialogResult.OK)
                                        {
                                            dr["PROPERTY_VALUE"] = ofrmWBSlevelSearch.sTasklevel;
                                            dr["PROPERTY_KEY_VALUE"] = ofrmWBSlevelSearch.iTaskId;
                                        }
                                    }
                                }
                                break;
                            case 8:
                                // Folder type 8 offers only the user picker, for CREATED_BY and
                                // APPROVED_BY as well as display-style names with spaces such as
                                // 'Rejected By'. Any other field name changes nothing.
                                if (sFieldName == "CREATED_BY" || sFieldName == "APPROVED_BY"
                                        || sFieldName == "RELEASED_BY" || sFieldName == "Rejected By"
                                        || sFieldName == "Revised By" || sFieldName == "Last Edited By"
                                        || sFieldName == "Completed By")
                                {
                                    oSearch.bFromPersonalFolder = true;
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // The multi user form and its 25-user limit behave as in
                                        // the other folder types.
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Single user pick through the shared search object; the
                                        // first row's LOGIN_NAME and USER_ID are stored.
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            case 2:
                                // Folder type 2 offers ORDER genealogy, a user picker for
                                // upper-case underscore names such as REVISED_BY, and part types.
                                if (sFieldName == "GENEALOGY_STRING")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        // Multi-select genealogy in this folder type works on
                                        // ORDER objects.
                                        frm.iObject = (int)Shared.Enumerators.Objects.ORDER;
                                        frm.ShowDialog();
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;
                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.bShowAllGen = true;
                                        // The single genealogy search passes ORDER too, and fills
                                        // the shared form fields by ref.
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.ORDER, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "CREATED_BY" || sFieldName == "APPROVED_BY"
                                    || sFieldName == "REVISED_BY" || sFieldName == "RELEASED_BY"
                                    || sFieldName == "REJECTED_BY" || sFieldName == "LAST_EDITED_BY")
                                {
                                    // These names are the underscore forms, unlike the spaced
                                    // names in folder type 8. The match is exact, so 'Revised By'
                                    // would not reach this branch.
                                    oSearch.bFromPersonalFolder = true;
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Login names are joined in row order; ids are joined
                                            // only if the USER_ID column is present.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Single user pick. Its result is stored as in the other
                                        // user branches.
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "PART_TYPE_CODE")
                                {
                                    // Part types come from GetPartType with no return code or
                                    // dialog result tested. The first row's PART_TYPE_CODE becomes
                                    // the display value, and an empty result clears both columns.
                                    // There is no multi-select variant, so operators 13 and 14 act
                                    // like any other here.
                                    oSearch.GetPartType(ref ods);
                                    if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                    {
                                        dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["PART_TYPE_CODE"].ToString();
                                    }
                                    else
                                    {
                                        dr["PROPERTY_VALUE"] = string.Empty;
                                        dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                    }
                                }
                                break;
                            case 6:
                                // Folder type 6 offers TRANSMITTAL genealogy, orders, project
                                // managers and customer names.
                                if (sFieldName == "GENEALOGY_STRING")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        // The genealogy form works on TRANSMITTAL objects in this
                                        // folder type.
                                        frm.iObject = (int)Shared.Enumerators.Objects.TRANSMITTAL;
                                        frm.ShowDialog();
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;
                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.bShowAllGen = true;
                                        // The single genealogy search also passes TRANSMITTAL.
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.TRANSMITTAL, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORDER_NO")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // Orders are picked and stored exactly as in the earlier
                                        // folder types.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, dr["PROPERTY_KEY_VALUE"].ToString(), true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_NO")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, "", false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "PROJECT_MANAGER")
                                {
                                    // Project managers come from Get_PE on the shared search
                                    // object, with the same multi flags that Get_Customer uses.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        oSearch.bForMultySearch = true;
                                        oSearch.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // A failing return code raises its message, and a non-OK
                                        // dialog leaves the row unchanged.
                                        iRetVal = oSearch.Get_PE(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // The result has LOGIN_NAME and, when present, USER_ID
                                            // columns, which are joined just like the user
                                            // picker's.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // The single Get_PE pick stores the first row's LOGIN_NAME
                                        // as the display value.
                                        iRetVal = oSearch.Get_PE(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "NAME")
                                {
                                    // NAME is filled from the customer search with the multi flags
                                    // set on the shared object.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        oSearch.bForMultySearch = true;
                                        oSearch.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        iRetVal = oSearch.Get_Customer(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;

                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // NAME gives the display list and ORIGIN_ID the id
                                            // list, in row order.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // Single customer pick. The first row's NAME and ORIGIN_ID
                                        // are stored, the id as text.
                                        iRetVal = oSearch.Get_Customer(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["NAME"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORIGIN_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            case 5:
                                // Folder type 5 offers customer names, orders, order types,
                                // project managers and TRANSMITTAL genealogy.
                                if (sFieldName == "NAME")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        oSearch.bForMultySearch = true;
                                        oSearch.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // The multi flags go on the shared search object before
                                        // Get_Customer reads them.
                                        iRetVal = oSearch.Get_Customer(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;

                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Names Q and R with ids 3 and 5 give 'Q,R' and '3,5'.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_Customer(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["NAME"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORIGIN_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORDER_NO")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // Orders follow the same pattern as elsewhere, with the
                                        // current ids passed as the fourth argument.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, dr["PROPERTY_KEY_VALUE"].ToString(), true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_NO")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, "", false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORDER_TYPE_DESC")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // Get_OrderType receives the row's key list through
                                        // sKeyValue by ref, so sKeyValue may come back changed. It
                                        // is overwritten below with the joined ORDER_TYPE_ID list
                                        // before being stored.
                                        sKeyValue = string.Empty;
                                        sKeyValue = dr["PROPERTY_KEY_VALUE"].ToString();
                                        iRetVal = oSearch.Get_OrderType(ref ods, ref sKeyValue, ref sRetMessage, true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // ORDER_TYPE_DESC texts and ORDER_TYPE_ID values are
                                            // joined in row order, under the 25-item limit.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_TYPE_DESC")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_TYPE_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // The single order-type overload takes only ods and the
                                        // message. The first row's ORDER_TYPE_DESC becomes the
                                        // display value.
                                        iRetVal = oSearch.Get_OrderType(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_TYPE_DESC"].ToString();
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "PROJECT_MANAGER")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        oSearch.bForMultySearch = true;
                                        oSearch.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // Project managers in folder type 5 behave exactly as in
                                        // folder type 6.
                                        iRetVal = oSearch.Get_PE(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_PE(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GENEALOGY_STRING")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        // The genealogy form works on TRANSMITTAL objects here as
                                        // well.
                                        frm.iObject = (int)Shared.Enumerators.Objects.TRANSMITTAL;
                                        frm.ShowDialog();
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;
                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.bShowAllGen = true;
                                        // The single genealogy search passes TRANSMITTAL and fills
                                        // iGenoKey, sGenealogyString and oDtGenealogy by ref.
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.TRANSMITTAL, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            case 3:
                                // Folder type 3 compares upper-cased field names, so
                                // 'category_descr' or 'Raised_By' match as well.
                                if (sFieldName.ToUpper() == "CATEGORY_DESCR")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string sCategoryDesc = string.Empty;
                                        int iCategoryId = -1;
                                        // Get_CRCategory runs on a separate search object with the
                                        // multi flags and the row's key list. Its result is read
                                        // afterwards from oDsCRcategory, not from a ref DataSet.
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        oSearch2.bForMultySearch = true;
                                        oSearch2.sSelectedCodesIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        oSearch2.Get_CRCategory(ref iCategoryId, ref sCategoryDesc, ref sRetMessage);
                                        // A non-OK dialog leaves the row unchanged; the call's own
                                        // result is not otherwise tested on this path.
                                        if (oSearch2.DialogResult != DialogResult.OK) return;
                                        ods = oSearch2.oDsCRcategory;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            DataRow[] drHoldData = null;
                                            // Rows count as chosen when ICHK equals 1. If the
                                            // table has rows but none are checked, the row keeps
                                            // its old value and key.
                                            drHoldData = ods.Tables[0].Select("ICHK=1");
                                            if (drHoldData != null && drHoldData.Length > 0)
                                            {
                                                // The 25-item limit counts only the checked
                                                // categories.
                                                if (drHoldData.Length > 25)
                                                {
                                                    MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    return;
                                                }
                                                // CATEGORY_DESCR and CATEGORY_ID values are joined
                                                // from the checked rows in table order.
                                                sValue = string.Join(",", drHoldData.Select(e1 => e1.Field<string>("CATEGORY_DESCR")));
                                                dr["PROPERTY_VALUE"] = sValue;
                                                sKeyValue = string.Join(",", drHoldData.Select(e1 => e1.Field<int>("CATEGORY_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        string sCategoryDesc = string.Empty;
                                        int iCategoryId = -1;
                                        // For a single category the description and id come back
                                        // through ref arguments; the id starts at -1.
                                        Search.CommomSearch oSearch2 = new Search.CommomSearch(ref oTools);
                                        oSearch2.Get_CRCategory(ref iCategoryId, ref sCategoryDesc, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch2.DialogResult != DialogResult.OK) return;
                                        // The description is written whenever it is not null, even
                                        // if it is still empty. The id is written only when it
                                        // differs from -1, so an id left at -1 keeps the old key.
                                        if (sCategoryDesc != null) dr["PROPERTY_VALUE"] = sCategoryDesc;
                                        if (iCategoryId != -1) dr["PROPERTY_KEY_VALUE"] = iCategoryId;
                                    }
                                }
                                else if (sFieldName.ToUpper() == "RAISED_BY" || sFieldName.ToUpper() == "SENT_TO")
                                {
                                    // RAISED_BY and SENT_TO share the user picker here, matched
                                    // after upper-casing.
                                    oSearch.bFromPersonalFolder = true;
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            case 4:
                                // Folder type 4 has only the RAISED_BY and SENT_TO user picker,
                                // matched after upper-casing. Any other field changes nothing.
                                if (sFieldName.ToUpper() == "RAISED_BY" || sFieldName.ToUpper() == "SENT_TO")
                                {
                                    oSearch.bFromPersonalFolder = true;
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // The single user pick stores the first row's LOGIN_NAME
                                        // and, if the column exists, its USER_ID.
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            case 13:
                                // Folder type 13 offers users for CREATED_BY, RELEASED_BY and
                                // USER_ID, orders, PAD_DOC genealogy, life-cycle statuses and
                                // transaction types displayed by TRANS_DESC.
                                if (sFieldName == "CREATED_BY" || sFieldName == "RELEASED_BY" || sFieldName == "USER_ID")
                                {
                                    oSearch.bFromPersonalFolder = true;
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORDER_NO")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // Orders are picked and stored exactly as in the other
                                        // folder types.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, dr["PROPERTY_KEY_VALUE"].ToString(), true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_NO")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, "", false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "GENEALOGY_STRING")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string iRet = string.Empty;
                                        string sGenoString = string.Empty;
                                        string sSelCode = string.Empty;
                                        iRet = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // The genealogy form in this folder type works on PAD_DOC
                                        // objects, as in folder type 0.
                                        frmDocGenealogy frm = new frmDocGenealogy(ref oTools, ref iRet, ref sGenoString, -1, false);
                                        frm.iObject = (int)Shared.Enumerators.Objects.PAD_DOC;
                                        frm.ShowDialog();
                                        iRet = frm.sGeno.ToString().Replace("'", "");
                                        sGenoString = frm.sDocLevels;
                                        sSelCode = frm.sDocDisplayStyle;
                                        if (frm.GetFormResult == false)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_KEY_VALUE"] = iRet;
                                            dr["PROPERTY_VALUE"] = sSelCode;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.bShowAllGen = true;
                                        // The single genealogy search passes PAD_DOC too.
                                        iRetVal = oSearch.Get_Genealogy(Shared.Enumerators.Objects.PAD_DOC, false, ref iGenoKey, ref sGenealogyString, ref oDtGenealogy, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (oDtGenealogy != null && oDtGenealogy.Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = oDtGenealogy.Rows[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = iGenoKey.ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "LCS_CODE")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string temp = string.Empty;
                                        string sSelLCSIDs = string.Empty;
                                        // The life-cycle status search is seeded with the
                                        // #ENT#-separated code list held in the key column.
                                        oSearch.iCalledFromDocSearch = 1;
                                        oSearch.sSelectedCodes = dr["PROPERTY_KEY_VALUE"].ToString();
                                        iRetVal = oSearch.Get_LifeCycleStatus(-1, 1, -1, ref ods, ref sRetMessage, true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }

                                            temp = string.Empty;
                                            sSelLCSIDs = string.Empty;
                                            // The same hand-built key is used as in folder type 0:
                                            // trimmed codes joined with #ENT#, so codes 'A' and
                                            // 'B' give 'A#ENT#B'.
                                            for (int irow = 0; irow < ods.Tables[0].Rows.Count; irow++)
                                            {
                                                if (temp.Length > 0)
                                                {
                                                    temp += "#ENT#";
                                                }
                                                if (sSelLCSIDs.Length > 0)
                                                {
                                                    sSelLCSIDs += ",";
                                                }
                                                temp += ods.Tables[0].Rows[irow]["STATUS_CODE"].ToString().Trim();
                                                sSelLCSIDs += ods.Tables[0].Rows[irow]["STATUS_CODE"].ToString().Trim();
                                            }
                                            // The display list joins the untrimmed codes with
                                            // commas, so leading or trailing spaces survive in the
                                            // shown value.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("STATUS_CODE")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            dr["PROPERTY_KEY_VALUE"] = temp;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_LifeCycleStatus(-1, 1, -1, ref ods, ref sRetMessage, false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["STATUS_CODE"].ToString();
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "TRANS_DESC")
                                {
                                    // This uses the same transaction-type search as
                                    // TRANS_TYPE_CODE_FOR_USER in folder type 0, but TRANS_DESC is
                                    // displayed instead of TRANS_CODE. The ids still come from
                                    // TRANS_TYPE_ID.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        string sExpression = string.Empty;
                                        oSearch.Category = 0;
                                        oSearch.bFromPersonalFolder = true;
                                        sExpression = dr["PROPERTY_KEY_VALUE"].ToString();
                                        // The row's key list goes in through sExpression by ref,
                                        // with the same true and "-2" arguments as the other multi
                                        // call.
                                        iRetVal = oSearch.Get_TransType(ref ods, ref sExpression, ref sRetMessage, true, "-2");
                                        if (iRetVal != 1 && sRetMessage != string.Empty)
                                        {
                                            throw (new Exception(sRetMessage));
                                        }
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // TRANS_DESC texts and TRANS_TYPE_ID values are joined
                                            // in row order, under the 25-item limit.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("TRANS_DESC")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("TRANS_TYPE_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        oSearch.Category = 0;
                                        oSearch.bFromPersonalFolder = true;
                                        // The single overload returns rows whose first TRANS_DESC
                                        // becomes the display value.
                                        iRetVal = oSearch.Get_TransType(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty)
                                        {
                                            throw (new Exception(sRetMessage));
                                        }
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["TRANS_DESC"].ToString();
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            case 39:
                                // Folder type 39's user fields include a lower-case 'Cc' and
                                // LOGIN_NAME. The match is exact, so 'CC' would not reach this
                                // branch.
                                if (sFieldName == "CREATED_BY" || sFieldName == "COMPLETED_BY" || sFieldName == "Cc" || sFieldName == "LOGIN_NAME")
                                {
                                    oSearch.bFromPersonalFolder = true;
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        using (Search.frmSearchUsers oFrmSearchUsers = new Search.frmSearchUsers(ref oTools))
                                        {
                                            oFrmSearchUsers.bForMultySelect = true;
                                            oFrmSearchUsers.sSelectedLoginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                            oFrmSearchUsers.ShowDialog();
                                            if (oFrmSearchUsers.DialogResult != DialogResult.OK) return;
                                            ods = oFrmSearchUsers.oDsSelected.Copy();
                                        }
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("LOGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("USER_ID")));
                                                dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_GroupUsers(ref ods, ref sRetMessage);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["LOGIN_NAME"].ToString();
                                            if (ods.Tables[0].Columns.Contains("USER_ID"))
                                            {
                                                dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["USER_ID"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "ORDER_NO")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // Orders are picked and stored exactly as in the other
                                        // folder types.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, dr["PROPERTY_KEY_VALUE"].ToString(), true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_NO")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, "", false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                else if (sFieldName == "DISPLN_CODE")
                                {
                                    // DISPLN_CODE rows are filled from the origin form. They show
                                    // ORIGIN_NAME values and store ORIGIN_ID ids.
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools);
                                        oFrmSelectOrigin.bIsMultySelect = true;
                                        string sOriginCode = string.Empty;
                                        int iOriginType = 0;
                                        int iOriginID = 0;
                                        // The multi form is seeded through sSelOriginIDs with the
                                        // row's key list.
                                        oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        oFrmSelectOrigin.ShowDialog();
                                        if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                        iOriginType = oFrmSelectOrigin.iOriginType;
                                        sOriginCode = oFrmSelectOrigin.sOriginName;
                                        iOriginID = oFrmSelectOrigin.iOriginID;
                                        ods = oFrmSelectOrigin.oDsSelected.Copy();
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            // Names and ids are joined in row order, under the
                                            // 25-item limit.
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORIGIN_NAME")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORIGIN_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        Search.frmSelectOrigin oFrmSelectOrigin = new Search.frmSelectOrigin(ref oTools);
                                        string sOriginCode = string.Empty;
                                        int iOriginType = 0;
                                        int iOriginID = 0;
                                        oFrmSelectOrigin.sSelOriginIDs = dr["PROPERTY_KEY_VALUE"].ToString();
                                        oFrmSelectOrigin.ShowDialog();
                                        if (oFrmSelectOrigin.DialogResult != DialogResult.OK) return;
                                        iOriginType = oFrmSelectOrigin.iOriginType;
                                        sOriginCode = oFrmSelectOrigin.sOriginName;
                                        iOriginID = oFrmSelectOrigin.iOriginID;
                                        // For a single pick the name read from sOriginName must be
                                        // non-blank and the origin type at least 0. Otherwise the
                                        // row is cleared.
                                        if (iOriginType >= 0 && sOriginCode.Trim().Length > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = sOriginCode;
                                            dr["PROPERTY_KEY_VALUE"] = iOriginID;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            case 30:
                                // Folder type 30, which is also used when iFolderType is -1,
                                // offers only the order picker.
                                if (sFieldName == "ORDER_NO")
                                {
                                    if (iOperator == 13 || iOperator == 14)
                                    {
                                        // The multi order pick passes the current ids and joins
                                        // ORDER_NO and ORDER_ID. A single pick stores the first
                                        // row's number and id.
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, dr["PROPERTY_KEY_VALUE"].ToString(), true);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            if (ods.Tables[0].Rows.Count > 25)
                                            {
                                                MessageBox.Show("Property values cannot exceed 25.", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }
                                            sValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<string>("ORDER_NO")));
                                            dr["PROPERTY_VALUE"] = sValue;
                                            sKeyValue = String.Join(",", ods.Tables[0].AsEnumerable().Select(r => r.Field<int>("ORDER_ID")));
                                            dr["PROPERTY_KEY_VALUE"] = sKeyValue;
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        iRetVal = oSearch.Get_Order(ref ods, false, ref sRetMessage, "", false);
                                        if (iRetVal != 1 && sRetMessage != string.Empty) throw (new Exception(sRetMessage));
                                        if (oSearch.DialogResult != DialogResult.OK) return;
                                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                        {
                                            dr["PROPERTY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                            dr["PROPERTY_KEY_VALUE"] = ods.Tables[0].Rows[0]["ORDER_ID"].ToString();
                                        }
                                        else
                                        {
                                            dr["PROPERTY_VALUE"] = string.Empty;
                                            dr["PROPERTY_KEY_VALUE"] = string.Empty;
                                        }
                                    }
                                }
                                break;
                            // Any other folder type has no pickers. The click still runs the
                            // editor sync and may lock the column if the row already holds ids.
                            default:
                                break;
                        }

                        // Reached only when no branch returned early. The open editor gets the
                        // row's current display text, including for rows the switch did not
                        // change.
                        if (oGridView != null && oGridView.ActiveEditor != null) oGridView.ActiveEditor.Text = dr["PROPERTY_VALUE"].ToString();
                        // The test looks at the row's key after whichever branch ran. A branch
                        // that stored ids therefore locks the column, while one that cleared the
                        // key leaves the lock as it was, since this step never unlocks.
                        if (dr["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                        {
                            // ReadOnly is a setting of the grid column, not of this row. Once any
                            // row gets a key, the PROPERTY_VALUE cell becomes read-only in every
                            // row. It stays that way until the clear button runs on a row whose
                            // field is not PARENT_ALRARO_LEVEL.
                            gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                // Logging has its own try with an empty catch, so a failure while logging cannot
                // stop the message box below.
                try
                {
                    // The log entry carries the full exception text, its message, this method's
                    // name taken by reflection, the form's Name and the namespace of its runtime
                    // type.
                    oTools.ErrorLog(oEx.ToString(), oEx.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                {
                }
                // The message is shown with the application name as caption, and only when it is
                // not blank. Writes made before the throw stay on the row, for example a new
                // PROPERTY_VALUE whose id join then threw.
                if (oEx.Message.ToString().Trim().Length > 0) MessageBox.Show(oEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

    }
}

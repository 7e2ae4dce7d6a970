/*
 * Handles the folder-type and rule-source part of the smart-folder dialog: picking an object type,
 * switching between system/custom, manual and genealogy rule modes, and filling the criteria
 * grid's dropdowns. btnFolderType_Click gets the type and subtype from a child dialog, stores them
 * in form fields, and calls FolderTypeSelected. FolderTypeSelected enables the radio buttons that
 * suit that type and calls GettingPFProperties. GettingPFProperties loads bracket rows with a
 * local query and the property list from a web API POST into the grid's repository editors.
 * btnBrowse_Click either runs CreateFromGenealogy, which builds the selected genealogy subtree
 * into oDsGenealogyFolder, or opens the system-criteria dialog and keeps the chosen rule id in
 * txtGenoOrRule.Tag. The handlers share iFolderType, iFolderSubType, iSysCriteriaID, iRuleType and
 * txtGenoOrRule.Tag, and each one logs any exception through oTools.ErrorLog and then shows its
 * message.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;
using Shared;
using Nucleus_GateWay;
using System.Collections.Generic;
using AutoVue;
using System.IO;
namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
        /// <summary>
        /// Runs when the system/custom rule radio button changes, and FolderTypeSelected also calls
        /// it directly with null arguments. It does nothing unless the button is now checked and a
        /// folder type has been chosen. A negative iFolderType, such as the -1 FolderTypeSelected
        /// tests for, counts as no type.
        /// </summary>
        private void rbSysCusRule_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbSysCusRule.Checked && iFolderType >= 0)
                {
                    // Only the pairing of an ApproverUnMappedUsers folder with the CONTENT_MANAGER
                    // system keeps the grid and the criteria buttons usable in system-rule mode.
                    // Every other type locks the grid, so its criteria come from the picked rule.
                    if (iFolderType == (int)Shared.Enumerators.SmartFolders.ApproverUnMappedUsers && iSystemId == (int)Enumerators.SystemGroups.CONTENT_MANAGER)
                    {
                        gvRuleDetails.OptionsBehavior.Editable = true;
                        btnAddCriteria.Enabled = true;
                        btnInsertCriteria.Enabled = true;
                        btnDeleteCriteria.Enabled = true;
                        btnCopyRuleFrom.Enabled = true;
                    }
                    else
                    {
                        gvRuleDetails.OptionsBehavior.Editable = false;
                        btnAddCriteria.Enabled = false;
                        btnInsertCriteria.Enabled = false;
                        btnDeleteCriteria.Enabled = false;
                        btnCopyRuleFrom.Enabled = false;
                        // Switching into system-rule mode throws away any rule picked earlier. The
                        // text box shows the rule's name and its Tag holds the rule id (set in
                        // btnBrowse_Click), so both are reset after LoadCriteriaDataset runs.
                        LoadCriteriaDataset();
                        txtGenoOrRule.Tag = null;
                        txtGenoOrRule.Clear();

                        // The rule picker (label, text box, browse and clear) appears only for
                        // Documents or Parts folders that have no subtype (iFolderSubType zero or
                        // below). For every other type it is hidden, so no system rule can be
                        // browsed for them.
                        if ((iFolderType == (int)Shared.Enumerators.SmartFolders.Documents || iFolderType == (int)Shared.Enumerators.SmartFolders.Parts) && iFolderSubType <= 0)
                        {
                            lblGenoOrRule.Visible = true;
                            txtGenoOrRule.Visible = true;
                            btnBrowse.Visible = true;
                            btnClear.Visible = true;
                            gvRuleDetails.OptionsBehavior.Editable = false;
                        }
                        else
                        {
                            lblGenoOrRule.Visible = false;
                            txtGenoOrRule.Visible = false;
                            btnBrowse.Visible = false;
                            btnClear.Visible = false;
                        }
                    }

                    // Runs after both branches. As a result, btnCopyRuleFrom ends up disabled even
                    // in the ApproverUnMappedUsers case above. The label is shared with genealogy
                    // mode, which is why its text is reset here.
                    txtFolderName.Enabled = true;
                    lblGenoOrRule.Text = "System/Custom Rule :";
                    btnCopyRuleFrom.Enabled = false;
                }
            }
            catch (Exception exc)
            {
                // A failure while logging is swallowed, so the warning below is still shown to the
                // user.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                // The warning box appears only when the exception message is not blank after
                // trimming.
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Manual mode: the grid and all four criteria buttons are turned on, the rule picker is
        /// hidden, and any picked rule or genealogy string is cleared. The property dropdown is
        /// then rebuilt for the current type. Because rbSysCusRule is no longer checked, that
        /// reload never sends SYS_CRITERIA_ID.
        /// </summary>
        private void rbManualRule_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbManualRule.Checked && iFolderType >= 0)
                {
                    gvRuleDetails.OptionsBehavior.Editable = true;
                    btnAddCriteria.Enabled = true;
                    btnInsertCriteria.Enabled = true;
                    btnDeleteCriteria.Enabled = true;
                    btnCopyRuleFrom.Enabled = true;
                    txtFolderName.Enabled = true;
                    lblGenoOrRule.Visible = false;
                    txtGenoOrRule.Visible = false;
                    btnBrowse.Visible = false;
                    btnClear.Visible = false;
                    LoadCriteriaDataset();
                    txtGenoOrRule.Tag = null;
                    txtGenoOrRule.Clear();
                    // GettingPFProperties builds its request from the form fields iFolderType and
                    // iFolderSubType, which are the same values passed here.
                    GettingPFProperties(iFolderType, iFolderSubType);
                }
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens frmAddExplorerFolder modally with the parent folder's id, type and subtype, plus
        /// whether genealogy mode is checked. On Cancel it only sets bIsCancel and leaves every
        /// type field and the criteria rows unchanged.
        /// </summary>
        private void btnFolderType_Click(object sender, EventArgs e)
        {
            bool bCreateFromGeno = false;
            try
            {
                if (rbCreatefromGenealogy.Checked)
                    bCreateFromGeno = true;
                frmAddExplorerFolder oAddExplorerFolder = new frmAddExplorerFolder(ref oTools, iParentFolderId, iParentFolderType, iParentFolderSubType, bCreateFromGeno);
                oAddExplorerFolder.BringToFront();
                if (oAddExplorerFolder.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    bIsCancel = true;
                    return;
                }
                // Criteria rows are cleared only when the returned type differs from the current
                // one. For example, choosing Parts again while Parts is set keeps the entered
                // rows, while moving from Parts to Documents empties the table.
                if (iFolderType != oAddExplorerFolder.NewObjectType)
                    oDsCriteria.Tables[0].Rows.Clear();
                sObjectString = oAddExplorerFolder.NewObjectString;
                iFolderType = oAddExplorerFolder.NewObjectType;
                iFolderSubType = oAddExplorerFolder.NewObjectSubType;
                // iSysCriteriaID is reset to 0 for every type except Parts and Documents, so
                // GettingPFProperties will not send SYS_CRITERIA_ID for them. Parts and Documents
                // keep whatever id an earlier browse stored.
                if (iFolderType != (int)Shared.Enumerators.SmartFolders.Parts && iFolderType != (int)Shared.Enumerators.SmartFolders.Documents)
                    iSysCriteriaID = 0;

                txtFolderType.Text = sObjectString;
                // This call must come after the fields are updated, because FolderTypeSelected and
                // GettingPFProperties read iFolderType and iFolderSubType rather than the dialog.
                FolderTypeSelected();
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Sets which rule sources the chosen type allows, then reloads the property list. Both
        /// radio buttons are first enabled, and the type checks below may disable them again.
        /// </summary>
        private void FolderTypeSelected()
        {
            try
            {
                rbSysCusRule.Enabled = true;
                rbCreatefromGenealogy.Enabled = true;
                // When system rule is checked, or no type is chosen (-1), the manual criteria
                // buttons are turned off and the system-rule handler runs directly. That handler
                // does nothing when iFolderType is -1.
                if (rbSysCusRule.Checked || iFolderType == -1)
                {
                    btnCopyRuleFrom.Enabled = false;
                    btnAddCriteria.Enabled = false;
                    btnInsertCriteria.Enabled = false;
                    btnDeleteCriteria.Enabled = false;
                    rbSysCusRule_CheckedChanged(null, null);
                }
                else
                {
                    btnCopyRuleFrom.Enabled = true;
                    btnAddCriteria.Enabled = true;
                    btnInsertCriteria.Enabled = true;
                    btnDeleteCriteria.Enabled = true;
                }
                // The property list is loaded before the radio buttons are adjusted. If
                // rbManualRule_CheckedChanged is attached to rbManualRule's event, setting Checked
                // below to a new value runs it, which reloads the properties a second time.
                GettingPFProperties(iFolderType, iFolderSubType);
                // Genealogy, Parts, Documents and Files types with no subtype allow all three rule
                // sources. A positive subtype forces manual rule and disables the other two
                // options.
                if (iFolderType == (int)Enumerators.SmartFolders.Genealogy || iFolderType == (int)Enumerators.SmartFolders.Parts ||
                    iFolderType == (int)Enumerators.SmartFolders.Documents || iFolderType == (int)Enumerators.SmartFolders.Files)
                {
                    if (iFolderSubType <= 0)
                    {
                        rbSysCusRule.Enabled = true;
                        rbCreatefromGenealogy.Enabled = true;
                        // The genealogy picker controls are enabled only if genealogy mode was
                        // already checked. Otherwise they keep their current state.
                        if (rbCreatefromGenealogy.Checked)
                        {
                            txtGenoOrRule.Enabled = true;
                            btnBrowse.Enabled = true;
                            btnClear.Enabled = true;
                        }
                    }
                    else
                    {
                        rbSysCusRule.Enabled = false;
                        rbManualRule.Checked = true;
                        rbCreatefromGenealogy.Enabled = false;
                        if (rbCreatefromGenealogy.Checked)
                        {
                            txtGenoOrRule.Enabled = false;
                            btnBrowse.Enabled = false;
                            btnClear.Enabled = false;
                        }
                    }
                }
                else
                {
                    // Every other folder type is limited to manual rules: the button is checked
                    // and both other sources are disabled.
                    rbManualRule.Checked = true;
                    rbCreatefromGenealogy.Enabled = false;
                    rbSysCusRule.Enabled = false;
                    if (rbCreatefromGenealogy.Checked)
                    {
                        txtGenoOrRule.Enabled = false;
                        btnBrowse.Enabled = false;
                        btnClear.Enabled = false;
                    }
                }
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Function to get Custom Properties available for a perticular object 
        /// </summary>
        private void GettingPFProperties(int iFldrType, int iFldrSubType)
        {
            // iLoadSelected receives FillCustomProp's return value at the end of the method.
            int iLoadSelected = -1;
            string sErrorMessage = string.Empty;
            cWebAPI oWebAPI = new cWebAPI(ref oTools);
            DataSet oDsBrackets = new DataSet();
            DataRow[] oDrBracketList = null, oDrCloseBracketList = null;
            Nucleus_GateWay.Utilities.ObjectProperty oObjMQProperty = null;
            try
            {
                string[] sArrQuery = new string[1];
                // The query unions a placeholder row (id -1, empty bracket text, null open flag)
                // with every row of PERSONAL_FOLDER_BRACKETS. This gives both bracket dropdowns an
                // empty first choice.
                sArrQuery[0] = "*, SELECT '-1' BRACKET_ID, '' as BRACKET,Null as  IS_OPEN_BRACKET FROM PERSONAL_FOLDER_BRACKETS UNION  SELECT BRACKET_ID,BRACKET,IS_OPEN_BRACKET FROM PERSONAL_FOLDER_BRACKETS ";
                oTools.GetData(oTools.Native, sArrQuery, ref oDsBrackets, ref sErrorMessage);
                if (oDsBrackets != null && oDsBrackets.Tables.Count > 0 && oDsBrackets.Tables[0].Rows.Count > 0)
                {
                    oDrBracketList = null;
                    // The open-bracket list takes rows flagged 1 plus the placeholder. The
                    // placeholder's null flag matches neither flag test, so only the BRACKET_ID =
                    // -1 term selects it, and it appears in both lists.
                    oDrBracketList = oDsBrackets.Tables[0].Select("IS_OPEN_BRACKET = 1 OR BRACKET_ID = -1");
                    if (oDrBracketList != null && oDrBracketList.Length > 0)
                    {
                        // Items are cleared only when matching rows were found. An empty or failed
                        // query therefore leaves the previous dropdown contents in place.
                        rpiOpenBracket.Items.Clear();
                        for (int i = 0; i < oDrBracketList.Length; i++)
                        {
                            rpiOpenBracket.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem(oDrBracketList[i]["BRACKET"].ToString()));
                        }
                    }

                    oDrCloseBracketList = null;
                    oDrCloseBracketList = oDsBrackets.Tables[0].Select("IS_OPEN_BRACKET = 0  OR BRACKET_ID = -1");
                    if (oDrCloseBracketList != null && oDrCloseBracketList.Length > 0)
                    {
                        rpiCloseBracket.Items.Clear();
                        for (int i = 0; i < oDrCloseBracketList.Length; i++)
                        {
                            rpiCloseBracket.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem(oDrCloseBracketList[i]["BRACKET"].ToString()));
                        }
                    }
                }
                // Registers both bracket editors in the grid's repository so grid columns can use
                // them as cell editors.
                grdRuleDetails.RepositoryItems.Add(rpiOpenBracket);
                grdRuleDetails.RepositoryItems.Add(rpiCloseBracket);
                Nucleus_GateWay.Utilities.DataRequest oDataRequest = new Nucleus_GateWay.Utilities.DataRequest();
                Nucleus_GateWay.Utilities.DataResponse oDataResponse = new Nucleus_GateWay.Utilities.DataResponse();
                string message = string.Empty;
                // The request carries the session token and an OBJECT_TYPE property. The AllTasks
                // folder type is sent as -1, and every other type is sent as its own value.
                oDataRequest.Token = oTools.sToken;
                oDataRequest.objectProperties = new List<Nucleus_GateWay.Utilities.ObjectProperty>();
                oObjMQProperty = new Nucleus_GateWay.Utilities.ObjectProperty();
                oObjMQProperty.PROPERTY = "OBJECT_TYPE";
                if (iFolderType == (int)Shared.Enumerators.SmartFolders.AllTasks)
                    oObjMQProperty.PROPERTY_VALUE = -1;
                else
                    oObjMQProperty.PROPERTY_VALUE = iFolderType;
                oDataRequest.objectProperties.Add(oObjMQProperty);
                // OBJECT_SUB_TYPE is added only for a positive subtype, so zero or negative
                // subtypes send the type alone.
                if (iFolderSubType > 0)
                {
                    oObjMQProperty = new Nucleus_GateWay.Utilities.ObjectProperty();
                    oObjMQProperty.PROPERTY = "OBJECT_SUB_TYPE";
                    oObjMQProperty.PROPERTY_VALUE = iFolderSubType;
                    oDataRequest.objectProperties.Add(oObjMQProperty);
                }

                // SYS_CRITERIA_ID is sent only in system-rule mode with a positive id.
                // btnBrowse_Click sets that id for Parts with PendingTasks or Documents with
                // AllTasks.
                if (iSysCriteriaID > 0 && rbSysCusRule.Checked)
                {
                    oObjMQProperty = new Nucleus_GateWay.Utilities.ObjectProperty();
                    oObjMQProperty.PROPERTY = "SYS_CRITERIA_ID";
                    oObjMQProperty.PROPERTY_VALUE = iSysCriteriaID;
                    oDataRequest.objectProperties.Add(oObjMQProperty);
                }

                oDataResponse = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderCriteria", oDataRequest);

                // An empty token in the response triggers oTools.Relogin. On a result of 1 the
                // same request is sent once more with the new token. Any other result keeps the
                // first response.
                if (oDataResponse != null && oDataResponse.Token.ToString().Length == 0)
                {
                    string sErr = string.Empty;
                    int relogin = 0;
                    relogin = oTools.Relogin(ref sErr);
                    if (relogin == 1)
                    {
                        oDataRequest.Token = oTools.sToken;
                        oDataResponse = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderCriteria", oDataRequest);
                    }
                }

                // ProcessStatus 1 on the first process detail means success, and the returned
                // DataList becomes the form's oDsProperties dataset.
                if (oDataResponse.ProcessDetails[0].ProcessStatus == 1)
                {
                    oDsProperties = oWebAPI.ConvertDataListToDataSet(oDataResponse.DataList);
                }
                else if (oDataResponse != null && oDataResponse.ProcessDetails != null && oDataResponse.ProcessDetails.Count > 0)
                {
                    List<Nucleus_GateWay.Utilities.ProcessDetail> failedProcesses = oDataResponse.ProcessDetails.Where(x => x.ProcessStatus != 1).ToList();
                    // On failure, the first error message of the first detail is thrown and
                    // reaches the catch below, which logs and shows it. A failure without a
                    // message leaves oDsProperties as it was, and the list below is rebuilt from
                    // those earlier rows.
                    if (oDataResponse.ProcessDetails[0].ErrorDetails != null && oDataResponse.ProcessDetails[0].ErrorDetails.Count > 0 && !string.IsNullOrWhiteSpace(oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                    {
                        sErrorMessage = oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                        throw new Exception(oDataResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                    }
                }

                // Each property row becomes a dropdown item whose text is DISPLAY_FIELD_NAME and
                // whose value is PF_PROPERTY_ID, with image index -1 (no image).
                if (oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0)
                {
                    rpProperties.Items.Clear();
                    for (int i = 0; i < oDsProperties.Tables[0].Rows.Count; i++)
                    {
                        rpProperties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(oDsProperties.Tables[0].Rows[i]["DISPLAY_FIELD_NAME"].ToString(),
                            oDsProperties.Tables[0].Rows[i]["PF_PROPERTY_ID"].ToString(), -1));
                    }
                    grdRuleDetails.RepositoryItems.Add(rpProperties);
                    // AcceptChanges marks the criteria rows unchanged, and PostEditor then commits
                    // any value still open in the grid's active cell editor.
                    oDsCriteria.AcceptChanges();
                    grdRuleDetails.MainView.PostEditor();
                }
                // FillCustomProp runs whether or not properties were found, and it receives the
                // current folder type.
                iLoadSelected = FillCustomProp(iFolderType, ref sErrorMessage);
            }
            catch (Exception exc)
            {
                // Exceptions here include the one thrown above for a failed web API response, so
                // that server message becomes the warning text.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// This function is to fetch genealogy view setting and fetch genealogy view as per the settings.
        /// </summary>
        private void CreateFromGenealogy()
        {
            // bShowAllGen is set before Get_Genealogy is called. Get_Genealogy returns the chosen
            // node's key through iGenoKey and its string through sGenoStr.
            Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
            oSearch.bShowAllGen = true;
            int iStatus = -1;
            string status = string.Empty;
            string sOutPut = string.Empty;
            string sGenoStr = string.Empty;
            string sCondition = string.Empty;
            string sBinding = string.Empty;
            string sConditionValue = string.Empty;
            string sSql = string.Empty;
            string sLevelCodeField = string.Empty;
            string sCondField = string.Empty;
            string sLevelCodeOption = string.Empty;
            string[] sArrSql = new string[1];
            string sMsg = string.Empty;

            DataTable oDtGenoStr = new DataTable();
            DataSet oDsViewSetting = new DataSet();
            int iViewSettingType = -1;

            try
            {
                // Chooses the object kind passed to Get_Genealogy and the condition column for
                // each folder-type value. 0 uses Part, 1 uses Document, 5 uses File and 2 uses
                // Quality. Any other value leaves iStatus at -1 and sCondition empty.
                switch (iFolderType)
                {
                    case 0:
                        iStatus = oSearch.Get_Genealogy(Shared.Enumerators.Objects.Part, false, ref iGenoKey, ref sGenoStr, ref oDtGenoStr, ref status);
                        sCondition = "GEN_STR_DISP_STYLE_CODE";
                        sConditionValue = "G.GEN_STR_DISP_STYLE_CODE = ";
                        sBinding = "[G.GENEALOGY_STRING] = ";
                        break;

                    case 1:
                        iStatus = oSearch.Get_Genealogy(Shared.Enumerators.Objects.Document, false, ref iGenoKey, ref sGenoStr, ref oDtGenoStr, ref status);
                        sCondition = "GEN_STR_DISP_STYLE_CODE";
                        sConditionValue = "G2.GEN_STR_DISP_STYLE_CODE = ";
                        sBinding = "[G2.GEN_STR_DISP_STYLE_CODE] = ";
                        break;

                    case 5:
                        iStatus = oSearch.Get_Genealogy(Shared.Enumerators.Objects.File, false, ref iGenoKey, ref sGenoStr, ref oDtGenoStr, ref status);
                        sCondition = "GEN_STR_DISP_STYLE_CODE";
                        sConditionValue = "G1.GEN_STR_DISP_STYLE_CODE = ";
                        sBinding = "[G1.GEN_STR_DISP_STYLE_CODE] = ";
                        break;

                    case 2:
                        iStatus = oSearch.Get_Genealogy(Shared.Enumerators.Objects.Quality, false, ref iGenoKey, ref sGenoStr, ref oDtGenoStr, ref status);
                        sCondition = "GEN_STR_DISP_STYLE_CODE";
                        sConditionValue = "GENEALOGY.GEN_STR_DISP_STYLE_CODE = ";
                        sBinding = "[GENEALOGY.GEN_STR_DISP_STYLE_CODE] = ";
                        break;
                }
                // The genealogy string and key are written to the text box and its Tag before the
                // status is checked. The box therefore shows whatever Get_Genealogy returned even
                // when the method stops next.
                txtGenoOrRule.Text = sGenoStr;
                txtGenoOrRule.Tag = iGenoKey;

                // The method stops only when the status is not 1 and a status text came back. A
                // non-1 status with an empty text continues.
                if (iStatus != 1 && status != string.Empty) return;

                if (oDtGenoStr != null && oDtGenoStr.Rows.Count > 0)
                {
                    // VIEW_TYPE from GENEALOGY_VIEW_SETTINGS for this folder type decides how node
                    // names are built below. If no row is found, iViewSettingType stays -1.
                    sArrSql[0] = "*,SELECT VIEW_TYPE FROM GENEALOGY_VIEW_SETTINGS where OBJECT=" + iFolderType.ToString();
                    iStatus = oTools.GetData(oTools.Native, sArrSql, ref oDsViewSetting, ref status);
                    if (iStatus == -1)
                        return;
                    if (oDsViewSetting != null && oDsViewSetting.Tables.Count > 0 && oDsViewSetting.Tables[0].Rows.Count > 0)
                    {
                        iViewSettingType = oTools.ConvertToInt(oDsViewSetting.Tables[0].Rows[0]["VIEW_TYPE"].ToString());
                    }

                    // The settings map as follows: 0 gives the level code, 1 the description, 2
                    // code(description) and 3 description(code). For example, code A1 with
                    // description Frame under type 2 yields A1(Frame). Any other value, including
                    // -1, leaves both name expressions empty.
                    switch (iViewSettingType)
                    {
                        case 0:
                            sLevelCodeField = "LEVEL_CODE";
                            sLevelCodeOption = "G.LEVEL_CODE";
                            break;
                        case 1:
                            sLevelCodeField = "LEVEL_DESCRIPTION";
                            sLevelCodeOption = "G.LEVEL_DESCRIPTION";
                            break;
                        case 2:
                            sLevelCodeField = "LEVEL_CODE+ '(' + LEVEL_DESCRIPTION + ')'";
                            sLevelCodeOption = "G.LEVEL_CODE+ '(' + G.LEVEL_DESCRIPTION + ')'";
                            break;
                        case 3:
                            sLevelCodeField = "LEVEL_DESCRIPTION+ '(' + LEVEL_CODE + ')'";
                            sLevelCodeOption = "G.LEVEL_DESCRIPTION+ '(' + G.LEVEL_CODE + ')'";
                            break;
                    }

                    // TREETEST is a recursive common table expression. Its anchor selects the
                    // direct children of iGenoKey, and each recursion adds GENEALOGY rows whose
                    // parent is already in the tree, so it collects every descendant. The final
                    // UNION adds the chosen node itself. For example, node 10 with child 11 and
                    // grandchild 12 returns rows for 11, 12 and 10.
                    sArrSql[0] = "*,WITH TREETEST(GENO_KEY,PARENT_GENO_KEY, LEVEL_NUMBER,FOLDER_NAME, Gene_String) AS ( SELECT GENO_KEY,PARENT_GENO_KEY,LEVEL_NUMBER," + sLevelCodeField + " AS FOLDER_NAME ," + sCondition + " AS Gene_String FROM GENEALOGY "
                    + "   WHERE PARENT_GENO_KEY = " + iGenoKey.ToString() + " UNION ALL SELECT G.GENO_KEY,G.PARENT_GENO_KEY ,G.LEVEL_NUMBER ," + sLevelCodeOption + " AS FOLDER_NAME,G." + sCondition + " AS Gene_String FROM GENEALOGY G "
                    + " INNER JOIN TREETEST D " + "   ON G.PARENT_GENO_KEY = D.GENO_KEY ) SELECT * FROM TREETEST UNION SELECT GENO_KEY,PARENT_GENO_KEY,LEVEL_NUMBER ," + sLevelCodeField + " AS FOLDER_NAME ," + sCondition + "  FROM GENEALOGY "
                    + "   WHERE GENO_KEY = " + iGenoKey.ToString();

                    // The result is stored in the form's oDsGenealogyFolder dataset. A GetData
                    // status of -1 ends the method with the dataset left as the call left it.
                    iStatus = oTools.GetData(oTools.Native, sArrSql, ref oDsGenealogyFolder, ref status);
                    if (iStatus == -1)
                        return;

                    if (oDsGenealogyFolder == null && oDsGenealogyFolder.Tables.Count <= 0 && oDsGenealogyFolder.Tables[0].Rows.Count <= 0)
                    {
                        return;
                    }
                    // IS_LEAF_LEVEL is an integer column whose values stay null unless the loop
                    // below sets them.
                    if (!oDsGenealogyFolder.Tables[0].Columns.Contains("IS_LEAF_LEVEL"))
                        oDsGenealogyFolder.Tables[0].Columns.Add("IS_LEAF_LEVEL", typeof(Int32));

                    if (oDsGenealogyFolder != null && oDsGenealogyFolder.Tables.Count > 0 && oDsGenealogyFolder.Tables[0].Rows.Count > 0)
                    {
                        DataRow[] oDrGenoKeys = null;
                        // For each row, the loop looks for rows whose PARENT_GENO_KEY equals that
                        // row's GENO_KEY. A row with no such children gets IS_LEAF_LEVEL 1, and
                        // the others stay null rather than 0. In the example above, only 12 gets
                        // 1.
                        for (int iRow = 0; iRow < oDsGenealogyFolder.Tables[0].Rows.Count; iRow++)
                        {
                            oDrGenoKeys = null;
                            oDrGenoKeys = oDsGenealogyFolder.Tables[0].Select("PARENT_GENO_KEY = '" + oDsGenealogyFolder.Tables[0].Rows[iRow]["GENO_KEY"].ToString() + "'");
                            if (oDrGenoKeys != null && oDrGenoKeys.Length > 0)
                            {
                                // this is not a leaf node.
                            }
                            else
                            {
                                (oDsGenealogyFolder.Tables[0].Rows[iRow])["IS_LEAF_LEVEL"] = 1;
                            }
                        }
                        // The renames run after the leaf loop because that loop filters on
                        // PARENT_GENO_KEY. Afterwards the table uses SL_NO, PARENT_SL_NO and an
                        // empty PARENT_ID column.
                        if (oDsGenealogyFolder.Tables[0].Columns.Contains("GENO_KEY"))
                        {
                            oDsGenealogyFolder.Tables[0].Columns["GENO_KEY"].ColumnName = "SL_NO";
                        }
                        if (oDsGenealogyFolder.Tables[0].Columns.Contains("PARENT_GENO_KEY"))
                        {
                            oDsGenealogyFolder.Tables[0].Columns["PARENT_GENO_KEY"].ColumnName = "PARENT_SL_NO";
                        }
                        if (!oDsGenealogyFolder.Tables[0].Columns.Contains("PARENT_ID"))
                        {
                            oDsGenealogyFolder.Tables[0].Columns.Add("PARENT_ID", typeof(Int32));
                        }
                        // AcceptChanges marks the leaf flags as unchanged data, so they are not
                        // treated as pending edits.
                        oDsGenealogyFolder.AcceptChanges();
                    }
                    else if (oDsGenealogyFolder != null && oDsGenealogyFolder.Tables.Count > 0 && oDsGenealogyFolder.Tables[0].Rows.Count == 0)
                    {
                        (oDsGenealogyFolder.Tables[0].Rows[0])["IS_LEAF_LEVEL"] = 1;
                    }
                }
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The browse button does one of two jobs depending on the checked radio button. In manual
        /// mode it does nothing.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                if (rbCreatefromGenealogy.Checked)
                {
                    CreateFromGenealogy();
                }
                else if (rbSysCusRule.Checked)
                {
                    // The dialog receives the type, subtype and current criteria id. bHasRules is
                    // read before the dialog is shown, so when no rules exist only an information
                    // message appears.
                    frmSystemCriteria frmSysCusRule = new frmSystemCriteria(ref oTools, iFolderType, iFolderSubType, iSysCriteriaID);
                    if (!frmSysCusRule.bHasRules)
                    {
                        MessageBox.Show("System/Custom rules are not defined for this folder type.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    // A rule picked earlier, whose id is in Tag, and its iRuleType are passed to
                    // the dialog before it opens.
                    if (txtGenoOrRule.Tag != null && txtGenoOrRule.Tag.ToString().Trim().Length > 0)
                    {
                        frmSysCusRule.iRuleType = iRuleType;
                        frmSysCusRule.iRuleID = oTools.ConvertToInt(txtGenoOrRule.Tag.ToString());
                    }
                    frmSysCusRule.ShowDialog();
                    // Only a non-blank rule name updates the text, Tag and iRuleType. Closing the
                    // dialog without a choice keeps the earlier selection.
                    if (!string.IsNullOrWhiteSpace(frmSysCusRule.sRuleName))
                    {
                        txtGenoOrRule.Text = frmSysCusRule.sRuleName;
                        txtGenoOrRule.Tag = frmSysCusRule.iRuleID;
                        iRuleType = frmSysCusRule.iRuleType;
                    }
                    // Full criteria editing is allowed only when the folder type is
                    // ApproverUnMappedUsers and the returned rule id equals the numeric value of
                    // that same SmartFolders member.
                    if (iFolderType == (int)Shared.Enumerators.SmartFolders.ApproverUnMappedUsers && frmSysCusRule.iRuleID == (int)Shared.Enumerators.SmartFolders.ApproverUnMappedUsers)
                    {
                        gvRuleDetails.OptionsBehavior.Editable = true;
                        btnAddCriteria.Enabled = true;
                        btnInsertCriteria.Enabled = true;
                        btnDeleteCriteria.Enabled = true;
                        btnCopyRuleFrom.Enabled = true;
                    }
                    else
                    {
                        gvRuleDetails.OptionsBehavior.Editable = false;
                        // Parts with the PendingTasks rule id, or Documents with the AllTasks rule
                        // id, allow add and delete. The id is kept in iSysCriteriaID, and the
                        // properties are reloaded so the request includes SYS_CRITERIA_ID.
                        if (((iFolderType == (int)Shared.Enumerators.SmartFolders.Parts && frmSysCusRule.iRuleID == (int)Shared.Enumerators.Tasks.PendingTasks)) ||
                            (iFolderType == (int)Shared.Enumerators.SmartFolders.Documents && frmSysCusRule.iRuleID == (int)Shared.Enumerators.Tasks.AllTasks))
                        {
                            gvRuleDetails.OptionsBehavior.Editable = true;
                            btnAddCriteria.Enabled = true;
                            btnDeleteCriteria.Enabled = true;
                            iSysCriteriaID = frmSysCusRule.iRuleID;
                            GettingPFProperties(iFolderType, iFolderSubType);
                        }
                        else
                        {
                            gvRuleDetails.OptionsBehavior.Editable = false;
                            btnAddCriteria.Enabled = false;
                            btnDeleteCriteria.Enabled = false;
                        }
                        // Insert and copy stay off for every rule picked in this branch, whether
                        // or not the grid was unlocked above.
                        btnInsertCriteria.Enabled = false;
                        btnCopyRuleFrom.Enabled = false;
                    }
                }
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Clears the picked rule or genealogy string and its key, then calls DeleteCriteria before
        /// adjusting the buttons.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                txtGenoOrRule.Tag = null;
                txtGenoOrRule.Text = string.Empty;
                DeleteCriteria();
                // In edit mode (iEdit 1) with system rule checked, only add and delete are
                // disabled and the radio buttons keep their state. Otherwise both rule radio
                // buttons are re-enabled, and add and delete are disabled when system rule is
                // checked.
                if (rbSysCusRule.Checked && iEdit == 1)
                {
                    btnAddCriteria.Enabled = false;
                    btnDeleteCriteria.Enabled = false;
                }
                else
                {
                    if (rbManualRule.Enabled == false)
                        rbManualRule.Enabled = true;
                    if (rbSysCusRule.Enabled == false)
                        rbSysCusRule.Enabled = true;
                    if (rbSysCusRule.Checked)
                    {
                        btnAddCriteria.Enabled = false;
                        btnDeleteCriteria.Enabled = false;
                    }
                }
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Delegates to InsertCriteria. Any exception it raises is logged and shown in the same way
        /// as in the other handlers.
        /// </summary>
        private void btnInsertCriteria_Click(object sender, EventArgs e)
        {
            try
            {
                InsertCriteria();
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch
                { }
                if (exc.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(exc.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
    }
}

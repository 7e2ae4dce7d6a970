/*
 * Builds a rule-validation request for a personal folder from the form's criteria rows, posts it
 * to the web API and returns 1 when the server accepts it, -1 otherwise. The form's fields are its
 * input: iEdit picks create (0) or edit (1), oDsCriteria.Tables[0] holds one row per rule, and
 * oDsProperties.Tables[1] holds list-of-values lookups. Each row becomes a PersonalFolderRule
 * whose value is mapped through a list lookup, a fixed date format or left as raw text, and whose
 * key values become a string list. If the response has an empty token, the code logs in again and
 * sends the request once more. Server error messages are rethrown so the catch block logs them and
 * shows them to the user.
 */
#region Using statements

using Shared;

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using Nucleus_GateWay.PersonalFolder;
using Nucleus_GateWay.Utilities;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

#endregion

namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
        #region Constructor

        #endregion

        #region Constructors

        #endregion

        /// <summary>
        /// Returns 1 or -1 from the server check in modes 0 and 1 and 1 for any other iEdit value.
        /// Any exception, including one raised on purpose for a server error, ends in the catch
        /// block, which returns -1. The method also writes to the iFolderType field, so calling it
        /// changes form state.
        /// </summary>
        private int ValidateRule()
        {
           
            string sDate = string.Empty;
            // Starts as failure, so every path that does not reach a successful server status
            // reports -1.
            int iRetValue = -1;
            string Message = string.Empty;
     
            // The API client gets oTools by reference; the token set on each request and the
            // relogin both go through the same oTools instance.
            Nucleus_GateWay.cWebAPI oAPI = new Nucleus_GateWay.cWebAPI(ref oTools);
            DataRow[] oSelRows = null;
         
            // A single PersonalFolder is filled by whichever mode branch runs and is then posted
            // as the only element of the request list.
            PersonalFolder oPersonalFolder = new PersonalFolder();
            PersonalFolderRule oPersonalFolderRule = null;
            oPersonalFolderRule = new PersonalFolderRule();

            try
            {
                // Folder type 30 is sent as -1. The field itself is overwritten, so a later call,
                // or other code on this form, sees -1 and not 30.
                if (iFolderType == 30)
                {
                    iFolderType = -1;
               }

                // Create mode: the header uses OPERATION_ID 0 and the parent folder id, and every
                // criteria row is sent as a rule with OPERATION_ID 8, whatever its row status.
                if (iEdit == 0)
                {

                    PersonalFolderCreateRequest obj = new PersonalFolderCreateRequest();
                    ProcessResponse res = new ProcessResponse();
                    string ResponseMsg = string.Empty;
                    // The current session token goes with the request; if the server answers with
                    // an empty token, it is replaced after a relogin.
                    obj.Token = oTools.sToken;

                    obj.personalfolder = new List<PersonalFolder>();
                    // PROCESS_ID 1 and header OPERATION_ID 0 describe a create. The edit branch
                    // uses OPERATION_ID 1 with FOLDER_ID in place of PARENT_FOLDER_ID.
                    oPersonalFolder.PROCESS_ID = 1;
                    oPersonalFolder.personalFolderHeader = new PersonalFolderHeader();
                    oPersonalFolder.personalFolderHeader.OPERATION_ID = 0;
                    oPersonalFolder.personalFolderHeader.FOLDER_NAME = txtFolderName.Text;
                    oPersonalFolder.personalFolderHeader.PARENT_FOLDER_ID = iParentFolderId;
                    oPersonalFolder.personalFolderHeader.OBJECT_TYPE = iFolderType;
                    // The sub type is set only when positive; zero or negative leaves the header
                    // property at its default.
                    if (iFolderSubType > 0)
                        oPersonalFolder.personalFolderHeader.OBJECT_SUB_TYPE = iFolderSubType;
                    oPersonalFolder.personalFolderHeader.VIEW_MODE = iItmPattern;

                    // When the system/custom rule option is checked, the criteria id comes from
                    // the Tag of txtGenoOrRule, converted with oTools.ConvertToInt.
                    if (rbSysCusRule.Checked)
                    {
                        oPersonalFolder.personalFolderHeader.SYS_CRITERIA_ID = oTools.ConvertToInt(txtGenoOrRule.Tag.ToString());
                    }

                    oPersonalFolder.personalFolderRules = new List<PersonalFolderRule>();

                    // Each row of the criteria table becomes one rule, in table order; an empty
                    // table sends a folder with an empty rule list.
                    for (int i = 0; i < oDsCriteria.Tables[0].Rows.Count; i++)
                    {
                        oPersonalFolderRule = new PersonalFolderRule();
                        oPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());

                        // Only PROPERTY_TYPE values 1 and 2 are copied; any other value leaves the
                        // rule's PROPERTY_TYPE at its default.
                        if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1)
                            oPersonalFolderRule.PROPERTY_TYPE = 1;

                        if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2)
                            oPersonalFolderRule.PROPERTY_TYPE = 2;

                        // OPERATION_ID 8 is the rule operation used for every rule in create mode
                        // and for rows with status "A" in edit mode.
                        oPersonalFolderRule.OPERATION_ID = 8;

                        // A row with FIELD_TYPE "3" and PROPERTY_TYPE "1" has a list-of-values
                        // property, so its display text is swapped for the stored integer value.
                        // In create mode both conditions are required; the edit branches check
                        // FIELD_TYPE only.
                        if (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1")
                        {
                            // The lookup runs only when the properties dataset exists and has a
                            // non-empty second table; otherwise PROPERTY_VALUE is not set for this
                            // rule.
                            if (oDsProperties != null && oDsProperties.Tables.Count > 1 && oDsProperties.Tables[1].Rows.Count > 0)
                            {
                                // The filter matches on PROPERTY_ID and on the displayed
                                // LOV_VALUE. The value is passed through oTools.CompileSQL before
                                // it is placed between single quotes in the DataTable.Select
                                // expression.
                                oSelRows = null;
                                //Duplicates also loads
                                oSelRows = oDsProperties.Tables[1].Select("PROPERTY_ID = " + oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString()).ToString()
                                    + " AND LOV_VALUE = '" + oTools.CompileSQL(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()) + "'");

                                // Several rows can match; only the first one's LOV_INT_VALUE is
                                // used. With no match, PROPERTY_VALUE keeps its default.
                                if (oSelRows != null && oSelRows.Length > 0)
                                {
                                    oPersonalFolderRule.PROPERTY_VALUE = oSelRows[0]["LOV_INT_VALUE"].ToString();
                                }
                            }
                        }
                        else
                        {
                            // Date handling applies when the value is not the "<<Current Date>>"
                            // placeholder and the row is a date, either FIELD_TYPE "2" with
                            // PROPERTY_TYPE "1" or DATA_TYPE "3" with PROPERTY_TYPE "2". A
                            // placeholder row falls through to the raw-value branch and is sent
                            // unchanged.
                            if (!oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString().Contains("<<Current Date>>") &&
                                (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "2" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1"
                                || oDsCriteria.Tables[0].Rows[i]["DATA_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "2"))
                            {
                                // For date rows the actual date is read from PROPERTY_KEY_VALUE,
                                // not from PROPERTY_VALUE; an empty key value sends an empty
                                // string.
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                {
                                    sDate = string.Empty;
                                    // Convert.ToDateTime parses with the current culture. The
                                    // output is rewritten as year/month/day with 24-hour time and
                                    // seconds under en-US, so 9:05 pm becomes 21:05:00. Text that
                                    // cannot be parsed throws FormatException, which goes to the
                                    // catch block and yields -1.
                                    sDate = System.Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss",
                                        System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    oPersonalFolderRule.PROPERTY_VALUE = sDate;
                                }
                                else
                                    oPersonalFolderRule.PROPERTY_VALUE = string.Empty;
                            }
                            else
                            {
                                // Text, number and placeholder rows send PROPERTY_VALUE exactly as
                                // it appears in the criteria table.
                                oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();
                            }
                        }

                        // A key-value list is built when PROPERTY_KEY_VALUE is non-empty and
                        // OPERATOR is 1, or whenever OPERATOR is 14 (even with an empty key
                        // value). Any other row sends a null list.
                        if ((oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 1 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) != 3 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) != 13) || (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 14))
                        {
                            oPersonalFolderRule.PROPERTY_KEY_VALUE = new List<string>();
                            // A comma-separated key value is split into items, and each item is
                            // converted to an integer string. A value with no comma is added as
                            // one item without conversion.
                            if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Contains(","))
                            {
                                string strVal = string.Empty;
                                strVal = oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString();
                                string[] sKeyValues = strVal.ToString().Split(',');
                                for (int j = 0; j < sKeyValues.Length; j++)
                                {
                                    int a;
                                    // int.TryParse allows surrounding spaces and yields 0 on
                                    // failure, so "12,abc, 7" becomes the list "12", "0", "7".
                                    int.TryParse(sKeyValues[j], out a);
                                    oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(a.ToString());
                                }

                            }
                            else
                                oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString());
                        }
                        else
                        {
                            // Null, not an empty list, is what a rule without key values carries
                            // in the request.
                            oPersonalFolderRule.PROPERTY_KEY_VALUE = null;
                        }

                        // SL_NO and OPERATOR go through oTools.ConvertToInt on their text form,
                        // the same conversion the operator test above uses.
                        oPersonalFolderRule.SL_NO = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["SL_NO"].ToString());
                        oPersonalFolderRule.OPERATOR = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString());

                        // A CONDITION1 of "-1" is treated the same as blank and sent as an empty
                        // string.
                        if (oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != string.Empty && oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != "-1")
                        {
                            oPersonalFolderRule.CONDITION1 = oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString();
                        }
                        else
                        {
                            oPersonalFolderRule.CONDITION1 = string.Empty;
                        }

                        // CONDITION2 and CONDITION3 are copied when non-empty and otherwise set to
                        // an empty string, so each rule carries a value for all three conditions.
                        if (oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString() != string.Empty)
                        {
                            oPersonalFolderRule.CONDITION2 = oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString();
                        }
                        else
                        {
                            oPersonalFolderRule.CONDITION2 = string.Empty;
                        }

                        if (oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString() != string.Empty)
                        {
                            oPersonalFolderRule.CONDITION3 = oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString();
                        }
                        else
                        {
                            oPersonalFolderRule.CONDITION3 = string.Empty;
                        }

                        // The rule is added only after every field is filled, since
                        // oPersonalFolderRule is replaced with a new object at the top of the next
                        // iteration.
                        oPersonalFolder.personalFolderRules.Add(oPersonalFolderRule);
                    }
                    obj.personalfolder.Add(oPersonalFolder);

                    // The same endpoint validates both create and edit requests; the mode is given
                    // by the header and rule OPERATION_ID values, not by the route.
                    res = oAPI.Post<PersonalFolderCreateRequest, PersonalFolderReponse>("PersonalFolder/ValidateMangePersonalFolderRule", obj);

                    // An empty token in a non-null response means the session is no longer valid;
                    // a null response skips the relogin.
                    if (res != null && res.Token.ToString().Length == 0)
                    {
                        string terror = string.Empty;
                        // The request is resent only once and only when Relogin returns 1;
                        // otherwise the first response is checked below.
                        if (oTools.Relogin(ref terror) == 1)
                        {
                            obj.Token = oTools.sToken;

                            res = oAPI.Post<PersonalFolderCreateRequest, PersonalFolderReponse>("PersonalFolder/ValidateMangePersonalFolderRule", obj);
                        }

                    }

                   // Success is read from the first ProcessDetails entry only.
                   if (res != null && res.ProcessDetails[0].ProcessStatus == 1)
                    {
                        iRetValue = 1;

                    }
                    else if (res != null && res.ProcessDetails != null && res.ProcessDetails.Count > 0)
                    {
                        // Any other response with process details is a failure, whether or not it
                        // carries an error message.
                        iRetValue = -1;
                        var errStatus = res.ProcessDetails.Where(x => x.ProcessStatus != 1).ToList();

                            // Only a non-blank first error message is raised. A failure without a
                            // message returns -1 silently, with no message box.
                            if (res.ProcessDetails[0].ErrorDetails != null && res.ProcessDetails[0].ErrorDetails.Count > 0
                                && !string.IsNullOrWhiteSpace(res.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                            {
                                Message = res.ProcessDetails[0].ErrorDetails[0].ErrorMsg;                            

                                // The exception goes to this method's own catch block, which logs
                                // the text and shows it in a message box.
                                throw new Exception(res.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                            }
                    }
                }
                else if (iEdit == 1)
                {
                    // Edit mode: the header targets an existing folder by iFolderIdEdit with
                    // OPERATION_ID 1, and each criteria row is sent with an operation chosen by
                    // its ROW_STATUS.
                    PersonalFolderCreateRequest obj = new PersonalFolderCreateRequest();
                    ProcessResponse res = new ProcessResponse();
                    string ResponseMsg = string.Empty;
                    obj.Token = oTools.sToken;

                    obj.personalfolder = new List<PersonalFolder>();
                    oPersonalFolder.PROCESS_ID = 1;
                    oPersonalFolder.personalFolderHeader = new PersonalFolderHeader();
                    // OPERATION_ID 1 on the header, with FOLDER_ID in place of PARENT_FOLDER_ID,
                    // is what separates an edit from a create in the request.
                    oPersonalFolder.personalFolderHeader.OPERATION_ID = 1;
                    oPersonalFolder.personalFolderHeader.FOLDER_NAME = txtFolderName.Text;
                    oPersonalFolder.personalFolderHeader.FOLDER_ID = iFolderIdEdit;
                    oPersonalFolder.personalFolderHeader.OBJECT_TYPE = iFolderType;
                    if (iFolderSubType > 0)
                        oPersonalFolder.personalFolderHeader.OBJECT_SUB_TYPE = iFolderSubType;
                    oPersonalFolder.personalFolderHeader.VIEW_MODE = iItmPattern;

                    if (rbSysCusRule.Checked)
                    {
                        oPersonalFolder.personalFolderHeader.SYS_CRITERIA_ID = oTools.ConvertToInt(txtGenoOrRule.Tag.ToString());
                    }

                    oPersonalFolder.personalFolderRules = new List<PersonalFolderRule>();

                    for (int i = 0; i < oDsCriteria.Tables[0].Rows.Count; i++)
                    {

                        // Rows with status "A" are sent as new rules (OPERATION_ID 8) without
                        // PF_CRITERIA_ID, since no stored criterion exists for them yet.
                        if (oDsCriteria.Tables[0].Rows[i]["ROW_STATUS"].ToString() == "A")
                        {
                            oPersonalFolderRule = new PersonalFolderRule();
                            oPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());

                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1)
                                oPersonalFolderRule.PROPERTY_TYPE = 1;

                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2)
                                oPersonalFolderRule.PROPERTY_TYPE = 2;

                            oPersonalFolderRule.OPERATION_ID = 8;
                            // The extend-to-child flag is set only on "A" rows and on rows of
                            // other statuses in edit mode. Create-mode rules and "D" rows never
                            // carry it.
                            if (chkExtendToChild.Checked)
                                oPersonalFolderRule.EXTENT_REQUIED = true;

                            // Unlike create mode, the list-of-values lookup here depends on
                            // FIELD_TYPE "3" alone, whatever the PROPERTY_TYPE.
                            if (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "3")
                            {
                                if (oDsProperties != null && oDsProperties.Tables.Count > 1 && oDsProperties.Tables[1].Rows.Count > 0)
                                {
                                    oSelRows = null;
                                    //Duplicates also loads
                                    oSelRows = oDsProperties.Tables[1].Select("PROPERTY_ID = " + oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString()).ToString()
                                        + " AND LOV_VALUE = '" + oTools.CompileSQL(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()) + "'");

                                    if (oSelRows != null && oSelRows.Length > 0)
                                    {
                                        oPersonalFolderRule.PROPERTY_VALUE = oSelRows[0]["LOV_INT_VALUE"].ToString();
                                    }
                                }
                            }
                            else
                            {
                                if (!oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString().Contains("<<Current Date>>") &&
                                (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "2" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1"
                                || oDsCriteria.Tables[0].Rows[i]["DATA_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "2"))
                                {
                                    if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                    {
                                        sDate = string.Empty;
                                        sDate = System.Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss",
                                            System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        oPersonalFolderRule.PROPERTY_VALUE = sDate;
                                    }
                                    else
                                        oPersonalFolderRule.PROPERTY_VALUE = string.Empty;
                                }
                                else
                                {
                                    oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();
                                }
                            }

                            // Same key-value rule as create mode: the list is built for OPERATOR 1
                            // with a non-empty key value or for OPERATOR 14, and is null
                            // otherwise.
                            if ((oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 1 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) != 3 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) != 13) || (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 14))
                            {
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = new List<string>();
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Contains(","))
                                {
                                    string strVal = string.Empty;
                                    strVal = oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString();
                                    string[] sKeyValues = strVal.ToString().Split(',');
                                    for (int j = 0; j < sKeyValues.Length; j++)
                                    {
                                        int a;
                                        int.TryParse(sKeyValues[j], out a);
                                        oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(a.ToString());
                                    }
                                }
                                else
                                    oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString());
                            }
                            else
                            {
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = null;
                            }

                            oPersonalFolderRule.SL_NO = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["SL_NO"].ToString());
                            oPersonalFolderRule.OPERATOR = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString());

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != string.Empty && oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != "-1")
                            {
                                oPersonalFolderRule.CONDITION1 = oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString();
                            }
                            else
                            {
                                oPersonalFolderRule.CONDITION1 = string.Empty;
                            }

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString() != string.Empty)
                            {
                                oPersonalFolderRule.CONDITION2 = oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString();
                            }
                            else
                            {
                                oPersonalFolderRule.CONDITION2 = string.Empty;
                            }

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString() != string.Empty)
                            {
                                oPersonalFolderRule.CONDITION3 = oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString();
                            }
                            else
                            {
                                oPersonalFolderRule.CONDITION3 = string.Empty;
                            }

                            oPersonalFolder.personalFolderRules.Add(oPersonalFolderRule);

                        }
                        else if (oDsCriteria.Tables[0].Rows[i]["ROW_STATUS"].ToString() == "D")
                        {

                            // Rows with status "D" are sent as removals (OPERATION_ID 9),
                            // identified by PF_CRITERIA_ID.
                            oPersonalFolderRule = new PersonalFolderRule();
                            oPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());

                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1)
                                oPersonalFolderRule.PROPERTY_TYPE = 1;

                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2)
                                oPersonalFolderRule.PROPERTY_TYPE = 2;

                            oPersonalFolderRule.OPERATION_ID = 9;

                            // Removal rows send PROPERTY_VALUE as raw text, with no list lookup,
                            // no date conversion and no key-value list.
                            oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();

                            oPersonalFolderRule.SL_NO = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["SL_NO"].ToString());
                            oPersonalFolderRule.OPERATOR = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString());

                            // Here blank conditions, and a CONDITION1 of "-1", are not assigned at
                            // all, so they keep whatever default PersonalFolderRule gives them.
                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != string.Empty && oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != "-1")
                                oPersonalFolderRule.CONDITION1 = oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString();

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString() != string.Empty)
                                oPersonalFolderRule.CONDITION2 = oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString();

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString() != string.Empty)
                                oPersonalFolderRule.CONDITION3 = oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString();

                            // PF_CRITERIA_ID ties the removal to the stored criterion; a blank or
                            // non-numeric cell goes through oTools.ConvertToInt like the other
                            // ids.
                            oPersonalFolderRule.PF_CRITERIA_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PF_CRITERIA_ID"].ToString());

                            oPersonalFolder.personalFolderRules.Add(oPersonalFolderRule);

                        }
                        else
                        {
                            // Every row whose status is neither "A" nor "D" is sent with
                            // OPERATION_ID 11 and its PF_CRITERIA_ID, so an existing criterion is
                            // sent again with its current values.
                            oPersonalFolderRule = new PersonalFolderRule();
                            oPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());

                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1)
                                oPersonalFolderRule.PROPERTY_TYPE = 1;

                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2)
                                oPersonalFolderRule.PROPERTY_TYPE = 2;

                            oPersonalFolderRule.OPERATION_ID = 11;
                            if (chkExtendToChild.Checked)
                                oPersonalFolderRule.EXTENT_REQUIED = true;

                            if (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "3")
                            {
                                if (oDsProperties != null && oDsProperties.Tables.Count > 1 && oDsProperties.Tables[1].Rows.Count > 0)
                                {
                                    oSelRows = null;
                                    //Duplicates also loads
                                    oSelRows = oDsProperties.Tables[1].Select("PROPERTY_ID = " + oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString()).ToString()
                                        + " AND LOV_VALUE = '" + oTools.CompileSQL(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()) + "'");

                                    if (oSelRows != null && oSelRows.Length > 0)
                                    {
                                        oPersonalFolderRule.PROPERTY_VALUE = oSelRows[0]["LOV_INT_VALUE"].ToString();
                                    }
                                }
                            }
                            else
                            {
                                if (!oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString().Contains("<<Current Date>>") &&
                               (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "2" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1"
                               || oDsCriteria.Tables[0].Rows[i]["DATA_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "2"))
                                {
                                    if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                    {
                                        DateTime resultDateTime = DateTime.MinValue;
                                        // For these rows the date is parsed with TryParse first,
                                        // so bad text does not throw. If PROPERTY_KEY_VALUE fails
                                        // to parse, PROPERTY_VALUE is tried instead. If both fail,
                                        // PROPERTY_VALUE stays unset.
                                        if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString(), out resultDateTime))
                                        {

                                            sDate = string.Empty;
                                            // After a successful TryParse, Convert.ToDateTime
                                            // parses the same text again under the current
                                            // culture, so it gives the same result and then
                                            // formats it as in the other branches.
                                            sDate = System.Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss",
                                                System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sDate;
                                        }
                                        else if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString(), out resultDateTime))
                                        {
                                            sDate = string.Empty;
                                            sDate = System.Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss",
                                                System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sDate;
                                        }
                                    }
                                    else
                                        oPersonalFolderRule.PROPERTY_VALUE = string.Empty;
                                }
                                else
                                {
                                    // Non-date rows and "<<Current Date>>" rows keep their text as
                                    // shown in the grid.
                                    oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();

                                }
                            }

                            if ((oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 1 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) != 3 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) != 13) || (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 14))
                            {
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = new List<string>();
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Contains(","))
                                {
                                    string strVal = string.Empty;
                                    strVal = oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString();
                                    string[] sKeyValues = strVal.ToString().Split(',');
                                    for (int j = 0; j < sKeyValues.Length; j++)
                                    {
                                        int a;
                                        int.TryParse(sKeyValues[j], out a);
                                        oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(a.ToString());
                                    }

                                }
                                else
                                    oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString());
                            }
                            else
                            {
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = null;
                            }

                            oPersonalFolderRule.SL_NO = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["SL_NO"].ToString());
                            oPersonalFolderRule.OPERATOR = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString());

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != string.Empty && oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != "-1")
                            {
                                oPersonalFolderRule.CONDITION1 = oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString();
                            }
                            else
                            {
                                oPersonalFolderRule.CONDITION1 = string.Empty;
                            }

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString() != string.Empty)
                            {
                                oPersonalFolderRule.CONDITION2 = oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString();
                            }
                            else
                            {
                                oPersonalFolderRule.CONDITION2 = string.Empty;
                            }

                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString() != string.Empty)
                            {
                                oPersonalFolderRule.CONDITION3 = oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString();
                            }
                            else
                            {
                                oPersonalFolderRule.CONDITION3 = string.Empty;
                            }

                            // Unlike "A" rows, these rows carry PF_CRITERIA_ID so the server can
                            // match them to the stored criterion.
                            oPersonalFolderRule.PF_CRITERIA_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PF_CRITERIA_ID"].ToString());

                            oPersonalFolder.personalFolderRules.Add(oPersonalFolderRule);
                        }
                    }
                    // The folder is added once, after the loop, so the request holds one folder
                    // with all add, delete and other rules together.
                    obj.personalfolder.Add(oPersonalFolder);

                    // Posted to the same validation endpoint as create mode, followed by the same
                    // one-time relogin and resend when the token comes back empty.
                    res = oAPI.Post<PersonalFolderCreateRequest, PersonalFolderReponse>("PersonalFolder/ValidateMangePersonalFolderRule", obj);

                    if (res != null && res.Token.ToString().Length == 0)
                    {
                        string terror = string.Empty;
                        if (oTools.Relogin(ref terror) == 1)
                        {
                            obj.Token = oTools.sToken;

                            res = oAPI.Post<PersonalFolderCreateRequest, PersonalFolderReponse>("PersonalFolder/ValidateMangePersonalFolderRule", obj);
                        }

                    }

                    // As in create mode, success is read from the first ProcessDetails entry, and
                    // any other response with details gives -1.
                    if (res != null && res.ProcessDetails[0].ProcessStatus == 1)
                    {
                        iRetValue = 1;

                    }
                    else if (res != null && res.ProcessDetails != null && res.ProcessDetails.Count > 0)
                    {
                        iRetValue = -1;
                        var errStatus = res.ProcessDetails.Where(x => x.ProcessStatus != 1).ToList();
                        if (res.ProcessDetails[0].ErrorDetails != null && res.ProcessDetails[0].ErrorDetails.Count > 0
                            && !string.IsNullOrWhiteSpace(res.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                        {
                            Message = res.ProcessDetails[0].ErrorDetails[0].ErrorMsg;

                            // The exception goes to the catch block below, where it is logged and
                            // shown to the user before -1 is returned.
                            throw new Exception(res.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                        }
                    }
                }

                // Reaching this point without an exception returns 1 when the server check was
                // skipped, and otherwise the result of the server check.
                return (iEdit == 0 || iEdit == 1) ? iRetValue : 1;
            }
            catch (Exception ex)
            {
                // Logging is wrapped in its own empty catch, so a logging failure cannot stop the
                // message box or the -1 return.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        System.Reflection.MethodBase.GetCurrentMethod().Name,
                        this.Name, this.GetType().Namespace);
                }
                catch { }
                // A blank exception message suppresses the message box, though the method still
                // returns -1.
                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
            }

            // Reached only after an exception, since the try block returns on every path that does
            // not throw; iRetValue is still -1 here unless success was set before the throw.
            return iRetValue;
        }
    }
}

/*
 * Builds a personal smart folder from the form's controls and the criteria rows in oDsCriteria,
 * then either creates it or updates an existing one through the web API. iEdit picks the path.
 * With 0 the folder is created, either by posting a create request or, when rbCreatefromGenealogy
 * is checked, by passing the header and oDsGenealogyFolder to
 * ALRAROPublicTools.BulkSmartFolderCreation. With 1 an update is sent, and each rule carries an
 * operation taken from the row's ROW_STATUS. Each criteria row is converted the same way:
 * list-of-values text is swapped for its integer from oDsProperties table 1, date values are
 * reformatted, and key values become a string list. A blank token in the reply triggers one
 * relogin and one retry; success shows a message and closes the form, while a server error message
 * is thrown so the shared catch logs it and shows it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Nucleus_GateWay;
using Nucleus_GateWay.Utilities;
using System.Reflection;
using WBizLogics;
using WSecurity;
using Nucleus_GateWay.PersonalFolder;
using System.Globalization;
using System.Data.SqlTypes;

namespace Utilities
{
    public partial class frmAddNewSmartFolder : Form
    {
        /// <summary>
        /// Returns 1 whenever the try block completes and iRefID otherwise. It reads form fields
        /// set elsewhere in the partial class, such as iEdit, iFolderType, iFolderSubType,
        /// iItmPattern, iParentFolderId, iRuleType, oDsCriteria and oDsProperties. It writes
        /// iFolderIdEdit after a successful create and may rewrite iFolderType, so calling it twice
        /// can send a different object type the second time.
        /// </summary>
        private Int32 SaveRuleNuclues()
        {
            // tmpDateTime only receives TryParse output; the reformatted text is produced by a
            // second Convert.ToDateTime call on the same string.
            DateTime tmpDateTime = DateTime.MinValue;
            string sPropValue = string.Empty;
            // Starts at -1 and changes only when the genealogy bulk creation returns. Since the
            // normal exit returns 1, this value is what the method returns after an exception.
            Int32 iRefID = -1;
            string sErrorMsg = string.Empty;
            // The web API helper is built on the same oTools instance, so a token refreshed by
            // oTools.Relogin is what the retry below stamps on the request.
            cWebAPI oWebApi = new cWebAPI(ref oTools);
            // Reused for every list-of-values lookup, and reset to null before each Select.
            DataRow[] dr = null;

            // One folder object serves both branches: its header and rules are filled in, and then
            // it is either wrapped in a create or update request or handed whole to the bulk
            // creation.
            Nucleus_GateWay.PersonalFolder.PersonalFolder PersonalFolderObj = new Nucleus_GateWay.PersonalFolder.PersonalFolder();
            Nucleus_GateWay.PersonalFolder.PersonalFolderRule oPersonalFolderRule = null;

            try
            {
                // in Hyd_Preload else condition is handled,so if filter type is not KEYNAME,then as it is set to a random value then filter type is set to KEYNAME to fetch details.
                if (iFolderType == 30)
                {
                    // The field itself is overwritten, not a local copy, so -1 stays in
                    // iFolderType for the header below and for any later call on this form.
                    iFolderType = -1;
                }

                // Only 0 and 1 are handled; any other iEdit skips both branches, sends nothing and
                // still returns 1.
                if (iEdit == 0)
                {
                    Nucleus_GateWay.PersonalFolder.PersonalFolderCreateRequest PersonalFolderObject = new Nucleus_GateWay.PersonalFolder.PersonalFolderCreateRequest();
                    // This instance is replaced by the Post result below and is never sent or read
                    // on its own.
                    Nucleus_GateWay.Utilities.ProcessResponse response = new Nucleus_GateWay.Utilities.ProcessResponse();
                    string ID = string.Empty;

                    //Create Personal Folder
                    PersonalFolderObject.Token = oTools.sToken;
                    PersonalFolderObject.personalfolder = new List<Nucleus_GateWay.PersonalFolder.PersonalFolder>();
                    // PROCESS_ID is 1 for both create and update.
                    PersonalFolderObj.PROCESS_ID = 1;

                    PersonalFolderObj.personalFolderHeader = new Nucleus_GateWay.PersonalFolder.PersonalFolderHeader();
                    // OPERATION_ID 0 goes with PARENT_FOLDER_ID for creation; the update branch
                    // sends 1 with FOLDER_ID instead.
                    PersonalFolderObj.personalFolderHeader.OPERATION_ID = 0;
                    PersonalFolderObj.personalFolderHeader.FOLDER_NAME = txtFolderName.Text;
                    PersonalFolderObj.personalFolderHeader.PARENT_FOLDER_ID = iParentFolderId;
                    PersonalFolderObj.personalFolderHeader.OBJECT_TYPE = iFolderType;
                    // OBJECT_SUB_TYPE is left at its default unless a positive subtype was chosen,
                    // so 0 or a negative value is never sent.
                    if (iFolderSubType > 0)
                        PersonalFolderObj.personalFolderHeader.OBJECT_SUB_TYPE = iFolderSubType;
                    PersonalFolderObj.personalFolderHeader.VIEW_MODE = iItmPattern;

                    //To pass SysCriteria Id in PFolder header
                    if (rbSysCusRule.Checked && txtGenoOrRule.Tag != null)
                    {
                        // txtGenoOrRule.Tag holds the chosen criteria id. iRuleType 0 routes it to
                        // SYS_CRITERIA_ID and 1 routes it to CUST_CRITERIA_ID, and any other value
                        // sets neither. Unlike the update branch, nothing is reset here when no
                        // rule is picked.
                        if (iRuleType == 0)
                        {
                            PersonalFolderObj.personalFolderHeader.SYS_CRITERIA_ID = oTools.ConvertToInt(txtGenoOrRule.Tag.ToString());
                        }
                        else if (iRuleType == 1)
                        {
                            PersonalFolderObj.personalFolderHeader.CUST_CRITERIA_ID = oTools.ConvertToInt(txtGenoOrRule.Tag.ToString());
                        }
                    }


                    // Created empty even on the genealogy route, where the loop below is skipped,
                    // so the bulk call receives a header with no rules.
                    PersonalFolderObj.personalFolderRules = new List<Nucleus_GateWay.PersonalFolder.PersonalFolderRule>();


                    // ROW_STATUS is not read here, so every row in table 0 becomes a rule with
                    // OPERATION_ID 8, whatever its status.
                    if (!rbCreatefromGenealogy.Checked)
                    {
                        // oDsCriteria must hold at least one table, and its columns are read by
                        // name, including PROPERTY_KEY_VALUE, OPERATOR, SL_NO and CONDITION1 to
                        // CONDITION3.
                        for (int i = 0; i < oDsCriteria.Tables[0].Rows.Count; i++)
                        {
                            oPersonalFolderRule = new Nucleus_GateWay.PersonalFolder.PersonalFolderRule();
                            oPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());
                            // Only PROPERTY_TYPE values 1 and 2 are copied; any other value leaves
                            // the rule's default in place.
                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1)
                                oPersonalFolderRule.PROPERTY_TYPE = 1;
                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2)
                                oPersonalFolderRule.PROPERTY_TYPE = 2;
                            oPersonalFolderRule.OPERATION_ID = 8;

                            // A list-of-values property, FIELD_TYPE 3 with PROPERTY_TYPE 1, sends
                            // the integer behind the displayed text instead of the text. The
                            // update branch applies this lookup on FIELD_TYPE 3 alone.
                            if (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1")
                            {
                                // The lookup needs a second table in oDsProperties that has rows;
                                // without it, PROPERTY_VALUE is never assigned for this rule.
                                if (oDsProperties != null && oDsProperties.Tables.Count > 1 && oDsProperties.Tables[1].Rows.Count > 0)
                                {
                                    dr = null;

                                    // Builds a DataTable.Select filter such as PROPERTY_ID = 12
                                    // AND LOV_VALUE = 'High' from the row's id and display text.
                                    // The text passes through oTools.CompileSQL before it is
                                    // placed inside the single quotes.
                                    dr = oDsProperties.Tables[1].Select("PROPERTY_ID = " + oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString()).ToString() + " AND LOV_VALUE = '" + oTools.CompileSQL(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()) + "'");

                                    if (dr != null && dr.Length > 0)
                                    {
                                        // When several rows match, the first one's LOV_INT_VALUE
                                        // is used; with no match, PROPERTY_VALUE stays unassigned.
                                        oPersonalFolderRule.PROPERTY_VALUE = dr[0]["LOV_INT_VALUE"].ToString();
                                    }
                                }
                            }
                            else
                            {
                                // && binds tighter than ||. The test therefore reads: the value
                                // holds no <<Current Date>> placeholder, and the row is either
                                // FIELD_TYPE 2 with PROPERTY_TYPE 1 or DATA_TYPE 3 with
                                // PROPERTY_TYPE 2. A value holding the placeholder falls to the
                                // else branch and is sent unchanged.
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString().Contains("<<Current Date>>") == false && (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "2" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1" || oDsCriteria.Tables[0].Rows[i]["DATA_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "2"))
                                {
                                    // An empty PROPERTY_KEY_VALUE sends an empty PROPERTY_VALUE,
                                    // even when PROPERTY_VALUE itself holds a date.
                                    if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                    {
                                        tmpDateTime = DateTime.MinValue;
                                        // PROPERTY_KEY_VALUE is tried first and PROPERTY_VALUE
                                        // second, both parsed with the current culture. If neither
                                        // parses, PROPERTY_VALUE stays unassigned.
                                        if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString(), out tmpDateTime) == true)
                                        {
                                            sPropValue = string.Empty;
                                            // The fixed en-US culture keeps the text independent
                                            // of the user's locale. "HH" is the 24-hour clock, so
                                            // 14:30:00 on 5 March 2024 becomes
                                            // "2024/03/05 14:30:00".
                                            sPropValue = Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sPropValue;
                                        }
                                        else if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString(), out tmpDateTime) == true)
                                        {
                                            sPropValue = string.Empty;
                                            // This is the fallback when the key value is not a
                                            // date; the same en-US pattern makes the output
                                            // identical in shape to the branch above.
                                            sPropValue = Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sPropValue;
                                        }
                                    }
                                    else
                                        oPersonalFolderRule.PROPERTY_VALUE = string.Empty;
                                }
                                else
                                {
                                    // Plain values and the <<Current Date>> placeholder are passed
                                    // through exactly as stored in the row.
                                    oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();
                                }
                            }

                            // A key list is sent when OPERATOR is 1 with a non-empty key value, or
                            // when OPERATOR is 3, 13 or 14 whatever the key value. For those three
                            // operators, an empty key value yields a list holding one empty
                            // string.
                            if ((oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 1)
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 3
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 13
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 14)
                            {
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = new List<string>();
                                // Comma-separated keys are parsed item by item, and an item that
                                // is not an integer becomes 0. For example, "4,x,7" is sent as
                                // "4", "0", "7". Without a comma, the text is added as it is,
                                // unparsed.
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Contains(","))
                                {
                                    string PROPERTY_KEY_VALUE_INT = oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString();
                                    string[] PROPERTY_KEY_VALUE_ARR = PROPERTY_KEY_VALUE_INT.ToString().Split(',');
                                    for (int index = 0; index < PROPERTY_KEY_VALUE_ARR.Length; index++)
                                    {
                                        int temp_KEY_VALUE;
                                        int.TryParse(PROPERTY_KEY_VALUE_ARR[index], out temp_KEY_VALUE);
                                        oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(temp_KEY_VALUE.ToString());
                                    }
                                }
                                else
                                    oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString());
                            }
                            else
                            {
                                // Other operators send no key list at all rather than an empty
                                // one.
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = null;
                            }
                            oPersonalFolderRule.SL_NO = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["SL_NO"].ToString());
                            oPersonalFolderRule.OPERATOR = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString());
                            // CONDITION1 treats "-1" as no selection and sends an empty string.
                            // CONDITION2 and CONDITION3 only map empty text to empty and pass "-1"
                            // through.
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

                            // Rules are added in table row order.
                            PersonalFolderObj.personalFolderRules.Add(oPersonalFolderRule);
                        }
                    }
                    if (rbCreatefromGenealogy.Checked)
                    {
                        ALRAROPublicTools oTool = new ALRAROPublicTools(ref oTools);
                        //2017-08-02: BUG ID: 70746: Fetch the folder Id of the newly created folder.
                        oTool.bNeedNewlyCreatedFolderId = true;
                        // The folder settings go as separate arguments alongside PersonalFolderObj
                        // and the criteria table; this route builds no web API request and shows
                        // no message of its own.
                        iRefID = oTool.BulkSmartFolderCreation(0, oDsGenealogyFolder, iParentFolderId, iFolderType, iFolderSubType, iItmPattern, iPropertyID, PersonalFolderObj, oDsCriteria, null);

                        // Any result other than -2 closes the form. On -2 the form stays open, and
                        // because no exception follows, the method still returns 1.
                        if (iRefID != -2)
                        {
                            //2017-08-02: BUG ID: 70746:  Reload the newly created folder elements in the user work space.
                            if (oTool.iNewlyCreatedFolderId > 0)
                                iFolderIdEdit = oTool.iNewlyCreatedFolderId;
                            Close();
                        }

                    }
                    else
                    {
                        // The request carries a list, but exactly one folder is placed in it.
                        PersonalFolderObject.personalfolder.Add(PersonalFolderObj);
                        response = oWebApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderCreateRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderCreate", PersonalFolderObject);
                        // An empty token in a reply is taken as a lost session. Relogin refreshes
                        // oTools.sToken, the request is stamped with it and posted once more. If
                        // Relogin does not return 1, the first reply is kept and judged below.
                        if (response != null && response.Token.ToString().Length == 0)
                        {
                            string sTokenloss = string.Empty;
                            if (oTools.Relogin(ref sTokenloss) == 1)
                            {
                                PersonalFolderObject.Token = oTools.sToken;
                                response = oWebApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderCreateRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderCreate", PersonalFolderObject);
                            }
                        }
                        // Only the first process detail decides success. On success, the new
                        // folder's id comes from the first ObjectInfo entry and is stored in
                        // iFolderIdEdit, the same field the genealogy route fills.
                        if (response != null && response.ProcessDetails[0].ProcessStatus == 1)
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_9565"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            iFolderIdEdit = response.ObjectInfo[0].ObjectId;
                            Close();

                        }
                        else if (response != null && response.ProcessDetails != null && response.ProcessDetails.Count > 0)
                        {
                            List<Nucleus_GateWay.Utilities.ProcessDetail> ErrorDetails = response.ProcessDetails
                                                          .Where(x => x.ProcessStatus != 1).ToList();

                            // Only the first error message of the first detail is used. Throwing
                            // it routes the failure through the catch below, which logs it and
                            // shows it. A failed detail without a message throws nothing, so the
                            // method returns 1 with the form still open.
                            if (response.ProcessDetails[0].ErrorDetails != null && response.ProcessDetails[0].ErrorDetails.Count > 0 && !String.IsNullOrWhiteSpace(response.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                            {
                                if (response.ObjectInfo != null)
                                {
                                }
                                sErrorMsg = response.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                                throw new Exception(response.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                            }
                        }
                    }
                }
                else if (iEdit == 1)
                {
                    Nucleus_GateWay.PersonalFolder.PersonalFolderUpdateRequest PersonalFolderObject = new Nucleus_GateWay.PersonalFolder.PersonalFolderUpdateRequest();
                    Nucleus_GateWay.Utilities.ProcessResponse response = new Nucleus_GateWay.Utilities.ProcessResponse();
                    string ID = string.Empty;

                    //Edit Personal Folder
                    PersonalFolderObject.Token = oTools.sToken;
                    PersonalFolderObject.personalfolder = new List<Nucleus_GateWay.PersonalFolder.PersonalFolder>();
                    // The header is rebuilt from scratch rather than taken from the folder as
                    // loaded, so every header field is sent from the current form state.
                    PersonalFolderObj.PROCESS_ID = 1;

                    PersonalFolderObj.personalFolderHeader = new Nucleus_GateWay.PersonalFolder.PersonalFolderHeader();
                    // OPERATION_ID 1 with FOLDER_ID set to iFolderIdEdit targets the existing
                    // folder; no parent id is sent on update.
                    PersonalFolderObj.personalFolderHeader.OPERATION_ID = 1;
                    PersonalFolderObj.personalFolderHeader.FOLDER_NAME = txtFolderName.Text;
                    PersonalFolderObj.personalFolderHeader.FOLDER_ID = iFolderIdEdit;
                    PersonalFolderObj.personalFolderHeader.OBJECT_TYPE = iFolderType;
                    if (iFolderSubType > 0)
                        PersonalFolderObj.personalFolderHeader.OBJECT_SUB_TYPE = iFolderSubType;
                    // VIEW_MODE and the subtype follow the same rules as in creation.
                    PersonalFolderObj.personalFolderHeader.VIEW_MODE = iItmPattern;

                    //To pass SysCriteria Id in PFolder header
                    if (rbSysCusRule.Checked && txtGenoOrRule.Tag != null)
                    {
                        if (iRuleType == 0)
                        {
                            PersonalFolderObj.personalFolderHeader.SYS_CRITERIA_ID = oTools.ConvertToInt(txtGenoOrRule.Tag.ToString());
                        }
                        else if (iRuleType == 1)
                        {
                            PersonalFolderObj.personalFolderHeader.CUST_CRITERIA_ID = oTools.ConvertToInt(txtGenoOrRule.Tag.ToString());
                        }
                    }
                    else
                    {
                        // Without a chosen rule, both criteria ids are sent as int.MinValue
                        // instead of being left at their defaults.
                        PersonalFolderObj.personalFolderHeader.SYS_CRITERIA_ID = int.MinValue;
                        PersonalFolderObj.personalFolderHeader.CUST_CRITERIA_ID = int.MinValue;
                    }

                    PersonalFolderObj.personalFolderRules = new List<Nucleus_GateWay.PersonalFolder.PersonalFolderRule>();

                    // Every row is sent, with an operation taken from ROW_STATUS. "A" gives
                    // OPERATION_ID 8, "D" gives 9, and any other status, including empty, gives 11
                    // together with PF_CRITERIA_ID.
                    for (int i = 0; i < oDsCriteria.Tables[0].Rows.Count; i++)
                    {
                        //Added ADD/EDIT STATUS
                        if (oDsCriteria.Tables[0].Rows[i]["ROW_STATUS"].ToString() == "A")
                        {
                            oPersonalFolderRule = new Nucleus_GateWay.PersonalFolder.PersonalFolderRule();
                            oPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());
                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1)
                                oPersonalFolderRule.PROPERTY_TYPE = 1;
                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2)
                                oPersonalFolderRule.PROPERTY_TYPE = 2;
                            oPersonalFolderRule.OPERATION_ID = 8;
                            // EXTENT_REQUIED is only ever set to true, and only in this branch,
                            // for all three row statuses; creation never sets it.
                            if (chkExtendToChild.Checked)
                                oPersonalFolderRule.EXTENT_REQUIED = true;

                            // Here the list-of-values lookup keys on FIELD_TYPE 3 alone, so a
                            // PROPERTY_TYPE 2 row with that field type is also converted, unlike
                            // in creation.
                            if (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "3")
                            {
                                if (oDsProperties != null && oDsProperties.Tables.Count > 1 && oDsProperties.Tables[1].Rows.Count > 0)
                                {
                                    dr = null;

                                    // The filter is built the same way as in creation; when
                                    // nothing matches, the rule goes out without a PROPERTY_VALUE.
                                    dr = oDsProperties.Tables[1].Select("PROPERTY_ID = " + oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString()).ToString() + " AND LOV_VALUE = '" + oTools.CompileSQL(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()) + "'");

                                    if (dr != null && dr.Length > 0)
                                    {
                                        oPersonalFolderRule.PROPERTY_VALUE = dr[0]["LOV_INT_VALUE"].ToString();
                                    }
                                }
                            }
                            else
                            {
                                // This uses the same date rule as in creation: no placeholder, and
                                // either FIELD_TYPE 2 with PROPERTY_TYPE 1 or DATA_TYPE 3 with
                                // PROPERTY_TYPE 2.
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString().Contains("<<Current Date>>") == false && (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "2" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1" || oDsCriteria.Tables[0].Rows[i]["DATA_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "2"))
                                {
                                    if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                    {
                                        tmpDateTime = DateTime.MinValue;
                                        // The key value wins over PROPERTY_VALUE when both parse;
                                        // if neither parses, the value stays unassigned.
                                        if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString(), out tmpDateTime) == true)
                                        {
                                            sPropValue = string.Empty;
                                            sPropValue = Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sPropValue;
                                        }
                                        else if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString(), out tmpDateTime) == true)
                                        {
                                            sPropValue = string.Empty;
                                            sPropValue = Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sPropValue;
                                        }
                                    }
                                    else
                                        oPersonalFolderRule.PROPERTY_VALUE = string.Empty;
                                }
                                else
                                {
                                    oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();
                                }
                            }

                            // This is the same key-list rule as in creation: OPERATOR 1 needs a
                            // non-empty key value, while 3, 13 and 14 always get a list.
                            if ((oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 1)
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 3
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 13
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 14)
                            {
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = new List<string>();
                                // Non-integer items in a comma list become "0"; a single key
                                // without a comma is sent unparsed.
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Contains(","))
                                {
                                    string PROPERTY_KEY_VALUE_INT = oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString();
                                    string[] PROPERTY_KEY_VALUE_ARR = PROPERTY_KEY_VALUE_INT.ToString().Split(',');
                                    for (int index = 0; index < PROPERTY_KEY_VALUE_ARR.Length; index++)
                                    {
                                        int temp_KEY_VALUE;
                                        int.TryParse(PROPERTY_KEY_VALUE_ARR[index], out temp_KEY_VALUE);
                                        oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(temp_KEY_VALUE.ToString());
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
                            // Added rows carry no PF_CRITERIA_ID, unlike deleted and unchanged
                            // rows.
                            PersonalFolderObj.personalFolderRules.Add(oPersonalFolderRule);
                        }
                        else if (oDsCriteria.Tables[0].Rows[i]["ROW_STATUS"].ToString() == "D")
                        {
                            oPersonalFolderRule = new Nucleus_GateWay.PersonalFolder.PersonalFolderRule();
                            oPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());
                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1)
                                oPersonalFolderRule.PROPERTY_TYPE = 1;
                            if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2)
                                oPersonalFolderRule.PROPERTY_TYPE = 2;
                            if (chkExtendToChild.Checked)
                                oPersonalFolderRule.EXTENT_REQUIED = true;
                            oPersonalFolderRule.OPERATION_ID = 9;
                            oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();
                            oPersonalFolderRule.SL_NO = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["SL_NO"].ToString());
                            oPersonalFolderRule.OPERATOR = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString());
                            // For deleted rows, empty conditions are left unassigned instead of
                            // being set to empty strings; "-1" in CONDITION1 is still skipped.
                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != string.Empty && oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != "-1")
                                oPersonalFolderRule.CONDITION1 = oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString();
                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString() != string.Empty)
                                oPersonalFolderRule.CONDITION2 = oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString();
                            if (oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString() != string.Empty)
                                oPersonalFolderRule.CONDITION3 = oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString();
                            // PF_CRITERIA_ID is read through ConvertToInt from the row, and is
                            // sent for deleted and unchanged rows only.
                            oPersonalFolderRule.PF_CRITERIA_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PF_CRITERIA_ID"].ToString());
                            PersonalFolderObj.personalFolderRules.Add(oPersonalFolderRule);
                        }
                        else
                        {
                            // Rows that are neither added nor deleted are resent with OPERATION_ID
                            // 11 and go through the same conversions as added rows.
                            oPersonalFolderRule = new Nucleus_GateWay.PersonalFolder.PersonalFolderRule();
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
                                    dr = null;

                                    // The display text is again swapped for LOV_INT_VALUE, and the
                                    // first matching row is used.
                                    dr = oDsProperties.Tables[1].Select("PROPERTY_ID = " + oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString()).ToString() + " AND LOV_VALUE = '" + oTools.CompileSQL(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()) + "'");

                                    if (dr != null && dr.Length > 0)
                                    {
                                        oPersonalFolderRule.PROPERTY_VALUE = dr[0]["LOV_INT_VALUE"].ToString();
                                    }
                                }
                            }
                            else
                            {
                                // The same placeholder and type test decides whether the stored
                                // value is reformatted as a date.
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString().Contains("<<Current Date>>") == false && (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "2" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1" || oDsCriteria.Tables[0].Rows[i]["DATA_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "2"))
                                {
                                    if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                                    {
                                        tmpDateTime = DateTime.MinValue;
                                        if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString(), out tmpDateTime) == true)
                                        {
                                            sPropValue = string.Empty;
                                            sPropValue = Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sPropValue;
                                        }
                                        else if (DateTime.TryParse(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString(), out tmpDateTime) == true)
                                        {
                                            sPropValue = string.Empty;
                                            sPropValue = Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                                            oPersonalFolderRule.PROPERTY_VALUE = sPropValue;
                                        }
                                    }
                                    else
                                        oPersonalFolderRule.PROPERTY_VALUE = string.Empty;
                                }
                                else
                                {
                                    oPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();
                                }
                            }

                            // The key list is built by the same operator rule, so unchanged rows
                            // resend their keys in full.
                            if ((oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 1)
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 3
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 13
                                || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 14)
                            {
                                oPersonalFolderRule.PROPERTY_KEY_VALUE = new List<string>();
                                if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Contains(","))
                                {
                                    string PROPERTY_KEY_VALUE_INT = oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString();
                                    string[] PROPERTY_KEY_VALUE_ARR = PROPERTY_KEY_VALUE_INT.ToString().Split(',');
                                    for (int index = 0; index < PROPERTY_KEY_VALUE_ARR.Length; index++)
                                    {
                                        int temp_KEY_VALUE;
                                        int.TryParse(PROPERTY_KEY_VALUE_ARR[index], out temp_KEY_VALUE);
                                        oPersonalFolderRule.PROPERTY_KEY_VALUE.Add(temp_KEY_VALUE.ToString());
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
                            // OPERATOR is converted again here even though it was already read for
                            // the key-list test above.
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

                            oPersonalFolderRule.PF_CRITERIA_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PF_CRITERIA_ID"].ToString());
                            PersonalFolderObj.personalFolderRules.Add(oPersonalFolderRule);
                        }
                    }
                    // The update request, like the create request, carries one folder holding all
                    // the rules built above.
                    PersonalFolderObject.personalfolder.Add(PersonalFolderObj);
                    response = oWebApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderUpdateRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderUpdate", PersonalFolderObject);
                    // The same single relogin and retry as in creation applies to the update
                    // endpoint.
                    if (response != null && response.Token.ToString().Length == 0)
                    {
                        string sTokenloss = string.Empty;
                        if (oTools.Relogin(ref sTokenloss) == 1)
                        {
                            PersonalFolderObject.Token = oTools.sToken;
                            response = oWebApi.Post<Nucleus_GateWay.PersonalFolder.PersonalFolderUpdateRequest, Nucleus_GateWay.PersonalFolder.PersonalFolderReponse>("PersonalFolder/PersonalFolderUpdate", PersonalFolderObject);
                        }
                    }
                    // On success only a message and Close follow; iFolderIdEdit is left unchanged,
                    // since it already holds the edited folder's id.
                    if (response != null && response.ProcessDetails[0].ProcessStatus == 1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_9566"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Close();

                    }
                    else if (response != null && response.ProcessDetails != null && response.ProcessDetails.Count > 0)
                    {
                        List<Nucleus_GateWay.Utilities.ProcessDetail> ErrorDetails = response.ProcessDetails
                                                      .Where(x => x.ProcessStatus != 1).ToList();

                        // Only the first detail's first error message is thrown; a failure without
                        // a message falls through and returns 1.
                        if (response.ProcessDetails[0].ErrorDetails != null && response.ProcessDetails[0].ErrorDetails.Count > 0 && !String.IsNullOrWhiteSpace(response.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                        {
                            sErrorMsg = response.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                            throw new Exception(response.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                        }
                    }
                }
                // Returned whenever no exception occurred. That includes a null reply and a failed
                // reply without an error message, so a 1 on its own does not show that the server
                // accepted the change.
                return 1;
            }
            catch (Exception ex)
            {
                // Logging has its own try, so a failure while logging cannot stop the message box
                // or the return below.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, MethodInfo.GetCurrentMethod().Name, Name, this.GetType().Namespace);
                }
                catch { }

                // An exception with a blank message is logged but not shown to the user.
                if (ex.Message.ToString().Trim().Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
            }
            // Reached only after an exception. iRefID is -1 here unless the genealogy bulk call
            // had already returned and assigned it.
            return iRefID;
        }
    }
}

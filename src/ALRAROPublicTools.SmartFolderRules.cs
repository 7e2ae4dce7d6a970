/*
 * Supports rule criteria held in DataSets in three ways: it turns display text chosen for a
 * property into the internal ids or codes stored in the database, it checks a criteria table
 * before use, and it turns criteria rows into PersonalFolderRule objects on a PersonalFolder.
 * GettingPropertKeyValue picks a lookup query by field name, runs it through oTools.GetData and
 * joins the matches into one string. SmartFRuleBasicValidation runs a fixed sequence of checks
 * over the rows not marked deleted, and stops at the first failure with a non-positive code.
 * AddAdditionalRule reads the same criteria columns (PROPERTY_ID, OPERATOR, SL_NO, CONDITION1 to
 * CONDITION3, PROPERTY_VALUE, PROPERTY_KEY_VALUE) and rebuilds the folder's rule list from them.
 * All three rely on the shared oTools instance for data access, conversion or logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using System.Runtime.CompilerServices;
using DevExpress.XtraTreeList.Nodes;

using Shared;
using WBizLogics;
using WMsg;
using WSecurity;
using Nucleus_GateWay;
using DevExpress.XtraEditors;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {


        /// <summary>
        /// Maps one or more comma-separated display values for the field named in sFieldName to
        /// their internal values, written to sSelectedInternalValue. It returns the GetData result,
        /// or -1 when sFieldName matches no case and no query runs.
        /// </summary>
        public int GettingPropertKeyValue(string sFieldName, string sSelectedString, ref string sSelectedInternalValue, ref string sErr)
        {
            int intRetVal = -1;
            string[] sSQLs = new string[1];
            DataSet oDscriteria = new DataSet();
            // Used unchanged when sSelectedString is empty, which makes every query below compare
            // against N''.
            string sEscapedString = sSelectedString;

            try
            {
                if (sSelectedString != string.Empty)
                {
                    // Doubles single quotes so the text can sit inside a quoted SQL literal, for
                    // example O'Neil becomes O''Neil.
                    sEscapedString = sSelectedString.Replace("'", "''");
                    if (sSelectedString.Contains(","))
                    {
                        sSelectedString = sSelectedString.Replace(",", "','");
                        // Turns the comma list into the body of an IN list, for example A,B
                        // becomes A','B and the query reads IN ( N'A','B'). Spaces after commas
                        // are kept, so "A, B" looks for " B".
                        sEscapedString = sEscapedString.Replace(",", "','");
                    }
                }

                // Each case follows the same pattern: query one lookup table by a display column,
                // then join the returned key column. sSelectedInternalValue is written only when
                // the call returns 1 and yields at least one row, so otherwise it keeps the value
                // the caller passed.
                switch (sFieldName)
                {
                    case "LOGIN_NAME":

                        sSQLs[0] = "*, SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME IN ( N'" + sEscapedString + "')";
                        // oDscriteria is filled by reference and sErr carries any error text from
                        // GetData.
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)//edit for Null Reference Exception
                        {
                            // Field<Int32> requires the column to come back as an int, or it
                            // throws and lands in the catch below. Two matching users with ids 5
                            // and 9 give "5,9".
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("USER_ID")));

                        }
                        break;
                    case "ORDER_NO":
                        sSQLs[0] = "*, SELECT ORDER_ID FROM ORDER_MASTER WHERE ORDER_NO IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)//edit for Null Reference Exception
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("ORDER_ID")));

                        }
                        break;
                    case "GENEALOGY_STRING":
                        // The display text is matched against GEN_STR_DISP_STYLE_CODE and GENO_KEY
                        // is returned.
                        sSQLs[0] = "*, SELECT GENO_KEY FROM GENEALOGY WHERE GEN_STR_DISP_STYLE_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("GENO_KEY")));

                        }
                        break;
                    case "ORIGIN_CODE":
                        sSQLs[0] = "*, SELECT ORIGIN_ID FROM ORIGIN WHERE ORIGIN_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("ORIGIN_ID")));

                        }
                        break;
                    case "ORIGIN_NAME":
                        sSQLs[0] = "*, SELECT ORIGIN_ID FROM ORIGIN WHERE ORIGIN_NAME IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("ORIGIN_ID")));

                        }
                        break;
                    case "CUSTOMER":
                        // Customer codes resolve to ORIGIN_ID values read from CUSTOMER_MSTR.
                        sSQLs[0] = "*, SELECT ORIGIN_ID FROM CUSTOMER_MSTR WHERE CUSTOMER_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("ORIGIN_ID")));
                        }
                        break;
                    case "WF_TEAM_NAME":
                        sSQLs[0] = "*, SELECT WF_TEAM_ID FROM WF_TEAM_MST WHERE WF_TEAM_NAME IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("WF_TEAM_ID")));
                        }
                        break;
                    case "ASSOC_PURPOSE":
                        sSQLs[0] = "*, SELECT PURPOSE_ID FROM ASSOCIATION_PURPOSE WHERE ASSOC_PURPOSE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("PURPOSE_ID")));
                        }
                        break;
                    case "INT_STATUS_CODE":
                        // The code is aliased as INTR_STAT_CODE, so the result is the matched
                        // codes themselves rather than numeric ids.
                        sSQLs[0] = "*, SELECT INT_STATUS_CODE AS INTR_STAT_CODE FROM ORDER_INT_STATUS_CODES WHERE INT_STATUS_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)//edit for Null Reference Exception
                        {
                            string sSelect = string.Empty;
                            string sSelect1 = string.Empty;

                            // Joins the trimmed codes with the "#ENT#" separator instead of a
                            // comma, for example codes A and B give "A#ENT#B".
                            for (int z = 0; z < oDscriteria.Tables[0].Rows.Count; z++)
                            {
                                if (sSelect.Length > 0)
                                {
                                    sSelect += "#ENT#";
                                }
                                if (sSelect1.Length > 0)
                                {
                                    sSelect1 += ",";
                                }
                                sSelect += oDscriteria.Tables[0].Rows[z]["INTR_STAT_CODE"].ToString().Trim();
                                sSelect1 += oDscriteria.Tables[0].Rows[z]["INTR_STAT_CODE"].ToString().Trim();

                            }
                            sSelectedInternalValue = sSelect;
                        }
                        break;
                    case "TRANS_TYPE_CODE_FOR_USER":

                        sSQLs[0] = "*, SELECT TRANS_TYPE_ID FROM TRANSMITTAL_TYPE_MSTR WHERE TRANS_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("TRANS_TYPE_ID")));
                        }
                        break;
                    case "LCS_CODE":
                        // Runs the same status-code query and produces the same "#ENT#"-joined
                        // result as the INT_STATUS_CODE case.
                        sSQLs[0] = "*, SELECT INT_STATUS_CODE AS INTR_STAT_CODE FROM ORDER_INT_STATUS_CODES WHERE INT_STATUS_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)///edit for Null Reference Exception
                        {
                            string sSelect = string.Empty;
                            string sSelect1 = string.Empty;

                            for (int z = 0; z < oDscriteria.Tables[0].Rows.Count; z++)
                            {
                                if (sSelect.Length > 0)
                                {
                                    sSelect += "#ENT#";
                                }
                                if (sSelect1.Length > 0)
                                {
                                    sSelect1 += ",";
                                }
                                sSelect += oDscriteria.Tables[0].Rows[z]["INTR_STAT_CODE"].ToString().Trim();
                                sSelect1 += oDscriteria.Tables[0].Rows[z]["INTR_STAT_CODE"].ToString().Trim();

                            }
                            sSelectedInternalValue = sSelect;
                        }
                        break;
                    case "AREA_CODE":
                        sSQLs[0] = "*, SELECT ORD_AREA_ID FROM ORDER_AREA WHERE AREA_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("ORD_AREA_ID")));
                        }
                        break;
                    case "GROUP_CODE":
                        // Group codes are matched against SYSTEM_CODE in ORDER_SYSTEM and resolve
                        // to ORD_SYS_ID.
                        sSQLs[0] = "*, SELECT ORD_SYS_ID FROM ORDER_SYSTEM WHERE SYSTEM_CODE IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("ORD_SYS_ID")));
                        }
                        break;
                    case "RULE_DESCRIPTION":
                        // DISTINCT returns each RULE_ID once even when several rows share the same
                        // description.
                        sSQLs[0] = "*, SELECT DISTINCT RULE_ID FROM ALRARO_TASK_RULES WHERE RULE_DESCRIPTION IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("RULE_ID")));
                        }
                        break;
                    case "ORDER_TYPE_DESC":
                        sSQLs[0] = "*, SELECT ORDER_TYPE_ID FROM ORDER_TYPE_MSTR WHERE ORDER_TYPE_DESC IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("ORDER_TYPE_ID")));
                        }
                        break;
                    case "CATEGORY_DESCR":
                        sSQLs[0] = "*, SELECT CATEGORY_ID FROM CR_CATEGORY_MSTR WHERE CATEGORY_DESCR IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("CATEGORY_ID")));
                        }
                        break;

                    case "TRANS_DESC":
                        // Same table and key as TRANS_TYPE_CODE_FOR_USER, but matched by
                        // description instead of by TRANS_CODE.
                        sSQLs[0] = "*, SELECT TRANS_TYPE_ID FROM TRANSMITTAL_TYPE_MSTR WHERE TRANS_DESC IN ( N'" + sEscapedString + "')";
                        intRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDscriteria, ref sErr);
                        if (intRetVal == 1 && oDscriteria != null && oDscriteria.Tables.Count > 0 && oDscriteria.Tables[0].Rows.Count > 0)
                        {
                            sSelectedInternalValue = string.Join(",", oDscriteria.Tables[0].AsEnumerable().Select(r => r.Field<Int32>("TRANS_TYPE_ID")));
                        }
                        break;

                }

            }
            catch (Exception ex)
            {
                try
                {
                    // A failure while logging is swallowed so that the warning below is still
                    // shown.
                    oTools.ErrorLog(ex.ToString(), ex.Message, MethodBase.GetCurrentMethod().Name, "", this.GetType().Namespace);
                }
                catch
                {
                }
                // Only a non-blank message is shown. The method still returns intRetVal, which is
                // already 1 if the exception came after a successful GetData call, for example
                // from a failed cast.
                if (ex.Message.ToString().Trim().Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return intRetVal;

        }

        /// <summary>
        /// Checks the live criteria rows in a fixed order and stops at the first failure. It
        /// returns -2 for a missing property, -3 for a missing serial, -4 for a duplicate serial,
        /// -1 for the other rule failures (with the message in sErr), 0 on an exception and 1 when
        /// every check passes.
        /// </summary>
        public int SmartFRuleBasicValidation(DataSet oDsCriteria, ref string sErr)
        {

            // Stays empty when the dataset has no live rows, so all checks are skipped and 1 is
            // returned.
            DataTable oDtbCriteria = new DataTable();
            DataRow[] drrows = null;
            int retVal = 0;
            try
            {

                if (oDsCriteria != null && oDsCriteria.Tables.Count > 0 && oDsCriteria.Tables[0].Rows.Count > 0)
                {

                    drrows = null;
                    // Keeps the rows whose ROW_STATUS is not 'D', including those where it is null
                    // or empty.
                    drrows = oDsCriteria.Tables[0].Select("ROW_STATUS <> 'D' OR ROW_STATUS IS NULL OR ROW_STATUS = ''  ");

                    // CopyToDataTable throws on an empty sequence, hence the length check first.
                    if (drrows != null && drrows.Length > 0) oDtbCriteria = drrows.CopyToDataTable<DataRow>();

                }


                // Cleared before the checks, so a passing table leaves sErr empty.
                sErr = string.Empty;

                if (oDtbCriteria != null && oDtbCriteria.Rows.Count > 0)
                {
                    drrows = null;
                    drrows = oDtbCriteria.Select("PF_PROPERTY_ID is null or PF_PROPERTY_ID =''  ");

                    if (drrows.Length > 0)
                    {
                        sErr = "Property is mandatory";
                        return -2;
                    }
                    drrows = null;
                    // A serial of 0 counts as missing, the same as null.
                    drrows = oDtbCriteria.Select("SL_NO is null or SL_NO =0 ");

                    if (drrows.Length > 0)
                    {
                        sErr = "Serial Number is mandatory";
                        return -3;
                    }

                    // Groups on the boxed SL_NO values; serials 1, 2, 2 form a group of two and
                    // fail with -4.
                    if (oDtbCriteria.AsEnumerable()
                                        .GroupBy(r => r["SL_NO"])
                                        .Where(gr => gr.Count() > 1)
                                        .ToList().Count > 0)
                    {
                        sErr = "Duplicate serial number provided.";
                        return -4;
                    }


                    drrows = null;
                    // Every operator except 6 and 12 requires a PROPERTY_VALUE.
                    drrows = oDtbCriteria.Select("(OPERATOR<>6 AND OPERATOR<>12) AND (PROPERTY_VALUE is null or PROPERTY_VALUE =''  )");


                    if (drrows.Length > 0)
                    {
                        sErr = MsgManager.GetMessage("M_9559");
                        return -1;
                    }


                    drrows = null;
                    // The reverse rule: operators 6 and 12 must have no PROPERTY_VALUE.
                    drrows = oDtbCriteria.Select("(OPERATOR=6 OR OPERATOR=12) AND PROPERTY_VALUE is not null and PROPERTY_VALUE<>'' ");


                    if (drrows.Length > 0)
                    {

                        sErr = MsgManager.GetMessage("M_9560");
                        return -1;

                    }

                    drrows = null;
                    // The row with serial 1 may have a CONDITION1 only if it is empty, "-1" or
                    // "Not". The check is skipped when no row has serial 1.
                    drrows = oDtbCriteria.Select("SL_NO=1");
                    if (drrows.Length > 0)
                    {
                        if (drrows[0]["CONDITION1"] != DBNull.Value && drrows[0]["CONDITION1"].ToString().Length > 0 && drrows[0]["CONDITION1"].ToString() != "-1" && drrows[0]["CONDITION1"].ToString() != "Not")
                        {
                            sErr = MsgManager.GetMessage("M_9561");
                            return -1;
                        }

                    }

                    // The lowest serial present marks the starting row, which is the only row
                    // allowed to have no CONDITION1.
                    int intSerial = Convert.ToInt32(oDtbCriteria.AsEnumerable()
                                .Min(row => row["SL_NO"]));

                    drrows = null;
                    // With serials 1, 2 and 3, rows 2 and 3 must carry a CONDITION1.
                    drrows = oDtbCriteria.Select("SL_NO<>" + intSerial.ToString() + " and (CONDITION1 is null OR CONDITION1='')");


                    if (drrows.Length > 0)
                    {

                        sErr = MsgManager.GetMessage("M_9562");
                        return -1;

                    }

                    drrows = null;
                    drrows = oDtbCriteria.Select("OPERATOR IS NULL");


                    if (drrows.Length > 0)
                    {
                        sErr = "Operator is mandatory for all the criteria.";
                        return -1;
                    }
                    string sCondition1 = string.Empty;
                    string sCondition2 = string.Empty;
                    // The CONDITION2 and CONDITION3 checks depend on serial order, so they run on
                    // a copy sorted by SL_NO.
                    oDtbCriteria.DefaultView.Sort = "SL_NO ASC";

                    DataTable dtSorted = new DataTable();
                    dtSorted = oDtbCriteria.DefaultView.ToTable();

                    // Builds running concatenations of CONDITION2 and CONDITION3 with spaces
                    // removed. After each row, the CONDITION2 total may never be shorter than the
                    // CONDITION3 total. Example: row 1 has CONDITION2 "(" and row 2 has CONDITION3
                    // ")", giving lengths 1/0 then 1/1, which passes; swapping the two rows gives
                    // 0/1 at row 1 and fails.
                    for (int i = 0; i < dtSorted.Rows.Count; i++)
                    {
                        if (dtSorted.Rows[i]["CONDITION2"] != DBNull.Value && dtSorted.Rows[i]["CONDITION2"].ToString().Trim().Length > 0)
                        {
                            sCondition1 += dtSorted.Rows[i]["CONDITION2"].ToString().Trim();
                        }

                        if (dtSorted.Rows[i]["CONDITION3"] != DBNull.Value && dtSorted.Rows[i]["CONDITION3"].ToString().Trim().Length > 0)
                        {
                            sCondition2 += dtSorted.Rows[i]["CONDITION3"].ToString().Trim();
                        }


                        sCondition1 = sCondition1.Replace(" ", "");

                        sCondition2 = sCondition2.Replace(" ", "");
                        if (sCondition1.Length < sCondition2.Length)
                        {
                            sErr = MsgManager.GetMessage("M_9563");
                            return -1;
                        }
                    }



                    sCondition1 = sCondition1.Replace(" ", "");

                    sCondition2 = sCondition2.Replace(" ", "");

                    // After the last row the two totals must be the same length, so CONDITION2
                    // "((" with only one ")" in CONDITION3 fails.
                    if (sCondition1.Length != sCondition2.Length)
                    {
                        sErr = MsgManager.GetMessage("M_9564");
                        return -1;
                    }


                }
                return 1;
            }
            catch (Exception Ex)
            {
                // Any exception gives 0, and sErr holds whatever was last set, usually empty.
                retVal = 0;
            }

            return retVal;
        }



        /// <summary>
        /// Rebuilds personalfolder.personalFolderRules with one rule per row of the first criteria
        /// table. oDsProperties table 1 maps dropdown display values to internal values.
        /// </summary>
        private void AddAdditionalRule(ref Nucleus_GateWay.PersonalFolder.PersonalFolder personalfolder, DataSet oDsCriteria, DataSet oDsProperties)
        {
            try
            {
                Nucleus_GateWay.PersonalFolder.PersonalFolderRule objPersonalFolderRule = null;
                // Any existing list is replaced, so the previous rules are dropped before the rows
                // are read.
                personalfolder.personalFolderRules = new List<Nucleus_GateWay.PersonalFolder.PersonalFolderRule>();
                DataRow[] drrows = null;
                string sdatetime = string.Empty;
                // Unlike SmartFRuleBasicValidation, every row is read, with no ROW_STATUS
                // filtering.
                for (int i = 0; i < oDsCriteria.Tables[0].Rows.Count; i++)
                {
                    objPersonalFolderRule = new Nucleus_GateWay.PersonalFolder.PersonalFolderRule();
                    objPersonalFolderRule.PROPERTY_ID = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString());
                    // PROPERTY_TYPE is assigned only for values 1 and 2. Any other value leaves
                    // the rule's default in place.
                    if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 1) objPersonalFolderRule.PROPERTY_TYPE = 1; //Document Properties
                    if (oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString()) == 2) objPersonalFolderRule.PROPERTY_TYPE = 2; //Version Properties
                    // Every rule built here carries operation id 8.
                    objPersonalFolderRule.OPERATION_ID = 8; //Property Search     
                    // If Search text of LOV is given. To get Internal value from external LOV String   

                    if (oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1") //Dropdown for Document Property.
                    {
                        // Needs at least two tables, with rows in table 1. Otherwise, or when no
                        // LOV row matches, PROPERTY_VALUE is left unassigned for this dropdown
                        // row.
                        if (oDsProperties != null && oDsProperties.Tables.Count > 1 && oDsProperties.Tables[1].Rows.Count > 0)
                        {
                            drrows = null;
                            // CompileSQL is applied to the value before it goes into the quoted
                            // filter. Only the first matching row's LOV_INT_VALUE is used.
                            drrows = oDsProperties.Tables[1].Select("PROPERTY_ID = " + oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["PROPERTY_ID"].ToString()).ToString() + " AND LOV_VALUE = '" + oTools.CompileSQL(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString()) + "'");
                            if (drrows != null && drrows.Length > 0)
                            {
                                objPersonalFolderRule.PROPERTY_VALUE = drrows[0]["LOV_INT_VALUE"].ToString();
                            }
                        }
                    }
                    else
                    {
                        // Dates are taken from PROPERTY_KEY_VALUE, not PROPERTY_VALUE, unless the
                        // value holds the "<<Current Date>>" token. The token case falls through
                        // to the raw text below.
                        if (!(oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString().Contains("<<Current Date>>"))
                            && ((oDsCriteria.Tables[0].Rows[i]["FIELD_TYPE"].ToString() == "2" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "1") || (oDsCriteria.Tables[0].Rows[i]["DATA_TYPE"].ToString() == "3" && oDsCriteria.Tables[0].Rows[i]["PROPERTY_TYPE"].ToString() == "2")))
                        {
                            if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0)
                            {
                                sdatetime = string.Empty;
                                // The key value is parsed with the current culture and rewritten
                                // in a fixed pattern, for example 5 March 2024 14:07 becomes
                                // "2024/03/05 14:07:00".
                                sdatetime = Convert.ToDateTime(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                objPersonalFolderRule.PROPERTY_VALUE = sdatetime;
                            }
                            else objPersonalFolderRule.PROPERTY_VALUE = string.Empty;
                        }
                        else
                        {
                            // Any other field or data type passes the PROPERTY_VALUE text through
                            // unchanged.
                            objPersonalFolderRule.PROPERTY_VALUE = oDsCriteria.Tables[0].Rows[i]["PROPERTY_VALUE"].ToString();
                        }
                    }
                    // A key-value list is built for operator 1 only when a key value exists, and
                    // always for operators 3, 13 and 14, even with an empty key value.
                    if ((oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Length > 0 && oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 1)
                        || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 3
                        || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 13 || oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString()) == 14)
                    {

                        objPersonalFolderRule.PROPERTY_KEY_VALUE = new List<string>();

                        // A comma-separated key value is split and each part is parsed as an int.
                        // A value without commas is added as a single unparsed string.
                        if (oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString().Contains(","))
                        {
                            string abc = oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString();
                            string[] valarr = abc.ToString().Split(',');

                            for (int j = 0; j < valarr.Length; j++)
                            {
                                int Operator;
                                // TryParse yields 0 for a part that is not numeric, so "12,abc,7"
                                // gives "12", "0", "7".
                                int.TryParse(valarr[j], out Operator);
                                objPersonalFolderRule.PROPERTY_KEY_VALUE.Add(Operator.ToString());
                            }
                        }


                        else
                            objPersonalFolderRule.PROPERTY_KEY_VALUE.Add(oDsCriteria.Tables[0].Rows[i]["PROPERTY_KEY_VALUE"].ToString());

                    }



                    objPersonalFolderRule.SL_NO = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["SL_NO"].ToString());
                    objPersonalFolderRule.OPERATOR = oTools.ConvertToInt(oDsCriteria.Tables[0].Rows[i]["OPERATOR"].ToString());

                    // "-1" is treated as no condition and stored as empty, while "Not" and other
                    // values are kept.
                    if (oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != string.Empty && oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString() != "-1")
                    {
                        objPersonalFolderRule.CONDITION1 = oDsCriteria.Tables[0].Rows[i]["CONDITION1"].ToString();
                    }
                    else
                    {
                        objPersonalFolderRule.CONDITION1 = string.Empty;
                    }

                    // DBNull converts to an empty string, so null and empty conditions both end up
                    // empty.
                    if (oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString() != string.Empty)
                    {
                        objPersonalFolderRule.CONDITION2 = oDsCriteria.Tables[0].Rows[i]["CONDITION2"].ToString();
                    }
                    else
                    {
                        objPersonalFolderRule.CONDITION2 = string.Empty;
                    }
                    if (oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString() != string.Empty)
                    {
                        objPersonalFolderRule.CONDITION3 = oDsCriteria.Tables[0].Rows[i]["CONDITION3"].ToString();
                    }
                    else
                    {
                        objPersonalFolderRule.CONDITION3 = string.Empty;
                    }

                    personalfolder.personalFolderRules.Add(objPersonalFolderRule);
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to the caller. Rules added before the failing row stay in the new
                // list.
                throw;
            }
        }
    }
}

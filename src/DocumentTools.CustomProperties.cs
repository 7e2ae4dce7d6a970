/*
 * Handles the custom and document properties of a document file: tidying date text in property
 * tables, checking and trimming new custom values against their definitions and value lists,
 * building field lists and comma-joined values, showing a grid of failed updates, checking that an
 * external application is present, and writing property values into the file. All the methods
 * share the oTools helper of this class for database queries, messages, write checks and error
 * logging. Most methods report success as 1 and failure as -1, with the reason in a ref error
 * string. The table-processing helpers change the DataSets they are given in place, so callers see
 * the edited rows, the dropped columns and the added tables afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections;
using WMsg;

using AppLink;
using Nucleus_GateWay;
using HtmlAgilityPack;
namespace Utilities
{
    public partial class DocumentTools
    {
        #region PRIVATE FUNCTIONS

        /// <summary>
        /// Rewrites the given column of every date-typed row in the first table so that only the
        /// date remains, in day, three-letter English month, four-digit year form. The table is
        /// edited in place through the ref DataSet.
        /// </summary>
        private void RemoveTimeFromDate(ref DataSet oDsProperty, string sField)
        {
            string sFileDate = string.Empty;
            DateTime dtFileDate = DateTime.Now;
            bool bRes = false;

            try
            {
                // With no table, no rows or no such column there is nothing to rewrite, so the
                // method returns without touching the data.
                if (oDsProperty == null || oDsProperty.Tables.Count == 0 || oDsProperty.Tables[0].Rows.Count == 0 || !oDsProperty.Tables[0].Columns.Contains(sField))
                {
                    return;
                }
                //Set the date format
                for (int iLoop = 0; iLoop < oDsProperty.Tables[0].Rows.Count; iLoop++)
                {
                    // Blank values are skipped, so empty dates stay empty and are never replaced
                    // by a formatted default date.
                    sFileDate = oDsProperty.Tables[0].Rows[iLoop][sField].ToString();
                    if (sFileDate.Trim().Length > 0)
                    {
                        // A row counts as a date either by the text type "datetime" in D_DATA_TYPE
                        // or by code 3 in DATA_TYPE, so tables shaped in either way can be passed.
                        // If Convert.ToInt32 cannot read DATA_TYPE, the exception ends the whole
                        // loop, leaving later rows unchanged and reporting nothing.
                        if ((oDsProperty.Tables[0].Columns.Contains("D_DATA_TYPE") && oDsProperty.Tables[0].Rows[iLoop]["D_DATA_TYPE"].ToString() == "datetime") || (oDsProperty.Tables[0].Columns.Contains("DATA_TYPE") && Convert.ToInt32(oDsProperty.Tables[0].Rows[iLoop]["DATA_TYPE"]) == 3))
                        {
                            bRes = false;
                            // TryParse uses the current culture. When it fails, the original text
                            // is written back unchanged instead of a formatted value.
                            bRes = DateTime.TryParse(sFileDate, out dtFileDate);
                            if (bRes)
                            {
                                sFileDate = dtFileDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            }
                            // The en-US culture fixes the month abbreviation, so the stored text
                            // does not change with the user's regional settings.
                            oDsProperty.Tables[0].Rows[iLoop][sField] = sFileDate;
                        }
                    }
                }
            }
            catch (Exception err)
            {
            }
        }

        /// <summary>
        /// Copies each non-empty incoming VALUE from oDsCustomDocumentDetails into CHAR_VALUE of
        /// the matching definition row in oDsWrenchCustomDocumentDetails, matched on CLASS_ID and
        /// CHAR_ID, but only once the value passes its type check. A value that fails keeps the old
        /// CHAR_VALUE, except for over-long numbers, which are cleared. The check-list entries that
        /// matched are gathered and attached as a CHAR_LOV table. Returns 1, or -1 after logging on
        /// any exception.
        /// </summary>
        private int ValidateCustomPropertiesUpdate(ref DataSet oDsWrenchCustomDocumentDetails, DataSet oDsCustomDocumentDetails)
        {
            try
            {
                DateTime dtDummy;
                string sTag = string.Empty;
                int iRes = -1;
                int iLength = 0;
                string[] sQueryParams = new string[1];
                DataSet oDsCheckLists = new DataSet();

                DataRow[] oDRCheckLists = null;
                string[] sARCheckListValues = null;
                string sCheckListValues = string.Empty;
                int iChekListValueCount = 0;
                bool bIsPresent = false;
                ArrayList oArLovCheck = new ArrayList(0);
                decimal inputLovValue, existingLovValue;
                string sTempLovValue = string.Empty;
                // oDtCheckListsFinal collects matched list entries across all properties.
                // oDTCheckLists is an empty clone with the same columns, rebuilt for each property
                // so that only a fully valid selection gets merged in.
                DataTable oDtCheckListsFinal = new DataTable();
                oDtCheckListsFinal.Columns.Add("CHAR_ID", typeof(int));
                oDtCheckListsFinal.Columns.Add("LOV_ID", typeof(int));
                oDtCheckListsFinal.Columns.Add("LOV_VALUE", typeof(string));
                oDtCheckListsFinal.Columns.Add("LOV_DESCRIPTION", typeof(string));
                oDtCheckListsFinal.Columns.Add("DISPLAY_VALUE", typeof(string));
                // Clone copies only the column layout, not the rows, so each per-property table
                // starts empty.
                DataTable oDTCheckLists = oDtCheckListsFinal.Clone();
                DataRow oDRCheckListsInner = null;
                int iFieldSize = 0;
                int iDecimalSize = 0;
                string fieldSize = string.Empty;
                DateTime dtTest;
                DateTime dtrec;
                string displaystyle = string.Empty;
                
                // A negative style means it has not been read yet, so GetCustomLovDisplayStyle is
                // asked first. The style then picks the SQL expression shown as DISPLAY_VALUE: 0
                // the value, 1 the description, 2 value(description), 3 description(value), and
                // any other number falls back to the value.
                if (oTools.iCustomLOVDisplayStyle < 0)
                    oTools.GetCustomLovDisplayStyle(ref fieldSize);
                if (oTools.iCustomLOVDisplayStyle == 0)
                {
                    displaystyle = "CLM.LOV_VALUE AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 1)
                {
                    displaystyle = "CLM.LOV_DESCRIPTION  AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 2)
                {
                    displaystyle = "CLM.LOV_VALUE +'(' +CLM.LOV_DESCRIPTION+')' AS DISPLAY_VALUE";
                }
                else if (oTools.iCustomLOVDisplayStyle == 3)
                {
                    displaystyle = " CLM.LOV_DESCRIPTION +'('+ CLM.LOV_VALUE+')'  AS DISPLAY_VALUE";
                }
                else
                {
                    displaystyle = "CLM.LOV_VALUE AS DISPLAY_VALUE";
                }
                // Loads every custom list entry once, for all classes and characteristics. The
                // per-property matching below filters this single result in memory instead of
                // running a query for each property.
                sQueryParams[0] = "*,SELECT CLM.LOV_ID,CLM.CLASS_ID,CLM.CHAR_ID, CLM.LOV_VALUE, CLM.LOV_DESCRIPTION,0 AS SELECTED,0 AS LOGIC," + displaystyle + "  FROM CUSTOM_LOV_MSTR CLM ";
                iRes = oTools.GetData(oTools.Native, sQueryParams, ref oDsCheckLists, ref fieldSize);
                // When the query fails, the list is set to null and every check-list property is
                // skipped, so its CHAR_VALUE stays as it was.
                if (iRes != 1)
                {
                    oDsCheckLists = null;
                }
                // Compares every incoming row with every definition row, so the work grows with
                // the product of the two row counts.
                foreach (DataRow dr in oDsCustomDocumentDetails.Tables[0].Rows)
                {
                    sTag = dr["VALUE"].ToString().Trim();
                    sTag = sTag.Replace("\r", "");
                    sTag = sTag.Replace("\n", "");
                    sTag = sTag.Replace("\u0007", "");
                    foreach (DataRow drWrench in oDsWrenchCustomDocumentDetails.Tables[0].Rows)
                    {
                        // Only definition rows with the same CLASS_ID and CHAR_ID are updated, and
                        // a blank incoming VALUE never overwrites anything.
                        if (dr["CLASS_ID"].ToString().Equals(drWrench["CLASS_ID"].ToString()) && dr["CHAR_ID"].ToString().Equals(drWrench["CHAR_ID"].ToString()) && !dr["VALUE"].ToString().Trim().Equals(""))
                        {
                            // LOV_TYPE 1 marks a check-list property, whose value is a
                            // comma-separated selection checked against the list. Every other
                            // property is checked by DATA_TYPE in the branches below.
                            if (drWrench["LOV_TYPE"].ToString().Trim() == "1" && dr["VALUE"].ToString().Trim() != string.Empty)
                            {
                                if (oDsCheckLists != null && oDsCheckLists.Tables.Count > 0 && oDsCheckLists.Tables[0].Rows.Count > 0)
                                {
                                    // The IDs are joined straight into a DataTable.Select
                                    // expression, so they must be plain numbers for the filter to
                                    // parse.
                                    oDRCheckLists = oDsCheckLists.Tables[0].Select("CHAR_ID=" + drWrench["CHAR_ID"]?.ToString() + " AND CLASS_ID=" + drWrench["CLASS_ID"]?.ToString());
                                    if (oDRCheckLists.Length > 0)
                                    {
                                        oDTCheckLists = null;
                                        oDTCheckLists = oDtCheckListsFinal.Clone();
                                        // Splits the selection on commas. For example, "Red, Blue"
                                        // gives "Red" and " Blue", and each item is trimmed before
                                        // it is compared.
                                        sARCheckListValues = sTag.Split(',');
                                        iChekListValueCount = sARCheckListValues.Length;
                                        oArLovCheck = new ArrayList(0);

                                        if (sARCheckListValues == null || sARCheckListValues.Length == 0)
                                        {
                                            continue;
                                        }

                                        foreach (string sSelCheckListValue in sARCheckListValues)
                                        {
                                            sCheckListValues = sSelCheckListValue;
                                            sCheckListValues = sCheckListValues.Replace("\u0007", "");
                                            sCheckListValues = sCheckListValues.Replace(Microsoft.VisualBasic.Constants.vbCr, "");
                                            sCheckListValues = sCheckListValues.Replace(Microsoft.VisualBasic.Constants.vbLf, "");
                                            // The flag is reset for each item, and the loop stops
                                            // at the first item that no list entry accepts. So one
                                            // unknown item rejects the whole selection.
                                            bIsPresent = false;

                                            // A repeated item stops the loop with the flag already
                                            // reset, so the selection is rejected. For example,
                                            // "A,B,A" matches A and B, then stops at the second A,
                                            // and CHAR_VALUE is left unchanged.
                                            if (oArLovCheck.Contains(sCheckListValues.Trim()))
                                            {
                                                break;
                                            }

                                            oArLovCheck.Add(sCheckListValues.Trim());

                                            // Each list row for this property is tried. Once the
                                            // flag turns true it stays true for the remaining rows
                                            // of this item, so any one match accepts the item.
                                            foreach (DataRow dr1 in oDRCheckLists)
                                            {
                                                // For date lists, both sides are parsed and compared
                                                // as formatted dates, so differing date text for the
                                                // same day still matches. An unparsable side falls
                                                // back to DateTime's default value and is compared
                                                // in that form.
                                                if (drWrench["DATA_TYPE"].ToString().Trim() == "3")
                                                {
                                                    try
                                                    {
                                                        DateTime.TryParse(sCheckListValues, out dtTest);
                                                        DateTime.TryParse(dr1["LOV_VALUE"].ToString(), out dtrec);
                                                        if (dtTest.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")).Trim() == dtrec.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")).Trim())
                                                        {
                                                            bIsPresent = true;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        bIsPresent = false;
                                                    }
                                                }
                                                else if (drWrench["DATA_TYPE"].ToString().Trim() == "0" || drWrench["DATA_TYPE"].ToString().Trim() == "2")
                                                {
                                                    // For numeric types, the item and the shown value
                                                    // are compared as decimals when both parse. For
                                                    // example, "5.0" matches a list value "5". Otherwise
                                                    // the trimmed texts must be equal.
                                                    bool bInputParsed = decimal.TryParse(sCheckListValues.Trim(), out inputLovValue);
                                                    bool bExistingParsed = decimal.TryParse(dr1["DISPLAY_VALUE"].ToString().Trim(), out existingLovValue);
                                                    if (bInputParsed && bExistingParsed ? inputLovValue == existingLovValue : dr1["DISPLAY_VALUE"].ToString().Trim().Equals(sCheckListValues.Trim()))
                                                        bIsPresent = true;
                                                }
                                                else if (dr1["DISPLAY_VALUE"].ToString().Trim().Equals(sCheckListValues.Trim()))
                                                {
                                                    bIsPresent = true;
                                                }

                                                // An entry is recorded only when the item text
                                                // equals DISPLAY_VALUE exactly. In the "5.0" against
                                                // "5" case, the item is accepted but no CHAR_LOV row
                                                // is added for it.
                                                if (bIsPresent)
                                                {
                                                    oDRCheckListsInner = oDTCheckLists.NewRow();
                                                    // The recorded row keeps the entry's IDs, value and
                                                    // description, but stores the user's text as
                                                    // DISPLAY_VALUE.
                                                    if (sCheckListValues.Trim() == dr1["DISPLAY_VALUE"].ToString().Trim())
                                                    {
                                                        oDRCheckListsInner["CHAR_ID"] = dr1["CHAR_ID"];
                                                        oDRCheckListsInner["LOV_ID"] = dr1["LOV_ID"];
                                                        oDRCheckListsInner["LOV_VALUE"] = dr1["LOV_VALUE"];
                                                        oDRCheckListsInner["LOV_DESCRIPTION"] = dr1["LOV_DESCRIPTION"];
                                                        oDRCheckListsInner["DISPLAY_VALUE"] = sCheckListValues;
                                                        oDTCheckLists.Rows.Add(oDRCheckListsInner);
                                                        oDTCheckLists.AcceptChanges();
                                                    }
                                                }
                                            }
                                            // The first item with no match ends the loop, so later
                                            // items are never checked or recorded.
                                            if (bIsPresent == false)
                                            {
                                                break;
                                            }
                                        }
                                        // After the loop, the flag reflects the last item checked,
                                        // so it is true only when every item up to the end was
                                        // accepted. The whole cleaned text, including its commas,
                                        // then becomes CHAR_VALUE.
                                        if (bIsPresent == true)
                                        {
                                            drWrench["CHAR_VALUE"] = sTag;

                                            // Merge adds this property's accepted entries to the
                                            // overall list. A rejected selection leaves its
                                            // partial rows out, because its per-property table is
                                            // simply replaced for the next property.
                                            if (oDTCheckLists.Rows.Count > 0)
                                            {
                                                oDtCheckListsFinal.Merge(oDTCheckLists);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (drWrench["DATA_TYPE"].ToString().Trim() == "0" || drWrench["DATA_TYPE"].ToString().Trim() == "2")
                            {
                                // DATA_TYPE 0 and 2 are numeric types. Text that
                                // Shared.Tools.IsNumeric rejects is ignored, so CHAR_VALUE keeps
                                // its old value.
                                if (dr["VALUE"].ToString().Trim() != string.Empty)
                                {
                                    if (Shared.Tools.IsNumeric(sTag))
                                    {
                                        try
                                        {
                                            // int.TryParse yields 0 when FIELD_SIZE or
                                            // DECIMAL_SIZE cannot be read, which makes the digit
                                            // limit below 0 minus the decimals.
                                            int.TryParse(drWrench["FIELD_SIZE"].ToString().Trim(), out iFieldSize);
                                            int.TryParse(drWrench["DECIMAL_SIZE"].ToString().Trim(), out iDecimalSize);
                                            // The remaining size is the room left for whole-number
                                            // digits. For example, FIELD_SIZE 5 with DECIMAL_SIZE
                                            // 2 allows 3 digits before the point.
                                            iFieldSize -= iDecimalSize;
                                            double sNumberValue = Convert.ToDouble(sTag);
                                            double sDecimalPart = 0;
                                            int iContainer = 0;
                                            // The cast drops the fraction toward zero. For
                                            // example, 123.9 gives 123 and -0.5 gives 0.
                                            iContainer = (int)sNumberValue;
                                            sTempLovValue = iContainer.ToString();
                                            string sSpecifiedDecimalLength = string.Empty;
                                            // A whole part of 0 is treated as no digits, so values
                                            // such as 0.75 always fit the size. For type 0 they
                                            // are stored as an empty string.
                                            if (sTempLovValue == "0")
                                            {
                                                sTempLovValue = string.Empty;
                                            }
                                            // Only the whole-number digits are counted against the
                                            // size. For example, "12345" with room for 3 digits
                                            // takes the else branch and clears CHAR_VALUE.
                                            if (sTempLovValue.Length <= iFieldSize)
                                            {
                                                if (drWrench["DATA_TYPE"].ToString().Trim() == "0")
                                                {
                                                    drWrench["CHAR_VALUE"] = sTempLovValue;
                                                }
                                                else
                                                {
                                                    if (iDecimalSize <= 0)
                                                    {
                                                        drWrench["CHAR_VALUE"] = sTempLovValue;
                                                    }
                                                    else
                                                    {
                                                        // For type 2 with decimals allowed, the fraction's
                                                        // text decides whether to round. For example, 2.5
                                                        // with DECIMAL_SIZE 2 gives "0.5", whose 1 digit
                                                        // after "0." is below 2, so the original text "2.5"
                                                        // is kept.
                                                        sDecimalPart = sNumberValue - iContainer;
                                                        sSpecifiedDecimalLength = sDecimalPart.ToString();
                                                        // Subtracting 2 removes the leading "0." from the
                                                        // count. When the fraction has at least the allowed
                                                        // number of digits, the number is rounded to
                                                        // DECIMAL_SIZE places, such as 123.456 rounding to
                                                        // 123.46, and is stored as a number rather than as
                                                        // text.
                                                        if (sSpecifiedDecimalLength.Length - 2 >= iDecimalSize)
                                                        {
                                                            drWrench["CHAR_VALUE"] = Math.Round(sNumberValue, iDecimalSize);
                                                        }
                                                        else
                                                        {
                                                            drWrench["CHAR_VALUE"] = sTag;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An over-long number empties CHAR_VALUE instead of
                                                // keeping the old value. Any exception in this block
                                                // is swallowed, and the row stays as it was.
                                                drWrench["CHAR_VALUE"] = string.Empty;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                            else if (drWrench["DATA_TYPE"].ToString().Trim() == "3")
                            {
                                if (dr["VALUE"].ToString().Trim() != string.Empty)
                                {
                                    // A date value is stored exactly as typed, not reformatted,
                                    // but only when DateTime.TryParse accepts it under the current
                                    // culture.
                                    if (DateTime.TryParse(sTag, out dtDummy))
                                    {
                                        drWrench["CHAR_VALUE"] = sTag;
                                    }
                                }
                            }
                            else if (drWrench["DATA_TYPE"].ToString().Trim() == "1")
                            {
                                if (dr["VALUE"].ToString().Trim() != string.Empty)
                                {
                                    // Text is cut to FIELD_SIZE characters. For example,
                                    // FIELD_SIZE 10 turns "Hello World!" into "Hello Worl". An
                                    // unreadable FIELD_SIZE parses as 0, so any text becomes
                                    // empty.
                                    int.TryParse(drWrench["FIELD_SIZE"].ToString().Trim(), out iLength);
                                    if (sTag.Length > iLength)
                                    {
                                        drWrench["CHAR_VALUE"] = sTag.Substring(0, iLength);
                                    }
                                    else
                                    {
                                        drWrench["CHAR_VALUE"] = sTag.Trim();
                                    }
                                }
                            }
                        }
                    }
                }
                // Accepting the changes marks the edited rows as unchanged, so later code that
                // looks at row states does not see these updates as pending.
                oDsWrenchCustomDocumentDetails.AcceptChanges();
                // The CHAR_LOV table is added only when at least one list entry matched. Callers
                // therefore need to check that it exists before using it.
                if (oDtCheckListsFinal != null && oDtCheckListsFinal.Rows.Count > 0)
                {
                    oDtCheckListsFinal.TableName = "CHAR_LOV";
                    oDsWrenchCustomDocumentDetails.Tables.Add(oDtCheckListsFinal);
                }
                // Returns 1 even when some values were rejected. Rejection shows only as an
                // unchanged or cleared CHAR_VALUE.
                return 1;
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                // Logging is wrapped in its own try block, so a failing logger cannot hide the -1
                // result.
                return -1;
            }
        }

        /// <summary>
        /// Builds a comma-separated list of QUERY_NAME entries for rows of the given object type,
        /// taken from the first table of oDsDtls. The list is returned through the ref
        /// StringBuilder, which is always replaced, even on failure. Returns 1 when the DataSet has
        /// at least one table, even if no rows match, and -1 with a message otherwise.
        /// </summary>
        private int GetProperties(ref StringBuilder sbProperies, int iOBJECT_TYPE, DataSet oDsDtls, ref string rsErr)
        {
            try
            {
                string sCondition = string.Empty;
                sbProperies = new StringBuilder();
                DataTable oDTFiltered;
                string sBuiltProperty = string.Empty;

                // The filter starts from the object type alone. The integration flags below then
                // exclude properties of integrated objects.
                sCondition = " OBJECT_TYPE =" + iOBJECT_TYPE.ToString();
                // When part integration is off, properties whose INTEGRATED_OBJECT is 1 are
                // excluded.
                if (oTools.IntegratePart != 1)
                {
                    sCondition = " OBJECT_TYPE =" + iOBJECT_TYPE.ToString() + " AND INTEGRATED_OBJECT<>1 ";//no part prop
                }
                // When BOM integration is off, the condition is rebuilt from the object type with
                // only INTEGRATED_OBJECT<>2. This replaces any part exclusion set just above.
                if (oTools.IntegrateBOM != 1)
                {
                    sCondition = " OBJECT_TYPE =" + iOBJECT_TYPE.ToString() + "  AND INTEGRATED_OBJECT<>2 "; //no bom prop
                }
                if (oDsDtls != null && oDsDtls.Tables.Count > 0)
                {
                    if (oDsDtls.Tables[0].Rows.Count > 0)
                    {
                        // Setting RowFilter on the shared DefaultView changes the view for any
                        // other user of this table. ToTable then copies only the filtered rows
                        // into a new table.
                        oDsDtls.Tables[0].DefaultView.RowFilter = sCondition;
                        oDsDtls.Tables[0].AcceptChanges();
                        oDTFiltered = oDsDtls.Tables[0].DefaultView.ToTable();
                        oDTFiltered.AcceptChanges();
                        if (oDTFiltered != null && oDTFiltered.Rows.Count > 0)
                        {
                            foreach (DataRow dr in oDTFiltered.Rows)
                            {
                                sBuiltProperty = sbProperies.ToString();
                                // Each name is wrapped in # marks while the list is built, so the
                                // IndexOf check matches whole entries only. For example, "A" is
                                // not found inside "#AB#", and a repeated QUERY_NAME is added
                                // once.
                                if (sBuiltProperty.IndexOf("#" + dr["QUERY_NAME"].ToString().Trim() + "#") == -1)
                                {
                                    if (sbProperies.Length > 0) sbProperies.Append(",");
                                    sbProperies.Append("#");
                                    sbProperies.Append(dr["QUERY_NAME"].ToString().Trim());
                                    sbProperies.Append("#");
                                    // A signed property with a login name also gets an extra
                                    // column entry, "<SIGNATURE_LOGIN_NAME> AS
                                    // <QUERY_FIELD>_LOGIN_NAME", but only when the row's own
                                    // OBJECT_TYPE text equals the requested type.
                                    if (dr["SIGNATURE_LOGIN_NAME"].ToString().Trim().Length > 0 && dr["SIGNATURE"].ToString().Trim() == "1" && dr["OBJECT_TYPE"].ToString().Trim() == iOBJECT_TYPE.ToString())
                                    {
                                        if (sbProperies.Length > 0) sbProperies.Append(",");
                                        sbProperies.Append("#");
                                        sbProperies.Append(dr["SIGNATURE_LOGIN_NAME"].ToString().Trim() + " AS " + dr["QUERY_FIELD"].ToString().Trim() + "_LOGIN_NAME");
                                        sbProperies.Append("#");
                                    }
                                }
                            }
                            // The # marks are removed once the list is complete, leaving plain
                            // entries such as "A,B". Any # inside the names themselves is removed
                            // too.
                            sbProperies.Replace("#", "");
                        }
                    }
                    return 1;
                }
                else
                {
                    // A missing DataSet or one with no tables is an error. A table with no rows is
                    // not, and returns 1 with an empty list.
                    rsErr = MsgManager.GetMessage("M_6124");
                    return -1;
                }
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Joins the trimmed values of one column across the rows of the first table into the ref
        /// StringBuilder, which is replaced first. Leading blank values leave no separator, but
        /// later ones do. For example, "", "A", "", "B" gives "A,,B".
        /// </summary>
        private void GetValue(DataSet oDsDetails, string sField, ref StringBuilder sbValue)
        {
            try
            {
                // The builder is replaced rather than cleared, so the caller's variable ends up
                // holding this new instance.
                sbValue = new StringBuilder();
                if (oDsDetails != null && oDsDetails.Tables.Count > 0 && oDsDetails.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in oDsDetails.Tables[0].Rows)
                    {
                        // The separator is added before a row only when something has already been
                        // written, which is why blanks at the start leave no trace.
                        if (sbValue.Length > 0) sbValue.Append(",");
                        if (!dr[sField].ToString().Trim().Equals(""))
                        {
                            sbValue.Append(dr[sField].ToString().Trim());
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Errors, such as a missing column, are shown to the user in a message box instead
                // of being returned. Whatever had been joined before the error stays in sbValue.
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Turns the update result table into a list of only the failed rows, with Location and
        /// Container copied from the matching document rows, and shows it in a modal frmHelpGrid.
        /// It edits the given DataSet in place: rows are deleted, columns dropped and others
        /// renamed. Any exception, such as a missing column, ends the method silently.
        /// </summary>
        private void ShowCustomPropertyUpdationError(DataSet voDsCustomDocumentDetails, DataSet voDsWrenchCustomDocumentDetails) //error display
        {
            int SL_NO = 1;
            string stitle = "";
            try
            {
                if (voDsWrenchCustomDocumentDetails == null)
                {
                    return;
                }
                if (voDsWrenchCustomDocumentDetails.Tables.Count == 0)
                {
                    return;
                }
                // With no rows, a message is shown, but processing continues into the grid steps
                // below.
                if (voDsWrenchCustomDocumentDetails.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4303"), 2020179, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                stitle = "Details of failure on custom property updation";
                // Rows whose STATUS is not "-1" are marked deleted. AcceptChanges then removes
                // them, so only failures remain.
                foreach (DataRow dr in voDsWrenchCustomDocumentDetails.Tables[0].Rows)
                {
                    if (!dr["STATUS"].ToString().Trim().Equals(Convert.ToInt32(-1).ToString()))
                    {
                        dr.Delete();
                    }
                }
                voDsWrenchCustomDocumentDetails.AcceptChanges();
                // Location and Container start empty. They are filled from every row of
                // voDsCustomDocumentDetails with the same CLASS_ID and CHAR_ID, and when several
                // rows match, the last one wins.
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Add("Location", typeof(string));
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Add("Container", typeof(string));
                voDsWrenchCustomDocumentDetails.AcceptChanges();
                for (int i = 0; i < voDsWrenchCustomDocumentDetails.Tables[0].Rows.Count; i++)
                {
                    foreach (DataRow drin in voDsCustomDocumentDetails.Tables[0].Rows)
                    {
                        if (voDsWrenchCustomDocumentDetails.Tables[0].Rows[i]["CLASS_ID"].ToString().Trim().Equals(drin["CLASS_ID"].ToString().Trim()) && voDsWrenchCustomDocumentDetails.Tables[0].Rows[i]["CHAR_ID"].ToString().Trim().Equals(drin["CHAR_ID"].ToString().Trim()))
                        {
                            voDsWrenchCustomDocumentDetails.Tables[0].Rows[i]["Location"] = drin["LOCATION"].ToString();
                            voDsWrenchCustomDocumentDetails.Tables[0].Rows[i]["Container"] = drin["CONTAINER"].ToString();
                        }
                    }
                }

                // The internal columns are dropped before the grid is shown. Removing a column
                // that is not there throws, which ends the method with no grid shown.
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("MANDATORY");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("LOV");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("view_permit");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("edit_permit");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("DATA_TYPE");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("DATA_WIDTH");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("DECIMAL_WIDTH");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("DEFAULT_VALUE");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("CLASS_ID");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("CHAR_ID");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("DOC_ID");
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Remove("STATUS");
                voDsWrenchCustomDocumentDetails.AcceptChanges();
                /*   now make it more user friendly, by deleting uneccesseary columns and changing Column captions. */
                voDsWrenchCustomDocumentDetails.Tables[0].Columns["CLASS_NAME"].ColumnName = "Class";
                voDsWrenchCustomDocumentDetails.Tables[0].Columns["CAPTION"].ColumnName = "Character";
                voDsWrenchCustomDocumentDetails.Tables[0].Columns["CHAR_VALUE"].ColumnName = "Value in Document";
                voDsWrenchCustomDocumentDetails.Tables[0].Columns["ERROR"].ColumnName = "Failure Reason";
                voDsWrenchCustomDocumentDetails.AcceptChanges();
                /*  Introduce SL No */
                voDsWrenchCustomDocumentDetails.Tables[0].Columns.Add("SL_NO", typeof(int));

                // The serial numbers count from 1 in the current row order and serve as the grid's
                // key column.
                for (int a = 0; a < voDsWrenchCustomDocumentDetails.Tables[0].Rows.Count; a++)
                {
                    voDsWrenchCustomDocumentDetails.Tables[0].Rows[a]["SL_NO"] = SL_NO;
                    SL_NO++;
                }
                voDsWrenchCustomDocumentDetails.AcceptChanges();
                // The primary key needs SL_NO to be unique, which the numbering loop above
                // ensures.
                voDsWrenchCustomDocumentDetails.Tables[0].PrimaryKey = new DataColumn[] { voDsWrenchCustomDocumentDetails.Tables[0].Columns["SL_NO"] };
                voDsWrenchCustomDocumentDetails.AcceptChanges();
                // ShowDialog blocks until the user closes the grid.
                frmHelpGrid fhg = new frmHelpGrid(stitle, voDsWrenchCustomDocumentDetails, "SL_NO");
                fhg.ShowDialog();
            }
            catch
            {
            }
        }
        #endregion

        #region PUBLIC FUNCTIONS

        /// <summary>
        /// Looks up the external applications registered for the file type and checks, through
        /// Is_ExtApplicationExists, that they are available. Returns 1 when none are registered or
        /// the check passes, and -1 with a message when the query fails, the check fails or an
        /// exception occurs.
        /// </summary>
        public int IsApplicationExists(int FileType, ref string rsErr)
        {
            StringBuilder sbQuery = new StringBuilder();
            string[] sQueryParams = new string[1];
            DataSet DsExtApp = new DataSet();
            int iRes = 0;
            string application = string.Empty;

            try
            {
                // The leading "*," is part of the query format given to oTools.GetData, which the
                // other queries in this class use too. FileType is an int, so it is added to the
                // SQL text directly.
                sbQuery.Append("*, Select EXT_APPLICATION from FILE_EXTERNAL_APPLICATION where FILE_TYPE=");
                sbQuery.Append(FileType);

                sQueryParams[0] = sbQuery.ToString();
                iRes = oTools.GetData(oTools.Native, sQueryParams, ref DsExtApp, ref rsErr);
                if (iRes != 1)
                {
                    // The query's own error text is kept after the standard message, so the cause
                    // is not lost.
                    rsErr = MsgManager.GetMessage("M_5953") + rsErr;
                    return -1;
                }
                // Having no registered application is not an error. The method falls through and
                // returns 1.
                if (DsExtApp != null && DsExtApp.Tables.Count > 0 && DsExtApp.Tables[0].Rows.Count > 0)
                {
                    //verify the availablility of application
                    if (!oTools.Is_ExtApplicationExists(DsExtApp))
                    {
                        rsErr = MsgManager.GetMessage("M_5372");
                        return -1;
                    }
                }

                // Reaching this line means either that nothing is registered for the type or that
                // the availability check passed.
                return 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return -1;
            }

        }

        /// <summary>
        /// Checks that the file exists and is writable, then writes the document and custom
        /// property values into it according to its file type.
        /// </summary>
        public int Synchronize_WriteAll(int viDocID, string vsFilePath, ref DataSet roDsDocumentProperties,
            ref DataSet roDsCustomDocumentProperties, int iFileType, int iDocID, ref string rsErr)
        {
            int iRetValue = -1;
            int iRes = -1;
            string sfileExtension = "";
            try
            {
                // A missing file, a missing property DataSet or one with no tables fails at once,
                // before anything is opened or written.
                if (!File.Exists(vsFilePath))
                {
                    rsErr = MsgManager.GetMessage("M_6941");
                    return -1;
                }

                if (roDsDocumentProperties == null)
                {
                    rsErr = MsgManager.GetMessage("M_5583");
                    return -1;
                }
                if (roDsDocumentProperties.Tables.Count == 0)
                {
                    rsErr = MsgManager.GetMessage("M_5583");
                    return -1;
                }

                if (roDsCustomDocumentProperties == null)
                {
                    rsErr = MsgManager.GetMessage("M_5582");
                    return -1;
                }
                if (roDsCustomDocumentProperties.Tables.Count == 0)
                {
                    rsErr = MsgManager.GetMessage("M_5582");
                    return -1;
                }
                // The extension is used only in the "not supported" messages. The writer itself is
                // chosen by iFileType.
                sfileExtension = Path.GetExtension(vsFilePath);

                if (vsFilePath.Trim().Length > 0)
                {
                    // A read-only file is rejected before any application is started. The fixed
                    // message replaces whatever text CanWrite put in rsErr.
                    if (!oTools.CanWrite(vsFilePath, ref rsErr))
                    {
                        rsErr = "Mapping Failed,Selected file is read-only.";
                        return -1;
                    }
                }

                 // iFileType selects the writer: 0 Word, 1 Excel, 2 AutoCAD, 3 Microstation, 4
                 // Solid Edge, 5 SolidWorks, 6 Inventor, 7 Outlook, 8 HTML. Any other value is
                 // rejected.
                 switch (iFileType)
                    {
                        case 0:
                          AppLink.Word_Interface Word = new Word_Interface(ref oTools);                              
                              // Custom properties are written first, and only when there are rows.
                              // A failure stops the method before the document properties are
                              // written.
                              if (roDsCustomDocumentProperties != null && roDsCustomDocumentProperties.Tables.Count > 0 && roDsCustomDocumentProperties.Tables[0].Rows.Count > 0)
                              {     
                                  iRetValue = Word.Word_SetValues(vsFilePath, ref roDsCustomDocumentProperties, ref rsErr);
                                  if (iRetValue == -1)
                                  {                                    
                                      return -1;
                                  }
                              }
                              // GetSignatureFile is given the document properties just before they
                              // are written, so any changes it makes to them are included in the
                              // write.
                              GetSignatureFile(roDsDocumentProperties);
                              iRetValue = Word.Word_SetValues(vsFilePath, ref roDsDocumentProperties, ref rsErr);
                              if (iRetValue == -1)
                              {                                    
                                  return -1;
                              }
                            
                            break;
                        case 1:
                            // The Excel writer depends on the user's ENABLE_HEADER_FOOTER setting,
                            // which is read from USER_MSTR for the current login name.
                            AppLink.ExcelInterface Excel = new ExcelInterface(ref oTools);

                            {
                                DataSet dsUserInfo = new DataSet();      
                                string[] sQueryParams = new string[1];

                                string rsErrr = string.Empty;                                
                                // Single quotes in the login name are doubled so that the name
                                // stays inside the SQL string literal.
                                sQueryParams[0] = "*,SELECT isnull(ENABLE_HEADER_FOOTER,0) as ENABLE_HEADER_FOOTER FROM USER_MSTR WHERE LOGIN_NAME=N'" + oTools.LoginName.ToString().Replace("'", "''") + "'";

                                int iRETVal = 0;
                                iRETVal = oTools.GetData(oTools.Native, sQueryParams, ref dsUserInfo,ref rsErrr);
                                if (iRETVal != 1)
                                    throw new Exception(rsErrr);
                                
                                int iEnableHeaderFooter = 0;
                                if (dsUserInfo != null && dsUserInfo.Tables.Count > 0 && dsUserInfo.Tables[0].Rows.Count > 0)
                                {
                                    // When the user row is missing, the setting stays 0 and the
                                    // SSG writer is used.
                                    iEnableHeaderFooter = Convert.ToInt32(dsUserInfo.Tables[0].Rows[0]["ENABLE_HEADER_FOOTER"].ToString());
                                }
                                if (roDsCustomDocumentProperties != null && roDsCustomDocumentProperties.Tables.Count > 0 && roDsCustomDocumentProperties.Tables[0].Rows.Count > 0)
                                {
                                    // Both writes here must return exactly 1. Any other result
                                    // returns -1, with the writer's message left in rsErr.
                                    if (iEnableHeaderFooter == 1) // 1 = Normal [Header and footer handled].
                                        iRetValue = Excel.Excel_SetValues(vsFilePath, ref roDsCustomDocumentProperties, ref rsErr);
                                    else //0 = SSG  [header and footer not supported].
                                        iRetValue = Excel.Excel_SetValuesSSG(vsFilePath, ref roDsCustomDocumentProperties, ref rsErr);
                                   
                                    if (iRetValue != 1)
                                    {                                       
                                        return -1;
                                    }
                                }
                                // As with Word, the signature handling runs before the document
                                // properties are written, and only after the custom properties
                                // were written successfully.
                                GetSignatureFile(roDsDocumentProperties);
                                if (iEnableHeaderFooter == 1)
                                    iRetValue = Excel.Excel_SetValues(vsFilePath, ref roDsDocumentProperties, ref rsErr);
                                else
                                    iRetValue = Excel.Excel_SetValuesSSG(vsFilePath, ref roDsDocumentProperties, ref rsErr);
                               
                                if (iRetValue != 1)
                                {                                   
                                    return -1;
                                }
                            }
                            break;
                        case 2:
                            string sErr = string.Empty;

                            // For the AutoCAD branch, and for the Solid Edge, SolidWorks and
                            // Inventor branches below, failure is judged only by a non-empty error
                            // text. The returned number is not checked, and the method reaches
                            // iRes = 1 when sErr stays empty.
                            iRetValue = AutoCadMapping(viDocID, vsFilePath, ref roDsDocumentProperties, ref roDsCustomDocumentProperties, ref sErr);

                            if (sErr != string.Empty)
                            {
                                rsErr = MsgManager.GetMessage("M_6030") + sErr;
                                return -1;
                            }

                            break;
                        case 3:
                            // Any running process named "ustation" blocks the mapping. The user
                            // has to close it before the file can be written.
                            Process[] objMicrostationProcess = Process.GetProcessesByName("ustation");
                            if (objMicrostationProcess.Length != 0)
                            {
                                iRetValue = -1;
                                rsErr = " Another instance of Microstation is already running. Please end the running instance and try again.";
                                return -1;
                            }
                            // This branch writes the error into rsErr directly, so the message
                            // prefix is added to that same text.
                            iRetValue = MicrostationMapping(vsFilePath, ref roDsDocumentProperties, ref roDsCustomDocumentProperties, ref rsErr);
                            if (rsErr != string.Empty)
                            {
                                rsErr = MsgManager.GetMessage("M_6030") + rsErr;
                                return -1;
                            }

                            break;
                        case 4:
                            // sErr is declared in case 2 but shares the switch's scope, so each
                            // later case resets it before use.
                            sErr = string.Empty;

                            iRetValue = SolidEdgeMapping(vsFilePath, ref roDsDocumentProperties, ref roDsCustomDocumentProperties, ref sErr);

                            if (sErr != string.Empty)
                            {
                                rsErr = MsgManager.GetMessage("M_6031") + sErr;
                                return -1;
                            }

                            break;
                        case 5:
                            sErr = string.Empty;

                            iRetValue = SolidWorksMapping(vsFilePath, ref roDsDocumentProperties, ref roDsCustomDocumentProperties, ref sErr);

                            if (sErr != string.Empty)
                            {
                                rsErr = MsgManager.GetMessage("M_6031") + sErr;
                                return -1;
                            }

                            break;
                        case 6:
                            sErr = string.Empty;

                            iRetValue = UpdateInventorTemplate(vsFilePath, ref roDsDocumentProperties, ref roDsCustomDocumentProperties, ref sErr);

                            if (sErr != string.Empty)
                            {
                                rsErr = MsgManager.GetMessage("M_6031") + sErr;
                                return -1;
                            }

                            break;
                        case 7:
                            sErr = string.Empty;
                            // Unlike the CAD branches, the Outlook branch fails on a return value
                            // below 1, whatever the error text.
                            iRetValue = OutLookMapping(vsFilePath, viDocID, ref roDsDocumentProperties, ref roDsCustomDocumentProperties, ref sErr);

                            if (iRetValue < 1)
                            {
                                rsErr = MsgManager.GetMessage("M_6031") + sErr;
                                return -1;
                            }

                            break;
                        case 8:
                            // For HTML Files
                            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                            // OptionFixNestedTags lets the parser repair badly nested tags, so
                            // fewer parse errors are raised.
                            doc.OptionFixNestedTags = true;
                            doc.Load(vsFilePath);
                            //removing the meta tag
                            HtmlNodeCollection htmlNodecollection = doc.DocumentNode.SelectNodes("//meta");
                            // Only the first meta tag is removed, and the file is saved right
                            // away, before parse errors are checked. The file is therefore changed
                            // even if the method then reports the type as unsupported.
                            if (htmlNodecollection != null)
                            {
                                htmlNodecollection[0].Remove();
                                doc.Save(vsFilePath);
                            }
                            // Any parse error stops the HTML mapping and the method returns -1
                            // with rsErr set.
                            if (doc.ParseErrors != null && doc.ParseErrors.Count() > 0)
                            {
                                rsErr = sfileExtension + " type files are not supported";
                                return -1;
                            }
                            else
                            {  //doc empty check
                                if (doc.DocumentNode != null)
                                {
                                    // Named anchors act as bookmarks. Each name is looked up in
                                    // BOOKMARK_MSG, and the first matching row's VALUE becomes the
                                    // anchor's inner HTML.
                                    var linkNodes = doc.DocumentNode.SelectNodes("//a");
                                    //anchor tag empty check
                                    if (linkNodes != null)
                                    { 
                                        //set workflow property values
                                        foreach (var linkNode in linkNodes)
                                        {
                                            try
                                            {
                                                //anchor tag with name attribute check
                                                if (linkNode.Attributes["name"] != null)
                                                {
                                                    // Single quotes in the name are doubled inside the
                                                    // Select filter. For example, a bookmark O'Brien is
                                                    // matched as 'O''Brien'.
                                                    var BookmarkProperty = linkNode.Attributes["name"].Value;
                                                    DataRow[] foundRows = roDsDocumentProperties.Tables[0].Select("BOOKMARK_MSG='" + BookmarkProperty.Replace("'", "''") + "'");
                                                    if (foundRows.Count() > 0)
                                                    {
                                                        // VALUE is set as inner HTML, so any markup in a
                                                        // value is parsed as HTML rather than shown as text.
                                                        // An error on one anchor is swallowed, and the loop
                                                        // moves on to the next.
                                                        linkNode.InnerHtml = foundRows[0]["VALUE"].ToString();
                                                    }
                                                }
                                            }
                                            catch { }

                                        }
                                        // Custom values are written after the document values, so
                                        // an anchor found in both tables ends up with the custom
                                        // value.
                                        if (roDsCustomDocumentProperties != null && roDsCustomDocumentProperties.Tables.Count > 0 && roDsCustomDocumentProperties.Tables[0].Rows.Count > 0)
                                        { 
                                            //set custom property values
                                            foreach (var linkNode in linkNodes)
                                            {
                                                // Anchors without a name are skipped. Unlike the
                                                // loop above, this loop has no try block, so an
                                                // error here ends the method with -1.
                                                if (linkNode.Attributes["name"] == null)
                                                    continue;
                                                var BookmarkProperty = linkNode.Attributes["name"].Value;
                                                DataRow[] foundRows = roDsCustomDocumentProperties.Tables[0].Select("BOOKMARK_MSG='" + BookmarkProperty.Replace("'", "''") + "'");
                                                if (foundRows.Count() > 0)
                                                {
                                                    linkNode.InnerHtml = foundRows[0]["VALUE"].ToString();
                                                }
                                            }
                                        }
                                    }
                                    //save into file
                                    doc.Save(vsFilePath);
                                }
                            }

                            break;
                        default:
                            // An unknown iFileType leaves the file untouched and reports its
                            // extension as unsupported.
                            rsErr = sfileExtension + " type files are not supported";
                            return -1;
                    }

                // Success is set only when the switch completes. Every early return and every
                // caught exception leaves iRes at -1.
                iRes = 1;
            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }

            // iRes is returned, not iRetValue, so a branch that finishes without returning early
            // counts as success whatever number its writer gave back.
            return iRes;
        }
        #endregion
    }
}

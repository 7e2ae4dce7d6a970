/*
 * Describes and runs the meeting search. GetSchemaSearch hands the caller empty INPUT_MAIN and
 * INPUT_CRITERIA_DETAILS tables to fill. ObjectSearch turns the filled criteria into a
 * parameterized query over MOM_MASTER joined to MOM_ATTENDEES. It pages that query with LIMIT and
 * OFFSET and returns a fresh DataSet. Both methods work through the Tools instance given to the
 * constructor, which runs queries, converts values and logs errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Shared;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.Search;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The gateway's object search. The input (GetSchemaSearch): INPUT_MAIN (PROCESS_ID, ROW_COUNT, PAGE_NUMBER) and
    /// INPUT_CRITERIA_DETAILS (PROCESS_ID, FIELD_NAME, FIELD_VALUE); values of one field are alternatives, fields together
    /// must all hold. The answer is the table SEARCH_RESULT.
    /// </summary>
    public class cSearch
    {
        /// <summary>
        /// Shared with the caller through the constructor; every query, int conversion and error
        /// log in this class goes through it.
        /// </summary>
        private Tools oTools;

        public cSearch(ref Tools roTools)
        {
            oTools = roTools;
        }

        public ReturnCode_Nucleus GetSchemaSearch(ref DataSet roDs, SearchableObject eObject, ref string rsErr)
        {
            // Whatever DataSet the caller passed is dropped and replaced, so the caller always
            // gets exactly these two empty tables.
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("ROW_COUNT", typeof(int));
            oDt.Columns.Add("PAGE_NUMBER", typeof(int));
            oDt = roDs.Tables.Add("INPUT_CRITERIA_DETAILS");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("FIELD_NAME", typeof(string));
            oDt.Columns.Add("FIELD_VALUE", typeof(string));
            return ReturnCode_Nucleus.Success;
        }

        /// <summary>
        /// MEETING_SEARCH: the meetings (MOM_MASTER) with their attendees (MOM_ATTENDEES), searched by LOGIN_NAME, USER_TYPE
        /// (the attendee's role) and MINUTES_STATUS (MOM_MASTER.STATUS); SEARCH_RESULT gives MEETING_ID, MEETING_REF_NO, DESCRIPTION.
        /// </summary>
        public ReturnCode_Nucleus ObjectSearch(ref DataSet roDsInput, SearchableObject eObject, SearchResultMode eMode, string sView,
            ref DataSet roDsResult, ref string rsErr)
        {
            try
            {
                // The only criterion names accepted, each mapped to the column it filters.
                Dictionary<string, string> oFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "LOGIN_NAME", "A.LOGIN_NAME" }, { "USER_TYPE", "A.USER_TYPE" }, { "MINUTES_STATUS", "M.STATUS" }
                };
                List<string> oWhere = new List<string>();
                List<object> oValues = new List<object>();
                // Names are upper-cased before grouping, so differently cased rows land in one
                // group. Rows LOGIN_NAME=a, login_name=b, USER_TYPE=2 become "(A.LOGIN_NAME::text
                // = @p0 OR A.LOGIN_NAME::text = @p1) AND (A.USER_TYPE::text = @p2)".
                foreach (IGrouping<string, DataRow> oField in roDsInput.Tables["INPUT_CRITERIA_DETAILS"].AsEnumerable().GroupBy(r => Convert.ToString(r["FIELD_NAME"]).ToUpper()))
                {
                    // One unknown name aborts the whole search; the catch below puts this message
                    // in rsErr and returns Exception.
                    if (!oFields.ContainsKey(oField.Key)) throw new Exception("A meeting is not searched by " + oField.Key);
                    List<string> oAny = new List<string>();
                    foreach (DataRow oRow in oField)
                    {
                        // The parameter index is taken before the value is added, so numbering
                        // runs on across groups. The ::text cast lets string values match non-text
                        // columns.
                        oAny.Add(oFields[oField.Key] + "::text = @p" + oValues.Count);
                        oValues.Add(Convert.ToString(oRow["FIELD_VALUE"]));
                    }
                    oWhere.Add("(" + string.Join(" OR ", oAny) + ")");
                }
                // Without an INPUT_MAIN row, the search returns at most 1000 rows, starting at
                // page 1.
                DataRow oMain = roDsInput.Tables["INPUT_MAIN"].Rows.Count > 0 ? roDsInput.Tables["INPUT_MAIN"].Rows[0] : null;
                // Zero or negative ROW_COUNT and PAGE_NUMBER are raised to 1. With ROW_COUNT 50
                // and PAGE_NUMBER 3, the query gets LIMIT 50 OFFSET 100.
                int iRows = oMain == null ? 1000 : Math.Max(1, oTools.ConvertToInt(oMain["ROW_COUNT"]));
                int iPage = oMain == null ? 1 : Math.Max(1, oTools.ConvertToInt(oMain["PAGE_NUMBER"]));
                // The join yields one row per attendee, hence DISTINCT. Ordering by MOM_ID keeps
                // pages consistent. With no criteria, no WHERE is added, and every meeting with at
                // least one attendee qualifies.
                DataTable oDt = oTools.Query("SELECT DISTINCT M.MOM_ID MEETING_ID, M.MOM_REF_NO MEETING_REF_NO, M.REMARKS DESCRIPTION FROM MOM_MASTER M "
                    + "INNER JOIN MOM_ATTENDEES A ON A.MOM_ID = M.MOM_ID" + (oWhere.Count > 0 ? " WHERE " + string.Join(" AND ", oWhere) : string.Empty)
                    + " ORDER BY M.MOM_ID LIMIT " + iRows + " OFFSET " + ((iPage - 1) * iRows), oValues.ToArray());
                oDt.TableName = "SEARCH_RESULT";
                roDsResult = new DataSet();
                roDsResult.Tables.Add(oDt);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ObjectSearch", "cSearch", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Exception;
            }
        }
    }
}

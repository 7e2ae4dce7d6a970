/*
 * Reads and updates order data for a WinForms client. Each method builds a SQL string, passes it
 * in a string array to oTools.GetData against oTools.Native, and hands back the resulting DataSet
 * or a value from its first row through ref parameters, while the int return carries a status
 * code. Many readers show an "Initilising..." status text and a wait cursor around the query and
 * restore both before returning. The reopen and correspondence methods instead fill a schema
 * DataSet obtained from cProject and submit it through that class. Every method relies on the
 * Shared.Tools instance given to the constructor, and no method other than the constructor writes
 * a field.
 */
#region

using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Nucleus_GateWay;
using Shared;
using WMsg;
using WSecurity;

#endregion

namespace Utilities
{
    /// <summary>
    /// Holds only the Tools reference and two helpers built from it. Each public method stands
    /// alone, so once the constructor has run they can be called in any order.
    /// </summary>
    public class OrderTools
    {
        /// <summary>
        /// Shared helper used throughout: every query goes through its GetData, status text through
        /// Msg, and caught exceptions through ErrorLog.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// Created in the constructor from the same Tools reference as oTools.
        /// </summary>
        private WSecurity.Tools oSecurity;
        private CSecurity oNewSecurity;

        /// <summary>
        /// Decides whether the current login may open the project that owns a ALRARO, document,
        /// project or task. Returns 1 for yes and 0 for no. The answer is also 1 when the object
        /// has no owning order, when the first query returns no row, and for any other object type.
        /// </summary>
        public int IsProjectRes(int iObject_ID, Enumerators.Objects eObject_Type, string sErr)
        {
            // Two queries go out in one GetData call: strSql[0] finds the owning order and
            // strSql[1] counts the current login's ways into that order. The code below reads
            // their results as Tables[0] and Tables[1] in that order.
            string[] strSql = new string[2];
            // Starts at 0, so a throw while building the SQL or inside GetData reports no access
            // through the catch.
            int iRetVal = 0;
            DataSet ds = new DataSet();
            int iCount = 0;
            int iOrder_Id = 0;
            try
            {
                switch (eObject_Type)
                {
                    // For an ALRARO object the owning order is ALRARO_HEADER.ORDER_ID. The count's
                    // UNION merges three routes: a row for the login in ORDER_RESOURCES, a row in
                    // ORDER_VIEW_RESOURCES, or the order flagged ORDER_VIEW_ALL_RESOURCES=1. UNION
                    // drops duplicate ORDER_IDs, so an order reached by several routes is counted
                    // once.
                    case Enumerators.Objects.ALRARO:
                        strSql[0] = "*,Select ORDER_ID from ALRARO_HEADER WHERE ALRARO_ID=" + iObject_ID.ToString();
                        // The login name passes through oTools.CompileSQL before it is placed
                        // inside the N'...' literal. The object id is written as digits by
                        // int.ToString.
                        strSql[1] =
                            "*,Select count(*) CNT from (Select ORS.ORDER_ID from ORDER_RESOURCES ORS  " +
                                "inner JOIN ALRARO_HEADER WH ON WH.ORDER_ID=ORS.ORDER_ID " +
                                "WHERE WH.ALRARO_ID=" + iObject_ID.ToString() + " AND " +
                                "ORS.LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "' UNION Select ORS.ORDER_ID from ORDER_VIEW_RESOURCES ORS  " +
                                "inner JOIN ALRARO_HEADER WH ON WH.ORDER_ID=ORS.ORDER_ID " +
                                "WHERE WH.ALRARO_ID=" + iObject_ID.ToString() + " AND ORS.LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) +
                                "'  UNION SELECT ORDER_ID FROM ORDER_MASTER WHERE ORDER_ID IN (SELECT ORDER_ID FROM ALRARO_HEADER WHERE ALRARO_ID=" +
                                    iObject_ID.ToString() + " )  and  ORDER_VIEW_ALL_RESOURCES =1)TT";
                        break;
                    // Documents are resolved through DOC_INFO.IDOC_ID, with the same three-route
                    // UNION as the ALRARO case.
                    case Enumerators.Objects.Document:
                        {
                            strSql[0] = "*,Select ORDER_ID from DOC_INFO WHERE IDOC_ID=" + iObject_ID.ToString();
                            strSql[1] =
                                "*,Select count(*) CNT from (Select ORS.ORDER_ID  from ORDER_RESOURCES ORS  " +
                                "inner JOIN DOC_INFO DI ON DI.ORDER_ID=ORS.ORDER_ID WHERE DI.IDOC_ID=" + iObject_ID.ToString() +
                                " AND ORS.LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "' UNION Select ORS.ORDER_ID  from ORDER_VIEW_RESOURCES ORS  " +
                                "inner JOIN DOC_INFO DI ON DI.ORDER_ID=ORS.ORDER_ID " +
                                "WHERE DI.IDOC_ID=" + iObject_ID.ToString() + " AND ORS.LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) +
                                "'  UNION SELECT ORDER_ID FROM ORDER_MASTER WHERE ORDER_ID IN (SELECT ORDER_ID FROM DOC_INFO WHERE IDOC_ID=" +
                                    iObject_ID.ToString() + " )and ORDER_VIEW_ALL_RESOURCES =1 )TT";
                            break;
                        }
                    // For a project the object id is the order id itself, so strSql[0] returns a
                    // row only when that ORDER_MASTER row exists.
                    case Enumerators.Objects.Project:
                        {
                            strSql[0] = "*,Select ORDER_ID from ORDER_MASTER WHERE ORDER_ID=" + iObject_ID.ToString();
                            strSql[1] =
                                "*, Select count(*) CNT from ( " +
                                " Select order_ID from ORDER_RESOURCES ORS  WHERE ORS.ORDER_ID=" + iObject_ID.ToString() + " AND ORS.LOGIN_NAME =  N'" +
                                oTools.CompileSQL(oTools.LoginName) + "' UNION " +
                                "Select order_ID from ORDER_VIEW_RESOURCES ORVS  WHERE ORVS.ORDER_ID=" + iObject_ID.ToString() + " AND ORVS.LOGIN_NAME =  N'"
                                    + oTools.CompileSQL(oTools.LoginName) + "' UNION " +
                                " SELECT ORDER_ID FROM ORDER_MASTER WHERE ORDER_VIEW_ALL_RESOURCES =1 AND ORDER_ID=" + iObject_ID.ToString() + ") T";
                            break;
                        }
                    // Tasks reach their order through ALRARO_DETAILS.TASK_ID joined to
                    // ALRARO_HEADER.
                    case Enumerators.Objects.Task:
                        strSql[0] =
                           "*,Select ORDER_ID from ALRARO_HEADER WH INNER JOIN  ALRARO_DETAILS ALRARO ON ALRARO.ALRARO_ID=WH.ALRARO_ID WHERE  ALRARO.TASK_ID=" +
                           iObject_ID.ToString();
                        // Unlike the other three cases, the task count looks only at
                        // ORDER_RESOURCES. A login listed only in ORDER_VIEW_RESOURCES, or an
                        // order open to all resources, gives CNT 0 for a task.
                        strSql[1] =
                            "*,Select count(*) CNT " +
                                "from ORDER_RESOURCES ORS  " +
                                "inner JOIN ALRARO_HEADER WH ON WH.ORDER_ID=ORS.ORDER_ID " +
                                "inner JOIN ALRARO_DETAILS ALRARO ON ALRARO.ALRARO_ID=Wh.ALRARO_ID " +
                                "WHERE ALRARO.TASK_ID=" + iObject_ID.ToString() + " AND " +
                                "ORS.LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                        break;
                    // Returns before any SQL is built, so no GetData call and no error message
                    // happen for these types.
                    default:
                        return 1;
                }

                if (strSql[0].Length > 0)
                {
                    // GetData fills ds through ref. The code treats a return of 1 as a successful
                    // read and anything else as a failure.
                    iRetVal = oTools.GetData(oTools.Native, strSql, ref ds, ref sErr);
                    if (iRetVal == 1)
                    {
                        // Reset to 0 so that the explicit grants below are the only ways back to
                        // 1.
                        iRetVal = 0;
                        // Both result tables must exist and the first must have a row. When
                        // strSql[0] finds no row, the object has no known order and the else
                        // branch grants access.
                        if (ds != null && ds.Tables.Count > 1 && ds.Tables[0].Rows.Count > 0)
                        {
                            // TryParse leaves iOrder_Id at 0 for DBNull or non-numeric text. That
                            // sends control to the grant branch, as does an empty count table.
                            int.TryParse(ds.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iOrder_Id);
                            if (iOrder_Id > 0 && ds.Tables[1].Rows.Count > 0)
                            {
                                int.TryParse(ds.Tables[1].Rows[0]["CNT"].ToString(), out iCount);
                                // Example: a login listed in ORDER_VIEW_RESOURCES for order 57
                                // gives CNT 1, so iRetVal becomes 1. With no matching route CNT is
                                // 0 and the result stays 0.
                                if (iCount > 0)
                                {
                                    iRetVal = 1;
                                }
                            }
                            else
                            {
                                iRetVal = 1;
                            }
                         }
                        else
                        {
                            iRetVal = 1;
                        }

                    }
                    else
                    {
                        // The M_6116 text is put in front of GetData's own error text, and access
                        // is refused with 0.
                        sErr = MsgManager.GetMessage("M_6116") + sErr;
                        iRetVal = 0;
                    }
                }
                else
                {
                    iRetVal = 1;
                }

                return iRetVal;
            }
            catch (Exception exc)
            {
                // Returns iRetVal as it stood at the throw. That is 0 for any exception raised
                // while building the SQL, inside GetData, or while reading ds.
                sErr = exc.Message;
                // ErrorLog sits in its own empty catch, so a logging failure cannot replace the
                // result being returned; the other methods repeat this pattern.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }

                return iRetVal;
            }
            finally
            {
                ds = null;
                strSql = null;
            }
        }

        /// <summary>
        /// Stores the caller's Tools reference and passes it to both helpers. Every other method
        /// uses oTools, so an instance is only usable once this has run.
        /// </summary>
        public OrderTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
            oSecurity = new WSecurity.Tools(ref roTools);
            oNewSecurity = new CSecurity(ref roTools);
        }

        /// <summary>
        /// Looks up ORDER_MASTER.GENO_KEY for the order. Whether iGenokey is written depends only
        /// on ds having a first row. With no row it keeps the caller's value, and with DBNull or
        /// non-numeric text TryParse sets it to 0.
        /// </summary>
        public void GetGenokey(int iOrderID, ref int iGenokey)
        {
            string[] sSql = new string[1];
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            int iRet = -1;

            sSql[0] = " *,SELECT GENO_KEY FROM ORDER_MASTER WHERE ORDER_ID = " + iOrderID;
            iRet = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
            if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
            {
                int.TryParse(oDs.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenokey);
            }
        }

        /// <summary>
        /// Fetches the number and descriptions of one order into roDs. Returns GetData's own code,
        /// or -1 if building or running the query throws; in that case sErr gets the exception
        /// message and the error is logged.
        /// </summary>
        public int Get_Order_Details(int iOrderId, ref DataSet roDs, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[1];
            // The status text and wait cursor set here are undone by the Msg() and Cursors.Default
            // lines after the try. Those lines run on both the normal path and the exception path,
            // because the catch does not rethrow.
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                strSql[0] =
                    "*,SELECT  " 
                    + "ORDER_ID, " 
                    + "ORDER_NO, " 
                    + "ORDER_DESCRIPTION, " 
                    + "ORDER_SHORT_DESCRIPTION " 
                    + "FROM  " 
                    + "ORDER_MASTER  " 
                    + "WHERE ORDER_ID =" + iOrderId.ToString();
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref roDs, ref sErr);
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
            }
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Lists every board in BOARD_MSTR ordered by BOARD_CODE, with a constant CHK column of 0
        /// on each row. Returns GetData's code, or -1 after a logged exception. Unlike the order
        /// readers, it changes neither the status text nor the cursor.
        /// </summary>
        public int Get_AllBoardList(ref DataSet roDsBoard, ref string rsErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[1];

            try
            {
                strSql[0] = "*,SELECT " +
                            "DISTINCT  " +
                            "0 as CHK, " +
                            "BOARD_CODE, " +
                            "DESCRIPTION " +
                            " FROM   " +
                            "BOARD_MSTR order by BOARD_CODE";
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref roDsBoard, ref rsErr);

            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
            }
            return iReturnValue;
        }

        /// <summary>
        /// Fetches the full ORDER_MASTER rows for every ORDER_ID in the first table of roOrderID in
        /// a single query. Returns GetData's code, or -1 on an exception or the null check below.
        /// </summary>
        public int Get_Order_Details(DataSet roOrderID, ref DataSet roDs, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[2];
            string sOr = "";
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // A null DataSet sets the M_6504 message and jumps to EndL1. That skips the query
                // but still restores the status and cursor, and the return stays -1.
                if (roOrderID == null || !(roOrderID.Tables.Count >= 0) ||
                    !(roOrderID.Tables[0].Rows.Count >= 0))
                {
                    sErr = oTools.GetMessage(MsgManager.GetMessage("M_6504"), 2070003, true);
                    goto EndL1;
                }
                // The WHERE starts with ORDER_ID=-999 so each id can be appended as " OR
                // ORDER_ID=n" with no special first case. With no rows in the input, only order
                // -999 is asked for.
                strSql[0] =
                    "*, SELECT  " +
                        "ORDER_ID, " +
                        "ORDER_NO, " +
                        "ORDER_DESCRIPTION, " +
                        "ORDER_SHORT_DESCRIPTION, " +
                        "START_DATE, " +
                        "END_DATE, " +
                        "CUSTOMER, " +
                        "ORDER_STATUS, " +
                        "PROJECT_MANAGER, " +
                        "PM_DESIGNATION," +
                        "AGING_DAYS  " +
                    "FROM  " +
                        "ORDER_MASTER" +
                    " WHERE ORDER_ID=-999 ";
                // Example: input rows with ORDER_ID 12 and 40 end the WHERE as "ORDER_ID=-999  OR
                // ORDER_ID=12 OR ORDER_ID=40". Convert.ToInt32 lets only integer text reach the
                // SQL; DBNull or other text throws, is logged, and leaves -1.
                foreach (DataRow dr in roOrderID.Tables[0].Rows)
                {
                    sOr = sOr + " OR ORDER_ID=" + Convert.ToInt32(dr["ORDER_ID"].ToString()).ToString();
                }
                strSql[0] = strSql[0] + sOr;
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref roDs, ref sErr);
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
            }
            EndL1:
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Maps an order number to its ORDER_ID. Returns 1 when the result has at least one row,
        /// and writes the first row's id to iOrderID when GetData also returned a positive code.
        /// Returns -1 when nothing matches or anything throws, leaving iOrderID as passed.
        /// </summary>
        public int Find_OrderId(string sOrderNo, ref int iOrderID, ref string sErrFind)
        {
            int iReturnValue = -1;
            string sHelpName = "";
            string[] strSql = new string[1];
            DataSet ds = null;
            // The order number passes through oTools.CompileSQL before it goes inside the N'...'
            // literal. The match is an equality test, not a pattern.
            strSql[0] = "*,SELECT  ORDER_ID FROM ORDER_MASTER WHERE ORDER_NO = N'" + oTools.CompileSQL(sOrderNo) + "'";
            try
            {
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref ds, ref sHelpName);
                // A null ds or a missing table throws here, and the catch sends control to EndL1
                // with -1.
                if (ds.Tables[0].Rows.Count < 1)
                {
                    iReturnValue = -1;
                    goto EndL1;
                }
                if (iReturnValue > 0)
                {
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            iOrderID = Convert.ToInt32(ds.Tables[0].Rows[0]["ORDER_ID"].ToString());
                        }
                    }
                }
            }
            catch
            {
                goto EndL1;
            }
            // Reached only after the row check passed, so 1 means a match was found.
            iReturnValue = 1;
            EndL1:
            return iReturnValue;
        }

        /// <summary>
        /// Returns an order's START_DATE and END_DATE as the text ToString gives for each value, so
        /// DBNull becomes an empty string. Returns GetData's code, or -1 if GetData itself throws.
        /// </summary>
        public int Get_Order_Dates(int iOrderID, ref string sEndDate, ref string sStartDate, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[2];
            DataSet ds = new DataSet();
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                strSql[0] = "*,SELECT END_DATE,START_DATE FROM " +
                                " ORDER_MASTER " +
                                " WHERE ORDER_ID =" + iOrderID.ToString();
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref ds, ref sErr);
                // The dates are read only when GetData returns 1 and a table exists. Rows[0] is
                // taken without a row check: with no row it throws, the catch writes sErr and
                // logs, and the return is still the 1 that GetData gave.
                if (iReturnValue == 1)
                {
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            sStartDate = ds.Tables[0].Rows[0]["START_DATE"].ToString();
                            sEndDate = ds.Tables[0].Rows[0]["END_DATE"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
            }
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Lists the login, user name and group of each resource assigned to the order in
        /// ORDER_RES_GROUP. Returns 1 on success, GetData's own code when that is not 1, and -1 if
        /// anything throws; the catch leaves sErr untouched.
        /// </summary>
        public int Get_ResoucePool(int iOrderID, ref DataSet oDsRes, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[2];
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Joining USERS_IN_GROUP on both group and login keeps only assignments whose
                // login is also a member of that group there. The inner join to USER_MSTR drops
                // logins that have no user record.
                strSql[0] =
                    "*,SELECT  " +
                    "ORDER_RES_GROUP.LOGIN_NAME," +
                    "USER_MSTR.USER_NAME," +
                    "ORDER_RES_GROUP.USER_GROUP_ID as GROUP_CODE " +
                    "FROM  " +
                    "USERS_IN_GROUP " +
                    "INNER JOIN USER_MSTR ON " +
                    "USERS_IN_GROUP.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                    "INNER JOIN ORDER_RES_GROUP ON " +
                    "USERS_IN_GROUP.GROUP_CODE = ORDER_RES_GROUP.USER_GROUP_ID AND " +
                    "USERS_IN_GROUP.LOGIN_NAME = ORDER_RES_GROUP.LOGIN_NAME " +
                    "WHERE(ORDER_RES_GROUP.ORDER_ID =" + iOrderID.ToString() + ")";

                iReturnValue = oTools.GetData(oTools.Native, strSql, ref oDsRes, ref sErr);
                if (iReturnValue != 1)
                {
                    goto EndL1;
                }
            }
            catch
            {
                goto EndL1;
            }
            iReturnValue = 1;
            EndL1:
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Lists the distinct logins and groups of team iTeamId. The list can be narrowed to those
        /// also in the order's resource pool for a system, an area, or both. Returns 1 on success,
        /// GetData's non-1 code, or -1 on an exception.
        /// </summary>
        public int Get_ResoucePool(int iTeamId, int iOrderID, int iSystemId, int iAreaCodeID, ref DataSet oDsRes, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[1];
            string sOrderSystemResPool = "";
            string sOrderAreaResPool = "";
            string sOrderSubSystemPool = string.Empty, sOrderSubAreaPool = string.Empty;
            string sTeamRes = "";
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // System pool: the resources attached to order iOrderID's system row iSystemId.
                // USER_MSTR is left joined, so a login without a user record stays in with a null
                // USER_NAME. The USER_GROUP_MSTR inner join drops rows whose group is not in the
                // master.
                sOrderSystemResPool =
                    "(SELECT " +
                    "  ORDER_SYSTEM.ORDER_ID, " +
                    "ORDER_SYSTEM.PART_ID, " +
                    "ORDER_SYSTEM_RESOURCES.LOGIN_NAME, " +
                    "USER_MSTR.USER_NAME, " +
                    " ORDER_SYSTEM_RESOURCES.USER_GROUP_ID AS GROUP_CODE," +
                    "USER_GROUP_MSTR.GROUP_DESC " +
                    " FROM  " +
                    "ORDER_SYSTEM " +
                    "INNER JOIN  ORDER_SYSTEM_RESOURCES ON " +
                    "ORDER_SYSTEM.ORD_SYS_ID = ORDER_SYSTEM_RESOURCES.ORD_SYS_ID " +
                    "LEFT OUTER JOIN  USER_MSTR ON " +
                    "ORDER_SYSTEM_RESOURCES.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                    "INNER JOIN USER_GROUP_MSTR ON " +
                    " ORDER_SYSTEM_RESOURCES.USER_GROUP_ID=USER_GROUP_MSTR.GROUP_CODE " +
                    " WHERE(ORDER_SYSTEM.ORDER_ID =" + iOrderID.ToString() + ") AND " +
                    "(ORDER_SYSTEM.ORD_SYS_ID = " + iSystemId.ToString() + ")) " +
                    "ORDER_RES_POOL ";
                // Area pool, built the same way from ORDER_AREA and ORDER_AREA_RESOURCES and
                // filtered on ORDER_AREA.AREACODE_ID.
                sOrderAreaResPool = "(SELECT " +
                    " ORDER_AREA.ORDER_ID, " +
                    "ORDER_AREA.AREA_CODE, " +
                    "ORDER_AREA_RESOURCES.LOGIN_NAME," +
                    "USER_MSTR.USER_NAME, " +
                    "ORDER_AREA_RESOURCES.USER_GROUP_ID AS GROUP_CODE,USER_GROUP_MSTR.GROUP_DESC  " +
                    " FROM  " +
                    "ORDER_AREA " +
                    "INNER JOIN  ORDER_AREA_RESOURCES ON" +
                    " ORDER_AREA.ORD_AREA_ID = " +
                    "ORDER_AREA_RESOURCES.ORD_AREA_ID " +
                    "LEFT OUTER JOIN  USER_MSTR ON" +
                    " ORDER_AREA_RESOURCES.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                    " INNER JOIN USER_GROUP_MSTR ON " +
                    " ORDER_AREA_RESOURCES.USER_GROUP_ID=USER_GROUP_MSTR.GROUP_CODE " +
                    " WHERE(ORDER_AREA.ORDER_ID =" + iOrderID.ToString() + ") AND " +
                    "(ORDER_AREA.AREACODE_ID = " + iAreaCodeID.ToString() + ")) ORDER_RES_POOL ";

                // Combined pool, used when both a system and an area are given: a UNION of system
                // and area resources. PART_ID and AREA_CODE are both aliased DESCRIPTION so the
                // two halves line up column for column. The area half filters on ORD_AREA_ID.
                sOrderSubSystemPool = "( " +
                      "SELECT  " +
                          " ORDER_SYSTEM.ORDER_ID, " +
                          "ORDER_SYSTEM.PART_ID AS DESCRIPTION, " +
                          "ORDER_SYSTEM_RESOURCES.LOGIN_NAME, " +
                          "USER_MSTR.USER_NAME, " +
                          " ORDER_SYSTEM_RESOURCES.USER_GROUP_ID AS GROUP_CODE," +
                          "USER_GROUP_MSTR.GROUP_DESC " +
                          " FROM  " +
                          "ORDER_SYSTEM " +
                          "INNER JOIN  ORDER_SYSTEM_RESOURCES ON " +
                          "ORDER_SYSTEM.ORD_SYS_ID = ORDER_SYSTEM_RESOURCES.ORD_SYS_ID " +
                          "LEFT OUTER JOIN  USER_MSTR ON " +
                          "ORDER_SYSTEM_RESOURCES.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                          "INNER JOIN USER_GROUP_MSTR ON " +
                          " ORDER_SYSTEM_RESOURCES.USER_GROUP_ID=USER_GROUP_MSTR.GROUP_CODE " +
                          " WHERE " +
                          "(ORDER_SYSTEM.ORDER_ID =" + iOrderID.ToString() + ") AND " +
                          "(ORDER_SYSTEM.ORD_SYS_ID =" + iSystemId.ToString() + ") " +
                          "UNION " +
                          " SELECT " +
                          " ORDER_AREA.ORDER_ID, " +
                          "ORDER_AREA.AREA_CODE AS DESCRIPTION, " +
                          "ORDER_AREA_RESOURCES.LOGIN_NAME," +
                          "USER_MSTR.USER_NAME, " +
                          " ORDER_AREA_RESOURCES.USER_GROUP_ID AS GROUP_CODE,USER_GROUP_MSTR.GROUP_DESC " +
                          " FROM " +
                          " ORDER_AREA " +
                          " INNER JOIN  ORDER_AREA_RESOURCES " +
                          " ON ORDER_AREA.ORD_AREA_ID = " +
                          "ORDER_AREA_RESOURCES.ORD_AREA_ID " +
                          " LEFT OUTER JOIN  USER_MSTR " +
                          " ON ORDER_AREA_RESOURCES.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                          " INNER JOIN USER_GROUP_MSTR " +
                          " ON  ORDER_AREA_RESOURCES.USER_GROUP_ID=USER_GROUP_MSTR.GROUP_CODE " +
                          " WHERE (ORDER_AREA.ORDER_ID =" + iOrderID.ToString() + ") AND " +
                          "(ORDER_AREA.ORD_AREA_ID = " + iAreaCodeID.ToString() + ")) ORDER_RES_POOL ";

                // Team members come from two sources merged by UNION. The first is logins named
                // per stage in WF_TEAM_RES_DET, kept only when USERS_IN_GROUP confirms their
                // group. The second is every member of each group assigned to a stage in
                // WF_TEAM_STAGE_RES_GROUP. iTeamId is concatenated directly as an int.
                sTeamRes =
                    "(SELECT WTRD.LOGIN_NAME, UM.USER_NAME, " +
                    " WTRD.GROUP_CODE, UGM.GROUP_DESC " +
                    " FROM WF_TEAM_STAGE_DET WTSD" +
                    " INNER JOIN  WF_TEAM_RES_DET WTRD ON" +
                    " WTSD.WF_TEAM_ID = WTRD.WF_TEAM_ID AND " +
                    " WTSD.STAGE_ID = WTRD.STAGE_ID" +
                    " INNER JOIN  USERS_IN_GROUP UIG ON" +
                    " WTRD.GROUP_CODE = UIG.GROUP_CODE AND " +
                    " WTRD.LOGIN_NAME = UIG.LOGIN_NAME" +
                    " INNER JOIN  USER_GROUP_MSTR UGM ON" +
                    " UIG.GROUP_CODE = UGM.GROUP_CODE" +
                    " INNER JOIN  USER_MSTR UM ON" +
                    " UIG.LOGIN_NAME = UM.LOGIN_NAME " +
                    "where WTSD.WF_TEAM_ID = " + iTeamId +
                    " UNION " +
                    " SELECT UIG.LOGIN_NAME, UM.USER_NAME, " +
                    " WTSRG.GROUP_CODE,UGM.GROUP_DESC " +
                    " FROM WF_TEAM_STAGE_DET WTSD" +
                    " INNER JOIN  WF_TEAM_STAGE_RES_GROUP WTSRG ON" +
                    " WTSD.WF_TEAM_ID = WTSRG.WF_TEAM_ID AND " +
                    " WTSD.STAGE_ID = WTSRG.STAGE_ID" +
                    " INNER JOIN  USER_GROUP_MSTR UGM ON" +
                    " WTSRG.GROUP_CODE = UGM.GROUP_CODE" +
                    " INNER JOIN  USERS_IN_GROUP UIG ON" +
                    " WTSRG.GROUP_CODE = UIG.GROUP_CODE" +
                    " INNER JOIN  USER_MSTR UM ON" +
                    " UIG.LOGIN_NAME = UM.LOGIN_NAME " +
                    " where WTSD.WF_TEAM_ID = " + iTeamId + ") TEAM_RES ";

                // When neither a system nor an area is given (both below 1), no join is added and
                // every distinct team resource is returned.
                strSql[0] = "*,select distinct " + "TEAM_RES.LOGIN_NAME, TEAM_RES.USER_NAME, TEAM_RES.GROUP_CODE," +
                            "  TEAM_RES.GROUP_DESC FROM " + sTeamRes;
                // Example: iSystemId 3 with iAreaCodeID 0 joins the system pool, 0 and 7 join the
                // area pool, and 3 and 7 join the combined pool. Each pool string ends with the
                // alias ORDER_RES_POOL, so one ON clause fits all three.
                if (iSystemId > 0 && iAreaCodeID < 1)
                {
                    // A match needs the same LOGIN_NAME and GROUP_CODE on both sides. A user who
                    // is in the team under one group but on the order under another group is
                    // therefore dropped.
                    strSql[0] = strSql[0] +
                                " INNER JOIN " + sOrderSystemResPool +
                                " ON " +
                                " TEAM_RES.LOGIN_NAME = ORDER_RES_POOL.LOGIN_NAME AND " +
                                " TEAM_RES.GROUP_CODE = ORDER_RES_POOL.GROUP_CODE ";
                }
                else if (iSystemId < 1 &&
                         iAreaCodeID > 0)
                {
                    strSql[0] = strSql[0] +
                                " INNER JOIN " + sOrderAreaResPool +
                                " ON " +
                                " TEAM_RES.LOGIN_NAME = ORDER_RES_POOL.LOGIN_NAME AND " +
                                " TEAM_RES.GROUP_CODE = ORDER_RES_POOL.GROUP_CODE ";
                }
                else if (iSystemId > 0 &&
                         iAreaCodeID > 0)
                {
                    strSql[0] = strSql[0] +
                                " INNER JOIN " + sOrderSubSystemPool +
                                " ON " +
                                " TEAM_RES.LOGIN_NAME = ORDER_RES_POOL.LOGIN_NAME AND " +
                                " TEAM_RES.GROUP_CODE = ORDER_RES_POOL.GROUP_CODE ";
                }


                // Runs the assembled query once. A non-1 code is returned as is, skipping the
                // reset to 1.
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref oDsRes, ref sErr);
                if (iReturnValue != 1)
                {
                    goto EndL1;
                }
            }
            catch
            {
                goto EndL1;
            }
            iReturnValue = 1;
            EndL1:
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Returns the users in VIEW_DP_LEVEL_DOC_RESOURCE_POOL for one GENO_KEY. oDsRes is
        /// replaced only when the count query finds at least one row. Otherwise it keeps whatever
        /// the caller passed in, and the method still returns 1.
        /// </summary>
        public int Get_ResoucePool_Geno(int iGenoKey, ref DataSet oDsRes, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[2];
            DataSet oDs = new DataSet();
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The join to USERS_IN_GROUP is on login only and there is no DISTINCT, so a pool
                // login appears once per group it belongs to. A login with no group membership, or
                // no USER_MSTR row, is left out.
                strSql[0] =
                    "*,SELECT  " +
                    "DP.LOGIN_NAME," +
                    "USER_MSTR.USER_NAME " +
                    "FROM  " +
                    "USERS_IN_GROUP " +
                    "INNER JOIN USER_MSTR ON " +
                    "USERS_IN_GROUP.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                    "INNER JOIN  VIEW_DP_LEVEL_DOC_RESOURCE_POOL DP ON " +
                    "USERS_IN_GROUP.LOGIN_NAME = DP.LOGIN_NAME " +
                    "WHERE(DP.GENO_KEY =" + iGenoKey.ToString() + ")";
                // The second query counts the view's rows for the key without the user joins
                // above. It can therefore be positive while Tables[0] is empty.
                strSql[1] =
                    "*,SELECT  " +
                    "ISNULL(COUNT(*),0) AS RCOUNT " +
                    "FROM  " +
                    "VIEW_DP_LEVEL_DOC_RESOURCE_POOL DP WHERE(DP.GENO_KEY =" + iGenoKey.ToString() + ")";
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref oDs, ref sErr);
                if (iReturnValue != 1)
                {
                    goto EndL1;
                }
                if (oDs != null && oDs.Tables.Count > 0)
                {
                    // When replaced, oDsRes holds both tables: Tables[0] with the users and
                    // Tables[1] with the single RCOUNT row.
                    if (oDs.Tables.Count > 1 && oDs.Tables[1].Rows.Count > 0 &&
                        Convert.ToInt32(oDs.Tables[1].Rows[0]["RCOUNT"].ToString()) > 0)
                        oDsRes = oDs;
                }
            }
            catch
            {
                goto EndL1;
            }
            iReturnValue = 1;
            EndL1:
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Lists the distinct order types linked to an order, with descriptions from
        /// ORDER_TYPE_MSTR. Returns GetData's code, or -1 after a logged exception.
        /// </summary>
        public int Get_OrderType_Details(int iOrderId, ref DataSet roDs, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[1];
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                strSql[0] =
                    "*,SELECT DISTINCT " +
                        "ORDER_TYPE.ORDER_TYPE_ID, " +
                        "ORDER_TYPE_MSTR.ORDER_TYPE_DESC " +
                    "FROM  " +
                        "ORDER_TYPE " +
                        "INNER JOIN ORDER_TYPE_MSTR ON " +
                        "ORDER_TYPE.ORDER_TYPE_ID = ORDER_TYPE_MSTR.ORDER_TYPE_ID " +
                    "WHERE (ORDER_TYPE.ORDER_ID =" + iOrderId.ToString() + ")";
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref roDs, ref sErr);
            }
            catch (Exception ea)
            {
                sErr = ea.Message;
                try
                {
                    oTools.ErrorLog(ea.ToString(), ea.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
            }
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Reads ORDER_STATUS into iStatus and sets bStatus true only when that status is 1.
        /// bStatus is cleared before the query, so any failure leaves it false. iStatus is written
        /// only when a value is read.
        /// </summary>
        public int iSorderCompleted(int iOrderId, ref bool bStatus, ref int iStatus, ref string rsErr)
        {
            int iRetValue = -1;
            string[] strSql = new string[1];
            DataSet ds = new DataSet();
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            bStatus = false;
            try
            {
                strSql[0] =
                    "*, SELECT ORDER_STATUS " +
                    "FROM ORDER_MASTER  WHERE ORDER_ID =" + iOrderId.ToString();
                iRetValue = oTools.GetData(oTools.Native, strSql, ref ds, ref rsErr);
                if (iRetValue == 1)
                {
                    if (ds != null)
                    {
                        // Row 0 is taken without a row check. No row, or a status that is not
                        // integer text, throws; the catch fills rsErr and the return stays at
                        // GetData's code.
                        iStatus = Convert.ToInt32(ds.Tables[0].Rows[0]["ORDER_STATUS"].ToString());
                        if (iStatus == 1)
                        {
                            bStatus = true;
                        }
                    }
                }
            }
            catch (Exception ea)
            {
                rsErr = ea.Message;
                try
                {
                    oTools.ErrorLog(ea.ToString(), ea.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
            }
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iRetValue;
        }

        /// <summary>
        /// Returns the distinct logins assigned to the order in ORDER_RES_GROUP under any group
        /// code in the first table of oDsGroupID. When that table is empty, only the -111 seed is
        /// tested.
        /// </summary>
        public int ResourcePoolForALRARO(int iOrderId, ref DataSet oDsGroupID, ref DataSet oDsLoginName, ref string sErr)
        {
            int iReturnValue = -1;
            string[] strSql = new string[2];
            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The -111 seed opens the bracketed OR list so each code can be appended the same
                // way. The closing bracket added after the loop keeps the ORs inside the ORDER_ID
                // filter.
                strSql[0] =
                    "*,SELECT DISTINCT " +
                    "LOGIN_NAME " +
                    " FROM  " +
                    "ORDER_RES_GROUP  " +
                    "WHERE (ORDER_ID =" + iOrderId.ToString() + ") " +
                    "AND (USER_GROUP_ID=-111 ";
                // Example: GROUP_CODE rows 4 and 9 give "(USER_GROUP_ID=-111  OR USER_GROUP_ID=4
                // OR USER_GROUP_ID=9)". A null oDsGroupID or a non-integer code throws, is logged,
                // and returns -1.
                foreach (DataRow dr in oDsGroupID.Tables[0].Rows)
                {
                    strSql[0] = strSql[0] +
                                " OR USER_GROUP_ID=" +
                                Convert.ToInt32(dr["GROUP_CODE"].ToString()).ToString();
                }
                strSql[0] = strSql[0] + ")";
                iReturnValue = oTools.GetData(oTools.Native, strSql, ref oDsLoginName, ref sErr);
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
            }
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iReturnValue;
        }

        /// <summary>
        /// Reads ORDER_MASTER.MAN_HOUR_RATE into fManHrRate. Returns -1 when GetData returns -1,
        /// and otherwise normally returns 1 whether or not a row was found. When the order does not
        /// exist, fManHrRate is left as passed.
        /// </summary>
        public int Get_ManHourRate(int iOrderID, ref decimal fManHrRate, ref string rsErr)
        {
            int iRetValue = -1;
            string[] strSql = new string[2];
            DataSet ds = new DataSet();
            try
            {
                strSql[0] = "*,SELECT MAN_HOUR_RATE " +
                    " FROM  ORDER_MASTER  WHERE (ORDER_ID =" + iOrderID.ToString() + ")";
                iRetValue = oTools.GetData(oTools.Native, strSql, ref ds, ref rsErr);
                // Only -1 ends early. A 0 or other non-positive code skips the read but still
                // falls through to return 1.
                if (iRetValue == -1)
                {
                    goto End;
                }
                if (iRetValue > 0)
                {
                    if (ds != null)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Convert.ToDecimal parses the text with the current culture. A DBNull
                            // rate becomes an empty string, which throws; the catch then returns
                            // the code GetData had given.
                            fManHrRate = Convert.ToDecimal(ds.Tables[0].Rows[0]["MAN_HOUR_RATE"].ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRetValue = 1;
            End:
            return iRetValue;
        }

        /// <summary>
        /// Loads the approval status codes set up for one order. The return is normalised: 1 only
        /// when GetData returns 1, and -1 otherwise, including after an exception.
        /// </summary>
        public int Get_ApprovalCodes(int viOrderID, ref DataSet roDsApprovalCodes, ref string rsErr)
        {
            int iRtnValue = -1;

            int iRtn = -1;

            string[] strSql = new string[1];
            try
            {
                // These six column names match those of both Get_ApprovalCodesFromGenealogy
                // overloads, which alias RESPONSE_VALUE as PERCENTAGE_APPROVAL to produce the same
                // set.
                strSql[0] = "*,"+
                    "SELECT APP_STAT_CODE," +
                    "REVISION_REQUIRED, " +
                    "DESCRIPTION, " +
                    "CLIENT_CODE," +
                    "FIRST_ANTICIPATED," +
                    "PERCENTAGE_APPROVAL " +
                    " FROM ORDER_APP_STATUS_CODES " +
                    " WHERE ORDER_ID =  " + viOrderID.ToString();
                iRtn = oTools.GetData(oTools.Native, strSql, ref roDsApprovalCodes, ref rsErr);
                if (iRtn != 1) goto End;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRtnValue = 1;
            End:
            return iRtnValue;
        }
        
        /// <summary>
        /// Loads the whole APPROV_STAT_MSTR list ordered by code. It carries the response value and
        /// stamp file columns instead of the per-order client columns. Returns 1 or -1 in the same
        /// way as the per-order overload.
        /// </summary>
        public int Get_ApprovalCodes(ref DataSet roDsApprovalCodes, ref string rsErr)
        {
            int iRtnValue = -1;

            int iRtn = -1;

            string[] strSql = new string[1];
            try
            {
                strSql[0] = "*, " +
                    "SELECT APP_STAT_CODE, " +
                    "DESCRIPTION, " +
                    "REVISION_REQUIRED, " +
                    "RESPONSE_VALUE," +
                    "STAMP_FILE_ID,ORIGINAL_F_NAME " +
                    "FROM  APPROV_STAT_MSTR " +
                    "ORDER BY APP_STAT_CODE";


                iRtn = oTools.GetData(oTools.Native, strSql, ref roDsApprovalCodes, ref rsErr);
                if (iRtn != 1) goto End;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRtnValue = 1;
            End:
            return iRtnValue;
        }

        /// <summary>
        /// Loads the approval codes mapped to the GENO_KEY of document viDocID, found through
        /// DOC_INFO. A document with no DOC_INFO row, or no mapped codes, gives an empty table and
        /// returns 1 whenever GetData returns 1.
        /// </summary>
        public int Get_ApprovalCodesFromGenealogy(int viDocID, ref DataSet roDsApprovalCodes, ref string rsErr)
        {
            int iRtnValue = -1;

            int iRtn = -1;

            string[] strSql = new string[1];
            try
            {
                strSql[0] = "*," +
                    "SELECT DP_LEVEL_DOC_APPR_MAP.APP_STAT_CODE," +
                    "DP_LEVEL_DOC_APPR_MAP.REVISION_REQUIRED, " +
                    "DP_LEVEL_DOC_APPR_MAP.DESCRIPTION," +
                    "DP_LEVEL_DOC_APPR_MAP.CLIENT_CODE, " +
                    "DP_LEVEL_DOC_APPR_MAP.FIRST_ANTICIPATED," +
                    "DP_LEVEL_DOC_APPR_MAP.RESPONSE_VALUE AS PERCENTAGE_APPROVAL " +
                    "FROM DP_LEVEL_DOC_APPR_MAP " +
                    "INNER JOIN DOC_INFO ON DP_LEVEL_DOC_APPR_MAP.GENO_KEY = DOC_INFO.GENO_KEY " +
                    "WHERE DOC_INFO.IDOC_ID=" + viDocID.ToString();
                iRtn = oTools.GetData(oTools.Native, strSql, ref roDsApprovalCodes, ref rsErr);
                if (iRtn != 1) goto End;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRtnValue = 1;
            End:
            return iRtnValue;
        }

        /// <summary>
        /// Same columns, keyed by GENO_KEY directly. The DOC_INFO join is still applied, so codes
        /// come back only when at least one document carries that key. DISTINCT collapses the extra
        /// copy of each map row that every further such document would add.
        /// </summary>
        public int Get_ApprovalCodesFromGenealogy(int iGenoKey, ref DataSet roDsApprovalCodes, int iGeno, ref string rsErr)
        {
            int iRtnValue = -1;

            int iRtn = -1;

            string[] strSql = new string[1];
            try
            {
                strSql[0] = "*,SELECT DISTINCT DP_LEVEL_DOC_APPR_MAP.APP_STAT_CODE," +
                    "DP_LEVEL_DOC_APPR_MAP.REVISION_REQUIRED, " +
                    "DP_LEVEL_DOC_APPR_MAP.DESCRIPTION," +
                    "DP_LEVEL_DOC_APPR_MAP.CLIENT_CODE, " +
                    "DP_LEVEL_DOC_APPR_MAP.FIRST_ANTICIPATED," +
                    "DP_LEVEL_DOC_APPR_MAP.RESPONSE_VALUE AS PERCENTAGE_APPROVAL " +
                    "FROM DP_LEVEL_DOC_APPR_MAP " +
                    "INNER JOIN DOC_INFO ON DP_LEVEL_DOC_APPR_MAP.GENO_KEY = DOC_INFO.GENO_KEY " +
                    "WHERE DOC_INFO.GENO_KEY=" + iGenoKey.ToString();
                iRtn = oTools.GetData(oTools.Native, strSql, ref roDsApprovalCodes, ref rsErr);
                if (iRtn != 1) goto End;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRtnValue = 1;
            End:
            return iRtnValue;
        }

        /// <summary>
        /// Loads boards for an order, or every board. Returns 1 on success, GetData's code when
        /// that is not 1, and the value held at the throw after an exception.
        /// </summary>
        public int Get_Board(int viOrderID, ref DataSet roDsBoard, ref string rsErr)
        {
            int iRtnValue = -1;

            string[] strSql = new string[1];
            try
            {
                // Example: 15 returns the BOARD_CODE and DESCRIPTION of the boards linked to order
                // 15 in ORDER_MOM_BOARD. -1 and 0 also take this branch and match only boards
                // stored under those ids. -2 or lower reads all of BOARD_MSTR.
                if (viOrderID > -2)
                {
                    strSql[0] = "*,SELECT DISTINCT " +
                        "ORDER_MOM_BOARD.BOARD_CODE, " +
                        "BOARD_MSTR.DESCRIPTION" +
                        "  FROM   " +
                        "ORDER_MOM_BOARD " +
                        "INNER JOIN  BOARD_MSTR ON " +
                        "ORDER_MOM_BOARD.BOARD_CODE = " +
                        "BOARD_MSTR.BOARD_CODE" +
                        "  WHERE     (ORDER_MOM_BOARD.ORDER_ID =" + viOrderID.ToString() + ")";
                }
                else
                {
                    strSql[0] = "*,SELECT DISTINCT BOARD_CODE,DESCRIPTION FROM " +
                        "BOARD_MSTR";
                }
                iRtnValue = oTools.GetData(oTools.Native, strSql, ref roDsBoard, ref rsErr);
                if (iRtnValue != 1) goto End;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRtnValue = 1;
            End:
            return iRtnValue;
        }

        /// <summary>
        /// Reads NEXT_SERIAL_NO for an order and board pair from ORDER_MOM_BOARD; the value is only
        /// read, never advanced. iNextSerailNo is reset to 0 first. A missing pair therefore
        /// returns 0 with a result of 1, and a GetData result of -1 returns -1 with 0.
        /// </summary>
        public int Get_NextSerialNo(int viOrderID, string sBoardCode, ref int iNextSerailNo, ref string rsErr)
        {
            int iRtnValue = -1;

            string[] strSql = new string[1];
            DataSet ds = new DataSet();
            iNextSerailNo = 0;
            try
            {
                // The board code passes through oTools.CompileSQL and is compared inside an N'...'
                // literal. The order id is written as digits.
                strSql[0] = "*,SELECT  NEXT_SERIAL_NO " +
                    " FROM  " +
                    "ORDER_MOM_BOARD  " +
                    "WHERE(ORDER_ID =" + viOrderID.ToString() + ") " +
                    "AND (BOARD_CODE =  N'" + oTools.CompileSQL(sBoardCode) + "')";
                iRtnValue = oTools.GetData(oTools.Native, strSql, ref ds, ref rsErr);
                if (iRtnValue == -1)
                {
                    iNextSerailNo = 0;
                    goto End;
                }
                if (iRtnValue > 0)
                {
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // A DBNull or non-integer value throws. The catch logs it and returns
                            // GetData's code, with iNextSerailNo still 0.
                            iNextSerailNo = Convert.ToInt32(ds.Tables[0].Rows[0]["NEXT_SERIAL_NO"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRtnValue = 1;
            End:
            return iRtnValue;
        }

        /// <summary>
        /// Reads ORDER_STATUS into riOrderStatus. iRetValue holds GetData's code, while iRtnValue,
        /// the value returned, becomes 1 only after a status has been read, so every failure path
        /// returns -1.
        /// </summary>
        public int Get_Order_Status(int viOrderID, ref int riOrderStatus, ref string rsErr)
        {
            int iRetValue = -1;

            int iRtnValue = -1;

            string[] strSql = new string[1];
            DataSet ds = new DataSet();
            try
            {
                strSql[0] = "*, SELECT ORDER_STATUS FROM ORDER_MASTER WHERE ORDER_ID = " + viOrderID.ToString();
                iRetValue = oTools.GetData(oTools.Native, strSql, ref ds, ref rsErr);
                if (iRetValue != 1) goto End;
                // An empty result is reported through oTools.GetMessage with message M_6063 and
                // code 2070004, leaving riOrderStatus unchanged.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6063"), 2070004, true);
                    goto End;
                }
                riOrderStatus = Convert.ToInt32(ds.Tables[0].Rows[0]["ORDER_STATUS"].ToString());
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "OrderTools", "Utilities");
                }
                catch
                {
                }
                goto End;
            }
            iRtnValue = 1;
            End:
            return iRtnValue;
        }

        /// <summary>
        /// Returns the PROJECT_MANAGER text for an order. It returns an empty string for an id of 0
        /// or less, a failed read, a missing row, a DBNull value or any exception, and callers
        /// cannot tell these cases apart from a blank value.
        /// </summary>
        public string GetProjectManager(int viOrderId)
        {
            int iRetValue = -1;
            string sErr = "";
            string[] strSql = new string[1];
            DataSet ds = new DataSet();
            try
            {
                if (viOrderId <= 0) return string.Empty;
                strSql[0] = "*,SELECT PROJECT_MANAGER FROM ORDER_MASTER WHERE ORDER_ID=" + viOrderId.ToString();
                iRetValue = oTools.GetData(oTools.Native, strSql, ref ds, ref sErr);

                if (iRetValue != 1 || ds == null
                 || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    return string.Empty;
                return ds.Tables[0].Rows[0]["PROJECT_MANAGER"].ToString();
            }
            catch
            {

                return string.Empty;
            }

        }
        
        /// <summary>
        /// Reopens an order through cProject: it requests the reopen input schema, fills one
        /// INPUT_MAIN row, submits it, and maps the return code. Returns 1 on Success. On Failure
        /// with rows in the second result table, it shows the validation errors and returns
        /// CreateErrorTable's result. Any thrown error puts its message in sErr and returns -1.
        /// </summary>
        public int ReopenProject(int iOrderId, string sReason, ref string sErr)
        {
            string[] sInputXml = new string[2];
            string[] sOutputXml = new string[2];
            string sBlankXml = string.Empty;
            int iRet = -1;
            int iTmp = -1;
            DataSet oDs = new DataSet();
            int rValue = -1;
            int iNoOfRecords = -1;
            string sErrRegNo = "";
            WSecurity.CSecurity oNewSecurity = new CSecurity(ref oTools);

            try
            {
                

                int iReturnValue = -1;
                string strRetMsg = string.Empty;
                string strMsgHeader = string.Empty;
                DataSet dsData = new DataSet();
                DataRow dRow = null;
                DataSet dsReturn = new DataSet();
                cProject oProject = new cProject(ref oTools);
                Shared.NucleusEnumerators.ReturnCode_Nucleus iRtnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.NucleusException;
                cUtilities oNucUtilities = new cUtilities(ref oTools);
                // Any schema result other than Success becomes an exception, so the catch records
                // strRetMsg in sErr and the method returns -1.
                if (oProject.GetSchemaReopenProject(ref dsReturn, ref strRetMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(strRetMsg);
                }
                // The INPUT_MAIN table from the schema gets one row with PROCESS_ID 1, the order
                // id, and sReason as REOPEN_REMARKS. Each column name must exist in that schema,
                // or the DataRow indexer throws.
                dRow = dsReturn.Tables["INPUT_MAIN"].NewRow();
                dRow["PROCESS_ID"] = 1;
                dRow["ORDER_ID"] = iOrderId;
                dRow["REOPEN_REMARKS"] = sReason;
                dsReturn.Tables["INPUT_MAIN"].Rows.Add(dRow);
                // AcceptChanges marks the added row Unchanged before the DataSet is passed to
                // ReopenProject.
                dsReturn.AcceptChanges();


               iRtnCode=   oProject.ReopenProject(ref dsReturn, ref strRetMsg);
               // An Exception code is turned into a thrown exception carrying strRetMsg, which
               // ends in the catch with -1.
               if (iRtnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Exception)
               {
                   throw new Exception(strRetMsg);
               }
               // For any other code, the reply must hold at least one table with a row; otherwise
               // the method fails with this text in sErr.
               if (dsReturn == null || dsReturn.Tables.Count < 1 || dsReturn.Tables[0].Rows.Count < 1) throw new Exception("Failed to get project details");
               if (iRtnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Exception)
               {
                   if (dsReturn != null && dsReturn.Tables.Count > 1 && dsReturn.Tables[1].Rows.Count > 1)
                   {
                       DataSet dsValidationErrors = new DataSet();
                       dsValidationErrors.Merge(dsReturn.Tables[1]);
                       strMsgHeader = "Reopen of Project failed.";
                       iNoOfRecords = oNucUtilities.CreateErrorTable(ref dsValidationErrors, ref sErr);
                       if (iNoOfRecords == -1 &&
                            sErr.Length > 0)
                       {
                           MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                           return iNoOfRecords;
                       }
                       if (dsValidationErrors != null && dsValidationErrors.Tables.Count > 0 &&
                           dsValidationErrors.Tables[0].Rows.Count > 0)
                       {
                           oNucUtilities.ShowHelpWindow(dsValidationErrors, strMsgHeader, 0, ref iReturnValue);
                       }
                       return iNoOfRecords;
                   }

               }

               // Failure with validation rows: the second table is merged into a new DataSet,
               // CreateErrorTable builds the error table, and ShowHelpWindow displays it. If
               // CreateErrorTable returns -1 with a message, that message is shown in a box
               // instead.
               if (iRtnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure &&
                   dsReturn != null && dsReturn.Tables.Count > 1 &&
                   dsReturn.Tables[1].Rows.Count > 0)
               {
                   DataSet dsValidationErrors = new DataSet();
                   dsValidationErrors.Merge(dsReturn.Tables[1]);
                   strMsgHeader = "Reopen of Project failed.";
                   iNoOfRecords = oNucUtilities.CreateErrorTable(ref dsValidationErrors, ref sErr);
                   if (iNoOfRecords == -1 &&
                        sErr.Length > 0)
                   {
                       MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                       return iNoOfRecords;
                   }
                   if (dsValidationErrors != null && dsValidationErrors.Tables.Count > 0 &&
                       dsValidationErrors.Tables[0].Rows.Count > 0)
                   {
                       oNucUtilities.ShowHelpWindow(dsValidationErrors, strMsgHeader, 0, ref iReturnValue);
                   }
                   // The value returned here is CreateErrorTable's result rather than a fixed 1 or
                   // -1.
                   return iNoOfRecords;
               }

               if (iRtnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Exception && strRetMsg.Length > 0)
               {
                   MessageBox.Show(strRetMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                   return iNoOfRecords;
               }
               // Only Success sets 1. A Failure without validation rows, or any other code, leaves
               // rValue at -1.
               if (iRtnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
               {
                   rValue = 1;
               }
               if (rValue == -1)
                {
                    goto End;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the schema call, row building, the reopen call or the checks all
                // end here with only sErr set; nothing is logged.
                sErr = e.Message;
            }

            End:
            return rValue;


        }

        /// <summary>
        /// Returns 1 when the order's DEAD_LINE_ORDER is 0. Returns -1 when it is any other number,
        /// when no row comes back, or when GetData returns -1. There is no try block, so a
        /// conversion error, such as one from a DBNull value, is thrown to the caller.
        /// </summary>
        public int HasDeadLine(int iOrderId, ref string sErr)
        {
            int iRet = -1;
        string[] strSql = new string[1];
        DataSet ds = new DataSet();

        string strSelPRJReq = "*, SELECT DEAD_LINE_ORDER FROM ORDER_MASTER WHERE ORDER_ID = " + iOrderId.ToString();
        strSql[0] = strSelPRJReq;
        
        iRet = oTools.GetData(oTools.Native, strSql, ref ds, ref sErr);
        // Any GetData code other than -1 counts as a successful read here, unlike the methods that
        // require exactly 1.
        if (iRet !=-1 && ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            if (Convert.ToInt32(ds.Tables[0].Rows[0]["DEAD_LINE_ORDER"].ToString()) == 0)
            {
                return 1;
            }

            return -1;
        }

        return -1;
        }

        /// <summary>
        /// Attaches one correspondence record to an order through cProject.UpdateProject. It
        /// requests the update schema for the ATTACH_CORRESPONDENCE section only, adds the
        /// INPUT_MAIN row and the attachment row, and submits both together. Returns -1 when the
        /// schema call or the update does not report Success, or when the schema has no tables.
        /// </summary>
        public int LinkCorrespondenceToProject(int iOrderID, int iCorrespondenceId, string sGroupCaption, ref string rsErr)
        {
            cProject oProject = new cProject(ref oTools);
           
            DataSet oDsReturn = new DataSet();
            Shared.NucleusEnumerators.ReturnCode_Nucleus iRtnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.NucleusException;
            int[] iSectionIds;
            DataRow oDr;
            try
            {
                iSectionIds = new int[] { (int)Shared.NucleusEnumerators.ProjectSectionIds.ATTACH_CORRESPONDENCE };
                iRtnCode = oProject.GetSchemaUpdateProject(ref oDsReturn, iSectionIds, ref rsErr);
                if (iRtnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success) return -1;
                if (oDsReturn == null || oDsReturn.Tables.Count == 0)
                {
                    rsErr = "Failed to get schema for linking correspondence";
                    return -1;
                }

                // INPUT_MAIN carries PROCESS_ID 1 and the order id. It must exist in the returned
                // schema, or the Tables indexer yields null and the NewRow call throws into the
                // catch.
                oDr = oDsReturn.Tables["INPUT_MAIN"].NewRow();
                oDr["PROCESS_ID"] = 1;
                oDr["ORDER_ID"] = iOrderID;
                oDsReturn.Tables["INPUT_MAIN"].Rows.Add(oDr);
                oDsReturn.AcceptChanges();

                // The attachment row is added only if the schema contains that table. Without it,
                // the update is sent with the INPUT_MAIN row alone.
                if (oDsReturn.Tables.Contains("ATTACH_CORRESPONDENCE"))
                {
                    oDr = null;
                    oDr = oDsReturn.Tables["ATTACH_CORRESPONDENCE"].NewRow();
                    oDr["PROCESS_ID"] = 1;
                    oDr["CORR_ID"] = iCorrespondenceId;
                    oDr["GROUP_CAPTION"] = sGroupCaption;
                    oDsReturn.Tables["ATTACH_CORRESPONDENCE"].Rows.Add(oDr);
                    oDsReturn.AcceptChanges();
                }
                // One UpdateProject call submits the whole DataSet, so the order row and the
                // attachment row go together.
                iRtnCode = oProject.UpdateProject(ref oDsReturn, ref rsErr);
                if (iRtnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success) return -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message.ToString();
            }
            finally
            {
                oProject = null;
                oDsReturn = null;
                iSectionIds = null;
                oDr = null;
            }
            return 1;
        }
        
        /// <summary>
        /// Detaches the correspondence records listed in oDtCorrDet from an order, adding one
        /// DETACH_CORRESPONDENCE row per input row, and submits them in a single UpdateProject
        /// call. Returns -1 for a failed schema request, an empty schema, a null or empty
        /// oDtCorrDet, or a failed update.
        /// </summary>
        public int DeLinkCorrespondenceFromProject(int iOrderID, DataTable oDtCorrDet, ref string rsErr)
        {
            cProject oProject = new cProject(ref oTools);
            
            DataSet oDsReturn = new DataSet();
            Shared.NucleusEnumerators.ReturnCode_Nucleus iRtnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.NucleusException;
            int[] iSectionIds;
            DataRow oDr;
            int i;
            string sGroupCap = string.Empty;
            try
            {
                iSectionIds = new int[] { (int)Shared.NucleusEnumerators.ProjectSectionIds.ATTACH_CORRESPONDENCE };

                iRtnCode = oProject.GetSchemaUpdateProject(ref oDsReturn, iSectionIds, ref rsErr);
                if (iRtnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success) return -1;
                if (oDsReturn == null || oDsReturn.Tables.Count == 0)
                {
                    rsErr = "Failed to get schema for delinking correspondence";
                    return -1;
                }
                // The input table is checked only after the schema call. An empty list still costs
                // one schema request but never reaches UpdateProject.
                if (oDtCorrDet == null || oDtCorrDet.Rows.Count == 0) return -1;

                oDr = oDsReturn.Tables["INPUT_MAIN"].NewRow();
                oDr["PROCESS_ID"] = 1;
                oDr["ORDER_ID"] = iOrderID;
                oDsReturn.Tables["INPUT_MAIN"].Rows.Add(oDr);
                oDsReturn.AcceptChanges();

                // If the schema has no DETACH_CORRESPONDENCE table, only the INPUT_MAIN row is
                // sent.
                if (oDsReturn.Tables.Contains("DETACH_CORRESPONDENCE"))
                {
                    // Example: three input rows produce three detach rows, each with PROCESS_ID 1
                    // and that row's CORR_ID and GROUP_CAPTION. The values are copied as objects,
                    // so a DBNull in the input is copied as DBNull.
                    for (i = 0; i < oDtCorrDet.Rows.Count; i++)
                    {
                        oDr = null;
                        oDr = oDsReturn.Tables["DETACH_CORRESPONDENCE"].NewRow();
                        oDr["PROCESS_ID"] = 1;
                        oDr["CORR_ID"] = oDtCorrDet.Rows[i]["CORR_ID"];
                        oDr["GROUP_CAPTION"] = oDtCorrDet.Rows[i]["GROUP_CAPTION"];
                        oDsReturn.Tables["DETACH_CORRESPONDENCE"].Rows.Add(oDr);
                        // AcceptChanges runs after each added row, so every detach row is marked
                        // Unchanged by the time UpdateProject receives the DataSet.
                        oDsReturn.AcceptChanges();
                    }
                }
                iRtnCode = oProject.UpdateProject(ref oDsReturn, ref rsErr);
                if (iRtnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success) return -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message.ToString();
            }
            finally
            {
                oProject = null;
                oDsReturn = null;
                iSectionIds = null;
                oDr = null;
            }
            return 1;
        }
    }
}

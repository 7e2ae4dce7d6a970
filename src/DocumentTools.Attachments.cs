/*
 * Reads a document's attachment associations and its disposition and distribution settings from
 * the database. Every public method follows the same path: it rejects a document id of 0, and if
 * the revision is -1 it replaces it with the INT_REV_NO from the first DOC_INFO row for that
 * document. It then counts the matching rows in DOC_INFO and DOC_INFO_REV and stops if both counts
 * are 0. Only after that does it run its final query batch through oTools.GetData and turn the
 * result tables into ref outputs. Each method returns 1 on success and -1 on any failure, with the
 * reason left in rsErr, and uses no class member other than oTools.
 */
using System;
using System.Data;
using AutoVue;
using System.Windows.Forms;
using Shared;
using WSecurity;
using Utilities;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Fills the three ref ints for one document revision. Disposition and distribution option
        /// come from the DP_LEVEL_DOC row reached through GENO_KEY, and riSpecterID comes from the
        /// first DOC_INFO_ASSO row of the SpecterDisp association type, or is -1 when there is
        /// none. The ref ints are assigned only after every emptiness check has passed, so a
        /// failure before that leaves the caller's values as they were.
        /// </summary>
        public int Get_SpecterFileConfiguration(int viDocID, int viRevNo, ref int riSpecterID, ref int riSpecterDisposition, ref int riSpecterDistributionOption, ref string rsErr)
        {
            // Stays -1 unless execution runs off the end of the try block; every goto REPORT_EXIT
            // jumps past the assignment of 1.
            int Result = -1;
            int liRet = -1;

            // liDocdIDActive and liDocdIDRev hold the row counts for this revision in DOC_INFO and
            // DOC_INFO_REV, and lDocCnt holds their sum.
            int lDocCnt = -1;
            int liDocdIDActive = 0;
            int liDocdIDRev = 0;

            // Each element is one query string, and the code reads one result table per element,
            // in the same order.
            string[] DataArr = null;

            DataSet _oDsSpecter = new DataSet();

            try
            {
                // Only 0 is rejected here. Any other id, including a negative one, goes on to the
                // queries and is stopped later by the existence count if no row matches.
                if (viDocID == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6306"), 2020059, true);
                    goto REPORT_EXIT;
                }

                // -1 is the only revision value that triggers a lookup. Any other value is used as
                // given, and the count step below decides whether it exists.
                if (viRevNo == -1)
                {
                    #region "Failed if the Rev No is -1 then we need to find the max revision No"

                    DataArr = null;
					DataArr = new string[1];
                    DataArr[0] = "*, SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();

                    // GetData signals success with 1. On any other return, the rsErr text set by
                    // GetData is kept and the method exits without building its own message.
                    liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsSpecter, ref rsErr);
                    if (!liRet.Equals(1))
                    {
                        goto REPORT_EXIT;
                    }

                    if (_oDsSpecter == null)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020060, true);
                        goto REPORT_EXIT;
                    }

                    if (_oDsSpecter.Tables.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020061, true);
                        goto REPORT_EXIT;
                    }
                    if (_oDsSpecter.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020062, true);
                        goto REPORT_EXIT;
                    }

                    // A NULL INT_REV_NO reads as an empty string through DBNull.ToString(), so it
                    // fails here instead of reaching Convert.ToInt32.
                    if (_oDsSpecter.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim().Equals(""))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020063, true);
                        goto REPORT_EXIT;
                    }

                    // Convert.ToInt32 throws on non-numeric text; that lands in the catch block
                    // and the method returns -1 with the exception message.
                    viRevNo = Convert.ToInt32(_oDsSpecter.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim());

                    #endregion
                }

                DataArr = null;
                DataArr = new string[2];
                _oDsSpecter = null;
                _oDsSpecter = new DataSet();
                // The revision counts as existing if it is found in either DOC_INFO or
                // DOC_INFO_REV. Tables[0] and Tables[1] are read as the results of these two
                // queries, in this order.
                DataArr[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO WHERE DOC_INFO.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO.INT_REV_NO = " + Convert.ToString(viRevNo);
                DataArr[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_REV WHERE DOC_INFO_REV.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO_REV.INT_REV_NO = " + Convert.ToString(viRevNo);

                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsSpecter, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }

                if (_oDsSpecter == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020064, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020065, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020066, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020067, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020068, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020069, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[1].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), 2020070, true);
                    goto REPORT_EXIT;
                }

                liDocdIDActive = Convert.ToInt32(_oDsSpecter.Tables[0].Rows[0]["ICOUNT"].ToString().Trim());
                liDocdIDRev = Convert.ToInt32(_oDsSpecter.Tables[1].Rows[0]["ICOUNT"].ToString().Trim());

                // Example: a DOC_INFO count of 0 and a DOC_INFO_REV count of 1 give lDocCnt 1, so
                // a revision held only in DOC_INFO_REV still passes. If both counts are 0 the sum
                // is 0 and the method fails with code 2020071.
                lDocCnt = liDocdIDActive + liDocdIDRev;

                //If count is zero - the document no longer exists
                if (lDocCnt.Equals(0))
                {
                    rsErr = oTools.GetMessage("Supplied document given is not existing, it may be removed from 'WRENCH'", 2020071, true);
                    goto REPORT_EXIT;
                }

                DataArr = null;
                DataArr = new string[2];
                _oDsSpecter = new DataSet();
                // The disposition query filters on IDOC_ID only, not on revision, so it reads the
                // DP_LEVEL_DOC row tied to the document's GENO_KEY. If several rows match, only
                // the first is used below.
                DataArr[0] = "*, SELECT DP_LEVEL_DOC.SPECTER_DISPOSITION, DP_LEVEL_DOC.DISTRIBUTION_OPTION FROM DOC_INFO INNER JOIN DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY WHERE DOC_INFO.IDOC_ID = " + viDocID;
                // Association rows must match both the document id and the resolved revision. They
                // are limited to the SpecterDisp association type and to a LINK_OBJECT_TYPE of
                // AssoLinkTypes.NORMAL, and ISNULL makes a NULL link type compare as 0.
                DataArr[1] = "*, SELECT DOC_INFO_ASSO.DOC_ID_ASSO FROM DOC_INFO INNER JOIN DOC_INFO_ASSO ON DOC_INFO.IDOC_ID = DOC_INFO_ASSO.LINK_OBJECT_ID AND DOC_INFO.INT_REV_NO = DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO WHERE DOC_INFO_ASSO.ASSOCIATION_TYPE = " + (int)DocAssociations.SpecterDisp + " AND ISNULL(DOC_INFO_ASSO.LINK_OBJECT_TYPE,0) =  N'" + (int)AssoLinkTypes.NORMAL + "' AND DOC_INFO.IDOC_ID = " + viDocID + " AND DOC_INFO.INT_REV_NO = " + viRevNo;

                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsSpecter, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020072, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020073, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020074, true);
                    goto REPORT_EXIT;
                }
                // Both settings must be non-empty. A NULL in either column fails with its own
                // message key (M_6960 or M_6961) instead of falling back to a default.
                if (_oDsSpecter.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6960"), 2020075, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows[0]["DISTRIBUTION_OPTION"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6961"), 2020076, true);
                    goto REPORT_EXIT;
                }

                // Reached only after both emptiness checks pass. A non-numeric value here throws
                // into the catch block.
                riSpecterDisposition = Convert.ToInt32(_oDsSpecter.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString().Trim());
                riSpecterDistributionOption = Convert.ToInt32(_oDsSpecter.Tables[0].Rows[0]["DISTRIBUTION_OPTION"].ToString().Trim());

                // A missing association is not an error: no row, or an empty DOC_ID_ASSO, sets
                // riSpecterID to -1 and the method still returns 1. Only the first association row
                // is read.
                if (_oDsSpecter.Tables[1].Rows.Count > 0)
                {
                    if (!_oDsSpecter.Tables[1].Rows[0]["DOC_ID_ASSO"].ToString().Trim().Equals(""))
                    {
                        riSpecterID = Convert.ToInt32(_oDsSpecter.Tables[1].Rows[0]["DOC_ID_ASSO"].ToString());
                    }
                    else
                    {
                        riSpecterID = -1;
                    }
                }
                else
                {
                    riSpecterID = -1;
                }
            }
            catch (Exception excp)
            {
                // Any exception in the try block, such as a failed Convert.ToInt32, replaces rsErr
                // with the exception message and leads to a return of -1.
                rsErr = excp.Message;
                try
                {
                    // Logging has its own try so that a failure to log cannot escape the method;
                    // rsErr already holds the original message by then.
                    oTools.ErrorLog(excp.ToString(), excp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto REPORT_EXIT;
            }

            // Reached only when the try block finishes without a goto or an exception.
            Result = 1;

        REPORT_EXIT:
            return Result;
        }
        /// <summary>
        /// Returns in oDsAttach the associations of type iAttach (DOC_ID_ASSO, DESCRIPTION and
        /// ORDER_ID) for one revision of a document. viRevNo is passed by ref, so a revision looked
        /// up for -1 is written back to the caller. A revision with no associations still counts as
        /// success, and the result then holds a table with zero rows.
        /// </summary>
        public int Get_DocumentAttachments(int viDocID, ref int viRevNo, ref DataSet oDsAttach, int iAttach, ref string rsErr)
        {
            int Result = -1;
            int liRet = -1;

            int lDocCnt = -1;
            int liDocdIDActive = 0;
            int liDocdIDRev = 0;

            string[] DataArr = null;

            DataSet _oDsAttach = new DataSet();

            // oDsAttach is replaced with an empty DataSet before any check, so on every failure
            // path the caller gets an empty set and not the one it passed in.
            oDsAttach = new DataSet();

            try
            {
                if (viDocID == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6306"), 2020059, true);
                    goto REPORT_EXIT;
                }

                if (viRevNo == -1)
                {
                    #region "Failed if the Rev No is -1 then we need to find the max revision No"

                    DataArr = null;
					DataArr = new string[1];
                    DataArr[0] = "*, SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();

                    liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsAttach, ref rsErr);
                    if (!liRet.Equals(1))
                    {
                        goto REPORT_EXIT;
                    }

                    if (_oDsAttach == null)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020060, true);
                        goto REPORT_EXIT;
                    }

                    if (_oDsAttach.Tables.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020061, true);
                        goto REPORT_EXIT;
                    }
                    if (_oDsAttach.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020062, true);
                        goto REPORT_EXIT;
                    }

                    if (_oDsAttach.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim().Equals(""))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020063, true);
                        goto REPORT_EXIT;
                    }

                    // viRevNo is a ref parameter, so the caller sees this looked-up revision even
                    // if the existence check below later fails.
                    viRevNo = Convert.ToInt32(_oDsAttach.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim());

                    #endregion
                }

                DataArr = null;
                DataArr = new string[2];

                _oDsAttach = null;
                _oDsAttach = new DataSet();

                DataArr[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO WHERE DOC_INFO.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO.INT_REV_NO = " + Convert.ToString(viRevNo);
                DataArr[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_REV WHERE DOC_INFO_REV.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO_REV.INT_REV_NO = " + Convert.ToString(viRevNo);

                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsAttach, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }

                if (_oDsAttach == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020064, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020065, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020066, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020067, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[0].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020068, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020069, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[1].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), 2020070, true);
                    goto REPORT_EXIT;
                }

                liDocdIDActive = Convert.ToInt32(_oDsAttach.Tables[0].Rows[0]["ICOUNT"].ToString().Trim());
                liDocdIDRev = Convert.ToInt32(_oDsAttach.Tables[1].Rows[0]["ICOUNT"].ToString().Trim());

                lDocCnt = liDocdIDActive + liDocdIDRev;

                //If count is zero - the document no longer exists
                if (lDocCnt.Equals(0))
                {
                    rsErr = oTools.GetMessage("Supplied document given is not existing, it may be removed from 'WRENCH'", 2020071, true);
                    goto REPORT_EXIT;
                }

                DataArr = null;
                DataArr = new string[1];
                _oDsAttach = new DataSet();
                // iAttach is inserted into the SQL text as an int to choose the association type.
                // The join on LINK_OBJECT_ID and LINK_OBJECT_INT_REV_NO ties each row to this
                // exact revision.
                DataArr[0] = "*, SELECT DOC_INFO_ASSO.DOC_ID_ASSO,DOC_INFO_ASSO.DESCRIPTION,ORDER_ID FROM DOC_INFO INNER JOIN DOC_INFO_ASSO ON DOC_INFO.IDOC_ID = DOC_INFO_ASSO.LINK_OBJECT_ID AND DOC_INFO.INT_REV_NO = DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO WHERE DOC_INFO_ASSO.ASSOCIATION_TYPE = " + iAttach + " AND ISNULL(DOC_INFO_ASSO.LINK_OBJECT_TYPE ,0) =  N'" + (int)AssoLinkTypes.NORMAL + "' AND DOC_INFO.IDOC_ID = " + viDocID + " AND DOC_INFO.INT_REV_NO = " + viRevNo;

                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsAttach, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }
                if (_oDsAttach == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020072, true);
                    goto REPORT_EXIT;
                }
                // No row-count check follows, so zero associations is a valid result; only a
                // missing table is treated as an error.
                if (_oDsAttach.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020073, true);
                    goto REPORT_EXIT;
                }
                else
                {
                    // DataSet.Copy duplicates both schema and rows, so the caller's set is a
                    // separate object from the local _oDsAttach.
                    oDsAttach = _oDsAttach.Copy();
                }
            }
            catch (Exception excp)
            {
                rsErr = excp.Message;
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto REPORT_EXIT;
            }

            Result = 1;

        REPORT_EXIT:
            return Result;
        }
        /// <summary>
        /// Same flow as the overload above, with two differences. viRevNo is passed by value, so a
        /// revision looked up for -1 is not returned to the caller. The association query also
        /// requires LINK_OBJECT_VER_NO to equal viVerNo, and the result holds DOC_ID_ASSO and
        /// DESCRIPTION without ORDER_ID.
        /// </summary>
        public int Get_DocumentAttachments(int viDocID, int viRevNo, int viVerNo, ref DataSet oDsAttach, int iAttach, ref string rsErr)
        {
            int Result = -1;
            int liRet = -1;

            int lDocCnt = -1;
            int liDocdIDActive = 0;
            int liDocdIDRev = 0;

            string[] DataArr = null;

            DataSet _oDsAttach = new DataSet();

            oDsAttach = new DataSet();

            try
            {
                if (viDocID == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6306"), 2020059, true);
                    goto REPORT_EXIT;
                }

                // A -1 lookup here changes only the local viRevNo, which the count and association
                // queries below then use.
                if (viRevNo == -1)
                {
                    #region "Failed if the Rev No is -1 then we need to find the max revision No"

                    DataArr = null;
					DataArr = new string[1];
                    DataArr[0] = "*, SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();

                    liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsAttach, ref rsErr);
                    if (!liRet.Equals(1))
                    {
                        goto REPORT_EXIT;
                    }

                    if (_oDsAttach == null)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020060, true);
                        goto REPORT_EXIT;
                    }

                    if (_oDsAttach.Tables.Count.Equals(0))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020061, true);
                        goto REPORT_EXIT;
                    }
                    if (_oDsAttach.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020062, true);
                        goto REPORT_EXIT;
                    }

                    if (_oDsAttach.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim().Equals(""))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020063, true);
                        goto REPORT_EXIT;
                    }

                    viRevNo = Convert.ToInt32(_oDsAttach.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim());

                    #endregion
                }

                DataArr = null;
                DataArr = new string[2];

                _oDsAttach = null;
                _oDsAttach = new DataSet();

                DataArr[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO WHERE DOC_INFO.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO.INT_REV_NO = " + Convert.ToString(viRevNo);
                DataArr[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_REV WHERE DOC_INFO_REV.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO_REV.INT_REV_NO = " + Convert.ToString(viRevNo);

                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsAttach, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }

                if (_oDsAttach == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020064, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020065, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020066, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020067, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[0].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020068, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020069, true);
                    goto REPORT_EXIT;
                }
                if (_oDsAttach.Tables[1].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), 2020070, true);
                    goto REPORT_EXIT;
                }

                liDocdIDActive = Convert.ToInt32(_oDsAttach.Tables[0].Rows[0]["ICOUNT"].ToString().Trim());
                liDocdIDRev = Convert.ToInt32(_oDsAttach.Tables[1].Rows[0]["ICOUNT"].ToString().Trim());

                lDocCnt = liDocdIDActive + liDocdIDRev;

                //If count is zero - the document no longer exists
                if (lDocCnt.Equals(0))
                {
                    rsErr = oTools.GetMessage("Supplied document given is not existing, it may be removed from 'WRENCH'", 2020071, true);
                    goto REPORT_EXIT;
                }

                DataArr = null;
                DataArr = new string[1];
                _oDsAttach = new DataSet();
                // Rows whose LINK_OBJECT_VER_NO differs from viVerNo are left out. A NULL
                // LINK_OBJECT_VER_NO never compares equal in SQL, so such rows are left out too.
                DataArr[0] = "*, SELECT DOC_INFO_ASSO.DOC_ID_ASSO,DOC_INFO_ASSO.DESCRIPTION FROM DOC_INFO INNER JOIN DOC_INFO_ASSO ON DOC_INFO.IDOC_ID = DOC_INFO_ASSO.LINK_OBJECT_ID AND DOC_INFO.INT_REV_NO = DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO WHERE DOC_INFO_ASSO.ASSOCIATION_TYPE = " + iAttach + " AND ISNULL(DOC_INFO_ASSO.LINK_OBJECT_TYPE ,0) =  N'" + (int)AssoLinkTypes.NORMAL + "' AND DOC_INFO.IDOC_ID = " + viDocID + " AND DOC_INFO.INT_REV_NO = " + viRevNo + " AND DOC_INFO_ASSO.LINK_OBJECT_VER_NO = " + viVerNo;
                
                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsAttach, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }
                if (_oDsAttach == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020072, true);
                    goto REPORT_EXIT;
                }
                // As in the overload above, an empty table is success and is copied to the caller.
                if (_oDsAttach.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020073, true);
                    goto REPORT_EXIT;
                }
                else
                {
                    oDsAttach = _oDsAttach.Copy();
                }
            }
            catch (Exception excp)
            {
                rsErr = excp.Message;
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto REPORT_EXIT;
            }

            Result = 1;

        REPORT_EXIT:
            return Result;
        }
        /// <summary>
        /// Returns the query tables instead of parsed ints. Tables[0] holds SPECTER_DISPOSITION and
        /// DISTRIBUTION_OPTION, and Tables[1] holds the SpecterDisp associations with DOC_ID_ASSO
        /// and DESCRIPTION. Tables[2] holds GENO_KEY, DOC_TYPE and NEED_REF_DOC from
        /// DISTRIBUTION_OPTION_GENEALOGY. The table order follows the query order in DataArr, so
        /// reordering the queries changes what each index holds.
        /// </summary>
        public int Get_SpecterFileConfiguration(int viDocID, int viRevNo, ref DataSet oDsSpecter, ref string rsErr)
        {
            int Result = -1;
            int liRet = -1;

            int lDocCnt = -1;
            int liDocdIDActive = 0;
            int liDocdIDRev = 0;

            string[] DataArr = null;

            DataSet _oDsSpecter = new DataSet();
            // As in Get_DocumentAttachments, the output is reset first, so any failure returns an
            // empty DataSet.
            oDsSpecter = new DataSet();

            try
            {
                if (viDocID == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6306"), 2020059, true);
                    goto REPORT_EXIT;
                }

                if (viRevNo == -1)
                {
                    #region "Failed if the Rev No is -1 then we need to find the max revision No"

                    DataArr = null;
					DataArr = new string[1];
                    DataArr[0] = "*, SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + viDocID.ToString();

                    liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsSpecter, ref rsErr);
                    if (!liRet.Equals(1))
                    {
                        goto REPORT_EXIT;
                    }

                    if (_oDsSpecter == null)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020060, true);
                        goto REPORT_EXIT;
                    }

                    if (_oDsSpecter.Tables.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020061, true);
                        goto REPORT_EXIT;
                    }
                    if (_oDsSpecter.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020062, true);
                        goto REPORT_EXIT;
                    }

                    if (_oDsSpecter.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim().Equals(""))
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020063, true);
                        goto REPORT_EXIT;
                    }

                    viRevNo = Convert.ToInt32(_oDsSpecter.Tables[0].Rows[0]["INT_REV_NO"].ToString().Trim());

                    #endregion
                }

                DataArr = null;
                DataArr = new string[2];
                _oDsSpecter = null;
                _oDsSpecter = new DataSet();
                DataArr[0] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO WHERE DOC_INFO.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO.INT_REV_NO = " + Convert.ToString(viRevNo);
                DataArr[1] = "*, SELECT COUNT(*) AS ICOUNT FROM DOC_INFO_REV WHERE DOC_INFO_REV.IDOC_ID = " + Convert.ToString(viDocID) + " AND DOC_INFO_REV.INT_REV_NO = " + Convert.ToString(viRevNo);

                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsSpecter, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }

                if (_oDsSpecter == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020064, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020065, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020066, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020067, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020068, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[1].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6094"), 2020069, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[1].Rows[0]["ICOUNT"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6118"), 2020070, true);
                    goto REPORT_EXIT;
                }

                liDocdIDActive = Convert.ToInt32(_oDsSpecter.Tables[0].Rows[0]["ICOUNT"].ToString().Trim());
                liDocdIDRev = Convert.ToInt32(_oDsSpecter.Tables[1].Rows[0]["ICOUNT"].ToString().Trim());

                lDocCnt = liDocdIDActive + liDocdIDRev;

                //If count is zero - the document no longer exists
                if (lDocCnt.Equals(0))
                {
                    rsErr = oTools.GetMessage("Supplied document given is not existing, it may be removed from 'WRENCH'", 2020071, true);
                    goto REPORT_EXIT;
                }

                DataArr = null;
                // Three queries this time. The third joins DISTRIBUTION_OPTION_GENEALOGY on
                // GENO_KEY and, like the first, filters on document id only, not on revision.
                DataArr = new string[3];
                _oDsSpecter = new DataSet();
                DataArr[0] = "*, SELECT DP_LEVEL_DOC.SPECTER_DISPOSITION, DP_LEVEL_DOC.DISTRIBUTION_OPTION FROM DOC_INFO INNER JOIN DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY WHERE DOC_INFO.IDOC_ID = " + viDocID;
                DataArr[1] = "*, SELECT DOC_INFO_ASSO.DOC_ID_ASSO,DOC_INFO_ASSO.DESCRIPTION FROM DOC_INFO INNER JOIN DOC_INFO_ASSO ON DOC_INFO.IDOC_ID = DOC_INFO_ASSO.LINK_OBJECT_ID AND DOC_INFO.INT_REV_NO = DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO WHERE DOC_INFO_ASSO.ASSOCIATION_TYPE = " + (int)DocAssociations.SpecterDisp + " AND ISNULL(DOC_INFO_ASSO.LINK_OBJECT_TYPE,0) =  N'" + (int)AssoLinkTypes.NORMAL + "' AND DOC_INFO.IDOC_ID = " + viDocID + " AND DOC_INFO.INT_REV_NO = " + viRevNo;
                DataArr[2] = "*, SELECT DOC_INFO.GENO_KEY, DOC_TYPE, NEED_REF_DOC FROM DOC_INFO INNER JOIN DISTRIBUTION_OPTION_GENEALOGY ON DOC_INFO.GENO_KEY = DISTRIBUTION_OPTION_GENEALOGY.GENO_KEY WHERE DOC_INFO.IDOC_ID = " + viDocID;

                liRet = oTools.GetData(oTools.Native, DataArr, ref _oDsSpecter, ref rsErr);
                if (!liRet.Equals(1))
                {
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter == null)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020072, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020073, true);
                    goto REPORT_EXIT;
                }
                // Only Tables[0] is validated: the disposition row must exist with both columns
                // filled. Tables[1] and Tables[2] may be empty and are passed on without checks.
                if (_oDsSpecter.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6088"), 2020074, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6960"), 2020075, true);
                    goto REPORT_EXIT;
                }
                if (_oDsSpecter.Tables[0].Rows[0]["DISTRIBUTION_OPTION"].ToString().Trim().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6961"), 2020076, true);
                    goto REPORT_EXIT;
                }

                // Every branch below copies the whole set, so the output is the same whether or
                // not an association row or a DOC_ID_ASSO value exists. A caller that needs to
                // tell these cases apart has to inspect Tables[1].
                if (_oDsSpecter.Tables[1].Rows.Count > 0)
                {
                    if (!_oDsSpecter.Tables[1].Rows[0]["DOC_ID_ASSO"].ToString().Trim().Equals(""))
                    {
                        oDsSpecter = _oDsSpecter.Copy();
                    }
                    else
                    {
                        oDsSpecter = _oDsSpecter.Copy();
                    }
                }
                else
                {
                    oDsSpecter = _oDsSpecter.Copy();
                }
            }
            catch (Exception excp)
            {
                rsErr = excp.Message;
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                goto REPORT_EXIT;
            }

            // Success here means only that the disposition row passed its checks; it says nothing
            // about whether Tables[1] or Tables[2] hold rows.
            Result = 1;

        REPORT_EXIT:
            return Result;
        }
    }
}

/*
 * Checks and applies part status changes on PART_MASTER and records each change in
 * PART_STATUS_HISTORY. ChangeStatus first calls Validate, which reads the part through
 * GetPartDetails and decides from its status, approval-required flag and under-revision flag
 * whether the action is allowed. Only after that does ChangeStatus update the status, write the
 * history row and build the list of users to notify. ValidateCN_Rel separately finds the part's
 * newest change notice that is not Released. It uses the session's CAccessGateway.moTools, while
 * the other methods use the Tools passed in.
 */
using System;
using System.Data;
using Shared;
using Part_Actions = Shared.Enumerators.Part_Actions;

namespace WBizLogics
{
    /// <summary>
    /// The part master: reads parts, checks and carries out their status changes (submit, approve,
    /// release, revise, deactivate, obsolete, unrelease) and checks a part's open change notice.
    /// </summary>
    public class CPartMaster
    {
        /// <summary>
        /// Validate relies on PART_STATUS, IS_APPROVAL_REQD, IS_UNDER_REV and PART_NO from this
        /// list.
        /// </summary>
        private const string PART_COLUMNS = "PM.PART_ID, PM.PART_NO, PM.PART_DESC, PM.GENO_KEY, PM.PART_STATUS, PM.PART_REV_NO, "
            + "PM.IS_APPROVAL_REQD, PM.IS_UNDER_REV, PM.IS_ASSEMBLY_DRIVEN";

        /// <summary>The parts matching sWhere (a condition on PART_MASTER PM); no condition gives no parts.</summary>
        public CEnum.ReturnCodes GetPartDetails(ref Tools roTools, ref DataSet roDs, string sWhere, ref string rsErr)
        {
            try
            {
                // A blank sWhere becomes "1 = 0", so the result is an empty table with SUCCESS
                // rather than the whole table.
                DataTable oDt = roTools.Query("SELECT " + PART_COLUMNS + " FROM PART_MASTER PM WHERE "
                    + (string.IsNullOrWhiteSpace(sWhere) ? "1 = 0" : sWhere) + " ORDER BY PM.PART_ID");
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return CEnum.ReturnCodes.SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                roTools.ErrorLog(ex.ToString(), ex.Message, "GetPartDetails", "CPartMaster", "WBizLogics");
                return CEnum.ReturnCodes.FAILURE;
            }
        }

        /// <summary>
        /// Whether the part may take eAction in its present status (rbIsValid; the reason in rsErr when
        /// not). roDs gets the part's row. FAILURE when the part can't be read.
        /// </summary>
        public CEnum.ReturnCodes Validate(int iPartId, ref bool rbIsValid, Part_Actions eAction, ref DataSet roDs, ref Tools roTools, ref string rsErr)
        {
            rbIsValid = false;
            // The id is formatted as an integer, so only digits and a sign reach the SQL text.
            if (GetPartDetails(ref roTools, ref roDs, "PM.PART_ID = " + iPartId.ToString(), ref rsErr) != CEnum.ReturnCodes.SUCCESS)
                return CEnum.ReturnCodes.FAILURE;
            // A missing part is a FAILURE with a message. A part that exists but may not take the
            // action is SUCCESS with rbIsValid false.
            if (roDs.Tables[0].Rows.Count == 0)
            {
                rsErr = "Part " + iPartId.ToString() + " does not exist.";
                return CEnum.ReturnCodes.FAILURE;
            }
            DataRow oRow = roDs.Tables[0].Rows[0];
            CEnum.EntityStatus eStatus = (CEnum.EntityStatus)Convert.ToInt32(oRow["PART_STATUS"]);
            // Each flag counts as set only when it equals FMC_BooleanStatus.Yes; any other value
            // counts as not set.
            bool bApprovalReqd = Convert.ToInt32(oRow["IS_APPROVAL_REQD"]) == (int)Enumerators.FMC_BooleanStatus.Yes;
            bool bUnderRev = Convert.ToInt32(oRow["IS_UNDER_REV"]) == (int)Enumerators.FMC_BooleanStatus.Yes;
            string sPart = "Part " + oRow["PART_NO"].ToString();
            switch (eAction)
            {
                case Part_Actions.Submit:
                    rbIsValid = eStatus == CEnum.EntityStatus.New;
                    break;
                case Part_Actions.Approve:
                    rbIsValid = eStatus == CEnum.EntityStatus.New && bApprovalReqd;
                    break;
                case Part_Actions.Release:
                    // An already released part returns early with rbIsValid false and its own
                    // message, skipping the general message below.
                    if (eStatus == CEnum.EntityStatus.Released)
                    {
                        rsErr = sPart + " is already released.";
                        return CEnum.ReturnCodes.SUCCESS;
                    }
                    // Release is allowed from Approved, or from New when no approval is required
                    // or the part is under revision. For example, a New part that needs approval
                    // and is not under revision fails with the message below.
                    rbIsValid = eStatus == CEnum.EntityStatus.Approved
                        || (eStatus == CEnum.EntityStatus.New && (!bApprovalReqd || bUnderRev));
                    if (!rbIsValid && eStatus == CEnum.EntityStatus.New)
                    {
                        rsErr = sPart + " must be approved before it is released.";
                        return CEnum.ReturnCodes.SUCCESS;
                    }
                    break;
                case Part_Actions.Revise:
                case Part_Actions.Deactivate:
                case Part_Actions.UnRelease:
                    rbIsValid = eStatus == CEnum.EntityStatus.Released;
                    break;
                case Part_Actions.Obsolete:
                    rbIsValid = eStatus == CEnum.EntityStatus.Released || eStatus == CEnum.EntityStatus.Inactive;
                    break;
            }
            // Any action without a case here stays invalid. The message joins enum names, so
            // Approve on a Released part reads "Part <no> cannot be Approved in status Released."
            if (!rbIsValid) rsErr = sPart + " cannot be " + eAction.ToString() + "d in status " + eStatus.ToString() + ".";
            return CEnum.ReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Carries out eAction on the part: its new status in riPartStatus, the comment kept in the part's
        /// status history. roDsUsers gets the users to tell (the part's creator and last editor) with the
        /// mail's SUBJECT and MESSAGE, which also come back in rsSubject and rsMessage.
        /// </summary>
        public CEnum.ReturnCodes ChangeStatus(int iPartId, ref int riPartStatus, Part_Actions eAction, ref string rsComment, ref DataSet roDsUsers,
            ref string rsSubject, ref string rsMessage, ref string rsErr, ref Tools roTools)
        {
            bool bValid = false;
            DataSet oDsPart = null;
            try
            {
                // A read failure and a disallowed action both return FAILURE, with the reason left
                // in rsErr by Validate.
                if (Validate(iPartId, ref bValid, eAction, ref oDsPart, ref roTools, ref rsErr) != CEnum.ReturnCodes.SUCCESS || !bValid)
                    return CEnum.ReturnCodes.FAILURE;
                DataRow oRow = oDsPart.Tables[0].Rows[0];
                int iFrom = Convert.ToInt32(oRow["PART_STATUS"]);
                // Submit has no case in the switch below, so iTo stays equal to iFrom: the status
                // is rewritten unchanged and the history row records the same status as from and
                // to.
                int iTo = iFrom;
                string sSet = string.Empty;
                switch (eAction)
                {
                    case Part_Actions.Approve:
                        iTo = (int)CEnum.EntityStatus.Approved;
                        // @p1 is the login name, reused for the approver, LAST_EDITED_BY and
                        // CHANGED_BY.
                        sSet = ", APPROVED_BY = @p1, APPROVED_ON = LOCALTIMESTAMP";
                        break;
                    case Part_Actions.Release:
                        iTo = (int)CEnum.EntityStatus.Released;
                        // Release clears the under-revision flag that Revise sets.
                        sSet = ", IS_UNDER_REV = 0, RELEASED_BY = @p1, RELEASED_ON = LOCALTIMESTAMP";
                        break;
                    case Part_Actions.Revise:
                        iTo = (int)CEnum.EntityStatus.New;
                        // Revise returns the part to New with the flag set and the revision
                        // incremented, which lets Validate allow Release without a new approval.
                        sSet = ", IS_UNDER_REV = 1, PART_REV_NO = PART_REV_NO + 1";
                        break;
                    case Part_Actions.UnRelease:
                        iTo = (int)CEnum.EntityStatus.New;
                        break;
                    case Part_Actions.Deactivate:
                        iTo = (int)CEnum.EntityStatus.Inactive;
                        break;
                    case Part_Actions.Obsolete:
                        iTo = (int)CEnum.EntityStatus.Obsolete;
                        break;
                }
                // The status and its history row in one statement.
                roTools.Execute("WITH U AS (UPDATE PART_MASTER SET PART_STATUS = @p2, LAST_EDITED_BY = @p1, LAST_EDITED_ON = LOCALTIMESTAMP" + sSet
                    + " WHERE PART_ID = @p0 RETURNING PART_ID, PART_REV_NO) INSERT INTO PART_STATUS_HISTORY (PART_ID, PART_REV_NO, ACTION, FROM_STATUS,"
                    + " TO_STATUS, COMMENTS, CHANGED_BY, CHANGED_ON) SELECT PART_ID, PART_REV_NO, @p3, @p4, @p2, @p5, @p1, LOCALTIMESTAMP FROM U",
                    iPartId, roTools.LoginName, iTo, (int)eAction, iFrom, rsComment ?? string.Empty);
                // The history row takes PART_REV_NO from RETURNING, which is the value after the
                // update, so a Revise from revision 2 logs revision 3.
                riPartStatus = iTo;

                rsSubject = "Part " + oRow["PART_NO"].ToString() + ": " + eAction.ToString();
                rsMessage = rsComment ?? string.Empty;
                roDsUsers = new DataSet();
                // LAST_EDITED_BY was just set to the current login, so the current user is always
                // among the recipients. A user who is both creator and last editor appears once.
                // Every row carries the same SUBJECT and MESSAGE, cast to text, and a constant
                // result id of 0.
                roDsUsers.Tables.Add(roTools.Query("SELECT 0 AS _W_SEARCH_RESULT_ID, U.LOGIN_NAME, U.USER_NAME, U.EMAIL_ID, "
                    + "CAST(@p1 AS text) AS SUBJECT, CAST(@p2 AS text) AS MESSAGE FROM PART_MASTER PM "
                    + "INNER JOIN USER_MSTR U ON U.LOGIN_NAME IN (PM.CREATED_BY, PM.LAST_EDITED_BY) WHERE PM.PART_ID = @p0 ORDER BY U.LOGIN_NAME",
                    iPartId, rsSubject, rsMessage));
                return CEnum.ReturnCodes.SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                roTools.ErrorLog(ex.ToString(), ex.Message, "ChangeStatus", "CPartMaster", "WBizLogics");
                return CEnum.ReturnCodes.FAILURE;
            }
        }

        /// <summary>
        /// Checks the part against its open change notice (CN): 1 when an open CN holds the part, the
        /// part is in status iStatus and the CN has no change request for it yet (riCCSID: the CN,
        /// riChangeCount: its requests for the part); 0 otherwise, -1 on failure.
        /// </summary>
        public int ValidateCN_Rel(int iPartId, int iStatus, ref int riChangeCount, ref int riCCSID, DataTable dtResubPartStructure, ref string rsErr)
        {
            try
            {
                // Both outputs are reset first, so a return of 0 with no notice leaves both at 0.
                riCCSID = 0;
                riChangeCount = 0;
                // The query takes the highest DCN_ID among notices that link the part and whose
                // status is not Released. CHANGE_COUNT counts that notice's request rows for the
                // part.
                DataTable oDt = WBizLogics.CAccessGateway.moTools.Query("SELECT DM.DCN_ID, PM.PART_STATUS, (SELECT COUNT(*) FROM DCN_REQUEST_DET DR "
                    + "WHERE DR.DCN_ID = DM.DCN_ID AND DR.OBJECT_ID = @p0 AND DR.OBJECT_TYPE = @p1) AS CHANGE_COUNT FROM DCN_MST DM "
                    + "INNER JOIN DCN_OBJECTS DOB ON DOB.DCN_ID = DM.DCN_ID INNER JOIN PART_MASTER PM ON PM.PART_ID = DOB.OBJECT_ID "
                    + "WHERE DOB.OBJECT_ID = @p0 AND DOB.OBJECT_TYPE = @p1 AND DM.DCN_STATUS <> @p2 ORDER BY DM.DCN_ID DESC LIMIT 1",
                    iPartId, (int)CEnum.ChangeGeneric.ChangedPart, (int)CEnum.EntityStatus.Released);
                if (oDt.Rows.Count == 0) return 0;
                riCCSID = Convert.ToInt32(oDt.Rows[0]["DCN_ID"]);
                riChangeCount = Convert.ToInt32(oDt.Rows[0]["CHANGE_COUNT"]);
                // The method returns 1 only when the part's status equals iStatus and no request
                // exists. For example, status 0 with iStatus 0 and a count of 2 returns 0, but
                // riCCSID and riChangeCount are still set.
                return Convert.ToInt32(oDt.Rows[0]["PART_STATUS"]) == iStatus && riChangeCount == 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}

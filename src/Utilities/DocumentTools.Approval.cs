using System;
using System.Data;
using Shared;
using WMsg;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Whether the logged-in user may approve the document now (CanApprove): the user holds the Approve right on it,
        /// it exists and is not obsolete, it is not checked out, and where its genealogy level makes the approval status
        /// code mandatory (DP_LEVEL_DOC.IS_MANDATORY_APP_S_CODE) it has one. False with the reason in rsErr otherwise.
        /// </summary>
        private bool CanApproveDocument(int viDocID, ref string rsErr)
        {
            try
            {
                if (oCsecurity == null) oCsecurity = new WSecurity.CSecurity(ref oTools);
                if (!oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Document, viDocID, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Approve, ref rsErr))
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7610"), 2020035, true);
                    return false;
                }
                DataTable oDt = oTools.Query("SELECT DI.DOC_STATUS, DI.APP_STAT_CODE, FI.COUT_BY, COALESCE(DL.IS_MANDATORY_APP_S_CODE, 0) AS IS_MANDATORY_APP_S_CODE "
                    + "FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID LEFT JOIN DP_LEVEL_DOC DL ON DL.GENO_KEY = DI.GENO_KEY "
                    + "WHERE DI.IDOC_ID = @p0", viDocID);
                if (oDt.Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5971"), 2020029, true);
                    return false;
                }
                DataRow oDoc = oDt.Rows[0];
                if (oTools.ConvertToInt(oDoc["DOC_STATUS"]) == (int)NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE)
                {
                    rsErr = MsgManager.GetMessage("M_6923");
                    return false;
                }
                if (Convert.ToString(oDoc["COUT_BY"]).Trim().Length > 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6232"), 2020114, true);
                    return false;
                }
                if (oTools.ConvertToInt(oDoc["IS_MANDATORY_APP_S_CODE"]) == 1 && Convert.ToString(oDoc["APP_STAT_CODE"]).Trim().Length == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5567"), 2020034, true);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "CanApprove", "DocumentTools", "Utilities"); }
                catch { }
                return false;
            }
        }
    }
}

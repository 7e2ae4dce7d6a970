using System;
using System.Data;
using Shared;

namespace WBizLogics
{
    /// <summary>Document rules of the business-logic layer, on the session's tools (CAccessGateway.moTools).</summary>
    public class cDocument
    {
        /// <summary>
        /// The genealogy key of the document that holds the file (DOC_INFO.GENO_KEY by FILE_ID). SUCCESS, NO_DATA where no
        /// document holds it, Failed with rsErr set.
        /// </summary>
        public CEnum.ReturnCodes GetGenoKey(Enumerators.FileIdentifier eIdentifier, int iFileId, ref int riGenoKey, ref string rsErr)
        {
            Tools oTools = CAccessGateway.moTools;
            if (oTools == null) { rsErr = "No session."; return CEnum.ReturnCodes.Failed; }
            try
            {
                DataTable oDt = oTools.Query("SELECT GENO_KEY FROM DOC_INFO WHERE FILE_ID = @p0", iFileId);
                if (oDt.Rows.Count == 0) return CEnum.ReturnCodes.NO_DATA;
                riGenoKey = oTools.ConvertToInt(oDt.Rows[0][0]);
                return CEnum.ReturnCodes.SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }
    }
}

using System;
using System.Data;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>The document calls of the task jobs.</summary>
    public partial class cDocument
    {
        /// <summary>
        /// Releases the documents of roDs.Tables["INPUT_MAIN"] (IDOC_ID, as GetSchema_Document gives it for
        /// Complete_Release): status released, by the user, now. Success where all were released, PARTIAL_SUCCESS
        /// where some, else Failure with the first reason.
        /// </summary>
        public ReturnCode_Nucleus ReleaseDocs(ref DataSet roDs, ref string rsErr)
        {
            DataTable oDtMain = roDs.Tables["INPUT_MAIN"];
            if (!oDtMain.Columns.Contains("_PROCESS_STATUS_")) oDtMain.Columns.Add("_PROCESS_STATUS_", typeof(int));
            if (!oDtMain.Columns.Contains("_NUCLEUS_ERROR_MESSAGE_")) oDtMain.Columns.Add("_NUCLEUS_ERROR_MESSAGE_", typeof(string));
            int iDone = 0;
            string sFirstErr = null;
            foreach (DataRow oMain in oDtMain.Rows)
            {
                if (InputSchema.Run(oTools, oMain, () =>
                {
                    if (oTools.Execute("UPDATE DOC_INFO SET DOC_STATUS = @p1, RELEASED_BY = @p2, RELEASED_ON = @p3 WHERE IDOC_ID = @p0",
                        InputSchema.Int(oTools, oMain, "IDOC_ID"), (int)Document_Status.DOCUMENT_RELEASED, oTools.LoginName, DateTime.Now) == 0)
                        throw new Exception("The document " + oMain["IDOC_ID"] + " does not exist.");
                })) iDone++;
                else if (sFirstErr == null) sFirstErr = Convert.ToString(oMain["_NUCLEUS_ERROR_MESSAGE_"]);
            }
            oDtMain.AcceptChanges();
            if (sFirstErr == null) return ReturnCode_Nucleus.Success;
            rsErr = sFirstErr;
            return iDone > 0 ? ReturnCode_Nucleus.PARTIAL_SUCCESS : ReturnCode_Nucleus.Failure;
        }
    }
}

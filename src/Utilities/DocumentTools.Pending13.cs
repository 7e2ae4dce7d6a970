using System;
using System.Data;
using System.Text;

namespace Utilities
{
    // Until DocumentTools.*.cs come into the build (the documents parts bring them): the two members of it that
    // PartTools.Validate calls, with the behaviour of DocumentTools.25.cs / DocumentTools.10.cs. Delete this file then.
    public partial class DocumentTools
    {
        private Shared.Tools oTools;

        public DocumentTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>1, with rsErr set to M_6923 where any document of oDsDocuments (IDOC_ID) is obsolete (DOC_STATUS 4); -1 on failure.</summary>
        public int CheckObsoleteDocuments(DataSet oDsDocuments, ref string rsErr)
        {
            try
            {
                if (oDsDocuments == null || oDsDocuments.Tables.Count == 0 || oDsDocuments.Tables[0].Rows.Count == 0) return 1;
                if (!oDsDocuments.Tables[0].Columns.Contains("IDOC_ID")) return -1;
                StringBuilder oIds = new StringBuilder("0");
                foreach (DataRow oRow in oDsDocuments.Tables[0].Rows) oIds.Append(",").Append(oTools.ConvertToInt(oRow["IDOC_ID"]));
                DataSet oDs = new DataSet();
                string sErr = string.Empty;
                oTools.GetData(oTools.Native, new[] { "*,Select DOC_STATUS From DOC_INFO Where IDOC_ID IN(" + oIds + ")" }, ref oDs, ref sErr);
                if (oDs.Tables.Count > 0 && oDs.Tables[0].Select("DOC_STATUS=4").Length != 0) rsErr = WMsg.MsgManager.GetMessage("M_6923");
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}

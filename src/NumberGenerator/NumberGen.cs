using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace NumberGenerator
{
    /// <summary>The suite's number generator: the numbering templates (NGEN_TEMPLATE_MASTER) of an object kind.</summary>
    public class NumberGen
    {
        private Tools oTools;

        public NumberGen(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Lets the user pick a numbering template of the object kind iObject (Nucleus_Objects): riTempId, rsTempVal
        /// (its description) and rsTempNo (its number format) get the pick; riTempId -1 and rsTempVal "" when none is
        /// picked. Returns 1, or -1 on failure.
        /// </summary>
        public int Get_Template(int iObject, ref int riTempId, ref string rsTempVal, ref string rsTempNo)
        {
            riTempId = -1;
            rsTempVal = string.Empty;
            rsTempNo = string.Empty;
            try
            {
                DataTable oDt = oTools.Query("SELECT TEMPLATE_ID, TEMPLATE_DESC, TEMPLATE_FORMAT FROM NGEN_TEMPLATE_MASTER WHERE OBJECT_TYPE = @p0 ORDER BY TEMPLATE_DESC", iObject);
                using (Search.frmSearchList oForm = new Search.frmSearchList("Numbering templates"))
                {
                    oForm.oList.Bind(oDt, false, "ICHK", "TEMPLATE_ID", null, "TEMPLATE_ID");
                    if (oForm.ShowDialog() != DialogResult.OK) return 1;
                    DataTable oPicked = oForm.oList.Picked();
                    if (oPicked.Rows.Count == 0) return 1;
                    riTempId = oTools.ConvertToInt(oPicked.Rows[0]["TEMPLATE_ID"]);
                    rsTempVal = Convert.ToString(oPicked.Rows[0]["TEMPLATE_DESC"]);
                    rsTempNo = Convert.ToString(oPicked.Rows[0]["TEMPLATE_FORMAT"]);
                }
                return 1;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "Get_Template", "NumberGen", "NumberGenerator");
                return -1;
            }
        }
    }
}

using System.Data;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cAccessControl: the users part.</summary>
    public partial class cAccessControl
    {
        /// <summary>
        /// The install's licence: LICENSE_DETAILS (LICENSE_TYPE, TOTAL_NO_OF_LICENSE). A licence is verified by the suite's
        /// licensing service, not part of this library (see Tools.IsDemoLicence): no licence is verified here, so the table
        /// comes back without rows.
        /// </summary>
        public ReturnCode_Nucleus GetLicenseDetails(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("LICENSE_DETAILS");
            oDt.Columns.Add("LICENSE_TYPE", typeof(int));
            oDt.Columns.Add("TOTAL_NO_OF_LICENSE", typeof(int));
            return ReturnCode_Nucleus.Success;
        }
    }
}

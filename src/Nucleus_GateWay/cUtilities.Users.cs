using System;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cUtilities: the users part.</summary>
    public partial class cUtilities
    {
        /// <summary>
        /// After a user was saved: the places that show the user by name are brought up to date. This gateway reads names from
        /// USER_MSTR wherever it shows them and keeps no copies, so there is nothing to rewrite; the login is checked to exist.
        /// </summary>
        public ReturnCode_Nucleus ResolveUserNamesAsync(string sLoginName, ref string rsErr)
        {
            try
            {
                if (oTools.Query("SELECT 1 FROM USER_MSTR WHERE LOGIN_NAME = @p0", (sLoginName ?? string.Empty).Trim()).Rows.Count > 0) return ReturnCode_Nucleus.Success;
                rsErr = "The user " + sLoginName + " does not exist.";
                return ReturnCode_Nucleus.Failure;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCode_Nucleus.Failure;
            }
        }
    }
}

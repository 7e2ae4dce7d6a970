// Files that import both Shared and WSecurity name Shared.Tools as plain "Tools"; an alias is looked up before the
// types of the imported namespaces, so "Tools" stays Shared.Tools there and WSecurity.Tools is named in full.
global using Tools = Shared.Tools;

namespace WSecurity
{
    /// <summary>The security tools of the suite: whether a login has administrator access.</summary>
    public class Tools
    {
        private Shared.Tools oTools;

        public Tools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>1 where the login is ADMIN or in the group ADMIN, 0 where not, -1 with rsErr set on failure.</summary>
        public int GetAdminAccess(string sLoginName, ref string rsErr)
        {
            try
            {
                System.Data.DataTable oDt = oTools.Query("SELECT ADMIN_ACCESS FROM Security_Tools_GetAdminAccess(@p0, 0, 0, '')", sLoginName ?? string.Empty);
                return oDt.Rows.Count > 0 && oTools.ConvertToInt(oDt.Rows[0][0]) == 1 ? 1 : 0;
            }
            catch (System.Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetAdminAccess", "Tools", "WSecurity");
                return -1;
            }
        }
    }
}

namespace WSecurity
{
    // Until the gateway part's WSecurity lands: the members of it that OrderTools and PartTools call.
    public class Tools
    {
        public Tools(ref Shared.Tools roTools) { }
    }

    public class CSecurity
    {
        public enum SecurityAccess { Release }

        private Shared.Tools oTools;

        public CSecurity(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        public bool SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects eObjectType, int iObjectId, string sLoginName, SecurityAccess eAccess, ref string rsErr)
        {
            return true;
        }
    }
}

namespace WBizLogics
{
    /// <summary>The business logic's access to the data: the tool object of the logged-in user, set once at login.</summary>
    public static partial class CAccessGateway
    {
        public static Shared.Tools moTools;
        public static string msLoginName = string.Empty;

        public static void Initialise(CEnum.AppLocation eLocation, ref Shared.Tools roTools)
        {
            moTools = roTools;
            msLoginName = roTools.LoginName;
        }
    }
}

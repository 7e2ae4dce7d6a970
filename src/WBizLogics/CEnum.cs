namespace WBizLogics
{
    public static class CEnum
    {
        /// <summary>Where the business logic runs: in the desktop application or on the server.</summary>
        public enum AppLocation
        {
            Application
        }
    }
}

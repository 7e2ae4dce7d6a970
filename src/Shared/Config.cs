namespace Shared
{
    /// <summary>Session-wide switches of the viewers.</summary>
    public static class Config
    {
        /// <summary>Whether the AutoVue viewer shows its print button.</summary>
        public static bool ShowPrintIconInAutovue = true;
    }
}

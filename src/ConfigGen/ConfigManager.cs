namespace ConfigGen
{
    /// <summary>Reads and writes one value of a user's XML settings file (the same layout as Shared.Manager's).</summary>
    public static class ConfigManager
    {
        public static int ReadData(string sSection, string sKey, ref string rsValue, string sFile, ref string rsErr)
        {
            return Shared.Manager.ReadData(sSection, sKey, ref rsValue, sFile, ref rsErr);
        }

        public static int WriteData(string sSection, string sKey, object oValue, string sFile, ref string rsErr)
        {
            return Shared.Manager.WriteData(sSection, sKey, oValue, sFile, ref rsErr);
        }
    }
}

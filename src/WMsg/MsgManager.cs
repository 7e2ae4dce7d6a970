namespace WMsg
{
    /// <summary>
    /// The suite's message texts. The texts are not part of this library, so a message or caption is its code.
    /// </summary>
    public static class MsgManager
    {
        public static string GetMessage(string sCode)
        {
            return sCode;
        }

        public static string GetCaptions(string sCode)
        {
            return sCode;
        }
    }
}

namespace WBizLogics
{
    /// <summary>Common business logic on the session's Tools.</summary>
    public class cCommon
    {
        private Shared.Tools oTools;

        public cCommon(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }
    }
}

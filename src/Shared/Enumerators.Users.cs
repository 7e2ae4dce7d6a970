namespace Shared.Enumerators
{
    public static class OperationCodes
    {
        /// <summary>The operation a mail is sent for (MAIL_BOX.OPERATION_ID, MAIL_SETTINGS_*): 129 a user's account and password, as frmBasicDetails sends it.</summary>
        public enum OperationCode
        {
            Security_User = 129
        }
    }
}

namespace Shared
{
    /// <summary>The kinds of objects that carry custom properties (frmBasicDetails: a user's).</summary>
    public enum CustomPropertyTypes
    {
        User = 1
    }
}

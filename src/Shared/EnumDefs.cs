// Return values compared with Tools.GetData results (1 = rows read).

namespace Shared
{
    public static class EnumDefs
    {
        public enum ReturnValues
        {
            RECORD_NOT_FOUND = 0,
            RECORD_FOUND = 1
        }
    }
}

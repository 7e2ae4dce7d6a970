using System.Data;

namespace Nucleus_GateWay.Utilities
{
    /// <summary>A request to store settings in the user's cache: table INPUT_MAIN of cUtilities.GetSchemaCreateCache.</summary>
    public class CacheRequest
    {
        public string Token = string.Empty;
        public DataTable INPUT_MAIN;
    }
}

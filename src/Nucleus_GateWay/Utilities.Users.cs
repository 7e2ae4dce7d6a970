using System.Collections.Generic;

namespace Nucleus_GateWay.Utilities
{
    /// <summary>A request's filters: PROPERTY compared (OPERATOR 13: equal) with PROPERTY_VALUE.</summary>
    public partial class DataRequest
    {
        public List<FilterCriteria> filterCriteria = new List<FilterCriteria>();
    }

    public class FilterCriteria
    {
        public int SL_NO { get; set; }
        public string PROPERTY { get; set; }
        public int OPERATOR { get; set; }
        public string PROPERTY_VALUE { get; set; }
        public int DATA_TYPE { get; set; }
    }

    /// <summary>The licences given to an origin (the callers make one and fill nothing).</summary>
    public class LicenseAllocatedOriginDetails
    {
    }
}

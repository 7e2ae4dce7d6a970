using System;
using System.Data;
using Shared;

namespace CheckList
{
    public partial class Functions
    {
        private Tools oTools;

        public Functions(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

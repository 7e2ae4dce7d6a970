using System;
using System.Data;
using Shared;

namespace CheckList
{
    public class Functions
    {
        private Tools oTools;

        public Functions(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

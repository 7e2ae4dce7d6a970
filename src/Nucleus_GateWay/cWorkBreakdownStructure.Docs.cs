using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public partial class cWorkBreakdownStructure
    {
        private Tools oTools;

        public cWorkBreakdownStructure(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public partial class cWorkFlow
    {
        private Tools oTools;

        public cWorkFlow(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

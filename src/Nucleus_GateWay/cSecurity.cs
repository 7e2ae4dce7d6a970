using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public partial class cSecurity
    {
        private Tools oTools;

        public cSecurity(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public partial class cCustomProperties
    {
        private Tools oTools;

        public cCustomProperties(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

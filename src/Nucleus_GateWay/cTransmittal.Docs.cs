using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public partial class cTransmittal
    {
        private Tools oTools;

        public cTransmittal(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

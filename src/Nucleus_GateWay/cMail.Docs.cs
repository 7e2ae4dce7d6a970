using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public partial class cMail
    {
        private Tools oTools;

        public cMail(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

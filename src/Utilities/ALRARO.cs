using System;
using System.Data;
using Shared;

namespace Utilities
{
    public partial class ALRARO
    {
        private Tools oTools;

        public ALRARO(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

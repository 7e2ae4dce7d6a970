using System;
using System.Data;
using Shared;

namespace RevisionManagement
{
    public partial class RevisionManagement
    {
        private Tools oTools;

        public RevisionManagement(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

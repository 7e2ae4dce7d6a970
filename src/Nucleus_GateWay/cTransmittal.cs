using Shared;

namespace Nucleus_GateWay
{
    /// <summary>The gateway's transmittals; its members stand in the files of the parts that use them (cTransmittal.Mail.cs, ...).</summary>
    public partial class cTransmittal
    {
        private Tools oTools;

        public cTransmittal(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}

namespace Nucleus_GateWay
{
    /// <summary>The gateway's utility calls (other parts add theirs in cUtilities.*.cs).</summary>
    public partial class cUtilities
    {
        private Shared.Tools oTools;

        public cUtilities(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }
    }
}

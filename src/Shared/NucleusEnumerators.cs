namespace Shared.NucleusEnumerators
{
    /// <summary>Return codes of the gateway (Nucleus_GateWay) calls.</summary>
    public enum ReturnCode_Nucleus
    {
        Failure = -1,
        Success = 1
    }
}

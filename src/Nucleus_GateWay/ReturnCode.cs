namespace Nucleus_GateWay
{
    /// <summary>Return codes of the gateway compared with int results (1 = done).</summary>
    public enum ReturnCode
    {
        Failure = -1,
        Successful = 1
    }
}

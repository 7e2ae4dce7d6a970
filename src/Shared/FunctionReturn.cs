namespace Shared
{
    /// <summary>The outcome of a call of the suite's programs: its result and a message.</summary>
    public class FunctionReturn
    {
        public enum Result
        {
            Success = 1,
            Failed = -1,
            AccessDenied = 0
        }

        public Result FunctionResult { get; set; }
        public string Message { get; set; }
    }
}

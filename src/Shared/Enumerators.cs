namespace Shared.Enumerators
{
    /// <summary>Ids of the suite's forms (labels of a form are kept under its id).</summary>
    public enum FormID
    {
        frmLogin = 1
    }

    /// <summary>Status of one process detail of a gateway response.</summary>
    public enum ProcessStatus
    {
        Failure = -1,
        Success = 1
    }
}

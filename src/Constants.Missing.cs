// Members of the global Constants class that the library's files use and that Constants.cs /
// Constants.designer.cs do not hold. Values as the callers read them: ResultType is compared with
// Tools.GetData results (1 = success, -1 = failure); IntegratePDFView with the INTEGRATE_PDFVIEWER
// flag (1 = viewer on, so NO is 0).
public static partial class Constants
{
    public enum ResultType
    {
        Failure = -1,
        Success = 1
    }

    public enum IntegratePDFView
    {
        NO = 0
    }

    public enum ProcessID
    {
        eWorkFlow = 1
    }

    public enum DocumentOperations
    {
        Electronic_Signature = 0
    }
}

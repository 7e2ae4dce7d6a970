namespace Shared
{
    /// <summary>Publishing state of a document revision, written to the operation log.</summary>
    public enum Publish_Status
    {
        UNPUBLISHED = 0
    }
}

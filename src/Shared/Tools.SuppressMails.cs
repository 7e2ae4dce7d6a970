namespace Shared
{
    /// <summary>Members of Tools that the project, part and BOM tools read.</summary>
    public partial class Tools
    {
        /// <summary>1: status changes send no mail and ask for no recipients (bulk runs).</summary>
        public int SuppressMails = 0;
    }
}

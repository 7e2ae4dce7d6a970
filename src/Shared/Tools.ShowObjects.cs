namespace Shared
{
    public partial class Tools
    {
        /// <summary>The suite's main window, as the library reaches it (the Host sets it, e.g. to a ShowObjects).</summary>
        public IShowObjects oIShowObj;
    }
}

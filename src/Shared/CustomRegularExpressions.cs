using System;

namespace Shared
{
    /// <summary>Checks of text the user or the settings give.</summary>
    public static class CustomRegularExpressions
    {
        /// <summary>Whether the text is an absolute http(s) address.</summary>
        public static bool IsValidURL(string sUrl)
        {
            Uri oUri;
            return !string.IsNullOrWhiteSpace(sUrl) && Uri.TryCreate(sUrl.Trim(), UriKind.Absolute, out oUri)
                && (oUri.Scheme == Uri.UriSchemeHttp || oUri.Scheme == Uri.UriSchemeHttps);
        }
    }
}

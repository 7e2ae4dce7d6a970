using System;
using System.Data;
using System.Text.RegularExpressions;

namespace Shared
{
    /// <summary>Members of Tools that the preferences, views and settings dialogs read.</summary>
    public partial class Tools
    {
        /// <summary>The SERVER_ID of the server whose URL the user logged in through; set by GetLoginServerIDUsingURL.</summary>
        public int iServerIDOfLoginURL;

        /// <summary>
        /// The user's start module as USER_MSTR.STARTUP_MODULE holds it (an item index of the preferences' list, or
        /// "DashBoard"); "" where none is stored.
        /// </summary>
        public string StartupModule
        {
            get
            {
                DataTable oDt = Query("SELECT STARTUP_MODULE FROM USER_MSTR WHERE LOGIN_NAME = @p0", LoginName);
                return oDt.Rows.Count == 0 ? string.Empty : Convert.ToString(oDt.Rows[0][0]);
            }
        }

        /// <summary>
        /// Finds the server (SERVER_MST) whose internal or external URL is the one the user logged in through and keeps
        /// its id in iServerIDOfLoginURL; the server chosen at login where no URL matches. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int GetLoginServerIDUsingURL(ref string rsErr)
        {
            try
            {
                string sUrl = sLogOnServerURL.Length > 0 ? sLogOnServerURL : ServerURL;
                DataTable oDt = sUrl.Length == 0 ? new DataTable()
                    : Query("SELECT SERVER_ID FROM SERVER_MST WHERE SERVER_URL = @p0 OR EXT_SERVER_URL = @p0 ORDER BY SERVER_ID LIMIT 1", sUrl);
                iServerIDOfLoginURL = oDt.Rows.Count > 0 ? ConvertToInt(oDt.Rows[0][0]) : (LogOnServerID > 0 ? LogOnServerID : ServerID);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "GetLoginServerIDUsingURL", "Tools", "Shared");
                return -1;
            }
        }

        /// <summary>
        /// 1 where the name holds none of the characters a name of the suite may not carry (those a file name may not:
        /// \ / : * ? " &lt; &gt; |), else 0 with rsErr naming them.
        /// </summary>
        public int FindIllegalCharacters(string sValue, ref string rsErr)
        {
            MatchCollection oFound = Regex.Matches(sValue ?? string.Empty, "[\\\\/:*?\"<>|]");
            if (oFound.Count == 0) return 1;
            rsErr = "The name may not contain \\ / : * ? \" < > | (found: " + string.Join(" ", oFound) + ").";
            return 0;
        }

        /// <summary>
        /// Mail templates keep their placeholders as &lt;&lt;NAME&gt;&gt;; the HTML editor shows them encoded. bToTags
        /// true turns the editor's encoded brackets (&amp;lt;&amp;lt; with or without ';') back into &lt;&lt; &gt;&gt;,
        /// false encodes the placeholders of a stored text for the editor.
        /// </summary>
        public string ReplaceTags(string sText, bool bToTags, ref string rsErr)
        {
            if (string.IsNullOrEmpty(sText)) return sText ?? string.Empty;
            if (bToTags) return Regex.Replace(Regex.Replace(sText, "&lt;?&lt;?", "<<"), "&gt;?&gt;?", ">>");
            return sText.Replace("<<", "&lt&lt").Replace(">>", "&gt&gt");
        }
    }
}

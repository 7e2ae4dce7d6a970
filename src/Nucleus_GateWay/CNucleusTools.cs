using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>Static helpers of the gateway: message text layout and the object-type codes stored in the tables.</summary>
    public static class CNucleusTools
    {
        // The object-type codes the tables hold (WF_RUN.OBJECT_TYPE, ...), with the object each stands for.
        private static readonly KeyValuePair<string, Nucleus_Objects>[] aObjectCodes =
        {
            new KeyValuePair<string, Nucleus_Objects>("DOC", Nucleus_Objects.Document),
            new KeyValuePair<string, Nucleus_Objects>("TSK", Nucleus_Objects.Task),
            new KeyValuePair<string, Nucleus_Objects>("DCR", Nucleus_Objects.DCR),
            new KeyValuePair<string, Nucleus_Objects>("DCN", Nucleus_Objects.DCN),
            new KeyValuePair<string, Nucleus_Objects>("MOM", Nucleus_Objects.Mom),
            new KeyValuePair<string, Nucleus_Objects>("PRT", Nucleus_Objects.Part),
            new KeyValuePair<string, Nucleus_Objects>("BOM", Nucleus_Objects.BOM),
            new KeyValuePair<string, Nucleus_Objects>("CR", Nucleus_Objects.ChangeRequest),
            new KeyValuePair<string, Nucleus_Objects>("ALRARO", Nucleus_Objects.ALRARO)
        };

        /// <summary>
        /// Joins the lines into one text, padding the part before the first separator of each line so that the
        /// separators line up ("Name     : value"). Lines without the separator stay as they are.
        /// </summary>
        public static string AlignText(List<string> lsLines, string sSeparator)
        {
            if (lsLines == null) return string.Empty;
            int iWidth = 0;
            foreach (string sLine in lsLines)
            {
                int i = sLine == null ? -1 : sLine.IndexOf(sSeparator, StringComparison.Ordinal);
                if (i >= 0) iWidth = Math.Max(iWidth, sLine.Substring(0, i).TrimEnd().Length);
            }
            StringBuilder sb = new StringBuilder();
            foreach (string sLine in lsLines)
            {
                if (sb.Length > 0) sb.Append(Environment.NewLine);
                int i = sLine == null ? -1 : sLine.IndexOf(sSeparator, StringComparison.Ordinal);
                if (i < 0) { sb.Append(sLine); continue; }
                sb.Append(sLine.Substring(0, i).TrimEnd().PadRight(iWidth)).Append(' ').Append(sSeparator).Append(' ')
                  .Append(sLine.Substring(i + sSeparator.Length).TrimStart());
            }
            return sb.ToString();
        }

        /// <summary>The object a code of the tables stands for ("DOC" gives Document), or -1 for an unknown code.</summary>
        public static int GetObjectTypeCode(string sObjectType)
        {
            string sCode = (sObjectType ?? string.Empty).Trim();
            foreach (KeyValuePair<string, Nucleus_Objects> o in aObjectCodes)
                if (string.Equals(o.Key, sCode, StringComparison.OrdinalIgnoreCase)) return (int)o.Value;
            return -1;
        }

        /// <summary>The code the tables store for the object (Document gives "DOC"), or "" for an object without one.</summary>
        public static string GetObjectTypeCode(Nucleus_Objects eObject, Nucleus_Modules eModule)
        {
            foreach (KeyValuePair<string, Nucleus_Objects> o in aObjectCodes)
                if (o.Value == eObject) return o.Key;
            return string.Empty;
        }

        /// <summary>The messages as one text, one per line, without markup tags (&lt;BR&gt;, ...) and without repeats.</summary>
        public static string RemoveMessageTag(string[] saMessages)
        {
            List<string> lsOut = new List<string>();
            foreach (string sMessage in saMessages ?? new string[0])
            {
                string sText = Regex.Replace(sMessage ?? string.Empty, "<[^>]*>", " ").Trim();
                if (sText.Length > 0 && !lsOut.Contains(sText)) lsOut.Add(sText);
            }
            return string.Join(Environment.NewLine, lsOut.ToArray());
        }
    }
}

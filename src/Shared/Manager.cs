/*
 * Reads or writes one value of an XML settings file, found by the XPath section/key under the root
 * element. Both methods pass the path through LocalPath first. WriteData creates the root, section
 * and key elements and the file's folder where they are absent, then saves.
 */
using System;
using System.IO;
using System.Xml;

namespace Shared
{
    /// <summary>
    /// Reads and writes one value of an XML settings file laid out as
    /// &lt;CONFIG&gt;&lt;SECTION&gt;&lt;KEY&gt;value&lt;/KEY&gt;&lt;/SECTION&gt;&lt;/CONFIG&gt;.
    /// A file that does not exist yet is created by WriteData. Returns 1 on success, -1 on failure.
    /// </summary>
    public static class Manager
    {
        public static string LocalPath(string sPath)
        {
            // On Windows, or for a null or empty path, the text comes back unchanged; elsewhere
            // "cfg\app.xml" becomes "cfg/app.xml".
            if (string.IsNullOrEmpty(sPath) || Path.DirectorySeparatorChar == '\\') return sPath;
            return sPath.Replace('\\', Path.DirectorySeparatorChar);
        }

        public static int ReadData(string sSection, string sKey, ref string sValue, string sFile, ref string sErr)
        {
            try
            {
                sFile = LocalPath(sFile);
                if (!File.Exists(sFile)) { sErr = "Settings file not found: " + sFile; return -1; }
                XmlDocument oDoc = new XmlDocument();
                oDoc.Load(sFile);
                // sSection + "/" + sKey is an XPath relative to the root; a name that is not a
                // valid XPath step throws, and the catch turns that into -1.
                XmlNode oNode = oDoc.DocumentElement?.SelectSingleNode(sSection + "/" + sKey);
                if (oNode == null) { sErr = sSection + "/" + sKey + " not found"; return -1; }
                sValue = oNode.InnerText;
                return 1;
            }
            catch (Exception ex) { sErr = ex.Message; return -1; }
        }


        public static int WriteData(string sSection, string sKey, object oValue, string sFile, ref string sErr)
        {
            try
            {
                sFile = LocalPath(sFile);
                XmlDocument oDoc = new XmlDocument();
                if (File.Exists(sFile)) oDoc.Load(sFile);
                if (oDoc.DocumentElement == null) oDoc.AppendChild(oDoc.CreateElement("CONFIG"));
                XmlNode oSection = oDoc.DocumentElement.SelectSingleNode(sSection)
                    ?? oDoc.DocumentElement.AppendChild(oDoc.CreateElement(sSection));
                XmlNode oNode = oSection.SelectSingleNode(sKey) ?? oSection.AppendChild(oDoc.CreateElement(sKey));
                oNode.InnerText = Convert.ToString(oValue);
                // Path.GetFullPath resolves a relative name against the current directory before
                // the folder is created, so a first write into a new folder can still save.
                string sDir = Path.GetDirectoryName(Path.GetFullPath(sFile));
                if (!Directory.Exists(sDir)) Directory.CreateDirectory(sDir);
                oDoc.Save(sFile);
                return 1;
            }
            catch (Exception ex) { sErr = ex.Message; return -1; }
        }
    }
}

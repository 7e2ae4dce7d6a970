using System;
using Microsoft.Win32;
using WBizLogics;

namespace Services
{
    /// <summary>Questions to the operating system.</summary>
    public class CWinAPI
    {
        /// <summary>
        /// Whether this machine has a program registered to open files of sFile's type (the file type's open command
        /// in the registry). RETSUCCESS, or Failed with rsErr set.
        /// </summary>
        public CEnum.ReturnCodes NativeApplication_Exists(string sFile, ref string rsErr)
        {
            try
            {
                string sExt = System.IO.Path.GetExtension(sFile);
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && sExt.Length > 0)
                {
                    using (RegistryKey oExt = Registry.ClassesRoot.OpenSubKey(sExt))
                    {
                        string sProgId = oExt == null ? null : oExt.GetValue(string.Empty) as string;
                        if (!string.IsNullOrEmpty(sProgId))
                            using (RegistryKey oCmd = Registry.ClassesRoot.OpenSubKey(sProgId + @"\shell\open\command"))
                                if (oCmd != null) return CEnum.ReturnCodes.RETSUCCESS;
                    }
                }
                rsErr = "No application is installed to open " + sExt + " files.";
                return CEnum.ReturnCodes.Failed;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }
    }
}

using System;
using System.IO;
using System.Reflection;

namespace Shared
{
    /// <summary>
    /// The suite's add-in interface: a form hands itself to the add-ins installed for it. An add-in is an assembly in
    /// the AddIns folder of the program with a public class offering
    /// int Initialise(Shared.Tools, string sModule, string sForm, ref object oParam, ref string sFilterAndParams).
    /// </summary>
    public class CWEIManager
    {
        private Tools oTools;

        public CWEIManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Runs the add-ins for the module's form. Returns 1 where one ran, 0 where none is installed, -1 on error.</summary>
        public int Initialise(string sModule, string sForm, ref object roParam, ref string rsFilterAndParams)
        {
            int iRet = 0;
            try
            {
                string sFolder = Path.Combine(oTools.ApplicationPath, "AddIns");
                if (!Directory.Exists(sFolder)) return 0;
                foreach (string sFile in Directory.GetFiles(sFolder, "*.dll"))
                    foreach (Type oType in Assembly.LoadFrom(sFile).GetExportedTypes())
                    {
                        MethodInfo oMethod = oType.GetMethod("Initialise", new[] { typeof(Tools), typeof(string), typeof(string), typeof(object).MakeByRefType(), typeof(string).MakeByRefType() });
                        if (oMethod == null || oType.IsAbstract) continue;
                        object[] oaArgs = { oTools, sModule, sForm, roParam, rsFilterAndParams };
                        oMethod.Invoke(oMethod.IsStatic ? null : Activator.CreateInstance(oType), oaArgs);
                        roParam = oaArgs[3];
                        rsFilterAndParams = (string)oaArgs[4];
                        iRet = 1;
                    }
                return iRet;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "Initialise", "CWEIManager", "Shared");
                return -1;
            }
        }
    }
}

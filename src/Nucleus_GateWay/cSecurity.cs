using System;
using Shared;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>The gateway's security check of an operation on an object, answered from the object's rights (WSecurity.CSecurity).</summary>
    public class cSecurity
    {
        private Tools oTools;

        public cSecurity(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Whether sLoginName may do the operation on the object: reAccess Granted or NONE (with rsErr saying which right is
        /// missing). Returns Success, or Failure where the check itself failed.
        /// </summary>
        public ReturnCode_Nucleus CheckSecurity<T>(int iObjectId, Nucleus_Objects eObject, T eOperation, string sLoginName, ref SecurityAccess reAccess,
            ref string rsErr)
        {
            try
            {
                WSecurity.CSecurity.SecurityAccess eRight;
                switch (eOperation.ToString())
                {
                    case "AddClientComment": eRight = WSecurity.CSecurity.SecurityAccess.Collaboration; break;
                    case "Modify": eRight = WSecurity.CSecurity.SecurityAccess.Update; break;
                    default:
                        if (!Enum.TryParse(eOperation.ToString(), true, out eRight)) throw new Exception("No right is known for " + eOperation + ".");
                        break;
                }
                string sErr = string.Empty;
                bool bGranted = new WSecurity.CSecurity(ref oTools).SM_CheckSecurity(eObject, iObjectId, sLoginName, eRight, ref sErr);
                reAccess = bGranted ? SecurityAccess.Granted : SecurityAccess.NONE;
                if (!bGranted) rsErr = sErr;
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "CheckSecurity", "cSecurity", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }
    }
}

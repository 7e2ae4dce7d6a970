/*
 * Wraps two AccessControl endpoints of the gateway. Each method builds a DataRequest carrying one
 * named property, posts it through a new cWebAPI made from the shared Tools, and turns the
 * DataResponse into a ReturnCode_Nucleus through Result. Only GetLoggedinUserDetails sends the
 * session token, and only it converts the returned DataList into a DataSet, which it does only on
 * success.
 */
using System.Data;
using Nucleus_GateWay.Utilities;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>Client side of the gateway's AccessControl/* endpoints.</summary>
    public partial class cAccessControl
    {
        /// <summary>
        /// The Tools instance handed by ref to every cWebAPI this class creates.
        /// </summary>
        private Shared.Tools oTools;

        public cAccessControl(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Has a temporary password mailed to the user. Returns Success, or Failure with rsOutput the reason.</summary>
        public ReturnCode_Nucleus GetTemporaryPassword(string sLoginName, ref string rsOutput)
        {
            DataRequest oReq = new DataRequest();
            oReq.objectProperties.Add(new ObjectProperty { PROPERTY = "LOGIN_NAME", PROPERTY_VALUE = sLoginName });
            // Token keeps its empty default here, unlike GetLoggedinUserDetails, which sends
            // oTools.sToken.
            DataResponse oResp = new cWebAPI(ref oTools).Post<DataRequest, DataResponse>("AccessControl/GetTemporaryPassword", oReq);
            return Result(oResp, ref rsOutput);
        }

        /// <summary>The user logged in under the session iLoginId (LOGIN_NAME, USER_NAME, ...) as table 0 of roDs.</summary>
        public ReturnCode_Nucleus GetLoggedinUserDetails(ref DataSet roDs, ref string rsErr, int iLoginId)
        {
            DataRequest oReq = new DataRequest { Token = oTools.sToken };
            oReq.objectProperties.Add(new ObjectProperty { PROPERTY = "LOGIN_ID", PROPERTY_VALUE = iLoginId });
            cWebAPI oWebAPI = new cWebAPI(ref oTools);
            DataResponse oResp = oWebAPI.Post<DataRequest, DataResponse>("AccessControl/GetLoggedinUserDetails", oReq);
            ReturnCode_Nucleus eRet = Result(oResp, ref rsErr);
            // On failure roDs is left as the caller passed it.
            if (eRet == ReturnCode_Nucleus.Success) roDs = oWebAPI.ConvertDataListToDataSet(oResp.DataList);
            return eRet;
        }

        private static ReturnCode_Nucleus Result(DataResponse oResp, ref string rsErr)
        {
            // Only the first process detail decides the outcome. A response with no detail at all
            // makes this index throw.
            ProcessDetail oDetail = oResp.ProcessDetails[0];
            if (oDetail.ProcessStatus == (int)Shared.Enumerators.ProcessStatus.Success) return ReturnCode_Nucleus.Success;
            // rsErr takes the first error message, or becomes empty where the failed detail
            // carries none.
            rsErr = oDetail.ErrorDetails.Count > 0 ? oDetail.ErrorDetails[0].ErrorMsg : string.Empty;
            return ReturnCode_Nucleus.Failure;
        }
    }
}

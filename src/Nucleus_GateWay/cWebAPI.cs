using System;
using System.Data;
using System.Reflection;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The suite's web API, carried out in-process on the same database. Post("Area/Name", request) runs the endpoint
    /// method Area_Name(request) of this partial class (one file per area: cWebAPI.AccessControl.cs, ...), so an
    /// endpoint is added by adding one method. A request with a Token is answered only for an open session
    /// (a LOGIN_DETAILS row with that token); otherwise the answer carries an empty token and a failed process detail.
    /// An endpoint marked [NoSession] (a login, a forgotten password) is answered without one.
    /// </summary>
    public partial class cWebAPI
    {
        private Shared.Tools oTools;

        public cWebAPI(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        public TResp Post<TReq, TResp>(string sRoute, TReq oRequest)
        {
            MethodInfo oEndpoint = GetType().GetMethod(sRoute.Replace('/', '_'), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (oEndpoint == null) throw new InvalidOperationException("The gateway has no endpoint " + sRoute);
            FieldInfo oTokenField = typeof(TReq).GetField("Token");
            PropertyInfo oTokenProperty = typeof(TReq).GetProperty("Token");
            string sToken = oTokenField != null ? Convert.ToString(oTokenField.GetValue(oRequest))
                : oTokenProperty != null ? Convert.ToString(oTokenProperty.GetValue(oRequest)) : null;
            object oResp;
            if (oEndpoint.IsDefined(typeof(NoSessionAttribute), false)) sToken = null;
            if (sToken != null && !IsSessionOpen(sToken))
            {
                oResp = Activator.CreateInstance(typeof(TResp));
                SetField(oResp, "ProcessDetails", new System.Collections.Generic.List<ProcessDetail> { Failed("The session has expired") });
                sToken = string.Empty;
            }
            else
            {
                try { oResp = oEndpoint.Invoke(this, new object[] { oRequest }); }
                catch (TargetInvocationException ex) { throw ex.InnerException ?? ex; }
            }
            if (sToken != null) SetField(oResp, "Token", sToken);
            return (TResp)oResp;
        }

        /// <summary>One table per DataList entry, named by its key.</summary>
        public DataSet ConvertDataListToDataSet(System.Collections.Generic.Dictionary<string, DataTable> oDataList)
        {
            DataSet oDs = new DataSet();
            if (oDataList == null) return oDs;
            foreach (var oEntry in oDataList)
            {
                DataTable oDt = oEntry.Value.Copy();
                oDt.TableName = oEntry.Key;
                oDs.Tables.Add(oDt);
            }
            return oDs;
        }

        private bool IsSessionOpen(string sToken)
        {
            return sToken.Length > 0 && oTools.Execute("UPDATE LOGIN_DETAILS SET LAST_ACCESS_TIME = GETDATE() WHERE TOKEN = @p0", sToken) > 0;
        }

        private static void SetField(object o, string sName, object oValue)
        {
            FieldInfo f = o.GetType().GetField(sName);
            if (f != null) { f.SetValue(o, oValue); return; }
            PropertyInfo p = o.GetType().GetProperty(sName);
            if (p != null && p.CanWrite) p.SetValue(o, oValue);
        }

        // Answers of the endpoints ------------------------------------------------------------------
        private static ProcessDetail Succeeded()
        {
            return new ProcessDetail { ProcessStatus = (int)Shared.Enumerators.ProcessStatus.Success };
        }

        private static ProcessDetail Failed(string sMessage)
        {
            ProcessDetail o = new ProcessDetail { ProcessStatus = (int)Shared.Enumerators.ProcessStatus.Failure };
            o.ErrorDetails.Add(new ErrorDetail { ErrorMsg = sMessage });
            return o;
        }

        private static DataResponse Answer(ProcessDetail oDetail, string sName = null, DataTable oData = null)
        {
            DataResponse o = new DataResponse();
            o.ProcessDetails.Add(oDetail);
            if (sName != null) o.DataList[sName] = oData;
            return o;
        }

        private static object Property(DataRequest oReq, string sName)
        {
            ObjectProperty o = oReq.objectProperties?.Find(p => string.Equals(Convert.ToString(p.PROPERTY), sName, StringComparison.OrdinalIgnoreCase));
            return o?.PROPERTY_VALUE;
        }
    }

    /// <summary>Marks an endpoint of cWebAPI that needs no open session.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NoSessionAttribute : Attribute
    {
    }
}

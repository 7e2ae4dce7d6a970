using System.Collections.Generic;
using System.Data;

namespace Nucleus_GateWay.Utilities
{
    /// <summary>A request to the gateway: the session token and the request's properties.</summary>
    public partial class DataRequest
    {
        public string Token = string.Empty;
        public List<ObjectProperty> objectProperties = new List<ObjectProperty>();
    }

    /// <summary>One named value of a request.</summary>
    public class ObjectProperty
    {
        /// <summary>The property's name, or its number where the caller names it so.</summary>
        public object PROPERTY { get; set; }
        public object PROPERTY_VALUE { get; set; }
    }

    /// <summary>
    /// The gateway's answer: the session token (empty where the session has expired), one process detail per
    /// process (ProcessStatus 1 = success, else its error details) and the data, one table per name.
    /// </summary>
    public class DataResponse
    {
        public string Token = string.Empty;
        public List<ProcessDetail> ProcessDetails = new List<ProcessDetail>();
        public Dictionary<string, DataTable> DataList = new Dictionary<string, DataTable>();
    }

    public partial class ProcessDetail
    {
        public int ProcessStatus { get; set; }
        public List<ErrorDetail> ErrorDetails { get; set; } = new List<ErrorDetail>();
    }

    public class ErrorDetail
    {
        public string ErrorMsg { get; set; }
    }

    /// <summary>
    /// A Windows (domain) login: the domain user, the workstation, the server, and a handshake code, the encrypted
    /// "DOMAIN,user,yyyy/MM/dd HH:mm" (UTC) that shows the request comes from the suite's own client.
    /// </summary>
    public class WindowsLoginRequest
    {
        public string HAND_SHAKE_CODE { get; set; }
        public string DOMAIN { get; set; }
        public string DOMAIN_USER { get; set; }
        public string WORKSTATION_ID { get; set; }
        public string WORKSTATION_NAME { get; set; }
        public int SERVER_ID { get; set; }
    }

    /// <summary>Results of a login besides success (1) and failure (-1).</summary>
    public enum UserStatus
    {
        DefaultServer = 2
    }
}

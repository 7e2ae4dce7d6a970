using System.Collections.Generic;

namespace Nucleus_GateWay.Masters
{
    /// <summary>Users to update (Master/UpdateUser).</summary>
    public class UserRequest
    {
        public string Token = string.Empty;
        public List<User> oUser = new List<User>();
    }

    /// <summary>One user and its project changes.</summary>
    public class User
    {
        public int PROCESS_ID { get; set; }
        public UserInfo userInfo { get; set; }
        public List<UserProjects> userProjects { get; set; }
    }

    public class UserInfo
    {
        public int USER_ID { get; set; }
    }

    /// <summary>A project of the user: OPERATION_ID 0 makes the user its resource, 2 takes the user off it.</summary>
    public class UserProjects
    {
        public int OPERATION_ID { get; set; }
        public int ORDER_ID { get; set; }
    }

    /// <summary>The origin of a user (the callers make one and fill nothing).</summary>
    public class OriginMaster
    {
    }
}

using System.Collections.Generic;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay.PersonalFolder
{
    /// <summary>A smart folder published to objects (PersonalFolder/PersonalFolderPublish).</summary>
    public partial class PersonalFolder
    {
        public List<PersonalFolderPublish> personalFolderPublish { get; set; }
    }

    /// <summary>Whom a folder is published to: OBJECT_TYPE 52 a user group (OBJECT_ID its GROUP_CODE).</summary>
    public class PersonalFolderPublish
    {
        public int OPERATION_ID { get; set; }
        public int OBJECT_TYPE { get; set; }
        public int OBJECT_ID { get; set; }
        public List<ObjectProperty> objectProperties { get; set; }
    }

    public class PersonalFolderPublishRequest
    {
        public string Token = string.Empty;
        public bool extentToChild { get; set; }
        public List<PersonalFolder> personalfolder = new List<PersonalFolder>();
    }

    /// <summary>A user whose smart folders are to be worked out again (PersonalFolder/RemovePersonalFolderUserCache).</summary>
    public class PersonalFolderUserChache
    {
        public int PROCESS_ID { get; set; }
        public int userId { get; set; }
    }

    public class PersonalFolderUserChacheRequest
    {
        public string Token = string.Empty;
        public List<PersonalFolderUserChache> PersonalFolderUserChache = new List<PersonalFolderUserChache>();
    }
}

namespace Nucleus_GateWay.Utilities
{
    /// <summary>The members of groups to change (Master/ManageUsersInGroup). Token stays null until the caller sets it.</summary>
    public class GroupUsersRequest
    {
        public string Token;
        public List<GroupUsersInfo> USER_GROUP = new List<GroupUsersInfo>();
    }

    /// <summary>One group and the users to add to it or take out of it.</summary>
    public class GroupUsersInfo
    {
        public int PROCESS_ID { get; set; }
        public int GROUP_CODE { get; set; }
        public List<GroupUsers> groupUsers { get; set; }
    }

    /// <summary>A user of a group change: OPERATION_ID 0 adds it, 2 takes it out.</summary>
    public class GroupUsers
    {
        public int USER_ID { get; set; }
        public int OPERATION_ID { get; set; }
    }
}

using System.Collections.Generic;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay.Utilities
{
    public partial class ProcessDetail
    {
        /// <summary>ProcessStatus values.</summary>
        public enum Status
        {
            Failure = -1,
            Successful = 1
        }

        /// <summary>The request's PROCESS_ID this detail answers, and the name of its object.</summary>
        public int ProcessId { get; set; }
        public string ObjectDesc { get; set; }
    }

    /// <summary>An object a process made.</summary>
    public class ObjectInfo
    {
        public int ObjectId { get; set; }
    }

    /// <summary>The answer of a process endpoint: one detail per process, and the objects it made.</summary>
    public class ProcessResponse
    {
        public string Token = string.Empty;
        public List<ProcessDetail> ProcessDetails = new List<ProcessDetail>();
        public List<ObjectInfo> ObjectInfo = new List<ObjectInfo>();
    }
}

namespace Nucleus_GateWay.PersonalFolder
{
    /// <summary>A smart (personal) folder: PERSONAL_FOLDER.</summary>
    public class PersonalFolderHeader
    {
        public int FOLDER_ID { get; set; }
        public string FOLDER_NAME { get; set; }
        public int? PARENT_FOLDER_ID { get; set; }
        public int OBJECT_TYPE { get; set; }
        public int? OBJECT_SUB_TYPE { get; set; }
        public int VIEW_MODE { get; set; }
        public int OPERATION_ID { get; set; }
        public int SL_NO { get; set; }
        public int PARENT_SL_NO { get; set; }
        /// <summary>The system (SYS) or custom (CUST) rule the folder is built on (PF_SYSTEM_CRITERIA); null leaves it as it
        /// is, int.MinValue clears it.</summary>
        public int? SYS_CRITERIA_ID { get; set; }
        public int? CUST_CRITERIA_ID { get; set; }
    }

    /// <summary>
    /// A rule that fills a smart folder: PERSONAL_FOLDER_RULES. OPERATION_ID 8 adds it, 9 deletes and 11 changes the rule
    /// PF_CRITERIA_ID; EXTENT_REQUIED also adds it to the folder's sub-folders.
    /// </summary>
    public class PersonalFolderRule
    {
        public int PF_CRITERIA_ID { get; set; }
        public bool EXTENT_REQUIED { get; set; }
        public int SL_NO { get; set; }
        public int OPERATION_ID { get; set; }
        public int PROPERTY_ID { get; set; }
        public int PROPERTY_TYPE { get; set; }
        public string PROPERTY_VALUE { get; set; }
        public List<string> PROPERTY_KEY_VALUE { get; set; }
        public int OPERATOR { get; set; }
        public string CONDITION1 { get; set; }
        public string CONDITION2 { get; set; }
        public string CONDITION3 { get; set; }
    }

    /// <summary>An object put into a smart folder by hand: PERSONAL_FOLDER_LINKS.</summary>
    public class PersonalFolderLink
    {
        public int OBJECT_ID { get; set; }
        public int OPERATION_ID { get; set; }
    }

    public partial class PersonalFolder
    {
        public int PROCESS_ID { get; set; }
        public PersonalFolderHeader personalFolderHeader { get; set; }
        public List<PersonalFolderRule> personalFolderRules { get; set; }
        public List<PersonalFolderLink> personalFolderLink { get; set; }
    }

    public class PersonalFolderCreateLinkeRequest
    {
        public string Token = string.Empty;
        public List<PersonalFolder> personalfolder = new List<PersonalFolder>();
    }

    /// <summary>New folders (header OPERATION_ID 0) with their rules.</summary>
    public class PersonalFolderCreateRequest
    {
        public string Token = string.Empty;
        public List<PersonalFolder> personalfolder = new List<PersonalFolder>();
    }

    /// <summary>Changed folders (header OPERATION_ID 1, FOLDER_ID) with their rules' changes.</summary>
    public class PersonalFolderUpdateRequest
    {
        public string Token = string.Empty;
        public List<PersonalFolder> personalfolder = new List<PersonalFolder>();
    }

    public class PersonalFolderBulkImportRequest
    {
        public string Token = string.Empty;
        public List<PersonalFolder> personalfolder = new List<PersonalFolder>();
    }

    public class PersonalFolderReponse : ProcessResponse
    {
    }
}

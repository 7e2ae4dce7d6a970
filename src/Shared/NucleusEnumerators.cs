// The suite's enumerations under Shared.NucleusEnumerators (the gateway's codes), with the members
// the library's files use. Several spellings of one meaning share a value: every success code is 1
// (GetData/ExecuteSQL results are compared with them), every failure code -1, "no data" 0.
// The global alias lets files that import only "Shared" write NucleusEnumerators.X, as they do.
global using NucleusEnumerators = Shared.NucleusEnumerators;

namespace Shared.NucleusEnumerators
{
    namespace PersonalFolder
    {
        // The parts of GetPersonalFolderDetails (the callers ask for 3, 2 and read the rules as the second table).
        public enum Peroperties
        {
            HEADER = 3,
            RULES = 2
        }

        // Header operations 0 create (1 update), rule operations 8 add (9 delete, 11 modify), as the folder dialog sends them.
        public enum Operation
        {
            /// <summary>
            /// CREATE is 0 and so the default: an Operation left unset reads as a create.
            /// </summary>
            CREATE = 0,
            ADD_FILTER = 8
        }

        // View modes 0 show all, 1 manually added, 2 based on rule, 3 hide all: a folder with sub-folders only shows none.
        public enum ViewMode
        {
            NONE = 3
        }

        // Property types 1 system property, 2 custom characteristic.
        public enum PropertyType
        {
            TYPE = 1
        }

        // Shared.eOperator.In.
        public enum Operators
        {
            /// <summary>
            /// IN is 13, not 0, so the default operator value names nothing here.
            /// </summary>
            IN = 13
        }

        public enum Condition
        {
            AND = 0
        }
    }

    public enum FETCH_MODE
    {
        PERSONAL_FOLDER = 0
    }

    /// <summary>
    /// Three spellings mean -1, two mean 1, and WARNING is 2: a test for SUCCESS rejects a warning,
    /// while a test against ERROR lets it pass.
    /// </summary>
    public enum ReturnCode
    {
        ERROR = -1,
        FAIL = -1,
        Falied = -1,
        SUCCESS = 1,
        Success = 1,
        WARNING = 2
    }

    /// <summary>
    /// InvalidUserDetails is -2, below the -1 the failure names share, so a test for FAIL misses it
    /// while a test for a value below 0 catches both. Completed 3 and SucceedWithAlteration 4, like
    /// the three names at 2, pass a test for a value above 0 but not one for SUCCESS.
    /// </summary>
    public enum ReturnCode_Nucleus
    {
        InvalidUserDetails = -2,
        FAIL = -1,
        Error = -1,
        Failure = -1,
        Failed = -1,
        NotOK = -1,
        FAILURE = -1,
        Unknown = -1,
        NUCLEUS_SQL_NOTEXECUTED = -1,
        UnknownError = -1,
        NucleusException = -1,
        Exception = -1,
        FAIL_WITH_ERROR = -1,
        ExecutionFail = -1,
        NoData = 0,
        NOT_FOUND = 0,
        NO_DATA_FOUND = 0,
        NoRecord_ConditionNotSatisfied = 0,
        SUCCESS = 1,
        Successful = 1,
        Success = 1,
        OK = 1,
        PLMX_SUCCESS = 1,
        Succeeded = 1,
        ActionSuccessful = 1,
        FunctionComplete = 1,
        eSuccess = 1,
        Successfull = 1,
        Normal = 1,
        Successs = 1,
        NoErrSave = 1,
        /// <summary>
        /// PARTIAL_SUCCESS, Warning and FAIL_WITH_PARTIAL_FAILURE are one value, so a returned 2
        /// cannot tell them apart.
        /// </summary>
        PARTIAL_SUCCESS = 2,
        Warning = 2,
        FAIL_WITH_PARTIAL_FAILURE = 2,
        Completed = 3,
        SucceedWithAlteration = 4
    }

    namespace Utilities
    {
        /// <summary>
        /// Values start at 103, so the default 0 names no cache type.
        /// </summary>
        public enum CacheType
        {
            DOUBLE_CLICK_OPERATION = 103,
            USER_CONFIGURATION = 104,
            TASK_SCHEDULE_START_COMBINED = 105
        }

        public enum CacheItemType
        {
            TASK_DOUBLE_CLICK_OPERATION_PERFORM = 0,
            TASK_SCHEDULE_START_COMBINED_OPERATION = 1
        }

        /// <summary>
        /// VIEW_DOCUMENT is 2 here but 1 in DocumentDoubleClickSettings below, so a saved number
        /// must be read back through the enum it was written with. NONE and None share 0, the
        /// default.
        /// </summary>
        public enum TaskDoubleClickSettings
        {
            NONE = 0,
            None = 0,
            VIEW_TASK = 1,
            VIEW_DOCUMENT = 2,
            VIEW_DOCUMENT_TREE = 3,
            VIEW_TASK_COMMENTS = 4
        }

        /// <summary>
        /// PromptME is 0 and so the default: a MessageSetting never set reads as PromptME.
        /// </summary>
        public enum MessageSetting
        {
            PromptME = 0,
            Yes = 1,
            No = 2,
            Cancel = 3,
            DontShow = 4
        }

        /// <summary>
        /// None is 0; CHECK_OUT is 3 and ASK_EVERY_TIME 4, numbers that in TaskDoubleClickSettings
        /// mean VIEW_DOCUMENT_TREE and VIEW_TASK_COMMENTS.
        /// </summary>
        public enum DocumentDoubleClickSettings
        {
            None = 0,
            VIEW_DOCUMENT = 1,
            VIEW_SPECTER = 2,
            CHECK_OUT = 3,
            ASK_EVERY_TIME = 4
        }

        /// <summary>
        /// The operation type that IShowObjects.CreateWrenchDriveSecurityFlag takes; AddUser and
        /// ADD are one value, 0, the default.
        /// </summary>
        public enum WrenchDriveSecurityOperation
        {
            AddUser = 0,
            ADD = 0,
            UserGroupMMbrAdd = 1
        }

        /// <summary>
        /// N and No are 0 and Y and Yes are 1, the numbers Convert.ToInt32 gives false and true, so
        /// (Yes_No)Convert.ToInt32(true) is Yes.
        /// </summary>
        public enum Yes_No
        {
            N = 0,
            No = 0,
            Y = 1,
            Yes = 1
        }

        public enum OpenForCommentingOptions
        {
            Global = 0
        }

        /// <summary>
        /// Numbered from 107 to 112 in order, unlike Message_Settig_Dialogs below, which runs from
        /// 0 to 5.
        /// </summary>
        public enum Message_Settigs
        {
            PLANNING_TIME_SPAN = 107,
            NO_OF_REFERENCES = 108,
            ALRARO_SAVE_SEVERITY = 109,
            REF_INFO_SEVERITY = 110,
            DOC_CLIENT_NOTIFINATION = 111,
            TASK_CLIENT_NOTIFINATION = 112
        }

        public enum Message_Settig_Dialogs
        {
            Task_Utilization = 0,
            Task_Delete = 1,
            ALRARO_Save = 2,
            Reference_Document_Add = 3,
            Doc_Client_Notification = 4,
            Task_Client_Notification = 5
        }

        /// <summary>
        /// Same names and numbers, 0 to 3, as TimeSheet.TemplateGenerate; they stay separate types,
        /// so one needs a cast to become the other.
        /// </summary>
        public enum ALRARO_ExportCopyOption
        {
            None = 0,
            OpenFile = 1,
            OpenFolder = 2,
            DoNothing = 3
        }

        /// <summary>
        /// Yes is 0 here, while Yes_No.Yes is 1, so the two cannot be swapped by number.
        /// </summary>
        public enum OpenForCommenting
        {
            Yes = 0
        }

        public enum MailDragAndDropOptions
        {
            AddAsReference = 0
        }

        /// <summary>
        /// UTI_ExportOptions is 105 and TSH_ExportOptions 106; 0 names no key.
        /// </summary>
        public enum CacheKeys
        {
            UTI_ExportOptions = 105,
            TSH_ExportOptions = 106
        }

        public enum ViewObject_Mode
        {
            ALRARO = 0,
            PIVOT = 1
        }

        public enum ProcessFlags
        {
            REGULAR = 1
        }

        public enum ViewModule
        {
            TARIFF = 0
        }

        /// <summary>
        /// PRIVATE is 0 and so the default: a view whose accessibility is never set reads as
        /// private.
        /// </summary>
        public enum ViewAccessibility
        {
            PRIVATE = 0,
            PUBLIC = 1
        }

        /// <summary>
        /// Numbered 0 to 7 in order of declaration.
        /// </summary>
        public enum ViewType
        {
            COLUMNS_OUTPUT = 0,
            COLUMNS_STYLE = 1,
            COLUMNS = 2,
            COST_ESTIMATE = 3,
            F_PARAMS = 4,
            F_PARAMS_OUT = 5,
            OLD_MSI = 6,
            PIVOT_VIEW = 7
        }

        public enum UsageFlag
        {
            NONE = 0
        }
    }

    public enum Languages_Report
    {
        REPORT_GENERATOR = 0
    }

    public enum Objecttype
    {
        DOCUMENT = 0
    }

    public enum DocumentTypes
    {
        WORKING = 0
    }

    public enum Languages_Framework
    {
        FRAMEWORK = 0
    }

    public enum PlanningDocType
    {
        WORKING = 0
    }

    /// <summary>
    /// These numbers differ from Enumerators.Objects for the same words: ALRARO is 1 here and 3
    /// there, and WorkBreakdownStructure is 4 here and 3 there. BOM is 52 here and 4 there,
    /// TRANSMITTAL 53 here and 9 there. None -1, Document 0, Task 1, Part 2 and Users 20 agree, so
    /// a cast between the two enums is right for those values alone.
    /// </summary>
    public enum Nucleus_Objects
    {
        UNKNOWN = -1,
        None = -1,
        NONE = -1,
        Document = 0,
        DOCUMENTS = 0,
        DOCUMENT = 0,
        DOC = 0,
        Nucleus_DOC_INFO = 0,
        SM_DOCUMENT_INFO = 0,
        IDoc = 0,
        ALRARO = 1,
        Task = 1,
        WORK_STREAM_TASK = 1,
        TASK = 1,
        Part = 2,
        EPCPart = 2,
        PART = 2,
        PartMaster = 2,
        /// <summary>
        /// WP, Schedule, WorkBreakdownStructure and ALRAROHeader are one value, 4, while ALRARO
        /// itself is 1, shared with Task.
        /// </summary>
        WP = 4,
        Schedule = 4,
        WorkBreakdownStructure = 4,
        ALRAROHeader = 4,
        Users = 20,
        USERS = 20,
        User_Masters = 20,
        User = 20,
        MAINTAIN_USER = 20,
        /// <summary>
        /// From 50 on, the numbers run without gaps to Mom at 62.
        /// </summary>
        CHANGE_REQUEST = 50,
        ChangeRequest = 50,
        DCR = 50,
        Change_Notice = 51,
        DCN = 51,
        ChangeNotification = 51,
        BILL_OF_MATERIALS = 52,
        BOM = 52,
        TRANSMITTAL = 53,
        MTOLine = 54,
        CATALOGUE_ITEM = 55,
        Calendar = 56,
        Masters_Utility = 57,
        NUCLEUS_APPLICATION = 58,
        PROPERTY_CONFIG = 59,
        STF = 60,
        WS_LISTING = 61,
        Mom = 62
    }

    public enum PriorityLevelType
    {
        Medium = 0
    }

    namespace Document
    {
        /// <summary>
        /// Numbered 0 to 9 in order; Complete_Release, 0, is the default.
        /// </summary>
        public enum Operations
        {
            Complete_Release = 0,
            ADD = 1,
            DeleteDocument_Forced_InBulk = 2,
            DOCUMENT__ADD = 3,
            CheckOut = 4,
            UndoCheckOut = 5,
            CV_REVIEW_HISTORY = 6,
            CopyDocument = 7,
            Version_Copy = 8,
            CheckOutFiles = 9
        }

        public enum Security
        {
            AddClientComment = 0,
            Modify = 1
        }

        public enum DocumentLinkType
        {
            ReferenceLink = 0
        }

        public enum DocumentAssociationType
        {
            Spec = 4
        }

        /// <summary>
        /// DocumentTools.Add_File and IShowObjects.Add_File take this DocumentType, because their
        /// files import this namespace; the like-named Enumerators.Document.DocumentType numbers
        /// otherwise. Here 1 and 2 have no name, so CommentDocument at 3 follows NORMAL, GENERAL
        /// and DOC at 0.
        /// </summary>
        public enum DocumentType
        {
            NORMAL = 0,
            GENERAL = 0,
            DOC = 0,
            CommentDocument = 3,
            MarkupDocument = 4,
            CatalogueDocument = 5,
            USER = 6,
            UserImage = 7,
            DOCUMENT_TYPE_USER_SIGN = 8,
            Other_Document = 9,
            VIEW = 10,
            CUSTOMVIEWS = 11
        }

        /// <summary>
        /// Specter 4 is the number Link_ObjectType.FICHE and DocumentAssociationType.Spec also
        /// carry; Attachment 6 matches Enumerators.Document.DocumentAssociationType.Attachement.
        /// </summary>
        public enum Association
        {
            Markup = 0,
            Comment = 1,
            Specter = 4,
            Attachment = 6
        }

        public enum Composition
        {
            SINGLE_FILE = 0
        }

        public enum AvaliablityType
        {
            PHYSICAL_FILE_UNAVAILABLE = 0
        }

        public enum DocumentProperties
        {
            DocDocNo = 0
        }

        public enum FolderType
        {
            FolderView = 0
        }

        /// <summary>
        /// Numbered 0 to 6 in order; Project, 0, is the default.
        /// </summary>
        public enum FolderSubType
        {
            Project = 0,
            Discipline = 1,
            Tenant = 2,
            Party = 3,
            Stakeholders = 4,
            DocReference = 5,
            Cirramethod = 6
        }
    }

    /// <summary>
    /// 2 has no name: NOT_STARTED is 0, IN_PROGRESS 1 and MILESTONE 3.
    /// </summary>
    public enum StaskTask
    {
        NOT_STARTED = 0,
        IN_PROGRESS = 1,
        MILESTONE = 3
    }

    namespace General
    {
        public enum Cache_Type
        {
            DontShow_WFPackage_Dialog = 113
        }

        public enum Cache_Item_Type
        {
            Constant = 0
        }
    }

    namespace Task
    {
        /// <summary>
        /// CREATE is 0 and so the default; ADD is 5, a separate value from CREATE.
        /// </summary>
        public enum Operations
        {
            CREATE = 0,
            CREATE_DOCUMENT_CONNECTION = 1,
            Manage = 2,
            ManageDefinition = 3,
            Modify = 4,
            ADD = 5
        }

        public enum Start_Complete
        {
            Start = 0,
            Complete = 1
        }

        public enum TaskControlType
        {
            UnGuided = 0
        }
    }

    public enum Nucleus_Errors
    {
        ALRARO_CONTROLDATA_ERROR = 0,
        ALRARO_CONTROLDATAUPDATE_ERROR = 1
    }

    public static class WorkFlow
    {
        public enum Operations
        {
            Undo = 0,
            UPDATE_READ_STATUS = 1,
            WFAlertStatus = 2
        }
    }

    namespace Mail
    {
        /// <summary>
        /// Nine operations numbered 0 to 8; SEND_MAIL and SendMail are different values, 0 and 3,
        /// despite the similar names.
        /// </summary>
        public enum Operations
        {
            SEND_MAIL = 0,
            SEND_MAIL_ASYNCHRONOUSLY_BATCH = 1,
            SEND_MAIL_ASYNCHRONOUSLY = 2,
            SendMail = 3,
            QueueExt = 4,
            QueueAsync = 5,
            Queue = 6,
            SendMails = 7,
            SendExternalMails = 8
        }

        public enum Send_Receive
        {
            SEND_ONLY = 0
        }

        public enum ObjectTypes
        {
            Security = 0
        }
    }

    public enum BooleanValues
    {
        TRUE = 1
    }

    public enum TableCounter_PDF
    {
        PDF_COUNTERS = 0
    }

    /// <summary>
    /// NONE and AccessDenied are one value, 0, the same number FunctionReturn.Result.AccessDenied
    /// has; Granted is 1.
    /// </summary>
    public enum SecurityAccess
    {
        NONE = 0,
        AccessDenied = 0,
        Granted = 1
    }

    public enum StampObject_Type
    {
        Document = 0
    }

    public enum StageType
    {
        NOT_SEND_FOR_REVIEW = 3
    }

    namespace Transmittal
    {
        public enum TransmittalQueueStatus
        {
            TransmittalAccepted = 0
        }

        public enum TransmittalProperties
        {
            INCLUDE_ATTACHMENT = 0
        }
    }

    public enum Caching
    {
        DOCUMENT_DOUBLE_CLICK_OPRATION = 102
    }

    public enum MainProcess
    {
        CREATE = 1
    }

    public enum CacheType
    {
        USR_SETTING = 101
    }

    namespace Cache
    {
        public enum CacheProcess
        {
            Utilities = 1
        }
    }

    public enum CacheItemType
    {
        SINGLE = 1
    }

    /// <summary>
    /// 3 has no name: released is 1, issued 2 and obsolete 4.
    /// </summary>
    public enum Document_Status
    {
        DOCUMENT_UNDER_WORK_IN_PROGRESS = 0,
        DOCUMENT_RELEASED = 1,
        DOCUMENT_ISSUED = 2,
        DOCUMENT_OBSOLETE = 4
    }

    public enum Link_ObjectType
    {
        // A specter (viewable) file, as DOC_INFO_ASSO.ASSOCIATION_TYPE (Association.Specter): Add_Specter.
        FICHE = 4
    }

    public enum DocumentPDFAssociationType
    {
        Canceled = 18
    }

    public enum ActualsPercentCalculationMode
    {
        Approved = 0
    }

    public enum Errors
    {
        ERROR = -1,
        OK = 1
    }

    public enum LOVType
    {
        Multi = 2
    }

    /// <summary>
    /// Transmittal is 53, the number Nucleus_Objects.TRANSMITTAL also has; None, 0, is the default.
    /// </summary>
    public enum Nucleus_Modules
    {
        None = 0,
        Workflow = 1,
        Transmittal = 53
    }

    /// <summary>
    /// Declared out of order, 11 before 1; the order of declaration does not affect the values.
    /// </summary>
    public enum Nucleus_CommandIds
    {
        Mails_OnTransmittalCreation = 11,
        Mails_OnTaskScheduling = 1
    }

    /// <summary>
    /// 1 has no name: ATTACH_CORRESPONDENCE is 0 and ORDER_RESOURCES 2.
    /// </summary>
    public enum ProjectSectionIds
    {
        ATTACH_CORRESPONDENCE = 0,
        ORDER_RESOURCES = 2,
        USER_ROLE = 3
    }

    public enum DocBrand
    {
        CORRESPONDENCE = 2
    }

    namespace Workspace
    {
        /// <summary>
        /// Numbered 0 to 5; Documents, 0, is the default.
        /// </summary>
        public enum OutputWindowViewClass
        {
            Documents = 0,
            Tasks = 1,
            Correspondence = 2,
            DCR = 3,
            MOM = 4,
            MyDocuments = 5
        }
    }

    namespace Explorer
    {
        /// <summary>
        /// Numbered 0 to 6 in declaration order; Projects, 0, is the default.
        /// </summary>
        public enum ExplorerTab
        {
            Projects = 0,
            WorkBreakdownStructure = 1,
            DCR = 2,
            Correspondence = 3,
            Document = 4,
            ProjCorrespondenceReport = 5,
            User_Property = 6
        }
    }

    namespace ShowObjects
    {
        public enum StartPage
        {
            Step_0_ToStep_0 = 0
        }
    }

    public enum ViewTypes
    {
        Normal = 0
    }

    public enum ModuleSet
    {
        ALRARO = 0
    }

    public enum ObjectItem
    {
        ALRARO = 1
    }

    namespace TimeSheet
    {
        public enum TemplateGenerate
        {
            None = 0,
            OpenFile = 1,
            OpenFolder = 2,
            DoNothing = 3
        }
    }

    namespace MenuAndForms
    {
        public enum enumView_Object
        {
            DataView = 0
        }

        public enum RevisionControlActions
        {
            Undefined = 0
        }
    }

    /// <summary>
    /// Selected is 0 and so the default: an OperationStatus never set reads as Selected.
    /// </summary>
    public enum OperationStatus
    {
        Selected = 0,
        Deleted = 1,
        Updated = 2
    }

    namespace Search
    {
        public enum SearchableObject
        {
            MEETING_SEARCH = 0
        }

        public enum SearchResultMode
        {
            FORM_LEVEL_SEARCH = 0
        }
    }

    public static class WorkbreakdownStructure
    {
        /// <summary>
        /// All is 0 and so the default; ACO_Notification is 1.
        /// </summary>
        public enum NotificationEvent
        {
            All = 0,
            ACO_Notification = 1
        }
    }
}

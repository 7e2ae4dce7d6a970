// The suite's enumerations under Shared.Enumerators, with the members the library's files use.
// Values come from the callers: the numbers the same columns take in the given SQL, the literals
// the results are compared with, and the order of switch cases; the rest are numbered in order.
// The global alias lets files that import only "Shared" write Enumerators.X, as they do.
global using Enumerators = Shared.Enumerators;

namespace Shared.Enumerators
{
    namespace ControlData
    {
        /// <summary>
        /// SQLServer and DB_SQL are one value, 1, so either name matches a stored 1. A switch may
        /// label only one of them, and ToString of 1 gives one of the two names with no fixed
        /// choice.
        /// </summary>
        public enum DatabaseType
        {
            SQLServer = 1,
            DB_SQL = 1
        }
    }

    namespace WorkBreakdownStructure
    {
        /// <summary>
        /// Down is 0, the default of the type, so a WFLinkType field that was never set reads as
        /// Down.
        /// </summary>
        public enum WFLinkType
        {
            Down = 0
        }

        /// <summary>
        /// Document is 0 and ActionItem 9; casting 1 to 8 yields a value with no name here, which
        /// Enum.IsDefined reports as false.
        /// </summary>
        public enum WFLinkedObjectType
        {
            Document = 0,
            ActionItem = 9
        }

        /// <summary>
        /// Execution is 1 and 0 has no name, so the default value of this type matches no member
        /// and a new field has to be set before it is tested.
        /// </summary>
        public enum ALRARO_STATUS
        {
            Execution = 1
        }

        public enum ALRAROTaskStatus
        {
            InWork = 1
        }

        public enum WorkflowObjectType
        {
            WorkBreakdownStructure = 1
        }

        /// <summary>
        /// RequiredForTaskCompletion is 1 and None is 2, so None is not the default: an unset field
        /// holds 0, which is neither.
        /// </summary>
        public enum ProgressClosureForTask
        {
            RequiredForTaskCompletion = 1,
            None = 2
        }
    }

    namespace Document
    {
        /// <summary>
        /// Normal is 0 and so the default; None is 4, so code that means no purpose has to pass
        /// None explicitly rather than leave the field unset.
        /// </summary>
        public enum TaskOperationPurpose
        {
            Normal = 0,
            Release_HardRevision = 1,
            Release = 2,
            View = 3,
            None = 4
        }

        public enum ReviseSource
        {
            WorkBreakdownStructure = 0,
            InternalWorkspace = 1
        }

        public enum TaskStatus
        {
            InProgress = 1
        }

        /// <summary>
        /// COM is 1 and Obsolete 4, the same numbers NucleusEnumerators.Document_Status gives
        /// DOCUMENT_RELEASED and DOCUMENT_OBSOLETE, so a stored 4 reads as obsolete through either
        /// enum.
        /// </summary>
        public enum DocumentStatus
        {
            COM = 1,
            Obsolete = 4
        }

        /// <summary>
        /// Several names share 0, 5 and 11, so compare values rather than names: ToString of 5
        /// gives one of its seven names. Unknown is -1 and 6 has no name. DocumentTools.Add_File
        /// and IShowObjects.Add_File take a different DocumentType, from
        /// NucleusEnumerators.Document, where 5 is CatalogueDocument and 11 is CUSTOMVIEWS.
        /// </summary>
        public enum DocumentType
        {
            Unknown = -1,
            PrimaryDocument = 0,
            REF_DOCUMENT = 0,
            Main = 0,
            DEFAULT = 0,
            UsedInObject = 1,
            ReferenceInObject = 2,
            InterlinkObject = 3,
            AttachmentObject = 4,
            Attachment = 5,
            CLIENT_FILES = 5,
            PDF = 5,
            TransmittalAttachment = 5,
            TransmittalInstruction = 5,
            ReviewerInstruction = 5,
            Instruction = 5,
            MAIN_DOCUMENT = 7,
            DCM_DOCUMENT = 8,
            VDCN_DOCUMENT = 9,
            DCN_DOCUMENT = 10,
            INTERNAL_REF_DOC = 11,
            ReferenceDoc = 11
        }

        /// <summary>
        /// Attachement is 6, the number NucleusEnumerators.Document.Association.Attachment also
        /// uses; no member is 0, so the default value is unnamed.
        /// </summary>
        public enum DocumentAssociationType
        {
            Attachement = 6,
            UsedIn = 12,
            Inter_Link = 13,
            ReferenceIn = 14
        }

        public enum CheckOutStatus
        {
            CheckedIn = 0,
            CheckedOut = 1
        }

        public enum StatusType
        {
            Approved = 3
        }

        public enum ObjectType
        {
            Document = 0
        }

        public enum ALRAROLinkType
        {
            Document = 0
        }

        public enum FileType
        {
            Word = 0,
            Excel = 1,
            AutoCAD = 2
        }

        /// <summary>
        /// Numbering starts at 1: default(Logo) is 0, which names no logo.
        /// </summary>
        public enum Logo
        {
            Logo_1 = 1,
            Logo_2 = 2,
            Logo_3 = 3
        }
    }

    namespace General
    {
        public enum MOMStatus
        {
            Open = 0
        }
    }

    public static class MessagesDialog
    {
        /// <summary>
        /// A member's number is its row in MessageMappColumn: RepairDoc, 2, is row 2, whose column
        /// is MSG_REPAIR_DOC. A new member needs its row at the same position, or the later rows no
        /// longer line up.
        /// </summary>
        public enum MessageType
        {
            AllUsersFile = 0,
            AllUsersUnlockFile = 1,
            RepairDoc = 2,
            DocumentSave = 3,
            DocumentRevise = 4,
            DocumentDelete = 5,
            ObjectPrint = 6,
            AutovueAnnotate = 7,
            ErrorYesBarNo = 8,
            IsDRL = 9,
            IsNotDRL = 10
        }

        /// <summary>
        /// One row per MessageType, in the enum's order: cell 0 is the MESSAGE_SETTING column that remembers
        /// the user's answer, cell 1 the text shown (the message type's name; no message texts are held here).
        /// </summary>
        public static readonly string[,] MessageMappColumn = new string[,]
        {
            { "MSG_ALL_USERS_FILE", "AllUsersFile" },
            { "MSG_ALL_USERS_UNLOCK_FILE", "AllUsersUnlockFile" },
            { "MSG_REPAIR_DOC", "RepairDoc" },
            { "MSG_DOCUMENT_SAVE", "DocumentSave" },
            { "MSG_DOCUMENT_REVISE", "DocumentRevise" },
            { "MSG_DOCUMENT_DELETE", "DocumentDelete" },
            { "MSG_OBJECT_PRINT", "ObjectPrint" },
            { "MSG_AUTOVUE_ANNOTATE", "AutovueAnnotate" },
            { "MSG_ERROR_YES_BAR_NO", "ErrorYesBarNo" },
            { "MSG_IS_DRL", "IsDRL" },
            { "MSG_IS_NOT_DRL", "IsNotDRL" }
        };

        /// <summary>
        /// Not the Windows Forms DialogResult, whose Yes is 6 and No is 7; here No is 0 and Yes is
        /// 1, so values must not be cast between the two.
        /// </summary>
        public enum DialogResult1
        {
            No = 0,
            Yes = 1,
            Select = 2
        }
    }

    /// <summary>
    /// Creation and Create are both 6, and Password_Reset and RESETPASSWORD are both 7, so each of
    /// these pairs is one logged operation under two names.
    /// </summary>
    public enum LogOperations
    {
        Edited = 0,
        add = 1,
        AttachmentCreation = 2,
        CommentCreation = 3,
        SpecterCreation = 4,
        MarkupCreation = 5,
        Creation = 6,
        Create = 6,
        Password_Reset = 7,
        RESETPASSWORD = 7
    }

    /// <summary>
    /// These numbers differ from those of ObjectType below and of
    /// NucleusEnumerators.Nucleus_Objects: BOM is 4 here, 7 in ObjectType and 52 in
    /// Nucleus_Objects. A value therefore must not be cast from one of these enums into another.
    /// ALRARO and WorkBreakdownStructure share 3.
    /// </summary>
    public enum Objects
    {
        None = -1,
        doc = 0,
        Document = 0,
        Task = 1,
        Part = 2,
        ALRARO = 3,
        WorkBreakdownStructure = 3,
        BOM = 4,
        Project = 5,
        File = 6,
        Quality = 7,
        PAD_DOC = 8,
        TRANSMITTAL = 9,
        ORDER = 10,
        ORDER_REVISION = 11,
        LogIn = 12,
        Users = 20,
        User_Masters = 20
    }

    /// <summary>
    /// DOC and DOCUMENTS share 0, and Task and TSK share 1. The strings ShowObjects.GetTeamId
    /// takes, such as "TSK", are text, not these numbers.
    /// </summary>
    public enum ObjectType
    {
        DOC = 0,
        DOCUMENTS = 0,
        Task = 1,
        TSK = 1,
        PART = 2,
        ALRARO = 3,
        TRN = 4,
        DCR = 5,
        DCN = 6,
        BOM = 7,
        MOM = 8,
        MDM = 9,
        MFD = 10,
        ORDER = 11
    }

    namespace ALRARO
    {
        public enum LinkingObjectType
        {
            DOCUMENT = 0,
            TASK = 1
        }

        public enum LinkingType
        {
            ASSOCIATED = 0
        }
    }

    public enum BOM_Status
    {
        NEW = 0,
        RELEASED = 1
    }

    namespace Mail
    {
        /// <summary>
        /// The numbers are not contiguous: 11 and 27 have no name, DOCUMENT_REJECTED is 36 and
        /// BULK_CLIENTCOMMENTS_MAIL is 52. The members therefore cannot be walked as a range from 0
        /// to a count or used as array indexes.
        /// </summary>
        public enum ExternalMailList
        {
            DocumentObsolete = 0,
            DocumentRevoke = 1,
            DOCUMENT_DOWNLOAD = 2,
            ON_DOCUMENT_RELEASE = 3,
            CLIENT_COMMENT_ADD_OR_CHKIN = 4,
            xTransmittal = 5,
            Operation_Undefined = 6,
            BATCHED_SINGLE = 7,
            BATCHED_GROUPED = 8,
            WORKFLOW_ESCALATION = 9,
            DOCUMENT_APPROVED = 10,
            DOCUMENT_REJECTED = 36,
            SendMailToFeedback = 12,
            SendMailToSendFromStage = 13,
            SendMailToRoutingUser = 14,
            SendMailToInput = 15,
            EscalatedMail = 16,
            EscalatedMail_NonCritical = 17,
            External_PassNoAttachment = 18,
            None = 19,
            PartCreated = 20,
            PartApproved = 21,
            PartDeactivated = 22,
            PartReleased = 23,
            PartObsolete = 24,
            PartUnReleased = 25,
            DOC_UPDT_MAIL = 26,
            BULK_CLIENTCOMMENTS_MAIL = 52,
            WITH_ATTACHMENT = 28,
            Correspondence_Escalation_Mail = 29,
            Mom_Delayed = 30,
            Workflows_Plan = 31,
            Workflows_Forecast = 32,
            Workflow_Escalation_Alert = 33,
            Workflow_Alert_Guided = 34,
            Workflow_Alert_Unguided = 35
        }

        // The checks of MailTools.GetMail_Nucleus (escalations and alerts to mail).
        public enum GetMailParameters
        {
            CheckEscalationForReplyDate = 0,
            CheckMOMEscalation = 1,
            Escalation = 2,
            Workflow_Alert_Guided = 3,
            Workflow_Alert_Unguided = 4,
            ALRARONotification = 5,
            MessageNotification = 6,
            ACONotification = 7
        }
    }

    public enum PDFGenerationInstances
    {
        GenerationRequest = 1,
        Reports = 2
    }

    /// <summary>
    /// New is 0 and so the default: a status left unset reads as New. Requeue is 4 and
    /// DiscardProcess 5, both above completed and Failed, so a check such as status &gt;= completed
    /// also takes them in.
    /// </summary>
    public enum ConversionRequestStatus
    {
        New = 0,
        InProcess = 1,
        completed = 2,
        Failed = 3,
        Requeue = 4,
        DiscardProcess = 5
    }

    public enum ErrorType
    {
        DOCMGT = 0
    }

    public enum DocumentActions
    {
        CheckOut = 0,
        View = 1
    }

    public enum ReturnCode
    {
        FAILURE = -1
    }

    public enum ConfigureDetail
    {
        CONTEXT_MENU = 0
    }

    namespace MarkUp
    {
        public enum EnumMarkup
        {
            CreateToFolder = 0
        }
    }

    /// <summary>
    /// SUCCESS_NO_RECS, 0, lies between the other two: a test for SUCCESS alone treats it like
    /// FAILED, while a test against FAILED lets it pass.
    /// </summary>
    public enum Result
    {
        FAILED = -1,
        SUCCESS_NO_RECS = 0,
        SUCCESS = 1
    }

    public static class ControlSettings
    {
        /// <summary>
        /// AUTOVUE, Autovue and AutoVue are one value, 3; a switch may label only one spelling.
        /// </summary>
        public enum ViewerSettings
        {
            Native = 0,
            ActiveX = 1,
            InternetExplorer = 2,
            AUTOVUE = 3,
            Autovue = 3,
            AutoVue = 3,
            AUTOVUE_LITE = 4,
            SPECTERAPI = 5,
            WEBVIEW = 6,
            Catia = 7,
            AutoVueSvr = 8,
            eDrawings = 9,
            PDFViewer = 10
        }

        public enum ViewMode
        {
            Open = 0,
            SpecterView = 1,
            ViewInView = 2,
            EDIT = 3,
            MarkUpView = 4
        }
    }

    /// <summary>
    /// Each value is the number in the name minus 10: DT15 is 5 and DT22 is 12.
    /// </summary>
    public enum ErrCodeCrawler
    {
        DT10 = 0,
        DT11 = 1,
        DT12 = 2,
        DT13 = 3,
        DT14 = 4,
        DT15 = 5,
        DT16 = 6,
        DT17 = 7,
        DT18 = 8,
        DT19 = 9,
        DT20 = 10,
        DT21 = 11,
        DT22 = 12
    }

    /// <summary>
    /// There is no 0 here, unlike EnumDefs.ReturnValues, whose RECORD_NOT_FOUND is 0 and
    /// RECORD_FOUND is 1; the two enums share a name but not their members.
    /// </summary>
    public enum ReturnValues
    {
        fail = -1,
        success = 1,
        SuccessReturn = 1
    }

    public enum FileIdentifier
    {
        OpenedFiles = 0
    }

    public enum AcadSpaceType
    {
        ModelSpace = 0,
        PaperSpaces = 1,
        AllPaperSpaces = 2,
        ActiveSpaceOnly = 3
    }

    public enum Status
    {
        Failure = -1,
        Success = 1
    }

    // Smart-folder object types (PERSONAL_FOLDER.OBJECT_TYPE) of the lists objects are sent from.
    public enum PersonFolder
    {
        DocumentListNode = 0,
        TaskListNode = 1,
        ChangeRequest = 3,
        DesignChangeNotice = 4,
        SubmittalListNode = 39
    }

    /// <summary>
    /// ERROR is 0 and so the default, while NONE is 3: a MastersDetails left unset reads as ERROR,
    /// not NONE.
    /// </summary>
    public enum MastersDetails
    {
        ERROR = 0,
        Log_Event = 1,
        PropertyNo = 2,
        NONE = 3
    }

    /// <summary>
    /// Actions are numbered 1 to 7 in order; 0 names no action.
    /// </summary>
    public enum Part_Actions
    {
        Submit = 1,
        Approve = 2,
        Release = 3,
        Revise = 4,
        UnRelease = 5,
        Obsolete = 6,
        Deactivate = 7
    }

    public enum FMC_BooleanStatus
    {
        Yes = 1
    }

    public enum EntityStatus
    {
        Released = 2
    }

    public enum EntityCRDocLink
    {
        Link = 0
    }

    namespace Transmittal
    {
        public enum TransmittalCategory
        {
            TRANSMITTAL_RELEASE = 0,
            FINAL_RELEASE = 1,
            ADD_TRANSMITTAL = 2,
            CREATE = 3
        }

        public enum UICalledFrom
        {

        }
    }

    public enum FormID
    {
        frmAddNewGroup = 0,
        Masters_User_Group_Create = 1,
        ChangePassword = 2,
        FormCustomView = 3,
        frmGroup = 4,
        Groups = 5,
        frmLogin = 6,
        FRM_USER_DETAILS = 7
    }

    // Smart-folder object types as frmAddNewSmartFolder tests them: the two with system rules (0 with rule 6, 1 with
    // rule 10), the two more that can be built from a genealogy (2, 5); the last two are kinds the explorer does not offer.
    public enum SmartFolders
    {
        Parts = 0,
        Documents = 1,
        Genealogy = 2,
        Files = 5,
        ApproverUnMappedUsers = 31,
        AllTasks = 32
    }

    public enum SystemGroups
    {
        CONTENT_MANAGER = 0
    }

    // The system rules (PF_SYSTEM_CRITERIA) whose criteria stay editable.
    public enum Tasks
    {
        PendingTasks = 6,
        AllTasks = 10
    }

    public enum PrivilegeNoMasters
    {
        User_Group_MasterEdit = 0
    }

    public enum ProcessStatus
    {
        Failure = -1,
        Success = 1
    }

    /// <summary>Message ids passed to Tools.GetMessage; each value is the number in its name.</summary>
    public static class MessageID
    {
        public const int MSG_1100351 = 1100351;
        public const int MSG_1100352 = 1100352;
        public const int MSG_1100353 = 1100353;
        public const int MSG_1100084 = 1100084;
        public const int MSG_1100354 = 1100354;
        public const int MSG_1100355 = 1100355;
        public const int MSG_1100356 = 1100356;
        public const int MSG_1100073 = 1100073;
    }
}

namespace Nucleus_GateWay
{
    /// <summary>
    /// The gateway's kinds of a user's remembered settings (USER_CACHE_DETAILS.CACHE_TYPE, written through
    /// cUtilities.CreateCache) and the items they are kept for, as the clear-cache dialog resets them.
    /// </summary>
    public enum CacheType
    {
            CACHE_DOCUMENT_VIEW_ON_DOUBLE_CLICK = 201,
            CACHE_INHERIT_DOC_PROPERTIES = 202,
            CACHE_NOT_SHOW_MAPP_MESSAGE = 203,
            OPEN_TASK_WINDOW = 204,
            TASK_WORKFLOW_ASSIGN_RESOUREC_DYNAMICALLY = 205,
            REPORT_COMPARE_FETCH_OLD_VERSION = 206,
            SHOW_CHECKIN_WINDOW = 207,
            SHOW_EDIT_CHECKIN_WINDOW = 208,
            SHOW_CHECKOUT_WINDOW = 209,
            CACHE_TASK_OPEN_FOR_COMMENTING_OR_PICK_MAPPED_FILE_ON_DOUBLE_CLICK = 210,
            OPEN_TASK_ON_COMMENT_MODE = 211,
            SEARCH_IN_WILD_CARD = 212,
            WF_SCHEDULE_START_COMBINED_OPERATION_OPTION = 213,
            PASTE_OPTION_PAGE_CACHE = 214,
            NEW_DOCUMENT_VIEW_POSITION = 215,
            NEW_DOC_VIEW_POSITION = 216,
            NEW_DOC_VIEW_POSITION_DEFAULT = 217,
            TASK_DETAILS_VIEW_POSITION = 218,
            TASK_RELATE_START_MODE = 219,
            REVISE_TASK_ON_DOCUMENT_REVISIOIN = 220,
            FLUSH_TIMESHEET = 221,
            ALRARO_EXPORT_COPY_OPTION = 222,
            BYPASS_ON_SCHEDULE_START_WF = 223,
            DOCUMENT_CLIENT_NOTIFICATION = 224,
            TASK_CLIENT_NOTIFICATION = 225,
            USER_NOTIFICATION_WHEN_TASK_STATUS_COMPLETED = 226,
            TASK_MAIL_REIVISED_CACHE = 227,
            ASSIGN_USER_DEFAULT_AS_REVIEWER_FOR_TASK = 228,
            EXPANDED_TASK_DETAILS_TAB_CACHE = 229,
            PROMPT_AND_SEND_TASK = 230,
            COMPLETION_OF_TASK_AFTER_CLIENT_COMMENT = 231,
            MAIL_MULTIPLE_FLUSH_WORKFLOW = 232,
            TASK_WF_DETAILS_ALERT_ON_FORWARD_ROUTE = 233,
            TASK_DETAILS_SELECTED_TAB = 234,
            USER_NOTIFICATION_WHEN_TASK_STATUS_HOLD = 235,
            USER_NOTIFICATION_WHEN_TASK_STATUS_RESUMED = 236,
            USER_NOTIFICATION_WHEN_TASK_STATUS_CLOSED = 237,
            TASK_DETAILS_WF_SELECTED_TAB = 238,
            MAIL_DRAG_AND_DROP_OPTIONS = 239,
            CACHE_WORKFLOW_ADD_ON_SELECTED_TAB = 240,
            CACHE_LOAD_ADD_ON_DETAILS = 241,
            CACHE_VENDOR_NUMBER_DUPLICATION = 242,
            CACHE_FILE_SOURCE_LOCATION = 243,
            ADD_REFERENCE_DOCUMENTS_RELATION_CHECK = 244,
            CACHE_SUBMITTAL_DOC_SELECTED_TAB = 245
    }

    /// <summary>CACHE_ITEM_TYPE of a remembered message-box answer.</summary>
    public enum MessageBoxItem
    {
        NotApplicable = 0,
        Default = 1
    }

    /// <summary>The screens whose personalised layout (CUSTOMIZE_OBJECT) is kept per user.</summary>
    public enum ObjectItem
    {
        ALRARO = 2,
        ALRAROTask = 3,
        TimeSheets = 5,
        CR = 50
    }

    /// <summary>USAGE of a view definition (VIEW_HEADER): the default view of a module.</summary>
    public enum ViewDefinition
    {
        Default = 1
    }

    /// <summary>The kinds of object the advanced search keeps its properties for (SEARCH_PROPERTIES.SEARCH_TYPE).</summary>
    public enum DocumentType
    {
        Document = 0,
        CR = 50
    }
}

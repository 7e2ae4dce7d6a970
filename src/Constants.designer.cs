using System;
public static partial class Constants
{
	public const string CUSTOMER_NUMBER = "CUSTOMER";
	public const string VENDOR_NUMBER = "VENDOR";
	public const string NOT_AUTHORISED_ERROR_MESSAGE = "You do not have sufficient rights to perform this operation. ";
	public const string PROMPT_SUPERUSER_PASSWORD = "Please enter the password for the Super User";
	public const string YES = "Yes";
	public const string NO = "No";
	public const string EMPTY = "<Empty>";
	public const string CHANGE_MATERIAL_INFO = "This item cannot be edited," + " as one or more process elements are associated with it.";
	public const string ADMIN = "ADMIN";
	public const string COMMA_SEP = ",";
	public const string PERIOD_SEP = ".";
	public const string START_WORKFLOW = "Start Workflow";
	public const string GROUPS_ADMINISTRATOR = "Groups Administrator";
	public const string GROUPS_ADMINISTRATOR_RIGHTS = "Right-Click on the Group Administrator to Assign or Revoke the Group Administrator Rights";
	public const string USERS_CANNOT_USE_THIS_FUNCTION = "Users cannot be a group administator. This function is applicable only to groups";
	public const string SELECT_ALL = "Select All";
	public const string DESELECT_ALL = "Deselect All";
	public const string STATUS_CHECK_IN = "Released";
	public const string APPROVED_STATUS = "Approved";
	public const string DOCUMENT = "Document";
	public const string APPLICATION = "Application";
	public const string LIB_PATH = "LibPath";
	public const string APPLI_LIB = "\\Lib\\";
	public const string MESSAGE = "Message";
	public const string READ_CONFIG_FILE = "Reading Configuration File";
	public const string HISTORY_TABLE = "_History";
	public const string REF_ORG = "REF_ORG";
	public const string BASE_ORG = "BASE_ORG";
	public const string MASTERS = "Masters";
	public const string MNU_ADDITIONAL_PROPERTIES = "Additional Properties";
	public const string AUTHORISATION_STATUS = "WFL_STATUS";
	public const string MASTER_DOCUMENT_TYPE = "Document Type";
	public const string MASTER = "Refresh Masters";
	public const string INCORRECT_PASSWORD = "Incorrect Password";
}

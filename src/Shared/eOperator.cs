namespace Shared
{
    /// <summary>
    /// The operators of a smart-folder rule (PERSONAL_FOLDER_RULES.OPERATOR), as the rule grid's operator lists give them:
    /// 1 is "=" (a new rule's default), 6 and 12 take no value, 13 and 14 take a list of keys.
    /// </summary>
    public enum eOperator
    {
        Equals = 1,
        Has = 2,
        Does_Not_Equal = 3,
        Does_Not_Have = 4,
        Starts_With = 5,
        Is_Empty = 6,
        Ends_With = 7,
        Greater_Than = 8,
        Greater_Than_Or_Equal_To = 9,
        Less_Than = 10,
        Less_Than_Or_Equal_To = 11,
        Is_Not_Empty = 12,
        In = 13,
        Not_In = 14
    }
}

// Enum members the gateway part needs before the enums part lands; the enums part's definitions replace this file.
namespace Shared.NucleusEnumerators
{
    public enum ReturnCode_Nucleus
    {
        Failure = -1,
        Success = 1
    }

    public enum Nucleus_Objects
    {
        Document = 0,
        Task = 1,
        DCR = 2,
        DCN = 3,
        Mom = 4,
        Part = 5,
        BOM = 6,
        ChangeRequest = 7,
        ALRARO = 8,
        Masters_Utility = 9,
        Users = 10
    }

    public enum Nucleus_Modules
    {
        None = 0,
        Workflow = 1,
        Transmittal = 2
    }
}

namespace Shared.NucleusEnumerators.Document
{
    public enum DocumentType
    {
        MAIN = 0,
        UserImage = 1
    }
}

namespace Shared.NucleusEnumerators.Utilities
{
    public enum WrenchDriveSecurityOperation
    {
        ADD = 0
    }
}

namespace Shared.Enumerators.Transmittal
{
    public enum UICalledFrom
    {
        None = 0
    }
}

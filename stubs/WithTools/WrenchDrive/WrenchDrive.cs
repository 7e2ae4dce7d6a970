using Shared;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.Utilities;

// Stands in for WrenchDrive.WrenchDrive, the suite's WrenchDrive program (a network drive of the vault) that keeps its own
// security flags. The program is not on this machine: there is no drive whose security could be flagged, so a flag is
// answered as done, as the Host's ShowObjects.CreateWrenchDriveSecurityFlag does.
namespace WrenchDrive
{
    public class WrenchDrive
    {
        private Tools oTools;

        public WrenchDrive(ref Tools roTools)
        {
            oTools = roTools;
        }

        public FunctionReturn CreateWrenchDriveSecurityFlag(int iObjectId, Nucleus_Objects eObject, int iParentId, WrenchDriveSecurityOperation eOperation, string sLoginName, string sRemarks)
        {
            return new FunctionReturn { FunctionResult = FunctionReturn.Result.Success, Message = string.Empty };
        }
    }
}

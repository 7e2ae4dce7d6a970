namespace Shared
{
    /// <summary>Enumerations of the suite's gateway (Nucleus_GateWay) calls.</summary>
    public partial class NucleusEnumerators
    {
        public enum ReturnCode_Nucleus
        {
            Success = 1,
            SUCCESS = 1,
            Failure = -1,
            Exception = -1,
            NucleusException = -1
        }

        /// <summary>Object kinds of the gateway (security, mail).</summary>
        public enum Nucleus_Objects
        {
            PartMaster = 2
        }

        /// <summary>Sections of a project that an update carries.</summary>
        public enum ProjectSectionIds
        {
            ATTACH_CORRESPONDENCE = 0
        }
    }
}

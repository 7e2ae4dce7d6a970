namespace Shared
{
    /// <summary>Enumerations of the suite's gateway (Nucleus_GateWay) calls.</summary>
    public partial class NucleusEnumerators
    {
        /// <summary>Object kinds of the gateway (security, mail).</summary>
        public enum Nucleus_Objects
        {
            UNKNOWN = 0,
            Document = 1,
            DOCUMENT = 1,
            PartMaster = 2
        }

        public class Utilities
        {
            /// <summary>A remembered answer of a message dialog; 0 asks again.</summary>
            public enum MessageSetting
            {
                PromptME = 0,
                Yes = 1,
                No = 2,
                Cancel = 3,
                DontShow = 4
            }

            /// <summary>What a double-click on a document does; None asks.</summary>
            public enum DocumentDoubleClickSettings
            {
                None = 0
            }

            /// <summary>What a double-click on a task does.</summary>
            public enum TaskDoubleClickSettings
            {
                NONE = 0,
                None = 0,
                VIEW_TASK = 1
            }
        }
    }
}

// Enumerations of the business-logic layer (WBizLogics.CEnum.*), with the members the library uses.
// Every success code is 1, failures -1, "no data" 0, as the callers compare them.

namespace WBizLogics
{
    public static class CEnum
    {
        /// <summary>
        /// Several names share each value, so ReturnCodes.OK == ReturnCodes.Success holds. ToString
        /// on such a value gives one of the shared names, not necessarily the one written in the
        /// code.
        /// </summary>
        public enum ReturnCodes
        {
            Failed = -1,
            FAILURE = -1,
            NO_DATA = 0,
            Success = 1,
            SUCCESS = 1,
            success = 1,
            RETSUCCESS = 1,
            CODES_COUNT_SUCCESSFULL = 1,
            OK = 1
        }

        public enum Objects
        {
            BOM = 4
        }

        /// <summary>
        /// UpdateChildBom restricts its update to headers in the CONFIG category.
        /// </summary>
        public enum BOMCategory
        {
            STANDARD = 1,
            CONFIG = 2
        }

        public enum Selection
        {
            NOSELECTION = 0,
            SELECTED = 1
        }

        public enum Operation
        {
            UNCHECKED = 0,
            CHECKED = 1
        }

        public enum BOMItemType
        {
            UPGRADE = 1,
            UPGRADENEWINDEX = 2
        }

        public enum BOM_Status
        {
            NEW = 0
        }

        /// <summary>PART_STATUS (and DCN_STATUS) values.</summary>
        public enum EntityStatus
        {
            New = 0,
            Approved = 1,
            Released = 2,
            Inactive = 3,
            Obsolete = 4
        }

        public enum ChangeRequestStatus
        {
            Changed = 0
        }

        public enum ChangeGeneric
        {
            ChangedPart = 0
        }

        public enum Entities
        {
            PartMaster = 2
        }

        public enum RevisionSeries
        {
            BOM = 0
        }

        public enum AppLocation
        {
            Application = 0
        }
    }
}

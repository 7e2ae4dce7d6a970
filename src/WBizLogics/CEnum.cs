namespace WBizLogics
{
    /// <summary>Enumerations of the business-logic classes (members as their callers use them).</summary>
    public partial class CEnum
    {
        public enum ReturnCodes
        {
            FAILURE = -1,
            Failed = -1,
            NO_DATA = 0,
            SUCCESS = 1,
            Success = 1
        }

        /// <summary>Status of a part or change notice; the same values as Shared.Enumerators.EntityStatus.</summary>
        public enum EntityStatus
        {
            New = 0,
            Approved = 1,
            Released = 2,
            Inactive = 3,
            Obsolete = 4
        }

        /// <summary>Object types of custom characteristics (CUSTOM_OBJECT_TYPE_CHAR_LINK.OBJECT_TYPE).</summary>
        public enum Entities
        {
            PartMaster = 2
        }

        /// <summary>GENEALOGY.OBJECT values.</summary>
        public enum Objects
        {
            BOM = 4
        }

        /// <summary>BOM_HDR.BOM_CATEGORY_ID; also GENEALOGY.OBJECT_CATEGORY of a BOM tree.</summary>
        public enum BOMCategory
        {
            STANDARD = 1,
            CONFIG = 2
        }

        /// <summary>BOM.ITEM_INDICATOR (0: a plain item).</summary>
        public enum BOMItemType
        {
            UPGRADE = 1,
            UPGRADENEWINDEX = 2
        }

        public enum BOM_Status
        {
            NEW = 0,
            RELEASED = 1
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

        /// <summary>DCN_REQUEST_DET.REQUEST_STATUS.</summary>
        public enum ChangeRequestStatus
        {
            Changed = 0
        }

        /// <summary>Object type of a change request / change notice object (DCN_OBJECTS, DCN_REQUEST_DET).</summary>
        public enum ChangeGeneric
        {
            ChangedPart = 0
        }
    }
}

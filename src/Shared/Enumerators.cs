namespace Shared
{
    /// <summary>The suite's shared enumerations (members as their callers use them).</summary>
    public partial class Enumerators
    {
        /// <summary>Object kinds; also the GENEALOGY.OBJECT value of a genealogy tree.</summary>
        public enum Objects
        {
            None = -1,
            Document = 0,
            Task = 1,
            Part = 2,
            ALRARO = 3,
            BOM = 4,
            Project = 5
        }

        /// <summary>Status changes of a part (PartTools.ChangeStatusPart).</summary>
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

        /// <summary>PART_STATUS values (all of them in WBizLogics.CEnum.EntityStatus).</summary>
        public enum EntityStatus
        {
            Released = 2
        }

        public enum FMC_BooleanStatus
        {
            Yes = 1
        }

        /// <summary>PART_DOCUMENTS.LINK_TYPE.</summary>
        public enum EntityCRDocLink
        {
            Link = 0
        }

        /// <summary>BOM_HDR.BOM_STATUS.</summary>
        public enum BOM_Status
        {
            NEW = 0,
            RELEASED = 1
        }

        public partial class Mail
        {
            public enum ExternalMailList
            {
                None = 0,
                PartCreated,
                PartApproved,
                PartReleased,
                PartDeactivated,
                PartObsolete,
                PartUnReleased
            }
        }
    }
}

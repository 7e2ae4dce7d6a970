namespace Utilities
{
    // Enumerations the document tools name without a namespace (they live with the tools, in Utilities). Values follow
    // the columns they are compared with: DOC_STATUS (0 work in progress, 1 released, 2 issued, 4 obsolete), association
    // and link types of DOC_INFO_ASSO, and the codes of OBJECT_GENO_FIELDS / OBJECT_GENO_VIEWS.

    /// <summary>DOC_INFO.DOC_STATUS.</summary>
    public enum eDocStatus
    {
        WIP = 0,
        Released = 1,
        Issued = 2,
        Obsolete = 4
    }

    /// <summary>DOC_INFO.DOC_STATUS as the watermark reads it; a document past its end of life counts as Expired.</summary>
    public enum Doc_Status
    {
        WIP = 0,
        Released = 1,
        Issued = 2,
        Expired = 4
    }

    /// <summary>Return codes compared with int results (Tools.GetData, ...).</summary>
    public static class eReturnCode
    {
        public const int Failure = -1;
        public const int Success = 1;
    }

    /// <summary>Message numbers handed to Tools.GetMessage with the text.</summary>
    public enum MSGNOS
    {
        ERR_MSG_GETDATASET = 2020001,
        MSG_NOTINSTALLED = 2020002
    }

    /// <summary>Font style of a PDF stamp text.</summary>
    public enum FontStyleOPts
    {
        Regular = 0,
        Bold = 1,
        Italic = 2
    }

    /// <summary>CUSTOMIZE_OBJECT of OBJECT_GENO_FIELDS: the customised view of a genealogy, task or part, or of its children.</summary>
    public enum CustomizeObject
    {
        Genealogy = 1,
        Tasks = 3,
        Part = 4,
        Genealogy_Child = 5,
        Tasks_Child = 6,
        Part_Child = 7
    }

    /// <summary>OBJECT of GENEALOGY.</summary>
    public enum GenealogyObject
    {
        Genealogy = 0,
        Task = 1,
        Part = 2
    }

    /// <summary>CUSTOMIZE_VIEW of OBJECT_GENO_VIEWS.</summary>
    public enum GenealogyMasterCustomization
    {
        Genealogy_Type = 1,
        Task_Type = 3,
        Part_Type = 4
    }

    /// <summary>Data type of a custom characteristic (CUSTOM_CHAR_MSTR).</summary>
    public enum FieldDataType
    {
        Text = 0,
        Number = 1,
        Date = 2
    }

    /// <summary>DOC_INFO_ASSO.ASSOCIATION_TYPE of a viewable (specter) file.</summary>
    public enum DocAssociations
    {
        SpecterDisp = 4
    }

    /// <summary>DOC_INFO_ASSO.LINK_OBJECT_TYPE: an association of a document.</summary>
    public enum AssoLinkTypes
    {
        NORMAL = 0
    }

    /// <summary>DOC_INFO_ASSO.LINK_OBJECT_TYPE.</summary>
    public enum ObjectTypes
    {
        Document = 0
    }

    /// <summary>DOC_INFO_ASSO.ASSOCIATION_TYPE of a client comment (CCB) document.</summary>
    public enum AssociationTypes
    {
        CCBAssociated = 8
    }

    /// <summary>FILE_INDEX.DOC_TYPE of a stored file.</summary>
    public enum DocTypes
    {
        DOC = 0,
        MARKUP = 4
    }

    /// <summary>PDF_SIGNATURE.STATUS.</summary>
    public enum SignatureStatus
    {
        ACTIVE = 1,
        OBSELETE = 2
    }

    public static class DocumentHandling
    {
        /// <summary>Comparison of a document property rule (the OPERATOR column).</summary>
        public enum OPERATOR
        {
            EQUAL = 0,
            NOT_EQUAL = 1,
            LIKE = 2
        }
    }
}

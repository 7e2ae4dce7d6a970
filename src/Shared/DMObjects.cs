namespace Shared
{
    /// <summary>
    /// The kinds of genealogy tree (GENEALOGY.OBJECT) frmDocGenealogy shows, as Enumerators.Objects numbers them
    /// (the document genealogy is PAD_DOC, 8, as the smart-folder rule editor opens it).
    /// </summary>
    public enum DMObjects
    {
        TaskGenealogy = 1,
        PartGenealogy = 2,
        DataDefProjStructureLevel = 5,
        TLDocumentGeno = 8
    }
}

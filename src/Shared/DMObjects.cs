namespace Shared
{
    /// <summary>The kinds of genealogy tree (GENEALOGY.OBJECT), as frmDocGenealogy picks from them.</summary>
    public enum DMObjects
    {
        TLDocumentGeno = 0,
        TaskGenealogy = 1,
        PartGenealogy = 2,
        DataDefProjStructureLevel = 5
    }
}

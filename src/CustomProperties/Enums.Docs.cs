namespace CustomProperties
{
    /// <summary>OBJECT_TYPE of the custom characteristics: the kind of object they describe.</summary>
    public enum ObjectType
    {
        Document = 0,
        Task = 1,
        Part = 2,
        BOM = 4,
        QMS = 7,
        WF = 13
    }

    /// <summary>Whether parts and BOMs are the suite's own (Native, Tools.IntegratePart 0) or come from another system (INTEGRATED_OBJECT).</summary>
    public enum IntegrationType
    {
        Native = 0,
        Part = 1,
        BOM = 2
    }
}

namespace WBizLogics
{
    /// <summary>Database return codes of the business-logic layer; compared with Tools.GetData results (1 = done).</summary>
    public enum ReturnCode
    {
        ret_db_SUCCESS = 1
    }
}

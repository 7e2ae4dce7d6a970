namespace Shared
{
    /// <summary>Members of Shared.Tools that the task (ALRARO) part uses.</summary>
    public partial class Tools
    {
        /// <summary>Whether a transaction DBTransaction("B") began is open.</summary>
        public bool InTransaction
        {
            get { return oTransaction != null; }
        }

        /// <summary>The SQL dialect the library's statements are written in (the translator makes them run here).</summary>
        public Enumerators.ControlData.DatabaseType DB_Type
        {
            get { return Enumerators.ControlData.DatabaseType.SQLServer; }
        }

        /// <summary>
        /// An id drawn from a counter, made unique across the suite's servers: the counter value followed by the
        /// two-digit number of the server it was drawn on (counter 7 on server 1 gives 701).
        /// </summary>
        public int GenerateUniqueID(int iCounterValue)
        {
            return iCounterValue * 100 + ServerID % 100;
        }
    }
}

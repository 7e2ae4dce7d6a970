using System;
using System.Globalization;

namespace Shared
{
    /// <summary>Brings dates into the one form the suite stores.</summary>
    public class CDateTimeFormatter
    {
        /// <summary>
        /// rdtOut gets the date of the text sDate, read in the suite's stored forms ("yyyy/MM/dd HH:mm:ss", ISO, ...)
        /// before the machine's culture, so a stored date reads the same on any machine. Returns 1 or -1.
        /// </summary>
        public int ForceFormat(string sDate, ref DateTime rdtOut, ref string rsErr)
        {
            try
            {
                string[] saForms = { "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm", "yyyy/MM/dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd" };
                DateTime dt;
                if (!DateTime.TryParseExact(sDate.Trim(), saForms, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    dt = DateTime.Parse(sDate, CultureInfo.CurrentCulture);
                rdtOut = dt;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}

// Stand-in for AutoVue.AutoVueTools, the suite's settings for the AutoVue viewer (an outside program).
// This machine has no AutoVue whose print button or watermark could be set: the calls succeed and change nothing.
using System.Data;
using Shared;

namespace AutoVue
{
    public class AutoVueTools
    {
        public string PartNo { get; set; }

        public string PartRevNo { get; set; }

        public AutoVueTools(ref Tools roTools)
        {
        }

        public int EnableDisablePrint(ref string rsErr)
        {
            return 1;
        }

        /// <summary>The same call for the callers that pass the error text out (C# cannot overload on ref/out alone).</summary>
        public int EnableDisablePrint(out string rsErr, bool bOut = true)
        {
            rsErr = string.Empty;
            return EnableDisablePrint(ref rsErr);
        }

        public int SetAutoViewWaterMark(string sWaterMark, string sDocIds, ref string rsErr)
        {
            return 1;
        }

        public int SetAutoViewWaterMark(string sWaterMark, DataSet oDsDocuments, ref string rsErr)
        {
            return 1;
        }
    }
}

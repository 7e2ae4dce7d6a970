using System.Data;
using System.Windows.Forms;

namespace Nucleus_GateWay
{
    // Until the gateway part's cUtilities lands: the members of it that OrderTools and PartTools call.
    public partial class cUtilities
    {
        private Shared.Tools oTools;

        public cUtilities(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        public int CreateErrorTable(ref DataSet roDs, ref string rsErr)
        {
            return roDs == null || roDs.Tables.Count == 0 ? 0 : roDs.Tables[0].Rows.Count;
        }

        public void ShowHelpWindow(DataSet roDs, string sHeading, int iMode, ref int riRows)
        {
            riRows = roDs.Tables[0].Rows.Count;
            string sText = sHeading;
            foreach (DataRow oRow in roDs.Tables[0].Rows) sText += "\n" + string.Join(" ", oRow.ItemArray);
            MessageBox.Show(sText, oTools.ApplicationName);
        }
    }
}

/*
 * Loads the enabled users sorted by login and opens with ticks on those whose USER_ID is in
 * sSelectedLoginIDs. On OK it replaces oDsSelected with a new DataSet holding the picked rows.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Search
{
    /// <summary>
    /// Picks users of USER_MSTR; the picked rows (USER_ID, LOGIN_NAME, USER_NAME) in oDsSelected. bForMultySelect
    /// ticks several; sSelectedLoginIDs (USER_IDs) open ticked.
    /// </summary>
    public class frmSearchUsers : PickForm
    {
        public bool bForMultySelect = false;
        public string sSelectedLoginIDs = string.Empty;
        public DataSet oDsSelected = new DataSet();

        public frmSearchUsers(ref Tools roTools)
            : base(roTools, "Search Users")
        {
            oList.btnOK.Click += btnOK_Click;
        }

        private protected override void Fill()
        {
            // COALESCE makes a NULL USERDISABLED count as enabled, so such users are listed.
            DataTable oDt = oTools.Query("SELECT USER_ID, LOGIN_NAME, USER_NAME FROM USER_MSTR WHERE COALESCE(USERDISABLED, 0) = 0 ORDER BY LOGIN_NAME");
            oList.Bind(oDt, bForMultySelect, "ICHK", "USER_ID", PickList.Split(sSelectedLoginIDs), "USER_ID");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Without a bound list, OK keeps the previous oDsSelected, which is empty unless the
            // caller set it.
            if (oList.oDtList == null) return;
            oDsSelected = new DataSet();
            oDsSelected.Tables.Add(oList.Picked());
        }
    }
}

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
    public class frmSearchUsers : Form
    {
        private Tools oTools;
        private readonly PickList oList;

        public bool bForMultySelect = false;
        public string sSelectedLoginIDs = string.Empty;
        public DataSet oDsSelected = new DataSet();

        public frmSearchUsers(ref Tools roTools)
        {
            oTools = roTools;
            oList = new PickList(this, "Search Users");
            Load += frmSearchUsers_Load;
            oList.btnOK.Click += btnOK_Click;
        }

        private void frmSearchUsers_Load(object sender, EventArgs e)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT USER_ID, LOGIN_NAME, USER_NAME FROM USER_MSTR WHERE COALESCE(USERDISABLED, 0) = 0 ORDER BY LOGIN_NAME");
                oList.Bind(oDt, bForMultySelect, "ICHK", "USER_ID", PickList.Split(sSelectedLoginIDs), "USER_ID");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                oTools.ErrorLog(ex.ToString(), ex.Message, "frmSearchUsers_Load", Name, "Search");
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            oDsSelected = new DataSet();
            oDsSelected.Tables.Add(oList.Picked());
        }
    }
}

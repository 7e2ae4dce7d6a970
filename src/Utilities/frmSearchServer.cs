using System;
using System.Data;
using System.Windows.Forms;
using Search;
using Shared;

namespace Utilities
{
    /// <summary>Picks a server of SERVER_MST; SelectedServerID opens current; coDs: the picked row (null on Cancel).</summary>
    public class frmSearchServer : Form
    {
        private Tools oTools;
        private readonly PickList oList;

        public int SelectedServerID = -1;
        public DataSet coDs = null;

        public frmSearchServer(ref Tools roTools)
        {
            oTools = roTools;
            oList = new PickList(this, "Search Server");
            Load += frmSearchServer_Load;
            oList.btnOK.Click += (s, e) =>
            {
                coDs = new DataSet();
                coDs.Tables.Add(oList.Picked());
            };
        }

        private void frmSearchServer_Load(object sender, EventArgs e)
        {
            try
            {
                oList.Bind(oTools.Query("SELECT SERVER_ID, SERVER_DESC FROM SERVER_MST WHERE COALESCE(DISABLED, 0) = 0 ORDER BY SERVER_DESC"),
                    false, null, "SERVER_ID", new[] { SelectedServerID.ToString() }, "SERVER_ID");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                oTools.ErrorLog(ex.ToString(), ex.Message, "frmSearchServer_Load", Name, "Utilities");
            }
        }
    }
}

/*
 * A single-pick server dialog: Fill lists the enabled servers with SelectedServerID pre-marked,
 * and OK wraps the picked rows in coDs.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Search;
using Shared;

namespace Utilities
{
    /// <summary>Picks a server of SERVER_MST; SelectedServerID opens current; coDs: the picked row (null on Cancel).</summary>
    public class frmSearchServer : PickForm
    {
        public int SelectedServerID = -1;
        public DataSet coDs = null;

        public frmSearchServer(ref Tools roTools)
            : base(roTools, "Search Server")
        {
            // coDs stays null unless OK is clicked.
            oList.btnOK.Click += (s, e) =>
            {
                coDs = new DataSet();
                coDs.Tables.Add(oList.Picked());
            };
        }

        private protected override void Fill()
        {
            // COALESCE counts servers whose DISABLED is NULL as enabled.
            oList.Bind(oTools.Query("SELECT SERVER_ID, SERVER_DESC FROM SERVER_MST WHERE COALESCE(DISABLED, 0) = 0 ORDER BY SERVER_DESC"),
                false, null, "SERVER_ID", new[] { SelectedServerID.ToString() }, "SERVER_ID");
        }
    }
}

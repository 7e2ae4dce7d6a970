/*
 * Shows every enabled user, always with multiple ticks, and opens with the users already listed in
 * Tables[0] ticked by login name. On OK it reconciles that table against the ticks instead of
 * replacing it. Removal only sets ROW_STATUS to "D" and the row stays, so the caller reads the
 * statuses to learn what changed. Login names are compared case-insensitively during the
 * reconciliation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Search
{
    /// <summary>
    /// Edits a list of users in place: Tables[0] of the DataSet handed in (LOGIN_NAME, USER_NAME, ROW_STATUS).
    /// Its users open ticked; on OK an unticked one is marked ROW_STATUS "D" and a newly ticked user is added as
    /// a row "A", and bOKClick is set.
    /// </summary>
    public class frmUserList : PickForm
    {
        private readonly DataSet oDsUsers;

        public bool bIsGroupAdmin = false;
        public bool bFromBasicDetails = false;
        public bool bOKClick = false;

        public frmUserList(ref Tools roTools, ref DataSet roDsUsers)
            : base(roTools, "Users")
        {
            oDsUsers = roDsUsers;
            oList.btnOK.Click += btnOK_Click;
        }

        private DataTable Users
        {
            get { return oDsUsers.Tables[0]; }
        }

        private IEnumerable<DataRow> Listed()
        {
            // A row counts as listed only while it is not deleted from the DataTable and not
            // already marked "D". Fill and OK both use this, so a removed user opens unticked.
            return Users.AsEnumerable().Where(r => r.RowState != DataRowState.Deleted && Convert.ToString(r["ROW_STATUS"]) != "D");
        }

        private protected override void Fill()
        {
            DataTable oDt = oTools.Query("SELECT LOGIN_NAME, USER_NAME FROM USER_MSTR WHERE COALESCE(USERDISABLED, 0) = 0 ORDER BY LOGIN_NAME");
            oList.Bind(oDt, true, "ICHK", "LOGIN_NAME", Listed().Select(r => Convert.ToString(r["LOGIN_NAME"])));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            // The set of logins ticked now; the loops below test every row against it.
            HashSet<string> oPicked = new HashSet<string>(oList.Picked().AsEnumerable().Select(r => Convert.ToString(r["LOGIN_NAME"])), StringComparer.OrdinalIgnoreCase);
            HashSet<string> oListed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow oRow in Listed().ToList())
            {
                oListed.Add(Convert.ToString(oRow["LOGIN_NAME"]));
                // A listed user left unticked is marked "D" but kept, so ticking it again later
                // finds the same row.
                if (!oPicked.Contains(Convert.ToString(oRow["LOGIN_NAME"]))) oRow["ROW_STATUS"] = "D";
            }
            foreach (DataRow oUser in oList.oDtList.Rows)
            {
                string sLogin = Convert.ToString(oUser["LOGIN_NAME"]);
                // Only logins ticked now that were not already listed need a row.
                if (!oPicked.Contains(sLogin) || oListed.Contains(sLogin)) continue;
                // Quotes are doubled so that a login containing an apostrophe still forms a valid
                // filter expression.
                DataRow[] oaOld = Users.Select("LOGIN_NAME = '" + sLogin.Replace("'", "''") + "'");
                DataRow oRow = oaOld.Length > 0 ? oaOld[0] : Users.NewRow();
                oRow["LOGIN_NAME"] = sLogin;
                oRow["USER_NAME"] = oUser["USER_NAME"];
                // A login marked "D" and ticked again turns back into its old row with status "O"
                // instead of a duplicate. A login never in the table gets a new row with status
                // "A".
                oRow["ROW_STATUS"] = oaOld.Length > 0 ? "O" : "A";
                if (oaOld.Length == 0) Users.Rows.Add(oRow);
            }
            // Set only when the list was bound, so the caller can tell an applied OK apart.
            bOKClick = true;
        }
    }
}

/*
 * ShowWFteam and ShowWFteamMultiple both hand off to PickTeams, and they differ only in whether
 * several rows may be ticked and which ids open ticked. PickTeams reads every WF_TEAM_MST row,
 * sorted by name, and shows the rows in a frmSearchList. Only after OK does it put the picked rows
 * into a new DataSet in roDs.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Search;

namespace Shared
{
    public partial interface IShowObjects
    {
        /// <summary>Picks one workflow team (WF_TEAM_ID, WF_TEAM_NAME) into roDs; roDs stays as it was on cancel.</summary>
        void ShowWFteam(int iObjectType, ref DataSet roDs);

        /// <summary>Picks workflow teams (ticked rows: WF_TEAM_ID, WF_TEAM_NAME) into roDs; sSelectedIds (1,2) open ticked.</summary>
        void ShowWFteamMultiple(int iObjectType, ref DataSet roDs, string sSelectedIds);
    }

    public partial class ShowObjects
    {
        public void ShowWFteam(int iObjectType, ref DataSet roDs)
        {
            PickTeams(false, ref roDs, string.Empty);
        }

        public void ShowWFteamMultiple(int iObjectType, ref DataSet roDs, string sSelectedIds)
        {
            PickTeams(true, ref roDs, sSelectedIds);
        }

        private void PickTeams(bool bMulti, ref DataSet roDs, string sSelectedIds)
        {
            DataTable oDt = oTools.Query("SELECT WF_TEAM_ID, WF_TEAM_NAME FROM WF_TEAM_MST ORDER BY WF_TEAM_NAME");
            using (frmSearchList oForm = new frmSearchList("Workflow Teams"))
            {
                oForm.oList.Bind(oDt, bMulti, "ICHK", "WF_TEAM_ID", PickList.Split(sSelectedIds), "WF_TEAM_ID");
                if (oForm.ShowDialog() != DialogResult.OK) return;
                // A new DataSet replaces the reference, so any set the caller held before is left
                // as it was.
                roDs = new DataSet();
                roDs.Tables.Add(oForm.oList.Picked());
            }
        }
    }
}

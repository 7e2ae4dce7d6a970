using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Shared
{
    public partial class ShowObjects
    {
        /// <summary>
        /// The main window's screen of the groups a customised view arranges its fields in (frmCustomisedView, "--New Group--"):
        /// the groups of the view's kind (OBJECT_GENO_GROUP, CUSTOMIZE_GROUP) are added, renamed and deleted there. On return
        /// roDsViews.Tables[2] holds the groups as they now stand and the fields' group names follow renames; riRet is 1 when
        /// a group changed, rsUpdateGrpRows lists the deleted groups (comma separated; the caller moves their fields back to
        /// their own groups), rsNewGrpLabel is the last group added. Answers 1, or -1 with rsErr set.
        /// </summary>
        public int CustomizeGenoGroups(ref Tools roTools, ref DataSet roDsViews, int iObject, ref int riRet, ref string rsUpdateGrpRows, ref string rsNewGrpLabel, ref string rsErr)
        {
            try
            {
                if (roDsViews == null || roDsViews.Tables.Count < 3) throw new ArgumentException("The view's fields and groups are missing.");
                using (GenoGroupsWindow oWindow = new GenoGroupsWindow(roTools, roDsViews, CustomizeGroupOf(roDsViews.Tables[2], iObject)))
                {
                    oWindow.ShowDialog();
                    riRet = oWindow.bChanged ? 1 : 0;
                    rsUpdateGrpRows = string.Join(",", oWindow.oRemoved);
                    rsNewGrpLabel = oWindow.sNewLabel;
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>The group kind of the view's groups (as frmCustomisedView reads them: 4 for object 3, else -1).</summary>
        private static int CustomizeGroupOf(DataTable oDtGroups, int iObject)
        {
            if (oDtGroups.Columns.Contains("CUSTOMIZE_GROUP") && oDtGroups.Rows.Count > 0 && oDtGroups.Rows[0]["CUSTOMIZE_GROUP"] != DBNull.Value)
                return Convert.ToInt32(oDtGroups.Rows[0]["CUSTOMIZE_GROUP"]);
            return iObject == 3 ? 4 : -1;
        }
    }

    /// <summary>
    /// The groups window of CustomizeGenoGroups: a list of the groups, a name, Add / Rename / Delete / Close. An empty
    /// name and a name the kind already has are refused; a basic group, the "Custom Details" group (where custom
    /// characteristics go), a group fields belong to by default and a group a saved view still uses are not deleted.
    /// </summary>
    public sealed class GenoGroupsWindow : Form
    {
        private const string CUSTOM_GROUP = "Custom Details";
        private readonly Tools oTools;
        private readonly DataSet oDsViews;
        private readonly int iCustomizeGroup;
        private readonly ListBox lstGroups = new ListBox { Name = "lstGroups", DisplayMember = "GROUP_DESCRIPTION", ValueMember = "GROUP_ID" };
        private readonly TextBox txtGroupName = new TextBox { Name = "txtGroupName" };
        internal bool bChanged;
        internal string sNewLabel = string.Empty;
        internal readonly List<string> oRemoved = new List<string>();

        internal GenoGroupsWindow(Tools roTools, DataSet roDsViews, int iGroupKind)
        {
            oTools = roTools;
            oDsViews = roDsViews;
            iCustomizeGroup = iGroupKind;
            Text = "Genealogy Groups";
            Name = "GenoGroupsWindow";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(380, 270);
            Label lblGroups = new Label { Text = "Groups:", Location = new Point(12, 12), AutoSize = true };
            lstGroups.SetBounds(12, 32, 250, 190);
            Label lblName = new Label { Text = "Group name:", Location = new Point(12, 234), AutoSize = true };
            txtGroupName.SetBounds(95, 231, 167, 22);
            Controls.AddRange(new Control[] { lblGroups, lstGroups, lblName, txtGroupName,
                NewButton("btnAdd", "&Add", 32, Add), NewButton("btnRename", "&Rename", 64, Rename),
                NewButton("btnDelete", "&Delete", 96, Delete), NewButton("btnClose", "&Close", 229, delegate { Close(); }) });
            CancelButton = (Button)Controls["btnClose"];
            lstGroups.SelectedIndexChanged += delegate
            {
                DataRowView oRow = lstGroups.SelectedItem as DataRowView;
                if (oRow != null) txtGroupName.Text = Convert.ToString(oRow["GROUP_DESCRIPTION"]);
            };
            Fill();
        }

        private Button NewButton(string sName, string sText, int iTop, EventHandler fClick)
        {
            Button btn = new Button { Name = sName, Text = sText, Bounds = new Rectangle(280, iTop, 88, 26) };
            btn.Click += fClick;
            return btn;
        }

        /// <summary>The groups of the kind from the table into the list and into the caller's groups (Tables[2]).</summary>
        private void Fill()
        {
            DataTable oDt = oTools.Query("SELECT GROUP_ID, GROUP_DESCRIPTION, CUSTOMIZE_GROUP FROM OBJECT_GENO_GROUP WHERE CUSTOMIZE_GROUP = @p0 ORDER BY GROUP_DESCRIPTION", iCustomizeGroup);
            DataTable oDtGroups = oDsViews.Tables[2];
            oDtGroups.Rows.Clear();
            foreach (DataRow oRow in oDt.Rows)
            {
                DataRow oNew = oDtGroups.NewRow();
                foreach (DataColumn oCol in oDt.Columns)
                    if (oDtGroups.Columns.Contains(oCol.ColumnName)) oNew[oCol.ColumnName] = oRow[oCol];
                oDtGroups.Rows.Add(oNew);
            }
            oDtGroups.AcceptChanges();
            lstGroups.DataSource = oDt;
            lstGroups.SelectedIndex = -1;
            txtGroupName.Text = string.Empty;
        }

        private int SelectedGroup()
        {
            DataRowView oRow = lstGroups.SelectedItem as DataRowView;
            return oRow == null ? 0 : Convert.ToInt32(oRow["GROUP_ID"]);
        }

        /// <summary>The name typed, when it may name a group (iGroupId: the group renamed, 0 for a new one); else null, told.</summary>
        private string CheckedName(int iGroupId)
        {
            string sName = txtGroupName.Text.Trim();
            if (sName.Length == 0) return Refuse("Enter the group name.");
            if (oTools.Query("SELECT 1 FROM OBJECT_GENO_GROUP WHERE CUSTOMIZE_GROUP = @p0 AND GROUP_DESCRIPTION = @p1 AND GROUP_ID <> @p2",
                iCustomizeGroup, sName, iGroupId).Rows.Count > 0)
                return Refuse("The group '" + sName + "' already exists.");
            return sName;
        }

        private string Refuse(string sText)
        {
            MessageBox.Show(this, sText, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtGroupName.Focus();
            return null;
        }

        private void Add(object sender, EventArgs e)
        {
            string sName = CheckedName(0);
            if (sName == null) return;
            oTools.Execute("INSERT INTO OBJECT_GENO_GROUP (GROUP_ID, GROUP_DESCRIPTION, CUSTOMIZE_GROUP, IS_BASIC) "
                + "SELECT COALESCE(MAX(GROUP_ID), 0) + 1, @p0, @p1, 0 FROM OBJECT_GENO_GROUP", sName, iCustomizeGroup);
            sNewLabel = sName;
            bChanged = true;
            Fill();
        }

        private void Rename(object sender, EventArgs e)
        {
            int iGroupId = SelectedGroup();
            if (iGroupId == 0) { Refuse("Select the group to rename."); return; }
            if (IsCustomGroup(iGroupId)) { Refuse("The group '" + CUSTOM_GROUP + "' keeps its name: the custom characteristics go there."); return; }
            string sName = CheckedName(iGroupId);
            if (sName == null) return;
            oTools.Execute("UPDATE OBJECT_GENO_GROUP SET GROUP_DESCRIPTION = @p0 WHERE GROUP_ID = @p1", sName, iGroupId);
            foreach (DataRow oRow in oDsViews.Tables[0].Select("GROUP_ID = " + iGroupId))
                oRow["GROUP_DESCRIPTION"] = sName;
            bChanged = true;
            Fill();
        }

        private void Delete(object sender, EventArgs e)
        {
            int iGroupId = SelectedGroup();
            if (iGroupId == 0) { Refuse("Select the group to delete."); return; }
            DataRow oGroup = oTools.Query("SELECT GROUP_DESCRIPTION, IS_BASIC FROM OBJECT_GENO_GROUP WHERE GROUP_ID = @p0", iGroupId).Rows[0];
            if (oTools.ConvertToInt(oGroup["IS_BASIC"]) == 1 || IsCustomGroup(iGroupId)
                || oTools.Query("SELECT 1 FROM OBJECT_FIELD_MSTR WHERE GROUP_ID = @p0", iGroupId).Rows.Count > 0)
            {
                Refuse("The group '" + oGroup["GROUP_DESCRIPTION"] + "' is one of the standard groups; it cannot be deleted.");
                return;
            }
            if (oTools.Query("SELECT 1 FROM OBJECT_GENO_FIELDS WHERE GROUP_ID = @p0 UNION ALL SELECT 1 FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE GROUP_ID = @p0", iGroupId).Rows.Count > 0)
            {
                Refuse("The group '" + oGroup["GROUP_DESCRIPTION"] + "' is used by saved views; move their fields to other groups first.");
                return;
            }
            if (MessageBox.Show(this, "Delete the group '" + oGroup["GROUP_DESCRIPTION"] + "'?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            oTools.Execute("DELETE FROM OBJECT_GENO_GROUP WHERE GROUP_ID = @p0", iGroupId);
            // The fields the open view put in the group go back to their own groups (the caller moves their GROUP_ID).
            foreach (DataRow oRow in oDsViews.Tables[0].Select("GROUP_ID = " + iGroupId))
            {
                DataRow[] oOwn = oDsViews.Tables[2].Select("GROUP_ID = " + oTools.ConvertToInt(oRow["GROUP_ID_ORG"]));
                if (oOwn.Length > 0) oRow["GROUP_DESCRIPTION"] = oOwn[0]["GROUP_DESCRIPTION"];
            }
            oRemoved.Add(iGroupId.ToString());
            bChanged = true;
            Fill();
        }

        private bool IsCustomGroup(int iGroupId)
        {
            return oTools.Query("SELECT 1 FROM OBJECT_GENO_GROUP WHERE GROUP_ID = @p0 AND GROUP_DESCRIPTION = @p1", iGroupId, CUSTOM_GROUP).Rows.Count > 0;
        }
    }
}

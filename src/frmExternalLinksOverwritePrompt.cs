/*
 * Dialog that splits the caller's link table into rows that may be overwritten and rows that need
 * overwriting but cannot be, and shows each set in its own grid so the user can tick which ones to
 * overwrite. The caller must set oDtLinkDetails, and optionally the checkout fields, before the
 * form loads. Load copies the filtered rows into oDtCanCopy and oDtCannotCopy. Each cell edit,
 * Select All or Deselect All writes CAN_OVER_WRITE into oDtCanCopy and merges it back into
 * oDtLinkDetails by IDOC_ID, so after OK the caller reads the choices from oDtLinkDetails.
 */
namespace Utilities
{
    using System;
    using System.Data;
    using System.Windows.Forms;

    using WSecurity;

    using Shared;
    using Tools = Shared.Tools;

    public partial class frmExternalLinksOverwritePrompt : Form
    {

        private DataTable oDtCanCopy = new DataTable();
        private DataTable oDtCannotCopy = new DataTable();
        private Tools oTools;
        /// <summary>
        /// Set by the caller before the form is shown; Load needs the columns IDOC_ID,
        /// CAN_OVER_WRITE, NEEDS_OVER_WRITE and OVER_WRITE_REASON, plus COUT_BY on the checkout
        /// path. If it is null, Load falls into its catch and the dialog returns Cancel.
        /// </summary>
        public DataTable oDtLinkDetails;
        private DocumentTools.CopyPurpose eCopyPurpose = DocumentTools.CopyPurpose.Copy;
        /// <summary>
        /// Load unticks rows with a COUT_BY value only when this is true and SpecialCopyPurpose is
        /// Checkout.
        /// </summary>
        public bool ExternalLinkCommonLocationExists = false;
        public DocumentTools.CopyPurpose SpecialCopyPurpose = DocumentTools.CopyPurpose.Copy;

        public frmExternalLinksOverwritePrompt(ref Tools roTools, DocumentTools.CopyPurpose veCopyPurpose)
        {
            InitializeComponent();

            this.oTools = roTools;
            eCopyPurpose = veCopyPurpose;
        }

        private void frmExternalLinksOverwritePrompt_Load(object sender, EventArgs e)
        {
            try
            {

                // In View mode the target location column is hidden in both grids; a VisibleIndex
                // of -1 takes a column out of view.
                if (eCopyPurpose == DocumentTools.CopyPurpose.View)
                {
                    tlcTargetPath.VisibleIndex = -1;
                    tlcTragetLocation_CanNot.VisibleIndex = -1;
                }

                oDtLinkDetails.AcceptChanges();

                // The key lets Merge update the row with the matching IDOC_ID in place instead of
                // appending a copy.
                oDtLinkDetails.PrimaryKey = new DataColumn[] { oDtLinkDetails.Columns["IDOC_ID"] };

                // ToTable copies the filtered rows, so edits land in oDtCanCopy and reach
                // oDtLinkDetails only through Merge. With flags (CAN_OVER_WRITE,
                // NEEDS_OVER_WRITE), a row with (1, any) goes to the overwrite grid, (0,1) goes to
                // the cannot grid, and (0,0) goes to neither.
                oDtLinkDetails.DefaultView.RowFilter = "(CAN_OVER_WRITE = 1)";
                oDtCanCopy = oDtLinkDetails.DefaultView.ToTable();

                oDtLinkDetails.DefaultView.RowFilter = "(NEEDS_OVER_WRITE = 1) AND (CAN_OVER_WRITE = 0)";
                oDtCannotCopy = oDtLinkDetails.DefaultView.ToTable();

                if (SpecialCopyPurpose == DocumentTools.CopyPurpose.Checkout && ExternalLinkCommonLocationExists)
                {
                    foreach (DataRow oDataRow in oDtCanCopy.Rows)
                    {
                        // A non-blank COUT_BY keeps the row in the overwrite grid but unticked,
                        // and a warning is appended to its reason.
                        if (oDataRow["COUT_BY"] != System.DBNull.Value && !oDataRow["COUT_BY"].ToString().Trim().Equals(string.Empty))
                        {
                            oDataRow["CAN_OVER_WRITE"] = 0;
                            oDataRow["OVER_WRITE_REASON"] += " This file exists and checked out, so please be careful to take a decision on overwrite";
                        }
                    }

                    // Copies the unticked flags back into oDtLinkDetails, matched by IDOC_ID.
                    oDtLinkDetails.Merge(oDtCanCopy);
                    oDtLinkDetails.AcceptChanges();
                }

                xtlOverwrite.DataSource = oDtCanCopy.DefaultView;
                xtlCannotOverwrite.DataSource = oDtCannotCopy.DefaultView;

                SortTree();

                CWEIManager oCweiManager = null;

                object oParam = null;

                oCweiManager = new CWEIManager(ref this.oTools);

                oParam = this;

                string sError = string.Empty;

                oCweiManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oParam, ref sError);

            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Setting DialogResult here lets a caller of ShowDialog see Cancel after a load
                // failure.
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits any check edit still open in the grid before the table is accepted.
                xtlOverwrite.EndCurrentEdit();

                oDtLinkDetails.AcceptChanges();

                this.DialogResult = DialogResult.OK;
            }
            catch { }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Cancel;
            }
            catch { }
        }

        private void xtlOverwrite_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            // Pushes the edited cell value into its oDtCanCopy row before that table is merged
            // back by IDOC_ID.
            xtlOverwrite.EndCurrentEdit();

            oDtLinkDetails.Merge(oDtCanCopy);

            oDtLinkDetails.AcceptChanges();
        }

        private void rchkOverwrite_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SelectOverWrite(Selection.Select);
        }

        private void btnDeselectAll_Click(object sender, EventArgs e)
        {
            SelectOverWrite(Selection.Deselect);
        }

        private void SortTree()
        {
            try
            {
                xtlOverwrite.ExpandAll();

                xtlOverwrite.ClearSorting();

                // Both grids are sorted by DOC_NO ascending, and the first node is focused only
                // when the grid has rows.
                xtlOverwrite.Columns["DOC_NO"].SortOrder = SortOrder.Ascending;

                if (xtlOverwrite.Nodes.FirstNode != null)
                {
                    xtlOverwrite.FocusedNode = null;

                    xtlOverwrite.Selection.Clear();

                    xtlOverwrite.Nodes.FirstNode.Selected = true;

                    xtlOverwrite.FocusedNode = xtlOverwrite.Nodes.FirstNode;
                }

                xtlOverwrite.Refresh();

                xtlCannotOverwrite.ExpandAll();

                xtlCannotOverwrite.ClearSorting();

                xtlCannotOverwrite.Columns["DOC_NO"].SortOrder = SortOrder.Ascending;

                if (xtlCannotOverwrite.Nodes.FirstNode != null)
                {
                    xtlCannotOverwrite.FocusedNode = null;

                    xtlCannotOverwrite.Selection.Clear();

                    xtlCannotOverwrite.Nodes.FirstNode.Selected = true;

                    xtlCannotOverwrite.FocusedNode = xtlCannotOverwrite.Nodes.FirstNode;
                }

                xtlCannotOverwrite.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// These values match the check editor's ValueChecked of 1 and ValueUnchecked of 0, so the
        /// cast writes a valid CAN_OVER_WRITE flag.
        /// </summary>
        private enum Selection
        {
            Select = 1,
            Deselect = 0
        }

        private void SelectOverWrite(Selection eSelection)
        {
            try
            {
                foreach (DataRow dr in oDtCanCopy.Rows)
                {
                    // Every row in the overwrite grid gets the same flag, and the merge and
                    // refresh keep oDtLinkDetails and the grid in step.
                    dr["CAN_OVER_WRITE"] = (int)eSelection;
                    dr.AcceptChanges();

                    oDtLinkDetails.Merge(oDtCanCopy);
                    oDtLinkDetails.AcceptChanges();

                    xtlOverwrite.RefreshDataSource();
                }
            }
            catch { }
        }
    }
}

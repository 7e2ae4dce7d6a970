using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Search
{
    /// <summary>
    /// The body every picker shares: a filter box over a grid of master rows, and OK / Cancel. In multi-select
    /// mode the grid has a check column (an int column of the table, 1 = picked); otherwise the current row is
    /// the pick. The controls are named (txtFilter, grdList, btnOK, btnCancel), so a form's users find them.
    /// </summary>
    internal class PickList
    {
        public readonly TextBox txtFilter = new TextBox { Name = "txtFilter", Dock = DockStyle.Fill };
        public readonly DataGridView grdList = new DataGridView
        {
            Name = "grdList", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false,
            AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
            RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        public readonly Button btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK };
        public readonly Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
        public readonly FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
        public DataTable oDtList;
        public string sCheckColumn;

        public PickList(Form oForm, string sTitle)
        {
            oForm.Text = sTitle;
            oForm.Size = new Size(560, 420);
            oForm.StartPosition = FormStartPosition.CenterParent;
            oForm.MinimizeBox = false;
            oForm.MaximizeBox = false;
            oForm.ShowInTaskbar = false;
            TableLayoutPanel pnlFilter = new TableLayoutPanel { Dock = DockStyle.Top, Height = 28, ColumnCount = 2 };
            pnlFilter.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            pnlFilter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            pnlFilter.Controls.Add(new Label { Text = "Filter", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            pnlFilter.Controls.Add(txtFilter, 1, 0);
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOK);
            oForm.Controls.Add(grdList);
            oForm.Controls.Add(pnlFilter);
            oForm.Controls.Add(pnlButtons);
            oForm.AcceptButton = btnOK;
            oForm.CancelButton = btnCancel;
            txtFilter.TextChanged += (s, e) => ApplyFilter();
            grdList.CellDoubleClick += (s, e) =>
            {
                if (sCheckColumn == null && e.RowIndex >= 0) btnOK.PerformClick();
            };
            // Mono shows and toggles a check box only on a bool value: the grid's check column is unbound and
            // mirrors the table's int column both ways.
            grdList.DataBindingComplete += (s, e) => ShowChecks();
            grdList.CellValueChanged += (s, e) =>
            {
                if (sCheckColumn != null && e.RowIndex >= 0 && grdList.Columns[e.ColumnIndex].Name == sCheckColumn)
                    ((DataRowView)grdList.Rows[e.RowIndex].DataBoundItem).Row[sCheckColumn] = true.Equals(grdList.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) ? 1 : 0;
            };
        }

        /// <summary>
        /// Shows the rows of oDt. bMulti adds the int check column sCheck (kept in the table), ticked on the rows
        /// whose sKeyColumn value is in saPicked; in single mode the first such row is made current.
        /// Columns named in saHidden are not shown.
        /// </summary>
        public void Bind(DataTable oDt, bool bMulti, string sCheck, string sKeyColumn, IEnumerable<string> saPicked, params string[] saHidden)
        {
            oDtList = oDt;
            sCheckColumn = bMulti ? sCheck : null;
            HashSet<string> oPicked = new HashSet<string>((saPicked ?? new string[0]).Select(s => s.Trim()).Where(s => s.Length > 0), StringComparer.OrdinalIgnoreCase);
            if (bMulti)
            {
                if (!oDt.Columns.Contains(sCheck)) oDt.Columns.Add(sCheck, typeof(int));
                foreach (DataRow oRow in oDt.Rows)
                    oRow[sCheck] = sKeyColumn != null && oPicked.Contains(Convert.ToString(oRow[sKeyColumn]).Trim()) ? 1 : 0;
                oDt.AcceptChanges();
            }
            grdList.Columns.Clear();
            foreach (DataColumn oCol in oDt.Columns)
            {
                if (saHidden.Contains(oCol.ColumnName, StringComparer.OrdinalIgnoreCase)) continue;
                DataGridViewColumn oGridCol;
                if (bMulti && oCol.ColumnName == sCheck)
                {
                    oGridCol = new DataGridViewCheckBoxColumn { HeaderText = "", FillWeight = 20 };
                    oGridCol.DisplayIndex = 0;
                }
                else
                {
                    oGridCol = new DataGridViewTextBoxColumn { HeaderText = oCol.Caption, ReadOnly = true };
                }
                oGridCol.Name = oCol.ColumnName;
                oGridCol.DataPropertyName = bMulti && oCol.ColumnName == sCheck ? null : oCol.ColumnName;
                grdList.Columns.Add(oGridCol);
            }
            if (bMulti) grdList.Columns[sCheck].DisplayIndex = 0;
            grdList.DataSource = new DataView(oDt);
            ShowChecks();
            if (!bMulti && sKeyColumn != null && oPicked.Count > 0)
            {
                foreach (DataGridViewRow oRow in grdList.Rows)
                {
                    if (oPicked.Contains(Convert.ToString(((DataRowView)oRow.DataBoundItem)[sKeyColumn]).Trim()))
                    {
                        grdList.CurrentCell = oRow.Cells[FirstVisibleColumn()];
                        break;
                    }
                }
            }
        }

        private void ShowChecks()
        {
            if (sCheckColumn != null) foreach (DataGridViewRow oRow in grdList.Rows)
                oRow.Cells[sCheckColumn].Value = Convert.ToString(((DataRowView)oRow.DataBoundItem)[sCheckColumn]) == "1";
        }

        private int FirstVisibleColumn()
        {
            foreach (DataGridViewColumn oCol in grdList.Columns) if (oCol.Visible) return oCol.Index;
            return 0;
        }

        /// <summary>Shows only the rows where some shown column contains the filter text.</summary>
        private void ApplyFilter()
        {
            DataView oView = grdList.DataSource as DataView;
            if (oView == null) return;
            string sText = txtFilter.Text.Trim().Replace("'", "''").Replace("[", "\u0001").Replace("]", "[]]")
                .Replace("\u0001", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            List<string> saParts = new List<string>();
            foreach (DataGridViewColumn oCol in grdList.Columns)
                if (oCol.Name != sCheckColumn)
                    saParts.Add("CONVERT([" + oCol.DataPropertyName + "], 'System.String') LIKE '%" + sText + "%'");
            oView.RowFilter = sText.Length == 0 || saParts.Count == 0 ? string.Empty : string.Join(" OR ", saParts);
            ShowChecks();
        }

        /// <summary>
        /// The picked rows, as a copy of the table: the ticked rows (filtered out or not) in multi-select mode,
        /// else the current row. A table with no rows when nothing is picked.
        /// </summary>
        public DataTable Picked()
        {
            grdList.EndEdit();
            BindingManagerBase oManager = grdList.BindingContext == null || grdList.DataSource == null ? null : grdList.BindingContext[grdList.DataSource];
            if (oManager != null) oManager.EndCurrentEdit();
            DataTable oDt = oDtList.Clone();
            if (sCheckColumn != null)
            {
                foreach (DataRow oRow in oDtList.Rows)
                    if (oRow.RowState != DataRowState.Deleted && Convert.ToString(oRow[sCheckColumn]) == "1") oDt.ImportRow(oRow);
            }
            else if (grdList.CurrentRow != null && grdList.CurrentRow.DataBoundItem is DataRowView)
            {
                oDt.ImportRow(((DataRowView)grdList.CurrentRow.DataBoundItem).Row);
            }
            oDt.AcceptChanges();
            return oDt;
        }

        /// <summary>Splits a comma list ("12,40") into its items.</summary>
        public static string[] Split(string sList, string sSeparator = ",")
        {
            return string.IsNullOrEmpty(sList) ? new string[0] : sList.Split(new[] { sSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>
    /// A picker dialog on the PickList body: Fill binds the rows to pick from as the form loads; an error there is
    /// shown and logged under "&lt;form&gt;_Load" and the form's namespace.
    /// </summary>
    public abstract class PickForm : Form
    {
        protected Tools oTools;
        private protected readonly PickList oList;

        private protected PickForm(Tools roTools, string sTitle)
        {
            oTools = roTools;
            oList = new PickList(this, sTitle);
            Load += PickForm_Load;
        }

        private protected abstract void Fill();

        private void PickForm_Load(object sender, EventArgs e)
        {
            try
            {
                Fill();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                oTools.ErrorLog(ex.ToString(), ex.Message, GetType().Name + "_Load", Name, GetType().Namespace);
            }
        }
    }

    /// <summary>The picker CommomSearch opens for a master list.</summary>
    internal class frmSearchList : Form
    {
        public readonly PickList oList;

        public frmSearchList(string sTitle)
        {
            oList = new PickList(this, sTitle);
        }
    }
}

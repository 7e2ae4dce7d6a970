// Not DevExpress types: what the grid and tree list stand-ins (GridControl with its GridView, TreeList) share: the
// Windows Forms DataGridView they draw their rows in, and what a column of theirs is shown with.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    internal static class InnerGrid
    {
        /// <summary>Makes the grid fill its owner, read-only, selecting whole rows; the owner adds and drives it.</summary>
        public static void Setup(DataGridView dgv)
        {
            dgv.Dock = DockStyle.Fill;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.AllowUserToResizeRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.BackgroundColor = SystemColors.Window;
        }

        /// <summary>Shows a column (oColumn, kept in the shown column's Tag): a check box where it edits with one, else text.</summary>
        public static void AddColumn(DataGridView dgv, object oColumn, bool bCheck, string sCaption, int iWidth)
        {
            DataGridViewColumn oDisplay = bCheck ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
            oDisplay.HeaderText = sCaption;
            oDisplay.Width = Math.Max(iWidth, 5);
            oDisplay.FillWeight = Math.Max(iWidth, 5);
            oDisplay.SortMode = DataGridViewColumnSortMode.NotSortable;
            oDisplay.Tag = oColumn;
            dgv.Columns.Add(oDisplay);
        }

        /// <summary>Takes the view's options, then shows one row for each item (where there are columns), filled by fFill.</summary>
        public static void Fill<T>(DataGridView dgv, bool bMultiSelect, bool bHeaders, bool bIndicator, bool bAutoWidth, IEnumerable<T> items,
            Action<DataGridViewRow, T> fFill)
        {
            dgv.MultiSelect = bMultiSelect;
            dgv.ColumnHeadersVisible = bHeaders;
            dgv.RowHeadersVisible = bIndicator;
            dgv.AutoSizeColumnsMode = bAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            dgv.Rows.Clear();
            if (dgv.Columns.Count == 0) return;
            foreach (T oItem in items)
            {
                DataGridViewRow oRow = new DataGridViewRow();
                oRow.CreateCells(dgv);
                fFill(oRow, oItem);
                dgv.Rows.Add(oRow);
            }
        }
    }

    /// <summary>
    /// A column of a grid view or tree list (GridColumn, TreeListColumn): the caption, field, width, place among the
    /// shown columns and editor it is shown with; a change lays its owner out again.
    /// </summary>
    public abstract class ShownColumn : Component
    {
        private string sCaption = string.Empty;
        private string sFieldName = string.Empty;
        private int iVisibleIndex = -1;
        private int iWidth = 75;
        private RepositoryItem oColumnEdit;

        public string Name { get; set; }

        public string Caption
        {
            get { return sCaption; }
            set { sCaption = value ?? string.Empty; Changed(); }
        }

        public string FieldName
        {
            get { return sFieldName; }
            set { sFieldName = value ?? string.Empty; Changed(); }
        }

        public int Width
        {
            get { return iWidth; }
            set { iWidth = value; Changed(); }
        }

        /// <summary>Position among the shown columns; -1 hides the column.</summary>
        public int VisibleIndex
        {
            get { return iVisibleIndex; }
            set { iVisibleIndex = value < 0 ? -1 : value; Changed(); }
        }

        public bool Visible
        {
            get { return iVisibleIndex >= 0; }
            set
            {
                if (value == Visible) return;
                VisibleIndex = value ? ShownCount() : -1;
            }
        }

        public RepositoryItem ColumnEdit
        {
            get { return oColumnEdit; }
            set { oColumnEdit = value; Changed(); }
        }

        /// <summary>How many of the owner's columns are shown (0 without an owner).</summary>
        internal abstract int ShownCount();

        /// <summary>Lays the owner out again.</summary>
        internal abstract void Changed();
    }
}

// Stands in for DevExpress.XtraGrid.Columns.GridColumn (with its collection, options, sort info and filter info)
// as the first commit's files use it. A column shows one field of the view's data source; changing what it
// shows (caption, visibility, order, editor, sorting, grouping) lays the view out again.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// Like is the only condition in this stub; the DevExpress enum has further conditions such as
    /// Equals and Contains.
    /// </summary>
    public enum AutoFilterCondition { Like }

    public enum FixedStyle { Left, Right }

    public class OptionsColumn
    {
        /// <summary>
        /// AllowMove, AllowShowHide, AllowSize and ShowInCustomizationForm start false in this
        /// stub; in DevExpress they start true.
        /// </summary>
        internal OptionsColumn() { AllowEdit = true; AllowFocus = true; }
        public bool AllowEdit { get; set; }
        public bool AllowFocus { get; set; }
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowGroup { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowShowHide { get; set; }
        public bool AllowSize { get; set; }
        public bool FixedWidth { get; set; }
        public bool ShowInCustomizationForm { get; set; }
    }

    public class OptionsColumnFilter
    {
        /// <summary>
        /// Both filter options start false in this stub; DevExpress columns start with filtering
        /// allowed.
        /// </summary>
        public bool AllowAutoFilter { get; set; }
        public bool AllowFilter { get; set; }
        public AutoFilterCondition AutoFilterCondition { get; set; }
    }

    /// <summary>The filter set on a column.</summary>
    public class ColumnFilterInfo
    {
    }

    public class GridColumn : ShownColumn
    {
        private readonly OptionsColumn oOptionsColumn = new OptionsColumn();
        private readonly OptionsColumnFilter oOptionsFilter = new OptionsColumnFilter();
        private readonly AppearanceObject oAppearanceCell = new AppearanceObject();
        private readonly AppearanceObject oAppearanceHeader = new AppearanceObject();
        private readonly FormatInfo oDisplayFormat = new FormatInfo();
        private int iGroupIndex = -1;
        private ColumnSortOrder eSortOrder;

        public GridColumn() { FilterInfo = new ColumnFilterInfo(); }

        /// <summary>The view the column belongs to.</summary>
        internal ColumnView View { get; set; }

        public object Tag { get; set; }
        public string FieldNameSortGroup { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        /// <summary>
        /// With no None member, a new column's Fixed is Left in this stub, while a DevExpress
        /// column starts at FixedStyle.None.
        /// </summary>
        public FixedStyle Fixed { get; set; }
        public OptionsColumn OptionsColumn { get { return oOptionsColumn; } }
        public OptionsColumnFilter OptionsFilter { get { return oOptionsFilter; } }
        public AppearanceObject AppearanceCell { get { return oAppearanceCell; } }
        public AppearanceObject AppearanceHeader { get { return oAppearanceHeader; } }
        public FormatInfo DisplayFormat { get { return oDisplayFormat; } }
        public ColumnFilterInfo FilterInfo { get; set; }

        public ColumnSortOrder SortOrder
        {
            get { return eSortOrder; }
            set { eSortOrder = value; if (View != null) View.DataChanged(); }
        }

        /// <summary>Position among the grouping columns; -1: the rows are not grouped by this column.</summary>
        public int GroupIndex
        {
            get { return iGroupIndex; }
            set
            {
                iGroupIndex = value < 0 ? -1 : value;
                if (iGroupIndex >= 0 && eSortOrder == ColumnSortOrder.None) eSortOrder = ColumnSortOrder.Ascending;
                Changed();
            }
        }

        internal string DisplayCaption
        {
            get { return Caption.Length > 0 ? Caption : FieldName; }
        }

        internal override int ShownCount()
        {
            return View == null ? 0 : View.VisibleColumnCount();
        }

        internal override void Changed()
        {
            if (View != null) View.LayoutChanged();
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly ColumnView oView;

        internal GridColumnCollection(ColumnView view) { oView = view; }

        /// <summary>The column showing the field, or null.</summary>
        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (GridColumn oColumn in this)
                    if (oColumn.FieldName == fieldName) return oColumn;
                return null;
            }
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn oColumn in columns) Add(oColumn);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.View = oView;
            base.InsertItem(index, item);
            oView.LayoutChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            oView.LayoutChanged();
        }

        protected override void ClearItems()
        {
            foreach (GridColumn oColumn in this) oColumn.View = null;
            base.ClearItems();
            oView.LayoutChanged();
        }
    }

    /// <summary>Sorts the view by a column; the first GroupCount entries group it.</summary>
    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        internal GridColumn Column { get; private set; }
        internal ColumnSortOrder SortOrder { get; private set; }
    }

    public class GridColumnSortInfoCollection
    {
        private readonly ColumnView oView;
        private readonly List<GridColumnSortInfo> lstItems = new List<GridColumnSortInfo>();

        internal GridColumnSortInfoCollection(ColumnView view) { oView = view; }

        internal List<GridColumnSortInfo> Items { get { return lstItems; } }

        public void AddRange(GridColumnSortInfo[] sortInfos)
        {
            lstItems.AddRange(sortInfos);
            oView.ApplySortInfo();
        }
    }
}

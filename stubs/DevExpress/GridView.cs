// Stands in for DevExpress.XtraGrid.Views.Base.BaseView / ColumnView and DevExpress.XtraGrid.Views.Grid.GridView
// (with their options, event args and GridHitInfo) as the first commit's files use them.
// The view shows the rows of its grid's data source in its visible columns. Row handles 0..DataRowCount-1 are
// the data rows in the view's current order (the data source's own order and filter, then the view's sorting,
// grouping and ActiveFilterString); group rows have the handles -1, -2, ... in the order they are shown.
// The view keeps the focused row and the selected rows, opens the column's repository editor in a clicked cell
// (its events reach the repository item's handlers, with the editor as sender) and posts the edited value back
// to the data row, raising the events the dialogs handle.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// Row handles are built in one pass: the view reads its DataView, drops rows that fail the
    /// filter, orders the rest by grouping columns and then by sorted columns, builds the group
    /// rows over that order, and fills the inner DataGridView from the display list. The bSync flag
    /// is set while the view moves the inner grid's current cell or selection itself, so
    /// OnCurrentCellChanged and OnGridSelectionChanged ignore those changes and react only to the
    /// user. BeginInit, BeginDataUpdate and BeginSort raise iLock, and layout or row rebuilds asked
    /// for meanwhile only set bPending. The End call that brings iLock back to zero runs
    /// LayoutChanged once for all of them. A ListChanged for one edited item redraws just that row,
    /// but only when the view has no groups, filter or sorting; any other change rebuilds every
    /// row.
    /// </summary>
    public enum ScrollVisibility { Always }

    public enum ShowButtonModeEnum { ShowAlways }

    public enum ShowFilterPanelMode { Never, ShowAlways }

    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }

        public abstract int SelectedRowsCount { get; }
        public abstract DataRow GetDataRow(int rowHandle);
        public abstract int[] GetSelectedRows();
        public abstract bool PostEditor();

        public abstract void BeginInit();
        public abstract void EndInit();

        internal abstract void Attach(GridControl grid);
        internal abstract void Detach();
        internal abstract void SetDataSource(object source);
    }

    public abstract class ColumnView : BaseView
    {

        internal abstract void LayoutChanged();
        internal abstract void DataChanged();
        internal abstract void ApplySortInfo();
        internal abstract int VisibleColumnCount();
    }

    /// <summary>
    /// Carries only the new focused row handle, unlike DevExpress, whose FocusedRowChangedEventArgs
    /// also gives PrevFocusedRowHandle.
    /// </summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
        internal FocusedRowChangedEventArgs(int focusedRowHandle) { FocusedRowHandle = focusedRowHandle; }
        public int FocusedRowHandle { get; private set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>
    /// Carries no columns, unlike DevExpress, whose FocusedColumnChangedEventArgs gives
    /// FocusedColumn and PrevFocusedColumn; a handler here has to read the focused column from the
    /// view.
    /// </summary>
    public class FocusedColumnChangedEventArgs : EventArgs
    {
        internal FocusedColumnChangedEventArgs() { }
    }

    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    /// <summary>
    /// Has no RowHandle, unlike DevExpress's CellValueChangedEventArgs, which tells the handler
    /// which row changed.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        internal CellValueChangedEventArgs(GridColumn column, object value)
        {
            Column = column; Value = value;
        }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsView
    {
        internal GridOptionsView() { ShowColumnHeaders = true; ShowIndicator = true; ColumnAutoWidth = true; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ColumnAutoWidth { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowGroupExpandCollapseButtons { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    public class GridOptionsBehavior
    {
        internal GridOptionsBehavior() { Editable = true; }
        public bool Editable { get; set; }
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; }
        public bool UseIndicatorForSelection { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; }
        public bool AllowFilter { get; set; }
        public bool AllowGroup { get; set; }
    }

    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; }
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; }
        public bool EnableFooterMenu { get; set; }
        public bool EnableGroupPanelMenu { get; set; }
        public bool ShowGroupSortSummaryItems { get; set; }
    }

    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
        public bool UseTabKey { get; set; }
    }

    public class GridViewAppearances
    {
        private readonly AppearanceObject oGroupRow = new AppearanceObject();
        private readonly AppearanceObject oRow = new AppearanceObject();
        private readonly AppearanceObject oHeaderPanel = new AppearanceObject();
        public AppearanceObject GroupRow { get { return oGroupRow; } }
        public AppearanceObject Row { get { return oRow; } }
        public AppearanceObject HeaderPanel { get { return oHeaderPanel; } }
    }

    public class InitNewRowEventArgs : EventArgs
    {
        internal InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        internal CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle; Column = column; RepositoryItem = repositoryItem;
        }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        private readonly AppearanceObject oAppearance = new AppearanceObject();
        internal RowStyleEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
        public AppearanceObject Appearance { get { return oAppearance; } }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    /// <summary>The parts of a header a custom draw handler may clear before the default drawing.</summary>
    public class HeaderObjectInfoArgs
    {
        private readonly List<object> lstInnerElements = new List<object>();
        public List<object> InnerElements { get { return lstInnerElements; } }
    }

    /// <summary>Draws a column header the default way.</summary>
    public class HeaderObjectPainter
    {
        private readonly DataGridViewCellPaintingEventArgs oPaint;
        internal HeaderObjectPainter(DataGridViewCellPaintingEventArgs paint) { oPaint = paint; }
        /// <summary>
        /// Ignores info, so clearing InnerElements in a handler changes nothing, and paints every
        /// part of the cell; DevExpress draws the header from the info args it is given.
        /// </summary>
        public void DrawObject(HeaderObjectInfoArgs info) { oPaint.Paint(oPaint.ClipBounds, DataGridViewPaintParts.All); }
    }

    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        private readonly AppearanceObject oAppearance = new AppearanceObject();
        private readonly HeaderObjectInfoArgs oInfo = new HeaderObjectInfoArgs();

        internal ColumnHeaderCustomDrawEventArgs(GridColumn column, DataGridViewCellPaintingEventArgs paint)
        {
            Column = column;
            Graphics = paint.Graphics;
            Bounds = paint.CellBounds;
            Painter = new HeaderObjectPainter(paint);
        }
        public GridColumn Column { get; private set; }
        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get { return oAppearance; } }
        public HeaderObjectInfoArgs Info { get { return oInfo; } }
        public HeaderObjectPainter Painter { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class GridView : ColumnView
    {
        private const int InvalidRowHandle = int.MinValue;

        /// <summary>A group row: the rows (or sub-groups) whose grouping column holds one value.</summary>
        private class GroupRow
        {
            public int Handle;
            public GridColumn Column;
            public object Value;
            public string Key;
            public int DataRowCount;
            public readonly List<int> Children = new List<int>();
        }

        private readonly GridColumnCollection oColumns;
        private readonly GridColumnSortInfoCollection oSortInfo;
        private readonly GridOptionsView oOptionsView = new GridOptionsView();
        private readonly GridOptionsBehavior oOptionsBehavior = new GridOptionsBehavior();
        private readonly GridOptionsSelection oOptionsSelection = new GridOptionsSelection();
        private readonly GridOptionsCustomization oOptionsCustomization = new GridOptionsCustomization();
        private readonly GridOptionsFilter oOptionsFilter = new GridOptionsFilter();
        private readonly GridOptionsMenu oOptionsMenu = new GridOptionsMenu();
        private readonly GridOptionsNavigation oOptionsNavigation = new GridOptionsNavigation();
        private readonly GridViewAppearances oAppearance = new GridViewAppearances();
        private readonly RepositoryItemTextEdit oDefaultEdit = new RepositoryItemTextEdit();

        private GridControl oGrid;
        private DataView dvSource;
        private string sFilter = string.Empty;
        private int iGroupCount;

        private readonly List<DataRow> lstRows = new List<DataRow>();
        private readonly List<int> lstSourceIndex = new List<int>();
        private readonly List<int> lstDisplay = new List<int>();
        private readonly Dictionary<int, GroupRow> dicGroups = new Dictionary<int, GroupRow>();
        private readonly List<int> lstTopLevel = new List<int>();
        private readonly HashSet<string> hsExpanded = new HashSet<string>();
        private readonly HashSet<DataRow> hsSelected = new HashSet<DataRow>();

        private int iFocused = InvalidRowHandle;
        private GridColumn oFocusedColumn;
        private BaseEdit oActiveEditor;
        private int iEditHandle;
        private GridColumn oEditColumn;
        private int iLock;
        private bool bPending;
        private bool bSync;

        public GridView()
        {
            oColumns = new GridColumnCollection(this);
            oSortInfo = new GridColumnSortInfoCollection(this);
            GroupFormat = "{0}: [#image]{1} {2}";
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CellValueChangedEventHandler CellValueChanged;
        public event SelectionChangedEventHandler SelectionChanged;
        public event InitNewRowEventHandler InitNewRow;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event RowStyleEventHandler RowStyle;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseUp;

        public GridColumnCollection Columns { get { return oColumns; } }
        public GridColumnSortInfoCollection SortInfo { get { return oSortInfo; } }
        public GridOptionsView OptionsView { get { return oOptionsView; } }
        public GridOptionsBehavior OptionsBehavior { get { return oOptionsBehavior; } }
        public GridOptionsSelection OptionsSelection { get { return oOptionsSelection; } }
        public GridOptionsCustomization OptionsCustomization { get { return oOptionsCustomization; } }
        public GridOptionsFilter OptionsFilter { get { return oOptionsFilter; } }
        public GridOptionsMenu OptionsMenu { get { return oOptionsMenu; } }
        public GridOptionsNavigation OptionsNavigation { get { return oOptionsNavigation; } }
        public GridViewAppearances Appearance { get { return oAppearance; } }
        public string GroupFormat { get; set; }
        public int DetailHeight { get; set; }
        public Rectangle CustomizationFormBounds { get; set; }
        public ScrollVisibility VertScrollVisibility { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }

        /// <summary>The data source's rows the view shows (a DataView).</summary>
        public object DataSource { get { return dvSource; } }

        /// <summary>The editor open in a cell, or null.</summary>
        public BaseEdit ActiveEditor { get { return oActiveEditor; } }

        public int DataRowCount { get { return lstRows.Count; } }

        /// <summary>Rows shown: data rows, or with grouping the group rows and the rows of expanded groups.</summary>
        public int RowCount { get { return dicGroups.Count > 0 ? lstDisplay.Count : lstRows.Count; } }

        public bool IsEmpty { get { return RowCount == 0; } }

        public override int SelectedRowsCount { get { return GetSelectedRows().Length; } }

        /// <summary>The first GroupCount entries of SortInfo group the rows.</summary>
        public int GroupCount
        {
            get { return oColumns.Count(c => c.GroupIndex >= 0); }
            set { iGroupCount = value; ApplySortInfo(); }
        }

        public string ActiveFilterString
        {
            get { return sFilter; }
            set { sFilter = value ?? string.Empty; DataChanged(); }
        }

        public int FocusedRowHandle
        {
            get { return iFocused; }
            set { SetFocusedRow(value, true); }
        }

        #region Data access

        public override DataRow GetDataRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < lstRows.Count ? lstRows[rowHandle] : null;
        }

        internal object GetRowCellValue(int rowHandle, GridColumn column)
        {
            if (column == null) return null;
            GroupRow oGroup;
            if (dicGroups.TryGetValue(rowHandle, out oGroup)) return oGroup.Column == column ? oGroup.Value : null;
            return GetRowCellValue(rowHandle, column.FieldName);
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            DataRow oRow = GetDataRow(rowHandle);
            if (oRow == null || fieldName == null || !oRow.Table.Columns.Contains(fieldName)) return null;
            return oRow.RowState == DataRowState.Deleted ? null : oRow[fieldName];
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            if (column == null) return string.Empty;
            // A cell shows its value through the editor CustomRowCellEdit gives it, as it edits through it.
            CustomRowCellEditEventArgs e = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            if (CustomRowCellEdit != null) CustomRowCellEdit(this, e);
            RepositoryItem oItem = e.RepositoryItem ?? oDefaultEdit;
            return oItem.GetDisplayText(GetRowCellValue(rowHandle, column));
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (column != null) SetRowCellValue(rowHandle, column, column.FieldName, value);
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            SetRowCellValue(rowHandle, oColumns[fieldName], fieldName, value);
        }

        private void SetRowCellValue(int rowHandle, GridColumn column, string fieldName, object value)
        {
            DataRow oRow = GetDataRow(rowHandle);
            if (oRow == null || !oRow.Table.Columns.Contains(fieldName)) return;
            oRow[fieldName] = value ?? DBNull.Value;
            if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(column, value));
        }

        public void SetFocusedRowCellValue(GridColumn column, object value)
        {
            SetRowCellValue(iFocused, column, value);
        }

        public void SetFocusedRowCellValue(string fieldName, object value)
        {
            SetRowCellValue(iFocused, fieldName, value);
        }

        /// <summary>The handle of the row at the given index of the data source, or InvalidRowHandle.</summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            int iHandle = lstSourceIndex.IndexOf(dataSourceIndex);
            return iHandle >= 0 ? iHandle : InvalidRowHandle;
        }

        /// <summary>The visible index after the given one, or InvalidRowHandle past the last row.</summary>
        public int GetNextVisibleRow(int rowVisibleIndex)
        {
            return rowVisibleIndex >= 0 && rowVisibleIndex + 1 < lstDisplay.Count ? rowVisibleIndex + 1 : InvalidRowHandle;
        }

        public int GetPrevVisibleRow(int rowVisibleIndex)
        {
            return rowVisibleIndex > 0 && rowVisibleIndex <= lstDisplay.Count ? rowVisibleIndex - 1 : InvalidRowHandle;
        }

        public void MoveNext()
        {
            int i = lstDisplay.IndexOf(iFocused);
            if (i >= 0 && i + 1 < lstDisplay.Count) FocusedRowHandle = lstDisplay[i + 1];
        }

        public void MovePrev()
        {
            int i = lstDisplay.IndexOf(iFocused);
            if (i > 0) FocusedRowHandle = lstDisplay[i - 1];
        }

        public void AddNewRow()
        {
            if (dvSource == null) return;
            CloseEditor();
            DataRow oRow = dvSource.Table.NewRow();
            // Unlike DevExpress, where the new row sits under the new-item row handle until it is
            // ended, the row goes straight into the table here, and focus and InitNewRow get its
            // ordinary data row handle (or nothing happens if the rebuild did not show it).
            dvSource.Table.Rows.Add(oRow);
            int iHandle = lstRows.IndexOf(oRow);
            if (iHandle < 0) return;
            FocusedRowHandle = iHandle;
            if (InitNewRow != null) InitNewRow(this, new InitNewRowEventArgs(iHandle));
        }

        public void DeleteSelectedRows()
        {
            CloseEditor();
            foreach (int iHandle in GetSelectedRows())
            {
                DataRow oRow = GetDataRow(iHandle);
                if (oRow != null) oRow.Delete();
            }
        }

        public void RefreshData() { DataChanged(); }

        public void RefreshRow(int rowHandle)
        {
            int i = lstDisplay.IndexOf(rowHandle);
            if (oGrid != null && i >= 0 && i < oGrid.Grid.Rows.Count) FillRow(oGrid.Grid.Rows[i], rowHandle);
        }

        public void UpdateCurrentRow() { PostEditor(); }

        public void BeginDataUpdate() { iLock++; }
        public void EndDataUpdate() { EndLock(); }
        public void BeginSort() { iLock++; }
        public void EndSort() { EndLock(); }
        public override void BeginInit() { iLock++; }
        public override void EndInit() { EndLock(); }

        private void EndLock()
        {
            if (iLock > 0) iLock--;
            if (iLock == 0 && bPending) LayoutChanged();
        }

        public bool Focus()
        {
            return oGrid != null && oGrid.Focus();
        }

        #endregion

        #region Selection

        public override int[] GetSelectedRows()
        {
            if (!oOptionsSelection.MultiSelect)
                return GetDataRow(iFocused) != null || dicGroups.ContainsKey(iFocused) ? new[] { iFocused } : new int[0];
            List<int> lstHandles = new List<int>();
            for (int i = 0; i < lstRows.Count; i++)
                if (hsSelected.Contains(lstRows[i])) lstHandles.Add(i);
            return lstHandles.ToArray();
        }

        /// <summary>Adds the row to the selection (multiple selection only).</summary>
        public void SelectRow(int rowHandle)
        {
            DataRow oRow = GetDataRow(rowHandle);
            if (!oOptionsSelection.MultiSelect || oRow == null || !hsSelected.Add(oRow)) return;
            SyncGrid();
            RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs());
        }

        private void SetFocusedRow(int iHandle, bool bSelect)
        {
            if (iHandle >= lstRows.Count) iHandle = lstRows.Count - 1;
            if (iHandle < 0 && !dicGroups.ContainsKey(iHandle)) iHandle = lstRows.Count > 0 ? iFocused : InvalidRowHandle;
            if (iHandle == iFocused) return;
            CloseEditor();
            int iPrev = iFocused;
            iFocused = iHandle;
            bool bSelectionChanged = false;
            if (bSelect)
            {
                bSelectionChanged = hsSelected.Count > 0;
                hsSelected.Clear();
                DataRow oRow = GetDataRow(iHandle);
                if (oRow != null) bSelectionChanged = hsSelected.Add(oRow) || bSelectionChanged;
            }
            if (!lstDisplay.Contains(iHandle) && ExpandParents(iHandle)) RebuildRows();
            else SyncGrid();
            if (FocusedRowChanged != null) FocusedRowChanged(this, new FocusedRowChangedEventArgs(iFocused));
            if (bSelectionChanged && oOptionsSelection.MultiSelect) RaiseSelectionChanged();
        }

        #endregion

        #region Groups

        public bool IsGroupRow(int rowHandle) { return dicGroups.ContainsKey(rowHandle); }

        public int GetChildRowCount(int rowHandle)
        {
            GroupRow oGroup;
            return dicGroups.TryGetValue(rowHandle, out oGroup) ? oGroup.Children.Count : 0;
        }

        public int GetChildRowHandle(int rowHandle, int childIndex)
        {
            GroupRow oGroup;
            if (!dicGroups.TryGetValue(rowHandle, out oGroup) || childIndex < 0 || childIndex >= oGroup.Children.Count) return InvalidRowHandle;
            return oGroup.Children[childIndex];
        }

        public void ExpandGroupRow(int rowHandle)
        {
            GroupRow oGroup;
            if (dicGroups.TryGetValue(rowHandle, out oGroup) && hsExpanded.Add(oGroup.Key)) RebuildRows();
        }

        public void ExpandAllGroups()
        {
            foreach (GroupRow oGroup in dicGroups.Values) hsExpanded.Add(oGroup.Key);
            RebuildRows();
        }

        public void CollapseAllGroups()
        {
            hsExpanded.Clear();
            RebuildRows();
        }

        private bool ExpandParents(int iHandle)
        {
            bool bChanged = false;
            foreach (GroupRow oGroup in dicGroups.Values)
                if (oGroup.Children.Contains(iHandle))
                {
                    bChanged |= hsExpanded.Add(oGroup.Key);
                    bChanged |= ExpandParents(oGroup.Handle);
                }
            return bChanged;
        }

        #endregion

        #region Editing

        /// <summary>Opens the cell's editor on the focused row, when the view and the column allow editing.</summary>
        private void ShowEditor(GridColumn oColumn)
        {
            CloseEditor();
            if (oGrid == null || GetDataRow(iFocused) == null || oColumn == null) return;
            if (!oOptionsBehavior.Editable || !oColumn.OptionsColumn.AllowEdit) return;
            CustomRowCellEditEventArgs e = new CustomRowCellEditEventArgs(iFocused, oColumn, oColumn.ColumnEdit);
            if (CustomRowCellEdit != null) CustomRowCellEdit(this, e);
            RepositoryItem oItem = e.RepositoryItem ?? oDefaultEdit;
            bool bReadOnly = oOptionsBehavior.ReadOnly || oColumn.OptionsColumn.ReadOnly || oItem.ReadOnly;

            DataGridView dgv = oGrid.Grid;
            // Mono makes the form's BindingContext when it is first asked for (by the editor joining the grid below);
            // the grid then binds again and moves its current cell, which would close the editor. Ask for it first.
            DataGridViewCell oCurrent = dgv.CurrentCell;
            bSync = true;
            try
            {
                if (dgv.BindingContext != null && oCurrent != null && dgv.CurrentCell != oCurrent) dgv.CurrentCell = oCurrent;
            }
            finally
            {
                bSync = false;
            }
            int iRow = lstDisplay.IndexOf(iFocused);
            int iCol = DisplayColumnIndex(oColumn);
            if (iRow < 0 || iCol < 0) return;
            BaseEdit oEditor = oItem.CreateEditor();
            oEditor.Load(oItem, GetRowCellValue(iFocused, oColumn), bReadOnly);
            iEditHandle = iFocused;
            oEditColumn = oColumn;
            oActiveEditor = oEditor;
            oEditor.UserChanged += delegate
            {
                if (CellValueChanging != null) CellValueChanging(this, new CellValueChangedEventArgs(oEditColumn, oEditor.EditValue));
            };
            oEditor.Leave += delegate
            {
                if (oActiveEditor != oEditor) return;
                PostEditor();
                if (dgv.IsHandleCreated) dgv.BeginInvoke(new MethodInvoker(delegate { if (oActiveEditor == oEditor && !oEditor.ContainsFocus) HideEditor(); }));
            };
            oEditor.Bounds = dgv.GetCellDisplayRectangle(iCol, iRow, false);
            dgv.Controls.Add(oEditor);
            oEditor.Focus();
            CheckEdit oCheck = oEditor as CheckEdit;
            if (oCheck != null) oCheck.Toggle();
        }

        /// <summary>Writes the editor's value to the data row, if the user changed it.</summary>
        public override bool PostEditor()
        {
            BaseEdit oEditor = oActiveEditor;
            if (oEditor == null || !oEditor.Modified) return true;
            DataRow oRow = GetDataRow(iEditHandle);
            if (oRow == null || !oRow.Table.Columns.Contains(oEditColumn.FieldName)) return false;
            object value = oEditor.EditValue;
            Type oType = oRow.Table.Columns[oEditColumn.FieldName].DataType;
            try
            {
                if (value is string && oType != typeof(string))
                    value = ((string)value).Length == 0 ? null : Convert.ChangeType(value, oType);
            }
            catch (Exception)
            {
                return false;
            }
            oEditor.Modified = false;
            SetRowCellValue(iEditHandle, oEditColumn, value);
            return true;
        }

        /// <summary>Reads the cell's value into the open editor again.</summary>
        public void RefreshEditor(bool updateEditorValue)
        {
            if (oActiveEditor != null && updateEditorValue)
                oActiveEditor.Load(oActiveEditor.Item, GetRowCellValue(iEditHandle, oEditColumn), !oActiveEditor.Enabled);
        }

        private void CloseEditor()
        {
            if (oActiveEditor == null) return;
            PostEditor();
            HideEditor();
        }

        private void HideEditor()
        {
            BaseEdit oEditor = oActiveEditor;
            if (oEditor == null) return;
            oActiveEditor = null;
            oEditor.Visible = false;
            if (oEditor.Parent != null) oEditor.Parent.Controls.Remove(oEditor);
            if (oGrid != null && oGrid.Grid.IsHandleCreated) oGrid.Grid.BeginInvoke(new MethodInvoker(oEditor.Dispose));
            else oEditor.Dispose();
            RefreshRow(iEditHandle);
        }

        #endregion

        #region Hit info

        public GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo oInfo = new GridHitInfo();
            if (oGrid == null) return oInfo;
            DataGridView.HitTestInfo oHit = oGrid.Grid.HitTest(pt.X, pt.Y);
            if (oHit.ColumnIndex >= 0) oInfo.Column = (GridColumn)oGrid.Grid.Columns[oHit.ColumnIndex].Tag;
            oInfo.InColumn = oHit.Type == DataGridViewHitTestType.ColumnHeader;
            oInfo.InRowCell = oHit.Type == DataGridViewHitTestType.Cell && oHit.RowIndex >= 0 && oHit.RowIndex < lstDisplay.Count;
            return oInfo;
        }

        #endregion

        #region Building the rows

        internal override void Attach(GridControl grid)
        {
            oGrid = grid;
            GridControl = grid;
            DataGridView dgv = grid.Grid;
            dgv.CurrentCellChanged += OnCurrentCellChanged;
            dgv.SelectionChanged += OnGridSelectionChanged;
            dgv.CellMouseClick += OnCellMouseClick;
            dgv.MouseDoubleClick += OnGridDoubleClick;
            dgv.MouseUp += OnGridMouseUp;
            dgv.Scroll += OnGridScroll;
            dgv.CellPainting += OnCellPainting;
            LayoutChanged();
        }

        internal override void Detach()
        {
            CloseEditor();
            DataGridView dgv = oGrid.Grid;
            dgv.CurrentCellChanged -= OnCurrentCellChanged;
            dgv.SelectionChanged -= OnGridSelectionChanged;
            dgv.CellMouseClick -= OnCellMouseClick;
            dgv.MouseDoubleClick -= OnGridDoubleClick;
            dgv.MouseUp -= OnGridMouseUp;
            dgv.Scroll -= OnGridScroll;
            dgv.CellPainting -= OnCellPainting;
            oGrid = null;
        }

        internal override void SetDataSource(object source)
        {
            if (dvSource != null) dvSource.ListChanged -= OnListChanged;
            dvSource = source as DataView;
            if (dvSource == null && source is IListSource) dvSource = ((IListSource)source).GetList() as DataView;
            if (dvSource != null)
            {
                dvSource.ListChanged += OnListChanged;
                if (oColumns.Count == 0)
                {
                    iLock++;
                    foreach (DataColumn oDataColumn in dvSource.Table.Columns)
                    {
                        GridColumn oColumn = new GridColumn();
                        oColumn.FieldName = oDataColumn.ColumnName;
                        oColumn.Caption = oDataColumn.Caption;
                        oColumns.Add(oColumn);
                        oColumn.Visible = true;
                    }
                    iLock--;
                }
            }
            LayoutChanged();
        }

        internal override int VisibleColumnCount()
        {
            return oColumns.Count(c => c.Visible);
        }

        internal override void ApplySortInfo()
        {
            iLock++;
            for (int i = 0; i < oSortInfo.Items.Count; i++)
            {
                GridColumnSortInfo oInfo = oSortInfo.Items[i];
                oInfo.Column.SortOrder = oInfo.SortOrder;
                if (i < iGroupCount) oInfo.Column.GroupIndex = i;
            }
            iLock--;
            LayoutChanged();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && dicGroups.Count == 0 && sFilter.Length == 0
                && !oColumns.Any(c => c.SortOrder != ColumnSortOrder.None) && e.NewIndex < lstRows.Count
                && e.NewIndex >= 0 && lstRows[e.NewIndex] == dvSource[e.NewIndex].Row)
                RefreshRow(e.NewIndex);
            else
                DataChanged();
        }

        internal override void DataChanged()
        {
            if (iLock > 0) { bPending = true; return; }
            RebuildRows();
        }

        /// <summary>Lays out the grid's columns again, then its rows.</summary>
        internal override void LayoutChanged()
        {
            if (iLock > 0 || oGrid == null) { bPending = true; return; }
            bPending = false;
            DataGridView dgv = oGrid.Grid;
            bSync = true;
            try
            {
                dgv.Rows.Clear();
                dgv.Columns.Clear();
                foreach (GridColumn oColumn in oColumns.Where(c => c.Visible && c.GroupIndex < 0).OrderBy(c => c.VisibleIndex))
                    InnerGrid.AddColumn(dgv, oColumn, oColumn.ColumnEdit is RepositoryItemCheckEdit, oColumn.DisplayCaption, oColumn.Width);
            }
            finally
            {
                bSync = false;
            }
            RebuildRows();
        }

        /// <summary>Reads the data source's rows into the view's order, groups them and shows them.</summary>
        private void RebuildRows()
        {
            if (iLock > 0) { bPending = true; return; }
            DataRow oFocusedRow = GetDataRow(iFocused);
            string sFocusedGroup = dicGroups.ContainsKey(iFocused) ? dicGroups[iFocused].Key : null;
            int iPrev = iFocused;

            lstRows.Clear();
            lstSourceIndex.Clear();
            if (dvSource != null)
            {
                HashSet<DataRow> hsFiltered = null;
                if (sFilter.Length > 0)
                {
                    // The filter is read as a DataTable.Select expression, not in DevExpress's
                    // criteria language, and a string Select cannot parse leaves the rows
                    // unfiltered instead of hiding any.
                    try { hsFiltered = new HashSet<DataRow>(dvSource.Table.Select(sFilter)); }
                    catch (Exception) { hsFiltered = null; }
                }
                List<GridColumn> lstKeys = oColumns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex)
                    .Concat(oSortInfo.Items.Select(s => s.Column).Where(c => c.GroupIndex < 0 && c.SortOrder != ColumnSortOrder.None))
                    .Concat(oColumns.Where(c => c.GroupIndex < 0 && c.SortOrder != ColumnSortOrder.None)).Distinct()
                    .Where(c => dvSource.Table.Columns.Contains(c.FieldName)).ToList();
                List<int> lstOrder = new List<int>();
                for (int i = 0; i < dvSource.Count; i++)
                    if (hsFiltered == null || hsFiltered.Contains(dvSource[i].Row)) lstOrder.Add(i);
                IEnumerable<int> oSorted = lstOrder;
                if (lstKeys.Count > 0)
                {
                    IOrderedEnumerable<int> oOrdered = null;
                    foreach (GridColumn oKey in lstKeys)
                    {
                        string sField = oKey.FieldName;
                        IComparer<object> oComparer = Comparer<object>.Create(RepositoryItem.CompareValues);
                        oOrdered = oOrdered == null ? lstOrder.OrderBy(i => dvSource[i].Row[sField], oComparer)
                            : oOrdered.ThenBy(i => dvSource[i].Row[sField], oComparer);
                    }
                    oSorted = oOrdered;
                }
                foreach (int i in oSorted.ToList())
                {
                    lstRows.Add(dvSource[i].Row);
                    lstSourceIndex.Add(i);
                }
            }
            BuildGroups();

            hsSelected.RemoveWhere(r => !lstRows.Contains(r));
            int iNew;
            if (oFocusedRow != null && lstRows.Contains(oFocusedRow)) iNew = lstRows.IndexOf(oFocusedRow);
            else if (sFocusedGroup != null && dicGroups.Values.Any(g => g.Key == sFocusedGroup)) iNew = dicGroups.Values.First(g => g.Key == sFocusedGroup).Handle;
            else if (lstDisplay.Count == 0) iNew = InvalidRowHandle;
            else if (iPrev >= 0 && lstDisplay.Contains(Math.Min(iPrev, lstRows.Count - 1))) iNew = Math.Min(iPrev, lstRows.Count - 1);
            else iNew = lstDisplay[0];
            iFocused = iNew;
            if (!oOptionsSelection.MultiSelect)
            {
                hsSelected.Clear();
                if (GetDataRow(iFocused) != null) hsSelected.Add(GetDataRow(iFocused));
            }
            else if (hsSelected.Count == 0 && GetDataRow(iFocused) != null) hsSelected.Add(GetDataRow(iFocused));

            FillGrid();
            if (oActiveEditor != null && GetDataRow(iEditHandle) == null) HideEditor();
            if ((iNew != iPrev || GetDataRow(iNew) != oFocusedRow) && FocusedRowChanged != null)
                FocusedRowChanged(this, new FocusedRowChangedEventArgs(iNew));
        }

        private void BuildGroups()
        {
            dicGroups.Clear();
            lstTopLevel.Clear();
            lstDisplay.Clear();
            List<GridColumn> lstGroupColumns = oColumns.Where(c => c.GroupIndex >= 0 && dvSource != null
                && dvSource.Table.Columns.Contains(c.FieldName)).OrderBy(c => c.GroupIndex).ToList();
            if (lstGroupColumns.Count == 0)
            {
                for (int i = 0; i < lstRows.Count; i++) lstDisplay.Add(i);
                return;
            }
            // Rows are sorted by the grouping columns, so each group is a run of rows.
            GroupRow[] aCurrent = new GroupRow[lstGroupColumns.Count];
            for (int iRow = 0; iRow < lstRows.Count; iRow++)
            {
                for (int iLevel = 0; iLevel < lstGroupColumns.Count; iLevel++)
                {
                    object value = lstRows[iRow][lstGroupColumns[iLevel].FieldName];
                    string sParentKey = iLevel == 0 ? string.Empty : aCurrent[iLevel - 1].Key;
                    if (aCurrent[iLevel] != null && (iLevel == 0 || aCurrent[iLevel - 1].Children.Contains(aCurrent[iLevel].Handle))
                        && RepositoryItem.CompareValues(aCurrent[iLevel].Value, value) == 0) continue;
                    GroupRow oGroup = new GroupRow();
                    oGroup.Handle = -(dicGroups.Count + 1);
                    oGroup.Column = lstGroupColumns[iLevel];
                    oGroup.Value = value;
                    oGroup.Key = sParentKey + "\u0001" + Convert.ToString(value);
                    dicGroups.Add(oGroup.Handle, oGroup);
                    if (iLevel == 0) lstTopLevel.Add(oGroup.Handle);
                    else aCurrent[iLevel - 1].Children.Add(oGroup.Handle);
                    aCurrent[iLevel] = oGroup;
                    for (int j = iLevel + 1; j < aCurrent.Length; j++) aCurrent[j] = null;
                }
                aCurrent[lstGroupColumns.Count - 1].Children.Add(iRow);
                foreach (GroupRow oGroup in aCurrent) oGroup.DataRowCount++;
            }
            foreach (int iHandle in lstTopLevel) AddToDisplay(iHandle);
        }

        private void AddToDisplay(int iHandle)
        {
            lstDisplay.Add(iHandle);
            GroupRow oGroup;
            if (!dicGroups.TryGetValue(iHandle, out oGroup) || !hsExpanded.Contains(oGroup.Key)) return;
            foreach (int iChild in oGroup.Children)
            {
                if (iChild < 0) AddToDisplay(iChild);
                else lstDisplay.Add(iChild);
            }
        }

        /// <summary>Shows the rows in the inner grid, then the focus and the selection.</summary>
        private void FillGrid()
        {
            if (oGrid == null) return;
            DataGridView dgv = oGrid.Grid;
            bSync = true;
            try
            {
                InnerGrid.Fill(dgv, oOptionsSelection.MultiSelect, oOptionsView.ShowColumnHeaders, oOptionsView.ShowIndicator, oOptionsView.ColumnAutoWidth,
                    lstDisplay, FillRow);
            }
            finally
            {
                bSync = false;
            }
            SyncGrid();
        }

        private void FillRow(DataGridViewRow oRow, int iHandle)
        {
            GroupRow oGroup;
            if (dicGroups.TryGetValue(iHandle, out oGroup))
            {
                // A group row shows text only: its cells are made afresh (replacing one cell of a row hangs Mono's grid).
                int iCells = oRow.Cells.Count;
                oRow.Cells.Clear();
                for (int i = 0; i < iCells; i++) oRow.Cells.Add(new DataGridViewTextBoxCell { Value = string.Empty });
                // The group image placeholder is dropped, so no group image is shown, unlike
                // DevExpress, which draws one there.
                string sText = GroupFormat.Replace("[#image]", string.Empty);
                sText = string.Format(sText, oGroup.Column.DisplayCaption, (oGroup.Column.ColumnEdit ?? oDefaultEdit).GetDisplayText(oGroup.Value),
                    "(Count=" + oGroup.DataRowCount + ")");
                oRow.Cells[0].Value = (hsExpanded.Contains(oGroup.Key) ? "- " : "+ ") + sText.Trim();
                oRow.DefaultCellStyle.Font = new Font(oGrid.Grid.Font, FontStyle.Bold);
                return;
            }
            for (int i = 0; i < oRow.Cells.Count; i++)
            {
                GridColumn oColumn = (GridColumn)oGrid.Grid.Columns[i].Tag;
                RepositoryItemCheckEdit oCheck = oColumn.ColumnEdit as RepositoryItemCheckEdit;
                oRow.Cells[i].Value = oCheck != null ? (object)oCheck.IsChecked(GetRowCellValue(iHandle, oColumn)) : GetRowCellDisplayText(iHandle, oColumn);
            }
            if (RowStyle != null)
            {
                RowStyleEventArgs e = new RowStyleEventArgs(iHandle);
                RowStyle(this, e);
                // Only the back color is taken from the handler's appearance; DevExpress also
                // applies the appearance's fore color and font to the row.
                if (!e.Appearance.BackColor.IsEmpty) oRow.DefaultCellStyle.BackColor = e.Appearance.BackColor;
            }
        }

        /// <summary>Shows the view's focused row and selection in the inner grid.</summary>
        private void SyncGrid()
        {
            if (oGrid == null) return;
            DataGridView dgv = oGrid.Grid;
            bSync = true;
            try
            {
                int iRow = lstDisplay.IndexOf(iFocused);
                if (iRow >= 0 && iRow < dgv.Rows.Count && dgv.Columns.Count > 0)
                {
                    int iCol = oFocusedColumn != null ? DisplayColumnIndex(oFocusedColumn) : -1;
                    dgv.CurrentCell = dgv.Rows[iRow].Cells[iCol >= 0 ? iCol : 0];
                }
                for (int i = 0; i < dgv.Rows.Count && i < lstDisplay.Count; i++)
                {
                    DataRow oRow = GetDataRow(lstDisplay[i]);
                    bool bSelected = oRow != null ? hsSelected.Contains(oRow) : lstDisplay[i] == iFocused;
                    if (dgv.Rows[i].Selected != bSelected) dgv.Rows[i].Selected = bSelected;
                }
            }
            finally
            {
                bSync = false;
            }
        }

        private int DisplayColumnIndex(GridColumn oColumn)
        {
            if (oGrid == null) return -1;
            foreach (DataGridViewColumn oDisplay in oGrid.Grid.Columns)
                if (oDisplay.Tag == oColumn) return oDisplay.Index;
            return -1;
        }

        #endregion

        #region Inner grid events

        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewCell oCell = oGrid.Grid.CurrentCell;
            if (bSync || oCell == null || oCell.RowIndex >= lstDisplay.Count) return;
            GridColumn oColumn = (GridColumn)oGrid.Grid.Columns[oCell.ColumnIndex].Tag;
            SetFocusedRow(lstDisplay[oCell.RowIndex], !oOptionsSelection.MultiSelect);
            if (oColumn != oFocusedColumn)
            {
                CloseEditor();
                GridColumn oPrev = oFocusedColumn;
                oFocusedColumn = oColumn;
                if (FocusedColumnChanged != null) FocusedColumnChanged(this, new FocusedColumnChangedEventArgs());
            }
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            if (bSync || !oOptionsSelection.MultiSelect) return;
            HashSet<DataRow> hsNew = new HashSet<DataRow>();
            foreach (DataGridViewRow oRow in oGrid.Grid.SelectedRows)
            {
                DataRow oData = oRow.Index < lstDisplay.Count ? GetDataRow(lstDisplay[oRow.Index]) : null;
                if (oData != null) hsNew.Add(oData);
            }
            if (hsNew.SetEquals(hsSelected)) return;
            hsSelected.Clear();
            hsSelected.UnionWith(hsNew);
            RaiseSelectionChanged();
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.RowIndex >= lstDisplay.Count || oGrid.Grid.Columns.Count == 0) return;
            // A click on the row indicator focuses the row.
            if (e.ColumnIndex < 0) { oGrid.Grid.CurrentCell = oGrid.Grid.Rows[e.RowIndex].Cells[0]; return; }
            int iHandle = lstDisplay[e.RowIndex];
            GroupRow oGroup;
            if (dicGroups.TryGetValue(iHandle, out oGroup))
            {
                if (!hsExpanded.Remove(oGroup.Key)) hsExpanded.Add(oGroup.Key);
                RebuildRows();
                return;
            }
            if (iHandle == iFocused && (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
                ShowEditor((GridColumn)oGrid.Grid.Columns[e.ColumnIndex].Tag);
        }

        private void OnGridDoubleClick(object sender, MouseEventArgs e)
        {
            if (DoubleClick != null) DoubleClick(this, e);
        }

        private void OnGridMouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUp != null) MouseUp(this, e);
        }

        private void OnGridScroll(object sender, ScrollEventArgs e)
        {
            CloseEditor();
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < lstDisplay.Count && e.ColumnIndex >= 0 && dicGroups.ContainsKey(lstDisplay[e.RowIndex]))
            {
                // A group row's caption (in its first cell) spans the row: each cell paints its stretch of the text.
                DataGridView dgv = oGrid.Grid;
                int iLeft = e.CellBounds.X - dgv.Columns.Cast<DataGridViewColumn>()
                    .Where(c => c.Visible && c.DisplayIndex < dgv.Columns[e.ColumnIndex].DisplayIndex).Sum(c => c.Width);
                bool bSelected = (e.State & DataGridViewElementStates.Selected) != 0;
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
                using (Brush oBack = new SolidBrush(bSelected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
                    e.Graphics.FillRectangle(oBack, e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height - 1);
                System.Drawing.Drawing2D.GraphicsState oState = e.Graphics.Save();
                e.Graphics.SetClip(e.CellBounds, System.Drawing.Drawing2D.CombineMode.Intersect);
                TextRenderer.DrawText(e.Graphics, Convert.ToString(dgv.Rows[e.RowIndex].Cells[0].Value), e.CellStyle.Font,
                    new Rectangle(iLeft + 2, e.CellBounds.Y, dgv.Width, e.CellBounds.Height), bSelected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                e.Graphics.Restore(oState);
                e.Handled = true;
                return;
            }
            if (e.RowIndex != -1 || e.ColumnIndex < 0 || CustomDrawColumnHeader == null) return;
            ColumnHeaderCustomDrawEventArgs oArgs = new ColumnHeaderCustomDrawEventArgs((GridColumn)oGrid.Grid.Columns[e.ColumnIndex].Tag, e);
            CustomDrawColumnHeader(this, oArgs);
            e.Handled = oArgs.Handled;
        }

        #endregion
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies under a point of the grid: a column header, a row.</summary>
    public class GridHitInfo
    {
        internal GridHitInfo() { }
        public bool InColumn { get; internal set; }
        public bool InRowCell { get; internal set; }
        public GridColumn Column { get; internal set; }
    }
}

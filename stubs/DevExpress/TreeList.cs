// Stands in for DevExpress.XtraTreeList.TreeList (with TreeListColumn, TreeListNode, their collections,
// options and event args, and XtraTreeList.Data.UnboundColumnType) as the first commit's files use it.
// The tree list builds its nodes from its DataSource (a DataView): a record whose ParentFieldName value is
// RootValue, or names no record's KeyFieldName value, is a root node; the others hang under their parent.
// The visible nodes are drawn as rows of an inner Windows Forms DataGridView, the first column indented by
// level with a +/- mark that expands or collapses the node. The tree keeps the focused node and the selection,
// opens a column's repository editor in a clicked cell and writes the edited value to the node's record.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SortOrder = System.Windows.Forms.SortOrder;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Data
{
    /// <summary>
    /// Only String is declared here; DevExpress's UnboundColumnType also has Bound, Integer,
    /// Decimal, DateTime, Boolean and Object.
    /// </summary>
    public enum UnboundColumnType { String }
}

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>
    /// AllowMove, AllowMoveToCustomizationForm, AllowSort and ShowInCustomizationForm default to
    /// false here, whereas DevExpress defaults them to true. This stub never reads them, nor
    /// AllowFocus, so a column can take focus even when AllowFocus is false.
    /// </summary>
    public class TreeListOptionsColumn
    {
        internal TreeListOptionsColumn() { AllowEdit = true; AllowFocus = true; }
        public bool AllowEdit { get; set; }
        public bool AllowFocus { get; set; }
        public bool ReadOnly { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowMoveToCustomizationForm { get; set; }
        public bool AllowSort { get; set; }
        public bool ShowInCustomizationForm { get; set; }
    }

    public class TreeListColumn : ShownColumn
    {
        private readonly TreeListOptionsColumn oOptionsColumn = new TreeListOptionsColumn();
        private SortOrder eSortOrder;

        internal TreeList TreeList { get; set; }

        /// <summary>Sorts sibling nodes by this column.</summary>
        public SortOrder SortOrder
        {
            get { return eSortOrder; }
            set { eSortOrder = value; if (TreeList != null) TreeList.RefreshDataSource(); }
        }

        public TreeListOptionsColumn OptionsColumn { get { return oOptionsColumn; } }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public UnboundColumnType UnboundType { get; set; }

        /// <summary>Sizes the column to its widest cell.</summary>
        public void BestFit()
        {
            if (TreeList != null) TreeList.BestFit(this);
        }

        internal override int ShownCount()
        {
            return TreeList == null ? 0 : TreeList.Columns.Count(c => c.Visible);
        }

        internal override void Changed()
        {
            if (TreeList != null) TreeList.LayoutChanged();
        }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        private readonly TreeList oTreeList;

        internal TreeListColumnCollection(TreeList treeList) { oTreeList = treeList; }

        public TreeListColumn this[string fieldName]
        {
            get
            {
                foreach (TreeListColumn oColumn in this)
                    if (string.Equals(oColumn.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)) return oColumn;
                return null;
            }
        }

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (TreeListColumn oColumn in columns) Add(oColumn);
        }

        protected override void InsertItem(int index, TreeListColumn item)
        {
            item.TreeList = oTreeList;
            base.InsertItem(index, item);
            oTreeList.LayoutChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].TreeList = null;
            base.RemoveItem(index);
            oTreeList.LayoutChanged();
        }

        protected override void ClearItems()
        {
            foreach (TreeListColumn oColumn in this) oColumn.TreeList = null;
            base.ClearItems();
            oTreeList.LayoutChanged();
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node: one record of the tree list's data source.</summary>
    public class TreeListNode
    {
        private readonly TreeListNodes oNodes;
        private bool bExpanded;

        internal TreeListNode(TreeList treeList, DataRow row, int id)
        {
            TreeList = treeList; Row = row; Id = id;
            oNodes = new TreeListNodes(this);
        }

        internal TreeList TreeList { get; private set; }
        internal DataRow Row { get; private set; }
        internal TreeListNode ParentNode { get; set; }

        /// <summary>The index of the node's record in the data source.</summary>
        public int Id { get; private set; }

        public TreeListNodes Nodes { get { return oNodes; } }

        internal int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

        public bool Expanded
        {
            get { return bExpanded; }
            set
            {
                if (bExpanded == value) return;
                bExpanded = value;
                TreeList.NodeExpandedChanged(this);
            }
        }

        internal void SetExpanded(bool value) { bExpanded = value; }

        public bool Selected
        {
            get { return TreeList.Selection.Contains(this); }
            set { TreeList.SetNodeSelected(this, value); }
        }

        public object this[string fieldName]
        {
            get { return Row.Table.Columns.Contains(fieldName) && Row.RowState != DataRowState.Deleted ? Row[fieldName] : null; }
            set { if (Row.Table.Columns.Contains(fieldName)) Row[fieldName] = value ?? DBNull.Value; }
        }

        public object this[TreeListColumn column]
        {
            get { return column == null ? null : this[column.FieldName]; }
            set { if (column != null) this[column.FieldName] = value; }
        }
    }

    public class TreeListNodes : Collection<TreeListNode>
    {
        internal TreeListNodes(TreeListNode owner) { Owner = owner; }
        internal TreeListNode Owner { get; private set; }

        public TreeListNode FirstNode { get { return Count > 0 ? this[0] : null; } }

        /// <summary>Removing a node deletes its record from the data source, as a bound tree list does.</summary>
        protected override void RemoveItem(int index)
        {
            DataRow oRow = this[index].Row;
            base.RemoveItem(index);
            if (oRow.RowState != DataRowState.Deleted && oRow.RowState != DataRowState.Detached) oRow.Delete();
        }
    }
}

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Only ShowForFocusedRow is declared, and ShowButtonMode is never read here; DevExpress also
    /// has Default, ShowAlways, ShowForFocusedCell and ShowOnlyInEditor.
    /// </summary>
    public enum ShowButtonModeEnum { ShowForFocusedRow }

    public class TreeListOptionsView
    {
        internal TreeListOptionsView() { ShowRoot = true; ShowIndicator = true; ShowColumns = true; AutoWidth = true; }
        public bool ShowRoot { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowColumns { get; set; }
        public bool AutoWidth { get; set; }
        public bool ShowFocusedFrame { get; set; }
    }

    public class TreeListOptionsBehavior
    {
        internal TreeListOptionsBehavior() { Editable = true; }
        public bool Editable { get; set; }
        public bool PopulateServiceColumns { get; set; }
    }

    /// <summary>
    /// EnableAppearanceFocusedCell defaults to false here, whereas DevExpress defaults it to true,
    /// and this stub never reads it.
    /// </summary>
    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; }
    }

    /// <summary>
    /// Both flags default to false and are never read here: no column or footer menu is shown.
    /// DevExpress defaults EnableColumnMenu to true.
    /// </summary>
    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; }
        public bool EnableFooterMenu { get; set; }
    }

    public class TreeListOptionsPrint
    {
        public bool AutoWidth { get; set; }
    }

    /// <summary>
    /// Only Row is offered, and FillRow never applies it, so row appearance settings change nothing
    /// on screen in this stub.
    /// </summary>
    public class TreeListAppearanceCollection
    {
        private readonly AppearanceObject oRow = new AppearanceObject();
        public AppearanceObject Row { get { return oRow; } }
    }

    /// <summary>The selected nodes (the focused node when only one may be selected).</summary>
    public class TreeListMultiSelection
    {
        private readonly TreeList oTreeList;
        internal TreeListMultiSelection(TreeList treeList) { oTreeList = treeList; }

        private List<TreeListNode> Nodes { get { return oTreeList.SelectedNodes(); } }

        public int Count { get { return Nodes.Count; } }
        public TreeListNode this[int index] { get { return Nodes[index]; } }
        internal bool Contains(TreeListNode node) { return Nodes.Contains(node); }
        public void Clear() { oTreeList.ClearSelection(); }
    }

    /// <summary>
    /// Carries no node here; DevExpress's NodeEventArgs exposes the node through its Node property,
    /// so handlers must read the tree's FocusedNode instead.
    /// </summary>
    public class NodeEventArgs : EventArgs
    {
        internal NodeEventArgs() { }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    /// <summary>
    /// Carries neither the new nor the old node here; DevExpress's FocusedNodeChangedEventArgs has
    /// Node and OldNode.
    /// </summary>
    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        internal FocusedNodeChangedEventArgs() { }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    /// <summary>
    /// Carries no columns here; DevExpress's FocusedColumnChangedEventArgs has Column and
    /// OldColumn, so handlers must read the focused column elsewhere.
    /// </summary>
    public class FocusedColumnChangedEventArgs : EventArgs
    {
        internal FocusedColumnChangedEventArgs() { }
    }

    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    /// <summary>
    /// Carries no node, column or value here; DevExpress's CellValueChangedEventArgs has Node,
    /// Column and Value.
    /// </summary>
    public class CellValueChangedEventArgs : NodeEventArgs
    {
        internal CellValueChangedEventArgs() { }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class TreeList : Control, ISupportInitialize
    {
        private const int iIndent = 16;

        private readonly DataGridView dgvRows = new DataGridView();
        private readonly TreeListColumnCollection oColumns;
        private readonly TreeListNodes oNodes = new TreeListNodes(null);
        private readonly TreeListMultiSelection oSelection;
        private readonly TreeListOptionsView oOptionsView = new TreeListOptionsView();
        private readonly TreeListOptionsBehavior oOptionsBehavior = new TreeListOptionsBehavior();
        private readonly TreeListOptionsSelection oOptionsSelection = new TreeListOptionsSelection();
        private readonly TreeListOptionsMenu oOptionsMenu = new TreeListOptionsMenu();
        private readonly TreeListOptionsPrint oOptionsPrint = new TreeListOptionsPrint();
        private readonly TreeListAppearanceCollection oAppearance = new TreeListAppearanceCollection();
        private readonly List<RepositoryItem> lstRepositoryItems = new List<RepositoryItem>();
        private readonly RepositoryItemTextEdit oDefaultEdit = new RepositoryItemTextEdit();
        private readonly List<TreeListNode> lstDisplay = new List<TreeListNode>();
        private readonly List<TreeListNode> lstSelected = new List<TreeListNode>();

        private object oDataSource;
        private DataView dvSource;
        private string sKeyFieldName = "ID";
        private string sParentFieldName = "ParentID";
        private object oRootValue = 0;
        private TreeListNode oFocusedNode;
        private TreeListColumn oFocusedColumn;
        private BaseEdit oActiveEditor;
        private TreeListNode oEditNode;
        private TreeListColumn oEditColumn;
        private int iLock;
        private bool bSync;

        public TreeList()
        {
            oColumns = new TreeListColumnCollection(this);
            oSelection = new TreeListMultiSelection(this);
            InnerGrid.Setup(dgvRows);
            dgvRows.CurrentCellChanged += OnCurrentCellChanged;
            dgvRows.SelectionChanged += OnGridSelectionChanged;
            dgvRows.CellMouseClick += OnCellMouseClick;
            dgvRows.CellPainting += OnCellPainting;
            dgvRows.Scroll += delegate { CloseEditor(); };
            dgvRows.MouseDoubleClick += delegate (object sender, MouseEventArgs e) { OnMouseDoubleClick(e); OnDoubleClick(e); };
            Controls.Add(dgvRows);
        }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event NodeEventHandler AfterFocusNode;
        public event NodeEventHandler AfterExpand;
        public event EventHandler SelectionChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;

        public TreeListColumnCollection Columns { get { return oColumns; } }
        public TreeListNodes Nodes { get { return oNodes; } }
        public TreeListMultiSelection Selection { get { return oSelection; } }
        public TreeListOptionsView OptionsView { get { return oOptionsView; } }
        public TreeListOptionsBehavior OptionsBehavior { get { return oOptionsBehavior; } }
        public TreeListOptionsSelection OptionsSelection { get { return oOptionsSelection; } }
        public TreeListOptionsMenu OptionsMenu { get { return oOptionsMenu; } }
        public TreeListOptionsPrint OptionsPrint { get { return oOptionsPrint; } }
        public TreeListAppearanceCollection Appearance { get { return oAppearance; } }
        /// <summary>
        /// A plain list here: adding an item ties nothing to the tree, and only a column's
        /// ColumnEdit decides the editor. DevExpress uses a RepositoryItemCollection.
        /// </summary>
        public List<RepositoryItem> RepositoryItems { get { return lstRepositoryItems; } }
        /// <summary>
        /// ImageIndexFieldName and SelectImageList are only stored: FillRow draws no node images,
        /// unlike DevExpress.
        /// </summary>
        public string ImageIndexFieldName { get; set; }
        public object SelectImageList { get; set; }

        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                if (dvSource != null) dvSource.ListChanged -= OnListChanged;
                bool bSame = value != null && value == oDataSource;
                oDataSource = value;
                dvSource = value as DataView;
                // Only a DataView, or a list source whose GetList gives one, yields nodes here;
                // any other list leaves dvSource null and the tree empty. DevExpress binds to any
                // IList or IListSource.
                if (dvSource == null && value is IListSource) dvSource = ((IListSource)value).GetList() as DataView;
                if (dvSource != null) dvSource.ListChanged += OnListChanged;
                // The same source given again keeps its nodes' expanded and selected state, as the control does.
                if (!bSame) oNodes.Clear();
                LayoutChanged();
            }
        }

        public string KeyFieldName
        {
            get { return sKeyFieldName; }
            set { sKeyFieldName = value; RebuildNodes(); }
        }

        public string ParentFieldName
        {
            get { return sParentFieldName; }
            set { sParentFieldName = value; RebuildNodes(); }
        }

        public object RootValue
        {
            get { return oRootValue; }
            set { oRootValue = value; RebuildNodes(); }
        }

        public TreeListNode FocusedNode
        {
            get { return oFocusedNode; }
            set { SetFocusedNode(value); }
        }

        public void BeginInit() { iLock++; }

        public void EndInit()
        {
            if (iLock > 0) iLock--;
            if (iLock == 0) LayoutChanged();
        }

        #region Nodes

        public void SetFocusedNode(TreeListNode node)
        {
            if (node == oFocusedNode) return;
            CloseEditor();
            TreeListNode oOld = oFocusedNode;
            oFocusedNode = node;
            bool bSelectionChanged = false;
            if (!oOptionsSelection.MultiSelect || (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
            {
                bSelectionChanged = !(lstSelected.Count == 1 && lstSelected[0] == node) && (lstSelected.Count > 0 || node != null);
                lstSelected.Clear();
                if (node != null) lstSelected.Add(node);
            }
            if (node != null && !lstDisplay.Contains(node)) MakeNodeVisible(node);
            else SyncGrid();
            if (FocusedNodeChanged != null) FocusedNodeChanged(this, new FocusedNodeChangedEventArgs());
            if (node != null && AfterFocusNode != null) AfterFocusNode(this, new NodeEventArgs());
            if (bSelectionChanged && SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>The first node whose record holds the value in the field, or null.</summary>
        public TreeListNode FindNodeByFieldValue(string fieldName, object cellValue)
        {
            foreach (TreeListNode oNode in AllNodes())
                if (RepositoryItem.SameValue(oNode[fieldName], cellValue)) return oNode;
            return null;
        }

        /// <summary>Expands the node's parents and scrolls the node into view.</summary>
        public void MakeNodeVisible(TreeListNode node)
        {
            if (node == null) return;
            for (TreeListNode oParent = node.ParentNode; oParent != null; oParent = oParent.ParentNode) oParent.SetExpanded(true);
            FillGrid();
            int i = lstDisplay.IndexOf(node);
            if (i >= 0 && i < dgvRows.Rows.Count && dgvRows.Columns.Count > 0) dgvRows.FirstDisplayedScrollingRowIndex = i;
        }

        /// <summary>The record (a DataRowView) the node shows.</summary>
        public object GetDataRecordByNode(TreeListNode node)
        {
            if (node == null || dvSource == null) return null;
            for (int i = 0; i < dvSource.Count; i++)
                if (dvSource[i].Row == node.Row) return dvSource[i];
            return null;
        }

        public void ExpandAll()
        {
            foreach (TreeListNode oNode in AllNodes()) oNode.SetExpanded(oNode.Nodes.Count > 0);
            FillGrid();
        }

        public void ClearNodes()
        {
            CloseEditor();
            oNodes.Clear();
            lstSelected.Clear();
            oFocusedNode = null;
            FillGrid();
        }

        public void RefreshDataSource() { RebuildNodes(); }

        public void ClearSorting()
        {
            iLock++;
            foreach (TreeListColumn oColumn in oColumns) oColumn.SortOrder = SortOrder.None;
            iLock--;
            RebuildNodes();
        }

        /// <summary>Ends the edit of the focused record.</summary>
        public void EndCurrentEdit()
        {
            PostEditor();
            if (oFocusedNode != null && oFocusedNode.Row.RowState != DataRowState.Detached) oFocusedNode.Row.EndEdit();
        }

        internal List<TreeListNode> SelectedNodes()
        {
            return oOptionsSelection.MultiSelect ? lstSelected : oFocusedNode != null ? new List<TreeListNode> { oFocusedNode } : new List<TreeListNode>();
        }

        internal void ClearSelection()
        {
            if (lstSelected.Count == 0) return;
            lstSelected.Clear();
            SyncGrid();
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        internal void SetNodeSelected(TreeListNode node, bool value)
        {
            if (value == lstSelected.Contains(node)) return;
            if (value) lstSelected.Add(node);
            else lstSelected.Remove(node);
            SyncGrid();
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        internal void NodeExpandedChanged(TreeListNode node)
        {
            CloseEditor();
            FillGrid();
            if (node.Expanded && AfterExpand != null) AfterExpand(this, new NodeEventArgs());
        }

        private IEnumerable<TreeListNode> AllNodes()
        {
            Stack<TreeListNode> stk = new Stack<TreeListNode>(oNodes.Reverse());
            while (stk.Count > 0)
            {
                TreeListNode oNode = stk.Pop();
                yield return oNode;
                for (int i = oNode.Nodes.Count - 1; i >= 0; i--) stk.Push(oNode.Nodes[i]);
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex >= 0 && e.NewIndex < dvSource.Count)
            {
                DataRow oRow = dvSource[e.NewIndex].Row;
                TreeListNode oNode = lstDisplay.FirstOrDefault(n => n.Row == oRow);
                if (oNode != null && !(e.PropertyDescriptor != null && (string.Equals(e.PropertyDescriptor.Name, sKeyFieldName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(e.PropertyDescriptor.Name, sParentFieldName, StringComparison.OrdinalIgnoreCase))))
                {
                    int i = lstDisplay.IndexOf(oNode);
                    if (i < dgvRows.Rows.Count) FillRow(dgvRows.Rows[i], oNode);
                    return;
                }
            }
            RebuildNodes();
        }

        /// <summary>Builds the nodes from the data source's records, keeping the focus and the expanded nodes.</summary>
        private void RebuildNodes()
        {
            if (iLock > 0) return;
            CloseEditor();
            object oFocusedKey = oFocusedNode != null ? oFocusedNode[sKeyFieldName] : null;
            List<object> lstSelectedKeys = lstSelected.Select(n => n[sKeyFieldName]).ToList();
            List<object> lstExpandedKeys = AllNodes().Where(n => n.Expanded).Select(n => n[sKeyFieldName]).ToList();
            TreeListNode oOld = oFocusedNode;
            oNodes.Clear();
            lstSelected.Clear();
            oFocusedNode = null;
            if (dvSource != null)
            {
                DataTable dt = dvSource.Table;
                bool bKey = dt.Columns.Contains(sKeyFieldName), bParent = bKey && dt.Columns.Contains(sParentFieldName);
                List<TreeListNode> lstAll = new List<TreeListNode>();
                for (int i = 0; i < dvSource.Count; i++) lstAll.Add(new TreeListNode(this, dvSource[i].Row, i));
                Dictionary<string, TreeListNode> dicKeys = new Dictionary<string, TreeListNode>();
                if (bKey) foreach (TreeListNode oNode in lstAll) dicKeys[Convert.ToString(oNode.Row[sKeyFieldName])] = oNode;
                foreach (TreeListNode oNode in lstAll)
                {
                    object oParentValue = bParent ? oNode.Row[sParentFieldName] : null;
                    TreeListNode oParent = null;
                    if (bParent && !RepositoryItem.SameValue(oParentValue, oRootValue)) dicKeys.TryGetValue(Convert.ToString(oParentValue), out oParent);
                    for (TreeListNode oUp = oParent; oUp != null; oUp = oUp.ParentNode)
                        if (oUp == oNode) { oParent = null; break; }
                    oNode.ParentNode = oParent;
                    (oParent == null ? oNodes : oParent.Nodes).Add(oNode);
                }
                List<TreeListColumn> lstSort = oColumns.Where(c => c.SortOrder != SortOrder.None).ToList();
                if (lstSort.Count > 0)
                {
                    SortNodes(oNodes, lstSort);
                    foreach (TreeListNode oNode in AllNodes()) SortNodes(oNode.Nodes, lstSort);
                }
                foreach (TreeListNode oNode in AllNodes())
                {
                    if (lstExpandedKeys.Any(k => RepositoryItem.SameValue(k, oNode[sKeyFieldName]))) oNode.SetExpanded(true);
                    if (lstSelectedKeys.Any(k => RepositoryItem.SameValue(k, oNode[sKeyFieldName]))) lstSelected.Add(oNode);
                }
                if (oFocusedKey != null) oFocusedNode = FindNodeByFieldValue(sKeyFieldName, oFocusedKey);
                if (oFocusedNode == null) oFocusedNode = oNodes.FirstNode;
            }
            if (!oOptionsSelection.MultiSelect || lstSelected.Count == 0)
            {
                lstSelected.Clear();
                if (oFocusedNode != null) lstSelected.Add(oFocusedNode);
            }
            FillGrid();
            if (oFocusedNode != oOld && FocusedNodeChanged != null) FocusedNodeChanged(this, new FocusedNodeChangedEventArgs());
        }

        #endregion

        private static void SortNodes(TreeListNodes oList, List<TreeListColumn> lstSort)
        {
            IOrderedEnumerable<TreeListNode> oSorted = null;
            foreach (TreeListColumn oColumn in lstSort)
            {
                TreeListColumn oKey = oColumn;
                Func<TreeListNode, object> fKey = n => n[oKey];
                IComparer<object> oComparer = Comparer<object>.Create(RepositoryItem.CompareValues);
                if (oSorted == null) oSorted = oKey.SortOrder == SortOrder.Ascending ? oList.OrderBy(fKey, oComparer) : oList.OrderByDescending(fKey, oComparer);
                else oSorted = oKey.SortOrder == SortOrder.Ascending ? oSorted.ThenBy(fKey, oComparer) : oSorted.ThenByDescending(fKey, oComparer);
            }
            List<TreeListNode> lstNodes = oSorted.ToList();
            oList.Clear();
            foreach (TreeListNode oNode in lstNodes) oList.Add(oNode);
        }

        #region Showing the nodes

        internal void LayoutChanged()
        {
            if (iLock > 0) return;
            CloseEditor();
            bSync = true;
            try
            {
                dgvRows.Rows.Clear();
                dgvRows.Columns.Clear();
                foreach (TreeListColumn oColumn in oColumns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                    InnerGrid.AddColumn(dgvRows, oColumn, oColumn.ColumnEdit is RepositoryItemCheckEdit,
                        oColumn.Caption.Length > 0 ? oColumn.Caption : oColumn.FieldName, oColumn.Width);
            }
            finally
            {
                bSync = false;
            }
            if (dvSource != null && oNodes.Count == 0) RebuildNodes();
            else FillGrid();
        }

        internal void BestFit(TreeListColumn oColumn)
        {
            foreach (DataGridViewColumn oDisplay in dgvRows.Columns)
                // The caption counts too, and the first column also holds the nodes' indent.
                if (oDisplay.Tag == oColumn)
                    oDisplay.Width = Math.Max(oDisplay.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true),
                        oDisplay.GetPreferredWidth(DataGridViewAutoSizeColumnMode.ColumnHeader, true))
                        + (oDisplay.Index == 0 && lstDisplay.Count > 0 ? lstDisplay.Max(n => IndentOf(n)) + 20 : 0);
        }

        private void FillGrid()
        {
            lstDisplay.Clear();
            foreach (TreeListNode oNode in oNodes) AddToDisplay(oNode);
            bSync = true;
            try
            {
                InnerGrid.Fill(dgvRows, oOptionsSelection.MultiSelect, oOptionsView.ShowColumns, oOptionsView.ShowIndicator, oOptionsView.AutoWidth,
                    lstDisplay, FillRow);
            }
            finally
            {
                bSync = false;
            }
            SyncGrid();
        }

        private void AddToDisplay(TreeListNode oNode)
        {
            lstDisplay.Add(oNode);
            if (oNode.Expanded) foreach (TreeListNode oChild in oNode.Nodes) AddToDisplay(oChild);
        }

        private int IndentOf(TreeListNode oNode)
        {
            return (oNode.Level + (oOptionsView.ShowRoot ? 1 : 0)) * iIndent;
        }

        private void FillRow(DataGridViewRow oRow, TreeListNode oNode)
        {
            for (int i = 0; i < oRow.Cells.Count; i++)
            {
                TreeListColumn oColumn = (TreeListColumn)dgvRows.Columns[i].Tag;
                RepositoryItem oItem = oColumn.ColumnEdit ?? oDefaultEdit;
                RepositoryItemCheckEdit oCheck = oItem as RepositoryItemCheckEdit;
                oRow.Cells[i].Value = oCheck != null ? (object)oCheck.IsChecked(oNode[oColumn]) : oItem.GetDisplayText(oNode[oColumn]);
            }
            if (oRow.Cells.Count > 0) oRow.Cells[0].Style.Padding = new Padding(IndentOf(oNode), 0, 0, 0);
        }

        private void SyncGrid()
        {
            bSync = true;
            try
            {
                int iRow = lstDisplay.IndexOf(oFocusedNode);
                if (iRow >= 0 && iRow < dgvRows.Rows.Count && dgvRows.Columns.Count > 0)
                {
                    int iCol = ColumnIndex(oFocusedColumn);
                    dgvRows.CurrentCell = dgvRows.Rows[iRow].Cells[iCol >= 0 ? iCol : 0];
                }
                List<TreeListNode> lstNodes = SelectedNodes();
                for (int i = 0; i < dgvRows.Rows.Count && i < lstDisplay.Count; i++)
                {
                    bool bSelected = lstNodes.Contains(lstDisplay[i]);
                    if (dgvRows.Rows[i].Selected != bSelected) dgvRows.Rows[i].Selected = bSelected;
                }
            }
            finally
            {
                bSync = false;
            }
        }

        private int ColumnIndex(TreeListColumn oColumn)
        {
            foreach (DataGridViewColumn oDisplay in dgvRows.Columns)
                if (oDisplay.Tag == oColumn) return oDisplay.Index;
            return -1;
        }

        #endregion

        #region Editing

        private void ShowEditor(TreeListColumn oColumn)
        {
            CloseEditor();
            if (oFocusedNode == null || oColumn == null || !oOptionsBehavior.Editable || !oColumn.OptionsColumn.AllowEdit) return;
            int iRow = lstDisplay.IndexOf(oFocusedNode), iCol = ColumnIndex(oColumn);
            if (iRow < 0 || iCol < 0) return;
            RepositoryItem oItem = oColumn.ColumnEdit ?? oDefaultEdit;
            BaseEdit oEditor = oItem.CreateEditor();
            oEditor.Load(oItem, oFocusedNode[oColumn], oColumn.OptionsColumn.ReadOnly || oItem.ReadOnly);
            oActiveEditor = oEditor;
            oEditNode = oFocusedNode;
            oEditColumn = oColumn;
            oEditor.Leave += delegate
            {
                if (oActiveEditor != oEditor) return;
                PostEditor();
                if (dgvRows.IsHandleCreated) dgvRows.BeginInvoke(new MethodInvoker(delegate { if (oActiveEditor == oEditor && !oEditor.ContainsFocus) HideEditor(); }));
            };
            Rectangle rc = dgvRows.GetCellDisplayRectangle(iCol, iRow, false);
            if (iCol == 0) rc = new Rectangle(rc.X + IndentOf(oFocusedNode), rc.Y, Math.Max(rc.Width - IndentOf(oFocusedNode), 10), rc.Height);
            oEditor.Bounds = rc;
            dgvRows.Controls.Add(oEditor);
            oEditor.Focus();
            CheckEdit oCheck = oEditor as CheckEdit;
            if (oCheck != null) oCheck.Toggle();
        }

        /// <summary>Writes the editor's value to the node's record, if the user changed it.</summary>
        public void PostEditor()
        {
            BaseEdit oEditor = oActiveEditor;
            if (oEditor == null || !oEditor.Modified || oEditNode.Row.RowState == DataRowState.Deleted) return;
            object value = oEditor.EditValue;
            if (!oEditNode.Row.Table.Columns.Contains(oEditColumn.FieldName)) return;
            Type oType = oEditNode.Row.Table.Columns[oEditColumn.FieldName].DataType;
            try
            {
                if (value is string && oType != typeof(string))
                    value = ((string)value).Length == 0 ? null : Convert.ChangeType(value, oType);
            }
            catch (Exception)
            {
                // A typed text that cannot be converted to the column's type is dropped silently
                // and the editor stays modified; DevExpress raises its InvalidValueException event
                // and keeps the editor open with an error.
                return;
            }
            oEditor.Modified = false;
            oEditNode[oEditColumn] = value;
            if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs());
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
            dgvRows.Controls.Remove(oEditor);
            if (dgvRows.IsHandleCreated) dgvRows.BeginInvoke(new MethodInvoker(oEditor.Dispose));
            else oEditor.Dispose();
        }

        #endregion

        #region Inner grid events

        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewCell oCell = dgvRows.CurrentCell;
            if (bSync || oCell == null || oCell.RowIndex >= lstDisplay.Count) return;
            SetFocusedNode(lstDisplay[oCell.RowIndex]);
            TreeListColumn oColumn = (TreeListColumn)dgvRows.Columns[oCell.ColumnIndex].Tag;
            if (oColumn == oFocusedColumn) return;
            CloseEditor();
            TreeListColumn oOld = oFocusedColumn;
            oFocusedColumn = oColumn;
            if (FocusedColumnChanged != null) FocusedColumnChanged(this, new FocusedColumnChangedEventArgs());
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            if (bSync || !oOptionsSelection.MultiSelect) return;
            List<TreeListNode> lstNew = new List<TreeListNode>();
            foreach (DataGridViewRow oRow in dgvRows.SelectedRows)
                if (oRow.Index < lstDisplay.Count) lstNew.Add(lstDisplay[oRow.Index]);
            lstNew = lstNew.OrderBy(n => lstDisplay.IndexOf(n)).ToList();
            if (lstNew.SequenceEqual(lstSelected)) return;
            lstSelected.Clear();
            lstSelected.AddRange(lstNew);
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.RowIndex >= lstDisplay.Count || dgvRows.Columns.Count == 0) return;
            // A click on the row indicator focuses the node.
            if (e.ColumnIndex < 0) { dgvRows.CurrentCell = dgvRows.Rows[e.RowIndex].Cells[0]; return; }
            TreeListNode oNode = lstDisplay[e.RowIndex];
            int iMark = IndentOf(oNode) - iIndent;
            if (e.ColumnIndex == 0 && oNode.Nodes.Count > 0 && e.X >= iMark && e.X < iMark + iIndent)
            {
                oNode.Expanded = !oNode.Expanded;
                return;
            }
            if (oNode == oFocusedNode && (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
                ShowEditor((TreeListColumn)dgvRows.Columns[e.ColumnIndex].Tag);
        }

        /// <summary>Draws the +/- mark of a node that has children, left of its indented first cell.</summary>
        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != 0 || e.RowIndex >= lstDisplay.Count) return;
            TreeListNode oNode = lstDisplay[e.RowIndex];
            if (oNode.Nodes.Count == 0) return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            int x = e.CellBounds.X + IndentOf(oNode) - iIndent + 3, y = e.CellBounds.Y + (e.CellBounds.Height - 9) / 2;
            e.Graphics.FillRectangle(Brushes.White, x, y, 8, 8);
            e.Graphics.DrawRectangle(Pens.Gray, x, y, 8, 8);
            e.Graphics.DrawLine(Pens.Black, x + 2, y + 4, x + 6, y + 4);
            if (!oNode.Expanded) e.Graphics.DrawLine(Pens.Black, x + 4, y + 2, x + 4, y + 6);
            e.Handled = true;
        }

        #endregion
    }
}

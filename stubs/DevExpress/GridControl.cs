// Stands in for DevExpress.XtraGrid.GridControl (and GridLevelNode) as the first commit's files use it: a
// control that shows its DataSource (a DataTable or DataView) through its MainView. The rows are drawn by an
// inner Windows Forms DataGridView that the main view fills and drives.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        private readonly DataGridView dgvRows = new DataGridView();
        private readonly List<BaseView> lstViews = new List<BaseView>();
        private readonly List<RepositoryItem> lstRepositoryItems = new List<RepositoryItem>();
        private readonly GridLevelNode oLevelTree = new GridLevelNode();
        private BaseView oMainView;
        private object oDataSource;

        public GridControl()
        {
            DevExpress.Utils.InnerGrid.Setup(dgvRows);
            dgvRows.MouseDoubleClick += delegate (object sender, MouseEventArgs e) { OnMouseDoubleClick(e); OnDoubleClick(e); };
            Controls.Add(dgvRows);
        }

        /// <summary>The Windows Forms grid the main view draws its rows in.</summary>
        internal DataGridView Grid { get { return dgvRows; } }

        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                oDataSource = value;
                if (oMainView != null) oMainView.SetDataSource(value);
            }
        }

        public BaseView MainView
        {
            get { return oMainView; }
            set
            {
                if (oMainView == value) return;
                if (oMainView != null) oMainView.Detach();
                oMainView = value;
                if (oMainView != null)
                {
                    oMainView.Attach(this);
                    oMainView.SetDataSource(oDataSource);
                }
            }
        }

        public BaseView DefaultView { get { return oMainView; } }
        public BaseView FocusedView { get { return oMainView; } }
        public List<BaseView> ViewCollection { get { return lstViews; } }
        public List<RepositoryItem> RepositoryItems { get { return lstRepositoryItems; } }
        public GridLevelNode LevelTree { get { return oLevelTree; } }

        /// <summary>Reads the data source again and shows its current rows.</summary>
        public void RefreshDataSource()
        {
            if (oMainView != null) oMainView.SetDataSource(oDataSource);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A detail level of the grid (the view shown for a relation); kept as given.</summary>
    public class GridLevelNode
    {
        private readonly List<GridLevelNode> lstNodes = new List<GridLevelNode>();
        public List<GridLevelNode> Nodes { get { return lstNodes; } }
        public string RelationName { get; set; }
        public BaseView LevelTemplate { get; set; }
    }
}

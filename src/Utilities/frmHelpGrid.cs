using System;
using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Shows a message over a grid of rows (the first table; the second when sCalledFrom is "PRIMARY"), ordered by
    /// the key column where it has one (column name or caption). Columns show their captions.
    /// </summary>
    public class frmHelpGrid : Form
    {
        protected readonly DataSet oDsData;
        private readonly string sKeyColumn;
        protected readonly Panel pnlGrid = new Panel { Dock = DockStyle.Fill };
        public string sCalledFrom = string.Empty;

        public frmHelpGrid(string sMessage, DataSet oDs) : this(sMessage, oDs, string.Empty) { }

        public frmHelpGrid(string sMessage, DataSet oDs, string sKeyColumn)
        {
            oDsData = oDs;
            this.sKeyColumn = sKeyColumn ?? string.Empty;
            DialogLayout.Setup(this, "Details");
            Controls.Add(pnlGrid);
            DialogLayout.Message(this, sMessage);
            DialogLayout.Buttons(this, DialogLayout.Button("btnOK", "OK", DialogResult.OK));
            Load += frmHelpGrid_Load;
        }

        private void frmHelpGrid_Load(object sender, EventArgs e)
        {
            int iTable = sCalledFrom == "PRIMARY" ? 1 : 0;
            DataTable oDt = oDsData != null && oDsData.Tables.Count > iTable ? oDsData.Tables[iTable] : null;
            DataView oView = oDt == null ? null : new DataView(oDt);
            if (oDt != null)
            {
                foreach (DataColumn oCol in oDt.Columns)
                    if (oCol.ColumnName == sKeyColumn || oCol.Caption == sKeyColumn) oView.Sort = "[" + oCol.ColumnName + "]";
            }
            DataGridView oGrid = DialogLayout.Grid("grdDetails", oDt);
            if (oView != null) oGrid.DataSource = oView;
            pnlGrid.Controls.Add(oGrid);
        }
    }

    /// <summary>A frmHelpDataGrid (every table, one tab each) with an Export button that saves the rows as CSV.</summary>
    public class frmHelpGridwithExport : frmHelpDataGrid
    {
        public frmHelpGridwithExport(string sMessage, DataSet oDs) : base(sMessage, oDs)
        {
            Button btnExport = DialogLayout.Button("btnExport", "Export");
            btnExport.Click += (s, e) => DialogLayout.Export(oDs, this);
            Controls["pnlButtons"].Controls.Add(btnExport);
        }
    }

    /// <summary>Shows a message over all tables of the data set, one tab each, named by the table.</summary>
    public class frmHelpDataGrid : Form
    {
        public frmHelpDataGrid(string sMessage, DataSet oDs)
        {
            DialogLayout.Setup(this, "Details", 640, 440);
            Controls.Add(DialogLayout.Tabs(oDs));
            DialogLayout.Message(this, sMessage);
            DialogLayout.Buttons(this, DialogLayout.Button("btnOK", "OK", DialogResult.OK));
        }
    }

    /// <summary>A message over the rows of the first table, with an Export button that saves them as CSV.</summary>
    public class frmHelpwithExport : frmHelpGrid
    {
        public frmHelpwithExport(string sMessage, DataSet oDs, string sKeyColumn, ref Shared.Tools roTools) : base(sMessage, oDs, sKeyColumn)
        {
            Button btnExport = DialogLayout.Button("btnExport", "Export");
            btnExport.Click += (s, e) => DialogLayout.Export(oDsData, this);
            Controls["pnlButtons"].Controls.Add(btnExport);
        }
    }
}

/*
 * Builds the controls the suite's small dialogs share and writes data sets out as CSV. Setup sizes
 * and centres a form. Message and Buttons add their control to the form, while Grid and Tabs
 * return theirs for the caller to place, and Tabs wraps one Grid per table. Export asks for a file
 * and writes the text ToCsv builds, quoting fields through Csv. Docked controls are laid out from
 * the last added to the first, so callers add the Fill content before calling Message and Buttons.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>Builds the plain parts the suite's small dialogs share: a message line, grids, a button row.</summary>
    internal static class DialogLayout
    {
        public static void Setup(Form oForm, string sTitle, int iWidth = 560, int iHeight = 400)
        {
            oForm.Text = sTitle;
            oForm.Size = new Size(iWidth, iHeight);
            oForm.StartPosition = FormStartPosition.CenterParent;
            oForm.MinimizeBox = false;
            oForm.ShowInTaskbar = false;
        }

        public static Label Message(Form oForm, string sText, MessageBoxIcon eIcon = MessageBoxIcon.None)
        {
            Label oLabel = new Label { Name = "lblMessage", Text = sText ?? string.Empty, Dock = DockStyle.Top, AutoSize = false, Height = 48, Padding = new Padding(6) };
            Icon oIcon = IconOf(eIcon);
            if (oIcon != null)
            {
                oLabel.Image = oIcon.ToBitmap();
                oLabel.ImageAlign = ContentAlignment.MiddleLeft;
                // The left padding of 44 leaves room for the icon drawn at the left edge, so the
                // text does not run over it.
                oLabel.Padding = new Padding(44, 6, 6, 6);
            }
            // The height grows to fit the wrapped text, measured at the form's client width less
            // the padding, plus the vertical padding, and is never under 48. For example, text
            // measuring 60 high with 6 above and 6 below gives a height of 72.
            oLabel.Height = Math.Max(48, TextRenderer.MeasureText(oLabel.Text, oLabel.Font, new Size(oForm.ClientSize.Width - oLabel.Padding.Horizontal, 0), TextFormatFlags.WordBreak).Height + oLabel.Padding.Vertical);
            oForm.Controls.Add(oLabel);
            return oLabel;
        }

        private static Icon IconOf(MessageBoxIcon eIcon)
        {
            switch (eIcon)
            {
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Error: return SystemIcons.Error;
                // None and any other value give no icon, so the label keeps its plain padding.
                default: return null;
            }
        }

        public static DataGridView Grid(string sName, DataTable oDt, bool bReadOnly = true)
        {
            DataGridView oGrid = new DataGridView
            {
                Name = sName, Dock = DockStyle.Fill, ReadOnly = bReadOnly, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
            };
            if (oDt != null)
            {
                oGrid.DataSource = oDt;
                // Headers are set after binding because the grid builds its columns from the
                // column names; each header then shows the column's Caption.
                oGrid.DataBindingComplete += (s, e) =>
                {
                    foreach (DataGridViewColumn oCol in oGrid.Columns)
                        if (oDt.Columns.Contains(oCol.DataPropertyName)) oCol.HeaderText = oDt.Columns[oCol.DataPropertyName].Caption;
                };
            }
            return oGrid;
        }

        /// <summary>One tab per table of the data set, each with its grid, named by the table.</summary>
        public static TabControl Tabs(DataSet oDs)
        {
            TabControl oTabs = new TabControl { Name = "tabTables", Dock = DockStyle.Fill };
            if (oDs != null)
            {
                foreach (DataTable oDt in oDs.Tables)
                {
                    TabPage oPage = new TabPage(oDt.TableName);
                    // Each grid is named by the tab count before its page is added (grd0, grd1,
                    // ...), so grid names never repeat within the TabControl.
                    oPage.Controls.Add(Grid("grd" + oTabs.TabPages.Count, oDt));
                    oTabs.TabPages.Add(oPage);
                }
            }
            return oTabs;
        }

        public static Button Button(string sName, string sText, DialogResult eResult = DialogResult.None)
        {
            return new Button { Name = sName, Text = sText, DialogResult = eResult, AutoSize = true };
        }

        /// <summary>A bottom row of buttons, right aligned (the first given is rightmost).</summary>
        public static FlowLayoutPanel Buttons(Form oForm, params Control[] oaControls)
        {
            // With right-to-left flow, the first control given sits at the right edge. For
            // example, (Cancel, OK) reads OK then Cancel from left to right.
            FlowLayoutPanel oPanel = new FlowLayoutPanel { Name = "pnlButtons", Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            oPanel.Controls.AddRange(oaControls);
            oForm.Controls.Add(oPanel);
            return oPanel;
        }

        /// <summary>Asks for a file and writes the data set's tables there as CSV (one block per table).</summary>
        public static void Export(DataSet oDs, IWin32Window oOwner)
        {
            using (SaveFileDialog oDlg = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv", FileName = "Details.csv" })
            {
                // Cancelling the file dialog writes nothing.
                if (oDlg.ShowDialog(oOwner) != DialogResult.OK) return;
                File.WriteAllText(oDlg.FileName, ToCsv(oDs), Encoding.UTF8);
            }
        }

        public static string ToCsv(DataSet oDs)
        {
            StringBuilder oSb = new StringBuilder();
            foreach (DataTable oDt in oDs.Tables)
            {
                // A table-name line opens each block only when there is more than one table; the
                // header row uses the column captions.
                if (oDs.Tables.Count > 1) oSb.AppendLine(Csv(oDt.TableName));
                oSb.AppendLine(string.Join(",", oDt.Columns.Cast<DataColumn>().Select(c => Csv(c.Caption))));
                foreach (DataRow oRow in oDt.Rows)
                    oSb.AppendLine(string.Join(",", oRow.ItemArray.Select(o => Csv(Convert.ToString(o)))));
            }
            return oSb.ToString();
        }

        private static string Csv(string s)
        {
            // A field holding a comma, quote or line break is wrapped in quotes with its inner
            // quotes doubled, so a"b becomes "a""b". Other fields pass through unchanged.
            return s.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }
    }
}

// Window of the viewer stand-ins (AutoVue, PDFViewer): the viewers themselves are outside programs that
// this machine lacks, so their windows only name the file(s) they were asked to show.
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AutoVue
{
    public class ViewerWindow : Form
    {
        private readonly TextBox txtFiles = new TextBox();

        internal ViewerWindow(string sViewer)
        {
            Text = sViewer;
            Size = new Size(600, 200);
            StartPosition = FormStartPosition.CenterParent;
            txtFiles.Multiline = true;
            txtFiles.ReadOnly = true;
            txtFiles.Dock = DockStyle.Fill;
            Controls.Add(txtFiles);
        }

        /// <summary>The files the viewer was asked to show, as the caller last set them.</summary>
        protected virtual IEnumerable<string> Files
        {
            get { return new string[0]; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            txtFiles.Lines = new[] { Text + " is not installed on this machine. Asked to show:" }.Concat(Files).ToArray();
            txtFiles.Select(0, 0);
        }

        /// <summary>One line per row of the file table a viewer was handed: the row's values.</summary>
        internal static IEnumerable<string> Rows(DataSet oDs)
        {
            if (oDs == null || oDs.Tables.Count == 0)
                return new string[0];
            return oDs.Tables[0].Rows.Cast<DataRow>()
                .Select(r => string.Join("  ", r.ItemArray.Select(o => o.ToString()).Where(s => s.Trim().Length > 0)));
        }
    }
}

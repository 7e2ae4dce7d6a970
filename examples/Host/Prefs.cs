using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Host
{
    /// <summary>What the suite's main window does around the preferences and settings dialogs (part "prefs7").</summary>
    internal static class PrefsHost
    {
        internal delegate int GetQuery(ref ArrayList roSql, ref string rsErr);

        /// <summary>
        /// The suite's settings window: shows a settings page (frmCRSettings, frmBOMSettings) with OK and Cancel; on OK it
        /// runs the statements the page's GetQueryForExecution returns, as the suite's caller does.
        /// </summary>
        internal static void Settings(Tools oTools, Form oPage, GetQuery fQuery)
        {
            Button btnOK = new Button { Name = "btnHostOK", Text = "OK", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnHostCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOK);
            oPage.Controls.Add(pnlButtons);
            oPage.Height += pnlButtons.Height;
            oPage.AcceptButton = btnOK;
            oPage.CancelButton = btnCancel;
            if (oPage.ShowDialog() != DialogResult.OK) return;
            ArrayList oSql = new ArrayList();
            string sErr = string.Empty;
            string[] saResults = null;
            if (fQuery(ref oSql, ref sErr) != 1 || oTools.ExecuteSQL(oTools.Native, oSql.Cast<string>().Where(s => s.Length > 0).ToArray(), ref saResults, ref sErr) != 1)
                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}

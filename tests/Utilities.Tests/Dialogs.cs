using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Utilities.Tests
{
    /// <summary>
    /// Test machinery: while a job runs, hands each modal dialog of type T it opens (on this thread) to the
    /// test's action once, which works it as a user would (see Find / Click). Use:
    /// using (new Dialogs&lt;frmX&gt;(f => { Dialogs.Find&lt;TextBox&gt;(f, "txtFilter").Text = "x"; Dialogs.Click(f, "btnOK"); })) { ...job... }
    /// </summary>
    public sealed class Dialogs<T> : IDisposable where T : Form
    {
        private readonly Timer oTimer = new Timer { Interval = 100 };
        private readonly List<Form> oDone = new List<Form>();
        public int Count { get { return oDone.Count; } }

        public Dialogs(Action<T> oAct)
        {
            oTimer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(f is T) || !f.Visible || !f.Modal || f.InvokeRequired || oDone.Contains(f)) continue;
                    oDone.Add(f);
                    oAct((T)f);
                }
            };
            oTimer.Start();
        }

        public void Dispose()
        {
            oTimer.Stop();
            oTimer.Dispose();
        }
    }

    public static class Dialogs
    {
        public static TControl Find<TControl>(Control oParent, string sName) where TControl : Control
        {
            return (TControl)oParent.Controls.Find(sName, true).Single();
        }

        public static void Click(Control oParent, string sButton)
        {
            Find<Button>(oParent, sButton).PerformClick();
        }

        /// <summary>Makes the first grid row (after filtering) current, as a click on it does.</summary>
        public static void PickFirstRow(Control oParent)
        {
            DataGridView oGrid = Find<DataGridView>(oParent, "grdList");
            oGrid.CurrentCell = oGrid.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
        }
    }
}

// Stands in for DevExpress.XtraTab.XtraTabControl and XtraTabPage as the first commit's files use them:
// a Windows Forms tab control and its pages.
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }
    }

    public class XtraTabPage : TabPage
    {
    }
}

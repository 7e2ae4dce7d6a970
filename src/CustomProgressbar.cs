using cCustomRepositoryProgressBar;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils;

namespace Utilities
{
    /// <summary>
    ///  CustomProgressbar have the option to get the Customized  progressbar repository item to show Notification in the Progrssbar area
    /// </summary>
    public class CustomProgressbar
    {
        /// <summary>
        /// Returns a progress bar item that shows its title, or null if creating it throws.
        /// </summary>
        public RepositoryItemProgressBar GetCustomProgressBar()
        {
            RepositoryItemProgressBar oTempRepositoryItemProgressBar = null;
            try
            {
                ProgressBarRepositoryItem rpiProgressBar = new ProgressBarRepositoryItem();
                rpiProgressBar.ShowTitle = true;
                oTempRepositoryItemProgressBar = rpiProgressBar;
            }
            catch
            {
            }
            return oTempRepositoryItemProgressBar;
        }
    }
}

using DevExpress.XtraEditors.Repository;

namespace cCustomRepositoryProgressBar
{
    /// <summary>
    /// The suite's progress-bar editor for grid cells: a progress bar that can show its title (the notification text)
    /// over the bar (ShowTitle).
    /// </summary>
    public class ProgressBarRepositoryItem : RepositoryItemProgressBar
    {
    }
}

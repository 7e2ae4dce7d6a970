// Stands in for DevExpress.Data (ColumnSortOrder, SelectionChangedEventArgs) as the first commit's files use it.
using System;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

// Stand-in for the third-party themed data grid: a plain WPF DataGrid that keeps the base DataGrid style.
namespace ActiproSoftware.Windows.Controls.DataGrid
{
    /// <summary>A data grid; the base <see cref="System.Windows.Controls.DataGrid"/> does all the work.</summary>
    public class ThemedDataGrid : System.Windows.Controls.DataGrid
    {
    }
}

/*
 * Builds the linear renumbering view and publishes its data grid through a static field.
 */
namespace GalriDor.View
{
    using GalriDor.ViewModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RenumberLinear.xaml
    /// </summary>
    public partial class RenumberLinearView : UserControl
    {
        /// <summary>
        /// Static, so it refers to the grid of the most recently constructed view.
        /// </summary>
        public static DataGrid dataGrid;
        public RenumberLinearView()
        {
            this.InitializeComponent();
            dataGrid = linearDataGrid;
        }
    }
}

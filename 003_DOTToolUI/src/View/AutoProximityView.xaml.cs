/*
 * Exposes the three grids of the most recently constructed view through static fields, so other
 * code can reach them without holding the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for AutoProximityView.xaml
    /// </summary>
    public partial class AutoProximityView : UserControl
    {
        public static DataGrid dataGrid1;
        public static DataGrid dataGrid2;
        public static DataGrid dataGrid3;

        public AutoProximityView()
        {
            InitializeComponent();

            // Each new instance overwrites these fields, so only the latest view's grids stay
            // reachable.
            dataGrid1 = theDataGrid1;
            dataGrid2 = theDataGrid2;
            dataGrid3 = theDataGrid3;
        }
    }
}

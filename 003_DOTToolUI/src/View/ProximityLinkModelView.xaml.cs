/*
 * Keeps a header checkbox in step with the per-row checkboxes of a data grid of LinkElementData
 * rows. Header check and uncheck events hand the grid to the view model's handlers. Row events
 * count checked rows to set or clear the header. The grid is exposed through a static field that
 * each new instance overwrites in its constructor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalriDor.Common;
using GalriDor.ViewModel;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for ProximityLinkModelView.xaml
    /// </summary>
    public partial class ProximityLinkModelView : UserControl
    {
        public static DataGrid dataGrid;
        private ProximityLinkModelViewModel viewModel;
        public ProximityLinkModelView()
        {
            InitializeComponent();
            dataGrid = datagrid1;
        }

        private void headerchkbx_Checked(object sender, RoutedEventArgs e)
        {
            // The view model is read from DataContext on every event, so a null or different
            // context makes the handler do nothing.
            viewModel = DataContext as ProximityLinkModelViewModel;
            if (viewModel != null) 
                viewModel.Headerchkbx_Checked_Handler(dataGrid);
        }

        private void headerchkbx_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel = DataContext as ProximityLinkModelViewModel;
            if (viewModel != null) 
                viewModel.Headerchkbx_UnChecked_Handler(dataGrid);
        }

        private void TestCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var count = 0;
            foreach (LinkElementData item in dataGrid.ItemsSource)
            {
                if (item.Checked)
                    count = count + 1;
            }
            // The header is checked only when every row is checked, e.g. 3 of 3; an empty source
            // gives 0 equals 0 and also checks it.
            if (count == datagrid1.ItemsSource.OfType<LinkElementData>().Count())
                headerchkbx.IsChecked = true;
        }

        private void TestCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (LinkElementData item in dataGrid.ItemsSource)
            {
                // Any unchecked row clears the header, and this repeats once per unchecked row.
                if (!item.Checked)
                    UnCheckHeaderCheckbox();
            }
        }

        public void UnCheckHeaderCheckbox()
        {
            // Detaching first stops clearing the header from reaching the view model's uncheck
            // handler.
            headerchkbx.Unchecked -= headerchkbx_Unchecked;
            headerchkbx.IsChecked = false;
            headerchkbx.Unchecked += headerchkbx_Unchecked;
        }

        private void datagrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

    }
}

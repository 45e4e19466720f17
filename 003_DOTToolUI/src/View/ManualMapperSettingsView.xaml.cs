/*
 * Code-behind for a WPF user control that forwards its control events to a
 * ManualMapperSettingsViewModel taken from the DataContext. Each handler re-reads DataContext with
 * an "as" cast and stores it in the shared field. It calls the view-model method only when the
 * cast succeeds, so events raised before a matching DataContext is set do nothing. Mouse-down
 * handlers on nearby elements set the radio buttons' and checkboxes' IsChecked directly, so
 * clicking there acts like clicking the control itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalriDor.ViewModel;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for ManualMapperSettingsView.xaml
    /// </summary>
    
    public partial class ManualMapperSettingsView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Overwritten by every handler before use, so it only holds the last cast result, which
        /// may be null.
        /// </summary>
        ManualMapperSettingsViewModel manualMapperSettingsVM;

        public ManualMapperSettingsView()
        {
            InitializeComponent();            
        }
        /// <summary>
        /// This handler and the host-model one call the same view-model method, so the view model
        /// must read the current selection itself.
        /// </summary>
        private void RadioLinkModel_Checked(object sender, RoutedEventArgs e)
        {
            manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

            if (manualMapperSettingsVM != null)
            {
                manualMapperSettingsVM.LinkHost_CheckedChanged();
            }
        }

        private void RadioHostModel_Checked(object sender, RoutedEventArgs e)
        {

            manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

            if (manualMapperSettingsVM != null)
            {
                manualMapperSettingsVM.LinkHost_CheckedChanged();
            }
        }

		private void destinationElementCmbBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

            if (manualMapperSettingsVM != null)
            {
                manualMapperSettingsVM.DestinationElementType_SelectionChanged();
            }
        }

		/// <summary>
		/// The Checked and Unchecked handlers both call CreateNewConfig_CheckedChanged, which
		/// leaves the view model to read the new checkbox state.
		/// </summary>
		private void CreateConfigCheckbox_Checked(object sender, RoutedEventArgs e)
		{
			manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

			if (manualMapperSettingsVM != null)
			{
				manualMapperSettingsVM.CreateNewConfig_CheckedChanged();
			}
		}
		private void CreateConfigCheckbox_UnChecked(object sender, RoutedEventArgs e)
		{
			manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

			if (manualMapperSettingsVM != null)
			{
				manualMapperSettingsVM.CreateNewConfig_CheckedChanged();
			}
		}
		private void repeatModeChxbox_Unchecked(object sender, RoutedEventArgs e)
		{
			return;
		}
		private void repeatModeChxbox_Checked(object sender, RoutedEventArgs e)
		{
			return;
		}

        private void cmbExistingConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

			if (manualMapperSettingsVM != null)
			{
				manualMapperSettingsVM.CmbExistingConfig_SelectionChanged();
			}
		}

        private void sourceElementCmbBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

			if (manualMapperSettingsVM != null)
			{
				manualMapperSettingsVM.sourceElementCmbBx_SelectionChanged();
			}
		}

		private void CrtNewConfigText_TextChanged(object sender, TextChangedEventArgs e)
		{
			manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

			if (manualMapperSettingsVM != null)
			{
				manualMapperSettingsVM.TextChanged();
			}
		}

		/// <summary>
		/// Uses the sender instead of a named control, so one handler can serve several combo boxes
		/// and pass the chosen item's text.
		/// </summary>
		private void CmbBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox cmbBox = sender as ComboBox;
			manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

			// SelectedItem is null when the selection is cleared, for example when the items are
			// replaced, and that case is skipped rather than sending a null string.
			if (manualMapperSettingsVM != null && cmbBox != null && cmbBox.SelectedItem != null)
			{
				manualMapperSettingsVM.CmbBoxSelectionChanged(cmbBox.SelectedItem.ToString());
			}
		}

		private void radioHostModel_Checked_1(object sender, RoutedEventArgs e)
		{

		}
		/// <summary>
		/// WPF can raise Loaded again when the control is re-added to the visual tree, so
		/// ManualMapperLoaded may run more than once.
		/// </summary>
		private void ManualMapper_Loaded(object sender, RoutedEventArgs e)
		{ 
            manualMapperSettingsVM = this.DataContext as ManualMapperSettingsViewModel;

			if (manualMapperSettingsVM != null)
			{
				manualMapperSettingsVM.ManualMapperLoaded();
			}
		}

        /// <summary>
        /// Setting IsChecked to true raises Checked only if the button was unchecked, and it clears
        /// the other buttons in the same radio group.
        /// </summary>
        private void LinkModel_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.radioLinkModel.IsChecked = true; 
        }

        private void HostModel_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.radioHostModel.IsChecked = true;
        }

        private void RepeatMode_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Returns early so that clicks on the surrounding element cannot change a disabled
            // checkbox.
            if (!this.repeatModeChxbox.IsEnabled)
            {
                return;
            }

            // An indeterminate (null) IsChecked matches neither branch, so the click then leaves
            // the checkbox unchanged.
            if (this.repeatModeChxbox.IsChecked == false)
            {
                this.repeatModeChxbox.IsChecked = true;
            }
            else if(this.repeatModeChxbox.IsChecked == true)
            {
                this.repeatModeChxbox.IsChecked = false;
            }
        }

        private void CreateConfig_PreviweMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same toggle as repeat mode; the brace block that follows only adds a scope.
            if (!this.CreateConfigCheckbox.IsEnabled)
            {
                return;
            }
            {
                if (this.CreateConfigCheckbox.IsChecked == false)
                {
                    this.CreateConfigCheckbox.IsChecked = true;
                }
                else if (this.CreateConfigCheckbox.IsChecked == true)
                {
                    this.CreateConfigCheckbox.IsChecked = false;
                }
            }

        }
    }
}

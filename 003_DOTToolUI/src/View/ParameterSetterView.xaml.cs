/*
 * Code-behind for a WPF user control that relays control events to a ParameterSetterViewModel held
 * in the DataContext. Each handler reads the DataContext again, casts it, and calls the matching
 * view-model method only when the cast succeeds. The PreviewMouseDown handlers flip the named
 * radio buttons and check boxes in code. That raises their Checked or Unchecked events, so a mouse
 * press reaches the view model through the same handlers as a direct click.
 */
using System.Windows.Controls;
using GalriDor.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for ParameterSetterView.xaml
    /// </summary>
    public partial class ParameterSetterView : UserControl
    {
        /// <summary>
        /// Reassigned from DataContext at the start of each handler, so it follows whatever
        /// DataContext is current and holds no state of its own between events.
        /// </summary>
        ParameterSetterViewModel viewModel;
        public ParameterSetterView()
        {
            InitializeComponent();
        }

        private void RadioProject_Checked(object sender, RoutedEventArgs e)
        {
            // Events raised before a ParameterSetterViewModel is set as DataContext fail the cast
            // and are ignored, including any Checked event raised while the markup is being
            // loaded.
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            {
                viewModel.RadioBtnProject_Checked();
            }
        }
        private void RadioSelection_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            {
                viewModel.RadioBtnSelection_Checked();
            }
        }
        private void RadioView_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            {
                viewModel.RadioBtnView_Checked();
            }
        }
        // signal to handle destination element type
        private void destinationElementCmbBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both the sender and its selected item must be non-null before the item's text is
            // passed on, so clearing the selection sends nothing to the view model.
            ComboBox cmbbox = sender as ComboBox;
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null && cmbbox != null && cmbbox.SelectedItem != null)
            viewModel.DestinationElementType_SelectionChanged(cmbbox.SelectedItem.ToString());
        }

        /// <summary>
        /// This handler and the Unchecked one below call two separate view-model methods for the
        /// two states.
        /// </summary>
        private void checkboxValidation_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.ValidatationCheckBox();
        }

        private void checkboxValidation_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.ValidatationUnCheckBox();
        }

        private void CmbValidationParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.ValidationParam_SelectionChanged();
        }

        /// <summary>
        /// Checked and Unchecked both call CreateNewConfig_CheckedChanged, so the view model must
        /// read the check box state itself rather than rely on which event fired.
        /// </summary>
        private void CreateConfigCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.CreateNewConfig_CheckedChanged();
        }

        private void CreateConfigCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.CreateNewConfig_CheckedChanged();
        }

        private void CmbExistingConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.CmbExistingConfig_SelectionChanged();
        }

        private void ParameterValueCmbbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.ParameterValueCmbbx_SelectionChanged();
        }

        private void CmbBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmbbox = sender as ComboBox;
            viewModel = this.DataContext as ParameterSetterViewModel;
            // Unlike the destination combo handler, an empty selection is still forwarded, and the
            // null-conditional passes null as the text.
            if(viewModel != null)
            viewModel.CmbBoxSelectionChanged(cmbbox.SelectedItem?.ToString());
        }

        /// <summary>
        /// Fires on every text edit, so the view model is notified for each keystroke.
        /// </summary>
        private void SrcParamText_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.SrcParamText_TextChanged();

        }

        private void CrtNewConfigText_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.TextChanged();
        }

        private void checkbox_ImportSourceParamValue_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.Checkbox_ImportSourceParamValue_Checked();
        }

        private void checkbox_ImportSourceParamValue_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.Checkbox_ImportSourceParamValue_Unchecked();
        }

        /// <summary>
        /// Runs when the control is loaded, by which point a DataContext set by the host is
        /// normally available to the cast.
        /// </summary>
        private void ParameterSetter_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ParameterSetterViewModel;
            if (viewModel != null)
            viewModel.ParameterSetterLoaded();
        }

        private void ProjectRadioBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Setting IsChecked to true raises Checked only if the button was unchecked, which
            // then calls RadioProject_Checked. Pressing when it is already checked changes nothing
            // and does not notify the view model.
            projectRadioBtn.IsChecked = true;
        }

        private void ViewRadioBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            viewRadioBtn.IsChecked = true;
        }
        private void Selection_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            selectionRadioBtn.IsChecked = true;
        }

        private void Validation_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A disabled check box is left alone, so pressing a disabled option never changes its
            // state or reaches the view model.
            if (validationCheckBox.IsEnabled == false)
                return;

            // Flips the state between false and true, which raises Unchecked or Checked in turn. A
            // null (indeterminate) state matches neither branch and stays as it is.
            if (validationCheckBox.IsChecked == false)
                validationCheckBox.IsChecked = true;
            else if (validationCheckBox.IsChecked == true)
                validationCheckBox.IsChecked = false;
        }

        private void AutoSetMapping_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (autoSetMappingCheckBox.IsEnabled == false)
                return;

            // Same toggle as Validation_PreviewMouseDown, but no Checked or Unchecked handler for
            // this check box is defined here, so only the check box state changes.
            if (autoSetMappingCheckBox.IsChecked == false)
                autoSetMappingCheckBox.IsChecked = true;
            else if (autoSetMappingCheckBox.IsChecked == true)
                autoSetMappingCheckBox.IsChecked = false;
        }

        private void ImportSource_previwMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (checkboxImportSourceParamValue.IsEnabled == false)
                return;

            // Toggling this check box raises the import-source Checked or Unchecked handler, and
            // the view model then gets the matching call.
            if (checkboxImportSourceParamValue.IsChecked == false)
                checkboxImportSourceParamValue.IsChecked = true;
            else if (checkboxImportSourceParamValue.IsChecked == true)
                checkboxImportSourceParamValue.IsChecked = false;
        }

        private void CreateConfig_PreviweMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (checkboxCrtNewConfig.IsEnabled == false)
                return;

            // Either direction of this toggle ends in CreateNewConfig_CheckedChanged, through the
            // shared Checked and Unchecked handlers.
            if (checkboxCrtNewConfig.IsChecked == false)
                checkboxCrtNewConfig.IsChecked = true;
            else if (checkboxCrtNewConfig.IsChecked == true)
                checkboxCrtNewConfig.IsChecked = false;
        }
    }
}

/*
 * Forwards user actions on the proximity parameter mapper control to its view model, and keeps a
 * few input rules in the view itself. Most handlers re-read DataContext as
 * ProximityParameterMapperViewModel before calling, so they follow the current binding and do
 * nothing when the context is missing or of another type. The outline text box shows a fixed hint
 * string while empty and unfocused, clears it on focus, and filters typed characters to digits,
 * one dot and one minus sign. Preview mouse-down handlers set or toggle radio buttons and
 * checkboxes in code, which raises their Checked or Unchecked handlers and so reaches the view
 * model.
 */
namespace GalriDor.View
{
    using GalriDor.ViewModel;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Interaction logic for ProximityParameterMapperView.xaml
    /// </summary>
    public partial class ProximityParameterMapperView : UserControl
    {
        /// <summary>
        /// Assigned by each handler that reads DataContext; the two export-checkbox handlers call
        /// through whatever value was stored last.
        /// </summary>
        private ProximityParameterMapperViewModel viewModel;
        /// <summary>
        /// Needs at least one character, all digits, dots or minus signs; it is applied to each
        /// typed fragment, not to the whole text, so the dot and minus counts are checked
        /// separately.
        /// </summary>
        static readonly Regex rgx = new Regex(@"^[0-9.-]+$");
        // These variables should never change, they are hard coded for the user experience
        private const string _outlineTooltipContent = "The Distance from Source Element default value is 0.5";
        public ProximityParameterMapperView()
        {
            this.InitializeComponent();
        }

        private void sourceElementCmbBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-read on every event, so a DataContext set or replaced after construction is used;
            // the null-conditional call is skipped when the context is not this view model type.
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.SourceElementCmbBx_SelectionChanged();
        }
        private void txt_zAxis_TextChanged(object sender, TextChangedEventArgs e)
        {

            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            // Shares txt_TextChanged with txtOutline_TextChanged, so the view model gets the same
            // notification for either text box.
            viewModel?.txt_TextChanged();
        }


        private void RadioLinkModel_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            // Both radio buttons call the same LinkHost_CheckedChanged, with no argument saying
            // which one was checked.
            viewModel?.LinkHost_CheckedChanged();
        }

        private void RadioHostModel_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.LinkHost_CheckedChanged();
        }
        private void LinkModel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Setting IsChecked in code raises RadioLinkModel_Checked, which notifies the view
            // model; a radio button that is already checked raises nothing.
            RadioLinkModel.IsChecked = true;

        }

        private void HostModel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            RadioHostModel.IsChecked = true;
        }
        private void destinationElementCmbBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.DestinationElementType_SelectionChanged();
        }


        private void txtOutline_GetFocused(object sender, RoutedEventArgs e)
        {

            string txtOultineTrimmedText = txtOutline.Text.Trim();
           
            // The trimmed text is compared, so the hint still matches if padded with spaces;
            // clearing it raises txtOutline_TextChanged.
            if (txtOultineTrimmedText == _outlineTooltipContent)
            {
                txtOutline.Text = "";
            }

        }

        private void txtOutline_LostFocused(object sender, RoutedEventArgs e)
        {
            
            // Only null or empty text gets the hint back; whitespace-only text stays as typed, and
            // assigning the hint notifies the view model through txtOutline_TextChanged.
            if (string.IsNullOrEmpty(txtOutline.Text))
            {
                txtOutline.Text = _outlineTooltipContent;
            }
        }


        private void txtOutline_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any fragment with a character outside digits, dot and minus; for example 'a'
            // is handled and never reaches the box, while '7' passes.
            e.Handled = !IsTaxtNum(e.Text);
            // A second dot is rejected: with text '1.5', typing '.' finds a dot at index 1, so the
            // input is handled.
            if ((e.Text == ".") && (((TextBox)sender).Text.IndexOf('.') > -1))
            { e.Handled = true; return; }
            // Only one minus sign is allowed in the whole text; its position is not checked.
            if ((e.Text == "-") && (((TextBox)sender).Text.IndexOf('-') > -1))
            { e.Handled = true; return; }
            if ((e.Text == "\"") && (((TextBox)sender).Text.IndexOf('"') > -1))
            { e.Handled = true; return; }
        }

        /// <summary>
        /// Returns false for empty text, because the pattern needs at least one character.
        /// </summary>
        private bool IsTaxtNum(string text)
        {
            return rgx.IsMatch(text);
        }

        private void txtOutline_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.txt_TextChanged();
        }

        private void ValidationCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and unchecked both call ValidationParam_CheckedChanged, with no argument
            // giving the new state.
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.ValidationParam_CheckedChanged();
        }

        private void ValidationCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.ValidationParam_CheckedChanged();
        }

        private void Validation_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A disabled checkbox is left unchanged; otherwise the state flips between true and
            // false, and a null (indeterminate) state is left as it is.
            if (!ValidationCheckbox.IsEnabled)
                return;

            if (ValidationCheckbox.IsChecked == false)
                ValidationCheckbox.IsChecked = true;
            else if (ValidationCheckbox.IsChecked == true)
                ValidationCheckbox.IsChecked = false;
        }
        private void CmbValidationParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.ValidationParam_SelectionChanged();
        }

        private void validationParameterValueCmbbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.ValidationParameterValueCmbbx_SelectionChanged();
        }

        private void Auto_ProximityCheckbox_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void Auto_ProximityCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
        }
        private void ExportSourceParamValueCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // There is no null check here, so a view model must already have been stored by an
            // earlier handler such as ProximityMapper_Loaded.
            viewModel.ExportSourceParamValueCheckbox_Checked();
        }

        private void ExportSourceParamValueCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
            viewModel.ExportSourceParamValueCheckbox_UnChecked();
        }

        private void CmbBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items reach the view model as their ToString text; when nothing is selected,
            // SelectedItem is null and null is passed.
            ComboBox comboBox = sender as ComboBox;
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.CmbBoxSelectionChanged(comboBox.SelectedItem?.ToString());
        }

        private void TxtConfig_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            
        }

        private void CreateConfigCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.CreateNewConfig_CheckedChanged();
        }

        private void CreateConfigCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.CreateNewConfig_CheckedChanged();
        }

        private void CrtNewConfigText_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.TextChanged();
        }

        private void ProximityMapper_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            // The view model's own load step starts here, once the control is loaded, since the
            // constructor never touches the view model.
            viewModel?.ProximityMapperLoaded();
        }

        private void CmbExistingConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel = this.DataContext as ProximityParameterMapperViewModel;
            viewModel?.CmbExistingConfig_SelectionChanged();
        }

        private void CreateConfig_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!CreateConfigCheckbox.IsEnabled)
                return;

            // Same toggle as Validation_PreviewMouseDown; the change raises
            // CreateConfigCheckbox_Checked or _UnChecked, which notify the view model.
            if (CreateConfigCheckbox.IsChecked == false)
                CreateConfigCheckbox.IsChecked = true;
            else if (CreateConfigCheckbox.IsChecked == true)
                CreateConfigCheckbox.IsChecked = false;
        }

        private void AutoProximity_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!Auto_ProximityCheckbox.IsEnabled)
                return;

            // The Auto_ProximityCheckbox handlers have empty bodies, so in this view toggling
            // changes only the checkbox state.
            if (Auto_ProximityCheckbox.IsChecked == false)
                Auto_ProximityCheckbox.IsChecked = true;
            else if (Auto_ProximityCheckbox.IsChecked == true)
                Auto_ProximityCheckbox.IsChecked = false;
        }

        private void ExportSource_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!ExportSourceParamValueCheckbox.IsEnabled)
                return;

            // The change raises the export checkbox handlers, which call the view model through
            // the stored field.
            if (ExportSourceParamValueCheckbox.IsChecked == false)
                ExportSourceParamValueCheckbox.IsChecked = true;
            else if (ExportSourceParamValueCheckbox.IsChecked == true)
                ExportSourceParamValueCheckbox.IsChecked = false;

        }

        private void ExportSrcParamValTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void ExportSrcParamValTxtBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void ExportSrcParamValTxtBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}

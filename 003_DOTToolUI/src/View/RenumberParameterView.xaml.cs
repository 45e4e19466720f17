/*
 * Forwards user interaction on the renumbering panel to RenumberParameterViewModel. Most handlers
 * re-read DataContext, cast it, and call the matching view-model method only when the cast
 * succeeds. The cast result is stored in one shared field, which the four text-change handlers
 * reuse without refreshing. Digits-only filtering for the starting and increment boxes happens
 * here, before any text reaches the view model. The PreviewMouseDown handlers check a named radio
 * button or toggle a named checkbox, which raises its Checked or Unchecked event and so reaches
 * the view model through the same handlers.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using GalriDor.ViewModel;

namespace GalriDor.View
{
    public partial class RenumberParameterView : UserControl
    {
        public RenumberParameterView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Last DataContext cast to the view model, overwritten by every handler that re-reads
        /// DataContext; null when DataContext is unset or of another type.
        /// </summary>
        RenumberParameterViewModel renumber_ViewModel;
        private void destinationElementCmbBx_SelectionChanged(object sender, SelectionChangedEventArgs e)

        {
            // The selected item is passed as its ToString() text, so the view model matches on the
            // displayed string; a selection cleared to null is not forwarded.
            ComboBox cmbx = sender as ComboBox;
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null && cmbx != null && cmbx.SelectedItem != null)
                renumber_ViewModel.DestinationElementType_SelectionChanged(cmbx.SelectedItem.ToString());
        }

        private void CmbValidationParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The sender is not inspected; the view model reads the new selection itself through
            // its bound state.
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.ValidationParam_SelectionChanged();
        }

        private void radioValidationBtn_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
            {
                renumber_ViewModel.RadioBtnValidation_Checked();
            }
        }

        private void radioSelectionBtn_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
            {
                renumber_ViewModel.RadioBtnSelection_Checked();
            }
        }

        private void prefixTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Unlike the other handlers, this one uses the cached view model instead of re-reading
            // DataContext, so text changes raised before any other handler or Loaded has cached it
            // are not forwarded.
            var textBox = sender as TextBox;
            if (renumber_ViewModel != null)
                renumber_ViewModel.PrefixTextBox_TextChanged(textBox.Text);
        }

        private void startingTxtBx_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Uses the cached view model; text arriving here has already passed the digits-only
            // filter in startingTxtBx_PreviewTextInput.
            var textBox = sender as TextBox;
            if (renumber_ViewModel != null)
                renumber_ViewModel.StartingTxtBx_TextChanged(textBox.Text);
        }

        private void suffixTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Uses the cached view model, as the prefix handler does; the suffix box has no input
            // filter, so any text is forwarded.
            var textBox = sender as TextBox;
            if (renumber_ViewModel != null)
                renumber_ViewModel.SuffixTxtBox_TextChanged(textBox.Text);
        }

        private void incrementTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Uses the cached view model; typed input is limited to digits by
            // incrementTxtBox_PreviewTextInput.
            var textBox = sender as TextBox;
            if (renumber_ViewModel != null)
                renumber_ViewModel.IncrementTxtBox_TextChanged(textBox.Text);
        }

        private void startingTxtBx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards the typed text: any character outside 0-9
            // matches, so "7" is accepted while "-", "." or "a" is dropped before the box changes.
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);
        }

        private void incrementTxtBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same digits-only rule as the starting box, so typing "2" is kept and "x" is
            // rejected.
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);
        }

        private void ZigZagBtn_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.ZigZagradiobtn_Checked();
        }

        private void linearRadiobtn_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.LinearRadiobtn_Checked();
        }

        private void clickAndGoradiobtn_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.ClickAndGoradiobtn_Checked();
        }

        /// <summary>
        /// Checked and Unchecked both call the same view-model method, so that method must read the
        /// current checkbox state itself rather than assume a direction.
        /// </summary>
        private void CreateConfigCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.CreateNewConfig_CheckedChanged();
        }

        private void CreateConfigCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.CreateNewConfig_CheckedChanged();
        }

        private void SelectExistingConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.CmbExistingConfig_SelectionChanged();
        }

        private void ParameterValueCmbbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
            {
                renumber_ViewModel.ParameterValueCmbbx_SelectionChanged();
            }
        }

        private void ParamTobeNumberCmbbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
            {
                renumber_ViewModel.ParamTobeNumberCmbbx_SelectionChanged();
            }
        }

        /// <summary>
        /// The new text is not passed along; the view model is only told that the text changed.
        /// </summary>
        private void CrtNewConfigText_TextChanged(object sender, TextChangedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
            {
                renumber_ViewModel.TextChanged();
            }
        }

        private void radioNone_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.RadioNonebtn_Checked();
        }

        /// <summary>
        /// Checking and unchecking go to two separate view-model methods, unlike the create-config
        /// checkbox, which shares one.
        /// </summary>
        private void checkboxValidation_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.ValidateCheckBox();
        }

        private void checkboxValidation_Unchecked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.ValidateUnCheckBox();
        }

        private void ProjectRadioBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Setting IsChecked to true raises Checked only when the button was not already
            // checked, so repeated clicks do not call the view model again.
            radioValidationBtn.IsChecked = true;
        }

        private void Selection_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            radioSelectionBtn.IsChecked = true;
        }

        private void None_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            radioNone.IsChecked = true;
        }

        private void Validation_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A disabled checkbox is left alone, so clicks here cannot change a value the user is
            // not allowed to edit.
            if (!CheckboxValidation.IsEnabled)
                return;

            // Toggles between false and true; an indeterminate (null) state matches neither branch
            // and stays unchanged. Each change raises Checked or Unchecked, which then calls
            // ValidateCheckBox or ValidateUnCheckBox.
            if (CheckboxValidation.IsChecked == false)
                CheckboxValidation.IsChecked = true;

            else if (CheckboxValidation.IsChecked == true)
                CheckboxValidation.IsChecked = false;
        }

        private void CreateConfig_PreviweMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same guard and toggle as Validation_PreviewMouseDown; either transition reaches
            // CreateNewConfig_CheckedChanged through the Checked and Unchecked handlers.
            if (!CreateConfigCheckbox.IsEnabled)
                return;

            if (CreateConfigCheckbox.IsChecked == false)
                CreateConfigCheckbox.IsChecked = true;

            else if (CreateConfigCheckbox.IsChecked == true)
                CreateConfigCheckbox.IsChecked = false;
        }

        private void ZigZagBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Checking the button raises ZigZagBtn_Checked, which forwards to
            // ZigZagradiobtn_Checked.
            ZigZagBtn.IsChecked = true;
        }

        private void LinearBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LinearBtn.IsChecked = true;
        }

        private void ClickAndGoBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ClickAndGoBtn.IsChecked = true;
        }

        private void XAscendRadioBtn_PreviewMousedown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only sets the button's IsChecked; no handler shown here forwards the axis-direction
            // buttons to the view model.
            XAscendRadioBtn.IsChecked = true;
        }

        private void XdescendRadioBtn_previewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            XdescendRadioBtn.IsChecked = true;
        }

        private void YascendRadioBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            YascendRadioBtn.IsChecked = true;
        }

        private void YdesendRadioBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            YdesendRadioBtn.IsChecked = true;
        }

        private void RenumberParameter_Loaded(object sender, RoutedEventArgs e)
        {
            // The first point where the view model is cached for the text-change handlers, besides
            // any earlier event that re-read DataContext.
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.RenumberLoaded();
        }

        private void radioView_Checked(object sender, RoutedEventArgs e)
        {
            renumber_ViewModel = this.DataContext as RenumberParameterViewModel;
            if (renumber_ViewModel != null)
                renumber_ViewModel.RadioView_Checked();
        }

        private void View_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Checking radioView raises radioView_Checked, which forwards to RadioView_Checked.
            radioView.IsChecked = true;
        }
    }
}

/*
 * Forwards user-interface events from a configurator panel to a FamilyConfiguratorViewModel found
 * in the control's DataContext. Most handlers look up the view model again at the moment the event
 * fires and call one matching view-model method, doing nothing if the DataContext is absent or of
 * another type. The PreviewMouseDown handlers instead set IsChecked on named controls directly.
 * Those changes raise Checked and Unchecked events, which reach the view model through the
 * forwarding handlers. The view keeps no state of its own beyond the last view-model reference it
 * looked up.
 */
using GalriDor.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for FamilyConfiguratorView.xaml
    /// </summary>
    public partial class FamilyConfiguratorView : UserControl
    {
        /// <summary>
        /// Holds whichever view model the most recent handler found. Every handler overwrites it
        /// before reading it, so a value left over from an earlier DataContext is never used. It
        /// stays null until the first event fires.
        /// </summary>
        FamilyConfiguratorViewModel _FamilyConfiguratorModel = null;
        /// <summary>
        /// Only builds the visual tree; no view model is fetched here, because each handler
        /// resolves it from DataContext when it runs.
        /// </summary>
        public FamilyConfiguratorView()
        {
            InitializeComponent();
        }

        private void CreateConfigCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // The as cast gives null instead of throwing when DataContext is unset or holds
            // another type, and the null check then makes the event a no-op; the same guard
            // repeats in every forwarding handler below.
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.CreateNewConfig_CheckedChanged();
        }

        /// <summary>
        /// Calls the same view-model method as the Checked handler and passes no state, so both
        /// transitions of the checkbox lead to an identical call.
        /// </summary>
        private void CreateConfigCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.CreateNewConfig_CheckedChanged();
        }

        /// <summary>
        /// Passes nothing about the new selection; the view model receives only the notification
        /// that the selection changed.
        /// </summary>
        private void CmbExistingConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.CmbExistingConfig_SelectionChanged();
        }

        private void Auto_ProximityCheckbox_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void Auto_ProximityCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {

        }

        private void checkboxValidation_Checked(object sender, RoutedEventArgs e)
        {
            // Checking and unchecking map to two distinct view-model methods here, unlike the
            // create-new-config checkbox, which shares one.
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.ValidateCheckBox();
        }

        private void checkboxValidation_Unchecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.ValidateUnCheckBox();
        }

        /// <summary>
        /// Radio buttons that share a group uncheck each other, so checking one of them can also
        /// fire the other's Unchecked handler in the same user action.
        /// </summary>
        private void radioBtnClickandGo_Checked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.RadioBtnClickandGo_Checked();
        }

        private void radiobtnDoor_Checked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.RadioBtnDoorChecked();
        }

        private void radiobtnDoor_Unchecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.RadioBtnDoorUnChecked();
        }

        private void radioBtnClickandGo_Unchecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.RadioBtnClickandGo_UnChecked();
        }

        private void upperLeftChxBox_Checked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.UpperLeftChxBox_Checked();
        }

        private void upperRightChxBox_Checked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.UpperRightChxBox_Checked();
        }

        private void leftSideChxBox_Checked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.LeftSideChxBox_Checked();
        }

        private void rightSideChxBox_Checked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.RightSideChxBox_Checked();
        }

        private void upperLeftChxBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.UpperLeftChxBox_UnChecked();
        }

        private void upperRightChxBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.UpperRightChxBox_UnChecked();
        }

        private void leftSideChxBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.LeftSideChxBox_UnChecked();
        }

        private void rightSideChxBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.RightSideChxBox_UnChecked();
        }

        /// <summary>
        /// Forwards the change without the selected value, unlike the shared combo-box handler
        /// below.
        /// </summary>
        private void CmbValidationParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.ValidationParam_SelectionChanged();
        }

        private void hostModellementTypeCmbBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.HostModellementType_SelectionChanged();
        }

        /// <summary>
        /// Shared by any combo box that is attached to it; the sender identifies which one changed.
        /// </summary>
        private void CmbBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null if the sender is not a ComboBox, and the check below then
            // skips the call.
            ComboBox comboBox = sender as ComboBox;
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            // A cleared selection leaves SelectedItem null and sends nothing. Otherwise the item's
            // ToString text is passed on, which for a non-string item is whatever that type's
            // ToString returns.
            if (_FamilyConfiguratorModel != null && comboBox != null && comboBox.SelectedItem != null)
                _FamilyConfiguratorModel.CmbBoxSelectionChanged(comboBox.SelectedItem.ToString());
        }

        /// <summary>
        /// Runs on mouse press before the normal click handling. It only ever sets true: pressing
        /// an already-checked radio button changes nothing and raises no Checked event, because the
        /// value does not change.
        /// </summary>
        private void DoorRadioBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            radiobtnDoor.IsChecked = true;
        }

        private void ClickandGoRadioBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            radioBtnClickandGo.IsChecked = true;
        }

        /// <summary>
        /// Toggles the validation checkbox on press, but leaves it untouched while it is disabled.
        /// For example, false becomes true, which raises Checked and leads to the view model's
        /// checked path. An indeterminate (null) value matches neither branch and is left as it is.
        /// </summary>
        private void Validation_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!checkboxValidation.IsEnabled) return;

            if (checkboxValidation.IsChecked == false)
                checkboxValidation.IsChecked = true;
            else if (checkboxValidation.IsChecked == true)
                checkboxValidation.IsChecked = false;
        }

        /// <summary>
        /// Like the other radio-button preview handlers, this can only check the button and never
        /// uncheck it.
        /// </summary>
        private void HostModelradioBtn_PeviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            hostModelradioBtn.IsChecked = true;

        }

        /// <summary>
        /// Follows the same toggle rule as the validation checkbox: it skips the control while
        /// disabled, flips true and false, and ignores null.
        /// </summary>
        private void UpperLeftChxBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!UpperLeftChxBox.IsEnabled) return;

            if (UpperLeftChxBox.IsChecked == false)
                UpperLeftChxBox.IsChecked = true;
            else if (UpperLeftChxBox.IsChecked == true)
                UpperLeftChxBox.IsChecked = false;
        }

        /// <summary>
        /// The same toggle rule, applied to the upper-right checkbox.
        /// </summary>
        private void UpperRightChxBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!UpperRightChxBox.IsEnabled) return;

            if (UpperRightChxBox.IsChecked == false)
                UpperRightChxBox.IsChecked = true;
            else if (UpperRightChxBox.IsChecked == true)
                UpperRightChxBox.IsChecked = false;
        }

        /// <summary>
        /// The same toggle rule, applied to the left-side checkbox.
        /// </summary>
        private void LeftChxBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!LeftChxBox.IsEnabled) return;

            if (LeftChxBox.IsChecked == false)
                LeftChxBox.IsChecked = true;
            else if (LeftChxBox.IsChecked == true)
                LeftChxBox.IsChecked = false;
        }

        /// <summary>
        /// The same toggle rule, applied to the right-side checkbox.
        /// </summary>
        private void RightsideChxBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!RightsideChxBox.IsEnabled) return;

            if (RightsideChxBox.IsChecked == false)
                RightsideChxBox.IsChecked = true;
            else if (RightsideChxBox.IsChecked == true)
                RightsideChxBox.IsChecked = false;
        }

        /// <summary>
        /// Fires on every edit, including each keystroke, and passes no text, so the view model
        /// receives only the notification that the text changed.
        /// </summary>
        private void CrtNewConfigText_TextChanged(object sender, TextChangedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.CreateNewConfigTextChanged();
        }

        /// <summary>
        /// Like the config-name box, this forwards every edit of the distance box without its text.
        /// </summary>
        private void distance_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.Distance_textbox_TextChanged();
        }

        /// <summary>
        /// WPF raises Loaded each time the control enters a visual tree, so this view-model call
        /// can run more than once over the control's lifetime.
        /// </summary>
        private void FamilyConfigurator_Loaded(object sender, RoutedEventArgs e)
        {
            _FamilyConfiguratorModel = this.DataContext as FamilyConfiguratorViewModel;
            if (_FamilyConfiguratorModel != null)
                _FamilyConfiguratorModel.FamilyCongifuratorLoaded();
        }
    }
}

/*
 * Edits a Parameter Setter configuration: a destination element type, up to eight destination
 * parameters, each paired with a typed value, and an optional validation parameter and value. All
 * parameter combo boxes are filled from the same list, taken from the static `_dicElementColl` for
 * the chosen type. The validation values come from `_dicElementParameterValue`. The element count
 * is queried from the active Revit document through the current `SelectionMethod`, and the editing
 * sections are enabled only when that count is positive. Choosing Selection hides this window and
 * opens a helper window for picking. OK validates the input, copies it into
 * `UICommonData.auto_SetParameterSetterMapping` and closes the dialog.
 */
using Autodesk.Revit.DB;
using GalriDor.Common;
using DOT_Tool_Utils;
using DOT_Tool_Utils.Extension;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using static GalriDor.Common.UI_Common;

namespace GalriDor.ViewModel
{
    public class ParameterSetterViewModel : ConfigViewModelBase<Structure_ParameterSetter>
    {
        private MainWindowViewModel _mainVM;
        public MainWindow _mainWindow;
        /// <summary>
        /// Element type mapped to an int-keyed set of parameter lists; only the first inner entry's
        /// list is used.
        /// </summary>
        public static Dictionary<string, Dictionary<int, List<string>>> _dicElementColl;
        /// <summary>
        /// Element type mapped to parameter name and then to its values. Duplicates may occur and
        /// are removed when read.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<string>>> _dicElementParameterValue;
        /// <summary>
        /// Static handle to the latest instance, set in the constructor so other code can reach the
        /// open setter.
        /// </summary>
        public static ParameterSetterViewModel _parameterSetterViewModel;
        /// <summary>
        /// Starts as Project; the radio handlers change it before the element count is queried.
        /// </summary>
        public SelectionMethod SelectionMethod = SelectionMethod.Project;
        public List<Element> selectedElements = new List<Element>();
        /// <summary>
        /// After `SetParameterComboBoxes`, this holds the dictionary's own list instance when the
        /// type is found, not a copy, or a new empty list otherwise.
        /// </summary>
        public List<string> lstNotReadOnlyParam = new List<string>();
        private List<string> _destinationElementTypeCollection;
        private List<string> _cmbValidationParam;
        private List<string> _cmbValidationParamValue;
        private List<string> _cmbDesParam1;
        private List<string> _cmbDesParam2;
        private List<string> _cmbDesParam3;
        private List<string> _cmbDesParam4;
        private List<string> _cmbDesParam5;
        private List<string> _cmbDesParam6;
        private List<string> _cmbDesParam7;
        private List<string> _cmbDesParam8;
        private bool _autoSetMapping_Checked;
        private string _setElementsCount;
        private Brush _lblWarning_Foreground;
        private bool _desParamBorder_Enable;
        private bool _chooseValidatationParamBorder_Enable;
        private bool _autoSyncMappingBorder_Enable;
        private bool _importScrParamBorder_Enable;

        #region Constructors
        public ParameterSetterViewModel(MainWindowViewModel mainVM, MainWindow mainWindow) : base("ParameterSetterConfig")
        {
            _mainVM = mainVM;
            _mainWindow = mainWindow;
            _parameterSetterViewModel = this;
            // Dereferences the static `_dicElementColl`, which must be filled before construction
            // or this throws.
            DestinationElementTypeCollection = SetComboBox(_dicElementColl.Keys.ToList());
            SetParameterComboBoxes(_data);
            _mainVM.Title = _mainWindow.Title = "Parameter Setter - DOT Tool";
            _mainWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }
        #endregion

        #region Properties
        public List<string> DestinationElementTypeCollection { get => _destinationElementTypeCollection; set { _destinationElementTypeCollection = value; RaisePropertyChanged("DestinationElementTypeCollection"); } }
        /// <summary>
        /// Returns "None" for an unset type; `ErrorMessage` and `UpdateElementsCount` both test for
        /// that string.
        /// </summary>
        public string SelectedDestinationElementType { get => _data.DestEleType ?? "None"; set { _data.DestEleType = value; RaisePropertyChanged(); } }
        public bool ValidationCheckbox_IsChecked { get => _data.validationChxbox; set { _data.validationChxbox = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Read-only alias of the checkbox state; it is what OK copies into the output.
        /// </summary>
        public bool ValidationNeeded => ValidationCheckbox_IsChecked;
        public List<string> CmbValidationParam { get => _cmbValidationParam; set { _cmbValidationParam = value; RaisePropertyChanged("CmbValidationParam"); } }
        public string SelectedValidationParam { get => _data.ValidationParam ?? "None"; set { _data.ValidationParam = value; RaisePropertyChanged(); } }
        public List<string> CmbValidationParamValue { get => _cmbValidationParamValue; set { _cmbValidationParamValue = value; RaisePropertyChanged("CmbValidationParamValue"); } }
        public string SelectedValidationParamValue { get => _data.ParamValue ?? "None"; set { _data.ParamValue = value; RaisePropertyChanged(); } }
        public List<string> CmbDesParam1 { get => _cmbDesParam1; set { _cmbDesParam1 = value; RaisePropertyChanged("CmbDesParam1"); } }
        public List<string> CmbDesParam2 { get => _cmbDesParam2; set { _cmbDesParam2 = value; RaisePropertyChanged("CmbDesParam2"); } }
        public List<string> CmbDesParam3 { get => _cmbDesParam3; set { _cmbDesParam3 = value; RaisePropertyChanged("CmbDesParam3"); } }
        public List<string> CmbDesParam4 { get => _cmbDesParam4; set { _cmbDesParam4 = value; RaisePropertyChanged("CmbDesParam4"); } }
        public List<string> CmbDesParam5 { get => _cmbDesParam5; set { _cmbDesParam5 = value; RaisePropertyChanged("CmbDesParam5"); } }
        public List<string> CmbDesParam6 { get => _cmbDesParam6; set { _cmbDesParam6 = value; RaisePropertyChanged("CmbDesParam6"); } }
        public List<string> CmbDesParam7 { get => _cmbDesParam7; set { _cmbDesParam7 = value; RaisePropertyChanged("CmbDesParam7"); } }
        public List<string> CmbDesParam8 { get => _cmbDesParam8; set { _cmbDesParam8 = value; RaisePropertyChanged("CmbDesParam8"); } }
        /// <summary>
        /// Unlike the getter, the setter stores the value as given, so choosing the "None" item
        /// stores the text "None" rather than null.
        /// </summary>
        public string param1 { get => _data.DesParam1 ?? "None"; set { _data.DesParam1 = value; RaisePropertyChanged(); } }
        public string param2 { get => _data.DesParam2 ?? "None"; set { _data.DesParam2 = value; RaisePropertyChanged(); } }
        public string param3 { get => _data.DesParam3 ?? "None"; set { _data.DesParam3 = value; RaisePropertyChanged(); } }
        public string param4 { get => _data.DesParam4 ?? "None"; set { _data.DesParam4 = value; RaisePropertyChanged(); } }
        public string param5 { get => _data.DesParam5 ?? "None"; set { _data.DesParam5 = value; RaisePropertyChanged(); } }
        public string param6 { get => _data.DesParam6 ?? "None"; set { _data.DesParam6 = value; RaisePropertyChanged(); } }
        public string param7 { get => _data.DesParam7 ?? "None"; set { _data.DesParam7 = value; RaisePropertyChanged(); } }
        public string param8 { get => _data.DesParam8 ?? "None"; set { _data.DesParam8 = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Free-text values for the matching `paramN`, kept in the `SrcParamN` slots of `_data`.
        /// They may be null when nothing has been typed.
        /// </summary>
        public string value1 { get => _data.SrcParam1; set { _data.SrcParam1 = value; RaisePropertyChanged(); } }
        public string value2 { get => _data.SrcParam2; set { _data.SrcParam2 = value; RaisePropertyChanged(); } }
        public string value3 { get => _data.SrcParam3; set { _data.SrcParam3 = value; RaisePropertyChanged(); } }
        public string value4 { get => _data.SrcParam4; set { _data.SrcParam4 = value; RaisePropertyChanged(); } }
        public string value5 { get => _data.SrcParam5; set { _data.SrcParam5 = value; RaisePropertyChanged(); } }
        public string value6 { get => _data.SrcParam6; set { _data.SrcParam6 = value; RaisePropertyChanged(); } }
        public string value7 { get => _data.SrcParam7; set { _data.SrcParam7 = value; RaisePropertyChanged(); } }
        public string value8 { get => _data.SrcParam8; set { _data.SrcParam8 = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Kept on the view model rather than in `_data`; it reaches the output only through OK.
        /// </summary>
        public bool AutoSetMapping_Checked { get => _autoSetMapping_Checked; set { _autoSetMapping_Checked = value; RaisePropertyChanged("AutoSetMapping_Checked"); } }
        public string SetElementsCount { get => _setElementsCount; set { _setElementsCount = value; RaisePropertyChanged("SetElementsCount"); } }
        public Brush LblWarning_Foreground { get => _lblWarning_Foreground; set { _lblWarning_Foreground = value; RaisePropertyChanged("LblWarning_Foreground"); } }
        public bool DesParamBorder_Enable { get => _desParamBorder_Enable; set { _desParamBorder_Enable = value; RaisePropertyChanged("DesParamBorder_Enable"); } }
        public bool ChooseValidatationParamBorder_Enable { get => _chooseValidatationParamBorder_Enable; set { _chooseValidatationParamBorder_Enable = value; RaisePropertyChanged("ChooseValidatationParamBorder_Enable"); } }
        public bool AutoSyncMappingBorder_Enable { get => _autoSyncMappingBorder_Enable; set { _autoSyncMappingBorder_Enable = value; RaisePropertyChanged("AutoSyncMappingBorder_Enable"); } }
        public bool ImportScrParamBorder_Enable { get => _importScrParamBorder_Enable; set { _importScrParamBorder_Enable = value; RaisePropertyChanged("ImportScrParamBorder_Enable"); } }
        #endregion

        #region Methods
        private void SetParameterComboBoxes(Structure_ParameterSetter data)
        {
            lstNotReadOnlyParam = _dicElementColl.TryGetValue(data.DestEleType ?? "None", out var dicElementCollection) && dicElementCollection.Any() ? dicElementCollection.ElementAt(0).Value : new List<string>();
            // The assignment runs right to left, so `SetComboBox` is called once and the same
            // result goes to all nine properties. Each setter still raises its own change
            // notification.
            CmbDesParam1 = CmbDesParam2 = CmbDesParam3 = CmbDesParam4 = CmbDesParam5 = CmbDesParam6 = CmbDesParam7 = CmbDesParam8 = CmbValidationParam = SetComboBox(lstNotReadOnlyParam);
            // The validation values depend on both the type and the validation parameter, so they
            // are rebuilt after the type lists.
            SetValidationParamValues(data);
        }

        private void SetValidationParamValues(Structure_ParameterSetter data)
        {
            // A two-level lookup with null keys read as "None". For example, values ["A","B","A"]
            // become ["A","B"]. A missing type or parameter gives an empty list.
            CmbValidationParamValue = SetComboBox(_dicElementParameterValue.TryGetValue(data.DestEleType ?? "None", out var paramValues) && paramValues.TryGetValue(data.ValidationParam ?? "None", out var values) ? values.Distinct().ToList() : new List<string>());
        }

        private void UpdateElementsCount()
        {
            // A "None" type counts as 0 without touching Revit. Otherwise an active UI document
            // must exist, and the category id is derived from the type name.
            var count = SelectedDestinationElementType == "None" ? 0 : CommonData.CommonDataObj.CheckElementsCount(CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document, SelectionMethod, ConstantData.GetCategoryId(SelectedDestinationElementType));
            SetElementsCount = count + " Element(s) in Total";
            // With a count of 0 the label turns red and all four sections are disabled. With 12
            // the label reads "12 Element(s) in Total" in black and the sections are enabled.
            LblWarning_Foreground = new SolidColorBrush(count > 0 ? Colors.Black : Colors.Red);
            DesParamBorder_Enable = ChooseValidatationParamBorder_Enable = AutoSyncMappingBorder_Enable = ImportScrParamBorder_Enable = count > 0;
        }

        public void RadioBtnProject_Checked()
        {
            SelectionMethod = SelectionMethod.Project;
            UpdateElementsCount();
        }

        public void RadioBtnView_Checked()
        {
            SelectionMethod = SelectionMethod.View;
            UpdateElementsCount();
        }

        /// <summary>
        /// Unlike the other two radios, this one does not query a count. The helper's constructor
        /// raises the selection event immediately.
        /// </summary>
        public void RadioBtnSelection_Checked()
        {
            SelectionMethod = SelectionMethod.Selection;
            var helperWindow = new MainWindow(DOT_PushButton.None);
            var helperVM = new MainWindowViewModel();
            helperVM.CurrentViewModel = new ParameterSetterHelperViewModel(helperVM, helperWindow, this);
            helperWindow.DataContext = helperVM;
            // Owns the helper by the stored window handle so it stays attached to the host window.
            helperVM.SetOwner(helperWindow, CommonData.CommonDataObj.windowHandle);
            // Hidden rather than closed, so this instance and `_data` stay alive for the helper's
            // finish event; `Show` returns at once without blocking.
            _mainWindow.Hide();
            helperWindow.Show();
        }

        public void DestinationElementType_SelectionChanged(string selectedItem)
        {
            // Written first, because `SetParameterComboBoxes` reads the type from `_data`, not
            // from the argument.
            SelectedDestinationElementType = selectedItem;
            SetParameterComboBoxes(_data);
            // In Selection mode the count is not re-queried here.
            if (SelectionMethod != SelectionMethod.Selection)
                UpdateElementsCount();
            EnableUpdateButton();
        }

        public void ValidatationCheckBox() => EnableUpdateButton();
        public void ValidatationUnCheckBox() => EnableUpdateButton();

        /// <summary>
        /// Reads `ValidationParam` from `_data`, so the binding must have written the new parameter
        /// before this runs.
        /// </summary>
        public void ValidationParam_SelectionChanged()
        {
            SetValidationParamValues(_data);
            EnableUpdateButton();
        }

        public void ParameterValueCmbbx_SelectionChanged() => EnableUpdateButton();
        public void CmbBoxSelectionChanged(string selectedItem) => EnableUpdateButton();
        public void SrcParamText_TextChanged() => EnableUpdateButton();
        public void Checkbox_ImportSourceParamValue_Checked() { }
        public void Checkbox_ImportSourceParamValue_Unchecked() { }
        public void ParameterSetterLoaded() { }

        protected override void ConfigLoaded(Structure_ParameterSetter data)
        {
            SetParameterComboBoxes(data);
        }

        /// <summary>
        /// Returns true when input is invalid, after showing a message. The validation parameter
        /// and value are checked only when the checkbox is ticked.
        /// </summary>
        public override bool ErrorMessage()
        {
            if (SelectedDestinationElementType == "None")
            {
                System.Windows.Forms.MessageBox.Show("Please Select a Destination Element Type", "Message");
                return true;
            }
            if (ValidationCheckbox_IsChecked && (SelectedValidationParam == "None" || SelectedValidationParamValue == "None"))
            {
                System.Windows.Forms.MessageBox.Show("Please Select a Validation Param and its Value", "Message");
                return true;
            }
            return false;
        }

        protected override void OK(object parameter)
        {
            if (ErrorMessage())
                return;
            // A new object is built on each OK, taking a snapshot of the current selections;
            // `ConfigurationName` comes from the base class's `SelectedExistingConfig`.
            UICommonData.auto_SetParameterSetterMapping = new Auto_SetParameterSetterMapping
            {
                DestEleType = SelectedDestinationElementType,
                AutoSetMapping_Checked = AutoSetMapping_Checked,
                ValidationCbx_Checked = ValidationNeeded,
                ValidationParam = SelectedValidationParam,
                ParamValue = SelectedValidationParamValue,
                DesParam1 = param1, DesParam2 = param2, DesParam3 = param3, DesParam4 = param4,
                DesParam5 = param5, DesParam6 = param6, DesParam7 = param7, DesParam8 = param8,
                SrcParam1 = value1, SrcParam2 = value2, SrcParam3 = value3, SrcParam4 = value4,
                SrcParam5 = value5, SrcParam6 = value6, SrcParam7 = value7, SrcParam8 = value8,
                ConfigurationName = SelectedExistingConfig
            };
            // Setting `DialogResult` true closes the dialog and signals success to the code that
            // called `ShowDialog`.
            _mainWindow.DialogResult = true;
        }
        #endregion
    }
}

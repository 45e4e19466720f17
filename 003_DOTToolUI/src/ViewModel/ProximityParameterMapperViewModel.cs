/*
 * Drives a dialog that picks a source element type with up to eight source parameters, a
 * destination element type with up to eight destination parameters, a distance, and an optional
 * validation parameter and value. Choices are stored in _data. The combo lists are rebuilt from
 * four static collections that must be filled before construction: the host or linked source
 * dictionary, chosen by the radio state, plus the destination tuples and the parameter values,
 * keyed by the selected destination type. Each selection handler rebuilds the affected lists and
 * then calls EnableUpdateButton. OK checks ErrorMessage, copies every choice into UICommonData and
 * sets the window's DialogResult.
 */
using GalriDor.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using static GalriDor.Common.UI_Common;

namespace GalriDor.ViewModel
{
    public class ProximityParameterMapperViewModel : ConfigViewModelBase<Structure_ProximityParameterMapper>
    {
        private MainWindowViewModel _mainVM;
        public MainWindow _mainWindow;
        /// <summary>
        /// Maps each source element type name to its parameter names for the host model; read when
        /// radioHostModel is true.
        /// </summary>
        public static Dictionary<string, List<string>> _dicSrcHostElementColl;
        /// <summary>
        /// Same shape for the linked model; read whenever radioHostModel is false.
        /// </summary>
        public static Dictionary<string, List<string>> _dicSrcLinkedElementColl;
        /// <summary>
        /// Destination types: Item1 is the type name matched against DestEleType and Item3 holds
        /// its parameter names; Item2 is not read here.
        /// </summary>
        public static List<Tuple<string, int, List<string>>> _dicElementColl;
        /// <summary>
        /// Maps a destination type, then a parameter name, to that parameter's values, which may
        /// repeat.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<string>>> _dicElementParameterValue;
        /// <summary>
        /// Sets the radio buttons each time the view model is built.
        /// </summary>
        public static bool _linkModelAvailable;
        private List<string> _sourceElementTypeCollection;
        private List<string> _destinationElementTypeCollection;
        private List<string> _cmbValidationParam;
        private List<string> _cmbValidationParamValue;
        private bool _autoChkbxChecked;
        private bool _exportCheckbox_Checked;
        private string _exportSrcTxt;
        private List<string> _cmbSrcParam;
        private List<string> _cmbDesParam;

        #region Constructors
        /// <summary>
        /// Radio state is set before SetParameterComboBoxes because that call picks the source
        /// dictionary from radioHostModel; a null _dicElementColl makes the Select call throw here.
        /// </summary>
        public ProximityParameterMapperViewModel(MainWindowViewModel mainVM, MainWindow mainWindow) : base("ProximityParameterMapperConfig")
        {
            _mainVM = mainVM;
            _mainWindow = mainWindow;
            // Overwrites whatever radio state _data held at this point with the static link-model
            // flag.
            RadioLinkModel = _linkModelAvailable;
            RadioHostModel = !_linkModelAvailable;
            DestinationElementTypeCollection = SetComboBox(_dicElementColl.Select(element => element.Item1).ToList());
            SetParameterComboBoxes(_data);
            _mainVM.Title = _mainWindow.Title = "Proximity Parameter Mapper - DOT Tool";
            _mainWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }
        #endregion

        #region Properties
        public bool LinkModelAvailable => _linkModelAvailable;
        public bool RadioLinkModel { get => _data.radioLinkModel; set { _data.radioLinkModel = value; RaisePropertyChanged(); } }
        public bool RadioHostModel { get => _data.radioHostModel; set { _data.radioHostModel = value; RaisePropertyChanged(); } }
        public List<string> SourceElementTypeCollection { get => _sourceElementTypeCollection; set { _sourceElementTypeCollection = value; RaisePropertyChanged("SourceElementTypeCollection"); } }
        /// <summary>
        /// Null reads as "None", the same string ErrorMessage tests and the dictionary lookups fall
        /// back to.
        /// </summary>
        public string SelectedSourceElementType { get => _data.SrcEleType ?? "None"; set { _data.SrcEleType = value; RaisePropertyChanged(); } }
        public List<string> DestinationElementTypeCollection { get => _destinationElementTypeCollection; set { _destinationElementTypeCollection = value; RaisePropertyChanged("DestinationElementTypeCollection"); } }
        public string SelectedDestinationElementType { get => _data.DestEleType ?? "None"; set { _data.DestEleType = value; RaisePropertyChanged(); } }
        public string DistanceFromSource { get => _data.DistanceFromSource; set { _data.DistanceFromSource = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Parsed with the current culture; text that is not a number gives 0.5, e.g. "2.5" → 2.5,
        /// "" or "abc" → 0.5. OK saves this value, not the raw text.
        /// </summary>
        public double outline => double.TryParse(DistanceFromSource, out var distance) ? distance : 0.5;
        public bool Validation_Checkbox { get => _data.ValidationChxBox; set { _data.ValidationChxBox = value; RaisePropertyChanged(); } }
        public List<string> CmbValidationParam { get => _cmbValidationParam; set { _cmbValidationParam = value; RaisePropertyChanged("CmbValidationParam"); } }
        public string SelectedValidationParam { get => _data.ValidationParam ?? "None"; set { _data.ValidationParam = value; RaisePropertyChanged(); } }
        public List<string> CmbValidationParamValue { get => _cmbValidationParamValue; set { _cmbValidationParamValue = value; RaisePropertyChanged("CmbValidationParamValue"); } }
        public string SelectedValidationParamValue { get => _data.ParamValue ?? "None"; set { _data.ParamValue = value; RaisePropertyChanged(); } }
        /// <summary>
        /// These three are held in fields of the view model, not in _data like the selections.
        /// </summary>
        public bool AutoChkbxChecked { get => _autoChkbxChecked; set { _autoChkbxChecked = value; RaisePropertyChanged("AutoChkbxChecked"); } }
        public bool ExportCheckbox_Checked { get => _exportCheckbox_Checked; set { _exportCheckbox_Checked = value; RaisePropertyChanged("ExportCheckbox_Checked"); } }
        public string ExportSrcTxt { get => _exportSrcTxt; set { _exportSrcTxt = value; RaisePropertyChanged("ExportSrcTxt"); } }
        public List<string> CmbSrcParam { get => _cmbSrcParam; set { _cmbSrcParam = value; RaisePropertyChanged("CmbSrcParam"); } }
        public List<string> CmbDesParam { get => _cmbDesParam; set { _cmbDesParam = value; RaisePropertyChanged("CmbDesParam"); } }
        public string SelectedCmbSrcParam1 { get => _data.SrcParam1 ?? "None"; set { _data.SrcParam1 = value; RaisePropertyChanged(); } }
        public string SelectedCmbSrcParam2 { get => _data.SrcParam2 ?? "None"; set { _data.SrcParam2 = value; RaisePropertyChanged(); } }
        public string SelectedCmbSrcParam3 { get => _data.SrcParam3 ?? "None"; set { _data.SrcParam3 = value; RaisePropertyChanged(); } }
        public string SelectedCmbSrcParam4 { get => _data.SrcParam4 ?? "None"; set { _data.SrcParam4 = value; RaisePropertyChanged(); } }
        public string SelectedCmbSrcParam5 { get => _data.SrcParam5 ?? "None"; set { _data.SrcParam5 = value; RaisePropertyChanged(); } }
        public string SelectedCmbSrcParam6 { get => _data.SrcParam6 ?? "None"; set { _data.SrcParam6 = value; RaisePropertyChanged(); } }
        public string SelectedCmbSrcParam7 { get => _data.SrcParam7 ?? "None"; set { _data.SrcParam7 = value; RaisePropertyChanged(); } }
        public string SelectedCmbSrcParam8 { get => _data.SrcParam8 ?? "None"; set { _data.SrcParam8 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam1 { get => _data.DesParam1 ?? "None"; set { _data.DesParam1 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam2 { get => _data.DesParam2 ?? "None"; set { _data.DesParam2 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam3 { get => _data.DesParam3 ?? "None"; set { _data.DesParam3 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam4 { get => _data.DesParam4 ?? "None"; set { _data.DesParam4 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam5 { get => _data.DesParam5 ?? "None"; set { _data.DesParam5 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam6 { get => _data.DesParam6 ?? "None"; set { _data.DesParam6 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam7 { get => _data.DesParam7 ?? "None"; set { _data.DesParam7 = value; RaisePropertyChanged(); } }
        public string SelectedCmbDesParam8 { get => _data.DesParam8 ?? "None"; set { _data.DesParam8 = value; RaisePropertyChanged(); } }
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds the source type list, both parameter lists and the validation values from the
        /// given data; any key it can't find yields an empty list rather than an error.
        /// </summary>
        private void SetParameterComboBoxes(Structure_ProximityParameterMapper data)
        {
            // Only radioHostModel is checked, so the linked dictionary is used whenever it is
            // false, even if radioLinkModel is false as well.
            var dicSrcElementColl = data.radioHostModel ? _dicSrcHostElementColl : _dicSrcLinkedElementColl;
            SourceElementTypeCollection = SetComboBox(dicSrcElementColl.Keys.ToList());
            CmbSrcParam = SetComboBox(dicSrcElementColl.TryGetValue(data.SrcEleType ?? "None", out var srcParams) ? srcParams : new List<string>());
            // CmbDesParam and CmbValidationParam get the same list instance. The first tuple whose
            // Item1 equals DestEleType supplies it; with no match FirstOrDefault yields null and
            // an empty list is used.
            CmbDesParam = CmbValidationParam = SetComboBox(_dicElementColl.Where(element => element.Item1 == data.DestEleType).Select(element => element.Item3).FirstOrDefault() ?? new List<string>());
            // Runs last so the values follow the destination type just applied.
            SetValidationParamValues(data);
        }

        private void SetValidationParamValues(Structure_ProximityParameterMapper data)
        {
            // Both keys must be found, else the list is empty; Distinct drops repeats, e.g.
            // ["A","B","A"] → ["A","B"].
            CmbValidationParamValue = SetComboBox(_dicElementParameterValue.TryGetValue(data.DestEleType ?? "None", out var paramValues) && paramValues.TryGetValue(data.ValidationParam ?? "None", out var values) ? values.Distinct().ToList() : new List<string>());
        }

        /// <summary>
        /// Flipping host/link swaps the source dictionary, so all lists are rebuilt.
        /// </summary>
        public void LinkHost_CheckedChanged()
        {
            SetParameterComboBoxes(_data);
            EnableUpdateButton();
        }

        public void SourceElementCmbBx_SelectionChanged()
        {
            SetParameterComboBoxes(_data);
            EnableUpdateButton();
        }

        public void DestinationElementType_SelectionChanged()
        {
            SetParameterComboBoxes(_data);
            EnableUpdateButton();
        }

        /// <summary>
        /// Only the value list depends on the validation parameter, so the rest is left alone.
        /// </summary>
        public void ValidationParam_SelectionChanged()
        {
            SetValidationParamValues(_data);
            EnableUpdateButton();
        }

        public void txt_TextChanged() => EnableUpdateButton();
        public void ValidationParam_CheckedChanged() => EnableUpdateButton();
        public void ValidationParameterValueCmbbx_SelectionChanged() => EnableUpdateButton();
        /// <summary>
        /// The export checkbox handlers only set the flag and, unlike the others, do not call
        /// EnableUpdateButton.
        /// </summary>
        public void ExportSourceParamValueCheckbox_Checked() => ExportCheckbox_Checked = true;
        public void ExportSourceParamValueCheckbox_UnChecked() => ExportCheckbox_Checked = false;
        /// <summary>
        /// selectedItem is not used.
        /// </summary>
        public void CmbBoxSelectionChanged(string selectedItem) => EnableUpdateButton();
        public void ProximityMapperLoaded() { }

        /// <summary>
        /// Uses the data passed in, so the lists match a configuration just loaded.
        /// </summary>
        protected override void ConfigLoaded(Structure_ProximityParameterMapper data)
        {
            SetParameterComboBoxes(data);
        }

        /// <summary>
        /// Returns true after showing a message, telling OK to stop. Checks run in order and only
        /// the first failing one is shown; the validation pair is checked only while
        /// Validation_Checkbox is on.
        /// </summary>
        public override bool ErrorMessage()
        {
            if (SelectedSourceElementType == "None" || SelectedDestinationElementType == "None")
            {
                System.Windows.Forms.MessageBox.Show("Please Select the Source and Destination Element Types", "Message");
                return true;
            }
            if (Validation_Checkbox && (SelectedValidationParam == "None" || SelectedValidationParamValue == "None"))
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
            // Snapshot of every choice; "None" is stored for any unselected field because the
            // getters map null to it.
            UICommonData.auto_ProximityParameterMapper = new Auto_ProximityParameterMapper
            {
                autoProximityChecked = AutoChkbxChecked,
                SrcEleType = SelectedSourceElementType,
                RadioBtnHost = RadioHostModel,
                RadioBtnLink = RadioLinkModel,
                DestEleType = SelectedDestinationElementType,
                validationCheckBox = Validation_Checkbox,
                ValidationParam = SelectedValidationParam,
                ParamValue = SelectedValidationParamValue,
                DistanceFromSource = outline.ToString(),
                SrcParam1 = SelectedCmbSrcParam1, SrcParam2 = SelectedCmbSrcParam2, SrcParam3 = SelectedCmbSrcParam3, SrcParam4 = SelectedCmbSrcParam4,
                SrcParam5 = SelectedCmbSrcParam5, SrcParam6 = SelectedCmbSrcParam6, SrcParam7 = SelectedCmbSrcParam7, SrcParam8 = SelectedCmbSrcParam8,
                DesParam1 = SelectedCmbDesParam1, DesParam2 = SelectedCmbDesParam2, DesParam3 = SelectedCmbDesParam3, DesParam4 = SelectedCmbDesParam4,
                DesParam5 = SelectedCmbDesParam5, DesParam6 = SelectedCmbDesParam6, DesParam7 = SelectedCmbDesParam7, DesParam8 = SelectedCmbDesParam8,
                ConfigurationName = SelectedExistingConfig
            };
            // The same distance as a double, alongside the string copy above.
            UICommonData.DistFromSrc = outline;
            // Setting DialogResult on a WPF window opened with ShowDialog closes it and returns
            // true to the caller.
            _mainWindow.DialogResult = true;
        }
        #endregion
    }
}
